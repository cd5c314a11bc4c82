/*
 * Derives new data from Matrix objects and moves this matrix's float storage between memory and
 * disk. GetMatrixWithoutKeepOut builds a packed copy of a 2‑D or 3‑D matrix that leaves out the
 * indices listed in its keep‑out range strings. The category helpers number distinct labels as
 * Category lists, split coded data into one indicator block per category, and recode one column of
 * this matrix in place, storing the list in catList. FileNode moves the float buffer between
 * unmanaged memory and a temporary file through ReadFLOAT and WriteFLOAT, which lock on the
 * instance. GetWarningsAsText turns numeric warning rows into a text table, and
 * GetOutlierWarningIDs maps one warning code to another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;

namespace ELROTIA.Interfaces
{
    public partial class Matrix : IMatrix
    {
        #region Method
        #region matrix
        /// <summary>
        /// Returns parentMatrix itself, not a copy, in three cases: it has more than three
        /// dimensions, either of its first two dimensions is empty, or no keep‑out index falls
        /// inside it. Otherwise it returns a new matrix marked not editable, with the kept entries
        /// packed together in their original order. Callers that change the result may be changing
        /// the parent instance.
        /// </summary>
        public static IMatrix GetMatrixWithoutKeepOut(IMatrix parentMatrix)
        {
            int dimcount = parentMatrix.GetDimensionCount();
            // keepindex[d] lists, in ascending order, the parent indices still kept in dimension
            // d. It starts with every index and keep‑out values are removed from it, so its Count
            // becomes the new size and entry i is the parent index behind new index i.
            List<int>[] keepindex = new List<int>[dimcount];
            for (int i = 0; i < dimcount; ++i)
            {
                keepindex[i] = new List<int>();
            }

            for (int d = 0; d < dimcount; ++d)
            {
                for (int i = 0; i < parentMatrix.GetSize(d); ++i)
                {
                    keepindex[d].Add(i);
                }
            }

            // Dimension 0 holds rows, 1 columns and 2 layers, and each has its own keep‑out range
            // string.
            if (keepindex.Length <= 3 && keepindex[0].Count > 0 && keepindex[1].Count > 0)
            {
                string rowKeepOutRange = parentMatrix.GetKeepOut(0);
                string columnKeepOutRange = parentMatrix.GetKeepOut(1);
                // A 2‑D matrix keeps the empty layer string, so the layer block below is skipped.
                string layerKeepOutRange = string.Empty;
                if (dimcount == 3)
                {
                    layerKeepOutRange = parentMatrix.GetKeepOut(2);
                }

                if (rowKeepOutRange != null && rowKeepOutRange != string.Empty)
                {
                    // The range text becomes a list of single indices. For example, keep‑out
                    // indices 1 and 3 on a 5‑row matrix leave rows [0,2,4], so the result has 3
                    // rows and new row 1 takes parent row 2.
                    List<int> range = RangeParserControl.GetList(rowKeepOutRange);
                    range.Sort();
                    for (int i = range.Count - 1; i >= 0; --i)
                    {
                        // Indices outside the first and last kept index are ignored, so
                        // out‑of‑range entries cannot change the size. Removal is by value, so a
                        // repeated index removes its row only once.
                        if (keepindex[0].Count > 0 && (keepindex[0][0] <= range[i] && range[i] <= keepindex[0][keepindex[0].Count - 1]))
                        {
                            keepindex[0].Remove(range[i]);
                        }
                    }
                }
                if (columnKeepOutRange != null && columnKeepOutRange != string.Empty)
                {
                    List<int> range = RangeParserControl.GetList(columnKeepOutRange);
                    range.Sort();
                    for (int i = range.Count - 1; i >= 0; --i)
                    {
                        if (keepindex[1].Count > 0 && (keepindex[1][0] <= range[i] && range[i] <= keepindex[1][keepindex[1].Count - 1]))
                        {
                            keepindex[1].Remove(range[i]);
                        }
                    }
                }
                if (layerKeepOutRange != null && layerKeepOutRange != string.Empty)
                {
                    List<int> range = RangeParserControl.GetList(layerKeepOutRange);
                    range.Sort();
                    for (int i = range.Count - 1; i >= 0; --i)
                    {
                        if (keepindex[2].Count > 0 && (keepindex[2][0] <= range[i] && range[i] <= keepindex[2][keepindex[2].Count - 1]))
                        {
                            keepindex[2].Remove(range[i]);
                        }
                    }
                }
                IMatrix newmatrix = null;
                if (dimcount == 2)
                {
                    // When nothing was removed, the parent is returned as is and no copy or
                    // metadata work is done.
                    if (parentMatrix.GetSize(0) == keepindex[0].Count && parentMatrix.GetSize(1) == keepindex[1].Count)
                    {
                        return parentMatrix;
                    }
                    else
                    {
                        string name = parentMatrix.GetName();
                        DataType type = parentMatrix.GetDataType();
                        newmatrix = new Matrix(name, type, new long[2] { keepindex[0].Count, keepindex[1].Count });
                    }
                }
                else
                {
                    // For 3‑D matrices the layer count is compared too, so removing only layers
                    // still produces a copy.
                    if (parentMatrix.GetSize(0) == keepindex[0].Count && parentMatrix.GetSize(1) == keepindex[1].Count && parentMatrix.GetSize(2) == keepindex[2].Count)
                    {
                        return parentMatrix;
                    }
                    else
                    {
                        string name = parentMatrix.GetName();
                        DataType type = parentMatrix.GetDataType();
                        newmatrix = new Matrix(name, type, new long[3] { keepindex[0].Count, keepindex[1].Count, keepindex[2].Count });
                    }
                }
                newmatrix.SetEditable(false);
                // headerNo keeps each dimension's header row count for the copy loop below, and
                // the same counts are set on the new matrix before any header is written.
                int[] headerNo = new int[dimcount];
                for (int d = 0; d < dimcount; ++d)
                {
                    headerNo[d] = parentMatrix.GetHeaderCount(d);
                    newmatrix.SetHeaderCount(d, headerNo[d]);
                }


                // Column data types are copied only for kept columns, packed by position. With
                // kept columns [0,2,4], new column 1 gets the type of parent column 2.
                int col = 0;
                foreach (int i in keepindex[1])
                {
                    newmatrix.SetColumnDataType(col, parentMatrix.GetColumnDataType(i));
                    ++col;
                }

                // For each dimension, t is the new index of kept parent index j1, and every header
                // row at j1 is copied as text. A null header stays null rather than becoming a
                // string.
                for (int d = 0; d < dimcount; ++d)
                {
                    int t = 0;
                    for (int i = 0; i < keepindex[d].Count; ++i)
                    {
                        int j1 = keepindex[d][i];
                        for (int k = 0; k < headerNo[d]; ++k)
                        {
                            if (parentMatrix.GetHeader(d, k, j1) == null)
                            {
                                newmatrix.SetHeader(d, k, t, null);
                            }
                            else
                            {
                                newmatrix.SetHeader(d, k, t, parentMatrix.GetHeader(d, k, j1).ToString());
                            }
                        }
                        ++t;
                    }

                }
                // Each new index (i, j, k) is mapped back through keepindex to its parent index,
                // so the copy holds exactly the cross product of kept rows, columns and layers.
                if (dimcount == 2)
                {
                    for (int i = 0; i < keepindex[0].Count; ++i)
                    {
                        int j11 = keepindex[0][i];
                        for (int j = 0; j < keepindex[1].Count; ++j)
                        {
                            int j2 = keepindex[1][j];
                            newmatrix.SetElement(parentMatrix.GetElement(new long[2] { j11, j2 }), new long[2] { i, j });

                        }
                    }
                }

                else
                {
                    for (int k = 0; k < keepindex[2].Count; ++k)
                    {
                        int i3 = keepindex[2][k];
                        for (int i = 0; i < keepindex[0].Count; ++i)
                        {
                            int j11 = keepindex[0][i];
                            for (int j = 0; j < keepindex[1].Count; ++j)
                            {
                                int j2 = keepindex[1][j];
                                // The parent element is addressed as {row, column, layer} and
                                // written to the same order of new indices.
                                newmatrix.SetElement(parentMatrix.GetElement(new long[3] { j11, j2, i3 }), new long[3] { i, j, k });

                            }
                        }

                    }
                }
                // Every metadata entry of the parent is copied unchanged to the filtered matrix.
                Dictionary<string, string> meta = parentMatrix.GetAllMetadata();
                foreach (KeyValuePair<string, string> kvp in meta)
                {
                    newmatrix.SetMetadata(kvp.Key, kvp.Value);
                }

                return newmatrix;
            }
            return parentMatrix;
        }

        /// <summary>
        ///  AddLayerHeaders
        ///  This function adds headers to the third dimension.
        /// </summary>
        /// <param name="X">X matrix</param>
        /// <param name="zerobased">zerobased value: true/false</param>
        /// <param name="prefixString">The string prefix for the headers</param>
        public static void AddLayerHeaders(IMatrix X, bool zerobased, string prefixString)
        {
            // An empty third dimension sets no headers. With prefix "L" and size 3, zerobased
            // false gives "L1","L2","L3" and zerobased true gives "L0","L1","L2", written into
            // header row 0 of dimension 2.
            long size = X.GetSize(2);
            if (size > 0)
            {
                string[] headerString = new string[size];
                for (long i = 0; i < size; ++i)
                {
                    if (zerobased)
                    {
                        headerString[i] = prefixString + Convert.ToString(i);
                    }
                    else
                    {
                        headerString[i] = prefixString + Convert.ToString(i + 1);
                    }
                }
                X.SetHeaders(2, 0, headerString);
            }
        }


        /// <summary>
        /// Distinct labels are gathered, sorted and numbered 0, 1, 2… in sorted order. For example,
        /// ["b","a","b"] gives a=0 and b=1, plus a trailing empty label with value NaN.
        /// </summary>
        public static List<Category> ConvertToCategoryBasedOnIndividual(List<string> data)
        {
            List<Category> cat = new List<Category>();
            string[] distinctdata = data.ToArray();
            List<string> distinctList = new List<string>();
            for (int i = 0; i < distinctdata.Length; ++i)
            {
                // The Contains test makes this distinct pass quadratic in the input length.
                if (!distinctList.Contains(distinctdata[i]))
                {
                    distinctList.Add(distinctdata[i]);
                }
            }
            distinctList.Sort();
            #region Add distinct elements into cat
            for (int i = 0; i < distinctList.Count; ++i)
            {
                Category category = new Category();
                category.Label = distinctList[i];
                category.Value = i;
                cat.Add(category);
            }


            // The NaN "missing" category is appended only when the data holds no empty string. If
            // the data does hold one, the empty label is numbered like any other label.
            if (!distinctList.Contains(string.Empty))
            {
                Category category = new Category();
                category.Label = string.Empty;
                category.Value = float.NaN;
                cat.Add(category);
            }

            #endregion

            return cat;
        }

        /// <summary>
        /// Builds one indicator block per category whose Value is not NaN, with block i occupying
        /// splitdata[i*data.Length] up to splitdata[(i+1)*data.Length-1]. A cell is 1 where data
        /// equals that category's value, NaN where data is NaN, and 0 otherwise. For example,
        /// categories a=0, b=1, ""=NaN and data [1,0,NaN] give [0,1,NaN, 1,0,NaN].
        /// </summary>
        public static float[] SplitCategory(List<Category> cat, float[] data)
        {
            List<Category> newcat = new List<Category>();
            for (int i = 0; i < cat.Count; ++i)
            {
                // float.CompareTo treats NaN as equal to NaN, unlike ==, so this test drops the
                // NaN categories. A plain != comparison would keep them and add an extra block.
                if (cat[i].Value.CompareTo(float.NaN) != 0)
                {

                    newcat.Add(cat[i]);
                }
            }
            float[] splitdata = new float[newcat.Count * data.Length];
            for (int i = 0; i < newcat.Count; ++i)
            {
                for (int j = 0; j < data.Length; ++j)
                {
                    if (data[j].CompareTo(newcat[i].Value) == 0)
                    {
                        splitdata[data.Length * i + j] = 1;
                    }
                    else if (data[j].CompareTo(float.NaN) == 0)
                    {
                        splitdata[data.Length * i + j] = float.NaN;
                    }
                    else
                    {
                        splitdata[data.Length * i + j] = 0;
                    }
                }
            }
            return splitdata;
        }
        /// <summary>
        /// Recodes one column of a 2‑D matrix in place as category numbers. Out‑of‑range column
        /// indices and matrices of any other dimension are ignored without error. On success the
        /// matrix‑wide data type becomes None and this column becomes Category.
        /// </summary>
        public unsafe void ConvertToCategory(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= columnDataType.Length) //we have an inconsistency in column data type and the matrix this matters to.
            {
                return;
            }
            else if (dimension != 2)
            {
                return;
            }
            else
            {
                dataType = DataType.None;
                columnDataType[columnIndex] = DataType.Category;
                object[] olddata = this.getColumnData(columnIndex);
                // Sorting puts equal values next to each other, so comparing each value with the
                // last label taken is enough to skip repeats, and null or empty values give no
                // label. Labels are numbered in sorted order: values c, a, c, b give a=0, b=1,
                // c=2.
                Array.Sort(olddata);
                string lastelem = string.Empty;
                List<Category> cat = new List<Category>();
                int count = 0;
                int t = 0;
                for (; t < olddata.Length; ++t)
                {
                    string s = olddata[t] == null ? String.Empty : olddata[t].ToString();

                    if (s != String.Empty && s.CompareTo(lastelem) != 0)
                    {
                        Category c = new Category();
                        c.Label = s;
                        c.Value = count;
                        lastelem = s;
                        cat.Add(c);
                        ++count;
                    }
                }
                olddata = null;
                float* pdata = (float*)matrixData.ToPointer();
                // Storage is row-major, so the column's cells are columnIndex + r * columns.
                for (long r = 0, i = columnIndex; r < matrixSize[0]; ++r, i += matrixSize[1])
                {
                    // Each cell's text form is looked up among the labels. A match stores that
                    // label's number, empty text stores cat.Count, and a cell with no matching
                    // label keeps its value.
                    string s = pdata[i].ToString();
                    if (s.CompareTo(string.Empty) == 0)
                    {
                        // At this point cat.Count equals the index that the missing category
                        // receives when it is appended below.
                        pdata[i] = cat.Count;
                    }
                    else
                    {
                        for (int j = 0; j < cat.Count; ++j)
                        {
                            if (cat[j].Label.CompareTo(s) == 0)
                            {
                                pdata[i] = (int)cat[j].Value;
                                break;
                            }
                        }
                    }
                }
                // The NaN category with an empty label is appended after the cells are recoded, so
                // it is always last in the stored list.
                Category missingcat = new Category();
                missingcat.Label = "";
                missingcat.Value = float.NaN;
                cat.Add(missingcat);

                // catList is created on first use, and converting the same column again replaces
                // its earlier list.
                if (catList == null)
                {
                    catList = new Dictionary<int, List<Category>>();
                }
                if (catList.ContainsKey(columnIndex))
                {
                    catList[columnIndex] = cat;
                }
                else
                {
                    catList.Add(columnIndex, cat);
                }
            }
        }
        /// <summary>
        /// Setting true writes the float data to a temporary file and frees the unmanaged buffer;
        /// setting false allocates the buffer again and reads the floats back. Setting the current
        /// value does nothing. filemode changes only after the move succeeds, so an exception
        /// leaves the mode as it was.
        /// </summary>
        public unsafe bool FileNode
        {
            set
            {
                if (filemode != value)
                {
                    if (value)
                    {
                        // Moving to file needs data in memory; an empty pointer throws and
                        // filemode stays unchanged.
                        if (matrixData != IntPtr.Zero)
                        {
                            // On the first move the temp file is created and kept, with writer and
                            // reader sharing one FileStream opened for ReadWrite. matfileinfo
                            // holds both along with start position 0. FileMode.CreateNew throws if
                            // a file of that name already exists.
                            if (matfileinfo == null)
                            {
                                matfileinfo = new TFileInfo();
                                matfileinfo.name = Path.ChangeExtension(Path.Combine(Xutility.TempfolderPath, Xutility.GetUniqueFileName(Xutility.TempfolderPath)), ".tmp"); ;
                                FileStream binfile = new FileStream(matfileinfo.name, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
                                binfilew = new BinaryWriter(binfile);
                                binfiler = new BinaryReader(binfile);
                                matfileinfo.binr = binfiler;
                                matfileinfo.binw = binfilew;
                                matfileinfo.pos = 0;
                                binfilew.Seek((int)matfileinfo.pos, System.IO.SeekOrigin.Begin);
                                float* localData = (float*)matrixData.ToPointer();
                                // Every element is written as a 4‑byte float in storage order, so
                                // a 100 × 3 matrix writes 300 floats, or 1200 bytes.
                                long count = GetElementCount();
                                for (long i = 0; i < count; ++i)
                                {
                                    WriteFLOAT(*(localData + i));
                                }
                                binfilew.Flush();
                            }
                            else
                            {

                                // On later moves the file is rewritten only when the matrix is
                                // editable. Otherwise the data written on an earlier move stays in
                                // the file and is what gets read back.
                                if (isEditable)
                                {
                                    binfilew.Seek((int)matfileinfo.pos, System.IO.SeekOrigin.Begin);

                                    float* localData = (float*)matrixData.ToPointer();
                                    long count = GetElementCount();
                                    for (long i = 0; i < count; ++i)
                                    {
                                        WriteFLOAT(*(localData + i));
                                    }
                                    binfilew.Flush();

                                }
                            }
                            // The buffer is freed and the memory pressure reported to the GC is
                            // removed, 1200 bytes for the 300‑element case. This balances the
                            // AddMemoryPressure made when the data is loaded again.
                            Marshal.FreeHGlobal(matrixData);
                            matrixData = System.IntPtr.Zero;
                            long ce = GetElementCount();
                            if (ce > 0)
                            {
                                GC.RemoveMemoryPressure(ce * Marshal.SizeOf(typeof(float)));
                            }
                        }
                        else
                        {
                            throw new Exception("Matrix data is null");
                        }

                    }
                    else
                    {

                        // The element count is cast to int here, so the buffer size and the read
                        // loop use int arithmetic.
                        int size = (int)GetElementCount();
                        // If a buffer already exists, nothing is read and only the flag changes.
                        if (matrixData == IntPtr.Zero)
                        {
                            if (size > 0)
                            {
                                // Pressure is added for the same byte count that was removed when
                                // the data moved to file.
                                GC.AddMemoryPressure((long)size * Marshal.SizeOf(typeof(float)));
                            }
                            matrixData = Marshal.AllocHGlobal(size * Marshal.SizeOf(typeof(float))); ;
                            float* pf = (float*)matrixData.ToPointer();
                            // Reading starts at the stored position, the same offset the data was
                            // written from.
                            binfiler.BaseStream.Seek(matfileinfo.pos, SeekOrigin.Begin);
                            for (int i = 0; i < size; ++i)
                            {
                                pf[i] = ReadFLOAT();
                            }
                        }
                    }
                    filemode = value;
                }
            }
            get
            {
                return filemode;
            }
        }
        /// <summary>
        /// The reader and writer share one stream and its position, so each single read or write
        /// happens under a lock on this matrix instance.
        /// </summary>
        private float ReadFLOAT()
        {
            float rst;
            lock (this)
            {
                rst = binfiler.ReadSingle();
            }
            return rst;
        }
        /// <summary>
        /// Writes one float as 4 bytes at the shared stream's current position.
        /// </summary>
        private void WriteFLOAT(float val)
        {
            lock (this)
            {
                binfilew.Write(val);
            }
        }
        #endregion

        /// <summary>
        /// Turns each row of a warning matrix into a row of a 5‑column string matrix. Input column
        /// 0 is the warning code, column 1 goes to "Component", columns 2 and 3 are the sample and
        /// variable quoted in the message, and columns 4 and 5 go to "Limit" and "Actual". A code
        /// with no case gets empty text, but its other columns are still copied.
        /// </summary>
        public static IMatrix GetWarningsAsText(IMatrix warnings) {
            IMatrix outliers = new Matrix("Outliers", DataType.String, new long[2] { warnings.GetSize(0), 5 });
            // sample, xvar and yvar collect the named samples and variables as comma‑separated
            // text with a trailing comma. Warnings for samples 3 and 7 give "3,7,", and repeats
            // are kept.
            string sample = string.Empty;
            string xvar = string.Empty;
            string yvar = string.Empty;
            string text = string.Empty;
            // One header row is reserved in each dimension, but only the column headers are
            // filled, at the end.
            outliers.SetHeaderCount(0, 1);
            outliers.SetHeaderCount(1, 1);
            for (int i = 0; i < warnings.GetSize(0); ++i)
            {
                // The code cell goes through Convert.ToInt32, so a float cell or a numeric string
                // both yield the switch value.
                int n = Convert.ToInt32(warnings.GetElement(new long[2] { i, 0 }));
                text = string.Empty;
                switch (n)
                {
                    case 100:
                        text = "Sample " + warnings.GetElement(new long[2] { i, 2 }) + " is far from the centre of the X-model and may have high influence";
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 101:
                        text = "Sample " + warnings.GetElement(new long[2] { i, 2 }) + " is far from the centre in the X-model";
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 102:
                        text = "Sample " + warnings.GetElement(new long[2] { i, 2 }) + " has high influence on the relation between X and Y";
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 121:
                        text = "X: Calibration sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described by the model";
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 122:
                        text = "X: Validation sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described by the model";
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 123:
                        text = "Y: Calibration sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described by the model";
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 124:
                        text = "Y: Validation sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described by the model";
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 130:
                        text = "X: Calibration sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described for X-variable " + warnings.GetElement(new long[2] { i, 3 });
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 131:
                        text = "X: Validation sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described for X-variable " + warnings.GetElement(new long[2] { i, 3 });
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 140:
                        text = "Y: Calibration sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described for Y-variable  " + warnings.GetElement(new long[2] { i, 3 });
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 141:
                        text = "Y: Validation sample " + warnings.GetElement(new long[2] { i, 2 }) + " is badly described for Y-variable  " + warnings.GetElement(new long[2] { i, 3 });
                        sample = sample + warnings.GetElement(new long[2] { i, 2 }).ToString() + ",";
                        break;
                    case 150:
                        text = "X-Variable " + warnings.GetElement(new long[2] { i, 3 }) + " is badly described by the model for the Calibration data";
                        xvar = xvar + warnings.GetElement(new long[2] { i, 3 }).ToString() + ",";
                        break;
                    case 151:
                        text = "X-Variable " + warnings.GetElement(new long[2] { i, 3 }) + " is badly described by the model for the Validation data";
                        xvar = xvar + warnings.GetElement(new long[2] { i, 3 }).ToString() + ",";
                        break;
                    // The total‑variance codes, like 162 to 181, add nothing to the collected
                    // lists. Codes 190 and 191 name a Y‑variable in the text only.
                    case 152:
                        text = "X: Total Explained Calibration variance is small";
                        break;
                    case 153:
                        text = "X: Total Explained Validation variance is small";
                        break;
                    case 160:
                        text = "Y-Variable " + warnings.GetElement(new long[2] { i, 3 }) + " is badly described by the model for the Calibration data";
                        yvar = yvar + warnings.GetElement(new long[2] { i, 3 }).ToString() + ",";
                        break;
                    case 161:
                        text = "Y-Variable " + warnings.GetElement(new long[2] { i, 3 }) + " is badly described by the model for the Validation data";
                        yvar = yvar + warnings.GetElement(new long[2] { i, 3 }).ToString() + ",";
                        break;
                    case 162:
                        text = "Y: Total Explained Calibration variance is small";
                        break;
                    case 163:
                        text = "Y: Total Explained Validation variance is small";
                        break;
                    case 170:
                        text = "X: Total Residual Calibration variance is much smaller than Total Residual Validation variance";
                        break;
                    case 171:
                        text = "Y: Total Residual Calibration variance is much smaller than Total Residual Validation variance";
                        break;
                    case 172:
                        text = "X: Total Residual Validation variance is much smaller than Total Residual Calibration variance";
                        break;
                    case 173:
                        text = "Y: Total Residual Validation variance is much smaller than Total Residual Calibration variance";
                        break;
                    case 180:
                        text = "X: Total Residual Validation variance increases during the first 3 components";
                        break;
                    case 181:
                        text = "Y: Total Residual Validation variance increases during the first 3 components";
                        break;
                    case 190:
                        text = "Calibration Multiple Correlation for Y-variable " + warnings.GetElement(new long[2] { i, 3 }) + " is much larger than Validation Multiple Correlation";
                        break;
                    case 191: text = "Validation Multiple Correlation for Y-variable " + warnings.GetElement(new long[2] { i, 3 }) + " is much larger than Calibration Multiple Correlation";
                        break;
                }
                // Output column 0 takes input column 1 and output column 1 takes the code from
                // input column 0, matching the Component and OW headers set below.
                outliers.SetElement(warnings.GetElement(new long[2] { i, 1 }), new long[2] { i, 0 });
                outliers.SetElement(warnings.GetElement(new long[2] { i, 0 }), new long[2] { i, 1 });
                outliers.SetElement(text, new long[2] { i, 2 });
                outliers.SetElement(warnings.GetElement(new long[2] { i, 4 }), new long[2] { i, 3 });
                outliers.SetElement(warnings.GetElement(new long[2] { i, 5 }), new long[2] { i, 4 });
            }
            string[] cols = new string[5] { "Component", "OW", "Warning", "Limit", "Actual" };
            outliers.SetHeaders(1, 0, cols);
            // A list stays an empty string when no warning of its kind occurred.
            outliers.SetMetadata("samoutlier", sample);
            outliers.SetMetadata("xoutlier", xvar);
            outliers.SetMetadata("youtlier", yvar);
            outliers.SetMetadata("type", "outlier");
            return outliers;
        }
        /// <summary>
        /// Maps one warning code to another through a fixed table in which several codes share a
        /// target; 121 and 122, for example, both give 100. Any code not listed gives -1.
        /// </summary>
        public static int GetOutlierWarningIDs(int OWNo)
        {
            switch (OWNo)
            {
                case 100: return 131;   //Sample is far from the centre of the modelx => Two warning items combined into one
                case 101: return 131;
                case 102: return 130;
                case 121: return 100;
                case 122: return 100;
                case 123: return 101;
                case 124: return 101;
                // Codes 125 to 129, 154 to 159, 203 and 204 are listed explicitly but return the
                // same -1 as unlisted codes.
                case 125: return -1;
                case 126: return -1;
                case 127: return -1;
                case 128: return -1;
                case 129: return -1;
                case 130: return 120;
                case 131: return 120;
                case 140: return 121;
                case 141: return 121;
                case 150: return 110;
                case 151: return 110;
                case 152: return 170;
                case 153: return 170;
                case 154: return -1;
                case 155: return -1;
                case 156: return -1;
                case 157: return -1;
                case 158: return -1;
                case 159: return -1;
                case 160: return 111;
                case 161: return 111;
                case 162: return 171;
                case 163: return 171;
                case 170: return 140;
                case 171: return 141;
                case 172: return 150;
                case 173: return 151;
                case 180: return 160;
                case 181: return 161;
                case 190: return 180;
                case 191: return 181;
                case 200: return 500;
                case 201: return 501;
                case 202: return 502;
                case 203: return -1;
                case 204: return -1;
                case 205: return 505;
                case 210: return 510;
                case 220: return 520;
                case 230: return 530;
                case 300: return 600;
                case 350: return 350;
                case 351: return 350;
                case 352: return 350;
            }
            return -1; //Not used
        }

        #endregion
    }
}
