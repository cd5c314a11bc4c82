/*
 * Runs the native derivsgolay routine on a matrix: the input is converted to a TMatrix, passed in
 * with the order and point counts, and that same TMatrix is converted back as the result.
 */
using System;
using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
	public class DerivativeSGolayWrapper
	{
		#region NumericalLibraries_Dll_Imports
		[DllImport("corenumeric.dll", EntryPoint = "derivsgolay")]
		static extern int derivsgolay (
			TMatrix data,  
			uint derivativeOrder,
			uint numLeftPoints,
			uint numRightPoints,
			uint polynomialOrder
			);
		#endregion

		#region Constructor
		public DerivativeSGolayWrapper ()
		{
		}
		#endregion

		#region Methods
		public IMatrix DerivativeSGolay (IMatrix inputMatrix , int derivativeOrder, int numLeftPoints, int numRightPoints, int polynomialOrder)
		{
			TMatrix tmat = Matrix.ConvertIMatrixToTMatrix (inputMatrix);
			// Each int is cast to uint without a check, so a negative count such as -1 reaches the
			// native side as 4294967295.
			int retVal = derivsgolay (tmat, (uint)derivativeOrder, (uint)numLeftPoints, (uint)numRightPoints, (uint)polynomialOrder);
			if (retVal != 0)
				throw new InvalidOperationException ("derivsgolay failed with error code " + retVal);
			IMatrix outputMatrix = Matrix.ConvertTMatrixToIMatrix (tmat);
			return outputMatrix;
		}

		#endregion
	}
}
