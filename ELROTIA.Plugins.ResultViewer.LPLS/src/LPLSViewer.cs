using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;
using ResultViewerPlots;
using FlexPlots;

namespace ELROTIA.Plugins.ResultViewer {

    /// <summary>
    /// Viewer for displaying the results of an LPLS model.
    /// </summary>
    public class LPLSViewer : IResultViewer, IPlugin {

        private int activeOption = -1;
        private int optimalPC = -1;
        private int tabIndex = -1;

        
        private IApplication app = null;
        private IResult result = null;
        private object tabObj = null;

        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
        private bool menuAdded = false;
        private int[,] xPlotID;
        private int[,] yPlotID;
        private int[,] zPlotID;
        private CustomLinePlot plot11;
        private CustomLinePlot plot12;
        private CustomLinePlot plot13;
        private CustomLinePlot plot14;
        private CustomScatterPlot plot21;
        private CustomScatterPlot plot22;
        private CustomScatterPlot plot23;
        private CustomScatterPlot plot24;


        #region IResultViewer Members


        /// <summary>
        /// Show the results of an LPLS model-calibration.
        /// </summary>
        public bool SetResult(IResult result) {

            // A valid result must have model type lpls
            this.result = result;
            String resultString = result.GetMetadata("modeltype");
            if (resultString.CompareTo("lpls") == 0) {
                // optPC is optional. When it is absent, optimalPC keeps its earlier value, which
                // starts at -1.
                object pc = result.GetMetadata("optPC");
                if (pc != null) {
                    optimalPC = System.Convert.ToInt32(pc.ToString());
                }
                // This needs this.result to be stored already. It must also run before a
                // Correlation Loadings view is built, because the scores plot reads xPlotID,
                // yPlotID and zPlotID.
                CalculatePlotIDValues();
                return true;
            }
            else {
                return false;
            }
        }


        /// <summary>
        /// Gets the result that is loaded into this class.
        /// </summary>
        public IResult GetResult() {
            return this.result;

        }


        /// <summary>
        /// Returns the name of this result viewer.
        /// </summary>
        public string GetName() {
            return "LPLS Viewer";
        }


        /// <summary>
        /// Refreshes the result viewer.
        /// </summary>
        public void Refresh() {
        }


        /// <summary>
        /// Visualizes the LPLS regression result with the given option.
        /// </summary>
        public bool SetActiveView(int option) {
            return SetActiveView(option, 1);
        }


        /// <summary>
        /// Visualizes the LPLS regression result with the given option.
        /// </summary>
        public bool SetActiveView(int option, int subOption) {
            bool result = false;

            // Look the tab up again on every call instead of caching the index, since the tab's
            // position in the workspace can change between calls.
            tabIndex = GetCurrentTabIndex();
            // The tab cannot be found, for example when Initialize has not supplied app yet. The
            // active view is reset so that the next request builds its view again.
            if (tabIndex == -1) {
                activeOption = -1;
                return false;
            }
            switch (option) {
                case 1:
                    // Skip rebuilding when this view is already showing. The plots are cached in
                    // fields, so switching back only re-adds them to the tab.
                    if (activeOption != 1) {
                        result = LPLSOverview();
                    }
                    activeOption = 1;
                    break;
                case 2:
                    if (activeOption != 2) {
                        result = CorrelationLoadings();
                    }
                    activeOption = 2;
                    break;
                case 3:
                    if (activeOption != 3) {
                        result = Correlation();
                    }
                    activeOption = 0;
                    break;
                default:
                    activeOption = -1;
                    result = false;
                    break;
            }

            // Assure that the correct tab is set to current
            app.GetWorkspace().SetCurrentTab(tabIndex);

            return result;
        }


