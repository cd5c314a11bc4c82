/*
 * Runs orthogonal signal correction on a chosen X matrix, using either a one-column Y matrix with
 * user parameters or the weights and loadings of an existing OSC result, and exposes the outputs
 * through read-only properties. The constructor places two line viewers in the preview panel and
 * creates one OSCWrapper for every computation. Each input change goes through ValidateUserInput,
 * which uses the shared hHnd field as the marker of the control currently in error and enables OK
 * only when none is set. While Preview is checked, the changes rerun PerformOSC and both plots;
 * PerformOSC is public, and btnOK_Click itself only records the full X matrix and the row and
 * column selection strings. WndProc handles the title-bar help button and a title-bar double-click
 * that toggles the form between the primary screen's working area and its previous bounds.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ELROTIA.Components;
using ELROTIA.Interfaces;


namespace ELROTIA.Plugins.Transform
{
    public partial class frmOSC : System.Windows.Forms.Form
    {
        /// <summary>
        /// WndProc calls this to enable or gray the system menu's Move command, depending on
        /// whether the form currently fills the working area.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        private const int HTCAPTION = 0x02;
        /// <summary>
        /// MF_ flags are combined into the uEnable argument of EnableMenuItem; MF_BYCOMMAND being
        /// zero means SC_MOVE is read as a command identifier rather than a menu position.
        /// </summary>
        private const int MF_BYCOMMAND = 0x00;
        private const int MF_ENABLED = 0x00;
        private const int MF_GRAYED = 0x01;
        private const int MF_DISABLED = 0x02;
        private const int SC_MOVE = 0xF010;

        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_INITMENUPOPUP = 0x0117;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;

        /// <summary>
        /// Hit-test code that WndProc looks for in WParam of a non-client left click, so the help
        /// button in the caption opens help.
        /// </summary>
        private const int HTHELP = 21;


        #region "Instance variables"
        /// <summary>
        /// These defaults match the designer: Weights and Loadings start checked and Scores
        /// unchecked. The checkbox handlers keep them in step and the Show properties expose them.
        /// </summary>
        private bool showWeights = true;
        private bool showLoadings = true;
        private bool showScores = false;
        /// <summary>
        /// Filled from the Options tab only in PerformOSC's new-model branch, just before
        /// ComputeOSC.
        /// </summary>
        private long oscComponents;
        private long iterationNumber;
        private float tolerance;
        public bool useexitmodel;
        /// <summary>
        /// Set by btnOK_Click. A dimension with no selected range becomes "1-" plus its size; for
        /// example, 120 rows gives "1-120".
        /// </summary>
        public string rowSelection = string.Empty;
        public string columnSelection = string.Empty;
        /// <summary>
        /// Name of the existing model that PerformOSC applied; it stays empty when a new model is
        /// computed.
        /// </summary>
        public string usedmodel = string.Empty;
        /// <summary>
        /// Copied from the wrapper's fcnRetType after each ComputeOSC call in the new-model branch.
        /// </summary>
        public int rettype;
        ELROTIA.Interfaces.IApplication app;
        /// <summary>
        /// Created once in the constructor and reused. Its Weights, Loadings and Scores are read
        /// right after each compute call, before another run can change them.
        /// </summary>
        private OSCWrapper wrapper = null;
        /// <summary>
        /// inputMatrixX is the whole matrix from the X selector, while selectedX is only the
        /// selected rows and columns that the transform runs on; the Y pair follows the same split.
        /// </summary>
        private ELROTIA.Interfaces.IMatrix inputMatrixX;
        private ELROTIA.Interfaces.IMatrix selectedX;
        private ELROTIA.Interfaces.IMatrix inputMatrixY;
        private ELROTIA.Interfaces.IMatrix selectedY;
        /// <summary>
        /// transformedData is the wrapper's result for the selection only. outputMatrix is the
        /// matrix handed back to the caller: either transformedData itself or a result built from
        /// the full X.
        /// </summary>
        private ELROTIA.Interfaces.IMatrix outputMatrix;
        private ELROTIA.Interfaces.IMatrix transformedData;
        /// <summary>
        /// When an existing model is used, these hold that model's matrices; otherwise they hold
        /// the wrapper output from the last ComputeOSC.
        /// </summary>
        private ELROTIA.Interfaces.IMatrix weights = null;
        private ELROTIA.Interfaces.IMatrix loadings = null;
        private ELROTIA.Interfaces.IMatrix scores = null;
        /// <summary>
        /// Two line viewers from the plugin manager, placed in the Original and Transformed group
        /// boxes by InitializePlotControls.
        /// </summary>
        private ELROTIA.Interfaces.IMatrixViewer plotControlForOriginalSpectra;
        private ELROTIA.Interfaces.IMatrixViewer plotControlForTransformedSpectra;
        /// <summary>
        /// Zero-based index lists passed to CopySubsetMatrix when only part of X is selected.
        /// </summary>
        private List<int> rowRange;
        private List<int> columnRange;
        private string creator = string.Empty;
        private string version = string.Empty;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = string.Empty;
        /// <summary>
        /// The control currently flagged with an error, or null when every check passed. Every
        /// check in ValidateUserInput requires it to be null, so while it is set, only that error
        /// is shown again.
        /// </summary>
        private Control hHnd;
        /// <summary>
        /// State for the custom double-click toggle in WndProc; restoreRect holds the bounds to
        /// return to.
        /// </summary>
        private bool isMaximized;
        private Rectangle restoreRect = Rectangle.Empty;
        #endregion

        #region "Methods and Operations"

        #region "Public Interface"

        //Properties Definitions 

        public ELROTIA.Interfaces.IMatrix OutputMatrix
        {
            get
            {
                return this.outputMatrix;
            } 
        }

        public ELROTIA.Interfaces.IMatrix InputMatrixX
        {
            get
            {
                return this.inputMatrixX;
            }
        }

        public ELROTIA.Interfaces.IMatrix SelectedX
        {
            get
            {
                return this.selectedX;
            }
        }

        /// <summary>
        /// Either model matrices from an existing result or the wrapper's output, depending on the
        /// last PerformOSC branch; null until one of them runs.
        /// </summary>
        public ELROTIA.Interfaces.IMatrix Weights
        {
            get
            {
                return this.weights;  
            }
        }

        public ELROTIA.Interfaces.IMatrix Loadings
        {
            get
            {
                return this.loadings;  
            }
        }

        public ELROTIA.Interfaces.IMatrix Scores
        {
            get 
            {
                return this.scores;  
            }
        }

        /// <summary>
        /// Lets the caller know whether a preview was already computed while the dialog was open.
        /// </summary>
        public bool WasPreviewChecked
        {
            get
            {
                return this.chkPreview.Checked;
            }
        }

        public bool ShowWeights
        {
            get
            {
                return this.showWeights;
            }
        }

        public bool ShowScores
        {
            get
            {
                return this.showScores;
            }
        }

        public bool ShowLoadings
        {
            get
            {
                return this.showLoadings;
            }
        }
        #endregion


        #region "Constructors"

        /// <summary>
        /// Constructs a new OSC dialog.
        /// </summary>
        /// <param name="variableCnt">Number of variable (columns) in the original matrix.</param>
        public frmOSC(ELROTIA.Interfaces.IApplication mainApp, int variableCnt, string Creator, string Version)
        {
            // Must run first, because InitializePlotControls adds the viewers into the group boxes
            // created here.
            InitializeComponent();

            app = mainApp;
            this.creator = Creator;
            this.version = Version;
            // Both viewers are cast to IMatrixViewer here and later to Control, so the plugin
            // found under this nickname has to support both.
            plotControlForOriginalSpectra = (ELROTIA.Interfaces.IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            plotControlForTransformedSpectra = (ELROTIA.Interfaces.IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");

            InitializePlotControls();
            wrapper = new OSCWrapper();

            // The preview panel starts hidden and the height is set to MinimumSize (310), so only
            // the tabs and the bottom-anchored buttons show until Preview is checked.
            this.tableLayoutPanel1.Visible = false;

            this.Height = MinimumSize.Height;
        }

        #endregion        

        #region "Event Handling"

        private void frmOSC_Load(object sender, System.EventArgs e)
        {
            // Without an open project there is nothing to select, so both selectors and OK are
            // disabled and the selectors are never initialized.
            if (this.app.GetProject() == null)
            {
                this.dataSelectorX.Enabled = false;
                this.dataSelectorY.Enabled = false;
                this.btnOK.Enabled = false;
            }
            else
            {
                this.dataSelectorX.Initialize(this.app);
                this.dataSelectorY.Initialize(this.app);
            }
            chkPreview.Checked = false;
            
            // Range events are subscribed only after the selectors have been initialized.
            this.dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(this.unscDataSelectorX_RangeSelectionChanged);
            this.dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(this.unscDataSelectorY_RangeSelectionChanged);
        }

        private void OnShown(object sender, System.EventArgs e)
        {
            // Captures the initial selections and validates once, so OK and any error tooltip
            // reflect the starting state as soon as the form appears.
            this.selectedX = this.dataSelectorX.GetSelectedMatrix(false);
            this.selectedY = this.dataSelectorY.GetSelectedMatrix(false);
            this.ValidateUserInput(this.dataSelectorX);
        }

        /// <summary>
        /// Called whenever the selected range has been changed in the selector control.
        /// Either column or row.
        /// A column selection limits the number of OSC components to the selected column count.
        /// </summary>
        private void unscDataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            this.selectedX = this.dataSelectorX.GetSelectedMatrix(false);

            if (this.selectedX != null)
            {
                // The model list is rebuilt because AddModels keeps only models whose column count
                // matches the current X selection.
                if (this.chkExistingModel.Checked)
                    this.AddModels();

                // A column selection caps the component count at the selected column count; for
                // example, selecting 40 columns allows 1 to 40 components.
                if (selectedRange is MatrixColumnRange)
                {
                    this.nupdnOSCComponent.Minimum = 1;
                    this.nupdnOSCComponent.Maximum = this.selectedX.GetSize(1);
                }
            }

            // If an error is pinned on a control other than the selectors, validation only shows
            // that error again. Otherwise the marker is cleared so every check runs against the
            // new X.
            if (this.hHnd != null && this.hHnd != this.dataSelectorX && this.hHnd != this.dataSelectorY)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.dataSelectorX);
            }

            // With preview on, the transform and both plots are refreshed at once. The status bar
            // text is set and app.Refresh is called first, so the message shows during the
            // computation.
            if (chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying OSC transformation on data, please wait...");
                app.Refresh();

                PerformOSC();
                PlotInputMatrix();
                PlotOutputMatrix();

                app.SetStatusBarText("");
                app.Refresh();
            }
        }

        private void unscDataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            this.selectedY = this.dataSelectorY.GetSelectedMatrix(false);

            // Same routing as for X, except a cleared marker makes the Y selector the reference
            // control for validation.
            if (this.hHnd != null && this.hHnd != this.dataSelectorX && this.hHnd != this.dataSelectorY)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.dataSelectorY);
            }

            if (chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying OSC transformation on data, please wait...");
                app.Refresh();

                PerformOSC();
                PlotInputMatrix();
                PlotOutputMatrix();

                app.SetStatusBarText("");
                app.Refresh();
            }
        }

        private void chkPreview_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkPreview.Checked)
            {
                this.tableLayoutPanel1.Visible = true;

                // Grows the form to show the preview panel. For example, 310 + 270 + 25 (OK
                // height) + 5 gives 610 pixels. The height is left alone when the window state is
                // Maximized.
                if (this.WindowState != FormWindowState.Maximized)
                    this.Height = this.MinimumSize.Height + 270 + this.btnOK.Height + 5;
                
                
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying OSC transformation on data, please wait...");
                app.Refresh();

                PerformOSC();
                PlotInputMatrix();
                PlotOutputMatrix();

                app.SetStatusBarText("");
                app.Refresh();
            }
            else
            {
                this.tableLayoutPanel1.Visible = false;
                // Returns to the compact layout; the bottom-anchored buttons move up with the
                // edge.
                this.Height = this.MinimumSize.Height;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            app.SetStatusBarText("Applying OSC transformation on data, please wait...");
            app.Refresh();

            // Reads the full X matrix so the selection strings can cover a whole dimension when no
            // range is chosen.
            this.inputMatrixX = this.dataSelectorX.GetMatrix();
            if (this.dataSelectorX.SelectedRowRange == null)
                rowSelection = "1-" + this.inputMatrixX.GetSize(0).ToString();
            else
                rowSelection = this.dataSelectorX.SelectedRowRange.Range;
            if (this.dataSelectorX.SelectedColumnRange == null)
                columnSelection = "1-" + this.inputMatrixX.GetSize(1).ToString();
            else
                columnSelection = this.dataSelectorX.SelectedColumnRange.Range;

            // Closes the dialog with the button's own result, which is OK for this button.
            this.DialogResult = ((Button)sender).DialogResult;
        }

        private void nupdnOSCComponent_ValueChanged(object sender, System.EventArgs e)
        {
            // Same pattern as the other handlers: an error pinned elsewhere is only shown again,
            // otherwise validation restarts from this control.
            if (this.hHnd != null && this.hHnd != this.nupdnOSCComponent)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.nupdnOSCComponent);
            }
        }

        private void nupdnTolarance_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.hHnd != null && this.hHnd != this.nupdnTolarance)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.nupdnTolarance);
            }
        }

        private void txtMaxIterNum_TextChanged(object sender, EventArgs e)
        {
            if (this.hHnd != null && this.hHnd != this.txtMaxIterNum)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.txtMaxIterNum);
            }
        }

        private void txtMaximumIter_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows only numeric characters and backspace (char 8) to be typed. Text that still
            // fails to parse is handled by the TryParse in PerformOSC.
            if (!Char.IsNumber(e.KeyChar) && e.KeyChar != 8)
                e.Handled = true;
        }

        private void chkExistingModel_CheckedChanged(object sender, System.EventArgs e)
        {
            // An existing model supplies its own weights and loadings, so the parameter group and
            // Y are disabled; AddModels fills and enables the model list.
            if (chkExistingModel.Checked)
            {
                this.grpParameters.Enabled = false;
                this.dataSelectorY.Enabled = false;
                AddModels();
            }
            else
            {
                this.cmbExistingModel.Enabled = false;
                this.grpParameters.Enabled = true;
                this.dataSelectorY.Enabled = true;
                // Y is needed again, so its current selection is read before validation.
                this.selectedY = this.dataSelectorY.GetSelectedMatrix(false);
            }

            // The marker is cleared so the whole check chain runs for the new mode.
            this.hHnd = null;
            this.ValidateUserInput(this.chkExistingModel);

            // The preview is recomputed only if validation left no error.
            if (chkPreview.Checked && this.hHnd == null)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying OSC transformation on data, please wait...");
                app.Refresh();

                PerformOSC();
                PlotInputMatrix();
                PlotOutputMatrix();

                app.SetStatusBarText("");
                app.Refresh();
            }
        }

        private void cmbExistingModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Validation is rerun because the chosen model may lack loadings or weights.
            this.hHnd = null;
            this.ValidateUserInput(this.chkExistingModel);
        }

        private void chkShowWeights_CheckedChanged(object sender, System.EventArgs e)
        {
            // Mirrors the checkbox into the field behind ShowWeights; the same is done for Scores
            // and Loadings below.
            if (chkShowWeights.Checked)
                showWeights = true;
            else
                showWeights = false;

            if (this.hHnd != null && this.hHnd != this.chkShowWeights)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.chkShowWeights);
            }
        }

        private void chkShowScores_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkShowScores.Checked)
                showScores = true;
            else
                showScores = false;

            if (this.hHnd != null && this.hHnd != this.chkShowScores)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.chkShowScores);
            }
        }

        private void chkShowLoadings_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkShowLoadings.Checked)
                showLoadings = true;
            else
                showLoadings = false;

            if (this.hHnd != null && this.hHnd != this.chkShowLoadings)
                this.ValidateUserInput(this.hHnd);
            else
            {
                this.hHnd = null;
                this.ValidateUserInput(this.chkShowLoadings);
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so F1 reaches this handler even when a child control
            // has focus.
            if (e.KeyCode == Keys.F1)
                ShowHelp();
        }

        private void ShowHelp()
        {
            app.ShowHelp("Transform\\Osc", "transformationdlg.htm");
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Clears any status text a preview may have left before the dialog closes with Cancel.
            app.SetStatusBarText("");
            this.DialogResult = ((Button)sender).DialogResult;
        }

        #endregion


        /// <summary>
        /// Plots the unmodified input data. 
        /// </summary>
        private void PlotInputMatrix()
        {
            // selectedX can be null here after a failed existing-model run, and that null is
            // passed to the viewer.
            this.plotControlForOriginalSpectra.SetMatrix(this.selectedX);
        }

        /// <summary>
        /// Plots the transformed output data. 
        /// </summary>
        private void PlotOutputMatrix()
        {
            this.plotControlForTransformedSpectra.SetMatrix(this.transformedData);
        }

        private void InitializePlotControls()
        {
            // Both viewers are made read-only and docked to fill their group boxes, so they resize
            // with the preview panel rows.
            this.plotControlForOriginalSpectra.SetReadonly(true);
            Control plotCtrl1 = (Control)plotControlForOriginalSpectra;
            plotCtrl1.Dock = DockStyle.Fill;
            this.grpOriginalSpectra.Controls.Add(plotCtrl1);

            this.plotControlForTransformedSpectra.SetReadonly(true);
            Control plotCtrl2 = (Control)plotControlForTransformedSpectra;
            plotCtrl2.Dock = DockStyle.Fill;
            this.grpTransformedSpectra.Controls.Add(plotCtrl2);
        }

        public void PerformOSC()
        {
            // Both X matrices are refreshed so the run uses the selector's current state, not
            // values cached by earlier events.
            this.inputMatrixX = this.dataSelectorX.GetMatrix();
            this.selectedX = this.dataSelectorX.GetSelectedMatrix(false);

            if (this.chkExistingModel.Checked)
            {
                if (this.cmbExistingModel.Items.Count > 0)
                {
                    ELROTIA.Interfaces.IProject project = app.GetProject();
                    // The model is looked up by the display name chosen in the combo, which
                    // AddModels filled from result names.
                    ELROTIA.Interfaces.IResult existingModel = project.GetResult((string)this.cmbExistingModel.SelectedItem);
                    this.usedmodel = existingModel.GetName();
                    this.weights = existingModel.GetMatrix("Weights");
                    this.loadings = existingModel.GetMatrix("oloadings");
                    // Both matrices are replaced by their Clone() results only when both exist;
                    // the next check handles the case where either is missing.
                    if (this.weights != null && this.loadings != null)
                    {
                        this.weights = this.weights.Clone();
                        this.loadings = this.loadings.Clone();
                    }

                    if (weights != null && loadings != null && this.selectedX != null && ELROTIA.Interfaces.Matrix.IsDouble(this.selectedX))
                    {
                        // Applies the stored model to the selected X. Only the scores are read
                        // back from the wrapper; weights and loadings stay those of the model.
                        this.transformedData = wrapper.ComputeApplyOSC(this.selectedX, this.loadings, this.weights);
                        this.scores = this.wrapper.Scores;

                        ELROTIA.Interfaces.Matrix.CopyColumnHeaders(this.selectedX, this.transformedData);
                        ELROTIA.Interfaces.Matrix.CopyRowHeaders(this.selectedX, this.transformedData);
                    }
                    else
                    {
                        // A missing matrix or non-numeric X leaves nothing to show, so even
                        // selectedX is cleared and the input plot receives null.
                        this.transformedData = null;
                        this.outputMatrix = null;
                        this.selectedX = null;
                        return;
                    }
                }
                else
                {
                    // No model matched the selected X, so no output is produced.
                    this.transformedData = null;
                    this.outputMatrix = null;
                    return;
                }
            }
            else
            {
                this.inputMatrixY = this.dataSelectorY.GetMatrix();
                this.selectedY = this.dataSelectorY.GetSelectedMatrix(false);

                // Decimal control values are cast directly: the component count to long and the
                // tolerance percent to float, for example 95 becomes 95.0f.
                this.oscComponents = (long)this.nupdnOSCComponent.Value;
                this.tolerance = (float)this.nupdnTolarance.Value;

                // An empty box is treated as one iteration. Setting Text also raises
                // txtMaxIterNum_TextChanged, which runs validation again.
                if (this.txtMaxIterNum.Text.Length == 0)
                    this.txtMaxIterNum.Text = "1";
                // Text that is not a valid Int32 leaves no transformed data. For example, eleven
                // digits overflow.
                int iterations;
                if (!int.TryParse(this.txtMaxIterNum.Text, out iterations))
                {
                    this.transformedData = null;
                    this.outputMatrix = null;
                    return;
                }
                this.iterationNumber = iterations;

                // The same checks ValidateUserInput makes for X and Y are repeated here, so a run
                // never starts on non-numeric, missing or mismatched data.
                if (this.selectedX != null && ELROTIA.Interfaces.Matrix.IsDouble(this.selectedX) &&
                     this.selectedY != null && ELROTIA.Interfaces.Matrix.IsDouble(this.selectedY) && !ELROTIA.Interfaces.Matrix.IsMissing(this.selectedY) &&
                     this.selectedX.GetSize(0) == this.selectedY.GetSize(0))
                {
                    this.transformedData = wrapper.ComputeOSC(this.selectedX, this.selectedY, this.oscComponents, this.iterationNumber, this.tolerance);
                    this.weights = this.wrapper.Weights;
                    this.loadings = this.wrapper.Loadings;
                    this.scores = this.wrapper.Scores;
                    // rettype is refreshed only here; the existing-model branch leaves it
                    // unchanged.
                    this.rettype = this.wrapper.fcnRetType;

                    
                }
                else
                {
                    this.transformedData = null;
                    this.outputMatrix = null;
                    return;
                }
            }

            if (this.transformedData != null)
            {
                //creating new matrix for the entire original matrix
                if (this.dataSelectorX.SelectedRowRange == null && this.dataSelectorX.SelectedColumnRange == null)
                {
                    this.outputMatrix = this.transformedData;
                    Dictionary<string, string> metaData = this.inputMatrixX.GetAllMetadata();
                    foreach (string key in metaData.Keys)
                    {
                        if (key.CompareTo("internalname") != 0)
                            this.outputMatrix.SetMetadata(key, metaData[key]);
                    }

                    // Each X row and column range is copied into a new range object with the same
                    // name, color and range text, then added to the output.
                    List<MatrixRowRange> rowRanges = this.inputMatrixX.GetRowRanges();
                    foreach (MatrixRowRange range in rowRanges)
                    {
                        MatrixRowRange newRange = new MatrixRowRange();
                        newRange.Name = range.Name;
                        newRange.Color = range.Color;
                        newRange.NamewithRange = range.NamewithRange;
                        newRange.Range = range.Range;
                        this.outputMatrix.AddRange(newRange);
                    }

                    List<MatrixColumnRange> columnRanges = this.inputMatrixX.GetColumnRanges();
                    foreach (MatrixColumnRange range in columnRanges)
                    {
                        MatrixColumnRange newRange = new MatrixColumnRange();
                        newRange.Name = range.Name;
                        newRange.Color = range.Color;
                        newRange.NamewithRange = range.NamewithRange;
                        newRange.Range = range.Range;
                        this.outputMatrix.AddRange(newRange);
                    }
                }
                else
                {
                    // A dimension with no selected range gets every zero-based index; for example,
                    // 10 rows gives 0 through 9.
                    if (this.dataSelectorX.SelectedRowRange == null)
                    {
                        this.rowRange = new List<int>();
                        for (int row = 0; row < this.inputMatrixX.GetSize(0); row++)
                            this.rowRange.Add(row);
                        this.columnRange = this.dataSelectorX.SelectedColumnRange.GetList();
                    }

                    else if (this.dataSelectorX.SelectedColumnRange == null)
                    {
                        this.columnRange = new List<int>();
                        for (int column = 0; column < this.inputMatrixX.GetSize(1); column++)
                            this.columnRange.Add(column);
                        this.rowRange = this.dataSelectorX.SelectedRowRange.GetList();
                    }

                    else
                    {
                        this.rowRange = this.dataSelectorX.SelectedRowRange.GetList();
                        this.columnRange = this.dataSelectorX.SelectedColumnRange.GetList();
                    }

                    // The transformed subset and both index lists are passed to CopySubsetMatrix
                    // on a fresh full X matrix, and its return value becomes the output.
                    this.outputMatrix = this.dataSelectorX.GetMatrix().CopySubsetMatrix(this.transformedData, this.rowRange, this.columnRange);
                }
            }

            if (this.outputMatrix != null)
            {
                // Headers come from the full X matrix. The name gets a suffix; for example,
                // "Spectra" becomes "Spectra_OSC".
                ELROTIA.Interfaces.Matrix.CopyColumnHeaders(this.inputMatrixX, this.outputMatrix);
                ELROTIA.Interfaces.Matrix.CopyRowHeaders(this.inputMatrixX, this.outputMatrix);
                this.outputMatrix.SetName(this.inputMatrixX.GetName() + "_OSC");
            }
        }

        private void AddModels()
        {
            IProject project = app.GetProject();
            if (project == null)
                return;
            // The combo is cleared and filled only when the project has results; with none, the
            // old entries and enabled state stay as they were.
            int resultCnt = project.GetResultCount();

            if (resultCnt > 0)
            {
                IResult result = null;
                this.cmbExistingModel.Items.Clear();
                this.cmbExistingModel.Enabled = true;
                for (int i = 0; i < resultCnt; i++)
                {
                    result = project.GetResult(i);
                    int modelCols = 0;
                    // If the COLS metadata is missing or not an integer, the parse fails and
                    // modelCols stays 0.
                    int.TryParse(result.GetMetadata("COLS"), out modelCols);

                    //only OSC models with the same number of variables as the selected X are offered
                    if (this.selectedX != null && this.selectedX.GetSize(1) == modelCols && result.GetMetadata("modeltype") == "osc")
                        this.cmbExistingModel.Items.Add(result.GetName());
                }
                // The first match is selected so PerformOSC and ValidateUserInput have a
                // SelectedItem to look up. With no match, the combo stays enabled but empty.
                if (this.cmbExistingModel.Items.Count > 0)
                    this.cmbExistingModel.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Checks are tried in order and the first failure wins, pinning hHnd and errorText. Every
        /// branch requires hHnd to be null, so a caller that has not cleared it only shows the
        /// existing error again.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            if (this.selectedX == null)
                this.selectedX = this.dataSelectorX.GetSelectedMatrix(false);
            if (this.selectedY == null)
                this.selectedY = this.dataSelectorY.GetSelectedMatrix(false);

            // Pending window messages are processed before the checks read the selection state.
            Application.DoEvents();

            if (this.hHnd == null && this.selectedX == null)
            {
                this.hHnd = this.dataSelectorX;
                this.errorText = "There are not enough samples/variables in X to perform OSC";
            }
            else if (this.hHnd == null && this.selectedX.GetSize(1) < 2)
            {
                this.hHnd = this.dataSelectorX;
                this.errorText = "X should have a minimum of two variables";
            }
            else if (this.hHnd == null && !Matrix.IsDouble(this.selectedX))
            {
                this.hHnd = this.dataSelectorX;
                this.errorText = "X has non-numeric data.\nOSC cannot be performed on this.";
            }
            else if (this.hHnd == null && Matrix.HasFullColumnMissing(this.selectedX))
            {
                this.hHnd = this.dataSelectorX;
                this.errorText = "In some columns of X all values are missing.\nOSC cannot be performed on this.";
            }
            else if (this.hHnd == null && !this.chkExistingModel.Checked && this.selectedY == null)
            {
                this.hHnd = this.dataSelectorY;
                this.errorText = "There are not enough samples/variables in Y to perform OSC";
            }
            else if(this.hHnd == null && !this.chkExistingModel.Checked && this.selectedY.GetSize(1) != 1)
            {
                this.hHnd = this.dataSelectorY;
                this.errorText = "Y should have only one variable";
            }
            else if (this.hHnd == null && !this.chkExistingModel.Checked && !Matrix.IsDouble(this.selectedY))
            {
                this.hHnd = this.dataSelectorY;
                this.errorText = "Y has non-numeric data.\nOSC cannot be performed on this.";
            }
            else if (this.hHnd == null && !this.chkExistingModel.Checked && Matrix.IsMissing(this.selectedY))
            {
                this.hHnd = this.dataSelectorY;
                this.errorText = "Y has missing value.\nOSC cannot be performed on this.";
            }
            else if (this.hHnd == null && !this.chkExistingModel.Checked && this.selectedX.GetSize(0) != this.selectedY.GetSize(0))
            {
                // When the row counts of X and Y differ, the error goes on X if validation came
                // from the X selector, and on Y otherwise.
                if (control == this.dataSelectorX)
                    this.hHnd = control;
                else
                    this.hHnd = this.dataSelectorY;
                    
                this.errorText = "Ensure X and Y have same number of samples.";
            }
            else if (this.hHnd == null && this.chkExistingModel.Checked && this.cmbExistingModel.Items.Count <= 0)
            {
                this.hHnd = this.cmbExistingModel;
                this.errorText = "A valid OSC model is required";
            }
            else if (this.hHnd == null && this.chkExistingModel.Checked)
            {
                // Loads the chosen model's loadings and weights into the shared fields; the same
                // fields are reassigned by PerformOSC.
                ELROTIA.Interfaces.IResult existingModel = app.GetProject().GetResult((string)this.cmbExistingModel.SelectedItem);
                this.loadings = existingModel.GetMatrix("oloadings");
                this.weights = existingModel.GetMatrix("Weights");

                if ((this.loadings == null) || (this.weights == null))
                {
                    // A model without both matrices is reported on the control that started
                    // validation.
                    this.hHnd = control;
                    this.errorText = "You have to select a model with loadings and weights";
                }
            }
            // Any error disables OK and shows a tooltip on the pinned control; otherwise OK is
            // enabled.
            if (this.hHnd != null)
            {
                this.btnOK.Enabled = false;
                unscToolTipControl.Show(this.hHnd, (int)MessageType.ErrorMessage, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                this.btnOK.Enabled = true;
                this.hHnd = null;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A click on the caption help button opens help. This message and the two handled
            // below are not passed to base.WndProc, so Windows' default handling for them does not
            // run.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                this.ShowHelp();
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // toggle between the working area of the primary screen and the previous bounds
                if (!isMaximized)
                {
                    // Saves the current bounds and fills the primary screen's working area.
                    // FixedDialog and the hidden grip stop resizing in this state.
                    restoreRect = this.Bounds;
                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else
                {
                    // Restores the saved bounds and makes the form sizable again.
                    this.Bounds = restoreRect;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.SizeGripStyle = SizeGripStyle.Auto;
                }
                isMaximized = !isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                // test if the message is for the system menu 
                if ((m.LParam.ToInt32()) >> 16 != 0)
                {
                    int uEnable = MF_ENABLED;
                    if (isMaximized)
                        uEnable = MF_DISABLED | MF_GRAYED;

                    // Move is grayed while the form fills the working area and enabled again
                    // otherwise.
                    EnableMenuItem(m.WParam, SC_MOVE, uEnable);
                }
            }
            else
            {
                // All messages not matched above get the default form handling.
                base.WndProc(ref m);
            }
        }
    }
    #endregion
}
