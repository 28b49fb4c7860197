/*
 * Builds one HTML report in memory and writes it, with PNG images of its charts, into a report
 * folder. Callers append markup in document order through the paired open and close methods (Table
 * and Table_, TableRow and TableRow_, TableCell and TableCell_), so each opening call needs its
 * closing call. Charts use one current ZedGraph pane: an Init…Chart call replaces it, and
 * ChartToHTML then renders it to a numbered PNG and appends an img. Save wraps everything in a
 * page and writes report.html.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using ESSTATUS.Processors;
using ZedGraph;

namespace ICC.Services
{
    /// <summary>
    /// Writes a processor's report: one HTML document, saved as report.html in the report folder
    /// beside the PNG files of its charts.
    /// </summary>
    public class ReportBuilder
    {
        private readonly DataModel model;
        private readonly string reportFolder;
        /// <summary>
        /// Holds the body markup; text is appended unescaped, so callers can pass tags such as
        /// &lt;B&gt;.
        /// </summary>
        private readonly StringBuilder html = new StringBuilder();
        private GraphPane chart;
        /// <summary>
        /// Numbers this builder's PNG files from 1, so a new builder writes chart1.png again and
        /// replaces the file of an earlier report in the same folder.
        /// </summary>
        private int chartCount;

        public ReportBuilder(DataModel model, string reportFolder)
        {
            this.model = model;
            this.reportFolder = reportFolder;
            // Creates the folder when it is absent, so ChartToHTML and Save can write into it.
            Directory.CreateDirectory(reportFolder);
        }

        /// <summary>
        /// The callers quote attribute values with backticks; HTML wants double quotes.
        /// </summary>
        private static string Attributes(string attrs)
        {
            // For example class=`x` becomes class="x" with a leading space that separates it from
            // the tag name; null or empty adds nothing.
            return string.IsNullOrEmpty(attrs) ? "" : " " + attrs.Replace('`', '"');
        }

        public void Table()
        {
            html.Append("<table>");
        }

        public void Table_()
        {
            html.Append("</table>\n");
        }

        public void TableRow()
        {
            TableRow("");
        }

        public void TableRow(string attrs)
        {
            html.Append("<tr" + Attributes(attrs) + ">");
        }

        public void TableRow_()
        {
            html.Append("</tr>\n");
        }

        /// <summary>
        /// Opens a cell; TableCell_ closes it.
        /// </summary>
        public void TableCell(string attrs)
        {
            html.Append("<td" + Attributes(attrs) + ">");
        }

        public void TableCell_()
        {
            html.Append("</td>");
        }

        public void TableCell(string attrs, string text)
        {
            TableCell(attrs);
            html.Append(text);
            TableCell_();
        }

        public void TableCell(string attrs, string format, params object[] args)
        {
            // string.Format uses the current culture, so decimal separators in cells follow the
            // machine's settings.
            TableCell(attrs, string.Format(format, args));
        }

        public void H2(string text)
        {
            html.Append("<h2>" + text + "</h2>\n");
        }

        public void P(string text)
        {
            P("", text);
        }

        public void P(string attrs, string text)
        {
            html.Append("<p" + Attributes(attrs) + ">" + text + "</p>\n");
        }

        private GraphPane InitChart(string title, string xTitle, string yTitle)
        {
            chart = new GraphPane(new RectangleF(0, 0, 570, 430), title, xTitle, yTitle);
            // An empty title hides the title area instead of leaving a blank heading.
            chart.Title.IsVisible = !string.IsNullOrEmpty(title);
            return chart;
        }

        public void InitResponseChart(double[] x, double[] y, double[] fitX, double[] fitY, string xTitle, string yTitle, string title, string legendPosition)
        {
            GraphPane pane = InitChart(title, xTitle, yTitle);
            LegendPos position;
            // legendPosition must name a LegendPos member; any other text leaves ZedGraph's
            // default position.
            if (Enum.TryParse(legendPosition, out position))
            {
                pane.Legend.Position = position;
            }
            // The data series is drawn as markers only, the fit as a plain line.
            pane.AddCurve("Data", x, y, Color.Blue, SymbolType.Circle).Line.IsVisible = false;
            pane.AddCurve("Fit", fitX, fitY, Color.Red, SymbolType.None);
        }

        public void InitHistogramChart(double[] data, double[] binCentres, double[] counts, double[] curveX, double[] curveY, int bins, string curveName)
        {
            GraphPane pane = InitChart("", "Noise", "Frequency of Occurrence");
            // A zero gap makes adjacent bars touch, as in a histogram.
            pane.BarSettings.MinClusterGap = 0;
            pane.AddCurve(curveName, curveX, curveY, Color.Black, SymbolType.None);
            pane.AddBar("Noise", binCentres, counts, Color.SteelBlue);
        }

        public void InitNormalFalseCallChart(double[] x, double[] pdf, double[] thX, double[] thPdf, double mean, double sd)
        {
            InitFalseCallChart(x, pdf, thX, thPdf, p => ESstatsmath.NormCDFinverse(p, mean, sd));
        }

        public void InitLogNFalseCallChart(double[] x, double[] pdf, double[] thX, double[] thPdf, double mu, double sigma)
        {
            // The log-normal quantile exp(z·σ + μ), with z the standard normal quantile of p; for
            // p = 0.5, z = 0 and the line lies at exp(μ).
            InitFalseCallChart(x, pdf, thX, thPdf, p => Math.Exp(ESstatsmath.Normsinv(p) * sigma + mu));
        }

        public void InitWeibullFalseCallChart(double[] x, double[] pdf, double[] thX, double[] thPdf, double shape, double scale)
        {
            InitFalseCallChart(x, pdf, thX, thPdf, p => ESstatsmath.WeibullCDFInverse(p, shape, scale));
        }

        /// <summary>
        /// The PDF as a black line, the false-call area as purple bars and vertical lines at the
        /// distribution's a90, a95 and a99.
        /// </summary>
        private void InitFalseCallChart(double[] x, double[] pdf, double[] thX, double[] thPdf, Func<double, double> quantile)
        {
            GraphPane pane = InitChart("", "Noise", "Frequency of Occurrence");
            pane.BarSettings.MinClusterGap = 0;
            pane.AddCurve("PDF", x, pdf, Color.Black, SymbolType.None);
            pane.AddBar("False Call", thX, thPdf, Color.Purple);
            // The vertical lines reach the PDF's peak; an empty pdf array makes Max throw.
            double top = pdf.Max();
            double[] levels = { 0.90, 0.95, 0.99 };
            Color[] colors = { Color.Green, Color.Orange, Color.Red };
            for (int i = 0; i < levels.Length; i++)
            {
                double a = quantile(levels[i]);
                // Labels read like "a90 = 4.50": the level times 100 with no decimals, then the
                // quantile to two places.
                pane.AddCurve(string.Format("a{0:0} = {1:0.00}", levels[i] * 100, a), new[] { a, a }, new[] { 0, top }, colors[i], SymbolType.None);
            }
        }

        public void InitthFalseCallThresholdsChart(double[] data, double[] thresholds, double[] pofc)
        {
            GraphPane pane = InitChart("", "Noise Threshold", "Probability of False Call (%)");
            pane.AddCurve("POFC", thresholds, pofc, Color.Blue, SymbolType.Circle);
        }

        /// <summary>
        /// Draws the current chart into a PNG file in the report folder and writes an img to it.
        /// </summary>
        public void ChartToHTML(int width, int height)
        {
            chartCount++;
            string fileName = "chart" + chartCount + ".png";
            // Computes the axis ranges from the curves before rendering; an Init…Chart call must
            // come first, since chart is null until then.
            chart.AxisChange();
            using (Image image = chart.GetImage(width, height, 96))
            {
                image.Save(Path.Combine(reportFolder, fileName), ImageFormat.Png);
            }
            // The img path is relative, so it resolves only while report.html sits in the same
            // folder as the PNG.
            html.AppendFormat("<img src=\"{0}\" width=\"{1}\" height=\"{2}\">\n", fileName, width, height);
        }

        /// <summary>
        /// A table of the model's noise rows.
        /// </summary>
        public void OutputNoiseData()
        {
            H2("Noise Data");
            Table();
            TableRow("class='HeaderSection'");
            TableCell("", "<B>#</B>");
            TableCell("", "<B>Noise</B>");
            TableRow_();
            int i = 0;
            foreach (DataRow row in model.DataNoise.Rows)
            {
                TableRow("class='RowSection'");
                // Rows are numbered from 1; an empty cell formats as an empty string.
                TableCell("", "{0}", ++i);
                TableCell("", "{0}", row["Noise"]);
                TableRow_();
            }
            Table_();
        }

        /// <summary>
        /// Saves the report as report.html in the report folder and returns its path.
        /// </summary>
        public string Save()
        {
            string path = Path.Combine(reportFolder, "report.html");
            // Overwrites any earlier report.html; the page is written in UTF-8 to match the meta
            // charset.
            File.WriteAllText(path, "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Report</title></head><body>\n" + html + "</body></html>\n", Encoding.UTF8);
            return path;
        }
    }
}
