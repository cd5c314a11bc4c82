/*
 * Shows a modal dialog where the user picks a stored MLR, PCR or PLS model from the project, an X
 * data range, an optional Y reference range and the prediction options. The caller reads the
 * chosen matrices and settings afterwards through read-only properties. Load wires the control
 * events. Shown fills the model list, and selecting a model runs OnModelSelectionChanged, which
 * reads the model's matrices, component limits and range metadata into fields. Each later range,
 * model or option change reruns ValidateUserInput, which checks the selection against those fields
 * and disables OK with an error tooltip while a check fails. In recalculate mode, Shown rebuilds
 * the selections from the model's own matrices and restores earlier options; btnOK_Click then
 * settles the method flags, warning limits and keepout strings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;
using System.Collections.Generic;
 
namespace ELROTIA.Plugins.Predict
{
	/// <summary>
	/// The dialog computes nothing itself; everything it decides is left in fields that the
	/// properties below expose once ShowDialog returns.
	/// </summary>
	public class frmPredict : System.Windows.Forms.Form
	{
		#region Win32
		/// <summary>
		/// Hit-test code that WndProc compares against WParam to recognise a click on the caption
		/// help button, which the designer turns on through HelpButton.
		/// </summary>
		private const int HTHELP = 21;
		/// <summary>
		/// Message id for a left mouse press in the non-client area; WndProc pairs it with HTHELP.
		/// </summary>
		private const int WM_NCLBUTTONDOWN = 161;
		#endregion
		#region Public fields
             /// <summary>
             /// These three are filled from the model's sample, X and Y keepouts in btnOK_Click,
             /// and only when the model's "unsfile" metadata is exactly "true"; otherwise they stay
             /// empty.
             /// </summary>
             public string unscModelSampKeepout = string.Empty;
             public string unscModelVarKeepout = string.Empty;
             public string unscModelYVarKeepout = string.Empty; 
             /// <summary>
             /// Host reference used to initialise both data selectors, to fetch the project and to
             /// open help.
             /// </summary>
             private IApplication app;
             private IProject project;
             /// <summary>
             /// Kept in the same order as cmbModels.Items, so combo index i maps to results[i] in
             /// OnModelSelectionChanged and AddModels.
             /// </summary>
             private List<IResult> results = new List<IResult>();
             /// <summary>
             /// Null until a model is chosen in the combo; ValidateUserInput reports the null case
             /// in recalculate mode.
             /// </summary>
             private IResult selectedModel;
             private List<IMatrix> matrices = new List<IMatrix>();
             /// <summary>
             /// Refreshed from dataSelector on every X range change; a null value fails the first X
             /// check in ValidateUserInput.
             /// </summary>
             private IMatrix selectedX;
             /// <summary>
             /// Set to null whenever the Y reference box is unchecked, so validation and callers
             /// see no Y matrix.
             /// </summary>
             private IMatrix selectedY;
             /// <summary>
             /// The model's "beta" matrix, read for every model type, MLR included.
             /// </summary>
             private IMatrix beta;
             /// <summary>
             /// The model's "xmeans" matrix for PCR and PLS; set to null for MLR.
             /// </summary>
             private IMatrix means;
             /// <summary>
             /// "rotation" for PLS and "xloadings" for other non-MLR types; null for MLR.
             /// </summary>
             private IMatrix loads;
             private IMatrix scores;
             /// <summary>
             /// A 14 by 1 column of limits; in recalculate mode it starts as the model's matrix,
             /// and btnOK_Click either rewrites it from the spinners or sets it to null.
             /// </summary>
             private IMatrix warningLimits;

             /// <summary>
             /// Parsed from the model's "center" metadata; -1 marks an MLR model, which has no
             /// centring here.
             /// </summary>
             private int meancenter;
             /// <summary>
             /// 1 means full prediction and 0 short prediction; btnOK_Click sets it from the radio
             /// buttons.
             /// </summary>
             private int method = 1;
             /// <summary>
             /// Follows the components spinner; -1 for MLR models, which have no component count.
             /// </summary>
             private int numcomps;
             /// <summary>
             /// Only set to true, in btnOK_Click, when full prediction is chosen and the inlier box
             /// is checked.
             /// </summary>
             private bool inlier;
             private bool mahadist;
             /// <summary>
             /// Shows the single error balloon next to whichever control failed validation.
             /// </summary>
             private TooltipCtrl unscToolTipControl = new TooltipCtrl();
             /// <summary>
             /// The first control that failed in the current validation pass; null means no failure
             /// so far. Handlers either reset it before a fresh pass or pass it back in to keep the
             /// balloon on the earlier failure.
             /// </summary>
             private Control hHnd;
             /// <summary>
             /// True until the end of OnShown, so the handlers fired while the dialog fills itself
             /// skip validation; OnShown runs one pass once loading ends.
             /// </summary>
             private bool loadingTime = true;
             /// <summary>
             /// True when the model's "pretreatregistered" metadata holds non-blank text; it
             /// switches range reading to "originalrange" and keepout counting to the full width.
             /// </summary>
             private bool isPretreat;
             /// <summary>
             /// Only computed for pretreated models; when true, the without-keepout count is the
             /// number of entries in XRANGE, and OK maps the keepout.
             /// </summary>
             private bool allRangesSame;

             // To hold the column count in model target which contains keepout
             private int xColCountWithKeepOut; 
             // To hold the column count in model target which doesn't contain keepout
             private int xColCountWithoutKeepOut; 
             // To hold the column count in model YMatrix which contains keepout
             private int yColCountWithKeepOut; 
             // To hold the column count in model YMatrix which doesn't contains keepout
             private int yColCountWithoutKeepOut; 
             /// <summary>
             /// Read from the model's "XKO" entry and possibly mapped or cleared in btnOK_Click
             /// before the caller reads it through XKeepOut.
             /// </summary>
             private string xKeepOut = string.Empty;
             /// <summary>
             /// The model's "XRANGE" entry; CheckRangeLimits compares it with maxRanges[0], and OK
             /// may replace it with "1-N".
             /// </summary>
             private string xRange = string.Empty;
             private string yKeepOut = string.Empty;
             private string yRange = string.Empty;
             /// <summary>
             /// The model's "ROWKO" sample keepout, used only to fill unscModelSampKeepout.
             /// </summary>
             private string sampleKeepOut = string.Empty;
             /// <summary>
             /// A copy of the model's "XKO" that btnOK_Click leaves untouched, unlike xKeepOut.
             /// </summary>
             public string modelXkeepout = string.Empty;
             /// <summary>
             /// The range description read from the model; when null or empty, ValidateUserInput
             /// rejects the model with "Insufficient information".
             /// </summary>
             private string metadata = string.Empty;
             /// <summary>
             /// The selected model's "modeltype" metadata; SetPreviousSettings and SetModelMatrices
             /// branch on it.
             /// </summary>
             private string usedmodeltype = string.Empty;
             /// <summary>
             /// Text shown in the balloon for the control held in hHnd.
             /// </summary>
             private string errorText = string.Empty;
             /// <summary>
             /// Returned by GetMaximumRange for the selected model; only element 0 is read, as a
             /// column range in CheckRangeLimits.
             /// </summary>
             private string[] maxRanges;
             /// <summary>
             /// Set by the caller before showing the dialog; true sends OnShown down the
             /// recalculate branch.
             /// </summary>
             public bool RecalcMode;
             /// <summary>
             /// Supplied by the caller with "internalname" (required) and optional "samples",
             /// "xvars" and "yvars"; OnShown swaps it for the model's own metadata.
             /// </summary>
             public Dictionary<string, string> recalculateMetadata;
			#endregion

          /// <summary>
          /// The designer build runs first so every control exists before the app and project
          /// references are stored; AddModels later reads the stored project.
          /// </summary>
          public frmPredict( IApplication appRef )
          {
               InitializeComponent();
               app = appRef;
               project = app.GetProject();
          }
     

          #region Properties
          /// <summary>
          /// Null until the combo selection resolves to a model.
          /// </summary>
          public IResult Model
          {
               get
               {
                    return selectedModel;
               }
          }

          public IMatrix Target
          {
               get
               {
                    return selectedX;
               }
          }

          public IMatrix YMatrix
          {
               get
               {
                    return selectedY;
               }
          }

          public IMatrix Beta
          {
               get
               {
                    return beta;
               }
          }

          /// <summary>
          /// True only when the box is both enabled and checked, so a box left checked but
          /// disabled, as under short prediction for PCR or PLS, counts as no Y reference.
          /// </summary>
          public bool YReference
          {
               get
               {
                    return chkIncludeY.Enabled && chkIncludeY.Checked;
               }
          }

          public IMatrix Means
          {
               get
               {
                    return means;
               }
          }

          public IMatrix Loads
          {
               get
               {
                    return loads;
               }
          }

          public IMatrix Scores
          {
               get
               {
                    return scores;
               }
          }
          
          /// <summary>
          /// 1 for full and 0 for short prediction after OK; the field starts at 1.
          /// </summary>
          public int Method
          {
               get
               {
                    return method;
               }
          }

          /// <summary>
          /// Stays false under short prediction; under full prediction it becomes true only if the
          /// inlier box was checked at OK.
          /// </summary>
          public bool Inlier
          {
               get
               {
                    return inlier;
               }
          }

          public bool Mahadist
          {
               get
               {
                    return mahadist;
               }
          }

          /// <summary>
          /// -1 for MLR models; otherwise the spinner value at the last change.
          /// </summary>
          public int NumComps
          {
               get
               {
                    return numcomps;
               }
          }

          /// <summary>
          /// -1 for MLR models; otherwise the value parsed from the model's "center" metadata.
          /// </summary>
          public int MeanCenter
          {
               get
               {
                    return meancenter;
               }
          }

          public bool IsPretreatmentApplied
          {
               get
               {
                    return isPretreat;
               }
          }

          /// <summary>
          /// After OK this may hold the mapped keepout, when all ranges match, or be empty when the
          /// selected X already has the reduced width.
          /// </summary>
          public string XKeepOut
          {
               get
               {
                    return xKeepOut;
               }
          }

          /// <summary>
          /// After OK this may read "1-N" when all ranges match and the selected width equals N.
          /// </summary>
          public string XRange
          {
               get
               {
                    return xRange;
               }
          }

          public string YKeepOut
          {
               get
               {
                    return yKeepOut;
               }
          }

          public string YRange
          {
               get
               {
                    return yRange;
               }
          }

               public string UsedModelType
          {
               get
               {
                    return usedmodeltype;
               }
          }

          /// <summary>
          /// Null when Identify Outliers was unchecked at OK; otherwise a 14 by 1 matrix with -1 in
          /// the ten rows no spinner feeds.
          /// </summary>
          public IMatrix WarningLimits
		     {
			     get
			     {
				     return warningLimits;
			     }
		     }
          #endregion
          /// <summary>
          /// The selectors are initialised with the host before any handler is attached. The radio
          /// and Y checkbox handlers are attached here rather than in the designer, so they fire
          /// only for changes made from Load onwards.
          /// </summary>
          private void OnLoad(object sender, System.EventArgs e)
          {
            dataSelector.Initialize( app );
            dataSelectorY.Initialize( app );
           
            cmbModels.SelectedIndexChanged += new EventHandler(OnModelSelectionChanged);
            dataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler( dataSelector_RangeSelectionChanged );
            dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler( dataSelectorY_RangeSelectionChanged );
            this.rbtnShortPrediction.CheckedChanged += new System.EventHandler(this.rbtnShortPrediction_CheckedChanged);
            this.rbtnFullPrediction.CheckedChanged += new System.EventHandler(this.rbtnFullPrediction_CheckedChanged);
            this.chkIncludeY.CheckedChanged += new System.EventHandler(this.chkIncludeY_CheckedChanged);
          }

          /// <summary>
          /// Runs after Load, once the form is on screen. Both branches end by clearing loadingTime
          /// and running one validation pass, so the first error balloon shows only after all setup
          /// changes are done.
          /// </summary>
          private void OnShown(object sender, System.EventArgs e)
          {
               if (this.RecalcMode)
               {
                    // The indexer throws KeyNotFoundException if the caller left out
                    // "internalname".
                    string internalname = recalculateMetadata["internalname"];
                    IResult model = app.GetProject().GetResultByInternalName(internalname);
                    IMatrix modelTarget = model.GetMatrix("x");
                    // The clone's column and row ranges are cleared first, so only the passed
                    // sample keepout (axis 0) and X variable keepout (axis 1) are applied to it.
                    IMatrix targetToRecalcPrediction = modelTarget.Clone();
                    targetToRecalcPrediction.ClearColumnRange();
                    targetToRecalcPrediction.ClearRowRange();
                    if (recalculateMetadata.ContainsKey("samples") && recalculateMetadata["samples"] != null && recalculateMetadata["samples"] != string.Empty)
                         targetToRecalcPrediction.AddKeepOut(recalculateMetadata["samples"], 0, true);
                    if (recalculateMetadata.ContainsKey("xvars") && recalculateMetadata["xvars"] != null && recalculateMetadata["xvars"] != string.Empty)
                         targetToRecalcPrediction.AddKeepOut(recalculateMetadata["xvars"], 1, true);
                    this.dataSelector.SetMatrix(targetToRecalcPrediction);
                    // The X matrix choice is locked, so the user can change only ranges on the
                    // model's own data.
                    dataSelector.EnableMatrix = false;
                    dataSelector.ShouldCreateMatrixRange = false;
                    this.warningLimits = model.GetMatrix("warninglimits"); // To set the warning limits values when we do recalculate. 
                    // The passed dictionary is replaced by the model's own metadata after its
                    // sample and X variable keepouts have been applied; its "samples" and "yvars"
                    // are kept in passedMetadata for the Y matrix below. From here on, the keys read by
                    // AddModels and SetPreviousSettings ("usedmodel", "method", "components",
                    // "inlier", "mahaldist") come from the model.
                    Dictionary<string, string> passedMetadata = recalculateMetadata;
                    recalculateMetadata = model.GetAllMetadata();
                    // Read after the selector holds the rebuilt matrix; the validation at the end
                    // of this method uses it.
                    selectedX = dataSelector.GetSelectedMatrix(true);
                    // AddModels selects the model whose internal name matches "usedmodel" in the
                    // model's metadata. That selection runs OnModelSelectionChanged, which fills
                    // usedmodeltype and the range fields that SetPreviousSettings and validation
                    // read.
                    AddModels();
                    // The Y reference is restored only when the model's "yreference" metadata
                    // equals "true", ignoring case.
                    if (model.GetMetadata("yreference") != null && model.GetMetadata("yreference").Equals("true", StringComparison.CurrentCultureIgnoreCase))
                    {
                         this.chkIncludeY.Enabled = true;
                         this.chkIncludeY.Checked = true;
                         this.dataSelectorY.Enabled = true;
                         IMatrix modelY = model.GetMatrix("y");
                         // Same rebuild as for X: cleared ranges, then the passed sample keepout
                         // on axis 0 and Y variable keepout on axis 1.
                         IMatrix ymatrixToRecalcPrediction = modelY.Clone();
                         ymatrixToRecalcPrediction.ClearColumnRange();
                         ymatrixToRecalcPrediction.ClearRowRange();
                         if (passedMetadata.ContainsKey("samples") && passedMetadata["samples"] != null && passedMetadata["samples"] != string.Empty)
                              ymatrixToRecalcPrediction.AddKeepOut(passedMetadata["samples"], 0, true);
                         if (passedMetadata.ContainsKey("yvars") && passedMetadata["yvars"] != null && passedMetadata["yvars"] != string.Empty)
                              ymatrixToRecalcPrediction.AddKeepOut(passedMetadata["yvars"], 1, true);
                         this.dataSelectorY.SetMatrix(ymatrixToRecalcPrediction);
                         dataSelectorY.EnableMatrix = false;
                         dataSelectorY.ShouldCreateMatrixRange = false;
                    }
                    else
                    {
                         // The box stays enabled but unchecked, so the user can still add a Y
                         // reference.
                         this.chkIncludeY.Enabled = true;
                         this.chkIncludeY.Checked = false;
                         this.dataSelectorY.Enabled = false;
                    }
                    if (this.dataSelectorY.Enabled)
                         selectedY = dataSelectorY.GetSelectedMatrix(true);
                    // Runs after AddModels so usedmodeltype and the spinner limits already belong
                    // to the selected model.
                    SetPreviousSettings();
               }
               else
               {
                    // Checking full prediction fires its handler, which enables chkIncludeY; the
                    // next line turns it off again. AddModels then selects the first model, and
                    // OnModelSelectionChanged re-enables the box for MLR, or for PCR and PLS under
                    // full prediction.
                    this.rbtnFullPrediction.Checked = true;
                    this.chkIncludeY.Enabled = false;
                    this.dataSelectorY.Enabled = false;
                    selectedX = dataSelector.GetSelectedMatrix( true );
                    AddModels();
               }
               // hHnd is still null here, so this pass runs every check from the start.
               loadingTime = false; //To revalidate the input settings in the dialog when the dialog is completly loaded.
               ValidateUserInput(dataSelector);
          }

          /// <summary>
          /// Keeps selectedX current, and keeps the Y selector in step when both selectors show the
          /// same matrix.
          /// </summary>
          private void dataSelector_RangeSelectionChanged( MatrixRangeAbstract selectedRange )
          {
               selectedX = dataSelector.GetSelectedMatrix( true );

               if ( dataSelector.GetMatrix() == dataSelectorY.GetMatrix() )
                    dataSelectorY.Refresh();

               // A row change on a shared matrix is copied to Y so X and Y cover the same samples.
               // The Y handler is detached during the copy, because it would otherwise copy the
               // row range back and re-enter this method.
               if ( selectedRange is MatrixRowRange && dataSelector.GetMatrix() == dataSelectorY.GetMatrix() )
               {
                    dataSelectorY.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler( dataSelectorY_RangeSelectionChanged );
                    dataSelectorY.SelectedRowRange = dataSelector.SelectedRowRange;
                    selectedY = dataSelectorY.GetSelectedMatrix( true );
                    dataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler( dataSelectorY_RangeSelectionChanged );
               }
               if (!loadingTime)
               {
                    // Row-only changes are not revalidated from this handler.
                    if (selectedRange == null || selectedRange is ELROTIA.Interfaces.MatrixColumnRange) // Case of dataSelector_RangeSelectionChanged()  invokes DataSelector.OnSelectedMatrixChanged(...) without any change. so we manually check if it is Varible selection.
                    {
                         hHnd = null;
                         ValidateUserInput(dataSelector);
                    }
               }
          }

          /// <summary>
          /// Mirror of the X handler; unlike it, this one revalidates after any kind of range
          /// change once loading is over.
          /// </summary>
          private void dataSelectorY_RangeSelectionChanged( MatrixRangeAbstract selectedRange )
          {
               selectedY = dataSelectorY.GetSelectedMatrix( true );

               if ( dataSelector.GetMatrix() == dataSelectorY.GetMatrix() )
                    dataSelector.Refresh();

               // Same guarded copy in the other direction: the X handler is detached while X takes
               // Y's row range.
               if ( selectedRange is MatrixRowRange && dataSelectorY.GetMatrix() == dataSelector.GetMatrix() )
               {
                    dataSelector.RangeSelectionChanged -= new UnscDataSelector.RangeSelectionChangedHandler( dataSelector_RangeSelectionChanged );
                    dataSelector.SelectedRowRange = dataSelectorY.SelectedRowRange;
                    selectedX = dataSelector.GetSelectedMatrix( true );
                    dataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler( dataSelector_RangeSelectionChanged );
               }
               if (!loadingTime)
               {
                    hHnd = null;
                    ValidateUserInput(dataSelectorY);
               }
          }

          /// <summary>
          /// Called whenever cmbModels changes its index, including the selections made by
          /// AddModels while loading.
          /// </summary>
          private void OnModelSelectionChanged( object sender, System.EventArgs e )
		     {
               // Relies on results and cmbModels.Items having the same order.
               selectedModel = results[cmbModels.SelectedIndex];
               if ( selectedModel != null )
               {
                    maxRanges = selectedModel.GetMaximumRange(); // To get the maximum valid range of the data on which Prediction can be done
                    usedmodeltype = selectedModel.GetMetadata("modeltype");
                    beta = selectedModel.GetMatrix("beta");

                    // MLR models get short prediction only: the components spinner, full
                    // prediction and outlier options are disabled, and the Y reference box is
                    // enabled.
                    if (usedmodeltype.Equals("mlr", StringComparison.CurrentCultureIgnoreCase))
                    {
                         this.nupdnComponents.Enabled = false;
                         meancenter = -1;
                         numcomps = -1;
                         means = null;
                         loads = null;
                         rbtnFullPrediction.Enabled = false;

                         chkIncludeY.Enabled = true;
                         if (chkIncludeY.Checked)
                         {
                              this.dataSelectorY.Enabled = true;
                              selectedY = dataSelectorY.GetSelectedMatrix(true);
                         }
                         // The short handler is detached while short prediction is forced, so it
                         // does not run; this branch sets the same controls itself.
                         rbtnShortPrediction.CheckedChanged -= new EventHandler(this.rbtnShortPrediction_CheckedChanged);
                         rbtnShortPrediction.Checked = true;
                         chkInlier.Enabled = false;
                         chkMahal.Enabled = false;
                         chkIdentifyOutliers.Enabled = false;
                         grpOutlierValues.Enabled = false;
                         rbtnShortPrediction.CheckedChanged += new EventHandler(this.rbtnShortPrediction_CheckedChanged);
                    }
                    else
                    {
                         // Non-MLR models allow full prediction; which options are enabled follows
                         // the current radio choice.
                         method = 1;
                         rbtnFullPrediction.Enabled = true;
                         nupdnComponents.Enabled = true;

                         if (rbtnFullPrediction.Checked)
                         {
                              chkIncludeY.Enabled = true;
                              if (chkIncludeY.Checked)
                              {
                                   this.dataSelectorY.Enabled = true;
                                   selectedY = dataSelectorY.GetSelectedMatrix(true);
                              }
                              this.chkInlier.Enabled = true;
                              this.chkMahal.Enabled = true;
                              this.chkIdentifyOutliers.Enabled = true;
                              this.chkIdentifyOutliers.Checked = true;
                              this.grpOutlierValues.Enabled = true;
                         }
                         else
                         {
                              this.chkIncludeY.Enabled = false;
                              this.dataSelectorY.Enabled = false;
                              this.chkInlier.Enabled = false;
                              this.chkMahal.Enabled = false;
                              this.chkIdentifyOutliers.Enabled = false;
                              this.grpOutlierValues.Enabled = false;
                         }
                         // Spinner limits come first; SetModelMatrices then reads usedmodeltype,
                         // which was set above, to choose the loadings matrix.
                         SetMaxMinComponents();
                         SetModelMatrices();
                    }
                    // Runs for every model type and refills the range fields that
                    // ValidateUserInput compares the selection against.
                    ReadSelectedModelMetadata();
               }
               // A model change starts a fresh validation pass.
               if (!loadingTime)
               {
                    hHnd = null;
                    ValidateUserInput(cmbModels);
               }
		     }

          /// <summary>
          /// Short prediction turns off every outlier option; the Y reference stays available only
          /// for MLR models.
          /// </summary>
          private void rbtnShortPrediction_CheckedChanged(object sender, System.EventArgs e)
          {
                    if (rbtnShortPrediction.Checked)
                    {
                         this.chkInlier.Enabled = false;
                         this.chkMahal.Enabled = false;
                         this.chkIdentifyOutliers.Enabled = false;
                         this.grpOutlierValues.Enabled = false;
                         if (this.cmbModels.Items.Count > 0)
                         {
                              // Reads the type into a local that hides the field of the same name.
                              string usedmodeltype = this.selectedModel.GetMetadata("modeltype");
                              if (usedmodeltype.Equals("mlr", StringComparison.CurrentCultureIgnoreCase))
                              {
                                   chkIncludeY.Enabled = true;
                                   if (chkIncludeY.Checked)
                                   {
                                        this.dataSelectorY.Enabled = true;
                                        selectedY = dataSelectorY.GetSelectedMatrix(true);
                                   }
                              }
                              else
                              {
                                   this.chkIncludeY.Enabled = false;
                                   this.dataSelectorY.Enabled = false;
                              }
                         }
                         if (!loadingTime)
                         {
                              // A failure already held on another control is shown again
                              // unchanged, because every check in ValidateUserInput needs hHnd to
                              // be null. A held failure on this radio or on the Y selector is
                              // dropped, since this switch can turn Y off.
                              if (hHnd != null && hHnd != this.rbtnShortPrediction && hHnd != this.dataSelectorY)
                              {
                                   this.ValidateUserInput(hHnd); // Choose the first invalid control to focus.
                                   return;
                              }
                              else
                                   hHnd = null;
                              ValidateUserInput(this.rbtnShortPrediction);
                         }
               }
          }

          /// <summary>
          /// Full prediction enables the Y reference and the outlier options and ticks Identify
          /// Outliers each time it is chosen. Disabling them again is left to the short handler.
          /// </summary>
          private void rbtnFullPrediction_CheckedChanged(object sender, System.EventArgs e)
          {
               if (rbtnFullPrediction.Checked)
               {
                    chkIncludeY.Enabled = true;
                    this.chkInlier.Enabled = true;
                    this.chkMahal.Enabled = true;
                    this.chkIdentifyOutliers.Enabled = true;
                    this.chkIdentifyOutliers.Checked = true;
                    grpOutlierValues.Enabled = true;
                    if (chkIncludeY.Checked)
                    {
                         this.dataSelectorY.Enabled = true;
                         selectedY = dataSelectorY.GetSelectedMatrix(true);
                    }
                    if (!loadingTime)
                    {
                         // As in the short handler, any held failure other than on this radio is
                         // shown again instead of running a fresh pass.
                         if (hHnd != null && hHnd != this.rbtnFullPrediction)
                         {
                              this.ValidateUserInput(hHnd); // Choose the first invalid control to focus.
                              return;
                         }
                         else
                              hHnd = null;
                         ValidateUserInput(this.rbtnFullPrediction);
                    }
               }
          }

          /// <summary>
          /// The outlier values group is enabled exactly when Identify Outliers is checked; this
          /// handler is wired in the designer.
          /// </summary>
          private void chkIdentifyOutliers_CheckedChanged(object sender, System.EventArgs e)
          {
               if (this.chkIdentifyOutliers.Checked)
                    this.grpOutlierValues.Enabled = true;
               else
                    this.grpOutlierValues.Enabled = false;
          }

          /// <summary>
          /// Unchecking drops selectedY, so the Y checks in ValidateUserInput are skipped through
          /// YReference.
          /// </summary>
          private void chkIncludeY_CheckedChanged(object sender, System.EventArgs e)
          {
               if (chkIncludeY.Checked)
               {
                    this.dataSelectorY.Enabled = true;
                    selectedY = dataSelectorY.GetSelectedMatrix(true);
               }
               else
               {
                    selectedY = null;
                    this.dataSelectorY.Enabled = false;
               }
               if (!loadingTime)
               {
                    // A held failure on this box or on the Y selector is dropped, since toggling Y
                    // can clear it; other held failures are shown again.
                    if (hHnd != null && hHnd != this.chkIncludeY && hHnd != this.dataSelectorY)
                    {
                         this.ValidateUserInput(hHnd); // Choose the first invalid control to focus.
                         return;
                    }
                    else
                         hHnd = null;
                    ValidateUserInput(this.chkIncludeY);
               }
          }

          /// <summary>
          /// The order matters: the model's keepouts are copied to the public unsc fields before
          /// xKeepOut and xRange are rewritten below.
          /// </summary>
          private void btnOK_Click( object sender, System.EventArgs e )
          {
               if ( rbtnFullPrediction.Checked )
               {
                    this.method = 1;
                    if ( chkInlier.Checked )
                         inlier = true;
                    if ( chkMahal.Checked )
                         mahadist = true;
               }
               else
               {
                    this.method = 0;
                    this.inlier = false;
                    this.mahadist = false;
               }
               // Builds or drops warningLimits from Identify Outliers before the dialog closes.
               SetWarningLimitsMatrix();
               if (selectedModel.GetMetadata("unsfile") != null && selectedModel.GetMetadata("unsfile").Equals("true"))
               {
                    this.unscModelSampKeepout = this.sampleKeepOut;
                    this.unscModelVarKeepout = this.xKeepOut;
                    this.unscModelYVarKeepout = this.yKeepOut;
               }

               // For pretreated models whose ranges all match, the keepout is mapped against the
               // model range. If the selected width equals N, the count of XRANGE entries, the
               // range becomes "1-N": N of 50 gives "1-50".
               if (allRangesSame)
               {
                    xKeepOut = ELROTIA.Interfaces.RangeParserControl.GetMappedKeepOutRange(xRange, xKeepOut);
                    if (selectedX.GetSize(1) == this.xColCountWithoutKeepOut)
                         xRange = "1-" + xColCountWithoutKeepOut;

               }
               // When the selected X already has the reduced width, the keepout columns are
               // already absent, so the keepout is cleared. For example, a 20-column model with 3
               // columns kept out has a reduced width of 17: a 17-column selection clears XKO, and
               // a 20-column one keeps it.
               if (!isPretreat && selectedX != null)
               {
                    if (selectedX.GetSize(1) == this.xColCountWithoutKeepOut)
                         xKeepOut = string.Empty;
               }
               // Same rule for Y, applied only when the Y box is checked and a Y matrix exists.
               if(chkIncludeY.Checked && selectedY!=null)
               {
                    if (selectedY.GetSize(1) == yColCountWithoutKeepOut)
                         yKeepOut = string.Empty;
               }

               // Copies the button's DialogResult (OK) to the form, which closes the modal dialog.
               DialogResult = ( sender as Button ).DialogResult;
          }

          /// <summary>
          /// Copies Cancel to the form, which closes it without settling any fields.
          /// </summary>
          private void btnCancel_Click( object sender, System.EventArgs e )
          {
               DialogResult = ( sender as Button ).DialogResult;
          }

		     /// <summary>
		     /// Keeps numcomps in step with each spinner change.
		     /// </summary>
		     private void OnComponentsChanged( object sender, System.EventArgs e )
		     {
			     numcomps = Convert.ToInt32( nupdnComponents.Value );
		     }

          /// <summary>
          /// The designer sets KeyPreview, so F1 reaches the form even when a child control has
          /// focus.
          /// </summary>
          private void OnKeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
		     {
			     if ( e.KeyCode == Keys.F1 ) 
                    ShowHelp(); 
		     }
          #region Private Methods

          /// <summary>
          /// Lists every project result whose "modeltype" is pcr, pls or mlr, in any case,
          /// appending to the combo and to results in the same order; results without that metadata
          /// are skipped.
          /// </summary>
          private void AddModels()
          {
               int count = this.project.GetResultCount();
               for ( int i = 0; i < count; i++ )
               {
                    IResult result = this.project.GetResult( i );

                    string analysis = result.GetMetadata( "modeltype" );
                    if ( analysis != null )
                    {
                         if ( analysis.Equals( "pcr", StringComparison.CurrentCultureIgnoreCase ) || analysis.Equals( "pls", StringComparison.CurrentCultureIgnoreCase ) || analysis.Equals( "mlr", StringComparison.CurrentCultureIgnoreCase ) )
                         {
                              cmbModels.Items.Add( result.GetName() );
                              this.results.Add( result );
                         }
                    }
               }
               // Setting SelectedIndex fires OnModelSelectionChanged. In recalculate mode the loop
               // does not break, so the last result whose internal name matches "usedmodel" wins,
               // and the first model is used if none matches. If "usedmodel" is absent, nothing is
               // selected and validation reports the model as unavailable.
               if (cmbModels.Items.Count > 0)
               {
                    if (RecalcMode == true)
                    {
                         if (recalculateMetadata.ContainsKey("usedmodel") && recalculateMetadata["usedmodel"] != null)
                         {
                              IResult tempResult = null;
                              for (int index = 0; index < results.Count; index++)
                              {
                                   tempResult = results[index];
                                   if (tempResult.GetInternalName().Equals(recalculateMetadata["usedmodel"], StringComparison.CurrentCultureIgnoreCase))
                                   {
                                        selectedModel = tempResult;
                                        cmbModels.SelectedIndex = index;
                                   }
                              }
                              if (cmbModels.SelectedIndex < 0)
                                   cmbModels.SelectedIndex = 0;
                         }
                    }
                    else
                         cmbModels.SelectedIndex = 0;
               }
               else if (!loadingTime)
               {
                    hHnd = null;
                    ValidateUserInput(cmbModels);
               }
          }

          /// <summary>
          /// Fills the range and keepout fields from the selected model's metadata. Pretreated
          /// models read "originalrange" and may take the all-ranges-same path, and other models
          /// read "mappedrange". An empty result leaves metadata empty for ValidateUserInput to
          /// reject.
          /// </summary>
          private void ReadSelectedModelMetadata()
          {
               if (selectedModel != null)
               {
                    Dictionary<string, string> metadataDictionary = selectedModel.GetAllMetadata();
                    if (metadataDictionary.ContainsKey("pretreatregistered") && metadataDictionary["pretreatregistered"] != null && metadataDictionary["pretreatregistered"].Trim() != string.Empty)
                         isPretreat = true;
                    else
                         isPretreat = false;

                    Dictionary<string, string> kodict = new Dictionary<string, string>();
                    metadata = string.Empty;
                    allRangesSame = false;
                    if (isPretreat)
                    {
                         allRangesSame = Result.AreAllRangesSame(selectedModel);
                         metadata = selectedModel.GetMetadata("originalrange");
                    }
                    else
                         metadata = selectedModel.GetMetadata("mappedrange");
                    if (metadata != null && metadata != string.Empty)
                    {
                         kodict = Result.GetModelInfo(metadata);
                         if (allRangesSame)
                              this.SetModelInfoWhenAllRangeSame(kodict);
                         else
                              this.SetModelInfo(kodict);
                    }
               }
          }

          /// <summary>
          /// Expects the keys X, XRANGE, XKO, Y, YKO, YRANGE and ROWKO from Result.GetModelInfo; a
          /// missing key makes the indexer throw. With X "20" and an XKO listing 3 columns, the
          /// reduced count is 17, and validation accepts a 20- or 17-column X.
          /// </summary>
          private void SetModelInfo(Dictionary<string, string> parameters)
          {
               // Exact column count in model target.
               xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
               xRange = parameters["XRANGE"];
               xKeepOut = parameters["XKO"];
               this.modelXkeepout = parameters["XKO"];
               // For pretreated models both counts equal the full width, so only a full-width X
               // passes validation.
               if (isPretreat) 
                    xColCountWithoutKeepOut = xColCountWithKeepOut; // Whether keepout is there, Prediction can be done.
               else
               {
                    if (xKeepOut == string.Empty)
                         xColCountWithoutKeepOut = xColCountWithKeepOut;
                    else
                    {
                         int koCount = ELROTIA.Interfaces.RangeParserControl.GetList(this.xKeepOut).Count;
                         xColCountWithoutKeepOut = xColCountWithKeepOut - koCount;
                    }
               }
               // Exact column count in model ymatrix.
               yColCountWithKeepOut = Convert.ToInt32(parameters["Y"]);
               yKeepOut = parameters["YKO"];
               yRange = parameters["YRANGE"];
               // An empty YKO means the Y widths with and without keepout are the same.
               if (yKeepOut == string.Empty)
                    yColCountWithoutKeepOut = yColCountWithKeepOut;
               else
               {
                    int koCount = ELROTIA.Interfaces.RangeParserControl.GetList(yKeepOut).Count;
                    yColCountWithoutKeepOut = yColCountWithKeepOut - koCount;
               }
               this.sampleKeepOut = parameters["ROWKO"];
          }

          /// <summary>
          /// Differs from SetModelInfo only in the X reduced count, which is the number of entries
          /// listed in XRANGE rather than X minus the keepout count.
          /// </summary>
          private void SetModelInfoWhenAllRangeSame(Dictionary<string, string> parameters)
          {
               xColCountWithKeepOut = Convert.ToInt32(parameters["X"]);
               xRange = parameters["XRANGE"];
               xKeepOut = parameters["XKO"];
               this.modelXkeepout = parameters["XKO"];
               xColCountWithoutKeepOut = ELROTIA.Interfaces.RangeParserControl.GetList(this.xRange).Count;
               // Exact column count in model ymatrix.
               yColCountWithKeepOut = Convert.ToInt32(parameters["Y"]);
               yKeepOut = parameters["YKO"];
               yRange = parameters["YRANGE"];
               if (yKeepOut == string.Empty)
                    yColCountWithoutKeepOut = yColCountWithKeepOut;
               else
               {
                    int koCount = ELROTIA.Interfaces.RangeParserControl.GetList(this.yKeepOut).Count;
                    yColCountWithoutKeepOut = yColCountWithKeepOut - koCount;
               }
               this.sampleKeepOut = parameters["ROWKO"];
          }

          /// <summary>
          /// The limits are set before the value. Convert.ToInt32 of a missing "optPC" gives 0, and
          /// like a stored 0 that falls back to 1 component.
          /// </summary>
          private void SetMaxMinComponents()
          {
               if ( selectedModel != null )
               {
                    nupdnComponents.Minimum = 1;
                    int maxpc = Convert.ToInt32( selectedModel.GetMetadata( "maxpcs" ) );
                    int optpc = Convert.ToInt32( selectedModel.GetMetadata( "optPC" ) );
                    nupdnComponents.Maximum = maxpc;
                    if ( optpc == 0 )
                    {
                         nupdnComponents.Value = nupdnComponents.Minimum;
                    }
                    else
                    {
                         nupdnComponents.Value = optpc;
                    }
                    // numcomps is set directly as well as through the change handler.
                    this.numcomps = Convert.ToInt32( nupdnComponents.Value ); // This is required when maxpc and optpc are same. 
               }
          }

          /// <summary>
          /// Reads the centring flag and the PCR or PLS matrices; MLR models never reach this
          /// method.
          /// </summary>
          private void SetModelMatrices()
          {
               if ( selectedModel != null )
               {
                    this.meancenter = Convert.ToInt16( selectedModel.GetMetadata( "center" ) );

                    this.means = selectedModel.GetMatrix( "xmeans" );
                    if ( usedmodeltype == "pls" )
                         this.loads = selectedModel.GetMatrix( "rotation" );
                    else
                         this.loads = selectedModel.GetMatrix( "xloadings" );
                    this.scores = selectedModel.GetMatrix( "scores" );
               }
          }

          /// <summary>
          /// Shared by F1 and the caption help button; the host opens the dialog's help topic.
          /// </summary>
          private void ShowHelp()
          {
               app.ShowHelp("Prediction", "predictdlg.htm");
		     }

          /// <summary>
          /// Restores earlier options from recalculateMetadata, which by now is the model's own
          /// metadata. A "method" of 1 restores full prediction and the inlier and distance boxes;
          /// any other or unparsable value gives short prediction.
          /// </summary>
          private void SetPreviousSettings()
          {
               if (usedmodeltype.Equals("pcr", StringComparison.CurrentCultureIgnoreCase) || usedmodeltype.Equals("pls", StringComparison.CurrentCultureIgnoreCase))
               {
                    if (recalculateMetadata.ContainsKey("method") && recalculateMetadata["method"] != null)
                    {
                         int fullPredictionMethod = 0;
                         if ((int.TryParse(recalculateMetadata["method"], out fullPredictionMethod)) && fullPredictionMethod == 1)
                         {
                              rbtnFullPrediction.Checked = true;
                              chkInlier.Enabled = true;
                              chkMahal.Enabled = true;
                              this.chkIdentifyOutliers.Enabled = true;
                              this.chkIdentifyOutliers.Checked = true;
                              grpOutlierValues.Enabled = true;

                              if (recalculateMetadata.ContainsKey("inlier") && recalculateMetadata["inlier"] != null)
                              {
                                   if (recalculateMetadata["inlier"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
                                        chkInlier.Checked = true;
                                   else
                                        chkInlier.Checked = false;
                              }
                              if (recalculateMetadata.ContainsKey("mahaldist") && recalculateMetadata["mahaldist"] != null)
                              {
                                   if (recalculateMetadata["mahaldist"].Equals("true", StringComparison.CurrentCultureIgnoreCase))
                                        chkMahal.Checked = true;
                                   else
                                        chkMahal.Checked = false;
                              }
                         }
                         else
                         {
                              rbtnShortPrediction.Checked = true;
                              chkInlier.Enabled = false;
                              chkMahal.Enabled = false;
                              this.chkIdentifyOutliers.Enabled = false;
                              this.grpOutlierValues.Enabled = false;
                         }
                    }
                    // A stored component count is applied only if it parses and lies within the
                    // spinner limits: "7" with a maximum of 5 is ignored, leaving the optPC value.
                    if (recalculateMetadata.ContainsKey("components") && recalculateMetadata["components"] != null)
                    {
                         int components = 0;
                         if ((int.TryParse(recalculateMetadata["components"], out components)) && components >= nupdnComponents.Minimum && components <= nupdnComponents.Maximum)
                         {
                              nupdnComponents.Value = components;
                         }
                    }
               }
               else // For ANN and MLR models Predict using short prediction method alone.
               {
                    nupdnComponents.Enabled = false;
                    rbtnFullPrediction.Enabled = false;
                    chkInlier.Enabled = false;
                    chkMahal.Enabled = false;
                    rbtnShortPrediction.Checked = true;
               }

               // Runs for every model type, so stored limits reach the spinners even under short
               // prediction.
               LoadWarningLimits();
          }

          /// <summary>
          /// Only a 14 by 1 matrix is used. Rows 0, 8, 13 and 5 go to the leverage, sample outlier,
          /// individual value and explained variance spinners, and each value must lie within that
          /// spinner's minimum and maximum, or NumericUpDown throws.
          /// </summary>
          private void LoadWarningLimits()
          {
               if (this.warningLimits != null && warningLimits.GetSize(0) == 14 && warningLimits.GetSize(1) == 1)
               {
                    nupdnLeverageLimit.Value = Convert.ToDecimal(warningLimits.GetElement(0, 0));
                    nupdnSampleOutlierLimitVal.Value = Convert.ToDecimal(warningLimits.GetElement(8, 0));
                    nupdnIndValOutVal.Value = Convert.ToDecimal(warningLimits.GetElement(13, 0));
                    nupdnTotExplVar.Value = Convert.ToDecimal(warningLimits.GetElement(5, 0));
               }
          }

          /// <summary>
          /// Only Checked is read, not Enabled, so a box left checked while disabled under short
          /// prediction still produces a matrix. An existing matrix, such as the model's in
          /// recalculate mode, is reused instead of created.
          /// </summary>
          private void SetWarningLimitsMatrix()
          {
			     if (chkIdentifyOutliers.Checked) 
			     {
				     if (warningLimits == null)
					     warningLimits = new Matrix("Warning Limits", DataType.Real, 14, 1);

				     // Set the unused limits to -1
                    warningLimits.SetElement((float)nupdnLeverageLimit.Value, 0, 0);
                    warningLimits.SetElement((float)nupdnSampleOutlierLimitVal.Value, 8, 0);
				     warningLimits.SetElement((float)nupdnIndValOutVal.Value, 13, 0);
				     warningLimits.SetElement((float)nupdnTotExplVar.Value, 5, 0);
				     {
					     warningLimits.SetElement(-1, 1, 0);
					     warningLimits.SetElement(-1, 2, 0);
					     warningLimits.SetElement(-1, 3, 0);
					     warningLimits.SetElement(-1, 4, 0);
					     warningLimits.SetElement(-1, 6, 0);
					     warningLimits.SetElement(-1, 7, 0);
					     warningLimits.SetElement(-1, 9, 0);
					     warningLimits.SetElement(-1, 10, 0);
					     warningLimits.SetElement(-1, 11, 0);
					     warningLimits.SetElement(-1, 12, 0);
				     }
			     }
			     else
				     warningLimits = null;
          }

          /// <summary>
          /// Checks run in a fixed order, and the first failure sets hHnd; every check requires
          /// hHnd to be null, so a pass entered with hHnd set only shows that error again and keeps
          /// OK disabled. The model checks run first, then the X checks, then the Y checks when
          /// YReference is true.
          /// </summary>
          private void ValidateUserInput(Control control)
          {
               if (hHnd == null && this.cmbModels.Items.Count == 0)
               {
                    hHnd = cmbModels;
                    errorText = "A valid MLR, PCR or PLS model is required\nto do regression prediction";
               }
               else if (hHnd == null && this.selectedModel == null && RecalcMode)
               {
                    hHnd = cmbModels;
                    errorText = "The selected model for doing prediction is unavailable.\nPlease select another valid MLR, PCR or PLS model.";
               }
               else if (hHnd == null && selectedModel != null)
               {
                    if (metadata == null || metadata == string.Empty)
                    {
                         hHnd = cmbModels;
                         errorText = "Insufficient information in selected model"; // Normally this case won't arrive.
                    }
               }
               // X checks: a null selection, then the content test in CheckRangeLimits, then
               // width. A model with 20 columns and 3 kept out rejects an 18-column X with "X
               // should have 20 or 17 variables".
               if (hHnd == null && selectedX == null)
               {
                    hHnd = dataSelector;
                    errorText = "There are not enough samples/variables or all samples/variables kept out";
               }
               else if (hHnd == null && !CheckRangeLimits()) // Need to check the target has any NaN(s).
               {
                    hHnd = dataSelector;
                    errorText = "The selection has non-numeric data.\nPrediction cannot be performed on this.";
               }
               else if (hHnd == null && (selectedX.GetSize(1) != xColCountWithKeepOut && (selectedX.GetSize(1) != this.xColCountWithoutKeepOut))) //Need to check whether the target's column count is less or greater than the model target. If so Prediction cannot be done.
               {
                    hHnd = dataSelector;
                    if (this.xColCountWithKeepOut != this.xColCountWithoutKeepOut)
                         errorText = "X should have " + xColCountWithKeepOut + " or " + xColCountWithoutKeepOut + " variables\nto do Prediction";
                    else
                         errorText = "X should have " + xColCountWithKeepOut + " variables\nto do Prediction";
               }
               else if (hHnd == null && YReference && selectedY == null)
               {
                    hHnd = dataSelectorY;
                    errorText = "There are not enough samples/variables or all samples/variables kept out";
               }
               else if (hHnd == null && YReference && Matrix.IsDouble(selectedY) == false) // Need to check the ymatrix has any NaN(s).
               {
                    hHnd = dataSelectorY;
                    errorText = "The selection has non-numeric data.\nPrediction cannot be performed on this.";
               }
               else if (hHnd == null && YReference && (selectedY.GetSize(1) != yColCountWithKeepOut && (selectedY.GetSize(1) != this.yColCountWithoutKeepOut))) //Need to check whether the YMatrix's column count is less or greater than the model target. If so Prediction cannot be done.
               {
                    hHnd = dataSelectorY;
                    errorText = "Number of variables in Y should match that in model";
               }
               else if (hHnd == null && YReference && selectedX.GetSize(0) != selectedY.GetSize(0)) //Need to check whether the samples in Ymatrix and target are same. If so Prediction cannot be done.
               {
                    hHnd = dataSelectorY;
                    errorText = "Ensure that X and Y have the equal number of samples";
               }
               // Any failure disables OK and shows the balloon on the failing control; a clean
               // pass enables OK.
               if (hHnd != null)
               {
                    this.btnOK.Enabled = false;
                    this.unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
               }
               else
               {
                    btnOK.Enabled = true;
                    hHnd = null;
               }
          }
          //To check whether the target's variable range fits the one in the model and holds numeric data only.
          private bool CheckRangeLimits()
          {
               if (maxRanges[0] != null && maxRanges[0] != string.Empty && xRange != maxRanges[0])
                    {
                         // Crosscheck whether all target's variable range is same as the one in model.
                         if (allRangesSame)
                         {
                              // With all ranges matching, the maximum range is tested only when
                              // the selection has the full model width; a reduced-width selection
                              // is tested whole.
                              if (selectedX.GetSize(1) == xColCountWithKeepOut)
                              {
                                   MatrixColumnRange testRange = new ELROTIA.Interfaces.MatrixColumnRange();
                                   testRange.Range = maxRanges[0];
                                   testRange.Matrix = selectedX;
                                   IMatrix testMatrix = testRange.GetAsMatrix();
                                   if (Matrix.IsDouble(testMatrix))
                                        return true;
                                   else
                                        return false;
                              }
                              else
                              {
                                   if (Matrix.IsDouble(selectedX))
                                        return true;
                                   else
                                        return false;
                              }
                         }
                         else
                         {
                              // Here a null sub-matrix from the maximum range counts as passing.
                              MatrixColumnRange testRange = new ELROTIA.Interfaces.MatrixColumnRange();
                              testRange.Range = maxRanges[0];
                              testRange.Matrix = selectedX;
                              IMatrix testMatrix = testRange.GetAsMatrix();
                              if (testMatrix == null || Matrix.IsDouble(testMatrix))
                                   return true;
                              else
                                   return false;

                         }
               }
               else
               {
                    if (Matrix.IsDouble(selectedX))
                         return true;
                    else
                         return false;
               }
          }

          /// <summary>
          /// A press on the caption help button opens help directly. Returning without calling
          /// base.WndProc keeps Windows from entering its usual click-for-help mode.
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
          #endregion
          /// <summary>
          /// Disposes the designer container when it exists, then lets the base form dispose its
          /// child controls.
          /// </summary>
          protected override void Dispose( bool disposing )
          {
               if ( disposing )
               {
                    if ( components != null )
                    {
                         components.Dispose();
                    }
               }
               base.Dispose( disposing );
          }

          #region Windows Form Designer generated code

          /// <summary>
          /// Designer layout. Only OK, Cancel, Identify Outliers, the components spinner and the
          /// form's Load, Shown and KeyDown events are wired here. The limit spinners store
          /// decimals as bits, where 65536 in the flags word means one decimal place, so 30 reads
          /// as 3.0. The three limit spinners range from 2.0 to 10.0 with defaults of 3.0, 2.6 and
          /// 3.0, and explained variance ranges from 5 to 90 with a default of 20.
          /// </summary>
          private void InitializeComponent()
          {
               this.cmbModels = new System.Windows.Forms.ComboBox();
               this.lblModel = new System.Windows.Forms.Label();
               this.btnOK = new System.Windows.Forms.Button();
               this.lblComponents = new System.Windows.Forms.Label();
               this.btnCancel = new System.Windows.Forms.Button();
               this.chkIncludeY = new System.Windows.Forms.CheckBox();
               this.rbtnShortPrediction = new System.Windows.Forms.RadioButton();
               this.rbtnFullPrediction = new System.Windows.Forms.RadioButton();
               this.chkInlier = new System.Windows.Forms.CheckBox();
               this.chkMahal = new System.Windows.Forms.CheckBox();
               this.chkIdentifyOutliers = new System.Windows.Forms.CheckBox();
               this.grpOutlierValues = new System.Windows.Forms.GroupBox();
               this.nupdnTotExplVar = new System.Windows.Forms.NumericUpDown();
               this.nupdnIndValOutVal = new System.Windows.Forms.NumericUpDown();
               this.nupdnSampleOutlierLimitVal = new System.Windows.Forms.NumericUpDown();
               this.nupdnLeverageLimit = new System.Windows.Forms.NumericUpDown();
               this.lblTotExplVar = new System.Windows.Forms.Label();
               this.lblIndValOutVal = new System.Windows.Forms.Label();
               this.lblSampleOutlierLimitVal = new System.Windows.Forms.Label();
               this.lblLeverageLimit = new System.Windows.Forms.Label();
               this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
               this.dataSelector = new ELROTIA.Components.UnscDataSelector();
               this.nupdnComponents = new ELROTIA.Interfaces.NumericControl();
               this.grpOutlierValues.SuspendLayout();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnTotExplVar)).BeginInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutVal)).BeginInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitVal)).BeginInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnLeverageLimit)).BeginInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnComponents)).BeginInit();
               this.SuspendLayout();
               // 
               // cmbModels
               // 
               this.cmbModels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                          | System.Windows.Forms.AnchorStyles.Right)));
               this.cmbModels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
               this.cmbModels.FormattingEnabled = true;
               this.cmbModels.Location = new System.Drawing.Point(94, 17);
               this.cmbModels.Name = "cmbModels";
               this.cmbModels.Size = new System.Drawing.Size(210, 21);
               this.cmbModels.TabIndex = 1;
               // 
               // lblModel
               // 
               this.lblModel.AutoSize = true;
               this.lblModel.Location = new System.Drawing.Point(16, 21);
               this.lblModel.Name = "lblModel";
               this.lblModel.Size = new System.Drawing.Size(68, 13);
               this.lblModel.TabIndex = 0;
               this.lblModel.Text = "&Select model";
               // 
               // btnOK
               // 
               this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
               this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
               this.btnOK.Location = new System.Drawing.Point(138, 453);
               this.btnOK.Name = "btnOK";
               this.btnOK.Size = new System.Drawing.Size(75, 25);
               this.btnOK.TabIndex = 11;
               this.btnOK.Text = "&OK";
               this.btnOK.UseVisualStyleBackColor = true;
               this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
               // 
               // lblComponents
               // 
               this.lblComponents.AutoSize = true;
               this.lblComponents.Location = new System.Drawing.Point(16, 50);
               this.lblComponents.Name = "lblComponents";
               this.lblComponents.Size = new System.Drawing.Size(66, 13);
               this.lblComponents.TabIndex = 2;
               this.lblComponents.Text = "&Components";
               // 
               // btnCancel
               // 
               this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
               this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
               this.btnCancel.Location = new System.Drawing.Point(219, 453);
               this.btnCancel.Name = "btnCancel";
               this.btnCancel.Size = new System.Drawing.Size(75, 25);
               this.btnCancel.TabIndex = 12;
               this.btnCancel.Text = "&Cancel";
               this.btnCancel.UseVisualStyleBackColor = true;
               this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
               // 
               // chkIncludeY
               // 
               this.chkIncludeY.AutoSize = true;
               this.chkIncludeY.Location = new System.Drawing.Point(16, 334);
               this.chkIncludeY.Name = "chkIncludeY";
               this.chkIncludeY.Size = new System.Drawing.Size(119, 17);
               this.chkIncludeY.TabIndex = 9;
               this.chkIncludeY.Text = "Include &Y reference";
               this.chkIncludeY.UseVisualStyleBackColor = true;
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
               this.dataSelector.Location = new System.Drawing.Point(16, 238);
               this.dataSelector.Name = "dataSelector";
               this.dataSelector.SelectedColumnRange = null;
               this.dataSelector.SelectedRowRange = null;
               this.dataSelector.Size = new System.Drawing.Size(400, 90);
               this.dataSelector.TabIndex = 8;
               // 
               // dataSelectorY
               // 
               this.dataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                          | System.Windows.Forms.AnchorStyles.Right)));
               this.dataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
               this.dataSelectorY.EnableColumnRange = true;
               this.dataSelectorY.EnableMatrix = true;
               this.dataSelectorY.EnableRowRange = true;
               this.dataSelectorY.GroupText = "Data";
               this.dataSelectorY.IsExpertMode = false;
               this.dataSelectorY.KOVisible = true;
               this.dataSelectorY.Location = new System.Drawing.Point(16, 356);
               this.dataSelectorY.Name = "dataSelectorY";
               this.dataSelectorY.SelectedColumnRange = null;
               this.dataSelectorY.SelectedRowRange = null;
               this.dataSelectorY.Size = new System.Drawing.Size(400, 90);
               this.dataSelectorY.TabIndex = 10;
               // 
               // rbtnShortPrediction
               // 
               this.rbtnShortPrediction.AutoSize = true;
               this.rbtnShortPrediction.Location = new System.Drawing.Point(16, 82);
               this.rbtnShortPrediction.Name = "rbtnShortPrediction";
               this.rbtnShortPrediction.Size = new System.Drawing.Size(100, 17);
               this.rbtnShortPrediction.TabIndex = 5;
               this.rbtnShortPrediction.Text = "&Short Prediction";
               this.rbtnShortPrediction.UseVisualStyleBackColor = true;
               // 
               // rbtnFullPrediction
               // 
               this.rbtnFullPrediction.AutoSize = true;
               this.rbtnFullPrediction.Location = new System.Drawing.Point(16, 106);
               this.rbtnFullPrediction.Name = "rbtnFullPrediction";
               this.rbtnFullPrediction.Size = new System.Drawing.Size(91, 17);
               this.rbtnFullPrediction.TabIndex = 4;
               this.rbtnFullPrediction.Text = "&Full Prediction";
               this.rbtnFullPrediction.UseVisualStyleBackColor = true;
               // 
               // chkInlier
               // 
               this.chkInlier.AutoSize = true;
               this.chkInlier.Location = new System.Drawing.Point(37, 132);
               this.chkInlier.Name = "chkInlier";
               this.chkInlier.Size = new System.Drawing.Size(68, 17);
               this.chkInlier.TabIndex = 6;
               this.chkInlier.Text = "I&nlier limit";
               this.chkInlier.UseVisualStyleBackColor = true;
               // 
               // chkMahal
               // 
               this.chkMahal.AutoSize = true;
               this.chkMahal.Location = new System.Drawing.Point(37, 154);
               this.chkMahal.Name = "chkMahal";
               this.chkMahal.Size = new System.Drawing.Size(105, 17);
               this.chkMahal.TabIndex = 7;
               this.chkMahal.Text = "Sample Inlier dist";
               this.chkMahal.UseVisualStyleBackColor = true;
               // 
               // chkIdentifyOutliers
               // 
               this.chkIdentifyOutliers.AutoSize = true;
               this.chkIdentifyOutliers.Location = new System.Drawing.Point(37, 176);
               this.chkIdentifyOutliers.Name = "chkIdentifyOutliers";
               this.chkIdentifyOutliers.Size = new System.Drawing.Size(98, 17);
               this.chkIdentifyOutliers.TabIndex = 13;
               this.chkIdentifyOutliers.Text = "Identify Outliers";
               this.chkIdentifyOutliers.UseVisualStyleBackColor = true;
               this.chkIdentifyOutliers.CheckedChanged += new System.EventHandler(this.chkIdentifyOutliers_CheckedChanged);
               // 
               // grpOutlierValues
               // 
               this.grpOutlierValues.Controls.Add(this.nupdnTotExplVar);
               this.grpOutlierValues.Controls.Add(this.nupdnIndValOutVal);
               this.grpOutlierValues.Controls.Add(this.nupdnSampleOutlierLimitVal);
               this.grpOutlierValues.Controls.Add(this.nupdnLeverageLimit);
               this.grpOutlierValues.Controls.Add(this.lblTotExplVar);
               this.grpOutlierValues.Controls.Add(this.lblIndValOutVal);
               this.grpOutlierValues.Controls.Add(this.lblSampleOutlierLimitVal);
               this.grpOutlierValues.Controls.Add(this.lblLeverageLimit);
               this.grpOutlierValues.ForeColor = System.Drawing.SystemColors.ControlText;
               this.grpOutlierValues.Location = new System.Drawing.Point(159, 106);
               this.grpOutlierValues.Name = "grpOutlierValues";
               this.grpOutlierValues.Size = new System.Drawing.Size(257, 126);
               this.grpOutlierValues.TabIndex = 14;
               this.grpOutlierValues.TabStop = false;
               this.grpOutlierValues.Text = "Outlier values";
               // 
               // nupdnTotExplVar
               // 
               this.nupdnTotExplVar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                          | System.Windows.Forms.AnchorStyles.Right)));
               this.nupdnTotExplVar.Location = new System.Drawing.Point(193, 96);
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
               this.nupdnTotExplVar.Size = new System.Drawing.Size(47, 20);
               this.nupdnTotExplVar.TabIndex = 23;
               this.nupdnTotExplVar.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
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
               this.nupdnIndValOutVal.Location = new System.Drawing.Point(193, 69);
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
               this.nupdnIndValOutVal.Size = new System.Drawing.Size(47, 20);
               this.nupdnIndValOutVal.TabIndex = 21;
               this.nupdnIndValOutVal.Value = new decimal(new int[] {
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
               this.nupdnSampleOutlierLimitVal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
               this.nupdnSampleOutlierLimitVal.Location = new System.Drawing.Point(193, 42);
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
               this.nupdnSampleOutlierLimitVal.Size = new System.Drawing.Size(47, 20);
               this.nupdnSampleOutlierLimitVal.TabIndex = 19;
               this.nupdnSampleOutlierLimitVal.Value = new decimal(new int[] {
            26,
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
               this.nupdnLeverageLimit.Location = new System.Drawing.Point(193, 15);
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
               this.nupdnLeverageLimit.Size = new System.Drawing.Size(47, 20);
               this.nupdnLeverageLimit.TabIndex = 17;
               this.nupdnLeverageLimit.Value = new decimal(new int[] {
            30,
            0,
            0,
            65536});
               // 
               // lblTotExplVar
               // 
               this.lblTotExplVar.AutoSize = true;
               this.lblTotExplVar.Location = new System.Drawing.Point(16, 100);
               this.lblTotExplVar.Name = "lblTotExplVar";
               this.lblTotExplVar.Size = new System.Drawing.Size(145, 13);
               this.lblTotExplVar.TabIndex = 22;
               this.lblTotExplVar.Text = "Total Explained Variance (%):";
               // 
               // lblIndValOutVal
               // 
               this.lblIndValOutVal.AutoSize = true;
               this.lblIndValOutVal.Location = new System.Drawing.Point(16, 73);
               this.lblIndValOutVal.Name = "lblIndValOutVal";
               this.lblIndValOutVal.Size = new System.Drawing.Size(170, 13);
               this.lblIndValOutVal.TabIndex = 20;
               this.lblIndValOutVal.Text = "Individual Value Outlier, Validation:";
               // 
               // lblSampleOutlierLimitVal
               // 
               this.lblSampleOutlierLimitVal.AutoSize = true;
               this.lblSampleOutlierLimitVal.Location = new System.Drawing.Point(16, 46);
               this.lblSampleOutlierLimitVal.Name = "lblSampleOutlierLimitVal";
               this.lblSampleOutlierLimitVal.Size = new System.Drawing.Size(151, 13);
               this.lblSampleOutlierLimitVal.TabIndex = 18;
               this.lblSampleOutlierLimitVal.Text = "Sample Outlier Limit, Validation";
               // 
               // lblLeverageLimit
               // 
               this.lblLeverageLimit.AutoSize = true;
               this.lblLeverageLimit.Location = new System.Drawing.Point(16, 19);
               this.lblLeverageLimit.Name = "lblLeverageLimit";
               this.lblLeverageLimit.Size = new System.Drawing.Size(79, 13);
               this.lblLeverageLimit.TabIndex = 16;
               this.lblLeverageLimit.Text = "Leverage Limit:";
               // 
               // nupdnComponents
               // 
               this.nupdnComponents.Location = new System.Drawing.Point(94, 48);
               this.nupdnComponents.Name = "nupdnComponents";
               this.nupdnComponents.Size = new System.Drawing.Size(60, 20);
               this.nupdnComponents.TabIndex = 3;
               this.nupdnComponents.ValueChanged += new System.EventHandler(this.OnComponentsChanged);
               // 
               // frmPredict
               // 
               this.AcceptButton = this.btnOK;
               this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
               this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
               this.CancelButton = this.btnCancel;
               this.ClientSize = new System.Drawing.Size(432, 486);
               this.Controls.Add(this.grpOutlierValues);
               this.Controls.Add(this.chkIdentifyOutliers);
               this.Controls.Add(this.chkMahal);
               this.Controls.Add(this.chkInlier);
               this.Controls.Add(this.rbtnFullPrediction);
               this.Controls.Add(this.rbtnShortPrediction);
               this.Controls.Add(this.chkIncludeY);
               this.Controls.Add(this.dataSelectorY);
               this.Controls.Add(this.dataSelector);
               this.Controls.Add(this.nupdnComponents);
               this.Controls.Add(this.btnCancel);
               this.Controls.Add(this.lblComponents);
               this.Controls.Add(this.btnOK);
               this.Controls.Add(this.lblModel);
               this.Controls.Add(this.cmbModels);
               this.HelpButton = true;
               this.KeyPreview = true;
               this.MaximizeBox = false;
               this.MinimizeBox = false;
               this.MinimumSize = new System.Drawing.Size(440, 520);
               this.Name = "frmPredict";
               this.ShowIcon = false;
               this.ShowInTaskbar = false;
               this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
               this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
               this.Text = " Predict Using Regression Model";
               this.Load += new System.EventHandler(this.OnLoad);
               this.Shown += new System.EventHandler(this.OnShown);
               this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
               this.grpOutlierValues.ResumeLayout(false);
               this.grpOutlierValues.PerformLayout();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnTotExplVar)).EndInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutVal)).EndInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitVal)).EndInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnLeverageLimit)).EndInit();
               ((System.ComponentModel.ISupportInitialize)(this.nupdnComponents)).EndInit();
               this.ResumeLayout(false);
               this.PerformLayout();

          }

          #endregion

          private System.ComponentModel.IContainer components;
          /// <summary>
          /// The X data selector; its row range is mirrored with dataSelectorY when both show the
          /// same matrix.
          /// </summary>
          private ELROTIA.Components.UnscDataSelector dataSelector;
          private System.Windows.Forms.ComboBox cmbModels;
          private System.Windows.Forms.Label lblModel;
          private System.Windows.Forms.Button btnOK;
          private System.Windows.Forms.Label lblComponents;
          private System.Windows.Forms.Button btnCancel;
          /// <summary>
          /// Limited by SetMaxMinComponents to 1 through the model's "maxpcs"; disabled for MLR.
          /// </summary>
          private ELROTIA.Interfaces.NumericControl nupdnComponents;
          /// <summary>
          /// The Y reference selector; it is enabled only while the Y reference box is checked and
          /// enabled.
          /// </summary>
          private ELROTIA.Components.UnscDataSelector dataSelectorY;
          private System.Windows.Forms.RadioButton rbtnFullPrediction;
          private System.Windows.Forms.RadioButton rbtnShortPrediction;
          private System.Windows.Forms.CheckBox chkIncludeY;
          private System.Windows.Forms.CheckBox chkInlier;
          private System.Windows.Forms.CheckBox chkMahal;
          private System.Windows.Forms.CheckBox chkIdentifyOutliers;
          /// <summary>
          /// Enabled together with Identify Outliers; its four spinners feed rows 0, 5, 8 and 13 of
          /// warningLimits.
          /// </summary>
          private System.Windows.Forms.GroupBox grpOutlierValues;
          private System.Windows.Forms.NumericUpDown nupdnTotExplVar;
          private System.Windows.Forms.NumericUpDown nupdnIndValOutVal;
          private System.Windows.Forms.NumericUpDown nupdnSampleOutlierLimitVal;
          private System.Windows.Forms.NumericUpDown nupdnLeverageLimit;
          private System.Windows.Forms.Label lblTotExplVar;
          private System.Windows.Forms.Label lblIndValOutVal;
          private System.Windows.Forms.Label lblSampleOutlierLimitVal;
          private System.Windows.Forms.Label lblLeverageLimit;

     }
}
