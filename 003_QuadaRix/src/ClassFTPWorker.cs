/*
 * Runs one database backup or restore job and raises OnWorkerComplete when it finishes. The chosen
 * constructor sets the mode: the bool constructor backs up the live or test database, and the list
 * constructor either uploads each listed file or downloads each listed server file. On download,
 * myRestoreFTP replaces each list entry with its local path, and myActivateRestoredFile then uses
 * those paths to restore the database after asking the user. Failures are logged and shown in a
 * message box rather than passed to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using static System.Reflection.MethodBase;
using static System.Windows.MessageBox;
using static System.Windows.MessageBoxImage;
using static System.Windows.MessageBoxResult;
using static System.Windows.MessageBoxButton;
using static QuadaRix.ClassLogger;

using QuadaRix.Container;
using QuadaRix.Datensicherung;
using QuadaRix.db;

namespace QuadaRix
{
    /// <summary>
    /// Beschreibung: Worker für den Fortschrittsbalken Datensicherung
    /// </summary>
    class ClassFTPWorker
    {
        /// <summary>
        /// Set only by the bool constructor; mySichernFTP uses it to choose the test database
        /// instead of the normal one.
        /// </summary>
        private bool bTestDatenbank_aktiv;
        public delegate void OnWorkerMethodCompleteDelegate(string message);
        public event OnWorkerMethodCompleteDelegate OnWorkerComplete;
        public enum enuUploadFlag { Download, Upload};

        private enuUploadFlag eUploadFlag;
        /// <summary>
        /// Stays null in database-backup mode. In download mode, myRestoreFTP overwrites its
        /// entries with the local file paths.
        /// </summary>
        List<string> listDateienAufServer;
        public ClassFTPWorker(bool bTestDatenbank_aktiv)
        {
            this.bTestDatenbank_aktiv = bTestDatenbank_aktiv;
            // The list stays null here, so WorkerMethod takes the plain database backup branch.
            eUploadFlag = enuUploadFlag.Upload;
        }
        public ClassFTPWorker(enuUploadFlag eDownloadFlg, List<string> listDateien)
        {
            this.eUploadFlag = eDownloadFlg;
            listDateienAufServer = listDateien;
        }
        public void WorkerMethod()
        {
            try
            {
				// Mode plus list decide the branch: Upload with no list backs up the database,
				// Upload with a list sends each file, Download with a list fetches and then
				// activates. Download with a null list only logs a parameter error.
				if (eUploadFlag == enuUploadFlag.Upload && listDateienAufServer == null)
                {
					mySichernFTP();
				}
				else if (eUploadFlag == enuUploadFlag.Upload && listDateienAufServer != null)
				{
					mySichernFTP(ref listDateienAufServer);
				}
				else if (eUploadFlag == enuUploadFlag.Download && listDateienAufServer != null)
				{
					if (myRestoreFTP())
					{
						// Runs only if every download succeeded, because myRestoreFTP returns
						// false at the first failure.
						myActivateRestoredFile();
					}
				}
				else
                {
					Log(ToString(), GetCurrentMethod().Name, "Parameter-Fehler");
				}
                // Also raised after the parameter-error branch and after the inner methods have
                // caught their own errors. It is skipped only when an exception reaches the catch
                // below.
                OnWorkerComplete("The processing is complete");
            }
            catch (Exception ex)
            {
                Log(ToString(), GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Datensicherung FTP");
            }
        }

		private void myActivateRestoredFile()
		{
			ClassFm lgFM = new ClassFm();

			MessageBoxResult MsgRes = Show(lgFM.myGetMsg(ClassFm.enumMsg.Uebertragene_Datei_aktivieren), "Frage", YesNo, Question, No);
			if (MsgRes == No)
			{
				return;
			}
			try
			{
				// Connections are closed before the restore writes over the database file.
				ClassStaticDB.closeAllConnections();

				ClassDatensicherung lgDS = new ClassDatensicherung(ClassStaticDB.doGetDbDatei());

				string strDateipfad = string.Empty;
				// The number of downloaded files picks the path: 0 shows a hint and stops, 1
				// restores that file directly, and 2 or more let the user pick the file in a
				// dialog.
				switch (listDateienAufServer.Count)
                {
					case 0:
						ClassStaticMsg.doMessage(lgFM.myGetMsg(ClassFm.enumMsg.keine_Datei), "Hinweis");
						return;
					case 1:
						strDateipfad = lgDS.doRestoreDatabase(listDateienAufServer[0]);
						// An empty result ends the method before the version check and the success
						// message.
						if (string.IsNullOrEmpty(strDateipfad))
						{
							return;
						}

						// Check und evtl. Update von der Version 1 auf Version 2
						ClassAlterDatabase lgADB = new ClassAlterDatabase();
						lgADB.doChkAndUpdateDbVersion_1_und_2();

						break;
					default:
						// Auswahldialog
						ClassStaticMsg.doMessage(lgFM.myGetMsg(ClassFm.enumMsg.Datei_auswaehlen), "Datenübertragung Server -> PC");
						strDateipfad = lgDS.doRestoreDatabaseDlg();

						// Check und evtl. Update von der Version 1 auf Version 2
						new ClassAlterDatabase().doChkAndUpdateDbVersion_1_und_2();
						break;
				}
				
				ClassStaticMsg.doMessage(strDateipfad, lgFM.myGetMsg(ClassFm.enumMsg.Ruecksicherung_OK));
			}
			catch (Exception ex)
			{
				Log(GetCurrentMethod().Name, ex.Message);
				ClassStaticMsg.doMessage(ex.Message, "Rücksicherung");
			}
		}

		/// <summary>
		/// Uploads each file, confirms it, then deletes the local copy. An exception ends the loop,
		/// so the failing file and all later files stay on disk.
		/// </summary>
		private void mySichernFTP(ref List<string> listDateien)
		{
			try
			{
				foreach(string strDatei in listDateien)
				{
					ClassDatensicherung lgDS = new ClassDatensicherung(strDatei);

					lgDS.doCopyToServer(strDatei);

					ClassFm lgFM = new ClassFm();
					ClassStaticMsg.doMessage(strDatei, lgFM.myGetMsg(ClassFm.enumMsg.DatensicherungServer_OK));

					// Deleted only after the upload and the confirmation have completed.
					File.Delete(strDatei);
				}
			}
			catch (Exception ex)
			{
				Log(ToString(), GetCurrentMethod().Name, ex.Message);
				ClassStaticMsg.doMessage(ex.Message, "Datensicherung FTP");
			}
		}

		private void mySichernFTP()
        {
            try
            {
                string strDatei;
                // 2020-02-04 - Prüfung, ob die Testdb oder die normale gesichert werden soll
                if (bTestDatenbank_aktiv)
                {
                    strDatei = ClassTestDbManager.doGetDefaultTestDb();
                }
                else
                {
                    strDatei = ClassStaticDB.doGetDbDatei();
                }
                
                ClassDatensicherung lgDS = new ClassDatensicherung(strDatei);
                // The name of the backup file returned here is what the user sees in the
                // confirmation.
                string strSicherungsdateinamen = lgDS.doSichernFTP();

                ClassFm lgFM = new ClassFm();
                ClassStaticMsg.doMessage(strSicherungsdateinamen, lgFM.myGetMsg(ClassFm.enumMsg.DatensicherungServer_OK));
            }
            catch (Exception ex)
            {
                Log(ToString(), GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Datensicherung FTP");
            }
        }

        private bool myRestoreFTP()
        {
            if(listDateienAufServer == null)
            {
                return false;
            }

            // Read outside the try, so an error here reaches WorkerMethod's catch instead of this
            // method's.
            string strOrdnerDatensicherung = ClassSettings.doGetValue(ClassSettings.enumSetting.OrdnerDatensicherung);

            try
            {
                ClassDatensicherung lgDS = new ClassDatensicherung(ClassStaticDB.doGetDbDatei());

                for (int i =0; i < listDateienAufServer.Count; i++)
                {
                    string strLokaleDatei = lgDS.doRestoreFromServer(strOrdnerDatensicherung, listDateienAufServer[i]);
                    // Replacing the entries in place is how the local paths reach
                    // myActivateRestoredFile.
                    listDateienAufServer[i] = strLokaleDatei;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log(ToString(), GetCurrentMethod().Name, ex.Message);
                ClassStaticMsg.doMessage(ex.Message, "Rücksicherung FTP");
                // Entries before the failing index already hold local paths when this returns.
                return false;
            }
        }
    }
}
