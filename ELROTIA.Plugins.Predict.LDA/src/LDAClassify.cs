/*
 * Classifies a selected data matrix with a stored discriminant model, as a plug-in whose Predict
 * method drives the whole flow. Predict shows frmLDAClassify, and after OK it reads the chosen
 * model's matrices and the data selection from the dialog's properties. It then optionally applies
 * the model's pretreatment, applies keep-outs, the column range and per-variable weights, and
 * hands the data to native routines in corenumeric.dll in the order init, load model, predict,
 * terminate. The native output becomes a classification matrix with one column per class plus a
 * nominal class column, placed in a new result.
 */
using System;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ELROTIA.Plugins.Predict
{
	/// <summary>
	/// LDA Classification element as a plug-in module
	/// </summary>
	public class LDAClassify : IPlugin, IPredict
	{
		/// <summary>
		/// Host application set by Initialize; Predict uses it for the dialog, status bar, refresh
		/// and audit, so Initialize must run before Predict.
		/// </summary>
		private IApplication app;
		
		[DllImport("corenumeric.dll")]
		private static extern int	LDA_Init();
		[DllImport("corenumeric.dll")]
		private static extern void	LDA_Terminate();
		[DllImport("corenumeric.dll")]
		private static extern int	LDA_PredictEx(TMatrix X, TMatrix Y, uint method);
		[DllImport("corenumeric.dll")]
		private static extern int	LDA_LoadModel(TMatrix rinv, TMatrix mean, TMatrix prior, TMatrix rsq, TMatrix labels);
		[DllImport("corenumeric.dll")]
		private static extern int LDA_SetPooledCovInv(TMatrix rinv);

	    /// <summary>
		/// Classify matrix X using the selected model
		/// </summary>
		public IResult Predict(Dictionary<string, string> parameter)
		{
            frmLDAClassify dlg = new frmLDAClassify(app);
            
            // Cancelling the dialog returns null; the model and data are read from the dialog only
            // after OK.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;

                app.SetStatusBarText("Performing LDA Classification on data, please wait...");
                app.Refresh();

                IMatrix x;
                IResult results;
                bool isPretreat = dlg.IsPretreatmentApplied;
                string xko = dlg.XKeepOut;
                string xrange = dlg.XRange;

                // The model and matrix
                IResult model = dlg.Model;
                // Works on a clone of the selection; dlg.SelectedX itself is still read later for
                // the output name and the sample headers.
                x = dlg.SelectedX.Clone();


                if (isPretreat)
                {
                    Dictionary<string, string> pretreatParameter = new Dictionary<string, string>();
                    // Only metadata whose keys start with numpretreat, pretreatment or
                    // pretreatregistered, compared ignoring case, is passed on, so the data gets
                    // the pretreatment recorded in the model.
                    System.Collections.Generic.Dictionary<string, string> modelMetadata = model.GetAllMetadata();
                    foreach (string key in modelMetadata.Keys)
                    {
                        if (key.StartsWith("numpretreat", StringComparison.CurrentCultureIgnoreCase) ||
                            key.StartsWith("pretreatment", StringComparison.CurrentCultureIgnoreCase) ||
                            key.StartsWith("pretreatregistered", StringComparison.CurrentCultureIgnoreCase))
                        {
                            pretreatParameter.Add(key, modelMetadata[key]);
                        }
                    }
                    results = x.ApplyPretreatment(pretreatParameter, app);
                    // The pretreated matrix replaces x; a missing result, a root item that is not a
                    // matrix, or one typed "warnings" ends classification with no
                    // result.
                    x = results != null ? results.GetRootNode().Item as IMatrix : null;
                    if (x == null || x.GetMetadata("type") == "warnings")
                    {
                        app.SetStatusBarTextBlink("Failed to apply autopretreatment");
                        return null;
                    }
                }

                // With pretreatment, keep-outs are only marked and the column range then extracts
                // the columns used; without it, the keep-out columns are marked and then removed,
                // and no range is applied.
                if (isPretreat)
                {
                    // Keep outs are applied after the pretreatment on the whole data
                    if (xko != string.Empty)
                    {
                        x.AddKeepOut(xko, 1, false);
                    }
                    // range applied after keepouts
                    if (xrange != string.Empty)
                    {
                        MatrixColumnRange range = new MatrixColumnRange();
                        range.Range = xrange;
                        range.Matrix = x;
                        x = range.GetAsMatrix(true);
                    }
                }
                else if (xko != string.Empty)
                {
                    x.AddKeepOut(xko, 1, false);
                    x = ELROTIA.Interfaces.Matrix.GetMatrixWithoutKeepOut(x);
                }

                TMatrix TX;


                // Weights are applied after keep-outs and range, so weight j scales column j of
                // the reduced matrix.
                TX = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(ApplyWeights(x, dlg.Weights));

                TMatrix pooledcovinv = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(dlg.PooledCovInv);
                TMatrix rinv = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(dlg.Rinv);
                TMatrix prior = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(dlg.Prior);
                TMatrix means = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(dlg.Means);
                TMatrix hatdiag = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(dlg.HatDiag);
                TMatrix labels = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(dlg.Labels);
                IMatrix confusion = dlg.Confusion;

                // The native calls run in this order: initialise, set the pooled inverse
                // covariance, load the per-class matrices (the model's Diagonal Rsqs matrix goes
                // in the rsq slot), then predict.
                LDA_Init();
                LDA_SetPooledCovInv(pooledcovinv);
                LDA_LoadModel(rinv, means, prior, hatdiag, labels);

                // CY gets one row per sample and nclass + 1 columns, nclass being the confusion
                // matrix's row count; e.g. 3 classes give 4 columns, read below as 3 per-class
                // columns and a final class-value column.
                int nclass = (int)confusion.GetSize(0);
                TMatrix CY = ELROTIA.Interfaces.Matrix.AllocateTMatrix(TX.NumRows, nclass + 1);
                LDA_PredictEx(TX, CY, (uint)dlg.method);
                
                results = new Result("LDA");
                results.SetMetadata("method", Convert.ToString(dlg.method));
                results.SetMetadata("creator", "ELROTIA.Plugins.Predict.LDAClassify");
                results.SetMetadata("model", dlg.ModelName);
                results.SetMetadata("modeltype", "ldaclass");

                
                IMatrix IY = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(CY);
                IY.SetName("Classified_" + dlg.SelectedX.GetName());
                IY.SetEditable(false);
                string origin = "LDA classification" + Environment.NewLine + "Model used: " + dlg.ModelName + Environment.NewLine;
                IY.SetMetadata("origin", origin);

                // Each category pairs a confusion header, as its label, with the value at the same
                // position in row 0 of the model's Labels matrix, so header order and label order
                // must match.
                List<Category> classList = new List<Category>();

                string[] header = new string[confusion.GetSize(0) + 1];
                Object[] headers = confusion.GetHeaders(0, 0);

                // set categories
                IY.SetDataType(DataType.Classification);
                Category cat;
                for (int i = 0; i < headers.Length; i++)
                {
                    cat = new Category();
                    cat.Label = headers[i].ToString();
                    cat.Value = (float) Convert.ToDouble(dlg.Labels.GetElement(0, i));
                    classList.Add(cat);
                    header[i] = headers[i].ToString();
                    IY.SetColumnDataType(i, DataType.Regular);
                }
                // The header array holds one title per class plus the title of the last column.
                header[headers.Length] = "Class";
                int[] index = new int[IY.GetSize(0)];

                // For each sample, finds the category whose value equals the predicted value in
                // the last column; FindIndex gives -1 when no label matches. E.g. labels 1, 2, 3
                // and a prediction of 2 give index 1.
                for (int i = 0; i < index.Length; i++)
                {
                    index[i] = classList.FindIndex(delegate(Category t) { return (t.Value == Convert.ToSingle(IY.GetElement(i, headers.Length))); });
                }

                IY.SetColumnDataType(headers.Length, DataType.Nominal);
                IY.SetCategory(headers.Length, classList, index);

                // Sample headers come from the original selection, whose row count equals the rows
                // of TX because only columns are removed above.
                int samplecnt = dlg.SelectedX.GetHeaderCount(0);
                IY.SetHeaderCount(0, samplecnt);
                IY.SetHeaderCount(1, 1);
                IY.SetHeaders(1, 0, header);
                Object[] oHead;
                for (int i = 0; i < samplecnt; i++)
                {
                    oHead = dlg.SelectedX.GetHeaders(0, i);
                    IY.SetHeaders(0, i, oHead);
                }

                Node node = new Node(IY);
                results.AddRootNode(node);

                //free allocations
                LDA_Terminate();

                app.SetStatusBarText("Performing LDA Classification on data, please wait...");
                app.Refresh();

                // Records the run in the application's audit before returning the result with the
                // classified matrix as its root node.
                app.Audit("Performed LDA Classification on data");
                return results;
            }
			return null;
		}

        /// <summary>
        /// Returns a copy of x with each element multiplied by its column's weight from row 0 of
        /// wght; with no weights the copy is unchanged. E.g. row [2, 3] with weights [0.5, 2]
        /// becomes [1, 6]. wght needs at least as many columns as x.
        /// </summary>
        private IMatrix ApplyWeights(IMatrix x, IMatrix wght)
        {
            IMatrix newx = x.Clone();
            if (wght != null)
            {
                for (int i = 0; i < x.GetSize(0); i++)
                {
                    for (int j = 0; j < x.GetSize(1); j++)
                    {                        
                        newx.SetElement((float)Convert.ToDouble(x.GetElement(i, j)) * (float)Convert.ToDouble(wght.GetElement(0, j)), i, j);
                    }
                }
            }
            return newx;
        }

		/// <summary>
		/// Returns the Short name of the classification module
		/// </summary>
		public string GetShortName()
		{
			return "LDA prediction";
		}

		/// <summary>
		/// Returns the description of the classification module
		/// </summary>
		public string GetDescription()
		{
			return "Classify using a Linear Discriminant Analysis model";
		}

		/// <summary>
		/// Returns the menu text of the classification module
		/// </summary>
		public string GetMenuText()
		{
			return "&Classification|&LDA...";
		}

		/// <summary>
		/// Returns the hint text of the classification module
		/// </summary>
		public string GetHintText()
		{
			return "Classify using a Linear Discriminant Analysis model";
		}

		/// <summary>
		/// Initialize the classification module
		/// </summary>
		public bool Initialize(IApplication app)
		{
			// Stores the host reference that Predict needs and always reports success.
			this.app = app;
			return true;
		}

		public void Refresh(Dictionary<string, string> type)
		{
			
		}

		/// <summary>
		/// Do nothing on termination
		/// </summary>
		public void Terminate()
		{
		}

		/// <summary>
		/// String containing information about version and release history of the classification module
		/// </summary>
		public string GetVersion()
		{
			return "1.0";
		}

		/// <summary>
		/// Return module icon
		/// </summary>
		public System.Drawing.Image GetIcon()
		{
			return Properties.Resources.LDA_16;
		}
        /// <summary>
        /// Returns true on activation
        /// </summary>    
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
	}
}