        /// <summary>
        /// Creates the LPLS Overview view.
        /// </summary>
        private bool LPLSOverview() {

            // Set tab in layout option quad
            IWorkspace ws = app.GetWorkspace();
            // The quad layout has to be set before the controls are added into slots 0 to 3.
            ws.SetTabLayout(tabIndex, TabLayout.Quad);

            IMatrix mat1 = result.GetMatrix("expxcaltot");
            IMatrix mat2 = result.GetMatrix("expycaltot");
            IMatrix mat3 = result.GetMatrix("expzcaltot");

            // Explained X-variance
            if (plot11 == null && mat1 != null) {
                plot11 = new CustomLinePlot();
                plot11.Initialize(app);
                plot11.SetMatrix(mat1);
                plot11.DisableMarking();
                plot11.SetOptimalPC(optimalPC);
                plot11.DisableCreateRange();
                plot11.SetPlotTitle("Explained X-variance");
                plot11.SetHelpLocation("LPLS", "plots.htm");
                AddResultContextMenu(plot11);
            }

            // Explained Y-variance
            if (plot12 == null && mat2 != null) {
                plot12 = new CustomLinePlot();
                plot12.Initialize(app);
                plot12.SetMatrix(mat2);
                plot12.DisableMarking();
                plot12.SetOptimalPC(optimalPC);
                plot12.DisableCreateRange();
                plot12.SetPlotTitle("Explained Y-variance");
                plot12.SetHelpLocation("LPLS", "plots.htm");
                AddResultContextMenu(plot12);
            }

            // Explained Z-variance
            if (plot13 == null && mat3 != null) {
                plot13 = new CustomLinePlot();
                plot13.Initialize(app);
                plot13.SetMatrix(mat3);
                plot13.DisableMarking();
                plot13.SetOptimalPC(optimalPC);
                plot13.DisableCreateRange();
                plot13.SetPlotTitle("Explained Z-variance");
                plot13.SetHelpLocation("LPLS", "plots.htm");
                AddResultContextMenu(plot13);
            }

            // Explained variance
            if (plot14 == null && mat1 != null && mat2 != null && mat3 != null) {
                // Create a virtual matrix with all matrices
                VirtualMatrix mat = new VirtualMatrix();
                // The order X, Y, Z here sets the order of the series in the combined plot.
                mat.AddMatrix(mat1);
                mat.AddMatrix(mat2);
                mat.AddMatrix(mat3);
                mat.SetName("Explained variance");
                // Create plot for virtual matrix
                plot14 = new CustomLinePlot();
                plot14.Initialize(app);
                plot14.SetMatrix(mat);
                plot14.DisableMarking();
                plot14.SetOptimalPC(optimalPC);
                plot14.DisableCreateRange();
                plot14.SetPlotTitle("Explained variance");
                plot14.SetHelpLocation("LPLS", "plots.htm");
                AddResultContextMenu(plot14);
            }

            // Add plots to workspace
            if (plot11 != null) {
                // Slots 0 to 3 are the four quadrants of the quad layout.
                ws.AddControl(tabIndex, 0, plot11);
            }
            if (plot12 != null) {
                ws.AddControl(tabIndex, 1, plot12);
            }
            if (plot13 != null) {
                ws.AddControl(tabIndex, 2, plot13);
            }
            if (plot14 != null) {
                ws.AddControl(tabIndex, 3, plot14);
            }

            return true;
        }


