/*
 * Shows and edits the factorial settings of a shared Design: the variable list, buttons for full
 * factorial, Plackett-Burmann or fractional resolutions III to VII, the confounding list, a design
 * symbol and run counts. displayDesign copies the design into the controls, and updatingDisplay
 * makes setResolution ignore calls while it does so. A user click runs setResolution, which stores
 * the type and resolution, calls regenerate, then calls displayDesign again. modifyConfounding
 * switches the design's alias table, and the names checkbox only rebuilds the confounding list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using XPeriment.Resources;

namespace XPeriment
{
	public partial class DetailsFactorialPanel : DetailsPanel
	{
		/// <summary>
		/// Index equals resolution number minus 3, so [0] is III and [4] is VII;
		/// disableInvalidResolutions loops b from 3 to 7 and relies on this order.
		/// </summary>
		private System.Windows.Forms.RadioButton[] resolutionButtons;
		/// <summary>
		/// True only while displayDesign writes radio button states, so setResolution does nothing
		/// during that window instead of regenerating the design from half-updated buttons.
		/// </summary>
		private bool updatingDisplay;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label experimentsCountLbl;
		private System.Windows.Forms.Label clickLbl;
		private System.Windows.Forms.Label expDesignLbl;
		private System.Windows.Forms.Button modifyPatternsBtn;
		private System.Windows.Forms.Label confoundingLbl;
		private System.Windows.Forms.ListBox confoundingLsb;
		private System.Windows.Forms.Label variablesLbl;
		private System.Windows.Forms.ListView variablesLsv;
		private System.Windows.Forms.ColumnHeader idChdr;
		private System.Windows.Forms.ColumnHeader nameChdr;
		private System.Windows.Forms.ColumnHeader typeChdr;
		private System.Windows.Forms.ColumnHeader constraintsChdr;
		private System.Windows.Forms.ColumnHeader levelCountChdr;
		private System.Windows.Forms.PictureBox designPbx;
		private System.Windows.Forms.GroupBox resolutionGbx;
		private System.Windows.Forms.RadioButton resolution6Rbn;
		private System.Windows.Forms.RadioButton resolution7Rbn;
		private System.Windows.Forms.Label fractionalFactorialLbl;
		private System.Windows.Forms.RadioButton plackettBurmannRbn;
		private System.Windows.Forms.RadioButton resolution5Rbn;
		private System.Windows.Forms.RadioButton resolution3Rbn;
		private System.Windows.Forms.RadioButton resolution4Rbn;
		private System.Windows.Forms.RadioButton fullFactorialRbn;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox showNamesChk;
        private System.Windows.Forms.Label centerSampleCountLbl;
        private GroupBox panel1;
	
        public DetailsFactorialPanel(Design design)
			:base(design)
        {            
			InitializeComponent();
			// Arrange resolution indicators in 1d array for easy access
			this.resolutionButtons = new System.Windows.Forms.RadioButton[5];
			this.resolutionButtons[0] = this.resolution3Rbn;
			this.resolutionButtons[1] = this.resolution4Rbn;
			this.resolutionButtons[2] = this.resolution5Rbn;
			this.resolutionButtons[3] = this.resolution6Rbn;
			this.resolutionButtons[4] = this.resolution7Rbn;
			this.Size = this.Size;
			this.ResumeLayout(false);
			this.PerformLayout();
			// Called last, once the controls and resolutionButtons exist, so any display work it
			// leads to finds them ready.
			this.validateDesign();			
        }

        /// <summary>
        /// Builds a panel without InitializeComponent or a design, so no child controls or
        /// resolutionButtons exist on an instance made this way.
        /// </summary>
        public DetailsFactorialPanel()
		{}


        protected override void displayDesign()
        {
			this.disableInvalidResolutions();
            this.updatingDisplay = true;
            switch (this.design.getResolution())
            {
                case Resolution.iii:
					this.resolution3Rbn.Checked = true;
                    break;
                case Resolution.iv:
					this.resolution4Rbn.Checked = true;
                    break;
                case Resolution.v:
                    this.resolution5Rbn.Checked = true;
                    break;
                case Resolution.vi:
                    this.resolution6Rbn.Checked = true;
                    break;
                case Resolution.vii:
					this.resolution7Rbn.Checked = true;
                    break;
                case Resolution.fullFactorial:
					this.fullFactorialRbn.Checked = true;
                    break;
				case Resolution.plackettBurman:
					this.plackettBurmannRbn.Checked = true;
					break;
            }
            // For fractional designs the confounding codes and alias table are reloaded, and
            // button enablement is computed again after checkDefaultResolution so the buttons
            // match the design's state at that point.
            if (this.design.getType() == DesignType.fractional)
            {
                this.design.getConfoundingCodes();
                this.design.loadAliasRelationships();				
                this.design.checkDefaultResolution();                				
				this.disableInvalidResolutions();				
            }
			this.showConfounding();
			this.design.presentVariables(this.variablesLsv,ListViewType.viewer);
			this.showSymbol();
			// Center points are subtracted from the run count, e.g. 19 runs with 3 center points
			// shows 16 experiments.
			this.experimentsCountLbl.Text = "Number of experiments to run: " + (this.design.getRunCount()-this.design.getCenterPointCount());
            this.centerSampleCountLbl.Text = "Number of center samples: " + this.design.getCenterPointCount();
            this.updatingDisplay = false;
        }



		/// <summary>
		/// Fractional resolutions give "2", the design variable count and fractional.p joined by a
		/// hyphen, and the upper-cased enum name, e.g. 7 variables, p = 3 and iv give "2", "7-3",
		/// "IV". Full factorial gives "2" and the count, and Plackett-Burmann gives "PB" alone. Any
		/// other resolution hides designPbx.
		/// </summary>
		private void showSymbol()
		{
			string a = "";
			string b = "";
			string c = "";
			// The tag from which the pic is loaded
			DesignSymbolFrame d = DesignSymbolFrame.fraction;			
			bool frameVisible = true;
			switch (design.getResolution())
			{
				case Resolution.iii:
					a = "2";
					b = design.countVariables(VariableType.design) + "-" + design.fractional.p;
					c = design.getResolution().ToString().ToUpper();
					break;
				case Resolution.iv:					
					a = "2";
					b = design.countVariables(VariableType.design) + "-" + design.fractional.p;
					c = design.getResolution().ToString().ToUpper();
					break;
				case Resolution.v:					
					a = "2";
					b = design.countVariables(VariableType.design) + "-" + design.fractional.p;
					c = design.getResolution().ToString().ToUpper();
					break;
				case Resolution.vi:					
					a = "2";
					b = design.countVariables(VariableType.design) + "-" + design.fractional.p;
					c = design.getResolution().ToString().ToUpper();
					break;
				case Resolution.vii:					
					a = "2";
					b = design.countVariables(VariableType.design) + "-" + design.fractional.p;
					c = design.getResolution().ToString().ToUpper();
					break;				
				case Resolution.fullFactorial:					
					a = "2";
					b = design.countVariables(VariableType.design).ToString();
					c = "";
					break;
				case Resolution.plackettBurman:
					a="PB";
					b="";
					c="";
					break;
				default:					
					frameVisible=false;
					break;
			}
			if(frameVisible)
			{
				this.designPbx.Visible = true;
				this.showSymbol(this.designPbx, a, b, c, d);
			}
			else
				this.designPbx.Visible = false;
		}

		
		/* Disables 'Full factorial' and 'Plackett-Burmann' radio buttons if there are less than 2 variables; 
		 * Enables only those fractional factorial resolutions that have a stored design; */
		private void disableInvalidResolutions()
        {		
			int a = design.countVariables(VariableType.design);
			// Full factorial and Plackett-Burmann need at least two design variables; their
			// checked state follows the design type, not the resolution.
			fullFactorialRbn.Enabled = a >= 2;
 			fullFactorialRbn.Checked = design.getType() == DesignType.fullFactorial;
			plackettBurmannRbn.Enabled = a >= 2;
			plackettBurmannRbn.Checked = design.getType() == DesignType.plackettBurman;
			// Each button is first disabled and unchecked. With more than two design variables, a
			// key is built from the max level count, the variable count and lowered toRoman(b),
			// e.g. fractional_factorial_2_5_ plus that text. The button is enabled only if the
			// FractionalFactorial resources hold a string for that key, and checked only if b also
			// equals getResolutionInt.
			for (int b = 3; b <= 7; b++)
			{
				this.resolutionButtons[b - 3].Checked = false;
				this.resolutionButtons[b - 3].Enabled = false;
				if (a > 2)
				{
					// If there are more than 2 variables, enable a fractional factorial resolution radio button
					int c = design.getMaxLevelCount();
					string d = 
						string.Concat("fractional_factorial_", 
						              c, 
						              "_", 
						              design.countVariables(VariableType.design), 
						              "_", 
						              Toolkit.toRoman(b).ToLower());
					string e = ResourceReader.getResourceString(d, typeof(XPeriment.Resources.FractionalFactorial));
					this.resolutionButtons[b - 3].Enabled = (e != null);
					this.resolutionButtons[b - 3].Checked = (e != null && b == this.design.getResolutionInt());					
				}
			}			
        }


		/* Fills confounding list box with appropriate values (eg. fifth column is aliased with first*second column); */
		private void showConfounding()
        {
            // The confounding controls appear only for fractional designs. The list is cleared on
            // each call so entries never pile up, and it stays empty when generators is null or
            // the description is null or empty.
            bool f = design.getType() == DesignType.fractional;
            confoundingLbl.Visible = f;
            confoundingLsb.Visible = f;
			this.modifyPatternsBtn.Visible = f;
			this.showNamesChk.Visible = f;
            if (f)
            {				
                confoundingLsb.Items.Clear();
                if (this.design.fractional.generators != null)
                {
					string[] a = this.design.getConfoundingDescription(this.showNamesChk.Checked);                    
					if (a != null && a.Length > 0)		
						confoundingLsb.Items.AddRange(a);
                }
            }
        }


		/* Returns false if input is invalid. */
		protected override bool validateThis()
		{
			// Full factorial and Plackett-Burmann designs always pass; a fractional design passes
			// only when fractional.p is greater than zero.
			bool a = true;
			if(this.design.getType() == DesignType.fractional)
				a = this.design.fractional.p>0;
			return a;
		}

		/*  Sets selected resolution (radio button) as new design resolution; 
		 *  Calls 'regenerate()' and 'displayDesign()' methods; */
		private void setResolution(object sender, EventArgs e)
        {
			// If not calling from 'displayDesign()' method
            if (!this.updatingDisplay)
            {
				// Plackett-Burmann is tested first, then full factorial, and anything else is
				// treated as fractional. If none of the five resolution buttons is checked, the
				// resolution is left unchanged.
				if (this.plackettBurmannRbn.Checked)
				{
					design.setType(DesignType.plackettBurman, false);
					design.setResolution(Resolution.plackettBurman);
				}
				else if(fullFactorialRbn.Checked)
				{
					design.setType(DesignType.fullFactorial, false);
					design.setResolution(Resolution.fullFactorial);
				}
				else
				{
					design.setType(DesignType.fractional, false);
					if (this.resolution3Rbn.Checked)
						design.setResolution(Resolution.iii);
					else if (this.resolution4Rbn.Checked)
						design.setResolution(Resolution.iv);
					else if (this.resolution5Rbn.Checked)
						design.setResolution(Resolution.v);
					else if (this.resolution6Rbn.Checked)
						design.setResolution(Resolution.vi);
					else if (this.resolution7Rbn.Checked)
						design.setResolution(Resolution.vii);
				}
				// The design is rebuilt from the new type and resolution before displayDesign
				// reads it back into every control.
				design.regenerate();
				this.displayDesign();
            }
        }

