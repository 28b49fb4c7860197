using System;
using System.Linq;
using ESSTATUS.Processors;
using MathNet.Numerics.Distributions;

namespace ESSTATUS.ModelAssistedPOD
{
    public static class DistributionOptions
    {
        public static LogNormal FitLogNormal(double[] data, Random randomSource)
        {
            return LogNormal.Estimate(data, randomSource);
        }

        /// <summary>
        /// R² of the probability plot: the sorted data against the distribution's quantiles at the
        /// plotting positions (i + 0.5) / n.
        /// </summary>
        public static double CalculateR2(LogNormal dist, double[] data)
        {
            double[] sorted = data.OrderBy(x => x).ToArray();
            double[] quantiles = sorted.Select((x, i) => dist.InverseCumulativeDistribution((i + 0.5) / sorted.Length)).ToArray();
            return ESstatsmath.Rsquared(sorted, quantiles);
        }
    }
}
