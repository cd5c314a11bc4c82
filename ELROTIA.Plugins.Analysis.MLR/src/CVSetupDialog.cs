/*
 * Shows a small modal form where the user picks a cross validation method and a segment count for
 * the rows of selectedX. On OK it asks the native createsegment to fill the segment matrix. The
 * constructor seeds the controls from any existing segments and only then wires the change
 * handlers, so UpdateControls keeps the count and the samples-per-segment label in step with the
 * method. BuildSegments runs from the OK button's Click, before the dialog closes, and only then
 * are CrossValidationType and SegmentCount set. On cancel, SegmentMatrix stays the matrix passed
 * in.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Cross validation setup shared by the regression dialogs (MLRCVSetup, PCRCVSetup,
    /// PLSCVSetup...): the user picks how segments are made and how many; on OK the segment matrix
    /// (one row per segment listing 1-based sample numbers, 0 as padding) is built by the native
    /// createsegment.
    /// </summary>
    public class CVSetupDialog : Form
    {
        /// <summary>
        /// The int this returns is not read. The result is what it writes into values, which
        /// BuildSegments allocates beforehand with one row per segment and as many columns as the
        /// longest segment.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int createsegment(uint SegType, uint segment, uint sample, uint totalSample, TMatrix values);

        /// <summary>
        /// This array is indexed by combo box position, so its order must match the order of the
        /// items added to cmbType in the constructor.
        /// </summary>
        private static readonly CrossValidationType[] types =
        {
            CrossValidationType.Full, CrossValidationType.Random,
            CrossValidationType.Systematic112233, CrossValidationType.Systematic123123,
        };

        private readonly int samples;
        private readonly ComboBox cmbType = new ComboBox();
        private readonly NumericUpDown nupdnSegments = new NumericUpDown();
        private readonly Label lblSamples = new Label();

        public IMatrix SegmentMatrix { get; private set; }
        public CrossValidationType CrossValidationType { get; private set; }
        public int SegmentCount { get; private set; }

        /// <param name="selectedX">the samples to segment (at least three)</param>
        /// <param name="segmentMatrix">the current segments, or null</param>
        public CVSetupDialog(IApplication app, IMatrix selectedX, IMatrix originalX, IMatrix segmentMatrix)
        {
            samples = (int)selectedX.GetSize(0);
            SegmentMatrix = segmentMatrix;
            Text = "Cross Validation Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(300, 130);

            Label lblType = new Label { Text = "Method:", Left = 10, Top = 14, Width = 90 };
            cmbType.SetBounds(110, 10, 180, 21);
            cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbType.Items.AddRange(new object[] { "Full", "Random", "Systematic 112233", "Systematic 123123" });
            Label lblSegments = new Label { Text = "Segments:", Left = 10, Top = 44, Width = 90 };
            nupdnSegments.SetBounds(110, 40, 80, 21);
            nupdnSegments.Minimum = 2;
            nupdnSegments.Maximum = samples;
            lblSamples.SetBounds(10, 70, 280, 18);
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 130, Top = 98, Width = 75 };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 215, Top = 98, Width = 75 };
            Controls.AddRange(new Control[] { lblType, cmbType, lblSegments, nupdnSegments, lblSamples, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            // Example: 50 samples and no segments give 20 segments and Random. With 10 samples the
            // count is 10, which reaches the sample count, so Full is chosen. An existing matrix
            // keeps its row count, clamped to the range 2 to samples on the next line.
            int count = segmentMatrix != null ? (int)segmentMatrix.GetSize(0) : Math.Min(samples, 20);
            nupdnSegments.Value = Math.Max(2, Math.Min(samples, count));
            cmbType.SelectedIndex = count >= samples ? 0 : 1;
            // The handlers are attached only after the initial values are set, so those
            // assignments do not run UpdateControls; the explicit call below runs it once.
            cmbType.SelectedIndexChanged += delegate { UpdateControls(); };
            nupdnSegments.ValueChanged += delegate { UpdateControls(); };
            btnOK.Click += delegate { BuildSegments(); };
            UpdateControls();
        }

        private void UpdateControls()
        {
            // Full cross validation leaves one sample out at a time.
            bool full = cmbType.SelectedIndex == 0;
            if (full)
            {
                nupdnSegments.Value = samples;
            }
            nupdnSegments.Enabled = !full;
            // Example: 50 samples in 20 segments gives 50/20 = 2 with remainder 10, so the label
            // reads "2 to 3". Full on 50 samples gives 1.
            lblSamples.Text = "Samples per segment: " + (samples / (int)nupdnSegments.Value) +
                (samples % (int)nupdnSegments.Value != 0 ? " to " + (samples / (int)nupdnSegments.Value + 1) : string.Empty);
        }

        private void BuildSegments()
        {
            // Segment type codes of createsegment: 1 full, 2 random, 3 systematic 123123,
            // 4 systematic 112233.
            int[] codes = { 1, 2, 4, 3 };
            int segment = (int)nupdnSegments.Value;
            int sample = samples / segment;
            // add is 1 when the samples do not divide evenly and 0 otherwise, because the
            // remainder is always below segment. For example, 50 samples in 20 segments give
            // sample 2 and remainder 10, and ceil(10/20) = 1, so a 20 by 3 matrix is allocated.
            int add = (int)Math.Ceiling((float)(samples - segment * sample) / segment);
            TMatrix values = Matrix.AllocateTMatrix(segment, sample + add);
            // codes is indexed by combo position, so Systematic 112233 at position 2 sends code 4
            // and Systematic 123123 at position 3 sends code 3.
            createsegment((uint)codes[cmbType.SelectedIndex], (uint)segment, (uint)sample, (uint)samples, values);
            SegmentMatrix = Matrix.ConvertTMatrixToIMatrix(values);
            CrossValidationType = types[cmbType.SelectedIndex];
            SegmentCount = segment;
        }
    }
}
