/*
 * Runs principal components regression through a native numeric library and turns what the library
 * computes into a result tree of named, read-only matrices. The caller builds the wrapper with the
 * host application and then calls pcr with calibration data, weights, validation settings and
 * optional warning limits. pcr initialises the library, sends any non-constant weights, builds the
 * model, and copies each computed matrix out through a getter. It then terminates the library
 * session and writes a plain-text summary of the run into the result's metadata. Native calls
 * exchange TMatrix buffers, which are converted to and from IMatrix around every call. The public
 * helpers use the same library to lay out cross-validation segments and to turn residual matrices
 * into explained variance, and pcr itself uses the explained-variance helpers.
 */
using ELROTIA.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Keeps no model state of its own apart from the host reference. Every model result lives
    /// inside the native library between PCR_Init and PCR_Terminate, and pcr copies each one into
    /// an IMatrix before it terminates the session.
    /// </summary>
    public class PCRWrapper
    {
        #region Global Variables
        /// <summary>
        /// Host application. Inside this class it is only used to post status bar text while pcr
        /// assembles its results and once it has finished.
        /// </summary>
        private IApplication app;
        #endregion // Global Variables

        #region Native Dll Imports
        /// <summary>
        /// Every import below binds to an export of corenumeric.dll. The int results are status
        /// codes. pcr checks them only for initialisation, the model build and validation, and
        /// discards what the getter calls return.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_Init();

        /// <summary>
        /// Closes the native session opened by PCR_Init. pcr calls it only after the last getter
        /// has been converted into an IMatrix.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern void PCR_Terminate();

        /// <summary>
        /// Builds the model from X and Y. center, maxpcs and method are passed as unsigned values.
        /// pcr treats a return of 0 as a complete build and -1 as a cancelled one, and gives up on
        /// any other value.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_BuildModel(TMatrix X, TMatrix Y, uint center, uint maxpcs, uint method);

        /// <summary>
        /// Fills an empty buffer. pcr labels the rows with generated headers and the columns with
        /// X's column headers, so each column is an X variable.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetLoadings(TMatrix loads);

        /// <summary>
        /// Scores have one row per calibration sample, labelled with X's row headers, and the
        /// columns get generated headers.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetScores(TMatrix scores);

        /// <summary>
        /// Read in the same way as the X loadings, but the columns take Y's column headers.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetYLoadings(TMatrix yloads);

        /// <summary>
        /// The raw beta buffer is converted with the three-argument overload and relabelled by
        /// AddBRowHeaders, so its first row reads B_0.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetBeta(TMatrix beta);

        /// <summary>
        /// Handled exactly like the raw beta, but its node is placed ahead of the raw one under
        /// Results.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetWBeta(TMatrix beta);

        /// <summary>
        /// Means are given a single row header and take the column headers of X, or of Y for the Y
        /// means below.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetXMeans(TMatrix xmean);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetYMeans(TMatrix ymean);

        /// <summary>
        /// Fills sample leverage and variable leverage in a single call. pcr then converts each
        /// buffer into its own node.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetLeverages(TMatrix SLev, TMatrix VLev);

        /// <summary>
        /// Fills the X and Y correlation loadings together, and pcr converts both with the plain
        /// converter.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetCorrelationLoadings(TMatrix CorrL, TMatrix YCorrL);

        /// <summary>
        /// pcr labels the rows with X's sample headers, so the library is read as returning one row
        /// per calibration sample.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetHotellingTSquare(TMatrix hotel);

        /// <summary>
        /// pcr calls the two weight setters after PCR_Init and before PCR_BuildModel, and only when
        /// the weights matrix is not flagged constant.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_SetXWeights(TMatrix XWeights);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_SetYWeights(TMatrix YWeights);

        /// <summary>
        /// pcr preallocates this buffer as 1 x (maxpcs + 1) and reads it only when the SVD
        /// algorithm is chosen.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetQResLim(TMatrix QR);

        /// <summary>
        /// pcr preallocates this buffer as 6 x maxpcs and labels its six rows by position.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetSquSum(TMatrix squsum);

        /// <summary>
        /// validationmethod is passed as given. pcr sends its uncertaintyTest flag as jk and its
        /// jkpcs count as nPCs. Leverage and cross-validation both come through here.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_DoValidation(int validationmethod, TMatrix segments, int jk, uint nPCs); 

        /// <summary>
        /// Used only for the test-set method, with the test matrices converted in the same way as X
        /// and Y.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_DoTestValidation(TMatrix XTest, TMatrix YTest);

        /// <summary>
        /// The first buffer receives calibration residuals and the second validation residuals. The
        /// other paired residual getters below use the same order.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetSampleResiduals(TMatrix SResCal, TMatrix SResVal);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetVariableResiduals(TMatrix VResCal, TMatrix VResVal);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetYSampleResiduals(TMatrix YSResCal, TMatrix YSResVal);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetYVariableResiduals(TMatrix YVResCal, TMatrix YVResVal);

        /// <summary>
        /// Fills the calibration reconstructions that pcr turns into the layered X and Y residual
        /// nodes.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetReconstructed(TMatrix XRes, TMatrix YRes);

        /// <summary>
        /// Called only on the test-set path, where pcr allocates the two buffers it fills.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetTestReconstructed(TMatrix XRes, TMatrix YRes);

        /// <summary>
        /// Fills calibration and validation RMSE. pcr converts both near the end of the validation
        /// block.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetRMSE(TMatrix RMSECal, TMatrix RMSEVal);

        /// <summary>
        /// Fills the X and Y total residual buffers, each of which has two columns labelled
        /// Calibration and Validation.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetTotalResiduals(TMatrix XTot, TMatrix YTot);

        /// <summary>
        /// Calibration predictions come first and validation predictions second.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetYPredicted(TMatrix YPredCal, TMatrix YPredVal);

        /// <summary>
        /// Returns the suggested component count directly instead of through a buffer. pcr stores
        /// it as optPC.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetSuggestedPC();

        /* Extra Validation */
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetExtraValidation(TMatrix extraval);

        /// <summary>
        /// pcr preallocates this buffer with the same shape as the validation diagnostics and keeps
        /// it hidden in the tree.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetExtraValidationCal(TMatrix extraval);

        /* Studentized Residuals */
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetStudentizedResiduals(TMatrix mat);
                
        /* Prediction Interval Validation */
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetYPredictedStandardError(TMatrix mat);

        /* Multiple Correlation Calculation */
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetMultipleCorrelation(TMatrix matcal, TMatrix matval);

        /* Warning Limits */
        [DllImport("corenumeric.dll")]
        private static extern int PCR_ComputeWarnings(TMatrix Warnlist);

        /// <summary>
        /// pcr calls this twice: once to test for any warnings and once to size the warnings
        /// buffer.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_NumWarnings();

        /// <summary>
        /// Fills a buffer that pcr preallocates with one row per warning and six columns.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetWarnings(TMatrix warnings);

        /// <summary>
        /// pcr preallocates this buffer with one row per X sample and maxpcs + 1 columns, and reads
        /// it only for SVD.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetQResiduals(TMatrix qressam);

        /* Jack-knifing */
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKScores(TMatrix jkScores);

        /// <summary>
        /// The jack-knife getters from here on are read only when cross-validation ran with
        /// uncertaintyTest set to 1.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKLoadings(TMatrix jkLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKYLoadings(TMatrix jkYLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKLoadingWeights(TMatrix jkLoadingWts);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKVarScores(TMatrix jkVarScores);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKVarLoadings(TMatrix jkVarLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKVarYLoadings(TMatrix jkVarYLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKVarLoadingWts(TMatrix jkVarLoadingsWts);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKSigniLoadings(TMatrix jkSigniLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKSigniLoadingWts(TMatrix jkSigniLoadingWts);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKSigniYLoadings(TMatrix jkSigniYLoadings);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKBetaCoefficients(TMatrix jkbeta);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJKVarB(TMatrix jkbeta);

        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetJackSigniB(TMatrix tJKSigniB);
        
        [DllImport("corenumeric.dll")]
        private static extern int PCR_GetPrediction(TMatrix ypred);

        /// <summary>
        /// Used only by CreateSegment. It fills a preallocated segment table in place.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int createsegment(uint SegType, uint segment,uint sample,uint totalSample,TMatrix values);

        /// <summary>
        /// Takes only a sample count and a component count and fills a preallocated limits table.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int calculateHotellingT2Limits(uint numSams,uint numPCs,TMatrix limits);

        /// <summary>
        /// Works in place on a converted residual matrix. ResToExplVar wraps it.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int restoexplvar(TMatrix matrix);

        /// <summary>
        /// The in-place counterpart that ResToExplSam wraps for sample residuals.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int restoexplsam(TMatrix matrix);
        #endregion // Native Dll Imports

        /// <summary>
        /// Only stores the host. No native call is made here, so the library is first reached
        /// through pcr or one of the helpers.
        /// </summary>
        public PCRWrapper(IApplication application)
        {
            app = application;
        }

        /// <summary>
        /// Allocates one row per segment and sample + k columns, then lets the native routine fill
        /// them. When segment times sample exceeds totalSample, k turns negative. For example,
        /// totalSample 5, segment 3 and sample 3 give (5 - 9) / 3 = -1.33, Math.Ceiling gives -1,
        /// and each row is 2 columns wide. Every count is cast to uint for the native call.
        /// </summary>
        public IMatrix CreateSegment(int SegType, int segment, int sample, int totalSample)
        {
            // Column count leaves room for samples left over after an even split. For example,
            // with totalSample 10, segment 3 and sample 3: (10 - 9) / 3 = 0.33, rounded up to 1,
            // so each segment row gets 4 columns.
            int k = (int)Math.Ceiling((float)(totalSample - (segment * sample)) / segment);

            // One row per segment. The native call fills this preallocated buffer, so its shape
            // must match what createsegment writes.
            TMatrix tm = Matrix.AllocateTMatrix(segment, sample + k);
            createsegment((uint)SegType, (uint)segment, (uint)sample, (uint)totalSample, tm);

            // Uses the plain converter. No name, headers or editability are set, so the caller
            // gets the table exactly as the library filled it.
            IMatrix m = Matrix.ConvertTMatrixToIMatrix(tm);

            return m;
        }

        /// <summary>
        /// Converts a residual matrix to explained sample variance through the native library. The
        /// result keeps the headers of the input and is read-only.
        /// </summary>
        public IMatrix ResToExplSam(IMatrix resMatrix)
        {
            // The library works on this converted buffer, and resMatrix itself is only read again
            // afterwards for its headers.
            TMatrix tresMatrix = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            // Works on the converted TMatrix in place. The IMatrix below is built from that buffer
            // after the native call, not from resMatrix.
            restoexplsam(tresMatrix);
            IMatrix matrix = Matrix.ConvertTMatrixToIMatrix(tresMatrix);
            // The result is locked and typed REAL, and its headers are copied from resMatrix. Its
            // row and column labels therefore follow the residual input.
            matrix.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, matrix);
            Matrix.CopyRowHeaders(resMatrix, matrix);
            matrix.SetDataType(DataType.REAL);

            return matrix;
        }

        /// <summary>
        /// Converts a residual matrix to explained variable variance through the native library, in
        /// the same way as ResToExplSam.
        /// </summary>
        public IMatrix ResToExplVar(IMatrix resMatrix)
        {
            TMatrix tresMatrix = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            // Only the native routine differs from ResToExplSam. pcr sends total and variable
            // residuals here and sample residuals to the sample version.
            restoexplvar(tresMatrix);
            IMatrix matrix = Matrix.ConvertTMatrixToIMatrix(tresMatrix);
            matrix.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, matrix);
            Matrix.CopyRowHeaders(resMatrix, matrix);
            matrix.SetDataType(DataType.REAL);

            return matrix;
        }

        /// <summary>
        /// Builds row headers for a beta matrix. Row 0 is labelled "B_0". Row i takes the X column
        /// header at i - 1, so the headers shift down by one. A null header array or a null entry
        /// gives an empty label.
        /// </summary>
        private void AddBRowHeaders(IMatrix B, object[] value)
        {
            // The loop runs over B's own row count, so a non-null value needs at least nrows - 1
            // entries. For example, a 4-row B with X headers a, b, c gives B_0, a, b, c.
            long nrows = B.GetSize((int)Dim.ROW);
            string[] headers = new string[nrows];
            for (long i = 0; i < nrows; i++)
            {
                // This branch runs only when i is 0, so the label is always B_0.
                if (i == 0)
                    headers[i] = "B_" + Convert.ToString(i);
                else
                    headers[i] = (value != null && (value[i - 1] != null)) ? Convert.ToString(value[i - 1]) : string.Empty;
            }
            // Writes every row label into the first row-header level of B at once.
            B.SetHeaders((int)Dim.ROW, 0, headers);

        }

        #region Principal Components Regression
        /// <summary>
        /// Principal components regression calculation, using the corenumeric dll
        /// </summary>
        /// <param name="OrigX">Original X matrix, used for metadata</param>
        /// <param name="OrigY">Original Y matrix, used for metadata</param>
        /// <param name="X">Independent matrix</param>
        /// <param name="Y">Dependent matrix</param>
        /// <param name="xWeights">X weights for weighted PCR</param>
        /// <param name="yWeights">Y weights for weighted PCR</param>
        /// <param name="center">Whether to center matrices before doing PCR (0 = do not center, 1 = center)</param>
        /// <param name="alpha">Ignore</param>
        /// <param name="maxpcs">The maximum number of PCs to do calculation on</param>
        /// <param name="method">The type of algorithm to use when doing PCR(0 = POWER, 1 = SVD, 2 = SVD using LAPACK, 3 = NIPALS)</param>
        /// <param name="useLapack">Whether or not LAPACK is used (0 = do not use LAPACK, 1 = use LAPACK)</param>
        /// <param name="validationmethod">What type of validation to do(0 = LEVERAGE, 1 = CV, 2 = VALIDATION)</param>
        /// <param name="segments">Validation segments for doing cross validation</param>
        /// <param name="XTest">Independent validation matrix for doing validation</param>
        /// <param name="YTest">Dependent validation matrix for doing validation</param>
        /// <param name="uncertaintyTest">Whether to perform jack-knifing(0 = do not do jack-knifing, 1 = do jack-knifing)</param>
        /// <param name="jkpcs">How many principal components to perform jack-knifing on</param>
        /// <param name="warningLimits">The warning limit to use for outlier selection</param>
        /// <param name="xWeightsText">Name of X weights matrix</param>
        /// <param name="yWeightsText">Name of Y weights matrix</param>
        /// <param name="crossValMethod">The type of cross validation to perform (i.e. Venetian Blinds, Random, etc)</param>        
        /// <returns>The results of the calculation as a IResult</returns>
        public IResult pcr(IMatrix OrigX, IMatrix OrigY, IMatrix X, IMatrix Y, IMatrix xWeights, IMatrix yWeights, IMatrix xWgtValues, IMatrix yWgtValues,
            int center, float alpha, int maxpcs, int method, int useLapack, int validationmethod, IMatrix segments, IMatrix XTest, IMatrix YTest, int uncertaintyTest,
            int jkpcs, IMatrix warningLimits, string xWeightsText, string yWeightsText, string crossValMethod)
        {
            // Without X or Y there is nothing to model, so the caller gets null rather than an
            // empty result.
            if (X == null || Y == null)
                return null;

            // X and Y are converted before the library is initialised. These two buffers are the
            // model inputs passed to PCR_BuildModel.
            TMatrix Xmatrix = Matrix.ConvertIMatrixToTMatrix(X, false);
            TMatrix Ymatrix = Matrix.ConvertIMatrixToTMatrix(Y, false);
            // The root node points back to the result itself. Raw data, Results, Validation and
            // outlier nodes are all attached beneath it.
            IResult result = new Result("PCR");
            result.GetRootNode().Item = result;
            // Starts at -1 and is overwritten only by PCR_GetSuggestedPC.
            int optPC = -1;
            // Declared here but only assigned inside the two weight branches, when a weights
            // matrix is sent.
            TMatrix xw, yw;

            // Every PCR_ call below reads state held by the native library, so it must be
            // initialised first. If initialisation fails, nothing is built and null is returned.
            int returncode = PCR_Init();
            // Any non-zero status from PCR_Init skips the whole body and falls through to the
            // final return of null.
            if (returncode == 0)
            {
                // Both xWeights and yWeights are read for their IsConstant flag, so both must be
                // non-null even when no weighting is wanted.
                int returncode1 = 0;

                // Weights are only sent when they are not flagged constant. Constant weights leave
                // the library at its own default weighting.
                if (xWeights.GetMetadata("IsConstant") != "1")
                {
                    xw = Matrix.ConvertIMatrixToTMatrix(xWeights, false);
                    PCR_SetXWeights(xw);
                }

                if (yWeights.GetMetadata("IsConstant") != "1")
                {
                    yw = Matrix.ConvertIMatrixToTMatrix(yWeights, false);
                    PCR_SetYWeights(yw);
                }

                // The timing covers only the model build and is reported as "Computation time" in
                // the summary. It does not include validation or result assembly.
                DateTime calcStart = DateTime.Now;
                // The same maxpcs value later sizes several preallocated buffers: the Q limits,
                // the T² limits, the square sums, the studentized residuals, the standard errors
                // and the prediction diagnostics.
                returncode1 = PCR_BuildModel(Xmatrix, Ymatrix, (uint)center, (uint)maxpcs, (uint)method);
                DateTime calcEnd = DateTime.Now;

                // Both 0 and -1 go on to build a result. A return of -1 is reported as "cancelled
                // by user" further down.
                if (returncode1 == 0 || returncode1 == -1)
                {
                    // These four keys are written before the early return below. A cancelled build
                    // therefore still carries its creator, centering, component and alpha
                    // settings.
                    result.SetMetadata("creator", "ELROTIA.Plugins.Analysis.PCR");
                    result.SetMetadata("center", Convert.ToString(center));
                    result.SetMetadata("maxpcs", Convert.ToString(maxpcs));
                    result.SetMetadata("alpha", Convert.ToString(alpha));

                    // After a -1 from any method other than NIPALS, only the metadata set above is
                    // returned, with no raw data or results nodes.
                    if (method != (int)ALGORITHM.NIPALS && returncode1 == -1)
                    {
                        // The result returned here has no child nodes. It also has no viewer,
                        // modeltype or summary metadata.
                        return result;
                    }

                    // The Raw data node holds no matrix of its own. It only groups the input
                    // matrices and any validation inputs.
                    Node rawDataNode = new Node();
                    rawDataNode.Name = "Raw data";
                    rawDataNode.Item = null;
                    rawDataNode.Children = new List<Node>();
                    result.AddChildNode(result.GetRootNode(), rawDataNode);

                    // Clones the originals so that renaming them and making them read-only does
                    // not touch the caller's matrices.
                    IMatrix matrixX = OrigX.Clone();
                    matrixX.SetName("X", "x");
                    // origin records the new name, the size as rows X columns, and the time the
                    // clone was labelled.
                    string origin = "Name : " + matrixX.GetName() + System.Environment.NewLine + "Size : " + matrixX.GetSize(0) + " X " + matrixX.GetSize(1) + System.Environment.NewLine + "Created : " + (DateTime.Now.ToString());
                    matrixX.SetMetadata("origin", origin);
                    matrixX.SetEditable(false);
                    IMatrix matrixY = OrigY.Clone();
                    matrixY.SetName("Y", "y");
                    origin = "Name : " + matrixY.GetName() + System.Environment.NewLine + "Size : " + matrixY.GetSize(0) + " X " + matrixY.GetSize(1) + System.Environment.NewLine + "Created : " + (DateTime.Now.ToString());
                    matrixY.SetMetadata("origin", origin);
                    matrixY.SetEditable(false);
                    // Both clones are flagged as file nodes here. The weight matrices get the same
                    // flag only at the end of the method.
                    matrixX.FileNode = true;
                    matrixY.FileNode = true;

                    // X is added before Y, so the raw data children start with X and Y, followed
                    // by the test matrices or the segment listing.
                    Node aNode = new Node(matrixX);
                    rawDataNode.Children.Add(aNode);
                    aNode = new Node(matrixY);
                    rawDataNode.Children.Add(aNode);

                    // Test and validation matrices are renamed and locked in place here, not
                    // cloned.
                    if (validationmethod == (int)PCR_VALIDATION.TEST) //if validation, then add raw validation matrix data to results
                    {
                        XTest.SetName("X Validation Data", "xtest");
                        XTest.SetDataType(DataType.REAL);
                        XTest.SetEditable(false);
                        aNode = new Node(XTest);
                        rawDataNode.Children.Add(aNode);

                        YTest.SetName("Y Validation Data", "ytest");
                        YTest.SetDataType(DataType.REAL);
                        YTest.SetEditable(false);
                        aNode = new Node(YTest);
                        rawDataNode.Children.Add(aNode);
                    }
                    else if (validationmethod == (int)PCR_VALIDATION.CV) //if cross-validation, then add segments to results
                    {
                        // segs is a one-column STRING matrix with one row per segment, however
                        // many columns segments has.
                        IMatrix segs;
                        segments.SetName("Cross Validation Segments", "Cross Validation Segments");
                        segments.SetEditable(false);
                        segs = new ELROTIA.Interfaces.Matrix("Cross Validation Segments", DataType.STRING, segments.GetSize(0), 1);
                        // A single row-header level is created here and then filled per row as
                        // Segment#1, Segment#2 and so on.
                        segs.SetHeaderCount((int)Dim.ROW, 1);

                        // Each segment row becomes one comma-separated string. Column 0 is always
                        // kept, and zero entries in later columns are treated as padding and
                        // dropped. For example, a row of 3, 7, 0 becomes "3,7".
                        for (int i = 0; i < segments.GetSize(0); i++)
                        {
                            // Column 0 goes through ToString whatever its value, so a leading 0
                            // survives. For example, a row of 0, 5, 0 becomes "0,5".
                            string str = segments.GetElement(i, 0).ToString();
                            for (int j = 1; j < segments.GetSize(1); j++)
                            {
                                if (Convert.ToInt32(segments.GetElement(i, j)) != 0)
                                    str = str + "," + (segments.GetElement(i, j));
                            }
                            // Row i of segs holds the list for segment i, while its header uses
                            // the 1-based number i + 1.
                            segs.SetElement(str, i, 0);
                            segs.SetHeader((int)Dim.ROW, 0, i, "Segment#" + (i + 1).ToString());
                        }
                        segs.SetMetadata("type", "information");
                        aNode = new Node(segs);
                        rawDataNode.Children.Add(aNode);
                    }

                    // Results collects the model-level matrices. Validation outputs go under a
                    // separate Validation node built later.
                    Node resultsNode = new Node();
                    resultsNode.Name = "Results";
                    resultsNode.Item = null;
                    resultsNode.Children = new List<Node>();
                    result.AddChildNode(result.GetRootNode(), resultsNode);

                    //Create xmeans matrix for results
                    TMatrix xmeans = new TMatrix();
                    xmeans.id = 2000;
                    PCR_GetXMeans(xmeans);
                    // Each getter fills an empty TMatrix whose id is set to 2000 before the call.
                    // The conversion then wraps whatever the library returned.
                    IMatrix matrix = Matrix.ConvertTMatrixToIMatrix1(xmeans, true);
                    matrix.SetName("X Means", "xmeans");
                    matrix.SetEditable(false);
                    // The X means take X's column headers, so each column is an X variable, and
                    // get the single row label set below.
                    Matrix.CopyColumnHeaders(X, matrix);
                    string[] colHeadersxm = new string[1];
                    colHeadersxm[0] = "X Means";
                    matrix.SetHeaders((int)Dim.ROW, 0, colHeadersxm);
                    aNode = new Node(matrix);
                    resultsNode.Children.Add(aNode);

                    //Create xweights matrix for results
                    xWeights.SetName("X Weights", "xweights");
                    // The caller's weight matrix itself is retyped to REAL, locked and placed
                    // under Results. It is the same object sent to PCR_SetXWeights when it is not
                    // constant.
                    xWeights.SetDataType(DataType.REAL);
                    xWeights.SetEditable(false);
                    Matrix.CopyColumnHeaders(X, xWeights);
                    string[] colHeadersxw = new string[1];
                    colHeadersxw[0] = "X Weights";
                    xWeights.SetHeaders((int)Dim.ROW, 0, colHeadersxw);
                    aNode = new Node(xWeights);
                    resultsNode.Children.Add(aNode);

                    //Create ymeans matrix for results
                    TMatrix ymeans = new TMatrix();
                    ymeans.id = 2000;
                    PCR_GetYMeans(ymeans);
                    // Handled like the X means but labelled with Y's column headers.
                    matrix = Matrix.ConvertTMatrixToIMatrix1(ymeans, true);
                    matrix.SetName("Y Means", "ymeans");
                    matrix.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, matrix);
                    string[] colHeadersym = new string[1];
                    colHeadersym[0] = "Y Means";
                    matrix.SetHeaders((int)Dim.ROW, 0, colHeadersym);
                    aNode = new Node(matrix);
                    resultsNode.Children.Add(aNode);

                    //Create yweights matrix for results
                    yWeights.SetName("Y Weights", "yweights");
                    // Treated like the X weights, but the row label written below is "Weights"
                    // rather than "Y Weights".
                    yWeights.SetDataType(DataType.REAL);
                    yWeights.SetEditable(false);
                    Matrix.CopyColumnHeaders(Y, yWeights);
                    string[] colHeadersyw = new string[1];
                    colHeadersyw[0] = "Weights";
                    yWeights.SetHeaders((int)Dim.ROW, 0, colHeadersyw);
                    aNode = new Node(yWeights);
                    resultsNode.Children.Add(aNode);

                    //Add x weights values to results nodes
                    aNode = new Node(xWgtValues);
                    // The weight value matrices are stored hidden whether or not weights were sent
                    // to the library. SetName is called on them, so they must be non-null.
                    xWgtValues.SetName("xWeightValues", "xweightvalues");
                    xWgtValues.SetMetadata("visible", "false");
                    resultsNode.Children.Add(aNode);

                    //Add y weights values to results nodes
                    aNode = new Node(yWgtValues);
                    // Same treatment as the X weight values, with its own name.
                    yWgtValues.SetName("yWeightValues", "yweightvalues");
                    yWgtValues.SetMetadata("visible", "false");
                    resultsNode.Children.Add(aNode);

                    //Add matrix of warning limit values
                    if (warningLimits != null)
                    {
                        // Warning limits are optional. When supplied they are kept hidden with the
                        // results and later drive the outlier step.
                        aNode = new Node(warningLimits);
                        warningLimits.SetName("Warning Limits", "warninglimits");
                        warningLimits.SetMetadata("visible", "false");
                        resultsNode.Children.Add(aNode);
                    }

                    //Add matrix of cross validation segments
                    if (segments != null)
                    {
                        // This rename replaces the name given in the cross-validation branch
                        // above, so the stored segments end up named crossvalsegments.
                        aNode = new Node(segments);
                        segments.SetName("crossvalsegments", "segments");
                        segments.SetMetadata("visible", "false");
                        resultsNode.Children.Add(aNode);
                    }

                    //Create loadings matrix for results
                    TMatrix loadings = new TMatrix();
                    loadings.id = 2000;
                    PCR_GetLoadings(loadings);
                    // Loadings get generated row headers and X's column headers, so their rows are
                    // components and their columns are X variables.
                    IMatrix mat = Matrix.ConvertTMatrixToIMatrix1(loadings, true);
                    mat.SetName("X Loadings", "xloadings");
                    mat.SetEditable(false);
                    Matrix.AddRowHeaders(mat, false);
                    Matrix.CopyColumnHeaders(X, mat);
                    mat.SetDataType(DataType.REAL);
                    Node aNode1 = new Node(mat);
                    resultsNode.Children.Add(aNode1);

                    //Create yloadings matrix for results
                    TMatrix Yloadings = new TMatrix();
                    Yloadings.id = 2000;
                    PCR_GetYLoadings(Yloadings);
                    // Same layout as the X loadings, but the columns follow Y's variables.
                    mat = Matrix.ConvertTMatrixToIMatrix1(Yloadings, true);
                    mat.SetName("Y Loadings", "yloadings");
                    mat.SetEditable(false);
                    Matrix.AddRowHeaders(mat, false);
                    Matrix.CopyColumnHeaders(Y, mat);
                    mat.SetDataType(DataType.REAL);
                    aNode1 = new Node(mat);
                    resultsNode.Children.Add(aNode1);

                    //Create scores matrix for results
                    TMatrix Scores = new TMatrix();
                    Scores.id = 2000;
                    PCR_GetScores(Scores);
                    // Scores use the plain converter. The mat variable is not reassigned after
                    // this, and the summary later reads its row count.
                    mat = Matrix.ConvertTMatrixToIMatrix(Scores);
                    mat.SetName("Scores", "scores");
                    mat.SetEditable(false);
                    Matrix.AddColHeaders(mat, false);
                    Matrix.CopyRowHeaders(X, mat);
                    mat.SetDataType(DataType.REAL);
                    aNode1 = new Node(mat);
                    resultsNode.Children.Add(aNode1);


                    // The remaining diagnostics and all validation run only after a complete
                    // build. With -1, the tree stops at means, weights, loadings and scores.
                    if (returncode1 == 0)
                    {
                        //If using SVD, add qres lims to results
                        if (method == (int)ALGORITHM.SVD)
                        {
                            // Holds maxpcs + 1 columns; the column headers are added to match that
                            // width. The values are only read for the SVD algorithm.
                            TMatrix qreslim = Matrix.AllocateTMatrix(1, maxpcs+1);
                            // The Q residual limits are read only for the plain SVD algorithm. SVD
                            // using LAPACK does not take this branch.
                            PCR_GetQResLim(qreslim);
                            IMatrix qresmatrix = Matrix.ConvertTMatrixToIMatrix1(qreslim, true);
                            qresmatrix.SetName("Q residual limits", "qreslim");
                            qresmatrix.SetEditable(false);
                            // AddColHeaders gets true here, unlike most model matrices, and the
                            // single row is labelled 95% limit.
                            Matrix.AddColHeaders(qresmatrix, true);
                            string[] colHeaders = new string[1];
                            colHeaders[0] = "95% limit";
                            qresmatrix.SetHeaders((int)Dim.ROW, 0, colHeaders);
                            Node qresNode = new Node(qresmatrix);
                            resultsNode.Children.Add(qresNode);
                        }

                        //Create Hotelling's T^2 matrix for results
                        TMatrix hotel = new TMatrix();
                        hotel.id = 2000;
                        PCR_GetHotellingTSquare(hotel);
                        // The T² values take X's sample headers as rows, with generated column
                        // headers.
                        IMatrix mm = Matrix.ConvertTMatrixToIMatrix1(hotel, true);
                        mm.SetName("Hotelling's T²", "hotellingt2");
                        mm.SetEditable(false);
                        Matrix.CopyRowHeaders(X, mm);
                        Matrix.AddColHeaders(mm, false);
                        Node hotNode = new Node(mm);
                        resultsNode.Children.Add(hotNode);

                        //Create leverage limits matrix for results
                        TMatrix limits = Matrix.AllocateTMatrix(6, maxpcs);
                        // The id is set to 31 on this preallocated buffer, unlike the empty getter
                        // buffers, which use 2000.
                        limits.id = 31;
                        // The limits depend only on the sample count and the number of components,
                        // not on the data values.
                        calculateHotellingT2Limits((uint)X.GetSize((int)Dim.ROW), (uint)maxpcs, limits);
                        IMatrix mm2 = Matrix.ConvertTMatrixToIMatrix1(limits, true);
                        mm2.SetName("Hotelling's T² limits", "hotellingt2lim");
                        mm2.SetEditable(false);
                        Matrix.AddColHeaders(mm2, false);
                        string[] rowHeaders = new string[6];
                        // The six labels are assigned by position to the six rows of the
                        // preallocated limits table.
                        rowHeaders[0] = "0.1%";
                        rowHeaders[1] = "0.5%";
                        rowHeaders[2] = "1%";
                        rowHeaders[3] = "5%";
                        rowHeaders[4] = "10%";
                        rowHeaders[5] = "25%";
                        mm2.SetHeaders((int)Dim.ROW, 0, rowHeaders);
                        mm2.SetDataType(DataType.REAL);
                        hotNode = new Node(mm2);
                        resultsNode.Children.Add(hotNode);

                        //Create Weighted beta coefficients matrix for results
                        TMatrix betaw = new TMatrix();
                        betaw.id = 2000;
                        PCR_GetWBeta(betaw);
                        // Converted with the three-argument overload. AddBRowHeaders then uses X's
                        // column headers, so with X columns Fe and Cu the rows read B_0, Fe, Cu.
                        IMatrix mat1 = Matrix.ConvertTMatrixToIMatrix1(betaw, true, true);
                        mat1.SetName("Beta coefficients (weighted)", "betaweighted");
                        mat1.SetEditable(false);
                        AddBRowHeaders(mat1, X.GetHeaders((int)Dim.COL, 0));
                        Matrix.CopyColumnHeaders(Y, mat1);
                        Node bNode = new Node(mat1);
                        resultsNode.Children.Add(bNode);

                        //Create Beta coefficients matrix for results
                        TMatrix beta = new TMatrix();
                        beta.id = 2000;
                        PCR_GetBeta(beta);
                        // Built the same way as the weighted coefficients and placed directly
                        // after them.
                        mat1 = Matrix.ConvertTMatrixToIMatrix1(beta, true, true);
                        mat1.SetName("Beta coefficients (raw)", "beta");
                        mat1.SetEditable(false);
                        AddBRowHeaders(mat1, X.GetHeaders((int)Dim.COL, 0));
                        Matrix.CopyColumnHeaders(Y, mat1);
                        Node bNode1 = new Node(mat1);
                        resultsNode.Children.Add(bNode1);

                        //Create Leverages matrix for results
                        TMatrix SLe = new TMatrix();
                        SLe.id = 2000;
                        TMatrix VLe = new TMatrix();
                        VLe.id = 2000;
                        // One call fills both sample and variable leverage.
                        PCR_GetLeverages(SLe, VLe);
                        // Sample leverage follows X's rows and variable leverage follows X's
                        // columns, each with generated headers on the other axis.
                        IMatrix mat2 = Matrix.ConvertTMatrixToIMatrix1(SLe, true);
                        mat2.SetName("Sample Leverage", "sampleleverage");
                        mat2.SetEditable(false);
                        Matrix.CopyRowHeaders(X, mat2);
                        Matrix.AddColHeaders(mat2, false);
                        mat2.SetDataType(DataType.REAL);

                        IMatrix mat3 = Matrix.ConvertTMatrixToIMatrix1(VLe, true);
                        mat3.SetName("Variable Leverage", "variableleverage");
                        mat3.SetEditable(false);
                        Matrix.CopyColumnHeaders(X, mat3);
                        Matrix.AddRowHeaders(mat3, false);
                        mat3.SetDataType(DataType.REAL);
                        Node bNode3 = new Node(mat2);
                        resultsNode.Children.Add(bNode3);
                        // This node is created here but added after the correlation loadings are
                        // built. The tree order is sample leverage, variable leverage, X
                        // correlation, then Y correlation.
                        Node bNode2 = new Node(mat3);

                        //Create Correlation loadings for X matrix for results
                        TMatrix corrl = new TMatrix();
                        corrl.id = 2000;
                        TMatrix ycorrl = new TMatrix();
                        ycorrl.id = 2000;
                        PCR_GetCorrelationLoadings(corrl, ycorrl);
                        // Both correlation loadings use the plain converter, with X and Y column
                        // headers respectively.
                        IMatrix mat4 = Matrix.ConvertTMatrixToIMatrix(corrl);
                        mat4.SetName("X Correlation Loadings", "xcorrelation");
                        mat4.SetEditable(false);
                        Matrix.CopyColumnHeaders(X, mat4);
                        Matrix.AddRowHeaders(mat4, false);

                        //Create Correlation loadings for Y matrix for results
                        IMatrix mat5 = Matrix.ConvertTMatrixToIMatrix(ycorrl);
                        mat5.SetName("Y Correlation Loadings", "ycorrelation");
                        mat5.SetEditable(false);
                        Matrix.CopyColumnHeaders(Y, mat5);
                        Matrix.AddRowHeaders(mat5, false);
                        resultsNode.Children.Add(bNode2);
                        Node bNode4 = new Node(mat4);
                        resultsNode.Children.Add(bNode4);
                        Node bNode5 = new Node(mat5);
                        resultsNode.Children.Add(bNode5);

                        //--------------------Square Sums-----------------
                        TMatrix squs = Matrix.AllocateTMatrix(6, maxpcs);
                        // Preallocated as 6 x maxpcs without setting an id. The six row labels
                        // below are matched by position.
                        PCR_GetSquSum(squs);
                        IMatrix matsq = Matrix.ConvertTMatrixToIMatrix1(squs, true);
                        matsq.SetName("Square Sums", "squsum");
                        matsq.SetEditable(false);
                        Matrix.AddColHeaders(matsq, false);
                        string[] rowHeaders3 = new string[6];
                        rowHeaders3[0] = "Scores";
                        rowHeaders3[1] = "Loading";
                        rowHeaders3[2] = "Loadings Weights";
                        rowHeaders3[3] = "Y Loadings";
                        rowHeaders3[4] = "Min Scores";
                        rowHeaders3[5] = "Max Scores";
                        matsq.SetHeaders((int)Dim.ROW, 0, rowHeaders3);
                        Node Nsq = new Node(matsq);
                        resultsNode.Children.Add(Nsq);

                        //Declare variables for residuals
                        TMatrix recx = new TMatrix();
                        // Every calibration residual buffer is created before the validation
                        // branch, so the getters below can fill them whichever method runs.
                        recx.id = 2000;
                        TMatrix xtotr = new TMatrix();
                        xtotr.id = 2000;
                        TMatrix rescalvar = new TMatrix();
                        rescalvar.id = 2000;
                        TMatrix xvarr = new TMatrix();
                        xvarr.id = 2000;
                        TMatrix xsampr = new TMatrix();
                        xsampr.id = 2000;
                        TMatrix recy = new TMatrix();
                        recy.id = 2000;
                        TMatrix ytotr = new TMatrix();
                        ytotr.id = 2000;
                        TMatrix rescalyvar = new TMatrix();
                        rescalyvar.id = 2000;
                        TMatrix yvarr = new TMatrix();
                        yvarr.id = 2000;
                        TMatrix ysampr = new TMatrix();
                        ysampr.id = 2000;
                        TMatrix rmsec = new TMatrix();
                        rmsec.id = 2000;
                        TMatrix rmsecv = new TMatrix();
                        rmsecv.id = 2000;
                        // These stay null unless the test-set branch assigns them.
                        TMatrix recxvr = null;
                        TMatrix recyvr = null;
                        // Assigned in both branches, so they are always set before the sample
                        // residual getters read them.
                        TMatrix srv, srvy;
                        /* Validation */
                        if (validationmethod == (int)PCR_VALIDATION.TEST)
                        {
                            // The test matrices are converted with the same flag as X and Y above.
                            TMatrix XTmatrix = Matrix.ConvertIMatrixToTMatrix(XTest, false);
                            TMatrix YTmatrix = Matrix.ConvertIMatrixToTMatrix(YTest, false);
                            srv = new TMatrix();
                            srv.id = 2000;
                            srvy = new TMatrix();
                            srvy.id = 2000;
                            recxvr = new TMatrix();
                            recxvr.id = 2000;
                            recyvr = new TMatrix();
                            recyvr.id = 2000;
                            // The test-set residual buffers are only allocated on this branch.
                            // Later reads of recxvr and recyvr are guarded by the same TEST check.
                            returncode = PCR_DoTestValidation(XTmatrix, YTmatrix);
                        }
                        else
                        {
                            // Every method other than TEST takes this branch, leverage included.
                            // segments is converted here as well.
                            TMatrix segs = Matrix.ConvertIMatrixToTMatrix(segments, false);
                            srv = new TMatrix();
                            srv.id = 2000;
                            srvy = new TMatrix();
                            srvy.id = 2000;
                            // Leverage and cross-validation both go through this call.
                            // uncertaintyTest and jkpcs control jack-knifing inside the library.
                            returncode = PCR_DoValidation(validationmethod, segs, uncertaintyTest, (uint)jkpcs);
                        }

                        //If crossval or validation was successful, add them to the results structure
                        if (returncode == 0)
                        {
                            // Posted before the validation nodes are built. The final status text
                            // is posted to the same slot 0 at the end.
                            app.SetStatusBarText("Validation completed successfully. Adding nodes", 0);
                            Node Validation = new Node();
                            Validation.Name = "Validation";
                            Validation.Item = null;
                            // Validation hangs directly off the root as a sibling of Raw data and
                            // Results, not beneath Results.
                            result.AddChildNode(result.GetRootNode(), Validation);

                            // Fills the calibration reconstructions, which are layered by
                            // component and become the X and Y residual nodes.
                            PCR_GetReconstructed(recx, recy);

                            //Create X residuals matrix for results
                            IMatrix xResiduals = Matrix.ConvertTMatrixToIMatrix1(recx, true, true);
                            // The X residuals take X's row and column headers and are layered with
                            // generated PC- labels.
                            xResiduals.SetName("X Residuals", "xresiduals");
                            xResiduals.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, xResiduals);
                            Matrix.CopyRowHeaders(X, xResiduals);
                            Matrix.AddLayerHeaders(xResiduals, true, "PC-");

                            Node Residuals = new Node(xResiduals);
                            result.AddChildNode(Validation, Residuals);

                            if (validationmethod == (int)PCR_VALIDATION.TEST)
                            {
                                // This runs only on the test-set path, which allocated these two
                                // buffers. The resulting rows take XTest's headers.
                                PCR_GetTestReconstructed(recxvr, recyvr);

                                //Create X validation residuals matrix for results
                                IMatrix xtestResiduals = Matrix.ConvertTMatrixToIMatrix1(recxvr, true, true);
                                xtestResiduals.SetName("X Validation Residuals", "xtestresiduals");
                                xtestResiduals.SetEditable(false);
                                Matrix.CopyColumnHeaders(XTest, xtestResiduals);
                                Matrix.CopyRowHeaders(XTest, xtestResiduals);
                                Matrix.AddLayerHeaders(xtestResiduals, true, "PC-");
                                Residuals = new Node(xtestResiduals);
                                result.AddChildNode(Validation, Residuals);
                            }

                            // One call fills both totals, but the Y total is only converted after
                            // the Y residual nodes further down.
                            PCR_GetTotalResiduals(xtotr, ytotr);
                            //Create X total residuals matrix for results
                            IMatrix xTotalResiduals = Matrix.ConvertTMatrixToIMatrix1(xtotr, false);
                            xTotalResiduals.SetName("X Total Residuals", "resxtot");
                            xTotalResiduals.SetEditable(false);
                            Matrix.AddRowHeaders(xTotalResiduals, true);
                            string[] RHeaders = new string[2];
                            RHeaders[0] = "Calibration";
                            RHeaders[1] = "Validation";
                            xTotalResiduals.SetHeaders((int)Dim.COL, 0, RHeaders);
                            Residuals = new Node(xTotalResiduals);
                            result.AddChildNode(Validation, Residuals);

                            // The first buffer becomes X Variable Residuals and the second,
                            // rescalvar, becomes the validation variant.
                            PCR_GetVariableResiduals(xvarr, rescalvar);
                            //Create X variable residuals matrix for results
                            IMatrix xVarRes = Matrix.ConvertTMatrixToIMatrix1(xvarr, false);
                            xVarRes.SetName("X Variable Residuals", "resxcalvar");
                            xVarRes.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, xVarRes);
                            Matrix.AddRowHeaders(xVarRes, true);
                            Residuals = new Node(xVarRes);
                            result.AddChildNode(Validation, Residuals);

                            //Create X variable validation residuals matrix for results
                            IMatrix xVarValRes = Matrix.ConvertTMatrixToIMatrix1(rescalvar, false);
                            xVarValRes.SetName("X Variable Validation Residuals", "resxvalvar");
                            xVarValRes.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, xVarValRes);
                            Matrix.AddRowHeaders(xVarValRes, true);
                            Residuals = new Node(xVarValRes);
                            result.AddChildNode(Validation, Residuals);

                            // xsampr receives the calibration sample residuals and srv the
                            // validation ones, and each is converted into its own node below.
                            PCR_GetSampleResiduals(xsampr, srv);
                            //Create X sample residuals matrix for results
                            IMatrix xSamRes = Matrix.ConvertTMatrixToIMatrix1(xsampr, false);
                            xSamRes.SetName("X Sample Residuals", "resxcalsamp");
                            xSamRes.SetEditable(false);
                            Matrix.CopyRowHeaders(X, xSamRes);
                            Matrix.AddColHeaders(xSamRes, true);
                            Residuals = new Node(xSamRes);
                            result.AddChildNode(Validation, Residuals);

                            //Create X sample validation residuals matrix for results
                            IMatrix xSamValRes = Matrix.ConvertTMatrixToIMatrix1(srv, false);
                            xSamValRes.SetName("X Sample Validation Residuals", "resxvalsamp");
                            xSamValRes.SetEditable(false);
                            // With a test set, the validation rows belong to the test samples, so
                            // their headers come from XTest. Otherwise they come from X.
                            if (validationmethod == (int)PCR_VALIDATION.TEST)
                                Matrix.CopyRowHeaders(XTest, xSamValRes);
                            else
                                Matrix.CopyRowHeaders(X, xSamValRes);
                            Matrix.AddColHeaders(xSamValRes, true);
                            Residuals = new Node(xSamValRes);
                            result.AddChildNode(Validation, Residuals);

                            // Q residuals are only fetched for SVD, in the same way as the Q
                            // residual limits above.
                            if (method == (int)ALGORITHM.SVD)
                            {
                                // Rows follow X's sample count and columns are maxpcs + 1, the
                                // same width as the Q residual limits.
                                TMatrix qressa = Matrix.AllocateTMatrix(X.GetSize(0), maxpcs + 1);
                                PCR_GetQResiduals(qressa);
                                IMatrix qresam = Matrix.ConvertTMatrixToIMatrix1(qressa, true);
                                qresam.SetName("X Sample Q-Residuals", "qresxcalsamp");
                                qresam.SetEditable(false);
                                // xResiduals gets its file-node flag here, so it is set only when
                                // the SVD algorithm ran.
                                xResiduals.FileNode = true;
                                Matrix.CopyRowHeaders(X, qresam);
                                Matrix.AddColHeaders(qresam, true);

                                Node qNode = new Node(qresam);
                                result.AddChildNode(Validation, qNode);
                            }


                            //Create Y residuals matrix for results
                            IMatrix yResiduals = Matrix.ConvertTMatrixToIMatrix1(recy, true, true);
                            // The row headers come from X, because the Y residuals share X's
                            // calibration samples.
                            yResiduals.SetName("Y Residuals", "yresiduals");
                            yResiduals.SetEditable(false);
                            Matrix.CopyColumnHeaders(Y, yResiduals);
                            Matrix.CopyRowHeaders(X, yResiduals);
                            Matrix.AddLayerHeaders(yResiduals, true, "PC-");
                            Residuals = new Node(yResiduals);
                            result.AddChildNode(Validation, Residuals);

                            //If validationmethod is test set, create Y validation residuals matrix for results
                            if (validationmethod == (int)PCR_VALIDATION.TEST)
                            {
                                // Uses the test reconstruction fetched earlier on the same TEST
                                // branch. Columns come from YTest and rows from XTest.
                                IMatrix ytestResiduals = Matrix.ConvertTMatrixToIMatrix1(recyvr, true, true);
                                ytestResiduals.SetName("Y Validation Residuals", "ytestresiduals");
                                ytestResiduals.SetEditable(false);
                                Matrix.CopyColumnHeaders(YTest, ytestResiduals);
                                Matrix.CopyRowHeaders(XTest, ytestResiduals);
                                Matrix.AddLayerHeaders(ytestResiduals, true, "PC-");
                                Residuals = new Node(ytestResiduals);
                                result.AddChildNode(Validation, Residuals);
                            }

                            // CODE FOR RMSE
                            PCR_GetRMSE(rmsec, rmsecv);

                            //Create studentized residuals matrix for results
                            TMatrix studv = Matrix.AllocateTMatrix(Y.GetSize(0), Y.GetSize(1), maxpcs);
                            // The buffer is preallocated as Y rows x Y columns x maxpcs before the
                            // call. The RMSE buffers filled just above are only converted much
                            // later.
                            PCR_GetStudentizedResiduals(studv);
                            IMatrix studres = Matrix.ConvertTMatrixToIMatrix1(studv, true, true);
                            studres.SetName("Studentized Residuals", "studtresiduals");
                            studres.SetEditable(false);
                            Matrix.AddLayerHeaders(studres, false, "PC-");
                            Matrix.CopyColumnHeaders(Y, studres);
                            Matrix.CopyRowHeaders(X, studres);
                            Residuals = new Node(studres);
                            result.AddChildNode(Validation, Residuals);

                            //Create Y total residuals matrix for results
                            IMatrix yTotalResiduals = Matrix.ConvertTMatrixToIMatrix1(ytotr, false);
                            // Built after the Y residual nodes from the ytotr buffer filled by the
                            // earlier total residual call.
                            yTotalResiduals.SetName("Y Total Residuals", "resytot");
                            yTotalResiduals.SetEditable(false);
                            Matrix.AddRowHeaders(yTotalResiduals, true);
                            // Copies the Calibration and Validation headers from the X total
                            // residuals so both totals line up.
                            object[] header = xTotalResiduals.GetHeaders((int)Dim.COL, 0);
                            yTotalResiduals.SetHeaders((int)Dim.COL, 0, header);
                            Residuals = new Node(yTotalResiduals);
                            result.AddChildNode(Validation, Residuals);

                            //Create Y variable residuals matrix for results
                            PCR_GetYVariableResiduals(yvarr, rescalyvar);
                            IMatrix yVarRes = Matrix.ConvertTMatrixToIMatrix1(yvarr, false);
                            yVarRes.SetName("Y Variable Residuals", "resycalvar");
                            yVarRes.SetEditable(false);
                            Matrix.CopyColumnHeaders(Y, yVarRes);
                            Matrix.AddRowHeaders(yVarRes, true);
                            Residuals = new Node(yVarRes);
                            result.AddChildNode(Validation, Residuals);

                            //Create Y variable validation residuals matrix for results
                            IMatrix yVarValRes = Matrix.ConvertTMatrixToIMatrix1(rescalyvar, false);
                            yVarValRes.SetName("Y Variable Validation Residuals", "resyvalvar");
                            yVarValRes.SetEditable(false);
                            Matrix.CopyColumnHeaders(Y, yVarValRes);
                            Matrix.AddRowHeaders(yVarValRes, true);
                            Residuals = new Node(yVarValRes);
                            result.AddChildNode(Validation, Residuals);


                            // ysampr receives the calibration sample residuals and srvy the
                            // validation ones.
                            PCR_GetYSampleResiduals(ysampr, srvy);
                            //Create Y sample residuals matrix for results
                            IMatrix ySamRes = Matrix.ConvertTMatrixToIMatrix1(ysampr, false);
                            ySamRes.SetName("Y Sample Residuals", "resycalsamp");
                            ySamRes.SetEditable(false);
                            Matrix.CopyRowHeaders(X, ySamRes);
                            Matrix.AddColHeaders(ySamRes, true);
                            Residuals = new Node(ySamRes);
                            result.AddChildNode(Validation, Residuals);

                            //Create Y sample validation residuals matrix for results
                            IMatrix ySamValRes = Matrix.ConvertTMatrixToIMatrix(srvy, false);
                            // This one is converted with the plain converter, unlike the X sample
                            // validation residuals, which use ConvertTMatrixToIMatrix1.
                            ySamValRes.SetName("Y Sample Validation Residuals", "resyvalsamp");
                            ySamValRes.SetEditable(false);
                            if (validationmethod == (int)PCR_VALIDATION.TEST)
                                Matrix.CopyRowHeaders(XTest, ySamValRes);
                            else
                                Matrix.CopyRowHeaders(X, ySamValRes);
                            Matrix.AddColHeaders(ySamValRes, true);
                            Residuals = new Node(ySamValRes);
                            result.AddChildNode(Validation, Residuals);

                            //Add Y Predicted matrix for results
                            TMatrix yPredv = new TMatrix();
                            yPredv.id = 2000;
                            TMatrix ypredvr = null;
                            // Both branches allocate the same buffer, so the validation
                            // predictions are always fetched.
                            if (validationmethod == (int)PCR_VALIDATION.TEST)
                            {
                                ypredvr = new TMatrix();
                                ypredvr.id = 2000;
                            }
                            else
                            {
                                ypredvr = new TMatrix();
                                ypredvr.id = 2000;
                            }
                            // Calibration predictions go to yPredv and validation predictions to
                            // ypredvr.
                            PCR_GetYPredicted(yPredv, ypredvr);

                            // Layer headers are added with false here, whereas the residual
                            // matrices pass true.
                            IMatrix yPredCal = Matrix.ConvertTMatrixToIMatrix1(yPredv, true, true);
                            yPredCal.SetName("Y Predicted Calibration", "ypredcal");
                            yPredCal.SetEditable(false);
                            Matrix.CopyRowHeaders(X, yPredCal);
                            Matrix.CopyColumnHeaders(Y, yPredCal);
                            Matrix.AddLayerHeaders(yPredCal, false, "PC-");
                            Residuals = new Node(yPredCal);
                            result.AddChildNode(Validation, Residuals);

                            IMatrix yPredVal = Matrix.ConvertTMatrixToIMatrix1(ypredvr, true, true);
                            yPredVal.SetName("Y Predicted Validation", "ypredval");
                            yPredVal.SetEditable(false);
                            // Validation predictions belong to the test samples in TEST mode and
                            // to the calibration samples otherwise, so the row headers follow the
                            // same split.
                            if (validationmethod == (int)PCR_VALIDATION.TEST)
                                Matrix.CopyRowHeaders(XTest, yPredVal);
                            else
                                Matrix.CopyRowHeaders(X, yPredVal);
                            Matrix.CopyColumnHeaders(Y, yPredVal);
                            Matrix.AddLayerHeaders(yPredVal, false, "PC-");
                            Residuals = new Node(yPredVal);
                            result.AddChildNode(Validation, Residuals);

                            // Uses the same shape as the studentized residuals: samples x Y
                            // variables x maxpcs.
                            TMatrix studvalv = Matrix.AllocateTMatrix(Y.GetSize(0), Y.GetSize(1), maxpcs);
                            // The standard errors take Y's columns and X's rows, like the
                            // studentized residuals.
                            PCR_GetYPredictedStandardError(studvalv);
                            IMatrix yPSValidation = Matrix.ConvertTMatrixToIMatrix1(studvalv, true, true);
                            yPSValidation.SetName("Standard error", "ypredstderr");
                            yPSValidation.SetEditable(false);
                            Matrix.AddLayerHeaders(yPSValidation, false, "PC-");
                            Matrix.CopyColumnHeaders(Y, yPSValidation);
                            Matrix.CopyRowHeaders(X, yPSValidation);
                            Residuals = new Node(yPSValidation);
                            result.AddChildNode(Validation, Residuals);

                            //Add Multiple Correlation matrix for results
                            TMatrix multCorr_Cal = new TMatrix();
                            multCorr_Cal.id = 2000;
                            TMatrix multCorr_Val = new TMatrix();
                            multCorr_Val.id = 2000;
                            // One call fills both multiple correlation outputs. Each gets
                            // generated row headers and Y's column headers.
                            PCR_GetMultipleCorrelation(multCorr_Cal, multCorr_Val);

                            IMatrix multCorrCal = Matrix.ConvertTMatrixToIMatrix1(multCorr_Cal, true);
                            multCorrCal.SetName("Multiple Correlation Calibration", "multcorrcal");
                            multCorrCal.SetEditable(false);
                            Matrix.AddRowHeaders(multCorrCal, true);
                            Matrix.CopyColumnHeaders(Y, multCorrCal);
                            Residuals = new Node(multCorrCal);
                            result.AddChildNode(Validation, Residuals);

                            IMatrix multCorrVal = Matrix.ConvertTMatrixToIMatrix1(multCorr_Val, true);
                            multCorrVal.SetName("Multiple Correlation Validation", "multcorrval");
                            multCorrVal.SetEditable(false);
                            Matrix.AddRowHeaders(multCorrVal, true);
                            Matrix.CopyColumnHeaders(Y, multCorrVal);
                            Residuals = new Node(multCorrVal);
                            result.AddChildNode(Validation, Residuals);

                            // The RMSE buffers filled right after the Y residual nodes are
                            // converted here, calibration first.
                            IMatrix yCalRMSE = Matrix.ConvertTMatrixToIMatrix1(rmsec, true);
                            yCalRMSE.SetName("RMS Error of Calibration", "rmsecal");
                            yCalRMSE.SetEditable(false);
                            Matrix.AddRowHeaders(yCalRMSE, true);
                            Matrix.CopyColumnHeaders(Y, yCalRMSE);
                            Residuals = new Node(yCalRMSE);
                            result.AddChildNode(Validation, Residuals);

                            IMatrix yValRMSE = Matrix.ConvertTMatrixToIMatrix1(rmsecv, true);
                            yValRMSE.SetName("RMS Error of Validation", "rmseval");
                            yValRMSE.SetEditable(false);
                            Matrix.AddRowHeaders(yValRMSE, true);
                            Matrix.CopyColumnHeaders(Y, yValRMSE);
                            Residuals = new Node(yValRMSE);
                            result.AddChildNode(Validation, Residuals);


                            // Explained variance is derived from each residual matrix in turn, and
                            // both the source and the derived matrix are marked as file nodes.
                            IMatrix expXtot = ResToExplVar(xTotalResiduals);
                            // Explained variance nodes are added after all residual nodes, so they
                            // follow them in the Validation list.
                            expXtot.SetName("Explained X Total Variance", "expxtotal");
                            expXtot.FileNode = true;
                            xTotalResiduals.FileNode = true;
                            Node expN = new Node(expXtot);
                            result.AddChildNode(Validation, expN);

                            IMatrix expXvar = ResToExplVar(xVarRes);
                            expXvar.SetName("Explained X Variable Variance", "expxcalvar");
                            expXvar.FileNode = true;
                            xVarRes.FileNode = true;
                            expN = new Node(expXvar);
                            result.AddChildNode(Validation, expN);

                            IMatrix expXvalvar = ResToExplVar(xVarValRes);
                            expXvalvar.SetName("Explained X Variable Validation Variance", "expxvalvar");
                            expXvalvar.FileNode = true;
                            xVarValRes.FileNode = true;
                            expN = new Node(expXvalvar);
                            result.AddChildNode(Validation, expN);

                            // Sample residual matrices go through ResToExplSam, while the total
                            // and variable ones go through ResToExplVar.
                            IMatrix expXsam = ResToExplSam(xSamRes);
                            expXsam.SetName("Explained X Sample Variance", "expxcalsamp");
                            expXsam.FileNode = true;
                            xSamRes.FileNode = true;
                            expN = new Node(expXsam);
                            result.AddChildNode(Validation, expN);

                            IMatrix expXvalsam = ResToExplSam(xSamValRes);
                            expXvalsam.SetName("Explained X Sample Validation Variance", "expxvalsamp");
                            expXvalsam.FileNode = true;
                            xSamValRes.FileNode = true;
                            expN = new Node(expXvalsam);
                            result.AddChildNode(Validation, expN);

                            // The Y explained variance nodes follow the X ones in the same order:
                            // total, variable, variable validation, sample, sample validation.
                            IMatrix expYtot = ResToExplVar(yTotalResiduals);
                            expYtot.SetName("Explained Y Total Variance", "expytotal");
                            expYtot.FileNode = true;
                            yTotalResiduals.FileNode = true;
                            expN = new Node(expYtot);
                            result.AddChildNode(Validation, expN);

                            IMatrix expYvar = ResToExplVar(yVarRes);
                            expYvar.SetName("Explained Y Variable Variance", "expycalvar");
                            expYvar.FileNode = true;
                            yVarRes.FileNode = true;
                            expN = new Node(expYvar);
                            result.AddChildNode(Validation, expN);

                            IMatrix expYvalvar = ResToExplVar(yVarValRes);
                            expYvalvar.SetName("Explained Y Variable Validation Variance", "expyvalvar");
                            expYvalvar.FileNode = true;
                            yVarValRes.FileNode = true;
                            expN = new Node(expYvalvar);
                            result.AddChildNode(Validation, expN);

                            IMatrix expYsam = ResToExplSam(ySamRes);
                            expYsam.SetName("Explained Y Sample Variance", "expycalsamp");
                            expYsam.FileNode = true;
                            ySamRes.FileNode = true;
                            expN = new Node(expYsam);
                            result.AddChildNode(Validation, expN);

                            IMatrix expYvalsam = ResToExplSam(ySamValRes);
                            expYvalsam.SetName("Explained Y Sample Validation Variance", "expyvalsamp");
                            expYvalsam.FileNode = true;
                            ySamValRes.FileNode = true;
                            expN = new Node(expYvalsam);
                            result.AddChildNode(Validation, expN);

                            //Create Extra Validation Statistics matrix for results
                            TMatrix extraval = Matrix.AllocateTMatrix((long)maxpcs, 9, Y.GetSize(1));
                            // Preallocated as maxpcs rows x 9 statistics, with one layer per Y
                            // variable. The nine column labels below are assigned by position.
                            PCR_GetExtraValidation(extraval);
                            IMatrix extraMatrix = Matrix.ConvertTMatrixToIMatrix1(extraval, true, true);
                            extraMatrix.SetName("Prediction diagnostics", "extraval");
                            extraMatrix.SetEditable(false);
                            // Layers are named Y and labelled with Y's column headers, so each
                            // layer holds the statistics for one response.
                            extraMatrix.SetLayerName("Y");
                            Matrix.AddRowHeaders(extraMatrix, false);
                            object[] header_values = Y.GetHeaders((int)Dim.COL, 0);
                            extraMatrix.SetHeaders((int)Dim.LAYER, 0, header_values);
                            string[] extH = new string[9];
                            extH[0] = "RMSEP";
                            extH[1] = "SEP";
                            extH[2] = "Bias";
                            extH[3] = "Slope";
                            extH[4] = "Offset";
                            extH[5] = "Correlation";
                            extH[6] = "SEPCorr";
                            extH[7] = "ICM_Slope";
                            extH[8] = "ICM_Offset";
                            extraMatrix.SetHeaders((int)Dim.COL, 0, extH);
                            Residuals = new Node(extraMatrix);
                            result.AddChildNode(Validation, Residuals);

                            //Create Calibration Extra Validation Statistics matrix for results
                            TMatrix extravalCal = Matrix.AllocateTMatrix((long)maxpcs, 9, Y.GetSize(1));
                            // Reuses the same shape and the same header_values and extH arrays as
                            // the validation diagnostics.
                            PCR_GetExtraValidationCal(extravalCal);
                            IMatrix extraMatrixCal = Matrix.ConvertTMatrixToIMatrix1(extravalCal, true, true);
                            extraMatrixCal.SetName("Prediction diagnostics(Calibration)", "extravalcal");
                            extraMatrixCal.SetEditable(false);
                            extraMatrixCal.SetLayerName("Y");
                            Matrix.AddRowHeaders(extraMatrixCal, false);
                            extraMatrixCal.SetHeaders((int)Dim.LAYER, 0, header_values);
                            extraMatrixCal.SetHeaders((int)Dim.COL, 0, extH);
                            // The calibration diagnostics are stored hidden and share the same
                            // headers as the validation diagnostics.
                            extraMatrixCal.SetMetadata("visible", "false");
                            Residuals = new Node(extraMatrixCal);
                            result.AddChildNode(Validation, Residuals);

                            if (returncode == 0)
                            {
                                // optPC stays -1 unless validation succeeded. That value is also
                                // written to the metadata and the summary.
                                optPC = PCR_GetSuggestedPC();
                            }

                            /* Jack-knifing matrices */
                            if (validationmethod == (int)PCR_VALIDATION.CV && uncertaintyTest == 1)
                            {
                                // A jkpcs of -1 means "use the suggested number of components". If
                                // the suggestion is 0, 1 is used instead, so at least one
                                // component is jack-knifed. For example, an optPC of 0 gives a
                                // jkpcs of 1, and an optPC of 4 gives 4. The resolved value is
                                // what gets stored in the "jkpcs" metadata.
                                if (jkpcs == -1)
                                {
                                    if (optPC == 0)
                                        jkpcs = 1;
                                    else
                                        jkpcs = optPC;
                                }

                                // All fourteen jack-knife buffers are created together and then
                                // filled one getter at a time below.
                                TMatrix jkScoresMatrix = new TMatrix();
                                jkScoresMatrix.id = 2000;
                                TMatrix jkLoadingsMatrix = new TMatrix();
                                jkLoadingsMatrix.id = 2000;
                                TMatrix jkLoadingsWeightsMatrix = new TMatrix();
                                jkLoadingsWeightsMatrix.id = 2000;
                                TMatrix jkYLoadingsMatrix = new TMatrix();
                                jkYLoadingsMatrix.id = 2000;
                                TMatrix jkBetaMatrix = new TMatrix();
                                jkBetaMatrix.id = 2000;
                                TMatrix jkvarscoresMatrix = new TMatrix();
                                jkvarscoresMatrix.id = 2000;
                                TMatrix jkvarloadingsMatrix = new TMatrix();
                                jkvarloadingsMatrix.id = 2000;
                                TMatrix jkvarloadingswMatrix = new TMatrix();
                                jkvarloadingswMatrix.id = 2000;
                                TMatrix jkvaryloadingsMatrix = new TMatrix();
                                jkvaryloadingsMatrix.id = 2000;
                                TMatrix jkvarbMatrix = new TMatrix();
                                jkvarbMatrix.id = 2000;
                                TMatrix jksignificancelMatrix = new TMatrix();
                                jksignificancelMatrix.id = 2000;
                                TMatrix jksignificancelwMatrix = new TMatrix();
                                jksignificancelwMatrix.id = 2000;
                                TMatrix jksignificanceylMatrix = new TMatrix();
                                jksignificanceylMatrix.id = 2000;
                                TMatrix jksignificancebMatrix = new TMatrix();
                                jksignificancebMatrix.id = 2000;
                                // Per-segment results are layered under the layer name Segment.
                                // The rotated scores keep X's sample headers as rows.
                                PCR_GetJKScores(jkScoresMatrix);
                                IMatrix jkScoresMat = Matrix.ConvertTMatrixToIMatrix1(jkScoresMatrix, true, true);
                                jkScoresMat.SetName("Rotated Scores", "jackrotscores");
                                jkScoresMat.SetEditable(false);
                                jkScoresMat.SetLayerName("Segment");
                                Matrix.CopyRowHeaders(X, jkScoresMat);
                                Matrix.AddColHeaders(jkScoresMat, false);
                                Node jkNode = new Node(jkScoresMat);
                                result.AddChildNode(Validation, jkNode);

                                // The rotated X loadings use generated row headers and X's column
                                // headers, and the next two matrices follow the same layout.
                                PCR_GetJKLoadings(jkLoadingsMatrix);
                                IMatrix jkLMat = Matrix.ConvertTMatrixToIMatrix1(jkLoadingsMatrix, true, true);
                                jkLMat.SetName("Rotated X Loadings", "jackrotloadings");
                                jkLMat.SetEditable(false);
                                jkLMat.SetLayerName("Segment");
                                Matrix.AddRowHeaders(jkLMat, false);
                                Matrix.CopyColumnHeaders(X, jkLMat);
                                jkNode = new Node(jkLMat);
                                result.AddChildNode(Validation, jkNode);

                                PCR_GetJKLoadingWeights(jkLoadingsWeightsMatrix);
                                IMatrix jkLwMat = Matrix.ConvertTMatrixToIMatrix1(jkLoadingsWeightsMatrix, true, true);
                                jkLwMat.SetName("Rotated Loading Weights", "jackrotloadingwgts");
                                jkLwMat.SetEditable(false);
                                jkLwMat.SetLayerName("Segment");
                                Matrix.AddRowHeaders(jkLwMat, false);
                                Matrix.CopyColumnHeaders(X, jkLwMat);
                                jkNode = new Node(jkLwMat);
                                result.AddChildNode(Validation, jkNode);

                                PCR_GetJKYLoadings(jkYLoadingsMatrix);
                                IMatrix jkYLMat = Matrix.ConvertTMatrixToIMatrix1(jkYLoadingsMatrix, true, true);
                                jkYLMat.SetName("Rotated Y Loadings", "jackrotyloadings");
                                jkYLMat.SetEditable(false);
                                jkYLMat.SetLayerName("Segment");
                                Matrix.AddRowHeaders(jkYLMat, false);
                                Matrix.CopyColumnHeaders(Y, jkYLMat);
                                jkNode = new Node(jkYLMat);
                                result.AddChildNode(Validation, jkNode);

                                // Per-segment betas label their rows with CopyColtoRowHeaders,
                                // whereas the main beta nodes use AddBRowHeaders with a B_0 row.
                                PCR_GetJKBetaCoefficients(jkBetaMatrix);
                                IMatrix jkBM = Matrix.ConvertTMatrixToIMatrix1(jkBetaMatrix, true, true);
                                jkBM.SetName("Segment B Coefficients", "jackbw");
                                jkBM.SetEditable(false);
                                jkBM.SetLayerName("Segment");
                                // Beta rows follow X's columns, so X column headers are used as
                                // row headers.
                                Matrix.CopyColtoRowHeaders(X, jkBM);
                                Matrix.CopyColumnHeaders(Y, jkBM);
                                jkNode = new Node(jkBM);
                                result.AddChildNode(Validation, jkNode);

                                // The variance and p-value matrices use the two-argument
                                // converter, unlike the per-segment matrices above, and have no
                                // layer name set.
                                PCR_GetJKVarScores(jkvarscoresMatrix);
                                IMatrix jkVSMat = Matrix.ConvertTMatrixToIMatrix1(jkvarscoresMatrix, true);
                                jkVSMat.SetName("Scores Variance", "jackvarscores");
                                jkVSMat.SetEditable(false);
                                Matrix.CopyRowHeaders(X, jkVSMat);
                                Matrix.AddColHeaders(jkVSMat, false);
                                jkNode = new Node(jkVSMat);
                                result.AddChildNode(Validation, jkNode);

                                PCR_GetJKVarLoadings(jkvarloadingsMatrix);
                                IMatrix jkVLMat = Matrix.ConvertTMatrixToIMatrix1(jkvarloadingsMatrix, true);
                                jkVLMat.SetName("X Loadings Variance", "jackvarloadings");
                                jkVLMat.SetEditable(false);
                                Matrix.AddRowHeaders(jkVLMat, false);
                                Matrix.CopyColumnHeaders(X, jkVLMat);
                                jkNode = new Node(jkVLMat);
                                result.AddChildNode(Validation, jkNode);

                                PCR_GetJKVarLoadingWts(jkvarloadingswMatrix);
                                IMatrix jkVLwMat = Matrix.ConvertTMatrixToIMatrix1(jkvarloadingswMatrix, true);
                                jkVLwMat.SetName("X Loading Weights Variance", "jackvarloadingwts");
                                jkVLwMat.SetEditable(false);
                                Matrix.AddRowHeaders(jkVLwMat, false);
                                Matrix.CopyColumnHeaders(X, jkVLwMat);
                                jkNode = new Node(jkVLwMat);
                                result.AddChildNode(Validation, jkNode);


                                PCR_GetJKVarYLoadings(jkvaryloadingsMatrix);
                                IMatrix jkVYLMat = Matrix.ConvertTMatrixToIMatrix1(jkvaryloadingsMatrix, true);
                                jkVYLMat.SetName("Y Loadings Variance", "jackvaryloadings");
                                jkVYLMat.SetEditable(false);
                                Matrix.AddRowHeaders(jkVYLMat, false);
                                Matrix.CopyColumnHeaders(Y, jkVYLMat);
                                jkNode = new Node(jkVYLMat);
                                result.AddChildNode(Validation, jkNode);

                                // The beta variance rows also come from X's column headers, the
                                // same as the per-segment betas.
                                PCR_GetJKVarB(jkvarbMatrix);
                                IMatrix jkvarBMat = Matrix.ConvertTMatrixToIMatrix1(jkvarbMatrix, true);
                                jkvarBMat.SetName("Weighted Beta Coefficients Variance", "jackvarbw");
                                jkvarBMat.SetEditable(false);
                                Matrix.CopyColtoRowHeaders(X, jkvarBMat);
                                Matrix.CopyColumnHeaders(Y, jkvarBMat);
                                jkNode = new Node(jkvarBMat);
                                result.AddChildNode(Validation, jkNode);

                                // The p-value matrices mirror the layouts of the matching variance
                                // matrices, with X or Y column headers as appropriate.
                                PCR_GetJKSigniLoadings(jksignificancelMatrix);
                                IMatrix jkSigniMat = Matrix.ConvertTMatrixToIMatrix1(jksignificancelMatrix, true);
                                jkSigniMat.SetName("p-values for X Loadings", "jacksignifloadings");
                                jkSigniMat.SetEditable(false);
                                Matrix.AddRowHeaders(jkSigniMat, false);
                                Matrix.CopyColumnHeaders(X, jkSigniMat);
                                jkNode = new Node(jkSigniMat);
                                result.AddChildNode(Validation, jkNode);

                                PCR_GetJKSigniLoadingWts(jksignificancelwMatrix);
                                IMatrix jkSigniwMat = Matrix.ConvertTMatrixToIMatrix1(jksignificancelwMatrix, true);
                                jkSigniwMat.SetName("p-values for X Loading Weights", "jacksignifloadingwts");
                                jkSigniwMat.SetEditable(false);
                                Matrix.AddRowHeaders(jkSigniwMat, false);
                                Matrix.CopyColumnHeaders(X, jkSigniwMat);
                                jkNode = new Node(jkSigniwMat);
                                result.AddChildNode(Validation, jkNode);

                                PCR_GetJKSigniYLoadings(jksignificanceylMatrix);
                                IMatrix jkSigniylMat = Matrix.ConvertTMatrixToIMatrix1(jksignificanceylMatrix, true);
                                jkSigniylMat.SetName("p-values for Y Loadings", "jacksignifyloadings");
                                jkSigniylMat.SetEditable(false);
                                Matrix.AddRowHeaders(jkSigniylMat, false);
                                Matrix.CopyColumnHeaders(Y, jkSigniylMat);
                                jkNode = new Node(jkSigniylMat);
                                result.AddChildNode(Validation, jkNode);

                                PCR_GetJackSigniB(jksignificancebMatrix);
                                IMatrix jkSigniBMat = Matrix.ConvertTMatrixToIMatrix1(jksignificancebMatrix, true);
                                jkSigniBMat.SetName("p-values for Beta Coefficients", "jacksignifB");
                                jkSigniBMat.SetEditable(false);
                                Matrix.CopyColtoRowHeaders(X, jkSigniBMat);
                                Matrix.CopyColumnHeaders(Y, jkSigniBMat);
                                jkNode = new Node(jkSigniBMat);
                                result.AddChildNode(Validation, jkNode);
                            }
                        }
                    }

                    /***** Outliers *****/
                    if (returncode1 == 0 && returncode == 0 && warningLimits != null)
                    {
                        // The outlier step runs only after a complete build and successful
                        // validation, and only when warning limits were supplied.
                        TMatrix Warnlim = Matrix.ConvertIMatrixToTMatrix(warningLimits);
                        // Warnings are computed before they are counted. The count is read once
                        // for the test and once more to size the buffer.
                        PCR_ComputeWarnings(Warnlim);
                        if (PCR_NumWarnings() > 0)
                        {
                            // Sized from the warning count with 6 columns per warning. It is then
                            // rendered as text and as a separate warnings matrix, both placed
                            // under the root.
                            TMatrix warn = Matrix.AllocateTMatrix(PCR_NumWarnings(), 6);
                            PCR_GetWarnings(warn);
                            IMatrix warnings = Matrix.ConvertTMatrixToIMatrix(warn);
                            // The raw warnings matrix is not stored. Its text form becomes the
                            // Outlier list, and GetOutlierWarnings builds the second node from
                            // that text matrix.
                            IMatrix outwarn = Matrix.GetWarningsAsText(warnings);
                            outwarn.SetName("Outlier list", "outlier");
                            outwarn.SetEditable(false);
                            Node outlierNode = new Node(outwarn);
                            result.AddChildNode(result.GetRootNode(), outlierNode);

                            IMatrix outlierwarn = Matrix.GetOutlierWarnings(outwarn);
                            outlierwarn.SetName("Outlier Warnings", "outlierwarnings");
                            outlierNode = new Node(outlierwarn);
                            result.AddChildNode(result.GetRootNode(), outlierNode);
                        }
                    }

                    // Set only now, after the weight matrices have been renamed and placed in the
                    // tree.
                    xWeights.FileNode = true;
                    yWeights.FileNode = true;

                    // Called only after every getter has been read, since they all depend on
                    // native state.
                    PCR_Terminate();
                    // Only 0 and -1 reach this point, so any status other than 0 is reported as
                    // cancelled.
                    if (returncode1 == 0)
                        app.SetStatusBarText("PCR analysis completed successfully", 0);
                    else
                        app.SetStatusBarText("PCR analysis cancelled by user", 0);

                    // The viewer is assigned only when both the build and the validation
                    // succeeded. Otherwise "modeltype" is left empty.
                    if ((returncode1 == 0) && (returncode == 0))
                    {
                        // A viewer is set only in this branch. Any failed or cancelled run gets no
                        // viewer key at all.
                        result.SetMetadata("viewer", (string)"pcrviewer");
                        result.SetMetadata("modeltype", (string)"pcr");
                    }
                    else
                    {
                        result.SetMetadata("modeltype", (string)"");
                    }

                    // created is the time the metadata was written, separate from the computation
                    // time given in the summary.
                    result.SetMetadata("created", DateTime.Now.ToString());
                    result.SetMetadata("optPC", Convert.ToString(optPC));
                    // The validation method, algorithm and LAPACK flag are stored as the raw
                    // integers passed in, not as names.
                    result.SetMetadata("validation", Convert.ToString(validationmethod));
                    result.SetMetadata("algorithm", Convert.ToString(method));
                    result.SetMetadata("lapack", Convert.ToString(useLapack));
                    result.SetMetadata("jkpcs", Convert.ToString(jkpcs));

                    // The summary starts with the title and the centering mode. A center of 0 or
                    // below reads Uncentered.
                    string user_inputs = "Principal Component Regression";

                    if (center > 0)
                        user_inputs += " (Mean centered)" + System.Environment.NewLine;
                    else
                        user_inputs += " (Uncentered)" + System.Environment.NewLine;

                    // A method outside the four known values adds no algorithm line.
                    if (method == (int)ALGORITHM.POWER)
                        user_inputs += System.Environment.NewLine + "Algorithm used: Power";
                    else if (method == (int)ALGORITHM.SVD)
                        user_inputs += System.Environment.NewLine + "Algorithm used: SVD";
                    else if (method == (int)ALGORITHM.SVD_LAPACK)
                        user_inputs += System.Environment.NewLine + "Algorithm used: SVD using LAPACK";
                    else if (method == (int)ALGORITHM.NIPALS)
                        user_inputs += System.Environment.NewLine + "Algorithm used: NIPALS";

                    // The ST value appears as Leverage in the text, and its sample count is the
                    // scores' row count.
                    if (validationmethod == (int)PCR_VALIDATION.ST)
                    {
                        user_inputs += System.Environment.NewLine + "Validation method: Leverage";
                        // mat still refers to the scores matrix, so its row count is the number of
                        // calibration samples.
                        user_inputs += System.Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(mat.GetSize(0)) + System.Environment.NewLine;
                    }
                    else if (validationmethod == (int)PCR_VALIDATION.CV)
                    {
                        user_inputs += System.Environment.NewLine + "Validation method: Cross validation";
                        // The segment count is segments' row count, so a cross-validation run
                        // needs a non-null segments matrix here too.
                        user_inputs += System.Environment.NewLine + "Cross validation method: " + crossValMethod + " with " + segments.GetSize(0) + " segments";
                        user_inputs += System.Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(mat.GetSize(0)) + System.Environment.NewLine;
                    }
                    else if (validationmethod == (int)PCR_VALIDATION.TEST)
                    {
                        user_inputs += System.Environment.NewLine + "Validation method: Test set";
                        user_inputs += System.Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(mat.GetSize(0));
                        // The test-set summary also reports XTest's row count as the number of
                        // validation samples.
                        user_inputs += System.Environment.NewLine + "Number of Validation samples used: " + Convert.ToString(XTest.GetSize(0)) + System.Environment.NewLine;
                    }
                    // maxpcs is printed as passed in, whatever number of components the library
                    // actually produced.
                    user_inputs += System.Environment.NewLine + "Components requested: " + maxpcs.ToString();
                    user_inputs += System.Environment.NewLine + "Optimal number of components: " + optPC.ToString() + System.Environment.NewLine;

                    string rowrange = string.Empty, colrange = string.Empty, yrowrange = string.Empty, ycolrange = string.Empty, xdataType = string.Empty, ydataType = string.Empty;
                    // Missing range metadata means the whole matrix was used, so the range is
                    // shown as "1-n". For example, 25 rows gives "1-25".
                    if (OrigX.GetMetadata("rowrange") == null)
                        rowrange = string.Format("1-{0}", OrigX.GetSize((int)Dim.ROW).ToString());
                    else
                        rowrange = OrigX.GetMetadata("rowrange");
                    // Each of the four ranges falls back to 1-n independently, so X and Y can mix
                    // stored and default ranges.
                    if (OrigX.GetMetadata("colrange") == null)
                        colrange = string.Format("1-{0}", OrigX.GetSize((int)Dim.COL).ToString());
                    else
                        colrange = OrigX.GetMetadata("colrange");
                    if (OrigY.GetMetadata("rowrange") == null)
                        yrowrange = string.Format("1-{0}", OrigY.GetSize((int)Dim.ROW).ToString());
                    else
                        yrowrange = OrigY.GetMetadata("rowrange");
                    if (OrigY.GetMetadata("colrange") == null)
                        ycolrange = string.Format("1-{0}", OrigY.GetSize((int)Dim.COL).ToString());
                    else
                        ycolrange = OrigY.GetMetadata("colrange");

                    // datatype is read from the original inputs, not from the converted model
                    // matrices.
                    xdataType = OrigX.GetMetadata("datatype");
                    ydataType = OrigY.GetMetadata("datatype");
                    // Any datatype other than "spectra", including a missing one, is reported as
                    // Non-spectra.
                    if (xdataType != null && xdataType == "spectra")
                        xdataType = "Spectra";
                    else
                        xdataType = "Non-spectra";
                    if (ydataType != null && ydataType == "spectra")
                        ydataType = "Spectra";
                    else
                        ydataType = "Non-spectra";

                    string orignameX = string.Empty;
                    string orignameY = string.Empty;
                    // If the input is a view of another matrix, the summary names that parent
                    // matrix.
                    if (OrigX.GetParentMatrix() != null)
                        orignameX = OrigX.GetParentMatrix().GetName();
                    else
                        orignameX = OrigX.GetName();
                    if (OrigY.GetParentMatrix() != null)
                        orignameY = OrigY.GetParentMatrix().GetName();
                    else
                        orignameY = OrigY.GetName();

                    user_inputs += System.Environment.NewLine + "Raw data used: " + System.Environment.NewLine;
                    user_inputs += System.Environment.NewLine + "   X: ";
                    user_inputs += System.Environment.NewLine + "       Name: " + orignameX;
                    user_inputs += System.Environment.NewLine + "       Type: " + xdataType + " data";
                    user_inputs += System.Environment.NewLine + "       Size: " + OrigX.GetSize(0) + " samples, " + OrigX.GetSize(1) + " variables";
                    user_inputs += System.Environment.NewLine + "       Sample set: " + rowrange;
                    user_inputs += System.Environment.NewLine + "       Variable set: " + colrange;
                    // Kept-out metadata is appended as returned, so a missing key leaves nothing
                    // after the label.
                    user_inputs += System.Environment.NewLine + "       Samples kept out: " + OrigX.GetMetadata("rowkeepout");
                    user_inputs += System.Environment.NewLine + "       Variables kept out: " + OrigX.GetMetadata("columnkeepout");
                    user_inputs += System.Environment.NewLine + "       Weights: " + xWeightsText + System.Environment.NewLine;
                    user_inputs += System.Environment.NewLine + "   Y: ";
                    user_inputs += System.Environment.NewLine + "       Name: " + orignameY;
                    user_inputs += System.Environment.NewLine + "       Type: " + ydataType + " data";
                    user_inputs += System.Environment.NewLine + "       Size: " + OrigY.GetSize(0) + " samples, " + OrigY.GetSize(1) + " variables";
                    user_inputs += System.Environment.NewLine + "       Sample set: " + yrowrange;
                    user_inputs += System.Environment.NewLine + "       Variable set: " + ycolrange;
                    user_inputs += System.Environment.NewLine + "       Samples kept out: " + OrigY.GetMetadata("rowkeepout");
                    user_inputs += System.Environment.NewLine + "       Variables kept out: " + OrigY.GetMetadata("columnkeepout");
                    user_inputs += System.Environment.NewLine + "       Weights: " + yWeightsText + System.Environment.NewLine;

                    // The span between the two timestamps taken around PCR_BuildModel, printed in
                    // TimeSpan's default form, for example 00:00:01.2500000.
                    TimeSpan calcDate = calcEnd - calcStart;
                    user_inputs += System.Environment.NewLine + "Created: " + DateTime.Now;
                    user_inputs += System.Environment.NewLine + "Computation time: " + calcDate.ToString();
                    // The whole summary is stored under origin on the result, the same key used on
                    // the cloned X and Y.
                    result.SetMetadata("origin", user_inputs);
                    return result;
                }
            }
            // Reached when PCR_Init fails or when the build returns anything other than 0 or -1.
            return null;
        }
        #endregion // End PCR
    }
}
