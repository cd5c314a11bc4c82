/*
 * Builds the settings for a multiple linear regression run from four data selectors (model X and
 * Y, test X and Y). Each selection change is trimmed with automatic keep-outs into working
 * matrices, shared with matching selectors, and then checked by ValidateUserInput, which enables
 * OK or pins an error tooltip to one control through hHnd. The constructor sets defaults; OnLoad
 * then wires the change handlers; OnShown loads data (fresh, or in RecalcMode from a stored result
 * and its metadata) and clears loadingTime so that later events validate. btnOk_Click turns the
 * controls into public matrices, weights, warning limits, pretreatment indices and range strings
 * for the caller to read after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Globalization;

using ELROTIA.Components;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    public partial class MLRDialog : Form
    {
        /// <summary>
        /// Upper bound on the cross-validation segment count that CreateSegmentMatrix picks by
        /// default. With 50 usable rows it picks 20 Random segments; with 12 rows it picks 12
        /// segments of type Full.
        /// </summary>
        private const int MAXSEGMENT = 20;
        /// <summary>
        /// Hit-test code Windows sends with a non-client click on the caption Help button, which
        /// exists because HelpButton is set on this form.
        /// </summary>
        private const int HTHELP = 21;
        /// <summary>
        /// WM_NCLBUTTONDOWN (0xA1), the Windows message for a left click in the non-client area;
        /// WndProc pairs it with HTHELP to catch the Help button.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 161;

        // members
        private IApplication app;
        /// <summary>
        /// Mirrors chkLapack through OnCheckLapack; public so it can be read once the dialog
        /// returns.
        /// </summary>
        public bool useLapack;
        /// <summary>
        /// Assigned only from the cross-validation setup dialog's SegmentCount; CreateSegmentMatrix
        /// sizes segments from the segment field instead.
        /// </summary>
        private int segmentCount;
        /// <summary>
        /// Segment count handed to CreateSegment. Zero means CreateSegmentMatrix picks a default
        /// from the row count. The Segment property setter writes it.
        /// </summary>
        private int segment;
        /// <summary>
        /// When true, OnShown rebuilds every control from a stored result instead of the selectors'
        /// current data. recalculateMetadata must then hold an "internalname" entry, or the
        /// dictionary indexer throws.
        /// </summary>
        public bool RecalcMode;
        /// <summary>
        /// Set by the caller for recalculation. Near the end of OnShown it is replaced with the
        /// stored result's full metadata, so SetPreviousSettings and LoadPretreatments read the
        /// result's values, not the caller's dictionary.
        /// </summary>
        public Dictionary<string, string> recalculateMetadata;
        /// <summary>
        /// Integer form of chkIntercept (1 checked, 0 unchecked), written only in btnOk_Click.
        /// </summary>
        public int withIntercept = 1;
        /// <summary>
        /// The default matches combo index 3 (".05") chosen in the constructor. btnOk_Click
        /// overwrites it by parsing the selected item.
        /// </summary>
        public float alpha = 0.05f;
        /// <summary>
        /// Refreshed by UpdateDisplayInfo and again on OK from the weight control's summary text.
        /// </summary>
        public string xWeightsText = string.Empty;
        public string yWeightsText = string.Empty;
        
        /// <summary>
        /// May be replaced by CreateSegmentMatrix, the setup dialog, the CrossValType setter or
        /// SetPreviousSettings.
        /// </summary>
        private CrossValidationType crossValidationType = CrossValidationType.Random;
        /// <summary>
        /// Range string of the checked pretreatment indices, captured on OK by
        /// GetRegisteredPretreatments.
        /// </summary>
        private string registeredPretreatments = string.Empty;

        /// <summary>
        /// The constructor checks the leverage button before OnLoad attaches
        /// OnLeverageCorrectionChecked. This field therefore keeps its default enum value until a
        /// radio handler or SetPreviousSettings assigns it.
        /// </summary>
        private ValidationType validationType;
        /// <summary>
        /// Working X after row and column automatic keep-outs have been removed. It is null when
        /// nothing is selected or every sample is kept out. Almost every check in ValidateUserInput
        /// reads its size.
        /// </summary>
        private IMatrix selectedX;
        /// <summary>
        /// The full matrix behind the X selector. Reference comparison against the other selectors'
        /// matrices decides whether ranges are shared.
        /// </summary>
        private IMatrix originalX;
        /// <summary>
        /// Working Y, trimmed the same way as selectedX.
        /// </summary>
        private IMatrix selectedY;
        private IMatrix originalY;
        /// <summary>
        /// Set on OK to the X selection with its keep-outs still in place; CreateModelMetadata then
        /// adds the mapped keep-outs to it.
        /// </summary>
        private IMatrix xIncluingKeepOuts;
        /// <summary>
        /// Y counterpart of xIncluingKeepOuts. CreateModelMetadata reads its column count, so it
        /// must be assigned first.
        /// </summary>
        private IMatrix yIncluingKeepOuts;
        /// <summary>
        /// One row per segment; the Segment getter returns its row count. On OK it is cleared for
        /// leverage and test-set validation.
        /// </summary>
        private IMatrix segmentMatrix;
        /// <summary>
        /// Trimmed test-set predictors. It is only filled while test validation is active or in
        /// recalculation, and cleared on OK for cross validation.
        /// </summary>
        private IMatrix testXMatrix;
        private IMatrix testYMatrix;
        /// <summary>
        /// Weights produced by the weight control's Compute on OK; xWgtValues holds the raw weight
        /// settings used to restore the control.
        /// </summary>
        private IMatrix xWeights;
        private IMatrix yWeights;
        private IMatrix xWgtValues;
        private IMatrix yWgtValues;
        /// <summary>
        /// A 14 by 1 column that SetWarningLimitsMatrix fills. It is null when outlier
        /// identification is off at OK, and it may be preloaded from a stored result.
        /// </summary>
        private IMatrix warningLimits;

        /// <summary>
        /// Shows the validation error balloon next to whichever control hHnd points at.
        /// </summary>
        private TooltipCtrl unscTooltip = new TooltipCtrl();
        /// <summary>
        /// True until OnShown finishes loading. The change handlers skip validation while it is
        /// set, so events raised by the initial SetMatrix calls and SetPreviousSettings do not pop
        /// error tooltips.
        /// </summary>
        private bool loadingTime = true;
        /// <summary>
        /// Control the current validation error is attached to, or null when the inputs passed.
        /// ValidateUserInput runs no checks while it is non-null, so handlers clear it before they
        /// want a full recheck.
        /// </summary>
        private Control hHnd;
        /// <summary>
        /// Message shown with the tooltip; kept so a later ValidateUserInput call with hHnd still
        /// set can show the same error again.
        /// </summary>
        private string errorText = string.Empty;

        // matrix ranges
        public StringBuilder mappedRange;
        /// <summary>
        /// originalRange and mappedRange are built by CreateModelMetadata as "KEY=value;" strings
        /// describing rows, X and Y in original-matrix and selection coordinates.
        /// </summary>
        public StringBuilder originalRange;

        #region Form methods
        /// <summary>
        /// InitializeComponent must run first because every control used below is created there.
        /// Defaults are set before OnLoad attaches the change handlers, so they raise no
        /// validation. The same applies to chkIdentifyOutliers: the Warning Limits page stays in
        /// the tab control.
        /// </summary>
        public MLRDialog(IApplication app)
        {
            InitializeComponent();
            this.app = app;
            // Registers the dialog with the application's settings store; the rest of this
            // pipeline is outside this class.
            SettingsSaver.Register(this, this.app);
            
            // set defaults
            this.rbtnLeverageCorrection.Checked = true;
            
            // Fills the Algorithm page description for algorithm 0, which shares the QR text with
            // algorithm 1.
            SetAlgorithmInfo(0);

            // Fills the Outputs list; its first item is locked by OnItemCheck.
            AddOutputs();

            // Index 3 is ".05", matching the alpha field's default.
            cmbSigLevel.SelectedIndex = 3;
            chkIdentifyOutliers.Checked = true;
            chkIntercept.Checked = true;
        }

        /// <summary>
        /// Runs before OnShown. The selectors need the application before any matrix is read from
        /// them.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            this.dataSelectorX.Initialize(app);
            this.dataSelectorY.Initialize(app);
            this.dataSelectorXTest.Initialize(app);
            this.dataSelectorYTest.Initialize(app);

            // Range handlers are attached here rather than in the constructor, so selector setup
            // in the constructor raises none of them.
            this.dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
            this.dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
            this.dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
            this.dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);

            // From here on, checking a validation radio button updates validationType and
            // revalidates once loadingTime is false.
            this.rbtnLeverageCorrection.CheckedChanged += new EventHandler(OnLeverageCorrectionChecked);
            this.rbtnCross.CheckedChanged += new EventHandler(OnCrossValidationChecked);
            this.rbtnTestset.CheckedChanged += new EventHandler(OnTestMatrixChecked);
            this.chkLapack.CheckedChanged += new EventHandler(OnCheckLapack);

            // Shows or hides the Warning Limits page as outlier identification is toggled.
            chkIdentifyOutliers.CheckedChanged += new EventHandler(chkIssueWarnings_CheckedChanged);
            chkIntercept.CheckedChanged += new EventHandler(chkIntercept_CheckedChanged);
            // Weight changes only trigger revalidation in RecalcMode; see
            // xWeightsControl_WeightsUpdated.
            xWeightsControl.WeightsUpdated += new EventHandler(xWeightsControl_WeightsUpdated);
            yWeightsControl.WeightsUpdated += new EventHandler(yWeightsControl_WeightsUpdated);
        }

        /// <summary>
        /// Runs once the form is visible, after OnLoad. It loads the matrices, sets loadingTime to
        /// false and performs the first validation.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // The Outputs and Algorithm pages start hidden. OnViewClick can bring back only the
            // Algorithm page, and only when lapack.dll exists.
            this.tabMLR.Controls.Remove(this.tpOutput);
            this.tabMLR.Controls.Remove(this.tpAlgorithm);

            // Without lapack.dll beside the application, every ">>" toggle button is hidden, so
            // the Algorithm page cannot be reached.
            if (!File.Exists(app.GetPath() + "\\lapack.dll"))
            {
                this.tabMLR.TabPages.Remove(this.tpAlgorithm);
                this.btnModView.Visible = false;
                this.btnXWgtView.Visible = false;
                this.btnYWgtView.Visible = false;
                this.btnValView.Visible = false;
                this.btnWarninglimitView.Visible = false;
            }

            // Recalculation path: rebuild selectors, weights, segments and warning limits from the
            // stored result named in the metadata.
            if (this.RecalcMode)
            {
                // The indexer throws KeyNotFoundException if "internalname" is absent; the other
                // keys are checked with ContainsKey first.
                string internalName = this.recalculateMetadata["internalname"];
                IResult result = app.GetProject().GetResultByInternalName(internalName);

                // Only the exact, case-sensitive string "true" under "downweight" selects the
                // downweight path.
                bool down = false;
                if (this.recalculateMetadata.ContainsKey("downweight") &&
                    this.recalculateMetadata["downweight"] != null &&
                    this.recalculateMetadata["downweight"].Equals("true"))
                {
                    down = true;
                }

                // "x" and "y" are used without null checks, while the test matrices may be missing
                // and are checked below.
                IMatrix origInMat = result.GetMatrix("x");
                IMatrix origDepMat = result.GetMatrix("y");
                IMatrix tstInMat = result.GetMatrix("xtest");
                IMatrix tstDepMat = result.GetMatrix("ytest");

                // Clones with their ranges cleared, so the selectors show whole matrices and the
                // exclusions are carried by keep-outs alone.
                IMatrix modelInMatrix = origInMat.Clone();
                modelInMatrix.ClearColumnRange();
                modelInMatrix.ClearRowRange();

                IMatrix modelDepMatrix = origDepMat.Clone();
                modelDepMatrix.ClearColumnRange();
                modelDepMatrix.ClearRowRange();

                // When exclusions were keep-outs, "samples" becomes row keep-outs (dimension 0) on
                // both X and Y, and "xvars"/"yvars" become column keep-outs (dimension 1). In the
                // downweight case nothing is kept out; the weights are restored below instead.
                if (down == false)
                {
                    if (this.recalculateMetadata.ContainsKey("samples") &&
                           this.recalculateMetadata["samples"] != null &&
                           this.recalculateMetadata["samples"] != String.Empty)
                    {
                        modelInMatrix.AddKeepOut(this.recalculateMetadata["samples"], 0, true);
                        modelDepMatrix.AddKeepOut(this.recalculateMetadata["samples"], 0, true);
                    }

                    if (this.recalculateMetadata.ContainsKey("xvars") &&
                        this.recalculateMetadata["xvars"] != null &&
                        this.recalculateMetadata["xvars"] != String.Empty)
                    {
                        modelInMatrix.AddKeepOut(this.recalculateMetadata["xvars"], 1, true);
                    }

                    if (this.recalculateMetadata.ContainsKey("yvars") &&
                        this.recalculateMetadata["yvars"] != null &&
                        this.recalculateMetadata["yvars"] != String.Empty)
                    {
                        modelDepMatrix.AddKeepOut(this.recalculateMetadata["yvars"], 1, true);
                    }
                }

                // loadingTime is still true, so any range events raised here skip validation.
                dataSelectorX.SetMatrix(modelInMatrix);
                dataSelectorY.SetMatrix(modelDepMatrix);

                if (tstInMat != null)
                {
                    IMatrix tstInMatrix = tstInMat.Clone();
                    tstInMatrix.ClearColumnRange();
                    tstInMatrix.ClearRowRange();
                    dataSelectorXTest.SetMatrix(tstInMatrix);

                    // Test-set variables listed under "xorgvars" become column keep-outs on the
                    // test X clone, except in the downweight case.
                    if (down == false && this.recalculateMetadata.ContainsKey("xorgvars") &&
                        this.recalculateMetadata["xorgvars"] != null &&
                        this.recalculateMetadata["xorgvars"] != String.Empty)
                    {
                        tstInMatrix.AddKeepOut(this.recalculateMetadata["xorgvars"], 1, true);
                    }
                    
                }

                if (tstDepMat != null)
                {
                    IMatrix tstDepMatrix = tstDepMat.Clone();
                    tstDepMatrix.ClearColumnRange();
                    tstDepMatrix.ClearRowRange();
                    dataSelectorYTest.SetMatrix(tstDepMatrix);

                    if (down == false && this.recalculateMetadata.ContainsKey("yorgvars") &&
                        this.recalculateMetadata["yorgvars"] != null &&
                        this.recalculateMetadata["yorgvars"] != String.Empty)
                    {
                        tstDepMatrix.AddKeepOut(this.recalculateMetadata["yorgvars"], 1, true);
                    }
                }

                // The user may change ranges during recalculation but not swap the source
                // matrices. No new matrix ranges are created for any of the four selectors.
                dataSelectorX.EnableMatrix = false;
                dataSelectorY.EnableMatrix = false;
                dataSelectorX.ShouldCreateMatrixRange = false;
                dataSelectorY.ShouldCreateMatrixRange = false;
                dataSelectorXTest.ShouldCreateMatrixRange = false;
                dataSelectorYTest.ShouldCreateMatrixRange = false;

                // In this path the working matrices come straight from the selectors, without the
                // automatic keep-out trimming done in the fresh path.
                this.originalX = dataSelectorX.GetMatrix();
                this.selectedX = dataSelectorX.GetSelectedMatrix();
                this.originalY = dataSelectorY.GetMatrix();
                this.selectedY = dataSelectorY.GetSelectedMatrix();
                this.testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                this.testYMatrix = dataSelectorYTest.GetSelectedMatrix();

                // A stored segment matrix is cloned after FileNode is cleared; CreateSegmentMatrix
                // later takes its row count as the segment count.
                IMatrix segMatrix = result.GetMatrix("segments");
                if (segMatrix != null)
                {
                    segMatrix.FileNode = false;
                    this.segmentMatrix = segMatrix.Clone();
                }

                // The weight controls need the application before weight values or matrices are
                // assigned.
                xWeightsControl.InitializeApp(app);
                yWeightsControl.InitializeApp(app);

                IMatrix originalXWgtVals = result.GetMatrix("xweightvalues");
                IMatrix originalYWgtVals = result.GetMatrix("yweightvalues");

                // Both weight-value matrices must exist to restore weights. Otherwise both
                // controls start from the selected matrices.
                if (originalXWgtVals != null && originalYWgtVals != null)
                {
                    originalXWgtVals = originalXWgtVals.Clone();
                    originalYWgtVals = originalYWgtVals.Clone();
                    // Downweight case: for each variable index listed under "xorgvars"/"yorgvars",
                    // that weight row gets 2 in column 0 and 0 in columns 1 and 2. The values are
                    // then bound to the full model matrices, not the selected ones.
                    if (down == true)
                    {
                        // add back downweighted
                        if (this.recalculateMetadata.ContainsKey("xorgvars") &&
                            this.recalculateMetadata["xorgvars"] != null &&
                            this.recalculateMetadata["xorgvars"] != String.Empty)
                        {
                            // Turns the stored range string into individual indices, each used as
                            // a row of the weight-value matrix.
                            List<int> varList = RangeParserControl.GetList(this.recalculateMetadata["xorgvars"]);
                            foreach (int varIdx in varList)
                            {
                                originalXWgtVals.SetElement(2, new long[] { varIdx, 0 });
                                originalXWgtVals.SetElement(0, new long[] { varIdx, 1 });
                                originalXWgtVals.SetElement(0, new long[] { varIdx, 2 });
                            }
                        }

                        if (this.recalculateMetadata.ContainsKey("yorgvars") &&
                            this.recalculateMetadata["yorgvars"] != null &&
                            this.recalculateMetadata["yorgvars"] != String.Empty)
                        {
                            List<int> varList = RangeParserControl.GetList(this.recalculateMetadata["yorgvars"]);
                            foreach (int varIdx in varList)
                            {
                                originalYWgtVals.SetElement(2, new long[] { varIdx, 0 });
                                originalYWgtVals.SetElement(0, new long[] { varIdx, 1 });
                                originalYWgtVals.SetElement(0, new long[] { varIdx, 2 });
                            }
                        }

                        // Bound to modelInMatrix and modelDepMatrix because no variables were kept
                        // out in this path.
                        this.xWeightsControl.SetWeightValues(originalXWgtVals, modelInMatrix);
                        this.yWeightsControl.SetWeightValues(originalYWgtVals, modelDepMatrix);
                    }
                    else
                    {
                        // Keep-out case: the weight rows of variables listed under "xorgvars" are
                        // kept out along dimension 0, since each weight row stands for one
                        // variable. They are then dropped before binding to selectedX.
                        if (this.recalculateMetadata.ContainsKey("xorgvars") &&
                            this.recalculateMetadata["xorgvars"] != null &&
                            this.recalculateMetadata["xorgvars"] != String.Empty)
                        {
                            originalXWgtVals.AddKeepOut(this.recalculateMetadata["xorgvars"], 0, true);
                        }

                        originalXWgtVals = originalXWgtVals.GetMatrixWithoutKeepouts();

                        if (this.recalculateMetadata.ContainsKey("yorgvars") &&
                            this.recalculateMetadata["yorgvars"] != null &&
                            this.recalculateMetadata["yorgvars"] != String.Empty)
                        {
                            originalYWgtVals.AddKeepOut(this.recalculateMetadata["yorgvars"], 0, true);
                        }

                        originalYWgtVals = originalYWgtVals.GetMatrixWithoutKeepouts();

                        // Bound to the trimmed selections, which already exclude the kept-out
                        // variables.
                        this.xWeightsControl.SetWeightValues(originalXWgtVals, this.selectedX);
                        this.yWeightsControl.SetWeightValues(originalYWgtVals, this.selectedY);
                    }
                }
                else
                {
                    // No stored weights: both controls start with defaults for the current
                    // selection.
                    this.xWeightsControl.InitializeMatrix(this.selectedX);
                    this.yWeightsControl.InitializeMatrix(this.selectedY);
                }

                // Stored limits are cloned so editing them cannot alter the result.
                // LoadWarningLimits only accepts them if they are 14 by 1.
                IMatrix warnLims = result.GetMatrix("warninglimits");

                if (warnLims != null)
                {
                    warnLims.FileNode = false;
                    this.warningLimits = warnLims.Clone();
                }

                // Replaces the caller's dictionary with the result's own metadata;
                // SetPreviousSettings and LoadPretreatments below read from it.
                this.recalculateMetadata = result.GetAllMetadata();
                SetPreviousSettings();
            }
            else
            { 
                // get, validate, and tailor matrices, if necessary
                originalX = dataSelectorX.GetMatrix();
                // Fresh path: take the selectors' current matrices and trim them the same way the
                // range handlers do.
                selectedX = dataSelectorX.GetSelectedMatrix();
                originalY = dataSelectorY.GetMatrix();
                selectedY = dataSelectorY.GetSelectedMatrix();
                // Trimming runs in two passes. First, rows whose values are all missing are kept
                // out and removed. Then, on the surviving rows, columns that are all missing, all
                // zero or constant are removed. A 5x3 matrix with one empty row becomes 4x3; if
                // one column is constant over those 4 rows, the result is 4x2.
                if (selectedX != null)
                {
                    selectedX.SetAutomaticKeepOut(0,
                        KeepOutType.AllMissingValuesForElement);
                    selectedX = selectedX.GetMatrixWithoutKeepouts();

                    // GetMatrixWithoutKeepouts can yield null when nothing survives. The column
                    // pass is skipped then, and ValidateUserInput reports the null matrix.
                    if (selectedX != null) // just in case all samples are kept out
                    {
                        selectedX.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        selectedX = selectedX.GetMatrixWithoutKeepouts();
                    }
                }

                if (selectedY != null)
                {
                    selectedY.SetAutomaticKeepOut(0,
                        KeepOutType.AllMissingValuesForElement);
                    selectedY = selectedY.GetMatrixWithoutKeepouts();

                    if (selectedY != null) // just in case all samples are kept out
                    {
                        selectedY.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        selectedY = selectedY.GetMatrixWithoutKeepouts();
                    }
                }
                // Updates the selectors' information displays for the loaded matrices.
                dataSelectorX.ShowInfo();
                dataSelectorY.ShowInfo();

                xWeightsControl.InitializeApp(app);
                yWeightsControl.InitializeApp(app);
                // The weight controls get the trimmed matrices, so weights line up with the
                // variables that remain; the value may be null.
                xWeightsControl.InitializeMatrix(selectedX);
                yWeightsControl.InitializeMatrix(selectedY);
            }
            
            // Cleared before the last calls so that every later change event validates.
            loadingTime = false;
            // Pretreatment list is filled from metadata in RecalcMode, otherwise from selectedX.
            LoadPretreatments();
            UpdateDisplayInfo();
            // First check of the loaded inputs; errors that are not pinned to a specific control
            // appear at the X selector.
            ValidateUserInput(dataSelectorX);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Trimmed predictors as of the last range change, for the caller to read.
        /// </summary>
        public IMatrix SelectedX
        {
            get { return selectedX; }
        }

        /// <summary>
        /// Null until OK is pressed; afterwards it carries the keep-outs added by
        /// CreateModelMetadata.
        /// </summary>
        public IMatrix XIncludingKeepOuts
        {
            get { return xIncluingKeepOuts; }
        }

        /// <summary>
        /// Trimmed responses as of the last range change.
        /// </summary>
        public IMatrix SelectedY
        {
            get { return selectedY; }
        }

        /// <summary>
        /// Null until OK; then the Y selection with mapped row and column keep-outs.
        /// </summary>
        public IMatrix YIncludingKeepOuts
        {
            get { return yIncluingKeepOuts; }
        }

        /// <summary>
        /// Computed from the X weight control on OK; null before that.
        /// </summary>
        public IMatrix XWeights
        {
            get { return xWeights; }
        }

        /// <summary>
        /// Computed from the Y weight control on OK.
        /// </summary>
        public IMatrix YWeights
        {
            get { return yWeights; }
        }

        /// <summary>
        /// Raw X weight settings captured on OK, in the form the weight control can be restored
        /// from.
        /// </summary>
        public IMatrix XWgtValues
        {
            get { return xWgtValues; }
        }

        /// <summary>
        /// Raw Y weight settings captured on OK.
        /// </summary>
        public IMatrix YWgtValues
        {
            get { return yWgtValues; }
        }

        /// <summary>
        /// Trimmed test predictors; null after OK unless test-set validation was chosen.
        /// </summary>
        public IMatrix TestXMatrix
        {
            get { return testXMatrix; }
        }

        /// <summary>
        /// Trimmed test responses; null after OK unless test-set validation was chosen.
        /// </summary>
        public IMatrix TestYMatrix
        {
            get { return testYMatrix; }
        }

        /// <summary>
        /// Validation mode chosen by the radio buttons or restored by SetPreviousSettings.
        /// </summary>
        public ValidationType ValidationType
        {
            get { return this.validationType; }
        }

        /// <summary>
        /// Segment matrix created on OK for cross validation, or by the setup dialog; null for the
        /// other modes.
        /// </summary>
        public IMatrix SegmentMatrix
        {
            get { return segmentMatrix; }
        }

        /// <summary>
        /// The getter reports the row count of segmentMatrix (0 when none). The setter writes the
        /// segment field that CreateSegmentMatrix reads when building a new matrix.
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

        /// <summary>
        /// Parsing ignores case, so "full" and "Full" both work. A name not in CrossValidationType
        /// makes Enum.Parse throw ArgumentException.
        /// </summary>
        public string CrossValType
        {
            get { return crossValidationType.ToString(); }
            set { crossValidationType = (CrossValidationType)Enum.Parse(typeof(CrossValidationType), value, true); }
        }

        /// <summary>
        /// Null when outlier identification was off at OK.
        /// </summary>
        public IMatrix WarningLimits
        {
            get { return this.warningLimits; }
        }

        /// <summary>
        /// Reads the checkbox live, so it reflects the state even before OK.
        /// </summary>
        public bool IssueWarnings
        {
            get { return this.chkIdentifyOutliers.Checked; }
        }

        /// <summary>
        /// Checked pretreatment indices as a range string, set on OK.
        /// </summary>
        public string RegisteredPretreatments
        {
            get { return this.registeredPretreatments; }
        }
        #endregion Properties

        #region Events

        #region Data X Y selectors
        /// <summary>
        /// Recomputes the X selection, then spreads the change. It refreshes selectors that show
        /// the same matrix object, copies a row range to Y, and copies a column range to the test X
        /// selector in test mode. It rebuilds segments in cross-validation mode, then revalidates
        /// and reinitialises pretreatments and weights.
        /// </summary>
        private void dataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            originalX = dataSelectorX.GetMatrix();
            selectedX = dataSelectorX.GetSelectedMatrix();
            if (selectedX != null)
            {
                selectedX.SetAutomaticKeepOut(0,
                    KeepOutType.AllMissingValuesForElement);
                selectedX = selectedX.GetMatrixWithoutKeepouts();

                if (selectedX != null) // just in case all samples are kept out
                {
                    selectedX.SetAutomaticKeepOut(1,
                        KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                    selectedX = selectedX.GetMatrixWithoutKeepouts();
                }
            }

            // Updates the X selector's information display after the new selection.
            dataSelectorX.ShowInfo();

            // check to see if input is shared by model output
            if (dataSelectorX.GetMatrix() == dataSelectorY.GetMatrix())
                dataSelectorY.Refresh();
            // Test selectors are only refreshed in test mode, because only then are they enabled
            // and in use.
            if (validationType == ValidationType.TestVal)
            {
                // check to see if input is shared by test set
                if (dataSelectorX.GetMatrix() == dataSelectorXTest.GetMatrix())
                    dataSelectorXTest.Refresh();

                // check to see if input is shared by test set output
                if (dataSelectorX.GetMatrix() == dataSelectorYTest.GetMatrix())
                    dataSelectorYTest.Refresh();
            }

            // if selected rows and originals are the same object, select resposes rows also
            if (selectedRange is MatrixRowRange && dataSelectorX.GetMatrix() == dataSelectorY.GetMatrix())
            {
                // The Y handler is detached while Y's row range is assigned, so the assignment
                // does not run dataSelectorY_RangeSelectionChanged and copy rows back to X.
                // selectedY is recomputed here instead.
                this.dataSelectorY.RangeSelectionChanged -= dataSelectorY_RangeSelectionChanged;
                this.dataSelectorY.SelectedRowRange = this.dataSelectorX.SelectedRowRange;
                selectedY = dataSelectorY.GetSelectedMatrix();
                if (selectedY != null)
                {
                    selectedY.SetAutomaticKeepOut(0,
                        KeepOutType.AllMissingValuesForElement);
                    selectedY = selectedY.GetMatrixWithoutKeepouts();

                    if (selectedY != null) // just in case all samples are kept out
                    {
                        selectedY.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        selectedY = selectedY.GetMatrixWithoutKeepouts();
                    }
                }
                this.dataSelectorY.RangeSelectionChanged += dataSelectorY_RangeSelectionChanged;
            }

            // Column ranges are shared with the test predictors only in test mode; rows are not,
            // since test samples differ from model samples.
            if (this.validationType == ValidationType.TestVal && selectedRange is MatrixColumnRange)
            {
                // if selected columns and originals are the same object, select test set columns also
                if (dataSelectorX.GetMatrix() == dataSelectorXTest.GetMatrix())
                {
                    // Detached for the same reason: assigning the column range must not re-enter
                    // the test handler.
                    this.dataSelectorXTest.RangeSelectionChanged -= dataSelectorXTest_RangeSelectionChanged;
                    this.dataSelectorXTest.SelectedColumnRange = this.dataSelectorX.SelectedColumnRange;
                    testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                    if (testXMatrix != null)
                    {
                        testXMatrix.SetAutomaticKeepOut(0,
                            KeepOutType.AllMissingValuesForElement);
                        testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();

                        if (testXMatrix != null) // just in case all samples are kept out
                        {
                            testXMatrix.SetAutomaticKeepOut(1,
                                KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                            testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                        }
                    }
                    this.dataSelectorXTest.RangeSelectionChanged += dataSelectorXTest_RangeSelectionChanged;
                }
            }
            else if (this.validationType == ValidationType.CrossVal)
                CreateSegmentMatrix();

            // An error pinned on a control outside this list (for example dataSelectorYTest) is
            // only shown again, because ValidateUserInput skips its checks while hHnd is set. An
            // error on one of these selectors is cleared and all checks run again.
            if (!loadingTime)
            {
                if (hHnd != null && hHnd != (Control)dataSelectorX &&
                    hHnd != (Control)dataSelectorY && hHnd != (Control)dataSelectorXTest)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorX);
                }
            }
            // Rebuilds the pretreatment list from the new selectedX; outside RecalcMode this
            // checks every item again.
            LoadPretreatments();
            // Weights are reset for the new selection, because its variable set may have changed.
            xWeightsControl.InitializeMatrix(this.selectedX);
            yWeightsControl.InitializeMatrix(this.selectedY);
        }

        /// <summary>
        /// Y version of the X handler. A row range is copied to X when both show the same matrix,
        /// with segments rebuilt in cross-validation mode. A column range goes to the test Y
        /// selector in test mode.
        /// </summary>
        private void dataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            originalY = dataSelectorY.GetMatrix();
            selectedY = dataSelectorY.GetSelectedMatrix();
            if (selectedY != null)
            {
                selectedY.SetAutomaticKeepOut(0,
                    KeepOutType.AllMissingValuesForElement);
                selectedY = selectedY.GetMatrixWithoutKeepouts();

                if (selectedY != null) // just in case all samples are kept out
                {
                    selectedY.SetAutomaticKeepOut(1,
                        KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                    selectedY = selectedY.GetMatrixWithoutKeepouts();
                }
            }
            // Updates the Y selector's information display after the new selection.
            dataSelectorY.ShowInfo();

            // check to see if output is shared by model input
            if (dataSelectorY.GetMatrix() == dataSelectorX.GetMatrix())
                dataSelectorX.Refresh();
            if (validationType == ValidationType.TestVal)
            {
                // check to see if output is shared by test set input
                if (dataSelectorY.GetMatrix() == dataSelectorXTest.GetMatrix())
                    dataSelectorXTest.Refresh();

                // check to see if output is shared by test set output
                if (dataSelectorY.GetMatrix() == dataSelectorYTest.GetMatrix())
                    dataSelectorYTest.Refresh();
            }

            // if selected rows and originals are the same object, select predictor rows also
            if (selectedRange is MatrixRowRange && dataSelectorY.GetMatrix() == dataSelectorX.GetMatrix())
            {
                // Detached so that assigning X's rows does not call back into this handler through
                // dataSelectorX_RangeSelectionChanged.
                this.dataSelectorX.RangeSelectionChanged -= dataSelectorX_RangeSelectionChanged;
                this.dataSelectorX.SelectedRowRange = this.dataSelectorY.SelectedRowRange;
                selectedX = dataSelectorX.GetSelectedMatrix();
                if (selectedX != null)
                {
                    selectedX.SetAutomaticKeepOut(0,
                        KeepOutType.AllMissingValuesForElement);
                    selectedX = selectedX.GetMatrixWithoutKeepouts();

                    if (selectedX != null) // just in case all samples are kept out
                    {
                        selectedX.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        selectedX = selectedX.GetMatrixWithoutKeepouts();
                    }
                }

                // Segments depend on the X row count, so they are rebuilt only when the X rows
                // were changed here.
                if (validationType == ValidationType.CrossVal)
                    CreateSegmentMatrix();

                this.dataSelectorX.RangeSelectionChanged += dataSelectorX_RangeSelectionChanged;
            }
            
            if (validationType == ValidationType.TestVal && selectedRange is MatrixColumnRange)
            {
                // if selected columns and originals are the same object, select output columns also
                if (dataSelectorY.GetMatrix() == dataSelectorYTest.GetMatrix())
                {
                    // Detached while the columns are copied, so the test handler does not run for
                    // this assignment.
                    this.dataSelectorYTest.RangeSelectionChanged -= dataSelectorYTest_RangeSelectionChanged;
                    this.dataSelectorYTest.SelectedColumnRange = this.dataSelectorY.SelectedColumnRange;
                    testYMatrix = dataSelectorYTest.GetSelectedMatrix();
                    if (testYMatrix != null)
                    {
                        testYMatrix.SetAutomaticKeepOut(0,
                            KeepOutType.AllMissingValuesForElement);
                        testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();

                        if (testYMatrix != null) // just in case all samples are kept out
                        {
                            testYMatrix.SetAutomaticKeepOut(1,
                                KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                            testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                        }
                    }
                    this.dataSelectorYTest.RangeSelectionChanged += dataSelectorYTest_RangeSelectionChanged;
                }
            }

            // Errors pinned on dataSelectorX, dataSelectorY or dataSelectorYTest are cleared and
            // rechecked; an error on any other control is shown again.
            if (!loadingTime)
            {
                if (hHnd != null && hHnd != (Control)dataSelectorX &&
                    hHnd != (Control)dataSelectorY && hHnd != (Control)dataSelectorYTest)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorY);
                }
            }
            // Weights are reset for both selections, since X rows may have followed the Y change.
            xWeightsControl.InitializeMatrix(this.selectedX);
            yWeightsControl.InitializeMatrix(this.selectedY);
        }

        /// <summary>
        /// Test X version: recomputes the trimmed test predictors and refreshes any selector that
        /// shows the same matrix. When test X and test Y share a matrix, the row range is copied to
        /// test Y.
        /// </summary>
        private void dataSelectorXTest_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            testXMatrix = dataSelectorXTest.GetSelectedMatrix();
            if (testXMatrix != null)
            {
                testXMatrix.SetAutomaticKeepOut(0,
                    KeepOutType.AllMissingValuesForElement);
                testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();

                if (testXMatrix != null) // just in case all samples are kept out
                {
                    testXMatrix.SetAutomaticKeepOut(1,
                        KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                    testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                }
            }
            // Updates the test X selector's information display.
            dataSelectorXTest.ShowInfo();

            // check to see if selected test input is shared by main model input
            if (dataSelectorXTest.GetMatrix() == dataSelectorX.GetMatrix())
                dataSelectorX.Refresh();
            // check to see if selected test input is shared by main model output
            if (dataSelectorXTest.GetMatrix() == dataSelectorY.GetMatrix())
                dataSelectorY.Refresh();
            // check to see if selected test input is shared by test set output
            if (dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix())
                dataSelectorYTest.Refresh();

            // Row ranges are shared only between the two test selectors, never with the model
            // selectors.
            if (selectedRange is MatrixRowRange && dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix())
            {
                // Detached so the row copy does not re-enter
                // dataSelectorYTest_RangeSelectionChanged.
                this.dataSelectorYTest.RangeSelectionChanged -= dataSelectorYTest_RangeSelectionChanged;
                this.dataSelectorYTest.SelectedRowRange = this.dataSelectorXTest.SelectedRowRange;
                testYMatrix = dataSelectorYTest.GetSelectedMatrix();
                if (testYMatrix != null)
                {
                    testYMatrix.SetAutomaticKeepOut(0,
                        KeepOutType.AllMissingValuesForElement);
                    testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();

                    if (testYMatrix != null) // just in case all samples are kept out
                    {
                        testYMatrix.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                    }
                }
                this.dataSelectorYTest.RangeSelectionChanged += dataSelectorYTest_RangeSelectionChanged;
            }

            // Errors pinned on dataSelectorX, dataSelectorXTest or dataSelectorYTest are cleared
            // and rechecked; others are shown again.
            if (!loadingTime)
            {
                if (hHnd != null && hHnd != (Control)dataSelectorX &&
                    hHnd != (Control)dataSelectorXTest && hHnd != (Control)dataSelectorYTest)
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
        /// Test Y version, the mirror of the test X handler with X and Y swapped.
        /// </summary>
        private void dataSelectorYTest_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            testYMatrix = dataSelectorYTest.GetSelectedMatrix();
            if (testYMatrix != null)
            {
                testYMatrix.SetAutomaticKeepOut(0,
                    KeepOutType.AllMissingValuesForElement);
                testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();

                if (testYMatrix != null) // just in case all samples are kept out
                {
                    testYMatrix.SetAutomaticKeepOut(1,
                        KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                    testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                }
            }
            // Updates the test Y selector's information display.
            dataSelectorYTest.ShowInfo();

            // check to see if selected test output is shared by main model input
            if (dataSelectorYTest.GetMatrix() == dataSelectorX.GetMatrix())
                dataSelectorX.Refresh();
            // check to see if selected test output is shared by main model output
            if (dataSelectorYTest.GetMatrix() == dataSelectorY.GetMatrix())
                dataSelectorY.Refresh();
            // check to see if selected test output is shared by test set input
            if (dataSelectorYTest.GetMatrix() == dataSelectorXTest.GetMatrix())
                dataSelectorXTest.Refresh();

            // The same shared-matrix test as in the test X handler, with rows copied to test X
            // this time.
            if (selectedRange is MatrixRowRange && dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix())
            {
                // Detached so the row copy does not re-enter
                // dataSelectorXTest_RangeSelectionChanged.
                this.dataSelectorXTest.RangeSelectionChanged -= dataSelectorXTest_RangeSelectionChanged;
                this.dataSelectorXTest.SelectedRowRange = this.dataSelectorYTest.SelectedRowRange;
                testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                if (testXMatrix != null)
                {
                    testXMatrix.SetAutomaticKeepOut(0,
                        KeepOutType.AllMissingValuesForElement);
                    testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();

                    if (testXMatrix != null) // just in case all samples are kept out
                    {
                        testXMatrix.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                    }
                }
                this.dataSelectorXTest.RangeSelectionChanged += dataSelectorXTest_RangeSelectionChanged;
            }

            // Errors pinned on dataSelectorY, dataSelectorXTest or dataSelectorYTest are cleared
            // and rechecked; others are shown again.
            if (!loadingTime)
            {
                if (hHnd != null && hHnd != (Control)dataSelectorY &&
                    hHnd != (Control)dataSelectorXTest && hHnd != (Control)dataSelectorYTest)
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
        #endregion

        #region View Buttons
        /// <summary>
        /// Shared by all five "&gt;&gt;"/"&lt;&lt;" buttons. The state is read from the tab
        /// control, so every button flips together whichever page it sits on.
        /// </summary>
        private void OnViewClick(object sender, EventArgs e)
        {
            if (!(tabMLR.Controls.Contains(tpOutput) || tabMLR.Controls.Contains(tpAlgorithm)))
            {
                // The Algorithm page is only added when lapack.dll exists; the buttons are hidden
                // by OnShown when it does not.
                if (File.Exists(app.GetPath() + "\\lapack.dll"))
                    this.tabMLR.Controls.Add(tpAlgorithm);

                this.btnModView.Text = "<<";
                this.btnValView.Text = "<<";
                this.btnXWgtView.Text = "<<";
                this.btnYWgtView.Text = "<<";
                this.btnWarninglimitView.Text = "<<";
            }
            else
            {
                // Collapses back to the basic pages, and all the buttons show ">>" again.
                this.tabMLR.Controls.Remove(tpAlgorithm);

                this.btnModView.Text = ">>";
                this.btnValView.Text = ">>";
                this.btnXWgtView.Text = ">>";
                this.btnYWgtView.Text = ">>";
                this.btnWarninglimitView.Text = ">>";
            }
        }
        #endregion

        #region Validation type
        /// <summary>
        /// Reacts only to the button becoming checked; the unchecked event of the previously
        /// checked radio button is ignored.
        /// </summary>
        private void OnLeverageCorrectionChecked(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                this.validationType = ValidationType.Leverage;
                if (!loadingTime)
                {
                    // Errors pinned on a radio button or any selector are rechecked, since the
                    // validation mode changes which checks apply. An error on chkIntercept is only
                    // shown again.
                    if (hHnd != null && hHnd != (Control)rbtnLeverageCorrection &&
                        hHnd != (Control)rbtnCross && hHnd != (Control)rbtnTestset && hHnd != (Control)dataSelectorX &&
                        hHnd != (Control)dataSelectorY && hHnd != (Control)dataSelectorXTest &&
                        hHnd != (Control)dataSelectorYTest)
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

        /// <summary>
        /// Also enables the segment setup button. Segments are not made here; btnOk_Click creates
        /// them if none exist.
        /// </summary>
        private void OnCrossValidationChecked(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                this.validationType = ValidationType.CrossVal;
                btnSetupCV.Enabled = true;
                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != (Control)rbtnLeverageCorrection &&
                        hHnd != (Control)rbtnCross && hHnd != (Control)rbtnTestset && hHnd != (Control)dataSelectorX &&
                        hHnd != (Control)dataSelectorY && hHnd != (Control)dataSelectorXTest &&
                        hHnd != (Control)dataSelectorYTest)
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
                this.btnSetupCV.Enabled = false;
        }

        /// <summary>
        /// Enables the test group. The test handlers are detached while the test selectors are
        /// filled, so copying does not fire their syncing and validation. They are attached again
        /// once done.
        /// </summary>
        private void OnTestMatrixChecked(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                this.validationType = ValidationType.TestVal;
                grpTestMatrix.Enabled = true;
                this.dataSelectorXTest.RangeSelectionChanged -= dataSelectorXTest_RangeSelectionChanged;
                this.dataSelectorYTest.RangeSelectionChanged -= dataSelectorYTest_RangeSelectionChanged;
                this.dataSelectorXTest.Enabled = true;
                this.dataSelectorYTest.Enabled = true;

                // Outside RecalcMode the test set starts as a copy of the model X/Y matrices and
                // ranges. In RecalcMode the stored test matrices loaded by OnShown are kept.
                if (!RecalcMode)
                {
                    this.dataSelectorXTest.SetMatrix(this.dataSelectorX.GetMatrix());
                    this.dataSelectorXTest.SelectedRowRange =
                        this.dataSelectorX.SelectedRowRange;
                    this.dataSelectorXTest.SelectedColumnRange =
                        this.dataSelectorX.SelectedColumnRange;
                    testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                    if (testXMatrix != null)
                    {
                        // Here both automatic keep-out kinds are set before a single
                        // GetMatrixWithoutKeepouts call, unlike the two-pass trimming in the range
                        // handlers.
                        testXMatrix.SetAutomaticKeepOut(0,
                            KeepOutType.AllMissingValuesForElement);
                        testXMatrix.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                    }

                    this.dataSelectorYTest.SetMatrix(this.dataSelectorY.GetMatrix());
                    this.dataSelectorYTest.SelectedRowRange =
                        this.dataSelectorY.SelectedRowRange;
                    this.dataSelectorYTest.SelectedColumnRange =
                        this.dataSelectorY.SelectedColumnRange;
                    testYMatrix = dataSelectorYTest.GetSelectedMatrix();
                    if (testYMatrix != null)
                    {
                        testYMatrix.SetAutomaticKeepOut(0,
                            KeepOutType.AllMissingValuesForElement);
                        testYMatrix.SetAutomaticKeepOut(1,
                            KeepOutType.AllMissingValuesForElement | KeepOutType.Zeros | KeepOutType.AutomaticallyRemovedConstant);
                        testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                    }
                }

                this.dataSelectorXTest.RangeSelectionChanged += dataSelectorXTest_RangeSelectionChanged;
                this.dataSelectorYTest.RangeSelectionChanged += dataSelectorYTest_RangeSelectionChanged;

                // Same recheck rule as the other radio handlers, with errors attributed to the
                // test-set button.
                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != (Control)rbtnLeverageCorrection &&
                        hHnd != (Control)rbtnCross && hHnd != (Control)rbtnTestset && hHnd != (Control)dataSelectorX &&
                        hHnd != (Control)dataSelectorY && hHnd != (Control)dataSelectorXTest &&
                        hHnd != (Control)dataSelectorYTest)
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
                // Unchecked: the test selectors are disabled but their matrices stay; btnOk_Click
                // clears them only for cross validation.
                grpTestMatrix.Enabled = false;
                this.dataSelectorXTest.Enabled = false;
                this.dataSelectorYTest.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Opens the segment setup dialog, seeded with the current selection and any existing
        /// segments.
        /// </summary>
        private void OnCrossValidationSetupClick(object sender, EventArgs e)
        {
            // in case the # of calibration samples changes, update it
            if (selectedX == null || selectedX.GetSize(0) < 3)
            {
                // Needs at least three trimmed samples, the same minimum CreateSegmentMatrix
                // enforces.
                MessageBox.Show("Insufficient samples in the selected sample set (or too many samples kept out) " +
                    "to create cross validation segments. Make sure that at least three samples are available.",
                    "Multiple Linear Regression",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // SegmentMatrix may be null here; the setup dialog receives both the trimmed and the
            // full X.
            MLRCVSetup cvSetup = new MLRCVSetup(app, this.selectedX, this.originalX,
                                                this.SegmentMatrix);
            // Cancelling keeps the previous segments and type.
            if (cvSetup.ShowDialog() == DialogResult.OK)
            {
                this.segmentMatrix = cvSetup.SegmentMatrix;
                this.crossValidationType = cvSetup.CrossValidationType;
                this.segmentCount = cvSetup.SegmentCount;
            }
        }

        /// <summary>
        /// Turns the control state into the public outputs. The keep-out selections must be taken
        /// before CreateModelMetadata, which reads and extends them. Weights, warning limits and
        /// pretreatments are captured next. Finally, the validation mode decides whether segments
        /// or test matrices are kept.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // SelectedItem is never null, because the combo is a DropDownList with an index set in
            // the constructor. Invariant culture keeps ".05" parsing to 0.05f even where the
            // decimal separator is a comma.
            alpha = float.Parse(cmbSigLevel.SelectedItem.ToString(), CultureInfo.InvariantCulture);
            // false asks for the selection without removing keep-outs, unlike the trimmed
            // selectedX.
            xIncluingKeepOuts = dataSelectorX.GetSelectedMatrix(false);
            yIncluingKeepOuts = dataSelectorY.GetSelectedMatrix(false);
            CreateModelMetadata();

            if (this.chkIntercept.Checked)
                withIntercept = 1;
            else
                withIntercept = 0;
            xWeights = xWeightsControl.Compute();
            yWeights = yWeightsControl.Compute();
            xWgtValues = xWeightsControl.GetWeightValues();
            yWgtValues = yWeightsControl.GetWeightValues();
            xWeightsText = xWeightsControl.GetWeightsInfo();
            yWeightsText = yWeightsControl.GetWeightsInfo();
            // Builds or clears the warning limits from the spinners, depending on
            // chkIdentifyOutliers.
            SetWarningLimitsMatrix();
            
            registeredPretreatments = this.GetRegisteredPretreatments();

            // Leverage and test-set modes carry no segments; cross validation carries no test
            // matrices.
            if (this.validationType == ValidationType.Leverage)
                segmentMatrix = null;
            else if (this.validationType == ValidationType.TestVal)
                segmentMatrix = null;
            else
            {
                testXMatrix = null;
                testYMatrix = null;

                // In RecalcMode segments are always rebuilt, and a stored segment matrix supplies
                // the count. Otherwise, segments from the setup dialog are kept and only a missing
                // matrix is created.
                if (RecalcMode)
                {
                    this.CreateSegmentMatrix();
                }
                else
                {
                    if (segmentMatrix == null)
                        this.CreateSegmentMatrix();
                }
            }

            // The audit text is empty when either selection is null, since GetUserLogString
            // returns early then.
            app.Audit(GetUserLogString());
            
            // Takes the button's designer-set DialogResult (OK), which closes the modal dialog.
            DialogResult = (sender as Button).DialogResult;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Takes the button's designer-set DialogResult (Cancel), which closes the modal
            // dialog.
            DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// Item 0, "Beta coefficients", is added already checked. Resetting NewValue stops any
        /// change, so that output is always included.
        /// </summary>
        private void OnItemCheck(Object sender, ItemCheckEventArgs e)
        {
            if (e.Index == 0) // do not allow modification of coefficient choice
                e.NewValue = e.CurrentValue;
        }

        /// <summary>
        /// Keeps the public useLapack flag equal to the checkbox.
        /// </summary>
        private void OnCheckLapack(object sender, EventArgs e)
        {
            if (this.chkLapack.Checked)
                this.useLapack = true;
            else
                this.useLapack = false;
        }

        /// <summary>
        /// KeyPreview is set on the form, so F1 reaches here even while a child control has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                ShowHelp();
        }

        /// <summary>
        /// Adding the page places it at the end of the tab list; removing it hides it, and
        /// SetWarningLimitsMatrix then yields null on OK.
        /// </summary>
        private void chkIssueWarnings_CheckedChanged(object sender, EventArgs e)
        {
            if (chkIdentifyOutliers.Checked)
                this.tabMLR.Controls.Add(this.tpWarningLimits);
            else
                this.tabMLR.Controls.Remove(this.tpWarningLimits);
        }

        /// <summary>
        /// The intercept changes the sample-versus-variable rule. Errors pinned on chkIntercept or
        /// dataSelectorX are cleared and rechecked; others are shown again.
        /// </summary>
        private void chkIntercept_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.loadingTime)
            {
                if (hHnd != null && hHnd != (Control)chkIntercept && 
                    hHnd != (Control)dataSelectorX)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(chkIntercept);
                }
            }
        }
        /// <summary>
        /// Refreshes the summary box whenever the inputs page is opened, because weights and
        /// validation are edited on other pages.
        /// </summary>
        private void tabMLR_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == this.tpInputs)
                this.UpdateDisplayInfo();
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, so CheckedItems.Count does not yet
        /// include this item. With 4 items and 3 checked, checking the fourth gives 4 == 3 + 1, so
        /// "Check All" becomes checked. Unchecking the last checked item is seen as a count of 1.
        /// </summary>
        private void chkLstPretreatments_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Skipped when no item is selected; chkAll_CheckedChanged selects each item before
            // checking it, so this handler still runs during "check all".
            if (this.chkLstPretreatments.SelectedItem != null)
            {
                // Detached so that setting chkAll.Checked here does not run chkAll_CheckedChanged
                // and check or uncheck every item.
                this.chkAll.CheckedChanged -= new EventHandler(this.chkAll_CheckedChanged);

                if (e.NewValue == CheckState.Checked)
                {
                    if (this.chkLstPretreatments.Items.Count == this.chkLstPretreatments.CheckedItems.Count + 1)
                    {
                        this.chkAll.Checked = true;
                        this.chkAll.Text = "&Uncheck All";
                    }
                }
                else if (e.NewValue == CheckState.Unchecked)
                {
                    if (this.chkLstPretreatments.CheckedItems.Count == 1)
                    {
                        this.chkAll.Checked = false;
                        this.chkAll.Text = "&Check All";
                    }
                }

                this.chkAll.CheckedChanged += new EventHandler(this.chkAll_CheckedChanged);
            }
        }

        /// <summary>
        /// Checks or unchecks every pretreatment. SelectedIndex is set first on the checking pass,
        /// so the SelectedItem guard in chkLstPretreatments_ItemCheck lets that handler run.
        /// </summary>
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkAll.Checked)
            {
                for (int i = 0; i < this.chkLstPretreatments.Items.Count; i++)
                {
                    this.chkLstPretreatments.SelectedIndex = i;
                    this.chkLstPretreatments.SetItemChecked(i, true);
                }
                this.chkAll.Text = "Uncheck All";
            }
            else
            {
                for (int i = 0; i < this.chkLstPretreatments.Items.Count; i++)
                {
                    this.chkLstPretreatments.SetItemChecked(i, false);
                }
                this.chkAll.Text = "Check All";
            }
        }

        /// <summary>
        /// Only in RecalcMode and after loading. Either branch revalidates with dataSelectorX. When
        /// the error was on dataSelectorX, hHnd is cleared first so the checks, including the
        /// all-downweighted one, run again; otherwise any existing error is shown again.
        /// </summary>
        private void xWeightsControl_WeightsUpdated(object sender, EventArgs e)
        {
            if (this.RecalcMode && !this.loadingTime)
            {
                if (hHnd != null && hHnd == (Control)dataSelectorX)
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorX);
                }
                else
                {
                    ValidateUserInput(dataSelectorX);
                }
            }
        }
        
        /// <summary>
        /// Y version: an error on dataSelectorY is cleared and rechecked, including the
        /// all-Y-downweighted test.
        /// </summary>
        private void yWeightsControl_WeightsUpdated(object sender, EventArgs e)
        {
            if (this.RecalcMode && !this.loadingTime)
            {
                if (hHnd != null && hHnd == (Control)dataSelectorY)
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

        #region Routines
        /// <summary>
        /// Opens the help topic for this dialog; used by F1 and the caption Help button.
        /// </summary>
        private void ShowHelp()
        {
            app.ShowHelp("Multiple Linear Regression","analysisdlg.htm");
        }

        /// <summary>
        /// Builds segmentMatrix from the trimmed X row count. With no existing matrix, the count
        /// comes from segment (0 means default). With an existing matrix, the count comes from its
        /// row count, capped at rowCount. Full type always uses one segment per row up to
        /// MAXSEGMENT, and switches to Random above that.
        /// </summary>
        private void CreateSegmentMatrix()
        {
            if (selectedX != null)
            {
                int rowCount = (int)selectedX.GetSize(0);

                // Fewer than three rows leaves segmentMatrix unchanged; ValidateUserInput reports
                // the shortage separately.
                if (rowCount < 3)
                    return; // we should NOT create cv segments

                if (segmentMatrix == null)
                {
                    // Default choice: 50 rows gives 20 Random segments, 12 rows gives 12 Full
                    // segments.
                    if (segment == 0)
                        if (rowCount > MAXSEGMENT)
                        {
                            segment = MAXSEGMENT;
                            crossValidationType = CrossValidationType.Random;
                        }
                        else
                        {
                            segment = rowCount;
                            crossValidationType = CrossValidationType.Full;
                        }
                    else
                    {
                        // An explicit segment count is kept unless it exceeds the rows. With
                        // rowCount 8 and segment 10, segment becomes 8.
                        if (crossValidationType == CrossValidationType.Full)
                        {
                            if (rowCount <= MAXSEGMENT)
                                segment = rowCount;
                            else
                            {
                                segment = MAXSEGMENT;
                                crossValidationType = CrossValidationType.Random;
                            }
                        }
                        else if (segment > rowCount)
                        {
                            segment = rowCount;
                        }
                    }
                }
                else
                {
                    // An existing matrix with 10 segments and 8 rows of type Random gives segment
                    // 8; with 6 segments it stays 6.
                    if (crossValidationType == CrossValidationType.Full)
                    {
                        if (rowCount <= MAXSEGMENT)
                            segment = rowCount;
                        else
                        {
                            segment = MAXSEGMENT;
                            crossValidationType = CrossValidationType.Random;
                        }
                    }
                    else if (segmentMatrix.GetSize(0) > rowCount)
                    {
                        segment = rowCount;
                    }
                    else
                        segment = (int)segmentMatrix.GetSize(0);
                }

                // Code passed to CreateSegment: Full 1, Random and Custom 2, Systematic123123 3,
                // Systematic112233 4; any other value keeps 2.
                int iAlgorithm = 2;

                switch (crossValidationType)
                {
                    case CrossValidationType.Custom:
                        iAlgorithm = 2;
                        break;
                    case CrossValidationType.Full:
                        iAlgorithm = 1;
                        break;
                    case CrossValidationType.Random:
                        iAlgorithm = 2;
                        break;
                    case CrossValidationType.Systematic112233:
                        iAlgorithm = 4;
                        break;
                    case CrossValidationType.Systematic123123:
                        iAlgorithm = 3;
                        break;
                }

                // The wrapper is built from the application folder; the new segment matrix
                // replaces any existing one.
                MLRWrapper lrw = new MLRWrapper(app.GetPath());
                // Integer division, e.g. 50 rows over 20 segments gives 2.
                int nLeftOver = rowCount / segment;
                segmentMatrix = lrw.CreateSegment(iAlgorithm, segment, nLeftOver, rowCount);
            }
        }

        /// <summary>
        /// Only the first item starts checked.
        /// </summary>
        private void AddOutputs()
        {
            this.checkListOutputs.Items.Add("Beta coefficients", CheckState.Checked);
            this.checkListOutputs.Items.Add("Leverage");
            this.checkListOutputs.Items.Add("Residuals");
        }
        /// <summary>
        /// Clears and refills the pretreatment list. In RecalcMode the names come from the stored
        /// metadata and only the stored indices are checked. Otherwise every transformation applied
        /// to selectedX is listed and checked. If "pretreatregistered" is missing in RecalcMode,
        /// the list stays empty.
        /// </summary>
        private void LoadPretreatments()
        {
            this.chkLstPretreatments.Items.Clear();

            if (this.RecalcMode)
            {
                if (this.recalculateMetadata.ContainsKey("pretreatregistered") &&
                    this.recalculateMetadata["pretreatregistered"] != null)
                {
                    // Names of the pretreatments recorded in the result's metadata.
                    List<string> pretreatments = ELROTIA.Interfaces.Result.GetAppliedPretreatments(app, this.recalculateMetadata);
                    if(pretreatments.Count == 0)
                    {
                        this.chkAll.Visible = false;
                    }
                    else
                    {
                        this.chkAll.Visible = true;
                        this.chkLstPretreatments.Items.AddRange(pretreatments.ToArray());
                    }
                    string registeredPretreatments = this.recalculateMetadata["pretreatregistered"];
                    // Stored indices outside the list's item count are ignored by the loop below.
                    List<int> pretreatmentNdxLst = RangeParserControl.GetList(registeredPretreatments);

                    for (int ndx = 0; ndx < this.chkLstPretreatments.Items.Count; ndx++)
                    {
                        if (pretreatmentNdxLst.Contains(ndx))
                            this.chkLstPretreatments.SetItemChecked(ndx, true);
                    }
                }
            }
            else
            {
                if (selectedX != null)
                {
                    List<string> applied = selectedX.GetAppliedPretreatments(app, true);
                    if(applied.Count == 0)
                    {
                        this.chkAll.Visible = false;
                    }
                    else
                    {
                        this.chkAll.Visible = true;
                        this.chkLstPretreatments.Items.AddRange(applied.ToArray());
                    }
                }

                // Fresh analyses start with every pretreatment selected.
                for (int ndx = 0; ndx < this.chkLstPretreatments.Items.Count; ndx++)
                {
                    this.chkLstPretreatments.SetItemChecked(ndx, true);
                }
                // chkAll_CheckedChanged runs on this change and sets "Uncheck All". The next line
                // then sets the text with its access key.
                this.chkAll.Checked = true;
                this.chkAll.Text = "&Uncheck All";
            }
        }

        /// <summary>
        /// Collects the checked item indices in ascending order and encodes them with
        /// RangeParserControl.GetRangeString.
        /// </summary>
        private string GetRegisteredPretreatments()
        {
            string pretStr = string.Empty;
            int[] checkedIndices = new int[this.chkLstPretreatments.CheckedIndices.Count];
            this.chkLstPretreatments.CheckedIndices.CopyTo(checkedIndices, 0);
            List<int> pretreatments = new List<int>();
            pretreatments.AddRange(checkedIndices);
            pretStr = RangeParserControl.GetRangeString(pretreatments);
            return pretStr;
        }

        /// <summary>
        /// Restores controls from the stored metadata during OnShown, before loadingTime is
        /// cleared. The radio handlers still fire but skip validation. In RecalcMode,
        /// OnTestMatrixChecked leaves the stored test matrices in place.
        /// </summary>
        private void SetPreviousSettings()
        {
            if (this.recalculateMetadata.ContainsKey("validation") &&
                    this.recalculateMetadata["validation"] != null)
            {
                int validation = 0;
                // A value that does not parse, or does not match a case, leaves the leverage
                // default from the constructor.
                if (int.TryParse(this.recalculateMetadata["validation"], out validation))
                {
                    switch ((ValidationType)validation)
                    {
                        case ValidationType.Leverage:
                            this.rbtnLeverageCorrection.Checked = true;
                            this.validationType = ValidationType.Leverage;
                            break;
                        case ValidationType.CrossVal:
                            this.rbtnCross.Checked = true;
                            this.validationType = ValidationType.CrossVal;
                            this.btnSetupCV.Enabled = true;
                            if (this.recalculateMetadata.ContainsKey("crossvaltype") &&
                                this.recalculateMetadata["crossvaltype"] != null)
                            {
                                // Compared with the enum names exactly. Any other stored name,
                                // including Custom, falls back to Random.
                                if (this.recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Full.ToString()))
                                    this.crossValidationType = CrossValidationType.Full;
                                else if (this.recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Random.ToString()))
                                    this.crossValidationType = CrossValidationType.Random;
                                else if (this.recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic112233.ToString()))
                                    this.crossValidationType = CrossValidationType.Systematic112233;
                                else if (this.recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic123123.ToString()))
                                    this.crossValidationType = CrossValidationType.Systematic123123;
                                else
                                    this.crossValidationType = CrossValidationType.Random;
                            }
                            break;
                        case ValidationType.TestVal:
                            this.rbtnTestset.Checked = true;
                            this.validationType = ValidationType.TestVal;
                            this.grpTestMatrix.Enabled = true;
                            this.dataSelectorXTest.Enabled = true;
                            this.dataSelectorYTest.Enabled = true;
                            break;
                    }
                }
            }
            
            if (this.recalculateMetadata.ContainsKey("alpha") &&
                    this.recalculateMetadata["alpha"] != null)
            {
                float alpha = 0;
                // Exact float equality with the converted literals; a stored value matching none
                // of the six leaves the combo at its current index.
                if (float.TryParse(this.recalculateMetadata["alpha"], out alpha))
                {
                    if (alpha == Convert.ToSingle(0.001))
                        cmbSigLevel.SelectedIndex = 0;
                    else if (alpha == Convert.ToSingle(0.005))
                        cmbSigLevel.SelectedIndex = 1;
                    else if (alpha == Convert.ToSingle(0.01))
                        cmbSigLevel.SelectedIndex = 2;
                    else if (alpha == Convert.ToSingle(0.05))
                        cmbSigLevel.SelectedIndex = 3;
                    else if (alpha == Convert.ToSingle(0.1))
                        cmbSigLevel.SelectedIndex = 4;
                    else if (alpha == Convert.ToSingle(0.25))
                        cmbSigLevel.SelectedIndex = 5;
                }
            }

            int algorithm = 0;
            if (this.recalculateMetadata.ContainsKey("algorithm") &&
                    this.recalculateMetadata["algorithm"] != null)
            {
                int.TryParse(this.recalculateMetadata["algorithm"], out algorithm);
            }

            // A value of "1" checks the intercept; any other value unchecks it. If the key is
            // missing, the constructor's checked default stays.
            if (this.recalculateMetadata.ContainsKey("intercept") &&
                    this.recalculateMetadata["intercept"] != null)
            {
                int intercept = 0;
                if (int.TryParse(this.recalculateMetadata["intercept"], out intercept) && intercept == 1)
                    this.chkIntercept.Checked = true;
                else
                    this.chkIntercept.Checked = false;
            }

            if (this.recalculateMetadata.ContainsKey("identifyoutliers") &&
                    this.recalculateMetadata["identifyoutliers"] != null)
            {
                // Case-insensitive match on "true". Unchecking here runs
                // chkIssueWarnings_CheckedChanged, which removes the Warning Limits page.
                if (this.recalculateMetadata["identifyoutliers"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
                    this.chkIdentifyOutliers.Checked = true;
                else
                    this.chkIdentifyOutliers.Checked = false;
            }

            // Uses the warningLimits loaded earlier in OnShown, if any.
            LoadWarningLimits();
        }

        /// <summary>
        /// Writes a three-line summary of validation mode and X/Y weights into the inputs page box.
        /// The mode text stays empty when validationType is none of the three listed values.
        /// </summary>
        private void UpdateDisplayInfo()
        {
            this.xWeightsText = this.xWeightsControl.GetWeightsInfo();
            this.yWeightsText = this.yWeightsControl.GetWeightsInfo();

            string validationText = string.Empty;
            switch (this.validationType)
            {
                case ValidationType.Leverage:
                    validationText = "Leverage correction";
                    break;
                case ValidationType.CrossVal:
                    validationText = "Cross validation";
                    break;
                case ValidationType.TestVal:
                    validationText = "Test set validation";
                    break;
            }

            string displayText = "  Validation: " + validationText + Environment.NewLine;
            displayText = displayText + "  X Weights: " + this.xWeightsText + Environment.NewLine;
            displayText = displayText + "  Y Weights: " + this.yWeightsText + Environment.NewLine;

            this.txtDisplayInfo.Text = displayText;
        }

        /// <summary>
        /// Copies a stored 14x1 limits column into the spinners; any other shape is ignored. Rows
        /// 0, 1, 4, 5 and 7 to 13 feed the spinners, the same layout SetWarningLimitsMatrix writes.
        /// A stored value outside a spinner's Minimum/Maximum makes the Value setter throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void LoadWarningLimits()
        {
            if (this.warningLimits != null && this.warningLimits.GetSize(0) == 14 && this.warningLimits.GetSize(1) == 1)
            {
                this.nupdnLeverageLimit.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 0, 0 }));
                this.nupdnSampleOutlierLimitCal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 7, 0 }));
                this.nupdnSampleOutlierLimitVal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 8, 0 }));
                this.nupdnIndValOutCal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 12, 0 }));
                this.nupdnIndValOutVal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 13, 0 }));
                this.nupdnValOutLimCal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 9, 0 }));
                this.nupdnValOutLimVal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 10, 0 }));
                this.nupdnTotExplVar.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 5, 0 }));
                this.nupdnRatioCalToVal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 4, 0 }));
                this.nupdnRatioValToCal.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 11, 0 }));
                this.nupdnResVarIncLim.Value = Convert.ToDecimal(this.warningLimits.GetElement(new long[] { 1, 0 }));
            }
        }

        /// <summary>
        /// Writes the 11 spinner values into their fixed rows; rows 2, 3 and 6 have no spinner and
        /// get -1. An existing matrix, such as one loaded in RecalcMode, is reused. The ratio
        /// spinner's default 0.75m is stored as 0.75f.
        /// </summary>
        private void SetWarningLimitsMatrix()
        {
            // this size and layout has to correspond exactly with what the LinReg.dll has
            if (this.chkIdentifyOutliers.Checked)
            {
                if (warningLimits == null)
                {
                    this.warningLimits = new Matrix("Warning Limits", DataType.Real, new long[] { 14, 1 });
                }

                this.warningLimits.SetElement((float)this.nupdnLeverageLimit.Value, new long[] { 0, 0 });
                this.warningLimits.SetElement((float)this.nupdnSampleOutlierLimitCal.Value, new long[] { 7, 0 });
                this.warningLimits.SetElement((float)this.nupdnSampleOutlierLimitVal.Value, new long[] { 8, 0 });
                this.warningLimits.SetElement((float)this.nupdnIndValOutCal.Value, new long[] { 12, 0 });
                this.warningLimits.SetElement((float)this.nupdnIndValOutVal.Value, new long[] { 13, 0 });
                this.warningLimits.SetElement((float)this.nupdnValOutLimCal.Value, new long[] { 9, 0 });
                this.warningLimits.SetElement((float)this.nupdnValOutLimVal.Value, new long[] { 10, 0 });
                this.warningLimits.SetElement((float)this.nupdnTotExplVar.Value, new long[] { 5, 0 });
                this.warningLimits.SetElement((float)this.nupdnRatioCalToVal.Value, new long[] { 4, 0 });
                this.warningLimits.SetElement((float)this.nupdnRatioValToCal.Value, new long[] { 11, 0 });
                this.warningLimits.SetElement((float)this.nupdnResVarIncLim.Value, new long[] { 1, 0 });
                this.warningLimits.SetElement(-1, new long[] { 2, 0 });
                this.warningLimits.SetElement(-1, new long[] { 3, 0 });
                this.warningLimits.SetElement(-1, new long[] { 6, 0 });
            }
            else
                this.warningLimits = null;
        }

        /// <summary>
        /// Runs the checks in a fixed order, and each runs only while hHnd is still null, so the
        /// first failure wins and sets the tooltip target and message. If hHnd is already set on
        /// entry, no check runs and the earlier error is shown again. Order: X present and usable,
        /// then Y, then counts, then test-set shape.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            if (hHnd == null && this.selectedX == null)
            {
                hHnd = dataSelectorX;
                this.errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null && this.selectedX.IsAllMissing())
            {
                hHnd = dataSelectorX;
                this.errorText = "The selection contains samples with all values missing";
            }
            else if (hHnd == null && RecalcMode == true && this.xWeightsControl.IsAllDownweighted())
            {
                hHnd = this.dataSelectorX;
                this.errorText = "It's not possible to downweight all X variables";
            }
            
            if (hHnd == null && this.selectedY == null)
            {
                hHnd = dataSelectorY;
                this.errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null && RecalcMode == true && this.yWeightsControl.IsAllDownweighted())
            {
                hHnd = this.dataSelectorY;
                this.errorText = "It's not possible to downweight all Y variables";
            }
            else if (hHnd == null && this.selectedY.IsAllMissing())
            {
                hHnd = dataSelectorY;
                this.errorText = "The selection contains samples with all values missing";
            }

            // Without an intercept, samples must exceed variables: 5 rows and 5 columns fail. With
            // an intercept, samples must exceed variables plus one: 5 rows and 4 columns fail (5
            // <= 5), while 6 rows pass.
            if (hHnd == null && !chkIntercept.Checked && selectedX.GetSize(0) <= selectedX.GetSize(1))
            {
                hHnd = dataSelectorX;
                this.errorText = "Number of samples should exceed variables";
            }
            else if (hHnd == null && chkIntercept.Checked && selectedX.GetSize(0) <= (selectedX.GetSize(1) + 1))
            {
                hHnd = dataSelectorX;
                this.errorText = "There should be at least 2 more samples than variables";
            }

            if (hHnd == null && this.validationType == ValidationType.Leverage && this.selectedX.GetSize(0) <= 1)
            {
                hHnd = dataSelectorX;
                this.errorText = "There are not enough samples in the selected sample set";
            }

            // Cross and test-set validation need at least three samples, the same limit used for
            // segment creation.
            if (hHnd == null && (this.validationType == ValidationType.CrossVal ||
                this.ValidationType == ValidationType.TestVal) &&
                this.selectedX.GetSize(0) < 3)
            {
                hHnd = dataSelectorX;
                this.errorText = "There are not enough samples in the selected sample set";
            }

            // A row mismatch between X and Y is pinned to the control that triggered validation,
            // since either side may need changing.
            if (hHnd == null && this.selectedX.GetSize(0) != this.selectedY.GetSize(0))
            {
                hHnd = control;
                this.errorText = "Ensure that X and Y have the equal number of samples";
            }

            // Test-set checks run only in test mode. Null test matrices are checked first, so the
            // size comparisons below never read a null matrix.
            if (hHnd == null && this.validationType == ValidationType.TestVal && this.testXMatrix == null)
            {
                hHnd = dataSelectorXTest;
                this.errorText = "Test set validation data does not have\n" +
                    "enough samples/variables or all samples/variables\n"+
                    "have been kept out";
            }

            if (hHnd == null && this.validationType == ValidationType.TestVal && this.testYMatrix == null)
            {
                hHnd = dataSelectorYTest;
                this.errorText = "Test set validation data does not have\n" +
                    "enough samples/variables or all samples/variables\n" +
                    "have been kept out";
            }

            if (hHnd == null && this.validationType == ValidationType.TestVal &&
                selectedX.GetSize(1) != this.testXMatrix.GetSize(1))
            {
                hHnd = dataSelectorXTest;
                this.errorText = "Ensure that the input matrix and \n" +
                    "the test set validation matrix\n" +
                    "have equal number of variables";
            }

            if (hHnd == null && this.validationType == ValidationType.TestVal &&
                selectedY.GetSize(1) != this.testYMatrix.GetSize(1))
            {
                hHnd = dataSelectorYTest;
                this.errorText = "Ensure that the input matrix and \n" +
                    "the test set validation matrix\n" +
                    "have equal number of variables";
            }

            // Test X and test Y must have the same number of samples; this error also goes to the
            // triggering control.
            if (hHnd == null && this.validationType == ValidationType.TestVal &&
                this.testXMatrix.GetSize(0) != this.testYMatrix.GetSize(0))
            {
                hHnd = control;
                this.errorText = "Ensure both test set validation matrices\n" +
                    "have the equal number of samples";
            }

            // A failure disables OK and shows the message next to the chosen control; success
            // enables OK.
            if (hHnd != null)
            {
                this.btnOk.Enabled = false;
                this.unscTooltip.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                this.btnOk.Enabled = true;
                hHnd = null;
            }
        }
        /// <summary>
        /// Algorithms 0 and 1 get the QR description; any other value leaves the text box
        /// unchanged.
        /// </summary>
        private void SetAlgorithmInfo(int algorithm)
        {
            switch (algorithm)
            {
                case 0:
                case 1:
                    txtalgoinfo.Text = "QR decomposition" + Environment.NewLine + "The system makes use of a QR decomposition algorithm for computation.";
                    // The LAPACK sentence is appended only when chkLapack reports itself visible
                    // at the time of the call.
                    if (chkLapack.Visible)
                        txtalgoinfo.Text = txtalgoinfo.Text + Environment.NewLine + "In exceptional situations where the matrix is ill-conditioned, the implementation provided by the LAPACK library can be used.";
                    break;
                default:
                    break;
            }
        }

        #region Audit methods
        /// <summary>
        /// Builds originalRange (counts and ranges of the source matrices) and mappedRange (the
        /// same in selection coordinates). It then applies the mapped keep-outs to
        /// xIncluingKeepOuts and yIncluingKeepOuts. btnOk_Click must set those two fields first.
        /// </summary>
        private void CreateModelMetadata()
        {
            string numRows, numCols, numResponses, 
                rowRange = string.Empty, colRange = string.Empty, responseRange = string.Empty, 
                rowKO = string.Empty, rowKORepl = string.Empty, colKO = string.Empty, colKORepl = string.Empty,
                responseKO = string.Empty, responseKORepl = string.Empty;

            // first create the arguments for the original settings
            numRows = originalX.GetSize(0).ToString();
            // With no range selected, the full extent is written as "1-n", e.g. "1-30" for 30
            // rows.
            numCols = originalX.GetSize(1).ToString();
            // Counts responses in the selection with keep-outs, not in the whole Y matrix.
            numResponses = (this.YIncludingKeepOuts.GetSize(1)).ToString();

            rowRange = dataSelectorX.SelectedRowRange == null ? string.Format("1-{0}", originalX.GetSize(0))
                                                    : this.dataSelectorX.SelectedRowRange.Range;
            colRange = dataSelectorX.SelectedColumnRange == null ? string.Format("1-{0}", originalX.GetSize(1))
                                                     : this.dataSelectorX.SelectedColumnRange.Range;
            responseRange = dataSelectorY.SelectedColumnRange == null ? string.Format("1-{0}", originalY.GetSize(1))
                                                     : this.dataSelectorY.SelectedColumnRange.Range;

            // Raw keep-out strings of the source matrices, still in their original indexing.
            rowKO = this.originalX.GetKeepOut(0);
            colKO = this.originalX.GetKeepOut(1);
            responseKO = this.originalY.GetKeepOut(1);
            // Response keep-outs are mapped into the selected column range. YRANGE is reset to
            // "1-m" before originalRange is written, so both strings carry the same Y range.
            responseKORepl = RangeParserControl.GetMappedKeepOutRange(responseRange, responseKO);
            responseRange = string.Format("1-{0}", this.YIncludingKeepOuts.GetSize(1));

            this.originalRange = new StringBuilder();
            this.originalRange.Append("ROWS=" + numRows + ";");
            this.originalRange.Append("ROWRANGE=" + rowRange + ";");
            this.originalRange.Append("ROWKO=" + rowKO + ";");
            this.originalRange.Append("X=" + numCols + ";");
            this.originalRange.Append("XRANGE=" + colRange + ";");
            this.originalRange.Append("XKO=" + colKO + ";");
            this.originalRange.Append("Y=" + numResponses + ";");
            this.originalRange.Append("YRANGE=" + responseRange + ";");
            this.originalRange.Append("YKO=" + responseKORepl + ";");

            // now create and fill the original arguments, which do not depend on keep outs
            // ranges
            numRows = this.xIncluingKeepOuts.GetSize(0).ToString();
            // The second string uses the keep-out selection's sizes, e.g. ROWS=10 for a 10-row
            // selection of a 30-row matrix.
            numCols = this.xIncluingKeepOuts.GetSize(1).ToString();
            numResponses = this.YIncludingKeepOuts.GetSize(1).ToString();
            // Row and column keep-outs are mapped against the original selected ranges before
            // those ranges are rewritten as "1-n" below.
            rowKORepl = RangeParserControl.GetMappedKeepOutRange(rowRange, this.originalX.GetKeepOut(0));
            colKORepl = RangeParserControl.GetMappedKeepOutRange(colRange, this.originalX.GetKeepOut(1));
            rowRange = string.Format("1-{0}", this.xIncluingKeepOuts.GetSize(0));
            colRange = string.Format("1-{0}", this.xIncluingKeepOuts.GetSize(1));

            // keep outs
            this.mappedRange = new StringBuilder();
            this.mappedRange.Append("ROWS=" + numRows + ";");
            this.mappedRange.Append("ROWRANGE=" + rowRange + ";");
            this.mappedRange.Append("ROWKO=" + rowKORepl + ";");
            this.mappedRange.Append("X=" + numCols + ";");
            this.mappedRange.Append("XRANGE=" + colRange + ";");
            this.mappedRange.Append("XKO=" + colKORepl + ";");
            this.mappedRange.Append("Y=" + numResponses + ";");
            this.mappedRange.Append("YRANGE=" + responseRange + ";");
            this.mappedRange.Append("YKO=" + responseKORepl + ";");

            // The mapped keep-outs now index the selection, so they fit xIncluingKeepOuts
            // directly.
            this.xIncluingKeepOuts.AddKeepOut(rowKORepl, 0, false);
            this.xIncluingKeepOuts.AddKeepOut(colKORepl, 1, false);
            // When X and Y are the same matrix, Y takes the mapped X row keep-outs. Otherwise Y
            // takes its own row keep-outs, mapped to its selected rows.
            if (this.originalY == this.originalX)
                this.yIncluingKeepOuts.AddKeepOut(rowKORepl, 0, false);
            else
            {
                // Y's own selected row range, or its full extent when none is set.
                string rowRangeY = dataSelectorY.SelectedRowRange == null ? string.Format("1-{0}", originalY.GetSize(0))
                                                    : this.dataSelectorY.SelectedRowRange.Range;
                string rowKOReplY = RangeParserControl.GetMappedKeepOutRange(rowRangeY, this.originalY.GetKeepOut(0));
                this.yIncluingKeepOuts.AddKeepOut(rowKOReplY, 0, false);
            }
            // Response keep-outs are applied to Y columns in every case.
            this.yIncluingKeepOuts.AddKeepOut(responseKORepl, 1, false);
        }

        /// <summary>
        /// Builds the audit sentence. A selector's named column and row ranges are preferred, with
        /// the matrix name as fallback, and the validation mode is appended. Example: Applied MLR
        /// analysis on columnrange "C" as predictors and "Y" as responses;Validation type:
        /// Cross-validation.
        /// </summary>
        private string GetUserLogString()
        {
            string s = string.Empty;

            // original matrix/ces + predictors are following
            if (this.selectedX == null)
                return string.Empty;

            if (this.selectedY == null)
                return string.Empty;

            string rowRange = string.Empty, columnRange = string.Empty;

            // Range names, not range strings, appear in the audit text.
            if (this.dataSelectorX.SelectedColumnRange != null)
                columnRange = this.dataSelectorX.SelectedColumnRange.Name;
            if (this.dataSelectorX.SelectedRowRange != null)
                rowRange = this.dataSelectorX.SelectedRowRange.Name;

            if (rowRange != string.Empty && columnRange != string.Empty)
                s = s + "Applied MLR analysis on columnrange \"" + columnRange + "\" and rowrange \"" + rowRange + "\"";
            else if (columnRange != string.Empty && rowRange == string.Empty)
                s = s + "Applied MLR analysis on columnrange \"" + columnRange + "\"";
            else if (columnRange == string.Empty && rowRange != string.Empty)
                s = s + "Applied MLR analysis on rowrange \"" + rowRange + "\"";
            else
                s = s + "Applied MLR analysis on \"" + this.selectedX.GetName() + "\"";

            s = s + " as predictors and";

            // Reset so the Y part is not built from the X range names.
            rowRange = string.Empty; columnRange = string.Empty;
            if (this.dataSelectorY.SelectedColumnRange != null)
                columnRange = this.dataSelectorY.SelectedColumnRange.Name;
            if (this.dataSelectorY.SelectedRowRange != null)
                rowRange = this.dataSelectorY.SelectedRowRange.Name;

            if (rowRange != string.Empty && columnRange != string.Empty)
                s = s + " columnrange \"" + columnRange + "\" and rowrange \"" + rowRange + "\"";
            else if (columnRange != string.Empty && rowRange == string.Empty)
                s = s + " columnrange \"" + columnRange + "\"";
            else if (columnRange == string.Empty && rowRange != string.Empty)
                s = s + " rowrange \"" + rowRange + "\"";
            else
                s = s + " \"" + this.selectedY.GetName() + "\"";

            s = s + " as responses";

            // then the leverage vs cross vs test set validation
            if (this.validationType == ValidationType.Leverage)
                s = s + ";Validation type : Leverage";
            else if (this.validationType == ValidationType.CrossVal)
                s = s + ";Validation type: Cross-validation";
            else if (this.validationType == ValidationType.TestVal)
                s = s + ";Validation type: Test-set validation";

            return s;
        }
        #endregion

        #endregion

        /// <summary>
        /// Catches a left click on the caption Help button and shows help. It returns without
        /// calling base.WndProc, so the default handling of that click does not run; every other
        /// message passes through.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
