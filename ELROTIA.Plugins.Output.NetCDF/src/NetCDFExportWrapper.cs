using System;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Writes a matrix with its sample and variable names and the global attributes to a NetCDF
    /// file through the writing side of the native NetCDFUDI.dll (the library the NetCDF import uses).
    /// </summary>
    internal class NetCDFExportWrapper
    {
        [DllImport("NetCDFUDI.dll", CharSet = CharSet.Ansi)]
        static extern int exportmatrix(string fileName, string matName, int nRows, int nCols, double[] values,
            string[] rowNames, string[] colNames, int nAtts, string[] attNames, string[] attValues);

        [DllImport("NetCDFUDI.dll", CharSet = CharSet.Ansi)]
        static extern int getexporterror(ref IntPtr error);

        /// <summary>
        /// Missing cells, and cells that are not numbers (text, dates), are written as missing
        /// values; a category cell as its numeric value. Names come from the first header row of
        /// each dimension; a matrix without one writes no name list for it. Returns null when the
        /// file is written, otherwise the reason it is not.
        /// </summary>
        public static string Export(string fileName, IMatrix matrix, string[] attNames, string[] attValues)
        {
            int rows = (int)matrix.GetSize(0), cols = (int)matrix.GetSize(1);
            double[] values = new double[rows * cols];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    double v = double.NaN;
                    object element = matrix.IsNAN(r, c) ? null : matrix.GetElement(r, c);
                    if (element is Category)
                        v = ((Category)element).Value;
                    else if (element != null && !(element is string) && !(element is DateTime))
                        v = Convert.ToDouble(element);
                    values[r * cols + c] = v;
                }
            int status = exportmatrix(fileName, matrix.GetName(), rows, cols, values,
                Names(matrix, 0, rows), Names(matrix, 1, cols), attNames.Length, attNames, attValues);
            if (status == 0)
                return null;
            IntPtr error = IntPtr.Zero;
            getexporterror(ref error);
            return Marshal.PtrToStringAnsi(error);
        }

        private static string[] Names(IMatrix matrix, int dim, int count)
        {
            if (matrix.GetHeaderCount(dim) == 0)
                return null;
            string[] names = new string[count];
            for (int i = 0; i < count; i++)
                names[i] = matrix.GetHeader(dim, 0, i) == null ? string.Empty : matrix.GetHeader(dim, 0, i).ToString();
            return names;
        }
    }
}
