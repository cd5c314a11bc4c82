/*
 * Turns native matrix buffers into the application's matrices, then reshapes, merges and splits
 * those matrices inside a shared list. Each method that takes a TMatrix reads its aData buffer as
 * floats and copies or recodes the values into a new Matrix. When the element count is non-zero,
 * it then frees the buffer with Marshal.FreeHGlobal and sets aData to zero, so a buffer must not
 * be converted twice. Several list methods find their inputs by display or internal name and build
 * one combined matrix. They remove the inputs in reverse index order and insert the result at the
 * lowest removed index. GetTestSetMatrix records test and original row ranges in two public string
 * fields that keep their first non-empty values.
 */
using ELROTIA.Interfaces;
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Performs special complex operations on ELROTIA Data
    /// </summary>
    internal class MatrixHelper
    {
        /// <summary>
        /// TVarProps.lType value that marks a categorical column. Such a column becomes a STRING
        /// column, and its stored floats are read as indexes into that column's label array from
        /// dicCat.
        /// </summary>
        private const Int32 CategoricalVarType = 15;
        /// <summary>
        /// TVarProps.lType value for a column whose stored floats are indexes into that column's
        /// float array from dicCont, not values in their own right.
        /// </summary>
        private const Int32 ContinuousVarType = 16;

        /// <summary>
        /// Range string of the rows that GetTestSetMatrix flagged as test samples. It is written
        /// only while still empty, so the first call that finds test rows fixes it.
        /// </summary>
        public string unscTestset = String.Empty;
        /// <summary>
        /// Range string of the remaining non-test rows, set under the same first-call-only rule as
        /// unscTestset.
        /// </summary>
        public string unscOrigset = string.Empty;

        /// <summary>
        /// Converts the the matrix from the stucture returned by the native dll to
        /// the application's native matrix
        /// </summary>
        public IMatrix ConvertTMatrixToIMatrix(TMatrix pMatrix, TVarProps[] varProps, Dictionary<int, float[]> dicCont, Dictionary<int, String[]> dicCat, Boolean force3D)
        {
            // The native buffer holds NumRows × NumColumns × NumPlanes floats, ordered plane by
            // plane, row by row, column by column. Categorical columns end up as per-row index
            // arrays plus a label list, and continuous-coded columns are replaced by looked-up
            // values. Every other cell is copied unchanged.
            Matrix resultMatrix = null;
            float[] contLabelList;
            Boolean hasCatVar = false;
            // force3D gives a three-dimensional result even for a single plane. Later writes must
            // therefore use the three-index SetElement whenever force3D or NumPlanes > 1 holds,
            // and the same test recurs throughout the loop below.
            if (force3D)
            {
                resultMatrix = new Matrix("newMatrix", DataType.MIXED, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else if (pMatrix.NumPlanes > 1)
            {
                resultMatrix = new Matrix("newMatrix", DataType.MIXED, pMatrix.NumRows, pMatrix.NumColumns, pMatrix.NumPlanes);
            }
            else
            {
                resultMatrix = new Matrix("newMatrix", DataType.MIXED, pMatrix.NumRows, pMatrix.NumColumns);
            }
            resultMatrix.SetEditable(false);
            resultMatrix.SetHeaderCount(0, 1);
            resultMatrix.SetHeaderCount(1, 1);
            // The layer header line exists only for a three-dimensional result, matching the
            // choice made at construction.
            if (pMatrix.NumPlanes > 1 || force3D == true)
            {
                resultMatrix.SetHeaderCount(2, 1);
            }

            Int32 idx = 0;
            // The type starts as MIXED and is lowered to NUMERIC at the end when no categorical
            // column was found.
            resultMatrix.SetDataType(DataType.MIXED);

            // Product of the three sizes. Zero skips all copying and also skips freeing the native
            // buffer, since both happen inside this branch.
            Int32 elementCount = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            
            if (elementCount != 0)
            {
                unsafe
                {
                    // The buffer is read in place through a raw pointer, and idx below walks it
                    // linearly from its start.
                    float* dataArr = (float*)pMatrix.aData.ToPointer();
                    

                    Dictionary<int, int[]> catArrays = null;

                    int[] arr = null;

                    // Element-by-element path, taken whenever either lookup dictionary has entries
                    // or there are several planes. The bulk copy in the else branch only handles
                    // unrecoded data.
                    if (dicCat.Count > 0 || dicCont.Count > 0 || pMatrix.NumPlanes > 1)
                    {
                        // One index array per categorical column key, with one slot per row. The
                        // arrays are filled during the loop and handed to SetCategory after it.
                        catArrays = new Dictionary<int, int[]>();
                        foreach (KeyValuePair<int, String[]> item in dicCat)
                        {
                            arr = new int[pMatrix.NumRows];
                            catArrays.Add(item.Key, arr);
                        }

                        // The loop order plane, row, column matches the buffer order, so idx rises
                        // by one per inner step and stays aligned with (l, i, j).
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            for (int i = 0; i < pMatrix.NumRows; i++)
                            {
                                for (int j = 0; j < pMatrix.NumColumns; j++)
                                {
                                    // Column types are set while visiting row 0 of each plane. A
                                    // column becomes STRING only when varProps is present, dicCat
                                    // is non-empty and its lType is CategoricalVarType; every
                                    // other case is NUMERIC.
                                    if (i == 0)
                                    {
                                        if (varProps != null)
                                        {
                                            if (dicCat.Count > 0)
                                            {
                                                if (varProps[j].lType == CategoricalVarType)
                                                {
                                                    resultMatrix.SetColumnDataType(j, DataType.STRING);
                                                    // Remembered so that the matrix type stays MIXED at
                                                    // the end instead of being lowered to NUMERIC.
                                                    hasCatVar = true;
                                                }
                                                else
                                                    resultMatrix.SetColumnDataType(j, DataType.NUMERIC);
                                            }
                                            else
                                                resultMatrix.SetColumnDataType(j, DataType.NUMERIC);
                                        }
                                        else
                                            resultMatrix.SetColumnDataType(j, DataType.NUMERIC);
                                    }

                                    // Reached with both dictionaries empty only through the
                                    // several-planes case; values are then copied unchanged in the
                                    // final else branch below.
                                    if (dicCat.Count > 0 || dicCont.Count > 0)
                                    {
                                        // Single.Equals treats NaN as equal to NaN, so this test
                                        // excludes missing values, which fall through to the plain
                                        // copy branch. varProps must be non-null and cover column
                                        // j whenever dicCont holds key j.
                                        if (dicCont.ContainsKey(j) && !dataArr[idx].Equals(float.NaN) && varProps[j].lType == ContinuousVarType)
                                        {
                                            // Convert.ToInt32 rounds to the nearest integer, with
                                            // ties to even. Example: a stored 2.0 with labels
                                            // {0.5, 1.5, 3.0} gives contIdx 2 and value 3.0, while
                                            // a stored 7.0 is out of range and gives NaN.
                                            Int32 contIdx = Convert.ToInt32(dataArr[idx]);
                                            dicCont.TryGetValue(j, out contLabelList);
                                            float contValue = (contIdx >= 0 && contIdx < contLabelList.Length) ? contLabelList[contIdx] : float.NaN;
                                            if (pMatrix.NumPlanes > 1 || force3D == true)
                                                resultMatrix.SetElement(contValue, i, j, l);
                                            else
                                                resultMatrix.SetElement(contValue, i, j);
                                        }
                                        else if (dicCat.ContainsKey(j) && varProps[j].lType == CategoricalVarType)
                                        {
                                            // Walks dicCat until it reaches key j; the matching
                                            // entry supplies the label array used for the range
                                            // check.
                                            foreach (KeyValuePair<int, string[]> item in dicCat)
                                            {
                                                if (item.Key == j)
                                                {
                                                    if (!dataArr[idx].Equals(float.NaN))
                                                    {
                                                        // A valid index is stored unchanged, and an
                                                        // out-of-range one becomes item.Value.Length, one
                                                        // past the last label. Example: with three labels,
                                                        // 1.0 stores 1 and 5.0 stores 3.
                                                        Int32 catIdx = Convert.ToInt32(dataArr[idx]);
                                                        catArrays[j][i] = (catIdx >= 0 && catIdx < item.Value.Length) ? catIdx : item.Value.Length;
                                                    }
                                                    else
                                                    {
                                                        // A missing categorical value is stored as the label
                                                        // count, the same out-of-range code as above.
                                                        // Categorical cells are never written through
                                                        // SetElement; their content comes only from
                                                        // SetCategory.
                                                        String[] catLabels = null;
                                                        dicCat.TryGetValue(j, out catLabels);
                                                        catArrays[j][i] = catLabels.Length;
                                                    }
                                                    // Keys in a dictionary are unique, so no later entry
                                                    // can match once j is found.
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (pMatrix.NumPlanes > 1 || force3D == true)
                                                resultMatrix.SetElement(dataArr[idx], i, j, l);
                                            else
                                                resultMatrix.SetElement(dataArr[idx], i, j);
                                        }
                                    }
                                    else
                                    {
                                        if (pMatrix.NumPlanes > 1 || force3D == true)
                                            resultMatrix.SetElement(dataArr[idx], i, j, l);
                                        else
                                            resultMatrix.SetElement(dataArr[idx], i, j);
                                    }
                                    // Advanced for every cell, categorical ones included, so the
                                    // pointer stays aligned with (l, i, j).
                                    idx++;
                                }                                
                            }
                        }
                    }
                    else
                    {
                        // Single plane with no dictionaries: the whole buffer, elementCount
                        // floats, is copied in one step into the matrix's own storage without any
                        // recoding.
                        Matrix.CopyUMemory(pMatrix.aData, resultMatrix.matrixData, elementCount);
                    }

                    // catArrays is non-null here because a non-empty dicCat always sends control
                    // through the element-by-element path above.
                    if (dicCat.Count > 0)
                    {
                        List<Category> catDef = null;
                        foreach (KeyValuePair<int, int[]> item in catArrays)
                        {
                            // Category values are label positions 0 to n - 1, so the stored
                            // indexes map directly onto labels. The code n used for missing or
                            // out-of-range values matches no category.
                            catDef = new List<Category>();
                            String[] catLabels = null;
                            dicCat.TryGetValue(item.Key, out catLabels);
                            for (int i = 0; i < catLabels.Length; i++)
                            {
                                Category cat = new Category();
                                cat.Value = i;
                                cat.Label = catLabels[i];
                                catDef.Add(cat);
                            }
                            // Registers the labels and the per-row indexes for this column in one
                            // call.
                            resultMatrix.SetCategory(item.Key, catDef, item.Value);
                        }
                    }

                    // No column became STRING, so the whole matrix is declared NUMERIC instead of
                    // MIXED.
                    if (hasCatVar == false)
                    {
                        resultMatrix.SetDataType(DataType.NUMERIC);                        
                    }

                    // The native buffer is released only after both paths have finished reading
                    // it, and the pointer is then cleared.
                    Marshal.FreeHGlobal(pMatrix.aData);
                    pMatrix.aData = IntPtr.Zero;
                }
            }
            return resultMatrix;
        }

        /// <summary>
        /// Bulk-copies the native buffer unchanged into a NUMERIC matrix and frees it. With several
        /// planes, the result is created with NumColumns as its first size and NumRows as its
        /// second. The flat data are copied in native order with no reordering.
        /// </summary>
        public IMatrix ConvertTMatrixTo3DIMatrix(TMatrix pMatrix)
        {
            Matrix resultMatrix = null;
            if (pMatrix.NumPlanes > 1)
            {
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumColumns, pMatrix.NumRows, pMatrix.NumPlanes);
            }
            else
            {
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumRows, pMatrix.NumColumns);
            }
            resultMatrix.SetEditable(false);
            resultMatrix.SetHeaderCount(0, 1);
            resultMatrix.SetHeaderCount(1, 1);
            if (pMatrix.NumPlanes > 1)
            {
                resultMatrix.SetHeaderCount(2, 1);
            }
            Int32 elementCount = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            if (elementCount != 0)
            {
                // Copies elementCount floats straight into matrixData. Freeing and clearing the
                // pointer follow only when something was copied.
                ELROTIA.Interfaces.Matrix.CopyUMemory(pMatrix.aData, resultMatrix.matrixData, elementCount);
                Marshal.FreeHGlobal(pMatrix.aData);
                pMatrix.aData = IntPtr.Zero;
            }
            return resultMatrix;
        }

        /// <summary>
        /// Converts the the matrix from the structure returned by the native dll to
        /// the application's native matrix
        /// </summary>
        public IMatrix MCRConvertTMatrixToIMatrix(TMatrix pMatrix,TMatrixID matID)
        {
            // Drops the first slice of the native data along one dimension, chosen by layout. With
            // several planes it drops the first plane, for midRESMCRTOT or midRESPCATOT the first
            // row, and otherwise the first column. The result is one smaller along that dimension.
            IMatrix resultMatrix = null;
            if (pMatrix.NumPlanes > 1)
            {
                // Several planes: one result column per plane after the first, with NumRows rows
                // each.
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumRows, pMatrix.NumPlanes - 1 );
            }
            else if (matID == TMatrixID.midRESMCRTOT || matID == TMatrixID.midRESPCATOT)
            {
                // Total-residual layout: one row fewer than the source, with the same columns.
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumRows-1, pMatrix.NumColumns);
            }
            else
            {
                // Remaining layout: same rows, one column fewer.
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumRows,pMatrix.NumColumns-1);
            }
            resultMatrix.SetEditable(false);
            resultMatrix.SetHeaderCount(0, 1);
            resultMatrix.SetHeaderCount(1, 1);
         
            Int32 colCounter = 0;
            Int32 idx = 0;
            Int64 elementCount = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            if (elementCount != 0)
            {
                unsafe
                {
                    float* dataArr = (float*)pMatrix.aData.ToPointer();
                    // Only NumRows values are read per plane, so each plane is taken as one
                    // contiguous column of NumRows values.
                    if (pMatrix.NumPlanes > 1) //MCR delete variable output matrix
                    {
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            for (int i = 0; i < pMatrix.NumRows; i++)
                            {
                                // idx below NumRows means plane 0, which is skipped. Example:
                                // NumRows = 3 and four planes: values 0 to 2 are dropped, plane 1
                                // fills column 0 with header 2, and plane 3 fills column 2 with
                                // header 4.
                                if (idx >= pMatrix.NumRows) // Skip row zero because of we need ignore the first model
                                {
                                    if (idx < elementCount)
                                        resultMatrix.SetElement(dataArr[idx], i, l - 1);

                                    if (i == 0)
                                        resultMatrix.SetHeader(1, 0, l - 1, l + 1);
                                }
                                idx++;
                            }
                            colCounter++;
                        }
                    }
                    else if (matID == TMatrixID.midRESMCRTOT || matID == TMatrixID.midRESPCATOT)//MCR delete object outpit matrix
                    {
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            // The outer loop runs over columns and the inner loop over rows, so
                            // the buffer is read column by column in this layout.
                            for (int i = 0; i < pMatrix.NumColumns; i++)
                            {
                                for (int j = 0; j < pMatrix.NumRows; j++)
                                {
                                    // Row 0 is dropped. Source row j lands in result row j - 1,
                                    // and its header is set to j + 1, the 1-based source row
                                    // number; headers are written once, on column 0. Example:
                                    // source row 2 becomes result row 1 headed 3.
                                    if (j > 0)
                                    {
                                        if (idx < elementCount)
                                            resultMatrix.SetElement(dataArr[idx], j - 1, i);
                                        if (i == 0)
                                            resultMatrix.SetHeader(0, 0, j-1, j + 1);
                                    }
                                    idx++;
                                }                                
                                colCounter++;
                            }
                        }
                    }
                    else //MCR delete attributes
                    {
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            // Column-major read. Column 0 is dropped and column i moves to i - 1;
                            // no headers are set in this layout.
                            for (int i = 0; i < pMatrix.NumColumns; i++)
                            {
                                for (int j = 0; j < pMatrix.NumRows; j++)
                                {
                                    if (i > 0)// Skip first Column of the matrix because of we need to remove the first PC
                                    {
                                        if (idx < elementCount)
                                            resultMatrix.SetElement(dataArr[idx], j, i - 1);
                                    }
                                    idx++;
                                }                                
                                colCounter++;
                            }
                        }
                    }
                    // Freed only after whichever branch ran has finished reading through dataArr.
                    Marshal.FreeHGlobal(pMatrix.aData);
                    pMatrix.aData = IntPtr.Zero;
                }
            }
            return resultMatrix;
        }

        /// <summary>
        /// Converts the the matrix from the structure returned by the native dll to
        /// the application's native matrix
        /// </summary>
        public IMatrix MCRInitialConvertTMatrixToIMatrix(TMatrix pMatrix, TMatrixID matID,Int64 PCs)
        {
            // Keeps one slice, picked by the 1-based PCs, in place of dropping the first one.
            // Convert.ToInt32 throws OverflowException if PCs lies outside the Int32 range; the
            // Int32 copy serves the index tests below.
            Int32 iPCs = Convert.ToInt32(PCs);
            IMatrix resultMatrix = null;
            if (pMatrix.NumPlanes > 1)
            {
                // Several planes: the result keeps the source's row and column sizes, but only its
                // last column is written below.
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumRows, pMatrix.NumColumns);
            }
            else if (matID == TMatrixID.midRESMCRTOT || matID == TMatrixID.midRESPCATOT)
            {
                // The row count is PCs - NumRows + 1. When PCs equals NumRows this gives exactly
                // one row, which receives the selected source row.
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, (PCs - pMatrix.NumRows + 1L), pMatrix.NumColumns);
            }
            else
            {
                // Attribute layout: NumRows rows by PCs columns, filled from the last PCs source
                // columns.
                resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumRows, iPCs);
            }
            resultMatrix.SetEditable(false);
            resultMatrix.SetHeaderCount(0, 1);
            resultMatrix.SetHeaderCount(1, 1);
         
            Int32 colCounter = 0;
            Int32 idx = 0;
            Int64 elementCount = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            if (elementCount != 0)
            {
                unsafe
                {
                    float* dataArr = (float*)pMatrix.aData.ToPointer();
                    if (pMatrix.NumPlanes > 1) //MCR delete variable output matrix
                    {
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            for (int i = 0; i < pMatrix.NumRows; i++)
                            {
                                // Only plane PCs - 1 is copied, into column NumColumns - 1, whose
                                // header becomes l + 1, which equals PCs. Example: PCs = 3 keeps
                                // plane 2. No other result cells are written here.
                                if (l == iPCs-1)
                                {
                                    if (idx < elementCount)
                                        resultMatrix.SetElement(dataArr[idx], i, pMatrix.NumColumns-1);

                                    if (i == 0)
                                        resultMatrix.SetHeader(1, 0, pMatrix.NumColumns - 1, l + 1);
                                }                               
                                idx++;
                            }
                            colCounter++;
                        }
                    }
                    else if (matID == TMatrixID.midRESMCRTOT || matID == TMatrixID.midRESPCATOT)//MCR delete object outpit matrix
                    {
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            for (int i = 0; i < pMatrix.NumColumns; i++)
                            {
                                for (int j = 0; j < pMatrix.NumRows; j++)
                                {
                                    // Only source row PCs - 1 is kept, so iPCs - (j + 1) is 0 and
                                    // it fills result row 0, headed with PCs. Example: PCs =
                                    // NumRows = 5 keeps source row 4 as the single result row
                                    // headed 5.
                                    if (j == iPCs-1)
                                    {
                                        if (idx < elementCount)
                                            resultMatrix.SetElement(dataArr[idx], iPCs - (j+1), i);

                                        if (i == 0)
                                            resultMatrix.SetHeader(0, 0, iPCs - (j+1), (j + 1));
                                    }
                                    idx++;
                                }
                                colCounter++;
                            }
                        }
                    }
                    else //MCR delete attributes
                    {
                        // Counts the kept columns. It advances on each kept column's first row, so
                        // headerCounter - 1 is that column's result index.
                        Int32 headerCounter = 0;
                        for (int l = 0; l < pMatrix.NumPlanes; l++)
                        {
                            for (int i = 0; i < pMatrix.NumColumns; i++)
                            {
                                for (int j = 0; j < pMatrix.NumRows; j++)
                                {
                                    // Keeps the last iPCs source columns in order. Example:
                                    // NumColumns = 5 and PCs = 2 keep source columns 3 and 4 as
                                    // result columns 0 and 1, headed Component-1 and Component-2.
                                    if (i >= (pMatrix.NumColumns - iPCs))
                                    {
                                        if (j == 0)
                                        {
                                            resultMatrix.SetHeader(1, 0, headerCounter, "Component-" + (headerCounter+1).ToString());
                                            headerCounter++;
                                        }

                                        // Skip first Columns of the matrix because of we need to remove the first PC
                                        if (idx < elementCount)
                                            resultMatrix.SetElement(dataArr[idx], j, headerCounter-1);
                                    }
                                    idx++;
                                }
                                colCounter++;
                            }
                        }
                    }
                    // Released after the selected branch has read everything it needs.
                    Marshal.FreeHGlobal(pMatrix.aData);
                    pMatrix.aData = IntPtr.Zero;
                }
            }
            return resultMatrix;
        }

        /// <summary>
        /// Produces a 2D matrix from only the first plane of the native data. The whole buffer is
        /// first copied into a managed array, and the native memory is then freed.
        /// </summary>
        public IMatrix ConvertTMatrixToIMatrix3Dto2D(TMatrix pMatrix)
        {
            IMatrix resultMatrix = null;
            resultMatrix = new Matrix("newMatrix", DataType.NUMERIC, pMatrix.NumRows, pMatrix.NumColumns);
            resultMatrix.SetEditable(false);
            resultMatrix.SetHeaderCount(0, 1);
            resultMatrix.SetHeaderCount(1, 1);

            Int32 idx = 0;
            // Sets MIXED, overriding the NUMERIC type passed to the constructor.
            resultMatrix.SetDataType(DataType.MIXED);


            long elementCount = pMatrix.NumRows * pMatrix.NumColumns * pMatrix.NumPlanes;
            if (elementCount != 0)
            {                
                float[] dataArr = new float[elementCount];
                // Marshal.Copy takes an Int32 length, hence the cast; elementCount must fit in
                // Int32.
                Marshal.Copy(pMatrix.aData, dataArr, 0, (int)elementCount);

                // Only l = 0 runs and idx starts at 0, so exactly the first NumRows × NumColumns
                // values (plane 0, row-major) are used. The rest of dataArr is not read.
                for (int l = 0; l < 1; l++)
                {
                    for (int i = 0; i < pMatrix.NumRows; i++)
                    {
                        for (int j = 0; j < pMatrix.NumColumns; j++)
                        {
                            resultMatrix.SetElement(dataArr[idx], i, j);
                            idx++;
                        }
                    }
                }

                Marshal.FreeHGlobal(pMatrix.aData);
                pMatrix.aData = IntPtr.Zero;
            }

            return resultMatrix;
        }

        /// <summary>
        /// Joins the matrices at indexes first and second side by side. Rows and row headers come
        /// from first, and the columns are first's followed by second's. The merged matrix replaces
        /// the entry at first, and the entry at second is then removed.
        /// </summary>
        public unsafe void CombineMatrix(int first, int second, String matName, String internalName, List<IMatrix> matrixList)
        {
            IMatrix mat1 = matrixList[first];
            IMatrix mat2 = matrixList[second];
            Int32 numSamples = Convert.ToInt32(mat1.GetSize(0));
            Int32 numColumns = Convert.ToInt32(mat1.GetSize(1) + mat2.GetSize(1));
            IMatrix myVEMatrix = new Matrix(matName, DataType.NUMERIC, numSamples, numColumns);
            myVEMatrix.SetEditable(false);
            myVEMatrix.SetName(matName, internalName);

            myVEMatrix.SetHeaderCount(0, 1);
            myVEMatrix.SetHeaderCount(1, 1);

            // Set the row headers
            for (int i = 0; i < numSamples; i++)
            {
                // Row headers come only from mat1, for its numSamples rows.
                myVEMatrix.SetHeader(0, 0, i, mat1.GetHeader(0, 0, i));
            }

            // Set the column headers
            for (int i = 0; i < mat1.GetHeaderCount(1); i++)
            {
                myVEMatrix.SetHeader(1, 0, i, mat1.GetHeader(1, 0, i));
            }
            for (int i = 0; i < mat2.GetHeaderCount(1); i++)
            {
                // mat2's column headers continue after the count that mat1 reports through
                // GetHeaderCount(1).
                Int32 newHeaderIndex = i + mat1.GetHeaderCount(1);
                myVEMatrix.SetHeader(1, 0, newHeaderIndex, mat2.GetHeader(1, 0, i));
            }

            // Both sources are read through raw pointers to their flat storage, which the merge
            // loop treats as row-major.
            IntPtr matPtr = mat1.GetRawDataArray();
            float* mat1_ptr = (float*)matPtr.ToPointer();
            float* mat2_ptr = (float*)mat2.GetRawDataArray().ToPointer();

            Int32 mat1Size = (Int32)mat1.GetElementCount();
            Int32 mat2Size = (Int32)mat2.GetElementCount();
            Int32 numElements = mat1Size + mat2Size;
            // New native buffer sized for every element of both sources. It is handed to the
            // result through SetRawDataArray and is not freed here.
            IntPtr newMatPtr = Marshal.AllocHGlobal(numElements * Marshal.SizeOf(typeof(float)));
            float* resultDataPtr = (float*)newMatPtr.ToPointer();
            Int32 count = 0;
            Int32 cols1 = (Int32)mat1.GetSize(1);
            Int32 cols2 = (Int32)mat2.GetSize(1);
            Int32 mat2Idx = 0;
            // Each row of mat1 is copied whole and followed by the same row of mat2; any
            // remaining rows of mat2 are appended after that.
            for (Int32 i = 0; i < mat1Size; i++)
            {
                resultDataPtr[count++] = mat1_ptr[i];
                // After each complete mat1 row (every cols1 elements), the next cols2 values of
                // mat2 follow. Example: mat1 = [a b; c d] and mat2 = [e; f] give a b e c d f.
                if ((i + 1) % cols1 == 0)
                    for (Int32 c = 0; c < cols2 && mat2Idx < mat2Size; c++)
                        resultDataPtr[count++] = mat2_ptr[mat2Idx++];
            }
            // This loop only runs when mat2 has more rows than mat1.
            for (Int32 i = mat2Idx; i < mat2Size; i++)
            {
                resultDataPtr[count++] = mat2_ptr[i];
            }

            myVEMatrix.SetRawDataArray(newMatPtr);

            // The replacement happens before the removal, so when second is lower than first, the
            // merged matrix ends up one index below first.
            matrixList[first] = myVEMatrix;
            matrixList.RemoveAt(second);
        }
         
        /// <summary>
        /// Builds a 13-row summary matrix with one column per variable. Its inputs are the matrices
        /// with internal names statmean, statsdev and percentile. The result is appended to the
        /// list, and the sources stay in place.
        /// </summary>
        public void CombineStatisticsMatrix(String matName, List<IMatrix> matrixList)
        {
            IMatrix statMean = null;
            IMatrix statSDev = null;
            IMatrix varianceAnalysisMat = null;
            // If several entries share one of these names, the last one found is used. All three
            // must be present for the reads below.
            for (Int32 i = 0; i < matrixList.Count; i++)
            {
                if (matrixList[i].GetInternalName().Equals("statmean"))
                    statMean = matrixList[i];
                else if (matrixList[i].GetInternalName().Equals("statsdev"))
                    statSDev = matrixList[i];
                else if (matrixList[i].GetInternalName().Equals("percentile"))
                    varianceAnalysisMat = matrixList[i];
            }

            // The column count comes from the percentile matrix, so statmean and statsdev need at
            // least that many columns.
            Int32 numColumns = Convert.ToInt32(varianceAnalysisMat.GetSize(1));
            IMatrix statMat = new Matrix(matName, DataType.NUMERIC, 13, numColumns);
            statMat.SetEditable(false);
            statMat.SetInternalName(matName);
            statMat.SetHeaderCount(0, 1);
            statMat.SetHeaderCount(1, 1);

            // Row mapping per column: row 1 comes from statmean row 0 and row 5 from statsdev row
            // 0. Rows 2, 3, 10, 11 and 12 come from percentile rows 4, 0, 2, 1 and 3. Rows 0, 4
            // and 6 to 9 are set to null.
            for (Int32 i = 0; i < numColumns; i++)
            {
                statMat.SetElement(null, 0L, i);
                statMat.SetElement(statMean.GetElement(0L, i), 1L, i);
                statMat.SetElement(varianceAnalysisMat.GetElement(4L, i), 2L, i);
                statMat.SetElement(varianceAnalysisMat.GetElement(0L, i), 3L, i);
                statMat.SetElement(null, 4L, i);
                statMat.SetElement(statSDev.GetElement(0L, i), 5L, i);
                statMat.SetElement(null, 6L, i);
                statMat.SetElement(null, 7L, i);
                statMat.SetElement(null, 8L, i);
                statMat.SetElement(null, 9L, i);

                statMat.SetElement(varianceAnalysisMat.GetElement(2L, i), 10L, i);
                statMat.SetElement(varianceAnalysisMat.GetElement(1L, i), 11L, i);
                statMat.SetElement(varianceAnalysisMat.GetElement(3L, i), 12L, i);
            }

            // Column headers are copied from the percentile matrix, and fixed labels then name
            // each of the 13 rows.
            Matrix.CopyColumnHeaders(varianceAnalysisMat, statMat);
            statMat.SetHeader(0, 0, 0, "# of Missing");
            statMat.SetHeader(0, 0, 1, "Mean");
            statMat.SetHeader(0, 0, 2, "Max");
            statMat.SetHeader(0, 0, 3, "Min");
            statMat.SetHeader(0, 0, 4, "Range");
            statMat.SetHeader(0, 0, 5, "Std Deviation");
            statMat.SetHeader(0, 0, 6, "Variance");
            statMat.SetHeader(0, 0, 7, "RMS");
            statMat.SetHeader(0, 0, 8, "Skewness");
            statMat.SetHeader(0, 0, 9, "Kurtosis");
            statMat.SetHeader(0, 0, 10, "Median");
            statMat.SetHeader(0, 0, 11, "Q1");
            statMat.SetHeader(0, 0, 12, "Q2");
            matrixList.Add(statMat);
        }
        /// <summary>
        /// Merges the matrices whose internal names are first and second, removes both and inserts
        /// the result at the earlier index. It returns null and leaves the list unchanged when
        /// either one is missing.
        /// </summary>
        public IMatrix CombineBeta(String first, String second, List<IMatrix> matrixList, Boolean is3DMatrix)
        {
            IMatrix mat1 = null, mat2 = null, newMat = null;

            List<Int32> removeList = new List<int>();
            // removeList grows in ascending index order; the later reverse removal depends on
            // that.
            for (int i = 0; i < matrixList.Count; i++)
            {
                if (matrixList[i].GetInternalName().Equals(first))
                {
                    mat1 = matrixList[i];                    
                    removeList.Add(i);
                }
                else if (matrixList[i].GetInternalName().Equals(second))
                {
                    mat2 = matrixList[i];                    
                    removeList.Add(i);
                }
            }
            
            if (mat1 != null && mat2 != null)
            {
                // The result is the sources transposed and stacked. Its columns correspond to
                // mat2's rows, and its rows are mat1's columns followed by mat2's columns.
                Int32 matBRows = Convert.ToInt32(mat1.GetSize(0));
                Int32 matB0Rows = Convert.ToInt32(mat2.GetSize(0));
                Int32 numYVariables = Convert.ToInt32(mat1.GetSize(1));
                Int32 numPlanes = Convert.ToInt32(mat2.GetSize(2));
                Int32 numRows = numYVariables + (Int32)mat2.GetSize(1);
                Int32 numCols = matB0Rows;

                // A 2D mat2 reports zero planes; treating this as one makes the plane loop run
                // once.
                if (numPlanes == 0)
                    numPlanes = 1;
                //Create a new matrix with the cobined size
                if (is3DMatrix)
                {
                    newMat = new Matrix(first, DataType.NUMERIC, numRows, numCols, numPlanes);
                }
                else
                {
                    newMat = new Matrix(first, DataType.NUMERIC, numRows, numCols);
                }

                newMat.SetEditable(false);
                newMat.SetHeaderCount(0, 1);
                newMat.SetHeaderCount(1, 1);
                if (is3DMatrix)
                {
                    newMat.SetHeaderCount(2, 1);
                }
            
                for (int p = 0; p < numPlanes; p++)
                {
                    for (int i = 0; i < numRows; ++i)
                {
                        for (int j = 0; j < numCols; ++j)
                        {
                            // Row 0 takes mat1's column 0, read down its rows, and row i > 0 takes
                            // mat2's column i - 1. Example: a 3×2 mat2 fills result rows 1 and 2
                            // from its columns 0 and 1, three values each.
                            if (i == 0)
                            {
                                if (is3DMatrix)
                                {
                                    // GetSize(2) > 0 selects the three-index read for a 3D source.
                                    // The write uses three indexes only when is3DMatrix is set, so
                                    // for a 2D result every plane writes the same cells.
                                    if (mat1.GetSize(2) > 0)
                                        newMat.SetElement(mat1.GetElement(j, i, p), i, j, p);
                                    else
                                        newMat.SetElement(mat1.GetElement(j, i), i, j);
                                }
                                else
                                {
                                    if (mat1.GetSize(2) > 0)
                                        newMat.SetElement(mat1.GetElement(j, i, p), i, j);
                                    else
                                        newMat.SetElement(mat1.GetElement(j, i), i, j);
                                }
                            }
                            else
                            {
                                if (is3DMatrix)
                                {
                                    if (mat2.GetSize(2) > 0)
                                        newMat.SetElement(mat2.GetElement(j, i - 1, p), i, j, p);
                                    else
                                        newMat.SetElement(mat2.GetElement(j, i - 1), i, j);
                                }
                                else
                                {
                                    if (mat2.GetSize(2) > 0)
                                        newMat.SetElement(mat2.GetElement(j, i - 1, p), i, j);
                                    else
                                        newMat.SetElement(mat2.GetElement(j, i - 1), i, j);
                                }
                            }
                        }

                        // Row headers follow the same split: mat1's column header 0 first, then
                        // mat2's column headers in order.
                        if (i == 0)
                        {
                            newMat.SetHeader(0, 0, i, mat1.GetHeader(1, 0, i));  // set row header
                        }
                        else
                        {
                            newMat.SetHeader(0, 0, i, mat2.GetHeader(1, 0, i - 1));  // set row header
                        }
                    }
                }
                // The result's column headers are mat1's row headers.
                newMat.SetHeaders(1, 0, mat1.GetHeaders(0,0));

                // Removing from the highest index keeps the lower ones valid. Example: sources at
                // 2 and 5 are removed as 5 then 2, and the result is inserted at 2.
                for (int i = removeList.Count; i > 0; i--)
                {
                    matrixList.RemoveAt(removeList[i - 1]);
                }
                matrixList.Insert(removeList[0], newMat);
                return newMat;
            }
            else
            {
                return null;
            }
         }



        /// <summary>
        /// Stacks two 3D tables along their first dimension without transposing. Result row 0 is
        /// row 0 of first, and rows i &gt; 0 are rows i - 1 of second, for every column and plane.
        /// The result is named ANOVA with internal name anovatab and replaces both sources at the
        /// earlier index. Nothing changes if either source is missing.
        /// </summary>
        private void Combine3DMLR(String first, String second, List<IMatrix> matrixList, Boolean is3DMatrix)
        {
            IMatrix anova1 = null, anova2 = null, newAnova = null;

            List<Int32> removeList = new List<int>();
            for (int i = 0; i < matrixList.Count; i++)
            {
                if (matrixList[i].GetInternalName().Equals(first))
                {
                    anova1 = matrixList[i];
                    removeList.Add(i);
                }
                else if (matrixList[i].GetInternalName().Equals(second))
                {
                    anova2 = matrixList[i];
                    removeList.Add(i);
                }
            }

            if (anova1 != null && anova2 != null)
            {
                // These two hold the sources' row counts. Their sum is the result's first size,
                // and anova1's second and third sizes give its columns and planes.
                Int32 anova1Planes = Convert.ToInt32(anova1.GetSize(0));
                Int32 anova2Planes = Convert.ToInt32(anova2.GetSize(0));
                Int32 numRows = Convert.ToInt32(anova1.GetSize(1));
                Int32 numCols = anova1Planes + anova2Planes;
                Int32 numPlanes = Convert.ToInt32(anova1.GetSize(2));
                                
                //Create a new matrix with the cobined size
                newAnova = new Matrix("ANOVA", DataType.NUMERIC, numCols, numRows, numPlanes);             

                newAnova.SetEditable(false);
                newAnova.SetHeaderCount(0, 1);
                newAnova.SetHeaderCount(1, 1);
                newAnova.SetHeaderCount(2, 1);

                for (int p = 0; p < numPlanes; p++)
                {
                    for (int i = 0; i < numCols; ++i)
                    {
                        for (int j = 0; j < numRows; ++j)
                        {
                            if (i == 0)
                            {
                                newAnova.SetElement(anova1.GetElement(i, j, p), i, j, p);
                                // Each row header is set once per row, on column 0.
                                if (j == 0)
                                {
                                    newAnova.SetHeader(0, 0, i, anova1.GetHeader(0, 0, i));  // set row header
                                }
                            }
                            else
                            {
                                newAnova.SetElement(anova2.GetElement((i - 1), j, p), i, j, p);
                                if (j == 0)
                                {
                                    newAnova.SetHeader(0, 0, i, anova2.GetHeader(0, 0, i - 1));  // set row header
                                }
                            }
                        }
                    }                    
                }
                // Column headers come from anova1 only.
                newAnova.SetHeaders(1, 0, anova1.GetHeaders(1,0));
                newAnova.SetInternalName("anovatab");
                for (int i = removeList.Count; i > 0; i--)
                {
                    matrixList.RemoveAt(removeList[i - 1]);
                }
                matrixList.Insert(removeList[0], newAnova);
            }
        }

        /// <summary>
        /// Runs the regression merges in a fixed order, then splits the merged significance matrix
        /// into separate 2D matrices. It always returns true.
        /// </summary>
        public Boolean CombineMLRMatrices(List<IMatrix> matrixList, Boolean is3DMatrix)
        {
            // Beta standard errors are merged as a 2D result and then take the internal name
            // bstderror.
            IMatrix beSterr = CombineBeta("bstderror0", "bstderror", matrixList, false);
            if (beSterr != null)
            {
                beSterr.SetInternalName("bstderror");
                beSterr.SetName("Standard error of Beta  Coefficients");
            }
            
            Combine3DMLR("anovatab0", "anovatab", matrixList, true);
           
            // Merged as 3D. Its internal name is changed to tfpvalues below, which the search
            // further down relies on to find and remove it.
            IMatrix sigPChangeM = CombineBeta("tfpvalues0", "tfpvalues", matrixList, true);       
           
            if (sigPChangeM != null)
            {                
                sigPChangeM.SetInternalName("tfpvalues");
                sigPChangeM.SetName("Significance matrix");
                Matrix.AddLayerHeaders(sigPChangeM, false, "tfpValues:");
            }

            // One 2D matrix per plane. The three names assume at least three planes, taken in the
            // order t, F, p.
            List<IMatrix> finalSigPCList = Get2DlistFrom3D(sigPChangeM);
            finalSigPCList[0].SetName("Significance matrix - t values", "tvalues");
            finalSigPCList[1].SetName("Significance matrix - F values", "fvalues");
            finalSigPCList[2].SetName("Significance matrix - p values", "pvalues");

            // pos stays 0 when no tfpvalues entry is found, and the split matrices then go to the
            // front of the list.
            Int32 pos = 0;
            for (Int32 i = 0; i < matrixList.Count; i++)
            {
                if (matrixList[i].GetInternalName() == "tfpvalues")
                {
                    pos = i;
                    matrixList.RemoveAt(i);
                    break;
                }
            }

            // The split matrices take the removed entry's place, in plane order.
            for(Int32 i=0;i< finalSigPCList.Count ;i++)
                matrixList.Insert(pos + i, finalSigPCList[i]);

            return true;
        }

        /// <summary>
        /// Merges B0 with beta and B0W with betaweighted through CombineBeta, renaming each result
        /// that exists. Missing pairs are skipped, and the method always returns true.
        /// </summary>
        public Boolean CombineBetaMatrices(List<IMatrix> matrixList, Boolean is3DMatrix)
        {
            IMatrix beStatRaw = CombineBeta("B0", "beta", matrixList, is3DMatrix);
            if (beStatRaw != null)
            {
                beStatRaw.SetInternalName("beta");
                beStatRaw.SetName("Beta Coefficients (Raw)");
            }
            IMatrix beStatWeighted = CombineBeta("B0W", "betaweighted", matrixList, is3DMatrix);            
            if (beStatWeighted != null)
            {
                beStatWeighted.SetInternalName("betaweighted");
                beStatWeighted.SetName("Beta Coefficients (Weighted)");
            }
            return true;
        }        

        /// <summary>
        /// Splits a 3D matrix into one non-editable 2D matrix per plane, named Mat1, Mat2 and so
        /// on. Each copies the source's row and column headers. If GetSize(2) reports zero, the
        /// list is empty.
        /// </summary>
        private List<IMatrix> Get2DlistFrom3D(IMatrix matThree)
        {
            List<IMatrix> matList = new List<IMatrix>();
            Int32 numRows = Convert.ToInt32(matThree.GetSize(0));
            Int32 numCols = Convert.ToInt32(matThree.GetSize(1));
            Int32 planes = Convert.ToInt32(matThree.GetSize(2));            

            IMatrix newMatrx = null;

            for (int k = 0; k < planes; k++)
            {
                newMatrx = new Matrix("Mat" + (k + 1).ToString(), DataType.NUMERIC, numRows, numCols);
                newMatrx.SetHeaderCount(0, 1);
                newMatrx.SetHeaderCount(1, 1);
                newMatrx.SetEditable(false);
                for (int i = 0; i < numRows; i++)
                {
                    for (int j = 0; j < numCols; j++)
                    {
                        newMatrx.SetElement(matThree.GetElement(i, j, k), i, j);                        
                    }
                }
                newMatrx.SetHeaders(0, 0, matThree.GetHeaders(0, 0));
                newMatrx.SetHeaders(1, 0, matThree.GetHeaders(1, 0));
                matList.Add(newMatrx);                
            }         

            return matList;

        }
        /// <summary>
        /// Returns a transposed copy of a 2D matrix, or null for a null matrix or any other
        /// dimension count. Every column of the copy is typed FLOAT, and a MIXED source yields a
        /// FLOAT matrix.
        /// </summary>
        public IMatrix Traspose(IMatrix matrix)
        {
            IMatrix copyMat = null;
            if (matrix != null)
            {
                if (matrix.GetDimensionCount() == 2)
                {
                    copyMat = matrix.Clone();
                    // The clone is reshaped to the swapped sizes before any element is written, so
                    // the loop below refills every cell of the new shape from the original.
                    copyMat.Reshape(matrix.GetSize(1), matrix.GetSize(0));
                    long numColumns = copyMat.GetSize(1);
                    for (int i = 0; i < numColumns; i++)
                    {
                        copyMat.SetColumnDataType(i, DataType.FLOAT);
                    }
                    if (matrix.GetDataType() == DataType.MIXED)
                        copyMat.SetDataType(DataType.FLOAT);
                    else
                        copyMat.SetDataType(matrix.GetDataType());

                    for (int i = 0; i < matrix.GetSize(0); i++)
                    {
                        for (int j = 0; j < matrix.GetSize(1); j++)
                        {
                            copyMat.SetElement(matrix.GetElement(i, j), j, i);
                        }
                    }
                    // Row headers become column headers and column headers become row headers; the
                    // internal name is kept.
                    Matrix.CopyRowtoColHeaders(matrix, copyMat);
                    Matrix.CopyColtoRowHeaders(matrix, copyMat);
                    copyMat.SetInternalName(matrix.GetInternalName());
                }
            }
            return copyMat;
        }
        /// <summary>
        /// Swaps the first two dimensions in every plane, keeping the name, internal name and data
        /// type. The header line counts are swapped too.
        /// </summary>
        public IMatrix Transpose3D(IMatrix mat)
        {
            Int32 rows = Convert.ToInt32(mat.GetSize(1));
            Int32 cols = Convert.ToInt32(mat.GetSize(0));
            Int32 planes = Convert.ToInt32(mat.GetSize(2));
            IMatrix newMat = new Matrix(mat.GetName(), mat.GetDataType(), rows, cols, planes);
            newMat.SetInternalName(mat.GetInternalName());
            newMat.SetHeaderCount(0, mat.GetHeaderCount(1));
            newMat.SetHeaderCount(1, mat.GetHeaderCount(0));
            newMat.SetHeaderCount(2, 1);
            for (Int32 k = 0; k < planes; k++)
            {
                for (Int32 i = 0; i < rows; i++)
                {
                    for (Int32 j = 0; j < cols; j++)
                    {
                        newMat.SetElement(mat.GetElement(j, i, k), i, j, k);                        
                    }
                }
            }
            newMat.SetHeaders(0, 0, mat.GetHeaders(1, 0));
            newMat.SetHeaders(1, 0, mat.GetHeaders(0, 0));
            // Layer headers are rebuilt from the text before the first ':' of the source's first
            // layer header. The source must therefore have a layer header at index 0.
            string layerHeader = mat.GetHeader(2,0,0).ToString();
            String[] headers = layerHeader.Split(':');
            Matrix.AddLayerHeaders(newMat, false, headers[0] + ":");
            return newMat;
        }

        /// <summary>
        /// Transposes every matrix whose display name starts with ModDist and stacks them one below
        /// another into one matrix with internal name TrainDist. It records a named row range for
        /// each source. The sources are removed and the result is inserted at the first one's
        /// index, so at least one match is needed.
        /// </summary>
        public void CombineClassificationMatrix(String matName, List<IMatrix> matrixList)
        {
            List<IMatrix> combineList = new List<IMatrix>();
            List<Int32> removeList = new List<int>();

            Int32 rows = 0, cols = 0;
            for (Int32 i = 0; i < matrixList.Count; i++)
            {

                if (matrixList[i].GetName().StartsWith("ModDist"))
                {
                    IMatrix matTemp = Traspose(matrixList[i]);
                    rows = Convert.ToInt32(matTemp.GetSize(0)) + rows;
                    // The column count comes from the last match, so all matches are expected to
                    // share it.
                    cols = (Int32)matTemp.GetSize(1);
                    combineList.Add(matTemp);
                    removeList.Add(i);
                }
            }
            IMatrix theconcatMat = new Matrix(matName, DataType.NUMERIC, rows, cols);
            theconcatMat.SetInternalName("TrainDist");
            theconcatMat.SetHeaderCount(0, 1);
            theconcatMat.SetHeaderCount(1, 1);
            Int32 catRow = 0;
            for (Int32 i = 0; i < combineList.Count; i++)
            {
                Int32 matRows = Convert.ToInt32(combineList[i].GetSize(0));
                Int32 matCols = Convert.ToInt32(combineList[i].GetSize(1));

                for (Int32 j = 0; j < matRows; j++)
                {
                    for (Int32 k = 0; k < matCols; k++)
                    {
                        theconcatMat.SetElement(combineList[i].GetElement(j, k), catRow, k);
                        if (k == 0)
                        {
                            // Row headers come from each source. Column headers are taken only
                            // from the first source, on its first row.
                            theconcatMat.SetHeader(0, 0, catRow, combineList[i].GetHeader(0, 0, j));
                        }
                        if (i == 0 && j == 0)
                        {
                            theconcatMat.SetHeader(1, 0, k, combineList[i].GetHeader(1, 0, k));
                        }
                    }
                    catRow++;
                }
                // Ranges are 1-based and inclusive. Example: sources with 3 and 4 rows give 1-3
                // and 4-7.
                String rowRange = string.Empty;
                if (i == 0)
                {
                    rowRange = "1-" + catRow.ToString();
                }
                else
                {
                    rowRange = Convert.ToString(catRow - combineList[i].GetSize(0) + 1) + "-" + Convert.ToString(catRow);
                }
                // The range is named after column header i of the i-th transposed source.
                theconcatMat.CreateRowRange(combineList[i].GetHeader(1, 0, i).ToString(), rowRange);
            }

            for (Int32 i = removeList.Count; i > 0; i--)
            {
                matrixList.RemoveAt(removeList[i - 1]);
            }
            matrixList.Insert(removeList[0], theconcatMat);
        }

        /// <summary>
        /// Splits sample positions by lTestSampleCode: -1 marks a test sample and any other code an
        /// original one. When test samples exist, their rows are marked as a keep-out range on
        /// dimension 0 of parentMat and returned as a separate matrix. Otherwise it returns null
        /// and leaves parentMat unchanged.
        /// </summary>
        public IMatrix GetTestSetMatrix(TSampleProps[] sampleProps, IMatrix parentMat)
        {
            IMatrix testMat = null;
            MatrixRowRange testRange = new MatrixRowRange();
            List<Int32> testIdx = new List<int>();
            List<Int32> origIdx = new List<int>();
            for (Int32 i = 0; i < sampleProps.Length; i++)
            {
                if (sampleProps[i].lTestSampleCode == -1)
                    testIdx.Add(i);
                else
                    origIdx.Add(i);
            }
            if (testIdx.Count > 0)
            {
                testRange.Matrix = parentMat;
                // The range string is built from 0-based positions in sampleProps, which must line
                // up with parentMat's rows.
                testRange.Range = RangeParserControl.GetRangeString(testIdx);
                parentMat.AddKeepOut(testRange.Range, 0, true);
                // Both fields are filled only if still empty, so later calls keep the first
                // values.
                if (unscOrigset == string.Empty)
                    unscOrigset = RangeParserControl.GetRangeString(origIdx);
                if (unscTestset == string.Empty)
                    unscTestset = testRange.Range;
                testMat = testRange.GetAsMatrix();
            }

            return testMat;
        }
        /// <summary>
        /// Builds a 3-column, multi-plane matrix with internal name SampDist. Plane k holds, for
        /// each sample, column k of si, column k of sibys0 and the last column of the k-th HiClass
        /// matrix. All inputs are transposed first, and si and sibys0 must both be present.
        /// </summary>
        public void CombineClassSampDistances(String matName, List<IMatrix> matrixList)
        {
            IMatrix si = null, sibyso = null;
            List<IMatrix> combineList = new List<IMatrix>();
            List<Int32> removeList = new List<int>();

            Int32 rows = 0, cols = 0, planes = 0;
            for (Int32 i = 0; i < matrixList.Count; i++)
            {
                if (matrixList[i].GetName().StartsWith("HiClass"))
                {
                    IMatrix matTemp = Traspose(matrixList[i]);
                    rows = Convert.ToInt32(matTemp.GetSize(0)) + rows;
                    cols = (Int32)matTemp.GetSize(1);
                    combineList.Add(matTemp);
                    removeList.Add(i);
                }
                else if (matrixList[i].GetInternalName().Equals("si"))
                {
                    si = Traspose(matrixList[i]);
                    removeList.Add(i);
                }
                else if (matrixList[i].GetInternalName().Equals("sibys0"))
                {
                    sibyso = Traspose(matrixList[i]);
                    removeList.Add(i);
                }
            }

            // The row count is taken from si, replacing the sum gathered in the loop, and planes
            // equal the number of HiClass matrices.
            rows = (Int32)si.GetSize(0);
            cols = 3;
            planes = combineList.Count;
            IMatrix newMat = new Matrix(matName, DataType.NUMERIC, rows, cols, planes);
            newMat.SetInternalName("SampDist");
            newMat.SetHeaderCount(0, 1);
            newMat.SetHeaderCount(1, 1);
            newMat.SetHeaderCount(2, 1);

            for (Int32 k = 0; k < planes; k++)
            {
                for (Int32 i = 0; i < 1; i++)
                {
                    Int32 matCols = Convert.ToInt32(combineList[k].GetSize(1));
                    for (Int32 j = 0; j < rows; j++)
                    {
                        newMat.SetElement(si.GetElement(j, k), j,0, k);                        
                        newMat.SetElement(sibyso.GetElement(j, k), j, 1, k);
                        // The third column is the last column of the k-th transposed HiClass
                        // matrix, read at the same row j.
                        newMat.SetElement(combineList[k].GetElement(j, matCols - 1), j, 2, k);                        
                        // Row headers come from si and are written once, on plane 0.
                        if (k == 0)
                            newMat.SetHeader(0, 0, j, si.GetHeader(0, 0, j));
                    }                    
                }

                // Layer headers number the planes from 1: Model:1, Model:2 and so on.
                newMat.SetHeader(2, 0, k, "Model:"+(k + 1).ToString());                
            }
            newMat.SetHeader(1, 0, 0, "Si");
            newMat.SetHeader(1, 0, 1, "Si/S0");
            newMat.SetHeader(1, 0, 2, "Leverage");

            // Removing in reverse keeps the indexes valid, and the result takes the lowest removed
            // index. Example: matches at 1, 3 and 4 are removed as 4, 3, 1, and the result is
            // inserted at 1.
            for (Int32 i = removeList.Count; i > 0; i--)
            {
                matrixList.RemoveAt(removeList[i - 1]);
            }
            matrixList.Insert(removeList[0], newMat);
        }
    }
}
