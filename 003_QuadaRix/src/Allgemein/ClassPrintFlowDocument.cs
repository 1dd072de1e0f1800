/*
 * Prints a FlowDocument given at construction, either through a printer dialog or directly to the
 * default queue. The dialog path sizes the document to the chosen printer's printable area and
 * wraps its paginator in DocumentPaginatorWrapper for margins and page decoration. It then prints
 * and restores the document's earlier size and padding. The direct path turns the document into a
 * FixedDocument through an XPS file and writes it with a grayscale print ticket. It then tries to
 * delete that file. Orientation in both the page size and the ticket follows
 * ClassStaticParam.isDruckFormatHochformat.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Printing;
using System.IO;
using System.Windows.Xps; //XpsDocumentWriter

namespace QuadaRix.Allgemein {
  internal class ClassPrintFlowDocument {
    private FlowDocument myFlowDoc = null;
    public ClassPrintFlowDocument(FlowDocument doc) {
      myFlowDoc = doc;
    }

    /// <summary>
    /// Reports the default printer's printable area as the page size. In landscape the two values
    /// are swapped, so an area of 816 wide by 1056 high yields a height of 816 and a width of 1056.
    /// </summary>
    public void myGetPageSize(out double dPageHeight, out double dPageWidth) {
      PrintDialog myPrintDialog = new PrintDialog();  //Printer vorwählen
      if(Berichte.ClassStaticParam.isDruckFormatHochformat()) {
        dPageHeight = myPrintDialog.PrintableAreaHeight;
        dPageWidth = myPrintDialog.PrintableAreaWidth;
      } else {
        dPageHeight = myPrintDialog.PrintableAreaWidth;
        dPageWidth = myPrintDialog.PrintableAreaHeight;
      }
    }

    /// <summary>
    /// Zeigt einen Drucken-Dialog an
    /// </summary>
    public void doPrintDlgFlowDoc() {
      //Drucker wählen
      PrintDialog myPrintDialog = new PrintDialog();
      if(myPrintDialog.ShowDialog() == true) {
        // The current size and padding are saved so they can be put back after printing; otherwise
        // the on-screen document would keep the printer's layout.
        double pageHeight = myFlowDoc.PageHeight;
        double pageWidth = myFlowDoc.PageWidth;
        Thickness docPadding = myFlowDoc.PagePadding;
        myFlowDoc.PageHeight = myPrintDialog.PrintableAreaHeight;
        myFlowDoc.PageWidth = myPrintDialog.PrintableAreaWidth;
        myFlowDoc.PagePadding = new Thickness(25, 25, 25, 50);

        IDocumentPaginatorSource idpSource = myFlowDoc as IDocumentPaginatorSource;
        DocumentPaginator paginator = idpSource.DocumentPaginator;
        const int MARGIN = 48;
        // The wrapper counts the margin once per side, so a 768 x 676 sheet with a margin of 48
        // leaves 672 x 580 for content, and it shifts the output by 48 on each axis.
        paginator = new Berichte.DocumentPaginatorWrapper(paginator,
          new Size(768, 676),       //Papiergröße in Pixel; 48px Abstand rechts/links
          new Size(MARGIN, MARGIN));

        //Bericht drucken
        myPrintDialog.PrintDocument(paginator, Berichte.ClassStaticParam.getNameBericht());

        //Papiergröße auf Standardwert zurücksetzen
        myFlowDoc.PageHeight = pageHeight;
        myFlowDoc.PageWidth = pageWidth;
        myFlowDoc.PagePadding = docPadding;
      }
    }

    public void doSendBerichtToPrinter() {
            try {
                string strXpsFileName;
                ClassMandant myMandant = new ClassMandant();
                // The out parameter receives the XPS file path, which is deleted once the document
                // has been written to the printer.
                FixedDocument doc = Berichte.ClassSaveToXps.SaveAsFixedDocument(myFlowDoc, out strXpsFileName, Berichte.ClassStaticParam.getNameBericht(), myMandant.myGetName() );

                PrintUsingPrintTicket(ref doc);

                // A failed delete is swallowed, so the outer catch does not log and rethrow after
                // the report has already gone to the printer.
                try {
                    // Xps-Datei löschen
                    File.Delete(strXpsFileName);
                } catch(Exception) {
                    //Kann verstrickt sein, da Datei von einem Programm noch geöffnet
                }
            } catch(Exception myException) {
                ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, myException.Message);
                throw;
            }
    }

    /// <summary>
    /// Druckt Bericht nach Vorwahl der Berichts-Optionen
    /// </summary>
    /// <param name="doc"></param>
    private void PrintUsingPrintTicket(ref FixedDocument doc) {
      try {
        // No dialog is shown here: the local default queue is used, and the report name becomes
        // the job description.
        PrintQueue printQueue = LocalPrintServer.GetDefaultPrintQueue();
        printQueue.CurrentJobSettings.Description = Berichte.ClassStaticParam.getNameBericht();
        XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(printQueue);
        PrintTicket pt = new PrintTicket();
        pt.OutputColor = OutputColor.Grayscale;
        pt.OutputQuality = OutputQuality.High;
        if(Berichte.ClassStaticParam.isDruckFormatHochformat()) {
          pt.PageOrientation = PageOrientation.Portrait;
        } else {
          pt.PageOrientation = PageOrientation.Landscape;
        }

        writer.Write(doc, pt);      //drucken

      } catch(Exception myException) {
        ClassLogger.Log(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, myException.Message);
        throw;
      }
    }
  }
}
