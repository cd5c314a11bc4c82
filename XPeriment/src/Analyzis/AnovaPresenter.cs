/*
 * Shows the results of an Anova object as a table of labels in a dialog form. The constructor
 * stores the analysis, builds the panel and buttons, derives a bold font from the form font, then
 * picks a layout by design type. Fractional, full-factorial and response-surface designs get the
 * seven-column MLR table with a fixed header row, mixture designs get the six-column Scheffe
 * table, and any other type leaves the panel without columns or cells. Both layouts fill cells
 * through addRow and addLine, which put one Label per cell at an explicit row index, while the
 * copy button and resize handler work on the analysis and form size directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace XPeriment.Analyzis
{
	/// <summary>
	/// This class converts the contents of an <see cref="Anova"/> object, to a grid layout in a Form.
	/// </summary>
	public class AnovaPresenter : Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Primary layoutpanel for Anova results.
		/// </summary>
		private TableLayoutPanel reportLpn;
		/// <summary>
		/// A set of labels used for the header in a MLR layout.
		/// </summary>
		private Label[] labels;
		/// <summary>
		/// Button for copying the contents to the system clipboard.
		/// </summary>
		private Button copyBtn;
		/// <summary>
		/// An OK button, to close the window.
		/// </summary>
		private Button okBtn;
		/// <summary>
		/// The Anova object to get the results from.
		/// </summary>
		private Anova analysis;
		/// <summary>
		/// Standard font for use in layouts.
		/// </summary>
		private Font standard;
		/// <summary>
		/// Bold font for use in layouts.
		/// </summary>
		private Font bold;

		#region *** InitializeComponent ***
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets six equal percentage columns of 100/6, about 16.67% each; unlike the MLR layout it
		/// creates no header labels, because buildScheffeGrid writes its own header as row 0.
		/// </summary>
		private void InitializeScheffeGrid()
		{
			int cols = 6;
			reportLpn.ColumnCount = cols;
			float width = 100.0F / cols;
			reportLpn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
			reportLpn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
			reportLpn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
			reportLpn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
			reportLpn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
			reportLpn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));

		}
		/// <summary>
		/// Sets seven equal columns of 100/7, about 14.29% each, and fills row 0 with header labels
		/// kept in the labels field; row 0 gets an AutoSize style so two-word headings can wrap
		/// onto two lines.
		/// </summary>
		private void InitializeMLRGrid()
		{
			int cols = 7;
			labels = new Label[cols];

			reportLpn.ColumnCount = cols;
			float width = 100.0F / cols;
			for (int i = 0; i < cols; i++)
			{
				reportLpn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
				labels[i] = new Label();
				reportLpn.Controls.Add(labels[i], i, 0);

			}
			reportLpn.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			// 
			// label10
			// 
			labels[0].AutoSize = true;
			labels[0].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			labels[0].ForeColor = System.Drawing.Color.Navy;
			labels[0].Location = new System.Drawing.Point(3, 0);
			labels[0].Size = new System.Drawing.Size(78, 32);
			labels[0].TabIndex = 0;
			labels[0].Text = "Source of Variation";
			// 
			// label11
			// 
			labels[1].AutoSize = true;
			labels[1].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			labels[1].ForeColor = System.Drawing.Color.Navy;
			labels[1].Location = new System.Drawing.Point(115, 0);
			labels[1].Size = new System.Drawing.Size(66, 32);
			labels[1].TabIndex = 1;
			labels[1].Text = "Sum of Squares";
			// 
			// label12
			// 
			labels[2].AutoSize = true;
			labels[2].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			labels[2].ForeColor = System.Drawing.Color.Navy;
			labels[2].Location = new System.Drawing.Point(227, 0);
			labels[2].Size = new System.Drawing.Size(89, 32);
			labels[2].TabIndex = 2;
			labels[2].Text = "Degrees of Freedom";
			// 
			// label13
			// 
			labels[3].AutoSize = true;
			labels[3].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			labels[3].ForeColor = System.Drawing.Color.Navy;
			labels[3].Location = new System.Drawing.Point(339, 0);
			labels[3].Size = new System.Drawing.Size(66, 32);
			labels[3].TabIndex = 3;
			labels[3].Text = "Mean Squares";
			// 
			// label14
			// 
			labels[4].AutoSize = true;
			labels[4].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			labels[4].ForeColor = System.Drawing.Color.Navy;
			labels[4].Location = new System.Drawing.Point(451, 0);
			labels[4].Size = new System.Drawing.Size(59, 16);
			labels[4].TabIndex = 4;
			labels[4].Text = "F-Ratio";
			// 
			// label15
			// 
			labels[5].AutoSize = true;
			labels[5].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			labels[5].ForeColor = System.Drawing.Color.Navy;
			labels[5].Location = new System.Drawing.Point(563, 0);
			labels[5].Size = new System.Drawing.Size(62, 16);
			labels[5].TabIndex = 5;
			labels[5].Text = "P-Value";
			// 
			// label16
			// 
			labels[6].AutoSize = true;
			labels[6].Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			labels[6].ForeColor = System.Drawing.Color.Navy;
			labels[6].Location = new System.Drawing.Point(675, 0);
			labels[6].Size = new System.Drawing.Size(93, 16);
			labels[6].TabIndex = 6;
			labels[6].Text = "Significance";

		}
		/// <summary>
		/// Creates the panel and both buttons; the panel starts with one absolute 789 px column,
		/// which buildGrid clears before the chosen layout adds its own columns.
		/// </summary>
		private void InitializeComponent()
		{
			this.reportLpn = new System.Windows.Forms.TableLayoutPanel();
			this.copyBtn = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// reportLpn
			// 
			this.reportLpn.AutoScroll = true;
			this.reportLpn.BackColor = System.Drawing.SystemColors.Window;
			this.reportLpn.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
			this.reportLpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 789F));
			this.reportLpn.Location = new System.Drawing.Point(5, 5);
			this.reportLpn.Name = "reportLpn";
			this.reportLpn.Size = new System.Drawing.Size(790, 270);
			this.reportLpn.TabIndex = 0;

			// 
			// copyBtn
			// 
			this.copyBtn.Location = new System.Drawing.Point(590, 280);
			this.copyBtn.Name = "copyBtn";
			this.copyBtn.Size = new System.Drawing.Size(120, 23);
			this.copyBtn.TabIndex = 1;
			this.copyBtn.Text = "Cop&y to clipboard";
			this.copyBtn.UseVisualStyleBackColor = true;
			this.copyBtn.Click += new System.EventHandler(copyToClipboard);
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(720, 280);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(75, 23);
			this.okBtn.TabIndex = 2;
			this.okBtn.Text = "&OK";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.close);
			// 
			// AnovaPresenter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 320);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.copyBtn);
			this.Controls.Add(this.reportLpn);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnovaPresenter";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "ANOVA results:";
			this.SizeChanged += new System.EventHandler(this.resize);
			this.ResumeLayout(false);

		}
		#endregion

		#region *** Constructor ***
		/// <summary>
		/// Initializes a new instance of the <see cref="AnovaPresenter"/> class.
		/// </summary>
		/// <param name="anova">The analysis to present.</param>
		public AnovaPresenter(Anova anova)
		{
			// The analysis must be stored before buildGrid reads it, and InitializeComponent must
			// run before buildGrid because it creates reportLpn.
			analysis = anova;
			InitializeComponent();
			// Read after InitializeComponent so the standard font is the form's own font; bold is
			// derived from it and is used for headers and the first column.
			standard = Font;
			bold=new Font(standard,FontStyle.Bold);
			buildGrid();
		}
		#endregion

		#region *** Grid building ***
		private void buildGrid()
		{
			DesignType designType = analysis.getDesign().getType();
			// Clears the designer's single 789 px column so that only the layout's
			// equal-percentage columns remain.
			reportLpn.ColumnStyles.Clear();
			if (designType == DesignType.fractional || designType == DesignType.fullFactorial || designType == DesignType.responseSurface)
			{
				buildMLRGrid();
			}
			else if (designType == DesignType.mixture)
			{
				buildScheffeGrid();
			}
		}
		/// <summary>
		/// Lays out rows top to bottom with a running row counter; with 3 effects the header is row
		/// 0, effects rows 1 to 3, a line at 4, S to R2(adj) at 5 to 9, a line at 10, the ANOVA
		/// title at 11, a line at 12, the source header at 13, and Regression to Corr. total at 14
		/// to 20.
		/// </summary>
		private void buildScheffeGrid()
		{
			InitializeScheffeGrid();
			// Column 0 is bold and left-aligned, numbers are right-aligned, and the third column
			// is centered; both arrays hold seven entries, but addRow only uses as many as there
			// are texts, so at most six cells per row are made here.
			Font[] fonts = new Font[] { bold, standard, standard, standard, standard, standard, standard };
			ContentAlignment[] alignments = new ContentAlignment[] { ContentAlignment.TopLeft, ContentAlignment.TopRight, ContentAlignment.TopCenter,
				ContentAlignment.TopRight,ContentAlignment.TopRight,ContentAlignment.TopRight,ContentAlignment.TopLeft};

			Design design = analysis.getDesign();
			int row = 0;
			// build header
			addRow(row, new string[] { "Term", "Coeff","SE Coeff","T" ,"P"}, bold, ContentAlignment.TopLeft);
			row++;

			// run through all column names
			string[] effectNames = design.getEffectNames(true);
			for (int i = 0; i < effectNames.Length; i++)
			{
				// Each effect name is both the label in column 0 and the key passed to every
				// getter, so the names returned by getEffectNames must be accepted by getCoeff,
				// getSECoeff, getT and getP.
				addRow(row, new string[] { effectNames[i],
				Toolkit.text(analysis.getCoeff(effectNames[i]),3),
				Toolkit.text(analysis.getSECoeff(effectNames[i]),3),
				Toolkit.text(analysis.getT(effectNames[i]),3),
				Toolkit.text(analysis.getP(effectNames[i]),3)
				}, fonts, alignments);
				row++;
			}
			addLine(row, 3, SystemColors.ControlDark);
			row++;

			// fit-related
			addRow(row, new string[] { "S", Toolkit.text(analysis.getS(), 3), "", "", "", "" }, fonts, alignments);
			row++;
			addRow(row, new string[] { "PRESS", Toolkit.text(analysis.getPress(), 3), "", "", "", "" }, fonts, alignments);
			row++;
			// The R2 values are multiplied by 100 before formatting and get a percent sign, so a
			// getR2 of 0.95 is formatted from 95; the MLR layout shows the same values unscaled.
			addRow(row, new string[] { "R2", Toolkit.text(analysis.getR2()*100, 1)+"%", "", "", "", "" }, fonts, alignments);
			row++;
			addRow(row, new string[] { "R2(pred)", Toolkit.text(analysis.getR2pred()*100, 1)+"%", "", "", "", "" }, fonts, alignments);
			row++;
			addRow(row, new string[] { "R2(adj)", Toolkit.text(analysis.getR2adj()*100, 1)+"%", "", "", "", "" }, fonts, alignments);
			row++;

			// line
			addLine(row, 3, SystemColors.ControlDark);
			row++;

			// Anova header
			addRow(row, new string[] { "ANOVA" }, bold, ContentAlignment.TopLeft);
			row++;
			addLine(row, 3, SystemColors.ControlDark);
			row++;
			addRow(row, new string[] { "Source", "DF", "SS", "MS", "F", "P" }, bold, ContentAlignment.TopLeft);
			row++;
			
			// Rows are Regression, then Mean, Linear, Quadratic and Cubic indented by four spaces
			// to show them under Regression, then Error and Corr. total; Error leaves F and P
			// blank and Corr. total also leaves MS blank.
			addRow(row, new string[] {"Regression",
				Toolkit.text(analysis.getDf(dfType.regression),0),
				Toolkit.text(analysis.getSS(SumType.regression),3),
				Toolkit.text(analysis.getMS(SumType.regression),3),
				Toolkit.text(analysis.getFRatio(SumType.regression),3),
				Toolkit.text(analysis.getPValue(dfType.regression),3)
				}, fonts, alignments);
			row++;
			addRow(row, new string[] {"    Mean",
				Toolkit.text(analysis.getDf(dfType.mean),0),
				Toolkit.text(analysis.getSS(SumType.mean),3),
				Toolkit.text(analysis.getMS(SumType.mean),3),
				Toolkit.text(analysis.getFRatio(SumType.mean),3),
				Toolkit.text(analysis.getPValue(dfType.mean),3)
				}, fonts, alignments);
			row++;
			addRow(row, new string[] {"    Linear",
				Toolkit.text(analysis.getDf(dfType.linear),0),
				Toolkit.text(analysis.getSS(SumType.linear),3),
				Toolkit.text(analysis.getMS(SumType.linear),3),
				Toolkit.text(analysis.getFRatio(SumType.linear),3),
				Toolkit.text(analysis.getPValue(dfType.linear),3)
				}, fonts, alignments);
			row++;
			addRow(row, new string[] {"    Quadratic",
				Toolkit.text(analysis.getDf(dfType.quadratic),0),
				Toolkit.text(analysis.getSS(SumType.quadratic),3),
				Toolkit.text(analysis.getMS(SumType.quadratic),3),
				Toolkit.text(analysis.getFRatio(SumType.quadratic),3),
				Toolkit.text(analysis.getPValue(dfType.quadratic),3)
				}, fonts, alignments);
			row++;
			addRow(row, new string[] {"    Cubic",
				Toolkit.text(analysis.getDf(dfType.cubic),0),
				Toolkit.text(analysis.getSS(SumType.cubic),3),
				Toolkit.text(analysis.getMS(SumType.cubic),3),
				Toolkit.text(analysis.getFRatio(SumType.cubic),3),
				Toolkit.text(analysis.getPValue(dfType.cubic),3)
				}, fonts, alignments);
			row++;
			addRow(row, new string[] {"Error",
				Toolkit.text(analysis.getDf(dfType.error),0),
				Toolkit.text(analysis.getSS(SumType.error),3),
				Toolkit.text(analysis.getMS(SumType.error),3),"",""
				}, fonts, alignments);
			row++;
			addRow(row, new string[] {"Corr. total",
				Toolkit.text(analysis.getDf(dfType.total),0),
				Toolkit.text(analysis.getSS(SumType.total),3),"" ,"" ,""
				}, fonts, alignments);
			row++;
		}
		private void buildMLRGrid()
		{
			InitializeMLRGrid();
			Font[] fonts = new Font[] { bold, standard, standard, standard, standard, standard, standard };
			ContentAlignment[] alignments = new ContentAlignment[] {ContentAlignment.TopLeft, ContentAlignment.TopRight, ContentAlignment.TopCenter,
				ContentAlignment.TopRight,ContentAlignment.TopRight,ContentAlignment.TopRight,ContentAlignment.TopLeft};
			
			Design design = analysis.getDesign();
			int effectCount=analysis.getEffectCount();
			reportLpn.RowCount = effectCount + 6;

			// Starts at 1 because InitializeMLRGrid already filled row 0; columns here run SS, DF,
			// MS to match that header, unlike the Scheffe order of DF, SS, MS.
			int row = 1;
			// Model row
				addRow(row, new string[] {"Model",
				Toolkit.text(analysis.getSS(SumType.model),3),
				Toolkit.text(analysis.getDf(dfType.model),0),
				Toolkit.text(analysis.getMS(SumType.model),3),
				Toolkit.text(analysis.getFRatio(SumType.model),3),
				Toolkit.text(analysis.getPValue(dfType.model),5),
				analysis.getSignificance(dfType.model)}, fonts, alignments);
		

			// Effects are fetched by index and each one's text is then used as the key for its SS,
			// DF, MS, F, P and significance lookups; P-values are passed a precision argument of 5
			// where other numbers get 3.
			for (int i = 0; i < effectCount; i++)
			{
				string terms = analysis.getEffect(i);
				addRow(i+2, new string[] {terms,
				Toolkit.text(analysis.getSS(terms),3),
				Toolkit.text(analysis.getDf(terms),0),
				Toolkit.text(analysis.getMS(terms),3),
				Toolkit.text(analysis.getFRatio(terms),3),
				Toolkit.text(analysis.getPValue(terms),5),
				analysis.getSignificance(terms)}, fonts, alignments);
			}

			addRow(effectCount+2, new string[] {"Error",
				Toolkit.text(analysis.getSS(SumType.error),3),
				Toolkit.text(analysis.getDf(dfType.error),0),
				Toolkit.text(analysis.getMS(SumType.error),3),"","",""}, fonts, alignments);

			addRow(effectCount+3, new string[] {"Corr. total",
				Toolkit.text(analysis.getSS(SumType.total),3),
				Toolkit.text(analysis.getDf(dfType.total),0),"","","",""}, fonts, alignments);

			// horizontal line
			addLine(effectCount + 5, 3, SystemColors.ControlDark);

				// R2 and R2(adj) are shown as the raw values with argument 3, without the scaling
				// by 100 and percent sign used in the Scheffe layout.
				addRow(effectCount + 6, new string[] {"R2",
				Toolkit.text(analysis.getR2(),3),"","","","",""}, fonts, alignments);

				addRow(effectCount + 7, new string[] {"R2(adj)",
				Toolkit.text(analysis.getR2adj(),3),"","","","",""}, fonts, alignments);

		}
		/// <summary>
		/// Draws a separator by filling every current column of the row with a text-less label of
		/// the given height and background color, plus an absolute row style of that height; all
		/// callers pass 3 px.
		/// </summary>
		private void addLine(int row, int height, Color lineColor)
		{
			int cols = reportLpn.ColumnCount;
			reportLpn.RowStyles.Add(new RowStyle(SizeType.Absolute, height));
			for (int i = 0; i < cols; i++)
			{
				Label lbl = new Label();
				lbl.AutoSize = false;
				lbl.Height = height;
				lbl.BackColor = lineColor;
				reportLpn.Controls.Add(lbl, i, row);
			}
		}
        /// <summary>
        /// Applies one font and one alignment to every cell by expanding them into arrays as long
        /// as texts and handing off to the array overload.
        /// </summary>
        private void addRow(int row, string[] texts, Font font, ContentAlignment alignment)
        {
            int n = texts.Length;
            Font[] fonts = new Font[n];
            ContentAlignment[] alignments = new ContentAlignment[n];
            for (int i = 0; i < n; i++)
            {
                fonts[i] = font;
                alignments[i] = alignment;
            }
            addRow(row, texts, fonts, alignments);
        }

		/// <summary>
		/// Every row gets a fixed 20 px height style.
		/// </summary>
		private void addRow(int row, string[] texts, Font[] fonts, ContentAlignment[] alignments)
		{
			// determine how many we should add
			int n = Math.Min(texts.Length, fonts.Length);
			// Only the shortest of the three arrays counts, so extra entries are ignored; for
			// example, 6 texts with 7 fonts and 7 alignments make 6 cells, and columns past n get
			// no label.
			n = Math.Min(n, alignments.Length);

			reportLpn.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));

			// now add new cells
			for (int i = 0; i < n; i++)
			{
				Label lbl = new Label();
				lbl.AutoSize = false;
				lbl.TextAlign = alignments[i];
				lbl.Text = texts[i];
				lbl.Font = fonts[i];
				// An empty string still creates a label, so blank cells in the tables are real
				// controls.
				reportLpn.Controls.Add(lbl, i, row);
			}
		}
		#endregion

		#region *** Event handling ***
		/// <summary>
		/// Handles the Click event of the okBtn object, by closing the {Form}.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void close(object sender, EventArgs e)
		{
			// The OK button also has DialogResult OK, which closes the form when it is shown
			// modally; this handler closes it in either case.
			Close();
		}
		/// <summary>
		/// Handles the Click event of the copyBtn object, by copying text to the system clipboard.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void copyToClipboard(object sender, EventArgs e)
		{
			// Copies the analysis's own ToString text, not the labels in the grid, so the
			// clipboard content depends on the Anova class.
			string res = analysis.ToString();
			Clipboard.SetText(res);
		}
		/// <summary>
		/// Handles the SizeChanged event of the Form object, by resizing embedded components.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void resize(object sender, EventArgs e)
		{
			// Keeps a 5 px margin on the left and top, makes the panel 10 px narrower than the
			// client area and leaves 50 px below it for the buttons; with an 800 by 320 client
			// area this gives 790 by 270, the same as the designer values.
			reportLpn.Left = 5;
			reportLpn.Top = 5;
			reportLpn.Width = ClientSize.Width - 2 * reportLpn.Left;
			reportLpn.Height = ClientSize.Height - 50;

			// Buttons sit 40 px above the bottom; OK is 75 px wide at 80 px from the right,
			// leaving a 5 px margin, and the 120 px copy button at 210 px from the right ends 10
			// px before OK, which at width 800 gives the designer positions 720 and 590.
			okBtn.Top = ClientSize.Height - 40;
			okBtn.Left = ClientSize.Width - 80;
			copyBtn.Top = ClientSize.Height - 40;
			copyBtn.Left = ClientSize.Width - 210;
		}
		#endregion
	}


}
