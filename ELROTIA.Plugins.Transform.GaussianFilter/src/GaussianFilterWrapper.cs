/*
 * Runs a Gaussian filter from the native corenumeric.dll: the input matrix is converted to
 * TMatrix, filtered with the segment size, then converted back.
 */
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.Transform;

namespace ELROTIA.Plugins.Transform
{
    public class GaussianFilterWrapper
    {
        /// <summary>
        /// The native library must export a function named exactly gaussianfilter.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "gaussianfilter")]
        internal static extern int gaussianfilter(TMatrix data, int segmentSize);

        public IMatrix GaussianFilter(IMatrix inputMatrix, int segmentSize)
        {
            TMatrix tMatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            gaussianfilter(tMatrix, segmentSize);
            IMatrix oMatrix = Matrix.ConvertTMatrixToIMatrix(tMatrix);
            return oMatrix;
        }
    }
}
