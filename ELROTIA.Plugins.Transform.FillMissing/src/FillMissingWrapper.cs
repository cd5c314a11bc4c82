using System;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Estimates missing values of a matrix; the input is not changed.
    /// </summary>
    public class FillMissingWrapper
    {
        /// <summary>
        /// Outcome of the last FillMissing: 1 filled, 2 filled but more than a fifth of the values
        /// were missing (unstable estimates), 3 rows with every value missing were left unfilled.
        /// </summary>
        public int returnType = 1;

        private const int MaxComponents = 10;
        private const double ExplainedVariance = 0.95;

        /// <summary>
        /// method 0: iterative PCA. Missing cells start at their column mean; the columns are
        /// centred (and divided by their standard deviation when scale is 1), the smallest number
        /// of principal components (at most 10) explaining 95 % of the variance is fitted by
        /// NIPALS, the missing cells take the model's values, and this repeats until they change
        /// by less than 1e-6 (relative) or 500 rounds. method 1: row/column mean, a missing cell
        /// becomes row mean + column mean - grand mean (means of the present values).
        /// </summary>
        public IMatrix FillMissing(IMatrix inputMatrix, int method, int scale)
        {
            int n = (int)inputMatrix.GetSize(0), p = (int)inputMatrix.GetSize(1);
            double[,] x = new double[n, p];
            bool[,] missing = new bool[n, p];
            bool[] emptyRow = new bool[n];
            int missingCount = 0;
            for (int i = 0; i < n; i++)
            {
                emptyRow[i] = true;
                for (int j = 0; j < p; j++)
                {
                    x[i, j] = Convert.ToDouble(inputMatrix.GetElement(i, j));
                    missing[i, j] = double.IsNaN(x[i, j]);
                    if (missing[i, j]) missingCount++;
                    else emptyRow[i] = false;
                }
            }

            // Column statistics of the present values of the rows that hold data.
            double[] mean = new double[p], sd = new double[p];
            for (int j = 0; j < p; j++)
            {
                int count = 0;
                for (int i = 0; i < n; i++)
                    if (!missing[i, j]) { mean[j] += x[i, j]; count++; }
                mean[j] = count > 0 ? mean[j] / count : double.NaN;
                double ss = 0;
                for (int i = 0; i < n; i++)
                    if (!missing[i, j]) ss += (x[i, j] - mean[j]) * (x[i, j] - mean[j]);
                sd[j] = (scale == 1 && count > 1 && ss > 0) ? Math.Sqrt(ss / (count - 1)) : 1;
            }

            if (method == 1)
            {
                double grand = 0;
                int total = 0;
                double[] rowMean = new double[n];
                for (int i = 0; i < n; i++)
                {
                    int count = 0;
                    for (int j = 0; j < p; j++)
                        if (!missing[i, j]) { rowMean[i] += x[i, j]; count++; grand += x[i, j]; total++; }
                    rowMean[i] = count > 0 ? rowMean[i] / count : double.NaN;
                }
                grand = total > 0 ? grand / total : double.NaN;
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < p; j++)
                        if (missing[i, j]) x[i, j] = rowMean[i] + mean[j] - grand;
            }
            else
            {
                FillByPca(x, missing, emptyRow, mean, sd);
            }

            bool anyEmptyRow = false;
            foreach (bool e in emptyRow) anyEmptyRow |= e;
            returnType = anyEmptyRow ? 3 : (missingCount * 5 > n * p ? 2 : 1);

            Matrix output = new Matrix("newMatrix", DataType.Double, n, p);
            output.SetHeaderCount(0, 1);
            output.SetHeaderCount(1, 1);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < p; j++)
                    output.SetElement((float)(emptyRow[i] ? double.NaN : x[i, j]), i, j);
            return output;
        }

        private static void FillByPca(double[,] x, bool[,] missing, bool[] emptyRow, double[] mean, double[] sd)
        {
            int n = x.GetLength(0), p = x.GetLength(1);
            // Work on the centred/scaled values of the rows that hold data; missing cells start at 0
            // (the column mean).
            double[,] z = new double[n, p];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < p; j++)
                    z[i, j] = (missing[i, j] || emptyRow[i] || double.IsNaN(mean[j])) ? 0 : (x[i, j] - mean[j]) / sd[j];

            for (int round = 0; round < 500; round++)
            {
                double[,] model = PcaModel(z, emptyRow);
                double change = 0, size = 1e-300;
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < p; j++)
                    {
                        size = Math.Max(size, Math.Abs(z[i, j]));
                        if (missing[i, j] && !emptyRow[i])
                        {
                            change = Math.Max(change, Math.Abs(model[i, j] - z[i, j]));
                            z[i, j] = model[i, j];
                        }
                    }
                // Re-centre: the column means change with the filled values.
                for (int j = 0; j < p; j++)
                {
                    double m = 0;
                    int count = 0;
                    for (int i = 0; i < n; i++)
                        if (!emptyRow[i]) { m += z[i, j]; count++; }
                    m = count > 0 ? m / count : 0;
                    for (int i = 0; i < n; i++) z[i, j] -= m;
                    mean[j] += m * sd[j];
                }
                if (change <= 1e-6 * size) break;
            }
            for (int i = 0; i < n; i++)
                for (int j = 0; j < p; j++)
                    if (missing[i, j]) x[i, j] = z[i, j] * sd[j] + mean[j];
        }

        /// <summary>
        /// NIPALS principal components of z (rows flagged empty left out) until 95 % of the
        /// variance is explained; returns the rank-k reconstruction.
        /// </summary>
        private static double[,] PcaModel(double[,] z, bool[] emptyRow)
        {
            int n = z.GetLength(0), p = z.GetLength(1);
            double[,] e = (double[,])z.Clone();
            double[,] model = new double[n, p];
            double total = 0;
            for (int i = 0; i < n; i++)
                if (!emptyRow[i])
                    for (int j = 0; j < p; j++) total += e[i, j] * e[i, j];
            if (total <= 0) return model;

            int usedRows = 0;
            foreach (bool empty in emptyRow) if (!empty) usedRows++;
            int maxComponents = Math.Min(MaxComponents, Math.Max(1, Math.Min(usedRows - 1, p - 1)));
            double explained = 0;
            for (int a = 0; a < maxComponents && explained < ExplainedVariance * total; a++)
            {
                double[] t = new double[n], l = new double[p];
                // Start from the column with the largest sum of squares.
                int best = 0;
                double bestSs = -1;
                for (int j = 0; j < p; j++)
                {
                    double ss = 0;
                    for (int i = 0; i < n; i++) if (!emptyRow[i]) ss += e[i, j] * e[i, j];
                    if (ss > bestSs) { bestSs = ss; best = j; }
                }
                for (int i = 0; i < n; i++) t[i] = emptyRow[i] ? 0 : e[i, best];
                for (int iter = 0; iter < 1000; iter++)
                {
                    double tt = 0;
                    for (int i = 0; i < n; i++) tt += t[i] * t[i];
                    if (tt <= 0) break;
                    double norm = 0;
                    for (int j = 0; j < p; j++)
                    {
                        double s = 0;
                        for (int i = 0; i < n; i++) s += e[i, j] * t[i];
                        l[j] = s / tt;
                        norm += l[j] * l[j];
                    }
                    norm = Math.Sqrt(norm);
                    if (norm <= 0) break;
                    for (int j = 0; j < p; j++) l[j] /= norm;
                    double diff = 0;
                    for (int i = 0; i < n; i++)
                    {
                        if (emptyRow[i]) continue;
                        double s = 0;
                        for (int j = 0; j < p; j++) s += e[i, j] * l[j];
                        diff += (s - t[i]) * (s - t[i]);
                        t[i] = s;
                    }
                    if (diff <= 1e-20 * tt) break;
                }
                for (int i = 0; i < n; i++)
                {
                    if (emptyRow[i]) continue;
                    for (int j = 0; j < p; j++)
                    {
                        double v = t[i] * l[j];
                        model[i, j] += v;
                        e[i, j] -= v;
                    }
                }
                double rest = 0;
                for (int i = 0; i < n; i++)
                    if (!emptyRow[i])
                        for (int j = 0; j < p; j++) rest += e[i, j] * e[i, j];
                explained = total - rest;
            }
            return model;
        }
    }
}
