/*
 * Holds a named, highlightable selection of zero-based row and column indices over a parent matrix
 * and turns it into a separate read-only matrix. A range can be built from index lists, from
 * one-based range text parsed against the parent's sizes, or from the XML that GetXML writes,
 * which ConvertToList reads back. GetAsMatrix first trims indices to the parent's size through
 * AdjustRanges. It can also drop the parent's keep-out rows and columns. It then copies types,
 * categories, headers, elements and metadata, and caches the result until a forced rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel;
using System.Text;

namespace ELROTIA.Interfaces
{
    //This class will conform to IMatrixRange. It is primarily
    //used as a parameter group to the matrix display class.
    //All the logic here is to allow the creation of a highlightable
    //subgroup of a matrix.
    public class MatrixRange
    {
        /// <summary>
        /// Doubles as the name of every matrix that GetAsMatrix builds, and is stored in its
        /// "parentrange" metadata.
        /// </summary>
        private string name;
        /// <summary>
        /// Index 0 holds row indices and index 1 column indices, both zero-based. The constructors
        /// and the Ranges setter sort them ascending, which the keep-out bounds checks in
        /// GetAsMatrix rely on.
        /// </summary>
        private List<int>[] ranges;
        /// <summary>
        /// One-based text of each dimension, such as "1-3,6", matching ranges entry by entry once
        /// ProduceShortString has run.
        /// </summary>
        private string[] rangeString;
        /// <summary>
        /// Set only by the constructors, from the list sizes at that moment.
        /// </summary>
        private int rowCount;
        private int colCount;
        /// <summary>
        /// Last sub-matrix built by GetAsMatrix, handed back by later calls until one passes force
        /// as true.
        /// </summary>
        IMatrix matrixCache;
        /// <summary>
        /// Source of sizes, types, keep-outs and data; the string constructor, AdjustRanges and
        /// GetAsMatrix all read it, so it must be set first.
        /// </summary>
        IMatrix parentMatrix;
        private Color color;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public List<int>[] Ranges
        {
            get { return ranges; }
            // Sorts each given list in place, so the caller's own lists are reordered too, and
            // then rebuilds the text form from them.
            set
            {
                ranges = value;
                for (int i = 0; i < ranges.Length; i++)
                    ranges[i].Sort();

                ProduceShortString();
            }
        }

        public string[] RangeShortString
        {
            get { return rangeString; }
        }

        public int RowCount
        {
            get { return rowCount; }
        }

        public int ColCount
        {
            get { return colCount; }
        }

        public Color HighlightColor
        {
            get { return color; }
            set { color = value; }
        }

        public IMatrix ParentMatrix
        {
            get { return parentMatrix; }
            set { parentMatrix = value; }
        }

        /// <summary>
        /// Leaves every field null, so Ranges and ParentMatrix must be set before GetAsMatrix,
        /// Contains or GetXML is called.
        /// </summary>
        public MatrixRange()
        {

        }

        public MatrixRange(string rangeName, List<int>[] selRanges, IMatrix parentMatrix)
        {
            name = rangeName;
            ranges = selRanges;
            this.parentMatrix = parentMatrix;

            for (int i = 0; i < ranges.Length; i++)
                ranges[i].Sort();

            // The text form starts as two empty strings; it is filled when Ranges is set or
            // GetAsMatrix builds a matrix.
            rangeString = new string[2];
            rangeString[0] = string.Empty;
            rangeString[1] = string.Empty;

            // Needs at least two lists: one for rows, then one for columns.
            rowCount = ranges[0].Count;
            colCount = ranges[1].Count;
        }

        public MatrixRange(string rangeName, string[] selRanges, IMatrix parentMatrix)
        {
            name        = rangeName;
            // Assigned before parsing because ProduceListFromShortString reads the parent's sizes.
            this.parentMatrix = parentMatrix;
            rangeString = selRanges;

            ProduceListFromShortString();

            rowCount    = ranges[0].Count;
            colCount    = ranges[1].Count;
        }

        public MatrixRange(XmlDocument doc, IMatrix Parent)
        {
            XPathNavigator navigator = doc.CreateNavigator();
            // Reads the attributes of the document's first child, the range element that GetXML
            // writes; if the document has no child, every field keeps its default.
            if (navigator.MoveToFirstChild())
            {
                string rangeName = navigator.GetAttribute("name", string.Empty);
                string rowString = navigator.GetAttribute("row", string.Empty);
                string colString = navigator.GetAttribute("column", string.Empty);
                string colorString = navigator.GetAttribute("color", string.Empty);

                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
                // Parsed with the invariant culture, the same one GetXML uses to write it, so the
                // color text round-trips.
                Color color = (Color)colorConverter.ConvertFromInvariantString(colorString);

                List<int>[] ranges = ConvertToList(rowString, colString);

                name = rangeName;
                this.ranges = ranges;
                rowCount = ranges[0].Count;
                colCount = ranges[1].Count;
                ProduceShortString();
                this.color = color;
                parentMatrix = Parent;
            }
        }

        private void ProduceListFromShortString()
        {
            // One parser is reused for both dimensions, so Text and the bounds are reset before
            // each UpdateSelection. Rows are bounded by the parent's size in dimension 0, columns
            // by dimension 1.
            RangeParserControl parser = new RangeParserControl();

            parser.Text = rangeString[0];
            parser.MaxValue = (int)parentMatrix.GetSize(0);
            parser.MinValue = 0;
            parser.UpdateSelection();

            List<int> rowRanges = parser.GetRangeList();

            parser.Text = rangeString[1];
            parser.MaxValue = (int)parentMatrix.GetSize(1);
            parser.MinValue = 0;
            parser.UpdateSelection();

            List<int> colRanges = parser.GetRangeList();

            this.ranges = new List<int>[2] { rowRanges, colRanges };
        }

        /// <summary>
        /// Builds one-based text from zero-based indices, e.g. {0,1,2,5} becomes "1-3,6"; an empty
        /// list gives an empty string.
        /// </summary>
        private void ProduceShortString()
        {
            rangeString = new string[ranges.Length];

            for (int i = 0; i < ranges.Length; i++)
            {
                List<int> rangeList = ranges[i];
                if (rangeList.Count == 0)
                {
                    rangeString[i] = string.Empty;
                    continue;
                }
                int initialValue = rangeList[0];
                // One-based end of the run being built, or -1 while no run is open.
                int finalValue = -1;
                string result = string.Empty;

                foreach (int value in rangeList)
                {
                    // The first element always opens the output.
                    if (value == rangeList[0])
                        result += (value + 1).ToString() + ",";
                    else if (initialValue != value - 1)
                    {
                        // A gap closes any open run by swapping the trailing comma for "-end,", as
                        // with "1," becoming "1-3," when 5 follows 0,1,2.
                        if (finalValue != -1)
                        {
                            if (result[result.Length - 1] == ',')
                                result = result.Substring(0, result.Length - 1);

                            result += "-" + finalValue + ",";
                            finalValue = -1;
                        }

                        result += (value + 1).ToString() + ",";
                    }
                    else
                    {
                        // A consecutive value extends the run; on the list's last element the run
                        // is closed here, since the loop ends next.
                        finalValue = (value + 1);
                        if (value == rangeList[rangeList.Count - 1])
                        {
                            if (result[result.Length - 1] == ',')
                                result = result.Substring(0, result.Length - 1);
                            result += "-" + finalValue;
                        }
                    }

                    // Keeps the previous value so the next pass can test whether it is
                    // consecutive.
                    initialValue = value;
                }

                //Remove last comma
                if (result[result.Length - 1] == ',')
                    result = result.Substring(0, result.Length - 1);

                rangeString[i] = result;
            }
        }

        public bool Contains(int row, int col)
        {
            // True only when the row is in the row list and the column is in the column list; both
            // tests are linear searches.
            if (ranges[0].Contains(row) && ranges[1].Contains(col))
                return true;

            return false;
        }

        public bool ContainsRow(int row)
        {
            return false;
        }

        public bool ContainsCol(int col)
        {
            return false;
        }

        //Creates a matrix pointing to the range created.
        public IMatrix GetAsMatrix(bool force, bool isKeepout)
        {
            // Rebuilds when forced or when nothing is cached yet; otherwise the cached matrix
            // comes back unchanged.
            if(force || (!force && matrixCache == null))
            {
                //First populate the row and col index list
                List<int>[] rangeList = AdjustRanges();
                // AdjustRanges always returns two lists, so this test in effect requires at least
                // one valid row and one valid column.
                if (rangeList.Length <= 2 && rangeList[0].Count > 0 && rangeList[1].Count > 0)
                {
                    // removed overlap key out
                    if (isKeepout)
                    {
                        string keepoutRow = parentMatrix.GetKeepOut(0);
                        if (keepoutRow != null)
                        {
                            // Keep-out text is parsed and walked from its highest index down. Only
                            // entries between the first and last selected row are searched for,
                            // and Remove drops the first match from the working copy, never from
                            // ranges.
                            List<int> keepRow = RangeParserControl.GetList(keepoutRow);
                            keepRow.Sort();

                            for (int i = keepRow.Count - 1; i >= 0; --i)
                            {
                                if (rangeList[0].Count > 0 && rangeList[0][0] <= keepRow[i] && keepRow[i] <= rangeList[0][rangeList[0].Count - 1])
                                    rangeList[0].Remove(keepRow[i]);
                            }
                        }

                        string keepoutCol = parentMatrix.GetKeepOut(1);
                        if (keepoutCol != null)
                        {
                            List<int> keepCol = RangeParserControl.GetList(keepoutCol);
                            keepCol.Sort();

                            for (int i = keepCol.Count - 1; i >= 0; --i)
                            {
                                if (rangeList[1].Count > 0 && rangeList[1][0] <= keepCol[i] && keepCol[i] <= rangeList[1][rangeList[1].Count - 1])
                                    rangeList[1].Remove(keepCol[i]);
                            }
                        }
                    }

                    // Keep-out removal can empty a dimension; then no matrix is built and null is
                    // returned.
                    if (rangeList[0].Count == 0 || rangeList[1].Count == 0)
                        return null;

                    // A selection that covers the whole parent returns the parent itself, not a
                    // copy, and leaves the cache untouched.
                    if (rangeList[0].Count == parentMatrix.GetSize(0) && rangeList[1].Count == parentMatrix.GetSize(1))
                        return parentMatrix;

                    //Create destination matrix                    
                    string matrixName = name;
                    DataType dataType = parentMatrix.GetDataType();
                    long[] sizes = new long[] { rangeList[0].Count, rangeList[1].Count };
                    // The new matrix starts with the parent's overall type and size rows × columns
                    // of the selection, and it is read-only.
                    IMatrix destMatrix = new Matrix(matrixName, dataType, sizes);                    
                    destMatrix.SetEditable(false);
                    // Links to the parent, or to the parent's own parent when it has one.
                    if (parentMatrix.GetParentMatrix() == null)
                        destMatrix.SetParentMatrix(parentMatrix);
                    else
                        destMatrix.SetParentMatrix(parentMatrix.GetParentMatrix());

                    //Set header counts
                    int rowHeaderCount = parentMatrix.GetHeaderCount(0);
                    int colHeaderCount = parentMatrix.GetHeaderCount(1);
                    destMatrix.SetHeaderCount(0, rowHeaderCount);
                    destMatrix.SetHeaderCount(1, colHeaderCount);

                    //Copy categories
                    int nCopy = 0;
                    bool bSameType = true;
                    // The first selected column's type is the reference. If every selected column
                    // shares it, the new matrix's overall type becomes that type after the loop;
                    // otherwise it keeps the parent's.
                    DataType firstDataType = parentMatrix.GetColumnDataType(rangeList[1][0]);
                    foreach (int nCol in rangeList[1])
                    {
                        DataType colDataType = parentMatrix.GetColumnDataType(nCol);
                        destMatrix.SetColumnDataType(nCopy, colDataType);
                        if(firstDataType != colDataType)
                        {
                            bSameType = false;
                        }
                        // For category columns, the category list is copied into a new list, and
                        // one ID per selected row is picked from the source. For example, rows
                        // {1,4} take sourceCategoryID[1] and sourceCategoryID[4].
                        if (destMatrix.GetDataType() == DataType.Category || colDataType == DataType.Category)
                        {
                            List<Category> sourceCategory = null;
                            int[] sourceCategoryID = null;
                            parentMatrix.GetCategory(nCol, ref sourceCategory, ref sourceCategoryID);

                            Category[] destinationCategoryArray = new Category[sourceCategory.Count];
                            sourceCategory.CopyTo(destinationCategoryArray);

                            List<Category> destinationCategory = new List<Category>();
                            destinationCategory.AddRange(destinationCategoryArray);

                            int[] newCategoryIDs = new int[rangeList[0].Count];

                            for (int i = 0; i < newCategoryIDs.Length; i++)
                            {
                                newCategoryIDs[i] = sourceCategoryID[rangeList[0][i]];
                            }

                            destMatrix.SetCategory(nCopy, destinationCategory, newCategoryIDs);
                        }
                        nCopy += 1;
                    }

                    if(bSameType == true)
                    {
                        destMatrix.SetDataType(firstDataType);
                    }

                    //Row headers
                    int nRow = 0;
                    for (int i = 0; i < rangeList[0].Count; i++)
                    {
                        int originalRow = rangeList[0][i];
                        for (int j = 0; j < rowHeaderCount; j++)
                        {
                            // Null headers stay null; any other header is stored as its ToString
                            // text.
                            if (parentMatrix.GetHeader(0, j, originalRow) == null)
                            {
                                destMatrix.SetHeader(0, j, nRow, null);
                            }
                            else
                            {
                                destMatrix.SetHeader(0, j, nRow, parentMatrix.GetHeader(0, j, originalRow).ToString());
                            }
                        }
                        nRow += 1;
                    }
                    //Columns Headers
                    int nColHead = 0;
                    for (int i = 0; i < rangeList[1].Count; i++)
                    {
                        int originalCol = rangeList[1][i];
                        for (int j = 0; j < colHeaderCount; j++)
                        {
                            if (parentMatrix.GetHeader(1, j, originalCol) == null)
                            {
                                destMatrix.SetHeader(1, j, nColHead, null);
                            }
                            else
                            {
                                destMatrix.SetHeader(1, j, nColHead, parentMatrix.GetHeader(1, j, originalCol).ToString());
                            }
                        }
                        nColHead = nColHead + 1;
                    }

                    //Data
                    for (int i = 0; i < rangeList[1].Count; i++)
                    {
                        // Category columns are skipped because their values come through the
                        // category IDs set above. The test reads the overall type, which may have
                        // just been set from the columns.
                        if (destMatrix.GetDataType() != DataType.Category && destMatrix.GetColumnDataType(i) != DataType.Category)
                        {
                            int originalColIndex = rangeList[1][i];
                            for (int j = 0; j < rangeList[0].Count; j++)
                            {
                                int originalRowIndex = rangeList[0][j];
                                // Element (row j, column i) of the new matrix comes from
                                // (originalRowIndex, originalColIndex) of the parent.
                                destMatrix.SetElement(parentMatrix.GetElement(originalRowIndex, originalColIndex), j, i);
                            }
                        }
                    }

                    // Cached before the metadata is written; the writes go to the same object, so
                    // the cached matrix carries them too.
                    matrixCache = destMatrix;

                    //Metadata
                    Dictionary<string, string> metadata = parentMatrix.GetAllMetadata();
                    // Parent metadata is copied first, so the keys set below override any
                    // inherited values of the same name.
                    foreach (KeyValuePair<string, string> pair in metadata)
                    {
                        destMatrix.SetMetadata(pair.Key, pair.Value);
                    }

                    //New metadata has to be added here
                    destMatrix.SetMetadata("parentname", parentMatrix.GetName());
                    destMatrix.SetMetadata("parentmatrix", parentMatrix.GetInternalName());
                    destMatrix.SetMetadata("parentrange", name);

                    // Refreshes the one-based text from ranges; keep-out removal worked on copies,
                    // so the text still covers the full selection.
                    ProduceShortString();
                    var old_rowrange = parentMatrix.GetMetadata("rowrange");
                    var old_colrange = parentMatrix.GetMetadata("colrange");

                    // need to remove the keep out range here
                    var rowrange = RangeShortString[0];
                    var colrange = RangeShortString[1];

                    // When the parent already carries "rowrange" metadata, that text is used
                    // instead of this range's text; either way the parent's row keep-out is
                    // subtracted from it.
                    if (old_rowrange != null && old_rowrange != String.Empty) // if it has any of these then try to subract again other wise all of them will be kept out
                    {
                        rowrange = RangeParserControl.GetSubtractedRange(old_rowrange, parentMatrix.GetKeepOut(0));
                    }
                    else
                    {
                        rowrange = RangeParserControl.GetSubtractedRange(rowrange, parentMatrix.GetKeepOut(0));
                    }

                    if (old_colrange != null && old_colrange != String.Empty)
                    {
                        colrange = RangeParserControl.GetSubtractedRange(old_colrange, parentMatrix.GetKeepOut(1));
                    }
                    else
                    {
                        colrange = RangeParserControl.GetSubtractedRange(colrange, parentMatrix.GetKeepOut(1));
                    }

                    destMatrix.SetMetadata("rowrange", rowrange);
                    destMatrix.SetMetadata("colrange", colrange);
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

            return matrixCache;
        }

        public IMatrix GetAsMatrix(bool force)
        {
            // Same as GetAsMatrix(force, false), so keep-out rows and columns stay in the result.
            return GetAsMatrix(force, false);
        }

        //This functions adjust the range to make sure that
        //it is not exceeding the original matrix size.
        public List<int>[] AdjustRanges()
        {
            // Despite its name, nColCount is the parent's row count and bounds row indices;
            // nRowCount likewise bounds column indices.
            int nColCount   = (int)parentMatrix.GetSize(0);
            int nRowCount   = (int)parentMatrix.GetSize(1);

            //Copy from original range to a new one that holds
            //only valid data
            int[] rowArray = new int[ranges[0].Count];
            // Works on copies so ranges itself is never trimmed.
            ranges[0].CopyTo(rowArray);
            List<int> rowList = new List<int>();
            rowList.AddRange(rowArray);

            int[] colArray = new int[ranges[1].Count];
            ranges[1].CopyTo(colArray);
            List<int> colList = new List<int>();
            colList.AddRange(colArray);

            for (int i = 0; i < rowList.Count; i++)
            {
                int rowIndex = rowList[i];
                // Drops indices at or past the parent's size; i-- rechecks the element that moves
                // into the freed slot. With 10 rows, {2,9,12} becomes {2,9}. Negative indices are
                // not removed.
                if(rowIndex >= nColCount)
                {
                    rowList.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < colList.Count; i++)
            {
                int colIndex = colList[i];
                if(colIndex >= nRowCount)
                {
                    colList.RemoveAt(i);
                    i--;
                }
            }

            List<int>[] list = new List<int>[2];
            list[0] = rowList;
            list[1] = colList;

            return list;
        }

        #region IXMLSource Members
        /// <summary>
        /// Writes one range element with name, row, column and color attributes. Indices stay
        /// zero-based and tab-separated, so rows {0,3,4} are written as "0\t3\t4".
        /// </summary>
        public string GetXML()
        {
            StringBuilder builder = new StringBuilder();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.OmitXmlDeclaration = true;
            XmlWriter writer = XmlWriter.Create(builder, writerSettings);

            writer.WriteStartElement("range");
            Xutility.AddAttribute(writer, "name", name);

            StringBuilder listBuilder = new StringBuilder();
            for (int i = 0; i < ranges[0].Count; i++)
            {
                listBuilder.Append(ranges[0][i]);
                if (i != ranges[0].Count - 1)
                    listBuilder.AppendFormat("\t");
            }
            Xutility.AddAttribute(writer, "row", listBuilder.ToString());

            listBuilder.Remove(0, listBuilder.Length);
            for (int i = 0; i < ranges[1].Count; i++)
            {
                listBuilder.Append(ranges[1][i]);
                if (i != ranges[1].Count - 1)
                    listBuilder.AppendFormat("\t");
            }
            Xutility.AddAttribute(writer, "column", listBuilder.ToString());

            TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
            string colorString = colorConverter.ConvertToInvariantString(color);

            Xutility.AddAttribute(writer, "color", colorString);

            writer.WriteEndElement();
            // Close flushes the writer into the builder; reading the builder before this could
            // give incomplete XML.
            writer.Close();

            return builder.ToString();
        }
        #endregion

        #region IXMLInitialize Members
        /// <summary>
        /// Splits on tabs and drops empty entries, so an empty attribute gives an empty list.
        /// Convert.ToInt32 throws FormatException on any non-integer entry.
        /// </summary>
        public static List<int>[] ConvertToList(string row, string col)
        {
            List<int>[] list    = new List<int>[2];
            string[] rowList    = row.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
            list[0]             = new List<int>();
            foreach (string str in rowList)
            {
                list[0].Add(Convert.ToInt32(str));
            }

            string[] colList    = col.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
            list[1]             = new List<int>();
            foreach (string str in colList)
            {
                list[1].Add(Convert.ToInt32(str));
            }

            return list;
        }
        #endregion

        public override string ToString()
        {
            // Returns the range name, so lists and combo boxes show ranges by name.
            return this.Name;
        }
    }//End of MatrixRange
}
