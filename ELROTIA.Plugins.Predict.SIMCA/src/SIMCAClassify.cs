/*
 * Runs a SIMCA classification of a chosen data matrix against one or more stored PCA or PLS model
 * results through a native numeric library. Predict shows a dialog and reads each selected model's
 * matrices. When the model's "unsfile" metadata is "true", it strips the dialog's sample and
 * variable keep-outs from those matrices. It then registers each model with the native side and
 * builds the classifier. Next it optionally pretreats and trims the data matrix, predicts class
 * membership, and reads back distances, powers and critical values into a Result tree. The native
 * calls share library-held state, so they must run in the order Init, AddModel per model, Build,
 * Predict, the getters, then Terminate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;
using System.Drawing;

namespace ELROTIA.Plugins.Predict
{
    /// <summary>
    /// Host plugin that exposes SIMCA classification as a prediction command; its fields carry the
    /// dialog's choices from one Predict call into the steps that follow.
    /// </summary>
    public class SIMCAClassify : IPlugin, IPredict
    {
        /// <summary>
        /// Host application captured in Initialize; Predict uses it for the dialog, the status bar,
        /// pretreatment and the audit log.
        /// </summary>
        private IApplication app;
        /// <summary>
        /// Keep-out specification applied along dimension 1 (variables) of the matrix being
        /// classified.
        /// </summary>
        private string xKeepOut = string.Empty;
        /// <summary>
        /// Column range for the classified matrix; Predict uses it only when pretreatment is
        /// applied.
        /// </summary>
        private string xRange = string.Empty;
        /// <summary>
        /// Sample keep-out specification removed along dimension 0 from per-sample model matrices
        /// such as scores and sample residuals.
        /// </summary>
        private string sampKeepout = string.Empty;
        /// <summary>
        /// Variable keep-out specification removed along dimension 1 from per-variable model
        /// matrices such as loadings, means and weights.
        /// </summary>
        private string varKeepout = string.Empty;
        /// <summary>
        /// Set from the dialog; chooses whether the first model's pretreatment is applied to the
        /// data before prediction.
        /// </summary>
        private bool applyPretreat;

        /// <summary>
        /// Native entry points share one classifier state; Predict treats a nonzero return from
        /// Init as failure and gives up with null.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_Init();
        [DllImport("corenumeric.dll")]
        private static extern void SIMCA_Terminate();
        /// <summary>
        /// Registers one model; Predict calls it once per selected model, passing matrices already
        /// stripped of keep-outs, plus the test-sample count, number of components, validation
        /// method, centering flag and model type (1 for PLS, 0 otherwise).
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_AddModel(TMatrix raw,
                                                TMatrix loadings,
                                                TMatrix means,
                                                TMatrix scores,
                                                TMatrix weights,
                                                TMatrix rotation,
                                                TMatrix valSamp,
                                                TMatrix valVar,
                                                TMatrix calSam,
                                                TMatrix calVar,
                                                TMatrix loadWeight,
                                                uint numtest,
                                                uint optpcs,
                                                uint valmeth,
                                                uint centered,
                                                uint type);

        /// <summary>
        /// Must run after every model has been added and before Predict or any getter.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_Build();
        /// <summary>
        /// Fills pred, allocated by the caller as data rows × models × 6 alpha layers.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_Predict(TMatrix data, TMatrix pred);
        /// <summary>
        /// Fills a matrix with one row per training sample of all models combined and one column
        /// per model.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_GetModelDistances(TMatrix dist);
        /// <summary>
        /// Fills critical leverages (1 × models) and critical F values (6 alpha levels × models).
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_GetCriticalValues(TMatrix levcrit,
                                                            TMatrix fcrit);

        /// <summary>
        /// Fills per-sample distances, allocated as data rows × 3 measures × models.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_GetDistances(TMatrix data);
        /// <summary>
        /// Fills a square models × models matrix.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_GetModModDist(TMatrix mmd);
        /// <summary>
        /// Fills models × variables.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_GetModelPower(TMatrix pow);
        /// <summary>
        /// Fills models × variables × models.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_GetDiscriminationPower(TMatrix disc);
        /// <summary>
        /// Fills one S0 value per model (1 × models).
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int SIMCA_GetS0(TMatrix s0);

        #region IPlugin Members

        public string GetShortName()
        {
            return "SIMCA classification";
        }

        public string GetDescription()
        {
            return "Classify using Soft Independent Modeling of Class Analogy";
        }

        public string GetMenuText()
        {
            // Ampersands mark keyboard access keys in the menu text.
            return "&Classification|&SIMCA...";
        }

        public string GetHintText()
        {
            return "Classify using SIMCA";
        }

        /// <summary>
        /// Only stores the host; initialization never fails.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// No host refresh handling is needed; the plugin keeps no data between calls other than
        /// the dialog fields.
        /// </summary>
        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return Properties.Resources.simca_16;
        }

        #endregion

        #region IPredict Members

        /// <summary>
        /// Nothing is prepared ahead of time, so activation always succeeds.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled, native initialization fails or pretreatment
        /// fails; otherwise it returns a "SIMCA" result holding the membership matrix and
        /// diagnostics.
        /// </summary>
        public IResult Predict(Dictionary<string, string> parameter)
        {
            int nsamp;
            TMatrix[] rawmat;
            TMatrix[] loadmat;
            TMatrix[] meanmat;
            TMatrix[] scomat;
            TMatrix[] weightmat;
            TMatrix[] rotmat;
            TMatrix[] xvalsamp;
            TMatrix[] xcalsamp;
            TMatrix[] xcalvar;
            TMatrix[] xvalvar;
            TMatrix[] loadingweightmat;

            // The using block disposes the dialog on every exit path, including the early returns.
            using (frmClassify dlg = new frmClassify(app))
            {
                DialogResult dialogResult = dlg.ShowDialog();

                if (dialogResult == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    app.SetStatusBarText("Performing classification on data, please wait...");
                    app.Refresh();

                    // Copies dialog options into fields before the dialog is disposed.
                    applyPretreat = dlg.IsPretreatmentApplied;
                    xKeepOut = dlg.XKeepOut;
                    xRange = dlg.XRange;
                    sampKeepout = dlg.SampKeepOut;
                    varKeepout = dlg.VarKeepOut;

                    int ret = SIMCA_Init();

                    if (ret != 0)
                        return null;

                    // Totals the training rows of all models after keep-outs; it later sizes the
                    // training-distance matrix.
                    nsamp = 0;

                    // Parallel arrays indexed by model position, the same index used for dlg.PCs.
                    rawmat = new TMatrix[dlg.Models.Count];
                    loadmat = new TMatrix[dlg.Models.Count];
                    meanmat = new TMatrix[dlg.Models.Count];
                    scomat = new TMatrix[dlg.Models.Count];
                    weightmat = new TMatrix[dlg.Models.Count];
                    rotmat = new TMatrix[dlg.Models.Count];
                    xvalsamp = new TMatrix[dlg.Models.Count];
                    xvalvar = new TMatrix[dlg.Models.Count];
                    xcalvar = new TMatrix[dlg.Models.Count];
                    xcalsamp = new TMatrix[dlg.Models.Count];
                    loadingweightmat = new TMatrix[dlg.Models.Count];

                    for (int i = 0; i < dlg.Models.Count; i++)
                    {
                        IResult m = dlg.Models[i];

                        // Get the matrices
                        IMatrix raw = m.GetMatrix("x"); // x
                        // Removes the training data's own keep-outs; the dialog's sample keep-out
                        // is not applied here.
                        raw = Matrix.GetMatrixWithoutKeepOut(raw);

                        IMatrix loadings = m.GetMatrix("xloadings");
                        // remove kept out variables                            
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            // Variable keep-outs go on dimension 1; the false argument is passed
                            // unchanged to every AddKeepOut call here.
                            loadings.AddKeepOut(varKeepout, 1, false);
                            loadings = loadings.GetMatrixWithoutKeepouts();
                        }

                        IMatrix scores = m.GetMatrix("scores");
                        //remove kept out samples
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            // Scores are per sample, so the sample keep-out is removed along
                            // dimension 0.
                            scores.AddKeepOut(sampKeepout, 0, false);
                            scores = scores.GetMatrixWithoutKeepouts();
                        }

                        IMatrix means = m.GetMatrix("xmeans");

                        //remove kept out variables                            
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            means.AddKeepOut(varKeepout, 1, false);
                            means = means.GetMatrixWithoutKeepouts();
                        }

                        IMatrix weights = m.GetMatrix("xweights");
                        //remove kept out variables                                                    
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            weights.AddKeepOut(varKeepout, 1, false);
                            weights = weights.GetMatrixWithoutKeepouts();
                        }

                        // Validation residuals per sample, trimmed by the sample keep-out like the
                        // scores.
                        IMatrix resvalsamp = m.GetMatrix("resxvalsamp");
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            resvalsamp.AddKeepOut(sampKeepout, 0, false);
                            resvalsamp = resvalsamp.GetMatrixWithoutKeepouts();
                        }

                        IMatrix resvalvar = m.GetMatrix("resxvalvar");
                        //remove kept out variables                            
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            resvalvar.AddKeepOut(varKeepout, 1, false);
                            resvalvar = resvalvar.GetMatrixWithoutKeepouts();
                        }

                        IMatrix rescalsamp = m.GetMatrix("resxcalsamp");
                        //remove kept out samples
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            rescalsamp.AddKeepOut(sampKeepout, 0, false);
                            rescalsamp = rescalsamp.GetMatrixWithoutKeepouts();
                        }

                        IMatrix rescalvar = m.GetMatrix("resxcalvar");
                        //remove kept out variables                            
                        if (m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                        {
                            rescalvar.AddKeepOut(varKeepout, 1, false);
                            rescalvar = rescalvar.GetMatrixWithoutKeepouts();
                        }

                        // Get the parameters of the model                        
                        int center = Convert.ToInt32(m.GetMetadata("center"));

                        // Number of PCs is taken from the dialog                        
                        int numpc = dlg.PCs[i];

                        // Check modeltype
                        uint mod = 0;
                        // Only the exact lowercase value "pls" selects type 1; every other model
                        // type is passed as 0.
                        if (m.GetMetadata("modeltype").Equals("pls"))
                            mod = 1;

                        // Transform them into TMatrix
                        rawmat[i] = Matrix.ConvertIMatrixToTMatrix(raw);
                        loadmat[i] = Matrix.ConvertIMatrixToTMatrix(loadings);
                        meanmat[i] = Matrix.ConvertIMatrixToTMatrix(means);
                        scomat[i] = Matrix.ConvertIMatrixToTMatrix(scores);
                        weightmat[i] = Matrix.ConvertIMatrixToTMatrix(weights);
                        // Empty placeholders so non-PLS models still pass a matrix for rotation
                        // and loading weights.
                        rotmat[i] = new TMatrix();
                        loadingweightmat[i] = new TMatrix();

                        if (mod == 1)
                        {
                            // Rotation is not trimmed by the variable keep-out, unlike the loading
                            // weights below.
                            IMatrix rotation = m.GetMatrix("rotation");
                            rotmat[i] = Matrix.ConvertIMatrixToTMatrix(rotation);
                            var loadingweights = m.GetMatrix("loadingweights");
                            //remove kept out variables
                            if (loadingweights != null && m.GetMetadata("unsfile") != null && m.GetMetadata("unsfile").CompareTo("true") == 0)
                            {
                                loadingweights.AddKeepOut(varKeepout, 1, false);
                                loadingweights = loadingweights.GetMatrixWithoutKeepouts();
                            }

                            // Replaces the empty placeholder only for PLS models.
                            loadingweightmat[i] = Matrix.ConvertIMatrixToTMatrix(loadingweights);                            
                        }

                        xvalsamp[i] = Matrix.ConvertIMatrixToTMatrix(resvalsamp);
                        xcalsamp[i] = Matrix.ConvertIMatrixToTMatrix(rescalsamp);
                        xcalvar[i] = Matrix.ConvertIMatrixToTMatrix(rescalvar);
                        xvalvar[i] = Matrix.ConvertIMatrixToTMatrix(resvalvar);

                        // Validation method code; a missing entry gives 0.
                        int val = Convert.ToInt32(m.GetMetadata("validation"));

                        // samples in the classification matrix
                        int nsam = rawmat[i].NumRows;

                        // For validation method 2, use the test sample count
                        if (val == 2)
                        {
                            IMatrix testmat = m.GetMatrix("xtest");
                            testmat = Matrix.GetMatrixWithoutKeepOut(testmat);

                            if (testmat != null)
                                nsam = (int)testmat.GetSize(0, true);
                        }

                        SIMCA_AddModel(rawmat[i],
                                        loadmat[i],
                                        meanmat[i],
                                        scomat[i], weightmat[i], rotmat[i], xvalsamp[i], xvalvar[i], xcalsamp[i], xcalvar[i], loadingweightmat[i],
                                        (uint)nsam,
                                        (uint)numpc,
                                        (uint)val,
                                        (uint)center,
                                        mod);

                        // Counts training rows, not test rows, e.g. models of 30 and 25 rows give
                        // nsamp 55.
                        nsamp += rawmat[i].NumRows;
                    }

                    // All models are registered, so the classifier can be finalized before
                    // prediction.
                    SIMCA_Build();

                    // If pretreatment selected in the plugin, apply regardless of actual data
                    IMatrix predMat = dlg.SelectedMatrix.Clone();

                    if (applyPretreat)
                    {
                        Dictionary<string, string> par = new Dictionary<string, string>();
                        // Pretreatment settings come only from the first model; keys starting with
                        // the three prefixes are matched case-insensitively.
                        Dictionary<string, string> meta = dlg.Models[0].GetAllMetadata();
                        foreach (var md in meta.Keys)
                        {
                            if (md.StartsWith("numpretreat", StringComparison.CurrentCultureIgnoreCase) ||
                                md.StartsWith("pretreatment", StringComparison.CurrentCultureIgnoreCase) ||
                                md.StartsWith("pretreatregistered", StringComparison.CurrentCultureIgnoreCase))
                                par.Add(md, meta[md]);
                        }

                        var pretreated = dlg.SelectedMatrix.ApplyPretreatment(par, app);

                        // The pretreated matrix is the item of the returned result's root node.
                        predMat = pretreated != null ? pretreated.GetRootNode().Item as IMatrix : null;

                        // A missing matrix or one marked "warnings" counts as failure.
                        if (predMat == null || predMat.GetMetadata("type") == "warnings")
                        {
                            app.SetStatusBarTextBlink("Failed to apply autopretreatment");
                            return null;
                        }
                    }

                    // Range only to this dialog, not as prediction option
                    if (applyPretreat)
                    {
                        // In this branch the keep-out is only recorded on the matrix and is not
                        // stripped; the column range is then applied.
                        if (xKeepOut != string.Empty)
                            predMat.AddKeepOut(xKeepOut, 1, false);

                        if (xRange != string.Empty)
                        {
                            MatrixColumnRange rge = new MatrixColumnRange();
                            rge.Range = xRange;
                            rge.Matrix = predMat;
                            predMat = rge.GetAsMatrix();
                        }
                    }
                    else
                    {
                        // Without pretreatment the keep-out columns are removed, and xRange is not
                        // used.
                        if (xKeepOut != string.Empty)
                        {
                            predMat.AddKeepOut(xKeepOut, 1, false);
                            predMat = Matrix.GetMatrixWithoutKeepOut(predMat);
                        }
                    }


                    // Transform the prediction matrix into TMatrix
                    TMatrix PredMat = Matrix.ConvertIMatrixToTMatrix(predMat);

                    // Allocate result matrix of TMatrix type, one layer per alpha level
                    TMatrix result = Matrix.AllocateTMatrix(PredMat.NumRows, dlg.Models.Count, 6);

                    SIMCA_Predict(PredMat, result);

                    Result r = new Result("SIMCA");

                    // Add raw matrix                                                
                    Node rawData = new Node("Raw data");
                    rawData.Item = null;
                    // An untouched clone of the selected data is stored as the raw-data node; its
                    // row headers also label the result matrices.
                    IMatrix sel = dlg.SelectedMatrix.Clone();
                    sel.SetName("X", "x");
                    sel.SetEditable(false);
                    Node rawDataMat = new Node(sel);
                    rawData.AddChildNode(rawDataMat);
                    r.AddChildNode(r.GetRootNode(), rawData);

                    // Add results                    
                    Node res = new Node("Results");
                    res.Item = null;
                    r.AddChildNode(r.GetRootNode(), res);

                    // prediction matrix
                    IMatrix final = Matrix.ConvertTMatrixToIMatrix(result, true);
                    // Model names for dimension 1 are set later, once the model loop has collected
                    // them.
                    final.SetName("Class membership", "membership");
                    final.SetEditable(false);

                    // Only columns were removed from the classified data, so its rows line up with
                    // the selected matrix's row headers.
                    Matrix.CopyRowHeaders(sel, final);
                    final.SetHeaderCount(1, 1);
                    final.SetHeaderCount(2, 1);
                    final.SetLayerName("Alpha");

                    string[] alphs = { "Alpha 0.001", "Alpha 0.005", "Alpha 0.01", "Alpha 0.05", "Alpha 0.10", "Alpha 0.25" };
                    final.SetHeaders(2, 0, alphs);

                    Node n1 = new Node(final);
                    r.AddChildNode(res, n1);

                    // model distance matrix                    
                    TMatrix modal = Matrix.AllocateTMatrix(nsamp, dlg.Models.Count);

                    SIMCA_GetModelDistances(modal);
                    IMatrix mdm = Matrix.ConvertTMatrixToIMatrix(modal);
                    mdm.SetEditable(false);
                    mdm.SetName("Training sample distances", "TrainDist");

                    string[] modnames = new string[dlg.Models.Count];
                    List<string> rownames = new List<string>();

                    string modelsUsed = "SIMCA classification" + Environment.NewLine + "Models used:";
                    // Row ranges are 1-based and contiguous, e.g. models of 30 and 25 rows get
                    // "1-30" and "31-55".
                    long offset = 1;
                    for (int i = 0; i < dlg.Models.Count; i++)
                    {
                        var n = dlg.Models[i];
                        IMatrix nm = Matrix.GetMatrixWithoutKeepOut(n.GetMatrix("x"));

                        // Empty names keep the header count equal to the row count when a model
                        // has no row headers.
                        if (nm.GetHeaderCount(0) > 0)
                        {
                            object[] head = nm.GetHeaders(0, 0);
                            for (int k = 0; k < nm.GetSize(0); k++)
                                rownames.Add((string)head[k]);
                        }
                        else
                        {
                            for (int k = 0; k < nm.GetSize(0); k++)
                            {
                                rownames.Add("");
                            }
                        }

                        // Counts rows of the model's x after keep-outs, matching how nsamp
                        // counted rows, so row ranges agree with the matrix.
                        long nsam = nm.GetSize(0);
                        mdm.CreateRowRange(n.GetName(), offset + "-" + Convert.ToString(offset + nsam - 1));
                        offset += nsam;
                        modnames[i] = n.GetName();
                        // Builds the model list stored later as the result's "origin" metadata.
                        modelsUsed = modelsUsed + Environment.NewLine + "* " + n.GetName();
                    }

                    string[] smodnames = new string[rownames.Count];
                    rownames.CopyTo(smodnames);
                    mdm.SetHeaderCount(0, 1);
                    mdm.SetHeaders(0, 0, smodnames);

                    mdm.SetHeaderCount(1, 1);
                    mdm.SetHeaders(1, 0, modnames);
                    Node n2 = new Node(mdm);
                    r.AddChildNode(res, n2);

                    // The membership matrix columns are the models, named now that the names are
                    // known.
                    final.SetHeaders(1, 0, modnames);

                    // S0
                    TMatrix m0 = Matrix.AllocateTMatrix(1, dlg.Models.Count);
                    SIMCA_GetS0(m0);
                    IMatrix fm0 = Matrix.ConvertTMatrixToIMatrix(m0);
                    fm0.SetName("S0", "S0");
                    fm0.SetHeaders(1, 0, modnames);
                    Node n0 = new Node(fm0);
                    r.AddChildNode(res, n0);

                    // sample distances                    
                    TMatrix sample = Matrix.AllocateTMatrix(predMat.GetSize(0), 3, dlg.Models.Count);
                    SIMCA_GetDistances(sample);

                    IMatrix sm = Matrix.ConvertTMatrixToIMatrix(sample, true);
                    string[] dtype = { "Si", "Si/S0", "Leverage" };
                    sm.SetHeaderCount(1, 1);
                    sm.SetHeaders(1, 0, dtype);
                    Matrix.CopyRowHeaders(sel, sm);
                    sm.SetName("Sample distances", "SampDist");
                    sm.SetEditable(false);
                    sm.SetHeaders(2, 0, modnames);

                    Node n3 = new Node(sm);
                    r.AddChildNode(res, n3);

                    // discr power
                    TMatrix tdp = Matrix.AllocateTMatrix(dlg.Models.Count, predMat.GetSize(1), dlg.Models.Count);
                    SIMCA_GetDiscriminationPower(tdp);
                    IMatrix fdp = Matrix.ConvertTMatrixToIMatrix(tdp, true);
                    fdp.SetName("Discrimination power", "discrpower");

                    // Variable headers come from the selected matrix, which assumes its columns
                    // match the models' variables.
                    Matrix.CopyColumnHeaders(sel, fdp);
                    fdp.SetHeaderCount(0, 1);
                    fdp.SetHeaders(0, 0, modnames);

                    fdp.SetEditable(false);
                    fdp.SetHeaders(2, 0, modnames);

                    Node n8 = new Node(fdp);
                    r.AddChildNode(res, n8);

                    // model power                    
                    TMatrix tmp = Matrix.AllocateTMatrix(dlg.Models.Count, predMat.GetSize(1));
                    SIMCA_GetModelPower(tmp);
                    IMatrix pow = Matrix.ConvertTMatrixToIMatrix(tmp);
                    pow.SetName("Model power", "modpower");
                    Matrix.CopyColumnHeaders(sel, pow);
                    pow.SetHeaderCount(0, 1);
                    pow.SetHeaders(0, 0, modnames);
                    pow.SetEditable(false);

                    Node n7 = new Node(pow);
                    r.AddChildNode(res, n7);

                    // model mod distance
                    TMatrix tmm = Matrix.AllocateTMatrix(dlg.Models.Count, dlg.Models.Count);
                    SIMCA_GetModModDist(tmm);
                    IMatrix mmd = Matrix.ConvertTMatrixToIMatrix(tmm);
                    mmd.SetName("Distance between models", "modeldistance");
                    mmd.SetHeaderCount(0, 1);
                    mmd.SetHeaderCount(1, 1);
                    mmd.SetHeaders(0, 0, modnames);
                    mmd.SetHeaders(1, 0, modnames);
                    mmd.SetEditable(false);
                    Node n6 = new Node(mmd);
                    r.AddChildNode(res, n6);

                    // critical values
                    TMatrix lev = Matrix.AllocateTMatrix(1, dlg.Models.Count);
                    // Six rows, in the same alpha order as the membership layers (0.1% up to 25%).
                    TMatrix ftab = Matrix.AllocateTMatrix(6, dlg.Models.Count);

                    SIMCA_GetCriticalValues(lev, ftab);

                    IMatrix mlev = Matrix.ConvertTMatrixToIMatrix(lev);
                    IMatrix mfc = Matrix.ConvertTMatrixToIMatrix(ftab);

                    mlev.SetName("Critical leverages", "CritLev");

                    mlev.SetHeaderCount(1, 1);
                    mlev.SetHeaders(1, 0, modnames);
                    mlev.SetEditable(false);

                    Node n5 = new Node(mlev);
                    r.AddChildNode(res, n5);

                    string[] salpha = { "0.1%", "0.5%", "1%", "5%", "10%", "25%" };
                    mfc.SetName("Critical F values", "CritF");
                    mfc.SetHeaderCount(0, 1);
                    mfc.SetHeaders(0, 0, salpha);
                    mfc.SetHeaderCount(1, 1);
                    mfc.SetHeaders(1, 0, modnames);
                    mfc.SetEditable(false);

                    Node n4 = new Node(mfc);
                    r.AddChildNode(res, n4);

                    // set result metadata
                    r.SetMetadata("modeltype", "classification");
                    r.SetMetadata("creator", GetType().FullName);
                    r.SetMetadata("viewer", "classificationviewer");
                    r.SetMetadata("origin", modelsUsed);

                    // Releases the native state after every getter has run; another Predict call
                    // starts again with Init.
                    SIMCA_Terminate();

                    app.SetStatusBarText("Performing classification on data, please wait...");
                    app.Refresh();
                    // Records the classification in the host's audit log.
                    app.Audit("Performed Classification on data");
                    return r;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the integer codes in column 0 with text labels and marks the matrix as
        /// categorical; Convert.ToInt32 rounds each stored value, and a code with no entry in
        /// labels throws a KeyNotFoundException.
        /// </summary>
        private void MakeIntoCategory(IMatrix mat, Dictionary<int, string> labels)
        {
            mat.SetDataType(DataType.Category);
            for (long i = 0; i < mat.GetSize(0); i++)
            {
                int ind = Convert.ToInt32(mat.GetElement(new long[] { i, 0 }));
                mat.SetElement(labels[ind], new long[] { i, 0 });
            }
        }

        #endregion
    }
}
