/*
 * Shows the backups found on the server for the current database file in a grid and downloads the
 * checked ones. Loading runs on the UI thread under a wait cursor. The download runs on a separate
 * STA thread while a modal progress window blocks the click handler. The worker's completion event
 * closes that window through its dispatcher, after which this dialog closes with true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using QuadaRix.Datensicherung;
using QuadaRix.db;
using QuadaRix.Model;

namespace QuadaRix.Windows
{
    /// <summary>
    /// Datensicherungen im FTP-Ordner des Mandanten anzeigen; die angehakten werden geladen und
    /// können danach als Datenbank aktiviert werden (ClassFTPWorker).
    /// </summary>
    public partial class DbRestoreWindow : Window
    {
        /// <summary>
        /// Bound to the grid; stays null when loading failed, which btnRestore_Click checks before
        /// using it.
        /// </summary>
        private ObservableCollection<EntityRestoreFiles> listRestoreFiles;
        private ProgressBarWindow pbw;
        private ClassFm myMsg = new ClassFm();

        public DbRestoreWindow()
        {
            InitializeComponent();
        }

        private void DbRestore_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The server query runs synchronously on the UI thread, so the wait cursor is
                // reset in finally, even on error.
                this.Cursor = Cursors.Wait;
                ClassDatensicherung classDatensicherung = new ClassDatensicherung(ClassStaticDB.doGetDbDatei());
                List<ClassDatensicherung.s_serverData> listServerData = classDatensicherung.doGetFilenamesOnServer();
                listRestoreFiles = ClassLoadRestoreFiles.LoadRestoreFileNames(ref listServerData);
                dataGridRestoreFiles.ItemsSource = listRestoreFiles;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Rücksicherung FTP");
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (listRestoreFiles == null || !listRestoreFiles.Any(f => f.RestoreYes))
                {
                    ClassStaticMsg.doMessage(myMsg.myGetMsg(ClassFm.enumMsg.Keine_Datei_ausgewaehlt), "Hinweis");
                    return;
                }
                // Only the FileToRestore value of each checked row is passed on, in grid order.
                List<string> listDateien = listRestoreFiles.Where(f => f.RestoreYes).Select(f => f.FileToRestore).ToList();

                ClassFTPWorker classFTPWorker = new ClassFTPWorker(ClassFTPWorker.enuUploadFlag.Download, listDateien);
                // Subscribed before the thread starts, so the completion event cannot be raised
                // while no handler is attached.
                classFTPWorker.OnWorkerComplete += new ClassFTPWorker.OnWorkerMethodCompleteDelegate(OnWorkerMethodComplete);

                // Assigned before the thread starts because OnWorkerMethodComplete closes this
                // instance.
                pbw = new ProgressBarWindow(ClassKonstanten.strFtpFromServer);
                pbw.Owner = this;

                // STA: beim Aktivieren mehrerer Dateien öffnet der Worker einen Dateidialog
                Thread worker = new Thread(new ThreadStart(classFTPWorker.WorkerMethod));
                worker.SetApartmentState(ApartmentState.STA);
                worker.Start();
                // Blocks until the completion handler closes the window; only then is DialogResult
                // set.
                pbw.ShowDialog();

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                ClassLogger.Log(this.ToString(), MethodBase.GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Rücksicherung FTP");
            }
        }

        private void OnWorkerMethodComplete(string message)
        {
            // Runs on the worker thread, so Close is marshalled to the progress window's UI
            // thread. WPF throws when a window is touched from another thread.
            pbw.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate { pbw.Close(); }));
        }

        private void btnAbbrechen_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
