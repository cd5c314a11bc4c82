/*
 * Shows a classification model result in a workspace tab as one of seven views: a membership
 * table, three scatter plots or three line plots. SetResult checks the result's "modeltype"
 * metadata, reads the model names and splits the three-index "SampDist" matrix into the distance
 * matrices that the scatter plots reuse. SetActiveView finds the tab through the stored tab
 * object, builds a view only when it differs from the active one, and adds it to that tab.
 * GotFocus and LostFocus swap the items of the application's "mnuPlot" menu for this viewer's own
 * items and then put them back. Initialize must run before any view or menu call, since those
 * calls go through the stored application.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using ELROTIA.Interfaces;

using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Plugins.ResultViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public class ClassificationViewer : IResultViewer, IPlugin
    {
        /// <summary>
        /// View codes accepted by SetActiveView; each code is one more than the index of its name
        /// in GetViewerOptions, so index 0, "Classification Table", matches CLASSIFICATION_GRID =
        /// 1.
        /// </summary>
        private const int CLASSIFICATION_GRID = 1;
        private const int CLASSIFICATION_COOMANS = 2;
        private const int CLASSIFICATION_SIVSHI = 3;
        private const int CLASSIFICATION_SIS0VSHI = 4;
        private const int CLASSIFICATION_MODELDISTANCE = 5;
        private const int CLASSIFICATION_DISCRIMINATION = 6;
        private const int CLASSIFICATION_MODELINGPOWER = 7;

        /// <summary>
        /// -1 means no view is built; SetResult and unknown options reset it so that the next
        /// request builds its view again.
        /// </summary>
        private int activeOption = -1;
        /// <summary>
        /// Passed to every plot through SetOptimalPC; it stays -1, or keeps its previous value,
        /// when a result has no "optPC" metadata.
        /// </summary>
        private int optimalPC = -1;
        /// <summary>
        /// Refreshed at the start of every SetActiveView call and read by each view builder.
        /// </summary>
        private int tabIndex = -1;
        private IApplication app;
        private IResult result;
        /// <summary>
        /// The Plot menu's own items, saved by AddMenu and put back by RemoveMenu.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
        private object tabObj = null;
        /// <summary>
        /// Stops a second AddMenu call from saving this viewer's items as the menu's own items.
        /// </summary>
        private bool menuAdded = false;
        private string[] models;
        private int modelCount;
        /// <summary>
        /// Cached views: plot1 is Coomans, plot2 is Si vs. Hi and plot3 is Si/S0 vs. Hi; each stays
        /// cached until the next SetResult.
        /// </summary>
        private CustomScatterPlot plot1, plot2, plot3;
        /// <summary>
        /// Cached line plots: plot5 is model distance, plot6 is modeling power and plot7 is
        /// discrimination power.
        /// </summary>
        private CustomLinePlot plot5, plot6, plot7;
        /// <summary>
        /// Built by SplitMatrix from layers 0 and 1 of "SampDist", with one column per model.
        /// </summary>
        private IMatrix siMatrix, sibysoMatrix;
        /// <summary>
        /// One single-column matrix per model, from layer 2 of "SampDist", filled in model order by
        /// SplitMatrix.
        /// </summary>
        private List<IMatrix> lstHiclass=new List<IMatrix>();
        private CustomDOEGrid grid1;

        #region IResultViewer Members

        /// <summary>
        /// Accepts the result only when its "modeltype" metadata is "classification", and then
        /// prepares the split matrices. The model names are read after that check, so "S0" must
        /// exist whenever the "models" metadata is missing from a classification result.
        /// </summary>
        public bool SetResult(IResult result)
        {
            // The result is stored before the type check, so GetResult returns it even when this
            // viewer rejects it.
            this.result = result;

            string modeltype = result.GetMetadata("modeltype");
            // A comma-separated list such as "A,B,C" gives three models; the names are not
            // trimmed, so "A, B" gives "A" and " B".
            string modelsMeta = result.GetMetadata("models");
            if (modeltype == null || modeltype.CompareTo("classification") != 0)
                return false;

            // This local hides the field of the same name and is used only for the header fallback
            // below.
            IMatrix siMatrix = result.GetMatrix("S0");
            if (modelsMeta != null)
                models = modelsMeta.Split(',');
            else
            {
                // Without "models" metadata, the names come from the first header set of dimension
                // 1 of S0; null headers leave null names.
                object[] origheaders = siMatrix.GetHeaders(1, 0);
                models = new string[origheaders.Length];
                for (int i = 0; i < models.Length; i++)
                {
                    if (origheaders[i] != null)
                        models[i] = origheaders[i].ToString();
                }
            }
            modelCount = models.Length;
            if (modeltype.CompareTo("classification") == 0)
            {
                // Converted through its string form; text that is not an integer makes
                // Convert.ToInt32 throw a FormatException.
                object optPC = result.GetMetadata("optPC");
                if (optPC != null)
                    optimalPC = Convert.ToInt32(optPC.ToString());
                // Clearing the cached plots and activeOption makes the next SetActiveView build
                // its view from the new result, even for the option already shown.
                plot1 = plot2 = plot3 = null;
                plot5 = plot6 = plot7 = null;
                activeOption = -1;
                // Must run after models is set, because it sizes and labels the per-model matrices
                // from it.
                SplitMatrix(result);
                return true;
            }

            return false;
        }

        public IResult GetResult()
        {
            return result;
        }

        #endregion

        #region IResultViewer Members

        public string GetName()
        {
            return "Classification Viewer";
        }

        public void Refresh()
        {
        }

        #endregion

        #region IResultViewer Members

        public bool SetActiveView(int option)
        {
            // subOption is accepted by the two-argument overload but never read there.
            return SetActiveView(option,1);
        }

        public bool SetActiveView(int option, int subOption)
        {
            bool isUpdated = false;       

            // -1 when Initialize has not run or the workspace does not find the tab; no view is
            // built then.
            tabIndex = GetCurrentTabIndex();

            if (tabIndex == -1)
            {
                activeOption = -1;
                return false;
            }
            // A repeated request for the active option builds nothing and returns false. For
            // example, two calls with code 2 give true and then false, and both select the tab.
            switch (option)
            {
                case (CLASSIFICATION_GRID):
                    if (activeOption != CLASSIFICATION_GRID)
                        isUpdated = ClassificationTable();
                    activeOption = CLASSIFICATION_GRID;
                    break;
                case (CLASSIFICATION_COOMANS):
                    if (activeOption != CLASSIFICATION_COOMANS)
                        isUpdated = Coomans();
                    activeOption = CLASSIFICATION_COOMANS;
                    break;
                case (CLASSIFICATION_SIVSHI):
                    if (activeOption != CLASSIFICATION_SIVSHI)
                        isUpdated = SIvsHI();
                    activeOption = CLASSIFICATION_SIVSHI;
                    break;
                case (CLASSIFICATION_SIS0VSHI):
                    if (activeOption != CLASSIFICATION_SIS0VSHI)
                        isUpdated = SIS0vsHI();
                    activeOption = CLASSIFICATION_SIS0VSHI;
                    break;
                case (CLASSIFICATION_MODELDISTANCE):
                    if (activeOption != CLASSIFICATION_MODELDISTANCE)
                        isUpdated = ModelDistance();
                    activeOption = CLASSIFICATION_MODELDISTANCE;                          
                    break;
                case (CLASSIFICATION_DISCRIMINATION):
                    if (activeOption != CLASSIFICATION_DISCRIMINATION)
                        isUpdated = DiscriminationPower();
                    activeOption = CLASSIFICATION_DISCRIMINATION;
                    break;
                case (CLASSIFICATION_MODELINGPOWER):
                    if (activeOption != CLASSIFICATION_MODELINGPOWER)
                        isUpdated = ModelPower();
                    activeOption = CLASSIFICATION_MODELINGPOWER;
                    break;
                // An unknown code clears the active view but still selects the tab below.
                default:
                    activeOption = -1;
                    isUpdated = false;
                    break;
            }
            // The builders select the tab by its object; this selects it again by index after any
            // build.
            app.GetWorkspace().SetCurrentTab(tabIndex);
            return isUpdated;
        }

        private void SplitMatrix(IResult res)
        {
            // Index 0 runs over samples, index 1 chooses one of three layers, and index 2 runs
            // over models, as the loops below show.
            IMatrix full_si_matrix = res.GetMatrix("SampDist");
            int width = Convert.ToInt32(full_si_matrix.GetSize(0));
            int rows = Convert.ToInt32(full_si_matrix.GetSize(2));

            // models must have at least as many names as index 2 has entries, because s indexes
            // both hicArray and models.
            IMatrix[] hicArray = new IMatrix[models.Length];
            //sample distance matrix
            siMatrix = new Matrix("si", full_si_matrix.GetDataType(), width, rows);
            siMatrix.SetHeaderCount(0, 1);
            siMatrix.SetHeaderCount(1, 1);

            lstHiclass.Clear();
            
            sibysoMatrix = new Matrix("si/so", full_si_matrix.GetDataType(), width, rows);
            sibysoMatrix.SetHeaderCount(0, 1);
            sibysoMatrix.SetHeaderCount(1, 1);
            for (int i = 0; i < models.Length; i++)
            {
                 // Each per-model matrix is width by 1 and is named by its index, such as
                 // "HiClass(0)".
                 hicArray[i] = new Matrix("HiClass(" + i.ToString() + ")", full_si_matrix.GetDataType(), width, 1);
                 hicArray[i].SetHeaderCount(0, 1);
                 hicArray[i].SetHeaderCount(1, 1);
            }
            
            

            for (int s = 0; s < rows; s++)
            {
                // This loop runs only once, with c = 0, filling the single column of each
                // per-model matrix.
                for (int c = 0; c < 1; c++)
                {
                    for (int r = 0; r < width; r++)
                    {
                        // Element (r, layer, s) goes to (r, s). For example, SampDist (3, 1, 2)
                        // becomes sibysoMatrix (3, 2).
                        siMatrix.SetElement(full_si_matrix.GetElement(r, 0, s), r, s);
                        sibysoMatrix.SetElement(full_si_matrix.GetElement(r, 1, s), r, s);
                        hicArray[s].SetElement(full_si_matrix.GetElement(r, 2, s), r, c);
                        // The sample headers are shared by the two combined matrices, so they are
                        // copied only during the first model pass.
                        if (s == 0)
                        {
                            siMatrix.SetHeader(0, 0, r, full_si_matrix.GetHeader(0, 0, r));
                            sibysoMatrix.SetHeader(0, 0, r, full_si_matrix.GetHeader(0, 0, r));
                        }
                        hicArray[s].SetHeader(0, 0, r, full_si_matrix.GetHeader(0, 0, r));
                    }
                }
                // Column s is labelled with the name of model s.
                siMatrix.SetHeader(1, 0, s, models[s]);
                sibysoMatrix.SetHeader(1, 0, s, models[s]);
                // Each per-model matrix is added only during s == 0, so it appears once in
                // lstHiclass; when index 2 has no entries, the list stays empty.
                for (int i = 0; i < models.Length; i++)
                {
                    hicArray[i].SetHeader(1, 0, 0, models[i]);
                    if (s == 0)
                        lstHiclass.Add(hicArray[i]);
                }
            }

         
        }

        /// <summary>
        /// Each plot is created once per result and then reused; later calls only add it to the tab again.
        /// </summary>
        private bool Coomans()
        {
            IWorkspace ws = app.GetWorkspace();
            // Every view builder sets the full-size layout before adding its control.
            ws.SetTabLayout(tabIndex, TabLayout.FULLSIZE);
            if (plot1 == null)
            {
                List<IMatrix> selPCs = new List<IMatrix>();
                // Each row range of "TrainDist", turned into a matrix, becomes one entry of
                // selPCs; with no row ranges, no plot is built.
                IMatrix trainMatrix = result.GetMatrix("TrainDist");
                IMatrix critF = result.GetMatrix("CritF");
                IMatrix S0 = result.GetMatrix("S0");
                int rowCount = trainMatrix.GetRowRanges().Count;
                List<MatrixRowRange> ranges = trainMatrix.GetRowRanges();
                for (int i = 0; i < rowCount; i++)
                {
                    selPCs.Add(ranges[i].GetAsMatrix());
                }

                IMatrix siMatrix = this.siMatrix;
                if (selPCs.Count > 0 && siMatrix != null)
                {
                    plot1 = new CustomScatterPlot();
                    plot1.Initialize(app);
                    plot1.SetMatrixCoomans(selPCs, siMatrix, S0,models, critF);
                    plot1.SetOptimalPC(optimalPC);
                    plot1.SetPlotTitle("Sample Distances");
                    plot1.SetHelpLocation("SIMCA","plots.htm");
                    // Puts the Classification submenu on top of the plot's own context menu.
                    AddResultContextMenu(plot1);
                    
                }
            }

            if (plot1 != null)
            {
                // Selects the tab by its object, then adds the plot at position 0 of that tab.
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, plot1);
            }

            // Returns true even when no plot could be built.
            return true;
        }

        private bool SIvsHI()
        {
            IWorkspace ws = app.GetWorkspace();
            ws.SetTabLayout(tabIndex, TabLayout.FULLSIZE);

            // The criterion matrices are fetched on every call but are used only while a plot is
            // being built.
            IMatrix critLev = result.GetMatrix("CritLev");
            IMatrix critF = result.GetMatrix("CritF");
            IMatrix S0 = result.GetMatrix("S0");

            if (plot2 == null)
            {
                List<IMatrix> selVectors = new List<IMatrix>();
              
                // Relies on SplitMatrix having filled one lstHiclass entry per model name.
                for (int i = 0; i < models.Length; i++)
                {
                    selVectors.Add(lstHiclass[i]);
                }

                IMatrix siMatrix = this.siMatrix;
                if ((selVectors.Count > 0) && (siMatrix != null))
                {
                    plot2 = new CustomScatterPlot();
                    plot2.Initialize(app);
                    // Besides the distance matrix, the final argument is the only difference from
                    // SIS0vsHI: 0 here and 1 there.
                    plot2.SetMatrixSIvsHI(selVectors, siMatrix, S0,critLev, critF, models, 0);
                    plot2.SetOptimalPC(optimalPC);
                    plot2.SetPlotTitle("Si vs. Hi");
                    plot2.SetHelpLocation("SIMCA","plots.htm");
                    // Sample grouping is turned on for the Si vs. Hi and Si/S0 vs. Hi plots, not
                    // for Coomans.
                    plot2.EnableSampleGrouping();
                    AddResultContextMenu(plot2);

                }
            }
            if (plot2 != null)
            {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, plot2);
            }

            return true;
        }

        private bool SIS0vsHI()
        {
            IWorkspace ws = app.GetWorkspace();
            ws.SetTabLayout(tabIndex, TabLayout.FULLSIZE);
            IMatrix critLev = result.GetMatrix("CritLev");
            IMatrix critF = result.GetMatrix("CritF");
            IMatrix S0 = result.GetMatrix("S0");

            if (plot3 == null)
            {
                List<IMatrix> selVectors = new List<IMatrix>();
                // modelCount was set from models.Length in SetResult, so this loop matches the one
                // in SIvsHI.
                for (int i = 0; i < modelCount; i++)
                {
                    selVectors.Add(lstHiclass[i]);
                }

                IMatrix si0Matrix = this.sibysoMatrix;
                if(selVectors != null && si0Matrix != null)
                {
                    plot3 = new CustomScatterPlot();
                    plot3.Initialize(app);
                    plot3.SetMatrixSIvsHI(selVectors, si0Matrix, S0,critLev, critF, models, 1);
                    plot3.SetOptimalPC(optimalPC);
                    plot3.SetPlotTitle("Si/S0 vs. Hi");
                    plot3.SetHelpLocation("SIMCA","plots.htm");
                    plot3.EnableSampleGrouping();
                    AddResultContextMenu(plot3);
                   
                }
               
            }
            if (plot3 != null)
            {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, plot3);
            }

            return true;
        }

        private bool ClassificationTable()
        {
            IWorkspace ws = app.GetWorkspace();
            ws.SetTabLayout(tabIndex, TabLayout.FULLSIZE);
                // Unlike the plots, the grid is built again each time this view is entered.
                // Without a "membership" matrix, whatever grid1 already holds is shown.
                IMatrix classMatrix = result.GetMatrix("membership");
                if (classMatrix != null)
                {
                    grid1 = new CustomDOEGrid(app);
                    grid1.SetClassificationTable(classMatrix);
                    AddResultContextMenu(grid1);
                }

                if (grid1 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().AddControl(tabIndex, 0, grid1);
                }

            return true;
        }

        private bool ModelDistance()
        {
            IWorkspace ws = app.GetWorkspace();
            ws.SetTabLayout(tabIndex, TabLayout.FULLSIZE);

            // The "modeldistance" matrix is wrapped before plotting, while ModelPower passes
            // "modpower" to the same setter unwrapped and with 1 as the final argument.
            IMatrix modDistMatrix = new MatrixTransWrapper(result.GetMatrix("modeldistance"));
            if (plot5 == null && modDistMatrix != null)
            {
                plot5 = new CustomLinePlot();
                plot5.Initialize(app);
                plot5.SetMatrixModDistance(modDistMatrix, models,0);
                plot5.SetOptimalPC(optimalPC);
                // Model distance turns all three selection modes off; discrimination power turns
                // the first two on, and modeling power leaves them unset.
                plot5.SetSelectionModes(false,false,false);
                plot5.SetPlotTitle("Model Distance");
                plot5.SetHelpLocation("SIMCA","plots.htm");
                AddResultContextMenu(plot5);
            }
            if (plot5 != null)
            {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, plot5);
            }

            return true;
        }

        private bool ModelPower()
        {
            IWorkspace ws = app.GetWorkspace();
            ws.SetTabLayout(tabIndex, TabLayout.FULLSIZE);

            IMatrix modPowMatrix = result.GetMatrix("modpower");
            
            
            if (plot6 == null && modPowMatrix != null)
            {
                plot6 = new CustomLinePlot();
                plot6.Initialize(app);
                plot6.SetMatrixModDistance(modPowMatrix, models,1);
                plot6.SetOptimalPC(optimalPC);
                plot6.SetPlotTitle("Modeling Power");
                plot6.SetHelpLocation("SIMCA","plots.htm");
                AddResultContextMenu(plot6);
            }

            if (plot6 != null)
            {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, plot6);
            }

            return true;
        }

        private bool DiscriminationPower()
        {
            IWorkspace ws = app.GetWorkspace();
            ws.SetTabLayout(tabIndex, TabLayout.FULLSIZE);

            IMatrix discrPowMatrix = result.GetMatrix("discrpower");

            if (plot7 == null && discrPowMatrix !=null)
            {
                plot7 = new CustomLinePlot();
                plot7.Initialize(app);
                plot7.SetMatrixDiscriminationPower(discrPowMatrix, models);
                plot7.SetOptimalPC(optimalPC);
                plot7.SetSelectionModes(true,true,false);
                plot7.SetPlotTitle("Discrimination Power");
                plot7.SetHelpLocation("SIMCA","plots.htm");
                AddResultContextMenu(plot7);
            }

            if (plot7 != null)
            {
                app.GetWorkspace().SetCurrentTab(tabObj);
                app.GetWorkspace().AddControl(tabIndex, 0, plot7);
            }

            return true;

        }


        #endregion

        #region IResultViewer Members

        /// <summary>
        /// The order matches the view codes: index i selects code i + 1.
        /// </summary>
        public string[] GetViewerOptions()
        {
            string[] options = new string[7];
            options[0] = "Classification Table";
            options[1] = "Coomans";
            options[2] = "Si vs. Hi";
            options[3] = "Si/S0 vs. Hi";
            options[4] = "Model Distance";
            options[5] = "Discrimination Power";
            options[6] = "Modeling Power";
            return options;
        }

        public int GetActiveView()
        {
            return activeOption;
        }

        /// <summary>
        /// SetActiveView and every view builder find their tab through this object.
        /// </summary>
        public void SetTabInfo(object tabObject)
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

        public void AddMenu()
        {
            // Saves the current Plot items before clearing them, so RemoveMenu can restore them in
            // the same order.
            if (!menuAdded)
            {
                oldPlotItems.Clear();
                // Expects at least one item named "mnuPlot" that is a ToolStripMenuItem, and uses
                // the first match.
                ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topMenu = ((ToolStripMenuItem)items[0]);
                // The items are copied out before Clear, which would otherwise leave nothing to
                // restore.
                foreach (ToolStripItem item in topMenu.DropDownItems)
                    oldPlotItems.Add(item);

                topMenu.DropDownItems.Clear();

                CreateResultMenu(topMenu);
                topMenu.DropDown.Enabled = true;
                menuAdded = true;
            }
        }

        public void RemoveMenu()
        {
            // After Terminate has cleared app, the menu is left as it is.
            if (app == null) 
                return;

            if (menuAdded)
            {
                ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topMenu = ((ToolStripMenuItem)items[0]);

                // Removes this viewer's items, then adds back the saved originals in their saved
                // order.
                topMenu.DropDownItems.Clear();

                foreach (ToolStripItem menuItem in oldPlotItems)
                    topMenu.DropDownItems.Add(menuItem);

                menuAdded = false;
            }
        }

        private void AddResultContextMenu(ChartBase plot)
        {
            ContextMenuStrip menu = plot.GetContextMenu();

            // Both inserts go to position 0, so the Classification submenu ends on top, followed
            // by the separator and then the plot's own items.
            menu.Items.Insert(0, new ToolStripSeparator());
            ToolStripMenuItem topMenu = new ToolStripMenuItem("Classification");
            CreateResultMenu(topMenu);
            menu.Items.Insert(0, topMenu);

        }
        private void AddResultContextMenu(CustomDOEGrid plot)
        {
            ContextMenuStrip menu = plot.GetContextMenu();
            // A grid may have no context menu; then nothing is added, and no separator is used for
            // grids.
            if (menu != null)
            {
                ToolStripMenuItem topMenu = new ToolStripMenuItem("Classification");
                CreateResultMenu(topMenu);
                menu.Items.Insert(0, topMenu);
            }
        }

        private int GetCurrentTabIndex()
        {
            // Returns -1 until Initialize has stored the application.
            if (app != null)
                return app.GetWorkspace().GetTabIndex(tabObj);
            else
                return -1;
        }

        #endregion

        public List<Int32>[] GetMarkedList()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region--V3-3UPDATE

        /// <summary>
        /// Each call creates new items, each wired to a handler that calls SetActiveView; this
        /// order differs from GetViewerOptions.
        /// </summary>
        private void CreateResultMenu(ToolStripMenuItem topMenu)
        {
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Coomans", null, Coomans_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Si vs. Hi", null, SivsHi_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Si/S0 vs. Hi", null, SiS0vsHi_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Classification Table", null, ClassTable_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Model Distance", null, ModelDistance_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Discrimination Power", null, Discrimnation_OnClick));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Model Power", null, ModelingPower_OnClick));
        }

        #region Menu Events

        /// <summary>
        /// Each handler goes through the one-argument SetActiveView, so it is skipped when its view
        /// is already active.
        /// </summary>
        private void Coomans_OnClick(Object sender, EventArgs e)
        {
            this.SetActiveView(CLASSIFICATION_COOMANS);
        }

        private void SivsHi_OnClick(Object sender, EventArgs e)
        {
            this.SetActiveView(CLASSIFICATION_SIVSHI);
        }

        private void SiS0vsHi_OnClick(Object sender, EventArgs e)
        {
            this.SetActiveView(CLASSIFICATION_SIS0VSHI);
        }

        private void ClassTable_OnClick(Object sender, EventArgs e)
        {
            this.SetActiveView(CLASSIFICATION_GRID);
        }

        private void ModelDistance_OnClick(Object sender, EventArgs e)
        {
            this.SetActiveView(CLASSIFICATION_MODELDISTANCE);
        }

        private void Discrimnation_OnClick(Object sender, EventArgs e)
        {
            this.SetActiveView(CLASSIFICATION_DISCRIMINATION);
        }

        private void ModelingPower_OnClick(Object sender, EventArgs e)
        {
            this.SetActiveView(CLASSIFICATION_MODELINGPOWER);
        }

        #endregion

        #endregion

        #region IPlugin Members

        public string GetShortName()
        {
            return "ClassificationViewer";
        }

        public string GetDescription()
        {
            return "Viewer to show Classification models";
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
        /// Until this runs, SetActiveView returns false and the menu methods have no application to
        /// use.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Terminate()
        {
            // app is cleared first, so a later RemoveMenu returns without touching the menu.
            app = null;
            result = null;
            if (plot1 != null)
                plot1.Terminate();
            if (plot2 != null)
                plot2.Terminate();
            if (plot3 != null)
                plot3.Terminate();
            if (plot5 != null)
                plot5.Terminate();
            if (plot6 != null)
                plot6.Terminate();
            if (plot7 != null)
                plot7.Terminate();
            
            // The grid is dropped without a Terminate call, unlike the plots above.
            grid1 = null;
            siMatrix = null;
            sibysoMatrix = null;
            
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return null;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {

        }
        #endregion

    }
}
