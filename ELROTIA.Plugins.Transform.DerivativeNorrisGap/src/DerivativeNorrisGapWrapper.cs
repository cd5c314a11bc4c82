using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Norris gap derivative: the native gap-segment derivative with segments of one point.
    /// </summary>
    public class DerivativeNorrisGapWrapper
    {
        [DllImport("corenumeric.dll", EntryPoint = "derivnorrisgapsegment")]
        private static extern int derivnorrisgapsegment(TMatrix data, uint derivativeOrder, uint gapSize, uint segmentSize);

        public IMatrix DerivativeNorrisGap(IMatrix inputMatrix, long derivativeOrder, long gapSize)
        {
            TMatrix tmatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            // A refused computation (e.g. an even span) gives null, as in the reduce-average wrapper.
            if (derivnorrisgapsegment(tmatrix, (uint)derivativeOrder, (uint)gapSize, 1) != 0)
            {
                Matrix.FreeTMatrix(tmatrix);
                return null;
            }
            return Matrix.ConvertTMatrixToIMatrix(tmatrix);
        }
    }
}
