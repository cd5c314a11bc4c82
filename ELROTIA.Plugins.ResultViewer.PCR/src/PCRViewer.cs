/*
 * Shows a principal components regression result as linked plot views inside one workspace tab.
 * Initialize supplies the application. SetResult then accepts only results whose "modeltype" is
 * "pcr" and precomputes the state the views share: the optimal PC, outlier and significance lists,
 * per-PC plot IDs, passify lists, and one sample linker and one variable linker. The host's Plot
 * menu, swapped in on focus, and each plot's context menu call SetActiveView, which finds the tab,
 * runs one view builder and reselects the tab. Builders fetch named matrices, configure plots,
 * link them and place them in numbered slots or in place of the active control. GetMarkedList
 * reads the linked selections back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Each instance serves one result in one tab. SetResult stores the result, SetTabInfo stores
    /// the tab handle, and every builder draws into the tab that handle resolves to. Nothing
    /// rebuilds the shared lists between views, so they stay as the last successful SetResult left
    /// them.
    /// </summary>
    public class PCRViewer : IResultViewer, IPlugin
    {
        /// <summary>
        /// Set only by Initialize. The view builders and SetResult dereference it without a check,
        /// so Initialize must run first.
        /// </summary>
        IApplication app = null;
        /// <summary>
        /// Replaced on every SetResult call, even one that returns false because the model type is
        /// not "pcr". Builders call GetMatrix on it without a null check, and Terminate sets it
        /// back to null.
        /// </summary>
        IResult result = null;
        /// <summary>
        /// True for results flagged "unsfile". When true, the Residuals default becomes sub-view 5
        /// and the Q-residual entry is left out of the menus.
        /// </summary>
        bool unsFile = false;
        /// <summary>
        /// True while this viewer's items occupy the host's Plot menu. AddMenu sets it after
        /// swapping the items in, and RemoveMenu clears it after putting the saved items back. A
        /// repeated AddMenu, or a RemoveMenu with no AddMenu before it, does nothing.
        /// </summary>
        bool menuAdded = false;
        /// <summary>
        /// Tab handle from SetTabInfo, never inspected here. GetCurrentTabIndex asks the workspace
        /// for its position on every view change, and several builders pass it to SetCurrentTab
        /// before replacing the active control.
        /// </summary>
        object tabObj = null;
        /// <summary>
        /// The optimal number of PCs from the "optPC" metadata, or -1 when that metadata is absent.
        /// ResponseSurface raises a stored 0 to 1.
        /// </summary>
        int optimalPC = -1;

        /// <summary>
        /// Filled by CalculatePlotIDValues. Row 0 holds the per-PC steps of column 0 of "expxtotal"
        /// and row 1 those of column 1.
        /// </summary>
        private int[,] xPlotID;
        /// <summary>
        /// Built the same way as xPlotID, but from "expytotal". When either total matrix is
        /// missing, its array keeps its earlier value, null on a fresh viewer, and that value is
        /// still handed to every SetPlotID call.
        /// </summary>
        private int[,] yPlotID;

        /// <summary>
        /// Parsed from the "passify" metadata of "xweights"; the Y list comes from "yweights".
        /// Either list is null when its matrix or metadata is missing or blank. Both are passed
        /// together to each loadings scatter through SetPassifyList.
        /// </summary>
        private List<int> passifyXList = null;
        private List<int> passifyYList = null;

        /// <summary>
        /// True only when the "validation" metadata is "2". The reference Y is then taken from
        /// "ytest" instead of the measured Y.
        /// </summary>
        private bool testValidation = false;

        /// <summary>
        /// Parsed from the "samoutlier" metadata with bounds 1 through the number of X rows. It
        /// stays null when the "outlier" matrix or that metadata is missing. Every sample plot
        /// receives it through SetSampleOutliers.
        /// </summary>
        private List<int> samOutlierList = null;
        /// <summary>
        /// Index 0 holds the X-variable outliers and index 1 the Y-variable outliers. Either entry
        /// stays null when its metadata is empty.
        /// </summary>
        private List<int>[] varOutlierList = null;

        /// <summary>
        /// Plots that show samples are added here so that a selection in one plot is reflected in
        /// the others. GetMarkedList reads from it.
        /// </summary>
        private IPlotLinker sampleLinker = null;
        /// <summary>
        /// Same role as sampleLinker, but for plots that show variables.
        /// </summary>
        private IPlotLinker variableLinker = null;

        /// <summary>
        /// Row indices of "jacksignifB" whose smallest value is at most 0.05. It stays null when
        /// that matrix is absent.
        /// </summary>
        private List<int> markSigList = null;
        /// <summary>
        /// The "jackvarbw" matrix, read once in SetResult. Every coefficient line plot receives it.
        /// Only when it is non-null do those plots switch to plot type 2 and show the uncertainty
        /// limit.
        /// </summary>
        private IMatrix uncertLimMatrix = null;

        /// <summary>
        /// Holds the Plot menu items that were there before AddMenu replaced them. RemoveMenu puts
        /// them back.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
        /// <summary>
        /// The view last shown. Overview (1), sample outliers (3), important variables (8) and
        /// regression and prediction (10) are not rebuilt while they are already active. Every
        /// other view is stored as 0, so it is always rebuilt, except Response Surface, which is
        /// stored as 13.
        /// </summary>
        int activeOption = -1;
        /// <summary>
        /// Tab position, looked up at the start of each SetActiveView call. Builders use it for the
        /// tab layout and for slot placement. It holds -1 after a failed lookup, and in that case
        /// no builder runs.
        /// </summary>
        int tabIndex = -1;

        /// <summary>
        /// Plots kept in fields are the ones Terminate releases. Of these, plot1 and plot12ex are
        /// built once and reused by later overview builds. The others are overwritten whenever
        /// their view is rebuilt. Plots built into locals are not tracked here at all.
        /// </summary>
        private CustomScatterPlot plot1;
        private CustomScatterPlot plot2;
        private CustomLinePlot plot12ex;
        private CustomLinePlot plot3;
        private CustomScatterPlot plot4;
        private CustomScatterPlot plotLoadSct;
        private CustomScatterPlot plot31;
        private Custom3DScatterPlot plot32;
        private CustomLinePlot plot33;
        private CustomLinePlot plot34;
        private CustomLinePlot plot80;
        private CustomScatterPlot plot101;
        private CustomLinePlot plot102;
        private CustomLinePlot plot21;
        private CustomLinePlot plot22;
        private CustomLinePlot plot23;
        /// <summary>
        /// The "scores" matrix cached by SetResult. Scores plots test it for null before building,
        /// although most of them also fetch "scores" again from the result for SetScoresMatrix.
        /// </summary>
        private IMatrix scores;
        private CustomScatterPlot plot81;
        private CustomScatterPlot plot82;
        private CustomScatterPlot plot83;
        private CustomScatterPlot plot84;

        /// <summary>
        /// Does nothing. The viewer cannot build views until Initialize stores the application and
        /// SetResult stores a PCR result.
        /// </summary>
        public PCRViewer()
        {
        }

        /// <summary>
        /// Allows specified plot to create row sets (sample groups).
        /// </summary>
        /// <param name="plot">Plot to show a new sample range generation menu on right click</param>
        private void AllowCreateRowRange(ChartBase plot) {
            // The handler is attached once per call. A plot passed in twice would raise
            // CreateRowSet twice for each new range.
            if (plot != null) {
                // Show right click menu option to create sample ranges
                plot.EnableCreateRange();

                // Pass the event that a new range was created to our function AFTER the new range has been created
                // in the main menu.
                plot.CreateRangeEvent += new CreateRangeHandler(CreateRowSet);
            }
        }

        /// <summary>
        /// Allows specified plot to create column sets (variable groups).
        /// </summary>
        /// <param name="plot">Plot to show a new variable range generation menu on right click</param>
        private void AllowCreateColumnRange(ChartBase plot) {
            // As with rows, each call attaches one more CreateColSet handler, so a plot passed in
            // twice reports each new range twice.
            if (plot != null) {
                // Show right click menu option to create variable ranges
                plot.EnableCreateRange();

                // Cause our function to be called when a new variable range is created to apply the range as a variable set
                // to our data
                plot.CreateRangeEvent += new CreateRangeHandler(CreateColSet);
            }
        }

        /// <summary>
        /// Creates a new sample set from the given sample set by using the currently set sample range.
        /// This function creates a matrix range indexed around the existing "set" of samples.
        /// </summary>
        /// <param name="set">Sample set to index around</param>
        /// <param name="onYMatrix">True if the set is from the Y Matrix, false if it is from the X Matrix</param>
        private void CreateRowSet(MatrixRangeAbstract set, bool onYMatrix) {
            // Builds a row range on both X and Y, whatever onYMatrix says. Both new ranges are
            // then registered with the application.
            if (set != null) {
                // X is fetched from the result each time a range is created, so the range goes
                // onto the matrix the result holds at that moment.
                IMatrix x = result.GetMatrix("x");
                if (x != null) {
                    // We should always be able to get the X matrix, however in the case of non PLS / PCR
                    // results this might throw errors.
                    string allMatrixVariables = "1-" + x.GetSize(0);
                    // Keep-outs are read along dimension 0, the rows, to match the row span built
                    // from GetSize(0). With 25 rows the full span is "1-25".
                    string keepout = x.GetKeepOut(0);
                    // The order matters. The keep-outs are subtracted first, and only the rows
                    // that remain are passed to GetIndexedRanges as the base that set.Range is
                    // indexed into.
                    string availableVariables = RangeParserControl.GetSubtractedRange(allMatrixVariables, keepout);

                    // Get the newly indexed sample set range
                    string indexedSetRange = RangeParserControl.GetIndexedRanges(availableVariables, set.Range);

                    // Each call adds a fresh range named "Row range". Nothing checks for an
                    // existing range with the same name or rows, so repeated selections add
                    // repeated ranges.
                    MatrixRowRange newRowSet = new MatrixRowRange();
                    newRowSet.Name = "Row range";
                    newRowSet.Range = indexedSetRange;
                    x.AddRange(newRowSet);
                    app.AddMatrixRange(newRowSet);
                }
                // Do Y as well
                IMatrix y = result.GetMatrix("y");
                // Y is processed with its own row count and keep-outs, so the same set.Range can
                // give a different range string on Y than on X. Each block is skipped on its own
                // when its matrix is missing.
                if (y != null) {
                    string allMatrixVariables = "1-" + y.GetSize(0);
                    string keepout = y.GetKeepOut(0);
                    string availableVariables = RangeParserControl.GetSubtractedRange(allMatrixVariables, keepout);

                    // Get the newly indexed sample set range
                    string indexedRange = RangeParserControl.GetIndexedRanges(availableVariables, set.Range);

                    MatrixRowRange newRowRange = new MatrixRowRange();
                    newRowRange.Name = "Row range";
                    newRowRange.Range = indexedRange;
                    y.AddRange(newRowRange);
                    app.AddMatrixRange(newRowRange);
                }
            }
        }

        /// <summary>
        /// Creates a new variable set from the given variable set by using the currently set variable range.
        /// This function creates a matrix range indexed around the existing "set" of variables.
        /// </summary>
        /// <param name="set">Variable set to index around</param>
        /// <param name="onYMatrix">True if the set is from the Y Matrix, false if it is from the X Matrix</param>
        private void CreateColSet(MatrixRangeAbstract set, bool onYMatrix) {
            // Unlike CreateRowSet, the new column range is added only to the matrix the original
            // set came from.
            if (set != null) {
                // Create the new set on the same matrix the original set is from.
                IMatrix matrix = null;
                // Here onYMatrix picks the target matrix, whereas CreateRowSet ignores the flag.
                if (onYMatrix)
                    matrix = result.GetMatrix("y");
                else
                    matrix = result.GetMatrix("x");

                if (matrix != null) {
                    // We should always be able to get the X or Y matrix, however in the case of non PLS / PCR
                    // results this might throw errors.
                    string allMatrixVariables = "1-" + matrix.GetSize(1);
                    // Columns use dimension 1 for both the span and the keep-outs. With 100
                    // columns the full span is "1-100", and the keep-out columns are removed from
                    // it before indexing.
                    string keepout = matrix.GetKeepOut(1);
                    string availableVariables = RangeParserControl.GetSubtractedRange(allMatrixVariables, keepout);

                    // Get the newly indexed variable set range
                    string indexedSetRange = RangeParserControl.GetIndexedRanges(availableVariables, set.Range);
                    // As with rows, every call adds a new range named "Column range", even when an
                    // identical one already exists.
                    MatrixColumnRange newColset = new MatrixColumnRange();
                    newColset.Name = "Column range";
                    newColset.Range = indexedSetRange;

                    matrix.AddRange(newColset);
                    app.AddMatrixRange(newColset);
                }
            }
        }

        #region IResultViewer members

        /// <summary>
        /// Returns false, and builds nothing else, unless the "modeltype" metadata is "pcr". The
        /// order of steps matters: the outlier lists and significance list must exist before any
        /// plot reads them, and both linkers are created here.
        /// </summary>
        public bool SetResult(IResult result)
        {
            // Both assignments come before the model type test. A rejected result therefore still
            // replaces the stored result and scores, while the flags, lists and linkers keep their
            // earlier values.
            this.result = result;
            this.scores = result.GetMatrix("scores");

            // The comparison is exact and case-sensitive, so "PCR" or " pcr" is rejected and the
            // method returns false.
            String modelType = result.GetMetadata("modeltype");
            // GetMetadata must return a non-null model type, or CompareTo throws.
            if (modelType.CompareTo("pcr") == 0)
            {
                // When "optPC" is absent, optimalPC is not reset and keeps its previous value,
                // which is -1 on a fresh viewer.
                object pcs = result.GetMetadata("optPC");
                if (pcs != null)
                {
                    // Throws if "optPC" is not an integer string.
                    optimalPC = Convert.ToInt32(pcs.ToString());
                }

                // Only the exact text "true" sets the flag. "True" or "1" leave it false.
                object unsObj = result.GetMetadata("unsfile");
                if (unsObj != null && unsObj.ToString() == "true")
                {
                    this.unsFile = true;
                }
                else
                {
                    this.unsFile = false;
                }

                // check algorithm version
                // Nowadays (non-PCR or non-PLS) models are always saved with the UNS file
                // flag on. This OLD flag indicates PLS or PCR models 
                object algObj = result.GetMetadata("algorithm");
                // When "algorithm" is present, it overrides "unsfile" entirely: 1 clears unsFile
                // and any other integer sets it. A value that is not an integer string makes
                // Convert.ToInt32 throw out of SetResult.
                if (algObj != null)
                {
                    if (Convert.ToInt32(algObj.ToString()) == 1) // Old PLS or PCR model (check for validation)
                    {
                        this.unsFile = false; // show the new overview
                    }
                    else
                    {
                        this.unsFile = true;
                    }
                }

                object validationObj = result.GetMetadata("validation");
                // "2" is the only value that turns test validation on. Any other value, or a
                // missing entry, turns it off.
                if(validationObj != null && validationObj.ToString() == "2")
                {
                    this.testValidation = true;
                }
                else
                {
                    this.testValidation = false;
                }

                // May be null. Each coefficient plot checks it before switching to the
                // uncertainty-limit display.
                uncertLimMatrix = result.GetMatrix("jackvarbw");

                // Outlier ranges are stored in this matrix's metadata as range strings, not as
                // matrix data.
                IMatrix outlierMatrix = result.GetMatrix("outlier");
                // Without an "outlier" matrix, neither outlier field is touched, so both keep
                // their earlier values, null on a fresh viewer.
                if (outlierMatrix != null)
                {
                    // The two-entry array exists whenever the outlier matrix does. Each entry is
                    // filled only when its metadata string is non-empty.
                    this.varOutlierList = new List<int>[2];
                    string sampOutlier = string.Empty;
                    string xOutlier = string.Empty;
                    string yOutlier = string.Empty;

                    // Each metadata value is optional. A missing one leaves its string empty, and
                    // an empty string skips its parse below.
                    object sampOutlierObj = outlierMatrix.GetMetadata("samoutlier");
                    object xOutlierObj = outlierMatrix.GetMetadata("xoutlier");
                    object yOutlierObj = outlierMatrix.GetMetadata("youtlier");

                    if (sampOutlierObj != null)
                    {
                        sampOutlier = Convert.ToString(sampOutlierObj);
                    }
                    if (xOutlierObj != null)
                    {
                        xOutlier = Convert.ToString(xOutlierObj);
                    }
                    if (yOutlierObj != null)
                    {
                        yOutlier = Convert.ToString(yOutlierObj);
                    }

                    // don't store keepouts...they won't be included above
                    int nSamples = (int)this.result.GetMatrix("x").GetSize(0);
                    // Both bounds come from the full X, keep-outs included. A missing "x" makes
                    // GetSize throw a NullReferenceException here.
                    int nVariables = (int)this.result.GetMatrix("x").GetSize(1);

                    // One parser is reused for all three strings. Text, the bounds and
                    // UpdateSelection are reset every time before GetRangeList is called.
                    RangeParserControl rpc = new RangeParserControl();

                    // For example, with 40 X rows the sample string is parsed with bounds 1 to 40.
                    // The X-variable and Y-variable strings below use the X column count instead.
                    if (!string.IsNullOrEmpty(sampOutlier))
                    {
                        rpc.Text = sampOutlier;
                        rpc.MaxValue = nSamples;
                        rpc.MinValue = 1;
                        rpc.UpdateSelection();
                        this.samOutlierList = rpc.GetRangeList();
                    }
                    if (!string.IsNullOrEmpty(xOutlier))
                    {
                        rpc.Text = xOutlier;
                        rpc.MaxValue = nVariables;
                        rpc.MinValue = 1;
                        rpc.UpdateSelection();
                        this.varOutlierList[0] = rpc.GetRangeList();
                    }
                    if (!string.IsNullOrEmpty(yOutlier))
                    {
                        rpc.Text = yOutlier;
                        // The Y-variable outliers are also bounded by the X-variable count, not by
                        // the size of Y.
                        rpc.MaxValue = nVariables;
                        rpc.MinValue = 1;
                        rpc.UpdateSelection();
                        this.varOutlierList[1] = rpc.GetRangeList();
                    }
                    
                }

                // Must run before any plot is built. Both the significance marks and the plot IDs
                // feed every loadings and coefficient plot.
                CalculateMarkSigVarList();
                // CalculateMarkSigVarList fills markSigList from "jacksignifB".
                // CalculatePlotIDValues fills xPlotID and yPlotID from the explained-variance
                // totals.
                CalculatePlotIDValues();

                // The X passify list comes from the "xweights" metadata and the Y list from
                // "yweights". Either may end up null.
                this.passifyXList = GetPassifyList(result.GetMatrix("xweights"));
                this.passifyYList = GetPassifyList(result.GetMatrix("yweights"));

                // Each GetPlotLinker call is taken to return a separate linker, keeping sample and
                // variable selections apart.
                this.sampleLinker = this.app.GetPlotLinker();
                // The linkers are replaced for each accepted result. Plots registered earlier are
                // not in the new linkers, and GetMarkedList no longer sees them.
                this.variableLinker = this.app.GetPlotLinker();

                // true tells the host the result was accepted. Only PCR results reach this point.
                return true;
            }

            // Any other model type is refused, although result and scores were already replaced
            // above.
            return false;
        }

        /// <summary>
        /// Returns null when the weights matrix is missing or its "passify" metadata is empty or
        /// only whitespace. Otherwise it returns the parsed list.
        /// </summary>
        private List<int> GetPassifyList(IMatrix wgt)
        {
            string passifyMeta = null;
            List<int> passifyList = null;

            if (wgt != null)
            {
                passifyMeta = wgt.GetMetadata("passify");
                // Whitespace-only text such as "  " counts as empty, so the method returns null
                // rather than asking the parser for a list.
                if (passifyMeta != null && passifyMeta.Trim().Length != 0)
                {
                    // The whole metadata string goes to the range parser, so its format is
                    // whatever RangeParserControl.GetList accepts.
                    passifyList = RangeParserControl.GetList(passifyMeta);

                }
            }
            // null, not an empty list, stands for nothing to passify, and the plots receive it
            // unchanged.
            return passifyList;
        }

        /// <summary>
        /// Each matrix has one row per PC count, starting from the zero-PC row. That gives one
        /// fewer step than there are rows, so a matrix with 6 rows gives 5 IDs per column.
        /// </summary>
        private void CalculatePlotIDValues()
        {
            // A missing total leaves the matching plot-ID array as it was, null on a fresh viewer.
            IMatrix xTotExp = result.GetMatrix("expxtotal");
            if (xTotExp != null)
            {
                // Columns 0 and 1 are both read, so each total needs at least two columns. A
                // matrix with no rows gives a negative length here, and creating the array throws.
                xPlotID = new int[2, xTotExp.GetSize(0) - 1];
                CalculateExplainedValues(xTotExp, xPlotID, 0);
                CalculateExplainedValues(xTotExp, xPlotID, 1);
            }

            IMatrix yTotExp = result.GetMatrix("expytotal");
            if (yTotExp != null)
            {
                // Y uses its own row count, so xPlotID and yPlotID differ in length when the two
                // totals do.
                yPlotID = new int[2, yTotExp.GetSize(0) - 1];
                CalculateExplainedValues(yTotExp, yPlotID, 0);
                CalculateExplainedValues(yTotExp, yPlotID, 1);
            }
        }

        /// <summary>
        /// Turns a cumulative column into rounded steps between adjacent rows. For example, a
        /// column of 0, 45.2, 70.9 and 82.0 gives 45, 26 and 11.
        /// </summary>
        private void CalculateExplainedValues(IMatrix mat, int[,] plotID, int index)
        {
            // A matrix with a single row leaves the loop without running, so the IDs are left
            // empty.
            long size = mat.GetSize(0);
            // The zero-PC row is read outside the try block. A non-numeric first cell therefore
            // throws out of SetResult instead of counting as 0.
            double val = Convert.ToDouble(mat.GetElement(0, index));
            double val1;

            // exp runs from 1 to size - 1 and writes to slot exp - 1, which fills exactly the size
            // - 1 slots the caller allocated.
            for (int exp = 1; exp < size; exp++)
            {
                try
                {
                    val1 = Convert.ToDouble(mat.GetElement(exp, index));
                }
                catch
                {
                    // A cell that cannot be converted counts as 0, and that 0 becomes the base for
                    // the next step. With 10, (bad) and 30, the steps are -10 and 30.
                    val1 = 0;
                }
                // Math.Round rounds halves to even, so steps of 12.5 and 13.5 become 12 and 14.
                // For a column of 0, 12.5 and 26.0, the IDs are therefore 12 and 14.
                plotID[index, exp - 1] = (int)Math.Round(val1 - val);
                // The raw value, not the rounded step, becomes the next base. Rounding errors
                // therefore do not pile up across PCs.
                val = val1;
            }
        }

        /// <summary>
        /// Finds the smallest value in each row of "jacksignifB". The row index is marked when that
        /// value is at most 0.05. For example, a row of 0.20, 0.03 and 0.50 is marked; a row of
        /// 0.20 and 0.10 is not.
        /// </summary>
        private void CalculateMarkSigVarList()
        {
            // Without this matrix, markSigList keeps its earlier value, null on a fresh viewer,
            // and the plots receive that value.
            IMatrix jackSigB = result.GetMatrix("jacksignifB");

            if (jackSigB != null)
            {
                // A new list is made for each call, so marks from an earlier result do not carry
                // over when the matrix exists.
                this.markSigList = new List<int>();
                long row, col;
                row = jackSigB.GetSize(0);
                col = jackSigB.GetSize(1);

                for (int r = 0; r < row; r++)
                {
                    // maxVal holds the running minimum of the row. With a single column the inner
                    // loop does not run, and column 0 alone decides.
                    double maxVal = 0;
                    double val1 = 0;
                    try
                    {
                        // If column 0 cannot be converted, the minimum stays at 0, which already
                        // passes the 0.05 test.
                        maxVal = Convert.ToDouble(jackSigB.GetElement(r, 0));
                    }
                    catch
                    {
                    }
                    // Starts at column 1 because column 0 already seeded the minimum above.
                    for (int c = 1; c < col; c++)
                    {
                        object obj = jackSigB.GetElement(r, c);
                        try
                        {
                            // A cell that cannot be converted keeps the value from the previous
                            // column. That value starts at 0 for each row.
                            val1 = Convert.ToDouble(obj);
                        }
                        catch
                        {
                        }
                        // For a row of 0.30, (bad) and 0.20, the bad cell leaves val1 at 0. The
                        // minimum then drops to 0, and the row is marked.
                        if (val1 < maxVal)
                            maxVal = val1;
                    }
                    
                    // The bound is inclusive, so a minimum of exactly 0.05 is marked. The stored
                    // indices are 0-based row numbers of the matrix.
                    if (maxVal <= 0.05)
                    {
                        this.markSigList.Add(r);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whatever SetResult stored last, including a result it refused.
        /// </summary>
        public IResult GetResult()
        {
            return this.result;
        }

        #endregion

        #region IPlugin members
        /// <summary>
        /// GetType gives the runtime type, so this returns "PCRViewer" here and a subclass's own
        /// name for a subclass.
        /// </summary>
        public string GetName()
        {
            return GetType().Name;
        }
        #endregion

        #region IView members
        /// <summary>
        /// Refresh requests from the host are ignored by this viewer.
        /// </summary>
        void IPlugin.Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Option numbers are 1-based: option n is GetViewerOptions()[n - 1]. Scores and Loadings
        /// default to their 2D scatter (sub-view 2). When unsFile is set, Residuals defaults to the
        /// influence view (5), because the Q-residual view (1) is not offered.
        /// </summary>
        public bool SetActiveView(int option)
        {
            int suboption = 1;
            // For example, option 7 becomes (7, 2), option 11 becomes (11, 5) when unsFile is set
            // and (11, 1) otherwise, and option 9 becomes (9, 1).
            if (option == 6 || option == 7)
            {
                suboption = 2;
            }
            else if (option == 11 && unsFile)
            {
                suboption = 5;
            }
            return SetActiveView(option, suboption);
        }

        /// <summary>
        /// Fourteen names for options 1 to 14. Option 14, Response Surface, sits at index 13.
        /// </summary>
        public string[] GetViewerOptions()
        {
            // These names are indexed from 0, one below the option numbers used by SetActiveView.
            // Their order must stay in step with the switch there.
            string[] options = new string[14];
            options[0] = "Regression Overview";
            options[1] = "Explained Variance";
            options[2] = "Sample Outliers";
            options[3] = "Scores and Loadings";
            options[4] = "Predicted vs. Reference";
            options[5] = "Scores";
            options[6] = "Loadings";
            options[7] = "Important Variables";
            options[8] = "Regression Coefficients";
            options[9] = "Regression and Prediction";
            options[10] = "Residuals";
            // Index 10 is set twice, and this branch decides the final label. It matches
            // CreateResultMenu, which drops the Q-residual entry when unsFile is true.
            if (unsFile)
            {
                options[10] = "Residuals";
            }
            else
            {
                options[10] = "Residuals and Influence (with Q-Residuals)";
            }
            options[11] = "Leverage";
            options[12] = "Hotelling T²";
            options[13] = "Response Surface";
            
            return options;
        }

        /// <summary>
        /// Returns the stored code, not the requested option: 1, 3, 8 or 10 for those views, 13
        /// after Response Surface, 0 for any other view and -1 when the tab was missing or the
        /// option unknown.
        /// </summary>
        public int GetActiveView()
        {
            return activeOption;
        }

        /// <summary>
        /// SetActiveView resolves the tab from this handle on every call, so the handle has to be
        /// set before a view is requested.
        /// </summary>
        public void SetTabInfo(object tabObject)
        {
            this.tabObj = tabObject;
        }

        public object GetTabInfo()
        {
            return this.tabObj;
        }

        #endregion

        #region menu
        /// <summary>
        /// Gaining focus swaps this viewer's items into the host's Plot menu, and LostFocus puts
        /// the host's items back.
        /// </summary>
        public void GotFocus()
        {
            AddMenu();
        }

        public void LostFocus()
        {
            RemoveMenu();
        }

        /**
          * Adds the plot menu and toolbar associated with this plotcontrol to 
          * the application.
          */
        public void AddMenu()
        {
            // The guard keeps a second call from saving this viewer's own items as the "old" ones,
            // which would lose the application's originals.
            if (menuAdded == false)
            {
                // Cleared first so that the saved list holds only the items present at this call.
                oldPlotItems.Clear();
                // The host menu is looked up by the name "mnuPlot" each time, so no reference to
                // it is kept between calls.
                ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
                // Assumes the host always has a menu item named "mnuPlot". Otherwise the index or
                // the cast throws.
                ToolStripMenuItem topMenu = (ToolStripMenuItem)items[0];
                // Items are copied out before DropDownItems.Clear. After the clear the collection
                // no longer lists them, and RemoveMenu would have nothing to restore.
                foreach (ToolStripItem item in topMenu.DropDownItems)
                {
                    oldPlotItems.Add(item);
                }
                topMenu.DropDownItems.Clear();

                // The same builder fills every plot's context menu, so the Plot menu and the
                // context menus offer the same entries.
                CreateResultMenu(topMenu);
                // Enabled explicitly, so the drop-down opens even if it was disabled before this
                // viewer's items went in.
                topMenu.DropDown.Enabled = true;

                menuAdded = true;
            }
        }

        /**
         * Removes the plot menu and toolbar associated with this plotcontrol from 
         * the application.
         */
        public void RemoveMenu()
        {
            // After Terminate, app is null, so there is no menu left to restore.
            if (null == app)
            {
                return;
            }
            if (menuAdded == true)
            {
                // Looks up the menu again by name rather than keeping the one AddMenu found.
                ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topMenu = (ToolStripMenuItem)items[0];

                // Puts back exactly the items saved by AddMenu, in their original order.
                topMenu.DropDownItems.Clear();
                // This viewer's own items are dropped by the Clear above and are not kept. The
                // next AddMenu builds fresh ones.
                foreach (ToolStripItem item in oldPlotItems)
                {
                    topMenu.DropDownItems.Add(item);
                }

                // Lets the next GotFocus build and install the menu again.
                menuAdded = false;
            }
        }

        private void AddToolBar()
        {
        }

        private void RemoveToolBar()
        {
        }
        #endregion

        /// <summary>
        /// Returns -1 without asking the workspace when app is null, as it is before Initialize or
        /// after Terminate.
        /// </summary>
        private int GetCurrentTabIndex()
        {
            if (app != null)
            {
                // Resolves tabObj to its current position, which SetActiveView then stores in
                // tabIndex.
                return app.GetWorkspace().GetTabIndex(tabObj);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Builds the view for option and subOption in the tab that owns this viewer. Returns false
        /// without drawing when the tab is no longer found in the workspace.
        /// </summary>
        private bool SetActiveView(int option, int subOption)
        {
            // Stays false for views that skip their builder because they are already active.
            bool ok = false;

            // Every builder uses this index for layout and slots, so it must be refreshed before
            // the switch runs.
            tabIndex = GetCurrentTabIndex();
            if (tabIndex == -1)
            {
                // A lost tab also forgets the active view, so the next request for option 1, 3, 8
                // or 10 rebuilds that view.
                activeOption = -1;
                return false;
            }

            // Options are one more than the GetViewerOptions indices. Sub-views come from the menu
            // handlers or from the one-argument overload.
            switch(option)
            {
                case 1:   // Overview
                    // This view is built only when it is not already active. Repeating the request
                    // just re-selects the tab.
                    if (activeOption != 1)
                    {
                        ok = RegressionOverView();
                    }
                    activeOption = 1;
                    break;
                // Views with sub-views store 0. Asking for them again, even with another sub-view,
                // always runs the builder.
                case 2:   // Variances
                    ok = VariancesAndRMSEP(subOption);
                    activeOption = 0;
                    break;
                case 3:   // Sample Outliers
                    if (activeOption != 3)
                    {
                        ok = SampleOutliers();
                    }
                    activeOption = 3;
                    break;
                case 4:  // Scores and Loadings
                    ok = ScoresAndLoadings(subOption);
                    activeOption = 0;
                    break;
                case 5: // Predicted vs. Measured
                    ok = PredictedVSMeasured(subOption);
                    activeOption = 0;
                    break;
                case 6: // Scores
                    ok = Scores(subOption);
                    activeOption = 0;
                    break;
                case 7:  // Loadings
                    ok = Loadings(subOption);
                    activeOption = 0;
                    break;
                case 8:  // Important Variables
                    if (activeOption != 8)
                    {
                        ok = ImportantVariables();
                    }
                    activeOption = 8;
                    break;
                case 9:
                    ok = RegressionCoeffs(subOption);
                    activeOption = 0;
                    break;
                case 10:
                    if (activeOption != 10)
                    {
                        ok = RegressionAndPrediction();
                    }
                    activeOption = 10;
                    break;
                case 11:
                    ok = Residuals(subOption);
                    activeOption = 0;
                    break;
                case 12:
                    ok = Leverage(subOption);
                    activeOption = 0;
                    break;
                case 13:
                    ok = HotellingT2(subOption);
                    activeOption = 0;
                    break;
                case 14:
                    // Any exception from the response-surface form or plot is swallowed. The view
                    // is still recorded as active and the method returns false.
                    try
                    {
                        ok = ResponseSurface();
                    }
                    catch (Exception)
                    {
                    }
                    // Response Surface stores 13, not 14. Its case has no "activeOption != 13"
                    // test, so it is rebuilt, and its dialog shown, on every request.
                    activeOption = 13;
                    break;
                // An unknown option clears the active view and returns false, but the tab is still
                // selected below.
                default:
                    activeOption = -1;
                    ok = false;
                    break;

            }

            // Runs for every option, including ones that built nothing, so the viewer's tab always
            // ends up selected.
            app.GetWorkspace().SetCurrentTab(tabIndex);

            // ok is the builder's return value. Most builders return true even when a required
            // matrix was missing and nothing was drawn.
            return ok;
        }

        // Regression Overview
        private bool RegressionOverView()
        {
            // Fills a four-slot plot matrix: slot 0 the scores, slot 1 the coefficients for
            // spectral X or the loadings otherwise, slot 2 the variance totals, and slot 3
            // predicted against reference.
            IWorkspace ws = this.app.GetWorkspace();

            ws.SetTabLayout(tabIndex, TabLayout.PlotMatrix);

            // The scores plot and the spectra coefficient plot are kept after their first build.
            // The loadings, variance and prediction plots are rebuilt on every call.
            if (plot1 == null)
            {
                // The cached scores and "hotellingt2lim" are both required. "jackrotscores" may be
                // null and is passed on unchanged.
                IMatrix ellipseX = result.GetMatrix("hotellingt2lim");
                IMatrix jackOutScr = result.GetMatrix("jackrotscores");

                if (scores != null && ellipseX != null)
                {

                    plot1 = new CustomScatterPlot();
                    plot1.Initialize(app);
                    // The per-PC IDs from CalculatePlotIDValues go to the scores plot, and either
                    // array may be null.
                    plot1.SetPlotID(xPlotID, yPlotID);
                    plot1.SetScoresMatrix(result.GetMatrix("scores"));
                    plot1.SetMatrixPCAScores(scores, ellipseX, jackOutScr);
                    plot1.SetPlotTitle("Scores");
                    AllowCreateRowRange(plot1);
                    plot1.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot1.SetSampleOutliers(samOutlierList);
                    plot1.EnableSampleGrouping();
                    AddResultContextMenu(plot1);

                    // Registered once, when first built. Later overview builds reuse plot1 without
                    // adding it to the sample linker again.
                    sampleLinker.AddControl(plot1);
                }
            }

            //Check if X is an NIR or MIR spectrum
            bool specbool = false;
            // A missing "x" makes the GetMetadata call on the next line throw.
            IMatrix xmat = result.GetMatrix("x");
            // Spectral X is shown as a coefficient line with the significant variables marked. Any
            // other X gets the X/Y loadings scatter in slot 1.
            if (xmat.GetMetadata("datatype") != null && xmat.GetMetadata("datatype").CompareTo("spectra") == 0)
            {
                specbool = true;
            }
            //If it is a spectrum then show points for significant variables and a line for all variables
            if (specbool)
            {
                // Built on the first overview only. Later overview builds place the same plot12ex
                // in slot 1 again.
                if (plot12ex == null)
                {
                    IMatrix beta = result.GetMatrix("beta");
                    plot12ex = new CustomLinePlot();
                    plot12ex.Initialize(app);
                    // markSigList may be null when "jacksignifB" was missing, and it is passed on
                    // unchanged.
                    plot12ex.SetMatrixRegCoEff(beta, markSigList);
                    plot12ex.SetOptimalPC(optimalPC);
                    plot12ex.SetYAxisText("Regression Coefficients (B)");
                    plot12ex.SetPlotTitle("Regression coefficients");
                    plot12ex.MoveToOptimalPC();
                    plot12ex.SetVariableOutliers(varOutlierList);
                    plot12ex.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot12ex.MarkSignificantXVars();

                    // An uncertainty limit can only be drawn when "jackvarbw" exists, so the plot
                    // type is switched only then.
                    if (uncertLimMatrix != null)
                    {
                        plot12ex.ChangePlotType(2);
                        plot12ex.ShowUncertaintyLimit(true);
                    }

                    AddResultContextMenu(plot12ex);

                    variableLinker.AddControl(plot12ex);
                }
            }
            else
            {
                // Only "ycorrelation" is checked before wrapping. The other three are wrapped even
                // when missing, so the null test below always passes.
                IMatrix xLDS = result.GetMatrix("xloadings");
                IMatrix yLDS = result.GetMatrix("yloadings");
                IMatrix xCorr = result.GetMatrix("xcorrelation");
                IMatrix yCorr = result.GetMatrix("ycorrelation");
                IMatrix yCorrUcl = null;
                if (yCorr != null)
                {
                    yCorrUcl = new MatrixTransWrapper(yCorr);
                }
                IMatrix jackXLoad = result.GetMatrix("jackrotloadings");
                IMatrix jackYLoad = result.GetMatrix("jackrotyloadings");
                IMatrix ldgT = new MatrixTransWrapper(xLDS);
                IMatrix ldgU = new MatrixTransWrapper(yLDS);
                IMatrix corrT = new MatrixTransWrapper(xCorr);

                if (ldgT != null && ldgU != null)
                {
                    this.plot2 = new CustomScatterPlot();
                    this.plot2.Initialize(app);
                    this.plot2.SetPlotID(xPlotID, yPlotID);
                    this.plot2.SetMatrixXYLoadings(ldgT, ldgU, corrT, yCorrUcl, jackXLoad, jackYLoad, this.markSigList);
                    // The passify lists are set right after the loadings, and both may be null.
                    this.plot2.SetPassifyList(this.passifyXList, this.passifyYList);
                    this.plot2.SetPlotTitle("X- and Y-Loadings");

                    AllowCreateColumnRange(this.plot2);

                    this.plot2.SetHelpLocation("Principal Components Regression", "plots.htm");
                    this.plot2.SetVariableOutliers(this.varOutlierList);
                    this.plot2.MarkSignificantXVars();
                    AddResultContextMenu(this.plot2);
                   
                    this.variableLinker.AddControl(this.plot2);
                }
            }
            // All four totals are required for the variance plot. When one is missing, plot3 stays
            // as an earlier build left it.
            IMatrix xTotExp = result.GetMatrix("expxtotal");
            IMatrix xTotRes = result.GetMatrix("resxtot");
            IMatrix yTotExp = result.GetMatrix("expytotal");
            IMatrix yTotRes = result.GetMatrix("resytot");

            if (xTotRes != null && xTotExp != null && yTotRes != null && yTotExp != null)
            {
                plot3 = new CustomLinePlot();
                plot3.SetXAxisText("PCs");
                plot3.Initialize(app);

                // The totals are wrapped transposed so that the PCs run along the plotted axis.
                xTotExp = new MatrixTransWrapper(xTotExp);
                xTotRes = new MatrixTransWrapper(xTotRes);
                yTotExp = new MatrixTransWrapper(yTotExp);
                yTotRes = new MatrixTransWrapper(yTotRes);

                plot3.SetMatrixPLSResExpTot(xTotRes, xTotExp, yTotRes, yTotExp);
                plot3.SelectYVariable();
                plot3.SetOptimalPC(this.optimalPC);
                plot3.SetHelpLocation("Principal Components Regression", "plots.htm");
                AddResultContextMenu(plot3);
            }

            // Keep-out rows are removed so that the measured Y lines up row for row with the
            // predicted matrices.
            IMatrix yMeasured = result.GetMatrix("y").GetMatrixWithoutKeepouts();
            // With test validation ("validation" is "2"), the reference is "ytest". Otherwise it
            // is the measured Y without keep-outs, so both arguments below are then the same
            // matrix.
            IMatrix yReference = null;
            if (testValidation)
            {
                yReference = result.GetMatrix("ytest");
            }
            else
            {
                yReference = yMeasured;
            }

            // Only the two prediction matrices and the two Y matrices are required. The extra
            // validation and explained-variance matrices may be null.
            IMatrix predYvalid = result.GetMatrix("ypredval");
            IMatrix predYcal = result.GetMatrix("ypredcal");
            IMatrix extravalcal = result.GetMatrix("extraval");

            IMatrix extravalcal2 = result.GetMatrix("extravalcal");

            IMatrix extravalyexpcalvar = result.GetMatrix("expycalvar");
            IMatrix extravalyexpvalvar = result.GetMatrix("expyvalvar");

            if (predYcal != null && predYvalid != null && yMeasured != null && yReference != null)
            {
                plot4 = new CustomScatterPlot();
                plot4.Initialize(app);
                plot4.SetPlotTitle("Predicted vs. Reference");
                plot4.SetXAxisText("Reference Y");
                plot4.SetYAxisText("Predicted Y");
                plot4.SetScoresMatrix(result.GetMatrix("scores"));
                plot4.SetMatrixPredictedvsMeasured(yMeasured, yReference, predYcal, predYvalid, extravalcal, extravalcal2, extravalyexpcalvar, extravalyexpvalvar);

                plot4.SetOptimalPC(this.optimalPC);
                plot4.MoveToOptimalPC();
                plot4.EnableRegressionLine();
                plot4.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot4.SetSampleOutliers(this.samOutlierList);
                plot4.EnableSampleGrouping();
                AddResultContextMenu(plot4);

                AllowCreateRowRange(plot4);

                sampleLinker.AddControl(plot4);
            }
            
            // A separate linker ties the scores plot to the prediction plot. Either one may be
            // null here.
            IPlotLinker outlierLinker = this.app.GetPlotLinker();
            outlierLinker.AddControl(plot1);
            outlierLinker.AddControl(plot4);

            // A plot left null is skipped, which leaves its slot empty, while the other slots are
            // still filled.
            if (plot1 != null)
            {
                ws.AddControl(tabIndex, 0, plot1);
            }
            // With spectral X, slot 1 shows plot12ex even when plot2 exists. plot2 is used only
            // for non-spectral X.
            if (specbool && plot12ex != null)
            {
                ws.AddControl(tabIndex, 1, plot12ex);
            }
            else if (plot2 != null)
            {
                ws.AddControl(tabIndex, 1, plot2);
            }
            if (plot3 != null)
            {
                ws.AddControl(tabIndex, 2, plot3);
            }

            if (plot4 != null)
            {
                ws.AddControl(tabIndex, 3, plot4);
            }
            
            // Returns true even when every plot was skipped.
            return true;
        }

        // Variances and RMSE
        bool VariancesAndRMSEP(int subOption)
        {
            // Twelve matrices of explained and residual variance: totals, calibration and
            // validation, each for X and for Y.
            IMatrix xTotExp = result.GetMatrix("expxtotal");
            IMatrix xCalExp = result.GetMatrix("expxcalvar");
            IMatrix xValExp = result.GetMatrix("expxvalvar");
            IMatrix xTotRes = result.GetMatrix("resxtot");
            IMatrix xCalRes = result.GetMatrix("resxcalvar");
            IMatrix xValRes = result.GetMatrix("resxvalvar");
            IMatrix yTotExp = result.GetMatrix("expytotal");
            IMatrix yCalExp = result.GetMatrix("expycalvar");
            IMatrix yValExp = result.GetMatrix("expyvalvar");
            IMatrix yTotRes = result.GetMatrix("resytot");
            IMatrix yValRes = result.GetMatrix("resyvalvar");
            IMatrix yCalRes = result.GetMatrix("resycalvar");

            // A wrapper is created for every matrix, missing or not. The null test in sub-view 1
            // looks at the unwrapped originals.
            IMatrix xtotExpTrans = new MatrixTransWrapper(xTotExp);
            IMatrix xcalExpTrans = new MatrixTransWrapper(xCalExp);
            IMatrix xvalExpTrans = new MatrixTransWrapper(xValExp);
            IMatrix xTotResTrans = new MatrixTransWrapper(xTotRes);
            IMatrix xCalResTrans = new MatrixTransWrapper(xCalRes);
            IMatrix xValResTrans = new MatrixTransWrapper(xValRes);
            IMatrix ytotExpTrans = new MatrixTransWrapper(yTotExp);
            IMatrix ycalExpTrans = new MatrixTransWrapper(yCalExp);
            IMatrix yvalExpTrans = new MatrixTransWrapper(yValExp);
            IMatrix yTotResTrans = new MatrixTransWrapper(yTotRes);
            IMatrix yvalResTrans = new MatrixTransWrapper(yValRes);
            IMatrix ycalResTrans = new MatrixTransWrapper(yCalRes);

            // SetMatrixPLSResVarRMSEP reads this list by position, so the order of the twelve
            // entries must not change. Only the first seven are wrapped transposed.
            List<IMatrix> xyExpRes = new List<IMatrix>();

            xyExpRes.Add(xTotResTrans);
            xyExpRes.Add(xCalResTrans);
            xyExpRes.Add(xValResTrans);
            xyExpRes.Add(xtotExpTrans);
            xyExpRes.Add(xcalExpTrans);
            xyExpRes.Add(xvalExpTrans);
            xyExpRes.Add(ytotExpTrans);
            xyExpRes.Add(yCalExp);
            xyExpRes.Add(yValExp);
            xyExpRes.Add(yTotRes);
            xyExpRes.Add(yValRes);
            xyExpRes.Add(yCalRes);

            // All twelve matrices must exist for this sub-view. Sub-view 2 builds without checking
            // them.
            if (subOption == 1)
            {
                // Checks the unwrapped matrices. If any one is missing, nothing is drawn, but the
                // method still returns true.
                if (xTotExp != null &&
                    xCalExp != null &&
                    xValExp != null &&
                    xTotRes != null &&
                    xCalRes != null &&
                    xValRes != null &&
                    yTotExp != null &&
                    yCalExp != null &&
                    yValExp != null &&
                    yTotRes != null &&
                    yValRes != null &&
                    yCalRes != null
                    )
                {
                    plot21 = new CustomLinePlot();
                    plot21.Initialize(app);
                    plot21.SetXAxisText("PCs");
                    plot21.SetYAxisText("Y-variance");
                    // Selector 1 matches subOption here. Sub-view 2 passes 2 and 3 for its two
                    // plots, using the same list.
                    plot21.SetMatrixPLSResVarRMSEP(xyExpRes, subOption);
                    plot21.SetOptimalPC(optimalPC);
                    plot21.DisableCreateRange();
                    plot21.SetHelpLocation("Principal Components Regression", "plots.htm");
                    AddResultContextMenu(plot21);

                    // plot21 was just created, so this test always passes.
                    if (plot21 != null)
                    {
                        // Sub-views 1 and 3 replace the tab's active control without changing the
                        // tab layout. Only sub-view 2 sets a layout.
                        app.GetWorkspace().SetCurrentTab(tabObj);
                        app.GetWorkspace().ReplaceActiveControl(plot21);
                        return true;
                    }
                }

            }
            else if (subOption == 2)
            {
                // Two slots stacked vertically: slot 0 gets the X-variance plot and slot 1 the
                // Y-variance plot.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

                plot21 = new CustomLinePlot();
                plot21.Initialize(app);
                plot21.SetXAxisText("PCs");
                plot21.SetYAxisText("X-variance");
                // Sub-view 2 builds both plots without any null check on the twelve matrices.
                plot21.SetMatrixPLSResVarRMSEP(xyExpRes, 2);
                plot21.SetOptimalPC(optimalPC);
                plot21.DisableCreateRange();
                plot21.SetHelpLocation("Principal Components Regression", "plots.htm");
                AddResultContextMenu(plot21);

                plot22 = new CustomLinePlot();
                plot22.Initialize(app);
                plot22.SetXAxisText("PCs");
                plot22.SetYAxisText("Y-variance");
                plot22.SetMatrixPLSResVarRMSEP(xyExpRes, 3);
                plot22.SetOptimalPC(optimalPC);
                plot22.DisableCreateRange();
                plot22.SetHelpLocation("Principal Components Regression", "plots.htm");
                AddResultContextMenu(plot22);

                if (plot21 != null && plot22 != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot21);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot22);
                    return true;
                }
            }

            else if (subOption == 3)
            {
                // "rmsecal" and "rmseval" are the only matrices this sub-view draws.
                IMatrix rmsecal = result.GetMatrix("rmsecal");
                IMatrix rmseval = result.GetMatrix("rmseval");
                if (rmsecal != null && rmseval != null)
                {
                    plot23 = new CustomLinePlot();
                    plot23.Initialize(app);
                    // Both are wrapped transposed before they reach SetMatrixPLSRMSEP.
                    rmsecal = new MatrixTransWrapper(rmsecal);
                    rmseval = new MatrixTransWrapper(rmseval);
                    plot23.SetMatrixPLSRMSEP(rmsecal, rmseval);
                    plot23.SetOptimalPC(optimalPC);
                    plot23.SetPlotTitle("Root Mean Square Error");
                    plot23.SetXAxisText("PCs");
                    plot23.SetYAxisText("RMSE");
                    plot23.SetHelpLocation("Principal Components Regression", "plots.htm");
                    AddResultContextMenu(plot23);
                }

                // If either RMSE matrix is missing, plot23 still holds the plot from any earlier
                // build, and that plot is put back.
                if (plot23 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot23);
                    return true;
                }
            }
            
            // Any sub-view other than 1 to 3 does nothing and still reports success.
            return true;
        }

        // Sample Outliers
        bool SampleOutliers()
        {
            // Fills four slots: scores, 3D influence, X variance per sample and Y variance per
            // sample.
            IWorkspace ws = app.GetWorkspace();

            ws.SetTabLayout(tabIndex, TabLayout.PlotMatrix);

            IMatrix ellipseX = result.GetMatrix("hotellingt2lim");
            IMatrix jackrotScores = result.GetMatrix("jackrotscores");
            // "sampleleverage" feeds both influence plots and is not null-checked before use.
            IMatrix extVarHotT2Sam = result.GetMatrix("sampleleverage");
            
            IMatrix resxcalsamp = result.GetMatrix("resxcalsamp");
            IMatrix expxcalsamp = result.GetMatrix("expxcalsamp");

            // The Q-residual entry reuses "resxcalsamp". This view does not read "qresxcalsamp",
            // which the Residuals overview uses.
            IMatrix qresxcalsamp = resxcalsamp;
            IMatrix resxvalsamp = result.GetMatrix("resxvalsamp");
            IMatrix expxvalsamp = result.GetMatrix("expxvalsamp");
            IMatrix expycalsamp = result.GetMatrix("expycalsamp");
            IMatrix resycalsamp = result.GetMatrix("resycalsamp");
            IMatrix resyvalsamp = result.GetMatrix("resyvalsamp");
            IMatrix expyvalsamp = result.GetMatrix("expyvalsamp");
            
            // Each wrapper keeps columns 2 to the last column, leaving out the first. For example,
            // 6 columns gives "2-6". Every entry except the first calls GetSize on a result matrix
            // directly, so that matrix must exist.
            List<IMatrix> mat = new List<IMatrix>();
            // The list is built before the null tests below. Those tests therefore cannot prevent
            // a throw here; they only choose which plots are built.
            mat.Add(new MatrixTransWrapper(qresxcalsamp, null, "2-" + qresxcalsamp.GetSize(1), true));				// matlist[0]
            mat.Add(new MatrixTransWrapper(resxvalsamp, null, "2-" + resxvalsamp.GetSize(1), true));						// matlist[1]
            mat.Add(new MatrixTransWrapper(expxcalsamp, null, "2-" + expxcalsamp.GetSize(1), true));						// matlist[2]
            mat.Add(new MatrixTransWrapper(expxvalsamp, null, "2-" + expxvalsamp.GetSize(1), true));						// matlist[3] 
            mat.Add(new MatrixTransWrapper(resycalsamp, null, "2-" + resycalsamp.GetSize(1), true));						// matlist[4]
            mat.Add(new MatrixTransWrapper(resyvalsamp, null, "2-" + resyvalsamp.GetSize(1), true));						// matlist[5]
            mat.Add(new MatrixTransWrapper(expycalsamp, null, "2-" + expycalsamp.GetSize(1), true));						// matlist[6]
            mat.Add(new MatrixTransWrapper(expyvalsamp, null, "2-" + expyvalsamp.GetSize(1), true));						// matlist[7]

            // Needs the cached scores and the T² limit. The jackknife scores may be null.
            if (scores != null && ellipseX != null)
            {
                plot31 = new CustomScatterPlot();
                plot31.Initialize(app);
                plot31.SetPlotID(xPlotID, yPlotID);
                plot31.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                plot31.SetPlotTitle("Scores");
                AllowCreateRowRange(plot31);
                plot31.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot31.SetSampleOutliers(samOutlierList);
                plot31.EnableSampleGrouping();
                AddResultContextMenu(plot31);

                sampleLinker.AddControl(plot31);
            }
            // qresxcalsamp and resxcalsamp are the same matrix, so in effect this tests
            // "resxcalsamp" and "expxcalsamp".
            if (qresxcalsamp != null && resxcalsamp != null && expxcalsamp != null)
            {
                // From here on, expxcalsamp and expycalsamp name transposed wrappers. The list mat
                // was built from the originals, and the later null tests see the wrappers.
                expxcalsamp = new MatrixTransWrapper(expxcalsamp);
                expycalsamp = new MatrixTransWrapper(expycalsamp);
                // The 2D influence plot is handed to the 3D plot through SetInfluencePlot. Only
                // that 2D plot is added to the sample linker.
                plot32 = new Custom3DScatterPlot();

                // The 2D influence plot lives only inside plot32 and in the sample linker. It is
                // not placed in a slot of its own.
                CustomScatterPlot infPlt = new CustomScatterPlot();
                infPlt.Initialize(app);
                infPlt.SetMatrixXYInfluence(extVarHotT2Sam, resxcalsamp, expxcalsamp);
                infPlt.SetOptimalPC(optimalPC);
                infPlt.SetPlotTitle("Influence");
                infPlt.SetHelpLocation("Principal Components Regression", "plots.htm");
                infPlt.SetSampleOutliers(samOutlierList);
                infPlt.EnableSampleGrouping();
                AddResultContextMenu(infPlt);

                sampleLinker.AddControl(infPlt);

                plot32.Initialize(app);
                plot32.SetOptimalPC(optimalPC);
                // Takes the raw residual matrices but the transposed explained-variance wrappers.
                plot32.SetInfluencePlot(infPlt, extVarHotT2Sam, resxcalsamp, resycalsamp, expxcalsamp, expycalsamp);
                plot32.SetPlotTitle("Influence");
                plot32.DisableCreateRange();
                plot32.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot32.SetHelpLocation("Principal Components Regression", "plots.htm");
                AddResultContextMenu(plot32);
            }
            // Once the influence block has run, expxcalsamp is a wrapper and never null, so this
            // test reduces to the two residual matrices and "expxvalsamp".
            if (qresxcalsamp != null && resxvalsamp != null && expxcalsamp != null && expxvalsamp != null)
            {
                plot33 = new CustomLinePlot();
                plot33.Initialize(app);
                // Selector 1 chooses the X entries of mat and selector 2 the Y entries, so the
                // list order above must be kept.
                plot33.SetMatrixPLSResExpSamp(mat, 1);
                plot33.SetSelectionType(SelectionType.Line);
                plot33.SetOptimalPC(optimalPC);
                plot33.DisableCreateRange();
                plot33.SetXAxisText("Samples");
                plot33.SetYAxisText("X-Variance");
                plot33.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot33.MoveToOptimalPC();
                plot33.SetSampleOutliers(samOutlierList);
                AddResultContextMenu(plot33);

                sampleLinker.AddControl(plot33);
            }
            // All four Y per-sample matrices are tested. expycalsamp is already a wrapper if the
            // influence block ran.
            if (resycalsamp != null && resyvalsamp != null && expycalsamp != null && expyvalsamp != null)
            {
                plot34 = new CustomLinePlot();
                plot34.Initialize(app);
                plot34.SetMatrixPLSResExpSamp(mat, 2);
                plot34.SetSelectionType(SelectionType.Line);
                plot34.SetOptimalPC(optimalPC);
                plot34.DisableCreateRange();
                plot34.SetXAxisText("Samples");
                plot34.SetYAxisText("Y-Variance");
                plot34.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot34.MoveToOptimalPC();
                plot34.SetSampleOutliers(samOutlierList);
                AddResultContextMenu(plot34);

                sampleLinker.AddControl(plot34);
            }

            // Fields kept from earlier builds are placed too when this build skipped them, so a
            // slot can show a plot from a previous call.
            if (plot31 != null)
                ws.AddControl(tabIndex, 0, plot31);
            if (plot32 != null)
                ws.AddControl(tabIndex, 1, plot32);
            if (plot33 != null)
                ws.AddControl(tabIndex, 2, plot33);
            if (plot34 != null)
                ws.AddControl(tabIndex, 3, plot34);

            // Always reports success, whatever was drawn.
            return true;
        }

        // Scores and Loadings
        bool ScoresAndLoadings(int subOption)
        {
            // Locals, not fields, so Terminate does not release these plots.
            CustomScatterPlot scoresPlot = null;
            CustomScatterPlot scoresPlot2 = null;
            CustomScatterPlot loadingsPlot = null;
            CustomScatterPlot loadingsPlot2 = null;

            // Sub-view 1: scores on top and loadings below, in a two-slot vertical layout.
            if (subOption == 1)
            {
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

                IMatrix ellipseX = result.GetMatrix("hotellingt2lim");
                IMatrix jackrotScores = result.GetMatrix("jackrotscores");
                if (scores != null && ellipseX != null)
                {
                    scoresPlot = new CustomScatterPlot();
                    scoresPlot.Initialize(app);
                    scoresPlot.SetPlotID(xPlotID, yPlotID);
                    scoresPlot.SetScoresMatrix(result.GetMatrix("scores"));
                    scoresPlot.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    scoresPlot.SetPlotTitle("Scores");
                    AllowCreateRowRange(scoresPlot);
                    scoresPlot.SetHelpLocation("Principal Components Regression", "plots.htm");
                    scoresPlot.SetSampleOutliers(samOutlierList);
                    scoresPlot.EnableSampleGrouping();
                    AddResultContextMenu(scoresPlot);

                    sampleLinker.AddControl(scoresPlot);
                }

                // A wrapper is created even for a missing matrix, so the null checks that follow
                // do not detect a missing loadings matrix.
                IMatrix ldgT = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                IMatrix ldgU = new MatrixTransWrapper(result.GetMatrix("yloadings"));
                IMatrix corrT = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                // "ycorrelation" is the only matrix here that is wrapped only when present. The
                // plots accept null for it.
                IMatrix corrUcl = result.GetMatrix("ycorrelation");
                if (corrUcl != null)
                {
                    corrUcl = new MatrixTransWrapper(corrUcl);
                }
                IMatrix jackrotLoadings = result.GetMatrix("jackrotloadings");
                IMatrix jackrotyLoadings = result.GetMatrix("jackrotyloadings");

                // The wrappers above are never null, so this test always passes.
                if (ldgT != null && ldgU != null)
                {
                    loadingsPlot = new CustomScatterPlot();
                    loadingsPlot.Initialize(app);
                    loadingsPlot.SetPlotID(xPlotID, yPlotID);
                    loadingsPlot.SetMatrixXYLoadings(ldgT, ldgU, corrT, corrUcl, jackrotLoadings, jackrotyLoadings, this.markSigList);
                    loadingsPlot.SetPassifyList(this.passifyXList, this.passifyYList);
                    loadingsPlot.SetPlotTitle("X- and Y-Loadings");

                    AllowCreateColumnRange(loadingsPlot);

                    loadingsPlot.SetHelpLocation("Principal Components Regression", "plots.htm");
                    loadingsPlot.SetVariableOutliers(this.varOutlierList);
                    loadingsPlot.MarkSignificantXVars();
                    AddResultContextMenu(loadingsPlot);

                    this.variableLinker.AddControl(loadingsPlot);
                }

                if (scoresPlot != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 0, scoresPlot);
                }
                if (loadingsPlot != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 1, loadingsPlot);
                }

            }
            else if (subOption == 2)
            {
                // Sub-view 2 fills four slots: scores on the default PCs, scores on PCs 2 and 3,
                // then the two matching loadings plots.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.PlotMatrix);

                IMatrix ldgT = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                IMatrix ldgU = new MatrixTransWrapper(result.GetMatrix("yloadings"));
                IMatrix corrT = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                IMatrix corrUcl = result.GetMatrix("ycorrelation");
                if (corrUcl != null)
                {
                    corrUcl = new MatrixTransWrapper(corrUcl);
                }

                IMatrix ellipseX = result.GetMatrix("hotellingt2lim");
                IMatrix jackrotScores = result.GetMatrix("jackrotscores");

                IMatrix jackrotLoadings = result.GetMatrix("jackrotloadings");
                IMatrix jackrotyLoadings = result.GetMatrix("jackrotyloadings");

                // The default-axis scores plot needs the T² limit. The second scores plot below
                // does not.
                if (scores != null && ellipseX != null)
                {
                    scoresPlot = new CustomScatterPlot();
                    scoresPlot.Initialize(app);
                    scoresPlot.SetPlotID(xPlotID, yPlotID);
                    scoresPlot.SetScoresMatrix(result.GetMatrix("scores"));
                    scoresPlot.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    scoresPlot.SetPlotTitle("Scores");
                    AllowCreateRowRange(scoresPlot);
                    scoresPlot.SetHelpLocation("Principal Components Regression", "plots.htm");
                    scoresPlot.SetSampleOutliers(this.samOutlierList);
                    scoresPlot.EnableSampleGrouping();
                    AddResultContextMenu(scoresPlot);

                    this.sampleLinker.AddControl(scoresPlot);
                }
                // This second plot needs only the scores. It shows PCs 2 and 3, while the first
                // shows the default pair.
                if (scores != null)
                {
                    scoresPlot2 = new CustomScatterPlot();
                    scoresPlot2.Initialize(app);
                    scoresPlot2.SetPlotID(xPlotID, yPlotID);
                    scoresPlot2.SetScoresMatrix(result.GetMatrix("scores"));
                    // ellipseX may be null here, since only scores was tested.
                    scoresPlot2.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    scoresPlot2.SetPlotTitle("Scores");
                    scoresPlot2.SetXAxisIndex(2);
                    scoresPlot2.SetYAxisIndex(3);
                    AllowCreateRowRange(scoresPlot2);
                    scoresPlot2.SetHelpLocation("Principal Components Regression", "plots.htm");
                    scoresPlot2.SetSampleOutliers(this.samOutlierList);
                    scoresPlot2.EnableSampleGrouping();
                    AddResultContextMenu(scoresPlot2);

                    this.sampleLinker.AddControl(scoresPlot2);
                }

                if (ldgT != null && ldgU != null)
                {
                    loadingsPlot = new CustomScatterPlot();
                    loadingsPlot.Initialize(app);
                    loadingsPlot.SetPlotID(xPlotID, yPlotID);
                    loadingsPlot.SetMatrixXYLoadings(ldgT, ldgU, corrT, corrUcl, jackrotLoadings, jackrotyLoadings, this.markSigList);
                    loadingsPlot.SetPassifyList(this.passifyXList, this.passifyYList);
                    loadingsPlot.SetPlotTitle("X- and Y-Loadings");

                    AllowCreateColumnRange(loadingsPlot);

                    loadingsPlot.SetHelpLocation("Principal Components Regression", "plots.htm");
                    loadingsPlot.SetVariableOutliers(this.varOutlierList);
                    loadingsPlot.MarkSignificantXVars();
                    AddResultContextMenu(loadingsPlot);

                    this.variableLinker.AddControl(loadingsPlot);
                }
                if (ldgT != null && ldgU != null)
                {
                    loadingsPlot2 = new CustomScatterPlot();
                    loadingsPlot2.Initialize(app);
                    loadingsPlot2.SetPlotID(xPlotID, yPlotID);
                    loadingsPlot2.SetMatrixXYLoadings(ldgT, ldgU, corrT, corrUcl, jackrotLoadings, jackrotyLoadings, this.markSigList);
                    loadingsPlot2.SetPassifyList(this.passifyXList, this.passifyYList);
                    loadingsPlot2.SetXAxisIndex(2);
                    loadingsPlot2.SetYAxisIndex(3);

                    AllowCreateColumnRange(loadingsPlot2);

                    loadingsPlot2.SetPlotTitle("X- and Y-Loadings");
                    loadingsPlot2.SetHelpLocation("Principal Components Regression", "plots.htm");
                    loadingsPlot2.SetVariableOutliers(this.varOutlierList);
                    loadingsPlot2.MarkSignificantXVars();
                    AddResultContextMenu(loadingsPlot2);

                    this.variableLinker.AddControl(loadingsPlot2);
                }

                // The two scores plots get a linker of their own, in addition to the shared sample
                // linker. Either plot may be null here.
                IPlotLinker thisLinker = this.app.GetPlotLinker();
                thisLinker.AddControl(scoresPlot);
                thisLinker.AddControl(scoresPlot2);

                // A second private linker pairs the two loadings plots, which also share the
                // variable linker.
                IPlotLinker loadLinker = this.app.GetPlotLinker();
                loadLinker.AddControl(loadingsPlot);
                loadLinker.AddControl(loadingsPlot2);

                if (scoresPlot != null)
                {
                    this.app.GetWorkspace().AddControl(tabIndex, 0, scoresPlot);
                }
                if (scoresPlot2 != null)
                {
                    this.app.GetWorkspace().AddControl(tabIndex, 1, scoresPlot2);
                }
                if (loadingsPlot != null)
                {
                    this.app.GetWorkspace().AddControl(tabIndex, 2, loadingsPlot);
                }
                if (loadingsPlot2 != null)
                {
                    this.app.GetWorkspace().AddControl(tabIndex, 3, loadingsPlot2);
                }
            }
            else if (subOption == 3)
            {
                // Sub-view 3 shows a single bi-plot of scores and X-loadings in place of the
                // active control.
                CustomScatterPlot biPlot = null;
                IMatrix ldgT = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                // ldgT is a new wrapper and never null, so only scores decides whether the bi-plot
                // is built.
                if (scores != null && ldgT != null)
                {
                    biPlot = new CustomScatterPlot();
                    biPlot.Initialize(app);
                    biPlot.SetScoresMatrix(result.GetMatrix("scores"));
                    biPlot.SetMatrixBiPlot(scores, ldgT, true);
                    biPlot.SetOptimalPC(optimalPC);
                    biPlot.SetHelpLocation("Principal Components Regression", "plots.htm");
                    biPlot.SetSampleOutliers(samOutlierList);
                    biPlot.EnableSampleGrouping();
                    AddResultContextMenu(biPlot);

                    sampleLinker.AddControl(biPlot);
                }
                // The tab layout stays as it was; only the active control changes.
                if (biPlot != null)
                {
                    app.GetWorkspace().ReplaceActiveControl(biPlot);
                }
            }
            // Returns true for every sub-view, including unknown ones.
            return true;
        }

        // Predicted vs. Measured
        bool PredictedVSMeasured(int subOption)
        {
            // The two-slot vertical layout is set before the sub-view is checked, so even an
            // unknown sub-view changes the layout.
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

            // These locals hide the plot81 and plot82 fields. The fields used by Loadings and by
            // Terminate are left untouched here.
            CustomScatterPlot plot81 = null;
            // The table grids are locals too, so Terminate does not release them.
            CustomDOEGrid plot82 = null;
            CustomLinePlot plot91 = null;
            CustomDOEGrid plot92 = null;

            if (subOption == 1)
            {
                // A missing "y" throws on GetMatrixWithoutKeepouts before any null check.
                IMatrix yMeasured = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix yReference = null;
                if (testValidation)
                {
                    yReference = result.GetMatrix("ytest");
                }
                else
                {
                    yReference = yMeasured;
                }

                // X without keep-outs feeds only the table, alongside the calibration predictions,
                // the standard errors and the measured Y.
                IMatrix xMeasured = result.GetMatrix("x").GetMatrixWithoutKeepouts();


                IMatrix predYvalid = result.GetMatrix("ypredval");
                IMatrix predYcal = result.GetMatrix("ypredcal");
                IMatrix valY = result.GetMatrix("extraval");
                IMatrix valY2 = result.GetMatrix("extravalcal");
                IMatrix expYCalvar = result.GetMatrix("expycalvar");
                IMatrix expYValvar = result.GetMatrix("expyvalvar");
                // "ypredstderr" is not required. It goes to the table unchanged, even when null.
                IMatrix stdres = result.GetMatrix("ypredstderr");

                if (predYcal != null && predYvalid != null && yMeasured != null && yReference != null)
                {
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotTitle("Predicted vs. Reference");
                    plot81.SetXAxisText("Reference Y");
                    plot81.SetYAxisText("Predicted Y");
                    plot81.SetScoresMatrix(result.GetMatrix("scores"));

                    plot81.SetMatrixPredictedvsMeasured(yMeasured, yReference, predYcal, predYvalid, valY, valY2, expYCalvar, expYValvar);

                    plot81.SetOptimalPC(optimalPC);
                    plot81.MoveToOptimalPC();
                    plot81.EnableRegressionLine();
                    plot81.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot81.SetSampleOutliers(samOutlierList);
                    plot81.EnableSampleGrouping();
                    AddResultContextMenu(plot81);

                    AllowCreateRowRange(plot81);

                    sampleLinker.AddControl(plot81);

                    // The table is built only together with the scatter, so it never appears on
                    // its own.
                    plot82 = new CustomDOEGrid(app);
                    plot82.SetPredVsMeasuredTable(predYcal, stdres, yMeasured, xMeasured);
                    AddResultContextMenu(plot82);

                    // Selects the tab, then fills slot 0 with the scatter and slot 1 with the
                    // table.
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    if (plot81 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                    }
                    if (plot82 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                    }
                }
            }
            else if (subOption == 2)
            {
                // Sub-view 2 draws predicted and measured values as lines over the samples and
                // shows the same kind of table below.
                IMatrix valPred = result.GetMatrix("ypredval");
                IMatrix calPred = result.GetMatrix("ypredcal");
                IMatrix measured = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix stdres = result.GetMatrix("ypredstderr");
                IMatrix xMatrix = result.GetMatrix("x").GetMatrixWithoutKeepouts();
                plot91 = null;
                // Unlike sub-view 1, this one always uses the measured Y, even with test
                // validation.
                if (valPred != null && calPred != null && measured != null)
                {
                    plot91 = new CustomLinePlot();
                    plot91.Initialize(app);
                    plot91.SetScoresMatrix(result.GetMatrix("scores"));
                    plot91.SetMatrixPredAndMeasured(calPred, valPred, measured);
                    plot91.SetSelectionType(SelectionType.Line);
                    plot91.SetOptimalPC(optimalPC);
                    plot91.SetXAxisText("Samples");
                    plot91.SetYAxisText("Predicted and Reference");
                    plot91.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot91.SetSampleOutliers(samOutlierList);
                    AddResultContextMenu(plot91);

                    sampleLinker.AddControl(plot91);

                    plot92 = new CustomDOEGrid(app);
                    plot92.SetPredVsMeasuredTable(calPred, stdres, measured, xMatrix);
                    AddResultContextMenu(plot92);

                    app.GetWorkspace().SetCurrentTab(tabObj);
                    if (plot91 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot91);
                    }
                    if (plot92 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot92);
                    }
                }
            }
            
            // Returns true whether or not anything was drawn.
            return true;
        }

        // Scores
        bool Scores(int subOption)
        {
            // Fetched for every sub-view, but only sub-views 2, 4 and 5 use the limit.
            IMatrix ellipseX = result.GetMatrix("hotellingt2lim");
            IMatrix jackrotScores = result.GetMatrix("jackrotscores");

            // Sub-view 1 draws the transposed scores as lines through SetMatrixPCALeverage, the
            // same setter the leverage line view uses.
            if (subOption == 1)
            {
                CustomLinePlot plot61 = null;
                // The wrapper is never null, so this check always passes, even when scores is
                // null.
                IMatrix tempScores = new MatrixTransWrapper(scores);

                if (tempScores != null)
                {
                    plot61 = new CustomLinePlot();
                    plot61.Initialize(app);
                    plot61.SetPlotTitle("Scores");
                    plot61.SetXAxisText("Samples");

                    plot61.SetPlotID(xPlotID, yPlotID);

                    plot61.SetScoresMatrix(result.GetMatrix("scores"));
                    plot61.SetMatrixPCALeverage(tempScores);

                    plot61.SetSelectionType(SelectionType.Line);
                    plot61.SetOptimalPC(optimalPC);
                    plot61.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot61.SetSampleOutliers(samOutlierList);
                    AddResultContextMenu(plot61);

                    sampleLinker.AddControl(plot61);

                    // Replaces the active control and leaves the tab layout unchanged.
                    app.GetWorkspace().ReplaceActiveControl(plot61);
                }
            }
            else if (subOption == 2)
            {
                // Sub-view 2 is a single scores scatter with the T² limit.
                if (scores != null && ellipseX != null)
                {
                    CustomScatterPlot plot62 = new CustomScatterPlot();
                    plot62.Initialize(app);
                    plot62.SetPlotID(xPlotID, yPlotID);
                    plot62.SetScoresMatrix(result.GetMatrix("scores"));
                    plot62.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    plot62.SetPlotTitle("Scores");
                    AllowCreateRowRange(plot62);
                    plot62.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot62.SetSampleOutliers(samOutlierList);
                    plot62.EnableSampleGrouping();
                    AddResultContextMenu(plot62);

                    sampleLinker.AddControl(plot62);
                    
                    app.GetWorkspace().ReplaceActiveControl(plot62);
                }
            }
            else if (subOption == 3)
            {
                // Sub-view 3 is a 3D scatter. It is neither linked nor given the outlier list.
                if (scores != null)
                {
                    Flex3dScatterPlot plot63 = new Flex3dScatterPlot();
                    plot63.Initialize(app);
                    plot63.SetScoresMatrix(result.GetMatrix("scores"));
                    plot63.SetMatrix(scores);
                    plot63.SetOptimalPC(optimalPC);
                    plot63.EnableSampleGrouping();
                    plot63.SetPlotTitle("Scores");
                    plot63.SetHelpLocation("Principal Components Regression", "plots.htm");
                    AddResultContextMenu(plot63);

                    app.GetWorkspace().ReplaceActiveControl(plot63);
                }
            }
            else if (subOption == 4)
            {
                // Sub-view 4 changes the layout only when the plots can be built, so a missing
                // matrix leaves the previous layout in place.
                if (scores != null && ellipseX != null)
                {
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

                    CustomScatterPlot plot62 = new CustomScatterPlot();
                    plot62.Initialize(app);
                    plot62.SetPlotID(xPlotID, yPlotID);
                    plot62.SetScoresMatrix(result.GetMatrix("scores"));
                    plot62.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    plot62.SetPlotTitle("Scores");
                    AllowCreateRowRange(plot62);
                    plot62.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot62.SetSampleOutliers(samOutlierList);
                    plot62.EnableSampleGrouping();
                    AddResultContextMenu(plot62);

                    sampleLinker.AddControl(plot62);


                    CustomScatterPlot plot63 = new CustomScatterPlot();
                    plot63.Initialize(app);
                    plot63.SetPlotID(xPlotID, yPlotID);
                    plot63.SetScoresMatrix(result.GetMatrix("scores"));
                    plot63.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    plot63.SetPlotTitle("Scores");
                    plot63.SetXAxisIndex(2);
                    plot63.SetYAxisIndex(3);
                    AllowCreateRowRange(plot63);
                    plot63.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot63.SetSampleOutliers(samOutlierList);
                    plot63.EnableSampleGrouping();
                    AddResultContextMenu(plot63);

                    sampleLinker.AddControl(plot63);

                    // A private linker joins the two scatters, in addition to the shared sample
                    // linker.
                    IPlotLinker linker = this.app.GetPlotLinker();
                    linker.AddControl(plot62);
                    linker.AddControl(plot63);

                    app.GetWorkspace().AddControl(tabIndex, 0, plot62);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot63);
                }

            }
            else if (subOption == 5)
            {
                // Sub-view 5 sets the plot matrix layout first and fills it only when scores and
                // the limit both exist.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.PlotMatrix);

                if (scores != null && ellipseX != null)
                {
                    CustomScatterPlot plot64 = new CustomScatterPlot();
                    plot64.Initialize(app);
                    plot64.SetPlotID(xPlotID, yPlotID);
                    plot64.SetScoresMatrix(result.GetMatrix("scores"));
                    plot64.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    plot64.SetPlotTitle("Scores");
                    AllowCreateRowRange(plot64);
                    plot64.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot64.SetSampleOutliers(samOutlierList);
                    plot64.EnableSampleGrouping();
                    AddResultContextMenu(plot64);

                    sampleLinker.AddControl(plot64);


                    CustomScatterPlot plot65 = new CustomScatterPlot();
                    plot65.Initialize(app);
                    plot65.SetPlotID(xPlotID, yPlotID);
                    plot65.SetScoresMatrix(result.GetMatrix("scores"));
                    plot65.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    plot65.SetPlotTitle("Scores");
                    plot65.SetXAxisIndex(2);
                    plot65.SetYAxisIndex(3);
                    AllowCreateRowRange(plot65);
                    plot65.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot65.SetSampleOutliers(samOutlierList);
                    plot65.EnableSampleGrouping();
                    AddResultContextMenu(plot65);

                    sampleLinker.AddControl(plot65);

                    // The four scatters each show a different PC pair: default, 2 and 3, 4 and 5,
                    // 6 and 7.
                    CustomScatterPlot plot66 = new CustomScatterPlot();
                    plot66.Initialize(app);
                    plot66.SetPlotID(xPlotID, yPlotID);
                    plot66.SetScoresMatrix(result.GetMatrix("scores"));
                    plot66.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    plot66.SetPlotTitle("Scores");
                    plot66.SetXAxisIndex(4);
                    plot66.SetYAxisIndex(5);
                    AllowCreateRowRange(plot66);
                    plot66.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot66.SetSampleOutliers(samOutlierList);
                    plot66.EnableSampleGrouping();
                    AddResultContextMenu(plot66);

                    sampleLinker.AddControl(plot66);

                    CustomScatterPlot plot67 = new CustomScatterPlot();
                    plot67.Initialize(app);
                    plot67.SetPlotID(xPlotID, yPlotID);
                    plot67.SetScoresMatrix(result.GetMatrix("scores"));
                    plot67.SetMatrixPCAScores(scores, ellipseX, jackrotScores);
                    plot67.SetPlotTitle("Scores");
                    plot67.SetXAxisIndex(6);
                    plot67.SetYAxisIndex(7);
                    AllowCreateRowRange(plot67);
                    plot67.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot67.SetSampleOutliers(samOutlierList);
                    plot67.EnableSampleGrouping();
                    AddResultContextMenu(plot67);

                    sampleLinker.AddControl(plot67);

                    IPlotLinker linker = this.app.GetPlotLinker();
                    linker.AddControl(plot64);
                    linker.AddControl(plot65);
                    linker.AddControl(plot66);
                    linker.AddControl(plot67);

                    if (plot64 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot64);
                    }
                    if (plot65 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot65);
                    }
                    if (plot66 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 2, plot66);
                    }
                    if (plot67 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 3, plot67);
                    }
                }

            }
            // Returns true for every sub-view.
            return true;
        }

        // Loadings
        bool Loadings(int subOption)
        {
            // X loadings, Y loadings and X correlations are wrapped even when missing. Y
            // correlations are wrapped only when present.
            IMatrix ldgT = new MatrixTransWrapper(result.GetMatrix("xloadings"));
            IMatrix ldgU = new MatrixTransWrapper(result.GetMatrix("yloadings"));
            IMatrix ldgTCorr = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
            IMatrix ldgUCorr = result.GetMatrix("ycorrelation");
            if (ldgUCorr != null)
            {
                ldgUCorr = new MatrixTransWrapper(ldgUCorr);
            }

            IMatrix jackXLoad = result.GetMatrix("jackrotloadings");
            IMatrix jackYLoad = result.GetMatrix("jackrotyloadings");

            // Sub-view 1 is a line plot of the X and Y loadings.
            if (subOption == 1)
            {
                // Always passes, because ldgT is a wrapper.
                if (ldgT != null)
                {
                    CustomLinePlot plot72 = new CustomLinePlot();
                    plot72.Initialize(app);
                    // ldgT and ldgU are already transposed wrappers. Wrapping them again shows the
                    // loadings in their original orientation for the line plot.
                    ldgT = new MatrixTransWrapper(ldgT);
                    ldgU = new MatrixTransWrapper(ldgU);

                    plot72.SetPlotID(xPlotID, yPlotID);
                    // Receives the double-wrapped loadings, unlike the scatter sub-views, which
                    // use the single wrappers.
                    plot72.SetMatrixPLSLoadings(ldgT, ldgU);

                    plot72.SetSelectionType(SelectionType.Line);
                    plot72.SetOptimalPC(optimalPC);
                    plot72.SetSelectionType(SelectionType.Line);
                    plot72.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot72.SetVariableOutliers(varOutlierList);
                    AddResultContextMenu(plot72);

                    variableLinker.AddControl(plot72);

                    app.GetWorkspace().ReplaceActiveControl(plot72);
                }
            }
            else if (subOption == 2)
            {
                // Sub-view 2 is one loadings scatter. It is linked by variable and can create
                // column ranges.
                if (ldgT != null)
                {
                    this.plotLoadSct = new CustomScatterPlot();
                    this.plotLoadSct.Initialize(app);
                    this.plotLoadSct.SetPlotID(xPlotID, yPlotID);
                    this.plotLoadSct.SetMatrixXYLoadings(ldgT, ldgU, ldgTCorr, ldgUCorr, jackXLoad, jackYLoad, this.markSigList);
                    this.plotLoadSct.SetPassifyList(this.passifyXList, this.passifyYList);
                    this.plotLoadSct.SetPlotTitle("X- and Y-Loadings");

                    AllowCreateColumnRange(this.plotLoadSct);

                    this.plotLoadSct.SetHelpLocation("Principal Components Regression", "plots.htm");
                    this.plotLoadSct.SetVariableOutliers(this.varOutlierList);
                    this.plotLoadSct.MarkSignificantXVars();
                    AddResultContextMenu(this.plotLoadSct);

                    this.variableLinker.AddControl(this.plotLoadSct);

                    app.GetWorkspace().ReplaceActiveControl(this.plotLoadSct);
                }
            }
            else if (subOption == 3)
            {
                // A 3D loadings plot needs at least two PC columns.
                if (ldgT.GetSize(1) > 1)
                {
                    Custom3DScatterPlot plot74 = new Custom3DScatterPlot();
                    plot74.Initialize(app);

                    // Receives the single wrappers. The 3D plot is neither linked nor given the
                    // outlier lists.
                    plot74.SetPLSLoadings(ldgT, ldgU);

                    plot74.SetHelpLocation("Principal Components Regression", "plots.htm");
                    AddResultContextMenu(plot74);

                    app.GetWorkspace().ReplaceActiveControl(plot74);
                }
            }
            else if (subOption == 4)
            {
                // Sub-view 4 stores its two scatters in the plot81 and plot82 fields, so Terminate
                // releases them.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

                if (ldgT != null && ldgU != null)
                {
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetMatrixXYLoadings(ldgT, ldgU, ldgTCorr, ldgUCorr, jackXLoad, jackYLoad, this.markSigList);
                    plot81.SetPassifyList(this.passifyXList, this.passifyYList);
                    plot81.SetPlotTitle("X- and Y-Loadings");

                    AllowCreateColumnRange(plot81);


                    plot81.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot81.SetVariableOutliers(varOutlierList);
                    plot81.MarkSignificantXVars();
                    AddResultContextMenu(plot81);

                    variableLinker.AddControl(plot81);


                    plot82 = new CustomScatterPlot();
                    plot82.Initialize(app);
                    plot82.SetPlotID(xPlotID, yPlotID);
                    plot82.SetMatrixXYLoadings(ldgT, ldgU, ldgTCorr, ldgUCorr, jackXLoad, jackYLoad, this.markSigList);
                    plot82.SetPassifyList(this.passifyXList, this.passifyYList);
                    plot82.SetPlotTitle("X- and Y-Loadings");
                    plot82.SetXAxisIndex(2);
                    plot82.SetYAxisIndex(3);

                    AllowCreateColumnRange(plot82);


                    plot82.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot82.SetVariableOutliers(varOutlierList);
                    plot82.MarkSignificantXVars();
                    AddResultContextMenu(plot82);

                    variableLinker.AddControl(plot82);

                    // A private linker pairs the two scatters, in addition to the shared variable
                    // linker.
                    IPlotLinker thisLinker = this.app.GetPlotLinker();
                    thisLinker.AddControl(plot81);
                    thisLinker.AddControl(plot82);

                    if (plot81 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                    }
                    if (plot82 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                    }

                }
            }
            else if (subOption == 5)
            {
                // Sub-view 5 uses the plot81 to plot84 fields for four PC pairs: default, 2 and 3,
                // 4 and 5, 6 and 7.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.PlotMatrix);

                if (ldgT != null && ldgU != null)
                {
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetMatrixXYLoadings(ldgT, ldgU, ldgTCorr, ldgUCorr, jackXLoad, jackYLoad, this.markSigList);
                    plot81.SetPassifyList(this.passifyXList, this.passifyYList);
                    plot81.SetPlotTitle("X- and Y-Loadings");

                    AllowCreateColumnRange(plot81);


                    plot81.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot81.SetVariableOutliers(varOutlierList);
                    plot81.MarkSignificantXVars();
                    AddResultContextMenu(plot81);

                    variableLinker.AddControl(plot81);


                    plot82 = new CustomScatterPlot();
                    plot82.Initialize(app);
                    plot82.SetPlotID(xPlotID, yPlotID);
                    plot82.SetMatrixXYLoadings(ldgT, ldgU, ldgTCorr, ldgUCorr, jackXLoad, jackYLoad, this.markSigList);
                    plot82.SetPassifyList(this.passifyXList, this.passifyYList);
                    plot82.SetPlotTitle("X- and Y-Loadings");
                    plot82.SetXAxisIndex(2);
                    plot82.SetYAxisIndex(3);

                    AllowCreateColumnRange(plot82);


                    plot82.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot82.SetVariableOutliers(varOutlierList);
                    plot82.MarkSignificantXVars();
                    AddResultContextMenu(plot82);

                    variableLinker.AddControl(plot82);

                    plot83 = new CustomScatterPlot();
                    plot83.Initialize(app);
                    plot83.SetPlotID(xPlotID, yPlotID);
                    plot83.SetMatrixXYLoadings(ldgT, ldgU, ldgTCorr, ldgUCorr, jackXLoad, jackYLoad, this.markSigList);
                    plot83.SetPassifyList(this.passifyXList, this.passifyYList);
                    plot83.SetPlotTitle("X- and Y-Loadings");
                    plot83.SetXAxisIndex(4);
                    plot83.SetYAxisIndex(5);

                    AllowCreateColumnRange(plot83);


                    plot83.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot83.SetVariableOutliers(varOutlierList);
                    plot83.MarkSignificantXVars();
                    AddResultContextMenu(plot83);

                    variableLinker.AddControl(plot83);

                    plot84 = new CustomScatterPlot();
                    plot84.Initialize(app);
                    plot84.SetPlotID(xPlotID, yPlotID);
                    plot84.SetMatrixXYLoadings(ldgT, ldgU, ldgTCorr, ldgUCorr, jackXLoad, jackYLoad, this.markSigList);
                    plot84.SetPassifyList(this.passifyXList, this.passifyYList);
                    plot84.SetPlotTitle("X- and Y-Loadings");
                    plot84.SetXAxisIndex(6);
                    plot84.SetYAxisIndex(7);

                    AllowCreateColumnRange(plot84);


                    plot84.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot84.SetVariableOutliers(varOutlierList);
                    plot84.MarkSignificantXVars();
                    AddResultContextMenu(plot84);

                    variableLinker.AddControl(plot84);

                    IPlotLinker thisLinker = this.app.GetPlotLinker();
                    thisLinker.AddControl(plot81);
                    thisLinker.AddControl(plot82);
                    thisLinker.AddControl(plot83);
                    thisLinker.AddControl(plot84);

                    if (plot81 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                    }
                    if (plot82 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                    }
                    if (plot83 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 2, plot83);
                    }
                    if (plot84 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 3, plot84);
                    }

                }
            }
            // Returns true for every sub-view.
            return true;
        }

        // Important Variables
        bool ImportantVariables()
        {
            // Two stacked slots: weighted coefficients on top and X loadings below.
            this.app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
            this.app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

            IMatrix beta = this.result.GetMatrix("beta");
            IMatrix betaw = this.result.GetMatrix("betaweighted");

            CustomLinePlot plot73 = null;
            if (betaw != null)
            {
                plot73 = new CustomLinePlot();
                plot73.Initialize(app);
                // Passes "B0W" as the third argument, as the weighted line in RegressionCoeffs
                // does. The raw coefficient plots leave it out.
                plot73.SetMatrixRegCoEff(betaw, this.markSigList, "B0W");
                plot73.SetSelectionType(SelectionType.Line);
                plot73.SetOptimalPC(optimalPC);
                plot73.SetYAxisText("Regression Coefficients (BW)");
                plot73.SetPlotTitle("Weighted regression coefficients");
                plot73.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot73.MoveToOptimalPC();
                plot73.SetVariableOutliers(varOutlierList);
                plot73.SetUncertaintyLimitMatrix(uncertLimMatrix);
                plot73.MarkSignificantXVars();

                // The uncertainty display is switched on only when "jackvarbw" was found.
                if (uncertLimMatrix != null)
                {
                    plot73.ChangePlotType(2);
                    plot73.ShowUncertaintyLimit(true);
                }

                AddResultContextMenu(plot73);

                variableLinker.AddControl(plot73);
            }

            CustomLinePlot plot74 = null;
            // The raw loadings go straight to SetMatrixPLSLoadings. The Loadings line view reaches
            // the same orientation by wrapping twice.
            IMatrix ldgT = result.GetMatrix("xloadings");
            IMatrix ldgU = result.GetMatrix("yloadings");
            if (ldgT != null && ldgU != null)
            {
                plot74 = new CustomLinePlot();
                plot74.Initialize(app);
                plot74.SetMatrixPLSLoadings(ldgT, ldgU);

                plot74.SetSelectionType(SelectionType.Line);
                plot74.SetOptimalPC(optimalPC);
                plot74.MoveToOptimalPC();
                plot74.SetPlotTitle("X-loadings");
                plot74.SetXAxisText("X-Variables");
                plot74.SetYAxisText("X-Loadings");
                plot74.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot74.SetVariableOutliers(varOutlierList);

                AddResultContextMenu(plot74);

                variableLinker.AddControl(plot74);
            }


            // Each slot is left empty when its matrix is missing.
            if (plot73 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 0, plot73);
            }
            if (plot74 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 1, plot74);
            }
            return true;
        }

        /// <summary>
        /// Sub-views 1 and 2 show the weighted coefficients as a line and as a matrix. Sub-views 3
        /// and 4 do the same for the raw coefficients.
        /// </summary>
        bool RegressionCoeffs(int subOption)
        {
            // Both coefficient matrices are fetched up front, and each sub-view checks only the
            // one it draws.
            IMatrix betaw = result.GetMatrix("betaweighted");
            IMatrix beta = result.GetMatrix("beta");

            if (subOption == 1)
            {
                if (betaw != null)
                {
                    CustomLinePlot plot91 = new CustomLinePlot();
                    plot91.Initialize(app);
                    plot91.SetMatrixRegCoEff(betaw, markSigList, "B0W");
                    plot91.SetSelectionType(SelectionType.Line);
                    plot91.SetOptimalPC(optimalPC);
                    plot91.SetYAxisText("Regression Coefficients (BW)");
                    plot91.SetPlotTitle("Weighted regression coefficients");
                    plot91.MoveToOptimalPC();
                    plot91.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot91.SetVariableOutliers(varOutlierList);
                    plot91.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot91.MarkSignificantXVars();
                    if (uncertLimMatrix != null)
                    {
                        plot91.ChangePlotType(2);
                        plot91.ShowUncertaintyLimit(true);
                    }
                    AddResultContextMenu(plot91);

                    variableLinker.AddControl(plot91);
                    app.GetWorkspace().ReplaceActiveControl(plot91);
                }
            }
            else if (subOption == 2)
            {
                if (betaw != null)
                {
                    // The matrix sub-views are neither linked nor given the outlier lists.
                    FlexSurfacePlot plot92 = new FlexSurfacePlot();
                    plot92.Initialize(app);
                    plot92.SetMatrixRegCoeff(betaw);
                    plot92.SetOptimalPC(optimalPC);
                    plot92.SetYAxisText("Regression Coefficients (BW)");
                    plot92.SetPlotTitle("Regression Coefficients (BW)");
                    // Here the plot is shown before its help location and context menu are set.
                    // Sub-view 4 sets the help location before replacing the control.
                    app.GetWorkspace().ReplaceActiveControl(plot92);
                    plot92.SetHelpLocation("Principal Components Regression", "plots.htm");
                    AddResultContextMenu(plot92);
                }
            }
            else if (subOption == 3)
            {
                if (beta != null)
                {
                    CustomLinePlot plot93 = new CustomLinePlot();
                    plot93.Initialize(app);
                    // The raw coefficients use the two-argument overload, without the "B0W" label.
                    plot93.SetMatrixRegCoEff(beta, markSigList);
                    plot93.SetSelectionType(SelectionType.Line);
                    plot93.SetOptimalPC(optimalPC);
                    plot93.SetYAxisText("Regression Coefficients (B)");
                    plot93.SetPlotTitle("Regression coefficients");
                    plot93.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot93.MoveToOptimalPC();
                    plot93.SetVariableOutliers(varOutlierList);
                    plot93.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot93.MarkSignificantXVars();
                    if (uncertLimMatrix != null)
                    {
                        plot93.ChangePlotType(2);
                        plot93.ShowUncertaintyLimit(true);
                    }
                    AddResultContextMenu(plot93);

                    variableLinker.AddControl(plot93);
                    app.GetWorkspace().ReplaceActiveControl(plot93);
                }
            }
            else if (subOption == 4)
            {
                if (beta != null)
                {
                    FlexSurfacePlot plot94 = new FlexSurfacePlot();
                    plot94.Initialize(app);
                    plot94.SetMatrixRegCoeff(beta);
                    plot94.SetOptimalPC(optimalPC);
                    plot94.SetYAxisText("Regression Coefficients (B)");
                    plot94.SetPlotTitle("Regression Coefficients (B)");
                    plot94.SetHelpLocation("Principal Components Regression", "plots.htm");
                    app.GetWorkspace().ReplaceActiveControl(plot94);
                    AddResultContextMenu(plot94);
                }
            }

            // Returns true for every sub-view.
            return true;
        }

        bool RegressionAndPrediction()
        {
            // Two stacked slots: predicted against reference on top, raw coefficients below.
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

            // These locals hide the plot101 and plot102 fields, so Terminate never reaches the
            // plots built here.
            CustomScatterPlot plot101 = null;
            // The same reference rule as in the overview applies: "ytest" under test validation,
            // the measured Y otherwise.
            IMatrix yMeasured = result.GetMatrix("y").GetMatrixWithoutKeepouts();
            IMatrix yReference = null;
            if (testValidation)
            {
                yReference = result.GetMatrix("ytest");
            }
            else
            {
                yReference = yMeasured;
            }
            IMatrix predYvalid = result.GetMatrix("ypredval");
            IMatrix predYcal = result.GetMatrix("ypredcal");
            IMatrix valY = result.GetMatrix("extraval");
            IMatrix valY2 = result.GetMatrix("extravalcal");
            IMatrix expYCalvar = result.GetMatrix("expycalvar");
            IMatrix expYValvar = result.GetMatrix("expyvalvar");

            // The extra validation and variance matrices are optional. Only the four tested here
            // are required.
            if (predYcal != null && predYvalid != null && yMeasured != null && yReference != null)
            {
                plot101 = new CustomScatterPlot();
                plot101.Initialize(app);
                plot101.SetXAxisText("Reference Y");
                plot101.SetYAxisText("Predicted Y");
                plot101.SetPlotTitle("Predicted vs. Reference");
                plot101.SetScoresMatrix(result.GetMatrix("scores"));
                plot101.SetMatrixPredictedvsMeasured(yMeasured, yReference, predYcal, predYvalid, valY, valY2, expYCalvar, expYValvar);
                plot101.SetOptimalPC(optimalPC);
                plot101.MoveToOptimalPC();
                plot101.EnableRegressionLine();
                plot101.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot101.SetSampleOutliers(samOutlierList);
                plot101.EnableSampleGrouping();
                AddResultContextMenu(plot101);

                AllowCreateRowRange(plot101);

                sampleLinker.AddControl(plot101);
            }

            // Also a local that hides the field of the same name.
            CustomLinePlot plot102 = null;
            IMatrix beta = result.GetMatrix("beta");
            if (beta != null)
            {
                plot102 = new CustomLinePlot();
                plot102.Initialize(app);
                plot102.SetMatrixRegCoEff(beta, markSigList);
                plot102.SetSelectionType(SelectionType.Line);
                plot102.SetOptimalPC(optimalPC);
                plot102.MoveToOptimalPC();
                plot102.SetYAxisText("Regression Coefficients (B)");
                plot102.SetPlotTitle("Regression coefficients");
                plot102.SetHelpLocation("Principal Components Regression", "plots.htm");
                plot102.MoveToOptimalPC();
                plot102.SetVariableOutliers(varOutlierList);
                plot102.SetUncertaintyLimitMatrix(uncertLimMatrix);
                plot102.MarkSignificantXVars();

                if (uncertLimMatrix != null)
                {
                    plot102.ChangePlotType(2);
                    plot102.ShowUncertaintyLimit(true);
                }

                AddResultContextMenu(plot102);

                variableLinker.AddControl(plot102);
            }


            // Each slot is filled only if its plot was built.
            if (plot101 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 0, plot101);
            }
            if (plot102 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 1, plot102);
            }
            return true;
        }

        /// <summary>
        /// Sub-views match the order of the Residuals menu entries. Views 1, 10 and 11 fill a
        /// multi-slot tab; the rest replace the active control. Returns false only for an unknown
        /// sub-view.
        /// </summary>
        bool Residuals(int subOption)
        {
            // plot115 is shared by cases 2, 4, 10 and 11, and each of them starts from the null
            // set here.
            IMatrix yTest = null;
            IMatrix studtRes = null;
            CustomScatterPlot plot115 = null;

            // The case numbers are the Residuals sub-views: 1 is the Q-residual overview, 2 to 9
            // the General entries, 10 Outliers and 11 Patterns.
            switch (subOption)
            {

                // Residuals and Influence
                case 1:
                    // Case 1 fills four slots: influence, Q-residual against T², T² per sample and
                    // Q-residual per sample.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.PlotMatrix);

                    IMatrix extVarHotT2Sam = result.GetMatrix("sampleleverage");
                    IMatrix resxsamples = result.GetMatrix("resxcalsamp");
                    IMatrix expxsamples = result.GetMatrix("expxcalsamp");
                    IMatrix resysamples = result.GetMatrix("resycalsamp");
                    IMatrix expysamples = result.GetMatrix("expycalsamp");
                    IMatrix ellipseLimQ = result.GetMatrix("hotellingt2lim");
                    IMatrix qreslim = result.GetMatrix("qreslim");
                    // The limit keeps columns 2 to the last column. Only SVD models hold "qreslim";
                    // without it the plots go without the Q-residual limit.
                    IMatrix ellipseQ = qreslim == null ? null : new MatrixTransWrapper(qreslim, null, "2-" + qreslim.GetSize(1));

                    IMatrix expxvalsamples = result.GetMatrix("expxvalsamp");
                    IMatrix resxvalsamples = result.GetMatrix("resxvalsamp");
                    IMatrix resyvalsamples = result.GetMatrix("resyvalsamp");
                    IMatrix expyvalsamples = result.GetMatrix("expyvalsamp");

                    CustomScatterPlot plot111 = null;
                    // resxsamples and expxsamples are tested twice. The validation matrices
                    // fetched above are not required.
                    if (extVarHotT2Sam != null && resxsamples != null && expxsamples != null && resysamples != null && expysamples != null && resxsamples != null && expxsamples != null)
                    {
                        plot111 = new CustomScatterPlot();
                        plot111.Initialize(app);

                        // Each wrapper keeps columns 2 to the last, as in the sample outlier view.
                        // With 8 columns the range is "2-8".
                        IMatrix resXCalSampTrans = new MatrixTransWrapper(resxsamples, null, String.Format("2-{0}", resxsamples.GetSize(1)));
                        IMatrix expXCalSampTrans = new MatrixTransWrapper(expxsamples, null, "2-" + expxsamples.GetSize(1));
                        IMatrix resYCalSampTrans = new MatrixTransWrapper(resysamples, null, String.Format("2-{0}", resysamples.GetSize(1)));
                        IMatrix expYCalSampTrans = new MatrixTransWrapper(expysamples, null, "2-" + expysamples.GetSize(1));

                        plot111.SetXAxisText("Leverage");
                        plot111.SetYAxisText("Residual X-variance");

                        plot111.SetMatrixInfluenceXYHotT2AndQResLimit(extVarHotT2Sam, resXCalSampTrans, expXCalSampTrans, resYCalSampTrans, expYCalSampTrans, ellipseLimQ, ellipseQ);
                        plot111.SetOptimalPC(optimalPC);
                        plot111.DisableCreateRange();
                        plot111.SetPlotTitle("Influence");
                        plot111.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        plot111.SetSampleOutliers(samOutlierList);
                        plot111.EnableSampleGrouping();
                        plot111.MoveToOptimalPC();
                        AddResultContextMenu(plot111);

                        sampleLinker.AddControl(plot111);
                    }

                    // This part reads "qresxcalsamp", while the influence plot above used
                    // "resxcalsamp".
                    IMatrix resXCalSamples = result.GetMatrix("qresxcalsamp");
                    IMatrix hotellingVals = result.GetMatrix("hotellingt2");
                    CustomScatterPlot plot113src2 = null;
                    if (hotellingVals != null && resXCalSamples != null)
                    {
                        plot113src2 = new CustomScatterPlot();
                        plot113src2.Initialize(app);
                        plot113src2.SetXAxisText("Hotelling T²");
                        plot113src2.SetYAxisText("Q-residual");
                        // ellipseQ may be null when "qreslim" is absent, and the plot is still
                        // built.
                        plot113src2.SetMatrixInlierVsHotellingT2(new MatrixTransWrapper(resXCalSamples, null, "2-" + resXCalSamples.GetSize(1)), ellipseQ, hotellingVals, ellipseLimQ);
                        plot113src2.SetOptimalPC(optimalPC);
                        plot113src2.DisableCreateRange();
                        plot113src2.SetPlotTitle("Influence");
                        plot113src2.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        plot113src2.SetSampleOutliers(samOutlierList);
                        plot113src2.EnableSampleGrouping();
                        plot113src2.MoveToOptimalPC();
                        AddResultContextMenu(plot113src2);

                        sampleLinker.AddControl(plot113src2);
                    }

                    // The same matrix as ellipseLimQ above, fetched again.
                    IMatrix hotT2Lim = result.GetMatrix("hotellingt2lim");
                    CustomLinePlot plot113 = null;
                    if (hotellingVals != null && hotT2Lim != null)
                    {
                        plot113 = new CustomLinePlot();
                        plot113.Initialize(app);

                        plot113.SetXAxisText("Samples");
                        // The T² values are transposed, while the limit is passed as stored.
                        plot113.SetMatrixPCAHotellingT2(new MatrixTransWrapper(hotellingVals), hotT2Lim);
                        plot113.SetSelectionType(SelectionType.Line);
                        plot113.SetPlotTitle("Hotelling T² Statistics");
                        plot113.SetOptimalPC(optimalPC);
                        plot113.DisableCreateRange();
                        plot113.SetYAxisText("Hotelling T² Statistics");
                        plot113.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        plot113.SetSampleOutliers(samOutlierList);
                        plot113.MoveToOptimalPC();
                        AddResultContextMenu(plot113);

                        sampleLinker.AddControl(plot113);
                    }

                    CustomLinePlot plot114 = null;
                    if (resXCalSamples != null)
                    {
                        plot114 = new CustomLinePlot();
                        plot114.Initialize(app);

                        plot114.SetXAxisText("Samples");
                        // Only "qresxcalsamp" is required here. The limit may be null.
                        plot114.SetMatrixQResidualLimit(new MatrixTransWrapper(resXCalSamples, null, "2-" + resXCalSamples.GetSize(1), true), ellipseQ);
                        plot114.SetSelectionType(SelectionType.Line);
                        plot114.SetPlotTitle("Q-residuals");
                        plot114.SetOptimalPC(optimalPC);
                        plot114.DisableCreateRange();
                        plot114.SetYAxisText("X-Variance");
                        plot114.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        plot114.SetSampleOutliers(samOutlierList);
                        plot114.MoveToOptimalPC();
                        AddResultContextMenu(plot114);

                        sampleLinker.AddControl(plot114);
                    }

                    // A slot stays empty when its plot could not be built.
                    if (plot111 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot111);
                    }
                    if (plot113src2 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot113src2);
                    }
                    if (plot113 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 2, plot113);
                    }
                    if (plot114 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 3, plot114);
                    }



                    break;
                // Y Residuals vs. Predicted Y
                case 2:
                    // Despite its name, yTest holds the calibration predictions here, paired with
                    // the validation predictions.
                    yTest = result.GetMatrix("ypredcal");
                    IMatrix yPred = result.GetMatrix("ypredval");
                    IMatrix YRes = result.GetMatrix("yresiduals");
                    IMatrix studentizedYRes = result.GetMatrix("studtresiduals");
                    if (yTest != null && yPred != null && YRes != null && studentizedYRes != null)
                    {
                        plot115 = new CustomScatterPlot();
                        plot115.Initialize(app);

                        plot115.SetScoresMatrix(result.GetMatrix("scores"));
                        // The arguments go in this order: calibration predictions, validation
                        // predictions, studentized residuals, then plain residuals.
                        plot115.SetMatrixyResvsyPred(yTest, yPred, studentizedYRes, YRes);
                        plot115.SetOptimalPC(optimalPC);
                        plot115.SetXAxisText("Predicted Y");
                        plot115.SetYAxisText("Y-residuals");
                        plot115.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot115.SetSampleOutliers(samOutlierList);
                        plot115.EnableSampleGrouping();
                        plot115.MoveToOptimalPC();
                        AddResultContextMenu(plot115);

                        sampleLinker.AddControl(plot115);
                    }
                    if (plot115 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot115);
                    }
                    break;
                // Normal Probability Y-residuals
                case 3:
                    // A normal probability plot of the Y residuals, with the studentized residuals
                    // passed alongside.
                    IMatrix ycal = result.GetMatrix("yresiduals");
                    IMatrix studtRes2 = result.GetMatrix("studtresiduals");
                    CustomCNDPlot plot117 = null;
                    if (ycal != null && studtRes2 != null)
                    {
                        plot117 = new CustomCNDPlot();
                        plot117.Initialize(app);

                        plot117.SetScoresMatrix(result.GetMatrix("scores"));
                        plot117.SetMatrixPatterns(ycal, studtRes2);
                        plot117.DisableRegressionLine();
                        plot117.SetPlotTitle("Y-residuals");
                        plot117.SetOptimalPC(optimalPC);
                        plot117.DisableCreateRange();
                        plot117.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot117.SetSampleOutliers(samOutlierList);
                        plot117.EnableSampleGrouping();
                        plot117.MoveToOptimalPC();
                        AddResultContextMenu(plot117);

                        sampleLinker.AddControl(plot117);

                        app.GetWorkspace().ReplaceActiveControl(plot117);
                    }
                    break;
                // Y Residuals and Scores
                case 4:

                    IMatrix yres = result.GetMatrix("yresiduals");
                    IMatrix ystudtres = result.GetMatrix("studtresiduals");

                    if (scores != null && yres != null && ystudtres != null)
                    {
                        plot115 = new CustomScatterPlot();
                        plot115.Initialize(app);

                        plot115.SetScoresMatrix(result.GetMatrix("scores"));

                        // The cached scores are checked as well, because this plot draws the
                        // residuals against them.
                        plot115.SetMatrixyResvsScores(scores, yres, ystudtres);
                        plot115.SetOptimalPC(optimalPC);
                        plot115.SetYAxisText("Y-residuals");
                        plot115.SetPlotTitle("Y-residuals vs. Scores");
                        plot115.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot115.SetSampleOutliers(samOutlierList);
                        plot115.EnableSampleGrouping();
                        plot115.MoveToOptimalPC();
                        AddResultContextMenu(plot115);

                        sampleLinker.AddControl(plot115);

                        app.GetWorkspace().ReplaceActiveControl(plot115);
                    }
                    break;

                // Residuals and influence
                case 5:

                    IMatrix extVarHotT2Sam2 = result.GetMatrix("sampleleverage");
                    IMatrix resxsamples2 = result.GetMatrix("resxcalsamp");
                    IMatrix expxsamples2 = result.GetMatrix("expxcalsamp");
                    IMatrix resysamples2 = result.GetMatrix("resycalsamp");
                    IMatrix expysamples2 = result.GetMatrix("expycalsamp");

                    // GetSize runs before the null check, so a missing matrix throws here. The
                    // wrappers are never null, so the test below reduces to "sampleleverage".
                    IMatrix resXCalSampTrans2 = new MatrixTransWrapper(resxsamples2, null, "2-" + resxsamples2.GetSize(1));
                    IMatrix expXCalSampTrans2 = new MatrixTransWrapper(expxsamples2, null, "2-" + expxsamples2.GetSize(1));
                    IMatrix resYCalSampTrans2 = new MatrixTransWrapper(resysamples2, null, "2-" + resysamples2.GetSize(1));
                    IMatrix expYCalSampTrans2 = new MatrixTransWrapper(expysamples2, null, "2-" + expysamples2.GetSize(1));


                    // Cleared so that a 3D plot from an earlier view is not shown when this one
                    // cannot be built.
                    this.plot32 = null;

                    if (extVarHotT2Sam2 != null && resXCalSampTrans2 != null && expXCalSampTrans2 != null && resYCalSampTrans2 != null && expYCalSampTrans2 != null)
                    {
                        plot32 = new Custom3DScatterPlot();
                        CustomScatterPlot infPlt2 = new CustomScatterPlot();
                        infPlt2.Initialize(app);
                        infPlt2.SetScoresMatrix(result.GetMatrix("scores"));
                        infPlt2.SetMatrixXYInfluence(extVarHotT2Sam2, resXCalSampTrans2, expXCalSampTrans2);
                        infPlt2.SetOptimalPC(optimalPC);
                        infPlt2.SetSampleOutliers(samOutlierList);
                        infPlt2.EnableSampleGrouping();
                        AddResultContextMenu(infPlt2);

                        sampleLinker.AddControl(infPlt2);

                        plot32.Initialize(app);
                        plot32.SetOptimalPC(optimalPC);
                        plot32.SetInfluencePlot(infPlt2, extVarHotT2Sam2, resXCalSampTrans2, resYCalSampTrans2, expXCalSampTrans2, expYCalSampTrans2);
                        plot32.DisableCreateRange();
                        plot32.SetPlotTitle("Influence");
                        plot32.SetHelpLocation("Principal Components Regression", "plots.htm");
                        AddResultContextMenu(plot32);
                        plot32.SelectXVariable();
                    }

                    // If the plot could not be built, plot32 is null after the clear above, and
                    // nothing replaces the active control.
                    if (plot32 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot32);
                    }
                    break;

                // Variance per sample
                case 6:
                    // Case 6 builds the same per-sample variance list as the sample outlier view,
                    // but only after its null checks pass.
                    IMatrix expxCalSamp = result.GetMatrix("expxcalsamp");
                    IMatrix resxCalSamp = result.GetMatrix("resxcalsamp");
                    IMatrix resxValSamp = result.GetMatrix("resxvalsamp");
                    IMatrix expxVarSamp = result.GetMatrix("expxvalsamp");
                    IMatrix expyCalSamp = result.GetMatrix("expycalsamp");
                    IMatrix resyCalSamp = result.GetMatrix("resycalsamp");
                    // Only this matrix is pre-transposed before being wrapped again with the
                    // column range below.
                    IMatrix resyValSamp = new MatrixTransWrapper(result.GetMatrix("resyvalsamp"));
                    IMatrix expyValSamp = result.GetMatrix("expyvalsamp");
                    // resyValSamp is a wrapper, so it always passes this test.
                    if (resxCalSamp != null && resxValSamp != null && expxCalSamp != null && expxVarSamp != null && resyCalSamp != null && resyValSamp != null && expyCalSamp != null && expyValSamp != null)
                    {
                        CustomLinePlot plot118 = new CustomLinePlot();
                        plot118.Initialize(app);

                        // The order matches the list in SampleOutliers: X residual calibration and
                        // validation, X explained calibration and validation, then the same four
                        // for Y.
                        List<IMatrix> valCalMatC = new List<IMatrix>();
                        valCalMatC.Add(new MatrixTransWrapper(resxCalSamp, null, "2-" + resxCalSamp.GetSize(1), true));
                        valCalMatC.Add(new MatrixTransWrapper(resxValSamp, null, "2-" + resxValSamp.GetSize(1), true));
                        valCalMatC.Add(new MatrixTransWrapper(expxCalSamp, null, "2-" + expxCalSamp.GetSize(1), true));
                        valCalMatC.Add(new MatrixTransWrapper(expxVarSamp, null, "2-" + expxVarSamp.GetSize(1), true));
                        valCalMatC.Add(new MatrixTransWrapper(resyCalSamp, null, "2-" + resyCalSamp.GetSize(1), true));
                        valCalMatC.Add(new MatrixTransWrapper(resyValSamp, null, "2-" + resyValSamp.GetSize(1), true));
                        valCalMatC.Add(new MatrixTransWrapper(expyCalSamp, null, "2-" + expyCalSamp.GetSize(1), true));
                        valCalMatC.Add(new MatrixTransWrapper(expyValSamp, null, "2-" + expyValSamp.GetSize(1), true));

                        plot118.SetScoresMatrix(result.GetMatrix("scores"));
                        // Selector 1 picks the X entries, which is why the axis reads X-Variance.
                        plot118.SetMatrixXYResExpSamp(valCalMatC, 1);
                        plot118.SetSelectionType(SelectionType.Line);
                        plot118.SetOptimalPC(optimalPC);
                        plot118.DisableCreateRange();
                        plot118.SetXAxisText("Samples");
                        plot118.SetYAxisText("X-Variance");
                        plot118.SetPlotTitle("Residual Sample Variance");
                        plot118.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot118.SetSampleOutliers(samOutlierList);
                        plot118.MoveToOptimalPC();
                        AddResultContextMenu(plot118);

                        sampleLinker.AddControl(plot118);

                        if (plot118 != null)
                        {
                            app.GetWorkspace().ReplaceActiveControl(plot118);
                        }
                    }
                    break;

                // X-Residuals
                case 7:
                    IMatrix residualXtransp = result.GetMatrix("xresiduals");
                    IMatrix YRes2 = result.GetMatrix("yresiduals");
                    IMatrix studentizedYRes2 = result.GetMatrix("studtresiduals");
                    CustomLinePlot plot119 = null;
                    if (residualXtransp != null && YRes2 != null && studentizedYRes2 != null)
                    {
                        plot119 = new CustomLinePlot();
                        plot119.Initialize(app);
                        // Case 7 sets SingleXResidual and passes 1 as the last argument with a
                        // Samples axis. Case 8 sets SingleYResidual, passes 0 and uses a Variables
                        // axis.
                        plot119.plotType = CustomLinePlot.PlotType.SingleXResidual;

                        plot119.SetScoresMatrix(result.GetMatrix("scores"));
                        plot119.SetMatrixResidualsXY(residualXtransp, YRes2, studentizedYRes2, 1);
                        plot119.SetSelectionType(SelectionType.Line);
                        plot119.SetOptimalPC(optimalPC);
                        plot119.SetXAxisText("Samples");
                        plot119.SetYAxisText("X-residuals");
                        plot119.MoveToOptimalPC();
                        plot119.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot119.SetSampleOutliers(samOutlierList);
                        plot119.MoveToOptimalPC();
                        AddResultContextMenu(plot119);

                        sampleLinker.AddControl(plot119);
                    }

                    if (plot119 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot119);
                    }
                    break;

                // Y-Residuals
                case 8:

                    IMatrix xResiduals = result.GetMatrix("xresiduals");
                    IMatrix YRes3 = result.GetMatrix("yresiduals");
                    IMatrix studentizedYRes3 = result.GetMatrix("studtresiduals");
                    CustomLinePlot plot120 = null;
                    if (xResiduals != null && YRes3 != null && studentizedYRes3 != null)
                    {
                        plot120 = new CustomLinePlot();
                        plot120.Initialize(app);
                        plot120.plotType = CustomLinePlot.PlotType.SingleYResidual;

                        plot120.SetXAxisText("Variables");
                        plot120.SetMatrixResidualsXY(xResiduals, YRes3, studentizedYRes3, 0);
                        plot120.SetSelectionType(SelectionType.Line);
                        plot120.SetOptimalPC(optimalPC);
                        plot120.SetYAxisText("X-residuals");
                        plot120.MoveToOptimalPC();
                        plot120.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot120.SetVariableOutliers(varOutlierList);
                        AddResultContextMenu(plot120);

                        // This plot is linked by variable, not by sample.
                        variableLinker.AddControl(plot120);
                    }

                    if (plot120 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot120);
                    }
                    break;

                // Sample and Variable Residuals
                case 9:
                    IMatrix residualXtransp2 = result.GetMatrix("xresiduals");
                    IMatrix YRes4 = result.GetMatrix("yresiduals");
                    IMatrix studentizedYRes4 = result.GetMatrix("studtresiduals");
                    CustomSurfacePlot plot121 = null;
                    if (residualXtransp2 != null && YRes4 != null && studentizedYRes4 != null)
                    {
                        plot121 = new CustomSurfacePlot();
                        plot121.Initialize(app);

                        // The surface takes the X residuals, Y residuals and studentized residuals
                        // together, and it is not linked.
                        plot121.SetSampleAndVariableResiduals(residualXtransp2, YRes4, studentizedYRes4);
                        plot121.SetOptimalPC(optimalPC);
                        plot121.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot121.MoveToOptimalPC();
                        AddResultContextMenu(plot121);
                    }

                    if (plot121 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot121);
                    }
                    break;

                // Influence and Q-Residuals
                case 10:
                    // Case 10 stacks the 3D influence plot above the Y residuals against predicted
                    // Y.
                    this.app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
                    this.app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

                    this.plot32 = null;

                    // x-leverage vs x-residuals
                    IMatrix expxCalSamp4 = result.GetMatrix("expxcalsamp") != null ? new MatrixTransWrapper(result.GetMatrix("expxcalsamp")) : null;
                    IMatrix resxCalSamp4 = result.GetMatrix("resxcalsamp");
                    IMatrix expyCalSamp4 = result.GetMatrix("expycalsamp") != null ? new MatrixTransWrapper(result.GetMatrix("expycalsamp")) : null;
                    IMatrix resyCalSamp4 = result.GetMatrix("resycalsamp") != null ? new MatrixTransWrapper(result.GetMatrix("resycalsamp")) : null;

                    IMatrix extVarHotT2Sam4 = result.GetMatrix("sampleleverage");
                    this.plot32 = null;

                    // "sampleleverage" is not part of this test and may reach the plots as null.
                    if (expxCalSamp4 != null && resxCalSamp4 != null && expyCalSamp4 != null && resyCalSamp4 != null)
                    {
                        this.plot32 = new Custom3DScatterPlot();
                        CustomScatterPlot infPlt4 = new CustomScatterPlot();
                        infPlt4.Initialize(app);
                        infPlt4.SetScoresMatrix(result.GetMatrix("scores"));
                        infPlt4.SetMatrixXYInfluence(extVarHotT2Sam4, resxCalSamp4, expxCalSamp4);
                        infPlt4.SetOptimalPC(optimalPC);
                        infPlt4.SetSampleOutliers(samOutlierList);
                        infPlt4.EnableSampleGrouping();
                        AddResultContextMenu(infPlt4);

                        sampleLinker.AddControl(infPlt4);

                        this.plot32.Initialize(app);
                        this.plot32.SetOptimalPC(optimalPC);
                        this.plot32.SetInfluencePlot(infPlt4, extVarHotT2Sam4, resxCalSamp4, resyCalSamp4, expxCalSamp4, expyCalSamp4);
                        this.plot32.DisableCreateRange();
                        plot32.SetHelpLocation("Principal Components Regression", "plots.htm");
                        this.plot32.SetPlotTitle("Influence");
                        AddResultContextMenu(plot32);
                    }

                    // y residuals vs y predicted
                    IMatrix predYCal5 = result.GetMatrix("ypredcal");
                    IMatrix valY5 = result.GetMatrix("ypredval");
                    IMatrix studtRes5 = result.GetMatrix("studtresiduals");
                    IMatrix Yres5 = result.GetMatrix("yresiduals");
                    plot115 = null;
                    if (predYCal5 != null && valY5 != null && Yres5 != null && studtRes5 != null)
                    {
                        plot115 = new CustomScatterPlot();
                        plot115.Initialize(app);

                        plot115.SetScoresMatrix(result.GetMatrix("scores"));
                        plot115.SetMatrixyResvsyPred(predYCal5, valY5, studtRes5, Yres5);
                        plot115.SetOptimalPC(optimalPC);
                        plot115.SetPlotTitle("Y-residuals vs. Predicted Y");
                        plot115.SetXAxisText("Predicted Y");
                        plot115.SetYAxisText("Y-residuals");
                        plot115.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot115.SetSampleOutliers(samOutlierList);
                        plot115.MoveToOptimalPC();
                        plot115.EnableSampleGrouping();
                        AddResultContextMenu(plot115);

                        sampleLinker.AddControl(plot115);
                    }

                    // Slot 0 gets plot32 and slot 1 the residual scatter.
                    if (plot32 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 0, plot32);
                    }
                    if (plot115 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 1, plot115);
                    }
                    break;

                // Normal Probability Y-residuals and Y-Residuals vs. Scores
                case 11:
                    // Case 11 stacks the normal probability plot above the residuals against
                    // scores.
                    this.app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
                    this.app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);

                    // Despite its name, this holds the plain Y residuals. The studentized
                    // residuals are in studtRes3.
                    studtRes = result.GetMatrix("yresiduals");
                    IMatrix studtRes3 = result.GetMatrix("studtresiduals");
                    CustomCNDPlot plot122 = null;
                    if (studtRes != null && studtRes3 != null)
                    {
                        plot122 = new CustomCNDPlot();
                        plot122.Initialize(app);

                        plot122.SetScoresMatrix(result.GetMatrix("scores"));
                        plot122.SetMatrixPatterns(studtRes, studtRes3);
                        plot122.SetOptimalPC(optimalPC);
                        plot122.DisableRegressionLine();
                        plot122.DisableCreateRange();
                        plot122.SetPlotTitle("Y-residuals");
                        plot122.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot122.MoveToOptimalPC();
                        plot122.SetSampleOutliers(samOutlierList);
                        plot122.EnableSampleGrouping();
                        AddResultContextMenu(plot122);

                        sampleLinker.AddControl(plot122);
                    }


                    // This plot needs the cached scores as well; the probability plot above does
                    // not.
                    if (scores != null && studtRes != null && studtRes3 != null)
                    {
                        plot115 = new CustomScatterPlot();
                        plot115.Initialize(app);

                        plot115.SetScoresMatrix(result.GetMatrix("scores"));
                        plot115.SetMatrixyResvsScores(scores, studtRes, studtRes3);
                        plot115.SetOptimalPC(optimalPC);
                        plot115.SetYAxisText("Y-residuals");
                        plot115.SetPlotTitle("Y-residuals vs. Scores");
                        plot115.SetHelpLocation("Principal Components Regression", "plots.htm");
                        plot115.MoveToOptimalPC();
                        plot115.SetSampleOutliers(samOutlierList);
                        plot115.EnableSampleGrouping();
                        AddResultContextMenu(plot115);

                        sampleLinker.AddControl(plot115);
                    }

                    if (plot122 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 0, plot122);
                    }

                    if (plot115 != null)
                    {
                        this.app.GetWorkspace().AddControl(tabIndex, 1, plot115);
                    }
                    break;

                // Only an unknown sub-view returns false. The others return true whether or not
                // they drew anything.
                default:
                    return false;
            }
            return true;
        }

        bool Leverage(int subOption)
        {
            CustomLinePlot plot151 = null;
            FlexSurfacePlot plot152 = null;
            // Sub-view 1 is a line per sample and sub-view 2 a matrix view of the same
            // "sampleleverage".
            if (subOption == 1)
            {
                IMatrix extVarHotT2Sam = result.GetMatrix("sampleleverage");
                if (extVarHotT2Sam != null)
                {
                    plot151 = new CustomLinePlot();
                    plot151.Initialize(app);
                    plot151.SetXAxisText("Samples");
                    plot151.SetYAxisText("Leverage");
                    plot151.SetPlotTitle("Leverage");
                    plot151.SetScoresMatrix(result.GetMatrix("scores"));
                    // The leverage line gets the transposed matrix. The matrix view below gets it
                    // as stored.
                    plot151.SetMatrixPCALeverage(new MatrixTransWrapper(extVarHotT2Sam));
                    plot151.SetSelectionType(SelectionType.Line);
                    plot151.SetOptimalPC(optimalPC);
                    plot151.DisableCreateRange();
                    plot151.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot151.MoveToOptimalPC();
                    plot151.SetSampleOutliers(samOutlierList);
                    AddResultContextMenu(plot151);

                    sampleLinker.AddControl(plot151);
                }
                // Selects the tab first, then replaces its active control.
                if (plot151 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot151);
                }
            }
            else if (subOption == 2)
            {
                IMatrix extVarHotT2Sam = result.GetMatrix("sampleleverage");
                if (extVarHotT2Sam != null)
                {
                    plot152 = new FlexSurfacePlot();
                    plot152.Initialize(app);
                    plot152.SetMatrix(extVarHotT2Sam);
                    plot152.SetOptimalPC(optimalPC);
                    plot152.SetPlotTitle("Leverage");
                    plot152.DisableCreateRange();
                    plot152.SetMatrixPlotType();
                    plot152.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot152.MoveToOptimalPC();
                    AddResultContextMenu(plot152);
                }
                if (plot152 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot152);
                }
            }
            return true;
        }

        bool HotellingT2(int subOption)
        {
            // Mirrors Leverage: sub-view 1 is a line with the T² limit and sub-view 2 a matrix
            // view without it.
            CustomLinePlot plot161 = null;
            FlexSurfacePlot plot162 = null;

            if (subOption == 1)
            {
                IMatrix hotellingVals = result.GetMatrix("hotellingt2");
                IMatrix hotT2Lim = result.GetMatrix("hotellingt2lim");
                if (hotellingVals != null && hotT2Lim != null)
                {
                    plot161 = new CustomLinePlot();
                    plot161.Initialize(app);

                    plot161.SetXAxisText("Samples");
                    plot161.SetScoresMatrix(result.GetMatrix("scores"));
                    // The values are transposed, the limit is not.
                    plot161.SetMatrixPCAHotellingT2(new MatrixTransWrapper(hotellingVals), hotT2Lim);
                    plot161.SetSelectionType(SelectionType.Line);
                    plot161.SetOptimalPC(optimalPC);
                    plot161.DisableCreateRange();
                    plot161.SetYAxisText("Hotelling T² Statistics");
                    plot161.SetPlotTitle("Hotelling T² Statistics");
                    plot161.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot161.MoveToOptimalPC();
                    plot161.SetSampleOutliers(samOutlierList);
                    AddResultContextMenu(plot161);

                    sampleLinker.AddControl(plot161);
                }
                if (plot161 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot161);
                }
            }
            else if (subOption == 2)
            {
                IMatrix hotellingVals = result.GetMatrix("hotellingt2");
                if (hotellingVals != null)
                {
                    plot162 = new FlexSurfacePlot();
                    plot162.Initialize(app);

                    plot162.SetMatrix(hotellingVals);
                    plot162.SetPlotTitle("Hotelling T² Statistics");
                    plot162.SetOptimalPC(optimalPC);
                    plot162.DisableCreateRange();
                    plot162.SetMatrixPlotType();
                    plot162.SetHelpLocation("Principal Components Regression", "plots.htm");
                    plot162.MoveToOptimalPC();
                    AddResultContextMenu(plot162);
                }
                if (plot162 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot162);
                }
            }
            // Returns true for every sub-view.
            return true;
        }

        /// <summary>
        /// Asks the user for two X variables and one Y in a dialog, then shows the surface and its
        /// numbers. Returns false when X, "beta", a positive "maxpcs" or a positive optimal PC is
        /// missing. Returns true when the dialog is cancelled.
        /// </summary>
        bool ResponseSurface()
        {
            IMatrix xmat = result.GetMatrix("x");
            IMatrix ymat = result.GetMatrix("y");
            IMatrix betamat = result.GetMatrix("beta");
            IMatrix outputmat = null;
            // A missing or empty "maxpcs" leaves pc at 0, which fails the check below.
            string maxpcs = result.GetMetadata("maxpcs");
            int pc = 0;
            if (maxpcs != null && maxpcs != string.Empty)
            {
                // A non-integer string throws here. SetActiveView swallows the exception for
                // option 14.
                pc = Convert.ToInt32(maxpcs);
            }

            // An optimal PC of 0 is raised to 1, and the change persists for later views. A value
            // of -1, meaning "optPC" was missing, still fails the check below.
            if (optimalPC == 0)
            {
                optimalPC = 1;
            }

            // For example, a "maxpcs" of "5" and an "optPC" of "0" give pc 5 and optimalPC 1,
            // which pass. A missing "optPC" leaves -1, and the method returns false.
            if (xmat != null && betamat != null && pc > 0 && optimalPC > 0)
            {
                // Keep-outs are removed from both X and Y before they reach the form. "y" must
                // exist once X and "beta" do.
                xmat = xmat.GetMatrixWithoutKeepouts();
                ymat = ymat.GetMatrixWithoutKeepouts();
                // The form gets X and Y without keep-outs, the coefficients, the maximum PC and
                // the optimal PC. Its output and variable choices are read back only after
                // ShowDialog.
                frmResponseSurface frm = new frmResponseSurface(this.app);
                frm.rawXMatrix = xmat;
                frm.rawYMatrix = ymat;
                frm.betaMatrix = betamat;
                frm.maxPC = pc;
                frm.optPC = optimalPC;
                // ShowDialog blocks until the form closes. Any result other than OK leaves
                // outputmat null.
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    outputmat = frm.outputMatrix;
                }
                if (outputmat != null)
                {
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SingleFull);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Vertical);
                    // The surface and the numeric response go into slots 0 and 1 of a vertical
                    // two-slot layout.
                    CustomSurfacePlot plotSurface = new CustomSurfacePlot();
                    plotSurface.Initialize(app);
                    // The variable numbers from the form are passed one lower, so a form value of
                    // 1 becomes index 0.
                    plotSurface.SetPLSResponseMatrix(outputmat, xmat, frm.nx1 - 1, frm.nx2 - 1, new string[] { frm.x1VarName, frm.x2VarName, frm.yVarName });
                    plotSurface.SetSelectionModes(false, false, false);
                    plotSurface.SetPlotTitle("Response Surface");
                    plotSurface.SetXAxisText(frm.x1VarName);
                    plotSurface.SetYAxisText(frm.x2VarName);
                    plotSurface.SetOptimalPC(optimalPC);
                    plotSurface.ShowLegend(true);
                    plotSurface.SetHelpLocation("Principal Components Regression", "plots.htm");
                    AddResultContextMenu(plotSurface);

                    // The same outputmat feeds this numeric view and the surface above.
                    FlexLinePlot plotResponseLines = new FlexLinePlot();
                    plotResponseLines.Initialize(app);
                    plotResponseLines.SetMatrix(outputmat);
                    plotResponseLines.SetPlotTitle("Response");
                    plotResponseLines.SwitchToNumericalMode();
                    plotResponseLines.DisableGraphicalView();
                    plotResponseLines.SetHelpLocation("Principal Components Regression", "plots.htm");
                    AddResultContextMenu(plotResponseLines);

                    // Both plots were just created, so this test always passes and true is
                    // returned here.
                    if (plotSurface != null && plotResponseLines != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plotSurface);
                        app.GetWorkspace().AddControl(tabIndex, 1, plotResponseLines);
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
            
            return true;
        }

        private IMatrix TransposeMatrix(IMatrix mat)
        {
            return new MatrixTransWrapper(mat);
        }



        #region Notify

        /// <summary>
        /// Fixed text, unlike GetName, which depends on the runtime type.
        /// </summary>
        public string GetShortName()
        {
            return "PCRViewer";
        }

        public string GetDescription()
        {
            return "Viewer to show PCR models";
        }

        public string GetMenuText()
        {
            return null;
        }

        public string GetHintText()
        {
            return null;
        }

        /// <summary>
        /// Must run before SetResult, which calls app.GetPlotLinker, and before any view is built.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// Releases only the plots held in fields. After this call, RemoveMenu returns at once
        /// because app is null.
        /// </summary>
        public void Terminate()
        {
            // With app null, GetCurrentTabIndex returns -1, so a later SetActiveView returns false
            // before any builder touches app.
            app = null;
            result = null;
            // Each field is checked for null before its Terminate call. Plots built into locals
            // are not reached here.
            if (plot1 != null)
            {
                plot1.Terminate();
            }
            if (plot101 != null)
            {
                plot101.Terminate();
            }
            if (plot102 != null)
            {
                plot102.Terminate();
            }
            if (plot12ex != null)
            {
                plot12ex.Terminate();
            }
            if (plot2 != null)
            {
                plot2.Terminate();
            }
            if (plot21 != null)
            {
                plot21.Terminate();
            }
            if (plot22 != null)
            {
                plot22.Terminate();
            }
            if (plot23 != null)
            {
                plot23.Terminate();
            }
            if (plot3 != null)
            {
                plot3.Terminate();
            }
            if (plot31 != null)
            {
                plot31.Terminate();
            }
            if (plot32 != null)
            {
                plot32.Terminate();
            }
            if (plot33 != null)
            {
                plot33.Terminate();
            }
            if (plot34 != null)
            {
                plot34.Terminate();
            }
            if (plot4 != null)
            {
                plot4.Terminate();
            }
            if (plot80 != null)
            {
                plot80.Terminate();
            }
            if (plot81 != null)
            {
                plot81.Terminate();
            }
            if (plot82 != null)
            {
                plot82.Terminate();
            }
            if (plot83 != null)
            {
                plot83.Terminate();
            }
            if (plot84 != null)
            {
                plot84.Terminate();
            }
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return null;
        }

        /// <summary>
        /// The parameters are ignored, and activation always succeeds.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
        #endregion

        #region ResultContextMenu

        private void AddResultContextMenu(CustomDOEGrid plot)
        {
            // A grid without a context menu gets no result submenu.
            ContextMenuStrip contextMenu = plot.GetContextMenu();
            if (contextMenu != null)
            {
                // Grids get the submenu at the top of their context menu, with no separator under
                // it.
                ToolStripMenuItem resultMenu = new ToolStripMenuItem("PLS");
                this.CreateResultMenu(resultMenu);
                // Index 0 puts the submenu above the grid's own entries.
                contextMenu.Items.Insert(0, resultMenu);
            }
        }

        private void AddResultContextMenu(ChartBase plot)
        {
            // A chart without a context menu is left alone.
            ContextMenuStrip contextMenu = plot.GetContextMenu();
            if (contextMenu != null)
            {
                // The separator is inserted first, then the submenu at index 0 above it. The
                // submenu therefore ends up first and the separator second.
                contextMenu.Items.Insert(0, new ToolStripSeparator());
                ToolStripMenuItem resultMenu = new ToolStripMenuItem("PCR");
                this.CreateResultMenu(resultMenu);
                contextMenu.Items.Insert(0, resultMenu);
            }
        }

        /// <summary>
        /// Builds the view menu used both in the Plot menu and in every plot's context menu. Each
        /// handler maps to one SetActiveView option and sub-view pair.
        /// </summary>
        private void CreateResultMenu(ToolStripMenuItem topMenu)
        {
            // Each call builds new items wired to this viewer's handlers, so the Plot menu and
            // every plot's menu hold their own item instances.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("PCR Overview", null, new EventHandler(Overview_OnClick)));

            // These entries map to option 2, sub-views 1 to 3.
            ToolStripMenuItem varMenu = new ToolStripMenuItem("Variances and RMSEP");
            varMenu.DropDownItems.Add(new ToolStripMenuItem("X- or Y- variance", null, new EventHandler(XorYVariance_OnClick)));
            varMenu.DropDownItems.Add(new ToolStripMenuItem("X- and Y- variance", null, new EventHandler(XandYVariance_OnClick)));
            varMenu.DropDownItems.Add(new ToolStripMenuItem("RMSE", null, new EventHandler(RMSE_OnClick)));
            topMenu.DropDownItems.Add(varMenu);

            topMenu.DropDownItems.Add(new ToolStripMenuItem("Sample Outliers", null, new EventHandler(SampleOutliers_OnClick)));

            // Option 4: two plots, four plots and bi-plot are sub-views 1, 2 and 3.
            ToolStripMenuItem snlMenu = new ToolStripMenuItem("Scores and Loadings");
            snlMenu.DropDownItems.Add(new ToolStripMenuItem("Two plots", null, new EventHandler(SnLTwoPlot_OnClick)));
            snlMenu.DropDownItems.Add(new ToolStripMenuItem("Four plots", null, new EventHandler(SnLFourPlot_OnClick)));
            snlMenu.DropDownItems.Add(new ToolStripMenuItem("Bi-plot", null, new EventHandler(SnLBiPlot_OnClick)));
            topMenu.DropDownItems.Add(snlMenu);

            ToolStripMenuItem predRefMenu = new ToolStripMenuItem("Predicted vs. Reference");
            predRefMenu.DropDownItems.Add(new ToolStripMenuItem("Predicted vs. Reference", null, new EventHandler(PredictedVsMeasured_OnClick)));
            predRefMenu.DropDownItems.Add(new ToolStripMenuItem("Predicted and Reference", null, new EventHandler(PredictedAndMeasured_OnClick)));
            topMenu.DropDownItems.Add(predRefMenu);
            topMenu.DropDownItems.Add(new ToolStripSeparator());

            // The Scores and Loadings submenus offer the same five sub-views: line, 2D, 3D, two 2D
            // and four 2D scatters.
            ToolStripMenuItem scoresMenu = new ToolStripMenuItem("Scores");
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(ScoresLine_OnClick)));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, new EventHandler(Scores2DScatter_OnClick)));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, new EventHandler(Scores3DScatter_OnClick)));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, new EventHandler(Scores22DScatter_OnClick)));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, new EventHandler(Scores42DScatter_OnClick)));
            topMenu.DropDownItems.Add(scoresMenu);

            ToolStripMenuItem loadMenu = new ToolStripMenuItem("Loadings");
            loadMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LoadingsLine_OnClick)));
            loadMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, new EventHandler(Loadings2DScatter_OnClick)));
            loadMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, new EventHandler(Loadings3DScatter_OnClick)));
            loadMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, new EventHandler(Loadings22DScatter_OnClick)));
            loadMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, new EventHandler(Loadings42DScatter_OnClick)));
            topMenu.DropDownItems.Add(loadMenu);

            topMenu.DropDownItems.Add(new ToolStripMenuItem("Important Variables", null, new EventHandler(ImportantVariables_OnClick)));

            // The weighted line and matrix are sub-views 1 and 2 of option 9; the raw line and
            // matrix are 3 and 4.
            ToolStripMenuItem regMenu = new ToolStripMenuItem("Regression Coefficients");
            ToolStripMenuItem weightCoMenu = new ToolStripMenuItem("Weighted coefficients (BW)");
            ToolStripMenuItem rawCoMenu = new ToolStripMenuItem("Raw coefficients (B)");
            weightCoMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(WightedCoEffLine_OnClick)));
            weightCoMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(WightedCoEffMatrix_OnClick)));
            rawCoMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(RawCoEffLine_OnClick)));
            rawCoMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(RawCoEffMatrix_OnClick)));
            regMenu.DropDownItems.Add(weightCoMenu);
            regMenu.DropDownItems.Add(rawCoMenu);
            topMenu.DropDownItems.Add(regMenu);

            topMenu.DropDownItems.Add(new ToolStripMenuItem("Regression and Prediction", null, new EventHandler(RegressionAndPrediction_OnClick)));

            ToolStripMenuItem resMenu = new ToolStripMenuItem("Residuals");
            // The Q-residual view (Residuals sub-view 1) is offered only when unsFile is false.
            if (!unsFile)
            {
                resMenu.DropDownItems.Add(new ToolStripMenuItem("Residuals and Influence (with Q-Residuals)", null, new EventHandler(ResidualsAndInfluence_OnClick)));
            }
            // The General entries map to Residuals sub-views 2 to 9, in order.
            ToolStripMenuItem genResMenu = new ToolStripMenuItem("General");
            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Y-residuals vs. Predicted Y", null, new EventHandler(YResidualsVsPredictedY_OnClick)));
            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Normal Probability Y-residuals", null, new EventHandler(NormProbYResiduals_OnClick)));
            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Y-residuals vs. Scores", null, new EventHandler(YResidualsVsScores_OnClick)));


            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Influence Plot", null, new EventHandler(Influence_OnClick)));
            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Variance per Sample", null, new EventHandler(VariancePerSample_OnClick)));
            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Variable Residuals", null, new EventHandler(VariableResiduals_OnClick)));
            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Sample Residuals", null, new EventHandler(SampleResiduals_OnClick)));
            genResMenu.DropDownItems.Add(new ToolStripMenuItem("Sample and Variable Residuals", null, new EventHandler(SampAndVarResiduals_OnClick)));
            resMenu.DropDownItems.Add(genResMenu);
            // Outliers and Patterns are sub-views 10 and 11, the two stacked residual views.
            resMenu.DropDownItems.Add(new ToolStripMenuItem("Outliers", null, new EventHandler(Outliers_OnClick)));
            resMenu.DropDownItems.Add(new ToolStripMenuItem("Patterns", null, new EventHandler(Patterns_OnClick)));
            topMenu.DropDownItems.Add(resMenu);

            // Leverage maps to option 12 and Hotelling T² to option 13, each with line as sub-view
            // 1 and matrix as sub-view 2.
            ToolStripMenuItem hotMenu = new ToolStripMenuItem("Leverage/Hotelling T²");
            ToolStripMenuItem levMenu = new ToolStripMenuItem("Leverage");
            ToolStripMenuItem t2Menu = new ToolStripMenuItem("Hotelling T²");
            levMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LevLine_OnClick)));
            levMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(LevMatrix_OnClick)));
            t2Menu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(HotT2Line_OnClick)));
            t2Menu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(HotT2Matrix_OnClick)));
            hotMenu.DropDownItems.Add(levMenu);
            hotMenu.DropDownItems.Add(t2Menu);
            topMenu.DropDownItems.Add(hotMenu);

            // Opens the dialog that ResponseSurface shows on every request.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Response Surface...", null, new EventHandler(ResponseSurface_OnClick)));
        }

        /// <summary>
        /// Uses the one-argument overload, so the overview gets sub-view 1.
        /// </summary>
        private void Overview_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(1);
        }

        private void XorYVariance_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(2, 1);
        }

        private void XandYVariance_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(2, 2);
        }

        private void RMSE_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(2, 3);
        }

        /// <summary>
        /// The one-argument overload passes sub-view 1, which SampleOutliers does not take.
        /// </summary>
        private void SampleOutliers_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(3);
        }

        private void SnLTwoPlot_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(4, 1);
        }

        private void SnLFourPlot_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(4, 2);
        }

        private void SnLBiPlot_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(4, 3);
        }

        private void PredictedVsMeasured_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(5, 1);
        }

        private void PredictedAndMeasured_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(5, 2);
        }

        private void ScoresLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(6, 1);
        }

        private void Scores2DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(6, 2);
        }

        private void Scores3DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(6, 3);
        }

        private void Scores22DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(6, 4);
        }

        private void Scores42DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(6, 5);
        }

        private void LoadingsLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 1);
        }

        private void Loadings2DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 2);
        }

        private void Loadings3DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 3);
        }

        private void Loadings22DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 4);
        }

        private void Loadings42DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 5);
        }

        /// <summary>
        /// Option 8 has no sub-views. The overload passes 1, and ImportantVariables ignores it.
        /// </summary>
        private void ImportantVariables_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(8);
        }

        private void WightedCoEffLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 1);
        }

        private void WightedCoEffMatrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 2);
        }

        private void RawCoEffLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 3);
        }

        private void RawCoEffMatrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 4);
        }

        private void RegressionAndPrediction_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(10);
        }

        /// <summary>
        /// Passes sub-view 1 explicitly, so it bypasses the unsFile default of the one-argument
        /// overload.
        /// </summary>
        private void ResidualsAndInfluence_OnClick(object sender, EventArgs e)    
        {
            this.SetActiveView(11, 1);
        }

        private void YResidualsVsPredictedY_OnClick(object sender, EventArgs e)   
        {
            this.SetActiveView(11, 2);
        }

        private void NormProbYResiduals_OnClick(object sender, EventArgs e)   
        {
            this.SetActiveView(11, 3);
        }

        private void YResidualsVsScores_OnClick(object sender, EventArgs e)    
        {
            this.SetActiveView(11, 4);
        }

        /// <summary>
        /// Sub-view 5 is also what option 11 gets by default when unsFile is set.
        /// </summary>
        private void Influence_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 5);
        }

        private void VariancePerSample_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 6);
        }

        private void VariableResiduals_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 7);
        }

        private void SampleResiduals_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 8);
        }

        private void SampAndVarResiduals_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 9);
        }

        private void Outliers_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 10);
        }

        private void Patterns_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 11);
        }

        private void LevLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(12, 1);
        }

        private void LevMatrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(12, 2);
        }

        private void HotT2Line_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 1);
        }

        private void HotT2Matrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 2);
        }

        /// <summary>
        /// The one-argument overload passes sub-view 1, which ResponseSurface does not take.
        /// </summary>
        private void ResponseSurface_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(14);
        }

        public void Refresh()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        /// <summary>
        /// Entry 0 holds the sample selection. Entries 1 and 2 hold the two lists of the variable
        /// selection. Each is taken from the first non-null plot in its linker, which reflects the
        /// selection because the linked plots stay in step. Entries stay empty when no such plot
        /// exists.
        /// </summary>
        public List<int>[] GetMarkedList()
        {
            // This local, named result, hides the result field inside this method.
            List<int>[] result = new List<int>[3];
            result[0] = new List<int>();
            result[1] = new List<int>();
            result[2] = new List<int>();

            // Until SetResult accepts a PCR result, the linkers are null and all three lists come
            // back empty.
            if (sampleLinker != null)
            {
                int numOfPlots = sampleLinker.GetPlotCount();

                if (numOfPlots > 0)
                {
                    // Plots are tried in linker order. The first non-null one answers, and the
                    // loop stops.
                    for (int index = 0; index < numOfPlots; ++index)
                    {
                        IMatrixViewer firstPlot = sampleLinker.GetPlotControl(index);
                        if (firstPlot != null)
                        {
                            // Only the first list of the sample plot's selection is used.
                            result[0] = firstPlot.GetSelection()[0];
                            break;
                        }
                    }
                }
            }

            if (variableLinker != null)
            {
                int numOfVariablePlots = variableLinker.GetPlotCount();

                if (numOfVariablePlots > 0)
                {
                    for (int index = 0; index < numOfVariablePlots; ++index)
                    {
                        IMatrixViewer firstPlot = variableLinker.GetPlotControl(index);
                        if (firstPlot != null)
                        {
                            // GetSelection is called twice, and both lists come from the same
                            // plot.
                            result[1] = firstPlot.GetSelection()[0];
                            result[2] = firstPlot.GetSelection()[1];
                            break;
                        }
                    }
                }
            }

            // The array itself is never null, and its entries are null only if GetSelection
            // returned a null list.
            return result;
        }
    }
}
