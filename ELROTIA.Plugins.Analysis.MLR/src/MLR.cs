/*
 * Runs Multiple Linear Regression for the host. Analyze opens MLRDialog, passes its selections and
 * settings to MLRWrapper.regress, and stores the metadata needed to recalculate the result through
 * RegressionMetadata.Add. Initialize must run first, since it supplies the app that Analyze uses.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Multiple Linear Regression on the Analyze menu: MLRDialog collects the settings and
    /// MLRWrapper computes the model. A result whose "creator" is this class reopens the dialog in
    /// recalculation mode with the result's metadata.
    /// </summary>
    public class MLR : IAnalysis, IPlugin
    {
        IApplication app;

        public IResult Analyze(Dictionary<string, string> parameter)
        {
            using (MLRDialog dlg = new MLRDialog(app))
            {
                // When recalculating, the parameters are a result's metadata; only results that
                // this class created switch the dialog to recalculation mode.
                if (parameter.ContainsKey("creator") && parameter["creator"] == GetType().FullName)
                {
                    dlg.RecalcMode = true;
                    dlg.recalculateMetadata = parameter;
                }
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                // Warning limits go to the model only when warnings are requested, and the same
                // null check decides the identifyoutliers flag below.
                IMatrix warningLimits = dlg.IssueWarnings ? dlg.WarningLimits : null;
                IResult result = new MLRWrapper(app.GetPath()).regress(dlg.XIncludingKeepOuts, dlg.YIncludingKeepOuts,
                    dlg.SelectedX, dlg.SelectedY, dlg.XWeights, dlg.YWeights, dlg.XWgtValues, dlg.YWgtValues,
                    dlg.withIntercept, dlg.useLapack ? 1 : 0, dlg.alpha, (int)dlg.ValidationType, dlg.SegmentMatrix,
                    dlg.TestXMatrix, dlg.TestYMatrix, warningLimits, dlg.xWeightsText, dlg.yWeightsText, dlg.CrossValType);
                if (result != null)
                {
                    // MLR has no uncertainty test, so 0 and 0 are passed and
                    // RegressionMetadata.Add writes no uncertaintytest key.
                    RegressionMetadata.Add(result, dlg.XIncludingKeepOuts, dlg.YIncludingKeepOuts, dlg.TestXMatrix, dlg.TestYMatrix,
                        dlg.CrossValType, 0, 0, warningLimits != null, dlg.originalRange, dlg.mappedRange,
                        dlg.RegisteredPretreatments);
                }
                // Null on cancel or when the wrapper returns null; metadata is added only to a
                // non-null result.
                return result;
            }
        }

        public string GetShortName() { return "MLR"; }

        public string GetDescription() { return "Multiple Linear Regression"; }

        public string GetMenuText() { return "&Multiple Linear Regression..."; }

        public string GetHintText() { return "Multiple Linear Regression"; }

        public bool Initialize(IApplication application)
        {
            app = application;
            return true;
        }

        public void Refresh(Dictionary<string, string> type) { }

        public void Terminate() { }

        public string GetVersion() { return "1.0"; }

        public Image GetIcon() { return null; }

        public bool Activate(Dictionary<string, string> parameter) { return true; }
    }
}
