/*
 * Stores the host application in Initialize, then on each Analyze call shows a modal dialog and
 * passes the chosen blocks and settings to a wrapper that computes the result. Initialize must run
 * before Analyze. The remaining members return fixed metadata.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// L-PLS regression of three blocks on the Analyze menu: LPLSDialog collects X, Y, Z, the
    /// weights, centring and the number of factors, and LPLSWrapper computes the model.
    /// </summary>
    public class LPLS : IAnalysis, IPlugin
    {
        /// <summary>
        /// Stays null until Initialize runs, and Analyze passes it to both the dialog and the
        /// wrapper.
        /// </summary>
        IApplication app;

        public IResult Analyze(Dictionary<string, string> parameter)
        {
            // The using block disposes the dialog after its properties are read, even if the
            // wrapper throws.
            using (LPLSDialog dlg = new LPLSDialog(app))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    // A cancelled dialog returns null to the caller, so nothing is computed.
                    return null;
                }
                return new LPLSWrapper(app).LPLS(dlg.X, dlg.Y, dlg.Z, dlg.XWeights, dlg.YWeights, dlg.ZWeights,
                    dlg.Center, dlg.MaxPcs);
            }
        }

        public string GetShortName() { return "L-PLS"; }

        public string GetDescription() { return "L-PLS Regression"; }

        /// <summary>
        /// In Windows Forms the ampersand makes L the access key for the menu item.
        /// </summary>
        public string GetMenuText() { return "&L-PLS Regression..."; }

        public string GetHintText() { return "L-PLS Regression of X, Y and Z"; }

        public bool Initialize(IApplication application)
        {
            app = application;
            // Initialization cannot fail here.
            return true;
        }

        public void Refresh(Dictionary<string, string> type) { }

        public void Terminate() { }

        public string GetVersion() { return "1.0"; }

        public Image GetIcon() { return null; }

        public bool Activate(Dictionary<string, string> parameter) { return true; }
    }
}
