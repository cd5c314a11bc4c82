using ELROTIA.Interfaces;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Wraps the native gap-segment routine in corenumeric.dll.
    /// </summary>
    public class DerivativeGapSegmentWrapper
    {
        /// <summary>
        /// Calculate the derivative using the NORRIS Gap Segment algorithm
        /// </summary>
        /// <param name="data">The data to derive</param>
        /// <param name="derivativeOrder">The order of the derivative (1-4)</param>
        /// <param name="gapSize">The size of the gap</param>
        /// <param name="segmentSize">The size of the segment</param>
        [DllImport("corenumeric.dll", EntryPoint = "derivnorrisgapsegment")]
        internal static extern int derivnorrisgapsegment(TMatrix data,
            uint derivativeOrder,
            uint gapSize,
            uint segmentSize);

        /// <summary>
        /// Derivative of a given data matrix using the Gap Segment algorithm
        /// Convenience function to wrap the call to derivnorrisgapsegment
        /// </summary>
        /// <param name="inputMatrix">The input matrix</param>
        /// <param name="derivativeOrder">The order of the derivative (1-4)</param>
        /// <param name="gapSize">The size of the gap</param>
        /// <param name="segmentSize">The size of the segment</param>
        /// <returns>The derived matrix, or null when the native routine refuses the settings</returns>
        public IMatrix DerivativeGapSegment(IMatrix inputMatrix, int derivativeOrder, int gapSize, int segmentSize)
        {
            // convert input matrix to TMatrix
            TMatrix tmatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);

            // call the core function; a refused computation (e.g. a span wider than the data) gives null,
            // as in the Norris gap wrapper
            if (derivnorrisgapsegment(tmatrix, (uint)derivativeOrder, (uint)gapSize, (uint)segmentSize) != 0)
            {
                Matrix.FreeTMatrix(tmatrix);
                return null;
            }

            // create output matrix
            IMatrix outputMatrix = Matrix.ConvertTMatrixToIMatrix(tmatrix);

            // return output matrix
            return outputMatrix;
        }
    }
}
