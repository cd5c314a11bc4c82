/*
 * Collects the Matlab export options in a modal dialog. On Load it fills the data selector from
 * the application's project and takes the selected matrix, and each matrix or range change in the
 * selector re-reads it. OK copies the three check box states into the public fields and closes
 * with OK; Cancel leaves the fields at their earlier values. Callers should read the fields only
 * after ShowDialog returns OK.
 */
using System;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Options for the Matlab export: the matrix (range) to write, whether its variable and sample
    /// names go along as char arrays, and whether the file is compressed. MatlabWriter reads the
    /// public fields once the dialog closes with OK.
    /// </summary>
    public class frmMatlabWriter : Form
    {
        private IApplication app;

        public IMatrix selectedMatrix = null;
        /// <summary>
        /// These defaults match the check boxes' initial states set in InitializeComponent, so the
        /// fields agree with the form before OK is pressed.
        /// </summary>
        public bool chkvarname = true;
        public bool chksamname = true;
        public bool usecompress = false;

        private UnscDataSelector unscDataSelector;
        private CheckBox chkVarNames;
        private CheckBox chkSamNames;
        private CheckBox chkCompress;
        private Button btnOk;
        private Button btnCancel;

        public frmMatlabWriter(IApplication mainApp)
        {
            app = mainApp;
            InitializeComponent();
        }

        /// <summary>
        /// OK stays disabled when the project holds no matrix, so selectedMatrix is never null after OK.
        /// </summary>
        private void frmMatlabWriter_Load(object sender, EventArgs e)
        {
            IProject project = app.GetProject();
            // The selector is initialized only when the project has at least one matrix or a
            // result count other than zero.
            if (project != null && (project.GetMatrixCount() > 0 || project.GetResultCount() != 0))
            {
                unscDataSelector.Initialize(app);
                // Both change handlers make the same GetSelectedMatrix(false) call, so the field
                // tracks the current selection after every matrix or range change.
                selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            }
            btnOk.Enabled = selectedMatrix != null;
        }

        private void unscDataSelector_MatrixSelectionChanged(IMatrix mat)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            btnOk.Enabled = selectedMatrix != null;
        }

        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            btnOk.Enabled = selectedMatrix != null;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            chkvarname = chkVarNames.Checked;
            chksamname = chkSamNames.Checked;
            usecompress = chkCompress.Checked;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.unscDataSelector = new UnscDataSelector();
            this.chkVarNames = new CheckBox();
            this.chkSamNames = new CheckBox();
            this.chkCompress = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.unscDataSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.unscDataSelector.EnableColumnRange = true;
            this.unscDataSelector.EnableMatrix = true;
            this.unscDataSelector.EnableRowRange = true;
            this.unscDataSelector.GroupText = "Data";
            this.unscDataSelector.Location = new System.Drawing.Point(12, 7);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.Size = new System.Drawing.Size(407, 84);
            this.unscDataSelector.MatrixSelectionChanged += new UnscDataSelector.MatrixSelectionChangedHandler(this.unscDataSelector_MatrixSelectionChanged);
            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(this.unscDataSelector_RangeSelectionChanged);
            this.chkVarNames.AutoSize = true;
            this.chkVarNames.Checked = true;
            this.chkVarNames.Location = new System.Drawing.Point(20, 100);
            this.chkVarNames.Name = "chkVarNames";
            this.chkVarNames.Text = "Include &variable names";
            this.chkSamNames.AutoSize = true;
            this.chkSamNames.Checked = true;
            this.chkSamNames.Location = new System.Drawing.Point(220, 100);
            this.chkSamNames.Name = "chkSamNames";
            this.chkSamNames.Text = "Include &sample names";
            this.chkCompress.AutoSize = true;
            this.chkCompress.Location = new System.Drawing.Point(20, 126);
            this.chkCompress.Name = "chkCompress";
            this.chkCompress.Text = "&Compress";
            this.btnOk.Location = new System.Drawing.Point(263, 156);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "&OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.Location = new System.Drawing.Point(344, 156);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(431, 193);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.chkVarNames);
            this.Controls.Add(this.chkSamNames);
            this.Controls.Add(this.chkCompress);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMatlabWriter";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Matlab Export";
            this.Load += new EventHandler(this.frmMatlabWriter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
