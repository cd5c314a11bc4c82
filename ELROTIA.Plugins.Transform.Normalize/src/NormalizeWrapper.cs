using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Each method copies the matrix into a TMatrix, lets the native routine change that copy in
    /// place, and converts it back.
    /// </summary>
    public class NormalizeWrapper
    {
        [DllImport("corenumeric.dll")]
        private static extern int normalizemean(TMatrix data);

        [DllImport("corenumeric.dll")]
        private static extern int normalizemax(TMatrix data);

        [DllImport("corenumeric.dll")]
        private static extern int normalizerange(TMatrix data);

        [DllImport("corenumeric.dll")]
        private static extern int normalizearea(TMatrix data);

        /// <summary>
        /// Peak is a 0-based column index; the caller converts it from the 1-based PEAK parameter.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int normalizepeak(TMatrix data, long peak);

        [DllImport("corenumeric.dll")]
        private static extern int normalizeunit(TMatrix data);

        public NormalizeWrapper()
        {
        }

        public IMatrix NormalizeMean(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            // The int status returned by the native call is ignored, so a failure inside the
            // routine does not stop the conversion back.
            normalizemean(data);
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizeMax(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            normalizemax(data);
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizeRange(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            normalizerange(data);
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizeArea(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            normalizearea(data);
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizePeak(IMatrix matrix, long peak)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            // Peak must already be 0-based. ApplyAutoPretreatment checks it against the full
            // matrix width before calling this.
            normalizepeak(data, peak);
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizeUnit(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            normalizeunit(data);
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

    }
}
