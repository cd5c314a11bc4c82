using System.Runtime.InteropServices;
using ELROTIA.Interfaces;

namespace ELROTIA.Components
{
	public class WeightWrapper
	{
		/// <summary>
		/// Binds to the native computeweight export in corenumeric.dll; a call fails at runtime if
		/// the library or export cannot be loaded.
		/// </summary>
		[DllImport("corenumeric.dll", CharSet=CharSet.Ansi)]
		private static extern void	computeweight( TMatrix dataMatrix, TMatrix pWgtConst, int[] wgtCode,	TMatrix wgtMatrix );

		/// <summary>
		/// Forwards all four arguments unchanged and returns nothing, so any output can only come
		/// back through the objects passed in.
		/// </summary>
		public void	ComputeWeight( TMatrix dataMatrix, TMatrix pWgtConst, int[] wgtCode,	TMatrix wgtMatrix )
		{
			computeweight( dataMatrix, pWgtConst, wgtCode, wgtMatrix ); 
		}  //  computeWeight
	} // WeightWrapper
}