#region Unused Methods
	        private void showDesignSelectionDialog(object sender, EventArgs e)
	        {
	        }
#endregion
        


		/// <summary>
		/// Lets the user pick one of the stored alternative confounding patterns for the current
		/// resolution. Row 0 is the default table (index 0); further alternatives are stored with
		/// the index appended to the resource key, starting at 2.
		/// </summary>
		private void modifyConfounding(object sender, EventArgs e)
		{
			int count = this.design.confoundingAlternativesCount();
			// Saved because the loop below overwrites fractional.index; cancelling the dialog
			// keeps this value.
			int current = this.design.fractional.index;
			// Has at least one entry, so the dialog offers the default table even when no
			// alternatives are counted.
			string[] patterns = new string[Math.Max(count, 1)];
			for (int i = 0; i < patterns.Length; i++)
			{
				// Maps list position to stored index: 0 stays 0, 1 becomes 2 and 2 becomes 3, so
				// index 1 is never used.
				this.design.fractional.index = i == 0 ? 0 : i + 1;
				this.design.loadAliasRelationships();
				string[] a = this.design.getConfoundingDescription(this.showNamesChk.Checked);
				// Each pattern is its description lines joined by newlines; a null description
				// becomes an empty string.
				patterns[i] = a == null ? "" : string.Join("\n", a);
			}
			ConfoundingSelector selector = new ConfoundingSelector(patterns);
			int chosen = current;
			if (selector.ShowDialog() == DialogResult.OK && selector.selectedIndex() >= 0)
				chosen = selector.selectedIndex() == 0 ? 0 : selector.selectedIndex() + 1;
			this.design.fractional.index = chosen;
			// Runs on cancel too, because the loop left the last alternative loaded.
			this.design.loadAliasRelationships();
			this.design.regenerate();
			this.displayDesign();
		}

		private void switchConfoundingDisplay(object sender, EventArgs e)
		{
			// Rebuilds the list with or without names to match the checkbox; if generators is
			// null, the current items stay as they are.
			if (this.design.fractional.generators != null)
			{
				confoundingLsb.Items.Clear();
				string[] a = this.design.getConfoundingDescription(this.showNamesChk.Checked);                    
				if (a != null && a.Length > 0)		
					confoundingLsb.Items.AddRange(a);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailsFactorialPanel));
			this.experimentsCountLbl = new System.Windows.Forms.Label();
			this.clickLbl = new System.Windows.Forms.Label();
			this.expDesignLbl = new System.Windows.Forms.Label();
			this.modifyPatternsBtn = new System.Windows.Forms.Button();
			this.confoundingLbl = new System.Windows.Forms.Label();
			this.confoundingLsb = new System.Windows.Forms.ListBox();
			this.variablesLbl = new System.Windows.Forms.Label();
			this.variablesLsv = new System.Windows.Forms.ListView();
			this.idChdr = new System.Windows.Forms.ColumnHeader();
			this.nameChdr = new System.Windows.Forms.ColumnHeader();
			this.typeChdr = new System.Windows.Forms.ColumnHeader();
			this.constraintsChdr = new System.Windows.Forms.ColumnHeader();
			this.levelCountChdr = new System.Windows.Forms.ColumnHeader();
			this.designPbx = new System.Windows.Forms.PictureBox();
			this.resolutionGbx = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.fullFactorialRbn = new System.Windows.Forms.RadioButton();
			this.resolution6Rbn = new System.Windows.Forms.RadioButton();
			this.resolution7Rbn = new System.Windows.Forms.RadioButton();
			this.fractionalFactorialLbl = new System.Windows.Forms.Label();
			this.plackettBurmannRbn = new System.Windows.Forms.RadioButton();
			this.resolution5Rbn = new System.Windows.Forms.RadioButton();
			this.resolution3Rbn = new System.Windows.Forms.RadioButton();
			this.resolution4Rbn = new System.Windows.Forms.RadioButton();
			this.showNamesChk = new System.Windows.Forms.CheckBox();
			this.centerSampleCountLbl = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.designPbx)).BeginInit();
			this.resolutionGbx.SuspendLayout();
            this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// experimentsCountLbl
			// 
			this.experimentsCountLbl.AutoSize = true;
			this.experimentsCountLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.experimentsCountLbl.Location = new System.Drawing.Point(174, 40);
			this.experimentsCountLbl.Name = "experimentsCountLbl";
			this.experimentsCountLbl.Size = new System.Drawing.Size(201, 16);
			this.experimentsCountLbl.TabIndex = 9;
			this.experimentsCountLbl.Text = "Number of experiments to run: __";
			this.experimentsCountLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// clickLbl
			// 
			this.clickLbl.AutoSize = true;
			this.clickLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.clickLbl.Location = new System.Drawing.Point(6, 81);
			this.clickLbl.Name = "clickLbl";
			this.clickLbl.Size = new System.Drawing.Size(81, 13);
			this.clickLbl.TabIndex = 8;
			this.clickLbl.Text = "(Click to modify)";
			this.clickLbl.Visible = false;
			// 
			// expDesignLbl
			// 
			this.expDesignLbl.AutoSize = true;
			this.expDesignLbl.Location = new System.Drawing.Point(707, 343);
			this.expDesignLbl.Name = "expDesignLbl";
			this.expDesignLbl.Size = new System.Drawing.Size(96, 13);
			this.expDesignLbl.TabIndex = 7;
			this.expDesignLbl.Text = "Experiment design:";
			this.expDesignLbl.Visible = false;
			// 
			// modifyPatternsBtn
			// 
			this.modifyPatternsBtn.Location = new System.Drawing.Point(736, 136);
			this.modifyPatternsBtn.Name = "modifyPatternsBtn";
			this.modifyPatternsBtn.Size = new System.Drawing.Size(127, 60);
			this.modifyPatternsBtn.TabIndex = 6;
			this.modifyPatternsBtn.Text = "&Modify confounding patterns";
			this.modifyPatternsBtn.UseVisualStyleBackColor = true;
			this.modifyPatternsBtn.Visible = false;
			this.modifyPatternsBtn.Click += new System.EventHandler(this.modifyConfounding);
			// 
			// confoundingLbl
			// 
			this.confoundingLbl.AutoSize = true;
			this.confoundingLbl.Location = new System.Drawing.Point(412, 7);
			this.confoundingLbl.Name = "confoundingLbl";
			this.confoundingLbl.Size = new System.Drawing.Size(106, 13);
			this.confoundingLbl.TabIndex = 3;
			this.confoundingLbl.Text = "&Confounding pattern:";
			this.confoundingLbl.Visible = false;
			// 
			// confoundingLsb
			// 
			this.confoundingLsb.FormattingEnabled = true;
			this.confoundingLsb.HorizontalScrollbar = true;
			this.confoundingLsb.Location = new System.Drawing.Point(415, 23);
			this.confoundingLsb.Name = "confoundingLsb";
			this.confoundingLsb.Size = new System.Drawing.Size(315, 173);
			this.confoundingLsb.TabIndex = 4;
			this.confoundingLsb.Visible = false;
			// 
			// variablesLbl
			// 
			this.variablesLbl.AutoSize = true;
			this.variablesLbl.Location = new System.Drawing.Point(11, 7);
			this.variablesLbl.Name = "variablesLbl";
			this.variablesLbl.Size = new System.Drawing.Size(88, 13);
			this.variablesLbl.TabIndex = 0;
			this.variablesLbl.Text = "&Design variables:";
			// 
			// variablesLsv
			// 
			this.variablesLsv.AutoArrange = false;
			this.variablesLsv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idChdr,
            this.nameChdr,
            this.typeChdr,
            this.constraintsChdr,
            this.levelCountChdr});
			this.variablesLsv.FullRowSelect = true;
			this.variablesLsv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.variablesLsv.Location = new System.Drawing.Point(14, 23);
			this.variablesLsv.MultiSelect = false;
			this.variablesLsv.Name = "variablesLsv";
			this.variablesLsv.Size = new System.Drawing.Size(385, 173);
			this.variablesLsv.TabIndex = 1;
			this.variablesLsv.TabStop = false;
			this.variablesLsv.UseCompatibleStateImageBehavior = false;
			this.variablesLsv.View = System.Windows.Forms.View.Details;
			// 
			// idChdr
			// 
			this.idChdr.Text = "ID";
			this.idChdr.Width = 42;
			// 
			// nameChdr
			// 
			this.nameChdr.Text = "Name";
			this.nameChdr.Width = 87;
			// 
			// typeChdr
			// 
			this.typeChdr.Text = "AnalyzisType";
			this.typeChdr.Width = 86;
			// 
			// constraintsChdr
			// 
			this.constraintsChdr.Text = "Constraints";
			this.constraintsChdr.Width = 81;
			// 
			// levelCountChdr
			// 
			this.levelCountChdr.Text = "No. of Levels";
			this.levelCountChdr.Width = 85;
			// 
			// designPbx
			// 
			this.designPbx.ErrorImage = ((System.Drawing.Image)(resources.GetObject("designPbx.ErrorImage")));
			this.designPbx.Image = ((System.Drawing.Image)(resources.GetObject("designPbx.Image")));
			this.designPbx.InitialImage = ((System.Drawing.Image)(resources.GetObject("designPbx.InitialImage")));
			this.designPbx.Location = new System.Drawing.Point(78, 23);
			this.designPbx.Name = "designPbx";
			this.designPbx.Size = new System.Drawing.Size(90, 90);
			this.designPbx.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.designPbx.TabIndex = 26;
			this.designPbx.TabStop = false;
			// 
			// resolutionGbx
			// 
			this.resolutionGbx.Controls.Add(this.label3);
			this.resolutionGbx.Controls.Add(this.label2);
			this.resolutionGbx.Controls.Add(this.label1);
			this.resolutionGbx.Controls.Add(this.fullFactorialRbn);
			this.resolutionGbx.Controls.Add(this.resolution6Rbn);
			this.resolutionGbx.Controls.Add(this.resolution7Rbn);
			this.resolutionGbx.Controls.Add(this.fractionalFactorialLbl);
			this.resolutionGbx.Controls.Add(this.plackettBurmannRbn);
			this.resolutionGbx.Controls.Add(this.resolution5Rbn);
			this.resolutionGbx.Controls.Add(this.resolution3Rbn);
			this.resolutionGbx.Controls.Add(this.resolution4Rbn);
			this.resolutionGbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resolutionGbx.Location = new System.Drawing.Point(14, 204);
			this.resolutionGbx.Name = "resolutionGbx";
			this.resolutionGbx.Size = new System.Drawing.Size(385, 128);
			this.resolutionGbx.TabIndex = 2;
			this.resolutionGbx.TabStop = false;
			this.resolutionGbx.Text = "&Design Resolution:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(232, 47);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(93, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "F&ractional factorial";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(201, 29);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(137, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Screening with interactions:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(23, 29);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(58, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Screening:";
			// 
			// fullFactorialRbn
			// 
			this.fullFactorialRbn.AutoSize = true;
			this.fullFactorialRbn.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.fullFactorialRbn.Checked = true;
			this.fullFactorialRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.fullFactorialRbn.Location = new System.Drawing.Point(230, 101);
			this.fullFactorialRbn.Name = "fullFactorialRbn";
			this.fullFactorialRbn.Size = new System.Drawing.Size(114, 17);
			this.fullFactorialRbn.TabIndex = 10;
			this.fullFactorialRbn.TabStop = true;
			this.fullFactorialRbn.Text = "&Full factorial           ";
			this.fullFactorialRbn.UseVisualStyleBackColor = true;
			this.fullFactorialRbn.Click += new System.EventHandler(this.setResolution);
			// 
			// resolution6Rbn
			// 
			this.resolution6Rbn.AutoSize = true;
			this.resolution6Rbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resolution6Rbn.Location = new System.Drawing.Point(331, 65);
			this.resolution6Rbn.Name = "resolution6Rbn";
			this.resolution6Rbn.Size = new System.Drawing.Size(35, 17);
			this.resolution6Rbn.TabIndex = 8;
			this.resolution6Rbn.TabStop = true;
			this.resolution6Rbn.Text = "VI";
			this.resolution6Rbn.UseVisualStyleBackColor = true;
			this.resolution6Rbn.Click += new System.EventHandler(this.setResolution);
			// 
			// resolution7Rbn
			// 
			this.resolution7Rbn.AutoSize = true;
			this.resolution7Rbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resolution7Rbn.Location = new System.Drawing.Point(331, 83);
			this.resolution7Rbn.Name = "resolution7Rbn";
			this.resolution7Rbn.Size = new System.Drawing.Size(38, 17);
			this.resolution7Rbn.TabIndex = 9;
			this.resolution7Rbn.TabStop = true;
			this.resolution7Rbn.Text = "VII";
			this.resolution7Rbn.UseVisualStyleBackColor = true;
			this.resolution7Rbn.Click += new System.EventHandler(this.setResolution);
			// 
			// fractionalFactorialLbl
			// 
			this.fractionalFactorialLbl.AutoSize = true;
			this.fractionalFactorialLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.fractionalFactorialLbl.Location = new System.Drawing.Point(49, 65);
			this.fractionalFactorialLbl.Name = "fractionalFactorialLbl";
			this.fractionalFactorialLbl.Size = new System.Drawing.Size(93, 13);
			this.fractionalFactorialLbl.TabIndex = 2;
			this.fractionalFactorialLbl.Text = "F&ractional factorial";
			// 
			// plackettBurmannRbn
			// 
			this.plackettBurmannRbn.AutoSize = true;
			this.plackettBurmannRbn.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.plackettBurmannRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.plackettBurmannRbn.Location = new System.Drawing.Point(48, 45);
			this.plackettBurmannRbn.Name = "plackettBurmannRbn";
			this.plackettBurmannRbn.Size = new System.Drawing.Size(109, 17);
			this.plackettBurmannRbn.TabIndex = 1;
			this.plackettBurmannRbn.TabStop = true;
			this.plackettBurmannRbn.Text = "&Plackett-Burmann";
			this.plackettBurmannRbn.UseVisualStyleBackColor = true;
			this.plackettBurmannRbn.Click += new System.EventHandler(this.setResolution);
			// 
			// resolution5Rbn
			// 
			this.resolution5Rbn.AutoSize = true;
			this.resolution5Rbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resolution5Rbn.Location = new System.Drawing.Point(331, 47);
			this.resolution5Rbn.Name = "resolution5Rbn";
			this.resolution5Rbn.Size = new System.Drawing.Size(32, 17);
			this.resolution5Rbn.TabIndex = 7;
			this.resolution5Rbn.TabStop = true;
			this.resolution5Rbn.Text = "V";
			this.resolution5Rbn.UseVisualStyleBackColor = true;
			this.resolution5Rbn.Click += new System.EventHandler(this.setResolution);
			// 
			// resolution3Rbn
			// 
			this.resolution3Rbn.AutoSize = true;
			this.resolution3Rbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resolution3Rbn.Location = new System.Drawing.Point(144, 65);
			this.resolution3Rbn.Name = "resolution3Rbn";
			this.resolution3Rbn.Size = new System.Drawing.Size(34, 17);
			this.resolution3Rbn.TabIndex = 3;
			this.resolution3Rbn.TabStop = true;
			this.resolution3Rbn.Text = "III";
			this.resolution3Rbn.UseVisualStyleBackColor = true;
			this.resolution3Rbn.Click += new System.EventHandler(this.setResolution);
			// 
			// resolution4Rbn
			// 
			this.resolution4Rbn.AutoSize = true;
			this.resolution4Rbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resolution4Rbn.Location = new System.Drawing.Point(144, 85);
			this.resolution4Rbn.Name = "resolution4Rbn";
			this.resolution4Rbn.Size = new System.Drawing.Size(35, 17);
			this.resolution4Rbn.TabIndex = 4;
			this.resolution4Rbn.TabStop = true;
			this.resolution4Rbn.Text = "IV";
			this.resolution4Rbn.UseVisualStyleBackColor = true;
			this.resolution4Rbn.Click += new System.EventHandler(this.setResolution);
			// 
			// showNamesChk
			// 
			this.showNamesChk.AutoSize = true;
			this.showNamesChk.Location = new System.Drawing.Point(742, 26);
			this.showNamesChk.Name = "showNamesChk";
			this.showNamesChk.Size = new System.Drawing.Size(87, 17);
			this.showNamesChk.TabIndex = 5;
			this.showNamesChk.Text = "Show na&mes";
			this.showNamesChk.UseVisualStyleBackColor = true;
			this.showNamesChk.Click += new System.EventHandler(this.switchConfoundingDisplay);
			// 
			// centerSampleCountLbl
			// 
			this.centerSampleCountLbl.AutoSize = true;
			this.centerSampleCountLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.centerSampleCountLbl.Location = new System.Drawing.Point(174, 81);
			this.centerSampleCountLbl.Name = "centerSampleCountLbl";
			this.centerSampleCountLbl.Size = new System.Drawing.Size(185, 16);
			this.centerSampleCountLbl.TabIndex = 27;
			this.centerSampleCountLbl.Text = "Number of center samples: __";
			this.centerSampleCountLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.centerSampleCountLbl);
			this.panel1.Controls.Add(this.clickLbl);
			this.panel1.Controls.Add(this.designPbx);
			this.panel1.Controls.Add(this.experimentsCountLbl);
			this.panel1.Location = new System.Drawing.Point(415, 204);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(448, 128);
			this.panel1.TabIndex = 28;
			this.panel1.TabStop = false;
			this.panel1.Text = "Experiment Design:";
			// 
			// DetailsFactorialPanel
			// 
			this.Controls.Add(this.expDesignLbl);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.showNamesChk);
			this.Controls.Add(this.resolutionGbx);
			this.Controls.Add(this.modifyPatternsBtn);
			this.Controls.Add(this.confoundingLbl);
			this.Controls.Add(this.confoundingLsb);
			this.Controls.Add(this.variablesLbl);
			this.Controls.Add(this.variablesLsv);
			this.Name = "DetailsFactorialPanel";
			this.Size = new System.Drawing.Size(870, 380);
			((System.ComponentModel.ISupportInitialize)(this.designPbx)).EndInit();
			this.resolutionGbx.ResumeLayout(false);
			this.resolutionGbx.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
#endregion
	}
}
