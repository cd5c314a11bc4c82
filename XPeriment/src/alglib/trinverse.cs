namespace alglib
{
    using System;

    /// <summary>
    /// In-place inverse of a triangular matrix; only the triangle named by isupper is read and
    /// written, so the other triangle (for example the L part of an LU factorisation) is kept.
    /// Returns false when a diagonal entry is zero (singular matrix).
    /// </summary>
    public class trinverse
    {
        /// <summary>Rows and columns indexed 0..n-1.</summary>
        public static bool rmatrixtrinverse(ref double[,] a, int n, bool isupper, bool isunittriangular)
        {
            return invert(a, n, 0, isupper, isunittriangular);
        }

        /// <summary>Rows and columns indexed 1..n.</summary>
        public static bool invtriangular(ref double[,] a, int n, bool isupper, bool isunittriangular)
        {
            return invert(a, n, 1, isupper, isunittriangular);
        }

        private static bool invert(double[,] a, int n, int o, bool isupper, bool isunit)
        {
            double[] tmp = new double[n + o];
            if (isupper)
            {
                // Column j of the inverse is -inv(U11) * U(0..j-1, j) / U(j, j), with inv(U11)
                // already stored in the leading j x j block.
                for (int j = o; j < n + o; j++)
                {
                    double ajj = -1;
                    if (!isunit)
                    {
                        if (a[j, j] == 0) return false;
                        a[j, j] = 1 / a[j, j];
                        ajj = -a[j, j];
                    }
                    for (int k = o; k < j; k++) tmp[k] = a[k, j];
                    for (int i = o; i < j; i++)
                    {
                        double v = isunit ? tmp[i] : a[i, i] * tmp[i];
                        for (int k = i + 1; k < j; k++) v += a[i, k] * tmp[k];
                        a[i, j] = v * ajj;
                    }
                }
            }
            else
            {
                for (int j = n + o - 1; j >= o; j--)
                {
                    double ajj = -1;
                    if (!isunit)
                    {
                        if (a[j, j] == 0) return false;
                        a[j, j] = 1 / a[j, j];
                        ajj = -a[j, j];
                    }
                    for (int k = j + 1; k < n + o; k++) tmp[k] = a[k, j];
                    for (int i = n + o - 1; i > j; i--)
                    {
                        double v = isunit ? tmp[i] : a[i, i] * tmp[i];
                        for (int k = j + 1; k < i; k++) v += a[i, k] * tmp[k];
                        a[i, j] = v * ajj;
                    }
                }
            }
            return true;
        }
    }
}
