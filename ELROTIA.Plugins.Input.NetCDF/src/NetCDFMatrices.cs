/*
 * Declares two identically laid-out matrix records, each holding row and column counts plus
 * pointer-sized handles for name and values.
 */
using System;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input  
{
	public struct TNumMat
	{
		public int nRows;
		public int nCols;
		public IntPtr pszMatName;
		public IntPtr Values;
	}

	public struct TTextMat
	{
		public int nRows;
		public int nCols;
		public IntPtr pszMatName;
		public IntPtr Values;
	}
}
