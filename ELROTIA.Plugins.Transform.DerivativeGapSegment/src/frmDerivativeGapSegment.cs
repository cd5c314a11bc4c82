/*
 * Provides the dialog for a gap-segment derivative. Load connects the data selector and the
 * parameter controls to ValidateUserInput. That method runs GetError, enables OK only when there
 * are no errors, shows the error as a tooltip, and rebuilds the preview while Preview is checked.
 * GetError also stores the current selection in selectedMatrix, and PerformGapSegmentTransform
 * depends on that. The transform must therefore call GetError before it passes the selection to
 * the wrapper. The transform fills transformedData for the lower plot and OutputMatrix for the
 * caller, stamps pretreatment metadata on the result, and OK only writes an audit entry before
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Gap-segment derivative dialog: data selection, derivative order (1-4), gap and segment
    /// size, and a preview of the original and transformed spectra.
    /// </summary>
    public class frmDerivativeGapSegment : Form
    {
        private IApplication app;
        /// <summary>
        /// Used as the name suffix, in the TRANS metadata and in the audit text.
        /// </summary>
        private string transformation = "GapSegment";
        private string creator;
        private string version;
        private DerivativeGapSegmentWrapper wrapper = new DerivativeGapSegmentWrapper();
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;
        private IMatrix inputMatrix;
        /// <summary>
        /// Set as a side effect of every GetError call and set to null when a transform is
        /// rejected.
        /// </summary>
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;
        /// <summary>
        /// The derived selection alone. It is shown in the lower preview plot and becomes the
        /// output when no range narrows the table.
        /// </summary>
        private IMatrix transformedData;

        private UnscDataSelector unscDataSelector = new UnscDataSelector();
        private ComboBox cmbDerivativeOrder = new ComboBox();
        private NumericControl nupdnGapSize = new NumericControl();
        private NumericControl nupdnSegmentSize = new NumericControl();
        private CheckBox chkPreview = new CheckBox();
        private TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
        private GroupBox grpOriginalSpectra = new GroupBox();
        private GroupBox grpTransformedSpectra = new GroupBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public IMatrix OutputMatrix
        {
            get { return outputMatrix; }
        }

        public bool WasPreviewChecked
        {
            get { return chkPreview.Checked; }
        }

        private int DerivativeOrder
        {
            // The items "1" to "4" start at index 0, so the order runs from 1 to 4.
            get { return cmbDerivativeOrder.SelectedIndex + 1; }
        }

        public frmDerivativeGapSegment(IApplication mainApp, int variableCount, string Creator, string Version)
        {
            app = mainApp;
            creator = Creator;
            version = Version;
            InitializeComponent();
            // Each viewer is cast both to IMatrixViewer and to Control, so the "line" plug-in has
            // to be both.
            plotControlForOriginalSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            plotControlForTransformedSpectra = (IMatrixViewer)app.GetPluginManager().GetPluginByNickName("line");
            foreach (IMatrixViewer viewer in new IMatrixViewer[] { plotControlForOriginalSpectra, plotControlForTransformedSpectra })
            {
                viewer.SetReadonly(true);
                ((Control)viewer).Dock = DockStyle.Fill;
            }
            grpOriginalSpectra.Controls.Add((Control)plotControlForOriginalSpectra);
            grpTransformedSpectra.Controls.Add((Control)plotControlForTransformedSpectra);
        }

        private void InitializeComponent()
        {
            Text = "Gap-Segment Derivative";
            Name = "frmDerivativeGapSegment";
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            KeyPreview = true;
            ClientSize = new Size(432, 215);
            MinimumSize = new Size(448, 254);

            unscDataSelector.Location = new Point(11, 8);
            unscDataSelector.Size = new Size(410, 80);
            unscDataSelector.GroupText = "Data";

            GroupBox grpParameters = new GroupBox();
            grpParameters.Text = "Parameters";
            grpParameters.Location = new Point(11, 92);
            grpParameters.Size = new Size(410, 84);
            cmbDerivativeOrder.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDerivativeOrder.Items.AddRange(new object[] { "1", "2", "3", "4" });
            cmbDerivativeOrder.SelectedIndex = 0;
            AddRow(grpParameters, "&Derivative order", cmbDerivativeOrder, 10, 22);
            nupdnGapSize.Minimum = 0;
            nupdnGapSize.Maximum = 1000;
            nupdnGapSize.Value = 1;
            AddRow(grpParameters, "&Gap size", nupdnGapSize, 10, 52);
            nupdnSegmentSize.Minimum = 1;
            nupdnSegmentSize.Maximum = 1000;
            nupdnSegmentSize.Value = 1;
            AddRow(grpParameters, "&Segment size", nupdnSegmentSize, 210, 52);

            chkPreview.Text = "&Preview result";
            chkPreview.Location = new Point(11, 182);
            chkPreview.AutoSize = true;

            tableLayoutPanel1.Location = new Point(11, 209);
            tableLayoutPanel1.Size = new Size(410, 250);
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            grpOriginalSpectra.Text = "Original Spectra";
            grpOriginalSpectra.Dock = DockStyle.Fill;
            grpTransformedSpectra.Text = "Transformed Spectra";
            grpTransformedSpectra.Dock = DockStyle.Fill;
            tableLayoutPanel1.Controls.Add(grpOriginalSpectra, 0, 0);
            tableLayoutPanel1.Controls.Add(grpTransformedSpectra, 0, 1);
            tableLayoutPanel1.Visible = false;

            btnOK.Text = "&OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Location = new Point(265, 182);
            btnCancel.Text = "&Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Location = new Point(346, 182);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { unscDataSelector, grpParameters, chkPreview, tableLayoutPanel1, btnOK, btnCancel });

            Load += frmDerivativeGapSegment_Load;
            Shown += delegate { ValidateUserInput(); };
            KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.F1) ShowHelp(); };
            btnOK.Click += btnOK_Click;
            chkPreview.CheckedChanged += chkPreview_CheckedChanged;
        }

        private static void AddRow(Control parent, string label, Control input, int x, int y)
        {
            Label lbl = new Label();
            lbl.Text = label;
            lbl.AutoSize = true;
            lbl.Location = new Point(x, y + 3);
            // The label sits at x and 3 pixels lower, to line up with the input. The input starts
            // 100 pixels to the right.
            input.Location = new Point(x + 100, y);
            input.Size = new Size(80, 20);
            parent.Controls.Add(lbl);
            parent.Controls.Add(input);
        }

        private void frmDerivativeGapSegment_Load(object sender, EventArgs e)
        {
            // With no project open, the selector and OK start disabled.
            if (app.GetProject() != null)
            {
                unscDataSelector.Initialize(app);
            }
            else
            {
                unscDataSelector.Enabled = false;
                btnOK.Enabled = false;
            }
            // The first check runs from the Shown handler. These handlers run every later check.
            unscDataSelector.RangeSelectionChanged += delegate { ValidateUserInput(); };
            cmbDerivativeOrder.SelectedIndexChanged += delegate { ValidateUserInput(); };
            nupdnGapSize.ValueChanged += delegate { ValidateUserInput(); };
            nupdnSegmentSize.ValueChanged += delegate { ValidateUserInput(); };
        }

        /// <summary>
        /// The rules of the automatic path (DerivativeGapSegment): at least 5 numeric variables
        /// without missing values, an odd gap for orders 1 and 3, an odd segment for orders 2 and 4,
        /// and gap + segment at most variables / (order + 1). Returns null when all hold.
        /// </summary>
        private string GetError(out Control control)
        {
            // Errors about the selection or the column count point the tooltip at the selector.
            control = unscDataSelector;
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            if (selectedMatrix == null)
                return "There are not enough samples/variables to perform Gap-Segment derivation";
            if (!Matrix.IsDouble(selectedMatrix) || Matrix.IsMissing(selectedMatrix))
                return "The selection has non-numeric data or missing values.\nGap-Segment derivation cannot be performed on this data.";
            long columns = selectedMatrix.GetSize(1);
            if (columns < 5)
                return "You must select at least 5 variables\nto perform Gap-Segment derivation.";
            int order = DerivativeOrder, gap = (int)nupdnGapSize.Value, segment = (int)nupdnSegmentSize.Value;
            // Odd orders require an odd gap: for order 1, a gap of 2 is rejected and a gap of 1
            // passes.
            if (order % 2 == 1 && gap % 2 == 0)
            {
                control = nupdnGapSize;
                return "Gap size should be an odd number for first and third order derivative.";
            }
            if (order % 2 == 0 && segment % 2 == 0)
            {
                control = nupdnSegmentSize;
                return "Segment size should be an odd number for second and fourth order derivative.";
            }
            // Integer division applies. With 20 columns and order 1 the limit is 10, so gap 3 plus
            // segment 7 passes. With 5 columns and order 4 the limit is 1, so only gap 0 with
            // segment 1 fits.
            if (gap + segment > columns / (order + 1))
            {
                control = nupdnSegmentSize;
                return "Segment size + gap size should be less than or equal to\n(Number of Variables)/(Derivative Order + 1)";
            }
            return null;
        }

        private void ValidateUserInput()
        {
            Control control;
            string error = GetError(out control);
            btnOK.Enabled = error == null;
            if (error != null)
            {
                unscToolTipControl.Show(control, 1, error, "Error", ToolTipIcon.Error);
            }
            // The preview runs even for invalid input. In that case the transform leaves the data
            // null and both plots receive null.
            if (chkPreview.Checked)
            {
                RefreshPreview();
            }
        }

        private void RefreshPreview()
        {
            Cursor.Current = Cursors.WaitCursor;
            app.SetStatusBarText("Applying Gap Segment Derivative on data, please wait...", 0);
            app.Refresh();
            PerformGapSegmentTransform();
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
            plotControlForTransformedSpectra.SetMatrix(transformedData);
            app.SetStatusBarText("", 0);
            app.Refresh();
        }

        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            tableLayoutPanel1.Visible = chkPreview.Checked;
            // Adds 270 pixels to the minimum height while the preview is shown, e.g. 254 + 270 =
            // 524.
            Height = MinimumSize.Height + (chkPreview.Checked ? 270 : 0);
            if (chkPreview.Checked)
            {
                RefreshPreview();
            }
        }

        /// <summary>
        /// Derives the selection; OutputMatrix is the whole input table with the selected block
        /// replaced (or the result itself when nothing narrower than the table is selected), or
        /// null when the settings are invalid.
        /// </summary>
        public void PerformGapSegmentTransform()
        {
            Control control;
            inputMatrix = unscDataSelector.GetMatrix();
            // These are cleared first, so a rejected call leaves OutputMatrix null instead of
            // holding an earlier result.
            transformedData = null;
            outputMatrix = null;
            // This call also refreshes selectedMatrix from the selector before the derivative uses
            // it.
            if (GetError(out control) != null)
            {
                selectedMatrix = null;
                return;
            }
            transformedData = wrapper.DerivativeGapSegment(selectedMatrix, DerivativeOrder, (int)nupdnGapSize.Value, (int)nupdnSegmentSize.Value);
            Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
            Matrix.CopyRowHeaders(selectedMatrix, transformedData);

            // With no row or column range, the derived data becomes the output and receives every
            // input metadata entry except "internalname".
            if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
            {
                outputMatrix = transformedData;
                Dictionary<string, string> metadata = inputMatrix.GetAllMetadata();
                foreach (string key in metadata.Keys)
                {
                    if (key.CompareTo("internalname") != 0)
                        outputMatrix.SetMetadata(key, metadata[key]);
                }
            }
            else
            {
                // The full index lists from GetRange place the derived block in a copy of the
                // input.
                outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, GetRange(0), GetRange(1));
            }
            outputMatrix.SetName(inputMatrix.GetName() + "_GapSegment");
            SetAllMetadata();
        }

        /// <summary>
        /// Selected zero-based indices of a dimension; every index when no range is selected.
        /// </summary>
        private List<int> GetRange(int dim)
        {
            MatrixRangeAbstract range = dim == 0 ? (MatrixRangeAbstract)unscDataSelector.SelectedRowRange : unscDataSelector.SelectedColumnRange;
            if (range != null)
                return range.GetList();
            List<int> all = new List<int>();
            // No range means every index from 0 to size minus 1.
            for (int i = 0; i < inputMatrix.GetSize(dim); i++)
                all.Add(i);
            return all;
        }

        private string RangeText(int dim)
        {
            MatrixRangeAbstract range = dim == 0 ? (MatrixRangeAbstract)unscDataSelector.SelectedRowRange : unscDataSelector.SelectedColumnRange;
            // The range is shown one-based in full when nothing is selected, e.g. "1-100" for 100
            // columns.
            return range == null ? "1-" + inputMatrix.GetSize(dim) : range.Range;
        }

        private void SetAllMetadata()
        {
            // In the no-range branch, numpretreat comes from the input metadata copied earlier, so
            // the count continues from the input's.
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            Dictionary<string, string> metadata = outputMatrix.GetAllMetadata();
            int count = 1;
            // An existing "2" becomes 3. A missing key leaves the count at 1.
            if (metadata != null && metadata.ContainsKey("numpretreat") && int.TryParse(metadata["numpretreat"], out count))
                count++;
            outputMatrix.SetMetadata("numpretreat", count.ToString());
            string parameters = "Derivative Order : " + DerivativeOrder + ", Gap Size : " + nupdnGapSize.Value + ", Segment Size : " + nupdnSegmentSize.Value;
            // Stored under a numbered key such as "pretreatment3". It records the ranges, the
            // input size and all three settings.
            outputMatrix.SetMetadata("pretreatment" + count, "TRANS=" + transformation + ";CREATOR=" + creator + ";VERSION=" + version
                + ";ROWRANGE=" + RangeText(0) + ";COLRANGE=" + RangeText(1)
                + ";ROWS=" + inputMatrix.GetSize(0) + ";COLS=" + inputMatrix.GetSize(1)
                + ";DERIVORDER=" + DerivativeOrder + ";GAPSIZE=" + nupdnGapSize.Value + ";SEGSIZE=" + nupdnSegmentSize.Value
                + ";URS=" + parameters);
            outputMatrix.SetMetadata("origin", "Name : " + outputMatrix.GetName() + Environment.NewLine
                + "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine
                + "Created : " + DateTime.Now.ToString() + Environment.NewLine
                + "Applied Transformation : " + transformation + Environment.NewLine
                + parameters.Replace(", ", Environment.NewLine) + Environment.NewLine);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // OK does not compute anything. OutputMatrix keeps whatever the last
            // PerformGapSegmentTransform call left, e.g. from the preview.
            inputMatrix = unscDataSelector.GetMatrix();
            if (inputMatrix != null)
            {
                app.Audit("Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\""
                    + ";Row range : " + RangeText(0) + ";Column range : " + RangeText(1)
                    + ";Derivative Order : " + DerivativeOrder + ";Gap Size : " + nupdnGapSize.Value
                    + ";Segment Size : " + nupdnSegmentSize.Value);
            }
            // Set explicitly so the dialog closes with OK after the audit entry.
            DialogResult = DialogResult.OK;
        }

        private void ShowHelp()
        {
            app.ShowHelp(@"Transform\Derivatives\Gap-Segment", "transformationdlg.htm");
        }
    }
}
