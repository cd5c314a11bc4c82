/*
 * Collects export options and exposes them through public fields, which the caller reads after
 * ShowDialog returns OK. Each radio button, checkbox and text box handler copies its current state
 * into delimeter, namequote, numquote, misstext, isvarname or issamname. The data selector
 * handlers keep selectedMatrix in step with the chosen matrix and range. Load sets the defaults
 * and enables OK only when the project has a matrix or a result. F1 and the caption help button
 * both open the same help page.
 */
using System;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Export to ASCII format
    /// </summary>
    public partial class frmASCIIWriter : Form
    {
        /// <summary>
        /// These flags follow the header checkboxes and stay false until Load checks both boxes.
        /// </summary>
        public bool isvarname = false;
        public bool issamname = false;

        private IApplication app;
        private IProject project;

        /// <summary>
        /// With Others selected this holds whatever txtOthers contains, which is at most one
        /// character and may be empty.
        /// </summary>
        public string delimeter = string.Empty;
        public string namequote = string.Empty;
        public string numquote = string.Empty;
        public string misstext = string.Empty;
        /// <summary>
        /// The caller reads this after OK; it is replaced on every matrix or range change in the
        /// selector.
        /// </summary>
        public IMatrix selectedMatrix;
        IMatrix inputMatrix;

        public frmASCIIWriter(IApplication mainApp)
        {
            app = mainApp;
            // The project is fetched once here, and Load decides from it whether OK can be used.
            project = app.GetProject();

            namequote = string.Empty;
            numquote = string.Empty;
            // This matches the designer's initial "m" in txtMissingdata, because TextChanged is
            // wired only after that text is set and so does not fire for it.
            misstext = "m";

            InitializeComponent();
        }

        private void frmASCIIWriter_Load(object sender, EventArgs e)
        {
            if (project != null)
            {
                // With no matrix and no result, OK stays disabled and selectedMatrix stays null.
                if (project.GetMatrixCount() > 0
                    || project.GetResultCount() != 0)
                {
                    unscDataSelector.Initialize(app);
                    inputMatrix = unscDataSelector.GetMatrix();
                    selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
                    btnOK.Enabled = true;
                }
                else
                    btnOK.Enabled = false;
            }
            else
                btnOK.Enabled = false;

            txtOthers.Enabled = false;

            // Setting Checked raises CheckedChanged, so delimeter becomes "," here; the same
            // applies to the quote and header defaults below.
            rdbtnComma.Checked = true;
            rdbtnSemicln.Checked = false;
            rdbtnSpace.Checked = false;
            rdbtnTab.Checked = false;
            rdbtnOthers.Checked = false;

            rbtnNameDble.Checked = true;
            rdbtnNumNone.Checked = true;

            chkVarnames.Checked = true;
            chkSamNames.Checked = true;

            // These lines restate the quote defaults after the radio events, so the fields hold
            // them whatever those events did.
            namequote = "\"";
            numquote = string.Empty;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Assigning DialogResult closes the modal form and makes ShowDialog return this value.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void rdbtnComma_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnComma.Checked)
                delimeter = ",";
        }

        private void rdbtnTab_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnTab.Checked)
                delimeter = "\t";
        }

        private void rdbtnSemicln_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnSemicln.Checked)
                delimeter = ";";
        }

        private void rdbtnSpace_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnSpace.Checked)
                delimeter = " ";
        }

        private void rdbtnOthers_CheckedChanged(object sender, EventArgs e)
        {
            // The text box can be edited only while Others is selected; on selection, any text
            // already in it becomes the delimiter.
            txtOthers.Enabled = rdbtnOthers.Checked;

            if (rdbtnOthers.Checked)
                delimeter = txtOthers.Text;
        }

        private void chkVarnames_CheckedChanged(object sender, EventArgs e)
        {
            if (chkVarnames.Checked)
                isvarname = true;
            else
                isvarname = false;
        }

        private void chkSamNames_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSamNames.Checked)
                issamname = true;
            else
                issamname = false;
        }

        private void unscDataSelector_MatrixSelectionChanged(IMatrix mat)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix();
        }

        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix();
        }

        /// <summary>
        /// Double quote maps to a quote character around names, single to an apostrophe, and None
        /// to an empty string; unchecking a non-None button clears namequote.
        /// </summary>
        private void rbtnNameDble_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnNameDble.Checked)
                namequote = "\"";
            else
                namequote = string.Empty;
        }

        private void rdbtnNameSing_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnNameSing.Checked)
                namequote = "\'";
            else
                namequote = string.Empty;
        }

        private void rbtnNameNone_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnNameNone.Checked)
                namequote = string.Empty;
        }

        /// <summary>
        /// Numeric quoting mirrors the name handlers but writes numquote.
        /// </summary>
        private void rdbtnNumDble_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnNumDble.Checked)
                numquote = "\"";
            else
                numquote = string.Empty;
        }

        private void rdbtnNumSing_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnNumSing.Checked)
                numquote = "\'";
            else
                numquote = string.Empty;
        }

        private void rdbtnNumNone_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnNumNone.Checked)
                numquote = string.Empty;
        }

        private void txtMissingdata_TextChanged(object sender, EventArgs e)
        {
            // Any text, including an empty string, becomes the missing-value representation.
            misstext = txtMissingdata.Text;
        }

        private void txtOthers_TextChanged(object sender, EventArgs e)
        {
            // This applies only while the box is enabled, which rdbtnOthers_CheckedChanged allows
            // only when Others is selected.
            delimeter = txtOthers.Text;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Because KeyPreview is set on the form, F1 is caught here whichever control has
            // focus.
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// Handles and displays the context sensitive help file.
        /// </summary>
        private void ShowHelp()
        {
            app.ShowHelp(@"Export\ASCII", @"exportdlg.htm");
        }

        /// <summary>
        /// These are the Win32 message for a left click outside the client area and the hit-test
        /// code for the caption help button, which is shown because HelpButton is true.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTHELP = 21;

        /// <summary>
        /// Process Windows messages
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // A click on the help button opens the help page and skips the default handling; every
            // other message goes to the base class.
            if (m.Msg == WM_NCLBUTTONDOWN && m.WParam.ToInt32() == HTHELP)
            {
                this.ShowHelp();
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
