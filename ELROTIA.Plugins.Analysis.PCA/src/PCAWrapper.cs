/*
 * Runs a principal component analysis through entry points in corenumeric.dll and turns their
 * output into a tree of read-only result matrices under one IResult. princomp drives the run:
 * PCA_Init, optional weights, PCA_BuildModel, getters for means, loadings, scores and diagnostics,
 * then leverage, cross or test-set validation, optional JK output and outlier warnings, and
 * finally PCA_Terminate. No handle is passed to the native calls, so the library keeps the model
 * between calls, and each getter depends on the build and validation steps having run first. The
 * wrapper holds the host application for status bar messages and an Options object that decides
 * which nodes are attached. CreateSegment, ResToExplVar, ResToExplSam and SetWeights each wrap a
 * single native call, and princomp reuses the two ResTo methods for its explained variance
 * matrices.
 */
#region

using System;
using ELROTIA.Interfaces;

#endregion

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Construct it with the host application and call SetOptions before princomp, because princomp
    /// reads both app and options.
    /// </summary>
    public class PCAWrapper
    {
        /// <summary>
        /// Host application; princomp uses it only to set status bar text after the model and
        /// validation steps.
        /// </summary>
        private ELROTIA.Interfaces.IApplication app;
        /// <summary>
        /// Holds the display switches read through GetOption: ShowRaw, ShowVal, ShowHot, ShowLev
        /// and ShowCor. The constructor leaves it null, and princomp dereferences it once a model
        /// is built, so SetOptions has to run first.
        /// </summary>
        private Options options;

        #region DLL IMPORTS

        /// <summary>
        /// None of these entry points takes a handle, so the library holds the model between calls.
        /// PCA_Init starts a run, PCA_BuildModel fits it, the getters and validation calls read
        /// from it, and PCA_Terminate ends it. Output matrices are passed in, and their contents
        /// are read back after each call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_Init")]
        private static extern int PCA_Init();

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_Terminate")]
        private static extern void PCA_Terminate();

        /// <summary>
        /// Receives X as its data matrix. princomp passes its component count, a centering flag,
        /// 100 as maxiter, and the PCA_Algorithm and PCA_Rotation values. princomp reads 0 as a
        /// full model and -1 as cancelled, except that under NIPALS it keeps a partial result. Any
        /// other value produces no result nodes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_BuildModel")]
        private static extern int PCA_BuildModel(
            ELROTIA.Interfaces.TMatrix X,
            uint maxpcs,
            uint center,
            uint maxiter,
            uint method,
            uint rotation);

        /// <summary>
        /// The getters from here down are read only after PCA_BuildModel. Buffers whose shape
        /// princomp does not set in advance are passed as empty TMatrix objects.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetLoadings")]
        private static extern int PCA_GetLoadings(ELROTIA.Interfaces.TMatrix L);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetScores")]
        private static extern int PCA_GetScores(ELROTIA.Interfaces.TMatrix S);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetReconstructedX")]
        private static extern int PCA_GetReconstructedX(ELROTIA.Interfaces.TMatrix XP);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetResiduals")]
        private static extern int PCA_GetResiduals(
            ELROTIA.Interfaces.TMatrix SRes,
            ELROTIA.Interfaces.TMatrix VRes);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetRotationMatrix")]
        private static extern int PCA_GetRotationMatrix(ELROTIA.Interfaces.TMatrix XR);

        /// <summary>
        /// princomp allocates this output as 1 row by pcs+1 columns. It calls it only for SVD, and
        /// only after PCA_BuildModel returned 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetQResLim")]
        private static extern int PCA_GetQResLim(ELROTIA.Interfaces.TMatrix QR);

        /// <summary>
        /// Filled into a 6 by pcs buffer. princomp labels its six rows Scores, Loading Weights,
        /// Loadings, Y Loadings, Min Scores and Max Scores.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetSquSum")]
        private static extern int PCA_GetSquSum(ELROTIA.Interfaces.TMatrix sqsum);

        /// <summary>
        /// princomp passes validationmethod as 0 for leverage or 1 for cross validation; test-set
        /// runs go to PCA_DoTestValidation instead. segments is the converted segment matrix, and
        /// jk and nPCs carry the uncertainty test flag and its component count.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_DoValidation")]
        private static extern int PCA_DoValidation(
            uint validationmethod,
            ELROTIA.Interfaces.TMatrix segments,
            uint jk,
            uint nPCs);

        /// <summary>
        /// Test-set counterpart of PCA_DoValidation, used when validationmethod is 2. The test-set
        /// reconstruction is read afterwards with PCA_GetTestReconstructed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_DoTestValidation")]
        private static extern int PCA_DoTestValidation(ELROTIA.Interfaces.TMatrix XVal);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetSampleResiduals")]
        private static extern int PCA_GetSampleResiduals(
            ELROTIA.Interfaces.TMatrix SResCal,
            ELROTIA.Interfaces.TMatrix SResVal);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetVariableResiduals")]
        private static extern int PCA_GetVariableResiduals(
            ELROTIA.Interfaces.TMatrix VResCal,
            ELROTIA.Interfaces.TMatrix VResVal);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetReconstructed")]
        private static extern int PCA_GetReconstructed(ELROTIA.Interfaces.TMatrix XRes);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetTotalResiduals")]
        private static extern int PCA_GetTotalResiduals(ELROTIA.Interfaces.TMatrix XTot);

        /// <summary>
        /// Read only after validation returned 0. princomp records it as the optimal component
        /// count and uses it as the JK default when jkpcs is -1.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetSuggestedPC")]
        private static extern int PCA_GetSuggestedPC();

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetTestReconstructed")]
        private static extern int PCA_GetTestReconstructed(ELROTIA.Interfaces.TMatrix XRes);

        /// <summary>
        /// princomp reads this into a buffer of X rows by pcs+1 columns, and only for the SVD
        /// algorithm.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetQResiduals")]
        private static extern int PCA_GetQResiduals(ELROTIA.Interfaces.TMatrix qressam);

        /// <summary>
        /// princomp reads the JK scores, loadings, their variances and the loading p-values only
        /// when cross validation ran with uncertaintyTest set to 1.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKScores")]
        private static extern int PCA_GetJKScores(ELROTIA.Interfaces.TMatrix jkScores);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKLoadings")]
        private static extern int PCA_GetJKLoadings(ELROTIA.Interfaces.TMatrix jkLoadings);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKLoadingWeights")]
        private static extern int PCA_GetJKLoadingWeights(ELROTIA.Interfaces.TMatrix jkLoadingWts);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKVarScores")]
        private static extern int PCA_GetJKVarScores(ELROTIA.Interfaces.TMatrix jkVarScores);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKVarLoadings")]
        private static extern int PCA_GetJKVarLoadings(ELROTIA.Interfaces.TMatrix jkVarLoadings);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKVarLoadingWts")]
        private static extern int PCA_GetJKVarLoadingWts(ELROTIA.Interfaces.TMatrix jkVarLoadingsWts);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKSigniLoadings")]
        private static extern int PCA_GetJKSigniLoadings(ELROTIA.Interfaces.TMatrix jkSigniLoadings);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetJKSigniLoadingWts")]
        private static extern int PCA_GetJKSigniLoadingWts(ELROTIA.Interfaces.TMatrix jkSigniLoadingWts);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetHotellingTSquare")]
        private static extern int PCA_GetHotellingTSquare(ELROTIA.Interfaces.TMatrix Hotellings);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetCorrelationLoadings")]
        private static extern int PCA_GetCorrelationLoadings(ELROTIA.Interfaces.TMatrix CorrL);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetMean")]
        private static extern int PCA_GetMean(ELROTIA.Interfaces.TMatrix XMean);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetLatent")]
        private static extern int PCA_GetLatent(ELROTIA.Interfaces.TMatrix Latent);

        /// <summary>
        /// One call fills both sample leverages and variable leverages. princomp labels the first
        /// with X's row headers and the second with X's column headers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetLeverages")]
        private static extern int PCA_GetLeverages(ELROTIA.Interfaces.TMatrix SLev, ELROTIA.Interfaces.TMatrix VLev);

        /// <summary>
        /// These three calls run in order: PCA_ComputeWarnings takes the warning limit matrix,
        /// PCA_NumWarnings gives the count, and that count sizes the 6-column buffer passed to
        /// PCA_GetWarnings.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_ComputeWarnings")]
        private static extern int PCA_ComputeWarnings(ELROTIA.Interfaces.TMatrix Warnlist);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_NumWarnings")]
        private static extern int PCA_NumWarnings();

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_GetWarnings")]
        private static extern int PCA_GetWarnings(ELROTIA.Interfaces.TMatrix warnings);

        /// <summary>
        /// Writes segment assignments into values, which CreateSegment sizes as segment rows by
        /// sample + c columns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "createsegment")]
        private static extern int createsegment(
            uint SegType,
            uint segment,
            uint sample,
            uint totalSample,
            ELROTIA.Interfaces.TMatrix values);

        /// <summary>
        /// Both rewrite a residual matrix in place into the explained variance form: restoexplvar
        /// for the variable-wise layout and restoexplsam for the sample-wise one. The wrappers read
        /// the result back from the same TMatrix they passed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "restoexplvar")]
        private static extern int restoexplvar(ELROTIA.Interfaces.TMatrix matrix);

        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "restoexplsam")]
        private static extern int restoexplsam(ELROTIA.Interfaces.TMatrix matrix);

        /// <summary>
        /// Fills a 6 by numPCs buffer. princomp passes the row count of X as numSams and labels the
        /// six rows 0.1%, 0.5%, 1%, 5%, 10% and 25%.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "calculateHotellingT2Limits")]
        private static extern int calculateHotellingT2Limits(
            uint numSams,
            uint numPCs,
            ELROTIA.Interfaces.TMatrix limits);

        /// <summary>
        /// In princomp this runs after PCA_Init and before PCA_BuildModel, and only when the
        /// weights are not flagged as constant.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("corenumeric.dll", EntryPoint = "PCA_SetWeights")]
        private static extern int PCA_SetWeights(ELROTIA.Interfaces.TMatrix XWeights);

        #endregion

        /// <summary>
        /// Stores only the host application; options stays null until SetOptions is called.
        /// </summary>
        public PCAWrapper(IApplication application)
        {
            this.app = application;
        }

        /// <summary>
        /// Allocates a segment buffer and lets createsegment fill it: one row per segment, sample +
        /// c columns wide. c spreads the samples left over after segment * sample across the
        /// segments, rounded up. For example, totalSample 10, segment 3 and sample 3 give c =
        /// ceil(1 / 3) = 1, so the buffer is 3 by 4. totalSample 10, segment 5 and sample 2 give c
        /// = 0 and a 5 by 2 buffer.
        /// </summary>
        public IMatrix CreateSegment(Int32 SegType, Int32 segment, Int32 sample, Int32 totalSample)
        {
            // segment is the divisor, so it has to be non-zero. The division is done in float, so
            // a quotient such as 0.33 rounds up to 1 instead of truncating to 0.
            Int32 c = (Int32)Math.Ceiling(((float)totalSample - (float)(segment * sample)) / segment);
            TMatrix a = Matrix.AllocateTMatrix((Int64)segment, (Int64)(sample + c));
            // The native call receives the Int32 arguments as uint, so a negative value arrives as
            // a large unsigned number.
            createsegment((uint)SegType, (uint)segment, (uint)sample, (uint)totalSample, a);
            IMatrix ret = Matrix.ConvertTMatrixToIMatrix(a);
            return ret;
        }

        /// <summary>
        /// Converts the residual matrix, lets restoexplsam rewrite it, and returns a new read-only
        /// Data matrix with the input's row and column headers. princomp calls it for the
        /// calibration and validation sample residuals.
        /// </summary>
        public IMatrix ResToExplSam(IMatrix resMatrix)
        {
            TMatrix a = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplsam(a);
            IMatrix ret = Matrix.ConvertTMatrixToIMatrix(a);
            ret.SetEditable(false);
            // Headers come from resMatrix, so the explained matrix keeps the labels of the
            // residuals it was derived from.
            Matrix.CopyColumnHeaders(resMatrix, ret);
            Matrix.CopyRowHeaders(resMatrix, ret);
            ret.SetDataType(DataType.Data);
            return ret;
        }

        /// <summary>
        /// Same steps as ResToExplSam, but with restoexplvar. princomp uses it for the total
        /// residuals and for the calibration and validation variable residuals.
        /// </summary>
        public IMatrix ResToExplVar(IMatrix resMatrix)
        {
            TMatrix a = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplvar(a);
            IMatrix ret = Matrix.ConvertTMatrixToIMatrix(a);
            ret.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, ret);
            Matrix.CopyRowHeaders(resMatrix, ret);
            ret.SetDataType(DataType.Data);
            return ret;
        }

        /// <summary>
        /// Returns the native status code unchanged. princomp calls PCA_SetWeights directly rather
        /// than through this method.
        /// </summary>
        public int SetWeights(IMatrix weightsMatrix)
        {
            return PCA_SetWeights(Matrix.ConvertIMatrixToTMatrix(weightsMatrix));
        }

        /// <summary>
        /// Runs one complete PCA and returns the result tree, or null when PCA_Init fails. The root
        /// gets an optional Raw data node, a Results node, a Validation node when ShowVal is on,
        /// and outlier nodes when warnings are found. validationmethod 0, 1 and 2 mean leverage,
        /// cross validation and test set, as the origin text shows. XTest is read only for 2, while
        /// segments goes to PCA_DoValidation for both 0 and 1. orgX supplies the descriptive
        /// metadata, and X supplies the headers of most result matrices.
        /// </summary>
        public IResult princomp(
            IMatrix orgX,
            IMatrix X,
            IMatrix xWeights,
            IMatrix xWgtValues,
            long pcs,
            int meanCenter,
            int algorithm,
            int validationmethod,
            int rotationmethod,
            IMatrix segments,
            IMatrix XTest,
            int uncertaintyTest,
            long jkpcs,
            IMatrix warningLimits,
            string weightsTxt,
            string crossValMethod)
        {
            // Every later native call depends on this succeeding. A non-zero return skips the
            // whole run and returns null.
            int ret = PCA_Init();
            if (ret == 0)
            {
                try
                {
                // This result is returned on every path past PCA_Init. Only the cancelled paths
                // set its status to failure. A PCA_BuildModel return other than 0 or -1 yields a
                // result with just the creator metadata and no child nodes.
                IResult result = new Result("PCA");
                result.SetMetadata("creator", "ELROTIA.Plugins.Analysis.PCA");
                // maxpcs holds X converted to a TMatrix and is passed as the data matrix to
                // PCA_BuildModel; the component count comes from pcs.
                TMatrix maxpcs = Matrix.ConvertIMatrixToTMatrix(X, false);
                // Stays -1 unless validation returns 0. In that case both the optPC metadata and
                // the optimal components line of the origin text show -1.
                int suggestedPCs = -1;
                TMatrix XWeights;
                // Weights whose IsConstant metadata is "1" skip PCA_SetWeights. Any other value,
                // including a missing flag, sends them to the library before PCA_BuildModel.
                if (xWeights.GetMetadata("IsConstant") != "1")
                {
                    XWeights = Matrix.ConvertIMatrixToTMatrix(xWeights, false);
                    ret = PCA_SetWeights(XWeights);
                }
                // The timing brackets only PCA_BuildModel, so the Computation time in the origin
                // text excludes validation, the getters and building the tree.
                DateTime dtStart = DateTime.Now;
                // The uint casts turn negative arguments into large unsigned values. 100 is passed
                // as maxiter.
                int retBuildModel = PCA_BuildModel(
                    maxpcs,
                    (uint)pcs,
                    (uint)meanCenter,
                    100,
                    (uint)algorithm,
                    (uint)rotationmethod);
                DateTime dtEnd = DateTime.Now;

                // A -1 from any algorithm other than NIPALS ends the run here. Under NIPALS, -1
                // falls through to the next check and the partial model is kept.
                if (((retBuildModel == -1) && (algorithm != (int)PCA_Algorithm.NIPALS)))
                {
                    // The status bar text and the status metadata are the only signals of
                    // cancellation; the returned result has no child nodes.
                    app.SetStatusBarText("PCA analysis cancelled", 0);
                    result.SetMetadata("status", "failure");
                    return result;
                }

                // Entered for 0, or for -1 under NIPALS only, because other algorithms already
                // returned above. On -1 the means, weights, loadings and scores are still added.
                // Everything under the later retBuildModel == 0 check is skipped, and the result
                // is marked as cancelled.
                if ((retBuildModel == 0) || (retBuildModel == -1))
                {
                    // The Raw data node holds the renamed copy of orgX, plus the test set or the
                    // segment list depending on validationmethod. It is built only with ShowRaw.
                    if (options.GetOption("ShowRaw"))
                    {
                        Node rawNode = new Node();
                        rawNode.Name = "Raw data";
                        rawNode.Item = null;
                        result.AddChildNode(result.GetRootNode(), rawNode);
                        IMatrix rawX = orgX.Clone();
                        rawX.SetName("X", "x");
                        // The origin text of the raw node uses rawX's own size and the time the
                        // node was built. For example, 50 rows and 200 columns read "Size : 50 X
                        // 200".
                        string rawOrigin = "Name : " + rawX.GetName() + Environment.NewLine
                        + "Size : " + rawX.GetSize(0) + " X " + rawX.GetSize(1) + Environment.NewLine
                        + "Created : " + DateTime.Now;
                        rawX.SetMetadata("origin", rawOrigin);
                        rawX.SetEditable(false);
                        rawX.FileNode = true;
                        Node xNode = new Node(rawX);
                        result.AddChildNode(rawNode, xNode);
                        // For test-set validation, the caller's XTest object itself is renamed,
                        // locked and attached under the raw node.
                        if (validationmethod == 2)
                        {
                            XTest.SetName("X Validation Data", "xtest");
                            XTest.SetDataType(DataType.Data);
                            XTest.SetEditable(false);
                            xNode = new Node(XTest);
                            result.AddChildNode(rawNode, xNode);

                        }

                        else if (validationmethod == 1)
                        {
                            // The caller's segments matrix is renamed here and renamed again to
                            // crossvalsegments when it is attached under Results, so it keeps the
                            // later name.
                            segments.SetName("Cross Validation Segments", "Cross Validation Segments");
                            segments.SetEditable(false);
                            // One text row per segment: xsegments has as many rows as segments and
                            // a single column holding that segment's sample list.
                            IMatrix xsegments = new Matrix("Cross Validation Segments", DataType.Information, segments.GetSize(0), 1);
                            xsegments.SetHeaderCount(0, 1);
                            // Column 0 is always written, and later columns are appended only when
                            // they are non-zero. For example, a row 1, 4, 7, 0 at i = 0 becomes
                            // "1,4,7" under the header Segment#1.
                            for (int i = 0; i < segments.GetSize(0); i++)
                            {
                                string tstr = segments.GetElement(i, 0).ToString();
                                for (int j = 1; j < segments.GetSize(1); j++)
                                {
                                    if (Convert.ToInt32(segments.GetElement(i, j)) != 0)
                                        tstr = tstr + "," + segments.GetElement(i, j);
                                }
                                xsegments.SetElement(tstr, i, 0);
                                xsegments.SetHeader(0, 0, i, "Segment#" + (i + 1));
                            }
                            xsegments.SetMetadata("type", "information");
                            xNode = new Node(xsegments);
                            result.AddChildNode(rawNode, xNode);
                        }
                    }
                    // The Results node is attached to the root before the getters run, so the
                    // nodes added below appear in call order.
                    Node pcaResNode = new Node();
                    pcaResNode.Name = "Results";
                    pcaResNode.Item = null;
                    result.AddChildNode(result.GetRootNode(), pcaResNode);
                    // Empty buffers like this one get id 2000 and are not preallocated; the native
                    // getter fills them. Buffers whose shape princomp already knows are allocated
                    // with AllocateTMatrix instead.
                    TMatrix xMeansT = new TMatrix();
                    xMeansT.id = 2000;
                    PCA_GetMean(xMeansT);
                    IMatrix XMeans = Matrix.ConvertTMatrixToIMatrix1(xMeansT, true);
                    XMeans.SetName("X Means", "xmeans");
                    XMeans.SetEditable(false);
                    // The means are one value per variable, so they take X's column headers and a
                    // single row header, "X Means".
                    Matrix.CopyColumnHeaders(X, XMeans);
                    XMeans.SetHeaders(0, 0, new String[] { "X Means" });
                    Node n = new Node(XMeans);
                    result.AddChildNode(pcaResNode, n);
                    // The caller's xWeights is renamed, locked and attached as the X Weights node.
                    // Its FileNode flag is set just before returning.
                    xWeights.SetName("X Weights", "xweights");
                    xWeights.SetDataType(DataType.Data);
                    xWeights.SetEditable(false);
                    Matrix.CopyColumnHeaders(X, xWeights);
                    xWeights.SetHeaders(0, 0, new String[] { "X Weights" });
                    n = new Node(xWeights);
                    result.AddChildNode(pcaResNode, n);
                    // xWgtValues, and when present the warning limits and segments, are attached
                    // with visible set to false. They stay in the result but are hidden.
                    n = new Node(xWgtValues);
                    xWgtValues.SetName("xWeightValues", "xweightvalues");
                    xWgtValues.SetMetadata("visible", "false");
                    result.AddChildNode(pcaResNode, n);
                    if (warningLimits != null)
                    {
                        n = new Node(warningLimits);
                        warningLimits.SetName("Warning Limits", "warninglimits");
                        warningLimits.SetMetadata("visible", "false");
                        result.AddChildNode(pcaResNode, n);
                    }
                    // segments is attached whenever it is non-null, whatever the validation
                    // method.
                    if (segments != null)
                    {
                        n = new Node(segments);
                        segments.SetName("crossvalsegments", "segments");
                        segments.SetMetadata("visible", "false");
                        result.AddChildNode(pcaResNode, n);
                    }
                    // Loadings get generated row headers and X's column headers. Scores below take
                    // the opposite layout: X's row headers and generated column headers.
                    TMatrix pit = new TMatrix();
                    pit.id = 2000;
                    PCA_GetLoadings(pit);
                    IMatrix pi = Matrix.ConvertTMatrixToIMatrix1(pit, true);
                    pi.SetName("X Loadings", "xloadings");
                    pi.SetEditable(false);
                    pi.FileNode = true;
                    Matrix.AddRowHeaders(pi, false);
                    Matrix.CopyColumnHeaders(X, pi);
                    pi.SetDataType(DataType.Data);
                    n = new Node(pi);
                    result.AddChildNode(pcaResNode, n);
                    TMatrix tsa = new TMatrix();
                    tsa.id = 2000;
                    PCA_GetScores(tsa);
                    IMatrix tIsA = Matrix.ConvertTMatrixToIMatrix1(tsa, true);
                    tIsA.SetName("Scores", "scores");
                    tIsA.SetEditable(false);
                    Matrix.AddColHeaders(tIsA, false);
                    Matrix.CopyRowHeaders(X, tIsA);
                    tIsA.SetDataType(DataType.Data);
                    n = new Node(tIsA);
                    result.AddChildNode(pcaResNode, n);
                    // Q residual limits are read only for SVD with a full model. The buffer is 1
                    // by pcs+1, so pcs 5 gives 6 columns. The matrix is attached under Results
                    // only with ShowVal.
                    if (algorithm == (int)PCA_Algorithm.SVD)
                    {
                        if (retBuildModel == 0)
                        {
                            TMatrix PCQ = Matrix.AllocateTMatrix((1), pcs + 1);
                            PCA_GetQResLim(PCQ);
                            IMatrix QRL = Matrix.ConvertTMatrixToIMatrix1(PCQ, true);
                            QRL.SetName("Q Residual Limits", "qreslim");
                            QRL.SetEditable(false);
                            Matrix.AddColHeaders(QRL, true);
                            QRL.SetHeaders(0, 0, new String[] { "95% limit" });
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(QRL);
                                result.AddChildNode(pcaResNode, n);
                            }

                        }
                    }
                    // Everything up to the matching else needs a full model. A NIPALS run that
                    // returned -1 takes the else branch and is marked cancelled.
                    if (retBuildModel == 0)
                    {
                        // Hotelling's T², its limits, the leverages and the correlation loadings
                        // are always computed here; the Show options decide only whether they are
                        // attached.
                        TMatrix xHot1 = new TMatrix();
                        xHot1.id = 2000;
                        PCA_GetHotellingTSquare(xHot1);
                        IMatrix xHot = Matrix.ConvertTMatrixToIMatrix1(xHot1, true);
                        xHot.SetName("Hotelling's T²", "hotellingt2");
                        xHot.SetEditable(false);
                        xHot.FileNode = true;
                        Matrix.CopyRowHeaders(X, xHot);
                        Matrix.AddColHeaders(xHot, false);
                        xHot.SetDataType(DataType.Data);
                        // One row per level in rownames and one column per requested component.
                        // With 50 samples and pcs 4, calculateHotellingT2Limits receives 50 and 4
                        // and fills a 6 by 4 matrix.
                        TMatrix xHot2Lim = Matrix.AllocateTMatrix(6, pcs);
                        xHot2Lim.id = 31;
                        calculateHotellingT2Limits((uint)X.GetSize(0), (uint)pcs, xHot2Lim);
                        IMatrix xHotLim = Matrix.ConvertTMatrixToIMatrix(xHot2Lim);
                        xHotLim.SetName("Hotelling's T² limits", "hotellingt2lim");
                        xHotLim.SetEditable(false);
                        xHotLim.FileNode = true;
                        Matrix.AddColHeaders(xHotLim, false);
                        String[] rownames = new String[] { "0.1%", "0.5%", "1%", "5%", "10%", "25%" };
                        xHotLim.SetHeaders(0, 0, rownames);
                        xHotLim.SetDataType(DataType.Data);

                        if (options.GetOption("ShowHot"))
                        {
                            n = new Node(xHot);
                            result.AddChildNode(pcaResNode, n);
                            n = new Node(xHotLim);
                            result.AddChildNode(pcaResNode, n);
                        }


                        TMatrix xLevS1 = new TMatrix();
                        xLevS1.id = 2000;
                        TMatrix xLevV1 = new TMatrix();
                        xLevV1.id = 2000;
                        // One call fills both leverage buffers, so neither can be read on its own.
                        PCA_GetLeverages(xLevS1, xLevV1);
                        IMatrix xLevS = Matrix.ConvertTMatrixToIMatrix1(xLevS1, true);
                        xLevS.SetName("Sample Leverage", "sampleleverage");
                        xLevS.SetEditable(false);
                        xLevS.FileNode = true;
                        Matrix.CopyRowHeaders(X, xLevS);
                        Matrix.AddColHeaders(xLevS, false);
                        xLevS.SetDataType(DataType.Data);
                        IMatrix xLevV = Matrix.ConvertTMatrixToIMatrix1(xLevV1, true);
                        xLevV.SetName("Variable Leverage", "variableleverage");
                        xLevV.SetEditable(false);
                        xLevV.FileNode = true;
                        Matrix.CopyColumnHeaders(X, xLevV);
                        Matrix.AddRowHeaders(xLevV, false);
                        xLevV.SetDataType(DataType.Data);

                        if (options.GetOption("ShowLev"))
                        {
                            n = new Node(xLevS);
                            result.AddChildNode(pcaResNode, n);
                            n = new Node(xLevV);
                            result.AddChildNode(pcaResNode, n);
                        }

                        TMatrix xCorrL1 = new TMatrix();
                        xCorrL1.id = 2000;
                        PCA_GetCorrelationLoadings(xCorrL1);
                        IMatrix xCorrL = Matrix.ConvertTMatrixToIMatrix1(xCorrL1, true);
                        xCorrL.SetName("X Correlation Loadings", "xcorrelation");
                        xCorrL.SetEditable(false);
                        xCorrL.FileNode = true;
                        Matrix.CopyColumnHeaders(X, xCorrL);
                        Matrix.AddRowHeaders(xCorrL, false);

                        if (options.GetOption("ShowCor"))
                        {
                            n = new Node(xCorrL);
                            result.AddChildNode(pcaResNode, n);
                        }

                        // Square sums are attached without any option check, as a 6 by pcs matrix
                        // whose rows take the six names in head.
                        TMatrix xsqus = Matrix.AllocateTMatrix(6, pcs);
                        PCA_GetSquSum(xsqus);
                        IMatrix xsqusum = Matrix.ConvertTMatrixToIMatrix(xsqus);
                        xsqusum.SetName("Square Sums", "squsum");
                        xsqusum.SetEditable(false);
                        xsqusum.FileNode = true;
                        Matrix.AddColHeaders(xsqusum, false);
                        String[] head = new String[] { "Scores", "Loading Weights", "Loadings ", "Y Loadings", "Min Scores", "Max Scores" };
                        xsqusum.SetHeaders(0, 0, head);
                        n = new Node(xsqusum);
                        result.AddChildNode(pcaResNode, n);
                        // Eigenvalues are read only for SVD, as a single row of pcs values.
                        if (algorithm == (int)PCA_Algorithm.SVD)
                        {
                            TMatrix pLat = Matrix.AllocateTMatrix((1), pcs);
                            pLat.id = 5;
                            PCA_GetLatent(pLat);
                            IMatrix Latent = Matrix.ConvertTMatrixToIMatrix(pLat);
                            Latent.SetName("Latent", "latent");
                            Latent.SetEditable(false);
                            Latent.FileNode = true;
                            Matrix.AddColHeaders(Latent, false);
                            String[] headers = new string[] { "Eigenvalues" };
                            Latent.SetHeaders(0, 0, headers);
                            n = new Node(Latent);
                            result.AddChildNode(pcaResNode, n);
                        }
                        // The success message and model metadata are set before validation runs.
                        // If validation returns -1, the message is replaced with a cancellation
                        // and a failure status is added, but modeltype and viewer stay in place.
                        app.SetStatusBarText("PCA analysis completed successfully", 0);
                        result.GetRootNode().Item = result;
                        result.SetMetadata("created", Convert.ToString(DateTime.Now, System.Globalization.CultureInfo.InvariantCulture));
                        result.SetMetadata("modeltype", "pca");
                        result.SetMetadata("viewer", "pcaviewer");

                        // Buffers for the validation getters are created up front. xSamResiV and
                        // TestReconstruct are set inside the branch below; TestReconstruct stays
                        // null unless a test set is used.
                        TMatrix xResiCal = new TMatrix();
                        xResiCal.id = 2000;
                        TMatrix xTotResi = new TMatrix();
                        xTotResi.id = 2000;
                        TMatrix xVarResiV = new TMatrix();
                        xVarResiV.id = 2000;
                        TMatrix xVarResiC = new TMatrix();
                        xVarResiC.id = 2000;
                        TMatrix xSamResiC = new TMatrix();
                        xSamResiC.id = 2000;
                        TMatrix xSamResiV;
                        TMatrix TestReconstruct;

                        // Test-set validation sends XTest. Every other method, including leverage,
                        // sends the segment matrix, the uncertainty test flag and jkpcs to
                        // PCA_DoValidation.
                        if (validationmethod == 2)
                        {

                            TMatrix testXVAL = Matrix.ConvertIMatrixToTMatrix(XTest, false);

                            xSamResiV = new TMatrix();
                            xSamResiV.id = 2000;

                            TestReconstruct = new TMatrix();
                            TestReconstruct.id = 2000;

                            ret = PCA_DoTestValidation(testXVAL);
                        }
                        else
                        {
                            TMatrix segs = Matrix.ConvertIMatrixToTMatrix(segments, false);
                            xSamResiV = new TMatrix();
                            xSamResiV.id = 2000;

                            TestReconstruct = null;
                            // jkpcs is passed as given. A -1 reaches the native side as 4294967295
                            // under C#'s default unchecked conversion, and the -1 default further
                            // down is resolved only after this call.
                            ret = PCA_DoValidation((uint)validationmethod, segs, (uint)uncertaintyTest, (uint)jkpcs);
                        }

                        // Only a validation return of 0 produces validation nodes, a suggested
                        // component count, JK outputs and warnings. A return of -1 marks the
                        // result cancelled. Any other value leaves the model nodes and the success
                        // message as they are.
                        if (ret == 0)
                        {
                            app.SetStatusBarText("Validation completed successfully. Adding nodes", 0);
                            // validNode collects children from here on, but it gets its name and
                            // joins the root only further down, when ShowVal is on.
                            Node validNode = new Node();
                            PCA_GetReconstructed(xResiCal);
                            IMatrix xResCal1 = Matrix.ConvertTMatrixToIMatrix1(xResiCal, true);
                            xResCal1.SetName("X Residuals", "xresiduals");
                            xResCal1.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, xResCal1);
                            Matrix.CopyRowHeaders(X, xResCal1);
                            // The residuals carry one layer per component, labelled with the
                            // prefix PC-.
                            Matrix.AddLayerHeaders(xResCal1, true, "PC-");
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(xResCal1);
                                result.AddChildNode(validNode, n);
                            }

                            // The test-set residuals take XTest's headers because their rows are
                            // the test samples.
                            if (validationmethod == 2)
                            {
                                PCA_GetTestReconstructed(TestReconstruct);
                                IMatrix xResTest1 = Matrix.ConvertTMatrixToIMatrix1(TestReconstruct, true, true);
                                xResTest1.SetName("X Validation Residuals", "xtestresiduals");
                                xResTest1.SetEditable(false);
                                Matrix.CopyColumnHeaders(XTest, xResTest1);
                                Matrix.CopyRowHeaders(XTest, xResTest1);
                                Matrix.AddLayerHeaders(xResTest1, true, "PC-");
                                if (options.GetOption("ShowVal"))
                                {
                                    n = new Node(xResTest1);
                                    result.AddChildNode(validNode, n);
                                }
                            }


                            // The two rows are labelled Calibration and Validation. This matrix
                            // also feeds the Explained X Total Variance node further down.
                            PCA_GetTotalResiduals(xTotResi);
                            IMatrix xTotRes = Matrix.ConvertTMatrixToIMatrix1(xTotResi, false);
                            xTotRes.SetName("X Total Residuals", "resxtot");
                            xTotRes.SetEditable(false);
                            Matrix.AddRowHeaders(xTotRes, true);
                            String[] rnames = new string[] { "Calibration", "Validation" };
                            xTotRes.SetHeaders(1, 0, rnames);

                            // validNode is named and attached to the root only here, under
                            // ShowVal. Some nodes, such as the Q-residuals, the explained total
                            // variance and the JK outputs, are added to it regardless of the
                            // option.
                            if (options.GetOption("ShowVal"))
                            {
                                validNode.Name = "Validation";
                                validNode.Item = null;
                                result.AddChildNode(result.GetRootNode(), validNode);
                                n = new Node(xTotRes);
                                result.AddChildNode(validNode, n);
                            }

                            // One call fills both calibration and validation variable residuals;
                            // both take X's column headers.
                            PCA_GetVariableResiduals(xVarResiC, xVarResiV);
                            IMatrix xVarCal = Matrix.ConvertTMatrixToIMatrix1(xVarResiC, false);

                            xVarCal.SetName("X Variable Residuals", "resxcalvar");
                            xVarCal.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, xVarCal);
                            Matrix.AddRowHeaders(xVarCal, true);
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(xVarCal);
                                result.AddChildNode(validNode, n);
                            }

                            IMatrix xVarVal = Matrix.ConvertTMatrixToIMatrix1(xVarResiV, false);

                            xVarVal.SetName("X Variable Validation Residuals", "resxvalvar");
                            xVarVal.SetEditable(false);
                            Matrix.CopyColumnHeaders(X, xVarVal);
                            Matrix.AddRowHeaders(xVarVal, true);
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(xVarVal);
                                result.AddChildNode(validNode, n);
                            }

                            xSamResiV.id = 2000;
                            PCA_GetSampleResiduals(xSamResiC, xSamResiV);

                            IMatrix xSamCal = Matrix.ConvertTMatrixToIMatrix1(xSamResiC, false);

                            xSamCal.SetName("X Sample Residuals", "resxcalsamp");
                            xSamCal.SetEditable(false);
                            Matrix.CopyRowHeaders(X, xSamCal);
                            Matrix.AddColHeaders(xSamCal, true);
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(xSamCal);
                                result.AddChildNode(validNode, n);
                            }

                            IMatrix xSamVal = Matrix.ConvertTMatrixToIMatrix1(xSamResiV, false);
                            xSamVal.SetName("X Sample Validation Residuals", "resxvalsamp");
                            xSamVal.SetEditable(false);
                            // The validation sample rows take XTest's headers under test-set
                            // validation and X's headers otherwise, matching which samples were
                            // validated.
                            if (validationmethod == 2)
                                Matrix.CopyRowHeaders(XTest, xSamVal);
                            else
                                Matrix.CopyRowHeaders(X, xSamVal);
                            Matrix.AddColHeaders(xSamVal, true);
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(xSamVal);
                                result.AddChildNode(validNode, n);
                            }

                            // Q-residuals are read for SVD only, into X rows by pcs+1 columns.
                            // They are added to validNode without a ShowVal check.
                            if (algorithm == (int)PCA_Algorithm.SVD)
                            {
                                TMatrix xqrz = Matrix.AllocateTMatrix(X.GetSize(0), pcs + 1);
                                PCA_GetQResiduals(xqrz);
                                IMatrix qressam = Matrix.ConvertTMatrixToIMatrix1(xqrz, true);
                                qressam.SetName("X Sample Q-Residuals", "qresxcalsamp");
                                qressam.SetEditable(false);
                                xResCal1.FileNode = true;
                                Matrix.CopyRowHeaders(X, qressam);
                                Matrix.AddColHeaders(qressam, true);
                                n = new Node(qressam);
                                result.AddChildNode(validNode, n);
                            }

                            // Each explained variance matrix is derived from the residual matrix
                            // just built, through ResToExplVar or ResToExplSam, which copy its
                            // headers. Only the total variance node is added without a ShowVal
                            // check.
                            IMatrix expXTotVar = ResToExplVar(xTotRes);
                            expXTotVar.SetName("Explained X Total Variance", "expxtotal");
                            expXTotVar.FileNode = true;
                            xTotRes.FileNode = true;
                            n = new Node(expXTotVar);
                            result.AddChildNode(validNode, n);

                            IMatrix expXCalVar = ResToExplVar(xVarCal);
                            expXCalVar.SetName("Explained X Variable Variance", "expxcalvar");
                            expXCalVar.FileNode = true;
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(expXCalVar);
                                result.AddChildNode(validNode, n);
                            }

                            IMatrix expXValVar = ResToExplVar(xVarVal);
                            expXValVar.SetName("Explained X Variable Validation Variance", "expxvalvar");
                            expXValVar.FileNode = true;
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(expXValVar);
                                result.AddChildNode(validNode, n);
                            }

                            IMatrix expXCalSam = ResToExplSam(xSamCal);
                            expXCalSam.SetName("Explained X Sample Variance", "expxcalsamp");
                            expXCalSam.FileNode = true;
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(expXCalSam);
                                result.AddChildNode(validNode, n);
                            }

                            IMatrix expXValSam = ResToExplSam(xSamVal);
                            expXValSam.SetName("Explained X Sample Validation Variance", "expxvalsamp");
                            expXValSam.FileNode = true;
                            if (options.GetOption("ShowVal"))
                            {
                                n = new Node(expXValSam);
                                result.AddChildNode(validNode, n);
                            }


                            // The rotation matrix is pcs by pcs, so pcs 3 gives 3 by 3. It goes
                            // under Results rather than validNode, but it is read only after
                            // validation returned 0.
                            if (rotationmethod > 0)
                            {
                                TMatrix rotMat = Matrix.AllocateTMatrix(pcs, pcs);
                                rotMat.id = 14;
                                PCA_GetRotationMatrix(rotMat);

                                IMatrix rotationMatrix = Matrix.ConvertTMatrixToIMatrix(rotMat);
                                rotationMatrix.SetName("Rotation Matrix", "Rotation Matrix");
                                rotationMatrix.SetEditable(false);
                                Matrix.AddColHeaders(rotationMatrix, false);
                                Matrix.AddRowHeaders(rotationMatrix, false);
                                n = new Node(rotationMatrix);
                                result.AddChildNode(pcaResNode, n);
                            }

                            // The suggested count becomes the optPC metadata and the optimal
                            // components line in the origin text.
                            if (ret == 0)
                            {
                                suggestedPCs = PCA_GetSuggestedPC();
                            }

                            // JK outputs need cross validation (1) with uncertaintyTest 1. When
                            // jkpcs is -1 it takes the suggested count, or 1 if that count is 0:
                            // suggested 3 gives 3, and suggested 0 gives 1. The resolved value
                            // goes only into the jkpcs metadata, because PCA_DoValidation has
                            // already run.
                            if ((validationmethod == 1) && (uncertaintyTest == 1))
                            {
                                if (jkpcs == -1)
                                {
                                    if (suggestedPCs == 0)
                                        jkpcs = 1;
                                    else
                                        jkpcs = suggestedPCs;
                                }

                                TMatrix jaRotScor = new TMatrix();
                                jaRotScor.id = 2000;

                                TMatrix jaRotLoad = new TMatrix();
                                jaRotLoad.id = 2000;

                                TMatrix jaVarSco = new TMatrix();
                                jaVarSco.id = 2000;

                                TMatrix jaVarLoad = new TMatrix();
                                jaVarLoad.id = 2000;

                                TMatrix jaSigLoad = new TMatrix();
                                jaSigLoad.id = 2000;

                                PCA_GetJKScores(jaRotScor);
                                // Rotated scores and loadings get a layer dimension named Segment.
                                // The variance and p-value matrices below are converted without
                                // that extra argument.
                                IMatrix jkrs = Matrix.ConvertTMatrixToIMatrix1(jaRotScor, true, true);
                                jkrs.SetName("Rotated Scores", "jackrotscores");
                                jkrs.SetEditable(false);
                                jkrs.SetLayerName("Segment");
                                Matrix.CopyRowHeaders(X, jkrs);
                                Matrix.AddColHeaders(jkrs, false);
                                n = new Node(jkrs);
                                result.AddChildNode(validNode, n);

                                PCA_GetJKLoadings(jaRotLoad);
                                IMatrix jkrl = Matrix.ConvertTMatrixToIMatrix1(jaRotLoad, true, true);
                                jkrl.SetName("Rotated X Loadings", "jackrotloadings");
                                jkrl.SetEditable(false);
                                jkrl.SetLayerName("Segment");
                                Matrix.AddRowHeaders(jkrl, false);
                                Matrix.CopyColumnHeaders(X, jkrl);
                                n = new Node(jkrl);
                                result.AddChildNode(validNode, n);

                                // The score variances follow the scores layout with X's row
                                // headers. The loading variances and p-values follow the loadings
                                // layout with X's column headers.
                                PCA_GetJKVarScores(jaVarSco);
                                IMatrix jksv = Matrix.ConvertTMatrixToIMatrix1(jaVarSco, true);
                                jksv.SetName("Scores Variance", "jackvarscores");
                                jksv.SetEditable(false);
                                Matrix.CopyRowHeaders(X, jksv);
                                Matrix.AddColHeaders(jksv, false);
                                n = new Node(jksv);
                                result.AddChildNode(validNode, n);


                                PCA_GetJKVarLoadings(jaVarLoad);
                                IMatrix jklv = Matrix.ConvertTMatrixToIMatrix1(jaVarLoad, true);
                                jklv.SetName("X Loadings Variance", "jackvarloadings");
                                jklv.SetEditable(false);
                                Matrix.AddRowHeaders(jklv, false);
                                Matrix.CopyColumnHeaders(X, jklv);
                                n = new Node(jklv);
                                result.AddChildNode(validNode, n);


                                PCA_GetJKSigniLoadings(jaSigLoad);
                                IMatrix jklsig = Matrix.ConvertTMatrixToIMatrix1(jaSigLoad, true);
                                jklsig.SetName("p-values for X Loadings", "jacksignifloadings");
                                jklsig.SetEditable(false);
                                Matrix.AddRowHeaders(jklsig, false);
                                Matrix.CopyColumnHeaders(X, jklsig);
                                n = new Node(jklsig);
                                result.AddChildNode(validNode, n);
                            }
                        }
                        else if (ret == -1)
                        {
                            // A cancelled validation keeps the model nodes already attached but
                            // marks the result as failed.
                            app.SetStatusBarText("PCA analysis cancelled", 0);
                            result.SetMetadata("status", "failure");
                        }

                        // Warnings need both a validation return of 0 and warning limits. Any
                        // warnings found become two root nodes: the text outlier list and the
                        // outlier warnings derived from it.
                        if (ret == 0 && warningLimits != null)
                        {
                            TMatrix tmpLimits = Matrix.ConvertIMatrixToTMatrix(warningLimits);
                            PCA_ComputeWarnings(tmpLimits);
                            if (PCA_NumWarnings() > 0)
                            {
                                // PCA_NumWarnings is read again to size the buffer at one row per
                                // warning and six columns, so 3 warnings give a 3 by 6 matrix.
                                TMatrix warn = Matrix.AllocateTMatrix(PCA_NumWarnings(), 6);
                                PCA_GetWarnings(warn);
                                IMatrix warnings = Matrix.ConvertTMatrixToIMatrix(warn);
                                IMatrix textwarn = Matrix.GetWarningsAsText(warnings);

                                textwarn.SetName("Outlier list", "outlier");
                                textwarn.SetEditable(false);
                                Node n1 = new Node(textwarn);
                                result.AddChildNode(result.GetRootNode(), n1);
                                IMatrix outlierwarnings = Matrix.GetOutlierWarnings(textwarn);
                                outlierwarnings.SetName("Outlier Warnings", "outlierwarnings");
                                n1 = new Node(outlierwarnings);
                                result.AddChildNode(result.GetRootNode(), n1);
                            }
                        }
                    }
                    else
                    {
                        // Reached when PCA_BuildModel returned -1 under NIPALS. The means,
                        // weights, loadings and scores stay in the result, but the status becomes
                        // failure and modeltype is emptied.
                        app.SetStatusBarText("PCA analysis cancelled", 0);
                        result.SetMetadata("status", "failure");
                        result.SetMetadata("modeltype", "");
                    }
                    // The run settings are recorded for every model return of 0 or -1, including
                    // the NIPALS cancellation. jkpcs here holds the resolved value when the JK
                    // default was applied.
                    result.SetMetadata("center", Convert.ToString(meanCenter));
                    result.SetMetadata("maxpcs", Convert.ToString(pcs));
                    result.SetMetadata("rotationmethod", Convert.ToString(rotationmethod));
                    result.SetMetadata("algorithm", Convert.ToString(algorithm));
                    result.SetMetadata("validation", Convert.ToString(validationmethod));
                    result.SetMetadata("jkpcs", Convert.ToString(jkpcs));
                    result.SetMetadata("optPC", Convert.ToString(suggestedPCs));
                    // The origin text is built line by line from the settings. An algorithm or
                    // rotation value outside the listed enum members adds no line, and a
                    // rotationmethod of 0 or less adds none either.
                    string origin = "Principal Component Analysis";
                    if (meanCenter > 0)
                        origin = origin + " (Mean centered)" + Environment.NewLine;
                    else
                        origin = origin + " (Uncentered)" + Environment.NewLine;
                    if (algorithm == (int)PCA_Algorithm.Power)
                        origin = origin + Environment.NewLine + "Algorithm used: Power";
                    else if (algorithm == (int)PCA_Algorithm.SVD)
                        origin = origin + Environment.NewLine + "Algorithm used: SVD";
                    else if (algorithm == (int)PCA_Algorithm.LAPACK)
                        origin = origin + Environment.NewLine + "Algorithm used: SVD using LAPACK";
                    else if (algorithm == (int)PCA_Algorithm.NIPALS)
                        origin = origin + Environment.NewLine + "Algorithm used: NIPALS";
                    if (rotationmethod > 0)
                    {
                        if (rotationmethod == (int)PCA_Rotation.Varimax)
                            origin = origin + Environment.NewLine + "Rotation method: Varimax";
                        else if (rotationmethod == (int)PCA_Rotation.Quartimax)
                            origin = origin + Environment.NewLine + "Rotation method: Quartimax";
                        else if (rotationmethod == (int)PCA_Rotation.Equimax)
                            origin = origin + Environment.NewLine + "Rotation method: Equimax";
                        else if (rotationmethod == (int)PCA_Rotation.Parsimax)
                            origin = origin + Environment.NewLine + "Rotation method: Parsimax";
                    }

                    // tIsA is the scores matrix, so its row count is the number of calibration
                    // samples. For cross validation, the segment count is the row count of
                    // segments, so 10 rows read "with 10 segments".
                    if (validationmethod == 0)
                    {
                        origin = origin + Environment.NewLine + "Validation method: Leverage";
                        origin = origin + Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(tIsA.GetSize(0)) + Environment.NewLine;
                    }
                    else if (validationmethod == 1)
                    {
                        origin = origin + Environment.NewLine + "Validation method: Cross validation";
                        origin = origin
                        + Environment.NewLine + "Cross validation method: " + crossValMethod + " with " + segments.GetSize(0) + " segments"
                        + Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(tIsA.GetSize(0)) + Environment.NewLine;
                    }
                    else if (validationmethod == 2)
                    {
                        origin = origin + Environment.NewLine + "Validation method: Test set";
                        origin = origin + Environment.NewLine + "Number of Calibration samples used: " + Convert.ToString(tIsA.GetSize(0));
                        origin = origin + Environment.NewLine + "Number of Validation samples used: " + Convert.ToString(XTest.GetSize(0)) + Environment.NewLine;
                    }
                    origin = origin + Environment.NewLine + "Components requested: " + pcs.ToString();
                    origin = origin + Environment.NewLine + "Optimal number of components: " + suggestedPCs.ToString() + Environment.NewLine;

                    // Row and column ranges fall back to the full extent of orgX when its metadata
                    // lacks them. With 50 rows and no rowrange, the text reads 1-50.
                    string rowrange, colrange;
                    if (orgX.GetMetadata("rowrange") == null)
                        rowrange = string.Format("1-{0}", orgX.GetSize(0).ToString());
                    else
                        rowrange = orgX.GetMetadata("rowrange");
                    if (orgX.GetMetadata("colrange") == null)
                        colrange = string.Format("1-{0}", orgX.GetSize(1).ToString());
                    else
                        colrange = orgX.GetMetadata("colrange");

                    // Only the exact lowercase value spectra gives Spectra; anything else,
                    // including a missing value, reads Non-spectra.
                    string datatype = orgX.GetMetadata("datatype");
                    if (datatype != null && datatype == "spectra")
                        datatype = "Spectra";
                    else
                        datatype = "Non-spectra";
                    // The data set name comes from orgX's parent matrix when it has one, and from
                    // orgX itself otherwise.
                    String dataSet = string.Empty;
                    if (orgX.GetParentMatrix() != null)
                        dataSet = orgX.GetParentMatrix().GetName();
                    else dataSet = orgX.GetName();
                    origin = origin + Environment.NewLine + "Raw data used: ";
                    origin = origin + Environment.NewLine + "       Name: " + dataSet;
                    origin = origin + Environment.NewLine + "       Type: " + datatype + " data";
                    origin = origin + Environment.NewLine + "       Size: " + orgX.GetSize(0) + " samples, " + orgX.GetSize(1) + " variables";

                    origin = origin + Environment.NewLine + "       Sample set: " + rowrange;
                    origin = origin + Environment.NewLine + "       Variable set: " + colrange;
                    // Keep-out metadata is appended as read. A null value concatenates as an empty
                    // string, leaving nothing after the colon.
                    origin = origin + Environment.NewLine + "       Samples kept out: " + orgX.GetMetadata("rowkeepout");
                    origin = origin + Environment.NewLine + "       Variables kept out: " + orgX.GetMetadata("columnkeepout");
                    origin = origin + Environment.NewLine + "       Variable weights: " + weightsTxt + Environment.NewLine;
                    // s covers only the PCA_BuildModel call. TimeSpan prints as hours, minutes,
                    // seconds and fraction, for example 00:00:01.2500000.
                    TimeSpan s = (dtEnd - dtStart);
                    // The Created line uses the current culture's default date format, unlike the
                    // created metadata above, which is written with the invariant culture.
                    origin = origin + Environment.NewLine + "Created: " + DateTime.Now;
                    origin = origin + Environment.NewLine + "Computation time: " + s.ToString();
                    result.SetMetadata("origin", origin);
                }
                // PCA_Terminate runs in the finally block on every path that gets past PCA_Init,
                // and it runs only after every native getter has been read.
                xWeights.FileNode = true;
                return result;
                }
                finally
                {
                    PCA_Terminate();
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Must be called before princomp, which reads the option flags while building nodes.
        /// </summary>
        internal void SetOptions(Options opts)
        {
            this.options = opts;
        }
    }
}
