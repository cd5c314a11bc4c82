/*
 * Dense LU factorization with partial row pivoting, and matrix inversion built on it. The
 * factorizations overwrite a with a unit lower-triangular L below the diagonal and U on and above
 * it, and store in pivots[i] the row swapped with row i. lu.rmatrixlu works in column panels of up
 * to 8 and passes each panel, and any small matrix, to the unblocked rmatrixlu2.
 * ludecompositionunpacked splits a packed result into separate L and U. inv.rmatrixluinverse turns
 * a packed LU into the inverse in place, so rmatrixinverse and inverse are a factorization
 * followed by it.
 */
namespace alglib
{
    using System;

    public class lu
    {
        public const int lunb = 8;

        /// <summary>
        /// Blocked factorization of the m×n matrix a. Inputs with n ≤ 1 or min(m, n) ≤ 8 go
        /// straight to rmatrixlu2; larger ones are handled in panels of up to 8 columns, so a 20×20
        /// matrix is done in columns 0–7, 8–15 and 16–19.
        /// </summary>
        public static void rmatrixlu(ref double[,] a, int m, int n, ref int[] pivots)
        {
            double[,] block = new double[0, 0];
            double[] buf = new double[0];
            int[] blockPivots = new int[0];
            int minSize = 0;
            int pivot = 0;
            int row = 0;
            int col = 0;
            int blockStart = 0;
            int blockEnd = 0;
            int blockSize = 0;
            int blockLimit = 0;
            double factor = 0.0;
            int j = 0;
            int offset = 0;
            blockLimit = 8;
            if (((n <= 1) || (Math.Min(m, n) <= blockLimit)) || (blockLimit == 1))
            {
                rmatrixlu2(ref a, m, n, ref pivots);
            }
            else
            {
                block = new double[m, blockLimit];
                buf = new double[n];
                // In this branch pivots gets min(m, n) entries; in the short branch rmatrixlu2
                // allocates it.
                pivots = new int[Math.Min(m, n)];
                minSize = Math.Min(m, n);
                blockStart = 0;
                blockEnd = (Math.Min(minSize, blockLimit)) - 1;
                // Each pass factors one panel, swaps rows outside it, solves for the U block to
                // the right of the panel and updates the trailing rows, so the next panel starts
                // from a matrix that is already reduced.
                while (blockStart < minSize)
                {
                    blockSize = (blockEnd - blockStart) + 1;
                    // The panel, from row blockStart down, is copied into block so that rmatrixlu2
                    // can factor it as a standalone matrix with local indices, and the result is
                    // then copied back.
                    for (row = blockStart; row < m; row++)
                    {
                        for (j = 0; j < blockSize; j++)
                        {
                            offset = blockStart;
                            block[row - blockStart, j] = a[row, j + offset];
                        }
                    }
                    rmatrixlu2(ref block, m - blockStart, blockSize, ref blockPivots);
                    for (row = blockStart; row < m; row++)
                    {
                        for (j = blockStart; j <= blockEnd; j++)
                        {
                            offset = -blockStart;
                            a[row, j] = block[row - blockStart, j + offset];
                        }
                    }
                    row = 0;
                    // Panel pivots are local to the block and are shifted by blockStart to give
                    // row indices in a. The panel rows were already swapped inside block, so only
                    // the columns to the left and right of the panel are swapped here, one pivot
                    // at a time in the order the pivots were chosen.
                    while (row < blockSize)
                    {
                        pivot = blockPivots[row];
                        pivots[blockStart + row] = blockStart + pivot;
                        if (blockPivots[row] != row)
                        {
                            if (blockStart != 0)
                            {
                                for (j = 0; j <= (blockStart - 1); j++)
                                {
                                    buf[j] = a[blockStart + row, j];
                                }
                                for (j = 0; j <= (blockStart - 1); j++)
                                {
                                    a[blockStart + row, j] = a[blockStart + pivot, j];
                                }
                                for (j = 0; j <= (blockStart - 1); j++)
                                {
                                    a[blockStart + pivot, j] = buf[j];
                                }
                            }
                            if (blockEnd < (n - 1))
                            {
                                for (j = blockEnd + 1; j <= (n - 1); j++)
                                {
                                    buf[j] = a[blockStart + row, j];
                                }
                                for (j = blockEnd + 1; j <= (n - 1); j++)
                                {
                                    a[blockStart + row, j] = a[blockStart + pivot, j];
                                }
                                for (j = blockEnd + 1; j <= (n - 1); j++)
                                {
                                    a[blockStart + pivot, j] = buf[j];
                                }
                            }
                        }
                        row++;
                    }
                    // Forward substitution with the panel's unit lower triangle: each panel row
                    // after the first subtracts multiples of the earlier panel rows in the columns
                    // right of the panel, which yields the U block there.
                    if (blockEnd < (n - 1))
                    {
                        for (row = blockStart + 1; row <= blockEnd; row++)
                        {
                            for (col = blockStart; col <= (row - 1); col++)
                            {
                                factor = a[row, col];
                                for (j = blockEnd + 1; j <= (n - 1); j++)
                                {
                                    a[row, j] = a[row, j] - (factor * a[col, j]);
                                }
                            }
                        }
                    }
                    // Trailing update: each row below the panel subtracts its L multipliers times
                    // the new U rows, leaving the remaining submatrix ready for the next panel.
                    if (blockEnd < (n - 1))
                    {
                        for (row = blockEnd + 1; row <= (m - 1); row++)
                        {
                            for (col = blockStart; col <= blockEnd; col++)
                            {
                                factor = a[row, col];
                                for (j = blockEnd + 1; j <= (n - 1); j++)
                                {
                                    a[row, j] = a[row, j] - (factor * a[col, j]);
                                }
                            }
                        }
                    }
                    // The last panel can be narrower: with minSize 20, blockEnd becomes 19 after
                    // 15.
                    blockStart = blockEnd + 1;
                    blockEnd = (Math.Min(minSize, blockStart + blockLimit)) - 1;
                }
            }
        }

