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
        /// The native routine works on tmatrix in place; the detrended values are read back from it
        /// after the call.
        /// </summary>
        [DllImport("corenumeric.dll")]
        internal static extern int detrend(TMatrix data, int polynomialOrder);

        public IMatrix Detrend(IMatrix inputMatrix, int polynomialOrder)
        {
            TMatrix tmatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            // The native call returns an int that is not read here; the output comes only from the
            // converted tmatrix.
            detrend(tmatrix, polynomialOrder);
            IMatrix outmatrix = Matrix.ConvertTMatrixToIMatrix(tmatrix);
            return outmatrix;
        }
    }
}
