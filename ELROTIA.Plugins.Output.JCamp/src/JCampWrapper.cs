/*
 * Wraps a native JCAMP-DX export library for the output plugin. The constructor loads a DLL from a
 * given path with the Windows LoadLibrary call and keeps the module handle. Each public method
 * checks that handle. If it is set, the method forwards its argument to the matching function
 * imported from JCampUDE.dll and returns that function's int status unchanged. Otherwise it
 * returns DLL_NOT_LOADED. The wrapper keeps no state besides the handle and does not enforce any
 * call order between opening, setting properties, writing and closing.
 */
using System;
using System.Runtime.InteropServices;

using ELROTIA.Interfaces;


namespace ELROTIA.Plugins.Output
{
	internal class JCampWrapper
	{
		/// <summary>
		/// Status returned by every wrapper method in place of a native call whenever the module
		/// handle is zero.
		/// </summary>
		public static int DLL_NOT_LOADED	= -10;

		private const	int			MAX_LABEL_LENGTH = 50;
		/// <summary>
		/// Module handle from LoadLibrary, stored as an int; zero means no library is loaded, and
		/// every public method tests it before calling into the DLL.
		/// </summary>
		private			int			m_hModule;

		// Windows API for loading library
		[DllImport("kernel32")]
		private static extern int LoadLibrary(
			[MarshalAs(UnmanagedType.LPStr)] string LibFileName);
		// Windows API for disposing library
		[DllImport("kernel32")]
		private static extern bool FreeLibrary(int hLibModule);

		// import functions from JCampUDE.DLL
		[DllImport("JCampUDE.dll")]
		private static extern int openude();		
		[DllImport("JCampUDE.dll")]
		private static extern int closeude();
		[DllImport("JCampUDE.dll")]
		private static extern int setorigin([In,Out, MarshalAs(UnmanagedType.LPStr)]string origin);
		[DllImport("JCampUDE.dll")]
		private static extern int settitle([In,Out, MarshalAs(UnmanagedType.LPStr)]string title);
		[DllImport("JCampUDE.dll")]
		private static extern int setowner([In,Out, MarshalAs(UnmanagedType.LPStr)]string owner);
		[DllImport("JCampUDE.dll")]
		private static extern int setsampproc([In,Out, MarshalAs(UnmanagedType.LPStr)]string Sampproc);
		[DllImport("JCampUDE.dll")]
		private static extern int setdataprocess([In,Out, MarshalAs(UnmanagedType.LPStr)]string Dataprocess);
		[DllImport("JCampUDE.dll")]
		private static extern int setdatatype([In,Out,MarshalAs(UnmanagedType.LPStr)]string Datatype);
		[DllImport("JCampUDE.dll")]
		private static extern int setxunits([In,Out, MarshalAs(UnmanagedType.LPStr)]string Xunits);
		[DllImport("JCampUDE.dll")]
		private static extern int setyunits([In,Out, MarshalAs(UnmanagedType.LPStr)]string Yunits);
		[DllImport("JCampUDE.dll")]
		private static extern int setxvarname([In,Out, MarshalAs(UnmanagedType.LPStr)]string Xvarname);
		[DllImport("JCampUDE.dll")]
		private static extern int setyvarname([In,Out, MarshalAs(UnmanagedType.LPStr)]string Yvarname);
		[DllImport("JCampUDE.dll")]
		private static extern int setsamname([In,Out, MarshalAs(UnmanagedType.LPStr)]string Samplename);
		/// <summary>
		/// Takes the output file name as an ANSI string plus the X and Y data already converted to
		/// TMatrix, the form the native export receives.
		/// </summary>
		[DllImport("JCampUDE.dll")]
		private static extern int export([MarshalAs(UnmanagedType.LPStr)]string Samplename, TMatrix xbuf, TMatrix ybuf);



