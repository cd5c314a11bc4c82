using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Savitzky-Golay smoothing through the native derivsgolay routine (the one
    /// DerivativeSGolayWrapper calls); derivative order 0 smooths.
    /// </summary>
    public class SmoothingSGolayWrapper
    {
        [DllImport("corenumeric.dll", EntryPoint = "derivsgolay")]
        static extern int derivsgolay(TMatrix data, uint derivativeOrder, uint numLeftPoints, uint numRightPoints, uint polynomialOrder);

        public IMatrix SmoothingSGolay(IMatrix inputMatrix, int derivativeOrder, int numLeftPoints, int numRightPoints, int polynomialOrder)
        {
            TMatrix tmat = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            // The routine works in place, so the result is read back from tmat.
            derivsgolay(tmat, (uint)derivativeOrder, (uint)numLeftPoints, (uint)numRightPoints, (uint)polynomialOrder);
            return Matrix.ConvertTMatrixToIMatrix(tmat);
        }
    }
}
