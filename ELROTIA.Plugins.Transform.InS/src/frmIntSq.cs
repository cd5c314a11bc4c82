/*
 * A dialog that collects a numeric data selection and a checked list of product terms, then
 * exposes them through properties the caller reads after a DialogResult of OK. FillTerms rebuilds
 * termPairs and lstTerms in parallel, so the index of an item in the list is also its index in
 * termPairs. Validation runs when the dialog is shown, when the range changes and after each check
 * change, and it keeps OK disabled while there is an error. btnOK_Click turns the checked items
 * into TermsMatrix and HeaderTerms and writes an audit line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Dialog of the interaction and square effects transform: picks the data (matrix, row and
    /// column ranges), the terms to add (every pair of selected variables as an interaction
    /// "A*B", every variable as a square "A**2") and whether to rescale, and hands them to InS.
    /// </summary>
    public class frmIntSq : Form
    {
        private IApplication app;
        private IMatrix inputMatrix;
        private IMatrix selectedMatrix;
        private IMatrix termsMatrix;
        /// <summary>
        /// Null until OK is clicked; after that it holds one header array per checked term, in the
        /// same order as the rows of TermsMatrix.
        /// </summary>
        private List<object[]> headerTerms;
        private MatrixRowRange selectedRowRange;
        private MatrixColumnRange selectedColumnRange;

        /// <summary>
        /// Column pair (0-based in the selection) of each item of lstTerms.
        /// </summary>
        private List<int[]> termPairs = new List<int[]>();

        /// <summary>
        /// The control that carries the current validation error, or null when the input is valid;
        /// ValidateUserInput only re-evaluates when this is null, so callers clear it first.
        /// </summary>
        private Control hHnd;
        private string errorText = string.Empty;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();

        private UnscDataSelector unscDataSelector;
        private GroupBox grpTerms;
        private CheckedListBox lstTerms;
        private CheckBox chkRescale;
        private Button btnOK;
        private Button btnCancel;

        public frmIntSq(IApplication app)
        {
            InitializeComponent();
            this.app = app;
        }

        public IMatrix InputMatrix { get { return inputMatrix; } }
        public IMatrix SelectedMatrix { get { return selectedMatrix; } }

        /// <summary>
        /// One row per chosen term holding its two 0-based column indices in SelectedMatrix
        /// (equal for a square).
        /// </summary>
        public IMatrix TermsMatrix { get { return termsMatrix; } }
        public bool Rescale { get { return chkRescale.Checked; } }

        /// <summary>
        /// The column headers of each term, indexed by term and then by header row.
        /// </summary>
        public List<object[]> HeaderTerms { get { return headerTerms; } }
        public MatrixRowRange SelectedrowRange { get { return selectedRowRange; } }
        public MatrixColumnRange SelectedcolumnRange { get { return selectedColumnRange; } }

        private void OnLoad(object sender, EventArgs e)
        {
            if (app.GetProject() != null)
            {
                unscDataSelector.Initialize(app);
            }
            else
            {
                unscDataSelector.Enabled = false;
                btnOK.Enabled = false;
            }
            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
        }

        private void OnShown(object sender, EventArgs e)
        {
            // The selection has to be read before FillTerms, because FillTerms builds the list
            // from selectedMatrix.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            FillTerms();
            ValidateUserInput();
        }

        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // Only a column range change rebuilds the list; other range changes keep the current
            // terms and their check marks.
            if (selectedRange is MatrixColumnRange)
                FillTerms();
            hHnd = null;
            ValidateUserInput();
        }

        private void lstTerms_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck comes before the state changes, so validation runs once it has.
            BeginInvoke(new MethodInvoker(delegate { hHnd = null; ValidateUserInput(); }));
        }

        /// <summary>
        /// Header text of column j of the selection in header row h, "C1", "C2"... when empty.
        /// </summary>
        private string ColumnName(int h, int j)
        {
            // A header row past the selection's header count gives null, so the name falls back to
            // "C" plus the 1-based column, e.g. j = 0 gives "C1".
            object header = h < selectedMatrix.GetHeaderCount(1) ? selectedMatrix.GetHeader(1, h, j) : null;
            return (header != null && header.ToString() != string.Empty) ? header.ToString() : "C" + (j + 1);
        }

        private string TermName(int h, int[] pair)
        {
            // E.g. with headers A, B, C, the pair {0, 2} gives "A*C" and the pair {1, 1} gives
            // "B**2".
            return pair[0] == pair[1] ? ColumnName(h, pair[0]) + "**2" : ColumnName(h, pair[0]) + "*" + ColumnName(h, pair[1]);
        }

        private void FillTerms()
        {
            lstTerms.Items.Clear();
            termPairs.Clear();
            // The list is cleared first, so a missing or non-numeric selection leaves no terms to
            // check.
            if (selectedMatrix == null || !Matrix.IsDouble(selectedMatrix))
                return;
            // For n = 3 this adds (0,1), (0,2), (1,2) and then (0,0), (1,1), (2,2): n(n-1)/2
            // interactions followed by n squares, 6 items in all.
            int n = (int)selectedMatrix.GetSize(1);
            for (int a = 0; a < n; a++)
                for (int b = a + 1; b < n; b++)
                    termPairs.Add(new int[] { a, b });
            for (int a = 0; a < n; a++)
                termPairs.Add(new int[] { a, a });
            // The displayed names use header row 0 only.
            foreach (int[] pair in termPairs)
                lstTerms.Items.Add(TermName(0, pair));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            selectedRowRange = unscDataSelector.SelectedRowRange;
            selectedColumnRange = unscDataSelector.SelectedColumnRange;

            // Each term gets a name for every header row of the input or of the selection,
            // whichever has more; rows the selection lacks fall back to C names.
            int headerRows = Math.Max(inputMatrix.GetHeaderCount(1), selectedMatrix.GetHeaderCount(1));
            // One row per checked term and two columns holding the column indices of its pair.
            termsMatrix = new Matrix("terms", DataType.Numeric, new long[] { lstTerms.CheckedIndices.Count, 2 });
            headerTerms = new List<object[]>();
            int t = 0;
            // Each checked item becomes row t, and t ends up as the number of terms, which is
            // logged below.
            foreach (int index in lstTerms.CheckedIndices)
            {
                int[] pair = termPairs[index];
                termsMatrix.SetElement(pair[0], new long[] { t, 0 });
                termsMatrix.SetElement(pair[1], new long[] { t, 1 });
                object[] headers = new object[headerRows];
                for (int h = 0; h < headerRows; h++)
                    headers[h] = TermName(h, pair);
                headerTerms.Add(headers);
                t++;
            }
            // A missing range is logged as the full span, e.g. "1-20" for 20 rows.
            app.Audit("Applied InteractionAndSquare transformation on \"" + inputMatrix.GetName() + "\"" +
                ";Row range : " + (selectedRowRange == null ? "1-" + inputMatrix.GetSize(0) : selectedRowRange.Range) +
                ";Column range : " + (selectedColumnRange == null ? "1-" + inputMatrix.GetSize(1) : selectedColumnRange.Range) +
                ";Terms : " + t + ";Rescale : " + Rescale);
            // btnOK has no designer DialogResult, so setting it here is what closes the dialog.
            DialogResult = DialogResult.OK;
        }

        private void ValidateUserInput()
        {
            // Checks run in order, and the first failure wins: no selection, then non-numeric
            // data, then no checked term.
            if (hHnd == null)
            {
                if (selectedMatrix == null)
                {
                    hHnd = unscDataSelector;
                    errorText = "There are not enough samples/variables to compute interaction and square effects";
                }
                else if (!Matrix.IsDouble(selectedMatrix))
                {
                    hHnd = unscDataSelector;
                    errorText = "The selection has non-numeric data.\nInteraction and square effects cannot be computed on this data.";
                }
                else if (lstTerms.CheckedIndices.Count == 0)
                {
                    hHnd = lstTerms;
                    errorText = "Select at least one interaction or square term.";
                }
            }
            if (hHnd != null)
            {
                btnOK.Enabled = false;
                unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see F1 even when a child control has focus.
            if (e.KeyCode == Keys.F1)
                app.ShowHelp("Transform\\InteractionAndSquare", "transformationdlg.htm");
        }

        private void InitializeComponent()
        {
            unscDataSelector = new UnscDataSelector();
            grpTerms = new GroupBox();
            lstTerms = new CheckedListBox();
            chkRescale = new CheckBox();
            btnOK = new Button();
            btnCancel = new Button();
            grpTerms.SuspendLayout();
            SuspendLayout();

            unscDataSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            unscDataSelector.EnableColumnRange = true;
            unscDataSelector.EnableMatrix = true;
            unscDataSelector.EnableRowRange = true;
            unscDataSelector.GroupText = "Data";
            unscDataSelector.IsExpertMode = true;
            unscDataSelector.KeepOutVisible = false;
            unscDataSelector.Location = new Point(12, 4);
            unscDataSelector.Name = "unscDataSelector";
            unscDataSelector.Size = new Size(410, 75);
            unscDataSelector.TabIndex = 0;

            lstTerms.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstTerms.CheckOnClick = true;
            lstTerms.IntegralHeight = false;
            lstTerms.Location = new Point(8, 18);
            lstTerms.Name = "lstTerms";
            lstTerms.Size = new Size(394, 170);
            lstTerms.TabIndex = 0;
            lstTerms.ItemCheck += new ItemCheckEventHandler(lstTerms_ItemCheck);
            grpTerms.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grpTerms.Controls.Add(lstTerms);
            grpTerms.Location = new Point(10, 85);
            grpTerms.Size = new Size(410, 196);
            grpTerms.TabIndex = 1;
            grpTerms.Text = "Interaction and square terms";

            chkRescale.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            chkRescale.Location = new Point(12, 288);
            chkRescale.Size = new Size(300, 17);
            chkRescale.TabIndex = 2;
            chkRescale.Text = "&Rescale variables to -1..+1 before multiplying";

            btnOK.Anchor = AnchorStyles.Bottom;
            btnOK.Location = new Point(136, 315);
            btnOK.Size = new Size(75, 25);
            btnOK.TabIndex = 3;
            btnOK.Text = "&OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Anchor = AnchorStyles.Bottom;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(221, 315);
            btnCancel.Size = new Size(75, 25);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "&Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(432, 350);
            Controls.Add(unscDataSelector);
            Controls.Add(grpTerms);
            Controls.Add(chkRescale);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            HelpButton = true;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(440, 300);
            Name = "frmIntSq";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Interaction and Square Effects";
            Load += new EventHandler(OnLoad);
            Shown += new EventHandler(OnShown);
            KeyDown += new KeyEventHandler(OnKeyDown);
            grpTerms.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
