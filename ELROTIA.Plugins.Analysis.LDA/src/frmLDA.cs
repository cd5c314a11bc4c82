/*
 * A Windows Forms dialog that gathers the inputs for a discriminant analysis: a numeric predictor
 * matrix, a single-column category matrix, sample weights, the method, the prior choice and which
 * already-applied pretreatments to reuse. Matrices are read from the two data selectors when the
 * form is shown and again whenever a selector's range changes. Each read is followed by
 * ValidateUserInput, which enables OK only when every check passes and otherwise shows an error
 * tooltip on the selector at fault. Pressing OK fills the results: matrices with keep-outs
 * attached, the original and mapped range metadata, the pretreatment index range, the weights
 * matrix and text, and an audit entry. These are exposed through the public properties and fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;
using System.Collections.Generic;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// This class implements the interface for the Linear Discriminant Analysys dialog.
    /// </summary>
    public class frmLDA : Form
    {
        #region Private Members

        /// <summary>
        /// Win32 hit-test code for the caption help button; WndProc compares it with the message's
        /// WParam.
        /// </summary>
        private const int HTHELP = 21;
        /// <summary>
        /// Win32 message for a left mouse press in the non-client area, which includes the caption
        /// help button shown because HelpButton is true.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 161;

        /// <summary>
        /// Error text shown when no X matrix can be obtained; ValidateUserInput also uses it when
        /// no Y matrix can be obtained.
        /// </summary>
        private const string ERR_UNEXPECTED_X = "There are not enough samples/variables or all samples/variables kept out";
        private const string ERR_WRONG_X = "X should be numerical data and should \nnot contain missing values";
        private const string ERR_WRONG_Y = "Y should be single column categorical data\nand should not contain missing values";
        private const string ERR_SIZE_MISMATCH = "Rows of descriptors and categories should match";

        //Control Members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabInputs;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TabPage tabOptions;
        private System.Windows.Forms.ComboBox cmbMethod;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox grpPrior;
        private System.Windows.Forms.RadioButton rbtnEqualPriors;
        private System.Windows.Forms.RadioButton rbtnSamplePriors;
        private UnscDataSelector unscDataSelectorX;
        private UnscDataSelector unscDataSelectorY;
        private System.Windows.Forms.TextBox txtDisplayInfo;

        //Data members
        public IApplication app;
        /// <summary>
        /// Text summary of the weights, filled from the weights control only when OK is pressed.
        /// </summary>
        public string xweightsText = string.Empty;
        /// <summary>
        /// Full matrices behind the selectors; CreateModelMetadata reads their sizes and keep-outs
        /// to describe the original data.
        /// </summary>
        private IMatrix originalX;
        private IMatrix originalY;
        /// <summary>
        /// Matrices restricted to the selected ranges; these are what validation checks and what
        /// the X and Y properties return.
        /// </summary>
        private IMatrix selectedX;
        private IMatrix selectedY;
        /// <summary>
        /// Range string of checked pretreatment indices, set on OK and empty before that.
        /// </summary>
        private string registeredPretreatments = string.Empty;
        private WeightCtrl weightsControl;
        private IMatrix xWeightsMatrix;
        /// <summary>
        /// X selection read with GetSelectedMatrix(false) on OK, before CreateModelMetadata adds
        /// keep-outs to selectedX.
        /// </summary>
        private IMatrix xIncludingKeepOuts;
        private TooltipCtrl unscTooltip = new TooltipCtrl();
        /// <summary>
        /// The error text and the control that owns it. A non-null errorControl stops the remaining
        /// checks in ValidateUserInput, so callers reset it to null before validating again.
        /// </summary>
        private string errorText = string.Empty;
        private System.Windows.Forms.Control errorControl;
        private System.Windows.Forms.TabPage tabAutopretreatment;
        private System.Windows.Forms.Label lblAuto;
        private System.Windows.Forms.CheckedListBox chkLstPretreatments;
        /// <summary>
        /// Designer layout. Besides placing controls, it wires the events the dialog relies on: OK
        /// click, tab selection, both prior radio buttons to one handler, method changes, and Load,
        /// Shown and KeyDown. KeyPreview is on so that F1 reaches OnKeyDown whichever child control
        /// has focus. Equal priors start checked, which matches the initial calcPrior of 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.weightsControl = new ELROTIA.Components.WeightCtrl();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabInputs = new System.Windows.Forms.TabPage();
            this.txtDisplayInfo = new System.Windows.Forms.TextBox();
            this.unscDataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.unscDataSelectorX = new ELROTIA.Components.UnscDataSelector();
            System.Windows.Forms.TabPage tabWeights = new System.Windows.Forms.TabPage();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.grpPrior = new System.Windows.Forms.GroupBox();
            this.rbtnEqualPriors = new System.Windows.Forms.RadioButton();
            this.rbtnSamplePriors = new System.Windows.Forms.RadioButton();
            this.cmbMethod = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabAutopretreatment = new System.Windows.Forms.TabPage();
            this.lblAuto = new System.Windows.Forms.Label();
            this.chkLstPretreatments = new System.Windows.Forms.CheckedListBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            tabWeights.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabInputs.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.grpPrior.SuspendLayout();
            this.tabAutopretreatment.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabWeights
            // 
            tabWeights.Controls.Add(this.weightsControl);
            tabWeights.Location = new System.Drawing.Point(4, 22);
            tabWeights.Name = "tabWeights";
            tabWeights.Size = new System.Drawing.Size(424, 294);
            tabWeights.TabIndex = 1;
            tabWeights.Text = "Weights";
            tabWeights.UseVisualStyleBackColor = true;
            // 
            // weightsControl
            // 
            this.weightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.weightsControl.Location = new System.Drawing.Point(5, 6);
            this.weightsControl.Name = "weightsControl";
            this.weightsControl.Size = new System.Drawing.Size(415, 289);
            this.weightsControl.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 326);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(140, 326);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabInputs);
            this.tabControl.Controls.Add(tabWeights);
            this.tabControl.Controls.Add(this.tabOptions);
            this.tabControl.Controls.Add(this.tabAutopretreatment);
            this.tabControl.Location = new System.Drawing.Point(1, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(432, 320);
            this.tabControl.TabIndex = 0;
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
            // 
            // tabInputs
            // 
            this.tabInputs.Controls.Add(this.txtDisplayInfo);
            this.tabInputs.Controls.Add(this.unscDataSelectorY);
            this.tabInputs.Controls.Add(this.unscDataSelectorX);
            this.tabInputs.Location = new System.Drawing.Point(4, 22);
            this.tabInputs.Name = "tabInputs";
            this.tabInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabInputs.Size = new System.Drawing.Size(424, 294);
            this.tabInputs.TabIndex = 0;
            this.tabInputs.Text = "Model Inputs";
            this.tabInputs.UseVisualStyleBackColor = true;
            // 
            // txtDisplayInfo
            // 
            this.txtDisplayInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDisplayInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtDisplayInfo.Location = new System.Drawing.Point(17, 218);
            this.txtDisplayInfo.Multiline = true;
            this.txtDisplayInfo.Name = "txtDisplayInfo";
            this.txtDisplayInfo.ReadOnly = true;
            this.txtDisplayInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDisplayInfo.Size = new System.Drawing.Size(390, 64);
            this.txtDisplayInfo.TabIndex = 2;
            // 
            // unscDataSelectorY
            // 
            this.unscDataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unscDataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelectorY.ColumnSelectionType = ELROTIA.Interfaces.ReadOnlyOrInclusive.ReadOnlyColumn;
            this.unscDataSelectorY.EnableColumnRange = true;
            this.unscDataSelectorY.EnableMatrix = true;
            this.unscDataSelectorY.EnableRowRange = true;
            this.unscDataSelectorY.GroupText = "Classification";
            this.unscDataSelectorY.IsExpertMode = false;
            this.unscDataSelectorY.KOVisible = true;
            this.unscDataSelectorY.Location = new System.Drawing.Point(17, 111);
            this.unscDataSelectorY.MatrixTitle = "Category";
            this.unscDataSelectorY.Name = "unscDataSelectorY";
            this.unscDataSelectorY.SelectedColumnRange = null;
            this.unscDataSelectorY.SelectedRowRange = null;
            this.unscDataSelectorY.Size = new System.Drawing.Size(390, 90);
            this.unscDataSelectorY.TabIndex = 1;
            // 
            // unscDataSelectorX
            // 
            this.unscDataSelectorX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unscDataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelectorX.EnableColumnRange = true;
            this.unscDataSelectorX.EnableMatrix = true;
            this.unscDataSelectorX.EnableRowRange = true;
            this.unscDataSelectorX.GroupText = "Predictors";
            this.unscDataSelectorX.IsExpertMode = false;
            this.unscDataSelectorX.KOVisible = true;
            this.unscDataSelectorX.Location = new System.Drawing.Point(17, 12);
            this.unscDataSelectorX.MatrixTitle = "Descriptors:";
            this.unscDataSelectorX.Name = "unscDataSelectorX";
            this.unscDataSelectorX.SelectedColumnRange = null;
            this.unscDataSelectorX.SelectedRowRange = null;
            this.unscDataSelectorX.Size = new System.Drawing.Size(390, 90);
            this.unscDataSelectorX.TabIndex = 0;
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.grpPrior);
            this.tabOptions.Controls.Add(this.cmbMethod);
            this.tabOptions.Controls.Add(this.label1);
            this.tabOptions.Location = new System.Drawing.Point(4, 22);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Size = new System.Drawing.Size(424, 294);
            this.tabOptions.TabIndex = 2;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // grpPrior
            // 
            this.grpPrior.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPrior.Controls.Add(this.rbtnEqualPriors);
            this.grpPrior.Controls.Add(this.rbtnSamplePriors);
            this.grpPrior.Location = new System.Drawing.Point(10, 70);
            this.grpPrior.Name = "grpPrior";
            this.grpPrior.Size = new System.Drawing.Size(400, 100);
            this.grpPrior.TabIndex = 2;
            this.grpPrior.TabStop = false;
            this.grpPrior.Text = "Prior probabilities";
            // 
            // rbtnEqualPriors
            // 
            this.rbtnEqualPriors.AutoSize = true;
            this.rbtnEqualPriors.Checked = true;
            this.rbtnEqualPriors.Location = new System.Drawing.Point(19, 30);
            this.rbtnEqualPriors.Name = "rbtnEqualPriors";
            this.rbtnEqualPriors.Size = new System.Drawing.Size(172, 17);
            this.rbtnEqualPriors.TabIndex = 0;
            this.rbtnEqualPriors.TabStop = true;
            this.rbtnEqualPriors.Text = "Assume equal prior probabilities";
            this.rbtnEqualPriors.UseVisualStyleBackColor = true;
            this.rbtnEqualPriors.CheckedChanged += new System.EventHandler(this.OnPriorProbCheck);
            // 
            // rbtnSamplePriors
            // 
            this.rbtnSamplePriors.AutoSize = true;
            this.rbtnSamplePriors.Location = new System.Drawing.Point(19, 53);
            this.rbtnSamplePriors.Name = "rbtnSamplePriors";
            this.rbtnSamplePriors.Size = new System.Drawing.Size(227, 17);
            this.rbtnSamplePriors.TabIndex = 1;
            this.rbtnSamplePriors.Text = "Calculate prior probabilities from training set";
            this.rbtnSamplePriors.UseVisualStyleBackColor = true;
            this.rbtnSamplePriors.CheckedChanged += new System.EventHandler(this.OnPriorProbCheck);
            // 
            // cmbMethod
            // 
            this.cmbMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMethod.FormattingEnabled = true;
            this.cmbMethod.Items.AddRange(new object[] {
            "Linear",
            "Quadratic",
            "Mahalanobis"});
            this.cmbMethod.Location = new System.Drawing.Point(66, 30);
            this.cmbMethod.Name = "cmbMethod";
            this.cmbMethod.Size = new System.Drawing.Size(127, 21);
            this.cmbMethod.TabIndex = 1;
            this.cmbMethod.SelectedIndexChanged += new System.EventHandler(this.OnChangeMethod);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Method";
            // 
            // tabAutopretreatment
            // 
            this.tabAutopretreatment.Controls.Add(this.lblAuto);
            this.tabAutopretreatment.Controls.Add(this.chkLstPretreatments);
            this.tabAutopretreatment.Location = new System.Drawing.Point(4, 22);
            this.tabAutopretreatment.Name = "tabAutopretreatment";
            this.tabAutopretreatment.Padding = new System.Windows.Forms.Padding(3);
            this.tabAutopretreatment.Size = new System.Drawing.Size(424, 294);
            this.tabAutopretreatment.TabIndex = 3;
            this.tabAutopretreatment.Text = "Autopretreatment";
            this.tabAutopretreatment.UseVisualStyleBackColor = true;
            // 
            // lblAuto
            // 
            this.lblAuto.AutoSize = true;
            this.lblAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuto.Location = new System.Drawing.Point(7, 15);
            this.lblAuto.Name = "lblAuto";
            this.lblAuto.Size = new System.Drawing.Size(401, 13);
            this.lblAuto.TabIndex = 2;
            this.lblAuto.Text = "The selected transformations will be used for autopretreatment in LDA Classificat" +
                "ion.";
            // 
            // chkLstPretreatments
            // 
            this.chkLstPretreatments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkLstPretreatments.CheckOnClick = true;
            this.chkLstPretreatments.FormattingEnabled = true;
            this.chkLstPretreatments.HorizontalScrollbar = true;
            this.chkLstPretreatments.Location = new System.Drawing.Point(10, 38);
            this.chkLstPretreatments.Name = "chkLstPretreatments";
            this.chkLstPretreatments.Size = new System.Drawing.Size(405, 214);
            this.chkLstPretreatments.TabIndex = 3;
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // frmLDA
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 366);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 400);
            this.Name = "frmLDA";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Linear Discriminant Analysis";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            tabWeights.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabInputs.ResumeLayout(false);
            this.tabInputs.PerformLayout();
            this.tabOptions.ResumeLayout(false);
            this.tabOptions.PerformLayout();
            this.grpPrior.ResumeLayout(false);
            this.grpPrior.PerformLayout();
            this.tabAutopretreatment.ResumeLayout(false);
            this.tabAutopretreatment.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Public Members

        /// <summary>
        /// The reference to X matrix. If keepouts are selected the matrix 
        /// without the keepout columns is returned.
        /// </summary>
        public IMatrix X
        {
            get { return this.selectedX; }
        }

        /// <summary>
        /// The reference to selected Y matrix
        /// </summary>
        public IMatrix Y
        {
            get { return this.selectedY; }
        }

        /// <summary>
        /// Gets the matrix containing the weights of selected X data
        /// </summary>
        public IMatrix XWeightsMatrix
        {
            // Null until OK is pressed, because it is only assigned from the weights control's
            // Compute result in btnOk_Click.
            get { return this.xWeightsMatrix; }
        }

        /// <summary>
        /// The reference to X matrix containing keepout columns
        /// </summary>
        public IMatrix XIncludingKeepOuts
        {
            // Null until OK is pressed.
            get { return this.xIncludingKeepOuts; }
        }

        /// <summary>
        /// Gets a range string indicating the indices of the registered
        /// pretreatments.
        /// </summary>
        public string RegisteredPretreatments
        {
            get { return this.registeredPretreatments; }
        }

        /// <summary>
        /// The method used for constructing the lda model.
        /// 0 -> Linear,
        /// 1->Quadratic, 
        /// 2-> Mahalanobis
        /// </summary>
        public int method = 0;

        /// <summary>
        /// The prior probability estimate.
        /// 0 -> Assume equal prior probabilities,
        /// 1 -> Calculate from training set
        /// </summary>
        public int calcPrior = 0;

        /// <summary>
        /// Both builders stay null until OK runs CreateModelMetadata. Each then holds a run of
        /// KEY=value; pairs: ROWS, ROWRANGE, ROWKO, X, XRANGE, XKO, Y, YRANGE and YKO.
        /// </summary>
        public StringBuilder mappedRange = null;
        public StringBuilder originalRange = null;
        #endregion

        #region Construction

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="appRef">
        /// The IApplication interface
        /// </param>
        public frmLDA(IApplication appRef)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //Get the references.
            this.app = appRef;

            //Register the form for automatically saving and restoring the user settings
            SettingsSaver.Register(this, this.app);

            // Setting the index raises SelectedIndexChanged, so OnChangeMethod sets method to 0.
            // That keeps method a valid index into the combo items for UpdateDisplayInfo.
            if (cmbMethod.Items.Count > 0)
            {
                cmbMethod.SelectedIndex = 0;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called once the form is rendered completely. 
        /// Initializes all the form controls from the references.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, System.EventArgs e)
        {
            // The selectors are given the application only when a reference exists; the range
            // handlers below are attached in either case.
            if (null != this.app)
            {
                unscDataSelectorX.Initialize(this.app);
                unscDataSelectorY.Initialize(this.app);
            }
            // The handlers are attached in Load, so the selectors can only report changes from
            // this point on.
            this.unscDataSelectorX.RangeSelectionChanged += 
                new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorX_RangeSelectionChanged);
            this.unscDataSelectorY.RangeSelectionChanged += 
                new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorY_RangeSelectionChanged);
        }

        private void OnShown(object sender, System.EventArgs e)
        {
            // Shown fires after Load, so the selectors are already initialised when their matrices
            // are read here for the first time.
            this.originalX = this.unscDataSelectorX.GetMatrix();
            this.originalY = this.unscDataSelectorY.GetMatrix();
            this.selectedX = this.unscDataSelectorX.GetSelectedMatrix();
            this.selectedY = this.unscDataSelectorY.GetSelectedMatrix();

            // The weights control needs the application before it receives the X matrix it will
            // weight.
            this.weightsControl.InitializeApp(this.app);
            this.weightsControl.InitializeMatrix(this.selectedX);
            LoadPretreatments();
            UpdateDisplayInfo();
            //Perform validation of appropriate control
            ValidateUserInput(this.unscDataSelectorX);
        }

        //Handler called when range selection is changed
        private void unscDataSelectorX_RangeSelectionChanged(ELROTIA.Interfaces.MatrixRangeAbstract selectedRange)
        {
            // Both the full and the selected X are re-read, so the metadata built on OK reflects
            // the latest selection.
            this.originalX = this.unscDataSelectorX.GetMatrix();
            this.selectedX = this.unscDataSelectorX.GetSelectedMatrix();

            // All branches do the same thing. Every X change is revalidated, so the OK state and
            // any shown error follow the new selection.
            if (selectedRange is MatrixColumnRange)
            {
                this.errorControl = null;
                ValidateUserInput(this.unscDataSelectorX);
            }
            else if (!this.unscDataSelectorX.IsMixedSelection)
            {
                this.errorControl = null;
                ValidateUserInput(this.unscDataSelectorX);
            }
            else if (null == selectedRange)
            {
                this.errorControl = null;
                ValidateUserInput(this.unscDataSelectorX);
            }
            else
            {
                this.errorControl = null;
                ValidateUserInput(this.unscDataSelectorX);
            }
            // The weights control and the pretreatment list both depend on X, so they are rebuilt.
            // This resets every pretreatment check box to checked.
            this.weightsControl.InitializeMatrix(this.selectedX);
            LoadPretreatments();
        }

        //Handler called when range selection is changed
        private void unscDataSelectorY_RangeSelectionChanged(ELROTIA.Interfaces.MatrixRangeAbstract selectedRange)
        {
            // Only validation follows a Y change; the weights and pretreatments are tied to X
            // alone.
            this.originalY = this.unscDataSelectorY.GetMatrix();
            this.selectedY = this.unscDataSelectorY.GetSelectedMatrix();
            if (selectedRange is MatrixColumnRange)
            {
                this.errorControl = null;
                ValidateUserInput(this.unscDataSelectorY);
            }
            else if (!this.unscDataSelectorY.IsMixedSelection)
            {
                this.errorControl = null;
                ValidateUserInput(this.unscDataSelectorY);
            }
            else
            {
                this.errorControl = null;
                ValidateUserInput(this.unscDataSelectorY);
            }
        }

        //Handler called when the method is modified
        private void OnChangeMethod(object sender, System.EventArgs e)
        {
            // The index follows the item order Linear, Quadratic, Mahalanobis, giving 0, 1 and 2
            // as documented on the field.
            this.method = this.cmbMethod.SelectedIndex;
        }

        //Handler called when the priorprob passed is modified
        private void OnPriorProbCheck(object sender, System.EventArgs e)
        {
            // Both radio buttons share this handler and it fires for both the unchecking and the
            // checking button, so reading rbtnEqualPriors always gives the final state.
            if (this.rbtnEqualPriors.Checked)
            {
                calcPrior = 0;
            }
            else
            {
                calcPrior = 1;
            }
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // Taken before CreateModelMetadata, which adds keep-outs to selectedX, so this matrix
            // is the selection read with GetSelectedMatrix(false). The button's DialogResult is
            // OK, so the form closes after this handler returns.
            this.xIncludingKeepOuts = this.unscDataSelectorX.GetSelectedMatrix(false);
            CreateModelMetadata();
            this.registeredPretreatments = GetRegisteredPretreatments();
            this.xWeightsMatrix = this.weightsControl.Compute();
            this.xweightsText = this.weightsControl.GetWeightsInfo();
            // The audit text comes from GetUserLogString and is empty when either matrix is null.
            this.app.Audit(GetUserLogString());
        }

        //Handle the keydown

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        private void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Refreshes the summary when the inputs tab is selected again, so changes made on the
            // Options or Weights tabs show there.
            if (e.TabPage == this.tabInputs)
            {
                UpdateDisplayInfo();
            }
        }
        /// <summary>
        /// Shows the user guide
        /// </summary>
        private void ShowHelp()
        {
            app.ShowHelp("Linear Discriminant Analysis", "analysisdlg.htm");
        }

        /// <summary>
        /// Fill the metadata fields to aid in visualization.
        /// </summary>
        private void CreateModelMetadata()
        {
            // Assemble the model metadata from original matrix info.
            string originalRowCount = originalX.GetSize(Dimensions.Rows).ToString();
            // The Y= entry in both metadata blocks is the column count of selectedY, not of
            // originalY.
            string originalColumnCount = originalX.GetSize(Dimensions.Columns).ToString();
            string originalCategoryCount = selectedY.GetSize(Dimensions.Columns).ToString();

            // When nothing is selected the whole extent is used. For example, a 100-row X with no
            // row range gives "1-100".
            string rowRange = ((unscDataSelectorX.SelectedRowRange) == null) ? string.Format("1-{0}", originalX.GetSize(Dimensions.Rows)) : unscDataSelectorX.SelectedRowRange.Range;
            string columnRange = (unscDataSelectorX.SelectedColumnRange == null) ? string.Format("1-{0}", originalX.GetSize(Dimensions.Columns)) : unscDataSelectorX.SelectedColumnRange.Range;
            string responseColumnRange = (this.unscDataSelectorY.SelectedColumnRange == null) ? string.Format("1-{0}", originalY.GetSize(Dimensions.Columns)) : unscDataSelectorY.SelectedColumnRange.Range;
            string xKeepOut = originalX.GetKeepOut(Dimensions.Rows);
            // Despite its name, this holds the column keep-outs of originalX, which end up as XKO.
            string yKeepOut = originalX.GetKeepOut(Dimensions.Columns);
            string responseKeepOut = originalY.GetKeepOut(Dimensions.Columns);
            // The Y column keep-out is remapped before either block is built, so YKO is the same
            // in both.
            responseKeepOut = RangeParserControl.GetMappedKeepOutRange(responseColumnRange, responseKeepOut);
            // Overwritten before the original block, so YRANGE in both blocks is "1-n", with n the
            // column count of selectedY.
            responseColumnRange = string.Format("1-{0}", selectedY.GetSize(Dimensions.Columns));
            this.originalRange = new StringBuilder();
            // The original block takes xKeepOut and yKeepOut as read from originalX, before they
            // are remapped below.
            originalRange.Append("ROWS=" + originalRowCount + ";");
            originalRange.Append("ROWRANGE=" + rowRange + ";");
            originalRange.Append("ROWKO=" + xKeepOut + ";");
            originalRange.Append("X=" + originalColumnCount + ";");
            originalRange.Append("XRANGE=" + columnRange + ";");
            originalRange.Append("XKO=" + yKeepOut + ";");
            originalRange.Append("Y=" + originalCategoryCount + ";");
            originalRange.Append("YRANGE=" + responseColumnRange + ";");
            originalRange.Append("YKO=" + responseKeepOut + ";");

            // Assemble the model metadata from mapped matrix info.
            string mappedRowCount = selectedX.GetSize(Dimensions.Rows).ToString();
            string mappedColumnCount = selectedX.GetSize(Dimensions.Columns).ToString();
            string mappedCategoryCount = selectedY.GetSize(Dimensions.Columns).ToString();
            // After these calls the keep-outs are the values returned by GetMappedKeepOutRange for
            // the chosen ranges, and they are used in the mapped block and added to the matrices.
            xKeepOut = RangeParserControl.GetMappedKeepOutRange(rowRange, xKeepOut);
            yKeepOut = RangeParserControl.GetMappedKeepOutRange(columnRange, yKeepOut);
            // Ranges restart at 1. For example, 80 selected rows out of 100 give ROWRANGE=1-80 in
            // the mapped block against 1-100 or the chosen range in the original block.
            rowRange = string.Format("1-{0}", selectedX.GetSize(Dimensions.Rows));
            columnRange = string.Format("1-{0}", selectedX.GetSize(Dimensions.Columns));
            this.mappedRange = new StringBuilder();
            mappedRange.Append("ROWS=" + mappedRowCount + ";");
            mappedRange.Append("ROWRANGE=" + rowRange + ";");
            mappedRange.Append("ROWKO=" + xKeepOut + ";");
            mappedRange.Append("X=" + mappedColumnCount + ";");
            mappedRange.Append("XRANGE=" + columnRange + ";");
            mappedRange.Append("XKO=" + yKeepOut + ";");
            mappedRange.Append("Y=" + mappedCategoryCount + ";");
            mappedRange.Append("YRANGE=" + responseColumnRange + ";");
            mappedRange.Append("YKO=" + responseKeepOut + ";");

            //Assign the keepouts to the result matrices
            this.selectedX.AddKeepOut(xKeepOut, Dimensions.Rows, false);
            // These calls change selectedX and selectedY themselves, which is what the X and Y
            // properties return. XIncludingKeepOuts was read before this.
            this.selectedX.AddKeepOut(yKeepOut, Dimensions.Columns, false);
            // The Y row keep-outs are mapped against the Y row range, or against its full "1-n"
            // extent when no row range is selected.
            string responseRowRange = (unscDataSelectorY.SelectedRowRange == null) ? string.Format("1-{0}", originalY.GetSize(Dimensions.Rows)) : unscDataSelectorY.SelectedRowRange.Range;
            string xKeepOutRows = RangeParserControl.GetMappedKeepOutRange(responseRowRange, originalY.GetKeepOut(Dimensions.Rows));
            selectedY.AddKeepOut(xKeepOutRows, Dimensions.Rows, false);
            this.selectedY.AddKeepOut(responseKeepOut, Dimensions.Columns, false);
        }

        //to display pretreatment registered check boxes
        private void LoadPretreatments()
        {
            // Cleared first, so a null selectedX leaves an empty list and the loop below does
            // nothing.
            this.chkLstPretreatments.Items.Clear();
            if ((null != this.selectedX))
            {
                List<string> appliedPretreatments = this.selectedX.GetAppliedPretreatments(app, true);
                // The list shows the pretreatments already applied to the selected X, as returned
                // by GetAppliedPretreatments.
                this.chkLstPretreatments.Items.AddRange(appliedPretreatments.ToArray());                
            }
            // Every pretreatment starts checked; the user unchecks the ones not to reuse.
            for (int ctr = 0; ctr < this.chkLstPretreatments.Items.Count; ctr++)
            {
                this.chkLstPretreatments.SetItemChecked(ctr, true);
            }
        }

        //read the pretreatment checkboxes
        private string GetRegisteredPretreatments()
        {
            string preTreatments=string.Empty;
            // CheckedIndices are zero-based list positions. They are copied into a List so that
            // RangeParserControl.GetRangeString can turn them into the range string stored in
            // registeredPretreatments.
            int[] checkedItems = new int[chkLstPretreatments.CheckedIndices.Count];
            chkLstPretreatments.CheckedIndices.CopyTo(checkedItems, 0);
            List<int> checkedIndices = new List<int>();
            checkedIndices.AddRange(checkedItems);
            preTreatments = RangeParserControl.GetRangeString(checkedIndices);            
            return preTreatments;
        }
        private void UpdateDisplayInfo()
        {
            string priorProb = string.Empty;
            if (this.rbtnEqualPriors.Checked)
            {
                priorProb = this.rbtnEqualPriors.Text;
            }
            else
            {
                priorProb = this.rbtnSamplePriors.Text;
            }
            // method stays in 0..2 because it is only set from the combo's SelectedIndex after the
            // constructor selects the first item.
            string text = "  Method used: " + this.cmbMethod.Items[this.method].ToString() + Environment.NewLine;
            text += "  Prior probabilities: " + priorProb + Environment.NewLine;
            // Text is rebuilt from the current controls on each call; nothing is cached.
            text += "  Weights: " + this.weightsControl.GetWeightsInfo() + Environment.NewLine;

            this.txtDisplayInfo.Text = text;
        }
        //Perfom validation on user inputs and display error within Ok button tooltip
        private void ValidateUserInput(Control control)
        {
            // The checks run in a fixed order: X present, X numeric without missing values, Y
            // present, Y a single category column without missing values, then equal row counts.
            // Only the first failure is recorded, because each later check runs only while
            // errorControl is still null.
            if (null == this.errorControl)
            {
                if (this.selectedX == null)
                {
                    this.errorControl = this.unscDataSelectorX;
                    this.errorText = ERR_UNEXPECTED_X;
                }
            }
            if (null == this.errorControl)
            {
                // Reached only when selectedX is non-null, because the check above would otherwise
                // have set errorControl.
                if (!(Matrix.IsDouble(this.selectedX) && !Matrix.IsMissing(this.selectedX)))
                {
                    this.errorControl = this.unscDataSelectorX;
                    this.errorText = ERR_WRONG_X;
                }                
            }
            if (null == this.errorControl)
            {
                if (this.selectedY == null)
                {
                    this.errorControl = this.unscDataSelectorY;
                    this.errorText = ERR_UNEXPECTED_X;
                }
            }
            if (null == this.errorControl)
            {
                if (!(this.selectedY.GetSize(Dimensions.Columns) == 1 &&
                      Matrix.IsCategory(this.selectedY) && !Matrix.IsMissingCategorical(this.selectedY)))
                {
                    this.errorControl = this.unscDataSelectorY;
                    this.errorText = ERR_WRONG_Y;
                }                
            }
            if (null == this.errorControl)
            {
                // With 50 X rows and 48 Y rows, the error goes on the Y selector if that selector
                // triggered validation, and on the X selector otherwise.
                if (this.selectedX.GetSize(Dimensions.Rows) != this.selectedY.GetSize(Dimensions.Rows))
                {
                    if (control == this.unscDataSelectorY)
                    {
                        this.errorControl = control;
                    }
                    else
                    {
                        this.errorControl = this.unscDataSelectorX;
                    }
                    this.errorText = ERR_SIZE_MISMATCH;
                }
            }
            // OK stays disabled for as long as any check fails, so btnOk_Click only runs with
            // matrices that passed every check.
            if (null != this.errorControl)
            {
                this.btnOk.Enabled = false;
                this.unscTooltip.Show(this.errorControl, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                this.btnOk.Enabled = true;
                this.errorControl = null;
            }
        }

        private string GetUserLogString()
        {
            string userLogString = String.Empty;

            // With either matrix missing, no log text is built and the empty string goes to Audit.
            if (this.selectedX == null)
            {
                return string.Empty;
            }
            if (this.selectedY == null)
            {
                return string.Empty;
            }

            // Get X, Y, and group labels

            string rowName = string.Empty;
            string colName = string.Empty;

            if (unscDataSelectorX.SelectedColumnRange != null)
            {
                colName = unscDataSelectorX.SelectedColumnRange.Name;
            }

            if (unscDataSelectorX.SelectedRowRange != null)
            {
                rowName = unscDataSelectorX.SelectedRowRange.Name;
            }


            // A named range is preferred over the matrix name. For example, only a column range
            // named "Spectra" gives: Applied LDA analysis on columnrange "Spectra". With no
            // ranges, the matrix name from GetName is used.
            if (rowName != string.Empty && colName != string.Empty)
            {
                userLogString = userLogString + "Applied LDA analysis on columnrange \"" + colName + "\" and rowrange \"" + rowName + "\"";
            }
            else if (colName != string.Empty && rowName == string.Empty)
            {
                userLogString = userLogString + "Applied LDA analysis on columnrange \"" + colName + "\"";
            }
            else if (colName == string.Empty && rowName != string.Empty)
            {
                userLogString = userLogString + "Applied LDA analysis on rowrange \"" + rowName + "\"";
            }
            else
            {
                userLogString = userLogString + "Applied LDA analysis on \"" + selectedX.GetName() + "\"";
            }

            // The predictor part ends with "and"; the response part follows with a leading space
            // and ends with "as response".
            userLogString += " as predictors and";

            // Reset so that the X range names cannot carry over into the response part.
            rowName = string.Empty;
            colName = string.Empty;

            if (unscDataSelectorY.SelectedColumnRange != null)
            {
                colName = unscDataSelectorY.SelectedColumnRange.Name;
            }

            if (unscDataSelectorY.SelectedRowRange != null)
            {
                rowName = unscDataSelectorY.SelectedRowRange.Name;
            }


            if (rowName != string.Empty && colName != string.Empty)
            {
                userLogString = userLogString + " columnrange \"" + colName + "\" and rowrange \"" + rowName + "\"";
            }
            else if (colName != string.Empty && rowName == string.Empty)
            {
                userLogString = userLogString + " columnrange \"" + colName + "\"";
            }
            else if (colName == string.Empty && rowName != string.Empty)
            {
                userLogString = userLogString + " rowrange \"" + rowName + "\"";
            }
            else
            {
                userLogString = userLogString + " \"" + selectedY.GetName() + "\"";
            }

            userLogString += " as response";

            return userLogString;
        }

        //View the help
        protected override void WndProc(ref Message m)
        {
            // Catches a click on the caption help button and opens help instead of passing the
            // message on, so the default help-button handling does not run for that click.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
            }
            else
            {
                base.WndProc(ref m);
            }
        }
		#endregion

        /// <summary>
        /// Disposes the designer container, which owns the tooltip, then lets the base form dispose
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
