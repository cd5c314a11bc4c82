/*
 * Loads the design's constraints into a grid with one coefficient column per design variable,
 * followed by an operator column and a target column. On OK it parses every row back into a
 * Constraint object. Nothing reaches the design until all rows parse; then the new list replaces
 * the old one and regeneration is forced.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace XPeriment
{
	/// <summary>
	/// Edits the design's multilinear constraints: one row per constraint with a coefficient for
	/// every design variable, an operator and a target, e.g. 1*A + 2*B &lt;= 10. The edited list
	/// replaces the design's constraints when OK is pressed and forces a regeneration.
	/// </summary>
	public class MultilinearConstraintsDialog : Form
	{
		/// <summary>
		/// The combo column offers only these strings, and unknown or blank operators fall back to
		/// the first one, "&lt;=".
		/// </summary>
		private static readonly string[] operators = { "<=", ">=", "=", "<", ">" };

		private Design design;
		private int varCount;
		private DataGridView constraintsDgv;
		private Button okBtn;
		private Button cancelBtn;

		public MultilinearConstraintsDialog(Design design)
		{
			this.design = design;
			// Fixed when the dialog opens; both the grid's column layout and the parsed
			// coefficient arrays depend on it.
			this.varCount = design.countVariables(VariableType.design);
			InitializeComponent();
			showConstraints();
		}

		private void InitializeComponent()
		{
			this.constraintsDgv = new DataGridView();
			this.okBtn = new Button();
			this.cancelBtn = new Button();
			this.SuspendLayout();

			this.constraintsDgv.Location = new Point(8, 8);
			this.constraintsDgv.Size = new Size(560, 250);
			this.constraintsDgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.constraintsDgv.AllowUserToAddRows = true;
			this.constraintsDgv.AllowUserToDeleteRows = true;
			for (int i = 0; i < varCount; i++)
			{
				Variable v = design.getVariable(VariableType.design, i);
				DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
				col.HeaderText = v.getName() + " (" + v.getId() + ")";
				col.Width = 70;
				this.constraintsDgv.Columns.Add(col);
			}
			DataGridViewComboBoxColumn opCol = new DataGridViewComboBoxColumn();
			opCol.HeaderText = "Operator";
			opCol.Items.AddRange(operators);
			opCol.Width = 70;
			this.constraintsDgv.Columns.Add(opCol);
			DataGridViewTextBoxColumn targetCol = new DataGridViewTextBoxColumn();
			targetCol.HeaderText = "Target";
			targetCol.Width = 70;
			this.constraintsDgv.Columns.Add(targetCol);

			this.okBtn.Location = new Point(412, 266);
			this.okBtn.Size = new Size(75, 23);
			this.okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okBtn.Text = "O&K";
			this.okBtn.Click += new EventHandler(this.ok);

			this.cancelBtn.Location = new Point(493, 266);
			this.cancelBtn.Size = new Size(75, 23);
			this.cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelBtn.Text = "&Cancel";
			this.cancelBtn.DialogResult = DialogResult.Cancel;

			this.AcceptButton = this.okBtn;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new Size(576, 297);
			this.Controls.Add(this.constraintsDgv);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.cancelBtn);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "MultilinearConstraintsDialog";
			this.Text = "Multilinear constraints";
			this.ResumeLayout(false);
		}

		private void showConstraints()
		{
			for (int i = 0; i < design.getConstraintCount(); i++)
			{
				Constraint c = design.getConstraint(i);
				object[] cells = new object[varCount + 2];
				for (int j = 0; j < varCount; j++)
					cells[j] = c.isUsed(j) ? c.getCoefficient(j).ToString(CultureInfo.CurrentCulture) : "";
				string op = c.getOperatorString();
				cells[varCount] = Array.IndexOf(operators, op) >= 0 ? op : operators[0];
				cells[varCount + 1] = c.getTarget().ToString(CultureInfo.CurrentCulture);
				constraintsDgv.Rows.Add(cells);
			}
		}

		private static double parse(object cell)
		{
			string s = cell == null ? "" : cell.ToString().Trim();
			double d;
			if (s.Length == 0)
				return 0;
			// The current culture is tried first, then the invariant one: under German settings,
			// "1,5" and "1.5" both give 1.5.
			if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ||
				double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			throw new FormatException("'" + s + "' is not a number.");
		}

		private void ok(object sender, EventArgs e)
		{
			ArrayList list = new ArrayList();
			try
			{
				foreach (DataGridViewRow row in constraintsDgv.Rows)
				{
					// Skips the empty row the grid keeps for adding constraints.
					if (row.IsNewRow)
						continue;
					double[] c = new double[varCount];
					for (int j = 0; j < varCount; j++)
						c[j] = parse(row.Cells[j].Value);
					object op = row.Cells[varCount].Value;
					// The operator passed here is replaced right away by setOperator with the
					// cell's text.
					Constraint con = new Constraint(design, c, Operator.lessOrEqual, parse(row.Cells[varCount + 1].Value));
					con.setOperator(op == null ? operators[0] : op.ToString());
					list.Add(con);
				}
			}
			catch (FormatException ex)
			{
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			design.setConstraints(list);
			design.forceRegeneration(true);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
