/*
 * Presents a dialog where the user picks a matrix with optional row and column ranges, sets
 * reference sample, segment and slack, and runs correlation optimized warping through COWWrapper
 * on the selected block. PerformCOW reads the data selector, stores the warped block in
 * transformedData and builds outputMatrix with copied headers, ranges and pretreatment metadata,
 * which callers read through OutputMatrix. Range changes, parameter edits and the preview checkbox
 * re-run ValidateUserInput or, when preview is on, PerformCOW and then redraw the two line-plot
 * viewers. The parameter fields, the matrix fields and isMaximized are shared state written by
 * event handlers and read by every computation. WndProc adds a help-button hook, a double-click
 * toggle between saved bounds and the screen working area, and blocks moving while expanded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices; // For DLL Imports
using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class frmCOW : Form
    {
        #region Variable Declarations

        /// <summary>
        /// Host application, used for plugins, the project, the status bar, auditing and help.
        /// </summary>
        private ELROTIA.Interfaces.IApplication app;
        /// <summary>
        /// Performs the warping itself; PerformCOW passes it the selected matrix and the three
        /// parameter fields.
        /// </summary>
        private COWWrapper wrapper;

        /// <summary>
        /// Both viewers come from the plugin registered under the nickname "line"; the constructor
        /// requires each to also be a Control so it can be docked into a group box.
        /// </summary>
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;
        /// <summary>
        /// Whole matrix chosen in the selector, the source of metadata, ranges, name and size for
        /// the result.
        /// </summary>
        private IMatrix inputMatrix;
        /// <summary>
        /// Only the rows and columns chosen in the selector; SetMaxValues and the validation checks
        /// work on this block.
        /// </summary>
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;
        /// <summary>
        /// Raw result from the wrapper, sized like selectedMatrix; outputMatrix is built from it.
        /// </summary>
        private IMatrix transformedData;
        /// <summary>
        /// Zero-based index lists filled by PerformCOW when a row or column range is chosen, then
        /// passed to CopySubsetMatrix.
        /// </summary>
        private List<int> rowRange;
        private List<int> columnRange;
        /// <summary>
        /// True while a title-bar double-click has stretched the form over the working area;
        /// WndProc reads it to block moving.
        /// </summary>
        private bool isMaximized;

        /// <summary>
        /// Win32 call that WndProc uses to grey out or re-enable the Move item of the system menu.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>
        /// Result of the most recent PerformCOW call; null when no valid result was produced.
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

        // Local variable definitions
        private int referenceSample = 1;
        /// <summary>
        /// Segment and slack defaults match the Minimum and initial Value of their numeric
        /// controls, so the fields and controls agree before any ValueChanged event fires.
        /// </summary>
        private int segment = 5;
        private int slack = 1;
        private string transformation = "COW";
        /// <summary>
        /// Creator and version come from the constructor and are written into the pretreatment
        /// metadata string.
        /// </summary>
        private string creator = string.Empty;
        private string version = string.Empty;

        /// <summary>
        /// Shows validation errors as a balloon anchored to the data selector.
        /// </summary>
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = string.Empty;

        /// <summary>
        /// Win32 message, hit-test, menu-flag and system-command values used by WndProc and
        /// EnableMenuItem.
        /// </summary>
        private const int HTCAPTION = 0x0002;
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_INITMENUPOPUP = 0x0117;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;
        private const int HTHELP = 21;       // The Help Button

        /// <summary>
        /// Bounds saved before the double-click expansion and restored on the next double-click.
        /// </summary>
        private Rectangle restoreRect = Rectangle.Empty;

        #region Constructor, Initialize Function and OnLoad event handler

        /// <summary>
        /// Throws if the "line" plugin is missing or is not a Control, since InitializePlotControls
        /// dereferences both viewers. Preview starts off, so the plot panel is hidden and the form
        /// shrinks to its minimum height of 270.
        /// </summary>
        public frmCOW(IApplication mainApp, string Creator, string Version)
        {
            InitializeComponent();
            app = mainApp;
            creator = Creator;
            version = Version;
            plotControlForOriginalSpectra = app.GetPluginManager().GetPluginByNickName("line") as IMatrixViewer;
            plotControlForTransformedSpectra = app.GetPluginManager().GetPluginByNickName("line") as IMatrixViewer;
            InitializePlotControls();
            wrapper = new COWWrapper();

            // Since preview result is not checked, hide the plots and shrink the form height
            tableLayoutPanel1.Visible = false;
            Height = this.MinimumSize.Height;
        }

        /// <summary>
        /// Caps the parameters from the selection's shape; with 30 rows and 100 columns, reference
        /// sample max becomes 30, segment max 25 and slack max the current segment value, for
        /// example 5. Below 20 columns it leaves the limits untouched, matching the 20-column rule
        /// in ValidateUserInput. Callers make sure selectedMatrix is non-null first.
        /// </summary>
        private void SetMaxValues()
        {
            if (selectedMatrix.GetSize(1) >= 20)
            {
                nupdnReferenceSample.Maximum = (decimal)(selectedMatrix.GetSize(0));
                nupdnSegment.Maximum = selectedMatrix.GetSize(1) / 4;
                nupdnSlack.Maximum = nupdnSegment.Value;
            }
        }

        // Plots input matrix
        private void PlotInputMatrix()
        {
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }

        // Plots output matrix
        private void PlotOutputMatrix()
        {
            plotControlForTransformedSpectra.SetMatrix(transformedData);
        }

        /// <summary>
        /// Both viewers are read-only and fill their group boxes inside the two halves of
        /// tableLayoutPanel1.
        /// </summary>
        private void InitializePlotControls()
        {
            plotControlForOriginalSpectra.SetReadonly(true);
            Control ctrOriginal = (plotControlForOriginalSpectra as Control);
            ctrOriginal.Dock = DockStyle.Fill;
            grpOriginalSpectra.Controls.Add(ctrOriginal);

            plotControlForTransformedSpectra.SetReadonly(true);
            Control ctrTransformed = (plotControlForTransformedSpectra as Control);
            ctrTransformed.Dock = DockStyle.Fill;
            grpTransformedSpectra.Controls.Add(ctrTransformed);
        }
        #endregion

        #region Methods to perform COW
        
        // Performs correlation optimized warping on the selected matrix
        public void PerformCOW()
        {
            // Re-reads the selector on every call, so the result always reflects the current
            // matrix and ranges.
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null && Matrix.IsDouble(selectedMatrix))
            {
                if (selectedMatrix.GetSize(1) >= 20)
                {

                    // Headers are copied onto the warped block so plots and the subset copy keep
                    // sample and variable names.
                    transformedData = wrapper.COW(selectedMatrix, referenceSample, segment, slack);
                    Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                    Matrix.CopyRowHeaders(selectedMatrix, transformedData);
                }
                else
                {
                    // Fewer than 20 columns clears the results while keeping selectedMatrix, so
                    // the input plot can still show it.
                    transformedData = null;
                    outputMatrix = null;
                }
            }
            else
            {
                // A missing or non-numeric selection clears all three results.
                transformedData = null;
                outputMatrix = null;
                selectedMatrix = null;
            }

            if (transformedData != null)
            {
                // Without any range the warped block is the whole matrix, so it becomes the output
                // directly and takes the input's metadata, except "internalname", plus fresh
                // copies of every row and column range.
                if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
                {
                    outputMatrix = transformedData;
                    Dictionary<string, string> allMetadataInMatrix = inputMatrix.GetAllMetadata();
                    // Copy all the Key+Value pairs of input matrix into the output matrix
                    foreach (string key in allMetadataInMatrix.Keys)
                    {
                        if (key.CompareTo("internalname") != 0)
                            outputMatrix.SetMetadata(key, allMetadataInMatrix[key]);
                    }

                    // Copy all the row ranges from input matrix
                    List<MatrixRowRange> rowRanges = inputMatrix.GetRowRanges();
                    foreach (MatrixRowRange rrange in rowRanges)
                    {
                        MatrixRowRange rr1 = new MatrixRowRange();
                        rr1.Name = rrange.Name;
                        rr1.Color = rrange.Color;
                        rr1.NamewithRange = rrange.NamewithRange;
                        rr1.Range = rrange.Range;
                        outputMatrix.AddRange(rr1);
                    }

                    // Copy all the column ranges from input matrix
                    List<MatrixColumnRange> columnRanges = inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange crange in columnRanges)
                    {
                        MatrixColumnRange cr1 = new MatrixColumnRange();
                        cr1.Name = crange.Name;
                        cr1.Color = crange.Color;
                        cr1.NamewithRange = crange.NamewithRange;
                        cr1.Range = crange.Range;
                        outputMatrix.AddRange(cr1);
                    }
                }
                else
                {
                    // A missing range is replaced by every index of that input dimension; for a
                    // 3-row input with only a column range, rowRange becomes 0, 1, 2.
                    if (unscDataSelector.SelectedRowRange == null)
                    {
                        rowRange = new List<int>();
                        for (int i = 0; i < inputMatrix.GetSize(0); i++)
                            rowRange.Add(i);

                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else if (unscDataSelector.SelectedColumnRange == null)
                    {
                        columnRange = new List<int>();
                        for (int i = 0; i < inputMatrix.GetSize(1); i++)
                            columnRange.Add(i);

                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }

                    // The input matrix combines the warped block with the two index lists to
                    // produce the output.
                    outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
                }
            }
            if (outputMatrix != null)
            {
                // For an input named "Spectra" the output is named "Spectra_COW".
                outputMatrix.SetName(inputMatrix.GetName() + "_COW");
                SetAllMetadata();
            }
        }

        /// <summary>
        /// Writes the provenance metadata; call it only after outputMatrix is non-null and named,
        /// because the "origin" text includes the output name and size.
        /// </summary>
        private void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());

            int numberOfRows = (int)inputMatrix.GetSize(0);
            int numberOfColumns = (int)inputMatrix.GetSize(1);
            string rowRange = string.Empty;
            string columnRange = string.Empty;
            if (unscDataSelector.SelectedRowRange == null)
            {
                // With no range chosen the whole dimension is recorded one-based; 50 rows gives
                // "1-50".
                rowRange = "1-" + numberOfRows;
            }
            else
            {
                rowRange = unscDataSelector.SelectedRowRange.Range;
            }
            if (unscDataSelector.SelectedColumnRange == null)
            {
                columnRange = "1-" + numberOfColumns;
            }
            else
            {
                columnRange = unscDataSelector.SelectedColumnRange.Range;
            }

            Dictionary<string, string> allMetadataInMatrix = outputMatrix.GetAllMetadata();
            int numPretreat = 1;

            // The pretreatment counter grows by one each time: a stored 2 becomes 3 and the key
            // "pretreatment3". When the key is absent it stays 1. An unparsable value becomes 0,
            // because a failed TryParse writes 0 and the increment is skipped.
            if (allMetadataInMatrix != null && allMetadataInMatrix.ContainsKey("numpretreat") && int.TryParse(allMetadataInMatrix["numpretreat"], out numPretreat))
                numPretreat += 1;
            outputMatrix.SetMetadata("numpretreat", numPretreat.ToString());

            String pretreatmentNumStr = "pretreatment" + numPretreat.ToString();

            // The entry reads like
            // "TRANS=COW;CREATOR=...;VERSION=...;ROWRANGE=1-50;...;SLACK=1;URS=Reference Sample :
            // 1, Segment : 5, Slack : 1".
            string pretreatStr = "TRANS=" + transformation +
                                ";CREATOR=" + creator +
                                ";VERSION=" + version +
                                ";ROWRANGE=" + rowRange +
                                ";COLRANGE=" + columnRange +
                                ";ROWS=" + numberOfRows.ToString() +
                                ";COLS=" + numberOfColumns.ToString() +
                                ";REFSAMPLE=" + referenceSample +
                                ";SEGMENT=" + segment +
                                ";SLACK=" + slack + ";";

            pretreatStr += "URS=" + "Reference Sample : " + referenceSample + ", Segment : " + segment + ", Slack : " + slack;
            outputMatrix.SetMetadata(pretreatmentNumStr, pretreatStr);

            string descriptionStr = "Name : " + outputMatrix.GetName() + Environment.NewLine +
                                    "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                                    "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                                    "Applied Transformation : " + transformation + Environment.NewLine +
                                    "Reference Sample : " + referenceSample + Environment.NewLine +
                                    "Segment : " + segment + Environment.NewLine +
                                    "Slack : " + slack + Environment.NewLine;
            // "origin" holds a readable multi-line summary that includes the local creation time.
            outputMatrix.SetMetadata("origin", descriptionStr);
        }

        /// <summary>
        /// Builds the semicolon-separated audit line sent by btnOK_Click; it is empty when no input
        /// matrix has been read yet.
        /// </summary>
        private string GetUserLogString()
        {
            if (inputMatrix == null)
                return string.Empty;

            string str = string.Empty;
            str = str + "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"";
            str = str + ";Row range : " + ((unscDataSelector.SelectedRowRange == null) ? "1-" + inputMatrix.GetSize(0) : unscDataSelector.SelectedRowRange.Range);
            str = str + ";Column range : " + ((unscDataSelector.SelectedColumnRange == null) ? "1-" + inputMatrix.GetSize(1) : unscDataSelector.SelectedColumnRange.Range);
            str += ";Reference Sample : " + referenceSample;
            str += ";Segment : " + segment;
            str += ";Slack : " + slack;
            return str;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Reads selectedMatrix without refreshing it, so callers set it first. Checks run in
        /// order: no selection, non-numeric or missing values, then fewer than 20 columns; the
        /// first failure shows its tooltip and disables OK.
        /// </summary>
        private void ValidateUserInput()
        {
            if (selectedMatrix == null)
            {
                errorText = "There are not enough samples/variables to perform Correlation Optimized Warping transformation";
                unscToolTipControl.Show((Control)unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
                btnOK.Enabled = false;
            }
            else if (!Matrix.IsDouble(selectedMatrix) || Matrix.IsMissing(selectedMatrix))
            {
                errorText = "The selection has non-numeric data or \nmissing values. Correlation Optimized Warping\ncannot be applied on this data.";
                unscToolTipControl.Show((Control)unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
                btnOK.Enabled = false;
            }
            else if (selectedMatrix.GetSize(1) < 20)
            {
                errorText = "At least 20 variables are required to perform \nCorrelation Optimized Warping transformation.";
                unscToolTipControl.Show((Control)unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
                btnOK.Enabled = false;
            }
            else
                btnOK.Enabled = true;


            // The preview runs even after a failed check; PerformCOW clears the results itself for
            // input it cannot use.
            if (chkPreview.Checked)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Correlation Optimized Warping transformation on data, please wait...", 0);
                app.Refresh();
                PerformCOW();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }
        #endregion

        #region Events for dialog & child control
        /// <summary>
        /// Without an open project the selector is never initialized and both it and OK stay
        /// disabled.
        /// </summary>
        private void frmCOW_Load(object sender, EventArgs e)
        {
            if (app.GetProject() != null)
                unscDataSelector.Initialize(app);
            else
            {
                unscDataSelector.Enabled = false;
                btnOK.Enabled = false;
            }

            chkPreview.Checked = false;
            // Range changes reach the dialog only through this subscription, which keeps the
            // limits and the OK state current.
            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);

        }

        /// <summary>
        /// Shown fires after Load, so the selector is initialized here; this sets the limits and
        /// the initial OK state for the preselected data.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null)
                SetMaxValues();
            ValidateUserInput();
        }

        // Update internal reference sample parameter whenever user selection changes
        private void nupdnReferenceSample_ValueChanged(object sender, EventArgs e)
        {
            // Each numeric handler stores its field first so the preview uses the new value;
            // unlike the checkbox path, these leave the status bar alone and restore the cursor
            // afterwards.
            referenceSample = (int)(nupdnReferenceSample.Value);
            if (chkPreview.Checked)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                PerformCOW();
                PlotInputMatrix();
                PlotOutputMatrix();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        // Update internal segment parameter whenever user selection changes
        private void nupdnSegment_ValueChanged(object sender, EventArgs e)
        {
            segment = (int)(nupdnSegment.Value);
            // Keeps slack from exceeding segment whenever segment changes.
            nupdnSlack.Maximum = segment;
            if (chkPreview.Checked)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                PerformCOW();
                PlotInputMatrix();
                PlotOutputMatrix();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        // Update internal slack parameter whenever user selection changes
        private void nupdnSlack_ValueChanged(object sender, EventArgs e)
        {
            slack = (int)(nupdnSlack.Value);
            if (chkPreview.Checked)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                PerformCOW();
                PlotInputMatrix();
                PlotOutputMatrix();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Turning preview on shows the plots and doubles the height plus room for the buttons: 270
        /// * 2 + 25 + 5 = 570. Turning it off hides them and returns to 270.
        /// </summary>
        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (chkPreview.Checked)
            {
                tableLayoutPanel1.Visible = true;
                Height = (this.MinimumSize.Height * 2) + btnOK.Height + 5;

                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Correlation Optimized Warping transformation on data, please wait...", 0);
                app.Refresh();
                PerformCOW();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
            else
            {
                tableLayoutPanel1.Visible = false;
                Height = this.MinimumSize.Height;
            }
        }

        /// <summary>
        /// A column or row range change recomputes the limits and revalidates the input (which also
        /// previews). Other changes re-run the preview, but not for a mixed selection.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // 1. Update maximum segment and slack supported
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // Limits are only recomputed for a non-null selection; an empty one keeps the previous
            // limits.
            if (selectedMatrix != null)
            {
                SetMaxValues();
            }

            // 2. Enable/ Disable ok button
            if (selectedRange is MatrixColumnRange || selectedRange is MatrixRowRange)
            {
                // ValidateUserInput already re-runs the preview, so this branch must not run it
                // again.
                ValidateUserInput();
            }
            else if (!unscDataSelector.IsMixedSelection && chkPreview.Checked)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Correlation Optimized Warping transformation on data, please wait...", 0);
                app.Refresh();
                PerformCOW();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }

        /// <summary>
        /// Refreshes inputMatrix before auditing so the log names the matrix currently selected. No
        /// warping happens here; the result is whatever the last PerformCOW call left in
        /// outputMatrix. The wait cursor and status text are left for the caller to clear.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            inputMatrix = unscDataSelector.GetMatrix();
            app.SetStatusBarText("Applying Correlation Optimized Warping transformation on data, please wait...", 0);
            app.Refresh();
            app.Audit(GetUserLogString());
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Takes the result from the clicked button, which the designer sets to Cancel.
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void ShowHelp()
        {
            app.ShowHelp(@"Transform\Cow", "transformationdlg.htm");
        }

        /// <summary>
        /// KeyPreview is enabled, so F1 reaches this handler even while a child control has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    ShowHelp();
                    break;
            }
        }
        #endregion

        // Dialog movement & double click maximization control over window (Overridden fn)
        // Needs to be a SEPARATE REGION, because it's an override!
        #region Overridden Function

        protected override void WndProc(ref Message m)
        {
            // While expanded, a Move system command is swallowed; the low four bits of wParam are
            // masked off because Windows uses them internally.
            if (isMaximized)
            {
                if (m.Msg == WM_SYSCOMMAND)
                {
                    int wParam = (m.WParam.ToInt32() & 0xFFF0);
                    if (wParam == SC_MOVE)
                    {
                        // Cancel the move
                        return;
                    }
                }
            }

            // A click on the caption Help button opens help and is not passed to the base class,
            // which skips the default help handling.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                // Help button
                ShowHelp();
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // Switch between fill screen and default frmTransform size
                if (isMaximized == false)
                {
                    // Expanding saves the current bounds and fixes the border so the stretched
                    // form cannot be resized; restoring brings back the bounds and the sizable
                    // border.
                    restoreRect = this.Bounds;
                    Bounds = Screen.PrimaryScreen.WorkingArea;
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
                }
                else
                {
                    Bounds = restoreRect;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Auto;
                }

                isMaximized = !isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                IntPtr sysMenu = m.LParam;

                // The high word of lParam is non-zero when the popup is the system menu; wParam is
                // that menu's handle, whose Move item is greyed while expanded.
                if (sysMenu.ToInt32() >> 16 != 0)
                {
                    int enabled = MF_ENABLED;

                    if (isMaximized)
                        enabled = MF_GRAYED | MF_DISABLED;

                    EnableMenuItem(m.WParam, SC_MOVE, enabled);
                }
            }
            else
                base.WndProc(ref m);
        }
        #endregion

        #region Windows Form Designer generated code function

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when disposing is true, then lets the base Form
            // release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each numeric control gets its Value before its ValueChanged handler is attached, so
        /// building the form runs no handler or preview. The minimum size 440 by 270 is the
        /// collapsed height used when preview is off.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            chkPreview = new System.Windows.Forms.CheckBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            grpParameters = new System.Windows.Forms.GroupBox();
            lblSegmentSuggested = new System.Windows.Forms.Label();
            lblSlackSuggested = new System.Windows.Forms.Label();
            nupdnSlack = new ELROTIA.Interfaces.NumericControl();
            nupdnSegment = new ELROTIA.Interfaces.NumericControl();
            lblReferenceSample = new System.Windows.Forms.Label();
            nupdnReferenceSample = new ELROTIA.Interfaces.NumericControl();
            unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            tableLayoutPanel1.SuspendLayout();
            grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nupdnSlack).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nupdnSegment).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nupdnReferenceSample).BeginInit();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(220, 472);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 25);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(135, 472);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 25);
            btnOK.TabIndex = 6;
            btnOK.Text = "&OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // chkPreview
            // 
            chkPreview.AutoSize = true;
            chkPreview.Location = new System.Drawing.Point(11, 187);
            chkPreview.Name = "chkPreview";
            chkPreview.Size = new System.Drawing.Size(92, 17);
            chkPreview.TabIndex = 4;
            chkPreview.Text = "&Preview result";
            chkPreview.UseVisualStyleBackColor = true;
            chkPreview.CheckedChanged += new System.EventHandler(chkPreview_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(grpOriginalSpectra, 0, 0);
            tableLayoutPanel1.Controls.Add(grpTransformedSpectra, 0, 1);
            tableLayoutPanel1.Location = new System.Drawing.Point(11, 213);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            tableLayoutPanel1.TabIndex = 5;
            // 
            // grpOriginalSpectra
            // 
            grpOriginalSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            grpOriginalSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            grpOriginalSpectra.Location = new System.Drawing.Point(3, 3);
            grpOriginalSpectra.Name = "grpOriginalSpectra";
            grpOriginalSpectra.Size = new System.Drawing.Size(404, 119);
            grpOriginalSpectra.TabIndex = 0;
            grpOriginalSpectra.TabStop = false;
            grpOriginalSpectra.Text = "Original Spectra";
            // 
            // grpTransformedSpectra
            // 
            grpTransformedSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            grpTransformedSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            grpTransformedSpectra.Location = new System.Drawing.Point(3, 128);
            grpTransformedSpectra.Name = "grpTransformedSpectra";
            grpTransformedSpectra.Size = new System.Drawing.Size(404, 119);
            grpTransformedSpectra.TabIndex = 1;
            grpTransformedSpectra.TabStop = false;
            grpTransformedSpectra.Text = "Transformed Spectra";
            // 
            // grpParameters
            // 
            grpParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            grpParameters.Controls.Add(lblSegmentSuggested);
            grpParameters.Controls.Add(lblSlackSuggested);
            grpParameters.Controls.Add(nupdnSlack);
            grpParameters.Controls.Add(nupdnSegment);
            grpParameters.ForeColor = System.Drawing.SystemColors.ControlText;
            grpParameters.Location = new System.Drawing.Point(11, 118);
            grpParameters.Name = "grpParameters";
            grpParameters.Size = new System.Drawing.Size(410, 60);
            grpParameters.TabIndex = 3;
            grpParameters.TabStop = false;
            grpParameters.Text = "Cow parameters";
            // 
            // lblSegmentSuggested
            // 
            lblSegmentSuggested.AutoSize = true;
            lblSegmentSuggested.Location = new System.Drawing.Point(6, 26);
            lblSegmentSuggested.Name = "lblSegmentSuggested";
            lblSegmentSuggested.Size = new System.Drawing.Size(104, 13);
            lblSegmentSuggested.TabIndex = 0;
            lblSegmentSuggested.Text = "&Segment suggested:";
            // 
            // lblSlackSuggested
            // 
            lblSlackSuggested.AutoSize = true;
            lblSlackSuggested.Location = new System.Drawing.Point(222, 26);
            lblSlackSuggested.Name = "lblSlackSuggested";
            lblSlackSuggested.Size = new System.Drawing.Size(89, 13);
            lblSlackSuggested.TabIndex = 2;
            lblSlackSuggested.Text = "S&lack suggested:";
            // 
            // nupdnSlack
            // 
            nupdnSlack.Location = new System.Drawing.Point(321, 24);
            nupdnSlack.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nupdnSlack.Name = "nupdnSlack";
            nupdnSlack.Size = new System.Drawing.Size(72, 20);
            nupdnSlack.TabIndex = 3;
            nupdnSlack.Value = new decimal(new int[] { 1, 0, 0, 0 });
            nupdnSlack.ValueChanged += new System.EventHandler(nupdnSlack_ValueChanged);
            // 
            // nupdnSegment
            // 
            nupdnSegment.Location = new System.Drawing.Point(123, 24);
            nupdnSegment.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            nupdnSegment.Name = "nupdnSegment";
            nupdnSegment.Size = new System.Drawing.Size(72, 20);
            nupdnSegment.TabIndex = 1;
            nupdnSegment.Value = new decimal(new int[] { 5, 0, 0, 0 });
            nupdnSegment.ValueChanged += new System.EventHandler(nupdnSegment_ValueChanged);
            // 
            // lblReferenceSample
            // 
            lblReferenceSample.AutoSize = true;
            lblReferenceSample.Location = new System.Drawing.Point(12, 96);
            lblReferenceSample.Name = "lblReferenceSample";
            lblReferenceSample.Size = new System.Drawing.Size(96, 13);
            lblReferenceSample.TabIndex = 1;
            lblReferenceSample.Text = "&Reference sample:";
            // 
            // nupdnReferenceSample
            // 
            nupdnReferenceSample.Location = new System.Drawing.Point(114, 95);
            nupdnReferenceSample.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nupdnReferenceSample.Name = "nupdnReferenceSample";
            nupdnReferenceSample.Size = new System.Drawing.Size(66, 20);
            nupdnReferenceSample.TabIndex = 2;
            nupdnReferenceSample.Value = new decimal(new int[] { 1, 0, 0, 0 });
            nupdnReferenceSample.ValueChanged += new System.EventHandler(nupdnReferenceSample_ValueChanged);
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
            unscDataSelector.Location = new System.Drawing.Point(11, 12);
            unscDataSelector.Name = "unscDataSelector";
            unscDataSelector.SelectedColumnRange = null;
            unscDataSelector.SelectedRowRange = null;
            unscDataSelector.Size = new System.Drawing.Size(410, 75);
            unscDataSelector.TabIndex = 0;
            // 
            // frmCOW
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(432, 506);
            Controls.Add(unscDataSelector);
            Controls.Add(lblReferenceSample);
            Controls.Add(grpParameters);
            Controls.Add(nupdnReferenceSample);
            Controls.Add(chkPreview);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            HelpButton = true;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(440, 270);
            Name = "frmCOW";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Correlation Optimized Warping";
            Shown += new System.EventHandler(OnShown);
            KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
            Load += new System.EventHandler(frmCOW_Load);
            tableLayoutPanel1.ResumeLayout(false);
            grpParameters.ResumeLayout(false);
            grpParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nupdnSlack).EndInit();
            ((System.ComponentModel.ISupportInitialize)nupdnSegment).EndInit();
            ((System.ComponentModel.ISupportInitialize)nupdnReferenceSample).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Controls

        private Button btnCancel;
        private Button btnOK;
        private IContainer components;
        private CheckBox chkPreview;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox grpOriginalSpectra;
        private GroupBox grpTransformedSpectra;
        private NumericControl nupdnReferenceSample;
        private NumericControl nupdnSlack;
        private NumericControl nupdnSegment;
        private GroupBox grpParameters;
        private Label lblSegmentSuggested;
        private Label lblSlackSuggested;
        private Label lblReferenceSample;
        /// <summary>
        /// Supplies the matrix and optional row and column ranges; every computation re-reads its
        /// current state instead of caching it.
        /// </summary>
        private UnscDataSelector unscDataSelector;

        //End of controls used
        #endregion
    }
}
