/*
 * Checks by hand-traced points that CorrdinateChange and Trans apply their operations in the order
 * they were called.
 */
using System;
using Xunit;

namespace SolmeLix.Tests
{
    public class TransformTests
    {
        [Fact]
        public void CorrdinateChangeAppliesRotationScaleTranslationInCallOrder()
        {
            CorrdinateChange c = new CorrdinateChange();
            c.identity_matrix();
            c.multiply_in_rotation(Math.PI / 2);
            c.multiply_in_scale(2, 3);
            c.multiply_in_translation(10, 20);
            double x = 1, y = 0;
            // (1,0) rotates to (0,1), scales to (0,3) and translates to (10,23). Likewise (0,1)
            // goes to (−1,0), then (−2,0), then (8,20).
            c.do_dchange(ref x, ref y);
            Assert.Equal(10, x, 9);
            Assert.Equal(23, y, 9);
            float fx = 0, fy = 1;
            c.do_change(ref fx, ref fy);
            Assert.Equal(8, fx, 4);
            Assert.Equal(20, fy, 4);
        }

        [Fact]
        public void TransRotatesThenTranslates()
        {
            Trans t = new Trans();
            t.multiply_in_rotation(Math.PI / 2);
            t.multiply_in_translation(10, 20);
            double x = 1, y = 2;
            // (1,2) rotates by π/2 to (−2,1), then translates to (8,21).
            t.do_dchange(ref x, ref y);
            Assert.Equal(8, x, 9);
            Assert.Equal(21, y, 9);
        }
    }
}
