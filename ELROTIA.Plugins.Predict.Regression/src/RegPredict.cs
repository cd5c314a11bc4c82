/*
 * Predicts response values for new samples from a stored regression model. Matrices are prepared
 * in managed code and handed to native routines in corenumeric.dll. Predict shows the frmPredict
 * dialog and copies its pretreatment, keep-out and range settings into instance fields. It then
 * sends dialog.Method 0 to the coefficient-based regpredict overload and any other value to the
 * model-matrix overload. Both overloads reshape X and Y, trim model matrices by the model's own
 * keep-outs when the model's "unsfile" metadata is "true", call PRED_Init before computing, and
 * build a Result tree with a "Raw data" node and an "Outputs" node.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Predict
{
    /// <summary>
    /// Predict::
    /// Making predictions, PCR, MLR or PLS1
    /// </summary>
    public class RegPredict : IPlugin, IPredict
    {
        /// <summary>
        /// Set from the dialog on every Predict call. When true, both overloads apply the model's
        /// pretreatment metadata to X, only mark keep-outs, and apply column ranges. When false,
        /// keep-outs are removed from the matrices and the ranges are not used.
        /// </summary>
        private bool applyPretreat = false;
        /// <summary>
        /// Copied from the dialog in Predict. The model-matrix overload has parameters of the same
        /// meaning, and Predict passes them the same dialog values.
        /// </summary>
        private bool inlier = false;
        private bool mahaldist = false;

        /// <summary>
        /// Native entry points. Callers here test the int return of PRED_Init, PRED_BPredict and
        /// PRED_Predict, treating 0 as success. Output TMatrix buffers are allocated in managed
        /// code with the expected size before each call.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_Init();

        [DllImport("corenumeric.dll")]
        static extern int PRED_Terminate();

        /// <summary>
        /// Used only by the coefficient overload. YPred and tHotel are allocated by the caller and
        /// read after the call as the predictions and Hotelling's T². The centre flag and component
        /// count are cast from int to uint at the call site.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_BPredict(
            TMatrix SampX,
            TMatrix B,
            TMatrix mean,
            TMatrix Ypred,
            TMatrix tloads,
            TMatrix tScores,
            TMatrix tHotel,
            uint center,
            uint usecomp);

        /// <summary>
        /// Used by the model-matrix overload. The PRED_Get* functions below take only an output
        /// buffer, and this class calls them only after this function has returned 0 in the same
        /// run.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_Predict(
            TMatrix X,
            TMatrix Y,
            int center,
            int usepcs,
            TMatrix XWgts,
            TMatrix YWgts,
            TMatrix XMean,
            TMatrix YMean,
            TMatrix Loadingwts,
            TMatrix Loadings,
            TMatrix YLoadings,
            TMatrix Scores,
            TMatrix ResYValVar,
            TMatrix ResYValTot);

        /// <summary>
        /// Each getter receives a buffer that the caller has already sized, for example samples × Y
        /// variables × components for predicted Y and deviation.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_GetYPredicted(TMatrix ypred);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetYDeviation(TMatrix ydev);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetYPredictedWgts(TMatrix ypredwgts);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetScores(TMatrix scores);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetSampleLeverage(TMatrix mat);

        [DllImport("corenumeric.dll")]
        static extern int PRED_Residuals(TMatrix res);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetValidationSampleResiduals(TMatrix res);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetTotalResiduals(TMatrix res);

        /// <summary>
        /// Called only when neither inlier nor Mahalanobis output is requested. In that case it
        /// fills the T² buffer from the new X, the loading weights, the model scores and the new
        /// scores.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_GetHotellingTSquare(
            TMatrix X,
            TMatrix Loadings,
            TMatrix Scores,
            TMatrix XMean,
            int center,
            int usepcs,
            TMatrix predScores,
            TMatrix tSquare);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetExtraValidation(TMatrix Extraval);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetLeverage(
            TMatrix X, 
            TMatrix XNew, 
            TMatrix mat);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetDeviation(
            TMatrix ycaltot,
            TMatrix ydev);

        /// <summary>
        /// The last argument is passed as 1 whenever inlier or Mahalanobis output is requested. Its
        /// results are later read through PRED_GetHotellingT2, PRED_GetMahaDist and
        /// PRED_GetInlierLimit.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_ComputeInliers(
            TMatrix modScores,
            TMatrix reslev,
            TMatrix modHT2lim,
            int comps,
            int inlier);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetMahaDist(TMatrix mat);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetInlierLimit(TMatrix mat);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetHotellingT2(TMatrix mat);

        /// <summary>
        /// Used by the MLR path only when a reference Y is given. It writes into a buffer of 1 × 9
        /// × Y variables, matching the nine diagnostic headers set later.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_GetExtraVal(TMatrix Y, TMatrix YPred, TMatrix extraval);

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetRSquare(TMatrix mat);

        /// <summary>
        /// Both functions work in place: the same buffer that is passed in is converted back
        /// afterwards (see ResToExplVar and ResToExplSam).
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int restoexplvar(TMatrix matrix);

        [DllImport("corenumeric.dll")]
        static extern int restoexplsam(TMatrix matrix);

        [DllImport("corenumeric.dll")]
        static extern int calculateHotellingT2Limits(
            uint numSams,
            uint numPCs,
            TMatrix limits);

        /// <summary>
        /// The model-matrix overload calls PRED_ComputeWarnings first. It then uses
        /// PRED_NumWarnings to size a rows × 6 buffer for PRED_GetWarnings.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int PRED_NumWarnings();

        [DllImport("corenumeric.dll")]
        static extern int PRED_GetWarnings(TMatrix warnings);

        [DllImport("corenumeric.dll")]
        static extern int PRED_ComputeWarnings(
            TMatrix qressam,
            TMatrix resxvalvar);

        /// <summary>
        /// Host application, set by Initialize. Predict uses it for the dialog, status bar, refresh
        /// and audit, and the overloads pass it to pretreatment, so Initialize must run before
        /// Predict.
        /// </summary>
        private IApplication app;

        public RegPredict()
        {
        }

        /// <summary>
        /// GetShortname returns the Short Name to be used in menus.
        /// </summary>
        /// <returns></returns>
        public string GetShortName()
        {
            return "Prediction using regression model";
        }

        /// <summary>
        /// GetDescription returns the Description to be used.
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {
            return "Predicts response variables for a new set of samples using a PCR, PLS or MLR regression model";
        }

        /// <summary>
        /// GetMenuText returns the specified menu.
        /// </summary>
        /// <returns></returns>
        public string GetMenuText()
        {
            // In Windows Forms menu text the ampersand marks the following letter as the access
            // key, so "R" becomes the mnemonic.
            return "&Regression...";
        }

        public string GetHintText()
        {
            return "Make predictions on a sample using a regression model";
        }

        /// <summary>
        /// Initialize takes a reference to the Unscrambler GUI object as parameter.
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        public bool Initialize(IApplication app)
        {
            // Always succeeds. Only the reference is stored; nothing else is set up until Predict
            // runs.
            this.app = app;
            return true;
        }

        /// <summary>
        /// Refresh - Reinitializes whatever has to be reinitialized.
        /// </summary>
        /// <param name="type"></param>
        public void Refresh(Dictionary<string, string> type)
        {

        }

        /// <summary>
        /// Terminate releases allocated memory etc.
        /// </summary>
        public void Terminate()
        {
        }

        /// <summary>
        /// GetVersion returns the current version.
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// GetIcon returns the bitmap icon as an Image object.
        /// </summary>
        /// <returns></returns>
        public Image GetIcon()
        {
            return global::ELROTIA.Plugins.Predict.Properties.Resources.prediction_16;
        }

        /// <summary>
        /// Activate
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool Activate(Dictionary<string, string> parameter)
        {
            // Returns true regardless of the parameter contents, which are not read.
            return true;
        }

        /// <summary>
        /// Predicts.
        /// </summary>
        /// <returns></returns>
        public IResult Predict(Dictionary<string, string> parameter)
        {
            IResult result;

            // The using block disposes the dialog once its values have been read, whichever branch
            // is taken.
            using (frmPredict dialog = new frmPredict(app))
            {
                // A "creator" entry equal to this type's full name is what Predict writes into its
                // own results. Such a parameter opens the dialog in recalculation mode with that
                // metadata. The parameter dictionary itself must not be null, because ContainsKey
                // is called on it.
                if (parameter.ContainsKey("creator") && parameter["creator"] != null  && parameter["creator"].Equals(this.GetType().FullName))
                {
                    dialog.RecalcMode = true;
                    dialog.recalculateMetadata = parameter;
                }

                // Show the dialog box.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The wait cursor and status text are set before the work starts, so they show
                    // during the native calls.
                    Cursor.Current = Cursors.WaitCursor;
                    app.SetStatusBarText("Performing prediction on data, please wait...");
                    app.Refresh();

                    // Use the Predict regression function.
                    IResult res = null;
                    // These fields must be assigned before either overload is called, because both
                    // overloads read the keep-out and range strings from the fields rather than
                    // from parameters.
                    inlier = dialog.Inlier;
                    mahaldist = dialog.Mahadist;
                    applyPretreat = dialog.IsPretreatmentApplied;
                    xKeepOut = dialog.XKeepOut;
                    xRange = dialog.XRange;
                    yKeepOut = dialog.YKeepOut;
                    yRange = dialog.YRange;
                    modelkeepout = dialog.modelXkeepout;
                    
                    
                    // Method 0 sends coefficients, means, loadings and scores from the dialog to
                    // the coefficient overload. The target is passed through Clone(), and the
                    // overload then adds keep-outs and ranges to the matrix it receives.
                    if(dialog.Method == 0)
                    {
                        res = regpredict(dialog.Model,
                            dialog.Beta,
                            dialog.Means,
                            dialog.Target.Clone(),
                            dialog.YMatrix,
                            dialog.Loads,
                            dialog.Scores,
                            dialog.MeanCenter,
                            dialog.NumComps,
                            dialog.unscModelSampKeepout,
                            dialog.unscModelVarKeepout,
                            dialog.unscModelYVarKeepout);
                    }
                    else
                    {
                        // Any other method reads the model's stored matrices inside the overload.
                        // For a model whose "modeltype" is "mlr" this overload returns null, so no
                        // result is produced.
                        res = regpredict(dialog.Model,
                            dialog.Target.Clone(),
                            dialog.YMatrix,
                            dialog.WarningLimits,
                            dialog.NumComps,
                            dialog.Inlier,
                            dialog.Mahadist,
                            dialog.unscModelSampKeepout,
                            dialog.unscModelVarKeepout,
                            dialog.unscModelYVarKeepout);
                    }
                    // Only a non-null result gets metadata and an audit entry. The "creator" value
                    // written here is what the check at the top of Predict later matches to enter
                    // recalculation mode.
                    if (res != null)
                    {
                        app.SetStatusBarText("Performing prediction on data, please wait...");
                        app.Refresh();
                        res.SetMetadata("creator", this.GetType().FullName);
                        res.SetMetadata("usedmodel", dialog.Model.GetInternalName());
                        res.SetMetadata("usedmodeltype", dialog.UsedModelType);
                        res.SetMetadata("method", dialog.Method.ToString());
                        res.SetMetadata("components", dialog.NumComps.ToString());
                        res.SetMetadata("yreference", dialog.YReference.ToString());
                        res.SetMetadata("inlier", dialog.Inlier.ToString());
                        res.SetMetadata("mahaldist", dialog.Mahadist.ToString());
                        app.Audit("Performed Prediction");
                    }
                    // A cancelled dialog and a failed prediction both reach the caller as null.
                    result = res;
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a prediction based according to the multiply linear regression variant
        /// </summary>
        /// <param name="beta">Contains the regression coeffecients. The matrix size (ncomp,1,nY)</param>
        /// <param name="means">Contains the mean values of the variables for the regression model</param>
        /// <param name="X">The target to be predicted itself. Size: 1 x nvariables</param>
        /// <param name="loads">Does not contain any information at all for MLR but is needed due to the implementetion</param>
        /// <param name="scores">Does not contain any information at all for MLR but is needed due to the implementetion</param>
        /// <param name="center">Boolean value TRUE if the uses has selected a mean centered model or FALSE for an uncentered</param>
        /// <param name="numpc">Does not contain any information at all for MLR but is needed due to the implementetion</param>
        /// <returns>Result object with a matrix which holds the predictions</returns>
        private IResult regpredict(IResult model, 
            IMatrix beta, 
            IMatrix means, 
            IMatrix X, 
            IMatrix Y, 
            IMatrix loads, 
            IMatrix scores, 
            int center, 
            int numpc,
            string unscModelSampKeepout,
            string unscModelVarKeepout,
            string unscModelYVarKeepout)
        {
            // Collects every model metadata key that starts with "numpretreat", "pretreatment" or
            // "pretreatregistered", case-insensitively under the current culture. A key such as
            // "Pretreatment2" matches, while "center" does not. Add cannot meet a duplicate here,
            // because the keys come from one dictionary.
            if (applyPretreat)
            {
                Dictionary<string, string> pretreatments = new Dictionary<string, string>();
                Dictionary<string, string> allMetaData = model.GetAllMetadata();
                foreach (string key in allMetaData.Keys)
                {
                    if (key.StartsWith("numpretreat", StringComparison.CurrentCultureIgnoreCase)
                        || key.StartsWith("pretreatment", StringComparison.CurrentCultureIgnoreCase)
                        || key.StartsWith("pretreatregistered", StringComparison.CurrentCultureIgnoreCase)
                        
                        )
                    {
                        pretreatments.Add(key,allMetaData[key]);
                    }
                }
                // If the pretreatment gives no result or no matrix at its root, X becomes null and
                // the check below stops the prediction.
                IResult applyResult = X.ApplyPretreatment(pretreatments, app);
                X = applyResult != null ? applyResult.GetRootNode().Item as IMatrix : null;
                // A result whose matrix carries "type" metadata "warnings" is treated like a
                // failure: the status bar blinks and null is returned before any native call.
                if ((X == null) || (X.GetMetadata("type") == "warnings") )
                {
                    app.SetStatusBarTextBlink("Failed to apply autopretreatment");
                    return null;
                }
            }
            // With pretreatment applied, keep-outs are only marked on the matrix, which keeps its
            // full size. The column ranges then select the columns through MatrixColumnRange.
            // Dimension 1 is the column dimension, as the variable keep-outs elsewhere in this
            // class use it.
            if (applyPretreat)
            {
                if (xKeepOut != string.Empty)
                    X.AddKeepOut(xKeepOut, 1,false);
                if (xRange != string.Empty)
                {
                    MatrixColumnRange columnRange = new MatrixColumnRange();
                    // Assuming no leading delimiter which can't be sure of
                    columnRange.Range = xRange;
                    columnRange.Matrix = X;
                    X = columnRange.GetAsMatrix(true);
                }

                // Y is null when no reference response is given. Every step that touches Y tests
                // for that.
                if (Y!=null && yKeepOut != string.Empty)
                    Y.AddKeepOut(yKeepOut, 1,false);
                if (Y != null && yRange != string.Empty)
                {
                    MatrixColumnRange columnRange = new MatrixColumnRange();
                    // Assuming no leading delimiter which can't be sure of
                    columnRange.Range = yRange;
                    columnRange.Matrix = Y;
                    Y = columnRange.GetAsMatrix(true);
                }
            }
            else
            {
                // Without pretreatment, the keep-outs are marked and then GetMatrixWithoutKeepOut
                // builds a matrix without those columns. The xRange and yRange strings are not
                // applied on this path.
                if (xKeepOut != string.Empty)
                {
                    X.AddKeepOut(xKeepOut, 1,false);
                    X = Matrix.GetMatrixWithoutKeepOut(X);
                }
                if (Y != null && yKeepOut != string.Empty)
                {
                    Y.AddKeepOut(yKeepOut, 1,false);
                    Y = Matrix.GetMatrixWithoutKeepOut(Y);
                }
            }

            // Do the actual regression
            int retcode = 0;
            // X is converted only after its keep-outs and ranges are handled, so the native code
            // sees the reduced variable set.
            TMatrix tX = Matrix.ConvertIMatrixToTMatrix(X);
            // For models flagged "unsfile", beta is trimmed to match the trimmed means and
            // loadings. Each variable keep-out index is shifted by one to form beta's row
            // keep-out, so variables [2,5] remove beta rows [3,6], and row 0 is never removed by
            // this step. The Y-variable keep-out then removes beta columns.
            if (beta != null && model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                List<int> varKeepOut = RangeParserControl.GetList(unscModelVarKeepout);
                List<int> betaRows = new List<int>();
                for (int i = 0; i < varKeepOut.Count; i++)
                {
                    betaRows.Add(varKeepOut[i] + 1);
                }
                string betaKeepOut = RangeParserControl.GetRangeString(betaRows);
                beta.AddKeepOut(betaKeepOut, 0, false);
                beta.AddKeepOut(unscModelYVarKeepout, 1, false);
                beta = Matrix.GetMatrixWithoutKeepOut(beta);
            }
            TMatrix B = Matrix.ConvertIMatrixToTMatrix(beta);
            // Means lose the same variable columns, so their length matches the reduced X used
            // above.
            if (means != null && model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                means.AddKeepOut(unscModelVarKeepout, 1, false);
                means = means.GetMatrixWithoutKeepouts();
            }
            TMatrix Means = Matrix.ConvertIMatrixToTMatrix(means);
            // YPred has X's rows × beta's second dimension (after trimming) × 1 layer. For
            // example, 10 samples and 3 beta columns give 10 × 3 × 1.
            TMatrix YPred = Matrix.AllocateTMatrix(X.GetSize(0), beta.GetSize(1), 1);
            // Scores are indexed by model sample, so the sample keep-out removes rows (dimension
            // 0) rather than columns.
            if (scores != null && model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                scores.AddKeepOut(unscModelSampKeepout, 0, false);
                scores = scores.GetMatrixWithoutKeepouts();
            }
            TMatrix tScores = Matrix.ConvertIMatrixToTMatrix(scores);
            // extraval stays null unless the model is MLR and Y is present. The diagnostics block
            // further down depends on the same condition.
            TMatrix extraval = null;
            // When no loadings are given, an empty TMatrix is still passed to PRED_BPredict in
            // that position.
            TMatrix tLoads = new TMatrix();
            if (loads != null)
            {
                if (model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
                {
                    loads.AddKeepOut(unscModelVarKeepout, 1, false);
                    loads = loads.GetMatrixWithoutKeepouts();
                }
                tLoads = Matrix.ConvertIMatrixToTMatrix(loads);
            }
            // Hotelling's T² buffer has X's rows × beta's third dimension.
            TMatrix HotT2 = Matrix.AllocateTMatrix(X.GetSize(0), beta.GetSize(2));

            // If PRED_Init fails, null is returned at once, with no status text and no result.
            retcode = PRED_Init();
            IResult re = null;
            // Only the PRED_BPredict call is timed. The elapsed time is written into the "origin"
            // description.
            DateTime starttime = DateTime.Now;
            if (retcode == 0)
            {
                retcode = PRED_BPredict(tX, B, Means, YPred, tLoads, tScores, HotT2, (uint)center, (uint)numpc);
            }
            else
            {
                return null;
            }
            DateTime endtime = DateTime.Now;
            if (retcode == 0)
            {
                re = new Result("Predict");
                re.SetMetadata("modeltype", "prediction");
                re.SetMetadata("center", Convert.ToString(center));
                // The root node's item is the result itself. "Raw data" holds X after keep-outs,
                // ranges or pretreatment, plus Y when present.
                re.GetRootNode().Item = re;
                Node inpnode = new Node { Name = "Raw data", Item = null, Children = new List<Node>() };
                re.AddChildNode(re.GetRootNode(), inpnode);
                // iLocX also supplies the row headers for the leverage output in the MLR block
                // below.
                IMatrix iLocX = X.Clone();
                iLocX.SetName("X", "x");
                Node outnode = new Node(iLocX.Clone(true));
                inpnode.Children.Add(outnode);
                if (Y != null)
                {
                    IMatrix iLocY = Y.Clone();
                    iLocY.SetName("Y", "y");
                    outnode = new Node(iLocY.Clone(true));
                    inpnode.Children.Add(outnode);
                }
                Node os = new Node { Name = "Outputs", Item = null, Children = new List<Node>() };
                // A string comparison against "mlr" returns nonzero when "modeltype" is missing,
                // so such a model is handled as non-MLR in every branch that tests it.
                if (String.Compare(model.GetMetadata("modeltype"), "mlr") == 0 && Y != null)
                {
                    TMatrix by = Matrix.ConvertIMatrixToTMatrix(Y);
                    extraval = Matrix.AllocateTMatrix(1, 9, Y.GetSize(1));
                    PRED_GetExtraVal(by, YPred, extraval);
                }
                // The Outputs node is attached before its children are added. Later additions
                // still appear because the node's Children list is the same object.
                re.AddChildNode(re.GetRootNode(), os);
                IMatrix iYPred;
                if (String.Compare(model.GetMetadata("modeltype"), "mlr") == 0)
                {
                    iYPred = Matrix.ConvertTMatrixToIMatrix(YPred, true);
                }
                else
                {
                    iYPred = Matrix.ConvertTMatrixToIMatrix(YPred, true);
                }
                iYPred.SetName("Y Predicted", "ypredicted");
                // Predictions take their sample names from X and their column names from the
                // trimmed beta.
                Matrix.CopyRowHeaders(X, iYPred);
                Matrix.CopyColumnHeaders(beta, iYPred);
                iYPred.SetEditable(false);
                outnode = new Node(iYPred.Clone(true));
                os.Children.Add(outnode);
                // Hotelling's T² is published only when loadings were supplied. Its column headers
                // come from the scores matrix.
                if (loads != null)
                {
                    IMatrix iHotTsq = Matrix.ConvertTMatrixToIMatrix(HotT2);
                    iHotTsq.SetName("Hotelling's T²", "hotellingt2");
                    iHotTsq.SetEditable(false);
                    Matrix.CopyRowHeaders(X, iHotTsq);
                    Matrix.CopyColumnHeaders(scores, iHotTsq);
                    outnode = new Node(iHotTsq.Clone(true));
                    os.Children.Add(outnode);
                }
                // The MLR extras compute leverage of the new X against the model's own "x" matrix.
                // That matrix is first trimmed by the dialog's model keep-out, so the model must
                // contain an "x" matrix.
                if (String.Compare(model.GetMetadata("modeltype"), "mlr") == 0)
                {
                    re.SetMetadata("viewer", "predictionviewer");
                    TMatrix lev = Matrix.AllocateTMatrix(X.GetSize(0), 1);                
                    IMatrix modx = model.GetMatrix("x");
                    modx.AddKeepOut(this.modelkeepout, 1, false);
                    modx = modx.GetMatrixWithoutKeepouts();
                    TMatrix modeltsq = Matrix.ConvertIMatrixToTMatrix(modx);
                    PRED_GetLeverage(modeltsq, tX, lev);
                    IMatrix iB = Matrix.ConvertTMatrixToIMatrix(lev);
                    iB.SetName("Sample Leverage", "sampleleverage");
                    iB.SetEditable(false);
                    Matrix.CopyRowHeaders(iLocX, iB);
                    outnode = new Node(iB.Clone(true));
                    os.Children.Add(outnode);

                    // Deviation is derived from the model's "resycalvar" matrix, trimmed by the
                    // Y-variable keep-out for "unsfile" models. The buffer has samples × beta
                    // columns × 1.
                    TMatrix ydev = Matrix.AllocateTMatrix(X.GetSize(0), beta.GetSize(1), 1);
                    IMatrix iyvalvar = model.GetMatrix("resycalvar");
                    if (iyvalvar != null && model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
                    {
                        iyvalvar.AddKeepOut(unscModelYVarKeepout, 1, false);
                        iyvalvar = iyvalvar.GetMatrixWithoutKeepouts();
                    }
                    TMatrix yvalvar = Matrix.ConvertIMatrixToTMatrix(iyvalvar);
                    PRED_GetDeviation(yvalvar, ydev);
                    IMatrix iDevpred = Matrix.ConvertTMatrixToIMatrix(ydev, true);
                    iDevpred.SetName("Y Deivation", "ydeviation");
                    iDevpred.SetEditable(false);
                    Matrix.CopyRowHeaders(X, iDevpred);
                    Matrix.CopyColumnHeaders(beta, iDevpred);
                    outnode = new Node(iDevpred.Clone(true));
                    os.Children.Add(outnode);

                    // extraval is allocated only when the model is MLR and Y is present, and this
                    // block runs only under those same two conditions.
                    if (Y != null)
                    {
                        IMatrix iValDiag = Matrix.ConvertTMatrixToIMatrix(extraval, true);
                        iValDiag.SetName("Prediction diagnostics", "extraval");
                        iValDiag.SetEditable(false);
                        iValDiag.SetLayerName("Y");
                        // Rows get "Factor-" headers, layers take Y's column headers, and the nine
                        // columns are named below in the order of the 9-wide extraval buffer.
                        Matrix.AddRowHeaders(iValDiag, false, "Factor-");
                        object[] yheadl = Y.GetHeaders(1, 0);
                        iValDiag.SetHeaders(2, 0, yheadl);
                        String[] diaghead1 = new String[9];
                        diaghead1[0] = "RMSEP";
                        diaghead1[1] = "SEP";
                        diaghead1[2] = "Bias";
                        diaghead1[3] = "Slope";
                        diaghead1[4] = "Offset";
                        diaghead1[5] = "Correlation";
                        diaghead1[6] = "SEPCorr";
                        diaghead1[7] = "ICM_Slope";
                        diaghead1[8] = "ICM_Offset";
                        iValDiag.SetHeaders(1, 0, diaghead1);
                        outnode = new Node(iValDiag.Clone(true));
                        os.Children.Add(outnode);
                    }
                }
                // The description records the model name and computation time. optPC is copied
                // from the model unchanged.
                String descstr = "Prediction";
                descstr += Environment.NewLine + "Model used: " + model.GetName();
                re.SetMetadata("optPC", model.GetMetadata("optPC"));
                TimeSpan restime = endtime - starttime;
                descstr += Environment.NewLine + "Computation time: " + restime.ToString();
                re.SetMetadata("origin", descstr);
                return re;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Converts the residual matrix, lets the native restoexplsam rewrite it in place, and
        /// converts the same buffer back. The headers are then restored from the input, and the
        /// copy is marked numeric and read-only. Used on the sample validation residuals in the
        /// model-matrix overload.
        /// </summary>
        public IMatrix ResToExplSam(IMatrix resMatrix)
        {
            TMatrix temp = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplsam(temp);
            IMatrix returnMatrix = Matrix.ConvertTMatrixToIMatrix(temp);
            returnMatrix.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, returnMatrix);
            Matrix.CopyRowHeaders(resMatrix, returnMatrix);
            returnMatrix.SetDataType(DataType.Numeric);

            return returnMatrix;
        }

        /// <summary>
        /// Same round trip as ResToExplSam, but through restoexplvar. The model-matrix overload
        /// uses it on the total residuals.
        /// </summary>
        public IMatrix ResToExplVar(IMatrix resMatrix)
        {
            TMatrix temp = Matrix.ConvertIMatrixToTMatrix(resMatrix);
            restoexplvar(temp);
            IMatrix returnMatrix = Matrix.ConvertTMatrixToIMatrix(temp);
            returnMatrix.SetEditable(false);
            Matrix.CopyColumnHeaders(resMatrix, returnMatrix);
            Matrix.CopyRowHeaders(resMatrix, returnMatrix);
            returnMatrix.SetDataType(DataType.Numeric);

            return returnMatrix;
        }

        /// <summary>
        /// Keep-out and range strings copied from the dialog by Predict. An empty string means
        /// nothing is kept out and no range is applied.
        /// </summary>
        private string xKeepOut = string.Empty;
        private string xRange = string.Empty;
        private string yKeepOut = string.Empty;
        private string yRange = string.Empty;
        private string modelkeepout = string.Empty;

        /// <summary>
        /// Creates a prediction based according to the given regression method
        /// </summary>
        /// <param name="X">The target to be predicted itself.
        /// Single spectra: samples = 1, Variables = varibles in test
        /// set.</param>
        /// <param name="numpc">The number of principle components</param>
        /// <param name="inlier">True if we calculate the inlier distance</param>
        /// <param name="mahadist">True if we should calulate the mahalanobis distance</param>
        /// <returns>Result object with a matrix which holds the predictions</returns>
        private IResult regpredict(IResult model, 
            IMatrix X, 
            IMatrix Y,
            IMatrix warningLimits, 
            int numpc, 
            bool inlier,
            bool mahadist, 
            string unscModelSampKeepout,
            string unscModelVarKeepout,
            string unscModelYVarKeepout)
        {
            // MLR models are handled only by the coefficient overload, so this overload stops
            // before doing any work.
            if (String.Compare(model.GetMetadata("modeltype"), "mlr") == 0)
            {
                return null;
            }
            // Pretreatment key collection and failure handling match the coefficient overload: the
            // same three prefixes and the same null or "warnings" check.
            if (applyPretreat)
            {
                Dictionary<string, string> pretreatments = new Dictionary<string, string>();
                Dictionary<string, string> allMetaData = model.GetAllMetadata();
                foreach (string key in allMetaData.Keys)
                {
                    if (key.StartsWith("numpretreat", StringComparison.CurrentCultureIgnoreCase)
                        || key.StartsWith("pretreatment", StringComparison.CurrentCultureIgnoreCase)
                        || key.StartsWith("pretreatregistered", StringComparison.CurrentCultureIgnoreCase)

                        )
                    {
                        pretreatments.Add(key, allMetaData[key]);
                    }
                }
                IResult applyResult = X.ApplyPretreatment(pretreatments, app);
                X = applyResult != null ? applyResult.GetRootNode().Item as IMatrix : null;
                if ((X == null) || (X.GetMetadata("type") == "warnings"))
                {
                    app.SetStatusBarTextBlink("Failed to apply autopretreatment");
                    return null;
                }
            }
            // As in the coefficient overload, pretreatment mode only marks keep-outs and applies
            // ranges. The other mode removes the kept-out columns.
            if (applyPretreat)
            {
                if (xKeepOut != string.Empty)
                    X.AddKeepOut(xKeepOut, 1,false);
                if (xRange != string.Empty)
                {
                    MatrixColumnRange columnRange = new MatrixColumnRange();
                    // Assuming no leading delimiter which can't be sure of
                    columnRange.Range = xRange;
                    columnRange.Matrix = X;
                    X = columnRange.GetAsMatrix(true);
                }

                if (Y != null && yKeepOut != string.Empty)
                    Y.AddKeepOut(yKeepOut, 1,false);
                if (Y != null && yRange != string.Empty)
                {
                    MatrixColumnRange columnRange = new MatrixColumnRange();
                    // Assuming no leading delimiter which can't be sure of
                    columnRange.Range = yRange;
                    columnRange.Matrix = Y;
                    Y = columnRange.GetAsMatrix(true);
                }

            }
            else
            {
                if (xKeepOut != string.Empty)
                {
                    X.AddKeepOut(xKeepOut, 1,false);
                    X = Matrix.GetMatrixWithoutKeepOut(X);
                }
                if (Y != null && yKeepOut != string.Empty)
                {
                    Y.AddKeepOut(yKeepOut, 1,false);
                    Y = Matrix.GetMatrixWithoutKeepOut(Y);
                }

            }
            
            // Convert the incoming IMatrix sample to a TMatrix
            TMatrix tLocX = Matrix.ConvertIMatrixToTMatrix(X);

            // Do the actual regression
            TMatrix tLocY = Matrix.ConvertIMatrixToTMatrix(Y);

            /* Extract the metadata for the model - needed for prediction */
            int center = Convert.ToInt16(model.GetMetadata("center"));

            // For "unsfile" models, the x weights, x means, loading weights and x loadings lose
            // the variable keep-out columns, and the scores lose the sample keep-out rows. Every
            // other model matrix is used as stored. On that path "xweights", "xmeans", "xloadings"
            // and "scores" must exist, since they are used without a null check.
            IMatrix iXWgt = model.GetMatrix("xweights");
            if (model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                iXWgt.AddKeepOut(unscModelVarKeepout, 1, false);
                iXWgt = iXWgt.GetMatrixWithoutKeepouts();
            }
            TMatrix XWgt = Matrix.ConvertIMatrixToTMatrix(iXWgt);
            IMatrix iYWgt = model.GetMatrix("yweights");
            TMatrix YWgt = Matrix.ConvertIMatrixToTMatrix(iYWgt);
            IMatrix iXMean = model.GetMatrix("xmeans");
            if(model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                iXMean.AddKeepOut(unscModelVarKeepout, 1, false);
                iXMean = iXMean.GetMatrixWithoutKeepouts();
            }
            TMatrix XMean = Matrix.ConvertIMatrixToTMatrix(iXMean);
            TMatrix YMean = Matrix.ConvertIMatrixToTMatrix(model.GetMatrix("ymeans"));
            IMatrix iLoadingWgt = model.GetMatrix("loadingweights");
            // Loading weights are tested for null because a model may lack them.
            if (iLoadingWgt != null && model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                iLoadingWgt.AddKeepOut(unscModelVarKeepout, 1, false);
                iLoadingWgt = iLoadingWgt.GetMatrixWithoutKeepouts();
            }
            TMatrix LoadingWgt = Matrix.ConvertIMatrixToTMatrix(iLoadingWgt);
            IMatrix iXLoadings = model.GetMatrix("xloadings");
            if (model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                iXLoadings.AddKeepOut(unscModelVarKeepout, 1, false);
                iXLoadings = iXLoadings.GetMatrixWithoutKeepouts();
            }
            TMatrix Xloads = Matrix.ConvertIMatrixToTMatrix(iXLoadings);
            TMatrix SampLeve = Matrix.ConvertIMatrixToTMatrix(model.GetMatrix("sampleleverage"));
            TMatrix HotT2 = Matrix.ConvertIMatrixToTMatrix(model.GetMatrix("hotellingt2"));

            string modeltype = model.GetMetadata("modeltype");
            // For PCR, the loading-weight slot is filled with the trimmed X loadings, so both
            // PRED_Predict and PRED_GetHotellingTSquare receive loadings there.
            if (String.Compare(modeltype, "pcr") == 0)
            {
                LoadingWgt = Xloads;
            }
            TMatrix YLoads = Matrix.ConvertIMatrixToTMatrix(model.GetMatrix("yloadings"));
            IMatrix iScores = model.GetMatrix("scores");
            if (model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") == "true")
            {
                iScores.AddKeepOut(unscModelSampKeepout, 0, false);
                iScores = iScores.GetMatrixWithoutKeepouts();
            }
            TMatrix Scores = Matrix.ConvertIMatrixToTMatrix(iScores);
            TMatrix respvval = Matrix.ConvertIMatrixToTMatrix(model.GetMatrix("resyvalvar"));
            TMatrix respvtot = Matrix.ConvertIMatrixToTMatrix(model.GetMatrix("resxtot"));
            
            // If PRED_Init fails, retcode stays nonzero, no result is built, and null is returned
            // at the end.
            int retcode = PRED_Init();
            IResult result = null;
            DateTime starttime = DateTime.Now;
            if (retcode == 0)
            {
                if (String.Compare(modeltype, "pls") == 0)
                {
                    if (model.GetMetadata("unsfile") == null ||
                        (model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") != "true"))
                    {
                        IMatrix iRotation = model.GetMatrix("rotation");
                        TMatrix Rotation = Matrix.ConvertIMatrixToTMatrix(iRotation);
                    }
                    retcode = PRED_Predict(tLocX, tLocY, center, numpc, XWgt, YWgt, XMean, YMean, LoadingWgt, Xloads, YLoads, Scores, respvval, respvtot);
                }
                else
                {
                    retcode = PRED_Predict(tLocX, tLocY, center, numpc, XWgt, YWgt, XMean, YMean, LoadingWgt, Xloads, YLoads, Scores, respvval, respvtot);
                }
            }
            DateTime endtime = DateTime.Now;
            // Every output below is read from the native library only after a successful
            // PRED_Predict.
            if (retcode == 0)
            {
                result = new Result("Predict");
                result.SetMetadata("modeltype", "prediction");
                result.SetMetadata("center", Convert.ToString(center));
                result.SetMetadata("viewer", "predictionviewer");
                result.SetMetadata("optPC", model.GetMetadata("optPC"));
                result.GetRootNode().Item = result;
                Node inpnode = new Node { Name = "Raw data", Item = null, Children = new List<Node>() };
                result.AddChildNode(result.GetRootNode(), inpnode);
                IMatrix iLocX = X.Clone();
                iLocX.SetName("X", "x");
                Node outnode = new Node(iLocX.Clone(true));
                inpnode.Children.Add(outnode);
                if (Y != null)
                {
                    IMatrix iLocY = Y.Clone();
                    iLocY.SetName("Y", "y");
                    outnode = new Node(iLocY.Clone(true));
                    inpnode.Children.Add(outnode);
                }
                Node os = new Node { Name = "Outputs", Item = null, Children = new List<Node>() };

                // Predictions have samples × Y variables (the columns of "yweights") × numpc
                // layers. With 5 samples, 2 Y variables and 3 components that is 5 × 2 × 3. PLS
                // layers get "Factor-" headers.
                TMatrix YPred1 = Matrix.AllocateTMatrix(X.GetSize(0), iYWgt.GetSize(1), numpc);
                PRED_GetYPredicted(YPred1);
                IMatrix iYPred = Matrix.ConvertTMatrixToIMatrix(YPred1, true);
                iYPred.SetName("Y Predicted", "ypredicted");
                Matrix.CopyRowHeaders(X, iYPred);
                Matrix.CopyColumnHeaders(iYWgt, iYPred);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddLayerHeaders(iYPred, false, "Factor-"); 
                }
                iYPred.SetEditable(false);
                outnode = new Node(iYPred.Clone(true));
                os.Children.Add(outnode);

                // Deviation uses the same shape and headers as the predictions.
                TMatrix YDev1 = Matrix.AllocateTMatrix(X.GetSize(0), iYWgt.GetSize(1), numpc);
                PRED_GetYDeviation(YDev1);
                IMatrix iYDev = Matrix.ConvertTMatrixToIMatrix(YDev1, true);
                iYDev.SetName("Y Deviation", "ydeviation");
                Matrix.CopyRowHeaders(X, iYDev);
                Matrix.CopyColumnHeaders(iYWgt, iYDev);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddLayerHeaders(iYDev, false, "Factor-");
                }
                iYDev.SetEditable(false);
                outnode = new Node(iYDev.Clone(true));
                os.Children.Add(outnode);

                // New scores are samples × numpc. This matrix is also converted and passed to the
                // non-inlier Hotelling computation below, so it must be built first.
                TMatrix tScores = Matrix.AllocateTMatrix(X.GetSize(0), numpc);
                PRED_GetScores(tScores);
                IMatrix iScores1 = Matrix.ConvertTMatrixToIMatrix(tScores);
                iScores1.SetName("Scores", "xscores");
                Matrix.CopyRowHeaders(X, iScores1);
                //Check PLS or PCR
                if( String.Compare(modeltype,"pls") == 0)
                {
                    Matrix.AddColHeaders(iScores1, false, "Factor-"); 
                }
                else
                {
                    Matrix.AddColHeaders(iScores1, false);
                }
                iScores1.SetEditable(false);
                outnode = new Node(iScores1.Clone(true));
                os.Children.Add(outnode);

                // Requesting either inlier or Mahalanobis output runs PRED_ComputeInliers on the
                // model scores, model sample leverage and model T² with flag 1.
                if (inlier || mahadist)
                {
                    PRED_ComputeInliers(Scores, SampLeve, HotT2, numpc, 1);
                }
                else if (!inlier)
                {
                    if (mahadist)
                    {
                        PRED_ComputeInliers(Scores, SampLeve, HotT2, numpc, 0);
                    }
                }

                // T² buffer is samples × numpc.
                TMatrix HotT = Matrix.AllocateTMatrix(X.GetSize(0), numpc);
                HotT.id = 3;
                // The model must contain an "x" matrix, because its size is read here.
                IMatrix iModx = model.GetMatrix("x");
                int k = (int)iModx.GetSize(0);
                // When inlier results exist, T² is read from them. Otherwise it is computed from
                // the new X, the loading weights, the model scores, the means and the new scores
                // built above.
                if (inlier || mahadist)
                {
                    PRED_GetHotellingT2(HotT);
                }
                else if (String.Compare(modeltype, "pls") == 0)
                {
                    if (model.GetMetadata("unsfile") == null ||
                        (model.GetMetadata("unsfile") != null && model.GetMetadata("unsfile") != "true"))
                    {
                        IMatrix iRotation = model.GetMatrix("rotation");
                        TMatrix Rotation = Matrix.ConvertIMatrixToTMatrix(iRotation);
                    }
                    PRED_GetHotellingTSquare(tLocX, LoadingWgt, Scores, XMean, center, numpc, Matrix.ConvertIMatrixToTMatrix(iScores1), HotT);
                }
                else
                {
                    PRED_GetHotellingTSquare(tLocX, LoadingWgt, Scores, XMean, center, numpc, Matrix.ConvertIMatrixToTMatrix(iScores1), HotT);
                }
                IMatrix iHotTsq = Matrix.ConvertTMatrixToIMatrix(HotT);
                iHotTsq.SetName("Hotelling's T²", "hotellingt2");
                iHotTsq.SetEditable(false);
                Matrix.CopyRowHeaders(X, iHotTsq);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(iHotTsq, false, "Factor-");
                }
                else
                {
                    Matrix.AddColHeaders(iHotTsq, false);
                }
                iHotTsq.SetDataType(DataType.Numeric);
                outnode = new Node(iHotTsq.Clone(true));
                os.Children.Add(outnode);

                // The model's "hotellingt2lim" matrix is copied unchanged into the outputs, so the
                // model must contain it.
                IMatrix ihotlims = model.GetMatrix("hotellingt2lim");
                outnode = new Node(ihotlims.Clone(true));
                os.Children.Add(outnode);

                // Sample leverage is samples × numpc, with headers chosen the same way as for the
                // scores.
                TMatrix SampLeve2 = Matrix.AllocateTMatrix(X.GetSize(0), numpc);
                PRED_GetSampleLeverage(SampLeve2);
                IMatrix iSampLev = Matrix.ConvertTMatrixToIMatrix(SampLeve2);
                iSampLev.SetName("Sample Leverage", "sampleleverage");
                Matrix.CopyRowHeaders(X, iSampLev);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(iSampLev, false, "Factor-");
                }
                else
                {
                    Matrix.AddColHeaders(iSampLev, false);
                }
                iSampLev.SetEditable(false);
                outnode = new Node(iSampLev.Clone(true));
                os.Children.Add(outnode);

                // The Mahalanobis output is published under the name "Sample Inlier Distance" with
                // the key "mahadist".
                if (mahadist)
                {
                    TMatrix MahaD = Matrix.AllocateTMatrix(X.GetSize(0), numpc);
                    PRED_GetMahaDist(MahaD);
                    IMatrix iMahaD = Matrix.ConvertTMatrixToIMatrix(MahaD);
                    iMahaD.SetName("Sample Inlier Distance", "mahadist");
                    Matrix.CopyRowHeaders(X, iMahaD);
                    if (String.Compare(modeltype, "pls") == 0)
                    {
                        Matrix.AddColHeaders(iMahaD, false, "Factor-");
                    }
                    else
                    {
                        Matrix.AddColHeaders(iMahaD, false);
                    }
                    iMahaD.SetEditable(false);
                    outnode = new Node(iMahaD.Clone(true));
                    os.Children.Add(outnode);
                }

                // The inlier limit is a single row with one value per component.
                if (inlier)
                {
                    TMatrix InlLim = Matrix.AllocateTMatrix(1, numpc);
                    PRED_GetInlierLimit(InlLim);
                    IMatrix iInlLim = Matrix.ConvertTMatrixToIMatrix(InlLim);
                    iInlLim.SetName("Inlier Limit", "inlierlim");
                    if (String.Compare(modeltype, "pls") == 0)
                    {
                        Matrix.AddColHeaders(iInlLim, false, "Factor-");
                    }
                    else
                    {
                        Matrix.AddColHeaders(iInlLim, false);
                    }
                    iInlLim.SetEditable(false);
                    outnode = new Node(iInlLim.Clone(true));
                    os.Children.Add(outnode);
                }

                // X residuals have samples × variables × (numpc + 1) layers, so 3 components give
                // 4 layers. Row and column headers come from the reduced X.
                TMatrix resX = Matrix.AllocateTMatrix(X.GetSize(0), X.GetSize(1), numpc + 1);
                PRED_Residuals(resX);
                IMatrix iResX = Matrix.ConvertTMatrixToIMatrix(resX);
                iResX.SetName("X Residuals", "xresiduals");
                iResX.SetEditable(false);
                Matrix.CopyRowHeaders(X, iResX);
                Matrix.CopyColumnHeaders(X, iResX);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddLayerHeaders(iResX, true, "Factor-");
                }
                outnode = new Node(iResX.Clone(true));
                os.Children.Add(outnode);

                // Sample validation residuals have samples × (numpc + 1) columns, the same count
                // as the residual layers.
                TMatrix rescfind = Matrix.AllocateTMatrix(X.GetSize(0), numpc + 1);
                PRED_GetValidationSampleResiduals(rescfind);
                IMatrix iResCfind = Matrix.ConvertTMatrixToIMatrix(rescfind);
                iResCfind.SetName("X Sample Validation Residuals", "resxcalsamp");
                iResCfind.SetEditable(false);
                Matrix.CopyRowHeaders(X, iResCfind);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddColHeaders(iResCfind, true, "Factor-");
                }
                else
                {
                    Matrix.AddColHeaders(iResCfind, true);
                }
                outnode = new Node(iResCfind.Clone(true));
                os.Children.Add(outnode);

                // Total residuals have (numpc + 1) rows and one column, headed "Validation".
                TMatrix rescvarfind = Matrix.AllocateTMatrix(numpc + 1, 1);
                PRED_GetTotalResiduals(rescvarfind);
                IMatrix iResCvarfind = Matrix.ConvertTMatrixToIMatrix(rescvarfind);
                iResCvarfind.SetName("X Total Residuals", "resxtot");
                iResCvarfind.SetEditable(false);
                if (String.Compare(modeltype, "pls") == 0)
                {
                    Matrix.AddRowHeaders(iResCvarfind, true, "Factor-");
                }
                else
                {
                    Matrix.AddRowHeaders(iResCvarfind,true);
                }
                String[] headers = new String[1];
                headers[0] = "Validation";
                iResCvarfind.SetHeaders(1, 0, headers);
                outnode = new Node(iResCvarfind.Clone(true));
                os.Children.Add(outnode);

                // The explained-variance outputs are derived from the two residual matrices just
                // built, so they must follow them.
                IMatrix iExvarcfind = ResToExplVar(iResCvarfind);
                iExvarcfind.SetName("Explained X Total Variance", "expxtotal");
                outnode = new Node(iExvarcfind.Clone(true));
                os.Children.Add(outnode);

                IMatrix iExSamcfind = ResToExplSam(iResCfind);
                iExSamcfind.SetName("Explained X Sample Validation Variance",
                    "expxcalsamp");
                outnode = new Node(iExSamcfind.Clone(true));
                os.Children.Add(outnode);

                // Diagnostics are numpc × 9 × Y variables, with one row per component. R square is
                // Y variables × numpc and is stored with "visible" metadata "false".
                if (Y != null)
                {
                    TMatrix extraval = Matrix.AllocateTMatrix(numpc, 9, iYWgt.GetSize(1));
                    PRED_GetExtraValidation(extraval);

                    IMatrix iValDiag = Matrix.ConvertTMatrixToIMatrix(extraval, true);
                    iValDiag.SetName("Prediction diagnostics", "extraval");
                    iValDiag.SetEditable(false);
                    iValDiag.SetLayerName("Y");
                    object[] yheadl = Y.GetHeaders(1,0);
                    iValDiag.SetHeaders(2, 0, yheadl);
                    if (String.Compare(modeltype, "pls") == 0)
                    {
                        Matrix.AddRowHeaders(iValDiag, false, "Factor-");
                    }
                    else
                    {
                        Matrix.AddRowHeaders(iValDiag, false);
                    }
                    String[] headsd = new String[9];
                    headsd[0] = "RMSEP";
                    headsd[1] = "SEP";
                    headsd[2] = "Bias";
                    headsd[3] = "Slope";
                    headsd[4] = "Offset";
                    headsd[5] = "Correlation";
                    headsd[6] = "SEPCorr";
                    headsd[7] = "ICM_Slope";
                    headsd[8] = "ICM_Offset";
                    iValDiag.SetHeaders(1, 0, headsd);
                    outnode = new Node(iValDiag.Clone(true));
                    os.Children.Add(outnode);
                    TMatrix rsquare = Matrix.AllocateTMatrix(Y.GetSize(1), numpc);
                    PRED_GetRSquare(rsquare);
                    IMatrix iRsq = Matrix.ConvertTMatrixToIMatrix(rsquare);
                    iRsq.SetName("R Square", "rsquare");
                    iRsq.SetMetadata("visible", "false"); 
                    outnode = new Node(iRsq.Clone(true));
                    os.Children.Add(outnode);
                }

                // Warning limits given by the dialog are added to the outputs as a clone.
                if (warningLimits != null)
                {
                    Node wl = new Node(warningLimits.Clone(true));

                    warningLimits.SetName("Warning Limits","warninglimits");
                    warningLimits.SetMetadata("visible","false");
                    os.Children.Add(wl);
                }
                // Outputs is attached to the root only after all of its children have been added.
                result.AddChildNode(result.GetRootNode(), os);

                // Warnings are computed from the limits and the model's "resxvalvar" matrix. The
                // warning count sizes a rows × 6 buffer. The outlier list and the outlier warnings
                // are then added directly under the root, not under Outputs.
                if (warningLimits != null)
                {
                    TMatrix tLocWarnings = Matrix.ConvertIMatrixToTMatrix(warningLimits);

                    TMatrix tResxvalvar = Matrix.ConvertIMatrixToTMatrix(model.GetMatrix("resxvalvar"));
                    PRED_ComputeWarnings(tLocWarnings, tResxvalvar);

                    if (PRED_NumWarnings() > 0)
                    {
                        TMatrix warning = Matrix.AllocateTMatrix(PRED_NumWarnings(), 6);
                        PRED_GetWarnings(warning);
                        IMatrix iWarning = Matrix.ConvertTMatrixToIMatrix(warning);

                        IMatrix iWarnLbl = Matrix.GetWarningsAsText(iWarning);
                        iWarnLbl.SetName("Outlier list", "outlier");
                        iWarnLbl.SetEditable(false);
                        Node outlierNode = new Node(iWarnLbl);
                        result.AddChildNode(result.GetRootNode(), outlierNode);

                        IMatrix iOutlierWarnings = Matrix.GetOutlierWarnings(iWarnLbl);
                        iOutlierWarnings.SetName("Outlier Warnings", "outlierwarnings");
                        outlierNode = new Node(iOutlierWarnings);
                        result.AddChildNode(result.GetRootNode(), outlierNode);
                    }
                }
                // A "center" value above zero is described as mean centered. A missing "center"
                // value converts to 0 and reads as uncentered.
                String descstr = "Prediction";
                descstr += Environment.NewLine + "Model used: " + model.GetName();
                if (center > 0)
                    descstr += " (Mean centered)";
                else
                    descstr += " (Uncentered)";
                descstr += Environment.NewLine + "Number of factors used: " + Convert.ToString(numpc);
                TimeSpan restime = endtime - starttime;
                descstr += Environment.NewLine + "Computation time: " + restime.ToString();
                result.SetMetadata("origin", descstr);
            }
            // Null here means that either PRED_Init or PRED_Predict failed.
            return result;
        }
    }
}
