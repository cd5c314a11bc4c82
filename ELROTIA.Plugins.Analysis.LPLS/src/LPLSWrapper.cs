/*
 * Runs the native L-PLS routine in corenumeric.dll and packages its outputs as a browsable result
 * tree. LPLS opens a native session with LPLS_Init and pushes the weights through SetWeights. It
 * then converts X, Y and a transposed copy of Z to TMatrix form and calls LPLS_BuildModel. After a
 * zero return it sizes buffers from the input dimensions and maxpcs, lets each native getter fill
 * one, converts them back to read-only IMatrix objects and hangs them under a "Results" node, then
 * reports on the status bar. DoubleCenter is a separate helper that round-trips one matrix through
 * the native doublecenter routine.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ELROTIA.Interfaces;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// The native getters take no model handle, so they read whatever model the library holds from
    /// the BuildModel call of the current session; this class only allocates buffers, converts them
    /// and builds the tree.
    /// </summary>
    public class LPLSWrapper
    {
        /// <summary>
        /// Set once in the constructor and used only to write the success or failure text to the
        /// status bar near the end of LPLS.
        /// </summary>
        private IApplication app;

        //Declare wrapper functions
        [DllImport("corenumeric.dll")]
        extern static int LPLS_Init();
        /// <summary>
        /// LPLS compares the results of Init, SetWeights and BuildModel with 0 and goes on only on
        /// 0. The getter results are not read. Every getter fills a buffer allocated beforehand in
        /// C#, so buffer sizes are decided in LPLS before each call.
        /// </summary>
        [DllImport("corenumeric.dll")]
        extern static void LPLS_Terminate();
        [DllImport("corenumeric.dll")]
        extern static int LPLS_BuildModel(TMatrix X, TMatrix Y, TMatrix Z, uint meancenter, uint maxpcs);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_SetWeights(TMatrix XWeights, TMatrix YWeights, TMatrix ZWeights);
        //Get LPLS scores and loadings
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetXScores(TMatrix Xscores);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetZScores(TMatrix Zscores);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetXLoadings(TMatrix Xloads);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetZLoadings(TMatrix Zloads);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetXLoadingWeights(TMatrix Xloads);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetZLoadingWeights(TMatrix Zloads);
        //And their means
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetXMeans(TMatrix XMeans);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetYMeans(TMatrix YMeans);
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetZMeans(TMatrix ZMeans);
        //Correlations
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetCorrelations(TMatrix CorrL, TMatrix YCorrL, TMatrix YXCorr, TMatrix YZCorr);
        /// <summary>
        /// LPLS passes the X, Z, Y and Y-to-Z buffers in that positional order, so the buffer that
        /// ends up titled Z correlation loadings goes in second.
        /// </summary>
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetYCorrelations(TMatrix IXCorr, TMatrix YRMXCorr, TMatrix YCMXCorr);

        //Get MSEs and R2s
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetMeanSquareError(TMatrix MSecX, TMatrix MSecY, TMatrix MSecZ);
        /// <summary>
        /// LPLS fills this with a buffer holding one row per X row, followed by two single-row
        /// buffers that it titles as the Y average row and the Y average column.
        /// </summary>
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetRSquare(TMatrix R2X, TMatrix R2Y, TMatrix R2Z);
        //Get variances
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetExplainedVariance(TMatrix ExplXVar, TMatrix ExplYVar, TMatrix ExplZVar);
        //Get residuals
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetResiduals(TMatrix XRes, TMatrix YRes, TMatrix ZRes);

        //Get the Interaction versions
        [DllImport("corenumeric.dll")]
        extern static int LPLS_GetXZIntModY(TMatrix mat);

        //utility functions
        [DllImport("corenumeric.dll")]
        extern static int doublecenter(TMatrix mat);

        public LPLSWrapper(IApplication application)
        {
            // No native session is opened here; LPLS_Init runs at the start of every LPLS call
            // instead.
            app = application;
        }

        /// <summary>
        /// Converts the three weight matrices and returns the native code unchanged. LPLS treats
        /// anything but 0 as failure and then returns null without building a tree.
        /// </summary>
        public int SetWeights(IMatrix XWeights, IMatrix YWeights, IMatrix ZWeights)
        {
            TMatrix tx = Matrix.ConvertIMatrixToTMatrix(XWeights);
            TMatrix ty = Matrix.ConvertIMatrixToTMatrix(YWeights);
            TMatrix tz = Matrix.ConvertIMatrixToTMatrix(ZWeights);
            return LPLS_SetWeights(tx, ty, tz);
        }

        /// <summary>
        /// Builds an L-PLS model from X, Y and Z and returns a result tree with a "Raw data" branch
        /// and, on success, a "Results" branch. It returns null if the sizes do not match, Init
        /// fails, SetWeights fails or BuildModel fails. center is cast to uint and sent as the meancenter flag, and
        /// maxpcs sets the factor dimension of every output.
        /// </summary>
        public IResult LPLS(IMatrix X, IMatrix Y, IMatrix Z, IMatrix xWeights, IMatrix yWeights, IMatrix zWeights, int center, int maxpcs)
        {
            if (X.GetSize(0) != Y.GetSize(0)) // should not be needed anymore because this is checked by the calling function already
            {
                return null;
            }

            // Every call opens a new native session. A nonzero code skips the whole body and ends
            // at the final return null.
            int retval = LPLS_Init();
            if (retval == 0)
            {
                // A nonzero code here also ends at the final return null, before any result or
                // raw-data node exists.
                if (SetWeights(xWeights, yWeights, zWeights) == 0)
                {

                    // create the output result
                    IResult result = new Result("LPLS");

                    //Construct the root note for raw data
                    Node rawroot = new Node();
                    // The tree gets two top-level branches: the raw data built here and "Results",
                    // which is built only when BuildModel returns 0.
                    rawroot.Name = "Raw data";
                    rawroot.Item = null;
                    rawroot.Children = new List<Node>();

                    // Names, metadata and the read-only flag are set on the objects returned by
                    // Clone. Those same objects are later converted and sent to BuildModel, so
                    // renaming them here affects what the native side receives only through the
                    // conversion.
                    IMatrix tx = X.Clone();
                    tx.SetName("X", "x");
                    // The origin text records name, size as rows X columns and the local time of
                    // this call, e.g. "Size : 20 X 50" for a 20 by 50 X.
                    string origin = "Name : " + tx.GetName() + Environment.NewLine +
                    "Size : " + tx.GetSize(0) + " X " + tx.GetSize(1) + Environment.NewLine +
                    "Created : " + DateTime.Now.ToString();
                    tx.SetMetadata("origin", origin);
                    tx.SetEditable(false);
                    // Each raw-data node wraps its matrix directly; rawroot itself has no Item and
                    // only groups the children.
                    Node node1 = new Node(tx);
                    rawroot.Children.Add(node1);

                    IMatrix ty = Y.Clone();
                    ty.SetName("Y", "y");
                    origin = "Name : " + ty.GetName() + Environment.NewLine +
                    "Size : " + ty.GetSize(0) + " X " + ty.GetSize(1) + Environment.NewLine +
                    "Created : " + DateTime.Now.ToString();
                    ty.SetMetadata("origin", origin);
                    ty.SetEditable(false);
                    Node node2 = new Node(ty);
                    rawroot.Children.Add(node2);

                    // BuildModel receives Z transposed, so every Z-side output below is sized from
                    // tz. For a 6 x 4 Z, tz is 4 x 6, the Z scores get 4 rows and the Z loadings
                    // get 6 rows. The raw-data node shows Z as given.
                    IMatrix tz = Matrix.Transpose(Z).Clone();

                    IMatrix tz1 = Z.Clone();
                    tz1.SetName("Z", "z");
                    tz1.SetEditable(false);
                    Node node3 = new Node(tz1);
                    rawroot.Children.Add(node3);

                    // Attached before the build so it is the first child of the root; if
                    // BuildModel fails, the result holding it is not returned.
                    result.AddChildNode(result.GetRootNode(), rawroot);

                    //Convert to ctMatrix
                    TMatrix ctx = Matrix.ConvertIMatrixToTMatrix(tx);
                    // These TMatrix forms of the X and Y clones and of the transposed Z are what
                    // BuildModel reads.
                    TMatrix cty = Matrix.ConvertIMatrixToTMatrix(ty);
                    TMatrix ctz = Matrix.ConvertIMatrixToTMatrix(tz);

                    // Only the native build is timed. The span from start to end becomes the
                    // computation time in the result metadata.
                    DateTime start = DateTime.Now;
                    int r = LPLS_BuildModel(ctx, cty, ctz, (uint)center, (uint)maxpcs);
                    DateTime end = DateTime.Now;

                    if (r == 0)
                    {
                        //Construct the root for Results
                        Node results = new Node();
                        // Children are appended in a fixed order: weights, residuals, explained
                        // variance, RMSEC, loading weights, loadings, scores, interaction,
                        // correlation loadings, then object and average correlations. That is the
                        // order in which they appear under this node.
                        results.Name = "Results";
                        results.Item = null;
                        results.Children = new List<Node>();

                        ///Get the variances
                        //X
                        xWeights.SetName("X Weights", "xweights");
                        // The caller's own weight matrices are renamed, typed as double, locked
                        // and placed in the tree, so after a successful call those same objects
                        // are the ones shown as X, Y and Z Weights.
                        xWeights.SetDataType(DataType.Double);
                        xWeights.SetEditable(false);
                        // Column headers come from the X clone. SetHeaders(0, 0, ...) then applies
                        // the single label "Weights".
                        Matrix.CopyColumnHeaders(tx, xWeights);
                        string[] temp = { "Weights" };
                        xWeights.SetHeaders(0, 0, temp);
                        Node xweightsnode = new Node(xWeights);
                        results.Children.Add(xweightsnode);

                        //Y
                        yWeights.SetName("Y Weights", "yweights");
                        yWeights.SetDataType(DataType.Double);
                        yWeights.SetEditable(false);
                        Matrix.CopyColumnHeaders(ty, yWeights);
                        // The one-element array is shared by all three weight blocks, so its
                        // element is set again before each SetHeaders call.
                        temp[0] = "Weights";
                        yWeights.SetHeaders(0, 0, temp);
                        Node yweightsnode = new Node(yWeights);
                        results.Children.Add(yweightsnode);

                        //Z
                        zWeights.SetName("Z Weights", "zweights");
                        zWeights.SetDataType(DataType.Double);
                        zWeights.SetEditable(false);
                        // Z weights take their column headers from the transposed tz, the
                        // orientation BuildModel received.
                        Matrix.CopyColumnHeaders(tz, zWeights);
                        temp[0] = "Weights";
                        zWeights.SetHeaders(0, 0, temp);
                        Node zweightsnode = new Node(zWeights);
                        results.Children.Add(zweightsnode);

                        ///residuals
                        TMatrix ctxRes = Matrix.AllocateTMatrix(tx.GetSize(0), tx.GetSize(1), maxpcs + 1);
                        TMatrix ctyRes = Matrix.AllocateTMatrix(ty.GetSize(0), ty.GetSize(1), maxpcs + 1);
                        TMatrix ctzRes = Matrix.AllocateTMatrix(tz.GetSize(0), tz.GetSize(1), maxpcs + 1);
                        // The return code of this getter, like that of every getter below, is not
                        // read; the nodes are built from whatever the buffers hold afterwards.
                        LPLS_GetResiduals(ctxRes, ctyRes, ctzRes);
                        IMatrix ixRes = Matrix.ConvertTMatrixToIMatrix(ctxRes, true);
                        ixRes.SetName("X Residuals", "xresiduals");
                        ixRes.SetEditable(false);
                        Matrix.CopyColumnHeaders(tx, ixRes);
                        Matrix.CopyRowHeaders(tx, ixRes);
                        Matrix.AddLayerHeaders(ixRes, true, "Factor-");
                        Node resNode = new Node(ixRes);
                        results.Children.Add(resNode);
                        IMatrix iyRes = Matrix.ConvertTMatrixToIMatrix(ctyRes, true);
                        iyRes.SetName("Y Residuals", "yresiduals");
                        iyRes.SetEditable(false);
                        Matrix.CopyColumnHeaders(ty, iyRes);
                        Matrix.CopyRowHeaders(ty, iyRes);
                        Matrix.AddLayerHeaders(iyRes, true, "Factor-");
                        resNode = new Node(iyRes);
                        results.Children.Add(resNode);
                        IMatrix izRes = Matrix.ConvertTMatrixToIMatrix(ctzRes, true);
                        izRes.SetName("Z Residuals", "zresiduals");
                        izRes.SetEditable(false);
                        // Z residuals take both row and column headers from tz, so they follow the
                        // transposed orientation.
                        Matrix.CopyColumnHeaders(tz, izRes);
                        Matrix.CopyRowHeaders(tz, izRes);
                        Matrix.AddLayerHeaders(izRes, true, "Factor-");
                        resNode = new Node(izRes);
                        results.Children.Add(resNode);

                        ///explained variance
                        TMatrix ctxExpVar = Matrix.AllocateTMatrix(1, maxpcs + 1);
                        TMatrix ctyExpVar = Matrix.AllocateTMatrix(1, maxpcs + 1);
                        TMatrix ctzExpVar = Matrix.AllocateTMatrix(1, maxpcs + 1);
                        LPLS_GetExplainedVariance(ctxExpVar, ctyExpVar, ctzExpVar);
                        IMatrix ixExpVar = Matrix.ConvertTMatrixToIMatrix(ctxExpVar);
                        ixExpVar.SetName("Explained X Variance", "expxcaltot");
                        ixExpVar.SetEditable(false);
                        Matrix.AddColHeaders(ixExpVar, true, "Factor-");
                        Node expvarnode = new Node(ixExpVar);
                        results.Children.Add(expvarnode);
                        IMatrix iyExpVar = Matrix.ConvertTMatrixToIMatrix(ctyExpVar);
                        iyExpVar.SetName("Explained Y Variance", "expycaltot");
                        iyExpVar.SetEditable(false);
                        Matrix.AddColHeaders(iyExpVar, true, "Factor-");
                        expvarnode = new Node(iyExpVar);
                        results.Children.Add(expvarnode);
                        IMatrix izExpVar = Matrix.ConvertTMatrixToIMatrix(ctzExpVar);
                        izExpVar.SetName("Explained Z Variance", "expzcaltot");
                        izExpVar.SetEditable(false);
                        Matrix.AddColHeaders(izExpVar, true, "Factor-");
                        expvarnode = new Node(izExpVar);
                        results.Children.Add(expvarnode);

                        ///MSErrors
                        TMatrix ctxmse = Matrix.AllocateTMatrix(1, maxpcs + 1);
                        TMatrix ctymse = Matrix.AllocateTMatrix(1, maxpcs + 1);
                        TMatrix ctzmse = Matrix.AllocateTMatrix(1, maxpcs + 1);
                        LPLS_GetMeanSquareError(ctxmse, ctymse, ctzmse);
                        IMatrix ixmse = Matrix.ConvertTMatrixToIMatrix(ctxmse);
                        ixmse.SetName("RMSEC X", "rmsecx");
                        ixmse.SetEditable(false);
                        Matrix.AddColHeaders(ixmse, true, "Factor-");
                        Node ermsnode = new Node(ixmse);
                        results.Children.Add(ermsnode);
                        IMatrix iymse = Matrix.ConvertTMatrixToIMatrix(ctymse);
                        iymse.SetName("RMSEC Y", "rmsecy");
                        iymse.SetEditable(false);
                        Matrix.AddColHeaders(iymse, true, "Factor-");
                        ermsnode = new Node(iymse);
                        results.Children.Add(ermsnode);
                        IMatrix izmse = Matrix.ConvertTMatrixToIMatrix(ctzmse);
                        izmse.SetName("RMSEC Z", "rmsecz");
                        izmse.SetEditable(false);
                        Matrix.AddColHeaders(izmse, true, "Factor-");
                        ermsnode = new Node(izmse);
                        results.Children.Add(ermsnode);

                        /////Get the scores

                        //X Loadings weights
                        TMatrix xlw = Matrix.AllocateTMatrix(tx.GetSize(1), maxpcs);
                        LPLS_GetXLoadingWeights(xlw);
                        IMatrix ixlw = Matrix.ConvertTMatrixToIMatrix(xlw);
                        ixlw.SetName("X Loading Weights", "xloadingweights");
                        ixlw.SetEditable(false);
                        Matrix.AddColHeaders(ixlw, false, "Factor-");
                        Matrix.CopyColtoRowHeaders(tx, ixlw);
                        Node eresnode = new Node(ixlw);
                        results.Children.Add(eresnode);

                        //Z Loadings weights
                        TMatrix zlw = Matrix.AllocateTMatrix(tz.GetSize(1), maxpcs);
                        LPLS_GetZLoadingWeights(zlw);
                        IMatrix izlw = Matrix.ConvertTMatrixToIMatrix(zlw);
                        izlw.SetName("Z Loading Weights", "zloadingweights");
                        izlw.SetEditable(false);
                        Matrix.AddColHeaders(izlw, false, "Factor-");
                        Matrix.CopyColtoRowHeaders(tz, izlw);
                        eresnode = new Node(izlw);
                        results.Children.Add(eresnode);

                        // X Loadings
                        TMatrix xloads = Matrix.AllocateTMatrix(tx.GetSize(1), maxpcs);
                        LPLS_GetXLoadings(xloads);
                        IMatrix ixloads = Matrix.ConvertTMatrixToIMatrix(xloads);
                        ixloads.SetName("X Loadings", "xloadings");
                        Matrix.AddColHeaders(ixloads, false, "Factor-");
                        Matrix.CopyColtoRowHeaders(tx, ixloads);
                        ixloads.SetEditable(false);
                        Node xloadsnode = new Node(ixloads);
                        results.Children.Add(xloadsnode);

                        // Z Loadings
                        TMatrix zloads = Matrix.AllocateTMatrix(tz.GetSize(1), maxpcs);
                        LPLS_GetZLoadings(zloads);
                        IMatrix izloads = Matrix.ConvertTMatrixToIMatrix(zloads);
                        izloads.SetName("Z Loadings", "zloadings");
                        Matrix.AddColHeaders(izloads, false, "Factor-");
                        Matrix.CopyColtoRowHeaders(tz, izloads);
                        izloads.SetEditable(false);
                        Node zloadsnode = new Node(izloads);
                        results.Children.Add(zloadsnode);

                        //  X Scores
                        TMatrix xscores = Matrix.AllocateTMatrix(tx.GetSize(0), maxpcs);
                        LPLS_GetXScores(xscores);
                        IMatrix ixscores = Matrix.ConvertTMatrixToIMatrix(xscores);
                        ixscores.SetName("X Scores", "xscores");
                        Matrix.AddColHeaders(ixscores, false, "Factor-");
                        Matrix.CopyRowHeaders(tx, ixscores);
                        ixscores.SetEditable(false);
                        Node xscoresnode = new Node(ixscores);
                        results.Children.Add(xscoresnode);

                        // Z Scores
                        TMatrix zscores = Matrix.AllocateTMatrix(tz.GetSize(0), maxpcs);
                        LPLS_GetZScores(zscores);
                        IMatrix izscores = Matrix.ConvertTMatrixToIMatrix(zscores);
                        izscores.SetName("Z Scores", "zscores");
                        izscores.SetEditable(false);
                        Matrix.AddColHeaders(izscores, false, "Factor-");
                        Matrix.CopyRowHeaders(tz, izscores);
                        Node zscoresnode = new Node(izscores);
                        results.Children.Add(zscoresnode);

                        ///Get XZ - Model Y
                        TMatrix ixzmody = Matrix.AllocateTMatrix(maxpcs, maxpcs);
                        LPLS_GetXZIntModY(ixzmody);
                        IMatrix iixzmody = Matrix.ConvertTMatrixToIMatrix(ixzmody);
                        iixzmody.SetName("Interaction XZ-Model Y", "xzintmody");
                        Matrix.AddColHeaders(iixzmody, false, "Factor-");
                        Matrix.AddRowHeaders(iixzmody, false, "Factor-");
                        iixzmody.SetEditable(false);
                        Node ixzmodynode = new Node(iixzmody);
                        results.Children.Add(ixzmodynode);

                        ///score,correlations
                        TMatrix scxcorr = Matrix.AllocateTMatrix(tx.GetSize(1), maxpcs);
                        TMatrix sczcorr = Matrix.AllocateTMatrix(tz.GetSize(1), maxpcs);
                        TMatrix scycorr = Matrix.AllocateTMatrix(ty.GetSize(1), maxpcs);
                        TMatrix scyzcorr = Matrix.AllocateTMatrix(ty.GetSize(0), maxpcs); // make sure the correlation matrix is temporary fixed for line plots
                        LPLS_GetCorrelations(scxcorr, sczcorr, scycorr, scyzcorr);
                        IMatrix ixCorr = Matrix.ConvertTMatrixToIMatrix(scxcorr);
                        ixCorr.SetName("X Correlation Loadings", "xcorrelation");
                        ixCorr.SetEditable(false);
                        Matrix.CopyColtoRowHeaders(tx, ixCorr);
                        Matrix.AddColHeaders(ixCorr, false, "Factor-");
                        Node corrNode = new Node(ixCorr);
                        results.Children.Add(corrNode);
                        IMatrix iyCorr = Matrix.ConvertTMatrixToIMatrix(scycorr);
                        iyCorr.SetName("Y Correlation Loadings to X", "yxcorrelation");
                        iyCorr.SetEditable(false);
                        Matrix.CopyColtoRowHeaders(ty, iyCorr);
                        Matrix.AddColHeaders(iyCorr, false, "Factor-");
                        corrNode = new Node(iyCorr);
                        results.Children.Add(corrNode);
                        IMatrix iyzCorr = Matrix.ConvertTMatrixToIMatrix(scyzcorr);
                        iyzCorr.SetName("Y Correlation Loadings to Z", "yzcorrelation");
                        iyzCorr.SetEditable(false);
                        Matrix.CopyRowHeaders(ty, iyzCorr);
                        Matrix.AddColHeaders(iyzCorr, false, "Factor-");
                        corrNode = new Node(iyzCorr);
                        results.Children.Add(corrNode);
                        IMatrix izCorr = Matrix.ConvertTMatrixToIMatrix(sczcorr);
                        izCorr.SetName("Z Correlation Loadings", "zcorrelation");
                        izCorr.SetEditable(false);
                        Matrix.CopyColtoRowHeaders(tz, izCorr);
                        Matrix.AddColHeaders(izCorr, false, "Factor-");
                        corrNode = new Node(izCorr);
                        results.Children.Add(corrNode);

                        ///Mean score and correlations
                        TMatrix smxcorr = Matrix.AllocateTMatrix(tx.GetSize(0), maxpcs);
                        // The object correlation buffer has one row per X row; the two Y average
                        // buffers are single rows of maxpcs values.
                        TMatrix smymcorr = Matrix.AllocateTMatrix(1, maxpcs);
                        TMatrix smzmcorr = Matrix.AllocateTMatrix(1, maxpcs);
                        LPLS_GetYCorrelations(smxcorr, smymcorr, smzmcorr);
                        IMatrix ismxCorr = Matrix.ConvertTMatrixToIMatrix(smxcorr);
                        ismxCorr.SetName("Object Correlation to X Scores", "ixcorrelation");
                        ismxCorr.SetEditable(false);
                        Matrix.CopyRowHeaders(tx, ismxCorr);
                        Matrix.AddColHeaders(ismxCorr, false, "Factor-");
                        Node ixCorrNode = new Node(ismxCorr);
                        results.Children.Add(ixCorrNode);
                        IMatrix ismyCorr = Matrix.ConvertTMatrixToIMatrix(smymcorr);
                        ismyCorr.SetName("Y Average Row", "yrmcorrelation");
                        ismyCorr.SetEditable(false);
                        Matrix.AddColHeaders(ismyCorr, false, "Factor-");
                        Node iyCorrNode = new Node(ismyCorr);
                        results.Children.Add(iyCorrNode);
                        IMatrix ismzCorr = Matrix.ConvertTMatrixToIMatrix(smzmcorr);
                        ismzCorr.SetName("Y Average Column", "ycmcorrelation");
                        ismzCorr.SetEditable(false);
                        Matrix.AddColHeaders(ismzCorr, false, "Factor-");
                        Node iycCorrNode = new Node(ismzCorr);
                        results.Children.Add(iycCorrNode);

                        //add the results to the result
                        result.AddChildNode(result.GetRootNode(), results);

                        string analysis = "L-PLS";
                        // The label checks only center > 0, so zero and negative values are both
                        // written as Uncentered.
                        if (center > 0)
                        {
                            analysis += " (Mean centered)";
                        }
                        else
                        {
                            analysis += " (Uncentered)";
                        }
                        analysis += Environment.NewLine + "Factors requested: " + Convert.ToString(maxpcs);
                        TimeSpan elapsed = end - start;
                        // TimeSpan.ToString uses the constant [d.]hh:mm:ss[.fffffff] form, e.g.
                        // 00:00:01.2500000 for one and a quarter seconds.
                        analysis += Environment.NewLine + "Computation time: " + elapsed.ToString();

                        //set metadata
                        result.SetMetadata("origin", analysis);
                    }
                    // Terminate runs whether or not BuildModel returned 0, so the session opened
                    // by LPLS_Init is closed on both paths. A failed build returns null.
                    LPLS_Terminate();

                    // r was declared outside the success block, so it is still in scope here. A
                    // nonzero code reports failure, and the partly built result is not returned.
                    if (r != 0)
                    {
                        app.SetStatusBarText("LPLS analysis failed", 0);
                        return null;
                    }

                    // This status text is set only when BuildModel succeeded.
                    app.SetStatusBarText("LPLS analysis completed successfully", 0);

                    // The root node's Item points back at the result object itself.
                    result.GetRootNode().Item = result;
                    result.SetMetadata("modeltype", "lpls");
                    result.SetMetadata("creator", "ELROTIA.Plugins.Analysis.LPLS");
                    result.SetMetadata("viewer", "lplsviewer");
                    result.SetMetadata("center", Convert.ToString(center));
                    // center and maxpcs are stored as their decimal int text, e.g. "1" and "3".
                    result.SetMetadata("maxpcs", Convert.ToString(maxpcs));
                    result.SetMetadata("viewer", "lplsviewer");
                    return result;
                }
            }
            // Reached when LPLS_Init or SetWeights returns nonzero; no result object has been
            // created in either case.
            return null;
        }

        /// <summary>
        /// Converts the input with the flag set to true, lets the native routine change that buffer
        /// in place, and returns the IMatrix converted back from it. The return code of
        /// doublecenter is not read.
        /// </summary>
        public IMatrix DoubleCenter(IMatrix mat)
        {
            TMatrix cmat = Matrix.ConvertIMatrixToTMatrix(mat, true);
            doublecenter(cmat);
            return Matrix.ConvertTMatrixToIMatrix(cmat);
        }

    }
}
