/*
 * Runs the JCAMP-DX export as a host plugin. Initialize stores the application object, and
 * WriteData later uses it three ways: to build the options dialog, to find the folder of the
 * native library, and to write the audit entry. WriteData shows frmJCampWriter, then a save dialog
 * named after the dialog's chosen matrix, and then hands the file name and library path to the
 * dialog's PerformExport. Initialize must run before WriteData, because app is otherwise null.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Output plugin that exports the rows of a matrix as JCAMP-DX spectra through frmJCampWriter
    /// and the native JCampUDE.dll beside the application.
    /// </summary>
    public class JCampWriter : IPlugin, IOutput
    {
        private IApplication app = null;

        /// <summary>
        /// Returns false only when the "matrix" entry is absent or null, or when the dialog is
        /// cancelled; a cancelled save still returns true.
        /// </summary>
        public bool WriteData(Dictionary<string, string> parameter)
        {
            // Only the presence of a non-null "matrix" entry is checked; its value is never read,
            // because the matrix to export comes from the dialog's selection.
            if (!parameter.ContainsKey("matrix") || parameter["matrix"] == null)
                return false;

            using (frmJCampWriter dlg = new frmJCampWriter(app))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return false;

                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Title = "Export";
                    sfd.Filter = "JCAMP-DX files (*.jdx;*.dx)|*.jdx;*.dx|All files (*.*)|*.*";
                    // The default name comes from the selected matrix: for a matrix named "Data"
                    // the box offers "Data.jdx".
                    sfd.FileName = dlg.selectedMatrixX.GetName() + ".jdx";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        // The library is passed as a full path under the folder that app.GetPath()
                        // returns.
                        dlg.PerformExport(sfd.FileName, System.IO.Path.Combine(app.GetPath(), "JCampUDE.dll"));
                        // The audit entry is written only after PerformExport returns, and the
                        // size reads as rows x columns, e.g. "of size 10x250".
                        app.Audit("Exported " + dlg.selectedMatrixX.GetName() + " of size " + dlg.selectedMatrixX.GetSize(0)
                            + "x" + dlg.selectedMatrixX.GetSize(1) + " as JCAMP-DX file to " + sfd.FileName);
                    }
                }
            }
            return true;
        }

        public string GetShortName()
        {
            return "JCAMP-DX file writer";
        }

        public string GetDescription()
        {
            return "Writes JCAMP-DX files(*.jdx, *.dx)";
        }

        public string GetMenuText()
        {
            return "&JCAMP-DX...";
        }

        public string GetHintText()
        {
            return "Exports JCAMP-DX files";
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

        public System.Drawing.Image GetIcon()
        {
            return null;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
    }
}
