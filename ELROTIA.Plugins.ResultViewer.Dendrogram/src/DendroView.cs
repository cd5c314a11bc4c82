/*
 * Plugs a cluster-analysis result viewer into the host application and shows its dendrogram in a
 * workspace tab. SetResult accepts a result only when its modeltype metadata is "clustan" and it
 * has a Tree matrix. SetActiveView(1), reached from the Plot menu or the plot's context menu,
 * builds a DendroPlot from the Tree, Seriation and Class matrices once and places it in the tab
 * stored by SetTabInfo. GotFocus and LostFocus swap the host's Plot menu items for a single
 * Dendrogram entry and back. Initialize must run first, since these calls use the stored
 * application.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELROTIA.Plugins.ResultViewer
{
    using ELROTIA.Interfaces;
    using ELROTIA.Plugins.MatrixViewer;

    public class DendroView : IResultViewer, IPlugin
    {
        private IApplication app = null;
        private IResult res = null;

        private object tabObj = null;
        private int tabIndex = -1;
        /// <summary>
        /// -1 when no view is shown or the tab was not found, 1 while the dendrogram is shown, 0
        /// for any other option passed to SetActiveView.
        /// </summary>
        private int activeOption = -1;

        private bool menuAdded = false;

        private DendroPlot plot = null;

        /// <summary>
        /// The host's original Plot menu items, kept for RemoveMenu to put back.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();

        public DendroView()
            : base()
        {
        }

        /// <summary>
        /// Resolves the stored tab object to its index; SetActiveView treats -1 as no tab.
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
        /// Sets the tab to a single-control layout, then adds the plot at slot 0; the plot and its
        /// series are built only on the first call and reused afterwards. Always returns true.
        /// </summary>
        private bool PlotDendro()
        {
            IWorkspace workspace = app.GetWorkspace();
            workspace.SetTabLayout(tabIndex, TabLayout.SINGLE);

            if (plot == null)
            {
                plot = new DendroPlot(app);
                IMatrix tree = res.GetMatrix("Tree");
                IMatrix otree = res.GetMatrix("Seriation");
                IMatrix cls = res.GetMatrix("Class");

                plot.classified = cls;

                plot.dendrogram = tree;
                plot.iorder = otree;
                // PreInit reads iorder and dendrogram, so both are assigned before it runs.
                plot.PreInit();
                plot.Dock = DockStyle.Fill;

                AddResultContextMenu(plot);
            }

            if (plot != null)
            {
                workspace.AddControl(tabIndex, 0, plot);
            }

            return true;
        }

        public void AddMenu()
        {
            // The guard keeps a second call from saving this viewer's own item over the host's
            // originals.
            if (!menuAdded)
            {
                oldPlotItems.Clear();
                ToolStripItem[] topMenus = app.GetMenu().GetMenuItemFromName("mnuPlot");
                // Only the first item found under the name mnuPlot is used.
                ToolStripMenuItem topMenu = (ToolStripMenuItem)topMenus[0];
                foreach (ToolStripItem item in topMenu.DropDownItems)
                {
                    oldPlotItems.Add(item);
                }
                topMenu.DropDownItems.Clear();
                CreateResultMenu(topMenu);
                topMenu.DropDown.Enabled = true;
                menuAdded = true;
            }
        }

        public void RemoveMenu()
        {
            if (app == null)
            {
                return;
            }
            // Items are restored only after AddMenu saved them; when app is null, as after
            // Terminate, the menu is left untouched.
            if (menuAdded)
            {
                ToolStripItem[] topMenus = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topMenu = (ToolStripMenuItem)topMenus[0];
                topMenu.DropDownItems.Clear();
                foreach (ToolStripItem item in oldPlotItems)
                {
                    topMenu.DropDownItems.Add(item);
                }
                menuAdded = false;
            }
        }

        #region IResultViewer interface
        /// <summary>
        /// Stores the result even when rejecting it. Returns true only for a clustan result with a
        /// Tree matrix, so modeltype "clustan" without Tree gives false.
        /// </summary>
        bool IResultViewer.SetResult(IResult result)
        {
            this.res = result;
            string modeltype = result.GetMetadata("modeltype");
            if (modeltype.CompareTo("clustan") == 0)
            {
                if (result.GetMatrix("Tree") != null)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        IResult IResultViewer.GetResult()
        {
            return res;
        }

        string IResultViewer.GetName()
        {
            return "ClusterViewer";
        }

        void IResultViewer.Refresh()
        {
        }

        /// <summary>
        /// Re-reads the tab index on each call; if the tab is gone the view resets to -1 and false
        /// is returned. Option 1 rebuilds the tab only when the dendrogram is not already active,
        /// so a repeated click returns false and only brings the tab forward.
        /// </summary>
        public bool SetActiveView(int option)
        {
            bool createflag = false;
            tabIndex = GetCurrentTabIndex();
            if (tabIndex == -1)
            {
                activeOption = -1;
                return false;
            }
            if (option == 1)
            {
                if (activeOption != 1)
                {
                    createflag = PlotDendro();
                }
                activeOption = 1;
            }
            else
            {
                activeOption = 0;
            }
            // Reached for every option unless the tab is missing, bringing this viewer's tab to
            // the front.
            app.GetWorkspace().SetCurrentTab(tabObj);
            return createflag;
        }

        string[] IResultViewer.GetViewerOptions()
        {
            string[] options = new string[1];
            options[0] = "Dendrogram";
            return options;
        }

        int IResultViewer.GetActiveView()
        {
            return activeOption;
        }

        void IResultViewer.SetTabInfo(object tabInfo)
        {
            tabObj = tabInfo;
        }

        object IResultViewer.GetTabInfo()
        {
            return tabObj;
        }
        #endregion

        public void GotFocus()
        {
            AddMenu();
        }

        public void LostFocus()
        {
            RemoveMenu();
        }

        // IPlugin interface
        public string GetShortName()
        {
            return "ClusterViewer";
        }

        public string GetDescription()
        {
            return "Cluster analysis result visualization";
        }

        public string GetMenuText()
        {
            return null;
        }

        public string GetHintText()
        {
            return null;
        }

        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        // This plugin needs no refresh operations
        public void Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Clearing app makes a later RemoveMenu return early; the plot is terminated but its
        /// reference is kept.
        /// </summary>
        public void Terminate()
        {
            app = null;
            res = null;
            if (plot != null)
            {
                plot.Terminate();
            }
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

        public List<int>[] GetMarkedList()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region Menu
        /// <summary>
        /// Both inserts go to position 0, so the Cluster submenu ends up first with the separator
        /// just below it, above the plot's own items.
        /// </summary>
        private void AddResultContextMenu(ChartBase plot)
        {
            ContextMenuStrip contextMenu = plot.GetContextMenu();
            if (contextMenu != null)
            {
                contextMenu.Items.Insert(0, new ToolStripSeparator());
                ToolStripMenuItem menuPCA = new ToolStripMenuItem("Cluster");
                CreateResultMenu(menuPCA);
                contextMenu.Items.Insert(0, menuPCA);
            }
        }

        /// <summary>
        /// Used by both the Plot menu and the context menu; each call creates a new Dendrogram item
        /// wired to SetActiveView(1).
        /// </summary>
        private void CreateResultMenu(ToolStripMenuItem topMenu)
        {
            ToolStripMenuItem mi_dendro = new ToolStripMenuItem("Dendrogram", null, Dendrogram_OnClick);

            topMenu.DropDownItems.Add(mi_dendro);
        }

        private void Dendrogram_OnClick(object sender, EventArgs e)
        {
            SetActiveView(1);
        }
        #endregion
    }
}
