/*
 * Checks Remez designs against their specification by evaluating the frequency response of the
 * returned taps, and checks that oversized requests are refused.
 */
using System;
using System.Linq;
using System.Numerics;
using Xunit;
using Zentelix.Remez;

namespace FIR_Design_Remez.Tests
{
    public class RemezTests
    {
        [Theory]
        [InlineData(Remez.FType.passStop, 31, new[] { 0, 9600, 12000, 24000.0 }, new[] { 1, 0.0 })]
        [InlineData(Remez.FType.passStop, 30, new[] { 0, 9600, 12000, 24000.0 }, new[] { 1, 0.0 })]
        [InlineData(Remez.FType.diff, 30, new[] { 0, 24000.0 }, new[] { 1.0 })]
        [InlineData(Remez.FType.diff, 31, new[] { 0, 20000.0 }, new[] { 1.0 })]
        [InlineData(Remez.FType.hilbert, 31, new[] { 2000, 22000.0 }, new[] { 1.0 })]
        [InlineData(Remez.FType.hilbert, 30, new[] { 2000, 24000.0 }, new[] { 1.0 })]
        public void Do_MeetsEveryBandWithinDeviation(Remez.FType type, int nTaps, double[] bands, double[] dg)
        {
            var deviat = new double[dg.Length];
            // Weights are 1, 2, … per band, so the final check sees the weighting.
            double[] weight = dg.Select((g, i) => i + 1.0).ToArray();
            var remez = new Remez(40, 5);
            Assert.True(remez.Do(nTaps, dg.Length, bands, dg, weight, deviat, type, 48000));
            double[] h = remez.H;
            // Pass/stop taps must be symmetric, and differentiator and Hilbert taps antisymmetric,
            // to 12 decimal places.
            int sign = type == Remez.FType.passStop ? 1 : -1;
            for (int k = 0; k < nTaps; k++)
                Assert.Equal(h[k], sign * h[nTaps - 1 - k], 12);
            for (int i = 0; i < dg.Length; i++)
                for (double f = bands[2 * i] / 48000; f <= bands[2 * i + 1] / 48000; f += 0.0005)
                {
                    double gain = h.Select((v, k) => v * Complex.Exp(new Complex(0, -2 * Math.PI * f * k))).Aggregate(Complex.Add).Magnitude;
                    // A differentiator's target gain and allowed deviation both grow in proportion
                    // to f.
                    double scale = type == Remez.FType.diff ? f : 1;
                    // The error may exceed the reported deviation by 1% plus 1e-9.
                    Assert.InRange(gain - dg[i] * scale, -1.01 * deviat[i] * scale - 1e-9, 1.01 * deviat[i] * scale + 1e-9);
                }
            // Equal weighted error across bands: with weights 1 and 2, band 1's deviation is twice
            // band 2's.
            Assert.Equal(deviat[0] * weight[0], deviat.Last() * weight.Last(), 12);
        }

        [Fact]
        public void Do_RefusesTooManyTapsOrBands()
        {
            var remez = new Remez(30, 1);
            double[] bands = { 0, 1, 2, 4 }, one = { 1, 1 };
            // Capacity is 30 taps and 1 band, so 32 taps and 2 bands are each refused, and no
            // coefficients are produced.
            Assert.False(remez.Do(32, 1, bands, one, one, new double[2], Remez.FType.passStop, 8));
            Assert.False(remez.Do(31, 2, bands, one, one, new double[2], Remez.FType.passStop, 8));
            Assert.Null(remez.H);
        }

    }
}
