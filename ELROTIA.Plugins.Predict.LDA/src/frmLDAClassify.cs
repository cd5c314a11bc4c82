/*
 * Lets the user pick a stored LDA model and the data to classify, checks that the data fits the
 * model, and exposes the choices as read-only properties that LDAClassify reads after OK. OnShown
 * fetches the data selection and then loads the models; selecting a model, including the automatic
 * first selection, runs OnModelChanged, which derives the pretreatment flag, the model's range and
 * keep-out strings and the expected column counts. ValidateUserInput, called after model and range
 * changes, shows the first problem as a tooltip on the responsible control and disables OK. On OK
 * the model's matrices are fetched and the keep-out and range strings are adjusted for
 * LDAClassify.
 */
using ELROTIA.Components;
using ELROTIA.Interfaces;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
namespace ELROTIA.Plugins.Predict
{
	/// <summary>
	/// Dialog to select an LDA model and the data to classify.
	/// </summary>
	public partial class frmLDAClassify : Form
	{
		private IApplication app;
		/// <summary>
		/// Models listed in cmbModels, in the same order, so a combo index selects the matching
		/// result.
		/// </summary>
		List<IResult> results = new List<IResult>();
		private IResult selectedModel;
		private string xKeepOut = string.Empty;
        private string xRange = string.Empty;
		private IMatrix selectedX;
		/// <summary>
		/// Column count recorded in the model's range metadata, and the count left after its
		/// keep-outs; a selection must match one of the two.
		/// </summary>
		private int xColCountWithKeepOut;      
        private int xColCountWithoutKeepOut;      
        private bool isPretreat;
        private bool allRangesSame;
		/// <summary>
		/// Range metadata text of the selected model; when empty, validation reports insufficient
		/// model information.
		/// </summary>
		private string metadata = string.Empty;
		
		/// <summary>
		/// Method metadata of the chosen model, -1 until a model is chosen; LDAClassify passes it
		/// to the native prediction.
		/// </summary>
		public int method = -1;
		private IMatrix pooledcovinv;
		private IMatrix means;
		private IMatrix rinv;
		private IMatrix prior;
		private IMatrix hatdiag;
		private IMatrix labels ;
		private IMatrix confusion;
		private IMatrix weights ;

        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
		/// <summary>
		/// Control the current error is attached to, or null when no error is pending;
		/// ValidateUserInput only tests further while it is null, so the first failure found is the
		/// one shown.
		/// </summary>
		private Control hHnd = null;
		private string errorText = string.Empty;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public frmLDAClassify(IApplication appRef)
		{
			InitializeComponent();
			app = appRef;
		}

        #region Properties
        /// <summary>
        /// To get the selected model
        /// </summary>
        public ELROTIA.Interfaces.IResult Model
        {
            get
            {
                return selectedModel;
            }
        }

        /// <summary>
        /// To get selected matrix
        /// </summary>
        public IMatrix SelectedX
        {
            get
            {
                return selectedX;
            }
        }

        /// <summary>
        /// To get model name
        /// </summary>
        public string ModelName
        {
            get
            {
                return selectedModel.GetName();
            }
        }

        public IMatrix PooledCovInv
        {
            get
            {
                return pooledcovinv;
            }
        }

        public IMatrix Means
        {
            get
            {
                return means;
            }
        }

        public IMatrix Rinv
        {
            get
            {
                return rinv;
            }
        }

        public IMatrix Prior
        {
            get
            {
                return prior;
            }
        }

        public IMatrix HatDiag
        {
            get
            {
                return hatdiag;
            }
        }

        public IMatrix Labels
        {
            get
            {
                return labels;
            }
        }

        public IMatrix Confusion
        {
            get
            {
                return confusion;
            }
        }

        public IMatrix Weights
        {
            get
            {
                return weights;
            }
        }

        public bool IsPretreatmentApplied
        {
            get
            {
                return isPretreat;
            }
        }

        public string XKeepOut
        {
            get
            {
                return xKeepOut;
            }
        }

        public string XRange
        {
            get
            {
                return xRange;
            }
        }
        #endregion

		#region Eventhandlers
		/// <summary>
		/// Actions to be performed on load of the dialog
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{			
			dataSelector.Initialize(app);
			dataSelector.KOVisible = true;
			dataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnRangeSelectionChange);
		}
		
		/// <summary>
		/// Actions to be performed on load shown event of the dialog
		/// </summary>
		private void OnShown(object sender, EventArgs e)
		{
            // The selection is read before LoadModels because choosing the first model triggers
            // validation against it.
            selectedX = dataSelector.GetSelectedMatrix(true);
			LoadModels();
		}

