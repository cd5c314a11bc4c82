/*
 * Implements a dialog for applying baseline offset and/or linear baseline correction to a data
 * selection, with an optional preview of the original and transformed spectra. The two method
 * check boxes map to an integer type code in SetBaselineMethod. Each input change passes through
 * ValidateUserInput, which records the control holding an error in hHnd, enables or disables OK,
 * and reruns PerformBaselineTransform and both plots while preview is checked.
 * PerformBaselineTransform sends the selection to BaselineWrapper, builds outputMatrix, and calls
 * SetAllMetadata to record the pretreatment. OK only audits and closes; OutputMatrix holds
 * whatever the last PerformBaselineTransform call produced. WndProc adds the caption help button,
 * a double-click maximize toggle, and blocking of moves while maximized.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    public partial class frmBaseline : Form
    {
        /// <summary>
        /// Called from WndProc to gray out or re-enable the Move command of the window menu.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>
        /// Win32 message, hit-test, menu-flag and system-command values, compared against incoming
        /// messages in WndProc or passed to EnableMenuItem.
        /// </summary>
        private const int HTCAPTION			= 0x02;
		private const int MF_BYCOMMAND		= 0x00;
		private const int MF_ENABLED		= 0x00;
		private const int MF_GRAYED			= 0x01;
		private const int MF_DISABLED		= 0x02;

		private const int SC_MOVE			= 0xF010;
		private const int WM_NCLBUTTONDOWN	= 0xA1;
		private const int WM_SYSCOMMAND		= 0x112;
		private const int WM_INITMENUPOPUP	= 0x117;
		private const int WM_NCLBUTTONDBLCLK= 0xA3;
		private const int HTHELP            = 21;
        /// <summary>
        /// firstVariable and lastVariable mirror the two end-variable controls, whose minimum is 1,
        /// and ValidateUserInput compares them. They stay 0 until a ValueChanged handler,
        /// SetMaxForVariables or PerformBaselineTransform sets them. variableCount is the column
        /// count used as both controls' Maximum.
        /// </summary>
        private int firstVariable;
        private int lastVariable;
        private int variableCount;

        IApplication app;
        /// <summary>
        /// Performs the actual offset and linear correction computations on matrices.
        /// </summary>
        BaselineWrapper wrapper = null;
        /// <summary>
        /// Two viewer plugins, each requested from the plugin manager under the nickname "line" and
        /// docked into one of the preview group boxes.
        /// </summary>
        IMatrixViewer plotControlForOriginalSpectra;
        IMatrixViewer plotControlForTransformedSpectra;
        /// <summary>
        /// inputMatrix is the whole matrix from the selector and selectedMatrix the selected part
        /// handed to the wrapper. transformedData is the wrapper's result. outputMatrix is what
        /// OutputMatrix exposes.
        /// </summary>
        IMatrix inputMatrix;
        IMatrix selectedMatrix;
        IMatrix outputMatrix;
        IMatrix transformedData;
        /// <summary>
        /// Index lists passed to CopySubsetMatrix; a side without a selected range gets every index
        /// from 0 to its size minus 1.
        /// </summary>
        List<int> rowRange;
        List<int> columnRange;
        /// <summary>
        /// Method code kept by SetBaselineMethod: 1 offset only, 2 linear only, 3 both, 4 neither.
        /// It starts at 1 because the constructor leaves only the offset box checked.
        /// </summary>
        private int type = 1;
        /// <summary>
        /// transformation, creator and version are written into the pretreatment metadata, and
        /// transformation also into the audit text.
        /// </summary>
        private string transformation = "Baseline";
        private string creator = string.Empty;
        private string version = string.Empty;
        /// <summary>
        /// Shows the error balloon next to the control stored in hHnd.
        /// </summary>
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = string.Empty;
        /// <summary>
        /// hHnd is the control currently flagged with an error, or null when the input is valid.
        /// Handlers re-validate that control first, so an existing error stays where it is until
        /// its own cause changes.
        /// </summary>
        private Control hHnd = null;
        /// <summary>
        /// State for the caption double-click toggle: whether the form fills the working area, and
        /// the bounds to return to.
        /// </summary>
        private bool isMaximized = false;
        private Rectangle restoreRect = Rectangle.Empty;
        /// <summary>
        /// Null until a transform succeeds; set back to null whenever PerformBaselineTransform
        /// cannot produce a result.
        /// </summary>
        public IMatrix OutputMatrix
        {
            get { return this.outputMatrix; }
        }

        public bool WasPreviewChecked
        {
            get { return this.chkPreview.Checked; }
        }

        /// <summary>
        /// The end-variable ValueChanged handlers and the method CheckedChanged handlers are only
        /// attached in Load. Because of that, setting Maximum, Value and the check states here
        /// triggers no validation, preview or SetBaselineMethod call. The last variable defaults to
        /// variableCnt, so the initial range spans all columns.
        /// </summary>
        public frmBaseline(IApplication mainApp, int variableCnt, string Creator, string Version)
        {
            InitializeComponent();
            app = mainApp;
            variableCount = variableCnt;

            this.nupdnSecondVariable.Maximum = variableCount;
            this.nupdnFirstVariable.Maximum = variableCount;
            this.nupdnSecondVariable.Value = variableCount;
            this.chkLinearBaselineCorrection.Checked = false;
            grpBaselineCorrectionVariables.Enabled = false;
            this.chkPreview.Checked = false;
            creator = Creator;
            version = Version;
            // Each result is cast to IMatrixViewer here and to Control in InitializePlotControls,
            // so the plugin must implement both.
            plotControlForOriginalSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            plotControlForTransformedSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            
            InitializePlotControls();
            wrapper = new BaselineWrapper();

            // The preview area starts hidden and the form collapses to its minimum height;
            // chkPreview_CheckedChanged reverses both.
            tableLayoutPanel1.Visible = false;
            this.Height = this.MinimumSize.Height;
        }

        /// <summary>
        /// Without an open project the selector is not initialized, and both the selector and OK
        /// stay disabled. The handlers attached below are wired only after the constructor's
        /// programmatic changes.
        /// </summary>
        private void frmBaseline_Load(object sender, EventArgs e)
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

            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
            chkLinearBaselineCorrection.CheckedChanged += new EventHandler(chkLinearBaselineCorrection_CheckedChanged);
            chkBaselineOffset.CheckedChanged += new EventHandler(chkBaselineOffset_CheckedChanged);
            nupdnFirstVariable.ValueChanged += new EventHandler(nupdnFirstVariable_ValueChanged);
            nupdnSecondVariable.ValueChanged += new EventHandler(nupdnSecondVariable_ValueChanged);
        }
        private void OnShown(object sender, EventArgs e)
        {
            // Runs after Load has initialized the selector. When a selection exists, the end
            // variables reset to 1 and the selection's column count. Validating the selector then
            // sets or clears any selection error.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null)
            {
                variableCount = (int)selectedMatrix.GetSize(1);
                SetMaxForVariables();
            }
            ValidateUserInput(this.unscDataSelector);
        }
        /// <summary>
        /// Enabling the linear method also enables the end-variable inputs. If an error is held by
        /// some other visible, enabled control, that control is re-checked; otherwise the method
        /// group is validated. Example: after both boxes were unchecked, hHnd is grpMethod.
        /// Checking this box then gives type 2, clears hHnd and validates grpMethod. With both
        /// variables at 1, the error moves to nupdnFirstVariable.
        /// </summary>
        private void chkLinearBaselineCorrection_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkLinearBaselineCorrection.Checked == true)
            {                         
                grpBaselineCorrectionVariables.Enabled = true;
            }
            else
            {
                grpBaselineCorrectionVariables.Enabled = false;
            }
            SetBaselineMethod();

            if (hHnd != null && hHnd.Enabled && hHnd.Visible && hHnd != grpMethod)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(grpMethod);
            }
        }
        /// <summary>
        /// Same re-validation pattern as the linear box; only the type code changes here.
        /// </summary>
        private void chkBaselineOffset_CheckedChanged(object sender, System.EventArgs e)
        {
            SetBaselineMethod();

            if (hHnd != null && hHnd.Enabled && hHnd.Visible && hHnd != grpMethod)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(grpMethod);
            }
        }
        /// <summary>
        /// Does not itself run the transform, so OutputMatrix reflects the last
        /// PerformBaselineTransform call. inputMatrix is refreshed so the audit text names the
        /// current matrix. Setting DialogResult closes the modal form with OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            inputMatrix= unscDataSelector.GetMatrix();
            app.SetStatusBarText("Applying Baseline transformation on data, please wait...", 0);
            app.Refresh();
            
            app.Audit(this.GetUserLogString());
            this.DialogResult = (sender as Button).DialogResult;
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }
        /// <summary>
        /// A pending error on any control other than the two variables or the method group is
        /// re-validated and stays shown. Example: with hHnd on the selector, its selection checks
        /// are skipped, because they run only while hHnd is null, so the selector error remains.
        /// Otherwise this control is validated, which can clear an equal-variables error.
        /// </summary>
        private void nupdnFirstVariable_ValueChanged(object sender, EventArgs e)
        {
            firstVariable = (int)nupdnFirstVariable.Value;
            if (hHnd != null && hHnd.Enabled && hHnd.Visible && hHnd != nupdnFirstVariable && hHnd != nupdnSecondVariable && hHnd != grpMethod)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(nupdnFirstVariable);
            }
        }
        /// <summary>
        /// Mirror of the first-variable handler for the last variable.
        /// </summary>
        private void nupdnSecondVariable_ValueChanged(object sender, EventArgs e)
        {
            lastVariable = (int)nupdnSecondVariable.Value;
            if (hHnd != null && hHnd.Enabled && hHnd.Visible && hHnd != nupdnFirstVariable && hHnd != nupdnSecondVariable && hHnd != grpMethod)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(nupdnSecondVariable);
            }
        }

        /// <summary>
        /// With the designer's minimum height 272 and OK button height 25, the form grows to 272 +
        /// 270 + 25 + 5 = 572 pixels. Unchecking only hides the plots and shrinks the form; the
        /// viewers keep their last matrices.
        /// </summary>
        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkPreview.Checked)
            {
                tableLayoutPanel1.Visible = true;
                this.Height = this.MinimumSize.Height + 270 + btnOK.Height + 5;
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Baseline transformation on data, please wait...", 0);
                app.Refresh();

                PerformBaselineTransform();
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

        private void ShowHelp()
        {
            app.ShowHelp("Transform\\Baseline Correction", "transformationdlg.htm");
        }

        /// <summary>
        /// KeyPreview is true on the form, so F1 reaches this handler even while a child control
        /// has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// The selected matrix is re-read for every kind of range change. Only a column-range
        /// change alters variableCount. For any other range kind, a non-mixed selection with
        /// preview on is transformed and replotted directly, without running validation.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null && selectedRange is MatrixColumnRange)
            {
                variableCount = (int)selectedMatrix.GetSize(1);
                SetMaxForVariables();
            }
            // A change of column range resets the end variables to 1 and the new column count.
            // A change of column or row range re-validates, which also refreshes an open preview.
            if (selectedRange is MatrixColumnRange || selectedRange is MatrixRowRange)
            {
                hHnd = null;
                ValidateUserInput(this.unscDataSelector);
            }
            else if (!unscDataSelector.IsMixedSelection && chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Baseline transformation on data, please wait...", 0);
                app.Refresh();

                PerformBaselineTransform();
                PlotInputMatrix();
                PlotOutputMatrix();

                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }
        /// <summary>
        /// Each handler is detached while its control is reset, so the reset raises no validation
        /// or preview. The fields are then set by hand because the handlers did not run. Example: a
        /// selection of 50 columns gives a first variable of 1 and a last variable of 50.
        /// </summary>
        private void SetMaxForVariables()
        {
            this.nupdnFirstVariable.ValueChanged -= new System.EventHandler(this.nupdnFirstVariable_ValueChanged);
            this.nupdnFirstVariable.Maximum = variableCount;
            this.nupdnFirstVariable.Value = 1;
            firstVariable = 1;
            this.nupdnFirstVariable.ValueChanged += new System.EventHandler(this.nupdnFirstVariable_ValueChanged);
            this.nupdnSecondVariable.ValueChanged -= new System.EventHandler(this.nupdnSecondVariable_ValueChanged);
            this.nupdnSecondVariable.Maximum = variableCount;
            this.nupdnSecondVariable.Value = variableCount;
            lastVariable = variableCount;
            this.nupdnSecondVariable.ValueChanged += new System.EventHandler(this.nupdnSecondVariable_ValueChanged);
        }
        private void PlotInputMatrix()
        {
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }
        /// <summary>
        /// transformedData is null whenever PerformBaselineTransform could not transform, and is
        /// passed to the viewer as is.
        /// </summary>
        private void PlotOutputMatrix()
        {
            plotControlForTransformedSpectra.SetMatrix(transformedData);
        }
        /// <summary>
        /// Both viewers are made read-only and docked to fill their group boxes. The `as Control`
        /// casts give null if a plugin is not a Control.
        /// </summary>
        private void InitializePlotControls()
        {
            plotControlForOriginalSpectra.SetReadonly(true);
            Control originalSpectraControl = (plotControlForOriginalSpectra as Control);
            originalSpectraControl.Dock = DockStyle.Fill;
            this.grpOriginalSpectra.Controls.Add(originalSpectraControl);

            plotControlForTransformedSpectra.SetReadonly(true);
            Control transformedSpectraControl = (plotControlForTransformedSpectra as Control);
            transformedSpectraControl.Dock = DockStyle.Fill;
            this.grpTransformedSpectra.Controls.Add(transformedSpectraControl);
        }
        /// <summary>
        /// Maps the two check boxes to the type code; both unchecked gives 4, which
        /// ValidateUserInput reports as an error.
        /// </summary>
        private void SetBaselineMethod()
        {
            if (chkBaselineOffset.Checked && !(chkLinearBaselineCorrection.Checked))
            {
                type = 1;
            }
            else if (!chkBaselineOffset.Checked && chkLinearBaselineCorrection.Checked)
            {
                type = 2;
            }
            else if (chkBaselineOffset.Checked && chkLinearBaselineCorrection.Checked)
            {
                type = 3;
            }
            else
            {
                type = 4;
            }
        }
        /// <summary>
        /// Re-reads the matrices and both end variables on every call, so it does not depend on the
        /// handlers having run. Without a numeric selection, all results are cleared. Types 2 and 3
        /// need distinct end variables; otherwise the result is cleared. Type 3 applies the linear
        /// correction first and the offset to its result. Headers always come from the selection.
        /// </summary>
        public void PerformBaselineTransform()
        {
            this.inputMatrix = unscDataSelector.GetMatrix();
            this.selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            firstVariable = (int)nupdnFirstVariable.Value;
            lastVariable = (int)nupdnSecondVariable.Value;
            if (selectedMatrix != null && Matrix.IsDouble(selectedMatrix))
            {
                if (type == 1 || type == 2 || type == 3)
                {
                    switch (type)
                    {
                        case 1:
                            transformedData = wrapper.BaselineOffset(selectedMatrix);
                            Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                            Matrix.CopyRowHeaders(selectedMatrix, transformedData);
                            break;
                        case 2:
                            if (firstVariable != lastVariable)
                            {
                                transformedData = wrapper.LinearBaselineCorrection(selectedMatrix, firstVariable, lastVariable);
                                Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                                Matrix.CopyRowHeaders(selectedMatrix, transformedData);
                            }
                            else
                            {
                                transformedData = null;
                                this.outputMatrix = null;
                            }
                            break;
                        case 3:
                            if (firstVariable != lastVariable)
                            {
                                IMatrix tempOutPutMatrix;
                                tempOutPutMatrix = wrapper.LinearBaselineCorrection(selectedMatrix, firstVariable, lastVariable);
                                transformedData = wrapper.BaselineOffset(tempOutPutMatrix);
                                Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                                Matrix.CopyRowHeaders(selectedMatrix, transformedData);
                            }
                            else
                            {
                                transformedData = null;
                                this.outputMatrix = null;
                            }
                            break;
                    }
                }
                else
                {
                    transformedData = null;
                    this.outputMatrix = null;
                }
            }
            else
            {
                transformedData = null;
                this.outputMatrix = null;
                selectedMatrix = null;
            }
            // When there is no row or column range, the transformed matrix itself becomes the
            // output. It gets the input's metadata except "internalname", plus copies of the
            // input's row and column ranges. Otherwise the side without a range gets every index;
            // for example, a 10-row input with only a column range gives a rowRange of 0 through
            // 9.
            if (transformedData != null)
            {
                if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
                {
                    outputMatrix = transformedData;
                    Dictionary<string, string> mdDictionary = this.inputMatrix.GetAllMetadata();
                    foreach (string key in mdDictionary.Keys)
                    {
                        if (key.CompareTo("internalname") != 0)
                        {
                            this.outputMatrix.SetMetadata(key, mdDictionary[key]);
                        }
                    }
                    List<MatrixRowRange> rowRanges = this.inputMatrix.GetRowRanges();
                    foreach (MatrixRowRange rowRange in rowRanges)
                    {
                        MatrixRowRange copyRange = new MatrixRowRange();
                        copyRange.Name = rowRange.Name;
                        copyRange.Color = rowRange.Color;
                        copyRange.NamewithRange = rowRange.NamewithRange;
                        copyRange.Range = rowRange.Range;
                        this.outputMatrix.AddRange(copyRange);
                    }
                    List<MatrixColumnRange> columnRanges = this.inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange columnRange in columnRanges)
                    {
                        MatrixColumnRange copyRange = new MatrixColumnRange();
                        copyRange.Name = columnRange.Name;
                        copyRange.Color = columnRange.Color;
                        copyRange.NamewithRange = columnRange.NamewithRange;
                        copyRange.Range = columnRange.Range;
                        this.outputMatrix.AddRange(copyRange);
                    }
                }
                else
                {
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
            // The output is named from the input, for example "Spectra" becomes
            // "Spectra_Baseline", before the pretreatment metadata is added.
            if (outputMatrix != null)
            {
                outputMatrix.SetName(inputMatrix.GetName() + "_Baseline");
                this.SetAllMetadata();
            }
        }
        /// <summary>
        /// Records the source's internal name and the row and column ranges, using the selected
        /// Range text or "1-" plus the input's full size. Example: a 10 x 200 input with no
        /// selection gives ROWRANGE=1-10;COLRANGE=1-200;ROWS=10;COLS=200. The counter numpretreat
        /// becomes 1 when absent and 3 when it was "2". An unparsable value leaves TryParse's 0,
        /// giving the key "pretreatment0".
        /// </summary>
        private void SetAllMetadata()
        {
            this.outputMatrix.SetMetadata("source", this.inputMatrix.GetInternalName());

            int rCount = (int)this.inputMatrix.GetSize(0);
            int cCount = (int)this.inputMatrix.GetSize(1);
            string rangeString = string.Empty;
            string columnRangeString = string.Empty;
            if (this.unscDataSelector.SelectedRowRange == null)
            {
                rangeString = "1-" + rCount.ToString();
            }
            else
            {
                rangeString = this.unscDataSelector.SelectedRowRange.Range;
            }

            if (this.unscDataSelector.SelectedColumnRange == null)
            {
                columnRangeString = "1-" + cCount.ToString();
            }
            else
            {
                columnRangeString = this.unscDataSelector.SelectedColumnRange.Range;
            }

            string urs = string.Empty;
            if (type == 1)
            {
                urs += "Method : Baseline Offset";
            }
            else if (type == 2)
            {
                urs += "Method : Linear Baseline Correction";
                urs += ", First Variable : " + firstVariable;
                urs += ", Last Variable : " + lastVariable;
            }
            else if (type == 3)
            {
                urs += "Method : Baseline Offset & Linear Baseline Correction";
                urs += ", First Variable : " + firstVariable;
                urs += ", Last Variable : " + lastVariable;
            }
            Dictionary<string, string> mdDictionary = this.outputMatrix.GetAllMetadata();
            int count = 1;
            if (mdDictionary != null && mdDictionary.ContainsKey("numpretreat"))
            {
                if (int.TryParse(mdDictionary["numpretreat"], out count)) { count++; }
            }
            this.outputMatrix.SetMetadata("numpretreat", count.ToString());
            string key = "pretreatment" + count.ToString();
            // For type 2 with variables 1 and 200 the value ends in
            // TYPE=2;FIRSTVAR=1;LASTVAR=200;URS=Method : Linear Baseline Correction, First
            // Variable : 1, Last Variable : 200. Type 1 omits the FIRSTVAR and LASTVAR parts.
            string value = "TRANS=" + transformation + ";CREATOR=" + creator + ";VERSION=" + version + ";ROWRANGE=" + rangeString +
                            ";COLRANGE=" + columnRangeString + ";ROWS=" + rCount + ";COLS=" + cCount + ";TYPE=" + type + ";";
            if (type == 2 || type == 3)
            {
                value += "FIRSTVAR=" + firstVariable + ";LASTVAR=" + lastVariable + ";";
            }
            value += "URS=" + urs;
            this.outputMatrix.SetMetadata(key, value);

            // A multi-line, human-readable summary using the output's own size and the current
            // local time.
            string originInfo = "Name : " + this.outputMatrix.GetName() + Environment.NewLine +
                "Size : " + this.outputMatrix.GetSize(0) + " X " + this.outputMatrix.GetSize(1) + Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                "Applied Transformation : " + transformation + Environment.NewLine + urs + Environment.NewLine;
            this.outputMatrix.SetMetadata("origin", originInfo);
        }
        /// <summary>
        /// Returns an empty string before OK has read inputMatrix. The parts are joined by
        /// semicolons, and ranges use the same text as SetAllMetadata. Type 4 adds no method part.
        /// </summary>
        private string GetUserLogString()
        {
            if (inputMatrix == null)
            {
                return string.Empty;
            }
            string UserLog = string.Empty;
            UserLog += "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"";
            UserLog += ";Row range : " + ((unscDataSelector.SelectedRowRange == null) ? "1-" + inputMatrix.GetSize(0) : unscDataSelector.SelectedRowRange.Range);
            UserLog += ";Column range : " + ((unscDataSelector.SelectedColumnRange == null) ? "1-" + inputMatrix.GetSize(1) : unscDataSelector.SelectedColumnRange.Range);
            if (type == 1)
            {
                UserLog += ";Method : Baseline Offset";
            }
            else if (type == 2)
            {
                UserLog += ";Method : Linear Baseline Correction";
                UserLog += ";First Variable : " + firstVariable;
                UserLog += ";Last Variable : " + lastVariable;
            }
            else if (type == 3)
            {
                UserLog += ";Method : Baseline Offset & Linear Baseline Correction";
                UserLog += ";First Variable : " + firstVariable;
                UserLog += ";Last Variable : " + lastVariable;
            }

            return UserLog;
        }

        /// <summary>
        /// Three checks run in order, each only while no error is held: the selection (only when
        /// the selector itself is validated), a method is chosen, and distinct end variables for
        /// types 2 and 3. The first failure stores its control and message, disables OK and shows
        /// the balloon; passing all checks enables OK. Example: type 3 with both variables at 5,
        /// validated from nupdnSecondVariable, flags nupdnSecondVariable.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // An error already held by another control skips the selection checks, so that error
            // keeps priority.
            if (hHnd == null && control == unscDataSelector)
            {
                if (selectedMatrix == null)
                {
                    hHnd = control;
                    errorText = "There are not enough samples/variables to perform Baseline transformation";
                }
                else if (!Matrix.IsDouble(selectedMatrix))
                {
                    hHnd = control;
                    errorText = "The selection has non-numeric data.\nBaseline transformation cannot be\napplied on this data.";
                }
                else
                {
                    hHnd = null;
                }
            }
            if (hHnd == null)
            {
                if (type == 4)
                {
                    hHnd = (Control)grpMethod;
                    errorText = "You have to select at least one transformation method.";
                }
                else
                {
                    hHnd = null;
                }
            }
            
            if (hHnd == null)
            {
                if ((type == 2 || type == 3))
                {
                    if (firstVariable == lastVariable)
                    {
                        // When validation starts from the method group, the balloon is anchored on
                        // the first variable, where the user has to make the change.
                        if (control == grpMethod)
                        {
                            hHnd = (Control)nupdnFirstVariable;
                        }
                        else
                        {
                            hHnd = control;
                        }
                        errorText = "First and last variables have to be different \nto do a linear baseline correction.";
                    }
                    else
                    {
                        hHnd = null;
                    }
                }
                else
                {
                    hHnd = null;
                }
            }
            if (hHnd != null)
            {
                btnOK.Enabled = false;
                this.unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
                hHnd = null;
            }
            // The preview reruns even when an error is shown; in that case
            // PerformBaselineTransform leaves transformedData null for the failing method cases.
            if (chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Baseline transformation on data, please wait...", 0);
                app.Refresh();

                PerformBaselineTransform();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }

        /// <summary>
        /// The help click, caption double-click and menu-popup messages are handled here and are
        /// not passed to base.WndProc; all other messages are.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // A click on the help button of the caption shows the help page.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP) 
            {
                ShowHelp();
            } 
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // maximize or restore the form.
                if(!isMaximized)
                {
                    // Saves the current bounds, fills the primary screen's working area, and
                    // switches to a fixed border with no grip so the filled form cannot be
                    // resized. The restore branch returns the saved bounds and makes the form
                    // sizable again.
                    restoreRect = this.Bounds;
                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else
                {
                    this.Bounds = restoreRect;
                    FormBorderStyle = FormBorderStyle.Sizable;
                    SizeGripStyle = SizeGripStyle.Auto;
                }
                isMaximized = !isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                // WM_INITMENUPOPUP is sent when a drop-down menu or submenu is about 
                // to become active. This allows an application to modify the menu before
                // it is displayed, without changing the entire menu.
                System.IntPtr hSysMenu = m.LParam;
                if ((hSysMenu.ToInt32() >> 16) != 0) 
                { 
                    // System Menu Bit is not set if a drop-down or sub menu is selected.
                    // This is a System menu message
                    int uEnable=0;
                    // While the form fills the screen, Move is grayed and disabled in the window
                    // menu; otherwise it is enabled again.
                    if (isMaximized) 
                    { 
                        uEnable = MF_GRAYED | MF_DISABLED; 
                    }
                    else 
                    { 
                        uEnable = MF_ENABLED; 
                    }

                    // MF_BYCOMMAND is 0, so SC_MOVE is taken as a command identifier in the menu
                    // whose handle arrives in wParam.
                    EnableMenuItem(m.WParam,SC_MOVE,uEnable);
                }
            }
            else 
            {
                base.WndProc ( ref m );
            }			
            // wParam is masked with 0xFFF0 before comparing, so any low-order bits are ignored;
            // for example, 0xF012 masks to 0xF010, which equals SC_MOVE.
            if(isMaximized)
            {
                if(m.Msg==WM_SYSCOMMAND)
                {
                    System.Int32 wparam32 = m.WParam.ToInt32();
                    System.Int32 sc       = wparam32 & 0xFFF0; 
                    if(sc == SC_MOVE)
                    {
                        return;
                    }
                }
            }
        }
    }
}
