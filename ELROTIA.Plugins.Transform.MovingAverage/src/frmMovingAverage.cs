/*
 * A dialog that smooths a numeric selection with a moving average of odd segment size and builds
 * an output matrix with pretreatment metadata. The selector and the segment size control both feed
 * ValidateUserInput, which tracks the first error in hHnd and disables OK while an error is
 * present. PerformMovingAverage does the work through the wrapper: when no range is chosen the
 * output is the smoothed data with the input's metadata and ranges copied over, otherwise the
 * output is a subset copy of the whole input. SetAllMetadata then appends a numbered pretreatment
 * record. While preview is checked, every validation recomputes the result and plots it, so the
 * caller only calls PerformMovingAverage itself when preview was off.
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
    /// Dialog of the moving average transform: picks the data (matrix, row and column ranges) and
    /// the segment size (odd number of points averaged around each variable), optionally
    /// previews original and transformed spectra, and builds OutputMatrix with pretreatment
    /// metadata.
    /// </summary>
    public class frmMovingAverage : Form
    {
        private IApplication app;
        /// <summary>
        /// Performs the actual smoothing on the selected block.
        /// </summary>
        private MovingAverageWrapper wrapper = new MovingAverageWrapper();
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;
        private IMatrix inputMatrix;
        private IMatrix selectedMatrix;
        private IMatrix outputMatrix;
        /// <summary>
        /// Holds only the smoothed selection, without the rest of the input; the preview plots it
        /// next to the original selection.
        /// </summary>
        private IMatrix transformedData;

        private string transformation = "MovingAverage";
        /// <summary>
        /// Starts at 3 to match the initial value and the minimum of nupdnSegmentSize, and is
        /// updated on each value change.
        /// </summary>
        private int segmentSize = 3;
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
        private GroupBox grpParameters;
        private Label lblSegmentSize;
        private NumericControl nupdnSegmentSize;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox grpOriginalSpectra;
        private GroupBox grpTransformedSpectra;
        private Button btnOK;
        private Button btnCancel;

        public frmMovingAverage(IApplication app, string Creator, string Version)
        {
            InitializeComponent();
            this.app = app;
            this.creator = Creator;
            this.version = Version;
            // Starts with the plots hidden and the height at MinimumSize.Height; the false branch
            // returns before doing any computation.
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
            if (app.GetProject() != null)
            {
                unscDataSelector.Initialize(app);
            }
            else
            {
                unscDataSelector.Enabled = false;
                btnOK.Enabled = false;
            }
            // The handler is attached after Initialize.
            unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
        }

        private void OnShown(object sender, EventArgs e)
        {
            // hHnd is still null here, so this is the first full validation.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            ValidateUserInput();
        }

        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            hHnd = null;
            ValidateUserInput();
        }

        private void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            ShowPreview(chkPreview.Checked);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // No computation happens here; the caller runs it after the dialog closes. inputMatrix
            // is fetched so the audit text can report its name and sizes.
            Cursor.Current = Cursors.WaitCursor;
            inputMatrix = unscDataSelector.GetMatrix();
            app.Audit(GetUserLogString());
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs the moving average on the selection and builds OutputMatrix: the transformed selection itself
        /// when no row or column range is chosen, else a copy of the whole input with the
        /// transformed block written back in place.
        /// </summary>
        public void PerformMovingAverage()
        {
            // Both matrices are read again, so the result matches what the selector shows now.
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // Clearing these first means an early return leaves OutputMatrix and the preview data
            // null.
            outputMatrix = null;
            transformedData = null;
            // A non-null hHnd means the current input failed validation.
            if (selectedMatrix == null || hHnd != null)
                return;

            transformedData = wrapper.MovingAverage(selectedMatrix, segmentSize);
            Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
            Matrix.CopyRowHeaders(selectedMatrix, transformedData);

            // When the whole matrix is used, the smoothed data is the output: every metadata key
            // except "internalname" is copied, and each row and column range is recreated as a new
            // range object.
            if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
            {
                outputMatrix = transformedData;
                Dictionary<string, string> metadata = inputMatrix.GetAllMetadata();
                foreach (string key in metadata.Keys)
                {
                    if (key.CompareTo("internalname") != 0)
                        outputMatrix.SetMetadata(key, metadata[key]);
                }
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
                // The output is the whole input with the smoothed block placed at the selected
                // rows and columns. E.g. rows 2-5 with no column range use every column index,
                // from 0 to cols-1.
                outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
            }

            // The output name is the input name with "_MovingAverage" added, e.g.
            // "Spectra_MovingAverage".
            outputMatrix.SetName(inputMatrix.GetName() + "_MovingAverage");
            SetAllMetadata();
        }

        private static List<int> AllIndices(long count)
        {
            List<int> list = new List<int>();
            // E.g. a count of 4 gives 0, 1, 2, 3.
            for (int i = 0; i < count; i++)
                list.Add(i);
            return list;
        }

        private string RowRangeText()
        {
            // This text is used by both the metadata and the audit line, e.g. "1-10" for 10 rows
            // when no row range is chosen.
            return unscDataSelector.SelectedRowRange == null ? "1-" + inputMatrix.GetSize(0) : unscDataSelector.SelectedRowRange.Range;
        }

        private string ColumnRangeText()
        {
            return unscDataSelector.SelectedColumnRange == null ? "1-" + inputMatrix.GetSize(1) : unscDataSelector.SelectedColumnRange.Range;
        }

        private void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            Dictionary<string, string> metadata = outputMatrix.GetAllMetadata();
            // The count stays 1 when there is no "numpretreat" key. An existing "2", such as one
            // carried over in copied metadata, becomes 3 and the record is stored as
            // "pretreatment3".
            int pretreatCount = 1;
            if (metadata != null && metadata.ContainsKey("numpretreat") && Int32.TryParse(metadata["numpretreat"], out pretreatCount))
                pretreatCount++;
            outputMatrix.SetMetadata("numpretreat", pretreatCount.ToString());
            // The same keys the automatic path reads back: ROWRANGE and COLRANGE.
            outputMatrix.SetMetadata("pretreatment" + pretreatCount, "TRANS=" + transformation + ";CREATOR=" + creator + ";VERSION=" + version +
                ";ROWRANGE=" + RowRangeText() + ";COLRANGE=" + ColumnRangeText() + ";ROWS=" + inputMatrix.GetSize(0) + ";COLS=" + inputMatrix.GetSize(1) + ";SEGMENTSIZE=" + segmentSize + ";");
            // A readable summary of the output's name, size, creation time and parameters.
            outputMatrix.SetMetadata("origin", "Name : " + outputMatrix.GetName() + Environment.NewLine +
                "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                "Applied Transformation : " + transformation + Environment.NewLine +
                "Segment Size : " + segmentSize + Environment.NewLine);
        }

        private string GetUserLogString()
        {
            // Returns an empty string when no input matrix has been fetched yet.
            if (inputMatrix == null)
                return string.Empty;
            return "Applied " + transformation + " transformation on \"" + inputMatrix.GetName() + "\"" +
                ";Row range : " + RowRangeText() + ";Column range : " + ColumnRangeText() + ";Segment Size : " + segmentSize;
        }

        private void nupdnSegmentSize_ValueChanged(object sender, EventArgs e)
        {
            // hHnd is cleared so the new size is checked from scratch.
            segmentSize = (int)nupdnSegmentSize.Value;
            hHnd = null;
            ValidateUserInput();
        }

        private void ValidateUserInput()
        {
            // Checks run in order: at least 3 variables, then numeric data, then an odd segment
            // size no larger than the variable count. E.g. with 7 variables a size of 9 fails and
            // a size of 5 passes.
            if (hHnd == null)
            {
                if (selectedMatrix == null || selectedMatrix.GetSize(1) < 3)
                {
                    hHnd = unscDataSelector;
                    errorText = "Data should have at least 3 variables\nto perform Moving Average";
                }
                else if (!Matrix.IsDouble(selectedMatrix))
                {
                    hHnd = unscDataSelector;
                    errorText = "The selection has non-numeric data.\nMoving Average cannot be applied on this data.";
                }
                else if (segmentSize % 2 == 0 || segmentSize > selectedMatrix.GetSize(1))
                {
                    hHnd = nupdnSegmentSize;
                    errorText = "Segment size must be an odd number and not more than\nthe number of variables (" + selectedMatrix.GetSize(1) + ")";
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
            // While preview is on, every validation recomputes and redraws, so the plots follow
            // the selection and the segment size.
            if (chkPreview.Checked)
                ShowPreview(true);
        }

        private void ShowPreview(bool show)
        {
            tableLayoutPanel1.Visible = show;
            // With preview on, 270 px is added to the minimum height, e.g. 238 becomes 508.
            this.Height = show ? this.MinimumSize.Height + 270 : this.MinimumSize.Height;
            if (!show)
                return;
            // The "line" plots are asked for on first use, so the dialog also works where no
            // plot viewer is registered (the preview then only computes).
            if (plotControlForOriginalSpectra == null && app.GetPluginManager() != null)
            {
                // The plot lookup happens once per plot, and only on the first preview; a missing
                // viewer leaves its group box empty.
                plotControlForOriginalSpectra = app.GetPluginManager().GetPluginByNickName("line") as IMatrixViewer;
                plotControlForTransformedSpectra = app.GetPluginManager().GetPluginByNickName("line") as IMatrixViewer;
                AddPlot(plotControlForOriginalSpectra, grpOriginalSpectra);
                AddPlot(plotControlForTransformedSpectra, grpTransformedSpectra);
            }
            Cursor.Current = Cursors.WaitCursor;
            app.SetStatusBarText("Applying Moving Average on data, please wait...", 0);
            PerformMovingAverage();
            // Plots are only refreshed when data was computed; invalid input leaves them showing
            // what they had before.
            if (plotControlForOriginalSpectra != null && transformedData != null)
            {
                plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
                plotControlForTransformedSpectra.SetMatrix(transformedData);
            }
            // Clears the status text set before the computation.
            app.SetStatusBarText("", 0);
        }

        private static void AddPlot(IMatrixViewer viewer, GroupBox box)
        {
            if (viewer == null)
                return;
            // The viewer is read-only and docked to fill its group box.
            viewer.SetReadonly(true);
            Control plot = (Control)viewer;
            plot.Dock = DockStyle.Fill;
            box.Controls.Add(plot);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Opens the help page for this transform on F1.
            if (e.KeyCode == Keys.F1)
                app.ShowHelp("Transform\\MovingAverage", "transformationdlg.htm");
        }

        private void InitializeComponent()
        {
            unscDataSelector = new UnscDataSelector();
            chkPreview = new CheckBox();
            grpParameters = new GroupBox();
            lblSegmentSize = new Label();
            nupdnSegmentSize = new NumericControl();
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

            lblSegmentSize.AutoSize = true;
            lblSegmentSize.Location = new Point(6, 24);
            lblSegmentSize.Text = "S&egment size:";
            nupdnSegmentSize.Location = new Point(100, 22);
            nupdnSegmentSize.Size = new Size(56, 20);
            nupdnSegmentSize.Minimum = 3;
            nupdnSegmentSize.Maximum = int.MaxValue;
            nupdnSegmentSize.Increment = 2;
            nupdnSegmentSize.Value = 3;
            nupdnSegmentSize.TabIndex = 1;
            nupdnSegmentSize.ValueChanged += new EventHandler(nupdnSegmentSize_ValueChanged);
            grpParameters.Controls.Add(lblSegmentSize);
            grpParameters.Controls.Add(nupdnSegmentSize);
            grpParameters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grpParameters.Location = new Point(10, 85);
            grpParameters.Size = new Size(410, 55);
            grpParameters.Text = "Parameters";
            grpParameters.TabIndex = 1;

            chkPreview.Location = new Point(12, 148);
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
            tableLayoutPanel1.Location = new Point(10, 173);
            tableLayoutPanel1.Size = new Size(410, 255);
            tableLayoutPanel1.TabIndex = 2;

            btnOK.Anchor = AnchorStyles.Bottom;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(136, 440);
            btnOK.Size = new Size(75, 25);
            btnOK.TabIndex = 3;
            btnOK.Text = "&OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Anchor = AnchorStyles.Bottom;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(221, 440);
            btnCancel.Size = new Size(75, 25);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "&Cancel";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(432, 475);
            Controls.Add(unscDataSelector);
            Controls.Add(grpParameters);
            Controls.Add(chkPreview);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            HelpButton = true;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(440, 238);
            Name = "frmMovingAverage";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Moving Average";
            Load += new EventHandler(OnLoad);
            Shown += new EventHandler(OnShown);
            KeyDown += new KeyEventHandler(OnKeyDown);
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
