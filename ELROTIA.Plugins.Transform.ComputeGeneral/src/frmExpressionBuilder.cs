/*
 * Shows a dialog that fills a target drop-down and a variables list with names made from one
 * prefix plus one-based numbers, chosen by the element type and the matrix size or header count.
 * Double-clicking a variable or function, or clicking an operator button, inserts that text at the
 * caret of the expression box. OK is enabled only while the expression has non-blank text, and
 * ExpressionText joins the chosen target and the expression.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Builds a Compute General formula "target=expression" from lists: the target row, column
    /// or header line, the variables it may use, operators and functions. elementType: 0 samples
    /// (S), 1 variables (V), 2 all columns (X), 3 row headers (RH), 4 column headers (CH);
    /// listRange holds the zero-based rows or columns offered as targets for types 0 and 1.
    /// </summary>
    public class frmExpressionBuilder : Form
    {
        private IApplication app;
        private ComboBox cmbTarget = new ComboBox();
        private TextBox txtExpression = new TextBox();
        private ListBox lstVariables = new ListBox();
        private ListBox lstFunctions = new ListBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        /// <summary>
        /// The formula as "target=expression", e.g. "V6=V3+V4".
        /// </summary>
        public string ExpressionText
        {
            // With no target selected the result starts with "=", e.g. "=V3+V4".
            get { return cmbTarget.Text + "=" + txtExpression.Text; }
        }

        public frmExpressionBuilder(IApplication app, IMatrix matrix, int elementType, List<int> listRange)
        {
            this.app = app;
            InitializeComponent();

            string prefix;
            int variableCount;
            // Any elementType outside 0 to 3 is treated as column headers.
            switch (elementType)
            {
                case 0: prefix = frmComputeGeneral.ROWSTRING; variableCount = (int)matrix.GetSize(0); break;
                case 1: prefix = frmComputeGeneral.COLUMNSTRING; variableCount = (int)matrix.GetSize(1); break;
                case 2: prefix = frmComputeGeneral.ALLSTRING; variableCount = 0; break;
                case 3: prefix = frmComputeGeneral.ROWHEADERSTRING; variableCount = matrix.GetHeaderCount(0); break;
                default: prefix = frmComputeGeneral.COLUMNHEADRSTRING; variableCount = matrix.GetHeaderCount(1); break;
            }

            // All columns has no numbered items, so the bare prefix is the only target and the
            // only variable.
            if (elementType == 2)
            {
                cmbTarget.Items.Add(prefix);
                lstVariables.Items.Add(prefix);
            }
            else
            {
                if ((elementType == 0 || elementType == 1) && listRange != null)
                {
                    // Zero-based indices are shown one-based, so index 2 with prefix "V" becomes
                    // "V3".
                    foreach (int index in listRange) cmbTarget.Items.Add(prefix + (index + 1));
                }
                else
                {
                    for (int i = 0; i < variableCount; i++) cmbTarget.Items.Add(prefix + (i + 1));
                }
                // The variables list always offers every row or column, even when listRange
                // narrows the targets.
                for (int i = 0; i < variableCount; i++) lstVariables.Items.Add(prefix + (i + 1));
            }
            // Leaves the drop-down empty when there are no items, e.g. a variableCount of 0.
            if (cmbTarget.Items.Count > 0) cmbTarget.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            Text = "Expression Builder";
            Name = "frmExpressionBuilder";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(430, 330);

            Label lblTarget = new Label { Text = "&Target", AutoSize = true, Location = new Point(10, 13) };
            cmbTarget.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTarget.Location = new Point(80, 10);
            cmbTarget.Size = new Size(100, 21);
            Label lblExpression = new Label { Text = "&Expression", AutoSize = true, Location = new Point(10, 43) };
            txtExpression.Location = new Point(80, 40);
            txtExpression.Size = new Size(340, 20);
            txtExpression.TextChanged += delegate { btnOK.Enabled = txtExpression.Text.Trim().Length > 0; };

            Label lblVariables = new Label { Text = "&Variables", AutoSize = true, Location = new Point(10, 75) };
            lstVariables.Location = new Point(10, 93);
            lstVariables.Size = new Size(130, 190);
            lstVariables.DoubleClick += delegate { Insert(lstVariables.SelectedItem as string); };
            Label lblFunctions = new Label { Text = "&Functions", AutoSize = true, Location = new Point(150, 75) };
            lstFunctions.Location = new Point(150, 93);
            lstFunctions.Size = new Size(130, 190);
            lstFunctions.Items.AddRange(new object[] { "abs(", "sqrt(", "exp(", "ln(", "log(", "sin(", "cos(", "tan(", "pow(", "min(", "max(" });
            lstFunctions.DoubleClick += delegate { Insert(lstFunctions.SelectedItem as string); };

            Controls.AddRange(new Control[] { lblTarget, cmbTarget, lblExpression, txtExpression, lblVariables, lstVariables, lblFunctions, lstFunctions });
            string[] operators = { "+", "-", "*", "/", "^", "(", ")", "," };
            for (int i = 0; i < operators.Length; i++)
            {
                Button button = new Button { Text = operators[i], Size = new Size(30, 25), Location = new Point(295 + (i % 4) * 31, 93 + (i / 4) * 30) };
                string op = operators[i];
                button.Click += delegate { Insert(op); };
                Controls.Add(button);
            }

            btnOK.Text = "&OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(264, 295);
            btnOK.Enabled = false;
            btnCancel.Text = "&Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(345, 295);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            HelpRequested += delegate { app.ShowHelp("Transform\\Compute General", "transformationdlg.htm"); };
        }

        /// <summary>
        /// Puts text at the caret of the expression box.
        /// </summary>
        private void Insert(string item)
        {
            // A double-click with no list item selected passes null, which is ignored here.
            if (string.IsNullOrEmpty(item)) return;
            int at = txtExpression.SelectionStart;
            txtExpression.Text = txtExpression.Text.Insert(at, item);
            // Setting Text moves the caret, so it is put back after the insert: with the caret at
            // 3, inserting "sqrt(" puts it at 8.
            txtExpression.SelectionStart = at + item.Length;
            txtExpression.Focus();
        }
    }
}
