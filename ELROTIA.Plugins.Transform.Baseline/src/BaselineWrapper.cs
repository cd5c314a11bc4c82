using System;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Baseline corrections of each sample (row); the input is not changed.
    /// </summary>
    public class BaselineWrapper
    {
        /// <summary>
        /// Subtracts each row's minimum, so every sample's lowest value becomes 0. Missing values
        /// are skipped and stay missing.
        /// </summary>
        public IMatrix BaselineOffset(IMatrix inputMatrix)
        {
            double[,] x = ToArray(inputMatrix);
            for (int i = 0; i < x.GetLength(0); i++)
            {
                double min = double.NaN;
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    if (!double.IsNaN(x[i, j]) && !(x[i, j] >= min)) min = x[i, j];
                }
                for (int j = 0; j < x.GetLength(1); j++) x[i, j] -= min;
            }
            return ToMatrix(x);
        }

        /// <summary>
        /// Subtracts from each row the straight line through its values at the two one-based
        /// variables firstVariable and lastVariable, so both become 0.
        /// </summary>
        public IMatrix LinearBaselineCorrection(IMatrix inputMatrix, int firstVariable, int lastVariable)
        {
            double[,] x = ToArray(inputMatrix);
            int a = firstVariable - 1, b = lastVariable - 1;
            for (int i = 0; i < x.GetLength(0); i++)
            {
                double slope = (x[i, b] - x[i, a]) / (b - a);
                double start = x[i, a];
                for (int j = 0; j < x.GetLength(1); j++) x[i, j] -= start + slope * (j - a);
            }
            return ToMatrix(x);
        }

        private static double[,] ToArray(IMatrix m)
        {
            double[,] x = new double[m.GetSize(0), m.GetSize(1)];
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                    x[i, j] = Convert.ToDouble(m.GetElement(i, j));
            return x;
        }

        private static IMatrix ToMatrix(double[,] x)
        {
            Matrix m = new Matrix("newMatrix", DataType.Double, x.GetLength(0), x.GetLength(1));
            m.SetHeaderCount(0, 1);
            m.SetHeaderCount(1, 1);
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                    m.SetElement((float)x[i, j], i, j);
            return m;
        }
    }
}
