/*
 * Holds a row-only range over a matrix: range text picks rows, and every column is kept. Setting
 * Range refreshes the element count, and GetAsMatrix uses that count to choose between building a
 * read-only matrix and a one-cell message matrix. When building, the requested rows are trimmed to
 * the matrix size and can also lose the row keep-out. Types, categories, headers, elements and
 * metadata are then copied, and the column keep-out is carried over. Nothing is cached, so each
 * call builds a new matrix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// This class will conform to IMatrixRange. It is primarily
    /// used as a parameter group to the matrix display class.
    /// All the logic here is to allow the creation of a highlightable
    /// subgroup of a matrix.
    /// </summary>
    public class MatrixRowRange : MatrixRangeAbstract
    {
        #region Constructor

        /// <summary>
        /// All state lives in the base class; set Matrix and Range before calling GetAsMatrix.
        /// </summary>
        public MatrixRowRange()
        {

        }

        #endregion


        /// <summary>
        /// Gets and sets matrix.
        /// </summary>
        public override IMatrix Matrix
        {
            get
            {
                return matrix;
            }
            set
            {
                matrix = value;
            }
        }

        /// <summary>
        /// Gets and sets color
        /// </summary>
        public override Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        /// <summary>
        /// Gets and sets matrix range
        /// </summary>
        public override string Range
        {
            get
            {
                return range;
            }
            set
            {
                // The count is recomputed from the new text every time, so assign the range
                // through this property to keep the two in step.
                range = value;
                count = GetCount();
            }
        }

        /// <summary>
        /// Gets and sets matrix range name
        /// </summary>
        public override string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Get number of the range elements
        /// </summary>
        public override int Count
        {
            get
            {
                return count;
            }
        }

        /// <summary>
        /// This functions adjust the range to make sure that it is not exceeding
        /// the original matrix size.
        /// </summary>
        /// <returns></returns>
        private List<int> AdjustRanges()
        {
            // Drops row indices at or past the matrix's row count; nRow-- rechecks the element
            // shifted into the freed slot.
            int nRowCount = (int)matrix.GetSize(0);

            List<int> rowList = GetList();

            for (int nRow = 0; nRow < rowList.Count; nRow++)
            {
                int nRowIndex = rowList[nRow];
                if (nRowIndex >= nRowCount)
                {
                    rowList.RemoveAt(nRow);
                    nRow--;
                }
            }

            return rowList;
        }

        private IMatrix GetMatrix(bool withKeepOut)
        {
            // A zero count skips every step below and returns the message matrix.
            if (count > 0)
            {
                ////First populate the row index list
                List<int> rowList = AdjustRanges();

                // removed overlap key out
                if (withKeepOut)
                {
                    // Keep-out rows are walked from the highest index down. Only those between the
                    // list's first and last entries are removed, and only from this working list.
                    string keepoutRow = matrix.GetKeepOut(0);
                    if (keepoutRow != null)
                    {
                        List<int> keepRow = RangeParserControl.GetList(keepoutRow);
                        keepRow.Sort();

                        for (int i = keepRow.Count - 1; i >= 0; --i)
                        {
                            if (rowList.Count > 0 && rowList[0] <= keepRow[i] && keepRow[i] <= rowList[rowList.Count - 1])
                                rowList.Remove(keepRow[i]);
                        }
                    }
                }

                // Despite its name, colCount holds the number of rows kept, and it is the new
                // matrix's row size.
                int colCount = rowList.Count;

                // Returns null when keep-out removal left no rows.
                if (colCount == 0)
                    return null;

                //Create destination matrix
                string matrixName = name;
                DataType dataType = matrix.GetDataType();
                // The new matrix has the kept rows × all of the source's columns.
                long[] sizes = new long[] { colCount, matrix.GetSize(1) };
                IMatrix destMatrix = new Matrix(matrixName, dataType, sizes);
                destMatrix.SetEditable(false);

                //Set header counts
                int rowHeaderCount = matrix.GetHeaderCount(0);
                int colHeaderCount = matrix.GetHeaderCount(1);
                destMatrix.SetHeaderCount(0, rowHeaderCount);
                destMatrix.SetHeaderCount(1, colHeaderCount);


                //Column data and categories
                for (int nCol = 0; nCol < matrix.GetSize(1); nCol++)
                {
                    // The overall type applies to every column; only a None type makes the code
                    // look up and record each column's own type.
                    DataType colDataType = matrix.GetDataType();
                    if (colDataType == DataType.None)
                    {
                        colDataType = matrix.GetColumnDataType(nCol);
                        destMatrix.SetColumnDataType(nCol, colDataType);
                    }
                    if (colDataType == DataType.Category)
                    {
                        List<Category> sourceCategory = null;
                        int[] sourceCategoryID = null;
                        matrix.GetCategory(nCol, ref sourceCategory, ref sourceCategoryID);
                        int[] newCategoryIDs = new int[colCount];

                        for (int i = 0; i < newCategoryIDs.Length; i++)
                        {
                            newCategoryIDs[i] = sourceCategoryID[rowList[i]];
                        }

                        // The source's category list object is passed on as is, with one ID per
                        // kept row taken from the source IDs.
                        destMatrix.SetCategory(nCol, sourceCategory, newCategoryIDs);
                    }
                }

                //Row headers
                for (int nRow = 0; nRow < colCount; nRow++)
                {
                    int originalRow = rowList[nRow];
                    for (int i = 0; i < rowHeaderCount; i++)
                    {
                        // Headers pass through as objects, with no conversion to text.
                        object header = matrix.GetHeader(0, i, originalRow);
                        destMatrix.SetHeader(0, i, nRow, header);
                    }
                }

                //Columns Headers
                for (int nCol = 0; nCol < matrix.GetSize(1); nCol++)
                {
                    for (int i = 0; i < colHeaderCount; i++)
                    {
                        object header = matrix.GetHeader(1, i, nCol);
                        destMatrix.SetHeader(1, i, nCol, header);
                    }
                }

                //Data
                for (int nCol = 0; nCol < matrix.GetSize(1); nCol++)
                {
                    // Category columns are skipped because their values come through the category
                    // IDs set above.
                    if (destMatrix.GetDataType() != DataType.Category && destMatrix.GetColumnDataType(nCol) != DataType.Category)
                    {
                        for (int i = 0; i < colCount; i++)
                        {
                            int originalRowIndex = rowList[i];
                            destMatrix.SetElement(matrix.GetElement(originalRowIndex, nCol), i, nCol);
                        }
                    }
                }

                //Metadata
                Dictionary<string, string> metadata = matrix.GetAllMetadata();
                foreach (KeyValuePair<string, string> pair in metadata)
                {
                    destMatrix.SetMetadata(pair.Key, pair.Value);
                }
                //New metadata has to be added here

                destMatrix.SetMetadata("parentname", matrix.GetName());
                destMatrix.SetMetadata("parentmatrix", matrix.GetInternalName());
                destMatrix.SetMetadata("parentrange", name);
                destMatrix.SetMetadata("rowrange", range);
                destMatrix.SetMetadata("colrange", string.Format("0-{0}", matrix.GetSize(1)));
                // The column keep-out is carried into the new matrix, because every column is
                // copied.
                destMatrix.AddKeepOut(matrix.GetKeepOut(1), 1, true);

                return destMatrix;
            }
            else
            {
                //Stub
                IMatrix destMatrix = new Matrix(name, DataType.String, new long[] { 1, 1 });
                destMatrix.SetHeaderCount(0, 1);
                destMatrix.SetHeaderCount(1, 1);
                destMatrix.SetElement("Range specification is missing(or invalid)", new long[] { 0, 0 });

                return destMatrix;
            }


        }

        public override IMatrix GetAsMatrix()
        {
            // Builds without removing keep-out rows.
            return GetMatrix(false);
        }

        public override IMatrix GetAsMatrix(bool withKeepOut)
        {
            return GetMatrix(withKeepOut);
        }
    }
}
