/*
 * Runs the noise study end to end through MainForm and checks the report.html it writes in the
 * temp ESSTATUS folder. Each test gets a fresh form built without a path, so OnLoad loads nothing,
 * and the constructor loads the generated file through LoadNoiseFile, which recalculates and
 * writes the first report. Menu items and the normal checkbox are changed in code, and the report
 * is read back right after, since each change rebuilds it synchronously. Parallel runs are
 * disabled because all tests share that one folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ESSTATUS.Processors;
using ICC.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ESSTATUS.Tests
{
    /// <summary>
    /// Drives the main window as the program starts it, and reads the report that it writes.
    /// </summary>
    public class NoiseStudyTests : IDisposable
    {
        private static readonly string ReportFolder = Path.Combine(Path.GetTempPath(), "ESSTATUS");
        private readonly string noiseFile = Path.GetTempFileName();
        private readonly double[] noise;
        private readonly MainForm form = new MainForm(null);

        public NoiseStudyTests()
        {
            // A Weibull sample of shape 2 and scale 3 at the plotting positions (i + 0.5) / n, so
            // the Weibull fit is exact.
            noise = Enumerable.Range(0, 20).Select(i => 3 * Math.Sqrt(-Math.Log(1 - (i + 0.5) / 20))).ToArray();
            // The first value, for p = 0.025, is 3·√(−ln 0.975) ≈ 0.477; values rise with i, so
            // the last is the maximum. The R format writes each double so that parsing returns it
            // exactly.
            File.WriteAllLines(noiseFile, new[] { "Noise" }.Concat(noise.Select(x => x.ToString("R", CultureInfo.InvariantCulture))));
            // Deleting the folder first keeps charts and a report from an earlier test from
            // satisfying these checks.
            if (Directory.Exists(ReportFolder))
            {
                Directory.Delete(ReportFolder, true);
            }
            form.LoadNoiseFile(noiseFile);
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(noiseFile);
        }

        private static string Report()
        {
            return File.ReadAllText(Path.Combine(ReportFolder, "report.html"));
        }

        private void Tick(string menuItem)
        {
            // Setting Checked raises CheckedChanged, as a click would, which makes the form
            // rewrite the report.
            ToolStripMenuItem options = (ToolStripMenuItem)form.MainMenuStrip.Items["optionsMenuItem"];
            ((ToolStripMenuItem)options.DropDownItems[menuItem]).Checked = true;
        }

        [Fact]
        public void ReportHoldsTheThreeModelsAndNamesTheBestFit()
        {
            string report = Report();
            double mean = noise.Average();
            // Sample standard deviation over n − 1, as StdDevSample computes it.
            double sd = Math.Sqrt(noise.Sum(x => (x - mean) * (x - mean)) / (noise.Length - 1));

            Assert.Contains("<h2>Normal Distribution Noise Model Summary Table", report);
            Assert.Contains("Log-Normal Distribution Noise Model Summary Table", report);
            Assert.Contains("Weibull Distribution Noise Model Summary Table", report);
            Assert.Contains("Noise Study Results Summary", report);
            Assert.Contains(string.Format("<td>20</td><td>{0:0.00}</td>", mean + 1.2815515655446004 * sd), report);
            Assert.Contains(string.Format("<td>{0:0.000}</td><td>{1:0.000}</td></tr>", mean, sd), report);
            // Shape (λ), then Scale (K).
            Assert.Contains("<td>2.000</td><td>3.000</td></tr>", report);
            Assert.Contains("Best Fitted to <B>Weibull Distribution Model</B>", report);
            string[] charts = Regex.Matches(report, "<img src=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            // Every img in the report must name a PNG that exists in the report folder.
            Assert.Equal(12, charts.Length);
            Assert.All(charts, chart => Assert.True(File.Exists(Path.Combine(ReportFolder, chart))));
        }

        [Fact]
        public void UntickingASectionMakesTheReportWithoutIt()
        {
            ((CheckBox)form.Controls.Find("chkNormal", true).Single()).Checked = false;

            string report = Report();
            Assert.DoesNotContain("<h2>Normal Distribution Noise Model Summary Table", report);
            Assert.Contains("Log-Normal Distribution Noise Model Summary Table", report);
        }

        [Fact]
        public void OptionsAddDescriptionsAndTheNoiseData()
        {
            Assert.DoesNotContain("chart_description", Report());

            Tick("showChartDescriptionsMenuItem");
            Assert.Contains("<p class=\"chart_description\">This graph represents normal distribution quantile plot.", Report());

            Tick("outputNoiseDataMenuItem");
            // noise.Max() is row 20, formatted by "{0}" in the same way OutputNoiseData formats
            // the cell.
            Assert.Contains(string.Format("<td>20</td><td>{0}</td></tr>", noise.Max()), Report());
        }

        [Fact]
        public void LoadingSkipsTheHeaderAndReadsABlankLineAsZero()
        {
            File.WriteAllText(noiseFile, "Noise\n1.5\n\n2.5\n");
            DataModel model = new DataModel();
            model.LoadNoiseFile(noiseFile);

            // The header line is skipped and the blank line becomes an empty cell, which GetDouble
            // reads as the given default 0.
            Assert.Equal(new[] { 1.5, 0, 2.5 }, model.DataNoise.Rows.Cast<System.Data.DataRow>().Select(row => row.GetDouble("Noise", 0d)));
        }
    }
}
