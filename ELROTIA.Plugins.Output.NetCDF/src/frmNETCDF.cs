/*
 * Shows a modal dialog that collects a data selection and six text attributes for a NetCDF export,
 * then exposes them through public fields that the caller reads once the dialog closes. The
 * constructor builds the controls and captures the application's current project. On load, that
 * project decides whether the selector is set up and OK is enabled. Edits in the text boxes and
 * changes in the selector copy values into the fields as they happen. Help opens from F1 or from
 * the title-bar help button.
 */
namespace ELROTIA.Plugins.Output
{
    using ELROTIA.Components;
    using ELROTIA.Interfaces;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class frmNETCDF : Form
    {
        private Button btnCancel;
        private Button btnOk;
        private IContainer components;
        /// <summary>
        /// Hit-test code sent in the message's WParam when the click lands on the caption help
        /// button; WndProc compares against it.
        /// </summary>
        private const int HTHELP = 0x15;
        private IApplication app;
        private Label lblEquipid;
        private Label lblEquipman;
        private Label lblEquiptype;
        private Label lblExptime;
        private Label lblOperatorName;
        private Label lblOrigin;
        private GroupBox grpGlobalatt;
        /// <summary>
        /// Stays null until the selector raises a matrix or range change.
        /// </summary>
        public IMatrix selectedMatrix;
        private IProject project;
        private IMatrix inputMatrix;
        private TextBox txtEquipid;
        private TextBox txtEquipman;
        private TextBox txtEquiptype;
        private TextBox txtExpdatetime;
        private TextBox txtOperatorname;
        private TextBox txtOrigin;
        private UnscDataSelector unscDataSelector;
        /// <summary>
        /// Windows message for a mouse-button press in the non-client area, such as the title bar.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xa1;
        /// <summary>
        /// Read by the caller after the dialog returns, unchanged and unvalidated, so any of these
        /// strings may be empty or null.
        /// </summary>
        public string datasetorigin;
        public string equipment_id;
        public string equipment_manufacturer;
        public string equipment_type;
        public string operator_name;
        public string experiment_datetime;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Event handlers are attached here, so none of them can run before the constructor has
        /// called this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.unscDataSelector = new UnscDataSelector();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.grpGlobalatt = new GroupBox();
            this.lblExptime = new Label();
            this.lblOperatorName = new Label();
            this.lblEquiptype = new Label();
            this.lblEquipman = new Label();
            this.lblEquipid = new Label();
            this.lblOrigin = new Label();
            this.txtExpdatetime = new TextBox();
            this.txtOperatorname = new TextBox();
            this.txtEquiptype = new TextBox();
            this.txtEquipman = new TextBox();
            this.txtEquipid = new TextBox();
            this.txtOrigin = new TextBox();
            this.grpGlobalatt.SuspendLayout();
            base.SuspendLayout();
            this.unscDataSelector.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.unscDataSelector.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.unscDataSelector.EnableColumnRange = true;
            this.unscDataSelector.EnableMatrix = true;
            this.unscDataSelector.EnableRowRange = true;
            this.unscDataSelector.GroupText = "Data";
            this.unscDataSelector.IsExpertMode = true;
            this.unscDataSelector.Location = new System.Drawing.Point(7, 3);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(406, 90);
            this.unscDataSelector.TabIndex = 0;
            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(this.unscDataSelector_RangeSelectionChanged);
            this.unscDataSelector.MatrixSelectionChanged += new UnscDataSelector.MatrixSelectionChangedHandler(this.unscDataSelector_MatrixSelectionChanged);
            this.btnCancel.Anchor = AnchorStyles.Bottom;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(0xda, 0x131);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(0x4b, 0x19);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnOk.Anchor = AnchorStyles.Bottom;
            this.btnOk.Location = new System.Drawing.Point(134, 0x131);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(0x4b, 0x19);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.grpGlobalatt.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.grpGlobalatt.Controls.Add(this.lblExptime);
            this.grpGlobalatt.Controls.Add(this.lblOperatorName);
            this.grpGlobalatt.Controls.Add(this.lblEquiptype);
            this.grpGlobalatt.Controls.Add(this.lblEquipman);
            this.grpGlobalatt.Controls.Add(this.lblEquipid);
            this.grpGlobalatt.Controls.Add(this.lblOrigin);
            this.grpGlobalatt.Controls.Add(this.txtExpdatetime);
            this.grpGlobalatt.Controls.Add(this.txtOperatorname);
            this.grpGlobalatt.Controls.Add(this.txtEquiptype);
            this.grpGlobalatt.Controls.Add(this.txtEquipman);
            this.grpGlobalatt.Controls.Add(this.txtEquipid);
            this.grpGlobalatt.Controls.Add(this.txtOrigin);
            this.grpGlobalatt.Location = new System.Drawing.Point(7, 0x6c);
            this.grpGlobalatt.Name = "grpGlobalatt";
            this.grpGlobalatt.Size = new System.Drawing.Size(0x196, 0xc0);
            this.grpGlobalatt.TabIndex = 1;
            this.grpGlobalatt.TabStop = false;
            this.grpGlobalatt.Text = "Global Attributes";
            this.lblExptime.AutoSize = true;
            this.lblExptime.Location = new System.Drawing.Point(8, 0x97);
            this.lblExptime.Name = "lblExptime";
            this.lblExptime.Size = new System.Drawing.Size(0x6f, 13);
            this.lblExptime.TabIndex = 11;
            this.lblExptime.Text = "Experiment Date Time";
            this.lblOperatorName.AutoSize = true;
            this.lblOperatorName.Location = new System.Drawing.Point(8, 0x7d);
            this.lblOperatorName.Name = "lblOperatorName";
            this.lblOperatorName.Size = new System.Drawing.Size(0x4f, 13);
            this.lblOperatorName.TabIndex = 10;
            this.lblOperatorName.Text = "Operator Name";
            this.lblEquiptype.AutoSize = true;
            this.lblEquiptype.Location = new System.Drawing.Point(8, 0x65);
            this.lblEquiptype.Name = "lblEquiptype";
            this.lblEquiptype.Size = new System.Drawing.Size(0x54, 13);
            this.lblEquiptype.TabIndex = 9;
            this.lblEquiptype.Text = "Equipment Type";
            this.lblEquipman.AutoSize = true;
            this.lblEquipman.Location = new System.Drawing.Point(8, 0x49);
            this.lblEquipman.Name = "lblEquipman";
            this.lblEquipman.Size = new System.Drawing.Size(0x7b, 13);
            this.lblEquipman.TabIndex = 8;
            this.lblEquipman.Text = "Equipment Manufacturer";
            this.lblEquipid.AutoSize = true;
            this.lblEquipid.Location = new System.Drawing.Point(8, 0x2f);
            this.lblEquipid.Name = "lblEquipid";
            this.lblEquipid.Size = new System.Drawing.Size(0x47, 13);
            this.lblEquipid.TabIndex = 7;
            this.lblEquipid.Text = "Equipment ID";
            this.lblOrigin.AutoSize = true;
            this.lblOrigin.Location = new System.Drawing.Point(8, 0x17);
            this.lblOrigin.Name = "lblOrigin";
            this.lblOrigin.Size = new System.Drawing.Size(0x4f, 13);
            this.lblOrigin.TabIndex = 6;
            this.lblOrigin.Text = "Data Set Origin";
            this.txtExpdatetime.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.txtExpdatetime.Location = new System.Drawing.Point(0x94, 0x97);
            this.txtExpdatetime.Name = "txtExpdatetime";
            this.txtExpdatetime.Size = new System.Drawing.Size(0xc4, 20);
            this.txtExpdatetime.TabIndex = 5;
            this.txtExpdatetime.TextChanged += new EventHandler(this.txtExpdatetime_TextChanged);
            this.txtOperatorname.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.txtOperatorname.Location = new System.Drawing.Point(0x94, 0x7d);
            this.txtOperatorname.Name = "txtOperatorname";
            this.txtOperatorname.Size = new System.Drawing.Size(0xc4, 20);
            this.txtOperatorname.TabIndex = 4;
            this.txtOperatorname.TextChanged += new EventHandler(this.txtOperatorname_TextChanged);
            this.txtEquiptype.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.txtEquiptype.Location = new System.Drawing.Point(0x95, 0x63);
            this.txtEquiptype.Name = "txtEquiptype";
            this.txtEquiptype.Size = new System.Drawing.Size(0xc4, 20);
            this.txtEquiptype.TabIndex = 3;
            this.txtEquiptype.TextChanged += new EventHandler(this.txtEquiptype_TextChanged);
            this.txtEquipman.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.txtEquipman.Location = new System.Drawing.Point(150, 0x49);
            this.txtEquipman.Name = "txtEquipman";
            this.txtEquipman.Size = new System.Drawing.Size(0xc4, 20);
            this.txtEquipman.TabIndex = 2;
            this.txtEquipman.TextChanged += new EventHandler(this.txtEquipman_TextChanged);
            this.txtEquipid.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.txtEquipid.Location = new System.Drawing.Point(150, 0x2f);
            this.txtEquipid.Name = "txtEquipid";
            this.txtEquipid.Size = new System.Drawing.Size(0xc4, 20);
            this.txtEquipid.TabIndex = 1;
            this.txtEquipid.TextChanged += new EventHandler(this.txtEquipid_TextChanged);
            this.txtOrigin.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.txtOrigin.Location = new System.Drawing.Point(0x97, 0x16);
            this.txtOrigin.Name = "txtOrigin";
            this.txtOrigin.Size = new System.Drawing.Size(0xc4, 20);
            this.txtOrigin.TabIndex = 0;
            this.txtOrigin.TextChanged += new EventHandler(this.txtOrigin_TextChanged);
            base.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new System.Drawing.Size(0x1ab, 0x156);
            base.Controls.Add(this.grpGlobalatt);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOk);
            base.Controls.Add(this.unscDataSelector);
            base.HelpButton = true;
            base.KeyPreview = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(0x1b3, 0x178);
            base.Name = "frmNETCDF";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Show;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "NetCDF";
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            base.Load += new EventHandler(this.frmNETCDF_Load);
            this.grpGlobalatt.ResumeLayout(false);
            this.grpGlobalatt.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// mainApp must be non-null because GetProject is called on it at once. The project is read
        /// only here, so the Load check sees the project as it was when the dialog was built.
        /// </summary>
        public frmNETCDF(IApplication mainApp)
        {
            this.InitializeComponent();
            this.app = mainApp;
            this.project = this.app.GetProject();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The OK button has no DialogResult of its own, so setting it here is what closes the
            // modal dialog with OK.
            base.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
        }

