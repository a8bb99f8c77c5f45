/*
 * Holds a 3x2 affine matrix whose rows are the images of the x axis, the y axis and the origin.
 * Points are mapped as the row vector [x y 1] times the matrix. Scale, rotation and translation
 * each change the accumulated matrix in place, so they apply after the operations already
 * composed. identity_matrix must be called first because the matrix is null until then.
 */
using System;

namespace SolmeLix
{
	public class CorrdinateChange
	{
		private Double[][] Corrd_Chg;

		public void identity_matrix()
		{
			Corrd_Chg = new Double[3][];
			for (int i = 0; i < 3; i++)
				Corrd_Chg[i] = new double[2];

			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 2; j++)
					if (i == j) Corrd_Chg[i][j] = 1.0;
					else Corrd_Chg[i][j] = 0.0;
			}
		}
		/// <summary>
		/// Scales the translation row as well, so a translation added earlier is scaled too, and
		/// the order of calls matters.
		/// </summary>
		public void multiply_in_scale(double scx, double scy)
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
		/// Rotates all three rows, including any translation already composed.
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
		public void do_change(ref float x, ref float y)
		{
			// The new x goes to temp so that y is still computed from the original x.
			double temp = x * Corrd_Chg[0][0] + y * Corrd_Chg[1][0] + Corrd_Chg[2][0];
			y = (float)(x * Corrd_Chg[0][1] + y * Corrd_Chg[1][1] + Corrd_Chg[2][1]);
			x = (float)temp;
		}
		public void do_dchange(ref double x, ref double y)
		{
			double temp = x * Corrd_Chg[0][0] + y * Corrd_Chg[1][0] + Corrd_Chg[2][0];
			y = x * Corrd_Chg[0][1] + y * Corrd_Chg[1][1] + Corrd_Chg[2][1];
			x = temp;
		}
	}
}
