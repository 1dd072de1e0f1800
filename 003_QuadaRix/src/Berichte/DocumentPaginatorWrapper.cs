/*
 * Wraps another DocumentPaginator and places each page on a fixed-size sheet with margins, a light
 * gray backdrop and an optional header. The constructor shrinks the inner paginator's page size by
 * the margins. GetPage takes the inner page, scales it to 95 percent, layers it over the backdrop,
 * adds a header chosen by report type, and shifts the whole page by the margin. Report type and
 * page-number flag are static, so mySetTitleFlag must be called before printing, and its values
 * remain in effect for every later wrapper.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using QuadaRix;

namespace QuadaRix.Berichte {
  internal class DocumentPaginatorWrapper : DocumentPaginator {
    private Size m_PageSize;
    private Size m_Margin;
    private DocumentPaginator m_Paginator;
    /// <summary>
    /// This static state is shared by all instances. It defaults to showing page numbers; while no
    /// report type is set, strBerichtTyp is null, no comparison in myGetTitle matches, and no
    /// header is drawn.
    /// </summary>
    private static bool bShowPageNr = true;
    private static string strBerichtTyp;

    public DocumentPaginatorWrapper(DocumentPaginator paginator, Size pageSize, Size margin) {
      m_PageSize = pageSize;
      m_Margin = margin;
      m_Paginator = paginator;
      // Both sides are subtracted: a sheet 768 wide with a margin of 48 leaves 672 for content.
      m_Paginator.PageSize = new Size(m_PageSize.Width - margin.Width * 2,
        m_PageSize.Height - margin.Height * 2);
    }

    /// <summary>
    /// Offsets a rectangle by the margin so the returned bleed and content boxes match the
    /// translated visual. An empty rectangle is returned unchanged.
    /// </summary>
    Rect Move(Rect rect) {
      if(rect.IsEmpty) {
        return rect;
      } else {
        return new Rect(rect.Left + m_Margin.Width, rect.Top + m_Margin.Height, rect.Width, rect.Height);
      }
    }

    public override DocumentPage GetPage(int pageNumber) {
      // Расчет внутренних страниц
      DocumentPage page = m_Paginator.GetPage(pageNumber);

      // Оформление страницы
      ContainerVisual newpage = new ContainerVisual();

            DrawingVisual pTitle = myGetTitle( pageNumber, PageCount);

      //Раскласс Шаблона
      var pageTemplate = new DrawingVisual();
      // The backdrop is scaled to 0.95 and moved down by 3.5% of the content height. The page
      // visual below is moved 2.5% right and 4% down.
      pageTemplate.Transform = new MatrixTransform(0.95, 0, 0, 0.95, 0, 0.035 * page.ContentBox.Height);
      using(DrawingContext dc = pageTemplate.RenderOpen()) {
        dc.DrawRectangle(new SolidColorBrush(Color.FromRgb(240, 240, 240)),
          null, page.ContentBox);
      }

      newpage.Children.Add(pageTemplate);


      // Визуал страницы
      var visual = new ContainerVisual();
      visual.Children.Add(page.Visual);
      visual.Transform = new MatrixTransform(0.95, 0, 0, 0.95, 0.025 * page.ContentBox.Width, 0.04 * page.ContentBox.Height);
      newpage.Children.Add(visual);

      if(pTitle != null) {
        newpage.Children.Add(pTitle);
      }

      // The translation applies to every child, so the backdrop, content and header all move
      // together by the margin.
      newpage.Transform = new TranslateTransform(m_Margin.Width, m_Margin.Height);
      //Beim return mit PageSize statt m_PageSize wird Seite schmal verzerrt!
      return new DocumentPage(newpage, m_PageSize, Move(page.BleedBox), Move(page.ContentBox));

    }


    public override bool IsPageCountValid {
      get { return m_Paginator.IsPageCountValid; }
    }

    public override int PageCount {
      get { return m_Paginator.PageCount; }
    }

    public override Size PageSize {
      get { return m_Paginator.PageSize; }
      set { m_Paginator.PageSize = value; }
    }

    public override IDocumentPaginatorSource Source {
      get { return m_Paginator.Source; }
    }

    /// <summary>
    /// Seitennummer in der Fusszeile auf Testberichten ausblenden
    /// </summary>
    public static void mySetTitleFlag(string strBerichtBez, bool bPageNr) {
      strBerichtTyp = strBerichtBez;
      bShowPageNr = bPageNr;
    }

        /// <summary>
        /// Each matching comparison sets bTitle, and at most one comparison can match. SollIst uses
        /// the header from ClassStdAuftrag, the six other listed types use ClassStdMitarbeiter, and
        /// any other value yields null.
        /// </summary>
        public DrawingVisual myGetTitle(int pageNumber, int PageCount) {
            DrawingVisual bTitle = null;

            if(ClassTexte.enumTitle.SollIst.ToString().Equals(strBerichtTyp)) {
                bTitle = ClassStdAuftrag.myGetHeader(bShowPageNr, pageNumber, PageCount);
            }
            if(ClassTexte.enumTitle.Ueberstunden.ToString().Equals(strBerichtTyp)) {
                bTitle = ClassStdMitarbeiter.myGetHeader(bShowPageNr, pageNumber, PageCount);
            }
            if(ClassTexte.enumTitle.MonatsBericht.ToString().Equals(strBerichtTyp)) {
                bTitle = ClassStdMitarbeiter.myGetHeader(bShowPageNr, pageNumber, PageCount);
            }
            if(ClassTexte.enumTitle.Wochenstunden.ToString().Equals(strBerichtTyp)) {
                bTitle = ClassStdMitarbeiter.myGetHeader(bShowPageNr, pageNumber, PageCount);
            }
            if(ClassTexte.enumTitle.Wochenbericht.ToString().Equals(strBerichtTyp)) {
                bTitle = ClassStdMitarbeiter.myGetHeader(bShowPageNr, pageNumber, PageCount);
            }

            if(ClassTexte.enumTitle.StundenNachweis.ToString().Equals(strBerichtTyp)) {
                bTitle = ClassStdMitarbeiter.myGetHeader(bShowPageNr, pageNumber, PageCount);
            }
            if(ClassTexte.enumTitle.Regienachweis.ToString().Equals(strBerichtTyp)) {
                bTitle = ClassStdMitarbeiter.myGetHeader(bShowPageNr, pageNumber, PageCount);
            }

            return bTitle;
        }
    }
}
