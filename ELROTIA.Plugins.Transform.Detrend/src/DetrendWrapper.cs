/*
 * Passes a managed matrix to the native detrend routine. It converts the IMatrix to a TMatrix,
 * then calls the native code. The result is read back from that same TMatrix.
 */
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Transform
{
    public class DetrendWrapper
    {
        public DetrendWrapper()
        {

        }

        /// <summary>
        /// Zero means success; on success the detrended values are taken from the TMatrix that was
        /// passed in.
        /// </summary>
        [DllImport("corenumeric.dll")]
        internal static extern int detrend(TMatrix data, int polynomialOrder);

        public IMatrix Detrend(IMatrix inputMatrix, int polynomialOrder)
        {
            TMatrix tmatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            // A refused computation (an order that the selected columns cannot fit) gives null.
            if (detrend(tmatrix, polynomialOrder) != 0)
            {
                Matrix.FreeTMatrix(tmatrix);
                return null;
            }
            // Converted from the same TMatrix that the native call worked on.
            IMatrix outmatrix = Matrix.ConvertTMatrixToIMatrix(tmatrix);
            return outmatrix;
        }
    }
}