		/// <summary>
		/// Loads the C/C++ DLL
		/// </summary>
		public JCampWrapper(string udiDllPath)
		{
			// Free the library first.
			if (m_hModule != 0)
			{
				FreeLibrary(m_hModule);
			}
			// LoadLibrary returns zero when the DLL cannot be found or loaded, which is the
			// failure the next check catches.
			m_hModule = LoadLibrary(udiDllPath);
			if (m_hModule == 0)
			{
				// Throwing here means any JCampWrapper that is successfully constructed holds a
				// nonzero handle, so DLL_NOT_LOADED is returned only if the handle is later zero.
				throw(new Exception("JCAMP export library loading failed"));
			}
		}


		/// <summary>
		/// Initialize JCAMP-DX writer
		/// </summary>
		public int OpenUDE()
		{
			// The same guard appears in every public method: a zero handle short-circuits to
			// DLL_NOT_LOADED without touching the native library.
			if (m_hModule != 0)
			{
				return openude();
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Close JCAMP-DX writer
		/// </summary>
		public int CloseUDE()
		{
			if (m_hModule != 0)
			{
				return closeude();
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the origin property
		/// </summary>
		public int SetOrigin(string origin)
		{
			if(m_hModule != 0 )
			{
				// The native status is passed back as is; this wrapper neither interprets nor
				// converts it, and the other setters follow the same pattern.
				int	status = setorigin(origin);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the owner property
		/// </summary>
		public int SetOwner(string owner)
		{
			if(m_hModule != 0)
			{
				int	status	= setowner(owner);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the title property
		/// </summary>
		public int SetTitle(string title)
		{
			if(m_hModule != 0)
			{
				int	status	= settitle(title);
				return status;
			}
			else return DLL_NOT_LOADED;
		}


		/// <summary>
		/// Sets the samproc property
		/// </summary>
		public int SetSamProc(string samproc)
		{
			if(m_hModule != 0)
			{
				int	status	= setsampproc(samproc);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the dataprocess property
		/// </summary>
		public int SetDataProc(string dataproc)
		{
			if(m_hModule != 0)
			{
				int	status	= setdataprocess(dataproc);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the Datatype property
		/// </summary>
		public int SetDatatype(string datatype)
		{
			if(m_hModule != 0)
			{
				int	status	= setdatatype(datatype);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the Xunits property
		/// </summary>
		public int SetXUnits(string xunits)
		{
			if(m_hModule != 0)
			{
				int	status	= setxunits(xunits);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the Yunits property
		/// </summary>
		public int SetYUnits(string yunits)
		{
			if(m_hModule != 0)
			{
				int	status	= setyunits(yunits);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the Xvarname property
		/// </summary>
		public int SetXvarName(string xvarname)
		{
			if(m_hModule != 0)
			{
				int	status	= setxvarname(xvarname);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the Yvarname property
		/// </summary>
		public int SetYvarName(string yvarname)
		{
			if(m_hModule != 0)
			{
				int	status	= setyvarname(yvarname);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Sets the Samplename property
		/// </summary>
		public int SetsampleName(string samname)
		{
			if(m_hModule != 0)
			{
				int	status	= setsamname(samname);
				return status;
			}
			else return DLL_NOT_LOADED;
		}

		/// <summary>
		/// Write JCampDX file
		/// </summary>
		public int WriteJcamp(string filename, IMatrix X, IMatrix Y)
		{
			if(m_hModule != 0)
			{
				// Both IMatrix inputs are converted with Matrix.ConvertIMatrixToTMatrix, because
				// the imported export function is declared with TMatrix parameters rather than the
				// interface type.
				TMatrix	xbuf = Matrix.ConvertIMatrixToTMatrix(X);
				TMatrix	ybuf = Matrix.ConvertIMatrixToTMatrix(Y);
				// The filename argument fills the export parameter declared as Samplename, so the
				// value given to WriteJcamp is what the native call receives in that position.
				int	status   = export(filename, xbuf, ybuf);
				return status;
			}
			else return DLL_NOT_LOADED;
		}
	}
}
