using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>How a text search matches a cell (GridEditor.Find): at its start, end, whole text, or anywhere.</summary>
    public static class SearchCriteria
    {
        public const int Start = 0, End = 1, Exact = 2, Contains = 3;
    }

    /// <summary>The search starts with the text criterion the panel opens with.</summary>
    public static class SearchEnum
    {
        public const int IgnoreNa = SearchCriteria.Start;
    }

    /// <summary>Order of a search walk (GridEditor.FindNext): 0 along each row, 1 down each column.</summary>
    public static class SearchDirection
    {
        public const int Rowise = 0, Columnwise = 1;
    }

    /// <summary>Modes of ucGridEditor.Mode (an int, the grid's GridMode).</summary>
    public static class EditMode
    {
        public const int Editor = (int)GridMode.Editor, LayerImport = (int)GridMode.Viewer;
    }

    /// <summary>
    /// The find panel's options: match case, entire cell, search only the selection, the text
    /// criterion and the search direction. Match case and the criterion apply to text searches only.
    /// </summary>
    public class ucAdvanceMode : UserControl
    {
        private CheckBox chkMatchCase = new CheckBox { Text = "Match &case", Location = new Point(8, 4), AutoSize = true };
        private CheckBox chkEntireCell = new CheckBox { Text = "Match &entire cell", Location = new Point(8, 26), AutoSize = true };
        private CheckBox chkSelection = new CheckBox { Text = "Search in &selection", Location = new Point(8, 48), AutoSize = true };
        private ComboBox cmbCriteria = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(8, 72), Width = 130 };
        private ComboBox cmbDirection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(146, 72), Width = 130 };

        public event EventHandler RestrictedSelectionChanged;

        public ucAdvanceMode()
        {
            cmbCriteria.Items.AddRange(new object[] { "Starts with", "Ends with", "Exact", "Contains" });
            cmbDirection.Items.AddRange(new object[] { "By rows", "By columns" });
            cmbCriteria.SelectedIndex = 0;
            cmbDirection.SelectedIndex = 0;
            // The checkbox itself is the sender, as ucGridEditor reads its Checked state.
            chkSelection.CheckedChanged += delegate(object s, EventArgs e) { if (RestrictedSelectionChanged != null) RestrictedSelectionChanged(s, e); };
            // An entire-cell match is the exact criterion.
            chkEntireCell.CheckedChanged += delegate { if (chkEntireCell.Checked) cmbCriteria.SelectedIndex = MatrixViewer.SearchCriteria.Exact; };
            Controls.AddRange(new Control[] { chkMatchCase, chkEntireCell, chkSelection, cmbCriteria, cmbDirection });
        }

        [DefaultValue(false)]
        public bool IsMatchCase
        {
            get { return chkMatchCase.Checked; }
            set { chkMatchCase.Checked = value; }
        }

        [DefaultValue(false)]
        public bool IsEntireCell
        {
            get { return chkEntireCell.Checked; }
            set { chkEntireCell.Checked = value; }
        }

        [DefaultValue(false)]
        public bool IsRestrictedToSelection
        {
            get { return chkSelection.Checked; }
            set { chkSelection.Checked = value; }
        }

        /// <summary>Text searches offer match case and the criterion; numbers and dates match whole cells.</summary>
        public bool IsTextMode
        {
            set
            {
                chkMatchCase.Enabled = value;
                cmbCriteria.Enabled = value;
                chkEntireCell.Enabled = value;
            }
        }

        public int SearchCriteria
        {
            get { return cmbCriteria.SelectedIndex; }
            set { cmbCriteria.SelectedIndex = value; }
        }

        public int SearchDirection
        {
            get { return cmbDirection.SelectedIndex; }
            set { cmbDirection.SelectedIndex = value; }
        }
    }

    /// <summary>
    /// Find a number range: Values are { maximum, minimum, replace with }, the order
    /// GridEditor.FindNextWithRange takes them in. Save keeps the entered values in each box's
    /// drop-down history.
    /// </summary>
    public class ucNumericRangeFinder : UserControl
    {
        protected ComboBox[] boxes = new ComboBox[3];

        public ucNumericRangeFinder()
        {
            string[] labels = { "&Minimum", "Ma&ximum", "Replace &with" };
            string[] names = { "cmbMinimum", "cmbMaximum", "cmbReplaceWith" };
            for (int i = 0; i < 3; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(8, 8 + 30 * i), Size = new Size(80, 21), TextAlign = ContentAlignment.MiddleLeft });
                boxes[i] = new ComboBox { Name = names[i], Location = new Point(92, 8 + 30 * i), Width = 190, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
                Controls.Add(boxes[i]);
            }
        }

        public virtual string[] Values
        {
            get { return new string[] { boxes[1].Text, boxes[0].Text, boxes[2].Text }; }
        }

        public void Save()
        {
            foreach (ComboBox box in boxes)
            {
                if (box.Text.Length > 0 && !box.Items.Contains(box.Text))
                    box.Items.Insert(0, box.Text);
            }
        }
    }

    /// <summary>
    /// Find a date range: Values are { to, from, replace with } (latest first, as
    /// GridEditor.FindNextWithRange takes them), written in DisplayFormat.
    /// </summary>
    public class ucDateTimeRangeFinder : UserControl
    {
        private DateTimePicker[] pickers = new DateTimePicker[3];

        public ucDateTimeRangeFinder()
        {
            string[] labels = { "&From", "&To", "Replace &with" };
            for (int i = 0; i < 3; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(8, 8 + 30 * i), Size = new Size(80, 21), TextAlign = ContentAlignment.MiddleLeft });
                pickers[i] = new DateTimePicker { Location = new Point(92, 8 + 30 * i), Width = 190, Format = DateTimePickerFormat.Custom, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
                Controls.Add(pickers[i]);
            }
        }

        public string DisplayFormat
        {
            get { return pickers[0].CustomFormat ?? string.Empty; }
            set { foreach (DateTimePicker p in pickers) p.CustomFormat = value; }
        }

        public string[] Values
        {
            get
            {
                string format = string.IsNullOrEmpty(DisplayFormat) ? null : DisplayFormat;
                return new string[] { pickers[1].Value.ToString(format), pickers[0].Value.ToString(format), pickers[2].Value.ToString(format) };
            }
        }
    }
}
