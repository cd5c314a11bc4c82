/*
 * Shows a design-of-experiments analysis result as a set of named views, each a layout of plots
 * and tables placed into the panels of one workspace tab. The host supplies the application
 * through Initialize, then calls SetResult to store the result and build the Design from its ANOVA
 * matrix, then GetViewerOptions to fill the visible and full option lists. SetActiveView, the Plot
 * menu entries and each control's "DOE" context submenu all pick a view by its 1-based position in
 * the visible list. Each view method reads named matrices from the result, creates controls, links
 * related ones through the application's plot linker and adds them to panels, keeping the controls
 * in fields that several views share. GotFocus and LostFocus swap this viewer's entries into the
 * application's Plot menu and restore the previous entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Plugins.MatrixViewer;

// Object models
using ELROTIA.Interfaces;

using XPeriment;
using ResultViewerPlots;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Holds one result at a time; the view state below only has meaning for that result and for
    /// the tab handle given through SetTabInfo.
    /// </summary>
    public class DOEViewer : IResultViewer, IPlugin
    {
        // Interface to the Unscrambler
        private IApplication app;

        // Class variables
        private IResult result;
        /// <summary>
        /// Opaque tab handle from SetTabInfo; the workspace resolves it to an index at the start of
        /// every SetActiveView call, and several views pass it back to SetCurrentTab.
        /// </summary>
        private object tabObj;
        /// <summary>
        /// Plot menu entries that were present when this viewer's entries were swapped in;
        /// RemoveMenu puts them back in this order.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
        /// <summary>
        /// Number of the view on screen in lstAllOptions numbering (1 to 12), or -1 for none;
        /// SetActiveView compares against it to skip rebuilding the view already shown.
        /// </summary>
        private int activeOption = -1;
        /// <summary>
        /// Workspace index of this viewer's tab as last resolved by SetActiveView; every view
        /// method uses it to set layouts and place controls.
        /// </summary>
        private int tabIndex = -1;
        /// <summary>
        /// Response count from the "responsecount" metadata, handed to each grid setter.
        /// </summary>
        private int resCount;
        /// <summary>
        /// True while this viewer's entries occupy the Plot menu; it keeps a second AddMenu from
        /// stashing this viewer's own entries as the old ones, and a RemoveMenu without AddMenu
        /// from clearing the menu.
        /// </summary>
        private bool menuAdded;
        /// <summary>
        /// Controls live in fields rather than locals, and several views assign the same field
        /// (plot1, plotbar, grid2, grid3, grid4), so a field can still hold a control built by the
        /// view shown before.
        /// </summary>
        private CustomLinePlot plot1;
        private CustomDOEGrid grid2;
        private CustomDOEGrid grid3;
        private CustomDOEGrid grid4;
        private CustomScatterPlot plot2;
        private CustomCNDPlot cndplot1;
        private CustomHistogramplot histPlot1;
        private CustomBarPlot plotbar;
        /// <summary>
        /// Built in SetResult from the ANOVA matrix; GetViewerOptions, CreateResultMenu,
        /// IsResponseSurfaceAllowed and GetEffects all read it, so SetResult must have found an
        /// ANOVA matrix before any of them runs.
        /// </summary>
        private Design des;
        /// <summary>
        /// Summary matrix taken in SetResult; CubePlot and Anovaview read this field, while Effects
        /// and Overview fetch their own copy into a local of the same name.
        /// </summary>
        private IMatrix summary;
        /// <summary>
        /// ANOVA matrix taken in SetResult; its dimension 2 headers are used as the response names
        /// by MComparison and CubePlot.
        /// </summary>
        private IMatrix anova;
        private Custom3DScatterPlot cubePlot;
        private CustomSurfacePlot plotSurface;
        private ResponseSurfaceCtrl resCtrl;
        private CustomLinePlot mulComPlot;
        private CustomDOEGrid diagonalTable;
        private CustomDOEGrid groupTable;
        private CustomDOEGrid errTable;
        /// <summary>
        /// Cached result of IsResponseSurfaceAllowed taken in GetViewerOptions; Anovaview reads
        /// this copy, while CreateResultMenu and Response_OnClick compute the test again.
        /// </summary>
        private bool responseSurfaceAllowed = false;
        /// <summary>
        /// Raw "ismulcomp" metadata string; the multiple comparison view is offered only when it
        /// equals "True" exactly, in that letter case.
        /// </summary>
        private string isMulComp = String.Empty;
        private Custom3DScatterPlot cubePlot2;
        private CustomScatterPlot plotPred;

        /// <summary>
        /// Names of the views actually offered, in menu order; callers address a view by its
        /// 1-based position in this list.
        /// </summary>
        private List<string> lstoptions = new List<string>();
        /// <summary>
        /// Every view name in a fixed order whose 1-based positions are the case numbers of
        /// SetActiveView; "Response surface" (12) is only appended when allowed.
        /// </summary>
        private List<string> lstAllOptions = new List<string>();
        
        #region Implements IResultViewer

        /// <summary>
        /// Stores the result, reads its metadata and builds the design, returning true only for the
        /// "doe" model type; the fields are set even when it returns false.
        /// </summary>
        public bool SetResult(IResult result)
        {
            this.result = result;
            // The converted count is the resCount passed to every grid built later.
            resCount = Convert.ToInt32(result.GetMetadata("responsecount"));
            string modeltype = result.GetMetadata("modeltype");
            isMulComp = result.GetMetadata("ismulcomp");
            #region Design and its view
            if (result != null && result.GetMatrix("anova") != null)
            {
                anova = result.GetMatrix("anova");
                // The design comes from the design XML carried by the ANOVA matrix plus the
                // application's user name, so Initialize must already have set app.
                des = new Design(anova.GetDesignXML(), app.GetUserName());
                //to colour all factors and effects, should show name, then regenerate the design
                DisplayMode dislayMode = des.getDisplayMode();
                if (dislayMode == DisplayMode.None)
                {
                    des.setDisplayMode(DisplayMode.Name);
                    des.regenerate();
                    
                }
                result.AddDesign((object)des);
            }
            #endregion

            summary = result.GetMatrix("summary");
            // CompareTo gives 0 only for a string equal to "doe", so any other model type, for
            // example "pls", yields false.
            if (modeltype.CompareTo("doe") == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
   
        public IResult GetResult()
        {
            return result;
        }
    
        public string GetName()
        {
            return "DOE Viewer";
        }

        public void Refresh()
        {

        }

        /// <summary>
        /// Delegates with a sub option of 1; option is a 1-based position in lstoptions.
        /// </summary>
        public bool SetActiveView(int option)
        {
            return SetActiveView(option, 1);
        }
        /// <summary>
        /// Linear search that turns a view name into its 1-based position in lstAllOptions, which
        /// is the case number in SetActiveView; an unknown name gives -1, and duplicate names
        /// resolve to the first match.
        /// </summary>
        private int GetIndex(string str)
        {
            for(int i=0; i<lstAllOptions.Count; i++)
            {
                if (lstAllOptions[i] == str)
                {
                    return i+1;
                }
            }
            return -1;
        }
        /// <summary>
        /// Shows the view at 1-based position option of the visible list in this viewer's tab and
        /// returns whether a view was built.
        /// </summary>
        public bool SetActiveView(int option, int subOption)
        {
            bool isSuccess = false;
            // When the workspace no longer knows tabObj, or app is null, the active view is
            // cleared and false is returned before any list lookup.
            tabIndex = GetCurrentTabIndex();
            if (tabIndex == -1)
            {
                activeOption = -1;
                return false;
            }

            // Requires GetViewerOptions to have filled lstoptions and option to lie in 1..Count,
            // otherwise the indexer throws ArgumentOutOfRangeException. Example: a mixture design
            // without multiple comparison but with response surface shows the seven fixed entries,
            // then Error table, Predicted vs. Reference and Response surface; option 8 gives
            // "Error table", which GetIndex maps to 9, so ErrorTable runs.
            string st = lstoptions[option - 1];
            option = GetIndex(st);
            
            
            // Each case rebuilds only when a different view is active; asking for the current view
            // again leaves the tab as it is and returns false, since isSuccess keeps its starting
            // value.
            switch (option)
            {
                case 1: {
                    if (activeOption != 1)
                    {
                        isSuccess = Anovaview();
                    }
                    activeOption = 1;
                    break;
                }
                case 2: {
                    if (activeOption != 2)
                    {
                        isSuccess = Overview();
                    }
                    activeOption = 2;
                    break;
                }
                case 3: {
                    if (activeOption != 3)
                    {
                        isSuccess = Residualsview();
                    }
                    activeOption = 3;
                    break;
                }
                case 4: {
                    if (activeOption != 4)
                    {
                        isSuccess = AnovaTable();
                    }
                    activeOption = 4;
                    break;
                }
                case 5: {
                    if (activeOption != 5)
                    {
                        isSuccess = Diagnostics();
                    }
                    activeOption = 5;
                    break;
                }
                case 6: {
                    if (activeOption != 6)
                    {
                        isSuccess = BCoeffs();
                    }
                    activeOption = 6;
                    break;
                }
                case 7: {
                    if (activeOption != 7)
                    {
                        isSuccess = Effects();
                    }
                    activeOption = 7;
                    break;
                }

                case 8: {
                    if (activeOption != 8)
                    {
                        isSuccess = CubePlot();
                    }
                    activeOption = 8;
                    break;
                }
                case 9:
                    {
                        if (activeOption != 9)
                        {
                            isSuccess = ErrorTable();
                        }
                        activeOption = 9;
                        break;
                    }
                case 10:
                    {
                        if (activeOption != 10)
                        {
                            isSuccess = PredvsMeasured();
                        }
                        activeOption = 10;
                        break;
                    }
                case 11:
                    {
                        if (activeOption != 11)
                        {
                            isSuccess = MComparison();
                        }
                        activeOption = 11;
                        break;
                    }
                case 12:
                    {
                        // This case has no guard, so the response surface is rebuilt on every
                        // request; ResponseSurface places it beside the active panel, so a
                        // repeated request in a 2x2 tab can add a copy in the other column.
                        isSuccess = ResponseSurface();
                        activeOption = 12;
                        break;
                    }
                default: {
                    // Reached when GetIndex returned -1, which clears the active view.
                    activeOption = -1;
                    isSuccess = false;
                    break;
                }
               
                
            }
            
            // The tab is reselected after the view method changed its layout and controls,
            // whatever the outcome.
            app.GetWorkspace().SetCurrentTab(tabIndex);
            return isSuccess;
        }

        /// <summary>
        /// Method to get available viewer options.
        /// </summary>
        /// <returns>String array of options</returns>
        public string[] GetViewerOptions()
        {
            // Reads des, so SetResult must have run; the cached value is what Anovaview later
            // uses.
            responseSurfaceAllowed = IsResponseSurfaceAllowed();

            // The order of these calls defines the case numbers in SetActiveView, so inserting or
            // moving a name shifts every later case. Both lists are only appended to here, so each
            // call adds another copy of every name.
            lstAllOptions.Add("ANOVA overview");
            lstAllOptions.Add("Effect and B-coefficient overview");
            lstAllOptions.Add("Residuals overview");
            lstAllOptions.Add("ANOVA table");
            lstAllOptions.Add("Diagnostics");
            lstAllOptions.Add("B coefficients");
            
            lstAllOptions.Add("Effect visualisation");
            lstAllOptions.Add("Cube plot");
            lstAllOptions.Add("Error table");
            lstAllOptions.Add("Predicted vs. Reference");
            lstAllOptions.Add("Multiple comparison");
            if (responseSurfaceAllowed)
            {
                lstAllOptions.Add("Response surface");
            }
  
            // The first seven visible entries are always present and in the same order as the full
            // list, so positions 1 to 7 match in both lists; only later positions differ.
            lstoptions.Add("ANOVA overview");
            lstoptions.Add("Effect and B-coefficient overview");
            lstoptions.Add("Residuals overview");
            lstoptions.Add("ANOVA table");
            lstoptions.Add("Diagnostics");
            lstoptions.Add("B coefficients");
            lstoptions.Add("Effect visualisation");
            // Cube plot is left out for mixture and for central composite or Box-Behnken designs,
            // matched by exact type name; when present it is always position 8.
            if ((des.getTypeName() != "Mixture") && (des.getTypeName() != "Central Composite or Box-Behnken"))
                lstoptions.Add("Cube plot");
            lstoptions.Add("Error table");
            lstoptions.Add("Predicted vs. Reference");
            // Any value other than exactly "True", including "true" or a missing entry, leaves
            // Multiple comparison out.
            if (isMulComp == "True")
            {
                lstoptions.Add("Multiple comparison");
            }
            if (responseSurfaceAllowed)
            {
                lstoptions.Add("Response surface");
            }
            return lstoptions.ToArray();
        }

        /// <summary>
        /// Returns lstAllOptions numbering, not the visible position: with no cube plot, an active
        /// Error table reports 9 although it sits at position 8 in the visible list.
        /// </summary>
        public int GetActiveView()
        {
            return activeOption;
        }

        public void SetTabInfo(object tabObject)
        {
            // Must be set before SetActiveView, which resolves this handle to the tab index.
            tabObj = tabObject;
        }

        public object GetTabInfo()
        {
            return tabObj;
        }

        public void GotFocus()
        {
            // Swaps this viewer's entries into the Plot menu while its window has the focus.
            AddMenu();
        }

        public void LostFocus()
        {
            // Puts the previous Plot menu entries back when the focus leaves.
            RemoveMenu();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Replaces the Plot menu entries with this viewer's view entries, keeping the old ones for
        /// RemoveMenu.
        /// </summary>
        public void AddMenu()
        {
            if (!menuAdded)
            {
                // Cleared first, so only the entries found at the latest swap-in are restored.
                oldPlotItems.Clear();
                ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
                // The first match for "mnuPlot" is taken as the Plot menu; the cast throws
                // InvalidCastException if that match is not a ToolStripMenuItem.
                ToolStripMenuItem mnuPlot = (ToolStripMenuItem)items[0];

                // Store old items in case we need to restore them later
                foreach (ToolStripItem item in mnuPlot.DropDownItems)
                {
                    oldPlotItems.Add(item);
                }

                // Clear out existing items
                mnuPlot.DropDownItems.Clear();

                // Create new items here
                CreateResultMenu(mnuPlot);


                // Make it enabled so we can see the New Viewer menu option and change the icons
                mnuPlot.DropDown.Enabled = true;

                // Set last, so a failure above leaves the flag false and a later AddMenu tries
                // again.
                menuAdded = true;
            }
        }

        /// <summary>
        /// Called from Unscrambler when this window loses the focus,
        /// either when a new window gets focus or when switching 
        /// process step which will hide the workspace window.
        /// </summary>
        public void RemoveMenu()
        {
            // Only acts after AddMenu; this viewer's entries are cleared before the stashed ones
            // are re-added, so the two sets never mix.
            if (menuAdded)
            {
                ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem mnuPlot = (ToolStripMenuItem)items[0];
                mnuPlot.DropDownItems.Clear();

                // Restore the old drop down items
                foreach (ToolStripItem item in oldPlotItems)
                {
                    mnuPlot.DropDownItems.Add(item);
                }

                menuAdded = false;
            }
        }

        /// <summary>
        /// Retrieves the current tab.
        /// </summary>
        /// <returns>Tab index if found, otherwise -1.</returns>
        private int GetCurrentTabIndex()
        {
            // A null app gives -1, which SetActiveView treats as a missing tab.
            if (app != null)
            {
                return app.GetWorkspace().GetTabIndex(tabObj);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Adds a menu of active result options to the plot menu. 
        /// </summary>
        /// <param name="topMenu">Top menu</param>
        private void CreateResultMenu(ToolStripMenuItem topMenu)
        {
            // Used both for the Plot menu and for each control's "DOE" submenu; every call builds
            // new items, and it applies the same filters as GetViewerOptions so each entry lines
            // up with the position its handler computes.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("ANOVA overview", null, this.AnovaView_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Effect and B-coefficient overview", null, this.Overview_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Residuals overview", null, this.Residualsview_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("ANOVA table", null, this.AnovaTable_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Diagnostics", null, this.Diagnostics_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("B coefficients", null, this.BCoeffs_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Effect visualisation", null, this.Effects_OnClick));
            if ((des.getTypeName() != "Mixture") && (des.getTypeName() != "Central Composite or Box-Behnken"))
                topMenu.DropDownItems.Add(new ToolStripMenuItem("Cube plot", null, this.CubePlot_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Error table", null, this.ErrorTable_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Predicted vs. Reference", null, this.PredvsMeasured_OnClick));
            if (isMulComp == "True")
                topMenu.DropDownItems.Add(new ToolStripMenuItem("Multiple comparison", null, this.MComparison_OnClick));
            // The test is computed again here rather than read from responseSurfaceAllowed.
            if (IsResponseSurfaceAllowed())
            {
                topMenu.DropDownItems.Add(new ToolStripMenuItem("Response surface", null, this.Response_OnClick));
            }
        }

        private void Overview_OnClick(object sender, EventArgs e)
        {
           // Positions 2 to 8 are passed as constants in these handlers because the first seven
           // visible entries never change; for example 2 is always "Effect and B-coefficient
           // overview".
           SetActiveView(2);
        }

        private void AnovaView_OnClick(object sender, EventArgs e)
        {
            int indexinlst = lstoptions.BinarySearch("ANOVA overview");
            SetActiveView(indexinlst+1);
        }
        private void Residualsview_OnClick(object sender, EventArgs e)
        {
            SetActiveView(3);
        }
        private void AnovaTable_OnClick(object sender, EventArgs e)
        {
            SetActiveView(4);
        }
        private void BCoeffs_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6);
        }
        private void Effects_OnClick(object sender, EventArgs e)
        {
            SetActiveView(7);
        }
        private void MComparison_OnClick(object sender, EventArgs e)
        {
            // The position of Multiple comparison varies: for a non-mixture design the cube plot
            // occupies 8, so Error table is 9, Predicted vs. Reference 10 and Multiple comparison
            // 11.
            SetActiveView(lstoptions.IndexOf("Multiple comparison") + 1);
        }
       

        private void Response_OnClick(object sender, EventArgs e)
        {
            // The check is repeated so the lookup only runs when the entry is offered; a missing
            // name would give IndexOf's -1 plus 1, that is 0, which SetActiveView cannot index.
            if (IsResponseSurfaceAllowed())
            {
                // IndexOf is 0-based, so 1 is added to give the 1-based position in the
                // visible list.
                int indexinlst = lstoptions.IndexOf("Response surface") + 1;
                SetActiveView(indexinlst);
            }
        }

        private void PredvsMeasured_OnClick(object sender, EventArgs e)
        {
            // IndexOf is 0-based, so 1 is added to give the 1-based position in the visible
            // list.
            int indexinlst = lstoptions.IndexOf("Predicted vs. Reference") + 1;
            SetActiveView(indexinlst);
        }

        private void CubePlot_OnClick(object sender, EventArgs e)
        {
            // 8 is correct whenever this item exists, because CreateResultMenu adds it under the
            // same test that puts Cube plot straight after the seven fixed entries.
            SetActiveView(8);
        }

        private void ErrorTable_OnClick(object sender, EventArgs e)
        {
            // IndexOf is 0-based, so 1 is added to give the 1-based position in the visible
            // list.
            int indexinlst=lstoptions.IndexOf("Error table") + 1;
            SetActiveView(indexinlst);
        }
        private void Diagnostics_OnClick(object sender, EventArgs e)
        {
            SetActiveView(5);
        }
        
        /// <summary>
        /// Add the DOE context menu.
        /// </summary>
        /// <param name="plot"></param>
        private void AddResultContextMenu(ChartBase plot)
        {
            // Controls without a context menu get nothing; otherwise a "DOE" submenu is inserted
            // at index 0, above the control's own entries.
            ContextMenuStrip m = plot.GetContextMenu();
            if (m != null)
            {
                ToolStripMenuItem doe = new ToolStripMenuItem("DOE");
                CreateResultMenu(doe);
                m.Items.Insert(0, doe);
            }
        }
        /// <summary>
        /// Same insertion as the chart overload, for grid controls.
        /// </summary>
        private void AddResultContextMenu(CustomDOEGrid plot)
        {
            ContextMenuStrip m = plot.GetContextMenu();
            if (m != null)
            {
                ToolStripMenuItem doe = new ToolStripMenuItem("DOE");
                CreateResultMenu(doe);
                m.Items.Insert(0, doe);
            }
        }
        /// <summary>
        /// Builds the effect visualisation: an effect line plot and the effect summary grid in a
        /// two-panel vertical tab, linked through the plot linker.
        /// </summary>
        private bool Effects()
        {
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TwoByOne);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
            List<IMatrix> clist = new List<IMatrix>();
            IMatrix summary = result.GetMatrix("summary");
            IMatrix analysis = result.GetMatrix("analysis");
            IMatrix effectmat = result.GetMatrix("effectmat");
            #region Effect plot
            // The plot needs both matrices; the summary's dimension 0 headers, index 0 and index
            // 1, are passed with the design to label the effects.
            if ((effectmat != null) && (summary != null))
            {
                object[] added_summary_headers = summary.GetHeaders(0, 0);
                object[] added_summary_headers1 = summary.GetHeaders(0, 1);

                plot1 = new CustomLinePlot();
                plot1.Initialize(app);
                plot1.SetMatrixDOEAnalysis(effectmat, added_summary_headers, added_summary_headers1, des);


                plot1.SetSelectionModes(false, false, false);
                plot1.ChangePlotType(2);
                plot1.ResetToAutoScale();
                AddResultContextMenu(plot1);
            }
            #endregion
            #region Summary table of effects
            if (summary != null)
            {
                grid3 = new CustomDOEGrid(app);
                grid3.SetSummaryMatrix(summary, resCount);
                AddResultContextMenu(grid3);
            }
            #endregion
            #region Link both plots
            // Linking happens only when both controls exist; a single control is added unlinked.
            if ((plot1 != null) && (grid3 != null))
            {
                IPlotLinker p = app.GetPlotLinker();
                p.AddControl(plot1);
                p.AddControl(grid3);

            }
            #endregion
            #region Add to Viewer
            // Plot goes to panel 0 and grid to panel 1 of the two-panel layout set above.
            if (plot1 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 0, plot1);
            }
            if (grid3 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 1, grid3);
            }

            #endregion
            return true;
        }
        /// <summary>
        /// Allows a response surface when enough single-character effect ids belong to continuous
        /// variables. Example: continuous A and B with category C give a count of 2, enough for a
        /// non-mixture design unless it uses discrete ANOVA; a mixture design needs at least 3.
        /// </summary>
        private bool IsResponseSurfaceAllowed()
        {
            bool responseSurfAllowed = true;
            string[] effects = GetEffects(0);
            int count = 0;
            for (int i = 0; i < effects.Length; i++)
            {
                // Only ids exactly one character long are counted; a variable the design cannot
                // find is skipped.
                if (effects[i].Length == 1)
                {
                    Variable v = des.getVariable(effects[i]);
                    if ((v != null) && (v.getLeveltype() == LevelType.Continous))
                    {
                        count++;
                    }
                }
            }
            // The mixture test uses the exact type name; every other type needs two continuous
            // factors and no discrete ANOVA.
            if (des.getTypeName() == "Mixture")
            {
                responseSurfAllowed = count >= 3;
            }
            else
            {
                responseSurfAllowed = (count >= 2) && (!des.useDiscreteAnova());
            }
            return responseSurfAllowed;
        }
       
        /// <summary>
        /// Builds the multiple comparison view in a 2x2 tab: a comparison plot, the diagonal and
        /// group tables for each qualitative factor and response, and the B-coefficient grid.
        /// </summary>
        private bool MComparison()
        {
            IWorkspace w = app.GetWorkspace();
            w.SetTabLayout(tabIndex, TabLayout.TwoByTwo);
            
            
            IMatrix effectmat = result.GetMatrix("effectmat");

            
            IMatrix bcoeffs = result.GetMatrix("bcoeffs");

            string[] effects = GetEffects(0);
            Variable vr = null;
            List<string> qLevel = new List<string>();
            List<string> qLevelNames = new List<string>();
            int i;
            // Collects the ids and display names of qualitative single-character factors, in
            // design order; the two lists stay index-aligned.
            for (i = 0; i < effects.Length; i++)
            {
                if (effects[i].Length == 1)
                {
                    vr = des.getVariable(effects[i]);
                    if (vr.getLeveltype() == LevelType.Qualitative)
                    {
                        qLevel.Add(effects[i]);
                        qLevelNames.Add(vr.getName());
                    }
                }
            }
            List<IMatrix> grpcalmat = new List<IMatrix>();
            List<IMatrix> critmat = new List<IMatrix>();
            List<IMatrix> diagmat = new List<IMatrix>();

            object[] respnames = anova.GetHeaders(2, 0);

            if (qLevel.Count>0)
            {
                for (int j = 0; j < qLevel.Count; j++)
                {
                    for (int k = 0; k < respnames.Length; k++)
                    {
                        // Matrix names join factor id, response name and a suffix, so factor "C"
                        // with response "Y1" gives "CY1group", "CY1critical" and "CY1diagonal".
                        // Entries are added even when GetMatrix returns null, keeping all three
                        // lists in factor-major order: factor j, response k sits at j times the
                        // response count plus k.
                        string cmtnameg = qLevel[j] + respnames[k] + "group";
                        IMatrix cmatg = result.GetMatrix(cmtnameg);
                        grpcalmat.Add(cmatg);

                        string cmtnamec = qLevel[j] + respnames[k] + "critical";
                        IMatrix cmatc = result.GetMatrix(cmtnamec);
                        critmat.Add(cmatc);

                        string cmtnamed = qLevel[j] + respnames[k] + "diagonal";
                        IMatrix cmatd = result.GetMatrix(cmtnamed);
                        diagmat.Add(cmatd);
                        
                    }
                }

            }

            // Because null matrices are still added, critmat is non-empty whenever there is at
            // least one qualitative factor and one response name.
            if (critmat.Count > 0 && qLevel.Count > 0)
            {
                mulComPlot = new CustomLinePlot();
                mulComPlot.Initialize(app);
                mulComPlot.SetMatrixMulComparison(grpcalmat, critmat, effectmat, respnames, qLevel, qLevelNames);


                mulComPlot.ChangePlotType(4);
                mulComPlot.SetSelectionModes(false, false, false);

                //Show numerical value option is not supported perfectly. no need to have. as this is visualization
                mulComPlot.DisableNumericalView();
                AddResultContextMenu(mulComPlot);
            }

            if (qLevel.Count > 0)
            {
                diagonalTable = new CustomDOEGrid(app);

                // The same setter fills both tables: the diagonal matrices with 0 and, below, the
                // group matrices with 1.
                diagonalTable.SetDiagonalTable(diagmat, respnames, qLevel, 0, qLevelNames);
                AddResultContextMenu(diagonalTable);
            }
            if (qLevel.Count > 0)
            {
                groupTable = new CustomDOEGrid(app);

                groupTable.SetDiagonalTable(grpcalmat, respnames, qLevel, 1, qLevelNames);
                AddResultContextMenu(groupTable);
            }

            if (bcoeffs != null)
            {
                grid4 = new CustomDOEGrid(app);

                // Same grid setup as in BCoeffs and Overview.
                grid4.SetMatrixB0(bcoeffs, resCount, 5, 3);
                AddResultContextMenu(grid4);
            }

            // Plot goes to panel 0, diagonal table 1, group table 2, B-coefficient grid 3.
            if (mulComPlot != null)
            {
                w.AddControl(tabIndex, 0, mulComPlot);
            }
            if (diagonalTable != null)
            {
                w.AddControl(tabIndex, 1, diagonalTable);
            }
            if (groupTable != null)
            {
                w.AddControl(tabIndex, 2, groupTable);
            }
            if (grid4 != null)
            {
                w.AddControl(tabIndex, 3, grid4);
            }
            return true;
        }

        /// <summary>
        /// Returns the id of each quantitative variable of the design in the design's order; a
        /// design with none gives an empty array, which makes IsResponseSurfaceAllowed return
        /// false.
        /// </summary>
        private string[] GetEffects(int index)
        {
            ArrayList varList = des.getVariables(VariableType.Quantitative);
            string[] effects = new string[varList.Count];

            for (int i = 0; i < varList.Count; i++)
            {
                effects[i] = ((Variable)varList[i]).getId();
            }
            return effects;
        }

        /// <summary>
        /// Builds the response surface plot and its control and places them as a pair, either
        /// beside the active panel in a 2x2 tab or filling a two-panel tab.
        /// </summary>
        private bool ResponseSurface()
        {
            TabLayout layout = app.GetWorkspace().GetTabLayout(tabIndex);
            // A 2x2 tab is kept so the pair can share it with other controls; any other layout is
            // replaced by a vertical two-panel one.
            if (layout != TabLayout.TwoByTwo)
            {
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TwoByOne);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

            }
            string[] effects = GetEffects(0);
            plotSurface = new CustomSurfacePlot();
            plotSurface.Initialize(app);
            AddResultContextMenu(plotSurface);

            IMatrix responseMatrix = result.GetMatrix("responsematrix");
            IMatrix bcoeffs = result.GetMatrix("bcoeffs");
            IMatrix meansMat = result.GetMatrix("means");

            // Per-key min;max ranges of the response matrix, handed with its dimension 1 headers
            // and the effect ids to the control.
            Dictionary<int, string> dicRange = GetDicResponse(responseMatrix);
            object[] rows = responseMatrix.GetHeaders(1, 0);
            object[] columns = responseMatrix.GetHeaders(1, 1);
            resCtrl = new ResponseSurfaceCtrl(app, des);
            resCtrl.SetResponseValues(rows, columns, dicRange, effects);
            // The control is given the plot before the surface is set, so the plot is available
            // when the B-coefficients and means arrive.
            resCtrl.SetResponsePlot(plotSurface);
            resCtrl.SetResponseSurface(bcoeffs, meansMat);
            int activePanel = app.GetWorkspace().GetActivePanelIndex();
            int pos1 = 0, pos2 = 1;
            // layout is the value read before any change, so a tab that was 1x1 takes the else
            // branch with the new two-panel layout.
            if (layout == TabLayout.TwoByTwo)
            {
                // The pair fills the column of the active panel: active panel 0 or 2 uses panels 0
                // and 2, panel 1 or 3 uses 1 and 3; any other index keeps the defaults 0 and 1.
                if (activePanel == 0 || activePanel == 2)
                {
                    pos1 = 0;
                    pos2 = 2;
                }
                else if (activePanel == 1 || activePanel == 3)
                {
                    pos1 = 1;
                    pos2 = 3;

                }
                app.GetWorkspace().AddControl(tabIndex, pos1, plotSurface);
                app.GetWorkspace().AddControl(tabIndex, pos2, resCtrl);
            }
            else
            {
                if (plotSurface != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 0, plotSurface);
                }
                if (resCtrl != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 1, resCtrl);
                }
            }            
            return true;
        }

        /// <summary>
        /// Shows the cube plot by replacing the control in the active panel of this tab, leaving
        /// the layout and other panels untouched.
        /// </summary>
        private bool CubePlot()
        {
            // Effect names come from the summary field's dimension 0 headers and response names
            // from the ANOVA field's dimension 2 headers, both set in SetResult.
            object[] effectnames = summary.GetHeaders(0, 0);
            object[] responsenames = anova.GetHeaders(2, 0);

            cubePlot = new Custom3DScatterPlot();
            cubePlot.Initialize(app);
            cubePlot.SetCubePlot(effectnames, responsenames, des);
            cubePlot.DisableNumericalView();
            AddResultContextMenu(cubePlot);
            if (cubePlot != null)
            {
                // The tab is made current before ReplaceActiveControl, which acts on the current
                // tab.
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().ReplaceActiveControl(cubePlot);
                return true;
            }

            return true;
            
        }

        /// <summary>
        /// Replaces the active panel's control with a predicted versus reference scatter plot; with
        /// no diagnostics matrix nothing changes, yet true is still returned.
        /// </summary>
        private bool PredvsMeasured()
        {
            IMatrix diagnostics = result.GetMatrix("diagnostics");
            if (diagnostics != null)
            {
                plotPred = new CustomScatterPlot();
                plotPred.Initialize(app);
                plotPred.SetMatrixDOEPredvsMeasured(diagnostics);
                plotPred.SetPlotTitle("Predicted vs. Reference");
                AddResultContextMenu(plotPred);
                if (plotPred != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plotPred);
                    return true;
                }
            }

            return true;

        }

        /// <summary>
        /// Replaces the active panel's control with a grid of the "error" matrix; with no such
        /// matrix nothing changes, yet true is still returned.
        /// </summary>
        private bool ErrorTable()
        {
            IMatrix matri = result.GetMatrix("error");
            if (matri != null)
            {
                errTable = new CustomDOEGrid(app);
                errTable.SetDOEMatrix(matri);
                AddResultContextMenu(errTable);
                if (errTable != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(errTable);
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps each index along dimension 1 of the matrix to "min;max" of the values along
        /// dimension 0. Example: values 2.5, 1.0 and 4.0 under key 0 give "1;4".
        /// </summary>
        private Dictionary<int, string> GetDicResponse(IMatrix resMat)
        {
            double val1 = 0, val2 = 0, val;
            Dictionary<int, string> dicRes = new Dictionary<int, string>();
            int numResults = Convert.ToInt32(resMat.GetSize(1));
            int numTests = Convert.ToInt32(resMat.GetSize(0));
            for (int row = 0; row < numResults; row++)
            {
                for (int col = 0; col < numTests; col++)
                {
                    // Elements are addressed with the dimension 0 index first, so col walks
                    // dimension 0 and row walks dimension 1.
                    val = Convert.ToDouble(resMat.GetElement(new long[] { col, row}));
                    // The first value of each key resets both bounds, so one key's range never
                    // carries into the next; if dimension 0 is empty the entry repeats the
                    // previous key's range, or "0;0" for key 0.
                    if (col == 0)
                    {
                        val1 = val;
                        val2 = val;
                    }
                    if (val < val1)
                    {
                        val1 = val;
                    }
                    if (val > val2)
                    {
                        val2 = val;
                    }
                }
                // Numbers are formatted with the current culture; the semicolon does not clash
                // with a comma decimal separator.
                dicRes.Add(row, val1.ToString() + ";" + val2.ToString());
            }
            return dicRes;
        }
        
        /// <summary>
        /// Shows the B-coefficients as a bar plot and a grid in a vertical two-panel tab, linked
        /// when both exist.
        /// </summary>
        private bool BCoeffs()
        {
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TwoByOne);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
            
            result.GetMatrix("anova");
            
            IMatrix bcoeffs = result.GetMatrix("bcoeffs");

            if (bcoeffs != null)
            {
                plotbar = new CustomBarPlot();
                plotbar.Initialize(app);
                plotbar.SetMatrixBCoeffs(bcoeffs);
                AddResultContextMenu(plotbar);
            }

            if (bcoeffs != null)
            {
                grid4 = new CustomDOEGrid(app);
                
                grid4.SetMatrixB0(bcoeffs, resCount, 5, 3);
                AddResultContextMenu(grid4);
            }

            if (plotbar != null && grid4 != null)
            {
                IPlotLinker p = app.GetPlotLinker();
                p.AddControl(plotbar);
                p.AddControl(grid4);
            }
            // Bar plot goes to panel 0 and grid to panel 1.
            if (plotbar != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 0, plotbar);
            }

            if (grid4 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 1, grid4);
            }

            return true;
        }

        /// <summary>
        /// Shows the ANOVA table alone in a one-panel tab, reading the matrix again into a local
        /// rather than using the field.
        /// </summary>
        private bool AnovaTable()
        {
            IWorkspace w = app.GetWorkspace();
            w.SetTabLayout(tabIndex, TabLayout.OneByOne);
            
            IMatrix anova = result.GetMatrix("anova");

            if (anova != null)
            {
                grid2 = new CustomDOEGrid(app);
                grid2.SetAnovaTable(anova, resCount, des);
                AddResultContextMenu(grid2);                
            }
            if (grid2 != null)
            {
                // The tab is made current before the grid is added at panel 0.
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, grid2);
            }

            return true;
        }

        /// <summary>
        /// Shows the diagnostics table alone in a one-panel tab, storing the grid in grid2, the
        /// same field AnovaTable and Anovaview use.
        /// </summary>
        private bool Diagnostics()
        {
            IWorkspace w = app.GetWorkspace();
            w.SetTabLayout(tabIndex, TabLayout.OneByOne);

            IMatrix diagnostics = result.GetMatrix("diagnostics");
            if (diagnostics != null)
            {
                grid2 = new CustomDOEGrid(app);
                grid2.SetDiagnosticsTable(diagnostics, resCount);
                AddResultContextMenu(grid2);
            }
            if (grid2 != null)
            {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, grid2);
            }

            return true;
        }

        /// <summary>
        /// Builds the effect and B-coefficient overview in a 2x2 tab, linking effect plot with
        /// summary grid and bar plot with B-coefficient grid as two separate pairs.
        /// </summary>
        private bool Overview()
        {
            IWorkspace w = app.GetWorkspace();
            w.SetTabLayout(tabIndex, TabLayout.TwoByTwo);

            IMatrix bcoeffs = result.GetMatrix("bcoeffs");
            IMatrix summary = result.GetMatrix("summary");

            IMatrix analysis = result.GetMatrix("analysis");
            IMatrix anova = result.GetMatrix("anova");

            IMatrix effectmat = result.GetMatrix("effectmat");

            #region Effect plot
            if ((effectmat != null) && (summary != null))
            {
                object[] added_summary_headers = summary.GetHeaders(0, 0);
                object[] added_summary_headers2 = summary.GetHeaders(0, 1);

                plot1 = new CustomLinePlot();
                plot1.Initialize(app);
                plot1.SetMatrixDOEAnalysis(effectmat, added_summary_headers, added_summary_headers2, des);


                plot1.SetSelectionModes(false, false, false);
                plot1.ChangePlotType(2);
                plot1.ResetToAutoScale();
                AddResultContextMenu(plot1);
            }
            #endregion
            #region B-Coeffs
            if (bcoeffs != null)
            {
                plotbar = new CustomBarPlot();
                plotbar.Initialize(app);
                plotbar.SetMatrixBCoeffs(bcoeffs);
                AddResultContextMenu(plotbar);
            }
            
            if (bcoeffs != null)
            {
                grid4 = new CustomDOEGrid(app);
                
                grid4.SetMatrixB0(bcoeffs, resCount, 5, 3);
                AddResultContextMenu(grid4);
            }
            #endregion
            #region Summary table of effects
            if (summary != null)
            {
                grid3 = new CustomDOEGrid(app);
                grid3.SetSummaryMatrix(summary, resCount);
                AddResultContextMenu(grid3);
            }
            #endregion
            #region Link both plots
            if ((plot1 != null) && (grid3 != null))
            {
                IPlotLinker p = app.GetPlotLinker();
                p.AddControl(plot1);
                p.AddControl(grid3);
                
            }
            // Each pair is linked on its own, so the bar plot pair is linked even if the effect
            // pair is missing.
            if ((plotbar != null) && (grid4 != null))
            {
                IPlotLinker p = app.GetPlotLinker();
                p.AddControl(plotbar);
                p.AddControl(grid4);

            }
            #endregion
            #region Add to Viewer
            // Bar plot goes to panel 0, effect plot 1, B-coefficient grid 2, summary grid 3.
            if (plotbar != null)
            {
                w.AddControl(tabIndex, 0, plotbar);
            }
            if (plot1 != null)
            {
                w.AddControl(tabIndex, 1, plot1);
            }
            if (grid4 != null)
            {
                w.AddControl(tabIndex, 2, grid4);
            }
            if (grid3 != null)
            {
                w.AddControl(tabIndex, 3, grid3);
            }

            #endregion
            return true;
        }

        /// <summary>
        /// Builds the ANOVA overview in a 2x2 tab: ANOVA table and diagnostics grid in the left
        /// column, and in the right column either the response surface pair or the effect plot with
        /// its summary grid.
        /// </summary>
        private bool Anovaview()
        {
            IWorkspace w = app.GetWorkspace();
            w.SetTabLayout(tabIndex, TabLayout.TwoByTwo);

            IMatrix bcoeffs = result.GetMatrix("bcoeffs");
            IMatrix analysis = result.GetMatrix("analysis");
            IMatrix diagnostics = result.GetMatrix("diagnostics");

            IMatrix effectmat = result.GetMatrix("effectmat");

            #region Anova table
            // Uses the ANOVA field from SetResult, unlike AnovaTable, which fetches it again.
            if (anova != null)
            {
                grid2 = new CustomDOEGrid(app); 
                grid2.SetAnovaTable(anova, resCount, des);
                AddResultContextMenu(grid2);
            }
            #endregion
            #region Diagnostics
            if (diagnostics != null)
            {
                // The diagnostics grid is stored in grid4, the field the B-coefficient views also
                // use.
                grid4 = new CustomDOEGrid(app);
                grid4.SetDiagnosticsTable(diagnostics, resCount);
                AddResultContextMenu(grid4);
            }
            #endregion
            #region Both Cases - Effect summary table and Effect Line plot or Response plot and response CTRL
            // Only mixture and central composite or Box-Behnken designs can show a response
            // surface here; all other types take the effect plot path.
            if ((des.getTypeName() == "Mixture")||(des.getTypeName() == "Central Composite or Box-Behnken"))
            {
                // Reads the value cached by GetViewerOptions rather than testing again.
                if (responseSurfaceAllowed)
                {
                    string[] effects = GetEffects(0);
                    plotSurface = new CustomSurfacePlot();
                    plotSurface.Initialize(app);
                    AddResultContextMenu(plotSurface);

                    IMatrix responseMatrix = result.GetMatrix("responsematrix");
                    IMatrix bcoeffsMat = result.GetMatrix("bcoeffs");
                    IMatrix meansMat = result.GetMatrix("means");

                    // Same construction as ResponseSurface, but the placement below is fixed at
                    // panels 1 and 3.
                    Dictionary<int, string> dicRange = GetDicResponse(responseMatrix);
                    object[] rows = responseMatrix.GetHeaders(1, 0);
                    object[] columns = responseMatrix.GetHeaders(1, 1);
                    resCtrl = new ResponseSurfaceCtrl(app, des);
                    resCtrl.SetResponseValues(rows, columns, dicRange, effects);
                    resCtrl.SetResponsePlot(plotSurface);
                    resCtrl.SetResponseSurface(bcoeffsMat, meansMat);
                }
                else
                {
                    if (effectmat != null && summary != null)
                    {
                        object[] effectnames = summary.GetHeaders(0, 0);
                        object[] responsenames = summary.GetHeaders(0, 1);
                        plot1 = new CustomLinePlot();
                        plot1.Initialize(app);
                        plot1.SetMatrixDOEAnalysis(effectmat, effectnames, responsenames, des);

                        plot1.SetSelectionModes(false, false, false);
                        plot1.ChangePlotType(2);
                        plot1.ResetToAutoScale();
                        AddResultContextMenu(plot1);
                    }
                    if (summary != null)
                    {
                        grid3 = new CustomDOEGrid(app);
                        grid3.SetSummaryMatrix(summary, resCount);
                        AddResultContextMenu(grid3);
                    }
                }
            }
            else
            {
                if (effectmat != null && summary != null)
                {
                    object[] effectnames = summary.GetHeaders(0, 0);
                    object[] responsenames = summary.GetHeaders(0, 1);
                    plot1 = new CustomLinePlot();
                    plot1.Initialize(app);
                    plot1.SetMatrixDOEAnalysis(effectmat, effectnames, responsenames, des);

                    plot1.SetSelectionModes(false, false, false);
                    plot1.ChangePlotType(2);
                    plot1.ResetToAutoScale();
                    AddResultContextMenu(plot1);
                }
                if (summary != null)
                {
                    grid3 = new CustomDOEGrid(app);
                    grid3.SetSummaryMatrix(summary, resCount);
                    AddResultContextMenu(grid3);
                }
            }
            #endregion
            #region Add to Viewer (2cases - Cube designs - Effect/summary table, diagnostics
            // ANOVA table goes to panel 0 and diagnostics grid to panel 2; the right column is
            // filled below.
            if (grid2 != null)
            {
                w.AddControl(tabIndex, 0, grid2);
            }
           
            if (grid4 != null)
            {
                w.AddControl(tabIndex, 2, grid4);
            }
            #endregion

            #region Both - Response - Surface plot and Response Ctrl when response css allowed
            // The same design test is repeated so that placement follows the branch taken when the
            // controls were built.
            if ((des.getTypeName() == "Mixture")||(des.getTypeName() == "Central Composite or Box-Behnken"))
            {
                if (responseSurfaceAllowed)
                {
                    if (plotSurface != null)
                    {
                        w.AddControl(tabIndex, 1, plotSurface);
                    }
                    if (resCtrl != null)
                    {
                        w.AddControl(tabIndex, 3, resCtrl);
                    }
                }
                else
                {
                    // Effect plot and summary grid are linked only when both exist, then placed at
                    // panels 1 and 3.
                    if (plot1 != null && grid3 != null)
                    {
                        IPlotLinker p = app.GetPlotLinker();
                        p.AddControl(plot1);
                        p.AddControl(grid3);
                    }
                    #region Add to Viewer (Summary and Effect for non-cube designs)

                    if (plot1 != null)
                    {
                        w.AddControl(tabIndex, 1, plot1);
                    }
                    if (grid3 != null)
                    {
                        w.AddControl(tabIndex, 3, grid3);
                    }
                    #endregion
                }
            }
            else
            {
                // Non-mixture designs use the same effect plot and summary placement as the branch
                // without a response surface.
                if (plot1 != null && grid3 != null)
                {
                    IPlotLinker p = app.GetPlotLinker();
                    p.AddControl(plot1);
                    p.AddControl(grid3);
                }
                #region Add to Viewer (Summary and Effect for non-cube designs)

                if (plot1 != null)
                {
                    w.AddControl(tabIndex, 1, plot1);
                }
                if (grid3 != null)
                {
                    w.AddControl(tabIndex, 3, grid3);
                }
                #endregion
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Builds four residual plots from the diagnostics matrix in a 2x2 tab and links all four
        /// through the plot linker.
        /// </summary>
        private bool Residualsview()
        {
            IWorkspace w = app.GetWorkspace();
            w.SetTabLayout(tabIndex, TabLayout.TwoByTwo);
            
            IMatrix diagnostics = result.GetMatrix("diagnostics");

            if (diagnostics != null)
            {
                cndplot1 = new CustomCNDPlot();
                cndplot1.Initialize(app);
                cndplot1.SetMatrixYresidualDOE(diagnostics);
                cndplot1.SetSelectionModes(false, false, false);
                AddResultContextMenu(cndplot1);
            }

            if (diagnostics != null)
            {
                plot2 = new CustomScatterPlot();
                plot2.Initialize(app);
                plot2.SetMatrixYResvsYPredDOE(diagnostics);
                plot2.SetSelectionModes(false, false, false);
                AddResultContextMenu(plot2);
            }

            if (diagnostics != null)
            {
                histPlot1 = new CustomHistogramplot();
                histPlot1.Initialize(app);
                histPlot1.SetMatrixYresidualsDOE(diagnostics);
                histPlot1.SetSelectionModes(false, false, false);
                AddResultContextMenu(histPlot1);
            }

            if (diagnostics != null)
            {
                plot1 = new CustomLinePlot();
                plot1.Initialize(app);
                plot1.SetMatrixDOEResVSExp(diagnostics);
                plot1.SetSelectionModes(false, false, false);
                plot1.ChangePlotType(2);
                AddResultContextMenu(plot1);
            }

          
            // Linking needs all four controls; with any missing, the others are placed without
            // linking.
            if (plot1 != null && plot2 != null && histPlot1 != null && cndplot1 != null)
            {
                IPlotLinker p = app.GetPlotLinker();
                p.AddControl(plot1);
                p.AddControl(plot2);
                p.AddControl(histPlot1);
                p.AddControl(cndplot1);
            }

            #region Add to Viewer
            // CND plot goes to panel 0, residual versus predicted scatter 1, histogram 2, residual
            // versus experiment line plot 3.
            if (cndplot1 != null)
            {
                w.AddControl(tabIndex, 0, cndplot1);
            }
            if (plot2 != null)
            {
                w.AddControl(tabIndex, 1, plot2);
            }
            if (histPlot1 != null)
            {
                w.AddControl(tabIndex, 2, histPlot1);
            }
            if (plot1 != null)
            {
                w.AddControl(tabIndex, 3, plot1);
            }
            #endregion
            return true;
        }
        #endregion
        #region Implements IPlugin

        /// <summary>
        /// Get the short name of this plug-in
        /// </summary>
        /// <returns>The short name</returns>
        public string GetShortName()
        {
            return "DOEViewer";
        }

        /// <summary>
        /// Provide descriptive information about this plug-in's functionality
        /// </summary>
        /// <returns>The description</returns>
        public string GetDescription()
        {
            return "Viewer to show DOE results";
        }

        /// <summary>
        /// Get the plugin's menu name
        /// </summary>
        /// <returns>The menu name, or empty string if no menu is to be used</returns>
        public string GetMenuText()
        {
            return null;
        }

        /// <summary>
        /// Text that is shown in the status bar when placing the cursor over the plugin menu item
        /// </summary>
        /// <returns>The text or empty string</returns>
        public string GetHintText()
        {
            return null;
        }

        /// <summary>
        /// Initialize this plugin instance
        /// </summary>
        /// <param name="app">Reference to the application that runs the plugin</param>
        /// <returns>true if initialized ok, false if not</returns>
        public bool Initialize(IApplication app)
        {
            // Must run before SetResult, AddMenu and any view, which all call through app.
            this.app = app;
            return true;
        }

        /// <summary>
        /// Refresh this plugin
        /// </summary>
        /// <param name="type"></param>
        public void Refresh(Dictionary<string, string> type)
        {

        }

        /// <summary>
        /// Called when the Unscrambler application is shutting down
        /// </summary>
        public void Terminate()
        {

        }

        /// <summary>
        /// Get the version
        /// </summary>
        /// <returns>The version, or empty string</returns>
        public string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// Gets an image representing the application
        /// </summary>
        /// <returns>Image</returns>
        public Image GetIcon()
        {
            return null;
        }

        /// <summary>
        /// Activates the plugin
        /// </summary>
        /// <param name="parameter"></param>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public List<int>[] GetMarkedList()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
