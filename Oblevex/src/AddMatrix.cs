/*
 * Collects a name and row and column counts in a small modal dialog and turns them into a new
 * matrix of type Double.
 */
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>Insert | Data Matrix: name and size of a new, empty numeric matrix.</summary>
    public class AddMatrix : Form
    {
        private IApplication app;
        private TextBox txtName;
        private NumericUpDown nudRows, nudColumns;

        /// <summary>
        /// app is stored but not read by anything in this class.
        /// </summary>
        public AddMatrix(IApplication app)
        {
            this.app = app;
            Text = "Create Data Matrix";
            ClientSize = new Size(300, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            txtName = new TextBox { Left = 100, Top = 10, Width = 188, Text = "Data Matrix" };
            // Both counts are limited to 1 through 1000000 and start at 10, so the matrix is never
            // zero-sized.
            nudRows = new NumericUpDown { Left = 100, Top = 40, Width = 80, Minimum = 1, Maximum = 1000000, Value = 10 };
            nudColumns = new NumericUpDown { Left = 100, Top = 70, Width = 80, Minimum = 1, Maximum = 1000000, Value = 10 };
            // Each button's DialogResult closes the modal dialog with that result, so no click
            // handlers are needed.
            Button ok = new Button { Text = "OK", Left = 132, Top = 106, Width = 75, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 213, Top = 106, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] {
                new Label { Text = "Name:", Left = 10, Top = 13, Width = 85 }, txtName,
                new Label { Text = "Rows:", Left = 10, Top = 43, Width = 85 }, nudRows,
                new Label { Text = "Columns:", Left = 10, Top = 73, Width = 85 }, nudColumns, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Builds a new matrix on every call from the current control values; the name is taken as
        /// typed and may be empty.
        /// </summary>
        public IMatrix GetMatrix()
        {
            return new Matrix(txtName.Text, DataType.Double, new long[] { (long)nudRows.Value, (long)nudColumns.Value });
        }
    }
}
