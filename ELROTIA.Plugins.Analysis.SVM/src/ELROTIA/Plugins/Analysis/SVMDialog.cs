/*
 * Collects the inputs for a support vector machine classification and exposes them to the caller
 * once the user confirms. Two data selectors choose the X predictors and a single categorical Y
 * column; the other tabs set SVM and kernel type, degree, gamma, C or nu, cross validation,
 * weights and pretreatments. Load initialises the selectors, Shown reads the matrices, and each
 * range change re-reads them and revalidates through the shared hHnd and errorText error state,
 * which enables or disables OK. On OK the dialog builds an option string of "-s", "-t" style
 * flags, range metadata and weights, and stores them in the public properties and fields. The
 * combo indices are stored directly as svmtype and kerneltype, so the order of items added in the
 * constructor fixes their numeric meaning.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;
using System.Drawing;

namespace ELROTIA.Plugins.Analysis
{
    public class SVMDialog : Form
    {
        /// <summary>
        /// The Win32 hit-test code for the title-bar help button and the non-client
        /// left-button-down message, both compared in WndProc.
        /// </summary>
        private const int HTHELP = 21;
        private const int WM_NCLBUTTONDOWN = 161;

        /// <summary>
        /// Container that owns toolTipSVM; Dispose releases it together with everything else
        /// registered in it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label label4;
        private Button btnCancel;
        private TabPage tabValidation;
        private TabPage tabInputs;
        private TabControl tabSVM;
        private Button btnOk;
        private TabPage tabLicense;
        private Label label3;
        private LinkLabel linkLabel1;
        private TabPage tabOptions;
        private Label label5;
        private Label label1;
        private ComboBox comboKerneltype;
        private Label label2;
        private ComboBox comboSVMType;
        /// <summary>
        /// Hidden, read-only box that BuildCommand writes the option string into; btnOk_Click
        /// copies its text into cmdline.
        /// </summary>
        private TextBox txtDebug;
        private ToolTip toolTipSVM;
        private NumericControl nupdnDegree;
        private UnscDataSelector unscDataSelectorY;
        private UnscDataSelector unscDataSelectorX;
        private TabPage tabWeights;
        private Label lblNuC;
        private TextBox txtCValue;
        private WeightCtrl weightsControl;
        private Label lblRule;
        /// <summary>
        /// Public, so a caller can read the cross-validation choice and segment count straight from
        /// the controls after the dialog closes.
        /// </summary>
        public CheckBox chkCrossVal;
        public NumericControl nupdnSegments;
        private TabPage tabAutopretreatment;
        private Label lblAuto;
        private CheckedListBox chkLstPretreatments;
        private TextBox txtDisplayInfo;
        private TextBox txtGamma;
        private Label lblGamma;

        private IApplication app;
        /// <summary>
        /// The full matrices behind each selector, used for source-coordinate sizes and keep-outs
        /// in CreateModelMetadata.
        /// </summary>
        private IMatrix originalX;
        private IMatrix originalY;
        /// <summary>
        /// The submatrices after range selection. ValidateUserInput treats null as too few samples
        /// or everything kept out, and OK stays disabled in that case.
        /// </summary>
        private IMatrix selectedX;
        private IMatrix selectedY;
        /// <summary>
        /// Both are set only in btnOk_Click, so they are null until the user confirms.
        /// </summary>
        private IMatrix xWeightsMatrix;
        private IMatrix xIncluingKeepOuts;
        private string cmdline;
        /// <summary>
        /// Raw combo indices: kernel 0 linear, 1 polynomial, 2 radial basis function, 3 sigmoid;
        /// SVM 0 C-SVC, 1 nu-SVC.
        /// </summary>
        private int kerneltype;
        private int svmtype;
        /// <summary>
        /// Written only by BuildCommand, so Degree reads 0 until OK is pressed.
        /// </summary>
        private int degree;
        /// <summary>
        /// Starts at 0 with an empty gamma box. It becomes 1 / selected X columns when the X
        /// selection changes, or takes whatever the user types, clamped to be non-negative.
        /// </summary>
        private float gamma;
        /// <summary>
        /// Set to true by BuildCommand and never set back to false.
        /// </summary>
        private bool isClassifier;

        /// <summary>
        /// Read by the caller after the dialog returns OK; most of these values are filled in by
        /// btnOk_Click.
        /// </summary>
        public IMatrix X { get { return selectedX; } }
        public IMatrix Y { get { return selectedY; } }
        public IMatrix XIncluingKeepOuts { get { return xIncluingKeepOuts; } }
        public IMatrix XWeightsMatrix { get { return xWeightsMatrix; } }
        public int Degree { get { return degree; } }
        public int KernelType { get { return kerneltype; } }
        public int SvmType { get { return svmtype; } }
        public bool IsClassifier { get { return isClassifier; } }
        public string CmdLine { get { return cmdline; } }
        public string RegisteredPretreatments { get { return registeredPretreatments; } }

        /// <summary>
        /// Filled in on OK. mappedRange and originalRange stay null until CreateModelMetadata has
        /// run.
        /// </summary>
        public string xWeightsText = string.Empty;
        public StringBuilder mappedRange;
        public StringBuilder originalRange;

        /// <summary>
        /// Holds C or nu depending on the SVM type. OnSVMTypeChanged resets it to 1 for C-SVC and
        /// 0.5 for nu-SVC.
        /// </summary>
        private float cnuval = 1f;
        private string registeredPretreatments = string.Empty;

        /// <summary>
        /// Text summary rebuilt by UpdateDisplayInfo and shown in txtDisplayInfo.
        /// </summary>
        public string info = string.Empty;
        private TooltipCtrl unscTooltip = new TooltipCtrl();
        /// <summary>
        /// Message paired with hHnd; it is shown in the tooltip only while hHnd is set.
        /// </summary>
        private string errorText = string.Empty;
        /// <summary>
        /// Control that owns the current validation error, or null when there is none. Because
        /// ValidateUserInput skips its checks while this is set, every handler clears it before
        /// revalidating.
        /// </summary>
        private Control hHnd;
        public SVMDialog(IApplication appRef)
        {
            // Must run first, because the controls populated below are created here.
            InitializeComponent();

            app = appRef;
            SettingsSaver.Register(this, app);
            // These are indices 0 and 1, sent as the "-s" value and tested by OnCValueChanged,
            // BuildCommand and UpdateDisplayInfo.
            comboSVMType.Items.Add("Classification (C-SVC)");
            comboSVMType.Items.Add("Classification (nu-SVC)");
            // Indices 0 to 3 become the "-t" value. OnKernelChanged relies on 0 being linear and 1
            // being polynomial.
            comboKerneltype.Items.Add("Linear");
            comboKerneltype.Items.Add("Polynomial");
            comboKerneltype.Items.Add("Radial basis function");
            comboKerneltype.Items.Add("Sigmoid");
            // Setting these indices fires OnKernelChanged and OnSVMTypeChanged, which initialise
            // kerneltype, svmtype, the labels and the C value. UpdateDisplayInfo indexes Items
            // with those fields.
            comboKerneltype.SelectedIndex = 2;
            comboSVMType.SelectedIndex = 0;
            // This overrides the designer's 2. The control accepts 2 to 15.
            nupdnDegree.Value = 3;
        }

        /// <summary>
        /// Only the components container is disposed explicitly; unscTooltip isn't registered in
        /// it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. Besides placing controls, it wires OK, tab selection, the
        /// gamma and C text boxes, both combos, the cross-validation box, and the form's Load,
        /// Shown and KeyDown events to the handlers below. It also sets KeyPreview and HelpButton,
        /// which OnKeyDown and WndProc depend on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOk = new System.Windows.Forms.Button();
            this.tabSVM = new System.Windows.Forms.TabControl();
            this.tabInputs = new System.Windows.Forms.TabPage();
            this.txtDisplayInfo = new System.Windows.Forms.TextBox();
            this.unscDataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.unscDataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.txtGamma = new System.Windows.Forms.TextBox();
            this.lblGamma = new System.Windows.Forms.Label();
            this.lblRule = new System.Windows.Forms.Label();
            this.lblNuC = new System.Windows.Forms.Label();
            this.txtCValue = new System.Windows.Forms.TextBox();
            this.txtDebug = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboKerneltype = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboSVMType = new System.Windows.Forms.ComboBox();
            this.nupdnDegree = new ELROTIA.Interfaces.NumericControl();
            this.tabWeights = new System.Windows.Forms.TabPage();
            this.weightsControl = new ELROTIA.Components.WeightCtrl();
            this.tabValidation = new System.Windows.Forms.TabPage();
            this.nupdnSegments = new ELROTIA.Interfaces.NumericControl();
            this.label4 = new System.Windows.Forms.Label();
            this.chkCrossVal = new System.Windows.Forms.CheckBox();
            this.tabAutopretreatment = new System.Windows.Forms.TabPage();
            this.lblAuto = new System.Windows.Forms.Label();
            this.chkLstPretreatments = new System.Windows.Forms.CheckedListBox();
            this.tabLicense = new System.Windows.Forms.TabPage();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTipSVM = new System.Windows.Forms.ToolTip(this.components);
            this.tabSVM.SuspendLayout();
            this.tabInputs.SuspendLayout();
            this.tabOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnDegree)).BeginInit();
            this.tabWeights.SuspendLayout();
            this.tabValidation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSegments)).BeginInit();
            this.tabAutopretreatment.SuspendLayout();
            this.tabLicense.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(136, 329);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabSVM
            // 
            this.tabSVM.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabSVM.Controls.Add(this.tabInputs);
            this.tabSVM.Controls.Add(this.tabOptions);
            this.tabSVM.Controls.Add(this.tabWeights);
            this.tabSVM.Controls.Add(this.tabValidation);
            this.tabSVM.Controls.Add(this.tabAutopretreatment);
            this.tabSVM.Controls.Add(this.tabLicense);
            this.tabSVM.Location = new System.Drawing.Point(1, 1);
            this.tabSVM.Name = "tabSVM";
            this.tabSVM.SelectedIndex = 0;
            this.tabSVM.Size = new System.Drawing.Size(432, 322);
            this.tabSVM.TabIndex = 0;
            this.tabSVM.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabSVM_Selected);
            // 
            // tabInputs
            // 
            this.tabInputs.Controls.Add(this.txtDisplayInfo);
            this.tabInputs.Controls.Add(this.unscDataSelectorY);
            this.tabInputs.Controls.Add(this.unscDataSelectorX);
            this.tabInputs.Location = new System.Drawing.Point(4, 22);
            this.tabInputs.Name = "tabInputs";
            this.tabInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabInputs.Size = new System.Drawing.Size(424, 296);
            this.tabInputs.TabIndex = 0;
            this.tabInputs.Text = "Model Inputs";
            this.tabInputs.UseVisualStyleBackColor = true;
            // 
            // txtDisplayInfo
            // 
            this.txtDisplayInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtDisplayInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtDisplayInfo.Location = new System.Drawing.Point(17, 209);
            this.txtDisplayInfo.Multiline = true;
            this.txtDisplayInfo.Name = "txtDisplayInfo";
            this.txtDisplayInfo.ReadOnly = true;
            this.txtDisplayInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDisplayInfo.Size = new System.Drawing.Size(390, 76);
            this.txtDisplayInfo.TabIndex = 2;
            // 
            // unscDataSelectorY
            // 
            this.unscDataSelectorY.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.unscDataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelectorY.ColumnSelectionType = ELROTIA.Interfaces.ReadOnlyOrInclusive.ReadOnlyColumn; // a single category column, as in the LDA dialog
            this.unscDataSelectorY.EnableColumnRange = true;
            this.unscDataSelectorY.EnableMatrix = true;
            this.unscDataSelectorY.EnableRowRange = true;
            this.unscDataSelectorY.GroupText = "Classification";
            this.unscDataSelectorY.IsExpertMode = false;
            this.unscDataSelectorY.KOVisible = true;
            this.unscDataSelectorY.Location = new System.Drawing.Point(17, 107);
            this.unscDataSelectorY.MatrixTitle = "Category:";
            this.unscDataSelectorY.Name = "unscDataSelectorY";
            this.unscDataSelectorY.SelectedColumnRange = null;
            this.unscDataSelectorY.SelectedRowRange = null;
            this.unscDataSelectorY.Size = new System.Drawing.Size(390, 90);
            this.unscDataSelectorY.TabIndex = 1;
            // 
            // unscDataSelectorX
            // 
            this.unscDataSelectorX.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.unscDataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelectorX.EnableColumnRange = true;
            this.unscDataSelectorX.EnableMatrix = true;
            this.unscDataSelectorX.EnableRowRange = true;
            this.unscDataSelectorX.GroupText = "Predictors";
            this.unscDataSelectorX.IsExpertMode = false;
            this.unscDataSelectorX.KOVisible = true;
            this.unscDataSelectorX.Location = new System.Drawing.Point(17, 7);
            this.unscDataSelectorX.MatrixTitle = "Descriptors:";
            this.unscDataSelectorX.Name = "unscDataSelectorX";
            this.unscDataSelectorX.SelectedColumnRange = null;
            this.unscDataSelectorX.SelectedRowRange = null;
            this.unscDataSelectorX.Size = new System.Drawing.Size(390, 90);
            this.unscDataSelectorX.TabIndex = 0;
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.txtGamma);
            this.tabOptions.Controls.Add(this.lblGamma);
            this.tabOptions.Controls.Add(this.lblRule);
            this.tabOptions.Controls.Add(this.lblNuC);
            this.tabOptions.Controls.Add(this.txtCValue);
            this.tabOptions.Controls.Add(this.txtDebug);
            this.tabOptions.Controls.Add(this.label5);
            this.tabOptions.Controls.Add(this.label1);
            this.tabOptions.Controls.Add(this.comboKerneltype);
            this.tabOptions.Controls.Add(this.label2);
            this.tabOptions.Controls.Add(this.comboSVMType);
            this.tabOptions.Controls.Add(this.nupdnDegree);
            this.tabOptions.Location = new System.Drawing.Point(4, 22);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Size = new System.Drawing.Size(424, 296);
            this.tabOptions.TabIndex = 3;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // txtGamma
            // 
            this.txtGamma.AcceptsReturn = true;
            this.txtGamma.Location = new System.Drawing.Point(97, 182);
            this.txtGamma.Name = "txtGamma";
            this.txtGamma.Size = new System.Drawing.Size(74, 20);
            this.txtGamma.TabIndex = 11;
            this.txtGamma.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtGamma.TextChanged += new System.EventHandler(this.OnGammaChanged);
            // 
            // lblGamma
            // 
            this.lblGamma.AutoSize = true;
            this.lblGamma.Location = new System.Drawing.Point(47, 185);
            this.lblGamma.Name = "lblGamma";
            this.lblGamma.Size = new System.Drawing.Size(43, 13);
            this.lblGamma.TabIndex = 10;
            this.lblGamma.Text = "Gamma";
            // 
            // lblRule
            // 
            this.lblRule.AutoSize = true;
            this.lblRule.Location = new System.Drawing.Point(190, 149);
            this.lblRule.Name = "lblRule";
            this.lblRule.Size = new System.Drawing.Size(79, 13);
            this.lblRule.TabIndex = 9;
            this.lblRule.Text = "                        ";
            // 
            // lblNuC
            // 
            this.lblNuC.AutoSize = true;
            this.lblNuC.Location = new System.Drawing.Point(46, 150);
            this.lblNuC.Name = "lblNuC";
            this.lblNuC.Size = new System.Drawing.Size(43, 13);
            this.lblNuC.TabIndex = 8;
            this.lblNuC.Text = "C value";
            // 
            // txtCValue
            // 
            this.txtCValue.AcceptsReturn = true;
            this.txtCValue.Location = new System.Drawing.Point(97, 146);
            this.txtCValue.Name = "txtCValue";
            this.txtCValue.Size = new System.Drawing.Size(74, 20);
            this.txtCValue.TabIndex = 7;
            this.txtCValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCValue.TextChanged += new System.EventHandler(this.OnCValueChanged);
            // 
            // txtDebug
            // 
            this.txtDebug.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtDebug.Location = new System.Drawing.Point(92, 258);
            this.txtDebug.Name = "txtDebug";
            this.txtDebug.ReadOnly = true;
            this.txtDebug.Size = new System.Drawing.Size(293, 20);
            this.txtDebug.TabIndex = 6;
            this.txtDebug.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(47, 112);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(42, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Degree";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(29, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 18);
            this.label1.TabIndex = 2;
            this.label1.Text = "Kernel type";
            // 
            // comboKerneltype
            // 
            this.comboKerneltype.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboKerneltype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboKerneltype.FormattingEnabled = true;
            this.comboKerneltype.Location = new System.Drawing.Point(97, 71);
            this.comboKerneltype.Name = "comboKerneltype";
            this.comboKerneltype.Size = new System.Drawing.Size(169, 21);
            this.comboKerneltype.TabIndex = 3;
            this.comboKerneltype.SelectedIndexChanged += new System.EventHandler(this.OnKernelChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(36, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 18);
            this.label2.TabIndex = 0;
            this.label2.Text = "SVM type";
            // 
            // comboSVMType
            // 
            this.comboSVMType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboSVMType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSVMType.FormattingEnabled = true;
            this.comboSVMType.Location = new System.Drawing.Point(97, 33);
            this.comboSVMType.Name = "comboSVMType";
            this.comboSVMType.Size = new System.Drawing.Size(169, 21);
            this.comboSVMType.TabIndex = 1;
            this.comboSVMType.SelectedIndexChanged += new System.EventHandler(this.OnSVMTypeChanged);
            // 
            // nupdnDegree
            // 
            this.nupdnDegree.Location = new System.Drawing.Point(97, 109);
            this.nupdnDegree.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
            this.nupdnDegree.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nupdnDegree.Name = "nupdnDegree";
            this.nupdnDegree.Size = new System.Drawing.Size(74, 20);
            this.nupdnDegree.TabIndex = 5;
            this.nupdnDegree.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // tabWeights
            // 
            this.tabWeights.Controls.Add(this.weightsControl);
            this.tabWeights.Location = new System.Drawing.Point(4, 22);
            this.tabWeights.Name = "tabWeights";
            this.tabWeights.Size = new System.Drawing.Size(424, 296);
            this.tabWeights.TabIndex = 4;
            this.tabWeights.Text = "Weights";
            this.tabWeights.UseVisualStyleBackColor = true;
            // 
            // weightsControl
            // 
            this.weightsControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.weightsControl.Location = new System.Drawing.Point(5, 9);
            this.weightsControl.Name = "weightsControl";
            this.weightsControl.Size = new System.Drawing.Size(415, 262);
            this.weightsControl.TabIndex = 0;
            // 
            // tabValidation
            // 
            this.tabValidation.Controls.Add(this.nupdnSegments);
            this.tabValidation.Controls.Add(this.label4);
            this.tabValidation.Controls.Add(this.chkCrossVal);
            this.tabValidation.Location = new System.Drawing.Point(4, 22);
            this.tabValidation.Name = "tabValidation";
            this.tabValidation.Padding = new System.Windows.Forms.Padding(3);
            this.tabValidation.Size = new System.Drawing.Size(424, 296);
            this.tabValidation.TabIndex = 1;
            this.tabValidation.Text = "Validation";
            this.tabValidation.UseVisualStyleBackColor = true;
            // 
            // nupdnSegments
            // 
            this.nupdnSegments.Location = new System.Drawing.Point(94, 66);
            this.nupdnSegments.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nupdnSegments.Name = "nupdnSegments";
            this.nupdnSegments.Size = new System.Drawing.Size(83, 20);
            this.nupdnSegments.TabIndex = 2;
            this.nupdnSegments.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(28, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 18);
            this.label4.TabIndex = 1;
            this.label4.Text = "Segments";
            // 
            // chkCrossVal
            // 
            this.chkCrossVal.Location = new System.Drawing.Point(31, 36);
            this.chkCrossVal.Name = "chkCrossVal";
            this.chkCrossVal.Size = new System.Drawing.Size(167, 24);
            this.chkCrossVal.TabIndex = 0;
            this.chkCrossVal.Text = "Cross validate";
            this.chkCrossVal.UseVisualStyleBackColor = true;
            this.chkCrossVal.CheckedChanged += new System.EventHandler(this.OnCrossValidationChecked);
            // 
            // tabAutopretreatment
            // 
            this.tabAutopretreatment.Controls.Add(this.lblAuto);
            this.tabAutopretreatment.Controls.Add(this.chkLstPretreatments);
            this.tabAutopretreatment.Location = new System.Drawing.Point(4, 22);
            this.tabAutopretreatment.Name = "tabAutopretreatment";
            this.tabAutopretreatment.Size = new System.Drawing.Size(424, 296);
            this.tabAutopretreatment.TabIndex = 5;
            this.tabAutopretreatment.Text = "Autopretreatment";
            this.tabAutopretreatment.UseVisualStyleBackColor = true;
            // 
            // lblAuto
            // 
            this.lblAuto.AutoSize = true;
            this.lblAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuto.Location = new System.Drawing.Point(7, 20);
            this.lblAuto.Name = "lblAuto";
            this.lblAuto.Size = new System.Drawing.Size(403, 13);
            this.lblAuto.TabIndex = 4;
            this.lblAuto.Text = "The selected transformations will be used for autopretreatment in SVM Classification.";
            // 
            // chkLstPretreatments
            // 
            this.chkLstPretreatments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.chkLstPretreatments.CheckOnClick = true;
            this.chkLstPretreatments.FormattingEnabled = true;
            this.chkLstPretreatments.HorizontalScrollbar = true;
            this.chkLstPretreatments.Location = new System.Drawing.Point(10, 43);
            this.chkLstPretreatments.Name = "chkLstPretreatments";
            this.chkLstPretreatments.Size = new System.Drawing.Size(405, 214);
            this.chkLstPretreatments.TabIndex = 5;
            // 
            // tabLicense
            // 
            this.tabLicense.Controls.Add(this.linkLabel1);
            this.tabLicense.Controls.Add(this.label3);
            this.tabLicense.Location = new System.Drawing.Point(4, 22);
            this.tabLicense.Name = "tabLicense";
            this.tabLicense.Size = new System.Drawing.Size(424, 296);
            this.tabLicense.TabIndex = 2;
            this.tabLicense.Text = "License";
            this.tabLicense.UseVisualStyleBackColor = true;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(60, 42);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(206, 13);
            this.linkLabel1.TabIndex = 1;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "http://www.svmlib-home.example/libsvm/";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(7, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(343, 33);
            this.label3.TabIndex = 0;
            this.label3.Text = "Algorithm copyright (c) 2000-2008 Alex Example and Sam Sample";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 329);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // toolTipSVM
            // 
            this.toolTipSVM.IsBalloon = true;
            // 
            // SVMDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 373);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabSVM);
            this.Controls.Add(this.btnOk);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 400);
            this.Name = "SVMDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Support Vector Machine";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tabSVM.ResumeLayout(false);
            this.tabInputs.ResumeLayout(false);
            this.tabInputs.PerformLayout();
            this.tabOptions.ResumeLayout(false);
            this.tabOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnDegree)).EndInit();
            this.tabWeights.ResumeLayout(false);
            this.tabValidation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSegments)).EndInit();
            this.tabAutopretreatment.ResumeLayout(false);
            this.tabAutopretreatment.PerformLayout();
            this.tabLicense.ResumeLayout(false);
            this.tabLicense.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Without an application reference the selectors are left uninitialised, but the range
        /// events are still subscribed.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            if (app != null)
            {
                unscDataSelectorX.Initialize(app);
                unscDataSelectorY.Initialize(app);
            }
            unscDataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorX_RangeSelectionChanged);
            unscDataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorY_RangeSelectionChanged);
        }

        /// <summary>
        /// The matrices are read on Shown because the selectors are initialised during Load.
        /// Validation then runs at once, so OK starts disabled unless the input is usable.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            originalX = unscDataSelectorX.GetMatrix();
            originalY = unscDataSelectorY.GetMatrix();
            selectedX = unscDataSelectorX.GetSelectedMatrix();
            selectedY = unscDataSelectorY.GetSelectedMatrix();

            // The weights control receives the application before the matrix, mirroring the X
            // range handler, which later passes only the new matrix.
            weightsControl.InitializeApp(app);
            weightsControl.InitializeMatrix(selectedX);
            LoadPretreatments();
            UpdateDisplayInfo();

            // hHnd is still null on first show, so every check runs. The X selector is passed so
            // that a row-count mismatch is reported there.
            ValidateUserInput(unscDataSelectorX);
        }

        private void unscDataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Both matrices are re-read so that they match the new range before validation and the
            // gamma default use them.
            originalX = unscDataSelectorX.GetMatrix();
            selectedX = unscDataSelectorX.GetSelectedMatrix();
            // The three branches all clear the pending error and revalidate. The last one is
            // reached only for a mixed selection that isn't a column range.
            if (selectedRange is MatrixColumnRange)
            {
                hHnd = null;
                ValidateUserInput(unscDataSelectorX);
            }
            else if (!unscDataSelectorX.IsMixedSelection)
            {
                hHnd = null;
                ValidateUserInput(unscDataSelectorX);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(unscDataSelectorX);
            }
            if (selectedX != null)
            {
                // Gamma defaults to one over the number of selected X columns, so 50 columns give
                // 0.02. Any change to the X selection overwrites a gamma the user typed. Setting
                // the text re-enters OnGammaChanged.
                gamma = 1f / selectedX.GetSize(1);
                txtGamma.Text = this.gamma.ToString();
            }
            // Weights and pretreatments follow the new X. Reloading the pretreatments re-checks
            // every item.
            weightsControl.InitializeMatrix(selectedX);
            LoadPretreatments();
        }

        private void unscDataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Unlike the X handler, this one leaves gamma, weights and pretreatments untouched,
            // since they depend only on X.
            originalY = unscDataSelectorY.GetMatrix();
            selectedY = unscDataSelectorY.GetSelectedMatrix();
            // The three branches run identical code for column ranges, plain selections and mixed
            // selections.
            if (selectedRange is MatrixColumnRange)
            {
                // An error held by a control other than the two selectors is kept and re-shown.
                // Otherwise the state is cleared and Y is revalidated.
                if (hHnd != null && hHnd != unscDataSelectorY && hHnd != unscDataSelectorX)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(unscDataSelectorY);
                }
            }
            else if (!unscDataSelectorY.IsMixedSelection)
            {
                if (hHnd != null && hHnd != unscDataSelectorY && hHnd != unscDataSelectorX)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(unscDataSelectorY);
                }
            }
            else
            {
                if (hHnd != null && hHnd != unscDataSelectorY && hHnd != unscDataSelectorX)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(unscDataSelectorY);
                }
            }
        }

        /// <summary>
        /// The order matters. BuildCommand writes txtDebug before cmdline copies it.
        /// CreateModelMetadata adds keep-outs to selectedX and selectedY, and needs originalX and
        /// selectedY non-null, which holds only while validation has left OK enabled.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            BuildCommand();
            cmdline = txtDebug.Text;
            CreateModelMetadata();
            // The keep-out-inclusive X is fetched after CreateModelMetadata has added keep-outs to
            // the selected matrices.
            xIncluingKeepOuts = unscDataSelectorX.GetSelectedMatrix(false);
            // Stored as a range string of the zero-based indices of the pretreatments still
            // checked.
            registeredPretreatments = this.GetRegisteredPretreatments();
            xWeightsMatrix = weightsControl.Compute();
            xWeightsText = weightsControl.GetWeightsInfo();
            // Writes an audit entry naming the X and Y sources; see GetUserLogString for the
            // wording.
            app.Audit(this.GetUserLogString());
            UpdateDisplayInfo();
            // OK already carries DialogResult.OK. Setting it here closes the modal dialog after
            // all outputs are stored.
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void OnGammaChanged(object sender, EventArgs e)
        {           
            // Convert.ToSingle parses with the current culture. Example: typing "-2" sets the box
            // to "0", and the re-entrant call parses 0 and stops.
            try
            {
                // Text that fails to parse, including an empty box, and negative values both
                // become 0. Setting the text re-enters this handler once with valid input.
                this.gamma = Convert.ToSingle(txtGamma.Text);
                if(gamma < 0)
                {
                    txtGamma.Text = "0";
                    gamma = 0;
                }
            }
            catch (Exception)
            {
                this.gamma = 0;
                txtGamma.Text = "0";
            }            
        }

        /// <summary>
        /// A failed parse keeps the previous cnuval. For C-SVC only values below zero are replaced
        /// with 1. For nu-SVC anything outside (0, 1] becomes 0.5.
        /// </summary>
        private void OnCValueChanged(object sender, EventArgs e)
        {
            // Examples: with nu-SVC, "1.5" becomes 0.5 and the re-entrant call accepts it; with
            // C-SVC, "-3" becomes 1. Text that fails to parse is left in the box, and the previous
            // value is kept.
            try
            {
                this.cnuval = Convert.ToSingle(txtCValue.Text);
            }
            catch (Exception)
            {
            }
            if (comboSVMType.SelectedIndex == 0)
            {
                if (cnuval < 0)
                {
                    cnuval = 1;
                    txtCValue.Text = cnuval.ToString();
                }
            }
            else if (comboSVMType.SelectedIndex == 1)
            {
                if (cnuval <= 0 || cnuval > 1)
                {
                    cnuval = 0.5F;
                    txtCValue.Text = cnuval.ToString();
                }
            }
        }

        /// <summary>
        /// Attached to CheckedChanged, so the sender is always the cross-validation box.
        /// </summary>
        private void OnCrossValidationChecked(object sender, EventArgs e)
        {
            // Segments can be edited only while cross validation is on. The minimum is 2.
            if ((sender as CheckBox).Checked)
                nupdnSegments.Enabled = true;
            else
                nupdnSegments.Enabled = false;
            return;
        }

        /// <summary>
        /// Example: choosing radial basis function (index 2) disables degree and shows gamma;
        /// choosing linear (index 0) hides gamma, and BuildCommand then omits "-g".
        /// </summary>
        private void OnKernelChanged(object sender, EventArgs e)
        { 
            // Kept in step with the combo so that UpdateDisplayInfo always indexes a valid item.
            kerneltype = comboKerneltype.SelectedIndex;
            // Degree is used only by the polynomial kernel (index 1), although -d is always sent.
            if (comboKerneltype.SelectedIndex == 1)
            {
                nupdnDegree.Enabled = true;
            }
            else
            {
                nupdnDegree.Enabled = false;
            }
            if (comboKerneltype.SelectedIndex != 0)
            {
                txtGamma.Visible = true;
                lblGamma.Visible = true;
            }
            else
            {
                txtGamma.Visible = false;
                lblGamma.Visible = false;
            }
        }

        /// <summary>
        /// The value is reset to the new type's default because C and nu have different valid
        /// ranges. cnuval is set before the text, so the re-entrant OnCValueChanged sees the
        /// already-changed type.
        /// </summary>
        private void OnSVMTypeChanged(object sender, EventArgs e)
        {
            svmtype = comboSVMType.SelectedIndex;
            if (comboSVMType.SelectedIndex == 0)
            {
                lblRule.Text = "C > 0";
                lblNuC.Text = "C";
                cnuval = 1f;
                txtCValue.Text = cnuval.ToString();
            }
            else if (comboSVMType.SelectedIndex == 1)
            {
                lblNuC.Text = "Nu";
                lblRule.Text = "0.0 <= Nu <= 1.0";
                cnuval = 0.5F;
                txtCValue.Text = cnuval.ToString();
            }
        }

        /// <summary>
        /// Fires on every tab change; only arriving at the inputs tab rebuilds the summary.
        /// </summary>
        private void tabSVM_Selected(object sender, TabControlEventArgs e)
        {
            // The summary is refreshed on returning to the inputs tab so it reflects edits made on
            // the other tabs.
            if (e.TabPage == tabInputs)
            {
                UpdateDisplayInfo();
            }
        }

        /// <summary>
        /// Reads every option from the controls rather than trusting the cached fields, then writes
        /// the flags in a fixed order: -s, -t, -d, then optional -v and -g, and -C or -N last.
        /// </summary>
        private void BuildCommand()
        {
            // With only the two classification entries added in the constructor, any selection
            // sets this. Nothing here resets it to false.
            if (comboSVMType.SelectedIndex < 3)
            {
                isClassifier = true;
            }
            // Refreshed here so that the public properties match exactly what went into the
            // command.
            svmtype = comboSVMType.SelectedIndex;
            kerneltype = comboKerneltype.SelectedIndex;
            // The control holds whole numbers from 2 to 15, so the conversion doesn't lose
            // anything.
            degree = Convert.ToInt32(nupdnDegree.Value);

            // With C-SVC, RBF, degree 3, 5 segments, gamma 0.02 and C 1, the command is "-s 0 -t 2
            // -d 3 -v 5 -g 0.02 -C 1". The -s and -t values are combo indices, so the order of the
            // items added in the constructor fixes their meaning.
            string cmd = "-s " + Convert.ToString(svmtype) + " -t " + Convert.ToString(kerneltype) + " -d " + Convert.ToString(degree);
            if (chkCrossVal.Checked)
            {
                // The segment count is at least 2, the control's minimum.
                cmd = cmd + " -v " + Convert.ToString(nupdnSegments.Value);
            }
            // Gamma is left out for the linear kernel, matching OnKernelChanged hiding the gamma
            // box.
            if (comboKerneltype.SelectedIndex != 0)
            {
                // Invariant culture keeps '.' as the decimal separator whatever the user's locale.
                // The text box itself is parsed with the current culture.
                cmd = cmd + " -g " + Convert.ToString(this.gamma, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (comboSVMType.SelectedIndex == 0)
            {
                lblNuC.Text = "C";
                lblRule.Text = "C > 0";
                // Writing the text fires OnCValueChanged, which re-checks cnuval against the
                // current type's range.
                txtCValue.Text = Convert.ToString(cnuval);
                // -C carries the cost for C-SVC and -N the nu value for nu-SVC, both written with
                // '.' as the decimal separator.
                cmd = cmd + " -C " + Convert.ToString(cnuval, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (comboSVMType.SelectedIndex == 1)
            {
                lblNuC.Text = "Nu";
                lblRule.Text = "0.0 <= Nu <= 1.0";
                txtCValue.Text = Convert.ToString(cnuval);
                cmd = cmd + " -N " + Convert.ToString(cnuval, System.Globalization.CultureInfo.InvariantCulture);
            }
            txtDebug.Text = cmd;
        }

        /// <summary>
        /// KeyPreview is true, so F1 reaches the form even when a child control has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                this.ShowHelp();
            }
        }

        /// <summary>
        /// Shared by F1 and the title-bar help button.
        /// </summary>
        private void ShowHelp()
        {
            app.ShowHelp("Support Vector Machine", "analysisdlg.htm");
        }

         /// <summary>
         /// Builds two "KEY=value;" descriptions. originalRange holds the full X sizes with ranges
         /// in source coordinates. mappedRange holds the selected submatrix renumbered from 1. For
         /// example, rows "11-60" of 100 give ROWS=100, ROWRANGE=11-60 in the first and ROWS=50,
         /// ROWRANGE=1-50 in the second.
         /// </summary>
         private void CreateModelMetadata()
        {   
            // X sizes come from the full matrix, but the Y column count comes from the selection,
            // so "Y=" is the same in both descriptions.
            string strOrgClassRows = originalX.GetSize(0).ToString();
            string strOrgClassCols = originalX.GetSize(1).ToString();
            string strOrgResultCols = selectedY.GetSize(1).ToString();
            

            // When no range is chosen, the whole dimension is written as "1-N".
            string strOrgClassCalcRows = unscDataSelectorX.SelectedRowRange == null ? string.Format("1-{0}", originalX.GetSize(0)) : unscDataSelectorX.SelectedRowRange.Range;
            string strOrgClassCalcCols = unscDataSelectorX.SelectedColumnRange == null ? string.Format("1-{0}", originalX.GetSize(1)) : unscDataSelectorX.SelectedColumnRange.Range;
            string strOrgResultCalcCols = unscDataSelectorY.SelectedColumnRange == null ? string.Format("1-{0}", originalY.GetSize(1)) : unscDataSelectorY.SelectedColumnRange.Range;

            // Keep-outs are read from the full matrices, so they are in source coordinates until
            // they are mapped below.
            string strOrgClassKORows = originalX.GetKeepOut(0);
            string strOrgClassKOCols = originalX.GetKeepOut(1);
            string strOrgResultKOCols = originalY.GetKeepOut(1);

            // Y column keep-outs are mapped into selected-column coordinates first, and YRANGE is
            // renumbered. That way both descriptions carry identical Y entries.
            strOrgResultKOCols = RangeParserControl.GetMappedKeepOutRange(strOrgResultCalcCols, strOrgResultKOCols);
            strOrgResultCalcCols = string.Format("1-{0}", selectedY.GetSize(1));

            this.originalRange = new StringBuilder();
            originalRange.Append("ROWS=" + strOrgClassRows +";");
            originalRange.Append("ROWRANGE=" + strOrgClassCalcRows +";");
            originalRange.Append("ROWKO=" + strOrgClassKORows +";");
            originalRange.Append("X=" + strOrgClassCols+";");
            originalRange.Append("XRANGE=" + strOrgClassCalcCols + ";");
            originalRange.Append("XKO=" + strOrgClassKOCols + ";");
            originalRange.Append("Y=" + strOrgResultCols + ";");
            originalRange.Append("YRANGE=" + strOrgResultCalcCols + ";");
            originalRange.Append("YKO=" + strOrgResultKOCols + ";");

            string strMappClassRows = selectedX.GetSize(0).ToString();
            string strMappClassCols = selectedX.GetSize(1).ToString();
            // Row and column keep-outs are translated relative to the chosen X ranges before being
            // written to mappedRange and added to selectedX.
            string strMappClassKORows = RangeParserControl.GetMappedKeepOutRange(strOrgClassCalcRows, strOrgClassKORows);
            string strMappClassKOCols = RangeParserControl.GetMappedKeepOutRange(strOrgClassCalcCols, strOrgClassKOCols);
            string strMappClassCalcRows = string.Format("1-{0}", selectedX.GetSize(0));
            string strMappClassCalcCols =  string.Format("1-{0}", selectedX.GetSize(1));
            this.mappedRange = new StringBuilder();
            mappedRange.Append("ROWS=" + strMappClassRows + ";");
            mappedRange.Append("ROWRANGE=" + strMappClassCalcRows + ";");
            mappedRange.Append("ROWKO=" + strMappClassKORows + ";");
            mappedRange.Append("X=" + strMappClassCols + ";");
            mappedRange.Append("XRANGE=" + strMappClassCalcCols + ";");
            mappedRange.Append("XKO=" + strMappClassKOCols + ";");
            mappedRange.Append("Y=" + strOrgResultCols + ";");
            mappedRange.Append("YRANGE=" + strOrgResultCalcCols + ";");
            mappedRange.Append("YKO=" + strOrgResultKOCols + ";");


            // The keep-outs go onto the selected matrices, which is why btnOk_Click fetches the
            // keep-out-inclusive X only after this runs.
            selectedX.AddKeepOut(strMappClassKORows, 0, false);
            selectedX.AddKeepOut(strMappClassKOCols, 1, false);

            // Y row keep-outs are mapped against the Y row range and added as the row keep-outs of
            // selectedY; the column keep-outs were already mapped above.
            string strOrgResultCalcRows = unscDataSelectorY.SelectedRowRange == null ? string.Format("1-{0}", originalY.GetSize(0)) : unscDataSelectorY.SelectedRowRange.Range;
            string strMappResultKOCols = RangeParserControl.GetMappedKeepOutRange(strOrgResultCalcRows, originalY.GetKeepOut(0));
            selectedY.AddKeepOut(strMappResultKOCols, 0, false);
            selectedY.AddKeepOut(strOrgResultKOCols, 1, false);
        }

        /// <summary>
        /// The list is rebuilt on every X change with all entries checked, so earlier unchecks are
        /// lost.
        /// </summary>
        private void LoadPretreatments()
        {
            // Cleared first so that a null X leaves an empty list and the loop below does nothing.
            chkLstPretreatments.Items.Clear();
            if (selectedX != null)
            {
                List<string> pretreatments = selectedX.GetAppliedPretreatments(app, true);
                chkLstPretreatments.Items.AddRange(pretreatments.ToArray());
            }
            // Every entry starts checked, so by default all applied pretreatments are registered.
            for (int index = 0; index < chkLstPretreatments.Items.Count; index++)
                chkLstPretreatments.SetItemChecked(index, true);
        }

        /// <summary>
        /// Checked indices are zero-based. None checked gives the range string for an empty list.
        /// </summary>
        private string GetRegisteredPretreatments()
        {
            // Example: with items 0 and 2 checked, the list [0, 2] is passed to GetRangeString.
            string retValue = string.Empty;
            int[] newInd = new int[chkLstPretreatments.CheckedIndices.Count];
            chkLstPretreatments.CheckedIndices.CopyTo(newInd, 0);
            List<int> indArray = new List<int>();
            indArray.AddRange(newInd);
            retValue = RangeParserControl.GetRangeString(indArray);
            return retValue;
        }

        /// <summary>
        /// Indexes Items with svmtype and kerneltype, which the constructor's SelectedIndex
        /// assignments have already set to valid values.
        /// </summary>
        private void UpdateDisplayInfo()
        {
            // Gamma isn't included in this summary.
            info = "  SVM type: " + comboSVMType.Items[svmtype].ToString() + Environment.NewLine;
            info += "  Kernel type: " + comboKerneltype.Items[kerneltype].ToString() + Environment.NewLine;
            // Degree is listed only for the polynomial kernel, matching when its control is
            // enabled.
            if (kerneltype == 1)
            {
                info += "  Degree: " + nupdnDegree.Value.ToString() + Environment.NewLine;
            }
            if (svmtype == 0)
            {
                info += "  C value: " + txtCValue.Text + Environment.NewLine;
            }
            else if (svmtype == 1)
            {
                info += "  Nu value: " + txtCValue.Text + Environment.NewLine;
            }
            info += "  Weights: " + weightsControl.GetWeightsInfo() + Environment.NewLine;
            if (chkCrossVal.Checked)
            {
                // The cross-validation line is added last and has no trailing newline.
                info += "  Cross validation segment size:  " + nupdnSegments.Value;
            }
            this.txtDisplayInfo.Text = this.info;
        }

        /// <summary>
        /// The first failure wins. Once hHnd is set, later checks are skipped, so callers must
        /// clear hHnd first or a stale error blocks every check. The checks run in this order: X
        /// present, X numeric without missing values, Y present, Y a single categorical column
        /// without missing values, and finally matching row counts.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // Example: with X at 100 rows and Y at 90, when called from the Y selector, both
            // presence checks and the type checks pass. The mismatch sets hHnd to the Y selector,
            // OK is disabled, and the tooltip appears on Y.
            if (hHnd == null && selectedX == null)
            {
                hHnd = unscDataSelectorX;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null)
            {
                // Both conditions fail fast, so a non-numeric X is never also checked for missing
                // values.
                if (!Matrix.IsDouble(selectedX) || Matrix.IsMissing(selectedX))
                {
                    hHnd = unscDataSelectorX;
                    errorText = "X should be numerical data and should \nnot contain missing values";
                }
            }
            if (hHnd == null && selectedY == null)
            {
                hHnd = unscDataSelectorY;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null)
            {
                // Y must have exactly one column, be categorical, and have no missing categories.
                if (selectedY.GetSize(1) != 1 || !Matrix.IsCategory(selectedY) || Matrix.IsMissingCategorical(selectedY))
                {
                    hHnd = unscDataSelectorY;
                    errorText = "Y should be single column categorical data\nand should not contain missing values";
                }
                else if (hHnd == null && selectedX.GetSize(0) != selectedY.GetSize(0))
                {
                    // A row-count mismatch is attributed to whichever selector triggered the
                    // check, so the tooltip appears where the user just acted.
                    if (control == unscDataSelectorY)
                        hHnd = control;
                    else
                        hHnd = unscDataSelectorX;
                    errorText = "Ensure that X and Y have the same number of rows / samples";
                }
            }

            if (hHnd == null)
            {
                btnOk.Enabled = true;
                hHnd = null;
            }
            else
            {
                btnOk.Enabled = false;
                // The error tooltip is anchored at the top right of the control that owns the
                // error.
                unscTooltip.Show(hHnd, TooltipCtrl.ToolTipPosition.TopRight, errorText, "Error", System.Windows.Forms.ToolTipIcon.Error);
            }
        }

        /// <summary>
        /// Returns empty when either matrix is missing. Otherwise each side is named by its chosen
        /// range names, or by the matrix name when none is chosen.
        /// </summary>
        private string GetUserLogString()
        {
            // Example: an X column range named "Spectra" with no row range, and a Y with no ranges
            // from a matrix named "Class", give: Applied SVM analysis on columnrange "Spectra" as
            // predictors and "Class" as classification.
            string logstring = string.Empty;
            if (selectedX == null)
            {
                return string.Empty;
            }

            if (selectedY == null)
            {
                return string.Empty;
            }

            string rowrange = string.Empty;
            string columnrange = string.Empty;

            if (unscDataSelectorX.SelectedColumnRange != null)
            {
                columnrange = unscDataSelectorX.SelectedColumnRange.Name;
            }
            if (unscDataSelectorX.SelectedRowRange != null)
            {
                rowrange = unscDataSelectorX.SelectedRowRange.Name;
            }

            if (rowrange != string.Empty && columnrange != string.Empty)
                logstring += "Applied SVM analysis on columnrange \"" + columnrange + "\" and rowrange \"" + rowrange + "\"";
            else if (columnrange != string.Empty && rowrange == string.Empty)
                logstring += "Applied SVM analysis on columnrange \"" + columnrange + "\"";
            else if (columnrange == string.Empty && rowrange != string.Empty)
                logstring += "Applied SVM analysis on rowrange \"" + rowrange + "\"";
            else
                logstring += "Applied SVM analysis on \"" + selectedX.GetName() + "\"";

            logstring += " as predictors and";

            // Reset so that the X range names don't carry over into the Y part of the sentence.
            rowrange = string.Empty;
            columnrange = string.Empty;

            if (unscDataSelectorY.SelectedColumnRange != null)
            {
                columnrange = unscDataSelectorY.SelectedColumnRange.Name;
            }
            if (unscDataSelectorY.SelectedRowRange != null)
            {
                rowrange = unscDataSelectorY.SelectedRowRange.Name;
            }
            
            if (rowrange != string.Empty && columnrange != string.Empty)
                logstring += " columnrange \"" + columnrange + "\" and rowrange \"" + rowrange + "\"";
            else if (columnrange != string.Empty && rowrange == string.Empty)
                logstring += " columnrange \"" + columnrange + "\"";
            else if (columnrange == string.Empty && rowrange != string.Empty)
                logstring += " rowrange \"" + rowrange + "\"";
            else
                logstring += " \"" + selectedY.GetName() + "\"";
            logstring += " as classification";
            return logstring;
        }

        /// <summary>
        /// The title-bar help button, shown because HelpButton is true, arrives as a non-client
        /// left click on HTHELP. Returning without calling the base class opens the help topic
        /// directly and skips the default context-help cursor mode.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
                return;
            }
            // Every other message, including other non-client clicks, gets the default form
            // handling.
            base.WndProc(ref m);
        }
    }
}
