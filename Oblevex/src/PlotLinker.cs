using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>
    /// Does the job of keeping the different IMatrixviewers in sync
    /// </summary>
    public class PlotLinker : IPlotLinker
    {
        List<IMatrixViewer> plotList = new List<IMatrixViewer>();
        #region IPlotLinker Members
        public PlotLinker()
        {

        }
        /// <summary>
        /// Adds the plot control
        /// </summary>
        /// <param name="plot"></param>
        public void AddControl(IMatrixViewer plot)
        {
            // A null plot or a plot already added is ignored, so no handler is attached twice.
            if (plot == null)
            {
                return;
            }
            if (!plotList.Contains(plot))
            {
                plotList.Add(plot);
                // Runs after the add so the count check sees the new plot, and before the
                // subscription, so copying the selection does not re-broadcast it.
                ApplyExistingPointSelection(plot);
                plot.PointsSelected += new PointsSelectedHandler(PointsSelectedCallBack);
            }
        }

        /// <summary>
        /// Removes the plot control
        /// </summary>
        /// <param name="plot"></param>
        public void RemoveControl(IMatrixViewer plot)
        {
            // Removing a handler built from the same method and target detaches the existing one.
            // A null plot throws here.
            plot.PointsSelected -= new PointsSelectedHandler(PointsSelectedCallBack);
            plotList.Remove(plot);
        }

        /// <summary>
        /// Handles the point selected event raised by any linking plot and updates the selection shown by all plots. 
        /// </summary>
        /// <param name="plot"></param>
        void PointsSelectedCallBack(IMatrixViewer plot)
        {
            try
            {
                List<int>[] selectedPoints = plot.GetSelection();
                foreach (IMatrixViewer item in plotList)
                {
                    // The plot that raised the event is skipped so its own selection is not set
                    // back on it and does not loop.
                    if (item != plot)
                    {
                        item.SetSelection(selectedPoints);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the points selections for the newly added IMatrixviewer
        /// </summary>
        /// <param name="plot"></param>
        void ApplyExistingPointSelection(IMatrixViewer plot)
        {
            // The first plot is used as the source; when only the new plot exists, there is
            // nothing to copy.
            if (plotList.Count > 1)
            {
                plot.SetSelection(plotList[0].GetSelection());
            }
        }

        /// <summary>
        /// Gets the plot count 
        /// </summary>
        /// <returns></returns>
        public int GetPlotCount()
        {
            if (plotList != null)
            {
                return plotList.Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the i-th  plot 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IMatrixViewer GetPlotControl(int index)
        {
            if (index >= 0 && plotList != null && index < plotList.Count)
            {
                return plotList[index];
            }
            return null;

        }

        #endregion
    }
}
