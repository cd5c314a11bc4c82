/*
 * A dialog that applies a weighting transformation to the part of a matrix the user selects and
 * hands back a new matrix. Load gives the application to the data selector and the weight control
 * and subscribes to range changes; Shown and each range change reload the selection into the
 * weight control and revalidate it, which enables or disables OK. OK converts the selection and
 * the computed weights, runs the wrapper, then builds the output's headers, subset, name and
 * metadata and writes an audit line. The fields hHnd and errorText carry the current validation
 * error between calls. The caller reads OutputMatrix after OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
    public partial class frmWeights : Form
    {
        #region Constructor

        /// <summary>
        /// The creator and version are only stored here; they are later written into the
        /// pretreatment metadata entry.
        /// </summary>
        public frmWeights(IApplication mainApp, string Creator, string Version)
        {
            InitializeComponent();

            app = mainApp;
            creator = Creator;
            version = Version;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Stays null until OK is clicked, because only btnOK_Click assigns outputMatrix.
        /// </summary>
        public IMatrix OutputMatrix
        {
            get { return outputMatrix; }
        }

        #endregion

        #region Events

        /// <summary>
        /// load event
        /// </summary>
        private void frmWeights_Load(object sender, EventArgs e)
        {
            this.unscDataSelector.Initialize(this.app);
            this.weightControl.InitializeApp(this.app);
            // The range handler is attached here, after both controls have received the
            // application, so it cannot run before Load.
            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
        }

        /// <summary>
        /// OnShown
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // Shown comes after Load, so the selector is initialized; hHnd is still null, so
            // ValidateUserInput checks this first selection.
            selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            weightControl.InitializeMatrix(selectedMatrix);
            ValidateUserInput(this.unscDataSelector);
        }

        /// <summary>
        /// RangeSelectionChanged
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // A column range change always reloads; a row range change reloads only when the
            // selection is not mixed. hHnd is cleared first because ValidateUserInput re-checks
            // the selection only when hHnd is null.
            if (selectedRange is MatrixColumnRange)
            {
                hHnd = null;
                weightControl.InitializeMatrix(selectedMatrix);
                ValidateUserInput(unscDataSelector);
                return;
            }
            else if (!unscDataSelector.IsMixedSelection)
            {
                hHnd = null;
                weightControl.InitializeMatrix(selectedMatrix);
                ValidateUserInput(unscDataSelector);
            }
        }

        /// <summary>
        /// OnOK click event
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            WeightsWrapper wrapper = new WeightsWrapper();
            // Both matrices are fetched again here, so the result uses the selection as it stands
            // when OK is clicked.
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            TMatrix selected = Matrix.ConvertIMatrixToTMatrix(selectedMatrix);
            TMatrix weights = Matrix.ConvertIMatrixToTMatrix(this.weightControl.Compute());
            // The result is read back from selected at the next step, so this call is relied on to
            // write into selected.
            wrapper.ComputeWeighted(selected, weights);

            outputMatrix = Matrix.ConvertTMatrixToIMatrix(selected);
            // Headers come from the selection, whose rows and columns match the weighted data.
            Matrix.CopyRowHeaders(selectedMatrix, outputMatrix);
            Matrix.CopyColumnHeaders(selectedMatrix, outputMatrix);

            // SetOutputMatrix may replace outputMatrix with a subset copy, so the name is set
            // afterwards on the final object; input "Spectra" gives "Spectra_Weighted".
            SetOutputMatrix();
            outputMatrix.SetName(inputMatrix.GetName() + "_Weighted");

            Matrix.FreeTMatrix(weights);

            // Runs after SetOutputMatrix because it reads numpretreat from the output's metadata,
            // which may have been copied from the input.
            SetAllMetadata();

            app.Audit(GetUserLogString());

            Cursor.Current = Cursors.Default;
            // Setting DialogResult closes the modal dialog with OK.
            this.DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// Click
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// KeyDown
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // F1 reaches this handler even when a child control has focus, because KeyPreview is
            // set on the form.
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// help
        /// </summary>
        private void ShowHelp()
        {
            app.ShowHelp(@"Transform\Weights", "transformationdlg.htm");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With no range selected, it copies all input metadata except "internalname" and rebuilds
        /// every row and column range as a new object on the output. Otherwise it builds index
        /// lists, filling a missing side with every index, and replaces outputMatrix with the
        /// result of CopySubsetMatrix.
        /// </summary>
        private void SetOutputMatrix()
        {
            if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)
            {
                // cases when user has not specified range but wants the whole matrix to be copied
                Dictionary<string, string> metaData = inputMatrix.GetAllMetadata();
                foreach (string key in metaData.Keys)
                {
                    if (key.CompareTo("internalname") != 0)
                        outputMatrix.SetMetadata(key, metaData[key]);
                }

                List<MatrixRowRange> rowRanges = inputMatrix.GetRowRanges();
                foreach (MatrixRowRange rowRange in rowRanges)
                {
                    MatrixRowRange newRange = new MatrixRowRange();
                    newRange.Name = rowRange.Name;
                    newRange.Color = rowRange.Color;
                    newRange.NamewithRange = rowRange.NamewithRange;
                    newRange.Range = rowRange.Range;
                    outputMatrix.AddRange(newRange);
                }

                List<MatrixColumnRange> columnRanges = inputMatrix.GetColumnRanges();
                foreach (MatrixColumnRange columnRange in columnRanges)
                {
                    MatrixColumnRange newRange = new MatrixColumnRange();
                    newRange.Name = columnRange.Name;
                    newRange.Color = columnRange.Color;
                    newRange.NamewithRange = columnRange.NamewithRange;
                    newRange.Range = columnRange.Range;
                    outputMatrix.AddRange(newRange);
                }
            }
            else
            {
                if (unscDataSelector.SelectedRowRange == null)
                {
                    rowRange = new List<int>();
                    // Indices are zero-based; for 5 input rows this gives 0,1,2,3,4.
                    for (int i = 0; i < inputMatrix.GetSize(0); i++)
                    {
                        rowRange.Add(i);
                    }
                    columnRange = unscDataSelector.SelectedColumnRange.GetList();
                }
                else if (unscDataSelector.SelectedColumnRange == null)
                {
                    columnRange = new List<int>();
                    for (int j = 0; j < inputMatrix.GetSize(1); j++)
                    {
                        columnRange.Add(j);
                    }
                    rowRange = unscDataSelector.SelectedRowRange.GetList();
                }
                else
                {
                    rowRange = unscDataSelector.SelectedRowRange.GetList();
                    columnRange = unscDataSelector.SelectedColumnRange.GetList();
                }

                outputMatrix = this.inputMatrix.CopySubsetMatrix(this.outputMatrix, this.rowRange, this.columnRange);
            }
        }

        /// <summary>
        /// Marked unsafe because the weight values are read through a raw float pointer.
        /// </summary>
        private unsafe void SetAllMetadata()
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());

            // Counts come from the whole input matrix, not the selection.
            int numrows = (int)inputMatrix.GetSize(0);
            int numcols = (int)inputMatrix.GetSize(1);

            string rrange = string.Empty;
            string crange = string.Empty;

            if (unscDataSelector.SelectedRowRange == null)
            {
                // Ranges are written 1-based; with 20 rows and no row range, this gives "1-20".
                rrange = "1-" + numrows.ToString();
            }
            else
            {
                rrange = unscDataSelector.SelectedRowRange.Range;
            }

            if (unscDataSelector.SelectedColumnRange == null)
            {
                crange = "1-" + numcols.ToString();
            }
            else
            {
                crange = unscDataSelector.SelectedColumnRange.Range;
            }

            Dictionary<string, string> meta = outputMatrix.GetAllMetadata();
            int pretreatNumber = 1;
            if (meta != null)
            {
                // An existing count is incremented, so 2 becomes 3; with no key the number stays
                // 1. If the key exists but does not parse, TryParse leaves 0 and that is not
                // incremented, so 0 is written.
                if (meta.ContainsKey("numpretreat") && int.TryParse(meta["numpretreat"], out pretreatNumber))
                {
                    pretreatNumber++;
                }
            }
            outputMatrix.SetMetadata("numpretreat", pretreatNumber.ToString());

            string ACodes = string.Empty;
            string BCodes = string.Empty;
            string CCodes = string.Empty;
            IMatrix weightValues = this.weightControl.GetWeightValues();
            // The raw array holds the three columns one after another, each len long. With 6
            // elements, len is 2: ACodes takes elements 0 and 1, BCodes 2 and 3, CCodes 4 and 5.
            // Each value is followed by a comma, so two codes give "1,2,".
            if (weightValues != null && weightValues.GetSize(1) == 3)
            {
                IntPtr matPtr = weightValues.GetRawDataArray();
                float* mat = (float*)matPtr.ToPointer();
                int len = (int)(weightValues.GetElementCount() / 3);
                for (int i = 0; i < len; i++)
                {
                    ACodes += mat[i] + ",";
                    BCodes += mat[i + len] + ",";
                    CCodes += mat[i + 2 * len] + ",";
                }
            }
            // With numpretreat 3, the entry key is "pretreatment3".
            string key = "pretreatment" + pretreatNumber.ToString();
            // ACodes is written under CODES, BCodes under A and CCodes under B.
            string value = "TRANS=" + transformation + ";" + "CREATOR=" + creator + ";" + "VERSION=" + version + ";" + "ROWRANGE=" + rrange + ";" + "COLRANGE=" + crange + ";"
             + "ROWS=" + numrows + ";" + "COLS=" + numcols + ";" + "CODES=" + ACodes + ";" + "A=" + BCodes + ";" + "B=" + CCodes;
            this.outputMatrix.SetMetadata(key, value);

            // Unlike the pretreatment entry, this summary reports the output's own size and the
            // current local time.
            String originValue = "Name : " + outputMatrix.GetName() + Environment.NewLine + "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1)
                + Environment.NewLine + "Created : " + DateTime.Now.ToString() + Environment.NewLine + "Applied Transformation : " + transformation + Environment.NewLine
                + "Weights : " + this.weightControl.GetWeightsInfo() + Environment.NewLine;
            this.outputMatrix.SetMetadata("origin", originValue);

        }

        /// <summary>
        /// Returns an empty string while no input matrix has been read, which happens only in
        /// btnOK_Click; ranges use the same 1-based "1-N" default as the metadata.
        /// </summary>
        private string GetUserLogString()
        {
            if(inputMatrix == null)
            {
                return string.Empty;
            }

            string logString = string.Empty;
            logString += ("Applied " + this.transformation + " transformation on \"" + this.inputMatrix.GetName() + "\"");
            if (this.unscDataSelector.SelectedRowRange != null)
            {
                logString += ";Row range : " + this.unscDataSelector.SelectedRowRange.Range;
            }
            else
            {
                logString += ";Row range : " + "1-" + this.inputMatrix.GetSize(0);
            }
            if (this.unscDataSelector.SelectedColumnRange != null)
            {
                logString += ";Column range : " + this.unscDataSelector.SelectedColumnRange.Range;
            }
            else
            {
                logString += ";Column range : " + "1-" + this.inputMatrix.GetSize(1);
            }

            logString += ";Weights : " + this.weightControl.GetWeightsInfo();

            return logString;
        }

        /// <summary>
        /// The selection is re-evaluated only when no error is held and the caller is the selector;
        /// otherwise an existing error stays shown and OK stays disabled. A null selection is
        /// checked before the numeric test, so IsDouble never gets null.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            if (hHnd == null && control == this.unscDataSelector)
            {
                if (this.selectedMatrix == null)
                {
                    this.hHnd = control;
                    this.errorText = "There are not enough samples/variables to perform Weights transformation";
                }
                else if (!Matrix.IsDouble(this.selectedMatrix))
                {
                    this.hHnd = control;
                    this.errorText = "The selection has non-numeric data.\nWeights cannot be applied on this data.";
                }
                else
                {
                    this.hHnd = null;
                }
            }

            if (this.hHnd != null)
            {
                this.btnOK.Enabled = false;
                this.unscToolTipControl.Show(this.hHnd, 1, this.errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                this.btnOK.Enabled = true;
                this.hHnd = null;
            }
        }

        #endregion

        #region Private Methods

        #region Constants

        /// <summary>
        /// Hit-test value of the caption help button.
        /// </summary>
        private const int HTHELP = 21;

        /// <summary>
        /// The standard Windows message for a mouse press on the non-client area, such as the
        /// caption buttons.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0x00a1;

        #endregion

        /// <summary>
        /// Method used to ensure that help shows up when the caption help button is clicked.
        /// </summary>
        /// <param name="m">Windows Message passed in.</param>
        protected override void WndProc(ref Message m)
        {
            // A press on the caption help button opens the help topic and returns without calling
            // base, so the default handling of that press is skipped.
            if ((m.Msg == WM_NCLBUTTONDOWN) && ((int)m.WParam == HTHELP))
            {
                ShowHelp();
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; base.Dispose then releases the form
            // and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
