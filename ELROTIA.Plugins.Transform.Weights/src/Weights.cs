/*
 * Exposes the weights transform as a plug-in. ApplyTransform opens frmWeights only when a matrix
 * is given and the parameter "showdialog" is "true", and wraps the dialog's OutputMatrix in a
 * Result with a single root node named after it. Initialize stores the application that the dialog
 * receives.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Weights plug-in: runs frmWeights, which weights the data on OK, and returns its output matrix.
    /// </summary>
    public class Weights : ITransform, IPlugin
    {
        private IApplication app;

        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;
            // In every other case, and when the dialog is cancelled or yields no matrix, the
            // method returns null.
            if (matrix != null && parameter != null && parameter.ContainsKey("showdialog") && parameter["showdialog"] == "true")
            {
                // The dialog gets the full type name and GetVersion as its creator and version;
                // using disposes it once it closes.
                using (frmWeights dlg = new frmWeights(app, GetType().FullName, GetVersion()))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        outputMatrix = dlg.OutputMatrix;
                    }
                }
            }
            if (outputMatrix != null)
            {
                result = new Result(outputMatrix.GetName());
                result.AddRootNode(new Node(outputMatrix));
            }
            return result;
        }

        public bool IsDimensionChanged() { return false; }
        public bool IsAutopretreatment() { return false; }
        public bool Activate(Dictionary<string, string> parameter) { return true; }
        public string GetDescription() { return "Multiplies each variable by its weight"; }
        public Image GetIcon() { return null; }
        public string GetMenuText() { return "&Weights..."; }
        public string GetShortName() { return "Weights Transform"; }
        public string GetHintText() { return "Applies weights to the variables"; }
        public string GetVersion() { return "1.0"; }

        /// <summary>
        /// Must run before ApplyTransform, because the dialog is given this stored application.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type) { }
        public void Terminate() { }
    }
}
