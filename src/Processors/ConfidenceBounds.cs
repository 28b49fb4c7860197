/*
 * Turns a chosen confidence method into a factory that, given fitted DistributionParameters,
 * returns a function from (x, zhat) to a ConfidencePoint. GetMethod chooses the factory. The
 * ahatvsa flag changes only which Wald variant is used. The Wald factories read variances and
 * covariance from a 2×2 matrix once, when the factory is called, and keep them for every later
 * call. Each Wald bound comes from the variance of a linear combination X + aY, scaled by zScore.
 */
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using ICCSoftLicense;
using ICCDataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using ESSTATUS.USL_ValueKeeper;
using System.Windows.Forms;

namespace ESSTATUS.Processors
{
    public static class ConfidenceBounds
    {
        /// <summary>
        /// This array and the one below run in parallel: the name at index i labels the method type
        /// at the same index, so both must stay in the same order.
        /// </summary>
        private static string[] _confidenceMethodNames = {
                                                             "Cheng & Iles",
                                                             "Wald"
                                                         };
        private static ConfidenceMethods[] _confidenceMethodTypes =
        {
                ConfidenceMethods.ChengIles,
                ConfidenceMethods.Wald
        };

        /// <summary>
        /// ToList returns a new list on each call, so callers cannot change the backing array.
        /// </summary>
        public static List<string> ConfidenceMethodNames
        {
            get
            {
                return _confidenceMethodNames.ToList();
            }
        }

        public static List<ConfidenceMethods> ConfidenceMethodTypes
        {
            get
            {
                return _confidenceMethodTypes.ToList();
            }
        }

        /// <summary>
        /// Both branches give the same factory for every case except Wald. Enum values without a
        /// case throw NotImplementedException.
        /// </summary>
        public static Func<DistributionParameters, Func<double, double, ConfidencePoint>> GetMethod(ConfidenceMethods method, bool ahatvsa)
        {
            if (ahatvsa)
            {
                switch (method)
                {
                    case ConfidenceMethods.Wald: return WaldAhatvsA;
                    case ConfidenceMethods.Wilson: return Wilson;
                    case ConfidenceMethods.ChengIles: return ChengIles;
                    case ConfidenceMethods.ClopperPearson: return ExactClopperPearson;

                    default: throw new NotImplementedException();
                }

            }
            switch (method)
            {
                case ConfidenceMethods.Wald: return WaldGLM;
                case ConfidenceMethods.Wilson: return Wilson;
                case ConfidenceMethods.ChengIles: return ChengIles;
                case ConfidenceMethods.ClopperPearson: return ExactClopperPearson;

                default: throw new NotImplementedException();
            }

        }

        /// <summary>
        /// The bound is returned as h with ConfidenceInA true. The x argument is ignored, and the
        /// function prepared once gets zScore and zhat.
        /// </summary>
        public static Func<double, double, ConfidencePoint> ChengIles(DistributionParameters dparams)
        {
            Func<double, double, double> func = ESstatsmath.ChengIles(dparams);
            return (x, zhat) => new ConfidencePoint() { ConfidenceInA = true, h = func(dparams.zScore, zhat) };
        }

        /// <summary>
        /// Var(X + aY) = Var(X) + 2a·Cov + a²·Var(Y). For example, varx=4, vary=1, covar=0.5 and
        /// a=2 give 4 + 2 + 4 = 10.
        /// </summary>
        private static double CalcVar_x_plus_ay(double varx, double vary, double covar, double a)
        {
            return varx + 2.0 * a * covar + a * a * vary;
        }

        /// <summary>
        /// The bound is given on the a scale (ConfidenceInA false): x + zScore·sqrt(Var(mu +
        /// z·sigma)), using Vcov. For example, varmu=0.04, varsigma=0.01, covar=0 and z=2 give
        /// 0.08, whose square root is about 0.283; with zScore=1.645, a = x + 0.465.
        /// </summary>
        public static Func<double, double, ConfidencePoint> WaldAhatvsA(DistributionParameters dparams)
        {
            double varmu = dparams.Vcov[0, 0];
            double varsigma = dparams.Vcov[1, 1];
            double covar = dparams.Vcov[0, 1];
            return (x, z) => new ConfidencePoint() { ConfidenceInA = false, a = x + dparams.zScore * Math.Sqrt(CalcVar_x_plus_ay(varmu, varsigma, covar, z)) };
        }

