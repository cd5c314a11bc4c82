/*
 * Stores and reads single cells of a matrix whose values are 4-byte floats, kept either in an
 * unmanaged buffer (matrixData) or in a binary file (binfilew/binfiler). A side dictionary,
 * matStrData, holds text and exact date strings under the same flat offset. SetElement and
 * GetElement share one row-major offset calculation over the reversed size array matrixSizeR. The
 * class also keeps three lists of named selections (general, row and column ranges), giving each a
 * unique name and a ColorMap colour when it is registered. It holds metadata and per-dimension
 * keep-out strings, which are mirrored into metadata and can be pushed to a parent matrix, and
 * UpdateMatrix rebuilds shape, types, headers and storage by copying another IMatrix. The filemode
 * flag picks the storage path: SetFileInfo turns it on and frees the buffer, while SetRawDataArray
 * and UpdateMatrix turn it off.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;

using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public partial class Matrix:IMatrix
    {
        /// <summary>
        /// Writes one cell, and the number of indices must equal dimension or the call throws.
        /// Every value ends up as a float in the numeric slot at the computed offset. String and
        /// None columns also keep their text in matStrData, category columns store the validated
        /// code, and date columns store Ticks plus round-trip text. When filemode is off and
        /// matrixData is zero, the numeric write is skipped without error.
        /// </summary>
        public unsafe void SetElement(Object value, params long[] indices)
        {
            if (dimension == indices.Length)
            {
                // Reverses the caller's array in place so indices line up with matrixSizeR, which
                // holds the sizes in reverse order. A caller passing its own long[] sees it
                // reversed afterwards. Every later use of indices in this method sees the reversed
                // order, in which indices[0] and indices[dimension - 2] are the column of a 2-D
                // matrix.
                Array.Reverse(indices);

                int offset = 0;
                // Builds a row-major flat offset: each index is range-checked against its size,
                // then multiplied by the sizes of all faster-varying dimensions. For a 3x4 matrix,
                // matrixSizeR is {4, 3} and element (2, 1) reverses to {1, 2}. The pass with j = 1
                // gives 2 * 4 = 8, j = 0 adds 1, so the offset is 9.
                for (long j = dimension - 1; j >= 0; j--)
                {
                    int index = (int)indices[j];
                    if (index >= 0 && index < matrixSizeR[j])
                    {
                        for (long i = j - 1; i >= 0; i--)
                        {
                            index = index * (int)matrixSizeR[i];
                        }

                        offset = offset + index;
                    }
                    else
                    {
                        throw new Exception("Invalid matrix indices.");
                    }
                }

                // A Category instance is never accepted here; a category cell is set by passing
                // the integer code of an entry in that column's category list.
                if (value is Category)
                {
                    throw new Exception("Invalid object.");
                }

                int intValue;
                bool isCategory = false;
                // Category validation applies only to 2-D access. The value must convert to an int
                // from 0 to catList[column].Count - 1, so for a column with three categories, 2 is
                // stored as 2 and 3 is rejected. Any conversion failure, including the inner
                // out-of-range throw, surfaces through the catch as the same Invalid data
                // exception.
                if (indices.Length == 2)
                {
                    if (dataType == DataType.Category || columnDataType[indices[dimension - 2]] == DataType.Category)
                    {
                        try
                        {
                            intValue = Convert.ToInt32(value);
                            if (intValue >= 0 && intValue < catList[(int)indices[0]].Count)
                            {
                                value = intValue;
                            }
                            else
                            {
                                throw new Exception("Invalid data.");
                            }
                        }
                        catch
                        {
                            throw new Exception("Invalid data.");
                        }
                        // Marks the value as already validated, so the string and date branches
                        // below leave it alone and the numeric code is what gets stored.
                        isCategory = true;
                    }
                }

                string strValue;
                DateTime temp;
                // String and None columns keep the text form in matStrData under the cell offset,
                // overwriting earlier text, and null becomes an empty string. GetElement returns
                // this text in preference to the numeric slot, which is set to NaN here.
                if (!isCategory && (columnDataType[indices[dimension - 2]] == DataType.String || columnDataType[indices[dimension - 2]] == DataType.None))
                {
                    strValue = value == null ? string.Empty : value.ToString();
                    // A float NaN would otherwise be stored as its ToString text, so it is mapped
                    // to empty and a missing number reads back as an empty string. float.CompareTo
                    // treats NaN as equal to NaN, which is why this test matches where == would
                    // not.
                    if (value != null && value.GetType() == typeof(float))
                    {
                        if (((float)value).CompareTo(float.NaN) == 0)
                        {
                            strValue = string.Empty;
                        }
                    }

                    if (matStrData.ContainsKey(offset))
                    {
                        this.matStrData[offset] = strValue;
                    }
                    else
                    {
                        this.matStrData.Add(offset, strValue);
                    }
                    value = float.NaN;//set lower 4 bytes to nan for str type data
                }
                else if (!isCategory && indices.Length == 2)
                {
                    // Dates keep their exact round-trip text in matStrData; the numeric slot holds
                    // their Ticks cast to float, which keeps only about 7 significant digits. Null
                    // or unconvertible values become NaN, meaning missing.
                    if (dataType == DataType.DateTime || columnDataType[indices[dimension - 2]] == DataType.DateTime)
                    {
                        // Old exact text is dropped first so the Add below cannot hit a duplicate
                        // key. It also means a null or unconvertible date leaves no stale text for
                        // GetElement to return.
                        matStrData.Remove(offset);
                        try
                        {
                            if (value != null)
                            {
                                temp = Convert.ToDateTime(value);
                                value = (float)temp.Ticks;
                                matStrData.Add(offset, temp.ToString("o", System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                value = float.NaN;
                            }
                        }
                        catch
                        {
                            value = float.NaN;
                        }
                    }
                }

                //set element value
                float floatTemp;
                // Normalises whatever is left to one float. Null becomes NaN and a boxed float is
                // used as is. Anything else goes through ToString and float.TryParse in the
                // current culture: a category code 2 becomes 2f, the text 1.5 becomes 1.5f where
                // the culture uses a dot, and unparsable text becomes NaN.
                if (value == null)
                {
                    floatTemp = float.NaN;
                }
                else if (value.GetType() == typeof(float))
                {
                    floatTemp = (float)Convert.ToDouble(value);
                }
                else if (!float.TryParse(value.ToString(), out floatTemp))
                {
                    floatTemp = float.NaN;
                }

                if (filemode)
                {
                    // Each cell takes four bytes after the matrix's start position in the file, so
                    // offset 9 with matfileinfo.pos 100 is written at byte 136; the position is
                    // computed in int.
                    int pos = offset * 4 + (int)matfileinfo.pos;
                    binfilew.Seek(pos, SeekOrigin.Begin);
                    binfilew.Write(floatTemp);
                }
                else
                {
                    // Without a buffer the write is skipped silently, while GetElement throws
                    // IndexOutOfRangeException in the same situation.
                    if (matrixData != IntPtr.Zero)
                    {
                        float* rawData = (float*)matrixData.ToPointer();
                        rawData[offset] = floatTemp;
                    }
                }
                return;
            }
            else
            {
                throw new Exception("Invalid matrix indices.");
            }
        }

        /// <summary>
        /// Read-only two-index indexer. Each call builds a fresh params array, so the in-place
        /// reversal inside GetElement never reaches the caller.
        /// </summary>
        public object this[long row, long column] { get { return GetElement(row, column); } }

        /// <summary>
        /// Reads one cell, with a return type that depends on the column. Date columns give a
        /// DateTime or null, and category columns give the entry from that column's category list.
        /// Otherwise the result is the stored text when matStrData has an entry for the offset, or
        /// else the boxed float. The number of indices must equal dimension.
        /// </summary>
        public unsafe object GetElement(params long[] indices)
        {
            if (dimension == indices.Length)
            {
                Array.Reverse(indices);
                int offset = 0;
                // Same row-major offset as SetElement, so both methods address the same slot in
                // the buffer, the file and matStrData.
                for (long j = dimension - 1; j >= 0; j--)
                {
                    int index = (int)indices[j];
                    // An index of -1 is accepted and read as 0, so (-1, 2) returns the same cell
                    // as (0, 2); SetElement has no such mapping and throws on -1.
                    if (index == -1)
                    {
                        index = 0;
                    }

                    if (index >= 0 && index < matrixSizeR[j])
                    {
                        for (long i = j - 1; i >= 0; i--)
                        {
                            index = index * (int)matrixSizeR[i];
                        }

                        offset = offset + index;
                    }
                    else
                    {
                        throw new Exception("Invalid matrix indices.");
                    }
                }

                float data;
                long pos;

                if (indices.Length == 2)
                {
                    // Date columns prefer the exact round-trip text written by SetElement, parsed
                    // with RoundtripKind so its Kind survives. Only when that text is absent or
                    // unparsable is the float slot used.
                    if (dataType == DataType.DateTime || columnDataType[indices[dimension - 2]] == DataType.DateTime)
                    {
                        DateTime exact;
                        if (matStrData.ContainsKey(offset) && DateTime.TryParse(matStrData[offset], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out exact))
                        {
                            return exact;
                        }
                        data = float.NaN;
                        if (filemode)
                        {
                            pos = offset * 4 + matfileinfo.pos;
                            binfiler.BaseStream.Seek(pos, SeekOrigin.Begin);
                            data = ReadFLOAT();
                        }
                        else
                        {
                            if (matrixData != IntPtr.Zero)
                            {
                                float* rawData = (float*)matrixData.ToPointer();
                                data = rawData[offset];
                            }
                            else
                            {
                                throw new IndexOutOfRangeException("Invalid index.");
                            }
                        }

                        // NaN marks a missing date and is returned as null. Any other value
                        // without exact text is read back as Ticks, subject to float rounding.
                        if (data.CompareTo(float.NaN) != 0)
                        {
                            return new DateTime((long)data);
                        }
                        else
                        {
                            return null;
                        }

                    }
                }


                if (indices.Length == 2)
                {
                    // Category cells hold a numeric code that is turned back into the entry at
                    // that position in the column's category list. A code that cannot be resolved
                    // throws: Convert.ToInt32 fails on NaN, an out-of-range code fails the bounds
                    // test, and both are rethrown as IndexOutOfRangeException. So a missing
                    // category cell throws rather than returning null.
                    if (dataType == DataType.Category || columnDataType[indices[dimension - 2]] == DataType.Category)
                    {
                        data = float.NaN;
                        if (filemode)
                        {                            
                            pos = offset * 4 + matfileinfo.pos;                            
                            binfiler.BaseStream.Seek(pos, SeekOrigin.Begin);
                            data = ReadFLOAT();
                        }
                        else
                        {
                            if (matrixData != IntPtr.Zero)
                            {
                                float* rawData = (float*)matrixData.ToPointer();
                                {
                                    data = rawData[offset];
                                }

                            }
                            else
                            {
                                throw new IndexOutOfRangeException("Invalid index.");
                            }
                        }

                        try
                        {
                            int intValue = Convert.ToInt32(data);
                            if (intValue >= 0 && intValue < catList[(int)indices[0]].Count)
                            {
                                return this.catList[(int)indices[0]][intValue];
                            }
                            else
                            {
                                throw new IndexOutOfRangeException("Invalid index.");
                            }
                        }
                        catch
                        {
                            throw new IndexOutOfRangeException("Invalid index.");
                        } 
                    }
                }

                //get none category element
                if (filemode)
                {
                    // Get string
                    if (matStrData.ContainsKey(offset))
                    {
                        return matStrData[offset];
                    }
                    else
                    {
                        // Reads the four-byte float at the same file position SetElement writes to
                        // and returns it boxed as a float.
                        pos = offset * 4 + matfileinfo.pos;
                        binfiler.BaseStream.Seek(pos, SeekOrigin.Begin);

                        return ReadFLOAT();
                    }
                }
                else
                {
                    // Text stored by SetElement for string or None columns wins over the numeric
                    // slot, which holds NaN for those cells.
                    if (matStrData.ContainsKey(offset))
                    {
                        return matStrData[offset];
                    }

                    if (matrixData != IntPtr.Zero)
                    {
                        float* rawData = (float*)matrixData.ToPointer();
                        return rawData[offset];
                    }
                    else
                    {
                        throw new IndexOutOfRangeException("Invalid index.");
                    }
                }
            }
            else
            {
                throw new Exception("Invalid matrix indices.");
            }
        }



        /// <summary>
        /// Adopts an external float buffer and switches to in-memory mode. SetFileInfo and
        /// UpdateMatrix later release matrixData with Marshal.FreeHGlobal, so the pointer must come
        /// from an allocation that call can free. The buffer must also hold at least
        /// GetElementCount floats for cell offsets to stay inside it.
        /// </summary>
        public void SetRawDataArray(IntPtr values)
        {
            if (values != IntPtr.Zero)
            {
                matrixData = values;
                filemode = false;
            }
            else
            {
                throw new Exception("Invalid values.");
            }
        }

        /// <summary>
        /// Returns the live pointer, which is IntPtr.Zero after SetFileInfo; writes through it
        /// change the matrix directly.
        /// </summary>
        public IntPtr GetRawDataArray()
        {
            return matrixData;
        }

        /// <summary>
        /// Switches to file-backed storage when obj is a TFileInfo and does nothing otherwise. The
        /// writer and reader come from the info object, and the in-memory buffer is freed along
        /// with its GC memory pressure of element count times four bytes. matrixData is then zeroed
        /// so no memory path touches the freed block. Cell positions are measured from
        /// matfileinfo.pos from then on.
        /// </summary>
        public void SetFileInfo(Object obj)
        {
            TFileInfo info = obj as TFileInfo;
            if (info != null)
            {
                filemode = true;
                matfileinfo = info;
                binfilew = info.binw;
                binfiler = info.binr;
                Marshal.FreeHGlobal(this.matrixData);

                long size = GetElementCount();
                if (size > 0)
                {
                    GC.RemoveMemoryPressure(size * Marshal.SizeOf(typeof(float)));
                }

                this.matrixData = IntPtr.Zero;
            }
        }

        /// <summary>
        /// True when no general range already uses the name, and an absent list means no conflicts.
        /// The match is exact and case-sensitive, so range does not clash with Range.
        /// </summary>
        private bool IsValidRangeName(string rangeName)
        {
            if (ranges != null)
            {
                foreach (MatrixRange range in ranges)
                {
                    if (range.Name == rangeName)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same uniqueness test over row ranges only, so a row range may share a name with a column
        /// range or a general range.
        /// </summary>
        private bool IsValidRowRangeName(string name)
        {
            if (rowRanges != null)
            {
                foreach (MatrixRowRange range in rowRanges)
                {
                    if (range.Name == name)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same uniqueness test over column ranges only.
        /// </summary>
        private bool IsValidColumnRangeName(string name)
        {
            if (colRanges != null)
            {
                foreach (MatrixColumnRange range in colRanges)
                {
                    if (range.Name == name)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new MatrixRange named Range from stored row and column ranges by position,
        /// without adding it to the range list. A -1 for either index stands for every index of
        /// that dimension, so (-1, 2) pairs all rows with the third column range. An index at or
        /// beyond its list's count returns null.
        /// </summary>
        public MatrixRange GetRange(int matrixRowRangeIndex, int matrixColumnRangeIndex)
        {
            if (matrixRowRangeIndex >= rowRanges.Count || matrixColumnRangeIndex >= colRanges.Count)
            {
                return null;
            }

            List<int> selectedRows = new List<int>();
            List<int> selectedCols = new List<int>();
            if (matrixRowRangeIndex == -1 && matrixColumnRangeIndex == -1)
            {
                for (int i = 0; i < matrixSize[0]; i++)
                {
                    selectedRows.Add(i);
                }

                for (int j = 0; j < matrixSize[1]; j++)
                {
                    selectedCols.Add(j);
                }
            }
            else if (matrixRowRangeIndex != -1 && matrixColumnRangeIndex != -1)
            {
                selectedRows = rowRanges[matrixRowRangeIndex].GetList();
                selectedCols = colRanges[matrixColumnRangeIndex].GetList();
            }
            else if (matrixRowRangeIndex == -1 && matrixColumnRangeIndex > -1)
            {
                for (int i = 0; i < matrixSize[0]; i++)
                {
                    selectedRows.Add(i);
                }

                selectedCols = colRanges[matrixColumnRangeIndex].GetList();
            }
            else if (matrixRowRangeIndex > -1 && matrixColumnRangeIndex == -1)
            {
                selectedRows = rowRanges[matrixRowRangeIndex].GetList();

                for (int j = 0; j < matrixSize[1]; j++)
                {
                    selectedCols.Add(j);
                }
            }
            else
            {
                return null;
            }

            MatrixRange range = new MatrixRange("Range", new List<int>[] { selectedRows, selectedCols }, this);
            return range;
        }

        /// <summary>
        /// Same combination by object: a range counts only if it is in the matrix's own list. When
        /// the row list contains rowRange but the column list is null, all columns are used, and
        /// the reverse holds for rows. A range that is not found gives null. The result is not
        /// registered.
        /// </summary>
        public MatrixRange GetRange(MatrixRowRange rowRange, MatrixColumnRange colRange)
        {
            List<int> selectedRows = new List<int>();
            List<int> selectedCols = new List<int>();

            if (rowRanges.Contains(rowRange) && colRanges.Contains(colRange))
            {
                selectedRows = rowRange.GetList();
                selectedCols = colRange.GetList();
            }
            else if (rowRanges.Contains(rowRange) && colRanges == null)
            {
                selectedRows = rowRange.GetList();
                for (int j = 0; j < matrixSize[1]; j++)
                {
                    selectedCols.Add(j);
                }
            }
            else if (rowRanges == null && colRanges.Contains(colRange))
            {
                for (int i = 0; i < matrixSize[0]; i++)
                {
                    selectedRows.Add(i);
                }

                selectedCols = colRange.GetList();
            }
            else if (rowRanges == null && colRanges == null)
            {
                for (int i = 0; i < matrixSize[0]; i++)
                {
                    selectedRows.Add(i);
                }

                for (int j = 0; j < matrixSize[1]; j++)
                {
                    selectedCols.Add(j);
                }
            }
            else
            {
                return null;
            }
 

            MatrixRange range = new MatrixRange("Range", new List<int>[] { selectedRows, selectedCols }, this);
            return range;
        }        

        /// <summary>
        /// Builds the range from the selection and registers it through AddRange, which may rename
        /// it and assign a colour; the returned object carries the final name.
        /// </summary>
        public MatrixRange CreateRange(string name, List<int>[] selection)
        {
            MatrixRange range = new MatrixRange(name, selection, this);
            return AddRange(range);
        }

        /// <summary>
        /// Same as the list overload but with the selection given as strings.
        /// </summary>
        public MatrixRange CreateRange(string name, string[] selection)
        {
            MatrixRange range = new MatrixRange(name, selection, this);
            return AddRange(range);
        }

        /// <summary>
        /// Builds a row range from a selection string and registers it through the public AddRange
        /// overload. That overload places it in the row list, makes its name unique among row
        /// ranges and assigns a colour, and the returned object reflects those changes.
        /// </summary>
        public MatrixRangeAbstract CreateRowRange(string name, string selection)
        {
            MatrixRangeAbstract range = new MatrixRowRange();
            range.Matrix = this;
            range.Range = selection;
            range.Name = name;
            AddRange(range);
            return range;
        }

        /// <summary>
        /// Column counterpart of CreateRowRange, landing in the column list with a name unique
        /// among column ranges.
        /// </summary>
        public MatrixRangeAbstract CreateColumnRange(string name, string selection)
        {
            MatrixRangeAbstract range = new MatrixColumnRange();
            range.Matrix = this;
            range.Range = selection;
            range.Name = name;
            AddRange(range);
            return range;
        }

        /// <summary>
        /// Registers a general range. An empty name becomes Range, and a taken name gets the first
        /// free numeric suffix built from the base name, so with Range and Range(1) present a new
        /// Range becomes Range(2), not Range(1)(1). A colour is chosen only when none is set, from
        /// the ColorMap value one past the current range count. The list is created on first use.
        /// </summary>
        private MatrixRange AddRange(MatrixRange range)
        {
            //generate default name
            if (range.Name == string.Empty)
            {
                range.Name = "Range";
            }

            int i = 1;
            string strTemp = range.Name;
            string strName = range.Name;
            while (!IsValidRangeName(strName))
            {
                strName = string.Format(strTemp + "({0})", i);
                i++;
            }

            range.Name = strName;

            //choose default color
            if (range.HighlightColor == Color.Empty)
            {
                int count = GetRangeCount();
                Color color = new ColorMap().GetColorFromValue(count + 1);
                range.HighlightColor = color;
            }

            //add range into the matrix
            if (ranges == null)
            {
                ranges = new List<MatrixRange>();
            }

            ranges.Add(range);
            return range;
        }

        /// <summary>
        /// Serialises one range as name, row text, column text and colour name separated by commas
        /// and closed with a bar. For example, short strings 1-3 and 2 with the colour Red give
        /// Range,1-3,2,Red|.
        /// </summary>
        private string GetRangeString(MatrixRange range)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(range.Name);
            sb.Append(",");
            sb.Append(range.RangeShortString[0]);
            sb.Append(",");
            sb.Append(range.RangeShortString[1]);
            sb.Append(",");
            sb.Append(range.HighlightColor.Name);
            sb.Append("|");
            return sb.ToString();
        }

        private List<MatrixRange> SetRangeString(string rangeString)
        {
            return null;
        }

        /// <summary>
        /// Returns the range at that position, or null when no list exists or index is not below
        /// the count.
        /// </summary>
        public MatrixRange GetRange(int index)
        {
            if (ranges != null && ranges.Count > index)
            {
                return ranges[index];
            }
            return null;
        }

        /// <summary>
        /// Returns the first range whose name matches exactly, or null when none does or no list
        /// exists.
        /// </summary>
        public MatrixRange GetRange(string name)
        {
            if (ranges != null)
            {
                foreach (MatrixRange range in ranges)
                {
                    if (range.Name == name)
                    {
                        return range;
                    }
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the matrix's own list, not a copy, and null before any general range is added;
        /// changes to it affect the matrix.
        /// </summary>
        public List<MatrixRange> GetRanges()
        {
            return ranges;
        }
        /// <summary>
        /// Removes every range with the given name. Stepping i back after a removal re-checks the
        /// entry that moved into slot i, so adjacent duplicates are not skipped.
        /// </summary>
        public void RemoveRange(string name)
        {
            if (ranges != null)
            {
                for (int i = 0; i < ranges.Count; i++)
                {
                    MatrixRange r = ranges[i];
                    if (r.Name == name)
                    {
                        ranges.Remove(r);
                        i--;
                    }
                }
            }
        }
        /// <summary>
        /// Removes the range at index when it lies within the list; any other index, including a
        /// negative one, leaves the list unchanged.
        /// </summary>
        public void RemoveRange(int index)
        {
            if (ranges != null)
            {
                for (int i = 0; i < ranges.Count; i++)
                {
                    if (index == i)
                    {
                        ranges.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a row or column range by reference from its own list, ignoring any other range
        /// type; the list for that kind must already exist.
        /// </summary>
        public void RemoveRange(MatrixRangeAbstract range)
        {
            if (range is MatrixRowRange)
            {
                this.rowRanges.Remove((MatrixRowRange)range);
            }
            else if (range is MatrixColumnRange)
            {
                this.colRanges.Remove((MatrixColumnRange)range);
            }

        }
        /// <summary>
        /// Counts only general ranges, not row or column ranges; AddRange(MatrixRange) uses this
        /// count to pick a default colour.
        /// </summary>
        public int GetRangeCount()
        {
            if (ranges != null)
            {
                return ranges.Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Registers a row or column range with this matrix; any other range type only has its
        /// Matrix set. Unlike the MatrixRange overload, it always overwrites the colour, taking
        /// ColorMap at one past the combined row and column range count. Name uniqueness is checked
        /// only within the list the range joins.
        /// </summary>
        public void AddRange(MatrixRangeAbstract range)
        {
            range.Matrix = this;
            int i = 1;

            if (range is MatrixRowRange)
            {
                //generate default name
                if (range.Name == string.Empty)
                {
                    range.Name = "Rowrange";
                }

                string strTemp = range.Name;
                string strName = range.Name;
                // Suffixes count up from (1) on the original name: with Rowrange and Rowrange(1)
                // taken, the name becomes Rowrange(2).
                while (!IsValidRowRangeName(strName))
                {
                    strName = string.Format("{0}({1})", strTemp, i);
                    i++;
                }

                range.Name = strName;

                //choose default color
                {
                    int count = GetRowRanges().Count + GetColumnRanges().Count;
                    Color color = new ColorMap().GetColorFromValue(count + 1);
                    range.Color = color;
                }

                //add range into the matrix
                if (rowRanges == null)
                {
                    rowRanges = new List<MatrixRowRange>();
                }

                rowRanges.Add(range as MatrixRowRange);
                

            }
            else if (range is MatrixColumnRange)
            {
                //generate default name
                if (range.Name == string.Empty)
                {
                    range.Name = "Columnrange";
                }

                string strTemp = range.Name;
                string strName = range.Name;
                // When this matrix's datatype metadata is spectra, the new column range receives
                // the same datatype entry.
                string spectra = GetMetadata("datatype");
                if (spectra != null && spectra.CompareTo("spectra") == 0)
                {
                    range.AddMetadata("datatype", "spectra");
                }
                while (!IsValidColumnRangeName(strName))
                {
                    strName = string.Format("{0}({1})", strTemp, i);
                    i++;
                }

                range.Name = strName;
                //choose default color
                {
                    int count = GetRowRanges().Count + GetColumnRanges().Count;
                    Color color = new ColorMap().GetColorFromValue(count + 1);
                    range.Color = color;
                }

                //add range into the matrix
                if (colRanges == null)
                {
                    colRanges = new List<MatrixColumnRange>();
                }

                colRanges.Add(range as MatrixColumnRange);
            }
        }

        /// <summary>
        /// Both getters return the live lists, null until the first range of that kind is added.
        /// </summary>
        public List<MatrixRowRange> GetRowRanges()
        {
            return rowRanges;
        }

        public List<MatrixColumnRange> GetColumnRanges()
        {
            return colRanges;
        }

        /// <summary>
        /// The first and last zero-based entries from the parser must lie below the column count.
        /// </summary>
        public bool IsValidColumnRange(string colrange)
        {
            // Only the first and last parsed values are tested, so values in between are not
            // checked. With 5 columns, a list running 0 to 4 passes and one ending at 5 fails. An
            // empty parse returns false.
            List<int> columns = RangeParserControl.GetList(colrange);
            if (columns.Count > 0)
            {
                int first = columns[0];//start value of parser
                int last = columns[columns.Count - 1];
                int cols = Convert.ToInt32(GetSize(1));
                if (first >= 0 && first < cols && last >= 0 && last < cols)//the range is within the matrix
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Row version of IsValidColumnRange, bounded by GetSize(0): with 10 rows, a list whose
        /// first value is 0 and last is 9 is accepted.
        /// </summary>
        public bool IsValidRowRange(string rowrange)
        {
            List<int> rows = RangeParserControl.GetList(rowrange);
            if (rows.Count > 0)
            {
                int first = rows[0];//start value of parser
                int last = rows[rows.Count - 1];
                int rowscount = Convert.ToInt32(GetSize(0));
                if (first >= 0 && first < rowscount && last >= 0 && last < rowscount)//the range is within the matrix
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public void SetEditable(bool editable)
        {
            this.isEditable = editable;
        }

        public void SetLayerName(string name)
        {
            this.layerName = name;
        }

        public string GetLayerName()
        {
            return this.layerName;
        }

        public bool IsEditable()
        {
            return this.isEditable;
        }

        /// <summary>
        /// Adds or overwrites a metadata entry, creating the dictionary on first use. A null value
        /// is stored as an empty string. A null or empty key is ignored without error and nothing
        /// is stored.
        /// </summary>
        public void SetMetadata(String key, String value)
        {
            if (metaData == null)
            {
                metaData = new Dictionary<string, string>();
            }

            string val = value == null ? string.Empty : value;
            if (key != null && key != string.Empty)
            {
                if (metaData.ContainsKey(key))
                {
                    metaData[key] = val;
                }
                else
                {
                    metaData.Add(key, val);
                }
            }
        }

        /// <summary>
        /// Returns null for a missing key and for a null or empty key, while a key set with a null
        /// value returns an empty string. The dictionary must already exist, which a prior
        /// SetMetadata call ensures.
        /// </summary>
        public String GetMetadata(String key)
        {
            if (key != null && key != string.Empty)
            {
                if (metaData.ContainsKey(key))
                {
                    return metaData[key];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the live dictionary, null before the first SetMetadata call.
        /// </summary>
        public Dictionary<string, string> GetAllMetadata()
        {
            return this.metaData;
        }

        /// <summary>
        /// True only when an entry was actually removed; a null, empty or unknown key gives false.
        /// </summary>
        public bool RemoveMetadata(string key)
        {
            if (key != null && key != string.Empty)
            {
                if (metaData.ContainsKey(key))
                {
                    metaData.Remove(key);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public String GetLogString()
        {
            return this.logString;
        }

        public void SetLogString(String log)
        {
            this.logString = log;
        }

        /// <summary>
        /// Resolves one cell's type: the matrix-wide type applies unless it is None, in which case
        /// the type of the column named by the second index is used. Indices here are in caller
        /// order, not reversed, and fewer than two throw.
        /// </summary>
        private DataType GetElementDataType(params long[] indices)
        {
            if (indices.Length > 1)
            {
                DataType type;
                if (GetDataType() == DataType.None)
                {
                    type = GetColumnDataType((int)indices[1]);
                }
                else
                {
                    type = GetDataType();
                }
                return type;
            }
            else
            {
                throw new Exception("Invalid matrix indices.");
            }
        }

        /// <summary>
        /// Replaces this matrix's name, types, shape, headers and cell data with a copy of mat, and
        /// a null argument leaves everything unchanged. The source needs at least two dimensions
        /// because column types are read for matrixSize[1]. Data is copied only for two- and
        /// three-dimensional sources; for other dimension counts the new buffer is left as
        /// allocated.
        /// </summary>
        public void UpdateMatrix(IMatrix mat)
        {
            if (mat == null)
            {
                return;
            }

            /*1.Update Name*/
            string varName;
            // A blank name is replaced by the unpadded components of the current local time,
            // concatenated from year through milliseconds.
            if (mat.GetName() == null || mat.GetName().Trim().Length == 0)
            {
                varName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
            }
            else
            {
                varName = mat.GetName();
            }
            this.matrixName = varName;

            /*2.Update Data type*/
            dataType = mat.GetDataType();

            /*3.Update Dimension*/
            dimension = mat.GetDimensionCount();

            /*4.Update Headers and header types*/
            headerTypes = new DataType[dimension][];

            /*5.Update Size of the matrix*/
            long elementNum = 1;
            // The old element count is read before matrixSize is replaced, so the memory pressure
            // removed below matches the buffer being freed rather than the new one.
            long oldCount = GetElementCount();
            matrixSize = new long[dimension];
            matrixSizeR = new long[dimension];
            headerList = new ArrayList[dimension];

            for (int i = 0; i < dimension; i++)
            {
                matrixSize[i] = mat.GetSize(i);

                matrixSizeR[i] = matrixSize[i];

                elementNum = elementNum * matrixSize[i];
                headerList[i] = new ArrayList();
            }

            // matrixSizeR holds the sizes in reverse order for the offset calculation in
            // SetElement and GetElement; a 3x4 source gives matrixSize {3, 4} and matrixSizeR {4,
            // 3}.
            Array.Reverse(matrixSizeR);

            // Column types must be in place before the copy loop, because SetElement reads
            // columnDataType for each cell.
            columnDataType = new DataType[matrixSize[1]];
            for (int i = 0; i < matrixSize[1]; i++)
            {
                columnDataType[i] = mat.GetColumnDataType(i);
            }

            /*6.Update Matrix Data*/
            if (matrixData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this.matrixData);
            }

            if (oldCount > 0)
            {
                GC.RemoveMemoryPressure(oldCount * Marshal.SizeOf(typeof(float)));
            }

            if (elementNum > 0)
            {
                GC.AddMemoryPressure(elementNum * Marshal.SizeOf(typeof(float)));
            }

            // Memory from AllocHGlobal is not zeroed, so cells hold arbitrary values until the
            // copy below writes them. The size is elements times four bytes computed in int, so a
            // 1000x1000 matrix takes 4,000,000 bytes.
            matrixData = Marshal.AllocHGlobal((int)elementNum * Marshal.SizeOf(typeof(float)));
            filemode = false;

            // Text from the earlier contents is discarded; SetElement refills it for string, None
            // and date cells as they are copied.
            matStrData = new Dictionary<int, string>();

            for (int i = 0; i < dimension; i++)
            {
                SetHeaderCount(i, mat.GetHeaderCount(i));

                for (int j = 0; j < mat.GetHeaderCount(i); j++)
                {
                    SetHeaderType(i, j, mat.GetHeaderType(i, j));
                    SetHeaders(i, j, mat.GetHeaders(i, j));
                }
            }

            // Two-dimensional data is copied column by column. Category columns move their
            // category list and codes through one GetCategory and SetCategory pair. Every other
            // cell goes through GetElement and SetElement, so strings, dates and floats are
            // re-stored under this matrix's column types.
            if (dimension == 2)
            {
                for (int j = 0; j < mat.GetSize(1); j++)
                {
                    if (mat.GetColumnDataType(j) == DataType.Category || mat.GetDataType() == DataType.Category)
                    {
                        List<Category> catList = new List<Category>();
                        int[] catIndices = null;
                        mat.GetCategory(j, ref catList, ref catIndices);
                        SetCategory(j, catList, catIndices);
                    }
                    else
                    {
                        for (int i = 0; i < mat.GetSize(0); i++)//Process each column(variable)
                        {
                            object val = mat.GetElement(i, j);
                            SetElement(val, i, j);
                        }
                    }
                }
            }
            else if (dimension == 3)
            {
                // Three-dimensional sources are copied cell by cell in caller index order.
                for (int i = 0; i < mat.GetSize(0); i++)
                {
                    for (int j = 0; j < mat.GetSize(1); j++)
                    {
                        for (int k = 0; k < mat.GetSize(2); k++)
                        {
                            object val = mat.GetElement(i, j, k);
                            SetElement(val, i, j, k);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trims every row range to the current row count: indices above the last valid row are
        /// dropped and the range text rebuilt. With 5 rows (last index 4), a range parsed as 1, 3,
        /// 6, 7 becomes 1, 3. A range is rewritten only when its last parsed value is out of
        /// bounds. rowRanges must not be null.
        /// </summary>
        private void UpdateRowRange()
        {
            int count = (int)matrixSize[0] - 1;
            for (int i = 0; i < rowRanges.Count; i++)
            {
                MatrixRowRange range = (MatrixRowRange)rowRanges[i];
                List<int> list = RangeParserControl.GetList(range.Range);
                if (list.Count > 0)
                {
                    if (list[list.Count - 1] > count)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list[j] > count)
                            {
                                // Stepping j back after RemoveAt re-checks the entry that shifted
                                // into slot j.
                                list.RemoveAt(j);
                                j--;
                            }
                        }
                        range.Range = RangeParserControl.GetRangeString(list);
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of UpdateRowRange, bounded by matrixSize[1] - 1 and requiring
        /// colRanges to exist.
        /// </summary>
        private void UpdateColumnRange()
        {
            int count = (int)matrixSize[1] - 1;
            for (int i = 0; i < colRanges.Count; i++)
            {
                MatrixColumnRange range = (MatrixColumnRange)colRanges[i];
                List<int> list = RangeParserControl.GetList(range.Range);
                if (list.Count > 0)
                {
                    if (list[list.Count - 1] > count)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list[j] > count)
                            {
                                list.RemoveAt(j);
                                j--;
                            }
                        }
                        range.Range = RangeParserControl.GetRangeString(list);
                    }
                }
            }
        }
        /// <summary>
        /// Formats the name, two spaces and the sizes joined by x in braces, as in Data  {3x4};
        /// before any size is set only the name is returned.
        /// </summary>
        public override string ToString()
        {
            if (matrixSize != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}  ", matrixName);
                sb.Append("{");
                for (int i = 0; i < matrixSize.Length; i++)
                {
                    sb.Append(matrixSize[i]);
                    if (i != matrixSize.Length - 1)
                    {
                        sb.Append("x");
                    }
                }
                sb.Append("}");
                return sb.ToString();
            }
            else
            {
                return matrixName;
            }
        }

        /// <summary>
        /// Empties the row range list in place; the list must exist.
        /// </summary>
        public void ClearRowRange()
        {
            this.rowRanges.Clear();
        }
        /// <summary>
        /// Empties the column range list in place; the list must exist.
        /// </summary>
        public void ClearColumnRange()
        {
            this.colRanges.Clear();
        }

        /// <summary>
        /// Sets the keep-out selection for rows (dim 0), columns (dim 1) or planes (dim 2) and
        /// stores it under rowkeepout, columnkeepout or plnkeepout in metadata. Keep-out info is
        /// then refreshed through Xutility. With isAppend the new indices are merged into the
        /// existing ones; otherwise the string replaces them. Any other dim changes nothing but
        /// still triggers the refresh.
        /// </summary>
        public void AddKeepOut(string keepout, int dim, bool isAppend)
        {
            if (dim == 0)
            {
                #region append
                if (isAppend)
                {
                    // Merging is a union: existing indices keep their order and new ones not yet
                    // present are appended before the string is rebuilt, so existing 0, 1 plus
                    // incoming 1, 4 gives 0, 1, 4. When nothing is kept out yet, the incoming
                    // string is stored exactly as given.
                    List<int> originalList = RangeParserControl.GetList(this.rowKeepOut);
                    if (originalList == null || originalList.Count == 0)
                    {
                        this.rowKeepOut = keepout;
                    }
                    else
                    {
                        List<int> addList = RangeParserControl.GetList(keepout);
                        for (int i = 0; i < addList.Count; i++)
                        {
                            if (!originalList.Contains(addList[i]))
                            {
                                originalList.Add(addList[i]);
                            }
                        }
                        this.rowKeepOut = RangeParserControl.GetRangeString(originalList);
                    }
                }
                else
                {
                    this.rowKeepOut = keepout;
                }

                this.SetMetadata("rowkeepout", this.rowKeepOut);
                #endregion
            }
            else if (dim == 1)
            {
                #region append
                if (isAppend)
                {
                    List<int> originalList = RangeParserControl.GetList(this.columnKeepOut);
                    if (originalList == null || originalList.Count == 0)
                    {
                        this.columnKeepOut = keepout;
                    }
                    else
                    {
                        List<int> addList = RangeParserControl.GetList(keepout);
                        for (int i = 0; i < addList.Count; i++)
                        {
                            if (!originalList.Contains(addList[i]))
                            {
                                originalList.Add(addList[i]);
                            }
                        }
                        this.columnKeepOut = RangeParserControl.GetRangeString(originalList);
                    }
                }
                else
                {
                    this.columnKeepOut = keepout;
                }

                this.SetMetadata("columnkeepout", columnKeepOut);
                #endregion
            }
            else if (dim == 2)
            {
                #region
                if (isAppend)
                {
                    // Planar keep-outs merge the same way as rows and columns, with the result
                    // mirrored under plnkeepout.
                    List<int> originalList = RangeParserControl.GetList(this.plnKeepout);
                    if (originalList == null || originalList.Count == 0)
                    {
                        this.plnKeepout = keepout;
                    }
                    else
                    {
                        List<int> addList = RangeParserControl.GetList(keepout);
                        for (int i = 0; i < addList.Count; i++)
                        {
                            if (!originalList.Contains(addList[i]))
                            {
                                originalList.Add(addList[i]);
                            }
                        }
                        this.plnKeepout = RangeParserControl.GetRangeString(originalList);
                    }
                }
                else
                {
                    this.plnKeepout = keepout;
                }

                this.SetMetadata("plnkeepout", plnKeepout);
                #endregion
            }

            Xutility.RefreshKOInfo();
        }

        /// <summary>
        /// Subtracts the indices parsed from keepout from the current keep-out of rows (0), columns
        /// (1) or planes (2). The rebuilt string is written back to the field and to metadata, and
        /// keep-out info is refreshed. Indices not currently kept out are ignored, so with rows 0,
        /// 1, 4 kept out, removing 1 and 7 leaves 0, 4. If nothing was kept out, the field is reset
        /// to an empty string.
        /// </summary>
        public void RemoveKeepOut(string keepout, int type)
        {
            if (type == 0)
            {
                //remove row keep out                
                List<int> originalList = RangeParserControl.GetList(this.rowKeepOut);
                if (originalList != null && originalList.Count != 0)
                {
                    List<int> addList = RangeParserControl.GetList(keepout);
                    for (int i = 0; i < addList.Count; i++)
                    {
                        if (originalList.Contains(addList[i]))
                        {
                            originalList.Remove(addList[i]);
                        }
                    }
                    this.rowKeepOut = RangeParserControl.GetRangeString(originalList);
                }
                else
                {
                    this.rowKeepOut = string.Empty;
                }
                this.SetMetadata("rowkeepout", this.rowKeepOut);
            }
            else if (type == 1)
            {
                //Column
                List<int> originalList = RangeParserControl.GetList(this.columnKeepOut);
                if (originalList != null && originalList.Count != 0)
                {
                    List<int> addList = RangeParserControl.GetList(keepout);
                    for (int i = 0; i < addList.Count; i++)
                    {
                        if (originalList.Contains(addList[i]))
                        {
                            originalList.Remove(addList[i]);
                        }
                    }
                    this.columnKeepOut = RangeParserControl.GetRangeString(originalList);
                }
                else
                {
                    this.columnKeepOut = string.Empty;
                }
                this.SetMetadata("columnkeepout", this.columnKeepOut);
            }
            else if (type == 2)
            {
                //Planar
                List<int> originalList = RangeParserControl.GetList(this.plnKeepout);
                if (originalList != null && originalList.Count != 0)
                {
                    List<int> addList = RangeParserControl.GetList(keepout);
                    for (int i = 0; i < addList.Count; i++)
                    {
                        if (originalList.Contains(addList[i]))
                        {
                            originalList.Remove(addList[i]);
                        }
                    }
                    this.plnKeepout = RangeParserControl.GetRangeString(originalList);
                }
                else
                {
                    this.plnKeepout = string.Empty;
                }
                this.SetMetadata("plnkeepout", plnKeepout);
            }

            Xutility.RefreshKOInfo();
        }

        /// <summary>
        /// Returns the current keep-out string for rows (0), columns (1) or planes (2), and null
        /// for any other type.
        /// </summary>
        public string GetKeepOut(int type)
        {
            string keepout = null;
            if (type == 0)
            {
                keepout = this.rowKeepOut;
            }
            else if (type == 1)
            {
                keepout = this.columnKeepOut;
            }
            else if (type == 2)
            {
                keepout = this.plnKeepout;
            }
            return keepout;
        }

        /// <summary>
        /// Scans every index of the given dimension and collects those matching any flag set in
        /// keepOutType. The all-missing, constant and has-missing tests apply to any dimension; the
        /// category, date-time and string type tests apply only when dim is 1. Each index is added
        /// once, in ascending order, then appended to the existing keep-out. For example, six
        /// columns with Category | String set, where column 2 is category and column 4 is string,
        /// give the list 2, 4.
        /// </summary>
        public void SetAutomaticKeepOut(int dim, KeepOutType keepOutType)
        {
            List<int> totalList = new List<int>();
            long range = GetSize(dim);
            for (int i = 0; i < range; i++)
            {
                //case missing
                if ((keepOutType & KeepOutType.AllMissing) == KeepOutType.AllMissing)
                {
                    if (IsAllMissing(dim, i))
                    {
                        if (!totalList.Contains(i))
                        {
                            totalList.Add(i);
                        }
                    }
                }

                //case Category
                if ((keepOutType & KeepOutType.Category) == KeepOutType.Category)
                {
                    if (dim == 1 && GetColumnDataType(i) == DataType.Category)
                    {
                        if (!totalList.Contains(i))
                        {
                            totalList.Add(i);
                        }
                    }
                }

                if ((keepOutType & KeepOutType.Constant) == KeepOutType.Constant)
                {
                    if (IsConstant(dim, i))
                    {
                        if (!totalList.Contains(i))
                        {
                            totalList.Add(i);
                        }
                    }
                }

                //case datetime
                if ((keepOutType & KeepOutType.DateTime) == KeepOutType.DateTime)
                {
                    if (dim == 1 && GetColumnDataType(i) == DataType.DateTime)
                    {
                        if (!totalList.Contains(i))
                        {
                            totalList.Add(i);
                        }
                    }
                }

                //case hasmissing
                if ((keepOutType & KeepOutType.HasMissing) == KeepOutType.HasMissing)
                {
                    if (HasMissing(dim, i))
                    {
                        if (!totalList.Contains(i))
                        {
                            totalList.Add(i);
                        }
                    }
                }

                //case string
                if ((keepOutType & KeepOutType.String) == KeepOutType.String)
                {
                    if (dim == 1 && GetColumnDataType(i) == DataType.String)
                    {
                        if (!totalList.Contains(i))
                        {
                            totalList.Add(i);
                        }
                    }
                }
            }

            // A parent matrix gets the same exclusions in its own indices. This matrix's rowrange
            // or colrange metadata tells which parent indices it covers, and GetParentKeepOut maps
            // the local keep-out through it before appending to the parent. Any dim other than 0
            // reads colrange.
            if (totalList.Count > 0)
            {
                string keepout = RangeParserControl.GetRangeString(totalList);
                AddKeepOut(keepout, dim, true);

                if (parentMatrix != null)
                {
                    string currentRange = string.Empty;
                    if (dim == 0)
                    {
                        currentRange = GetMetadata("rowrange");
                    }
                    else
                    {
                        currentRange = GetMetadata("colrange");
                    }

                    if (currentRange == null || currentRange == string.Empty)
                    {
                        // With no recorded range, the default is the whole dimension written
                        // one-based, such as 1-6 for six columns.
                        currentRange = string.Format("1-{0}", GetSize(dim));
                    }
                    string parentKeepout = RangeParserControl.GetParentKeepOut(currentRange, keepout);
                    parentMatrix.AddKeepOut(parentKeepout, dim, true);
                }
            }
        }

        public IMatrix GetParentMatrix()
        {
            return parentMatrix;
        }

        public void SetParentMatrix(IMatrix pMat)
        {
            parentMatrix = pMat;
        }

        /// <summary>
        /// Groups a list of indices into runs of consecutive values, each a Point with X as the
        /// first and Y as the last index, and returns null for an empty list. For 0, 1, 2, 5, 7, 8
        /// the runs are (0, 2), (5, 5) and (7, 8). A run breaks whenever the next value is not
        /// exactly one greater, so unsorted or repeated values start new runs.
        /// </summary>
        private List<Point> CreateRanges(List<int> list)
        {
            List<Point> ranges = null;
            if (list.Count != 0)
            {
                ranges = new List<Point>();
                int start = list[0];
                int end;
                for (int i = 0; i < list.Count; i++)
                {
                    if (i + 1 != list.Count)
                    {
                        if (list[i] + 1 != list[i + 1])//Range Changed
                        {
                            end = list[i];
                            Point p = new Point(start, end);
                            ranges.Add(p);
                            start = list[i + 1];
                        }
                    }
                    else//Last
                    {
                        end = list[i];
                        Point p = new Point(start, end);
                        ranges.Add(p);
                    }

                }
            }
            return ranges;
        }

        /// <summary>
        /// Turns runs into one-based range texts, a single number for a one-element run and
        /// first-last otherwise: (0, 2), (5, 5) and (7, 8) become 1-3, 6 and 8-9. A null run list
        /// gives null.
        /// </summary>
        private string[] ReturnRangeString(List<Point> ranges)
        {
            string range = string.Empty;
            if (ranges != null)
            {
                string[] parserString = new string[ranges.Count];

                for (int i = 0; i < ranges.Count; i++)
                {
                    Point p = ranges[i];
                    if (p.X == p.Y)
                    {
                        range = string.Format("{0}", p.X + 1);
                    }
                    else
                    {
                        range = string.Format("{0}-{1}", p.X + 1, p.Y + 1);
                    }
                    parserString[i] = range;
                }
                return parserString;
            }
            return null;
        }
    }
}
