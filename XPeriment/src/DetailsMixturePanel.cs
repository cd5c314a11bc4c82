/*
 * Lets the user pick a mixture design type (axial, simplex lattice or simplex centroid) and its
 * options, and shows the resulting runs. Each event handler writes the choice into design.mixture,
 * calls design.forceRegeneration(true) and then displayDesign. displayDesign regenerates the runs
 * when flagged, refills runLsv, syncs every control back from design.mixture and recomputes
 * isValid, which validateThis reports. displayInfo must run before any displayDesign call, because
 * displayDesign highlights rows through the info presenter that displayInfo creates.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace XPeriment
{
	/// <summary>
	/// Summary description for re: DetailsMixture.
	/// </summary>
	public class DetailsMixturePanel : DetailsPanel
	{
		// table content
		private String[] infoHeaders;
		/// <summary>
		/// Column widths and rows for the info table. Rows are ordered 0 axial, 1 simplex lattice
		/// and 2 simplex centroid, which are the indices displayDesign passes to info.highlight.
		/// </summary>
		private int[] infoColumnWidths;
		private String[][] infoText;
		private InfoPresenter info;

		/// <summary>
		/// When true, areLevelsConsistent reports consistent without asking the design. It is set
		/// only when the adjust-levels dialog closes with OK.
		/// </summary>
		private bool ignoreInconsistencies = false;
		/// <summary>
		/// Holds the result of the last consistency test in displayDesign. It stays false until
		/// displayDesign has run at least once.
		/// </summary>
		private bool isValid = false;

		#region Windows Form Designer generated code
		private System.Windows.Forms.Panel   mixtureTypePnl;
		private System.Windows.Forms.CheckBox     endPointsChk;
		private System.Windows.Forms.RadioButton  axialRbn;
		private System.Windows.Forms.RadioButton  centroidRbn;
		private System.Windows.Forms.RadioButton  latticeRbn;
		private System.Windows.Forms.ListView     runLsv;
		private System.Windows.Forms.Label        previewLbl;
		private System.Windows.Forms.Button       constraintsBtn;
		private System.Windows.Forms.Label        degreeLbl;
		private System.Windows.Forms.NumericUpDown         degreeUpDown;
		private System.Windows.Forms.Label inconsistentLbl;
		private System.Windows.Forms.Button adjustLevelsBtn;
		private System.Windows.Forms.ListView infoTable;
		private System.Windows.Forms.Label descriptionLbl;
		private System.Windows.Forms.PictureBox latticePbx;
		private System.Windows.Forms.PictureBox centroidPbx;
		private System.Windows.Forms.PictureBox axialPbx;
		private System.Windows.Forms.PictureBox axialEndPointPbx;
		private System.Windows.Forms.NumericUpDown interiorPointsUpDown;
		private System.Windows.Forms.Label interiorPointsLbl;
		private System.Windows.Forms.CheckBox augmentChk;
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// The three mixture radio buttons share setMixtureType as their Click handler. The degree
		/// spinner is limited to 2..6, and the hidden interior-points spinner to 1..5. The
		/// end-points and augmented checkboxes start disabled; displayDesign enables them for the
		/// axial and centroid types.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailsMixturePanel));
			this.mixtureTypePnl = new System.Windows.Forms.Panel();
			this.interiorPointsUpDown = new System.Windows.Forms.NumericUpDown();
			this.interiorPointsLbl = new System.Windows.Forms.Label();
			this.augmentChk = new System.Windows.Forms.CheckBox();
			this.axialEndPointPbx = new System.Windows.Forms.PictureBox();
			this.latticePbx = new System.Windows.Forms.PictureBox();
			this.centroidPbx = new System.Windows.Forms.PictureBox();
			this.axialPbx = new System.Windows.Forms.PictureBox();
			this.degreeUpDown = new System.Windows.Forms.NumericUpDown();
			this.endPointsChk = new System.Windows.Forms.CheckBox();
			this.degreeLbl = new System.Windows.Forms.Label();
			this.axialRbn = new System.Windows.Forms.RadioButton();
			this.centroidRbn = new System.Windows.Forms.RadioButton();
			this.latticeRbn = new System.Windows.Forms.RadioButton();
			this.runLsv = new System.Windows.Forms.ListView();
			this.previewLbl = new System.Windows.Forms.Label();
			this.constraintsBtn = new System.Windows.Forms.Button();
			this.inconsistentLbl = new System.Windows.Forms.Label();
			this.adjustLevelsBtn = new System.Windows.Forms.Button();
			this.infoTable = new System.Windows.Forms.ListView();
			this.descriptionLbl = new System.Windows.Forms.Label();
			this.mixtureTypePnl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.interiorPointsUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.axialEndPointPbx)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.latticePbx)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.centroidPbx)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.axialPbx)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.degreeUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// mixtureTypePnl
			// 
			this.mixtureTypePnl.Controls.Add(this.interiorPointsUpDown);
			this.mixtureTypePnl.Controls.Add(this.interiorPointsLbl);
			this.mixtureTypePnl.Controls.Add(this.augmentChk);
			this.mixtureTypePnl.Controls.Add(this.axialEndPointPbx);
			this.mixtureTypePnl.Controls.Add(this.latticePbx);
			this.mixtureTypePnl.Controls.Add(this.centroidPbx);
			this.mixtureTypePnl.Controls.Add(this.axialPbx);
			this.mixtureTypePnl.Controls.Add(this.degreeUpDown);
			this.mixtureTypePnl.Controls.Add(this.endPointsChk);
			this.mixtureTypePnl.Controls.Add(this.degreeLbl);
			this.mixtureTypePnl.Controls.Add(this.axialRbn);
			this.mixtureTypePnl.Controls.Add(this.centroidRbn);
			this.mixtureTypePnl.Controls.Add(this.latticeRbn);
			this.mixtureTypePnl.Location = new System.Drawing.Point(469, 26);
			this.mixtureTypePnl.Name = "mixtureTypePnl";
			this.mixtureTypePnl.Size = new System.Drawing.Size(395, 187);
			this.mixtureTypePnl.TabIndex = 2;
			// 
			// interiorPointsUpDown
			// 
			this.interiorPointsUpDown.Location = new System.Drawing.Point(300, 155);
			this.interiorPointsUpDown.Maximum = new decimal(new int[] {
																		  5,
																		  0,
																		  0,
																		  0});
			this.interiorPointsUpDown.Minimum = new decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			this.interiorPointsUpDown.Name = "interiorPointsUpDown";
			this.interiorPointsUpDown.Size = new System.Drawing.Size(56, 20);
			this.interiorPointsUpDown.TabIndex = 20;
			this.interiorPointsUpDown.Value = new decimal(new int[] {
																		1,
																		0,
																		0,
																		0});
			this.interiorPointsUpDown.Visible = false;
			this.interiorPointsUpDown.ValueChanged += new System.EventHandler(this.interiorPointsChanged);
			// 
			// interiorPointsLbl
			// 
			this.interiorPointsLbl.AutoSize = true;
			this.interiorPointsLbl.Location = new System.Drawing.Point(165, 157);
			this.interiorPointsLbl.Name = "interiorPointsLbl";
			this.interiorPointsLbl.Size = new System.Drawing.Size(129, 13);
			this.interiorPointsLbl.TabIndex = 19;
			this.interiorPointsLbl.Text = "Number of points per a&xis:";
			this.interiorPointsLbl.Visible = false;
			// 
			// augmentChk
			// 
			this.augmentChk.AutoSize = true;
			this.augmentChk.Enabled = false;
			this.augmentChk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.augmentChk.Location = new System.Drawing.Point(220, 129);
			this.augmentChk.Name = "agumentChk";
			this.augmentChk.Size = new System.Drawing.Size(140, 20);
			this.augmentChk.TabIndex = 18;
			this.augmentChk.Text = "A&ugmented design";
			this.augmentChk.UseVisualStyleBackColor = true;
			this.augmentChk.Click += new System.EventHandler(this.enableInteriorPoints);
			// 
			// axialEndPointPbx
			// 
			this.axialEndPointPbx.Image = ((System.Drawing.Image)(resources.GetObject("axialEndPointPbx.Image")));
			this.axialEndPointPbx.Location = new System.Drawing.Point(0, 3);
			this.axialEndPointPbx.Name = "axialEndPointPbx";
			this.axialEndPointPbx.Size = new System.Drawing.Size(48, 48);
			this.axialEndPointPbx.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.axialEndPointPbx.TabIndex = 17;
			this.axialEndPointPbx.TabStop = false;
			this.axialEndPointPbx.Visible = false;
			// 
			// latticePbx
			// 
			this.latticePbx.Image = ((System.Drawing.Image)(resources.GetObject("latticePbx.Image")));
			this.latticePbx.Location = new System.Drawing.Point(0, 59);
			this.latticePbx.Name = "latticePbx";
			this.latticePbx.Size = new System.Drawing.Size(48, 48);
			this.latticePbx.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.latticePbx.TabIndex = 16;
			this.latticePbx.TabStop = false;
			// 
			// centroidPbx
			// 
			this.centroidPbx.Image = ((System.Drawing.Image)(resources.GetObject("centroidPbx.Image")));
			this.centroidPbx.Location = new System.Drawing.Point(0, 115);
			this.centroidPbx.Name = "centroidPbx";
			this.centroidPbx.Size = new System.Drawing.Size(48, 48);
			this.centroidPbx.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.centroidPbx.TabIndex = 15;
			this.centroidPbx.TabStop = false;
			// 
			// axialPbx
			// 
			this.axialPbx.Image = ((System.Drawing.Image)(resources.GetObject("axialPbx.Image")));
			this.axialPbx.Location = new System.Drawing.Point(0, 5);
			this.axialPbx.Name = "axialPbx";
			this.axialPbx.Size = new System.Drawing.Size(44, 44);
			this.axialPbx.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.axialPbx.TabIndex = 14;
			this.axialPbx.TabStop = false;
			// 
			// degreeUpDown
			// 
			this.degreeUpDown.Location = new System.Drawing.Point(300, 76);
			this.degreeUpDown.Maximum = new decimal(new int[] {
																  6,
																  0,
																  0,
																  0});
			this.degreeUpDown.Minimum = new decimal(new int[] {
																  2,
																  0,
																  0,
																  0});
			this.degreeUpDown.Name = "degreeUpDown";
			this.degreeUpDown.Size = new System.Drawing.Size(56, 20);
			this.degreeUpDown.TabIndex = 3;
			this.degreeUpDown.Value = new decimal(new int[] {
																2,
																0,
																0,
																0});
			this.degreeUpDown.ValueChanged += new System.EventHandler(this.degreeChanged);
			// 
			// endPointsChk
			// 
			this.endPointsChk.AutoSize = true;
			this.endPointsChk.Enabled = false;
			this.endPointsChk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.endPointsChk.Location = new System.Drawing.Point(220, 19);
			this.endPointsChk.Name = "endPointsChk";
			this.endPointsChk.Size = new System.Drawing.Size(135, 20);
			this.endPointsChk.TabIndex = 5;
			this.endPointsChk.Text = "Include end &points";
			this.endPointsChk.UseVisualStyleBackColor = true;
			this.endPointsChk.Click += new System.EventHandler(this.includeEndPoints);
			// 
			// degreeLbl
			// 
			this.degreeLbl.AutoSize = true;
			this.degreeLbl.Location = new System.Drawing.Point(216, 78);
			this.degreeLbl.Name = "degreeLbl";
			this.degreeLbl.Size = new System.Drawing.Size(78, 13);
			this.degreeLbl.TabIndex = 2;
			this.degreeLbl.Text = "La&ttice degree:";
			// 
			// axialRbn
			// 
			this.axialRbn.AutoSize = true;
			this.axialRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.axialRbn.Location = new System.Drawing.Point(56, 16);
			this.axialRbn.Name = "axialRbn";
			this.axialRbn.Size = new System.Drawing.Size(60, 20);
			this.axialRbn.TabIndex = 0;
			this.axialRbn.TabStop = true;
			this.axialRbn.Text = "A&xial";
			this.axialRbn.UseVisualStyleBackColor = true;
			this.axialRbn.Click += new System.EventHandler(this.setMixtureType);
			// 
			// centroidRbn
			// 
			this.centroidRbn.AutoSize = true;
			this.centroidRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.centroidRbn.Location = new System.Drawing.Point(56, 128);
			this.centroidRbn.Name = "centroidRbn";
			this.centroidRbn.Size = new System.Drawing.Size(141, 20);
			this.centroidRbn.TabIndex = 4;
			this.centroidRbn.TabStop = true;
			this.centroidRbn.Text = "Simplex &centroid";
			this.centroidRbn.UseVisualStyleBackColor = true;
			this.centroidRbn.Click += new System.EventHandler(this.setMixtureType);
			// 
			// latticeRbn
			// 
			this.latticeRbn.AutoSize = true;
			this.latticeRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.latticeRbn.Location = new System.Drawing.Point(56, 72);
			this.latticeRbn.Name = "latticeRbn";
			this.latticeRbn.Size = new System.Drawing.Size(127, 20);
			this.latticeRbn.TabIndex = 1;
			this.latticeRbn.TabStop = true;
			this.latticeRbn.Text = "Simplex &lattice";
			this.latticeRbn.UseVisualStyleBackColor = true;
			this.latticeRbn.Click += new System.EventHandler(this.setMixtureType);
			// 
			// runLsv
			// 
			this.runLsv.AutoArrange = false;
			this.runLsv.FullRowSelect = true;
			this.runLsv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.runLsv.Location = new System.Drawing.Point(15, 26);
			this.runLsv.MultiSelect = false;
			this.runLsv.Name = "runLsv";
			this.runLsv.Size = new System.Drawing.Size(437, 248);
			this.runLsv.TabIndex = 1;
			this.runLsv.UseCompatibleStateImageBehavior = false;
			this.runLsv.View = System.Windows.Forms.View.Details;
			// 
			// previewLbl
			// 
			this.previewLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.previewLbl.Location = new System.Drawing.Point(12, 0);
			this.previewLbl.Name = "previewLbl";
			this.previewLbl.Size = new System.Drawing.Size(440, 23);
			this.previewLbl.TabIndex = 0;
			this.previewLbl.Text = "Mixture preview:";
			this.previewLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// constraintsBtn
			// 
			this.constraintsBtn.Location = new System.Drawing.Point(691, 235);
			this.constraintsBtn.Name = "constraintsBtn";
			this.constraintsBtn.Size = new System.Drawing.Size(173, 39);
			this.constraintsBtn.TabIndex = 5;
			this.constraintsBtn.Text = "M&ulti-linear constraints";
			this.constraintsBtn.UseVisualStyleBackColor = true;
			this.constraintsBtn.Visible = false;
			this.constraintsBtn.Click += new System.EventHandler(this.openConstraintsDlg);
			// 
			// inconsistentLbl
			// 
			this.inconsistentLbl.AutoSize = true;
			this.inconsistentLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.inconsistentLbl.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.inconsistentLbl.Location = new System.Drawing.Point(466, 216);
			this.inconsistentLbl.Name = "inconsistentLbl";
			this.inconsistentLbl.Size = new System.Drawing.Size(157, 13);
			this.inconsistentLbl.TabIndex = 3;
			this.inconsistentLbl.Text = "Inconsistent mixture levels or not a simplex";
			this.inconsistentLbl.Visible = false;
			// 
			// adjustLevelsBtn
			// 
			this.adjustLevelsBtn.Location = new System.Drawing.Point(469, 235);
			this.adjustLevelsBtn.Name = "adjustLevelsBtn";
			this.adjustLevelsBtn.Size = new System.Drawing.Size(173, 39);
			this.adjustLevelsBtn.TabIndex = 4;
			this.adjustLevelsBtn.Text = "Ad&just mixture levels";
			this.adjustLevelsBtn.UseVisualStyleBackColor = true;
			this.adjustLevelsBtn.Click += new System.EventHandler(this.openAdjustLevelDialog);
			// 
			// infoTable
			// 
			this.infoTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.infoTable.Location = new System.Drawing.Point(15, 293);
			this.infoTable.MultiSelect = false;
			this.infoTable.Name = "infoTable";
			this.infoTable.Size = new System.Drawing.Size(852, 84);
			this.infoTable.TabIndex = 7;
			this.infoTable.UseCompatibleStateImageBehavior = false;
			// 
			// descriptionLbl
			// 
			this.descriptionLbl.AutoSize = true;
			this.descriptionLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.descriptionLbl.Location = new System.Drawing.Point(12, 277);
			this.descriptionLbl.Name = "descriptionLbl";
			this.descriptionLbl.Size = new System.Drawing.Size(75, 13);
			this.descriptionLbl.TabIndex = 6;
			this.descriptionLbl.Text = "Description:";
			// 
			// DetailsMixturePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.descriptionLbl);
			this.Controls.Add(this.infoTable);
			this.Controls.Add(this.adjustLevelsBtn);
			this.Controls.Add(this.inconsistentLbl);
			this.Controls.Add(this.constraintsBtn);
			this.Controls.Add(this.previewLbl);
			this.Controls.Add(this.runLsv);
			this.Controls.Add(this.mixtureTypePnl);
			this.Name = "DetailsMixturePanel";
			this.Size = new System.Drawing.Size(870, 380);
			this.mixtureTypePnl.ResumeLayout(false);
			this.mixtureTypePnl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.interiorPointsUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.axialEndPointPbx)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.latticePbx)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.centroidPbx)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.axialPbx)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.degreeUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		//--------------------------------------------------------------//
		//							constructors						//
		//--------------------------------------------------------------//
		public DetailsMixturePanel(Design design) : base(design)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Creates info before anything can call displayDesign, which would otherwise
			// dereference a null presenter in its type switch.
			displayInfo();

			Size = Size;
			ResumeLayout(false);
			PerformLayout();

			validateDesign();
		}

		/// <summary>
		/// Builds no controls and no info presenter, so the display methods cannot be used on an
		/// instance made this way.
		/// </summary>
		public DetailsMixturePanel()
		{
		}

		//--------------------------------------------------------------//
		//							internal methods					//
		//--------------------------------------------------------------//

		protected override void displayDesign()
		{
			// disable mixture options based on the number of design variables
			disableInvalidDesigns();

			// regenerate if necessary
			design.getRunCount();
			// Runs are rebuilt only when flagged; every handler below sets the flag with
			// forceRegeneration(true) before calling this method.
			if ( design.mustRegenerate() )
				design.regenerate();

			// add rows of the design
			design.setRunHeaders(runLsv,true);
			design.presentRuns(runLsv,RunType.any,true);

			//------------------- display mixture type -------------------//
			// lattice degree
			if ( design.mixture.latticeDegree >= (int)degreeUpDown.Minimum &&
				 design.mixture.latticeDegree <= (int)degreeUpDown.Maximum  )
				degreeUpDown.Value = design.mixture.latticeDegree;
			
			// mixture type
			switch ( design.mixture.type )
			{
				// Checked is set programmatically here, which does not raise Click, so
				// setMixtureType is not re-entered.
				case MixtureType.axial :
					info.highlight(0);
					axialRbn.Checked = true;
					augmentChk.Enabled = false;
					design.getWizard().hideSizeWarning();
					break;
				case MixtureType.lattice : 
					info.highlight(1);
					latticeRbn.Checked = true;
					augmentChk.Enabled = false;
					// A lattice degree of 5 or 6 (the spinner's maximum is 6) turns on the
					// wizard's size warning; degrees 2 to 4 hide it.
					if ( design.mixture.latticeDegree > 4 )
						design.getWizard().setSizeWarning(true);
					else
						design.getWizard().hideSizeWarning();
					break;
				case MixtureType.centroid : 
					info.highlight(2);
					centroidRbn.Checked = true;
					augmentChk.Enabled = true;
					design.getWizard().hideSizeWarning();
					break;
			}
		
			// endpoints
			axialEndPointPbx.Visible = design.mixture.useEndPoints;
			// Exactly one of the two axial pictures is shown, chosen by the end-points flag.
			axialPbx.Visible = ! design.mixture.useEndPoints;

			// augmentation
			augmentChk.Checked = design.mixture.useInteriorPoints;

			// consistency test
			bool isConsistent = areLevelsConsistent();
			// Only level consistency decides validity; a non-simplex design shows the warning
			// label but still passes validateThis.
			isValid = isConsistent;

			// inconsistent levels
			inconsistentLbl.Visible = !isValid || !isSimplex();

			//------------------- update contents --------------------//

			// check or uncheck mixture type and include end point checkbox
			endPointsChk.Checked = design.mixture.useEndPoints;
			// These enable states mirror setMixtureType, so the controls match the type even when
			// displayDesign is called without going through that handler.
			endPointsChk.Enabled = (design.mixture.type == MixtureType.axial);
			degreeUpDown.Enabled = (design.mixture.type == MixtureType.lattice);


		}

		/// <summary> determines whether the mixture is a simplex
		/// 
		/// If a component can operate on 0%-100%, they have to simplex becasue 
		/// the total cannot exceed 100%.
		///
		/// If a component has a narrower range, the component must have lower
		/// bound 0 and upper bound 100%. For an example, if compnent A has a range
		/// from 0% to 75%, component B must have a range 0% to 100%. Otherwise 
		/// B would have negative proportion when A is 75%.
		///
		/// This actually tightens the constraints on the component with the lowest 
		/// range because the minimum value of the total is the sum of all lower bounds. 
		/// Note that component B will have a range from 0% to 25% implicitly.
		///
		/// For other components, the minimum value that they can take is 0% even if
		/// they do not have that as the predetermined lowerbound.
		/// 
		/// Suppose component A, B, and C can only operate from 0% to 60%, from 0% to 70%, 
		/// 0% to 75%, respectively, they may form a simplex design. But if A cannot 
		/// operate below 20%, then they should be modeled as linear constraints.
		/// The additional constraint A>20% puts two actives constraints on: A=20% and
		/// B+C=80%. In other words, A cannot take less than 20% in the solution set.
		/// Then B and C should be restricted to operate in a feasible region, too.
		///
		/// To facilitate the solution, we need a convex hull for the feasible region; A 
		/// simplex provides that. Simplex shape can also be approximated by a rectangular
		/// shape if the levels are not too wide.
		/// is a simplex. </summary>
		private bool isSimplex()
		{
			// determine if it is a simplex
			bool simplex = false;
			// With zero design variables both loops are skipped, so allFull and allEmpty stay true
			// and the method returns true.
			int varCount = design.countVariables(VariableType.design);

			bool allFull  = true; 
			bool allEmpty = true;

			// check if all has lower bound of 0 AND upper bound of 100%
			for ( int i = 0; i < varCount; i++ )
			{ 
				// allFull requires every upper bound to be exactly 100, and allEmpty requires
				// every lower bound to be exactly 0; both are exact floating-point comparisons.
				allFull = allFull && (design.mixture.max[i]==100.0);
				allEmpty = allEmpty && (design.mixture.min[i]==0.0);
			}
	
			// if all empty or complete, quite simple
			simplex = allFull||allEmpty; 

			// if not, see Donald J. Wheeler's ideas of generating a rectangular
			// region that belongs to any simplex definitions
			if ( ! allFull ) 
			{
				// Example: upper bounds 40, 30 and 30, all lower bounds 0, target 100. The
				// smallest upper bound is 30 and the sum is 100; 100 - 30 = 70 <= 100, so the
				// result stays true. Had every lower bound not been 0, simplex would already be
				// false here.
				double max = Double.MaxValue;
				double minTotal = 0;
				for ( int j = 0; j < varCount; j ++ )
				{
					max = Math.Min(max,design.mixture.max[j]);
					minTotal += design.mixture.max[j];
				}
				simplex = simplex && (minTotal-max<=design.mixture.target);
			}
			return simplex;
		}

		private void disableInvalidDesigns()
		{
			// With 10 or more design variables, lattice and centroid are disabled and the stored
			// type is forced to axial before the runs are regenerated.
			bool isSimple = design.countVariables(VariableType.design) <= 9;

			centroidPbx.Enabled = isSimple;
			centroidRbn.Enabled = isSimple;
			latticePbx.Enabled = isSimple;
			latticeRbn.Enabled = isSimple;

			//force axial if the design is on edge
			if ( !isSimple && design.mixture.type != MixtureType.axial )
				design.mixture.type = MixtureType.axial;

		}

		private void displayInfo()
		{
			// A width of -1 is passed through to InfoPresenter for the description column.
			infoHeaders = new String[] { "Design:", "Accuracy of Estimates:" } ;
			infoColumnWidths = new int[] { 100, -1 } ;
			infoText = new String[][]
				{
					new String[] { "Axial", 
						"Screening design: It can only be used for linear modeling. Option with end point gives more accuracy." },
					new String[] { "Simplex Lattice",
						"Screening with interaction design: A Simplex-lattice design is a mixture variant of the full-factorial design." },
					new String[] { "Simplex Centroid", 
						"Optimization design: A Simplex-centroid design consists of \"sub-simplexes\""} 
				} ;

			info = new InfoPresenter(infoTable, true);
			info.show(infoHeaders,infoColumnWidths,infoText);
		}

		protected override bool validateThis()
		{
			return isValid;
		}

		//---------------------   inconsistency   ----------------------//
		private bool areLevelsConsistent()
		{
			bool isConsistent = true;
			// With fewer than two design variables, with the ignore flag set, or with a null
			// array, the result is true; otherwise it is the AND of all entries, and an empty
			// array also yields true.
			if ( design.countVariables(VariableType.design) >=2 && !ignoreInconsistencies )
			{
				bool[] consistency = design.mixtureConsistency();
				if ( consistency != null )
					for ( int j = 0; j < consistency.Length; j++ )
						isConsistent = isConsistent && consistency[j];
			}

			return isConsistent;
		}		

		//--------------------------------------------------------------//
		//							event handlers						//
		//--------------------------------------------------------------//
		private void setMixtureType(object sender, System.EventArgs e)
		{
			// The radio button clicked has already become Checked when Click fires, so the handler
			// reads the checked states rather than sender.
			if ( axialRbn.Checked )
			{
				design.mixture.type = MixtureType.axial;
				endPointsChk.Enabled = true;
				augmentChk.Enabled = false;
				degreeUpDown.Enabled = false;
			}
			else if ( latticeRbn.Checked )
			{
				design.mixture.type = MixtureType.lattice;
				endPointsChk.Enabled = false;
				endPointsChk.Checked = false;
				degreeUpDown.Enabled = true;
				augmentChk.Enabled = false;
			}
			else if ( centroidRbn.Checked )
			{
				design.mixture.type = MixtureType.centroid;
				endPointsChk.Enabled = false;
				degreeUpDown.Enabled = false;
				augmentChk.Enabled = true;
			}
			// isValid is reset here, but displayDesign recomputes it straight away from
			// areLevelsConsistent.
			design.forceRegeneration(true);
			isValid = true;
			displayDesign();
		}

		private void includeEndPoints(object sender, System.EventArgs e)
		{
			// Click fires after the box toggles, so Checked already holds the new state.
			design.mixture.useEndPoints = endPointsChk.Checked;
			design.forceRegeneration(true);
			displayDesign();
		}

		private void openConstraintsDlg(object sender, System.EventArgs e)
		{
			MultilinearConstraintsDialog dialog = new MultilinearConstraintsDialog(design);
			dialog.ShowDialog();
		}

		private void degreeChanged(object sender, System.EventArgs e)
		{
			// The spinner's 2..6 range bounds the stored degree; the decimal value is cast to int.
			design.mixture.latticeDegree = (int)degreeUpDown.Value;
			design.forceRegeneration(true);
			displayDesign();
		}

		// adjust mixture levels
		private void openAdjustLevelDialog(object sender, System.EventArgs e)
		{
			AdjustMixtureLevelDialog dialog = new AdjustMixtureLevelDialog(design);
			DialogResult result = dialog.ShowDialog();

			// Cancelling leaves the ignore flag and the current runs untouched.
			if ( result == DialogResult.OK ) 
			{
				ignoreInconsistencies = dialog.inconsistenciesIgnored();
				
				design.forceRegeneration(true);

				displayDesign();
			}
		}

		// augmentation adds interior points to the design
		private void enableInteriorPoints(object sender, System.EventArgs e)
		{
			// Copies the checkbox state into the mixture settings; Click fires after the toggle,
			// so Checked is already current.
			if ( augmentChk.Checked )
			{
				design.mixture.useInteriorPoints = true;
			}
			else
			{
				design.mixture.useInteriorPoints = false;
			}
			
			design.forceRegeneration(true);
			displayDesign();
		}

		private void interiorPointsChanged(object sender, System.EventArgs e)
		{
			// Only triggers regeneration and redisplay; the spinner's value is not stored anywhere
			// by this panel.
			design.forceRegeneration(true);
			displayDesign();
		}
	}
}
