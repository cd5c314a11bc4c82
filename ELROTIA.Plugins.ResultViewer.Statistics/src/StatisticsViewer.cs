/*
 * Shows results whose "modeltype" metadata is "statistics" as plots inside a workspace tab,
 * through the host's plot menu and each plot's context menu. Initialize supplies the application
 * and SetResult supplies the result; both must come before menus are built or views are shown,
 * because those paths use the app and result fields directly. GotFocus swaps the host's "mnuPlot"
 * items for a statistics menu, and LostFocus puts the saved items back. Every menu click goes
 * through SetActiveView(option, subOption), which finds the tab for tabObj and calls one builder.
 * Each builder reads the "Statistics", "x" or "correlation" matrix and places new or cached plot
 * controls in that tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public class StatisticsViewer : IResultViewer, IPlugin
    {
        /// <summary>
        /// Null until Initialize and set back to null by Terminate; RemoveMenu and
        /// GetCurrentTabIndex check for null, while the other paths expect it to be set.
        /// </summary>
        private IApplication app = null;
        private IResult result = null;
        /// <summary>
        /// True while the statistics items are in the host's plot menu. It stops a second GotFocus
        /// from saving the statistics items as the old ones, and it makes RemoveMenu restore only
        /// after AddMenu has replaced the items.
        /// </summary>
        private bool menuAdded = false;
        private object tabObj = null;
        /// <summary>
        /// Plot menu items that were in place before AddMenu cleared the menu, kept so that
        /// RemoveMenu can put them back in the same order.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
        /// <summary>
        /// Value returned by GetActiveView: 2 after the compressed view, 0 after any other view, -1
        /// when no tab was found or the option is unknown. It does not equal the option number that
        /// was passed in.
        /// </summary>
        int activeOption = -1;

        /// <summary>
        /// Refreshed by each SetActiveView before dispatch; Compressed and CrossCorrelation use it
        /// to lay out the tab and add controls.
        /// </summary>
        int tabIndex = -1;

        /// <summary>
        /// Stays -1 unless SetResult finds "optPC" metadata; it is passed to each plot that accepts
        /// an optimal PC.
        /// </summary>
        private int optimalPC = -1;

        /// <summary>
        /// Cached controls for the compressed view, built on the first Compressed call and reused
        /// after that; Terminate terminates them.
        /// </summary>
        private CustomLinePlot plot21 = null;
        private CustomBarPlot plot22 = null;

        public StatisticsViewer()
        {
        }

        /// <summary>
        /// Stores the result before checking its type, so a rejected result is still held and still
        /// returned by GetResult. A null "modeltype" value throws, because CompareTo is called on
        /// it. CompareTo returns 0 only for an equal string, so "statistics" is accepted.
        /// </summary>
        public bool SetResult(IResult result)
        {
            this.result = result;

            string modelType = result.GetMetadata("modeltype");
            if (modelType.CompareTo("statistics") == 0)
            {
                // The metadata object is turned into text and then parsed, so "3" gives optimalPC
                // 3; text that is not an integer makes Convert.ToInt32 throw FormatException.
                object pc = result.GetMetadata("optPC");
                if (pc != null)
                    optimalPC = Convert.ToInt32(pc.ToString());
                return true;
            }
            else
                return false;
        }

        public IResult GetResult()
        {
            return result;
        }

        public string GetName()
        {
            return GetType().Name;
        }

        void IPlugin.Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Uses subOption 1, so option 2 from this overload shows the mean bar plot.
        /// </summary>
        public bool SetActiveView(int option)
        {
            return SetActiveView(option, 1);
        }

		public string[] GetViewerOptions() 
		{
			string[] viewerOptions = new string[]
            {
                "Statistics",
            };

			return viewerOptions;
		}

        public int GetActiveView()
        {
            return activeOption;
        }

        public void SetTabInfo(Object tabObject)
        {
            tabObj = tabObject;
        }

        public object GetTabInfo()
        {
            return tabObj;
        }

        public void GotFocus()
        {
            AddMenu();
        }

        public void LostFocus()
        {
            RemoveMenu();
        }

        /// <summary>
        /// Copies the existing items before clearing the menu; clearing first would lose them. The
        /// first item found under "mnuPlot" must be a ToolStripMenuItem, or the cast throws. The
        /// drop-down is enabled after the statistics tree is built into it.
        /// </summary>
        public void AddMenu()
        {
            if (!menuAdded)
            {
                oldPlotItems.Clear();
                ToolStripItem[] menus = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topPlotMenu = (ToolStripMenuItem)menus[0];

                foreach (ToolStripItem item in topPlotMenu.DropDownItems)
                    oldPlotItems.Add(item);

                topPlotMenu.DropDownItems.Clear();

                CreateResultMenu(topPlotMenu);

                topPlotMenu.DropDown.Enabled = true;
                menuAdded = true;
            }
        }

        /// <summary>
        /// After Terminate, app is null and this returns without restoring the saved items.
        /// Otherwise it removes the statistics items and re-adds the saved ones in their original
        /// order.
        /// </summary>
        public void RemoveMenu()
        {
            if (app == null)
                return;

            if (menuAdded)
            {
                ToolStripItem[] menus = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topPlotMenu = (ToolStripMenuItem)menus[0];

                topPlotMenu.DropDownItems.Clear();

                foreach (ToolStripItem item in oldPlotItems)
                    topPlotMenu.DropDownItems.Add(item);

                menuAdded = false;
            }
        }

        private void AddToolBar()
        {
        }

        private void RemoveToolBar()
        {
        }

        /// <summary>
        /// Returns -1 when there is no application, and SetActiveView treats -1 as "no tab".
        /// </summary>
        private int GetCurrentTabIndex()
        {
            if (app != null)
                return app.GetWorkspace().GetTabIndex(tabObj);
            else
                return -1;
        }

        /// <summary>
        /// Option 1 shows the compressed view, 2 shows a general plot chosen by subOption, 3 shows
        /// scatter effects and 4 shows cross-correlation. For example, the Mean &gt; Matrix click
        /// passes (2, 2), which reaches General(2) and then MeanMatrix, and leaves activeOption at
        /// 0.
        /// </summary>
        private bool SetActiveView(int option, int subOption)
        {
            bool visualized = false;

            tabIndex = GetCurrentTabIndex();

            // Without a tab the method returns before touching the workspace.
            if (tabIndex == -1)
            {
                activeOption = -1;
                return false;
            }

            switch (option)
            {
                case 1:
                    // A repeated Compressed request while activeOption is already 2 adds no plots
                    // and returns false, but the tab is still brought to the front.
                    if (activeOption != 2)
                        visualized = Compressed();
                    activeOption = 2;
                    break;

                case 2:
                    visualized = General(subOption);
                    activeOption = 0;
                    break;

                case 3:
                    visualized = ScatterEffects();
                    activeOption = 0;
                    break;

                case 4:
                    visualized = CrossCorrelation();
                    activeOption = 0;
                    break;

                default:
                    activeOption = -1;
                    visualized = false;
                    break;
            }

            // Runs for every valid tab, including unknown options, so the tab is selected even
            // when nothing was drawn.
            app.GetWorkspace().SetCurrentTab(tabIndex);
            return visualized;
        }

        /// <summary>
        /// Returns true for any subOption, including values outside 1 to 6 that draw nothing.
        /// </summary>
        private bool General(int subOption)
        {
            switch (subOption)
            {
                case 1:
                    MeanBar();
                    break;

                case 2:
                    MeanMatrix();
                    break;

                case 3:
                    StandardDeviationBar();
                    break;

                case 4:
                    StandardDeviationMatrix();
                    break;

                case 5:
                    MeanAndStandardDeviation();
                    break;

                case 6:
                    Quantiles();
                    break;
            }
            return true;
        }

        /// <summary>
        /// Plots the "2" selection of the "Statistics" matrix as bars labelled C1, C2 and so on. A
        /// missing matrix leaves the active control unchanged, but the method still returns true.
        /// </summary>
        bool MeanBar()
        {
            IMatrix mat = result.GetMatrix("Statistics");
            FlexBarPlot plot = null;
            if (mat != null)
            {
                plot = new FlexBarPlot();
                ((IPlugin)plot).Initialize(app);
                plot.SetMatrix(new MatrixTransWrapper(mat, "2", null, true));
                plot.SetOptimalPC(optimalPC);
                plot.SetXAxisLabelPrefix("C");
                plot.SetXAxisText("Variables");
                plot.SetYAxisText("Mean");
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                AddResultContextMenu(plot);
            }
            if (plot != null)
                app.GetWorkspace().ReplaceActiveControl(plot);
            return true;
        }

        /// <summary>
        /// Stacks four matrices as virtual columns: the "2" selection of "Statistics", then three
        /// rows filled with NaN and headed Design, Center and Reference Samples. Each filler row is
        /// mat.GetSize(1) wide, so with a size of 5 each filler holds five NaN values. The result
        /// is drawn as a bar-type surface.
        /// </summary>
        bool MeanMatrix()
        {
            IMatrix mat = result.GetMatrix("Statistics");
            FlexSurfacePlot plot = null;
            if (mat != null)
            {
                plot = new FlexSurfacePlot();
                ((IPlugin)plot).Initialize(app);

                VirtualMatrix vmat = new VirtualMatrix(MatrixAttachType.VirtualColumn);
                MatrixTransWrapper meanoriMat = new MatrixTransWrapper(mat, "2", null, true);
                IMatrix designMat = GetMissingValueMatrix((int)mat.GetSize(1), "Design Samples");
                IMatrix centerMat = GetMissingValueMatrix((int)mat.GetSize(1), "Center Samples");
                IMatrix referenceMat = GetMissingValueMatrix((int)mat.GetSize(1), "Reference Samples");
                vmat.AddMatrix(meanoriMat);
                vmat.AddMatrix(designMat);
                vmat.AddMatrix(centerMat);
                vmat.AddMatrix(referenceMat);

                plot.SetMatrix(vmat);
                plot.SetPlotTitle("Mean");
                plot.SetOptimalPC(optimalPC);
                plot.MakeBarType();
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                AddResultContextMenu(plot);
            }
            if (plot != null)
                app.GetWorkspace().ReplaceActiveControl(plot);
            return true;
        }

        /// <summary>
        /// Same as MeanBar, but it reads the "6" selection of the "Statistics" matrix and labels
        /// the Y axis for standard deviation.
        /// </summary>
        bool StandardDeviationBar()
        {
            IMatrix mat = result.GetMatrix("Statistics");
            FlexBarPlot plot = null;
            if (mat != null)
            {
                plot = new FlexBarPlot();
                ((IPlugin)plot).Initialize(app);
                plot.SetMatrix(new MatrixTransWrapper(mat, "6", null, true));
                plot.SetOptimalPC(optimalPC);
                plot.SetXAxisLabelPrefix("C");
                plot.SetXAxisText("Variables");
                plot.SetYAxisText("Standard Deviation");
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                AddResultContextMenu(plot);
            }
            if (plot != null)
                app.GetWorkspace().ReplaceActiveControl(plot);
            return true;
        }

        /// <summary>
        /// Same layout as MeanMatrix, built on the "6" selection instead of the "2" selection.
        /// </summary>
        bool StandardDeviationMatrix()
        {
            IMatrix mat = result.GetMatrix("Statistics");
            FlexSurfacePlot plot = null;
            if (mat != null)
            {
                plot = new FlexSurfacePlot();
                ((IPlugin)plot).Initialize(app);

                VirtualMatrix vmat = new VirtualMatrix(MatrixAttachType.VirtualColumn);
                MatrixTransWrapper stdMat = new MatrixTransWrapper(mat, "6", null, true);
                IMatrix designMat = GetMissingValueMatrix((int)mat.GetSize(1), "Design Samples");
                IMatrix centerMat = GetMissingValueMatrix((int)mat.GetSize(1), "Center Samples");
                IMatrix referenceMat = GetMissingValueMatrix((int)mat.GetSize(1), "Reference Samples");
                vmat.AddMatrix(stdMat);
                vmat.AddMatrix(designMat);
                vmat.AddMatrix(centerMat);
                vmat.AddMatrix(referenceMat);

                plot.SetMatrix(vmat);
                plot.SetPlotTitle("Standard Deviation");
                plot.SetOptimalPC(optimalPC);
                plot.MakeBarType();
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                AddResultContextMenu(plot);
            }
            if (plot != null)
                app.GetWorkspace().ReplaceActiveControl(plot);
            return true;
        }

        /// <summary>
        /// Builds a 1 x colSize REAL matrix with one header level whose single entry is rowHeader,
        /// and every cell set to NaN. For colSize 3, cells (0,0), (0,1) and (0,2) are NaN; colSize
        /// 0 gives a matrix with no cells. The matrix is returned inside a MatrixTransWrapper.
        /// </summary>
        IMatrix GetMissingValueMatrix(int colSize, string rowHeader)
        {
            Matrix mat = new Matrix(rowHeader, DataType.REAL, new long[] { 1, colSize });
            mat.SetHeaderCount(0, 1);
            mat.SetHeader(0, 0, 0, rowHeader);
            for (int i = 0; i < colSize; i++)
                mat.SetElement(double.NaN, new long[] { 0, i });

            return new MatrixTransWrapper(mat);
        }

        /// <summary>
        /// Hands the whole "Statistics" matrix to the bar plot, which picks out the mean and
        /// standard deviation values itself. Sample grouping is switched on.
        /// </summary>
        bool MeanAndStandardDeviation()
        {
            IMatrix mat = result.GetMatrix("Statistics");
            CustomBarPlot plot = null;
            if (mat != null)
            {
                plot = new CustomBarPlot();
                ((IPlugin)plot).Initialize(app);
                plot.SetMeanAndStandardDeviation(mat);
                plot.SetXAxisLabelPrefix("C");
                plot.SetXAxisText("Variables");
                plot.SetYAxisText("Mean and SDev");
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                plot.EnableSampleGrouping();
                AddResultContextMenu(plot);
            }
            if (plot != null)
                app.GetWorkspace().ReplaceActiveControl(plot);
            return true;
        }

        /// <summary>
        /// Hands the whole "Statistics" matrix to a line plot that draws quantiles per variable.
        /// </summary>
        bool Quantiles()
        {
            IMatrix mat = result.GetMatrix("Statistics");
            CustomLinePlot plot = null;
            if (mat != null)
            {
                plot = new CustomLinePlot();
                ((IPlugin)plot).Initialize(app);
                plot.SetQuantiles(mat);
                plot.SetXAxisText("Variables");
                plot.SetYAxisText("Quantiles");
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                plot.EnableSampleGrouping();
                AddResultContextMenu(plot);
            }
            if (plot != null)
                app.GetWorkspace().ReplaceActiveControl(plot);
            return true;
        }

        /// <summary>
        /// Sets the tab to two vertical columns and puts the quantile plot in slot 0 and the mean
        /// and SD plot in slot 1. Both also receive the "x" matrix as input data. The plots are
        /// built only on the first call, from the result held at that time. Later calls re-add the
        /// same instances without reading the result again.
        /// </summary>
        bool Compressed()
        {
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TWO_COLUMNS);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.VERTICAL);
            IMatrix mat = result.GetMatrix("Statistics");
            if (plot21 == null && mat != null)
            {
                plot21 = new CustomLinePlot();
                ((IPlugin)plot21).Initialize(app);
                plot21.SetInputDataMatrix(result.GetMatrix("x"));
                plot21.SetQuantiles(mat);
                plot21.SetXAxisText("Variables");
                plot21.SetYAxisText("Quantiles");
                plot21.SetHelpLocation("Univariate statistics", "plots.htm");
                plot21.EnableSampleGrouping();
                AddResultContextMenu(plot21);
            }
            if (plot22 == null && mat != null)
            {
                plot22 = new CustomBarPlot();
                ((IPlugin)plot22).Initialize(app);
                plot22.SetInputDataMatrix(result.GetMatrix("x"));
                plot22.SetMeanAndStandardDeviation(mat);
                plot22.SetXAxisLabelPrefix("C");
                plot22.SetXAxisText("Variables");
                plot22.SetYAxisText("Mean and SDev");
                plot22.SetHelpLocation("Univariate statistics", "plots.htm");
                plot22.EnableSampleGrouping();
                AddResultContextMenu(plot22);
            }
            if (plot21 != null)
                app.GetWorkspace().AddControl(tabIndex, 0, plot21);

            if (plot22 != null)
                app.GetWorkspace().AddControl(tabIndex, 1, plot22);
            return true;
        }

        /// <summary>
        /// Needs both the "Statistics" and "x" matrices, and draws nothing if either one is
        /// missing. The "2" selection of the statistics matrix is paired with the wrapped "x"
        /// matrix, and the X axis is labelled Mean.
        /// </summary>
        bool ScatterEffects()
        {
            IMatrix inputMat = result.GetMatrix("Statistics");
            IMatrix orgMat = result.GetMatrix("x");
            CustomScatterPlot plot = null;
            if (inputMat != null && orgMat != null)
            {
                plot = new CustomScatterPlot();
                ((IPlugin)plot).Initialize(app);
                plot.SetMatrixScatterEffects(new MatrixTransWrapper(inputMat, "2", null, true), new MatrixTransWrapper(orgMat));
                plot.SetPlotTitle("Scatter Effects");
                plot.SetXAxisText("Mean");
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                AddResultContextMenu(plot);
            }
            if (plot != null)
                app.GetWorkspace().ReplaceActiveControl(plot);
            return true;
        }

        /// <summary>
        /// Uses the same two-column vertical layout as Compressed. Both controls receive the same
        /// "correlation" matrix: a bar-type surface plot goes in slot 0, and a line plot in
        /// numerical mode with its graphical view disabled goes in slot 1. New controls are created
        /// on each call.
        /// </summary>
        bool CrossCorrelation()
        {
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TWO_COLUMNS);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.VERTICAL);
            IMatrix mat = result.GetMatrix("correlation");
            FlexSurfacePlot plot = null;
            FlexLinePlot plot1 = null;
            if (mat != null)
            {
                plot = new FlexSurfacePlot();
                ((IPlugin)plot).Initialize(app);
                plot.SetMatrix(mat);
                plot.SetPlotTitle("Cross Correlation");
                plot.SetOptimalPC(optimalPC);
                plot.MakeBarType();
                plot.SetHelpLocation("Univariate statistics", "plots.htm");
                AddResultContextMenu(plot);
                plot1 = new FlexLinePlot();
                ((IPlugin)plot1).Initialize(app);
                plot1.SetMatrix(mat);
                plot1.SetPlotTitle("Cross Correlation");
                plot1.SwitchToNumericalMode();
                plot1.DisableGraphicalView();
                plot1.SetHelpLocation("Univariate statistics", "plots.htm");
                AddResultContextMenu(plot1);
            }
            if (plot != null)
                app.GetWorkspace().AddControl(tabIndex, 0, plot);

            if (plot1 != null)
                app.GetWorkspace().AddControl(tabIndex, 1, plot1);
            return true;
        }

        /// <summary>
        /// Returns the matrix wrapped with the one-argument MatrixTransWrapper constructor, the
        /// same wrapping GetMissingValueMatrix uses.
        /// </summary>
        private IMatrix TransposeMatrix(IMatrix mat)
        {
            IMatrix transposeMat = new MatrixTransWrapper(mat);
            return transposeMat;
        }

        /// <summary>
        /// Inserts a separator at index 0 and then the "Statistics" item at index 0. The menu
        /// therefore starts with Statistics, then the separator, then the plot's own items. A plot
        /// with no context menu is left unchanged.
        /// </summary>
        void AddResultContextMenu(ChartBase plot)
        {
            ContextMenuStrip conMenu = plot.GetContextMenu();
            if (conMenu != null)
            {
                conMenu.Items.Insert(0, new ToolStripSeparator());
                ToolStripMenuItem result = new ToolStripMenuItem("Statistics");
                CreateResultMenu(result);
                conMenu.Items.Insert(0, result);
            }
        }

        /// <summary>
        /// Same insertion as the ChartBase overload, for a context menu strip passed in directly.
        /// </summary>
        void AddResultContextMenu(ContextMenuStrip conMenu)
        {
            if (conMenu != null)
            {
                conMenu.Items.Insert(0, new ToolStripSeparator());
                ToolStripMenuItem result = new ToolStripMenuItem("Statistics");
                CreateResultMenu(result);
                conMenu.Items.Insert(0, result);
            }
        }

        /// <summary>
        /// Builds this tree: Compressed; General with Mean (Bar, Matrix), Standard Deviation (Bar,
        /// Matrix), Mean and Standard Deviation, and Quantiles; and Scatter Effects.
        /// Cross-Correlation is added only when the result has a "correlation" matrix. The result
        /// must be set first, because it is read here.
        /// </summary>
        void CreateResultMenu(ToolStripMenuItem topMenu)
        {
            ToolStripMenuItem compItem = new ToolStripMenuItem("Compressed", null, new EventHandler(Compressed_OnClick));
            topMenu.DropDownItems.Add(compItem);

            ToolStripMenuItem genItem = new ToolStripMenuItem("General");
            ToolStripMenuItem meanItem = new ToolStripMenuItem("Mean");
            meanItem.DropDownItems.Add(new ToolStripMenuItem("Bar", null, new EventHandler(MeanBar_OnClick)));
            meanItem.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(MeanMatrix_OnClick)));
            genItem.DropDownItems.Add(meanItem);


            ToolStripMenuItem stdItem = new ToolStripMenuItem("Standard Deviation");
            stdItem.DropDownItems.Add(new ToolStripMenuItem("Bar", null, new EventHandler(StandardDeviationBar_OnClick)));
            stdItem.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(StandardDeviationMatrix_OnClick)));
            genItem.DropDownItems.Add(stdItem);

            genItem.DropDownItems.Add(new ToolStripMenuItem("Mean and Standard Deviation", null, new EventHandler(MeanAndStandardDeviation_OnClick)));
            genItem.DropDownItems.Add(new ToolStripMenuItem("Quantiles", null, new EventHandler(Quantiles_OnClick)));
            topMenu.DropDownItems.Add(genItem);

            ToolStripMenuItem scatItem = new ToolStripMenuItem("Scatter Effects", null, new EventHandler(ScatterEffects_OnClick));
            topMenu.DropDownItems.Add(scatItem);

            IMatrix corMat = result.GetMatrix("correlation");
            if (corMat != null)
            {
                ToolStripMenuItem corItem = new ToolStripMenuItem("Cross-Correlation", null, new EventHandler(CrossCorrelation_OnClick));
                topMenu.DropDownItems.Add(corItem);
            }
        }

        /// <summary>
        /// The six General handlers pass option 2 with subOptions 1 to 6, which match the cases in
        /// General.
        /// </summary>
        private void MeanBar_OnClick(object sender, EventArgs e)
        {
            SetActiveView(2, 1);
        }

        private void MeanMatrix_OnClick(object sender, EventArgs e)
        {
            SetActiveView(2, 2);
        }

        private void StandardDeviationBar_OnClick(object sender, EventArgs e)
        {
            SetActiveView(2, 3);
        }

        private void StandardDeviationMatrix_OnClick(object sender, EventArgs e)
        {
            SetActiveView(2, 4);
        }

        private void MeanAndStandardDeviation_OnClick(object sender, EventArgs e)
        {
            SetActiveView(2, 5);
        }

        private void Quantiles_OnClick(object sender, EventArgs e)
        {
            SetActiveView(2, 6);
        }

        /// <summary>
        /// Goes through the public overload; option 1 does not use the subOption of 1 that the
        /// overload passes.
        /// </summary>
        private void Compressed_OnClick(object sender, EventArgs e)
        {
            SetActiveView(1);
        }

        private void ScatterEffects_OnClick(object sender, EventArgs e)
        {
            SetActiveView(3);
        }

        private void CrossCorrelation_OnClick(object sender, EventArgs e)
        {
            SetActiveView(4);
        }

        #region IPlugin Members
        public string GetShortName()
        {
            return "StatisticsViewer";
        }

        public string GetDescription()
        {
            return "Viewer to show Statistics models";
        }

        public string GetMenuText()
        {
            return null;
        }

        public string GetHintText()
        {
            return null;
        }

        /// <summary>
        /// Only stores the application reference and always reports success; menus and views depend
        /// on it.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// Clears result and app before terminating the cached compressed plots. Controls created
        /// by the other views are not kept here, so they are not terminated.
        /// </summary>
        public void Terminate()
        {
            result = null;
            app = null;
            if(plot21 != null)
                plot21.Terminate();
            if (plot22 != null)
                plot22.Terminate();
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return null;
        }

        /// <summary>
        /// Does no work with the parameters and always reports success.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public void Refresh()
        {
        }

        public List<int>[] GetMarkedList()
        {
            return null;
        }
        #endregion
    }
}
