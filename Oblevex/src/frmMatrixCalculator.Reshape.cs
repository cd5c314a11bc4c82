/*
 * Adds a Reshape action to the matrix calculator. It copies the selected X into a new matrix of
 * the chosen size, stores that matrix as a new result, reloads the form and audits the step.
 */
using ELROTIA.Interfaces;

namespace Oblevex
{
	public partial class frmMatrixCalculator
	{
		private void btnReshape_Click(object sender, System.EventArgs e)
		{
			// Reads X's elements in row-major or column-major order and writes them in the same order
			// into a rows × columns matrix: X 2×3 (1 2 3 / 4 5 6) to 3×2 row-major gives 1 2 / 3 4 / 5 6.
			this.app.SetStatusBarText("Calculating...", 0);
			long rows = System.Convert.ToInt64(this.nupdnRows.Value);
			long cols = System.Convert.ToInt64(this.nupdnCols.Value);
			long xRows = this.selectedX.GetSize(0);
			long xCols = this.selectedX.GetSize(1);
			bool rowMajor = this.rdoRowMajor.Checked;
			string name = this.selectedX.GetName() + "_Reshaped";

			Matrix matrix = new Matrix(name, DataType.FLOAT, new long[] { rows, cols });
			for (long k = 0; k < rows * cols; k++)
			{
				// Column-major example: X 2×3 (1 2 3 / 4 5 6) reshaped to 3×2 reads 1 4 2 5 3 6
				// and fills by columns, giving 1 5 / 4 3 / 2 6.
				long[] from = rowMajor ? new long[] { k / xCols, k % xCols } : new long[] { k % xRows, k / xRows };
				long[] to = rowMajor ? new long[] { k / cols, k % cols } : new long[] { k % rows, k / rows };
				matrix.SetElement(this.selectedX.GetElement(from), to);
			}

			IResult result = new Result(name);
			result.AddRootNode(new Node(matrix));
			this.app.AddResult(result);
			Reload();
			this.app.SetStatusBarText("Ready", 0);
			this.app.Audit("Reshaped " + this.selectedX.GetName() + " to " + rows + "x" + cols);
		}
	}
}
