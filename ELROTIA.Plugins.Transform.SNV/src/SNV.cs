/*
 * Applies a Standard Normal Variate transform to a matrix, either through the frmSNV dialog or
 * automatically from row and column range parameters, and wraps any output matrix in a Result with
 * a single root node. The dialog path needs the IApplication stored by Initialize, so Initialize
 * must run before ApplyTransform shows the dialog.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
	public class SNV : ITransform, IPlugin
	{
		/// <summary>
		/// Set only by Initialize; the dialog path dereferences it for the status bar and refresh.
		/// </summary>
		IApplication app;

		public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
		{
			IResult result = null;
			IMatrix outMatrix = null;

			string typeName = GetType().FullName;
			string version = GetVersion();

			if (matrix != null)
			{
				// The dialog opens only when "showdialog" is exactly the lowercase string "true";
				// any other value, or a missing key, takes the automatic path.
				if (DictionaryContains("showdialog", parameter) &&
					parameter["showdialog"] == "true")
				{
					using (frmSNV snv = new frmSNV(app, typeName, version))
					{
						if (snv.ShowDialog() == DialogResult.OK)
						{
							Cursor.Current = Cursors.WaitCursor;
							app.SetStatusBarText("Applying Standard Normal Variate transformation on data, please wait...", 0);
							app.Refresh();

							// Without a checked preview PerformSNV runs first; with one,
							// OutputMatrix is read as the dialog left it.
							if (!snv.WasPreviewChecked)
							{
								snv.PerformSNV();
								outMatrix = snv.OutputMatrix;
							}
							else
							{
								outMatrix = snv.OutputMatrix;
							}
						}
					}
				}
				else
				{
					//apply pretreatment
					outMatrix = ApplyAutoPretreatment(matrix, parameter);
				}
			}

			// Result stays null when the input matrix is null, the dialog is cancelled, or the
			// wrapper returned null; warning matrices are wrapped like ordinary results.
			if (outMatrix != null)
			{
				result = new Result(outMatrix.GetName());
				Node matrixNode = new Node(outMatrix);
				result.AddRootNode(matrixNode);
			}

			return result;
		}

		/// <summary>
		/// Applies autopretreatment on matrix using values from parameters.
		/// </summary>
		/// <param name="matrix"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
		{
			IMatrix outMatrix = null;

			if (DictionaryContains("ROWRANGE", parameters) && DictionaryContains("COLRANGE", parameters))
			{
				string rowRangeString = parameters["ROWRANGE"];
				string colRangeString = parameters["COLRANGE"];

				//parse range
				List<int> rowRange = RangeParserControl.GetList(rowRangeString);
				// Both ranges must parse to non-empty lists, otherwise a warning matrix is
				// returned instead of null.
				List<int> colRange = RangeParserControl.GetList(colRangeString);

				//perform SNV
				if (rowRange != null && colRange != null && rowRange.Count > 0 && colRange.Count > 0)
				{
					//get SNVWrapper instance 
					SNVWrapper snvWrp = new SNVWrapper();
					// The range picks the selected rows and columns, and GetAsMatrix(false)
					// extracts just that block for the wrapper.
					MatrixRange range = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix);
					IMatrix outputMatrix = snvWrp.SNV(range.GetAsMatrix(false));

					//check for validity of returned matrix
					if (outputMatrix != null)
					{
						//copy excluded complement cols
						outMatrix = matrix.CopySubsetMatrix(outputMatrix, rowRange, colRange);
						// For example an input named "spectra" yields "spectra_SNV", and SOURCE
						// records the input's internal name.
						outMatrix.SetName(matrix.GetName() + "_SNV");
						outMatrix.SetMetadata("SOURCE", matrix.GetInternalName());

						//copy column and row headers from input matrix
						Matrix.CopyColumnHeaders(matrix, outMatrix);
						Matrix.CopyRowHeaders(matrix, outMatrix);
					}
				}
				else
				{
					outMatrix = Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
				}
			}
			else
			{
				outMatrix = Matrix.CreateWarningMatrix("Row and column range not specified or specified range(s) are invalid.");
			}

			return outMatrix;
		}

		/// <summary>
		/// Returns true if dictionary contains given key. Otherwise false.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private bool DictionaryContains(string key, Dictionary<string, string> parameter)
		{
			// A null dictionary or a null value counts as absent, so callers can index the key
			// without getting a null string.
			if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
			{
				return true;
			}
			return false;
		}

		public bool IsDimensionChanged()
		{
			return false;
		}

		public bool IsAutopretreatment()
		{
			return true;
		}

		public bool Activate(System.Collections.Generic.Dictionary<string, string> parameter)
		{
			return true;
		}

		public string GetDescription()
		{
			return "Standard Normal Variate Transformation";
		}

		public System.Drawing.Image GetIcon()
		{
			return Plugins.Transform.Properties.Resources.SNV_16;
		}

		public string GetMenuText()
		{
			return "&SNV...";
		}

		public string GetShortName()
		{
			return "SNV Transform";
		}

		public string GetHintText()
		{
			return "Standard Normal Variate Transformation";
		}

		public string GetVersion()
		{
			return "1.0";
		}

		public bool Initialize(IApplication app)
		{
			// Keeps the host reference that the dialog and status bar calls depend on.
			this.app = app;
			return true;
		}

		public void Refresh(System.Collections.Generic.Dictionary<string, string> type)
		{
		}

		public void Terminate()
		{
		}
	}
}
