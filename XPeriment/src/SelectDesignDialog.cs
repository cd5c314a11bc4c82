/*
 * Shows a grid of two-level designs and returns the one the user picks. Rows are factor counts
 * from 2 to maxFactors. Columns are experiment counts: powers of two up to the factorial limit,
 * merged with multiples of four up to the Plackett-Burman limit. drawGrid sorts each cell into
 * full factorial, fractional, Plackett-Burman or unknown and stores a DesignCode in the cell's
 * Tag. A click on a known cell marks it and stores that code in currentCode, and setDesign can
 * preselect a cell. A double-click or OK closes the dialog, after which the caller reads
 * getSelectedCode.
 */
namespace XPeriment
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary> Dialog to select an experimental design.
	/// </summary>
public class SelectDesignDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel selectorPnl;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Label horizontalLbl;
		private System.Windows.Forms.PictureBox verticalLabelPbx;
		private System.Drawing.Font symbolFont;
		/// <summary>
		/// Stays null until a cell is clicked or setDesign finds a match.
		/// </summary>
		private DesignCode currentCode;
		/// <summary>
		/// Row values stored as boxed ints; drawGrid casts each one back with (int).
		/// </summary>
		private System.Collections.ArrayList factorCounts = new ArrayList();
		private System.Collections.ArrayList experimentCounts = new ArrayList();
		private int maxFactors;
		private int maxFactorialExperiments;
		private int maxPbExperiments;

		protected override void Dispose(System.Boolean disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		
		private void InitializeComponent()
		{
			this.selectorPnl = new System.Windows.Forms.Panel();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.horizontalLbl = new System.Windows.Forms.Label();
			this.verticalLabelPbx = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.verticalLabelPbx)).BeginInit();
			this.SuspendLayout();
			// 
			// selectorPnl
			// 
			this.selectorPnl.AutoScroll = true;
			this.selectorPnl.Location = new System.Drawing.Point(36, 34);
			this.selectorPnl.Name = "selectorPnl";
			this.selectorPnl.Size = new System.Drawing.Size(586, 322);
			this.selectorPnl.TabIndex = 0;
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(452, 370);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(75, 23);
			this.cancelBtn.TabIndex = 1;
			this.cancelBtn.Text = "&Cancel";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.cancelBtn.Click += new System.EventHandler(this.cancel);
			// 
			// okBtn
			// 
			this.okBtn.Location = new System.Drawing.Point(533, 370);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(75, 23);
			this.okBtn.TabIndex = 2;
			this.okBtn.Text = "&OK";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.ok);
			// 
			// horizontalLbl
			// 
			this.horizontalLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.horizontalLbl.Location = new System.Drawing.Point(36, 11);
			this.horizontalLbl.Name = "horizontalLbl";
			this.horizontalLbl.Size = new System.Drawing.Size(586, 23);
			this.horizontalLbl.TabIndex = 4;
			this.horizontalLbl.Text = "Number of experiments:";
			this.horizontalLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// verticalLabelPbx
			// 
			this.verticalLabelPbx.Location = new System.Drawing.Point(7, 38);
			this.verticalLabelPbx.Name = "verticalLabelPbx";
			this.verticalLabelPbx.Size = new System.Drawing.Size(29, 317);
			this.verticalLabelPbx.TabIndex = 5;
			this.verticalLabelPbx.TabStop = false;
			// 
			// SelectDesignDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(620, 405);
			this.Controls.Add(this.verticalLabelPbx);
			this.Controls.Add(this.horizontalLbl);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.selectorPnl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 400);
			this.Name = "SelectDesignDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select design:";
			this.Resize += new System.EventHandler(this.resize);
			((System.ComponentModel.ISupportInitialize)(this.verticalLabelPbx)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		#region Main initialisation and construction

		/// <summary> Instantiate a dialog to select a design.
		/// </summary>
		public SelectDesignDialog(int maxFactors, int maxFact, int maxPb)
		{
			// The limits must be stored before initializeAxisValues reads them.
			this.maxFactors = maxFactors;
			this.maxFactorialExperiments = maxFact;
			this.maxPbExperiments = maxPb;
			// Creates selectorPnl, so it has to run before drawGrid adds cells to it.
			InitializeComponent();
			symbolFont = new System.Drawing.Font("Times New Roman", 18, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0))); 
			initializeAxisValues();
			drawGrid();
			createVerticalLabel();
		}

		/// <summary>
		/// Example: with maxFactorialExperiments 16 and maxPbExperiments 20, the first loop adds 4,
		/// 8 and 16, and the second adds only 12 and 20, giving 4, 8, 12, 16, 20. If maxFactors is
		/// below 2, there are no rows.
		/// </summary>
		private void initializeAxisValues()
		{
			// define factor counts, Xi
			int factorCount = 2;
			factorCounts.Clear();
			while(factorCount <= maxFactors)
			{
				factorCounts.Add(factorCount);
				factorCount++;
			}

		
			// define experiment counts, Ni
			int experimentCount = 4;
			int index = 0;
			experimentCounts.Clear();
			while(experimentCount <= maxFactorialExperiments)
			{
				experimentCounts.Add(experimentCount);
				index++;
				// Next power of two: 4, 8, 16, 32, and so on.
				experimentCount = (int)(Math.Pow(2, (index+2)));
			}

			experimentCount = 4;
			index = 0;
			while(experimentCount <= maxPbExperiments)
			{
				// Skips counts the power-of-two loop already added, so no column appears twice.
				if(!experimentCounts.Contains(experimentCount))
				{
					experimentCounts.Add(experimentCount);
				}
				index++;
				experimentCount = 4*(index+1);
			}

			// Needed because the multiples of four are appended after the powers of two.
			experimentCounts.Sort();
		}
		

		/// <summary>
		/// Returns 0 when k exceeds n; otherwise returns the value of Toolkit.selections cast to
		/// int.
		/// </summary>
		private int combinations(int n, int k)
		{
			int permut = 0;
			if(n >= k)
			{
				permut = (int) Toolkit.selections(n, k);
			}
			return permut;
		}

		/// <summary>
		/// Adds C(n,n), C(n,n-1) and so on until the sum reaches limit or k reaches 0. Example:
		/// n=4, limit=5 adds 1 and then 4, and returns 5.
		/// </summary>
		private int sumOfCombinations(int n, int limit)
		{
			int sum = 0;
			int k = n;
			while(sum < limit && k > 0)
			{
				sum += combinations(n, k);
				k --;
			}
			return sum;
		}
		#endregion
		#region Methods to draw and control the gridview

		private void drawGrid()
		{
			// Column headers sit at y=0 and row headers at x=0, so cell (i,j) is placed at
			// ((j+1)*w, (i+1)*h).
			int w = 60, h = 40; // width and height of cells

			// for each item in experimentCounts draw a label at the top of selectorPnl
			for (int j = 0; j < experimentCounts.Count; j++)
			{
				PictureBox col = new PictureBox();
				col.BorderStyle = BorderStyle.Fixed3D;
				col.Location = new System.Drawing.Point((j+1)*w, 0);
				col.Name = "horizontalHeader_" + j;
				col.Size = new System.Drawing.Size(w, h);
				selectorPnl.Controls.Add(col);
				col.BackColor = System.Drawing.Color.LightGray;
				DesignSymbol symbol = new DesignSymbol();
				col.Image = symbol.getHorizontalHeader(this.Font, (int)experimentCounts[j], w, h);
			}
		
			// for each item in factorCounts draw a heading at the left of selctorPnl
			for (int i = 0; i < factorCounts.Count; i++)
			{
				PictureBox row = new PictureBox();
				row.BorderStyle = BorderStyle.Fixed3D;
				row.Location = new System.Drawing.Point(0, (i+1)*h);
				row.Name = "verticalHeader_" + i;
				row.Size = new System.Drawing.Size(w, h);
				selectorPnl.Controls.Add(row);
				row.BackColor = System.Drawing.Color.LightGray;
				DesignSymbol symbol = new DesignSymbol();
				row.Image = symbol.getVerticalHeader(this.Font, (int)factorCounts[i], w, h);
			}
			selectorPnl.Refresh();

			for (int i = 0; i<factorCounts.Count; i++)
			{
				int factorCount = (int)factorCounts[i];
				int fraction = 0;
		
				for (int j = 0; j<experimentCounts.Count; j++)
				{
					int experimentCount = (int)experimentCounts[j];
					// n is the run count of the full factorial for this row, for example 32 for 5
					// factors.
					int n = (int)Math.Pow(2, (double)factorCount);
					int resolution = 0;
					DesignType type = DesignType.unknown;

					if(n == experimentCount)
					{
						type = DesignType.fullFactorial;
					}
					else if(Math.Log(experimentCount, 2) == (int)Math.Log(experimentCount, 2))
					{
						// Reached only when experimentCount is a power of two other than n, and
						// error is log2(n/experimentCount). Example: 5 factors in 8 runs gives
						// n=32 and error=2, so fraction=5-3=2, a 2^(5-2) design. A power of two
						// that fails this test stays unknown; for example, 3 factors in 16 runs
						// gives a negative error.
						double error = Math.Log(1.0*n/(1.0*experimentCount))/Math.Log(2);
						if(error >= 0 && Math.Abs(error - (int)error) < 0.0000001 && factorCount < experimentCount 
							&& Math.Pow(2,factorCount) > experimentCount)
						{
							fraction = (int)(factorCount - Math.Log(experimentCount, 2));
							if(fraction == 1)
							{
								// Set only for half fractions. For example, 4 factors in 8 runs
								// gives IV in the symbol, while code.resolution below stays 0.
								resolution = factorCount;
							}
							type = DesignType.fractional;
						}
					}
					else if(experimentCount - 4 <= factorCount && factorCount < experimentCount)
					{
						// Used only for columns that are not powers of two. Example: 12 runs
						// accepts 8 to 11 factors.
						type = DesignType.plackettBurman;
					}
					else
					{
						type = DesignType.unknown;
					}

					PictureBox cell = new PictureBox();
					cell.BorderStyle = BorderStyle.None;
					cell.Location = new System.Drawing.Point((j+1)*w, (i+1)*h);
					cell.Name = "Design_"+i+"_"+j;
					cell.Size = new System.Drawing.Size(w, h);
					selectorPnl.Controls.Add(cell);
				
					DesignCode code = new DesignCode();
					code.type = type;
					code.levelCount = 2;
				
					string typeCode = "2";
					string factorCode = "";
					string fractionCode = "";

					Color color = this.BackColor;
					switch(type)
					{
						case DesignType.fractional:
							code.factorCount = factorCount;
							code.fraction = fraction;
							code.resolution = 0;
							factorCode = "" + factorCount + "-" + fraction;
							// Larger fractions get a lighter blue; fraction 2 gives (84,84,255).
							color = System.Drawing.Color.FromArgb(64+10*fraction, 64+10*fraction, 255);
							fractionCode = (Toolkit.toRoman(resolution));
							break;

						case DesignType.fullFactorial:
							code.factorCount = factorCount;
							factorCode = "" + factorCount;
							color = System.Drawing.Color.FromArgb(127, 255, 127);
							break;

						case DesignType.plackettBurman:
							code.factorCount = factorCount;
							typeCode = "PB";
							color = System.Drawing.Color.FromArgb(255, 127, 127);
							break;

						case DesignType.unknown:
							typeCode = "";
							break;
					}

					cell.BackColor = color;
					// Unknown cells get no mouse handlers, so they cannot be selected. Their
					// "Unknown_" name keeps clickDesign's deselect loop from touching them.
					if(code.type == DesignType.unknown)
					{
						cell.BorderStyle = BorderStyle.None;
						cell.Name = "Unknown_"+i+"_"+j;
					}
					else
					{
						cell.BorderStyle = BorderStyle.None;
						cell.MouseClick += new MouseEventHandler(this.clickDesign);
						cell.MouseDoubleClick += new MouseEventHandler (this.doubleClickDesign);
						cell.Name = "Design_"+i+"_"+j;
					}
					// Every grid cell, unknown ones included, carries a DesignCode; header boxes
					// keep a null Tag.
					cell.Tag = code;
					DesignSymbol symbol = new DesignSymbol();
					symbol.setFont(symbolFont);
					symbol.setCode(typeCode, factorCode, fractionCode);

					cell.Image = symbol.getDesignSymbol(w, h);
				}
			}
		}


		/// <summary>
		/// Outlines the first cell whose level count, factor count and fraction all match, and
		/// makes it current. The resolution argument is not compared, and other cells' borders are
		/// left as they are.
		/// </summary>
		public void setDesign(int levelCount, int factorCount, int fraction, int resolution)
		{
			int count = selectorPnl.Controls.Count;

			for(int i=0; i < count; i++)
			{
				Control control = selectorPnl.Controls[i];
				// Every child of selectorPnl is a PictureBox made by drawGrid, so this cast holds.
				// Header boxes have a null Tag and are skipped below.
				PictureBox cell = (PictureBox)control;

				DesignCode code = (DesignCode)cell.Tag;
				if(code != null)
				{
					bool isMatching = code.levelCount == levelCount && code.factorCount == factorCount && code.fraction == fraction;
					if(isMatching)
					{
						cell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
						currentCode = (DesignCode)cell.Tag;
						// Ends the loop after the first match.
						i = count;
					}
				}
			}
		}

		private void clickDesign(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Exact type comparison, so a subclass of PictureBox would not qualify.
			if((sender.GetType() == (new PictureBox()).GetType()))
			{
				// deselect all other cells
				int count = selectorPnl.Controls.Count;

				for (int i = 0; i < count; i++)
				{
					Control control = selectorPnl.Controls[i];
					if (control != sender)
					{
						string cellName = control.Name;
						// Only grid cells start with "Design_"; headers and unknown cells keep
						// their own borders.
						if (cellName.StartsWith("Design_"))
						{	
							PictureBox otherCell = (PictureBox)control;
							otherCell.BorderStyle = BorderStyle.None;
						}
					}
				} // for (int i = 0; i < count; i++)

				// set selected cell
				PictureBox cell = (PictureBox)sender;
				DesignCode code = (DesignCode)cell.Tag;
				if (code.type != DesignType.unknown)
				{
					cell.BorderStyle = BorderStyle.FixedSingle;
					currentCode = (DesignCode)cell.Tag;
				}
			} // if((sender.GetType() == (new PictureBox()).GetType()))
		} // private void clickDesign(object sender, MouseEventArgs e)

		private void doubleClickDesign(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The first click of the pair already raised MouseClick, so currentCode is set before
			// the dialog closes.
			ok(sender, null);
		}
		#endregion
		#region Event handler methods

		private void cancel(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		private void ok(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
		private void resize(object sender, System.EventArgs e)
		{
			if(sender == this)
			{
				int width = this.ClientSize.Width;
				// Leaves room under the panel for one button row of twice the button height.
				int height = this.ClientSize.Height - 2*okBtn.Height;

				selectorPnl.Width = width;
				selectorPnl.Height = height;

				okBtn.Top = height + okBtn.Height/2;
				// Example: a client area of 620x405 with 23-pixel buttons gives a panel height of
				// 359, OK at top 370 and left 534, and Cancel at left 448.
				okBtn.Left = width - okBtn.Height/2 - okBtn.Width;
				cancelBtn.Top = height + cancelBtn.Height/2;
				cancelBtn.Left = okBtn.Left - cancelBtn.Height/2 - cancelBtn.Width;
			}
		}
		#endregion
	#region Create vertical text label

		// to create the vertical string:  "Design variables:"
private void createVerticalLabel()
		{
			String verticalString = "Design variables:";
			// DirectionVertical draws the string top to bottom, so the measured size is tall and
			// narrow.
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.FormatFlags = StringFormatFlags.DirectionVertical;
			// This control graphics is used only for measuring; drawing happens on the bitmap
			// sized from that measurement.
			Graphics graphics = verticalLabelPbx.CreateGraphics();
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			SizeF size = graphics.MeasureString(verticalString, horizontalLbl.Font, new Point(0, 0), format);
			Bitmap bitmap = new Bitmap((int)size.Width, (int)size.Height);
			graphics = Graphics.FromImage(bitmap);
			graphics.DrawString(verticalString, horizontalLbl.Font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new Point(0, 0), format);
			verticalLabelPbx.Image = bitmap;
			this.Update();
		}
		#endregion // create vertical text label
		public DesignCode getSelectedCode()
		{
			// Returns null if nothing was chosen, and still returns the last choice after Cancel.
			return currentCode;
		}

		/// <summary>
		/// Does the same highlighting as clickDesign but leaves currentCode unchanged.
		/// </summary>
		private void mouseDown(object sender, MouseEventArgs e)
		{
			if((sender.GetType() == (new PictureBox()).GetType()))
			{
				// deselect all other cells
				int count = selectorPnl.Controls.Count;

				for (int i = 0; i < count; i++)
				{
					Control control = selectorPnl.Controls[i];
					if (control != sender)
					{
						string cellName = control.Name;
						if (cellName.StartsWith("Design_"))
						{	
							PictureBox otherCell = (PictureBox)control;
							otherCell.BorderStyle = BorderStyle.None;
						}
					}
				} // for (int i = 0; i < count; i++)

				// select this cell
				PictureBox cell = (PictureBox)sender;
				DesignCode code = (DesignCode)cell.Tag;
				if (code.type != DesignType.unknown)
				{
					cell.BorderStyle = BorderStyle.FixedSingle;
				}
			} // if((sender.GetType() == (new PictureBox()).GetType()))
		} // private void mouseDown(object sender, MouseEventArgs e)
	}
}
