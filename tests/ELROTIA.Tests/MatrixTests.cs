using System.Runtime.InteropServices;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    public class MatrixTests
    {
        [Fact]
        public void TMatrixToMatrixReadsRowMajorWithPlaneFastest()
        {
            // Two rows, three columns and two planes hold 2 * 3 * 2 = 12 floats.
            TMatrix t = Matrix.AllocateTMatrix(2, 3, 2);
            float[] data = new float[12];
            for (int k = 0; k < data.Length; k++) data[k] = k;
            Marshal.Copy(data, 0, t.aData, data.Length);

            IMatrix m = Matrix.ConvertTMatrixToIMatrix(t);

            Assert.Equal(2, m.GetSize(0));
            Assert.Equal(3, m.GetSize(1));
            Assert.Equal(2, m.GetSize(2));
            // element (i, j, l) sits at (i * NumColumns + j) * NumPlanes + l
            Assert.Equal(11.0, System.Convert.ToDouble(m.GetElement(1, 2, 1)));
            // (0, 1, 1) sits at (0 * 3 + 1) * 2 + 1 = 3, so planes are the fastest index.
            Assert.Equal(3.0, System.Convert.ToDouble(m.GetElement(0, 1, 1)));
        }
    }
}
