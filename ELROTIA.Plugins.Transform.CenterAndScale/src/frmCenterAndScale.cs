/*
 * Runs a dialog where the user picks a data range and a centering method, a scaling method or
 * Spherize, checks that choice, can preview the original and transformed data, and builds a named
 * output matrix that carries a pretreatment record in its metadata. Each control handler stores
 * its choice in centerType, scaleType or spherize and then calls ValidateUserInput, which keeps
 * the pending error's control in hHnd and enables or disables OK to match. PerformCenterAndScale
 * passes the selection and the three codes to CenterAndScaleWrapper, then either uses the result
 * as it is or copies it into a subset of the input matrix, and SetAllMetadata stamps the result.
 * The OK button only reads the input, writes an audit entry and closes, so OutputMatrix holds a
 * result only after PerformCenterAndScale has run, either from the preview or from a caller.
 * WndProc handles the caption Help button and a caption double-click, which switches the form
 * between its saved bounds and the screen's working area.
 */
using System;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Collections.Generic;
using System.Drawing;
using ELROTIA.Components;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ELROTIA.Plugins.Transform
{
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
    public partial class frmCenterAndScale : Form
    {
        /// <summary>
        /// Win32 values for hit-test codes, menu-item flags and the Move system command, used by
        /// WndProc. MF_BYCOMMAND and MF_ENABLED are both zero, so passing MF_ENABLED alone still
        /// makes EnableMenuItem treat SC_MOVE as a command id.
        /// </summary>
        private const int HTCAPTION = 0x2;
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        private const int SC_MOVE = 0xF010;

        /// <summary>
        /// Window messages that WndProc checks. HTHELP is the hit-test code for the caption Help
        /// button, which appears because the designer sets HelpButton to true.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_INITMENUPOPUP = 0x117;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        private const int HTHELP = 0x15;

        /// <summary>
        /// Called from WndProc to grey out or re-enable the Move entry of the window menu.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>
        /// centerType and scaleType hold the SelectedIndex of their combo boxes (0 to 3), and
        /// spherize holds 0 or 1. They go to the wrapper and into metadata as plain numbers, and
        /// they index the combos' Items for readable labels, so they must stay within those lists.
        /// Their default of 0 matches the constructor's first selections.
        /// </summary>
        private int centerType;
        private int scaleType;
        private int spherize;

        /// <summary>
        /// transformation is the name written into the TRANS= entry, the origin text, the audit
        /// line and the output-name suffix.
        /// </summary>
        private IApplication app;
        private CenterAndScaleWrapper wrapper;
        private string transformation = "CenterAndScale";
        private string creator = String.Empty;
        private string version = String.Empty;

        /// <summary>
        /// Two viewer plugins, fetched by nickname, one docked in each preview group box.
        /// </summary>
        private IMatrixViewer plotControlForOriginalSpectra = null;
        private IMatrixViewer plotControlForTransformedSpectra = null;

        /// <summary>
        /// inputMatrix is the whole matrix behind the selector and selectedMatrix is only the
        /// chosen range. transformedData is the wrapper's result for that range, and outputMatrix
        /// is what callers receive. rowRange and columnRange are index lists, filled only when a
        /// subset is copied.
        /// </summary>
        private IMatrix inputMatrix;
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;
        private IMatrix transformedData;        
        private List<int> rowRange;
        private List<int> columnRange;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        /// <summary>
        /// hHnd is the control that currently shows the error tooltip, or null when there is no
        /// error, and errorText is that error's message. Only the data selector is ever stored in
        /// hHnd, so once an error is pending, combo changes show it again on the selector.
        /// </summary>
        private string errorText = string.Empty;
        private Control hHnd = null;
        /// <summary>
        /// These hold the bounds restored by the second caption double-click, and whether the form
        /// is currently enlarged.
        /// </summary>
        private Rectangle restoreRect = Rectangle.Empty;
        private bool isMaximized = false;


        /// <summary>
        /// This is null until PerformCenterAndScale produces a result, and it is null again after a
        /// run on a non-numeric or empty selection.
        /// </summary>
        public IMatrix OutputMatrix { get { return outputMatrix; } }
        public bool WasPreviewChecked { get { return chkPreview.Checked; } }

        /// <summary>
        /// The combo selections are set before Load hooks the SelectedIndexChanged handlers, so
        /// setting them runs no validation. InitializePlotControls needs both viewers fetched
        /// first. The preview panel starts hidden and the form starts at its minimum height of 260.
        /// </summary>
        public frmCenterAndScale(IApplication mainApp, string Creator, string Version)
        {
            InitializeComponent();
            
            app = mainApp;
            cmbCenter.SelectedIndex = 0;
            cmbScale.SelectedIndex = 0;
            chkPreview.Checked = false;
            
            creator = Creator;
            version = Version;

            this.plotControlForOriginalSpectra =
                (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");

            this.plotControlForTransformedSpectra =
                (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");

            InitializePlotControls();
            wrapper = new CenterAndScaleWrapper();
            this.tableLayoutPanel1.Visible = false;
            this.Height = this.MinimumSize.Height;
        }

        /// <summary>
        /// Without an open project, the data selector and OK are disabled. The handlers are
        /// attached here, after the constructor has made its initial selections.
        /// </summary>
        private void frmCenterAndScale_Load(object sender, EventArgs e)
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

            this.unscDataSelector.RangeSelectionChanged += 
                new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);

            this.chkSpheredata.CheckedChanged += new EventHandler(this.chkSpheredata_CheckedChanged);
            this.cmbCenter.SelectedIndexChanged += new EventHandler(this.OnCenterChanged);
            this.cmbScale.SelectedIndexChanged += new EventHandler(this.OnScaleChanged);            
        }

        /// <summary>
        /// Validating as the data selector once the form is visible means an empty or non-numeric
        /// selection disables OK from the start.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            this.ValidateUserInput(unscDataSelector);
        }

        /// <summary>
        /// This step does not transform anything. It refreshes inputMatrix so the audit line from
        /// GetUserLogString names the current matrix, and then setting DialogResult closes the
        /// modal dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.inputMatrix = this.unscDataSelector.GetMatrix();
            app.SetStatusBarText("Applying Center and Scale transformation on data, please wait...");
            app.Refresh();
            app.Audit(this.GetUserLogString());
            this.DialogResult = (sender as Button).DialogResult;
        }
        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// Opening the preview makes the form 260 + 270 + 25 + 5 = 560 tall, using the designer's
        /// 25-pixel OK button, and then computes and plots both matrices. Closing it only hides the
        /// panel and shrinks the form back to 260. The plots are left in place.
        /// </summary>
        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkPreview.Checked)
            {
                this.tableLayoutPanel1.Visible = true;
                this.Height = this.MinimumSize.Height + 270 + this.btnOK.Height + 5;
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Center and Scale transformation on data, please wait...");
                app.Refresh();
                PerformCenterAndScale();
                PlotInputMatrix();            
                PlotOutputMatrix();
                app.SetStatusBarText("");
                app.Refresh();
            }
            else
            {
                this.tableLayoutPanel1.Visible = false;
                this.Height = this.MinimumSize.Height;
            }
        }
        
        /// <summary>
        /// Turning Spherize on resets both combos to index 0. When that changes the index it fires
        /// OnCenterChanged and OnScaleChanged, so centerType and scaleType become 0 as well.
        /// </summary>
        private void chkSpheredata_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkSpheredata.Checked)
            {
                this.cmbCenter.SelectedIndex = 0;
                this.cmbScale.SelectedIndex = 0;
                this.cmbCenter.Enabled = false;
                this.cmbScale.Enabled = false;
                this.spherize = 1;
                this.lblScale.Enabled = false;
                this.lblCenter.Enabled = false;
            }
            else
            {
                this.cmbCenter.Enabled = true;
                this.cmbScale.Enabled = true;
                this.lblScale.Enabled = true;
                this.lblCenter.Enabled = true;
                this.spherize = 0;
            }

            // The data selector and this box are excluded here, so their errors are cleared and
            // the selection is re-validated as data.
            if (hHnd != null && hHnd != chkSpheredata && hHnd != unscDataSelector)
            {
                // Because hHnd can only be the data selector or null, this branch does not run in
                // practice. Every toggle clears hHnd and fully re-checks the selection.
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }
        }

        /// <summary>
        /// The new index is stored first, so that validation and the preview see it. If an error is
        /// pending, it is shown again on the selector. Otherwise validating as the combo runs only
        /// the Spherize-with-missing-values check and then refreshes the preview.
        /// </summary>
        private void OnCenterChanged(object sender, EventArgs e)
        {
            centerType = this.cmbCenter.SelectedIndex;
            if (hHnd != null && hHnd != cmbCenter)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(cmbCenter);
            }
        }

        private void OnScaleChanged(object sender, EventArgs e)
        {
            scaleType = this.cmbScale.SelectedIndex;
            if (hHnd != null && hHnd != cmbScale)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(cmbScale);
            }
        }

        /// <summary>
        /// The selection is read again first, because validation and the preview work from
        /// selectedMatrix. A column-range change always clears the error and re-validates. For any
        /// other range this happens only when the selector does not report a mixed selection;
        /// otherwise the previous error and OK state stay as they are.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);

            if (selectedRange is MatrixColumnRange)
            {
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }
            else if (!this.unscDataSelector.IsMixedSelection)
            {
                hHnd = null;
                ValidateUserInput(unscDataSelector);
            }
        }

        /// <summary>
        /// F1 works while any child control has focus, because the designer sets KeyPreview.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                this.ShowHelp();
        }

        private void ShowHelp()
        {
            this.app.ShowHelp("Transform\\Center and Scale", "transformationdlg.htm");
        }

        /// <summary>
        /// selectedMatrix may be null here after a non-numeric selection, since
        /// PerformCenterAndScale clears it.
        /// </summary>
        private void PlotInputMatrix()
        {
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }

        /// <summary>
        /// transformedData is null when the last run was not done on numeric data.
        /// </summary>
        private void PlotOutputMatrix()
        {
            plotControlForTransformedSpectra.SetMatrix(transformedData);
        }

        /// <summary>
        /// Each plugin is cast to Control, so the viewer must also be a WinForms control. It is
        /// made read-only and fills its group box.
        /// </summary>
        private void InitializePlotControls()
        {
            plotControlForOriginalSpectra.SetReadonly(true);
            Control ctrlOriginalPot = (Control)plotControlForOriginalSpectra;
            ctrlOriginalPot.Dock = DockStyle.Fill;
            this.grpOriginalSpectra.Controls.Add(ctrlOriginalPot);

            plotControlForTransformedSpectra.SetReadonly(true);
            Control ctrlTransformedPlot = (Control)plotControlForTransformedSpectra;
            ctrlTransformedPlot.Dock = DockStyle.Fill;
            this.grpTransformedSpectra.Controls.Add(ctrlTransformedPlot);
        }

        /// <summary>
        /// Both matrices are read again from the selector, so each call works on the current
        /// selection and not on earlier state.
        /// </summary>
        public void PerformCenterAndScale()
        {
            this.inputMatrix = unscDataSelector.GetMatrix();
            this.selectedMatrix = unscDataSelector.GetSelectedMatrix(false);

            // An empty or non-numeric selection clears the result, the output and the selection
            // together, so the preview shows nothing and OutputMatrix returns null.
            if (this.selectedMatrix != null && Matrix.IsDouble(this.selectedMatrix))
            {
                transformedData = wrapper.CenterAndScale(this.selectedMatrix,
                    this.spherize, this.centerType, this.scaleType);
                // Row and column headers come from the selection, so the transformed values keep
                // the labels of the rows and columns they came from.
                Matrix.CopyColumnHeaders(this.selectedMatrix, transformedData);
                Matrix.CopyRowHeaders(this.selectedMatrix, transformedData);
            }
            else
            {
                this.transformedData = null;
                this.outputMatrix = null;
                this.selectedMatrix = null;
            }

            if (this.transformedData != null)
            {
                // When no range is chosen on either axis, the transformed data becomes the output
                // directly. It inherits every metadata key except "internalname", which
                // SetAllMetadata records as "source" instead.
                if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
                {
                    this.outputMatrix = transformedData;
                    Dictionary<string, string> matrixMetadata = inputMatrix.GetAllMetadata();

                    foreach (string strKey in matrixMetadata.Keys)
                    {
                        if (strKey.CompareTo("internalname") != 0)
                            outputMatrix.SetMetadata(strKey, matrixMetadata[strKey]);
                    }

                    // Each row and column range is rebuilt as a new object, copying name, color,
                    // display name and range, rather than adding the input's own range objects.
                    List<MatrixRowRange> rowRanges = inputMatrix.GetRowRanges();

                    foreach (MatrixRowRange mrr in rowRanges)
                    {
                        MatrixRowRange rowRange = new MatrixRowRange();

                        rowRange.Name = mrr.Name;
                        rowRange.Color = mrr.Color;
                        rowRange.NamewithRange = mrr.NamewithRange;
                        rowRange.Range = mrr.Range;

                        outputMatrix.AddRange(rowRange);
                    }

                    List<MatrixColumnRange> columnRanges = inputMatrix.GetColumnRanges();

                    foreach (MatrixColumnRange mcr in columnRanges)
                    {
                        MatrixColumnRange columnRange = new MatrixColumnRange();

                        columnRange.Name = mcr.Name;
                        columnRange.Color = mcr.Color;
                        columnRange.NamewithRange = mcr.NamewithRange;
                        columnRange.Range = mcr.Range;

                        outputMatrix.AddRange(columnRange);
                    }
                }
                else
                {
                    // An axis with no chosen range is filled with every index from 0 to size minus
                    // 1. For example, a column range on a 5-row matrix gives rowRange {0,1,2,3,4}.
                    // The transformed data and both index lists then go to
                    // inputMatrix.CopySubsetMatrix, whose return value becomes the output.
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

                        for (int j = 0; j < inputMatrix.GetSize(1); j++)
                            columnRange.Add(j);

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

            if (this.outputMatrix != null)
            {
                // The output is named after the whole input matrix, for example "Spectra" becomes
                // "Spectra_CenterAndScale", whether or not a subset was chosen.
                outputMatrix.SetName(inputMatrix.GetName() + "_CenterAndScale");
                SetAllMetadata();
            }
        }

        /// <summary>
        /// Adds the source, the pretreatment count, a pretreatment entry and a readable origin text
        /// to outputMatrix. Both outputMatrix and inputMatrix must be set before this runs.
        /// </summary>
        private void SetAllMetadata()
        {            
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());

            int numrows = (int)inputMatrix.GetSize(0);
            int numcols = (int)inputMatrix.GetSize(1);

            string rowrange = string.Empty;
            string colrange = string.Empty;

            // Ranges are written 1-based. A missing range becomes "1-" plus the size, for example
            // "1-100" for 100 rows, and otherwise the range's own Range text is used.
            if (unscDataSelector.SelectedRowRange == null)
                rowrange = "1-" + numrows.ToString();
            else
                rowrange = unscDataSelector.SelectedRowRange.Range;

            if (unscDataSelector.SelectedColumnRange == null)
                colrange = "1-" + numcols.ToString();
            else
                colrange = unscDataSelector.SelectedColumnRange.Range;

            Dictionary<string, string> metadata = outputMatrix.GetAllMetadata();

            // The count starts at 1 when there is no "numpretreat" key. An existing "2" becomes 3,
            // giving the group "pretreatment3". An existing value that does not parse leaves
            // TryParse's 0, so the group is "pretreatment0".
            int numPretreat = 1;

            if (metadata != null)
            {
                if (metadata.ContainsKey("numpretreat"))
                {
                    if (Int32.TryParse(metadata["numpretreat"], out numPretreat))
                        numPretreat += 1;
                }
            }

            outputMatrix.SetMetadata("numpretreat", numPretreat.ToString());
            string group = "pretreatment" + numPretreat.ToString();
            // The entry is a list of KEY=value pairs separated by semicolons. CENTER, SCALE and
            // SPH are the numeric codes, for example CENTER=1;SCALE=1;SPH=0 for Mean with Standard
            // deviation, and the final URS pair holds the readable labels.
            string details = "TRANS=" + transformation + ";CREATOR=" + creator +
                ";VERSION=" + version + ";ROWRANGE=" + rowrange + ";COLRANGE=" + colrange +
                ";ROWS=" + numrows + ";COLS=" + numcols +
                ";CENTER=" + centerType + ";SCALE=" + scaleType +
                ";SPH=" + spherize + ";" ;
            string userString = "Center : " + this.cmbCenter.Items[centerType] +
                ", Scale : " + this.cmbScale.Items[scaleType] +
                ", Spherize : " + spherize;
            details += "URS=" + userString;                
            outputMatrix.SetMetadata(group, details);

            // The origin is a multi-line summary using the output's own name and size and the
            // local time of creation.
            string origin = "Name : " + outputMatrix.GetName()
                + Environment.NewLine
                + "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1)
                + Environment.NewLine
                + "Created : " + DateTime.Now.ToString()
                + Environment.NewLine
                + "Applied Transformation : " + transformation
                + Environment.NewLine
                + "Center : " + this.cmbCenter.Items[centerType]
                + Environment.NewLine
                + "Scale : " + this.cmbScale.Items[scaleType]
                + Environment.NewLine
                + "Spherize : " + spherize
                + Environment.NewLine;

            outputMatrix.SetMetadata("origin", origin);
        }

        /// <summary>
        /// Returns an empty string when OK found no input matrix. Otherwise it returns entries
        /// separated by semicolons, using the same 1-based range defaults as SetAllMetadata.
        /// </summary>
        private string GetUserLogString()
        {
            if (this.inputMatrix == null)
                return string.Empty;

            string userLogString = string.Empty;
            userLogString += "Applied " + transformation + " transformation on \"" +
                this.inputMatrix.GetName() + "\"";
            userLogString += ";Row range : " + (unscDataSelector.SelectedRowRange == null ? "1-" + this.inputMatrix.GetSize(0) :
                unscDataSelector.SelectedRowRange.Range);
            userLogString += ";Column range : " + (unscDataSelector.SelectedColumnRange == null ? "1-" + this.inputMatrix.GetSize(1) :
                unscDataSelector.SelectedColumnRange.Range);            
            userLogString += ";Center : " + this.cmbCenter.Items[centerType];
            userLogString += ";Scale : " + this.cmbScale.Items[scaleType];
            userLogString += ";Spherize : " + spherize;
            return userLogString;
        }

        /// <summary>
        /// Data checks run only when the data selector is validated with no error pending. The
        /// Spherize-with-missing-values check runs for every control, so toggling Spherize also
        /// reports it. While no matrix is selected, only the data selector reports an error.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // Returning here also skips the preview refresh, so nothing is recomputed while no
            // selection exists.
            if (this.selectedMatrix == null && control != this.unscDataSelector)
                return;

            if (this.hHnd == null && control== this.unscDataSelector)
            {
                if (this.selectedMatrix == null)
                {
                    this.hHnd = control;
                    this.errorText = "There are not enough samples/variables to perform Center and Scale transformation";
                }
                else if (!Matrix.IsDouble(this.selectedMatrix))
                {
                    this.hHnd = control;
                    this.errorText = "The selection has non-numeric data.\nCenter and Scale transformation cannot be\napplied on this data.";
                }
                else if (this.chkSpheredata.Checked && Matrix.IsMissing(this.selectedMatrix))
                {
                    this.hHnd = control;
                    this.errorText = "Spherize cannot be applied on data having missing values" ;
                }
                else
                    this.hHnd = null;
            }

            // IsMissing never receives null here. For any other control, selectedMatrix was
            // checked above. For the selector, a null matrix already set hHnd or came in with hHnd
            // set.
            if (this.hHnd == null && this.chkSpheredata.Checked && Matrix.IsMissing(this.selectedMatrix))
            {
                this.hHnd = this.unscDataSelector;
                this.errorText = "Spherize cannot be applied on data having missing values";
            }

            // The error tooltip is attached to hHnd and OK stays disabled. A clean pass re-enables
            // OK.
            if (this.hHnd != null)
            {                
                this.btnOK.Enabled = false;
                unscToolTipControl.Show(this.hHnd, 1, this.errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                this.btnOK.Enabled = true;
                this.hHnd = null;
            }

            // The preview is refreshed after every validation, even while an error is shown. For
            // non-numeric data, PerformCenterAndScale clears the output, so the plots go empty.
            if (this.chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Center and Scale transformation on data, please wait...");
                app.Refresh();
                PerformCenterAndScale();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("");
                app.Refresh();
            }
        }

        /// <summary>
        /// The three messages handled here do not reach base.WndProc, so their default processing
        /// is replaced. Every other message is passed on.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                //If not maximized
                if (!isMaximized)
                {
                    // The current bounds are saved before the form is enlarged to the primary
                    // screen's working area, so the next double-click can restore them. Any
                    // non-client double-click toggles the size, not only one on the caption.
                    restoreRect = this.Bounds;
                    this.Bounds = Screen.PrimaryScreen.WorkingArea;

                    //We do not want user to resize the form!!!
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;

                    //Remove the size grip as well!!!
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else //If Maximized
                {
                    this.Bounds = restoreRect;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.SizeGripStyle = SizeGripStyle.Auto;
                }

                //Inverse the isMaximized Boolean
                isMaximized = !isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                IntPtr hMenu = m.LParam;
                // For WM_INITMENUPOPUP, a nonzero high word of LParam marks the window menu, and
                // the menu handle itself arrives in WParam, which is what EnableMenuItem is given.
                // Move is greyed out while the form is enlarged and enabled otherwise.
                if (hMenu.ToInt32() >> 16 != 0) 
                {
                    int bEnableMenuItemToMove = MF_ENABLED;
                    if (isMaximized)
                        bEnableMenuItemToMove = MF_GRAYED | MF_DISABLED;

                    EnableMenuItem(m.WParam, SC_MOVE, bEnableMenuItemToMove);
                }             
            }

            else
                base.WndProc(ref m);
        }
    }
}