        /// <summary>
        /// Creates the Correlation Loadings view.
        /// </summary>
        private bool CorrelationLoadings() {

            IWorkspace ws = app.GetWorkspace();
            ws.SetTabLayout(tabIndex, TabLayout.Quad);

            // X-Scores
            if (plot21 == null) {
                IMatrix mat = result.GetMatrix("xscores");
                if (mat != null) {

                    plot21 = new CustomScatterPlot();
                    plot21.Initialize(app);
                    // Any of these arrays stays null when its explained-variance matrix is absent
                    // from the result.
                    plot21.SetPlotID(xPlotID, yPlotID, zPlotID);
                    plot21.SetMatrix(mat);
                    plot21.DisableMarking();
                    plot21.DisableRegressionLine();
                    plot21.SetOptimalPC(optimalPC);
                    plot21.DisableCreateRange();
                    plot21.SetPlotTitle("Scores");
                    plot21.SetHelpLocation("LPLS", "plots.htm");
                    plot21.EnableSampleGrouping();
                    AddResultContextMenu(plot21);
                }
            }

            // X-Correlation
            if (plot22 == null) {
                IMatrix mat = result.GetMatrix("xcorrelation");
                if (mat != null) {

                    plot22 = new CustomScatterPlot();
                    plot22.Initialize(app);
                    // Correlation loadings use a dedicated matrix setter instead of SetMatrix.
                    plot22.SetMatrixLPLSCorrelation(mat);
                    plot22.DisableMarking();
                    plot22.SetOptimalPC(optimalPC);
                    plot22.DisableRegressionLine();
                    plot22.DisableCreateRange();
                    plot22.SetPlotTitle("X Correlation Loadings");
                    plot22.SetHelpLocation("LPLS", "plots.htm");
                    AddResultContextMenu(plot22);
                }
            }

            // Y-Correlation
            if (plot23 == null) {
                IMatrix mat = result.GetMatrix("yxcorrelation");
                if (mat != null) {

                    plot23 = new CustomScatterPlot();
                    plot23.Initialize(app);
                    plot23.SetMatrixLPLSCorrelation(mat);
                    plot23.DisableMarking();
                    plot23.DisableRegressionLine();
                    plot23.SetOptimalPC(optimalPC);
                    plot23.DisableCreateRange();
                    plot23.SetPlotTitle("Y Correlation Loadings");
                    plot23.SetHelpLocation("LPLS", "plots.htm");
                    AddResultContextMenu(plot23);
                }
            }

            // Z-Correlation
            if (plot24 == null) {
                IMatrix mat = result.GetMatrix("zcorrelation");
                if (mat != null) {

                    plot24 = new CustomScatterPlot();
                    plot24.Initialize(app);
                    plot24.SetMatrixLPLSCorrelation(mat);
                    plot24.DisableMarking();
                    plot24.DisableRegressionLine();
                    plot24.SetOptimalPC(optimalPC);
                    plot24.DisableCreateRange();
                    plot24.SetPlotTitle("Z Correlation Loadings");
                    plot24.SetHelpLocation("LPLS", "plots.htm");
                    AddResultContextMenu(plot24);
                }
            }

            // Add plots to workspace
            if (plot21 != null) {
                ws.AddControl(tabIndex, 0, plot21);
            }
            if (plot22 != null) {
                ws.AddControl(tabIndex, 1, plot22);
            }
            if (plot23 != null) {
                ws.AddControl(tabIndex, 2, plot23);
            }
            if (plot24 != null) {
                ws.AddControl(tabIndex, 3, plot24);
            }

            return true;
        }


        /// <summary>
        /// Presents the Correlation view.
        /// </summary>
        private bool Correlation() {

            CustomScatterPlot plot = null;

            // Collect the correlation matrices
            List<IMatrix> mats = new List<IMatrix>();
            // All four matrices are added even when GetMatrix returns null, so the list always has
            // four entries in this order.
            mats.Add(result.GetMatrix("xcorrelation"));
            mats.Add(result.GetMatrix("yxcorrelation"));
            mats.Add(result.GetMatrix("zcorrelation"));
            mats.Add(result.GetMatrix("ixcorrelation"));
            if (mats != null) {
                // A new plot is created on every call instead of being cached like the quad plots.
                plot = new CustomScatterPlot();
                plot.Initialize(app);
                plot.SetMatrixLPLS(mats);
                plot.DisableMarking();
                plot.SetOptimalPC(optimalPC);
                plot.DisableCreateRange();
                plot.SetPlotTitle("Correlation loadings from L-PLS regression");
                plot.SetHelpLocation("LPLS", "plots.htm");
                AddResultContextMenu(plot);
            }

            if (plot != null) {
                // This view replaces the active control instead of filling the quad layout.
                app.GetWorkspace().ReplaceActiveControl(plot);
            }
            return true;
        }


        /// <summary>
        /// Returns a list of the available viewer-options.
        /// </summary>
        public string[] GetViewerOptions() {
            // The index of each option plus one is the option number that SetActiveView expects.
            string[] options = new string[3];
            options[0] = "LPLS Overview";
            options[1] = "Correlation Loadings";
            options[2] = "Correlation";

            return options;
        }


