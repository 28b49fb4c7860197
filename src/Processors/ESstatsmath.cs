using System;
using System.Linq;
using ICCDataTypes;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Statistics;

namespace ESSTATUS.Processors
{
    /// <summary>
    /// The statistics the processors use. MathNet.Numerics does the work.
    /// </summary>
    public static class ESstatsmath
    {
        /// <summary>
        /// n evenly spaced points, min first and max last.
        /// </summary>
        public static double[] Intervalarray(double min, double max, int n)
        {
            return Generate.LinearSpaced(n, min, max);
        }

        public static double Average(double[] x)
        {
            return ArrayStatistics.Mean(x);
        }

        /// <summary>
        /// Sample standard deviation (divides by n - 1).
        /// </summary>
        public static double StdDevSample(double[] x)
        {
            return ArrayStatistics.StandardDeviation(x);
        }

        /// <summary>
        /// One row a bin over equal intervals from min to max: column 0 the bin's centre, column 1
        /// how many values fall in it.
        /// </summary>
        public static double[,] histogram(double[] data, int bins)
        {
            Histogram h = new Histogram(data, bins);
            double[,] result = new double[bins, 2];
            for (int i = 0; i < bins; i++)
            {
                result[i, 0] = (h[i].LowerBound + h[i].UpperBound) / 2;
                result[i, 1] = h[i].Count;
            }
            return result;
        }

        public static double NormalPDF(double x, double mean, double sd)
        {
            return Normal.PDF(mean, sd, x);
        }

        public static double NormalCDF(double x, double mean, double sd)
        {
            return Normal.CDF(mean, sd, x);
        }

        /// <summary>
        /// The standard normal CDF.
        /// </summary>
        public static double NormalCDF(double z)
        {
            return Normal.CDF(0, 1, z);
        }

        public static double NormCDFinverse(double p, double mean, double sd)
        {
            return Normal.InvCDF(mean, sd, p);
        }

        /// <summary>
        /// The standard normal quantile.
        /// </summary>
        public static double Normsinv(double p)
        {
            return Normal.InvCDF(0, 1, p);
        }

        /// <summary>
        /// mu and sigma are those of ln x.
        /// </summary>
        public static double LognormalPDF(double x, double mu, double sigma)
        {
            return LogNormal.PDF(mu, sigma, x);
        }

        public static double WeibullPDF(double x, double shape, double scale)
        {
            return Weibull.PDF(shape, scale, x);
        }

        public static double WeibullCDF(double x, double shape, double scale)
        {
            return Weibull.CDF(shape, scale, x);
        }

        public static double WeibullCDFInverse(double p, double shape, double scale)
        {
            return scale * Math.Pow(-Math.Log(1 - p), 1 / shape);
        }

        /// <summary>
        /// Slope of the least-squares line of y on x.
        /// </summary>
        public static double LregressionSlope(double[] x, double[] y)
        {
            return Fit.Line(x, y).Item2;
        }

        /// <summary>
        /// Intercept of the least-squares line of y on x.
        /// </summary>
        public static double LregressionIntercept(double[] x, double[] y)
        {
            return Fit.Line(x, y).Item1;
        }

        /// <summary>
        /// R² of the least-squares line of y on x.
        /// </summary>
        public static double Rsquared(double[] x, double[] y)
        {
            var line = Fit.Line(x, y);
            return GoodnessOfFit.RSquared(x.Select(xi => line.Item1 + line.Item2 * xi), y);
        }

        /// <summary>
        /// The Cheng &amp; Iles half-width in standardised units, for zhat = (a - μ) / σ.
        /// </summary>
        public static Func<double, double, double> ChengIles(DistributionParameters d)
        {
            return (zScore, zhat) => zScore * Math.Sqrt(d.Vcov[0, 0] + 2 * zhat * d.Vcov[0, 1] + zhat * zhat * d.Vcov[1, 1]) / d.sigma;
        }
    }
}
