/*
 * Dialog in which the user picks data, reduction direction and factor, exposing the choices
 * through read-only properties read after ShowDialog returns OK. The data selector supplies
 * selectedMatrix. Each direction or range change caps the factor control's maximum at the length
 * of the dimension being reduced and re-runs ValidateUserInput, which enables OK only for numeric
 * selections of at least 2×2. InputMatrix and the ranges are captured only when OK is clicked. F1
 * and the caption help button open the same help topic.
 */
using System;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public partial class frmReduceAverage : Form
    {
        /// <summary>
        /// Win32 hit-test and message codes that WndProc uses to catch clicks on the caption help
        /// button.
        /// </summary>
        private const Int32 HTHELP = 21;
        private const Int32 WM_NCLBUTTONDOWN = 0xA1;

        private IApplication app;
        private IMatrix inputMatrix;
        private IMatrix selectedMatrix;
        private MatrixRowRange selectedRowRange;
        private MatrixColumnRange selectedColumnRange;
        private int direction;
        /// <summary>
        /// Starts at 2 to match the factor control's minimum and initial value, and changes only
        /// through nupdnRedFactor_ValueChanged.
        /// </summary>
        private long factor = 2;

        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        String errorText = String.Empty;

        #region properties

        /// <summary>
        /// Null until OK is clicked. It holds what the selector's GetMatrix returns and feeds the
        /// metadata copy and audit line, while SelectedMatrix is the part that gets reduced.
        /// </summary>
        public IMatrix InputMatrix
        {
            get
            {
                return this.inputMatrix;
            }
        }

        public IMatrix SelectedMatrix
        {
            get
            {
                return this.selectedMatrix;
            }
        }

        /// <summary>
        /// Null until OK is clicked, and may stay null afterwards, in which case callers record the
        /// full span.
        /// </summary>
        public MatrixRowRange SelectedRowRange
        {
            get
            {
                return this.selectedRowRange;
            }
        }

        public MatrixColumnRange SelectedColumnRange
        {
            get
            {
                return this.selectedColumnRange;
            }
        }

        public int Direction
        {
            get
            {
                return this.direction;
            }
        }

        public long Factor
        {
            get
            {
                return this.factor;
            }
        }

        #endregion

        public frmReduceAverage(IApplication app)
        {
            InitializeComponent();
            this.app = app;
            // Variables is checked before OnLoad attaches the CheckedChanged handlers, so this
            // initial state runs no handler; OnShown reads it to set direction.
            this.rbtnVariables.Checked = true;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            if (this.app != null)
            {
                this.unscDataSelector.Initialize(this.app);
            }
            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
            this.rbtnVariables.CheckedChanged += new EventHandler(this.rdoVariables_CheckedChanged);
            this.rbtnSamples.CheckedChanged += new EventHandler(this.rdoSamples_CheckedChanged);
        }

        private void OnShown(object sender, EventArgs e)
        {
            // The selection is first read when the form is shown. The factor maximum is raised
            // only when the reduced dimension exceeds the minimum of 2, so a 2-column selection
            // leaves the maximum unchanged.
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            long nCols = this.selectedMatrix != null ? this.selectedMatrix.GetSize(RC.COL) : 0;
            long nRows = this.selectedMatrix != null ? this.selectedMatrix.GetSize(RC.ROW) : 0;

            if (this.rbtnVariables.Checked)
            {
                if (nCols > this.nupdnReductionFactor.Minimum)
                    this.nupdnReductionFactor.Maximum = this.selectedMatrix.GetSize(RC.COL);
                this.direction = (int)ReduceDirection.ALONG_COLUMNS;
            }
            else
            {
                if (nRows > this.nupdnReductionFactor.Minimum)
                    this.nupdnReductionFactor.Maximum = this.selectedMatrix.GetSize(RC.ROW);
                this.direction = (int)ReduceDirection.ALONG_ROWS;
            }
            this.ValidateUserInput();
        }


        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            long nCols = this.selectedMatrix != null ? this.selectedMatrix.GetSize(RC.COL) : 0;
            long nRows = this.selectedMatrix != null ? this.selectedMatrix.GetSize(RC.ROW) : 0;

            // Uses the stored direction rather than the radio buttons; any other value leaves the
            // maximum unchanged.
            switch (this.direction)
            {
                case (int)ReduceDirection.ALONG_COLUMNS:
                    if (nCols > this.nupdnReductionFactor.Minimum)
                        this.nupdnReductionFactor.Maximum = nCols;
                    break;
                case (int)ReduceDirection.ALONG_ROWS:
                    if (nRows > this.nupdnReductionFactor.Minimum)
                        this.nupdnReductionFactor.Maximum = nRows;
                    break;
            }

            //if column range is selected, validate immediately
            if (selectedRange is MatrixColumnRange)
            {
                this.ValidateUserInput();
                return;
            }
            else if (!this.unscDataSelector.IsMixedSelection) //if the selection is single row selection, validate user
            {
                // A mixed selection that is not a column range skips validation here; it is
                // validated again on the next column-range or direction change.
                this.ValidateUserInput();
            }
        }

        private void rdoVariables_CheckedChanged(object sender, EventArgs e)
        {

            if (this.rbtnVariables.Checked)
            {
                this.direction = (int)ReduceDirection.ALONG_COLUMNS;
                if (this.selectedMatrix != null && this.selectedMatrix.GetSize(RC.COL) > this.nupdnReductionFactor.Minimum)
                    this.nupdnReductionFactor.Maximum = this.selectedMatrix.GetSize(RC.COL);
                this.ValidateUserInput();
            }
        }

        private void rdoSamples_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbtnSamples.Checked)
            {
                this.direction = (int)ReduceDirection.ALONG_ROWS;
                if (this.selectedMatrix != null && this.selectedMatrix.GetSize(RC.ROW) > this.nupdnReductionFactor.Minimum)
                    this.nupdnReductionFactor.Maximum = this.selectedMatrix.GetSize(RC.ROW);
                this.ValidateUserInput();
            }
        }

        private void nupdnRedFactor_ValueChanged(object sender, EventArgs e)
        {
            // Keeps factor in step with the control, converting its decimal Value to long.
            this.factor = (long)this.nupdnReductionFactor.Value;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Matrix and ranges are captured at OK time, so later selector changes have no effect.
            // Setting DialogResult closes the modal dialog.
            this.inputMatrix = this.unscDataSelector.GetMatrix();
            this.selectedRowRange = this.unscDataSelector.SelectedRowRange;
            this.selectedColumnRange = this.unscDataSelector.SelectedColumnRange;
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = ((Button)sender).DialogResult;
        }

        /// <summary>
        /// Dialog has eaten up the F1..we explicitly check for F1 key and show Help accordingly.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview, set in the designer, lets the form see F1 before its child controls do.
            if (e.KeyCode == Keys.F1)
            {
                this.ShowHelp();
            }
        }

        private void ShowHelp()
        {
            this.app.ShowHelp("Transform\\Reduce Average", "transformationdlg.htm");
        }

        /// <summary>
        /// Checks run in order and only the first failure shows its tooltip: no selection, then
        /// non-numeric data, then fewer than 2 rows or columns. The factor's range is left to the
        /// control's Minimum and Maximum.
        /// </summary>
        private void ValidateUserInput()
        {
            if (this.selectedMatrix == null)
            {
                this.btnOK.Enabled = false;
                this.errorText = "There are not enough samples/variables\nto perform Reduce Average transformation";
                unscToolTipControl.Show(this.unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else if (!Matrix.IsDouble(this.selectedMatrix))
            {
                this.btnOK.Enabled = false;
                this.errorText = "The selection has non-numeric data.\nReduce Average transformation cannot\nbe applied on this data.";
                unscToolTipControl.Show(this.unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else if (this.selectedMatrix.GetSize(RC.COL) < 2 || this.selectedMatrix.GetSize(RC.ROW) < 2)
            {
                this.btnOK.Enabled = false;
                this.errorText = "A minimum of 2 samples and 2 variables\nare required to perform Reduce Average transform";
                unscToolTipControl.Show(this.unscDataSelector, 1, this.errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                this.btnOK.Enabled = true;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A click on the caption help button shows help and is not passed on; every other
            // message goes to the base handler.
            if (m.Msg == WM_NCLBUTTONDOWN && (Int32)m.WParam == HTHELP)
            {
                this.ShowHelp();
            }
            else
                base.WndProc(ref m);
        }

    }
}
