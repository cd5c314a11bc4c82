using System;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Lowers the spectral resolution of each sample (row); the input is not changed.
    /// </summary>
    public class DeresolveWrapper
    {
        /// <summary>
        /// Convolves each row with a triangular function over the given number of channels: the
        /// weight of the point k channels away is (channels - |k|), |k| &lt; channels, normalised to
        /// sum 1. At the ends the triangle is cut and the remaining weights renormalised.
        /// </summary>
        public IMatrix Deresolv(IMatrix inputMatrix, int channels)
        {
            int rows = (int)inputMatrix.GetSize(0), cols = (int)inputMatrix.GetSize(1);
            Matrix output = new Matrix("newMatrix", DataType.Double, rows, cols);
            output.SetHeaderCount(0, 1);
            output.SetHeaderCount(1, 1);
            double[] x = new double[cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++) x[j] = Convert.ToDouble(inputMatrix.GetElement(i, j));
                for (int j = 0; j < cols; j++)
                {
                    double sum = 0, weights = 0;
                    for (int k = 1 - channels; k < channels; k++)
                    {
                        if (j + k < 0 || j + k >= cols) continue;
                        double w = channels - Math.Abs(k);
                        sum += w * x[j + k];
                        weights += w;
                    }
                    output.SetElement((float)(sum / weights), i, j);
                }
            }
            return output;
        }
    }
}
