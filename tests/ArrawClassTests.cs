/*
 * Checks ArrawClass geometry against hand-worked values, comparing doubles within 1e-9 through
 * Near.
 */
using System;
using Xunit;

namespace SolmeLix.Tests
{
    public class ArrawClassTests
    {
        /// <summary>
        /// Each case gives the expected angle as a multiple of π, counterclockwise from +x within
        /// [0, 2π). A dx of −0.00005 must still count as straight up or down.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 0.25)]
        [InlineData(-1, 1, 0.75)]
        [InlineData(-1, -1, 1.25)]
        [InlineData(1, -1, 1.75)]
        [InlineData(-1, 0, 1.0)]
        [InlineData(0, 1, 0.5)]
        [InlineData(0, -1, 1.5)]
        [InlineData(-0.00005, 1, 0.5)]
        [InlineData(-0.00005, -1, 1.5)]
        public void AngleIsTheSegmentDirection(double dx, double dy, double turnsOfPi)
        {
            Assert.Equal(turnsOfPi * Math.PI, ArrawClass.Angle(3, 2, 3 + dx, 2 + dy), 9);
        }

        [Fact]
        public void ArrowheadHasItsTipAtTheEndAndItsBaseBehind()
        {
            double x3, y3, x4, y4, x5, y5;
            ArrawClass.AddLineArrawToPath(1, 1, 4, 5, out x3, out y3, out x4, out y4, out x5, out y5);
            // For (1,1)–(4,5), length 5, the tip is the end (4,5). The two base corners sit 2.5
            // either side of the start, perpendicular to the segment.
            Assert.Equal(new[] { -1, 2.5, 4, 5, 3, -0.5 },
                new[] { x3, y3, x4, y4, x5, y5 }, new Near());
            ArrawClass.AddLineArrawToPath(0, 0, -0.00005, 10, out x3, out y3, out x4, out y4, out x5, out y5);
            Assert.Equal(new[] { 5.0, 10, 5 }, new[] { y3, y4, y5 }, new Near());
        }

        class Near : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-9; }
            public int GetHashCode(double a) { return 0; }
        }
    }
}