        /// <summary>
        /// Gets the index of the current visualization option.
        /// </summary>
        public int GetActiveView() {
            return activeOption;
        }


        /// <summary>
        /// Stores the tab object.
        /// </summary>
        public void SetTabInfo(Object tabObject) {
            tabObj = tabObject;
        }


        /// <summary>
        /// Returns the stored tab-object.
        /// </summary>
        public Object GetTabInfo() {
            return tabObj;
        }


        /// <summary>
        /// Special code to handle when this tab gets focus.
        /// </summary>
        public void GotFocus() {
            // Add our menu items
            AddMenu();
        }


        /// <summary>
        /// Special code to handle when this tab losts focus.
        /// </summary>
        public void LostFocus() {
            // Remove our menu items
            RemoveMenu();
        }


        /// <summary>
        /// Add results menu to main app menu.
        /// </summary>
        public void AddMenu() {
            // The menuAdded flag stops repeated focus events from saving the LPLS items as if they
            // were the original items.
            if (!menuAdded) {
                // Store all items of the Plot menu
                this.oldPlotItems.Clear();
                ToolStripItem[] mnu = app.GetMenu().GetMenuItemFromName("mnuPlot");
                // This assumes the main menu always has an item named mnuPlot, and that the first
                // match is a ToolStripMenuItem.
                ToolStripMenuItem topMenu = (ToolStripMenuItem)mnu[0];
                foreach (ToolStripItem tmp in topMenu.DropDownItems) {
                    this.oldPlotItems.Add(tmp);
                }
                // Clear all
                topMenu.DropDownItems.Clear();

                // Add results items
                CreateResultMenu(topMenu);
                // Enable the drop-down explicitly so that the LPLS entries can be used.
                topMenu.DropDown.Enabled = true;

                menuAdded = true;
            }
        }


        /// <summary>
        /// Remove results menu from main app menu.
        /// </summary>
        public void RemoveMenu() {
            // If app is null, there is no menu to touch.
            if (app == null) {
                // This happens when we start the application and just load
                // previously saved results from the project.
                return;
            }

            if (menuAdded) {
                ToolStripItem[] mnu = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topMenu = (ToolStripMenuItem)mnu[0];
                // Remove the LPLS entries and restore the saved items in their original order.
                topMenu.DropDownItems.Clear();
                foreach (ToolStripItem tmp in this.oldPlotItems) {
                    topMenu.DropDownItems.Add(tmp);
                }                              
                // Reset the flag so that the next GotFocus installs the LPLS entries again.
                menuAdded = false;
            }            
        }


        /// <summary>
        /// Adds the results menu to one of the plots
        /// </summary>
        private void AddResultContextMenu(ChartBase plot) {
            // Insert a separator and a results menu
            ContextMenuStrip menu = plot.GetContextMenu();
            // Both inserts go to index 0. The LPLS submenu, inserted second, ends up at the top,
            // with the separator below it and above the plot's own items.
            menu.Items.Insert(0, new ToolStripSeparator());

            ToolStripMenuItem topMenu = new ToolStripMenuItem("LPLS");
            // Each context menu gets its own copy of the items, but every copy calls the same
            // handlers on this viewer.
            CreateResultMenu(topMenu);
            menu.Items.Insert(0, topMenu);
        }


        /// <summary>
        /// Asks the Workspace what the current tab index is.
        /// </summary>
        /// <returns>The current tab index.</returns>
        private int GetCurrentTabIndex() {
            if (app != null) {
                // The workspace resolves the index from the tab object stored by SetTabInfo.
                return app.GetWorkspace().GetTabIndex(tabObj);
            }
            else
                return -1;
        }


        /// <summary>
        /// Allows the creation of column ranges for row selection
        /// based on the user choices in the given plot.
        /// </summary>
        private void AllowCreateRowRange(ChartBase plot) {
            if (plot != null) {
                // A handler is added on every call, so calling this twice on one plot raises
                // CreateRowSet twice for each range.
                plot.EnableCreateRange();
                plot.CreateRangeEvent +=
                    new CreateRangeHandler(CreateRowSet);
            }
        }


