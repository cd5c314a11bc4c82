/*
 * Shows a partial least squares result as a set of plots and swaps the application's Plot menu for
 * this viewer's own entries while the viewer has focus. SetResult must run first: it reads the
 * result's matrices and metadata into fields such as the optimal component count, the outlier
 * lists, the rows marked significant and the per-component explained-variance steps, and it
 * fetches the two plot linkers. SetActiveView then maps a 1-based option number, taken from the
 * order of GetViewerOptions, to a method that builds or reuses plots and places them in the
 * workspace tab stored by SetTabInfo. The plots built here are cached in fields and created only
 * while their field is null. Selections made in those plots can be turned into new row or column
 * ranges on the source matrices.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;


namespace ELROTIA.Plugins.ResultViewer
{
    public partial class PLSViewer : IResultViewer, IPlugin
    {
        private IApplication app;
        private IResult result;
        private object tabObj;
        /// <summary>
        /// Last option shown by SetActiveView: -1 when there is none or the tab was lost, 0 after
        /// views that are rebuilt on every call, and 1, 3, 10 or 12 for the views that are skipped
        /// when chosen again.
        /// </summary>
        private int activeOption = -1;
        /// <summary>
        /// Workspace index of this viewer's tab, looked up again on every SetActiveView call; -1
        /// means the stored tab object was not found.
        /// </summary>
        private int tabIndex = -1;
        /// <summary>
        /// unsFile comes from the 'unsfile' metadata and changes the residuals label and its
        /// default sub-view; testValidation is true when the 'validation' metadata is "2", which
        /// makes the predicted-vs-reference plot use the 'ytest' matrix.
        /// </summary>
        private bool unsFile = false, testValidation = false;
        /// <summary>
        /// Zero-based row indices of 'jacksignifB' whose smallest value is at most 0.05; null when
        /// that matrix is absent.
        /// </summary>
        private List<int> markSigList;
        /// <summary>
        /// Component count from the 'optPC' metadata; stays -1 when the metadata is missing.
        /// </summary>
        private int optimalPC = -1;
        /// <summary>
        /// Row 0 holds the per-component steps of the first column of the explained-variance matrix
        /// and row 1 those of the second column; xPlotID comes from 'expxtotal' and yPlotID from
        /// 'expytotal'.
        /// </summary>
        private int[,] xPlotID, yPlotID;
        /// <summary>
        /// Parsed 'passify' metadata of the X and Y weights; each is null when the metadata is
        /// absent or blank.
        /// </summary>
        private List<int> passifyXList, passifyYList;
        private List<int> samOutlierList;
        /// <summary>
        /// Two slots: index 0 for X variable outliers and index 1 for Y. A slot stays null when its
        /// metadata is empty, and the whole array stays null without an 'outlier' matrix.
        /// </summary>
        private List<int>[] varOutlierList;

        /// <summary>
        /// Sample-indexed plots are added to sampleLinker and variable-indexed plots to
        /// variableLinker; both are fetched from the application at the end of SetResult.
        /// </summary>
        private IPlotLinker sampleLinker;
        private IPlotLinker variableLinker;
        
        private IMatrix yScores, scores;
        private IMatrix uncertLimMatrix;
        /// <summary>
        /// Original Plot menu entries saved by AddMenu so that RemoveMenu can put them back.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();

        /// <summary>
        /// Guards AddMenu and RemoveMenu so the original entries are saved and restored only once
        /// per focus cycle.
        /// </summary>
        private bool menuAdded = false;

        CustomScatterPlot plot11;
        CustomScatterPlot plot12;
        CustomLinePlot plot12ex;
        CustomLinePlot plot13;
        CustomScatterPlot plot14;
        CustomScatterPlot plotLoadSct;
        CustomLinePlot plot21;
        CustomLinePlot plot22;
        CustomLinePlot plot23;
        CustomScatterPlot plot31;
        Custom3DScatterPlot plot32;
        CustomLinePlot plot33;
        CustomLinePlot plot34;
        CustomScatterPlot plot81;
        CustomScatterPlot plot82;
        CustomScatterPlot plot83;
        CustomScatterPlot plot84;
        CustomLinePlot plot101;
        CustomLinePlot plot102;
        CustomScatterPlot plot121;
        CustomLinePlot plot122;
    
        ToolStripMenuItem xyDouble;
        ToolStripMenuItem xyQuadruple;
      
        #region Menu and toolbar handling
        public PLSViewer()
        {
            
        }

        /// <summary>
        /// Saves the current Plot menu entries, then replaces them with this viewer's entries. The
        /// copy has to happen before Clear, because afterwards the original items are reachable
        /// only through oldPlotItems. The menuAdded guard keeps a second call from saving this
        /// viewer's own entries as if they were the originals.
        /// </summary>
        public void AddMenu(){
            if (!menuAdded){
                oldPlotItems.Clear();
                //Store all the ToolStripItems of the original menu first.
                ToolStripItem[] mnuTmpPlot = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem mnuPlot = (ToolStripMenuItem)mnuTmpPlot[0];
                foreach (ToolStripItem tsItem in mnuPlot.DropDownItems)
                {
                    oldPlotItems.Add(tsItem);
                }

                mnuPlot.DropDownItems.Clear();
                CreateResultMenu(mnuPlot);
                
                mnuPlot.DropDown.Enabled = true;
                menuAdded = true;
            }
        }
        
        /// <summary>
        /// Reverses AddMenu: it empties the Plot menu and re-adds the saved entries in their saved
        /// order. Without an application there is no menu to restore, so it returns at once.
        /// </summary>
        public void RemoveMenu()
        {
            if (app == null)
            {
                return;
            }

            if (menuAdded)
            {
                //Remove the PLSViewer specific items from the PLS menu.
                ToolStripItem[] mnuTmpPlot = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem mnuPlot = (ToolStripMenuItem)mnuTmpPlot[0];

                //Clear the menu of all items.
                mnuPlot.DropDownItems.Clear();

                
                foreach (ToolStripItem item in oldPlotItems)
                {
                    mnuPlot.DropDownItems.Add(item);
                }
                menuAdded = false;
            }
            

        }

        private void AddToolBar()
        {
        }

        private void RemoveToolBar()
        {
        }

        #endregion

        #region IPlugin Members

        /// <summary>
        /// Focus changes bracket the menu swap, so the viewer's entries last from GotFocus until
        /// the matching LostFocus.
        /// </summary>
        public void GotFocus()
        {
            AddMenu();
        }

        public void LostFocus()
        {
            RemoveMenu();
        }

        #endregion
        #region IResultViewer Members

 
        /// <summary>
        /// Loads a result and prepares everything the views read. The result, scores and yScores
        /// are stored before the model type is checked; for any model type other than "pls" it
        /// returns false and leaves the remaining fields as they were. Outlier lists and derived
        /// lists are filled before the linkers are fetched, and every view reads them later.
        /// </summary>
        public bool SetResult(IResult result)
        {
            this.result = result;
            yScores = result.GetMatrix("yscores");
            scores = result.GetMatrix("scores");
            string modelType = result.GetMetadata("modeltype");
                 
            if (modelType.CompareTo("pls") == 0)
            {
                object option = result.GetMetadata("optPC");
                if(option != null)
                {
                    // The metadata is converted through its string form, so "3" becomes 3.
                    optimalPC = Convert.ToInt32(option.ToString());
                }

                object unsfile = result.GetMetadata("unsfile");
                // Compared as strings, so only the exact text "true" sets the flag; anything else,
                // including "True", clears it.
                if (unsfile != null && unsfile.ToString() == "true")
                {
                    unsFile = true;
                }
                else
                {
                    unsFile = false;
                }

                object validation = result.GetMetadata("validation");
                if (validation != null && validation.ToString() == "2")
                {
                    testValidation = true;
                }
                else
                {
                    testValidation = false;
                }

                // May be null; in that case the regression coefficient plot in the overview is
                // drawn without uncertainty limits.
                uncertLimMatrix = result.GetMatrix("jackvarbw");

                IMatrix outlierMat = result.GetMatrix("outlier");
                if(outlierMat != null)
                {
                    // Created as soon as the 'outlier' matrix exists, even when both variable
                    // strings turn out to be empty.
                    varOutlierList = new List<int>[2];

                    string samOutlier = string.Empty;
                    string xOutlier = string.Empty;
                    string yOutlier = string.Empty;
                    
                    object samOLObject = outlierMat.GetMetadata("samoutlier");
                    object xOLObject = outlierMat.GetMetadata("xoutlier");
                    object yOLObject = outlierMat.GetMetadata("youtlier");

                    if (samOLObject != null)
                    {
                        samOutlier = Convert.ToString(samOLObject);
                    }
                    if (xOLObject != null)
                    {
                        xOutlier = Convert.ToString(xOLObject);
                    }
                    if (yOLObject != null)
                    {
                        yOutlier = Convert.ToString(yOLObject);
                    }

                    // Bounds for parsing: i is the row count of x and j its column count. With 20
                    // rows the sample text is parsed with MinValue 1 and MaxValue 20.
                    int i = (int)result.GetMatrix("x").GetSize(0);
                    int j = (int)result.GetMatrix("x").GetSize(1);

                    // A single parser is reused. Text and both bounds are set again before each
                    // UpdateSelection call, so settings from one list do not carry over into the
                    // next.
                    RangeParserControl rangeParser = new RangeParserControl();
                    if (!string.IsNullOrEmpty(samOutlier))
                    {
                        rangeParser.Text = samOutlier;
                        rangeParser.MaxValue = i;
                        rangeParser.MinValue = 1;
                        rangeParser.UpdateSelection();
                        // When the sample text is empty this assignment is skipped and
                        // samOutlierList keeps whatever it held before.
                        samOutlierList = rangeParser.GetRangeList();
                    }
                    if (!string.IsNullOrEmpty(xOutlier))
                    {
                        rangeParser.Text = xOutlier;
                        rangeParser.MaxValue = j;
                        rangeParser.MinValue = 1;
                        rangeParser.UpdateSelection();
                        varOutlierList[0] = rangeParser.GetRangeList();
                    }
                    if (!string.IsNullOrEmpty(yOutlier))
                    {
                        rangeParser.Text = yOutlier;
                        rangeParser.MaxValue = j;
                        rangeParser.MinValue = 1;
                        rangeParser.UpdateSelection();
                        varOutlierList[1] = rangeParser.GetRangeList();
                    }
                }

                // The derived lists are computed once per result here, so the views only read them
                // later.
                CalculateMarkSigVarList();
                CalculatePlotIDValues();
                passifyXList = GetPassifyList(result.GetMatrix("xweights"));
                passifyYList = GetPassifyList(result.GetMatrix("yweights"));

                sampleLinker = app.GetPlotLinker();
                variableLinker = app.GetPlotLinker();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the parsed 'passify' metadata of a weights matrix. The result is null when the
        /// matrix is null or the metadata is missing or only whitespace, and callers pass that null
        /// straight on to the plots.
        /// </summary>
        private List<int> GetPassifyList(IMatrix wgt)
        {
            string strList = null;
            List<int> list = null;
            if (wgt != null)
            {       
                strList = wgt.GetMetadata("passify");
                if (strList != null && strList.Trim().Length != 0)
                {
                    list = RangeParserControl.GetList(strList);
                }
            }
            return list;
        }

        /// <summary>
        /// Fills xPlotID and yPlotID from the cumulative explained-variance matrices, one column
        /// per call. A missing matrix leaves its array as it was.
        /// </summary>
        private void CalculatePlotIDValues()
        {
            IMatrix mat = result.GetMatrix("expxtotal");
            if (mat != null)
            {
                // There is one entry fewer than the matrix has rows, because each entry is the
                // difference between neighbouring rows. With 5 rows the array is 2 by 4.
                xPlotID = new int[2, mat.GetSize(0)- 1];
                CalculateExplainedValues(mat, xPlotID, 0);
                CalculateExplainedValues(mat, xPlotID, 1);
            }
            IMatrix mat1 = result.GetMatrix("expytotal");
            if (mat1 != null)
            {
                yPlotID = new int[2, mat1.GetSize(0)- 1];
                CalculateExplainedValues(mat1, yPlotID, 0);
                CalculateExplainedValues(mat1, yPlotID, 1);
            }

        }

        /// <summary>
        /// Writes the rounded step between consecutive rows of one column. For column values 0,
        /// 62.4 and 80.1 it stores 62 in plotID[index, 0] and 18 (17.7 rounded) in plotID[index,
        /// 1]. Math.Round rounds halves to even, so a step of 12.5 becomes 12.
        /// </summary>
        private void CalculateExplainedValues(IMatrix mat, int[,] plotID, int index)
        {
            long size = mat.GetSize(0);
            
            // Row 0 is read without a guard. A later element that fails to convert counts as 0, so
            // its step becomes minus the previous value and the step after it is the full next
            // value.
            double prexp = Convert.ToDouble(mat.GetElement(new long[] { 0, index }));
            double exp = prexp;

            for (int i = 1; i < size; i++)
            {
                try
                {
                    exp = Convert.ToDouble(mat.GetElement(new long[] { i, index }));
                }
                catch
                {
                    exp = 0;
                }
                plotID[index, i - 1] = (int)Math.Round(exp - prexp);
                prexp = exp;
            }

        }

        /// <summary>
        /// Scans each row of 'jacksignifB' for its smallest value and records the zero-based row
        /// index when that minimum is at most 0.05. For example, the row 0.2, 0.03, 0.4 has a
        /// minimum of 0.03, so the row is recorded.
        /// </summary>
        private void CalculateMarkSigVarList()
        {
            IMatrix mat = result.GetMatrix("jacksignifB");
            if (mat != null)
            {
                markSigList = new List<int>();
                long rows = mat.GetSize(0);
                long cols = mat.GetSize(1);

                for (int i = 0; i < rows; i++)
                {
                    // min and temp start at 0 for each row. If the first element cannot be
                    // converted, min stays 0 and the row is recorded. A later element that fails
                    // to convert repeats the previous temp, or uses 0 if no earlier column
                    // converted.
                    float min = 0;
                    float temp = 0;

                    try
                    {
                        min = (float)Convert.ToDouble(mat.GetElement(new long[] { i, 0 }));
                    }
                    catch
                    {
                    }

                    for (int j = 1; j < cols; j++)
                    {
                        Object obj = mat.GetElement(new long[] { i, j });
                        try
                        {
                            temp = (float)Convert.ToDouble(obj);
                        }
                        catch
                        {  
                        }
                        if (temp < min)
                        {
                            min = temp;
                        }
                    }

                    if (min <= 0.05)
                    {
                        markSigList.Add(i);
                    }
                }
            }
        }

        public IResult GetResult()
        {
            return result;
        }

        public string GetName()
        {
            return "PLSViewer";
        }

        void IPlugin.Refresh(Dictionary<string, string> type)
        {
        }

        #endregion

        #region IResultViewer Members

        /// <summary>
        /// Labels in the order SetActiveView numbers them, starting at 1: the first label is option
        /// 1 and "Response Surface" is option 16. Only the residuals label depends on unsFile,
        /// which SetResult sets, so the list reflects the loaded result only after SetResult has
        /// run.
        /// </summary>
        public string[] GetViewerOptions()
        {
            string[] options = { "Regression Overview", //PLS Specific
                                 "Explained Variance", //PLS Specific
                                 "Sample OutLiers", //PLS Specific,
                                 "X-Y Relation Outliers", //PLS Specific
                                 "Scores and Loadings", //PLS Specific
                                 "Predicted vs. Reference", //PLS Specific
                                 "Scores", //PC
                                 "Loadings", //PC
                                 "Loading Weights", //PLS Specific
                                 "Important Variables", //PLS Specific
                                 "Regression Coefficients", //PLS Specific
                                 "Regression and Prediction", //PLS
                                 !unsFile ? "Residuals and Influence (with Q-Residuals)" : "Residuals", //PC 
                                 "Leverage", //PLS
                                 "Hotelling T²", //PLS
                                 "Response Surface", //PLS Specific
                           };
            return options;
        }

        public void SetTabInfo(object tabObject)
        {
            tabObj = tabObject;
        }

        public object GetTabInfo()
        {
            return tabObj;
        }

        public int GetActiveView()
        {
            return activeOption;
        }

        /// <summary>
        /// Returns the workspace index of the stored tab object, or -1 when there is no
        /// application.
        /// </summary>
        private int GetCurrentTabIndex()
        {
            if (app != null)
            {
                return app.GetWorkspace().GetTabIndex(tabObj);
            }
            return -1;
        }

        /// <summary>
        /// Chooses a default sub-view and passes it to the two-argument form: 2 for Scores,
        /// Loadings and Loading Weights (options 7, 8 and 9), 5 for the residuals view when unsFile
        /// is set, and 1 otherwise.
        /// </summary>
        public bool SetActiveView(int option)
        {
            int subOption = 1;
            if (option == 7 || option == 8 || option == 9)
            {
                subOption = 2;
            }
            else if (option == 13 && unsFile)
            {
                subOption = 5;
            }
            return SetActiveView(option, subOption);
        }

        /// <summary>
        /// Dispatches a 1-based option to its view builder and returns that builder's result. If
        /// the tab can no longer be found, it clears activeOption and returns false without
        /// touching the workspace. Options 1, 3, 10 and 12 record their own number and are not
        /// rebuilt when chosen twice in a row; ret then stays false. All other options always
        /// rebuild and set activeOption to 0, so any of those four is rebuilt when chosen after one
        /// of them.
        /// </summary>
        public bool SetActiveView(int option, int subOption)
        {
            bool ret = false;
            tabIndex = GetCurrentTabIndex();
            if (tabIndex == -1)
            {
                activeOption = -1;
                return false;
            }

            switch (option)
            {
                case 1: //Regression Overview
                    if (activeOption != 1)
                    {
                        ret = PLSOverView();
                    }
                    activeOption = 1;
                    break;
                case 2: //XY Relation Variance
                    ret = VariancesAndRMSEP(subOption);
                    activeOption = 0;
                    break;
                case 3: //Sample OutLiers
                    if (activeOption != 3)
                        ret = SampleOutliers();
                    activeOption = 3;
                    break;
                case 4: //X-Y Relation Outliers
                    ret = XYRelationOutliers(subOption);
                    activeOption = 0;
                    break;
                case 5: //Scores and Loadings
                    ret = ScoresAndLoadings(subOption);
                    activeOption = 0;
                    break;
                case 6: //Predicted vs. Reference Plot
                    ret = PredictedVsMeasured(subOption);
                    activeOption = 0;
                    break;
                case 7:  //Scores
                    ret = Scores(subOption);
                    activeOption = 0;
                    break;
                case 8: //Loadings
                    ret = Loadings(subOption);
                    activeOption = 0;
                    break;
                case 9: //Loading Weights
                    ret = LoadingWeights(subOption);
                    activeOption = 0;
                    break;
                case 10: // mark significant variables
                    if (activeOption != 10)
                        ret = ImportantVariables();
                    activeOption = 10;
                    break;
                case 11: //X-Y Regression Coefficients
                    ret = RegressionCoeffs(subOption);
                    activeOption = 0;
                    break;
                case 12: // Regression And Prediction
                    if (activeOption != 12)
                        ret = RegressionPrediction();
                    activeOption = 12;
                    break;
                case 13: //Residuals & Influence
                    ret = Residuals(subOption);
                    activeOption = 0;
                    break;
                case 14: //Leverage
                    ret = Leverage(subOption);
                    activeOption = 0;
                    break;
                case 15: //Hotelling T2
                    ret = HotellingT2(subOption);
                    activeOption = 0;
                    break;
                // Exceptions thrown while building the response surface are swallowed, and ret
                // then stays false.
                case 16:
                    try
                    {
                        ret = ResponseSurface();
                    }
                    catch (System.Exception)
                    {
                    }
                    activeOption = 0;
                    break;
                default:
                    // Unknown numbers, including 0, clear the active view; the tab is still made
                    // current below.
                    activeOption = -1;
                    ret = false;
                    break;
            }
            //Set the active tab to the original tab index.
            app.GetWorkspace().SetCurrentTab(tabIndex);
            return ret;
        }

        /// <summary>
        /// Turns on range creation for a plot and sends its selections to CreateRowSet. Each call
        /// subscribes one more handler, and here it is called only right after a plot is first
        /// built.
        /// </summary>
        private void AllowCreateRowRange(ChartBase plot)
        {
            if (plot != null)
            {
                plot.EnableCreateRange();
                plot.CreateRangeEvent += new CreateRangeHandler(CreateRowSet);
            }
        }

        /// <summary>
        /// Column counterpart of AllowCreateRowRange: selections go to CreateColSet; here it is
        /// used for the loadings scatter.
        /// </summary>
        private void AllowCreateColumnRange(ChartBase plot)
        {
            if (plot != null)
            {
                plot.EnableCreateRange();
                plot.CreateRangeEvent += new CreateRangeHandler(CreateColSet);
            }
        }

        /// <summary>
        /// Turns a sample selection into a new row range on both x and y, because samples are rows
        /// of both matrices; onYMatrix is not consulted. For each matrix it builds the full 1-based
        /// range, such as "1-50" for 50 rows, and removes that matrix's keep-out rows. It then
        /// resolves the selection against the rows that remain and registers the new range with
        /// both the matrix and the application.
        /// </summary>
        private void CreateRowSet(MatrixRangeAbstract set, bool onYMatrix)
        {
            if (set != null)
            {
                IMatrix xMat = result.GetMatrix("x");
                IMatrix yMat = result.GetMatrix("y");
 
                if (xMat != null)
                {
                    string range = "1-" + xMat.GetSize(0);
                    string keepOut = xMat.GetKeepOut(0);
                    string actual = RangeParserControl.GetSubtractedRange(range, keepOut);
                    string samples = RangeParserControl.GetIndexedRanges(actual, set.Range);
                    MatrixRowRange rowRange = new MatrixRowRange();
                    rowRange.Name = "Row range";
                    rowRange.Range = samples;
                    xMat.AddRange(rowRange);
                    app.AddMatrixRange(rowRange);
                }
                if (yMat != null)
                {
                    string range = "1-" + yMat.GetSize(0);
                    string keepOut = yMat.GetKeepOut(0);
                    string actual = RangeParserControl.GetSubtractedRange(range, keepOut);
                    string samples = RangeParserControl.GetIndexedRanges(actual, set.Range);
                    MatrixRowRange rowRange = new MatrixRowRange();
                    rowRange.Name = "Row range";
                    rowRange.Range = samples;
                    yMat.AddRange(rowRange);
                    app.AddMatrixRange(rowRange);
                }

            }
        }

        /// <summary>
        /// Applies the same steps to dimension 1 of a single matrix: y when the selection came from
        /// the Y side, otherwise x.
        /// </summary>
        private void CreateColSet(MatrixRangeAbstract set, bool onYMatrix)
        {
            if (set != null)
            {
                IMatrix mat = null; 
                if (onYMatrix)
                {
                    mat = result.GetMatrix("y");
                }
                else
                {
                    mat = result.GetMatrix("x");
                }

                if (mat != null)
                {
                    string range = "1-" + mat.GetSize(1);
                    string keepOut = mat.GetKeepOut(1);
                    string actual = RangeParserControl.GetSubtractedRange(range, keepOut);
                    string varRange = RangeParserControl.GetIndexedRanges(actual, set.Range);
                    MatrixColumnRange colRange = new MatrixColumnRange();
                    colRange.Name = "Column range";
                    colRange.Range = varRange;
                    mat.AddRange(colRange);
                    app.AddMatrixRange(colRange);
                }
            }
        }

        /// <summary>
        /// Builds the four-pane overview: scores in slot 0, regression coefficients or X/Y loadings
        /// in slot 1, residual and explained totals in slot 2, and predicted against reference in
        /// slot 3. Each plot is built only while its field is null, and every existing plot is then
        /// added to the tab again. A later visit therefore reuses the same objects and their linker
        /// registrations. A plot whose required matrices are missing stays null and is not added.
        /// Always returns true.
        /// </summary>
        private bool PLSOverView()
        {
            IWorkspace wSpace = app.GetWorkspace();
            wSpace.SetTabLayout(tabIndex, TabLayout.LayoutSquare);

            if (plot11 == null)
            {
                IMatrix mat = result.GetMatrix("hotellingt2lim");
                IMatrix mat1 = result.GetMatrix("jackrotscores");

                // The scores plot needs both the scores and 'hotellingt2lim'; 'jackrotscores' is
                // passed on as fetched.
                if (scores != null && mat != null)
                {
                    plot11 = new CustomScatterPlot();
                    plot11.Initialize(app);
                    plot11.SetPlotID(xPlotID, yPlotID);
                    plot11.SetScoresMatrix(result.GetMatrix("scores"));
                    plot11.SetMatrixPCAScores(scores, mat, mat1);
                    plot11.SetPlotTitle("Scores");
                    AllowCreateRowRange(plot11);
                    plot11.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot11.SetSampleOutliers(samOutlierList);
                    plot11.EnableSampleGrouping();
                    AddResultContextMenu(plot11);
                    sampleLinker.AddControl(plot11);
                }
            }

            // Spectral X data is recognised by the 'datatype' metadata being "spectra". It
            // switches slot 1 from a loadings scatter to a line plot of regression coefficients.
            bool isSpectraNIRData = false;
            IMatrix xMatrix = result.GetMatrix("x");
            if (xMatrix.GetMetadata("datatype") != null 
                && xMatrix.GetMetadata("datatype").CompareTo("spectra") == 0)
            {
                isSpectraNIRData = true;
            }

            if (isSpectraNIRData)
            {
                if (plot12ex == null)
                {
                    IMatrix mat = result.GetMatrix("beta");

                    plot12ex = new CustomLinePlot();
                    plot12ex.Initialize(app);
                    plot12ex.SetMatrixRegCoEff(mat, markSigList);
                    plot12ex.SetOptimalPC(optimalPC);
                    plot12ex.SetYAxisText("Regression Coefficients (B)");
                    plot12ex.SetPlotTitle("Regression coefficients");
                    plot12ex.MoveToOptimalPC();
                    plot12ex.SetVariableOutliers(varOutlierList);
                    plot12ex.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot12ex.MarkSignificantXVars();
                    // When uncertainty limits are available, the coefficients are drawn as levels
                    // with the limits shown.
                    if (uncertLimMatrix != null)
                    {
                        plot12ex.ChangePlotType(MatrixViewer.FlexLinePlot.PlotDisplayType.Levels);
                        plot12ex.ShowUncertaintyLimit(true);
                    }
                    AddResultContextMenu(plot12ex);
                    variableLinker.AddControl(plot12ex);
                    
                }
            }
            else
            {
                if (plot12 == null)
                {
                    // Each loading and correlation matrix is wrapped in MatrixTransWrapper before
                    // plotting. 'ycorrelation' is wrapped only when it exists and is otherwise
                    // passed on as null.
                    IMatrix xLoadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                    IMatrix yLoadings = new MatrixTransWrapper(result.GetMatrix("yloadings"));
                    IMatrix xCorrel = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                    IMatrix yCorrel = null;
                    IMatrix tempMat = result.GetMatrix("ycorrelation");
                    if (tempMat != null)
                    {
                        yCorrel = new MatrixTransWrapper(tempMat);
                    }
                    IMatrix mat3 = result.GetMatrix("jackrotloadings");
                    IMatrix mat4 = result.GetMatrix("jackrotyloadings");

                    if (xLoadings != null && yLoadings != null)
                    {
                        plot12 = new CustomScatterPlot();
                        plot12.Initialize(app);
                        plot12.SetPlotID(xPlotID, yPlotID);
                        plot12.SetMatrixXYLoadings(xLoadings, yLoadings, xCorrel, yCorrel, mat3, mat4, markSigList);
                        plot12.SetPassifyList(passifyXList, passifyYList);
                        plot12.SetPlotTitle("X- and Y-Loadings");
                        AllowCreateColumnRange(plot12);
                        plot12.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot12.SetVariableOutliers(varOutlierList);
                        plot12.MarkSignificantXVars();
                        AddResultContextMenu(plot12);
                        variableLinker.AddControl(plot12);
                    }
                }
            }

            if (plot13 == null)
            {
                IMatrix expMatX = result.GetMatrix("expxtotal");
                IMatrix resMatX = result.GetMatrix("resxtot");
                IMatrix expMatY = result.GetMatrix("expytotal");
                IMatrix resMatY = result.GetMatrix("resytot");
 
                
                // All four total matrices are required, and they are wrapped only after this
                // check.
                if (resMatX != null && expMatX != null && resMatY != null && expMatY != null)
                {
                    plot13 = new CustomLinePlot();
                    plot13.SetXAxisText("Factors");

                    plot13.Initialize(app);
                    expMatX = new MatrixTransWrapper(expMatX);
                    resMatX = new MatrixTransWrapper(resMatX);
                    expMatY = new MatrixTransWrapper(expMatY);
                    resMatY = new MatrixTransWrapper(resMatY);
                    plot13.SetMatrixPLSResExpTot(resMatX, expMatX, resMatY, expMatY);
                    plot13.SelectYVariable();
                    plot13.SetOptimalPC(optimalPC); // Called after the conversion of the matrices to Wrapped Matrices.
                    plot13.SetHelpLocation("Partial Least Squares", "plots.htm");
                    AddResultContextMenu(plot13);
                }
            }

            if (plot14 == null)
            {
                // Reference Y with its keep-out rows removed. Under test-set validation the
                // reference comes from 'ytest'; otherwise the same y serves as both the
                // calibration and the validation reference.
                IMatrix yMat = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix testYMat = null;
                if (testValidation)
                {
                    testYMat = result.GetMatrix("ytest");
                }
                else
                {
                    testYMat = yMat;
                } 
                IMatrix predValMat = result.GetMatrix("ypredval");
                IMatrix predCalMat = result.GetMatrix("ypredcal");

                IMatrix extraValYVar = result.GetMatrix("extraval");
                IMatrix extraCalYVar = result.GetMatrix("extravalcal");
                IMatrix calYVar = result.GetMatrix("expycalvar");
                IMatrix valYVar = result.GetMatrix("expyvalvar");

                // The two prediction matrices and both references are required; the extra variance
                // matrices are passed on as fetched.
                if (predCalMat != null && predValMat != null && yMat != null && testYMat != null)
                {
                    plot14 = new CustomScatterPlot();
                    plot14.Initialize(app);
                    plot14.SetPlotTitle("Predicted vs. Reference");
                    plot14.SetXAxisText("Reference Y");
                    plot14.SetYAxisText("Predicted Y");
                    plot14.SetScoresMatrix(result.GetMatrix("scores"));
                    plot14.SetMatrixPredictedvsMeasured(yMat, testYMat, predCalMat, predValMat, extraValYVar, extraCalYVar, calYVar, valYVar);
                    plot14.SetOptimalPC(optimalPC);
                    plot14.MoveToOptimalPC();
                    plot14.EnableRegressionLine();
                    plot14.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot14.SetSampleOutliers(samOutlierList);
                    plot14.EnableSampleGrouping();
                    AddResultContextMenu(plot14);
                    AllowCreateRowRange(plot14);
                    sampleLinker.AddControl(plot14);

                }
            }

            //Add controls to the workspace.
            if (plot11 != null)
            {
                wSpace.AddControl(tabIndex, 0, plot11);
            }
            // Slot 1 shows the coefficient plot for spectral data and otherwise the loadings plot,
            // provided it was built.
            if (isSpectraNIRData && plot12ex != null)
            {
                wSpace.AddControl(tabIndex, 1, plot12ex);
            }
            else if (plot12 != null)
            {
                wSpace.AddControl(tabIndex, 1, plot12);
            }
            if (plot13 != null)
            {
                wSpace.AddControl(tabIndex, 2, plot13);
            }
            if (plot14 != null)
            {
                wSpace.AddControl(tabIndex, 3, plot14);
            }
           
            return true;
        }

        #endregion

    }
}
