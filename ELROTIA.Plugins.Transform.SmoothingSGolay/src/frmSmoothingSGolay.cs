/*
 * Hosts a dialog where the user picks a matrix selection and Savitzky-Golay parameters (polynomial
 * order, left and right window points), sees them validated, can preview original and smoothed
 * curves, and gets an output matrix carrying provenance metadata. Every parameter or selection
 * change flows through ValidateUserInput, which records the offending control in hHnd, shows an
 * error balloon, toggles OK and reruns PerformSmoothingSGolay while preview is on.
 * PerformSmoothingSGolay smooths the selected submatrix, then either adopts the result as the
 * output or copies it into a subset of the input, and SetAllMetadata appends a numbered
 * pretreatment record. OK only audits and closes, so OutputMatrix exposes whatever the latest
 * PerformSmoothingSGolay call left, possibly null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    public class frmSmoothingSGolay : Form
    {
        #region Public Members

        /// <summary>
        /// Null until PerformSmoothingSGolay succeeds, and reset to null whenever a later run fails
        /// its parameter or data checks.
        /// </summary>
        public IMatrix OutputMatrix
        {
            get
            {
                return outputMatrix;
            }
        }

        public bool WasPreviewChecked
        {
            get
            {
                return chkPreview.Checked;
            }
        }        
        #endregion

        #region Private Members
        /// <summary>
        /// Prefix for lblSmoothingPoints; with the default left and right values of 1 the label
        /// reads "...is 3", matching the designer text.
        /// </summary>
        private const string text = "Number of smoothing points is ";
        private const int HTCAPTION = 0x2;  // user clicks on title bar
        private const int MF_BYCOMMAND = 0x0;  // menu option specified by command
        private const int MF_ENABLED = 0x0;     // menu option enabled
        private const int MF_GRAYED = 0x1;      // menu option grayed
        private const int MF_DISABLED = 0x2;    // menu option disabled, not used
        /// <summary>
        /// Command id of the system menu's Move item, grayed in WndProc while the form fills the
        /// screen.
        /// </summary>
        private const int SC_MOVE = 0xF010;     // move window, used for send message
        private const int WM_NCLBUTTONDOWN = 0xA1;      // message: user clicks nonclient area
        private const int WM_SYSCOMMAND = 0x112;        // message: user clicks system command in client area
        private const int WM_INITMENUPOPUP = 0x117;     // system menu is about to become active
        private const int WM_NCLBUTTONDBLCLK = 0xA3;    // message: user double clicks nonclient area
        private const int HTHELP = 21;                  // user clicks on help button

        /// <summary>
        /// Always left + right + 1; starts at 3 to match the designer defaults of one point on each
        /// side.
        /// </summary>
        private int smoothingPoints = 3;
        /// <summary>
        /// Passed to the wrapper as the derivative order and written to the audit log and origin
        /// metadata.
        /// </summary>
        private int derivativeOrder;
        private int polynomialOrder;

        private string transformation = "SmoothingSGolay";
        private string creator = string.Empty;
        private string version = string.Empty;

        /// <summary>
        /// Shows the validation error balloons; toolTipProvider only carries the static hint on
        /// chkPreview.
        /// </summary>
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = string.Empty;

        /// <summary>
        /// Control the current validation error is attached to, or null when input is valid. When
        /// it is unscDataSelector, the data itself is unusable and parameter changes cannot clear
        /// it.
        /// </summary>
        private Control hHnd;

        /// <summary>
        /// Column count of the current selection, the upper bound for smoothingPoints.
        /// </summary>
        private long variableCount;

        private IApplication app = null;
        private SmoothingSGolayWrapper wrapper;

        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;

        private IMatrix inputMatrix;
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;
        /// <summary>
        /// Raw wrapper result for the selected submatrix only; outputMatrix is that result or a
        /// copy merged into the input's shape.
        /// </summary>
        private IMatrix transformedData;

        /// <summary>
        /// Zero-based row and column indices passed to CopySubsetMatrix.
        /// </summary>
        private List<int> rowRange;
        private List<int> columnRange;

        // stores rectangular bounds of form when double clicked on title bar
        private System.Drawing.Rectangle restoreRect = System.Drawing.Rectangle.Empty;
        /// <summary>
        /// Tracks the title-bar double-click toggle in WndProc; restoreRect holds the bounds to
        /// return to.
        /// </summary>
        private bool isMaximized = false;

        #endregion

        #region Events

        public frmSmoothingSGolay(IApplication mainApp, long matrixColumnCount, string Creator, string Version)
        {
            InitializeComponent();

            app = mainApp;

            creator = Creator;
            version = Version;

            plotControlForOriginalSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            plotControlForTransformedSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");

            InitializePlotControls();

            // Lifts the spin boxes' upper bound; the real limit is the variable-count check in
            // ValidateUserInput.
            nupdnRightPoints.Maximum = new decimal(Int32.MaxValue);
            nupdnLeftPoints.Maximum = new decimal(Int32.MaxValue);

            wrapper = new SmoothingSGolayWrapper();
            // Starts with the preview plots hidden and the form collapsed;
            // chkPreview_CheckedChanged expands it again.
            tableLayoutPanel1.Visible = false;
            this.Height = this.MinimumSize.Height;
        }

        /// <summary>
        /// displays the plot and adds controls
        /// </summary>  
        private void frmSmoothingSGolay_Load(object sender, EventArgs e)
        {
            // Without an open project the selector is not initialized, so OK stays disabled.
            if (app.GetProject() != null)
            {
                unscDataSelector.Initialize(app);
            }
            else
            {
                unscDataSelector.Enabled = false;
                btnOK.Enabled = false;
            }

            chkPreview.Checked = false;

            // Attached here, after InitializeComponent has set the initial values, so those
            // designer assignments do not trigger validation.
            nupdnPolynomialOrder.ValueChanged += new EventHandler(nupdnPolynomialOrder_ValueChanged);
            nupdnLeftPoints.ValueChanged += new EventHandler(nupdnLeftPoints_ValueChanged);
            nupdnRightPoints.ValueChanged += new EventHandler(nupdnRightPoints_ValueChanged);

            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
        }

        /// <summary>
        /// preview the plot when the form is opened.
        /// </summary>  
        private void OnShown(object sender, EventArgs e)
        {
            // Fills variableCount before the first validation; passing the selector as the control
            // runs the data checks.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            variableCount = selectedMatrix != null ? (int)selectedMatrix.GetSize(1) : 0;

            ValidateUserInput(unscDataSelector);
        }

        /// <summary>
        /// Apply the Smoothing S Golay to data
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Re-reads the full input matrix so GetUserLogString can name it and report its size.
            inputMatrix = unscDataSelector.GetMatrix();

            app.SetStatusBarText("Applying S Golay Smoothing on data, please wait...");
            app.Refresh();

            app.Audit(GetUserLogString());

            // Smoothing is not run here; the result is whatever the last PerformSmoothingSGolay
            // call stored in outputMatrix.
            this.DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// close the form, nothing will be applied on dataset 
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (chkPreview.Checked)
            {
                tableLayoutPanel1.Visible = true;
                // 270 for plots and 5 for Y-axis separator 
                this.Height = this.MinimumSize.Height + 270 + btnOK.Height + 5;
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying S Golay Smoothing on data, please wait...");
                app.Refresh();
                // Smoothing must run before plotting, because PlotOutputMatrix shows the
                // transformedData it produces.
                PerformSmoothingSGolay();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("");
                app.Refresh();
            }
            else
            {
                tableLayoutPanel1.Visible = false;
                this.Height = this.MinimumSize.Height;
            }
        } 
        #endregion

        #region update controls

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>If polynomial order value is changed, its value is updated and so is preview. Input is validated as well.</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nupdnPolynomialOrder_ValueChanged(object sender, EventArgs e)
        {
            polynomialOrder = (int)nupdnPolynomialOrder.Value;
            // A data-selector error outranks parameter errors, so it keeps being revalidated
            // against that control; otherwise the old error is dropped and the changed box is
            // checked afresh.
            if (hHnd != null && hHnd != nupdnPolynomialOrder && hHnd != nupdnLeftPoints && hHnd != nupdnRightPoints)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(nupdnPolynomialOrder);
            }

        }

        /// <summary>If left value is changed, its value is updated and so is preview. Input is validated as well.</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nupdnLeftPoints_ValueChanged(object sender, EventArgs e)
        {
            // fix bug 4159; double.MaxVelus.      
            if (nupdnLeftPoints.Value >= Int32.MaxValue)
                nupdnLeftPoints.Value = nupdnLeftPoints.Value - ++nupdnRightPoints.Value;
            // Mirrors the value into the other box; setting that Value can in turn raise the other
            // box's handler.
            if (chkSymmetric.Checked)
            {
                nupdnRightPoints.Value = nupdnLeftPoints.Value;
            }
            // For example, left 2 and right 3 give 6 smoothing points.
            smoothingPoints = (int)(nupdnLeftPoints.Value + nupdnRightPoints.Value + 1);
            lblSmoothingPoints.Text = text + smoothingPoints;
            if (hHnd != null && hHnd != nupdnPolynomialOrder && hHnd != nupdnLeftPoints && hHnd != nupdnRightPoints)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(nupdnLeftPoints);
            }
        }

        /// <summary>If right value is changed, its value is updated and so is preview. Input is validated as well.</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nupdnRightPoints_ValueChanged(object sender, EventArgs e)
        {
            // fix bug 4159; double.MaxVelus.      
            if (nupdnRightPoints.Value >= Int32.MaxValue)
                nupdnRightPoints.Value = nupdnRightPoints.Value - ++nupdnLeftPoints.Value;
            if (chkSymmetric.Checked)
            {
                nupdnLeftPoints.Value = nupdnRightPoints.Value;
            }
            smoothingPoints = (int)(nupdnLeftPoints.Value + nupdnRightPoints.Value + 1);
            lblSmoothingPoints.Text = text + smoothingPoints;
            if (hHnd != null && hHnd != nupdnPolynomialOrder && hHnd != nupdnLeftPoints && hHnd != nupdnRightPoints)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(nupdnRightPoints);
            }
        }

        /// <summary>
        /// If data selector's range changes, input is validated and preview is shown
        /// </summary>
        /// <param name="args"></param>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // The column count is refreshed only for column-range changes, because a row
            // restriction does not change the number of variables.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null)
            {
                if (selectedRange is MatrixColumnRange)
                {
                    variableCount = (int)selectedMatrix.GetSize(1);
                }
            }
            if (selectedRange is MatrixColumnRange)
            {
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }
            else
            {
                // When a row change leaves a mixed selection, validation and preview are skipped
                // and any recorded error stays in place.
                if (!unscDataSelector.IsMixedSelection)
                {
                    hHnd = null;
                    ValidateUserInput(unscDataSelector);
                }
            }
        }

        #endregion

        #region Private Functions

        private void ShowHelp()
        {
            // Opens the help topic both for F1 (with KeyPreview on) and for the title-bar help
            // button handled in WndProc.
            app.ShowHelp("Transform\\Smoothing\\Savitzky Golay", "transformationdlg.htm");
        }

        void frmSmoothingSGolay_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// Plots the selected (or complete) input matrix
        /// </summary>
        private void PlotInputMatrix()
        {
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }

        /// <summary>
        /// Plots the calculated transformed matrix
        /// </summary>
        private void PlotOutputMatrix()
        {
            plotControlForTransformedSpectra.SetMatrix(transformedData);
        }

        private void InitializePlotControls()
        {
            // Both viewers are read-only and docked to fill their group boxes in the preview
            // table.
            plotControlForOriginalSpectra.SetReadonly(true);
            // need to cast it explicitly to Control to avoid compilation error.
            Control tempCtrlOrigianlMatrix = (Control)plotControlForOriginalSpectra;
            tempCtrlOrigianlMatrix.Dock = DockStyle.Fill;

            grpOriginalSpectra.Controls.Add(tempCtrlOrigianlMatrix);

            plotControlForTransformedSpectra.SetReadonly(true);
            // need to cast it explicitly to Control to avoid compilation error.
            Control tempCtrlOutputMatrix = (Control)plotControlForTransformedSpectra;
            tempCtrlOutputMatrix.Dock = DockStyle.Fill;

            grpTransformedSpectra.Controls.Add(tempCtrlOutputMatrix);
        }        

        public bool PerformSmoothingSGolay()
        {
            // Both matrices are re-read so a direct call works with the selector's current state.
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);

            // A selector-owned error means the data is unusable, so every result field is cleared.
            if (selectedMatrix != null && hHnd != unscDataSelector)
            {
                // Repeats the parameter rules of ValidateUserInput, so this public method never
                // passes out-of-range settings to the wrapper.
                if (polynomialOrder  <= (int)(nupdnLeftPoints.Value + nupdnRightPoints.Value) &&
                    smoothingPoints <= variableCount && selectedMatrix.GetSize(1) >= 3)
                {
                    transformedData = wrapper.SmoothingSGolay(selectedMatrix, derivativeOrder, (int)nupdnLeftPoints.Value, (int)nupdnRightPoints.Value, polynomialOrder);
                    // The wrapper result is given the selection's row and column headers.
                    Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                    Matrix.CopyRowHeaders(selectedMatrix, transformedData);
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
                // With no row or column restriction, the result already has the input's full shape
                // and is adopted directly.
                if ((unscDataSelector.SelectedRowRange == null) && (unscDataSelector.SelectedColumnRange == null))
                {
                    outputMatrix = transformedData;
                    // Copy all the matadata from the input matrix
                    Dictionary<string, string> metaMap = inputMatrix.GetAllMetadata();
                    foreach (string key in metaMap.Keys)
                    {
                        // internalname identifies the source matrix; SetAllMetadata records it
                        // under "source" instead.
                        if (key.CompareTo("internalname") != 0)
                            outputMatrix.SetMetadata(key, metaMap[key]);
                    }
                    // Copy all the row ranges
                    List<MatrixRowRange> rowRangeList = inputMatrix.GetRowRanges();
                    foreach (MatrixRowRange rRange in rowRangeList)
                    {
                        // New range objects are built rather than sharing the input's instances
                        // with the output.
                        MatrixRowRange range = new MatrixRowRange();
                        range.Name = rRange.Name;
                        range.Color = rRange.Color;
                        range.NamewithRange = rRange.NamewithRange;
                        range.Range = rRange.Range;
                        outputMatrix.AddRange(range);
                    }
                    // Copy all the column ranges
                    List<MatrixColumnRange> colRangeList = inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange cRange in colRangeList)
                    {
                        MatrixColumnRange range = new MatrixColumnRange();
                        range.Name = cRange.Name;
                        range.Color = cRange.Color;
                        range.NamewithRange = cRange.NamewithRange;
                        range.Range = cRange.Range;
                        outputMatrix.AddRange(range);
                    }
                }
                else
                {
                    int i = 0;
                    int j = 0;
                    // The unrestricted dimension gets every index; for 10 input rows this gives 0
                    // through 9.
                    if (unscDataSelector.SelectedRowRange == null)
                    {
                        rowRange = new List<int>();
                        for (i = 0; i < inputMatrix.GetSize(0); i++)
                        {
                            rowRange.Add(i);
                        }
                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else if (unscDataSelector.SelectedColumnRange == null)
                    {
                        columnRange = new List<int>();
                        for (j = 0; j < inputMatrix.GetSize(1); j++)
                        {
                            columnRange.Add(j);
                        }
                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    // Copy the subset matrix => copy headers and ranges
                    outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
                }
            }

            if (outputMatrix != null)
            {
                // For an input named "Spectra" the output becomes "Spectra_SmoothingSGolay".
                outputMatrix.SetName(inputMatrix.GetName() + "_SmoothingSGolay");
                SetAllMetadata();
            }
            // Returns true even when validation failed; callers must test OutputMatrix for null.
            return true;
        }

        private void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            int inputRowCount = (int)inputMatrix.GetSize(0);
            int inputColumnCount = (int)inputMatrix.GetSize(1);            

            string rowRange = string.Empty;
            string colRange = string.Empty;
            // Without a restriction the range is written one-based over everything, such as
            // "1-120" for 120 rows.
            if (unscDataSelector.SelectedRowRange == null)
                rowRange = "1-" + inputRowCount.ToString();
            else
                rowRange = unscDataSelector.SelectedRowRange.Range;
            if (unscDataSelector.SelectedColumnRange == null)
                colRange = "1-" + inputColumnCount.ToString();
            else
                colRange = unscDataSelector.SelectedColumnRange.Range;

            Dictionary<string, string> metaMap = outputMatrix.GetAllMetadata();
            int recordCount = 1;
            // If "numpretreat" is "2", this record becomes number 3. A missing key leaves 1, but
            // an unparsable value leaves 0, because TryParse writes 0 on failure.
            if ((metaMap != null) && (metaMap.ContainsKey("numpretreat")) && (int.TryParse(metaMap["numpretreat"], out recordCount)))
            {
                recordCount += 1;
            }
            // Setting it here is necessary, because the first pretreatment + restrictions
            // are set at the time the command it executed, but there is no guarantee
            // this will be the first pretreatment done on this matrix.
            outputMatrix.SetMetadata("numpretreat", recordCount.ToString());

            // Set the Transform parameters in the metadata
            string key = "pretreatment" + recordCount.ToString();
            // Records the parameters as semicolon-separated KEY=value pairs under "pretreatmentN",
            // so earlier records stay intact.
            string value = "TRANS=" + transformation + ";CREATOR=" + creator + ";VERSION=" + version + ";ROWRANGE="
                        + rowRange + ";COLRANGE=" + colRange + ";ROWS=" + inputRowCount + ";COLS=" + inputColumnCount + ";POLORDER="
                        + polynomialOrder + ";LEFT=" + nupdnLeftPoints.Value + ";RIGHT=" + nupdnRightPoints.Value + ";";

            // the following portions are for URS
            string ursTransforms = "Polynomial Order : " + polynomialOrder.ToString() + ", Left Points : " + nupdnLeftPoints.Value + ", Right Points : " + nupdnRightPoints.Value;
            value += "URS=" + ursTransforms;

            outputMatrix.SetMetadata(key, value);

            // Set the Matrix origin in Metadata
            string origin = "Name : " + outputMatrix.GetName() + Environment.NewLine +
                "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                // the following portions are for URS
                "Applied Transformation : " + transformation + Environment.NewLine +
                "Derivative Order : " + derivativeOrder + Environment.NewLine +
                "Polynomial Order : " + polynomialOrder + Environment.NewLine +
                "Smoothing Points : " + smoothingPoints + Environment.NewLine +
                "Left Points : " + nupdnLeftPoints.Value + Environment.NewLine +
                "Right Points : " + nupdnRightPoints.Value + Environment.NewLine;
            // "origin" is overwritten on each run, unlike the pretreatment keys, which accumulate.
            outputMatrix.SetMetadata("origin", origin);
        }

        /// <summary>
        /// Returns the log message to be audited about the user action
        /// on clicking OK.
        /// </summary>
        /// <returns>Log message as string</returns>
        private string GetUserLogString()
        {
            // No audit text when OK is pressed without a matrix.
            if (inputMatrix == null)
                return string.Empty;

            string logMesg = string.Empty;
            logMesg += "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"";
            // A missing restriction is logged as "1-N" over the full input size, the same as in
            // the metadata.
            logMesg += ";Row range : " + ((unscDataSelector.SelectedRowRange == null) ? ("1-" + inputMatrix.GetSize(0)) : unscDataSelector.SelectedRowRange.Range);
            logMesg += ";Column range : " + ((unscDataSelector.SelectedColumnRange == null) ? ("1-" + inputMatrix.GetSize(1)) : unscDataSelector.SelectedColumnRange.Range);
            logMesg += ";Derivative Order : " + derivativeOrder;
            logMesg += ";Polynomial Order : " + polynomialOrder;
            logMesg += ";Smoothing Points : " + smoothingPoints;
            logMesg += ";Left Points : " + nupdnLeftPoints.Value;
            logMesg += ";Right Points : " + nupdnRightPoints.Value;
            return logMesg;
        }

        /// <summary>
        /// validates whenever value of any control is changed
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // Data checks run only when the selector triggered validation and no error is already
            // recorded.
            if (hHnd == null && control == unscDataSelector)
            {
                // Processes pending window messages so the selector's state is current before it
                // is inspected.
                Application.DoEvents();
                if (selectedMatrix == null)
                {
                    hHnd = control;
                    errorText = "There are not enough samples/variables to perform Savitzky Golay Smoothing";
                }
                else if (!Matrix.IsDouble(selectedMatrix) || Matrix.IsMissing(selectedMatrix))
                {
                    hHnd = control;
                    errorText = "The selection has non-numeric data or missing values.\nSavitzky Golay Smoothing cannot be applied on this data.";
                }
                else if (selectedMatrix.GetSize(1) < 3)
                {
                    hHnd = control;
                    errorText = "Data should have at least 3 variables\nto perform Savitzky Golay Smoothing";
                }
                else
                {
                    hHnd = null;
                }
            }
            if (hHnd == null)
            {
                // For example, 5 variables with left 2 and right 3 give 6 points, which fails, and
                // the error is placed on whichever box was changed.
                if (smoothingPoints > variableCount)
                {
                    // increment the value has been validated before so it is not greater than variableCount.      
                    if (control == nupdnRightPoints)
                    {
                        hHnd = control;
                    }
                    else
                    {
                        hHnd = nupdnLeftPoints;
                    }
                    errorText = "Number of smoothing points must be \nless than or equal to number of variables";
                }
                else if (polynomialOrder > (int)(nupdnLeftPoints.Value + nupdnRightPoints.Value))
                {
                    // For example, order 5 with two points on each side fails, since 5 exceeds 4.
                    hHnd = nupdnPolynomialOrder;
                    errorText = "Polynomial order must be less than or equal to \nthe sum of left and right side points";     
                }
            }

            // Any recorded error disables OK and shows its balloon on the control that caused it.
            if (hHnd != null)
            {
                btnOK.Enabled = false;
                unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
                hHnd = null;
            }

            // The preview is recomputed on every validation, even a failing one, and
            // PerformSmoothingSGolay then clears the result.
            if (chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying S Golay Smoothing on data, please wait...");
                app.Refresh();
                PerformSmoothingSGolay();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("");
                app.Refresh();
            }
        }


        #endregion

        protected override void WndProc(ref Message m)
        {
            // A click on the title-bar help button opens help instead of entering the usual help
            // mode.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
            }
            // Here maximize-restore on double click is implemented
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // The first double-click saves the bounds and fills the primary screen's working
                // area with a fixed border; the next one restores the saved size and a sizable
                // border.
                if (!isMaximized)
                {
                    restoreRect = this.Bounds;
                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else
                {
                    this.Bounds = restoreRect;
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                    this.SizeGripStyle = SizeGripStyle.Auto;
                }
                this.isMaximized = !this.isMaximized;
            }
            // Disable the move menu item while maximized
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                int enable;
                IntPtr lParam = m.LParam;
                // Per WM_INITMENUPOPUP, a nonzero high word of lParam marks the window's system
                // menu, whose handle arrives in WParam.
                if ((lParam.ToInt32() >> 16) != 0)
                {
                    enable = MF_ENABLED;
                    if (this.isMaximized)
                    {
                        enable = MF_GRAYED | MF_DISABLED;
                    }
                    EnableMenuItem(m.WParam, SC_MOVE, enable);
                }
            }
            else
            {
                // The three handled messages never reach the base class, so their default handling
                // does not happen.
                base.WndProc(ref m);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns toolTipProvider before the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            nupdnPolynomialOrder = new ELROTIA.Interfaces.NumericControl();
            this.lblPolynomialOrder = new System.Windows.Forms.Label();
            this.grpSmoothingPoints = new System.Windows.Forms.GroupBox();
            chkSymmetric = new System.Windows.Forms.CheckBox();
            lblSmoothingPoints = new System.Windows.Forms.Label();
            nupdnRightPoints = new ELROTIA.Interfaces.NumericControl();
            nupdnLeftPoints = new ELROTIA.Interfaces.NumericControl();
            this.lblLeftPoints = new System.Windows.Forms.Label();
            this.lblRightPoints = new System.Windows.Forms.Label();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(nupdnPolynomialOrder)).BeginInit();
            this.grpSmoothingPoints.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(nupdnRightPoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(nupdnLeftPoints)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpParameters
            // 
            this.grpParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpParameters.Controls.Add(nupdnPolynomialOrder);
            this.grpParameters.Controls.Add(this.lblPolynomialOrder);
            this.grpParameters.Controls.Add(this.grpSmoothingPoints);
            this.grpParameters.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpParameters.Location = new System.Drawing.Point(13, 93);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(410, 129);
            this.grpParameters.TabIndex = 1;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Parameters";
            // 
            // nupdnPolynomialOrder
            // 
            nupdnPolynomialOrder.Location = new System.Drawing.Point(108, 19);
            nupdnPolynomialOrder.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            nupdnPolynomialOrder.Name = "nupdnPolynomialOrder";
            nupdnPolynomialOrder.Size = new System.Drawing.Size(68, 20);
            nupdnPolynomialOrder.TabIndex = 1;
            // 
            // lblPolynomialOrder
            // 
            this.lblPolynomialOrder.AutoSize = true;
            this.lblPolynomialOrder.Location = new System.Drawing.Point(17, 22);
            this.lblPolynomialOrder.Name = "lblPolynomialOrder";
            this.lblPolynomialOrder.Size = new System.Drawing.Size(87, 13);
            this.lblPolynomialOrder.TabIndex = 0;
            this.lblPolynomialOrder.Text = "Pol&ynomial order:";
            // 
            // grpSmoothingPoints
            // 
            this.grpSmoothingPoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpSmoothingPoints.Controls.Add(chkSymmetric);
            this.grpSmoothingPoints.Controls.Add(lblSmoothingPoints);
            this.grpSmoothingPoints.Controls.Add(nupdnRightPoints);
            this.grpSmoothingPoints.Controls.Add(nupdnLeftPoints);
            this.grpSmoothingPoints.Controls.Add(this.lblLeftPoints);
            this.grpSmoothingPoints.Controls.Add(this.lblRightPoints);
            this.grpSmoothingPoints.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpSmoothingPoints.Location = new System.Drawing.Point(10, 46);
            this.grpSmoothingPoints.Name = "grpSmoothingPoints";
            this.grpSmoothingPoints.Size = new System.Drawing.Size(385, 74);
            this.grpSmoothingPoints.TabIndex = 2;
            this.grpSmoothingPoints.TabStop = false;
            this.grpSmoothingPoints.Text = "Smoothing points";
            // 
            // chkSymmetric
            // 
            chkSymmetric.AutoSize = true;
            chkSymmetric.Checked = true;
            chkSymmetric.CheckState = System.Windows.Forms.CheckState.Checked;
            chkSymmetric.Location = new System.Drawing.Point(216, 49);
            chkSymmetric.Name = "chkSymmetric";
            chkSymmetric.Size = new System.Drawing.Size(106, 17);
            chkSymmetric.TabIndex = 6;
            chkSymmetric.Text = "Symmetric kernel";
            chkSymmetric.UseVisualStyleBackColor = true;
            // 
            // lblSmoothingPoints
            // 
            lblSmoothingPoints.AutoSize = true;
            lblSmoothingPoints.Location = new System.Drawing.Point(213, 23);
            lblSmoothingPoints.Name = "lblSmoothingPoints";
            lblSmoothingPoints.Size = new System.Drawing.Size(157, 13);
            lblSmoothingPoints.TabIndex = 4;
            lblSmoothingPoints.Text = "Number of smoothing points is 3";
            // 
            // nupdnRightPoints
            // 
            nupdnRightPoints.Location = new System.Drawing.Point(140, 46);
            nupdnRightPoints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            nupdnRightPoints.Name = "nupdnRightPoints";
            nupdnRightPoints.Size = new System.Drawing.Size(62, 20);
            nupdnRightPoints.TabIndex = 3;
            nupdnRightPoints.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nupdnLeftPoints
            // 
            nupdnLeftPoints.Location = new System.Drawing.Point(140, 22);
            nupdnLeftPoints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            nupdnLeftPoints.Name = "nupdnLeftPoints";
            nupdnLeftPoints.Size = new System.Drawing.Size(62, 20);
            nupdnLeftPoints.TabIndex = 1;
            nupdnLeftPoints.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblLeftPoints
            // 
            this.lblLeftPoints.AutoSize = true;
            this.lblLeftPoints.Location = new System.Drawing.Point(5, 23);
            this.lblLeftPoints.Name = "lblLeftPoints";
            this.lblLeftPoints.Size = new System.Drawing.Size(129, 13);
            this.lblLeftPoints.TabIndex = 0;
            this.lblLeftPoints.Text = "Number of &left side points:";
            // 
            // lblRightPoints
            // 
            this.lblRightPoints.AutoSize = true;
            this.lblRightPoints.Location = new System.Drawing.Point(5, 50);
            this.lblRightPoints.Name = "lblRightPoints";
            this.lblRightPoints.Size = new System.Drawing.Size(135, 13);
            this.lblRightPoints.TabIndex = 2;
            this.lblRightPoints.Text = "Number of &right side points:";
            // 
            // chkPreview
            // 
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(13, 230);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(92, 17);
            this.chkPreview.TabIndex = 2;
            this.chkPreview.Text = "&Preview result";
            this.toolTipProvider.SetToolTip(this.chkPreview, "Preview original and transformed spectra");
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckedChanged += new System.EventHandler(this.chkPreview_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpOriginalSpectra, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpTransformedSpectra, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(13, 255);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // grpOriginalSpectra
            // 
            this.grpOriginalSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpOriginalSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpOriginalSpectra.Location = new System.Drawing.Point(3, 3);
            this.grpOriginalSpectra.Name = "grpOriginalSpectra";
            this.grpOriginalSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpOriginalSpectra.TabIndex = 0;
            this.grpOriginalSpectra.TabStop = false;
            this.grpOriginalSpectra.Text = "Original Spectra";
            // 
            // grpTransformedSpectra
            // 
            this.grpTransformedSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTransformedSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpTransformedSpectra.Location = new System.Drawing.Point(3, 128);
            this.grpTransformedSpectra.Name = "grpTransformedSpectra";
            this.grpTransformedSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpTransformedSpectra.TabIndex = 1;
            this.grpTransformedSpectra.TabStop = false;
            this.grpTransformedSpectra.Text = "Transformed Spectra";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 513);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(140, 513);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            this.toolTipProvider.ShowAlways = true;
            this.toolTipProvider.ToolTipTitle = "Savitzky Golay Smoothing";
            // 
            // unscDataSelector
            // 
            unscDataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            unscDataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            unscDataSelector.EnableColumnRange = true;
            unscDataSelector.EnableMatrix = true;
            unscDataSelector.EnableRowRange = true;
            unscDataSelector.GroupText = "Data";
            unscDataSelector.IsExpertMode = true;
            unscDataSelector.KeepOutVisible = false;
            unscDataSelector.Location = new System.Drawing.Point(13, 10);
            unscDataSelector.Name = "unscDataSelector";
            unscDataSelector.SelectedColumnRange = null;
            unscDataSelector.SelectedRowRange = null;
            unscDataSelector.Size = new System.Drawing.Size(410, 75);
            unscDataSelector.TabIndex = 0;
            // 
            // frmSmoothingSGolay
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 547);
            this.Controls.Add(unscDataSelector);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.grpParameters);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 310);
            this.Name = "frmSmoothingSGolay";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Savitzky-Golay Smoothing";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSmoothingSGolay_KeyDown);
            this.Load += new System.EventHandler(this.frmSmoothingSGolay_Load);
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(nupdnPolynomialOrder)).EndInit();
            this.grpSmoothingPoints.ResumeLayout(false);
            this.grpSmoothingPoints.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(nupdnRightPoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(nupdnLeftPoints)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private GroupBox grpParameters;
        private Label lblPolynomialOrder;
        private GroupBox grpSmoothingPoints;
        private Label lblLeftPoints;
        private Label lblRightPoints;
        private CheckBox chkPreview;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox grpOriginalSpectra;
        private GroupBox grpTransformedSpectra;
        private Button btnCancel;
        private Button btnOK;
        private ToolTip toolTipProvider;
        /// <summary>
        /// The designer caps the polynomial order at 12.
        /// </summary>
        private ELROTIA.Interfaces.NumericControl nupdnPolynomialOrder;
        /// <summary>
        /// Both point boxes have a minimum and starting value of 1, giving the initial 3 smoothing
        /// points.
        /// </summary>
        private ELROTIA.Interfaces.NumericControl nupdnRightPoints;
        private ELROTIA.Interfaces.NumericControl nupdnLeftPoints;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;
        private Label lblSmoothingPoints;
        /// <summary>
        /// Checked by default, so the left and right points start out kept equal.
        /// </summary>
        private CheckBox chkSymmetric;
    }
}