		/// <summary>
		/// To perform actions when model selection changed
		/// </summary>
		private void OnModelChanged(object sender, EventArgs e)
		{
			// Reads the pooled inverse covariance and method for the type label; the label keeps
			// its old text for other method values or when that matrix is absent.
			selectedModel = results[cmbModels.SelectedIndex];
			pooledcovinv = selectedModel.GetMatrix("Pooled CovInv");
			
			method = Convert.ToInt32(selectedModel.GetMetadata("method"));
			
			if(pooledcovinv != null && method == 0)
			{
				lblTypeText.Text = "Linear DA with " + Convert.ToString(pooledcovinv.GetSize(1)) + " variables";
			}
			else if(pooledcovinv != null && method == 1)
			{
				lblTypeText.Text = "Quadratic DA with " + Convert.ToString(pooledcovinv.GetSize(1)) + " variables";
			}
			else if(pooledcovinv != null && method == 2)
			{
				lblTypeText.Text = "Mahalanobis DA with " + Convert.ToString(pooledcovinv.GetSize(1)) + " variables";
			}
			if(selectedModel != null)
			{
                Dictionary<string, string> allMetadata = selectedModel.GetAllMetadata();
                // A non-blank pretreatregistered entry marks a pretreated model; then the original
                // range is parsed, otherwise the mapped range.
                if (allMetadata.ContainsKey("pretreatregistered") && allMetadata["pretreatregistered"] != null && allMetadata["pretreatregistered"].Trim() != string.Empty)
                {
                    isPretreat = true;
                }
                else
                {
                    isPretreat = false;
                }
                Dictionary<string, string> nparam = new Dictionary<string, string>();
                metadata = string.Empty;
                if (isPretreat)
                {
                    allRangesSame = Result.AreAllRangesSame(selectedModel);
                    metadata = selectedModel.GetMetadata("originalrange");
                }
                else
                {
                    allRangesSame = false;
                    metadata = selectedModel.GetMetadata("mappedrange");
                }
                if (metadata != null && metadata != string.Empty)
                {
                    nparam = Result.GetModelInfo(metadata);
                    if (allRangesSame)
                    {
                        SetModelInfoWhenAllRangeSame(nparam); //may appear redundant but is needed when preproc changed from orig to ko/column to true
                    }
                    else
                    {
                        SetModelInfo(nparam);
                    }
                }
            }
            // Clears any earlier error so the new model is validated from the start.
            hHnd = null;
            ValidateUserInput(cmbModels);
		}

        /// <summary>
        /// Store the selected x range
        /// </summary>
        private void OnRangeSelectionChange(MatrixRangeAbstract selectedRange)
        {
            // Only built-in or column range changes revalidate; an error already attached to the
            // model box is shown again and the data is not rechecked until the model changes.
            selectedX = dataSelector.GetSelectedMatrix(true); //So that matching is done based on the actual matrix
            //selectedRange as null occurs for all the in-built ranges else it would be a column range
            if(selectedRange == null || selectedRange is MatrixColumnRange)
            {
                if (hHnd != null && hHnd != dataSelector )
                {
                    ValidateUserInput(hHnd);
                    return;
                }
                hHnd = null;
                ValidateUserInput(dataSelector);
            }
        }

		/// <summary>
		/// To get model selected
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			// Apart from pooledcovinv, the model matrices are loaded only here, so those
			// properties stay null unless OK is pressed.
			SetMatrices();

            // When all ranges are the same, the keep-out string is mapped against the range and
            // the range becomes the full span of the reduced columns, e.g. 8 columns give "1-8".
            if (allRangesSame)
            {
                xKeepOut = RangeParserControl.GetMappedKeepOutRange(xKeepOut, xRange);
                xRange = "1-" + xColCountWithoutKeepOut;
            }

            // Without pretreatment, a selection that already has the reduced column count gets no
            // keep-outs, so LDAClassify does not remove columns again.
            if (!isPretreat && selectedX != null && selectedX.GetSize(1) == xColCountWithoutKeepOut)
            {
                xKeepOut = string.Empty;
            }

