/*
 * Chooses and builds the chart for a statistics result inside a workspace tab. The host is
 * expected to call Initialize, SetResult and SetTabInfo before SetActiveView. SetActiveView finds
 * the tab, sets a one-plot layout and, through StatView, adds a plot control chosen from the
 * result's "modeltype" and "test" metadata. GetViewerOptions returns labels that match the
 * branches StatView takes. activeOption records the built view, so a repeated request does not add
 * a second control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public class StatViewer : IResultViewer, IPlugin
    {
        private IApplication app = null;
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
        
        /// <summary>
        /// -1 means no view has been built; 1 means the statistics chart has been added to the tab.
        /// </summary>
        private int activeOption = -1;
        /// <summary>
        /// Refreshed from the workspace on each SetActiveView call. It is -1 when the tab object is
        /// not found or no application is set.
        /// </summary>
        private int tabIndex = -1;
        
        private IResult result;
        private object tabObj;

        #region IResultViewer Interface

        #region IResultViewer Interface
        public void AddMenu()
        {
            
        }

        public void RemoveMenu()
        {
            
        }

        public void GotFocus()
        {
        }

        public void LostFocus()
        {

        }

        public bool SetResult(IResult result)
        {
            this.result = result;

            string modelType = result.GetMetadata("modeltype");
            return true;
        }


        public IResult GetResult()
        {
            return result;
        }
        #endregion

        #region IPlugin Interface





        public string GetName() { return "StatViewer"; }

        void IPlugin.Refresh(Dictionary<string, string> type)
        {

        }

        public string[] GetViewerOptions()
        {
            string[] options = new string[1];

            // The checks call CompareTo on the metadata value, so if GetMetadata returns null for
            // "modeltype" or "test", the call throws. An unrecognised test name leaves the single
            // option null.
            if (result.GetMetadata("modeltype").CompareTo("teststat")==0)
            {
                if (result.GetMetadata("test").CompareTo("levene") == 0 || result.GetMetadata("test").CompareTo("bartlett") == 0 || result.GetMetadata("test").CompareTo("F") == 0)
                {
                    options[0] = "Equality of variances";
                }                    
                else if (result.GetMetadata("test").CompareTo("t") == 0)
                {
                        options[0] = "Equality of means";
                }
                else if (result.GetMetadata("test").CompareTo("KS") == 0)
                {
                        options[0] = "Cumulative distribution";
                }
            }
            else
            {
                // Any model type other than "teststat" is offered as box and whisker plots,
                // matching the last branch of StatView.
                options[0] = "Box and whisker plots";
            }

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

        private int GetCurrentTabIndex()
        {
            if (app != null)
            {
                // The workspace maps the stored tab object to its current index. Without an
                // application the result is -1, so SetActiveView stops early.
                return app.GetWorkspace().GetTabIndex(tabObj);
            }

            return -1;
        }

        public bool SetActiveView(int option)
        {
            // Forwards the option with a sub-option of 1.
            return SetActiveView(option, 1);
        }

        public bool SetActiveView(int option, int subOption)
        {
            bool result = false;
            tabIndex = GetCurrentTabIndex();

            // When no tab is found, the view is marked as unbuilt and nothing in the workspace is
            // changed.
            if (tabIndex == -1)
            {
                activeOption = -1;
                return false;
            }

            int opt = option;

            switch (opt)
            {
                case 1:     // Basic Statistics Charts
                    // The chart is built only on the first request; a repeat with option 1 keeps
                    // the existing control and returns false. activeOption becomes 1 even when
                    // StatView fails, so a failed build is not retried.
                    if (activeOption != 1)
                    {
                        result = StatView();
                    }
                    activeOption = 1;
                    break;

                default:
                    activeOption = -1;
                    result = false;
                    break;
            }

            // The tab is brought to the front for every call that found a tab, including
            // unrecognised options.
            app.GetWorkspace().SetCurrentTab(tabIndex);
            
            return result;
        }
        #endregion

        #region Private methods
        private bool StatView()
        {
            IWorkspace ws = app.GetWorkspace();
            // The tab is switched to a single-plot layout before a control is added at slot 0.
            ws.SetTabLayout(tabIndex, TabLayout.ONE_PLOT);

            if (result.GetMetadata("modeltype").CompareTo("teststat") == 0)
            {
                // A KS test gets the cumulative plot, built from the result's "Stats" matrix.
                if (result.GetMetadata("test").CompareTo("KS") == 0)
                {
                    StatLinePlot linePlot = new StatLinePlot();
                    linePlot.Initialize(app);
                    linePlot.SetMatrix(result.GetMatrix("Stats"));
                    linePlot.SetPlotTitle("Cumulative Distribution");
                    linePlot.SetXAxisText("Normalized X");
                    linePlot.SetYAxisText("Cumulative frequency");
                    linePlot.SetHelpLocation("Basic statistical tests", "plots.htm");

                    ws.AddControl(tabIndex, 0, linePlot);
                    return true;
                }

                else if (result.GetMetadata("test").CompareTo("t") == 0)
                {
                    StatTtestPlot statTestPlot = new StatTtestPlot();
                    statTestPlot.Initialize(app);
                    // SetResult has to run before MakeStatTtestPlot, because that method reads the
                    // result's matrices.
                    statTestPlot.SetResult(result);
                    statTestPlot.MakeStatTtestPlot();
                    statTestPlot.SetPlotTitle("Mean Comparison");
                    ws.AddControl(tabIndex, 0, statTestPlot);
                    return true;
                }

                else if (result.GetMetadata("test").CompareTo("levene") == 0 || result.GetMetadata("test").CompareTo("bartlett") == 0 || result.GetMetadata("test").CompareTo("F") == 0)
                {
                    StatFtestPlot statFtestPlot = new StatFtestPlot();
                    statFtestPlot.Initialize(app);
                    statFtestPlot.SetResult(result);
                    statFtestPlot.SetPlotTitle("Variance Comparison");
                    statFtestPlot.MakeStatFtestPlot();
                    ws.AddControl(tabIndex, 0, statFtestPlot);
                    
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // Results whose model type is not a test statistic are drawn as box and whisker
                // plots from the "Statistics" matrix.
                BoxAndWhiskerPlot boxAndWhiskerPlot = new BoxAndWhiskerPlot();
                boxAndWhiskerPlot.Initialize(app);
                boxAndWhiskerPlot.MakeBoxAndWhisker(result.GetMatrix("Statistics"));
                boxAndWhiskerPlot.SetHelpLocation("Basic statistical tests", "plots.htm");

                ws.AddControl(tabIndex, 0, boxAndWhiskerPlot);
                return true;
            }
        }


        #endregion

        #endregion

        #region IPlugin Interface
        public string GetShortName() { return "StatViewer"; }
        public string GetDescription() { return "Viewer to show Univariate Statistics models"; }
        public string GetMenuText() { return null; }
        public string GetHintText() { return null; }
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Terminate()
        {
            // With the application cleared, later SetActiveView calls return false, because the
            // tab index can no longer be found.
            app = null;
            result = null;
        }

        public string GetVersion() { return "1.0"; }
        public Image GetIcon() { return null; }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public void Refresh()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public List<int>[] GetMarkedList()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
