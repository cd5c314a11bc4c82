/*
 * Builds the grid editor's small modal dialogs on one layout base. GridDialog.Add stacks each
 * control below the previous one and moves the shared `top` value down. OnLoad then places OK and
 * Cancel under the last control and sizes the form to fit, so every control has to be added in the
 * constructor, before the form loads. Most subclasses only collect input and expose it as
 * properties. frmAddRowSets is different: clicking OK creates one row range per category level,
 * both in the matrix and in the application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>A small modal dialog of the grid editor: its controls stacked from the top, then OK and Cancel.</summary>
    public class GridDialog : Form
    {
        /// <summary>
        /// The y coordinate where Add puts the next control. It starts at 12 and grows by each
        /// control's height plus an 8-pixel gap, and OnLoad uses its final value to place the
        /// buttons.
        /// </summary>
        protected int top = 12;
        /// <summary>
        /// Each button has its DialogResult set, so clicking it in a dialog shown with ShowDialog
        /// closes the form with that result without any handler.
        /// </summary>
        protected Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "btnOK" };
        protected Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "btnCancel" };

        public GridDialog(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // AcceptButton and CancelButton let Enter press OK and Escape press Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// A labelled control goes at x = 130, next to a label at x = 12 that is set 3 pixels lower
        /// to line up with the control's text. An unlabelled control goes at x = 12 and keeps its
        /// full width. For example, a 20-pixel-high control added at top 12 moves top to 40.
        /// </summary>
        protected T Add<T>(T control, string label) where T : Control
        {
            if (label != null)
                Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            control.Location = new Point(label != null ? 130 : 12, top);
            // Capping labelled controls at 140 pixels keeps them inside the 285-pixel client
            // width, because 130 + 140 = 270.
            if (control.Width > 140 && label != null) control.Width = 140;
            Controls.Add(control);
            top += control.Height + 8;
            return control;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs after the constructor has added all controls, so top is final here. For
            // example, with top = 40 the buttons sit at y = 48 and the client area is 85 pixels
            // high.
            btnOK.Location = new Point(110, top + 8);
            btnCancel.Location = new Point(195, top + 8);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            ClientSize = new Size(285, top + 45);
            // The base call raises Load, so any Load handler already sees the buttons and the
            // final size.
            base.OnLoad(e);
        }
    }

    /// <summary>How many rows or columns to add or insert (Count), starting at the number selected.</summary>
    public class frmInsertOption : GridDialog
    {
        private NumericUpDown nudCount;

        public frmInsertOption(string title, string what, int count) : base(title)
        {
            // The initializer sets Minimum and Maximum before Value, so Value is checked against
            // the final range. A selection of 0 or fewer still starts the box at 1.
            nudCount = Add(new NumericUpDown { Name = "nudCount", Minimum = 1, Maximum = 100000, Value = Math.Max(1, count) }, "Number of " + what);
        }

        public int Count
        {
            get { return (int)nudCount.Value; }
        }
    }

    /// <summary>Orders the header rows or columns a multi-key sort goes by (first key at the top).</summary>
    public class frmColumnsSort : GridDialog
    {
        /// <summary>A header row or column offered for sorting.</summary>
        public class HeaderInfo
        {
            public int Index;
            public string Name;

            public HeaderInfo(int index, string name)
            {
                Index = index;
                Name = name;
            }

            /// <summary>
            /// Index is 0-based, but the text shows it 1-based: Name "Column" with Index 3 reads
            /// "Column 4".
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0} {1}", Name, Index + 1);
            }
        }

        private ListBox lstHeaders;

        public frmColumnsSort() : base("Sort")
        {
            // Passing a null label keeps the list at x = 12 with its full 180-pixel width. The Up
            // and Down buttons are placed by hand beside the list and do not go through Add, so
            // they do not move top.
            lstHeaders = Add(new ListBox { Name = "lstHeaders", Width = 180, Height = 100 }, null);
            Button btnUp = new Button { Text = "Up", Location = new Point(200, 12), Width = 70 };
            Button btnDown = new Button { Text = "Down", Location = new Point(200, 42), Width = 70 };
            btnUp.Click += delegate { Move(-1); };
            btnDown.Click += delegate { Move(1); };
            Controls.Add(btnUp);
            Controls.Add(btnDown);
        }

        /// <summary>
        /// step is -1 for Up and +1 for Down. Moves with no selection or past either end are
        /// ignored. The item is removed and reinserted one place over, then selected again so
        /// repeated clicks keep moving it. Example: item 2 of 4 with step 1 ends at position 3.
        /// </summary>
        private void Move(int step)
        {
            int i = lstHeaders.SelectedIndex;
            if (i < 0 || i + step < 0 || i + step >= lstHeaders.Items.Count) return;
            object item = lstHeaders.Items[i];
            lstHeaders.Items.RemoveAt(i);
            lstHeaders.Items.Insert(i + step, item);
            lstHeaders.SelectedIndex = i + step;
        }

        /// <summary>
        /// GetColumns casts every item to HeaderInfo, so only HeaderInfo objects may be added here;
        /// any other item makes that cast throw.
        /// </summary>
        public void AddColumns(object header)
        {
            lstHeaders.Items.Add(header);
        }

        /// <summary>
        /// Returns each item's 0-based Index in the list's current order, so the item at the top
        /// becomes the first sort key.
        /// </summary>
        public int[] GetColumns()
        {
            int[] indices = new int[lstHeaders.Items.Count];
            for (int i = 0; i < indices.Length; i++)
                indices[i] = ((HeaderInfo)lstHeaders.Items[i]).Index;
            return indices;
        }
    }

    /// <summary>The rows/columns chosen by the Select Rows/Columns menus: the sample selection dialog.</summary>
    public class frmRowColSelection : frmSampleSelection
    {
        public frmRowColSelection(IApplication app, IMatrix mat) : base(app, mat)
        {
        }
    }

    /// <summary>A block of cells by its row and column ranges ("1-3,5"); RowRange and ColRange are 0-based.</summary>
    public class frmRangeSelection : GridDialog
    {
        private RangeParserControl rngRows;
        private RangeParserControl rngCols;

        public frmRangeSelection(IApplication app, IMatrix mat) : base("Range Selection")
        {
            // Both boxes accept 1-based numbers from 1 to the matrix size and start with the whole
            // axis, for example "1-12" for 12 rows.
            rngRows = Add(new RangeParserControl { Name = "rngRows", MinValue = 1, MaxValue = (int)mat.GetSize(0), Text = "1-" + mat.GetSize(0) }, "&Rows");
            rngCols = Add(new RangeParserControl { Name = "rngCols", MinValue = 1, MaxValue = (int)mat.GetSize(1), Text = "1-" + mat.GetSize(1) }, "&Columns");
        }

        public List<int> RowRange
        {
            get { return RangeParserControl.GetList(rngRows.Text); }
        }

        public List<int> ColRange
        {
            get { return RangeParserControl.GetList(rngCols.Text); }
        }
    }

    /// <summary>Go to a 1-based row and column; a row or column selection moves only along its own axis.</summary>
    public class frmGoTo : GridDialog
    {
        public IApplication app;
        private NumericUpDown nudRow;
        private NumericUpDown nudColumn;

        public frmGoTo(int rows, int columns, int currentRow, int currentColumn) : base("Go To")
        {
            // The starting position is clamped into 1..rows: a current row of 0 starts at 1, and a
            // current row of 50 with 30 rows starts at 30. Maximum is set before Value so the
            // clamped value is accepted.
            nudRow = Add(new NumericUpDown { Name = "nudRow", Minimum = 1, Maximum = rows, Value = Math.Min(rows, Math.Max(1, currentRow)) }, "&Row");
            nudColumn = Add(new NumericUpDown { Name = "nudColumn", Minimum = 1, Maximum = columns, Value = Math.Min(columns, Math.Max(1, currentColumn)) }, "&Column");
        }

        /// <summary>
        /// Write-only property. A Row selection disables the column box, a Column selection
        /// disables the row box, and any other type leaves both enabled. Disabled boxes still
        /// return their values.
        /// </summary>
        public SelectionType SelectionType
        {
            set
            {
                nudColumn.Enabled = value != SelectionType.Row;
                nudRow.Enabled = value != SelectionType.Column;
            }
        }

        public int Row
        {
            get { return (int)nudRow.Value; }
        }

        public int Column
        {
            get { return (int)nudColumn.Value; }
        }
    }

    /// <summary>Whether deleting a cell selection removes its rows or its columns.</summary>
    public class frmDeleteDialog : GridDialog
    {
        private RadioButton rbtnRows;

        public frmDeleteDialog() : base("Delete")
        {
            // Both radio buttons sit in the same form, so checking one unchecks the other. That is
            // why only the rows button is kept in a field and read by DeletionType.
            rbtnRows = Add(new RadioButton { Name = "rbtnRows", Text = "Delete entire &rows", Checked = true, AutoSize = true }, null);
            Add(new RadioButton { Name = "rbtnColumns", Text = "Delete entire &columns", AutoSize = true }, null);
        }

        public SelectionType DeletionType
        {
            get { return rbtnRows.Checked ? SelectionType.Row : SelectionType.Column; }
        }
    }

    /// <summary>
    /// Groups the rows of the matrix in the active viewer by the levels of one of its category
    /// columns: one row set per level.
    /// </summary>
    public class frmAddRowSets : GridDialog
    {
        private IApplication app;
        private IMatrix mat;
        private ComboBox cmbColumn;

        /// <summary>
        /// Starts at the workspace's active control and steps into its first child at each level
        /// until it finds an IMatrixViewer. If none is found, mat stays null, no columns are listed
        /// and OK stays disabled.
        /// </summary>
        public frmAddRowSets(IApplication app) : base("Group Rows")
        {
            this.app = app;
            IMatrixViewer viewer = null;
            for (Control c = app.GetWorkspace().GetActiveControl(); c != null && viewer == null; c = c.Controls.Count > 0 ? c.Controls[0] : null)
                viewer = c as IMatrixViewer;
            mat = viewer == null ? null : viewer.GetMatrix();
            cmbColumn = Add(new ComboBox { Name = "cmbColumn", DropDownStyle = ComboBoxStyle.DropDownList }, "&Category column");
            for (int j = 0; mat != null && j < mat.GetSize(1); j++)
            {
                if (mat.GetColumnDataType(j) == DataType.Category)
                    cmbColumn.Items.Add(new frmColumnsSort.HeaderInfo(j, "Column"));
            }
            // OK is enabled only when at least one category column exists, so OnOK always has a
            // selected item to read.
            btnOK.Enabled = cmbColumn.Items.Count > 0;
            if (btnOK.Enabled) cmbColumn.SelectedIndex = 0;
            btnOK.Click += OnOK;
        }

        /// <summary>
        /// GetCategory fills levels with the column's levels and rows with each row's level index.
        /// For each level, the rows with that index are collected and saved as a named row range.
        /// Example: rows {0, 1, 0, 2} give level 0 the rows {0, 2}, level 1 {1} and level 2 {3}. A
        /// level with no rows creates no range.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            int column = ((frmColumnsSort.HeaderInfo)cmbColumn.SelectedItem).Index;
            List<Category> levels = null;
            int[] rows = null;
            mat.GetCategory(column, ref levels, ref rows);
            for (int level = 0; level < levels.Count; level++)
            {
                List<int> members = new List<int>();
                for (int i = 0; i < rows.Length; i++)
                    if (rows[i] == level) members.Add(i);
                if (members.Count == 0) continue;
                MatrixRangeAbstract range = new MatrixRowRange();
                range.Name = levels[level].Label;
                range.Range = RangeParserControl.GetRangeString(members);
                mat.AddRange(range);
                app.AddMatrixRange(range);
            }
        }
    }
}
