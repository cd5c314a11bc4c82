/*
 * Runs a stored SVM model on a data matrix the user picks and returns the predicted classes as a
 * new result. Predict shows frmSVMClassify and continues only on OK. It can re-apply the model's
 * pretreatment, then applies the keep-out and range settings and scales the columns by the model
 * weights. It then passes the data, parameters, support vectors and probabilities to the native
 * corenumeric library, calling SVM_Init, SVM_SetModel, SVM_Predict and SVM_Terminate in that
 * order. The numeric predictions are mapped onto the row labels of the model's confusion matrix
 * and returned as an integer category matrix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;
namespace ELROTIA.Plugins.Predict
{
    public class SVMClassify : IPlugin, IPredict
    {
        /// <summary>
        /// Host application reference set by Initialize; Predict and the dialog both use it, so
        /// Initialize must run before Predict.
        /// </summary>
        private IApplication app;

        [DllImport("corenumeric.dll", EntryPoint = "SVM_Init")]
        private static extern int SVM_Init();

        [DllImport("corenumeric.dll", EntryPoint = "SVM_Terminate")]
        private static extern void SVM_Terminate();

        [DllImport("corenumeric.dll", EntryPoint = "SVM_SetModel")]
        private static extern int SVM_SetModel(TMatrix param, TMatrix tSV, TMatrix probs);

        [DllImport("corenumeric.dll", EntryPoint = "SVM_Predict")]
        private static extern int SVM_Predict(TMatrix X, TMatrix Y);
        #region IPredict Members

        /// <summary>
        /// Returns null when the dialog is cancelled or pretreatment fails, otherwise a result
        /// named "SVM" holding one node with the classified matrix.
        /// </summary>
        public IResult Predict(Dictionary<string, string> parameter)
        {
            frmSVMClassify frmClassify = new frmSVMClassify(this.app);
            if (frmClassify.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.app.SetStatusBarText("Performing SVM Classification on data, please wait...");
                this.app.Refresh();
                // All settings are read after the dialog closes, because btnOk_Click has already
                // adjusted the keep-out and range strings for the chosen model.
                bool isPretreatApplied = frmClassify.IsPretreatmentApplied;
                string xKeepOut = frmClassify.XKeepOut;
                string xRange = frmClassify.XRange;
                IResult model = frmClassify.Model;
                IMatrix selectedX = frmClassify.SelectedX.Clone();

                if (isPretreatApplied)
                {
                    Dictionary<string, string> pretreatMetadata = new Dictionary<string, string>();
                    Dictionary<string, string> modelMetatdata = model.GetAllMetadata();
                    foreach (string key in modelMetatdata.Keys)
                    {
                        // Only metadata whose keys begin with one of these three prefixes,
                        // ignoring case, is passed on, so the data receives the pretreatment
                        // registered with the model.
                        if (key.StartsWith("numpretreat", StringComparison.CurrentCultureIgnoreCase) || key.StartsWith("pretreatment", StringComparison.CurrentCultureIgnoreCase)
                            || key.StartsWith("pretreatregistered", StringComparison.CurrentCultureIgnoreCase))
                        {
                            pretreatMetadata.Add(key, modelMetatdata[key]);
                        }
                    }

                    IResult pretreatResult = selectedX.ApplyPretreatment(pretreatMetadata, this.app);
                    selectedX = pretreatResult != null ? pretreatResult.GetRootNode().Item as IMatrix : null;

                    // A missing matrix or one tagged with type "warnings" ends the run before any
                    // native call is made.
                    if ((selectedX == null) || (selectedX.GetMetadata("type") == "warnings"))
                    {
                        this.app.SetStatusBarTextBlink("Failed to apply autopretreatment");
                        return null;
                    }
                }

                // With pretreatment the keep-out is only marked and the model range is then cut
                // out; without it the kept-out columns are removed directly.
                if (isPretreatApplied)
                {
                    
                    if (xKeepOut != string.Empty)
                    {
                        selectedX.AddKeepOut(xKeepOut, (int)Dimension.COLUMN, false);
                    }

                    if (xRange != string.Empty)
                    {
                        MatrixColumnRange mR = new MatrixColumnRange();
                        mR.Range = xRange;
                        mR.Matrix = selectedX;
                        selectedX = mR.GetAsMatrix(true);
                    }
                }
                else
                {
                    if (xKeepOut != string.Empty)
                    {
                        selectedX.AddKeepOut(xKeepOut, (int)Dimension.COLUMN, false);
                        selectedX = Matrix.GetMatrixWithoutKeepOut(selectedX);
                    }
                }
                // Columns are scaled by the weights before conversion, so the native model sees
                // weighted data rather than the raw selection.
                TMatrix InputMatrix = Matrix.ConvertIMatrixToTMatrix(ApplyWeights(selectedX, frmClassify.Weights));
                TMatrix tParam = Matrix.ConvertIMatrixToTMatrix(frmClassify.Param);
                TMatrix tSV = Matrix.ConvertIMatrixToTMatrix(frmClassify.SV);
                TMatrix tProb = Matrix.ConvertIMatrixToTMatrix(frmClassify.Prob);
                SVM_Init();
                SVM_SetModel(tParam, tSV, tProb);

                // Output buffer with one row per sample and a single column, which SVM_Predict
                // fills with a numeric class value per row.
                TMatrix tPredY = Matrix.AllocateTMatrix(InputMatrix.NumRows, 1);
                SVM_Predict(InputMatrix, tPredY);


                IResult result = new Result("SVM");
                result.SetMetadata("model", frmClassify.ModelName);
                result.SetMetadata("creator", "ELROTIA.Plugins.Predict.SVMClassify");
                // Records the internal name of the dialog's unprocessed selection, not of the
                // pretreated or reduced copy.
                result.SetMetadata("data", frmClassify.SelectedX.GetInternalName());
                result.SetMetadata("modeltype", "svmclass");

                IMatrix predClassifyY = Matrix.ConvertTMatrixToIMatrix(tPredY);
                string origin = "SVM classification" + Environment.NewLine + "Model used: " + frmClassify.ModelName;
                predClassifyY.SetMetadata("origin", origin);

                IMatrix confusion = frmClassify.Confusion;
                List<Category> tempCat = new List<Category>();
                // One category per row header of the confusion matrix, valued from row 7 of the
                // parameter matrix at the same column index, so header order and parameter columns
                // must line up.
                object[] confusionCategory = confusion.GetHeaders((int)Dimension.ROW, 0);
                for (int i = 0; i < confusionCategory.Length; i++)
                {
                    Category c = new Category();
                    c.Label = confusionCategory[i].ToString();
                    c.Value = (float)frmClassify.Param.GetElement(7, i);
                    tempCat.Add(c);
                }
                int[] indexArray = new int[predClassifyY.GetSize((int)Dimension.ROW)];
                int val = 0;
                int rowIndex = 0;
                // The delegate captures the variable rowIndex itself, so each FindIndex call in
                // the loop below tests the prediction of the current row. With category values 1
                // and 2, a prediction of 2 gives index 1 and a prediction of 5 gives -1.
                Predicate<Category> catPredicate = delegate(Category t)
                {
                     
                     return (t.Value == Convert.ToInt32(predClassifyY.GetElement(rowIndex, 0))) ? true : false;
                    
                };

                for (rowIndex = 0; rowIndex < indexArray.Length; rowIndex++)
                {
                    val = tempCat.FindIndex(catPredicate);
                    indexArray[rowIndex] = val;
                }

                // Categories are renumbered to their positions only after indexArray is filled,
                // since the matching above compares predictions with the values read from the
                // parameter matrix.
                for (int i = 0; i < tempCat.Count; i++)
                {
                    Category c = tempCat[i];
                    c.Value = (float)i;

                }

                predClassifyY.SetDataType(DataType.INTEGER);
                predClassifyY.SetCategory((int)Dimension.ROW, tempCat, indexArray);
                predClassifyY.SetName("Classified_" + frmClassify.SelectedX.GetName());
                predClassifyY.SetEditable(false);
                // Copies every header set of dimension 0 from the dialog's original selection so
                // the predictions keep the sample labels.
                int headerCount = frmClassify.SelectedX.GetHeaderCount(0);
                predClassifyY.SetHeaderCount(0, headerCount);
                for (int i = 0; i < headerCount; ++i)
                {
                    object[] headers = frmClassify.SelectedX.GetHeaders(0, i);
                    predClassifyY.SetHeaders(0, i, headers);
                }

                Node node = new Node(predClassifyY);
                result.AddRootNode(node);
                SVM_Terminate();
                this.app.SetStatusBarText("Performing SVM Classification on data, please wait...");
                this.app.Refresh();
                this.app.Audit("Performed SVM Classification on data");
                return result;
            }
            return null;
        }

		/// <summary>
		/// Multiplies each x[i,j] by wght[0,j] into a clone while reading from x; a row [2, 3] with
		/// weights [0.5, 2] becomes [1, 6]. With null weights the clone is returned unchanged.
		/// </summary>
		private IMatrix ApplyWeights(IMatrix x, IMatrix wght)
        {
            IMatrix xCopy = x.Clone();
            if (wght != null)
            {
                for (int i = 0; i < x.GetSize((int)Dimension.ROW); ++i)
                {
                    for (int j = 0; j < x.GetSize((int)Dimension.COLUMN); ++j)
                    {
                        xCopy.SetElement((float)Convert.ToDouble(x.GetElement(i,j)) * (float)Convert.ToDouble(wght.GetElement(0,j)), i, j); //WEIGHTS APPLIED TO DATA
                    }
                }
            }
            return xCopy;
        }
        #endregion

        #region IPlugin Members

        public string GetShortName()
        {
            return "SVM prediction";
        }

        public string GetDescription()
        {
            return "Classify using a Support Vector Machine";
        }

        public string GetMenuText()
        {
            return "&Classification|S&VM...";
        }

        public string GetHintText()
        {
            return "Classify using a Support Vector Machine";
        }

        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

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
            return Plugins.Predict.Properties.Resources.SVM_16;
        }

        /// <summary>
        /// Always reports success; the work happens in Predict.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
        #endregion
    }
}
