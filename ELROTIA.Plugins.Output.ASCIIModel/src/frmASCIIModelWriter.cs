using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Chooses the model result to export, the Full or Mini variant and the number of components.
    /// ASCIIModelWriter reads Result, type, usedPc and maxPc once the dialog closes with OK.
    /// </summary>
    public class frmASCIIModelWriter : Form
    {
        private IApplication app;
        private List<IResult> models = new List<IResult>();

        public IResult Result = null;
        public string type = "Full";
        public long usedPc = 1;
        public long maxPc = 1;

        private Label lblModel;
        private ComboBox cmbModel;
        private GroupBox grpType;
        private RadioButton rdbtnFull;
        private RadioButton rdbtnMini;
        private Label lblPCs;
        private NumericUpDown nudPCs;
        private Label lblError;
        private Button btnOk;
        private Button btnCancel;

        public frmASCIIModelWriter(IApplication mainApp)
        {
            app = mainApp;
            InitializeComponent();
        }

        /// <summary>
        /// Lists the project's PCA, PCR and PLS results. With none, OK stays disabled and the
        /// dialog says why.
        /// </summary>
        private void frmASCIIModelWriter_Load(object sender, EventArgs e)
        {
            IProject project = app.GetProject();
            if (project != null)
            {
                for (int i = 0; i < project.GetResultCount(); i++)
                {
                    IResult res = project.GetResult(i);
                    string modeltype = res.GetMetadata("modeltype");
                    if (modeltype == "pca" || modeltype == "pcr" || modeltype == "pls")
                    {
                        models.Add(res);
                        cmbModel.Items.Add(res.GetName());
                    }
                }
            }
            if (models.Count > 0)
                cmbModel.SelectedIndex = models.Count - 1;
            else
            {
                lblError.Text = "There is no PCA, PCR or PLS model to export";
                btnOk.Enabled = false;
            }
        }

        /// <summary>
        /// The component count runs from 1 to the model's "maxpcs" and starts at its suggested
        /// number ("optPC").
        /// </summary>
        private void cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            Result = models[cmbModel.SelectedIndex];
            int max, opt;
            maxPc = int.TryParse(Result.GetMetadata("maxpcs"), out max) && max > 0 ? max : 1;
            nudPCs.Maximum = maxPc;
            nudPCs.Value = int.TryParse(Result.GetMetadata("optPC"), out opt) && opt > 0 && opt <= maxPc ? opt : maxPc;
            btnOk.Enabled = true;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            type = rdbtnFull.Checked ? "Full" : "Mini";
            usedPc = (long)nudPCs.Value;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.lblModel = new Label();
            this.cmbModel = new ComboBox();
            this.grpType = new GroupBox();
            this.rdbtnFull = new RadioButton();
            this.rdbtnMini = new RadioButton();
            this.lblPCs = new Label();
            this.nudPCs = new NumericUpDown();
            this.lblError = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudPCs)).BeginInit();
            this.SuspendLayout();
            this.lblModel.AutoSize = true;
            this.lblModel.Location = new System.Drawing.Point(12, 15);
            this.lblModel.Text = "Model";
            this.cmbModel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbModel.Location = new System.Drawing.Point(110, 12);
            this.cmbModel.Name = "cmbModel";
            this.cmbModel.Size = new System.Drawing.Size(200, 21);
            this.cmbModel.SelectedIndexChanged += new EventHandler(this.cmbModel_SelectedIndexChanged);
            this.grpType.Location = new System.Drawing.Point(12, 42);
            this.grpType.Size = new System.Drawing.Size(298, 48);
            this.grpType.Text = "Type";
            this.grpType.Controls.Add(this.rdbtnFull);
            this.grpType.Controls.Add(this.rdbtnMini);
            this.rdbtnFull.Checked = true;
            this.rdbtnFull.Location = new System.Drawing.Point(12, 18);
            this.rdbtnFull.Name = "rdbtnFull";
            this.rdbtnFull.Text = "&Full";
            this.rdbtnMini.Location = new System.Drawing.Point(150, 18);
            this.rdbtnMini.Name = "rdbtnMini";
            this.rdbtnMini.Text = "&Mini";
            this.lblPCs.AutoSize = true;
            this.lblPCs.Location = new System.Drawing.Point(12, 102);
            this.lblPCs.Text = "Components";
            this.nudPCs.Location = new System.Drawing.Point(110, 100);
            this.nudPCs.Minimum = 1;
            this.nudPCs.Name = "nudPCs";
            this.nudPCs.Size = new System.Drawing.Size(60, 20);
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(12, 128);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(298, 18);
            this.btnOk.Location = new System.Drawing.Point(154, 152);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "&OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.Location = new System.Drawing.Point(235, 152);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(322, 189);
            this.Controls.Add(this.lblModel);
            this.Controls.Add(this.cmbModel);
            this.Controls.Add(this.grpType);
            this.Controls.Add(this.lblPCs);
            this.Controls.Add(this.nudPCs);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmASCIIModelWriter";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ASCII Model Export";
            this.Load += new EventHandler(this.frmASCIIModelWriter_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudPCs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
