/*
 * Lets the user pick a matrix range as X and, when the binary checkbox is ticked, a second range
 * as Y, then runs linear-algebra, elementwise and combining operations on them. Selection events
 * from the two selectors store selectedX and selectedY and call ValidateXData and ValidateYData,
 * which enable only the buttons whose shape rules the current pair meets. The native handlers
 * convert the inputs to TMatrix, allocate outputs of the right size and call corenumeric.dll.
 * Reciprocal, square, Augment and Append instead work element by element in managed code. Each new
 * matrix is wrapped in a Node inside a Result, handed to app.AddResult, and followed by Reload so
 * the selectors can list it. The app field must be set before the form loads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;
using ELROTIA.Components;

namespace Oblevex
{
	public partial class frmMatrixCalculator : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Owns the tooltip, which is created with this container, so disposing the container also
		/// disposes the tooltip.
		/// </summary>
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Win32 hit-test code for the caption help button.
        /// </summary>
        private const int HTHELP = 21;
        /// <summary>
        /// Win32 message for a left click outside the client area.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 161;

        private System.Windows.Forms.Button btnInverse;
        private System.Windows.Forms.Button btnSVD;
        private System.Windows.Forms.Button btnXtX;
        private System.Windows.Forms.Button btnQR;
        private System.Windows.Forms.Button btnXY;
        private System.Windows.Forms.Button btnHadamard;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnSubtract;
        private System.Windows.Forms.GroupBox grpUnary;
        private System.Windows.Forms.GroupBox groupBinary;
        /// <summary>
        /// Its CheckedChanged event goes to OnCheckBinary, which switches the Y selector and the
        /// binary group on or off together.
        /// </summary>
        private System.Windows.Forms.CheckBox chkBinary;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnOneBy;
        private System.Windows.Forms.Button btnMatDivide;
        private System.Windows.Forms.Button btnSquare;
        private System.Windows.Forms.Button btnDotDivide;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btnReshape;
        private System.Windows.Forms.Button btnAppend;
        private System.Windows.Forms.Button btnAugment;
        private System.Windows.Forms.GroupBox grpCombine;
        private System.Windows.Forms.GroupBox grpReshape;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// This box and nupdnRows are kept in step by OnColsChanged and OnRowsChanged, so that rows
        /// times columns equals X's element count while Reshape is enabled.
        /// </summary>
        private ELROTIA.Interfaces.NumericControl nupdnCols;
        private ELROTIA.Interfaces.NumericControl nupdnRows;
        /// <summary>
        /// Starts checked, so column major is the ordering chosen when the form opens.
        /// </summary>
        private System.Windows.Forms.RadioButton rdoColMajor;
        private System.Windows.Forms.RadioButton rdoRowMajor;
        /// <summary>
        /// RangeSelectionChanged on this selector goes to OnXChanged, the entry point for every
        /// change to X.
        /// </summary>
        private ELROTIA.Components.UnscDataSelector dataSelectorX;
        /// <summary>
        /// Starts disabled in OnLoad and is enabled only while chkBinary is ticked. Its
        /// RangeSelectionChanged event goes to OnYChanged.
        /// </summary>
        private ELROTIA.Components.UnscDataSelector dataSelectorY;

		/// <summary>
		/// InitializeComponent wires every event handler but does not set app. The caller assigns
		/// app after construction and before the form is shown, because OnLoad and every handler
		/// read it.
		/// </summary>
		public frmMatrixCalculator()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on the explicit Dispose path. On the finalizer path
			// only the base class runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
				
		/// <summary>
		/// Builds and lays out the controls, with SuspendLayout/ResumeLayout and BeginInit/EndInit
		/// around the batch of property changes. Augment and Append start disabled and column-major
		/// order starts checked. btnClose is the CancelButton, so Esc closes the form. HelpButton
		/// with no minimise or maximise box puts a help button in the caption, and WndProc
		/// intercepts its click. KeyPreview lets OnKeyDown see F1 before the child controls do.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.btnInverse = new System.Windows.Forms.Button();
            this.btnSVD = new System.Windows.Forms.Button();
            this.btnXtX = new System.Windows.Forms.Button();
            this.btnQR = new System.Windows.Forms.Button();
            this.btnXY = new System.Windows.Forms.Button();
            this.btnHadamard = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnSubtract = new System.Windows.Forms.Button();
            this.grpUnary = new System.Windows.Forms.GroupBox();
            this.btnSquare = new System.Windows.Forms.Button();
            this.btnOneBy = new System.Windows.Forms.Button();
            this.groupBinary = new System.Windows.Forms.GroupBox();
            this.btnDotDivide = new System.Windows.Forms.Button();
            this.btnMatDivide = new System.Windows.Forms.Button();
            this.chkBinary = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.grpCombine = new System.Windows.Forms.GroupBox();
            this.btnAppend = new System.Windows.Forms.Button();
            this.btnAugment = new System.Windows.Forms.Button();
            this.grpReshape = new System.Windows.Forms.GroupBox();
            this.rdoColMajor = new System.Windows.Forms.RadioButton();
            this.rdoRowMajor = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nupdnCols = new ELROTIA.Interfaces.NumericControl();
            this.nupdnRows = new ELROTIA.Interfaces.NumericControl();
            this.btnReshape = new System.Windows.Forms.Button();
            this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.grpUnary.SuspendLayout();
            this.groupBinary.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.grpCombine.SuspendLayout();
            this.grpReshape.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnCols)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRows)).BeginInit();
            this.SuspendLayout();
            // 
            // btnInverse
            // 
            this.btnInverse.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnInverse.Location = new System.Drawing.Point(24, 29);
            this.btnInverse.Name = "btnInverse";
            this.btnInverse.Size = new System.Drawing.Size(73, 23);
            this.btnInverse.TabIndex = 0;
            this.btnInverse.Text = "Inv ( X )";
            this.toolTip.SetToolTip(this.btnInverse, "Moore-Penrose inverse");
            this.btnInverse.UseVisualStyleBackColor = true;
            this.btnInverse.Click += new System.EventHandler(this.btnInverse_Click);
            // 
            // btnSVD
            // 
            this.btnSVD.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnSVD.Location = new System.Drawing.Point(114, 29);
            this.btnSVD.Name = "btnSVD";
            this.btnSVD.Size = new System.Drawing.Size(73, 23);
            this.btnSVD.TabIndex = 1;
            this.btnSVD.Text = "SVD ( X )";
            this.toolTip.SetToolTip(this.btnSVD, "Singular Value Decomposition of X");
            this.btnSVD.UseVisualStyleBackColor = true;
            this.btnSVD.Click += new System.EventHandler(this.btnSVD_Click);
            // 
            // btnXtX
            // 
            this.btnXtX.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnXtX.Location = new System.Drawing.Point(24, 58);
            this.btnXtX.Name = "btnXtX";
            this.btnXtX.Size = new System.Drawing.Size(73, 23);
            this.btnXtX.TabIndex = 2;
            this.btnXtX.Text = "X\' X";
            this.toolTip.SetToolTip(this.btnXtX, "product of transpose(X) and X");
            this.btnXtX.UseVisualStyleBackColor = true;
            this.btnXtX.Click += new System.EventHandler(this.btnXtX_Click);
            // 
            // btnQR
            // 
            this.btnQR.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnQR.Location = new System.Drawing.Point(114, 58);
            this.btnQR.Name = "btnQR";
            this.btnQR.Size = new System.Drawing.Size(73, 23);
            this.btnQR.TabIndex = 3;
            this.btnQR.Text = "QR ( X )";
            this.toolTip.SetToolTip(this.btnQR, "QR decomposition of X");
            this.btnQR.UseVisualStyleBackColor = true;
            this.btnQR.Click += new System.EventHandler(this.btnQR_Click);
            // 
            // btnXY
            // 
            this.btnXY.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnXY.Location = new System.Drawing.Point(23, 29);
            this.btnXY.Name = "btnXY";
            this.btnXY.Size = new System.Drawing.Size(73, 23);
            this.btnXY.TabIndex = 0;
            this.btnXY.Text = "XY";
            this.toolTip.SetToolTip(this.btnXY, "Product of X and Y");
            this.btnXY.UseVisualStyleBackColor = true;
            this.btnXY.Click += new System.EventHandler(this.btnXY_Click);
            // 
            // btnHadamard
            // 
            this.btnHadamard.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnHadamard.Location = new System.Drawing.Point(113, 29);
            this.btnHadamard.Name = "btnHadamard";
            this.btnHadamard.Size = new System.Drawing.Size(73, 23);
            this.btnHadamard.TabIndex = 1;
            this.btnHadamard.Text = "X * Y";
            this.btnHadamard.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolTip.SetToolTip(this.btnHadamard, "Hadamard product (X .* Y of Matlab)");
            this.btnHadamard.UseVisualStyleBackColor = true;
            this.btnHadamard.Click += new System.EventHandler(this.btnHadamard_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnAdd.Location = new System.Drawing.Point(23, 56);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(73, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "X + Y";
            this.toolTip.SetToolTip(this.btnAdd, "Sum matrices");
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnSubtract
            // 
            this.btnSubtract.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnSubtract.Location = new System.Drawing.Point(23, 85);
            this.btnSubtract.Name = "btnSubtract";
            this.btnSubtract.Size = new System.Drawing.Size(73, 23);
            this.btnSubtract.TabIndex = 4;
            this.btnSubtract.Text = "X - Y";
            this.toolTip.SetToolTip(this.btnSubtract, "Difference of matrices");
            this.btnSubtract.UseVisualStyleBackColor = true;
            this.btnSubtract.Click += new System.EventHandler(this.btnSubtract_Click);
            // 
            // grpUnary
            // 
            this.grpUnary.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.grpUnary.Controls.Add(this.btnSquare);
            this.grpUnary.Controls.Add(this.btnOneBy);
            this.grpUnary.Controls.Add(this.btnQR);
            this.grpUnary.Controls.Add(this.btnXtX);
            this.grpUnary.Controls.Add(this.btnSVD);
            this.grpUnary.Controls.Add(this.btnInverse);
            this.grpUnary.Location = new System.Drawing.Point(16, 5);
            this.grpUnary.Name = "grpUnary";
            this.grpUnary.Size = new System.Drawing.Size(208, 123);
            this.grpUnary.TabIndex = 5;
            this.grpUnary.TabStop = false;
            this.grpUnary.Text = "Unary operations";
            // 
            // btnSquare
            // 
            this.btnSquare.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnSquare.Location = new System.Drawing.Point(114, 86);
            this.btnSquare.Name = "btnSquare";
            this.btnSquare.Size = new System.Drawing.Size(73, 23);
            this.btnSquare.TabIndex = 5;
            this.btnSquare.Text = "X .* X";
            this.toolTip.SetToolTip(this.btnSquare, "Square elements");
            this.btnSquare.UseVisualStyleBackColor = true;
            this.btnSquare.Click += new System.EventHandler(this.btnSquare_Click);
            // 
            // btnOneBy
            // 
            this.btnOneBy.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnOneBy.Location = new System.Drawing.Point(24, 86);
            this.btnOneBy.Name = "btnOneBy";
            this.btnOneBy.Size = new System.Drawing.Size(73, 23);
            this.btnOneBy.TabIndex = 4;
            this.btnOneBy.Text = "1./X";
            this.toolTip.SetToolTip(this.btnOneBy, "Produces reciprocals of each element");
            this.btnOneBy.UseVisualStyleBackColor = true;
            this.btnOneBy.Click += new System.EventHandler(this.btnOneBy_Click);
            // 
            // groupBinary
            // 
            this.groupBinary.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBinary.Controls.Add(this.btnDotDivide);
            this.groupBinary.Controls.Add(this.btnMatDivide);
            this.groupBinary.Controls.Add(this.btnSubtract);
            this.groupBinary.Controls.Add(this.btnAdd);
            this.groupBinary.Controls.Add(this.btnHadamard);
            this.groupBinary.Controls.Add(this.btnXY);
            this.groupBinary.Location = new System.Drawing.Point(241, 5);
            this.groupBinary.Name = "groupBinary";
            this.groupBinary.Size = new System.Drawing.Size(208, 123);
            this.groupBinary.TabIndex = 6;
            this.groupBinary.TabStop = false;
            this.groupBinary.Text = "Binary operations";
            // 
            // btnDotDivide
            // 
            this.btnDotDivide.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnDotDivide.Location = new System.Drawing.Point(113, 85);
            this.btnDotDivide.Name = "btnDotDivide";
            this.btnDotDivide.Size = new System.Drawing.Size(73, 23);
            this.btnDotDivide.TabIndex = 5;
            this.btnDotDivide.Text = "X ./ Y";
            this.btnDotDivide.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolTip.SetToolTip(this.btnDotDivide, "Element-by-element division");
            this.btnDotDivide.UseVisualStyleBackColor = true;
            this.btnDotDivide.Click += new System.EventHandler(this.btnDotDivide_Click);
            // 
            // btnMatDivide
            // 
            this.btnMatDivide.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnMatDivide.Location = new System.Drawing.Point(113, 58);
            this.btnMatDivide.Name = "btnMatDivide";
            this.btnMatDivide.Size = new System.Drawing.Size(73, 23);
            this.btnMatDivide.TabIndex = 3;
            this.btnMatDivide.Text = "X * Inv (Y)";
            this.btnMatDivide.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolTip.SetToolTip(this.btnMatDivide, "X / Y ");
            this.btnMatDivide.UseVisualStyleBackColor = true;
            this.btnMatDivide.Click += new System.EventHandler(this.btnMatDivide_Click);
            // 
            // chkBinary
            // 
            this.chkBinary.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkBinary.AutoSize = true;
            this.chkBinary.Location = new System.Drawing.Point(18, 100);
            this.chkBinary.Name = "chkBinary";
            this.chkBinary.Size = new System.Drawing.Size(97, 17);
            this.chkBinary.TabIndex = 1;
            this.chkBinary.Text = "Binary operand";
            this.chkBinary.UseVisualStyleBackColor = true;
            this.chkBinary.CheckedChanged += new System.EventHandler(this.OnCheckBinary);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(405, 396);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(72, 24);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 223);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(476, 160);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.grpUnary);
            this.tabPage1.Controls.Add(this.groupBinary);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(468, 134);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Linear algebra";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.grpCombine);
            this.tabPage2.Controls.Add(this.grpReshape);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(468, 134);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Shaping";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // grpCombine
            // 
            this.grpCombine.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.grpCombine.Controls.Add(this.btnAppend);
            this.grpCombine.Controls.Add(this.btnAugment);
            this.grpCombine.Location = new System.Drawing.Point(300, 6);
            this.grpCombine.Name = "grpCombine";
            this.grpCombine.Size = new System.Drawing.Size(145, 119);
            this.grpCombine.TabIndex = 6;
            this.grpCombine.TabStop = false;
            this.grpCombine.Text = "Combine";
            // 
            // btnAppend
            // 
            this.btnAppend.Enabled = false;
            this.btnAppend.Location = new System.Drawing.Point(23, 75);
            this.btnAppend.Name = "btnAppend";
            this.btnAppend.Size = new System.Drawing.Size(102, 23);
            this.btnAppend.TabIndex = 1;
            this.btnAppend.Text = "Append Y to X";
            this.btnAppend.UseVisualStyleBackColor = true;
            this.btnAppend.Click += new System.EventHandler(this.btnAppend_Click);
            // 
            // btnAugment
            // 
            this.btnAugment.Enabled = false;
            this.btnAugment.Location = new System.Drawing.Point(23, 25);
            this.btnAugment.Name = "btnAugment";
            this.btnAugment.Size = new System.Drawing.Size(102, 23);
            this.btnAugment.TabIndex = 0;
            this.btnAugment.Text = "Augment [ X | Y ]";
            this.btnAugment.UseVisualStyleBackColor = true;
            this.btnAugment.Click += new System.EventHandler(this.btnAugment_Click);
            // 
            // grpReshape
            // 
            this.grpReshape.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.grpReshape.Controls.Add(this.rdoColMajor);
            this.grpReshape.Controls.Add(this.rdoRowMajor);
            this.grpReshape.Controls.Add(this.label2);
            this.grpReshape.Controls.Add(this.label1);
            this.grpReshape.Controls.Add(this.nupdnCols);
            this.grpReshape.Controls.Add(this.nupdnRows);
            this.grpReshape.Controls.Add(this.btnReshape);
            this.grpReshape.Location = new System.Drawing.Point(23, 6);
            this.grpReshape.Name = "grpReshape";
            this.grpReshape.Size = new System.Drawing.Size(247, 119);
            this.grpReshape.TabIndex = 5;
            this.grpReshape.TabStop = false;
            this.grpReshape.Text = "Reshape";
            // 
            // rdoColMajor
            // 
            this.rdoColMajor.AutoSize = true;
            this.rdoColMajor.Checked = true;
            this.rdoColMajor.Location = new System.Drawing.Point(147, 50);
            this.rdoColMajor.Name = "rdoColMajor";
            this.rdoColMajor.Size = new System.Drawing.Size(88, 17);
            this.rdoColMajor.TabIndex = 0;
            this.rdoColMajor.TabStop = true;
            this.rdoColMajor.Text = "Column major";
            this.rdoColMajor.UseVisualStyleBackColor = true;
            // 
            // rdoRowMajor
            // 
            this.rdoRowMajor.AutoSize = true;
            this.rdoRowMajor.Location = new System.Drawing.Point(147, 25);
            this.rdoRowMajor.Name = "rdoRowMajor";
            this.rdoRowMajor.Size = new System.Drawing.Size(75, 17);
            this.rdoRowMajor.TabIndex = 5;
            this.rdoRowMajor.Text = "Row major";
            this.rdoRowMajor.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Columns";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Rows";
            // 
            // nupdnCols
            // 
            this.nupdnCols.Location = new System.Drawing.Point(57, 50);
            this.nupdnCols.Name = "nupdnCols";
            this.nupdnCols.Size = new System.Drawing.Size(67, 20);
            this.nupdnCols.TabIndex = 6;
            this.nupdnCols.ValueChanged += new System.EventHandler(this.OnColsChanged);
            // 
            // nupdnRows
            // 
            this.nupdnRows.Location = new System.Drawing.Point(57, 22);
            this.nupdnRows.Name = "nupdnRows";
            this.nupdnRows.Size = new System.Drawing.Size(67, 20);
            this.nupdnRows.TabIndex = 4;
            this.nupdnRows.ValueChanged += new System.EventHandler(this.OnRowsChanged);
            // 
            // btnReshape
            // 
            this.btnReshape.Location = new System.Drawing.Point(68, 90);
            this.btnReshape.Name = "btnReshape";
            this.btnReshape.Size = new System.Drawing.Size(102, 23);
            this.btnReshape.TabIndex = 1;
            this.btnReshape.Text = "Reshape X";
            this.btnReshape.UseVisualStyleBackColor = true;
            this.btnReshape.Click += new System.EventHandler(this.btnReshape_Click);
            // 
            // dataSelectorY
            // 
            this.dataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorY.EnableColumnRange = true;
            this.dataSelectorY.EnableMatrix = true;
            this.dataSelectorY.EnableRowRange = true;
            this.dataSelectorY.GroupText = "Data (Y)";
            this.dataSelectorY.IsExpertMode = true;
            this.dataSelectorY.Location = new System.Drawing.Point(16, 118);
            this.dataSelectorY.Name = "dataSelectorY";
            this.dataSelectorY.SelectedColumnRange = null;
            this.dataSelectorY.SelectedRowRange = null;
            this.dataSelectorY.Size = new System.Drawing.Size(462, 97);
            this.dataSelectorY.TabIndex = 2;
            this.dataSelectorY.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(this.OnYChanged);
            // 
            // dataSelectorX
            // 
            this.dataSelectorX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorX.EnableColumnRange = true;
            this.dataSelectorX.EnableMatrix = true;
            this.dataSelectorX.EnableRowRange = true;
            this.dataSelectorX.GroupText = "Data (X)";
            this.dataSelectorX.IsExpertMode = true;
            this.dataSelectorX.Location = new System.Drawing.Point(16, 0);
            this.dataSelectorX.Name = "dataSelectorX";
            this.dataSelectorX.SelectedColumnRange = null;
            this.dataSelectorX.SelectedRowRange = null;
            this.dataSelectorX.Size = new System.Drawing.Size(462, 97);
            this.dataSelectorX.TabIndex = 0;
            this.dataSelectorX.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(this.OnXChanged);
            // 
            // frmMatrixCalculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(507, 438);
            this.Controls.Add(this.dataSelectorY);
            this.Controls.Add(this.dataSelectorX);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.chkBinary);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(515, 465);
            this.Name = "frmMatrixCalculator";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Matrix Calculator";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.grpUnary.ResumeLayout(false);
            this.groupBinary.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.grpCombine.ResumeLayout(false);
            this.grpReshape.ResumeLayout(false);
            this.grpReshape.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnCols)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRows)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion

        #region DLL imports
        /// <summary>
        /// Each routine writes into output matrices the caller has already allocated, so the
        /// handlers size every output before the call.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MAT_Multiply(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix B, ELROTIA.Interfaces.TMatrix C);
        /// <summary>
        /// Called by btnInverse_Click with an output sized n×m for an m×n input.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MAT_Inverse(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix AI);
        /// <summary>
        /// Called by btnSVD_Click with three outputs, U, S and V, whose sizes depend on whether X
        /// has more rows than columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MAT_SVD(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix U, ELROTIA.Interfaces.TMatrix S, ELROTIA.Interfaces.TMatrix V);
        [DllImport("corenumeric.dll")]
        private static extern int MAT_XtX(ELROTIA.Interfaces.TMatrix X, ELROTIA.Interfaces.TMatrix C);
        /// <summary>
        /// Called by btnQR_Click with Q sized like X and R square on X's column count.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MAT_QR(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix Q, ELROTIA.Interfaces.TMatrix R);
        [DllImport("corenumeric.dll")]
        private static extern int MAT_Kronecker(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix B, ELROTIA.Interfaces.TMatrix C);
        [DllImport("corenumeric.dll")]
        private static extern int MAT_Add(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix B, ELROTIA.Interfaces.TMatrix C);
        [DllImport("corenumeric.dll")]
        private static extern int MAT_Subtract(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix B, ELROTIA.Interfaces.TMatrix C);
        /// <summary>
        /// Called by btnMatDivide_Click with an output that has X's row count and Y's row count.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MAT_Divide(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix B, ELROTIA.Interfaces.TMatrix C);
        [DllImport("corenumeric.dll")]
        private static extern int MAT_DotDivide(ELROTIA.Interfaces.TMatrix A, ELROTIA.Interfaces.TMatrix B, ELROTIA.Interfaces.TMatrix C);
        #endregion

        #region Class variables
        /// <summary>
        /// This must be assigned before the form is shown. The click handlers call it directly.
        /// </summary>
        public IApplication app;
		 
		/// <summary>
		/// Holds the whole matrix behind the X selector, as opposed to selectedX, which is only the
		/// chosen range. It is set only in OnXChanged.
		/// </summary>
		private IMatrix originalX;
		private IMatrix originalY;
		/// <summary>
		/// This is the range chosen in the X selector, and every operation reads its input from
		/// here.
		/// </summary>
		public IMatrix selectedX;
		/// <summary>
		/// Overwritten from the Y selector on every ValidateYData call. It can be null when the Y
		/// selector has no matrix, and each shape check tests for that.
		/// </summary>
		public IMatrix selectedY;
        #endregion

        #region Public methods

		/// <summary>
		/// Runs once when the form is shown. The X selector is not disabled here, so X can always
		/// be chosen. The binary controls wait for the checkbox.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			// Y and the binary operations stay disabled until the binary checkbox is ticked.
			this.dataSelectorY.Enabled = false;
			this.groupBinary.Enabled   = false;
			// Without an application, the selectors are never initialised.
			if ( this.app != null )
			{
				this.dataSelectorX.Initialize( this.app );
				this.dataSelectorY.Initialize( this.app );
				
				this.dataSelectorX.KOVisible = true;
				this.dataSelectorY.KOVisible = true;
			}
		}

		/// <summary>
		/// The order of steps matters here. It takes the whole matrix, clears its automatic
		/// keep-out setting, reads the selected range, then validates X before Y. ValidateYData
		/// runs last and can override what ValidateXData set for grpUnary and grpReshape. For
		/// example, its dimension check can disable every group.
		/// </summary>
		private void OnXChanged( ELROTIA.Interfaces.MatrixRangeAbstract selectedRange )
		{
			this.originalX = this.dataSelectorX.GetMatrix();
			if ( this.originalX != null )
			{
				// The keep-out setting is applied to the whole matrix before GetSelectedMatrix
				// reads the range on the next line.
				this.originalX.SetAutomaticKeepOut( 1, ELROTIA.Interfaces.KeepOutType.NONE );
			}
			this.selectedX = this.dataSelectorX.GetSelectedMatrix();

			// When Y shows the same matrix as X, Y is refreshed so it reflects the change made to
			// X.
			if ( this.dataSelectorY.Enabled && this.dataSelectorX.GetMatrix() == this.dataSelectorY.GetMatrix() )
			{
				this.dataSelectorY.Refresh();
			}

			this.ValidateXData();

			// Y's checks compare against X's size, so they run again while binary mode is on.
			if ( this.chkBinary.Checked )
			{
				this.ValidateYData();
			}
		}

		/// <summary>
		/// Mirrors OnXChanged for Y. Unlike OnXChanged it always calls ValidateYData, because Y
		/// only matters in binary mode and the checkbox handler disables the controls that use it.
		/// </summary>
		private void OnYChanged( ELROTIA.Interfaces.MatrixRangeAbstract selectedRange )
		{
			this.originalY = this.dataSelectorY.GetMatrix();
			
			// The Y selector may have no matrix. ValidateYData still reads selectedY from the
			// selector below.
			if ( this.originalY != null ) 
			{
				this.originalY.SetAutomaticKeepOut( 1, ELROTIA.Interfaces.KeepOutType.NONE );
				this.selectedY = this.dataSelectorY.GetSelectedMatrix();
				// The X selector is refreshed without checking whether it is enabled, because X
				// stays enabled throughout.
				if ( this.dataSelectorY.GetMatrix() == this.dataSelectorX.GetMatrix() )
				{
					this.dataSelectorX.Refresh();
				}
			}
			
			this.ValidateYData();
		}

		/// <summary>
		/// When the box is unticked, ValidateYData still runs. It disables every binary button and
		/// both the binary and combine groups, so no stale Y result can be requested. Any button
		/// its shape checks re-enable sits inside a disabled group, and WinForms treats the
		/// children of a disabled container as disabled.
		/// </summary>
		private void OnCheckBinary(object sender, System.EventArgs e)
		{	
			if ( this.chkBinary.Checked )
			{
				this.dataSelectorY.Enabled = true;
				// Y is captured when binary mode is switched on. ValidateYData reads it again
				// right after.
				this.selectedY = this.dataSelectorY.GetSelectedMatrix();
				this.groupBinary.Enabled   = true;
			}
			else
			{
				this.dataSelectorY.Enabled = false;
				this.groupBinary.Enabled   = false;
			}
			this.ValidateYData();
		}
		
		/// <summary>
		/// Sets the dataset binding again
		/// </summary>
		private void Reload()
		{
			if ( this.app != null ) 
			{
				this.dataSelectorX.Initialize( this.app );
				this.dataSelectorY.Initialize( this.app );
			}
		}
		#endregion

		#region Documentation section:
		/// 
		///<category>XUCalculatorX.XU: Class Methods</category>
		///<desc level="2">
		/// Enables/Disables buttons based on matrices' characteristics inside datasets.  The program automatically disables buttons
		/// for which the dimension of inputs may not satisfy basic matrix calculus requirements. 
		///</desc>
		///<parameter name="KeepClassVention" ><desc>
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs calculation of inverse of input matrix X
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs Singular Value Decomposition of input matrix X
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs product of transpose(X) and X 
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs QR decomposition on input matrix X
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs product of input matrices X and Y
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs Hadamard product (X.*Y) of two input matrices X and Y
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs calculation of summation of input matrices X and Y
		/// 
		///	<category>XUCalculatorX.XU: Common Task Buttons</category>
		///	Performs subtraction, difference between input matrices, X and Y.
		/// 
		///</desc></parameter>
		#endregion
		#region Event Handlers:

		/// <summary>
		/// Closes this form
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// btnClose is also the form's CancelButton with DialogResult Cancel, so Esc reaches
			// the same close.
			this.Close();
		}

		/// <summary>
		/// Reads selectedX without a null check. It depends on ValidateXData disabling grpUnary
		/// when no X is selected. The name is captured first so the audit text can use it whatever
		/// the native call returns.
		/// </summary>
		private void btnInverse_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result(this.selectedX.GetName() + "_Inv");

			TMatrix A = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			// The pseudo-inverse of an m×n matrix is n×m, so X 5×3 gives a 3×5 output.
			TMatrix B = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(1),this.selectedX.GetSize(0));

			// The native routines report success with 0. The result is added to the project only
			// in that case.
			if (MAT_Inverse(A, B) == 0) 
			{
				// The Result holds one root node, and both the node's constructor argument and its
				// Item are the inverted matrix. The node name is X's name plus "_Inv", the same as
				// the Result title.
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(B);
				iMat.SetName( this.selectedX.GetName() + "_Inv");
				Node node = new Node(iMat);
				node.Item = iMat;
				result.AddRootNode(node);
				this.app.AddResult(result);
			
				// Re-initialising the selectors lets them list the newly added result.
				Reload();
			}
			
			// The status reset and the audit entry run whether or not the native call returned 0.
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated Inversion of " +name1 );
		}

		/// <summary>
		/// Follows the same pattern as btnInverse_Click but publishes three factor matrices under
		/// one parent node instead of a single matrix.
		/// </summary>
		private void btnSVD_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("SVD_" + this.selectedX.GetName());

			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			long m = this.selectedX.GetSize(0);
			long n = this.selectedX.GetSize(1);

			// The output matrices are sized for the economy decomposition, and S is a column of
			// min(m, n) values. The first allocation argument is the row count. X 6×4 gives U 6×4,
			// S 4×1 and V 4×4. X 3×5 gives U 3×3, S 3×1 and V 5×3.
			long iUMatrowSize,iUVMatcolsize, iUMatcolsize, iVMatrowSize;

			// The branch picks the economy shapes. A tall X with m greater than n takes the first
			// branch. A square or wide X takes the second. For a square 4×4 X, the second branch
			// gives U 4×4, S 4×1 and V 4×4.
			if (m > n)
			{
				iUMatrowSize = n;
				iUMatcolsize = m;
				iUVMatcolsize = n;
				iVMatrowSize = n;
			}
			else
			{
				iUMatrowSize = m;
				iUMatcolsize = m;
				iUVMatcolsize = n;
				iVMatrowSize = m;
			}
			
			TMatrix iMatU = ELROTIA.Interfaces.Matrix.AllocateTMatrix(iUMatcolsize, iUMatrowSize);
			// This always equals iUMatrowSize, because both are the smaller of m and n. So S has
			// one value for each column of U.
			long iSMatrowSize = System.Math.Min(this.selectedX.GetSize(0), this.selectedX.GetSize(1));
			TMatrix iMatS = ELROTIA.Interfaces.Matrix.AllocateTMatrix(iSMatrowSize, 1);
			TMatrix iMatV = ELROTIA.Interfaces.Matrix.AllocateTMatrix(iUVMatcolsize,iVMatrowSize);

			if (MAT_SVD(iMatX, iMatU, iMatS, iMatV) == 0) 
			{
				IMatrix iMatNewU = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatU);
				iMatNewU.SetName("U");
				// The result itself is the root node, and the decomposition factors are added as
				// its children.
				Node node = new Node(result);
				node.Item = result;
				result.AddRootNode(node);
				Node childNode0 = new Node( iMatNewU );
				result.AddChildNode( node, childNode0 );
				
				IMatrix iMatNewS = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatS);
				iMatNewS.SetName("S");
				Node childNode1 = new Node( iMatNewS );
				result.AddChildNode( node, childNode1 );

				IMatrix iMatNewV = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatV);
				iMatNewV.SetName("V");
				Node childNode2 = new Node(iMatNewV );
				result.AddChildNode( node, childNode2 );
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated SVD on " + name1);
		}

		/// <summary>
		/// ValidateXData enables this button whenever an X is selected, whatever its shape, because
		/// X'X exists for any m×n input.
		/// </summary>
		private void btnXtX_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("XtX_" + this.selectedX.GetName());

			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			// X'X is n×n for n columns, so X 10×3 gives 3×3.
			TMatrix B = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(1),this.selectedX.GetSize(1));

			// On success the result's single root node carries the n×n matrix, named "XtX_" plus
			// X's name.
			if (MAT_XtX(iMatX, B) == 0)
			{
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(B);
				iMat.SetName("XtX_" + this.selectedX.GetName());
				Node node = new Node(iMat);
				node.Item = iMat;
				result.AddRootNode(node);
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated X'X on " + name1 );
		}

		/// <summary>
		/// ValidateXData enables this only for at least two rows and two columns with rows at least
		/// equal to columns, which matches the Q and R sizes allocated below.
		/// </summary>
		private void btnQR_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0); 
			string name1 = this.selectedX.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("QR_" + this.selectedX.GetName());
				
			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			// X 5×3 gives Q 5×3 and R 3×3. A square 4×4 X gives Q and R both 4×4.
			TMatrix iMatQ = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(0),this.selectedX.GetSize(1));
			TMatrix iMatR = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(1),this.selectedX.GetSize(1));

			if (MAT_QR(iMatX, iMatQ, iMatR) == 0)
			{
				IMatrix iMatNewQ = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatQ);
				iMatNewQ.SetName("Q");
				// Like SVD, the result is the root node, with Q and R as its children.
				Node node = new Node( result );
				result.AddRootNode(node);
				Node childNode0 = new Node( iMatNewQ );
				result.AddChildNode(node, childNode0);
				
				IMatrix iMatNewR = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatR);
				iMatNewR.SetName("R");
				Node childNode1 = new Node( iMatNewR );
				result.AddChildNode(node, childNode1);
				
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated QR on " + name1 );
		}

		/// <summary>
		/// The button is enabled only when X's column count equals Y's row count. The Result title
		/// joins the two names with a dot, while the matrix itself is named with " x ".
		/// </summary>
		private void btnXY_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			string name2 = this.selectedY.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result(this.selectedX.GetName() + "." + this.selectedY.GetName());

			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			TMatrix iMatY = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedY);
			// The product of an m×n X and an n×p Y is m×p.
			TMatrix iMatZ = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(0), this.selectedY.GetSize(1));

			if (MAT_Multiply(iMatX, iMatY, iMatZ) == 0) 
			{
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatZ);
				iMat.SetName(this.selectedX.GetName() + " x " + this.selectedY.GetName());
				Node node = new Node( iMat );
				node.Item = iMat;
				result.AddRootNode(node);
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated matrix multiplication(X*Y) on X = " + name1 + " and Y = " + name2);
		}

		/// <summary>
		/// ValidateYData enables this when X and Y have the same shape, or when Y is a single
		/// column with X's row count, or a single row with X's column count. The output always
		/// takes X's shape.
		/// </summary>
		private void btnHadamard_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			string name2 = this.selectedY.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("HadamardProduct");

			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			TMatrix iMatY = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedY);
			TMatrix iMatZ = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(0), this.selectedX.GetSize(1));

			if (MAT_Kronecker(iMatX, iMatY, iMatZ) == 0)
			{
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatZ);
				iMat.SetName("HadamardProduct_" + this.selectedX.GetName() + "_" + this.selectedY.GetName());
				Node node = new Node( iMat );
				node.Item = iMat;
				result.AddRootNode(node);
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calcualted Hadamard product on X = " + name1 + " and Y = " + name2);
		}

		/// <summary>
		/// The output takes X's shape even when Y is a single column or row. X 4×3 with Y 4×1 gets
		/// a 4×3 output buffer.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			string name2 = this.selectedY.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("Sum");

			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			TMatrix iMatY = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedY);
			TMatrix iMatZ = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(0), this.selectedX.GetSize(1));

			if (MAT_Add(iMatX, iMatY, iMatZ) == 0)
			{
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatZ);
				iMat.SetName("Sum_" + this.selectedX.GetName() + "_" + this.selectedY.GetName());
				Node node = new Node( iMat );
				result.AddRootNode(node);
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated matrix summation(X+Y) of X = " + name1 + " and Y = " + name2);
		}

		/// <summary>
		/// Shape rules and output sizing are the same as btnAdd_Click. Only the native routine and
		/// the names change: the Result is titled "Delta" and the matrix "Difference_X_Y".
		/// </summary>
		private void btnSubtract_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			string name2 = this.selectedY.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("Delta");

			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			TMatrix iMatY = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedY);
			TMatrix iMatZ = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(0), this.selectedX.GetSize(1));

			if (MAT_Subtract(iMatX, iMatY, iMatZ) == 0) 
			{
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatZ);
				iMat.SetName("Difference_" + this.selectedX.GetName() + "_" + this.selectedY.GetName());
				Node node = new Node(iMat);
				result.AddRootNode(node);
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated matrix subtraction(X-Y) of X = " + name1 + " and Y = " + name2);
		}

		/// <summary>
		/// Runs in managed code with no native call. The loop writes into imat, the matrix obtained
		/// by converting selectedX to a TMatrix and back, and imat is what gets published. There is
		/// no success code, so a result is always added. An element of 4 becomes 0.25, and -2
		/// becomes -0.5.
		/// </summary>
		private void btnOneBy_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("Reciprocal_"+this.selectedX.GetName());
			
			TMatrix tmat = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			IMatrix imat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(tmat);
			
			long i;
			long j;
			float p;
			
			// The bounds are read through GetSize on every pass, so they follow imat's dimensions.
			for(i = 0; i < imat.GetSize(0); i++)
			{
				for(j = 0; j < imat.GetSize(1); j++)
				{
					// Each element is read as double and narrowed to float. A zero element becomes
					// infinity, because float division does not throw.
					p = (float)Convert.ToDouble(imat.GetElement(new long[]{i, j}));
					p = 1/p;
					imat.SetElement(p, new long[]{i,j});
				}
			}
			imat.SetName("Reciprocal_"+this.selectedX.GetName());
			Node node	= new Node(imat);
			result.AddRootNode(node);
			this.app.AddResult(result);
			Reload();
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated reciprocal of each element on "+name1);
		}

		/// <summary>
		/// Uses the same managed loop as btnOneBy_Click with squaring in place of the reciprocal.
		/// An element of 3 becomes 9, and -1.5 becomes 2.25. The Result is titled "Square", while
		/// the matrix is named "Square_" plus X's name.
		/// </summary>
		private void btnSquare_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("Square");

			TMatrix tmat = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			IMatrix imat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(tmat);

			long i;
			long j;
			float p;

			for(i = 0; i < imat.GetSize(0); i++)
			{
				for(j = 0; j < imat.GetSize(1); j++)
				{
					// Elements are narrowed to float before squaring, so the result keeps float
					// precision.
					p = (float)Convert.ToDouble(imat.GetElement(new long[]{i, j}));
					p = p*p;
					imat.SetElement(p, new long[] {i, j});
				}
			}
			imat.SetName("Square_"+this.selectedX.GetName());
			Node node = new Node(imat);
			result.AddRootNode(node);
			this.app.AddResult(result);
			Reload(); 
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated square matrix of "+name1);	
		}

		/// <summary>
		/// Enabled only when X and Y have identical shapes. The output is X's shape, and the matrix
		/// is named "Ratio_X_Y" under a Result titled "Div".
		/// </summary>
		private void btnDotDivide_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			string name2 = this.selectedY.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("Div");

			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			TMatrix iMatY = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedY);
			TMatrix iMatZ = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(0), this.selectedX.GetSize(1));

			if (MAT_DotDivide(iMatX, iMatY, iMatZ) == 0) 
			{
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatZ);
				iMat.SetName("Ratio_" + this.selectedX.GetName() + "_" + this.selectedY.GetName());
				Node node = new Node(iMat);
				result.AddRootNode(node);
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Caluculated element by element division(X./Y) on X = " + name1 + " and Y = " + name2);
		}

		/// <summary>
		/// The output sizing depends on the column-count check in ValidateYData. Both of its shape
		/// branches can enable this button.
		/// </summary>
		private void btnMatDivide_Click(object sender, System.EventArgs e)
		{
			this.app.SetStatusBarText("Calculating...", 0);
			string name1 = this.selectedX.GetName();
			string name2 = this.selectedY.GetName();
			ELROTIA.Interfaces.IResult result = new ELROTIA.Interfaces.Result("Divide");
			
			TMatrix iMatX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedX);
			TMatrix iMatY = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(this.selectedY);
			// X times the inverse of Y has X's row count and Y's row count. X 4×3 and Y 5×3 give
			// inv(Y) 3×5 and a 4×5 result. ValidateYData enables this button only when the column
			// counts match.
			TMatrix iMatZ = ELROTIA.Interfaces.Matrix.AllocateTMatrix(this.selectedX.GetSize(0), this.selectedY.GetSize(0));

			if (MAT_Divide(iMatX, iMatY, iMatZ) == 0)
			{
				IMatrix iMat = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(iMatZ);
				iMat.SetName("Divide_" + this.selectedX.GetName() + "_" + this.selectedY.GetName());
				Node node = new Node(iMat);
				result.AddRootNode(node);
				this.app.AddResult(result);
				Reload();
			}
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Calculated matrix division(X/Y) on X = " + name1 + " and Y = " + name2);
		}

		/// <summary>
		/// Reads selectedX without a null check. It depends on grpReshape being disabled when no X
		/// is selected. The spin box Value is a decimal and is converted to an integer before the
		/// modulo.
		/// </summary>
		private void OnRowsChanged(object sender, System.EventArgs e)
		{	
			// Keeps rows × columns equal to X's element count. With 12 elements, 3 rows sets
			// columns to 4. 5 rows leaves columns unchanged and disables Reshape. A zero row count
			// makes the modulo throw, and the catch turns that into a disabled button.
			long newRows = System.Convert.ToInt32(this.nupdnRows.Value);
			long newElements = this.selectedX.GetElementCount();
			
			try
			{
				if (newElements % newRows == 0)
					{
						// Maximum is raised to the element count before Value is assigned, so the
						// computed column count is never above it. Assigning Value can raise
						// OnColsChanged, which computes rows back. With 12 elements and 3 rows it
						// finds 4 columns and gives 12 / 4 = 3 rows again.
						this.nupdnCols.Maximum = newElements;
						this.nupdnCols.Value = newElements / newRows;
						this.btnReshape.Enabled = true;
					}
				else
					{
						this.btnReshape.Enabled = false;
					}
			}
			catch (Exception)
			{
				this.btnReshape.Enabled = false;
			}
		}

		/// <summary>
		/// Shares the same precondition on selectedX as OnRowsChanged. A zero column count throws
		/// in the modulo and lands in the catch.
		/// </summary>
		private void OnColsChanged(object sender, System.EventArgs e)
		{
			// Mirror of OnRowsChanged. With 12 elements, 6 columns sets rows to 2, and 5 columns
			// disables Reshape.
			long newCols = System.Convert.ToInt32(this.nupdnCols.Value);
			long newElements = this.selectedX.GetElementCount();
			
			try
			{
				if (newElements % newCols == 0)
				{
					// As in OnRowsChanged, the other box's Maximum is widened first so the
					// quotient always fits.
					this.nupdnRows.Maximum = newElements;
					this.nupdnRows.Value = newElements / newCols;
					this.btnReshape.Enabled = true;
				}
				else 
				{
					this.btnReshape.Enabled = false;
				}
			}
			catch (Exception)
			{
				this.btnReshape.Enabled = false;
			}
		}

		/// <summary>
		/// Enabled only when X and Y have the same row count. The new matrix takes the name "X_Y",
		/// and the Result uses the same title.
		/// </summary>
		private void btnAugment_Click(object sender, System.EventArgs e)
		{
		    // X's row count is used for every row, so both loops below index Y with the same rows.
		    long rows = this.selectedX.GetSize(0);
			long cols = this.selectedX.GetSize(1) + this.selectedY.GetSize(1);
            string newMatName = this.selectedX.GetName() + "_" + this.selectedY.GetName();
            
			ELROTIA.Interfaces.DataType type = ELROTIA.Interfaces.DataType.FLOAT;
			
			// The output is always FLOAT and takes X's row count. Y's rows are expected to match,
			// which ValidateYData requires before enabling Augment.
			Matrix matrix = new Matrix(newMatName, type, new long[] {rows, cols});
			
			object[] rowHeader, colHeader;
			long index;

			// Only the header set at index 0 is copied, and the output is given a single
			// row-header set to hold it.
			if ( this.selectedX.GetHeaderCount(0) > 0 )
			{
				rowHeader = this.selectedX.GetHeaders(0, 0);
				matrix.SetHeaderCount(0, 1);
				matrix.SetHeaders(0, 0, rowHeader);
			}

			if ( this.selectedX.GetHeaderCount(1) > 0 )
			{
				// Column headers come from X, then from Y. If Y has no column headers, its slots
				// stay null. Row headers come from X only.
				colHeader = new object[cols];
				// X headers a and b followed by Y headers c, d and e give a, b, c, d and e. If X
				// has none, no column headers are set at all, even when Y has some.
				index = 0;
				for ( int j = 0; j < this.selectedX.GetSize(1); j++ )
				{
					colHeader[index++] = this.selectedX.GetHeader(1, 0, j);
				}
				if ( this.selectedY.GetHeaderCount(1) > 0 )
				{
					for ( int j = 0; j < this.selectedY.GetSize(1); j++ )
					{
						colHeader[index++] = this.selectedY.GetHeader(1, 0, j);
					}
				}
				matrix.SetHeaderCount(1, 1);
				matrix.SetHeaders(1, 0, colHeader);
			}

			// X 3×2 and Y 3×4 give a 3×6 matrix, and Y's column j lands at column j + 2.
			for ( int i = 0; i < rows; i++ )
			{
				for ( int j = 0; j < this.selectedX.GetSize(1); j++ )
				{
					// Elements pass through as the objects GetElement returns into a matrix
					// created as FLOAT.
					matrix.SetElement(this.selectedX.GetElement( new long[] {i, j} ), new long[] {i, j});
				}
				for ( int j = 0; j < this.selectedY.GetSize(1); j++ )
				{
					matrix.SetElement(this.selectedY.GetElement( new long[] {i, j} ), new long[] {i, j + this.selectedX.GetSize(1)});
				}
			}

			// Unlike the native handlers there is no success code, so the combined matrix is
			// always published and the selectors reloaded.
			IResult result = new Result( this.selectedX.GetName() + "_" + this.selectedY.GetName() );
			Node node0 = new Node(matrix);
			result.AddRootNode(node0);
			this.app.AddResult(result);
			Reload();
            
		}

		/// <summary>
		/// Enabled only when X and Y have the same column count. The name joins X and Y with "+".
		/// </summary>
		private void btnAppend_Click(object sender, System.EventArgs e)
		{
			// Stacks Y under X. Equal column counts are checked before Append is enabled. X 3×2
			// and Y 5×2 give 8×2, and Y's row i lands at row i + 3.
			long rows = this.selectedX.GetSize(0) + this.selectedY.GetSize(0);
			long cols = this.selectedX.GetSize(1);
			string newMatName = this.selectedX.GetName() + "+" + this.selectedY.GetName();
            
			ELROTIA.Interfaces.DataType type = ELROTIA.Interfaces.DataType.FLOAT;
			
			Matrix matrix = new Matrix(newMatName, type, new long[] {rows, cols});
			
			object[] rowHeader, colHeader;
			long index;

			// Column headers come from X only. Row headers come from X, then from Y, and Y's slots
			// stay null if Y has none.
			if ( this.selectedX.GetHeaderCount(1) > 0 )
			{
				// The header set at index 0 of X's columns becomes the output's single
				// column-header set. Y's column headers are not read.
				colHeader = this.selectedX.GetHeaders(1, 0);
				matrix.SetHeaderCount(1, 1);
				matrix.SetHeaders(1, 0, colHeader);
			}

			if ( this.selectedX.GetHeaderCount(0) > 0 )
			{
				// The array is sized for X's rows plus Y's rows. With X 3×2 and Y 5×2, X's three
				// headers fill slots 0 to 2 and Y's fill slots 3 to 7.
				rowHeader = new object[rows];
				index = 0;
				for ( int i = 0; i < this.selectedX.GetSize(0); i++ )
				{
					rowHeader[index++] = this.selectedX.GetHeader(0, 0, i);
				}
				if ( this.selectedY.GetHeaderCount(0) > 0 )
				{
					for ( int i = 0; i < this.selectedY.GetSize(0); i++ )
					{
						rowHeader[index++] = this.selectedY.GetHeader(0, 0, i);
					}
				}
				matrix.SetHeaderCount(0, 1);
				matrix.SetHeaders(0, 0, rowHeader);
			}

			// The copy runs column by column. X's rows fill the top block and Y's rows follow
			// underneath.
			for ( int j = 0; j < cols; j++ )
			{
				for ( int i = 0; i < this.selectedX.GetSize(0); i++ )
				{
					matrix.SetElement(this.selectedX.GetElement( new long[] {i, j} ), new long[] {i, j});
				}
				for ( int i = 0; i < this.selectedY.GetSize(0); i++ )
				{
					matrix.SetElement(this.selectedY.GetElement( new long[] {i, j} ), new long[] {i + this.selectedX.GetSize(0), j});
				}
			}

			// The Result title matches the matrix name, so the combined output appears under
			// "X+Y".
			IResult result = new Result( this.selectedX.GetName() + "+" + this.selectedY.GetName() );
			Node node0 = new Node(matrix);
			result.AddRootNode(node0);
			this.app.AddResult(result);
			Reload();
            
		}

		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so F1 reaches here even when a child control has focus.
			if ( e.KeyCode == Keys.F1 )
			{
				ShowHelp();
			}
		}

		#endregion

		#region Support functions:
		/// <summary>
		/// Sets only X-dependent state: the six unary buttons, grpUnary, grpReshape and the row and
		/// column spin boxes. The binary and combine buttons are handled by ValidateYData, which
		/// OnXChanged calls after this in binary mode.
		/// </summary>
		private void ValidateXData()
		{
			// Every unary button starts disabled, so each call recomputes them from the current
			// selection only.
			this.btnInverse.Enabled= false;
			this.btnOneBy.Enabled= false;
			this.btnQR.Enabled= false;
			this.btnSquare.Enabled= false;
			this.btnSVD.Enabled= false;
			this.btnXtX.Enabled= false;

			if ( this.selectedX == null )
			{
				
				this.grpUnary.Enabled = false;
				this.grpReshape.Enabled = false;
				this.btnAugment.Enabled = false;
				this.btnAppend.Enabled = false;
			}
			else
			{
				this.grpUnary.Enabled = true;
				this.btnOneBy.Enabled= true;
				this.btnSquare.Enabled= true;
				this.btnXtX.Enabled= true;
				this.btnInverse.Enabled= true;
				
				this.grpReshape.Enabled = true;
				this.nupdnRows.Minimum = 1;
				this.nupdnRows.Maximum = this.selectedX.GetElementCount();
				// An empty selection has an element count of 0. In that case both bounds are set
				// to 0 and no value is assigned.
				if ( this.nupdnRows.Maximum > 0 )
				{
					// Assigning Value can raise OnRowsChanged, which recomputes the column box
					// from this row count. A 4×3 selection gives Rows 4 with a Maximum of 12.
					this.nupdnRows.Value = System.Convert.ToInt32(this.selectedX.GetSize(0));
				}
				else 
				{
					this.nupdnRows.Minimum = this.nupdnRows.Maximum = 0;
				}

				this.nupdnCols.Minimum = 1;
				this.nupdnCols.Maximum = this.selectedX.GetElementCount();
				if ( this.nupdnCols.Maximum > 0 )
				{
					this.nupdnCols.Value = System.Convert.ToInt32(this.selectedX.GetSize(1));
				}
				else 
				{
					this.nupdnCols.Maximum = this.nupdnCols.Minimum = 0;
				}
			}
			
			// QR and SVD need at least two rows and two columns. QR also needs at least as many
			// rows as columns, to match the m×n Q and n×n R its handler allocates.
			if ( selectedX != null && selectedX.GetSize(0) > 1 && selectedX.GetSize(1) > 1 )
			{
				if ( this.selectedX.GetSize(0) >= this.selectedX.GetSize(1) )
				{
					this.btnQR.Enabled= true;
				}
				this.btnSVD.Enabled= true;
			}
		}

		/// <summary>
		/// Recomputes every binary and combine button from scratch on each call. Examples: X 4×3
		/// with Y 4×1 enables add, subtract, elementwise product and Augment. X 3×3 with Y 3×3
		/// enables all eight.
		/// </summary>
		private void ValidateYData() 
		{
			// Y is read again from its selector on every call, so the checkbox path and the X path
			// both see the current Y.
			this.selectedY = this.dataSelectorY.GetSelectedMatrix();
			
			this.btnSubtract.Enabled = false;
			this.btnAdd.Enabled= false;
			this.btnHadamard.Enabled= false;
			this.btnMatDivide.Enabled= false;
			this.btnDotDivide.Enabled= false;
			this.btnXY.Enabled= false;
			this.btnAppend.Enabled = false;
			this.btnAugment.Enabled = false; 
			// grpReshape is switched off first and switched back on in the branch below whenever X
			// is present, so its final state follows X.
			this.grpReshape.Enabled = false;

			if ( this.selectedX == null )
			{
	//this does disable if selected X incorrect!			 
				this.grpUnary.Enabled = false;
				this.grpReshape.Enabled = false;
			}
			else
			{
				// When this check fails, every operation group is disabled and the spin boxes are
				// left untouched.
				if ( this.selectedY != null && ( this.selectedX.GetDimensionCount() != 2 && this.selectedY.GetDimensionCount() != 2 ))
				{
					this.grpUnary.Enabled = false;
					this.groupBinary.Enabled = false;
					this.grpReshape.Enabled = false;
					this.grpCombine.Enabled = false;
					return;
				}

				this.grpReshape.Enabled = true;
				// The spin boxes reset to X's current shape, so reshaping always starts from the
				// selection as it stands.
				this.nupdnRows.Minimum = 1;
				this.nupdnRows.Maximum = this.selectedX.GetElementCount();
				// Assigning these values can raise OnRowsChanged and OnColsChanged. With the
				// current shape, each one finds rows times columns equal to the element count and
				// leaves Reshape enabled.
				this.nupdnRows.Value = System.Convert.ToInt32(this.selectedX.GetSize(0));
				this.nupdnCols.Minimum = 1;
				this.nupdnCols.Maximum = this.selectedX.GetElementCount();
				this.nupdnCols.Value = System.Convert.ToInt32(this.selectedX.GetSize(1));
			}
			
			// The binary and combine groups follow the checkbox. Their buttons are still gated one
			// by one by the shape checks below.
			if ( this.chkBinary.Checked )
			{
				this.groupBinary.Enabled = true;
				this.grpCombine.Enabled = true;
			}
			else
			{
				this.groupBinary.Enabled = false;
				this.grpCombine.Enabled = false;
			}

			// With equal row counts, a single-column Y enables add, subtract and elementwise
			// product. Equal shapes also enable both divisions. Augment only needs the row counts
			// to match.
			if ( (this.selectedY != null && this.selectedX != null) && this.selectedX.GetSize(0) == this.selectedY.GetSize(0) )	
			{
				if ( this.selectedY.GetSize(1) == 1 )
				{
					this.btnAdd.Enabled = true;
					this.btnSubtract.Enabled = true;
					this.btnHadamard.Enabled = true;
				}
				else if ( this.selectedX.GetSize(1) == this.selectedY.GetSize(1) )
				{
					this.btnAdd.Enabled = true;
					this.btnSubtract.Enabled = true;
					this.btnHadamard.Enabled = true;
					this.btnDotDivide.Enabled = true;
					this.btnMatDivide.Enabled = true;
				}
				this.btnAugment.Enabled = true;
			}
			// With equal column counts, a single-row Y enables add, subtract and elementwise
			// product. Matrix division and Append need only the matching column count.
			if ( (this.selectedY != null && this.selectedX != null) && this.selectedX.GetSize(1) == this.selectedY.GetSize(1) )	
			{
				if ( this.selectedY.GetSize(0) == 1 )
				{
					this.btnAdd.Enabled = true;
					this.btnSubtract.Enabled = true;
					this.btnHadamard.Enabled = true;
				}
				// Matrix division is enabled by column count alone here, on top of the equal-shape
				// case in the row check above.
				this.btnMatDivide.Enabled = true;
				this.btnAppend.Enabled = true;
			}
			// The product needs X's columns to equal Y's rows. X 2×3 and Y 3×4 give a 2×4 result.
			if ( (this.selectedY != null && this.selectedX != null) && this.selectedX.GetSize(1) == this.selectedY.GetSize(0) )
			{
				this.btnXY.Enabled = true;
			}
			
			// Applies the same QR and SVD rule as ValidateXData, so the two buttons reflect X
			// after this method too.
			if ( selectedX != null && selectedX.GetSize(0) > 1 && selectedX.GetSize(1) > 1 )
			{
				if ( this.selectedX.GetSize(0) >= this.selectedX.GetSize(1) )
				{
					this.btnQR.Enabled = true;
				}
				this.btnSVD.Enabled= true;
			}
		}
		
		/// <summary>
		/// F1 in OnKeyDown and the caption help button in WndProc both route here. The same page
		/// opens through the application's help call, and there is no null check on app.
		/// </summary>
		private void ShowHelp()
		{
            app.ShowHelp("Application framework\\menu7-tools", "calculator.htm");
        }
		#endregion
        #region Form events
        protected override void WndProc(ref Message m)
        {
            // A click on the caption help button arrives as a non-client left click on the help
            // hit-test area. It opens the help page and is not passed to the base, so the default
            // context-help mode is not entered.
            if (m.Msg == WM_NCLBUTTONDOWN &&
                (int)m.WParam == HTHELP)
            {
                this.ShowHelp();
            }
            else
            {
                // Every other message goes to the base handler, so the form's normal window
                // behaviour is unchanged.
                base.WndProc(ref m);
            }
        }
        #endregion

    }
}
