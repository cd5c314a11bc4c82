/*
 * Moves matrix data between managed IMatrix objects and TMatrix records, which hold row, column
 * and plane counts plus an unmanaged float buffer in aData. It also copies and generates headers,
 * transposes, multiplies, backs a matrix with a temporary file, and rewrites a matrix XML
 * fragment. ConvertIMatrixToTMatrix either copies the raw data into a fresh buffer or borrows the
 * source pointer and marks it with id 1000. The ConvertTMatrixToIMatrix variants read that buffer
 * back in row-major order with planes innermost, then free it unless id is 1000 or 2000. Each
 * unmanaged allocation here registers GC memory pressure of size × sizeof(float) bytes, and each
 * free removes the same amount.
 */
namespace ELROTIA.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml;

    public partial class Matrix : IMatrix
    {
        /// <summary>
        /// Copies size floats (not bytes) between two unmanaged buffers; the byte count is derived
        /// from the element size.
        /// </summary>
        public static unsafe void CopyUMemory(IntPtr source, IntPtr destination, int size)
        {
            // If either pointer is IntPtr.Zero nothing is copied and no error is reported, so the
            // destination keeps whatever it held.
            if (source != IntPtr.Zero && destination != IntPtr.Zero)
            {
                // CopyMemory takes the destination first; for example, size 6 becomes 6 × 4 = 24
                // bytes.
                CopyMemory(destination, source, (uint)(size * Marshal.SizeOf(typeof(float))));
            }
        }

        /// <param name="mat">class that implements IMatrix interface</param>
        public static void PrintMatrix(IMatrix mat)
        {
        }

        /// <summary>
        /// allocates matrix of TMatrix strucure
        /// </summary>
        /// <param name="numRows">number of rows</param>
        /// <param name="numCols">number of columns</param>
        /// <returns>TMatrix</returns>
        public static TMatrix AllocateTMatrix(long numRows, long numCols)
        {
            TMatrix mat = new TMatrix();
            if (numRows == 0 || numCols == 0)
            {
                mat.id = -1;
            }

            mat.NumRows = (int)numRows;

            mat.NumColumns = (int)numCols;

            // A two-argument allocation is always a single-plane matrix, so NumRows × NumColumns
            // floats fill the buffer.
            mat.NumPlanes = 1;

            // An id other than 1000 or 2000 makes the TMatrix converters free aData after reading
            // it, so this buffer is owned by whoever converts it back.
            mat.id = 1;

            // Element count, not byte count; for example, 3 rows × 4 columns gives 12 floats,
            // which is 48 bytes below.
            int size = mat.NumRows * mat.NumColumns;

            if (size > 0)
            {
                // Pressure is registered only for a positive size, and the converters remove
                // exactly size × sizeof(float) when they free, keeping the two balanced.
                GC.AddMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
            }
            mat.aData = Marshal.AllocHGlobal(size * Marshal.SizeOf(typeof(float)));

            return mat;
        }

        /// <summary>
        /// allocates matrix of TMatrix strucure
        /// </summary>
        /// <param name="numRows">number of rows</param>
        /// <param name="numCols">number of columns</param>
        /// <param name="numPlanes">number of plane</param>
        /// <returns>TMatrix</returns>
        public static TMatrix AllocateTMatrix(long numRows, long numCols, long numPlanes)
        {
            TMatrix mat = new TMatrix();
            if (numRows == 0 || numCols == 0 || numPlanes == 0)
            {
                mat.id = -1;
            }

            mat.NumRows = (int)numRows;

            mat.NumColumns = (int)numCols;

            mat.NumPlanes = (int)numPlanes;

            // For example, 4 × 5 × 2 gives 40 floats, so 160 bytes are allocated and reported to
            // the GC.
            int size = mat.NumRows * mat.NumColumns * mat.NumPlanes;

            if (size > 0)
            {
                GC.AddMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
            }
            mat.aData = Marshal.AllocHGlobal(size * Marshal.SizeOf(typeof(float)));

            return mat;
        }

        /// <summary>
        /// With alloc true the result owns a private copy (id 0) that the TMatrix converters will
        /// free; with alloc false it shares the IMatrix raw pointer and is tagged id 1000 so those
        /// converters leave it alone.
        /// </summary>
        public static TMatrix ConvertIMatrixToTMatrix(IMatrix matrix, bool alloc)
        {
            TMatrix mat = new TMatrix();
            // A null matrix yields an empty record with id 0 and zero dimensions, so later
            // converters see size 0 and skip reading and freeing.
            if (matrix == null)
            {
                mat.id = 0;
                return mat;
            }
            mat.NumRows = (int)(matrix.GetSize(0));
            mat.NumColumns = (int)(matrix.GetSize(1));
            // Only an exactly three-dimensional source gets a plane count; anything else is
            // treated as one plane.
            if (matrix.GetDimensionCount() == 3) { mat.NumPlanes = (int)(matrix.GetSize(2)); }
            else { mat.NumPlanes = 1; }
            int size = mat.NumRows * mat.NumColumns * mat.NumPlanes;

            // The source matrix's FileNode flag is cleared before its raw data pointer is read.
            matrix.FileNode = false;

            if (alloc == true)
            {
                if (size > 0)
                {
                    GC.AddMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
                }
                // The copy assumes GetRawDataArray returns size contiguous floats in the same row,
                // column, plane order the converters read back.
                mat.aData = Marshal.AllocHGlobal(size * Marshal.SizeOf(typeof(float)));
                mat.id = 0;
                Matrix.CopyUMemory(matrix.GetRawDataArray(),mat.aData,size);
            }
            else
            {
                // No copy is made, so the record is valid only as long as the source matrix keeps
                // that buffer alive.
                mat.aData = matrix.GetRawDataArray();
                mat.id = 1000;
            }

            return mat;
        }
        /// <summary>
        /// converts IMatrix to TMatrix
        /// </summary>
        /// <param name="matrix">IMatrix structure</param>
        /// <returns>TMatrix</returns>
        public static TMatrix ConvertIMatrixToTMatrix(IMatrix matrix)
        {
            // Behaves like the alloc-true overload: it always allocates and copies, and the result
            // is owned (id 0).
            TMatrix mat = new TMatrix();
            if (matrix == null)
            {
                mat.id = 0;
                return mat;
            }
            mat.NumRows = (int)(matrix.GetSize(0));
            mat.NumColumns = (int)(matrix.GetSize(1));
            if (matrix.GetDimensionCount() == 3) { mat.NumPlanes = (int)(matrix.GetSize(2)); }
            else { mat.NumPlanes = 1; }
            int size = mat.NumRows * mat.NumColumns * mat.NumPlanes;
            
            matrix.FileNode = false;

            if (size > 0)
            {
                GC.AddMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
            }
            mat.aData = Marshal.AllocHGlobal(size * Marshal.SizeOf(typeof(float)));
            mat.id = 0;
            Matrix.CopyUMemory(matrix.GetRawDataArray(), mat.aData, size);
            return mat;
        }
        /// <summary>
        /// converts TMatrix to IMatrix
        /// </summary>
        /// <param name="pMatrix">TMatrix structure</param>
        /// <param name="force3D">forced creation of 3D matrix</param>
        /// <returns>IMatrix</returns>
        public static unsafe IMatrix ConvertTMatrixToIMatrix(TMatrix pMatrix, bool force3D)
        {
            // force3D produces a three-index matrix even when NumPlanes is 1, so callers get
            // consistent [i, j, l] addressing.
            Matrix matrix = null;

            if (force3D == true)
            {
                matrix = new Matrix("newMatrix", DataType.Double, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else if (pMatrix.NumPlanes > 1)
            {
                matrix = new Matrix("newMatrix", DataType.Double, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else
            {
                matrix = new Matrix("newMatrix", DataType.Double, pMatrix.NumRows, pMatrix.NumColumns);
            }
            // One header row is reserved per dimension; the third dimension gets one only when the
            // matrix was built with three dimensions.
            matrix.SetHeaderCount(0, 1);
            matrix.SetHeaderCount(1, 1);

            if ((pMatrix.NumPlanes > 1) || (force3D == true))
            {
                matrix.SetHeaderCount(2, 1);
            }
            // k walks the flat buffer; index (i, j, l) maps to k = (i × NumColumns + j) ×
            // NumPlanes + l, so in a 2×3×2 buffer element (1, 2, 1) is at k = 11.
            long k = 0;
            int size = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            // An empty record is neither read nor freed, which also covers the id-0 record
            // returned for a null IMatrix.
            if (size != 0)
            {
                // The buffer is read as 32-bit floats even though the target matrix is created
                // with DataType.Double; each value is passed to SetElement one at a time.
                float* p = (float*)pMatrix.aData.ToPointer();
                for (int i = 0; i < pMatrix.NumRows; i++)
                {
                    for (int j = 0; j < pMatrix.NumColumns; j++)
                    {
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            if ((pMatrix.NumPlanes > 1) || (force3D == true))
                            {
                                matrix.SetElement(p[k], new long[] { i, j, l });
                            }
                            else
                            {
                                matrix.SetElement(p[k], new long[] { i, j });
                            }
                            k++;
                        }
                    }
                }
                // Buffers tagged 1000 or 2000 are borrowed and left intact; any other buffer is
                // released here, so the record must not be used again afterwards.
                if(pMatrix.id != 1000 && pMatrix.id!= 2000)
                {
                    Marshal.FreeHGlobal(pMatrix.aData);
                    pMatrix.aData = IntPtr.Zero;
                    if (size > 0)
                    {
                        // Removes the same byte count that was added at allocation, assuming the
                        // dimensions were not changed in between.
                        GC.RemoveMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
                    }
                }
            }

            return matrix;
        }
        /// <summary>
        /// converts TMatrix to IMatrix
        /// </summary>
        /// <param name="pMatrix">TMatrix structure</param>
        /// <returns>IMatrix</returns>
        public static unsafe IMatrix ConvertTMatrixToIMatrix(TMatrix pMatrix)
        {
            // Same as the force3D overload with force3D false: the matrix is three-dimensional
            // only when NumPlanes exceeds 1.
            Matrix matrix = null;

            if (pMatrix.NumPlanes > 1)
            {
                matrix = new Matrix("newMatrix", DataType.Double, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else
            {
                matrix = new Matrix("newMatrix", DataType.Double, pMatrix.NumRows, pMatrix.NumColumns);
            }
            matrix.SetHeaderCount(0, 1);
            matrix.SetHeaderCount(1, 1);

            if (pMatrix.NumPlanes > 1)
            {
                matrix.SetHeaderCount(2, 1);
            }
            long k = 0;
            int size = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            if (size != 0)
            {
                float* p = (float*)pMatrix.aData.ToPointer();
                for (int i = 0; i < pMatrix.NumRows; i++)
                {
                    for (int j = 0; j < pMatrix.NumColumns; j++)
                    {
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            if (pMatrix.NumPlanes > 1)
                            {
                                matrix.SetElement(p[k], new long[] { i, j, l });
                            }
                            else
                            {
                                matrix.SetElement(p[k], new long[] { i, j });
                            }
                            k++;
                        }
                    }
                }
                if (pMatrix.id != 1000 && pMatrix.id != 2000)
                {
                    Marshal.FreeHGlobal(pMatrix.aData);
                    pMatrix.aData = IntPtr.Zero;
                    if (size > 0)
                    {
                        GC.RemoveMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
                    }
                }
            }

            return matrix;
        }

        public static IMatrix ConvertTMatrixToIMatrix1(TMatrix pMatrix, bool filemode)
        {
            // Instead of setting elements one by one, this variant moves the whole buffer at once,
            // either into the matrix's own memory or, with filemode, into its backing file.
            Matrix matrix = null;

            if (pMatrix.NumPlanes > 1)
            {
                // filemode is passed to the constructor so that the matrix is created for
                // file-backed storage rather than in-memory storage.
                matrix = new Matrix("newMatrix", DataType.Double, filemode, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else
            {
                matrix = new Matrix("newMatrix", DataType.Double, filemode, pMatrix.NumRows, pMatrix.NumColumns);
            }
            matrix.SetHeaderCount(0, 1);
            matrix.SetHeaderCount(1, 1);

            if (pMatrix.NumPlanes > 1)
            {
                matrix.SetHeaderCount(2, 1);
            }


            int size = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            if (size != 0)
            {
                if (filemode == true)
                {
                    // WriteToFile streams the floats to the temp file and then releases the
                    // matrix's in-memory buffer.
                    matrix.WriteToFile(pMatrix.aData, size);
                }
                else
                {
                    // A raw block copy into matrixData; it relies on both sides using the same
                    // flat row, column, plane layout.
                    Matrix.CopyUMemory(pMatrix.aData, matrix.matrixData, size);
                }

                // Ownership rule as elsewhere: only buffers not tagged 1000 or 2000 are freed
                // after the copy.
                if (pMatrix.id != 1000 && pMatrix.id != 2000)
                {
                    Marshal.FreeHGlobal(pMatrix.aData);
                    pMatrix.aData = IntPtr.Zero;
                    if (size > 0)
                    {
                        GC.RemoveMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
                    }
                }
            }

            return matrix;
        }

        public static IMatrix ConvertTMatrixToIMatrix1(TMatrix pMatrix, bool force3D, bool filemode)
        {
            Matrix matrix = null;

            if (force3D == true)
            {
                // force3D overrides the plane check, as in the element-wise converter.
                matrix = new Matrix("newMatrix", DataType.Double, filemode, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else if (pMatrix.NumPlanes > 1)
            {
                matrix = new Matrix("newMatrix", DataType.Double, filemode, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else
            {
                matrix = new Matrix("newMatrix", DataType.Double, filemode, pMatrix.NumRows, pMatrix.NumColumns);
            }
            matrix.SetHeaderCount(0, 1);
            matrix.SetHeaderCount(1, 1);

            if ((pMatrix.NumPlanes > 1) || (force3D == true))
            {
                matrix.SetHeaderCount(2, 1);
            }


            int size = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            if (size != 0)
            {
                if (filemode == true)
                {
                    matrix.WriteToFile(pMatrix.aData, size);
                }
                else
                {
                    Matrix.CopyUMemory(pMatrix.aData, matrix.matrixData, size);
                }

                if (pMatrix.id != 1000 && pMatrix.id != 2000)
                {
                    Marshal.FreeHGlobal(pMatrix.aData);
                    pMatrix.aData = IntPtr.Zero;
                    if (size > 0)
                    {
                        GC.RemoveMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
                    }
                }
            }

            return matrix;
        }

        /// <summary>
        /// converts TMatrix to IMatrix and pads blank columns to the end
        /// </summary>
        /// <param name="pMatrix">TMatrix structure</param>
        /// <param name="blankcols">number of columns to pad</param>
        /// <returns>IMatrix</returns>
        public static unsafe IMatrix ConvertTMatrixToIMatrix(TMatrix pMatrix, int blankcols)
        {
            // Padding applies only to single-plane data; multi-plane records return null and their
            // buffer is not freed.
            if (pMatrix.NumPlanes > 1)
            {
                return null;
            }

            // The output has blankcols extra columns on the right; only the first NumColumns are
            // filled here. For example, 2×3 data with blankcols 2 yields a 2×5 matrix.
            Matrix matrix = new Matrix("newMatrix", DataType.Double, pMatrix.NumRows, pMatrix.NumColumns + blankcols);

            // Unlike the other converters, no header rows are reserved.
            matrix.SetHeaderCount(0, 0);
            matrix.SetHeaderCount(1, 0);

            long k = 0;
            int size = pMatrix.NumRows * pMatrix.NumColumns;
            // Nothing is read when rows or columns are zero, because both loops then run zero
            // times.
            float* p = (float*)pMatrix.aData.ToPointer();
            for (int i = 0; i < pMatrix.NumRows; i++)
            {
                for (int j = 0; j < pMatrix.NumColumns; j++)
                {
                    matrix.SetElement(p[k], new long[] { i, j });
                    k++;
                }
            }
            // The buffer is freed under the same ownership rule even when it held no elements;
            // pressure is removed only for a positive size.
            if (pMatrix.id != 1000 && pMatrix.id != 2000)
            {
                Marshal.FreeHGlobal(pMatrix.aData);
                pMatrix.aData = IntPtr.Zero;
                if (size > 0)
                {
                    GC.RemoveMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
                }
            }

            return matrix;

        }

        /// <summary>
        /// transposes matrix
        /// </summary>
        /// <param name="matrix">input IMatrix</param>
        /// <returns>output IMatrix</returns>
        public static IMatrix Transpose(IMatrix matrix)
        {
            // Returns null unless the input is a non-null, two-dimensional, double matrix.
            IMatrix x = null;

            if (matrix != null && matrix.GetDimensionCount() == 2 && IsDouble(matrix) == true)
            {
                // Dimensions are swapped, so an m×n input produces an n×m result with the same
                // name and data type.
                x = new Matrix(matrix.GetName(), matrix.GetDataType(), matrix.GetSize(1), matrix.GetSize(0));
                // Header counts cross over: the source's column header count becomes the result's
                // row header count, and the reverse.
                x.SetHeaderCount(0, matrix.GetHeaderCount(1));
                x.SetHeaderCount(1, matrix.GetHeaderCount(0));

                long x_ncols = x.GetSize(1);

                // Every column of the result is typed Double, whatever the per-column types of the
                // source were.
                for (int i = 0; i < x_ncols; i++)
                {
                    x.SetColumnDataType(i, DataType.Double);
                }

                // Header counts were already set above; the copy helpers below reset them only if
                // the counts differ.
                CopyRowtoColHeaders(matrix, x);

                CopyColtoRowHeaders(matrix, x);

                long nrows = matrix.GetSize(0);
                long ncols = matrix.GetSize(1);

                for (int i = 0; i < nrows; i++)
                {
                    for (int j = 0; j < ncols; j++)
                    {
                        // Element (i, j) of the source becomes (j, i) in the result.
                        x.SetElement(matrix.GetElement(new long[2] { i, j }), new long[2] { j, i });
                    }
                }
                List<MatrixRowRange> rowRanges = matrix.GetRowRanges();

                // Row ranges become column ranges and column ranges become row ranges, keeping
                // their Range but renaming them to "Columnrange" and "Rowrange".
                foreach (MatrixRowRange range in rowRanges)
                {
                    MatrixColumnRange col = new MatrixColumnRange();
                    col.Range = range.Range;
                    col.Name = "Columnrange";
                    x.AddRange(col);
                }
                {
                    List<MatrixColumnRange> ranges = matrix.GetColumnRanges();

                    foreach (MatrixColumnRange range in ranges)
                    {
                        MatrixRowRange rw = new MatrixRowRange();
                        rw.Range = range.Range;
                        rw.Name = "Rowrange";
                        x.AddRange(rw);
                    }
                    // The keep-out of dimension 0 is attached to dimension 1 and the reverse,
                    // matching the swapped axes.
                    x.AddKeepOut(matrix.GetKeepOut(0), 1, false);
                    x.AddKeepOut(matrix.GetKeepOut(1), 0, false);
                }
            }

            return x;
        }


        /// <summary>
        /// copies row headers from src matrix to dest matrix
        /// </summary>
        /// <param name="src">input matrix</param>
        /// <param name="dest">output matrix</param>
        public static void CopyRowHeaders(IMatrix src, IMatrix dest)
        {
            // dest ends with the same number of row header rows as src, and each non-null src
            // header is copied into it.
            int src_hcnt = src.GetHeaderCount(0);
            int dest_hcnt = dest.GetHeaderCount(0);

            //ensure number of row-headers for src matrix
            if (src_hcnt != dest_hcnt)
            {
                dest.SetHeaderCount(0, src_hcnt);
            }

            for (int i = 0; i < src_hcnt; i++)
            {
                object[] src_header = src.GetHeaders(0, i);
                if (src_header != null)
                {
                    // A clone is stored, so later changes to dest's header array do not reach the
                    // src array.
                    object[] copyHeader = src_header.Clone() as object[];
                    // Headers longer than dest's row count are truncated; for example, 10 headers
                    // onto 8 rows keep the first 8. Shorter headers are not padded.
                    if (dest.GetSize(0) < src_header.Length)
                    {
                        Array.Resize(ref copyHeader, (int)dest.GetSize(0));
                    }
                    dest.SetHeaders(0, i, copyHeader);
                }
            }

            // A non-empty "rowrange" metadata value from src is stored on dest under the key
            // "sg-rowrange".
            string RowRange = src.GetMetadata("rowrange");

            if (RowRange != null && RowRange != string.Empty)
            {
                dest.SetMetadata("sg-rowrange", RowRange);
            }
        }

        /// <summary>
        /// copies col headers from src matrix to dest matrix
        /// </summary>
        /// <param name="src">input matrix</param>
        /// <param name="dest">output matrix</param>
        public static void CopyColumnHeaders(IMatrix src, IMatrix dest)
        {
            // Column counterpart of CopyRowHeaders, but it does not carry over any metadata.
            int src_hcnt = src.GetHeaderCount(1);
            int dest_hcnt = dest.GetHeaderCount(1);

            //ensure number of row-headers for src matrix
            if (src_hcnt != dest_hcnt)
            {
                dest.SetHeaderCount(1, src_hcnt);
            }

            for (int i = 0; i < src_hcnt; i++)
            {
                object[] src_header = src.GetHeaders(1, i);
                if (src_header != null)
                {
                    // Clone and truncate to dest's column count, exactly as in the row version.
                    object[] copyHeader = src_header.Clone() as object[];
                    if (dest.GetSize(1) < src_header.Length)
                    {
                        Array.Resize(ref copyHeader, (int)dest.GetSize(1));
                    }
                    dest.SetHeaders(1, i, copyHeader);
                }
            }
        }

        /// <summary>
        /// copies row headers from src to dest
        /// </summary>
        /// <param name="src">input matrix</param>
        /// <param name="dest">output matrix</param>
        public static void CopyColtoRowHeaders(IMatrix src, IMatrix dest)
        {
            // Takes src column headers as dest row headers; used by Transpose, where dest's row
            // count equals src's column count.
            int


                src_hcnt = src.GetHeaderCount(1);
            int dest_hcnt = dest.GetHeaderCount(0);

            //ensure number of row-headers for src matrix
            if (src_hcnt != dest_hcnt)
            {
                dest.SetHeaderCount(0, src_hcnt);
            }

            for (int i = 0; i < src_hcnt; i++)
            {
                // No clone, null check or resize is done here; each header array is passed to
                // SetHeaders as returned.
                dest.SetHeaders(0, i, src.GetHeaders(1, i));
            }
        }

        /// <summary>
        /// copies rows headers from src to dest as col headers
        /// </summary>
        /// <param name="src">input matrix</param>
        /// <param name="dest">output matrix</param>
        public static void CopyRowtoColHeaders(IMatrix src, IMatrix dest)
        {
            // Mirror of CopyColtoRowHeaders: src row headers become dest column headers, again
            // without cloning or resizing.
            int src_hcnt = src.GetHeaderCount(0);
            int dest_hcnt = dest.GetHeaderCount(1);

            //ensure number of row-headers for src matrix
            if (src_hcnt != dest_hcnt)
            {
                dest.SetHeaderCount(1, src_hcnt);
            }

            for (int i = 0; i < src_hcnt; i++)
            {
                dest.SetHeaders(1, i, src.GetHeaders(0, i));
            }

        }

        public static void AddColHeaders(IMatrix X, bool zerobased)
        {
            // Uses the default "PC-" prefix.
            AddColHeaders(X, zerobased, "PC-");

        }

        public static void AddRowHeaders(IMatrix X, bool zerobased)
        {
            AddRowHeaders(X, zerobased, "PC-");

        }

        public static void AddColHeaders(IMatrix X, bool zerobased, string prefixString)
        {
            // One generated label per column, written as the first column header row (index 0).
            long nPCAs = X.GetSize(1);

            string[] colHeadersX = new string[nPCAs];
            for (long i = 0; i < nPCAs; i++)
            {
                if (zerobased == true)
                {
                    // For example, prefix "PC-" with zerobased false on 3 columns gives "PC-1",
                    // "PC-2", "PC-3"; with zerobased true it gives "PC-0" to "PC-2".
                    colHeadersX[i] = prefixString + Convert.ToString(i);
                }
                else
                {
                    colHeadersX[i] = prefixString + Convert.ToString(i + 1);
                }
            }
            X.SetHeaders(1, 0, colHeadersX);
        }

        public static void AddRowHeaders(IMatrix X, bool zerobased, string prefixString)
        {
            // Row counterpart: one label per row, written as the first row header row.
            long nSamples = X.GetSize(0);

            string[] rowHeadersX = new string[nSamples];
            for (long i = 0; i < nSamples; i++)
            {
                if (zerobased == true)
                {
                    rowHeadersX[i] = prefixString + Convert.ToString(i);
                }
                else
                {
                    rowHeadersX[i] = prefixString + Convert.ToString(i + 1);
                }
            }
            X.SetHeaders(0, 0, rowHeadersX);
        }

        public static void AddPCBetaColHeaders(IMatrix X, IMatrix Y, int maxpcs)
        {
            // One label for each pair of component and Y column; for example, maxpcs 2 with Y
            // columns "a" and "b" gives "PC-1: a", "PC-1: b", "PC-2: a", "PC-2: b".
            long noVar = maxpcs * Y.GetSize(1);
            string[] colHeadersX = new string[noVar];
            object[] currHeaders = Y.GetHeaders(1, 0);
            long index = 0;
            string header = "";
            for (long j = 0; j < maxpcs; j++)
            {
                for (long i = 0; i < Y.GetSize(1); i++)
                {
                    try
                    {
                        // Exceptions from the lookup or cast are ignored; if Y's header array is
                        // null every lookup throws, header stays empty, and every label falls back
                        // to the "Y-n" form.
                        header = (string)currHeaders[i];
                    }
                    catch (Exception) { }
                    if (header != null && header.Length > 0)
                    {
                        colHeadersX[index] = "PC-" + Convert.ToString(j + 1) + ": " + header;
                    }
                    else
                    {
                        // The fallback numbers Y columns from 1, for example "PC-2: Y-3" for the
                        // third column of the second component.
                        colHeadersX[index] = "PC-" + Convert.ToString(j + 1) + ": Y-" + Convert.ToString(i + 1);
                    }
                    index++;
                }
            }
            X.SetHeaders(1, 0, colHeadersX);
        }

        public static IMatrix Multiply(IMatrix A, IMatrix B)
        {
            // Inner dimensions must agree; otherwise null is returned and no product is built.
            if (A.GetSize(1) != B.GetSize(0))
            {
                return null;
            }

            // An A rows × B columns result; for example, a 2×3 times a 3×4 gives a 2×4 product
            // named "Product".
            IMatrix product = new Matrix("Product", DataType.Double, A.GetSize(0), B.GetSize(1));
            long rows = A.GetSize(0);
            long cols = A.GetSize(1);
            long ncols = B.GetSize(1);

            for (long rowIndex = 0; rowIndex < rows; rowIndex++)
            {
                for (long colIndex = 0; colIndex < ncols; colIndex++)
                {
                    // Each entry sums cols products, and accumulation is done in float even though
                    // elements are read as double.
                    float temp = 0;
                    for (long i = 0; i < cols; i++)
                    {
                        temp = temp + (float)Convert.ToDouble(A.GetElement(new long[2] { rowIndex, i }))
                            * (float)Convert.ToDouble(B.GetElement(new long[2] { i, colIndex }));
                    }
                    product.SetElement(temp, new long[2] { rowIndex, colIndex });
                }
            }
            return product;
        }

        /// <summary>
        /// Writes size floats from pData into this matrix's temporary file starting at
        /// matfileinfo.pos, then releases the in-memory matrixData buffer.
        /// </summary>
        public unsafe void WriteToFile(System.IntPtr pData, int size)
        {
            if (pData != IntPtr.Zero)
            {
                // The file is created only on first use; later calls reuse the same stream, writer
                // and reader.
                if (matfileinfo == null)
                {
                    matfileinfo = new TFileInfo();
     
                    // A unique name in the utility temp folder, with its extension changed to
                    // .tmp.
                    matfileinfo.name = System.IO.Path.ChangeExtension(Path.Combine(Xutility.TempfolderPath,
                       Xutility.GetUniqueFileName(Xutility.TempfolderPath)), ".tmp");

                    FileStream fs = new FileStream(matfileinfo.name,
                       FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

                    // The writer and the reader share one FileStream opened for read and write, so
                    // they also share its position.
                    binfilew = new BinaryWriter(fs);
                    binfiler = new BinaryReader(fs);

                    matfileinfo.binr = binfiler;

                    matfileinfo.binw = binfilew;

                    matfileinfo.pos = 0;

                }

                // The write position is taken from matfileinfo.pos and is not advanced in this
                // method, so each call starts writing at the same offset.
                binfilew.Seek((int)matfileinfo.pos, SeekOrigin.Begin);
                float* p = (float*)pData.ToPointer();
                for (long i = 0; i < size; i++)
                {
                    WriteFLOAT(p[i]);
                }
                // Flushing makes the written data visible to the reader on the shared stream
                // before it is used.
                binfilew.Flush();
                // Once the data is in the file, the in-memory buffer is freed and its GC pressure
                // removed, based on the size just written.
                if (matrixData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(matrixData);
                    matrixData = IntPtr.Zero;
                    if (size > 0)
                    {
                        GC.RemoveMemoryPressure((long)size * (long)Marshal.SizeOf(typeof(float)));
                    }
                }
            }
        }

        public IntPtr ReadFromFile()
        {

            return IntPtr.Zero;
            
        }

        /// <summary>
        /// Re-emits the matrix XML stored under the decompress folder with this matrix's current
        /// name and metadata, returning the result in xmlString.
        /// </summary>
        public ErrorType SaveModifiedName(string path, ref long index, out string xmlString)
        {
            xmlString=string.Empty;

            XmlTextReader reader = new XmlTextReader(Path.Combine(Xutility.DecompressFolder, path));
            // A null resolver stops the reader from fetching external resources such as DTDs.
            reader.XmlResolver = null;

            try
            {
                reader.MoveToContent();

                // Only a root element named "matrix" is rewritten; any other root returns Success
                // with xmlString left empty.
                if (reader.Name.CompareTo("matrix") == 0)
                {
                    XmlDocument outputDoc = new XmlDocument();

                    // ReadNode copies the whole matrix element into outputDoc, so the reader can
                    // be closed right afterwards.
                    XmlNode matrixNode = (XmlNode)outputDoc.ReadNode(reader);

                    reader.Close();

                    // The existing name attribute gets this matrix's name and is moved to the
                    // front of the attribute list.
                    XmlAttribute newAttrib = matrixNode.Attributes["name"];

                    newAttrib.Value = matrixName;

                    matrixNode.Attributes.Prepend(newAttrib);

                    outputDoc.AppendChild(matrixNode);

                    // The first descendant metadata element is emptied, children and attributes
                    // included, and then rebuilt from the metaData dictionary.
                    XmlNode newMetadata = outputDoc.DocumentElement.SelectSingleNode("descendant::metadata");

                    newMetadata.RemoveAll();


                    foreach (KeyValuePair<string, string> pair in metaData)
                    {
                        // Each entry becomes a map element with the key as an attribute and the
                        // value as text, for example key "rowrange" with value "1-5" gives a map
                        // element with key="rowrange" and text 1-5.
                        XmlElement newMapNode = newMetadata.OwnerDocument.CreateElement("map");

                        newMapNode.InnerText = pair.Value;

                        newMapNode.SetAttribute("key", pair.Key);

                        newMetadata.AppendChild(newMapNode);
                    }

                    xmlString = outputDoc.OuterXml;

                }
            }
            catch
            {
                // Any exception, such as an unreadable file or a missing name attribute or
                // metadata element, is reported as Fail; xmlString keeps whatever it held when the
                // exception occurred.
                return ErrorType.Fail;
            }

            return ErrorType.Success;
        }
    }
}
