/*
 * Wraps six normalization routines from corenumeric.dll behind IMatrix methods. Each public method
 * converts the IMatrix to a TMatrix, calls the native routine on it, and treats a nonzero return
 * as failure: the TMatrix is freed and null is returned. On a zero return the result is read back
 * from that same TMatrix, so the native routines change the data they are given. The class holds
 * no state, so a fresh instance per call, as ApplyAutoPretreatment uses, behaves like a shared
 * one.
 */
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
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
        /// peak is a C# long, marshalled as a 64-bit integer, so the native parameter must take a
        /// 64-bit value.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int normalizepeak(TMatrix data, long peak);

        [DllImport("corenumeric.dll")]
        private static extern int normalizeunit(TMatrix data);

        /// <summary>
        /// Nothing to set up; all work is in the per-call conversions and native calls.
        /// </summary>
        public NormalizeWrapper()
        {
        }

        public IMatrix NormalizeMean(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            // A refused computation (e.g. empty data or a peak outside the columns) gives null, as in
            // the reduce-average wrapper.
            if (normalizemean(data) != 0)
            {
                Matrix.FreeTMatrix(data);
                return null;
            }
            // The success path returns the converted matrix without calling FreeTMatrix on data.
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizeMax(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            if (normalizemax(data) != 0)
            {
                Matrix.FreeTMatrix(data);
                return null;
            }
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizeRange(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            if (normalizerange(data) != 0)
            {
                Matrix.FreeTMatrix(data);
                return null;
            }
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        public IMatrix NormalizeArea(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            if (normalizearea(data) != 0)
            {
                Matrix.FreeTMatrix(data);
                return null;
            }
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        /// <summary>
        /// Same convert, call, check and convert-back sequence as the other methods, with the extra
        /// peak index passed through unchanged.
        /// </summary>
        public IMatrix NormalizePeak(IMatrix matrix, long peak)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            // Peak must already be 0-based. ApplyAutoPretreatment checks it against the selected
            // columns before calling this.
            if (normalizepeak(data, peak) != 0)
            {
                Matrix.FreeTMatrix(data);
                return null;
            }
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

        /// <summary>
        /// Called for TYPE 2, which ApplyAutoPretreatment labels "Unit vector" in the output
        /// metadata.
        /// </summary>
        public IMatrix NormalizeUnit(IMatrix matrix)
        {
            TMatrix data = Matrix.ConvertIMatrixToTMatrix(matrix);
            if (normalizeunit(data) != 0)
            {
                Matrix.FreeTMatrix(data);
                return null;
            }
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(data);
            return result;
        }

    }
}