        /// <summary>
        /// Allows the creation of row ranges for column selection
        /// based on the user choices in the given plot.
        /// </summary>
        private void AllowCreateColumnRange(ChartBase plot) {
            if (plot != null) {
                plot.EnableCreateRange();
                plot.CreateRangeEvent +=
                    new CreateRangeHandler(CreateColSet);
            }
        }


        /// <summary>
        /// Creates a row range based on the sent in matrix range.
        /// The sent in range has range numbers that relate to the
        /// original (unkeepout-ed) matrix. The row range to be applied
        /// for a plot on the original input matrix thus needs to be
        /// de-keepout-ed before it can be applied.
        /// </summary>
        private void CreateRowSet(MatrixRangeAbstract set, bool onYMatrix) {

            if (set != null) {
                // Ranges are always created on the "x" matrix. The onYMatrix flag is not read
                // here.
                IMatrix mat = result.GetMatrix("x");
                if (mat != null) {
                    // Get the keep-out string from the matrix
                    // 1. Find full range
                    string full = "1-" + mat.GetSize(0);
                    string keepOut = mat.GetKeepOut(0);
                    string keptInRange = RangeParserControl.GetSubtractedRange(
                      full, keepOut);

                    string adjustedRange = RangeParserControl.GetIndexedRanges(
                      keptInRange, set.Range);

                    // Create range
                    MatrixRowRange range = new MatrixRowRange();
                    range.Name = "Row range";
                    range.Range = adjustedRange;

                    // The range is registered both on the matrix and with the application so that
                    // it appears in both places.
                    mat.AddRange(range);
                    app.AddMatrixRange(range);

                }
            }
        }


        /// <summary>
        /// Creates a column range based on the sent in matrix range.
        /// The sent in range has range numbers that relate to the
        /// original (unkeepout-ed) matrix. The column range to be applied
        /// for a plot on the original input matrix thus needs to be
        /// de-keepout-ed before it can be applied.
        /// </summary>
        private void CreateColSet(MatrixRangeAbstract set, bool onYMatrix) {

            if (set != null) {
                IMatrix mat = result.GetMatrix("x");
                if (mat != null) {
                    // Get the keep-out string from the matrix
                    // 1. Find full range
                    string full = "1-" + mat.GetSize(1);
                    string keepOut = mat.GetKeepOut(1);
                    string keptInRange = RangeParserControl.GetSubtractedRange(
                      full, keepOut);

                    string adjustedRange = RangeParserControl.GetIndexedRanges(
                      keptInRange, set.Range);

                    // Create range
                    MatrixColumnRange range = new MatrixColumnRange();
                    range.Name = "Column range";
                    range.Range = adjustedRange;

                    mat.AddRange(range);
                    app.AddMatrixRange(range);

                }
            }
        }


        /// <summary>
        /// Adds the result menu items to the workspace menu.
        /// </summary>
        private void CreateResultMenu(ToolStripMenuItem topMenu) {

            // LPLS Overview
            topMenu.DropDownItems.Add(
                new ToolStripMenuItem(
                "LPLS Overview", null,
                new EventHandler(Overview_OnClick)));

            // Correlation Loadings
            topMenu.DropDownItems.Add(
                new ToolStripMenuItem(
                "Correlation Loadings", null,
                new EventHandler(CorrelationLoadings_OnClick)));

            // Correlation
            topMenu.DropDownItems.Add(
                new ToolStripMenuItem(
                "Correlation", null,
                new EventHandler(Correlation_OnClick)));
        }