        /// <summary>
        /// Uses HInv for b0 and b1. The variance of b0 + x·b1 is divided by delta², and h =
        /// zScore·sqrt of the result. For example, varb0=1, varb1=0.25, cov=0, x=2 and delta=2 give
        /// 2/4 = 0.5, so h = zScore·0.707.
        /// </summary>
        public static Func<double, double, ConfidencePoint> WaldGLM(DistributionParameters dparams)
        {
            double varb0 = dparams.HInv[0, 0];
            double varb1 = dparams.HInv[1, 1];
            double covarb0b1 = dparams.HInv[0, 1];

            return (x, zhat) =>
            {
                double temp = CalcVar_x_plus_ay(varb0, varb1, covarb0b1, x);
                temp /= (dparams.delta * dparams.delta);
                return new ConfidencePoint() { ConfidenceInA = true, h = dparams.zScore * Math.Sqrt(temp) };
            };
        }
        public static Func<double, double, ConfidencePoint> Wilson(DistributionParameters dparams)
        {

            double varb0 = dparams.HInv[0, 0];
            double varb1 = dparams.HInv[1, 1];
            double covarb0b1 = dparams.HInv[0, 1];

            double z2onN = dparams.zScore * dparams.zScore / dparams.N;
            double temp1 = dparams.zScore * dparams.zScore / (4 * dparams.N * dparams.N);

            return (x, zhat) =>
            {
                double uq, ur, us;
           
                throw new NotImplementedException();
            };
        }
        /// <summary>
        /// Returns the beta density with shapes a and b at alpha:
        /// Gamma(a+b)/(Gamma(a)·Gamma(b))·alpha^(a−1)·(1−alpha)^(b−1). Gamma exceeds the double
        /// range once its argument passes about 171, so large shapes give infinite or NaN results.
        /// </summary>
        public static double BB(double a, double b, double alpha)
        {
            return  (MathNet.Numerics.SpecialFunctions.Gamma(a+b)/(MathNet.Numerics.SpecialFunctions.Gamma(a)*MathNet.Numerics.SpecialFunctions.Gamma(b))) * Math.Pow(alpha,a-1) * Math.Pow(1.0 - alpha,b-1);

        }


        

        public static Func<double, double, ConfidencePoint> ExactClopperPearson(DistributionParameters dparams)
        {
            double varb0 = dparams.HInv[0, 0];
            double varb1 = dparams.HInv[1, 1];
            double covarb0b1 = dparams.HInv[0, 1];

            double temp1 = dparams.zScore * dparams.zScore / (4 * dparams.N * dparams.N);
            double z2onN = dparams.zScore * dparams.zScore / dparams.N;

            return (x, zhat) =>
             {
                 // This is the same variance of b0 + x·b1 that CalcVar_x_plus_ay gives in WaldGLM,
                 // written out inline.
                 double varah = varb0 + Math.Pow(x, 2) * varb1 + 2 * x * covarb0b1;


                 double d = (1 - 0.5 * dparams.alpha);
                 double d1 = (2 * zhat);
                 double d2 = (2 * (dparams.N - zhat + 1));
                 double d3 = (1 + (dparams.N - zhat + 1) / (zhat * FisherSnedecor.CDF(d1, d2, d)));
                double pn = 1.0 / d3;
                double p;
                double range = Generic.zhatmax - Generic.zhatmin;

                p=(zhat-Generic.zhatmin)/range*dparams.N;

                if (p > dparams.N) p = dparams.N;
                int n1 = 100;
                 p = Generic.iii;
                 double bb1 =BB(21, 30 , (1-dparams.alpha/2));
                 try
                {

                    pn = Beta.CDF(p + 1, n1 - p, 1 - (dparams.alpha / 2));
                    pn = Beta.CDF(p, n1 - p + 1, 1 - (dparams.alpha / 2));

                }
                catch
                {

                }

                pn = zhat - pn;
                throw new NotImplementedException();
            };
        }
    }
}