        private void frmNETCDF_Load(object sender, EventArgs e)
        {
            // OK is enabled only when a project exists and holds at least one matrix or result;
            // otherwise the data selector is never initialized.
            if ((this.project != null) && ((this.project.GetMatrixCount() > 0) || (this.project.GetResultCount() != 0)))
            {
                // Only after this call can the selector raise the matrix and range events that
                // fill selectedMatrix.
                this.unscDataSelector.Initialize(this.app);
                this.btnOk.Enabled = true;
            }
            else
            {
                this.btnOk.Enabled = false;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Reaches here from any focused control because KeyPreview is set.
            if (e.KeyCode == Keys.F1)
            {
                this.ShowHelp();
            }
        }

        private void ShowHelp()
        {
            // Both help routes, F1 and the caption button, open this same topic and page.
            this.app.ShowHelp("Export\\NetCDF", "exportdlg.htm");
        }

        /// <summary>
        /// Each attribute field follows its text box on every edit and stays null if that box is
        /// never touched.
        /// </summary>
        private void txtEquipid_TextChanged(object sender, EventArgs e)
        {
            this.equipment_id = this.txtEquipid.Text;
        }

        private void txtEquipman_TextChanged(object sender, EventArgs e)
        {
            this.equipment_manufacturer = this.txtEquipman.Text;
        }

        private void txtEquiptype_TextChanged(object sender, EventArgs e)
        {
            this.equipment_type = this.txtEquiptype.Text;
        }

        private void txtExpdatetime_TextChanged(object sender, EventArgs e)
        {
            this.experiment_datetime = this.txtExpdatetime.Text;
        }

        private void txtOperatorname_TextChanged(object sender, EventArgs e)
        {
            this.operator_name = this.txtOperatorname.Text;
        }

        private void txtOrigin_TextChanged(object sender, EventArgs e)
        {
            this.datasetorigin = this.txtOrigin.Text;
        }

        private void unscDataSelector_MatrixSelectionChanged(IMatrix mat)
        {
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix();
        }

        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Both selector events re-read the matrix from the selector, ignoring the argument, so
            // this field tracks the latest matrix and range.
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
        }

        protected override void WndProc(ref Message m)
        {
            // A click on the title-bar help button shows the help topic, and the message is not
            // passed on, so default handling of that click never runs.
            if ((m.Msg == WM_NCLBUTTONDOWN) && (((int) m.WParam) == HTHELP))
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
