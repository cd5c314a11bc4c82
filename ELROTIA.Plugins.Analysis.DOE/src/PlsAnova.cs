/*
 * Builds the numeric matrices and result tables for a PLS-based analysis of a designed experiment
 * held in an XPeriment.Design. Categorical design matrices become float matrices, either column
 * for column or, in GetSplittedValuesMatrix, expanded into one column per level step plus product
 * columns for interactions. Other helpers compute a component count, a uniform weighting matrix
 * and a fixed warning-limit vector. Jackknife matrices found in an IResult are turned into
 * B-coefficient and summary tables, which are attached under the result's "Validation" node. The
 * design given to the constructor is shared state, read by the splitting and summary code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using XPeriment;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Instances keep the design, plus the weight arrays that GetWgtMatrix overwrites on each call.
    /// </summary>
    class PlsAnova
    {
        #region Base element functions
        /// <summary>
        /// Copies response values from the input design matrix
        /// </summary>
        /// <param name="catMat"></param>
        /// <returns></returns>
        public IMatrix GetValuesMatrix(IMatrix catMat)
        {
            int numRows = Convert.ToInt32(catMat.GetSize(0));
            int numCols = Convert.ToInt32(catMat.GetSize(1));
            // The output keeps the input's shape and has one header level per dimension.
            IMatrix newMat = new Matrix(catMat.GetName(), DataType.Float, numRows, numCols);            
            newMat.SetHeaderCount(0, 1);
            newMat.SetHeaderCount(1, 1);
            List<Category> cat = null;
            int[] intArray = null;
            for (int i = 0; i < numCols; i++)
            {
                // GetCategory returns a column's distinct categories and a per-row index into
                // them, so row j's value is the Value of cat[intArray[j]]. Example: categories
                // {"10","20"} with indices {1,0,1} give 20, 10, 20.
                catMat.GetCategory(i, ref cat, ref intArray);
                for (int j = 0; j < numRows; j++)
                {
                    int index = intArray[j];
                    float val = 0.0F;
                    val = (float)Convert.ToDouble(cat[index].Value);
                    newMat.SetElement(val, j, i);
                }
            }
            // Copy header labels
            newMat.SetHeaders(0, 0, catMat.GetHeaders(0, 0));
            // Only the first header level of each dimension is copied, matching the single level
            // set above.
            newMat.SetHeaders(1, 0, catMat.GetHeaders(1, 0));
            return newMat;
        }
        /// <summary>
        /// Copies response values from the input design matrix
        /// </summary>
        /// <param name="catMat"></param>
        /// <returns></returns>
        public IMatrix GetValuesMatrix(IMatrix catMat, List<int> lstSelInd) // Ignores factors, which are not selected in the list lstSelInd
        {
            int numRows = Convert.ToInt32(catMat.GetSize(0));
            // The output width is the number of selected indices, taken in list order; a repeated
            // index produces a repeated column.
            int numCols = Convert.ToInt32(lstSelInd.Count);
            IMatrix newMat = new Matrix(catMat.GetName(), DataType.Float, numRows, numCols);
            newMat.SetHeaderCount(0, 1);
            newMat.SetHeaderCount(1, 1);

            List<Category> cat = null;
            int[] intArray = null;
            for (int i = 0; i < numCols; i++)
            {
                catMat.GetCategory(lstSelInd[i], ref cat, ref intArray);
                for (int j = 0; j < numRows; j++)
                {
                    int index = intArray[j];
                    float val = 0.0F;
                    val = (float)Convert.ToDouble(cat[index].Value);
                    newMat.SetElement(val, j, i);
                }
                // Column headers are copied one at a time from the source column each output
                // column came from, because output positions differ from input positions.
                newMat.SetHeader(1, 0, i, catMat.GetHeader(1, 0, lstSelInd[i]));
            }
            // Copy header labels
            newMat.SetHeaders(0, 0, catMat.GetHeaders(0, 0));
            return newMat;
        }

        /// <summary>
        /// Copies response values from the input design matrix
        /// </summary>
        /// <param name="catMat"></param>
        /// <returns></returns>
        public IMatrix GetSplittedValuesMatrix(IMatrix catMat, List<int> lstSelInd) // Ignores factors, which are not selected in the list lstSelInd
        {
            // Effect names are indexed with the same positions as catMat's columns, so each entry
            // of lstSelInd must point at matching entries in both.
            string[] headers = des.getEffectNames(true);
            // Headers of the columns already written
            List<string> alreadyIncludedVariablesList = new List<string>();
            // List of indepentend variables with levels 
            List<string> ivWithLevelsList = new List<string>();
            // List of indepentent variabled with fixed levels
            List<string> ivWithNoLevelsList = new List<string>();
            // list of dictionary with headers and states
            Dictionary<string, int> headerStateDict = new Dictionary<string, int>();
            // totalBeta counts the output columns. The first pass only sizes the matrix; the
            // second pass fills it.
            int totalBeta = 0;

            List<string> tempInteractionList = new List<string>();
            List<Category> tempCatList = null;
            int[] tempIndexList = null;
            // First pass: classifies each selected effect and counts the columns it will need.
            for (int tempHeaderArrayCounter = 0; tempHeaderArrayCounter < lstSelInd.Count; tempHeaderArrayCounter++)
            {
                string headerName = headers[lstSelInd[tempHeaderArrayCounter]];
                Variable levelvariabe = des.getVariable(headerName);
                if (levelvariabe != null)
                {
                    LevelType ltype = levelvariabe.getLeveltype();
                    int levelcount = levelvariabe.getLevelCount();
                    // A numeric-level variable gets one column per category after the first, so 3
                    // distinct values give 2 columns. Any other variable keeps a single raw
                    // column.
                    if (ltype == LevelType.number)
                    {
                        catMat.GetCategory(lstSelInd[tempHeaderArrayCounter], ref tempCatList, ref tempIndexList);
                        ivWithLevelsList.Add(headerName);
                        totalBeta = totalBeta + (tempCatList.Count - 1);
                        levelcount = tempCatList.Count - 1;
                    }
                    else
                    {
                        levelcount = 1;
                        totalBeta++;
                        ivWithNoLevelsList.Add(headerName);
                    }
                    // Main effects are stored under the variable id. Dictionary.Add throws if the
                    // same id is selected twice.
                    headerStateDict.Add(levelvariabe.getId(), levelcount);
                }
                else 
                {
                    // A name that is not a variable is treated as an interaction: each character
                    // is looked up as a variable id and the column counts multiply. Example: A
                    // with 2 level columns and B with 1 give AB 2*1 = 2 columns. A character not
                    // yet stored leaves killAll at 0 and makes the count 0, so interaction names
                    // must come after their main effects in lstSelInd.
                    int killAll = 0;
                    int tempCounter = 1;
                    string tempString = "";
                    for (int i = 0; i < headerName.Length; i++)
                    {
                        tempString = headerName.Substring(i, 1);
                        headerStateDict.TryGetValue(tempString, out killAll);
                        tempCounter *= killAll;
                    }
                    headerStateDict.Add(headerName, tempCounter);
                    tempInteractionList.Add(headerName);
                    totalBeta += tempCounter;
                }
            }

            int numRows = Convert.ToInt32(catMat.GetSize(0));
            int numCols = Convert.ToInt32(lstSelInd.Count);
            string name = catMat.GetName();
            
            // The row count is kept. The width is the column count computed above, not the number
            // of selected effects.
            IMatrix workMatrix = new Matrix(name, DataType.Float, numRows, totalBeta);
            workMatrix.SetHeaderCount(0, 1);
            workMatrix.SetHeaderCount(1, 1);

            int betaMatrixColumnCounter = 0; // current column of the work matrix
            // Second pass: writes columns left to right in lstSelInd order.
            // betaMatrixColumnCounter ends equal to totalBeta when both passes agree.
            for (int tempHeaderArrayCounter = 0; tempHeaderArrayCounter < lstSelInd.Count; tempHeaderArrayCounter++)
            {
                string headerName = headers[lstSelInd[tempHeaderArrayCounter]];
                float[] tempValues = new float[numRows];
                catMat.GetCategory(lstSelInd[tempHeaderArrayCounter], ref tempCatList, ref tempIndexList);
                
                // Fixed-level variables are written from the category Label, not Value. An empty
                // label becomes NaN.
                if (ivWithNoLevelsList.Contains(headerName))
                {
                    for (int tempRowCounter = 0; tempRowCounter < numRows; tempRowCounter++)
                    {
                        int index = tempIndexList[tempRowCounter];
                        double val = 0.0d;
                        if (tempCatList[index].Label != "")
                        {
                            val = Convert.ToDouble(tempCatList[index].Label);
                        }
                        else
                        {
                            val = double.NaN;
                        }
                        workMatrix.SetElement(val, tempRowCounter, betaMatrixColumnCounter);
                    }
                    workMatrix.SetHeader(1, 0, betaMatrixColumnCounter, catMat.GetHeader(1, 0, lstSelInd[tempHeaderArrayCounter]));
                    betaMatrixColumnCounter++;
                }
                else
                {
                    if (ivWithLevelsList.Contains(headerName))
                    {
                        int levelCount = 0;
                        // The level count from the first pass is read back here, keyed by the
                        // header name.
                        headerStateDict.TryGetValue(headerName, out levelCount);
                        for (int tempRowCounter = 0; tempRowCounter < numRows; tempRowCounter++)
                        {
                            int index = tempIndexList[tempRowCounter];
                            double val = System.Convert.ToDouble(tempCatList[index].Value);
                            tempValues[tempRowCounter] = (float)val;
                        }
                        // SplitCategory's result is read as levelCount blocks of numRows values
                        // laid end to end, so tempCounter walks through it in order and consumes
                        // levelCount*numRows entries.
                        float[] splittedCategory = Matrix.SplitCategory(tempCatList, tempValues);
                        // fill matrix
                        int tempCounter = 0;
                        for (int tempLevelCounter = 0; tempLevelCounter < levelCount; tempLevelCounter++)
                        {
                            for (int tempRowCounter = 0; tempRowCounter < numRows; tempRowCounter++)
                            {
                                workMatrix.SetElement(splittedCategory[tempCounter], tempRowCounter, betaMatrixColumnCounter);
                                tempCounter++;
                            }
                            // Level columns are named by appending a lowercase letter: variable A
                            // with two level columns gives Aa and Ab.
                            workMatrix.SetHeader(1, 0, betaMatrixColumnCounter, headerName + alpha[tempLevelCounter].ToString().ToLower());
                            betaMatrixColumnCounter++;
                        }
                    }
                    else
                    {
                        if (tempInteractionList.Contains(headerName))
                        {
                            List<List<string>> tempListChars = new List<List<string>>();

                            #region iterate through all variables
                            // The list of written column headers is captured only once, at the
                            // first interaction, and null headers are skipped. Interactions
                            // processed later therefore see only the columns that existed at that
                            // moment.
                            if (alreadyIncludedVariablesList.Count == 0)
                            {
                                for (int tempAlreadyIncludedCounter = 0; tempAlreadyIncludedCounter < Convert.ToInt32(workMatrix.GetSize(1)); tempAlreadyIncludedCounter++)
                                {
                                    var header = workMatrix.GetHeader(1,0,tempAlreadyIncludedCounter);
                                    if(header != null)alreadyIncludedVariablesList.Add(header.ToString());
                                }
                            }
                            #endregion
                            List<string> tempIvList = null;
                            // For each character of the interaction name, collects every written
                            // column whose header starts with that character. For AB, with A split
                            // into Aa and Ab, this gives [[Aa, Ab], [B]].
                            for (int tempHeaderNameCounter = 0; tempHeaderNameCounter < headerName.Length; tempHeaderNameCounter++)
                            {
                                tempIvList = new List<string>();
                                for (int tempAlreadyExistedCounter = 0; tempAlreadyExistedCounter < alreadyIncludedVariablesList.Count; tempAlreadyExistedCounter++)
                                {
                                    if (headerName.Substring(tempHeaderNameCounter, 1).Equals(alreadyIncludedVariablesList[tempAlreadyExistedCounter].Substring(0, 1)))
                                    {
                                        tempIvList.Add(alreadyIncludedVariablesList[tempAlreadyExistedCounter]);
                                    }
                                }
                                tempListChars.Add(tempIvList);
                            }

                            Dictionary<string, string> tempMatrixChars = new Dictionary<string, string>();

                            // Builds the Cartesian product of those lists. Three-character names
                            // add a third nested loop; otherwise only the first two lists are
                            // combined. Each key joins the headers, for example AaB. Its value
                            // joins the column indices in alreadyIncludedVariablesList with
                            // commas; that list was filled in column order.
                            for (int tempListCharsCounter1 = 0; tempListCharsCounter1 < tempListChars[0].Count; tempListCharsCounter1++)
                            {
                                for (int tempListCharsCounter2 = 0; tempListCharsCounter2 < tempListChars[1].Count; tempListCharsCounter2++)
                                {
                                    if (headerName.Length == 3)
                                    {
                                        for (int tempListCharsCounter3 = 0; tempListCharsCounter3 < tempListChars[2].Count; tempListCharsCounter3++)
                                        {
                                            int indexColumn1 = alreadyIncludedVariablesList.IndexOf(tempListChars[0][tempListCharsCounter1]);
                                            int indexColumn2 = alreadyIncludedVariablesList.IndexOf(tempListChars[1][tempListCharsCounter2]);
                                            int indexColumn3 = alreadyIncludedVariablesList.IndexOf(tempListChars[2][tempListCharsCounter3]);
                                            string key = tempListChars[0][tempListCharsCounter1] + tempListChars[1][tempListCharsCounter2] + tempListChars[2][tempListCharsCounter3];
                                            // ContainsKey skips a combination that has already
                                            // been produced.
                                            if (!(tempMatrixChars.ContainsKey(key)))
                                                tempMatrixChars.Add(key, indexColumn1 + "," + indexColumn2 + "," + indexColumn3);
                                        }

                                    }
                                    else
                                    {

                                        int indexColumn1 = alreadyIncludedVariablesList.IndexOf(tempListChars[0][tempListCharsCounter1]);
                                        int indexColumn2 = alreadyIncludedVariablesList.IndexOf(tempListChars[1][tempListCharsCounter2]);
                                        string key = tempListChars[0][tempListCharsCounter1] + tempListChars[1][tempListCharsCounter2];
                                        if (!(tempMatrixChars.ContainsKey(key)))
                                            tempMatrixChars.Add(key, indexColumn1 + "," + indexColumn2);
                                    }
                                }
                            }
                            
                            // Each combination becomes one new column named by its key, holding
                            // the row-wise product of its source columns. The number of
                            // comma-separated pieces decides between the two-factor and
                            // three-factor product.
                            foreach (KeyValuePair<string, string> item in tempMatrixChars)
                            {
                                String[] temp = item.Value.Split(',');
                                string key = item.Key;
                                if (temp.Length == 2)
                                {
                                    int indexColumn1 = Convert.ToInt32(temp[0]);
                                    int indexColumn2 = Convert.ToInt32(temp[1]);
                                    for (int tempRowCounter = 0; tempRowCounter < numRows; tempRowCounter++)
                                    {
                                        // Example: row values Aa = 1 and B = -1 give AaB = -1.
                                        double temptemp = Convert.ToDouble(workMatrix.GetElement(tempRowCounter, indexColumn1)) *
                                            Convert.ToDouble(workMatrix.GetElement(tempRowCounter, indexColumn2));
                                        workMatrix.SetElement(temptemp, tempRowCounter, betaMatrixColumnCounter);
                                    }
                                    workMatrix.SetHeader(1, 0, betaMatrixColumnCounter, key);
                                    betaMatrixColumnCounter++;
                                }
                                else
                                {
                                    int indexColumn1 = Convert.ToInt32(temp[0]);
                                    int indexColumn2 = Convert.ToInt32(temp[1]);
                                    int indexColumn3 = Convert.ToInt32(temp[2]);
                                    for (int tempRowCounter = 0; tempRowCounter < numRows; tempRowCounter++)
                                    {
                                        double temptemp = Convert.ToDouble(workMatrix.GetElement(tempRowCounter, indexColumn1)) *
                                            Convert.ToDouble(workMatrix.GetElement(tempRowCounter, indexColumn2)) *
                                            Convert.ToDouble(workMatrix.GetElement(tempRowCounter, indexColumn3));
                                        workMatrix.SetElement(temptemp, tempRowCounter, betaMatrixColumnCounter);
                                    }
                                    workMatrix.SetHeader(1, 0, betaMatrixColumnCounter, key);
                                    betaMatrixColumnCounter++;
                                }
                            }
                        }
                    }
                }
            }

            // Copy header labels
            workMatrix.SetHeaders(0, 0, catMat.GetHeaders(0, 0));
            return workMatrix;
        }
        #endregion

        #region PLS specific functions
        /// <summary>
        /// Returns min(columns, rows - 1 - segment columns), or 0 when no segment matrix is given.
        /// Example: 20 rows, 5 columns and 4 segment columns give min(5, 15) = 5; with 8 rows the
        /// result is min(5, 3) = 3.
        /// </summary>
        public long GetOptimalPC(IMatrix mat, IMatrix segment)
        {
            long pc = 0;
            long rows = mat.GetSize(0);
            long cols = mat.GetSize(1);
            int predictedSubjects = 1;

            if (segment != null)
                pc = Math.Min(cols, rows - predictedSubjects - segment.GetSize(1));
            return pc;
        }
        /// <summary>
        /// Sets every column to weight code 1 with the value pair (1, 0), then lets WeightCtrl
        /// compute the weighting matrix from the input. The arrays are kept in the instance fields
        /// and replaced on each call.
        /// </summary>
        public IMatrix GetWgtMatrix(IMatrix xInputMatrix)
        {
            int colCount = Convert.ToInt32(xInputMatrix.GetSize(1));
            weightCodes = new int[colCount];
            weightValues = new float[colCount, 2];
            for (int k = 0; k < colCount; k++)
            {
                weightCodes[k] = 1;
                weightValues[k, 0] = 1f;
                weightValues[k, 1] = 0f;
            }
            WeightCtrl weightcontrol = new WeightCtrl();
            weightcontrol.InitializeMatrix(xInputMatrix);
            weightcontrol.SetWgtConstMatrix(weightCodes, weightValues);
            IMatrix newMat = weightcontrol.Compute();
            return newMat;
        }

        /// <summary>
        /// Returns a 14-by-1 float matrix of fixed values. Every row from 0 to 13 is written
        /// exactly once, although the statements are not in row order.
        /// </summary>
        public IMatrix GetWarningLimitsMatrix()
        {
            
            IMatrix newMat = null;
            // x block
            if (newMat == null)
                newMat = new Matrix("Warning Limits", DataType.Float, 14, 1);
            newMat.SetElement(3F, new long[] { 0, 0 });
            newMat.SetElement(3F, new long[] { 7, 0});
            newMat.SetElement(2.6F, new long[] { 8, 0});            // 3 Eigenvalue > 2.6     
            newMat.SetElement(3F, new long[] { 12, 0});
            newMat.SetElement(2.6F, new long[] { 13, 0 });             // 5 Eigenvalue > 2.6      
            newMat.SetElement(3F, new long[] { 9, 0 });
            newMat.SetElement(3F, new long[] { 10, 0});
            newMat.SetElement(20F, new long[] { 5, 0 });              // 8 CV < 20 %
            newMat.SetElement(0.5F, new long[] { 4, 0 });             // 9 DModX < 0.5
            newMat.SetElement(0.75F, new long[] { 11, 0 });
            newMat.SetElement(6F, new long[] { 1, 0 });             // 11 Nr. of corr. eigenvalues
            newMat.SetElement(-1, new long[] { 2, 0 });            // 12 No restriction on Q2X
            newMat.SetElement(-1, new long[] { 3, 0 });            // 13 No restriction on Q2Y
            newMat.SetElement(-1, new long[] { 6, 0 });            // 14 No restriction on Q2X[2]

            return (newMat);
        }

        /// <summary>
        /// Needs the betaweighted, jackvarbw and jacksignifB matrices in res, and returns false
        /// without changes if any of them is missing. Each response column gets a block of four
        /// output columns (B-coefficient, CI low, CI high, p-value) per factor layer, so the width
        /// is 4*cols. With 2 responses, for example, the blocks are columns 0-3 and 4-7.
        /// </summary>
        public bool AddBCoeffsMatrix(IResult res)
        {
            IMatrix BetaWeighted = res.GetMatrix("betaweighted");
            IMatrix bootstrapVarBW = res.GetMatrix("jackvarbw");
            IMatrix bootstrapSignifB = res.GetMatrix("jacksignifB");
            if((bootstrapVarBW == null) || (bootstrapSignifB == null) || (BetaWeighted == null))
            {
                return false;
            }
            IMatrix bMat = null;
            int rows = Convert.ToInt32(BetaWeighted.GetSize(0));
            int cols = Convert.ToInt32(BetaWeighted.GetSize(1));
            // BetaWeighted is three-dimensional; its third dimension is copied as layers whose
            // headers read Factor:1, Factor:2 and so on.
            int factors = Convert.ToInt32(BetaWeighted.GetSize(2));

            int numOfCols = cols * 3 + cols;

            int importantCols = 3;
            bMat = new Matrix("B coefficients", DataType.Float, rows, numOfCols, factors);
            bMat.SetEditable(false);
            bMat.SetHeaderCount(0, 2);
            bMat.SetHeaderCount(1, 2);
            bMat.SetHeaderCount(2, 1);

            int betaColumns = 0;
            for (int j = 0; j < cols; j++)
            {
                int numberofRow = 0;
                for(int k = 0; k < factors; k++)
                {
                    numberofRow = 0;
                    for (int i = 0; i < rows; i++)
                    {                        
                        // B0
                        if (j == 0)
                        {
                            // Row 0 of BetaWeighted is the intercept B0. The jackknife matrices
                            // have no such row, so rows i > 0 read their p-value and row header
                            // from index i - 1.
                            bMat.SetElement(BetaWeighted.GetElement(i, j, k), i, numberofRow, k);
                           if (i != 0)                            
                           {
                               bMat.SetElement(bootstrapSignifB.GetElement(i - 1, j), i, 3, k);
                               bMat.SetHeader(0, 0, i, bootstrapVarBW.GetHeader(0, 0, i - 1));                             
                           }
                           else
                           {
                               // The intercept has no CI or p-value, so its three extra cells are
                               // set to NaN.
                               for(int l = 1; l < importantCols + 1; l++)
                               {
                                   bMat.SetElement(double.NaN, i, l, k);
                               }
                               bMat.SetHeader(0, 0, i, "B0");
                               bMat.SetHeader(0, 1, i, "B0");
                           }
                           // These sub-headers are rewritten on every row and layer pass;
                           // repeating them changes nothing.
                           bMat.SetHeader(1, 1, 0, "B-coefficient");
                           bMat.SetHeader(1, 1, 1, "CI low");
                           bMat.SetHeader(1, 1, 2, "CI high");
                           bMat.SetHeader(1, 1, 3, "p-value");
                        }
                        else
                        {
                            // Later responses start at betaColumns, which grows by 4 after each
                            // response. Row headers are set only during the first response, since
                            // all responses share them.
                            numberofRow = betaColumns;
                            bMat.SetElement(BetaWeighted.GetElement(i, j, k), i, numberofRow, k);
                            if (i != 0)
                            {
                                bMat.SetElement(bootstrapSignifB.GetElement(i - 1, j), i, numberofRow + importantCols, k);
                            }
                            else
                            {
                                for (int l = 1; l < importantCols + 1; l++)
                                {
                                    bMat.SetElement(double.NaN, i, numberofRow + l, k);
                                }

                            }
                            bMat.SetHeader(1, 1, numberofRow, "B-coefficient");
                            bMat.SetHeader(1, 1, numberofRow + 1, "CI low");
                            bMat.SetHeader(1, 1, numberofRow + 2, "CI high");
                            bMat.SetHeader(1, 1, numberofRow + 3, "p-value");
                        }
                        
                    }
                    if (j == 0)
                    {
                        // The top header of each block is that response's column header in
                        // jackvarbw.
                        bMat.SetHeader(1, 0, 0, bootstrapVarBW.GetHeader(1, 0, j));
                        bMat.SetHeader(2, 0, k, "Factor:" + (k + 1));
                    }
                    else
                    {
                        bMat.SetHeader(1, 0, numberofRow, bootstrapVarBW.GetHeader(1, 0, j));
                    }
                }
                betaColumns += 4; // B.coefficient + 3 important cols
            }
            bMat.SetInternalName("bcoeff");
            bMat.SetLayerName("Factor");

            // The table is attached to the first node named "Validation" that GetNode finds. If no
            // such node exists the table is dropped, and the method still returns true.
            Node BNode = GetNode(res.GetRootNode(), "Validation");
            if (BNode != null)
            {
                Node tempNode = new ELROTIA.Interfaces.Node(bMat);
                BNode.AddChildNode(tempNode);
            }
                
            return true;
        }

        /// <summary>
        /// Builds three columns for each column of jackvarbw. Significance and p-value both take
        /// the jacksignifB element, and Effect value is twice the jackvarbw element. Returns false
        /// if either matrix is missing; the table is added only if a "Validation" node exists.
        /// </summary>
        public bool AddSummaryTable(IResult res)
        {
            IMatrix bootstrapVarBW = res.GetMatrix("jackvarbw");
            IMatrix bootstrapSignifB = res.GetMatrix("jacksignifB");
            if ((bootstrapVarBW == null) || (bootstrapSignifB == null))
            {
                return false;
            }
            int numOfCols = Convert.ToInt32(bootstrapVarBW.GetSize(1));        
            int sumTableCol = numOfCols * 3;
            int numOfRows = Convert.ToInt32(bootstrapVarBW.GetSize(0));
            
            IMatrix summaryTable = new Matrix("Summary table", DataType.Float, numOfRows, sumTableCol);
            summaryTable.SetEditable(false);
            summaryTable.SetHeaderCount(0, 2);
            summaryTable.SetHeaderCount(1, 2);
            summaryTable.SetInternalName("summary");
            
            double signif = 0.0;
            int sumTableHeader = 0;
            for (int j = 0; j < numOfCols; j++)
            {
                int numOfRow = 0;
                for (int i = 0; i < numOfRows; i++)
                {
                    if (j == 0)
                    {
                        summaryTable.SetElement(bootstrapSignifB.GetElement(i, j), i, numOfRow);
                        // The value is cast to float before doubling, so the result carries float
                        // precision; 0.15 gives 0.3.
                        signif = 2f * (float)Convert.ToDouble(bootstrapVarBW.GetElement(i, j));
                        summaryTable.SetElement(signif, i, 1);
                        summaryTable.SetElement(bootstrapSignifB.GetElement(i, j), i, 2);

                        string temp = Convert.ToString(bootstrapSignifB.GetHeader(0, 0, i));
                        summaryTable.SetHeader(0, 0, i, temp);
                        // A single-character row header is treated as a variable id, and the
                        // variable's full name from the design becomes the second header level.
                        // Longer headers, such as interactions, are repeated unchanged.
                        if (temp.Length == 1)
                        {
                            summaryTable.SetHeader(0, 1, i, des.getVariable(temp).getName());
                        }
                        else
                            summaryTable.SetHeader(0, 1, i, temp);
                        summaryTable.SetHeader(1, 1, 0, "Significance");
                        summaryTable.SetHeader(1, 1, 1, "Effect value");
                        summaryTable.SetHeader(1, 1, 2, "p-value");
                    }
                    else
                    {
                        // For later responses, numOfRow is the block start, 3*j.
                        numOfRow = sumTableHeader;
                        summaryTable.SetElement(bootstrapSignifB.GetElement(i, j), i, numOfRow);
                        signif = 2f * (float)Convert.ToDouble(bootstrapVarBW.GetElement(i, j));
                        summaryTable.SetElement(signif, i, numOfRow + 1);
                        summaryTable.SetElement(bootstrapSignifB.GetElement(i, j), i, numOfRow + 2);
                        summaryTable.SetHeader(1, 1, numOfRow, "Significance");
                        summaryTable.SetHeader(1, 1, numOfRow + 1, "Effect value");
                        summaryTable.SetHeader(1, 1, numOfRow + 2, "p-value");
                    }

                }
                if (j == 0)
                {
                    summaryTable.SetHeader(1, 0, 0, bootstrapVarBW.GetHeader(1, 0, j));
                }
                else
                {
                    summaryTable.SetHeader(1, 0, numOfRow, bootstrapVarBW.GetHeader(1, 0, j));
                }
                sumTableHeader += 3;
            }
            Node BNode = GetNode(res.GetRootNode(), "Validation");
            if (BNode != null)
            {
                Node tempNode = new ELROTIA.Interfaces.Node(summaryTable);
                BNode.AddChildNode(tempNode);
            }
            return true;
        }

        /// <summary>
        /// Depth-first, pre-order search by Name. Returns the node itself on a match, otherwise the
        /// first match among its children in order. Returns null when nothing matches or a node has
        /// no children list.
        /// </summary>
        private Node GetNode(Node node, string nodeName)
        {
            Node t = null;
            if (node.Name == nodeName) return node;
            else
            {
                if (node.Children != null)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        t = GetNode(node.Children[i], nodeName);
                        if (t != null) break;
                    }
                    return t;
                }
                else return null;
            }
        }
        #endregion

        #region Base element
        /// <summary>
        /// Letters used as suffixes for level columns, so a variable can be split into at most 26
        /// level columns.
        /// </summary>
        char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
        /// <summary>
        /// Filled by GetWgtMatrix with one entry per input column.
        /// </summary>
        int[] weightCodes;
        float[,] weightValues;
        
        /// <summary>
        /// The design supplied at construction; GetSplittedValuesMatrix reads its effect names and
        /// variables, and AddSummaryTable reads variable names.
        /// </summary>
        XPeriment.Design des;
        public PlsAnova(XPeriment.Design design)
        {
            des = design;
        }
        #endregion
    }
}
