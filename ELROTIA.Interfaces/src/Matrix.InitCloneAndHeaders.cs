/*
 * Sets up, copies and describes a matrix whose float values live either in an unmanaged memory
 * block or in a temporary binary file. The initializers fill the shared shape state first:
 * matrixSize, its reversed copy matrixSizeR, one header list per dimension, and one column data
 * type per index of dimension 1. Only then do they attach storage. Clone rebuilds a two- or
 * three-dimensional matrix from that state plus ranges, headers, raw data, categories, string data
 * and metadata. The header accessors treat each header as an object array with one slot per index
 * of its dimension, so SetHeaderCount must run before any header can be set or read. The size,
 * name and data type members read and write the same fields the initializers create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;
using C1.Win.C1Command;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Summary description for Matrix.
    /// </summary>
    /// 
    public partial class Matrix : IMatrix
    {
        #region constructors

        /// <summary>
        /// Creates matrix file format on xml file
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="Headers"></param>
        private void LoadMatrix(XmlTextReader reader, ArrayList[] Headers, string[] keepoutInfo) //changes internal XMLReader
        {
            // All loading goes through LoadNewMatrixFormat with the reader, header lists and
            // keepout strings passed through unchanged, so the reader's position after this call
            // is wherever that method leaves it.
            LoadNewMatrixFormat(reader, Headers, keepoutInfo);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Shapes an in-memory matrix with one dimension per entry of indices and allocates one
        /// float per element. It needs at least two indices, because the column type array is sized
        /// from matrixSize[1]. For indices (3, 4): matrixSize is [3, 4], matrixSizeR is [4, 3],
        /// totalLength is 12 and the unmanaged block is 48 bytes.
        /// </summary>
        private void InitializeMatrix(string name, DataType dataType, params long[] indices)
        {
            //default internal name (_time)
            if ((name == null) || (name.Trim().Length == 0))
                name = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
            // A missing or blank name is replaced by the year, month, day, hour, minute, second
            // and millisecond joined with no separators.
            this.matrixName = name;
            this.dataType = dataType;

            //Room for extensions.  If not all indices are used, then we have a vector
            dimension = indices.Length;

            // Header types start as an array of null slots per dimension; SetHeaderCount fills a
            // dimension's slot when that dimension's headers are created.
            metaData = new Dictionary<string, string>();
            headerTypes = new DataType[dimension][];

            long totalLength = 1;
            matrixSize = new long[dimension];
            headerList = new ArrayList[dimension];
            matrixSizeR = new long[dimension];

            //Initialize headers at each dimension
            for (int i = 0; i < dimension; i++)
            {
                matrixSize[i] = indices[i];
                matrixSizeR[i] = indices[i];
                totalLength *= matrixSize[i];
                headerList[i] = new ArrayList();
            }

            // matrixSizeR holds the same sizes in reverse order, so its first entry is the size of
            // the last dimension.
            Array.Reverse(matrixSizeR);

            // Every column starts with the matrix-wide data type; SetColumnDataType can later
            // change single columns.
            columnDataType = new DataType[matrixSize[1]];
            for (int i = 0; i < matrixSize[1]; i++)
                columnDataType[i] = dataType;

            // GC.AddMemoryPressure throws for a non-positive byte count, so pressure is only
            // reported when there is at least one element.
            if (totalLength > 0)
            {
                //Shorten GC waiting time to finalize IntPtr
                GC.AddMemoryPressure(totalLength * Marshal.SizeOf(typeof(float)));
            }
            // The block from AllocHGlobal is unmanaged and is not zeroed here, so element values
            // are undefined until written.
            matrixData = Marshal.AllocHGlobal((int)totalLength * Marshal.SizeOf(typeof(float)));
            ranges = new List<MatrixRange>();
            matStrData = new Dictionary<int, string>();

        }
        /// <summary>
        /// Does the same shaping as the overload above, but filemode picks the data store. When
        /// filemode is true, no memory block is made; the values go in a new temporary file.
        /// Otherwise the matrix gets an unmanaged float block and matfileinfo is null. ranges and
        /// matStrData are created only after storage succeeds.
        /// </summary>
        private void InitializeMatrix(string name, DataType dataType, bool filemode, params long[] indices)
        {
            //default internal name (_time)
            if ((name == null) || (name.Trim().Length == 0))
                name = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
            // The flag is kept so later code can tell which store this matrix uses.
            this.filemode = filemode;
            this.matrixName = name;
            this.dataType = dataType;

            //Room for extensions.  If not all indices are used, then we have a vector
            dimension = indices.Length;

            metaData = new Dictionary<string, string>();
            headerTypes = new DataType[dimension][];

            long totalLength = 1;
            matrixSize = new long[dimension];
            headerList = new ArrayList[dimension];
            matrixSizeR = new long[dimension];

            //Initialize headers at each dimension
            for (int i = 0; i < dimension; i++)
            {
                matrixSize[i] = indices[i];
                matrixSizeR[i] = indices[i];
                totalLength *= matrixSize[i];
                headerList[i] = new ArrayList();
            }

            Array.Reverse(matrixSizeR);

            // As in the other initializer, at least two indices are needed or indexing
            // matrixSize[1] throws.
            columnDataType = new DataType[matrixSize[1]];
            for (int i = 0; i < matrixSize[1]; i++)
                columnDataType[i] = dataType;

            try
            {
                if (filemode)
                {
                    // A zero pointer marks that no memory block exists; element data is reached
                    // through matfileinfo.
                    this.matrixData = IntPtr.Zero;
                    this.matfileinfo = new TFileInfo();
                    // The file gets a unique name in the shared temp folder with a .tmp extension.
                    // FileMode.CreateNew makes the constructor throw if a file of that name
                    // already exists.
                    this.matfileinfo.name = Path.ChangeExtension(Path.Combine(Xutility.TempfolderPath, Xutility.GetUniqueFileName(Xutility.TempfolderPath)), ".tmp");
                    FileStream fs = new FileStream(this.matfileinfo.name, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                    // The writer and reader wrap the same FileStream, so they share one stream
                    // position; any seek by one moves the other.
                    this.binfilew = new BinaryWriter(fs);
                    this.binfiler = new BinaryReader(fs);
                    this.matfileinfo.binr = binfiler;
                    this.matfileinfo.binw = binfilew;
                    // pos is the byte offset where element data starts in the file; a new file
                    // starts at zero.
                    this.matfileinfo.pos = 0;
                }
                else
                {
                    // The memory branch repeats the allocation rule from the first initializer:
                    // pressure only for a positive size, 4 bytes per float element.
                    if (totalLength > 0)
                    {
                        //Shorten GC waiting time to finalize IntPtr
                        GC.AddMemoryPressure(totalLength * Marshal.SizeOf(typeof(float)));
                    }
                    this.matrixData = Marshal.AllocHGlobal((int)totalLength * Marshal.SizeOf(typeof(float)));
                    this.matfileinfo = null;
                }
            }
            catch (Exception e)
            {
                // Any failure from file creation or allocation reaches the caller. ranges and
                // matStrData are then never created.
                throw e;
            }


            ranges = new List<MatrixRange>();
            matStrData = new Dictionary<int, string>();

        }
        /// <summary>
        /// Shapes the matrix exactly like the initializers above, including the need for two or
        /// more indices. It attaches no data store at all: matrixData stays zero and matfileinfo
        /// null, and the filemode flag is not touched here.
        /// </summary>
        private void InitializeMatrixFromFile(string name, DataType dataType, params long[] indices)
        {
            //default internal name (_time)
            if ((name == null) || (name.Trim().Length == 0))
                name = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
            this.matrixName = name;
            this.dataType = dataType;

            //Room for extensions.  If not all indices are used, then we have a vector
            dimension = indices.Length;

            metaData = new Dictionary<string, string>();
            headerTypes = new DataType[dimension][];

            long totalLength = 1;
            matrixSize = new long[dimension];
            headerList = new ArrayList[dimension];
            matrixSizeR = new long[dimension];

            //Initialize headers at each dimension
            for (int i = 0; i < dimension; i++)
            {
                matrixSize[i] = indices[i];
                matrixSizeR[i] = indices[i];
                totalLength *= matrixSize[i];
                headerList[i] = new ArrayList();
            }

            Array.Reverse(matrixSizeR);

            columnDataType = new DataType[matrixSize[1]];
            for (int i = 0; i < matrixSize[1]; i++)
                columnDataType[i] = dataType;

            // With both stores empty, element data has to be supplied by other code before it can
            // be read.
            this.matrixData = IntPtr.Zero;
            this.matfileinfo = null;

            ranges = new List<MatrixRange>();
            matStrData = new Dictionary<int, string>();

        }

        /// <summary>
        /// Clones a matrix, performing a deep copy.  The metadata of the old matrix
        /// is by default transferred to the new matrix as well
        /// </summary>
        /// <returns></returns>
        public IMatrix Clone()
        {
            // Metadata, keepouts and (for three dimensions) string data are only carried over when
            // the flag is true, so this overload always includes them.
            return Clone(true);
        }

        /// <summary>
        /// Builds a new Matrix of the same name, data type and sizes, then copies the rest of the
        /// state into it piece by piece. Only two- and three-dimensional matrices are handled; any
        /// other dimension count returns null. The two-dimensional branch also copies the editable
        /// flag and the spectra tag of column ranges. It copies string data whether or not
        /// addmetadata is set.
        /// </summary>
        public IMatrix Clone(bool addmetadata)
        {
            if (GetDimensionCount() == 2)
            {
                Matrix retval = new Matrix(this.GetName(), this.GetDataType(), this.GetSize(0), this.GetSize(1));
                retval.SetEditable(this.isEditable);

                // Column types are copied by position; the clone has the same matrixSize[1], so
                // every index is in range.
                int columnIndex = 0;
                foreach (DataType columnType in columnDataType)
                {
                    retval.SetColumnDataType(columnIndex, columnType);
                    columnIndex++;
                }

                // SetHeaderCount rebuilds the clone's header arrays empty and resets their types
                // to String; header types of this matrix are not carried over.
                retval.SetHeaderCount(0, this.GetHeaderCount(0));
                retval.SetHeaderCount(1, this.GetHeaderCount(1));

                // Named ranges are rebuilt from their name and short range string, bound to the
                // clone rather than to this matrix.
                foreach (MatrixRange range in ranges)
                {
                    MatrixRange mRange = new MatrixRange(range.Name, range.RangeShortString, retval);
                    retval.AddRange(mRange);
                }

                foreach (MatrixRowRange rowRange in rowRanges)
                {
                    MatrixRowRange mRange = new MatrixRowRange();
                    mRange.Color = rowRange.Color;
                    mRange.Name = rowRange.Name;
                    mRange.Range = rowRange.Range;
                    retval.AddRange(mRange);
                }
                // Column ranges copy color, name and range; of their metadata, only a datatype
                // value of exactly "spectra" is carried over.
                foreach (MatrixColumnRange colRange in colRanges)
                {
                    MatrixColumnRange mRange = new MatrixColumnRange();
                    mRange.Color = colRange.Color;
                    mRange.Name = colRange.Name;
                    mRange.Range = colRange.Range;
                    string datatype;
                    datatype = colRange.GetMetadata("datatype");
                    if (datatype != null && datatype.CompareTo("spectra") == 0)
                    {
                        mRange.AddMetadata("datatype", "spectra");
                    }
                    retval.AddRange(mRange);
                }

                //Copy header
                for (int i = 0; i < dimension; i++)
                {
                    // For each row/column
                    for (int j = 0; j < GetHeaderCount(i); j++)
                    {
                        //For each header: (AddHeader is not used because value was being parsed, changing some values)
                        for (int k = 0, len = GetHeaders(i, j).Length; k < len; k++)
                        {
                            if (GetHeader(i, j, k) == null)
                            {
                                retval.SetHeader(i, j, k, null); // Calling ToString() on null object will throw null exceptionn, hence need for this check
                            }
                            else
                            {
                                // Headers are copied as their ToString text, so every non-null
                                // header in the clone is a string whatever type it had here.
                                retval.SetHeader(i, j, k, GetHeader(i, j, k).ToString());
                            }
                        }
                    }
                }

                // The memory branch allocates a new unmanaged block of elementCount × 4 bytes and
                // copies the raw floats into it. The clone therefore never shares this matrix's
                // buffer.
                if (!FileNode)
                {
                    IntPtr ptrSource = GetRawDataArray();
                    int sLen = (int)GetElementCount();
                    //Shorten GC waiting time to finalize IntPtr
                    if (sLen > 0)
                    {
                        // The long cast keeps the byte count from being multiplied in int before
                        // it is passed to AddMemoryPressure.
                        GC.AddMemoryPressure((long)sLen * Marshal.SizeOf(typeof(float)));
                    }
                    IntPtr dest = Marshal.AllocHGlobal(sLen * Marshal.SizeOf(typeof(float)));
                    CopyMemory(dest, ptrSource, (uint)(sLen * Marshal.SizeOf(typeof(float))));
                    retval.SetRawDataArray(dest);
                }
                else
                {
                    // The file branch gives the clone its own temporary file in the same temp
                    // folder, so writes to one matrix's file never reach the other's.
                    TFileInfo fileData = new TFileInfo();
                    fileData.name = Path.ChangeExtension(Path.Combine(Xutility.TempfolderPath, Xutility.GetUniqueFileName(Xutility.TempfolderPath)), ".tmp");

                    int len = (int)GetElementCount();
                    // rest is the byte count of element data left after the data start offset, at
                    // 4 bytes per element.
                    int rest = (int)(len * 4 - (int)matfileinfo.pos);
                    //Check to see if file length equals to length to read - copy file only
                    if (rest == matfileinfo.binr.BaseStream.Length)
                    {
                        File.Copy(matfileinfo.name, fileData.name, true);
                        FileStream fs = new FileStream(fileData.name, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        fileData.binw = new BinaryWriter(fs);
                        fileData.binr = new BinaryReader(fs);
                        fileData.pos = 0;
                    }
                    else
                    {
                        // Otherwise exactly elementCount × 4 bytes are read from pos onward and
                        // written to the start of the new file, so the clone's pos is 0.
                        rest = len * 4;
                        FileStream fs = new FileStream(fileData.name, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                        fileData.binw = new BinaryWriter(fs);
                        fileData.binr = new BinaryReader(fs);
                        fileData.pos = 0;
                        // Read/Write in blocks of 32867 bytes starting at pos
                        lock (this)
                        {
                            binfiler.BaseStream.Seek(matfileinfo.pos, SeekOrigin.Begin);
                            // Data moves in blocks of 32867 bytes followed by one final partial
                            // block. For 10000 elements (40000 bytes), one full block is written,
                            // then the remaining 7133 bytes.
                            while (rest > 32867)
                            {
                                fileData.binw.Write(binfiler.ReadBytes(32867));
                                rest -= 32867;
                            }
                            fileData.binw.Write(binfiler.ReadBytes(rest));
                            // Flushing before SetFileInfo makes sure all copied bytes are in the
                            // clone's file before the clone uses it.
                            fileData.binw.Flush();
                        }
                    }
                    retval.SetFileInfo(fileData);
                }
                // Each category key gets its own new list, so adding or removing entries in one
                // matrix does not change the other's list.
                if (catList != null)
                {
                    if (retval.catList == null)
                    {
                        retval.catList = new Dictionary<int, List<Category>>();
                    }

                    foreach (KeyValuePair<int, List<Category>> cl in catList)
                    {
                        Category[] catstr = new Category[cl.Value.Count];
                        cl.Value.CopyTo(catstr);
                        List<Category> lcatstr = new List<Category>();
                        lcatstr.AddRange(catstr);
                        retval.catList.Add(cl.Key, lcatstr);
                    }
                }
                // String data is copied whether or not addmetadata is set; Add throws if the clone
                // already holds one of the keys.
                if (matStrData != null)
                {
                    if (retval.matStrData == null)
                    {
                        retval.matStrData = new Dictionary<int, string>();
                    }

                    foreach (KeyValuePair<int, string> s in matStrData)
                    {
                        retval.matStrData.Add(s.Key, (string)s.Value.Clone());
                    }
                }
                if (addmetadata)
                {
                    // CloneMetadata shortens the internal name to the text after its last
                    // underscore. The row, column and plane keepouts are then applied to the
                    // clone, each passing false for the last argument.
                    retval.metaData = CloneMetadata(this.metaData);
                    retval.AddKeepOut(rowKeepOut, 0, false);
                    retval.AddKeepOut(columnKeepOut, 1, false);
                    retval.AddKeepOut(plnKeepout, 2, false);
                }

                return retval;
            }
            else if (GetDimensionCount() == 3)
            {
                // The three-dimensional branch follows the same steps as the one above with these
                // differences. It does not copy the editable flag. Column ranges keep no metadata.
                // String data is copied only when addmetadata is set. In file mode the whole
                // temporary file is always copied.
                Matrix retval = new Matrix(this.GetName(), this.GetDataType(), this.GetSize(0), this.GetSize(1), this.GetSize(2));

                int columnIndex = 0;
                foreach (DataType columnType in columnDataType)
                {
                    retval.SetColumnDataType(columnIndex, columnType);
                    columnIndex++;
                }

                // Header counts are set for all three dimensions, again resetting header types to
                // String in the clone.
                retval.SetHeaderCount(0, this.GetHeaderCount(0));
                retval.SetHeaderCount(1, this.GetHeaderCount(1));
                retval.SetHeaderCount(2, this.GetHeaderCount(2));

                foreach (MatrixRange range in ranges)
                {
                    MatrixRange mRange = new MatrixRange(range.Name, range.RangeShortString, retval);
                    retval.AddRange(mRange);
                }

                foreach (MatrixRowRange rowRange in rowRanges)
                {
                    MatrixRowRange mRange = new MatrixRowRange();
                    mRange.Color = rowRange.Color;
                    mRange.Name = rowRange.Name;
                    mRange.Range = rowRange.Range;
                    retval.AddRange(mRange);
                }
                foreach (MatrixColumnRange colRange in colRanges)
                {
                    MatrixColumnRange mRange = new MatrixColumnRange();
                    mRange.Color = colRange.Color;
                    mRange.Name = colRange.Name;
                    mRange.Range = colRange.Range;
                    retval.AddRange(mRange);
                }

                //Copy header
                for (int i = 0; i < dimension; i++)
                {
                    // For each row/column
                    for (int j = 0; j < GetHeaderCount(i); j++)
                    {
                        //For each header: (AddHeader is not used because value was being parsed, changing some values)
                        for (int k = 0, len = GetHeaders(i, j).Length; k < len; k++)
                        {
                            if (GetHeader(i, j, k) == null)
                            {
                                retval.SetHeader(i, j, k, null); // Calling ToString() on null object will throw null exceptionn, hence need for this check
                            }
                            else
                            {
                                // As in the two-dimensional branch, non-null headers are stored in
                                // the clone as their ToString text.
                                retval.SetHeader(i, j, k, GetHeader(i, j, k).ToString());
                            }
                        }
                    }
                }

                if (!FileNode)
                {
                    IntPtr ptrSource = GetRawDataArray();
                    int sLen = (int)GetElementCount();
                    //Shorten GC waiting time to finalize IntPtr
                    if (sLen > 0)
                    {
                        // Same unmanaged deep copy as above: elementCount × 4 bytes into a new
                        // block owned by the clone.
                        GC.AddMemoryPressure((long)sLen * Marshal.SizeOf(typeof(float)));
                    }
                    IntPtr dest = Marshal.AllocHGlobal(sLen * Marshal.SizeOf(typeof(float)));
                    CopyMemory(dest, ptrSource, (uint)(sLen * Marshal.SizeOf(typeof(float))));
                    retval.SetRawDataArray(dest);
                }
                else
                {
                    TFileInfo fileData = new TFileInfo();
                    fileData.name = Path.ChangeExtension(Path.Combine(Xutility.TempfolderPath, Xutility.GetUniqueFileName(Xutility.TempfolderPath)), ".tmp");

                    // For three dimensions the whole temp file is copied whatever pos is, and the
                    // copy starts reading at the same pos.
                    File.Copy(this.matfileinfo.name, fileData.name, true);
                    FileStream fs = new FileStream(fileData.name, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                    fileData.binw = new BinaryWriter(fs);
                    fileData.binr = new BinaryReader(fs);
                    fileData.pos = this.matfileinfo.pos;
                    retval.SetFileInfo(fileData);
                }
                // Category lists are duplicated per key exactly as in the two-dimensional branch.
                if (catList != null)
                {
                    if (retval.catList == null)
                    {
                        retval.catList = new Dictionary<int, List<Category>>();
                    }

                    foreach (KeyValuePair<int, List<Category>> cl in catList)
                    {
                        Category[] catstr = new Category[cl.Value.Count];
                        cl.Value.CopyTo(catstr);
                        List<Category> lcatstr = new List<Category>();
                        lcatstr.AddRange(catstr);
                        retval.catList.Add(cl.Key, lcatstr);
                    }
                }
                if (addmetadata)
                {
                    // In three dimensions, string data travels only together with metadata.
                    if (matStrData != null)
                    {
                        if (retval.matStrData == null)
                        {
                            retval.matStrData = new Dictionary<int, string>();
                        }

                        foreach (KeyValuePair<int, string> s in matStrData)
                        {
                            retval.matStrData.Add(s.Key, (string)s.Value.Clone());
                        }
                    }
                    retval.metaData = CloneMetadata(this.metaData);
                    retval.AddKeepOut(rowKeepOut, 0, false);
                    retval.AddKeepOut(columnKeepOut, 1, false);
                    retval.AddKeepOut(plnKeepout, 2, false);
                }
                return retval;
            }
            // Matrices with neither two nor three dimensions cannot be cloned and give null.
            return null;
        }

        /// <summary>
        /// Create new matrix object without the row keepouts, column keepouts
        /// this function is used in every function that needs data except keepout rows/cols
        /// </summary>
        /// <returns></returns>
        public IMatrix GetMatrixWithoutKeepouts()
        {
            // The full row range is written as "1-N" from the row count. The row keepout is
            // subtracted from it, and an empty result (every row kept out) makes the method return
            // null.
            string rRange = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", GetSize(0)), this.rowKeepOut);
            if (rRange == null || rRange == string.Empty)
            {
                return null;
            }

            // Columns are reduced the same way; if all columns are kept out the result is null.
            // Keepouts of any third dimension are not used here.
            string cRange = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", GetSize(1)), this.columnKeepOut);
            if (cRange == null || cRange == string.Empty)
            {
                return null;
            }

            // The remaining rows and columns become index lists, and MatrixRange builds a new
            // matrix holding only those cells.
            List<int>[] selection = new List<int>[2] { RangeParserControl.GetList(rRange), RangeParserControl.GetList(cRange) };
            return new MatrixRange(this.matrixName, selection, this).GetAsMatrix(true, true);
        }

        /// <summary>
        /// Returns a clone of this matrix in which the subset's cells have been written back to the
        /// given row and column positions. Any other case returns subsetMatrix itself, not a copy.
        /// Only two-dimensional matrices are handled.
        /// </summary>
        public IMatrix CopySubsetMatrix(IMatrix subsetMatrix, List<int> rowIndices, List<int> colIndices)
        {
            // Matrices of other dimension counts skip the copy and get the subset back unchanged.
            if (GetDimensionCount() == 2) //The actions are done only for 2D Matrix for now
            {
                //compare with matrix size
                if (rowIndices.Count <= GetSize(0) || colIndices.Count <= GetSize(1))
                {
                    // Clone() with metadata keeps this matrix's headers, ranges, keepouts and
                    // data; only the listed cells are then overwritten.
                    IMatrix retVal = this.Clone();
                    if (rowIndices != null && colIndices != null)
                    {
                        for (int i = 0; i < rowIndices.Count; i++)
                        {
                            for (int j = 0; j < colIndices.Count; j++)
                            {
                                // Subset cell (i, j) goes to (rowIndices[i], colIndices[j]). With
                                // rowIndices [2, 5] and colIndices [0], subset (0, 0) goes to (2,
                                // 0) and subset (1, 0) goes to (5, 0). The indices are passed on
                                // as given to SetElement.
                                object elem = subsetMatrix.GetElement(new long[2] { i, j });
                                retVal.SetElement(elem, new long[2] { rowIndices[i], colIndices[j] });
                            }
                        }
                    }
                    // The result gets a fresh timestamp internal name so it is not confused with
                    // the source matrix's internal name.
                    string nid = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() +
                        DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();

                    retVal.SetInternalName(nid);
                    return retVal;
                }
            }
            return subsetMatrix;
        }

        /// <summary>
        /// Copies every metadata entry into a new dictionary, except that the internalname value
        /// keeps only the text after its last underscore. "abc_123" becomes "123", "abc" stays
        /// "abc" and "abc_" becomes an empty string.
        /// </summary>
        private Dictionary<string, string> CloneMetadata(Dictionary<string, string> oldDict)
        {
            Dictionary<string, string> newDict = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pairs in oldDict)
            {
                if (pairs.Key.CompareTo("internalname") == 0)
                {
                    int loc = pairs.Value.LastIndexOf('_');
                    if (loc != -1)
                    {
                        newDict[pairs.Key] = pairs.Value.Substring(loc + 1, pairs.Value.Length - loc - 1);
                    }
                    else
                    {
                        newDict[pairs.Key] = pairs.Value;
                    }
                }
                else
                {
                    newDict[pairs.Key] = pairs.Value;
                }
            }
            return newDict;
        }
        #region Set & Get operations

        /// <summary>
        /// Gets the data type for a specific column
        /// </summary>
        public DataType GetColumnDataType(int columnIndex)
        {
            // Valid column indices run from 0 to matrixSize[1] − 1; anything else throws.
            if (columnIndex >= 0 && columnIndex < matrixSize[1])
            {
                return columnDataType[columnIndex];
            }
            else
                throw new Exception("Invalid column index.");
        }
        ///<summary>
        /// An alternative method to index into an arry of matrices
        /// and retrieve single matrix from these arrays
        ///</summary>
        public static TMatrix GetMatrix(TMatrix[] arr, Int32 index)
        {
            // A null array or an id that is not found both return a new default TMatrix rather
            // than null. When several entries share the id, the first one wins.
            if (arr == null)
            {
                return new TMatrix();
            }
            for (Int32 x = 0; x < arr.GetLength(0); x++)
            {
                if (arr[x].id == index)
                    return arr[x];
            }
            return new TMatrix();
        }

        /// <summary>
        /// Throws when the column type array has not been created or when the index is outside 0 to
        /// matrixSize[1] − 1.
        /// </summary>
        public void SetColumnDataType(int columnIndex, DataType type)
        {
            if (columnDataType != null)
            {
                if (columnIndex >= 0 && columnIndex < matrixSize[1])
                {
                    columnDataType[columnIndex] = type;
                }
                else
                    throw new Exception("Invalid column index.");
            }
            else
                throw new Exception("Invalid column datatype.");
        }
        /// <summary>
        /// Sets the global data type of the underlying matrix -- if you use this you MUST fill the data matrix with your data
        /// </summary>
        /// <param name="type"></param>
        public void SetDataType(DataType type)
        {
            // Setting DataType.None changes only the matrix-wide type and leaves per-column types
            // as they are. Any other type overwrites every column's type.
            this.dataType = type;

            // If a valid type is requested, overwrite any existing column types.
            if (type != DataType.None)
                for (int i = 0; i < columnDataType.Length; i++)
                    columnDataType[i] = type;
        }
        /// <summary>
        /// Gets the data type of this matrix
        /// </summary>
        /// <returns></returns>
        public DataType GetDataType()
        {
            return this.dataType;
        }

        /// <summary>
        /// Returns true if the object at index is Not A Number
        /// </summary>
        /// <param name="indices">indices start from 1</param>
        /// <returns></returns>
        public bool IsNAN(params long[] indices)
        {
            // The element counts as a number only when its type is Double and its text parses as a
            // float that is not NaN. Any other element type, and any exception while reading the
            // element, gives true.
            try
            {
                DataType dType = this.GetElementDataType(indices);
                object value = this.GetElement(indices);
                float d;
                switch (dType)
                {
                    case DataType.Double:
                        // The value is compared through its text form, so it is parsed back with
                        // float.TryParse before the NaN check.
                        if (float.TryParse(value.ToString(), out d) == true && float.IsNaN(d) == true)
                            return true;
                        break;
                    default:
                        // Every type other than Double is reported as not a number, e.g. a String
                        // element returns true.
                        return true;
                }
            }
            catch
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only Double elements are checked; every other type returns false. The value is unboxed
        /// straight to float, so an element boxed as any other type throws InvalidCastException,
        /// which is not caught here.
        /// </summary>
        public bool IsINF(params long[] indices)
        {
            DataType dType = this.GetElementDataType(indices);
            object value = this.GetElement(indices);

            switch (dType)
            {
                case DataType.Double:
                    if (float.IsInfinity((float)value) == true)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }
        /// <summary>
        /// Set a user readable name for the matrix. This is not the internal name.
        /// </summary>
        /// <param name="name"></param>
        public void SetName(string name)
        {
            // Blank names become a timestamp. Names longer than 255 characters are cut to their
            // first 250 characters plus "_", so a 300-character name is stored as 251 characters.
            // The internal name is not touched.
            if ((name == null) || (name.Trim().Length == 0))
                this.matrixName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
            else if (name.Length > 255)
                this.matrixName = name.Substring(0, 250) + "_";
            else
                this.matrixName = name;
        }
        public void SetName(string name, string internalName)
        {
            SetName(name);
            SetInternalName(internalName);
        }

        /// <summary>
        /// The internal name is kept only in metaData under "internalname"; a blank value is
        /// replaced by a timestamp like the display name.
        /// </summary>
        public void SetInternalName(string internalName)
        {
            if ((internalName == null) || (internalName.Trim().Length == 0))
                internalName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
            if (metaData.ContainsKey("internalname"))
                metaData["internalname"] = internalName;
            else
                metaData.Add("internalname", internalName);
        }

        ///<summary>
        /// Returns the matrix name.
        ///</summary>
        public string GetName()
        {
            return matrixName;
        }

        public string GetInternalName()
        {
            // With no internalname entry, the display name is used as the internal name.
            if (metaData.ContainsKey("internalname"))
                return metaData["internalname"].ToString();
            else
                return GetName();
        }
        /// <summary>
        /// Should return the number of headers corresponding to the index specified in the overloaded GetElement( ) method.
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        public int GetHeaderCount(int dim)
        {
            // Out-of-range dimensions, or a matrix with no header lists, report zero headers
            // instead of throwing.
            if (this.headerList != null && dim >= 0 && dim < dimension)
                return headerList[dim].Count;
            else
                return 0;
        }
        /// <summary>
        /// Discards every existing header of the dimension and creates numHeaders new ones. Each is
        /// an array of matrixSize[dim] null slots with type String. A count of zero leaves the
        /// dimension with no headers, and a negative count throws.
        /// </summary>
        public void SetHeaderCount(int dim, int numHeaders)
        {
            if (numHeaders < 0)
                throw new Exception("Invalid header count.");
            if (this.headerList != null && dim >= 0 && dim < dimension)
            {
                this.headerList[dim].Clear();
                this.headerTypes[dim] = new DataType[numHeaders];
                for (int i = 0; i < numHeaders; i++)
                {
                    this.headerTypes[dim][i] = DataType.String;
                    this.headerList[dim].Add(new object[this.matrixSize[dim]]);
                }
            }
            else
                throw new Exception("Invalid header dimension.");
        }
        /// <summary>
        /// Stores value as given in slot elementIndex of the chosen header array; each index is
        /// checked and throws when out of range. If the header lists were never created, the call
        /// does nothing.
        /// </summary>
        public void SetHeader(int dim, int headerIndex, int elementIndex, object value)
        {
            if (this.headerList != null)
            {
                if (dim >= 0 && dim < dimension)
                {
                    if (headerIndex >= 0 && headerIndex < this.GetHeaderCount(dim))
                    {
                        if (elementIndex >= 0 && elementIndex < this.matrixSize[dim])
                        {
                            ((Object[])headerList[dim][headerIndex])[elementIndex] = value;
                        }
                        else
                            throw new Exception("Invalid element index.");
                    }
                    else
                        throw new Exception("Invalid header index.");
                }
                else
                    throw new Exception("Invalid dimension index.");
            }
        }

        ///<summary>
        /// Attempts to return the element at the specified index in the specified dimension.
        /// And all headers associated with that dimension (i.e. if the index is within a
        ///time dimension, the header is a timestamp or something )
        ///Element is returned as a string. If no Elements is found, then null is returned.
        ///</summary>
        public object GetHeader(int dim, int headerIndex, int elementIndex)
        {
            // Dimension and header indices throw when out of range, but an out-of-range element
            // index, or a failure reading the slot, returns null.
            if (this.headerList != null)
            {
                if (dim >= 0 && dim < dimension)
                {
                    if (headerIndex >= 0 && headerIndex < this.GetHeaderCount(dim))
                    {
                        if (elementIndex >= 0 && elementIndex < this.matrixSize[dim])
                        {
                            try
                            {
                                return ((Object[])headerList[dim][headerIndex])[elementIndex];
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                    }
                    else
                        throw new Exception("Invalid header index.");
                }
                else
                    throw new Exception("Invalid dimension index.");
            }
            return null;
        }
        /// <summary>
        /// Header types are kept in headerTypes at the same [dim][headerIndex] position as the
        /// values in headerList. The call does nothing when the header lists do not exist.
        /// </summary>
        public void SetHeaderType(int dim, int headerIndex, DataType headerType)
        {
            if (this.headerList != null)
            {
                if (dim >= 0 && dim < dimension)
                {
                    if (headerIndex >= 0 && headerIndex < this.GetHeaderCount(dim))
                    {
                        this.headerTypes[dim][headerIndex] = headerType;
                    }
                    else
                        throw new Exception("Invalid header index.");
                }
                else
                    throw new Exception("Invalid dimension index.");
            }

        }
        public DataType GetHeaderType(int dim, int headerIndex)
        {
            // With no header lists the method returns DataType.None instead of throwing.
            if (this.headerList != null)
            {
                if (dim >= 0 && dim < dimension)
                {
                    if (headerIndex >= 0 && headerIndex < this.GetHeaderCount(dim))
                    {
                        return this.headerTypes[dim][headerIndex];
                    }
                    else
                        throw new Exception("Invalid header index.");
                }
                else
                    throw new Exception("Invalid dimension index.");
            }
            return DataType.None;
        }

        /// <summary>
        /// Replaces a whole header with the given array. The array is stored by reference and its
        /// length is not compared with matrixSize[dim]. A null array or missing header lists leave
        /// the header unchanged.
        /// </summary>
        public void SetHeaders(int dim, int headerIndex, object[] value)
        {
            if (value != null && this.headerList != null)
            {
                if (dim >= 0 && dim < dimension)
                {
                    if (headerIndex >= 0 && headerIndex < this.GetHeaderCount(dim))
                    {
                        headerList[dim][headerIndex] = value;
                    }
                    else
                        throw new Exception("Invalid header index.");
                }
                else
                    throw new Exception("Invalid dimension index.");
            }
        }

        ///<summary>
        /// This method differs from the single Element retrieval in that the all of the values for a given header
        /// are returned.
        /// E.g. if the matrix has 4 Times stamps, GetHeaders(0, 4) will return an array of
        /// 4 objects which represent time stamps.
        ///</summary>
        ///<param name="dim"> the dimension in which headers reside</param>
        ///<param name="headerIndex">The index of the header within the specified dimension to return values for</param>
        public object[] GetHeaders(int dim, int headerIndex)
        {
            // Returns the header's live array, so writing into it changes this matrix's header. A
            // dimension with no headers gives null.
            if (this.headerList != null && headerList[dim].Count > 0)
            {
                if (dim >= 0 && dim < dimension)
                {
                    if (headerIndex >= 0 && headerIndex < this.GetHeaderCount(dim))
                    {
                        return (Object[])headerList[dim][headerIndex];
                    }
                    else
                        throw new Exception("Invalid header index.");
                }
                else
                    throw new Exception("Invalid dimension index.");
            }
            return null;
        }

        /// <summary>
        /// Should return the size of the matrix along the specified dimension (0 for first dimension, etc.)
        /// </summary>
        /// <param name="dim"></param>
        /// <returns></returns>
        public long GetSize(int dim)
        {
            // Dimensions outside 0 to dimension − 1 report size zero.
            if (dim >= 0 && dim < dimension)
                return matrixSize[dim];
            return 0;
        }

        /// <summary>
        /// Retrieves the size of a certain dimension according to the bkeepout setting
        /// </summary>
        /// <param name="dim"></param>
        /// <param name="bkeepout"></param>
        /// <returns></returns>
        public long GetSize(int dim, bool bkeepout)
        {
            // With bkeepout set, the count of kept-out indices for dimension 0, 1 or 2 is
            // subtracted from the full size. For 10 rows and a row keepout that GetList turns into
            // 3 indices, the result is 7. Other dimensions use an empty keepout string.
            if (bkeepout)
            {
                string keepout = "";
                if (dim == 0)
                {
                    keepout = rowKeepOut;
                }
                else if (dim == 1)
                {
                    keepout = columnKeepOut;
                }
                else if (dim == 2)
                {
                    keepout = plnKeepout;
                }
                List<int> list = RangeParserControl.GetList(keepout);
                return GetSize(dim) - list.Count;
            }
            return GetSize(dim);
        }
        /// <summary>
        /// Should return the number of elements in the underlying matrix.
        /// </summary>
        /// <returns></returns>
        public long GetElementCount()
        {
            // The element count is the product of all dimension sizes, e.g. 3 × 4 × 2 = 24. A
            // matrix with no dimensions counts as zero elements, not one.
            long totalLength = 1;
            if (matrixSize.Length == 0)
                totalLength = 0;
            for (int i = 0; i < matrixSize.Length; i++)
                totalLength *= matrixSize[i];

            return totalLength;
        }

        /// <summary>
        /// Should return the number of dimensions associated with this matrix
        /// </summary>
        /// <returns></returns>
        public int GetDimensionCount()
        {
            return dimension;
        }
        /// <summary>
        /// Alternative way to resize or shape the underlying matrix -- requires that the number
        /// of elements of this matrix and the new matrix be the same.
        /// </summary>
        /// <param name="indices"></param>
        /// <returns></returns>
        public bool Reshape(params long[] indices)
        {
            // First calculate the total number of elements
            //Check if the updated number of elements is the same as the one
            // that was originally used to populate the array.
            long totalLength = 1;
            // A new shape is accepted only if its product equals the current element count. For a
            // 4 × 6 matrix, (3, 8) returns true and (5, 5) returns false with nothing changed.
            for (int i = 0; i < indices.Length; i++)
                totalLength *= indices[i];
            if (totalLength == GetElementCount())
            {
                // The size arrays are rebuilt from the new indices with matrixSizeR reversed as in
                // the initializers. dimension, the header lists and the data store are left as
                // they were.
                matrixSize = null;
                matrixSize = new long[indices.Length];
                matrixSizeR = null;
                matrixSizeR = new long[indices.Length];
                for (int k = 0; k < indices.Length; k++)
                {
                    matrixSize[k] = indices[k];
                    matrixSizeR[k] = indices[k];
                }
                Array.Reverse(matrixSizeR);
                // The column type array is resized to the new column count, and every entry holds
                // the enum's default value rather than the matrix data type.
                columnDataType = new DataType[matrixSize[1]];
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Selection is not stored for this matrix.
        /// </summary>
        /// <param name="selection"></param>
        public void SetSelection(List<int>[] selection)
        {
        }
        /// <summary>
        /// Writes the size of each dimension to the given file.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveCSV(String filename)
        {
            // CreateText creates the file or overwrites an existing one; errors from opening it
            // propagate to the caller.
            FileInfo fi = new FileInfo(filename);
            StreamWriter s = fi.CreateText();

            String dimSize = "";
            for (int i = 0; i < GetDimensionCount(); i++)
            {
                // For a 3 × 4 matrix the single line written is " Dim0: 3  Dim1: 4 ", each entry
                // with a leading and trailing space.
                dimSize = dimSize + " Dim" + Convert.ToString(i) + ": " + GetSize(i) + " ";
            }
            s.WriteLine(dimSize);
            s.Close();

            // The result is true whenever the method returns at all; failures surface only as
            // exceptions.
            return true;
        }

        public List<int>[] GetSelection()
        {
            // Matches SetSelection, which stores nothing, so there is never a selection to return.
            return null;
        }
        #endregion
    }
}
