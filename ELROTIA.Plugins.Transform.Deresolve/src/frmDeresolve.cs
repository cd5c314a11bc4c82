/*
 * A modal dialog for the Deresolve transform: the user picks a matrix and optional row and column
 * ranges in the data selector, chooses a channel count, and can preview the original and
 * transformed spectra in two line-plot viewers. Selection, channel and preview changes all lead to
 * PerformDeresolve, which runs DeresolveWrapper on the selected data and fills the shared fields
 * transformedData and outputMatrix. The plot methods then read those fields. When the whole matrix
 * is selected, PerformDeresolve builds the output from the transformed data directly. Otherwise it
 * hands the transformed data, with row and column index lists, to the input's CopySubsetMatrix,
 * and SetAllMetadata then appends a pretreatment record. WndProc handles the caption help button,
 * toggles between a working-area size and the normal size on title-bar double-click, and blocks
 * moving while the dialog is enlarged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Deresolve transformation form
    /// </summary>
    public class frmDeresolve : System.Windows.Forms.Form
    {
        #region win32

        /// <summary>
        /// Standard Win32 message, hit-test, system-command and menu-flag codes, used only by
        /// WndProc.
        /// </summary>
        private const int HTCAPTION = 0x2;
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_INITMENUPOPUP = 0x117;
        private const int WM_NCLBUTTONDBLCLK = 0xA3; //163
        private const int HTHELP = 0x000015; //21

        /// <summary>
        /// Used from WndProc to gray or enable the Move entry of the system menu.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        #endregion win32

        #region Windows Forms Designer generated code

        /// <summary>
        /// Owns the tooltip provider, so disposing this container also frees it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblNumChannels;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpOriginalSpectra;
        private System.Windows.Forms.GroupBox grpTransformedSpectra;
        private System.Windows.Forms.GroupBox grpParameters;
        private System.Windows.Forms.ToolTip toolTipProvider;
        private ELROTIA.Interfaces.NumericControl nupdnChannels;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the data selector at the top, then the parameters group, the preview checkbox,
        /// a two-row table holding the two plot group boxes, and bottom-anchored OK and Cancel
        /// buttons; the channel control's minimum and starting value are both 2.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblNumChannels = new System.Windows.Forms.Label();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.nupdnChannels = new ELROTIA.Interfaces.NumericControl();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnChannels)).BeginInit();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(140, 425);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 425);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // lblNumChannels
            //
            this.lblNumChannels.AutoSize = true;
            this.lblNumChannels.Location = new System.Drawing.Point(6, 19);
            this.lblNumChannels.Name = "lblNumChannels";
            this.lblNumChannels.Size = new System.Drawing.Size(210, 13);
            this.lblNumChannels.TabIndex = 0;
            this.lblNumChannels.Text = "&Number of channels to use for convolution:";
            //
            // chkPreview
            //
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(11, 144);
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
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.grpOriginalSpectra, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpTransformedSpectra, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 167);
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
            // grpParameters
            //
            this.grpParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpParameters.Controls.Add(this.nupdnChannels);
            this.grpParameters.Controls.Add(this.lblNumChannels);
            this.grpParameters.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpParameters.Location = new System.Drawing.Point(11, 91);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(410, 47);
            this.grpParameters.TabIndex = 1;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Parameters";
            //
            // nupdnChannels
            //
            this.nupdnChannels.Location = new System.Drawing.Point(245, 16);
            this.nupdnChannels.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nupdnChannels.Name = "nupdnChannels";
            this.nupdnChannels.Size = new System.Drawing.Size(78, 20);
            this.nupdnChannels.TabIndex = 1;
            this.nupdnChannels.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nupdnChannels.ValueChanged += new System.EventHandler(this.nupdnChannels_ValueChanged);
            //
            // toolTipProvider
            //
            this.toolTipProvider.IsBalloon = true;
            this.toolTipProvider.ShowAlways = true;
            this.toolTipProvider.ToolTipTitle = "Deresolve";
            //
            // unscDataSelector
            //
            this.unscDataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.unscDataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelector.EnableColumnRange = true;
            this.unscDataSelector.EnableMatrix = true;
            this.unscDataSelector.EnableRowRange = true;
            this.unscDataSelector.GroupText = "Data";
            this.unscDataSelector.IsExpertMode = true;
            this.unscDataSelector.KeepOutVisible = false;
            this.unscDataSelector.Location = new System.Drawing.Point(11, 10);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(410, 75);
            this.unscDataSelector.TabIndex = 0;
            //
            // frmDeresolve
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 459);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.grpParameters);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 220);
            this.Name = "frmDeresolve";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Deresolve";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmDeresolve_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnChannels)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Forms Designer generated code

        #region Properties

        /// <summary>
        /// Gets the output matrix
        /// </summary>
        public IMatrix OutputMatrix
        {
            // Stays null until PerformDeresolve produces a result, and is reset to null when the
            // selection is unusable.
            get
            {
                return outputMatrix;
            }
        }

        /// <summary>
        /// Gets whether the preview was checked
        /// </summary>
        public Boolean WasPreviewChecked
        {
            get
            {
                return chkPreview.Checked;
            }
        }

        #endregion Properties

        #region Private Members

        /// <summary>
        /// Name written into the pretreatment metadata, the origin text and the audit string.
        /// </summary>
        private string transformation = "Deresolve";
        private string creator = string.Empty;
        private string version = string.Empty;
        /// <summary>
        /// Shows the validation errors, anchored to the data selector.
        /// </summary>
        private TooltipCtrl unscToolTipControl = new TooltipCtrl(); //Tooltip Control for error messages
        private string errorText = string.Empty;

        private IApplication app;
        private DeresolveWrapper wrapper;
        /// <summary>
        /// inputMatrix is the full matrix from the selector; selectedMatrix is the chosen subset,
        /// and it is the part that gets transformed.
        /// </summary>
        private IMatrix inputMatrix;
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;
        /// <summary>
        /// transformedData is the wrapper's result for the subset; outputMatrix is what
        /// OutputMatrix hands back.
        /// </summary>
        private IMatrix transformedData;
        /// <summary>
        /// Zero-based index lists passed to CopySubsetMatrix when only part of the matrix is
        /// selected.
        /// </summary>
        private List<int> rowRange;
        private List<int> columnRange;
        private IMatrixViewer plotControlForOriginalSpectra = null;
        private IMatrixViewer plotControlForTransformedSpectra = null;

        /// <summary>
        /// Column count of the current selection; half of it caps the channel control.
        /// </summary>
        private int variableCount;
        /// <summary>
        /// Together with restoreRect, tracks WndProc's own enlarge-and-restore toggle and the
        /// bounds to return to.
        /// </summary>
        private Boolean isMaximized = false;
        private Rectangle restoreRect = Rectangle.Empty;
        #endregion Private Members

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public frmDeresolve(IApplication mainApp, int variableCnt, string Creator, string Version)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Only a starting value; OnShown and column-range changes replace it with the
            // selection's column count.
            variableCount = variableCnt;
            app = mainApp;
            creator = Creator;
            version = Version;

            // One viewer for each preview group box; InitializePlotControls also needs each one to
            // be a Control.
            plotControlForOriginalSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            plotControlForTransformedSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            // Must follow InitializeComponent, because it adds the viewers to the group boxes
            // created there.
            this.InitializePlotControls();

            wrapper = new DeresolveWrapper();

            // Integer division, so 9 variables give a maximum of 4 channels.
            nupdnChannels.Maximum = variableCnt / 2;
            // The preview is hidden and the form collapsed until the preview box is checked.
            this.tableLayoutPanel1.Visible = false;
            this.Height = this.MinimumSize.Height;
        }
        #endregion Constructor

        #region Event Handlers

        /// <summary>
        /// OK button handler
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The full matrix is read here so that the audit string below can name it.
            Cursor.Current = Cursors.WaitCursor;
            inputMatrix = unscDataSelector.GetMatrix();
            app.SetStatusBarText("Applying Deresolve transformation on data, please wait...");
            app.Refresh();
            // GetUserLogString returns an empty string if inputMatrix is still null, so this call
            // depends on the line above.
            app.Audit(this.GetUserLogString());
            // Assigning the button's own DialogResult (OK or Cancel) closes the modal dialog with
            // that result.
            DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// Cancel button handler
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// Load form handler
        /// </summary>
        private void frmDeresolve_Load(object sender, EventArgs e)
        {
            // Without an open project there is nothing to select, so selection and OK are both
            // disabled.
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
            // The range handler is attached only after the selector has been set up.
            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
        }

        /// <summary>
        /// Additional operations after the form is shown
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // Reads the initial selection once the form is visible; if it exists, the channel cap
            // follows its column count.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix != null)
            {
                variableCount = (int)selectedMatrix.GetSize(1);
                SetMaxChannels();
            }
            // Runs even with a null selection, so the user sees the error tooltip and OK is
            // disabled.
            ValidateUserInput();
        }

        /// <summary>
        /// Handler for channels value change
        /// </summary>
        private void nupdnChannels_ValueChanged(object sender, System.EventArgs e)
        {
            // With the preview off, nothing is computed here; the value is read later when
            // PerformDeresolve runs. SetMaxChannels resetting the value to 2 also raises this
            // handler when the value was different.
            if (chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;

                this.PerformDeresolve();
                this.PlotInputMatrix();
                this.PlotOutputMatrix();

                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Handler for checking the preview checkbox
        /// </summary>
        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (chkPreview.Checked)
            {
                this.tableLayoutPanel1.Visible = true;
                // The height grows by the plot table's space; with the 220 minimum and a 25-pixel
                // button it becomes 220 + 270 + 25 + 5 = 520.
                this.Height = this.MinimumSize.Height + 270 + btnOK.Height + 5;

                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Deresolve transformation on data, please wait...");
                app.Refresh();

                this.PerformDeresolve();
                this.PlotInputMatrix();
                this.PlotOutputMatrix();

                // Clears the progress message that was set above.
                app.SetStatusBarText("");
                app.Refresh();
            }
            else
            {
                // Hides the plots and shrinks the form back to its minimum height.
                this.tableLayoutPanel1.Visible = false;
                this.Height = this.MinimumSize.Height;
            }

        }

        /// <summary>
        /// Handler for the matrix selection changed event in dataselector control
        /// </summary>

        void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Apply transformation if col range changed
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);

            // Only a column-range change alters the variable count and the channel cap; a row
            // change keeps them.
            if (selectedMatrix != null && selectedRange is MatrixColumnRange)
            {
                variableCount = (int)selectedMatrix.GetSize(1);
                SetMaxChannels();
            }

            // A column or row change returns after validation. ValidateUserInput already re-runs
            // the preview when it is checked, so the preview is not computed twice.
            if (selectedRange is MatrixColumnRange || selectedRange is MatrixRowRange)
            {
                ValidateUserInput();
                return;
            }

            // Any other change refreshes the preview only when the selection is not mixed.
            if (!unscDataSelector.IsMixedSelection)
            {
                // Recomputes the preview only while it is visible.
                if (chkPreview.Checked)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    app.SetStatusBarText("Applying Deresolve transformation on data, please wait...");
                    app.Refresh();
                    PerformDeresolve();
                    PlotInputMatrix();
                    PlotOutputMatrix();
                    app.SetStatusBarText("");
                    app.Refresh();
                }
            }
        }

        //Help
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // F1 reaches this handler even when a child control has focus, because KeyPreview is
            // set on the form.
            if (e.KeyCode.Equals(Keys.F1))
            {
                this.ShowHelp();
                return;
            }
        }
        #endregion Event Handlers

        #region private methods
        /// <summary>
        /// Shows the help for this Dialog
        /// </summary>
        private void ShowHelp()
        {
            // Opens this dialog's help topic through the host application.
            app.ShowHelp("Transform\\Deresolv", "transformationdlg.htm");
        }

        /// <summary>
        /// Set maximum channels
        /// </summary>
        private void SetMaxChannels()
        {
            // Applies only when there are at least 4 columns. For example, 7 columns give a cap of
            // 3 with the value reset to 2. With fewer columns the cap and the OK state are left as
            // they are, and ValidateUserInput disables OK.
            if ((variableCount / 2) >= 2)
            {
                nupdnChannels.Maximum = variableCount / 2;
                nupdnChannels.Value = 2;
                btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// Plots the input matrix
        /// </summary>
        private void PlotInputMatrix()
        {
            // Can pass null, since PerformDeresolve clears selectedMatrix when the selection is
            // missing or not numeric.
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }

        /// <summary>
        /// Plots the transformed matrix
        /// </summary>
        private void PlotOutputMatrix()
        {
            // Can pass null whenever PerformDeresolve produced no result.
            plotControlForTransformedSpectra.SetMatrix(transformedData);
        }

        /// <summary>
        /// Intializes the plotcontrols
        /// </summary>
        private void InitializePlotControls()
        {
            // Each viewer is set read-only and docked to fill its group box.
            plotControlForOriginalSpectra.SetReadonly(true);
            Control plotControl = plotControlForOriginalSpectra as Control;
            plotControl.Dock = DockStyle.Fill;
            grpOriginalSpectra.Controls.Add(plotControl);
            plotControlForTransformedSpectra.SetReadonly(true);
            plotControl = plotControlForTransformedSpectra as Control;
            plotControl.Dock = DockStyle.Fill;
            grpTransformedSpectra.Controls.Add(plotControl);
        }

        /// <summary>
        /// Perform Deresolve transformation
        /// </summary>
        public void PerformDeresolve()
        {
            // Both matrices are read again on every call, so the result always matches the current
            // selection.
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // Non-numeric or missing selections fall to the else branch, which clears all results.
            if (selectedMatrix != null && Matrix.IsDouble(selectedMatrix))
            {
                // Requires at least 4 columns, the same threshold ValidateUserInput uses.
                if ((selectedMatrix.GetSize(1)) / 2 >= 2)
                {
                    int channels = (int)nupdnChannels.Value;
                    transformedData = wrapper.Deresolv(selectedMatrix, channels);
                    // The transformed data takes the subset's row and column labels.
                    Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                    Matrix.CopyRowHeaders(selectedMatrix, transformedData);
                }
                else
                {
                    // Results are cleared so that an earlier result cannot be returned for a
                    // selection that is too narrow.
                    transformedData = null;
                    outputMatrix = null;
                }
            }
            else
            {
                transformedData = null;
                outputMatrix = null;
                // Clearing the selection too makes the original-spectra plot empty for unusable
                // data.
                selectedMatrix = null;
            }

            if (transformedData != null)
            {
                // With no ranges selected, the whole matrix was transformed, so the result itself
                // becomes the output and takes on the input's metadata and range definitions.
                if ((unscDataSelector.SelectedRowRange == null) && (unscDataSelector.SelectedColumnRange == null))
                {
                    outputMatrix = transformedData;
                    Dictionary<string, string> metadics = inputMatrix.GetAllMetadata();
                    foreach (string key in metadics.Keys)
                    {
                        // internalname is skipped; SetAllMetadata records the input's internal
                        // name under "source" instead.
                        if (key.CompareTo("internalname") != 0)
                        {
                            outputMatrix.SetMetadata(key, metadics[key]);
                        }

                    }

                    List<MatrixRowRange> rowRanges = inputMatrix.GetRowRanges();
                    foreach (MatrixRowRange rRange in rowRanges)
                    {
                        // New range objects are built with the same name, color and range text,
                        // rather than adding the input's own range objects.
                        MatrixRowRange newRange = new MatrixRowRange();
                        newRange.Name = rRange.Name;
                        newRange.Color = rRange.Color;
                        newRange.NamewithRange = rRange.NamewithRange;
                        newRange.Range = rRange.Range;
                        outputMatrix.AddRange(newRange);
                    }

                    List<MatrixColumnRange> colRanges = inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange cRange in colRanges)
                    {
                        MatrixColumnRange newRange = new MatrixColumnRange();
                        newRange.Name = cRange.Name;
                        newRange.Color = cRange.Color;
                        newRange.NamewithRange = cRange.NamewithRange;
                        newRange.Range = cRange.Range;
                        outputMatrix.AddRange(newRange);
                    }

                }
                else
                {
                    // A missing range on one side means every index on that side. For example, a
                    // 10-row input with only columns selected gives rows 0 to 9.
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
                    // The input's CopySubsetMatrix receives the transformed subset together with
                    // the two index lists.
                    outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
                }
            }

            // For example, an input named "Spectra" yields an output named "Spectra_Deresolve".
            if (outputMatrix != null)
            {
                outputMatrix.SetName(inputMatrix.GetName() + "_Deresolve");
                SetAllMetadata();
            }
        }

        /// <summary>
        /// Sets the metadata
        /// </summary>
        private void SetAllMetadata()
        {
            // Links the output back to the matrix it came from.
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            int noOfRows = (int)inputMatrix.GetSize(0);
            int noOfCols = (int)inputMatrix.GetSize(1);
            string rows = string.Empty;
            string cols = string.Empty;
            // Without a selected range, the 1-based full span is written, for example "1-50" for
            // 50 rows; otherwise the selector's range text is used.
            if (unscDataSelector.SelectedRowRange == null)
            {
                rows = "1-" + noOfRows.ToString();
            }
            else
            {
                rows = unscDataSelector.SelectedRowRange.Range;
            }
            if (unscDataSelector.SelectedColumnRange == null)
            {
                cols = "1-" + noOfCols.ToString();
            }
            else
            {
                cols = unscDataSelector.SelectedColumnRange.Range;
            }

            Dictionary<string, string> metaDic = outputMatrix.GetAllMetadata();
            // Stays 1 when the metadata or the key is missing; "2" becomes 3. If the value does
            // not parse, TryParse sets count to 0 and 0 is written. In the whole-matrix case the
            // input's count was copied just before, so numbering continues from the input's.
            int count = 1;
            if (metaDic != null && metaDic.ContainsKey("numpretreat") && int.TryParse(metaDic["numpretreat"], out count))
            {
                count++;
            }
            outputMatrix.SetMetadata("numpretreat", count.ToString());
            string pretreatValue = "pretreatment" + count.ToString();
            // Produces a record such as
            // "TRANS=Deresolve;CREATOR=...;VERSION=...;ROWRANGE=1-50;COLRANGE=1-200;ROWS=50;COLS=200;CHANNELS=2;",
            // stored under the key "pretreatment" followed by the count.
            string metavalue = "TRANS=" + transformation + ";CREATOR=" + creator + ";VERSION=" + version + ";" +
                "ROWRANGE=" + rows + ";COLRANGE=" + cols + ";" + "ROWS=" + noOfRows + ";COLS=" + noOfCols + ";" + "CHANNELS=" + nupdnChannels.Value + ";";

            string additionalInfo = "Channels : " + nupdnChannels.Value;

            // The URS entry is appended last, with no trailing separator.
            metavalue = metavalue + "URS=" + additionalInfo;
            outputMatrix.SetMetadata(pretreatValue, metavalue);



            // A readable summary of the output's name, size, local creation time, transform and
            // channel count.
            string additionalmetaValue = "Name : " + outputMatrix.GetName() + System.Environment.NewLine +
            "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + System.Environment.NewLine +
            "Created : " + System.DateTime.Now.ToString() + System.Environment.NewLine +
            "Applied Transformation : " + transformation + System.Environment.NewLine +
            "Channels : " + nupdnChannels.Value + System.Environment.NewLine;

            outputMatrix.SetMetadata("origin", additionalmetaValue);
        }

        /// <summary>
        /// Gets the user log string. This could be used for auditing.
        /// </summary>
        private string GetUserLogString()
        {
            // Returns an empty string when no input matrix has been read.
            if (inputMatrix == null)
            {
                return string.Empty;
            }

            string logString = string.Empty;

            logString += "Applied " + transformation + " transformation on " + "\"" + inputMatrix.GetName() + "\"";

            // Ranges use the selector's text, or a 1-based full span such as "1-50" when none is
            // selected.
            logString += ";Row range : " + (unscDataSelector.SelectedRowRange == null ? "1-" + inputMatrix.GetSize(0) : unscDataSelector.SelectedRowRange.Range);
            logString += ";Column range : " + (unscDataSelector.SelectedColumnRange == null ? "1-" + inputMatrix.GetSize(1) : unscDataSelector.SelectedColumnRange.Range);
            logString += ";Channels : " + nupdnChannels.Value;
            return logString;
        }

        /// <summary>
        /// Validates User Input
        /// </summary>
        private void ValidateUserInput()
        {
            // The checks run in order, and the first failure shows its error and disables OK.
            if (selectedMatrix == null)
            {
                errorText = "There are not enough samples/variables to perform Deresolve transformation";
                unscToolTipControl.Show(unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
                btnOK.Enabled = false;
            }
            else if (!Matrix.IsDouble(selectedMatrix))
            {
                errorText = "The selection has non-numeric data.\nDeresolve transformation cannot be\napplied on this data.";
                unscToolTipControl.Show(unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
                btnOK.Enabled = false;
            }
            else if (selectedMatrix.GetSize(1) < 4)
            {
                errorText = "There should be at least 4 variables\nto perform Deresolve transformation.";
                unscToolTipControl.Show(unscDataSelector, 1, errorText, "Error", ToolTipIcon.Error);
                btnOK.Enabled = false;
            }
            else
            {
                btnOK.Enabled = true;
            }

            // Runs even after a failed check; PerformDeresolve then clears the results, so the
            // plots show no transformed data.
            if (chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Applying Deresolve transformation on data, please wait...");
                app.Refresh();
                PerformDeresolve();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("");
                app.Refresh();
            }
        }


        #endregion


        #region form overrides-help
        /// <summary>
        /// Snooper on windows messages sent to this form
        /// </summary>
        /// <param name="m"></param>
        /// <remarks>
        /// Implemented for help http://support.microsoft.com/?kbid=155803
        /// </remarks>
        protected override void WndProc(ref Message m)
        {
            // While enlarged, Move commands are dropped. The low four bits of wParam are masked
            // off, so 0xF012 also counts as SC_MOVE.
            if (isMaximized)
            {
                //ignore Move
                if (((m.Msg == WM_SYSCOMMAND)))
                {
                    int wParam = m.WParam.ToInt32() & 0xFFF0;
                    if (wParam == SC_MOVE)
                    {
                        return;
                    }
                }
            }

            // A click on the caption help button opens help directly, and this message is not
            // passed to base.WndProc.
            if (m.Msg.Equals(WM_NCLBUTTONDOWN) && (int)m.WParam == HTHELP)
            {

                this.ShowHelp();

            }
            //Double click event to toggle between max and restore
            else if (m.Msg.Equals(WM_NCLBUTTONDBLCLK))
            {
                // Saves the current bounds and fills the primary screen's working area with a
                // fixed border so the user cannot resize it; the second double-click restores the
                // saved bounds and a sizable border.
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
            else if ((m.Msg == WM_INITMENUPOPUP))
            {
                Int32 lParam;
                Int32 Style;
                lParam = m.LParam.ToInt32();
                // A non-zero high word of lParam marks the window's system menu; its Move item is
                // grayed while enlarged and enabled otherwise.
                if ((lParam >> 16) != 0)
                {
                    Style = MF_ENABLED;
                    if (isMaximized)
                    {
                        Style = MF_GRAYED | MF_DISABLED;
                    }
                    EnableMenuItem(m.WParam, SC_MOVE, Style);
                }
            }
            else
            {
                // Only messages not handled above reach the default processing.
                base.WndProc(ref m);
            }
        }
        #endregion
    }
}
