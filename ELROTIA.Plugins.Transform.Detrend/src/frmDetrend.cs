/*
 * A modal dialog lets the user pick a matrix and row/column ranges, choose a polynomial order,
 * check that the choice is usable and optionally preview the detrended data before pressing OK.
 * Selection and order changes feed ValidateUserInput, which records the control holding an error
 * in hHnd, enables or disables OK, shows an error tooltip and, while preview is checked, calls
 * PerformDetrend and replots both viewers. PerformDetrend runs the wrapper on the selected
 * submatrix, then builds outputMatrix from the transformed data and stamps its name and
 * pretreatment metadata through SetAllMetadata. The OK handler does not run the transform itself:
 * OutputMatrix holds the result of the most recent PerformDetrend call, and WasPreviewChecked
 * tells the caller whether preview was on.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;
using ELROTIA.Components;

#endregion

namespace ELROTIA.Plugins.Transform
{
    public partial class frmDetrend : System.Windows.Forms.Form
    {
        #region Win32 API

        /// <summary>
        /// Win32 message, hit-test and menu-flag values; WndProc compares incoming messages against
        /// some of them and passes the MF_* flags to EnableMenuItem.
        /// </summary>
        private const int HTCAPTION = 0x2;
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_INITMENUPOPUP = 0x0117;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        private const int HTHELP = 21;

        /// <summary>
        /// Enables or greys one menu item; WndProc calls it by command ID to grey Move in the
        /// window menu while the dialog is in its own maximized state.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        #endregion Win32 API

        private IApplication app;
        private DetrendWrapper wrapper;
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;
        /// <summary>
        /// Whole matrix behind the selector, re-read by PerformDetrend and on OK; it supplies the
        /// name, metadata, ranges and full size used for the output and the audit text.
        /// </summary>
        private IMatrix inputMatrix;
        /// <summary>
        /// Selected part of the matrix; null means there is nothing usable, and both validation
        /// stages fail in that case.
        /// </summary>
        private IMatrix selectedMatrix;
        /// <summary>
        /// Result exposed to the caller; null when the selector holds an error or the order is not
        /// below the column count.
        /// </summary>
        private IMatrix outputMatrix;
        /// <summary>
        /// Raw wrapper result for selectedMatrix with its headers copied; the transformed-spectra
        /// plot shows it.
        /// </summary>
        private IMatrix transformedData;
        /// <summary>
        /// Index lists passed to CopySubsetMatrix; only filled when at least one range is selected.
        /// </summary>
        private List<int> rowRange;
        private List<int> columnRange;
        /// <summary>
        /// Control that currently holds a validation error, or null when input is valid. It also
        /// gates the checks: both validation stages run only while it is null.
        /// </summary>
        private Control hHnd;
        /// <summary>
        /// Tracks the custom maximize toggled by a caption double-click in WndProc; restoreRect
        /// keeps the bounds to return to.
        /// </summary>
        private bool isMaximized;

        /// <summary>
        /// Starts at 2, matching the designer's initial value; the numeric control allows 1 to 4.
        /// </summary>
        private int polynomialOrder = 2;
        /// <summary>
        /// Label written into the pretreatment metadata, the origin text and the audit log.
        /// </summary>
        private string transformation = "Detrend";
        private string creator = string.Empty;
        private string version = string.Empty;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = string.Empty;
        private Rectangle restoreRect = Rectangle.Empty;

        /// <summary>
        /// Stays null until PerformDetrend produces a result.
        /// </summary>
        public IMatrix OutputMatrix
        {
            get { return outputMatrix; }
        }

        public bool WasPreviewChecked
        {
            get { return chkPreview.Checked; }
        }

        /// <summary>
        /// Both viewers come from the plugin manager by the nickname "line". The casts here and in
        /// InitializePlotControls throw if the plugin is not an IMatrixViewer Control. The form
        /// starts with the preview panel hidden and at its minimum height.
        /// </summary>
        public frmDetrend(IApplication mainApp, int columnCount, string Creator, string Version)
        {
            InitializeComponent();

            app = mainApp; creator = Creator; version = Version;

            this.plotControlForOriginalSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            this.plotControlForTransformedSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");

            InitializePlotControls();

            wrapper = new DetrendWrapper();

            tableLayoutPanel1.Visible = false;
            this.Height = this.MinimumSize.Height;
        }

        /// <summary>
        /// The handlers are attached after Initialize, so any selection events raised while the
        /// selector initializes are not handled. Without a project, the selector and OK stay
        /// disabled.
        /// </summary>
        private void frmDetrend_Load(object sender, EventArgs e)
        {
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
            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
            nupdnPolynomialOrder.ValueChanged += new EventHandler(nupdnPolynomialOrder_ValueChanged);
        }

        /// <summary>
        /// First validation once the form is visible; hHnd is still null, so the selector checks
        /// run along with the order check.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            ValidateUserInput(unscDataSelector);
        }

        /// <summary>
        /// Checking grows the form to make room for the two plots, runs the transform and plots the
        /// input and output. Unchecking only hides the panel and restores the minimum height; the
        /// last result is kept.
        /// </summary>
        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (chkPreview.Checked)
            {
                tableLayoutPanel1.Visible = true;
                this.Height = this.MinimumSize.Height + 270 + btnOK.Height + 5;

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                app.SetStatusBarText("Applying De-trending transformation on data, please wait...", 0);
                app.Refresh();

                PerformDetrend();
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
        /// Re-reads the whole matrix so the audit text uses its current name and size. Setting
        /// DialogResult closes the modal dialog.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            inputMatrix = unscDataSelector.GetMatrix();

            app.SetStatusBarText("Applying De-trending transformation on data, please wait...", 0);
            app.Refresh();

            app.Audit(GetUserLogString());
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = ((Button)sender).DialogResult;
        }

        /// <summary>
        /// An error held by a control other than the selector or the order control is only shown
        /// again. Example: order 3 with 3 selected columns puts the error on the order control;
        /// changing to 2 clears hHnd, 2 &lt; 3 passes and OK is enabled.
        /// </summary>
        private void nupdnPolynomialOrder_ValueChanged(object sender, EventArgs e)
        {
            polynomialOrder = (int)nupdnPolynomialOrder.Value;

            if (hHnd != null && hHnd != nupdnPolynomialOrder && hHnd != unscDataSelector)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                // Clearing hHnd lets the order check run again. An error on the selector re-runs
                // the selection checks too, because they run only when the selector is passed.
                Control source = hHnd == unscDataSelector ? (Control)unscDataSelector : nupdnPolynomialOrder;
                hHnd = null;
                ValidateUserInput(source);
            }
        }

        /// <summary>
        /// A column-range change always clears the error and revalidates. Other range changes do so
        /// only when the selection is not mixed; otherwise only selectedMatrix is refreshed.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);

            if (selectedRange is MatrixColumnRange)
            {
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }
            else if (!unscDataSelector.IsMixedSelection)
            {
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }
        }

        private void ShowHelp()
        {
            app.ShowHelp(@"Transform\Detrend", @"transformationdlg.htm");
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                ShowHelp();
        }

        /// <summary>
        /// SetMatrix may receive null when the selection is invalid.
        /// </summary>
        private void PlotInputMatrix()
        {
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }

        private void PlotOutputMatrix()
        {
            plotControlForTransformedSpectra.SetMatrix(transformedData);
        }

        /// <summary>
        /// Both viewers are read-only and fill their group boxes, the original above the
        /// transformed one.
        /// </summary>
        private void InitializePlotControls()
        {
            plotControlForOriginalSpectra.SetReadonly(true);
            System.Windows.Forms.Control ctrl = (System.Windows.Forms.Control)plotControlForOriginalSpectra;
            ctrl.Dock = DockStyle.Fill;
            grpOriginalSpectra.Controls.Add(ctrl);

            plotControlForTransformedSpectra.SetReadonly(true);
            System.Windows.Forms.Control ctrl1 = (System.Windows.Forms.Control)plotControlForTransformedSpectra;
            ctrl1.Dock = DockStyle.Fill;
            grpTransformedSpectra.Controls.Add(ctrl1);
        }

        /// <summary>
        /// Re-reads both matrices, then transforms only when a selection exists and the selector
        /// holds no error. Example: order 2 with 5 selected columns runs the wrapper; order 4 with
        /// 4 columns leaves both results null.
        /// </summary>
        public void PerformDetrend()
        {
            inputMatrix = unscDataSelector.GetMatrix();

            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);

            if (selectedMatrix != null && hHnd != unscDataSelector)
            {
                if (polynomialOrder < selectedMatrix.GetSize(1))
                {
                    transformedData = wrapper.Detrend(selectedMatrix, polynomialOrder);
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

            // With no ranges selected, the transformed data becomes the output. Every input
            // metadata key except "internalname" is copied, and each row and column range is
            // recreated as a new object with the same name, color and range text.
            if (transformedData != null)
            {
                if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
                {
                    outputMatrix = transformedData;

                    Dictionary<string, string> metadata = inputMatrix.GetAllMetadata();
                    foreach (string keyStr in metadata.Keys)
                    {
                        if (keyStr.CompareTo("internalname") != 0)
                            outputMatrix.SetMetadata(keyStr, metadata[keyStr]);
                    }

                    List<MatrixRowRange> rowRanges = inputMatrix.GetRowRanges();
                    foreach (MatrixRowRange rowRange in rowRanges)
                    {
                        MatrixRowRange newRange = new MatrixRowRange();
                        newRange.Name = rowRange.Name;
                        newRange.Color = rowRange.Color;
                        newRange.NamewithRange = rowRange.NamewithRange;
                        newRange.Range = rowRange.Range;
                        outputMatrix.AddRange(newRange);
                    }

                    List<MatrixColumnRange> colRanges = inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange colRange in colRanges)
                    {
                        MatrixColumnRange newRange = new MatrixColumnRange();
                        newRange.Name = colRange.Name;
                        newRange.Color = colRange.Color;
                        newRange.NamewithRange = colRange.NamewithRange;
                        newRange.Range = colRange.Range;

                        outputMatrix.AddRange(newRange);
                    }
                }
                else
                {
                    // With only one range selected, the other dimension uses every index from
                    // zero. For example, 10 input rows give 0 to 9.
                    if (unscDataSelector.SelectedRowRange == null)
                    {
                        rowRange = new List<int>();
                        for (int i = 0; i < inputMatrix.GetSize(0); i++)
                        {
                            rowRange.Add(i);
                        }
                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else if (unscDataSelector.SelectedColumnRange == null)
                    {
                        columnRange = new List<int>();
                        for (int i = 0; i < inputMatrix.GetSize(1); i++)
                        {
                            columnRange.Add(i);
                        }
                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        rowRange = (List<int>)unscDataSelector.SelectedRowRange.GetList();
                        columnRange = (List<int>)unscDataSelector.SelectedColumnRange.GetList();
                    }
                    // The output is built by inputMatrix.CopySubsetMatrix from the transformed
                    // data and the two index lists.
                    outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
                }
            }

            // The name gets a suffix; for example, "Spectra" becomes "Spectra_Detrend".
            if (outputMatrix != null)
            {
                outputMatrix.SetName(inputMatrix.GetName() + "_Detrend");
                SetAllMetadata();
            }
        }

        /// <summary>
        /// Writes the source link, a numbered pretreatment entry and a readable origin summary onto
        /// outputMatrix; it is only called once outputMatrix and inputMatrix are set.
        /// </summary>
        private void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());

            int nRow = (int)inputMatrix.GetSize(0);
            int nCol = (int)inputMatrix.GetSize(1);

            string rowRangeStr = string.Empty;
            string colRangeStr = string.Empty;

            // Ranges are written as 1-based text. An unselected dimension of 50 rows gives "1-50".
            if (unscDataSelector.SelectedRowRange == null)
            {
                rowRangeStr = ("1-" + nRow.ToString());
            }
            else
            {
                rowRangeStr = unscDataSelector.SelectedRowRange.Range;
            }

            if (unscDataSelector.SelectedColumnRange == null)
            {
                colRangeStr = ("1-" + nCol.ToString());
            }
            else
            {
                colRangeStr = unscDataSelector.SelectedColumnRange.Range;
            }

            // The count continues from an existing "numpretreat" key; in the whole-matrix case
            // this includes keys copied from the input. A stored "2" becomes 3 and writes
            // "pretreatment3"; with no key, 1 and "pretreatment1" are used.
            Dictionary<string, string> metadata = outputMatrix.GetAllMetadata();
            int numPretreat = 1;

            if ((metadata != null) && (metadata.ContainsKey("numpretreat")) && (int.TryParse(metadata["numpretreat"], out numPretreat)))
                numPretreat++;

            outputMatrix.SetMetadata("numpretreat", numPretreat.ToString());
            string pretreatmentKey = "pretreatment" + numPretreat.ToString();

            // Semicolon-separated KEY=value pairs. ROWS and COLS are the full input size, not the
            // selection. URS comes last with no trailing semicolon, e.g.
            // "…POLORDER=2;URS=Polynomial Order : 2".
            string value = "TRANS=" + transformation + ";" + "CREATOR=" + creator + ";" + "VERSION=" + version + ";" +
                                "ROWRANGE=" + rowRangeStr + ";" + "COLRANGE=" + colRangeStr + ";" + "ROWS=" + nRow + ";" +
                                "COLS=" + nCol + ";" + "POLORDER=" + polynomialOrder + ";";

            string msgStr = "Polynomial Order : " + polynomialOrder;
            value += "URS=" + msgStr;

            outputMatrix.SetMetadata(pretreatmentKey, value);

            // Uses the output's size and the local time when the entry is written.
            string origin = "Name : " + outputMatrix.GetName() + Environment.NewLine +
                                "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                                "Applied Transformation : " + transformation + Environment.NewLine +
                                "Polynomial Order : " + polynomialOrder + Environment.NewLine;

            outputMatrix.SetMetadata("origin", origin);
        }

        /// <summary>
        /// Returns empty when no matrix was read. Otherwise it gives one audit line, e.g. "Applied
        /// Detrend transformation on "X";Row range : 1-10;Column range : 1-20;Polynomial Order :
        /// 2".
        /// </summary>
        private string GetUserLogString()
        {
            if (inputMatrix == null) return string.Empty;

            string logStr = string.Empty;
            logStr = logStr + "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"";
            logStr = logStr + ";Row range : " + ((unscDataSelector.SelectedRowRange == null) ? ("1-" + inputMatrix.GetSize(0)) : unscDataSelector.SelectedRowRange.Range);
            logStr = logStr + ";Column range : " + ((unscDataSelector.SelectedColumnRange == null) ? ("1-" + inputMatrix.GetSize(1)) : unscDataSelector.SelectedColumnRange.Range);
            logStr = logStr + ";Polynomial Order : " + polynomialOrder;

            return logStr;
        }

        /// <summary>
        /// Runs two stages. The selector stage, only when passed the selector with no error held,
        /// rejects a missing, non-numeric or incomplete selection. The order stage, only if no
        /// error is held yet, requires the order to be below the selected column count. The result
        /// sets OK and the tooltip, and preview is refreshed either way, since PerformDetrend
        /// itself nulls its results on error.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            if (hHnd == null && control == unscDataSelector)
            {
                // Processes pending window messages before the selection state is read.
                Application.DoEvents();

                if (selectedMatrix == null)
                {
                    hHnd = control;
                    errorText = "There are not enough samples/variables" + "\n" + "to perform De-trending transformation";
                }
                else if (!Matrix.IsDouble(selectedMatrix) || Matrix.IsMissing(selectedMatrix))
                {
                    hHnd = control;
                    errorText = "The selection has non-numeric data or missing values." + "\n" + "De-trending transformation cannot be applied on this data.";
                }
                else
                {
                    hHnd = null;
                }
            }

            if (hHnd == null)
            {
                if (selectedMatrix == null)
                {
                    hHnd = control;
                    errorText = "There are not enough samples/variables" + "\n" + "to perform De-trending transformation";
                }
                else if (polynomialOrder >= selectedMatrix.GetSize(1))
                {
                    hHnd = control;
                    errorText = "Polynomial order must be less than" + "\n" + "number of variables selected" + "\n" + "to perform Detrending.";
                }
                else
                {
                    hHnd = null;
                }
            }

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

            if (chkPreview.Checked)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                app.SetStatusBarText("Applying De-trending transformation on data, please wait...", 0);
                app.Refresh();

                PerformDetrend();
                PlotInputMatrix();
                PlotOutputMatrix();

                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }

        /// <summary>
        /// Messages handled here are not passed to base.WndProc, so the default behaviour for those
        /// messages does not run. A WM_NCLBUTTONDOWN that is not on the help button falls through
        /// to the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // The custom maximize fills the primary screen's working area and locks resizing;
                // the second double-click restores the saved bounds and the sizable border.
                if (!isMaximized)
                {
                    restoreRect = this.Bounds;

                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else
                {
                    this.Bounds = restoreRect;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.SizeGripStyle = SizeGripStyle.Auto;
                }

                isMaximized = !isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                int enabled;
                IntPtr lParam = m.LParam;
                // A non-zero high word of lParam marks the window menu. Only then is Move enabled,
                // or greyed while maximized so the filled dialog cannot be dragged.
                if ((lParam.ToInt32() >> 16) != 0)
                {
                    enabled = MF_ENABLED;

                    if (isMaximized)
                        enabled = MF_DISABLED | MF_GRAYED;

                    EnableMenuItem(m.WParam, SC_MOVE, enabled);
                }
            }
            else
                base.WndProc(ref m);
        }
    }
}
