// Stand-in for the WPF Toolkit's charting (System.Windows.Controls.DataVisualization.Charting:
// Chart and PieSeries), which no package serves. It keeps the members the program calls and
// draws the first pie series itself: title on top, pie on the left, legend on the right.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class Chart : Control
    {
        public string Title { get; set; }

        public Collection<PieSeries> Series { get; } = new Collection<PieSeries>();

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            double dPixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            Typeface typeface = new Typeface("Segoe UI");
            double dTop = 0;
            if (!string.IsNullOrEmpty(Title))
            {
                FormattedText ftTitel = new FormattedText(Title, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 16, Brushes.Black, dPixelsPerDip);
                dc.DrawText(ftTitel, new Point(Math.Max(0, (ActualWidth - ftTitel.Width) / 2), 0));
                dTop = ftTitel.Height + 10;
            }
            // Only the first series is drawn, while the toolkit's Chart renders every series in
            // its collection.
            PieSeries series = Series.FirstOrDefault();
            if (series == null)
            {
                return;
            }
            List<KeyValuePair<string, double>> listWerte = series.GetWerte();
            double dSumme = listWerte.Sum(w => w.Value);
            double dRadius = Math.Max(0, Math.Min(double.IsNaN(series.Width) ? 200 : series.Width, ActualHeight - dTop) / 2 - 5);
            Point ptMitte = new Point(dRadius + 5, dTop + dRadius);
            double dWinkel = -90;
            for (int i = 0; i < listWerte.Count; i++)
            {
                // Slice colours cycle through this fixed list of eight brushes, where the toolkit
                // takes them from the chart's Palette.
                Brush brush = PieSeries.Farben[i % PieSeries.Farben.Length];
                if (dSumme > 0 && listWerte[i].Value > 0)
                {
                    double dBogen = listWerte[i].Value / dSumme * 360;
                    dc.DrawGeometry(brush, new Pen(Brushes.White, 1), mySegment(ptMitte, dRadius, dWinkel, dBogen));
                    dWinkel += dBogen;
                }
                FormattedText ftLegende = new FormattedText(listWerte[i].Key, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 12, Brushes.Black, dPixelsPerDip);
                double dY = dTop + i * 18;
                dc.DrawRectangle(brush, null, new Rect(2 * dRadius + 20, dY + 3, 10, 10));
                dc.DrawText(ftLegende, new Point(2 * dRadius + 35, dY));
            }
        }

        private static Geometry mySegment(Point ptMitte, double dRadius, double dStart, double dBogen)
        {
            if (dBogen >= 359.99)
            {
                return new EllipseGeometry(ptMitte, dRadius, dRadius);
            }
            Point ptA = myPunkt(ptMitte, dRadius, dStart);
            Point ptB = myPunkt(ptMitte, dRadius, dStart + dBogen);
            PathFigure figure = new PathFigure { StartPoint = ptMitte, IsClosed = true };
            figure.Segments.Add(new LineSegment(ptA, true));
            figure.Segments.Add(new ArcSegment(ptB, new Size(dRadius, dRadius), 0, dBogen > 180, SweepDirection.Clockwise, true));
            return new PathGeometry(new[] { figure });
        }

        private static Point myPunkt(Point ptMitte, double dRadius, double dWinkel)
        {
            double dRad = dWinkel * Math.PI / 180;
            return new Point(ptMitte.X + dRadius * Math.Cos(dRad), ptMitte.Y + dRadius * Math.Sin(dRad));
        }
    }

    public class PieSeries : FrameworkElement
    {
        internal static readonly Brush[] Farben = { Brushes.SteelBlue, Brushes.Orange, Brushes.SeaGreen, Brushes.IndianRed,
                                                    Brushes.MediumPurple, Brushes.Goldenrod, Brushes.CadetBlue, Brushes.Gray };

        public string DependentValuePath { get; set; }

        public string IndependentValuePath { get; set; }

        public IEnumerable ItemsSource { get; set; }

        /// <summary>
        /// Label and value of each item, read through the two property paths.
        /// </summary>
        internal List<KeyValuePair<string, double>> GetWerte()
        {
            List<KeyValuePair<string, double>> listWerte = new List<KeyValuePair<string, double>>();
            if (ItemsSource == null)
            {
                return listWerte;
            }
            foreach (object item in ItemsSource)
            {
                // Each path is looked up as one public property name, so a nested path such as A.B
                // finds nothing here and gives an empty label or 0; the toolkit resolves it as a
                // binding path.
                object oKey = item.GetType().GetProperty(IndependentValuePath)?.GetValue(item);
                object oWert = item.GetType().GetProperty(DependentValuePath)?.GetValue(item);
                listWerte.Add(new KeyValuePair<string, double>(Convert.ToString(oKey), Convert.ToDouble(oWert ?? 0)));
            }
            return listWerte;
        }
    }
}
