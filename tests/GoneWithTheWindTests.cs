/*
 * Draws one barb centred at (50, 50) on a white 100×100 bitmap with a red brush, then inspects the
 * resulting pixels.
 */
using System;
using System.Drawing;
using Xunit;

namespace SolmeLix.Tests
{
    public class GoneWithTheWindTests
    {
        static Bitmap Draw(double speed, double angle)
        {
            Bitmap bmp = new Bitmap(100, 100);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen pen = new Pen(Color.Black))
            using (SolidBrush brush = new SolidBrush(Color.Red))
            {
                g.Clear(Color.White);
                new GoneWithTheWind().Draw(g, pen, brush, 50, 50, speed, angle, 100);
            }
            return bmp;
        }

        [Fact]
        public void LowSpeedDrawsOnlyTheShaftAlongTheAngle()
        {
            // At speed 2 and angle π/2, every non-white pixel must lie on row 50 between x = 26
            // and x = 50. That means only a horizontal shaft toward smaller x is drawn.
            using (Bitmap bmp = Draw(2, Math.PI / 2))
                for (int x = 0; x < 100; x++)
                    for (int y = 0; y < 100; y++)
                        Assert.True((y == 50 && x >= 26 && x <= 50) == (bmp.GetPixel(x, y).ToArgb() != Color.White.ToArgb()), x + "," + y);
        }

        [Theory]
        [InlineData(19, false)]
        [InlineData(20, true)]
        public void TriangleFromSpeedTwenty(double speed, bool filled)
        {
            // Pixel (46, 72) must be red at speed 20 but not at 19, which marks where the filled
            // triangle begins.
            using (Bitmap bmp = Draw(speed, 0))
                Assert.Equal(filled, bmp.GetPixel(46, 72).ToArgb() == Color.Red.ToArgb());
        }
    }
}
