/*
 * Finds the direction angle from one point to another in [0, 2π) and uses it to place a small
 * arrowhead at a segment's end. It does this by rotating a fixed three-point template about its
 * tip with Trans and then moving the tip onto the end point.
 */
using System;

namespace SolmeLix
{
    /// <summary>
    /// 箭头类
    /// </summary>
    public class ArrawClass
    {
        /// <summary>
        /// 求点1指向2的角度值(是个绝对角度值，是与x轴的夹角，注意不同象限时的计算)
        /// </summary>
        public static double Angle(double x1, double y1, double x2, double y2)
        {
            double angle = 0;
            // Segments whose |dx| is under 0.0001 count as vertical, which avoids dividing by a
            // tiny dx.
            if (Math.Abs(x2 - x1) < 0.0001)//x1=x2
            {
                angle = Math.PI / 2;
                // For a vertical segment PI/2 becomes 3PI/2 here.
                if (y2 - y1 < 0)
                    angle = angle + Math.PI;
            }
            else
            {
                // Atan returns values in (-π/2, π/2), and adding π handles leftward directions.
                // For example, (0,0)→(-1,-1) gives π/4 + π = 5π/4, and (0,0)→(1,-1) gives -π/4,
                // which the next step turns into 7π/4.
                angle = Math.Atan((y2 - y1) / (x2 - x1));
                if (x2 - x1 < 0)
                    angle = angle + Math.PI;
            }
            if (angle < 0)
                angle = angle + 2 * Math.PI;
            if (angle > 2 * Math.PI)
                angle = angle - 2 * Math.PI;
            return angle;
        }
        /// <summary>
        /// 求线段终点处箭头的三个点，使得这条路径显示的时候有箭头
        /// </summary>
        public static void AddLineArrawToPath(double x1, double y1, double x2, double y2,
            out double x3, out double y3, out double x4, out double y4, out double x5, out double y5)
        {
            double angle = Angle(x1, y1, x2, y2);

            // The template has its tip at the origin and barbs 5 units behind it, 2.5 to each
            // side. Rotating before translating turns it about the tip, so (x4, y4) lands on (x2,
            // y2).
            double[] x = new double[3] { -5, 0, -5 };
            double[] y = new double[3] { 2.5, 0, -2.5 };

            Trans tChange = new Trans();
            tChange.multiply_in_rotation(angle);
            tChange.multiply_in_translation(x2, y2);

            tChange.do_dchange(ref x[0], ref y[0]);
            tChange.do_dchange(ref x[1], ref y[1]);
            tChange.do_dchange(ref x[2], ref y[2]);

            x3 = x[0];
            y3 = y[0];
            x4 = x[1];
            y4 = y[1];
            x5 = x[2];
            y5 = y[2];
        }
    }
}
