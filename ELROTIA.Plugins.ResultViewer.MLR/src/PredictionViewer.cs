/*
 * Shows a regression prediction result in one workspace tab. The host passes the result through
 * SetResult, which accepts it only when its "modeltype" metadata is "prediction", and hands over
 * the tab object through SetTabInfo. SetActiveView then builds a CustomLinePlot from the result's
 * "ypredicted", "ydeviation" and "extraval" matrices and the "usedmodeltype" metadata, and places
 * it in that tab. Only option 1 is accepted, matching the single entry that GetViewerOptions
 * returns, and GetActiveView reports 1 after a successful call and -1 otherwise.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Viewer for the results of Predict > Regression (modeltype "prediction", viewer nickname
    /// "predictionviewer", which no class in the tree carried): the predicted Y of each sample with its
    /// deviation, and the RMSEP bar when reference Y was given, per Y-variable and model size.
    /// </summary>
    public class PredictionViewer : IResultViewer, IPlugin
    {
        private IApplication app = null;
        private IResult result = null;
        private object tabObj = null;
        /// <summary>
        /// -1 means no view is shown; SetActiveView sets this to 1 on success and back to -1 on any
        /// refusal.
        /// </summary>
        private int activeOption = -1;

        private CustomLinePlot plot = null;

        #region IResultViewer Members
        public bool SetResult(IResult result)
        {
            // The result is stored even when it is rejected, so GetResult returns it either way.
            this.result = result;
            return result.GetMetadata("modeltype") == "prediction";
        }

        public IResult GetResult()
        {
            return this.result;
        }

        public string GetName()
        {
            return "Prediction Viewer";
        }

        public void Refresh()
        {
        }

        void IPlugin.Refresh(Dictionary<string, string> type)
        {
        }

        public bool SetActiveView(int option)
        {
            int tabIndex = app.GetWorkspace().GetTabIndex(tabObj);
            // The tab must be known to the workspace and option must be 1; otherwise no plot is
            // built and the active view is cleared.
            if (tabIndex == -1 || option != 1)
            {
                this.activeOption = -1;
                return false;
            }
            // A new plot is created on every successful call; the field keeps only the latest one,
            // which Terminate later shuts down.
            plot = new CustomLinePlot();
            plot.Initialize(app);
            plot.SetPlotTitle("Predicted with Deviation");
            plot.SetXAxisText("Samples");
            plot.SetYAxisText("Predicted Y");
            plot.SetMatrixPredWithDev(result.GetMatrix("ypredicted"), result.GetMatrix("ydeviation"),
                result.GetMatrix("extraval"), result.GetMetadata("usedmodeltype"));
            // The tab is switched to a single-panel layout before the plot is added at position 0,
            // and is then made current.
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Single);
            app.GetWorkspace().AddControl(tabIndex, 0, plot);
            app.GetWorkspace().SetCurrentTab(tabIndex);
            this.activeOption = 1;
            return true;
        }

        public string[] GetViewerOptions()
        {
            return new string[] { "Predicted with Deviation" };
        }

        public int GetActiveView()
        {
            return this.activeOption;
        }

        public void SetTabInfo(object tabObject)
        {
            this.tabObj = tabObject;
        }

        public object GetTabInfo()
        {
            return this.tabObj;
        }

        public void GotFocus()
        {
        }

        public void LostFocus()
        {
        }

        public void AddMenu()
        {
        }

        public void RemoveMenu()
        {
        }

        public List<int>[] GetMarkedList()
        {
            // Returns three empty lists, so this viewer reports no marked items.
            return new List<int>[] { new List<int>(), new List<int>(), new List<int>() };
        }
        #endregion

        #region IPlugin Members
        public string GetShortName()
        {
            return "PredictionViewer";
        }

        public string GetDescription()
        {
            return "Viewer to show regression predictions";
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

        public void Terminate()
        {
            // The references are dropped before the plot is terminated; the plot field itself is
            // kept.
            this.app = null;
            this.result = null;
            if (this.plot != null) this.plot.Terminate();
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
        #endregion
    }
}
