/*
 * A plug-in whose ApplyTransform shows frmMovingAverage and wraps the dialog's OutputMatrix in a
 * Result with a single root node. Initialize must run first because the dialog and the status bar
 * both use the stored application.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Moving average smoothing plug-in: runs frmMovingAverage and returns its output matrix.
    /// </summary>
    public class MovingAverage : ITransform, IPlugin
    {
        private IApplication app;

        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;
            // The dialog is shown only when "showdialog" is exactly "true"; every other call
            // returns null.
            if (matrix != null && parameter != null && parameter.ContainsKey("showdialog") && parameter["showdialog"] == "true")
            {
                using (frmMovingAverage dlg = new frmMovingAverage(app, GetType().FullName, GetVersion()))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        app.SetStatusBarText("Applying Moving Average on data, please wait...", 0);
                        app.Refresh();
                        // With preview checked the dialog already holds the result.
                        if (!dlg.WasPreviewChecked)
                            dlg.PerformMovingAverage();
                        outputMatrix = dlg.OutputMatrix;
                    }
                }
            }
            // The result stays null on Cancel, and also when the dialog produced no output because
            // its input was invalid or no selection was made.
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
        public string GetDescription() { return "Smooths the samples by a moving average"; }
        public Image GetIcon() { return null; }
        public string GetMenuText() { return "&Smoothing|&Moving Average..."; }
        public string GetShortName() { return "Moving Average Transform"; }
        public string GetHintText() { return "Moving average smoothing"; }
        public string GetVersion() { return "1.0"; }

        /// <summary>
        /// Stores the application that ApplyTransform passes on to the dialog and uses for status
        /// text.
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
