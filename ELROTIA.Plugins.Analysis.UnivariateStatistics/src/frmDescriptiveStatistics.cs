/*
 * Dialog that lets the user pick a data matrix and ranges, decide whether to compute a correlation
 * matrix, and hand both matrices to the caller after OK. OnLoad initialises the data selector and,
 * in recalculation mode, rebuilds the earlier input from a stored result. OnShown and each range
 * change then derive a keepout-free selection and set the correlation checkbox by variable count.
 * ValidateUserInput disables OK and shows an error tooltip while no usable selection exists, and
 * btnOK_Click captures the selection with keepouts and writes an audit entry. RecalcMode and
 * recalculateMetadata must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;


namespace ELROTIA.Plugins.Analysis
{
    public class frmDescriptiveStatistics : Form
    {
        // Handling the help button 
        const int HTHELP = 0x15;
        /// <summary>
        /// Together with HTHELP, these are the Win32 non-client left-click message and the
        /// help-button hit-test code that WndProc checks.
        /// </summary>
        const int WM_NCLBUTTONDOWN = 0xA1;

        private ELROTIA.Interfaces.IApplication app = null;

        /// <summary>
        /// Selection with kept-out rows and columns removed. It is null when nothing usable is
        /// selected, which blocks OK.
        /// </summary>
        private IMatrix selectedMatrix;
        /// <summary>
        /// Filled only when OK is clicked, and read by the caller through SelectedMatIncluingKO.
        /// </summary>
        private IMatrix selectedMatIncluingKO;
        private IMatrix originalMatrix;
		/// <summary>
		/// Read in OnLoad and OnShown, so these must be assigned before ShowDialog.
		/// </summary>
		public bool RecalcMode = false;
		/// <summary>
		/// Holds the caller's parameters until OnLoad replaces them with the stored result's own
		/// metadata.
		/// </summary>
		public Dictionary<string, string> recalculateMetadata;
		TooltipCtrl unscTooltip = new TooltipCtrl();
		/// <summary>
		/// Control the error tooltip points at; a non-null value means an error is shown and OK is
		/// disabled.
		/// </summary>
		Control hHnd = null;
		string errorText = string.Empty;

        /// <summary>
        /// Kept in step with chkCorrelation and read by the caller after OK.
        /// </summary>
        public bool calculateCorrelation;

        public frmDescriptiveStatistics(IApplication appref)
        {
            InitializeComponent();

            app = appref;
            SettingsSaver.Register(this, app);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkCorrelation = new System.Windows.Forms.CheckBox();
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(136, 132);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 132);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkCorrelation
            // 
            this.chkCorrelation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkCorrelation.AutoSize = true;
            this.chkCorrelation.Location = new System.Drawing.Point(21, 107);
            this.chkCorrelation.Name = "chkCorrelation";
            this.chkCorrelation.Size = new System.Drawing.Size(150, 17);
            this.chkCorrelation.TabIndex = 1;
            this.chkCorrelation.Text = "Compute correlation matrix";
            this.chkCorrelation.UseVisualStyleBackColor = true;
            this.chkCorrelation.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
            // 
            // unscDataSelector
            // 
            this.unscDataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unscDataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelector.EnableColumnRange = true;
            this.unscDataSelector.EnableMatrix = true;
            this.unscDataSelector.EnableRowRange = true;
            this.unscDataSelector.GroupText = "Data";
            this.unscDataSelector.IsExpertMode = false;
            this.unscDataSelector.KOVisible = true;
            this.unscDataSelector.Location = new System.Drawing.Point(21, 9);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(390, 90);
            this.unscDataSelector.TabIndex = 0;
            // 
            // frmDescriptiveStatistics
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 166);
            this.Controls.Add(this.chkCorrelation);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 200);
            this.Name = "frmDescriptiveStatistics";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Descriptive Statistics";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private void OnLoad(object sender, EventArgs e)
        {
            if (app != null)
            {
				unscDataSelector.Initialize(app);
            }
            if (RecalcMode)
            {
				// The stored result is found by its internal name, and its "x" matrix is the
				// read-only copy of the original input saved with it.
				string internalname = recalculateMetadata["internalname"];
				IResult result = app.GetProject().GetResultByInternalName(internalname);
				IMatrix x = result.GetMatrix("x");
				IMatrix x2 = x.Clone();
				// Ranges are cleared so the earlier keepouts can be reapplied from "samples" (axis
				// 0, rows) and "xvars" (axis 1, columns).
				x2.ClearColumnRange();
				x2.ClearRowRange();

				if (recalculateMetadata.ContainsKey("samples") && recalculateMetadata["samples"] != null && recalculateMetadata["samples"] != string.Empty)
					x2.AddKeepOut(recalculateMetadata["samples"], 0, true);

				if (recalculateMetadata.ContainsKey("xvars") && recalculateMetadata["xvars"] != null && recalculateMetadata["xvars"] != string.Empty)
					x2.AddKeepOut(recalculateMetadata["xvars"], 1, true);

                unscDataSelector.SetMatrix(x2);
                // The matrix choice is locked so the recalculation stays on the stored data.
                unscDataSelector.EnableMatrix = false;
                unscDataSelector.ShouldCreateMatrixRange = false;
				// Replaced so SetPreviousSettings can read the "calccorr" value stored with the
				// result.
				recalculateMetadata = result.GetAllMetadata();
            }
            
            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
        }
        
        private void OnShown(object sender, EventArgs e)
        {
            if (RecalcMode)
            {
                // In recalculation mode keepouts are not stripped here, and the checkbox follows
                // the stored setting rather than the variable count.
                originalMatrix = unscDataSelector.GetMatrix();
                selectedMatrix = unscDataSelector.GetSelectedMatrix();

                SetPreviousSettings();
                ValidateUserInput(unscDataSelector);
                return;

            }

            originalMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix();
            
            //Always remove keepouts to allow a raw correlation matrix to be computed.
            if (selectedMatrix != null)
            {
                // Raw keepouts are set on rows (axis 0) and removed, then set on variables (axis
                // 1) and removed. Either step may leave null if nothing remains.
                selectedMatrix.SetAutomaticKeepOut(0, KeepOutType.Raw);

                selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();
                if (selectedMatrix != null)
                {
                    selectedMatrix.SetAutomaticKeepOut(1, KeepOutType.RawVariables);
                    selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();
                }
            }
            unscDataSelector.ShowInfo();

            if (selectedMatrix != null)
            {
                // More than 50 variables turns correlation off by default; for example, 51
                // variables leaves it unchecked and 50 leaves it checked.
                if (selectedMatrix.GetSize(1) > 50)
                {
                    chkCorrelation.Checked = false;
                    // Set directly as well, because CheckedChanged fires only when the value
                    // changes, so OnCheckChanged would not run if the box already held it.
                    calculateCorrelation = false;
                }
                else
                {
                    chkCorrelation.Checked = true;
                    calculateCorrelation = true;
                }
            }
            ValidateUserInput(unscDataSelector);

        }

        /// <summary>
        /// Repeats the OnShown selection logic whenever the user changes a range.
        /// </summary>
        void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            originalMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix();

            //Always remove keepouts to allow a raw correlation matrix to be computed.
            if (selectedMatrix != null)
            {
                selectedMatrix.SetAutomaticKeepOut(0, KeepOutType.Raw);
                selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();
                if (selectedMatrix != null)
                {
                    selectedMatrix.SetAutomaticKeepOut(1, KeepOutType.RawVariables);
                    selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();
                }
            }
            unscDataSelector.ShowInfo();

            if (selectedMatrix != null)
            {
                if (selectedMatrix.GetSize(1) > 50)
                {
                    chkCorrelation.Checked = false;
                    calculateCorrelation = false;
                }
                else
                {
                    chkCorrelation.Checked = true;
                    calculateCorrelation = true;
                }
            }
            
            // An error anchored on another control is revalidated there. Otherwise the selector's
            // error is cleared and rechecked against the new selection.
            if (hHnd != null && hHnd != unscDataSelector)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }

        }

        private void OnCheckChanged(object sender, EventArgs e)
        {
            if (chkCorrelation.Checked)
            {
                calculateCorrelation = true;
            }
            else
            {
                calculateCorrelation = false;
            }
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Passing false requests the selection with its keepouts, which becomes the stored raw
            // data.
            selectedMatIncluingKO = unscDataSelector.GetSelectedMatrix(false);

            // The audit entry is written before the dialog closes.
            app.Audit(GetUserLogString());

            this.DialogResult = (sender as Button).DialogResult;
        }

        public IMatrix SelectedMatrix
        {
            get
            {
                return selectedMatrix;
            }
        }

        public IMatrix SelectedMatIncluingKO
        {
            get { return selectedMatIncluingKO; }
        }


        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                ShowHelp();
        }

        private void ShowHelp()
        {
            app.ShowHelp("Univariate statistics", "analysisdlg.htm");
        }
        
        private void SetPreviousSettings()
        {
            if (recalculateMetadata.ContainsKey("calccorr") && recalculateMetadata["calccorr"] != null)
            {
                // The stored value is "True" or "False", hence the case-insensitive comparison.
                if (recalculateMetadata["calccorr"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
                    chkCorrelation.Checked = true;
                else
                    chkCorrelation.Checked = false;
            }
        }

        private void ValidateUserInput(Control control)
        {
		    // An existing error is kept; a null selection sets the selector error only when no
		    // error is present.
		    if (hHnd == null && selectedMatrix == null)
            {
                hHnd = unscDataSelector;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }

		    if (hHnd != null)
		    {
                btnOK.Enabled = false;
			    unscTooltip.Show(hHnd, 1, errorText,"Error", ToolTipIcon.Error );
		    }
		    else
		    {
			    btnOK.Enabled = true;
                hHnd = null;
            }
        }

        private string GetUserLogString()
        {
            string auditString = string.Empty;

            // With no selection an empty string is returned, and that is what gets audited.
            if (selectedMatrix == null)
                return string.Empty;

            string rowRange = string.Empty;
            string colRange = string.Empty;
            
            if (unscDataSelector.SelectedColumnRange!=null)
                colRange = unscDataSelector.SelectedColumnRange.Name;
            if (unscDataSelector.SelectedRowRange!=null)
                rowRange=unscDataSelector.SelectedRowRange.Name;

            // Range names take precedence, and with neither range the matrix name is logged. For
            // example, only column range "Vars" gives: Descriptive statistics generated for
            // "Vars".
            if (rowRange != string.Empty && colRange != string.Empty)
                auditString += "Descriptive statistics generated for columnrange \"" + colRange + "\" and rowrange \"" + rowRange + "\"";
            else if (colRange != string.Empty && rowRange == string.Empty)
                auditString += "Descriptive statistics generated for \"" + colRange + "\"";
            else if (colRange == string.Empty && rowRange != string.Empty)
                auditString += "Descriptive statistics generated for \"" + rowRange + "\"";
            else
                auditString += "Descriptive statistics generated for \"" + selectedMatrix.GetName() + "\"";

            return auditString;
            
        }

        // Handling the help button 
        protected override void WndProc(ref Message m)
        {
            // Handles the title bar help button here and skips base processing, so help opens
            // directly instead of entering the default context-help cursor mode.
            if ((m.Msg == WM_NCLBUTTONDOWN) &&
              ((int)m.WParam == HTHELP))
            {
                ShowHelp();
                return;
            }
            base.WndProc(ref m);
        }

        private System.ComponentModel.IContainer components = null;

        UnscDataSelector unscDataSelector;

        private CheckBox chkCorrelation;
        private Button btnOK;
        private Button btnCancel;
    }
}
