/*
 * Writes a matrix as an XML element tree and answers questions about its content: missing (NaN)
 * cells, category columns, constant rows or columns, and the pretreatments recorded in its
 * metadata. Write emits the matrix attributes, metadata, column types, string and category tables,
 * then either inline tab-separated cell text or, for BIN projects, a reference to a .bin file and
 * byte offset, then headers, ranges and design data. Xutility.ProjectType and
 * Xutility.DecompressFolder are shared state that steer Write, and its ref index carries a running
 * byte offset from one call to the next. ApplyPretreatment replays the recorded transforms through
 * plugins, feeding each output into the next step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// this matrix class can read and write .xml and .bin matrices
    /// </summary>
    public partial class Matrix : IMatrix
    {
        /// <summary>
        /// writes the matrix to an xml file format
        /// </summary>
        /// <param name="path">relative path within the zip file</param>
        /// <param name="index">if important index value will be set on return else not set at all</param>
        /// <param name="Xwriter">which writer to use to write the values</param>
        /// <param name="writeDeclearation">should the document be properly ended or not</param>
        /// <param name="hrDataType">how to your our headers, referencing files, copying on zip or not storing at all</param>
        /// <returns>Sucess or Failure</returns>
        public ErrorType Write(string path, ref long index, XmlTextWriter Xwriter, bool writeDeclearation, HeaderCopyType[] hrDataType)
        {
            // With a null writer or an unwritable stream nothing is emitted and the caller's index
            // is left unchanged.
            if (Xwriter == null || !Xwriter.BaseStream.CanWrite)
                return ErrorType.Fail;
            try
            {
                // No indentation is added, so the tab-separated text inside row and header
                // elements reaches the stream exactly as built below.
                Xwriter.Formatting = System.Xml.Formatting.None;
                // When false, the matrix element goes into a document the caller has already
                // opened, so several matrices can share one document.
                if (writeDeclearation == true)
                    Xwriter.WriteStartDocument();

                // Every attribute written after this belongs to the matrix element, so they must
                // all come before the first child element (metadata) is started.
                Xwriter.WriteStartElement("matrix");
                Xutility.AddAttribute(Xwriter, "name", this.matrixName);
                Xutility.AddAttribute(Xwriter, "id", this.metaData["internalname"]);

                StringBuilder sb = new StringBuilder();
                int i;
                // The sizes are joined with 'X', the last one without a trailing separator: sizes
                // {10, 4} give "10X4", and {10, 4, 3} give "10X4X3".
                for (i = 0; i < dimension - 1; i++)
                {
                    sb.AppendFormat("{0}X", matrixSize[i]);
                }
                sb.AppendFormat("{0}", matrixSize[dimension - 1]);
                Xutility.AddAttribute(Xwriter, "size", sb.ToString());
                // The builder is cleared here and reused later for the header size string.
                sb.Remove(0, sb.Length);
                Xutility.AddAttribute(Xwriter, "editable", isEditable);
                Xutility.AddAttribute(Xwriter, "datatype", this.dataType.ToString());
                // Only the first two header lists are counted, whatever the dimension: 3 row
                // headers and 2 column headers give "3X2".
                Xutility.AddAttribute(Xwriter, "numberofheaders", string.Format("{0}X{1}", headerList[0].Count, headerList[1].Count));

                Xwriter.WriteStartElement("metadata");
                // Each metadata pair becomes a map element with the key as an attribute and the
                // value as text. A null value is written as empty text, so the key still appears.
                foreach (KeyValuePair<string, string> kvp in metaData)
                {
                    Xwriter.WriteStartElement("map");
                    Xutility.AddAttribute(Xwriter, "key", kvp.Key);
                    if (kvp.Value == null)
                        Xwriter.WriteValue(string.Empty);
                    else
                        Xwriter.WriteValue(kvp.Value);
                    Xwriter.WriteEndElement();
                }
                Xwriter.WriteEndElement();//metadata

                // Per-column types are stored only when the matrix-wide type is None, meaning the
                // columns have mixed types.
                if (dataType == DataType.None)
                {
                    Xwriter.WriteStartElement("columdatatype");
                    for (i = 0; i < columnDataType.Length; ++i)
                    {
                        // Columns without a defined type are not listed, so a reader has to treat
                        // any absent index as None. Each listed type is written as its integer
                        // enum value.
                        if (columnDataType[i] != DataType.None)//save only if the data type is not undefined
                        {
                            Xwriter.WriteStartElement("column");
                            Xutility.AddAttribute(Xwriter, "index", i);
                            Xwriter.WriteValue((int)columnDataType[i]);
                            Xwriter.WriteEndElement();//column
                        }
                    }
                    Xwriter.WriteEndElement();//columndatatype
                }

                // The string table, keyed by integer index, is written only for BIN projects. Each
                // entry becomes a data element with an index attribute.
                if (matStrData != null && matStrData.Count > 0 && Xutility.ProjectType == Xutility.FileType.BIN)
                {
                    Xwriter.WriteStartElement("Text");
                    foreach (KeyValuePair<int, string> kvp in matStrData)
                    {
                        Xwriter.WriteStartElement("data");
                        Xutility.AddAttribute(Xwriter, "index", kvp.Key);
                        Xwriter.WriteValue(kvp.Value);
                        Xwriter.WriteEndElement();//data
                    }
                    Xwriter.WriteEndElement();
                }

                // Each column with categories becomes a Column element holding key/label map
                // pairs, where the key is the category's numeric Value.
                if (catList != null && catList.Count > 0)
                {
                    Xwriter.WriteStartElement("Category");
                    foreach (KeyValuePair<int, List<Category>> kvp in catList)
                    {
                        Xwriter.WriteStartElement("Column");
                        Xutility.AddAttribute(Xwriter, "index", kvp.Key);
                        for (int y = 0; y < kvp.Value.Count; y++)
                        {
                            // Single.CompareTo returns 0 for NaN against NaN, unlike ==, so this
                            // is a NaN test. The missing-value category that SetCategory appends
                            // is therefore never saved.
                            if ((kvp.Value[y].Value.CompareTo(Single.NaN) != 0))
                            {
                                Xwriter.WriteStartElement("map");
                                Xutility.AddAttribute(Xwriter, "key", kvp.Value[y].Value);
                                Xwriter.WriteValue(kvp.Value[y].Label);
                                Xwriter.WriteEndElement();
                            }
                        }
                        Xwriter.WriteEndElement();
                    }
                    Xwriter.WriteEndElement();
                }

                // In XML projects the cell values are written inline inside a plane element.
                if (Xutility.ProjectType == Xutility.FileType.XML)
                {
                    Xwriter.WriteStartElement("plane");
                    Xwriter.Flush();
                    // A 2-D matrix gets one data element with one row element per row. Values are
                    // formatted with the invariant culture, so a row 1.5, 2, NaN becomes
                    // "1.5\t2\tNaN" on any locale.
                    if (dimension == 2)
                    {
                        Xwriter.WriteStartElement("data");
                        for (int y = 0; y < matrixSize[0]; y++)
                        {
                            Xwriter.WriteStartElement("row");
                            for (int x = 0; x < matrixSize[1]; x++)
                            {
                                object value = this.GetElement(y, x);
                                // A Category cell is written as its position in the column's
                                // category list, not as its Value. A category that IndexOf cannot
                                // find in that list is written as -1.
                                if (value != null && value.GetType() == typeof(Category))
                                {
                                    Category tempCat = value as Category;
                                    List<Category> temp = catList[x];
                                    int j = temp.IndexOf(tempCat);
                                    Xwriter.WriteValue(string.Format(CultureInfo.InvariantCulture, "{0}", j));
                                }
                                else
                                    Xwriter.WriteValue(string.Format(CultureInfo.InvariantCulture, "{0}", value));
                                // Tabs go only between values, so a row of n columns holds n-1
                                // tabs.
                                if (x != matrixSize[1] - 1)
                                {
                                    Xwriter.WriteValue(string.Format("\t"));
                                }
                            }//end of x loop
                            Xwriter.WriteEndElement();//row
                        }//end of y loop
                        Xwriter.WriteEndElement();//data   
                    }
                    else if (dimension == 3)
                    {
                        // A 3-D matrix gets one data element per index of the third dimension,
                        // each holding matrixSize[0] rows of matrixSize[1] values. Any other
                        // dimension count leaves the plane element empty.
                        for (int j = 0; j < matrixSize[2]; ++j)
                        {
                            Xwriter.WriteStartElement("data");
                            for (int y = 0; y < matrixSize[0]; y++)
                            {
                                Xwriter.WriteStartElement("row");
                                for (int x = 0; x < matrixSize[1]; x++)
                                {
                                    object value = this.GetElement(y, x, j);
                                    Xwriter.WriteValue(string.Format(CultureInfo.InvariantCulture, "{0}", value));
                                    if (x != matrixSize[1] - 1)
                                    {
                                        Xwriter.WriteValue(string.Format("\t"));
                                    }
                                }//end of x loop
                                Xwriter.WriteEndElement();//row
                            }//end of y loop
                            Xwriter.WriteEndElement();//data
                        }
                    }
                    Xwriter.WriteEndElement();//plane
                }
                else if (Xutility.ProjectType == Xutility.FileType.BIN)
                {
                    Xwriter.WriteStartElement("data");
                    // FileNode is forced to true while the data element is built and restored to
                    // its earlier value at the end of this block.
                    bool save = FileNode;
                    FileNode = true;
                    // The target is the given path under the decompress folder with its extension
                    // changed to .bin: "mats/a.xml" becomes DecompressFolder/mats/a.bin.
                    string destfilename = Path.Combine(Xutility.DecompressFolder, path);
                    destfilename = Path.ChangeExtension(destfilename, ".bin");
                    // When the source is already a .bin file, it is copied whole only if the
                    // target is absent or the matrix is editable. The offset written is the
                    // matrix's existing position in that file, and index is neither read nor
                    // changed.
                    if (Path.GetExtension(matfileinfo.name).CompareTo(".bin") == 0)//came from a matrix file no need to wait
                    {
                        if (!File.Exists(destfilename) || this.isEditable == true)
                        {
                            // The ordinal name check skips copying a file onto itself, which
                            // File.Copy does not allow.
                            if (string.CompareOrdinal(matfileinfo.name, destfilename) != 0)
                                File.Copy(matfileinfo.name, destfilename, true);
                        }
                        Xutility.AddAttribute(Xwriter, "path", Path.ChangeExtension(path, ".bin"));
                        Xutility.AddAttribute(Xwriter, "offset", matfileinfo.pos);
                    }
                    else//finally came from the bigger zip file, this is the main part that requires to be saved
                    {
                        // An existing target of a non-editable matrix is extended instead of
                        // replaced: this matrix's bytes are written starting at byte position
                        // index. That lets several matrices share one .bin file at consecutive
                        // offsets.
                        if (File.Exists(destfilename) && this.isEditable == false)
                        {
                            FileStream fsrmatrixfile = new FileStream(destfilename, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                            BinaryWriter binrmatrixfile = new BinaryWriter(fsrmatrixfile);
                            binrmatrixfile.Seek((Int32)index, SeekOrigin.Begin);
                            matfileinfo.binr.BaseStream.Seek(0, SeekOrigin.Begin);
                            Int64 length = matfileinfo.binr.BaseStream.Length;
                            // The copy runs while holding this matrix's own lock, in 32867-byte
                            // chunks with one final partial chunk. A 70000-byte source is written
                            // as two full chunks (65734 bytes) followed by 4266 bytes.
                            lock (this)
                            {
                                while (length > 32867)
                                {
                                    binrmatrixfile.Write(binfiler.ReadBytes(32867));
                                    length -= 32867;
                                }
                                binrmatrixfile.Write(binfiler.ReadBytes((int)length));
                            }
                            binrmatrixfile.Flush();
                            binrmatrixfile.Close();
                        }
                        else
                        {
                            File.Copy(matfileinfo.name, destfilename, true);
                            // A whole-file copy puts this matrix at offset 0, so index restarts
                            // there before being advanced below.
                            index = 0;
                        }
                        Xutility.AddAttribute(Xwriter, "path", Path.ChangeExtension(path, ".bin"));
                        Xutility.AddAttribute(Xwriter, "offset", index);
                        // Index moves past this matrix's bytes so the next matrix written with the
                        // same variable lands right after it. Starting from 0 with a 4000-byte
                        // source, the next offset is 4000.
                        index += matfileinfo.binr.BaseStream.Length;
                    }

                    Xwriter.WriteEndElement();//data
                    FileNode = save;
                }

                // The headers size attribute follows the same 'X' format as the matrix size: 5 row
                // headers and 3 column headers give "5X3".
                sb.Remove(0, sb.Length);
                Xwriter.WriteStartElement("headers");
                for (i = 0; i < dimension - 1; i++)
                {
                    sb.AppendFormat("{0}X", headerList[i].Count);
                }
                sb.AppendFormat("{0}", headerList[dimension - 1].Count);
                Xutility.AddAttribute(Xwriter, "size", sb.ToString());
                sb.Remove(0, sb.Length);

                // hrDataType needs an entry for every header list. Each header entry is expected
                // to be an object[]; any other value makes the cast throw, and the method returns
                // Fail.
                for (int x = 0; x < headerList.Length; ++x)
                {
                    // A Copy header is written inline with its dimension, index and integer data
                    // type as attributes. Its values are tab-separated, formatted the same way as
                    // cell rows.
                    if (hrDataType[x] == HeaderCopyType.Copy)//just handle copy cases, for reference a seperate block is written out
                    {
                        for (int y = 0; y < headerList[x].Count; ++y)
                        {
                            object[] value = (object[])headerList[x][y];
                            Xwriter.WriteStartElement("header");
                            Xutility.AddAttribute(Xwriter, "headertype", Convert.ToString(x));
                            Xutility.AddAttribute(Xwriter, "index", Convert.ToString(y));
                            Xutility.AddAttribute(Xwriter, "datatype", (int)headerTypes[x][y]);
                            for (int z = 0; z < value.Length; z++)
                            {
                                Xwriter.WriteValue(string.Format(CultureInfo.InvariantCulture, "{0}", value[z]));
                                if (z != value.Length - 1)
                                {
                                    Xwriter.WriteValue(string.Format("\t"));
                                }
                            }
                            Xwriter.WriteEndElement();//header
                        }
                    }
                    else
                    {
                        // A non-copy dimension gets a single headerref element whose
                        // headerDatatype attribute joins the type codes with '|', for example
                        // "0|0|2". Its text is the integer HeaderCopyType, and no header values
                        // are stored here.
                        Xwriter.WriteStartElement("headerref");
                        sb.Remove(0, sb.Length);
                        for (int z = 0; z < headerList[x].Count; z++)
                        {
                            if (z != headerList[x].Count - 1)
                                sb.AppendFormat("{0}|", (int)headerTypes[x][z]);
                            else
                                sb.AppendFormat("{0}", (int)headerTypes[x][z]);
                        }
                        Xutility.AddAttribute(Xwriter, "headerDatatype", sb.ToString());
                        Xutility.AddAttribute(Xwriter, "dim", Convert.ToString(x));
                        Xwriter.WriteValue((int)hrDataType[x]);
                        Xwriter.WriteEndElement();//headerref
                    }
                }
                Xwriter.WriteEndElement();//headers

                // Ranges are written only if at least one exists. Type 0 is a row range, type 1 a
                // column range, and type 2 a block with separate row and column range strings.
                if (rowRanges.Count > 0 || colRanges.Count > 0 || ranges.Count > 0)
                {
                    Xwriter.WriteStartElement("ranges");
                    foreach (MatrixRowRange r in rowRanges)
                    {
                        Xwriter.WriteStartElement("range");
                        Xutility.AddAttribute(Xwriter, "type", "0");
                        Xutility.AddAttribute(Xwriter, "name", r.Name);
                        Xutility.AddAttribute(Xwriter, "range", r.Range);
                        // Colors go through the Color TypeConverter in invariant form, so the
                        // string parses back the same way regardless of the current culture.
                        TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));
                        Xutility.AddAttribute(Xwriter, "color", converter.ConvertToInvariantString(r.Color));
                        Xwriter.WriteEndElement();
                    }
                    foreach (MatrixColumnRange r in colRanges)
                    {
                        Xwriter.WriteStartElement("range");
                        Xutility.AddAttribute(Xwriter, "type", "1");
                        Xutility.AddAttribute(Xwriter, "name", r.Name);
                        Xutility.AddAttribute(Xwriter, "range", r.Range);
                        TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));
                        Xutility.AddAttribute(Xwriter, "color", converter.ConvertToInvariantString(r.Color));
                        Xwriter.WriteEndElement();
                    }
                    foreach (MatrixRange r in ranges)
                    {
                        Xwriter.WriteStartElement("range");
                        Xutility.AddAttribute(Xwriter, "type", "2");
                        Xutility.AddAttribute(Xwriter, "name", r.Name);
                        Xutility.AddAttribute(Xwriter, "rowrange", r.RangeShortString[0]);
                        Xutility.AddAttribute(Xwriter, "columnrange", r.RangeShortString[1]);
                        TypeConverter converter = TypeDescriptor.GetConverter(typeof(Color));
                        Xutility.AddAttribute(Xwriter, "color", converter.ConvertToInvariantString(r.HighlightColor));
                        Xwriter.WriteEndElement();
                    }
                    Xwriter.WriteEndElement();//ranges
                }

                // Design data is written when metadata isdesign is "true" or when the last '_'
                // segment of the internal name is "anova": "m_3_anova" yields "anova". A name
                // without '_' is compared whole.
                string designdata = GetMetadata("isdesign");
                string internalname = GetInternalName();
                string[] data;
                if (internalname.IndexOf('_') != -1)
                {
                    data = internalname.Split('_');
                    internalname = data[data.Length - 1];
                }
                if (designdata == "true" || internalname == "anova")
                {
                    Xwriter.WriteStartElement("designdata");
                    // A null design XML is written as an empty designdata element.
                    string desxml = GetDesignXML() ?? string.Empty;
                    // Only this exact UTF-8 declaration followed by CRLF is removed, so the design
                    // XML can sit inside the element. WriteRaw does not escape, so the remaining
                    // text must be well-formed markup.
                    desxml = desxml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n", "");
                    Xwriter.WriteRaw(desxml);
                    Xwriter.WriteEndElement();
                }

                Xwriter.WriteEndElement(); //matrix

                if (writeDeclearation == true)
                    Xwriter.WriteEndDocument();
                
                // The writer is flushed even when the document is left open, so the caller's
                // stream holds the complete matrix element.
                Xwriter.Flush();
            }
            catch (OutOfMemoryException ex)
            {
                // Out-of-memory failures get their own code and every other exception returns
                // Fail. Either way the stack trace is logged at debug level, and whatever was
                // already written stays in the writer.
                Logger.Log(ex.StackTrace, LogLevel.debug);
                return ErrorType.OutOfMemory;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.StackTrace, LogLevel.debug);
                return ErrorType.Fail;
            }
            return ErrorType.Success;
        }

        /// <summary>
        /// Free memory created in GetTMatrix. 
        /// Memory used directly from a dataset does not
        /// need to be freed.
        /// </summary>
        /// <param name="pMatrix">matrix to free</param>
        public static void FreeTMatrix(TMatrix pMatrix)
        {
            // Memory is released only when the id is neither 1000 nor 2000 and the pointer is
            // non-zero. aData is zeroed on pMatrix after the free.
            if (pMatrix.id != 1000 && pMatrix.id != 2000 && pMatrix.aData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pMatrix.aData);
                pMatrix.aData = IntPtr.Zero;
                // The size is computed in long to avoid int overflow. The pressure removed is the
                // float count times the size of a float: 2 planes × 10 columns × 5 rows = 100
                // floats, or 400 bytes. A zero total skips the call.
                long total = (long)pMatrix.NumPlanes * (long)pMatrix.NumColumns * (long)pMatrix.NumRows;
                if (total > 0)
                    GC.RemoveMemoryPressure(total * Marshal.SizeOf(typeof(float)));
            }
        }

       
        /// <summary>
        /// If the matrix is Float or column type has Float then returns the count of missing values
        /// else threathen as if not missing (even if it has category columns)
        /// </summary>
        public static int GetMissingCount(IMatrix inputMatrix, int col)
        {
            // Counts the NaN cells in column col across all rows; the result is 0 for an empty
            // matrix.
            int retVal = 0;
            for (int r = 0; r < inputMatrix.GetSize(0); r++)
            {
                // The type test sits inside the row loop, so a non-float column logs the debug
                // message once per row and adds nothing to the count.
                if (inputMatrix.GetColumnDataType(col) == DataType.Float || inputMatrix.GetDataType() == DataType.Float)
                {
                    if (inputMatrix.IsNAN(r, col))
                    {
                        retVal++;
                    }
                }
                else
                {
                    Logger.Log("Matrix.IsMissing got a non-FLOAT value to test, try using IsMissingCategorical", LogLevel.debug);
                }
            }
            return retVal;
        }

        /// <summary>
        /// If the matrix is Float or column type has Float then returns isMissing
        /// else threathen as if not missing (even if it has category columns)
        /// </summary>
        public static bool IsMissing(IMatrix inputMatrix)
        {
            // A null matrix counts as missing. Otherwise the method returns at the first NaN in
            // any column that is Float, or in every column when the whole matrix is Float.
            // Non-float columns are skipped after a log entry, and an empty matrix returns false.
            if (inputMatrix == null)
                return true;

            for (int c = 0; c < inputMatrix.GetSize(1); ++c)
            {
                if (inputMatrix.GetColumnDataType(c) == DataType.Float || inputMatrix.GetDataType() == DataType.Float)
                {
                    for (int r = 0; r < inputMatrix.GetSize(0); r++)
                    {
                        if (inputMatrix.IsNAN(r, c))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    Logger.Log("Matrix.IsMissing got a non-FLOAT value to test, try using IsMissingCategorical", LogLevel.debug);
                }
            }
            return false;
        }

        /// <returns>True if Matrix is of type float or if its of type NONE and all its columns are of type float</returns>
        public static bool IsDouble(IMatrix inputMatrix)
        {
            // A None-typed matrix qualifies only if every column is Float; with zero columns the
            // loop never runs and the result is true. Any other matrix-wide type returns false.
            if (inputMatrix.GetDataType() == DataType.Float)
            {
                return true;
            }
            else if (inputMatrix.GetDataType() == DataType.None)
            {
                for (int i = 0; i < inputMatrix.GetSize(1); ++i)
                {
                    if (inputMatrix.GetColumnDataType(i) != DataType.Float)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <returns>True if Matrix os of type Catogary or if its of type NONE and all its columns are of type Category</returns>
        public static bool IsCategory(IMatrix inputMatrix)
        {
            // Same rule as IsDouble but for Category: a None-typed matrix with zero columns also
            // returns true.
            if (inputMatrix.GetDataType() == DataType.Category)
            {
                return true;
            }
            else if (inputMatrix.GetDataType() == DataType.None)
            {
                for (int i = 0; i < inputMatrix.GetSize(1); ++i)
                {
                    if (inputMatrix.GetColumnDataType(i) != DataType.Category)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Either matrix is of type DataType.Category
        /// Or the matrix datatype is DataType.None and atleast one column is DataType.Category
        /// </summary>
        /// <param name="inputMatrix">input matrix </param>
        public static bool HasCategory(IMatrix inputMatrix)
        {
            // Unlike IsCategory, one Category column is enough here, and a None-typed matrix with
            // zero columns returns false.
            if (inputMatrix.GetDataType() == DataType.Category)
            {
                return true;
            }
            else if (inputMatrix.GetDataType() == DataType.None)
            {
                for (int i = 0; i < inputMatrix.GetSize(1); ++i)
                {
                    if (inputMatrix.GetColumnDataType(i) == DataType.Category)
                        return true;
                }
            }
            return false;
        }

        /// <param name="inputMatrix">input matrix </param>
        /// <returns>The number or columns that have DataType.Category</returns>
        public static int GetCategoryColumnCount(IMatrix inputMatrix)
        {
            // Only per-column types are read, whatever the matrix-wide type is.
            int catColCount = 0;
            for (int i = 0; i < inputMatrix.GetSize(1); ++i)
            {
                if (inputMatrix.GetColumnDataType(i) == DataType.Category)
                    catColCount++;
            }
            return catColCount;
        }

        /// <param name="inputMatrix">input matrix </param>
        /// <returns>Dictionary where key is the column index and values are the column headers of the columns that have Category datatype</returns>
        public static Dictionary<int, string> GetCategoryColumnHeaders(IMatrix inputMatrix)
        {
            // The header is read from dimension 1, header row 0, at column c, and a null header
            // maps to an empty string. If columns 1 and 3 are Category, the result has keys 1 and
            // 3.
            Dictionary<int, string> retVal = new Dictionary<int, string>();
            for (int c = 0; c < inputMatrix.GetSize(1); ++c)
            {
                if (inputMatrix.GetColumnDataType(c) == DataType.Category)
                {
                    object header = inputMatrix.GetHeader(1, 0, c);
                    string column = header == null ? string.Empty : header.ToString();
                    retVal.Add(c, column);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Iterates over the matrix, extracting all the categories
        /// If the matrix is NOT of type CATEGORY then threathen as if not missing
        /// </summary>
        /// <param name="inputMatrix">The matrix to check</param>
        /// <returns>Whether the input matrix has any missing cateogry values</returns>
        public static bool IsMissingCategorical(IMatrix inputMatrix)
        {
            // Every cell is expected to hold a Category. A cell that is null or of another type
            // makes the cast or the Value access throw, and that is reported as missing too.
            for (int rowIndex = 0; rowIndex < inputMatrix.GetSize(0); ++rowIndex)
            {
                for (int colIndex = 0; colIndex < inputMatrix.GetSize(1); ++colIndex)
                {
                    try
                    {
                        Category category = (Category)inputMatrix.GetElement(rowIndex, colIndex);
                        // CompareTo returning 0 against NaN means the cell holds the missing-value
                        // category.
                        if (category.Value.CompareTo(Single.NaN) == 0)
                        {
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <param name="dim">dimension name 0/1</param>
        /// <param name="index">index of the column/row for the dimension variable</param>
        /// <returns>true if all the columns/rows in the matrix are missing</returns>
        public bool IsAllMissing(int dim, int index)
        {
            // The scan stops at the first non-NaN cell. So reaching the count check means every
            // cell in the row or column was NaN: a row NaN, NaN, NaN gives count 3, equal to 3
            // columns, so true.
            int count = 0;
            if (dim == 0)
            {
                // An index past the end, or a dim other than 0 or 1, returns false. A row with
                // zero columns gives count 0, which equals the size, so it returns true.
                if (index < GetSize(0))
                {
                    for (int j = 0; j < matrixSize[1]; j++)
                    {
                        if (IsNAN(index, j))
                            count++;
                        else
                            return false;
                    }
                }
                else
                    return false;
                if (count == matrixSize[1])
                    return true;
                return false;
            }
            else if (dim == 1)
            {
                if (index < GetSize(1))
                {
                    for (int i = 0; i < matrixSize[0]; i++)
                    {
                        if (IsNAN(i, index))
                            count++;
                        else
                            return false;
                    }
                }
                else
                    return false;
                if (count == matrixSize[0])
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// checks whether the matrix contains all missing values it only works for type float
        /// </summary>
        /// <returns>true when all the values are missing</returns>
        public unsafe bool IsAllMissing()
        {
            // Only Float matrices are checked; any other type returns false. An empty Float matrix
            // has no elements to test and returns true.
            if (GetDataType() == DataType.Float)
            {
                long total = GetElementCount();
                // In memory the floats are read straight from the native buffer. In file mode each
                // value goes through the indexer, which seeks in the .bin file for every element.
                if (filemode == false)
                {
                    float* plnptr = (float*)matrixData.ToPointer();
                    for (long k = 0; k < total; ++k)
                    {
                        try
                        {
                            if (!Single.IsNaN(*(plnptr + k)))
                                return false;
                        }
                        catch
                        {
                            // A read that throws ends the check with false, as if a value were
                            // present.
                            return false;
                        }
                    }
                }
                else
                {
                    for (long k = 0; k < total; ++k)
                    {
                        try
                        {
                            if (!Single.IsNaN(this[(int)k]))
                                return false;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <param name="matrix">matrix to check</param>
        /// <returns>true if the columns in the matrix are found to have full missing values</returns>
        public static bool HasFullColumnMissing(IMatrix matrix)
        {
            // Only 2-D matrices are checked, and a 3-D matrix returns false. The result is true as
            // soon as one column is entirely NaN.
            if (matrix.GetDimensionCount() == 2)
            {
                int cols = (int)matrix.GetSize(1);
                for (int i = 0; i < cols; i++)
                {
                    if (matrix.IsAllMissing(1, i))
                        return true;
                }
                return false;
            }
            return false;
        }

        /// <param name="dimension">dimesnion variable 0/1</param>
        /// <param name="index">index of the row or column within the dimension</param>
        /// <returns>returns true if the row or the column containd even single missing value</returns>
        public bool HasMissing(int dimension, int index)
        {
            // Dimension 0 scans row index across all columns and dimension 1 scans column index
            // across all rows; any other dimension returns false. The first NaN ends the scan with
            // true.
            if (dimension == 0)
            {
                long ccount = GetSize(1);
                for (int j = 0; j < ccount; j++)
                {
                    if (IsNAN(index, j))
                        return true;
                }
            }
            else if (dimension == 1)
            {
                long rcount = GetSize(0);
                for (int i = 0; i < rcount; i++)
                {
                    if (IsNAN(i, index))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether all the values in the column are same
        /// </summary>
        /// <param name="dim">Dimention of the matrix </param>
        /// <param name="index">The index of the column in the matrix</param>
        /// <returns>true when all the values are same in the column</returns>
        public bool IsConstant(int dim, int index)
        {
            // NaN cells other than the reference are ignored. If the reference value itself is
            // NaN, any non-NaN cell differs from it and the result is false.
            Single firstValue = 0;
            if (dim == 0)
            {
                // A row of only one column is never reported as constant.
                if (GetSize(1) == 1)
                    return false;
                if (index < GetSize(0))
                {
                    int j = 0;
                    // The reference is the row's first Float column. If no column is Float, j ends
                    // at the column count, the comparison loop never runs, and the result is true.
                    for (j = 0; j < matrixSize[1]; j++)
                    {
                        if (this.columnDataType[j] == DataType.Float)
                        {
                            firstValue = (Single)Convert.ToDouble(GetElement(index, j));
                            break;
                        }
                    }
                    // Only Float columns are compared, starting from the reference column. A row
                    // 2, "a", 2, NaN, with the string column skipped, is constant.
                    for (int k = j; k < matrixSize[1]; k++)
                    {
                        if (this.columnDataType[k] == DataType.Float)
                        {
                            Single value = (Single)Convert.ToDouble(GetElement(index, k));
                            if (!Single.IsNaN(value) && firstValue != value)
                                return false;
                        }
                    }
                    return true;
                }
                return false;
            }
            else if (dim == 1)
            {
                // A column of only one row is never reported as constant, nor is a Category,
                // DateTime or String column.
                if (GetSize(0) == 1)
                    return false;
                if (columnDataType[index] == DataType.Category || columnDataType[index] == DataType.DateTime || columnDataType[index] == DataType.String)
                    return false;
                if (index < GetSize(1))
                {
                    // Row 0 is the reference and rows 1 onward are compared with it: a column 3,
                    // NaN, 3 is constant, while 3, 4 is not.
                    firstValue = (Single)Convert.ToDouble(GetElement(0, index));
                    for (int j = 1; j < matrixSize[0]; j++)
                    {
                        Single value = (Single)Convert.ToDouble(GetElement(j, index));
                        if (!Single.IsNaN(value) && firstValue != value)
                            return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores the xml data for designdata information
        /// </summary>
        /// <param name="desxml">xml data of the design data</param>
        public void SetDesignXML(string desxml)
        {
            // Write reads this value back through GetDesignXML when it emits the designdata
            // element.
            this.designXML = desxml;
        }

        /// <summary>Gets the XML that was set on this data structure. This may return null.</summary>
        public string GetDesignXML()
        {
            return designXML;
        }

        /// <summary>
        /// Parse the metadata information and verify if any preatreatments were applied. 
        /// </summary>
        /// <param name="appRef">application reference</param>
        /// <param name="getExtraInfo">if true will return the extra information about the pretreatment like the range</param>
        /// <returns>string collection representing the list of pretreatment applied.  Emmpty list on failure or null objects </returns>
        public List<string> GetAppliedPretreatments(IApplication appRef, bool getExtraInfo)
        {
            // The result is empty unless metadata numpretreat parses to 1 or more. The entries
            // pretreatment1 through pretreatmentN are then read in order, and a missing or null
            // entry is skipped.
            List<string> appliedPretreatments = new List<string>();
            Dictionary<string, string> meta = GetAllMetadata();
            int numPretreats = 0;
            if (meta != null && meta.ContainsKey("numpretreat") && meta["numpretreat"] != null && int.TryParse(meta["numpretreat"], out numPretreats) && numPretreats >= 1)
            {
                for (int i = 1; i <= numPretreats; i++)
                {
                    string pret = "pretreatment" + i.ToString();

                    if (meta.ContainsKey(pret) && meta[pret] != null)
                    {
                        string pretreatString = meta[pret];
                        // Each entry is a ';'-separated list of KEY=value pairs. CREATOR names the
                        // plugin, which must also be an ITransform.
                        string[] tempArray = ParsePretreatmentString(pretreatString);
                        string tempCreator = GetParameterValue("CREATOR", tempArray);
                        IPlugin pluginObject = appRef.GetPluginManager().GetPluginByName(tempCreator);

                        if (pluginObject != null)
                        {
                            ITransform transform = (ITransform)pluginObject;
                            // Only automatic pretreatments are listed, each by its TRANS value.
                            if (transform.IsAutopretreatment())
                            {
                                string tempTransName = GetParameterValue("TRANS", tempArray);
                                // With extra info a name reads like "X, Row range : 1-10, Column
                                // range : 2-5, " followed by the URS value. An absent key adds
                                // nothing, because concatenating null adds an empty string.
                                if (getExtraInfo)
                                {
                                    tempTransName += ", Row range : ";
                                    tempTransName += GetParameterValue("ROWRANGE", tempArray);
                                    tempTransName += ", Column range : ";
                                    tempTransName += GetParameterValue("COLRANGE", tempArray);
                                    tempTransName += ", ";
                                    tempTransName += GetParameterValue("URS", tempArray);
                                }
                                appliedPretreatments.Add(tempTransName);
                            }
                        }
                    }
                }//foreach(string pret...
            }//if(meta==null...
            return appliedPretreatments;
        }

        /// <summary>
        /// Replays the automatic pretreatments listed in pretreatregistered, in ascending
        /// pretreatment number, starting from this matrix. The result wraps only the final matrix;
        /// null is returned when nothing ran or when any step fails.
        /// </summary>
        public IResult ApplyPretreatment(Dictionary<string, string> parameters, IApplication mainAppRef)
        {
            IMatrix filteredMatrix = this;
            IMatrix outMatrix = null;
            IResult auxResult = null;
            List<int> autoPretreatmentList;
            int numPretreats = 0;
            string pretreatmentList = string.Empty;

            if (DictionaryContains(parameters, "numpretreat")
                && int.TryParse(parameters["numpretreat"], out numPretreats)
                && DictionaryContains(parameters, "pretreatregistered"))
            {
                pretreatmentList = parameters["pretreatregistered"];
                autoPretreatmentList = RangeParserControl.GetList(pretreatmentList);
                
                //list indexed but starting with 0, -->update to 1 (auto pretreatments always start at 1)
                for (int j = 0; j < autoPretreatmentList.Count; j++)
                {
                    autoPretreatmentList[j]++;
                }

                for (int i = 1; i <= numPretreats; i++)
                {
                    if (autoPretreatmentList.Contains(i))
                    {
                        string pret = "pretreatment" + i.ToString();

                        if (DictionaryContains(parameters, pret))
                        {
                            string pretreatString = parameters[pret];
                            string[] tempArray = ParsePretreatmentString(pretreatString);
                            string tempCreator = GetParameterValue("CREATOR", tempArray);
                            IPluginManager pMan = mainAppRef.GetPluginManager();
                            IPlugin pluginObject = pMan.GetPluginByName(tempCreator);

                            if (pluginObject != null)
                            {
                                try
                                {
                                    ITransform pluginTransform = (ITransform)pluginObject;
                                    Dictionary<string, string> satOptions = new Dictionary<string, string>();
                                    foreach (string optionPair in tempArray)
                                    {
                                        // Only entries that split into exactly one key and one
                                        // value are kept, so a value containing '=' is dropped. A
                                        // repeated key makes Add throw, which ends the whole call
                                        // with null.
                                        string[] valuePair = optionPair.Trim().Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                                        if (valuePair.Length == 2)
                                        {
                                            string parameter = valuePair[0];
                                            string value = valuePair[1];

                                            satOptions.Add(parameter, value);
                                        }
                                    }
                                    //Rule: a full unfolding (columnwise) must be possible
                                    int originalColumnCount = Convert.ToInt32(satOptions["COLS"]);
                                    // COLS and COLRANGE must both be present, or the lookup throws
                                    // and the method returns null. Both sizes are taken from this
                                    // matrix, not from the output of earlier steps.
                                    int currentColumnCount = RangeParserControl.GetList(satOptions["COLRANGE"]).Count;
                                    // If the column count no longer matches COLS but does match
                                    // the COLRANGE count, COLRANGE is rewritten to cover all
                                    // current columns. For COLS 10, COLRANGE "3-7" and a 5-column
                                    // matrix, it becomes "1-5".
                                    if (this.GetSize(1) != originalColumnCount && this.GetSize(1) == currentColumnCount)
                                    {
                                        satOptions["COLRANGE"] = "1-" + currentColumnCount;
                                    }
                                    // The row range always spans every current row: 20 rows give
                                    // "1-20".
                                    satOptions["ROWRANGE"] = "1-" + this.GetSize(0);

                                    if (pluginTransform.IsAutopretreatment())
                                    {
                                        //apply the pretreatment
                                        auxResult = pluginTransform.ApplyTransform(filteredMatrix, satOptions);

                                        // An empty or null transform result stops the chain and
                                        // discards every earlier step.
                                        if (auxResult != null && auxResult.GetMatrixCount() > 0)
                                        {
                                            outMatrix = auxResult.GetMatrix(0);
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    }
                                    // A step's output becomes the input of the next listed
                                    // pretreatment.
                                    filteredMatrix = outMatrix;
                                }
                                catch (Exception)
                                {
                                    return null;
                                }
                            }
                            else
                            {

                                // A CREATOR name that the plugin manager cannot resolve also
                                // aborts the whole chain.
                                return null;

                            }
                        }
                    }
                }//end loop over pretreatments
            }
            // The returned Result is named after the final matrix and holds it as a single root
            // node.
            if (outMatrix != null)
            {
                auxResult = new Result(outMatrix.GetName());
                Node auxNode = new Node(outMatrix);
                auxResult.AddRootNode(auxNode);
            }
            return auxResult;
        }

        private bool DictionaryContains(Dictionary<string, string> parameters, string key)
        {
            // True only when the dictionary exists and the key is present with a non-null value; a
            // null dictionary gives false.
            if (parameters != null && parameters.ContainsKey(key) && parameters[key] != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private string[] ParsePretreatmentString(string preatmentString)
        {
            if (preatmentString != null)
            {
                // Empty pieces are dropped: "A=1;;B=2;" gives ["A=1", "B=2"]. A null input returns
                // null.
                string[] tempArray = preatmentString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                return tempArray;
            }
            return null;
        }

        private string GetParameterValue(string parameter, string[] paramArray)
        {
            // The first matching entry wins. With a null parameter, a null array or an empty
            // array, the result is null.
            if (parameter != null && paramArray != null && paramArray.Length > 0)
            {
                foreach (string str in paramArray)
                {
                    // The key match ignores case and leading spaces. The value is cut at key
                    // length + 1 from the trimmed entry.
                    if (str.Trim().StartsWith(parameter + "=", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // " trans=Scale" matched against "TRANS" yields "Scale". Because the match
                        // includes '=', an entry "TRANSX=..." does not match "TRANS".
                        return str.Trim().Substring(parameter.Length + 1);
                    }
                }
            }
            return null;
        }

        /// <returns>Returns a matrix that has exactly 1 column with type string and the specified warningString</returns>
        public static IMatrix CreateWarningMatrix(string warningString)
        {
            // The result is a 1×1 String matrix named "Warnings", tagged with metadata
            // type=warnings, whose single cell holds the text.
            IMatrix retVal = new Matrix("Warnings", DataType.String, 1, 1);
            retVal.SetMetadata("type", "warnings");

            retVal.SetElement(warningString, 0, 0);
            return retVal;
        }

        public int GetCategory(int index, ref List<Category> categoryList, ref int[] columnData)
        {
            // The column qualifies if the whole matrix is Category or just that column is. A
            // qualifying column with no stored category list throws ArgumentException, and any
            // other column throws a plain Exception.
            if ((this.dataType == DataType.Category) || (this.columnDataType[index] == DataType.Category))
            {
                if (catList.ContainsKey(index) == false)
                {
                    throw new ArgumentException("No category data for given index.");
                }
                // The list handed back is the stored list object itself, so later changes by the
                // caller also change the matrix's categories.
                categoryList = catList[index];
                columnData = new int[matrixSize[0]];
                for (int i = 0; i < matrixSize[0]; i++)
                {
                    // Codes are read from the flat row-major storage at row × columns + index:
                    // with 3 columns, row 2 of column 1 is element 7. Each float is converted to
                    // an int code.
                    columnData[i] = Convert.ToInt32(this[(int)(i * matrixSize[1] + index)]);
                }
            }
            else
            {
                throw new System.Exception("Matrix does not have category column for given index.");
            }
            return 0;
        }

        public int SetCategory(int index, List<Category> categoryList, int[] columnData)
        {
            // Returns -1 for a negative index or a null list or column array. A column array whose
            // length differs from the row count throws.
            if (index < 0 || categoryList == null || columnData == null)
            {
                return -1;
            }
            if (columnData.Length != matrixSize[0])
            {
                throw new IndexOutOfRangeException("column data is either less or more");
            }

            if (catList == null)
            {
                catList = new Dictionary<int, List<Category>>();
            }
            // A list already stored for this column is replaced, not merged.
            if (catList.ContainsKey(index))
            {
                catList[index] = categoryList;
            }
            else
                catList.Add(index, categoryList);

            // The list must end up holding a missing-value category, one whose Value is NaN.
            bool hasMissingCategory = false;
            for (int i = 0; i < categoryList.Count; i++)
            {
                if (categoryList[i].Value.CompareTo(Single.NaN) == 0)
                {
                    hasMissingCategory = true;
                    break;
                }
            }

            // When none exists, a NaN category with an empty label is appended to the caller's own
            // list, since that same object is stored. A list A, B therefore becomes A, B, (NaN,
            // "").
            if (!hasMissingCategory)
            {
                Category category = new Category();
                category.Label = string.Empty;
                category.Value = Single.NaN;

                categoryList.Add(category);
            }

            // Each code is written into the column, one per row, through SetElement.
            for (int i = 0; i < columnData.Length; ++i)
            {
                this.SetElement(columnData[i], i, index);
            }
            return 0;
        }


        /// <summary>
        /// if your not using this method memory will not be expanded
        /// </summary>
        public unsafe float this[int index]
        {
            get
            {
                // In memory the flat float buffer is indexed directly.
                if (filemode == false)
                {
                    float* pFloat = (float*)matrixData.ToPointer();
                    return pFloat[index];
                }
                else
                {
                    // In file mode the float sits 4 bytes per element after the matrix's start
                    // position: with pos 128, element 10 is read from byte 168.
                    long seek = index * 4 + matfileinfo.pos;
                    binfiler.BaseStream.Seek(seek, SeekOrigin.Begin);
                    return ReadFLOAT();
                }
            }
            set
            {

            }
        }
    }
}