            this.DialogResult = (sender as Button).DialogResult;
		}

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

		/// <summary>
		/// To perform the actions to be performed on key down
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.F1)
			{
				ShowHelp();
			}
		}
        #endregion

		#region User defined Methods
		/// <summary>
		/// To show help information
		/// </summary>
		private void ShowHelp()
		{
			app.ShowHelp("Linear Discriminant Analysis", "classifydlg.htm");
		}
		
		/// <summary>
		/// To load models
		/// </summary>
		private void LoadModels()
		{
			IProject proj = app.GetProject();
			int count = proj.GetResultCount();

			for(int i=0; i<count; i++)
			{
				IResult result = proj.GetResult(i);
                // Only results whose modeltype is lda, ignoring case, and whose status is not
                // failure are offered.
                if (result.GetMetadata("modeltype") != null && result.GetMetadata("modeltype").Equals("lda", StringComparison.CurrentCultureIgnoreCase)
                    && !string.Equals(result.GetMetadata("status"), "failure", StringComparison.CurrentCultureIgnoreCase))
                {
					cmbModels.Items.Add(result.GetName());
					results.Add(result);
				}
			}

			if(cmbModels.Items.Count > 0)
			{   // first model is selected by default
				// Setting the index raises SelectedIndexChanged, which runs OnModelChanged and
				// validation; with no models, validation runs directly to report the missing
				// model.
				cmbModels.SelectedIndex = 0;
			}
            else
            {
                hHnd = null;
                ValidateUserInput(cmbModels);
            }
		}

        /// <summary>
        /// To set model information
        /// </summary>
        private void SetModelInfo(Dictionary<string, string> parameters)
        {
            // The X, XRANGE and XKO keys must be present in the parsed metadata. Without
            // pretreatment, the reduced count subtracts the parsed keep-out entries, e.g. 10
            // columns with 2 keep-outs give 8.
            xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
            xRange = parameters["XRANGE"];
            xKeepOut = parameters["XKO"];

            if (isPretreat) // number of variables from metadata will not be affected by preprocessing
            {
                xColCountWithoutKeepOut = xColCountWithKeepOut;
                return;
            }
            
            if (xKeepOut == string.Empty)
            {
                xColCountWithoutKeepOut = xColCountWithKeepOut;
                return;
            }
            int keepoutCount = RangeParserControl.GetList(xKeepOut).Count;
            xColCountWithoutKeepOut = xColCountWithKeepOut - keepoutCount;
        }

        /// <summary>
        /// Here the reduced count is the number of entries in the parsed range, not X minus the
        /// keep-outs.
        /// </summary>
        private void SetModelInfoWhenAllRangeSame(Dictionary<string, string> parameters)
        {
            xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
            xRange = parameters["XRANGE"];
            xKeepOut = parameters["XKO"];
            xColCountWithoutKeepOut = RangeParserControl.GetList(xRange).Count;            
        }

		/// <summary>
		/// To set matrices 
		/// </summary>
		private void SetMatrices()
		{
			// Each matrix is looked up by its name in the selected model.
			pooledcovinv = selectedModel.GetMatrix("Pooled CovInv");
			rinv = selectedModel.GetMatrix("CovInv");
			means = selectedModel.GetMatrix("Mean");
			prior = selectedModel.GetMatrix("Prior probabilities");
			hatdiag = selectedModel.GetMatrix("Diagonal Rsqs");
			labels = selectedModel.GetMatrix("Labels");
			confusion = selectedModel.GetMatrix("Confusion");
			weights = selectedModel.GetMatrix("xweights");
		}
		#endregion

		/// <summary>
		/// Checks in a fixed order: a model exists, it has range metadata, one is selected, it has
		/// a pooled inverse covariance, data is selected, the data is numeric, and its column count
		/// matches either expected count. E.g. with 10 or 8 expected, a 9-column selection fails
		/// the last check.
		/// </summary>
		private void ValidateUserInput(Control control)
		{
			if(hHnd == null && cmbModels.Items.Count == 0)
			{                
				hHnd = cmbModels;
				errorText = "A valid LDA model is required";
			}
            else if (hHnd == null && (metadata == null || metadata == string.Empty))
            {
                hHnd = cmbModels;
                errorText = "Insufficient information in model";
            }
			else if(hHnd == null && selectedModel == null)
			{				
				hHnd = cmbModels;
				errorText = "Select a valid LDA model";
			}
            else if (hHnd == null && pooledcovinv == null)
            {
                hHnd = cmbModels;
                errorText = "Select a valid LDA model";
            }
			else if(hHnd == null && selectedX == null)
			{              
				hHnd = dataSelector;
				errorText = "There are not enough samples/variables or all samples/variables kept out";
			}
			else if(hHnd == null && !Matrix.IsDouble(selectedX) )
			{               
				hHnd = dataSelector;
				errorText = "The selection has non-numeric data.\nLDA Classification cannot be performed on this data.";
			}
			else if(hHnd == null && selectedX.GetSize(1) != xColCountWithKeepOut && selectedX.GetSize(1) != xColCountWithoutKeepOut)
			{				
				hHnd = dataSelector;
                if (xColCountWithKeepOut != xColCountWithoutKeepOut)
                {
                    errorText = "Selection should have " + xColCountWithKeepOut + " or " + xColCountWithoutKeepOut + " variables\nto do LDA Classification";
                }
                else
                {
                    errorText = "Selection should have " + xColCountWithKeepOut + " variables\nto do LDA Classification"; 
                }
			}			
			
			// An error keeps OK disabled until a later validation passes.
			if(hHnd != null)
			{
                btnOk.Enabled = false;
				unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
			}
			else
			{
                btnOk.Enabled = true;
                hHnd = null;
			}
		}

        protected override void WndProc(ref Message m)
        {
            // The caption help button sends a non-client click with the help hit-test code; it is
            // answered with help and not passed to the base handler.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
                return;
            }
            base.WndProc(ref m);
        }
	}
}
