/*
 * Paginates a copy of a FlowDocument into pages that have margins, a header and a footer area, and
 * optionally a table header row repeated at the top of each page. Definition describes the page
 * geometry, and the constructor sizes the copied document to Definition's content area. GetPage
 * takes the inner page, shifts it to the content origin, adds header and footer visuals, and looks
 * through the visual tree for table rows at the start and end of the page. currentHeader carries
 * the last table header from one GetPage call to the next, so repeated headers depend on pages
 * being requested in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;


namespace QuadaRix.Berichte
{
    public class PimpedPaginator : DocumentPaginator
    {
        #region Private
        /// <summary>
        /// Type name of the visual that WPF uses for table rows; it is matched by name string.
        /// </summary>
        private const string cTABLE_ROW = "RowVisual";

        /// <summary>
        /// Static fields, so the values are shared by every instance of the paginator.
        /// </summary>
        private static string strBerichtTyp;
        private static string strMandant;

        /// <summary>
        /// Report header data, fetched from ClassStaticParam the first time a header or footer is
        /// drawn.
        /// </summary>
        private ClassTexte.s_Hdr_Bericht sHdr;

        #endregion Private


        public static void mySetTitleFlag(string strBerichtBez, string strNameMandant)
        {
            strBerichtTyp = strBerichtBez;
            strMandant = strNameMandant;


        }

        /// <summary>
        /// Page geometry in device-independent units; the content area is what remains after the
        /// margins, header height and footer height are taken away.
        /// </summary>
        public class Definition
        {
            private Size _PageSize = new Size(793.5987, 1122.3987);
            /// <summary>
            /// Margin of 96 units on every side.
            /// </summary>
            private Thickness _Margins = new Thickness(96);
            private double _HeaderHeight, _FooterHeight;
            private bool _RepeatTableHeaders = true;

            public Size PageSize
            {
                get { return _PageSize; }
                set { _PageSize = value; }
            }

            public Thickness Margins
            {
                get { return _Margins; }
                set { _Margins = value; }
            }

            public double HeaderHeight
            {
                get { return _HeaderHeight; }
                set { _HeaderHeight = value; }
            }

            public double FooterHeight
            {
                get { return _FooterHeight; }
                set { _FooterHeight = value; }
            }

            public bool RepeatTableHeaders
            {
                get { return _RepeatTableHeaders; }
                set { _RepeatTableHeaders = value; }
            }

            public DrawHeaderFooter Header, Footer;

            public static Size Subtract(Size s1, Size s2)
            {
                return new Size(s1.Width - s2.Width, s1.Height - s2.Height);
            }

            internal Size ContentSize
            {
                get
                {
                    // Example: default page and margins with header 50 and footer 30 give 793.5987
                    // - 192 = 601.5987 wide and 1122.3987 - 192 - 80 = 850.3987 high.
                    return Subtract(PageSize,
                        new Size(Margins.Left + Margins.Right,
                            Margins.Top + Margins.Bottom + HeaderHeight + FooterHeight));
                }
            }

            internal Point ContentOrigin
            {
                get
                {
                    // Content starts directly below the header strip, inside the top and left
                    // margins.
                    return new Point(Margins.Left, Margins.Top + HeaderRect.Height);
                }
            }

            internal Rect HeaderRect
            {
                get
                {
                    return new Rect(Margins.Left, Margins.Top, ContentSize.Width, HeaderHeight);
                }
            }

            internal Rect FooterRect
            {
                get
                {
                    // The footer strip starts where the content area ends.
                    return new Rect(Margins.Left, ContentOrigin.Y + ContentSize.Height,
                        ContentSize.Width, FooterHeight);
                }
            }
        }

        /// <summary>
        /// Callback signature for drawing a header or footer into a rectangle for a zero-based page
        /// number.
        /// </summary>
        public delegate void DrawHeaderFooter(DrawingContext context,
            Rect bounds, int pageNr);

        DocumentPaginator paginator;
        Definition definition;

        /// <summary>
        /// Keeps the missing header message to a single showing for each paginator.
        /// </summary>
        private Boolean bMsgCnt = true;

        public PimpedPaginator(FlowDocument document, Definition def)
        {
            // clones the original document so that the original remains untouched:
            var stream = new System.IO.MemoryStream();
            // The content is copied through a XAML stream into a new document, so the size and
            // padding set below do not touch the caller's document.
            var range = new TextRange(document.ContentStart, document.ContentEnd);

            range.Save(stream, DataFormats.Xaml); // save source values into stream
            var contents = new FlowDocument();
            var range2 = new TextRange(contents.ContentStart, contents.ContentEnd);
            range2.Load(stream, DataFormats.Xaml); // load saved values into new FlowDocument


            this.paginator = ((IDocumentPaginatorSource)contents).DocumentPaginator;
            this.definition = def;
            // The inner paginator lays pages out to the content area only; the margins, header and
            // footer are added in GetPage.
            this.paginator.PageSize = def.ContentSize;

            // Single column with zero padding, because spacing comes from the transforms applied
            // in GetPage.
            contents.ColumnWidth = double.MaxValue;
            contents.PageWidth = definition.ContentSize.Width;
            contents.PageHeight = definition.ContentSize.Height;
            contents.PagePadding = new Thickness(0);
        }

        /// <summary>
        /// Header row of a table that ran off the end of the previous page, waiting to be repeated
        /// on the next page.
        /// </summary>
        ContainerVisual currentHeader = null;

        public override DocumentPage GetPage(int pageNumber)
        {
            var page = paginator.GetPage(pageNumber);
            var pageVisual = page.Visual;
            ContainerVisual newPageVisual = new ContainerVisual();
            // Moves the inner page from (0,0) to the content origin below the header strip.
            ContainerVisual contentVisual = new ContainerVisual
            {
                Transform = new TranslateTransform(definition.ContentOrigin.X,
                    definition.ContentOrigin.Y)
            };
            contentVisual.Children.Add(pageVisual);

            newPageVisual.Children.Add(contentVisual);
            if (definition.Header != null)
            {
                newPageVisual.Children.Add(CreateHeaderFooterVisual(
                    definition.Header, definition.HeaderRect, pageNumber));
            }

            if (definition.Footer != null)
            {
                newPageVisual.Children.Add(CreateHeaderFooterVisual(
                    definition.Footer, definition.FooterRect, pageNumber));
            }

            if (definition.RepeatTableHeaders)
            {
                ContainerVisual contentTableRowVisual;
                // Repeats the header only when this page begins with a table row and the previous
                // page ended inside a table.
                if (PageStartsWithTable(pageVisual, out contentTableRowVisual))
                {
                    if (currentHeader != null)
                    {
                        var rect = VisualTreeHelper.GetDescendantBounds(currentHeader);
                        var offset = VisualTreeHelper.GetOffset(currentHeader);

                        // Shifts the header visual so its top edge lands at the content origin.
                        ContainerVisual table = new ContainerVisual
                        {
                            Transform = new TranslateTransform(
                                definition.ContentOrigin.X,
                                definition.ContentOrigin.Y - rect.Top)
                        };

                        // Example: content height 850 and a header 50 high give ratio 800/850, so
                        // the page is squeezed vertically and moved down 50 to make room for the
                        // header.
                        var ratio = (definition.ContentSize.Height - rect.Height) /
                            definition.ContentSize.Height;

                        TransformGroup group = new TransformGroup();
                        group.Children.Add(new ScaleTransform(1, ratio));
                        group.Children.Add(new TranslateTransform(
                            definition.ContentOrigin.X, definition.ContentOrigin.Y + rect.Height));
                        contentVisual.Transform = group;

                        // A visual can have only one parent, so the header is detached from its
                        // previous container before it is added here.
                        var parent = VisualTreeHelper.GetParent(currentHeader) as ContainerVisual;
                        if (parent != null)
                        {
                            parent.Children.Remove(currentHeader);
                        }
                        table.Children.Add(currentHeader);
                        newPageVisual.Children.Add(table);
                    }
                }

                ContainerVisual oldContentTableRowVisual, tableHeaderVisual;
                if (PageEndsWithTable(pageVisual, out oldContentTableRowVisual, out tableHeaderVisual))
                {
                    // If the table at the end is the same one the page started with, the header
                    // already being repeated is kept; otherwise the first child of the new table
                    // becomes the header.
                    if (oldContentTableRowVisual != contentTableRowVisual)
                    {
                        currentHeader = tableHeaderVisual;
                    }
                }
                else
                {
                    // A page that does not end inside a table stops the repetition for the next
                    // page.
                    currentHeader = null;
                }
            }

            // The bleed box covers the whole page, and the content box is the area between the
            // margins, header and footer.
            return new DocumentPage(newPageVisual, definition.PageSize, new Rect(new Point(), definition.PageSize), new Rect(definition.ContentOrigin, definition.ContentSize)); ;
        }

        private Visual CreateHeaderFooterVisual(DrawHeaderFooter draw, Rect bounds, int pageNumber)
        {
            var drawingVisual = new DrawingVisual();

            // If the header is still missing after fetching it, an empty visual is returned for
            // this header or footer.
            if (sHdr.fHeader == null)
            {
                sHdr = ClassStaticParam.getHeaderBericht();

                if (sHdr.fHeader == null)
                {
                    if (bMsgCnt)
                        ClassStaticMsg.doMessage("Berichts-Überschrift nicht implementiert", "Paginator");
                    this.bMsgCnt = false;

                    return drawingVisual;

                }
                

            }


            using (var context = drawingVisual.RenderOpen())
            {
                ClassBrushes cClassBrushes = new ClassBrushes();
                // pageNumber is zero-based, so the first page prints "Seite 1".
                FormattedText fTextPage = new FormattedText
                                ("Seite " + (pageNumber + 1).ToString(),
                                 System.Globalization.CultureInfo.CurrentCulture,
                                 FlowDirection.LeftToRight,
                                 ClassTexte.getTypeFace(),
                                 cClassBrushes.sB.dFontSizeHdr,
                                 Brushes.Black);

                fTextPage.SetFontWeight(FontWeights.Light);
                context.DrawText(fTextPage, new Point(20, 18));


                context.DrawText(sHdr.fHeader, new Point(90, 18));

                // The extra header lines, each at its own column and row position, are drawn from
                // the second page onward.
                if (pageNumber > 0)
                {
                    foreach (ClassTexte.s_hdrArray_Bericht sHdrLine in sHdr.shdr_list)
                    {
                        context.DrawText(sHdrLine.fText, new Point(sHdrLine.iCol, sHdrLine.iRow));
                    }

                }
            }

            return drawingVisual;
        }

        private bool PageEndsWithTable(DependencyObject element, out ContainerVisual tableVisual, out ContainerVisual headerVisual)
        {
            tableVisual = null;
            headerVisual = null;

            // Once a row is found, its parent is treated as the table and the parent's first child
            // as the header row.
            if (element.GetType().Name == cTABLE_ROW)
            {

                tableVisual = (ContainerVisual)VisualTreeHelper.GetParent(element);
                headerVisual = (ContainerVisual)VisualTreeHelper.GetChild(tableVisual, 0);
                return true;
            }

            var count = VisualTreeHelper.GetChildrenCount(element);
            // Plain ContainerVisuals are searched from the last child backwards; other visuals
            // follow only their last child.
            if (element.GetType() == typeof(ContainerVisual))
            {
                for (int i = count - 1; i >= 0; i--)
                {
                    var child = VisualTreeHelper.GetChild(element, i);
                    if (PageEndsWithTable(child, out tableVisual, out headerVisual)) return true;
                }
            }
            else if (count > 0)
            {
                var child = VisualTreeHelper.GetChild(element, count - 1);
                if (PageEndsWithTable(child, out tableVisual, out headerVisual)) return true;
            }
            return false;
        }

        private bool PageStartsWithTable(DependencyObject element, out ContainerVisual tableVisual)
        {
            tableVisual = null;
            // Follows only the chain of first children, so a row is found only when it is the very
            // first thing on the page.
            if (element.GetType().Name == cTABLE_ROW)
            {
                tableVisual = (ContainerVisual)VisualTreeHelper.GetParent(element);
                return true;
            }

            if (VisualTreeHelper.GetChildrenCount(element) > 0)
            {
                var visual = VisualTreeHelper.GetChild(element, 0);
                if (PageStartsWithTable(visual, out tableVisual)) return true;
            }
            return false;
        }

        public override bool IsPageCountValid
        {
            get { return paginator.IsPageCountValid; }
        }

        public override int PageCount
        {
            get { return paginator.PageCount; }
        }

        /// <summary>
        /// Reads and writes the inner paginator's size, which the constructor set to the content
        /// area rather than the full page.
        /// </summary>
        public override Size PageSize
        {
            get { return paginator.PageSize; }
            set
            {
                paginator.PageSize = value;
            }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return paginator.Source; }
        }
    }
}
