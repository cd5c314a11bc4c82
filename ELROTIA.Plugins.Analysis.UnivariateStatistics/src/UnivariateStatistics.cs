/*
 * Exposes descriptive statistics as an analysis plugin. Initialize stores the host application,
 * and Analyze opens frmDescriptiveStatistics, passes the chosen matrices to
 * UnivariateStatisticsWrapper and tags the result with this class's full name. That tag lets a
 * later Analyze call recognise one of its own results and open the dialog in recalculation mode.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Drawing;
using ELROTIA.Plugins.Analysis.Properties;


namespace ELROTIA.Plugins.Analysis
{
    public class UnivariateStatistics : ELROTIA.Interfaces.IAnalysis, ELROTIA.Interfaces.IPlugin
    {
        /// <summary>
        /// Host reference set by Initialize and used by Analyze, so Initialize must run first.
        /// </summary>
        IApplication app;

        public IResult Analyze(Dictionary<string, string> parameter)
        {
            IResult result = null;
            using (frmDescriptiveStatistics dlg = new frmDescriptiveStatistics(app))
            {
                // A "creator" equal to this class's full name means the parameters describe an
                // earlier result of this plugin, so the dialog rebuilds that input instead of
                // letting the user pick new data.
                if (parameter.ContainsKey("creator") && parameter["creator"] != null &&
                    parameter["creator"].Equals(this.GetType().FullName))
                {
                    dlg.RecalcMode = true;
                    dlg.recalculateMetadata = parameter;
                }
                
                // Analyze returns null on Cancel, or when the project or either matrix is missing.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    IProject project = app.GetProject();

                    IMatrix selectedMatrix = dlg.SelectedMatrix;
                    IMatrix SelecteMatrixIncludingKO = dlg.SelectedMatIncluingKO;


                    if (project == null)
                        return null;
                    if (SelecteMatrixIncludingKO == null || selectedMatrix == null)
                        return null;

                    // The keepout-free matrix drives the computation, and the matrix with keepouts
                    // is what the result stores as its raw data.
                    UnivariateStatisticsWrapper UniStat = new UnivariateStatisticsWrapper(app.GetPath());
                    result = UniStat.UnivariateStatistics(SelecteMatrixIncludingKO, selectedMatrix, dlg.calculateCorrelation);

                    // This tag is what the creator check above looks for when this result is later
                    // recalculated.
                    result.SetMetadata("creator", this.GetType().FullName);
                }
            }

            return result;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
 	        return true;
        }

        public string GetDescription()
        {
            return "Descriptive Statistics";
        }

        public Image GetIcon()
        {
            return Resources.descriptive_statistics_16;
        }

        public string GetMenuText()
        {
            return "&Descriptive Statistics...";
        }

        public string GetShortName()
        {
            return "Descriptive Statistics";
        }

        public string GetHintText()
        {
            return "Calculates various statistics on the data table";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public bool Initialize(IApplication appRef)
        {
            app = appRef;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }
    }
}
