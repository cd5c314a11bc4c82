/*
 * Bridges an IMatrix to the native reduceaverage routine: it converts the input to a TMatrix,
 * allocates an output sized for the reduced dimension, runs the routine and converts the output
 * back. It returns null when the routine reports a nonzero status.
 */
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class ReduceAverageWrapper
    {
        [System.Runtime.InteropServices.DllImport("corenumeric.dll")]
        private static extern int reduceaverage(TMatrix data, TMatrix reduceddata, uint reductionfactor, uint direction);

        public ReduceAverageWrapper()
        {
        }

        /// <param name="direction">0 - vertical, 1 - horizontal</param>
        public IMatrix ReduceAverage(IMatrix matrix, long reductionfactor, long direction)
        {
            TMatrix tMatrix = Matrix.ConvertIMatrixToTMatrix(matrix);
            TMatrix tMatrixReduced;
            //calculate size of reduced matrix
            if (direction == (int)ReduceDirection.ALONG_COLUMNS)
            {
                //vertical
                long nNewCols = (matrix.GetSize(RC.COL) - 1) / reductionfactor + 1;
                // The reduced length is (n-1)/factor+1, which is n/factor rounded up, so 10
                // columns with factor 3 give 4. Any direction other than ALONG_COLUMNS reduces
                // rows.
                tMatrixReduced = Matrix.AllocateTMatrix(matrix.GetSize(RC.ROW), nNewCols);
            }
            else
            { //horizontal
                long nNewRows = (matrix.GetSize(RC.ROW) - 1) / reductionfactor + 1;
                tMatrixReduced = Matrix.AllocateTMatrix(nNewRows, matrix.GetSize(RC.COL));
            }
            int result = reduceaverage(tMatrix, tMatrixReduced, (uint)reductionfactor, (uint)direction);
            // The input buffer is freed before the status is checked, and on failure the output
            // buffer is freed as well.
            Matrix.FreeTMatrix(tMatrix);
            if (result == 0)
            {
                IMatrix matrixReduced = Matrix.ConvertTMatrixToIMatrix(tMatrixReduced);
                return matrixReduced;
            }
            Matrix.FreeTMatrix(tMatrixReduced);
            return null;
        }
    }
}
