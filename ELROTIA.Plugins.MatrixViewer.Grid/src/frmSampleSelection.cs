/*
 * A modal dialog that lets the caller choose rows or columns of a matrix. The choice is made
 * either by typing or editing a range, or by asking a native routine to pick a given number of
 * them. The constructor sets the range editor and count limits to the row count. The SelectionType
 * setter can switch to columns and reset those limits. When the dialog is shown it moves to manual
 * range mode, and the radio buttons' CheckedChanged handlers enable only the controls for the
 * active mode. The caller reads Range after the dialog closes. Range then either parses the range
 * text or goes through GetStandardSelectSamples, which converts the matrices to TMatrix, calls
 * StandardSelect and reads the picks back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using ELROTIA.Interfaces;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class frmSampleSelection : System.Windows.Forms.Form
    {
        #region Dllimports

        /// <summary>
        /// Native routine that works on matrices in the TMatrix form made by
        /// Matrix.ConvertIMatrixToTMatrix. It takes the data matrix, the requested count and a
        /// one-row output matrix that the caller allocates.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "StandardSelect")]
        private static extern int StandardSelect(TMatrix dataMatrix, long numSamples, TMatrix samplesToSelect);

        #endregion
        
        private IApplication app;

        /// <summary>
        /// May be null. OK is then disabled, and the row-select button does nothing.
        /// </summary>
        private IMatrix mat;

        /// <summary>
        /// Passed to app.ShowRangeEditor as the kind of range to edit. The SelectionType setter
        /// makes it 2 for rows and 3 for columns.
        /// </summary>
        private int selectionType = 2; //Matrix

        private System.ComponentModel.IContainer components;

        private Button btnOK;
        private Button btnCancel;
        private RadioButton rbtnSelectSamples;
        private Button btnRowSelect;
        private GroupBox grpStandardSelection;
        private TextBox textBox1;
        private RadioButton rbtnPercentage;
        private RadioButton rbtnNumSamples;
        private NumericControl nupdnPercentage;
        private NumericControl nupdnNumSamples;
        private RadioButton rbtnStandardSelection;
        private RangeParserControl rngParser;
        private Label lblPercentage;

        public List<int> Range
        {
            // Each read of this property reruns the native selection when the number-of-samples
            // option is chosen. Returns null when neither branch applies.
            get
            {
                if (rbtnSelectSamples.Checked == true)
                {
                    List<int> range = rngParser.GetRangeList();
                    return range;
                }
                else if (rbtnNumSamples.Checked == true)
                {
                    // Columns are picked as the samples of the transposed matrix.
                    return GetStandardSelectSamples(columns ? new MatrixTransWrapper(mat, null, null, true) : mat, (int)nupdnNumSamples.Value);
                }

                return null;
            }
        }

        /// <summary>
        /// Set only by the SelectionType setter. When true, Range runs the native selection on a
        /// transposed view, so the picks refer to columns.
        /// </summary>
        private bool columns;

        /// <summary>
        /// 0 picks rows (samples), 1 columns (variables): the range limits and the range editor
        /// follow.
        /// </summary>
        public int SelectionType
        {
            // Only the maxima change; the minimum of 1 set in the constructor stays. For example,
            // a 50 x 200 matrix with value 1 gives limits of 1..200 and a selectionType of 3.
            set
            {
                columns = value == 1;
                selectionType = columns ? 3 : 2;
                if (mat != null)
                {
                    rngParser.MaxValue = (int)mat.GetSize(value);
                    nupdnNumSamples.Maximum = (int)mat.GetSize(value);
                }
            }
        }

        public frmSampleSelection( IApplication app, IMatrix mat)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.app = app;

            this.mat = mat;
            // Range parser and sample count are both limited to 1..row count. Without a matrix
            // nothing can be chosen, so OK stays disabled.
            if (mat != null)
            {

                // Set up the group select control
                rngParser.MaxValue = (int)mat.GetSize(0);
                rngParser.MinValue = 1;

                nupdnNumSamples.Maximum = (int)mat.GetSize(0);
                nupdnNumSamples.Minimum = 1;

               
            }
            else
            {
                btnOK.Enabled = false;
            }
        }

        private void OnShown(object sender, EventArgs e)
        {
            // The designer checks Standard selection. Switching here fires both CheckedChanged
            // handlers, which enable the range controls and disable the group, since handlers run
            // only on a change.
            rbtnSelectSamples.Checked = true;
        }

        /// <summary>
        /// The count and percentage inputs can be edited only while standard selection is checked.
        /// </summary>
        private void rbtnStandardSelection_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnStandardSelection.Checked == true)
            {
                grpStandardSelection.Enabled = true;
            }
            else
            {
                grpStandardSelection.Enabled = false;
            }
        }

        /// <summary>
        /// The typed range and the range-editor button are usable only in manual range mode, which
        /// keeps the two modes from being edited at once.
        /// </summary>
        private void rbtnSelectSamples_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnSelectSamples.Checked == true)
            {
                rngParser.Enabled = true;
                btnRowSelect.Enabled = true;
            }
            else
            {
                rngParser.Enabled = false;
                btnRowSelect.Enabled = false;
            }
        }


        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Copying the button's DialogResult closes the modal dialog with that result.
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// Opens the application's range editor over mat with the current selectionType, so it
        /// lists rows or columns to match SelectionType.
        /// </summary>
        private void btnRowSelect_Click(object sender, System.EventArgs e)
        {
            string title = "Row Selection";

            if (mat != null)
            {
                List<MatrixRangeAbstract> ranges = app.ShowRangeEditor(mat, null, null, selectionType, false, false, false, title);

                // Only the first returned range is copied into the parser.
                if (ranges != null && ranges[0] != null)
                {
                    rngParser.Text = ranges[0].Range;                   
                }
            }
        }

        /// <summary>
        /// Builds a 1 x numSamples integer buffer, converts it and the data matrix for the native
        /// call, then converts the buffer back and copies row 0 into a list in column order. For
        /// example, numSamples 3 returns a three-entry list holding whatever values the routine
        /// wrote.
        /// </summary>
        public List<int> GetStandardSelectSamples(IMatrix matrix, long numSamples)
        {
            string desc = "Samples";     // Description of the model matrix
            int dataType = (int)DataType.INTEGER;    // Data type of each element of the model matrix
            long[] size = new long[2];       // size[0] = 1 (row); size[1] = # of columns (dynamically assigned)
            size[0] = 1;
            size[1] = numSamples;
        
            // One-row output buffer with one integer column per requested sample, e.g. numSamples
            // 5 gives a 1 x 5 matrix and later a five-entry list.
            IMatrix iSampleMatrix = new Matrix(desc, (DataType)dataType, size);

            // Read back from the matrix, so the loop covers exactly the columns that were
            // allocated.
            long numColumns = iSampleMatrix.GetSize(1);
            
            // Zero-fill every column before handing the buffer to the native routine.
            for (int i = 0; i < numColumns; ++i)
            {
                iSampleMatrix.SetElement(0, new long[] { 0, i });
            }
            
            // The extern takes TMatrix, so both IMatrix objects are converted before the call.
            TMatrix sampleMatrix = Matrix.ConvertIMatrixToTMatrix(iSampleMatrix);
            TMatrix dataMatrix = Matrix.ConvertIMatrixToTMatrix(matrix);

            // The native routine writes its picks into sampleMatrix, so the result is read back
            // from it after the call rather than from the return value.
            int retVal = StandardSelect(dataMatrix, numSamples, sampleMatrix);

            // Converting back makes GetElement available for reading the picks.
            iSampleMatrix = Matrix.ConvertTMatrixToIMatrix(sampleMatrix);

            List<int> ranges = null;

            // Returns null if the converted matrix is null.
            if (iSampleMatrix != null)
            {
                // The size is taken from the converted matrix, not from numSamples, so the list
                // matches what came back.
                numColumns = iSampleMatrix.GetSize(1);
                ranges = new List<int>((int)numColumns);

                for (int i = 0; i < numColumns; ++i)
                {
                    // Each element is turned into an int with Convert.ToInt32 before it is added.
                    ranges.Add(Convert.ToInt32(iSampleMatrix.GetElement(new long[] { 0, i })));
                }
            }

            return ranges;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit Dispose, not during
            // finalization.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rbtnSelectSamples = new System.Windows.Forms.RadioButton();
            this.btnRowSelect = new System.Windows.Forms.Button();
            this.grpStandardSelection = new System.Windows.Forms.GroupBox();
            this.lblPercentage = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.rbtnPercentage = new System.Windows.Forms.RadioButton();
            this.rbtnNumSamples = new System.Windows.Forms.RadioButton();
            this.nupdnPercentage = new ELROTIA.Interfaces.NumericControl();
            this.nupdnNumSamples = new ELROTIA.Interfaces.NumericControl();
            this.rbtnStandardSelection = new System.Windows.Forms.RadioButton();
            this.rngParser = new ELROTIA.Interfaces.RangeParserControl();
            this.grpStandardSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnPercentage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnNumSamples)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(115, 189);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(196, 189);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // rbtnSelectSamples
            // 
            this.rbtnSelectSamples.AutoSize = true;
            this.rbtnSelectSamples.Location = new System.Drawing.Point(16, 16);
            this.rbtnSelectSamples.Name = "rbtnSelectSamples";
            this.rbtnSelectSamples.Size = new System.Drawing.Size(96, 17);
            this.rbtnSelectSamples.TabIndex = 0;
            this.rbtnSelectSamples.Text = "Select samples";
            this.rbtnSelectSamples.UseVisualStyleBackColor = true;
            this.rbtnSelectSamples.CheckedChanged += new System.EventHandler(this.rbtnSelectSamples_CheckedChanged);
            // 
            // btnRowSelect
            // 
            this.btnRowSelect.Enabled = false;
            this.btnRowSelect.Location = new System.Drawing.Point(304, 12);
            this.btnRowSelect.Name = "btnRowSelect";
            this.btnRowSelect.Size = new System.Drawing.Size(73, 25);
            this.btnRowSelect.TabIndex = 2;
            this.btnRowSelect.Text = "...";
            this.btnRowSelect.UseVisualStyleBackColor = true;
            this.btnRowSelect.Click += new System.EventHandler(this.btnRowSelect_Click);
            // 
            // grpStandardSelection
            // 
            this.grpStandardSelection.Controls.Add(this.lblPercentage);
            this.grpStandardSelection.Controls.Add(this.textBox1);
            this.grpStandardSelection.Controls.Add(this.rbtnPercentage);
            this.grpStandardSelection.Controls.Add(this.rbtnNumSamples);
            this.grpStandardSelection.Controls.Add(this.nupdnPercentage);
            this.grpStandardSelection.Controls.Add(this.nupdnNumSamples);
            this.grpStandardSelection.Location = new System.Drawing.Point(16, 60);
            this.grpStandardSelection.Name = "grpStandardSelection";
            this.grpStandardSelection.Size = new System.Drawing.Size(361, 123);
            this.grpStandardSelection.TabIndex = 4;
            this.grpStandardSelection.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBox1.Location = new System.Drawing.Point(14, 64);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(337, 52);
            this.textBox1.TabIndex = 5;
            this.textBox1.Text = "This is a versatile function for selecting samples for instrument transfer functi" +
    "ons, or for selecting representative sample sets using a leverage based calculat" +
    "ion.\r\n";
            // 
            // rbtnPercentage
            // 
            this.rbtnPercentage.AutoSize = true;
            this.rbtnPercentage.Location = new System.Drawing.Point(35, 37);
            this.rbtnPercentage.Name = "rbtnPercentage";
            this.rbtnPercentage.Size = new System.Drawing.Size(136, 17);
            this.rbtnPercentage.TabIndex = 2;
            this.rbtnPercentage.Text = "Percentage of samples:";
            this.rbtnPercentage.UseVisualStyleBackColor = true;
            // 
            // rbtnNumSamples
            // 
            this.rbtnNumSamples.AutoSize = true;
            this.rbtnNumSamples.Checked = true;
            this.rbtnNumSamples.Location = new System.Drawing.Point(35, 14);
            this.rbtnNumSamples.Name = "rbtnNumSamples";
            this.rbtnNumSamples.Size = new System.Drawing.Size(115, 17);
            this.rbtnNumSamples.TabIndex = 0;
            this.rbtnNumSamples.TabStop = true;
            this.rbtnNumSamples.Text = "Number of samples";
            this.rbtnNumSamples.UseVisualStyleBackColor = true;
            // 
            // nupdnPercentage
            // 
            this.nupdnPercentage.Location = new System.Drawing.Point(181, 35);
            this.nupdnPercentage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnPercentage.Name = "nupdnPercentage";
            this.nupdnPercentage.Size = new System.Drawing.Size(73, 20);
            this.nupdnPercentage.TabIndex = 3;
            this.nupdnPercentage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupdnPercentage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nupdnNumSamples
            // 
            this.nupdnNumSamples.Location = new System.Drawing.Point(181, 12);
            this.nupdnNumSamples.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnNumSamples.Name = "nupdnNumSamples";
            this.nupdnNumSamples.Size = new System.Drawing.Size(73, 20);
            this.nupdnNumSamples.TabIndex = 1;
            this.nupdnNumSamples.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupdnNumSamples.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // rbtnStandardSelection
            // 
            this.rbtnStandardSelection.AutoSize = true;
            this.rbtnStandardSelection.Checked = true;
            this.rbtnStandardSelection.Location = new System.Drawing.Point(16, 41);
            this.rbtnStandardSelection.Name = "rbtnStandardSelection";
            this.rbtnStandardSelection.Size = new System.Drawing.Size(113, 17);
            this.rbtnStandardSelection.TabIndex = 3;
            this.rbtnStandardSelection.TabStop = true;
            this.rbtnStandardSelection.Text = "Standard selection";
            this.rbtnStandardSelection.UseVisualStyleBackColor = true;
            this.rbtnStandardSelection.CheckedChanged += new System.EventHandler(this.rbtnStandardSelection_CheckedChanged);
            // 
            // rngParser
            // 
            this.rngParser.IsSingleSelection = false;
            this.rngParser.Location = new System.Drawing.Point(118, 16);
            this.rngParser.MaxValue = 0;
            this.rngParser.MinValue = 0;
            this.rngParser.Name = "rngParser";
            this.rngParser.Size = new System.Drawing.Size(180, 20);
            this.rngParser.TabIndex = 1;
            // 
            // lblPercentage
            // 
            this.lblPercentage.AutoSize = true;
            this.lblPercentage.Location = new System.Drawing.Point(256, 39);
            this.lblPercentage.Name = "lblPercentage";
            this.lblPercentage.Size = new System.Drawing.Size(15, 13);
            this.lblPercentage.TabIndex = 4;
            this.lblPercentage.Text = "%";
            // 
            // frmSampleSelection
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(387, 223);
            this.Controls.Add(this.rngParser);
            this.Controls.Add(this.rbtnStandardSelection);
            this.Controls.Add(this.grpStandardSelection);
            this.Controls.Add(this.btnRowSelect);
            this.Controls.Add(this.rbtnSelectSamples);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSampleSelection";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sample Selection";
            this.Shown += new System.EventHandler(this.OnShown);
            this.grpStandardSelection.ResumeLayout(false);
            this.grpStandardSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnPercentage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnNumSamples)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
