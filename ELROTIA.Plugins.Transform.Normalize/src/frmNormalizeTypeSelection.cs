/*
 * Runs a modal dialog that takes a matrix and optional row and column ranges from the data
 * selector, applies one of six normalizations through NormalizeWrapper, and builds an output
 * matrix that carries history metadata. Radio button, peak spinner and range events update the
 * shared type and peak fields and then call ValidateUserInput. That method keeps the control that
 * has an error in hHnd, enables or disables OK, and reruns PerformNormalize and both plots while
 * preview is checked. PerformNormalize reads the selection, normalizes it, assembles outputMatrix
 * and ends with SetAllMetadata. WndProc replaces the default double-click on the non-client area
 * with its own maximize to the screen's working area.
 */
using ELROTIA.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    public partial class frmNormalizeTypeSelection : Form
    {
        /// <summary>
        /// Normalization code set by the radio handlers: 1 Area, 2 Unit vector, 3 Mean, 4 Max, 5
        /// Range, 6 Peak. PerformNormalize, SetAllMetadata and GetUserLogString each switch on it,
        /// so a new type needs a case in all three.
        /// </summary>
        int type = 1;
        /// <summary>
        /// 1-based peak column number taken from updownPeak. It is logged and stored in metadata as
        /// is, and PerformNormalize subtracts one before passing it to NormalizePeak.
        /// </summary>
        long peak = 1;
        /// <summary>
        /// Written into the TRANS= field and the origin text of the output metadata, and into the
        /// audit log line.
        /// </summary>
        string transformation = "Normalize";
        string creator = string.Empty;
        string version = string.Empty;

        #region P/Invoke

        /// <summary>
        /// Win32 call used in WndProc to grey out or re-enable the Move item of the system menu.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);
        const int HTCAPTION = 0x2;
        const int MF_BYCOMMAND = 0x00000000;
        const int MF_ENABLED = 0x00000000;
        const int MF_GRAYED = 0x00000001;
        const int MF_DISABLED = 0x00000002;
        const int SC_MOVE = 0xF010;
        const int WM_NCLBUTTONDOWN = 0x00A1;
        const int WM_SYSCOMMAND = 0x0112;
        const int WM_INITMENUPOPUP = 0x0117;
        const int WM_NCLBUTTONDBLCLK = 0x00A3;
        const int HTHELP = 21;
        #endregion

        /// <summary>
        /// Shows the error balloon on the control held in hHnd, with errorText as its message.
        /// </summary>
        TooltipCtrl unscToolTipControl = new TooltipCtrl();
        string errorText = string.Empty;
        /// <summary>
        /// Control that currently has a validation error, or null when there is none.
        /// ValidateUserInput only ever stores unscDataSelector here, and while it is set OK stays
        /// disabled.
        /// </summary>
        System.Windows.Forms.Control hHnd = null;

        IApplication app;
        IProject project;
        IMatrix inputMatrix = null;
        /// <summary>
        /// Returns whatever PerformNormalize last stored. btnOK_Click does not compute it, and it
        /// is null if the last run found no numeric selection.
        /// </summary>
        public IMatrix OutputMatrix
        {
            get
            {
                return outputMatrix;
            }
        }
        /// <summary>
        /// Sub-matrix chosen in the selector, fetched with GetSelectedMatrix(false). It is null
        /// when nothing usable is selected, and it is the data that gets normalized and plotted as
        /// the original.
        /// </summary>
        IMatrix selectedMatrix = null;
        IMatrix outputMatrix = null;
        /// <summary>
        /// Normalized copy of selectedMatrix with the same headers. It becomes outputMatrix
        /// directly only when no row or column range is chosen.
        /// </summary>
        IMatrix transformedData = null;
        /// <summary>
        /// Row and column index lists passed to CopySubsetMatrix. They are rebuilt on every
        /// PerformNormalize call that has a range selected.
        /// </summary>
        List<int> rowRange = null;
        List<int> columnRange = null;
        NormalizeWrapper wrapper = null;
        /// <summary>
        /// Both viewers come from the plugin registered as "line" and are shown read-only in the
        /// two preview panels.
        /// </summary>
        IMatrixViewer plotControlForOriginalSpectra;
        IMatrixViewer plotControlForNormalizedSpectra;

        /// <summary>
        /// InitializeComponent has to run first because InitializePlotControls adds the viewers to
        /// panels the designer creates. ShowPreview(false) then collapses the form to its minimum
        /// height; it only hides the preview and does not normalize anything.
        /// </summary>
        public frmNormalizeTypeSelection(IApplication app, string Creator, string Version)
        {
            InitializeComponent();
            this.app = app;
            this.project = this.app.GetProject();
            this.creator = Creator;
            this.version = Version;
            plotControlForOriginalSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            plotControlForNormalizedSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            InitializePlotControls();
            wrapper = new NormalizeWrapper();
            ShowPreview(false);
        }

        /// <summary>
        /// Lets the caller read whether the preview box was ticked when the dialog closed.
        /// </summary>
        public bool WasPreviewChecked
        {
            get
            {
                return chkPreview.Checked;
            }
        }

        private void rdoArea_CheckedChanged(object sender, EventArgs e)
        {
            // if the radio button is selected then do the code that is inside the if statement else do nothing

            if (rbtnArea.Checked == true)
            {
                type = 1;
                // If another enabled, visible control still holds an error, validation is repeated
                // against it so the error and the disabled OK remain. Otherwise the error is
                // cleared and validation runs for this button, which enables OK and refreshes the
                // preview. The other five type handlers and the peak spinner handler follow the
                // same pattern.
                if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != rbtnArea)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnArea);
                }
            }
        }

        private void rdoUnit_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnUnit.Checked == true)
            {
                type = 2;

                if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != rbtnUnit)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnUnit);
                }
            }
        }

        private void rdoMean_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnMean.Checked == true)
            {
                type = 3;

                if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != rbtnMean)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnMean);
                }
            }
        }

        private void rdoMax_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnMax.Checked == true)
            {
                type = 4;

                if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != rbtnMax)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnMax);
                }
            }
        }

        private void rdoRange_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnRange.Checked == true)
            {
                type = 5;

                if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != rbtnRange)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnRange);
                }
            }
        }

        private void rdoPeak_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoPeak.Checked == true)
            {
                // The peak spinner can be edited only while Peak normalization is selected; the
                // else branch disables it again.
                updownPeak.Enabled = true;
                type = 6;

                if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != rdoPeak)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rdoPeak);
                }
            }
            else
            {
                updownPeak.Enabled = false;
            }
        }

        /// <summary>
        /// Fires after validation has enabled OK. It records the spinner value and writes the audit
        /// entry, and setting DialogResult closes the modal dialog. Normalization itself is not run
        /// here.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.inputMatrix = this.unscDataSelector.GetMatrix();
            app.SetStatusBarText("Applying Normalization on data, please wait...", 0);
            app.Refresh();
            peak = (long)updownPeak.Value;
            app.Audit(GetUserLogString());
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void updownPeak_ValueChanged(object sender, EventArgs e)
        {
            // The spinner value is cast through int here but through long in btnOK_Click and
            // PerformNormalize; both end up in the long field.
            peak = (int)updownPeak.Value;

            if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != updownPeak)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(updownPeak);
            }
        }

        /// <summary>
        /// Defaults are set before the radio handlers are attached, so checking rbtnArea here does
        /// not start validation or a preview before the form is shown. Without a project the
        /// selector and OK are disabled, but the handlers are still attached.
        /// </summary>
        private void frmNormalizeTypeSelection_Load(object sender, EventArgs e)
        {
            if (project != null)
            {
                this.unscDataSelector.Initialize(app);
                updownPeak.Enabled = false;
                rbtnArea.Checked = true;
                chkPreview.CheckState = CheckState.Unchecked;
            }
            else
            {
                unscDataSelector.Enabled = false;
                btnOK.Enabled = false;
            }

            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);

            //Radion buttons and other controls are wired after initialization and assigning default values
            this.rbtnArea.CheckedChanged += new EventHandler(this.rdoArea_CheckedChanged);
            this.rbtnRange.CheckedChanged += new EventHandler(this.rdoRange_CheckedChanged);
            this.rbtnMax.CheckedChanged += new EventHandler(this.rdoMax_CheckedChanged);
            this.rbtnMean.CheckedChanged += new EventHandler(this.rdoMean_CheckedChanged);
            this.rbtnUnit.CheckedChanged += new EventHandler(this.rdoUnit_CheckedChanged);
            this.rdoPeak.CheckedChanged += new EventHandler(this.rdoPeak_CheckedChanged);
        }

        /// <summary>
        /// After the form is visible, the spinner maximum is set to the selection's column count,
        /// for example 100 columns allows peaks 1 to 100. Validating with the selector while hHnd
        /// is still null then runs the empty or non-numeric check once.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null)
            {
                this.updownPeak.Maximum = (decimal)selectedMatrix.GetSize(1);
            }
            ValidateUserInput((Control)unscDataSelector);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// Called by the selector when a range changes. For a column range the peak maximum is
        /// reset to the new column count.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null)
            {
                if (selectedRange is MatrixColumnRange)
                {
                    this.updownPeak.Maximum = (decimal)selectedMatrix.GetSize(1);
                }
            }

            // A column-range change can change the peak limit and the data type of the selection,
            // and a row-range change can empty it. hHnd is cleared so the selector check runs
            // again. The preview is refreshed inside ValidateUserInput, so the method returns here.
            if (selectedRange is MatrixColumnRange || selectedRange is MatrixRowRange)
            {
                hHnd = null;
                ValidateUserInput((Control)unscDataSelector);

                return;
            }

            // Reached only for range kinds other than row or column ranges. The preview is
            // recomputed without revalidating, and it is skipped for a mixed selection.
            if (!unscDataSelector.IsMixedSelection)
            {
                if (this.chkPreview.Checked == true)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    app.SetStatusBarText("Applying Normalization on data, please wait...", 0);
                    app.Refresh();
                    PerformNormalize();
                    PlotInputMatrix();
                    PlotOutputMatrix();
                    app.SetStatusBarText("", 0);
                    app.Refresh();
                }
            }
        }

        /// <summary>
        /// Showing the preview also computes and plots it. Hiding it only shrinks the form.
        /// </summary>
        private void OnCheckPreview(object sender, EventArgs e)
        {
            CheckBox chkBox = (CheckBox)sender;
            if (chkBox.Checked)
            {
                ShowPreview(true);
            }
            else
            {
                ShowPreview(false);
            }
        }

        private void PlotInputMatrix()
        {
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }

        private void PlotOutputMatrix()
        {
            plotControlForNormalizedSpectra.SetMatrix(transformedData);
        }

        /// <summary>
        /// Normalizes the current selection and assembles outputMatrix. A missing or non-numeric
        /// selection, or a type outside 1 to 6, leaves the output fields null so no earlier result
        /// survives.
        /// </summary>
        public void PerformNormalize()
        {
            inputMatrix = this.unscDataSelector.GetMatrix();
            selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);

            if (selectedMatrix != null && Matrix.IsDouble(selectedMatrix))
            {
                if (type >= 1 && type <= 6)
                {
                    switch (type)
                    {
                        case 1:
                            transformedData = wrapper.NormalizeArea(selectedMatrix);
                            break;
                        case 2:
                            transformedData = wrapper.NormalizeUnit(selectedMatrix);
                            break;
                        case 3:
                            transformedData = wrapper.NormalizeMean(selectedMatrix);
                            break;
                        case 4:
                            transformedData = wrapper.NormalizeMax(selectedMatrix);
                            break;
                        case 5:
                            transformedData = wrapper.NormalizeRange(selectedMatrix);
                            break;
                        case 6:
                            // The spinner counts columns from 1 while NormalizePeak receives peak
                            // - 1; for example, spinner value 3 normalizes on column index 2.
                            peak = (long)updownPeak.Value;
                            transformedData = wrapper.NormalizePeak(selectedMatrix, peak - 1);
                            break;
                    }

                    // The wrapper's result gets the selection's row and column headers copied onto
                    // it.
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
                // Whole-matrix case: the normalized data becomes the output as it is, and it takes
                // the input's metadata and range definitions.
                if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
                {
                    outputMatrix = transformedData;

                    // metadata from input matrix is carried over to output matrix
                    Dictionary<string, String> mdInputMatrix = this.inputMatrix.GetAllMetadata();
                    foreach (String key in mdInputMatrix.Keys)
                    {
                        // "internalname" is skipped so the output does not take the input's
                        // internal name.
                        if (key.CompareTo("internalname") != 0)
                        {
                            this.outputMatrix.SetMetadata(key, mdInputMatrix[key]);
                        }
                    }

                    // range data is explicitly referenced from the input matrix to the output matrix
                    List<MatrixRowRange> rowRanges = this.inputMatrix.GetRowRanges();
                    // Each range is rebuilt as a new object with the same name, color and range
                    // text rather than adding the input's own range objects.
                    foreach (MatrixRowRange rowRange in rowRanges)
                    {
                        MatrixRowRange range = new MatrixRowRange();
                        range.Name = rowRange.Name;
                        range.Color = rowRange.Color;
                        range.NamewithRange = rowRange.NamewithRange;
                        range.Range = rowRange.Range;

                        this.outputMatrix.AddRange(range);
                    }
                    List<MatrixColumnRange> columnRanges = this.inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange columnRange in columnRanges)
                    {
                        MatrixColumnRange range = new MatrixColumnRange();
                        range.Name = columnRange.Name;
                        range.Color = columnRange.Color;
                        range.NamewithRange = columnRange.NamewithRange;
                        range.Range = columnRange.Range;

                        this.outputMatrix.AddRange(range);
                    }
                }
                else
                {
                    // When only one kind of range is selected, the other dimension uses every
                    // index. For example, 3 input rows give rowRange [0, 1, 2]. CopySubsetMatrix
                    // then builds the output from the input, the normalized data and these index
                    // lists.
                    if (unscDataSelector.SelectedRowRange == null)
                    {
                        rowRange = new List<int>();
                        for (int i = 0; i < this.inputMatrix.GetSize(0); i++)
                        {
                            rowRange.Add(i);
                        }

                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else if (unscDataSelector.SelectedColumnRange == null)
                    {
                        columnRange = new List<int>();
                        for (int j = 0; j < this.inputMatrix.GetSize(1); j++)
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

                    this.outputMatrix = this.inputMatrix.CopySubsetMatrix(transformedData, this.rowRange, this.columnRange);
                }
            }

            // The output is named after the input with a _Normalize suffix, and SetAllMetadata
            // records its history; that step relies on inputMatrix and outputMatrix being set.
            if (outputMatrix != null)
            {
                outputMatrix.SetName(inputMatrix.GetName() + "_Normalize");
                SetAllMetadata();
            }
        }

        /// <summary>
        /// Writes provenance metadata to outputMatrix. It sets source, a numbered pretreatment
        /// entry and a readable origin summary.
        /// </summary>
        private void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());

            // Sizes come from the full input matrix, not the selection. With no range chosen the
            // text covers everything; for example, 10 rows gives "1-10". The local string rowRange
            // hides the list field of the same name.
            int rows = (int)inputMatrix.GetSize(0);
            int cols = (int)inputMatrix.GetSize(1);
            String rowRange = String.Empty;
            String colRange = String.Empty;

            if (this.unscDataSelector.SelectedRowRange == null)
            {
                rowRange = "1-" + rows.ToString();
            }
            else
            {
                rowRange = this.unscDataSelector.SelectedRowRange.Range;
            }

            if (this.unscDataSelector.SelectedColumnRange == null)
            {
                colRange = "1-" + cols.ToString();
            }
            else
            {
                colRange = this.unscDataSelector.SelectedColumnRange.Range;
            }

            String typeDetail = String.Empty;
            switch (type)
            {
                case 1:
                    typeDetail += "Type : Area Normalization";
                    break;
                case 2:
                    typeDetail += "Type : Unit Vector Normalization";
                    break;
                case 3:
                    typeDetail += "Type : Mean Normalization";
                    break;
                case 4:
                    typeDetail += "Type : Max Normalization";
                    break;
                case 5:
                    typeDetail += "Type : Range Normalization";
                    break;
                case 6:
                    typeDetail += "Type : Peak Normalization";
                    typeDetail += ", Peak : " + peak;
                    break;
            }

            // Counts pretreatments already recorded on the output: numpretreat "2" becomes 3 and
            // the entry is written as pretreatment3. With no counter it starts at 1. If the stored
            // value fails to parse, TryParse leaves 0 and the key becomes pretreatment0.
            Dictionary<String, String> history = outputMatrix.GetAllMetadata();
            int numPTs = 1;

            if (history != null && history.ContainsKey("numpretreat"))
            {
                if (Int32.TryParse(history["numpretreat"], out numPTs))
                {
                    numPTs = numPTs + 1;
                }
            }

            outputMatrix.SetMetadata("numpretreat", numPTs.ToString());
            String ptKey = "pretreatment" + numPTs.ToString();
            // Fields are separated by semicolons in the form KEY=value; PEAK is added only for
            // type 6, and URS holds the readable type text. An example ending is
            // "TYPE=6;PEAK=3;URS=Type : Peak Normalization, Peak : 3".
            String ptValue = "TRANS=" + transformation + ";" + "CREATOR=" + creator + ";" + "VERSION=" + version + ";"
                + "ROWRANGE=" + rowRange + ";" + "COLRANGE=" + colRange + ";" + "ROWS=" + rows + ";"
                + "COLS=" + cols + ";" + "TYPE=" + type + ";";
            if (type == 6)
            {
                ptValue += "PEAK=" + peak + ";";
            }
            ptValue += "URS=" + typeDetail;

            outputMatrix.SetMetadata(ptKey, ptValue);

            // Summary text for display, built from the output name, its size, the current local
            // time, the transformation and the type text.
            String matrixInfo =
                "Name : " + outputMatrix.GetName() + Environment.NewLine +
                "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                "Applied Transformation : " + transformation + Environment.NewLine +
                typeDetail + Environment.NewLine;

            outputMatrix.SetMetadata("origin", matrixInfo);
        }

        /// <summary>
        /// Builds the audit text from the same range defaults and type names as SetAllMetadata,
        /// with the parts joined by semicolons. It returns an empty string if no input matrix has
        /// been read yet.
        /// </summary>
        private string GetUserLogString()
        {
            if (inputMatrix == null)
            {
                return string.Empty;
            }

            string logString = string.Empty;

            logString = logString + "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"";
            logString = logString + ";Row range : " + (this.unscDataSelector.SelectedRowRange == null ? "1-" + inputMatrix.GetSize(0) : this.unscDataSelector.SelectedRowRange.Range);
            logString = logString + ";Column range : " + (this.unscDataSelector.SelectedColumnRange == null ? "1-" + inputMatrix.GetSize(1) : this.unscDataSelector.SelectedColumnRange.Range);

            switch (type)
            {
                case 1:
                    logString += ";Type : Area Normalization";
                    break;
                case 2:
                    logString += ";Type : Unit Vector Normalization";
                    break;
                case 3:
                    logString += ";Type : Mean Normalization";
                    break;
                case 4:
                    logString += ";Type : Max Normalization";
                    break;
                case 5:
                    logString += ";Type : Range Normalization";
                    break;
                case 6:
                    logString += ";Type : Peak Normalization";
                    logString += ";Peak : " + peak;
                    break;
            }

            return logString;
        }

        private void ValidateUserInput(Control control)
        {
            // The selection is checked only when the caller is the selector and no error is
            // already held. An empty selection and non-numeric data are the two error cases; the
            // spinner and radio buttons are never checked themselves.
            if (hHnd == null && control == unscDataSelector)
            {
                if (selectedMatrix == null)
                {
                    hHnd = control;
                    errorText = "There are not enough samples/variables to perform Normalization";
                }
                else if (!Matrix.IsDouble(selectedMatrix))
                {
                    hHnd = control;
                    errorText = "The selection has non-numeric data.\nNormalization cannot be applied on this data.";
                }
                else
                {
                    hHnd = null;
                }
            }

            // OK is disabled and the balloon is shown whenever an error is held, whichever control
            // triggered this call.
            if (hHnd != null)
            {
                btnOK.Enabled = false;
                unscToolTipControl.Show(hHnd, 1, this.errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
                hHnd = null;
            }

            // The preview is recomputed even when an error is held. In that case PerformNormalize
            // clears its results, and the plots are given null matrices.
            if (this.chkPreview.Checked == true)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Normalization on data, please wait...", 0);
                app.Refresh();
                PerformNormalize();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }

        /// <summary>
        /// Each viewer has to derive from Control, otherwise the cast throws. Docking to fill lets
        /// it resize with its panel.
        /// </summary>
        private void InitializePlotControls()
        {
            plotControlForOriginalSpectra.SetReadonly(true);
            Control control = (Control)plotControlForOriginalSpectra;
            control.Dock = DockStyle.Fill;
            pnlOriginalSpectra.Controls.Add(control);

            plotControlForNormalizedSpectra.SetReadonly(true);
            control = (Control)plotControlForNormalizedSpectra;
            control.Dock = DockStyle.Fill;
            pnlNormalizedSpectra.Controls.Add(control);
        }

        /// <summary>
        /// With the designer values (minimum height 272, OK button height 25), showing the preview
        /// sets the height to 272 + 270 + 25 + 5 = 572. Hiding it returns the form to 272.
        /// </summary>
        private void ShowPreview(bool bShow)
        {
            if (bShow)
            {
                tableLayoutPanel1.Visible = true;
                Height = MinimumSize.Height + 270 + btnOK.Height + 5;
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Normalization on data, please wait...", 0);
                app.Refresh();
                PerformNormalize();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
            else
            {
                Height = MinimumSize.Height;
                tableLayoutPanel1.Visible = false;
            }
        }

        private void ShowHelp()
        {
            app.ShowHelp(@"Transform\Normalize", "transformationdlg.htm");
        }

        /// <summary>
        /// While the form is in its custom maximized state, Move system commands are dropped so it
        /// cannot be dragged. The low four bits of the WM_SYSCOMMAND wParam are reserved by
        /// Windows, which is why they are masked off before comparing with SC_MOVE.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (isMaximized)
            {
                if (m.Msg == WM_SYSCOMMAND)
                {
                    int wParam = ((int)m.WParam & 0xFFF0);
                    if (wParam == SC_MOVE)
                    {
                        return;
                    }
                }
            }

            // A click on the caption help button opens help and is not passed on to the base
            // handler.
            if (m.Msg == WM_NCLBUTTONDOWN && m.WParam.ToInt32() == HTHELP)
            {
                ShowHelp();
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // A non-client double-click switches between the saved bounds and the primary
                // screen's working area with a fixed border. The message never reaches the base
                // handler, so the default double-click behavior does not run.
                if (!isMaximized)
                {
                    restoreRect = this.Bounds;
                    this.Bounds = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea; //Maximize & adjust to screen working area
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
                }
                else
                {
                    this.Bounds = restoreRect;
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Auto;
                }
                isMaximized = !isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                // A non-zero high word of lParam marks the system menu. There, Move is greyed out
                // while the form is maximized, and this message is not passed to the base handler
                // either.
                IntPtr uPos = m.LParam;
                Int32 rc = uPos.ToInt32() >> 16;
                if (rc != 0)
                {
                    int value = MF_ENABLED;
                    if (isMaximized)
                    {
                        value = (MF_DISABLED | MF_GRAYED);
                    }
                    EnableMenuItem(m.WParam, SC_MOVE, value);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Bounds saved before the custom maximize and restored on the next double-click.
        /// </summary>
        private System.Drawing.Rectangle restoreRect = new System.Drawing.Rectangle();
        bool isMaximized = false;
    }
}
