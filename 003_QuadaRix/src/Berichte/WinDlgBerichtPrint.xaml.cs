/*
 * A window that previews a report. When it loads, it sizes the FlowDocument to the default
 * printer's printable area, saves it as an XPS file and shows that file in the document viewer.
 * The XpsDocument stays open while the window is shown and is closed in OnClosed.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.IO;
using System.Windows.Xps.Packaging;
using System.Windows.Controls;

namespace QuadaRix.Berichte {
  public partial class WinDlgBerichtPrint : Window {
    private FlowDocument myFlowDoc = null;
        private string strXpsFile;
        private XpsDocument xpsDoc = null;

        private string strNameBericht = string.Empty;
        /// <summary>
        /// Uebergabeparameter FlowDokument
        /// </summary>
        /// <param name="flowDoc">Erwartet ein FlowDocument</param>
        /// <param name="strNameBericht">Name des Berichts</param>
        /// <param name="strXpsDatei">Pfad der XPS-Datei</param>
        public WinDlgBerichtPrint(ref FlowDocument flowDoc, string strNameBericht, string strXpsDatei ) {
      myFlowDoc = flowDoc;
            this.strNameBericht = strNameBericht;
            this.strXpsFile = strXpsDatei;
      InitializeComponent();
    }
    
        private void berichtDrucken_Loaded(object sender, RoutedEventArgs e) {
            ClassMandant myMandant = new ClassMandant();
            string strMandant = myMandant.myGetName();
            PrintDialog myPrintDialog = new PrintDialog();
            // In landscape the printable width and height are swapped, as in myGetPageSize of
            // ClassPrintFlowDocument.
            if(ClassStaticParam.isDruckFormatHochformat()) {
                myFlowDoc.PageHeight = myPrintDialog.PrintableAreaHeight;
                myFlowDoc.PageWidth = myPrintDialog.PrintableAreaWidth;
            } else {
                myFlowDoc.PageWidth = myPrintDialog.PrintableAreaHeight;
                myFlowDoc.PageHeight = myPrintDialog.PrintableAreaWidth;
            }
      myFlowDoc.PagePadding = new Thickness(25, 25, 25, 50);
            // If saving fails, the viewer stays empty and xpsDoc stays null.
            if(ClassSaveToXps.SaveAsXps(myFlowDoc, strXpsFile, ClassStaticParam.getNameBericht(), strMandant)) {
                xpsDoc = new XpsDocument(strXpsFile, FileAccess.Read);
                myDocViewer.Document = xpsDoc.GetFixedDocumentSequence();
            }
        }

        protected override void OnClosed(EventArgs e) {
            // Closing releases the read handle on the XPS file. The null check covers a window
            // whose save failed.
            if(xpsDoc != null) {
                xpsDoc.Close();
                xpsDoc = null;
            }
            base.OnClosed(e);
        }
  }
}
