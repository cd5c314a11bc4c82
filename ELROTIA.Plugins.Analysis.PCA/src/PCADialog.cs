/*
 * Collects the settings for a principal component analysis: the data and optional test selection,
 * variable weights, validation scheme, algorithm, rotation, outlier warning limits and
 * autopretreatments. The constructor sets defaults, and OnLoad attaches most change handlers.
 * OnShown then fills the selectors, either from the current data or, in recalculation mode, from
 * an earlier result and its metadata, before any validation runs. Each handler updates the shared
 * selectedMatrix, testMatrix and segmentMatrix, recomputes the bound on the number of components
 * and calls ValidateUserInput, which keeps at most one error in hHnd and disables OK while one is
 * held. Pressing OK turns the control states into numeric codes, matrices and range strings that
 * the caller reads back through public fields and properties.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Analysis
{
	/// <summary>
	/// The caller reads maxPCs, method, rotationmethod, meanCenter, useLapack, the range builders
	/// and the matrix properties after ShowDialog returns; btnOK_Click fills them, so before OK
	/// they hold field defaults or whatever the dialog last computed.
	/// </summary>
	public class PCADialog : System.Windows.Forms.Form
    {
		#region Variables
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tpValidation;
        private System.Windows.Forms.TabPage tpInputs;
        private System.Windows.Forms.TabControl tabPCA;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblMaxComponents;
        private System.Windows.Forms.CheckBox chkCenter;
        // Validation
        private System.Windows.Forms.RadioButton rbtnCross;
        private System.Windows.Forms.RadioButton rbtnTestset;
        private System.Windows.Forms.ToolTip toolTipPCA;
        // Algorithm
        private System.Windows.Forms.TabPage tpAlgorithm;
        private System.Windows.Forms.RadioButton rbtnSVD;
        private System.Windows.Forms.RadioButton rbtnPower;
        // Rotation
        private System.Windows.Forms.TabPage tpRotation;
        private System.Windows.Forms.RadioButton rbtnParsimax;
        private System.Windows.Forms.RadioButton rbtnEquimax;
        private System.Windows.Forms.RadioButton rbtnQuartimax;
        private System.Windows.Forms.RadioButton rbtnVarimax;
        private System.Windows.Forms.RadioButton rbtnNone;
        private System.Windows.Forms.CheckBox chkLapack;
        private System.Windows.Forms.RadioButton rbtnLeverageCorrection;
        private System.Windows.Forms.Button btnModView;
        private System.Windows.Forms.Button btnValView;
        private System.Windows.Forms.Button btnSetupCV;
		/// <summary>
		/// Its Maximum is the component bound from UpdatePCValue, and each change of its Value is
		/// copied into nupdnJKPC.Maximum by numupMaxPCs_ValueChanged.
		/// </summary>
		private NumericControl nupdnMaxPCs;
        private CheckBox chkAll;
        private Button btnView;
        /// <summary>
        /// Random by default; CreateSegmentMatrix, the cross validation setup dialog, the
        /// CrossValType setter and SetPreviousSettings all overwrite it, and CreateSegmentMatrix
        /// turns it into the type code handed to the wrapper.
        /// </summary>
        private ELROTIA.Plugins.Analysis.CrossValidationType crossValidationType = CrossValidationType.Random;
        // Weights
        private TabPage tpWeights;
        /// <summary>
        /// Its downweighted count lowers the component bound, its WeightsUpdated event re-runs
        /// validation in recalculation mode, and OK takes the weights matrix, weight values and
        /// weight description from it.
        /// </summary>
        private WeightCtrl weightsControl;
        private Button btnWgtView;
        private RadioButton rbtnNipals;
        // Autopretreatment
        private Label lblAuto;

        #endregion

        #region PropertyInitialization
        /// <summary>
        /// Upper bound on cross validation segments that are chosen automatically.
        /// </summary>
        private const int MAXSEGMENT = 20;
        /// <summary>
        /// Win32 hit-test code and message for the title bar help button.
        /// </summary>
        private const int HTHELP = 21;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// Host application, used for the LAPACK file path, project results, help, audit logging
        /// and the initialization of the selectors and the weights control.
        /// </summary>
        private ELROTIA.Interfaces.IApplication app;
        /// <summary>
        /// Selection from dataSelector with rows that are all missing and columns that are all
        /// missing or all zero removed; null when nothing remains, which ValidateUserInput reports
        /// on the data selector.
        /// </summary>
        private IMatrix selectedMatrix;
        /// <summary>
        /// The whole table behind dataSelector, before any range is applied; CreateModelMetadata
        /// reads its sizes and keep-out masks.
        /// </summary>
        private IMatrix originalMatrix;
        /// <summary>
        /// Set only in btnOK_Click, as the selection with its keep-outs still in place.
        /// </summary>
        private IMatrix matrixIncluingKeepOuts;
        /// <summary>
        /// Test selection after the same automatic keep-outs as selectedMatrix; it stays when
        /// validation switches away, and OK clears it only under cross validation.
        /// </summary>
        private IMatrix testMatrix;
        /// <summary>
        /// Cross validation segments; its first dimension is the segment count reported by Segment,
        /// and UpdatePCValue subtracts its second dimension from the sample count.
        /// </summary>
        private IMatrix segmentMatrix;
        /// <summary>
        /// Filled on OK from weightsControl.Compute.
        /// </summary>
        private IMatrix weightsMatrix;
        private IMatrix weightValues;
        /// <summary>
        /// 14 x 1 limits matrix written by SetWarningLimitsMatrix and read by LoadWarningLimits; in
        /// recalculation it starts as the earlier result's limits.
        /// </summary>
        private IMatrix warningLimits;
        /// <summary>
        /// Stays -1 until OK copies the chosen maximum.
        /// </summary>
        public long maxPCs = -1;
        /// <summary>
        /// 0 power, 1 SVD, 3 NIPALS, as set on OK.
        /// </summary>
        public int method = 0;
        /// <summary>
        /// Rotation code set on OK: 0 none, 1 Varimax, 2 Quartimax, 3 Equimax, 4 Parsimax.
        /// </summary>
        public int rotationmethod = 0;
        /// <summary>
        /// 1 when mean centering is on at OK, 0 otherwise; the checkbox itself also shifts the
        /// component bound by one sample.
        /// </summary>
        public int meanCenter = 1;
        /// <summary>
        /// 1 only while SVD is selected and the LAPACK box is checked; SVDChecked and OnCheckLapack
        /// keep it in step.
        /// </summary>
        public int useLapack = 0;
        private CheckBox chkUncertaintyTest;
        /// <summary>
        /// Taken from the setup dialog's SegmentCount when that dialog closes with OK.
        /// </summary>
        private int segmentCount = 0;
        /// <summary>
        /// 1 while the uncertainty test is on under cross validation, 0 otherwise; read through
        /// UncertaintyTest.
        /// </summary>
        private int uncertaintyTest = 0;
        /// <summary>
        /// Preferred segment count for CreateSegmentMatrix, where 0 means pick count and type
        /// automatically; CreateSegmentMatrix also writes the count it used back here.
        /// </summary>
        private int segment = 0;
        /// <summary>
        /// PCs for the uncertainty test: -1 means optimal, 0 means no test (set on OK), any other
        /// value is an explicit count.
        /// </summary>
        private int jkPCs = 1;
        /// <summary>
        /// Text description of the weights, refreshed by UpdateDisplayInfo and again on OK.
        /// </summary>
        public string xWeightsText = string.Empty;
        /// <summary>
        /// Starts as CrossVal to match rbtnCross, which the constructor checks before its handler
        /// is attached.
        /// </summary>
        private ValidationType validationType = ValidationType.CrossVal;
        private TabPage tpWarningLimits;
        private GroupBox grpWarningLimits;
        private Label lblSampleOutlierLimitCal;
        private Label lblResVarIncLim;
        private Label lblRatioValToCal;
        private Label lblRatioCalToVal;
        private Label lblTotExplVar;
        private Label lblValOutLimVal;
        private Label lblValOutLimCal;
        private Label lblIndValOutVal;
        private Label lblIndValOutCal;
        private Label lblSampleOutlierLimitVal;
        private Label lblLeverageLimit;
        private NumericUpDown nupdnResVarIncLim;
        private NumericUpDown nupdnRatioValToCal;
        private NumericUpDown nupdnRatioCalToVal;
        private NumericUpDown nupdnTotExplVar;
        private NumericUpDown nupdnValOutLimVal;
        private NumericUpDown nupdnValOutLimCal;
        private NumericUpDown nupdnIndValOutVal;
        private NumericUpDown nupdnIndValOutCal;
        private NumericUpDown nupdnSampleOutlierLimitVal;
        private NumericUpDown nupdnSampleOutlierLimitCal;
        private NumericUpDown nupdnLeverageLimit;
        /// <summary>
        /// Decides both whether the warning limits tab is shown and whether OK builds a
        /// warningLimits matrix.
        /// </summary>
        private CheckBox chkIdentifyOutliers;
        private TabPage tpAutopretreatment;
        /// <summary>
        /// One entry per applied pretreatment; OK stores the zero-based positions of the checked
        /// entries as a range string.
        /// </summary>
        private CheckedListBox chkLstPretreatments;
        /// <summary>
        /// Its Maximum tracks nupdnMaxPCs.Value, and its ValueChanged copies the value into jkPCs.
        /// </summary>
        private NumericControl nupdnJKPC;
        private Button btnWarningView;
        private Button btnAutopretreatview;
        /// <summary>
        /// Must hold "internalname" before the dialog is shown in recalculation mode; OnShown then
        /// replaces it with the earlier result's full metadata, which SetPreviousSettings and
        /// LoadPretreatments read.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> recalculateMetadata;
        /// <summary>
        /// Set by the caller before showing; switches OnShown to restoring an earlier result and
        /// keeps test data and segments tied to that result.
        /// </summary>
        public bool RecalcMode = false;
        private Label labExtraInfo;
        private Label lblCheckOutputs;
        /// <summary>
        /// Holds MatrixOption items whose generate flag follows the check state through
        /// OnItemChecked.
        /// </summary>
        private CheckedListBox chkOutputs;
        private TabPage tpOutputs;
        private TextBox txtDisplayInfo;
        /// <summary>
        /// Main data source; its range changes drive selectedMatrix, segments, pretreatments, the
        /// component bound and the weights.
        /// </summary>
        private UnscDataSelector dataSelector;
        /// <summary>
        /// Enabled only under test-set validation; when it shows the same table as dataSelector,
        /// column ranges from the x selection are mirrored into it.
        /// </summary>
        private UnscDataSelector testDataSelector;
        private GroupBox grpUncertaintyTest;
        private RadioButton rbtnNumPCs;
        private RadioButton rbtnUseOptimalPC;
        private TextBox txtalgoinfo;
        /// <summary>
        /// Control that carries the current validation error tooltip; null means the last
        /// validation passed. Each event handler compares it with its own group of controls to
        /// decide whether the held error is kept or cleared.
        /// </summary>
        private Control hHnd = null;
        /// <summary>
        /// Shows errorText as an error balloon on the control held in hHnd.
        /// </summary>
        private TooltipCtrl unscTooltip = new TooltipCtrl();
        /// <summary>
        /// True until OnShown finishes; handlers skip validation meanwhile.
        /// </summary>
        private bool loadingTime = true;
        /// <summary>
        /// Range string of checked pretreatment positions, set on OK.
        /// </summary>
        string registeredPretreatments = string.Empty;
        /// <summary>
        /// Message that goes with hHnd; meaningful only while hHnd is set.
        /// </summary>
        string errorText = String.Empty;

        #endregion

        #region PropertyAccessors
        /// <summary>
        /// The automatic keep-outs are already removed; null when nothing is left after them.
        /// </summary>
        public IMatrix SelectedMatrix
		{
			get { return selectedMatrix; }
		}

		/// <summary>
		/// Null until OK, then the selection with keep-outs kept and the mapped masks from
		/// CreateModelMetadata added.
		/// </summary>
		public IMatrix MatrixIncluingKeepOuts
		{
			get { return matrixIncluingKeepOuts; }
		}

        public ValidationType ValidationType
        {
            get { return validationType; }
        }

        /// <summary>
        /// After OK this is null unless cross validation was chosen.
        /// </summary>
        public IMatrix SegmentMatrix
        {
            get { return segmentMatrix; }
        }

        /// <summary>
        /// The getter reports the rows of segmentMatrix, or 0 when there is none. The setter only
        /// sets the preferred count that CreateSegmentMatrix uses when no segment matrix exists, so
        /// a value set is not what the getter returns.
        /// </summary>
        public int Segment
        {
            get
            {
                if (segmentMatrix != null)
                    return Convert.ToInt32(segmentMatrix.GetSize(0));
                return 0;
            }

            set
            {
                segment = value;
            }
        }

        /// <summary>
        /// Name of the current CrossValidationType value.
        /// </summary>
        public string CrossValType
        {
            get 
            {
                return crossValidationType.ToString();
            }
            set
            {
                // Matching is case-insensitive; an unknown name makes Enum.Parse throw
                // ArgumentException.
                crossValidationType = (CrossValidationType)Enum.Parse(typeof(CrossValidationType),value,true);
            }
        }

        /// <summary>
        /// After OK under cross validation this is null; under test-set validation it is the
        /// filtered test selection.
        /// </summary>
        public IMatrix TestMatrix
        {
            get { return testMatrix; }
        }

        public IMatrix WeightsMatrix
        {
            get { return weightsMatrix; }
        }

        /// <summary>
        /// Raw weight values from the weights control, read on OK.
        /// </summary>
        public IMatrix WeightValues
        {
            get { return weightValues; }
        }

        /// <summary>
        /// 1 when OK was pressed with the uncertainty test on under cross validation, else 0.
        /// </summary>
        public int UncertaintyTest
        {
            get { return uncertaintyTest; }
        }

        /// <summary>
        /// Null after OK when outlier identification is off.
        /// </summary>
        public IMatrix WarningLimits
        {
            get { return warningLimits; }
        }

        /// <summary>
        /// Reads the checkbox directly, so it reflects the current state rather than the state at
        /// OK.
        /// </summary>
        public bool IssueWarnings
        {
            get { return chkIdentifyOutliers.Checked; }
        }

        /// <summary>
        /// Empty until OK.
        /// </summary>
        public string RegisteredPretreatments
        {
            get
            {
                return registeredPretreatments;
            }
        }

        /// <summary>
        /// After OK this is 0 unless cross validation runs with the uncertainty test; then it is -1
        /// for the optimal count or the chosen count.
        /// </summary>
        public int JKPCs
        {
            get { return jkPCs; }
        }
        #endregion

        #region Initialization
        public PCADialog(IApplication app)
        {
            // Controls must exist before the defaults below are applied.
            InitializeComponent();

            this.app = app;
            SettingsSaver.Register(this, this.app);

			// The handlers for these buttons are attached in OnLoad, so setting the defaults here
			// runs none of them. rbtnUseOptimalPC has its handler attached by the designer, so
			// jkPCs becomes -1 here.
			rbtnCross.Checked = true;
			rbtnNone.Checked = true;
            rbtnNipals.Checked = true;
            // rbtnNipals's handler is not attached yet, so the NIPALS description is set here
            // directly.
            SetAlgorithmInfo(0);
            rbtnUseOptimalPC.Checked = true;

            // Its CheckedChanged handler is not attached yet, so the warning limits page keeps its
            // designer position.
            chkIdentifyOutliers.Checked = true;
        }

        /// <summary>
        /// Runs after the constructor and before OnShown, so every handler below is in place before
        /// any data is loaded.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // The selectors need the application before they can list data or raise range events.
            dataSelector.Initialize(app);
            testDataSelector.Initialize(app);

            // Attached here, after the constructor's defaults, so those defaults did not run these
            // handlers.
            dataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelector_RangeSelectionChanged);
            testDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(testDataSelector_RangeSelectionChanged);

            // From here on, checking a validation, algorithm or rotation button in code, as
            // SetPreviousSettings does, runs its handler; loadingTime still keeps those handlers
            // from validating.
            rbtnLeverageCorrection.CheckedChanged += new EventHandler(OnLeverageCorrectionChecked);
            rbtnCross.CheckedChanged += new EventHandler(OnCrossValidationChecked);
            rbtnTestset.CheckedChanged += new EventHandler(OnTestMatrixChecked);
            rbtnPower.CheckedChanged += new EventHandler(PowerChecked);
            rbtnSVD.CheckedChanged += new EventHandler(SVDChecked);
            rbtnNipals.CheckedChanged += new EventHandler(NipalsChecked);
            chkLapack.CheckedChanged += new EventHandler(OnCheckLapack);
            chkUncertaintyTest.CheckedChanged += new EventHandler(chkUncertaintyTest_CheckedChanged);
            chkIdentifyOutliers.CheckedChanged += new EventHandler(chkIssueWarnings_CheckedChanged);

            // Weight edits change the downweighted count and so the component bound.
            weightsControl.WeightsUpdated += new EventHandler(weightsControl_WeightsUpdated);

            rbtnNone.CheckedChanged += new EventHandler(rbtnNone_CheckedChanged);
            rbtnParsimax.CheckedChanged += new EventHandler(rbtnParsimax_CheckedChanged);
            rbtnEquimax.CheckedChanged += new EventHandler(rbtnEquimax_CheckedChanged);
            rbtnQuartimax.CheckedChanged += new EventHandler(rbtnQuartimax_CheckedChanged);
            rbtnVarimax.CheckedChanged += new EventHandler(rbtnVarimax_CheckedChanged);
        }

        /// <summary>
        /// Runs when the form is first displayed; all data loading happens here, so the handlers
        /// attached in OnLoad see each restored setting.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // The outputs page is never shown; chkOutputs is still filled through SetOptions.
            tabPCA.Controls.Remove(tpOutputs);
            // Without lapack.dll in the application folder the LAPACK option is hidden. This also
            // drops the LAPACK note from the SVD description.
            if (!File.Exists(app.GetPath() + "\\lapack.dll"))
                chkLapack.Visible = false;
            // Recalculation needs recalculateMetadata to be set, with an "internalname" entry,
            // before the dialog is shown; the dictionary indexer throws KeyNotFoundException
            // otherwise.
            if (RecalcMode)
            {
                // Names the earlier result whose matrices and metadata are loaded below.
                string internalName = recalculateMetadata["internalname"];
                IResult result = app.GetProject().GetResultByInternalName(internalName);
                // Downweighting applies only for the exact lowercase string "true".
                bool downweight = false;
                if (recalculateMetadata.ContainsKey("downweight") && recalculateMetadata["downweight"] != null && recalculateMetadata["downweight"].Equals("true"))
                {
                    downweight = true;    
                }
                // Ranges are cleared on the clone, so the matrix held by the result is not touched
                // by the selections made here.
                IMatrix matrix = result.GetMatrix("x");
                IMatrix clone = matrix.Clone();
                clone.ClearColumnRange();
                clone.ClearRowRange();
                // Without downweighting, the stored sample and variable exclusions become
                // keep-outs on a cleared clone. With downweighting the variables stay in the data
                // and their weights are changed further down instead.
                if (!downweight)
                {
                    if (recalculateMetadata.ContainsKey("samples") && recalculateMetadata["samples"] != null && recalculateMetadata["samples"]!=string.Empty)
                        clone.AddKeepOut(recalculateMetadata["samples"], 0, true);
                    if (recalculateMetadata.ContainsKey("xvars") && recalculateMetadata["xvars"] != null && recalculateMetadata["xvars"] != string.Empty)
                        clone.AddKeepOut(recalculateMetadata["xvars"], 1, true);
                }
                // The selector takes the prepared clone, with its keep-outs, as its table.
                dataSelector.SetMatrix(clone);

                // do the same for xtest
                IMatrix testMatrixTmp = result.GetMatrix("xtest");
                // Without a stored test matrix the test selector keeps whatever it had.
                if (testMatrixTmp != null)
                {
                    IMatrix testClone = testMatrixTmp.Clone();
                    testClone.ClearColumnRange();
                    testClone.ClearRowRange();
                    testDataSelector.SetMatrix(testClone);
                    if (!downweight && recalculateMetadata.ContainsKey("xorgvars") && recalculateMetadata["xorgvars"] != null && recalculateMetadata["xorgvars"] != string.Empty)
                        testClone.AddKeepOut(recalculateMetadata["xorgvars"], 1, true);
                }
                // The data table of the earlier result cannot be swapped during recalculation.
                dataSelector.EnableMatrix = false;
                // tell dataSelector that the attached matrixrange should not be created
                dataSelector.ShouldCreateMatrixRange = false;
                testDataSelector.ShouldCreateMatrixRange = false;

                // Read only after both selectors hold their matrices, so the selection and test
                // selection reflect the restored keep-outs.
                originalMatrix = dataSelector.GetMatrix();
                selectedMatrix = dataSelector.GetSelectedMatrix();
                testMatrix = testDataSelector.GetSelectedMatrix();

                // for cross validation type
                IMatrix segmentsMatrix = result.GetMatrix("segments");
                // A restored segment matrix makes CreateSegmentMatrix and UpdatePCValue use its
                // size rather than the automatic defaults.
                if (segmentsMatrix != null)
                {
                    segmentsMatrix.FileNode = false;
                    segmentMatrix = segmentsMatrix.Clone();                    
                }
                // for weights
                weightsControl.InitializeApp(app);
                IMatrix xweightvalues = result.GetMatrix("xweightvalues");
                if (xweightvalues != null)
                {
                    // Working on a clone leaves the weights stored in the result as they were.
                    xweightvalues = xweightvalues.Clone();
                    if (downweight)
                    {
                        if (recalculateMetadata.ContainsKey("xorgvars") && recalculateMetadata["xorgvars"] != null && recalculateMetadata["xorgvars"] != string.Empty)
                        {
                            // Each listed variable's weight row becomes 2, 0, 0 in columns 0, 1
                            // and 2. The full clone is passed so those variables remain part of
                            // the data.
                            List<int> downweightedVars = RangeParserControl.GetList(recalculateMetadata["xorgvars"]);
                            foreach (int item in downweightedVars)
                            {
                                xweightvalues.SetElement(2, new long[] { item, 0 });
                                xweightvalues.SetElement(0, new long[] { item, 1 });
                                xweightvalues.SetElement(0, new long[] { item, 2 });
                            }
                        }
                        weightsControl.SetWeightValues(xweightvalues, clone);
                    }
                    else
                    {
                        // Rows of the weight values line up with variables, so the excluded
                        // variables' rows are removed to match selectedMatrix.
                        if (recalculateMetadata.ContainsKey("xorgvars") && recalculateMetadata["xorgvars"] != null && recalculateMetadata["xorgvars"] != string.Empty)
                            xweightvalues.AddKeepOut(recalculateMetadata["xorgvars"], 0, true);
                        xweightvalues = xweightvalues.GetMatrixWithoutKeepouts();
                        weightsControl.SetWeightValues(xweightvalues, selectedMatrix);                        
                    }
                }
                else
                {
                    // With no stored weights, the weights control starts from its defaults for the
                    // selection.
                    weightsControl.InitializeMatrix(selectedMatrix);
                }
                // for warning limits
                IMatrix warningLimitsMatrix = result.GetMatrix("warninglimits");
                // Held until SetPreviousSettings calls LoadWarningLimits, which copies it into the
                // limit controls.
                if (warningLimitsMatrix != null)
                {
                    warningLimitsMatrix.FileNode = false;
                    warningLimits = warningLimitsMatrix.Clone();
                }
                // if the calculated results contains metadata information, set the current setting
                // to the metadata defined in the result
                recalculateMetadata = result.GetAllMetadata();
                // The bounds must exist before SetPreviousSettings runs, because it accepts a
                // stored maxpcs only inside them.
                UpdatePCValue(false);
                SetPreviousSettings();
            }
            else
            {
                // New analysis: the matrices come from whatever the data selector currently shows.
                originalMatrix = dataSelector.GetMatrix();
                selectedMatrix = dataSelector.GetSelectedMatrix();
                // set the keepouts automatically
                if (selectedMatrix != null)
                {
                    // Rows that are entirely missing are removed first. Columns that are entirely
                    // missing or all zero are then removed from what is left. Either step can
                    // leave nothing, which gives null and is checked before going on.
                    selectedMatrix.SetAutomaticKeepOut(0, KeepOutType.AllMissing);
                    selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();
                    if (selectedMatrix != null)
                    {
                        selectedMatrix.SetAutomaticKeepOut(1, KeepOutType.AllMissing | KeepOutType.ZeroColumns);
                        selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();
                    }
                }
                dataSelector.ShowInfo();
                weightsControl.InitializeApp(app);
                weightsControl.InitializeMatrix(selectedMatrix);
                // true picks the default starting value for the new bound, such as 7 for a bound
                // of 15.
                UpdatePCValue(true);
            }

            // Handlers wired in OnLoad skip validation until this point, so the settings restored
            // above raise no error tooltips one by one; a single validation follows.
            loadingTime = false;
            // Get the registered pretreatment information once the selected matrix has been set.
            LoadPretreatments();
            // The summary on the inputs tab shows the restored or default choices.
            UpdateDisplayInfo();
            // hHnd is still null here, so every check runs and OK ends enabled only if all of them
            // pass.
            ValidateUserInput(dataSelector);    
        }

        void weightsControl_WeightsUpdated(object sender, EventArgs e)
        {
            // Runs only during recalculation, where validation also checks that not every variable
            // is downweighted. An error held by the data selector is cleared and checked again.
            if (RecalcMode && !loadingTime)
            {
                // if the selected matrix is changed from outside update it
                // otherwise just check for selectedmatrix validity
                if (hHnd != null &&  hHnd == dataSelector)
                {
                    hHnd = null;
                    // Passing null means there is no trigger control, so a missing-value error
                    // falls to the data selector.
                    ValidateUserInput(hHnd);
                }
                else
                    ValidateUserInput(dataSelector);
            }
            // Downweighted variables no longer count toward the PC bound.
            UpdatePCValue(false);
        }

        void dataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Both matrices are re-read because the change may have replaced the table as well as
            // the range.
            originalMatrix = dataSelector.GetMatrix();
            selectedMatrix = dataSelector.GetSelectedMatrix();

            // set the keepouts automatically
            if (selectedMatrix != null)
            {
                selectedMatrix.SetAutomaticKeepOut(0, KeepOutType.AllMissing);
                selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();

                if (selectedMatrix != null)
                {
                    selectedMatrix.SetAutomaticKeepOut(1, KeepOutType.AllMissing | KeepOutType.ZeroColumns);
                    selectedMatrix = selectedMatrix.GetMatrixWithoutKeepouts();
                }
            }

            dataSelector.ShowInfo();

            // The test selector shows the same table, so it is refreshed to reflect the new
            // selection.
            if (validationType == ValidationType.TestVal && dataSelector.GetMatrix() == testDataSelector.GetMatrix())  // if same as x matrix
                testDataSelector.Refresh();

            // Only column ranges are mirrored; a row range change on the x selection leaves the
            // test rows as they were.
            if (validationType == ValidationType.TestVal && selectedRange is MatrixColumnRange)
            {
                // When the test set uses the same table, the column range is copied so both
                // matrices keep the same variables, since validation rejects differing column
                // counts. The test handler is detached while the range is assigned so the
                // assignment does not run it.
                if (dataSelector.GetMatrix() == testDataSelector.GetMatrix())  // if same as x matrix
                {
                    // if the changes comes from this table, mirror it back
                    testDataSelector.RangeSelectionChanged -= testDataSelector_RangeSelectionChanged;
                    testDataSelector.SelectedColumnRange = dataSelector.SelectedColumnRange;
                    // The copied range gives a new test selection, filtered in the same two passes
                    // as the x selection.
                    testMatrix = testDataSelector.GetSelectedMatrix();
                    // set the keepouts automatically
                    if (testMatrix != null)
                    {
                        testMatrix.SetAutomaticKeepOut(0, KeepOutType.AllMissing);
                        testMatrix = testMatrix.GetMatrixWithoutKeepouts();
                        if (testMatrix != null)
                        {
                            testMatrix.SetAutomaticKeepOut(1, KeepOutType.AllMissing | KeepOutType.ZeroColumns);
                            testMatrix = testMatrix.GetMatrixWithoutKeepouts();
                        }
                    }
                    testDataSelector.RangeSelectionChanged += testDataSelector_RangeSelectionChanged;
                }
            }
            // update the segment matrix
            else if (validationType == ValidationType.CrossVal)
            {
                // the cv settings are cleared and redone from defaults
                segmentMatrix = null;
                segment = 0;
                // With segment back at 0 and no matrix, CreateSegmentMatrix chooses count and type
                // afresh; for example 30 samples give 20 random segments.
                CreateSegmentMatrix();
            }
            if (!loadingTime)
            {
                // An error held by a control outside the data selectors and the algorithm and
                // rotation buttons is kept and shown again. Otherwise it is cleared and the new
                // selection is validated from scratch.
                if (hHnd != null && hHnd != dataSelector && hHnd != testDataSelector && hHnd != rbtnNipals && hHnd != rbtnPower && hHnd != rbtnSVD && hHnd != rbtnNone && hHnd != rbtnVarimax && hHnd != rbtnQuartimax && hHnd != rbtnEquimax && hHnd != rbtnParsimax)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelector);
                }
            }
            // Loads the available preprocessing transformations into the check list box.
            LoadPretreatments();
            // update the selected pc
            UpdatePCValue(true);
            // Weights are re-initialized for the new variable set after the PC bound has been
            // updated.
            weightsControl.InitializeMatrix(selectedMatrix);
        }

        void testDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Filtered in two passes like the x selection: rows first, then columns of what
            // remains.
            testMatrix = testDataSelector.GetSelectedMatrix();
            // set the keepouts automatically
            if (testMatrix != null)
            {
                testMatrix.SetAutomaticKeepOut(0, KeepOutType.AllMissing);
                testMatrix = testMatrix.GetMatrixWithoutKeepouts();

                if (testMatrix != null)
                {
                    testMatrix.SetAutomaticKeepOut(1, KeepOutType.AllMissing | KeepOutType.ZeroColumns);
                    testMatrix = testMatrix.GetMatrixWithoutKeepouts();
                }
            }
            testDataSelector.ShowInfo();

            // The x selector shows the same table, so it is refreshed to reflect the test
            // selection.
            if (testDataSelector.GetMatrix() == dataSelector.GetMatrix()) // if same as x matrix
                dataSelector.Refresh();
            if (!loadingTime)
            {
                // Same rule as for the data selector, without the rotation buttons in the group.
                if (hHnd != null && hHnd != dataSelector && hHnd != testDataSelector && hHnd != rbtnNipals && hHnd != rbtnPower && hHnd != rbtnSVD)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(testDataSelector);
                }
            }
        }

        /// <summary>
        /// Shared Click handler of the "&gt;&gt;" buttons, which the designer hides; it has no
        /// body.
        /// </summary>
        private void OnViewClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removing the page leaves its controls and their values in place; OK reads
        /// chkIdentifyOutliers, not the page, to decide whether limits are written.
        /// </summary>
        private void chkIssueWarnings_CheckedChanged(object sender, EventArgs e)
        {
            // Controls.Add appends, so a page that is removed and added again appears as the last
            // tab.
            if (chkIdentifyOutliers.Checked)
                tabPCA.Controls.Add(tpWarningLimits);
            else
                tabPCA.Controls.Remove(tpWarningLimits);                
        }

        private void OnLeverageCorrectionChecked(object sender, EventArgs e)
        {
            // Radio buttons raise CheckedChanged on both the button turned on and the one turned
            // off, so only the newly checked one acts.
            if (((RadioButton)sender).Checked)
            {
                validationType = ValidationType.Leverage;
                // Leverage drops the segment term from the bound: 25 samples, centered, and 12
                // variables give min(12, 24) = 12.
                UpdatePCValue(false);
                if (!loadingTime)
                {
                    // An error held by a control outside the validation buttons and data selectors
                    // is kept; otherwise validation restarts from this button.
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset && hHnd != dataSelector && hHnd != testDataSelector)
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

        private void OnCrossValidationChecked(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                validationType = ValidationType.CrossVal;
                btnSetupCV.Enabled = true;
                // Re-enabled here because leaving cross validation disabled it.
                chkUncertaintyTest.Enabled = true;
                if (chkUncertaintyTest.Checked)
                {
                    uncertaintyTest = 1;
                    grpUncertaintyTest.Enabled = true;
                    // The uncertainty test cannot use more PCs than the model computes.
                    nupdnJKPC.Maximum = nupdnMaxPCs.Value;
                }
                else
                {
                    uncertaintyTest = 0;
                    grpUncertaintyTest.Enabled = false;
                }
                // May create default segments on demand when none exist, and keeps the user's
                // value where it still fits.
                UpdatePCValue(false);
                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset && hHnd != dataSelector && hHnd != testDataSelector)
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
                // Only cross validation offers the uncertainty test, so leaving it turns the test
                // off.
                btnSetupCV.Enabled = false;
                chkUncertaintyTest.Enabled = false;
                grpUncertaintyTest.Enabled = false;
                uncertaintyTest = 0;
            }
        }

        private void OnTestMatrixChecked(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                validationType = ValidationType.TestVal;
                // Detached while the test selection is copied from the x selection, so these
                // assignments do not run its handler.
                testDataSelector.RangeSelectionChanged -= testDataSelector_RangeSelectionChanged;
                // The selector is enabled even in recalculation, where it keeps the stored test
                // data.
                testDataSelector.Enabled = true;
                // In recalculation the test matrix stored with the earlier result is kept.
                if (!RecalcMode)
                {
                    // The test selection starts as an exact copy of the x table and ranges, so the
                    // variable counts match for validation.
                    testDataSelector.SetMatrix(dataSelector.GetMatrix());
                    testDataSelector.SelectedRowRange = dataSelector.SelectedRowRange;
                    testDataSelector.SelectedColumnRange = dataSelector.SelectedColumnRange;
                    testMatrix = testDataSelector.GetSelectedMatrix();
                    if (testMatrix != null)
                    {
                        testMatrix.SetAutomaticKeepOut(0, KeepOutType.AllMissing);
                        testMatrix.SetAutomaticKeepOut(1, KeepOutType.AllMissing | KeepOutType.ZeroColumns);
                        testMatrix = testMatrix.GetMatrixWithoutKeepouts();
                    }
                }
                testDataSelector.RangeSelectionChanged += testDataSelector_RangeSelectionChanged;
                // The bound for test-set validation has no segment term, as for leverage.
                UpdatePCValue(false);
                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset && hHnd != dataSelector && hHnd != testDataSelector)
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
                // Leaving test-set validation only disables the selector; testMatrix keeps its
                // value until OK.
                testDataSelector.Enabled = false;
            }
        }

        private void OnCrossValidationSetupClick(object sender, EventArgs e)
        {
            // Uses the same lower bound of three samples as CreateSegmentMatrix.
            if ((selectedMatrix == null) || selectedMatrix.GetSize(0) < 3)
            {
                MessageBox.Show("There are not enough samples in the selected sample set (or too many samples kept out)" + 
                    "to create cross validation segments. Make sure at least three samples are left after selecting samples to keep out.", 
                    "Principal Component Analysis", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The current segmentMatrix, possibly null, is handed over so the setup dialog can
            // start from it.
            PCACVSetup cvSetup = new PCACVSetup(app, selectedMatrix, originalMatrix, segmentMatrix);
 
            if (cvSetup.ShowDialog() == DialogResult.OK)
            {
                segmentMatrix = cvSetup.SegmentMatrix;
                // The dialog's type replaces whatever CreateSegmentMatrix chose.
                crossValidationType = cvSetup.CrossValidationType;
                segmentCount = cvSetup.SegmentCount;
                // The segments enter the PC bound, so the bound is recomputed while the user's
                // value is kept where it still fits.
                UpdatePCValue(false);
            }

        }

        private void chkCenter_CheckedChanged(object sender, EventArgs e)
        {
            // Centering costs one sample: the leverage bound for 10 samples and 15 variables is 9
            // when centered and 10 otherwise. The designer attaches this handler, so it also runs
            // when SetPreviousSettings restores centering.
            UpdatePCValue(false);
        }

        private void chkUncertaintyTest_CheckedChanged(object sender, EventArgs e)
        {
            if (chkUncertaintyTest.Checked)
            {
                uncertaintyTest = 1;
                grpUncertaintyTest.Enabled = true;
                // Caps the chosen count at the current maximum PCs.
                nupdnJKPC.Maximum = nupdnMaxPCs.Value;
            }
            else
            {
                uncertaintyTest = 0;
                grpUncertaintyTest.Enabled = false;
            }
        }

        private void rbtnUseOptimalPC_CheckedChanged(object sender, EventArgs e)
        {
            // Stays -1 only while the test is on under cross validation; OK sets jkPCs to 0
            // otherwise.
            if (rbtnUseOptimalPC.Checked)
                jkPCs = -1;
        }

        private void rbtnNumPCs_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnNumPCs.Checked)
            {
                // The count is capped by the maximum PCs, and jkPCs takes the current value at
                // once.
                nupdnJKPC.Maximum = nupdnMaxPCs.Value;
                nupdnJKPC.Enabled = true;
                jkPCs = Convert.ToInt32(nupdnJKPC.Value);
            }
            else
            {
                nupdnJKPC.Enabled = false;
            }
        }

        private void rbtnVarimax_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnVarimax.Checked && !loadingTime)
            {
                // An error held outside the rotation buttons and data selector is kept; otherwise
                // validation restarts from this button. The other rotation handlers follow the
                // same rule.
                if (hHnd != null && hHnd != rbtnNone && hHnd != rbtnVarimax && hHnd != rbtnQuartimax && hHnd != rbtnEquimax && hHnd != rbtnParsimax && hHnd != dataSelector)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnVarimax);
                }
            }
        }

        /// <summary>
        /// Same rule as the Varimax handler; only the button passed to ValidateUserInput differs.
        /// </summary>
        private void rbtnQuartimax_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnQuartimax.Checked && !loadingTime)
            {
                if (hHnd != null && hHnd != rbtnNone && hHnd != rbtnVarimax && hHnd != rbtnQuartimax && hHnd != rbtnEquimax && hHnd != rbtnParsimax && hHnd != dataSelector)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnQuartimax);
                }
            }
        }

        /// <summary>
        /// Same rule as the Varimax handler, validating from rbtnEquimax.
        /// </summary>
        private void rbtnEquimax_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnEquimax.Checked && !loadingTime)
            {
                if (hHnd != null && hHnd != rbtnNone && hHnd != rbtnVarimax && hHnd != rbtnQuartimax && hHnd != rbtnEquimax && hHnd != rbtnParsimax && hHnd != dataSelector)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnEquimax);
                }
            }
        }

        /// <summary>
        /// Same rule as the Varimax handler, validating from rbtnParsimax.
        /// </summary>
        private void rbtnParsimax_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnParsimax.Checked && !loadingTime)
            {
                if (hHnd != null && hHnd != rbtnNone && hHnd != rbtnVarimax && hHnd != rbtnQuartimax && hHnd != rbtnEquimax && hHnd != rbtnParsimax && hHnd != dataSelector)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnParsimax);
                }
            }
        }

        /// <summary>
        /// Choosing no rotation can clear a rotation's missing-value error, since that check runs
        /// only while SVD or a rotation is selected.
        /// </summary>
        private void rbtnNone_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnNone.Checked && !loadingTime)
            {
                if (hHnd != null && hHnd != rbtnNone && hHnd != rbtnVarimax && hHnd != rbtnQuartimax && hHnd != rbtnEquimax && hHnd != rbtnParsimax && hHnd != dataSelector)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnNone);
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Copies the sending button's DialogResult onto the form, which closes a modal dialog.
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Convert.ToInt32 turns the decimal counter value into an integer, widened into the
            // long field.
            maxPCs = Convert.ToInt32(nupdnMaxPCs.Value);
		    // Taken with keep-outs retained, before CreateModelMetadata reads its size and adds
		    // the mapped keep-outs to it.
		    matrixIncluingKeepOuts = dataSelector.GetSelectedMatrix(false);

            CreateModelMetadata();

			if (chkCenter.Checked)
				meanCenter = 1;
			else
				meanCenter = 0;

            // These codes match the ones read back by SetPreviousSettings. SVD is 1 whether or not
            // LAPACK is used; useLapack carries that choice.
            if (rbtnPower.Checked)
                method = 0;
            else if (rbtnSVD.Checked)
                method = 1;
            else if (rbtnNipals.Checked)
                method = 3;
            
            // otherwise the value from user interface would be restored
            // from last selected uncertainty test and switching back to
            // leverage would continue to use the user defined pcs to
            // validation
            if (validationType != ValidationType.CrossVal || (validationType == ValidationType.CrossVal && uncertaintyTest == 0))
                jkPCs = 0;

            // Rotation codes 0 to 4 match the ones read back by SetPreviousSettings.
            if (rbtnNone.Checked)
                rotationmethod = 0;
            // Separate ifs rather than else-if; the five buttons share the rotation page, so only
            // one of them is checked and one assignment takes effect.
            if (rbtnVarimax.Checked)
                rotationmethod = 1;
            if (rbtnQuartimax.Checked)
                rotationmethod = 2;
            if (rbtnEquimax.Checked)
                rotationmethod = 3;
            if (rbtnParsimax.Checked)
                rotationmethod = 4;

            // Limits are written only while outlier identification is on; otherwise WarningLimits
            // becomes null.
            SetWarningLimitsMatrix();
            
            // Positions refer to the list as LoadPretreatments filled it, so reading them back
            // needs the same list order.
            registeredPretreatments = GetRegisteredPretreatments();

            // Computed at OK from the weights control's current state.
            weightsMatrix = weightsControl.Compute();
            weightValues = weightsControl.GetWeightValues();
            xWeightsText = weightsControl.GetWeightsInfo();

            // Only the matrix for the chosen validation survives: segments for cross validation,
            // the test matrix for test-set validation, neither for leverage correction.
            if (validationType == ValidationType.Leverage)
            {
                // Leverage keeps testMatrix as it is; only the segments are dropped.
                segmentMatrix = null;
            }
            else if (validationType == ValidationType.TestVal)
            {
                segmentMatrix = null;
            }
            else
            {
                testMatrix = null;
                // In recalculation the segments are always rebuilt for the current selection.
                // Otherwise segments made earlier, such as those from the setup dialog, are kept.
                if (RecalcMode)
                {
                    // After a restored result segmentMatrix is not null, so CreateSegmentMatrix
                    // sizes the new segments from it, clamped to the current sample count unless
                    // the type is Random.
                    CreateSegmentMatrix();
                }
                else
                {
                    // Segments from the setup dialog or from an earlier bound computation are
                    // reused unchanged.
                    if (segmentMatrix == null)
                        CreateSegmentMatrix();
                }
            }
            // Logged before DialogResult is set, which closes the dialog.
            app.Audit(GetUserLogString());
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAll.Checked)
            {
                for (int pos = 0; pos < chkLstPretreatments.Items.Count; pos++)
                {
                    // Selecting each item lets the ItemCheck handler see a selected item while the
                    // list is checked in code.
                    chkLstPretreatments.SelectedIndex = pos;
                    chkLstPretreatments.SetItemChecked(pos, true);
                }
                chkAll.Text = "Uncheck All";
            }
            else
            {
                for (int pos = 0; pos < chkLstPretreatments.Items.Count; pos++)
                {
                    chkLstPretreatments.SetItemChecked(pos, false);
                }
                chkAll.Text = "Check All";
            }
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so CheckedItems does not yet include this
        /// item. Count + 1 equal to the item total means this check completes the list; for
        /// example, with 4 items and 3 checked, checking the fourth gives 3 + 1 = 4. Count 1 on an
        /// uncheck means the last checked item is going.
        /// </summary>
        private void chkLstPretreatments_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Checks made in code with no item selected, as in LoadPretreatments, are not mirrored
            // into chkAll.
            if (chkLstPretreatments.SelectedItem != null)
            {
                // Detached so that setting chkAll.Checked does not run chkAll_CheckedChanged and
                // check or uncheck the whole list.
                chkAll.CheckedChanged -= new EventHandler(chkAll_CheckedChanged);
                if (e.NewValue == CheckState.Checked)
                {
                    if (chkLstPretreatments.Items.Count == chkLstPretreatments.CheckedItems.Count + 1)
                    {
                        chkAll.Checked = true;
                        chkAll.Text = "&Uncheck All";
                    } 
                }
                else if (e.NewValue == CheckState.Unchecked)
                {
                    if (chkLstPretreatments.CheckedItems.Count == 1)
                    {
                        chkAll.Checked = false;
                        chkAll.Text = "&Check All";
                    }
                }
                // Delegates compare by target and method, so removing a new instance above
                // detached the designer's subscription, and this restores it.
                chkAll.CheckedChanged += new EventHandler(chkAll_CheckedChanged);
            }
        }

        private void PowerChecked(object sender, EventArgs e)
        {
            // rbtnPower is hidden by the designer, so it is checked only in code, as
            // SetPreviousSettings does for stored code 0.
            if (rbtnPower.Checked && !loadingTime)
            {
                // An error held outside the algorithm buttons and data selectors is kept;
                // otherwise validation restarts from this button.
                if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnSVD && hHnd != rbtnPower && hHnd != dataSelector && hHnd != testDataSelector)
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
        /// useLapack follows the checkbox only while SVD is selected; leaving SVD disables it and
        /// forces 0.
        /// </summary>
        private void SVDChecked(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                // Reads chkLapack.Visible, which OnShown sets before SetPreviousSettings can check
                // this button.
                SetAlgorithmInfo(1);
                // The LAPACK box can be changed only while SVD is selected.
                chkLapack.Enabled = true;
                if (chkLapack.Checked)
                    useLapack = 1;
                else
                    useLapack = 0;

                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnSVD && hHnd != rbtnPower && hHnd != dataSelector && hHnd != testDataSelector)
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
                // The LAPACK box keeps its check mark while disabled, so returning to SVD restores
                // useLapack from that mark.
                chkLapack.Enabled = false;
                useLapack = 0;
            }
        }

        private void NipalsChecked(object sender, EventArgs e)
        {
            if (rbtnNipals.Checked)
            {
                // NIPALS handles missing values, so selecting it can clear an SVD missing-value
                // error held on rbtnSVD.
                SetAlgorithmInfo(0);

                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnSVD && hHnd != rbtnPower && hHnd != dataSelector && hHnd != testDataSelector)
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

        private void OnCheckLapack(object sender, EventArgs e)
        {
            // Also runs when SetPreviousSettings restores code 2 after checking SVD, turning
            // useLapack to 1.
            if (chkLapack.Checked)
                useLapack = 1;
            else
                useLapack = 0;
        }

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set on the form, so F1 reaches here whichever control has focus.
			if (e.KeyCode == Keys.F1)
			{
				ShowHelp();
			}
		}

        private void OnItemChecked(object sender, ItemCheckEventArgs e)
        {
            // Items are MatrixOption entries added by SetOptions; generate follows the new state,
            // which ItemCheck reports before the box changes.
            MatrixOption check = (MatrixOption)chkOutputs.Items[e.Index];
            if (e.NewValue == CheckState.Checked)
            {
                check.generate = true;
            }
            else
            {
                check.generate = false;
            }
        }

        internal void SetOptions(Options options)
        {
            // Each option is added with its current generate flag as the initial check state.
            foreach(MatrixOption opt in options.options)
            {
                chkOutputs.Items.Add(opt,opt.generate);
            }
        }

        /// <summary>
        /// Keeps the uncertainty test PC count within the maximum. Lowering Maximum below Value
        /// moves Value down, which updates jkPCs through nupdnJKPC_ValueChanged.
        /// </summary>
        private void numupMaxPCs_ValueChanged(object sender, EventArgs e)
        {
            nupdnJKPC.Maximum = nupdnMaxPCs.Value;
        }

        private void nupdnJKPC_ValueChanged(object sender, EventArgs e)
        {
            // Runs whenever the counter changes, including when a lower Maximum pulls the value
            // down.
            jkPCs = Convert.ToInt32(nupdnJKPC.Value);
        }

        /// <summary>
        /// The summary is rebuilt whenever the inputs tab is entered, since the other tabs change
        /// what it shows.
        /// </summary>
        private void tabPCA_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == tpInputs)
                UpdateDisplayInfo();
        }

		#region Help Support
		private void ShowHelp()
		{
			// Topic and page passed to the host's help.
			app.ShowHelp("Principal Components Analysis", "analysisdlg.htm");
		}
		#endregion

        /// <summary>
        /// Sets text only for 0 (NIPALS) and 1 (SVD); any other value leaves the text unchanged.
        /// </summary>
        private void SetAlgorithmInfo(int algorithm)
        {
            switch (algorithm)
            {
                case 0:
                    txtalgoinfo.Text = "Non-linear Iterative Partial Least Squares algorithm (NIPALS)" + Environment.NewLine +"This algorithm handles missing values and is suitable for computing only the first few components of a large dataset."+ Environment.NewLine +"This method however accumulates errors that can become large in higher principal components.";
                    break;
                case 1:
                    txtalgoinfo.Text = "Singular Value Decomposition" + Environment.NewLine +"This algorithm does not handle missing values and is best suited for small datasets or “tall” or “wide” data."+ Environment.NewLine +"This algorithm produces higher accuracy results but it is not suited for datasets with a high number of both samples and variables since the algorithm always computes all components.";
                    if (chkLapack.Visible)
                        txtalgoinfo.Text += Environment.NewLine + "Optionally, the well-known LAPACK library can be used for the SVD computation.";
                    break;

            }
        }

		/// <summary>
		/// Upper bound for the number of components: the smaller of the variable count
		/// (downweighted variables excluded) and the usable sample count. Mean centering costs one
		/// sample. Under cross validation the size of the segment matrix's second dimension is also
		/// subtracted. Example: 25 samples, centered, that dimension 20, 12 variables gives min(12,
		/// 25 - 1 - 20) = 4.
		/// </summary>
		private void UpdatePCValue(bool changePcSelection)
        {
            if (selectedMatrix != null)
            {
                long limit = 0;
                // Samples are the rows and variables the columns of the filtered selection.
                long sampleCount = selectedMatrix.GetSize(0);
                long variableCount = selectedMatrix.GetSize(1) - weightsControl.GetDownWeightedCount();
                int center = 0;
                if (chkCenter.Checked) center = 1;

                if (validationType == ValidationType.CrossVal)
                {
                    // Cross validation needs segments to compute the bound, so they are made on
                    // demand. With fewer than 3 samples none are made and the bound stays 0.
                    if (segmentMatrix == null)
                        CreateSegmentMatrix();
                    if (segmentMatrix != null)
                    {
                        limit = Math.Min(variableCount, (sampleCount - center - segmentMatrix.GetSize(1)));
                    }
                }
                else
                {
                    limit = Math.Min(variableCount, (sampleCount - center));
                }
                // A zero or negative bound only disables the control; its previous Minimum,
                // Maximum and Value are left in place.
                if (limit > 0)
                {
                    this.nupdnMaxPCs.Enabled = true;
                    this.nupdnMaxPCs.Minimum = 1;
                    // NumericUpDown lowers Value to a new Maximum below it, so a value of 7
                    // becomes 4 when the bound drops to 4, and that change reaches nupdnJKPC
                    // through ValueChanged.
                    this.nupdnMaxPCs.Maximum = limit;
                    // Only a fresh selection resets the value. Bounds above 3 start at min(bound,
                    // 7), so 4 gives 4 and 15 gives 7; bounds from 1 to 3 start at the bound
                    // itself. Callers pass false when the user's current choice should survive.
                    if (changePcSelection)
                    {
                        if (limit > 3)
                            this.nupdnMaxPCs.Value = Math.Min(limit, 7);
                        else
                            this.nupdnMaxPCs.Value = limit;
                    }
                }
                else
                {
                    this.nupdnMaxPCs.Enabled = false;
                }
            }
            else
            {
                // ValidateUserInput keeps OK disabled while selectedMatrix is null, so this
                // placeholder of 1 is not taken through OK then.
                this.nupdnMaxPCs.Minimum = 1;
                this.nupdnMaxPCs.Maximum = 1;
                this.nupdnMaxPCs.Value = 1;
                this.nupdnMaxPCs.Enabled = false;
            }
        }

        private void LoadPretreatments()
        {
            // In recalculation, the checked entries are zero-based list positions read from the
            // "pretreatregistered" range string; a missing entry leaves the list empty. For a new
            // analysis every applied pretreatment starts checked.
            chkLstPretreatments.Items.Clear();
            if (RecalcMode)
            {
                if (recalculateMetadata.ContainsKey("pretreatregistered") && recalculateMetadata["pretreatregistered"] != null)
                {
                    // In recalculation the list is built from the stored metadata, not from the
                    // current selection.
                    List<string> data = ELROTIA.Interfaces.Result.GetAppliedPretreatments(app, recalculateMetadata);
                    // With nothing to list, the Check All box is hidden.
                    if (data.Count == 0)
                        chkAll.Visible = false;
                    else
                        chkAll.Visible = true;
                    chkLstPretreatments.Items.AddRange(data.ToArray());
                    string preregistered = recalculateMetadata["pretreatregistered"];
                    // Only positions 0 to Count - 1 are tested below, so parsed positions outside
                    // the list have no effect.
                    List<int> list = RangeParserControl.GetList(preregistered);
                    for (int rowPos = 0; rowPos < chkLstPretreatments.Items.Count; rowPos++)
                    {
                        if (list.Contains(rowPos))
                            chkLstPretreatments.SetItemChecked(rowPos, true);
                    }
                }
            }
            else
            {
                if (selectedMatrix != null)
                {
                    List<string> data = selectedMatrix.GetAppliedPretreatments(app, true);
                    if (data.Count == 0)
                        chkAll.Visible = false;
                    else
                        chkAll.Visible = true;
                    chkLstPretreatments.Items.AddRange(data.ToArray());
                }
                // Items.Clear drops the selection, so these code checks run with no item selected
                // and ItemCheck leaves chkAll alone.
                for (int rowPos = 0; rowPos < chkLstPretreatments.Items.Count; rowPos++)
                {
                    chkLstPretreatments.SetItemChecked(rowPos, true);
                }
                // If chkAll was unchecked, this raises chkAll_CheckedChanged, which selects and
                // checks each item again.
                chkAll.Checked = true;
                chkAll.Text = "&Uncheck All";
            }
        }

        /// <summary>
        /// Turns the checked zero-based positions into the range string that LoadPretreatments
        /// reads back.
        /// </summary>
        private string GetRegisteredPretreatments()
        {
            string pretreatRegistered = string.Empty;
            
            // CheckedIndices is copied out because GetRangeString takes a List<int>.
            int[] indexes = new int[chkLstPretreatments.CheckedIndices.Count];
            chkLstPretreatments.CheckedIndices.CopyTo(indexes, 0);
            List<int> list = new List<int>();
            list.AddRange(indexes);
            pretreatRegistered = RangeParserControl.GetRangeString(list);
            return pretreatRegistered;
        }

		/// <summary>
		/// Builds segments for the currently selected rows; with fewer than 3 samples it returns
		/// and leaves segmentMatrix as it was. With no segment matrix and no preset count, more
		/// than MAXSEGMENT samples give MAXSEGMENT random segments, otherwise one segment per
		/// sample as full cross validation. For example, 12 samples give 12 full segments and 45
		/// give 20 random ones. Random is always re-clamped to min(samples, MAXSEGMENT); other
		/// types keep their count unless it exceeds the sample count.
		/// </summary>
		private void CreateSegmentMatrix()
        {
            if (selectedMatrix != null)
            {
                int numberOfSamples = (int)selectedMatrix.GetSize(0);
                if (numberOfSamples < 3) return;

                if (segmentMatrix == null)
                {
                    if (segment == 0)
                    {
                        if (numberOfSamples > MAXSEGMENT)
                        {
                            segment = MAXSEGMENT;
                            this.crossValidationType = CrossValidationType.Random;
                        }
                        else
                        {
                            segment = numberOfSamples;
                            this.crossValidationType = CrossValidationType.Full;
                        }
                    }
                    else if (this.crossValidationType == CrossValidationType.Random)
                    {
                        if (numberOfSamples <= MAXSEGMENT)
                            segment = numberOfSamples;
                        else
                        {
                            segment = MAXSEGMENT;
                            this.crossValidationType = CrossValidationType.Random;
                        }
                    }
                    // to Adjust when rows kept out
                    else if (segment > numberOfSamples)
                        segment = numberOfSamples;
                 }
                else if (this.crossValidationType == CrossValidationType.Random)
                {
                    if (numberOfSamples <= MAXSEGMENT)
                        segment = numberOfSamples;
                    else
                    {
                        segment = MAXSEGMENT;
                        this.crossValidationType = CrossValidationType.Random;
                    }
                }
                // to Adjust when rows kept out
                else if (segmentMatrix.GetSize(0) > numberOfSamples)
                    segment = numberOfSamples;
                else
                    segment = (int)segmentMatrix.GetSize(0);

                // Type codes handed to the wrapper: Full 1, Random and Custom 2, Systematic123123
                // 3, Systematic112233 4.
                int type = 2;
                // Custom shares code 2 with Random; the initial 2 also covers any type not listed.
                switch (crossValidationType)
                {
                    case CrossValidationType.Custom:
                        type = 2;
                        break;
                    case CrossValidationType.Full:
                        type = 1;
                        break;
                    case CrossValidationType.Random:
                        type = 2;
                        break;
                    case CrossValidationType.Systematic112233:
                        type = 4;
                        break;
                    case CrossValidationType.Systematic123123:
                        type = 3;
                        break;
                }
                PCAWrapper wrapper = new PCAWrapper(app);
                // Integer division drops the remainder: 45 samples in 20 segments gives a length
                // of 2.
                uint seglength = (uint)(numberOfSamples / segment);
                // The returned matrix replaces any earlier segmentMatrix, including one from the
                // setup dialog.
                segmentMatrix = wrapper.CreateSegment(type, segment, (int)seglength, numberOfSamples);
            }
        }
        #endregion

        // change model settings to the settings saved earlier
        private void SetPreviousSettings()
        {
            // Restores in a fixed order: centering, maximum PCs, validation, uncertainty test,
            // rotation, algorithm, outliers, then warning limits. Each key is applied only when
            // present and non-null, so missing entries leave the current control state.
            int tmp;
            if (recalculateMetadata.ContainsKey("center") && recalculateMetadata["center"] != null)
            {
                tmp = 0;
                // Any value that does not parse to 1 unchecks centering; a change runs
                // chkCenter_CheckedChanged, so the bound is recomputed before maxpcs is checked
                // against it.
                if (int.TryParse(recalculateMetadata["center"], out tmp) && tmp == 1)
                    chkCenter.Checked = true;
                else
                    chkCenter.Checked = false;
            }
            if (recalculateMetadata.ContainsKey("maxpcs") && recalculateMetadata["maxpcs"] != null)
            {
                tmp = 0;
                if (int.TryParse(recalculateMetadata["maxpcs"], out tmp))
                {
                    // A stored value outside the bounds computed for the current data is ignored,
                    // and the current value is kept.
                    if (tmp >= (int)nupdnMaxPCs.Minimum && tmp <= (int)nupdnMaxPCs.Maximum)
                        nupdnMaxPCs.Value = tmp;
                }
            }
            // tmp is reset so that a parsed maxpcs value cannot reach the validation switch, or
            // the later tmp == 1 test that gates the uncertainty test, when "validation" is
            // missing.
            tmp = 0;
            if (recalculateMetadata.ContainsKey("validation")
                && recalculateMetadata["validation"] != null
                && int.TryParse(recalculateMetadata["validation"], out tmp))
            {
                switch (tmp)
                {
                    case 0:
                        // The leverage handler, attached in OnLoad, also sets validationType and
                        // recomputes the bound; loadingTime keeps it from validating.
                        rbtnLeverageCorrection.Checked = true;
                        validationType = ValidationType.Leverage;
                        break;
                    case 1:
                        // Setting Checked to the value it already has raises no CheckedChanged, so
                        // the state the handler would set is also set here directly.
                        rbtnCross.Checked = true;
                        validationType = ValidationType.CrossVal;
                        btnSetupCV.Enabled = true;
                        chkUncertaintyTest.Enabled = true;
                        if (recalculateMetadata.ContainsKey("crossvaltype") && recalculateMetadata["crossvaltype"] != null)
                        {
                            // Names are compared case-sensitively with the enum names. Any other
                            // name, Custom included, falls back to Random.
                            if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Full.ToString()))
                                crossValidationType = CrossValidationType.Full;
                            else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Random.ToString()))
                                crossValidationType = CrossValidationType.Random;
                            else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic112233.ToString()))
                                crossValidationType = CrossValidationType.Systematic112233;
                            else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic123123.ToString()))
                                crossValidationType = CrossValidationType.Systematic123123;
                            else
                                crossValidationType = CrossValidationType.Random;
                        }
                        break;
                    case 2:
                        // In recalculation OnTestMatrixChecked keeps the stored test matrix
                        // instead of copying the x selection.
                        rbtnTestset.Checked = true;
                        validationType = ValidationType.TestVal;
                        testDataSelector.Enabled = true;
                        break;
                    default:
                        break;
                }
            }

            // if leverage correct, uncertaintytest is not there
            // if test matrix selection, then uncertaintytest is not avaiable
            if (tmp == 1 && recalculateMetadata.ContainsKey("uncertaintytest") && recalculateMetadata["uncertaintytest"] != null)
            {
                int jk = 0;
                bool result = int.TryParse(recalculateMetadata["uncertaintytest"], out jk);
                // -1 means use the optimal number of PCs. Any other value must lie inside
                // nupdnJKPC's current bounds, which follow the maximum PCs restored above;
                // otherwise the uncertainty test is turned off.
                if (result && ((jk == -1) || (jk >= (int)nupdnJKPC.Minimum && jk <= (int)nupdnJKPC.Maximum)))
                {
                    // Raises chkUncertaintyTest_CheckedChanged, which sets uncertaintyTest to 1
                    // and caps nupdnJKPC at the maximum PCs.
                    chkUncertaintyTest.Checked = true;
                    grpUncertaintyTest.Enabled = true;
                    if (jk == -1)
                    {
                        // The constructor already checked this button, so in a fresh dialog this
                        // changes nothing and jkPCs stays -1.
                        rbtnUseOptimalPC.Checked = true;
                    }
                    else
                    {
                        // rbtnNumPCs_CheckedChanged copies the counter's current value, and
                        // setting Value next updates jkPCs again through ValueChanged; a stored 3
                        // leaves jkPCs at 3.
                        rbtnNumPCs.Checked = true;
                        nupdnJKPC.Value = jk;
                    }
                }
                else
                {
                    chkUncertaintyTest.Checked = false;
                    grpUncertaintyTest.Enabled = false;
                }
            }
            if (recalculateMetadata.ContainsKey("rotationmethod") && recalculateMetadata["rotationmethod"] != null)
            {
                int rotationMethod = 0;
                bool result = int.TryParse(recalculateMetadata["rotationmethod"], out rotationMethod);
                if (result)
                {
                    // Rotation handlers skip validation while loading, so only the button state
                    // changes here.
                    switch (rotationMethod)
                    {
                        case 0:
                            rbtnNone.Checked = true;
                            break;
                        case 1:
                            rbtnVarimax.Checked = true;
                            break;
                        case 2:
                            rbtnQuartimax.Checked = true;
                            break;
                        case 3:
                            rbtnEquimax.Checked = true;
                            break;
                        case 4:
                            rbtnParsimax.Checked = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            if (recalculateMetadata.ContainsKey("algorithm") && recalculateMetadata["algorithm"] != null)
            {
                int algorithm = 0;
                bool result = int.TryParse(recalculateMetadata["algorithm"], out algorithm);
                if (result)
                {
                    // Stored algorithm codes are 0 power, 1 SVD, 2 SVD with LAPACK and 3 NIPALS.
                    // Any other code keeps the NIPALS default set in the constructor.
                    switch (algorithm)
                    {
                        // Code 0 checks rbtnPower, which the designer keeps hidden.
                        case 0:
                            rbtnPower.Checked = true;
                            break;
                        case 1:
                            rbtnSVD.Checked = true;
                            break;
                        case 2:
                            // SVDChecked runs first and enables chkLapack; checking it then runs
                            // OnCheckLapack, so useLapack ends as 1.
                            rbtnSVD.Checked = true;
                            chkLapack.Checked = true;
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
                rbtnNipals.Checked = true;

            if (recalculateMetadata.ContainsKey("identifyoutliers") && recalculateMetadata["identifyoutliers"] != null)
            {
                // Unlike downweight, this match ignores case, so "True" also turns identification
                // on; unchecking raises the handler that removes the warning limits tab.
                if (recalculateMetadata["identifyoutliers"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
                    chkIdentifyOutliers.Checked = true;
                else
                    chkIdentifyOutliers.Checked = false;
            }
            // Runs after identifyoutliers has been restored. It fills the limit controls only when
            // a warning limits matrix was loaded.
            LoadWarningLimits();
        }

        // update the settings strings
        private void UpdateDisplayInfo()
        {
            string algorithmused = string.Empty;
            // Power is tested first, then SVD split by the LAPACK box; with no algorithm button
            // checked the text stays empty.
            if (rbtnPower.Checked)
                algorithmused = "Power";
            else if (rbtnSVD.Checked && chkLapack.Checked)
                algorithmused = "SVD with Lapack";
            else if (rbtnSVD.Checked && !chkLapack.Checked)
                algorithmused = "SVD";
            else if (rbtnNipals.Checked)
                algorithmused = "NIPALS";

            string rotationmethod = string.Empty;
            if (rbtnNone.Checked)
                rotationmethod = "None";
            else if (rbtnVarimax.Checked)
                rotationmethod = "Varimax";
            else if (rbtnQuartimax.Checked)
                rotationmethod = "Quartimax";
            else if (rbtnEquimax.Checked)
                rotationmethod = "Equimax";
            else if (rbtnParsimax.Checked)
                rotationmethod = "Parsimax";

            // Refreshed here so the summary shows the weights as they are now.
            xWeightsText = weightsControl.GetWeightsInfo();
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

            // Each line starts with two spaces and ends with a new line, for example "  Algorithm
            // used: NIPALS".
            string info = "  Algorithm used: "+algorithmused+Environment.NewLine;
            info += "  Rotation method: " + rotationmethod + Environment.NewLine;
            info += "  Validation: " + validation + Environment.NewLine;
            info += "  Weights: " + xWeightsText + Environment.NewLine;
            txtDisplayInfo.Text = info;
        }

        /// <summary>
        /// Loads only a matrix of exactly 14 x 1. NumericUpDown.Value throws
        /// ArgumentOutOfRangeException for a stored value outside a control's Minimum to Maximum.
        /// </summary>
        private void LoadWarningLimits()
        {
            if (warningLimits != null && warningLimits.GetSize(0) == 14 && warningLimits.GetSize(1) == 1)
            {
                // Rows 2, 3 and 6 are not read back.
                nupdnLeverageLimit.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 0, 0 }));
                nupdnSampleOutlierLimitCal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 7, 0 }));
                nupdnSampleOutlierLimitVal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 8, 0 }));
                nupdnIndValOutCal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 12, 0 }));
                nupdnIndValOutVal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 13, 0 }));
                nupdnValOutLimCal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 9, 0 }));
                nupdnValOutLimVal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 10, 0 }));
                nupdnTotExplVar.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 5, 0 }));
                nupdnRatioCalToVal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 4, 0 }));
                nupdnRatioValToCal.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 11, 0 }));
                nupdnResVarIncLim.Value = Convert.ToDecimal(warningLimits.GetElement(new long[] { 1, 0 }));
            }
        }

        /// <summary>
        /// The 14 x 1 single-precision layout is shared with LoadWarningLimits. Row 0 is the
        /// leverage limit and 1 the residual variance increase. Row 4 is the
        /// calibrated-to-validated ratio and 5 the total explained variance. Rows 7/8 hold the
        /// sample outlier limits, 9/10 the variable outlier limits and 12/13 the individual value
        /// outliers, each as calibration/validation. Row 11 is the validated-to-calibrated ratio.
        /// Rows 2, 3 and 6 are set to -1. Moving a row breaks matrices saved in this layout.
        /// </summary>
        private void SetWarningLimitsMatrix()
        {
            if (chkIdentifyOutliers.Checked)
            {
                // An existing matrix, such as one restored from an earlier result, is overwritten
                // in place.
                if (warningLimits == null)
                {
                    // Single precision, so each decimal control value is cast to float below.
                    warningLimits = new Matrix("Warning Limits", DataType.SINGLE, new long[] { 14, 1 });
                }

                // Written in the same row order that LoadWarningLimits reads; the two must change
                // together.
                warningLimits.SetElement((float)nupdnLeverageLimit.Value, new long[] { 0, 0 });
                warningLimits.SetElement((float)nupdnSampleOutlierLimitCal.Value, new long[] { 7, 0 });
                warningLimits.SetElement((float)nupdnSampleOutlierLimitVal.Value, new long[] { 8, 0 });
                warningLimits.SetElement((float)nupdnIndValOutCal.Value, new long[] { 12, 0 });
                warningLimits.SetElement((float)nupdnIndValOutVal.Value, new long[] { 13, 0 });
                warningLimits.SetElement((float)nupdnValOutLimCal.Value, new long[] { 9, 0 });
                warningLimits.SetElement((float)nupdnValOutLimVal.Value, new long[] { 10, 0 });
                warningLimits.SetElement((float)nupdnTotExplVar.Value, new long[] { 5, 0 });
                warningLimits.SetElement((float)nupdnRatioCalToVal.Value, new long[] { 4, 0 });
                warningLimits.SetElement((float)nupdnRatioValToCal.Value, new long[] { 11, 0 });
                warningLimits.SetElement((float)nupdnResVarIncLim.Value, new long[] { 1, 0 });

                // Following have been in use for warnings, 
                // but moved to backend where they are calculated
                // always but only used when the identifyoutliers
                // parameter is true
                warningLimits.SetElement(-1, new long[] { 2, 0 });
                warningLimits.SetElement(-1, new long[] { 3, 0 });
                warningLimits.SetElement(-1, new long[] { 6, 0 });
                
            }
            else
                warningLimits = null;
        }

        #region Validation and Constraint Management
        /// <summary>
        /// Checks run in priority order, and each one runs only while hHnd is still null, so the
        /// first failing check decides which control shows the error. If hHnd is already set on
        /// entry, every check is skipped and the held error is shown again on that control. Callers
        /// clear hHnd first when the change they handle may have fixed it. OK stays disabled for as
        /// long as any error is held.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // The null selection check comes first, since every later check reads selectedMatrix.
            if (hHnd == null && selectedMatrix == null)
            {
                hHnd = dataSelector;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null && selectedMatrix.IsAllMissing())
            {
                hHnd = dataSelector;
                errorText = "The selection contains samples with all values missing";
            }
            else if (hHnd == null && validationType == ValidationType.Leverage && selectedMatrix.GetSize(0) < 2)
            {
                hHnd = dataSelector;
                errorText = "There are not enough samples in the selected sample set";
            }
            else
            {
                if (hHnd == null && (this.ValidationType == ValidationType.CrossVal || this.ValidationType == ValidationType.TestVal))
                {
                    if (selectedMatrix.GetSize(0) < 3)
                    {
                        hHnd = dataSelector;
                        errorText = "There are not enough samples in the selected sample set";
                    }
                }

                // Two variables are required, so a selection with one column fails here whatever
                // the validation type.
                if (hHnd == null && selectedMatrix.GetSize(1) < 2)
                {
                    hHnd = dataSelector;
                    errorText = "There should be at least 2 variables to\nperform Principal Component Analysis";
                }
                // in weights mode all variables can not be downweighted
                else if (hHnd == null && RecalcMode && weightsControl.IsAllDownweighted())
                {
                    hHnd = dataSelector;
                    errorText = "It's not possible to downweight all variables";
                }
                else
                {
                    // if algorithm is selected, but matrix contains missing values, give error message
                    if (hHnd == null)
                    {
                        // SVD and every rotation need complete data. The error goes on the control
                        // that triggered validation when that is SVD or a rotation button, and on
                        // the data selector otherwise.
                        if (rbtnSVD.Checked || rbtnVarimax.Checked || rbtnQuartimax.Checked || rbtnEquimax.Checked || rbtnParsimax.Checked)
                        {
                            if (Matrix.IsMissing(selectedMatrix))
                            {
                                if (control == rbtnSVD)
                                {
                                    hHnd = control;
                                    errorText = "Data contains missing values,\nchoose NIPALS method or Fill-Missing";
                                }
                                else if (control == rbtnVarimax || control == rbtnQuartimax || control == rbtnEquimax || control == rbtnParsimax)
                                {
                                    hHnd = control;
                                    errorText = "Data contains missing values,\nrotation can not be applied";
                                }
                                else
                                {
                                    hHnd = dataSelector;
                                    if (rbtnSVD.Checked)
                                        errorText = "Data contains missing values,\nchoose NIPALS method or Fill-Missing";
                                    else
                                        errorText = "Data contains missing values,\nrotation can not be applied";
                                }
                            }
                        }
                    }
                    // if svd and testset validation is selected with missing test set data, give an error
                    if (hHnd == null)
                    {
                        if (rbtnSVD.Checked && validationType == ValidationType.TestVal)
                        {
                            if (testMatrix == null || (testMatrix!=null && Matrix.IsMissing(testMatrix)))
                            {
                                if (control == rbtnSVD)
                                    hHnd = rbtnSVD;
                                else
                                    hHnd = testDataSelector;
                                
                                errorText = "Test set validation data contains missing values,\nchoose NIPALS method or Fill-Missing";
                            }
                        }
                    }
                    if (hHnd == null)
                    {
                        if (validationType == ValidationType.TestVal && testMatrix == null)
                        {
                            hHnd = testDataSelector;
                            errorText = "Test set validation data does not have\nenough samples/variables or all samples/variables\nhave been kept out";
                        }
                        else if (hHnd == null && validationType == ValidationType.TestVal && selectedMatrix.GetSize(1) != testMatrix.GetSize(1))
                        {
                            hHnd = testDataSelector;
                            errorText = "Ensure that the input matrix and \nthe test set validation matrix\nhave equal number of variables";
                        }
                    }
                }
            }
            if (hHnd != null)
            {
                // OK stays disabled until a later handler clears hHnd and all checks pass.
                btnOK.Enabled = false;
                this.unscTooltip.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                // Only a pass with no held error enables OK.
                btnOK.Enabled = true;
                hHnd = null;
            }
        }
        #endregion

        /// <summary>
        /// Writes two "KEY=value;" descriptions: originalRange numbers rows and variables as in the
        /// whole table, mappedRange as in the selected block. matrixIncluingKeepOuts must be set
        /// before this runs.
        /// </summary>
        private void CreateModelMetadata()
        {
            // Original
            string rows;
            // Sizes of the whole table, not of the selection.
            rows = originalMatrix.GetSize(0).ToString();
            string xs;
            xs = originalMatrix.GetSize(1).ToString();
            // Without a selected range the full extent is used, so a 50-row table gives "1-50".
            string rowRange = (dataSelector.SelectedRowRange == null ? string.Format("1-{0}", originalMatrix.GetSize(0)) : dataSelector.SelectedRowRange.Range);
            string xRange = (dataSelector.SelectedColumnRange == null ? string.Format("1-{0}", originalMatrix.GetSize(1)) : dataSelector.SelectedColumnRange.Range);

            // Keep-out masks in the table's numbering.
            string rowKoMask = originalMatrix.GetKeepOut(0);
            string xKoMask = originalMatrix.GetKeepOut(1);
            originalRange = new StringBuilder();
            originalRange.Append("ROWS=" + rows + ";");
            originalRange.Append("ROWRANGE=" + rowRange + ";");
            originalRange.Append("ROWKO=" + rowKoMask + ";");
            originalRange.Append("X=" + xs + ";");
            originalRange.Append("XRANGE=" + xRange + ";");
            originalRange.Append("XKO=" + xKoMask + ";");
            // The Y fields stay empty because PCA has no response matrix.
            originalRange.Append("Y=;");
            originalRange.Append("YRANGE=;");
            originalRange.Append("YKO=;");

            // mapped
            rows = matrixIncluingKeepOuts.GetSize(0).ToString();
            xs = matrixIncluingKeepOuts.GetSize(1).ToString();
            // Keep-out masks are remapped from table numbering into the selected range before the
            // ranges are rewritten as 1 to n.
            rowKoMask = RangeParserControl.GetMappedKeepOutRange(rowRange, rowKoMask);
            xKoMask = RangeParserControl.GetMappedKeepOutRange(xRange, xKoMask);
            rowRange = string.Format("1-{0}", matrixIncluingKeepOuts.GetSize(0));
            xRange = string.Format("1-{0}", matrixIncluingKeepOuts.GetSize(1));
            mappedRange = new StringBuilder();
            mappedRange.Append("ROWS=" + rows + ";");
            mappedRange.Append("ROWRANGE=" + rowRange + ";");
            mappedRange.Append("ROWKO=" + rowKoMask + ";");
            mappedRange.Append("X=" + xs + ";");
            mappedRange.Append("XRANGE=" + xRange + ";");
            mappedRange.Append("XKO=" + xKoMask + ";");
            mappedRange.Append("Y=;");
            mappedRange.Append("YRANGE=;");
            mappedRange.Append("YKO=;");
            // add keepout types
            matrixIncluingKeepOuts.AddKeepOut(rowKoMask, 0, false);
            matrixIncluingKeepOuts.AddKeepOut(xKoMask, 1, false);

        }

        /// <summary>
        /// Both builders stay null until OK runs CreateModelMetadata.
        /// </summary>
        public StringBuilder mappedRange;
        public StringBuilder originalRange;
        
        #region UserLog
        private string GetUserLogString()
        {
            string log = string.Empty;

            // Returns an empty log entry when nothing is selected.
            if (selectedMatrix == null)
                return string.Empty;
            string rowRangeName = string.Empty;
            string colRangeName = string.Empty;
            if (dataSelector.SelectedColumnRange != null)
                colRangeName = dataSelector.SelectedColumnRange.Name;
            if (dataSelector.SelectedRowRange != null)
                rowRangeName = dataSelector.SelectedRowRange.Name;

            // Names the selected ranges when there are any, and the matrix name otherwise.
            if (rowRangeName != string.Empty && colRangeName != string.Empty)
                log = log + "Applied PCA analysis on columnrange \"" + colRangeName + "\" and rowrange \"" + rowRangeName + "\"";
            else if (colRangeName != string.Empty && rowRangeName == string.Empty)
                log = log + "Applied PCA analysis on columnrange \"" + colRangeName + "\"";
            else if (colRangeName == string.Empty && rowRangeName != string.Empty)
                log = log + "Applied PCA analysis on rowrange \"" + rowRangeName + "\"";
            else
                log = log + "Applied PCA analysis on \"" + selectedMatrix.GetName() + "\"";
            // OK copies maxPCs before calling this; a column range named Vars with 4 PCs under
            // cross validation gives: Applied PCA analysis on columnrange "Vars";Number of PCs
            // :4;Validation type: Cross-Validation.
            log = log + ";Number of PCs :" + maxPCs.ToString();
            if (validationType == ValidationType.Leverage)
                log += ";Validation type : Leverage";
            else if (validationType == ValidationType.CrossVal)
                log += ";Validation type: Cross-Validation";
            else if (validationType == ValidationType.TestVal)
                log += ";Validation type: Test-set Validation";
            
            return log;
        }
        #endregion

		/// <summary>
		/// With HelpButton on, a click on the title bar help button arrives as WM_NCLBUTTONDOWN
		/// with hit-test HTHELP. Help opens directly, and returning skips the base handler, so the
		/// form does not enter context-help mode.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
			{
				ShowHelp();
				return;
			}
			// Every other message goes to the normal form processing.
			base.WndProc(ref m);
		}

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on the disposing path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Created in InitializeComponent with toolTipPCA added to it, so Dispose releases that
        /// tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblMaxComponents = new System.Windows.Forms.Label();
            this.chkCenter = new System.Windows.Forms.CheckBox();
            this.tabPCA = new System.Windows.Forms.TabControl();
            this.tpInputs = new System.Windows.Forms.TabPage();
            this.txtDisplayInfo = new System.Windows.Forms.TextBox();
            this.chkIdentifyOutliers = new System.Windows.Forms.CheckBox();
            this.dataSelector = new ELROTIA.Components.UnscDataSelector();
            this.nupdnMaxPCs = new ELROTIA.Interfaces.NumericControl();
            this.btnModView = new System.Windows.Forms.Button();
            this.tpWeights = new System.Windows.Forms.TabPage();
            this.btnWgtView = new System.Windows.Forms.Button();
            this.weightsControl = new ELROTIA.Components.WeightCtrl();
            this.tpValidation = new System.Windows.Forms.TabPage();
            this.grpUncertaintyTest = new System.Windows.Forms.GroupBox();
            this.rbtnNumPCs = new System.Windows.Forms.RadioButton();
            this.rbtnUseOptimalPC = new System.Windows.Forms.RadioButton();
            this.nupdnJKPC = new ELROTIA.Interfaces.NumericControl();
            this.chkUncertaintyTest = new System.Windows.Forms.CheckBox();
            this.testDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.btnSetupCV = new System.Windows.Forms.Button();
            this.btnValView = new System.Windows.Forms.Button();
            this.rbtnLeverageCorrection = new System.Windows.Forms.RadioButton();
            this.rbtnCross = new System.Windows.Forms.RadioButton();
            this.rbtnTestset = new System.Windows.Forms.RadioButton();
            this.tpRotation = new System.Windows.Forms.TabPage();
            this.rbtnNone = new System.Windows.Forms.RadioButton();
            this.rbtnParsimax = new System.Windows.Forms.RadioButton();
            this.rbtnEquimax = new System.Windows.Forms.RadioButton();
            this.rbtnQuartimax = new System.Windows.Forms.RadioButton();
            this.rbtnVarimax = new System.Windows.Forms.RadioButton();
            this.tpOutputs = new System.Windows.Forms.TabPage();
            this.lblCheckOutputs = new System.Windows.Forms.Label();
            this.chkOutputs = new System.Windows.Forms.CheckedListBox();
            this.tpAlgorithm = new System.Windows.Forms.TabPage();
            this.txtalgoinfo = new System.Windows.Forms.TextBox();
            this.labExtraInfo = new System.Windows.Forms.Label();
            this.rbtnNipals = new System.Windows.Forms.RadioButton();
            this.chkLapack = new System.Windows.Forms.CheckBox();
            this.rbtnSVD = new System.Windows.Forms.RadioButton();
            this.rbtnPower = new System.Windows.Forms.RadioButton();
            this.tpWarningLimits = new System.Windows.Forms.TabPage();
            this.btnWarningView = new System.Windows.Forms.Button();
            this.grpWarningLimits = new System.Windows.Forms.GroupBox();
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
            this.btnAutopretreatview = new System.Windows.Forms.Button();
            this.chkLstPretreatments = new System.Windows.Forms.CheckedListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTipPCA = new System.Windows.Forms.ToolTip(this.components);
            this.btnView = new System.Windows.Forms.Button();
            this.tabPCA.SuspendLayout();
            this.tpInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnMaxPCs)).BeginInit();
            this.tpWeights.SuspendLayout();
            this.tpValidation.SuspendLayout();
            this.grpUncertaintyTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnJKPC)).BeginInit();
            this.tpRotation.SuspendLayout();
            this.tpOutputs.SuspendLayout();
            this.tpAlgorithm.SuspendLayout();
            this.tpWarningLimits.SuspendLayout();
            this.grpWarningLimits.SuspendLayout();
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
            // btnOK
            // 
            this.btnOK.AccessibleDescription = "";
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(140, 379);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblMaxComponents
            // 
            this.lblMaxComponents.AutoSize = true;
            this.lblMaxComponents.Location = new System.Drawing.Point(10, 130);
            this.lblMaxComponents.Name = "lblMaxComponents";
            this.lblMaxComponents.Size = new System.Drawing.Size(112, 13);
            this.lblMaxComponents.TabIndex = 1;
            this.lblMaxComponents.Text = "Maximum components";
            // 
            // chkCenter
            // 
            this.chkCenter.AutoSize = true;
            this.chkCenter.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkCenter.Checked = true;
            this.chkCenter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCenter.Location = new System.Drawing.Point(13, 180);
            this.chkCenter.Name = "chkCenter";
            this.chkCenter.Size = new System.Drawing.Size(110, 17);
            this.chkCenter.TabIndex = 5;
            this.chkCenter.Text = "Mean center data";
            this.toolTipPCA.SetToolTip(this.chkCenter, "Center the data");
            this.chkCenter.UseVisualStyleBackColor = true;
            this.chkCenter.CheckedChanged += new System.EventHandler(this.chkCenter_CheckedChanged);
            // 
            // tabPCA
            // 
            this.tabPCA.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPCA.Controls.Add(this.tpInputs);
            this.tabPCA.Controls.Add(this.tpWeights);
            this.tabPCA.Controls.Add(this.tpValidation);
            this.tabPCA.Controls.Add(this.tpRotation);
            this.tabPCA.Controls.Add(this.tpOutputs);
            this.tabPCA.Controls.Add(this.tpAlgorithm);
            this.tabPCA.Controls.Add(this.tpWarningLimits);
            this.tabPCA.Controls.Add(this.tpAutopretreatment);
            this.tabPCA.Location = new System.Drawing.Point(1, 1);
            this.tabPCA.Name = "tabPCA";
            this.tabPCA.SelectedIndex = 0;
            this.tabPCA.Size = new System.Drawing.Size(432, 372);
            this.tabPCA.TabIndex = 0;
            this.tabPCA.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabPCA_Selected);
            // 
            // tpInputs
            // 
            this.tpInputs.Controls.Add(this.txtDisplayInfo);
            this.tpInputs.Controls.Add(this.chkIdentifyOutliers);
            this.tpInputs.Controls.Add(this.dataSelector);
            this.tpInputs.Controls.Add(this.nupdnMaxPCs);
            this.tpInputs.Controls.Add(this.btnModView);
            this.tpInputs.Controls.Add(this.chkCenter);
            this.tpInputs.Controls.Add(this.lblMaxComponents);
            this.tpInputs.Location = new System.Drawing.Point(4, 22);
            this.tpInputs.Name = "tpInputs";
            this.tpInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tpInputs.Size = new System.Drawing.Size(424, 346);
            this.tpInputs.TabIndex = 0;
            this.tpInputs.Text = "Model Inputs";
            this.tpInputs.UseVisualStyleBackColor = true;
            // 
            // txtDisplayInfo
            // 
            this.txtDisplayInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDisplayInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtDisplayInfo.Location = new System.Drawing.Point(209, 130);
            this.txtDisplayInfo.Multiline = true;
            this.txtDisplayInfo.Name = "txtDisplayInfo";
            this.txtDisplayInfo.ReadOnly = true;
            this.txtDisplayInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDisplayInfo.Size = new System.Drawing.Size(201, 98);
            this.txtDisplayInfo.TabIndex = 3;
            // 
            // chkIdentifyOutliers
            // 
            this.chkIdentifyOutliers.AutoSize = true;
            this.chkIdentifyOutliers.Location = new System.Drawing.Point(13, 153);
            this.chkIdentifyOutliers.Name = "chkIdentifyOutliers";
            this.chkIdentifyOutliers.Size = new System.Drawing.Size(96, 17);
            this.chkIdentifyOutliers.TabIndex = 4;
            this.chkIdentifyOutliers.Text = "Identify outliers";
            this.chkIdentifyOutliers.UseVisualStyleBackColor = true;
            // 
            // dataSelector
            // 
            this.dataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelector.EnableColumnRange = true;
            this.dataSelector.EnableMatrix = true;
            this.dataSelector.EnableRowRange = true;
            this.dataSelector.GroupText = "Data";
            this.dataSelector.IsExpertMode = false;
            this.dataSelector.KOVisible = true;
            this.dataSelector.Location = new System.Drawing.Point(10, 15);
            this.dataSelector.Name = "dataSelector";
            this.dataSelector.SelectedColumnRange = null;
            this.dataSelector.SelectedRowRange = null;
            this.dataSelector.Size = new System.Drawing.Size(400, 90);
            this.dataSelector.TabIndex = 0;
            // 
            // nupdnMaxPCs
            // 
            this.nupdnMaxPCs.Location = new System.Drawing.Point(127, 130);
            this.nupdnMaxPCs.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnMaxPCs.Name = "nupdnMaxPCs";
            this.nupdnMaxPCs.Size = new System.Drawing.Size(63, 20);
            this.nupdnMaxPCs.TabIndex = 2;
            this.nupdnMaxPCs.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.nupdnMaxPCs.ValueChanged += new System.EventHandler(this.numupMaxPCs_ValueChanged);
            // 
            // btnModView
            // 
            this.btnModView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnModView.Location = new System.Drawing.Point(381, 313);
            this.btnModView.Name = "btnModView";
            this.btnModView.Size = new System.Drawing.Size(29, 23);
            this.btnModView.TabIndex = 6;
            this.btnModView.Text = ">>";
            this.toolTipPCA.SetToolTip(this.btnModView, "Show advanced options");
            this.btnModView.UseVisualStyleBackColor = true;
            this.btnModView.Visible = false;
            this.btnModView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // tpWeights
            // 
            this.tpWeights.Controls.Add(this.btnWgtView);
            this.tpWeights.Controls.Add(this.weightsControl);
            this.tpWeights.Location = new System.Drawing.Point(4, 22);
            this.tpWeights.Name = "tpWeights";
            this.tpWeights.Padding = new System.Windows.Forms.Padding(3);
            this.tpWeights.Size = new System.Drawing.Size(424, 346);
            this.tpWeights.TabIndex = 5;
            this.tpWeights.Text = "Weights";
            this.tpWeights.UseVisualStyleBackColor = true;
            // 
            // btnWgtView
            // 
            this.btnWgtView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWgtView.Location = new System.Drawing.Point(381, 317);
            this.btnWgtView.Name = "btnWgtView";
            this.btnWgtView.Size = new System.Drawing.Size(29, 23);
            this.btnWgtView.TabIndex = 1;
            this.btnWgtView.Text = ">>";
            this.toolTipPCA.SetToolTip(this.btnWgtView, "Show advanced options");
            this.btnWgtView.UseVisualStyleBackColor = true;
            this.btnWgtView.Visible = false;
            this.btnWgtView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // weightsControl
            // 
            this.weightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.weightsControl.Location = new System.Drawing.Point(12, 11);
            this.weightsControl.Name = "weightsControl";
            this.weightsControl.Size = new System.Drawing.Size(400, 300);
            this.weightsControl.TabIndex = 0;
            // 
            // tpValidation
            // 
            this.tpValidation.Controls.Add(this.grpUncertaintyTest);
            this.tpValidation.Controls.Add(this.chkUncertaintyTest);
            this.tpValidation.Controls.Add(this.testDataSelector);
            this.tpValidation.Controls.Add(this.btnSetupCV);
            this.tpValidation.Controls.Add(this.btnValView);
            this.tpValidation.Controls.Add(this.rbtnLeverageCorrection);
            this.tpValidation.Controls.Add(this.rbtnCross);
            this.tpValidation.Controls.Add(this.rbtnTestset);
            this.tpValidation.Location = new System.Drawing.Point(4, 22);
            this.tpValidation.Name = "tpValidation";
            this.tpValidation.Padding = new System.Windows.Forms.Padding(3);
            this.tpValidation.Size = new System.Drawing.Size(424, 346);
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
            this.grpUncertaintyTest.Location = new System.Drawing.Point(147, 102);
            this.grpUncertaintyTest.Name = "grpUncertaintyTest";
            this.grpUncertaintyTest.Size = new System.Drawing.Size(265, 81);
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
            this.chkUncertaintyTest.Location = new System.Drawing.Point(32, 102);
            this.chkUncertaintyTest.Name = "chkUncertaintyTest";
            this.chkUncertaintyTest.Size = new System.Drawing.Size(100, 17);
            this.chkUncertaintyTest.TabIndex = 3;
            this.chkUncertaintyTest.Text = "&Uncertainty test";
            this.chkUncertaintyTest.UseVisualStyleBackColor = true;
            // 
            // testDataSelector
            // 
            this.testDataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.testDataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.testDataSelector.EnableColumnRange = true;
            this.testDataSelector.Enabled = false;
            this.testDataSelector.EnableMatrix = true;
            this.testDataSelector.EnableRowRange = true;
            this.testDataSelector.GroupText = "Data";
            this.testDataSelector.IsExpertMode = false;
            this.testDataSelector.KOVisible = true;
            this.testDataSelector.Location = new System.Drawing.Point(12, 209);
            this.testDataSelector.Name = "testDataSelector";
            this.testDataSelector.SelectedColumnRange = null;
            this.testDataSelector.SelectedRowRange = null;
            this.testDataSelector.Size = new System.Drawing.Size(400, 90);
            this.testDataSelector.TabIndex = 6;
            // 
            // btnSetupCV
            // 
            this.btnSetupCV.Location = new System.Drawing.Point(135, 62);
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
            this.btnValView.Location = new System.Drawing.Point(386, 312);
            this.btnValView.Name = "btnValView";
            this.btnValView.Size = new System.Drawing.Size(29, 23);
            this.btnValView.TabIndex = 7;
            this.btnValView.Text = ">>";
            this.toolTipPCA.SetToolTip(this.btnValView, "Show advanced options");
            this.btnValView.UseVisualStyleBackColor = true;
            this.btnValView.Visible = false;
            this.btnValView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // rbtnLeverageCorrection
            // 
            this.rbtnLeverageCorrection.AutoSize = true;
            this.rbtnLeverageCorrection.Location = new System.Drawing.Point(12, 20);
            this.rbtnLeverageCorrection.Name = "rbtnLeverageCorrection";
            this.rbtnLeverageCorrection.Size = new System.Drawing.Size(120, 17);
            this.rbtnLeverageCorrection.TabIndex = 0;
            this.rbtnLeverageCorrection.Text = "&Leverage correction";
            this.rbtnLeverageCorrection.UseVisualStyleBackColor = true;
            // 
            // rbtnCross
            // 
            this.rbtnCross.AutoSize = true;
            this.rbtnCross.Location = new System.Drawing.Point(12, 66);
            this.rbtnCross.Name = "rbtnCross";
            this.rbtnCross.Size = new System.Drawing.Size(99, 17);
            this.rbtnCross.TabIndex = 1;
            this.rbtnCross.Text = "&Cross validation";
            this.rbtnCross.UseVisualStyleBackColor = true;
            // 
            // rbtnTestset
            // 
            this.rbtnTestset.AutoSize = true;
            this.rbtnTestset.Location = new System.Drawing.Point(12, 187);
            this.rbtnTestset.Name = "rbtnTestset";
            this.rbtnTestset.Size = new System.Drawing.Size(76, 17);
            this.rbtnTestset.TabIndex = 5;
            this.rbtnTestset.Text = "&Test matrix";
            this.rbtnTestset.UseVisualStyleBackColor = true;
            // 
            // tpRotation
            // 
            this.tpRotation.Controls.Add(this.rbtnNone);
            this.tpRotation.Controls.Add(this.rbtnParsimax);
            this.tpRotation.Controls.Add(this.rbtnEquimax);
            this.tpRotation.Controls.Add(this.rbtnQuartimax);
            this.tpRotation.Controls.Add(this.rbtnVarimax);
            this.tpRotation.Location = new System.Drawing.Point(4, 22);
            this.tpRotation.Name = "tpRotation";
            this.tpRotation.Size = new System.Drawing.Size(424, 346);
            this.tpRotation.TabIndex = 4;
            this.tpRotation.Text = "Rotation ";
            this.tpRotation.UseVisualStyleBackColor = true;
            // 
            // rbtnNone
            // 
            this.rbtnNone.AutoSize = true;
            this.rbtnNone.Location = new System.Drawing.Point(45, 20);
            this.rbtnNone.Name = "rbtnNone";
            this.rbtnNone.Size = new System.Drawing.Size(51, 17);
            this.rbtnNone.TabIndex = 0;
            this.rbtnNone.Text = "None";
            this.rbtnNone.UseVisualStyleBackColor = true;
            // 
            // rbtnParsimax
            // 
            this.rbtnParsimax.AutoSize = true;
            this.rbtnParsimax.Location = new System.Drawing.Point(45, 160);
            this.rbtnParsimax.Name = "rbtnParsimax";
            this.rbtnParsimax.Size = new System.Drawing.Size(67, 17);
            this.rbtnParsimax.TabIndex = 4;
            this.rbtnParsimax.Text = "Parsimax";
            this.rbtnParsimax.UseVisualStyleBackColor = true;
            // 
            // rbtnEquimax
            // 
            this.rbtnEquimax.AutoSize = true;
            this.rbtnEquimax.Location = new System.Drawing.Point(45, 125);
            this.rbtnEquimax.Name = "rbtnEquimax";
            this.rbtnEquimax.Size = new System.Drawing.Size(65, 17);
            this.rbtnEquimax.TabIndex = 3;
            this.rbtnEquimax.Text = "Equimax";
            this.rbtnEquimax.UseVisualStyleBackColor = true;
            // 
            // rbtnQuartimax
            // 
            this.rbtnQuartimax.AutoSize = true;
            this.rbtnQuartimax.Location = new System.Drawing.Point(45, 90);
            this.rbtnQuartimax.Name = "rbtnQuartimax";
            this.rbtnQuartimax.Size = new System.Drawing.Size(72, 17);
            this.rbtnQuartimax.TabIndex = 2;
            this.rbtnQuartimax.Text = "Quartimax";
            this.rbtnQuartimax.UseVisualStyleBackColor = true;
            // 
            // rbtnVarimax
            // 
            this.rbtnVarimax.AutoSize = true;
            this.rbtnVarimax.Location = new System.Drawing.Point(45, 55);
            this.rbtnVarimax.Name = "rbtnVarimax";
            this.rbtnVarimax.Size = new System.Drawing.Size(62, 17);
            this.rbtnVarimax.TabIndex = 1;
            this.rbtnVarimax.Text = "Varimax";
            this.rbtnVarimax.UseVisualStyleBackColor = true;
            // 
            // tpOutputs
            // 
            this.tpOutputs.Controls.Add(this.lblCheckOutputs);
            this.tpOutputs.Controls.Add(this.chkOutputs);
            this.tpOutputs.Location = new System.Drawing.Point(4, 22);
            this.tpOutputs.Name = "tpOutputs";
            this.tpOutputs.Size = new System.Drawing.Size(424, 346);
            this.tpOutputs.TabIndex = 3;
            this.tpOutputs.Text = "Outputs";
            this.tpOutputs.UseVisualStyleBackColor = true;
            // 
            // lblCheckOutputs
            // 
            this.lblCheckOutputs.AutoSize = true;
            this.lblCheckOutputs.Location = new System.Drawing.Point(15, 24);
            this.lblCheckOutputs.Name = "lblCheckOutputs";
            this.lblCheckOutputs.Size = new System.Drawing.Size(233, 13);
            this.lblCheckOutputs.TabIndex = 0;
            this.lblCheckOutputs.Text = "Uncheck optional matrices to reduce model size";
            // 
            // chkOutputs
            // 
            this.chkOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkOutputs.CheckOnClick = true;
            this.chkOutputs.FormattingEnabled = true;
            this.chkOutputs.Location = new System.Drawing.Point(12, 60);
            this.chkOutputs.Name = "chkOutputs";
            this.chkOutputs.Size = new System.Drawing.Size(400, 244);
            this.chkOutputs.TabIndex = 1;
            this.toolTipPCA.SetToolTip(this.chkOutputs, "Matrices to include in model");
            this.chkOutputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemChecked);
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
            this.tpAlgorithm.Size = new System.Drawing.Size(424, 346);
            this.tpAlgorithm.TabIndex = 2;
            this.tpAlgorithm.Text = "Algorithm";
            this.tpAlgorithm.UseVisualStyleBackColor = true;
            // 
            // txtalgoinfo
            // 
            this.txtalgoinfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtalgoinfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtalgoinfo.Location = new System.Drawing.Point(12, 165);
            this.txtalgoinfo.Multiline = true;
            this.txtalgoinfo.Name = "txtalgoinfo";
            this.txtalgoinfo.ReadOnly = true;
            this.txtalgoinfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtalgoinfo.Size = new System.Drawing.Size(400, 150);
            this.txtalgoinfo.TabIndex = 6;
            // 
            // labExtraInfo
            // 
            this.labExtraInfo.AutoSize = true;
            this.labExtraInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labExtraInfo.Location = new System.Drawing.Point(23, 134);
            this.labExtraInfo.Name = "labExtraInfo";
            this.labExtraInfo.Size = new System.Drawing.Size(107, 13);
            this.labExtraInfo.TabIndex = 5;
            this.labExtraInfo.Text = "Additional information";
            // 
            // rbtnNipals
            // 
            this.rbtnNipals.AutoSize = true;
            this.rbtnNipals.Location = new System.Drawing.Point(24, 21);
            this.rbtnNipals.Name = "rbtnNipals";
            this.rbtnNipals.Size = new System.Drawing.Size(63, 17);
            this.rbtnNipals.TabIndex = 3;
            this.rbtnNipals.Text = "&NIPALS";
            this.toolTipPCA.SetToolTip(this.rbtnNipals, "This is an iterative algorithm and is suitable for computing a small number of components from large data");
            this.rbtnNipals.UseVisualStyleBackColor = true;
            // 
            // chkLapack
            // 
            this.chkLapack.AutoSize = true;
            this.chkLapack.Enabled = false;
            this.chkLapack.Location = new System.Drawing.Point(43, 76);
            this.chkLapack.Name = "chkLapack";
            this.chkLapack.Size = new System.Drawing.Size(89, 17);
            this.chkLapack.TabIndex = 2;
            this.chkLapack.Text = "Use &LAPACK";
            this.toolTipPCA.SetToolTip(this.chkLapack, "Use the LAPACK library to compute SVD");
            this.chkLapack.UseVisualStyleBackColor = true;
            // 
            // rbtnSVD
            // 
            this.rbtnSVD.AutoSize = true;
            this.rbtnSVD.Location = new System.Drawing.Point(24, 53);
            this.rbtnSVD.Name = "rbtnSVD";
            this.rbtnSVD.Size = new System.Drawing.Size(166, 17);
            this.rbtnSVD.TabIndex = 1;
            this.rbtnSVD.Text = "&Singular Value Decomposition";
            this.toolTipPCA.SetToolTip(this.rbtnSVD, "The SVD algorithm is more accurate but computes all the components and is not sui" +
                    "table for large data");
            this.rbtnSVD.UseVisualStyleBackColor = true;
            // 
            // rbtnPower
            // 
            this.rbtnPower.AutoSize = true;
            this.rbtnPower.Location = new System.Drawing.Point(24, 99);
            this.rbtnPower.Name = "rbtnPower";
            this.rbtnPower.Size = new System.Drawing.Size(158, 17);
            this.rbtnPower.TabIndex = 0;
            this.rbtnPower.Text = "&Power method with deflation";
            this.toolTipPCA.SetToolTip(this.rbtnPower, "This is an iterative algorithm and is suitable for computing a small number of co" +
                    "mponents from large data");
            this.rbtnPower.UseVisualStyleBackColor = true;
            this.rbtnPower.Visible = false;
            // 
            // tpWarningLimits
            // 
            this.tpWarningLimits.Controls.Add(this.btnWarningView);
            this.tpWarningLimits.Controls.Add(this.grpWarningLimits);
            this.tpWarningLimits.Location = new System.Drawing.Point(4, 22);
            this.tpWarningLimits.Name = "tpWarningLimits";
            this.tpWarningLimits.Padding = new System.Windows.Forms.Padding(3);
            this.tpWarningLimits.Size = new System.Drawing.Size(424, 346);
            this.tpWarningLimits.TabIndex = 6;
            this.tpWarningLimits.Text = "Warning Limits";
            this.tpWarningLimits.UseVisualStyleBackColor = true;
            // 
            // btnWarningView
            // 
            this.btnWarningView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWarningView.Location = new System.Drawing.Point(386, 320);
            this.btnWarningView.Name = "btnWarningView";
            this.btnWarningView.Size = new System.Drawing.Size(29, 23);
            this.btnWarningView.TabIndex = 2;
            this.btnWarningView.Text = ">>";
            this.toolTipPCA.SetToolTip(this.btnWarningView, "Show advanced options");
            this.btnWarningView.UseVisualStyleBackColor = true;
            this.btnWarningView.Visible = false;
            this.btnWarningView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // grpWarningLimits
            // 
            this.grpWarningLimits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpWarningLimits.Controls.Add(this.nupdnResVarIncLim);
            this.grpWarningLimits.Controls.Add(this.nupdnRatioValToCal);
            this.grpWarningLimits.Controls.Add(this.nupdnRatioCalToVal);
            this.grpWarningLimits.Controls.Add(this.nupdnTotExplVar);
            this.grpWarningLimits.Controls.Add(this.nupdnValOutLimVal);
            this.grpWarningLimits.Controls.Add(this.nupdnValOutLimCal);
            this.grpWarningLimits.Controls.Add(this.nupdnIndValOutVal);
            this.grpWarningLimits.Controls.Add(this.nupdnIndValOutCal);
            this.grpWarningLimits.Controls.Add(this.nupdnSampleOutlierLimitVal);
            this.grpWarningLimits.Controls.Add(this.nupdnSampleOutlierLimitCal);
            this.grpWarningLimits.Controls.Add(this.nupdnLeverageLimit);
            this.grpWarningLimits.Controls.Add(this.lblSampleOutlierLimitCal);
            this.grpWarningLimits.Controls.Add(this.lblResVarIncLim);
            this.grpWarningLimits.Controls.Add(this.lblRatioValToCal);
            this.grpWarningLimits.Controls.Add(this.lblRatioCalToVal);
            this.grpWarningLimits.Controls.Add(this.lblTotExplVar);
            this.grpWarningLimits.Controls.Add(this.lblValOutLimVal);
            this.grpWarningLimits.Controls.Add(this.lblValOutLimCal);
            this.grpWarningLimits.Controls.Add(this.lblIndValOutVal);
            this.grpWarningLimits.Controls.Add(this.lblIndValOutCal);
            this.grpWarningLimits.Controls.Add(this.lblSampleOutlierLimitVal);
            this.grpWarningLimits.Controls.Add(this.lblLeverageLimit);
            this.grpWarningLimits.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpWarningLimits.Location = new System.Drawing.Point(12, 2);
            this.grpWarningLimits.Name = "grpWarningLimits";
            this.grpWarningLimits.Size = new System.Drawing.Size(400, 315);
            this.grpWarningLimits.TabIndex = 0;
            this.grpWarningLimits.TabStop = false;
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
            this.nupdnResVarIncLim.Location = new System.Drawing.Point(311, 287);
            this.nupdnResVarIncLim.Maximum = new decimal(new int[] {
            150,
            0,
            0,
            65536});
            this.nupdnResVarIncLim.Name = "nupdnResVarIncLim";
            this.nupdnResVarIncLim.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnRatioValToCal.Location = new System.Drawing.Point(311, 260);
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
            this.nupdnRatioValToCal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnRatioCalToVal.Location = new System.Drawing.Point(311, 233);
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
            this.nupdnRatioCalToVal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnTotExplVar.Location = new System.Drawing.Point(311, 206);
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
            this.nupdnTotExplVar.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnValOutLimVal.Location = new System.Drawing.Point(311, 179);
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
            this.nupdnValOutLimVal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnValOutLimCal.Location = new System.Drawing.Point(311, 152);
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
            this.nupdnValOutLimCal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnIndValOutVal.Location = new System.Drawing.Point(311, 125);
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
            this.nupdnIndValOutVal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnIndValOutCal.Location = new System.Drawing.Point(311, 98);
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
            this.nupdnIndValOutCal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnSampleOutlierLimitVal.Location = new System.Drawing.Point(311, 72);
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
            this.nupdnSampleOutlierLimitVal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnSampleOutlierLimitCal.Location = new System.Drawing.Point(311, 44);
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
            this.nupdnSampleOutlierLimitCal.Size = new System.Drawing.Size(59, 20);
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
            this.nupdnLeverageLimit.Location = new System.Drawing.Point(311, 17);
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
            this.nupdnLeverageLimit.Size = new System.Drawing.Size(59, 20);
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
            this.lblSampleOutlierLimitCal.Location = new System.Drawing.Point(20, 48);
            this.lblSampleOutlierLimitCal.Name = "lblSampleOutlierLimitCal";
            this.lblSampleOutlierLimitCal.Size = new System.Drawing.Size(157, 13);
            this.lblSampleOutlierLimitCal.TabIndex = 2;
            this.lblSampleOutlierLimitCal.Text = "Sample Outlier Limit, Calibration:";
            // 
            // lblResVarIncLim
            // 
            this.lblResVarIncLim.AutoSize = true;
            this.lblResVarIncLim.Location = new System.Drawing.Point(20, 291);
            this.lblResVarIncLim.Name = "lblResVarIncLim";
            this.lblResVarIncLim.Size = new System.Drawing.Size(181, 13);
            this.lblResVarIncLim.TabIndex = 20;
            this.lblResVarIncLim.Text = "Residual Variance Increase Limit (%):";
            // 
            // lblRatioValToCal
            // 
            this.lblRatioValToCal.AutoSize = true;
            this.lblRatioValToCal.Location = new System.Drawing.Point(20, 264);
            this.lblRatioValToCal.Name = "lblRatioValToCal";
            this.lblRatioValToCal.Size = new System.Drawing.Size(245, 13);
            this.lblRatioValToCal.TabIndex = 18;
            this.lblRatioValToCal.Text = "Ratio of Validated to Calibrated Residual Variance:";
            // 
            // lblRatioCalToVal
            // 
            this.lblRatioCalToVal.AutoSize = true;
            this.lblRatioCalToVal.Location = new System.Drawing.Point(20, 237);
            this.lblRatioCalToVal.Name = "lblRatioCalToVal";
            this.lblRatioCalToVal.Size = new System.Drawing.Size(245, 13);
            this.lblRatioCalToVal.TabIndex = 16;
            this.lblRatioCalToVal.Text = "Ratio of Calibrated to Validated Residual Variance:";
            // 
            // lblTotExplVar
            // 
            this.lblTotExplVar.AutoSize = true;
            this.lblTotExplVar.Location = new System.Drawing.Point(20, 210);
            this.lblTotExplVar.Name = "lblTotExplVar";
            this.lblTotExplVar.Size = new System.Drawing.Size(145, 13);
            this.lblTotExplVar.TabIndex = 14;
            this.lblTotExplVar.Text = "Total Explained Variance (%):";
            // 
            // lblValOutLimVal
            // 
            this.lblValOutLimVal.AutoSize = true;
            this.lblValOutLimVal.Location = new System.Drawing.Point(20, 183);
            this.lblValOutLimVal.Name = "lblValOutLimVal";
            this.lblValOutLimVal.Size = new System.Drawing.Size(157, 13);
            this.lblValOutLimVal.TabIndex = 12;
            this.lblValOutLimVal.Text = "Variable Outlier Limit, Validation:";
            // 
            // lblValOutLimCal
            // 
            this.lblValOutLimCal.AutoSize = true;
            this.lblValOutLimCal.Location = new System.Drawing.Point(20, 156);
            this.lblValOutLimCal.Name = "lblValOutLimCal";
            this.lblValOutLimCal.Size = new System.Drawing.Size(160, 13);
            this.lblValOutLimCal.TabIndex = 10;
            this.lblValOutLimCal.Text = "Variable Outlier Limit, Calibration:";
            // 
            // lblIndValOutVal
            // 
            this.lblIndValOutVal.AutoSize = true;
            this.lblIndValOutVal.Location = new System.Drawing.Point(20, 129);
            this.lblIndValOutVal.Name = "lblIndValOutVal";
            this.lblIndValOutVal.Size = new System.Drawing.Size(170, 13);
            this.lblIndValOutVal.TabIndex = 8;
            this.lblIndValOutVal.Text = "Individual Value Outlier, Validation:";
            // 
            // lblIndValOutCal
            // 
            this.lblIndValOutCal.AutoSize = true;
            this.lblIndValOutCal.Location = new System.Drawing.Point(20, 102);
            this.lblIndValOutCal.Name = "lblIndValOutCal";
            this.lblIndValOutCal.Size = new System.Drawing.Size(173, 13);
            this.lblIndValOutCal.TabIndex = 6;
            this.lblIndValOutCal.Text = "Individual Value Outlier, Calibration:";
            // 
            // lblSampleOutlierLimitVal
            // 
            this.lblSampleOutlierLimitVal.AutoSize = true;
            this.lblSampleOutlierLimitVal.Enabled = false;
            this.lblSampleOutlierLimitVal.Location = new System.Drawing.Point(20, 75);
            this.lblSampleOutlierLimitVal.Name = "lblSampleOutlierLimitVal";
            this.lblSampleOutlierLimitVal.Size = new System.Drawing.Size(151, 13);
            this.lblSampleOutlierLimitVal.TabIndex = 4;
            this.lblSampleOutlierLimitVal.Text = "Sample Outlier Limit, Validation";
            // 
            // lblLeverageLimit
            // 
            this.lblLeverageLimit.AutoSize = true;
            this.lblLeverageLimit.Location = new System.Drawing.Point(20, 21);
            this.lblLeverageLimit.Name = "lblLeverageLimit";
            this.lblLeverageLimit.Size = new System.Drawing.Size(79, 13);
            this.lblLeverageLimit.TabIndex = 0;
            this.lblLeverageLimit.Text = "Leverage Limit:";
            // 
            // tpAutopretreatment
            // 
            this.tpAutopretreatment.Controls.Add(this.chkAll);
            this.tpAutopretreatment.Controls.Add(this.lblAuto);
            this.tpAutopretreatment.Controls.Add(this.btnAutopretreatview);
            this.tpAutopretreatment.Controls.Add(this.chkLstPretreatments);
            this.tpAutopretreatment.Location = new System.Drawing.Point(4, 22);
            this.tpAutopretreatment.Name = "tpAutopretreatment";
            this.tpAutopretreatment.Padding = new System.Windows.Forms.Padding(3);
            this.tpAutopretreatment.Size = new System.Drawing.Size(424, 346);
            this.tpAutopretreatment.TabIndex = 7;
            this.tpAutopretreatment.Text = "Autopretreatment";
            this.tpAutopretreatment.UseVisualStyleBackColor = true;
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new System.Drawing.Point(10, 47);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(71, 17);
            this.chkAll.TabIndex = 5;
            this.chkAll.Text = "Check All";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // lblAuto
            // 
            this.lblAuto.AutoSize = true;
            this.lblAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuto.Location = new System.Drawing.Point(7, 14);
            this.lblAuto.Name = "lblAuto";
            this.lblAuto.Size = new System.Drawing.Size(377, 26);
            this.lblAuto.TabIndex = 0;
            this.lblAuto.Text = "The selected transformations will be used for autopretreatment in Classification,\r" +
                "\nPrediction and Sample Projection analyses.";
            // 
            // btnAutopretreatview
            // 
            this.btnAutopretreatview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAutopretreatview.Location = new System.Drawing.Point(386, 320);
            this.btnAutopretreatview.Name = "btnAutopretreatview";
            this.btnAutopretreatview.Size = new System.Drawing.Size(29, 23);
            this.btnAutopretreatview.TabIndex = 2;
            this.btnAutopretreatview.Text = ">>";
            this.toolTipPCA.SetToolTip(this.btnAutopretreatview, "Show advanced options");
            this.btnAutopretreatview.UseVisualStyleBackColor = true;
            this.btnAutopretreatview.Visible = false;
            this.btnAutopretreatview.Click += new System.EventHandler(this.OnViewClick);
            // 
            // chkLstPretreatments
            // 
            this.chkLstPretreatments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkLstPretreatments.CheckOnClick = true;
            this.chkLstPretreatments.FormattingEnabled = true;
            this.chkLstPretreatments.HorizontalScrollbar = true;
            this.chkLstPretreatments.Location = new System.Drawing.Point(7, 70);
            this.chkLstPretreatments.Name = "chkLstPretreatments";
            this.chkLstPretreatments.Size = new System.Drawing.Size(408, 244);
            this.chkLstPretreatments.TabIndex = 1;
            this.chkLstPretreatments.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkLstPretreatments_ItemCheck);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "";
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 379);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // toolTipPCA
            // 
            this.toolTipPCA.IsBalloon = true;
            this.toolTipPCA.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTipPCA.ToolTipTitle = "PCA";
            // 
            // btnView
            // 
            this.btnView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnView.Location = new System.Drawing.Point(388, 379);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(29, 25);
            this.btnView.TabIndex = 7;
            this.btnView.Text = ">>";
            this.toolTipPCA.SetToolTip(this.btnView, "Show advanced options");
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Visible = false;
            this.btnView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // PCADialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 415);
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabPCA);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 442);
            this.Name = "PCADialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Principal Component Analysis";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tabPCA.ResumeLayout(false);
            this.tpInputs.ResumeLayout(false);
            this.tpInputs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnMaxPCs)).EndInit();
            this.tpWeights.ResumeLayout(false);
            this.tpValidation.ResumeLayout(false);
            this.tpValidation.PerformLayout();
            this.grpUncertaintyTest.ResumeLayout(false);
            this.grpUncertaintyTest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnJKPC)).EndInit();
            this.tpRotation.ResumeLayout(false);
            this.tpRotation.PerformLayout();
            this.tpOutputs.ResumeLayout(false);
            this.tpOutputs.PerformLayout();
            this.tpAlgorithm.ResumeLayout(false);
            this.tpAlgorithm.PerformLayout();
            this.tpWarningLimits.ResumeLayout(false);
            this.grpWarningLimits.ResumeLayout(false);
            this.grpWarningLimits.PerformLayout();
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
