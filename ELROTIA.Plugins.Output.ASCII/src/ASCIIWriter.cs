/*
 * Exports a matrix from the host project to a delimited text file as a host plugin. The host calls
 * Initialize first, and the application it passes is kept for the options dialog and the audit
 * log. WriteData then shows frmASCIIWriter, asks for a target path, hands the chosen matrix and
 * options to CSVWriter, and records an audit line. The other getters supply the name, description,
 * menu text, version and icon, while Refresh, Terminate and Activate do no work.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Allows exporting to ASCII format
    /// </summary>
    public class ASCIIWriter: IPlugin, IOutput
    {
        /// <summary>
        /// Set by Initialize and used by WriteData for both the dialog and Audit, so Initialize
        /// must run before any export.
        /// </summary>
        private IApplication mainApplicationReference;

        public string GetShortName()
        {
            return "ASCII file writer";
        }

        public string GetDescription()
        {
            return "Writes ASCII files(*.csv, *.txt)";
        }

        public string GetMenuText()
        {
            return "&ASCII...";
        }

        public string GetHintText()
        {
            return "Exports ASCII files";
        }

        public bool Initialize(IApplication app)
        {
            mainApplicationReference = app;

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
            return Properties.Resources.ascii_16;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public bool WriteData(Dictionary<string, string> parameter)
        {
            // The "matrix" entry only has to be present and non-null for the export to go ahead;
            // the matrix that gets written is the one picked in the dialog.
            if (parameter.ContainsKey("matrix"))
            {
                string pmatrix = parameter["matrix"];

                if (pmatrix != null)
                {
                    IMatrix mat;
                    frmASCIIWriter dlg = new frmASCIIWriter(mainApplicationReference);

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        SaveFileDialog sfd = new SaveFileDialog();
                        sfd.Title = "Export";
                        // The save dialog proposes the selected matrix's name as the file name.
                        sfd.FileName = dlg.selectedMatrix.GetName();
                        sfd.Filter = "ASCII Files (*.txt)|*.txt|All files (*.*)|*.*";
                        if (sfd.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            mat = dlg.selectedMatrix;
                            // The options are passed in this order: delimiter, variable-name
                            // header flag, sample-name header flag, name quote, numeric quote and
                            // missing-value text.
                            CSVWriter csvWriter = new CSVWriter(mat, sfd.FileName, dlg.delimeter,
                                                    dlg.isvarname, dlg.issamname, dlg.namequote, dlg.numquote, dlg.misstext);

                            csvWriter.WriteAscii();

                            string msg = string.Empty;
                            if (mat != null)
                            {
                                // For example, a matrix "M" with 10 rows and 3 columns saved to
                                // out.txt gives "Exported M of size 10x3 as ASCII file to
                                // out.txt".
                                msg += "Exported "
                                    + mat.GetName() + " of size "
                                    + mat.GetSize(Enums.ModeType.Row) + "x"
                                    + mat.GetSize(Enums.ModeType.Column)
                                    + " as ASCII file to "
                                    + sfd.FileName;

                                mainApplicationReference.Audit(msg);
                            }
                        }
                        // This is returned even when the save dialog is cancelled, so true covers
                        // both export and cancellation.
                        return true;
                    }
                    return true;
                }
            }
            // False is returned only when no non-null "matrix" parameter was supplied.
            return false;
        }
    }
}
