/*
 * Dialog that lets the user pick a matrix or a row/column sub-range, choose an odd segment size
 * and optionally preview the original and Gaussian-filtered spectra side by side. The field hHnd
 * is shared validation state: it holds the control that owns the current error, and null means the
 * input is valid and OK is enabled. Every selection or spinner change goes through
 * ValidateUserInput, which re-runs PerformGaussianFilter and replots while preview is checked.
 * PerformGaussianFilter is public and is the only place outputMatrix and its metadata are set;
 * cmdOK_Click only refreshes inputMatrix and writes the audit entry. WndProc replaces the
 * title-bar double-click with its own maximize toggle and handles the caption help button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    public partial class frmGaussianFilter : Form
    {
        /// <summary>
        /// Mirrors the spinner value; the default of 3 matches the spinner's designer Minimum and
        /// Value.
        /// </summary>
        private int segmentSize = 3;
        /// <summary>
        /// Written into the pretreatment metadata, the origin summary and the audit string.
        /// </summary>
        private string transformation = "GaussianFilter";
        private string creator = String.Empty;
        private string version = String.Empty;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = String.Empty;

        /// <summary>
        /// Column count passed in by the caller; PerformGaussianFilter compares segmentSize against
        /// this, while ValidateUserInput compares against the selected matrix.
        /// </summary>
        private int variableCount;

        private IApplication app;
        private GaussianFilterWrapper wrapper;
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;

        /// <summary>
        /// Whole matrix from the selector; its name, metadata, ranges and sizes feed the output.
        /// </summary>
        private IMatrix inputMatrix;
        /// <summary>
        /// The selected block only; this is what the filter runs on and what the original plot
        /// shows.
        /// </summary>
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;

        /// <summary>
        /// Filter result, shaped like selectedMatrix; outputMatrix is either this object itself or
        /// is built from it.
        /// </summary>
        private IMatrix transformedData;

        /// <summary>
        /// Zero-based index lists that tell CopySubsetMatrix where the transformed block belongs in
        /// the input.
        /// </summary>
        private List<int> rowRange;
        private List<int> columnRange;

        private const int HTCAPTION = 0x0002;
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        private const int SC_MOVE = 61456;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_INITMENUPOPUP = 0x0117;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        private const int HTHELP = 21;

        /// <summary>
        /// Control that owns the current validation error, used as the tooltip anchor; null means
        /// no error.
        /// </summary>
        private Control hHnd = null;
        private bool isMaximized = false;
        /// <summary>
        /// Bounds saved before the manual maximize so the second double-click can restore them.
        /// </summary>
        private System.Drawing.Rectangle restoreRect = System.Drawing.Rectangle.Empty;

        /// <summary>
        /// Used in WndProc to grey out Move in the system menu while the form fills the screen.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>
        /// Gets the transformed matrix.
        /// </summary>
        /// <value>The transformed matrix.</value>
        public IMatrix OutputMatrix
        {
            get { return this.outputMatrix; }
        }


        /// <summary>
        /// Get whether Preview check box was checked or not
        /// </summary>
        public bool WasPreviewChecked
        {
            get { return this.chkPreview.Checked; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="frmGaussianFilter"/> class.
        /// </summary>
        /// <param name="mainApp">The main app.</param>
        /// <param name="columnCount">The column count.</param>
        public frmGaussianFilter(IApplication mainApp, int columnCount, string Creator, string Version)
        {
            InitializeComponent();
             variableCount = columnCount;
            this.app = mainApp;
            this.creator = Creator;
            this.version = Version;

            // Each plot gets its own plugin lookup, and both are cast to Control in
            // InitializePlotControls, so the returned objects must be controls implementing
            // IMatrixViewer.
            this.plotControlForOriginalSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            this.plotControlForTransformedSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            InitializePlotControls();

            this.wrapper = new GaussianFilterWrapper();

            // The preview area stays hidden and the form collapsed to its minimum height until
            // preview is checked.
            this.tableLayoutPanel1.Visible = false;
            this.Height = this.MinimumSize.Height;
        }

        private void frmGaussianFilter_Load(object sender, EventArgs e)
        {
            // Without a project there is nothing to select, so the selector and OK are both
            // disabled.
            if (this.app.GetProject() != null)
            {
                this.unscDataSelector.Initialize(this.app);
            }
            else
            {
                this.unscDataSelector.Enabled = false;
                this.cmdOK.Enabled = false;
            }

            this.chkPreview.Checked = false;

            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(this.unscDataSelector_RangeSelectionChanged);
        }

        private void OnShown(object sender, EventArgs e)
        {
            // First data check happens here rather than in Load, once the selector is initialised
            // and the form is on screen.
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);

            long columnCount = this.selectedMatrix != null ? this.selectedMatrix.GetSize(1) : 0;
            // The spinner maximum is the largest odd number not above the column count, e.g. 10
            // columns give 9 and 7 give 7; with fewer than 3 columns the designer maximum stays.
            if (columnCount >= 3)
            {
                int max = (int)columnCount;
                if (max % 2 == 0)
                {
                    max--;
                }
                // Detached while Maximum changes, so a clamped Value raising ValueChanged does not
                // validate early.
                this.nupdnSegmentSize.ValueChanged -= new System.EventHandler(this.nupdnSegmentSize_ValueChanged);
                this.nupdnSegmentSize.Maximum = max;
                this.segmentSize = (int)this.nupdnSegmentSize.Value;
            }

            // The designer does not wire ValueChanged, so this is the point where the spinner
            // handler starts listening.
            this.nupdnSegmentSize.ValueChanged += new System.EventHandler(this.nupdnSegmentSize_ValueChanged);

            this.ValidateUserInput(this.unscDataSelector);
        }

        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkPreview.Checked)
            {
                this.tableLayoutPanel1.Visible = true;
                // Grows the form by 270 pixels for the two plots plus room for the buttons.
                this.Height = this.MinimumSize.Height + 270 + this.cmdOK.Height + 5;

                Cursor.Current = Cursors.WaitCursor;
                this.app.SetStatusBarText("Applying Gaussian Filter transformation on data, please wait...", 0);
                this.app.Refresh();

                // Filtering first refreshes selectedMatrix and transformedData, which the two plot
                // calls then display.
                this.PerformGaussianFilter();
                this.PlotInputMatrix();
                this.PlotOutputMatrix();

                this.app.SetStatusBarText("", 0);
                this.app.Refresh();
            }
            else
            {
                this.tableLayoutPanel1.Visible = false;
                this.Height = this.MinimumSize.Height;
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            // Refreshed so GetUserLogString has a matrix; it returns an empty string when
            // inputMatrix is null.
            this.inputMatrix = this.unscDataSelector.GetMatrix();
            this.app.SetStatusBarText("Applying Gaussian Filter transformation on data, please wait...", 0);
            this.app.Refresh();

            this.app.Audit(this.GetUserLogString());

            // Setting DialogResult closes the modal dialog with the button's result.
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = ((Button)sender).DialogResult;
        }

        private void nupdnSegmentSize_ValueChanged(object sender, EventArgs e)
        {
            // Keeps the segment size odd: a typed 6 is stepped down to 5. Setting Value raises
            // ValueChanged again, so this handler re-enters once and then sees an odd value.
            if ((int)this.nupdnSegmentSize.Value % 2 == 0)
            {
                if ((int)this.nupdnSegmentSize.Value > this.nupdnSegmentSize.Minimum)
                {
                    this.nupdnSegmentSize.Value--;
                }
                else
                {
                    this.nupdnSegmentSize.Value = this.nupdnSegmentSize.Minimum;
                }
            }

            this.segmentSize = (int)this.nupdnSegmentSize.Value;
            
            // If the selector owns an error, revalidating against it keeps that error shown,
            // because the data checks only run when hHnd is null; otherwise the spinner's own
            // error is cleared and rechecked.
            if (this.hHnd != null && this.hHnd != this.nupdnSegmentSize)
            {
                this.ValidateUserInput(this.hHnd);
            }
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(nupdnSegmentSize);
            }
        }

        /// <summary>
        /// Only column-range changes affect the spinner maximum; row-range changes leave it as is.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);

            if ((this.selectedMatrix != null) && (selectedRange is MatrixColumnRange))
            {
                long columnCount = this.selectedMatrix.GetSize(1);
                if (columnCount >= 3)
                {
                    int max = (int)columnCount;
                    if (max % 2 == 0)
                    {
                        max--;
                    }
                    this.nupdnSegmentSize.ValueChanged -= new System.EventHandler(this.nupdnSegmentSize_ValueChanged);
                    this.nupdnSegmentSize.Maximum = max;
                    this.segmentSize = (int)this.nupdnSegmentSize.Value;
                    this.nupdnSegmentSize.ValueChanged += new System.EventHandler(this.nupdnSegmentSize_ValueChanged);
                }
            }

            // A row-range change inside a mixed selection skips validation, leaving hHnd and the
            // OK state unchanged.
            if (selectedRange is MatrixColumnRange)
            {
                this.hHnd = null;
                this.ValidateUserInput(this.unscDataSelector);
            }
            else if (!this.unscDataSelector.IsMixedSelection)
            {
                this.hHnd = null;
                this.ValidateUserInput(this.unscDataSelector);
            }
        }

        private void ShowHelp()
        {
            // The same help topic is opened from F1 and from the caption help button in WndProc.
            app.ShowHelp(@"Transform\Smoothing\Gaussian Filter", "transformationdlg.htm");
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        private void PlotInputMatrix()
        {
            this.plotControlForOriginalSpectra.SetMatrix(this.selectedMatrix);
        }

        private void PlotOutputMatrix()
        {
            this.plotControlForTransformedSpectra.SetMatrix(this.transformedData);
        }

        /// <summary>
        /// Both viewers are read-only and fill their group boxes; this must run before the first
        /// SetMatrix call.
        /// </summary>
        private void InitializePlotControls()
        {
            //original spectra plot
            this.plotControlForOriginalSpectra.SetReadonly(true);
            Control ctrl = (Control)this.plotControlForOriginalSpectra;
            ctrl.Dock = DockStyle.Fill;
            this.grpOriginalSpectra.Controls.Add(ctrl);

            //transformed spectra plot
            this.plotControlForTransformedSpectra.SetReadonly(true);
            Control ctrl1 = (Control)this.plotControlForTransformedSpectra;
            ctrl1.Dock = DockStyle.Fill;
            this.grpTransformedSpectra.Controls.Add(ctrl1);
        }

        /// <summary>
        /// Filters the current selection into transformedData and builds outputMatrix from it.
        /// Nothing is filtered when the selector owns the error or no block is selected; in that
        /// case transformedData and outputMatrix are both cleared.
        /// </summary>
        public void PerformGaussianFilter()
        {
            this.inputMatrix = this.unscDataSelector.GetMatrix();
            this.selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);

            if (this.selectedMatrix != null && this.hHnd != (Control)this.unscDataSelector)
            {
                // Guards against a segment wider than the data, e.g. segmentSize 9 with 7
                // variables leaves the output null.
                if (this.variableCount >= 3 && this.segmentSize <= this.variableCount)
                {
                    this.transformedData = this.wrapper.GaussianFilter(this.selectedMatrix, this.segmentSize);
                    // Headers are copied so the plot and output keep the selected block's row and
                    // column labels.
                    Matrix.CopyColumnHeaders(this.selectedMatrix, this.transformedData);
                    Matrix.CopyRowHeaders(this.selectedMatrix, this.transformedData);
                }
                else
                {
                    this.transformedData = null;
                    this.outputMatrix = null;
                }
            }
            else
            {
                this.transformedData = null;
                this.outputMatrix = null;
                this.selectedMatrix = null;
            }

            if (this.transformedData != null)
            {
                //trasnfer matrix
                if (this.unscDataSelector.SelectedRowRange == null && this.unscDataSelector.SelectedColumnRange == null)
                {
                    this.outputMatrix = this.transformedData;

                    //transfer matirx metadata.
                    Dictionary<string, string> inputMetadata = this.inputMatrix.GetAllMetadata();
                    foreach (string key in inputMetadata.Keys)
                    {
                        // internalname is skipped so the output does not take over the identity of
                        // its source.
                        if (key.CompareTo("internalname") != 0)
                        {
                            this.outputMatrix.SetMetadata(key, inputMetadata[key]);
                        }
                    }

                    //tansfer Row Ranges.
                    List<MatrixRowRange> inputRowRanges = this.inputMatrix.GetRowRanges();
                    foreach (MatrixRowRange rowRange in inputRowRanges)
                    {
                        // Each range is copied into a new object so the output does not share
                        // range instances with the input.
                        MatrixRowRange range = new MatrixRowRange();
                        range.Name = rowRange.Name;
                        range.Color = rowRange.Color;
                        range.NamewithRange = rowRange.NamewithRange;
                        range.Range = rowRange.Range;

                        this.outputMatrix.AddRange(range);
                    }

                    //tansfer Col Ranges.
                    List<MatrixColumnRange> inputColRanges = this.inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange colRange in inputColRanges)
                    {
                        MatrixColumnRange range = new MatrixColumnRange();
                        range.Name = colRange.Name;
                        range.Color = colRange.Color;
                        range.NamewithRange = colRange.NamewithRange;
                        range.Range = colRange.Range;

                        this.outputMatrix.AddRange(range);
                    }
                }
                else
                {
                    // An unset dimension means all of it; e.g. a column range on a 4-row matrix
                    // gives rowRange 0,1,2,3.
                    if (this.unscDataSelector.SelectedRowRange == null)
                    {
                        this.rowRange = new List<int>();

                        for (int i = 0; i < this.inputMatrix.GetSize(0); i++)
                        {
                            this.rowRange.Add(i);
                        }

                        this.columnRange = this.unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else if (this.unscDataSelector.SelectedColumnRange == null)
                    {
                        this.columnRange = new List<int>();

                        for (int i = 0; i < this.inputMatrix.GetSize(1); i++)
                        {
                            this.columnRange.Add(i);
                        }

                        this.rowRange = this.unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        this.rowRange = this.unscDataSelector.SelectedRowRange.GetList();
                        this.columnRange = this.unscDataSelector.SelectedColumnRange.GetList();
                    }

                    // Builds the output from the input matrix, the transformed block and the index
                    // lists.
                    this.outputMatrix = this.inputMatrix.CopySubsetMatrix(this.transformedData, this.rowRange, this.columnRange);
                }
            }

            if (this.outputMatrix != null)
            {
                // e.g. an input named Spectra yields Spectra_GaussianFilter.
                this.outputMatrix.SetName(this.inputMatrix.GetName() + "_GaussianFilter");
                this.SetAllMetadata();
            }
        }

        /// <summary>
        /// Writes the source link, a numbered pretreatment record and a readable origin summary
        /// onto outputMatrix; it needs inputMatrix and outputMatrix to be set.
        /// </summary>
        private void SetAllMetadata()
        {
            this.outputMatrix.SetMetadata("source", this.inputMatrix.GetInternalName());

            int rowCount = (int)this.inputMatrix.GetSize(0);
            int colCount = (int)this.inputMatrix.GetSize(1);

            string rowRange = string.Empty;
            string colRange = string.Empty;

            if (this.unscDataSelector.SelectedRowRange == null)
            {
                // Ranges are recorded 1-based, e.g. 50 rows with no selection give "1-50".
                rowRange = "1-" + rowCount;
            }
            else
            {
                rowRange = this.unscDataSelector.SelectedRowRange.Range;
            }

            if (this.unscDataSelector.SelectedColumnRange == null)
            {
                colRange = "1-" + colCount;
            }
            else
            {
                colRange = this.unscDataSelector.SelectedColumnRange.Range;
            }

            Dictionary<string, string> outputMatrixAllMetaData = this.outputMatrix.GetAllMetadata();
            int numpretreat = 1;

            // The counter continues from the output's copied metadata: an existing numpretreat of
            // 2 becomes 3 and the record is stored under pretreatment3. Without the key it starts
            // at 1.
            if (outputMatrixAllMetaData != null && outputMatrixAllMetaData.ContainsKey("numpretreat") && int.TryParse(outputMatrixAllMetaData["numpretreat"], out numpretreat))
            {
                numpretreat++;
            }

            this.outputMatrix.SetMetadata("numpretreat", numpretreat.ToString());
            string metaDataKey = "pretreatment" + numpretreat.ToString();

            // Semicolon-separated KEY=value pairs, e.g. ending ";SEGSIZE=5;URS=Segment Size : 5".
            string metaDataValue = "TRANS=" + this.transformation + ";CREATOR=" + this.creator + ";VERSION=" + this.version +
                                   ";ROWRANGE=" + rowRange + ";COLRANGE=" + colRange + ";ROWS=" + rowCount + ";COLS=" + colCount +
                                   ";SEGSIZE=" + this.segmentSize + ";";

            string userLog = "Segment Size : " + this.segmentSize;

            metaDataValue += "URS=" + userLog;

            this.outputMatrix.SetMetadata(metaDataKey, metaDataValue);

            // Multi-line summary stamped with the local time of this call.
            string originMetadata = "Name : " + this.outputMatrix.GetName() + Environment.NewLine +
                                    "Size : " + this.outputMatrix.GetSize(0) + " X " + this.outputMatrix.GetSize(1) + Environment.NewLine +
                                    "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                                    "Applied Transformation : " + this.transformation + Environment.NewLine +
                                    "Segment Size : " + this.segmentSize + Environment.NewLine;

            this.outputMatrix.SetMetadata("origin", originMetadata);
        }

        /// <summary>
        /// Audit text of semicolon-separated parts, with ranges in the same 1-based form as the
        /// metadata.
        /// </summary>
        private string GetUserLogString()
        {
            if (this.inputMatrix == null)
            {
                return String.Empty;
            }

            string userMessage = String.Empty;

            userMessage += "Applied " + this.transformation + " transformation on \"" + this.inputMatrix.GetName() + "\"";
            userMessage += ";Row range : " + (this.unscDataSelector.SelectedRowRange == null ? "1-" + this.inputMatrix.GetSize(0) : this.unscDataSelector.SelectedRowRange.Range);
            userMessage += ";Column range : " + (this.unscDataSelector.SelectedColumnRange == null ? "1-" + this.inputMatrix.GetSize(1) : this.unscDataSelector.SelectedColumnRange.Range);
            userMessage += ";Segment Size : " + this.segmentSize;

            return userMessage;
        }

        /// <summary>
        /// Runs the checks in order; the first failure sets hHnd to the given control and fills
        /// errorText. The data checks run only for the selector when no error is pending, while the
        /// segment-size check runs whenever no error has been found.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            if (this.hHnd == null && control == this.unscDataSelector)
            {
                // Lets pending UI messages be processed before the selected matrix is inspected.
                Application.DoEvents();

                if (this.selectedMatrix == null)
                {
                    this.hHnd = control;
                    this.errorText = "There are not enough samples/variables to perform Gaussian Filter Smoothing";
                }
                else if (!Matrix.IsDouble(this.selectedMatrix) || Matrix.IsMissing(this.selectedMatrix))
                {
                    this.hHnd = control;
                    this.errorText = "The selection has non-numeric data or missing values.\nGaussian Filter Smoothing cannot be applied on this data.";
                }
                else if (this.selectedMatrix.GetSize(1) < 3)
                {
                    this.hHnd = control;
                    this.errorText = "Data should have minimum 3 variables\nto perform Gaussian Filter Smoothing";
                }
                else
                {
                    this.hHnd = null;
                }
            }

            if (this.hHnd == null && this.segmentSize > this.selectedMatrix.GetSize(1))
            {
                this.hHnd = control;
                this.errorText = "Segment size has to be less than\nor equal to number of variables";
            }

            // An error disables OK and shows an error tooltip anchored on the control that owns
            // it.
            if (this.hHnd != null)
            {
                this.cmdOK.Enabled = false;
                this.unscToolTipControl.Show(this.hHnd, (int)TooltipCtrl.Duration.ErrorMessage, this.errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                this.cmdOK.Enabled = true;
                this.hHnd = null;
            }

            // The preview refreshes even when input is invalid; PerformGaussianFilter then clears
            // the result when the selector owns the error.
            if (this.chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.app.SetStatusBarText("Applying Gaussian Filter transformation on data, please wait...", 0);
                this.app.Refresh();

                this.PerformGaussianFilter();
                this.PlotInputMatrix();
                this.PlotOutputMatrix();

                this.app.SetStatusBarText("", 0);
                this.app.Refresh();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A click on the caption help button opens help; this message and the two below are
            // not passed on to base.WndProc.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                this.ShowHelp();
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // A double-click on the title bar toggles between the saved bounds with a sizable
                // border and the primary screen's working area with a fixed border and no size
                // grip.
                if (!this.isMaximized)
                {
                    this.restoreRect = this.Bounds;
                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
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
                int state;
                IntPtr lParam = m.LParam;

                // A nonzero high word of lParam marks the window's system menu; Move is greyed out
                // while maximized and enabled again otherwise.
                if ((lParam.ToInt32() >> 16) != 0)
                {
                    state = MF_ENABLED;
                    if (this.isMaximized)
                    {
                        state = MF_DISABLED | MF_GRAYED;
                    }
                    EnableMenuItem(m.WParam, SC_MOVE, state);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
