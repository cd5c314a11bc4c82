/*
 * Runs a modal dialog that collects a Norris Gap derivative order and gap size, checks them
 * against the matrix chosen in the data selector, optionally previews original and transformed
 * spectra, and builds the output matrix with its metadata through DerivativeNorrisGapWrapper. The
 * constructor places the plot viewers, Load initializes the selector and only then hooks the
 * change handlers, and OnShown does the first bounds setup and validation. Every change handler
 * funnels into ValidateUserInput, which records the control holding the current error in hHnd,
 * enables or disables OK, and reruns the transformation when preview is on.
 * PerformDerivativeNorrisGap fills OutputMatrix, and SetAllMetadata stamps it with its provenance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;
using ELROTIA.Components;
using System.Drawing;

namespace ELROTIA.Plugins.Transform
{
    public partial class frmDerivativeNorrisGap : Form
    {
        const int HTCAPTION = 0x2;
        const int MF_BYCOMMAND = 0x0;
        const int MF_ENABLED = 0x0;
        const int MF_GRAYED = 0x1;
        const int MF_DISABLED = 0x2;
        const int SC_MOVE = 0xF010;
        const int WM_NCLBUTTONDOWN = 0xA1;
        const int WM_SYSCOMMAND = 0x0112;
        const int WM_INITMENUPOPUP = 0x0117;
        const int WM_NCLBUTTONDBLCLK = 0x00A3;
        const int HTHELP = 0x0015;

        #region API
        /// <summary>
        /// Win32 call used in WndProc to gray out or re-enable the Move item of the window menu.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);
        #endregion
        #region Public properties

        public bool WasPreviewChecked
        {
            get
            {
                return chkPreview.Checked;
            }
        }

        /// <summary>
        /// Null until PerformDerivativeNorrisGap has produced a result; it is reset to null
        /// whenever the selection or parameters make the transformation impossible.
        /// </summary>
        public ELROTIA.Interfaces.IMatrix OutputMatrix
        {
            get
            {
                return outputMatrix;
            }
        }
        #endregion
        #region Members

        /// <summary>
        /// Starts at 2 to match the combo's default second-derivative selection, which Load makes
        /// before the change handler is hooked.
        /// </summary>
        private long derivativeOrder = 2;
        private long gapSize = 1;
        /// <summary>
        /// Number of variables in the selected matrix; it drives both the gap-size maximum and the
        /// validation formula, so it must be refreshed before either is used.
        /// </summary>
        private long columnCount;
        private string transformation = "NorrisGap";
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string creator = string.Empty;
        private string version = string.Empty;
        private string errorText = string.Empty;

        private ELROTIA.Interfaces.IApplication app = null;
        private DerivativeNorrisGapWrapper wrapper = null;
        private ELROTIA.Interfaces.IMatrixViewer plotControlForOriginalSpectra = null;
        private ELROTIA.Interfaces.IMatrixViewer plotControlForTransformedSpectra = null;
        private ELROTIA.Interfaces.IMatrix inputMatrix;
        private ELROTIA.Interfaces.IMatrix selectedMatrix;
        private ELROTIA.Interfaces.IMatrix outputMatrix;
        private ELROTIA.Interfaces.IMatrix transformedData; //for selection of range
        private List<int> rowRange;
        private List<int> columnRange;
        /// <summary>
        /// The control that currently carries a validation error, or null when the input is valid;
        /// PerformDerivativeNorrisGap also reads it to skip work when the data selection itself is
        /// invalid.
        /// </summary>
        private Control hHnd = null;
        /// <summary>
        /// Tracks the double-click toggle in WndProc; restoreRect holds the bounds to return to.
        /// </summary>
        private bool isMaximized = false;
        private Rectangle restoreRect = Rectangle.Empty;

        #endregion
        #region Constructor, Form load, OnShown and destructor

        //Constructor
        public frmDerivativeNorrisGap(ELROTIA.Interfaces.IApplication mainApp, long matrixColumnCount, string Creator, string Version)
        {
            // Designer controls must exist before the plot viewers are added to the group boxes in
            // InitializePlotControls.
            InitializeComponent();
            //set properties
            app = mainApp;
            creator = Creator;
            version = Version;
            //get plot control
            plotControlForOriginalSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            plotControlForTransformedSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");

            InitializePlotControls();
            //initialize wrapper
            this.wrapper = new DerivativeNorrisGapWrapper();
            //preview off
            tableLayoutPanel1.Visible = false;
            // Starts with the preview area hidden and the form at its minimum height.
            this.Height = this.MinimumSize.Height;
        }

        private void frmDerivativeNorrisGap_Load(object sender, EventArgs e)
        {
            // Without an open project there is nothing to select, so the selector and OK stay
            // disabled and the combo keeps no selection.
            if (app.GetProject() == null)
            {
                this.unscDataSelector.Enabled = false;
                this.btnOK.Enabled = false;
            }
            else
            {
                this.unscDataSelector.Initialize(this.app);
                //second derivative by default
                cmbDerivativeOrder.SelectedIndex = 1;
            }
            //preview off by default
            chkPreview.Checked = false;
            //hook event handlers
            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
            // Handlers are hooked after the defaults are set so that setting the combo index and
            // preview state here does not trigger validation before OnShown.
            this.cmbDerivativeOrder.SelectedIndexChanged += new EventHandler(cmbDerivativeOrder_SelectedIndexChanged);
            this.nupdnGapSize.ValueChanged += new EventHandler(nupdnGapSize_ValueChanged);
        }

        private void OnShown(object sender, EventArgs e)
        {
            // The first real validation happens here, once the selector has been initialized and
            // the form is visible.
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            if (this.selectedMatrix != null)
                this.columnCount = (int)this.selectedMatrix.GetSize(1);
            SetMaxMinGapSize();
            ValidateUserInput(this.unscDataSelector);
        }
        #endregion
        #region Event Handlers

        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (chkPreview.Checked)
            {
                tableLayoutPanel1.Visible = true;
                // With the designer's sizes this is 260 + 270 + 25 + 5 = 560 pixels, enough to
                // show the plot table below the parameters.
                this.Height = this.MinimumSize.Height + 270 + this.btnOK.Height + 5;
                //apply transformation
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Norris Gap Derivative on data, please wait...", 0);
                app.Refresh();
                // The transformation is run first so that transformedData is current before both
                // plots are refreshed.
                PerformDerivativeNorrisGap();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
            else
            {
                tableLayoutPanel1.Visible = false;
                this.Height = this.MinimumSize.Height;
            }

        }

        /// <summary>
        /// The transformation itself is not run here; PerformDerivativeNorrisGap is public and its
        /// result is read through OutputMatrix. This handler only captures the input matrix, audits
        /// the settings and closes the dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            inputMatrix = this.unscDataSelector.GetMatrix();
            app.SetStatusBarText("Applying Norris Gap Derivative on data, please wait...", 0);
            app.Refresh();
            app.Audit(GetUserLogString());
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void cmbDerivativeOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps combo indices 0 to 3 onto orders 1 to 4; any other index, including -1 for no
            // selection, falls to order 4.
            if (cmbDerivativeOrder.SelectedIndex == 0)
                derivativeOrder = 1;
            else if(cmbDerivativeOrder.SelectedIndex == 1)
                derivativeOrder = 2;
            else if(cmbDerivativeOrder.SelectedIndex == 2)
                derivativeOrder = 3;
            else
                derivativeOrder = 4;

            // Changing the order changes the allowed gap range, so bounds are recomputed before
            // validation.
            SetMaxMinGapSize();

            // If the data selector still holds an error and is usable, it is revalidated so the
            // data error is not cleared by a parameter change; otherwise validation starts fresh
            // from this control.
            if (this.hHnd != null && this.hHnd.Enabled && this.hHnd.Visible
                && this.hHnd != cmbDerivativeOrder && this.hHnd != nupdnGapSize)
                ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                ValidateUserInput(cmbDerivativeOrder);
            }
        }

        private void nupdnGapSize_ValueChanged(object sender, EventArgs e)
        {
            // The control's Minimum, Maximum and Increment come from SetMaxMinGapSize, so the
            // value is taken as it stands.
            gapSize = (long)nupdnGapSize.Value;

            if (this.hHnd != null && this.hHnd.Enabled && this.hHnd.Visible
                && this.hHnd != cmbDerivativeOrder && this.hHnd != nupdnGapSize)
                ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                ValidateUserInput(nupdnGapSize);
            }
        }

        /// <summary>
        /// columnCount is updated only when the change concerns a column range, because only the
        /// variable count affects the gap limits.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            //if a matrix has been selected and range is variable range
            if (selectedMatrix != null && selectedRange is MatrixColumnRange)
            {
                columnCount = (int)selectedMatrix.GetSize(1);
                SetMaxMinGapSize();
            }
                
            //if range has been selected and it is variable range
            if (selectedRange is MatrixColumnRange)
            {
                this.hHnd = null;
                ValidateUserInput(this.unscDataSelector);
            }
            //else if range has been cleared
            else if (!this.unscDataSelector.IsMixedSelection)
            {
                this.hHnd = null;
                ValidateUserInput(this.unscDataSelector);
            }

        }

        //help file is showed when user clicks F1
        private void ShowHelp()
        {
            this.app.ShowHelp(@"Transform\Derivatives\Norris Gap", "transformationdlg.htm");
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }
        #endregion
        #region Other Methods
        /// <summary>
        /// Set max and min. gap size
        /// </summary>
        private void SetMaxMinGapSize()
        {
            // The handler is detached so that resetting Value below does not re-enter validation
            // while bounds are being changed.
            nupdnGapSize.ValueChanged -= nupdnGapSize_ValueChanged;
      
            // Integer division, for example 20 columns and order 2 give (20 - 2 - 1) / 2 = 8; the
            // same formula is checked in ValidateUserInput and PerformDerivativeNorrisGap.
            long gapSizeMaxRef = (columnCount - derivativeOrder - 1) / derivativeOrder;
            // Even orders allow any gap from 0 upward; odd orders allow only odd gaps starting at
            // 1, stepping by 2.
            if (derivativeOrder == 2 || derivativeOrder == 4)
            {
                nupdnGapSize.Minimum = 0;
                nupdnGapSize.Increment = 1;
            }
            else if (derivativeOrder == 1 || derivativeOrder == 3)
            {
                nupdnGapSize.Minimum = 1;
                nupdnGapSize.Increment = 2;
                // For odd orders the maximum is forced odd, for example 20 columns with order 1
                // give 18, lowered to 17; order 3 gives 16 / 3 = 5, already odd.
                if (gapSizeMaxRef % 2 == 0)
                {
                    gapSizeMaxRef--;
                }
            }
            // The maximum is applied and the value reset to 1 only when the limit exceeds the
            // minimum; otherwise the previous Maximum and value are kept and ValidateUserInput
            // reports the problem.
            if (gapSizeMaxRef > (long)nupdnGapSize.Minimum)
            {
                nupdnGapSize.Maximum = (decimal)gapSizeMaxRef;
                nupdnGapSize.Value = 1;
                gapSize = 1;
            }
            nupdnGapSize.ValueChanged += nupdnGapSize_ValueChanged;
        }
        /// <summary>
        /// Plot the selected input data
        /// </summary>
        private void PlotInputMatrix()
        {
            // Shows the current selection, which PerformDerivativeNorrisGap sets to null when the
            // selection is invalid.
            this.plotControlForOriginalSpectra.SetMatrix(this.selectedMatrix);

        }
        /// <summary>
        /// Plot the transformed data
        /// </summary>
        private void PlotOutputMatrix()
        {
            this.plotControlForTransformedSpectra.SetMatrix(transformedData);
        }

        /// <summary>
        /// Both viewers are read-only and fill their group box, one per row of the preview table.
        /// </summary>
        private void InitializePlotControls()
        {
            this.plotControlForOriginalSpectra.SetReadonly(true);
            Control c1 =  (Control)plotControlForOriginalSpectra;
            c1.Dock = DockStyle.Fill;
            this.grpOriginalSpectra.Controls.Add(c1);

            this.plotControlForTransformedSpectra.SetReadonly(true);
            Control c2 = (Control)plotControlForTransformedSpectra;
            c2.Dock = DockStyle.Fill;
            this.grpTransformedSpectra.Controls.Add(c2);
        }
        /// <summary>
        /// Perform Norris Gap Derivative
        /// </summary>
        public bool PerformDerivativeNorrisGap()
        {
            inputMatrix = this.unscDataSelector.GetMatrix();
            //selected matrix, rows and columns
            selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            // Skipped when the data selector holds the error, meaning the selection was found to
            // be missing, non-numeric, incomplete or too narrow.
            if (selectedMatrix != null && this.hHnd != this.unscDataSelector)
            {
                //if gap size less than or equal to columncount-drivorder-1/derivorder and number of variable higher than or equal to 5
                if (gapSize <= (columnCount - derivativeOrder - 1) / derivativeOrder && selectedMatrix.GetSize(1) >= 5)
                {
                    transformedData = wrapper.DerivativeNorrisGap(selectedMatrix, derivativeOrder, gapSize);
                    outputMatrix = null;
                    if (transformedData != null)
                    {
                        // Headers are copied from the selection so plots and subsets line up with
                        // the source labels.
                        Matrix.CopyColumnHeaders(this.selectedMatrix, transformedData);
                        Matrix.CopyRowHeaders(this.selectedMatrix, transformedData);
                    }
                }
                else
                {
                    transformedData = null;
                    outputMatrix = null;
                }
            }
            else
            {
                transformedData = null;
                outputMatrix = null;
                selectedMatrix = null;
            }
            if (transformedData != null)
            {
                // With no row or column range, the transformed selection is the whole matrix, so
                // it becomes the output directly and inherits the input's metadata and ranges.
                if (this.unscDataSelector.SelectedRowRange == null && this.unscDataSelector.SelectedColumnRange == null)
                {
                    this.outputMatrix = transformedData;
                    //copy custom metadata
                    Dictionary<string, string> metadata = inputMatrix.GetAllMetadata();
                    foreach (string key in metadata.Keys)
                    {
                        // internalname is skipped so the output keeps its own identity;
                        // SetAllMetadata later records the source's internal name under "source".
                        if (key.CompareTo("internalname") != 0)
                        {
                            this.outputMatrix.SetMetadata(key, metadata[key]);
                        }
                    }
                    //copy any row ranges
                    List<MatrixRowRange> rowRanges = inputMatrix.GetRowRanges();
                    // Each range is copied into a fresh instance so the output does not share
                    // range objects with the input.
                    foreach (MatrixRowRange range in rowRanges)
                    {
                        //create a new instance
                        MatrixRowRange newRange = new MatrixRowRange();
                        //copy range values
                        newRange.Name = range.Name;
                        newRange.Color = range.Color;
                        newRange.NamewithRange = range.NamewithRange;
                        newRange.Range = range.Range;
                        this.outputMatrix.AddRange(newRange);
                    }
                    //copy any column range
                    List<MatrixColumnRange> colRanges = inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange range in colRanges)
                    {
                        //create a new instance
                        MatrixColumnRange newRange = new MatrixColumnRange();
                        //copy range values
                        newRange.Name = range.Name;
                        newRange.Color = range.Color;
                        newRange.NamewithRange = range.NamewithRange;
                        newRange.Range = range.Range;
                        this.outputMatrix.AddRange(newRange);
                    }
                }
                else
                {

                    // When only one axis is restricted, the other axis gets a full index list, for
                    // example 0 to 9 for 10 rows, so CopySubsetMatrix always receives both lists.
                    if (this.unscDataSelector.SelectedRowRange == null)
                    {
                        this.rowRange = new List<int>();
                        for (int i = 0; i < this.inputMatrix.GetSize(0); i++)
                            this.rowRange.Add(i);
                        
                        this.columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else if (this.unscDataSelector.SelectedColumnRange == null)
                    {
                        this.columnRange = new List<int>();
                        for (int j = 0; j < this.inputMatrix.GetSize(1); j++)
                            this.columnRange.Add(j);
                        this.rowRange = unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        this.rowRange = unscDataSelector.SelectedRowRange.GetList();
                        this.columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    // The transformed block is placed back into a copy of the full input at the
                    // selected rows and columns.
                    outputMatrix = this.inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);

                }
            }
            if (outputMatrix != null)
            {
                outputMatrix.SetName(inputMatrix.GetName() + "_NorrisGap");
                SetAllMetadata();
            }
            // Always returns true; success is signalled by OutputMatrix being non-null.
            return true;
        }

        private void SetAllMetadata()
        {

            // Written after any metadata copied from the input, so numpretreat below continues the
            // input's pretreatment count.
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            //save all metadata
            int rows = (int)inputMatrix.GetSize(0);
            int cols = (int)inputMatrix.GetSize(1);
            string rowRange = string.Empty;
            string colRange = string.Empty;
            if (unscDataSelector.SelectedRowRange == null)
            {
                // Ranges are recorded as 1-based text, for example "1-50" for 50 rows when no row
                // range is selected.
                rowRange = "1-" + rows.ToString();
            }
            else
            {
                rowRange = unscDataSelector.SelectedRowRange.Range;
            }
            if (unscDataSelector.SelectedColumnRange == null)
            {
                colRange = "1-" + cols.ToString();
            }
            else
            {
                colRange = unscDataSelector.SelectedColumnRange.Range;
            }
            Dictionary<string, string> metadata = outputMatrix.GetAllMetadata();
            int count = 1;
            // If numpretreat is absent the count stays 1; if the input recorded 2 it becomes 3,
            // and the new entry is stored under "pretreatment3".
            if (metadata != null && metadata.ContainsKey("numpretreat") && int.TryParse((metadata["numpretreat"]), out count)) count++;
            outputMatrix.SetMetadata("numpretreat", count.ToString());
            string key = "pretreatment" + count.ToString();
            // Semicolon-separated KEY=value pairs recording the transformation, its creator and
            // version, the ranges, the input size and both parameters, followed by a readable URS
            // summary.
            string val = "TRANS=" + this.transformation
                + ";CREATOR=" + this.creator
                + ";VERSION=" + this.version
                + ";ROWRANGE=" + rowRange
                + ";COLRANGE=" + colRange
                + ";ROWS=" + rows
                + ";COLS=" + cols
                + ";DERIVORDER=" + derivativeOrder
                + ";GAPSIZE=" + gapSize
                + ";";
            string derivString = @"Derivative Order : " + derivativeOrder + ", Gap Size : " + gapSize;
            val = val + @"URS=" + derivString;
            outputMatrix.SetMetadata(key, val);
            // A readable summary stored under "origin", including the creation time of the output.
            string s = "Name : " + outputMatrix.GetName() + Environment.NewLine +
                        "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                        "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                        "Applied Transformation : " + transformation + Environment.NewLine +
                        "Derivative Order : " + derivativeOrder + Environment.NewLine +
                        "Gap Size : " + gapSize + Environment.NewLine;
            //Add Origin
            outputMatrix.SetMetadata("origin", s);

        }

        /// <summary>
        /// Gets the user log string
        /// </summary>
        /// <returns>The user log string</returns>
        private string GetUserLogString()
        {
            // Called from the OK handler after inputMatrix is read, so an empty string only
            // results when the selector returns no matrix.
            if (inputMatrix == null)
                return string.Empty;
            string logString = string.Empty;
            logString = logString + "Applied " + transformation + " transformation on \""
                + inputMatrix.GetName() + "\"";
            logString = logString + ";Row range : " +
                (this.unscDataSelector.SelectedRowRange == null ? "1-" + inputMatrix.GetSize(0).ToString()
                : this.unscDataSelector.SelectedRowRange.Range);
            logString = logString + ";Column range : " +
                (this.unscDataSelector.SelectedColumnRange == null ? "1-" + inputMatrix.GetSize(1).ToString()
                : this.unscDataSelector.SelectedColumnRange.Range);
            logString = logString + ";Derivative Order : " + this.derivativeOrder;
            logString = logString + ";Gap Size : " + this.gapSize;

            return logString;
        }

        /// <summary>
        /// Validate user input
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // Revalidating the flagged control starts from a clean state.
            if (control == this.hHnd)
                this.hHnd = null;
            if (hHnd == null && control == unscDataSelector)
            {
                // Processes pending window messages before the data checks read selectedMatrix.
                Application.DoEvents();
                if (selectedMatrix == null)
                {
                    this.hHnd = control;
                    this.errorText = "There are not enough samples/variables to perform Norris Gap derivation";
                }
                else if (!Matrix.IsDouble(this.selectedMatrix) || Matrix.IsMissing(selectedMatrix))
                {
                    this.hHnd = control;
                    this.errorText =
                        "The selection has non-numeric data or missing values.\nNorris Gap derivation cannot be performed on this data.";

                }
                else if (this.columnCount < 5)
                {
                    this.hHnd = control;
                    this.errorText = "You must select at least 5 variables\n" + 
                            "to perform Norris Gap derivation."; 
                }
                else
                    this.hHnd = null;
            }
            //check validity of user input
            if (this.hHnd == null)
            {
                // Same limit as SetMaxMinGapSize, for example 10 columns and order 4 give (10 - 4
                // - 1) / 4 = 1, so gap 1 passes and gap 2 is rejected.
                if (gapSize > (columnCount - derivativeOrder - 1) / derivativeOrder)
                {
                    this.hHnd = control;
                    this.errorText = "The Gap size should be less than or equal to\n" +
                    "(Number of Variables - Derivative Order - 1)/Derivative Order";
                }
                else
                    this.hHnd = null;
            }

            if (this.hHnd != null)
            {
                this.btnOK.Enabled = false;
                // The error tip is anchored to the control that failed, which is the one recorded
                // in hHnd.
                this.unscToolTipControl.Show(this.hHnd, 
                    1, this.errorText, "Error", 
                    ToolTipIcon.Error);
            }
            else
            {
                this.btnOK.Enabled = true;
                this.hHnd = null;
            }
            //if preview applied, plot the data
            if (chkPreview.Checked)
            {
                //apply transformation
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Norris Gap Derivative on data, please wait...", 0);
                app.Refresh();
                PerformDerivativeNorrisGap();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }
        #endregion

        //called for every window message received by this window
        protected override void WndProc(ref Message m)
        {
            // A click on the caption help button shows help and returns without default handling.
            if (m.Msg == WM_NCLBUTTONDOWN && m.WParam.ToInt32() == HTHELP)
            {
                ShowHelp();
                return;
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                if (isMaximized == false)
                {
                    this.restoreRect = this.Bounds;
                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
                    // While enlarged the border is fixed and the size grip hidden, so the form
                    // cannot be resized until it is restored.
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else
                {
                    this.Bounds = this.restoreRect;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.SizeGripStyle = SizeGripStyle.Auto;
                }
                this.isMaximized = !this.isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                IntPtr hmenu = m.LParam;
                // The high word of lParam is tested; when it is nonzero, the Move item is grayed
                // while the form is enlarged and enabled otherwise, and the message is not passed
                // on.
                int uiItemWithMouseFocus=hmenu.ToInt32();
                uiItemWithMouseFocus=uiItemWithMouseFocus >> 16;
                if(uiItemWithMouseFocus != 0)//if not the system menu
                {
                    int uiEnableMenuItem = MF_ENABLED;
                    if(isMaximized == true)
                    { 
                        uiEnableMenuItem = MF_DISABLED | MF_GRAYED;
                    }
                    EnableMenuItem(m.WParam, SC_MOVE, uiEnableMenuItem);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
