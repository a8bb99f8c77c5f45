/*
 * Checks AffineTrans by fitting it to target points made from exactly known maps, one affine and
 * one second order, then checking that the fit reproduces the map at a point outside the control
 * set. Fit fills xp and yp from a pair of map functions and returns MapTransform's result. SetMode
 * chooses the model: these tests use 1 for the affine fit, and 0, 2 or no call for the
 * second-order one.
 */
using System;
using Xunit;

namespace SolmeLix.Tests
{
    public class AffineTransTests
    {
        static double AffineX(double x, double y) { return 2 + 1.5 * x - 0.5 * y; }
        static double AffineY(double x, double y) { return -1 + 0.25 * x + 2 * y; }
        static double SecondX(double x, double y) { return 2 * x + 3 * y + 0.5 * x * x + x * y - y * y; }
        static double SecondY(double x, double y) { return -x + y + 0.25 * y * y; }

        static bool Fit(AffineTrans t, double[] x, double[] y, Func<double, double, double> fx, Func<double, double, double> fy)
        {
            double[] xp = new double[x.Length], yp = new double[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                xp[i] = fx(x[i], y[i]);
                yp[i] = fy(x[i], y[i]);
            }
            return t.MapTransform(x, y, xp, yp, x.Length);
        }

        [Fact]
        public void AffineModelReproducesTheMap()
        {
            AffineTrans t = new AffineTrans();
            t.SetMode(1);
            Assert.True(Fit(t, new double[] { 0, 4, 0, 5 }, new double[] { 0, 0, 3, 5 }, AffineX, AffineY));
            double xp, yp;
            t.DCoordinateChange(7, -2, out xp, out yp);
            Assert.Equal(AffineX(7, -2), xp, 9);
            Assert.Equal(AffineY(7, -2), yp, 9);
            float fx, fy;
            t.FCoordinateChange(7f, -2f, out fx, out fy);
            Assert.Equal(AffineX(7, -2), fx, 4);
            Assert.Equal(AffineY(7, -2), fy, 4);
        }

        [Fact]
        public void SingularControlPointsFail()
        {
            AffineTrans t = new AffineTrans();
            t.SetMode(1);
            // All four points lie on the line y = x, so they cannot fix an affine map.
            Assert.False(Fit(t, new double[] { 0, 1, 2, 3 }, new double[] { 0, 1, 2, 3 }, AffineX, AffineY));
            t.SetMode(0);
            // Four points are fewer than the six coefficients a second-order map needs per
            // coordinate, so this fit is expected to be rejected.
            Assert.False(Fit(t, new double[] { 0, 1, 0, 1 }, new double[] { 0, 0, 1, 1 }, SecondX, SecondY));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(2)]
        [InlineData(null)]
        public void SecondOrderModelReproducesTheMap(int? mode)
        {
            AffineTrans t = new AffineTrans();
            if (mode.HasValue)
                t.SetMode(mode.Value);
            Assert.True(Fit(t, new double[] { 0, 1, 0, 1, 2, 3 }, new double[] { 0, 0, 1, 1, 2, 1 }, SecondX, SecondY));
            double xp, yp;
            t.DCoordinateChange(1.5, 0.5, out xp, out yp);
            // SecondX(1.5, 0.5) = 3 + 1.5 + 1.125 + 0.75 − 0.25 = 6.125, and SecondY(1.5, 0.5) =
            // −1.5 + 0.5 + 0.0625 = −0.9375.
            Assert.Equal(6.125, xp, 9);
            Assert.Equal(-0.9375, yp, 9);
        }
    }
}
