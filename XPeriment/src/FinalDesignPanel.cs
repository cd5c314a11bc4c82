/*
 * A wizard page that lists every run of the design in a details list view and lets the user choose
 * the run order (randomized or standard) and whether cells show actual values or design levels.
 * displayDesign copies the design's current mode and order into the radio buttons, regenerates the
 * runs if there are none, rebuilds the column headers when needed and refills the rows. The
 * radio-button handlers change the design first and then call displayDesign, and they do nothing
 * while isUpdatingDisplay is set. The page is valid only when the design has at least one run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment
{
	public class FinalDesignPanel : WizardPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView completeDesignLsv;
		private System.Windows.Forms.GroupBox displayOrderGbx;
		private System.Windows.Forms.RadioButton standardOrderRbn;
		private System.Windows.Forms.RadioButton randomizedOrderRbn;
		private System.Windows.Forms.GroupBox displayModeGbx;
		private System.Windows.Forms.RadioButton levelDisplayRbn;
		private System.Windows.Forms.RadioButton actualValueDisplayRbn;
		/// <summary>
		/// Set only for the duration of displayDesign, so handlers skip work while the radio
		/// buttons are being synced from the design.
		/// </summary>
		private bool isUpdatingDisplay;

		#region framework
		protected override void Dispose( bool disposing )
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
		private void InitializeComponent()
		{
			this.completeDesignLsv = new System.Windows.Forms.ListView();
			this.displayOrderGbx = new System.Windows.Forms.GroupBox();
			this.standardOrderRbn = new System.Windows.Forms.RadioButton();
			this.randomizedOrderRbn = new System.Windows.Forms.RadioButton();
			this.displayModeGbx = new System.Windows.Forms.GroupBox();
			this.levelDisplayRbn = new System.Windows.Forms.RadioButton();
			this.actualValueDisplayRbn = new System.Windows.Forms.RadioButton();
			this.displayOrderGbx.SuspendLayout();
			this.displayModeGbx.SuspendLayout();
			this.SuspendLayout();
			// 
			// completeDesignLsv
			// 
			this.completeDesignLsv.AutoArrange = false;
			this.completeDesignLsv.FullRowSelect = true;
			this.completeDesignLsv.GridLines = true;
			this.completeDesignLsv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.completeDesignLsv.Location = new System.Drawing.Point(99, 16);
			this.completeDesignLsv.MultiSelect = false;
			this.completeDesignLsv.Name = "completeDesignLsv";
			this.completeDesignLsv.Size = new System.Drawing.Size(470, 349);
			this.completeDesignLsv.TabIndex = 0;
			this.completeDesignLsv.UseCompatibleStateImageBehavior = false;
			this.completeDesignLsv.View = System.Windows.Forms.View.Details;
			this.completeDesignLsv.KeyUp += new System.Windows.Forms.KeyEventHandler(this.easternEgg);
			// 
			// displayOrderGbx
			// 
			this.displayOrderGbx.Controls.Add(this.standardOrderRbn);
			this.displayOrderGbx.Controls.Add(this.randomizedOrderRbn);
			this.displayOrderGbx.Location = new System.Drawing.Point(616, 155);
			this.displayOrderGbx.Name = "displayOrderGbx";
			this.displayOrderGbx.Size = new System.Drawing.Size(200, 78);
			this.displayOrderGbx.TabIndex = 3;
			this.displayOrderGbx.TabStop = false;
			this.displayOrderGbx.Text = "&Display order:";
			// 
			// standardOrderRbn
			// 
			this.standardOrderRbn.AutoSize = true;
			this.standardOrderRbn.Location = new System.Drawing.Point(58, 55);
			this.standardOrderRbn.Name = "standardOrderRbn";
			this.standardOrderRbn.Size = new System.Drawing.Size(68, 17);
			this.standardOrderRbn.TabIndex = 1;
			this.standardOrderRbn.TabStop = true;
			this.standardOrderRbn.Text = "&Standard";
			this.standardOrderRbn.UseVisualStyleBackColor = true;
			this.standardOrderRbn.Click += new System.EventHandler(this.setDisplayOrder);
			// 
			// randomizedOrderRbn
			// 
			this.randomizedOrderRbn.AutoSize = true;
			this.randomizedOrderRbn.Location = new System.Drawing.Point(58, 32);
			this.randomizedOrderRbn.Name = "randomizedOrderRbn";
			this.randomizedOrderRbn.Size = new System.Drawing.Size(84, 17);
			this.randomizedOrderRbn.TabIndex = 0;
			this.randomizedOrderRbn.TabStop = true;
			this.randomizedOrderRbn.Text = "&Randomized";
			this.randomizedOrderRbn.UseVisualStyleBackColor = true;
			this.randomizedOrderRbn.Click += new System.EventHandler(this.setDisplayOrder);
			// 
			// displayModeGbx
			// 
			this.displayModeGbx.Controls.Add(this.levelDisplayRbn);
			this.displayModeGbx.Controls.Add(this.actualValueDisplayRbn);
			this.displayModeGbx.Location = new System.Drawing.Point(616, 274);
			this.displayModeGbx.Name = "displayModeGbx";
			this.displayModeGbx.Size = new System.Drawing.Size(200, 91);
			this.displayModeGbx.TabIndex = 4;
			this.displayModeGbx.TabStop = false;
			this.displayModeGbx.Text = "Design d&isplay mode:";
			// 
			// levelDisplayRbn
			// 
			this.levelDisplayRbn.AutoSize = true;
			this.levelDisplayRbn.Location = new System.Drawing.Point(58, 53);
			this.levelDisplayRbn.Name = "levelDisplayRbn";
			this.levelDisplayRbn.Size = new System.Drawing.Size(88, 17);
			this.levelDisplayRbn.TabIndex = 1;
			this.levelDisplayRbn.TabStop = true;
			this.levelDisplayRbn.Text = "Design &levels";
			this.levelDisplayRbn.UseVisualStyleBackColor = true;
			this.levelDisplayRbn.Click += new System.EventHandler(this.switchMode);
			// 
			// actualValueDisplayRbn
			// 
			this.actualValueDisplayRbn.AutoSize = true;
			this.actualValueDisplayRbn.Location = new System.Drawing.Point(58, 30);
			this.actualValueDisplayRbn.Name = "actualValueDisplayRbn";
			this.actualValueDisplayRbn.Size = new System.Drawing.Size(89, 17);
			this.actualValueDisplayRbn.TabIndex = 0;
			this.actualValueDisplayRbn.TabStop = true;
			this.actualValueDisplayRbn.Text = "&Actual values";
			this.actualValueDisplayRbn.UseVisualStyleBackColor = true;
			this.actualValueDisplayRbn.Click += new System.EventHandler(this.switchMode);
			// 
			// FinalDesignPanel
			// 
			this.Controls.Add(this.displayModeGbx);
			this.Controls.Add(this.displayOrderGbx);
			this.Controls.Add(this.completeDesignLsv);
			this.Name = "FinalDesignPanel";
			this.Size = new System.Drawing.Size(870, 380);
			this.displayOrderGbx.ResumeLayout(false);
			this.displayOrderGbx.PerformLayout();
			this.displayModeGbx.ResumeLayout(false);
			this.displayModeGbx.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		public FinalDesignPanel( Design design ) : base( design )
		{
			InitializeComponent( );
		  this.Size = this.Size;
			this.ResumeLayout(false);
			this.PerformLayout();

			validateDesign();
			// Initial selection only; displayDesign later overwrites both radio groups from the
			// design's own state.
			this.randomizedOrderRbn.Checked = true;
			this.actualValueDisplayRbn.Checked = false;
		}
		public FinalDesignPanel( )
		{
		}
		protected override void displayDesign()
		{
			design.isRandomized();
			isUpdatingDisplay = true;
			// An empty run list is regenerated before it is shown.
			if( design.getRunCount() == 0 )
			{
				design.regenerate();
			}
			this.actualValueDisplayRbn.Checked = design.getDisplayMode() == DisplayMode.values;
			this.levelDisplayRbn.Checked = design.getDisplayMode() == DisplayMode.design;
			this.randomizedOrderRbn.Checked = design.isRandomized();
			this.standardOrderRbn.Checked = ! design.isRandomized();

			int headerCount = completeDesignLsv.Columns.Count;
			// Headers are rebuilt unless there are exactly three more columns than design
			// variables. For example, with 4 design variables an existing 7-column list keeps its
			// headers.
			if( headerCount - design.countVariables( VariableType.design ) != 3 )
			{
				design.setRunHeaders( completeDesignLsv, true, true );
			}
				design.presentRuns( completeDesignLsv, RunType.any, true, true );

			isUpdatingDisplay = false;
		}
		/// <summary>
		/// Event-handler form of displayDesign that does nothing while a refresh is already
		/// running.
		/// </summary>
		private void displayDesign( object sender, EventArgs e )
		{
			if( ! isUpdatingDisplay )
			{
				displayDesign();
			}
		}
		protected override bool validateThis()
		{
			// A design with zero runs blocks the page.
			bool valid = design.getRunCount() > 0;
			return valid;
		}
		private void switchMode( object sender, EventArgs e )
		{
			if( !isUpdatingDisplay && design.getGenerator() != null )
			{
				// True only when the checked button disagrees with the design's current mode, so
				// clicking the mode already in effect does not redisplay. Nothing happens while
				// the design has no generator.
				bool switchMode = (actualValueDisplayRbn.Checked && design.getDisplayMode() == DisplayMode.design) || (levelDisplayRbn.Checked && design.getDisplayMode() == DisplayMode.values);
				if( switchMode )
				{
					if( actualValueDisplayRbn.Checked )
					{
						design.setDisplayMode( DisplayMode.values );
					}
					else if( levelDisplayRbn.Checked )
					{
						design.setDisplayMode( DisplayMode.design );
					}
					displayDesign( );
				}
			}
		}
		private void setDisplayOrder( object sender, EventArgs e )
		{
			if( ! isUpdatingDisplay )
			{
				// Standard order sorts runs by index and randomized order sorts by the order sort.
				// The list is then redrawn in the new order.
				if( standardOrderRbn.Checked )
					design.sortRunsByIndex( );
				else if( randomizedOrderRbn.Checked )
					design.sortRunsByOrder( );

				displayDesign( );
			}
		}
		private void easternEgg( object sender, KeyEventArgs e )
		{
			// Ctrl+C in the list copies the design's text, a newline and the run dump to the
			// clipboard.
			if( e.Control && e.KeyCode == Keys.C )
			{
				string data = design.ToString( );
				data += "\n" + design.dumpRuns( );
				Clipboard.SetText( data );
			}
		}
	}
}
