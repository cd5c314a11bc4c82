/*
 * A modal dialog that shows one run's design-variable values and lets the user edit them or delete
 * the run. The constructor calls showSample, which builds one table row per design variable. Each
 * row holds a text box for a continuous variable, or a drop-down list for any other kind, and the
 * editor's Tag holds its Variable. OK calls applyChanges, which walks the table's controls and
 * writes each editor's value back into the run. Delete asks for confirmation and removes the run
 * from the design. Given no run, the dialog closes itself on load with Abort.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment
{
	/// <summary>
	/// Editieren der Center run Werte
	/// </summary>
	public class ModifyCenterSampleDialog: Form
	{
		private System.ComponentModel.IContainer components;
		private Button okBtn;
		private Button deleteBtn;
		private Label nameLbl;
		private GroupBox valuesGbx;
		private TableLayoutPanel valuesTpn;
		private Label variableLbl;
		private Label valueLbl;
		private TextBox textBox1;
		private ComboBox comboBox1;
		private Design design;
		private int index;
		private Run run;
		/// <summary>
		/// Count of design variables, read once in the constructor; showSample and applyChanges
		/// both depend on it to map table rows to run positions.
		/// </summary>
		private int varCount;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.okBtn = new System.Windows.Forms.Button();
			this.deleteBtn = new System.Windows.Forms.Button();
			this.nameLbl = new System.Windows.Forms.Label();
			this.valuesGbx = new System.Windows.Forms.GroupBox();
			this.valuesTpn = new System.Windows.Forms.TableLayoutPanel();
			this.variableLbl = new System.Windows.Forms.Label();
			this.valueLbl = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.valuesGbx.SuspendLayout();
			this.valuesTpn.SuspendLayout();
			this.SuspendLayout();
			// 
			// okBtn
			// 
			this.okBtn.Location = new System.Drawing.Point(175, 235);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(75, 23);
			this.okBtn.TabIndex = 6;
			this.okBtn.Text = "O&K";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.ok);
			// 
			// deleteBtn
			// 
			this.deleteBtn.Location = new System.Drawing.Point(94, 235);
			this.deleteBtn.Name = "deleteBtn";
			this.deleteBtn.Size = new System.Drawing.Size(75, 23);
			this.deleteBtn.TabIndex = 7;
			this.deleteBtn.Text = "&Delete";
			this.deleteBtn.UseVisualStyleBackColor = true;
			this.deleteBtn.Click += new System.EventHandler(this.delete);
			// 
			// nameLbl
			// 
			this.nameLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.nameLbl.Location = new System.Drawing.Point(12, 9);
			this.nameLbl.Name = "nameLbl";
			this.nameLbl.Size = new System.Drawing.Size(244, 23);
			this.nameLbl.TabIndex = 8;
			this.nameLbl.Text = "&Name:";
			this.nameLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// valuesGbx
			// 
			this.valuesGbx.Controls.Add(this.valuesTpn);
			this.valuesGbx.Location = new System.Drawing.Point(15, 32);
			this.valuesGbx.Name = "valuesGbx";
			this.valuesGbx.Size = new System.Drawing.Size(235, 180);
			this.valuesGbx.TabIndex = 13;
			this.valuesGbx.TabStop = false;
			this.valuesGbx.Text = "&Sample values:";
			// 
			// valuesTpn
			// 
			this.valuesTpn.AutoScroll = true;
			this.valuesTpn.BackColor = System.Drawing.SystemColors.Control;
			this.valuesTpn.ColumnCount = 2;
			this.valuesTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.valuesTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
			this.valuesTpn.Controls.Add(this.variableLbl, 0, 0);
			this.valuesTpn.Controls.Add(this.valueLbl, 1, 0);
			this.valuesTpn.Location = new System.Drawing.Point(7, 16);
			this.valuesTpn.Name = "valuesTpn";
			this.valuesTpn.RowCount = 1;
			this.valuesTpn.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.valuesTpn.Size = new System.Drawing.Size(222, 160);
			this.valuesTpn.TabIndex = 1;
			// 
			// variableLbl
			// 
			this.variableLbl.Anchor = AnchorStyles.Right;
			this.variableLbl.AutoSize = true;
			this.variableLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.variableLbl.Location = new System.Drawing.Point(30, 72);
			this.variableLbl.Name = "variableLbl";
			this.variableLbl.Size = new System.Drawing.Size(55, 15);
			this.variableLbl.TabIndex = 0;
			this.variableLbl.Text = "Variable:";
			// 
			// valueLbl
			// 
			this.valueLbl.Anchor = AnchorStyles.Left;
			this.valueLbl.AutoSize = true;
			this.valueLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.valueLbl.Location = new System.Drawing.Point(91, 72);
			this.valueLbl.Name = "valueLbl";
			this.valueLbl.Size = new System.Drawing.Size(41, 15);
			this.valueLbl.TabIndex = 1;
			this.valueLbl.Text = "Value:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(15, 218);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(22, 20);
			this.textBox1.TabIndex = 14;
			this.textBox1.Visible = false;
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(32, 249);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(33, 21);
			this.comboBox1.TabIndex = 15;
			this.comboBox1.Visible = false;
			// 
			// ModifyCenterSampleDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(268, 270);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.valuesGbx);
			this.Controls.Add(this.nameLbl);
			this.Controls.Add(this.deleteBtn);
			this.Controls.Add(this.okBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModifyCenterSampleDialog";
			this.Text = "Modify Center Sample:";
			this.valuesGbx.ResumeLayout(false);
			this.valuesTpn.ResumeLayout(false);
			this.valuesTpn.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		/// <summary>
		/// Stays NaN until a text box is entered. validateRange writes this value back whenever
		/// input is rejected.
		/// </summary>
		private double oldValue = Double.NaN;

		public ModifyCenterSampleDialog(Design design, Run r)
		 {
			InitializeComponent();
			this.design = design;
			varCount = design.countVariables(VariableType.design);
			run = r;

			if (run != null)
			{
				showSample();
			}
			else
			{
				// Returned to the caller when no run is given.
				DialogResult = DialogResult.Abort;
				// The form is closed only once it has loaded; closeOnLoad sets Abort again before
				// closing so the caller receives that result.
				Load += new EventHandler(closeOnLoad);
			}
		}

		private void closeOnLoad(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Abort;
			Close();
		}

		private void showSample()
		{
			nameLbl.Text = run.code();
			Label l = null;

			//Apply width to columns
			int w = (int)(valuesTpn.ColumnStyles[0].Width * valuesTpn.Width / 100d);


			//Add new row
			for (int i = 0; i < varCount; i++)
			{

				// Row i+1 is used because row 0 holds the two header labels.
				valuesTpn.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));

				//Add label
				Variable v = design.getVariable(VariableType.design, i);
				l = new Label();
				l.AutoSize = false;
				l.Text = v.getName();
				l.TextAlign = ContentAlignment.MiddleRight;
				valuesTpn.Controls.Add(l, 0, i + 1);


				//Add textbox or combobox
				int index = varCount - i - 1;
				// index reverses the order: with varCount 3, variable 0 reads run[2] and variable
				// 2 reads run[0], the same mapping applyChanges uses when writing back.
				if (v.getLeveltype() == LevelType.continuous)
				{
					TextBox t = new TextBox();
					t.Top = 0;
					t.Left = 0;
					// w is the first column's percentage applied to the table width: 40 * 222 /
					// 100 = 88.8, truncated to 88.
					t.Width = w;
					t.Text = run[index].ToString();
					t.Tag = v;
					// Enter stores this box's value in oldValue before Validating can run, so a
					// rejected entry is restored to this box's own value.
					t.Enter += new EventHandler(enter);
					t.Validating += new CancelEventHandler(validateRange);
					valuesTpn.Controls.Add(t, 1, i + 1);
				}
				else
				{
					ComboBox c = new ComboBox();
					c.Top = 0;
					c.Left = 0;
					c.Width = w;
					c.DropDownStyle = ComboBoxStyle.DropDownList;

					//Levels
					for (int j = 0; j < v.getLevelCount(); j++)
					{
						string txt = v.getLevel(j).ToString();

						if (design.getDisplayMode() == DisplayMode.coded)
						{
							// In coded two-level designs "-1" is listed first, so a stored -1 can
							// match c.Text.
							if (j == 0 && design.getMaxLevelCount() == 2)
							{
								c.Items.Add("-1");
							}

							txt = j.ToString();

						}
						else
						{
							// In values mode the items are level indices, with index 0 shown as -1
							// in two-level designs, unless the variable has level names, which
							// replace them.
							txt = j.ToString();

							//Nur 1 und -1 mgl
							if (j == 0 && design.getMaxLevelCount() == 2)
							{
								txt = "-1";
							}

							if (v.hasLevelNames())
							{
								txt = v.getLevelNames()[j];
							}
						}

						c.Items.Add(txt);
					}

					double value = run[index];
					string result = null;
					// Setting Text on a drop-down list selects the item with matching text, so the
					// stored value is turned into the same form the items use.
					if (v.hasLevelNames() && design.getDisplayMode() == DisplayMode.values)
					{
						int k = (int)value;
						// A two-level value stored as -1 maps to the first level name.
						if (k == -1)
						{
							k = 0;
						}
						result = v.getLevelNames()[k];
					}
					else
					{
						result = value.ToString();
					}

					c.Text = result;
					c.Tag = v;
					valuesTpn.Controls.Add(c, 1, i + 1);
				}


			}

			// An empty row closes the table below the last variable.
			valuesTpn.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
			l = new Label();
			l.AutoSize = false;
			l.Text = "";
			l.TextAlign = ContentAlignment.MiddleRight;
			valuesTpn.Controls.Add(l, 0, varCount + 1);


		}


		private void validateRange(object sender, CancelEventArgs e)
		{
			TextBox t = (TextBox)sender;
			try
			{
				string val = t.Text;
				double d = Convert.ToDouble(val);
				Variable v = (Variable)t.Tag;
				double min = v.getRangeMin();
				double max = v.getRangeMax();

				// In coded mode the range is always -1 to +1, whatever the variable's own range.
				if (design.getDisplayMode() == DisplayMode.coded)
				{
					min = -1;
					max = +1;
				}

				if ((d >= min) && (d <= max))
				{
					// Writing d back puts the text in the number's default string form, for
					// example 0.50 becomes 0.5.
					t.Text = d.ToString();
				}
				else
				{
					// Out-of-range input is replaced by the value the box held on entry.
					t.Text = oldValue.ToString();
				}
			}
			catch (Exception)
			{
				t.Text = oldValue.ToString();
			}
		}

		private void applyChanges()
		{
			for (int i = 0; i < valuesTpn.Controls.Count; i++)
			{
				// Controls holds the two header labels first, then a label and an editor per
				// variable, so editor i belongs to row (i-2)/2. The run is indexed in reverse, as
				// in showSample. Example: varCount 3, control 5 gives (5-2)/2 = 1, so k = 3-1-1 =
				// 1. Any change to the order in which controls are added must keep this mapping.
				int k = varCount - (i - 2) / 2 - 1;
				string text = "";
				double val = Double.NaN;

				// Labels, including the trailing empty one, are skipped, so only the editors at
				// positions 3, 5, ... reach run[k].
				if (valuesTpn.Controls[i] is Label)
				{
					continue;
				}
				else if (valuesTpn.Controls[i] is TextBox)
				{
					TextBox t = (TextBox)valuesTpn.Controls[i];
					val = Convert.ToDouble(t.Text);
				}
				else if (valuesTpn.Controls[i] is ComboBox)
				{
					ComboBox c = (ComboBox)valuesTpn.Controls[i];
					int k1 = c.SelectedIndex;
					text = c.Text;
					Variable v = (Variable)c.Tag;

					if (v.hasLevelNames() && design.getDisplayMode() == DisplayMode.values)
					{
						// With level names shown, the chosen name is mapped back to its level
						// index and that level's value is stored; otherwise the item text is
						// parsed as the number.
						int j = v.getLevelIndex(text);
						val = Toolkit.toDouble(v.getLevel(j));
					}
					else
					{
						val = Convert.ToDouble(text);
					}

				}

				run[k] = val;

			}

		}

		private void ok(object sender, EventArgs e)
		{
			applyChanges();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void delete(object sender, EventArgs e)
		{
			string q = "Do you want to delete center sample \"" + run.code() + "\"?\n";
			string t = "Delete center sample:";
			DialogResult d = MessageBox.Show(q, t, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			if (d == DialogResult.Yes)
			{
				// Only the deletion happens here; values edited in the table are not applied to
				// the run.
				design.deleteRun(run);
			}

			// OK is returned whether or not the user confirmed the deletion.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void enter(object sender, EventArgs e)
		{
			TextBox t = (TextBox)sender;
			// The text was set from a number by showSample or by an earlier validateRange.
			oldValue = Convert.ToDouble(t.Text);
		}
	}

}
