/*
 * Collects the settings for an MSC/EMSC transform and hands them to the caller as a Params object.
 * The user picks an input range, optional test samples and omitted variables, reference, good and
 * bad spectra, channel weights, or instead a saved model from the project. Each event handler
 * updates the form's fields and then calls ValidateUserInput. That method keeps the first failing
 * control in hHnd, disables OK and shows an error tooltip on that control. btnOK_Click turns the
 * UI state into numeric codes, index lists and matrices, or loads them through SetModelInfo.
 * GetParams then copies those fields, so it returns what was captured at the last OK click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Transform
{
	/// <summary>
	/// GUI interface for common computation engine EMSC class.
	/// </summary>
	public partial class frmEMSC : Form
	{
		/// <summary>
		/// Host application. It supplies the project, the range editor and help. Load calls
		/// GetProject on it without a null check, so it must be set.
		/// </summary>
		ELROTIA.Interfaces.IApplication app;
		EMSCWrapper wrapper;
        /// <summary>
        /// Set by chkEMSC_CheckedChanged and overwritten by SetModelInfo. While false, the three
        /// spectrum-change handlers discard their matrices instead of reading them.
        /// </summary>
        private bool isEMSC;
        /// <summary>
        /// The whole matrix behind unscDataSelector, whatever range is selected. It is read again
        /// in OnShown and in btnOK_Click.
        /// </summary>
        IMatrix fullInputMatrix;
        /// <summary>
        /// The chosen row/column subset. It stays null until OnShown. The validation size checks
        /// and AddModels compare against its sizes.
        /// </summary>
        IMatrix selectedMatrix;
		/// <summary>
		/// Single-row integer matrix of sample indices built by SetTestSamplesMatrix. It is set
		/// back to null when the test-sample checkbox is cleared.
		/// </summary>
		IMatrix matrixTestSamples;
        IMatrix matrixOmitVariables;
        IMatrix matrixRefSpectra;
        IMatrix matrixGoodSpectra;
        IMatrix matrixBadSpectra;
		/// <summary>
		/// Filled by weightsControl.Compute when OK is clicked with channel weights enabled. It is
		/// set back to null when that option is cleared.
		/// </summary>
		IMatrix matrixChannelWeights;

		/// <summary>
		/// Range objects that mirror the two range text boxes. ValidateUserInput compares their
		/// Count with the matrix dimensions.
		/// </summary>
		MatrixColumnRange omitVariables = new MatrixColumnRange();
		MatrixRowRange testSamples = new MatrixRowRange();
		/// <summary>
		/// Dirty flags. TextChanged sets them and Leave clears them, so re-parsing and validation
		/// on Leave only happen after the text was edited.
		/// </summary>
		bool testSamplesChanged = false;
		bool omitVariablesChanged = false;		

		/// <summary>
		/// Codes passed to the engine. The offset/slope pair comes from SetModelOffset (1, 0 or
		/// -2). The three channel/spectrum codes come from SetChannelNumbers (1, -1 or 0).
		/// weightIter is the reweighting count, and validation accepts 0 to 5.
		/// </summary>
		int modelOffset = 0;
		int modelSlope = 0;
		int channelNumber = 0;
		int squaredChannelNumber = 0;
		int squaredSpectrum = 0;
		int weightIter = 0;

		/// <summary>
		/// Subtraction weights parsed from the text boxes at OK. They keep their previous value
		/// when the box is empty.
		/// </summary>
		float goodWeight = 0.0f;
		float badWeight = 0.0f;

        /// <summary>
        /// Row index lists of the reference, good and bad selectors. Each is null while its
        /// checkbox is cleared.
        /// </summary>
        List<int> referenceRange = null;
        List<int> goodRange = null;
        List<int> badRange = null; 
        /// <summary>
        /// Filled only by SetModelInfo from the model's "ranges" metadata. btnOK_Click empties it
        /// when no reference, good or bad matrix is set.
        /// </summary>
        List<int> lstRange = null;
        /// <summary>
        /// Built by SetSelectedMatrixRange. Both are null when no range is selected on either axis.
        /// </summary>
        List<int> rowRange = null;
        List<int> columnRange = null;

        /// <summary>
        /// The control currently flagged as invalid, or null when everything passed.
        /// ValidateUserInput runs its checks only while this is null. Handlers reset it only when
        /// it points at their own control, so an error on one control keeps OK disabled until that
        /// control changes. Changing the main data selector or hiding its tab also clears it.
        /// </summary>
        Control hHnd = null;

        TooltipCtrl unscToolTipControl = new TooltipCtrl();
        string errorText = string.Empty;
		/// <summary>
		/// Win32 message and hit-test values for a left click in the non-client area on the caption
		/// Help button. HelpButton is enabled on this form. WndProc intercepts this click.
		/// </summary>
		private const int HTHELP =21; 
		private const int WM_NCLBUTTONDOWN = 0x0A1; 

        /// <summary>
        /// Copied into Params.isEMSC. Loading a saved model replaces it with that model's "IsEMSC"
        /// metadata.
        /// </summary>
        public bool IsEMSC
        {
            get { return isEMSC; }
            set { isEMSC = value; }
        }

        /// <summary>
        /// Returns the current selection. After OK it is replaced by the full matrix when no range
        /// was chosen on either axis.
        /// </summary>
        public IMatrix InputMatrix
        {
            get { return selectedMatrix; }
        }

		/// <summary>
		/// Controls must exist before anything else touches them. selectedMatrix stays null until
		/// OnShown reads it from the data selector.
		/// </summary>
		public frmEMSC(IApplication mainApp)
		{
			InitializeComponent();
			app = mainApp;
			wrapper = new EMSCWrapper();
			selectedMatrix = null;
		}

		/// <summary>
		/// When a project is open, this binds every data selector to the application and disables
		/// the three optional spectrum selectors. It sets the three EMSC combos to "Not used" and
		/// removes the Spectral and Channel Weights tabs, which only Extended options brings back.
		/// Without a project, the data selector and OK are disabled. The range-change events are
		/// subscribed in both cases.
		/// </summary>
		private void frmEMSC_Load(object sender, EventArgs e)
		{
            if (app.GetProject() != null)
            {
                unscDataSelector.Initialize(app);
                udsBadSpectra.Initialize(app);
                udsGoodSpectra.Initialize(app);
                udsRefSpectra.Initialize(app);

                this.udsRefSpectra.Enabled = false;
                this.udsGoodSpectra.Enabled = false;
                this.udsBadSpectra.Enabled = false;
                                
                this.udsRefSpectra.GroupText = string.Empty;
                this.udsGoodSpectra.GroupText = string.Empty;
                this.udsBadSpectra.GroupText = string.Empty;

                this.weightsControl.InitializeApp(this.app);

                // Index 2 is "Not used", which SetChannelNumbers maps to code 0.
                this.cboChannelNumber.SelectedIndex = 2;
                this.cboSquaredSpectrum.SelectedIndex = 2;
                this.cboSquaredChannelNumber.SelectedIndex = 2;
                
                this.tabEMSC.Controls.Remove(this.tabSpectral);
                this.tabEMSC.Controls.Remove(this.tabChWeights);
                // selectedMatrix is still null here. OnShown and
                // unscDataSelector_RangeSelectionChanged call InitializeMatrix again with the real
                // selection.
                this.weightsControl.InitializeMatrix(this.selectedMatrix);
            }
            else
            {
                this.unscDataSelector.Enabled = false;
                this.btnOK.Enabled = false;
            }

            // These are attached after the setup above, so the Initialize and Enabled calls cannot
            // raise range-change callbacks into this form.
            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
            this.udsRefSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnReferenceSpectrumChanged);
            this.udsGoodSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnGoodSpectraChanged);
            this.udsBadSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnBadSpectraChanged);
		}

		/// <summary>
		/// Runs once the form is visible and reads the matrix and selection from the main selector.
		/// Range bounds are 1-based: for a 50×700 selection, test samples may be 1 to 50 and
		/// omitted variables 1 to 700. Validation runs with the main selector even when the
		/// selection is null, so the "not enough samples" error appears at once.
		/// </summary>
		private void OnShown(object sender, EventArgs e)
		{
			fullInputMatrix = this.unscDataSelector.GetMatrix();
            selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);

			if (this.selectedMatrix != null)
			{
				this.weightsControl.InitializeMatrix(this.selectedMatrix);

				this.txtTestSamples.MinValue = 1;
				this.txtOmitVariables.MinValue = 1;

				this.txtTestSamples.MaxValue = (int)selectedMatrix.GetSize(0);
				this.txtOmitVariables.MaxValue = (int)selectedMatrix.GetSize(1);

                if (chkExistingModel.Checked)
                    AddModels();
			}				

            this.ValidateUserInput(this.unscDataSelector);
		}
      
		/// <summary>
		/// Re-reads the selection and refreshes any other selector showing the same matrix. It then
		/// resets the weight control, the range bounds and the saved-model list to the new size, as
		/// OnShown does.
		/// </summary>
		private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
		{
			selectedMatrix = this.unscDataSelector.GetSelectedMatrix(false);
            RefreshOtherDataSelectors(unscDataSelector);

			if (this.selectedMatrix != null)
			{
                this.weightsControl.InitializeMatrix(this.selectedMatrix);

				this.txtTestSamples.MinValue = 1;
				this.txtOmitVariables.MinValue = 1;

				this.txtTestSamples.MaxValue = (int)selectedMatrix.GetSize(0);
				this.txtOmitVariables.MaxValue = (int)selectedMatrix.GetSize(1);

                if (chkExistingModel.Checked)
                    AddModels();
			}
			
            // After a column change, each enabled spectrum selector bound to the same matrix gets
            // the same column range. This keeps its variable count equal to the input's, which
            // ValidateUserInput requires.
            if ((selectedRange as MatrixColumnRange) != null)
            {
                // Dropping any earlier error lets the input-matrix checks run fresh for the new
                // selection.
                hHnd = null;
                if (chkReferenceSpectrum.Checked && unscDataSelector.GetMatrix() == udsRefSpectra.GetMatrix())
                {
                    // The handler is detached while the column range is copied, so that assignment
                    // does not run OnReferenceSpectrumChanged. Removing a new delegate instance
                    // works because delegates with the same target and method compare equal.
                    udsRefSpectra.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(OnReferenceSpectrumChanged);
                    udsRefSpectra.SelectedColumnRange = unscDataSelector.SelectedColumnRange;
                    matrixRefSpectra = udsRefSpectra.GetSelectedMatrix();
                    if (matrixRefSpectra != null)
                    {
                        // Keep-out rules are set on the rows (Invalid) and on the columns (bad
                        // variable or user). The stored matrix is then replaced by
                        // GetMatrixWithoutKeepouts.
                        matrixRefSpectra.SetAutomaticKeepOut(0, KeepOutType.Invalid);
                        matrixRefSpectra.SetAutomaticKeepOut(1, KeepOutType.BadVariable | KeepOutType.User);
                        matrixRefSpectra = matrixRefSpectra.GetMatrixWithoutKeepouts();
                    }
                    udsRefSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnReferenceSpectrumChanged);
                }
                
                if (chkGoodSpectra.Checked && unscDataSelector.GetMatrix() == udsGoodSpectra.GetMatrix())
				{
                    udsGoodSpectra.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(OnGoodSpectraChanged);
                    udsGoodSpectra.SelectedColumnRange = unscDataSelector.SelectedColumnRange;
                    matrixGoodSpectra = udsGoodSpectra.GetSelectedMatrix();
                    if (matrixGoodSpectra != null)
                    {
                        matrixGoodSpectra.SetAutomaticKeepOut(0, KeepOutType.Invalid);
                        matrixGoodSpectra.SetAutomaticKeepOut(1, KeepOutType.BadVariable | KeepOutType.User);
                        matrixGoodSpectra = matrixGoodSpectra.GetMatrixWithoutKeepouts();
                    }
                    udsGoodSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnGoodSpectraChanged);
				}

                if (chkBadSpectra.Checked && unscDataSelector.GetMatrix() == udsBadSpectra.GetMatrix())
				{
                    udsBadSpectra.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(OnBadSpectraChanged);
                    udsBadSpectra.SelectedColumnRange = unscDataSelector.SelectedColumnRange;
                    matrixBadSpectra = udsBadSpectra.GetSelectedMatrix();
                    if (matrixBadSpectra != null)
                    {
                        matrixBadSpectra.SetAutomaticKeepOut(0, KeepOutType.Invalid);
                        matrixBadSpectra.SetAutomaticKeepOut(1, KeepOutType.BadVariable | KeepOutType.User);
                        matrixBadSpectra = matrixBadSpectra.GetMatrixWithoutKeepouts();
                    }
					udsBadSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnBadSpectraChanged);
				}

                this.ValidateUserInput(this.unscDataSelector);
            }

            else if (!this.unscDataSelector.IsMixedSelection)
            {
                hHnd = null;
                this.ValidateUserInput(this.unscDataSelector);
            }
		}

		/// <summary>
		/// Using a saved model takes its settings from the model. So the test-sample and
		/// omit-variable checkboxes are disabled and the Options tab, plus the extended tabs if
		/// shown, are removed. Clearing the checkbox appends Options and then Spectral and Channel
		/// Weights. This restores the original tab order, because all three were removed together.
		/// </summary>
		private void chkExistingModel_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkExistingModel.Checked)
            {
				this.chkTestSamples.Enabled = false;
				this.chkOmitVariables.Enabled = false;
                this.tabEMSC.Controls.Remove(this.tabOptions);

				if (this.chkEMSC.Checked)
				{
					this.tabEMSC.Controls.Remove(this.tabSpectral);
                    this.tabEMSC.Controls.Remove(this.tabChWeights);
                }

                // If the flagged control sits on a tab just removed, its error is dropped so the
                // tooltip does not point at a hidden control.
                if (hHnd != null)
                {
                    if (this.tabSpectral.Contains(hHnd) || this.tabChWeights.Contains(hHnd))
                        hHnd = null;
                }

                this.cboExistingModel.Enabled = true;

				AddModels();
            }

			else
			{
				this.cboExistingModel.Items.Clear();
				this.cboExistingModel.Enabled = false;
				this.chkTestSamples.Enabled	= true;
				this.chkOmitVariables.Enabled = true;

				this.tabEMSC.Controls.Add(this.tabOptions);

				if (this.chkEMSC.Checked)
				{
					this.tabEMSC.Controls.Add(this.tabSpectral);
                    this.tabEMSC.Controls.Add(this.tabChWeights);
                }
			}

            if (hHnd != null && hHnd != this.cboExistingModel)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.cboExistingModel);
            }
		}

		/// <summary>
		/// Clearing the checkbox discards the built matrix. The text stays in the box and GetParams
		/// still passes it as testSamplerange.
		/// </summary>
		private void chkTestSamples_CheckStateChanged(object sender, EventArgs e)
		{
			if (this.chkTestSamples.Checked == true)
			{
				this.txtTestSamples.Enabled = true;
				this.btnTestSamples.Enabled = true;
			}

			else
			{
				this.txtTestSamples.Enabled = false;
				this.btnTestSamples.Enabled = false;
                this.matrixTestSamples = null;
			}

            if (hHnd != null && hHnd != this.txtTestSamples)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.txtTestSamples);
            }
		}

		private void chkOmitVariables_CheckStateChanged(object sender, EventArgs e)
		{
			if (this.chkOmitVariables.Checked == true)
			{
				this.txtOmitVariables.Enabled = true;
				this.btnOmitVariables.Enabled = true;
			}

			else
			{
				this.txtOmitVariables.Enabled = false;
				this.btnOmitVariables.Enabled = false;
				this.matrixOmitVariables = null;
			}

            if (hHnd != null && hHnd != this.txtOmitVariables)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.txtOmitVariables);
            }
		}

		/// <summary>
		/// Starts the range editor from the typed samples. Invalid text is cleared first. The
		/// selection array is indexed [rows, columns], so samples go in slot 0 and the column slot
		/// stays null. The first returned range becomes the new sample range and is written back to
		/// the box.
		/// </summary>
		private void btnTestSamples_Click(object sender, EventArgs e)
		{
			if(!this.txtTestSamples.AnalyzeSelection())
				this.txtTestSamples.Text = string.Empty;

			List<int>[] selection = new List<int>[2];

			if(this.txtTestSamples.Text.Equals(string.Empty) == false)
			{
				selection[0] = new List<int>();
                List<int> tmp = txtTestSamples.GetRangeList();
				for (int i = 0; i < tmp.Count; ++i)
					selection[0].Add(tmp[i]);

                // Updated before the editor opens, so a cancelled editor (null or empty result)
                // still leaves the range matching the typed text.
                testSamples.Range = RangeParserControl.GetRangeString(selection[0]);
			}

            List<MatrixRangeAbstract> result = app.ShowRangeEditor(this.selectedMatrix, selection, null, RangeEditorTypeEnum.Sample, false, false, true, "Select Samples");
			if ((result != null) && (result.Count > 0))
			{
                this.testSamples = (MatrixRowRange)result[0];
				this.txtTestSamples.Text = testSamples.Range;
			}

            if (hHnd != null && hHnd != this.txtTestSamples)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.txtTestSamples);
            }
		}

		private void txtTestSamples_TextChanged(object sender, EventArgs e)
		{
			testSamplesChanged = true;
		}

		/// <summary>
		/// Normalises edited text into the range string form and writes it back. The rewrite of
		/// Text raises TextChanged again. Clearing the flag last discards that extra change as
		/// well.
		/// </summary>
		private void txtTestSamples_Leave(object sender, EventArgs e)
		{
			if (testSamplesChanged)
			{
				if (this.txtTestSamples.Text.Equals(string.Empty) == false)
				{
                    List<int> tmp = txtTestSamples.GetRangeList();
                    this.testSamples.Range = RangeParserControl.GetRangeString(tmp);
					this.txtTestSamples.Text = testSamples.Range;
				}

				else
					this.testSamples.Range = this.txtTestSamples.Text;

                if (hHnd != null && hHnd != this.txtTestSamples)
                    this.ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    this.ValidateUserInput(this.txtTestSamples);
                }

				testSamplesChanged = false;
			}
		}

		/// <summary>
		/// Same flow as btnTestSamples_Click, for variables. The typed columns go in slot 1 of the
		/// selection array and the editor result is cast to a column range.
		/// </summary>
		private void btnOmitVariables_Click(object sender, EventArgs e)
		{
			if(!this.txtOmitVariables.AnalyzeSelection())
				this.txtOmitVariables.Text = string.Empty;
			
			List<int>[] selection = new List<int>[2];
			
			if(this.txtOmitVariables.Text.Equals(string.Empty) == false)
			{
				selection[1] = new List<int>();
                List<int> tmp = txtOmitVariables.GetRangeList();
				for (int i = 0; i < tmp.Count; ++i)
					selection[1].Add(tmp[i]);

                omitVariables.Range = RangeParserControl.GetRangeString(selection[1]);
			}   

            List<MatrixRangeAbstract> result = app.ShowRangeEditor(this.selectedMatrix, selection, null, RangeEditorTypeEnum.Variable, false, false, true, "Select Variables");
			if ((result != null) && (result.Count > 0))
			{
                this.omitVariables = (MatrixColumnRange)result[0];
				this.txtOmitVariables.Text = omitVariables.Range;
			}

            if (hHnd != null && hHnd != this.txtOmitVariables)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.txtOmitVariables);
            }
		}

		private void txtOmitVariables_TextChanged(object sender, EventArgs e)
		{
			omitVariablesChanged = true;
		}

		/// <summary>
		/// Same normalise-and-validate step as txtTestSamples_Leave, for the omitted-variable text.
		/// </summary>
		private void txtOmitVariables_Leave(object sender, EventArgs e)
		{
			if (omitVariablesChanged)
			{
				if (this.txtOmitVariables.Text.Equals(string.Empty) == false)
				{
                    List<int> tmp = txtOmitVariables.GetRangeList();
                    this.omitVariables.Range = RangeParserControl.GetRangeString(tmp);
					this.txtOmitVariables.Text = omitVariables.Range;
				}

				else
					this.omitVariables.Range = this.txtOmitVariables.Text;

                if (hHnd != null && hHnd != this.txtOmitVariables)
                    this.ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    this.ValidateUserInput(this.txtOmitVariables);
                }

				omitVariablesChanged = false;
			}
		}

        /// <summary>
        /// Enabling copies the main selector's matrix, rows and columns into the reference
        /// selector, with its handler detached so the copy does not call back. For a 20-row main
        /// selection, the reference therefore starts with 20 rows and fails the "only one sample"
        /// check until the user narrows it to a single row.
        /// </summary>
        private void chkReferenceSpectrum_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkReferenceSpectrum.Checked)
            {
                this.udsRefSpectra.Enabled = true;
                this.udsRefSpectra.Refresh();

                this.udsRefSpectra.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(OnReferenceSpectrumChanged);
                this.udsRefSpectra.SetMatrix(unscDataSelector.GetMatrix());
                this.udsRefSpectra.SelectedRowRange = unscDataSelector.SelectedRowRange;
                this.udsRefSpectra.SelectedColumnRange = unscDataSelector.SelectedColumnRange;
                matrixRefSpectra = udsRefSpectra.GetSelectedMatrix(false);
                this.udsRefSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnReferenceSpectrumChanged);

                if (this.udsRefSpectra.SelectedRowRange != null)
                    referenceRange = this.udsRefSpectra.SelectedRowRange.GetList();
            }

            else
            {
                referenceRange = null;
                this.udsRefSpectra.Enabled = false;
                matrixRefSpectra = null;
            }

            if (hHnd != null && hHnd != this.udsRefSpectra)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.udsRefSpectra);
            }
        }

		/// <summary>
		/// Same copying as the reference checkbox, plus a subtraction weight defaulting to "0.0".
		/// Clearing empties the text, so btnOK_Click skips parsing and goodWeight keeps its last
		/// value.
		/// </summary>
		private void chkGoodSpectra_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkGoodSpectra.Checked)
			{
				this.udsGoodSpectra.Enabled = true;
                this.udsGoodSpectra.Refresh();

                this.txtGoodSpecSubtractionWgt.Enabled = true;
                this.lblGoodSubWeight.Enabled = true;
                this.txtGoodSpecSubtractionWgt.Text = "0.0";

                this.udsGoodSpectra.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(OnGoodSpectraChanged);
                this.udsGoodSpectra.SetMatrix(unscDataSelector.GetMatrix());
                this.udsGoodSpectra.SelectedRowRange = unscDataSelector.SelectedRowRange;
                this.udsGoodSpectra.SelectedColumnRange = unscDataSelector.SelectedColumnRange;
                matrixGoodSpectra = udsGoodSpectra.GetSelectedMatrix(false);
                this.udsGoodSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnGoodSpectraChanged);

                if (this.udsGoodSpectra.SelectedRowRange != null)
                    goodRange = this.udsGoodSpectra.SelectedRowRange.GetList();
            }

			else
			{
                goodRange = null;
				this.udsGoodSpectra.Enabled = false;

                this.txtGoodSpecSubtractionWgt.Enabled = false;
                this.lblGoodSubWeight.Enabled = false;
                this.txtGoodSpecSubtractionWgt.Text = "";
                matrixGoodSpectra = null;
			}

            if (hHnd != null && hHnd != this.udsGoodSpectra)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.udsGoodSpectra);
            }
		}

		/// <summary>
		/// Same as the good-spectra checkbox, but the subtraction weight defaults to "1.0".
		/// </summary>
		private void chkBadSpectra_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkBadSpectra.Checked)
			{
                this.udsBadSpectra.Enabled = true;
                this.udsBadSpectra.Refresh();

                this.txtbadSpecSubtractionWgt.Enabled = true;
                this.lblBadSubWeight.Enabled = true;
                this.txtbadSpecSubtractionWgt.Text = "1.0";

                this.udsBadSpectra.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(OnBadSpectraChanged);
                this.udsBadSpectra.SetMatrix(unscDataSelector.GetMatrix());
                this.udsBadSpectra.SelectedRowRange = unscDataSelector.SelectedRowRange;
                this.udsBadSpectra.SelectedColumnRange = unscDataSelector.SelectedColumnRange;
                matrixBadSpectra = udsBadSpectra.GetSelectedMatrix(false);
                this.udsBadSpectra.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(OnBadSpectraChanged);

                if (this.udsBadSpectra.SelectedRowRange != null)
                    badRange = this.udsBadSpectra.SelectedRowRange.GetList();
            }

			else
			{
                badRange = null;
				this.udsBadSpectra.Enabled = false;

				this.txtbadSpecSubtractionWgt.Enabled = false;
                this.lblBadSubWeight.Enabled = false;
                this.txtbadSpecSubtractionWgt.Text = "";
                matrixBadSpectra = null;
			}

            if (hHnd != null && hHnd != this.udsBadSpectra)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.udsBadSpectra);
            }
		}
        
        /// <summary>
        /// When extended options are on, this re-reads the reference matrix and its row list and
        /// refreshes selectors sharing its matrix. Otherwise the reference matrix is discarded.
        /// </summary>
        private void OnReferenceSpectrumChanged(MatrixRangeAbstract selectedRange)
        {
			if (this.isEMSC)
			{
				this.matrixRefSpectra = udsRefSpectra.GetSelectedMatrix(false);
                this.RefreshOtherDataSelectors(udsRefSpectra);

				if (this.udsRefSpectra.SelectedRowRange != null)
					referenceRange = this.udsRefSpectra.SelectedRowRange.GetList();
                else
					referenceRange = null;

                if (hHnd != null && hHnd != this.udsRefSpectra)
                    this.ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    this.ValidateUserInput(this.udsRefSpectra);
                }
			}

			else
			    matrixRefSpectra = null;
        }

		
        /// <summary>
        /// Same pattern as OnReferenceSpectrumChanged, for the good spectra selector and goodRange.
        /// </summary>
        private void OnGoodSpectraChanged(MatrixRangeAbstract selectedRange)
        {
            if (this.isEMSC)
            {
                this.matrixGoodSpectra = this.udsGoodSpectra.GetSelectedMatrix(false);
                this.RefreshOtherDataSelectors(udsGoodSpectra);

                if (this.udsGoodSpectra.SelectedRowRange != null)
					goodRange = this.udsGoodSpectra.SelectedRowRange.GetList();
                else
					goodRange = null;

                if (hHnd != null && hHnd != this.udsGoodSpectra)
                    this.ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    this.ValidateUserInput(this.udsGoodSpectra);
                }
            }

            else
                this.matrixGoodSpectra = null;
        }

        /// <summary>
        /// Same pattern as OnReferenceSpectrumChanged, for the bad spectra selector and badRange.
        /// </summary>
        private void OnBadSpectraChanged(MatrixRangeAbstract selectedRange)
        {
            if (this.isEMSC)
            {
                this.matrixBadSpectra = this.udsBadSpectra.GetSelectedMatrix(false);
                this.RefreshOtherDataSelectors(udsBadSpectra);

                if (this.udsBadSpectra.SelectedRowRange != null)
					badRange = this.udsBadSpectra.SelectedRowRange.GetList();
                else
					badRange = null;

                if (hHnd != null && hHnd != this.udsBadSpectra)
                    this.ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    this.ValidateUserInput(this.udsBadSpectra);
                }
            }

            else
                this.matrixBadSpectra = null;
        }

        /// <summary>
        /// Refreshes every other selector whose matrix is the same instance as the sender's. == on
        /// the IMatrix interface compares references, so selectors showing different matrices are
        /// left alone.
        /// </summary>
        private void RefreshOtherDataSelectors(UnscDataSelector sender)
        {
            if (sender != unscDataSelector && sender.GetMatrix() == unscDataSelector.GetMatrix())
                this.unscDataSelector.Refresh();

            if (sender != udsRefSpectra && sender.GetMatrix() == udsRefSpectra.GetMatrix())
                this.udsRefSpectra.Refresh();

            if (sender != udsGoodSpectra && sender.GetMatrix() == udsGoodSpectra.GetMatrix())
                this.udsGoodSpectra.Refresh();

            if (sender != udsBadSpectra && sender.GetMatrix() == udsBadSpectra.GetMatrix())
                this.udsBadSpectra.Refresh();
        }

		/// <summary>
		/// Turning extended options on adds both tabs only when neither is present, so they are
		/// never added twice. It sets channel number and squared channel number to "Model &amp;
		/// subtract" (code 1) and squared spectrum to "Not used" (code 0). Turning them off hides
		/// the tabs, drops an error on them and resets all three combos to "Not used".
		/// </summary>
		private void chkEMSC_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkEMSC.Checked == true)
			{
                if (!tabEMSC.Controls.Contains(tabSpectral) && !tabEMSC.Controls.Contains(tabChWeights))
                {
                    this.tabEMSC.Controls.Add(this.tabSpectral);
                    this.tabEMSC.Controls.Add(this.tabChWeights);
                    this.grpEMSC.Enabled = true;

                    this.cboChannelNumber.SelectedIndex = 0;
                    this.cboSquaredSpectrum.SelectedIndex = 2;
                    this.cboSquaredChannelNumber.SelectedIndex = 0;

                    this.isEMSC = true;
                }
            }

            else
            {
                this.tabEMSC.Controls.Remove(this.tabSpectral);
                this.tabEMSC.Controls.Remove(this.tabChWeights);
                if (hHnd != null)
                {
                    if (this.tabSpectral.Contains(hHnd) || this.tabChWeights.Contains(hHnd))
                        hHnd = null;
                }

                this.grpEMSC.Enabled = false;                

                this.cboChannelNumber.SelectedIndex = 2;
                this.cboSquaredSpectrum.SelectedIndex = 2;
                this.cboSquaredChannelNumber.SelectedIndex = 2;

                this.isEMSC = false;
            }

            if (hHnd != null && hHnd != this.chkEMSC)
                this.ValidateUserInput(hHnd);
            else
            {
                hHnd = null;
                this.ValidateUserInput(this.chkEMSC);
            }
		}

		/// <summary>
		/// Enabling sets the reweighting count to 0 and validates that box. Disabling empties the
		/// box and discards any computed weights.
		/// </summary>
		private void chkChannelWeights_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkChannelWeights.Checked == true)
			{
                this.weightsControl.Enabled = true;
				this.txtReweightings.Enabled = true;
				this.txtReweightings.Text = "0";
                this.weightIter = Convert.ToInt32(this.txtReweightings.Text);

                if (hHnd != null && hHnd != this.txtReweightings)
                    this.ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    this.ValidateUserInput(this.txtReweightings);
                }
			}

			else
			{
				this.weightsControl.Enabled = false;
				this.txtReweightings.Enabled = false;
				this.txtReweightings.Text = "";
				this.matrixChannelWeights = null;
			}
		}

		/// <summary>
		/// TryParse leaves weightIter at 0 on bad text. ValidateUserInput parses the box again and
		/// flags values outside 0 to 5.
		/// </summary>
		private void txtReweightings_Leave(object sender, EventArgs e)
		{
			if (this.chkChannelWeights.Checked == true)
			{
                Int32.TryParse(this.txtReweightings.Text, out this.weightIter);

                if (hHnd != null && hHnd != this.txtReweightings)
                    this.ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    this.ValidateUserInput(this.txtReweightings);
                }
			}
		}

		/// <summary>
		/// With a saved model selected, every engine setting is loaded from its metadata. Otherwise
		/// the combos, radio buttons, ranges, text boxes and weight control are converted into
		/// fields in this order. The button's own DialogResult (OK) closes the dialog afterwards.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
            Cursor.Current = Cursors.WaitCursor;
            fullInputMatrix = this.unscDataSelector.GetMatrix();
            
            if (this.chkExistingModel.Checked && this.cboExistingModel.Items.Count > 0)
                this.SetModelInfo();

            else
            {
                if (this.matrixRefSpectra == null && this.matrixGoodSpectra == null && this.matrixBadSpectra == null)
                    if (this.lstRange != null)
                        this.lstRange.Clear();

                this.SetChannelNumbers();
                this.SetModelOffset();

                this.SetSelectedMatrixRange();

                if (this.chkTestSamples.Checked)
                    this.SetTestSamplesMatrix(this.txtTestSamples.Text);

                if (this.chkOmitVariables.Checked)
                    this.SetOmitVariablesMatrix(this.txtOmitVariables.Text);

                // The KeyPress filter limits these boxes to digits, signs and '.', and an empty
                // box means the option is off.
                if (this.txtGoodSpecSubtractionWgt.Text != "")
                    goodWeight = (float)Convert.ToDouble(this.txtGoodSpecSubtractionWgt.Text);

                if (this.txtbadSpecSubtractionWgt.Text != "")
                    badWeight = (float)Convert.ToDouble(this.txtbadSpecSubtractionWgt.Text);

                if (this.chkChannelWeights.Checked)
                    this.matrixChannelWeights = weightsControl.Compute();

                Cursor.Current = Cursors.Default;
            }
            
            this.DialogResult = ((sender as Button).DialogResult);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = ((sender as Button).DialogResult);
		}

		/// <summary>
		/// Swallows every key other than numeric characters, '+', '-', '.' and backspace by marking
		/// it handled.
		/// </summary>
		private void txtSubSpectra_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!(char.IsNumber(e.KeyChar) || e.KeyChar == '+' || e.KeyChar == '-' || e.KeyChar == '.' || e.KeyChar == '\b'))
				e.Handled = true;
		}

		/// <summary>
		/// KeyPreview is on, so F1 reaches the form whichever control has focus.
		/// </summary>
		private void frmEMSC_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
				this.ShowHelp();
		}
        #region methods

        /// <summary>
        /// Lists project results whose "modeltype" metadata is "emsc" or "msc" and whose "cols"
        /// metadata equals the selection's column count. For example, a 700-column selection lists
        /// only models saved with cols "700". The first entry is preselected so SetModelInfo has a
        /// SelectedItem.
        /// </summary>
        private void AddModels()
        {
            IProject project = this.app.GetProject();
            int modelCount = project.GetResultCount();

            this.cboExistingModel.Items.Clear();
            for (int i = 0; i < modelCount; i++)
            {
                IResult result = project.GetResult(i);

                if (result.GetMetadata("modeltype") == "emsc" || result.GetMetadata("modeltype") == "msc")
                {
                    if (selectedMatrix.GetSize(1) == Convert.ToInt32(result.GetMetadata("cols")))
                        this.cboExistingModel.Items.Add(result.GetName());
                }
            }

            if (this.cboExistingModel.Items.Count > 0)
                this.cboExistingModel.SelectedIndex = 0;
        }

		/// <summary>
		/// Maps the function radio buttons to (offset, slope): Full MSC (1,1), Common offset (1,0),
		/// Common amplification (0,1). Common offset without extended options then overrides both
		/// with -2.
		/// </summary>
		private void SetModelOffset()
		{
			if (this.rbtnFullMSC.Checked == true)
			{
				modelOffset = 1;
				modelSlope = 1;
			}

			else if (this.rbtnCommonOffset.Checked == true)
			{
				modelOffset = 1;
				modelSlope = 0;
			}

			else if (this.rbtnCommonAmplification.Checked == true)
			{
				modelOffset = 0;
				modelSlope = 1;
			}

            if (this.rbtnCommonOffset.Checked == true && this.chkEMSC.Checked == false)
            {
                modelOffset = -2; 
                modelSlope = -2;
            }
		}

		/// <summary>
		/// Copies the fields captured at the last OK into a new Params. The two range strings are
		/// read live from their text boxes.
		/// </summary>
		public Params GetParams()
		{
            Params param = new Params();

			param.fullInputMatrix = this.fullInputMatrix;
			param.fRowRange = this.rowRange;
			param.fColRange = this.columnRange;
			param.fBadSpectra = this.matrixBadSpectra;
			param.fGoodSpectra = this.matrixGoodSpectra;
			param.fBadWgt = this.badWeight;
			param.fChNumber = this.channelNumber;
			param.fChWgts = this.matrixChannelWeights;
			param.fGoodSpectra = this.matrixGoodSpectra;
			param.fGoodWgt = this.goodWeight;
			param.fInputMatrix = this.selectedMatrix;
			param.fModOffset = this.modelOffset;
			param.fModSlope = this.modelSlope;
			param.fOmitVariables = this.matrixOmitVariables;
			param.fRangeBad = this.badRange;
			param.fRangeGood = this.goodRange;
			param.fRangeRef = this.referenceRange;
			param.fRefSpectra = this.matrixRefSpectra;
			param.fSqChNumber = this.squaredChannelNumber;
			param.fSqSpectrum = this.squaredSpectrum;
			param.fTestSamples = this.matrixTestSamples;
			param.fWeightIter = this.weightIter;
			param.isEMSC = this.IsEMSC;
			param.omitVarRange = txtOmitVariables.Text;
			param.testSamplerange = txtTestSamples.Text;

            return param;
		}

		/// <summary>
		/// Loads a saved model's settings by metadata key. A missing key gives null, which Convert
		/// turns into 0, 0.0 or false. An MSC model supplies its "MSCMeanVar" matrix as the
		/// reference. "ranges" is split on commas, so "3,7,9" gives [3, 7, 9].
		/// </summary>
		public void SetModelInfo()
		{
			if (cboExistingModel.Items.Count > 0)
			{
				IResult model = app.GetProject().GetResult(cboExistingModel.SelectedItem.ToString());

				modelOffset = Convert.ToInt32(model.GetMetadata("modelOffset"));
				modelSlope = Convert.ToInt32(model.GetMetadata("ModelSlope"));
				channelNumber = Convert.ToInt32(model.GetMetadata("ChNumber"));
				squaredChannelNumber = Convert.ToInt32(model.GetMetadata("SqChNumber"));
				squaredSpectrum = Convert.ToInt32(model.GetMetadata("SqSpectrum"));
				goodWeight = (float)Convert.ToDouble(model.GetMetadata("GoodWeight"));
				badWeight = (float)Convert.ToDouble(model.GetMetadata("BadWeight"));
				weightIter = Convert.ToInt32(model.GetMetadata("WeightIter"));
				
				this.SetOmitVariablesMatrix(model.GetMetadata("OmitVars"));
				this.SetTestSamplesMatrix(model.GetMetadata("TestSamples"));

				matrixGoodSpectra = model.GetMatrix("Good Spectrum");
				matrixBadSpectra = model.GetMatrix("Bad Spectrum");

				IsEMSC = Convert.ToBoolean(model.GetMetadata("IsEMSC"));

				if (IsEMSC)
                    matrixRefSpectra = model.GetMatrix("Reference Spectrum");
				else
					matrixRefSpectra = model.GetMatrix("MSCMeanVar");

				matrixChannelWeights = model.GetMatrix("Channel Weights Spectrum");

                this.goodRange = RangeParserControl.GetList(model.GetMetadata("GoodRange"));
                this.badRange = RangeParserControl.GetList(model.GetMetadata("BadRange"));
                this.referenceRange = RangeParserControl.GetList(model.GetMetadata("RefRange"));

                string rangeText = model.GetMetadata("ranges");

                if ((rangeText != null) && !rangeText.Equals(string.Empty))
                {
                    lstRange = new List<int>();
                    if (rangeText != null)
                    {
                        string[] arrStr = rangeText.Split(',');
                        if (lstRange != null)
                            lstRange.Clear();
                        for (int i = 0; i < arrStr.Length; i++)
                            lstRange.Add(Convert.ToInt32(arrStr[i]));
                    }
                }
			}
		}

		/// <summary>
		/// Maps each combo index to an engine code: 0 "Model &amp; subtract" to 1, 1 "Model only"
		/// to -1, and "Not used" or no selection to 0.
		/// </summary>
		private void SetChannelNumbers()
		{
			if (this.cboChannelNumber.SelectedIndex == 0)
				channelNumber = 1;

			else if (this.cboChannelNumber.SelectedIndex == 1)
				channelNumber = -1;

			else
				channelNumber = 0;

			if (this.cboSquaredChannelNumber.SelectedIndex == 0)
				squaredChannelNumber = 1;

			else if (this.cboSquaredChannelNumber.SelectedIndex == 1)
				squaredChannelNumber = -1;

			else
				squaredChannelNumber = 0;

			if (this.cboSquaredSpectrum.SelectedIndex == 0)
				squaredSpectrum = 1;

			else if (this.cboSquaredSpectrum.SelectedIndex == 1)
				squaredSpectrum = -1;

			else
				squaredSpectrum = 0;
		}

		/// <summary>
		/// Turns the main selector's ranges into 0-based index lists. An axis without a range gets
		/// every index: a 4-row matrix with only a column range gives rowRange [0, 1, 2, 3]. With
		/// no range on either axis, both lists are null and the full matrix becomes the selection.
		/// </summary>
		private void SetSelectedMatrixRange()
		{
			if(this.unscDataSelector.SelectedRowRange == null && this.unscDataSelector.SelectedColumnRange == null)
			{
				selectedMatrix = this.fullInputMatrix;
				rowRange = null;
				columnRange = null;
			}

			else if(this.unscDataSelector.SelectedRowRange == null)
			{
				rowRange = new List<int>();
				for (int i = 0; i < fullInputMatrix.GetSize(0); i++)
					rowRange.Add(i);

				columnRange = this.unscDataSelector.SelectedColumnRange.GetList();
			}

			else if(this.unscDataSelector.SelectedColumnRange == null)
			{
				columnRange = new List<int>();
				for (int i = 0; i < fullInputMatrix.GetSize(1); i++)
					columnRange.Add(i);

				rowRange = this.unscDataSelector.SelectedRowRange.GetList();
			}

			else
			{
				rowRange = this.unscDataSelector.SelectedRowRange.GetList();
				columnRange = this.unscDataSelector.SelectedColumnRange.GetList();
			}
		}

		/// <summary>
		/// Parses the range text and stores each index in a single-row integer matrix, the i-th
		/// index at column i.
		/// </summary>
		private void SetTestSamplesMatrix(string range)
		{
			List<int> testSamplesList = ELROTIA.Interfaces.RangeParserControl.GetList(range);
            this.matrixTestSamples = new Matrix("TestSamples", DataType.Integer, 1, testSamplesList.Count);

			for (int i = 0; i < testSamplesList.Count; ++ i)
                matrixTestSamples.SetElement(testSamplesList[i], 0, i);
		}

		/// <summary>
		/// Same as SetTestSamplesMatrix, for the omitted variables.
		/// </summary>
		private void SetOmitVariablesMatrix(string range)
		{
            List<int> variablesList = ELROTIA.Interfaces.RangeParserControl.GetList(range);
            this.matrixOmitVariables = new Matrix("OmitVariables", DataType.Integer, 1, variablesList.Count);

			for (int i = 0; i < variablesList.Count; ++ i)
                matrixOmitVariables.SetElement(variablesList[i], 0, i);
		}

		private void ShowHelp()
		{
            app.ShowHelp(@"Transform\EMSC", "transformationdlg.htm");
		}

        /// <summary>
        /// Runs its checks in a fixed order only while hHnd is null. The first failure records its
        /// control and message, and every later check is then skipped. The input-matrix checks run
        /// only when called for the main selector. Application.DoEvents first processes pending
        /// messages before selectedMatrix is read.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            //Input Matrix
            if (hHnd == null && control == unscDataSelector)
            {
				Application.DoEvents();
                if (selectedMatrix == null)
                {					
                    hHnd = control;
                    errorText = "There are not enough samples/variables to perform MSC/EMSC transformation";
                }
                else if (selectedMatrix.GetSize(1) <= 1)
                {
                    hHnd = control;
                    errorText = "A minimum of 2 variables are required to apply MSC/EMSC.";
                }
                else if (Matrix.IsDouble(selectedMatrix) == false || Matrix.IsMissing(selectedMatrix))
                {
                    hHnd = control;
                    errorText = "The selection has non-numeric data or missing values.\nMSC/EMSC cannot be applied on this data.";
                }
                else
                    hHnd = null;
            }

            // Model Selection
            if (hHnd == null && this.chkExistingModel.Checked && this.cboExistingModel.Items.Count <= 0)
            {
                hHnd = this.cboExistingModel;
                this.errorText = "A valid MSC or EMSC model is required";
            }

            else
            {
                //Test Samples
                if (hHnd == null && chkTestSamples.Checked)
                {
                    // The range may use at most rows minus 2 samples. With 10 rows, 8 test samples
                    // pass and 9 fail.
                    if ((this.txtTestSamples.Text.Trim().Equals(string.Empty) == true) || this.testSamples == null || testSamples.Count > selectedMatrix.GetSize(0) - 2)
                    {
                        hHnd = this.txtTestSamples;
                        this.errorText = "At least two samples should be left";
                    }
                }

                //Omit Variables
                if (hHnd == null && chkOmitVariables.Checked)
                {
                    // The same limit applies to columns: with 700 variables, at most 698 may be
                    // omitted.
                    if ((this.txtOmitVariables.Text.Trim().Equals(string.Empty) == true) || this.omitVariables == null || omitVariables.Count > selectedMatrix.GetSize(1) - 2)
                    {
                        hHnd = this.txtOmitVariables;
                        this.errorText = "At least two variables should be left";
                    }
                }

                //Reference Spectra
                if (hHnd == null && chkReferenceSpectrum.Checked && selectedMatrix.GetSize(1) != matrixRefSpectra.GetSize(1))
                {
                    hHnd = this.udsRefSpectra;
                    this.errorText = "Ensure that the selected matrix and the reference spectrum have equal number of variables";
                }
                else if (hHnd == null && chkReferenceSpectrum.Checked && matrixRefSpectra.GetSize(0) != 1)
                {
                    hHnd = this.udsRefSpectra;
                    this.errorText = "Ensure that the reference spectrum has only one sample";
                }

                //Good Spectra
                if (hHnd == null && chkGoodSpectra.Checked && selectedMatrix.GetSize(1) != matrixGoodSpectra.GetSize(1))
                {
                    hHnd = this.udsGoodSpectra;
                    this.errorText = "Ensure that the selected matrix and the good spectra have equal number of variables";
                }

                //Bad Spectra
                if (hHnd == null && chkBadSpectra.Checked && selectedMatrix.GetSize(1) != matrixBadSpectra.GetSize(1))
                {
                    hHnd = this.udsBadSpectra;
                    this.errorText = "Ensure that the selected matrix and the bad spectra have equal number of variables";
                }

                // Extended options
                if (hHnd == null && !chkExistingModel.Checked && chkEMSC.Checked && chkChannelWeights.Checked == true)
                {
                    // TryParse also stores the parsed count in weightIter, so a valid value here
                    // is the one GetParams passes on.
                    if (!int.TryParse(txtReweightings.Text, out this.weightIter) || this.weightIter < 0 || this.weightIter > 5)
                    {
                        hHnd = txtReweightings;
                        this.errorText = "Number of reweightings should be between 0 and 5";
                    }
                }

            }

            // On failure OK is disabled and the message is shown as an error tooltip on the
            // flagged control. Otherwise OK is enabled and hHnd is cleared.
            if (hHnd != null)
            {
                this.btnOK.Enabled = false;
                this.unscToolTipControl.Show(hHnd, 1, this.errorText, "Error", ToolTipIcon.Error);
            }

            else
            {
                this.btnOK.Enabled = true;
                this.hHnd = null;
            }

        }
		#endregion

		/// <summary>
		/// A click on the caption Help button opens the help page. Returning before base.WndProc
		/// means the default handling of that click does not run.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP) 
			{
				this.ShowHelp();
				return;
			}
			base.WndProc(ref m);
		}

	}
}
