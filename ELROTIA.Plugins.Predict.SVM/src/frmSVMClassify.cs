/*
 * A dialog lets the user pick a stored SVM model and a data selection, checks that they fit
 * together, and passes both to SVMClassify.Predict through read-only properties. OnLoad sets up
 * dataSelector, and OnShown reads the selection and fills the model list. Choosing a model reads
 * its support vectors, parameters, pretreatment flag and range metadata to derive the column
 * counts a selection must have. Model changes and matrix or column-range changes run
 * ValidateUserInput, which disables OK and shows a tooltip for the first problem found. Pressing
 * OK loads the remaining model matrices and adjusts the keep-out and range strings that Predict
 * applies.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Predict
{
    public partial class frmSVMClassify : Form
    {
        /// <summary>
        /// Win32 message for a mouse press outside the client area and the hit-test code of the
        /// title-bar help button, both checked in WndProc.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTHELP = 0x15;       
       
        /// <summary>
        /// Filled together with the combo box items, so cmbModels.SelectedIndex indexes both lists
        /// alike.
        /// </summary>
        List<IResult> results = new List<IResult>();

        private IApplication app;
        private IResult selectedModel;
        private IMatrix selectedX;
        
        private string xKeepOut = string.Empty;
        private string xRange = string.Empty;
        /// <summary>
        /// Range metadata of the current model; null or empty makes validation report that the
        /// model has insufficient information.
        /// </summary>
        string metadata = string.Empty;
        /// <summary>
        /// Model column counts with and without keep-outs; a selection passes validation when it
        /// matches either of them.
        /// </summary>
        private int xColCountWithKeepOut;
        private int xColCountWithoutKeepOut;
        private bool isPretreat;
        private bool allRangesSame;
        string modelname="";
        private IMatrix prob;
        private IMatrix sv; 
        private IMatrix param;
        private IMatrix confusion;
        private IMatrix weights;
        TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = string.Empty;
        /// <summary>
        /// Control carrying the current validation error, or null when none has been found yet.
        /// ValidateUserInput only records an error while it is null, so the first failing check
        /// wins, and callers reset it to null before re-checking.
        /// </summary>
        private Control hHnd;

        public frmSVMClassify(IApplication appRef)
        {
            InitializeComponent();
            this.app = appRef;
        }

        public IResult Model
        {
            get { return selectedModel; }
        }

        public IMatrix SelectedX
        {
            get { return selectedX; }
        }

        public string ModelName
        {
            get { return selectedModel.GetName(); }
        }

        public IMatrix Prob
        {
            get { return prob; }
        }

        public IMatrix SV
        {
            get { return sv; }
        }

        public IMatrix Param
        {
            get { return param; }
        }

        public IMatrix Confusion
        {
            get { return confusion; }
        }

        public IMatrix Weights
        {
            get { return weights; }
        }

        public bool IsPretreatmentApplied
        {
            get { return isPretreat; }
        }

        public string XKeepOut
        {
            get { return xKeepOut; }
        }

        public string XRange
        {
            get { return xRange; }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            dataSelector.Initialize(this.app);
            dataSelector.KOVisible = true;
            dataSelector.RangeSelectionChanged += OnRangeSelectionChange;
        }
        /// <summary>
        /// The selection is read before LoadModels, because setting SelectedIndex there raises
        /// OnModelChanged, which validates against selectedX.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            selectedX = dataSelector.GetSelectedMatrix(true);
            LoadModels();
        }
        private void OnModelChanged(object sender, EventArgs e)
        {
            selectedModel = results[cmbModels.SelectedIndex];
            sv = selectedModel.GetMatrix("Support vectors");
            param = selectedModel.GetMatrix("Parameters");


            if (selectedModel != null)
            {
                Dictionary<string, string> metadataDictionary = selectedModel.GetAllMetadata();
                // A model counts as pretreated when its "pretreatregistered" metadata is present
                // and not blank.
                if (metadataDictionary.ContainsKey("pretreatregistered")
                   && metadataDictionary["pretreatregistered"] != null
                   && metadataDictionary["pretreatregistered"].Trim() != string.Empty)
                {
                    isPretreat = true;
                }
                else
                {
                    isPretreat = false;
                }
                Dictionary<string, string> modelInfo = new Dictionary<string, string>();
                this.metadata = string.Empty;
                // Pretreated models describe their columns through "originalrange" and may use the
                // all-ranges-same mapping; other models use "mappedrange".
                if (isPretreat)
                {
                    allRangesSame = Result.AreAllRangesSame(selectedModel);
                    this.metadata = selectedModel.GetMetadata("originalrange");
                }
                else
                {
                    allRangesSame = false;
                    this.metadata = selectedModel.GetMetadata("mappedrange");
                }


                if ((this.metadata != null) && (this.metadata != string.Empty))
                {
                    modelInfo = Result.GetModelInfo(this.metadata);

                    if (allRangesSame)
                    {
                        SetModelInfoWhenAllRangeSame(modelInfo);
                    }
                    else
                    {
                        SetModelInfo(modelInfo);
                    }
                }
            }

            this.hHnd = null;
            ValidateUserInput(cmbModels);
        }
        private void OnRangeSelectionChange(MatrixRangeAbstract selectedRange)
        {
            this.selectedX = dataSelector.GetSelectedMatrix(true);
            // Matrix changed;
            if (selectedRange == null || selectedRange is MatrixColumnRange)
            {
                // An error held by another control, such as the model list, is re-checked without
                // clearing hHnd, so it stays and OK remains disabled; only an error on
                // dataSelector, or none, is cleared and evaluated again.
                if (this.hHnd != null && this.hHnd != dataSelector)
                {
                    ValidateUserInput(this.hHnd);
                }
                else
                {
                    this.hHnd = null;
                    ValidateUserInput(dataSelector);
                }

            }
        }
        /// <summary>
        /// Loads the remaining model matrices at confirmation time, then rewrites the keep-out and
        /// range that Predict reads.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {

            SetMatrices();
            if (allRangesSame)
            {
                // The keep-out is remapped against the model range, and the range becomes the
                // first N columns; for N = 8 it reads "1-8".
                this.xKeepOut = RangeParserControl.GetMappedKeepOutRange(this.xKeepOut,this.xRange);
                this.xRange = "1-" + this.xColCountWithoutKeepOut;
            }

            if (!isPretreat)
            {
                if (this.selectedX != null)
                {
                    // A selection that already has the reduced column count needs no keep-out, so
                    // clearing it stops Predict from removing columns a second time.
                    if (this.selectedX.GetSize((int)Dimension.COLUMN) == this.xColCountWithoutKeepOut)
                    {
                        this.xKeepOut = string.Empty;
                    }


                }
            }
            this.DialogResult = (sender as Button).DialogResult;
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;

        }
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }
        private void ShowHelp()
        {

            app.ShowHelp("Support Vector Machine", "classifydlg.htm");
        }
        void LoadModels()
        {
            IProject project = app.GetProject();
            int resultCount = project.GetResultCount();
            for (int i = 0; i < resultCount; ++i)
            {
                IResult result = project.GetResult(i);
                // Only results with modeltype "svm" and a status other than "failure" are offered;
                // a result without a status is left out.
                if ((result.GetMetadata("modeltype") != null) && 
                    result.GetMetadata("modeltype").Equals("svm", StringComparison.CurrentCultureIgnoreCase)
                    && result.GetMetadata("status") != null)
                {
                    if (!result.GetMetadata("status").Equals("failure", StringComparison.CurrentCultureIgnoreCase))
                    {
                        cmbModels.Items.Add(result.GetName());
                        results.Add(result);
                    }
                }
            }
            
            // With no models, validation runs at once so OK is disabled and the error appears on
            // the model list.
            if (cmbModels.Items.Count > 0)
            {
                cmbModels.SelectedIndex = 0;
            }
            else
            {
                this.hHnd = null;
                ValidateUserInput(cmbModels);
            }
        }

        private void SetModelInfo(Dictionary<string, string> parameters)
        {

            xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
            xRange = parameters["XRANGE"];
            xKeepOut = parameters["XKO"];
            // Pretreated models count keep-out columns as still present, so both counts are equal.
            if (isPretreat)
            {
                xColCountWithoutKeepOut = xColCountWithKeepOut;
            }
            else
            {
                if (xKeepOut == string.Empty)
                {
                    xColCountWithoutKeepOut = xColCountWithKeepOut;
                }
                else
                {
                    // For X = 10 and a keep-out list of 2 entries this gives 8, so selections of
                    // 10 or 8 columns pass validation.
                    int count = RangeParserControl.GetList(this.xKeepOut).Count;
                    xColCountWithoutKeepOut = xColCountWithKeepOut - count;
                }
            }
        }

        private void SetModelInfoWhenAllRangeSame(Dictionary<string, string> parameters)
        {
            xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
            xRange = parameters["XRANGE"];
            xKeepOut = parameters["XKO"];
            // Here the usable column count is the number of entries in the model's X range.
            xColCountWithoutKeepOut = RangeParserControl.GetList(xRange).Count;
        }


        private void SetMatrices()
        {
            sv = selectedModel.GetMatrix("Support vectors");
            param = selectedModel.GetMatrix("Parameters");
            prob = selectedModel.GetMatrix("Probabilities");
            confusion = selectedModel.GetMatrix("Confusion");
            weights = selectedModel.GetMatrix("xweights");
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failure decides the error. The order is:
        /// a model exists, range metadata is present, a model is selected, support vectors and
        /// parameters exist, data is selected, the data is numeric, and the column count matches.
        /// Any failure disables OK and shows a tooltip on the control in hHnd.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            if ((hHnd == null) && (cmbModels.Items.Count == 0))
            {
                this.hHnd = this.cmbModels;
                this.errorText = "A valid SVM model is required";
            }

            if ((this.hHnd == null) && (this.metadata == null || this.metadata == string.Empty))
            {
                this.hHnd = this.cmbModels;
                this.errorText = "Insufficient information in model";

            }
            else if ((this.hHnd == null) && (this.selectedModel == null))
            {
                this.hHnd = cmbModels;
                this.errorText = "Select a valid SVM model";

            }
            else if ((this.hHnd == null) && ((this.sv == null) || (this.param == null)))
            {
                this.hHnd = this.cmbModels;
                this.errorText = "Select a valid SVM model";
            }

            else if ((this.hHnd == null) && (this.selectedX == null))
            {
                this.hHnd = this.dataSelector;
                this.errorText = "There are not enough samples/variables or all samples/variables kept out";

            }
            else if ((this.hHnd == null) && (!ELROTIA.Interfaces.Matrix.IsDouble(selectedX)))
            {
                this.hHnd = this.dataSelector;
                this.errorText = "The selection has non-numeric data.\nSVM Classification cannot be performed on this data.";
            }
            else if ((this.hHnd == null) && (selectedX.GetSize((int)Dimension.COLUMN) != xColCountWithKeepOut
                                              && selectedX.GetSize((int)Dimension.COLUMN) != xColCountWithoutKeepOut))
            {
                this.hHnd = this.dataSelector;
                if (xColCountWithKeepOut != xColCountWithoutKeepOut)
                {
                    this.errorText = "Selection should have " + xColCountWithKeepOut + " or " + 
                        xColCountWithoutKeepOut + " variables\nto do SVM Classification";
                }
                else
                {
                    this.errorText = "Selection should have " + xColCountWithKeepOut + " variables\nto do SVM Classification";
                }
            }

            if (this.hHnd != null)
            {
                this.btnOk.Enabled = false;
                unscToolTipControl.Show(this.hHnd, 1, this.errorText, "Error",
                   ToolTipIcon.Error);
            }
            else
            {
                this.btnOk.Enabled = true;
                this.hHnd = null;
            }
        }
        protected override void WndProc(ref Message m)
        {
            // A click on the title-bar help button, enabled by HelpButton, opens help instead of
            // the default handling; F1 does the same through OnKeyDown with KeyPreview on.
            if ((m.Msg == WM_NCLBUTTONDOWN) && ((int)m.WParam == HTHELP))
            {
                ShowHelp();
            }
            else
            {
                base.WndProc(ref m);
            }
        }
       
    }
}
