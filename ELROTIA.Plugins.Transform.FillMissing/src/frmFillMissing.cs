using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// FillMissing  class allows users to fill missing values in Matrix.
    /// </summary>
    public partial class frmFillMissing : Form
    {
        /// <summary>
        /// Gets the matrix produced by the FillMissing transformation.
        /// </summary>
        public IMatrix OutputMatrix { get { return outputMatrix; }}
        /// <summary>
        /// Gets whether the preview was checked.
        /// </summary>
        public bool WasPreviewChecked { get { return chkPreview.Checked; } }
        /// <summary>
        /// This variable holds the application handle.
        /// </summary>
        private IApplication app;
        /// <summary>
        /// A wrapper class which provides a bridge between DLL library and this plugin.
        /// </summary>
        private FillMissingWrapper wrapper;
        /// <summary>
        /// These controls actually plots the rows of the matrix as line plot.
        /// </summary>
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;
        /// <summary>
        /// Variables to hold input matrix, selected matrix and processed matrix from our Reader class.
        /// </summary>
        private IMatrix inputMatrix, selectedMatrix, outputMatrix, transformedData;

        /// <summary>
        /// Zero-based row and column indices of the selection within inputMatrix.
        /// </summary>
        private List<int> rowRange, columnRange;

        /// <summary>
        /// Index into cmbMethod.Items: 0 is principal component, 1 is row/column mean. It goes to
        /// the wrapper as-is and also indexes Items for the display text.
        /// </summary>
        private int method;
        /// <summary>
        /// Variable to hold transformation, creator and version string.
        /// </summary>
        private string transformation = "FillMissing", creator = string.Empty, version = string.Empty;
        /// <summary>
        /// Variables for constant values
        /// </summary>
        private const int HTCAPTION = 0x0002;
        /// <summary>
        /// Win32 message, hit-test and menu flag values used by WndProc; they must match the user32
        /// definitions.
        /// </summary>
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_INITMENUPOPUP = 0x117;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        private const int HTHELP = 0x15;
        /// <summary>
        /// Import user32.dll to make form Unresizable only in maximized mode
        /// </summary>
        [DllImport("user32.dll")]
        static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);
        /// <summary>
        /// GUI Related variables.
        /// </summary>
        private int scale = 1;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        /// <summary>
        /// The control the current validation error is attached to; null means no error.
        /// ValidateUserInput reruns the data checks only while this is null, so handlers clear it
        /// before asking for a fresh check.
        /// </summary>
        Control hHnd;
        string errorText = string.Empty;
        private Rectangle restoreRect = Rectangle.Empty;
        /// <summary>
        /// Tracks the dialog's own double-click maximize; WindowState is not changed by it.
        /// </summary>
        private bool isMaximized;
        /// <summary>
        /// Default Constructor
        /// </summary>
        public frmFillMissing(IApplication mainApp, string Creator, string Version)
        {
            InitializeComponent();

            app = mainApp;
            creator = Creator;
            version = Version;

            plotControlForOriginalSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            // Both viewers come from the same nickname. Each call must yield its own control,
            // since adding one Control to a second group box moves it out of the first.
            plotControlForTransformedSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");

            InitializePlotControls();
            //Initialize the FillMissing wrapper class object
            wrapper = new FillMissingWrapper();
            // The preview panel stays hidden and the form at minimum height until preview is
            // checked.
            tableLayoutPanel1.Visible = false;
            this.Height = this.MinimumSize.Height;
        }
        /// <summary>
        /// Form load event handler will actually initialize all form data and register all user controls.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // Without an open project the selector is left uninitialized and OK stays disabled.
            if (app.GetProject() != null)
            {
                unscDataSelector.Initialize(app);
            }
            else
            {
                unscDataSelector.Enabled = false;
                btnOK.Enabled = false;
            }
            // Index 0 matches the default of method, which is only updated in OnMethodChange.
            cmbMethod.SelectedIndex = 0;
            chkPreview.Checked = false;
            // Handlers are attached after the initial SelectedIndex and Checked assignments, so
            // those assignments do not trigger validation before the selector is set up.
            unscDataSelector.RangeSelectionChanged += unscDataSelector_RangeSelectionChanged;
            cmbMethod.SelectedIndexChanged += OnMethodChange;
            chkScale.CheckedChanged += OnScaleChange;
        }
        private void OnShown(object sender, EventArgs e)
        {
            // The first check waits until the form is shown, so an error balloon has a visible
            // control to point at.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            ValidateUserInput(unscDataSelector);
        }
        /// <summary>
        // Event to catch when user selections change in the matrix. 
        // Variable selectedMatrix which holds user selected data will store this in happens.
        /// Also, we need to check whether user has actually selected rows or columns only. 
        /// If yes, don't transform it and keep the olf variable intact.
        /// This is because, if we don't have row or column range then 
        /// we dont have the IDE to put transformed result back in the matrix
        /// </summary>
        /// <param name="selectedRange"></param>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedRange is MatrixColumnRange)
            {
                // Clearing hHnd lets ValidateUserInput rerun the data checks for the new
                // selection.
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }
            else
            {
                // A mixed row selection leaves hHnd and the previous validation result untouched.
                if (!unscDataSelector.IsMixedSelection)
                {
                    hHnd = null;
                    ValidateUserInput(unscDataSelector);
                }
            }
        }

        private void OnMethodChange(object sender, EventArgs e)
        {
            method = this.cmbMethod.SelectedIndex;
            // If another control holds the error, validate against that control so its balloon is
            // shown again. Changing the method never clears an error raised by the selector.
            if((hHnd != null) && (hHnd != cmbMethod))
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(cmbMethod);
            }
        }

        private void OnScaleChange(object sender, EventArgs e)
        {
            if (chkScale.Checked)
            {
                scale = 1;
            }
            else
            {
                scale = 0;
            }
            if ((hHnd != null) && (hHnd != chkScale))
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(chkScale);
            }
        }
        /// <summary>
        /// When we click on OK button this piece of code gets executed
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            inputMatrix = unscDataSelector.GetMatrix();
            app.SetStatusBarText("Applying FillMissing on data, please wait...", 0);
            app.Refresh();
            // Needs inputMatrix from the line above; GetUserLogString returns an empty string
            // while it is null.
            app.Audit(GetUserLogString());
            // Setting DialogResult closes the modal dialog.
            DialogResult = (sender as Button).DialogResult;
        }
        /// <summary>
        /// When cancel is pressed simply return dialog results
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = (sender as Button).DialogResult;
        }
        /// <summary>
        /// On preview : If user wants to see plot of the filled matrix then plot the result matrix.
        /// </summary>
        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            // If user checks preview then prior to all validate data.
            if (chkPreview.Checked)
            {
                if((hHnd != null) && (hHnd != chkPreview))
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(chkPreview);
                }
                tableLayoutPanel1.Visible = true;
                // A maximized form keeps its size.
                if (WindowState != FormWindowState.Maximized)
                {
                    // With the designer values this is 240 + 270 + 25 + 5 = 540 pixels, room for
                    // the preview panel and the buttons below it.
                    this.Height = this.MinimumSize.Height + 270 + btnOK.Height + 5;
                }
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // Filling runs only when validation passed; otherwise transformedData is null and
                // the output viewer is given null.
                if (btnOK.Enabled)
                {
                    app.SetStatusBarText("Applying FillMissing on data, please wait...", 0);
                    app.Refresh();
                    ApplyFillMissing();
                }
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
        /// On pressing F1 on any control, show the help contents
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }
        /// <summary>
        /// Show help by pressing F1
        /// </summary>
        private void ShowHelp()
        {
            app.ShowHelp(@"Transform\Missing value imputation", "fillmissingdlg.htm");
        }
        /// <summary>
        /// Checks the amount of missing data: 1 if a row has more missing than non-missing values,
        /// 2 if nothing is missing, 3 if every row is entirely missing, otherwise 0.
        /// </summary>
        private int HasMoreMissingData(IMatrix matrix)
        {
            // GetSize values are cast to int for the counting loops.
            int o = (int)matrix.GetSize(0);
            int p = (int)matrix.GetSize(1);
            int[] in_cnt = new int[o];
            int r, c, sum, j, k, z;
            for (r = 0; r < o; r++)
            {
                sum = 0;
                for (c = 0; c < p; c++)
                {
                    if (matrix.IsNAN(new long[2] { r, c }))
                    {
                        sum += 1;
                    }
                        
                }
                in_cnt[r] = sum;
            }
            j = 0; k = 0;
            for (z = 0; z < o; z++)
            {
                // Integer division: with p = 5, p / 2 is 2, so a row with 2 missing passes and a
                // row with 3 missing returns 1 at once. With p = 4, a row with exactly 2 missing
                // still passes.
                if (in_cnt[z] > p / 2 && in_cnt[z] <= p)
                    return (1);
                else if (in_cnt[z] == 0)
                    j += 1;
                else if (in_cnt[z] == p)
                    k += 1;
            }
            // With no rows (o = 0), j equals o, so an empty selection is reported as 2, nothing
            // missing. Zero columns gives the same result because every count is 0.
            if (j == o)
                return (2);
            else if (k == o)
                return (3);
            return 0;
        }
        /// <summary>
        /// Plot the selected/entire matrix
        /// </summary>
        private void PlotInputMatrix()
        {
            // show new plot
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }
        /// <summary>
        /// Plot the transformed matrix
        /// </summary>
        private void PlotOutputMatrix()
        {
            //show new plot
            plotControlForTransformedSpectra.SetMatrix(transformedData);
        }
        /// <summary>
        /// All PlotControls must be set to read-only and docked before adding it to the group
        /// </summary>
        private void InitializePlotControls()
        {
            plotControlForOriginalSpectra.SetReadonly(true);
            Control ctrl = (Control)plotControlForOriginalSpectra;
            ctrl.Dock = DockStyle.Fill;
            grpOriginalSpectra.Controls.Add(ctrl);

            plotControlForTransformedSpectra.SetReadonly(true);
            Control ctrl1 = (Control)plotControlForTransformedSpectra;
            ctrl1.Dock = DockStyle.Fill;
            grpTransformedSpectra.Controls.Add(ctrl1);
        }
        /// <summary>
        /// This function is there to do actual transformation using the wrapper 
        /// which our C library exposes
        /// </summary>
        public void ApplyFillMissing()
        {
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null)
            {
                // Only double data is filled; validation already rejects non-numeric selections.
                if (selectedMatrix.GetDataType() == DataType.Double)
                {
                    transformedData = wrapper.FillMissing(selectedMatrix, method, scale);
                    // Headers are copied so the filled block keeps the selection's row and column
                    // labels.
                    Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                    Matrix.CopyRowHeaders(selectedMatrix, transformedData);
                    // Return types 2 and 3 only raise a status warning; the filled result is still
                    // used.
                    if(wrapper.returnType == 2)
                    {
                        app.SetStatusBarTextBlink("Data table has more missing entries. Results will be unstable", 0);
                    }
                    if(wrapper.returnType == 3)
                    {
                        app.SetStatusBarTextBlink("Rows with all data missing will not be filled", 0);
                    }
                }
            }
            if (transformedData != null)
            {
                // No row or column range means the whole matrix was selected. The filled result
                // becomes the output, and only metadata and named ranges are carried over.
                if ((unscDataSelector.SelectedRowRange == null) && (unscDataSelector.SelectedColumnRange == null))
                {
                    outputMatrix = transformedData;
                    var tmpDictionary = inputMatrix.GetAllMetadata();
                    foreach (string key in tmpDictionary.Keys)
                    {
                        // The input's internalname is not copied; the input's identity is stored
                        // under "source" instead.
                        if (key.CompareTo("internalname") != 0)
                        {
                            outputMatrix.SetMetadata(key, tmpDictionary[key]);
                        }
                    }
                    // Each range is rebuilt field by field so the output holds its own range
                    // objects.
                    var rowRanges = inputMatrix.GetRowRanges(); // need to copy
                    foreach (MatrixRowRange range in rowRanges)
                    {
                        MatrixRowRange matrixRowRange = new MatrixRowRange();
                        matrixRowRange.Name = range.Name;
                        matrixRowRange.Color = range.Color;
                        matrixRowRange.NamewithRange = range.NamewithRange;
                        matrixRowRange.Range = range.Range;
                        outputMatrix.AddRange(matrixRowRange);
                    }
                    var columnRanges = inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange range in columnRanges)
                    {
                        MatrixColumnRange matrixColumnRange = new MatrixColumnRange();
                        matrixColumnRange.Name = range.Name;
                        matrixColumnRange.Color = range.Color;
                        matrixColumnRange.NamewithRange = range.NamewithRange;
                        matrixColumnRange.Range = range.Range;
                        outputMatrix.AddRange(matrixColumnRange);
                    }

                }
                else
                {
                    // A missing range is expanded to every zero-based index of that dimension,
                    // e.g. 4 rows give 0, 1, 2, 3, so CopySubsetMatrix always receives both lists.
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
                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
                }
            }
            if (outputMatrix != null)
            {
                outputMatrix.SetName(inputMatrix.GetName() + "_FillMissing");

                // Must follow SetName, because the origin text written there reads
                // outputMatrix.GetName().
                SetAllMetadata();
            }
        }

        private void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            var rows = inputMatrix.GetSize(0);
            var columns = inputMatrix.GetSize(1);
            var rowString = string.Empty;
            var columnString = string.Empty;
            if (unscDataSelector.SelectedRowRange == null)
            {
                // Without a range the whole dimension is recorded 1-based, e.g. 10 rows give
                // "1-10", while the index lists used for copying are zero-based.
                rowString = "1-" + rows.ToString();
            }
            else
            {
                rowString = unscDataSelector.SelectedRowRange.Range;
            }

            if (unscDataSelector.SelectedColumnRange == null)
            {
                columnString = "1-" + columns.ToString();
            }
            else
            {
                columnString = unscDataSelector.SelectedColumnRange.Range;
            }

            var metaData = outputMatrix.GetAllMetadata();
            // Counts this treatment: an existing "numpretreat" of 2 becomes 3 and the entry is
            // stored under "pretreatment3"; without one it is 1. When metadata was copied from the
            // input, the count continues from the input's.
            int numPreTreat = 1;

            if (metaData != null)
            {
                if (metaData.ContainsKey("numpretreat"))
                {
                    if (int.TryParse(metaData["numpretreat"], out numPreTreat))
                    {
                        numPreTreat++;
                    }
                }
            }

            outputMatrix.SetMetadata("numpretreat", numPreTreat.ToString());
            var key = "pretreatment" + numPreTreat.ToString();
            // Key=value pairs separated by semicolons. METHOD is the combo box index and SCALE is
            // 0 or 1; URS is appended last, without a trailing semicolon.
            var value = "TRANS=" + transformation + ";CREATOR=" + creator + ";VERSION=" + version + ";ROWRANGE=" + rowString + ";COLRANGE=" + columnString + ";ROWS=" + rows + ";COLS=" + columns + ";METHOD=" + method + ";SCALE=" + scale + ";";
            var userReadableString = "Method : " + cmbMethod.Items[method] + ", Scale : " + scale;
            value += "URS=" + userReadableString;
            outputMatrix.SetMetadata(key, value);
            // DateTime.Now.ToString() uses the current culture's format.
            var origin = "Name : " + outputMatrix.GetName() + System.Environment.NewLine + "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + System.Environment.NewLine + "Created : " + System.DateTime.Now.ToString() + System.Environment.NewLine + "Applied Transformation : " + transformation + System.Environment.NewLine
                            + "Method : " + cmbMethod.Items[method] + System.Environment.NewLine
                            + "Scale : " + scale + System.Environment.NewLine;

            outputMatrix.SetMetadata("origin", origin);
        }

        private string GetUserLogString()
        {
            if (inputMatrix == null)
            {
                return string.Empty;
            }
            var userLogString = string.Empty;
            userLogString += "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"";
            // Ranges default to the whole 1-based dimension, as in the metadata.
            userLogString += ";Row range : " + (unscDataSelector.SelectedRowRange == null ? "1-" + inputMatrix.GetSize(0) : unscDataSelector.SelectedRowRange.Range);
            userLogString += ";Column range : " + (unscDataSelector.SelectedColumnRange == null ? "1-" + inputMatrix.GetSize(1) : unscDataSelector.SelectedColumnRange.Range);
            userLogString += ";Method : " + cmbMethod.Items[method];
            userLogString += ";Scale : " + scale;
            return userLogString;
        }
        /// <summary>
        /// This function should be called from whereever there are any changes in the parameters of the 
        /// plugin.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // Pending window messages are processed first, so handlers for queued events can run
            // inside this call.
            Application.DoEvents();
            // Data checks run only for calls from the selector with no pending error. Calls from
            // the method box, scale box or preview only refresh the OK button, the balloon and the
            // preview.
            if ((hHnd == null) && (control == unscDataSelector))
            {
                if (selectedMatrix == null)
                {
                    hHnd = control;
                    errorText = "There are not enough samples/variables to perform FillMissing transformation";
                }
                else if (!Matrix.IsDouble(selectedMatrix))
                {
                    hHnd = control;
                    errorText = "The selection has non-numeric data.\nFillMissing cannot be applied on this data.";
                }
                else
                {
                    // 2 means nothing missing, 1 means a row has more missing than present values,
                    // 3 means every row is empty. Each of these blocks OK.
                    var isMissing = HasMoreMissingData(selectedMatrix);
                    if (isMissing == 2)
                    {
                        hHnd = unscDataSelector;
                        errorText = "The selection does not contain any missing data.\nFillMissing cannot be applied on this.";
                    }
                    else if (isMissing == 1)
                    {
                        hHnd = unscDataSelector;
                        errorText = "One or more rows have more missing data\nthan non-missing. FillMissing cannot\nbe applied on this.";
                    }
                    else if (isMissing == 3)
                    {
                        hHnd = unscDataSelector;
                        errorText = "The selection does not contain any data.\nFillMissing cannot be applied on this.";
                    }
                    else
                    {
                        hHnd = null;
                    }
                }
            }

            //Detect if there are errors in your user selection and display one balloon with tooltip in the GUI
            if (hHnd != null)
            {
                btnOK.Enabled = false;
                // Dropping the last result keeps the preview from showing filled data for a
                // selection that failed validation.
                transformedData = null;
                unscToolTipControl.Show(hHnd, 1, errorText, "Error", System.Windows.Forms.ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
                hHnd = null;
            }

            //If user wants to preview results then do real time processing
            if (chkPreview.Checked)
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                if (btnOK.Enabled)
                {
                    app.SetStatusBarText("Applying FillMissing on data, please wait...", 0);
                    app.Refresh();
                    ApplyFillMissing();
                }
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }
        /// <summary>
        /// Shows help from the caption help button and keeps the form fixed in place while maximized.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Clicking the caption help button shows help directly. The message is not passed to
            // base, so context-help mode is not entered.
            if (m.Msg == WM_NCLBUTTONDOWN && m.WParam.ToInt32() == HTHELP)
            {
                ShowHelp();
            }//Making form unresizable when its maximized
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                if (!isMaximized)
                {
                    // Bounds are saved before resizing so the next double-click can restore them.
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
                // A nonzero high word of lParam means the popup is the window menu. Move is grayed
                // there while the dialog is in its own maximized state.
                if (m.LParam.ToInt32() >> 16 != 0)
                {
                    int value = MF_ENABLED;
                    if (isMaximized)
                        value = MF_GRAYED | MF_DISABLED;
                    EnableMenuItem(m.WParam, SC_MOVE, value);
                }
            }
            else
            {
                // Only messages not handled above reach the base class.
                base.WndProc(ref m);
            }
        }
        /// <summary>
        /// Dispose unmanaged code objects properly
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
