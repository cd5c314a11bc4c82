/*
 * Displays a stored DOE PLS result as charts, grids and a response-surface dialog inside the host
 * application's workspace tabs. Initialize must supply the application before SetResult runs.
 * SetResult loads matrices and metadata, parses outlier lists, finds the significant variables and
 * the rounded explained-variance steps, and takes two plot linkers from the application.
 * SetActiveView then maps an option number and sub-option onto a builder method, which creates
 * chart controls, sets the tab layout and places the controls. The same option numbers drive
 * GetViewerOptions, the Plot menu swapped in on focus and restored on loss, and the DOE submenu
 * put at the top of each chart's context menu.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer {
    /// <summary>
    /// One instance serves one result tab. Its fields hold the loaded matrices, the derived lists
    /// and several chart controls, so returning to some views reuses existing controls instead of
    /// building new ones.
    /// </summary>
    public class DoePLSViewer : IResultViewer, IPlugin {
        /// <summary>
        /// Host application handle stored by Initialize. SetResult, every builder and the menu
        /// methods dereference it, and GetCurrentTabIndex reports -1 while it is still null.
        /// </summary>
        private IApplication app = null;
        private IResult result = null;
        /// <summary>
        /// Last option shown. It is -1 when nothing is shown or the option was unknown, 0 after
        /// views that are rebuilt on every request, and 1, 7, 13, 14 or 18 after those views.
        /// Options 1, 13 and 14 compare against it to skip rebuilding a view that is already on
        /// screen.
        /// </summary>
        private int activeOption = -1;
        /// <summary>
        /// Workspace tab index, looked up from tabObj at the start of every SetActiveView call. The
        /// builders read it for SetTabLayout, SetTabOrientation and AddControl.
        /// </summary>
        private int tabIndex = -1;
        /// <summary>
        /// Items taken out of the host's Plot menu by AddMenu, kept in their original order so that
        /// RemoveMenu can put them back.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
        /// <summary>
        /// Opaque tab handle given by the host through SetTabInfo. GetCurrentTabIndex turns it into
        /// tabIndex, and several builders pass it to SetCurrentTab.
        /// </summary>
        private object tabObj;
        /// <summary>
        /// Number of responses from the "responsecount" metadata, passed to both DOE grids for the
        /// summary and B-coefficient tables.
        /// </summary>
        private int resCount;
        /// <summary>
        /// Optimal factor from the "optPC" metadata, or -1 when that key is absent. It goes to most
        /// charts through SetOptimalPC and to the response-surface dialog.
        /// </summary>
        private int optimalPC = -1;
		/// <summary>
		/// True while this viewer's items are in the Plot menu. It makes AddMenu and RemoveMenu
		/// safe to repeat, so a second focus event does not save the viewer's own items as if they
		/// were the host's.
		/// </summary>
		private bool menuAdded = false;
        private int maxPCs = 0;
        /// <summary>
        /// Overview panels, created once and then kept. Slot 0 holds the weighted coefficient bars,
        /// slot 1 the X/Y loadings scatter, slot 2 the p-value bars and slot 3 predicted versus
        /// reference. BCoeffs also assigns plot11, so Overview may reuse the chart that BCoeffs
        /// built.
        /// </summary>
        private CustomBarPlot plot11;
        private CustomScatterPlot plot12;
        private CustomBarPlot plot13;
        private CustomScatterPlot plot14;
        /// <summary>
        /// Explained-variance and RMSE charts. VariancesAndRMSEP recreates them on request, and the
        /// RMSE sub-option shows the earlier plot23 again when its matrices are missing.
        /// </summary>
        private CustomLinePlot plot21;
        private CustomLinePlot plot22;
        private CustomLinePlot plot23;
        /// <summary>
        /// Sample-outlier panels, built once by SampleOutliers. Residuals sub-options 4 and 9
        /// assign plot32 as well, which changes what a later Sample Outliers view shows.
        /// </summary>
        private CustomScatterPlot plot31;
        /// <summary>
        /// Row indices of the "jacksignifB" matrix whose smallest value is at most 0.05. It is null
        /// when that matrix is absent, and it is handed to the loadings and coefficient charts.
        /// </summary>
        private List<int> markSigList;
        private Custom3DScatterPlot plot32;
        private CustomLinePlot plot33;
        private CustomLinePlot plot34;
        private string desType = string.Empty;
        /// <summary>
        /// Shared by the multi-panel layouts of both Loadings and LoadingWeights, so whichever of
        /// those views ran last owns these four fields.
        /// </summary>
        private CustomScatterPlot plot81;
        private CustomScatterPlot plot82;
        private CustomScatterPlot plot83;
        private CustomScatterPlot plot84;
        /// <summary>
        /// Rounded increments between consecutive rows of the "expxtotal" matrix. Array row 0 comes
        /// from matrix column 0 and array row 1 from column 1, and position k holds the step from
        /// matrix row k to row k+1. yPlotID holds the same for "expytotal". Both go to the scatter
        /// charts through SetPlotID.
        /// </summary>
        private int[,] xPlotID;
        private int[,] yPlotID;
        /// <summary>
        /// Y scores and X scores read in SetResult. The scores builders, the relation-outlier views
        /// and the bi-plot read these fields instead of fetching the matrices again.
        /// </summary>
        private IMatrix yScores = null;
        private IMatrix scores = null;
        /// <summary>
        /// Important Variables charts, built once and joined to variableLinker when created.
        /// </summary>
        private CustomLinePlot plot101;
        private CustomLinePlot plot102;
        /// <summary>
        /// Regression and Prediction charts, built once. plot121 joins sampleLinker and plot122
        /// joins variableLinker.
        /// </summary>
        private CustomScatterPlot plot121;
        private CustomLinePlot plot122;
        /// <summary>
        /// Sample numbers parsed from the "samoutlier" range text on the outlier matrix. It stays
        /// null when the matrix or the text is missing.
        /// </summary>
        List<int> samOutlierList = null;
        /// <summary>
        /// Two slots: index 0 is parsed from "xoutlier" and index 1 from "youtlier". The array
        /// exists whenever the outlier matrix does, but a slot stays null when its text is empty.
        /// </summary>
        List<int>[] varOutlierList = null;
        /// <summary>
        /// Jackknife uncertainty matrix "jackvarbw", given to the weighted-coefficient line charts.
        /// When it is present, the Regression and Prediction chart also switches to showing the
        /// uncertainty limits.
        /// </summary>
        private IMatrix uncertLimMatrix;
        /// <summary>
        /// Linkers fetched once in SetResult. Sample charts from several views join sampleLinker,
        /// and coefficient charts join variableLinker. Each rebuild adds its new charts to these
        /// same linkers.
        /// </summary>
        IPlotLinker sampleLinker = null;
        IPlotLinker variableLinker = null;
        /// <summary>
        /// Reassigned every time CreateResultMenu builds a menu, so they always refer to the Double
        /// and Quadruple items built most recently.
        /// </summary>
        private ToolStripMenuItem xyDouble;
        private ToolStripMenuItem xyQuadruple;
        /// <summary>
        /// PLS-ANOVA summary matrix. Its row headers give the variable names, and SummaryTable
        /// shows it in a grid.
        /// </summary>
        private IMatrix summary;
        /// <summary>
        /// Latest normal-probability chart and the two DOE grids. Each is replaced only when its
        /// source matrix exists, so a missing matrix leaves an earlier control to be shown again.
        /// </summary>
        private CustomCNDPlot plotNP;
        private CustomDOEGrid gridSummary;
        private CustomDOEGrid gridBcoeff;

        /// <summary>
        /// Loads the result and builds the state the builders read. Values read before the
        /// model-type check stay assigned even when the method returns false, which it does for any
        /// "modeltype" other than "doepls".
        /// </summary>
        public bool SetResult(IResult result) {
            this.result = result;
            // Convert.ToInt32 turns a null metadata string into 0 and throws FormatException for
            // text that is not numeric.
            resCount = Convert.ToInt32(result.GetMetadata("responsecount"));
            yScores = result.GetMatrix("yscores");
            scores = result.GetMatrix("scores");
            desType = result.GetMetadata("designtype");
            maxPCs = Convert.ToInt32(result.GetMetadata("maxpcs"));
            string model = result.GetMetadata("modeltype");
            // String.CompareTo returns 0 only when the strings compare equal, so the DOE branch
            // runs only for the exact text "doepls".
            if (model.CompareTo("doepls") == 0) {
                object optPc = result.GetMetadata("optPC");
                // When the key is missing, optimalPC keeps its initial value of -1, and the charts
                // receive -1 through SetOptimalPC.
                if (optPc != null) {
                    optimalPC = Convert.ToInt32(optPc.ToString());
                }
                uncertLimMatrix = result.GetMatrix("jackvarbw");
                summary = result.GetMatrix("summary");
                IMatrix outlier = result.GetMatrix("outlier");
                // The outlier lists come from range texts stored as metadata on the outlier
                // matrix, not from its cells. Without that matrix, samOutlierList and
                // varOutlierList both stay null.
                if (outlier != null) {
                    varOutlierList = new List<int>[2];
                    string samOutStr = string.Empty;
                    string xOutStr = string.Empty;
                    string yOutStr = string.Empty;
                    object samObj = outlier.GetMetadata("samoutlier");
                    object xObj = outlier.GetMetadata("xoutlier");
                    object yObj = outlier.GetMetadata("youtlier");
                    if (samObj != null) {
                        samOutStr = Convert.ToString(samObj);
                    }
                    if (xObj != null) {
                        xOutStr = Convert.ToString(xObj);
                    }
                    if (yObj != null) {
                        yOutStr = Convert.ToString(yObj);
                    }
                    // Both bounds come from the raw X matrix, so "x" must exist whenever the
                    // outlier matrix does. Its row count caps sample numbers, and its column count
                    // caps both the X and the Y variable numbers.
                    int row = (int)result.GetMatrix("x").GetSize(0);
                    int col = (int)result.GetMatrix("x").GetSize(1);
                    // One parser is reused for all three texts. Text, MaxValue and MinValue are
                    // all set again before each UpdateSelection, so no setting carries over from
                    // the text before. For example, with 20 rows in X, the sample text is parsed
                    // with bounds 1 to 20.
                    RangeParserControl r = new RangeParserControl();
                    if (!string.IsNullOrEmpty(samOutStr)) {
                        r.Text = samOutStr;
                        r.MaxValue = row;
                        r.MinValue = 1;
                        r.UpdateSelection();
                        samOutlierList = r.GetRangeList();
                    }
                    if (!string.IsNullOrEmpty(xOutStr)) {
                        r.Text = xOutStr;
                        r.MaxValue = col;
                        r.MinValue = 1;
                        r.UpdateSelection();
                        varOutlierList[0] = r.GetRangeList();
                    }
                    if (!string.IsNullOrEmpty(yOutStr)) {
                        r.Text = yOutStr;
                        r.MaxValue = col;
                        r.MinValue = 1;
                        r.UpdateSelection();
                        varOutlierList[1] = r.GetRangeList();
                    }
                }
                // Both helpers read this.result, so they must run after it is assigned.
                // markSigList and the plot ID arrays stay null when their source matrices are
                // missing.
                this.CalculateMarkSigVarList();
                this.CalculatePlotIDValues();
                // Two separate linkers are requested, one for sample charts and one for variable
                // charts. app must already have been set by Initialize.
                sampleLinker = app.GetPlotLinker();
                variableLinker = app.GetPlotLinker();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns cumulative totals into step values for the first two columns of the explained X
        /// and Y total matrices. Each array has one entry fewer per column than its matrix has
        /// rows, because row 0 only seeds the running value. The matrix therefore needs at least
        /// one row for the array to be created.
        /// </summary>
        private void CalculatePlotIDValues() {
            IMatrix expXTotal = result.GetMatrix("expxtotal");
            if (expXTotal != null) {
                xPlotID = new int[2, expXTotal.GetSize(0) - 1];
                this.CalculateExplainedValues(expXTotal, xPlotID, 0);
                this.CalculateExplainedValues(expXTotal, xPlotID, 1);
            }
            IMatrix expYTotal = result.GetMatrix("expytotal");
            if (expYTotal != null) {
                yPlotID = new int[2, expYTotal.GetSize(0) - 1];
                this.CalculateExplainedValues(expYTotal, yPlotID, 0);
                this.CalculateExplainedValues(expYTotal, yPlotID, 1);
            }
        }

        /// <summary>
        /// Writes plotID[index, i - 1] as the rounded difference between rows i and i - 1 of column
        /// index. Example: the values 0, 45.25, 70.0 and 82.5 give 45, 25 and 12; the last is 12
        /// because Math.Round's default rounds 12.5 to the even neighbour. A cell after row 0 that
        /// cannot be converted counts as 0.0, so the step into it is negative and the step out of
        /// it equals the next value.
        /// </summary>
        private void CalculateExplainedValues(IMatrix mat, int[,] plotID, int index) {
            long noRows = mat.GetSize(0);
            // Row 0 is read outside the try block, so a first cell that cannot be converted throws
            // out of the method. Later rows fall back to 0.0 instead.
            double prev = Convert.ToDouble(mat.GetElement(0, index));
            double curr = prev;
            for (int i = 1; i < noRows; i++) {
                try {
                    curr = Convert.ToDouble(mat.GetElement(i, index));
                } catch {
                    curr = 0.0;
                }
                plotID[index, i - 1] = (int)Math.Round(curr - prev);
                prev = curr;
            }
        }

        /// <summary>
        /// Adds each row whose smallest value across all columns is at most 0.05; the cutoff is
        /// inclusive. Example: the row 0.20, 0.03, 0.40 has minimum 0.03 and is added, while the
        /// row 0.06, 0.07 is not. The list is rebuilt from empty on every call while the matrix
        /// exists.
        /// </summary>
        private void CalculateMarkSigVarList() {
            IMatrix pvalMatrix = result.GetMatrix("jacksignifB");
            if (pvalMatrix != null) {
                markSigList = new List<int>();
                long row = pvalMatrix.GetSize(0);
                long col = pvalMatrix.GetSize(1);
                for (int i = 0; i < row; i++) {
                    // min keeps 0.0 when column 0 cannot be converted, and 0.0 passes the cutoff,
                    // so that row is marked.
                    double min = 0.0;
                    // val is declared once per row and is not reset between columns. A cell that
                    // cannot be converted therefore repeats the last readable value from columns 1
                    // onward, or 0.0 if there is none, and 0.0 also marks the row.
                    double val = 0.0;
                    try {
                        min = Convert.ToDouble(pvalMatrix.GetElement(i, 0));
                    } catch { }
                    for (int j = 1; j < col; j++) {
                        object dObj = pvalMatrix.GetElement(i, j);
                        try {
                            val = Convert.ToDouble(dObj);
                        } catch {

                        }
                        if (val < min) {
                            min = val;
                        }
                    }
                    // Stores the row index, which is zero-based like the matrix rows, not a
                    // one-based variable number.
                    if (min <= 0.05) {
                        markSigList.Add(i);
                    }
                }
            }
        }

        public IResult GetResult() {
            return this.result;
        }

        public string GetName() {
            return "DOEPLS Viewer";
        }

        public void Refresh() {
        }

        /// <summary>
        /// Uses sub-option 1, the first entry of each submenu. Builders without sub-options ignore
        /// it.
        /// </summary>
        public bool SetActiveView(int option) {
            return SetActiveView(option, 1);
        }

        /// <summary>
        /// Single entry point for menu clicks and host calls. It returns false without building
        /// anything when tabObj does not map to a tab. Otherwise it returns the builder's result
        /// and then selects the tab by index.
        /// </summary>
        public bool SetActiveView(int option, int subOption) {
            bool ret = false;
            // Refreshed on every call so the builders use the tab's current index. Builders that
            // call SetCurrentTab pass tabObj instead.
            this.tabIndex = GetCurrentTabIndex();
            if (this.tabIndex == -1) {
                this.activeOption = -1;
                return false;
            }
            switch (option) {
                case 1:
                    // Overview reuses its kept charts. Skipping it while it is already active
                    // means the same controls are not added to the tab a second time.
                    if (this.activeOption != 1) {
                        ret = Overview();
                    }
                    this.activeOption = 1;
                    break;
                case 2:
                    ret = SummaryTable();
                    // 0 marks views that are rebuilt on every request, and no case compares
                    // against it, so a repeated request always rebuilds.
                    this.activeOption = 0;
                    break;
                case 3:
                    ret = XYRelationOutliers(subOption);
                    this.activeOption = 0;
                    break;
                case 4:
                    ret = VariancesAndRMSEP(subOption);
                    this.activeOption = 0;
                    break;
                case 5:
                    ret = BCoeffs();
                    this.activeOption = 0;
                    break;
                case 6:
                    ret = NormalProbPlot();
                    this.activeOption = 0;
                    break;
                case 7:
                    ret = SampleOutliers();
                    // 7 is recorded, but nothing tests for it, so asking for Sample Outliers again
                    // still calls the builder. That builder then re-adds its kept charts.
                    this.activeOption = 7;
                    break;
                case 8:
                    ret = ScoresAndLoadings(subOption);
                    this.activeOption = 0;
                    break;
                case 9:
                    ret = PredictedVsMeasured(subOption);
                    this.activeOption = 0;
                    break;
                case 10:
                    ret = Scores(subOption);
                    this.activeOption = 0;
                    break;
                case 11:
                    ret = Loadings(subOption);
                    this.activeOption = 0;
                    break;
                case 12:
                    ret = LoadingWeights(subOption);
                    this.activeOption = 0;
                    break;
                case 13:
                    // Important Variables keeps its charts in fields, so it is skipped while
                    // already active, like Overview.
                    if (this.activeOption != 13) {
                        ret = ImportantVariables();
                    }
                    this.activeOption = 13;
                    break;
                case 14:
                    // Regression and Prediction is skipped while active for the same reason as
                    // options 1 and 13.
                    if (this.activeOption != 14) {
                        ret = RegressionPrediction();
                    }
                    this.activeOption = 14;
                    break;
                case 15:
                    ret = Residuals(subOption);
                    this.activeOption = 0;
                    break;
                case 16:
                    ret = Leverage(subOption);
                    this.activeOption = 0;
                    break;
                case 17:
                    ret = HotellingT2(subOption);
                    this.activeOption = 0;
                    break;
                case 18:
                    ret = ResponseSurface();
                    // 18 is recorded, but nothing tests for it, so each request opens the
                    // response-surface dialog again.
                    this.activeOption = 18;
                    break;
                default:
                    // Unknown options clear the active view and return false, but the tab is still
                    // selected below.
                    this.activeOption = -1;
                    ret = false;
                    break;
            }
            // Runs after every case, including when the builder returned false, so the viewer's
            // tab comes to the front either way.
            app.GetWorkspace().SetCurrentTab(tabIndex);
            return ret;
        }

        /// <summary>
        /// Entry i labels option i + 1 of SetActiveView; for example, index 13, "Regression and
        /// Prediction", is option 14. Adding or moving a view means keeping this array and the
        /// switch cases in step.
        /// </summary>
        public string[] GetViewerOptions() {
            String[] options = null;
            options = new String[18];
            options[0] = "Overview";
            options[1] = "PLS-ANOVA Summary table";
            options[2] = "X-Y Relation Outliers";
            options[3] = "Explained Variance";
            options[4] = "B coefficients";
            options[5] = "Normal probability plot";
            options[6] = "Sample Outliers";
            options[7] = "Scores and Loadings";
            options[8] = "Predicted vs. Reference";
            options[9] = "Scores";
            options[10] = "Loadings";
            options[11] = "Loading Weights";
            options[12] = "Important Variables";
            options[13] = "Regression and Prediction";
            options[14] = "Residuals";
            options[15] = "Leverage";
            options[16] = "Hotelling T²";
            options[17] = "Response Surface";
            return options;
        }

        /// <summary>
        /// Returns activeOption, which is 0 after most views, so callers can only tell apart the
        /// views that record their own number.
        /// </summary>
        public int GetActiveView() {
            return activeOption;
        }

        public void SetTabInfo(object tabObject) {
            this.tabObj = tabObject;
        }

        public object GetTabInfo() {
            return tabObj;
        }

        public void GotFocus() {
            AddMenu();
        }

        public void LostFocus() {
            RemoveMenu();
        }

        /// <summary>
        /// Swaps the host's Plot menu contents for this viewer's. It uses the first item found
        /// under the name "mnuPlot", saves its current children in order, removes them and adds the
        /// tree from CreateResultMenu.
        /// </summary>
        public void AddMenu() {
            if (!menuAdded) {
                this.oldPlotItems.Clear();
                ToolStripItem[] topItems = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topItem = (ToolStripMenuItem)topItems[0];
                foreach (ToolStripItem ts in topItem.DropDownItems) {
                    oldPlotItems.Add(ts);
                }
                // The children are copied into oldPlotItems before Clear, so they remain reachable
                // for RemoveMenu after being detached.
                topItem.DropDownItems.Clear();
                CreateResultMenu(topItem);
                // The drop-down is enabled because the host may have left it disabled while the
                // menu held other content.
                topItem.DropDown.Enabled = true;
				this.menuAdded = true;
            }
        }

        /// <summary>
        /// Reverses AddMenu by clearing this viewer's items and re-adding the saved ones in their
        /// original order. It does nothing unless AddMenu ran, so a lost-focus event before any
        /// gained-focus event leaves the menu untouched.
        /// </summary>
        public void RemoveMenu() {
			if (menuAdded) {
                ToolStripItem[] topItems = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topItem = (ToolStripMenuItem)topItems[0]; 
                topItem.DropDownItems.Clear();
                foreach (ToolStripItem ts in oldPlotItems) {
                    topItem.DropDownItems.Add(ts);
                }
                this.menuAdded = false;
            }
        }

        /// <summary>
        /// Puts a "DOE" submenu holding the full viewer menu at the top of a chart's context menu.
        /// Charts without a context menu are left unchanged. Each call builds a new menu tree, so
        /// no two charts share menu items.
        /// </summary>
        private void AddResultContextMenu(ChartBase plot) {
            ContextMenuStrip contStrip = plot.GetContextMenu();
            if (contStrip != null) {
                ToolStripMenuItem resultMenu = new ToolStripMenuItem("DOE");
                CreateResultMenu(resultMenu);
                contStrip.Items.Insert(0, resultMenu);
            }
        }
        public List<int>[] GetMarkedList() {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns -1 before Initialize. Otherwise it returns whatever the workspace reports for
        /// tabObj, and SetActiveView treats -1 as tab not found.
        /// </summary>
        private int GetCurrentTabIndex() {
            if (app != null) {
                return app.GetWorkspace().GetTabIndex(tabObj);
            }
            return -1;
        }

        /// <summary>
        /// Builds the viewer's menu tree under topMenu. Each leaf handler calls SetActiveView with
        /// a fixed option and sub-option; for example, Scores then 3D Scatter calls (10, 3). Menu
        /// position has nothing to do with option numbers, so a view is renumbered by changing its
        /// handler, not by moving its item.
        /// </summary>
        private void CreateResultMenu(ToolStripMenuItem topMenu) {
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Overview", null, Overview_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("PLS-ANOVA Summary table", null, SummaryTable_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Sample Outliers", null, SampleOutliers_OnClick));
            // The Single, Double and Quadruple items map to sub-options 1, 2 and 3 of option 3.
            // The last two are also kept in fields.
            ToolStripMenuItem XYRelationOutliersMenu = new ToolStripMenuItem("X-Y Relation Outliers");
            XYRelationOutliersMenu.DropDownItems.Add(new ToolStripMenuItem("Single", null, xySingle_OnClick));
            xyDouble = new ToolStripMenuItem("Double", null, xyDouble_OnClick);
            XYRelationOutliersMenu.DropDownItems.Add(xyDouble);
            xyQuadruple = new ToolStripMenuItem("Quadruple", null, xyQuadruple_OnClick);
            XYRelationOutliersMenu.DropDownItems.Add(xyQuadruple);
            topMenu.DropDownItems.Add(XYRelationOutliersMenu);
            // Two plots, Four plots and Bi-plot map to sub-options 1, 2 and 3 of option 8.
            ToolStripMenuItem SnLMenu = new ToolStripMenuItem("Scores and Loadings");
            SnLMenu.DropDownItems.Add(new ToolStripMenuItem("Two plots", null, SnLTwoPlot_OnClick));
            SnLMenu.DropDownItems.Add(new ToolStripMenuItem("Four plots", null, SnLFourPlot_OnClick));
            SnLMenu.DropDownItems.Add(new ToolStripMenuItem("Bi-plot", null, SnLBiPlot_OnClick));
            topMenu.DropDownItems.Add(SnLMenu);
            ToolStripMenuItem predictedMenu = new ToolStripMenuItem("Predicted vs. Reference");
            predictedMenu.DropDownItems.Add(new ToolStripMenuItem("Predicted vs. Reference", null, PredictedvsMeasured_OnClick));
            predictedMenu.DropDownItems.Add(new ToolStripMenuItem("Predicted and Reference", null, PredictedandMeasured_OnClick));
            topMenu.DropDownItems.Add(predictedMenu);

            topMenu.DropDownItems.Add(new ToolStripSeparator());

            // The five entries of the Scores, Loadings and Loading Weights menus map to
            // sub-options 1 to 5 in the same order: line, 2D, 3D, two 2D and four 2D.
            ToolStripMenuItem ScoresMenu = new ToolStripMenuItem("Scores");
            ScoresMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, ScoresLine_OnClick));
            ScoresMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, Scores2DScatter_OnClick));
            ScoresMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, Scores3DScatter_OnClick));
            ScoresMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, Scores22DScatter_OnClick));
            ScoresMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, Scores42DScatter_OnClick));
            topMenu.DropDownItems.Add(ScoresMenu);
            ToolStripMenuItem LoadingsMenu = new ToolStripMenuItem("Loadings");
            LoadingsMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, LoadingsLine_OnClick));
            LoadingsMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, Loadings2DScatter_OnClick));
            LoadingsMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, Loadings3DScatter_OnClick));
            LoadingsMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, Loadings22DScatter_OnClick));
            LoadingsMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, Loadings42DScatter_OnClick));
            topMenu.DropDownItems.Add(LoadingsMenu);

            ToolStripMenuItem LWeightsMenu = new ToolStripMenuItem("Loading Weights");
            LWeightsMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, LoadingWeightsLine_OnClick));
            LWeightsMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, LoadingWeights2DScatter_OnClick));
            LWeightsMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, LoadingWeights3DScatter_OnClick));
            LWeightsMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, LoadingWeights22DScatter_OnClick));
            LWeightsMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, LoadingWeights42DScatter_OnClick));
            topMenu.DropDownItems.Add(LWeightsMenu);

            // X- or Y- Variance, X- and Y- Variance and RMSE map to sub-options 1, 2 and 3 of
            // option 4.
            ToolStripMenuItem VarianceMenu = new ToolStripMenuItem("Variances and RMSEP");
            VarianceMenu.DropDownItems.Add(new ToolStripMenuItem("X- or Y- Variance", null, XorYVariance_OnClick));
            VarianceMenu.DropDownItems.Add(new ToolStripMenuItem("X- and Y- Variance", null, XandYVariance_OnClick));
            VarianceMenu.DropDownItems.Add(new ToolStripMenuItem("RMSE", null, RMSE_OnClick));
            topMenu.DropDownItems.Add(VarianceMenu);
            topMenu.DropDownItems.Add(new ToolStripMenuItem("B coefficients", null, BCoeffs_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Normal probability plot", null, NormalProb_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Important Variables", null, ImportantVariables_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Regression and Prediction", null, RegressionPrediction_OnClick));
            ToolStripMenuItem residualsMenu = new ToolStripMenuItem("Residuals");
            // This first entry maps to sub-option 11 of Residuals, the four-panel influence view.
            // The General entries use 1 to 8, and Outliers and Patterns use 9 and 10.
            residualsMenu.DropDownItems.Add(new ToolStripMenuItem("Residuals and Influence (with Q-Residuals)", null, ResidualsAndInfluence_OnClick));
            ToolStripMenuItem generalMenu = new ToolStripMenuItem("General");
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("Y- residuals vs. Predicted Y", null, YResVsPredY_OnClick));
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("Normal Probability Y-residuals", null, NormProbYRes_OnClick));
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("Y-residuals vs. Score", null, YResVsScore_OnClick));
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("Influence Plot", null, InfluencePlot_OnClick));
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("Variance per Sample", null, VariancePerSample_OnClick));
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("Variable Residuals", null, VariableResiduals_OnClick));
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("SampleResiduals", null, SampleResiduals_OnClick));
            generalMenu.DropDownItems.Add(new ToolStripMenuItem("Sample and Variable Residuals", null, SamVarResiduals_OnClick));
            residualsMenu.DropDownItems.Add(generalMenu);
            residualsMenu.DropDownItems.Add(new ToolStripMenuItem("Outliers", null, Outliers_OnClick));
            residualsMenu.DropDownItems.Add(new ToolStripMenuItem("Patterns", null, Patterns_OnClick));
            topMenu.DropDownItems.Add(residualsMenu);
            // The Line and Matrix entries map to sub-options 1 and 2 of option 16 for leverage and
            // of option 17 for Hotelling T².
            ToolStripMenuItem leverageHotMenu = new ToolStripMenuItem("Leverage/Hotelling T²");
            ToolStripMenuItem leverageMenu = new ToolStripMenuItem("Leverage");
            ToolStripMenuItem hotelMenu = new ToolStripMenuItem("Hotelling T²");
            leverageMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, LevLine_OnClick));
            leverageMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, LevMatrix_OnClick));
            hotelMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, HotT2Line_OnClick));
            hotelMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, HotT2Matrix_OnClick));
            leverageHotMenu.DropDownItems.Add(leverageMenu);
            leverageHotMenu.DropDownItems.Add(hotelMenu);
            topMenu.DropDownItems.Add(leverageHotMenu);
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Response Surface", null, ResponseSurface_OnClick));
        }

        /// <summary>
        /// Each handler below forwards one menu choice. Its numbers must match both a case in
        /// SetActiveView and a branch inside the chosen builder, or the click builds nothing.
        /// </summary>
        private void ResponseSurface_OnClick(object sender, EventArgs e) {
            this.SetActiveView(18, 1);
        }

        private void HotT2Line_OnClick(object sender, EventArgs e) {
            this.SetActiveView(17, 1);
        }

        private void HotT2Matrix_OnClick(object sender, EventArgs e) {
            this.SetActiveView(17, 2);
        }

        private void LevLine_OnClick(object sender, EventArgs e) {
            this.SetActiveView(16, 1);
        }

        private void LevMatrix_OnClick(object sender, EventArgs e) {
            this.SetActiveView(16, 2);
        }

        /// <summary>
        /// Sub-option 11 selects the four-panel influence view with Q-residual limits in Residuals.
        /// </summary>
        private void ResidualsAndInfluence_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 11);
        }

        private void YResVsPredY_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 1);
        }

        private void NormProbYRes_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 2);
        }

        private void YResVsScore_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 3);
        }

        private void InfluencePlot_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 4);
        }
        private void VariancePerSample_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 5);
        }
        private void VariableResiduals_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 6);
        }
        private void SampleResiduals_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 7);
        }
        private void SamVarResiduals_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 8);
        }
        private void Outliers_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 9);
        }
        private void Patterns_OnClick(object sender, EventArgs e) {
            this.SetActiveView(15, 10);
        }

        /// <summary>
        /// Options 13 and 14 have no submenu, so the single-argument overload passes sub-option 1,
        /// which those builders do not read.
        /// </summary>
        private void RegressionPrediction_OnClick(object sender, EventArgs e) {
            this.SetActiveView(14);
        }

        private void ImportantVariables_OnClick(object sender, EventArgs e) {
            this.SetActiveView(13);
        }

        private void LoadingWeightsLine_OnClick(object sender, EventArgs e) {
            this.SetActiveView(12, 1);
        }

        private void LoadingWeights2DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(12, 2);
        }

        private void LoadingWeights3DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(12, 3);
        }

        private void LoadingWeights22DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(12, 4);
        }

        private void LoadingWeights42DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(12, 5);
        }

        private void LoadingsLine_OnClick(object sender, EventArgs e) {
            this.SetActiveView(11, 1);
        }

        private void Loadings2DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(11, 2);
        }

        private void Loadings3DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(11, 3);
        }

        private void Loadings22DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(11, 4);
        }

        private void Loadings42DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(11, 5);
        }

        private void ScoresLine_OnClick(object sender, EventArgs e) {
            this.SetActiveView(10, 1);
        }

        private void Scores2DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(10, 2);
        }

        private void Scores3DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(10, 3);
        }

        private void Scores22DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(10, 4);
        }

        private void Scores42DScatter_OnClick(object sender, EventArgs e) {
            this.SetActiveView(10, 5);
        }

        private void PredictedvsMeasured_OnClick(object sender, EventArgs e) {
            this.SetActiveView(9, 1);
        }

        private void PredictedandMeasured_OnClick(object sender, EventArgs e) {
            this.SetActiveView(9, 2);
        }

        private void SnLTwoPlot_OnClick(object sender, EventArgs e) {
            this.SetActiveView(8, 1);
        }

        private void SnLFourPlot_OnClick(object sender, EventArgs e) {
            this.SetActiveView(8, 2);
        }

        private void SnLBiPlot_OnClick(object sender, EventArgs e) {
            this.SetActiveView(8, 3);
        }

        /// <summary>
        /// Sample Outliers has no sub-options; its builder fills all four panels at once.
        /// </summary>
        private void SampleOutliers_OnClick(object sender, EventArgs e) {
            this.SetActiveView(7);
        }

        private void NormalProb_OnClick(object sender, EventArgs e) {
            this.SetActiveView(6);
        }

        private void BCoeffs_OnClick(object sender, EventArgs e) {
            this.SetActiveView(5);
        }

        private void XorYVariance_OnClick(object sender, EventArgs e) {
            this.SetActiveView(4, 1);
        }

        private void XandYVariance_OnClick(object sender, EventArgs e) {
            this.SetActiveView(4, 2);
        }

        private void RMSE_OnClick(object sender, EventArgs e) {
            this.SetActiveView(4, 3);
        }

        private void xySingle_OnClick(object sender, EventArgs e) {
            this.SetActiveView(3, 1);
        }

        private void xyDouble_OnClick(object sender, EventArgs e) {
            this.SetActiveView(3, 2);
        }

        private void xyQuadruple_OnClick(object sender, EventArgs e) {
            this.SetActiveView(3, 3);
        }

        private void SummaryTable_OnClick(object sender, EventArgs e) {
            this.SetActiveView(2);
        }

        private void Overview_OnClick(object sender, EventArgs e) {
            this.SetActiveView(1);
        }

        /// <summary>
        /// Reads one header per summary row through GetHeader(0, 1, i) and returns the headers in
        /// row order, converted with Convert.ToString. summary is used without a null check, so
        /// callers need SetResult to have found a summary matrix.
        /// </summary>
        private List<string> GetVariableNames() {
            List<string> ret = new List<string>();
            int size = Convert.ToInt32(this.summary.GetSize(0));
            for (int i = 0; i < size; i++) {
                string name = Convert.ToString(this.summary.GetHeader(0, 1, i));
                ret.Add(name);
            }
            return ret;
        }

        /// <summary>
        /// Shows four panels in a 2 by 2 layout. Each panel is created only on the first call and
        /// kept in its field, so later calls add the same controls again. A panel whose matrices
        /// are missing is left out, and its slot stays empty.
        /// </summary>
        private bool Overview() {
            IWorkspace workspace = app.GetWorkspace();
            workspace.SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);

            if (plot11 == null) {
                IMatrix ciMatrix = result.GetMatrix("jackvarbw");
                IMatrix betaWMatrix = result.GetMatrix("betaweighted");
                // The names are read even when betaWMatrix is null, so this call needs the summary
                // matrix whether or not the bar chart gets built.
                List<string> names = this.GetVariableNames();
                if (betaWMatrix != null) {
                    plot11 = new CustomBarPlot();
                    plot11.Initialize(app);
                    plot11.SetMatrixDOEBWCoeffs(betaWMatrix, ciMatrix, optimalPC, names);
                    plot11.SetSelectionModes(false, false, false);
                    this.AddResultContextMenu(plot11);
                }
            }
            if (plot12 == null) {
                // The loadings and correlation matrices are wrapped in MatrixTransWrapper, as in
                // the other loadings views. The jackknife loadings are passed unwrapped.
                IMatrix xloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                IMatrix yloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("yloadings"));
                IMatrix xcorrelationMatrix = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                IMatrix ycorrelatoinMatrix = new MatrixTransWrapper(result.GetMatrix("ycorrelation"));
                IMatrix jackX = result.GetMatrix("jackrotloadings");
                IMatrix jackY = result.GetMatrix("jackrotyloadings");
                if (xloadingsMatrix != null && yloadingsMatrix != null) {
                    plot12 = new CustomScatterPlot();
                    plot12.Initialize(app);
                    plot12.SetPlotID(xPlotID, yPlotID);
                    plot12.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelatoinMatrix, jackX, jackY, markSigList);
                    plot12.SetPlotTitle("X- and Y-Loadings");
                    // Enables column range creation, so a selection on this chart can become a
                    // column range on the raw X or Y matrix through CreateColSet.
                    this.AllowCreateColumnRange(plot12);
                    plot12.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot12.SetSelectionModes(false, false, false);
                    this.AddResultContextMenu(plot12);
                }
            }
            if (plot13 == null) {
                IMatrix pvalMatrix = result.GetMatrix("jacksignifB");
                if (pvalMatrix != null) {
                    plot13 = new CustomBarPlot();
                    plot13.Initialize(app);
                    plot13.SetMatrixPDoeBCoeffs(pvalMatrix);
                    plot13.SetPlotTitle("PLS ANOVA p-values");
                    plot13.SetXAxisText("X-Variables");
                    plot13.SetSelectionModes(false, false, false);
                    this.AddResultContextMenu(plot13);
                }
            }
            if (plot14 == null) {
                IMatrix yHatVal = result.GetMatrix("ypredval");
                IMatrix yHatCal = result.GetMatrix("ypredcal");
                IMatrix yExtraVal = result.GetMatrix("extraval");
                IMatrix yExtraCal = result.GetMatrix("extravalcal");
                IMatrix yMeas = result.GetMatrix("y");
                IMatrix measVar = result.GetMatrix("expycalvar");
                IMatrix predVar = result.GetMatrix("expyvalvar");
                if (yHatCal != null && yHatVal != null && yMeas != null) {
                    plot14 = new CustomScatterPlot();
                    plot14.Initialize(app);
                    plot14.SetXAxisText("Reference Y");
                    plot14.SetYAxisText("Predicted Y");
                    // The arguments are the reference Y, the calibration prediction, the
                    // validation prediction, the two extra matrices and then the two
                    // explained-variance matrices. PredictedVsMeasured and RegressionPrediction
                    // use the same order.
                    plot14.SetMatrixPredictedvsMeasured(yMeas, yHatCal, yHatVal, yExtraVal, yExtraCal, measVar, predVar);
                    plot14.SetOptimalPC(optimalPC);
                    plot14.MoveToOptimalPC();
                    plot14.SetPlotTitle("Predicted vs. Reference");
                    plot14.EnableRegressionLine();
                    plot14.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot14.EnableSampleGrouping();
                    plot14.SetSelectionModes(false, false, false);
                    this.AddResultContextMenu(plot14);
                }
            }

            // Slots 0 to 3 take the panels in field order. The layout set at the top must offer
            // four slots.
            if (plot11 != null) {
                workspace.AddControl(tabIndex, 0, plot11);
            }
            if (plot12 != null) {
                workspace.AddControl(tabIndex, 1, plot12);
            }
            if (plot13 != null) {
                workspace.AddControl(tabIndex, 2, plot13);
            }
            if (plot14 != null) {
                workspace.AddControl(tabIndex, 3, plot14);
            }
            return true;
        }

        /**
         * Function to create new row range to the matrix taken in the Viewer.
         */
        private void AllowCreateRowRange(ChartBase plot) {
            if (plot != null) {
                plot.EnableCreateRange();
                plot.CreateRangeEvent += new CreateRangeHandler(CreateRowSet);
            }
        }

        /**
         * Function to create new column range to the matrix taken in the Viewer.
         */
        private void AllowCreateColumnRange(ChartBase plot) {
            if (plot != null) {
                plot.EnableCreateRange();
                plot.CreateRangeEvent += new CreateRangeHandler(CreateColSet);
            }
        }

        /// <summary>
        /// Copies the chart's selected range into a new row range named "Row range" on the raw X
        /// matrix and registers it with the application. onYMatrix is not read, so row ranges
        /// always go to X. A null set or a missing X matrix does nothing.
        /// </summary>
        private void CreateRowSet(MatrixRangeAbstract set, bool onYMatrix) {
            if (set != null) {
                IMatrix raw = this.result.GetMatrix("x");
                if (raw != null) {
                    MatrixRowRange rowSet = new MatrixRowRange();
                    rowSet.Name = "Row range";
                    rowSet.Range = set.Range;
                    // The range is attached to the matrix before the application is told about it.
                    raw.AddRange(rowSet);
                    app.AddMatrixRange(rowSet);
                }
            }
        }

        /// <summary>
        /// Same as CreateRowSet but for columns. Here onYMatrix chooses the raw Y matrix instead of
        /// X, so a selection on Y loadings becomes a column range on Y.
        /// </summary>
        private void CreateColSet(MatrixRangeAbstract set, bool onYMatrix) {
            if (set != null) {
                IMatrix raw = null;
                if (onYMatrix) {
                    raw = this.result.GetMatrix("y");
                } else {
                    raw = this.result.GetMatrix("x");
                }
                if (raw != null) {
                    MatrixColumnRange colSet = new MatrixColumnRange();
                    colSet.Name = "Column range";
                    colSet.Range = set.Range;
                    raw.AddRange(colSet);
                    app.AddMatrixRange(colSet);
                }
            }
        }

        /// <summary>
        /// Builds a new normal-probability chart of the Y residuals and studentized residuals
        /// whenever both matrices exist, and shows it in place of the tab's active control. When
        /// they are missing, it shows the chart from an earlier call if there is one. It returns
        /// true in every case.
        /// </summary>
        private bool NormalProbPlot() {
            IMatrix yResiduals = result.GetMatrix("yresiduals");
            IMatrix studT = result.GetMatrix("studtresiduals");
            if (yResiduals != null && studT != null) {
                plotNP = new CustomCNDPlot();
                plotNP.Initialize(app);
                plotNP.SetMatrixPatterns(yResiduals, studT);
                plotNP.SetOptimalPC(optimalPC);
                plotNP.DisableCreateRange();
                plotNP.DisableRegressionLine();
                plotNP.SetHelpLocation("Partial Least Squares", "plots.htm");
                plotNP.EnableSampleGrouping();
                this.AddResultContextMenu(plotNP);
            }
            if (plotNP != null) {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().ReplaceActiveControl(plotNP);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Sub-option 1 shows one Y-variance chart, 2 shows X- and Y-variance charts side by side,
        /// and 3 shows the RMSE chart from the calibration and validation matrices. All twelve
        /// variance matrices are loaded and wrapped before the branch, whichever sub-option runs.
        /// The method returns true every time, including for sub-options outside 1 to 3, which
        /// change nothing.
        /// </summary>
        private bool VariancesAndRMSEP(int subOption) {
            IMatrix xTotal = result.GetMatrix("expxtotal");
            IMatrix xCal = result.GetMatrix("expxcalvar");
            IMatrix xVal = result.GetMatrix("expxvalvar");
            IMatrix rxTot = result.GetMatrix("resxtot");
            IMatrix rxCal = result.GetMatrix("resxcalvar");
            IMatrix rxVal = result.GetMatrix("resxvalvar");
            IMatrix yTotal = result.GetMatrix("expytotal");
            IMatrix yCal = result.GetMatrix("expycalvar");
            IMatrix yVal = result.GetMatrix("expyvalvar");
            IMatrix ryTot = result.GetMatrix("resytot");
            IMatrix ryVal = result.GetMatrix("resyvalvar");
            IMatrix ryCal = result.GetMatrix("resycalvar");
            MatrixTransWrapper xTotTrans = new MatrixTransWrapper(xTotal);
            MatrixTransWrapper xCalTrans = new MatrixTransWrapper(xCal);
            MatrixTransWrapper xValTrans = new MatrixTransWrapper(xVal);
            MatrixTransWrapper rxTotTrans = new MatrixTransWrapper(rxTot);
            MatrixTransWrapper rxCalTrans = new MatrixTransWrapper(rxCal);
            MatrixTransWrapper rxValTrans = new MatrixTransWrapper(rxVal);
            MatrixTransWrapper yTotTrans = new MatrixTransWrapper(yTotal);

            // The list is passed by position, so keep this order. The X entries run residual
            // total, calibration, validation, then explained total, calibration, validation. Next
            // come the Y explained total, calibration and validation, and last the Y residuals in
            // total, validation, calibration order.
            List<IMatrix> varList = new List<IMatrix>();
            varList.Add(rxTotTrans);
            varList.Add(rxCalTrans);
            varList.Add(rxValTrans);
            varList.Add(xTotTrans);
            varList.Add(xCalTrans);
            varList.Add(xValTrans);
            varList.Add(yTotTrans);
            varList.Add(yCal);
            varList.Add(yVal);
            varList.Add(ryTot);
            varList.Add(ryVal);
            varList.Add(ryCal);

            // All twelve matrices must exist. Otherwise nothing is shown, and the tab keeps its
            // current control.
            if (subOption == 1) {
                if (xTotal != null && xCal != null && xVal != null && rxTot != null && rxCal != null && rxVal != null
                    && yTotal != null && yCal != null && yVal != null && ryTot != null && ryVal != null && ryCal != null) {
                    plot21 = new CustomLinePlot();
                    plot21.Initialize(app);
                    plot21.SetXAxisText("Factors");
                    plot21.SetYAxisText("Y-variance");
                    plot21.SetMatrixPLSResVarRMSEP(varList, subOption);
                    plot21.SetOptimalPC(optimalPC);
                    plot21.DisableCreateRange();
                    plot21.SetSelectionModes(false, false, false);
                    plot21.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot21);
                    if (plot21 != null) {
                        app.GetWorkspace().SetCurrentTab(tabObj);
                        app.GetWorkspace().ReplaceActiveControl(plot21);
                        return true;
                    }
                }
            } else if (subOption == 2) {
                // Sub-option 2 sets a two-panel vertical layout and builds both charts without
                // checking the matrices. The mode argument is 2 for the chart labelled X-variance
                // and 3 for the one labelled Y-variance, both read from the same list.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                plot21 = new CustomLinePlot();
                plot21.Initialize(app);
                plot21.SetXAxisText("Factors");
                plot21.SetYAxisText("X-variance");
                plot21.SetMatrixPLSResVarRMSEP(varList, 2);
                plot21.SetOptimalPC(optimalPC);
                plot21.DisableCreateRange();
                plot21.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot21);

                plot22 = new CustomLinePlot();
                plot22.Initialize(app);
                plot22.SetXAxisText("Factors");
                plot22.SetYAxisText("Y-variance");
                plot22.SetMatrixPLSResVarRMSEP(varList, 3);
                plot22.SetSelectionModes(false, false, false);
                plot22.SetOptimalPC(optimalPC);
                plot22.DisableCreateRange();
                plot22.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot22);
                if (plot21 != null && plot22 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot21);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot22);
                    return true;
                }
            } else if (subOption == 3) {
                // The RMSE matrices are wrapped before use. If either is missing, plot23 keeps any
                // chart from an earlier call, and that chart is shown again below.
                IMatrix rmsecMatrix = result.GetMatrix("rmsecal");
                IMatrix rmsevMatrix = result.GetMatrix("rmseval");
                if (rmsecMatrix != null && rmsevMatrix != null) {
                    plot23 = new CustomLinePlot();
                    plot23.Initialize(app);
                    MatrixTransWrapper rmsecTrans = new MatrixTransWrapper(rmsecMatrix);
                    MatrixTransWrapper rmsevTrans = new MatrixTransWrapper(rmsevMatrix);
                    plot23.SetMatrixPLSRMSEP(rmsecTrans, rmsevTrans);
                    plot23.SetOptimalPC(optimalPC);
                    plot23.SetPlotTitle("Root Mean Square Error");
                    plot23.SetSelectionModes(false, false, false);
                    plot23.SetXAxisText("Factors");
                    plot23.SetYAxisText("RMSE");
                    plot23.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot23);
                }
                if (plot23 != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot23);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Four-panel sample diagnostics: scores with the Hotelling limit, influence, and X and Y
        /// sample-variance lines. Each panel is created once and kept in plot31 to plot34. All
        /// eight sample matrices are dereferenced while matrixList is built, so they must all exist
        /// before any null check below is reached.
        /// </summary>
        private bool SampleOutliers() {
            IWorkspace workspace = app.GetWorkspace();
            workspace.SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);

            IMatrix zScoreMatrix = result.GetMatrix("jackrotscores");
            IMatrix hotTVerMatrix = result.GetMatrix("hotellingt2lim");
            IMatrix sampleLeverageMatrix = result.GetMatrix("sampleleverage");
            IMatrix resxcalsamp = result.GetMatrix("resxcalsamp");
            IMatrix expxcalsamp = result.GetMatrix("expxcalsamp");
            IMatrix trunResXcalsamp = resxcalsamp;
            IMatrix resxvalsamp = result.GetMatrix("resxvalsamp");
            IMatrix expxvalsamp = result.GetMatrix("expxvalsamp");
            IMatrix expycalerr = result.GetMatrix("expycalsamp");
            IMatrix resycalerr = result.GetMatrix("resycalsamp");
            IMatrix resyvalerr = result.GetMatrix("resyvalsamp");
            IMatrix expyvalerr = result.GetMatrix("expyvalsamp");

            List<IMatrix> matrixList = new List<IMatrix>();
            // Each wrapper gets a range text from 2 to its matrix's column count, for example
            // "2-6" for six columns, plus the true flag. The list order is X residual calibration
            // and validation, X explained calibration and validation, then the same four for Y.
            matrixList.Add(new MatrixTransWrapper(trunResXcalsamp, null, "2-" + trunResXcalsamp.GetSize(1), true));
            matrixList.Add(new MatrixTransWrapper(resxvalsamp, null, "2-" + resxvalsamp.GetSize(1), true));
            matrixList.Add(new MatrixTransWrapper(expxcalsamp, null, "2-" + expxcalsamp.GetSize(1), true));
            matrixList.Add(new MatrixTransWrapper(expxvalsamp, null, "2-" + expxvalsamp.GetSize(1), true));
            matrixList.Add(new MatrixTransWrapper(resycalerr, null, "2-" + resycalerr.GetSize(1), true));
            matrixList.Add(new MatrixTransWrapper(resyvalerr, null, "2-" + resyvalerr.GetSize(1), true));
            matrixList.Add(new MatrixTransWrapper(expycalerr, null, "2-" + expycalerr.GetSize(1), true));
            matrixList.Add(new MatrixTransWrapper(expyvalerr, null, "2-" + expyvalerr.GetSize(1), true));

            // The scores chart uses the scores field and the Hotelling limit. Row range creation
            // is enabled, so its selections become row ranges on the raw X matrix.
            if (plot31 == null && scores != null && hotTVerMatrix != null) {
                plot31 = new CustomScatterPlot();
                plot31.Initialize(app);
                plot31.SetPlotID(xPlotID, yPlotID);
                plot31.SetMatrixPCAScores(scores, hotTVerMatrix, zScoreMatrix);
                plot31.SetPlotTitle("Scores");
                plot31.SetSelectionModes(false, false, false);
                this.AllowCreateRowRange(plot31);
                plot31.SetHelpLocation("Partial Least Squares", "plots.htm");
                plot31.EnableSampleGrouping();
                this.AddResultContextMenu(plot31);
            }
            // matrixList was built from the unwrapped matrices above, so re-wrapping the locals in
            // this block only changes what the influence charts and the later null checks see.
            // expxcalsamp and expycalerr are wrapped twice, and the range text comes from the
            // first wrapper's column count.
            if (plot32 == null && trunResXcalsamp != null && trunResXcalsamp != null && expxcalsamp != null) {
                expxcalsamp = new MatrixTransWrapper(expxcalsamp);
                expycalerr = new MatrixTransWrapper(expycalerr);
                plot32 = new Custom3DScatterPlot();
                // infPlot is not placed in the workspace itself; SetInfluencePlot hands it to the
                // 3D chart.
                CustomScatterPlot infPlot = new CustomScatterPlot();
                infPlot.Initialize(app);
                trunResXcalsamp = new MatrixTransWrapper(trunResXcalsamp, null, "2-" + trunResXcalsamp.GetSize(1));
                expxcalsamp = new MatrixTransWrapper(expxcalsamp, null, "2-" + expxcalsamp.GetSize(1));
                infPlot.SetMatrixXYInfluence(sampleLeverageMatrix, trunResXcalsamp, expxcalsamp);
                infPlot.SetPlotTitle("Influence");
                infPlot.SetOptimalPC(optimalPC);
                infPlot.SetHelpLocation("Partial Least Squares", "plots.htm");
                infPlot.EnableSampleGrouping();
                this.AddResultContextMenu(infPlot);
                plot32.Initialize(app);
                resycalerr = new MatrixTransWrapper(resycalerr, null, "2-" + resycalerr.GetSize(1));
                expycalerr = new MatrixTransWrapper(expycalerr, null, "2-" + expycalerr.GetSize(1));
                plot32.SetInfluencePlot(infPlot, sampleLeverageMatrix, trunResXcalsamp, resycalerr, expxcalsamp, expycalerr);
                plot32.SetSelectionModes(false, false, false);
                plot32.SetPlotTitle("Influence");
                plot32.DisableCreateRange();
                plot32.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot32);
            }
            if (plot33 == null && trunResXcalsamp != null && resxvalsamp != null && expxcalsamp != null && expxvalsamp != null) {
                plot33 = new CustomLinePlot();
                plot33.Initialize(app);
                // Mode 1 and mode 2 take the X- and Y-variance charts from the same eight-matrix
                // list, matching their X-Variance and Y-Variance axis texts.
                plot33.SetMatrixPLSResExpSamp(matrixList, 1);
                plot33.SetOptimalPC(optimalPC);
                plot33.SetSelectionModes(false, false, false);
                plot33.DisableCreateRange();
                plot33.SetXAxisText("Samples");
                plot33.SetYAxisText("X-Variance");
                plot33.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot33);
            }
            if (plot34 == null && resycalerr != null && resyvalerr != null && expycalerr != null && expyvalerr != null) {
                plot34 = new CustomLinePlot();
                plot34.Initialize(app);
                plot34.SetMatrixPLSResExpSamp(matrixList, 2);
                plot34.SetOptimalPC(optimalPC);
                plot34.SetSelectionModes(false, false, false);
                plot34.DisableCreateRange();
                plot34.SetXAxisText("Samples");
                plot34.SetYAxisText("Y-Variance");
                plot34.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot34);
            }
            // The slots receive whichever panels exist, so a missing matrix leaves its quarter of
            // the grid empty.
            if (plot31 != null) {
                workspace.AddControl(tabIndex, 0, plot31);
            }
            if (plot32 != null) {
                workspace.AddControl(tabIndex, 1, plot32);
            }
            if (plot33 != null) {
                workspace.AddControl(tabIndex, 2, plot33);
            }
            if (plot34 != null) {
                workspace.AddControl(tabIndex, 3, plot34);
            }
            return true;
        }

        /// <summary>
        /// Sub-option 1 shows scores and X/Y loadings side by side. Sub-option 2 shows two scores
        /// charts and two loadings charts in a 2 by 2 grid, and sub-option 3 replaces the active
        /// control with a bi-plot of the scores and X loadings. The charts are local variables,
        /// rebuilt on every call, and the method returns true for any sub-option.
        /// </summary>
        private bool ScoresAndLoadings(int subOption) {

            CustomScatterPlot plot1 = null;
            CustomScatterPlot plot2 = null;
            CustomScatterPlot plot3 = null;
            CustomScatterPlot plot4 = null;
            // The layout is set before any chart is built, so missing matrices leave empty panels
            // rather than the previous view.
            if (subOption == 1) {
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                IMatrix t2Matrix = result.GetMatrix("hotellingt2lim");
                IMatrix tScoresMatrix = result.GetMatrix("jackrotscores");
                if (scores != null && t2Matrix != null) {
                    plot1 = new CustomScatterPlot();
                    plot1.Initialize(app);
                    plot1.SetPlotID(xPlotID, yPlotID);
                    plot1.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot1.SetPlotTitle("Scores");
                    plot1.SetSelectionModes(false, false, false);
                    this.AllowCreateRowRange(plot1);
                    plot1.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot1.EnableSampleGrouping();
                    this.AddResultContextMenu(plot1);
                }
                // Loadings and correlations are wrapped the same way as in Overview and Loadings;
                // the jackknife loadings stay unwrapped.
                IMatrix xloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                IMatrix yloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("yloadings"));
                IMatrix xcorrelationMatrix = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                IMatrix ycorrelatoinMatrix = new MatrixTransWrapper(result.GetMatrix("ycorrelation"));
                IMatrix jackX = result.GetMatrix("jackrotloadings");
                IMatrix jackY = result.GetMatrix("jackrotyloadings");
                if (xloadingsMatrix != null && yloadingsMatrix != null) {
                    plot3 = new CustomScatterPlot();
                    plot3.Initialize(app);
                    plot3.SetPlotID(xPlotID, yPlotID);
                    plot3.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelatoinMatrix, jackX, jackY, markSigList);
                    plot3.SetPlotTitle("X- and Y-loadings");
                    plot3.SetSelectionModes(false, false, false);
                    this.AllowCreateColumnRange(plot3);
                    plot3.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot3);
                }
                if (plot1 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot1);
                }
                if (plot3 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 1, plot3);
                }
            } else if (subOption == 2) {
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);
                IMatrix xloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                IMatrix yloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("yloadings"));
                IMatrix t2Matrix = result.GetMatrix("hotellingt2lim");
                IMatrix xcorrelationMatrix = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                IMatrix ycorrelationMatrix = new MatrixTransWrapper(result.GetMatrix("ycorrelation"));
                IMatrix scoresZMatrix = result.GetMatrix("jackrotscores");
                IMatrix loadingsZMatrix = result.GetMatrix("jackrotloadings");
                IMatrix yloadingsZMatrix = result.GetMatrix("jackrotyloadings");
                if (scores != null && t2Matrix != null) {
                    plot1 = new CustomScatterPlot();
                    plot1.Initialize(app);
                    plot1.SetPlotID(xPlotID, yPlotID);
                    plot1.SetMatrixPCAScores(scores, t2Matrix, scoresZMatrix);
                    plot1.SetPlotTitle("Scores");
                    plot1.SetSelectionModes(false, false, false);
                    this.AllowCreateRowRange(plot1);
                    plot1.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot1.EnableSampleGrouping();
                    this.AddResultContextMenu(plot1);
                }
                if (scores != null) {

                    plot2 = new CustomScatterPlot();
                    plot2.Initialize(app);
                    plot2.SetPlotID(xPlotID, yPlotID);
                    plot2.SetMatrixPCAScores(scores, t2Matrix, scoresZMatrix);
                    plot2.SetPlotTitle("Scores");
                    plot2.SetSelectionModes(false, false, false);
                    // The second chart of each pair starts at axis indices 2 and 3, while the
                    // first keeps the chart's default axes.
                    plot2.SetXAxisIndex(2);
                    plot2.SetYAxisIndex(3);
                    this.AllowCreateRowRange(plot2);
                    plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot2.EnableSampleGrouping();
                    this.AddResultContextMenu(plot2);
                }
                if (xloadingsMatrix != null && yloadingsMatrix != null) {
                    plot3 = new CustomScatterPlot();
                    plot3.Initialize(app);
                    plot3.SetPlotID(xPlotID, yPlotID);
                    plot3.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot3.SetPlotTitle("X- and Y-loadings");
                    plot3.SetSelectionModes(false, false, false);
                    this.AllowCreateColumnRange(plot3);
                    plot3.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot3);
                }
                if (xloadingsMatrix != null && yloadingsMatrix != null) {
                    plot4 = new CustomScatterPlot();
                    plot4.Initialize(app);
                    plot4.SetPlotID(xPlotID, yPlotID);
                    plot4.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot4.SetXAxisIndex(2);
                    plot4.SetYAxisIndex(3);
                    plot4.SetSelectionModes(false, false, false);
                    this.AllowCreateColumnRange(plot4);
                    plot4.SetPlotTitle("X- and Y-loadings");
                    plot4.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot4);
                }
                // One new linker ties the two scores charts together and another ties the two
                // loadings charts. The shared sampleLinker is not used here.
                IPlotLinker pl = app.GetPlotLinker();
                pl.AddControl(plot1);
                pl.AddControl(plot2);
                IPlotLinker pl2 = app.GetPlotLinker();
                pl2.AddControl(plot3);
                pl2.AddControl(plot4);

                if (plot1 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot1);
                }
                if (plot2 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 1, plot2);
                }
                if (plot3 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 2, plot3);
                }
                if (plot4 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 3, plot4);
                }
            } else if (subOption == 3) {
                // The bi-plot replaces the active control without a SetCurrentTab call, unlike
                // several other single-chart views.
                CustomScatterPlot plotBi = null;
                IMatrix xloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("xloadings"));

                if (scores != null && xloadingsMatrix != null) {
                    plotBi = new CustomScatterPlot();
                    plotBi.Initialize(app);
                    plotBi.SetMatrixBiPlot(scores, xloadingsMatrix, true);
                    plotBi.SetSelectionModes(false, false, false);
                    plotBi.SetOptimalPC(optimalPC);
                    plotBi.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plotBi);
                }
                if (plotBi != null) {
                    app.GetWorkspace().ReplaceActiveControl(plotBi);
                }

            }

            return true;
        }

        /// <summary>
        /// Sub-option 1 shows predicted against reference Y as a scatter with a regression line.
        /// Sub-option 2 shows the calibration prediction, validation prediction and reference as
        /// lines over samples. A new chart is built on every call, and the method returns true
        /// whether or not anything was shown.
        /// </summary>
        private bool PredictedVsMeasured(int subOption) {
            CustomScatterPlot plot = null;
            CustomLinePlot line = null;
            if (subOption == 1) {

                IMatrix yHatVal = result.GetMatrix("ypredval");
                IMatrix yHatCal = result.GetMatrix("ypredcal");
                IMatrix yreal = result.GetMatrix("y");
                IMatrix yExtraVal = result.GetMatrix("extraval");
                IMatrix yExtraCal = result.GetMatrix("extravalcal");
                IMatrix yModelVar = result.GetMatrix("expycalvar");
                IMatrix yPredVar = result.GetMatrix("expyvalvar");
                if (yHatVal != null && yHatCal != null && yreal != null) {
                    plot = new CustomScatterPlot();
                    plot.Initialize(app);

                    plot.SetMatrixPredictedvsMeasured(yreal, yHatCal, yHatVal, yExtraVal, yExtraCal, yModelVar, yPredVar);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetPlotTitle("Predicted vs. Reference");
                    plot.SetXAxisText("Reference Y");
                    plot.SetYAxisText("Predicted Y");
                    plot.SetSelectionModes(false, false, false);
                    plot.MoveToOptimalPC();
                    plot.EnableRegressionLine();
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot.EnableSampleGrouping();
                    this.AddResultContextMenu(plot);
                }
                if (plot != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }
            } else if (subOption == 2) {
                // The line view needs only the three prediction and reference matrices; the extra
                // and variance matrices are not read here.
                IMatrix yHatVal = result.GetMatrix("ypredval");
                IMatrix yHatCal = result.GetMatrix("ypredcal");
                IMatrix yreal = result.GetMatrix("y");
                line = null;
                if (yHatVal != null && yHatCal != null && yreal != null) {
                    line = new CustomLinePlot();
                    line.Initialize(app);
                    line.SetMatrixPredAndMeasured(yHatCal, yHatVal, yreal);
                    line.SetOptimalPC(optimalPC);
                    line.SetSelectionModes(false, false, false);
                    line.SetXAxisText("Samples");
                    line.SetYAxisText("Predicted and Reference");
                    line.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(line);
                }
                if (line != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(line);
                }
            }
            return true;
        }

        /// <summary>
        /// Sub-options 1 to 5 give a line chart, a 2D scatter, a 3D scatter, two linked scatters
        /// and four linked scatters of the scores field. The Hotelling limit and the jackknife
        /// scores are read once for all branches.
        /// </summary>
        private bool Scores(int subOption) {
            IMatrix t2Matrix = result.GetMatrix("hotellingt2lim");
            IMatrix tScoresMatrix = result.GetMatrix("jackrotscores");
            if (subOption == 1) {
                CustomLinePlot plot = null;
                // The wrapped scores are drawn with the same line setter that the leverage view
                // uses.
                IMatrix matrix = new MatrixTransWrapper(scores);
                if (matrix != null) {
                    plot = new CustomLinePlot();
                    plot.Initialize(app);
                    plot.SetMatrixPCALeverage(matrix);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetSelectionModes(false, false, false);
                    plot.SetPlotTitle("Scores");
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }

            } else if (subOption == 2) {
                if (scores != null && t2Matrix != null) {
                    CustomScatterPlot plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    plot.SetPlotID(xPlotID, yPlotID);
                    plot.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot.SetPlotTitle("Scores");
                    plot.SetSelectionModes(false, false, false);
                    this.AllowCreateRowRange(plot);
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    plot.EnableSampleGrouping();
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }

            } else if (subOption == 3) {
                // The 3D view uses a Flex3dScatterPlot with the raw scores. It gets no Hotelling
                // limit and no row range creation.
                if (scores != null) {
                    Flex3dScatterPlot plot = new Flex3dScatterPlot();
                    plot.Initialize(app);
                    plot.SetMatrix(scores);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetPlotTitle("Scores");
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }

            } else if (subOption == 4) {
                // The layout is changed only when the scores and the limit exist, so otherwise the
                // tab keeps its current arrangement.
                if (scores != null && t2Matrix != null) {
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                    CustomScatterPlot plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    plot.SetPlotID(xPlotID, yPlotID);
                    plot.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot.SetPlotTitle("Scores");
                    plot.SetSelectionModes(false, false, false);
                    this.AllowCreateRowRange(plot);
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot.EnableSampleGrouping();
                    this.AddResultContextMenu(plot);
                    CustomScatterPlot plot2 = new CustomScatterPlot();
                    plot2.Initialize(app);
                    plot2.SetPlotID(xPlotID, yPlotID);
                    plot2.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot2.SetPlotTitle("Scores");
                    plot2.SetSelectionModes(false, false, false);
                    plot2.SetXAxisIndex(2);
                    plot2.SetYAxisIndex(3);
                    this.AllowCreateRowRange(plot2);
                    plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot2.EnableSampleGrouping();
                    this.AddResultContextMenu(plot2);
                    IPlotLinker pl = app.GetPlotLinker();
                    pl.AddControl(plot);
                    pl.AddControl(plot2);
                    app.GetWorkspace().AddControl(tabIndex, 0, plot);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot2);
                }

            } else if (subOption == 5) {
                // Here the layout is set before the null check, so missing scores leave an empty 2
                // by 2 tab.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);
                if (scores != null && t2Matrix != null) {
                    CustomScatterPlot plot1 = new CustomScatterPlot();
                    plot1.Initialize(app);
                    plot1.SetPlotID(xPlotID, yPlotID);
                    plot1.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot1.SetPlotTitle("Scores");
                    plot1.SetSelectionModes(false, false, false);
                    this.AllowCreateRowRange(plot1);
                    plot1.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot1.EnableSampleGrouping();
                    this.AddResultContextMenu(plot1);
                    CustomScatterPlot plot2 = new CustomScatterPlot();
                    plot2.Initialize(app);
                    plot2.SetPlotID(xPlotID, yPlotID);
                    plot2.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot2.SetPlotTitle("Scores");
                    plot2.SetSelectionModes(false, false, false);
                    // The axis index pairs across the four charts are default, 2 and 3, 4 and 5,
                    // then 6 and 7.
                    plot2.SetXAxisIndex(2);
                    plot2.SetYAxisIndex(3);
                    this.AllowCreateRowRange(plot2);
                    plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot2.EnableSampleGrouping();
                    this.AddResultContextMenu(plot2);
                    CustomScatterPlot plot3 = new CustomScatterPlot();
                    plot3.Initialize(app);
                    plot3.SetPlotID(xPlotID, yPlotID);
                    plot3.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot3.SetPlotTitle("Scores");
                    plot3.SetSelectionModes(false, false, false);
                    plot3.SetXAxisIndex(4);
                    plot3.SetYAxisIndex(5);
                    this.AllowCreateRowRange(plot3);
                    plot3.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot3.EnableSampleGrouping();
                    this.AddResultContextMenu(plot3);
                    CustomScatterPlot plot4 = new CustomScatterPlot();
                    plot4.Initialize(app);
                    plot4.SetPlotID(xPlotID, yPlotID);
                    plot4.SetMatrixPCAScores(scores, t2Matrix, tScoresMatrix);
                    plot4.SetPlotTitle("Scores");
                    plot4.SetSelectionModes(false, false, false);
                    plot4.SetXAxisIndex(6);
                    plot4.SetYAxisIndex(7);
                    this.AllowCreateRowRange(plot4);
                    plot4.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot4.EnableSampleGrouping();
                    this.AddResultContextMenu(plot4);
                    // All four charts join one new linker; none of them joins sampleLinker.
                    IPlotLinker pl = app.GetPlotLinker();
                    pl.AddControl(plot1);
                    pl.AddControl(plot2);
                    pl.AddControl(plot3);
                    pl.AddControl(plot4);

                    if (plot1 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot1);
                    }
                    if (plot2 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot2);
                    }
                    if (plot3 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 2, plot3);
                    }
                    if (plot4 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 3, plot4);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sub-options 1 to 5 give a line chart, a 2D scatter, a 3D scatter, two linked scatters
        /// and four linked scatters of the X and Y loadings. Wrapped loadings and correlations and
        /// the unwrapped jackknife matrices are prepared once for all branches. The two- and
        /// four-panel charts are stored in plot81 to plot84.
        /// </summary>
        private bool Loadings(int subOption) {
            IMatrix xloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("xloadings"));
            IMatrix yloadingsMatrix = new MatrixTransWrapper(result.GetMatrix("yloadings"));
            IMatrix xcorrelationMatrix = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
            IMatrix ycorrelationMatrix = new MatrixTransWrapper(result.GetMatrix("ycorrelation"));
            IMatrix loadingsZMatrix = result.GetMatrix("jackrotloadings");
            IMatrix yloadingsZMatrix = result.GetMatrix("jackrotyloadings");
            if (subOption == 1) {
                if (xloadingsMatrix != null) {

                    CustomLinePlot plot = new CustomLinePlot();
                    plot.Initialize(app);
                    // For the line chart, the X and Y loadings are wrapped a second time on top of
                    // the wrappers made above.
                    xloadingsMatrix = new MatrixTransWrapper(xloadingsMatrix);
                    yloadingsMatrix = new MatrixTransWrapper(yloadingsMatrix);
                    plot.SetMatrixPLSLoadings(xloadingsMatrix, yloadingsMatrix);
                    plot.SetSelectionModes(false, false, false);
                    plot.SetPlotTitle("X-loadings");
                    plot.SetOptimalPC(optimalPC);
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);

                }

            } else if (subOption == 2) {
                if (xloadingsMatrix != null) {
                    CustomScatterPlot plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    plot.SetPlotID(xPlotID, yPlotID);
                    plot.SetSelectionModes(false, false, false);
                    plot.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot.SetPlotTitle("X- and Y-loadings");
                    this.AllowCreateColumnRange(plot);
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }
            } else if (subOption == 3) {
                // The 3D view needs more than one column in the wrapped X loadings; otherwise
                // nothing changes on screen.
                if (xloadingsMatrix.GetSize(1) > 1) {
                    Custom3DScatterPlot plot = new Custom3DScatterPlot();
                    plot.Initialize(app);
                    plot.SetPLSLoadings(xloadingsMatrix, yloadingsMatrix);
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }
            } else if (subOption == 4) {
                // Two vertical panels with linked charts. The second chart starts at axis indices
                // 2 and 3.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                if (xloadingsMatrix != null && yloadingsMatrix != null) {
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot81.SetPlotTitle("X- and Y-loadings");
                    plot81.SetSelectionModes(false, false, false);
                    this.AllowCreateColumnRange(plot81);
                    plot81.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot81);
                    plot82 = new CustomScatterPlot();
                    plot82.Initialize(app);
                    plot82.SetPlotID(xPlotID, yPlotID);
                    plot82.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot82.SetPlotTitle("X- and Y-loadings");
                    plot82.SetSelectionModes(false, false, false);
                    plot82.SetXAxisIndex(2);
                    plot82.SetYAxisIndex(3);
                    this.AllowCreateColumnRange(plot82);
                    plot82.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot82);
                    IPlotLinker pl = app.GetPlotLinker();
                    pl.AddControl(plot81);
                    pl.AddControl(plot82);
                    if (plot81 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                    }
                    if (plot82 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                    }
                }
            } else if (subOption == 5) {
                // Four panels with axis index pairs default, 2 and 3, 4 and 5, then 6 and 7, all
                // in one new linker. Each chart allows column range creation.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);
                if (xloadingsMatrix != null && yloadingsMatrix != null) {
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot81.SetPlotTitle("X- and Y-loadings");
                    plot81.SetSelectionModes(false, false, false);
                    this.AllowCreateColumnRange(plot81);
                    plot81.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot81);
                    plot82 = new CustomScatterPlot();
                    plot82.Initialize(app);
                    plot82.SetPlotID(xPlotID, yPlotID);
                    plot82.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot82.SetPlotTitle("X- and Y-loadings");
                    plot82.SetSelectionModes(false, false, false);
                    plot82.SetXAxisIndex(2);
                    plot82.SetYAxisIndex(3);
                    this.AllowCreateColumnRange(plot82);
                    plot82.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot82);
                    plot83 = new CustomScatterPlot();
                    plot83.Initialize(app);
                    plot83.SetPlotID(xPlotID, yPlotID);
                    plot83.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot83.SetPlotTitle("X- and Y-loadings");
                    plot83.SetSelectionModes(false, false, false);
                    plot83.SetXAxisIndex(4);
                    plot83.SetYAxisIndex(5);
                    this.AllowCreateColumnRange(plot83);
                    plot83.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot83);
                    plot84 = new CustomScatterPlot();
                    plot84.Initialize(app);
                    plot84.SetPlotID(xPlotID, yPlotID);
                    plot84.SetMatrixXYLoadings(xloadingsMatrix, yloadingsMatrix, xcorrelationMatrix, ycorrelationMatrix, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot84.SetPlotTitle("X- and Y-loadings");
                    plot84.SetSelectionModes(false, false, false);
                    plot84.SetXAxisIndex(6);
                    plot84.SetYAxisIndex(7);
                    this.AllowCreateColumnRange(plot84);
                    plot84.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot84);
                    IPlotLinker pl = app.GetPlotLinker();
                    pl.AddControl(plot81);
                    pl.AddControl(plot82);
                    pl.AddControl(plot83);
                    pl.AddControl(plot84);

                    if (plot81 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                    }
                    if (plot82 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                    }
                    if (plot83 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 2, plot83);
                    }
                    if (plot84 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 3, plot84);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Works like Loadings but with the loading weights in place of the X loadings. The
        /// correlation arguments are null, and no range creation is enabled. The charts of
        /// sub-options 2, 4 and 5 overwrite plot81 to plot84, including those that Loadings left
        /// there.
        /// </summary>
        private bool LoadingWeights(int subOption) {
            IMatrix lwMatrix = new MatrixTransWrapper(result.GetMatrix("loadingweights"));
            IMatrix yloadings = new MatrixTransWrapper(result.GetMatrix("yloadings"));
            IMatrix loadingsZMatrix = result.GetMatrix("jackrotloadings");
            IMatrix yloadingsZMatrix = result.GetMatrix("jackrotyloadings");
            if (lwMatrix != null) {
                if (subOption == 1) {
                    CustomLinePlot plot = new CustomLinePlot();
                    plot.Initialize(app);
                    // For the line chart, the weights and Y loadings are wrapped a second time, as
                    // in the Loadings line view.
                    lwMatrix = new MatrixTransWrapper(lwMatrix);
                    yloadings = new MatrixTransWrapper(yloadings);
                    plot.SetMatrixPLSLoadingsWeights(lwMatrix, yloadings);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetSelectionModes(false, false, false);
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                } else if (subOption == 2) {
                    // The 2D view has no extra null check; the wrapped weights were already tested
                    // at the top of the method.
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetSelectionModes(false, false, false);
                    plot81.SetMatrixXYLoadings(lwMatrix, yloadings, null, null, loadingsZMatrix, yloadingsZMatrix, markSigList);
                    plot81.SetPlotTitle("X-loading Weights and Y-loadings");
                    this.AddResultContextMenu(plot81);
                    app.GetWorkspace().ReplaceActiveControl(plot81);


                } else if (subOption == 3) {
                    // The 3D view needs more than one column in the wrapped weights.
                    if (lwMatrix.GetSize(1) > 1) {
                        Custom3DScatterPlot plot = new Custom3DScatterPlot();
                        plot.Initialize(app);
                        plot.SetPLSLoadingWeights(lwMatrix, yloadings);
                        this.AddResultContextMenu(plot);
                        app.GetWorkspace().ReplaceActiveControl(plot);
                    }
                } else if (subOption == 4) {
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                    if (lwMatrix != null && yloadings != null) {
                        plot81 = new CustomScatterPlot();
                        plot81.Initialize(app);
                        plot81.SetPlotID(xPlotID, yPlotID);
                        plot81.SetSelectionModes(false, false, false);
                        plot81.SetMatrixXYLoadings(lwMatrix, yloadings, null, null, loadingsZMatrix, yloadingsZMatrix, markSigList);
                        plot81.SetPlotTitle("X-loading weights and Y-loadings");
                        this.AddResultContextMenu(plot81);
                        plot82 = new CustomScatterPlot();
                        plot82.Initialize(app);
                        plot82.SetPlotID(xPlotID, yPlotID);
                        plot82.SetMatrixXYLoadings(lwMatrix, yloadings, null, null, loadingsZMatrix, yloadingsZMatrix, markSigList);
                        plot82.SetPlotTitle("X-loading weights and Y-loadings");
                        plot82.SetSelectionModes(false, false, false);
                        plot82.SetXAxisIndex(2);
                        plot82.SetYAxisIndex(3);
                        this.AddResultContextMenu(plot82);
                        IPlotLinker pl = app.GetPlotLinker();
                        pl.AddControl(plot81);
                        pl.AddControl(plot82);
                        if (plot81 != null) {
                            app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                        }
                        if (plot82 != null) {
                            app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                        }
                    }
                } else if (subOption == 5) {
                    // Same four-panel axis layout as Loadings sub-option 5, with one new linker
                    // holding all four charts.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);
                    if (lwMatrix != null && yloadings != null) {
                        plot81 = new CustomScatterPlot();
                        plot81.Initialize(app);
                        plot81.SetPlotID(xPlotID, yPlotID);
                        plot81.SetMatrixXYLoadings(lwMatrix, yloadings, null, null, loadingsZMatrix, yloadingsZMatrix, markSigList);
                        plot81.SetPlotTitle("X-loading Weights and Y-loadings");
                        plot81.SetSelectionModes(false, false, false);
                        this.AddResultContextMenu(plot81);
                        plot82 = new CustomScatterPlot();
                        plot82.Initialize(app);
                        plot82.SetPlotID(xPlotID, yPlotID);
                        plot82.SetMatrixXYLoadings(lwMatrix, yloadings, null, null, loadingsZMatrix, yloadingsZMatrix, markSigList);
                        plot82.SetPlotTitle("X-loading Weights and Y-loadings");
                        plot82.SetSelectionModes(false, false, false);
                        plot82.SetXAxisIndex(2);
                        plot82.SetYAxisIndex(3);
                        this.AddResultContextMenu(plot82);
                        plot83 = new CustomScatterPlot();
                        plot83.Initialize(app);
                        plot83.SetPlotID(xPlotID, yPlotID);
                        plot83.SetMatrixXYLoadings(lwMatrix, yloadings, null, null, loadingsZMatrix, yloadingsZMatrix, markSigList);
                        plot83.SetPlotTitle("X-loading Weights and Y-loadings");
                        plot83.SetSelectionModes(false, false, false);
                        plot83.SetXAxisIndex(4);
                        plot83.SetYAxisIndex(5);
                        this.AddResultContextMenu(plot83);
                        plot84 = new CustomScatterPlot();
                        plot84.Initialize(app);
                        plot84.SetPlotID(xPlotID, yPlotID);
                        plot84.SetMatrixXYLoadings(lwMatrix, yloadings, null, null, loadingsZMatrix, yloadingsZMatrix, markSigList);
                        plot84.SetPlotTitle("X-loading Weights and Y-loadings");
                        plot84.SetSelectionModes(false, false, false);
                        plot84.SetXAxisIndex(6);
                        plot84.SetYAxisIndex(7);
                        this.AddResultContextMenu(plot84);
                        IPlotLinker pl = app.GetPlotLinker();
                        pl.AddControl(plot81);
                        pl.AddControl(plot82);
                        pl.AddControl(plot83);
                        pl.AddControl(plot84);

                        if (plot81 != null) {
                            app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                        }
                        if (plot82 != null) {
                            app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                        }
                        if (plot83 != null) {
                            app.GetWorkspace().AddControl(tabIndex, 2, plot83);
                        }
                        if (plot84 != null) {
                            app.GetWorkspace().AddControl(tabIndex, 3, plot84);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Shows two linked variable charts: weighted coefficients in slot 0 and loading weights in
        /// slot 1. Both are created once and join variableLinker when created. The layout is set on
        /// every call, but SetActiveView skips this method while option 13 is already active.
        /// </summary>
        private bool ImportantVariables() {
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
            if (plot101 == null) {
                IMatrix betaWMatrix = result.GetMatrix("betaweighted");
                if (betaWMatrix != null) {
                    plot101 = new CustomLinePlot();
                    plot101.Initialize(app);
                    // The coefficient chart gets markSigList and the "B0W" label, then the
                    // variable outliers and uncertainty limits from SetResult. variableLinker also
                    // comes from SetResult, so this view needs SetResult to have succeeded.
                    plot101.SetMatrixRegCoEff(betaWMatrix, markSigList, "B0W");
                    plot101.SetSelectionType(SelectionType.MultipleSelection);
                    plot101.SetOptimalPC(optimalPC);
                    plot101.SetSelectionModes(false, false, false);
                    plot101.SetYAxisText("Regression Coefficients (BW)");
                    plot101.SetPlotTitle("Weighted regression coefficients");
                    plot101.MoveToOptimalPC();
                    this.AddResultContextMenu(plot101);
                    plot101.SetVariableOutliers(varOutlierList);
                    plot101.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    variableLinker.AddControl(plot101);
                }
            }
            if (plot102 == null) {
                IMatrix wMatrix = result.GetMatrix("loadingweights");
                IMatrix yl = result.GetMatrix("yloadings");
                if (wMatrix != null && yl != null) {
                    plot102 = new CustomLinePlot();
                    plot102.Initialize(app);
                    // The loading weights and Y loadings are passed unwrapped here, unlike in the
                    // LoadingWeights views.
                    plot102.SetMatrixPCRLoadingWeights(wMatrix, yl);
                    plot102.SetSelectionType(SelectionType.MultipleSelection);
                    plot102.SetOptimalPC(optimalPC);
                    plot102.SetSelectionModes(false, false, false);
                    plot102.SetXAxisText("X-Variables");
                    this.AddResultContextMenu(plot102);
                    plot102.SetVariableOutliers(varOutlierList);
                    variableLinker.AddControl(plot102);
                }
            }

            if (plot101 != null) {
                app.GetWorkspace().AddControl(tabIndex, 0, plot101);
            }
            if (plot102 != null) {
                app.GetWorkspace().AddControl(tabIndex, 1, plot102);
            }
            return true;
        }

        /// <summary>
        /// Shows predicted against reference Y in slot 0 and the weighted coefficients in slot 1.
        /// Both charts are created once and kept. The scatter joins sampleLinker with the sample
        /// outliers, and the coefficient chart joins variableLinker.
        /// </summary>
        private bool RegressionPrediction() {
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
            if (plot121 == null) {
                IMatrix yHatVal = result.GetMatrix("ypredval");
                IMatrix yHatCal = result.GetMatrix("ypredcal");
                IMatrix yreal = result.GetMatrix("y");
                IMatrix yExtraVal = result.GetMatrix("extraval");
                IMatrix yExtraCal = result.GetMatrix("extravalcal");
                IMatrix yModelVar = result.GetMatrix("expycalvar");
                IMatrix yPredVar = result.GetMatrix("expyvalvar");
                if (yHatCal != null && yHatVal != null && yreal != null) {
                    plot121 = new CustomScatterPlot();
                    plot121.Initialize(app);
                    plot121.SetXAxisText("Reference Y");
                    plot121.SetYAxisText("Predicted Y");
                    plot121.SetPlotTitle("Predicted vs. Reference");
                    plot121.SetMatrixPredictedvsMeasured(yreal, yHatCal, yHatVal, yExtraVal, yExtraCal, yModelVar, yPredVar);
                    plot121.SetOptimalPC(optimalPC);
                    plot121.SetSelectionModes(false, false, false);
                    plot121.MoveToOptimalPC();
                    plot121.EnableRegressionLine();
                    plot121.SetSampleOutliers(samOutlierList);
                    plot121.EnableSampleGrouping();
                    this.AddResultContextMenu(plot121);
                    sampleLinker.AddControl(plot121);
                }
            }
            if (plot122 == null) {
                IMatrix betaW = result.GetMatrix("betaweighted");
                if (betaW != null) {
                    plot122 = new CustomLinePlot();
                    plot122.Initialize(app);
                    plot122.SetMatrixRegCoEff(betaW, markSigList, "B0W");
                    plot122.SetSelectionType(SelectionType.MultipleSelection);
                    plot122.SetOptimalPC(optimalPC);
                    plot122.SetSelectionModes(false, false, false);
                    plot122.MoveToOptimalPC();
                    plot122.SetYAxisText("Regression Coefficients (BW)");
                    plot122.SetPlotTitle("Weighted regression coefficients");
                    this.AddResultContextMenu(plot122);
                    plot122.SetVariableOutliers(varOutlierList);
                    plot122.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    // Only when an uncertainty matrix exists does the coefficient chart call
                    // ChangePlotType(2) and show the limits. Without one, it keeps its default
                    // chart type.
                    if (uncertLimMatrix != null) {
                        plot122.ChangePlotType(2);
                        plot122.ShowUncertaintyLimit(true);
                    }
                    variableLinker.AddControl(plot122);
                }
            }

            if (plot121 != null) {
                app.GetWorkspace().AddControl(tabIndex, 0, plot121);
            }
            if (plot122 != null) {
                app.GetWorkspace().AddControl(tabIndex, 1, plot122);
            }

            return true;
        }

        /// <summary>
        /// Sub-option 1 draws the sample leverage as a line over samples. Sub-option 2 draws the
        /// same matrix as a surface in matrix mode. Each replaces the active control after
        /// selecting the tab, and the method returns true for any sub-option.
        /// </summary>
        private bool Leverage(int subOption) {
            CustomLinePlot line = null;
            FlexSurfacePlot surface = null;
            if (subOption == 1) {
                IMatrix levMatrix = result.GetMatrix("sampleleverage");
                if (levMatrix != null) {
                    line = new CustomLinePlot();
                    line.Initialize(app);
                    line.SetXAxisText("Samples");
                    line.SetYAxisText("Leverage");
                    line.SetPlotTitle("Leverage");
                    // The line chart gets the wrapped leverage matrix; the surface below gets it
                    // unwrapped.
                    line.SetMatrixPCALeverage(new MatrixTransWrapper(levMatrix));
                    line.SetOptimalPC(optimalPC);
                    line.SetSelectionModes(false, false, false);
                    line.DisableCreateRange();
                    line.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(line);
                }
                if (line != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(line);
                }
            } else if (subOption == 2) {
                IMatrix levMatrix = result.GetMatrix("sampleleverage");
                if (levMatrix != null) {
                    surface = new FlexSurfacePlot();
                    surface.Initialize(app);
                    surface.SetMatrix(levMatrix);
                    surface.SetOptimalPC(optimalPC);
                    surface.SetPlotTitle("Leverage");
                    surface.DisableCreateRange();
                    surface.SetMatrixPlotType();
                    surface.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(surface);
                }
                if (surface != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(surface);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new summary grid with the response count each time the summary exists, then
        /// shows it in place of the active control. Without a summary, it shows an earlier grid if
        /// there is one. It always returns true.
        /// </summary>
        private bool SummaryTable() {
            if (summary != null) {
                gridSummary = new CustomDOEGrid(app);
                gridSummary.SetSummaryMatrix(summary, resCount);
                this.AddResultContextMenu(gridSummary);
            }
            if (gridSummary != null) {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().ReplaceActiveControl(gridSummary);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Scatter charts of X scores against Y scores: one chart for sub-option 1, two for 2 and
        /// four for 3. Each chart gets the sample outliers, sample grouping and range creation
        /// turned off, and joins the shared sampleLinker. Repeated requests therefore keep adding
        /// charts to that linker.
        /// </summary>
        private bool XYRelationOutliers(int subOption) {
            CustomScatterPlot plot = null;
            CustomScatterPlot plot2 = null;
            CustomScatterPlot plot3 = null;
            CustomScatterPlot plot4 = null;

            if (subOption == 1) {
                if (yScores != null && scores != null) {
                    plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    plot.SetMatrixXYRelationOutliers(scores, yScores);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetPlotTitle("X-Y Relation Outliers");
                    plot.SetXAxisText("T Scores");
                    plot.SetSelectionModes(false, false, false);
                    plot.SetYAxisText("U Scores");
                    plot.EnableRegressionLine();
                    plot.DisableCreateRange();
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot.SetSampleOutliers(samOutlierList);
                    plot.EnableSampleGrouping();
                    this.AddResultContextMenu(plot);
                    sampleLinker.AddControl(plot);
                }
                if (plot != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                   
                }
            } else if (subOption == 2) {
                // Needs more than one column in both score matrices. This test dereferences both
                // before the null checks, so both must exist. With a single column, sub-option 2
                // posts a blinking status message and sub-option 3 does nothing.
                if ((yScores.GetSize(1) > 1) && (scores.GetSize(1) > 1)) {
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                    // plot is still null from its declaration, so this condition only tests the
                    // two matrices.
                    if (plot == null && yScores != null && scores != null) {
                        plot = new CustomScatterPlot();
                        plot.Initialize(app);
                        plot.SetMatrixXYRelationOutliers(scores, yScores);
                        plot.SetOptimalPC(optimalPC);
                        plot.SetSelectionModes(false, false, false);
                        plot.SetPlotTitle("X-Y Relation Outliers");
                        plot.SetXAxisText("T Scores");
                        plot.SetYAxisText("U Scores");
                        plot.EnableRegressionLine();
                        plot.DisableCreateRange();
                        plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot.SetSampleOutliers(samOutlierList);
                        plot.EnableSampleGrouping();
                        this.AddResultContextMenu(plot);
                        sampleLinker.AddControl(plot);
                    }
                    if (plot2 == null && yScores != null && scores != null) {
                        plot2 = new CustomScatterPlot();
                        plot2.Initialize(app);
                        plot2.SetMatrixXYRelationOutliers(scores, yScores);
                        plot2.SetOptimalPC(optimalPC);
                        plot2.SetSelectionModes(false, false, false);
                        plot2.SetPlotTitle("X-Y Relation Outliers");
                        plot2.SetXAxisText("T Scores");
                        plot2.SetYAxisText("U Scores");
                        plot2.EnableRegressionLine();
                        plot2.DisableCreateRange();
                        plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot2.SetSampleOutliers(samOutlierList);
                        plot2.EnableSampleGrouping();
                        this.AddResultContextMenu(plot2);
                        sampleLinker.AddControl(plot2);
                    }
                    if (plot != null) {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot);
                    }
                    if (plot2 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot2);
                    }
                }
                else {
                    app.SetStatusBarTextBlink("Plot cannot be viewed", 0);
                }
            } else if (subOption == 3) {
                // Same column test as sub-option 2, but this branch has no status message when it
                // fails.
                if ((yScores.GetSize(1) > 1) && (scores.GetSize(1) > 1)) {
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);
                    if (plot == null && yScores != null && scores != null) {
                        plot = new CustomScatterPlot();
                        plot.Initialize(app);
                        plot.SetMatrixXYRelationOutliers(scores, yScores);
                        plot.SetOptimalPC(optimalPC);
                        plot.SetSelectionModes(false, false, false);
                        plot.SetPlotTitle("X-Y Relation Outliers");
                        plot.SetXAxisText("T Scores");
                        plot.SetYAxisText("U Scores");
                        // Each of the four charts starts at a different X axis index, 0 through 3.
                        // Unlike sub-options 1 and 2, these charts get no regression line.
                        plot.SetXAxisIndex(0);
                        plot.DisableCreateRange();
                        plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot.SetSampleOutliers(samOutlierList);
                        plot.EnableSampleGrouping();
                        this.AddResultContextMenu(plot);
                        sampleLinker.AddControl(plot);
                    }
                    if (plot2 == null && yScores != null && scores != null) {
                        plot2 = new CustomScatterPlot();
                        plot2.Initialize(app);
                        plot2.SetMatrixXYRelationOutliers(scores, yScores);
                        plot2.SetOptimalPC(optimalPC);
                        plot2.SetSelectionModes(false, false, false);
                        plot2.SetPlotTitle("X-Y Relation Outliers");
                        plot2.SetXAxisText("T Scores");
                        plot2.SetYAxisText("U Scores");
                        plot2.SetXAxisIndex(1);
                        plot2.DisableCreateRange();
                        plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot2.SetSampleOutliers(samOutlierList);
                        plot2.EnableSampleGrouping();
                        this.AddResultContextMenu(plot2);
                        sampleLinker.AddControl(plot2);
                    }
                    if (plot3 == null && yScores != null && scores != null) {
                        plot3 = new CustomScatterPlot();
                        plot3.Initialize(app);
                        plot3.SetMatrixXYRelationOutliers(scores, yScores);
                        plot3.SetOptimalPC(optimalPC);
                        plot3.SetSelectionModes(false, false, false);
                        plot3.SetPlotTitle("X-Y Relation Outliers");
                        plot3.SetXAxisText("T Scores");
                        plot3.SetYAxisText("U Scores");
                        plot3.SetXAxisIndex(2);
                        plot3.DisableCreateRange();
                        plot3.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot3.SetSampleOutliers(samOutlierList);
                        plot3.EnableSampleGrouping();
                        this.AddResultContextMenu(plot3);
                        sampleLinker.AddControl(plot3);
                    }
                    if (plot4 == null && yScores != null && scores != null) {
                        plot4 = new CustomScatterPlot();
                        plot4.Initialize(app);
                        plot4.SetMatrixXYRelationOutliers(scores, yScores);
                        plot4.SetOptimalPC(optimalPC);
                        plot4.SetPlotTitle("X-Y Relation Outliers");
                        plot4.SetSelectionModes(false, false, false);
                        plot4.SetXAxisText("T Scores");
                        plot4.SetYAxisText("U Scores");
                        plot4.SetXAxisIndex(3);
                        plot4.DisableCreateRange();
                        plot4.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot4.SetSampleOutliers(samOutlierList);
                        plot4.EnableSampleGrouping();
                        this.AddResultContextMenu(plot4);
                        sampleLinker.AddControl(plot4);
                    }
                    if (plot != null) {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot);
                    }
                    if (plot2 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot2);
                    }
                    if (plot3 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 2, plot3);
                    }
                    if (plot4 != null) {
                        app.GetWorkspace().AddControl(tabIndex, 3, plot4);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the weighted coefficient bar chart beside the B-coefficient grid, linked when both
        /// exist. plot11 is rebuilt here into the same field as the Overview panel, so a later
        /// Overview reuses this chart instead of making its own. gridBcoeff keeps an earlier grid
        /// when "bcoeff" is missing.
        /// </summary>
        private bool BCoeffs() {
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
            IMatrix bcoeffs = result.GetMatrix("bcoeff");
            IMatrix ciMatrix = result.GetMatrix("jackvarbw");
            IMatrix betaWMatrix = result.GetMatrix("betaweighted");
            // Reads the summary row headers, so this view also needs the summary matrix.
            List<string> names = this.GetVariableNames();
            if (betaWMatrix != null) {
                plot11 = new CustomBarPlot();
                plot11.Initialize(app);
                plot11.SetMatrixDOEBWCoeffs(betaWMatrix, ciMatrix, optimalPC, names);
                plot11.SetSelectionModes(false, false, false);
                this.AddResultContextMenu(plot11);
            }

            if (bcoeffs != null) {
                gridBcoeff = new CustomDOEGrid(app);
                gridBcoeff.SetMatrixBCoeffs(bcoeffs, resCount);
                this.AddResultContextMenu(gridBcoeff);
            }
            // A new linker is created only when both controls exist, joining the bar chart and the
            // grid.
            if (plot11 != null && gridBcoeff != null) {
                IPlotLinker pl = app.GetPlotLinker();
                pl.AddControl(plot11);
                pl.AddControl(gridBcoeff);
            }
            if (plot11 != null) {
                app.GetWorkspace().AddControl(tabIndex, 0, plot11);
            }
            if (gridBcoeff != null) {
                app.GetWorkspace().AddControl(tabIndex, 1, gridBcoeff);
            }
            return true;
        }
        /// <summary>
        /// Grid version of the chart overload: it puts the same DOE submenu at the top of the
        /// grid's context menu, or does nothing when the grid has none.
        /// </summary>
        private void AddResultContextMenu(CustomDOEGrid plot) {
            ContextMenuStrip contStrip = plot.GetContextMenu();
            if (contStrip != null) {
                ToolStripMenuItem resultMenu = new ToolStripMenuItem("DOE");
                CreateResultMenu(resultMenu);
                contStrip.Items.Insert(0, resultMenu);
            }
        }

        /// <summary>
        /// Opens a modal dialog that computes a response matrix from the raw X, raw Y and beta
        /// matrices. The result is shown as a surface chart beside a numeric table. The method
        /// returns false only when raw X, beta or a positive factor count is missing; a cancelled
        /// dialog shows nothing and returns true.
        /// </summary>
        private bool ResponseSurface() {
            IMatrix rawXMatrix = result.GetMatrix("x");
            IMatrix rawYMatrix = result.GetMatrix("y");
            IMatrix betaMatrix = result.GetMatrix("beta");
            IMatrix matrix = null;
            // Reads "maxpcs" again into a local that hides the field. A missing or empty value
            // leaves pc at 0, and the method then returns false.
            string maxPCs = result.GetMetadata("maxpcs");
            int pc = 0;
            if (maxPCs != null && maxPCs != string.Empty) {
                pc = Convert.ToInt32(maxPCs);
            }
            if (rawXMatrix != null && betaMatrix != null && pc > 0) {
                frmResponseSurface frm = new frmResponseSurface(app);
                frm.rawXMatrix = rawXMatrix;
                frm.rawYMatrix = rawYMatrix;
                frm.betaMatrix = betaMatrix;
                frm.maxPC = pc;
                frm.optPC = optimalPC;
                frm.lblPC.Text = "Factor";
                // Only an OK result takes the dialog's output matrix; any other result leaves
                // matrix null, so no chart is built.
                if (frm.ShowDialog() == DialogResult.OK) {
                    matrix = frm.outputMatrix;
                }

                FlexLinePlot plot = null;
                CustomSurfacePlot plot2 = null;
                if (matrix != null) {
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                    plot2 = new CustomSurfacePlot();
                    plot2.Initialize(app);
                    // The name array order is the first X variable, the second X variable, then Y,
                    // as the surface setter receives it.
                    string[] varName = new string[3];
                    varName[0] = frm.x1VarName;
                    varName[1] = frm.x2VarName;
                    varName[2] = frm.yVarName;
                    // The dialog's nx1 and nx2 are passed minus one; for example, a dialog value
                    // of 3 reaches the surface as 2.
                    plot2.SetPLSResponseMatrix(matrix, rawXMatrix, frm.nx1 - 1, frm.nx2 - 1, varName);
                    plot2.SetPlotTitle("Response Surface");
                    plot2.SetXAxisText(frm.x1VarName);
                    plot2.SetYAxisText(frm.x2VarName);
                    plot2.SetOptimalPC(optimalPC);
                    this.AddResultContextMenu(plot2);
                    plot2.ShowLegend(true);
                    plot = new FlexLinePlot();
                    plot.Initialize(app);
                    plot.SetMatrix(matrix);
                    plot.SetPlotTitle("Response");
                    // The second control is a line chart switched to numerical mode with its
                    // graphical view disabled, so it shows the response matrix as a table.
                    plot.SwitchToNumericalMode();
                    plot.DisableGraphicalView();
                    this.AddResultContextMenu(plot);
                }
                // Both controls go in only together. Since both are created in the same block,
                // they exist exactly when matrix is non-null.
                if (plot2 != null && plot != null) {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot2);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot);
                    return true;
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sub-option 1 draws Hotelling T² per sample as a line with its limit matrix. Sub-option 2
        /// draws the raw T² matrix as a surface in matrix mode. Each replaces the active control
        /// after selecting the tab, and the method returns true for any sub-option.
        /// </summary>
        private bool HotellingT2(int subOption) {
            CustomLinePlot line = null;
            FlexSurfacePlot surface = null;
            if (subOption == 1) {
                IMatrix t2Matrix = result.GetMatrix("hotellingt2");
                IMatrix t2VerMatrix = result.GetMatrix("hotellingt2lim");
                if (t2Matrix != null && t2VerMatrix != null) {
                    line = new CustomLinePlot();
                    line.Initialize(app);
                    line.SetMatrixPCAHotellingT2(new MatrixTransWrapper(t2Matrix), t2VerMatrix);
                    line.SetOptimalPC(optimalPC);
                    line.SetSelectionModes(false, false, false);
                    line.DisableCreateRange();
                    line.SetXAxisText("Samples");
                    line.SetYAxisText("Hotelling T² Statistics");
                    line.SetPlotTitle("Hotelling T² Statistics");
                    line.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(line);
                }
                if (line != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(line);
                }
            } else if (subOption == 2) {
                IMatrix t2Matrix = result.GetMatrix("hotellingt2");
                if (t2Matrix != null) {
                    surface = new FlexSurfacePlot();
                    surface.Initialize(app);
                    surface.SetMatrix(t2Matrix);
                    surface.SetPlotTitle("Hotelling T² Statistics");
                    surface.SetOptimalPC(optimalPC);
                    surface.DisableCreateRange();
                    surface.SetMatrixPlotType();
                    surface.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(surface);
                }
                if (surface != null) {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(surface);
                }
            }
            return true;
        }

        /// <summary>
        /// Eleven residual and influence views chosen by sub-option. Sub-options 1 to 8 replace the
        /// active control with one chart, 9 and 10 show two charts side by side, and 11 shows four
        /// charts in a 2 by 2 grid linked through sampleLinker. The method returns false for any
        /// other sub-option and true otherwise, whether or not a chart was built.
        /// </summary>
        private bool Residuals(int subOption) {
            IMatrix expxM = null;
            IMatrix resxM = null;
            IMatrix expyM = null;
            IMatrix resyM = null;
            CustomScatterPlot plot = null;
            if (subOption == 1) {
                IMatrix yHatCalM = result.GetMatrix("ypredcal");
                IMatrix yHatValM = result.GetMatrix("ypredval");
                IMatrix resyCalsampM = result.GetMatrix("yresiduals");
                IMatrix resyValsampM = result.GetMatrix("studtresiduals");
                if (yHatCalM != null && yHatValM != null && resyCalsampM != null && resyValsampM != null) {
                    plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    // The studentized residuals are passed before the plain Y residuals;
                    // sub-option 9 uses the same order.
                    plot.SetMatrixyResvsyPred(yHatCalM, yHatValM, resyValsampM, resyCalsampM);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetXAxisText("Measured Y");
                    plot.SetYAxisText("Predicted Y");
                    plot.SetPlotTitle("Y-residuals vs. Predicted Y");
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot.SetSelectionModes(false, false, false);
                    plot.EnableSampleGrouping();
                    this.AddResultContextMenu(plot);
                }
                if (plot != null) {
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }
            } else if (subOption == 2) {
                IMatrix resyCalsampM = result.GetMatrix("yresiduals");
                IMatrix resyValsampM = result.GetMatrix("studtresiduals");
                CustomCNDPlot cnd = null;
                if (resyCalsampM != null && resyValsampM != null) {
                    cnd = new CustomCNDPlot();
                    cnd.Initialize(app);
                    cnd.SetMatrixPatterns(resyCalsampM, resyValsampM);
                    cnd.SetOptimalPC(optimalPC);
                    cnd.DisableCreateRange();
                    cnd.DisableRegressionLine();
                    cnd.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(cnd);
                    cnd.EnableSampleGrouping();
                }
                if (cnd != null) {
                    app.GetWorkspace().ReplaceActiveControl(cnd);
                }
            } else if (subOption == 3) {
                // The Y residuals against the scores field, with studentized residuals as the
                // second series. Sub-option 10 builds the same chart next to a normal-probability
                // chart.
                IMatrix yresM = result.GetMatrix("yresiduals");
                IMatrix yres2M = result.GetMatrix("studtresiduals");
                if (scores != null && yresM != null && yres2M != null) {
                    plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    plot.SetMatrixyResvsScores(scores, yresM, yres2M);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetSelectionModes(false, false, false);
                    plot.SetYAxisText("Y-residuals");
                    plot.SetPlotTitle("Y-residuals vs. Scores");
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot.EnableSampleGrouping();
                    this.AddResultContextMenu(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }
            } else if (subOption == 4) {
                IMatrix expxM2 = result.GetMatrix("expxcalsamp");
                IMatrix expyM2 = result.GetMatrix("expycalsamp");
                IMatrix resxM2 = result.GetMatrix("resxcalsamp");
                IMatrix resyM2 = result.GetMatrix("resycalsamp");

                // GetSize is called on these four calibration matrices to build their range texts,
                // so they must exist before the null test below.
                expxM = new MatrixTransWrapper(expxM2, null, "2-" + expxM2.GetSize(1));
                expyM = new MatrixTransWrapper(expyM2, null, "2-" + expyM2.GetSize(1));
                resxM = new MatrixTransWrapper(resxM2, null, "2-" + resxM2.GetSize(1));
                resyM = new MatrixTransWrapper(resyM2, null, "2-" + resyM2.GetSize(1));
                IMatrix sampleLeverageMatrix = result.GetMatrix("sampleleverage");
                // plot32 is the SampleOutliers influence field. Assigning it here means a later
                // Sample Outliers view shows this chart instead of building its own.
                plot32 = null;
                if (expxM != null && resxM != null && expyM != null && resyM != null) {
                    plot32 = new Custom3DScatterPlot();
                    CustomScatterPlot infPlot = new CustomScatterPlot();
                    infPlot.Initialize(app);
                    infPlot.SetMatrixXYInfluence(sampleLeverageMatrix, resxM, expxM);
                    infPlot.SetOptimalPC(optimalPC);
                    infPlot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    infPlot.EnableSampleGrouping();
                    infPlot.SetSelectionModes(false, false, false);
                    this.AddResultContextMenu(infPlot);
                    plot32.Initialize(app);
                    plot32.SetInfluencePlot(infPlot, sampleLeverageMatrix, resxM, resyM, expxM, expyM);
                    plot32.DisableCreateRange();
                    plot32.SetPlotTitle("Influence Plot");
                    plot32.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot32);
                }
                if (plot32 != null) {
                    app.GetWorkspace().ReplaceActiveControl(plot32);
                }
            } else if (subOption == 5) {
                IMatrix expxcalM = result.GetMatrix("expxcalsamp");
                IMatrix resxcalM = result.GetMatrix("resxcalsamp");
                IMatrix resxvalM = result.GetMatrix("resxvalsamp");
                IMatrix expxvalM = result.GetMatrix("expxvalsamp");
                // The Y calibration matrices go into the method-level resyM and expyM, and only
                // the Y validation residuals are wrapped. The eight-matrix list uses the same
                // order as SampleOutliers: X residual calibration and validation, X explained
                // calibration and validation, then the same four for Y.
                resyM = result.GetMatrix("resycalsamp");
                expyM = result.GetMatrix("expycalsamp");
                IMatrix resyvalM = new MatrixTransWrapper(result.GetMatrix("resyvalsamp"));
                IMatrix expyvalM = result.GetMatrix("expyvalsamp");

                if (resxcalM != null && resxvalM != null && expxcalM != null && expxvalM != null && resyM != null && resyvalM != null && expyM != null && expyvalM != null) {
                    CustomLinePlot line = new CustomLinePlot();
                    line.Initialize(app);
                    List<IMatrix> varList = new List<IMatrix>();
                    varList.Add(resxcalM);
                    varList.Add(resxvalM);
                    varList.Add(expxcalM);
                    varList.Add(expxvalM);
                    varList.Add(resyM);
                    varList.Add(resyvalM);
                    varList.Add(expyM);
                    varList.Add(expyvalM);
                    line.SetMatrixXYResExpSamp(varList, 1);
                    line.SetOptimalPC(optimalPC);
                    line.DisableCreateRange();
                    line.SetXAxisText("Samples");
                    line.SetYAxisText("X-Variance");
                    line.SetPlotTitle("Residual Sample Variance");
                    line.SetSelectionModes(false, false, false);
                    line.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(line);
                    if (line != null) {
                        app.GetWorkspace().ReplaceActiveControl(line);
                    }
                }
            } else if (subOption == 6) {
                IMatrix rxM = result.GetMatrix("xresiduals");
                IMatrix ryM = result.GetMatrix("yresiduals");
                IMatrix srxM = result.GetMatrix("studtresiduals");
                CustomLinePlot cvarRow = null;
                if (rxM != null && ryM != null && srxM != null) {
                    cvarRow = new CustomLinePlot();
                    cvarRow.Initialize(app);
                    // plotType is set before the setter. The final argument 1 here and 0 in
                    // sub-option 7 go with the VariableResiduals and SampleResiduals types
                    // respectively.
                    cvarRow.plotType = CustomLinePlot.PlotType.VariableResiduals;
                    cvarRow.SetMatrixResidualsXY(rxM, ryM, srxM, 1);
                    cvarRow.SetOptimalPC(optimalPC);
                    cvarRow.MoveToOptimalPC();
                    cvarRow.SetSelectionModes(false, false, false);
                    cvarRow.SetPlotTitle("Variable Residuals");
                    cvarRow.SetXAxisText("Samples");
                    cvarRow.SetYAxisText("Y-residuals");
                    cvarRow.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(cvarRow);
                }
                if (cvarRow != null) {
                    app.GetWorkspace().ReplaceActiveControl(cvarRow);
                }

            } else if (subOption == 7) {
                IMatrix rxM = result.GetMatrix("xresiduals");
                IMatrix ryM = result.GetMatrix("yresiduals");
                IMatrix srxM = result.GetMatrix("studtresiduals");
                CustomLinePlot cvarRow = null;
                if (rxM != null && ryM != null && srxM != null) {
                    cvarRow = new CustomLinePlot();
                    cvarRow.Initialize(app);
                    cvarRow.plotType = CustomLinePlot.PlotType.SampleResiduals;
                    cvarRow.SetMatrixResidualsXY(rxM, ryM, srxM, 0);
                    cvarRow.SetOptimalPC(optimalPC);
                    cvarRow.MoveToOptimalPC();
                    cvarRow.SetSelectionModes(false, false, false);
                    cvarRow.SetPlotTitle("Sample Residuals");
                    cvarRow.SetXAxisText("Variables");
                    cvarRow.SetYAxisText("X-residuals");
                    cvarRow.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(cvarRow);
                }
                if (cvarRow != null) {
                    app.GetWorkspace().ReplaceActiveControl(cvarRow);
                }
            } else if (subOption == 8) {
                // The sample and variable residuals share one surface chart, fed with the X
                // residuals, Y residuals and studentized residuals.
                IMatrix rxM = result.GetMatrix("xresiduals");
                IMatrix ryM = result.GetMatrix("yresiduals");
                IMatrix srxM = result.GetMatrix("studtresiduals");
                CustomSurfacePlot surface = null;
                if (rxM != null && ryM != null && srxM != null) {
                    surface = new CustomSurfacePlot();
                    surface.Initialize(app);
                    surface.SetSampleAndVariableResiduals(rxM, ryM, srxM);
                    surface.SetPlotTitle("Sample and Variable Residuals");
                    surface.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(surface);
                }
                if (surface != null) {
                    app.GetWorkspace().ReplaceActiveControl(surface);
                }
            } else if (subOption == 9) {
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                // Two vertical panels: slot 0 holds the influence chart, again stored in the
                // shared plot32 field, and slot 1 holds Y residuals against predicted Y.
                plot32 = null;
                expxM = new MatrixTransWrapper(result.GetMatrix("expxcalsamp"));
                resxM = result.GetMatrix("resxcalsamp");
                expyM = new MatrixTransWrapper(result.GetMatrix("expycalsamp"));
                // Here the X explained and both Y calibration matrices are wrapped without range
                // texts, while the X residuals stay unwrapped; sub-option 4 wraps all four with
                // range texts.
                resyM = new MatrixTransWrapper(result.GetMatrix("resycalsamp"));
                IMatrix sampleLeverageMatrix = result.GetMatrix("sampleleverage");
                plot32 = null;
                if (expxM != null && resxM != null && expyM != null && resyM != null) {
                    plot32 = new Custom3DScatterPlot();
                    CustomScatterPlot infPlot = new CustomScatterPlot();
                    infPlot.Initialize(app);
                    infPlot.SetMatrixXYInfluence(sampleLeverageMatrix, resxM, expxM);
                    infPlot.SetOptimalPC(optimalPC);
                    infPlot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    infPlot.EnableSampleGrouping();
                    this.AddResultContextMenu(infPlot);
                    plot32.Initialize(app);
                    plot32.SetInfluencePlot(infPlot, sampleLeverageMatrix, resxM, resyM, expxM, expyM);
                    plot32.DisableCreateRange();
                    plot32.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot32);
                }
                IMatrix yHatCalM = result.GetMatrix("ypredcal");
                IMatrix yHatValM = result.GetMatrix("ypredval");
                IMatrix yresM = result.GetMatrix("yresiduals");
                IMatrix yres2M = result.GetMatrix("studtresiduals");
                plot = null;
                if (yHatCalM != null && yHatValM != null && yresM != null && yres2M != null) {
                    plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    plot.SetMatrixyResvsyPred(yHatCalM, yHatValM, yres2M, yresM);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetSelectionModes(false, false, false);
                    plot.SetPlotTitle("Y-residuals vs. Predicted Y");
                    plot.SetXAxisText("Predicted Y");
                    plot.SetYAxisText("Y-residuals");
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot);
                    plot.EnableSampleGrouping();
                }
                if (plot32 != null) {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot32);
                }
                if (plot != null) {
                    app.GetWorkspace().AddControl(tabIndex, 1, plot);
                }



            } else if (subOption == 10) {
                // Two vertical panels: a normal-probability chart of the residuals in slot 0 and Y
                // residuals against scores in slot 1.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Horizontal2);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                IMatrix yres = result.GetMatrix("yresiduals");
                IMatrix yres2 = result.GetMatrix("studtresiduals");
                CustomCNDPlot cnd = null;
                if (yres != null && yres2 != null) {
                    cnd = new CustomCNDPlot();
                    cnd.Initialize(app);
                    cnd.SetMatrixPatterns(yres, yres2);
                    cnd.SetOptimalPC(optimalPC);
                    cnd.DisableCreateRange();
                    cnd.DisableRegressionLine();
                    cnd.SetHelpLocation("Partial Least Squares", "plots.htm");
                    cnd.EnableSampleGrouping();
                    this.AddResultContextMenu(cnd);
                }
                if (scores != null && yres != null && yres2 != null) {
                    plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    plot.SetMatrixyResvsScores(scores, yres, yres2);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetSelectionModes(false, false, false);
                    plot.SetYAxisText("Y-residuals");
                    plot.SetPlotTitle("Y-residuals vs. Scores");
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot.EnableSampleGrouping();
                    this.AddResultContextMenu(plot);
                }
                if (cnd != null) {
                    app.GetWorkspace().AddControl(tabIndex, 0, cnd);
                }
                if (plot != null) {
                    app.GetWorkspace().AddControl(tabIndex, 1, plot);
                }
            } else if (subOption == 11) {
                // Four panels: influence with Hotelling and Q-residual limits, Q-residual variance
                // against Hotelling T², a Hotelling T² line and a Q-residual line. Each chart that
                // gets built receives the sample outliers, moves to the optimal factor and joins
                // sampleLinker.
                IWorkspace workspace = app.GetWorkspace();
                workspace.SetTabLayout(tabIndex, TabLayout.CustomRows2Cols2);

                IMatrix levM = result.GetMatrix("sampleleverage");
                IMatrix rxM = result.GetMatrix("resxcalsamp");
                expxM = result.GetMatrix("expxcalsamp");
                IMatrix ryM = result.GetMatrix("resycalsamp");
                expyM = result.GetMatrix("expycalsamp");
                IMatrix hotM = result.GetMatrix("hotellingt2lim");
                IMatrix resGlobalMatrixLimit = result.GetMatrix("qreslim");
                IMatrix rxvalM = result.GetMatrix("resxvalsamp");
                IMatrix expxvalM = result.GetMatrix("expxvalsamp");
                IMatrix ryvalM = result.GetMatrix("resyvalsamp");
                IMatrix expyvalM = result.GetMatrix("expyvalsamp");
                plot = null;
                if (levM != null && rxM != null && expxM != null && ryM != null && expyM != null && rxM != null && expxM != null) {
                    plot = new CustomScatterPlot();
                    plot.Initialize(app);
                    // Each calibration sample matrix gets a range text from 2 to its column count;
                    // for example, five columns give "2-5".
                    MatrixTransWrapper rxmtrans = new MatrixTransWrapper(rxM, null, "2-" + rxM.GetSize(1));
                    MatrixTransWrapper expxmtrans = new MatrixTransWrapper(expxM, null, "2-" + expxM.GetSize(1));
                    MatrixTransWrapper rymtrans = new MatrixTransWrapper(ryM, null, "2-" + ryM.GetSize(1));
                    MatrixTransWrapper expymtrans = new MatrixTransWrapper(expyM, null, "2-" + expyM.GetSize(1));
                    plot.SetXAxisText("Leverage");
                    plot.SetYAxisText("Residual X-variance");
                    plot.SetMatrixInfluenceXYHotT2AndQResLimit(levM, rxmtrans, expxmtrans, rymtrans, expymtrans, hotM, resGlobalMatrixLimit);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetSelectionModes(false, false, false);
                    plot.DisableCreateRange();
                    plot.SetPlotTitle("Influence");
                    plot.SetHelpLocation("Principal Components Analysis", "plots.htm");
                    plot.SetSampleOutliers(samOutlierList);
                    plot.MoveToOptimalPC();
                    this.AddResultContextMenu(plot);
                    plot.EnableSampleGrouping();
                    sampleLinker.AddControl(plot);
                }
                // The T² and Q-residual matrices read here are used by the remaining three charts;
                // the limit matrices were read above.
                IMatrix t2Matrix = result.GetMatrix("hotellingt2");
                IMatrix rxMatrix = result.GetMatrix("qresxcalsamp");
                CustomScatterPlot plot2 = null;
                if (t2Matrix != null && rxMatrix != null) {
                    plot2 = new CustomScatterPlot();
                    plot2.Initialize(app);
                    plot2.SetXAxisText("HotellingT2");
                    plot2.SetYAxisText("Q-residual X-variance");
                    plot2.SetMatrixInlierVsHotellingT2(new MatrixTransWrapper(rxMatrix, null, "2-" + rxMatrix.GetSize(1)), resGlobalMatrixLimit, t2Matrix, hotM);
                    plot2.SetSelectionModes(false, false, false);
                    plot2.SetOptimalPC(optimalPC);
                    plot2.DisableCreateRange();
                    plot2.SetPlotTitle("Influence");
                    plot2.SetHelpLocation("Principal Components Analysis", "plots.htm");
                    plot2.SetSampleOutliers(samOutlierList);
                    plot2.MoveToOptimalPC();
                    this.AddResultContextMenu(plot2);
                    plot2.EnableSampleGrouping();
                    sampleLinker.AddControl(plot2);
                }
                IMatrix t2VerMatrix = result.GetMatrix("hotellingt2lim");
                CustomLinePlot line = null;
                if (t2Matrix != null && t2VerMatrix != null) {
                    line = new CustomLinePlot();
                    line.Initialize(app);
                    line.SetXAxisText("Samples");
                    line.SetMatrixPCAHotellingT2(new MatrixTransWrapper(t2Matrix), t2VerMatrix);
                    line.SetSelectionType(SelectionType.MultipleSelection);
                    line.SetPlotTitle("HotellingT2 Statistics");
                    line.SetOptimalPC(optimalPC);
                    line.SetSelectionModes(false, false, false);
                    line.DisableCreateRange();
                    line.SetYAxisText("HotellingT2 Statistics");
                    line.SetHelpLocation("Principal Components Analysis", "plots.htm");
                    line.SetSampleOutliers(samOutlierList);
                    line.MoveToOptimalPC();
                    this.AddResultContextMenu(line);
                    sampleLinker.AddControl(line);
                }
                CustomLinePlot line2 = null;
                if (rxMatrix != null) {
                    line2 = new CustomLinePlot();
                    line2.Initialize(app);
                    line2.SetXAxisText("Samples");
                    // This wrapper also passes the true flag, unlike the Q-residual wrapper for
                    // the chart against T² above.
                    line2.SetMatrixQResidualLimit(new MatrixTransWrapper(rxMatrix, null, "2-" + rxMatrix.GetSize(1), true), resGlobalMatrixLimit);
                    line2.SetSelectionType(SelectionType.MultipleSelection);
                    line2.SetPlotTitle("Q-residuals Sample Variance");
                    line2.SetOptimalPC(optimalPC);
                    line2.SetSelectionModes(false, false, false);
                    line2.DisableCreateRange();
                    line2.SetYAxisText("X-Variance");
                    line2.SetHelpLocation("Principal Components Analysis", "plots.htm");
                    line2.SetSampleOutliers(samOutlierList);
                    line2.MoveToOptimalPC();
                    this.AddResultContextMenu(line2);
                    sampleLinker.AddControl(line2);
                }



                if (plot != null) {
                    workspace.AddControl(tabIndex, 0, plot);
                }
                if (plot2 != null) {
                    workspace.AddControl(tabIndex, 1, plot2);
                }
                if (line != null) {
                    workspace.AddControl(tabIndex, 2, line);
                }
                if (line2 != null) {
                    workspace.AddControl(tabIndex, 3, line2);
                }
                // Returns here, so sub-option 11 never reaches the final return of the method.
                return true;
            } else {
                return false;
            }

            return true;
        }

        public string GetShortName() {
            return "DOEPLSViewer";
        }

        public string GetDescription() {
            return "Viewer to show DOE PLS results";
        }

        public string GetMenuText() {
            return null;
        }

        public string GetHintText() {
            return null;
        }

        /// <summary>
        /// Stores the host application. It must run before SetResult, which takes plot linkers from
        /// the application, and GetCurrentTabIndex returns -1 until it has run.
        /// </summary>
        public bool Initialize(IApplication app) {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type) {
        }

        public void Terminate() {
        }

        public string GetVersion() {
            return "1.0";
        }

        public Image GetIcon() {
            return null;
        }

        public bool Activate(Dictionary<string, string> parameter) {
            return true;
        }
    }
}
