/*
 * Loads a native import library by path and wraps its exports as managed calls that return integer
 * status codes. Each wrapper first checks the module handle and returns DLL_NOT_LOADED when it is
 * zero. Otherwise it allocates a pointer-sized unmanaged slot, lets the native function write a
 * pointer into it, follows that pointer and marshals the structures or ANSI strings found there.
 * GetMatInfo lists a file's matrices with their sizes and type, GetNumMat and GetTextMat then copy
 * one matrix by name, and CleanMat comes last.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Read straight out of native memory with Marshal.PtrToStructure, so the field order and sizes
    /// must match the native layout; pszMatName points to an ANSI string held by the native side.
    /// </summary>
    public struct TMatInfo
    {
        public int nRows;
        public int nCols;
        public int iType;
        public IntPtr pszMatName;
    }

    /// <summary>
    /// Contains wrapper functions to interface with the importer DLL
    /// </summary>
    internal class NetCDFWrapper
    {
        #region Private Variables

        /// <summary>
        /// Module handle from LoadLibrary; zero means no library, and every wrapper tests it before
        /// calling into the DLL.
        /// </summary>
        private int m_hModule;

        [DllImport("kernel32")]
        static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string LibFileName);

        [DllImport("kernel32")]
        static extern bool FreeLibrary(int hLibModule);

        /// <summary>
        /// The char[] name is marshalled as ANSI characters without a terminator being added, so
        /// callers append "\0" themselves.
        /// </summary>
        [DllImport("NetCDFUDI.dll", CharSet = CharSet.Ansi)]
        static extern int getmatinfo(char[] sFileName, ref int matCount, IntPtr matInfo);

        [DllImport("NetCDFUDI.dll", CharSet = CharSet.Ansi)]
        static extern int getmatrix(char[] sArrName, IntPtr matArray);

        [DllImport("NetCDFUDI.dll", CharSet = CharSet.Ansi)]
        static extern int cleanmat();

        [DllImport("NetCDFUDI.dll", CharSet = CharSet.Ansi)]
        static extern int isvalidfile([MarshalAs(UnmanagedType.LPStr)]string fileName, ref bool isValid);

        [DllImport("NetCDFUDI.dll", CharSet = CharSet.Ansi)]
        static extern int geterror(IntPtr error);

        #endregion

        #region Public Variables

        public static int DLL_OK = 1;

        public static int DLL_NOT_LOADED = -10;

        public static int ERROR_IN_IMPORT = -1;

        public static int UDIERR_FAILED = 0x1000;

        public static int UDIERR_NO_FILE_SELECTED = 0x1001;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public NetCDFWrapper(string udiDllPath)
        {
            if (m_hModule != 0)
                FreeLibrary(m_hModule);
            // Loading the DLL by path first lets the DllImport declarations, which name it without
            // a path, bind to the module already in the process.
            m_hModule = LoadLibrary(udiDllPath);
            if (m_hModule == 0)
                throw new Exception("NetCDF import library loading failed");
        }

        #endregion

        #region Wrapper Functions

        /// <summary>
        /// Only the extensions .cdf and .nc (any letter case) reach the native check. Any other
        /// extension returns DLL_OK with isValid left false, so callers must read isValid and not
        /// only the code. For example "run.NC" goes to isvalidfile, while "run.txt" or a name
        /// without an extension returns at once.
        /// </summary>
        public int IsValidFile(string sFileName, out bool isValid)
        {
            isValid = false;
            string fileExt = Path.GetExtension(sFileName);
            string[] netExt = ".cdf|.nc".Split('|');
            foreach (string ext in netExt)
        	{
                if (fileExt.Equals(ext, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (m_hModule != 0)
                        return isvalidfile(sFileName, ref isValid);
                    else
                        return DLL_NOT_LOADED;
                }
            }
            return DLL_OK;
        }

        /// <summary>
        /// The native call writes the address of its message string into the slot; that string is
        /// copied into sError and only the slot is freed here.
        /// </summary>
        public int GetError(ref string sError)
        {
            if (m_hModule != 0)
            {
                IntPtr error = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int result = geterror(error);
                IntPtr IntgVal = (IntPtr)Marshal.PtrToStructure(error, typeof(IntPtr));
                sError = Marshal.PtrToStringAnsi(IntgVal);
                Marshal.FreeHGlobal(error);
                return result;
            }
            else
                return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Unlike DLL_OK, a native result of 0 means success here. values is sized to matCount even
        /// when the call fails, but only filled on success.
        /// </summary>
        public long GetMatInfo(string fileName, ref int matCount, ref TMatInfo[] values)
        {
            if (m_hModule != 0)
            {
                char[] fileNameChar;
                fileNameChar = new char[fileName.Length];
                // Appends the terminator the native side needs to find the end of the name.
                fileNameChar = (fileName + "\0").ToCharArray();
                IntPtr ptrMatInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int result = getmatinfo(fileNameChar, ref matCount, ptrMatInfo);
                values = new TMatInfo[matCount];
                if (result == 0)
                {
                    // Follows the pointer the native call stored in the slot to reach its
                    // contiguous array of TMatInfo records.
                    IntPtr tmatInfo = (IntPtr)Marshal.PtrToStructure(ptrMatInfo, typeof(IntPtr));
                    for (int i = 0; i < matCount; i++)
                    {
                        values[i] = (TMatInfo)Marshal.PtrToStructure(tmatInfo, typeof(TMatInfo));
                        Marshal.PtrToStringAnsi(values[i].pszMatName);
                        // Steps one record forward: on a 64-bit process three ints plus 4 bytes of
                        // padding plus an 8-byte pointer give 24 bytes, on a 32-bit process 16.
                        tmatInfo = (IntPtr)(tmatInfo.ToInt64() + Marshal.SizeOf(typeof(TMatInfo))); ;
                    }
                }
                Marshal.FreeHGlobal(ptrMatInfo);
                return result;
            }
            else
                return DLL_NOT_LOADED;
        }

        /// <summary>
        /// The caller's array length alone sets how many floats are read from the native buffer, so
        /// it is sized from the rows and columns reported by GetMatInfo.
        /// </summary>
        public long GetNumMat(string sArrName, float[] dataValues)
        {
            int len = dataValues.Length;
            if (m_hModule != 0)
            {
                char[] matNameChar;
                matNameChar = new char[sArrName.Length];
                matNameChar = (sArrName + "\0").ToCharArray();
                IntPtr ptrMat;
                ptrMat = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int result = getmatrix(matNameChar, ptrMat);
                if (result == 0)
                {
                    // Two levels of indirection: the slot holds a pointer to a TNumMat, whose
                    // Values points at the float data.
                    IntPtr tempMat = (IntPtr)Marshal.PtrToStructure(ptrMat, typeof(IntPtr));
                    TNumMat intMat = (TNumMat)Marshal.PtrToStructure(tempMat, typeof(TNumMat));
                    Marshal.Copy(intMat.Values, dataValues, 0, len);
                }
                return result;
            }
            else
                return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Values in the TTextMat points to an array of string pointers; the first len of them are
        /// copied out and each is converted from ANSI.
        /// </summary>
        public long GetTextMat(string sArrName, string[] dataValues)
        {
            int len = dataValues.Length;
            if (m_hModule != 0)
            {
                char[] matNameChar;
                matNameChar = new char[sArrName.Length];
                matNameChar = (sArrName + "\0").ToCharArray();
                IntPtr temp;
                temp = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int result = getmatrix(matNameChar, temp);
                if (result == 0)
                {
                    IntPtr IntgVal = (IntPtr)Marshal.PtrToStructure(temp, typeof(IntPtr));
                    TTextMat values = (TTextMat)Marshal.PtrToStructure(IntgVal, typeof(TTextMat));
                    IntPtr[] ptr2 = new IntPtr[len];
                    Marshal.Copy(values.Values, ptr2, 0, len);
                    for (int i = 0; i < len; i++)
                    {
                        dataValues[i] = Marshal.PtrToStringAnsi(ptr2[i]);
                    }
                }
                return result;
            }
            else
                return DLL_NOT_LOADED;
        }

        /// <summary>
        /// This function cleans up all the memory. You must call this function once all the results
        /// have been retrieved.
        /// </summary>
        public int CleanMat()
        {
            if (m_hModule != 0)
                return cleanmat();
            else
                return DLL_NOT_LOADED;
        }
        #endregion
    }
}
