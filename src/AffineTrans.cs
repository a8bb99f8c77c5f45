/*
 * Fits a mapping from source points (x, y) to target points (xp, yp) by least squares and then
 * applies it to single points. The mapping is either a second-order polynomial with no constant
 * term, five coefficients per output, or an affine map with three. MapTransform picks the fitter
 * from the mode set by SetMode. Both fitters build normal equations and solve them with full-pivot
 * Gaussian elimination into the fields a and b, which DCoordinateChange and FCoordinateChange then
 * read. Call SetMode (second order by default), then MapTransform, then the evaluators; switching
 * mode after a fit makes the evaluators read coefficients in the wrong layout.
 */
using System;

namespace SolmeLix
{
    public class AffineTrans
    {
        private bool AffineChange;
        /// <summary>
        /// True selects the second-order model and false the affine one. MapTransform and both
        /// evaluators read it, so it must not change between fitting and evaluating.
        /// </summary>
        private bool TwoChange;
        /// <summary>
        /// Coefficients for yp. In second-order mode they follow SelectFunction's term order; in
        /// affine mode [0] is the offset, [1] multiplies x and [2] multiplies y.
        /// </summary>
        private double[] b = new double[5];
        /// <summary>
        /// Coefficients for xp, with the same layout as b. An affine fit writes only [0..2], so [3]
        /// and [4] keep values from any earlier second-order fit; the affine evaluators do not read
        /// them.
        /// </summary>
        private double[] a = new double[5];
        public AffineTrans()
        { 
            TwoChange = true;
        }
        /// <summary>
        /// Builds the 5x5 normal matrix d[j][k] = sum of f_j*f_k over the n points and the right
        /// side dj[k] = sum of x1*f_k, then solves for a. It repeats the build with y1 and solves
        /// for b. Without enough spread points (at least five) the matrix is rank-deficient and the
        /// method returns false. With no constant term the origin always maps to the origin.
        /// </summary>
        private bool LTMultipe(double[] x, double[] y, double[] x1, double[] y1, int n, double[] a, double[] b)
        {
            int i, j, k;
            double[] dj = new double[5];
            double[] f = new double[5];
            double[][] d = new double[5][];
            for (j = 0; j < 5; j++)
                d[j] = new double[5];
            for (i = 0; i < 5; i++)
                a[i] = 0.0;
            for (i = 0; i < 5; i++)
                b[i] = 0.0;
            for (j = 0; j < 5; j++)
                for (k = 0; k < 5; k++)
                    d[j][k] = 0.0;
            for (i = 0; i < 5; i++)
                f[i] = 0.0;
            for (j = 0; j < 5; j++)
                for (k = 0; k < 5; k++)
                {
                    // Only pairs with j <= k are summed, and each sum is mirrored into d[k][j], so
                    // the symmetric matrix is filled once.
                    for (i = 0; i < n; i++)
                        if (j <= k)
                        {
                            f[j] = SelectFunction(j, x[i], y[i]);
                            f[k] = SelectFunction(k, x[i], y[i]);
                            d[j][k] += f[j] * f[k];
                            d[k][j] = d[j][k];
                        }
                }
            // The right-hand side starts from the zeroes of the freshly allocated dj.
            for (k = 0; k < 5; k++)
                for (i = 0; i < n; i++)
                {
                    f[k] = SelectFunction(k, x[i], y[i]);
                    dj[k] += x1[i] * f[k];
                }         
            // SEquation overwrites d and dj in place during elimination and row swaps. That is why
            // both are cleared and rebuilt before solving for b.
            i = SEquation(d, dj, a, 5);
            if (i == 0)
            {               
                return false;
            }
            else
            {
                for (i = 0; i < 5; i++)
                    dj[i] = 0.0;
                for (j = 0; j < 5; j++)
                    for (k = 0; k < 5; k++)
                        d[j][k] = 0.0;
                for (j = 0; j < 5; j++)
                    for (k = 0; k < 5; k++)
                    {
                        for (i = 0; i < n; i++)
                            if (j <= k)
                            {
                                f[j] = SelectFunction(j, x[i], y[i]);
                                f[k] = SelectFunction(k, x[i], y[i]);
                                d[j][k] += f[j] * f[k];
                                d[k][j] = d[j][k];
                            }
                    }
                for (k = 0; k < 5; k++)
                    for (i = 0; i < n; i++)
                    {
                        f[k] = SelectFunction(k, x[i], y[i]);
                        dj[k] += y1[i] * f[k];
                    }         
                i = SEquation(d, dj, b, 5);
                if (i == 0)
                {                 
                    return false;
                }
                else
                    return true;
            }
        }
        /// <summary>
        /// Solves the n x n system a*x = b by Gaussian elimination with full pivoting. At step k it
        /// takes the largest |a[j][l]| in the remaining submatrix, swaps its column into k
        /// (recorded in m[k]) and its row into k (together with b). It then scales the pivot row
        /// and eliminates the rows below. Back substitution gives x in permuted order, and the
        /// column swaps are then undone. It returns 1 on success and 0 on a zero pivot, and it
        /// destroys a and b. x must have at least five entries because the reset loop is fixed to
        /// indices 0..4.
        /// </summary>
        private int SEquation(double[][] a, double[] b, double[] x, int n)
        {
            int i, j, k, l;
            // Row index of the pivot found in the current step.
            int ne = 0;
            for (j = 0; j <= 4; j++)
                x[j] = 0.0;
            double p, q;
            int[] m = new int[n];
            i = 1;
            for (k = 0; k <= (n - 2); k++)
            {
                p = 0.0;
                for (j = k; j <= n - 1; j++)
                    for (l = k; l <= n - 1; l++)
                    {
                        q = Math.Abs(a[j][l]);
                        if (q > p)
                        {
                            p = q;
                            m[k] = l;
                            ne = j;
                        }
                    }
                // A pivot counts as zero when adding it to 1.0 changes nothing, an absolute
                // threshold near 1.1e-16. For example, p = 1e-17 is treated as singular.
                if ((p + 1.0) == 1.0)
                    i = 0;
                else
                {
                    // Column swaps run over every row so the system stays consistent. Their effect
                    // on the unknowns is undone at the end through m.
                    if (m[k] != k)
                        for (j = 0; j <= n - 1; j++)
                            {
                                q = a[j][k];
                                a[j][k] = a[j][m[k]];
                                a[j][m[k]] = q;
                            }

                    // The row swap starts at column k because columns to the left of k are not
                    // read again.
                    if (ne != k)
                        for (l = k; l <= n - 1; l++)
                        {
                            q = a[k][l];
                            a[k][l] = a[ne][l];
                            a[ne][l] = q;

                        }
                    q = b[k];
                    b[k] = b[ne];
                    b[ne] = q;
                }
                if (i == 0)
                {
                    return (0);
                }
                // After this division the pivot row has an implied unit diagonal. a[k][k] itself
                // is left as it was and is not read later.
                p = a[k][k];
                for (l = k + 1; l <= n - 1; l++)
                {
                    a[k][l] = a[k][l] / p;
                }
                b[k] = b[k] / p;
                for (j = k + 1; j <= n - 1; j++)
                {
                    for (l = k + 1; l <= n - 1; l++)
                    {
                        // a[j][k] acts as the multiplier and is never zeroed; later steps read
                        // only columns greater than k.
                        a[j][l] = a[j][l] - a[j][k] * a[k][l];
                    }
                    b[j] = b[j] - a[j][k] * b[k];
                }
            }
            // The loop stops at n-2, so the last diagonal element is checked for a zero pivot
            // here.
            p = a[n - 1][n - 1];
            if (Math.Abs(p) + 1 == 1)
            {
                return (0);
            }
            else
            {
                x[n - 1] = b[n - 1] / p;
                // Each row above has a unit diagonal, so x[j] = b[j] minus the already known
                // terms.
                for (j = n - 2; j >= 0; j--)
                {
                    q = 0.0;
                    for (l = j + 1; l <= n - 1; l++)
                        q = q + a[j][l] * x[l];
                    x[j] = b[j] - q;
                }
                // Setting m[n-1] to itself makes the last position swap nothing. The other swaps
                // are undone in reverse order; for example, if step 0 swapped columns 0 and 3,
                // then m[0] = 3 and x[0] and x[3] are exchanged back.
                m[n - 1] = n - 1;
                for (k = n - 1; k >= 0; k--)
                {
                    if (m[k] != k)
                    {
                        q = x[k];
                        x[k] = x[m[k]];
                        x[m[k]] = q;
                    }
                }
                return (1);
            }
        }
        /// <summary>
        /// Basis term SI for the second-order model: x, y, x², xy, y².
        /// </summary>
        private double SelectFunction(int SI, double x, double y)
        {
            switch (SI)
            {
                case 0:
                    return x;
                case 1:
                    return y;
                case 2:
                    return x * x;
                case 3:
                    return x * y;
                case 4:
                    return y * y;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Does the same as LTMultipe with the three affine terms 1, x, y. It needs at least three
        /// non-collinear points. For the points (0,0), (1,0) and (0,1), d comes out as
        /// [[3,1,1],[1,1,0],[1,0,1]], where d[0][0] counts the points.
        /// </summary>
        private bool AffineSwitch(double[] x, double[] y, double[] xp, double[] yp, double[] a, double[] b, int n)
        {
            int i, j, k;
            double[] dj = new double[3];
            double[] f = new double[3];
            double[][] d = new double[3][];
            for (j = 0; j < 3; j++)
                d[j] = new double[3];
            for (i = 0; i < 3; i++)
                a[i] = 0.0;
            for (i = 0; i < 3; i++)
                b[i] = 0.0;
            for (j = 0; j < 3; j++)
                for (k = 0; k < 3; k++)
                    d[j][k] = 0.0;
            for (i = 0; i < 3; i++)
                f[i] = 0.0;

            for (j = 0; j < 3; j++)
                for (k = 0; k < 3; k++)
                {
                    for (i = 0; i < n; i++)
                        if (j <= k)
                        {
                            f[j] = AffineFunction(j, x[i], y[i]);
                            f[k] = AffineFunction(k, x[i], y[i]);
                            d[j][k] += f[j] * f[k];
                            d[k][j] = d[j][k];
                        }
                }

            for (k = 0; k < 3; k++)
                for (i = 0; i < n; i++)
                {
                    f[k] = AffineFunction(k, x[i], y[i]);
                    dj[k] += xp[i] * f[k];
                }

            i = AffineEquation(d, dj, a, 3);

            if (i == 0)
            {
                return false;
            }
            else
            {
                // Cleared and rebuilt for b because AffineEquation consumed the first system.
                for (i = 0; i < 3; i++)
                    dj[i] = 0.0;
                for (j = 0; j < 3; j++)
                    for (k = 0; k < 3; k++)
                        d[j][k] = 0.0;
                for (j = 0; j < 3; j++)
                    for (k = 0; k < 3; k++)
                    {
                        for (i = 0; i < n; i++)
                            if (j <= k)
                            {
                                f[j] = AffineFunction(j, x[i], y[i]);
                                f[k] = AffineFunction(k, x[i], y[i]);
                                d[j][k] += f[j] * f[k];
                                d[k][j] = d[j][k];
                            }
                    }
                for (k = 0; k < 3; k++)
                    for (i = 0; i < n; i++)
                    {
                        f[k] = AffineFunction(k, x[i], y[i]);
                        dj[k] += yp[i] * f[k];
                    }

                i = AffineEquation(d, dj, b, 3);

                if (i == 0)
                {
                    return false;
                }
                else
                    return true;
            }
        }
        /// <summary>
        /// Index 0 is the constant term, so a[0] and b[0] become the offsets used in the affine
        /// evaluation.
        /// </summary>
        private double AffineFunction(int SI, double x, double y)
        {
            switch (SI)
            {
                case 0:
                    return 1;
                case 1:
                    return x;
                case 2:
                    return y;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Uses the same full-pivot elimination as SEquation but zeroes only x[0..2], leaving the
        /// remaining entries of the five-element coefficient arrays as they were.
        /// </summary>
        private int AffineEquation(double[][] a, double[] b, double[] x, int n)
        {
            int i, j, k, l;
            int ne = 0;
            for (j = 0; j <= 2; j++)
                x[j] = 0.0;
            double p, q;
            int[] m = new int[n];
            i = 1;
            for (k = 0; k <= (n - 2); k++)
            {
                p = 0.0;
                for (j = k; j <= n - 1; j++)
                    for (l = k; l <= n - 1; l++)
                    {
                        q = Math.Abs(a[j][l]);
                        if (q > p)
                        {
                            p = q;
                            m[k] = l;
                            ne = j;
                        }
                    }
                // Uses the same absolute near-zero pivot test as SEquation.
                if ((p + 1.0) == 1.0)
                    i = 0;
                else
                {
                    if (m[k] != k)
                        for (j = 0; j <= n - 1; j++)
                        {
                            q = a[j][k];
                            a[j][k] = a[j][m[k]];
                            a[j][m[k]] = q;
                        }

                    if (ne != k)
                        for (l = k; l <= n - 1; l++)
                        {
                            q = a[k][l];
                            a[k][l] = a[ne][l];
                            a[ne][l] = q;

                        }
                    q = b[k];
                    b[k] = b[ne];
                    b[ne] = q;
                }
                if (i == 0)
                {
                    return (0);
                }
                p = a[k][k];
                for (l = k + 1; l <= n - 1; l++)
                {
                    a[k][l] = a[k][l] / p;
                }
                b[k] = b[k] / p;
                for (j = k + 1; j <= n - 1; j++)
                {
                    for (l = k + 1; l <= n - 1; l++)
                    {
                        a[j][l] = a[j][l] - a[j][k] * a[k][l];
                    }
                    b[j] = b[j] - a[j][k] * b[k];
                }
            }
            p = a[n - 1][n - 1];
            if (Math.Abs(p) + 1 == 1)
            {
                return (0);
            }
            else
            {
                x[n - 1] = b[n - 1] / p;
                for (j = n - 2; j >= 0; j--)
                {
                    q = 0.0;
                    for (l = j + 1; l <= n - 1; l++)
                        q += a[j][l] * x[l];
                    x[j] = b[j] - q;
                }
                // Undoes the recorded column swaps in reverse order so that x[i] matches basis
                // term i.
                m[n - 1] = n - 1;
                for (k = n - 1; k >= 0; k--)
                {
                    if (m[k] != k)
                    {
                        q = x[k];
                        x[k] = x[m[k]];
                        x[m[k]] = q;
                    }
                }
                return (1);
            }
        }

        /// <summary>
        /// Stores the fit in a and b for the current mode. x, y, xp and yp need at least n entries
        /// each. On false, a and b stay in whatever state the failed solve reached, and the
        /// evaluators still read them.
        /// </summary>
        public bool MapTransform(double[] x, double[] y, double[] xp, double[] yp, int n)
        {
            if (TwoChange)
            {
                if (!LTMultipe(x, y, xp, yp, n, a, b))
                    return false;
            }
            else
            {
                if (!AffineSwitch(x, y, xp, yp, a, b, n))
                    return false;             
            }
            return true;
        }
        /// <summary>
        /// 1 selects affine mode; 0 and any other value select second order. The coefficients are
        /// not cleared, so MapTransform must run again after a switch.
        /// </summary>
        public void SetMode(int i)
        {
            switch (i)
            {
                case 0:
                    TwoChange = true;
                    AffineChange = false;
                    break;
                case 1:
                    AffineChange = true;
                    TwoChange = false;
                    break;
                default:
                    TwoChange = true;
                    AffineChange = false;
                    break;  
            }
        }
        /// <summary>
        /// Evaluates the fitted model. For example, in affine mode with a = {10,2,0,..} and b =
        /// {5,0,3,..}, the point (1,1) gives xp = 2+0+10 = 12 and yp = 0+3+5 = 8.
        /// </summary>
        public void DCoordinateChange(double x, double y, out double xp, out double yp)
        {
            if (TwoChange)
            {
                xp = a[0] * x + a[1] * y + a[2] * x * x + a[3] * x * y + a[4] * y * y;
                yp = b[0] * x + b[1] * y + b[2] * x * x + b[3] * x * y + b[4] * y * y;
            }
            else
            {
                xp = a[1] * x + a[2] * y + a[0];
                yp = b[1] * x + b[2] * y + b[0];
            }
            
        }
        /// <summary>
        /// The float inputs are promoted to double by the double coefficients, so the sums are
        /// computed in double and only the results are narrowed to float.
        /// </summary>
        public void FCoordinateChange(float x, float y, out float xp, out float yp)
        {
            if (TwoChange)
            {
                xp = (float)(a[0] * x + a[1] * y + a[2] * x * x + a[3] * x * y + a[4] * y * y);
                yp = (float)(b[0] * x + b[1] * y + b[2] * x * x + b[3] * x * y + b[4] * y * y);
            }
            else
            {
                xp = (float)(a[1] * x + a[2] * y + a[0]);
                yp = (float)(b[1] * x + b[2] * y + b[0]);
            }
        }
    }
}
