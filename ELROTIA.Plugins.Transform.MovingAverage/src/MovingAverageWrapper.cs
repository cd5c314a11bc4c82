using System;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class MovingAverageWrapper
    {
        #region Wrapper Functions

        /// <summary>
        /// The native routine smooths the TMatrix it is given, and the result is read back from
        /// that same object.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "movingavg")]
        private static extern int movingavg(TMatrix data, int segmentSize);

        #endregion

        #region Public Functions

        /// <summary>
        /// Moving average for a matrix
        /// </summary>
        /// <param name="inputMatrix"> A IMatrix </param>
        /// <param name="segmentSize"> The number of points to average over </param>
        /// <returns> The moving average of inputMatrix </returns>
        public IMatrix MovingAverage(IMatrix inputMatrix, int segmentSize)
        {
            // The native library takes a TMatrix, so the input is converted before the call and
            // converted back after it.
            TMatrix t = Matrix.ConvertIMatrixToTMatrix(inputMatrix);            
            //Compute the moving average
            movingavg(t, segmentSize);
            //Convert back to dataMatrix
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(t);
            return result;
            
        }
        #endregion
    }
}
