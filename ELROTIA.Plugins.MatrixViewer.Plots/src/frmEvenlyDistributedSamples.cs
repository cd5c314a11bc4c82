/*
 * Lets the user choose, for each column of a score matrix whose rows are samples, how many samples
 * to pick, and turns those counts into a list of sample row indices when OK is clicked. Each grid
 * row stands for one matrix column. In Min/Max mode a count n picks the n lowest and n highest
 * values of that column. Otherwise the column's range is cut into n equal bands and the lowest and
 * highest sample of each band are picked. The grid is filled when the form is shown, cell
 * validation caps each count and toggles the OK button, and the caller reads SelectedSamples after
 * the dialog closes; clicking the title-bar help button opens a help page through the application
 * instead of the standard context help.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;


namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class frmEvenlyDistributedSamples : Form
    {
        /// <summary>
        /// Windows hit-test code for the title-bar help button, compared with WParam of a
        /// non-client mouse-down message in WndProc.
        /// </summary>
        private const int HTHELP = 21;
        private const int WM_NCLBUTTONDOWN = 0x00A1;

        /// <summary>
        /// Rows are samples and columns are PCs: GetSize(0) gives sampleCount, GetSize(1) gives
        /// pcCount, and every lookup is GetElement(sample, pc).
        /// </summary>
        private IMatrix scores;

        private int pcCount;
        private int sampleCount;

        /// <summary>
        /// Stays null until OK is clicked, so SelectedSamples is meaningful only after the dialog
        /// returns OK.
        /// </summary>
        private List<int> selectedSamples;
        public List<int> SelectedSamples
        {
            get { return selectedSamples; }
        }
        

        /// <summary>
        /// Shows validation errors over the grid.
        /// </summary>
        private TooltipCtrl unscTooltip = new TooltipCtrl();

        /// <summary>
        /// Used only to open the help page.
        /// </summary>
        IApplication app;


        public frmEvenlyDistributedSamples(IApplication application, IMatrix scoresMat)
        {
            InitializeComponent();

            app = application;

            scores = scoresMat;

            pcCount = (int)scores.GetSize(1);
            sampleCount = (int)scores.GetSize(0);

        }

        private void OnShown(object sender, EventArgs e)
        {
            // Clearing first leaves exactly one row per PC; the first PC row defaults to a count
            // of 2 and the rest to 0, and a row left at 0 adds no samples.
            gridControl.Rows.Clear();

            for (int i = 0; i < pcCount; ++i)
            {
                if (i == 0)
                {
                    gridControl.Rows.Add(i + 1, 2);
                }
                else
                {
                    gridControl.Rows.Add(i + 1, 0);
                }
            }
        }
        private void rbtnMinMax_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnMinMax.Checked)
            {
                // Only the header of the count column changes with the mode; values already
                // entered are kept and are read under the new meaning.
                if (gridControl.Columns.Count == 2)
                {
                    gridControl.Columns[1].HeaderText = "Number of min/max";
                }
            }
        }
        private void rbtnClasses_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnClasses.Checked && gridControl.Columns.Count == 2)
            {
                gridControl.Columns[1].HeaderText = "Number of classes";
            }
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The list is built before DialogResult is set, because setting it closes the modal
            // dialog and the caller then reads SelectedSamples.
            CreateSelectedSampleList();
            
            this.DialogResult = (sender as Button).DialogResult;
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void CreateSelectedSampleList()
        {
            selectedSamples = new List<int>();
            // Whenever Min/Max is not checked, the else branch reads the counts as numbers of
            // classes.
            if (gridControl.Columns.Count == 2)
            {
                if (rbtnMinMax.Checked)
                {
                    for (int PC = 0; PC < gridControl.Rows.Count; ++PC)
                    {
                        int numberOfMax = Convert.ToInt32(gridControl[1, PC].Value);
                        if (numberOfMax != 0)
                        {
                            List<int> minSamples = GetMinSamples(PC, numberOfMax);
                            List<int> maxSamples = GetMaxSamples(PC, numberOfMax);

                            // Min indices are added before max indices and duplicates are skipped,
                            // so a sample that is extreme in several PCs appears once, at its
                            // first position. Example: values 3, 1, 2, 5 with a count of 1 give
                            // min [1] and max [3].
                            foreach (var item in minSamples)
                            {
                                if (!selectedSamples.Contains(item))
                                {
                                    selectedSamples.Add(item);
                                }
                            }
                            foreach (var item in maxSamples)
                            {
                                if (!selectedSamples.Contains(item))
                                {
                                    selectedSamples.Add(item);
                                }
                            }
                        }

                    }
                }
                else
                {
                    // For each PC row with a nonzero count, the band extremes are gathered in a
                    // single pass over all samples.
                    for (int currentPC = 0; currentPC < gridControl.Rows.Count; ++currentPC)
                    {
                        int numberOfClasses = Convert.ToInt32(gridControl[1, currentPC].Value);
                        if (numberOfClasses != 0)
                        {
                            // The names are crossed: classMins collects each band's running
                            // maximum, starting at double.MinValue, and classMaxs collects its
                            // running minimum, starting at double.MaxValue.
                            double[] classMins = new double[numberOfClasses];
                            double[] classMaxs = new double[numberOfClasses];
                            int[] classMinSample = new int[numberOfClasses]; //Index for the class minimum samples
                            int[] classMaxSample = new int[numberOfClasses]; //Index for the class maximum samples

                            for (int ClassIndex = 0; ClassIndex < numberOfClasses; ClassIndex++)
                            {
                                classMins[ClassIndex] = double.MinValue;
                                classMaxs[ClassIndex] = double.MaxValue;
                            }

                            double minValue = GetMinValue(currentPC);
                            double maxValue = GetMaxValue(currentPC);

                            // Bands have equal width over the range from minValue to maxValue;
                            // classSize is 0 when every sample has the same value.
                            double classSize = (maxValue - minValue) / numberOfClasses;

                            for (int sample = 0; sample < sampleCount; ++sample)
                            {
                                //Current Sample's class index
                                double classIndex = (Convert.ToDouble(scores.GetElement(sample, currentPC)) - minValue) / classSize;
                                // The band number is 1-based. With min 0, max 10 and 2 classes,
                                // classSize is 5, so 4.9 gives 1 and 5 gives 2, while 10 gives 3
                                // and is clamped to 2 below. With classSize 0 every sample goes to
                                // band 1.
                                int index = classSize > 0 ? (int)Math.Floor(classIndex) + 1 : 1;

                                if (index > numberOfClasses)
                                {
                                    index = numberOfClasses;
                                }

                                //class max sample
                                classMins[index - 1] = Math.Max(classMins[index - 1], Convert.ToDouble(scores.GetElement(sample, currentPC)));
                                //class min sample
                                classMaxs[index - 1] = Math.Min(classMaxs[index - 1], Convert.ToDouble(scores.GetElement(sample, currentPC)));

                                // The test uses equality rather than a strict comparison, so on a
                                // tie the later sample replaces the stored one and the last sample
                                // holding a band's extreme wins.
                                if (classMins[index - 1] == Convert.ToDouble(scores.GetElement(sample, currentPC)))
                                {
                                    classMaxSample[index - 1] = sample;
                                }
                                if (classMaxs[index - 1] == Convert.ToDouble(scores.GetElement(sample, currentPC)))
                                {
                                    classMinSample[index - 1] = sample;
                                }
                            }
                            // Each band that received a sample adds its highest sample and then its
                            // lowest. A band no sample fell into keeps the default entry 0 in both
                            // arrays and is skipped. This branch does not check Contains.
                            for (int index = 0; index < numberOfClasses; ++index)
                            {
                                if (classMaxs[index] <= classMins[index])
                                {
                                    selectedSamples.Add(classMaxSample[index]);
                                    selectedSamples.Add(classMinSample[index]);
                                }
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Copies the PC column, sorts it and returns its first entry, or 0 for a matrix with no
        /// samples; GetMaxValue does the same and returns the last entry.
        /// </summary>
        private double GetMinValue(int currentPC)
        {
            List<double> list = new List<double>(sampleCount);

            for (int counter = 0; counter < sampleCount; counter++)
            {
                list.Add(Convert.ToDouble(scores.GetElement(counter, currentPC)));
            }
            list.Sort();

            if (list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return 0;
            }
        }
        private double GetMaxValue(int currentPC)
        {
            List<double> list = new List<double>(sampleCount);

            for (int counter = 0; counter < sampleCount; counter++)
            {
                list.Add(Convert.ToDouble(scores.GetElement(counter, currentPC)));
            }
            list.Sort();

            if (list.Count > 0)
            {
                return list[list.Count - 1];
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Pairs each value with its row index in an Element so the index survives sorting, sorts
        /// ascending with a pairwise exchange sort, then takes indices from the end, highest first.
        /// numberOfMax must not exceed sampleCount or the list index drops below zero; cell
        /// validation limits it to sampleCount / 2.
        /// </summary>
        private List<int> GetMaxSamples(int currentPC, int numberOfMax)
        {
            List<Element> values = new List<Element>();

            for (int i = 0; i < sampleCount; i++)
            {
                Element element = new Element(i, Convert.ToDouble(scores.GetElement(i, currentPC)));
                values.Add(element);
            }
            for (int i = 0; i < sampleCount; i++)
            {
                for (int j = i + 1; j < sampleCount; j++)
                {
                    if (values[j].value < values[i].value)
                    {
                        Element temp = values[i];
                        values[i] = values[j];
                        values[j] = temp;
                    }
                }
            }

            List<int> outList = new List<int>(numberOfMax);
            for (int i = 0; i < numberOfMax; i++)
            {
                outList.Add(values[values.Count - i - 1].index);
            }
            return outList;
        }
        /// <summary>
        /// Uses the same sort as GetMaxSamples but takes the first numberOfMin indices, lowest
        /// first.
        /// </summary>
        private List<int> GetMinSamples(int currentPC, int numberOfMin)
        {
            List<Element> values = new List<Element>();

            for (int i = 0; i < sampleCount; i++)
            {
                Element element = new Element(i, Convert.ToDouble(scores.GetElement(i, currentPC)));
                values.Add(element);
            }
            for (int i = 0; i < sampleCount; i++)
            {
                for (int j = i + 1; j < sampleCount; j++)
                {
                    if (values[j].value < values[i].value)
                    {
                        Element temp = values[i];
                        values[i] = values[j];
                        values[j] = temp;
                    }
                }
            }

            List<int> outList = new List<int>(numberOfMin);
            for (int i = 0; i < numberOfMin; i++)
            {
                outList.Add(values[i].index);
            }
            return outList;
        }
        
        
        void ShowHelp()
        {
            app.ShowHelp("Application framework\\menu2-edit", "selectsampleevenly.htm");
        }
        
        private void gridControl_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only the count column of existing PC rows is checked; the PC column is read-only.
            if (e.ColumnIndex == 1 && e.RowIndex < pcCount)
            {
                int value = 0;
                if (Int32.TryParse(e.FormattedValue.ToString(), out value))
                {
                    if (value >= 0)
                    {
                        // Integer division sets the limit: with 7 samples at most 3 may be
                        // entered, which keeps the n lowest and n highest positions of one PC from
                        // overlapping.
                        if (value <= sampleCount / 2)
                        {
                            btnOK.Enabled = true;
                        }
                        else
                        {
                            // Cancelling keeps focus in the cell until a valid value is entered,
                            // and OK stays disabled meanwhile.
                            e.Cancel = true;

                            string msgStr = "With only " + sampleCount + " samples you can mark a maximum of\n" + sampleCount / 2 + " max/min samples.";
                            unscTooltip.Show(gridControl, 1, msgStr, "Error", ToolTipIcon.Error);
                            btnOK.Enabled = false;
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                        unscTooltip.Show(gridControl, 1, "Please enter a valid positive integer value", "Error", ToolTipIcon.Error);
                        btnOK.Enabled = false;
                    }
                }
                else
                {
                    e.Cancel = true;
                    unscTooltip.Show(gridControl, 1, "Please enter a valid positive integer value", "Error", ToolTipIcon.Error);
                    btnOK.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A click on the title-bar help button is handled here and not passed to the base class,
        /// so the standard context-help cursor mode does not start.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCLBUTTONDOWN)
            {
                if ((int)m.WParam == HTHELP)
                {
                    ShowHelp();
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }

    /// <summary>
    /// Holds a sample's row index together with its score, so sorting in GetMaxSamples and
    /// GetMinSamples keeps track of which sample each value came from.
    /// </summary>
    public class Element
    {
        public int index;
        public double value;
        public Element(int indx, double val)
        {
            this.index = indx;
            this.value = val;
        }
    }
}