        /// <summary>
        /// Unblocked factorization with partial pivoting on 0-based indices. pivots and the swap
        /// buffer each get one slot more than needed, min(m, n)+1 and max(m, n)+1. For each column,
        /// the largest absolute entry at or below the diagonal picks the pivot row. That row is
        /// swapped in across all n columns, the entries below the diagonal are scaled into
        /// multipliers, and the rows below are updated.
        /// </summary>
        public static void ludecomposition(ref double[,] a, int m, int n, ref int[] pivots)
        {
            int i = 0;
            int col = 0;
            int p = 0;
            double[] buffer = new double[0];
            double factor = 0.0;
            int j = 0;
            pivots = new int[(Math.Min(m, n)) + 1];
            buffer = new double[(Math.Max(m, n)) + 1];
            if ((m != 0) && (n != 0))
            {
                col = 0;
                while (col < (Math.Min(m, n)))
                {
                    p = col;
                    i = col + 1;
                    while (i < m)
                    {
                        if (Math.Abs(a[i, col]) > Math.Abs(a[p, col]))
                        {
                            p = i;
                        }
                        i++;
                    }
                    pivots[col] = p;
                    // If the whole column at and below the diagonal is zero, there is no swap, no
                    // scaling and no division; the multipliers are then zero, so the update below
                    // changes nothing.
                    if (a[p, col] != 0.0)
                    {
                        if (p != col)
                        {
                            for (j = 0; j < n; j++)
                            {
                                buffer[j] = a[col, j];
                            }
                            for (j = 0; j < n; j++)
                            {
                                a[col, j] = a[p, j];
                            }
                            for (j = 0; j < n; j++)
                            {
                                a[p, j] = buffer[j];
                            }
                        }
                        if (col < m)
                        {
                            p = col + 1;
                            factor = 1.0 / a[col, col];
                            for (j = p; j < m; j++)
                            {
                                a[j, col] = factor * a[j, col];
                            }
                        }
                    }
                    if (col < (Math.Min(m, n)))
                    {
                        p = col + 1;
                        i = col + 1;
                        while (i < m)
                        {
                            factor = a[i, col];
                            for (j = p; j < n; j++)
                            {
                                a[i, j] = a[i, j] - (factor * a[col, j]);
                            }
                            i++;
                        }
                    }
                    col++;
                }
            }
        }

