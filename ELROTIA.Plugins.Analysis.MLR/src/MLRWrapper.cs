/*
 * Runs a multiple linear regression through a native numeric library and turns its outputs into a
 * tree of labelled, read-only matrices inside an IResult. regress drives the library as one
 * stateful session: MLR_Init, optional X and Y weights, MLR_BuildModel, optional test-set
 * validation, a run of getter calls that each fill a TMatrix, then MLR_Terminate. Each filled
 * TMatrix becomes an IMatrix, gets headers from X and Y, and is hung under a Raw data, Results or
 * Validation node, with outlier lists at the root. CreateSegment separately asks the library for a
 * cross-validation segment table.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Globalization;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Thin managed front end over the native regression entry points; it keeps no fields, so all
    /// model state lives inside the library between MLR_Init and MLR_Terminate.
    /// </summary>
    public class MLRWrapper
    {
        #region DllImports
        /// <summary>
        /// regress treats a return of 0 from MLR_Init and MLR_BuildModel as success; the getters
        /// below are handed TMatrix objects created on the managed side and read back after the
        /// call.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MLR_Init();

        /// <summary>
        /// withIntercept and withLapack are passed straight through from regress's int arguments
        /// cast to uint, so any nonzero value counts as set; alpha is the significance level that
        /// also appears in the interval name and the description text.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MLR_BuildModel(TMatrix X, TMatrix Y, uint withIntercept, uint withLapack, float alpha);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetBeta(TMatrix B);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetLeverage(TMatrix Lev);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetPredicted(TMatrix YPredCal, TMatrix YPredVal);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetBetaInterval(TMatrix Bint);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetBetaStdError(TMatrix Bstderr);

        [DllImport("corenumeric.dll")]
        private static extern void MLR_Terminate();

        /// <summary>
        /// Fills values with a segment table of segment rows; CreateSegment sizes that matrix
        /// before this call.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int createsegment(uint SegType, uint segment, uint sample, uint totalSample, TMatrix values);

        /// <summary>
        /// Called only when the X weights are not flagged constant, so a constant weighting never
        /// reaches the library.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MLR_SetXWeights(TMatrix XWeights);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_SetYWeights(TMatrix YWeights);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetResiduals(TMatrix yRes, TMatrix yStudentRes);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetYSampleResiduals(TMatrix YSResCal, TMatrix YSResVal);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetYVariableResiduals(TMatrix YVResCal, TMatrix YVResVal);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetRMSE(TMatrix RMSECal, TMatrix RMSEVal);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetTotalResiduals(TMatrix YTot);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetExtraValidation(TMatrix extraval);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetExtraValidationCal(TMatrix extravalcal);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetYPredStdErr(TMatrix ystderr);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetTFPValues(TMatrix tvalues, TMatrix fvalues, TMatrix pvalues);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetAnova(TMatrix tAnovaSum, TMatrix tAnovaTable);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetMultipleCorrelation(TMatrix tMultCorrCal, TMatrix tMultCorrVal);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetPercentiles(TMatrix tPercentileMeasured, TMatrix tPercentilePredicted);

        /// <summary>
        /// Runs the built model on a separate X and Y test set; regress calls it only when
        /// validationmethod is 2, right after MLR_BuildModel and before any getter, so the test
        /// residuals and validation predictions are ready to read.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MLR_TestValidation(TMatrix XTest, TMatrix YTest);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetTestResiduals(TMatrix tyTestRes);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetRSquare(TMatrix tyRSquare);

        /// <summary>
        /// Takes the warning limits and computes the warning list; MLR_NumWarnings and
        /// MLR_GetWarnings read what this call produced, so it has to run first.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int MLR_ComputeWarnings(TMatrix Warnlist);

        [DllImport("corenumeric.dll")]
        private static extern int MLR_NumWarnings();

        [DllImport("corenumeric.dll")]
        private static extern int MLR_GetWarnings(TMatrix warnings);
        #endregion

        #region Constructor
        public MLRWrapper(string path)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Allocates a segment-by-(sample + remainder) matrix, lets the native library fill it, and
        /// returns it as an IMatrix. The extra columns leave room for samples that do not fit into
        /// segment * sample, spread over the segments and rounded up.
        /// </summary>
        public IMatrix CreateSegment(int SegType, int segment, int sample, int totalSample)
        {
            // Worked example: totalSample 10, segment 3, sample 3 gives (10 - 9) / 3 = 0.33,
            // rounded up to 1, so each row gets 4 columns; totalSample 9 gives 0 and 3 columns.
            // segment must be positive for this division to yield a usable width.
            int remainder = (int)Math.Ceiling((double)(((float)totalSample - (float)(segment * sample)) / segment));
            TMatrix segments = Matrix.AllocateTMatrix(segment, sample + remainder);

            // The int arguments are cast to uint for the native call, so they are expected to be
            // non-negative.
            createsegment((uint)SegType, (uint)segment, (uint)sample, (uint)totalSample, segments);
            IMatrix result = Matrix.ConvertTMatrixToIMatrix(segments);
            return result;
        }

        /// <summary>
        /// Labels row headers of a coefficient-shaped matrix. Row 0 is the intercept row; rows 1..n
        /// take the X column headers shifted by one. So xHeaders must hold at least numBs-1 entries
        /// whenever it is not null.
        /// </summary>
        private void AddBRowHeaders(IMatrix B, object[] xHeaders, string interceptLabel)
        {
            // Dimension 0 is the row count, so one label is built per coefficient row, whatever
            // the number of Y columns.
            long numBs = B.GetSize(0);
            string[] b = new string[numBs];
            for (long i = 0; i < numBs; i++)
            {
                if (i == 0)
                {
                    // An empty interceptLabel falls back to a generated label "B_0"; any other value is
                    // used as the label of row 0 as given.
                    if (interceptLabel.CompareTo(string.Empty) == 0)
                        b[i] = "B_" + Convert.ToString(i);
                    else
                        b[i] = interceptLabel;
                }
                else
                    b[i] = (xHeaders == null || xHeaders[i-1] == null) ? string.Empty : Convert.ToString(xHeaders[i - 1]);
            }
            // Replaces the row headers of B in place; the caller's matrix is changed and nothing
            // is returned.
            B.SetHeaders(0, 0, b);
        }

        /// <summary>
        /// Fits the model and returns the populated IResult, or null when X or Y is null or the
        /// library fails to initialise. OrigX and OrigY only supply copies, names, sizes and
        /// metadata for display; X and Y are the matrices actually regressed. validationmethod
        /// selects 0 leverage, 1 cross validation with segments, or 2 test set with XTest and
        /// YTest. xWeights and yWeights are read without a null check, so they must be supplied.
        /// </summary>
        public IResult regress(IMatrix OrigX, IMatrix OrigY, IMatrix X, IMatrix Y, IMatrix xWeights, IMatrix yWeights, IMatrix xWgtValues, IMatrix yWgtValues, int intercept, int uselapack, float alpha, 
            int validationmethod, IMatrix segments, IMatrix XTest, IMatrix YTest, IMatrix warningLimits, string xWeightsText, string yWeightsText, string crossValMethod)
        {
            //initialize the library
            if ((X == null) || (Y == null))
                return null;

            TMatrix xw, yw;
            // On a nonzero return no native call follows and null is returned at the end, so
            // MLR_Terminate is not reached on that path.
            int initSuccessful = MLR_Init();
            if (initSuccessful == 0)
            {
                // A weight matrix whose IsConstant metadata is "1" is left out, and the library
                // falls back to whatever it uses when no weights are set; weights must be sent
                // before MLR_BuildModel so the fit can use them.
                if (xWeights.GetMetadata("IsConstant") != "1")
                {
                    xw = Matrix.ConvertIMatrixToTMatrix(xWeights, false);
                    MLR_SetXWeights(xw);
                }

                if (yWeights.GetMetadata("IsConstant") != "1")
                {
                    yw = Matrix.ConvertIMatrixToTMatrix(yWeights, false);
                    MLR_SetYWeights(yw);
                }

                // Converted once here and handed to MLR_BuildModel; the rest of the method reads
                // headers and sizes from the IMatrix originals.
                TMatrix x = Matrix.ConvertIMatrixToTMatrix(X, false);
                TMatrix y = Matrix.ConvertIMatrixToTMatrix(Y, false);
                IResult rt = new Result("MLR");
                rt.SetMetadata("modeltype", "mlr");
                rt.SetMetadata("creator", "ELROTIA.Plugins.Analysis.MLR");
                // Stored with the invariant culture, so 0.05 is always written as "0.05" here,
                // unlike the display strings later that use the current culture.
                rt.SetMetadata("alpha", Convert.ToString(alpha, CultureInfo.InvariantCulture));

                // Both stamps start equal; enTime is moved only after a successful build, so the
                // reported computation time covers MLR_BuildModel plus any test validation.
                DateTime sttime = DateTime.Now;
                DateTime enTime = DateTime.Now;

                TMatrix XIValidation = null, YIValidation = null;

                // Everything up to the closing brace of this block depends on a fitted model. On
                // failure the method skips it and still returns rt, carrying only the three
                // metadata entries set above and no nodes.
                if (MLR_BuildModel(x, y, (uint)intercept, (uint)uselapack, alpha) == 0)
                {
                    if (validationmethod == 2)
                    {
                        // XIValidation and YIValidation are kept because the same converted test
                        // data is turned back into IMatrix nodes under Raw data further down.
                        XIValidation = Matrix.ConvertIMatrixToTMatrix(XTest, false);
                        YIValidation = Matrix.ConvertIMatrixToTMatrix(YTest, false);

                        MLR_TestValidation(XIValidation, YIValidation);
                    }

                    enTime = DateTime.Now;

                    // Clones are shown as raw data so renaming and locking them leaves the
                    // caller's OrigX and OrigY unchanged.
                    IMatrix ox = OrigX.Clone();
                    IMatrix oy = OrigY.Clone();
                    ox.SetName("X", "x");
                    // The origin text records the clone's name after SetName, its rows by columns
                    // size and the current local time; e.g. a 50 by 200 X gives "Size : 50 X 200".
                    string dependencies = "Name : " + ox.GetName() + Environment.NewLine +
                                    "Size : " + ox.GetSize(0) + " X " +
                                    ox.GetSize(1) + Environment.NewLine +
                                    "Created : " + DateTime.Now.ToString();
                    ox.SetMetadata("origin", dependencies);
                    ox.SetEditable(false);
                    ox.FileNode = true;

                    oy.SetName("Y", "y");
                    oy.SetEditable(false);
                    dependencies = "Name : " + oy.GetName() + Environment.NewLine +
                                    "Size : " + oy.GetSize(0) + " X " +
                                    oy.GetSize(1) + Environment.NewLine +
                                    "Created : " + DateTime.Now.ToString();
                    oy.SetMetadata("origin", dependencies);
                    oy.FileNode = true;

                    // Raw data node with no item of its own; it only groups the input copies, and
                    // later test data or cross-validation segments are appended to the same
                    // Children list.
                    Node root = new Node();
                    root.Name = "Raw data";
                    root.Item = null;
                    root.Children = new List<Node>();

                    Node rawX = new Node(ox);
                    root.Children.Add(rawX);

                    Node rawY = new Node(oy);
                    root.Children.Add(rawY);

                    // Attached before its last children are added; later additions to
                    // root.Children still show because the node keeps the same list.
                    rt.AddChildNode(rt.GetRootNode(), root);

                    // Test-set validation copies the test matrices back out of their converted
                    // form and gives them the headers of XTest and YTest so their rows keep the
                    // sample names.
                    if (validationmethod == 2)
                    {
                        //X validation data
                        IMatrix ixv = Matrix.ConvertTMatrixToIMatrix(XIValidation);
                        ixv.SetName("X Validation Data", "xtest");
                        ixv.SetDataType(DataType.real);
                        ixv.SetEditable(false);
                        Matrix.CopyRowHeaders(XTest, ixv);
                        Matrix.CopyColumnHeaders(XTest, ixv);
                        rawY = new Node(ixv);
                        root.Children.Add(rawY);

                        //Y validation data
                        IMatrix iyv = Matrix.ConvertTMatrixToIMatrix(YIValidation);
                        iyv.SetName("Y Validation Data", "ytest");
                        iyv.SetDataType(DataType.real);
                        iyv.SetEditable(false);
                        Matrix.CopyRowHeaders(YTest, iyv);
                        Matrix.CopyColumnHeaders(YTest, iyv);
                        rawY = new Node(iyv);
                        root.Children.Add(rawY);
                    }
                    else if (validationmethod == 1)
                    {
                        segments.SetName("Cross Validation Segments", "Cross Validation Segments");
                        segments.SetEditable(false);
                        // Builds a one-column text matrix where each row lists a segment's sample
                        // entries joined by commas, labelled Segment#1, Segment#2 and so on.
                        IMatrix crossValeSegs = new Matrix("Cross Validation Segments", DataType.discriminatory, segments.GetSize(0), 1);
                        crossValeSegs.SetHeaderCount(0, 1);

                        for (int i = 0; i < segments.GetSize(0); i++)
                        {
                            // Column 0 is always written, while later columns are added only when
                            // nonzero, so zero cells act as padding. Example: a row {3, 7, 0}
                            // becomes "3,7".
                            string rowToWrite = ((segments.GetElement(i, 0)).ToString());
                            for (int j = 1; j < segments.GetSize(1); j++)
                            {
                                if (Convert.ToInt32(segments.GetElement(i, j)) != 0)
                                    rowToWrite = rowToWrite + "," + segments.GetElement(i, j);
                            }
                            crossValeSegs.SetElement(rowToWrite, i, 0);
                            crossValeSegs.SetHeader(0, 0, i, "Segment#" + (i + 1));
                        }
                        // Tagged with the same type value the warning lists use, which decides how
                        // consumers of this metadata treat the segment table.
                        crossValeSegs.SetMetadata("type", "warnings");
                        Node segCrossVal = new Node(crossValeSegs);
                        root.Children.Add(segCrossVal);
                    }

                    // Results groups the model outputs; like Raw data it is attached first and
                    // filled through its Children list afterwards.
                    Node results = new Node();
                    results.Name = "Results";
                    results.Item = null;
                    results.Children = new List<Node>();

                    rt.AddChildNode(rt.GetRootNode(), results);
                    // The root node's Item points back at the result itself, so a walk from the
                    // root reaches the IResult.
                    rt.GetRootNode().Item = rt;

                    // The caller's weight matrices are renamed, typed, locked and relabelled in
                    // place, then shown with the X or Y column headers and a single "Weights" row
                    // header.
                    xWeights.SetName("X Weights", "xweights");
                    xWeights.SetDataType(DataType.real);
                    xWeights.SetEditable(false);
                    Matrix.CopyColumnHeaders(X, xWeights);
                    string[] wlabel = { "Weights" };
                    xWeights.SetHeaders(0, 0, wlabel);
                    Node nweights = new Node(xWeights);
                    results.Children.Add(nweights);

                    yWeights.SetName("Y Weights", "yweights");
                    yWeights.SetDataType(DataType.real);
                    yWeights.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, yWeights);
                    wlabel[0] = "Weights";
                    yWeights.SetHeaders(0, 0, wlabel);
                    nweights = new Node(yWeights);
                    results.Children.Add(nweights);

                    // The numeric weight values, warning limits and segments are attached but
                    // marked visible "false", so they travel with the result without being shown
                    // as ordinary outputs.
                    Node nxweights = new Node(xWgtValues);
                    xWgtValues.SetName("xWeightValues", "xweightvalues");
                    xWgtValues.SetMetadata("visible", "false");
                    results.Children.Add(nxweights);
                    nxweights = new Node(yWgtValues);
                    yWgtValues.SetName("yWeightValues", "yweightvalues");
                    yWgtValues.SetMetadata("visible", "false");
                    results.Children.Add(nxweights);

                    if (warningLimits != null)
                    {
                        nxweights = new Node(warningLimits);
                        warningLimits.SetName("Warning Limits", "warninglimits");
                        warningLimits.SetMetadata("visible", "false");
                        results.Children.Add(nxweights);
                    }

                    // May be null unless validationmethod is 1, because the cross-validation block
                    // above already dereferenced segments when that method was chosen.
                    if (segments != null)
                    {
                        nxweights = new Node(segments);
                        segments.SetName("crossvalsegments", "segments");
                        segments.SetMetadata("visible", "false");
                        results.Children.Add(nxweights);
                    }

                    //B coefficients
                    TMatrix B = new TMatrix();
                    B.id = 2000;
                    MLR_GetBeta(B);
                    IMatrix bcoeffs = Matrix.ConvertTMatrixToIMatrix1(B, true);
                    bcoeffs.SetName("Beta coefficients", "beta");
                    bcoeffs.SetEditable(false);
                    // Columns are the Y variables and rows the coefficients, with row 0 treated as
                    // the intercept by AddBRowHeaders.
                    Matrix.CopyColumnHeaders(Y, bcoeffs);
                    AddBRowHeaders(bcoeffs, X.GetHeaders(1, 0), string.Empty);
                    Node bcf = new Node(bcoeffs);
                    results.Children.Add(bcf);

                    TMatrix L = new TMatrix();
                    L.id = 2000;
                    MLR_GetLeverage(L);

                    // One leverage value per calibration sample, so the row headers come from X
                    // and the single column is labelled Leverage.
                    IMatrix samleverage = Matrix.ConvertTMatrixToIMatrix1(L, true);
                    samleverage.SetName("Sample Leverage", "sampleleverage");
                    samleverage.SetEditable(false);
                    Matrix.CopyRowHeaders(X, samleverage);
                    string[] wlabels = { "Leverage" };
                    samleverage.SetHeaders(1,0, wlabels);
                    Node nsaml = new Node(samleverage);
                    results.Children.Add(nsaml);

                    //Beta Intervals
                    TMatrix betaint = new TMatrix();
                    betaint.id = 2000;
                    MLR_GetBetaInterval(betaint);
                    IMatrix bintData = Matrix.ConvertTMatrixToIMatrix(betaint);
                    // Convert.ToString without a culture uses the current one, so alpha 0.05 shows
                    // as "alpha=0.05" or "alpha=0,05" depending on the system decimal separator.
                    bintData.SetName("Beta intervals (alpha=" + Convert.ToString(alpha) + ")", "betaint");
                    bintData.SetEditable(false);
                    AddBRowHeaders(bintData, X.GetHeaders(1, 0), string.Empty);
                    Node binf = new Node(bintData);
                    results.Children.Add(binf);


                    // standard error of beta coeffs
                    TMatrix bstdError = new TMatrix();
                    bstdError.id = 2000;
                    MLR_GetBetaStdError(bstdError);
                    IMatrix bstderror = Matrix.ConvertTMatrixToIMatrix(bstdError);
                    bstderror.SetName("Standard error of Beta Coefficients", "bstderror");
                    bstderror.SetEditable(false);
                    AddBRowHeaders(bstderror, X.GetHeaders(1, 0), string.Empty);
                    Node nstderr = new Node(bstderror);
                    results.Children.Add(nstderr);


                    //t, F, p values
                    TMatrix t = new TMatrix();
                    t.id = 2000;
                    TMatrix f = new TMatrix();
                    f.id = 2000;
                    TMatrix p = new TMatrix();
                    p.id = 2000;

                    // One native call fills all three significance matrices; they share the
                    // coefficient row layout and differ only in the label given to row 0.
                    MLR_GetTFPValues(t, f, p);
                    IMatrix ivalue = Matrix.ConvertTMatrixToIMatrix1(t, true);
                    ivalue.SetName("Significance matrix - t values", "tvalues");
                    ivalue.SetEditable(false);
                    AddBRowHeaders(ivalue, X.GetHeaders(1, 0), "tvalue0");
                    Matrix.CopyColumnHeaders(Y, ivalue);
                    Node nt = new Node(ivalue);
                    results.Children.Add(nt);

                    IMatrix fvals = Matrix.ConvertTMatrixToIMatrix1(f, true);
                    fvals.SetName("Significance matrix - F values", "fvalues");
                    fvals.SetEditable(false);
                    AddBRowHeaders(fvals, X.GetHeaders(1, 0), "Fvalue0");
                    Matrix.CopyColumnHeaders(Y, fvals);
                    nt = new Node(fvals);
                    results.Children.Add(nt);

                    IMatrix pval = Matrix.ConvertTMatrixToIMatrix1(p, true);
                    pval.SetName("Significance matrix - p values", "pvalues");
                    pval.SetEditable(false);
                    AddBRowHeaders(pval, X.GetHeaders(1, 0), "pvalue0");
                    Matrix.CopyColumnHeaders(Y, pval);
                    nt = new Node(pval);
                    results.Children.Add(nt);

                    
                    //anova summary
                    TMatrix anovaSummary = new TMatrix();
                    anovaSummary.id = 2000;
                    TMatrix anovaTable = new TMatrix();
                    anovaTable.id = 2000;

                    // Both ANOVA outputs come from one call and are converted with the
                    // three-argument form so they keep a third dimension, which is labelled with
                    // the Y variable names to give one layer per Y.
                    MLR_GetAnova(anovaSummary, anovaTable);
                    IMatrix ianovaSummary = Matrix.ConvertTMatrixToIMatrix1(anovaSummary, true, true);
                    ianovaSummary.SetName("Anova Summary", "anovasum");
                    ianovaSummary.SetEditable(false);
                    ianovaSummary.SetHeaders(2, 0, Y.GetHeaders(1, 0));
                    // Summary rows are fixed at Model, Error and Adjusted Total, and the same five
                    // statistic columns are reused for the per-coefficient table below.
                    string[] alabels = { "Model", "Error", "Adjusted Total" };
                    ianovaSummary.SetHeaders(0, 0, alabels);
                    string[] alabels1 = { "SS", "df", "MS", "F ratio", "p value" };
                    ianovaSummary.SetHeaders(1, 0, alabels1);
                    nt = new Node(ianovaSummary);
                    results.Children.Add(nt);

                    IMatrix ianovaTable = Matrix.ConvertTMatrixToIMatrix1(anovaTable, true, true);
                    ianovaTable.SetName("ANOVA", "anovatab");
                    ianovaTable.SetEditable(false);
                    ianovaTable.SetHeaders(2, 0, Y.GetHeaders(1, 0));
                    // The per-coefficient table shares the coefficient row layout, with row 0
                    // labelled Intercept instead of the generated B_0.
                    AddBRowHeaders(ianovaTable, X.GetHeaders(1, 0), "Intercept");
                    ianovaTable.SetHeaders(1, 0, alabels1);
                    nt = new Node(ianovaTable);
                    results.Children.Add(nt);

                    //accuracy measures
                    Node measurements = new Node();
                    measurements.Name = "Validation";
                    measurements.Item = null;
                    rt.AddChildNode(rt.GetRootNode(), measurements);

                    TMatrix matYPredCal = new TMatrix(), matYPredVal;
                    matYPredCal.id = 2000;
                    if (validationmethod == 2)
                    {
                        matYPredVal = new TMatrix();
                        matYPredVal.id = 2000;
                    }
                    else 
                    {
                        matYPredVal = new TMatrix();
                        matYPredVal.id = 2000;
                    }
                    // Calibration and validation predictions come from one call; what the
                    // validation half holds depends on the method used, test set or otherwise.
                    MLR_GetPredicted(matYPredCal, matYPredVal);

                    TMatrix yres = new TMatrix(), ystudres = new TMatrix();
                    yres.id = 2000;
                    ystudres.id = 2000;
                    // Ordinary and studentized residuals are read together, but the studentized
                    // ones are added only after the test residuals, which sets their order under
                    // Validation.
                    MLR_GetResiduals(yres, ystudres);

                    IMatrix calyres = Matrix.ConvertTMatrixToIMatrix1(yres, true);
                    calyres.SetName("Y Residuals", "yresiduals");
                    calyres.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, calyres);
                    Matrix.CopyRowHeaders(X, calyres);
                    Node nyRes = new Node(calyres);
                    rt.AddChildNode(measurements, nyRes);

                    // Test residuals exist only after MLR_TestValidation, so this getter runs only
                    // for validationmethod 2 and is labelled with the test set's row and column
                    // headers.
                    if (validationmethod == 2)
                    {
                        TMatrix yvalres = new TMatrix();
                        yvalres.id = 2000;
                        MLR_GetTestResiduals(yvalres);

                        IMatrix valyres = Matrix.ConvertTMatrixToIMatrix1(yvalres, true);
                        valyres.SetName("Y Validation Residuals", "ytestresiduals");
                        valyres.SetEditable(false);
                        Matrix.CopyColumnHeaders(YTest, valyres);
                        Matrix.CopyRowHeaders(XTest, valyres);
                        Node nyValRes = new Node(valyres);
                        rt.AddChildNode(measurements, nyValRes);
                    }

                    IMatrix calyStudentres = Matrix.ConvertTMatrixToIMatrix1(ystudres, true);
                    calyStudentres.SetName("Studentized residuals", "studtresiduals");
                    calyStudentres.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, calyStudentres);
                    Matrix.CopyRowHeaders(X, calyStudentres);

                    Node nystudRes = new Node(calyStudentres);
                    rt.AddChildNode(measurements, nystudRes);

                    TMatrix yScres = new TMatrix(), yScValres, yVycres, yVvalcres, yTotres;
                    yScres.id = 2000;
                    if (validationmethod == 2)
                    {
                        yScValres = new TMatrix();
                        yScValres.id = 2000;
                    }
                    else
                    {
                        yScValres = new TMatrix();
                        yScValres.id = 2000;
                    }
                    yVycres = new TMatrix();
                    yVvalcres = new TMatrix();
                    yTotres = new TMatrix();
                    yVycres.id = 2000;
                    yVvalcres.id = 2000;
                    yTotres.id = 2000;
                    // Three getters fill per-sample, per-variable and total residual summaries,
                    // each with a calibration part and, except for the total, a separate
                    // validation part.
                    MLR_GetYSampleResiduals(yScres, yScValres);
                    MLR_GetYVariableResiduals(yVycres, yVvalcres);
                    MLR_GetTotalResiduals(yTotres);

                    IMatrix yTotalRes = Matrix.ConvertTMatrixToIMatrix1(yTotres, true);
                    yTotalRes.SetName("Y Total Residuals", "resytot");
                    yTotalRes.SetEditable(false);
                    // The total residual matrix has two rows, calibration first and validation
                    // second.
                    string[] docyTotRow = { "Calibration", "Validation" };
                    yTotalRes.SetHeaders(0, 0, docyTotRow);
                    Node yTotf = new Node(yTotalRes);
                    rt.AddChildNode(measurements, yTotf);

                    IMatrix YVarCal = Matrix.ConvertTMatrixToIMatrix1(yVycres, true);
                    YVarCal.SetName("Y Variable Residuals", "resycalvar");
                    YVarCal.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, YVarCal);
                    yTotf = new Node(YVarCal);
                    rt.AddChildNode(measurements, yTotf);

                    IMatrix YVarVal = Matrix.ConvertTMatrixToIMatrix1(yVvalcres, true);
                    YVarVal.SetName("Y Variable Validation Residuals", "resyvalvar");
                    YVarVal.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, YVarVal);
                    yTotf = new Node(YVarVal);
                    rt.AddChildNode(measurements, yTotf);

                    IMatrix YSamCal = Matrix.ConvertTMatrixToIMatrix1(yScres, true);
                    YSamCal.SetName("Y Sample Residuals", "resycalsamp");
                    YSamCal.SetEditable(false);
                    // Per-sample summaries get sample names as row headers; per-variable ones
                    // above get Y variable names as column headers.
                    Matrix.CopyRowHeaders(X, YSamCal);
                    yTotf = new Node(YSamCal);
                    rt.AddChildNode(measurements, yTotf);

                    IMatrix YSamVal = Matrix.ConvertTMatrixToIMatrix1(yScValres, true);
                    YSamVal.SetName("Y Sample Validation Residuals", "resyvalsamp");
                    YSamVal.SetEditable(false);
                    // With a test set the validation samples are the test rows; otherwise the
                    // validated samples are the calibration samples, so X supplies the names.
                    if (validationmethod == 2)
                    {
                        Matrix.CopyRowHeaders(XTest, YSamVal);
                    }
                    else
                    {
                        Matrix.CopyRowHeaders(X, YSamVal);
                    }
                    yTotf = new Node(YSamVal);
                    rt.AddChildNode(measurements, yTotf);

                    IMatrix ycpred = Matrix.ConvertTMatrixToIMatrix1(matYPredCal, true);
                    ycpred.SetName("Y Predicted Calibration", "ypredcal");
                    ycpred.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, ycpred);
                    Matrix.CopyRowHeaders(X, ycpred);
                    Node nyres = new Node(ycpred);
                    rt.AddChildNode(measurements, nyres);

                    IMatrix vypred = Matrix.ConvertTMatrixToIMatrix1(matYPredVal, true);
                    vypred.SetName("Y Predicted Validation", "ypredval");
                    vypred.SetEditable(false);
                    if (validationmethod == 2)
                    {
                        Matrix.CopyColumnHeaders(YTest, vypred);
                        Matrix.CopyRowHeaders(XTest, vypred);
                    }
                    else
                    {
                        Matrix.CopyColumnHeaders(Y, vypred);
                        Matrix.CopyRowHeaders(X, vypred);
                    }
                    nyres = new Node(vypred);
                    rt.AddChildNode(measurements, nyres);

                    // Pre-allocated to Y's rows by columns, unlike the empty TMatrix objects used
                    // for most getters, and labelled with Y's own row and column headers.
                    TMatrix ystderr = Matrix.AllocateTMatrix(Y.GetSize(0), Y.GetSize(1));

                    MLR_GetYPredStdErr(ystderr);
                    IMatrix icystderr = Matrix.ConvertTMatrixToIMatrix1(ystderr, true);
                    icystderr.SetName("Standard Error", "ypredstderr");
                    icystderr.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, icystderr);
                    Matrix.CopyRowHeaders(Y, icystderr);

                    nyres = new Node(icystderr);
                    rt.AddChildNode(measurements, nyres);                   

                    TMatrix restMultCorrCal = new TMatrix();
                    TMatrix restMultCorrVal = new TMatrix();
                    restMultCorrCal.id = 2000;
                    restMultCorrVal.id = 2000;

                    MLR_GetMultipleCorrelation(restMultCorrCal, restMultCorrVal);
                    IMatrix rMCCal = Matrix.ConvertTMatrixToIMatrix1(restMultCorrCal, true);
                    rMCCal.SetName("Multiple Correlation Calibration", "multcorrcal");
                    rMCCal.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, rMCCal);

                    Node nr = new Node(rMCCal);
                    rt.AddChildNode(measurements, nr);

                    IMatrix rMCVal = Matrix.ConvertTMatrixToIMatrix1(restMultCorrVal, true);
                    rMCVal.SetName("Multiple Correlation Validation", "multcorrval");
                    rMCVal.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, rMCVal);

                    nr = new Node(rMCVal);
                    rt.AddChildNode(measurements, nr);

                    TMatrix cRMSEPcal = new TMatrix(), cRMSEPval = new TMatrix();
                    cRMSEPcal.id = 2000;
                    cRMSEPval.id = 2000;

                    MLR_GetRMSE(cRMSEPcal, cRMSEPval);
                    // Transposed before the Y column headers are copied, so the result has one
                    // column per Y variable.
                    IMatrix rCalRes1 = Matrix.Transpose(Matrix.ConvertTMatrixToIMatrix1(cRMSEPcal, true));
                    rCalRes1.SetName("RMS Error of Calibration", "rmsecal");
                    rCalRes1.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, rCalRes1);
                    nr = new Node(rCalRes1);
                    rt.AddChildNode(measurements, nr);

                    IMatrix rValRes1 = Matrix.Transpose(Matrix.ConvertTMatrixToIMatrix1(cRMSEPval, true));
                    rValRes1.SetName("RMS Error of Validation", "rmseval");
                    rValRes1.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, rValRes1);
                    nr = new Node(rValRes1);
                    rt.AddChildNode(measurements, nr);

                    TMatrix rPercmeas = new TMatrix(), rPercpred = new TMatrix();
                    rPercmeas.id = 2000;
                    rPercpred.id = 2000;

                    MLR_GetPercentiles(rPercmeas, rPercpred);
                    IMatrix rIPercmeas = Matrix.ConvertTMatrixToIMatrix1(rPercmeas, true);
                    rIPercmeas.SetName("Y Reference Percentiles", "precentilmeas");
                    rIPercmeas.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, rIPercmeas);
                    // Five rows: minimum, quartiles, median and maximum of the reference values
                    // and of the predictions, with one column per Y variable.
                    string[] rprmean = { "Min", "25%", "Median", "75%", "Max" };
                    rIPercmeas.SetHeaders(0, 0, rprmean);
                    nr = new Node(rIPercmeas);
                    rt.AddChildNode(measurements, nr);

                    IMatrix rIPercpred = Matrix.ConvertTMatrixToIMatrix1(rPercpred, true);
                    rIPercpred.SetName("Prediction Percentiles", "percentilpred");
                    rIPercpred.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, rIPercpred);
                    rIPercpred.SetHeaders(0, 0, rprmean);
                    nr = new Node(rIPercpred);
                    rt.AddChildNode(measurements, nr);

                    // Allocated as 1 row, 9 columns and one layer per Y variable; the nine columns
                    // are labelled below with the diagnostic names, in the same order.
                    TMatrix extraval = Matrix.AllocateTMatrix(1, 9, Y.GetSize(1));
                    MLR_GetExtraValidation(extraval);

                    IMatrix iextraVal = Matrix.ConvertTMatrixToIMatrix1(extraval, true, true);
                    iextraVal.SetName("Prediction diagnostics", "extraval");
                    iextraVal.SetEditable(false);
                    iextraVal.SetLayerName("Y");

                    // The X-side row header gets the "Factor-" prefix, while the calibration
                    // version below is called without one.
                    Matrix.AddRowHeaders(iextraVal, false, "Factor-");
                    object[] rextraValrow = Y.GetHeaders(1, 0);
                    iextraVal.SetHeaders(2, 0, rextraValrow);
                    string[] rhRExtraVal = { "RMSEP", "SEP", "Bias", "Slope", "Offset", "Correlation", "SEPCorr", "ICM_Slope", "ICM_Offset" };
                    iextraVal.SetHeaders(1, 0, rhRExtraVal);
                    nr = new Node(iextraVal);
                    rt.AddChildNode(measurements, nr);

                    // Same 1 by 9 by Y-variable shape as the validation diagnostics and reuses
                    // their column and layer labels, but it is hidden.
                    TMatrix extravalcal = Matrix.AllocateTMatrix(1L, 9L, Y.GetSize(1));
                    MLR_GetExtraValidationCal(extravalcal);

                    IMatrix iextravalcal = Matrix.ConvertTMatrixToIMatrix1(extravalcal, true, true);
                    iextravalcal.SetName("Prediction diagnostics(Calibration)", "extravalcal");
                    iextravalcal.SetEditable(false);
                    iextravalcal.SetLayerName("Y");

                    Matrix.AddRowHeaders(iextravalcal, false);
                    iextravalcal.SetHeaders(2, 0, rextraValrow);
                    iextravalcal.SetHeaders(1, 0, rhRExtraVal);
                    iextravalcal.SetMetadata("visible", "false");
                    nr = new Node(iextravalcal);
                    rt.AddChildNode(measurements, nr);

                    // One row per Y variable and two columns; the result is hidden and filed under
                    // Results rather than Validation.
                    TMatrix rRSquare = Matrix.AllocateTMatrix(Y.GetSize(1), 2);
                    MLR_GetRSquare(rRSquare);

                    IMatrix rRSquare1 = Matrix.ConvertTMatrixToIMatrix(rRSquare);
                    rRSquare1.SetName("R Square", "rsquare");
                    rRSquare1.SetMetadata("visible", "false");
                    nyres = new Node(rRSquare1);
                    results.Children.Add(nyres);

                    // Warnings are computed only when limits were supplied; the warning matrix is
                    // sized from MLR_NumWarnings with six columns before MLR_GetWarnings fills it.
                    if ((initSuccessful == 0) && (warningLimits != null))
                    {
                        TMatrix wlims = Matrix.ConvertIMatrixToTMatrix(warningLimits);
                        MLR_ComputeWarnings(wlims);

                        if (MLR_NumWarnings() > 0)
                        {
                            TMatrix warnings = Matrix.AllocateTMatrix(MLR_NumWarnings(), 6);
                            MLR_GetWarnings(warnings);
                            IMatrix ictnwarnings = Matrix.ConvertTMatrixToIMatrix(warnings);
                            // The numeric warnings are turned into a text list, and that text list
                            // is what Matrix.GetOutlierWarnings receives; both are attached
                            // directly under the root, not under Results or Validation.
                            IMatrix warninglist = Matrix.GetWarningsAsText(ictnwarnings);
                            warninglist.SetName("Outlier list", "outlier");
                            warninglist.SetEditable(false);
                            Node loutn = new Node(warninglist);
                            rt.AddChildNode(rt.GetRootNode(), loutn);

                            IMatrix worl = Matrix.GetOutlierWarnings(warninglist);
                            worl.SetName("Outlier Warnings", "outlierwarnings");
                            loutn = new Node(worl);
                            rt.AddChildNode(rt.GetRootNode(), loutn);
                        }
                    }

                    // Builds the plain-text summary stored as the result's origin metadata: model
                    // options, validation method, and for each of X and Y its name, type, size,
                    // ranges, kept-out sets and weight description.
                    string description = "Multiple Linear Regression" + Environment.NewLine;
                    // Only 0 means no intercept; any other value is described as computing one,
                    // matching how the flag reaches MLR_BuildModel.
                    if (intercept == 0)
                        description += Environment.NewLine + "Forced through origin";
                    else
                        description += Environment.NewLine + "Intercept term computed";

                    description += Environment.NewLine + "Significance level: " + Convert.ToString(alpha);

                    if (validationmethod == 0)
                    {
                        description += Environment.NewLine + "Validation method: Leverage" + Environment.NewLine;
                    }
                    else if (validationmethod == 1)
                    {
                        description += Environment.NewLine + "Validation method: Cross validation";
                        // segments.GetSize(0) is the segment count, so three segment rows read
                        // "with 3 segments" after the method name passed in crossValMethod.
                        description += Environment.NewLine + "Cross validation method: " + crossValMethod + " with " + segments.GetSize(0) + " segments" + Environment.NewLine;
                    }
                    else if (validationmethod == 2)
                    {
                        description += Environment.NewLine + "Validation method: Test set" + Environment.NewLine;
                    }

                    string rowrange;
                    string colrange;
                    // Missing range metadata falls back to the full extent; e.g. an OrigX of 50
                    // rows and 200 columns reads "1-50" and "1-200".
                    if (OrigX.GetMetadata("rowrange") == null)
                    {
                        rowrange = string.Format("1-{0}", OrigX.GetSize(0).ToString());
                    }
                    else
                    {
                        rowrange = OrigX.GetMetadata("rowrange");
                    }

                    if (OrigX.GetMetadata("colrange") == null)
                    {
                        colrange = string.Format("1-{0}", OrigX.GetSize(1).ToString());
                    }
                    else
                    {
                        colrange = OrigX.GetMetadata("colrange");
                    }

                    string rowrangey;
                    string colrangey;
                    if (OrigY.GetMetadata("rowrange") == null)
                    {
                        rowrangey = string.Format("1-{0}", OrigY.GetSize(0).ToString());
                    }
                    else
                    {
                        rowrangey = OrigY.GetMetadata("rowrange");
                    }

                    if (OrigY.GetMetadata("colrange") == null)
                    {
                        colrangey = string.Format("1-{0}", OrigY.GetSize(1).ToString());
                    }
                    else
                    {
                        colrangey = OrigY.GetMetadata("colrange");
                    }

                    string datatypex = string.Empty;
                    string datatypey = string.Empty;
                    datatypex = OrigX.GetMetadata("datatype");
                    datatypey = OrigY.GetMetadata("datatype");
                    // Only the exact metadata value "spectra" gives Spectra; null or any other
                    // value gives the non-spectra label.
                    if ((datatypex != null) && (datatypex == "spectra"))
                        datatypex = "Spectra";
                    else
                        datatypex = "Non Spectra";
                    if ((datatypey != null) && (datatypey == "spectra"))
                        datatypey = "Spectra";
                    else
                        datatypey = "Non-spectra";

                    string xname = string.Empty, yname = string.Empty;
                    // The parent matrix's name is preferred, so a subset built from a larger
                    // matrix is reported under that matrix's name.
                    if (OrigX.GetParentMatrix() != null)
                        xname = OrigX.GetParentMatrix().GetName();
                    else
                        xname = OrigX.GetName();

                    if (OrigY.GetParentMatrix() != null)
                        yname = OrigY.GetParentMatrix().GetName();
                    else
                        yname = OrigY.GetName();

                    description += Environment.NewLine + "Raw data used: " + Environment.NewLine;
                    description += Environment.NewLine + "   X: ";
                    description += Environment.NewLine + "       Name: " + xname;
                    description += Environment.NewLine + "       Type: " + datatypex + " data";
                    description += Environment.NewLine + "       Size: " + OrigX.GetSize(0) + " samples, " + OrigX.GetSize(1) + " variables";
                    description += Environment.NewLine + "       Sample set: " + rowrange;
                    description += Environment.NewLine + "       Variable set: " + colrange;
                    // Kept-out metadata is concatenated as is; when it is absent the line ends
                    // right after the colon.
                    description += Environment.NewLine + "       Samples kept out: " + OrigX.GetMetadata("rowkeepout");
                    description += Environment.NewLine + "       Variables kept out: " + OrigX.GetMetadata("columnkeepout");
                    description += Environment.NewLine + "       Weights: " + xWeightsText + Environment.NewLine;

                    description += Environment.NewLine + "   Y: ";
                    description += Environment.NewLine + "       Name: " + yname;
                    description += Environment.NewLine + "       Type: " + datatypey + " data";
                    description += Environment.NewLine + "       Size: " + OrigY.GetSize(0) + " samples, " + OrigY.GetSize(1) + " variables";
                    description += Environment.NewLine + "       Sample set: " + rowrangey;
                    description += Environment.NewLine + "       Variable set: " + colrangey;
                    description += Environment.NewLine + "       Samples kept out: " + OrigY.GetMetadata("rowkeepout");
                    description += Environment.NewLine + "       Variables kept out: " + OrigY.GetMetadata("columnkeepout");
                    description += Environment.NewLine + "       Weights: " + yWeightsText + Environment.NewLine;

                    TimeSpan ts = enTime - sttime;

                    // Created is the local time when the description is assembled, and the
                    // computation time is the span measured around model building.
                    description += Environment.NewLine + "Created: " + DateTime.Now;
                    description += Environment.NewLine + "Computation time: " + ts.ToString();
                    rt.SetMetadata("origin", description);
                    rt.SetMetadata("viewer", "mlrviewer");
                    // validation is stored as the method number, e.g. "2" for a test set, for
                    // readers that need the method without parsing the text.
                    rt.SetMetadata("validation", Convert.ToString(validationmethod));
                }

                // Runs whether or not the model was built, so the weight matrices are flagged the
                // same way on both paths.
                xWeights.FileNode = true;
                yWeights.FileNode = true;

                // Every MLR_ getter above reads state held by the library, so all of them must run
                // before this call; it runs once per successful MLR_Init, before rt is returned.
                MLR_Terminate();
                return rt;
            }
            else
                return null;
        }
        #endregion
    }
}
