/*
 * Builds a noise study report that fits one sample of noise readings to normal, log-normal and
 * Weibull models and writes charts and tables for each model to a ReportBuilder.
 * InitProcessorParameters copies the "Noise" column of Model.DataNoise into the Noise array.
 * GenerateReport then sorts that array, computes every model's statistics, and emits only the
 * sections whose check boxes are ticked, plus an optional summary that compares the three R²
 * values. The four check boxes share one CheckedChanged handler, which asks the controller to
 * refresh so the report is rebuilt with the new selection. InitProcessorParameters must run before
 * GenerateReport, or Noise is still null.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using MathNet.Numerics.Distributions;
using System.Windows.Forms;
using ESSTATUS.ModelAssistedPOD;
using ICC.UI;
using ICC.Services;

namespace ESSTATUS.Processors
{
    public partial class UINoiseStudy : ProcessorUI
    {
        /// <summary>
        /// Noise readings, one per row of Model.DataNoise, in row order. GenerateReport sorts this
        /// array in place, so it stays ascending after the first report is built.
        /// </summary>
        double[] Noise;
        /// <summary>
        /// Reassigned from Model.ShowChartDescriptions at the start of every GenerateReport call,
        /// so a value set from outside only lasts until the next report. When true, an explanatory
        /// paragraph follows each chart and table.
        /// </summary>
        public bool ShowChartDescription = false;
        /// <summary>
        /// The three distribution boxes each gate one report section in GenerateReport, and Summary
        /// gates the comparison table. InitializeComponent creates all four ticked.
        /// </summary>
        private CheckBox chkNormal;
        private CheckBox chkLogNormal;
        private CheckBox chkweibull;
        private CheckBox Summary;

        /// <summary>
        /// InitializeComponent must run here, because GenerateReport reads the Checked state of the
        /// four check boxes it creates.
        /// </summary>
        public UINoiseStudy()
        {
            InitializeComponent();
        }

        protected override void InitLayout()
        {
            base.InitLayout();

        }

        /// <summary>
        /// Sizes Noise to the row count, then fills it in row order by reading the "Noise" column
        /// of each row, passing 0d as the second argument. An empty table gives an empty array, and
        /// GenerateReport then fails at Noise.Max().
        /// </summary>
        public override void InitProcessorParameters(ProcessorDataList Data)
        {

            Noise = new double[Model.DataNoise.Rows.Count];
            int i = 0;
            foreach (DataRow row in Model.DataNoise.Rows)
            {
                Noise[i] = row.GetDouble("Noise", 0d);
                i++;
            }
        }
        public override void ExecuteCalculation()
        {

        }
        /// <summary>
        /// Every statistic for all three models is computed whether or not its section is ticked,
        /// because the summary table needs all of them. Only the chart and table output is gated by
        /// the check boxes. Noise must hold at least one value, since Max and Min on an empty array
        /// throw InvalidOperationException.
        /// </summary>
        public override void GenerateReport(ReportBuilder reportBuilder)
        {
            ShowChartDescription = Model.ShowChartDescriptions;
            // The sort must come before the plotting positions are paired with samples. p_d[i] is
            // the i-th smallest probability, so Noise[i] must be the i-th smallest reading for the
            // probability plots and regressions to be valid.
            Array.Sort(Noise);
            int n = Noise.Length;
            // The demonstration threshold is 75% of the largest reading. For example, a maximum of
            // 8 gives th = 6. The same th is used for all three models' false-call figures, so
            // their results can be compared.
            double th = 0.75 * Noise.Max();
            // pxrange covers the whole data range and is the x grid for the PDF curves. pxthrange
            // covers only th up to the maximum and is the x grid for the shaded false-call area.
            // SensThrng gives the candidate thresholds for the optimization curves.
            double[] pxrange = ESstatsmath.Intervalarray(Noise.Min(), Noise.Max(), 100);
            double[] pxthrange = ESstatsmath.Intervalarray(th, Noise.Max(), 25);
            double[] SensThrng = ESstatsmath.Intervalarray(Noise.Min(), Noise.Max(), 10);
            // POFC_ln, th_ln and POFC_w are filled only inside the log-normal and Weibull
            // sections. When those sections are unticked, they keep their zeros and are not read.
            double[] POFC_ln = new double[SensThrng.Length];
            double[] th_ln = new double[SensThrng.Length];
            double[] POFC_w = new double[SensThrng.Length];

            //Normal Distribution
            double SR2, LR2;
            // Sample mean and sample standard deviation of the raw readings. These are the normal
            // model's parameters and are reused for every normal curve, quantile and false-call
            // value below.
            double m = ESstatsmath.Average(Noise);
            double s = ESstatsmath.StdDevSample(Noise);
            // The histogram always has six bins, and the chart description text also says six
            // intervals. binWidth below needs at least two bins.
            int Bins = 6;
            double[,] histoNoise = ESstatsmath.histogram(Noise, Bins);
            // histoNoise is a two-column array, so Length counts both columns and halving it gives
            // the row count. For example, 6 rows × 2 columns = 12 elements, and 12 / 2 = 6 bins.
            // Column 0 holds the bin centre and column 1 the count.
            double[] binCentres = new double[histoNoise.Length / 2];
            double[] binCounts = new double[histoNoise.Length / 2];
            for (int i = 0; i < histoNoise.Length / 2; i++)
            {
                binCentres[i] = histoNoise[i, 0];
                binCounts[i] = histoNoise[i, 1];
            }
            // Bin width is taken from the spacing of the first two centres, which assumes
            // equal-width bins. Every PDF curve below is scaled by this value.
            double binWidth = binCentres[1] - binCentres[0];
            double[] NormPDFi = new double[pxrange.Length];
            for (int i = 0; i < pxrange.Length; i++)
            {
                // Multiplying the density by n·binWidth turns it into an expected count per bin,
                // so the curve sits on the same scale as the histogram bars. For example, with n =
                // 20 and binWidth = 0.5, each density value is multiplied by 10.
                NormPDFi[i] = ESstatsmath.NormalPDF(pxrange[i], m, s) * n * binWidth;
            }
            double[] p_d = new double[n];
            double[] t = new double[n];
            for (int i = 0; i < n; i++)
            {
                // These are the plotting positions (i + 0.5) / n. For n = 4 they are 0.125, 0.375,
                // 0.625 and 0.875. They never reach 0 or 1, which keeps the inverse CDF and the
                // double logarithm in the Weibull section finite. p_d is reused by the log-normal
                // and Weibull sections.
                p_d[i] = (i + 1 - 0.5) / n;
                // t[i] is the fitted normal distribution's quantile at p_d[i], expressed in noise
                // units. Plotting the sorted readings against t gives the normal probability plot.
                t[i] = ESstatsmath.NormCDFinverse(p_d[i], m, s);
            }
            double[] regx = new double[n];
            for (int i = 0; i < n; i++)
            {
                // The fitted straight line of t on Noise, evaluated at each reading. This is the
                // "Best" line drawn over the probability plot.
                regx[i] = ESstatsmath.LregressionIntercept(Noise, t) + ESstatsmath.LregressionSlope(Noise, t) * Noise[i];
            }
            double[] NormPDFt = new double[pxthrange.Length];
            for (int i = 0; i < pxthrange.Length; i++)
            {
                NormPDFt[i] = ESstatsmath.NormalPDF(pxthrange[i], m, s) * n * binWidth;
            }
            // SR2 measures how straight the normal probability plot is. It is compared against LR2
            // and WR2 in the summary table.
            SR2 = ESstatsmath.Rsquared(Noise, t);
            // The probability of false call is the upper tail above th, as a percentage of whole
            // points. Math.Round uses round-half-to-even by default. For example, a CDF of 0.9345
            // rounds to 0.93, giving 100 − 93 = 7%.
            double POFCt = 100 - (Math.Round(ESstatsmath.NormalCDF(th, m, s), 2) * 100);
            if (chkNormal.Checked)
            {
                // Each report section is an outer table of two rows. Each row holds a narrow
                // content cell, a full-width spacer cell and another narrow cell. The opening and
                // closing calls come in matching pairs, so moving or removing one unbalances the
                // generated layout.
                reportBuilder.Table();
                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Noise Analysis - Normal Distribution - R<sup>2</sup> = " + string.Format("{0:0.000}", SR2));
                reportBuilder.InitResponseChart(Noise, t, Noise, regx, "Noise", "Normal Score", "", "Best");
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph represents normal distribution quantile plot. The Normal quantile plot examines whether a sample (Noise data) has come from a normal distribution or not. In this plot the Noise data's statistical quantiles (Normal Score) from a standard normal distribution is plotted vs. Noise data. Linearity of this plot indicates the Normal behaviour of the Noise data. Linearity of the plot is evaluated by calculating the coefficient of determination also known as R<sup>2</sup> parameter. R<sup>2</sup> values closer to 1 show that the fit is closer to a linear fit.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Noise Histogram - Normal Distribution");
                reportBuilder.InitHistogramChart(Noise, binCentres, binCounts, pxrange, NormPDFi, Bins, "Normal PDF");
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph provides a visualization tool for normal behaviour assessment of the noise data using histogram plot. Noise data is distributed in 6 intervals between the lowest and highest noise data values. The number of noise data within each interval  is plotted as a Frequency of Occurrence in histogram columns vs. noise values at the center of each interval. The black line illustrates normal probability density function (PDF) based on the Noise values. The PDF curve closely matching the histogram bars represents the normal behavior of the Noise data.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();

                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                // The title reports POFCt, the false-call percentage for the fixed threshold th
                // computed above, for the normal model.
                reportBuilder.H2("Probability of False Call For Noise Threshold of " + string.Format("{0:0.00}", th) + " is " + Convert.ToString(POFCt) + "%");
                reportBuilder.InitNormalFalseCallChart(pxrange, NormPDFi, pxthrange, NormPDFt, m, s);
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph provides an example of calculation of probability of false call and critical noise dependent flaw sizes based on the selection of the Noise threshold values. Data plotted in this graph is based on setting Noise Threshold value equal to 75% of the maximum noise data value (" + string.Format("{0:0.00}", th) + " in this case) and normal behavior assumption for the noise data. The black curve is the normal distribution probability density function. Probability of false call is defined as the area under the PDF curve, bounded between the selected threshold noise level (" + string.Format("{0:0.00}", th) + " in this case) and the maximum noise value.  This area is illustrated by purple column bars under the black PDF curve. The calculated Probability of false call based on this area is " + Convert.ToString(POFCt) + "% given in the chart title. The vertical lines of a90, a95 and a99 represent noise values on the noise axis which lead to probability of false calls of about 10%, 5% and 1% respectively.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");

                double[] POFC_n = new double[SensThrng.Length];
                for (int i = 0; i < SensThrng.Length; i++)
                {
                    // Standardises each candidate threshold with m and s, then takes the
                    // upper-tail percentage from the standard normal CDF. This traces how the
                    // false-call rate falls as the threshold rises across the data range.
                    POFC_n[i] = 100 - (Math.Round(ESstatsmath.NormalCDF((SensThrng[i] - m) / s), 2) * 100);
                }
                reportBuilder.H2("Probability of False Call - Threshold Optimization Curve");
                reportBuilder.InitthFalseCallThresholdsChart(Noise, SensThrng, POFC_n);
                reportBuilder.ChartToHTML(570, 430);

                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph illustrates the effect of selection of different noise thresholds within the range of the input noise data on the magnitude of the probability of false call calculated based on Normal distribution of the noise data. The curve represents that as the noise threshold decreases the probability of false call increases.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();

                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Normal Distribution Noise Model Summary Table");

                // The summary table is a table nested inside the content cell of the outer layout
                // table.
                reportBuilder.Table();
                reportBuilder.TableRow("class='HeaderSection'");
                reportBuilder.TableCell("", "<B>n</B>");
                reportBuilder.TableCell("", "<B>a90</B>");
                reportBuilder.TableCell("", "<B>a95</B>");
                reportBuilder.TableCell("", "<B>a99</B>");
                reportBuilder.TableCell("", "<B>a99.9</B>");
                reportBuilder.TableCell("", "<B>Average (μ)</B>");
                reportBuilder.TableCell("", "<B>Std. Dev. (σ)</B>");
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "{0:0}", Noise.Length);
                // The a90 to a99.9 columns are the fitted normal quantiles at 0.90, 0.95, 0.99 and
                // 0.999. Each column leaves 10%, 5%, 1% and 0.1% of the fitted distribution above
                // it.
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.NormCDFinverse(0.90, m, s));
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.NormCDFinverse(0.95, m, s));
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.NormCDFinverse(0.99, m, s));
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.NormCDFinverse(0.999, m, s));
                reportBuilder.TableCell("", "{0:0.000}", m);
                reportBuilder.TableCell("", "{0:0.000}", s);
                reportBuilder.TableRow_();
                reportBuilder.Table_();
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This table lists key parameters obtained through Normal distribution examination of the Noise data. These parameters include the number of noise data input, critical noise thresholds of a90, a95, a99 and a99.9 which lead to Probability of False Calls of 10%, 5%, 1% and 0.1% respectively and finally the average (μ) and standard deviation (σ) of the Noise Data.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`");
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();
                reportBuilder.Table_();
            }
            //Log-Normal Distribution
            LogNormal lnFit = DistributionOptions.FitLogNormal(Noise, null);
            var lnFitR2 = DistributionOptions.CalculateR2(lnFit, Noise);

            double[] kln = new double[n];
            for (int i = 0; i < n; i++)
            {
                // The log-normal and Weibull sections both take Math.Log of each reading. A zero
                // reading gives negative infinity and a negative reading gives NaN, and those
                // values then pass into every log-based statistic below.
                kln[i] = Math.Log(Noise[i]);
            }
            // meanln and stdevln are the mean and sample standard deviation of the logged
            // readings. They parametrise the log-normal model for the PDFs, quantiles and
            // false-call values.
            double meanln = ESstatsmath.Average(kln);
            double stdevln = ESstatsmath.StdDevSample(kln);
            double[] LogNormPDFi = new double[pxrange.Length];
            for (int i = 0; i < pxrange.Length; i++)
            {
                // Same scaling to expected bin counts as the normal curve, so the log-normal curve
                // overlays the same histogram.
                LogNormPDFi[i] = ESstatsmath.LognormalPDF(pxrange[i], meanln, stdevln) * n * binWidth;
            }
            double[] regxlnv = new double[n];
            double[] yg = new double[n];
            for (int i = 0; i < n; i++)
            {
                // Overwrites kln in place with standardised logs. This must come after meanln,
                // stdevln and LogNormPDFi are computed from the unstandardised logs, or those would
                // be built from already standardised values.
                kln[i] = (kln[i] - meanln) / stdevln;
                // yg holds the standard normal quantiles at the shared plotting positions. Because
                // kln is standardised, both axes of the log-normal probability plot are in
                // standard units.
                yg[i] = ESstatsmath.Normsinv(p_d[i]);
            }
            for (int i = 0; i < n; i++)
            {
                // The regression line of yg on the standardised logs, evaluated at each point for
                // the "Best" line of the log-normal probability plot.
                regxlnv[i] = ESstatsmath.LregressionIntercept(kln, yg) + ESstatsmath.LregressionSlope(kln, yg) * kln[i];
            }
            double[] LogNormPDFt = new double[pxthrange.Length];
            for (int i = 0; i < pxthrange.Length; i++)
            {
                LogNormPDFt[i] = ESstatsmath.LognormalPDF(pxthrange[i], meanln, stdevln) * Noise.Length * binWidth;
            }
            // LR2 is computed on the standardised logs. Standardising is a linear change, so it
            // leaves R² the same as it would be for the raw logs.
            LR2 = ESstatsmath.Rsquared(kln, yg);
            // Standardises ln(th) and takes the upper tail, which gives the log-normal false-call
            // percentage at the same threshold th used for the normal model.
            double POFCln = 100 - (Math.Round(ESstatsmath.NormalCDF((Math.Log(th) - meanln) / stdevln), 2) * 100);
            if (chkLogNormal.Checked)
            {
                reportBuilder.Table();
                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Noise Analysis - Log-Normal Distribution - R<sup>2</sup> = " + string.Format("{0:0.000}", LR2));
                // The log-normal probability plot uses the standardised logs for both the points
                // and the line. Its x axis therefore has no noise units, unlike the normal plot.
                reportBuilder.InitResponseChart(kln, yg, kln, regxlnv, "Standardized Log-Normal Noise", "Log-Normal Score", "", "Best");
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph represents Log-normal distribution quantile plot. The Log-Normal quantile plot examines whether a sample (Noise data) has come from a Log-normal distribution or not. In this plot the Noise data's statistical quantiles (Log-Normal Score) from a standard normal distribution is plotted Vs. Standardized Log-Normal Noise data. Linearity of this plot indicates the Log-Normal behaviour of the Noise data. Linearity of the plot is evaluated by calculating the coefficient of determination also known as R<sup>2</sup> parameter. R<sup>2</sup> values closer to 1 show that the fit is closer to a linear fit.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Noise Histogram - Log-Normal Distribution");
                reportBuilder.InitHistogramChart(Noise, binCentres, binCounts, pxrange, LogNormPDFi, Bins, "Log-Normal PDF");
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph provides a visualization tool for Log-normal behaviour assessment of the noise data using histogram plot. Noise data is distributed in 6 intervals between the lowest and highest noise data values. The number of noise data within each interval  is plotted as a Frequency of Occurrence in histogram columns vs. noise values at the center of each interval. The black line illustrates Log-normal probability density function (PDF) based on the Noise values. The PDF curve closely matching the histogram bars represents the Log-normal behavior of the Noise data.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();

                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Probability of False Call For Noise Threshold of " + string.Format("{0:0.00}", th) + " is " + Convert.ToString(POFCln) + "%");
                // The log-normal false-call chart takes the log-scale parameters, not the raw mean
                // and standard deviation.
                reportBuilder.InitLogNFalseCallChart(pxrange, LogNormPDFi, pxthrange, LogNormPDFt, meanln, stdevln);
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph provides an example of calculation of probability of false call and critical noise dependent flaw sizes based on the selection of the Noise threshold values. Data plotted in this graph is based on setting Noise Threshold value equal to 75% of the maximum noise data value (" + string.Format("{0:0.00}", th) + " in this case) and Log-normal behavior assumption for the noise data. The black curve is the Log-normal distribution probability density function. Probability of false call is defined as the area under the PDF curve, bounded between the selected threshold noise level (" + string.Format("{0:0.00}", th) + " in this case) and the maximum noise value.  This area is illustrated by purple column bars under the black PDF curve. The calculated Probability of false call based on this area is " + Convert.ToString(POFCln) + "% given in the chart title. The vertical lines of a90, a95 and a99 represent noise values on the noise axis which lead to probability of false calls of about 10%, 5% and 1% respectively.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                for (int i = 0; i < SensThrng.Length; i++)
                {
                    // Each candidate threshold is logged and standardised before the standard
                    // normal CDF is applied. A non-positive threshold gives NaN or negative
                    // infinity here.
                    th_ln[i] = (Math.Log(SensThrng[i]) - meanln) / stdevln;
                    POFC_ln[i] = 100 - (Math.Round(ESstatsmath.NormalCDF(th_ln[i]), 2) * 100);
                }
                reportBuilder.H2("Probability of False Call vs. Threshold Optimization Curve");
                reportBuilder.InitthFalseCallThresholdsChart(Noise, SensThrng, POFC_ln);
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph illustrates the effect of selection of different noise thresholds within the range of the input noise data on the magnitude of the probability of false call calculated based on Log-Normal distribution of the Noise data. The curve represents that as the noise threshold decreases the probability of false call increases.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();

                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Log-Normal Distribution Noise Model Summary Table");

                reportBuilder.Table();
                reportBuilder.TableRow("class='HeaderSection'");
                reportBuilder.TableCell("", "<B>n</B>");
                reportBuilder.TableCell("", "<B>a90</B>");
                reportBuilder.TableCell("", "<B>a95</B>");
                reportBuilder.TableCell("", "<B>a99</B>");
                reportBuilder.TableCell("", "<B>a99.9</B>");
                reportBuilder.TableCell("", "<B>Average (μ<sub>ln</sub>)</B>");
                reportBuilder.TableCell("", "<B>Std. Dev. (σ<sub>ln</sub>)</B>");
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "{0:0}", Noise.Length);
                // The log-normal quantile is exp(z·σln + μln), where z is the standard normal
                // quantile. For example, z at 0.90 is about 1.2816, so a90 = exp(1.2816·stdevln +
                // meanln).
                reportBuilder.TableCell("", "{0:0.00}", Math.Exp(ESstatsmath.Normsinv(0.90) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.00}", Math.Exp(ESstatsmath.Normsinv(0.95) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.000}", Math.Exp(ESstatsmath.Normsinv(0.99) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.000}", Math.Exp(ESstatsmath.Normsinv(0.999) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.000}", meanln);
                reportBuilder.TableCell("", "{0:0.000}", stdevln);
                reportBuilder.TableRow_();
                reportBuilder.Table_();
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This table lists key parameters obtained through Log-Normal distribution examination of the Noise data. These parameters include the number of noise data input, critical noise thresholds of a90, a95, a99 and a99.9 which lead to Probability of False Calls of 10%, 5%, 1% and 0.1% respectively and finally the average of the logged (μ<sub>ln</sub>) and standard deviation of the logged (σ<sub>ln</sub>) of the Noise Data.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();
                reportBuilder.Table_();
            }
            //Weibull Distribution for Noise model
            double[] yw = new double[n];
            for (int i = 0; i < n; i++)
            {
                // This linearises the Weibull CDF: ln(ln(1/(1−p))) is a straight line in ln(x).
                // For example, p = 0.5 gives ln(ln 2) ≈ −0.3665.
                yw[i] = Math.Log(Math.Log(1 / (1 - p_d[i])));
            }
            double[] W_l = new double[n];
            for (int i = 0; i < n; i++)
            {
                W_l[i] = Math.Log(Noise[i]);
            }
            // Regressing yw on ln(noise) gives the Weibull fit. The slope sw is the shape, and it
            // is shown in the "Shape (λ)" column.
            double sw = ESstatsmath.LregressionSlope(W_l, yw);
            double Iw = ESstatsmath.LregressionIntercept(W_l, yw);
            // The fitted line is zero where ln x = −Iw/sw, which is the point where the CDF
            // reaches 1 − 1/e (about 63.2%). That x is taken as the scale. For example, sw = 2 and
            // Iw = −4 give Kw = e² ≈ 7.389.
            double Kw = Math.Exp(-Iw / sw);
            // WR2 is the straightness of the Weibull plot of yw against ln(noise). It competes
            // with SR2 and LR2 in the summary.
            double WR2 = ESstatsmath.Rsquared(W_l, yw);
            double[] regxw = new double[n];
            double[] WeibullPDFnoise = new double[n];
            for (int i = 0; i < n; i++)
            {
                regxw[i] = Iw + sw * W_l[i];
                // The Weibull histogram curve is evaluated at the sorted readings themselves, not
                // at pxrange. Because Noise was sorted earlier, this curve is drawn in ascending x
                // order.
                WeibullPDFnoise[i] = ESstatsmath.WeibullPDF(Noise[i], sw, Kw) * n * binWidth;
            }
            double[] WeibullPDFi = new double[pxrange.Length];
            for (int i = 0; i < pxrange.Length; i++)
            {
                // WeibullPDFi and WeibullPDFt use the same shape-then-scale argument order as
                // above, scaled to expected bin counts.
                WeibullPDFi[i] = ESstatsmath.WeibullPDF(pxrange[i], sw, Kw) * n * binWidth;
            }
            double[] WeibullPDFt = new double[pxthrange.Length];
            for (int i = 0; i < pxthrange.Length; i++)
            {
                WeibullPDFt[i] = ESstatsmath.WeibullPDF(pxthrange[i], sw, Kw) * n * binWidth;
            }
            // The Weibull false-call percentage at th is the rounded upper tail of the fitted
            // Weibull CDF, in the same form as the normal and log-normal values.
            double POFCw = 100 - (Math.Round(ESstatsmath.WeibullCDF(th, sw, Kw), 2) * 100);
            if (chkweibull.Checked)
            {
                reportBuilder.Table();
                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Noise Analysis - Weibull Distribution - R<sup>2</sup> = " + string.Format("{0:0.000}", WR2));
                reportBuilder.InitResponseChart(W_l, yw, W_l, regxw, "Noise", "Score", "", "Best");
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph represents Weibull distribution quantile plot. The Weibull quantile plot examines whether a sample (Noise data) has come from a Weibull distribution or not. In this plot the Noise data's statistical quantiles (Weibull Score) is plotted vs. Noise data. Linearity of this plot indicates the Weibull behaviour of the Noise data. Linearity of the plot is evaluated by calculating the coefficient of determination also known as R<sup>2</sup> parameter. R<sup>2</sup> values closer to 1 show that the fit is closer to a linear fit.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Noise Histogram - Weibull Distribution");
                // Unlike the other two histograms, this one passes Noise as the curve's x values
                // and WeibullPDFnoise as its y values.
                reportBuilder.InitHistogramChart(Noise, binCentres, binCounts, Noise, WeibullPDFnoise, Bins, "Weibull PDF");
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph provides a visualization tool for Weibull behaviour assessment of the noise data using histogram plot. Noise data is distributed in 6 intervals between the lowest and highest noise data values. The number of noise data within each interval  is plotted as a Frequency of Occurrence in histogram columns vs. noise values at the center of each interval. The black line illustrates Weibull probability density function (PDF) based on the Noise values. The PDF curve closely matching the histogram bars represents the Weibull behavior of the Noise data.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();

                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Probability of False Call For Noise Threshold of " + string.Format("{0:0.00}", th) + " is " + Convert.ToString(POFCw) + "%");
                reportBuilder.InitWeibullFalseCallChart(pxrange, WeibullPDFi, pxthrange, WeibullPDFt, sw, Kw);
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph provides an example of calculation of probability of false call and critical noise dependent flaw sizes based on the selection of the Noise threshold values. Data plotted in this graph is based on setting Noise Threshold value equal to 75% of the maximum noise data value (" + string.Format("{0:0.00}", th) + " in this case) and Weibull behavior assumption for the noise data. The black curve is the Weibull distribution probability density function. Probability of false call is defined as the area under the PDF curve, bounded between the selected threshold noise level (" + string.Format("{0:0.00}", th) + " in this case) and the maximum noise value.  This area is illustrated by purple column bars under the black PDF curve. The calculated Probability of false call based on this area is " + Convert.ToString(POFCw) + "% given in the chart title. The vertical lines of a90, a95 and a99 represent the noise value on the noise axis which lead to probability of false calls of about 10%, 5% and 1% respectively.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                for (int i = 0; i < SensThrng.Length; i++)
                {
                    // Each candidate threshold uses the same tail-and-round formula as POFCw, so
                    // this curve passes through the value shown in the title at th.
                    POFC_w[i] = 100 - (Math.Round(ESstatsmath.WeibullCDF(SensThrng[i], sw, Kw), 2) * 100);
                }
                reportBuilder.H2("Probability of False Call vs. Threshold Optimization Curve");
                reportBuilder.InitthFalseCallThresholdsChart(Noise, SensThrng, POFC_w);
                reportBuilder.ChartToHTML(570, 430);
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This graph illustrates the effect of selection of different noise thresholds within the range of the input noise data on the magnitude of the probability of false call calculated based on Weibull distribution of the Noise data. The curve represents that as the noise threshold decreases the probability of false call increases.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();

                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Weibull Distribution Noise Model Summary Table");

                reportBuilder.Table();
                reportBuilder.TableRow("class='HeaderSection'");
                reportBuilder.TableCell("", "<B>n</B>");
                reportBuilder.TableCell("", "<B>a90</B>");
                reportBuilder.TableCell("", "<B>a95</B>");
                reportBuilder.TableCell("", "<B>a99</B>");
                reportBuilder.TableCell("", "<B>a99.9</B>");
                reportBuilder.TableCell("", "<B>Shape (λ)</B>");
                reportBuilder.TableCell("", "<B>Scale (K)</B>");
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "{0:0}", Noise.Length);
                // The Weibull inverse CDF at the four probabilities gives the a90 to a99.9
                // thresholds, using the shape and scale fitted above.
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.WeibullCDFInverse(0.90, sw, Kw));
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.WeibullCDFInverse(0.95, sw, Kw));
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.WeibullCDFInverse(0.99, sw, Kw));
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.WeibullCDFInverse(0.999, sw, Kw));
                reportBuilder.TableCell("", "{0:0.000}", sw);
                reportBuilder.TableCell("", "{0:0.000}", Kw);
                reportBuilder.TableRow_();
                reportBuilder.Table_();
                if (ShowChartDescription)
                {
                    reportBuilder.P("class=`chart_description`", "This table lists key parameters obtained through Weibull distribution examination of the Noise data. These parameters include the number of noise data input, critical noise thresholds of a90, a95, a99 and a99.9 which lead to Probability of False Calls of 10%, 5%, 1% and 0.1% respectively and finally Weibull shape factor (λ) and Weibull Scale factor (K) based on the Noise data.");
                }
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();
                reportBuilder.Table_();
            }

            // The summary reuses the values computed for every model, so it is correct even when
            // all three model sections are unticked.
            if (Summary.Checked)
            {
                reportBuilder.Table();
                reportBuilder.TableRow();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.H2("Noise Study Results Summary");
                // These figures recompute the same mean and sample standard deviation as m and s.
                reportBuilder.P("<B>Number of Samples =</B> " + Convert.ToString(Noise.Length) + ",       <B>Noise Average (μ) = </B>" + string.Format("{0:0.000}", ESstatsmath.Average(Noise)) + ",       <B>Noise Standard Deviation (σ) = </B>" + string.Format("{0:0.000}", ESstatsmath.StdDevSample(Noise)));
                reportBuilder.Table();
                reportBuilder.TableRow("class='HeaderSection2'");
                reportBuilder.TableCell("", "<B>Model Parameters</B>");
                reportBuilder.TableCell("", "<B>Normal Distribution</B>");
                reportBuilder.TableCell("", "<B>Log-Normal Distribution</B>");
                reportBuilder.TableCell("", "<B>Weibull Distribution</B>");
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");

                reportBuilder.TableCell("", "<B>R<sup>2</sup></B>");
                reportBuilder.TableCell("", string.Format("{0:0.000}", SR2));
                reportBuilder.TableCell("", string.Format("{0:0.000}", LR2));
                reportBuilder.TableCell("", string.Format("{0:0.000}", WR2));
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "<B>a90</B>");
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.NormCDFinverse(0.90, m, s));
                reportBuilder.TableCell("", "{0:0.00}", Math.Exp(ESstatsmath.Normsinv(0.90) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.WeibullCDFInverse(0.9, sw, Kw));
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "<B>a95</B>");
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.NormCDFinverse(0.95, m, s));
                reportBuilder.TableCell("", "{0:0.00}", Math.Exp(ESstatsmath.Normsinv(0.95) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.00}", ESstatsmath.WeibullCDFInverse(0.95, sw, Kw));
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "<B>a99</B> ");
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.NormCDFinverse(0.99, m, s));
                reportBuilder.TableCell("", "{0:0.000}", Math.Exp(ESstatsmath.Normsinv(0.99) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.WeibullCDFInverse(0.99, sw, Kw));
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "<B>a99.9</B>");
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.NormCDFinverse(0.999, m, s));
                reportBuilder.TableCell("", "{0:0.000}", Math.Exp(ESstatsmath.Normsinv(0.999) * stdevln + meanln));
                reportBuilder.TableCell("", "{0:0.000}", ESstatsmath.WeibullCDFInverse(0.999, sw, Kw));
                reportBuilder.TableRow_();
                reportBuilder.TableRow("class='RowSection'");
                reportBuilder.TableCell("", "<B>POFC</B> ");
                // The POFC row repeats the three threshold-th percentages already shown in the
                // section titles, with a percent sign appended to each.
                reportBuilder.TableCell("", "{0:0}", Convert.ToString(POFCt) + "%");
                reportBuilder.TableCell("", "{0:0}", Convert.ToString(POFCln) + "%");
                reportBuilder.TableCell("", "{0:0}", Convert.ToString(POFCw) + "%");
                reportBuilder.TableRow_();
                reportBuilder.Table_();
                double[] R2summary = { SR2, LR2, WR2 };
                // The model with the highest R² is named as the best fit. The checks run in order,
                // so a tie goes to Normal first, then to Log-Normal, and Weibull is chosen only
                // when it is strictly highest.
                if (R2summary.Max() == SR2)
                    reportBuilder.P("Based on R<sup>2</sup> values Noise Data is Best Fitted to <B>Normal Distribution Model</B>.");
                else if (R2summary.Max() == LR2)
                    reportBuilder.P("Based on R<sup>2</sup> values Noise Data is Best Fitted to <B>Log-Normal Distribution Model</B>.");
                else
                    reportBuilder.P("Based on R<sup>2</sup> values Noise Data is Best Fitted to <B>Weibull Distribution Model</B>.");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`100%`", "&nbsp;");
                reportBuilder.TableCell_();
                reportBuilder.TableCell("width=`1%`");
                reportBuilder.TableCell_();
                reportBuilder.TableRow_();
                reportBuilder.Table_();
            }
            // Raw noise data is written at the end of the report only when the model's OutputData
            // flag is set.
            if (Model.OutputData)
            {
                reportBuilder.OutputNoiseData();
            }

        }
        /// <summary>
        /// Handles CheckedChanged for all four check boxes, so ticking or unticking any section
        /// asks the controller to refresh the current processor and rebuild the report.
        /// </summary>
        private void OptionsChanged(object sender, EventArgs e)
        {
            this.Controller.RefreshCurrentProcessor(false, null);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit Dispose call and only when it
            // exists, then always passes the call on to the base control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Summary = new System.Windows.Forms.CheckBox();
            this.chkNormal = new System.Windows.Forms.CheckBox();
            this.chkweibull = new System.Windows.Forms.CheckBox();
            this.chkLogNormal = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // Summary
            // 
            this.Summary.AutoSize = true;
            this.Summary.Checked = true;
            this.Summary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Summary.Location = new System.Drawing.Point(16, 86);
            this.Summary.Name = "Summary";
            this.Summary.Size = new System.Drawing.Size(121, 18);
            this.Summary.TabIndex = 4;
            this.Summary.Text = "Analysis Summary";
            this.Summary.UseVisualStyleBackColor = true;
            this.Summary.CheckedChanged += new System.EventHandler(this.OptionsChanged);
            // 
            // chkNormal
            // 
            this.chkNormal.AutoSize = true;
            this.chkNormal.Checked = true;
            this.chkNormal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkNormal.Location = new System.Drawing.Point(16, 14);
            this.chkNormal.Name = "chkNormal";
            this.chkNormal.Size = new System.Drawing.Size(128, 18);
            this.chkNormal.TabIndex = 1;
            this.chkNormal.Text = "Normal Distribution";
            this.chkNormal.UseVisualStyleBackColor = true;
            this.chkNormal.CheckedChanged += new System.EventHandler(this.OptionsChanged);
            // 
            // chkweibull
            // 
            this.chkweibull.AutoSize = true;
            this.chkweibull.Checked = true;
            this.chkweibull.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkweibull.Location = new System.Drawing.Point(16, 62);
            this.chkweibull.Name = "chkweibull";
            this.chkweibull.Size = new System.Drawing.Size(130, 18);
            this.chkweibull.TabIndex = 3;
            this.chkweibull.Text = "Weibull Distribution";
            this.chkweibull.UseVisualStyleBackColor = true;
            this.chkweibull.CheckedChanged += new System.EventHandler(this.OptionsChanged);
            // 
            // chkLogNormal
            // 
            this.chkLogNormal.AutoSize = true;
            this.chkLogNormal.Checked = true;
            this.chkLogNormal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLogNormal.Location = new System.Drawing.Point(16, 38);
            this.chkLogNormal.Name = "chkLogNormal";
            this.chkLogNormal.Size = new System.Drawing.Size(156, 18);
            this.chkLogNormal.TabIndex = 2;
            this.chkLogNormal.Text = "Log-Normal Distribution ";
            this.chkLogNormal.UseVisualStyleBackColor = true;
            this.chkLogNormal.CheckedChanged += new System.EventHandler(this.OptionsChanged);
            // 
            // UINoiseStudy
            // 
            this.Controls.Add(this.Summary);
            this.Controls.Add(this.chkNormal);
            this.Controls.Add(this.chkweibull);
            this.Controls.Add(this.chkLogNormal);
            this.Name = "UINoiseStudy";
            this.Size = new System.Drawing.Size(282, 538);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
