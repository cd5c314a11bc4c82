using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Dialog of the SNV transform: picks the data (matrix, row and column ranges), optionally
    /// previews original and transformed spectra, and builds OutputMatrix with pretreatment
    /// metadata. Each sample (row) of the selection is centred on its mean and divided by its
    /// standard deviation.
    /// </summary>
    public class frmSNV : Form
    {
        private IApplication app;
        private SNVWrapper wrapper = new SNVWrapper();
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;
        private IMatrix inputMatrix;
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;
        private IMatrix transformedData;

        private string transformation = "SNV";
        private string creator = string.Empty;
        private string version = string.Empty;

        /// <summary>
        /// The control holding the current validation error, null when the input is valid.
        /// </summary>
        private Control hHnd;
        private string errorText = string.Empty;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();

        private UnscDataSelector unscDataSelector;
        private CheckBox chkPreview;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox grpOriginalSpectra;
        private GroupBox grpTransformedSpectra;
        private Button btnOK;
        private Button btnCancel;

        public frmSNV(IApplication app, string Creator, string Version)
        {
            InitializeComponent();
            this.app = app;
            this.creator = Creator;
            this.version = Version;
            // Starts with the preview area hidden and the form at its minimum height.
            ShowPreview(false);
        }

        public IMatrix OutputMatrix
        {
            get { return outputMatrix; }
        }

        public bool WasPreviewChecked
        {
            get { return chkPreview.Checked; }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // Without a project there is nothing to select, so the selector and OK stay disabled.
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
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            ValidateUserInput();
        }

        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // Cleared first because ValidateUserInput only re-checks while no error is held.
            // Without this, an old error would outlive a corrected selection.
            hHnd = null;
            ValidateUserInput();
        }

        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            ShowPreview(chkPreview.Checked);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Set before GetUserLogString, whose range texts read the input's size.
            inputMatrix = unscDataSelector.GetMatrix();
            app.Audit(GetUserLogString());
            // This closes the modal dialog. The transform itself is not run here.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs SNV on the selection and builds OutputMatrix: the transformed selection itself
        /// when no row or column range is chosen, else a copy of the whole input with the
        /// transformed block written back in place.
        /// </summary>
        public void PerformSNV()
        {
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            outputMatrix = null;
            transformedData = null;
            // Reached from the preview even while the selection is invalid. A held selector error
            // leaves OutputMatrix and transformedData null instead of transforming rejected data.
            if (selectedMatrix == null || hHnd == unscDataSelector)
                return;

            transformedData = wrapper.SNV(selectedMatrix);
            Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
            Matrix.CopyRowHeaders(selectedMatrix, transformedData);

            if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
            {
                // This is the same object as transformedData, so the metadata, ranges and name set
                // below also land on transformedData.
                outputMatrix = transformedData;
                Dictionary<string, string> metadata = inputMatrix.GetAllMetadata();
                foreach (string key in metadata.Keys)
                {
                    // The input's internalname is not carried over. The input is recorded as
                    // "source" in SetAllMetadata instead.
                    if (key.CompareTo("internalname") != 0)
                        outputMatrix.SetMetadata(key, metadata[key]);
                }
                // New range objects are built field by field, so the output never shares the
                // input's range instances.
                foreach (MatrixRowRange range in inputMatrix.GetRowRanges())
                {
                    MatrixRowRange newRange = new MatrixRowRange();
                    newRange.Name = range.Name;
                    newRange.Color = range.Color;
                    newRange.NamewithRange = range.NamewithRange;
                    newRange.Range = range.Range;
                    outputMatrix.AddRange(newRange);
                }
                foreach (MatrixColumnRange range in inputMatrix.GetColumnRanges())
                {
                    MatrixColumnRange newRange = new MatrixColumnRange();
                    newRange.Name = range.Name;
                    newRange.Color = range.Color;
                    newRange.NamewithRange = range.NamewithRange;
                    newRange.Range = range.Range;
                    outputMatrix.AddRange(newRange);
                }
            }
            else
            {
                // A missing range means every row (or column), as 0-based indices.
                List<int> rowRange = unscDataSelector.SelectedRowRange != null ? unscDataSelector.SelectedRowRange.GetList() : AllIndices(inputMatrix.GetSize(0));
                List<int> columnRange = unscDataSelector.SelectedColumnRange != null ? unscDataSelector.SelectedColumnRange.GetList() : AllIndices(inputMatrix.GetSize(1));
                // A range that is not chosen becomes every index. For example, rows chosen with no
                // column range on a 5 x 40 input give columnRange 0..39.
                outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
            }

            // Named before SetAllMetadata, which writes this name into "origin". An input "Data"
            // becomes "Data_SNV".
            outputMatrix.SetName(inputMatrix.GetName() + "_SNV");
            SetAllMetadata();
        }

        private static List<int> AllIndices(long count)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < count; i++)
                list.Add(i);
            return list;
        }

        private string RowRangeText()
        {
            // This text is 1-based while AllIndices is 0-based. A 100-row input with no row range
            // logs "1-100" but is indexed 0..99.
            return unscDataSelector.SelectedRowRange == null ? "1-" + inputMatrix.GetSize(0) : unscDataSelector.SelectedRowRange.Range;
        }

        private string ColumnRangeText()
        {
            return unscDataSelector.SelectedColumnRange == null ? "1-" + inputMatrix.GetSize(1) : unscDataSelector.SelectedColumnRange.Range;
        }

        private void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            // Read after the copy in PerformSNV, so in the whole-selection path an inherited
            // numpretreat continues the input's chain.
            Dictionary<string, string> metadata = outputMatrix.GetAllMetadata();
            // The count is 1 when numpretreat is absent. A stored "2" gives 3, and this step is
            // then written under "pretreatment3".
            int pretreatCount = 1;
            if (metadata != null && metadata.ContainsKey("numpretreat") && Int32.TryParse(metadata["numpretreat"], out pretreatCount))
                pretreatCount++;
            outputMatrix.SetMetadata("numpretreat", pretreatCount.ToString());
            // The same keys the automatic path reads back: ROWRANGE and COLRANGE.
            outputMatrix.SetMetadata("pretreatment" + pretreatCount, "TRANS=" + transformation + ";CREATOR=" + creator + ";VERSION=" + version +
                ";ROWRANGE=" + RowRangeText() + ";COLRANGE=" + ColumnRangeText() + ";ROWS=" + inputMatrix.GetSize(0) + ";COLS=" + inputMatrix.GetSize(1) + ";");
            // This uses the output's name, so SetName must run before this method.
            outputMatrix.SetMetadata("origin", "Name : " + outputMatrix.GetName() + Environment.NewLine +
                "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                "Applied Transformation : " + transformation + Environment.NewLine);
        }

        private string GetUserLogString()
        {
            if (inputMatrix == null)
                return string.Empty;
            return "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"" +
                ";Row range : " + RowRangeText() + ";Column range : " + ColumnRangeText();
        }

        private void ValidateUserInput()
        {
            // The checks run only when no error is held, so every caller that changes the input
            // clears hHnd first.
            if (hHnd == null)
            {
                // Each row is divided by its standard deviation. With a single column that
                // deviation is 0, so at least 2 columns are required.
                if (selectedMatrix == null || selectedMatrix.GetSize(1) < 2)
                {
                    hHnd = unscDataSelector;
                    errorText = "There are not enough samples/variables to perform SNV.\nSNV needs at least 2 variables.";
                }
                else if (!Matrix.IsDouble(selectedMatrix))
                {
                    hHnd = unscDataSelector;
                    errorText = "The selection has non-numeric data.\nSNV cannot be applied on this data.";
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
            // With the preview on, every revalidation recomputes the result and replots it.
            if (chkPreview.Checked)
                ShowPreview(true);
        }

        private void ShowPreview(bool show)
        {
            tableLayoutPanel1.Visible = show;
            // The height toggles between MinimumSize and 270 more: 180 collapsed, 450 with the
            // preview.
            this.Height = show ? this.MinimumSize.Height + 270 : this.MinimumSize.Height;
            if (!show)
                return;
            // The "line" plots are asked for on first use, so the dialog also works where no
            // plot viewer is registered (the preview then only computes).
            if (plotControlForOriginalSpectra == null && app.GetPluginManager() != null)
            {
                // If no "line" viewer is found, both fields stay null and this lookup repeats on
                // every preview.
                plotControlForOriginalSpectra = app.GetPluginManager().GetPluginByNickName("line") as IMatrixViewer;
                plotControlForTransformedSpectra = app.GetPluginManager().GetPluginByNickName("line") as IMatrixViewer;
                AddPlot(plotControlForOriginalSpectra, grpOriginalSpectra);
                AddPlot(plotControlForTransformedSpectra, grpTransformedSpectra);
            }
            Cursor.Current = Cursors.WaitCursor;
            app.SetStatusBarText("Applying Standard Normal Variate transformation on data, please wait...", 0);
            PerformSNV();
            // After a failed validation transformedData is null, and the plots keep whatever they
            // last showed.
            if (plotControlForOriginalSpectra != null && transformedData != null)
            {
                plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
                plotControlForTransformedSpectra.SetMatrix(transformedData);
            }
            app.SetStatusBarText("", 0);
        }

        private static void AddPlot(IMatrixViewer viewer, GroupBox box)
        {
            if (viewer == null)
                return;
            viewer.SetReadonly(true);
            // The viewer must also be a Control, or this cast throws InvalidCastException.
            Control plot = (Control)viewer;
            plot.Dock = DockStyle.Fill;
            box.Controls.Add(plot);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches the form even while a child control has focus.
            if (e.KeyCode == Keys.F1)
                app.ShowHelp("Transform\\SNV", "transformationdlg.htm");
        }

        private void InitializeComponent()
        {
            unscDataSelector = new UnscDataSelector();
            chkPreview = new CheckBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            grpOriginalSpectra = new GroupBox();
            grpTransformedSpectra = new GroupBox();
            btnOK = new Button();
            btnCancel = new Button();
            tableLayoutPanel1.SuspendLayout();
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

            chkPreview.Location = new Point(12, 90);
            chkPreview.Name = "chkPreview";
            chkPreview.Size = new Size(120, 17);
            chkPreview.TabIndex = 1;
            chkPreview.Text = "&Preview result";
            chkPreview.CheckedChanged += new EventHandler(chkPreview_CheckedChanged);

            grpOriginalSpectra.Dock = DockStyle.Fill;
            grpOriginalSpectra.Text = "Original Spectra";
            grpTransformedSpectra.Dock = DockStyle.Fill;
            grpTransformedSpectra.Text = "Transformed Spectra";
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(grpOriginalSpectra, 0, 0);
            tableLayoutPanel1.Controls.Add(grpTransformedSpectra, 0, 1);
            tableLayoutPanel1.Location = new Point(10, 115);
            tableLayoutPanel1.Size = new Size(410, 255);
            tableLayoutPanel1.TabIndex = 2;

            btnOK.Anchor = AnchorStyles.Bottom;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(136, 382);
            btnOK.Size = new Size(75, 25);
            btnOK.TabIndex = 3;
            btnOK.Text = "&OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Anchor = AnchorStyles.Bottom;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(221, 382);
            btnCancel.Size = new Size(75, 25);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "&Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(432, 417);
            Controls.Add(unscDataSelector);
            Controls.Add(chkPreview);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            HelpButton = true;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(440, 180);
            Name = "frmSNV";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "SNV";
            Load += new EventHandler(OnLoad);
            Shown += new EventHandler(OnShown);
            KeyDown += new KeyEventHandler(OnKeyDown);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
