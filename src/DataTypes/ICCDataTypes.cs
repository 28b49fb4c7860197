namespace ICCDataTypes
{
    public enum ConfidenceMethods
    {
        Wald,
        Wilson,
        ChengIles,
        ClopperPearson
    }

    /// <summary>
    /// What a confidence bound needs of a fitted POD model.
    /// </summary>
    public class DistributionParameters
    {
        public double zScore;
        /// <summary>2×2 covariance of the POD curve's μ and σ.</summary>
        public double[,] Vcov;
        /// <summary>2×2 inverse Hessian of the GLM's b0 and b1.</summary>
        public double[,] HInv;
        public double delta;
        public int N;
        public double alpha;
        /// <summary>The POD curve's σ.</summary>
        public double sigma;
    }

    public class ConfidencePoint
    {
        public bool ConfidenceInA;
        public double h;
        public double a;
    }
}
