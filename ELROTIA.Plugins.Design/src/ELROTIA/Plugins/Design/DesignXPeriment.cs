/*
 * Turns an experimental design from the XPeriment wizard into application results. It builds a
 * design matrix with categorical columns, row and column ranges and metadata, plus a response
 * matrix and, when uncontrollable variables exist, an uncontrollable matrix. GenerateDesign and
 * ModifyDesign show dialogs and, on OK, pass the chosen Design to GetResult, which reads flat
 * value arrays from the design in two display modes. The response and uncontrollable matrices are
 * added straight to the application as separate results, while the design result is returned to
 * the caller. Initialize must run first, and isModifyDesign and oldDesignName carry state from the
 * dialog methods into GetResult's audit entry.
 */
using ELROTIA.Interfaces;
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Plugins.Design
{
    public class DesignXPeriment : IDesign, IPlugin
	{
        string appPath;
        /// <summary>
        /// Names of the design's effect groups, taken from the first column of getColumnGroups. It
        /// is refilled on each GetResult and indexed in step with getColumnGroup(i) when column
        /// ranges are named.
        /// </summary>
        List<string> lstEffects = new List<string>();
      
        String[] arrVarNames = { "Design variables", "Uncontrollable variables", "Response variables", "Interaction variables" };

        /// <summary>
        /// Row range labels indexed by the numeric value of XPeriment.RunType, so their order must
        /// match that enum's values.
        /// </summary>
        String[] arrSamNames = { "Any", "All design samples", "Center", "Reference", "CC", "Unknown" };

        /// <summary>
        /// Names of response variables in variable order. GetResult clears and refills it, and the
        /// names become the response matrix column headers.
        /// </summary>
        List<string> lstResNames = new List<string>();
        /// <summary>
        /// Names of uncontrollable variables, cleared at the start of GetResult; its count sets the
        /// uncontrollable matrix width.
        /// </summary>
        List<string> lstUncont = new List<string>();
        /// <summary>
        /// Name of the design before editing, set by ModDesign and read only for the audit text.
        /// </summary>
        string oldDesignName = string.Empty;

		public DesignXPeriment() 
		{
		}

        ELROTIA.Interfaces.IApplication application;
        /// <summary>
        /// Set by the dialog methods just before they call GetResult, so the audit entry reads as
        /// generated or modified; it must be set before that call.
        /// </summary>
        bool isModifyDesign;

        #region IDesign Members
        public ELROTIA.Interfaces.IResult GenerateDesign(Dictionary<string, string> parameter,
				ELROTIA.Interfaces.IMatrix input)
        {
            // Returns null unless the parameters contain showdialog with the exact value true and
            // the wizard closes with OK; cancelling also yields null.
            if (parameter.ContainsKey("showdialog"))
            {
                if (parameter["showdialog"] != null && parameter["showdialog"] == "true")
                {
                    // Uses the application stored by Initialize, so Initialize must have run
                    // before this.
                    XPeriment.Wizard doDesign = new XPeriment.Wizard(application.GetUserName(), application);
                    if (doDesign.ShowDialog() == DialogResult.OK)
                    {                        
                        XPeriment.Design d = doDesign.getDesign();
                        isModifyDesign = false;
                        return GetResult(d);
                    }
                }
            }
            
            return null;
        }

        #endregion

        #region IDesign Members
        public IResult ModifyDesign()
        {
            IResult result = null;
            // The form's desObj is handed to ModDesign, which opens the wizard on it, so both
            // dialogs must be confirmed before a result is built.
            frmModifyDesign doModifyDesign = new frmModifyDesign(application);

            if (doModifyDesign.ShowDialog() == DialogResult.OK)
            {
                result = ModDesign(doModifyDesign.desObj);
                return result;
            }
            return result;
        }
        #endregion

        private IResult ModDesign(XPeriment.Design dess)
        {
            IResult result = null;

            XPeriment.Design d = dess;
            // Keep the name before editing, since the audit entry reports the old name next to the
            // new matrix names.
            oldDesignName = dess.getName();
            string doc = d.ToXml();
            // Rebuild the design from its XML under the current user, so the wizard works on a new
            // Design object rather than on the one held by the form.
            d = new XPeriment.Design(doc, application.GetUserName());
            XPeriment.Wizard doDesign = new XPeriment.Wizard(application.GetUserName(), d, application);
            if (doDesign.ShowDialog() == DialogResult.OK)
            {
                isModifyDesign = true;
                XPeriment.Design des = doDesign.getDesign();
                result =  GetResult(des);
                return result;
            }
            return result;
        }

        private IResult GetResult(XPeriment.Design des)
        {
            // Reset the per-call lists first; lstUncont and lstResNames are filled below and would
            // otherwise pile up across calls.
            lstUncont.Clear();
            LoadEffectsList(des);
            List<string> arrContinuous = new List<string>();
            List<int> arrDiscrete = new List<int>();
            IResult result = new Result("XPeriment");
            int index = 0;
            result.AddDesign(des);
            result.SetMetadata("modeltype", "design");

            #region Design values and names

            string[] arrRunCodes = des.getRunCodes();
            string[] arrVarNames = des.getVariableNames();
            string[] arrVarLevelNames;

            // The length of arrConNames is the offset added to the positions of non-design
            // variables in the 1-based position lists built below.
            string[] arrConNames = des.getEffectNames(false);
            string[] arrDesEffNames = des.getEffectNames(true);

            XPeriment.VariableType[] arrVarTypes = des.getVariableTypes();
            XPeriment.RunType[] arrRunType = des.getRunTypes();

            // The number of runs in the design
            int headerCount = arrRunCodes.Length;
            // The number of all variables in design
            int varSize = des.countVariables() + arrConNames.Length;
            // Initial count:
            int countDesVar = des.countVariables(XPeriment.VariableType.DESIGN);

            string[] effectNames = des.getEffectNames(true);
            string[] effectNames2 = new string[effectNames.Length];

            // For each effect, the second column header holds the string that des.getVariableNames
            // returns for that effect name.
            for (int i = 0; i < effectNames.Length; i++)
            {
                effectNames2[i] = des.getVariableNames(effectNames[i]);
            }

            string name = string.Empty;
            name = des.getName();

            string matName = name + "_Design";
            DataType matType = DataType.DATATABLE;
            // One row per run and one column per effect. Row headers have three levels (run code,
            // standard index, randomized index) and column headers have two.
            IMatrix mat = new Matrix(matName, matType, new long[] { headerCount, arrDesEffNames.Length });
            mat.SetHeaderCount(0, 3);
            mat.SetHeaderCount(1, 2);
            // Levels 1 and 2 of the row headers are typed as integers for the run indices set in
            // the run loop below.
            mat.SetHeaderType(0, 1, DataType.INTVEC);
            mat.SetHeaderType(0, 2, DataType.INTVEC);

            // Create optional uncontrollable matrix
            int i2 = 0;
            arrContinuous.Clear();
            arrDiscrete.Clear();
            lstResNames.Clear();
            // Create categories:
            foreach (XPeriment.VariableType type in arrVarTypes)
            {
                // i2 is the position of type within arrVarTypes and is used to read arrVarNames,
                // so both arrays must have the same order and length.
                if (type != XPeriment.VariableType.DESIGN)
                {
                    arrContinuous.Add(arrVarNames[i2]);
                }

                if (type == XPeriment.VariableType.RESPONSE)
                {
                    arrDiscrete.Add(i2 + arrConNames.Length);
                    lstResNames.Add(arrVarNames[i2]);
                }
                else if (type == XPeriment.VariableType.UNCONTROLLABLE)
                {
                    lstUncont.Add(arrVarNames[i2]);
                }
                i2++;
            }
            int respSize = lstResNames.Count;

            // With no response variables the response matrix still gets one column, filled with
            // NaN further down; zero responses give a runs × 1 matrix.
            if (respSize == 0)
                respSize = 1;

            #endregion

            // Create response matrix, and if YES create optionally uncontrollable matrix

            #region CREATE RESPONSE AND UNCONTROLLABLE MATRIX
           
            string matName2 = name + "_Response";
            DataType matType2 = DataType.INTVEC;
            // The width is respSize, so it is never zero.
            IMatrix mat2 = new Matrix(matName2, matType2, new long[] { headerCount, respSize });

            IMatrix mat3 = null;

            #endregion

             var arrColNames = new string[varSize];

            if(arrDesEffNames.Length == 0)
                    arrVarNames.CopyTo(arrColNames, 0);
            else
            {
                arrDesEffNames.CopyTo(arrColNames, 0);
                arrContinuous.CopyTo(arrColNames, arrDesEffNames.Length);
            }

            mat.SetHeaders(0, 0, arrRunCodes);
        

            // Fractional factorial columns carry confounding patterns instead of plain names. Each
            // description must contain a colon: the text after the first colon is trimmed and plus
            // signs become equals signs, so "x: A + BCD" becomes "A = BCD".
            if (des.getTypeName() == "Fractional Factorial")
            {
                string[] arrConfoundDesLabels = des.getConfoundingDescription(false);
                string[] arrConfoundConfLabels = des.getConfoundingDescription(true);

                object[] arrConDes = new object[arrConfoundDesLabels.Length];
                object[] arrConCon = new object[arrConfoundDesLabels.Length];

                for (int i = 0; i < arrConDes.Length; i++)
                {
                    string[] splitTemp = arrConfoundDesLabels[i].Split(new char[] { ':' });
                    arrConDes[i] = splitTemp[1].Trim().Replace('+', '=');

                    splitTemp = arrConfoundConfLabels[i].Split(new char[] { ':' });
                    arrConCon[i] = splitTemp[1].Trim().Replace('+', '=');
                }

                mat.SetHeaders(1, 0, arrConDes);
                mat.SetHeaders(1, 1, arrConCon);
            }
            else
            {
                mat.SetHeaders(1, 0, arrDesEffNames);
                mat.SetHeaders(1, 1, effectNames2);
            }
           
            arrVarLevelNames = new string[headerCount];
            // Create additional XT categorical information

            // Additional matrix column info
            string[] arrVarCategory = new string[Enum.GetValues(typeof(XPeriment.VariableType)).Length];
            // Builds, per variable type, a comma list of 1-based column positions. Design
            // variables keep their own index, and others are shifted by arrConNames.Length. With
            // two such names, a response at variable index 3 gets k = 5 and is listed as "6". The
            // array is indexed by the enum's numeric value, so those values must run from zero up.
            for (int i = 0; i < arrVarTypes.Length; i++)
            {
                foreach (XPeriment.VariableType varType in Enum.GetValues(typeof(XPeriment.VariableType)))
                {
                    if (arrVarTypes[i] == varType)
                    {
                        int k = 0;
                        if (varType != XPeriment.VariableType.DESIGN)
                        {
                            k = i + arrConNames.Length;
                        }
                        else
                        {
                            k = i;
                        }

                        if (arrVarCategory[(int)varType] == null)
                        {
                            arrVarCategory[(int)varType] = Convert.ToString(k + 1);
                        }
                        else
                        {
                            arrVarCategory[(int)varType] = arrVarCategory[(int)varType] + "," + (k + 1);
                        }
                        break;
                    }
                }
            }

            // Additional runs info
            arrVarLevelNames = new string[Enum.GetValues(typeof(XPeriment.RunType)).Length];
            // Same scheme for runs: per RunType, a comma list of 1-based run numbers. Runs 0, 2
            // and 5 of one type give "1,3,6", which later becomes a row range.
            for (int i = 0; i < arrRunType.Length; i++)
            {
                foreach (XPeriment.RunType runType in Enum.GetValues(typeof(XPeriment.RunType)))
                {
                    if (arrRunType[i] == runType)
                    {
                        if (arrVarLevelNames[(int)runType] == null)
                        {
                            arrVarLevelNames[(int)runType] = Convert.ToString(i + 1);
                        }
                        else
                        {
                            arrVarLevelNames[(int)runType] = arrVarLevelNames[(int)runType] + "," + (i + 1);
                        }
                        break;
                    }
                }

                // The standard index is stored as is; the random index is shifted by one so that
                // it starts at one.
                mat.SetHeader(0, 1, i, Convert.ToInt32(des.getRun(i).getIndex()));
                mat.SetHeader(0, 2, i, Convert.ToInt32(des.getRun(i).getRandomIndex() + 1));
            }
            bool isRandom = des.isRandomized();
            object[] displayValues = null;

            // Randomized designs are sorted with sortRunsByOrder and others with sortRunsByIndex
            // before reading in RANDOM display mode. These values give the category labels and the
            // response and uncontrollable cells.
            if (isRandom)
            {
                des.sortRunsByOrder();
                des.setDisplayMode(XPeriment.DisplayMode.RANDOM);
            }
            else
            {
                des.sortRunsByIndex();
                des.setDisplayMode(XPeriment.DisplayMode.RANDOM);
            }

            // displayValues is flat and read column by column, headerCount values per column:
            // first the effect columns, then the responses, then the uncontrollable variables.
            displayValues = des.getFullMatrix();
            
            des.getMatrix();

            List<int> arrUncontIndices = RangeParserControl.GetList(arrVarCategory[(int)XPeriment.VariableType.UNCONTROLLABLE]);
            List<int> arrRespIndices = RangeParserControl.GetList(arrVarCategory[(int)XPeriment.VariableType.RESPONSE]);

            index = 0;

            int countAll = arrDesEffNames.Length * headerCount;

            // Skip the effect columns to reach the first response value; 4 effects and 8 runs
            // start the response block at index 32.
            index = countAll;

            #region Create response matrix, and if YES create optionally uncontrollable matrix

            mat2.SetHeaderCount(0, 3);
            mat2.SetHeaderCount(1, 2);
            mat2.SetHeaderType(0, 1, DataType.INTVEC);
            mat2.SetHeaderType(0, 2, DataType.INTVEC);
            // For each row in response matrix
            if (arrRespIndices.Count > 0)
            {
                // Each response column copies headerCount consecutive values and advances index,
                // so the uncontrollable block is read from where this loop stops.
                for (int i = 0; i < arrRespIndices.Count; i++)
                {
                    for (int j = 0; j < headerCount; j++)
                    {
                        mat2.SetElement(displayValues[index], new long[] { j, i });
                        index++;
                    }
                    mat2.SetHeader(1, 1, i, i + 1);
                }

                mat2.SetHeaders(0, 0, arrRunCodes);
                mat2.SetHeaders(1, 0, lstResNames.ToArray());
            }
            else
            {
                // With no responses, fill the single placeholder column with NaN and number both
                // its header levels 1.
                for (int i = 0; i < respSize; i++)
                {
                    for (int j = 0; j < headerCount; j++)
                    {
                        mat2.SetElement(double.NaN, new long[] { j, i });
                    }

                    mat2.SetHeader(1, 1, i, i + 1);
                    mat2.SetHeader(1, 0, i, i + 1);
                }
                mat2.SetHeaders(0, 0, arrRunCodes);
            }

            if(mat2 != null)
            {
                // Copy the standard and randomized run indices from the design matrix so that the
                // matrices share the same row headers.
                mat2.SetHeaders(0, 1, mat.GetHeaders(0, 1));
                mat2.SetHeaders(0, 2, mat.GetHeaders(0, 2));
                mat2.SetMetadata("rowUnit1", "Standard");
                mat2.SetMetadata("rowUnit2", "Randomized");
            }

            // For each row in uncontrollable matrix
            if (arrUncontIndices.Count > 0)
            {
                string matNameTemp = name + "_UnControllable";
                DataType matTypeTemp = DataType.INTVEC;
                // The width comes from lstUncont while the loop count comes from the parsed
                // position list; both are built from the same uncontrollable variables.
                mat3 = new Matrix(matNameTemp, matTypeTemp, new long[] { headerCount, lstUncont.Count });

                for (int i = 0; i < arrUncontIndices.Count; i++)
                {
                    for (int j = 0; j < headerCount; j++)
                    {
                        mat3.SetElement(displayValues[index], new long[] { j, i });
                        index++;
                    }
                }

                mat3.SetHeaderCount(0, 3);
                mat3.SetHeaderCount(1, 2);
                mat3.SetHeaders(0, 0, arrRunCodes);
                mat3.SetHeaders(1, 0, lstUncont.ToArray());

                mat3.SetHeaders(0, 1, mat.GetHeaders(0, 1));
                mat3.SetHeaders(0, 2, mat.GetHeaders(0, 2));
                mat3.SetMetadata("rowUnit1", "Standard");
                mat3.SetMetadata("rowUnit2", "Randomized");
            }
            #endregion //Create response matrix, and if YES create optionally uncontrollable matrix

            // Switch to ORIGINAL mode with the same sorting, so that arrValues has the same layout
            // and positions as displayValues.
            if (isRandom)
            {
                des.sortRunsByOrder();
                des.setDisplayMode(XPeriment.DisplayMode.ORIGINAL);
            }
            else
            {
                des.sortRunsByIndex();
                des.setDisplayMode(XPeriment.DisplayMode.ORIGINAL);
            }

            // A second read in ORIGINAL mode gives the numeric keys for the categories. The
            // RANDOM-mode array displayValues still provides the display value at the same position.
            object[] arrValues = des.getFullMatrix();

            object[][] data = des.getMatrix();

            index = 0;
            #region Fill and set levels and categories for the XT matrix, i.e. the design

            List<double> arrVarUniqueValues = new List<double>();
            List<string> arrVarCategoryValues = new List<string>();
            List<Int32> arrVarLevelColNames = new List<int>();
            Dictionary<double, string> arrCatPoints = new Dictionary<double, string>();
            List<Category> lstCategories = null;

            // For each control variable
            for (int i = 0; i < arrDesEffNames.Length; i++)
            {
                // Each effect column becomes a DOUBLECATEGORY column: collect the category keys
                // and labels, plus each run's category index.
                arrVarUniqueValues.Clear();
                arrVarCategoryValues.Clear();
                arrVarLevelColNames.Clear();
                
                // Get the current level name and if any set the level names var.
                XPeriment.Variable variable = des.getVariable(arrDesEffNames[i]);
                bool hasLevelNames = false;
                if (variable != null)
                {
                    hasLevelNames = variable.hasLevelNames();
                    if (hasLevelNames)
                    {
                        string[] arrLevelNames = variable.getLevelNames();
                    }
                }
               
                // For each sample
                for (int j = 0; j < headerCount; j++)
                {
                    // value gives the label and doubleValue the numeric key, both from the same
                    // position; index keeps running from one column to the next.
                    object value = displayValues[index];
                    double doubleValue = Convert.ToDouble(arrValues[index]);
                    // For design variables only
                    if (i < countDesVar)
                    {
                        // If the current level is not in the collection of 
                        // unique values then we add it for invoking an index to it.

                        if (!arrVarUniqueValues.Contains(doubleValue))
                        {
                            // Add to the arrays
                            arrVarUniqueValues.Add(doubleValue);
                            // For design variables, equal keys share one category in first-seen
                            // order: keys 10, 20, 10, 20 give categories [10, 20] and run indices
                            // 0, 1, 0, 1. Doubles are labelled with four decimals, so 10 shows as
                            // 10.0000; other values use ToString.
                            if (value.GetType() == typeof(double))
                            {
                                arrVarCategoryValues.Add(string.Format("{0:F4}", value));    
                            }
                            else
                            {
                                arrVarCategoryValues.Add(value.ToString());
                            }
                            arrVarLevelColNames.Add(arrVarUniqueValues.Count - 1);
                        }
                        else // If the value is in the unique col names use its index
                        {
                            arrVarLevelColNames.Add(arrVarUniqueValues.IndexOf(doubleValue));
                        }
                       
                    }
                    else // For other effects
                    {
                        // Add to the arrays
                        arrVarUniqueValues.Add(doubleValue);
                        // Other effect columns get one category per run even when values repeat,
                        // so run j maps to category j.
                        if (value.GetType() == typeof(double))
                        {
                            arrVarCategoryValues.Add(string.Format("{0:F4}", value));
                        }
                        else
                        {
                            arrVarCategoryValues.Add(value.ToString());
                        }
                        arrVarLevelColNames.Add(arrVarUniqueValues.Count - 1);
                    }
                   
                    index++;
                }
                lstCategories = new List<Category>();
                // For each unique value
                string[] arrCatValues = arrVarCategoryValues.ToArray();
                for (int j = 0; j < arrCatValues.Length; j++)
                {
                    Category category = new Category();
                    // Double.CompareTo treats NaN as equal to NaN, so this branch is taken only
                    // for a NaN key, which becomes a NaN category with an empty label.
                    if (arrVarUniqueValues[j].CompareTo(double.NaN) == 0)
                    {
                        category.Value = Single.NaN;
                        category.Label = string.Empty;
                    }

                    else
                    {
                        // Category values are stored as Single, so keys are narrowed from double
                        // here.
                        category.Value = (Single)arrVarUniqueValues[j];
                        category.Label = arrCatValues[j];
                    }

                    lstCategories.Add(category);
                }

                mat.SetColumnDataType(i, DataType.DOUBLECATEGORY);
                // The run-to-category index array has headerCount entries, one per row.
                mat.SetCategory(i, lstCategories, arrVarLevelColNames.ToArray());
            }

            mat.SetEditable(true);
            #endregion

            // For each effect, create a column range
            int arrEffeGrpsCount = des.getColumnGroupCount();
            string colRange = string.Empty;
            List<int> arrColumnRangeIndices = new List<int>();
            object[] arrColHeaders = mat.GetHeaders(1, 0);
            // For each column group, find the column position of each member effect by comparing
            // it with the column headers. For fractional factorial designs, only the text before
            // the equals sign is compared, which undoes the relabelling above. The positions
            // become a range string named after lstEffects[i], so getColumnGroup order must match
            // the rows of getColumnGroups.
            for (int i = 0; i < arrEffeGrpsCount; i++)
            {
                string[] arrEffeGrps = des.getColumnGroup(i);

                colRange = null;
                arrColumnRangeIndices.Clear();
                int ci = -1;
                for (int j = 0; j < arrEffeGrps.Length; j++)
                {
                    for (int k = 0; k < arrColHeaders.Length; k++)
                    {
                        string strValue = arrColHeaders[k].ToString();

                        if (des.getTypeName() == "Fractional Factorial")
                        {
                            string[] splitTemp = strValue.Split(new char[] { '=' });
                            strValue = splitTemp[0].Trim();
                        }
                        if (arrEffeGrps[j].ToString() == strValue)
                        {
                            ci = k;
                            break;
                        }
                    }

                    arrColumnRangeIndices.Add(ci);
                }

                colRange = RangeParserControl.GetRangeString(arrColumnRangeIndices);
                // I need the index from all columns
                mat.CreateColumnRange(lstEffects[i].ToString(), colRange);

            }

            // One range covering every row, from 1 to the row count.
            mat.CreateRowRange("All samples", "1-" + mat.GetSize(0).ToString());

            string[] arrRowRangeNames = Enum.GetNames(typeof(XPeriment.RunType));

            // Create a row range for each run type that has runs, named from arrSamNames; Center
            // and Reference get " samples" appended.
            for (int i = 0; i < arrVarLevelNames.Length; i++)
            {
                if (arrVarLevelNames[i] != null)
                {
                    string strTemp = arrSamNames[i];
                    if (strTemp == "Center" || strTemp == "Reference") strTemp += " samples";
                    mat.CreateRowRange(strTemp, arrVarLevelNames[i]);
                }                
            }

            string combined = string.Empty;
            // Center runs are appended only when design runs exist; with no design runs the
            // combined range stays empty even if center runs exist.
            if (arrVarLevelNames[(int)XPeriment.RunType.DESIGN] != null)
            {
                combined = arrVarLevelNames[(int)XPeriment.RunType.DESIGN];
            }
            if (arrVarLevelNames[(int)XPeriment.RunType.DESIGN] != null && arrVarLevelNames[(int)XPeriment.RunType.CENTER] != null)
            {
                combined = combined + "," + arrVarLevelNames[(int)XPeriment.RunType.CENTER];
            }

            mat.CreateRowRange("Design and center samples", combined);

            mat.SetMetadata("isdesign", "true");

            
            mat.SetDesignXML(des.ToXml(false));
            mat2.SetMetadata("isresponse", "true");

            //-------- CREATE NODES AND ADD TO RESULT ------------------
            Node firstDesignNode = new Node(mat);
            // Only the design node goes into the returned result; the response and, if built,
            // uncontrollable matrices are wrapped in their own results and added to the
            // application directly.
            result.AddRootNode(firstDesignNode);
            Node secondNode = null;

            IResult result2 = new Result();
            result2.SetMetadata("modeltype", "design");
            mat2.SetEditable(true);
            secondNode = new Node(mat2);
            result2.AddRootNode(secondNode);
            application.AddResult(result2);
            if (mat3 != null)
            {
                IResult result3 = new Result();
                result3.SetMetadata("modeltype", "design");
                mat3.SetEditable(true);
                secondNode = new Node(mat3);
                result3.AddRootNode(secondNode);
                application.AddResult(result3);
            }

            // Set RANDOM display mode again with the same sorting, the state in which
            // displayValues was read.
            if (isRandom)
            {
                des.sortRunsByOrder();
                des.setDisplayMode(XPeriment.DisplayMode.RANDOM);
            }
            else
            {
                des.sortRunsByIndex();
                des.setDisplayMode(XPeriment.DisplayMode.RANDOM);
            }

            mat.SetEditable(true);
            mat.SetMetadata("rowUnit1", "Standard");
            mat.SetMetadata("rowUnit2", "Randomized");

            SetOriginInfo(mat, des);

            StringBuilder sb = new StringBuilder();

            string sizeScreen = mat.GetSize(0).ToString() + "X" + mat.GetSize(1).ToString();
            string sizeResp1 = mat2.GetSize(0).ToString() + "X" + mat2.GetSize(1).ToString();
            string sizeResp2 = string.Empty;

            string actionType = string.Empty;

            // The audit text names the previous design only when this result comes from
            // ModDesign.
            if (!isModifyDesign)
            {
                actionType = "Design Generated; Design:";
            }
            else
            {
                actionType = "Design Modified:" + oldDesignName + "; Design Generated:";
            }

            // The audit entry lists each matrix name with rows X columns, for example Size:8X4,
            // and includes the uncontrollable matrix only when it was built.
            if(mat3 == null)
                sb.Append(actionType + mat.GetName() + "; Size:" + sizeScreen + "; Response:" + mat2.GetName() + "; Size:" + sizeResp1 + "; Designtype:" + des.getTypeName());
            else
            {
                sizeResp2 = mat3.GetSize(0).ToString() + "X" + mat3.GetSize(1).ToString();

                sb.Append(actionType + mat.GetName() + "; Size:" + sizeScreen + "; Response:" + mat2.GetName()
                    + "; Size:" + sizeResp1 + "; Uncontrollable:" + mat3.GetName()+ "; Size:" + sizeResp2 + "; Designtype:" + des.getTypeName());
            }
            application.Audit(sb.ToString());
            return result;  
        }

        private void SetOriginInfo(IMatrix mat, XPeriment.Design des)
        {
            StringBuilder sbOrigin = new StringBuilder();
            string RevisionHistory = des.getRevisionhistory();
            string Goal = des.getGoal().ToString();
            string typeName = des.getTypeName();
            string Description = des.GetDescription();
            // Four labelled lines; the Creator line holds the design's revision history string.
            sbOrigin.AppendFormat("Creator:{0}" + System.Environment.NewLine
                                    + "Goal:{1}" + System.Environment.NewLine
                                    + "Design type:{2}" + System.Environment.NewLine
                                    + "Description:{3}",
                                    RevisionHistory,
                                    Goal,
                                    typeName,
                                    Description
                                    );

            mat.SetMetadata("origin", sbOrigin.ToString());
            // The annotation uses getDescription, while the origin text uses GetDescription.
            mat.SetMetadata("annotation", des.getDescription());
        }

        private void LoadEffectsList(XPeriment.Design des)
        {
            // For each effect, create a column range
            object[,] arrEffeGrp = des.getColumnGroups();
            lstEffects.Clear();
            
            // GetUpperBound(0) is the last row index, so the loop is inclusive; only the first
            // column of each row is kept as the group name.
            for (int i = 0; i <= arrEffeGrp.GetUpperBound(0); i++)
            {
                lstEffects.Add(arrEffeGrp[i, 0].ToString());
            }
        }
        #region IPlugin Members

        public string GetShortName()
        {
            return "XPeriment";
        }

        public string GetDescription()
        {
            return "Design of Experiments";
        }

        public string GetMenuText()
        {
            return "Design Experiment...";
        }

        public string GetHintText()
        {
            return "Design Experiment";
        }

        /// <summary>
        /// Stores the host application used by every dialog and result call, and always returns
        /// true.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            application = app;
            appPath = app.GetPath();
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return ELROTIA.Plugins.Design.Properties.Resources.createdesign_16;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion
    }
}
