/*
 * Runs Principal Component Analysis for the host. Analyze shows PCADialog, builds the model with
 * PCAWrapper.princomp from the dialog's choices, then writes the metadata that recalculation and
 * projection read back. One Options object is handed to both the dialog and the wrapper, so the
 * output groups ticked in the dialog decide what princomp adds. Initialize must run before
 * Analyze, because it supplies the app every step uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Principal Component Analysis on the Analyze menu: PCADialog collects the data and settings,
    /// PCAWrapper.princomp builds the model in the native core, and the result opens in the
    /// "pcaviewer" result viewer. A result made by this plugin (its "creator" metadata) passed
    /// back as the parameters reopens the dialog in recalculation mode.
    /// </summary>
    public class PCA : IAnalysis, IPlugin
    {
        private IApplication app;

        public IResult Analyze(Dictionary<string, string> parameter)
        {
            IResult result = null;
            using (PCADialog dlg = new PCADialog(app))
            {
                // Unlike the regression plugins, this check tolerates a null parameter dictionary
                // or a null creator value.
                if (parameter != null && parameter.ContainsKey("creator") && parameter["creator"] != null &&
                    parameter["creator"].Equals(this.GetType().FullName))
                {
                    dlg.RecalcMode = true;
                    dlg.recalculateMetadata = parameter;
                }
                // Every group starts with generate set to true until the dialog changes it.
                Options options = new Options();
                dlg.SetOptions(options);

                if (dlg.ShowDialog() != DialogResult.OK)
                    return null;

                // Set before princomp runs, so the user sees that the work is under way.
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Performing Principal Component Analysis, please wait...", 0);
                app.Refresh();

                // SVD with LAPACK is stored as its own algorithm code.
                int algorithm = dlg.method;
                // Example: method 1 (SVD) with useLapack 1 becomes 2 (LAPACK); any other method
                // passes unchanged.
                if (algorithm == (int)PCA_Algorithm.SVD && dlg.useLapack == 1)
                    algorithm = (int)PCA_Algorithm.LAPACK;

                PCAWrapper wrapper = new PCAWrapper(app);
                wrapper.SetOptions(options);
                // WarningLimits goes to princomp whether or not warnings are enabled;
                // IssueWarnings only sets the identifyoutliers flag below.
                result = wrapper.princomp(dlg.MatrixIncluingKeepOuts, dlg.SelectedMatrix, dlg.WeightsMatrix,
                    dlg.WeightValues, dlg.maxPCs, dlg.meanCenter, algorithm, (int)dlg.ValidationType,
                    dlg.rotationmethod, dlg.SegmentMatrix, dlg.TestMatrix, dlg.UncertaintyTest, dlg.JKPCs,
                    dlg.WarningLimits, dlg.xWeightsText, dlg.CrossValType);
                // A null model returns before any metadata is written.
                if (result == null)
                    return null;

                // What PCADialog reads back on recalculation and frmProject on projection.
                result.SetMetadata("originalrange", dlg.originalRange.ToString());
                result.SetMetadata("mappedrange", dlg.mappedRange.ToString());
                // crossvaltype is written only for cross validation, whereas uncertaintytest gets
                // JKPCs and identifyoutliers gets the warning flag every time.
                if (dlg.ValidationType == ValidationType.CrossVal)
                    result.SetMetadata("crossvaltype", dlg.CrossValType);
                result.SetMetadata("uncertaintytest", Convert.ToString(dlg.JKPCs));
                result.SetMetadata("identifyoutliers", dlg.IssueWarnings ? "true" : "false");
                // Pretreatment keys are copied from the selected matrix, using the same substring
                // filter that RegressionMetadata.Add applies to X.
                Dictionary<string, string> xMetadata = dlg.SelectedMatrix.GetAllMetadata();
                foreach (string key in xMetadata.Keys)
                    if (key.Contains("pretreat"))
                        result.SetMetadata(key, xMetadata[key]);
                result.SetMetadata("pretreatregistered", dlg.RegisteredPretreatments);
            }
            return result;
        }

        public string GetShortName()
        {
            return "PCA";
        }

        public string GetDescription()
        {
            return "Principal Component Analysis";
        }

        public string GetMenuText()
        {
            return "&Principal Component Analysis...";
        }

        public string GetHintText()
        {
            return "Builds a Principal Component Analysis model";
        }

        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return null;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
    }
}
