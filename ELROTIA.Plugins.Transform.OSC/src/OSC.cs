/*
 * Adds an orthogonal signal correction transform to the host application through ITransform and
 * IPlugin. ApplyTransform has two paths. When the "showdialog" parameter is "true", it runs the
 * frmOSC dialog, which yields a corrected matrix and optionally a model result. Otherwise it
 * re-applies a stored model, found by the MODEL, ROWRANGE and COLRANGE parameters, through
 * OSCWrapper. OSCWrapper converts IMatrix values to TMatrix and calls the native osc and oscapply
 * routines. Initialize must run before ApplyTransform, because both paths use the stored host
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.Transform
{
    public class OSC : ITransform, IPlugin
    {
        #region Declarations

        /// <summary>
        /// Host reference set by Initialize; ApplyTransform, ApplyAutoPretreatment and the dialog
        /// all use it, so a call before Initialize fails on null.
        /// </summary>
        IApplication app = null;

        #endregion

        #region Public Methods

        public string GetShortName()
        {
            return "Orthogonal Signal Correction Transform";
        }

        public string GetDescription()
        {
            return "Orthogonal Signal Correction Transformation";
        }

        public string GetMenuText()
        {
            return "&OSC...";
        }

        public string GetHintText()
        {
            return "Corrects your samples for scatter effects";
        }

        /// <summary>
        /// Only stores the host reference and reports success unconditionally; no resources are
        /// acquired, which is why Terminate has nothing to release.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(System.Collections.Generic.Dictionary<string, string> type) { }

        public void Terminate() { }

        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return Properties.Resources.OSC_16;
        }

        /// <summary>
        /// Ignores the parameters and always reports success.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        /// <summary>
        /// Returns null when matrix is null, when the dialog is cancelled, or when the auto path
        /// yields no matrix. The dialog path returns ResultOSC, and any model result goes to the
        /// host through AddResult rather than being returned. The auto path returns its own result
        /// directly and never reaches AddResult.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IMatrix ResultMatrix = null;
            IResult ResultOSC = null;
            IResult ResultModel = null;

            string transname = this.GetType().FullName;
            string transver = this.GetVersion();
            int variableCount = 0;

            if (matrix != null)
            {
                // Dimension 1 is the column count, as SetAllMetadata's use of GetSize(0) for rows
                // and GetSize(1) for columns shows; the dialog receives it as the variable count.
                variableCount = (int)matrix.GetSize(1);
                // Only the exact string "true" opens the dialog; a missing key, null or any other
                // value takes the auto-pretreatment branch.
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    using (frmOSC osc = new frmOSC(app, variableCount, transname, transver))
                    {
                        if (osc.ShowDialog() == DialogResult.OK)
                        {
                            // On rettype -1 a warning matrix becomes the output, but no model is
                            // built, so the failure branch below still runs while the warning is
                            // returned as ResultOSC.
                            if (osc.rettype == -1)
                            {
                                ResultMatrix = Matrix.CreateWarningMatrix("Range is less than or equal to 0");
                            }
                            else
                            {
                                Cursor.Current = Cursors.WaitCursor;
                                app.SetStatusBarText("Applying OSC transformation on data, please wait...", 0);
                                app.Refresh();
                                // With preview checked, the dialog's OutputMatrix is taken as it
                                // stands; otherwise PerformOSC is called first to fill it.
                                if (!osc.WasPreviewChecked)
                                {
                                    osc.PerformOSC();
                                    ResultMatrix = osc.OutputMatrix;
                                }
                                else
                                {
                                    ResultMatrix = osc.OutputMatrix;
                                }
                            }
                            if (ResultMatrix != null)
                            {
                                ResultOSC = new ELROTIA.Interfaces.Result();
                                Node resultOSCNode = new Node(ResultMatrix);
                                ResultOSC.AddRootNode(resultOSCNode);
                            }
                            // The model result is built only when rettype is 0; any other
                            // non-negative rettype yields the corrected matrix without a model,
                            // and is then logged as a failure below.
                            if ((ResultMatrix != null) && osc.rettype == 0)
                            {
                                ResultModel = new Result("OSC_" + osc.InputMatrixX.GetName());
                                ResultModel.SetMetadata("modeltype", "osc");
                                ResultModel.SetMetadata("COLS", osc.SelectedX.GetSize(1).ToString());
                                // Current time parts, down to milliseconds, are concatenated into
                                // the value stored under the "internalname" metadata key.
                                string name = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() +
                                        DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() +
                                        DateTime.Now.Millisecond.ToString();
                                ResultModel.SetMetadata("internalname", name);
                                // Each optional matrix is attached under the model's root only
                                // when its Show flag is set and it exists. The second SetName
                                // arguments, "Weights" and "oloadings", are the names
                                // ApplyAutoPretreatment later passes to model.GetMatrix.
                                if (osc.ShowWeights && osc.Weights != null)
                                {
                                    IMatrix Weights = osc.Weights;
                                    if (Weights != null)
                                    {
                                        Weights.SetMetadata("viewer", "grideditor");
                                        Weights.SetName("Weights", "Weights");
                                        Weights.SetEditable(false);
                                    }
                                    Node weightsNode = new Node(Weights);
                                    ResultModel.AddChildNode(ResultModel.GetRootNode(), weightsNode);
                                }
                                if (osc.ShowLoadings && osc.Loadings != null)
                                {
                                    IMatrix Loadings = osc.Loadings;
                                    if (Loadings != null)
                                    {
                                        Loadings.SetMetadata("viewer", "grideditor");
                                        Loadings.SetName("Loadings", "oloadings");
                                        Loadings.SetEditable(false);
                                    }
                                    Node loadingsNode = new Node(Loadings);
                                    ResultModel.AddChildNode(ResultModel.GetRootNode(), loadingsNode);
                                }
                                if (osc.ShowScores && osc.Scores != null)
                                {
                                    IMatrix Scores = osc.Scores;
                                    if (Scores != null)
                                    {
                                        Scores.SetMetadata("viewer", "grideditor");
                                        Scores.SetName("Scores", "oscores");
                                        Scores.SetEditable(false);
                                    }
                                    Node scoresNode = new Node(Scores);
                                    ResultModel.AddChildNode(ResultModel.GetRootNode(), scoresNode);
                                }
                            }
                            // Metadata and the audit entry need both the output and the model;
                            // every other outcome, including the rettype -1 warning, is recorded
                            // as a failure.
                            if (ResultMatrix != null && ResultModel != null)
                            {
                                SetAllMetadata(ResultMatrix, osc.InputMatrixX, ResultModel, osc.rowSelection, osc.columnSelection);
                                app.Audit(GetUserLogString(osc.InputMatrixX.GetName(), ResultModel.GetName(),
                                    osc.rowSelection, osc.columnSelection, osc.usedmodel));
                            }
                            else
                            {
                                app.SetStatusBarText("Failed to perform OSC transformation", 0);
                                app.Refresh();
                                app.Audit("Failed to perform OSC transformation");
                            }
                        }
                    }
                }
                else
                {
                    // Non-interactive path, used when the transform is replayed as an automatic
                    // pretreatment; its result name comes from the transformed matrix.
                    ResultMatrix = ApplyAutoPretreatment(matrix, parameter);
                    if (ResultMatrix != null)
                    {
                        IResult ResultOSCPretreated = new ELROTIA.Interfaces.Result(ResultMatrix.GetName());
                        Node resultNode = new Node(ResultMatrix);
                        ResultOSCPretreated.AddRootNode(resultNode);
                        return ResultOSCPretreated;
                    }
                }
            }
            // ResultModel is non-null only after an OK dialog with rettype 0 and a non-null output
            // matrix.
            if (ResultModel != null)
            {
                this.app.AddResult(ResultModel);
            }
            return ResultOSC;
        }

        public bool IsDimensionChanged()
        {
            return false;
        }

        public bool IsAutopretreatment()
        {
            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Three outcomes are possible. A missing or empty MODEL gives a warning matrix, and so
        /// does a model not found in the project. Missing range keys, empty or null range lists, or
        /// a null native result give null with no warning.
        /// </summary>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            IMatrix ResultMatrix = null;
            string ModelName = string.Empty;

            // DictionaryContains accepts an empty value, so the empty-string test is done here
            // separately.
            if (DictionaryContains("MODEL", parameters) && parameters["MODEL"] != string.Empty)
            {
                ModelName = parameters["MODEL"];
                IProject project = app.GetProject();
                ELROTIA.Interfaces.IResult model = project.GetResultByInternalName(ModelName);
                if (model != null)
                {
                    if (DictionaryContains("ROWRANGE", parameters) && DictionaryContains("COLRANGE", parameters))
                    {
                        string rowRange = parameters["ROWRANGE"];
                        string colRange = parameters["COLRANGE"];
                        // Either list being null or empty stops the transform silently, leaving
                        // ResultMatrix null.
                        List<int> rowList = RangeParserControl.GetList(rowRange);
                        List<int> colList = RangeParserControl.GetList(colRange);

                        if (rowList != null && colList != null && rowList.Count > 0 && colList.Count > 0)
                        {
                            IMatrix modelLoadings = model.GetMatrix("oloadings");
                            IMatrix modelWeights = model.GetMatrix("Weights");
                            // Only the listed rows and columns are gathered, so the native routine
                            // sees the selected block and not the whole matrix.
                            MatrixRange MatrixRange = new MatrixRange("range", new List<int>[2] { rowList, colList }, matrix);
                            OSCWrapper osc = new OSCWrapper();
                            IMatrix matrixOSCTransformed = osc.ComputeApplyOSC(MatrixRange.GetAsMatrix(false),
                                modelLoadings, modelWeights);
                            if (matrixOSCTransformed != null)
                            {
                                // The transformed block is combined with the source matrix using
                                // the same row and column lists, then named with an "_OSC" suffix
                                // and linked to the source by internal name.
                                ResultMatrix = matrix.CopySubsetMatrix(matrixOSCTransformed, rowList, colList);
                                ResultMatrix.SetName(matrix.GetName() + "_OSC");
                                ResultMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
                                Matrix.CopyColumnHeaders(matrix, ResultMatrix);
                                Matrix.CopyRowHeaders(matrix, ResultMatrix);
                            }
                        }
                    }
                }
                else
                {
                    ResultMatrix = Matrix.CreateWarningMatrix("OSC model not found");
                }
            }
            else
            {
                ResultMatrix = Matrix.CreateWarningMatrix("OSC model name not specified or specified model not found");
            }
            return ResultMatrix;
        }
        /// <summary>
        /// True only when the dictionary is non-null, has the key, and its value is not null; an
        /// empty string still counts as present.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stacks a new pretreatment entry on the output's metadata. With no "numpretreat" the
        /// counter starts at 1. If it holds "2", it becomes 3 and the entry is stored as
        /// "pretreatment3". The origin text is overwritten each time.
        /// </summary>
        public void SetAllMetadata(IMatrix outputMatrix, IMatrix inputMatrix, IResult model, string rowRange, string colRange)
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());

            int nrows = (int)inputMatrix.GetSize(0);
            int ncols = (int)inputMatrix.GetSize(1);

            Dictionary<string, string> Metadata = outputMatrix.GetAllMetadata();
            int ncorr = 1;
            // When the value does not parse, TryParse sets ncorr to 0 and the increment is
            // skipped, so the counter becomes 0.
            if (Metadata != null && Metadata.ContainsKey("numpretreat") && Int32.TryParse(Metadata["numpretreat"], out ncorr))
            {
                ncorr++;
            }

            outputMatrix.SetMetadata("numpretreat", ncorr.ToString());

            string pretreatmentNo = "pretreatment" + ncorr.ToString();
            // The ROWRANGE, COLRANGE and MODEL keys in this entry match the parameter names
            // ApplyAutoPretreatment reads. ROWS and COLS record the input size, not the output
            // size.
            string pretreatmentText = "TRANS=" + (this.GetType()).Name + ";CREATOR=" + (this.GetType()).FullName +
            ";VERSION=" + GetVersion() + ";ROWRANGE=" + rowRange + ";COLRANGE=" + colRange + ";ROWS=" + nrows +
            ";COLS=" + ncols + ";MODEL=" + model.GetInternalName() + ";";

            outputMatrix.SetMetadata(pretreatmentNo, pretreatmentText);

            // Human-readable summary; its size line reads the output matrix, unlike the ROWS/COLS
            // fields above.
            string originText = "Name : " + outputMatrix.GetName() + Environment.NewLine +
            "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
            "Created : " + DateTime.Now.ToString() + Environment.NewLine +
            "Applied Transformation : " + (this.GetType()).FullName + Environment.NewLine +
            "Model Name : " + model.GetName() + Environment.NewLine;

            outputMatrix.SetMetadata("origin", originText);
        }

        /// <summary>
        /// Builds a semicolon-separated audit line; the "Model used" part is appended only when
        /// usedmodel differs from the empty string.
        /// </summary>
        private string GetUserLogString(string inputMatrixName, string modelName,
                    string rowRange, string colRange, string usedmodel)
        {
            string UserLog = string.Empty;
            UserLog += "Applied " + this.GetType().Name + " transformation on \"" + inputMatrixName + "\"";
            UserLog += ";Row range : " + rowRange;
            UserLog += ";Column range : " + colRange;
            UserLog += ";Model created : " + modelName;
            if (usedmodel != string.Empty)
            {
                UserLog += ";Model used : " + usedmodel;
            }

            return UserLog;
        }

        #endregion
    }

    /// <summary>
    /// Thin bridge to the native library; results of the most recent call are kept in the public
    /// fields.
    /// </summary>
    class OSCWrapper
    {
        /// <summary>
        /// Return code of the last native call; ComputeOSC only converts its outputs when this is
        /// 0.
        /// </summary>
        public int fcnRetType = 0;
        public IMatrix Weights = null;
        public IMatrix Loadings = null;
        public IMatrix Scores = null;

        /// <summary>
        /// Counts and tolerance go to the native side as uint and float, so callers narrow from
        /// long in ComputeOSC.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "osc")]
        internal static extern int osc(TMatrix X, TMatrix Y, TMatrix Weights, TMatrix Loadings, TMatrix Scores,
            uint nComp, uint Iter, float Tol);

        [DllImport("corenumeric.dll", EntryPoint = "oscapply")]
        internal static extern int oscapply(TMatrix X, TMatrix Loadings, TMatrix Weights, TMatrix Scores);

        /// <summary>
        /// The transformed data is read back from Xin after oscapply, so the native call is relied
        /// on to update Xin. Scores get one row per input row and one column per weight column. The
        /// return code is kept in fcnRetType, but the output and Scores are converted whatever its
        /// value.
        /// </summary>
        public IMatrix ComputeApplyOSC(IMatrix inputMatrix, IMatrix loadings, IMatrix weights)
        {
            TMatrix Xin = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            TMatrix L = Matrix.ConvertIMatrixToTMatrix(loadings);
            TMatrix W = Matrix.ConvertIMatrixToTMatrix(weights);

            TMatrix S = Matrix.AllocateTMatrix(inputMatrix.GetSize(0), (long)W.NumColumns);
            IMatrix Xout = null;
            fcnRetType = oscapply(Xin, L, W, S);
            Xout = Matrix.ConvertTMatrixToIMatrix(Xin);
            Scores = Matrix.ConvertTMatrixToIMatrix(S);
            return Xout;
        }

        /// <summary>
        /// Allocates outputs from X's shape and nComp. For a 50 by 200 X with nComp 2, W and L are
        /// 200 by 2 and S is 50 by 2. A non-zero return yields null and leaves Weights, Loadings
        /// and Scores at their earlier values.
        /// </summary>
        public  IMatrix ComputeOSC(IMatrix inputMatrixX, IMatrix inputMatrixY, long nComp, long iter, float tol)
        {
            TMatrix Xin = Matrix.ConvertIMatrixToTMatrix(inputMatrixX);
            TMatrix Yin = Matrix.ConvertIMatrixToTMatrix(inputMatrixY);

            TMatrix W = Matrix.AllocateTMatrix(inputMatrixX.GetSize(1), nComp);
            TMatrix L = Matrix.AllocateTMatrix(inputMatrixX.GetSize(1), nComp);
            TMatrix S = Matrix.AllocateTMatrix(inputMatrixX.GetSize(0), nComp);

            IMatrix Xout = null;
            // nComp and iter are cast from long to uint here, so values outside the uint range
            // wrap before reaching the native routine.
            fcnRetType = osc(Xin, Yin, W, L, S, (uint)nComp, (uint)iter, tol);
            if (fcnRetType == 0)
            {
                Xout = Matrix.ConvertTMatrixToIMatrix(Xin);
                Weights = Matrix.ConvertTMatrixToIMatrix(W);
                Loadings = Matrix.ConvertTMatrixToIMatrix(L);
                Scores = Matrix.ConvertTMatrixToIMatrix(S);
            }
            return Xout;
        }
    }
}
