/*
 * Checks the Matrix type through its public calls. The tests cover how an unmanaged TMatrix buffer
 * is read into an IMatrix, and how two read-only matrices share one binary file. They also cover
 * automatic keep-out past a recorded row range, cloning one layer seen through MatrixTransWrapper,
 * 1-based range checks and a DateTime cell. The shared-file test changes static Xutility settings
 * and puts them back in a finally block.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using ELROTIA.Interfaces;
using Xunit;

namespace ELROTIA.Tests
{
    public class MatrixTests
    {
        [Fact]
        public void TMatrixToMatrixReadsRowMajorWithPlaneFastest()
        {
            // A 2 x 3 x 2 buffer holds 12 floats.
            TMatrix t = Matrix.AllocateTMatrix(2, 3, 2);
            float[] data = new float[12];
            // Each value equals its flat index, so a read value shows which offset it came from.
            for (int k = 0; k < data.Length; k++) data[k] = k;
            Marshal.Copy(data, 0, t.aData, data.Length);

            IMatrix m = Matrix.ConvertTMatrixToIMatrix(t);

            Assert.Equal(2, m.GetSize(0));
            Assert.Equal(3, m.GetSize(1));
            Assert.Equal(2, m.GetSize(2));
            // element (i, j, l) sits at (i * NumColumns + j) * NumPlanes + l
            Assert.Equal(11.0, System.Convert.ToDouble(m.GetElement(1, 2, 1)));
            // (0 * 3 + 1) * 2 + 1 = 3, and for the element above, (1 * 3 + 2) * 2 + 1 = 11.
            Assert.Equal(3.0, System.Convert.ToDouble(m.GetElement(0, 1, 1)));
        }

        [Fact]
        public void FinalizingOneMatrixOfAResultLeavesTheSharedDataFileToTheOthers()
        {
            string folder = Path.Combine(Path.GetTempPath(), "elrotia-tests", "shared-bin");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "result.bin");
            // Four 4-byte floats: offset 0 holds 1 and 2, offset 8 holds 3 and 4.
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
                foreach (float f in new float[] { 1, 2, 3, 4 }) w.Write(f);
            // The static settings are saved so the finally block can restore them for other tests.
            Xutility.FileType savedType = Xutility.ProjectType;
            string savedFolder = Xutility.DecompressFolder;
            Xutility.ProjectType = Xutility.FileType.BIN;
            Xutility.DecompressFolder = folder;
            try
            {
                // Two read-only 1x2 matrices of one result, packed one after the other in result.bin.
                Result result = new Result();
                Matrix first = LoadBinMatrix(result, "A", 0);
                Matrix second = LoadBinMatrix(result, "B", 8);

                // The collector finalizes the first one while the second is still shown.
                typeof(Matrix).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(first, null);
                // Keeps the real collector from finalizing the same object a second time.
                GC.SuppressFinalize(first);

                // The second matrix still reads its own pair from offset 8, and the file is still
                // on disk.
                Assert.Equal(3.0, Convert.ToDouble(second.GetElement(0, 0)));
                Assert.Equal(4.0, Convert.ToDouble(second.GetElement(0, 1)));
                Assert.True(File.Exists(file));
            }
            finally
            {
                Xutility.ProjectType = savedType;
                Xutility.DecompressFolder = savedFolder;
            }
        }

        private static Matrix LoadBinMatrix(Result result, string name, int offset)
        {
            // Builds the XML a result file would hold for one read-only 1 x 2 Double matrix stored
            // at the given byte offset.
            string xml = string.Format("<matrix name=\"{0}\" datatype=\"Double\" size=\"1X2\" editable=\"False\"><data path=\"result.bin\" offset=\"{1}\" /></matrix>", name, offset);
            return new Matrix(new XmlTextReader(new StringReader(xml)), result, null);
        }

        [Fact]
        public void AutomaticKeepOutPastTheRecordedSelectionDoesNotThrow()
        {
            // Seven rows, the last all missing, but the recorded selection names only five rows.
            Matrix parent = new Matrix("parent", DataType.Double, 10, 2);
            // Rows 0 to 5 hold i + j; row 6 is all NaN.
            Matrix m = new Matrix("child", DataType.Double, 7, 2);
            for (int i = 0; i < 7; i++)
                for (int j = 0; j < 2; j++)
                    m.SetElement(i < 6 ? (float)(i + j) : float.NaN, i, j);
            m.SetMetadata("rowrange", "1-5");
            m.SetParentMatrix(parent);

            m.SetAutomaticKeepOut(0, KeepOutType.AllMissing);

            // The all-missing row, index 6, is reported 1-based as "7", and the parent gets no
            // keep-out.
            Assert.Equal("7", m.GetKeepOut(0));
            Assert.Equal(string.Empty, parent.GetKeepOut(0));
        }

        [Fact]
        public void CloneOfOneLayerCopiesTheLayerAsShown()
        {
            // Each cell holds 100 * l + 10 * i + j, so (1, 2, 1) holds 112.
            Matrix cube = new Matrix("cube", DataType.Double, 2, 3, 2);
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 3; j++)
                    for (int l = 0; l < 2; l++)
                        cube.SetElement((float)(100 * l + 10 * i + j), i, j, l);
            IMatrix layer = new MatrixTransWrapper(cube, null, null, 1L);

            IMatrix copy = layer.Clone();

            Assert.Equal(2, copy.GetSize(0));
            Assert.Equal(3, copy.GetSize(1));
            // The copy has the layer's shape and its value at (1, 2).
            Assert.Equal(Convert.ToDouble(layer.GetElement(1, 2)), Convert.ToDouble(copy.GetElement(1, 2)));

            // A write through the wrapper lands in plane 1 of the cube, so the wrapper is a view
            // and not a copy.
            layer.SetElement(7f, 0, 1);
            Assert.Equal(7.0, Convert.ToDouble(cube.GetElement(0, 1, 1)));
        }

        [Fact]
        public void RangePastTheLastColumnOrRowIsNotValid()
        {
            // 2 rows and 3 columns; ranges are 1-based, so column 4 and row 3 lie past the end.
            Matrix m = new Matrix("m", DataType.Double, 2, 3);

            Assert.True(m.IsValidColumnRange("1-3"));
            Assert.False(m.IsValidColumnRange("1-4"));
            Assert.False(m.IsValidRowRange("3"));
        }

        [Fact]
        public void DateTimeCellReadsBackTheStoredTime()
        {
            Matrix m = new Matrix("dates", DataType.DateTime, 1, 1);
            DateTime when = new DateTime(2024, 5, 17, 13, 45, 30);

            m.SetElement(when, 0, 0);

            // The full date and time, down to the second, must come back unchanged.
            Assert.Equal(when, m.GetElement(0, 0));
        }
    }
}
