using System.Collections.Generic;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Keeps linked plots on the same components: when one plot's X or Y column changes, the
    /// others move to the same columns.
    /// </summary>
    public class NavigationLinker
    {
        List<ChartBase> plotList = new List<ChartBase>();
        bool updating;

        public void AddControl(ChartBase plot)
        {
            plotList.Add(plot);
            plot.AxisChanged += new AxisChangeHandler(AxisChangedCallBack);
        }

        /// <summary>
        /// The flag stops the plots that are moved here from moving the others again.
        /// </summary>
        void AxisChangedCallBack(object sender)
        {
            if (updating)
            {
                return;
            }
            updating = true;
            ChartBase source = (ChartBase)sender;
            foreach (ChartBase item in plotList)
            {
                if (item != source)
                {
                    item.SetXAxisIndex(source.GetXAxisIndex());
                    item.SetYAxisIndex(source.GetYAxisIndex());
                }
            }
            updating = false;
        }
    }
}
