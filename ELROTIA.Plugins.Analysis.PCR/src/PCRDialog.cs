/*
 * Collects the settings for a principal component regression run and returns them through public
 * fields and read-only matrix properties. These cover training X and Y selections, optional test
 * matrices, cross-validation segments, algorithm, weights, warning limits and the pretreatments to
 * reuse. In a fresh run, OnShown takes the selectors' current selections and strips rows and
 * variables flagged by automatic keep-outs; in recalculation mode it rebuilds selections,
 * segments, weights and limits from a stored result and then restores the stored settings.
 * Range-change handlers keep the four selectors in step, rebuild segments and the component limit,
 * and rerun ValidateUserInput, whose single error is held in hHnd and disables OK. butOk_Click
 * turns the controls into the output fields, builds range metadata and writes an audit line, while
 * loadingTime keeps validation off until OnShown ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;
using ELROTIA.Plugins.Analysis;

using System.Text;
using System.Globalization;

namespace ELROTIA.Plugins.Analysis
{
	/// <summary>
	/// The public fields keep their initial values until butOk_Click copies the control states into
	/// them. A few, such as useLapack and jkPCs, are also updated by handlers as controls change,
	/// so after a cancelled dialog they hold whatever those handlers last wrote.
	/// </summary>
	public class PCRDialog : Form
	{
		/// <summary>
		/// Upper bound on cross-validation segments. Above this many samples, full cross validation
		/// becomes random with this many segments.
		/// </summary>
		private const int MAXSEGMENT = 20;

        // help constant
        private const int HTHELP = 0x0015;
        /// <summary>
        /// The title-bar help button that WndProc watches for appears only because HelpButton is
        /// true while MaximizeBox and MinimizeBox are both false in the designer; Windows Forms
        /// shows it only in that combination.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;

        #region Analysis Options

        /// <summary>
        /// The host application. The selectors, weight controls and cross-validation setup dialog
        /// use it, as do help and audit. It is also used to locate lapack.dll and to look up the
        /// stored result in recalculation.
        /// </summary>
        IApplication app;

		/// <summary>
		/// Copied from chkIntercept on OK as 1 or 0. The designer leaves that box checked and
		/// hidden, so the user cannot change it, and the field ends as 1 unless code changes the
		/// box.
		/// </summary>
		public int withIntercept = 1;
        /// <summary>
        /// Replaced on OK by the parsed significance level; the initial 0.05 matches the entry the
        /// constructor selects at index 3.
        /// </summary>
        public float alpha = 0.05f;
        /// <summary>
        /// Set on OK to 1 when chkCenter is checked, else 0. The same box feeds UpdatePCValue,
        /// where centering takes one sample off the component limit.
        /// </summary>
        public int meanCenter = 1;
        /// <summary>
        /// Copied from nupdnMaxPCs on OK, before GetUserLogString writes it into the audit text.
        /// </summary>
        public int maxPcs; // for plsr
        /// <summary>
        /// Becomes 1 only while both SVD and the LAPACK box are checked. SVDChecked resets it to 0
        /// whenever SVD is unchecked, and OnCheckLapack tracks the box in between.
        /// </summary>
        public int useLapack;
        /// <summary>
        /// Set on OK from the algorithm buttons; this class assigns only 0, 1 or 3. It starts at 0
        /// and keeps its previous value if no algorithm button is checked.
        /// </summary>
        public int method;
		/// <summary>
		/// The requested number of segments; 0 means none chosen yet, which lets
		/// CreateSegmentMatrix pick Full or Random from the sample count. It is overwritten with
		/// the clamped count each time a segment matrix is built, and the setup dialog also writes
		/// it.
		/// </summary>
		private int segment;
		/// <summary>
		/// Starts at 1, but the constructor checks rbtnUseOptimalPC, whose designer-wired handler
		/// sets it to -1 before the form is shown.
		/// </summary>
		private int jkPCs = 1;
		/// <summary>
		/// Must be set before the dialog is shown. OnShown, LoadPretreatments, the test-set and
		/// weights handlers, ValidateUserInput and butOk_Click all branch on it.
		/// </summary>
		public bool RecalcMode;

        /// <summary>
        /// In recalculation the caller's keys such as internalname, downweight, samples, xvars,
        /// yvars, xorgvars and yorgvars are read from here, after which OnShown swaps in the stored
        /// result's metadata. Nothing reads it when RecalcMode is false.
        /// </summary>
        public Dictionary<string, string> recalculateMetadata;
         
		#region Weights

		/// <summary>
		/// Refreshed from the weight control's info text by UpdateDisplayInfo and again on OK, so
		/// it holds the text from whichever of those ran last.
		/// </summary>
		public string xWeightsText = string.Empty;
		public string yWeightsText = string.Empty;

		#endregion

		#region Validation Options

		/// <summary>
		/// Mirrors the checked validation button. It starts as CrossVal to match rbtnCross, which
		/// the constructor checks before the button handlers exist, and changes only in those
		/// handlers and in SetPreviousSettings.
		/// </summary>
		private ValidationType validationType = ValidationType.CrossVal;
		
		/// <summary>
		/// 1 when the uncertainty test applies, else 0. It can stay 1 only under cross validation,
		/// because leaving that mode forces it back to 0.
		/// </summary>
		private int uncertaintyTest = 0;

		/// <summary>
		/// After each range change this holds the selection with rows of missing data and then
		/// invalid variables removed, or null when nothing is left. UpdatePCValue,
		/// ValidateUserInput and CreateSegmentMatrix all size their checks from it.
		/// </summary>
		private IMatrix selectedX;	// what the user selects (computed from dataSelectorX)
		/// <summary>
		/// Set from dataSelectorX.GetMatrix(), the whole matrix behind the selection rather than
		/// the selection itself. CreateModelMetadata takes its full sizes and keep-outs from it.
		/// </summary>
		private IMatrix originalX;	// what the user selects (computed from dataSelectorX)
		private IMatrix selectedY;	// what the user selects (computed from dataSelectorY)
		/// <summary>
		/// Set from dataSelectorY.GetMatrix(). CreateModelMetadata compares it with originalX by
		/// reference to decide which row keep-outs Y receives.
		/// </summary>
		private IMatrix originalY;	// what the user selects (computed from dataSelectorY)
		/// <summary>
		/// Filled on OK from GetSelectedMatrix(false), the selection with keep-outs still in place.
		/// CreateModelMetadata then adds the mapped keep-outs to it, so these must be set before
		/// that call.
		/// </summary>
		private IMatrix xIncluingKeepOuts;
		private IMatrix yIncluingKeepOuts;

        public IMatrix SelectedX
        {
            get { return this.selectedX; }
        }

        public IMatrix XIncludingKeepOuts
        {
            get { return this.xIncluingKeepOuts; }
        }

        public IMatrix SelectedY
        {
            get { return this.selectedY; }
        }

        public IMatrix YIncludingKeepOuts
        {
            get { return this.yIncluingKeepOuts; }
        }

		/// <summary>
		/// Rows are segments, so the Segment getter reports its row count, while UpdatePCValue
		/// subtracts its column count from the component limit. It is null until
		/// CreateSegmentMatrix or the setup dialog provides one, and OK sets it to null unless
		/// cross validation is chosen.
		/// </summary>
		private IMatrix segmentMatrix;
		/// <summary>
		/// The screened selections of the test selectors. They stay null until test-set mode or a
		/// test range change fills them, and OK clears both under cross validation.
		/// </summary>
		private IMatrix testXMatrix;
		private IMatrix testYMatrix;

		/// <summary>
		/// Kind of segment layout. CreateSegmentMatrix can switch Full to Random when there are
		/// more than MAXSEGMENT samples, and maps the value to a numeric code for the segment
		/// builder.
		/// </summary>
		private CrossValidationType crossValidationType = CrossValidationType.Random;

        /// <summary>
        /// The getter reports the row count of the current segment matrix, or 0 when there is none.
        /// The setter only stores the count that CreateSegmentMatrix starts from when no matrix
        /// exists, so a value read back can differ from the one set.
        /// </summary>
        public int Segment
		{
			get
			{
				if (segmentMatrix != null)
					return (int)segmentMatrix.GetSize(0);
				else
					return 0;
			}
			set
			{
				segment = value;
			}
		}

		public IMatrix SegmentMatrix
		{
			get { return segmentMatrix; }
		}

		/// <summary>
		/// Set on OK from xWeightsControl.Compute(); null before OK.
		/// </summary>
		private IMatrix xWeights;
        public IMatrix XWeights
        {
            get { return xWeights; }
        }
		private IMatrix yWeights;
        public IMatrix YWeights
        {
            get { return yWeights; }
        }
		/// <summary>
		/// Set on OK from xWeightsControl.GetWeightValues(), next to the computed weights held in
		/// xWeights.
		/// </summary>
		private IMatrix xWgtValues;
        public IMatrix XWgtValues
        {
            get { return xWgtValues; }
        }
		private IMatrix yWgtValues;
        public IMatrix YWgtValues
        {
            get { return yWgtValues; }
        }

		public IMatrix TestXMatrix
		{
			get { return testXMatrix; }
		}

		public IMatrix TestYMatrix
		{
			get { return testYMatrix; }
		}

		public ValidationType ValidationType
		{
			get { return validationType; }
		}

		public string CrossValType
		{
			get { return crossValidationType.ToString(); }
			// Enum.Parse ignores case here and throws ArgumentException for a name that is not a
			// CrossValidationType.
			set
			{
				crossValidationType = (CrossValidationType)Enum.Parse(typeof(CrossValidationType), value, true);
			}
		}

		public int UncertaintyTest
		{
			get
			{
				return uncertaintyTest;
			}
		}

		/// <summary>
		/// Shows the error balloon on the control held in hHnd.
		/// </summary>
		private TooltipCtrl unscTooltip = new TooltipCtrl();
		/// <summary>
		/// True until OnShown finishes; handlers skip validation while it is set.
		/// </summary>
		private bool loadingTime = true;

		/// <summary>
		/// A 14 x 1 limits matrix. Recalculation restores a copy from the stored result, and
		/// SetWarningLimitsMatrix rewrites it or sets it to null on OK.
		/// </summary>
		private IMatrix warningLimits = null;
		public IMatrix WarningLimits
		{
			get
			{
				return warningLimits;
			}
		}

		/// <summary>
		/// Reads the checkbox live, so after OK it agrees with whether WarningLimits is null.
		/// </summary>
		public bool IssueWarnings
		{
			get { return this.chkIdentifyOutliers.Checked; }
		}

		#endregion

		#region Auto Pretreatment
		/// <summary>
		/// Filled on OK with the range string of checked pretreatment positions from
		/// GetRegisteredPretreatments; empty before that.
		/// </summary>
		private string registeredPretreatments = string.Empty;
		public string RegisteredPretreatments
		{
			get { return registeredPretreatments; }
		}
		#endregion

		#endregion

		/// <summary>
		/// The control currently showing a validation error. Null means no error, and OK is
		/// enabled.
		/// </summary>
		private Control hHnd = null;
		/// <summary>
		/// Message for the balloon. It is meaningful only while hHnd is not null, and it keeps the
		/// last message after the error clears.
		/// </summary>
		private string errorText = string.Empty;
		/// <summary>
		/// Both builders are created by CreateModelMetadata on OK and stay null if OK was never
		/// pressed.
		/// </summary>
		public StringBuilder mappedRange;
		public StringBuilder originalRange;

        /// <summary>
        /// -1 means the optimal number of components, 0 means no uncertainty test (set on OK), and
        /// a positive value is an explicit count.
        /// </summary>
        public int JKPCs
        {
            get
            {
                return jkPCs;
            }
        }

		/// <summary>
		/// Controls must exist before any default is set, so InitializeComponent runs first. It
		/// also wires a group of designer handlers that do run for the defaults below, unlike those
		/// attached in OnLoad.
		/// </summary>
		public PCRDialog(IApplication app)
		{
			InitializeComponent();
			// Stored before SettingsSaver.Register, which is given the same application.
			this.app = app;

            // registering this dialog with the settings system
            SettingsSaver.Register(this, app);

			// These defaults are set before OnLoad attaches the CheckedChanged handlers. None of
			// the validation or component updates run for them.
			rbtnCross.Checked = true;
			// rbtnUseOptimalPC_CheckedChanged is wired in InitializeComponent, so this line
			// already sets jkPCs to -1.
			rbtnUseOptimalPC.Checked = true;
			rbtnNipals.Checked = true;
			// The NIPALS handler is not attached yet, so its description text is set directly.
			SetAlgorithmInfo(0);
			// Index 3 is the ".05" entry, matching the initial alpha.
			cmbSigLevel.SelectedIndex = 3;
			// The designer leaves this box unchecked while the warning-limits page is already in
			// tabPCR. Because chkIssueWarnings_CheckedChanged is attached only in OnLoad, checking
			// it here does not add the page a second time.
			chkIdentifyOutliers.Checked = true;
		}

		#region MA Begin

		/// <summary>
		/// Set up the event handler and initialize the matrix selection dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLoad(object sender, System.EventArgs e)
		{
			// Load runs before Shown, so the selectors are initialized before OnShown reads their
			// matrices and selections.
			dataSelectorX.Initialize(app);
			dataSelectorY.Initialize(app);
			dataSelectorXTest.Initialize(app);
			dataSelectorYTest.Initialize(app);

			// These delegates are removed and added again around programmatic range copies
			// elsewhere. Removing them through a new delegate instance works because delegates
			// compare equal when target and method match.
			dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
			dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
			dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
			dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);

			// The validation buttons are wired only now, after the constructor has checked
			// rbtnCross, so that default did not run OnCrossValidationCheckedChanged.
			this.rbtnLeverageCorrection.CheckedChanged += new EventHandler(OnLeverageCorrectionCheckedChanged);
			this.rbtnCross.CheckedChanged += new EventHandler(OnCrossValidationCheckedChanged);
			this.rbtnTestset.CheckedChanged += new EventHandler(OnTestMatrixCheckedChanged);

			// The algorithm and LAPACK handlers are also attached after the constructor's
			// defaults, which is why the constructor called SetAlgorithmInfo for NIPALS itself.
			this.rbtnNipals.CheckedChanged += new EventHandler(NipalsChecked);
			this.rbtnSVD.CheckedChanged += new EventHandler(SVDChecked);
			this.rbtnPower.CheckedChanged += new EventHandler(PowerChecked);
			this.chkLapack.CheckedChanged += new EventHandler(OnCheckLapack);
			this.chkUncertaintyTest.CheckedChanged += new EventHandler(chkUncertaintyTest_CheckedChanged);
			// Adds or removes the warning-limits page as outlier identification is toggled.
			chkIdentifyOutliers.CheckedChanged += new EventHandler(chkIssueWarnings_CheckedChanged);
			// Weight edits reach the dialog through these events. They rerun validation in
			// recalculation and, for X, recompute the component limit.
			xWeightsControl.WeightsUpdated += new EventHandler(xWeightsControl_WeightsUpdated);
			yWeightsControl.WeightsUpdated += new EventHandler(yWeightsControl_WeightsUpdated);
		}

		/// <summary>
		/// Runs when the user tries PCR from the menu and the project is opened.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnShown(object sender, System.EventArgs e)
		{
			// for the time being outputs tab is made invisible
			tabPCR.Controls.Remove(tpOutputs);

			// LAPACK is offered only when lapack.dll sits in the application folder.
			// SetAlgorithmInfo checks this visibility before mentioning LAPACK, so the SVD text
			// depends on it too.
			if (!System.IO.File.Exists(this.app.GetPath() + @"\lapack.dll"))
			{
				// A hidden box can still be checked by SetPreviousSettings for a stored SVD.
				// Hiding it only keeps the user from changing it and drops the LAPACK line from
				// the SVD description.
				this.chkLapack.Visible = false;
			}

            // Recalculation rebuilds every input from the stored result instead of from the
            // selectors' current state.
            if (RecalcMode)
            {
                // The indexer throws KeyNotFoundException when internalname is absent.
                // Recalculation therefore requires recalculateMetadata to be set with this key
                // before the dialog is shown.
                string internalName = recalculateMetadata["internalname"];
                // The result is looked up by internal name in the open project, and the lines
                // below use it without a null check, so the name must resolve to a result.
                IResult pcrResult = app.GetProject().GetResultByInternalName(internalName);
                bool fillMissing = false;
                // Only the exact lower-case string "true" turns on downweight mode. "True" or "1"
                // leaves it off, since string.Equals here is ordinal and case-sensitive.
                if (recalculateMetadata.ContainsKey("downweight") && recalculateMetadata["downweight"] != null && recalculateMetadata["downweight"].Equals("true"))
                {
                    fillMissing = true;
                }

                // Clone is called on both below without a null check, so the stored result needs x
                // and y matrices, while xtest and ytest are optional.
                IMatrix resultX = pcrResult.GetMatrix("x");
                IMatrix resultY = pcrResult.GetMatrix("y");


                IMatrix resultXTest = pcrResult.GetMatrix("xtest");
                IMatrix resultYTest = pcrResult.GetMatrix("ytest");
                
                // Work on clones with their ranges cleared, so the selectors see the whole stored
                // matrix. The keep-outs below are added to the clones, not to the result's
                // matrices.
                IMatrix fullXmatrix = resultX.Clone();
                fullXmatrix.ClearColumnRange();
                fullXmatrix.ClearRowRange();

                
                IMatrix fullYmatrix = resultY.Clone();
                fullYmatrix.ClearColumnRange();
                fullYmatrix.ClearRowRange();

                // When downweight is "true", the stored keep-outs are not restored. The listed
                // variables are handled through the weights further down instead.
                if (!fillMissing)
                {
                    #region Keepout rows & columns

                    // Sample keep-outs go on dimension 0 of both clones, so X and Y still describe
                    // the same samples. Variable keep-outs go on dimension 1 of each matrix
                    // separately.
                    if (recalculateMetadata.ContainsKey("samples") && recalculateMetadata["samples"] != null && recalculateMetadata["samples"] != string.Empty)
                    {
                        fullXmatrix.AddKeepOut(recalculateMetadata["samples"], 0, true);
                        fullYmatrix.AddKeepOut(recalculateMetadata["samples"], 0, true);
                    }

                    if (recalculateMetadata.ContainsKey("xvars") && recalculateMetadata["xvars"] != null && recalculateMetadata["xvars"] != string.Empty)
                    {
                        fullXmatrix.AddKeepOut(recalculateMetadata["xvars"], 1, true);
                    }

                    if (recalculateMetadata.ContainsKey("yvars") && recalculateMetadata["yvars"] != null && recalculateMetadata["yvars"] != string.Empty)
                    {
                        fullYmatrix.AddKeepOut(recalculateMetadata["yvars"], 1, true);
                    }

                    #endregion
                }
                // The keep-outs were added before the clones are handed to the selectors, so the
                // selections read below already reflect them.
                dataSelectorX.SetMatrix(fullXmatrix);
                dataSelectorY.SetMatrix(fullYmatrix);

                if (resultXTest != null)
                {
                    IMatrix fullXtestmatrix = resultXTest.Clone();
                    fullXtestmatrix.ClearColumnRange();
                    fullXtestmatrix.ClearRowRange();
                    this.dataSelectorXTest.SetMatrix(fullXtestmatrix);

                    #region Keepout rows & columns
                    if (!fillMissing)
                    {
                        if (recalculateMetadata.ContainsKey("xorgvars") && recalculateMetadata["xorgvars"] != null && recalculateMetadata["xorgvars"] != string.Empty)
                        {
                            fullXtestmatrix.AddKeepOut(recalculateMetadata["xorgvars"], 1, true);
                        }
                    }
                    #endregion
                }
                if (resultYTest != null)
                {
                    IMatrix fullYtestmatrix = resultYTest.Clone();
                    fullYtestmatrix.ClearColumnRange();
                    fullYtestmatrix.ClearRowRange();
                    this.dataSelectorYTest.SetMatrix(fullYtestmatrix);

                    #region Keepout rows & columns
                    if (!fillMissing)
                    {
                        if (recalculateMetadata.ContainsKey("yorgvars") && recalculateMetadata["yorgvars"] != null && recalculateMetadata["yorgvars"] != string.Empty)
                        {
                            fullYtestmatrix.AddKeepOut(recalculateMetadata["yorgvars"], 1, true);
                        }
                    }
                    #endregion
                }

                // X and Y stay bound to the stored matrices, and only their ranges can change. The
                // test selectors remain enabled.
                this.dataSelectorX.EnableMatrix = false;
                this.dataSelectorY.EnableMatrix = false;

                // Switched off for all four selectors in recalculation; the fresh-run path leaves
                // the designer state.
                this.dataSelectorX.ShouldCreateMatrixRange = false;
                this.dataSelectorY.ShouldCreateMatrixRange = false;

                this.dataSelectorXTest.ShouldCreateMatrixRange = false;
                this.dataSelectorYTest.ShouldCreateMatrixRange = false;

                // These selections are taken as the selectors return them, without the automatic
                // missing-data and invalid-variable screening used in the fresh-run branch and the
                // range handlers.
                this.originalX = this.dataSelectorX.GetMatrix();
                this.selectedX = this.dataSelectorX.GetSelectedMatrix();

                this.originalY = this.dataSelectorY.GetMatrix();
                this.selectedY = dataSelectorY.GetSelectedMatrix();

                this.testXMatrix = this.dataSelectorXTest.GetSelectedMatrix();
                this.testYMatrix = this.dataSelectorYTest.GetSelectedMatrix();
                // Absent when the stored result has no segments. segmentMatrix then stays null,
                // and CreateSegmentMatrix builds one later if cross validation needs it.
                IMatrix segmentsMatrix = pcrResult.GetMatrix("segments");
                if (segmentsMatrix != null)
                {
					// FileNode is cleared on the stored matrix itself before the copy is made.
					segmentsMatrix.FileNode = false;
                    this.segmentMatrix = segmentsMatrix.Clone();
                }


                #region Weights
                // The weight controls receive the application before any matrix or weight values
                // are passed to them.
                xWeightsControl.InitializeApp(this.app);
                yWeightsControl.InitializeApp(this.app);
                
                IMatrix xWeights = pcrResult.GetMatrix("xweightvalues");
                IMatrix yWeights = pcrResult.GetMatrix("yweightvalues");
                

                // Stored weights are used only when both X and Y weights exist. If either is
                // missing, both controls start from the current selections.
                if (xWeights != null && yWeights != null)
                {
                    xWeights = xWeights.Clone();
                    yWeights = yWeights.Clone();
                    // Downweight mode writes fixed values into columns 0 to 2 of the weight row of
                    // each variable listed in xorgvars or yorgvars. The weights controls are then
                    // given the full matrices, so the weight rows line up with all columns of
                    // fullXmatrix and fullYmatrix.
                    if (fillMissing)
                    {
                        if (recalculateMetadata.ContainsKey("xorgvars") && recalculateMetadata["xorgvars"] != null && recalculateMetadata["xorgvars"] != string.Empty)
                        {
                            // The numbers returned by GetList are used unchanged as row indices
                            // into the weight matrix.
                            List<int> xorgIncludes = RangeParserControl.GetList(recalculateMetadata["xorgvars"]);
                            foreach (int columnnumber in xorgIncludes)
                            {
                                // SetElement takes the value first, then row and column. For each
                                // listed number n, row n of the weight matrix becomes 2, 0, 0
                                // across columns 0 to 2; the Y loop below does the same.
                                xWeights.SetElement(2, columnnumber, 0);
                                xWeights.SetElement(0, columnnumber, 1);
                                xWeights.SetElement(0, columnnumber, 2);
                            }
                        }

                        if (recalculateMetadata.ContainsKey("yorgvars") && recalculateMetadata["yorgvars"] != null && recalculateMetadata["yorgvars"] != string.Empty)
                        {
                            List<int> yorgIncludes = RangeParserControl.GetList(recalculateMetadata["yorgvars"]);
                            foreach (int columnnumber in yorgIncludes)
                            {
                                yWeights.SetElement(2, columnnumber, 0);
                                yWeights.SetElement(0, columnnumber, 1);
                                yWeights.SetElement(0, columnnumber, 2);
                            }
                        }
                        xWeightsControl.SetWeightValues(xWeights, fullXmatrix);
                        yWeightsControl.SetWeightValues(yWeights, fullYmatrix);
                    }
                    else // not fill missing
                    {
                        // Outside downweight mode, the same variables are kept out of the weight
                        // rows and dropped. This makes the weights line up with the columns left
                        // in selectedX and selectedY.
                        if (recalculateMetadata.ContainsKey("xorgvars") && recalculateMetadata["xorgvars"] != null && recalculateMetadata["xorgvars"] != string.Empty)
                        {

                            // Weight rows stand for variables, so a variable's keep-out goes on
                            // dimension 0 here, not on dimension 1 as in the data matrices.
                            xWeights.AddKeepOut(recalculateMetadata["xorgvars"], 0, true);

                        }
                        xWeights = xWeights.GetMatrixWithoutKeepouts();
                        if (recalculateMetadata.ContainsKey("yorgvars") && recalculateMetadata["yorgvars"] != null && recalculateMetadata["yorgvars"] != string.Empty)
                        {
                            yWeights.AddKeepOut(recalculateMetadata["yorgvars"], 0, true);
                        }
                        yWeights = yWeights.GetMatrixWithoutKeepouts();

                        xWeightsControl.SetWeightValues(xWeights, this.selectedX);
                        yWeightsControl.SetWeightValues(yWeights, this.selectedY);
                    }
                }
                else
                {
                    // With no stored pair of weights, both controls start from the current
                    // selections.
                    xWeightsControl.InitializeMatrix(this.selectedX);
                    yWeightsControl.InitializeMatrix(this.selectedY);
                }
                #endregion

                #region Warning limits
                // Restored so that LoadWarningLimits, called from SetPreviousSettings, can put the
                // stored values back into the limit controls.
                IMatrix pcrWarningLimits = pcrResult.GetMatrix("warninglimits");
                if (pcrWarningLimits != null)
                {
					// As with the segments, FileNode is cleared on the stored matrix before it is
					// copied.
					pcrWarningLimits.FileNode = false;
                    this.warningLimits = pcrWarningLimits.Clone();
                }
                #endregion
                // From here on, recalculateMetadata is the stored result's own metadata, not the
                // dictionary the caller passed in. SetPreviousSettings and LoadPretreatments read
                // this one. The caller's dictionary is only read for internalname, downweight,
                // samples, xvars, yvars, xorgvars and yorgvars above.
                recalculateMetadata = pcrResult.GetAllMetadata();
                // Must run before SetPreviousSettings. It sets the Minimum and Maximum of
                // nupdnMaxPCs, and a stored maxpcs outside that range is ignored. Passing false
                // keeps the current value instead of picking a default.
                UpdatePCValue(false);
                SetPreviousSettings();
            }
            else
            {
                // Fresh run: the selections come from whatever the selectors hold when the dialog
                // appears.
                this.originalX = this.dataSelectorX.GetMatrix();
                this.selectedX = this.dataSelectorX.GetSelectedMatrix();

                this.originalY = this.dataSelectorY.GetMatrix();
                this.selectedY = this.dataSelectorY.GetSelectedMatrix();
                // Rows are screened and removed first, then variables are screened on the rows
                // that remain. A variable is therefore judged only on the samples left. A null
                // result ends the chain, and ValidateUserInput reports it as not enough samples or
                // variables.
                if (this.selectedX != null)
                {
                    this.selectedX.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
                    this.selectedX = this.selectedX.GetMatrixWithoutKeepouts();
                    if (this.selectedX != null)
                    {
                        this.selectedX.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
                        this.selectedX = this.selectedX.GetMatrixWithoutKeepouts();
                    }
                }
                if (this.selectedY != null)
                {
                    this.selectedY.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
                    this.selectedY = this.selectedY.GetMatrixWithoutKeepouts();
                    if (this.selectedY != null)
                    {
                        this.selectedY.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
                        this.selectedY = this.selectedY.GetMatrixWithoutKeepouts();
                    }
                }
                this.dataSelectorX.ShowInfo();
                this.dataSelectorY.ShowInfo();

                #region Weights
                // The weight controls start from the screened selections, so each weight row
                // matches a variable that survived screening.
                xWeightsControl.InitializeApp(this.app);
                yWeightsControl.InitializeApp(this.app);
                xWeightsControl.InitializeMatrix(this.selectedX);
                yWeightsControl.InitializeMatrix(this.selectedY);
                #endregion

                // true lets UpdatePCValue choose a default maximum, since no stored value exists
                // in a fresh run.
                UpdatePCValue(true);
            }
			// loadingTime stays true through setup, so the handlers raised by restoring settings
			// do not validate. It is cleared before the single validation at the end.
			loadingTime = false;
			// Validation runs once, after the pretreatment list and summary are filled.
			// dataSelectorX is the fallback control for errors not tied to one selector, such as a
			// sample-count mismatch between X and Y.
			LoadPretreatments();
			UpdateDisplayInfo();
			this.ValidateUserInput(dataSelectorX);
		}

		/// <summary>
		/// Rebuilds selectedX after an X range change and carries the change outward. It refreshes
		/// selectors that share the matrix, mirrors row ranges to Y and column ranges to test X,
		/// and rebuilds segments. It then revalidates, reloads pretreatments, resets the component
		/// limit and reinitializes both weight controls.
		/// </summary>
		private void dataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
		{
			// Recomputed first so every later step in this handler sees the new selection.
			originalX = dataSelectorX.GetMatrix();
			selectedX = dataSelectorX.GetSelectedMatrix();
			if (selectedX != null)
			{
				selectedX.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
				selectedX = selectedX.GetMatrixWithoutKeepouts();
				if (selectedX != null)
				{
					selectedX.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
					selectedX = selectedX.GetMatrixWithoutKeepouts();
				}
			}
			dataSelectorX.ShowInfo();
			// Both sides are interface references, so this is true only when the two selectors
			// hold the same matrix object.
			if (dataSelectorX.GetMatrix() == dataSelectorY.GetMatrix())
			{
				dataSelectorY.Refresh();
			}

			// The test selectors are refreshed only in test-set mode, the only mode in which they
			// are enabled.
			if (validationType == ValidationType.TestVal)
			{
				if (dataSelectorX.GetMatrix() == dataSelectorXTest.GetMatrix())
				{
					dataSelectorXTest.Refresh();
				}
				if (dataSelectorX.GetMatrix() == dataSelectorYTest.GetMatrix())
				{
					dataSelectorYTest.Refresh();
				}
			}

            // Row ranges are mirrored only when X and Y use the same matrix object, which keeps
            // samples paired. The Y handler is detached during the copy so setting the range
            // cannot re-enter it and copy the range back to X.
            if (selectedRange is MatrixRowRange && dataSelectorX.GetMatrix()== dataSelectorY.GetMatrix())
            {
                dataSelectorY.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
                dataSelectorY.SelectedRowRange = dataSelectorX.SelectedRowRange;
                // Y is screened on its own, so rows with missing Y data drop out of selectedY
                // only. ValidateUserInput then reports any sample-count mismatch that results.
                selectedY = dataSelectorY.GetSelectedMatrix();
                if (selectedY != null)
                {
                    selectedY.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
                    selectedY = selectedY.GetMatrixWithoutKeepouts();

                    if (selectedY != null)
                    {
                        selectedY.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
                        selectedY = selectedY.GetMatrixWithoutKeepouts();
                    }
                }
                 dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
            }


			// In test-set mode, a column change on X is copied to the test X selector when both
			// use the same matrix. Training and test X then keep the same variables.
			if (validationType == ValidationType.TestVal && selectedRange is MatrixColumnRange)
			{
				if (dataSelectorX.GetMatrix() == dataSelectorXTest.GetMatrix())
				{
					dataSelectorXTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
					dataSelectorXTest.SelectedColumnRange = dataSelectorX.SelectedColumnRange;
					testXMatrix = dataSelectorXTest.GetSelectedMatrix();
					if (testXMatrix != null)
					{
						testXMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
						testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
						if (testXMatrix != null)
						{
							testXMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
							testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
						}
					}
					dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
				}
			}
            // The segment layout depends on the X sample count, so it is rebuilt after any X
            // change.
            if (this.validationType == ValidationType.CrossVal)
            {
                // Uses the new selectedX and runs before UpdatePCValue below, so the component
                // limit is computed from the rebuilt segment matrix.
                CreateSegmentMatrix();
            }

			// Skipped while OnShown is still setting up, because OnShown validates once at its
			// end.
			if (!loadingTime)
			{
				// The existing error is kept and rechecked only when it sits on a control this
				// change cannot affect. An error on a selector or an algorithm button is cleared,
				// and all checks rerun.
				if (hHnd != null && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != rbtnNipals && hHnd != rbtnPower && hHnd != rbtnSVD)
				{
					ValidateUserInput(hHnd);
                    
				}
				else
				{
					hHnd = null;
					ValidateUserInput(dataSelectorX);
				}
			}

            // Reloading clears the pretreatment list, so any checks the user made are reset
            // whenever the X range changes.
            LoadPretreatments();
			// true picks a fresh default for maximum components, since the selection size may have
			// changed.
			UpdatePCValue(true);
			// Y is reinitialized too, because a mirrored row range may have changed selectedY.
			xWeightsControl.InitializeMatrix(selectedX);
            yWeightsControl.InitializeMatrix(selectedY);
            
}

		/// <summary>
		/// Works like the X handler, but it reloads no pretreatments. It updates segments and the
		/// component limit only when the row range was mirrored to X.
		/// </summary>
		private void dataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
		{
			originalY = dataSelectorY.GetMatrix();
			selectedY = dataSelectorY.GetSelectedMatrix();
			if (selectedY != null)
			{
				selectedY.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
				selectedY = selectedY.GetMatrixWithoutKeepouts();
				if (selectedY != null)
				{
					selectedY.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
					selectedY = selectedY.GetMatrixWithoutKeepouts();
				}
			}
             
            dataSelectorY.ShowInfo();
             

             // Refreshes X when both hold the same matrix, so its display follows the Y change.
             if (dataSelectorX.GetMatrix() == dataSelectorY.GetMatrix())
            {
                 dataSelectorX.Refresh();
            }
            
            if (validationType == ValidationType.TestVal)
			{
				if (dataSelectorY.GetMatrix() == dataSelectorXTest.GetMatrix())
				{
					dataSelectorXTest.Refresh();
				}
				if (dataSelectorY.GetMatrix() == dataSelectorYTest.GetMatrix())
				{
					dataSelectorYTest.Refresh();
				}
			}


            // Same pairing rule as in the X handler: the Y row range is copied to X only when both
            // use the same matrix. X's handler is detached during the copy.
            if (selectedRange is MatrixRowRange && dataSelectorY.GetMatrix() == dataSelectorX.GetMatrix())
			{
				dataSelectorX.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
				dataSelectorX.SelectedRowRange = dataSelectorY.SelectedRowRange;
				selectedX = dataSelectorX.GetSelectedMatrix();
				if (selectedX != null)
				{
                    selectedX.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
                    selectedX = selectedX.GetMatrixWithoutKeepouts();
                    if (selectedX != null)
                    {
                        selectedX.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
                        selectedX = selectedX.GetMatrixWithoutKeepouts();
                    }
                    // Resets the component limit with a fresh default because X's rows changed; it
                    // is skipped when the mirrored selection leaves X empty.
                    UpdatePCValue(true);
                }
                // Segments are rebuilt here only when the row range was copied to X, because they
                // are built from the X sample count.
                if (validationType == ValidationType.CrossVal)
                {
                    CreateSegmentMatrix();
                }
                dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
             
				
			}

            if (validationType == ValidationType.TestVal && selectedRange is MatrixColumnRange)
			{
				if (dataSelectorY.GetMatrix() == dataSelectorYTest.GetMatrix())
				{
					dataSelectorYTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
					dataSelectorYTest.SelectedColumnRange = dataSelectorY.SelectedColumnRange;
					testYMatrix = dataSelectorYTest.GetSelectedMatrix();
					if (testYMatrix != null)
					{
						testYMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
						testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
						if (testYMatrix != null)
						{
							testYMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
							testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
						}
					}
					dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
				}
			}

			if (!loadingTime)
			{
				// An error held on X, Y, test Y or an algorithm button is cleared and every check
				// reruns. An error held elsewhere, such as on test X or a validation button, is
				// kept and shown again unchanged.
				if (hHnd != null && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorYTest && hHnd != rbtnNipals && hHnd != rbtnPower && hHnd != rbtnSVD)
				{
					ValidateUserInput(hHnd);
				}
				else
				{
					hHnd = null;
					ValidateUserInput(dataSelectorY);
				}
			}

			// Both weight controls restart from the current selections, X included, since a
			// mirrored row range may have changed selectedX.
			yWeightsControl.InitializeMatrix(selectedY);
			xWeightsControl.InitializeMatrix(selectedX);
		}

		/// <summary>
		/// A test X change touches only the test matrices and validation. Segments, the component
		/// limit and the weights depend on training X and are left alone.
		/// </summary>
		private void dataSelectorXTest_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
		{
			testXMatrix = dataSelectorXTest.GetSelectedMatrix();
			if (testXMatrix != null)
			{
				testXMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
				testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
				if (testXMatrix != null)
				{
					testXMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
					testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
				}
			}
			dataSelectorXTest.ShowInfo();

			// All three other selectors are compared, since in test-set mode the test selectors
			// start on the training matrices.
			if (dataSelectorXTest.GetMatrix() == dataSelectorX.GetMatrix())
			{
				dataSelectorX.Refresh();
			}
			if (dataSelectorXTest.GetMatrix() == dataSelectorY.GetMatrix())
			{
				dataSelectorY.Refresh();
			}
			if (dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix())
			{
				dataSelectorYTest.Refresh();
			}


            // Test X and test Y rows are kept paired when both test selectors use the same matrix.
            if (selectedRange is MatrixRowRange && dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix())
			{
				// Test Y's handler is detached while the row range is copied, so it cannot copy
				// the range back to test X.
				dataSelectorYTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
				dataSelectorYTest.SelectedRowRange = dataSelectorXTest.SelectedRowRange;
				testYMatrix = dataSelectorYTest.GetSelectedMatrix();
				if (testYMatrix != null)
				{
					testYMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
					testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
					if (testYMatrix != null)
					{
						testYMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
						testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
					}
				}
				dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
			}

			if (!loadingTime)
			{
                // Same error-keeping rule as the training handlers, with the test X selector among
                // the controls whose error is cleared and rechecked.
                if (hHnd != null && hHnd != dataSelectorX && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest && hHnd != rbtnNipals && hHnd != rbtnPower && hHnd != rbtnSVD)
				{
					ValidateUserInput(hHnd);
				}
				else
				{
					hHnd = null;
					ValidateUserInput(dataSelectorXTest);
				}
			}
		}

		/// <summary>
		/// Mirror of the test X handler with the two test selectors swapped.
		/// </summary>
		private void dataSelectorYTest_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
		{
			testYMatrix = dataSelectorYTest.GetSelectedMatrix();
			if (testYMatrix != null)
			{
				testYMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
				testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
				if (testYMatrix != null)
				{
					testYMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
					testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
				}
			}
			dataSelectorYTest.ShowInfo();

			if (dataSelectorYTest.GetMatrix() == dataSelectorX.GetMatrix())
			{
				dataSelectorX.Refresh();
			}
			if (dataSelectorYTest.GetMatrix() == dataSelectorY.GetMatrix())
			{
				dataSelectorY.Refresh();
			}
			if (dataSelectorYTest.GetMatrix() == dataSelectorXTest.GetMatrix())
			{
				dataSelectorXTest.Refresh();
			}


			// Tests the same pair of matrices as the test X handler, so row pairing between the
			// test selectors works in both directions.
			if (selectedRange is MatrixRowRange && dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix())
			{
				dataSelectorXTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
				dataSelectorXTest.SelectedRowRange = dataSelectorYTest.SelectedRowRange;
				testXMatrix = dataSelectorXTest.GetSelectedMatrix();
				if (testXMatrix != null)
				{
					testXMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
					testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
					if (testXMatrix != null)
					{
						testXMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
						testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
					}
				}
				dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
			}

			if (!loadingTime)
			{
                if (hHnd != null && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest && hHnd != rbtnNipals && hHnd != rbtnPower && hHnd != rbtnSVD)
				{
					ValidateUserInput(hHnd);
				}
				else
				{
					hHnd = null;
					ValidateUserInput(dataSelectorYTest);
				}
			}
		}

		private void OnViewClick(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Leverage correction uses no segments, so UpdatePCValue leaves the segment term out of
		/// the limit.
		/// </summary>
		private void OnLeverageCorrectionCheckedChanged(object sender, EventArgs e)
		{

			// Each validation button's handler fires both for the button turning off and the one
			// turning on. Only the checked sender acts.
			if (((RadioButton)sender).Checked == true)
			{
				validationType = ValidationType.Leverage;
				// Under leverage correction, a centered selection of 30 samples and 10 variables
				// allows min(10, 30 - 1) = 10 components.
				UpdatePCValue(false);

				if (!loadingTime)
				{
                    // An error held on any validation button or selector is cleared, and all
                    // checks rerun with this button as the fallback control. Any other error is
                    // kept and shown again.
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest)
					{
						ValidateUserInput(hHnd);
					}
					else
					{
						hHnd = null;
						ValidateUserInput(rbtnLeverageCorrection);
					}
				}
			}
		}

		private void OnCrossValidationCheckedChanged(object sender, EventArgs e)
		{

			if (((RadioButton)sender).Checked == true)
			{
				this.validationType = ValidationType.CrossVal;
				// Only cross validation offers the segment setup and the uncertainty test.
				btnSetupCV.Enabled = true;
				chkUncertaintyTest.Enabled = true;
				if (chkUncertaintyTest.Checked)
				{
					this.uncertaintyTest = 1;
					grpUncertaintyTest.Enabled = true;
                    // Uncertainty-test components may not exceed the maximum components.
                    nupdnJKPC.Maximum = nupdnMaxPCs.Value;
				}
				else
				{
					this.uncertaintyTest = 0;
					grpUncertaintyTest.Enabled = false;
				}
				// Under cross validation this call may first build a default segment matrix before
				// computing the limit.
				UpdatePCValue(false);
				if (!loadingTime)
				{
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest)
					{
						ValidateUserInput(hHnd);
					}
					else
					{
						hHnd = null;
						ValidateUserInput(rbtnCross);
					}
				}
			}
			else
			{
				// Leaving cross validation also switches off the uncertainty test, so
				// uncertaintyTest is 0 for every other validation type.
				btnSetupCV.Enabled = false;
				chkUncertaintyTest.Enabled = false;
				grpUncertaintyTest.Enabled = false;
				this.uncertaintyTest = 0;
			}
		}

		private void OnTestMatrixCheckedChanged(object sender, EventArgs e)
		{

			if (((RadioButton)sender).Checked == true)
			{
				validationType = ValidationType.TestVal;
				grpTestMatrix.Enabled = true;

				// Detached so that assigning matrices and ranges below does not run the test
				// handlers. They are attached again after the copy.
				dataSelectorXTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
				dataSelectorYTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);

				dataSelectorXTest.Enabled = true;
				dataSelectorYTest.Enabled = true;
				// Outside recalculation, the test selectors start as copies of the training
				// matrices and ranges. In recalculation they keep the stored test matrices set in
				// OnShown.
				if (!RecalcMode)
				{
					// Outside recalculation the test selectors point at the same matrix objects as
					// X and Y. The equality tests in the range handlers then mirror later changes
					// between them.
					this.dataSelectorXTest.SetMatrix(this.dataSelectorX.GetMatrix());

					this.dataSelectorXTest.SelectedRowRange = this.dataSelectorX.SelectedRowRange;
					this.dataSelectorXTest.SelectedColumnRange = this.dataSelectorX.SelectedColumnRange;

					testXMatrix = this.dataSelectorXTest.GetSelectedMatrix();

					if (testXMatrix != null)
					{
						testXMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
						testXMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
						testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
					}

					this.dataSelectorYTest.SetMatrix(this.dataSelectorY.GetMatrix());

					this.dataSelectorYTest.SelectedRowRange = this.dataSelectorY.SelectedRowRange;
					this.dataSelectorYTest.SelectedColumnRange = this.dataSelectorY.SelectedColumnRange;
					testYMatrix = this.dataSelectorYTest.GetSelectedMatrix();

					if (testYMatrix != null)
					{
						testYMatrix.SetAutomaticKeepOut(0, MatrixConstants.MissingDataSet);
						testYMatrix.SetAutomaticKeepOut(1, MatrixConstants.InvalidVariableSet);
						testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
					}
				}
				// Reattached before validation, so later user changes to the test ranges are
				// handled.
				dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
				dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);

				// false keeps the chosen maximum; only its allowed range is updated.
				UpdatePCValue(false);

				if (!loadingTime)
				{
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest)
					{
						ValidateUserInput(hHnd);
					}
					else
					{
						hHnd = null;
						ValidateUserInput(rbtnTestset);
					}
				}
			}
			else
			{
				// Leaving test-set mode only disables the selectors; the test matrices themselves
				// are left as they are.
				grpTestMatrix.Enabled = false;
				dataSelectorXTest.Enabled = false;
				dataSelectorYTest.Enabled = false;
			}
		}

		/// <summary>
		/// Opens the segment setup on the screened X selection, the whole X matrix and the current
		/// segments.
		/// </summary>
		private void OnCrossValidationSetupClick(object sender, EventArgs e)
		{
			// This is the same three-sample minimum that CreateSegmentMatrix needs to build
			// segments.
			if (selectedX == null || selectedX.GetSize(0) < 3)
			{
				MessageBox.Show("There are not enough samples in the selected sample set " +
					"(or too many samples kept out)to create cross validation segments. " +
					"Make sure at least three samples are left after selecting samples to keep out.",
					 "Principal Component Regression", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			PCRCVSetup pcrCV = new PCRCVSetup(app, selectedX, originalX, SegmentMatrix);
			if (pcrCV.ShowDialog() == DialogResult.OK)
			{
				// The dialog's segment matrix replaces the current one. CreateSegmentMatrix keeps
				// its count later unless the type is Full or the sample count falls below it.
				this.segmentMatrix = pcrCV.SegmentMatrix;
				this.crossValidationType = pcrCV.CrossValidationType;
				this.segment = pcrCV.SegmentCount;
				// The segment matrix width enters the component limit in UpdatePCValue, so the
				// limit is recomputed after a new setup.
				UpdatePCValue(false);
			}
		}
		/// <summary>
		/// Centering changes the limit. Under leverage, 8 rows and 10 variables allow min(10, 8 -
		/// 1) = 7 components centered and min(10, 8) = 8 uncentered.
		/// </summary>
		private void chkMeanCenter_CheckedChanged(object sender, EventArgs e)
		{
			UpdatePCValue(false);
		}

		/// <summary>
		/// Turns the controls into output fields. Keep-out selections come before the metadata, and
		/// maxPcs and the validation type come before the audit line. DialogResult is set last, so
		/// the form closes only after every output is in place.
		/// </summary>
		private void butOk_Click(object sender, EventArgs e)
		{
			// The items are written with a leading dot, so they are parsed with the invariant
			// culture; ".05" gives 0.05.
			alpha = float.Parse(cmbSigLevel.SelectedItem.ToString(), CultureInfo.InvariantCulture);
			// Must run before CreateModelMetadata, which reads both fields and adds keep-outs to
			// them.
			xIncluingKeepOuts = this.dataSelectorX.GetSelectedMatrix(false);
			// Y's selection also keeps its keep-outs. CreateModelMetadata adds row keep-outs to it
			// from X or from Y's own matrix, depending on whether the two share a matrix.
			yIncluingKeepOuts = this.dataSelectorY.GetSelectedMatrix(false);

			// Dereferences originalX, originalY and both keep-out selections, so the selectors
			// must hold matrices when OK is pressed.
			CreateModelMetadata();

			if (chkIntercept.Checked)
			{
				withIntercept = 1;
			}
			else
			{
				withIntercept = 0;
			}
			if (chkCenter.Checked)
			{
				meanCenter = 1;
			}
			else
			{
				meanCenter = 0;
			}
			// Algorithm codes: 0 Power, 1 SVD, 3 NIPALS. SetPreviousSettings reads the stored
			// algorithm with the same codes.
			if (rbtnPower.Checked)
			{
				method = 0;
			}
			else if (rbtnSVD.Checked)
			{
				method = 1;
			}
			else if (rbtnNipals.Checked)
			{
				method = 3;
			}
			// jkPCs ends as 0 when no uncertainty test runs, -1 for the optimal number, or the
			// chosen count.
			if ((this.validationType != ValidationType.CrossVal) ||
				(this.validationType == ValidationType.CrossVal && uncertaintyTest == 0))
			{
				jkPCs = 0;
			}
			// Reads chkIdentifyOutliers and the limit controls; a null result means no limits are
			// passed on.
			SetWarningLimitsMatrix();
			// Copies the chosen maximum into maxPcs for the caller and the audit line.
			maxPcs = Convert.ToInt32(nupdnMaxPCs.Value);
			// The controls yield both the computed weights and the raw weight values, each kept in
			// its own property.
			xWeights = xWeightsControl.Compute();
			yWeights = yWeightsControl.Compute();
			xWgtValues = xWeightsControl.GetWeightValues();
			yWgtValues = yWeightsControl.GetWeightValues();
			xWeightsText = xWeightsControl.GetWeightsInfo();
			yWeightsText = yWeightsControl.GetWeightsInfo();
			// Converts the checked pretreatment positions into a range string for the caller.
			registeredPretreatments = GetRegisteredPretreatments();

			// Only the data for the chosen validation type is kept: segments for cross validation,
			// test matrices for test-set validation.
			if (this.ValidationType == ValidationType.Leverage)
			{
				this.segmentMatrix = null;
			}
			else if (this.ValidationType == ValidationType.TestVal)
			{
				this.segmentMatrix = null;
			}
			else
			{
				this.testXMatrix = null;
				this.testYMatrix = null;
				// In recalculation the segments are always rebuilt for the current sample count.
				// Otherwise a layout from the setup dialog is kept.
				if (RecalcMode)
				{
					// Rebuilt for the current sample count. CreateSegmentMatrix keeps the existing
					// matrix's count and type but lays out a fresh assignment of samples.
					CreateSegmentMatrix();
				}
				else
				{
					if (segmentMatrix == null)
					{
						CreateSegmentMatrix();
					}
				}
			}
			// The audit text reads maxPcs and the validation type, so it must come after they are
			// set above.
			app.Audit(GetUserLogString());
			// btnOk's DialogResult is OK in the designer, so assigning it here closes a modal
			// dialog with OK.
			this.DialogResult = (sender as Button).DialogResult;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = (sender as Button).DialogResult;
		}

		/// <summary>
		/// KeyPreview is true, so F1 reaches the form even when a child control has focus.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.F1))
			{
				ShowHelp();
			}
		}

		/// <summary>
		/// Keeps the Check All box and its text in step with manual checks.
		/// </summary>
		private void chkLstPretreatments_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Acts only while an item is selected. chkAll_CheckedChanged selects each item before
			// checking it, so its loop also passes this guard.
			if (chkLstPretreatments.SelectedItem != null)
			{
				// Detached so that setting chkAll below does not run chkAll_CheckedChanged and
				// check or uncheck every item.
				chkAll.CheckedChanged -= new EventHandler(chkAll_CheckedChanged);
				// ItemCheck fires before CheckedItems is updated, so the count here excludes the
				// item being changed. With 4 items and 3 checked, checking the last gives 4 == 3 +
				// 1 and ticks Check All. Unchecking the only checked item sees a count of 1 and
				// clears it.
				if (e.NewValue == CheckState.Checked)
				{
					if ((chkLstPretreatments.Items.Count) == (chkLstPretreatments.CheckedItems.Count + 1))
					{
						chkAll.Checked = true;
						chkAll.Text = "&Uncheck All";
					}
				}
				else if (e.NewValue == CheckState.Unchecked)
				{
					if ((chkLstPretreatments.CheckedItems.Count) == 1)
					{
						chkAll.Checked = false;
						chkAll.Text = "&Check All";
					}
				}
				chkAll.CheckedChanged += new EventHandler(chkAll_CheckedChanged);
			}
		}

		/// <summary>
		/// Checks or unchecks every pretreatment. Each SetItemChecked raises
		/// chkLstPretreatments_ItemCheck, which detaches this handler while it touches chkAll, so
		/// the loop does not re-enter here.
		/// </summary>
		private void chkAll_CheckedChanged(object sender, EventArgs e)
		{
			if (chkAll.Checked)//when checkbox is checked
			{
				for (int t = 0; t < chkLstPretreatments.Items.Count; t++)
				{
					// Selecting the item first lets chkLstPretreatments_ItemCheck pass its
					// SelectedItem guard for this item.
					chkLstPretreatments.SelectedIndex = t;
					chkLstPretreatments.SetItemChecked(t, true);//check all the items in the checklist
				}
				chkAll.Text = "Uncheck All";
			}
			else//when checkbox is unchecked
			{
				for (int t = 0; t < chkLstPretreatments.Items.Count; t++)
				{
					chkLstPretreatments.SetItemChecked(t, false);//uncheck all the items in the checklist
				}
				chkAll.Text = "Check All";
			}
		}

		#endregion

		#region Control Handlers

		/// <summary>
		/// Shared by the F1 key and the title-bar help button.
		/// </summary>
		private void ShowHelp()
		{
			app.ShowHelp("Principal Components Regression", "analysisdlg.htm");
		}

		/// <summary>
		/// useLapack follows the box here. SVDChecked reads the box again when SVD is chosen and
		/// zeroes the field when SVD is left.
		/// </summary>
		private void OnCheckLapack(object sender, EventArgs e)
		{
			if (this.chkLapack.Checked)
			{
				this.useLapack = 1;
			}
			else
			{
				this.useLapack = 0;
			}
		}

		/// <summary>
		/// rbtnPower is hidden in the designer, so it becomes checked only through
		/// SetPreviousSettings restoring algorithm 0. Unlike the other two handlers, this one does
		/// not change the algorithm description.
		/// </summary>
		private void PowerChecked(object sender, EventArgs e)
		{
			if (rbtnPower.Checked && !loadingTime)
			{
                if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnSVD && hHnd != rbtnPower && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest)
				{
					ValidateUserInput(hHnd);
				}
				else
				{
					hHnd = null;
					ValidateUserInput(rbtnPower);
				}
			}
		}

		/// <summary>
		/// LAPACK applies only to SVD, so leaving SVD clears useLapack and disables the box.
		/// </summary>
		private void SVDChecked(object sender, EventArgs e)
		{
			if (rbtnSVD.Checked == true)
			{
				SetAlgorithmInfo(1);
				chkLapack.Enabled = true;
				if (chkLapack.Checked)
				{
					this.useLapack = 1;
				}
				else
				{
					this.useLapack = 0;
				}
				if (!loadingTime)
				{
                    if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnSVD && hHnd != rbtnPower && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest)
					{
						ValidateUserInput(hHnd);
					}
					else
					{
						hHnd = null;
						ValidateUserInput(rbtnSVD);
					}
				}
			}
			else
			{
				chkLapack.Enabled = false;
				this.useLapack = 0;
			}
		}

		/// <summary>
		/// Sets the NIPALS description; after setup it also revalidates, because switching away
		/// from SVD can clear a missing-values error.
		/// </summary>
		private void NipalsChecked(object sender, EventArgs e)
		{

			if (rbtnNipals.Checked == true)
			{
				SetAlgorithmInfo(0);
				if (!loadingTime)
				{
                    if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnSVD && hHnd != rbtnPower && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorXTest && hHnd != dataSelectorYTest)
					{
						ValidateUserInput(hHnd);
					}
					else
					{
						hHnd = null;
						ValidateUserInput(rbtnNipals);
					}
				}
			}
		}

		/// <summary>
		/// The box is enabled only under cross validation; SetPreviousSettings can still set it
		/// while restoring a stored test.
		/// </summary>
		private void chkUncertaintyTest_CheckedChanged(object sender, EventArgs e)
		{
			if (chkUncertaintyTest.Checked)
			{
				this.uncertaintyTest = 1;
				grpUncertaintyTest.Enabled = true;
                // Example: with maximum components at 5, the uncertainty test may use at most 5
                // components.
                nupdnJKPC.Maximum = nupdnMaxPCs.Value;
			}
			else
			{
				this.uncertaintyTest = 0;
				grpUncertaintyTest.Enabled = false;
			}
		}

		/// <summary>
		/// -1 stands for the optimal number of components, and nupdnJKPC is disabled by
		/// rbtnNumPCs_CheckedChanged when this button wins.
		/// </summary>
		private void rbtnUseOptimalPC_CheckedChanged(object sender, EventArgs e)
		{
			if (rbtnUseOptimalPC.Checked)
			{
				jkPCs = -1;
			}
		}

		/// <summary>
		/// Picking an explicit count caps the spinner at the current maximum and copies its value
		/// into jkPCs at once.
		/// </summary>
		private void rbtnNumPCs_CheckedChanged(object sender, EventArgs e)
		{
			if (rbtnNumPCs.Checked)
			{
                nupdnJKPC.Maximum = nupdnMaxPCs.Value;
                nupdnJKPC.Enabled = true;
				jkPCs = (int)nupdnJKPC.Value;
			}
			else
			{
				nupdnJKPC.Enabled = false;
			}
		}

		/// <summary>
		/// Toggling outlier identification shows or hides the page whose values
		/// SetWarningLimitsMatrix reads on OK.
		/// </summary>
		private void chkIssueWarnings_CheckedChanged(object sender, EventArgs e)
		{
			if (chkIdentifyOutliers.Checked)
			{
				// Controls.Add appends the page, so after being hidden and shown again the
				// warning-limits tab moves to the end.
				tabPCR.Controls.Add(tpWarningLimits);
			}
			else
			{
				tabPCR.Controls.Remove(tpWarningLimits);
			}
		}

		/// <summary>
		/// Keeps the uncertainty-test components within the maximum components.
		/// </summary>
		private void numMaxPC_ValueChanged(object sender, EventArgs e)
		{
            // Example: lowering maximum components from 7 to 4 makes 4 the largest allowed
            // uncertainty-test count.
            nupdnJKPC.Maximum = nupdnMaxPCs.Value;
		}

		private void nupdnJKPC_ValueChanged(object sender, EventArgs e)
		{
			this.jkPCs = (int)this.nupdnJKPC.Value;
		}
        
		/// <summary>
		/// The summary is refreshed each time the inputs tab is shown, since weights and algorithm
		/// are edited on other tabs.
		/// </summary>
		private void tabPCR_Selected(object sender, TabControlEventArgs e)
		{
			// Only the inputs page shows the summary, so other tab switches leave it alone.
			if (e.TabPage == tpInputs)
				UpdateDisplayInfo();
		}

        /// <summary>
        /// In recalculation, a pending error on dataSelectorX is cleared first, so an
        /// all-downweighted X is reported or cleared at once; any other pending error is only shown
        /// again.
        /// </summary>
        private void xWeightsControl_WeightsUpdated(object sender, EventArgs e)
        {
			if (RecalcMode && !loadingTime)
			{
				if (hHnd != null && hHnd == dataSelectorX)
				{
					hHnd = null;
					ValidateUserInput(dataSelectorX);
				}
				else
				{
					ValidateUserInput(dataSelectorX);
				}
				
			}

			// Downweighted X variables reduce the component limit in UpdatePCValue.
			UpdatePCValue(false);
        }

        /// <summary>
        /// Y weights do not enter the component limit, so there is no UpdatePCValue call here.
        /// </summary>
        private void yWeightsControl_WeightsUpdated(object sender, EventArgs e)
        {
			if (RecalcMode && !loadingTime)
			{
				if (hHnd != null && hHnd == dataSelectorY)
				{
					hHnd = null;
					ValidateUserInput(dataSelectorY);
				}
				else
				{
					ValidateUserInput(dataSelectorY);
				}
			}
        }
		#endregion

		#region Internal functions

		/// <summary>
		/// These codes differ from the method codes written on OK: here 0 is NIPALS and 1 is SVD.
		/// Any other value leaves the text unchanged, so choosing Power keeps the previous
		/// description.
		/// </summary>
		private void SetAlgorithmInfo(int algorithm)
		{
			switch (algorithm)
			{
				case 0: //Nipals
					{
						txtalgoinfo.Text = "Non-linear Iterative Partial Least Squares algorithm (NIPALS)"
							+ Environment.NewLine
							+ "This algorithm handles missing values and is suitable for computing only the first few components of a large dataset."
							+ Environment.NewLine
							+ "This method however accumulates errors that can become large in higher principal components.";
						break;
					}
				case 1: //SVD
					{
						txtalgoinfo.Text = "Singular Value Decomposition"
							+ Environment.NewLine
							+ "This algorithm does not handle missing values and is best suited for small datasets or “tall” or “wide” data."
							+ Environment.NewLine
							+ "This algorithm produces higher accuracy results but it is not suited for datasets with a high number of both samples and variables since the algorithm always computes all components.";
						if (this.chkLapack.Visible)
						{
							txtalgoinfo.Text = txtalgoinfo.Text + Environment.NewLine + "Optionally, the well-known LAPACK library can be used for the SVD computation.";
						}
						break;
					}
			}
		}

		/// <summary>
		/// Sets the allowed range for maximum components. numVariables is the X row count, and
		/// numAttributes is the X column count minus downweighted variables. Example with cross
		/// validation: 30 rows, 10 columns of which 2 are downweighted, centering on, and a segment
		/// matrix 3 wide give min(8, 30 - 1 - 3) = 8. Without cross validation the segment term is
		/// left out.
		/// </summary>
		private void UpdatePCValue(bool changePcSelection)
		{
            // Uses the screened X selection; when there is none, the else branch pins the control
            // to 1.
            if (this.SelectedX != null)
            {
                long numSamples = 0;
                long maxComps = 0;
                long numVariables = this.SelectedX.GetSize(0);
                // Example: 10 columns of which 2 are downweighted give 8 usable variables.
                long numAttributes = this.SelectedX.GetSize(1) - this.xWeightsControl.GetDownWeightedCount();
                int meanCenterOffset = 0;

                if (this.chkCenter.Checked)
                    meanCenterOffset = 1;

                if (this.validationType == ValidationType.CrossVal)
                {
                    // Under cross validation the limit needs a segment matrix. With fewer than
                    // three samples none is built, maxComps stays 0, and the control is disabled.
                    if (segmentMatrix == null)
                        CreateSegmentMatrix();
                    if (segmentMatrix != null)
                    {
                        // The width of the segment matrix, not the number of samples, is
                        // subtracted here.
                        numSamples = segmentMatrix.GetSize(1);
                        maxComps = Math.Min(
                            numAttributes,
                            numVariables - meanCenterOffset - numSamples);
                    }
                }
                else
                {
                    maxComps = Math.Min(
                        numAttributes,
                        numVariables - meanCenterOffset);
                }
                // A non-positive limit disables the control but leaves its range and value as they
                // were. Example: 3 rows with centering and a 3-wide segment matrix give 3 - 1 - 3
                // = -1.
                if (maxComps > 0)
                {
                    this.nupdnMaxPCs.Enabled = true;
                    this.nupdnMaxPCs.Minimum = 1;
                    this.nupdnMaxPCs.Maximum = maxComps;
                    // With changePcSelection the value becomes min(maxComps, 7): 12 allowed gives
                    // 7, 5 gives 5, and 2 gives 2.
                    if (changePcSelection)
                    {
                        if (maxComps > 3)
                            this.nupdnMaxPCs.Value = Math.Min(maxComps, 7);
                        else
                            this.nupdnMaxPCs.Value = maxComps;
                    }
                }
                else
                {
                    this.nupdnMaxPCs.Enabled = false;
                }
            }
            else
            {
                // With no X selection the control is pinned to 1 and disabled.
                this.nupdnMaxPCs.Minimum = 1;
                this.nupdnMaxPCs.Maximum = 1;
                this.nupdnMaxPCs.Value = 1;
                this.nupdnMaxPCs.Enabled = false;
            }
		}

		/// <summary>
		/// Builds a fresh segment matrix for the X samples. Only the count and type of an existing
		/// matrix carry over, never its assignment of samples. With fewer than three samples,
		/// segmentMatrix is left as it is.
		/// </summary>
		private void CreateSegmentMatrix()
		{
            // Without an X selection nothing is built and segmentMatrix keeps its previous value.
            if (selectedX != null)
            {
                int numSamples = (int)selectedX.GetSize(0);
                
                if (numSamples < 3)
                {
                    return;
                }
                if (segmentMatrix == null)
                {
                    // A segment value of 0 means no count was chosen. Up to 20 samples gives one
                    // segment per sample (Full); more gives 20 random segments. For example, 12
                    // samples give 12 segments and 50 samples give 20.
                    if (this.segment == 0)
                    {
                        if (numSamples > MAXSEGMENT)
                        {
                            segment = MAXSEGMENT;
                            this.crossValidationType = CrossValidationType.Random;
                        }
                        else
                        {
                            segment = numSamples;
                            this.crossValidationType = CrossValidationType.Full;
                        }
                    }
                    else
                    {
                        // Full cross validation only applies up to MAXSEGMENT samples. Beyond that
                        // it falls back to 20 random segments.
                        if (this.crossValidationType == CrossValidationType.Full)
                        {
                            if (numSamples <= MAXSEGMENT)
                            {
                                segment = numSamples;
                            }
                            else
                            {
                                segment = MAXSEGMENT;
                                this.crossValidationType = CrossValidationType.Random;
                            }
                        }
                        else
                        {
                            // A requested count above the sample count is cut down: 25 segments
                            // asked for with 12 samples give 12.
                            if (segment > numSamples)
                            {
                                segment = numSamples;
                            }
                        }
                    }
                }
                else
                {
                    // Same Full rule, applied when a segment matrix already exists.
                    if (this.crossValidationType == CrossValidationType.Full)
                    {
                        if (numSamples <= MAXSEGMENT)
                        {
                            segment = numSamples;
                        }
                        else
                        {
                            segment = MAXSEGMENT;
                            this.crossValidationType = CrossValidationType.Random;
                        }
                    }
                    else if (segmentMatrix.GetSize(0) > numSamples)
                    {
                        // An existing matrix with more segments than samples is rebuilt with one
                        // segment per sample: 15 segments for 10 samples give 10.
                        segment = numSamples;
                    }
                    else
                    {
                        // Otherwise the existing matrix's segment count is kept, even if the
                        // segment field held another value.
                        segment = (int)segmentMatrix.GetSize(0);
                    }
                }

                // Numeric codes passed to CreateSegment. Custom and Random both map to 2.
                int segmentType = 2;
                // Any type not listed keeps the initial code 2.
                switch (this.crossValidationType)
                {
                    case CrossValidationType.Custom:
                        segmentType = 2;
                        break;
                    case CrossValidationType.Full:
                        segmentType = 1;
                        break;
                    case CrossValidationType.Random:
                        segmentType = 2;
                        break;
                    case CrossValidationType.Systematic112233:
                        segmentType = 4;
                        break;
                    case CrossValidationType.Systematic123123:
                        segmentType = 3;
                        break;
                }

                // A new wrapper is made for each build. The builder receives the type code, the
                // segment count, the elements per segment and the total sample count.
                PCRWrapper pcrWrapper = new PCRWrapper(this.app);
                // Integer division: 50 samples in 20 segments give 2 elements each, and the
                // remaining 10 are not counted in this number.
                int numSegmentElements = numSamples / segment;
                // Replaces any previous matrix, including one that came from the setup dialog.
                this.segmentMatrix =
                    pcrWrapper.CreateSegment(
                        segmentType,
                        segment,
                        numSegmentElements,
                        numSamples);
            }
		}

		/// <summary>
		/// In recalculation, the list shows the result's pretreatments, checked as stored in
		/// pretreatregistered. Otherwise it shows those applied to selectedX, all checked. Nothing
		/// is listed when X is null or the key is absent.
		/// </summary>
		private void LoadPretreatments()
		{
			// Cleared first, so each reload drops the user's earlier checks.
			chkLstPretreatments.Items.Clear();
            if (RecalcMode)
			{
				// Without pretreatregistered nothing is listed, and chkAll keeps its current
				// visibility.
				if (recalculateMetadata.ContainsKey("pretreatregistered") && recalculateMetadata["pretreatregistered"] != null)
				{
					// The names come from the stored metadata, not from the current X selection.
					List<string> appliedPretreatmentNames = ELROTIA.Interfaces.Result.GetAppliedPretreatments(app, recalculateMetadata);
					if (appliedPretreatmentNames.Count == 0)
					{
						chkAll.Visible = false;
					}
					else
					{
						chkAll.Visible = true;
					}
					chkLstPretreatments.Items.AddRange(appliedPretreatmentNames.ToArray());
					// This local hides the field of the same name; the field itself is set only in
					// butOk_Click.
					string registeredPretreatments = recalculateMetadata["pretreatregistered"];
					// The stored string holds zero-based list positions, as written by
					// GetRegisteredPretreatments.
					List<int> usedIndent = RangeParserControl.GetList(registeredPretreatments);

					for (int i = 0; i < chkLstPretreatments.Items.Count; i++)
					{
						// Items whose position is not in the stored list stay unchecked, and
						// stored positions beyond the list are ignored.
						if (usedIndent.Contains(i))
						{
							chkLstPretreatments.SetItemChecked(i, true);
						}
					}

				}
			}
			else
			{
                // In a fresh run every pretreatment applied to the selection starts checked.
                if (this.selectedX != null)
                {
                    List<string> appliedPretreatmentNames = this.selectedX.GetAppliedPretreatments(app, true);
                    if (appliedPretreatmentNames.Count == 0)
                    {
                        chkAll.Visible = false;
                    }
                    else
                    {
                        chkAll.Visible = true;
                    }
                    chkLstPretreatments.Items.AddRange(appliedPretreatmentNames.ToArray());
                }
				for (int i = 0; i < chkLstPretreatments.Items.Count; i++)
				{
					chkLstPretreatments.SetItemChecked(i, true);
				}
				// If chkAll was unchecked, this raises chkAll_CheckedChanged, which checks every
				// item again and sets the text without the ampersand; the next line then writes
				// "&Uncheck All".
				chkAll.Checked = true;
				chkAll.Text = "&Uncheck All";
			}
		}

		/// <summary>
		/// CheckedIndices are zero-based positions in the list. LoadPretreatments reads them back
		/// with RangeParserControl.GetList.
		/// </summary>
		private string GetRegisteredPretreatments()
		{
			// With nothing checked, an empty index list is passed to GetRangeString.
			string registeredItems = string.Empty;

			int[] CheakedItems = new int[chkLstPretreatments.CheckedIndices.Count];
			chkLstPretreatments.CheckedIndices.CopyTo(CheakedItems, 0);
			List<int> appliedIdents = new List<int>();
			appliedIdents.AddRange(CheakedItems);
			registeredItems = RangeParserControl.GetRangeString(appliedIdents);

			return registeredItems;
		}

		/// <summary>
		/// Runs while loadingTime is still true, so handlers raised by setting the controls below
		/// do not validate. Keys that are absent or unparsable leave the current control values.
		/// </summary>
		private void SetPreviousSettings()
		{
            #region Center
            // Runs first, so the centering change is in place before the stored maximum is tested
            // against the control's range.
            if (recalculateMetadata.ContainsKey("center") && recalculateMetadata["center"] != null)
            {
                int center = 0;
                // Only the value 1 turns centering on; any other number or text turns it off.
                if (Int32.TryParse(recalculateMetadata["center"], out center) && center == 1)
                {
                    // Changing chkCenter raises chkMeanCenter_CheckedChanged, which reruns
                    // UpdatePCValue(false) and can move the nupdnMaxPCs range before maxpcs is
                    // tested below.
                    chkCenter.Checked = true;
                }
                else
                {
                    chkCenter.Checked = false;
                }
            }
            #endregion

            #region MaxPC
            if (recalculateMetadata.ContainsKey("maxpcs") && recalculateMetadata["maxpcs"] != null)
            {
                int maxPCs = 0;
                if (Int32.TryParse(recalculateMetadata["maxpcs"], out maxPCs))
                {
                    // Example: with an allowed range of 1 to 8, a stored 12 is ignored and the
                    // current value stays.
                    if ((decimal)maxPCs >= this.nupdnMaxPCs.Minimum &&  (decimal)maxPCs <= this.nupdnMaxPCs.Maximum)
                    {
                        this.nupdnMaxPCs.Value = (decimal)maxPCs;
                    }
                }
            }
            #endregion

            #region Validation
            // The stored validation code: 0 is leverage, 1 cross validation, 2 test set. It
            // stays 0 when the key is absent or unparsable, which also skips the uncertainty
            // restore below.
            int storedValidation = 0;
			if (recalculateMetadata.ContainsKey("validation") && recalculateMetadata["validation"] != null && Int32.TryParse(recalculateMetadata["validation"], out storedValidation))
            {
                switch (storedValidation)
                {
                    case 0:
                        // Raises OnLeverageCorrectionCheckedChanged, and also
                        // OnCrossValidationCheckedChanged for the button turning off, which
                        // disables the cross-validation controls and zeroes uncertaintyTest.
                        // Validation stays off because loadingTime is still true.
                        rbtnLeverageCorrection.Checked = true;
                        this.validationType = ValidationType.Leverage;
                        break;
                    case 1:
                        // rbtnCross is already checked by the constructor, so checking it again
                        // raises no CheckedChanged. The field and the enabled states are therefore
                        // set explicitly here.
                        rbtnCross.Checked = true;
                        this.validationType = ValidationType.CrossVal;
                        btnSetupCV.Enabled = true;
                        chkUncertaintyTest.Enabled = true;
                        
						// Custom is never restored from its name. It and any unknown name become
						// Random, and a missing key keeps the current type.
						if(recalculateMetadata.ContainsKey("crossvaltype") && recalculateMetadata["crossvaltype"] != null)
						{
							if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Full.ToString()))
							{
								crossValidationType = CrossValidationType.Full;
							}
							else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Random.ToString()))
							{
								crossValidationType = CrossValidationType.Random;
							}
							else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic112233.ToString()))
							{
								crossValidationType = CrossValidationType.Systematic112233;
							}
							else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic123123.ToString()))
							{
								crossValidationType = CrossValidationType.Systematic123123;
							}
							else
							{
								crossValidationType = CrossValidationType.Random;
							}
						}
                        break;
                    case 2:
                        // Raises OnTestMatrixCheckedChanged, which in recalculation only enables
                        // the test selectors and rewires their handlers, so the test matrices
                        // taken from the stored result are kept.
                        rbtnTestset.Checked = true;
                        this.validationType = ValidationType.TestVal;
                        grpTestMatrix.Enabled = true;
                        dataSelectorXTest.Enabled = true;
                        dataSelectorYTest.Enabled = true;
                        break;
                    default:
                        break;
                }
            }
            #endregion

            // Restored only when the stored validation is cross validation, code 1.
            int uncertaintyPC = 0;
            if (storedValidation == 1 && recalculateMetadata.ContainsKey("uncertaintytest") && recalculateMetadata["uncertaintytest"] != null)
            {
                
                if (Int32.TryParse(recalculateMetadata["uncertaintytest"], out uncertaintyPC))
                {
                    // -1 selects the optimal number of components. Any other value is restored
                    // only if it lies within nupdnJKPC's current range.
                    if (uncertaintyPC == -1 || ((decimal)uncertaintyPC >= this.nupdnJKPC.Minimum && (decimal)uncertaintyPC <= this.nupdnJKPC.Maximum))
                    {
                        // Raises chkUncertaintyTest_CheckedChanged, which sets uncertaintyTest to
                        // 1 and caps nupdnJKPC at nupdnMaxPCs.Value. The range test above used the
                        // cap that was in force before this.
                        chkUncertaintyTest.Checked = true;
                        grpUncertaintyTest.Enabled = true;
                        if (uncertaintyPC == -1)
                        {
                            this.rbtnUseOptimalPC.Checked = true;
                        }
                        else
                        {
                            // Raises rbtnNumPCs_CheckedChanged, which enables nupdnJKPC. The value
                            // set next reaches jkPCs through nupdnJKPC_ValueChanged when it
                            // differs from the current value.
                            this.rbtnNumPCs.Checked = true;
                            this.nupdnJKPC.Value = uncertaintyPC;
                        }
                    }
                    else 
                    {
                        // An out-of-range stored count switches the test off rather than clamping
                        // it.
                        chkUncertaintyTest.Checked = false;
						grpUncertaintyTest.Enabled = false;
                    }
                }
                else
                {
                    chkUncertaintyTest.Checked = false;
                    grpUncertaintyTest.Enabled = false;
                }
            }
            #region Algorithm
            int storedAlgorithm = 0;
			if (recalculateMetadata.ContainsKey("algorithm") && recalculateMetadata["algorithm"] != null)
			{
				if (Int32.TryParse(recalculateMetadata["algorithm"], out storedAlgorithm))
				{
					switch (storedAlgorithm)
					{
						case 0:
							// Each check raises that button's handler. NIPALS and SVD update the
							// description, and SVD also re-enables the LAPACK box.
							rbtnPower.Checked = true;
							break;
						case 1:
							rbtnSVD.Checked = true;
							break;
						case 3:
							rbtnNipals.Checked = true;
							break;
						default:
							break;
					}
				}
			}
			else if (recalculateMetadata.ContainsKey("unsfile") && recalculateMetadata["unsfile"] == "true")
			{
				// Reached only when the algorithm key is absent or null; a stored unsfile value of
				// exactly "true" then selects NIPALS.
				rbtnNipals.Checked = true;
			}

			// storedAlgorithm stays 0 unless the key parsed, so LAPACK is restored only for a
			// stored SVD.
			if (storedAlgorithm == 1)
			{
				int storedLapack = 0;
				if (recalculateMetadata.ContainsKey("lapack") && recalculateMetadata["lapack"] != null && Int32.TryParse(recalculateMetadata["lapack"], out storedLapack) && storedLapack == 1)
				{
					// Raises OnCheckLapack, which sets useLapack to 1.
					chkLapack.Checked = true;
				}
			}
            #endregion

            #region Alpha
            if (recalculateMetadata.ContainsKey("alpha") && recalculateMetadata["alpha"] != null)
            {
                float alpha = 0;
                if (float.TryParse(recalculateMetadata["alpha"], out alpha))
                {
                    // Each value is matched to one combo entry by float equality. Any other value
                    // leaves the current selection, which is .05 by default.
                    if (alpha == Convert.ToSingle(0.001))
                    {
                        cmbSigLevel.SelectedIndex = 0;
                    }
                    else if (alpha == Convert.ToSingle(0.005))
                    {
                        cmbSigLevel.SelectedIndex = 1;
                    }
                    else if (alpha == Convert.ToSingle(0.01))
                    {
                        cmbSigLevel.SelectedIndex = 2;
                    }
                    else if (alpha == Convert.ToSingle(0.05))
                    {
                        cmbSigLevel.SelectedIndex = 3;
                    }
                    else if (alpha == Convert.ToSingle(0.1))
                    {
                        cmbSigLevel.SelectedIndex = 4;
                    }
                    else if (alpha == Convert.ToSingle(0.25))
                    {
                        cmbSigLevel.SelectedIndex = 5;
                    }
                }
            }
            #endregion

            #region Warning
            if (recalculateMetadata.ContainsKey("identifyoutliers") && recalculateMetadata["identifyoutliers"] != null)
            {
				// The comparison ignores case here, unlike the downweight check in OnShown.
				if (recalculateMetadata["identifyoutliers"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
				{
                    // Toggling the box raises chkIssueWarnings_CheckedChanged, which adds or
                    // removes the warning-limits page.
                    chkIdentifyOutliers.Checked = true;
                }
                else 
                {
                    chkIdentifyOutliers.Checked = false;
                }
            }
            // Called even when identifyoutliers is false, so the controls still take the values
            // from a restored matrix.
            LoadWarningLimits();
            #endregion
        }

		/// <summary>
		/// Writes four summary lines and, as a side effect, refreshes xWeightsText and yWeightsText
		/// from the weight controls.
		/// </summary>
		private void UpdateDisplayInfo()
		{
			string algorithm = string.Empty;
			// For SVD the LAPACK box picks between the two labels; if no algorithm button is
			// checked, the algorithm text stays empty.
			if (rbtnPower.Checked)
			{
				algorithm = "Power";
			}
			else if (rbtnSVD.Checked && chkLapack.Checked)
			{
				algorithm = "SVD with Lapack";
			}
			else if (rbtnSVD.Checked && !chkLapack.Checked)
			{
				algorithm = "SVD";
			}
			else if (rbtnNipals.Checked)
			{
				algorithm = "NIPALS";
			}

			xWeightsText = xWeightsControl.GetWeightsInfo();
			yWeightsText = yWeightsControl.GetWeightsInfo();

			string validation = string.Empty;
			switch (validationType)
			{
				case ValidationType.Leverage:
					validation = "Leverage correction";
					break;
				case ValidationType.CrossVal:
					validation = "Cross validation";
					break;
				case ValidationType.TestVal:
					validation = "Test set validation";
					break;
			}

			string info = "  Algorithm used: " + algorithm + Environment.NewLine;
			info += "  Validation: " + validation + Environment.NewLine;
			info += "  X Weights: " + xWeightsText + Environment.NewLine;
			info += "  Y Weights: " + yWeightsText + Environment.NewLine;
			txtDisplayInfo.Text = info;
		}

		/// <summary>
		/// Runs only for a 14 x 1 matrix and uses the same row order as SetWarningLimitsMatrix.
		/// NumericUpDown.Value throws ArgumentOutOfRangeException outside the control's range, so
		/// stored limits must fit. For example, the leverage limit must lie between 2.0 and 10.0.
		/// </summary>
		private void LoadWarningLimits()
		{
			// A limits matrix of any other shape is ignored, so the controls keep their designer
			// defaults.
			if (warningLimits != null && warningLimits.GetSize(0) == 14 && warningLimits.GetSize(1) == 1)
			{
				nupdnLeverageLimit.Value = Convert.ToDecimal(warningLimits.GetElement(0, 0));
				nupdnSampleOutlierLimitCal.Value = Convert.ToDecimal(warningLimits.GetElement(7, 0));
				nupdnSampleOutlierLimitVal.Value = Convert.ToDecimal(warningLimits.GetElement(8, 0));
				nupdnIndValOutCal.Value = Convert.ToDecimal(warningLimits.GetElement(12, 0));
				nupdnIndValOutVal.Value = Convert.ToDecimal(warningLimits.GetElement(13, 0));
				nupdnValOutLimCal.Value = Convert.ToDecimal(warningLimits.GetElement(9, 0));
				nupdnValOutLimVal.Value = Convert.ToDecimal(warningLimits.GetElement(10, 0));
				nupdnTotExplVar.Value = Convert.ToDecimal(warningLimits.GetElement(5, 0));
				nupdnRatioCalToVal.Value = Convert.ToDecimal(warningLimits.GetElement(4, 0));
				nupdnRatioValToCal.Value = Convert.ToDecimal(warningLimits.GetElement(11, 0));
				nupdnResVarIncLim.Value = Convert.ToDecimal(warningLimits.GetElement(1, 0));	
			}
		}
		
		/// <summary>
		/// Row layout: 0 leverage, 1 residual variance increase, 4 calibrated-to-validated ratio, 5
		/// total explained variance, 7 and 8 sample outlier, 9 and 10 variable outlier, 11
		/// validated-to-calibrated ratio, 12 and 13 individual value outlier. Rows 2, 3 and 6 have
		/// no control and are written as -1.
		/// </summary>
		private void SetWarningLimitsMatrix()
		{
			if (chkIdentifyOutliers.Checked)
			{
				// A matrix restored in recalculation is reused and overwritten. With outlier
				// identification off, the matrix is dropped so no limits are passed on.
				if (warningLimits == null)
				{
					// A 14 x 1 REAL matrix is created only when no stored one was restored.
					warningLimits = new Matrix("Warning Limits", DataType.REAL, 14, 1); //Dimension and Warning limits of Average and Standard Error matrices
				}
                // SetElement takes the value first, then row and column, while GetElement in
                // LoadWarningLimits takes only row and column.
                warningLimits.SetElement((float)nupdnLeverageLimit.Value, 0, 0);
				warningLimits.SetElement((float)nupdnSampleOutlierLimitCal.Value, 7, 0);
				warningLimits.SetElement((float)nupdnSampleOutlierLimitVal.Value, 8, 0);
				warningLimits.SetElement((float)nupdnIndValOutCal.Value, 12, 0);
				warningLimits.SetElement((float)nupdnIndValOutVal.Value, 13, 0);
				warningLimits.SetElement((float)nupdnValOutLimCal.Value, 9, 0);
				warningLimits.SetElement((float)nupdnValOutLimVal.Value, 10, 0);
				warningLimits.SetElement((float)nupdnTotExplVar.Value, 5, 0);
				warningLimits.SetElement((float)nupdnRatioCalToVal.Value, 4, 0);
				warningLimits.SetElement((float)nupdnRatioValToCal.Value, 11, 0);
				warningLimits.SetElement((float)nupdnResVarIncLim.Value, 1, 0);
				// Rows without a control get -1 on every OK, also when the matrix came from a
				// stored result.
				warningLimits.SetElement(-1, 2, 0);
				warningLimits.SetElement(-1, 3, 0);
				warningLimits.SetElement(-1, 6, 0);
			}
			else
			{
				warningLimits = null;
			}
		}
		
		/// <summary>
		/// hHnd is both the error flag and the control that shows the error. The checks below run
		/// only while it is null, so once set it stays until a handler clears it. Checks run in a
		/// fixed order, X before Y before the test set, and the first failure wins. Any failure
		/// disables OK and shows errorText in a balloon on hHnd. The control argument is where
		/// errors not tied to one selector are shown.
		/// </summary>
		private void ValidateUserInput(Control control)
		{
			// If hHnd is already set on entry, none of these blocks run and the earlier error is
			// shown again on the same control.
			if (hHnd == null)
			{
				// A null selection means screening left no rows or no variables.
				if (this.selectedX == null)
				{
					hHnd =dataSelectorX;
					errorText = "There are not enough samples/variables or all samples/variables kept out";
				}
				else if (RecalcMode && xWeightsControl.IsAllDownweighted())
				{
					// Checked only in recalculation; in a fresh run an all-downweighted X passes
					// this step.
					hHnd = dataSelectorX;
					errorText = "It's not possible to downweight all X variables";
				}
				else if (this.selectedX.IsAllMissing())
				{
                    hHnd = dataSelectorX;
					errorText = "The selection contains samples with all values missing";
				}
			}

			if (hHnd == null)
			{
				if (this.selectedY == null)
				{
                    hHnd = dataSelectorY;
					errorText = "There are not enough samples/variables or all samples/variables kept out";
				}
				else if (RecalcMode && yWeightsControl.IsAllDownweighted())
				{
                    hHnd = dataSelectorY;
					errorText = "It's not possible to downweight all Y variables";
				}
				else if (this.selectedY.IsAllMissing())
				{
                    hHnd = dataSelectorY;
					errorText = "The selection contains samples with all values missing";
				}
			}

            if (hHnd == null)
            {
                // selectedX is non-null here, because a null X would already have set hHnd above.
                // Leverage correction needs at least two samples; cross and test-set validation
                // need three, checked in the next block.
                if (this.validationType == ValidationType.Leverage && this.selectedX.GetSize(0) < 2)
                {
					hHnd = this.dataSelectorX;
					errorText = "There are not enough samples in the selected sample set";
                }
            }
            
			if (hHnd == null)
			{
				if (this.validationType == ValidationType.CrossVal || this.ValidationType == ValidationType.TestVal)
				{
					if (this.selectedX.GetSize(0) < 3)
					{
                        hHnd = dataSelectorX;
						errorText = "There are not enough samples in the selected sample set";
					}
				}
			}

			// At least two X columns are required. A selection with one variable fails here
			// whatever the validation type.
			if (hHnd == null && this.selectedX.GetSize(1) < 2)
			{
                hHnd = dataSelectorX;
				errorText = "There should be at least 2 variables to\n" +
					"perform Principal Component Regression";
			}
			else if (hHnd == null && rbtnSVD.Checked == true && Matrix.IsMissing(this.selectedX))
			{
				// When the user has just picked SVD, the error goes on the SVD button; otherwise
				// it goes on the selector holding the missing values.
				if (control == rbtnSVD)
				{
					hHnd = rbtnSVD;
				}
				else
				{
                    hHnd = dataSelectorX;
				}
				errorText = "Data contains missing values,\n" +
					"choose NIPALS method or Fill-Missing";
			}
			else if (hHnd == null && rbtnSVD.Checked == true && Matrix.IsMissing(this.selectedY))
			{
				if (control == rbtnSVD)
				{
					hHnd = rbtnSVD;
				}
				else
				{
                    hHnd = dataSelectorY;
				}
				errorText = "Data contains missing values,\n" +
					"choose NIPALS method or Fill-Missing";
			}


			if (hHnd == null && rbtnSVD.Checked == true && this.validationType == ValidationType.TestVal)
			{
				// Under SVD a null test matrix is also caught here, and the message depends on
				// which case applies.
				if (this.testXMatrix == null || (this.testXMatrix != null && Matrix.IsMissing(this.testXMatrix)))
				{
					if (control == rbtnSVD)
					{
						hHnd = rbtnSVD;
					}
					else 
					{
						hHnd = dataSelectorXTest;
					}
					errorText = this.testXMatrix == null ?
						"Test set validation data does not have\n" +
						"enough samples/variables or all samples/variables\n" +
						"have been kept out" :
						"Data contains missing values,\n" +
						"choose NIPALS method or Fill-Missing";
				}
			}
			if (hHnd == null && rbtnSVD.Checked == true && this.validationType == ValidationType.TestVal)
			{
				if (this.testYMatrix == null || (this.testYMatrix != null && Matrix.IsMissing(this.testYMatrix)))
				{
					if (control == rbtnSVD)
					{
						hHnd = rbtnSVD;
					}
					else
					{
                        hHnd = this.dataSelectorYTest;
					}
					errorText = this.testYMatrix == null ?
						"Test set validation data does not have\n" +
						"enough samples/variables or all samples/variables\n" +
						"have been kept out" :
						"Data contains missing values,\n" +
						"choose NIPALS method or Fill-Missing";
				}
			}
			// Sample counts are compared after the automatic row and column keep-outs, so counts
			// that match in the source matrices can still differ here.
			if (hHnd == null && this.selectedX.GetSize(0) != this.selectedY.GetSize(0))
			{
				// The mismatch belongs to neither selector alone, so it is shown on whatever
				// control triggered validation.
				hHnd = control;
				errorText = "Ensure that X and Y have the equal number of samples";
			}
			else if (hHnd == null && this.validationType == ValidationType.TestVal && this.testXMatrix == null)
			{
                hHnd = this.dataSelectorXTest;
				errorText = "Test set validation data does not have\n" +
					"enough samples/variables or all samples/variables\n" +
					"have been kept out";
			}
			else if (hHnd == null && this.validationType == ValidationType.TestVal && this.testYMatrix == null)
			{
                hHnd = this.dataSelectorYTest;
				errorText = "Test set validation data does not have\n" +
					"enough samples/variables or all samples/variables\n" +
					"have been kept out";
			}
			else if (hHnd == null && this.validationType == ValidationType.TestVal && this.selectedX.GetSize(1) != this.testXMatrix.GetSize(1))
			{
                // Earlier branches of this chain have ruled out null test matrices, so GetSize is
                // only called on non-null test matrices here.
                hHnd = dataSelectorXTest;
				errorText = "Ensure that the input matrix and \n" +
					"the test set validation matrix\n" +
					"have equal number of variables";
			}
			else if (hHnd == null && this.validationType == ValidationType.TestVal && this.selectedY.GetSize(1) != this.testYMatrix.GetSize(1))
			{
                hHnd = this.dataSelectorYTest;
				errorText = "Ensure that the input matrix and \n" +
					"the test set validation matrix\n" +
					"have equal number of variables";
			}
			else if (hHnd == null && this.validationType == ValidationType.TestVal && this.testXMatrix.GetSize(0) != this.testYMatrix.GetSize(0))
			{
				hHnd = control;
				errorText = "Ensure both test set validation matrices\n" +
					"have the equal number of samples";
			}
			// Any error disables OK; with none, OK is enabled and no balloon is shown.
			if (hHnd != null)
			{
				this.btnOk.Enabled = false;
				this.unscTooltip.Show(hHnd, 1, errorText, "Error",ToolTipIcon.Error);
			}
			else
			{
				this.btnOk.Enabled = true;
				hHnd = null;
			}
		}

		/// <summary>
		/// Builds two strings of KEY=value; pairs. originalRange describes the selection within the
		/// full source matrix. mappedRange renumbers keep-outs relative to the selection and sets
		/// each range to 1-n. For example, 10 selected X rows give ROWRANGE=1-10 in mappedRange.
		/// </summary>
		private void CreateModelMetadata()
		{
			// Needs originalX, originalY and the two keep-out selections set by butOk_Click. It
			// fills both builders and adds keep-outs to xIncluingKeepOuts and yIncluingKeepOuts.
			string rows, columns, Yvariable, rrange, crange, Yrange, rko, cko, Yko;

			// The original string uses the full source sizes: a 40 x 12 X matrix gives ROWS=40 and
			// X=12.
			long maxrow = originalX.GetSize(0);
			rows = maxrow.ToString();

			long maxcol = originalX.GetSize(1);
			columns = maxcol.ToString();

			// Y= is the width of the Y selection with keep-outs, in both strings, whereas ROWS and
			// X in the original string use the full X matrix.
			long maxyvar = YIncludingKeepOuts.GetSize(1);
			Yvariable = maxyvar.ToString();

			// A null range means the whole matrix, written as 1-n, for example 1-25 for 25 rows.
			rrange = dataSelectorX.SelectedRowRange == null ? string.Format("1-{0}", originalX.GetSize(0)) : dataSelectorX.SelectedRowRange.Range;
			// The X column range, written as 1-n when no range is selected: 12 columns give 1-12.
			crange = dataSelectorX.SelectedColumnRange == null ? string.Format("1-{0}", originalX.GetSize(1)) : dataSelectorX.SelectedColumnRange.Range;
			Yrange = dataSelectorY.SelectedColumnRange == null ? string.Format("1-{0}", originalY.GetSize(1)) : dataSelectorY.SelectedColumnRange.Range;
			// Keep-outs of the full matrices in their own numbering; the mapped string later
			// renumbers them relative to the selection.
			rko = originalX.GetKeepOut(0);
			cko = originalX.GetKeepOut(1);
			Yko = originalY.GetKeepOut(1);
			// Y keep-outs are mapped and YRANGE is reset before either string is built, so both
			// strings carry the same Y part.
			Yko = RangeParserControl.GetMappedKeepOutRange(Yrange, Yko);
			// Example: 3 selected Y columns give YRANGE=1-3 in both strings.
			Yrange = string.Format("1-{0}", yIncluingKeepOuts.GetSize(1));
			
			
			originalRange = new StringBuilder();
			originalRange.Append("ROWS=" + rows + ";");
			originalRange.Append("ROWRANGE=" + rrange + ";");
			originalRange.Append("ROWKO=" + rko + ";");
			originalRange.Append("X=" + columns + ";");
			originalRange.Append("XRANGE=" + crange + ";");
			originalRange.Append("XKO=" + cko + ";");
			originalRange.Append("Y=" + Yvariable + ";");
			originalRange.Append("YRANGE=" + Yrange + ";");
			originalRange.Append("YKO=" + Yko + ";");
			
			
			// The mapped string uses the selection sizes: 10 selected rows and 6 columns give
			// ROWS=10 and X=6.
			rows = xIncluingKeepOuts.GetSize(0).ToString();
			columns = xIncluingKeepOuts.GetSize(1).ToString();
			Yvariable = yIncluingKeepOuts.GetSize(1).ToString();
			// Keep-outs are translated into selection positions before the ranges are reset to 1-n
			// below.
			rko = RangeParserControl.GetMappedKeepOutRange(rrange, rko);
			cko = RangeParserControl.GetMappedKeepOutRange(crange, cko);
			
			rrange = string.Format("1-{0}", xIncluingKeepOuts.GetSize(0));
			crange = string.Format("1-{0}", xIncluingKeepOuts.GetSize(1));
			
			mappedRange = new StringBuilder();
			mappedRange.Append("ROWS=" + rows + ";");
			mappedRange.Append("ROWRANGE=" + rrange + ";");
			mappedRange.Append("ROWKO=" + rko + ";");
			mappedRange.Append("X=" + columns + ";");
			mappedRange.Append("XRANGE=" + crange + ";");
			mappedRange.Append("XKO=" + cko + ";");
			mappedRange.Append("Y=" + Yvariable + ";");
			mappedRange.Append("YRANGE=" + Yrange + ";");
			mappedRange.Append("YKO=" + Yko + ";");
			
			// The mapped keep-outs are applied to the selection copies. When Y and X share a
			// matrix, Y takes X's mapped row keep-outs so samples stay paired. Otherwise Y takes
			// its own row keep-outs, mapped to its selected rows.
			xIncluingKeepOuts.AddKeepOut(rko, 0, false);
			xIncluingKeepOuts.AddKeepOut(cko, 1, false);
			// Reference comparison, true only when both selectors hold the same matrix object.
			if (originalY == originalX)
			{
				yIncluingKeepOuts.AddKeepOut(rko, 0, false);
			}
			else
			{
				// Y's own row range, written 1-n when none is selected, maps its row keep-outs
				// into selection positions.
				string yrrange = dataSelectorY.SelectedRowRange == null ? string.Format("1-{0}", originalY.GetSize(0)) : dataSelectorY.SelectedRowRange.Range;
				string keepout = RangeParserControl.GetMappedKeepOutRange(yrrange, originalY.GetKeepOut(0));
				yIncluingKeepOuts.AddKeepOut(keepout, 0, false);
			}
			yIncluingKeepOuts.AddKeepOut(Yko, 1, false);
		}

		/// <summary>
		/// Returns an empty string when either selection is null. Named ranges are logged by name;
		/// without them, the matrix name is used.
		/// </summary>
		private string GetUserLogString()
		{

			// Built in two halves, predictors then responses, followed by the number of components
			// and the validation type.
			string logStr = string.Empty;
			if (selectedX == null)
			{
				return string.Empty;
			}
			if (selectedY == null)
			{
				return string.Empty;
			}

			string rowrange = string.Empty;
			string colrange = string.Empty;

			// Named ranges are logged by their Name, not by their row or column text.
			if (dataSelectorX.SelectedColumnRange != null)
			{
				colrange = dataSelectorX.SelectedColumnRange.Name;
			}
			if (dataSelectorX.SelectedRowRange != null)
			{
				rowrange = dataSelectorX.SelectedRowRange.Name;
			}


			if (rowrange != string.Empty && colrange != string.Empty)
			{
				logStr = logStr + "Applied PCR analysis on columnrange \"" + colrange + "\" and rowrange \"" + rowrange + "\"";
			}
			else if (colrange != string.Empty && rowrange == string.Empty)
			{
				logStr = logStr + "Applied PCR analysis on columnrange \"" + colrange + "\"";
			}
			else if (colrange == string.Empty && rowrange != string.Empty)
			{
				logStr = logStr + "Applied PCR analysis on rowrange \"" + rowrange + "\"";
			}
			else
			{
				logStr = logStr + "Applied PCR analysis on \"" + selectedX.GetName() + "\"";
			}
			logStr = logStr + " as predictors and";

			rowrange = string.Empty;
			colrange = string.Empty;

			if (dataSelectorY.SelectedColumnRange != null)
			{
				colrange = dataSelectorY.SelectedColumnRange.Name;
			}
			if (dataSelectorY.SelectedRowRange != null)
			{
				rowrange = dataSelectorY.SelectedRowRange.Name;
			}


			if (rowrange != string.Empty && colrange != string.Empty)
			{
				logStr = logStr + " columnrange \"" + colrange + "\" and rowrange \"" + rowrange + "\"";
			}
			else if (colrange != string.Empty && rowrange == string.Empty)
			{
				logStr = logStr + " columnrange \"" + colrange + "\"";
			}
			else if (colrange == string.Empty && rowrange != string.Empty)
			{
				logStr = logStr + " rowrange \"" + rowrange + "\"";
			}
			else
			{
				logStr = logStr + " \"" + selectedY.GetName() + "\"";
			}
			logStr = logStr + " as responses";

            // Sections are joined by semicolons, for example "...as responses;Number of PCs
            // :5;Validation type: Cross validation".
            logStr = logStr + ";Number of PCs :" + maxPcs.ToString();

			if ((this.ValidationType == ValidationType.Leverage))
			{
				logStr = logStr + ";Validation type : Leverage";
			}
			else if (this.ValidationType == ValidationType.CrossVal)
			{
				logStr = logStr + ";Validation type: Cross validation";
			}
			else if (this.ValidationType == ValidationType.TestVal)
			{
				logStr = logStr + ";Validation type: Test-set validation";
			}
			return logStr;
		}

        // help
        protected override void WndProc(ref Message m)
        {
            // WM_NCLBUTTONDOWN with HTHELP is a click on the title-bar help button, shown because
            // HelpButton is true. Returning here opens the help page directly and skips base
            // processing, so the pointer does not enter context-help mode.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                // ShowHelp opens the same help page as F1.
                ShowHelp();
                return;
            }
            base.WndProc(ref m);
        }

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Holds the tooltip component created with it, so Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabPage tpValidation;
		private System.Windows.Forms.TabControl tabPCR;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkIntercept;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkCenter;
		private System.Windows.Forms.ToolTip toolTipPCR;
		/// <summary>
		/// Removed from tabPCR in OnShown, so its list is not shown.
		/// </summary>
		private System.Windows.Forms.TabPage tpOutputs;
		private System.Windows.Forms.CheckedListBox checkListOutputs;
		private System.Windows.Forms.RadioButton rbtnTestset;
		private System.Windows.Forms.RadioButton rbtnLeverageCorrection;
		private System.Windows.Forms.RadioButton rbtnCross;
		private System.Windows.Forms.Button btnValView;
		private System.Windows.Forms.Button btnModView;
		private System.Windows.Forms.TabPage tpAlgorithm;
		private System.Windows.Forms.RadioButton rbtnSVD;
		private System.Windows.Forms.RadioButton rbtnPower;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.CheckBox chkLapack;
		private System.Windows.Forms.Button btnSetupCV;
		private System.Windows.Forms.GroupBox grpTestMatrix;
		/// <summary>
		/// Maximum components. The designer sets Minimum and Value to 1, and UpdatePCValue resets
		/// its range whenever the selection, centering, weights or validation type change.
		/// </summary>
		private ELROTIA.Interfaces.NumericControl nupdnMaxPCs;
		private System.Windows.Forms.TabPage tpXWeights;
		private ELROTIA.Components.WeightCtrl xWeightsControl;
		private System.Windows.Forms.Button btnXWgtView;
		private System.Windows.Forms.TabPage tpYWeights;
		private System.Windows.Forms.Button btnYWgtView;
		private ELROTIA.Components.WeightCtrl yWeightsControl;
		private System.Windows.Forms.RadioButton rbtnNipals;
		private System.Windows.Forms.CheckBox chkUncertaintyTest;
		private ELROTIA.Components.UnscDataSelector dataSelectorX;
		private ELROTIA.Components.UnscDataSelector dataSelectorY;
		private ELROTIA.Components.UnscDataSelector dataSelectorYTest;
		private ELROTIA.Components.UnscDataSelector dataSelectorXTest;
		/// <summary>
		/// Removed and added again by chkIssueWarnings_CheckedChanged, and initially present
		/// because the designer adds it to tabPCR.
		/// </summary>
		private System.Windows.Forms.TabPage tpWarningLimits;
		private System.Windows.Forms.NumericUpDown nupdnResVarIncLim;
		private System.Windows.Forms.NumericUpDown nupdnRatioValToCal;
		private System.Windows.Forms.NumericUpDown nupdnRatioCalToVal;
		private System.Windows.Forms.NumericUpDown nupdnTotExplVar;
		private System.Windows.Forms.NumericUpDown nupdnValOutLimVal;
		private System.Windows.Forms.NumericUpDown nupdnValOutLimCal;
		private System.Windows.Forms.NumericUpDown nupdnIndValOutVal;
		private System.Windows.Forms.NumericUpDown nupdnIndValOutCal;
		private System.Windows.Forms.NumericUpDown nupdnSampleOutlierLimitVal;
		private System.Windows.Forms.NumericUpDown nupdnSampleOutlierLimitCal;
		private System.Windows.Forms.NumericUpDown nupdnLeverageLimit;
		private System.Windows.Forms.Label lblSampleOutlierLimitCal;
		private System.Windows.Forms.Label lblResVarIncLim;
		private System.Windows.Forms.Label lblRatioValToCal;
		private System.Windows.Forms.Label lblRatioCalToVal;
		private System.Windows.Forms.Label lblTotExplVar;
		private System.Windows.Forms.Label lblValOutLimVal;
		private System.Windows.Forms.Label lblValOutLimCal;
		private System.Windows.Forms.Label lblIndValOutVal;
		private System.Windows.Forms.Label lblIndValOutCal;
		private System.Windows.Forms.Label lblSampleOutlierLimitVal;
		private System.Windows.Forms.Label lblLeverageLimit;
		private System.Windows.Forms.CheckBox chkIdentifyOutliers;
		private System.Windows.Forms.TabPage tpAutopretreatment;
		private System.Windows.Forms.CheckedListBox chkLstPretreatments;
		private System.Windows.Forms.ComboBox cmbSigLevel;
		private System.Windows.Forms.Button btnWarninglimitView;
		private System.Windows.Forms.Button btnAutopretreatView;
		private System.Windows.Forms.Label lblAuto;
		private System.Windows.Forms.Label labExtraInfo;
		private System.Windows.Forms.TextBox txtDisplayInfo;
		private System.Windows.Forms.TabPage tpInputs;
		private System.Windows.Forms.GroupBox grpUncertaintyTest;
		private System.Windows.Forms.RadioButton rbtnNumPCs;
		private System.Windows.Forms.RadioButton rbtnUseOptimalPC;
		/// <summary>
		/// Uncertainty-test component count. It is capped at nupdnMaxPCs and enabled only while
		/// rbtnNumPCs is checked.
		/// </summary>
		private ELROTIA.Interfaces.NumericControl nupdnJKPC;
		private System.Windows.Forms.CheckBox chkAll;
		private System.Windows.Forms.TextBox txtalgoinfo;

		/// <summary>
		/// Disposes the component container, then lets the form dispose itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wires the designer handlers: maximum components, centering, the
		/// uncertainty radio buttons, nupdnJKPC, chkAll, the pretreatment ItemCheck, tab selection,
		/// OK, Cancel, Load, Shown and KeyDown. These fire from the constructor on. The
		/// warning-limit defaults are encoded as scaled decimals, for example leverage 3.0 within
		/// 2.0 to 10.0 and validated-to-calibrated ratio 0.75 within 0.50 to 1.00.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tpInputs = new System.Windows.Forms.TabPage();
			this.txtDisplayInfo = new System.Windows.Forms.TextBox();
			this.cmbSigLevel = new System.Windows.Forms.ComboBox();
			this.chkIdentifyOutliers = new System.Windows.Forms.CheckBox();
			this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
			this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
			this.nupdnMaxPCs = new ELROTIA.Interfaces.NumericControl();
			this.btnModView = new System.Windows.Forms.Button();
			this.chkCenter = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chkIntercept = new System.Windows.Forms.CheckBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.tabPCR = new System.Windows.Forms.TabControl();
			this.tpXWeights = new System.Windows.Forms.TabPage();
			this.btnXWgtView = new System.Windows.Forms.Button();
			this.xWeightsControl = new ELROTIA.Components.WeightCtrl();
			this.tpYWeights = new System.Windows.Forms.TabPage();
			this.btnYWgtView = new System.Windows.Forms.Button();
			this.yWeightsControl = new ELROTIA.Components.WeightCtrl();
			this.tpValidation = new System.Windows.Forms.TabPage();
			this.grpUncertaintyTest = new System.Windows.Forms.GroupBox();
			this.rbtnNumPCs = new System.Windows.Forms.RadioButton();
			this.rbtnUseOptimalPC = new System.Windows.Forms.RadioButton();
			this.nupdnJKPC = new ELROTIA.Interfaces.NumericControl();
			this.chkUncertaintyTest = new System.Windows.Forms.CheckBox();
			this.grpTestMatrix = new System.Windows.Forms.GroupBox();
			this.dataSelectorYTest = new ELROTIA.Components.UnscDataSelector();
			this.dataSelectorXTest = new ELROTIA.Components.UnscDataSelector();
			this.btnSetupCV = new System.Windows.Forms.Button();
			this.btnValView = new System.Windows.Forms.Button();
			this.rbtnTestset = new System.Windows.Forms.RadioButton();
			this.rbtnLeverageCorrection = new System.Windows.Forms.RadioButton();
			this.rbtnCross = new System.Windows.Forms.RadioButton();
			this.tpOutputs = new System.Windows.Forms.TabPage();
			this.checkListOutputs = new System.Windows.Forms.CheckedListBox();
			this.tpAlgorithm = new System.Windows.Forms.TabPage();
			this.txtalgoinfo = new System.Windows.Forms.TextBox();
			this.labExtraInfo = new System.Windows.Forms.Label();
			this.rbtnNipals = new System.Windows.Forms.RadioButton();
			this.chkLapack = new System.Windows.Forms.CheckBox();
			this.rbtnSVD = new System.Windows.Forms.RadioButton();
			this.rbtnPower = new System.Windows.Forms.RadioButton();
			this.tpWarningLimits = new System.Windows.Forms.TabPage();
			this.btnWarninglimitView = new System.Windows.Forms.Button();
			this.nupdnResVarIncLim = new System.Windows.Forms.NumericUpDown();
			this.nupdnRatioValToCal = new System.Windows.Forms.NumericUpDown();
			this.nupdnRatioCalToVal = new System.Windows.Forms.NumericUpDown();
			this.nupdnTotExplVar = new System.Windows.Forms.NumericUpDown();
			this.nupdnValOutLimVal = new System.Windows.Forms.NumericUpDown();
			this.nupdnValOutLimCal = new System.Windows.Forms.NumericUpDown();
			this.nupdnIndValOutVal = new System.Windows.Forms.NumericUpDown();
			this.nupdnIndValOutCal = new System.Windows.Forms.NumericUpDown();
			this.nupdnSampleOutlierLimitVal = new System.Windows.Forms.NumericUpDown();
			this.nupdnSampleOutlierLimitCal = new System.Windows.Forms.NumericUpDown();
			this.nupdnLeverageLimit = new System.Windows.Forms.NumericUpDown();
			this.lblSampleOutlierLimitCal = new System.Windows.Forms.Label();
			this.lblResVarIncLim = new System.Windows.Forms.Label();
			this.lblRatioValToCal = new System.Windows.Forms.Label();
			this.lblRatioCalToVal = new System.Windows.Forms.Label();
			this.lblTotExplVar = new System.Windows.Forms.Label();
			this.lblValOutLimVal = new System.Windows.Forms.Label();
			this.lblValOutLimCal = new System.Windows.Forms.Label();
			this.lblIndValOutVal = new System.Windows.Forms.Label();
			this.lblIndValOutCal = new System.Windows.Forms.Label();
			this.lblSampleOutlierLimitVal = new System.Windows.Forms.Label();
			this.lblLeverageLimit = new System.Windows.Forms.Label();
			this.tpAutopretreatment = new System.Windows.Forms.TabPage();
			this.chkAll = new System.Windows.Forms.CheckBox();
			this.lblAuto = new System.Windows.Forms.Label();
			this.btnAutopretreatView = new System.Windows.Forms.Button();
			this.chkLstPretreatments = new System.Windows.Forms.CheckedListBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.toolTipPCR = new System.Windows.Forms.ToolTip(this.components);
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.tpInputs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnMaxPCs)).BeginInit();
			this.tabPCR.SuspendLayout();
			this.tpXWeights.SuspendLayout();
			this.tpYWeights.SuspendLayout();
			this.tpValidation.SuspendLayout();
			this.grpUncertaintyTest.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnJKPC)).BeginInit();
			this.grpTestMatrix.SuspendLayout();
			this.tpOutputs.SuspendLayout();
			this.tpAlgorithm.SuspendLayout();
			this.tpWarningLimits.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnResVarIncLim)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRatioValToCal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRatioCalToVal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnTotExplVar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimVal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimCal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutVal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutCal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitVal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitCal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnLeverageLimit)).BeginInit();
			this.tpAutopretreatment.SuspendLayout();
			this.SuspendLayout();
			// 
			// tpInputs
			// 
			this.tpInputs.Controls.Add(this.txtDisplayInfo);
			this.tpInputs.Controls.Add(this.cmbSigLevel);
			this.tpInputs.Controls.Add(this.chkIdentifyOutliers);
			this.tpInputs.Controls.Add(this.dataSelectorY);
			this.tpInputs.Controls.Add(this.dataSelectorX);
			this.tpInputs.Controls.Add(this.nupdnMaxPCs);
			this.tpInputs.Controls.Add(this.btnModView);
			this.tpInputs.Controls.Add(this.chkCenter);
			this.tpInputs.Controls.Add(this.label3);
			this.tpInputs.Controls.Add(this.label1);
			this.tpInputs.Controls.Add(this.chkIntercept);
			this.tpInputs.Location = new System.Drawing.Point(4, 22);
			this.tpInputs.Name = "tpInputs";
			this.tpInputs.Padding = new System.Windows.Forms.Padding(3);
			this.tpInputs.Size = new System.Drawing.Size(424, 396);
			this.tpInputs.TabIndex = 0;
			this.tpInputs.Text = "Model Inputs";
			this.tpInputs.UseVisualStyleBackColor = true;
			// 
			// txtDisplayInfo
			// 
			this.txtDisplayInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDisplayInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDisplayInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.txtDisplayInfo.Location = new System.Drawing.Point(171, 253);
			this.txtDisplayInfo.Multiline = true;
			this.txtDisplayInfo.Name = "txtDisplayInfo";
			this.txtDisplayInfo.ReadOnly = true;
			this.txtDisplayInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtDisplayInfo.Size = new System.Drawing.Size(239, 77);
			this.txtDisplayInfo.TabIndex = 9;
			// 
			// cmbSigLevel
			// 
			this.cmbSigLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbSigLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSigLevel.FormattingEnabled = true;
			this.cmbSigLevel.Items.AddRange(new object[] {
			".001",
			".005",
			".01",
			".05",
			"0.1",
			".25"});
			this.cmbSigLevel.Location = new System.Drawing.Point(359, 217);
			this.cmbSigLevel.Name = "cmbSigLevel";
			this.cmbSigLevel.Size = new System.Drawing.Size(51, 21);
			this.cmbSigLevel.TabIndex = 5;
			// 
			// chkIdentifyOutliers
			// 
			this.chkIdentifyOutliers.AutoSize = true;
			this.chkIdentifyOutliers.Location = new System.Drawing.Point(13, 275);
			this.chkIdentifyOutliers.Name = "chkIdentifyOutliers";
			this.chkIdentifyOutliers.Size = new System.Drawing.Size(96, 17);
			this.chkIdentifyOutliers.TabIndex = 7;
			this.chkIdentifyOutliers.Text = "&Identify outliers";
			this.chkIdentifyOutliers.UseVisualStyleBackColor = true;
			// 
			// dataSelectorY
			// 
			this.dataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelectorY.EnableColumnRange = true;
			this.dataSelectorY.EnableMatrix = true;
			this.dataSelectorY.EnableRowRange = true;
			this.dataSelectorY.GroupText = "Responses";
			this.dataSelectorY.IsExpertMode = false;
			this.dataSelectorY.KOVisible = true;
			this.dataSelectorY.Location = new System.Drawing.Point(10, 106);
			this.dataSelectorY.MatrixTitle = "Y:";
			this.dataSelectorY.Name = "dataSelectorY";
			this.dataSelectorY.SelectedColumnRange = null;
			this.dataSelectorY.SelectedRowRange = null;
			this.dataSelectorY.Size = new System.Drawing.Size(400, 98);
			this.dataSelectorY.TabIndex = 1;
			// 
			// dataSelectorX
			// 
			this.dataSelectorX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelectorX.EnableColumnRange = true;
			this.dataSelectorX.EnableMatrix = true;
			this.dataSelectorX.EnableRowRange = true;
			this.dataSelectorX.GroupText = "Predictors";
			this.dataSelectorX.IsExpertMode = false;
			this.dataSelectorX.KOVisible = true;
			this.dataSelectorX.Location = new System.Drawing.Point(10, 6);
			this.dataSelectorX.MatrixTitle = "X:";
			this.dataSelectorX.Name = "dataSelectorX";
			this.dataSelectorX.SelectedColumnRange = null;
			this.dataSelectorX.SelectedRowRange = null;
			this.dataSelectorX.Size = new System.Drawing.Size(400, 94);
			this.dataSelectorX.TabIndex = 0;
			// 
			// nupdnMaxPCs
			// 
			this.nupdnMaxPCs.Location = new System.Drawing.Point(125, 217);
			this.nupdnMaxPCs.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.nupdnMaxPCs.Name = "nupdnMaxPCs";
			this.nupdnMaxPCs.Size = new System.Drawing.Size(70, 20);
			this.nupdnMaxPCs.TabIndex = 3;
			this.nupdnMaxPCs.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.nupdnMaxPCs.ValueChanged += new System.EventHandler(this.numMaxPC_ValueChanged);
			// 
			// btnModView
			// 
			this.btnModView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnModView.Location = new System.Drawing.Point(381, 368);
			this.btnModView.Name = "btnModView";
			this.btnModView.Size = new System.Drawing.Size(29, 23);
			this.btnModView.TabIndex = 10;
			this.btnModView.Text = ">>";
			this.toolTipPCR.SetToolTip(this.btnModView, "Show advanced options");
			this.btnModView.UseVisualStyleBackColor = true;
			this.btnModView.Visible = false;
			this.btnModView.Click += new System.EventHandler(this.OnViewClick);
			// 
			// chkCenter
			// 
			this.chkCenter.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkCenter.Checked = true;
			this.chkCenter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkCenter.Location = new System.Drawing.Point(13, 251);
			this.chkCenter.Name = "chkCenter";
			this.chkCenter.Size = new System.Drawing.Size(94, 18);
			this.chkCenter.TabIndex = 6;
			this.chkCenter.Text = "&Mean center data";
			this.chkCenter.UseVisualStyleBackColor = true;
			this.chkCenter.CheckedChanged += new System.EventHandler(this.chkMeanCenter_CheckedChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(7, 220);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(112, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Ma&ximum components";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(258, 220);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(95, 18);
			this.label1.TabIndex = 4;
			this.label1.Text = "&Significance level";
			// 
			// chkIntercept
			// 
			this.chkIntercept.Checked = true;
			this.chkIntercept.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkIntercept.Location = new System.Drawing.Point(13, 298);
			this.chkIntercept.Name = "chkIntercept";
			this.chkIntercept.Size = new System.Drawing.Size(152, 24);
			this.chkIntercept.TabIndex = 8;
			this.chkIntercept.Text = "I&nclude intercept term";
			this.chkIntercept.UseVisualStyleBackColor = true;
			this.chkIntercept.Visible = false;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(137, 429);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 25);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.butOk_Click);
			// 
			// tabPCR
			// 
			this.tabPCR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tabPCR.Controls.Add(this.tpInputs);
			this.tabPCR.Controls.Add(this.tpXWeights);
			this.tabPCR.Controls.Add(this.tpYWeights);
			this.tabPCR.Controls.Add(this.tpValidation);
			this.tabPCR.Controls.Add(this.tpOutputs);
			this.tabPCR.Controls.Add(this.tpAlgorithm);
			this.tabPCR.Controls.Add(this.tpWarningLimits);
			this.tabPCR.Controls.Add(this.tpAutopretreatment);
			this.tabPCR.Location = new System.Drawing.Point(1, 1);
			this.tabPCR.Name = "tabPCR";
			this.tabPCR.SelectedIndex = 0;
			this.tabPCR.Size = new System.Drawing.Size(432, 422);
			this.tabPCR.TabIndex = 0;
			this.tabPCR.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabPCR_Selected);
			// 
			// tpXWeights
			// 
			this.tpXWeights.Controls.Add(this.btnXWgtView);
			this.tpXWeights.Controls.Add(this.xWeightsControl);
			this.tpXWeights.Location = new System.Drawing.Point(4, 22);
			this.tpXWeights.Name = "tpXWeights";
			this.tpXWeights.Padding = new System.Windows.Forms.Padding(3);
			this.tpXWeights.Size = new System.Drawing.Size(424, 396);
			this.tpXWeights.TabIndex = 5;
			this.tpXWeights.Text = "X Weights";
			this.tpXWeights.UseVisualStyleBackColor = true;
			// 
			// btnXWgtView
			// 
			this.btnXWgtView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnXWgtView.Location = new System.Drawing.Point(389, 342);
			this.btnXWgtView.Name = "btnXWgtView";
			this.btnXWgtView.Size = new System.Drawing.Size(29, 23);
			this.btnXWgtView.TabIndex = 1;
			this.btnXWgtView.Text = ">>";
			this.btnXWgtView.UseVisualStyleBackColor = true;
			this.btnXWgtView.Visible = false;
			this.btnXWgtView.Click += new System.EventHandler(this.OnViewClick);
			// 
			// xWeightsControl
			// 
			this.xWeightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.xWeightsControl.Location = new System.Drawing.Point(8, 7);
			this.xWeightsControl.Name = "xWeightsControl";
			this.xWeightsControl.Size = new System.Drawing.Size(408, 334);
			this.xWeightsControl.TabIndex = 0;
			// 
			// tpYWeights
			// 
			this.tpYWeights.Controls.Add(this.btnYWgtView);
			this.tpYWeights.Controls.Add(this.yWeightsControl);
			this.tpYWeights.Location = new System.Drawing.Point(4, 22);
			this.tpYWeights.Name = "tpYWeights";
			this.tpYWeights.Size = new System.Drawing.Size(424, 396);
			this.tpYWeights.TabIndex = 6;
			this.tpYWeights.Text = "Y Weights";
			this.tpYWeights.UseVisualStyleBackColor = true;
			// 
			// btnYWgtView
			// 
			this.btnYWgtView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnYWgtView.Location = new System.Drawing.Point(389, 342);
			this.btnYWgtView.Name = "btnYWgtView";
			this.btnYWgtView.Size = new System.Drawing.Size(29, 23);
			this.btnYWgtView.TabIndex = 1;
			this.btnYWgtView.Text = ">>";
			this.btnYWgtView.UseVisualStyleBackColor = true;
			this.btnYWgtView.Visible = false;
			this.btnYWgtView.Click += new System.EventHandler(this.OnViewClick);
			// 
			// yWeightsControl
			// 
			this.yWeightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.yWeightsControl.Location = new System.Drawing.Point(8, 7);
			this.yWeightsControl.Name = "yWeightsControl";
			this.yWeightsControl.Size = new System.Drawing.Size(408, 334);
			this.yWeightsControl.TabIndex = 0;
			// 
			// tpValidation
			// 
			this.tpValidation.Controls.Add(this.grpUncertaintyTest);
			this.tpValidation.Controls.Add(this.chkUncertaintyTest);
			this.tpValidation.Controls.Add(this.grpTestMatrix);
			this.tpValidation.Controls.Add(this.btnSetupCV);
			this.tpValidation.Controls.Add(this.btnValView);
			this.tpValidation.Controls.Add(this.rbtnTestset);
			this.tpValidation.Controls.Add(this.rbtnLeverageCorrection);
			this.tpValidation.Controls.Add(this.rbtnCross);
			this.tpValidation.Location = new System.Drawing.Point(4, 22);
			this.tpValidation.Name = "tpValidation";
			this.tpValidation.Padding = new System.Windows.Forms.Padding(3);
			this.tpValidation.Size = new System.Drawing.Size(424, 396);
			this.tpValidation.TabIndex = 1;
			this.tpValidation.Text = "Validation";
			this.tpValidation.UseVisualStyleBackColor = true;
			// 
			// grpUncertaintyTest
			// 
			this.grpUncertaintyTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.grpUncertaintyTest.Controls.Add(this.rbtnNumPCs);
			this.grpUncertaintyTest.Controls.Add(this.rbtnUseOptimalPC);
			this.grpUncertaintyTest.Controls.Add(this.nupdnJKPC);
			this.grpUncertaintyTest.Enabled = false;
			this.grpUncertaintyTest.ForeColor = System.Drawing.SystemColors.ControlText;
			this.grpUncertaintyTest.Location = new System.Drawing.Point(145, 65);
			this.grpUncertaintyTest.Name = "grpUncertaintyTest";
			this.grpUncertaintyTest.Size = new System.Drawing.Size(270, 80);
			this.grpUncertaintyTest.TabIndex = 4;
			this.grpUncertaintyTest.TabStop = false;
			this.grpUncertaintyTest.Text = "Number of PCs to use in uncertainty test";
			// 
			// rbtnNumPCs
			// 
			this.rbtnNumPCs.AutoSize = true;
			this.rbtnNumPCs.Location = new System.Drawing.Point(27, 49);
			this.rbtnNumPCs.Name = "rbtnNumPCs";
			this.rbtnNumPCs.Size = new System.Drawing.Size(128, 17);
			this.rbtnNumPCs.TabIndex = 1;
			this.rbtnNumPCs.TabStop = true;
			this.rbtnNumPCs.Text = "&Number of PCs to use";
			this.rbtnNumPCs.UseVisualStyleBackColor = true;
			this.rbtnNumPCs.CheckedChanged += new System.EventHandler(this.rbtnNumPCs_CheckedChanged);
			// 
			// rbtnUseOptimalPC
			// 
			this.rbtnUseOptimalPC.AutoSize = true;
			this.rbtnUseOptimalPC.Location = new System.Drawing.Point(27, 23);
			this.rbtnUseOptimalPC.Name = "rbtnUseOptimalPC";
			this.rbtnUseOptimalPC.Size = new System.Drawing.Size(152, 17);
			this.rbtnUseOptimalPC.TabIndex = 0;
			this.rbtnUseOptimalPC.TabStop = true;
			this.rbtnUseOptimalPC.Text = "Use &optimal number of PCs";
			this.rbtnUseOptimalPC.UseVisualStyleBackColor = true;
			this.rbtnUseOptimalPC.CheckedChanged += new System.EventHandler(this.rbtnUseOptimalPC_CheckedChanged);
			// 
			// nupdnJKPC
			// 
			this.nupdnJKPC.Enabled = false;
			this.nupdnJKPC.Location = new System.Drawing.Point(161, 49);
			this.nupdnJKPC.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.nupdnJKPC.Name = "nupdnJKPC";
			this.nupdnJKPC.Size = new System.Drawing.Size(60, 20);
			this.nupdnJKPC.TabIndex = 2;
			this.nupdnJKPC.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.nupdnJKPC.ValueChanged += new System.EventHandler(this.nupdnJKPC_ValueChanged);
			// 
			// chkUncertaintyTest
			// 
			this.chkUncertaintyTest.AutoSize = true;
			this.chkUncertaintyTest.Location = new System.Drawing.Point(40, 66);
			this.chkUncertaintyTest.Name = "chkUncertaintyTest";
			this.chkUncertaintyTest.Size = new System.Drawing.Size(100, 17);
			this.chkUncertaintyTest.TabIndex = 3;
			this.chkUncertaintyTest.Text = "&Uncertainty test";
			this.chkUncertaintyTest.UseVisualStyleBackColor = true;
			// 
			// grpTestMatrix
			// 
			this.grpTestMatrix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.grpTestMatrix.Controls.Add(this.dataSelectorYTest);
			this.grpTestMatrix.Controls.Add(this.dataSelectorXTest);
			this.grpTestMatrix.Enabled = false;
			this.grpTestMatrix.Location = new System.Drawing.Point(10, 148);
			this.grpTestMatrix.Name = "grpTestMatrix";
			this.grpTestMatrix.Size = new System.Drawing.Size(405, 215);
			this.grpTestMatrix.TabIndex = 6;
			this.grpTestMatrix.TabStop = false;
			// 
			// dataSelectorYTest
			// 
			this.dataSelectorYTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelectorYTest.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelectorYTest.EnableColumnRange = true;
			this.dataSelectorYTest.EnableMatrix = true;
			this.dataSelectorYTest.EnableRowRange = true;
			this.dataSelectorYTest.GroupText = "Data";
			this.dataSelectorYTest.IsExpertMode = false;
			this.dataSelectorYTest.KOVisible = true;
			this.dataSelectorYTest.Location = new System.Drawing.Point(10, 112);
			this.dataSelectorYTest.MatrixTitle = "Y:";
			this.dataSelectorYTest.Name = "dataSelectorYTest";
			this.dataSelectorYTest.SelectedColumnRange = null;
			this.dataSelectorYTest.SelectedRowRange = null;
			this.dataSelectorYTest.Size = new System.Drawing.Size(385, 90);
			this.dataSelectorYTest.TabIndex = 1;
			// 
			// dataSelectorXTest
			// 
			this.dataSelectorXTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelectorXTest.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelectorXTest.EnableColumnRange = true;
			this.dataSelectorXTest.EnableMatrix = true;
			this.dataSelectorXTest.EnableRowRange = true;
			this.dataSelectorXTest.GroupText = "Data";
			this.dataSelectorXTest.IsExpertMode = false;
			this.dataSelectorXTest.KOVisible = true;
			this.dataSelectorXTest.Location = new System.Drawing.Point(10, 14);
			this.dataSelectorXTest.MatrixTitle = "X:";
			this.dataSelectorXTest.Name = "dataSelectorXTest";
			this.dataSelectorXTest.SelectedColumnRange = null;
			this.dataSelectorXTest.SelectedRowRange = null;
			this.dataSelectorXTest.Size = new System.Drawing.Size(385, 90);
			this.dataSelectorXTest.TabIndex = 0;
			// 
			// btnSetupCV
			// 
			this.btnSetupCV.Location = new System.Drawing.Point(145, 34);
			this.btnSetupCV.Name = "btnSetupCV";
			this.btnSetupCV.Size = new System.Drawing.Size(75, 25);
			this.btnSetupCV.TabIndex = 2;
			this.btnSetupCV.Text = "&Setup ...";
			this.btnSetupCV.UseVisualStyleBackColor = true;
			this.btnSetupCV.Click += new System.EventHandler(this.OnCrossValidationSetupClick);
			// 
			// btnValView
			// 
			this.btnValView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnValView.Location = new System.Drawing.Point(389, 368);
			this.btnValView.Name = "btnValView";
			this.btnValView.Size = new System.Drawing.Size(29, 23);
			this.btnValView.TabIndex = 7;
			this.btnValView.Text = ">>";
			this.btnValView.UseVisualStyleBackColor = true;
			this.btnValView.Visible = false;
			this.btnValView.Click += new System.EventHandler(this.OnViewClick);
			// 
			// rbtnTestset
			// 
			this.rbtnTestset.AutoSize = true;
			this.rbtnTestset.Location = new System.Drawing.Point(10, 133);
			this.rbtnTestset.Name = "rbtnTestset";
			this.rbtnTestset.Size = new System.Drawing.Size(76, 17);
			this.rbtnTestset.TabIndex = 5;
			this.rbtnTestset.Text = "&Test matrix";
			this.rbtnTestset.UseVisualStyleBackColor = true;
			// 
			// rbtnLeverageCorrection
			// 
			this.rbtnLeverageCorrection.AutoSize = true;
			this.rbtnLeverageCorrection.Location = new System.Drawing.Point(10, 10);
			this.rbtnLeverageCorrection.Name = "rbtnLeverageCorrection";
			this.rbtnLeverageCorrection.Size = new System.Drawing.Size(120, 17);
			this.rbtnLeverageCorrection.TabIndex = 0;
			this.rbtnLeverageCorrection.Text = "&Leverage correction";
			this.rbtnLeverageCorrection.UseVisualStyleBackColor = true;
			// 
			// rbtnCross
			// 
			this.rbtnCross.AutoSize = true;
			this.rbtnCross.Location = new System.Drawing.Point(10, 40);
			this.rbtnCross.Name = "rbtnCross";
			this.rbtnCross.Size = new System.Drawing.Size(99, 17);
			this.rbtnCross.TabIndex = 1;
			this.rbtnCross.Text = "&Cross validation";
			this.rbtnCross.UseVisualStyleBackColor = true;
			// 
			// tpOutputs
			// 
			this.tpOutputs.Controls.Add(this.checkListOutputs);
			this.tpOutputs.Location = new System.Drawing.Point(4, 22);
			this.tpOutputs.Name = "tpOutputs";
			this.tpOutputs.Size = new System.Drawing.Size(424, 396);
			this.tpOutputs.TabIndex = 3;
			this.tpOutputs.Text = "Outputs";
			this.tpOutputs.UseVisualStyleBackColor = true;
			// 
			// checkListOutputs
			// 
			this.checkListOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.checkListOutputs.FormattingEnabled = true;
			this.checkListOutputs.Location = new System.Drawing.Point(7, 13);
			this.checkListOutputs.Name = "checkListOutputs";
			this.checkListOutputs.Size = new System.Drawing.Size(408, 334);
			this.checkListOutputs.TabIndex = 0;
			// 
			// tpAlgorithm
			// 
			this.tpAlgorithm.Controls.Add(this.txtalgoinfo);
			this.tpAlgorithm.Controls.Add(this.labExtraInfo);
			this.tpAlgorithm.Controls.Add(this.rbtnNipals);
			this.tpAlgorithm.Controls.Add(this.chkLapack);
			this.tpAlgorithm.Controls.Add(this.rbtnSVD);
			this.tpAlgorithm.Controls.Add(this.rbtnPower);
			this.tpAlgorithm.Location = new System.Drawing.Point(4, 22);
			this.tpAlgorithm.Name = "tpAlgorithm";
			this.tpAlgorithm.Padding = new System.Windows.Forms.Padding(3);
			this.tpAlgorithm.Size = new System.Drawing.Size(424, 396);
			this.tpAlgorithm.TabIndex = 4;
			this.tpAlgorithm.Text = "Algorithm";
			this.tpAlgorithm.UseVisualStyleBackColor = true;
			// 
			// txtalgoinfo
			// 
			this.txtalgoinfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtalgoinfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.txtalgoinfo.Location = new System.Drawing.Point(26, 186);
			this.txtalgoinfo.Multiline = true;
			this.txtalgoinfo.Name = "txtalgoinfo";
			this.txtalgoinfo.ReadOnly = true;
			this.txtalgoinfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtalgoinfo.Size = new System.Drawing.Size(372, 157);
			this.txtalgoinfo.TabIndex = 8;
			// 
			// labExtraInfo
			// 
			this.labExtraInfo.AutoSize = true;
			this.labExtraInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labExtraInfo.Location = new System.Drawing.Point(25, 153);
			this.labExtraInfo.Name = "labExtraInfo";
			this.labExtraInfo.Size = new System.Drawing.Size(107, 13);
			this.labExtraInfo.TabIndex = 7;
			this.labExtraInfo.Text = "Additional information";
			// 
			// rbtnNipals
			// 
			this.rbtnNipals.AutoSize = true;
			this.rbtnNipals.Location = new System.Drawing.Point(26, 21);
			this.rbtnNipals.Name = "rbtnNipals";
			this.rbtnNipals.Size = new System.Drawing.Size(63, 17);
			this.rbtnNipals.TabIndex = 3;
			this.rbtnNipals.Text = "&NIPALS";
			this.rbtnNipals.UseVisualStyleBackColor = true;
			// 
			// chkLapack
			// 
			this.chkLapack.AutoSize = true;
			this.chkLapack.Enabled = false;
			this.chkLapack.Location = new System.Drawing.Point(45, 81);
			this.chkLapack.Name = "chkLapack";
			this.chkLapack.Size = new System.Drawing.Size(89, 17);
			this.chkLapack.TabIndex = 2;
			this.chkLapack.Text = "Use &LAPACK";
			this.toolTipPCR.SetToolTip(this.chkLapack, "Use the LAPACK implementation");
			this.chkLapack.UseVisualStyleBackColor = true;
			// 
			// rbtnSVD
			// 
			this.rbtnSVD.AutoSize = true;
			this.rbtnSVD.Location = new System.Drawing.Point(26, 58);
			this.rbtnSVD.Name = "rbtnSVD";
			this.rbtnSVD.Size = new System.Drawing.Size(169, 17);
			this.rbtnSVD.TabIndex = 1;
			this.rbtnSVD.Text = "&Singular Value Decomposition ";
			this.toolTipPCR.SetToolTip(this.rbtnSVD, "This is a complete decomposition which has a higher numerical accuracy");
			this.rbtnSVD.UseVisualStyleBackColor = true;
			// 
			// rbtnPower
			// 
			this.rbtnPower.AutoSize = true;
			this.rbtnPower.Location = new System.Drawing.Point(26, 104);
			this.rbtnPower.Name = "rbtnPower";
			this.rbtnPower.Size = new System.Drawing.Size(158, 17);
			this.rbtnPower.TabIndex = 0;
			this.rbtnPower.Text = "&Power method with deflation";
			this.toolTipPCR.SetToolTip(this.rbtnPower, "This is an iterative method which is good for finding a few components in large datasets");
			this.rbtnPower.UseVisualStyleBackColor = true;
			this.rbtnPower.Visible = false;
			// 
			// tpWarningLimits
			// 
			this.tpWarningLimits.Controls.Add(this.btnWarninglimitView);
			this.tpWarningLimits.Controls.Add(this.nupdnResVarIncLim);
			this.tpWarningLimits.Controls.Add(this.nupdnRatioValToCal);
			this.tpWarningLimits.Controls.Add(this.nupdnRatioCalToVal);
			this.tpWarningLimits.Controls.Add(this.nupdnTotExplVar);
			this.tpWarningLimits.Controls.Add(this.nupdnValOutLimVal);
			this.tpWarningLimits.Controls.Add(this.nupdnValOutLimCal);
			this.tpWarningLimits.Controls.Add(this.nupdnIndValOutVal);
			this.tpWarningLimits.Controls.Add(this.nupdnIndValOutCal);
			this.tpWarningLimits.Controls.Add(this.nupdnSampleOutlierLimitVal);
			this.tpWarningLimits.Controls.Add(this.nupdnSampleOutlierLimitCal);
			this.tpWarningLimits.Controls.Add(this.nupdnLeverageLimit);
			this.tpWarningLimits.Controls.Add(this.lblSampleOutlierLimitCal);
			this.tpWarningLimits.Controls.Add(this.lblResVarIncLim);
			this.tpWarningLimits.Controls.Add(this.lblRatioValToCal);
			this.tpWarningLimits.Controls.Add(this.lblRatioCalToVal);
			this.tpWarningLimits.Controls.Add(this.lblTotExplVar);
			this.tpWarningLimits.Controls.Add(this.lblValOutLimVal);
			this.tpWarningLimits.Controls.Add(this.lblValOutLimCal);
			this.tpWarningLimits.Controls.Add(this.lblIndValOutVal);
			this.tpWarningLimits.Controls.Add(this.lblIndValOutCal);
			this.tpWarningLimits.Controls.Add(this.lblSampleOutlierLimitVal);
			this.tpWarningLimits.Controls.Add(this.lblLeverageLimit);
			this.tpWarningLimits.Location = new System.Drawing.Point(4, 22);
			this.tpWarningLimits.Name = "tpWarningLimits";
			this.tpWarningLimits.Size = new System.Drawing.Size(424, 396);
			this.tpWarningLimits.TabIndex = 7;
			this.tpWarningLimits.Text = "Warning Limits";
			this.tpWarningLimits.UseVisualStyleBackColor = true;
			// 
			// btnWarninglimitView
			// 
			this.btnWarninglimitView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnWarninglimitView.Location = new System.Drawing.Point(389, 342);
			this.btnWarninglimitView.Name = "btnWarninglimitView";
			this.btnWarninglimitView.Size = new System.Drawing.Size(29, 23);
			this.btnWarninglimitView.TabIndex = 22;
			this.btnWarninglimitView.Text = ">>";
			this.toolTipPCR.SetToolTip(this.btnWarninglimitView, "Show advanced options");
			this.btnWarninglimitView.UseVisualStyleBackColor = true;
			this.btnWarninglimitView.Visible = false;
			this.btnWarninglimitView.Click += new System.EventHandler(this.OnViewClick);
			// 
			// nupdnResVarIncLim
			// 
			this.nupdnResVarIncLim.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnResVarIncLim.DecimalPlaces = 1;
			this.nupdnResVarIncLim.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnResVarIncLim.Location = new System.Drawing.Point(312, 295);
			this.nupdnResVarIncLim.Maximum = new decimal(new int[] {
			150,
			0,
			0,
			65536});
			this.nupdnResVarIncLim.Name = "nupdnResVarIncLim";
			this.nupdnResVarIncLim.Size = new System.Drawing.Size(58, 20);
			this.nupdnResVarIncLim.TabIndex = 21;
			this.nupdnResVarIncLim.Value = new decimal(new int[] {
			60,
			0,
			0,
			65536});
			// 
			// nupdnRatioValToCal
			// 
			this.nupdnRatioValToCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnRatioValToCal.DecimalPlaces = 2;
			this.nupdnRatioValToCal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			131072});
			this.nupdnRatioValToCal.Location = new System.Drawing.Point(312, 268);
			this.nupdnRatioValToCal.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			131072});
			this.nupdnRatioValToCal.Minimum = new decimal(new int[] {
			50,
			0,
			0,
			131072});
			this.nupdnRatioValToCal.Name = "nupdnRatioValToCal";
			this.nupdnRatioValToCal.Size = new System.Drawing.Size(58, 20);
			this.nupdnRatioValToCal.TabIndex = 19;
			this.nupdnRatioValToCal.Value = new decimal(new int[] {
			75,
			0,
			0,
			131072});
			// 
			// nupdnRatioCalToVal
			// 
			this.nupdnRatioCalToVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnRatioCalToVal.DecimalPlaces = 1;
			this.nupdnRatioCalToVal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnRatioCalToVal.Location = new System.Drawing.Point(312, 241);
			this.nupdnRatioCalToVal.Maximum = new decimal(new int[] {
			7,
			0,
			0,
			65536});
			this.nupdnRatioCalToVal.Minimum = new decimal(new int[] {
			2,
			0,
			0,
			65536});
			this.nupdnRatioCalToVal.Name = "nupdnRatioCalToVal";
			this.nupdnRatioCalToVal.Size = new System.Drawing.Size(58, 20);
			this.nupdnRatioCalToVal.TabIndex = 17;
			this.nupdnRatioCalToVal.Value = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			// 
			// nupdnTotExplVar
			// 
			this.nupdnTotExplVar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnTotExplVar.Location = new System.Drawing.Point(312, 214);
			this.nupdnTotExplVar.Maximum = new decimal(new int[] {
			90,
			0,
			0,
			0});
			this.nupdnTotExplVar.Minimum = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.nupdnTotExplVar.Name = "nupdnTotExplVar";
			this.nupdnTotExplVar.Size = new System.Drawing.Size(58, 20);
			this.nupdnTotExplVar.TabIndex = 15;
			this.nupdnTotExplVar.Value = new decimal(new int[] {
			20,
			0,
			0,
			0});
			// 
			// nupdnValOutLimVal
			// 
			this.nupdnValOutLimVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnValOutLimVal.DecimalPlaces = 1;
			this.nupdnValOutLimVal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnValOutLimVal.Location = new System.Drawing.Point(312, 187);
			this.nupdnValOutLimVal.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			65536});
			this.nupdnValOutLimVal.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			65536});
			this.nupdnValOutLimVal.Name = "nupdnValOutLimVal";
			this.nupdnValOutLimVal.Size = new System.Drawing.Size(58, 20);
			this.nupdnValOutLimVal.TabIndex = 13;
			this.nupdnValOutLimVal.Value = new decimal(new int[] {
			30,
			0,
			0,
			65536});
			// 
			// nupdnValOutLimCal
			// 
			this.nupdnValOutLimCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnValOutLimCal.DecimalPlaces = 1;
			this.nupdnValOutLimCal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnValOutLimCal.Location = new System.Drawing.Point(312, 160);
			this.nupdnValOutLimCal.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			65536});
			this.nupdnValOutLimCal.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			65536});
			this.nupdnValOutLimCal.Name = "nupdnValOutLimCal";
			this.nupdnValOutLimCal.Size = new System.Drawing.Size(58, 20);
			this.nupdnValOutLimCal.TabIndex = 11;
			this.nupdnValOutLimCal.Value = new decimal(new int[] {
			30,
			0,
			0,
			65536});
			// 
			// nupdnIndValOutVal
			// 
			this.nupdnIndValOutVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnIndValOutVal.DecimalPlaces = 1;
			this.nupdnIndValOutVal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnIndValOutVal.Location = new System.Drawing.Point(312, 133);
			this.nupdnIndValOutVal.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			65536});
			this.nupdnIndValOutVal.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			65536});
			this.nupdnIndValOutVal.Name = "nupdnIndValOutVal";
			this.nupdnIndValOutVal.Size = new System.Drawing.Size(58, 20);
			this.nupdnIndValOutVal.TabIndex = 9;
			this.nupdnIndValOutVal.Value = new decimal(new int[] {
			30,
			0,
			0,
			65536});
			// 
			// nupdnIndValOutCal
			// 
			this.nupdnIndValOutCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnIndValOutCal.DecimalPlaces = 1;
			this.nupdnIndValOutCal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnIndValOutCal.Location = new System.Drawing.Point(312, 106);
			this.nupdnIndValOutCal.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			65536});
			this.nupdnIndValOutCal.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			65536});
			this.nupdnIndValOutCal.Name = "nupdnIndValOutCal";
			this.nupdnIndValOutCal.Size = new System.Drawing.Size(58, 20);
			this.nupdnIndValOutCal.TabIndex = 7;
			this.nupdnIndValOutCal.Value = new decimal(new int[] {
			30,
			0,
			0,
			65536});
			// 
			// nupdnSampleOutlierLimitVal
			// 
			this.nupdnSampleOutlierLimitVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnSampleOutlierLimitVal.DecimalPlaces = 1;
			this.nupdnSampleOutlierLimitVal.Enabled = false;
			this.nupdnSampleOutlierLimitVal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnSampleOutlierLimitVal.Location = new System.Drawing.Point(312, 79);
			this.nupdnSampleOutlierLimitVal.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			65536});
			this.nupdnSampleOutlierLimitVal.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			65536});
			this.nupdnSampleOutlierLimitVal.Name = "nupdnSampleOutlierLimitVal";
			this.nupdnSampleOutlierLimitVal.Size = new System.Drawing.Size(58, 20);
			this.nupdnSampleOutlierLimitVal.TabIndex = 5;
			this.nupdnSampleOutlierLimitVal.Value = new decimal(new int[] {
			26,
			0,
			0,
			65536});
			// 
			// nupdnSampleOutlierLimitCal
			// 
			this.nupdnSampleOutlierLimitCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnSampleOutlierLimitCal.DecimalPlaces = 1;
			this.nupdnSampleOutlierLimitCal.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnSampleOutlierLimitCal.Location = new System.Drawing.Point(312, 52);
			this.nupdnSampleOutlierLimitCal.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			65536});
			this.nupdnSampleOutlierLimitCal.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			65536});
			this.nupdnSampleOutlierLimitCal.Name = "nupdnSampleOutlierLimitCal";
			this.nupdnSampleOutlierLimitCal.Size = new System.Drawing.Size(58, 20);
			this.nupdnSampleOutlierLimitCal.TabIndex = 3;
			this.nupdnSampleOutlierLimitCal.Value = new decimal(new int[] {
			30,
			0,
			0,
			65536});
			// 
			// nupdnLeverageLimit
			// 
			this.nupdnLeverageLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.nupdnLeverageLimit.DecimalPlaces = 1;
			this.nupdnLeverageLimit.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.nupdnLeverageLimit.Location = new System.Drawing.Point(312, 25);
			this.nupdnLeverageLimit.Maximum = new decimal(new int[] {
			100,
			0,
			0,
			65536});
			this.nupdnLeverageLimit.Minimum = new decimal(new int[] {
			20,
			0,
			0,
			65536});
			this.nupdnLeverageLimit.Name = "nupdnLeverageLimit";
			this.nupdnLeverageLimit.Size = new System.Drawing.Size(58, 20);
			this.nupdnLeverageLimit.TabIndex = 1;
			this.nupdnLeverageLimit.Value = new decimal(new int[] {
			30,
			0,
			0,
			65536});
			// 
			// lblSampleOutlierLimitCal
			// 
			this.lblSampleOutlierLimitCal.AutoSize = true;
			this.lblSampleOutlierLimitCal.Location = new System.Drawing.Point(29, 56);
			this.lblSampleOutlierLimitCal.Name = "lblSampleOutlierLimitCal";
			this.lblSampleOutlierLimitCal.Size = new System.Drawing.Size(157, 13);
			this.lblSampleOutlierLimitCal.TabIndex = 2;
			this.lblSampleOutlierLimitCal.Text = "Sample Outlier Limit, Calibration:";
			// 
			// lblResVarIncLim
			// 
			this.lblResVarIncLim.AutoSize = true;
			this.lblResVarIncLim.Location = new System.Drawing.Point(29, 299);
			this.lblResVarIncLim.Name = "lblResVarIncLim";
			this.lblResVarIncLim.Size = new System.Drawing.Size(181, 13);
			this.lblResVarIncLim.TabIndex = 20;
			this.lblResVarIncLim.Text = "Residual Variance Increase Limit (%):";
			// 
			// lblRatioValToCal
			// 
			this.lblRatioValToCal.AutoSize = true;
			this.lblRatioValToCal.Location = new System.Drawing.Point(29, 272);
			this.lblRatioValToCal.Name = "lblRatioValToCal";
			this.lblRatioValToCal.Size = new System.Drawing.Size(245, 13);
			this.lblRatioValToCal.TabIndex = 18;
			this.lblRatioValToCal.Text = "Ratio of Validated to Calibrated Residual Variance:";
			// 
			// lblRatioCalToVal
			// 
			this.lblRatioCalToVal.AutoSize = true;
			this.lblRatioCalToVal.Location = new System.Drawing.Point(29, 245);
			this.lblRatioCalToVal.Name = "lblRatioCalToVal";
			this.lblRatioCalToVal.Size = new System.Drawing.Size(245, 13);
			this.lblRatioCalToVal.TabIndex = 16;
			this.lblRatioCalToVal.Text = "Ratio of Calibrated to Validated Residual Variance:";
			// 
			// lblTotExplVar
			// 
			this.lblTotExplVar.AutoSize = true;
			this.lblTotExplVar.Location = new System.Drawing.Point(29, 218);
			this.lblTotExplVar.Name = "lblTotExplVar";
			this.lblTotExplVar.Size = new System.Drawing.Size(145, 13);
			this.lblTotExplVar.TabIndex = 14;
			this.lblTotExplVar.Text = "Total Explained Variance (%):";
			// 
			// lblValOutLimVal
			// 
			this.lblValOutLimVal.AutoSize = true;
			this.lblValOutLimVal.Location = new System.Drawing.Point(29, 191);
			this.lblValOutLimVal.Name = "lblValOutLimVal";
			this.lblValOutLimVal.Size = new System.Drawing.Size(157, 13);
			this.lblValOutLimVal.TabIndex = 12;
			this.lblValOutLimVal.Text = "Variable Outlier Limit, Validation:";
			// 
			// lblValOutLimCal
			// 
			this.lblValOutLimCal.AutoSize = true;
			this.lblValOutLimCal.Location = new System.Drawing.Point(29, 164);
			this.lblValOutLimCal.Name = "lblValOutLimCal";
			this.lblValOutLimCal.Size = new System.Drawing.Size(160, 13);
			this.lblValOutLimCal.TabIndex = 10;
			this.lblValOutLimCal.Text = "Variable Outlier Limit, Calibration:";
			// 
			// lblIndValOutVal
			// 
			this.lblIndValOutVal.AutoSize = true;
			this.lblIndValOutVal.Location = new System.Drawing.Point(29, 137);
			this.lblIndValOutVal.Name = "lblIndValOutVal";
			this.lblIndValOutVal.Size = new System.Drawing.Size(170, 13);
			this.lblIndValOutVal.TabIndex = 8;
			this.lblIndValOutVal.Text = "Individual Value Outlier, Validation:";
			// 
			// lblIndValOutCal
			// 
			this.lblIndValOutCal.AutoSize = true;
			this.lblIndValOutCal.Location = new System.Drawing.Point(29, 110);
			this.lblIndValOutCal.Name = "lblIndValOutCal";
			this.lblIndValOutCal.Size = new System.Drawing.Size(173, 13);
			this.lblIndValOutCal.TabIndex = 6;
			this.lblIndValOutCal.Text = "Individual Value Outlier, Calibration:";
			// 
			// lblSampleOutlierLimitVal
			// 
			this.lblSampleOutlierLimitVal.AutoSize = true;
			this.lblSampleOutlierLimitVal.Enabled = false;
			this.lblSampleOutlierLimitVal.Location = new System.Drawing.Point(29, 83);
			this.lblSampleOutlierLimitVal.Name = "lblSampleOutlierLimitVal";
			this.lblSampleOutlierLimitVal.Size = new System.Drawing.Size(151, 13);
			this.lblSampleOutlierLimitVal.TabIndex = 4;
			this.lblSampleOutlierLimitVal.Text = "Sample Outlier Limit, Validation";
			// 
			// lblLeverageLimit
			// 
			this.lblLeverageLimit.AutoSize = true;
			this.lblLeverageLimit.Location = new System.Drawing.Point(29, 29);
			this.lblLeverageLimit.Name = "lblLeverageLimit";
			this.lblLeverageLimit.Size = new System.Drawing.Size(79, 13);
			this.lblLeverageLimit.TabIndex = 0;
			this.lblLeverageLimit.Text = "Leverage Limit:";
			// 
			// tpAutopretreatment
			// 
			this.tpAutopretreatment.Controls.Add(this.chkAll);
			this.tpAutopretreatment.Controls.Add(this.lblAuto);
			this.tpAutopretreatment.Controls.Add(this.btnAutopretreatView);
			this.tpAutopretreatment.Controls.Add(this.chkLstPretreatments);
			this.tpAutopretreatment.Location = new System.Drawing.Point(4, 22);
			this.tpAutopretreatment.Name = "tpAutopretreatment";
			this.tpAutopretreatment.Padding = new System.Windows.Forms.Padding(3);
			this.tpAutopretreatment.Size = new System.Drawing.Size(424, 396);
			this.tpAutopretreatment.TabIndex = 8;
			this.tpAutopretreatment.Text = "Autopretreatment";
			this.tpAutopretreatment.UseVisualStyleBackColor = true;
			// 
			// chkAll
			// 
			this.chkAll.AutoSize = true;
			this.chkAll.Location = new System.Drawing.Point(11, 48);
			this.chkAll.Name = "chkAll";
			this.chkAll.Size = new System.Drawing.Size(71, 17);
			this.chkAll.TabIndex = 6;
			this.chkAll.Text = "Check All";
			this.chkAll.UseVisualStyleBackColor = true;
			this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
			// 
			// lblAuto
			// 
			this.lblAuto.AutoSize = true;
			this.lblAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAuto.Location = new System.Drawing.Point(8, 12);
			this.lblAuto.Name = "lblAuto";
			this.lblAuto.Size = new System.Drawing.Size(377, 26);
			this.lblAuto.TabIndex = 0;
			this.lblAuto.Text = "The selected transformations will be used for autopretreatment in Classification,\r\nPrediction and Sample Projection analyses.";
			// 
			// btnAutopretreatView
			// 
			this.btnAutopretreatView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAutopretreatView.Location = new System.Drawing.Point(389, 342);
			this.btnAutopretreatView.Name = "btnAutopretreatView";
			this.btnAutopretreatView.Size = new System.Drawing.Size(29, 23);
			this.btnAutopretreatView.TabIndex = 2;
			this.btnAutopretreatView.Text = ">>";
			this.toolTipPCR.SetToolTip(this.btnAutopretreatView, "Show advanced options");
			this.btnAutopretreatView.UseVisualStyleBackColor = true;
			this.btnAutopretreatView.Visible = false;
			this.btnAutopretreatView.Click += new System.EventHandler(this.OnViewClick);
			// 
			// chkLstPretreatments
			// 
			this.chkLstPretreatments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.chkLstPretreatments.CheckOnClick = true;
			this.chkLstPretreatments.FormattingEnabled = true;
			this.chkLstPretreatments.HorizontalScrollbar = true;
			this.chkLstPretreatments.Location = new System.Drawing.Point(8, 71);
			this.chkLstPretreatments.Name = "chkLstPretreatments";
			this.chkLstPretreatments.Size = new System.Drawing.Size(408, 259);
			this.chkLstPretreatments.TabIndex = 1;
			this.chkLstPretreatments.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkLstPretreatments_ItemCheck);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(222, 429);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// toolTipPCR
			// 
			this.toolTipPCR.IsBalloon = true;
			this.toolTipPCR.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.toolTipPCR.ToolTipTitle = "PCR";
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Enabled = false;
			this.checkBox1.Location = new System.Drawing.Point(45, 81);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(89, 17);
			this.checkBox1.TabIndex = 18;
			this.checkBox1.Text = "Use LAPACK";
			this.toolTipPCR.SetToolTip(this.checkBox1, "Use the LAPACK implementation");
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.Location = new System.Drawing.Point(26, 58);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(169, 17);
			this.radioButton1.TabIndex = 17;
			this.radioButton1.Text = "Singular Value Decomposition ";
			this.toolTipPCR.SetToolTip(this.radioButton1, "This is a complete decomposition which has a higher numerical accuracy");
			this.radioButton1.UseVisualStyleBackColor = true;
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Checked = true;
			this.radioButton2.Location = new System.Drawing.Point(26, 26);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(158, 17);
			this.radioButton2.TabIndex = 16;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = "Power method with deflation";
			this.toolTipPCR.SetToolTip(this.radioButton2, "This is an iterative method which is good for finding a few components in large datasets");
			this.radioButton2.UseVisualStyleBackColor = true;
			// 
			// PCRDialog
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 466);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tabPCR);
			this.Controls.Add(this.btnOk);
			this.HelpButton = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(440, 500);
			this.Name = "PCRDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Principal Component Regression";
			this.Shown += new System.EventHandler(this.OnShown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.Load += new System.EventHandler(this.OnLoad);
			this.tpInputs.ResumeLayout(false);
			this.tpInputs.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnMaxPCs)).EndInit();
			this.tabPCR.ResumeLayout(false);
			this.tpXWeights.ResumeLayout(false);
			this.tpYWeights.ResumeLayout(false);
			this.tpValidation.ResumeLayout(false);
			this.tpValidation.PerformLayout();
			this.grpUncertaintyTest.ResumeLayout(false);
			this.grpUncertaintyTest.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnJKPC)).EndInit();
			this.grpTestMatrix.ResumeLayout(false);
			this.tpOutputs.ResumeLayout(false);
			this.tpAlgorithm.ResumeLayout(false);
			this.tpAlgorithm.PerformLayout();
			this.tpWarningLimits.ResumeLayout(false);
			this.tpWarningLimits.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupdnResVarIncLim)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRatioValToCal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnRatioCalToVal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnTotExplVar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimVal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimCal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutVal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutCal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitVal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitCal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnLeverageLimit)).EndInit();
			this.tpAutopretreatment.ResumeLayout(false);
			this.tpAutopretreatment.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
