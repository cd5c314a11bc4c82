/*
 * Builds a standalone matrix from a set of columns of a source matrix. Setting Range turns the
 * range string into a cached column count. GetAsMatrix then turns the range into a list of column
 * indices, drops indices past the source width and, optionally, the source's column keep-outs, and
 * copies headers, column types, values and metadata into a new matrix marked not editable. A
 * non-empty range needs Matrix set first, since every step reads it. A range that counts no
 * columns yields a one-cell error matrix, while a range whose columns are all filtered away yields
 * null.
 */
namespace ELROTIA.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// General class for handling a column range of a matrix
    /// </summary>
    public class MatrixColumnRange : MatrixRangeAbstract
    {
		/// <summary>
		/// Getter for Matrix
		/// </summary>
        public override IMatrix Matrix
        {
            get
            {
                return this.matrix;
            }
            set
            {
                this.matrix = value;
            }
        }
        /// <summary>
        /// Getter and setter for Color specification
        /// </summary>
        public override Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }
        /// <summary>
        /// Getter and setter for Range
        /// </summary>
        public override string Range
        {
            get
            {
                return this.range;
            }
            set
            {
                this.range = value;
                // Count is cached here from GetCount, so it follows Range only through this
                // setter, and GetMatrix branches on this cached value rather than re-parsing the
                // range.
                this.count = GetCount();
            }
        }
        /// <summary>
        /// Getter and setter for Name
        /// </summary>
        public override string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        /// <summary>
        /// Total number of columns in range
        /// </summary>
        public override int Count
        {
            get
            {
                return this.count;
            }            
        }

        /// <summary>
        /// When withKeepout is true, the column keep-outs of the source (GetKeepOut(1), dimension 1
        /// being the column dimension used in the size array below) are removed from the selection
        /// before anything is copied.
        /// </summary>
        IMatrix GetMatrix(bool withKeepout)
        {
            if (this.count > 0)
            {
                // Extract the elements from the range
                List<int> columns = AdjustRanges();
                // Get rid of keepouts
                if (withKeepout)
                {
                    string columnKeepout = matrix.GetKeepOut(1);
                    if (columnKeepout != null && columns.Count > 0)
                    {
                        List<int> keepOuts = RangeParserControl.GetList(columnKeepout);
                        keepOuts.Sort();
                        // Keep-outs are walked from the highest down, and each is removed only
                        // when it lies between the first and last selected index; List.Remove
                        // drops the first matching entry and ignores values not present. Example:
                        // columns [2,3,4,5] with keep-outs 3 and 7: 7 is outside 2..5 and is
                        // skipped, 3 is removed, leaving [2,4,5].
                        for (int i = keepOuts.Count - 1; i >= 0 && columns.Count > 0; i--)
                        {
                            if (columns[0] <= keepOuts[i] && keepOuts[i] <= columns[columns.Count - 1])
                            {
                                columns.Remove(keepOuts[i]);
                            }
                        }
                    }
                }
                int newNoOfColumns = columns.Count;
                // Every column was cut away by the width check or by keep-outs, so null is
                // returned here, unlike the error matrix returned for a range that counts no
                // columns.
                if (newNoOfColumns == 0)
                {
                    return null;
                }
                // Create a general value container and add it to the handler
                IMatrix temp = new Matrix(this.name, matrix.GetDataType(), new long[2] { matrix.GetSize(0), newNoOfColumns });

                // The result keeps every source row and only narrows the columns, and it is marked
                // not editable.
                temp.SetEditable(false);
                //copy over the left headers
                int headerCountPerRow = matrix.GetHeaderCount(0);
                int headerCountPerColumn = matrix.GetHeaderCount(1);
                // Both header level counts are copied so the result has the same header layout as
                // the source.
                temp.SetHeaderCount(0, headerCountPerRow);
                temp.SetHeaderCount(1, headerCountPerColumn);

                int j = 0;
                // A source type of None means types are kept per column. Each kept column's type
                // is copied, and if every one matches the first column's type, that type becomes
                // the whole result's type. Example: Double, Double gives Double, while Double,
                // String leaves None.
                if (matrix.GetDataType() == DataType.None)
                {
                    bool sameType = true;
                    DataType columnType = matrix.GetColumnDataType(columns[0]);
                    foreach (int i in columns)
                    {
                        if (i >= 0)
                        {
                            DataType d = matrix.GetColumnDataType(i);
                            temp.SetColumnDataType(j, d);
                            if (columnType != d)
                                sameType = false;
                            j++;
                        }
                    }
                    if (sameType)
                        temp.SetDataType(columnType);
                }
                // data

                for (int i = 0; i < matrix.GetSize(0); i++)
                {
                    // Row headers are copied unchanged for every source row, since all rows are
                    // kept.
                    for (int k = 0; k < headerCountPerRow; k++)
                    {
                        object headerValue = matrix.GetHeader(0, k, i);
                        temp.SetHeader(0, k, i, headerValue);
                    }
                }

                for (int columnIndex = 0; columnIndex < newNoOfColumns; columnIndex++)
                {
                    int index = columns[columnIndex];
                    // Column headers are read at the source column index and written at the new
                    // position, so headers follow their columns after keep-outs close the gaps.
                    for (int i = 0; i < headerCountPerColumn; i++)
                    {
                        object thisHeaderValue = matrix.GetHeader(1, i, index);
                        temp.SetHeader(1, i, columnIndex, thisHeaderValue);
                    }
                }

                for (int i = 0; i < newNoOfColumns; i++)
                {
                    int index = columns[i];
                    // Category columns, whether typed for the whole matrix or per column, are
                    // copied as their category list plus per-row codes rather than element by
                    // element.
                    if (matrix.GetDataType() == DataType.Category || matrix.GetColumnDataType(index) == DataType.Category)
                    {
                        List<Category> cat = null;
                        int[] column = null;
                        matrix.GetCategory(index, ref cat, ref column);
                        temp.SetCategory(i, cat, column);
                    }
                    else if (temp.GetColumnDataType(i) == DataType.Double)
                    {
                        for (int k = 0; k < matrix.GetSize(0); k++)
                        {
                            try
                            {
                                double elementDouble = System.Convert.ToDouble(matrix.GetElement(k, index));
                                temp.SetElement(elementDouble, k, i);
                            }
                            catch
                            {
                                temp.SetElement(Double.NaN, k, i);
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < matrix.GetSize(0); k++)
                        {
                            temp.SetElement(matrix.GetElement(k, index), k, i);
                        }
                    }
                }
                #region metadata settings
                // metadata copy (layer does not copy original metadata)
                Dictionary<string, string> metadata = matrix.GetAllMetadata();
                // All source metadata is copied first, so the parent and range keys set next
                // overwrite any source keys of the same name.
                foreach (KeyValuePair<string, string> pair in metadata)
                {
                    temp.SetMetadata(pair.Key, pair.Value);
                }
                // add ranges and matrix name as extra metadata fields
                temp.SetMetadata("parentname", matrix.GetName());
                temp.SetMetadata("parentmatrix", matrix.GetInternalName());
                temp.SetMetadata("parentrange", name);
                // rowrange records every source row, e.g. 10 rows give "0-10". colrange keeps the
                // unparsed range string, not the filtered column list.
                temp.SetMetadata("rowrange", "0-" + matrix.GetSize(0));
                temp.SetMetadata("colrange", this.range);
                // The spectra marker is read from this range's own metadata, not the source
                // matrix's, and is copied only when it equals "spectra" exactly.
                if (GetMetadata("datatype").CompareTo("spectra") == 0)
                    temp.SetMetadata("datatype", "spectra");
                #endregion
                return temp;
            }
            else
            {
                // A count of zero or less means the range produced no columns. A 1x1 string matrix
                // with one header level in each dimension carries the message, so callers still
                // receive a matrix.
                IMatrix errorMatrix = new Matrix(name, DataType.String, new long[2] { 1, 1 });
                errorMatrix.SetHeaderCount(0, 1);
                errorMatrix.SetHeaderCount(1, 1);
                IMatrix error = errorMatrix;
                string errorMessage = "Range specification is missing(or invalid)";
                error.SetElement(errorMessage, new long[2] { 0, 0 });
                return errorMatrix;
            }
            
        }
        List<int> AdjustRanges()
        {
            // rowNo holds GetSize(1), the source's column count. Indices at or past it are removed
            // and the rest keep their parsed order. Example: with width 5, indices 3,4,5,6 leave
            // 3,4.
            int rowNo = (int)matrix.GetSize(1);
            List<int> indices = GetList();
            for (int i = 0; i < indices.Count; i++)
            {
                int ind = indices[i];
                if (ind >= rowNo)
                {
                    indices.RemoveAt(i);
                    // The index steps back after RemoveAt so the element that shifted into this
                    // slot is checked too.
                    i--;
                }
            }
            return indices;
        }
        /// <summary>
        /// generates a Matrix with the elements of the specified ranges
        /// </summary>
        /// <returns></returns>
        public override IMatrix GetAsMatrix(bool withKeepOut)
        {
            return GetMatrix(withKeepOut);
        }
        /// <summary>
        /// generates a Matrix with the elements of the specified ranges
        /// </summary>
        /// <returns></returns>
        public override IMatrix GetAsMatrix()
        {
            // The parameterless overload never applies keep-outs.
            return GetMatrix(false);
        }
    }
}
