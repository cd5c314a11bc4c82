using System;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Standard normal variate: each sample (row) is centred on its own mean and divided by its
    /// own standard deviation (n - 1). Missing values are left out and stay missing; a row with
    /// no spread becomes missing.
    /// </summary>
    public class SNVWrapper
    {
        public unsafe IMatrix SNV(IMatrix inputMatrix)
        {
            TMatrix t = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            float* data = (float*)t.aData.ToPointer();
            int width = t.NumColumns * t.NumPlanes;
            for (int i = 0; i < t.NumRows; i++)
            {
                float* row = data + (long)i * width;
                double sum = 0, sumSq = 0;
                int n = 0;
                for (int j = 0; j < width; j++)
                {
                    if (!float.IsNaN(row[j]))
                    {
                        sum += row[j];
                        n++;
                    }
                }
                double mean = sum / n;
                for (int j = 0; j < width; j++)
                {
                    if (!float.IsNaN(row[j]))
                        sumSq += (row[j] - mean) * (row[j] - mean);
                }
                double sd = Math.Sqrt(sumSq / (n - 1));
                for (int j = 0; j < width; j++)
                    row[j] = (n > 1 && sd > 0) ? (float)((row[j] - mean) / sd) : float.NaN;
            }
            return Matrix.ConvertTMatrixToIMatrix(t);
        }
    }
}
