using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Predict {
	/// <summary>
	/// Summary description for projectdlg.
	/// </summary>
	public class frmProject : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox cmbModels;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox cmbComponents;
		private ELROTIA.Components.UnscDataSelector dataSelector = null;
		
		private IApplication app;
		private IProject project;

		private const int HTHELP = 21;
		private const int WM_NCLBUTTONDOWN = 161;
		
		/// <summary>
		/// This list and the cmbModels items are kept in parallel.
		/// </summary>
		private List<IResult> results = new List<IResult>();
		private List<IMatrix> matrices = new List<IMatrix>();

		private IResult selectedModel = null;
		private IMatrix selectedX = null;

		private int numcomps = 0;
		private int modelAlgorithm = 0;
		private bool isPretreat = false;
		private string modelType = "";
		private bool allRangesSame = false;

		private string metadata = string.Empty;

		private string xKeepOut = string.Empty;
		private string xRange = string.Empty;

		private int xColCountWithKeepOut = 0;
		private int xColCountWithoutKeepOut = 0;

		private string[] maxRanges = null;

		//Changes to support range selection
		public string unscModelSampKeepout = string.Empty;
		public string unscModelVarKeepout = string.Empty;
		/// <summary>
		/// Control that shows the current validation error. Null means no error is recorded. Every
		/// check in ValidateUserInput runs only while this is null.
		/// </summary>
		private Control hHnd = null;

		private TooltipCtrl unscToolTipControl = new TooltipCtrl();

		private string errorText = string.Empty;

		public frmProject (IApplication appRef) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			app = appRef;
			project = (IProject)app.GetProject();
		}

		#region Properties
		/// <summary>
		/// Gets the selected model.
		/// </summary>
		/// <value>The model.</value>
		public IResult Model {
			get { return selectedModel; }
		}

		/// <summary>
		/// Gets the selected <see cref="IMatrix"/> for which the Projection has to be computed.
		/// </summary>
		/// <value>The selected <see cref="IMatrix"/>.</value>
		public IMatrix SelectedX	{
			get { return selectedX; }
		}

		/// <summary>
		/// Gets the number of components used for the projection.
		/// </summary>
		/// <value>The number of components.</value>
		public int NumComps {
			get { return numcomps; }
		}

		/// <summary>
		/// Gets a value indicating whether the pretreatments are applied onto the selected matrix
		/// </summary>
		/// <value>
		/// The value is 'true' if the pretreatments are applied; otherwise 'false'.
		/// </value>
		public bool IsPretreatmentApplied {
			get { return isPretreat; }
		}

		/// <summary>
		/// Gets keepout info for <see cref="IResult"/>.
		/// </summary>
		public string XKeepOut {
			get { return xKeepOut; }
		}

		/// <summary>
		/// Gets selected range for <see cref="IResult"/>.
		/// </summary>
		public string XRange {
			get { return xRange; }
		}

		/// <summary>
		/// Gets the type of the selected model ("pca", "pcr" or "pls")
		/// </summary>
		/// <value>The type of the selected model ("pca", "pcr" or "pls") </value>
		/// <remarks>
		/// This property is used in code to determine how to best
		/// handle the scores calculation logic.
		/// </remarks>
		public string UsedModelType {
			get { return modelType; }
		}
		#endregion

		#region Eventhandler
		private void OnLoad (object sender, EventArgs e) {
			this.dataSelector.Initialize (this.app);
			this.dataSelector.KOVisible = true;

			// Subscribed after Initialize, so range events start only once the selector is set up.
			dataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelector_RangeSelectionChanged);
		}

		//Need to use Shown event because its the last one in the pipeline after Load, SizeChanged event,Form's handle is initialized
		private void OnShown(object sender, EventArgs e) {
			// The matrix must be read before LoadModels, because selecting the first model
			// triggers validation, which reads selectedX.
			this.selectedX = this.dataSelector.GetSelectedMatrix (true);

			LoadModels ();
		}

		//Called when a range is created, updated or deleted - validate user input
		void dataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
		{
			this.selectedX = this.dataSelector.GetSelectedMatrix(true);
			if (selectedRange == null || selectedRange is MatrixColumnRange)
			{
				//for row to be highlighted when column range is changed
				if (hHnd != null && hHnd != this.dataSelector)
				{
					ValidateUserInput(hHnd);
				}
				else
				{
					this.hHnd = null;
					ValidateUserInput(this.dataSelector);
				}
			}
			else
			{
				// Row range changes in a mixed selection are not validated here.
				if (!this.dataSelector.IsMixedSelection)
				{
					//for col to be highlighted when row range is changed
					if (hHnd != null && hHnd != this.dataSelector)
					{
						ValidateUserInput(hHnd);
					}
					else
					{
						this.hHnd = null;
						ValidateUserInput(this.dataSelector);
					}
				}
			}
		}

		private void OnModelSelectionChanged (object sender, EventArgs e) {
			// results and cmbModels items are added together in LoadModels, so the same index
			// finds the matching model.
			this.selectedModel = results[cmbModels.SelectedIndex];

			if (this.selectedModel != null) {

				//Changes to support range selection in Unscrambler
				maxRanges = this.selectedModel.GetMaximumRange();

				Dictionary<string, string> resultMetadata = this.selectedModel.GetAllMetadata();
				if (resultMetadata.ContainsKey("algorithm"))
				{
					int.TryParse(resultMetadata["algorithm"], out modelAlgorithm);
				}

				// Check whether the model has the pretreat metadata
				if ((resultMetadata.ContainsKey("pretreatregistered"))
					&& (resultMetadata["pretreatregistered"] != null)
					&& (resultMetadata["pretreatregistered"].Trim() != string.Empty)) {
					isPretreat = true;
				} else {
					isPretreat = false;
				}				

				modelType = this.selectedModel.GetMetadata("modeltype");

				// Convert.ToInt32 returns 0 for a null string, which leaves the component list
				// empty. A non-numeric string throws.
				int maxPcs = Convert.ToInt32 (this.selectedModel.GetMetadata("maxpcs"));
				int usedPcs = Convert.ToInt32(this.selectedModel.GetMetadata("optPC"));

                cmbComponents.Items.Clear();
                for (int c = 1; c <= maxPcs; c++)
                {
                   cmbComponents.Items.Add(c); 
                }

				if (cmbComponents.Items.Count > 0) {
					if (usedPcs == 0) {
						cmbComponents.SelectedIndex = 0;
					} else {
						// The items are the boxed ints 1..maxpcs, so optPC is found at index
						// optPC-1. A value outside that range gives -1 and no selection.
						cmbComponents.SelectedIndex = cmbComponents.Items.IndexOf(usedPcs);
					}
				}

				Dictionary<string, string> modelParams = new Dictionary<string, string>();

				// Reset so that a model without the range metadata fails the "Insufficient
				// information" check in ValidateUserInput.
				metadata = string.Empty;
				//Added for application of keepouts when ranges are same
				if (isPretreat) {
					//Changes to support range selection in Unscrambler
					this.allRangesSame = Result.AreAllRangesSame(this.selectedModel);
					metadata = this.selectedModel.GetMetadata("originalrange");
				}
				else
				{
					this.allRangesSame = false;
					metadata = this.selectedModel.GetMetadata("mappedrange");
				}

				if (metadata != null && metadata != string.Empty) {
					modelParams = Result.GetModelInfo(metadata);
					//Added for application of keepouts when ranges are same
					if (allRangesSame) {
						this.SetModelInfoWhenAllRangeSame(modelParams);
					} else {
						this.SetModelInfo(modelParams);
					}
				}               
            }

            // Cleared so that a new model gets a full re-check and any old error goes away.
            this.hHnd = null;
			ValidateUserInput(this.cmbModels);
        }

		private void OnComponentsChanged(object sender, EventArgs e)
		{
			// The item at index i holds i+1, so index 2 means 3 components.
			numcomps = cmbComponents.SelectedIndex + 1;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
            //Added for application of keepouts when ranges are same
			if (this.allRangesSame) {
                // This uses xRange before it may be replaced by "1-n" below. For n = 7 the range
                // becomes "1-7".
                this.xKeepOut = RangeParserControl.GetMappedKeepOutRange(this.xRange, this.xKeepOut);
				if (this.selectedX.GetSize (Dimensions.Columns) == this.xColCountWithoutKeepOut) {
                    //Changes for row range support
                    this.xRange = "1-" + this.xColCountWithoutKeepOut;
                }
			}

			// The selection already has the reduced column count, so the keepout is dropped.
			if (!isPretreat && this.selectedX != null && this.selectedX.GetSize(Dimensions.Columns) == this.xColCountWithoutKeepOut) {
                this.xKeepOut = string.Empty;
			}

			// btnOK carries DialogResult.OK from the designer. Assigning it closes the modal form.
			this.DialogResult = ((Button)sender).DialogResult;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = ((Button)sender).DialogResult;
		}

		protected override void WndProc (ref Message m) {
			// The title-bar help button sends a non-client click with hit-test HTHELP; it is
			// handled here and not passed to the base, so help opens directly and the form never
			// enters context-help mode.
			if(m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP) {
				ShowHelp();
			} else {
				base.WndProc (ref m);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		private void ShowHelp() {
			app.ShowHelp ("Projection", "projectdlg.htm");
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1) ShowHelp ();
		}

		#endregion

		#region CustomMethod
		private void LoadModels()
		{
			int count = this.project.GetResultCount();
			for(int i = 0; i<count; i++){
				IResult res = this.project.GetResult(i);
				string modelType = res.GetMetadata("modeltype");
				if (modelType != null) {
					// Only PCA, PCR and PLS results are listed, in any letter case. Results
					// without a model type are skipped.
					if (modelType.Equals ("pca", StringComparison.CurrentCultureIgnoreCase)
						|| modelType.Equals ("pcr", StringComparison.CurrentCultureIgnoreCase)
						|| modelType.Equals("pls", StringComparison.CurrentCultureIgnoreCase)) {
						this.cmbModels.Items.Add(res.GetName());
						this.results.Add(res);
					}
				}
			}

			if (this.cmbModels.Items.Count > 0) {
				// Setting the index raises OnModelSelectionChanged, which validates. Only the
				// empty case needs an explicit call.
				this.cmbModels.SelectedIndex = 0;

			} else
			{
				this.hHnd = null;
				ValidateUserInput(this.cmbModels);
			}
		}

		private void SetModelInfo(Dictionary<string, string> parameters)
		{
			xColCountWithKeepOut = Convert.ToInt32 (parameters ["X"]);
			xRange = parameters ["XRANGE"];

			xKeepOut = parameters ["XKO"];

			//Changes to support range selection in Unscrambler
			this.unscModelSampKeepout = parameters["ROWKO"];
			this.unscModelVarKeepout = parameters["XKO"];

			if (this.isPretreat) {
				// With pretreatment only one variable count is accepted, because both counts are
				// the same.
				this.xColCountWithoutKeepOut = this.xColCountWithKeepOut;
			}else {
				if (xKeepOut == string.Empty) {
					xColCountWithoutKeepOut = xColCountWithKeepOut;
					return;
				}
				
				System.Collections.IList validRangeValues = RangeParserControl.GetList (xKeepOut);
				int keepOutCount = validRangeValues.Count;
				// For example, X of 10 with a keepout list of 3 entries gives 7, so a selection of
				// 10 or 7 columns is accepted.
				xColCountWithoutKeepOut = xColCountWithKeepOut - keepOutCount;
			}
			
		}

		//Added for application of keepouts when ranges are same
		private void SetModelInfoWhenAllRangeSame(Dictionary<string, string> parameters) {
			xColCountWithKeepOut = Convert.ToInt32 (parameters ["X"]);
			xRange = parameters ["XRANGE"];

			xKeepOut = parameters ["XKO"];

			//Changes to support range selection in Unscrambler
			this.unscModelSampKeepout = parameters["ROWKO"];
			this.unscModelVarKeepout = parameters["XKO"];

			System.Collections.IList validRangeValues = RangeParserControl.GetList (xRange);
			// Here the count without keepouts is the number of entries in XRANGE, not X minus the
			// keepouts.
			xColCountWithoutKeepOut = validRangeValues.Count;
		}

		/// <summary>
		/// Used to Validate the User Input
		/// </summary>
		/// <param name="control">Control for which tooltip message  needs ot be displayed</param>
		private void ValidateUserInput(Control control)
		{
			//There should be atleast one result/model in project browser to do XSelected.
			if (this.hHnd == null && this.cmbModels.Items.Count == 0)
			{
				this.hHnd = this.cmbModels;
				errorText = "A valid PCA, PCR or PLS model is required";
			}
			else if (this.hHnd == null && (this.metadata == null || this.metadata == string.Empty))
			{
				this.hHnd = this.cmbModels;
				errorText = "Insufficient information in model";
			}
			else if (this.hHnd == null && this.selectedX == null)
			{
				this.hHnd = this.dataSelector;
				errorText = "There are not enough samples/variables or all samples/variables kept out";
			}
			else if (this.hHnd == null && this.modelAlgorithm == 3 && !CheckRangeLimits())
			{
				this.hHnd = this.dataSelector;
				errorText = "The selection has non-numeric data.\nProjection cannot be performed on this data.";
			}
			else if (this.hHnd == null && this.modelAlgorithm != 3 && (!CheckRangeLimits() || Matrix.IsMissing(selectedX)))
			{
				this.hHnd = this.dataSelector;
				errorText = "The selection has non-numeric data or missing values.\nProjection cannot be performed on this data.";
			}
			else if (this.hHnd == null
				&& this.selectedX.GetSize(Dimensions.Columns) != this.xColCountWithKeepOut
				&& this.selectedX.GetSize(Dimensions.Columns) != this.xColCountWithoutKeepOut)
			{
				this.hHnd = this.dataSelector;
				if (xColCountWithKeepOut != xColCountWithoutKeepOut)
				{
					errorText = "Selection should have " + xColCountWithKeepOut + " or " + xColCountWithoutKeepOut + " variables\nto do Projection";
				}
				else
				{
					errorText = "Selection should have " + xColCountWithKeepOut + " variables\nto do Projection";
				}
			}
			
			if (this.hHnd != null) //means error so show error in tooltip
			{
				this.btnOK.Enabled = false; //disable if error
				this.unscToolTipControl.Show(this.hHnd, 1, errorText, "Error", ToolTipIcon.Error);
			}
			else
			{
				this.btnOK.Enabled = true; //enable if no error
				this.hHnd = null;
			}
		}
		/// <summary>
		/// Used to check the Selection range is with in the specified sample/variable range.
		/// </summary>
		/// <returns>Returns a bool value to depicting validity of Selection against the range</returns>
		private bool CheckRangeLimits()
		{
			// This is reached only after the metadata check passes, which needs a selected model,
			// so maxRanges is set. When the model's maximum range differs from xRange, only its
			// columns are checked for numeric data. Otherwise the whole selection is checked.
			if (this.maxRanges[0] != null && this.maxRanges[0] != string.Empty && this.xRange != this.maxRanges[0])
			{
				if (allRangesSame)
				{
					if (this.selectedX.GetSize(Dimensions.Columns) == this.xColCountWithKeepOut)
					{
						MatrixColumnRange mcr = new MatrixColumnRange();
						mcr.Range = this.maxRanges[0];
						mcr.Matrix = selectedX;
						IMatrix  chkM = mcr.GetAsMatrix ();

						if (!Matrix.IsDouble(chkM))
						{
							return false;
						}
					}
					else
					{
						if (!Matrix.IsDouble(selectedX))
						{
							return false;
						}
					}
				}
				else
				{
					MatrixColumnRange mcr = new MatrixColumnRange();
					mcr.Range = this.maxRanges[0];
					mcr.Matrix = selectedX;
					IMatrix  chkM = mcr.GetAsMatrix ();

					// A null sub-matrix passes the check.
					if (chkM != null && !Matrix.IsDouble(chkM))
					{
						return false;
					}
				}
			}
			else
			{
				if (!Matrix.IsDouble(selectedX))
				{
					return false;
				}
			}

			return true;
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.cmbModels = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbComponents = new System.Windows.Forms.ComboBox();
			this.dataSelector = new ELROTIA.Components.UnscDataSelector();
			this.SuspendLayout();
			//
			// cmbModels
			//
			this.cmbModels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbModels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbModels.FormattingEnabled = true;
			this.cmbModels.Location = new System.Drawing.Point(86, 18);
			this.cmbModels.Name = "cmbModels";
			this.cmbModels.Size = new System.Drawing.Size(210, 21);
			this.cmbModels.TabIndex = 1;
			this.cmbModels.SelectedIndexChanged += new System.EventHandler(this.OnModelSelectionChanged);
			//
			// label1
			//
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Select model";
			//
			// btnOK
			//
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(140, 192);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOk_Click);
			//
			// label4
			//
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(14, 58);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(69, 13);
			this.label4.TabIndex = 2;
			this.label4.Text = "Co&mponents ";
			//
			// btnCancel
			//
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(221, 192);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// cmbComponents
			//
			this.cmbComponents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbComponents.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbComponents.FormattingEnabled = true;
			this.cmbComponents.Location = new System.Drawing.Point(86, 54);
			this.cmbComponents.Name = "cmbComponents";
			this.cmbComponents.Size = new System.Drawing.Size(91, 21);
			this.cmbComponents.TabIndex = 3;
			this.cmbComponents.SelectedIndexChanged += new System.EventHandler(this.OnComponentsChanged);
			//
			// dataSelector
			//
			this.dataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelector.EnableColumnRange = true;
			this.dataSelector.EnableMatrix = true;
			this.dataSelector.EnableRowRange = true;
			this.dataSelector.GroupText = "Data";
			this.dataSelector.IsExpertMode = false;
			this.dataSelector.KOVisible = true;
			this.dataSelector.Location = new System.Drawing.Point(14, 90);
			this.dataSelector.Name = "dataSelector";
			this.dataSelector.SelectedColumnRange = null;
			this.dataSelector.SelectedRowRange = null;
			this.dataSelector.Size = new System.Drawing.Size(405, 90);
			this.dataSelector.TabIndex = 4;
			//
			// frmProject
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 226);
			this.Controls.Add(this.dataSelector);
			this.Controls.Add(this.cmbComponents);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbModels);
			this.HelpButton = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(440, 250);
			this.Name = "frmProject";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Project To Latent Space";
			this.Load += new System.EventHandler(this.OnLoad);
			this.Shown += new System.EventHandler(this.OnShown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

	}
}
