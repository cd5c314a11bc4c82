/*
 * Lets the user pick one pattern from a list. The constructor fills a one-column table with one
 * clickable label per pattern, and a click records that label's row and bolds it. Callers show the
 * form, then read selectedIndex, which stays -1 if no label was clicked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace XPeriment {
	public class ConfoundingSelector : Form {
		private int selected = -1;

		#region Designer code

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.TableLayoutPanel selectionLpn;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.okBtn = new System.Windows.Forms.Button();
			this.selectionLpn = new System.Windows.Forms.TableLayoutPanel();
			this.SuspendLayout();
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(390, 227);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(75, 23);
			this.okBtn.TabIndex = 1;
			this.okBtn.Text = "&OK";
			this.okBtn.UseVisualStyleBackColor = true;
			// 
			// selectionLpn
			// 
			this.selectionLpn.AutoScroll = true;
			this.selectionLpn.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.InsetDouble;
			this.selectionLpn.ColumnCount = 1;
			this.selectionLpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.selectionLpn.Location = new System.Drawing.Point(5, 17);
			this.selectionLpn.Name = "selectionLpn";
			this.selectionLpn.RowCount = 1;
			this.selectionLpn.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 237F));
			this.selectionLpn.Size = new System.Drawing.Size(460, 204);
			this.selectionLpn.TabIndex = 0;
			// 
			// ConfoundingSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(470, 258);
			this.Controls.Add(this.selectionLpn);
			this.Controls.Add(this.okBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfoundingSelector";
			this.ShowInTaskbar = false;
			this.Text = "Select confounding pattern:";
			this.ResumeLayout(false);

		}
		#endregion
	
		public ConfoundingSelector(string[] patterns) {
			InitializeComponent();
			selectionLpn.RowCount = patterns.Length;
			// Drops the designer's single fixed-height row so only the AutoSize rows added per
			// pattern remain.
			selectionLpn.RowStyles.Clear();
			selectionLpn.Controls.Clear();
			for (int i = 0; i < patterns.Length; i++) {
				addLabel(i, patterns[i]);
				
			}
		}
		private void addLabel(int index, string text) {
			selectionLpn.RowStyles.Add(new RowStyle(SizeType.AutoSize, 20));
			Label lbl = new Label();
			lbl.AutoSize = true;
			lbl.Text = text;
			lbl.Padding = new Padding(5);
			// Alternating stripes: rows 0, 2 and 4 are white, and odd rows are light gray.
			if (index % 2 == 0) lbl.BackColor = Color.White;
			else lbl.BackColor = Color.LightGray;
			lbl.ForeColor = Color.Black;

			selectionLpn.Controls.Add(lbl, 0, index);
			
			Size lblSize = lbl.ClientSize; //because autoSize was true, and because window close set it to the width of the string which can be too long.
			lbl.AutoSize = false;
			// Stretch the label to the panel's width so its stripe and click area span the whole
			// row.
			lblSize.Width = selectionLpn.Width;
			lbl.Size = lblSize;

			lbl.Click += new EventHandler(setSelected);
		}
		public int selectedIndex(){
			return selected;
		}

		private void setSelected(object sender, EventArgs e) {
			Label lbl = (Label)sender;
			selected = selectionLpn.GetPositionFromControl(lbl).Row;
			for (int i = 0; i < selectionLpn.Controls.Count;i++ ) {
				if (selectionLpn.Controls[i] is Label) {
					Label l = (Label)selectionLpn.Controls[i];
					Font fnt = new Font(l.Font,FontStyle.Regular);
					Font fnt2 = new Font(l.Font,FontStyle.Bold);
					// Comparing the control index with the row works because the labels were added
					// in row order after Controls.Clear.
					if (i == selected) l.Font = fnt2;
					else l.Font = fnt;
				}
			}
		}

		
	}
}
