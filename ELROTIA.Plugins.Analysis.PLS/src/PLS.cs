/*
 * Runs Partial Least Squares regression for the host. Analyze opens PLSDialog, gives its
 * selections and settings to PLSWrapper.PLS, and records the recalculation metadata with
 * RegressionMetadata.Add. Initialize must run first, since it sets the app that the dialog and the
 * wrapper receive.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Partial Least Squares regression on the Analyze menu: PLSDialog collects the settings and
    /// PLSWrapper computes the model. A result whose "creator" is this class reopens the dialog in
    /// recalculation mode with the result's metadata.
    /// </summary>
    public class PLS : IAnalysis, IPlugin
    {
        IApplication app;

        public IResult Analyze(Dictionary<string, string> parameter)
        {
            using (PLSDialog dlg = new PLSDialog(app))
            {
                // Only a result created by this class, passed back as its metadata, puts the
                // dialog into recalculation mode.
                if (parameter.ContainsKey("creator") && parameter["creator"] == GetType().FullName)
                {
                    dlg.RecalcMode = true;
                    dlg.recalculateMetadata = parameter;
                }
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                // Limits are used only when warnings are requested, and identifyoutliers below
                // follows the same null test.
                IMatrix warningLimits = dlg.IssueWarnings ? dlg.WarningLimits : null;
                // dlg.method is sent as the PLS method code listed in AlgoInfoFeedbackType, and
                // maxPCs is cast to int for the wrapper.
                IResult result = new PLSWrapper(app).PLS(dlg.XIncludingKeepOuts, dlg.YIncludingKeepOuts, dlg.SelectedX, dlg.SelectedY,
                    dlg.XWeights, dlg.YWeights, dlg.XWgtValues, dlg.YWgtValues, dlg.meanCenter, (int)dlg.maxPCs, dlg.method,
                    (int)dlg.ValidationType, dlg.SegmentMatrix, dlg.TestXMatrix, dlg.TestYMatrix, dlg.UncertaintyTest, dlg.JKPCs,
                    warningLimits, dlg.xWeightsText, dlg.yWeightsText, dlg.CrossValType);
                if (result != null)
                {
                    // uncertaintytest is written, holding JKPCs, only when UncertaintyTest is 1.
                    RegressionMetadata.Add(result, dlg.XIncludingKeepOuts, dlg.YIncludingKeepOuts, dlg.TestXMatrix, dlg.TestYMatrix,
                        dlg.CrossValType, dlg.JKPCs, dlg.UncertaintyTest, warningLimits != null, dlg.originalRange, dlg.mappedRange,
                        dlg.RegisteredPretreatments);
                }
                // Null on cancel or when the wrapper returns null.
                return result;
            }
        }

        public string GetShortName() { return "PLS"; }

        public string GetDescription() { return "Partial Least Squares Regression"; }

        public string GetMenuText() { return "&Partial Least Squares Regression..."; }

        public string GetHintText() { return "Partial Least Squares Regression"; }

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