        /// <summary>
        /// Factors a clone, so the caller's matrix is left as it was, then unpacks the result. l is
        /// m×k with ones on its diagonal and the multipliers below; u is k×n with the upper part; k
        /// = min(m, n). A 3×2 input gives a 3×2 l and a 2×2 u. When m or n is 0, l, u and pivots
        /// are left as passed in.
        /// </summary>
        public static void ludecompositionunpacked(double[,] a, int m, int n, ref double[,] l, ref double[,] u, ref int[] pivots)
        {
            int i = 0;
            int j = 0;
            int k = 0;
            a = (double[,]) a.Clone();
            if ((m != 0) && (n != 0))
            {
                k = Math.Min(m, n);
                l = new double[m, k];
                u = new double[k, n];
                ludecomposition(ref a, m, n, ref pivots);
                for (i = 0; i < m; i++)
                {
                    for (j = 0; j < k; j++)
                    {
                        if (j > i)
                        {
                            l[i, j] = 0.0;
                        }
                        if (j == i)
                        {
                            l[i, j] = 1.0;
                        }
                        if (j < i)
                        {
                            l[i, j] = a[i, j];
                        }
                    }
                }
                for (i = 0; i < k; i++)
                {
                    for (j = 0; j < n; j++)
                    {
                        if (j < i)
                        {
                            u[i, j] = 0.0;
                        }
                        if (j >= i)
                        {
                            u[i, j] = a[i, j];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unblocked kernel used by rmatrixlu. It follows the same steps as ludecomposition, but
        /// pivots holds exactly min(m, n) entries.
        /// </summary>
        private static void rmatrixlu2(ref double[,] a, int m, int n, ref int[] pivots)
        {
            int i = 0;
            int col = 0;
            int p = 0;
            double[] buffer = new double[0];
            double factor = 0.0;
            int j = 0;
            pivots = new int[(Math.Min(m - 1, n - 1)) + 1];
            buffer = new double[(Math.Max(m - 1, n - 1)) + 1];
            if ((m != 0) && (n != 0))
            {
                col = 0;
                while (col <= (Math.Min(m - 1, n - 1)))
                {
                    p = col;
                    i = col + 1;
                    while (i <= (m - 1))
                    {
                        if (Math.Abs(a[i, col]) > Math.Abs(a[p, col]))
                        {
                            p = i;
                        }
                        i++;
                    }
                    pivots[col] = p;
                    if (a[p, col] != 0.0)
                    {
                        if (p != col)
                        {
                            for (j = 0; j <= (n - 1); j++)
                            {
                                buffer[j] = a[col, j];
                            }
                            for (j = 0; j <= (n - 1); j++)
                            {
                                a[col, j] = a[p, j];
                            }
                            for (j = 0; j <= (n - 1); j++)
                            {
                                a[p, j] = buffer[j];
                            }
                        }
                        if (col < m)
                        {
                            p = col + 1;
                            factor = 1.0 / a[col, col];
                            for (j = p; j <= (m - 1); j++)
                            {
                                a[j, col] = factor * a[j, col];
                            }
                        }
                    }
                    // On the last pivot column there are either no rows below or no columns to the
                    // right, so the update is skipped there.
                    if (col < (Math.Min(m, n) - 1))
                    {
                        p = col + 1;
                        i = col + 1;
                        while (i <= (m - 1))
                        {
                            factor = a[i, col];
                            for (j = p; j <= (n - 1); j++)
                            {
                                a[i, j] = a[i, j] - (factor * a[col, j]);
                            }
                            i++;
                        }
                    }
                    col++;
                }
            }
        }
    }

    public class inv
    {
        /// <summary>
        /// Turns a packed LU factorization of an n×n matrix into its inverse in place. U is
        /// inverted first by trinverse.rmatrixtrinverse, and the method returns false if that step
        /// reports failure. With n = 0 it returns true without touching a.
        /// </summary>
        public static bool rmatrixluinverse(ref double[,] a, ref int[] pivots, int n)
        {
            bool success = false;
            double[] buf = new double[0];
            int i = 0;
            int col = 0;
            int pivot = 0;
            double sum = 0.0;
            int j = 0;
            success = true;
            if (n != 0)
            {
                buf = new double[n];
                if (!trinverse.rmatrixtrinverse(ref a, n, true, false))
                {
                    success = false;
                }
                else
                {
                    // Columns are handled from right to left. Each column's multipliers below the
                    // diagonal are saved in buf and cleared, then the column subtracts the
                    // finished columns to its right, weighted by those multipliers. This gives
                    // inv(U)·inv(L) one column at a time.
                    col = n - 1;
                    while (col >= 0)
                    {
                        for (i = col + 1; i <= (n - 1); i++)
                        {
                            buf[i] = a[i, col];
                            a[i, col] = 0.0;
                        }
                        if (col < (n - 1))
                        {
                            for (i = 0; i <= (n - 1); i++)
                            {
                                sum = 0.0;
                                for (j = col + 1; j <= (n - 1); j++)
                                {
                                    sum += a[i, j] * buf[j];
                                }
                                a[i, col] = a[i, col] - sum;
                            }
                        }
                        col--;
                    }
                    // The row swaps of the factorization become column swaps of the inverse,
                    // applied in reverse order. The loop starts at n-2 because in a square matrix
                    // the last column has no row below the diagonal, so its pivot is always n-1.
                    for (col = n - 2; col >= 0; col--)
                    {
                        pivot = pivots[col];
                        if (pivot != col)
                        {
                            for (j = 0; j <= (n - 1); j++)
                            {
                                buf[j] = a[j, col];
                            }
                            for (j = 0; j <= (n - 1); j++)
                            {
                                a[j, col] = a[j, pivot];
                            }
                            for (j = 0; j <= (n - 1); j++)
                            {
                                a[j, pivot] = buf[j];
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Inverts a in place through rmatrixlu and then rmatrixluinverse; the result is whatever
        /// the inversion step returns.
        /// </summary>
        public static bool rmatrixinverse(ref double[,] a, int n)
        {
            bool success = false;
            int[] pivots = new int[0];
            lu.rmatrixlu(ref a, n, n, ref pivots);
            success = rmatrixluinverse(ref a, ref pivots, n);
            return success;
        }

        /// <summary>
        /// Same steps as rmatrixluinverse, but on 1-based indices: rows and columns 1..n are used
        /// and index 0 is ignored. a must therefore be at least (n+1)×(n+1), and pivots must hold
        /// entries 1..n-1. The triangular step is done by trinverse.invtriangular.
        /// </summary>
        public static bool inverselu(ref double[,] a, ref int[] pivots, int n)
        {
            bool success = false;
            double[] buffer = new double[0];
            int i = 0;
            int col = 0;
            int pivot = 0;
            int start = 0;
            double sum = 0.0;
            int j = 0;
            success = true;
            if (n != 0)
            {
                buffer = new double[n + 1];
                if (!trinverse.invtriangular(ref a, n, true, false))
                {
                    success = false;
                }
                else
                {
                    col = n;
                    while (col >= 1)
                    {
                        for (i = col + 1; i <= n; i++)
                        {
                            buffer[i] = a[i, col];
                            a[i, col] = 0.0;
                        }
                        if (col < n)
                        {
                            start = col + 1;
                            i = 1;
                            while (i <= n)
                            {
                                sum = 0.0;
                                for (j = start; j <= n; j++)
                                {
                                    sum += a[i, j] * buffer[j];
                                }
                                a[i, col] = a[i, col] - sum;
                                i++;
                            }
                        }
                        col--;
                    }
                    for (col = n - 1; col >= 1; col--)
                    {
                        pivot = pivots[col];
                        if (pivot != col)
                        {
                            for (j = 1; j <= n; j++)
                            {
                                buffer[j] = a[j, col];
                            }
                            for (j = 1; j <= n; j++)
                            {
                                a[j, col] = a[j, pivot];
                            }
                            for (j = 1; j <= n; j++)
                            {
                                a[j, pivot] = buffer[j];
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Like rmatrixinverse, but factors with the unblocked ludecomposition before inverting.
        /// </summary>
        public static bool inverse(ref double[,] a, int n)
        {
            bool success = false;
            int[] pivots = new int[0];
            lu.ludecomposition(ref a, n, n, ref pivots);
            success = rmatrixluinverse(ref a, ref pivots, n);
            return success;
        }
    }
}