        /// <summary>
        /// Calculates the plotID values for the different plots
        /// </summary>
        private void CalculatePlotIDValues() {

            // Calculate X-ID
            IMatrix mat = result.GetMatrix("expxcaltot");
            if (mat != null) {
                // The array has one column fewer than the matrix, because it holds differences
                // between neighbouring columns. A matrix with a single column yields an empty
                // array.
                xPlotID = new int[1, mat.GetSize(1) - 1];
                CalculateExplainedValues(mat, xPlotID, 0);
            }

            // Calculate Y-ID
            mat = result.GetMatrix("expycaltot");
            if (mat != null) {
                yPlotID = new int[1, mat.GetSize(1) - 1];
                CalculateExplainedValues(mat, yPlotID, 0);
            }

            // Calculate Z-ID
            mat = result.GetMatrix("expzcaltot");
            if (mat != null) {
                zPlotID = new int[1, mat.GetSize(1) - 1];
                CalculateExplainedValues(mat, zPlotID, 0);
            }
        }


        /// <summary>
        /// Calculates the explained values in the given plot
        /// </summary>
        private void CalculateExplainedValues(IMatrix mat, int[,] plotID, int index) {

            long numComps = mat.GetSize(1);
            // Column 0 is the starting value that the first difference is measured from.
            double varLastComp = Convert.ToDouble(mat.GetElement(new long[2]{index, 0}));
            double varThisComp = varLastComp;
            for (int i = 1; i < numComps; i++) {
                try {
                    varThisComp = Convert.ToDouble(mat.GetElement(new long[2]{index, i}));
                } catch {
                    // An element that cannot be read or converted counts as zero variance, so the
                    // loop still fills every slot.
                    varThisComp = 0;
                }
                // Each entry is the rounded gain in explained variance from one component to the
                // next. For example, cumulative values 0, 45.3 and 70.1 give 45 and 25.
                plotID[index, i-1] = (int)Math.Round(varThisComp - varLastComp);
                // Carry this value forward so that each difference is taken against the column
                // just before it.
                varLastComp = varThisComp;
            }
        }


        #region Event-handlers


        /// <summary>
        /// Producing a LPLS overview.
        /// </summary>
        private void Overview_OnClick(Object sender, EventArgs e) {
            // Calls with the default sub-option 1.
            SetActiveView(1);
        }


        /// <summary>
        /// Producing a Correlation Loadings
        /// </summary>
        private void CorrelationLoadings_OnClick(Object sender, EventArgs e) {
            SetActiveView(2);
        }


        /// <summary>
        /// Producing a Correlation.
        /// </summary>
        private void Correlation_OnClick(Object sender, EventArgs e) {
            SetActiveView(3);
        }


        #endregion


        #endregion


        #region IPlugin Members

        public string GetShortName() {
            return "LPLSViewer";
        }


        public string GetDescription() {
            return "Viewer to show LPLS models";
        }


        public string GetMenuText() {
            // A null menu text adds no menu entry for this plug-in.
            return null;
        }


        public string GetHintText() {
            return null;
        }

        public bool Initialize(IApplication app) {
            // Store the application here, because every view, menu and tab lookup depends on it.
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type) {

        }

        /// <summary>
        /// Cleans up any used resource before the plugin is removed.
        /// </summary>
        public void Terminate() {

            // Reset result
            app = null;
            result = null;

            // Terminate all used views
            if (plot11 != null) {
                // Each cached plot is terminated only if it was ever built. The plot created by
                // the Correlation view is not kept in a field, so it is not terminated here.
                plot11.Terminate();
            }
            if (plot12 != null) {
                plot12.Terminate();
            }
            if (plot13 != null) {
                plot13.Terminate();
            }
            if (plot14 != null) {
                plot14.Terminate();
            }
            
            if (plot21 != null) {
                plot21.Terminate();
            }
            if (plot22 != null) {
                plot22.Terminate();
            }
            if (plot23 != null) {
                plot23.Terminate();
            }
            if (plot24 != null) {
                plot24.Terminate();
            }
        }


        /// <summary>
        /// Returns the version of the plugin.
        /// </summary>
        public string GetVersion() {
            return "1.0";
        }


        /// <summary>
        /// Gets the plugin icon.
        /// </summary>
        public Image GetIcon() {
            return null;
        }


        /// <summary>
        ///  Runs the plugin.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter) {
            return true;
        }


        public List<int>[] GetMarkedList() {
            throw new Exception("The method or operation is not implemented.");
        }


        #endregion
        
    }
}
