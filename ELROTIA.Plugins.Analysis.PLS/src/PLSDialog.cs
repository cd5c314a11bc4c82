/*
 * Collects every input for a partial least squares model in a modal, tabbed form. The inputs are
 * the X and Y selections with automatic keep-outs, per-variable weights, the validation method,
 * the algorithm, the maximum number of components, outlier warning limits and autopretreatments.
 * The constructor sets defaults, OnLoad initialises the four data selectors and attaches most
 * handlers, and OnShown either restores a stored result's settings in recalculate mode or reads
 * the current selections. Selection and option handlers keep selectedX, selectedY, the test
 * matrices, segmentMatrix and the allowed component range in step. Each of them ends in
 * ValidateUserInput, which tracks one pending error through hHnd and enables OK only when none is
 * left. btnOK_Click then fills the public fields and properties, builds the recalculation range
 * strings, writes an audit entry and finally sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Components;
using ELROTIA.Interfaces;


namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// The public fields and properties are the dialog's output. Most keep their initial values
    /// until btnOK_Click runs: maxPCs stays -1, and the weights, the weight values and both range
    /// builders stay null. They are only meaningful after the dialog has closed with OK.
    /// </summary>
    public class PLSDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Cap on the segment count when default or Full segments are built for more than 20
        /// samples.
        /// </summary>
        private const int MAXSEGMENT = 20;
        /// <summary>
        /// Win32 hit-test code for the caption help button. WndProc compares it with the message's
        /// WParam.
        /// </summary>
        private const int HTHELP = 21;
        /// <summary>
        /// Win32 message sent when a mouse button is pressed in the non-client area, such as the
        /// caption. WndProc intercepts it only when it comes with HTHELP.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 161;

        /// <summary>
        /// -1 until OK is pressed; then the chosen maximum number of components.
        /// </summary>
        public long maxPCs = -1;
        /// <summary>
        /// Copied from chkCenter only in btnOK_Click, 1 when checked and 0 otherwise. Before OK it
        /// keeps its initial 1 whatever the checkbox shows.
        /// </summary>
        public int meanCenter = 1;
        /// <summary>
        /// -1 means the optimal number of factors, a positive value a fixed count, 0 no uncertainty
        /// test (set on OK).
        /// </summary>
        int jkPCs = 1;
        /// <summary>
        /// Summary of the X weighting taken from the X weights control. It appears in the inputs
        /// tab summary; the Y field below is its counterpart.
        /// </summary>
        public string xWeightsText = string.Empty;
        public string yWeightsText = string.Empty;
        /// <summary>
        /// Starts as cross validation to match rbtnCross, which the constructor checks before any
        /// validation handler is attached. From then on only the validation handlers and
        /// SetPreviousSettings change it.
        /// </summary>
        private ValidationType validationType = ValidationType.CrossVal;
        /// <summary>
        /// Decides how CreateSegmentMatrix lays out its segments. Besides the setup dialog, the
        /// CrossValType setter and SetPreviousSettings, CreateSegmentMatrix itself rewrites it: it
        /// switches between Full and Random as the sample count crosses MAXSEGMENT.
        /// </summary>
        private CrossValidationType crossValidationType = CrossValidationType.Random;
        /// <summary>
        /// Host application. It is used to initialise the selectors and weight controls, open help,
        /// write the audit entry, look up stored results and build the segment wrapper.
        /// </summary>
        ELROTIA.Interfaces.IApplication app;
        /// <summary>
        /// Written on OK: 0 kernel, 1 wide kernel, 2 orthogonal scores, 3 NIPALS.
        /// SetPreviousSettings reads the same codes back from "algorithm".
        /// </summary>
        public int method;
        /// <summary>
        /// X selection after the automatic row keep-outs and then the column keep-outs have been
        /// removed, or null once nothing is left. The component limit, the segments, the
        /// pretreatment list and most validation checks read it.
        /// </summary>
        ELROTIA.Interfaces.IMatrix selectedX;
        /// <summary>
        /// Whole matrix shown by the X selector, without its range selection. CreateModelMetadata
        /// takes the full size and the keep-outs from it.
        /// </summary>
        ELROTIA.Interfaces.IMatrix originalX;
        /// <summary>
        /// Y counterpart of selectedX, built the same way from the Y selector: row keep-outs first,
        /// then column keep-outs.
        /// </summary>
        ELROTIA.Interfaces.IMatrix selectedY;
        /// <summary>
        /// Whole matrix behind the Y selector. CreateModelMetadata compares it by reference with
        /// originalX to decide how Y's row keep-outs are mapped.
        /// </summary>
        ELROTIA.Interfaces.IMatrix originalY;
        /// <summary>
        /// Set only in btnOK_Click from the X selector; CreateModelMetadata then adds the mapped
        /// row and column keep-outs to it. Null before OK.
        /// </summary>
        ELROTIA.Interfaces.IMatrix xIncluingKeepOuts;
        /// <summary>
        /// Y counterpart. It receives its own mapped column keep-outs, and for rows either X's
        /// mapped row keep-outs or its own.
        /// </summary>
        ELROTIA.Interfaces.IMatrix yIncluingKeepOuts;
        /// <summary>
        /// 1 while cross validation with the uncertainty test is chosen, otherwise 0.
        /// </summary>
        int uncertaintyTest = 0;
        int segmentCount = 0;
        /// <summary>
        /// Cross validation segments. CreateSegmentMatrix builds it, the setup dialog replaces it,
        /// and in recalculate mode it can come from the stored result. At OK it is set to null
        /// unless cross validation is chosen. Its column count lowers the component limit and its
        /// row count is what the Segment getter reports.
        /// </summary>
        ELROTIA.Interfaces.IMatrix segmentMatrix;
        /// <summary>
        /// Requested number of segments, read and adjusted by CreateSegmentMatrix; 0 means none
        /// requested yet.
        /// </summary>
        int segment;
        /// <summary>
        /// Test set X after automatic keep-outs, or null. It is set when test set validation turns
        /// on and whenever a test selector changes, and it is set to null at OK when cross
        /// validation is chosen.
        /// </summary>
        ELROTIA.Interfaces.IMatrix testXMatrix;
        /// <summary>
        /// Test set Y, kept in step with testXMatrix in the same places and also cleared at OK
        /// under cross validation.
        /// </summary>
        ELROTIA.Interfaces.IMatrix testYMatrix;
        /// <summary>
        /// Downweight matrix from the X weights control's Compute. It is taken only at OK, so it is
        /// null while the dialog is open.
        /// </summary>
        ELROTIA.Interfaces.IMatrix xWeights = null;
        ELROTIA.Interfaces.IMatrix yWeights = null;
        /// <summary>
        /// Weight values from the weights controls' GetWeightValues, taken only at OK. In
        /// recalculate mode OnShown feeds stored values of the same kind back into the controls.
        /// </summary>
        ELROTIA.Interfaces.IMatrix xWgtValues = null;
        ELROTIA.Interfaces.IMatrix yWgtValues = null;
        /// <summary>
        /// 14 x 1 column of outlier limits. OnShown may restore a copy from the result,
        /// LoadWarningLimits copies it into the controls, and SetWarningLimitsMatrix rewrites or
        /// clears it at OK.
        /// </summary>
        ELROTIA.Interfaces.IMatrix warningLimits;
        /// <summary>
        /// Shows the one error balloon that ValidateUserInput anchors to hHnd, with errorText as
        /// its message.
        /// </summary>
        ELROTIA.Components.TooltipCtrl unscTooltip = new ELROTIA.Components.TooltipCtrl();
        /// <summary>
        /// Control the current error tooltip is anchored to; null means no error is pending.
        /// ValidateUserInput runs its checks only while this is null, so a pending error is kept
        /// and shown again until a handler clears it.
        /// </summary>
        Control hHnd = null;
        /// <summary>
        /// True until OnShown has restored the selections. Selection, validation and algorithm
        /// handlers skip validation while it is set, so programmatic setup raises no error
        /// tooltips.
        /// </summary>
        bool loadingTime = true;
        /// <summary>
        /// Range string of the checked pretreatment positions. GetRegisteredPretreatments sets it
        /// at OK; it is empty before.
        /// </summary>
        private string registeredPretreatments = string.Empty;
        /// <summary>
        /// Message for the pending error. It is only read while hHnd is non-null.
        /// </summary>
        private string errorText = string.Empty;

        /// <summary>
        /// Designer container that owns toolTipPLS. It is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// ValidateUserInput disables this button whenever an error is pending. Its DialogResult is
        /// OK, and the Enter key also triggers it because it is the AcceptButton.
        /// </summary>
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tabPLS;
        private System.Windows.Forms.TabPage tpInputs;
        private System.Windows.Forms.TabPage tpValidation;
        private System.Windows.Forms.CheckBox chkCenter;
        private System.Windows.Forms.TabPage tpAlgorithm;
        private System.Windows.Forms.CheckedListBox checkListOutputs;
        private System.Windows.Forms.RadioButton rbtnKernel;
        private System.Windows.Forms.RadioButton rbtnWideKernel;
        private System.Windows.Forms.RadioButton rbtnOrthScores;
        private System.Windows.Forms.ToolTip toolTipPLS;
        /// <summary>
        /// The three validation radios share tpValidation as their parent. Checking one unchecks
        /// the others, and both the old and the new button raise CheckedChanged.
        /// </summary>
        private System.Windows.Forms.RadioButton rbtnTestset;
        private System.Windows.Forms.RadioButton rbtnLeverageCorrection;
        private System.Windows.Forms.RadioButton rbtnCross;
        private System.Windows.Forms.Button btnValView;
        private System.Windows.Forms.Button btnModView;
        private System.Windows.Forms.GroupBox grpTestMatrix;
        private System.Windows.Forms.Button btnSetupCV;
        private System.Windows.Forms.CheckBox chkUncertaintyTest;
        /// <summary>
        /// Maximum number of components. UpdatePCValue sets its range and sometimes its value,
        /// btnOK_Click copies its value into maxPCs, and its value is also the Maximum of
        /// nupdnJKPC.
        /// </summary>
        private ELROTIA.Interfaces.NumericControl nupdnMaxPCs;
        private System.Windows.Forms.TabPage tpXWeights;
        /// <summary>
        /// Removed from tabPLS in OnShown, so this page never appears while the dialog is open.
        /// </summary>
        private System.Windows.Forms.TabPage tpOutputs;
        private ELROTIA.Components.WeightCtrl xWeightsControl;
        private System.Windows.Forms.Button btnXWgtsView;
        private System.Windows.Forms.TabPage tpYWeights;
        private System.Windows.Forms.Button btnYWgtsView;
        private ELROTIA.Components.WeightCtrl yWeightsControl;
        private ELROTIA.Components.UnscDataSelector dataSelectorX;
        private ELROTIA.Components.UnscDataSelector dataSelectorY;
        private ELROTIA.Components.UnscDataSelector dataSelectorYTest;
        private ELROTIA.Components.UnscDataSelector dataSelectorXTest;
        /// <summary>
        /// Added to or removed from tabPLS by the outlier checkbox handler. A page that is added
        /// again goes after the other tabs.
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
        /// <summary>
        /// Its state decides whether SetWarningLimitsMatrix writes the limits or sets them to null,
        /// and IssueWarnings reads it at call time.
        /// </summary>
        private System.Windows.Forms.CheckBox chkIdentifyOutliers;
        private System.Windows.Forms.TabPage tbAutopretreatment;
        /// <summary>
        /// Pretreatments applied to the selection. The 0-based positions of the checked items
        /// become registeredPretreatments at OK.
        /// </summary>
        private System.Windows.Forms.CheckedListBox chkLstPretreatments;
        private System.Windows.Forms.Button btnWarningView;
        private System.Windows.Forms.Button btnAutopretreatView;
        private System.Windows.Forms.RadioButton rbtnNipals;
        private System.Windows.Forms.Label lblAuto;
        private System.Windows.Forms.Label labExtraInfo;
        /// <summary>
        /// Read-only summary of algorithm, validation and weights, filled by UpdateDisplayInfo.
        /// </summary>
        private System.Windows.Forms.TextBox txtDisplayInfo;
        private System.Windows.Forms.GroupBox grpUncertaintyTest;
        private System.Windows.Forms.RadioButton rbtnNumPCs;
        private System.Windows.Forms.RadioButton rbtnUseOptimalPC;
        /// <summary>
        /// Fixed factor count for the uncertainty test. It is enabled only while rbtnNumPCs is
        /// checked, and its Maximum follows nupdnMaxPCs.
        /// </summary>
        private ELROTIA.Interfaces.NumericControl nupdnJKPC;
        /// <summary>
        /// Toggles every pretreatment. chkLstPretreatments_ItemCheck also sets it, with this box's
        /// handler detached, so that its state follows the list.
        /// </summary>
        private System.Windows.Forms.CheckBox chkAll;
        /// <summary>
        /// Read-only description of the chosen algorithm, written by SetAlgorithmInfo.
        /// </summary>
        private System.Windows.Forms.TextBox txtalgoinfo;

        /// <summary>
        /// Determines if the plugin is in recalculate mode. 
        /// </summary>
        public bool RecalcMode = false;

        /// <summary>
        /// Contains the metadata from the previous analysis.
        /// </summary>
        public Dictionary<string, string> recalculateMetadata;

        /// <summary>
        /// Contains the range mapped to the original X, Y data 
        /// that was selected by the user to create the PLS results.
        /// </summary>
        /// <remarks> This is only useful when recalculating the analysis.</remarks>
        public StringBuilder mappedRange;

        /// <summary>
        /// Contains the original ranges when creating the PLS results.
        /// </summary>
        /// <remarks> This is only useful when recalculating the analysis.</remarks>
        public StringBuilder originalRange;

        /// <summary>
        /// Property that returns the selected matrix saved by the user.
        /// </summary>
        /// <value>ELROTIA.Interfaces.IMatrix containing selected range for X
        /// saved by the user on the dialog.
        /// </value>
        public ELROTIA.Interfaces.IMatrix SelectedX
        {
            get
            {
                // Null when no X matrix is selected or the automatic keep-outs leave nothing.
                return selectedX;
            }
        }

        /// <summary>
        /// Property that returns the X matrix that has all the keep outs applied to it.
        /// </summary>
        /// <value>ELROTIA.Interfaces.IMatrix that has all the keep out applied to it.</value>
        public ELROTIA.Interfaces.IMatrix XIncludingKeepOuts
        {
            get
            {
                // Null until OK has been pressed.
                return xIncluingKeepOuts;
            }
        }

        /// <summary>
        /// Property that returns the selected matrix saved by the user.
        /// </summary>
        /// <value>ELROTIA.Interfaces.IMatrix containing selected range for Y
        /// saved by the user on the dialog.
        /// </value>
        public ELROTIA.Interfaces.IMatrix SelectedY
        {
            get
            {
                // Null when no Y matrix is selected or the automatic keep-outs leave nothing.
                return selectedY;
            }
        }

        /// <summary>
        /// Property that returns the Y matrix that has all the keep outs applied to it.
        /// </summary>
        /// <value>ELROTIA.Interfaces.IMatrix that has all the keep outs applied to it.</value>
        public ELROTIA.Interfaces.IMatrix YIncludingKeepOuts
        {
            get
            {
                // Null until OK has been pressed.
                return yIncluingKeepOuts;
            }
        }

        /// <summary>
        /// Returns the downweights saved by the user for X.
        /// </summary>
        /// <value> ELROTIA.Interfaces.IMatrix containing the downweights saved for X</value> 
        public ELROTIA.Interfaces.IMatrix XWeights
        {
            get
            {
                // Null until OK has been pressed. After OK it holds the X weights control's
                // Compute result.
                return xWeights;
            }
        }

        /// <summary>
        /// Returns the downweights saved by the user for Y.
        /// </summary>
        /// <value>ELROTIA.Interfaces.IMatrix containing the downweights saved for Y</value>
        public ELROTIA.Interfaces.IMatrix YWeights
        {
            get
            {
                return yWeights;
            }
        }

        /// <summary>
        /// Specifies the value of the X variables after being downweighted.
        /// </summary>
        /// <value>
        /// A matrix containing the weight values of the downweighted variables
        /// in X.
        /// </value>
        public ELROTIA.Interfaces.IMatrix XWgtValues
        {
            get
            {
                // Null until OK has been pressed. After OK it holds the X weights control's weight
                // values.
                return xWgtValues;
            }
        }

        /// <summary>
        /// Specifies the value of the Y variables after being downweighted.
        /// </summary>
        /// <value>
        /// A matrix containing the weight values of the downweighted variables
        /// in Y.
        /// </value>
        public ELROTIA.Interfaces.IMatrix YWgtValues
        {
            get
            {
                return yWgtValues;
            }
        }

        /// <summary>
        /// Specifies how model validation will be performed.
        /// </summary>
        /// <value>
        /// Leverage correction, Cross validation, Test matrix.
        /// </value>
        public ValidationType ValidationType
        {
            get
            {
                // Follows the last validation radio that turned on, or cross validation by
                // default.
                return validationType;
            }
        }

        /// <summary>
        /// Specifies the segment matrix for Cross Validation.
        /// </summary>
        public ELROTIA.Interfaces.IMatrix SegmentMatrix
        {
            get
            {
                // Null after OK when leverage or test set validation was chosen. Before OK it may
                // already hold segments that were built while the component range was computed.
                return segmentMatrix;
            }
        }

        /// <summary>
        /// Specifies the number of cross validation segments, for models that are
        /// created without an existing Segment matrix, this is the number of samples. 
        /// </summary>
        public int Segment
        {
            set
            {
                // CreateSegmentMatrix reads the stored value only when no segment matrix exists
                // yet and the type is not Full. In every other case it overwrites it.
                segment = value;
            }
            // The getter reports the segment matrix row count, not the stored segment field, and 0
            // when no segment matrix exists.
            get
            {
                if (segmentMatrix != null)
                    return (int)(segmentMatrix.GetSize(0));
                else
                    return 0;
            }
        }

        /// <summary>
        /// Specifies how the cross validation segments will be created
        /// </summary>
        public string CrossValType
        {
            set
            {
                // Enum.Parse is case-insensitive here and throws ArgumentException for a name that
                // is not a member.
                crossValidationType = (CrossValidationType)Enum.Parse(typeof(CrossValidationType),
                    value, true);
            }
            get
            {
                // Returns the enum member name, such as Random or Full.
                return crossValidationType.ToString();
            }
        }

        /// <summary>
        /// Returns the Test set X matrix if the Test Set validation option is chosen.
        /// </summary>
        public ELROTIA.Interfaces.IMatrix TestXMatrix
        {
            get
            {
                // Null after OK when cross validation was chosen.
                return testXMatrix;
            }
        }

        /// <summary>
        /// Returns the Test set Y matrix if the Test Set validation option is chosen.
        /// </summary>
        public ELROTIA.Interfaces.IMatrix TestYMatrix
        {
            get
            {
                return testYMatrix;
            }
        }

        /// <summary>
        /// Indicates whether the uncertainty test needs to be performed or not.
        /// </summary>
        public int UncertaintyTest
        {
            get
            {
                return uncertaintyTest;
            }
        }

        /// <summary>
        /// Contains the warning limits.
        /// </summary>
        public ELROTIA.Interfaces.IMatrix WarningLimits
        {
            get
            {
                return warningLimits;
            }
        }

        /// <summary>
        /// Property that determines if warnings should be identified or not.
        /// </summary>
        /// <value>
        /// Returns <paramref name="true"/> if outliers are to be identified and <paramref name="false"/> if they should not be.
        /// </value>
        public bool IssueWarnings
        {
            get
            {
                // Reads the checkbox at call time rather than a value captured at OK.
                return chkIdentifyOutliers.Checked;
            }
        }

        /// <summary>
        /// Property that returns the range of the autopretreatments that were checked.
        /// </summary>
        /// <value>
        /// Returns the string that specifies range of the autopretreatments that were checked.
        /// </value>
        public string RegisteredPretreatments
        {
            get
            {
                // Empty until OK has been pressed.
                return registeredPretreatments;
            }
        }

        /// <summary>
        /// Property that returns the number of Jack Knife PCs.
        /// </summary>
        /// <value>
        /// Returns an int containing the Jack knife PCs.
        /// </value>
        public int JKPCs
        {
            get
            {
                // Before OK this can hold -1 or a count even when no uncertainty test will run,
                // because only btnOK_Click forces it to 0.
                return jkPCs;
            }
        }

        /// <summary>
        /// Sets defaults and registers the form with SettingsSaver only. The selectors are
        /// initialised with the application later, in OnLoad.
        /// </summary>
        public PLSDialog(ELROTIA.Interfaces.IApplication app)
        {
            // Must run before the assignments below, because they set properties on controls that
            // this call creates.
            InitializeComponent();
            this.app = app;
            //Register this dialog for size/position save
            SettingsSaver.Register(this, app);
            // The CheckedChanged handlers for validation, algorithm and outlier controls are
            // attached only in OnLoad, so these assignments run no dialog logic. The exception is
            // rbtnUseOptimalPC, whose handler is wired in InitializeComponent and sets jkPCs to
            // -1.
            rbtnCross.Checked = true;
            rbtnUseOptimalPC.Checked = true;
            rbtnNipals.Checked = true;
            // Called directly because OnCheckNipals is not attached yet.
            SetAlgorithmInfo((int)AlgoInfoFeedbackType.NIPALS);
            // The outlier handler is attached only in OnLoad, so this assignment leaves the tab
            // pages as the designer built them, with tpWarningLimits present.
            chkIdentifyOutliers.Checked = true;
        }

        /// <summary>
        /// Raised by the Load event before the form is first shown, so the selectors are ready when
        /// OnShown reads them.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            // All event wiring happens here, after the constructor's defaults, so those defaults
            // never trigger validation or selector syncing.
            dataSelectorX.Initialize(app);
            dataSelectorY.Initialize(app);
            dataSelectorXTest.Initialize(app);
            dataSelectorYTest.Initialize(app);
            dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
            dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
            dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
            dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
            // Each validation handler checks its own Checked state, because a radio raises
            // CheckedChanged both when it turns on and when it turns off.
            rbtnLeverageCorrection.CheckedChanged += new EventHandler(OnLeverageCorrectionChecked);
            rbtnCross.CheckedChanged += new EventHandler(OnCrossValidationChecked);
            rbtnTestset.CheckedChanged += new EventHandler(OnTestMatrixChecked);
            // The four algorithm radios behave the same way. Only the handler of the newly checked
            // button does any work.
            rbtnNipals.CheckedChanged += new EventHandler(OnCheckNipals);
            rbtnKernel.CheckedChanged += new EventHandler(OnCheckKernelPLS);
            rbtnWideKernel.CheckedChanged += new EventHandler(OnCheckWideKernel);
            rbtnOrthScores.CheckedChanged += new EventHandler(OnCheckOrthoScoresPLS);
            // The uncertainty and outlier checkbox handlers are attached here. The uncertainty
            // radios, both numeric controls, chkCenter and chkAll were already wired in
            // InitializeComponent.
            chkUncertaintyTest.CheckedChanged += new EventHandler(chkUncertaintyTest_CheckedChanged);
            chkIdentifyOutliers.CheckedChanged += new EventHandler(chkIssueWarnings_CheckedChanged);
            // X weight edits change the component limit, because downweighted X variables are
            // subtracted from the variable count.
            xWeightsControl.WeightsUpdated += new EventHandler(xWeightsControl_WeightsUpdated);
            yWeightsControl.WeightsUpdated += new EventHandler(yWeightsControl_WeightsUpdated);
        }

        /// <summary>
        /// Runs after OnLoad, so the selectors already hold their matrices when they are read here.
        /// It is also the first place where validation may show an error balloon.
        /// </summary>
        private void OnShown(object sender, System.EventArgs e)
        {
            /* Remove the outputs tab page because selecting predicted and Y 
             * Response matrix as an output should not be allowed to select */
            this.tabPLS.Controls.Remove(this.tpOutputs);

            // In recalculate mode the caller's recalculateMetadata must hold "internalname". The
            // result it names supplies the matrices, segments, weight values and warning limits.
            if (this.RecalcMode == true)
            { // When in recalculate mode
                // The Dictionary indexer throws KeyNotFoundException when internalname is absent,
                // so the caller must supply it.
                String key = this.recalculateMetadata["internalname"];
                IResult result = this.app.GetProject().GetResultByInternalName(key);

                // Only the exact lowercase string "true" counts. "True" leaves allDownWeighted
                // false, and then the stored keep-outs are applied.
                bool allDownWeighted = false;
                if (this.recalculateMetadata.ContainsKey("downweight") &&
                    this.recalculateMetadata["downweight"] != null &&
                    this.recalculateMetadata["downweight"].Equals("true"))
                    allDownWeighted = true;

                // x and y are used directly below. xtest and ytest may be null and are checked
                // before use.
                IMatrix origX = result.GetMatrix("x");
                IMatrix origY = result.GetMatrix("y");
                IMatrix origXTest = result.GetMatrix("xtest");
                IMatrix origYTest = result.GetMatrix("ytest");
                // Cloned with ranges cleared, so the selectors start from the whole stored
                // matrices. The previous keep-outs are then re-applied from metadata.
                IMatrix xUnscaled = origX.Clone();
                xUnscaled.ClearColumnRange();
                xUnscaled.ClearRowRange();
                IMatrix yUnscaled = origY.Clone();
                yUnscaled.ClearColumnRange();
                yUnscaled.ClearRowRange();
                //add keep outs. If all are downweighted then don't add any keep
                //out explicitly, because when the new analysis is computed, everything
                //will be kept out automatically. But when the above flag is not set, it is
                //implied that at least one of the downweights was a downweight and hence
                //we need to selectively set the keep outs.
                if (!allDownWeighted)
                {
                    // Each metadata key is used only when it is present, non-null and non-empty.
                    // Otherwise that dimension gets no keep-outs.
                    if (this.recalculateMetadata.ContainsKey("samples") &&
                        this.recalculateMetadata["samples"] != null &&
                        this.recalculateMetadata["samples"] != string.Empty)
                    {
                        // The same sample list is kept out of X and Y so both keep the same rows.
                        xUnscaled.AddKeepOut(this.recalculateMetadata["samples"], 0, true);
                        yUnscaled.AddKeepOut(this.recalculateMetadata["samples"], 0, true);
                    }
                    if (this.recalculateMetadata.ContainsKey("xvars") &&
                        this.recalculateMetadata["xvars"] != null &&
                        this.recalculateMetadata["xvars"] != string.Empty)
                    {
                        xUnscaled.AddKeepOut(this.recalculateMetadata["xvars"], 1, true);
                    }
                    if (this.recalculateMetadata.ContainsKey("yvars") &&
                        this.recalculateMetadata["yvars"] != null &&
                        this.recalculateMetadata["yvars"] != string.Empty)
                    {
                        yUnscaled.AddKeepOut(this.recalculateMetadata["yvars"], 1, true);
                    }
                }
                //now refresh the rest of the data selectors as required
                //the X, Y data selector's have to reflect the previous run's ranges
                dataSelectorX.SetMatrix(xUnscaled);
                dataSelectorY.SetMatrix(yUnscaled);
                if (origXTest != null)
                {
                    // Unlike X and Y, the test clones are handed to their selectors first and
                    // receive their keep-outs afterwards, on the object the selector now holds.
                    IMatrix xUnscaledTest = origXTest.Clone();
                    xUnscaledTest.ClearColumnRange();
                    xUnscaledTest.ClearRowRange();
                    dataSelectorXTest.SetMatrix(xUnscaledTest);
                    if (!allDownWeighted && this.recalculateMetadata.ContainsKey("xorgvars") &&
                        this.recalculateMetadata["xorgvars"] != null &&
                        this.recalculateMetadata["xorgvars"] != string.Empty)
                    {
                        xUnscaledTest.AddKeepOut(this.recalculateMetadata["xorgvars"], 1, true);
                    }
                }
                if (origYTest != null)
                {
                    IMatrix yUnscaledTest = origYTest.Clone();
                    yUnscaledTest.ClearColumnRange();
                    yUnscaledTest.ClearRowRange();
                    dataSelectorYTest.SetMatrix(yUnscaledTest);
                    if (!allDownWeighted && this.recalculateMetadata.ContainsKey("yorgvars") &&
                        this.recalculateMetadata["yorgvars"] != null &&
                        this.recalculateMetadata["yorgvars"] != string.Empty)
                    {
                        yUnscaledTest.AddKeepOut(this.recalculateMetadata["yorgvars"], 1, true);
                    }
                }
                // The X and Y matrix choice is locked in recalculate mode; only ranges, keep-outs
                // and weights can change.
                dataSelectorX.EnableMatrix = false;
                dataSelectorY.EnableMatrix = false;
                //when in recalculate mode we shouldn't create new matrix range objects when a 
                //selection is made, we should only use previously created matrix ranges.
                dataSelectorX.ShouldCreateMatrixRange = false;
                dataSelectorY.ShouldCreateMatrixRange = false;
                dataSelectorXTest.ShouldCreateMatrixRange = false;
                dataSelectorYTest.ShouldCreateMatrixRange = false;
                // Read only after SetMatrix so the fields reflect the restored matrices.
                originalX = dataSelectorX.GetMatrix();
                selectedX = dataSelectorX.GetSelectedMatrix();
                originalY = dataSelectorY.GetMatrix();
                selectedY = dataSelectorY.GetSelectedMatrix();
                testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                testYMatrix = dataSelectorYTest.GetSelectedMatrix();

                // A stored segment matrix is carried into the dialog. Later rebuilds then take
                // their segment count from its row count unless the type is Full.
                IMatrix segMat = result.GetMatrix("segments");
                if (segMat != null)
                {
                    segMat.FileNode = false;
                    segmentMatrix = segMat.Clone();
                }

                // Both weight controls receive the application before they get any matrix, in
                // every branch below.
                xWeightsControl.InitializeApp(this.app);
                yWeightsControl.InitializeApp(this.app);
                IMatrix xValMat = result.GetMatrix("xweightvalues");
                IMatrix yValMat = result.GetMatrix("yweightvalues");
                // Stored weight values are used only when both the X and the Y values exist.
                // Otherwise both controls are built from the restored selections, as in a new
                // analysis.
                if (xValMat != null && yValMat != null)
                {
                    xValMat = xValMat.Clone();
                    yValMat = yValMat.Clone();
                    // With every variable downweighted, each row of the weight values named by
                    // xorgvars or yorgvars gets 2, 0, 0 in columns 0 to 2. The values are then
                    // paired with the unscaled matrices, which had no keep-outs added.
                    if (allDownWeighted)
                    {
                        if (this.recalculateMetadata.ContainsKey("xorgvars") && this.recalculateMetadata["xorgvars"] != null
                            && this.recalculateMetadata["xorgvars"] != string.Empty)
                        {
                            List<int> org = RangeParserControl.GetList(this.recalculateMetadata["xorgvars"]);
                            foreach (int i in org)
                            {
                                xValMat.SetElement(2, i, 0);
                                xValMat.SetElement(0, i, 1);
                                xValMat.SetElement(0, i, 2);
                            }
                        }
                        if (this.recalculateMetadata.ContainsKey("yorgvars") && this.recalculateMetadata["yorgvars"] != null
                            && this.recalculateMetadata["yorgvars"] != string.Empty)
                        {
                            List<int> org = RangeParserControl.GetList(this.recalculateMetadata["yorgvars"]);
                            foreach (int i in org)
                            {
                                yValMat.SetElement(2, i, 0);
                                yValMat.SetElement(0, i, 1);
                                yValMat.SetElement(0, i, 2);
                            }
                        }
                        xWeightsControl.SetWeightValues(xValMat, xUnscaled);
                        yWeightsControl.SetWeightValues(yValMat, yUnscaled);
                    }
                    else
                    {
                        // Otherwise the rows named by xorgvars are removed from the weight values
                        // before pairing with selectedX. The list is applied along dimension 0
                        // here, but along dimension 1 of the data matrices.
                        if (this.recalculateMetadata.ContainsKey("xorgvars") && this.recalculateMetadata["xorgvars"] != null
                            && this.recalculateMetadata["xorgvars"] != string.Empty)
                        {
                            xValMat.AddKeepOut(this.recalculateMetadata["xorgvars"], 0, true);
                        }
                        // Called whether or not xorgvars added a keep-out, so the X and Y weight
                        // values both pass through the same step.
                        xValMat = xValMat.GetMatrixWithoutKeepouts();
                        if (this.recalculateMetadata.ContainsKey("yorgvars") && this.recalculateMetadata["yorgvars"] != null
                            && this.recalculateMetadata["yorgvars"] != string.Empty)
                        {
                            yValMat.AddKeepOut(this.recalculateMetadata["yorgvars"], 0, true);
                        }
                        yValMat = yValMat.GetMatrixWithoutKeepouts();
                        // Paired with selectedX and selectedY as just read from the restored
                        // selectors, which already carry the metadata keep-outs.
                        xWeightsControl.SetWeightValues(xValMat, selectedX);
                        yWeightsControl.SetWeightValues(yValMat, selectedY);
                    }
                    
                }
                else
                {
                    xWeightsControl.InitializeMatrix(selectedX);
                    yWeightsControl.InitializeMatrix(selectedY);
                }
                

                // A stored warning limit matrix, when present, is copied so LoadWarningLimits can
                // fill the controls and SetWarningLimitsMatrix can rewrite it at OK.
                IMatrix warnLimitMatrix = result.GetMatrix("warninglimits");
                if (warnLimitMatrix != null)
                {
                    warnLimitMatrix.FileNode = false;
                    warningLimits = warnLimitMatrix.Clone();
                }

                // From here recalculateMetadata is the stored result's full metadata, not the
                // dictionary passed in. SetPreviousSettings and LoadPretreatments read this one.
                recalculateMetadata = result.GetAllMetadata();
                // The PC range must be set before SetPreviousSettings, which restores maxpcs only
                // when it fits the control's Minimum and Maximum. Passing false keeps the default
                // value from being reset.
                UpdatePCValue(false);
                SetPreviousSettings();
            }
            else
            {
                // In a new analysis the selectors already hold their initial selection. Automatic
                // keep-outs are applied to rows, then columns, each followed by
                // GetMatrixWithoutKeepouts, which may yield null when everything is kept out.
                originalX = dataSelectorX.GetMatrix();
                selectedX = dataSelectorX.GetSelectedMatrix();
                originalY = dataSelectorY.GetMatrix();
                selectedY = dataSelectorY.GetSelectedMatrix();
                if (selectedX != null)
                { // Apply keep outs
                    selectedX.SetAutomaticKeepOut(
                        0, (KeepOutType)16);
                    selectedX = selectedX.GetMatrixWithoutKeepouts();
                    if (selectedX != null)
                    {
                        selectedX.SetAutomaticKeepOut(1, (KeepOutType)62);
                        selectedX = selectedX.GetMatrixWithoutKeepouts();
                    }
                }
                if (selectedY != null)
                {
                    selectedY.SetAutomaticKeepOut(0, (KeepOutType)16);
                    selectedY = selectedY.GetMatrixWithoutKeepouts();
                    if (selectedY != null)
                    {
                        selectedY.SetAutomaticKeepOut(1, (KeepOutType)62);
                        selectedY = selectedY.GetMatrixWithoutKeepouts();
                    }
                }
                //Refresh the new keep out information
                this.dataSelectorX.ShowInfo();
                this.dataSelectorY.ShowInfo();
                xWeightsControl.InitializeApp(this.app);
                yWeightsControl.InitializeApp(this.app);
                // The weights controls get the new selection before UpdatePCValue, so the
                // downweighted count it reads belongs to this selection.
                xWeightsControl.InitializeMatrix(selectedX);
                yWeightsControl.InitializeMatrix(selectedY);
                // Passing true gives a new analysis the default component count taken from the
                // limit, for example 7 when the limit is 27.
                UpdatePCValue(true);
            }
            // Cleared before the last steps so later user changes validate normally.
            loadingTime = false;
            // Runs after both branches. In recalculate mode it reads the stored metadata that was
            // assigned above.
            LoadPretreatments();
            

            // Built after the algorithm and validation settings have been restored, so the summary
            // matches them.
            UpdateDisplayInfo();
            // dataSelectorX is passed as the caller for errors that take the calling control as
            // owner.
            ValidateUserInput(this.dataSelectorX);
        }

        /// <summary>
        /// Recomputes selectedX and keeps Y and the test X selector in step when they view the same
        /// matrix. Then refreshes segments, the PC range and the weights controls, and revalidates.
        /// </summary>
        private void dataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Read again because the user may have picked a different matrix in the selector, not
            // just a different range.
            originalX = dataSelectorX.GetMatrix();
            selectedX = dataSelectorX.GetSelectedMatrix();
            if (selectedX != null)
            {
                selectedX.SetAutomaticKeepOut(0,
                    (KeepOutType)16);
                selectedX = selectedX.GetMatrixWithoutKeepouts();
                if (selectedX != null)
                {
                    selectedX.SetAutomaticKeepOut(1, (KeepOutType)62);
                    selectedX = selectedX.GetMatrixWithoutKeepouts();
                }
            }
            this.dataSelectorX.ShowInfo();
            // Reference equality: when X and Y share one matrix object, Y's display is refreshed
            // to show the new keep-outs.
            if (dataSelectorX.GetMatrix() == dataSelectorY.GetMatrix())
            {
                dataSelectorY.Refresh();
            }
            if (this.validationType == ValidationType.TestVal)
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
            // A row change on a matrix shared with Y is copied to Y so both use the same samples.
            // Y's handler is detached meanwhile so the assignment does not re-enter it and echo
            // the change back.
            if ((selectedRange is MatrixRowRange) && (dataSelectorX.GetMatrix() == dataSelectorY.GetMatrix()))
            {
                // Removing a new delegate instance works because delegates compare equal when they
                // wrap the same method on the same target.
                dataSelectorY.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
                dataSelectorY.SelectedRowRange = dataSelectorX.SelectedRowRange;
                selectedY = dataSelectorY.GetSelectedMatrix();
                if (selectedY != null)
                {
                    selectedY.SetAutomaticKeepOut(0, (KeepOutType)16);
                    selectedY = selectedY.GetMatrixWithoutKeepouts();
                    if (selectedY != null)
                    {
                        selectedY.SetAutomaticKeepOut(1, (KeepOutType)62);
                        selectedY = selectedY.GetMatrixWithoutKeepouts();
                    }
                }
                // Reattached right after the copy, so the next user change on Y is handled
                // normally.
                dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
            }
            // Under test set validation, a column change on a matrix shared with the test X
            // selector is copied there so training and test X keep the same variables.
            if ((validationType == ValidationType.TestVal) && (selectedRange is MatrixColumnRange))
            {
                if (dataSelectorX.GetMatrix() == dataSelectorXTest.GetMatrix())
                {
                    dataSelectorXTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
                    dataSelectorXTest.SelectedColumnRange = dataSelectorX.SelectedColumnRange;
                    testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                    if (testXMatrix != null)
                    {
                        testXMatrix.SetAutomaticKeepOut(0, (KeepOutType)16);
                        testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                        if (testXMatrix != null)
                        {
                            testXMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                            testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                        }
                    }
                    dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
                }
            }
            else if (validationType == ValidationType.CrossVal)
            {
                // Segments follow the sample count, so they are rebuilt after the X selection
                // changes.
                CreateSegmentMatrix();
            }
            
            if (!loadingTime)
            {
                
                // An error held by a control outside this list is shown again unchanged. An error
                // held by one of the listed controls may be resolved by this change, so it is
                // cleared and all checks run again.
                if (hHnd != null && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest
                    && hHnd != rbtnKernel && hHnd != rbtnNipals && hHnd != rbtnOrthScores && hHnd != rbtnWideKernel)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorX);
                }
            }
            LoadPretreatments();

            // The PC default is reset because the selection shape changed; the weights controls
            // are then re-initialised for the new selection.
            UpdatePCValue(true);
            // The weights controls are rebuilt after the range update, so they list the variables
            // of the new selection.
            xWeightsControl.InitializeMatrix(selectedX);
            yWeightsControl.InitializeMatrix(selectedY);
        }

        /// <summary>
        /// Counterpart of the X handler for the responses. Y's shape enters neither the component
        /// limit nor the segments, so those are updated only when a row change is mirrored into X.
        /// </summary>
        private void dataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            originalY = dataSelectorY.GetMatrix();
            selectedY = dataSelectorY.GetSelectedMatrix();
            if (selectedY != null)
            {
                selectedY.SetAutomaticKeepOut(
                    0, (KeepOutType)16);
                selectedY = selectedY.GetMatrixWithoutKeepouts();
                if (selectedY != null)
                {
                    selectedY.SetAutomaticKeepOut(1, (KeepOutType)62);
                    selectedY = selectedY.GetMatrixWithoutKeepouts();
                }
            }
            this.dataSelectorY.ShowInfo();
            if (dataSelectorX.GetMatrix() == dataSelectorY.GetMatrix())
            {
                dataSelectorX.Refresh();
            }
            if (this.validationType == ValidationType.TestVal)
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
            // Mirrors a row change into X. X's handler is detached, so the segment rebuild and PC
            // update it would do are repeated here.
            if ((selectedRange is MatrixRowRange) && (dataSelectorY.GetMatrix() == dataSelectorX.GetMatrix()))
            {
                dataSelectorX.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
                dataSelectorX.SelectedRowRange = dataSelectorY.SelectedRowRange;
                selectedX = dataSelectorX.GetSelectedMatrix();
                if (selectedX != null)
                {
                    selectedX.SetAutomaticKeepOut(0, (KeepOutType)16);
                    selectedX = selectedX.GetMatrixWithoutKeepouts();
                    if (selectedX != null)
                    {
                        selectedX.SetAutomaticKeepOut(1, (KeepOutType)62);
                        selectedX = selectedX.GetMatrixWithoutKeepouts();
                    }
                    // Inside the null check, so when the mirrored rows leave no X the component
                    // range is not updated here.
                    UpdatePCValue(true);
                }
                if (validationType == ValidationType.CrossVal)
                {
                    CreateSegmentMatrix();
                }
                dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
            }
            if ((validationType == ValidationType.TestVal) && (selectedRange is MatrixColumnRange))
            {
                if (dataSelectorY.GetMatrix() == dataSelectorYTest.GetMatrix())
                {
                    dataSelectorYTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
                    dataSelectorYTest.SelectedColumnRange = dataSelectorY.SelectedColumnRange;
                    testYMatrix = dataSelectorYTest.GetSelectedMatrix();
                    if (testYMatrix != null)
                    {
                        testYMatrix.SetAutomaticKeepOut(0, (KeepOutType)16);
                        testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                        if (testYMatrix != null)
                        {
                            testYMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                            testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                        }
                    }
                    dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
                }
            }
           
            if (!loadingTime)
            {
               
                // The test X selector is missing from this list, so an error held there is shown
                // again rather than rechecked. The X handler treats the test Y selector the same
                // way.
                if (hHnd != null && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorYTest
                    && hHnd != rbtnKernel && hHnd != rbtnNipals && hHnd != rbtnOrthScores && hHnd != rbtnWideKernel)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorY);
                }
            }
            // Both controls are rebuilt, X included, because a mirrored row change may have
            // replaced selectedX.
            yWeightsControl.InitializeMatrix(selectedY);
            xWeightsControl.InitializeMatrix(selectedX);
        }

        /// <summary>
        /// Recomputes the test X matrix and mirrors a row change into the test Y selector when both
        /// view the same matrix.
        /// </summary>
        private void dataSelectorXTest_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            testXMatrix = dataSelectorXTest.GetSelectedMatrix();
            if (testXMatrix != null)
            {
                testXMatrix.SetAutomaticKeepOut(
                    0, (KeepOutType)16);
                testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                if (testXMatrix != null)
                {
                    testXMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                    testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                }
            }
            this.dataSelectorXTest.ShowInfo();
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
            // Test X and test Y keep the same rows when they share one matrix.
            if ((selectedRange is MatrixRowRange) && (dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix()))
            {
                dataSelectorYTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
                dataSelectorYTest.SelectedRowRange = dataSelectorXTest.SelectedRowRange;
                testYMatrix = dataSelectorYTest.GetSelectedMatrix();
                if (testYMatrix != null)
                {
                    testYMatrix.SetAutomaticKeepOut(0, (KeepOutType)16);
                    testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                    if (testYMatrix != null)
                    {
                        testYMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                        testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                    }
                }
                dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
            }
           
            if (!loadingTime)
            {
               // The Y selector is missing from this list, so an error it holds is shown again
               // rather than rechecked.
               if (hHnd != null && hHnd != this.dataSelectorX && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest
                    && hHnd != rbtnKernel && hHnd != rbtnNipals && hHnd != rbtnOrthScores && hHnd != rbtnWideKernel)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    // Passing the test X selector makes it the anchor for checks that use the
                    // calling control, such as a mismatch in the test set sample counts.
                    ValidateUserInput(dataSelectorXTest);
                } 
            }
        }

        /// <summary>
        /// Counterpart of the test X handler for test Y. Neither test handler touches segments, the
        /// component range or the weights controls.
        /// </summary>
        private void dataSelectorYTest_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            testYMatrix = dataSelectorYTest.GetSelectedMatrix();
            if (testYMatrix != null)
            {
                testYMatrix.SetAutomaticKeepOut(
                    0, (KeepOutType)16);
                testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                if (testYMatrix != null)
                {
                    testYMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                    testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                }
            }
            this.dataSelectorYTest.ShowInfo();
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
            // Same row syncing as for test X, in the other direction.
            if ((selectedRange is MatrixRowRange) && (dataSelectorXTest.GetMatrix() == dataSelectorYTest.GetMatrix()))
            {
                dataSelectorXTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
                dataSelectorXTest.SelectedRowRange = dataSelectorYTest.SelectedRowRange;
                testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                if (testXMatrix != null)
                {
                    testXMatrix.SetAutomaticKeepOut(0, (KeepOutType)16);
                    testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                    if (testXMatrix != null)
                    {
                        testXMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                        testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                    }
                }
                dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
            }
         
            if (!loadingTime)
            {
                // Here the X selector is the one left out of the list, so an error it holds is
                // shown again unchanged.
                if (hHnd != null && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest
                    && hHnd != rbtnKernel && hHnd != rbtnNipals && hHnd != rbtnOrthScores && hHnd != rbtnWideKernel)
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
        /// Acts only when this button becomes checked. The cross validation handler's else branch
        /// disables the setup button and the uncertainty test when leverage takes over.
        /// </summary>
        private void OnLeverageCorrectionChecked(object sender, System.EventArgs e)
        {
            // The handler is attached only to rbtnLeverageCorrection, so the cast always succeeds.
            RadioButton radio = (RadioButton)sender;
            if (radio.Checked)
            {
                validationType = ValidationType.Leverage;
                // Leverage correction drops the segment term from the PC limit, so the range is
                // recomputed without resetting the chosen value.
                UpdatePCValue(false);
                if (!loadingTime)
                {
                    // All three validation radios and the four selectors are listed, because a new
                    // validation type can clear a sample-count or test set error held by any of
                    // them. Example: 2 samples fail under cross validation but pass under
                    // leverage.
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset 
                        && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest) 
                    {
                        ValidateUserInput(hHnd);
                    }
                    else
                    {
                        // Clearing hHnd lets every check run again from the first one.
                        hHnd = null;
                        ValidateUserInput(rbtnLeverageCorrection);
                    }
                }
            }
        }

        /// <summary>
        /// Both branches matter here: the uncertainty test and the setup button are available only
        /// while this button is checked.
        /// </summary>
        private void OnCrossValidationChecked(object sender, System.EventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            if (radio.Checked)
            {
                validationType = ValidationType.CrossVal;
                btnSetupCV.Enabled = true;
                chkUncertaintyTest.Enabled = true;
                // The uncertainty test follows its checkbox, which keeps its state while another
                // validation is chosen.
                if (chkUncertaintyTest.Checked)
                {
                    uncertaintyTest = 1;
                    grpUncertaintyTest.Enabled = true;
                    // Keeps the fixed factor count within the current maximum components when the
                    // test becomes available again.
                    nupdnJKPC.Maximum = nupdnMaxPCs.Value;
                }
                else
                {
                    uncertaintyTest = 0;
                    grpUncertaintyTest.Enabled = false;
                }
                // Cross validation puts the segment term back into the limit, so the allowed range
                // is recomputed while the current value is kept where it still fits.
                UpdatePCValue(false);
                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset 
                        && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest)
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
                // Leaving cross validation disables the uncertainty test and forces
                // uncertaintyTest to 0 without unchecking the box, so returning restores it.
                btnSetupCV.Enabled = false;
                chkUncertaintyTest.Enabled = false;
                grpUncertaintyTest.Enabled = false;
                uncertaintyTest = 0;

            }
        }

        /// <summary>
        /// Turning on enables the test selectors and, in a new analysis, preloads them. Turning off
        /// only disables them.
        /// </summary>
        private void OnTestMatrixChecked(object sender, System.EventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            if (radio.Checked)
            {
                validationType = ValidationType.TestVal;
                grpTestMatrix.Enabled = true;
                // Detached while the test selectors are preloaded, so the copies do not run the
                // syncing handlers.
                dataSelectorXTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
                dataSelectorYTest.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);
                this.dataSelectorXTest.Enabled = true;
                this.dataSelectorYTest.Enabled = true;
                // In a new analysis the test selectors start as copies of the X and Y selections.
                // In recalculate mode they keep the stored test matrices set in OnShown.
                if (!RecalcMode)
                {
                    this.dataSelectorXTest.SetMatrix(dataSelectorX.GetMatrix());
                    this.dataSelectorXTest.SelectedRowRange = dataSelectorX.SelectedRowRange;
                    this.dataSelectorXTest.SelectedColumnRange = dataSelectorX.SelectedColumnRange;
                    testXMatrix = dataSelectorXTest.GetSelectedMatrix();
                    if (testXMatrix != null)
                    {
                        // Here both automatic keep-outs are set before a single
                        // GetMatrixWithoutKeepouts.
                        testXMatrix.SetAutomaticKeepOut(0, (KeepOutType)16);
                        testXMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                        testXMatrix = testXMatrix.GetMatrixWithoutKeepouts();
                    }
                    this.dataSelectorYTest.SetMatrix(dataSelectorY.GetMatrix());
                    this.dataSelectorYTest.SelectedRowRange = dataSelectorY.SelectedRowRange;
                    this.dataSelectorYTest.SelectedColumnRange = dataSelectorY.SelectedColumnRange;
                    testYMatrix = dataSelectorYTest.GetSelectedMatrix();
                    if (testYMatrix != null)
                    {
                        testYMatrix.SetAutomaticKeepOut(0, (KeepOutType)16);
                        testYMatrix.SetAutomaticKeepOut(1, (KeepOutType)62);
                        testYMatrix = testYMatrix.GetMatrixWithoutKeepouts();
                    }
                }
                // Reattached before validation, so later user edits on the test selectors sync and
                // revalidate again.
                dataSelectorXTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorXTest_RangeSelectionChanged);
                dataSelectorYTest.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorYTest_RangeSelectionChanged);

                // Test set validation has no segment term in the limit, the same as leverage
                // correction.
                UpdatePCValue(false);
                if (!loadingTime)
                {
                    if (hHnd != null && hHnd != rbtnLeverageCorrection && hHnd != rbtnCross && hHnd != rbtnTestset
                        && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest)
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
                // The test matrices are left as they are here. btnOK_Click clears them only when
                // cross validation is chosen.
                grpTestMatrix.Enabled = false;
                this.dataSelectorXTest.Enabled = false;
                this.dataSelectorYTest.Enabled = false;
            }
        }

        /// <summary>
        /// Invoked when clicking the crossvalidation setup button.
        /// Displays the Crossvalidation setup dialog.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="System.EventArgs">EventArgs</see> that contains the event data.
        /// </param>
        private void OnCrossValidationSetupClick(object sender, System.EventArgs e)
        {
            // Three samples is the same minimum CreateSegmentMatrix needs.
            if (selectedX == null || selectedX.GetSize(0) < 3)
            {
                MessageBox.Show(
                    "There are not enough samples in the selected sample set " +
                    "(or too many samples kept out)" +
                    "to create cross validation segments. Make sure at " +
                    "least three samples are left after selecting samples to keep out.",
                    "Partial Least Squares", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            // The setup dialog receives the current selection, the whole X matrix and any existing
            // segments.
            PLSCVSetup setupDlg = new PLSCVSetup(app, selectedX, originalX, this.SegmentMatrix);
            if (setupDlg.ShowDialog() == DialogResult.OK)
            {
                // Accepted segments replace the current ones. A new analysis keeps them at OK,
                // while in recalculate mode OK rebuilds the segments from this type and the
                // matrix's row count.
                segmentMatrix = setupDlg.SegmentMatrix;
                crossValidationType = setupDlg.CrossValidationType;
                segmentCount = setupDlg.SegmentCount;
                // The segment matrix's column count enters the PC limit, so the range is
                // recomputed.
                UpdatePCValue(false);
            }
        }

        /// <summary>
        /// Centring takes one from the sample side of the limit. If the new Maximum falls below the
        /// current value, NumericUpDown lowers the value to the Maximum.
        /// </summary>
        private void chkCenter_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdatePCValue(false);
        }

        /// <summary>
        /// Copies the button's DialogResult, Cancel, which closes the modal dialog without any of
        /// the OK steps.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Read first because GetUserLogString reports it at the end.
            maxPCs = (long)(Convert.ToInt32(nupdnMaxPCs.Value));
            // Taken before CreateModelMetadata, which reads both matrices and adds the mapped
            // keep-outs to them.
            this.xIncluingKeepOuts = this.dataSelectorX.GetSelectedMatrix(false);
            this.yIncluingKeepOuts = this.dataSelectorY.GetSelectedMatrix(false);
            CreateModelMetadata();

            // Codes 0 to 3 must stay in step with the "algorithm" cases in SetPreviousSettings.
            if (rbtnKernel.Checked)
            {
                method = 0;
            }
            else if (rbtnWideKernel.Checked)
            {
                method = 1;
            }
            else if (rbtnOrthScores.Checked)
            {
                method = 2;
            }
            else if (rbtnNipals.Checked)
            {
                method = 3;
            }
            if (chkCenter.Checked)
            {
                meanCenter = 1;
            }
            else
            {
                meanCenter = 0;
            }
            // jkPCs is 0 unless cross validation with the uncertainty test is chosen.
            if ((validationType != ValidationType.CrossVal) ||
          ((validationType == ValidationType.CrossVal) && (uncertaintyTest == 0)))
            {
                // Example: test set validation with the uncertainty box still checked gives jkPCs
                // 0, because the test only runs under cross validation.
                jkPCs = 0;
            }
            // The weights are computed only here, after all weight edits are finished.
            xWeights = xWeightsControl.Compute();
            yWeights = yWeightsControl.Compute();
            xWgtValues = xWeightsControl.GetWeightValues();
            yWgtValues = yWeightsControl.GetWeightValues();
            xWeightsText = xWeightsControl.GetWeightsInfo();
            yWeightsText = yWeightsControl.GetWeightsInfo();
            // Writes the limits from the controls or sets them to null, depending on outlier
            // identification.
            SetWarningLimitsMatrix();
            registeredPretreatments = GetRegisteredPretreatments();
            // Only the inputs of the chosen validation are kept; the others are nulled so callers
            // see a single validation source.
            if (validationType == ValidationType.Leverage)
            {
                // Leverage also keeps whatever test matrices were last set, because only the cross
                // validation branch clears them.
                segmentMatrix = null;
            }
            else if (validationType == ValidationType.TestVal)
            {
                segmentMatrix = null;
            }
            else
            {
                // Under cross validation the test matrices are dropped even if a test set was
                // filled in earlier.
                testXMatrix = null;
                testYMatrix = null;
                // Recalculation always rebuilds segments for the current selection. A new analysis
                // keeps segments made by the setup dialog.
                if (RecalcMode)
                {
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
            // Runs after every output has been set, because the log string reads maxPCs, the
            // selections and validationType.
            app.Audit(GetUserLogString());
            // Set last so every public field and property is filled before the caller reads them.
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview is true, so F1 reaches here whichever child control has focus.
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// Shared by F1 and the caption help button, and it always opens the same topic.
        /// </summary>
        private void ShowHelp()
        {
            this.app.ShowHelp("Partial Least Squares", "analysisdlg.htm");
        }

        /// <summary>
        /// Attached in OnLoad, so SetPreviousSettings also runs it when it restores the box. The
        /// box itself is enabled only while cross validation is chosen.
        /// </summary>
        private void chkUncertaintyTest_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkUncertaintyTest.Checked)
            {
                uncertaintyTest = 1;
                grpUncertaintyTest.Enabled = true;
                // Keeps the factor count for the uncertainty test within the maximum components.
                nupdnJKPC.Maximum = nupdnMaxPCs.Value;
            }
            else
            {
                uncertaintyTest = 0;
                grpUncertaintyTest.Enabled = false;
            }
        }

        /// <summary>
        /// Only the checked side acts. rbtnNumPCs_CheckedChanged disables the count box when this
        /// option takes over.
        /// </summary>
        private void rbtnUseOptimalPC_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtnUseOptimalPC.Checked)
            {
                // -1 marks the optimal number of factors.
                jkPCs = -1;
            }
        }

        private void rbtnNumPCs_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbtnNumPCs.Checked)
            {
                // The cap is refreshed before the value is read, so the count shown cannot exceed
                // the maximum components.
                nupdnJKPC.Maximum = nupdnMaxPCs.Value;
                nupdnJKPC.Enabled = true;
                // Picks up the current value, since nupdnJKPC_ValueChanged only fires on later
                // changes.
                jkPCs = (int)nupdnJKPC.Value;
            }
            else
            {
                nupdnJKPC.Enabled = false;
            }
        }

        /// <summary>
        /// Attached in OnLoad, so the constructor default leaves the tabs alone, while
        /// SetPreviousSettings can add or remove the page.
        /// </summary>
        private void chkIssueWarnings_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkIdentifyOutliers.Checked)
            {
                // Controls.Add appends, so the page returns as the last tab.
                this.tabPLS.Controls.Add(this.tpWarningLimits);
            }
            else
            {
                this.tabPLS.Controls.Remove(this.tpWarningLimits);
            }
        }

        private void nupdnMaxPC_ValueChanged(object sender, System.EventArgs e)
        {
            // Keeps the factor count for the uncertainty test from exceeding the maximum
            // components.
            nupdnJKPC.Maximum = nupdnMaxPCs.Value;
        }

        private void nupdnJKPC_ValueChanged(object sender, System.EventArgs e)
        {
            jkPCs = (int)nupdnJKPC.Value;
        }

        /// <summary>
        /// NIPALS lifts the missing-value checks that the other algorithms impose, so switching to
        /// it can clear a pending error.
        /// </summary>
        private void OnCheckNipals(object sender, System.EventArgs e)
        {
            if (rbtnNipals.Checked)
            {
                SetAlgorithmInfo((int)AlgoInfoFeedbackType.NIPALS);
                if (!loadingTime)
                {
                // The algorithm radios and all four selectors are listed, because missing-value
                // errors are anchored on either kind of control.
                if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnKernel && hHnd != rbtnWideKernel && hHnd != rbtnOrthScores
                    && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest)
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
        /// Switching to Kernel PLS can raise a missing-value error. ValidateUserInput then anchors
        /// it on this button because the button is passed as the caller.
        /// </summary>
        private void OnCheckKernelPLS(object sender, System.EventArgs e)
        {
            if (rbtnKernel.Checked)
            {
                SetAlgorithmInfo((int)AlgoInfoFeedbackType.KernelPLS);
                if (!loadingTime)
                {
                if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnKernel && hHnd != rbtnWideKernel && hHnd != rbtnOrthScores
                    && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnKernel);
                }
                }
            }
        }

        /// <summary>
        /// Same pattern as Kernel PLS, for the wide-kernel algorithm.
        /// </summary>
        private void OnCheckWideKernel(object sender, System.EventArgs e)
        {
            if (rbtnWideKernel.Checked)
            {
                SetAlgorithmInfo((int)AlgoInfoFeedbackType.WideKernelPLS);
                if (!loadingTime)
                {
                if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnKernel && hHnd != rbtnWideKernel && hHnd != rbtnOrthScores
                    && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnWideKernel);
                }
                }
            }
        }

        /// <summary>
        /// Same pattern, for orthogonal scores PLS.
        /// </summary>
        private void OnCheckOrthoScoresPLS(object sender, System.EventArgs e)
        {
            if (rbtnOrthScores.Checked)
            {
                SetAlgorithmInfo((int)AlgoInfoFeedbackType.OrthogonalScoresPLS);
                if (!loadingTime)
                {
                if (hHnd != null && hHnd != rbtnNipals && hHnd != rbtnKernel && hHnd != rbtnWideKernel && hHnd != rbtnOrthScores
                    && hHnd != this.dataSelectorX && hHnd != this.dataSelectorY && hHnd != this.dataSelectorXTest && hHnd != this.dataSelectorYTest)
                {
                    ValidateUserInput(hHnd);
                }
                else
                {
                    hHnd = null;
                    ValidateUserInput(rbtnOrthScores);
                }
                }
            }
        }

        /// <summary>
        /// Refreshes the summary whenever the inputs tab is selected, so it picks up algorithm,
        /// validation or weight changes made on other tabs.
        /// </summary>
        private void tabPLS_Selected(object sender, System.Windows.Forms.TabControlEventArgs e)
        {
            if (e.TabPage == tpInputs)
            {
                UpdateDisplayInfo();
            }
        }

        /// <summary>
        /// Invoked when user checks or unchecks an autopretreatment option,
        /// to keep track of how many of them were checked and updates ChkAll as needed.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="System.EventArgs">EventArgs</see> that contains the event data.
        /// </param>
        private void chkLstPretreatments_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // ItemCheck is raised before CheckedItems changes, hence the +1 and the == 1 tests.
            // Example: with 4 items and 3 checked, checking the fourth gives 4 == 3 + 1 and chkAll
            // turns on. Unchecking the only checked item sees a count of 1 and turns it off.
            if (chkLstPretreatments.SelectedItem != null)
            {//"Checked" event should be called only when its State is Checked and "Unchecked" event should be called only for the Unchecked State

                // Detached so setting chkAll here only updates its box and text, without checking
                // or unchecking every item.
                chkAll.CheckedChanged -= new EventHandler(chkAll_CheckedChanged);
                if (e.NewValue == CheckState.Checked)
                {
                    if (chkLstPretreatments.Items.Count == (chkLstPretreatments.CheckedItems.Count + 1))
                    {
                        chkAll.Checked = true;
                        chkAll.Text = "&Uncheck All";
                    }
                }
                else
                {
                    if (e.NewValue == CheckState.Unchecked)
                    {
                        if (chkLstPretreatments.CheckedItems.Count == 1)
                        {
                            chkAll.Checked = false;
                            chkAll.Text = "&Check All";
                        }
                    }
                }


                // Reattached on every path through the method, so the next click on chkAll toggles
                // the items again.
                chkAll.CheckedChanged += new EventHandler(chkAll_CheckedChanged);
            }
        }

        /// <summary>
        /// Upon selection of the chkAll checkbox all displayed autopretreatment 
        /// options selection will be toggled a cleared, and
        /// the chkAll checkbox will change accordingly.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// A <see cref="System.EventArgs">EventArgs</see> that contains the event data.
        /// </param>
        private void chkAll_CheckedChanged(object sender, System.EventArgs e)
        {
            // Each SetItemChecked raises ItemCheck, which detaches and reattaches this handler
            // around its own update of chkAll.
            if (chkAll.Checked)
            {
                for (int i = 0; i < chkLstPretreatments.Items.Count; i++)
                {
                    // Selecting each item lets chkLstPretreatments_ItemCheck pass its SelectedItem
                    // test while items are checked in bulk.
                    chkLstPretreatments.SelectedIndex = i;
                    chkLstPretreatments.SetItemChecked(i, true);
                }
                chkAll.Text = "Uncheck All";
            }
            else
            {
                // The unchecking loop sets no SelectedIndex, so ItemCheck acts only if an item was
                // already selected.
                for (int i = 0; i < chkLstPretreatments.Items.Count; i++)
                {
                    chkLstPretreatments.SetItemChecked(i, false);
                }
                chkAll.Text = "Check All";
            }
        }

        private void xWeightsControl_WeightsUpdated(object sender, System.EventArgs e)
        {
            // The all-downweighted checks in ValidateUserInput run only in recalculate mode, so
            // weight changes revalidate only there. The PC range is updated in both modes because
            // downweighted X variables do not count.
            if (RecalcMode && !loadingTime)
            {
                // Both branches revalidate. The first also clears an error held by the X selector
                // so the checks run again; a pending error anywhere else is only shown again.
                if (hHnd != null && hHnd == this.dataSelectorX)
                {
                    hHnd = null;
                    ValidateUserInput(this.dataSelectorX);
                }
                else
                {
                    ValidateUserInput(this.dataSelectorX);
                }
            }
            UpdatePCValue(false);
        }

        private void yWeightsControl_WeightsUpdated(object sender, System.EventArgs e)
        {
            // Y weights do not enter the PC limit, so there is no range update here.
            if (RecalcMode && !loadingTime)
            {
                // Same as for X, with the Y selector.
                if (hHnd != null && hHnd == this.dataSelectorY)
                {
                    hHnd = null;
                    ValidateUserInput(this.dataSelectorY);
                }
                else
                {
                    ValidateUserInput(this.dataSelectorY);
                }
            }
        }

        /// <summary>
        /// Maps an AlgoInfoFeedbackType code to its description text. An unknown code leaves the
        /// text unchanged.
        /// </summary>
        private void SetAlgorithmInfo(int algorithm)
        {
            switch (algorithm)
            {
                case (int)AlgoInfoFeedbackType.NIPALS:
                    this.txtalgoinfo.Text =
                        "Non-linear Iterative Partial Least Squares algorithm (NIPALS)" + Environment.NewLine +
                        "This algorithm handles missing values and is suitable for computing only the first few factors of a dataset." + Environment.NewLine +
                        "This method however accumulates errors that can become large in higher order factors.";
                    break;
                case (int)AlgoInfoFeedbackType.KernelPLS:
                    this.txtalgoinfo.Text =
                        "Kernel PLS" + Environment.NewLine +
                        "This algorithm is best suited for a large number of samples (tall)." + Environment.NewLine +
                        "The algorithm does not handle missing values and is useful when higher accuracy is sought." + Environment.NewLine +
                        "The implementation is based on: " + Environment.NewLine +
                        "* Dayal, B.S. & MacGregor, J.F. (1997) J. Chemometrics 11:73-85" + Environment.NewLine +
                        "* Lindgren F, Geladi P & Wold S (1993) J. Chemometrics 7:45-59" + Environment.NewLine +
                        "* de Jong, S. & ter Braak,  C. J. F. (1994) J. Chemometrics 8:169-174";
                    break;
                case (int)AlgoInfoFeedbackType.WideKernelPLS:
                    this.txtalgoinfo.Text =
                        "Wide-kernel PLS" + Environment.NewLine +
                        "This algorithm does not handle missing values and is best suited for data" +
                        " with a large number of variables (wide)." + Environment.NewLine +
                        "The implementation is based on: " + Environment.NewLine +
                        "* Rannar, S., Lindgren, F., Geladi, P. and Wold, S. (1994) J. Chemometrics 8:111-125";
                    break;
                case (int)AlgoInfoFeedbackType.OrthogonalScoresPLS:
                    this.txtalgoinfo.Text =
                        "Classical PLS algorithm using NIPALS" + Environment.NewLine +
                        "This is the classical PLS algorithm described by Martens & Naes " +
                        "but this implementation does not handle missing values." + Environment.NewLine;
                    break;
            }
        }

        /// <summary>
        /// Sets the allowed range of nupdnMaxPCs from the selected X shape, the downweighted X
        /// count, mean centring and, for cross validation, the segment matrix. With no X selected
        /// the control is pinned to 1 and disabled.
        /// </summary>
        private void UpdatePCValue(bool changePcSelection)
        {
            if (selectedX != null)
            {
                long pcs = 0;
                // Rows after the automatic keep-outs, so kept-out samples do not count toward the
                // limit.
                long samples = selectedX.GetSize(0);
                // Downweighted X variables do not count toward the limit. The count comes from the
                // X weights control.
                long variables = selectedX.GetSize(1) - this.xWeightsControl.GetDownWeightedCount();
                // Local value shadowing the public meanCenter field, which only btnOK_Click sets;
                // here it only lowers the limit by one.
                int meanCenter = 0;

                if (chkCenter.Checked)
                {
                    meanCenter = 1;
                }
                else
                {
                    meanCenter = 0;
                }
                if (validationType == ValidationType.CrossVal)
                {
                    // Under cross validation, computing the range can itself build segmentMatrix.
                    // With fewer than 3 samples it stays null, pcs stays 0 and the control is
                    // disabled.
                    if (segmentMatrix == null)
                    {
                        CreateSegmentMatrix();
                    }
                    if (this.segmentMatrix != null)
                    {
                        // Under cross validation the limit is also reduced by the segment matrix's
                        // column count. Example: 30 samples, 50 X variables with 2 downweighted,
                        // centred, and 2 segment columns give min(48, 30 - 1 - 2) = 27.
                        pcs = Math.Min(variables, (samples - meanCenter - this.segmentMatrix.GetSize(1)));
                    }
                }
                else
                {
                    // Without segments only centring costs one: 10 samples, 48 usable variables,
                    // centred gives min(48, 9) = 9.
                    pcs = Math.Min(variables, (samples - meanCenter));
                }
                // When the limit is zero or negative the control is only disabled; its previous
                // Minimum, Maximum and Value are left as they were.
                if (pcs > 0)
                {
                    nupdnMaxPCs.Enabled = true;
                    // Minimum is set before Maximum, so for any pcs of 1 or more the range is
                    // never inverted.
                    nupdnMaxPCs.Minimum = 1;
                    nupdnMaxPCs.Maximum = pcs;
                    // Only selection changes pass true. Validation, centring, weight and segment
                    // changes keep the user's value and only move the allowed range.
                    if (changePcSelection)
                    {
                        // The default never exceeds 7: a limit of 27 gives 7, a limit of 3 gives
                        // 3.
                        if (pcs > 3)
                        {
                            nupdnMaxPCs.Value = Math.Min(pcs, 7);
                        }
                        else
                        {
                            // Limits from 1 to 3 are used as they stand; a limit of 2 gives a
                            // default of 2.
                            nupdnMaxPCs.Value = pcs;
                        }
                    }
                }
                else
                {
                    nupdnMaxPCs.Enabled = false;
                }
            }
            else
            {
                nupdnMaxPCs.Minimum = 1;
                nupdnMaxPCs.Maximum = 1;
                nupdnMaxPCs.Value = 1;
                nupdnMaxPCs.Enabled = false;
            }
        }

        /// <summary>
        /// Builds segmentMatrix for the current selectedX. The number of segments comes from the
        /// cross validation type, the segment field and any existing segment matrix. At least 3
        /// samples are needed; below that the method returns and leaves segmentMatrix as it was,
        /// possibly null.
        /// </summary>
        private void CreateSegmentMatrix()
        {
            if (selectedX != null)
            {
                // Sample count after the automatic keep-outs, the same rows the model will see.
                int size = (int)selectedX.GetSize(0);
                if (size < 3)
                {
                    return;
                }
                if (segmentMatrix == null)
                {
                    if (segment == 0)
                    {
                        // First build with no count given: up to 20 samples, each sample is its
                        // own segment (Full); beyond that, 20 Random segments. Example: 12 samples
                        // give 12 Full segments, 45 samples give 20 Random ones.
                        if (size > MAXSEGMENT)
                        {
                            // Example: 45 samples give 20 Random segments, each of 2 samples by
                            // the integer division below.
                            segment = MAXSEGMENT;
                            crossValidationType = CrossValidationType.Random;
                        }
                        else
                        {
                            segment = size;
                            // Example: 12 samples give 12 Full segments of one sample each.
                            crossValidationType = CrossValidationType.Full;
                        }
                    }
                    else
                    {
                        // Full cross validation always follows the sample count and turns into 20
                        // Random segments once the count passes MAXSEGMENT. Other types keep the
                        // requested count but never more segments than samples.
                        if (crossValidationType == CrossValidationType.Full)
                        {
                            if (size > MAXSEGMENT)
                            {
                                segment = MAXSEGMENT;
                                crossValidationType = CrossValidationType.Random;
                            }
                            else
                            {
                                segment = size;
                            }
                        }
                        else if (segment > size)
                        {
                            // Example: a requested 10 segments with 8 samples left gives 8.
                            segment = size;
                        }
                    }
                }
                else
                {
                    // With a matrix already present, the earlier value of segment is ignored; the
                    // count comes from the type and the matrix.
                    if (crossValidationType == CrossValidationType.Full)
                    {
                        if (size > MAXSEGMENT)
                        {
                            segment = MAXSEGMENT;
                            crossValidationType = CrossValidationType.Random;
                        }
                        else
                        {
                            segment = size;
                        }
                    }
                    else
                    {
                        // An existing segment matrix supplies the count from its row count, capped
                        // at the sample count, so a changed selection is re-segmented at the same
                        // count where possible.
                        if (segmentMatrix.GetSize(0) > size)
                        {
                            // Example: a 10-row segment matrix with 7 samples left gives 7
                            // segments.
                            segment = size;
                        }
                        else
                        {
                            segment = (int)segmentMatrix.GetSize(0);
                        }
                    }
                }
                // The code handed to CreateSegment is fixed per type. Custom and Random pass the
                // same value.
                int cvType = 2;
                switch (crossValidationType)
                {
                    case CrossValidationType.Custom:
                        cvType = 2;
                        break;
                    case CrossValidationType.Full:
                        cvType = 1;
                        break;
                    case CrossValidationType.Random:
                        cvType = 2;
                        break;
                    case CrossValidationType.Systematic112233:
                        cvType = 4;
                        break;
                    case CrossValidationType.Systematic123123:
                        cvType = 3;
                        break;
                }
                // A new wrapper is built for each call, and its result replaces segmentMatrix.
                PLSWrapper wrapper = new PLSWrapper(app);
                // Integer division: 45 samples in 20 segments gives 2; Full with 12 samples gives
                // 1.
                int segmentSize = size / segment;
                segmentMatrix = wrapper.CreateSegment(cvType, segment, segmentSize, size);
            }
        }


        private void LoadPretreatments()
        {
            // Rebuilt on every X selection change, so a new selection starts with all of its
            // pretreatments checked.
            chkLstPretreatments.Items.Clear();
            // In recalculate mode the list follows the stored result, not the current selection.
            if (RecalcMode)
            {
                if (recalculateMetadata.ContainsKey("pretreatregistered") && recalculateMetadata["pretreatregistered"] != null)
                {
                    // The stored metadata, not selectedX, decides which pretreatments are listed.
                    List<string> appliedPretreatments = Result.GetAppliedPretreatments(this.app, recalculateMetadata);
                    if (appliedPretreatments.Count == 0)
                    {
                        // chkAll is hidden when there is nothing to toggle.
                        chkAll.Visible = false;
                    }
                    else
                    {
                        chkAll.Visible = true;
                    }
                    chkLstPretreatments.Items.AddRange(appliedPretreatments.ToArray());

                    string registered = recalculateMetadata["pretreatregistered"];
                    // "pretreatregistered" holds 0-based list positions as written by
                    // GetRegisteredPretreatments. The list must come back in the same order for
                    // the right items to be checked.
                    List<int> registeredList = RangeParserControl.GetList(registered);

                    for (int i = 0; i < chkLstPretreatments.Items.Count; i++)
                    {
                        if (registeredList.Contains(i))
                        {
                            chkLstPretreatments.SetItemChecked(i, true);
                        }
                    }
                    // In recalculate mode without "pretreatregistered" the list stays empty.
                    return;
                }
            }
            else
            {
                // When selectedX is null the list stays empty and the loop does nothing, yet
                // chkAll is still checked below.
                if (selectedX != null)
                {
                    List<string> appliedPretreatments = selectedX.GetAppliedPretreatments(app, true);
                    if (appliedPretreatments.Count == 0)
                    {
                        chkAll.Visible = false;
                    }
                    else
                    {
                        chkAll.Visible = true;
                    }
                    chkLstPretreatments.Items.AddRange(appliedPretreatments.ToArray());
                }
                for (int i = 0; i < chkLstPretreatments.Items.Count; i++)
                {
                    // Every listed pretreatment starts checked in a new analysis.
                    chkLstPretreatments.SetItemChecked(i, true);
                }
                // If chkAll was unchecked, this also runs chkAll_CheckedChanged, which checks
                // every item again; the text set next replaces the one it writes.
                chkAll.Checked = true;
                chkAll.Text = "&Uncheck All"; 
            }
        }


        /// <summary>
        /// Gets the range of all the checked autopretreatments.
        /// </summary>
        /// <returns>
        /// A string that contains the range of all the checked autopretreatments.
        /// </returns>
        /// <remarks>
        /// For e.g., If the checked autopretreatments are at 1 and 3, then
        /// this method returns "1,3".
        /// </remarks>
        private string GetRegisteredPretreatments()
        {
            string registered = string.Empty;

            // CheckedIndices is copied into an int array and then into a List so the range helper
            // can take it.
            int[] checkedIndices = new int[chkLstPretreatments.CheckedIndices.Count];
            chkLstPretreatments.CheckedIndices.CopyTo(checkedIndices, 0);

            List<int> indices = new List<int>();
            indices.AddRange(checkedIndices);
            registered = RangeParserControl.GetRangeString(indices);
            return registered;
        }

        /// <summary>
        /// Sets all PLS settings that have previously been used to create
        /// a result. This is used for recalculation.
        /// </summary>
        private void SetPreviousSettings()
        {
            if (recalculateMetadata.ContainsKey("center") && recalculateMetadata["center"] != null)
            {
                int center = 0;
                // Only "1" turns centring on; an unparsable value turns it off, and a missing key
                // leaves the default.
                if (Int32.TryParse(recalculateMetadata["center"], out center) && center == 1)
                {
                    chkCenter.Checked = true;
                }
                else
                {
                    chkCenter.Checked = false;
                }
            }

            if (recalculateMetadata.ContainsKey("maxpcs") && recalculateMetadata["maxpcs"] != null)
            {
                int maxPC = 0;
                // An out-of-range or unparsable value is ignored and the current value stays.
                if (
                    Int32.TryParse(recalculateMetadata["maxpcs"], out maxPC) &&
                    maxPC >= this.nupdnMaxPCs.Minimum && maxPC <= this.nupdnMaxPCs.Maximum)
                {
                    // Example: a stored maxpcs of 9 against a Maximum of 7 leaves the current
                    // value in place.
                    this.nupdnMaxPCs.Value = maxPC;
                }
            }

            // valtype stays 0 when the key is missing or unparsable. The uncertainty block below
            // then skips, because it needs 1.
            int valtype = 0;
            if (recalculateMetadata.ContainsKey("validation") && recalculateMetadata["validation"] != null
                && Int32.TryParse(recalculateMetadata["validation"], out valtype))
            {
                // Stored codes: 0 leverage, 1 cross validation, 2 test set; anything else leaves
                // the current choice. Setting Checked runs the handlers from OnLoad, but
                // loadingTime is still true, so they do not validate.
                switch (valtype) //set the validation mode
                {
                    case 0:
                        // Checking the radio already runs its handler, which sets validationType;
                        // the assignment repeats it.
                        this.rbtnLeverageCorrection.Checked = true;
                        this.validationType = ValidationType.Leverage;
                        break;
                    case 1:
                        this.rbtnCross.Checked = true;
                        this.validationType = ValidationType.CrossVal;
                        this.btnSetupCV.Enabled = true;
                        this.chkUncertaintyTest.Enabled = true;
                        if (recalculateMetadata.ContainsKey("crossvaltype") && recalculateMetadata["crossvaltype"] != null)
                        {
                            // Names are compared case-sensitively with the enum names; anything
                            // else, Custom included, becomes Random.
                            if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Full.ToString()))
                            {
                                this.crossValidationType = CrossValidationType.Full;
                            }
                            else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Random.ToString()))
                            {
                                this.crossValidationType = CrossValidationType.Random;
                            }
                            else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic112233.ToString()))
                            {
                                this.crossValidationType = CrossValidationType.Systematic112233;
                            }
                            else if (recalculateMetadata["crossvaltype"].Equals(CrossValidationType.Systematic123123.ToString()))
                            {
                                this.crossValidationType = CrossValidationType.Systematic123123;
                            }
                            else
                            { //default
                                // Custom is not matched by name, so a stored Custom comes back as
                                // Random.
                                this.crossValidationType = CrossValidationType.Random;
                            }
                        }
                        break;
                    case 2:
                        this.rbtnTestset.Checked = true;
                        this.validationType = ValidationType.TestVal;
                        this.grpTestMatrix.Enabled = true;
                        this.dataSelectorXTest.Enabled = true;
                        this.dataSelectorYTest.Enabled = true;
                        break;
                }
            }

            // Restored only for cross validation. -1 selects the optimal count; other values must
            // fit nupdnJKPC, whose Maximum follows nupdnMaxPCs, so maxpcs has to be restored
            // first.
            if (valtype == 1 && recalculateMetadata.ContainsKey("uncertaintytest") && recalculateMetadata["uncertaintytest"] != null)
            {
                int jkpcvalue = 0;
                if (Int32.TryParse(recalculateMetadata["uncertaintytest"], out jkpcvalue) &&
                    (jkpcvalue == -1 || (jkpcvalue >= this.nupdnJKPC.Minimum && jkpcvalue <= this.nupdnJKPC.Maximum)))
                {
                    // Checking the box runs chkUncertaintyTest_CheckedChanged, which sets
                    // uncertaintyTest and caps nupdnJKPC.
                    this.chkUncertaintyTest.Checked = true;
                    this.grpUncertaintyTest.Enabled = true;
                    if (jkpcvalue == -1)
                        this.rbtnUseOptimalPC.Checked = true;
                    else
                    {
                        this.rbtnNumPCs.Checked = true;
                        // Set after rbtnNumPCs is checked, so its handler has already enabled the
                        // box. nupdnJKPC_ValueChanged then copies the value into jkPCs.
                        this.nupdnJKPC.Value = jkpcvalue;
                    }
                } //of jkpcvalue check
                else
                {
                    this.chkUncertaintyTest.Checked = false;
                    this.grpUncertaintyTest.Enabled = false;
                }
            } //of validaton = crossvalidation check.

            // Codes as btnOK_Click writes them; an unknown code leaves the current button.
            int algorithm = 0;
            if (recalculateMetadata.ContainsKey("algorithm") && recalculateMetadata["algorithm"] != null)
            {
                if (Int32.TryParse(recalculateMetadata["algorithm"], out algorithm))
                {
                    switch (algorithm)
                    {
                        case 0:
                            this.rbtnKernel.Checked = true;
                            break;
                        case 1:
                            this.rbtnWideKernel.Checked = true;
                            break;
                        case 2:
                            this.rbtnOrthScores.Checked = true;
                            break;
                        case 3:
                            this.rbtnNipals.Checked = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (recalculateMetadata.ContainsKey("unsfile") && recalculateMetadata["unsfile"] == "true")
            {
                // Without an algorithm key, an unsfile value of exactly "true" selects NIPALS.
                this.rbtnNipals.Checked = true;
            }

            if (recalculateMetadata.ContainsKey("identifyoutliers") && recalculateMetadata["identifyoutliers"] != null)
            {
                // Compared case-insensitively. Any other value turns outlier identification off,
                // which also removes the warning limits tab.
                if (recalculateMetadata["identifyoutliers"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.chkIdentifyOutliers.Checked = true;
                }
                else
                {
                    this.chkIdentifyOutliers.Checked = false;
                }
            }
            // Loaded last, from the warningLimits copy made in OnShown.
            LoadWarningLimits();
        }

        /// <summary>
        /// Builds the read-only summary from the current radios and the weights controls.
        /// </summary>
        private void UpdateDisplayInfo()
        {
            string citation = string.Empty;
            // With no algorithm radio checked the citation stays empty.
            if (rbtnNipals.Checked)
            {
                citation = "NIPALS";
            }
            else if (rbtnKernel.Checked)
            {
                citation = "Kernel PLS";
            }
            else if (rbtnWideKernel.Checked)
            {
                citation = "Wide-kernel PLS";
            }
            else if (rbtnOrthScores.Checked)
            {
                citation = "Orthogonal scores PLS";

            }
            // Also refreshes the public weight summaries, which btnOK_Click writes again.
            xWeightsText = xWeightsControl.GetWeightsInfo();
            yWeightsText = yWeightsControl.GetWeightsInfo();
            

            string valType = string.Empty;
            switch (validationType)
            {
                case ValidationType.Leverage:
                    valType = "Leverage correction";
                    break;
                case ValidationType.CrossVal:
                    valType = "Cross validation";
                    break;
                case ValidationType.TestVal:
                    valType = "Test set validation";
                    break;
            }

            // Four lines, each starting with two spaces and ending in a newline.
            string displayInfo = "  Algorithm used: " + citation + Environment.NewLine;
            displayInfo += "  Validation: " + valType + Environment.NewLine;
            displayInfo += "  X Weights: " + xWeightsText + Environment.NewLine;
            displayInfo += "  Y Weights: " + yWeightsText + Environment.NewLine;
            this.txtDisplayInfo.Text = displayInfo;
        }

        private void LoadWarningLimits()
        {
            // Only a 14 x 1 matrix is read; any other shape keeps the designer defaults. Row to
            // control: 0 leverage, 1 residual variance increase, 4 calibrated-to-validated ratio,
            // 5 total explained variance, 7 and 8 sample outlier cal/val, 9 and 10 variable
            // outlier cal/val, 11 validated-to-calibrated ratio, 12 and 13 individual value
            // outlier cal/val. The map must match SetWarningLimitsMatrix. Each value must lie
            // within its control's Minimum and Maximum, since NumericUpDown.Value throws
            // otherwise.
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

        private void SetWarningLimitsMatrix()
        {
            if (chkIdentifyOutliers.Checked)
            {
                // A restored matrix is reused and overwritten; otherwise a new 14 x 1 matrix is
                // made.
                if (warningLimits == null)
                {
                    warningLimits = new Matrix("Warning Limits", (DataType)0, new long[] { 14, 1 });
                }
                // Decimal control values are narrowed to float when they are stored.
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
                // Rows 2, 3 and 6 have no control and are always written as -1.
                warningLimits.SetElement(-1, 2, 0);
                warningLimits.SetElement(-1, 3, 0);
                warningLimits.SetElement(-1, 6, 0);
            }
            else
            {
                // With outlier identification off, the WarningLimits property is null.
                warningLimits = null;
            }
        }

        /// <summary>
        /// Ensures that the input given by the user is valid so that PLS
        /// can be computed.
        /// </summary>
        /// <param name="control"> 
        /// The last control that was invoked before this call was made. 
        /// </param>
        private void ValidateUserInput(Control control)
        {
            // Checks run in this order and the first failure wins. Later checks dereference
            // matrices that earlier checks proved non-null, so keep the null checks ahead of any
            // size or missing-value test. Minimums are 2 samples for leverage, 3 for cross
            // validation or test set, and 2 X variables.
            if (hHnd == null && (selectedX == null))
            {
                hHnd = this.dataSelectorX;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else
                if (hHnd == null && this.RecalcMode && xWeightsControl.IsAllDownweighted())
                {
                    hHnd = this.dataSelectorX;
                    errorText = "It's not possible to downweight all X variables";
                }
                else
                    if (hHnd == null && selectedX.IsAllMissing())
                    {
                        hHnd = this.dataSelectorX;
                        errorText = "The selection contains samples with all values missing";
                    }
                    else
                        if (hHnd == null && (selectedY == null))
                        {
                            hHnd = this.dataSelectorY;
                            errorText = "There are not enough samples/variables or all samples/variables kept out";
                        }
                        else
                            if (hHnd == null && this.RecalcMode && yWeightsControl.IsAllDownweighted())
                            {
                                hHnd = this.dataSelectorY;
                                errorText = "It's not possible to downweight all Y variables";
                            }
                            else
                                if (hHnd == null && selectedY.IsAllMissing())
                                {
                                    hHnd = this.dataSelectorY;
                                    errorText = "The selection contains samples with all values missing";
                                }
                                else
                                    if (hHnd == null && validationType == ValidationType.Leverage && selectedX.GetSize(0) < 2)
                                    {
                                        hHnd = this.dataSelectorX;
                                        errorText = "There are not enough samples in the selected sample set";
                                    }
                                    else
                                        if (hHnd == null && (validationType == ValidationType.CrossVal
                                            || (this.ValidationType == ValidationType.TestVal))
                                            && selectedX.GetSize(0) < 3)
                                        {
                                            hHnd = this.dataSelectorX;
                                            errorText = "There are not enough samples in the selected sample set";
                                        }
                                        else
                                            if (hHnd == null && selectedX.GetSize(1) < 2)
                                            {
                                                hHnd = this.dataSelectorX;
                                                errorText = "There should be at least 2 variables to\nperform Partial Least Squares";
                                            }
                                            else
                                                if (hHnd == null && (!rbtnNipals.Checked) && Matrix.IsMissing(selectedX))
                                                {
                                                    // A missing-value error goes to the algorithm button
                                                    // when that is what the user just changed, so the
                                                    // tooltip appears where the choice was made;
                                                    // otherwise it goes to the data selector.
                                                    if (control == rbtnKernel || control == rbtnWideKernel || control == rbtnOrthScores)
                                                    {
                                                        hHnd = control;
                                                    }
                                                    else
                                                    {
                                                        hHnd = this.dataSelectorX;
                                                    }
                                                    errorText = "Data contains missing values,\nchoose NIPALS method or Fill-Missing";
                                                }
                                                else
                                                    if (hHnd == null && (!rbtnNipals.Checked) && Matrix.IsMissing(selectedY))
                                                    {
                                                        if (control == rbtnKernel || control == rbtnWideKernel || control == rbtnOrthScores)
                                                        {
                                                            hHnd = control;
                                                        }
                                                        else
                                                        {
                                                            hHnd = this.dataSelectorY;
                                                        }
                                                        errorText = "Data contains missing values,\nchoose NIPALS method or Fill-Missing";
                                                    }
                                                    else
                                                        if (hHnd == null && (!rbtnNipals.Checked) && (validationType == ValidationType.TestVal)
                                                            && ((testXMatrix == null) || ((testXMatrix != null) && Matrix.IsMissing(testXMatrix))))
                                                        {
                                                            if (control == rbtnKernel || control == rbtnWideKernel || control == rbtnOrthScores)
                                                            {
                                                                hHnd = control;
                                                            }
                                                            else
                                                            {
                                                                hHnd = this.dataSelectorXTest;
                                                            }
                                                            errorText = "Test set validation data contains missing values,\nchoose NIPALS method or Fill-Missing";
                                                        }
                                                        else
                                                            if (hHnd == null && (!rbtnNipals.Checked) && (validationType == ValidationType.TestVal)
                                                            && ((testYMatrix == null) || ((testYMatrix != null) && Matrix.IsMissing(testYMatrix))))
                                                            {
                                                                if (control == rbtnKernel || control == rbtnWideKernel || control == rbtnOrthScores)
                                                                {
                                                                    hHnd = control;
                                                                }
                                                                else
                                                                {
                                                                    hHnd = this.dataSelectorYTest;
                                                                }
                                                                errorText = "Test set validation data contains missing values,\nchoose NIPALS method or Fill-Missing";
                                                            }
                                                            else
                                                                if (hHnd == null && (selectedX.GetSize(0) != selectedY.GetSize(0)))
                                                                {
                                                                    hHnd = control;
                                                                    errorText = "Ensure that X and Y have the equal number of samples";
                                                                }
                                                                else
                                                                    if (hHnd == null && validationType == ValidationType.TestVal && testXMatrix == null)
                                                                    {
                                                                        hHnd = this.dataSelectorXTest;
                                                                        // Reached only with NIPALS on, because with it off a
                                                                        // null test X has already failed the missing-value
                                                                        // check.
                                                                        errorText = "Test set validation data does not have\nenough samples/variables or all samples/variables\nhave been kept out";
                                                                    }
                                                                    else
                                                                        if (hHnd == null && validationType == ValidationType.TestVal && testYMatrix == null)
                                                                        {
                                                                            hHnd = this.dataSelectorYTest;
                                                                            errorText = "Test set validation data does not have\nenough samples/variables or all samples/variables\nhave been kept out";
                                                                        }
                                                                        else
                                                                            if (hHnd == null && validationType == ValidationType.TestVal && (selectedX.GetSize(1) != testXMatrix.GetSize(1)))
                                                                            {
                                                                                hHnd = this.dataSelectorXTest;
                                                                                errorText = "Ensure that the input matrix and \nthe test set validation matrix\nhave equal number of variables";
                                                                            }
                                                                            else
                                                                                if (hHnd == null && validationType == ValidationType.TestVal && (selectedY.GetSize(1) != testYMatrix.GetSize(1)))
                                                                                {
                                                                                    hHnd = this.dataSelectorYTest;
                                                                                    errorText = "Ensure that the input matrix and \nthe test set validation matrix\nhave equal number of variables";
                                                                                }
                                                                                else
                                                                                    if (hHnd == null && (validationType == ValidationType.TestVal && testXMatrix.GetSize(0) != (testYMatrix.GetSize(0))))
                                                                                    {
                                                                                        hHnd = control;
                                                                                        errorText = "Ensure both test set validation matrices\nhave the equal number of samples";
                                                                                    }

            // OK stays disabled while any error is pending, so the dialog can only close with OK
            // once every check passes.
            if (hHnd != null)
            {
                btnOK.Enabled = false;
                this.unscTooltip.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                // Only this branch enables OK again, so any failed check keeps it disabled until a
                // later call passes them all.
                btnOK.Enabled = true;
                hHnd = null;
            }
        }

        /// <summary>
        /// Creates a Metadata information string that can be used for
        /// recalculation of the PLS result.
        /// </summary>
        /// <remarks>
        /// Since this is a model sheet, we need to create the original Metadata
        /// information as well as a modified one that tells us what the actual range
        /// of selection was.
        /// </remarks>
        private void CreateModelMetadata()
        {
            String rows = string.Empty;
            String columns = string.Empty;
            String columnsY = string.Empty;
            String ranges = string.Empty;
            String rangesY = string.Empty;
            String responseRanges = string.Empty;
            String rowKeepouts = string.Empty;
            String columnKeepouts = string.Empty;
            String columnKeepoutsY = string.Empty;
            // Needs originalX, originalY and both IncludingKeepOuts matrices set. btnOK_Click
            // provides them, and OK is only enabled after ValidateUserInput found X and Y.
            long size = originalX.GetSize(0);
            rows = size.ToString();
            size = originalX.GetSize(1);
            columns = size.ToString();
            // "Y=" in the original string is the column count of the Y selection, not of
            // originalY.
            size = this.YIncludingKeepOuts.GetSize(1);
            columnsY = size.ToString();
            // A null range means the whole dimension, written 1-n. rangesY holds the X column
            // range.
            ranges = (this.dataSelectorX.SelectedRowRange == null) ? string.Format("1-{0}", this.originalX.GetSize(0)) : this.dataSelectorX.SelectedRowRange.Range;
            rangesY = (this.dataSelectorX.SelectedColumnRange == null) ? string.Format("1-{0}", this.originalX.GetSize(1)) : this.dataSelectorX.SelectedColumnRange.Range;
            responseRanges = (this.dataSelectorY.SelectedColumnRange == null) ? string.Format("1-{0}", this.originalY.GetSize(1)) : this.dataSelectorY.SelectedColumnRange.Range;
            // Keep-outs are read from the whole matrices, in their own numbering.
            rowKeepouts = originalX.GetKeepOut(0);
            columnKeepouts = originalX.GetKeepOut(1);
            columnKeepoutsY = originalY.GetKeepOut(1);
            // The mapping takes the selected response range and the keep-out string of the whole Y
            // matrix.
            columnKeepoutsY = RangeParserControl.GetMappedKeepOutRange(responseRanges, columnKeepoutsY);
            // responseRanges is rewritten to 1-n before either string is built, so YRANGE is 1-n
            // in both, and YKO is the mapped list in both.
            responseRanges = string.Format("1-{0}", yIncluingKeepOuts.GetSize(1));
            this.originalRange = new StringBuilder();
            // Example: originalX of 100 rows and 50 columns with row range 11-40 gives
            // ROWS=100;ROWRANGE=11-40;...;X=50;XRANGE=1-50. The mapped string for the 30-row
            // selection below then has ROWS=30;ROWRANGE=1-30.
            originalRange.Append("ROWS=" + rows + ";");
            originalRange.Append("ROWRANGE=" + ranges + ";");
            originalRange.Append("ROWKO=" + rowKeepouts + ";");
            originalRange.Append("X=" + columns + ";");
            originalRange.Append("XRANGE=" + rangesY + ";");
            originalRange.Append("XKO=" + columnKeepouts + ";");
            originalRange.Append("Y=" + columnsY + ";");
            originalRange.Append("YRANGE=" + responseRanges + ";");
            originalRange.Append("YKO=" + columnKeepoutsY + ";");

            // The second string describes the selection copy taken at OK, not the whole matrix.
            size = xIncluingKeepOuts.GetSize(0);
            rows = size.ToString();
            size = xIncluingKeepOuts.GetSize(1);
            columns = size.ToString();
            columnsY = yIncluingKeepOuts.GetSize(1).ToString();
            // Row and column keep-outs are mapped against the selected ranges before those ranges
            // are reset below.
            rowKeepouts = RangeParserControl.GetMappedKeepOutRange(ranges, rowKeepouts);
            columnKeepouts = RangeParserControl.GetMappedKeepOutRange(rangesY, columnKeepouts);
            // Ranges in the mapped string cover the whole selection, from 1 to its size.
            ranges = string.Format("1-{0}", this.xIncluingKeepOuts.GetSize(0));
            rangesY = string.Format("1-{0}", this.xIncluingKeepOuts.GetSize(1));
            this.mappedRange = new StringBuilder();
            mappedRange.Append("ROWS=" + rows + ";");
            mappedRange.Append("ROWRANGE=" + ranges + ";");
            mappedRange.Append("ROWKO=" + rowKeepouts + ";");
            mappedRange.Append("X=" + columns + ";");
            mappedRange.Append("XRANGE=" + rangesY + ";");
            mappedRange.Append("XKO=" + columnKeepouts + ";");
            mappedRange.Append("Y=" + columnsY + ";");
            mappedRange.Append("YRANGE=" + responseRanges + ";");
            mappedRange.Append("YKO=" + columnKeepoutsY + ";");
            // The mapped keep-outs are applied to the selection copies that the caller reads
            // through the IncludingKeepOuts properties.
            xIncluingKeepOuts.AddKeepOut(rowKeepouts, 0, false);
            xIncluingKeepOuts.AddKeepOut(columnKeepouts, 1, false);
            // Y reuses X's mapped row keep-outs only when both are the same matrix object.
            // Otherwise Y takes its own row keep-outs, mapped to its selected rows.
            if (originalY == originalX)
            {
                // The same object means the same rows, so X's mapped row keep-outs fit Y as well.
                yIncluingKeepOuts.AddKeepOut(rowKeepouts, 0, false);
            }
            else
            {
                // Y's own row range, or 1 to its full row count when no range is selected.
                string rangesYRows = (this.dataSelectorY.SelectedRowRange == null) ? string.Format("1-{0}", this.originalY.GetSize(0)) : this.dataSelectorY.SelectedRowRange.Range;
                string rowKeepoutsX = RangeParserControl.GetMappedKeepOutRange(rangesYRows, originalY.GetKeepOut(0));
                yIncluingKeepOuts.AddKeepOut(rowKeepoutsX, 0, false);
            }
            // Y's column keep-outs were mapped earlier against the response range.
            yIncluingKeepOuts.AddKeepOut(columnKeepoutsY, 1, false);
        }

        /// <summary>
        /// Returns a string that contains information needed
        /// when logging this action to the user log file.
        /// </summary>
        /// <returns>
        /// A string that contains the user log report.
        /// </returns>
        private string GetUserLogString()
        {
            string auditMessage = string.Empty;
            // Returns an empty string when either selection is missing.
            if (selectedX == null)
            {
                return string.Empty;
            }
            if (selectedY == null)
            {
                return string.Empty;
            }
            string rowName = string.Empty;
            string colName = string.Empty;
            // Names come only from ranges that exist; a null range leaves the name empty and the
            // matrix name is used instead.
            if (dataSelectorX.SelectedColumnRange != null)
            {
                colName = dataSelectorX.SelectedColumnRange.Name;
            }
            if (dataSelectorX.SelectedRowRange != null)
            {
                rowName = dataSelectorX.SelectedRowRange.Name;
            }
            // Range names are preferred over the matrix name. Example: columnrange "A" and
            // rowrange "B" as predictors, then "C" as responses, then ;Number of PCs :5;Validation
            // type: Cross validation.
            if (rowName != string.Empty && colName != string.Empty)
            {
                auditMessage +=
                    "Applied PLS analysis on columnrange \"" + colName +
                    "\" and rowrange \"" + rowName + "\"";
            }
            else if (colName != string.Empty && rowName == string.Empty)
            {
                auditMessage +=
                    "Applied PLS analysis on columnrange \"" + colName + "\"";
            }
            else if (colName == string.Empty && rowName != string.Empty)
            {
                auditMessage +=
                    "Applied PLS analysis on rowrange \"" + rowName + "\"";
            }
            else
            {
                auditMessage +=
                    "Applied PLS analysis on \"" + selectedX.GetName() + "\"";
            }

            auditMessage += " as predictors and";

            rowName = string.Empty;
            colName = string.Empty;
            if (dataSelectorY.SelectedRowRange != null)
            {
                rowName = dataSelectorY.SelectedRowRange.Name;
            }
            if (dataSelectorY.SelectedColumnRange != null)
            {
                colName = dataSelectorY.SelectedColumnRange.Name;
            }
            if (rowName != string.Empty && colName != string.Empty)
            {
                auditMessage +=
                    " columnrange \"" + colName +
                    "\" and rowrange \"" + rowName + "\"";
            }
            else if (colName != string.Empty && rowName == string.Empty)
            {
                auditMessage +=
                    " columnrange \"" + colName + "\"";
            }
            else if (colName == string.Empty && rowName != string.Empty)
            {
                auditMessage +=
                    " rowrange \"" + rowName + "\"";
            }
            else
            {
                auditMessage += " \"" + selectedY.GetName() + "\"";
            }
            auditMessage += " as responses";
            auditMessage += ";Number of PCs :" + maxPCs.ToString();
            if (validationType == ValidationType.Leverage)
            {
                // The leverage text has a space before the colon, unlike the other two.
                auditMessage += ";Validation type : Leverage";
            }
            else if (validationType == ValidationType.CrossVal)
            {
                auditMessage += ";Validation type: Cross validation";
            }
            else if (validationType == ValidationType.TestVal)
            {
                auditMessage += ";Validation type: Test-set validation";
            }
            return auditMessage;
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // WM_NCLBUTTONDOWN with HTHELP is a click on the caption help button, shown because
            // HelpButton is true and both size boxes are off. Returning before base.WndProc keeps
            // the context-help cursor mode from starting, so the click opens help like F1.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
                return;
            }
            // All other messages go to the base form unchanged.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Disposes the designer container, and toolTipPLS with it, before the base form disposes
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and wiring. Only some handlers are attached here: OK, Cancel, tab
        /// selection, centring, both numeric controls, the two uncertainty radios, chkAll, the
        /// pretreatment ItemCheck, and the form's Load, Shown and KeyDown. The rest are attached in
        /// OnLoad. It also sets the warning limit defaults and ranges, which every value
        /// LoadWarningLimits restores must fit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabPLS = new System.Windows.Forms.TabControl();
            this.tpInputs = new System.Windows.Forms.TabPage();
            this.txtDisplayInfo = new System.Windows.Forms.TextBox();
            this.chkIdentifyOutliers = new System.Windows.Forms.CheckBox();
            this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.nupdnMaxPCs = new ELROTIA.Interfaces.NumericControl();
            this.btnModView = new System.Windows.Forms.Button();
            this.chkCenter = new System.Windows.Forms.CheckBox();
            this.tpXWeights = new System.Windows.Forms.TabPage();
            this.btnXWgtsView = new System.Windows.Forms.Button();
            this.xWeightsControl = new ELROTIA.Components.WeightCtrl();
            this.tpYWeights = new System.Windows.Forms.TabPage();
            this.btnYWgtsView = new System.Windows.Forms.Button();
            this.yWeightsControl = new ELROTIA.Components.WeightCtrl();
            this.tpValidation = new System.Windows.Forms.TabPage();
            this.grpUncertaintyTest = new System.Windows.Forms.GroupBox();
            this.rbtnNumPCs = new System.Windows.Forms.RadioButton();
            this.rbtnUseOptimalPC = new System.Windows.Forms.RadioButton();
            this.nupdnJKPC = new ELROTIA.Interfaces.NumericControl();
            this.chkUncertaintyTest = new System.Windows.Forms.CheckBox();
            this.btnSetupCV = new System.Windows.Forms.Button();
            this.grpTestMatrix = new System.Windows.Forms.GroupBox();
            this.dataSelectorYTest = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorXTest = new ELROTIA.Components.UnscDataSelector();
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
            this.rbtnOrthScores = new System.Windows.Forms.RadioButton();
            this.rbtnKernel = new System.Windows.Forms.RadioButton();
            this.rbtnWideKernel = new System.Windows.Forms.RadioButton();
            this.tpWarningLimits = new System.Windows.Forms.TabPage();
            this.btnWarningView = new System.Windows.Forms.Button();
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
            this.tbAutopretreatment = new System.Windows.Forms.TabPage();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.lblAuto = new System.Windows.Forms.Label();
            this.btnAutopretreatView = new System.Windows.Forms.Button();
            this.chkLstPretreatments = new System.Windows.Forms.CheckedListBox();
            this.toolTipPLS = new System.Windows.Forms.ToolTip(this.components);
            this.tabPLS.SuspendLayout();
            this.tpInputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnMaxPCs)).BeginInit();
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
            this.tbAutopretreatment.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = "";
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(140, 429);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 229);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Ma&ximum components";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = "";
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 429);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabPLS
            // 
            this.tabPLS.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabPLS.Controls.Add(this.tpInputs);
            this.tabPLS.Controls.Add(this.tpXWeights);
            this.tabPLS.Controls.Add(this.tpYWeights);
            this.tabPLS.Controls.Add(this.tpValidation);
            this.tabPLS.Controls.Add(this.tpOutputs);
            this.tabPLS.Controls.Add(this.tpAlgorithm);
            this.tabPLS.Controls.Add(this.tpWarningLimits);
            this.tabPLS.Controls.Add(this.tbAutopretreatment);
            this.tabPLS.Location = new System.Drawing.Point(1, 2);
            this.tabPLS.MinimumSize = new System.Drawing.Size(432, 0);
            this.tabPLS.Name = "tabPLS";
            this.tabPLS.SelectedIndex = 0;
            this.tabPLS.Size = new System.Drawing.Size(432, 422);
            this.tabPLS.TabIndex = 0;
            this.tabPLS.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabPLS_Selected);
            // 
            // tpInputs
            // 
            this.tpInputs.Controls.Add(this.txtDisplayInfo);
            this.tpInputs.Controls.Add(this.chkIdentifyOutliers);
            this.tpInputs.Controls.Add(this.dataSelectorY);
            this.tpInputs.Controls.Add(this.dataSelectorX);
            this.tpInputs.Controls.Add(this.nupdnMaxPCs);
            this.tpInputs.Controls.Add(this.btnModView);
            this.tpInputs.Controls.Add(this.chkCenter);
            this.tpInputs.Controls.Add(this.label2);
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
            this.txtDisplayInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtDisplayInfo.Location = new System.Drawing.Point(211, 229);
            this.txtDisplayInfo.Multiline = true;
            this.txtDisplayInfo.Name = "txtDisplayInfo";
            this.txtDisplayInfo.ReadOnly = true;
            this.txtDisplayInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDisplayInfo.Size = new System.Drawing.Size(199, 108);
            this.txtDisplayInfo.TabIndex = 6;
            // 
            // chkIdentifyOutliers
            // 
            this.chkIdentifyOutliers.AutoSize = true;
            this.chkIdentifyOutliers.Location = new System.Drawing.Point(10, 301);
            this.chkIdentifyOutliers.Name = "chkIdentifyOutliers";
            this.chkIdentifyOutliers.Size = new System.Drawing.Size(96, 17);
            this.chkIdentifyOutliers.TabIndex = 5;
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
            this.dataSelectorY.Location = new System.Drawing.Point(10, 116);
            this.dataSelectorY.MatrixTitle = "Y:";
            this.dataSelectorY.Name = "dataSelectorY";
            this.dataSelectorY.SelectedColumnRange = null;
            this.dataSelectorY.SelectedRowRange = null;
            this.dataSelectorY.Size = new System.Drawing.Size(400, 102);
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
            this.dataSelectorX.Location = new System.Drawing.Point(10, 10);
            this.dataSelectorX.MatrixTitle = "X:";
            this.dataSelectorX.Name = "dataSelectorX";
            this.dataSelectorX.SelectedColumnRange = null;
            this.dataSelectorX.SelectedRowRange = null;
            this.dataSelectorX.Size = new System.Drawing.Size(400, 100);
            this.dataSelectorX.TabIndex = 0;
            // 
            // nupdnMaxPCs
            // 
            this.nupdnMaxPCs.Location = new System.Drawing.Point(125, 227);
            this.nupdnMaxPCs.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnMaxPCs.Name = "nupdnMaxPCs";
            this.nupdnMaxPCs.Size = new System.Drawing.Size(69, 20);
            this.nupdnMaxPCs.TabIndex = 3;
            this.nupdnMaxPCs.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnMaxPCs.ValueChanged += new System.EventHandler(this.nupdnMaxPC_ValueChanged);
            // 
            // btnModView
            // 
            this.btnModView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnModView.Location = new System.Drawing.Point(391, 343);
            this.btnModView.Name = "btnModView";
            this.btnModView.Size = new System.Drawing.Size(30, 25);
            this.btnModView.TabIndex = 6;
            this.btnModView.Text = ">>";
            this.toolTipPLS.SetToolTip(this.btnModView, "Show advanced options");
            this.btnModView.UseVisualStyleBackColor = true;
            this.btnModView.Visible = false;
            this.btnModView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // chkCenter
            // 
            this.chkCenter.AutoSize = true;
            this.chkCenter.Checked = true;
            this.chkCenter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCenter.Location = new System.Drawing.Point(10, 266);
            this.chkCenter.Name = "chkCenter";
            this.chkCenter.Size = new System.Drawing.Size(110, 17);
            this.chkCenter.TabIndex = 4;
            this.chkCenter.Text = "&Mean center data";
            this.toolTipPLS.SetToolTip(this.chkCenter, "Center the X and Y data");
            this.chkCenter.UseVisualStyleBackColor = true;
            this.chkCenter.CheckedChanged += new System.EventHandler(this.chkCenter_CheckedChanged);
            // 
            // tpXWeights
            // 
            this.tpXWeights.Controls.Add(this.btnXWgtsView);
            this.tpXWeights.Controls.Add(this.xWeightsControl);
            this.tpXWeights.Location = new System.Drawing.Point(4, 22);
            this.tpXWeights.Name = "tpXWeights";
            this.tpXWeights.Size = new System.Drawing.Size(424, 396);
            this.tpXWeights.TabIndex = 4;
            this.tpXWeights.Text = "X Weights";
            this.tpXWeights.UseVisualStyleBackColor = true;
            // 
            // btnXWgtsView
            // 
            this.btnXWgtsView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnXWgtsView.Location = new System.Drawing.Point(386, 342);
            this.btnXWgtsView.Name = "btnXWgtsView";
            this.btnXWgtsView.Size = new System.Drawing.Size(29, 23);
            this.btnXWgtsView.TabIndex = 1;
            this.btnXWgtsView.Text = ">>";
            this.btnXWgtsView.UseVisualStyleBackColor = true;
            this.btnXWgtsView.Visible = false;
            this.btnXWgtsView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // xWeightsControl
            // 
            this.xWeightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.xWeightsControl.Location = new System.Drawing.Point(10, 12);
            this.xWeightsControl.Name = "xWeightsControl";
            this.xWeightsControl.Size = new System.Drawing.Size(405, 331);
            this.xWeightsControl.TabIndex = 0;
            // 
            // tpYWeights
            // 
            this.tpYWeights.Controls.Add(this.btnYWgtsView);
            this.tpYWeights.Controls.Add(this.yWeightsControl);
            this.tpYWeights.Location = new System.Drawing.Point(4, 22);
            this.tpYWeights.Name = "tpYWeights";
            this.tpYWeights.Size = new System.Drawing.Size(424, 396);
            this.tpYWeights.TabIndex = 5;
            this.tpYWeights.Text = "Y Weights";
            this.tpYWeights.UseVisualStyleBackColor = true;
            // 
            // btnYWgtsView
            // 
            this.btnYWgtsView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnYWgtsView.Location = new System.Drawing.Point(386, 338);
            this.btnYWgtsView.Name = "btnYWgtsView";
            this.btnYWgtsView.Size = new System.Drawing.Size(29, 23);
            this.btnYWgtsView.TabIndex = 1;
            this.btnYWgtsView.Text = ">>";
            this.btnYWgtsView.UseVisualStyleBackColor = true;
            this.btnYWgtsView.Visible = false;
            this.btnYWgtsView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // yWeightsControl
            // 
            this.yWeightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.yWeightsControl.Location = new System.Drawing.Point(10, 8);
            this.yWeightsControl.Name = "yWeightsControl";
            this.yWeightsControl.Size = new System.Drawing.Size(405, 331);
            this.yWeightsControl.TabIndex = 0;
            // 
            // tpValidation
            // 
            this.tpValidation.Controls.Add(this.grpUncertaintyTest);
            this.tpValidation.Controls.Add(this.chkUncertaintyTest);
            this.tpValidation.Controls.Add(this.btnSetupCV);
            this.tpValidation.Controls.Add(this.grpTestMatrix);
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
            this.grpUncertaintyTest.Location = new System.Drawing.Point(144, 65);
            this.grpUncertaintyTest.Name = "grpUncertaintyTest";
            this.grpUncertaintyTest.Size = new System.Drawing.Size(270, 80);
            this.grpUncertaintyTest.TabIndex = 4;
            this.grpUncertaintyTest.TabStop = false;
            this.grpUncertaintyTest.Text = "Number of Factors to use in uncertainty test";
            // 
            // rbtnNumPCs
            // 
            this.rbtnNumPCs.AutoSize = true;
            this.rbtnNumPCs.Location = new System.Drawing.Point(27, 49);
            this.rbtnNumPCs.Name = "rbtnNumPCs";
            this.rbtnNumPCs.Size = new System.Drawing.Size(144, 17);
            this.rbtnNumPCs.TabIndex = 1;
            this.rbtnNumPCs.TabStop = true;
            this.rbtnNumPCs.Text = "&Number of Factors to use";
            this.rbtnNumPCs.UseVisualStyleBackColor = true;
            this.rbtnNumPCs.CheckedChanged += new System.EventHandler(this.rbtnNumPCs_CheckedChanged);
            // 
            // rbtnUseOptimalPC
            // 
            this.rbtnUseOptimalPC.AutoSize = true;
            this.rbtnUseOptimalPC.Location = new System.Drawing.Point(27, 23);
            this.rbtnUseOptimalPC.Name = "rbtnUseOptimalPC";
            this.rbtnUseOptimalPC.Size = new System.Drawing.Size(168, 17);
            this.rbtnUseOptimalPC.TabIndex = 0;
            this.rbtnUseOptimalPC.TabStop = true;
            this.rbtnUseOptimalPC.Text = "Use &optimal number of Factors";
            this.rbtnUseOptimalPC.UseVisualStyleBackColor = true;
            this.rbtnUseOptimalPC.CheckedChanged += new System.EventHandler(this.rbtnUseOptimalPC_CheckedChanged);
            // 
            // nupdnJKPC
            // 
            this.nupdnJKPC.Enabled = false;
            this.nupdnJKPC.Location = new System.Drawing.Point(173, 49);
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
            this.toolTipPLS.SetToolTip(this.chkUncertaintyTest, "Uncertainty test");
            this.chkUncertaintyTest.UseVisualStyleBackColor = true;
            // 
            // btnSetupCV
            // 
            this.btnSetupCV.Location = new System.Drawing.Point(114, 35);
            this.btnSetupCV.Name = "btnSetupCV";
            this.btnSetupCV.Size = new System.Drawing.Size(75, 25);
            this.btnSetupCV.TabIndex = 2;
            this.btnSetupCV.Text = "&Setup ...";
            this.btnSetupCV.UseVisualStyleBackColor = true;
            this.btnSetupCV.Click += new System.EventHandler(this.OnCrossValidationSetupClick);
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
            // btnValView
            // 
            this.btnValView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnValView.Location = new System.Drawing.Point(388, 369);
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
            this.tpOutputs.TabIndex = 2;
            this.tpOutputs.Text = "Outputs";
            this.tpOutputs.UseVisualStyleBackColor = true;
            // 
            // checkListOutputs
            // 
            this.checkListOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkListOutputs.FormattingEnabled = true;
            this.checkListOutputs.Location = new System.Drawing.Point(9, 9);
            this.checkListOutputs.Name = "checkListOutputs";
            this.checkListOutputs.Size = new System.Drawing.Size(406, 319);
            this.checkListOutputs.TabIndex = 0;
            this.toolTipPLS.SetToolTip(this.checkListOutputs, "Choose the output matrices to produce in the model");
            // 
            // tpAlgorithm
            // 
            this.tpAlgorithm.Controls.Add(this.txtalgoinfo);
            this.tpAlgorithm.Controls.Add(this.labExtraInfo);
            this.tpAlgorithm.Controls.Add(this.rbtnNipals);
            this.tpAlgorithm.Controls.Add(this.rbtnOrthScores);
            this.tpAlgorithm.Controls.Add(this.rbtnKernel);
            this.tpAlgorithm.Controls.Add(this.rbtnWideKernel);
            this.tpAlgorithm.Location = new System.Drawing.Point(4, 22);
            this.tpAlgorithm.Name = "tpAlgorithm";
            this.tpAlgorithm.Size = new System.Drawing.Size(424, 396);
            this.tpAlgorithm.TabIndex = 3;
            this.tpAlgorithm.Text = "Algorithm";
            this.tpAlgorithm.UseVisualStyleBackColor = true;
            // 
            // txtalgoinfo
            // 
            this.txtalgoinfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtalgoinfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtalgoinfo.Location = new System.Drawing.Point(20, 178);
            this.txtalgoinfo.Multiline = true;
            this.txtalgoinfo.Name = "txtalgoinfo";
            this.txtalgoinfo.ReadOnly = true;
            this.txtalgoinfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtalgoinfo.Size = new System.Drawing.Size(372, 157);
            this.txtalgoinfo.TabIndex = 10;
            // 
            // labExtraInfo
            // 
            this.labExtraInfo.AutoSize = true;
            this.labExtraInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labExtraInfo.Location = new System.Drawing.Point(17, 143);
            this.labExtraInfo.Name = "labExtraInfo";
            this.labExtraInfo.Size = new System.Drawing.Size(107, 13);
            this.labExtraInfo.TabIndex = 9;
            this.labExtraInfo.Text = "Additional information";
            // 
            // rbtnNipals
            // 
            this.rbtnNipals.AutoSize = true;
            this.rbtnNipals.Location = new System.Drawing.Point(18, 22);
            this.rbtnNipals.Name = "rbtnNipals";
            this.rbtnNipals.Size = new System.Drawing.Size(63, 17);
            this.rbtnNipals.TabIndex = 4;
            this.rbtnNipals.Text = "&NIPALS";
            this.rbtnNipals.UseVisualStyleBackColor = true;
            // 
            // rbtnOrthScores
            // 
            this.rbtnOrthScores.AutoSize = true;
            this.rbtnOrthScores.Location = new System.Drawing.Point(18, 103);
            this.rbtnOrthScores.Name = "rbtnOrthScores";
            this.rbtnOrthScores.Size = new System.Drawing.Size(134, 17);
            this.rbtnOrthScores.TabIndex = 2;
            this.rbtnOrthScores.Text = "&Orthogonal scores PLS";
            this.toolTipPLS.SetToolTip(this.rbtnOrthScores, "Martens, H. & T. Naes (1992) Multivariate Calibration. \r\nJohn Wiley and Sons. pp. 121-122, 157-158 ");
            this.rbtnOrthScores.UseVisualStyleBackColor = true;
            // 
            // rbtnKernel
            // 
            this.rbtnKernel.AutoSize = true;
            this.rbtnKernel.Location = new System.Drawing.Point(18, 49);
            this.rbtnKernel.Name = "rbtnKernel";
            this.rbtnKernel.Size = new System.Drawing.Size(78, 17);
            this.rbtnKernel.TabIndex = 1;
            this.rbtnKernel.Text = "&Kernel PLS";
            this.toolTipPLS.SetToolTip(this.rbtnKernel, "Dayal, B.S. & MacGregor, J.F. (1997) Improved PLS algorithms. \r\nJ. Chemometrics 11:73-85.");
            this.rbtnKernel.UseVisualStyleBackColor = true;
            // 
            // rbtnWideKernel
            // 
            this.rbtnWideKernel.AutoSize = true;
            this.rbtnWideKernel.Location = new System.Drawing.Point(18, 76);
            this.rbtnWideKernel.Name = "rbtnWideKernel";
            this.rbtnWideKernel.Size = new System.Drawing.Size(105, 17);
            this.rbtnWideKernel.TabIndex = 0;
            this.rbtnWideKernel.Text = "&Wide-kernel PLS";
            this.rbtnWideKernel.UseVisualStyleBackColor = true;
            // 
            // tpWarningLimits
            // 
            this.tpWarningLimits.Controls.Add(this.btnWarningView);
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
            this.tpWarningLimits.TabIndex = 6;
            this.tpWarningLimits.Text = "Warning Limits";
            this.tpWarningLimits.UseVisualStyleBackColor = true;
            // 
            // btnWarningView
            // 
            this.btnWarningView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWarningView.Location = new System.Drawing.Point(386, 330);
            this.btnWarningView.Name = "btnWarningView";
            this.btnWarningView.Size = new System.Drawing.Size(29, 23);
            this.btnWarningView.TabIndex = 22;
            this.btnWarningView.Text = ">>";
            this.btnWarningView.UseVisualStyleBackColor = true;
            this.btnWarningView.Visible = false;
            this.btnWarningView.Click += new System.EventHandler(this.OnViewClick);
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
            this.nupdnResVarIncLim.Location = new System.Drawing.Point(313, 293);
            this.nupdnResVarIncLim.Maximum = new decimal(new int[] {
            150,
            0,
            0,
            65536});
            this.nupdnResVarIncLim.Name = "nupdnResVarIncLim";
            this.nupdnResVarIncLim.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnRatioValToCal.Location = new System.Drawing.Point(313, 266);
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
            this.nupdnRatioValToCal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnRatioCalToVal.Location = new System.Drawing.Point(313, 239);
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
            this.nupdnRatioCalToVal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnTotExplVar.Location = new System.Drawing.Point(313, 212);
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
            this.nupdnTotExplVar.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnValOutLimVal.Location = new System.Drawing.Point(313, 185);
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
            this.nupdnValOutLimVal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnValOutLimCal.Location = new System.Drawing.Point(313, 158);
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
            this.nupdnValOutLimCal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnIndValOutVal.Location = new System.Drawing.Point(313, 131);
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
            this.nupdnIndValOutVal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnIndValOutCal.Location = new System.Drawing.Point(313, 104);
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
            this.nupdnIndValOutCal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnSampleOutlierLimitVal.Location = new System.Drawing.Point(313, 77);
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
            this.nupdnSampleOutlierLimitVal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnSampleOutlierLimitCal.Location = new System.Drawing.Point(313, 50);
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
            this.nupdnSampleOutlierLimitCal.Size = new System.Drawing.Size(64, 20);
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
            this.nupdnLeverageLimit.Location = new System.Drawing.Point(313, 23);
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
            this.nupdnLeverageLimit.Size = new System.Drawing.Size(64, 20);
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
            this.lblSampleOutlierLimitCal.Location = new System.Drawing.Point(30, 54);
            this.lblSampleOutlierLimitCal.Name = "lblSampleOutlierLimitCal";
            this.lblSampleOutlierLimitCal.Size = new System.Drawing.Size(157, 13);
            this.lblSampleOutlierLimitCal.TabIndex = 2;
            this.lblSampleOutlierLimitCal.Text = "Sample Outlier Limit, Calibration:";
            // 
            // lblResVarIncLim
            // 
            this.lblResVarIncLim.AutoSize = true;
            this.lblResVarIncLim.Location = new System.Drawing.Point(30, 297);
            this.lblResVarIncLim.Name = "lblResVarIncLim";
            this.lblResVarIncLim.Size = new System.Drawing.Size(181, 13);
            this.lblResVarIncLim.TabIndex = 20;
            this.lblResVarIncLim.Text = "Residual Variance Increase Limit (%):";
            // 
            // lblRatioValToCal
            // 
            this.lblRatioValToCal.AutoSize = true;
            this.lblRatioValToCal.Location = new System.Drawing.Point(30, 270);
            this.lblRatioValToCal.Name = "lblRatioValToCal";
            this.lblRatioValToCal.Size = new System.Drawing.Size(245, 13);
            this.lblRatioValToCal.TabIndex = 18;
            this.lblRatioValToCal.Text = "Ratio of Validated to Calibrated Residual Variance:";
            // 
            // lblRatioCalToVal
            // 
            this.lblRatioCalToVal.AutoSize = true;
            this.lblRatioCalToVal.Location = new System.Drawing.Point(30, 243);
            this.lblRatioCalToVal.Name = "lblRatioCalToVal";
            this.lblRatioCalToVal.Size = new System.Drawing.Size(245, 13);
            this.lblRatioCalToVal.TabIndex = 16;
            this.lblRatioCalToVal.Text = "Ratio of Calibrated to Validated Residual Variance:";
            // 
            // lblTotExplVar
            // 
            this.lblTotExplVar.AutoSize = true;
            this.lblTotExplVar.Location = new System.Drawing.Point(30, 216);
            this.lblTotExplVar.Name = "lblTotExplVar";
            this.lblTotExplVar.Size = new System.Drawing.Size(145, 13);
            this.lblTotExplVar.TabIndex = 14;
            this.lblTotExplVar.Text = "Total Explained Variance (%):";
            // 
            // lblValOutLimVal
            // 
            this.lblValOutLimVal.AutoSize = true;
            this.lblValOutLimVal.Location = new System.Drawing.Point(30, 189);
            this.lblValOutLimVal.Name = "lblValOutLimVal";
            this.lblValOutLimVal.Size = new System.Drawing.Size(157, 13);
            this.lblValOutLimVal.TabIndex = 12;
            this.lblValOutLimVal.Text = "Variable Outlier Limit, Validation:";
            // 
            // lblValOutLimCal
            // 
            this.lblValOutLimCal.AutoSize = true;
            this.lblValOutLimCal.Location = new System.Drawing.Point(30, 162);
            this.lblValOutLimCal.Name = "lblValOutLimCal";
            this.lblValOutLimCal.Size = new System.Drawing.Size(160, 13);
            this.lblValOutLimCal.TabIndex = 10;
            this.lblValOutLimCal.Text = "Variable Outlier Limit, Calibration:";
            // 
            // lblIndValOutVal
            // 
            this.lblIndValOutVal.AutoSize = true;
            this.lblIndValOutVal.Location = new System.Drawing.Point(30, 135);
            this.lblIndValOutVal.Name = "lblIndValOutVal";
            this.lblIndValOutVal.Size = new System.Drawing.Size(170, 13);
            this.lblIndValOutVal.TabIndex = 8;
            this.lblIndValOutVal.Text = "Individual Value Outlier, Validation:";
            // 
            // lblIndValOutCal
            // 
            this.lblIndValOutCal.AutoSize = true;
            this.lblIndValOutCal.Location = new System.Drawing.Point(30, 108);
            this.lblIndValOutCal.Name = "lblIndValOutCal";
            this.lblIndValOutCal.Size = new System.Drawing.Size(173, 13);
            this.lblIndValOutCal.TabIndex = 6;
            this.lblIndValOutCal.Text = "Individual Value Outlier, Calibration:";
            // 
            // lblSampleOutlierLimitVal
            // 
            this.lblSampleOutlierLimitVal.AutoSize = true;
            this.lblSampleOutlierLimitVal.Enabled = false;
            this.lblSampleOutlierLimitVal.Location = new System.Drawing.Point(30, 81);
            this.lblSampleOutlierLimitVal.Name = "lblSampleOutlierLimitVal";
            this.lblSampleOutlierLimitVal.Size = new System.Drawing.Size(151, 13);
            this.lblSampleOutlierLimitVal.TabIndex = 4;
            this.lblSampleOutlierLimitVal.Text = "Sample Outlier Limit, Validation";
            // 
            // lblLeverageLimit
            // 
            this.lblLeverageLimit.AutoSize = true;
            this.lblLeverageLimit.Location = new System.Drawing.Point(30, 27);
            this.lblLeverageLimit.Name = "lblLeverageLimit";
            this.lblLeverageLimit.Size = new System.Drawing.Size(79, 13);
            this.lblLeverageLimit.TabIndex = 0;
            this.lblLeverageLimit.Text = "Leverage Limit:";
            // 
            // tbAutopretreatment
            // 
            this.tbAutopretreatment.Controls.Add(this.chkAll);
            this.tbAutopretreatment.Controls.Add(this.lblAuto);
            this.tbAutopretreatment.Controls.Add(this.btnAutopretreatView);
            this.tbAutopretreatment.Controls.Add(this.chkLstPretreatments);
            this.tbAutopretreatment.Location = new System.Drawing.Point(4, 22);
            this.tbAutopretreatment.Name = "tbAutopretreatment";
            this.tbAutopretreatment.Padding = new System.Windows.Forms.Padding(3);
            this.tbAutopretreatment.Size = new System.Drawing.Size(424, 396);
            this.tbAutopretreatment.TabIndex = 7;
            this.tbAutopretreatment.Text = "Autopretreatment";
            this.tbAutopretreatment.UseVisualStyleBackColor = true;
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new System.Drawing.Point(11, 52);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(71, 17);
            this.chkAll.TabIndex = 7;
            this.chkAll.Text = "Check All";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // lblAuto
            // 
            this.lblAuto.AutoSize = true;
            this.lblAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuto.Location = new System.Drawing.Point(8, 18);
            this.lblAuto.Name = "lblAuto";
            this.lblAuto.Size = new System.Drawing.Size(377, 26);
            this.lblAuto.TabIndex = 0;
            this.lblAuto.Text = "The selected transformations will be used for autopretreatment in Classification,\r\nPrediction and Sample Projection analyses.";
            // 
            // btnAutopretreatView
            // 
            this.btnAutopretreatView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAutopretreatView.Location = new System.Drawing.Point(387, 337);
            this.btnAutopretreatView.Name = "btnAutopretreatView";
            this.btnAutopretreatView.Size = new System.Drawing.Size(29, 23);
            this.btnAutopretreatView.TabIndex = 2;
            this.btnAutopretreatView.Text = ">>";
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
            // toolTipPLS
            // 
            this.toolTipPLS.IsBalloon = true;
            this.toolTipPLS.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTipPLS.ToolTipTitle = "PLS";
            // 
            // PLSDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 466);
            this.Controls.Add(this.tabPLS);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 500);
            this.Name = "PLSDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Partial Least Squares";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tabPLS.ResumeLayout(false);
            this.tpInputs.ResumeLayout(false);
            this.tpInputs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnMaxPCs)).EndInit();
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
            this.tbAutopretreatment.ResumeLayout(false);
            this.tbAutopretreatment.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
