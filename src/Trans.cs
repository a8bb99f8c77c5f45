/*
 * Uses the same 3x2 affine matrix as CorrdinateChange, with [x y 1] times the matrix mapping a
 * point. Here the constructor sets it to the identity, and callers compose rotation and
 * translation, each applied after the previous ones, and then map points with do_dchange. Because
 * rotation also turns the translation row, rotating before translating keeps the translation where
 * it was given.
 */
using System;

namespace SolmeLix
{
    public class Trans
    {
        private double[][] Corrd_Chg = null;

        public Trans()
        {
            Corrd_Chg = new double[3][];
            Corrd_Chg[0] = new double[2];
            Corrd_Chg[1] = new double[2];
            Corrd_Chg[2] = new double[2];
            identity_matrix();
        }

        private void identity_matrix() 
        {
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 2; j++)
                    if (i == j) Corrd_Chg[i][j] = 1.0;
                    else Corrd_Chg[i][j] = 0.0;
        }
        /// <summary>
        /// Multiplies both columns in every row, including the translation row.
        /// </summary>
        private void multiply_in_scale(double scx, double scy) 
        {
            for (int i = 0; i < 3; i++) 
            {
                Corrd_Chg[i][0] *= scx;
                Corrd_Chg[i][1] *= scy;
            }
        }
        public void multiply_in_translation(double tx, double ty) 
        {
            Corrd_Chg[2][0] += tx;
            Corrd_Chg[2][1] += ty;
        }
        /// <summary>
        /// Counterclockwise rotation in a y-up frame. For example, at angle π/2 the point (1,0)
        /// maps to (0,1).
        /// </summary>
        public void multiply_in_rotation(double angle) 
        {
            int i;
            double cosa = Math.Cos(angle);
            double sina = Math.Sin(angle);
            for (i = 0; i < 3; i++) 
            {
                double temp = Corrd_Chg[i][0] * cosa - Corrd_Chg[i][1] * sina;
                Corrd_Chg[i][1] = Corrd_Chg[i][0] * sina + Corrd_Chg[i][1] * cosa;
                Corrd_Chg[i][0] = temp;
            }
        }
        private void do_change(ref float x, ref float y) 
        {
            double temp = x * Corrd_Chg[0][0] + y * Corrd_Chg[1][0] + Corrd_Chg[2][0];
            y = (float)(x * Corrd_Chg[0][1] + y * Corrd_Chg[1][1] + Corrd_Chg[2][1]);
            x = (float)temp;
        }
        public void do_dchange(ref double x, ref double y) 
        {
            // temp keeps the new x so that y is still computed from the original x.
            double temp = x * Corrd_Chg[0][0] + y * Corrd_Chg[1][0] + Corrd_Chg[2][0];
            y = x * Corrd_Chg[0][1] + y * Corrd_Chg[1][1] + Corrd_Chg[2][1];
            x = temp;
        }
    }
    
}
