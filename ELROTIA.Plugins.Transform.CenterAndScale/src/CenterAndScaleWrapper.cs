using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Column-wise centering and scaling, or sphering, of a matrix; the input is not changed.
    /// Missing values are left out of every statistic and stay missing.
    /// </summary>
    public class CenterAndScaleWrapper
    {
        /// <summary>
        /// center: 0 none, 1 mean, 2 median, 3 minimum. scale: 0 none, 1 standard deviation (n-1),
        /// 2 interquartile range, 3 range; a column whose spread is 0 is left unscaled.
        /// spherize 1 ignores both: the data are mean-centred and multiplied by the inverse square
        /// root of their covariance matrix (n-1), so the result has identity covariance (directions
        /// without variance are set to 0).
        /// </summary>
        public IMatrix CenterAndScale(IMatrix inputMatrix, int spherize, int center, int scale)
        {
            int rows = (int)inputMatrix.GetSize(0), cols = (int)inputMatrix.GetSize(1);
            double[,] x = new double[rows, cols];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    x[i, j] = Convert.ToDouble(inputMatrix.GetElement(i, j));

            if (spherize == 1)
            {
                x = Spherize(x);
            }
            else
            {
                for (int j = 0; j < cols; j++)
                {
                    List<double> v = new List<double>();
                    for (int i = 0; i < rows; i++)
                        if (!double.IsNaN(x[i, j])) v.Add(x[i, j]);
                    v.Sort();
                    if (v.Count == 0) continue;
                    double mean = 0;
                    foreach (double d in v) mean += d;
                    mean /= v.Count;

                    double shift = 0;
                    if (center == 1) shift = mean;
                    else if (center == 2) shift = Quantile(v, 0.5);
                    else if (center == 3) shift = v[0];

                    double spread = 1;
                    if (scale == 1 && v.Count > 1)
                    {
                        double ss = 0;
                        foreach (double d in v) ss += (d - mean) * (d - mean);
                        spread = Math.Sqrt(ss / (v.Count - 1));
                    }
                    else if (scale == 2) spread = Quantile(v, 0.75) - Quantile(v, 0.25);
                    else if (scale == 3) spread = v[v.Count - 1] - v[0];
                    if (!(spread > 0)) spread = 1;

                    for (int i = 0; i < rows; i++) x[i, j] = (x[i, j] - shift) / spread;
                }
            }

            Matrix output = new Matrix("newMatrix", DataType.Double, rows, cols);
            output.SetHeaderCount(0, 1);
            output.SetHeaderCount(1, 1);
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    output.SetElement((float)x[i, j], i, j);
            return output;
        }

        /// <summary>
        /// Quantile of sorted values with linear interpolation between order statistics.
        /// </summary>
        private static double Quantile(List<double> sorted, double p)
        {
            double pos = p * (sorted.Count - 1);
            int lo = (int)Math.Floor(pos);
            int hi = Math.Min(lo + 1, sorted.Count - 1);
            return sorted[lo] + (pos - lo) * (sorted[hi] - sorted[lo]);
        }

        private static double[,] Spherize(double[,] x)
        {
            int n = x.GetLength(0), p = x.GetLength(1);
            double[] mean = new double[p];
            int[] count = new int[p];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < p; j++)
                    if (!double.IsNaN(x[i, j])) { mean[j] += x[i, j]; count[j]++; }
            for (int j = 0; j < p; j++) mean[j] = count[j] > 0 ? mean[j] / count[j] : 0;

            // Centred data with missing values counted as the mean (0) in the covariance.
            double[,] c = new double[n, p];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < p; j++)
                    c[i, j] = double.IsNaN(x[i, j]) ? 0 : x[i, j] - mean[j];
            double[,] cov = new double[p, p];
            for (int a = 0; a < p; a++)
                for (int b = a; b < p; b++)
                {
                    double s = 0;
                    for (int i = 0; i < n; i++) s += c[i, a] * c[i, b];
                    cov[a, b] = cov[b, a] = n > 1 ? s / (n - 1) : 0;
                }

            double[] eigenvalues;
            double[,] vectors;
            Jacobi(cov, out eigenvalues, out vectors);
            double largest = 0;
            foreach (double e in eigenvalues) largest = Math.Max(largest, e);
            // W = V diag(1/sqrt(lambda)) V', directions with (near) zero variance dropped
            double[,] w = new double[p, p];
            for (int k = 0; k < p; k++)
            {
                if (eigenvalues[k] <= largest * 1e-10) continue;
                double f = 1.0 / Math.Sqrt(eigenvalues[k]);
                for (int a = 0; a < p; a++)
                    for (int b = 0; b < p; b++)
                        w[a, b] += vectors[a, k] * f * vectors[b, k];
            }
            double[,] y = new double[n, p];
            for (int i = 0; i < n; i++)
                for (int b = 0; b < p; b++)
                {
                    double s = 0;
                    for (int a = 0; a < p; a++) s += c[i, a] * w[a, b];
                    y[i, b] = double.IsNaN(x[i, b]) ? double.NaN : s;
                }
            return y;
        }

        /// <summary>
        /// Eigen-decomposition of a symmetric matrix by cyclic Jacobi rotations; the columns of
        /// vectors are the eigenvectors.
        /// </summary>
        private static void Jacobi(double[,] m, out double[] values, out double[,] vectors)
        {
            int p = m.GetLength(0);
            double[,] a = (double[,])m.Clone();
            vectors = new double[p, p];
            for (int i = 0; i < p; i++) vectors[i, i] = 1;
            for (int sweep = 0; sweep < 100; sweep++)
            {
                double off = 0;
                for (int i = 0; i < p; i++)
                    for (int j = i + 1; j < p; j++) off += a[i, j] * a[i, j];
                if (off < 1e-22) break;
                for (int i = 0; i < p; i++)
                    for (int j = i + 1; j < p; j++)
                    {
                        if (a[i, j] == 0) continue;
                        double theta = (a[j, j] - a[i, i]) / (2 * a[i, j]);
                        double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double cs = 1 / Math.Sqrt(t * t + 1), sn = t * cs;
                        for (int k = 0; k < p; k++)
                        {
                            double aki = a[k, i], akj = a[k, j];
                            a[k, i] = cs * aki - sn * akj;
                            a[k, j] = sn * aki + cs * akj;
                        }
                        for (int k = 0; k < p; k++)
                        {
                            double aik = a[i, k], ajk = a[j, k];
                            a[i, k] = cs * aik - sn * ajk;
                            a[j, k] = sn * aik + cs * ajk;
                        }
                        for (int k = 0; k < p; k++)
                        {
                            double vki = vectors[k, i], vkj = vectors[k, j];
                            vectors[k, i] = cs * vki - sn * vkj;
                            vectors[k, j] = sn * vki + cs * vkj;
                        }
                    }
            }
            values = new double[p];
            for (int i = 0; i < p; i++) values[i] = a[i, i];
        }
    }
}
