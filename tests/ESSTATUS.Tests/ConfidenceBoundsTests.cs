/*
 * Checks ConfidenceBounds' method lists and the bound functions GetMethod returns for each pair of
 * confidence method and model family, using one covariance matrix throughout.
 */
using System;
using System.Collections.Generic;
using ESSTATUS.Processors;
using ICCDataTypes;
using Xunit;

namespace ESSTATUS.Tests
{
    public class ConfidenceBoundsTests
    {
        // var 1, var 4, covariance 0.5: at 2 the variance of x + 2y is 1 + 2 + 16 = 19.
        private static readonly double[,] Covariance = { { 1, 0.5 }, { 0.5, 4 } };

        [Fact]
        public void MethodNamesPairWithTypesByIndex()
        {
            // The two lists are parallel: the name at each index labels the method type at the
            // same index.
            Assert.Equal(new[] { "Cheng & Iles", "Wald" }, ConfidenceBounds.ConfidenceMethodNames);
            Assert.Equal(new List<ConfidenceMethods> { ConfidenceMethods.ChengIles, ConfidenceMethods.Wald }, ConfidenceBounds.ConfidenceMethodTypes);
        }

        [Fact]
        public void WaldBoundsInAForAhatVsAAndThroughTheGlmForHitMiss()
        {
            DistributionParameters d = new DistributionParameters { zScore = 1.645, Vcov = Covariance, HInv = Covariance, delta = 2 };

            ConfidencePoint inA = ConfidenceBounds.GetMethod(ConfidenceMethods.Wald, true)(d)(10, 2);
            Assert.False(inA.ConfidenceInA);
            Assert.Equal(17.17, inA.a, 2);

            ConfidencePoint glm = ConfidenceBounds.GetMethod(ConfidenceMethods.Wald, false)(d)(2, 0);
            Assert.True(glm.ConfidenceInA);
            // Expected h is 1.645·√(19/4) ≈ 3.585, the z-score times the root of the variance 19
            // over 4.
            Assert.Equal(1.645 * Math.Sqrt(19.0 / 4), glm.h, 10);
        }

        [Fact]
        public void ChengIlesGivesTheStandardisedHalfWidthForBothFamilies()
        {
            DistributionParameters d = new DistributionParameters { zScore = 1.645, Vcov = Covariance, sigma = 2 };
            foreach (bool ahatvsa in new[] { true, false })
            {
                // With zhat = 2 the Cheng & Iles half-width is 1.645·√(1 + 2·2·0.5 + 4·4) / σ =
                // 1.645·√19 / 2 ≈ 3.585, the same for the â vs a and hit/miss families.
                ConfidencePoint point = ConfidenceBounds.GetMethod(ConfidenceMethods.ChengIles, ahatvsa)(d)(0, 2);
                Assert.True(point.ConfidenceInA);
                Assert.Equal(1.645 * Math.Sqrt(19) / 2, point.h, 10);
            }
        }

        [Fact]
        public void UnknownMethodThrows()
        {
            // A value outside the enum must throw for both families rather than return a function.
            Assert.Throws<NotImplementedException>(() => ConfidenceBounds.GetMethod((ConfidenceMethods)99, true));
            Assert.Throws<NotImplementedException>(() => ConfidenceBounds.GetMethod((ConfidenceMethods)99, false));
        }
    }
}
