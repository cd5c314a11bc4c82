/*
 * Wraps the native GramUDI library for managed callers. The constructor loads the library from a
 * given path and keeps the module handle. Every method checks that handle and returns
 * DLL_NOT_LOADED instead of calling native code when the load failed. Calls form a session:
 * OpenUDI first, then IsValidFile, AddFile and Import, then the count and array getters for a file
 * index, and CloseUDI last. Each method returns a status code, with 0 meaning success, and the
 * array getters copy native data into caller-sized managed arrays.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Managed mirror of the header record the library returns. As a C# struct it is laid out
    /// sequentially, so field order and types must match the native record for GetHeader to read
    /// it.
    /// </summary>
    struct THeader
    {
        public uint NumXVar;        // /* No. Y values (# of actual data points)        */ 
        public uint NumSams;        // /* No. of samples or sets                        */ 
        public uint NumYVar;        // /* No. secondary y data points 0 = no secondary  */
        public float FirstX;        // /* First X value in 3d                           */ 
        public float LastX;         // /* Last  X value in 3d                           */
        public float StepX;         // /* X value increment between points              */
        public int NoMetaInfo;      // /* Meta information not found                    */ 
        /// <summary>
        /// Address of the native meta text; it is copied as a raw pointer and not converted to a
        /// string here.
        /// </summary>
        public IntPtr pszMetaInfo;      // /* the meta info  */    
        public uint XType;          // /* the spectral units                            */
        public uint YType;          // /* the response units                            */
        public uint ZType; // /* the set                                       */
    }
    class GramsUDIWrapper
    {
        /// <summary>
        /// Status returned by every method when the library failed to load. It is the same value
        /// IsValidFile returns for an unlisted extension, so callers see both as one nonzero
        /// failure.
        /// </summary>
        public static int DLL_NOT_LOADED = 1;

        /// <summary>
        /// Handle from LoadLibrary, stored as an int. A value of 0 means the load failed, and it
        /// gates every native call.
        /// </summary>
        int m_hModule = 0;

        /// <summary>
        /// Loading the library by its full path first lets the DllImport entry points below, which
        /// name only GramUDI.dll, bind to the module already loaded in the process.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary")]
        static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string LibFileName);

        [DllImport("kernel32", EntryPoint = "FreeLibrary")]
        static extern bool FreeLibrary(int hLibModule);

        [DllImport("GramUDI.dll")]
        static extern int openudi();

        [DllImport("GramUDI.dll")]
        static extern int closeudi();

        [DllImport("GramUDI.dll")]
        static extern int importall();

        /// <summary>
        /// The native entry points take the file index by reference, so the wrappers pass their own
        /// int parameter, which is a local copy.
        /// </summary>
        [DllImport("GramUDI.dll")]
        static extern int import(ref int fileIndex, bool bReadVarNames);

        [DllImport("GramUDI.dll")]
        static extern int addfile([MarshalAs(UnmanagedType.LPStr)] string fileName);

        /// <summary>
        /// The library fills isValid through the reference. The bool type argument is the wrapper's
        /// isSpc flag, which is true for SPC and false for CFL.
        /// </summary>
        [DllImport("GramUDI.dll")]
        static extern int isvalidfile([MarshalAs(UnmanagedType.LPStr)] string fileName, bool type, ref bool isValid);

        [DllImport("GramUDI.dll")]
        static extern int getnumberofrows(ref int fileIndex, ref int nNumOfSamples);

        [DllImport("GramUDI.dll")]
        static extern int getnumberofxcols(ref int fileIndex, ref int nNumOfVariables);

        [DllImport("GramUDI.dll")]
        static extern int getnumberofycols(ref int fileIndex, ref int nNumOfVariables);

        /// <summary>
        /// The array getters below receive a pointer-sized slot into which the library writes the
        /// address of its own array.
        /// </summary>
        [DllImport("GramUDI.dll")]
        static extern int getdataarray(ref int nFileIndex, IntPtr dataArray);

        [DllImport("GramUDI.dll")]
        static extern int getrownames(ref int nFileIndex, ref int nSampleNameIndex, IntPtr dataRowNames);
        
        [DllImport("GramUDI.dll")]
        static extern int getcolnames(ref int nFileIndex, IntPtr dataColNames);

        [DllImport("GramUDI.dll")]
        static extern int getyvalues(ref int nFileIndex, IntPtr datayvalues);

        [DllImport("GramUDI.dll")]
        static extern int getheader(ref int nFileIndex, IntPtr dataHeader);

        /// <summary>
        /// Accepted extensions for each mode. IsValidFile splits them on '|', so several extensions
        /// can be listed in one string.
        /// </summary>
        String predefinedspcExtensions = ".spc";
        String predefinedcflExtensions = ".cfl";

        /// <summary>
        /// Loads the library at udiDllPath. A failed load leaves m_hModule at 0, and the wrapper
        /// returns DLL_NOT_LOADED from then on.
        /// </summary>
        public GramsUDIWrapper(string udiDllPath)
        {
            if (m_hModule != 0)
            {
                FreeLibrary(m_hModule);
            }
            m_hModule = LoadLibrary(udiDllPath);
        }

        public int OpenUDI()
        {
            if (m_hModule != 0)
                return openudi();
            else
                return DLL_NOT_LOADED;
        }

        public int AddFile(string sFileName)
        {
            if (m_hModule != 0)
                return addfile(sFileName);
            else
                return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Checks the extension against the list for the chosen mode before calling the library. A
        /// mismatch returns 1 without a native call and leaves isValid false. For example, "a.SPC"
        /// with isSpc true matches ".spc" ignoring case and goes on to the native check.
        /// </summary>
        public int IsValidFile(string sFileName, bool isSpc, out bool isValid)
        {
            isValid = false;
            var fileExt = Path.GetExtension(sFileName);
            string[] predefinedFileExtensions = null; ;

            if(isSpc)
                predefinedFileExtensions = predefinedspcExtensions.Split(new char[]{'|'});
             else
                predefinedFileExtensions = predefinedcflExtensions.Split(new char[] { '|' });

            foreach (string extension in predefinedFileExtensions)
            {
                if (fileExt.Equals(extension, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (m_hModule != 0)
                        return isvalidfile(sFileName, isSpc, ref isValid);
                    else
                        return DLL_NOT_LOADED;
                }
            }
            return 1;
            
        }
        public int Import(int fileIndex, bool bReadVarNames)
        {
            if (m_hModule != 0)
                return import(ref fileIndex, bReadVarNames);
            else
                return DLL_NOT_LOADED;
        }
        public int ImportAll()
        {
            if (m_hModule != 0)
                return importall();
            else
                return DLL_NOT_LOADED;
        }
        
        /// <summary>
        /// The out value starts at 0, so it reads 0 when the library is not loaded.
        /// </summary>
        public int GetNumberOfRows(int fileIndex, out int nNumSamples)
        {
            nNumSamples = 0;
            if (m_hModule != 0)
                return getnumberofrows(ref fileIndex, ref nNumSamples);
            else
                return DLL_NOT_LOADED;
        }
        public int GetNumberOfXCols(int fileIndex, out int nNumVariables)
        {
            nNumVariables = 0;
            if (m_hModule != 0)
                return getnumberofxcols(ref fileIndex, ref nNumVariables);
            else
                return DLL_NOT_LOADED;
        }
        public int GetNumberOfYCols(int fileIndex, out int nNumVariables)
        {
            nNumVariables = 0;
            if (m_hModule != 0)
                return getnumberofycols(ref fileIndex, ref nNumVariables);
            else
                return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Reads values.Length names. The library writes the address of an array of ANSI string
        /// pointers into the allocated slot; the pointers are copied out and each is converted to a
        /// managed string. The caller must size values to the native count, because exactly that
        /// many pointers are read. Only the slot allocated here is released; the native array is
        /// left to the library.
        /// </summary>
        public int GetRowNames(int fileIndex, int headerIndex, string[] values)
        {
            int length = values.Length;
            if (m_hModule != 0)
            {
                IntPtr preValues = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int nRetVal = getrownames(ref fileIndex, ref headerIndex, preValues);
                if (nRetVal == 0)
                {
                    //transform handles in rowptr to strings

                    IntPtr nativeArray = (IntPtr)Marshal.PtrToStructure(preValues, typeof(IntPtr));
                    IntPtr[] rowPtr = new IntPtr[length];

                    // Copies length pointer values, starting at the native array's address.
                    Marshal.Copy(nativeArray, rowPtr, 0, length);

                    for (int count = 0; count < length; count++)
                    {
                        values[count] = Marshal.PtrToStringAnsi(rowPtr[count]);

                    }
                }
                // The slot is freed whether the native call succeeded or failed.
                Marshal.FreeHGlobal(preValues);
                return nRetVal;
            }
            else
                return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Uses the same transfer as GetRowNames, for the column names of the given file.
        /// </summary>
        public int GetColNames(int fileIndex, string[]  values)
        {
            int length = values.Length;
            if (m_hModule != 0)
            {
                IntPtr preValues = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int nRetVal = getcolnames(ref fileIndex, preValues);

                if (nRetVal == 0)
                {
                    //transform handles in charptr to strings
                    IntPtr nativeArray = (IntPtr)Marshal.PtrToStructure(preValues, typeof(IntPtr));
                    IntPtr[] colPtr = new IntPtr[length];

                    Marshal.Copy(nativeArray, colPtr, 0, length);

                    for (int count = 0; count < length; count++)
                    {
                        values[count] = Marshal.PtrToStringAnsi(colPtr[count]);
                    }

                }

                Marshal.FreeHGlobal(preValues);
                return nRetVal;
            }
            else
                return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Uses the same transfer for the Y values, which arrive as strings. GRAMS sizes the array
        /// as rows times Y columns.
        /// </summary>
        public int GetYValues(int fileIndex, string[] values)
        {
            int length = values.Length;
            if(m_hModule !=0)
            {
                IntPtr preValues = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int nRetVal = getyvalues(ref fileIndex, preValues);

                if (nRetVal == 0)
                {
                    //transform handles in charptr to strings
                    IntPtr nativeArray = (IntPtr)Marshal.PtrToStructure(preValues, typeof(IntPtr));
                    IntPtr[] colPtr = new IntPtr[length];

                    Marshal.Copy(nativeArray, colPtr, 0, length);

                    for (int count = 0; count < length; count++)
                    {
                        values[count] = Marshal.PtrToStringAnsi(colPtr[count]);
                    }

                }

                Marshal.FreeHGlobal(preValues);
                return nRetVal;
            }
            return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Reads values.Length consecutive header records from the native address, advancing by the
        /// marshalled size of THeader for each one. A 2-element array reads the records at offsets
        /// 0 and SizeOf(THeader).
        /// </summary>
        public int GetHeader(int fileIndex, THeader[] values)
        {
            int length = values.Length;
            if (m_hModule != 0)
            {
                IntPtr preValues = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int nRetVal = getheader(ref fileIndex, preValues);

                if (nRetVal == 0)
                {
                    IntPtr ptEle = (IntPtr)Marshal.PtrToStructure(preValues, typeof(IntPtr));

                    for (int count = 0; count < length; count++)
                    {
                        values[count] = (THeader)Marshal.PtrToStructure(ptEle, typeof(THeader));
                        ptEle = (IntPtr)(ptEle.ToInt64() + Marshal.SizeOf(typeof(THeader)));
                    }

                }

                Marshal.FreeHGlobal(preValues);
                return nRetVal;
            }
            else
                return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Copies values.Length floats straight from the native float array whose address the
        /// library writes into the slot. With 3 rows and 4 X columns, the caller passes 12 floats.
        /// </summary>
        public int GetDataArray(int fileIndex, float[] values)
        {
            int length = values.Length;
            if (m_hModule != 0)
            {
                IntPtr preValues = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                int nRetVal = getdataarray(ref fileIndex, preValues);
                if (nRetVal == 0)
                {
                    IntPtr preArray = (IntPtr)Marshal.PtrToStructure(preValues, typeof(IntPtr));
                    Marshal.Copy(preArray, values, 0, length);
                }
                Marshal.FreeHGlobal(preValues);
                return nRetVal;
            }
            else
                return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Ends the session begun by OpenUDI. GRAMS calls it once after the file has been read or
        /// rejected.
        /// </summary>
        public int CloseUDI()
        {
            if (m_hModule != 0)
                return closeudi();
            else
                return DLL_NOT_LOADED;
        }
    }
}
