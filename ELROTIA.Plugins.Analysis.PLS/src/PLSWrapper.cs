/*
 * Runs a partial least squares regression through the native corenumeric.dll engine and packs its
 * outputs into an IResult tree of named, read-only matrices. PLS drives one native session in a
 * fixed order: optional X and Y weights, model build, model outputs, validation, validation
 * outputs, warnings, metadata and a plain-text summary stored as the result's origin. Each native
 * getter fills a TMatrix that is converted to an IMatrix, given headers from X, Y or "Factor-"
 * labels, and placed under the "Raw data", "Results" or "Validation" node or directly under the
 * root. The order of calls matters because the engine keeps model and validation state between
 * them. ResToExplSam and ResToExplVar turn residual matrices into explained-variance matrices with
 * the same headers. CreateSegment builds a cross validation segment table through the same native
 * library.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using System.Windows.Forms;
using DataSelector;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Wraps the native PLS engine in corenumeric.dll and turns its outputs into a labelled result
    /// tree. The engine keeps the model as state between PLS_Init and PLS_Terminate, so every
    /// PLS_Get call depends on an earlier PLS_BuildModel and, for residuals, on a validation run in
    /// the same session.
    /// </summary>
    public class PLSWrapper
    {
        /// <summary>
        /// Id placed on output matrices the native getters fill and size themselves; only the
        /// matrices allocated here with explicit sizes skip it.
        /// </summary>
        private const int MatrixDataId = 2000;
        /// <summary>
        /// Id used only for the matrix passed to calculateHotellingT2Limits.
        /// </summary>
        private const int T2LimitsDataId = 31;

        /// <summary>
        /// PLS uses this reference without a null check in two places: once validation succeeds,
        /// and again at the end of a full run. A null application therefore fails only on those
        /// paths.
        /// </summary>
        private ELROTIA.Interfaces.IApplication app;

        /// <summary>
        /// Starts a native session; a return of 0 is the only value treated as success by PLS.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_Init();

        /// <summary>
        /// Ends the native session. Called only on the path where PLS_BuildModel returned 0 or -1.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern void PLS_Terminate();

        /// <summary>
        /// Returns 0 on full success; -1 still lets PLS add raw data, means, weights, loadings and
        /// scores, but no further results.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_BuildModel(
            TMatrix X, TMatrix Y,
            uint meancenter, uint maxpcs, uint method);

        /// <summary>
        /// Fills an unsized TMatrix with the X scores. PLS turns it into the "Scores" node, with
        /// X's sample row headers and "Factor-" column headers, and later reads its row count as
        /// the calibration sample count in the summary.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetXScores(TMatrix Xscores);

        /// <summary>
        /// PLS treats Y scores as having the same sample rows as X, so it copies X's row headers
        /// onto them and adds "Factor-" column headers.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetYScores(TMatrix Yscores);

        /// <summary>
        /// PLS labels the X loadings with factor rows and X variable columns. They are read on both
        /// full and partial builds.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetXLoadings(TMatrix Xloads);

        /// <summary>
        /// Labelled like the X loadings, except the columns take Y's variable headers.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetYLoadings(TMatrix Yloads);

        /// <summary>
        /// Raw beta coefficients. PLS converts them with the three-dimensional flag, and
        /// AddBRowHeaders then names the intercept row and the X variable rows.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetBeta(TMatrix Beta);

        /// <summary>
        /// Weighted counterpart of PLS_GetBeta. PLS labels it the same way and places it before the
        /// raw coefficients in the tree.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetWBeta(TMatrix beta);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetPrediction(TMatrix YPred);

        /// <summary>
        /// Loading weights are read only when the build returned 0. PLS labels them with factor
        /// rows and X variable columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetLoadingWeights(TMatrix LoadW);

        /// <summary>
        /// X means. PLS gives the result X's column headers and a single "X Means" row header, so
        /// it is laid out as one row with one value per X variable.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetXMeans(TMatrix XMeans);

        /// <summary>
        /// Y means, labelled the same way as the X means but with Y's column headers and a "Y
        /// Means" row header.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetYMeans(TMatrix yMeans);

        /// <summary>
        /// One call fills two buffers, so both must be fresh TMatrix objects. Sample leverage gets
        /// X sample rows and factor columns; variable leverage gets factor rows and X variable
        /// columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetLeverages(TMatrix SLev, TMatrix VLev);

        /// <summary>
        /// Fills the X and Y correlation loadings together. PLS converts both with
        /// ConvertTMatrixToIMatrix rather than the ConvertTMatrixToIMatrix1 used for most outputs,
        /// and gives both factor row headers.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetCorrelationLoadings(TMatrix CorrL, TMatrix YCorrL);

        /// <summary>
        /// Writes into a buffer that PLS allocates as maxpcs rows by the X column count, instead of
        /// one the engine sizes.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetRotationMatrix(TMatrix Rot);

        /// <summary>
        /// Writes into a buffer that PLS allocates as X rows by maxpcs columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetHotellingTSquare(TMatrix hotel);

        /// <summary>
        /// Sends per-variable X weights before the model is built. PLS skips this call when the
        /// weights matrix carries "IsConstant" metadata equal to "1".
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_SetXWeights(TMatrix XWeights);

        /// <summary>
        /// Y counterpart of PLS_SetXWeights, skipped under the same "IsConstant" rule.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_SetYWeights(TMatrix YWeights);

        /// <summary>
        /// Writes into a 1 by maxpcs buffer allocated in PLS. Its single row is headed "95% limit".
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetQResLim(TMatrix QR);

        /// <summary>
        /// Writes into a 6 by maxpcs buffer. PLS labels the rows Scores, Loading, Loadings Weights,
        /// Y Loadings, Min Scores and Max Scores, in that order.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetSquSum(TMatrix squsum);

        /// <summary>
        /// validationmethod is the same code PLS receives (0 leverage, 1 cross validation); jk
        /// turns on the uncertainty test, and nPCs is the factor count it uses.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_DoValidation(int validationmethod, TMatrix segments, int jk, uint nPCs);

        /// <summary>
        /// Test-set validation. PLS calls this instead of PLS_DoValidation when validationmethod is
        /// 2.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_DoTestValidation(TMatrix XTest, TMatrix YTest);

        /// <summary>
        /// Calibration and validation sample residuals come from one call. In test-set mode the
        /// validation matrix takes its row headers from XTest; in the other modes it takes them
        /// from X.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetSampleResiduals(TMatrix SResCal, TMatrix SResVal);

        /// <summary>
        /// Calibration and validation variable residuals. Both get X variable columns and factor
        /// row headers, and both are later turned into explained variance with ResToExplVar.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetVariableResiduals(TMatrix VResCal, TMatrix VResVal);

        /// <summary>
        /// Y sample residuals, handled like PLS_GetSampleResiduals, including the XTest row headers
        /// for validation in test-set mode.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetYSampleResiduals(TMatrix YSResCal, TMatrix YSResVal);

        /// <summary>
        /// Y variable residuals for calibration and validation, labelled with Y variable columns
        /// and factor rows.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetYVariableResiduals(TMatrix YVResCal, TMatrix YVResVal);

        /// <summary>
        /// Fills the X and Y residual cubes in one call. PLS converts the X cube at once and the Y
        /// cube later, after the Q-residuals.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetReconstructed(TMatrix XRes, TMatrix YRes);

        /// <summary>
        /// Test-set residuals. Read only when validationmethod is 2, into the Vtest and VrestestY
        /// buffers, which exist only in that mode.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetTestReconstructed(TMatrix XRes, TMatrix YRes);

        /// <summary>
        /// Calibration and validation RMSE. Each is labelled with factor rows and Y variable
        /// columns, and converted near the end of the validation block.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetRMSE(TMatrix RMSECal, TMatrix RMSEVal);

        /// <summary>
        /// X and Y total residuals from one call. PLS puts "Calibration" and "Validation" on
        /// dimension 1 and factor labels on the rows.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetTotalResiduals(TMatrix XTot, TMatrix YTot);

        /// <summary>
        /// Calibration and validation predictions, both converted as three-dimensional with
        /// "Factor-" layer headers.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetYPredicted(TMatrix YPredCal, TMatrix YPredVal);

        /// <summary>
        /// Returns the factor count the engine recommends after validation; PLS treats 0 as "use
        /// one factor" for the uncertainty test.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetSuggestedPC();

        /// <summary>
        /// Writes prediction diagnostics into a buffer PLS allocates as maxpcs by 9 by the Y column
        /// count.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetExtraValidation(TMatrix extraval);

        /// <summary>
        /// Calibration version of PLS_GetExtraValidation, with the same buffer shape. Its node is
        /// hidden.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetExtraValidationCal(TMatrix extraval);

        /// <summary>
        /// Writes into a buffer of Y rows by Y columns by maxpcs, allocated in PLS.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetStudentizedResiduals(TMatrix mat);

        /// <summary>
        /// Standard error of the predicted Y, written into a buffer of the same shape as the
        /// studentized residuals.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetYPredictedStandardError(TMatrix mat);

        /// <summary>
        /// Multiple correlation for calibration and validation, each labelled with factor rows and
        /// Y variable columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetMultipleCorrelation(TMatrix matcal, TMatrix matval);

        /// <summary>
        /// Writes into a buffer of X rows by maxpcs + 1, one column more than the requested factor
        /// count.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetQResiduals(TMatrix qressam);

        /// <summary>
        /// Fills a segment table of segment rows and at least sample columns; CreateSegment sizes
        /// the buffer.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int createsegment(uint SegType, uint segment, uint sample, uint totalSample, TMatrix values);

        /// <summary>
        /// Converts residual values in place to explained variance, per variable.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int restoexplvar(TMatrix matrix);

        /// <summary>
        /// Converts residual values in place to explained variance, per sample.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int restoexplsam(TMatrix matrix);

        /// <summary>
        /// Fills a 6 by numPCs table of T² limits, one row per significance level labelled in PLS.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int calculateHotellingT2Limits(uint numSams, uint numPCs, TMatrix limits);

        /// <summary>
        /// Segment-wise rotated scores, read only when validationmethod is 1 and uncertaintyTest is
        /// 1. PLS converts them as three-dimensional, with the layer axis named "Segment".
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKScores(TMatrix jkScores);

        /// <summary>
        /// Segment-wise rotated X loadings. Same conditions and layer naming as PLS_GetJKScores,
        /// with factor rows and X variable columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKLoadings(TMatrix jkLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKYLoadings(TMatrix jkYLoadings);

        /// <summary>
        /// Segment-wise rotated loading weights, labelled like the rotated X loadings.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKLoadingWeights(TMatrix jkLoadingWts);

        /// <summary>
        /// Per-segment B coefficients. PLS takes their row headers from X's column headers and
        /// their column headers from Y.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKBetaCoefficients(TMatrix jkBetaCoeff);

        /// <summary>
        /// Variance of the weighted beta coefficients. Two-dimensional, with X variables as rows
        /// and Y variables as columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKVarB(TMatrix jkVarB);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKVarScores(TMatrix jkVarScores);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKVarLoadings(TMatrix jkVarLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKVarYLoadings(TMatrix jkVarYLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKVarLoadingWts(TMatrix jkVarLoadingsWts);

        /// <summary>
        /// p-values for the X loadings, labelled like the loadings themselves: factor rows and X
        /// variable columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKSigniLoadings(TMatrix jkSigniLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKSigniLoadingWts(TMatrix jkSigniLoadingWts);

        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJKSigniYLoadings(TMatrix jkSigniYLoadings);

        /// <summary>
        /// p-values for the beta coefficients, labelled with X variables as rows and Y variables as
        /// columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetJackSigniB(TMatrix jkSigniB);

        /// <summary>
        /// Compares the fitted model against the limits matrix; must run before PLS_NumWarnings and
        /// PLS_GetWarnings.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_ComputeWarnings(TMatrix Warnlist);

        /// <summary>
        /// Number of warnings from the last PLS_ComputeWarnings; PLS uses it to size the 6-column
        /// buffer for PLS_GetWarnings.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_NumWarnings();

        /// <summary>
        /// Copies the warnings counted by PLS_NumWarnings into a buffer with that many rows and six
        /// columns. Matrix.GetWarningsAsText then turns that buffer into text.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PLS_GetWarnings(TMatrix warnings);

        /// <summary>
        /// The application is used only to post status bar messages.
        /// </summary>
        public PLSWrapper(ELROTIA.Interfaces.IApplication application)
        {
            // No other state is kept between calls. Each PLS run builds its result, buffers and
            // summary locally.
            app = application;
        }

        /// <summary>
        /// Labels rows of a beta matrix. Row 0 is the intercept and gets "B_0"; row i takes the
        /// name of X variable i-1, so value must hold at least rows-1 entries. A null array or null
        /// entry gives an empty header.
        /// </summary>
        private void AddBRowHeaders(IMatrix B, object[] value)
        {
            // rows includes the intercept. Example: an X with 5 variables gives a 6-row beta,
            // headed "B_0" followed by the five variable names.
            long rows = B.GetSize(0);
            String[] b = new String[rows];
            for (long i = 0; i < rows; i++)
            {
                if (i == 0)
                {
                    // i is always 0 on this branch, so the result is the literal "B_0".
                    b[i] = "B_" + Convert.ToString(i);
                }
                else
                {
                    // value is shifted by one because the intercept row has no matching X column.
                    b[i] = (value == null || value[i - 1] == null) ? string.Empty : Convert.ToString(value[i - 1]);
                }
            }
            // Dimension 0 is the row axis. X.GetHeaders(1, 0) supplies the column names that
            // become these row names.
            B.SetHeaders(0, 0, b);
        }

        /// <summary>
        /// Builds the cross validation segment table in native code and returns it as an IMatrix.
        /// </summary>
        public IMatrix CreateSegment(int SegType, int segment, int sample, int totalSample)
        {
            // Extra columns so segments can hold the remainder when totalSample exceeds
            // segment*sample. Example: 10 samples, 3 segments of 3 gives ceil((10-9)/3) = 1, so
            // each row has 4 columns. When the samples already fit, add is zero or negative and
            // the row is shortened.
            int add = (int)Math.Ceiling((float)(totalSample - (segment * sample)) / segment);
            // Rows are segments. Columns are the per-segment sample count plus the remainder
            // width, and createsegment writes into this preallocated buffer rather than sizing it
            // itself.
            TMatrix segments = Matrix.AllocateTMatrix(segment, sample + add);
            // The int arguments are cast to uint, so callers must pass non-negative counts.
            // segment must also be positive, because the float division above is by segment.
            createsegment((uint)SegType, (uint)segment, (uint)sample, (uint)totalSample, segments);
            // The returned IMatrix has no name or headers set here.
            return Matrix.ConvertTMatrixToIMatrix(segments);
        }

        /// <summary>
        /// Returns a read-only explained-variance copy of per-sample residuals with the source
        /// headers. resMatrix is converted first, so the native call works on the converted data.
        /// </summary>
        public IMatrix ResToExplSam(IMatrix resMatrix)
        {
            TMatrix tResMatrix = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplsam(tResMatrix);
            IMatrix iExpMatrix = Matrix.ConvertTMatrixToIMatrix(tResMatrix);
            iExpMatrix.SetEditable(false);
            // Row and column headers come from resMatrix, so the explained-variance matrix lines
            // up label for label with the residuals it came from.
            Matrix.CopyColumnHeaders(resMatrix, iExpMatrix);
            Matrix.CopyRowHeaders(resMatrix, iExpMatrix);
            iExpMatrix.SetDataType(DataType.REAL);
            return iExpMatrix;
        }

        /// <summary>
        /// Same as ResToExplSam, but explains variance per variable.
        /// </summary>
        public IMatrix ResToExplVar(IMatrix resMatrix)
        {
            // Only the native call differs from ResToExplSam: here the conversion is per variable.
            // The steps that follow are the same, so a labelling change in one method usually
            // belongs in the other too.
            TMatrix tResMatrix = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplvar(tResMatrix);
            IMatrix iExpMatrix = Matrix.ConvertTMatrixToIMatrix(tResMatrix);
            iExpMatrix.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, iExpMatrix);
            Matrix.CopyRowHeaders(resMatrix, iExpMatrix);
            iExpMatrix.SetDataType(DataType.REAL);
            return iExpMatrix;
        }

        /// <summary>
        /// Runs a full PLS model and returns its result tree, or null if X and Y row counts differ
        /// or the native session fails to start. validationmethod is 0 for leverage, 1 for cross
        /// validation and 2 for test set; segments must be non-null unless it is 2, and XTest and
        /// YTest are read only when it is 2. method selects the algorithm named in the summary: 0
        /// Kernel, 1 Wide Kernel, 2 Orthogonal Scores, 3 NIPALS. jkpcs of -1 means "take the
        /// suggested factor count".
        /// </summary>
        public IResult PLS(IMatrix OrigX, IMatrix OrigY, IMatrix X, IMatrix Y, IMatrix xWeights, IMatrix yWeights, IMatrix xWgtValues, IMatrix yWgtValues, int center, int maxpcs, int method, int validationmethod, IMatrix segments, IMatrix XTest, IMatrix YTest, int uncertaintyTest, int jkpcs, IMatrix warningLimits, String xWeightsText, String yWeightsText, String crossValMethod)
        {
            //first check that number of rows in X and Y are the same
            if (X.GetSize(0) != Y.GetSize(0))
            {
                // The native model needs one Y row per X row, so a mismatch stops before any
                // native call.
                return null;
            }

            // Any nonzero start status skips the whole run and returns null from the end of the
            // method.
            int status = PLS_Init();
            if (status == 0)
            {
                // The root is created as "PLS" and gains children in order: Raw data, Results,
                // then Validation and the outlier nodes when they apply.
                IResult result = new ELROTIA.Interfaces.Result("PLS");
                result.SetMetadata("creator", "ELROTIA.Plugins.Analysis.PLS");

                // -1 means no suggestion. It is replaced only when validation succeeds on a full
                // build, and it ends up in the optPC metadata and in the summary.
                int suggestedpcs = -1;
                // Weights flagged constant are not sent, so the engine uses its own default for
                // them. The result of each setter goes into status but is overwritten by
                // PLS_BuildModel.
                if (xWeights.GetMetadata("IsConstant") != "1")
                {
                    // ConvertIMatrixToTMatrix gets false as its second argument here and for X, Y,
                    // segments and the test data. The warning limits and the explained-variance
                    // inputs are converted with the one-argument form.
                    TMatrix xw = Matrix.ConvertIMatrixToTMatrix(xWeights, false);
                    status = PLS_SetXWeights(xw);
                }
                if (yWeights.GetMetadata("IsConstant") != "1")
                {
                    TMatrix yw = Matrix.ConvertIMatrixToTMatrix(yWeights, false);
                    status = PLS_SetYWeights(yw);
                }
                // The engine receives the selected X and Y. OrigX and OrigY are used only for the
                // raw data nodes and the summary text.
                TMatrix Xr = Matrix.ConvertIMatrixToTMatrix(X, false);
                TMatrix Yr = Matrix.ConvertIMatrixToTMatrix(Y, false);

                // t1 and t2 bracket only the model build; the summary reports this span as
                // computation time, so validation and result copying are not counted.
                System.DateTime t1 = System.DateTime.Now;
                // The ints are cast to uint. maxpcs also sizes the buffers this method allocates
                // itself, such as the 1 by maxpcs Q residual limits and the 6 by maxpcs T² limits.
                status = PLS_BuildModel(Xr, Yr, (uint)center, (uint)maxpcs, (uint)method);
                System.DateTime t2 = System.DateTime.Now;
                // -1 is a partial success: the block builds the raw data and main model nodes but
                // skips everything under the next status == 0 checks.
                if (status == 0 || status == -1)
                {
                    // The Raw data node has no item of its own. Its children are the X and Y
                    // clones, plus the validation inputs added further down on a full build.
                    Node node = new Node();
                    node.Name = "Raw data";
                    node.Item = null;
                    node.Children = new List<Node>();

                    // The raw data nodes hold clones of the original, pre-selection matrices, so
                    // later edits to the caller's matrices do not change the stored result.
                    IMatrix Xraw = OrigX.Clone();
                    Xraw.SetName("X", "x");
                    // The origin text is built from the clone after the SetName just above, so
                    // Name reads "X", and Size reads rows then columns, e.g. "Size : 30 X 100".
                    string origin = "Name : " + Xraw.GetName() + Environment.NewLine + "Size : " + Xraw.GetSize(0) + " X " + Xraw.GetSize(1) + Environment.NewLine + "Created : " + System.DateTime.Now.ToString();
                    Xraw.SetMetadata("origin", origin);
                    Xraw.SetEditable(false);
                    // Headers come from OrigX, not X, so the raw node keeps the labels of the
                    // unselected data.
                    Matrix.CopyColumnHeaders(OrigX, Xraw);
                    Matrix.CopyRowHeaders(OrigX, Xraw);
                    // In this method FileNode is set on the raw clones, the weights, the X
                    // residual cube, and each residual and explained-variance pair; the other
                    // outputs leave it unset.
                    Xraw.FileNode = true;
                    Node child = new Node(Xraw);
                    node.Children.Add(child);

                    IMatrix Yraw = OrigY.Clone();
                    Yraw.SetName("Y", "y");
                    origin = "Name : " + Yraw.GetName() + Environment.NewLine + "Size : " + Yraw.GetSize(0) + " X " + Yraw.GetSize(1) + Environment.NewLine + "Created : " + System.DateTime.Now.ToString();
                    Yraw.SetMetadata("origin", origin);
                    Yraw.SetEditable(false);
                    Matrix.CopyColumnHeaders(OrigY, Yraw);
                    Matrix.CopyRowHeaders(OrigY, Yraw);
                    Yraw.FileNode = true;
                    child = new Node(Yraw);
                    node.Children.Add(child);

                    result.AddChildNode(result.GetRootNode(), node);

                    Node nodeResults = new Node();
                    nodeResults.Name = "Results";
                    nodeResults.Item = null;
                    nodeResults.Children = new List<Node>();

                    // scores is assigned on every path through this block. The summary at the end
                    // reads its row count in every validation mode.
                    IMatrix scores = null;
                    // Validation inputs are shown under "Raw data" only on full success.
                    if (status == 0)
                    {
                        // XTest and YTest are the caller's own objects, not copies, so renaming,
                        // retyping and locking them here changes the caller's matrices as well.
                        if (validationmethod == 2)
                        {
                            XTest.SetName("X Validation Data", "xtest");
                            XTest.SetDataType(DataType.REAL);
                            XTest.SetEditable(false);
                            child = new Node(XTest);
                            node.Children.Add(child);

                            YTest.SetName("Y Validation Data", "ytest");
                            YTest.SetDataType(DataType.REAL);
                            YTest.SetEditable(false);
                            child = new Node(YTest);
                            node.Children.Add(child);
                        } else if (validationmethod == 1)
                        {
                            // This is the visible text form of the segments. The segments object
                            // itself is added further down as a hidden node, where it is renamed
                            // again.
                            segments.SetName("Cross Validation Segments", "Cross Validation Segments");
                            segments.SetEditable(false);
                            // Each segment becomes one text row listing its sample numbers
                            // separated by commas; zero entries are padding and are dropped.
                            // Example: row {3, 7, 0} becomes "3,7".
                            IMatrix segmentsmatrix = new Matrix("Cross Validation Segments", DataType.STRING, segments.GetSize(0), 1);
                            segmentsmatrix.SetHeaderCount(0, 1);
                            string segrow;
                            for (int i = 0; i < segments.GetSize(0); i++)
                            {
                                // The first column is taken without the zero check, so a leading 0
                                // would still appear.
                                segrow = segments.GetElement(i, 0).ToString();
                                for (int j = 1; j < segments.GetSize(1); j++)
                                {
                                    if (Convert.ToInt32(segments.GetElement(i, j)) != 0)
                                    {
                                        // Non-zero elements are appended in their default string
                                        // form, the same form used for the first column.
                                        segrow = segrow + "," + segments.GetElement(i, j);
                                    }
                                }
                                segmentsmatrix.SetElement(segrow, i, 0);
                                segmentsmatrix.SetHeader(0, 0, i, "Segment#" + (i + 1));
                            }
                            segmentsmatrix.SetMetadata("type", "information");
                            Node segs_node = new Node(segmentsmatrix);
                            node.Children.Add(segs_node);
                        }
                    }

                    // Every engine-sized getter follows this pattern: a new TMatrix tagged
                    // MatrixDataId, a native fill, a conversion with ConvertTMatrixToIMatrix1(…,
                    // true), then a name, headers and a lock.
                    TMatrix tMatrix = new TMatrix();
                    tMatrix.id = MatrixDataId;
                    PLS_GetXMeans(tMatrix);
                    // The native getter sizes tMatrix; each getter needs a fresh TMatrix with
                    // MatrixDataId because the previous one now holds converted data.
                    IMatrix xMeans = Matrix.ConvertTMatrixToIMatrix1(tMatrix, true);
                    xMeans.SetName("X Means", "xmeans");
                    // Column headers come from X, the selected data, so each mean is labelled with
                    // its variable.
                    Matrix.CopyColumnHeaders(X, xMeans);
                    String[] xMeansColHeaders = { "X Means" };
                    xMeans.SetHeaders(0, 0, xMeansColHeaders);
                    xMeans.SetEditable(false);

                    Node xmeans = new Node(xMeans);
                    nodeResults.Children.Add(xmeans);

                    // The caller's weights matrices are renamed, locked and added to the tree
                    // directly, not copied.
                    xWeights.SetName("X Weights", "xweights");
                    xWeights.SetDataType(DataType.REAL);
                    xWeights.SetEditable(false);

                    // The caller's weights matrix keeps its values. Only its headers are
                    // overwritten: X's variable names on the columns and a single "X Weights" row
                    // label.
                    Matrix.CopyColumnHeaders(X, xWeights);
                    String[] xWeightsColHeader = { "X Weights" };
                    xWeights.SetHeaders(0, 0, xWeightsColHeader);

                    Node xweights = new Node(xWeights);
                    nodeResults.Children.Add(xweights);

                    tMatrix = new TMatrix();
                    tMatrix.id = MatrixDataId;
                    PLS_GetYMeans(tMatrix);
                    IMatrix yMeans = Matrix.ConvertTMatrixToIMatrix1(tMatrix, true);
                    yMeans.SetName("Y Means", "ymeans");
                    yMeans.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, yMeans);
                    String[] yMeansColHeaders = { "Y Means" };
                    yMeans.SetHeaders(0, 0, yMeansColHeaders);
                    // The xmeans variable is reused for the Y means node. Only the Node object
                    // added to the list matters, not the variable name.
                    xmeans = new Node(yMeans);
                    nodeResults.Children.Add(xmeans);

                    yWeights.SetName("Y Weights", "yweights");
                    yWeights.SetDataType(DataType.REAL);
                    yWeights.SetEditable(false);

                    Matrix.CopyColumnHeaders(Y, yWeights);
                    String[] yWeightsColHeaders = { "Y Weights" };
                    yWeights.SetHeaders(0, 0, yWeightsColHeaders);
                    xweights = new Node(yWeights);
                    nodeResults.Children.Add(xweights);

                    // These three inputs are optional. A null weight-value matrix or limits matrix
                    // simply adds no hidden node.
                    if (xWgtValues != null)
                    {
                        xweights = new Node(xWgtValues);
                        xWgtValues.SetName("xWeightValues", "xweightvalues");
                        // Hidden nodes keep the weight values, limits and segments in the result
                        // for later use without showing them in the tree.
                        xWgtValues.SetMetadata("visible", "false");
                        nodeResults.Children.Add(xweights);
                    }

                    if (yWgtValues != null)
                    {
                        xweights = new Node(yWgtValues);
                        yWgtValues.SetName("yWeightValues", "yweightvalues");
                        yWgtValues.SetMetadata("visible", "false");
                        nodeResults.Children.Add(xweights);
                    }

                    if (warningLimits != null)
                    {
                        xweights = new Node(warningLimits);
                        warningLimits.SetName("Warning Limits", "warninglimits");
                        warningLimits.SetMetadata("visible", "false");
                        nodeResults.Children.Add(xweights);
                    }

                    // segments is non-null for leverage runs as well, since PLS_DoValidation below
                    // also converts it, so this hidden node appears in every mode but test set,
                    // when it may be null.
                    if (segments != null)
                    {
                        // This rename replaces the "Cross Validation Segments" name set earlier in
                        // cross validation mode, because both refer to the same object.
                        xweights = new Node(segments);
                        segments.SetName("crossvalsegments", "segments");
                        segments.SetMetadata("visible", "false");
                        nodeResults.Children.Add(xweights);
                    }
                    tMatrix = new TMatrix();
                    tMatrix.id = MatrixDataId;
                    // Means, weights, loadings and scores are the only model outputs read when the
                    // build returned -1; everything else waits for status 0.
                    PLS_GetXLoadings(tMatrix);
                    IMatrix xLoading = Matrix.ConvertTMatrixToIMatrix1(tMatrix, true);
                    xLoading.SetName("X Loadings", "xloadings");
                    Matrix.CopyColumnHeaders(X, xLoading);
                    Matrix.AddRowHeaders(xLoading, false, "Factor-");
                    xLoading.SetEditable(false);

                    Node node_xloads = new Node(xLoading);
                    nodeResults.Children.Add(node_xloads);

                    TMatrix tMat = new TMatrix();
                    tMat.id = MatrixDataId;
                    PLS_GetYLoadings(tMat);
                    IMatrix yLoading = Matrix.ConvertTMatrixToIMatrix1(tMat, true);
                    yLoading.SetName("Y Loadings", "yloadings");
                    Matrix.CopyColumnHeaders(Y, yLoading);
                    Matrix.AddRowHeaders(yLoading, false, "Factor-");
                    yLoading.SetEditable(false);

                    Node node_yloads = new Node(yLoading);
                    nodeResults.Children.Add(node_yloads);

                    TMatrix tMx = new TMatrix();
                    tMx.id = MatrixDataId;
                    // scores keeps this matrix after the block so the summary can report the
                    // calibration sample count from its row count.
                    PLS_GetXScores(tMx);
                    scores = Matrix.ConvertTMatrixToIMatrix1(tMx, true);
                    Matrix.AddColHeaders(scores, false, "Factor-");
                    Matrix.CopyRowHeaders(X, scores);
                    scores.SetName("Scores", "scores");
                    scores.SetEditable(false);

                    Node node_scores = new Node(scores);
                    nodeResults.Children.Add(node_scores);

                    TMatrix tM = new TMatrix();
                    tM.id = MatrixDataId;
                    PLS_GetYScores(tM);
                    IMatrix yScore = Matrix.ConvertTMatrixToIMatrix1(tM, true);
                    yScore.SetName("Y Scores", "yscores");
                    Matrix.AddColHeaders(yScore, false, "Factor-");
                    Matrix.CopyRowHeaders(X, yScore);
                    yScore.SetEditable(false);

                    Node node_yscores = new Node(yScore);
                    nodeResults.Children.Add(node_yscores);

                    // Results is attached to the root here. Outputs from a full build are still
                    // added afterwards through nodeResults.Children.
                    result.AddChildNode(result.GetRootNode(), nodeResults);

                    // Everything below needs a fully built model; a -1 build stops at scores.
                    if (status == 0)
                    {
                        TMatrix tMatri = new TMatrix();
                        tMatri.id = MatrixDataId;
                        // Loading weights get factor rows and X variable columns, the same layout
                        // as the X loadings.
                        PLS_GetLoadingWeights(tMatri);
                        IMatrix loadingWts = Matrix.ConvertTMatrixToIMatrix1(tMatri, true);
                        loadingWts.SetName("Loading weights", "loadingweights");
                        Matrix.AddRowHeaders(loadingWts, false, "Factor-");
                        Matrix.CopyColumnHeaders(X, loadingWts);
                        loadingWts.SetEditable(false);

                        Node node_loadingwts = new Node(loadingWts);
                        nodeResults.Children.Add(node_loadingwts);

                        TMatrix tOMatrix = new TMatrix();
                        // The Q residual limits buffer is allocated here as 1 by maxpcs, one 95%
                        // limit per factor, instead of being sized by the engine.
                        tOMatrix = Matrix.AllocateTMatrix(1, maxpcs);
                        PLS_GetQResLim(tOMatrix);
                        IMatrix Green = Matrix.ConvertTMatrixToIMatrix1(tOMatrix, true);
                        Green.SetName("Q Residual Limits", "qreslim");
                        Green.SetEditable(false);
                        Matrix.AddColHeaders(Green, false, "Factor-");
                        String[] Headers = { "95% limit" };
                        Green.SetHeaders(0, 0, Headers);

                        Node node_green = new Node(Green);
                        nodeResults.Children.Add(node_green);

                        // One T² value per sample and factor, so the buffer is samples by maxpcs.
                        TMatrix hotel = Matrix.AllocateTMatrix(X.GetSize(0), maxpcs);
                        PLS_GetHotellingTSquare(hotel);
                        IMatrix hotellingT2 = Matrix.ConvertTMatrixToIMatrix1(hotel, true);
                        hotellingT2.SetName("Hotelling's T²", "hotellingt2");
                        Matrix.CopyRowHeaders(X, hotellingT2);
                        Matrix.AddColHeaders(hotellingT2, false, "Factor-");
                        hotellingT2.SetEditable(false);
                        node_green = new Node(hotellingT2);
                        nodeResults.Children.Add(node_green);

                        // Six rows match the six significance levels labelled below; rows and
                        // labels must stay in the same order.
                        TMatrix tmatrix = Matrix.AllocateTMatrix(6, maxpcs);
                        tmatrix.id = T2LimitsDataId;
                        // The engine call takes only the X sample count and maxpcs as inputs,
                        // together with the preallocated 6 by maxpcs buffer.
                        calculateHotellingT2Limits((uint)X.GetSize(0), (uint)maxpcs, tmatrix);
                        IMatrix T2Limits = Matrix.ConvertTMatrixToIMatrix1(tmatrix, true);
                        T2Limits.SetName("Hotelling's T² limits", "hotellingt2lim");
                        T2Limits.SetEditable(false);
                        Matrix.AddColHeaders(T2Limits, false, "Factor-");
                        String[] T2LimitsHeaders = { "0.1%", "0.5%", "1%", "5%", "10%", "25%" };
                        T2Limits.SetHeaders(0, 0, T2LimitsHeaders);
                        T2Limits.SetDataType(DataType.REAL);
                        node_green = new Node(T2Limits);
                        nodeResults.Children.Add(node_green);

                        TMatrix tMat_wbeta = new TMatrix();
                        tMat_wbeta.id = MatrixDataId;
                        PLS_GetWBeta(tMat_wbeta);
                        // Beta is three-dimensional: rows are the intercept plus X variables,
                        // columns are Y variables and layers are factors.
                        IMatrix Wbeta = Matrix.ConvertTMatrixToIMatrix1(tMat_wbeta, true, true);
                        Wbeta.SetName("Beta Coefficients (weighted)", "betaweighted");
                        Wbeta.SetEditable(false);
                        // X.GetHeaders(1, 0) gives X's variable names, which become rows 1 onward
                        // after the "B_0" intercept row.
                        AddBRowHeaders(Wbeta, X.GetHeaders(1, 0));
                        // Each layer is one factor and gets a "Factor-" prefixed label; Y's
                        // variable names go on the columns.
                        Matrix.AddLayerHeaders(Wbeta, false, "Factor-");
                        Matrix.CopyColumnHeaders(Y, Wbeta);

                        Node node_Wbeta = new Node(Wbeta);
                        nodeResults.Children.Add(node_Wbeta);

                        TMatrix tMatri_beta = new TMatrix();
                        tMatri_beta.id = MatrixDataId;
                        PLS_GetBeta(tMatri_beta);
                        IMatrix Beta = Matrix.ConvertTMatrixToIMatrix1(tMatri_beta, true, true);
                        Beta.SetName("Beta Coefficients (raw)", "beta");
                        Beta.SetEditable(false);
                        AddBRowHeaders(Beta, X.GetHeaders(1, 0));
                        Matrix.AddLayerHeaders(Beta, false, "Factor-");
                        Matrix.CopyColumnHeaders(Y, Beta);

                        Node node_betaraw = new Node(Beta);
                        nodeResults.Children.Add(node_betaraw);

                        TMatrix tMatrix_Sev = new TMatrix();
                        tMatrix_Sev.id = MatrixDataId;
                        TMatrix tMatrix_VLev = new TMatrix();
                        tMatrix_VLev.id = MatrixDataId;
                        // Both leverage buffers are filled by this single call and converted
                        // separately below.
                        PLS_GetLeverages(tMatrix_Sev, tMatrix_VLev);

                        IMatrix sampleLev = Matrix.ConvertTMatrixToIMatrix1(tMatrix_Sev, true);
                        sampleLev.SetName("Sample Leverage", "sampleleverage");
                        Matrix.CopyRowHeaders(X, sampleLev);
                        Matrix.AddColHeaders(sampleLev, false, "Factor-");
                        sampleLev.SetEditable(false);
                        sampleLev.SetDataType(DataType.REAL);
                        Node node_leverage = new Node(sampleLev);
                        nodeResults.Children.Add(node_leverage);

                        IMatrix variableLev = Matrix.ConvertTMatrixToIMatrix1(tMatrix_VLev, true);
                        variableLev.SetName("Variable Leverage", "variableleverage");
                        variableLev.SetEditable(false);
                        Matrix.CopyColumnHeaders(X, variableLev);
                        Matrix.AddRowHeaders(variableLev, false, "Factor-");
                        variableLev.SetDataType(DataType.REAL);

                        Node node_variablelev = new Node(variableLev);
                        nodeResults.Children.Add(node_variablelev);

                        TMatrix tMatrix_corr = new TMatrix();
                        tMatrix_corr.id = MatrixDataId;
                        TMatrix tMatrix_yCorr = new TMatrix();
                        tMatrix_yCorr.id = MatrixDataId;
                        PLS_GetCorrelationLoadings(tMatrix_corr, tMatrix_yCorr);

                        // These two, the square sums and the warnings are converted with
                        // ConvertTMatrixToIMatrix rather than ConvertTMatrixToIMatrix1.
                        IMatrix corr = Matrix.ConvertTMatrixToIMatrix(tMatrix_corr);
                        corr.SetName("X Correlation Loadings", "xcorrelation");
                        corr.SetEditable(false);
                        Matrix.CopyColumnHeaders(X, corr);
                        Matrix.AddRowHeaders(corr, false, "Factor-");

                        IMatrix corryload = Matrix.ConvertTMatrixToIMatrix(tMatrix_yCorr);
                        corryload.SetName("Y Correlation Loadings", "ycorrelation");
                        corryload.SetEditable(false);
                        Matrix.CopyColumnHeaders(Y, corryload);
                        Matrix.AddRowHeaders(corryload, false, "Factor-");

                        Node node_xcorr = new Node(corr);
                        nodeResults.Children.Add(node_xcorr);

                        Node node_ycorr = new Node(corryload);
                        nodeResults.Children.Add(node_ycorr);

                        // Six rows match the six square sum labels below.
                        TMatrix temp = Matrix.AllocateTMatrix(6, maxpcs);
                        PLS_GetSquSum(temp);
                        IMatrix squsum = Matrix.ConvertTMatrixToIMatrix(temp);
                        squsum.SetName("Square Sums", "squsum");
                        squsum.SetEditable(false);
                        Matrix.AddColHeaders(squsum, false, "Factor-");
                        String[] squsumheaders = { "Scores", "Loading", "Loadings Weights", "Y Loadings", "Min Scores", "Max Scores" };
                        // The six row labels must stay in the same order as the rows of the 6 by
                        // maxpcs buffer.
                        squsum.SetHeaders(0, 0, squsumheaders);

                        Node node_squsum = new Node(squsum);
                        nodeResults.Children.Add(node_squsum);

                        // Rotation has one row per factor and one column per X variable.
                        TMatrix tMatri_rot = Matrix.AllocateTMatrix(maxpcs, X.GetSize(1));
                        PLS_GetRotationMatrix(tMatri_rot);
                        // The buffer was allocated here with an explicit size, so it carries no
                        // MatrixDataId before the call.
                        IMatrix Rot = Matrix.ConvertTMatrixToIMatrix1(tMatri_rot, true);
                        Rot.SetName("Rotation", "rotation");
                        Matrix.AddRowHeaders(Rot, false, "Factor-");
                        Matrix.CopyColumnHeaders(X, Rot);
                        Rot.SetEditable(false);
                        Node node_rot = new Node(Rot);
                        nodeResults.Children.Add(node_rot);

                        // Twelve buffers for the residual and RMSE getters are prepared before
                        // validation runs. They are read only inside the doval == 0 branch.
                        TMatrix resvresidual = new TMatrix();
                        resvresidual.id = MatrixDataId;
                        TMatrix totalCal = new TMatrix();
                        totalCal.id = MatrixDataId;
                        TMatrix varResVal = new TMatrix();
                        varResVal.id = MatrixDataId;
                        TMatrix varResidualsCal = new TMatrix();
                        varResidualsCal.id = MatrixDataId;
                        TMatrix CalSam = new TMatrix();
                        CalSam.id = MatrixDataId;
                        TMatrix yResiduals = new TMatrix();
                        yResiduals.id = MatrixDataId;
                        TMatrix YtotalCal = new TMatrix();
                        YtotalCal.id = MatrixDataId;
                        TMatrix YvarResVal = new TMatrix();
                        YvarResVal.id = MatrixDataId;
                        TMatrix YvarResCal = new TMatrix();
                        YvarResCal.id = MatrixDataId;
                        TMatrix YsamCal = new TMatrix();
                        YsamCal.id = MatrixDataId;
                        TMatrix RMSECal = new TMatrix();
                        RMSECal.id = MatrixDataId;
                        TMatrix RMSEVal = new TMatrix();
                        RMSEVal.id = MatrixDataId;

                        // doval stays 0 unless the validation call fails; every validation node
                        // depends on it.
                        int doval = 0;
                        // VTest, VTestY, Vtest and VrestestY are used only in test-set mode.
                        // XsamVal and YsamVal are set up the same way in both branches.
                        TMatrix VTest, VTestY, Vtest, VrestestY;
                        TMatrix XsamVal, YsamVal;
                        // Test-set validation needs the extra buffers for test residuals; the
                        // other modes leave Vtest and VrestestY null, so only the test-set
                        // branches below may use them.
                        if (validationmethod == 2)
                        {
                            VTest = Matrix.ConvertIMatrixToTMatrix(XTest, false);
                            VTestY = Matrix.ConvertIMatrixToTMatrix(YTest, false);
                            XsamVal = new TMatrix();
                            XsamVal.id = MatrixDataId;
                            YsamVal = new TMatrix();
                            YsamVal.id = MatrixDataId;
                            Vtest = new TMatrix();
                            Vtest.id = MatrixDataId;
                            VrestestY = new TMatrix();
                            VrestestY.id = MatrixDataId;
                            // Test-set validation takes no segments and no uncertainty settings,
                            // so uncertaintyTest and jkpcs have no effect in this mode.
                            doval = PLS_DoTestValidation(VTest, VTestY);
                        }
                        else
                        {
                            // Every validationmethod other than 2, including values outside 0 to
                            // 2, goes through this branch, and the code is passed straight to the
                            // engine.
                            TMatrix segs = Matrix.ConvertIMatrixToTMatrix(segments, false);
                            XsamVal = new TMatrix();
                            XsamVal.id = MatrixDataId;
                            YsamVal = new TMatrix();
                            YsamVal.id = MatrixDataId;
                            Vtest = null;
                            VrestestY = null;
                            doval = PLS_DoValidation(validationmethod, segs, uncertaintyTest, (uint)jkpcs);
                        }
                        // A nonzero doval skips every validation node. The Raw data and Results
                        // nodes stay, and modeltype is set to empty further down.
                        if (doval == 0)
                        {
                            // From here on, every getter reads results of the validation just run.
                            this.app.SetStatusBarText("Validation completed successfully. Adding nodes", StatusType.Message);
                            // The Validation node is added to the root before it has children and
                            // is filled through AddChildNode. Results, by contrast, is filled
                            // through its Children list and attached afterwards.
                            Node validationnode = new Node();
                            validationnode.Name = "Validation";
                            validationnode.Item = null;
                            result.AddChildNode(result.GetRootNode(), validationnode);

                            // The X and Y residual cubes arrive together. The Y cube is converted
                            // much later, so it appears after the X sample Q-residuals in the
                            // tree.
                            PLS_GetReconstructed(resvresidual, yResiduals);

                            // X residuals are samples by variables by factor; the layer headers
                            // mark the factor count.
                            IMatrix ResidualFirstAll = Matrix.ConvertTMatrixToIMatrix1(resvresidual, true, true);
                            ResidualFirstAll.SetName("X Residuals", "xresiduals");
                            ResidualFirstAll.SetEditable(false);
                            // SetLayerName names the third axis. Only some of the
                            // three-dimensional outputs set it: "Factor", "Factor:", "Y" or
                            // "Segment".
                            ResidualFirstAll.SetLayerName("Factor");
                            Matrix.AddLayerHeaders(ResidualFirstAll, true, "Factor-");
                            Matrix.CopyColumnHeaders(X, ResidualFirstAll);
                            Matrix.CopyRowHeaders(X, ResidualFirstAll);
                            Node residual1 = new Node(ResidualFirstAll);
                            result.AddChildNode(validationnode, residual1);

                            if (validationmethod == 2)
                            {
                                PLS_GetTestReconstructed(Vtest, VrestestY);
                                IMatrix ResidualFirstAllVAl = Matrix.ConvertTMatrixToIMatrix1(Vtest, true, true);
                                ResidualFirstAllVAl.SetName("X Validation Residuals", "xtestresiduals");
                                ResidualFirstAllVAl.SetEditable(false);
                                Matrix.AddLayerHeaders(ResidualFirstAllVAl, true, "Factor-");
                                // Test residuals take both row and column headers from XTest,
                                // since their rows are test samples.
                                Matrix.CopyColumnHeaders(XTest, ResidualFirstAllVAl);
                                Matrix.CopyRowHeaders(XTest, ResidualFirstAllVAl);
                                residual1 = new Node(ResidualFirstAllVAl);
                                result.AddChildNode(validationnode, residual1);
                            }
                            // The X and Y totals are filled together. The Y totals are converted
                            // further down and given the same Calibration and Validation labels.
                            PLS_GetTotalResiduals(totalCal, YtotalCal);
                            // Total residuals have a calibration row and a validation row per
                            // factor column.
                            IMatrix XtotalCal = Matrix.ConvertTMatrixToIMatrix1(totalCal, false);
                            XtotalCal.SetName("X Total Residuals", "resxtot");
                            XtotalCal.SetEditable(false);
                            Matrix.AddRowHeaders(XtotalCal, true, "Factor-");
                            String[] tootalrow = { "Calibration", "Validation" };
                            // Dimension 1 is the axis that X.GetHeaders(1, 0) elsewhere reads
                            // variable names from, so these two labels head the columns and the
                            // factor labels head the rows.
                            XtotalCal.SetHeaders(1, 0, tootalrow);
                            residual1 = new Node(XtotalCal);
                            result.AddChildNode(validationnode, residual1);

                            // Calibration and validation variable residuals are both labelled with
                            // X's variable columns, whatever the validation mode.
                            PLS_GetVariableResiduals(varResidualsCal, varResVal);
                            IMatrix tempvarResidualsCal = Matrix.ConvertTMatrixToIMatrix1(varResidualsCal, false);
                            tempvarResidualsCal.SetName("X Variable Residuals", "resxcalvar");
                            tempvarResidualsCal.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, tempvarResidualsCal);
                            Matrix.AddRowHeaders(tempvarResidualsCal, true, "Factor-");
                            residual1 = new Node(tempvarResidualsCal);
                            result.AddChildNode(validationnode, residual1);

                            IMatrix varResidualsVal = Matrix.ConvertTMatrixToIMatrix1(varResVal, false);
                            varResidualsVal.SetName("X Variable Validation Residuals", "resxvalvar");
                            varResidualsVal.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, varResidualsVal);
                            Matrix.AddRowHeaders(varResidualsVal, true, "Factor-");
                            residual1 = new Node(varResidualsVal);
                            result.AddChildNode(validationnode, residual1);

                            PLS_GetSampleResiduals(CalSam, XsamVal);
                            IMatrix tempCalSam = Matrix.ConvertTMatrixToIMatrix1(CalSam, false);
                            tempCalSam.SetName("X Sample Residuals", "resxcalsamp");
                            tempCalSam.SetEditable(false);
                            Matrix.CopyRowHeaders(X, tempCalSam);
                            Matrix.AddColHeaders(tempCalSam, true, "Factor-");
                            residual1 = new Node(tempCalSam);
                            result.AddChildNode(validationnode, residual1);

                            IMatrix xSamValRes = Matrix.ConvertTMatrixToIMatrix1(XsamVal, false);
                            xSamValRes.SetName("X Sample Validation Residuals", "resxvalsamp");
                            xSamValRes.SetEditable(false);
                            // In test-set mode validation sample residuals belong to XTest's
                            // samples; in the other modes they belong to the calibration samples.
                            if (validationmethod == 2)
                            {
                                Matrix.CopyRowHeaders(XTest, xSamValRes);
                            }
                            else
                            {
                                Matrix.CopyRowHeaders(X, xSamValRes);
                            }
                            Matrix.AddColHeaders(xSamValRes, true, "Factor-");
                            residual1 = new Node(xSamValRes);
                            result.AddChildNode(validationnode, residual1);

                            // Q-residuals
                            TMatrix qres = Matrix.AllocateTMatrix(X.GetSize(0), maxpcs + 1);
                            // Column headers are added across all maxpcs + 1 columns of the
                            // buffer.
                            PLS_GetQResiduals(qres);
                            IMatrix qresXcalsamp = Matrix.ConvertTMatrixToIMatrix1(qres, true);
                            qresXcalsamp.SetName("X Sample Q-Residuals", "qresxcalsamp");
                            qresXcalsamp.SetEditable(false);
                            // FileNode is set on the X residual matrix, not on the Q residual one.
                            ResidualFirstAll.FileNode = true;
                            Matrix.CopyRowHeaders(X, qresXcalsamp);
                            Matrix.AddColHeaders(qresXcalsamp, true, "Factor-");
                            Node qresNode = new Node(qresXcalsamp);
                            result.AddChildNode(validationnode, qresNode);

                            // yResiduals was filled by PLS_GetReconstructed. Converting it here
                            // only affects where it appears in the tree.
                            IMatrix yvarResCal = Matrix.ConvertTMatrixToIMatrix1(yResiduals, true, true);
                            yvarResCal.SetName("Y Residuals", "yresiduals");
                            yvarResCal.SetEditable(false);
                            yvarResCal.SetLayerName("Factor");
                            Matrix.AddLayerHeaders(yvarResCal, true, "Factor-");
                            Matrix.CopyColumnHeaders(Y, yvarResCal);
                            Matrix.CopyRowHeaders(X, yvarResCal);
                            residual1 = new Node(yvarResCal);
                            result.AddChildNode(validationnode, residual1);

                            if (validationmethod == 2)
                            {
                                IMatrix residualFirstYAll = Matrix.ConvertTMatrixToIMatrix1(VrestestY, true, true);
                                residualFirstYAll.SetName("Y Validation Residuals", "ytestresiduals");
                                residualFirstYAll.SetEditable(false);
                                Matrix.CopyColumnHeaders(YTest, residualFirstYAll);
                                Matrix.CopyRowHeaders(XTest, residualFirstYAll);
                                Matrix.AddLayerHeaders(residualFirstYAll, true, "Factor-");
                                residual1 = new Node(residualFirstYAll);
                                result.AddChildNode(validationnode, residual1);
                            }
                            // Both RMSE buffers are filled now but converted near the end of the
                            // block, after multiple correlation.
                            PLS_GetRMSE(RMSECal, RMSEVal);

                            // Studentized Stuff
                            TMatrix stat = Matrix.AllocateTMatrix(Y.GetSize(0), Y.GetSize(1), maxpcs);
                            // The buffer is sized from Y's rows and columns and maxpcs, so there
                            // is one layer per factor up to the requested count.
                            PLS_GetStudentizedResiduals(stat);
                            IMatrix stStat = Matrix.ConvertTMatrixToIMatrix1(stat, true, true);
                            stStat.SetName("Studentized Residuals", "studtresiduals");
                            stStat.SetEditable(false);
                            Matrix.AddLayerHeaders(stStat, false, "Factor-");
                            Matrix.CopyColumnHeaders(Y, stStat);
                            Matrix.CopyRowHeaders(X, stStat);
                            residual1 = new Node(stStat);
                            result.AddChildNode(validationnode, residual1);

                            IMatrix YtotalResCal = Matrix.ConvertTMatrixToIMatrix1(YtotalCal, false);
                            YtotalResCal.SetName("Y Total Residuals", "resytot");
                            YtotalResCal.SetEditable(false);
                            Matrix.AddRowHeaders(YtotalResCal, true, "Factor-");
                            // The same header array is reused for the Y totals.
                            tootalrow[0] = "Calibration"; tootalrow[1] = "Validation";
                            YtotalResCal.SetHeaders(1, 0, tootalrow);
                            residual1 = new Node(YtotalResCal);
                            result.AddChildNode(validationnode, residual1);

                            PLS_GetYVariableResiduals(YvarResCal, YvarResVal);
                            IMatrix tempYvarResCal = Matrix.ConvertTMatrixToIMatrix1(YvarResCal, false);
                            tempYvarResCal.SetName("Y Variable Residuals", "resycalvar");
                            tempYvarResCal.SetEditable(false);
                            Matrix.CopyColumnHeaders(Y, tempYvarResCal);
                            Matrix.AddRowHeaders(tempYvarResCal, true, "Factor-");
                            Node tempNode = new Node(tempYvarResCal);
                            result.AddChildNode(validationnode, tempNode);

                            IMatrix yVarValRes = Matrix.ConvertTMatrixToIMatrix1(YvarResVal, false);
                            yVarValRes.SetName("Y Variable Validation Residuals", "resyvalvar");
                            yVarValRes.SetEditable(false);
                            Matrix.CopyColumnHeaders(Y, yVarValRes);
                            Matrix.AddRowHeaders(yVarValRes, true, "Factor-");
                            tempNode = new Node(yVarValRes);
                            result.AddChildNode(validationnode, tempNode);

                            PLS_GetYSampleResiduals(YsamCal, YsamVal);
                            IMatrix tempYsamCal = Matrix.ConvertTMatrixToIMatrix1(YsamCal, false);
                            tempYsamCal.SetName("Y Sample Residuals", "resycalsamp");
                            tempYsamCal.SetEditable(false);
                            Matrix.CopyRowHeaders(X, tempYsamCal);
                            Matrix.AddColHeaders(tempYsamCal, true, "Factor-");
                            tempNode = new Node(tempYsamCal);
                            result.AddChildNode(validationnode, tempNode);

                            IMatrix ySamValRes = Matrix.ConvertTMatrixToIMatrix1(YsamVal, false);
                            ySamValRes.SetName("Y Sample Validation Residuals", "resyvalsamp");
                            ySamValRes.SetEditable(false);
                            if (validationmethod == 2)
                            {
                                Matrix.CopyRowHeaders(XTest, ySamValRes);
                            }
                            else
                            {
                                Matrix.CopyRowHeaders(X, ySamValRes);
                            }
                            Matrix.AddColHeaders(ySamValRes, true, "Factor-");
                            tempNode = new Node(ySamValRes);
                            result.AddChildNode(validationnode, tempNode);

                            TMatrix Ypred = new TMatrix();
                            Ypred.id = MatrixDataId;
                            TMatrix YpredVal;
                            // Both branches set up YpredVal the same way; the native call decides
                            // its size from the validation mode.
                            if (validationmethod == 2)
                            {
                                YpredVal = new TMatrix();
                                YpredVal.id = MatrixDataId;
                            }
                            else
                            {
                                YpredVal = new TMatrix();
                                YpredVal.id = MatrixDataId;
                            }
                            PLS_GetYPredicted(Ypred, YpredVal);
                            IMatrix yPredCal = Matrix.ConvertTMatrixToIMatrix1(Ypred, true, true);
                            yPredCal.SetName("Y Predicted Calibration", "ypredcal");
                            yPredCal.SetEditable(false);
                            // The layer name here and for validation predictions is "Factor:" with
                            // a colon, while the residual cubes and the standard error use
                            // "Factor".
                            yPredCal.SetLayerName("Factor:");
                            Matrix.AddLayerHeaders(yPredCal, false, "Factor-");
                            Matrix.CopyRowHeaders(X, yPredCal);
                            Matrix.CopyColumnHeaders(Y, yPredCal);
                            tempNode = new Node(yPredCal);
                            result.AddChildNode(validationnode, tempNode);

                            IMatrix yPredVal = Matrix.ConvertTMatrixToIMatrix1(YpredVal, true, true);
                            yPredVal.SetName("Y Predicted Validation", "ypredval");
                            yPredVal.SetEditable(false);
                            // Validation predictions belong to test samples in test-set mode and
                            // to calibration samples otherwise, so row headers come from the
                            // matching matrix.
                            if (validationmethod == 2)
                            {
                                Matrix.CopyRowHeaders(XTest, yPredVal);
                            }
                            else
                            {
                                Matrix.CopyRowHeaders(X, yPredVal);
                            }
                            Matrix.CopyColumnHeaders(Y, yPredVal);
                            yPredVal.SetLayerName("Factor:");
                            Matrix.AddLayerHeaders(yPredVal, false, "Factor-");
                            tempNode = new Node(yPredVal);
                            result.AddChildNode(validationnode, tempNode);

                            // Unlike the other cubes, the standard error gets a layer name but no
                            // "Factor-" layer headers.
                            TMatrix yPredSE = Matrix.AllocateTMatrix(Y.GetSize(0), Y.GetSize(1), maxpcs);
                            PLS_GetYPredictedStandardError(yPredSE);
                            IMatrix yPredictedSE = Matrix.ConvertTMatrixToIMatrix1(yPredSE, true, true);
                            yPredictedSE.SetName("Standard error", "ypredstderr");
                            yPredictedSE.SetEditable(false);
                            yPredictedSE.SetLayerName("Factor");
                            Matrix.CopyColumnHeaders(Y, yPredictedSE);
                            Matrix.CopyRowHeaders(X, yPredictedSE);
                            tempNode = new Node(yPredictedSE);
                            result.AddChildNode(validationnode, tempNode);

                            TMatrix multiplecorrcal = new TMatrix();
                            multiplecorrcal.id = MatrixDataId;
                            TMatrix multiplecorrval = new TMatrix();
                            multiplecorrval.id = MatrixDataId;
                            // Both correlation buffers come from one call and are converted
                            // separately below, each with factor rows and Y columns.
                            PLS_GetMultipleCorrelation(multiplecorrcal, multiplecorrval);
                            IMatrix tempmultiplecorrcal = Matrix.ConvertTMatrixToIMatrix1(multiplecorrcal, true);
                            tempmultiplecorrcal.SetName("Multiple Correlation Calibration", "multcorrcal");
                            tempmultiplecorrcal.SetEditable(false);
                            Matrix.AddRowHeaders(tempmultiplecorrcal, true, "Factor-");
                            Matrix.CopyColumnHeaders(Y, tempmultiplecorrcal);
                            tempNode = new Node(tempmultiplecorrcal);
                            result.AddChildNode(validationnode, tempNode);

                            IMatrix tempmultiplecorrval = Matrix.ConvertTMatrixToIMatrix1(multiplecorrval, true);
                            tempmultiplecorrval.SetName("Multiple Correlation Validation", "multcorrval");
                            tempmultiplecorrval.SetEditable(false);
                            Matrix.AddRowHeaders(tempmultiplecorrval, true, "Factor-");
                            Matrix.CopyColumnHeaders(Y, tempmultiplecorrval);
                            tempNode = new Node(tempmultiplecorrval);
                            result.AddChildNode(validationnode, tempNode);

                            IMatrix tempRMSECal = Matrix.ConvertTMatrixToIMatrix1(RMSECal, true);
                            tempRMSECal.SetName("RMS Error of Calibration", "rmsecal");
                            tempRMSECal.SetEditable(false);
                            Matrix.AddRowHeaders(tempRMSECal, true, "Factor-");
                            Matrix.CopyColumnHeaders(Y, tempRMSECal);
                            tempNode = new Node(tempRMSECal);
                            result.AddChildNode(validationnode, tempNode);

                            IMatrix tempRMSEVal = Matrix.ConvertTMatrixToIMatrix1(RMSEVal, true);
                            tempRMSEVal.SetName("RMS Error of Validation", "rmseval");
                            tempRMSEVal.SetEditable(false);
                            Matrix.AddRowHeaders(tempRMSEVal, true, "Factor-");
                            Matrix.CopyColumnHeaders(Y, tempRMSEVal);
                            tempNode = new Node(tempRMSEVal);
                            result.AddChildNode(validationnode, tempNode);

                            // Each explained-variance matrix is built from a residual matrix
                            // already in the tree; both are marked as file nodes.
                            IMatrix tempExpTotal = ResToExplVar(XtotalCal);
                            tempExpTotal.SetName("Explained X Total Variance", "expxtotal");
                            tempExpTotal.FileNode = true;
                            XtotalCal.FileNode = true;
                            Node tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            tempExpTotal = ResToExplVar(tempvarResidualsCal);
                            tempExpTotal.SetName("Explained X Variable Variance", "expxcalvar");
                            tempExpTotal.FileNode = true;
                            tempvarResidualsCal.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);
                            
                            tempExpTotal = ResToExplVar(varResidualsVal);
                            tempExpTotal.SetName("Explained X Variable Validation Variance", "expxvalvar");
                            tempExpTotal.FileNode = true;
                            varResidualsVal.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            // Sample residuals go through ResToExplSam, while variable and total
                            // residuals go through ResToExplVar. X and Y are paired the same way.
                            IMatrix tempExpSam = ResToExplSam(tempCalSam);
                            tempExpSam.SetName("Explained X Sample Variance", "expxcalsamp");
                            tempExpSam.FileNode = true;
                            tempCalSam.FileNode = true;
                            tempExpNode = new Node(tempExpSam);
                            result.AddChildNode(validationnode, tempExpNode);

                            tempExpTotal = ResToExplSam(xSamValRes);
                            tempExpTotal.SetName("Explained X Sample Validation Variance", "expxvalsamp");
                            tempExpTotal.FileNode = true;
                            xSamValRes.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            tempExpTotal = ResToExplVar(YtotalResCal);
                            tempExpTotal.SetName("Explained Y Total Variance", "expytotal");
                            tempExpTotal.FileNode = true;
                            YtotalResCal.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            tempExpTotal = ResToExplVar(tempYvarResCal);
                            tempExpTotal.SetName("Explained Y Variable Variance", "expycalvar");
                            tempExpTotal.FileNode = true;
                            tempYvarResCal.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            tempExpTotal = ResToExplVar(yVarValRes);
                            tempExpTotal.SetName("Explained Y Variable Validation Variance", "expyvalvar");
                            tempExpTotal.FileNode = true;
                            yVarValRes.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            tempExpTotal = ResToExplSam(tempYsamCal);
                            tempExpTotal.SetName("Explained Y Sample Variance", "expycalsamp");
                            tempExpTotal.FileNode = true;
                            tempYsamCal.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            tempExpTotal = ResToExplSam(ySamValRes);
                            tempExpTotal.SetName("Explained Y Sample Validation Variance", "expyvalsamp");
                            tempExpTotal.FileNode = true;
                            ySamValRes.FileNode = true;
                            tempExpNode = new Node(tempExpTotal);
                            result.AddChildNode(validationnode, tempExpNode);

                            // Nine rows per factor match the nine diagnostic labels below, with
                            // one layer per Y variable.
                            TMatrix tempMtrix = Matrix.AllocateTMatrix(maxpcs, 9, Y.GetSize(1));
                            PLS_GetExtraValidation(tempMtrix);
                            IMatrix extraValidation = Matrix.ConvertTMatrixToIMatrix1(tempMtrix, true, true);
                            extraValidation.SetName("Prediction diagnostics", "extraval");
                            extraValidation.SetEditable(false);
                            extraValidation.SetLayerName("Y");
                            Matrix.AddRowHeaders(extraValidation, false, "Factor-");
                            // Y's variable names label the layers, one per Y variable. The nine
                            // labels go on dimension 1, and factor labels head the rows.
                            Object[] extraValColHeaders = Y.GetHeaders(1, 0);
                            extraValidation.SetHeaders(2, 0, extraValColHeaders);
                            String[] extraValRowHeaders = { "RMSEP", "SEP", "Bias", "Slope", "Offset", "Correlation", "SEPCorr", "ICM_Slope", "ICM_Offset" };
                            extraValidation.SetHeaders(1, 0, extraValRowHeaders);

                            tempNode = new Node(extraValidation);
                            result.AddChildNode(validationnode, tempNode);

                            TMatrix extraValCal = Matrix.AllocateTMatrix(maxpcs, 9, Y.GetSize(1));
                            PLS_GetExtraValidationCal(extraValCal);
                            IMatrix extraValidationCal = Matrix.ConvertTMatrixToIMatrix1(extraValCal, true, true);
                            extraValidationCal.SetName("Prediction diagnostics(Calibration)", "extravalcal");
                            extraValidationCal.SetEditable(false);
                            extraValidationCal.SetLayerName("Y");
                            // Unlike the validation diagnostics, these rows get no "Factor-"
                            // prefix.
                            Matrix.AddRowHeaders(extraValidationCal, false);
                            extraValidationCal.SetHeaders(2, 0, extraValColHeaders);
                            extraValidationCal.SetHeaders(1, 0, extraValRowHeaders);
                            // Hidden like the weight values and limits, so the calibration
                            // diagnostics stay in the result without a visible node.
                            extraValidationCal.SetMetadata("visible", "false");

                            tempNode = new Node(extraValidationCal);
                            result.AddChildNode(validationnode, tempNode);

                            //get recommended pcs here
                            if (status == 0)
                            {
                                // status is always 0 here, because this code sits inside an outer
                                // status == 0 check. The suggestion is therefore read whenever
                                // validation succeeded.
                                suggestedpcs = PLS_GetSuggestedPC();
                            }

                            // The uncertainty outputs exist only for cross validation with the
                            // test turned on.
                            if (validationmethod == 1 && uncertaintyTest == 1)
                            {
                                // The factor count is resolved here for the result metadata and
                                // summary; the native uncertainty run already got the value passed
                                // in earlier.
                                if (jkpcs == -1)
                                {
                                    // A suggestion of zero factors is raised to one.
                                    if (suggestedpcs == 0)
                                    {
                                        jkpcs = 1;
                                    }
                                    else
                                    {
                                        // Example: jkpcs of -1 with a suggestion of 3 becomes 3,
                                        // and that value is written to the jkpcs metadata.
                                        jkpcs = suggestedpcs;
                                    }
                                }

                                // Fourteen fresh buffers, one per uncertainty getter, each tagged
                                // MatrixDataId so that the engine sizes them.
                                TMatrix JKScores = new TMatrix();
                                JKScores.id = MatrixDataId;
                                TMatrix JKLoadings = new TMatrix();
                                JKLoadings.id = MatrixDataId;
                                TMatrix JKLoadingWt = new TMatrix();
                                JKLoadingWt.id = MatrixDataId;
                                TMatrix JKYLoadings = new TMatrix();
                                JKYLoadings.id = MatrixDataId;
                                TMatrix JKBWnew = new TMatrix();
                                JKBWnew.id = MatrixDataId;
                                TMatrix jkVarB = new TMatrix();
                                jkVarB.id = MatrixDataId;
                                TMatrix jkvarScores = new TMatrix();
                                jkvarScores.id = MatrixDataId;
                                TMatrix jkvarLoadings = new TMatrix();
                                jkvarLoadings.id = MatrixDataId;
                                TMatrix jkvarLoadingsWts = new TMatrix();
                                jkvarLoadingsWts.id = MatrixDataId;
                                TMatrix jkvarYLoadings = new TMatrix();
                                jkvarYLoadings.id = MatrixDataId;
                                TMatrix jksigniLoadings = new TMatrix();
                                jksigniLoadings.id = MatrixDataId;
                                TMatrix jksigniLoadingWt = new TMatrix();
                                jksigniLoadingWt.id = MatrixDataId;
                                TMatrix jksigniYLoadings = new TMatrix();
                                jksigniYLoadings.id = MatrixDataId;
                                TMatrix jksigniB = new TMatrix();
                                jksigniB.id = MatrixDataId;
                                
                                // The four rotated outputs are three-dimensional, with one layer
                                // per segment and the layer axis named "Segment".
                                PLS_GetJKScores(JKScores);
                                IMatrix jkScores = Matrix.ConvertTMatrixToIMatrix1(JKScores, true, true);
                                jkScores.SetName("Rotated Scores", "jackrotscores");
                                jkScores.SetEditable(false);
                                jkScores.SetLayerName("Segment");
                                Matrix.CopyRowHeaders(X, jkScores);
                                Matrix.AddColHeaders(jkScores, false, "Factor-");
                                Node jknewNode = new Node(jkScores);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKLoadings(JKLoadings);
                                IMatrix jkLoadings = Matrix.ConvertTMatrixToIMatrix1(JKLoadings, true, true);
                                jkLoadings.SetName("Rotated X Loadings", "jackrotloadings");
                                jkLoadings.SetEditable(false);
                                jkLoadings.SetLayerName("Segment");
                                Matrix.AddRowHeaders(jkLoadings, false, "Factor-");
                                Matrix.CopyColumnHeaders(X, jkLoadings);
                                jknewNode = new Node(jkLoadings);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKLoadingWeights(JKLoadingWt);
                                IMatrix jkLoadingWts = Matrix.ConvertTMatrixToIMatrix1(JKLoadingWt, true, true);
                                jkLoadingWts.SetName("Rotated Loading Weights", "jackrotloadingweights");
                                jkLoadingWts.SetEditable(false);
                                jkLoadingWts.SetLayerName("Segment");
                                Matrix.AddRowHeaders(jkLoadingWts, false, "Factor-");
                                Matrix.CopyColumnHeaders(X, jkLoadingWts);
                                jknewNode = new Node(jkLoadingWts);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKYLoadings(JKYLoadings);
                                IMatrix jkYLoadings = Matrix.ConvertTMatrixToIMatrix1(JKYLoadings, true, true);
                                jkYLoadings.SetName("Rotated Y Loadings", "jackrotyloadings");
                                jkYLoadings.SetEditable(false);
                                jkYLoadings.SetLayerName("Segment");
                                Matrix.AddRowHeaders(jkYLoadings, false, "Factor-");
                                Matrix.CopyColumnHeaders(Y, jkYLoadings);
                                jknewNode = new Node(jkYLoadings);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKBetaCoefficients(JKBWnew);
                                IMatrix jkBWnew = Matrix.ConvertTMatrixToIMatrix1(JKBWnew, true, true);
                                jkBWnew.SetName("Segment B Coefficients", "jackbw");
                                jkBWnew.SetEditable(false);
                                jkBWnew.SetLayerName("Segment");
                                // Row headers for per-variable beta outputs come from X column
                                // headers.
                                Matrix.CopyColtoRowHeaders(X, jkBWnew);
                                Matrix.CopyColumnHeaders(Y, jkBWnew);
                                jknewNode = new Node(jkBWnew);
                                result.AddChildNode(validationnode, jknewNode);

                                // The variance and p-value outputs are two-dimensional and are
                                // converted without the third-axis flag.
                                PLS_GetJKVarScores(jkvarScores);
                                IMatrix jkVarScores = Matrix.ConvertTMatrixToIMatrix1(jkvarScores, true);
                                jkVarScores.SetName("Scores Variance", "jackvarscores");
                                jkVarScores.SetEditable(false);
                                Matrix.CopyRowHeaders(X, jkVarScores);
                                Matrix.AddColHeaders(jkVarScores, false, "Factor-");
                                jknewNode = new Node(jkVarScores);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKVarLoadings(jkvarLoadings);
                                IMatrix jkVarLoadings = Matrix.ConvertTMatrixToIMatrix1(jkvarLoadings, true);
                                jkVarLoadings.SetName("X Loadings Variance", "jackvarloadings");
                                jkVarLoadings.SetEditable(false);
                                Matrix.AddRowHeaders(jkVarLoadings, false, "Factor-");
                                Matrix.CopyColumnHeaders(X, jkVarLoadings);
                                jknewNode = new Node(jkVarLoadings);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKVarLoadingWts(jkvarLoadingsWts);
                                IMatrix jkVarLoadingWts = Matrix.ConvertTMatrixToIMatrix1(jkvarLoadingsWts, true);
                                jkVarLoadingWts.SetName("Loading Weights Variance", "jackvarloadingwts");
                                jkVarLoadingWts.SetEditable(false);
                                Matrix.AddRowHeaders(jkVarLoadingWts, false, "Factor-");
                                Matrix.CopyColumnHeaders(X, jkVarLoadingWts);
                                jknewNode = new Node(jkVarLoadingWts);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKVarYLoadings(jkvarYLoadings);
                                IMatrix jkVarYLoadings = Matrix.ConvertTMatrixToIMatrix1(jkvarYLoadings, true);
                                jkVarYLoadings.SetName("Y Loadings Variance", "jackvaryloadings");
                                jkVarYLoadings.SetEditable(false);
                                Matrix.AddRowHeaders(jkVarYLoadings, false, "Factor-");
                                Matrix.CopyColumnHeaders(Y, jkVarYLoadings);
                                jknewNode = new Node(jkVarYLoadings);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKVarB(jkVarB);
                                IMatrix jkvarBw = Matrix.ConvertTMatrixToIMatrix1(jkVarB, true);
                                jkvarBw.SetName("Weighted Beta Coefficients Variance", "jackvarbw");
                                jkvarBw.SetEditable(false);
                                Matrix.CopyColtoRowHeaders(X, jkvarBw);
                                Matrix.CopyColumnHeaders(Y, jkvarBw);
                                jknewNode = new Node(jkvarBw);
                                result.AddChildNode(validationnode, jknewNode);

                                // Each p-value matrix uses the headers of the quantity it tests:
                                // factor rows with X or Y variable columns, or X variables by Y
                                // variables for beta.
                                PLS_GetJKSigniLoadings(jksigniLoadings);
                                IMatrix jkSigniLoadings = Matrix.ConvertTMatrixToIMatrix1(jksigniLoadings, true);
                                jkSigniLoadings.SetName("p-values for X Loadings", "jacksignifloadings");
                                jkSigniLoadings.SetEditable(false);
                                Matrix.AddRowHeaders(jkSigniLoadings, false, "Factor-");
                                Matrix.CopyColumnHeaders(X, jkSigniLoadings);
                                jknewNode = new Node(jkSigniLoadings);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKSigniLoadingWts(jksigniLoadingWt);
                                IMatrix jkSigniLoadingWts = Matrix.ConvertTMatrixToIMatrix1(jksigniLoadingWt, true);
                                jkSigniLoadingWts.SetName("p-values for Loading Weights", "jacksignifloadingwts");
                                jkSigniLoadingWts.SetEditable(false);
                                Matrix.AddRowHeaders(jkSigniLoadingWts, false, "Factor-");
                                Matrix.CopyColumnHeaders(X, jkSigniLoadingWts);
                                jknewNode = new Node(jkSigniLoadingWts);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJKSigniYLoadings(jksigniYLoadings);
                                IMatrix jkSigniYLoadings = Matrix.ConvertTMatrixToIMatrix1(jksigniYLoadings, true);
                                jkSigniYLoadings.SetName("p-values for Y Loadings", "jacksignifyloadings");
                                jkSigniYLoadings.SetEditable(false);
                                Matrix.AddRowHeaders(jkSigniYLoadings, false, "Factor-");
                                Matrix.CopyColumnHeaders(Y, jkSigniYLoadings);
                                jknewNode = new Node(jkSigniYLoadings);
                                result.AddChildNode(validationnode, jknewNode);

                                PLS_GetJackSigniB(jksigniB);
                                IMatrix jkSigniB = Matrix.ConvertTMatrixToIMatrix1(jksigniB, true);
                                jkSigniB.SetName("p-values for Beta Coefficients", "jacksignifB");
                                jkSigniB.SetEditable(false);
                                Matrix.CopyColtoRowHeaders(X, jkSigniB);
                                Matrix.CopyColumnHeaders(Y, jkSigniB);
                                jknewNode = new Node(jkSigniB);
                                result.AddChildNode(validationnode, jknewNode);
                            }
                        }
                        // Warnings are computed only after a full build and a successful
                        // validation. Otherwise no outlier nodes are added.
                        if (status == 0 && doval == 0)
                        {
                            if (warningLimits != null)
                            {
                                // Warnings need successful validation, since the engine checks
                                // validation results against the limits.
                                TMatrix warn = Matrix.ConvertIMatrixToTMatrix(warningLimits);
                                PLS_ComputeWarnings(warn);

                                if (PLS_NumWarnings() > 0)
                                {
                                    // PLS_NumWarnings is called again to size the buffer; it has
                                    // to match the count above.
                                    TMatrix warnList = Matrix.AllocateTMatrix(PLS_NumWarnings(), 6);
                                    PLS_GetWarnings(warnList);
                                    IMatrix warnings = Matrix.ConvertTMatrixToIMatrix(warnList);
                                    // GetWarningsAsText formats the six-column numeric list, and
                                    // GetOutlierWarnings derives a second matrix from that text.
                                    // Both are added directly under the root.
                                    IMatrix warnDisplay = Matrix.GetWarningsAsText(warnings);
                                    warnDisplay.SetName("Outlier list", "outlier");
                                    warnDisplay.SetEditable(false);
                                    Node outlierList = new Node(warnDisplay);
                                    result.AddChildNode(result.GetRootNode(), outlierList);
                                    IMatrix warnOutput = Matrix.GetOutlierWarnings(warnDisplay);
                                    warnOutput.SetName("Outlier Warnings", "outlierwarnings");
                                    outlierList = new Node(warnOutput);
                                    result.AddChildNode(result.GetRootNode(), outlierList);
                                }
                            }
                        }
                        if (status == 0 && doval == 0)
                        {
                            this.app.SetStatusBarText("PLS analysis completed successfully", StatusType.Message);
                            // Viewer metadata is set only here, so a result whose validation
                            // failed has no "plsviewer" entry.
                            result.SetMetadata("viewer", "plsviewer");
                            result.SetMetadata("modeltype", "pls");
                        }
                        else
                        {
                            // An empty model type marks a result that failed validation.
                            result.SetMetadata("modeltype", "");
                        }
                    }
                    // Partial builds reach this line too, so the weights nodes are marked as file
                    // nodes on every result that gets this far.
                    xWeights.FileNode = true;
                    yWeights.FileNode = true;
                    // The native session ends here on both full and partial success; on the null
                    // return after a failed build it is not ended.
                    PLS_Terminate();
                    // The root node points back to the result that holds it.
                    result.GetRootNode().Item = result;
                    // Metadata stores the raw numeric codes. center, validation and algorithm are
                    // written as their ints, e.g. validation "1" for cross validation.
                    result.SetMetadata("center", Convert.ToString(center));
                    result.SetMetadata("created", System.DateTime.Now.ToString());
                    result.SetMetadata("maxpcs", Convert.ToString(maxpcs));
                    // optPC stays -1 when validation failed or the build was partial.
                    result.SetMetadata("optPC", Convert.ToString(suggestedpcs));
                    result.SetMetadata("validation", Convert.ToString(validationmethod));
                    result.SetMetadata("algorithm", Convert.ToString(method));
                    // jkpcs is the resolved count only when the uncertainty branch ran. Otherwise
                    // it is the value passed in, which may be -1.
                    result.SetMetadata("jkpcs", Convert.ToString(jkpcs));

                    // The summary starts with the centering mode. Any positive center counts as
                    // mean centered; zero or negative counts as uncentered.
                    string sOrigin = "Partial Least Squares";
                    if (center > 0)
                    {
                        sOrigin = sOrigin + " (Mean centered)" + Environment.NewLine;
                    }
                    else
                    {
                        sOrigin = sOrigin + " (Uncentered)" + Environment.NewLine;
                    }

                    // A method outside 0 to 3 adds no algorithm line to the summary.
                    if (method == 0)
                    {
                        sOrigin = sOrigin + Environment.NewLine + "Algorithm used: Kernel";
                    }
                    else if (method == 1)
                    {
                        sOrigin = sOrigin + Environment.NewLine + "Algorithm used: Wide Kernel";
                    }
                    else if (method == 2)
                    {
                        sOrigin = sOrigin + Environment.NewLine + "Algorithm used: Orthogonal Scores";
                    }
                    else if (method == 3)
                    {
                        sOrigin = sOrigin + Environment.NewLine + "Algorithm used: NIPALS";
                    }

                    // A validationmethod outside 0 to 2 adds no validation lines, so the summary
                    // then also omits the sample counts.
                    if (validationmethod == 0)
                    {
                        sOrigin = sOrigin + Environment.NewLine + "Validation method: Leverage";
                        // scores is set on every path through this block, so its row count is the
                        // calibration sample count.
                        sOrigin = sOrigin + Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(scores.GetSize(0)) + Environment.NewLine;
                    }
                    else if (validationmethod == 1)
                    {
                        sOrigin = sOrigin + Environment.NewLine + "Validation method: Cross validation";
                        // The segment count is the row count of segments, the same count that
                        // drives the "Segment#" rows in the raw data node.
                        sOrigin = sOrigin + Environment.NewLine + "Cross validation method: " + crossValMethod + " with " + segments.GetSize(0) + " segments";
                        sOrigin = sOrigin + Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(scores.GetSize(0)) + Environment.NewLine;
                    }
                    else if (validationmethod == 2)
                    {
                        sOrigin = sOrigin + Environment.NewLine + "Validation method: Test set";
                        sOrigin = sOrigin + Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(scores.GetSize(0));
                        sOrigin = sOrigin + Environment.NewLine + "Number of Validation samples used: " + Convert.ToString(XTest.GetSize(0)) + Environment.NewLine;
                    }
                    sOrigin = sOrigin + Environment.NewLine + "Factors requested: " + maxpcs.ToString();
                    // If no suggestion was read, -1 is printed as it is.
                    sOrigin = sOrigin + Environment.NewLine + "Optimal number of factors: " + suggestedpcs.ToString() + Environment.NewLine;
                    string xrowrange;
                    string xcolrange;
                    string yrowrange;
                    string ycolrange;
                    String t;
                    // t only checks whether the metadata exists. The range string is fetched a
                    // second time for the value itself.
                    t = OrigX.GetMetadata("rowrange");
                    // With no range recorded, the range covers all rows or columns, e.g. "1-25"
                    // for 25 samples.
                    if (t == null)
                    {
                        xrowrange = String.Format("1-{0}", OrigX.GetSize(0).ToString());
                    }
                    else
                    {
                        xrowrange = OrigX.GetMetadata("rowrange");
                    }
                    t = OrigX.GetMetadata("colrange");
                    if (t == null)
                    {
                        xcolrange = String.Format("1-{0}", OrigX.GetSize(1).ToString());
                    }
                    else
                    {
                        xcolrange = OrigX.GetMetadata("colrange");
                    }
                    t = OrigY.GetMetadata("rowrange");
                    if (t == null)
                    {
                        yrowrange = String.Format("1-{0}", OrigY.GetSize(0).ToString());
                    }
                    else
                    {
                        yrowrange = OrigY.GetMetadata("rowrange");
                    }
                    t = OrigY.GetMetadata("colrange");
                    if (t == null)
                    {
                        ycolrange = String.Format("1-{0}", OrigY.GetSize(1).ToString());
                    }
                    else
                    {
                        ycolrange = OrigY.GetMetadata("colrange");
                    }
                    // The empty initial values are overwritten straight away by the two
                    // GetMetadata calls.
                    String datatype1 = String.Empty, datatype2 = String.Empty;
                    datatype1 = OrigX.GetMetadata("datatype");
                    datatype2 = OrigY.GetMetadata("datatype");
                    // Only the exact value "spectra" counts as spectra; anything else, including
                    // no value, is reported as non-spectra.
                    if (datatype1 != null && datatype1 == "spectra")
                    {
                        datatype1 = "Spectra";
                    }
                    else
                    {
                        datatype1 = "Non-spectra";
                    }
                    if (datatype2 != null && datatype2 == "spectra")
                    {
                        datatype2 = "Spectra";
                    }
                    else
                    {
                        datatype2 = "Non-spectra";
                    }
                    string xname = String.Empty, yname = String.Empty;
                    // Selections name their parent matrix, so the summary shows the source data
                    // set.
                    if (OrigX.GetParentMatrix() != null)
                    {
                        xname = OrigX.GetParentMatrix().GetName();
                    }
                    else
                    {
                        xname = OrigX.GetName();
                    }
                    if (OrigY.GetParentMatrix() != null)
                    {
                        yname = OrigY.GetParentMatrix().GetName();
                    }
                    else
                    {
                        yname = OrigY.GetName();
                    }

                    sOrigin = sOrigin + Environment.NewLine + "Raw data used: " + Environment.NewLine;
                    sOrigin = sOrigin + Environment.NewLine + "   X: ";
                    sOrigin = sOrigin + Environment.NewLine + "       Name: " + xname;
                    sOrigin = sOrigin + Environment.NewLine + "       Type: " + datatype1 + " data";
                    sOrigin = sOrigin + Environment.NewLine + "       Size: " + OrigX.GetSize(0) + " samples, " + OrigX.GetSize(1) + " variables";
                    sOrigin = sOrigin + Environment.NewLine + "       Sample set: " + xrowrange;
                    sOrigin = sOrigin + Environment.NewLine + "       Variable set: " + xcolrange;
                    // Kept-out metadata is concatenated as returned. A missing entry is null,
                    // which string concatenation treats as empty, so nothing follows the label.
                    sOrigin = sOrigin + Environment.NewLine + "       Samples kept out: " + OrigX.GetMetadata("rowkeepout");
                    sOrigin = sOrigin + Environment.NewLine + "       Variables kept out: " + OrigX.GetMetadata("columnkeepout");
                    // The weights text comes straight from the caller; it is not derived from the
                    // weights matrices.
                    sOrigin = sOrigin + Environment.NewLine + "       Weights: " + xWeightsText + Environment.NewLine;

                    sOrigin = sOrigin + Environment.NewLine + "   Y: ";
                    sOrigin = sOrigin + Environment.NewLine + "       Name: " + yname;
                    sOrigin = sOrigin + Environment.NewLine + "       Type: " + datatype2 + " data";
                    sOrigin = sOrigin + Environment.NewLine + "       Size: " + OrigY.GetSize(0) + " Samples, " + OrigY.GetSize(1) + " Variables";
                    sOrigin = sOrigin + Environment.NewLine + "       Sample set: " + yrowrange;
                    sOrigin = sOrigin + Environment.NewLine + "       Variable set: " + ycolrange;
                    sOrigin = sOrigin + Environment.NewLine + "       Samples kept out: " + OrigY.GetMetadata("rowkeepout");
                    sOrigin = sOrigin + Environment.NewLine + "       Variables kept out: " + OrigY.GetMetadata("columnkeepout");
                    sOrigin = sOrigin + Environment.NewLine + "       Weights: " + yWeightsText + Environment.NewLine;

                    // TimeSpan.ToString uses the constant format, e.g. "00:00:01.2345678" for
                    // about 1.23 seconds.
                    TimeSpan timespan = t2 - t1;
                    sOrigin = sOrigin + Environment.NewLine + "Created: " + System.DateTime.Now;
                    sOrigin = sOrigin + Environment.NewLine + "Computation time: " + timespan.ToString();

                    // The whole summary is stored once, as the result's origin metadata, after
                    // every other metadata entry has been set.
                    result.SetMetadata("origin", sOrigin);
                }
                // Both full and partial builds return a result; partial results have no viewer
                // metadata.
                return result;
            }
            // Reached only when PLS_Init fails.
            return null;
        }
    }
}
