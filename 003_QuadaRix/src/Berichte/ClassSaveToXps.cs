/*
 * Writes report documents to XPS using WPF's packaging and serialization classes. One SaveAsXps
 * reloads a saved XAML file and writes it to a new temporary file; the other writes a FlowDocument
 * to a named file through PimpedPaginator with a page header. SaveAsFixedDocument paginates a
 * FlowDocument into an in-memory XPS package registered with PackageStore and returns its
 * FixedDocument for the print dialog. Both FlowDocument methods pass the report and client names
 * to PimpedPaginator.mySetTitleFlag before creating the paginator. Errors are shown through
 * ClassStaticMsg and logged; the SaveAsXps methods return a status, while SaveAsFixedDocument
 * rethrows.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Media;
using System.Globalization;



namespace QuadaRix.Berichte
{
    /// <summary>
    /// Holds no fields; the only state shared between calls is the PackageStore entry used by
    /// SaveAsFixedDocument.
    /// </summary>
    class ClassSaveToXps
    {
        /// <summary>
        /// Lädt eine gespeicherte Xaml-Datei und speichert sie als Xps in eine temporäre Datei.
        /// 
        /// 151002 Rausgezogen aus einem Programmcode und unter ClassSaveToXps abgelegt
        /// </summary>
        /// <param name="strXamlFileName"> The full qualified filename of the Xaml-file.</param>

        public static int SaveAsXps(string strXamlFileName)
        {
            // Returns -1 only when the loaded XAML cannot be paginated; 0 is returned both after
            // writing and after a caught exception.
            try
            {
                object xaml;

                FileInfo fiSource = new FileInfo(strXamlFileName);


                using (FileStream lXamlFile = fiSource.OpenRead())
                {
                    ParserContext pc = new ParserContext();
                    // The base URI lets relative references inside the XAML resolve against the
                    // file's own folder.
                    pc.BaseUri = new Uri(fiSource.FullName, UriKind.Absolute);
                    xaml = XamlReader.Load(lXamlFile, pc);
                }

                // Only objects exposing a DocumentPaginator, such as a FlowDocument or
                // FixedDocument, can be serialized as pages.
                if (!(xaml is IDocumentPaginatorSource))
                {
                    string strMsg = "DocumentPaginatorSource wurde erwartet";
                    ClassStaticMsg.doMessage(strMsg, "Fehler im SaveAsXps");
                    ClassLogger.Log("ClassSaveToXps", MethodBase.GetCurrentMethod().Name, strMsg);
                    return -1;
                } // end if (!(xaml is IDocumentPaginatorSource))


                // GetTempFileName creates an empty file with a new name on each call, and
                // FileMode.Create then overwrites it with the package; the name is not returned.
                using (Package ppckg = Package.Open(System.IO.Path.GetTempFileName(), FileMode.Create))
                {
                    using (XpsDocument cXps = new XpsDocument(ppckg, CompressionOption.Maximum))
                    {
                        XpsSerializationManager xsm = new XpsSerializationManager(new XpsPackagingPolicy(cXps), false);

                        DocumentPaginator paginator = (xaml as IDocumentPaginatorSource).DocumentPaginator;
                        // The wrapper receives a fixed page size of 768 by 676 and a margin of 48
                        // by 48.
                        paginator = new DocumentPaginatorWrapper(paginator, new Size(768, 676), new Size(48, 48));

                        xsm.SaveAsXaml(paginator);
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                ClassStaticMsg.doMessage(ex.Message, "Fehler im SaveAsXps");
                ClassLogger.Log("ClassSaveToXps", MethodBase.GetCurrentMethod().Name, (ex.Message));
                return 0;
            } // end try-catch
        } // end public static int SaveAsXps(string strXamlFileName)


        /// <summary>
        /// Speichert das FlowDocument als Xps-Datei
        /// </summary>
        /// <param name="flowDoc"></param>
        /// <param name="strXpsFile"></param>
        /// <param name="strBerichtName"></param>
        /// <param name="strNameMandant"></param>
        /// <returns></returns>
        public static bool SaveAsXps(FlowDocument flowDoc, string strXpsFile, string strBerichtName, string strNameMandant)
        {
            try
            {
                // A null document is reported, logged and returns false before any file is opened,
                // so an existing file at strXpsFile stays as it was.
                if (flowDoc == null)
                {
                    string strMsg = "DocumentPaginatorSource erwartet";
                    ClassStaticMsg.doMessage(strMsg, "Fehler im SaveAsXps");
                    ClassLogger.Log("ClassSaveToXps", MethodBase.GetCurrentMethod().Name, strMsg);
                    return false;
                } // end if (flowDoc == null)


                // 151016 für die Seitennummer oberst mittig
                PimpedPaginator.mySetTitleFlag(strBerichtName, strNameMandant);


                // FileMode.Create replaces an existing file with the same name.
                using (Package myPpckg = Package.Open(strXpsFile, FileMode.Create))
                {
                    using (XpsDocument myXps = new XpsDocument(myPpckg, CompressionOption.Normal))
                    {
                        XpsSerializationManager myXsm = new XpsSerializationManager(new XpsPackagingPolicy(myXps), false);

                        // 151016 Einschellen der Seitennummer
                        // Wir nutzen hier den Paginator
                        FormattedText textSeiteNr = new FormattedText("Seite ", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, ClassTexte.getTypeFace(), 18, Brushes.Black);


                        // The page size comes from the FlowDocument's PageWidth and PageHeight,
                        // with a margin of 48 on every side and a header band 10 high. On every
                        // page the header callback draws the fixed text "Seite " at the band's
                        // origin.
                        PimpedPaginator.Definition def = new PimpedPaginator.Definition()
                        {
                            Header = (dc, rect, iPage) =>
                            {
                                dc.DrawText(textSeiteNr, new Point(0, 0));
                            },
                            Margins = new Thickness(48),
                            PageSize = new Size(flowDoc.PageWidth, flowDoc.PageHeight),
                            HeaderHeight = 10
                        };
                        DocumentPaginator paginator = new PimpedPaginator(flowDoc, def);
                        myXsm.SaveAsXaml(paginator);
                    }
                }

                // true means the package was written and then closed by the using blocks.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including I/O errors on strXpsFile, is shown, logged and returned
                // as false.
                ClassStaticMsg.doMessage(ex.Message, "Unerwarter Fehler im SaveAsXps");
                ClassLogger.Log("ClassSaveToXps", MethodBase.GetCurrentMethod().Name, (ex.Message));
                return false;
            } // end try-catch
        } // end public static bool SaveAsXps(FlowDocument flowDoc, string strXpsFile, string strBerichtName, string strNameMandant)



        /// <summary>
        /// Erzeugt aus dem FlowDocument ein FixedDocument für den Druckdialog
        /// </summary>
        /// <param name="flowDoc"></param>
        /// <param name="strXpsFile">Name der erzeugten temporären Datei.</param>
        /// <param name="strBerichtName"></param>
        /// <param name="strNameMandant"></param>
        /// <returns></returns>

        public static System.Windows.Documents.FixedDocument SaveAsFixedDocument(System.Windows.Documents.FlowDocument flowDoc, out string strXpsFile, string strBerichtName, string strNameMandant)
        {
            // strXpsFile is assigned first, so the out parameter holds a temp file name on every
            // return path, including the null case.
            try
            {
                // initialize variables
                strXpsFile = Path.GetTempFileName();

                // 151006 Um der Null-Referenz beim Drucken im Druckdialog zu entgehen
                System.Windows.Documents.FixedDocument myRetDoc = null;


                // A null document returns null after the message, so callers must check the result
                // before showing it.
                if (flowDoc == null)
                {
                    string strMsg = "DocumentPaginatorSource erwartet";
                    ClassStaticMsg.doMessage(strMsg, "Fehler im SaveAsFixedDocument");
                    ClassLogger.Log("SaveAsFixedDocument", System.Reflection.MethodBase.GetCurrentMethod().Name, strMsg);
                    return myRetDoc;
                }

                // 151016 für die Seitennummer oberst mittig
                PimpedPaginator.mySetTitleFlag(strBerichtName, strNameMandant);


                // The temp-file package is handled inside these using blocks; the returned
                // document comes from the separate in-memory package below.
                using (Package myPpckg = Package.Open(strXpsFile, FileMode.Create))
                {
                    using (XpsDocument myXps = new XpsDocument(myPpckg, CompressionOption.Normal))
                    {
                        XpsSerializationManager myXsm = new XpsSerializationManager(new XpsPackagingPolicy(myXps), false);

                        // 151016 Einschellen der Seitennummer
                        // Wir nutzen hier den Paginator
                        FormattedText textSeiteNr = new FormattedText("Seite ", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, ClassTexte.getTypeFace(), 18, Brushes.Black);


                        PimpedPaginator.Definition def = new PimpedPaginator.Definition()
                        {
                            Header = (dc, rect, iPage) =>
                            {
                                // Here the header text is drawn at 100,100 of the header
                                // callback's drawing context.
                                dc.DrawText(textSeiteNr, new System.Windows.Point(100, 100));
                            },
                            Margins = new System.Windows.Thickness(48, 48, 48, 48),
                            PageSize = new System.Windows.Size(flowDoc.PageWidth, flowDoc.PageHeight),
                            HeaderHeight = 10
                        };
                        DocumentPaginator paginator = new PimpedPaginator(flowDoc, def);

                        // FixedDocument erzeugen für den Druckdialog
                        Package myMemPckg = System.IO.Packaging.Package.Open(new MemoryStream(), System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                        // All calls share this fixed URI. Removing it first lets AddPackage
                        // succeed on repeated calls, which would otherwise throw because the URI
                        // is already registered.
                        System.Uri myUri = new Uri("pack://temp.xps");
                        System.IO.Packaging.PackageStore.RemovePackage(myUri);
                        System.IO.Packaging.PackageStore.AddPackage(myUri, myMemPckg);

                        // Passing the registered URI lets the XpsDocument reach its parts in the
                        // in-memory package through PackageStore.
                        XpsDocument myXpsDoc = new XpsDocument(myMemPckg, CompressionOption.NotCompressed, myUri.ToString());

                        // The writer renders every page of the PimpedPaginator into the in-memory
                        // package.
                        XpsDocument.CreateXpsDocumentWriter(myXpsDoc).Write(paginator);

                        //to save/get the fixed document
                        myRetDoc = myXpsDoc.GetFixedDocumentSequence().References[0].GetDocument(true);
                    }
                }

                // The result is the first document reference of the sequence; the memory package
                // stays registered in PackageStore after the method returns.
                return myRetDoc;
            }
            catch (Exception ex)
            {
                // Unlike the SaveAsXps methods, this one rethrows after logging, so callers
                // receive the exception.
                ClassStaticMsg.doMessage(ex.Message, "Unerwarter Fehler im SaveAsFixedDocument");
                ClassLogger.Log("SaveAsFixedDocument", System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                throw;
            } // end try-catch
        } // end FixedDocument SaveAsFixedDocument
    } // end public ClassSaveToXps
} // end namespace QuadaRix.Berichte
