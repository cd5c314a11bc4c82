/*
 * Runs a native alignment routine on a matrix by converting it to the interop form, calling the
 * native cow function, throwing on a nonzero status and converting that same matrix back.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ELROTIA;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
	internal class COWWrapper
	{
		[DllImport("corenumeric.dll", EntryPoint = "cow")]
		private static extern int cow(ELROTIA.Interfaces.TMatrix data, uint refIndex, uint segment, uint slack);

        public COWWrapper() { }

		public ELROTIA.Interfaces.IMatrix COW(ELROTIA.Interfaces.IMatrix inputMatrix, long referenceIndex, long segment, long slack)
		{
			ELROTIA.Interfaces.TMatrix matrix = ELROTIA.Interfaces.Matrix.ConvertIMatrixToTMatrix(inputMatrix);
			// Narrowing long to uint is unchecked here by default, so negative or oversized values
			// wrap instead of failing.
			int status = cow(matrix, (uint)referenceIndex, (uint)segment, (uint)slack);
			if (status != 0)
				throw new System.InvalidOperationException("COW alignment failed with status " + status + ".");
			ELROTIA.Interfaces.IMatrix outputMatrix = ELROTIA.Interfaces.Matrix.ConvertTMatrixToIMatrix(matrix);
			return outputMatrix;
		}
	}
}
