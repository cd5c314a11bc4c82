using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;




using ELROTIA.Interfaces;
namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Wraps the native reader library and the numeric library behind methods that return the
    /// native error codes. All reads go through the one static FileHandle, so every instance works
    /// on whichever file was opened last.
    /// </summary>
    class UnscFileReaderWrapper
    {
        #region UNSCRAMBLER DLL Imports

        [DllImport("kernel32")]
        private static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string LibFileName);


        [DllImport("kernel32")]
        private static extern bool FreeLibrary(int hLibModule);

        [DllImport("UnscReader.dll")]
        private static extern int openFileReaderHandle([In, Out] char[] sSampleName, ref int hFile);

        [DllImport("UnscReader.dll")]
        private static extern int getCreatorInfo(int hFile, [In, Out] char[] creatorInfo);

        [DllImport("UnscReader.dll")]
        private static extern int closeFileHandle(int hFile);

        [DllImport("UnscReader.dll")]
        private static extern int getFileVersion(int hFile, ref int fileVersion);

        [DllImport("UnscReader.dll")]
        private static extern int getAppVersion(int hFile, ref int appVersion);

        [DllImport("UnscReader.dll")]
        private static extern int getFileTypeCode(int hFile, ref int fileTypeCode);

        [DllImport("UnscReader.dll")]
        private static extern int getTotalPCs(int hFile, ref int totPCs);

        [DllImport("UnscReader.dll")]
        private static extern int getOptimalPCs(int hFile, ref int optPCs);

        [DllImport("UnscReader.dll")]
        private static extern int getValidationMethod(int hFile, ref int valMethod);

        [DllImport("UnscReader.dll")]
        private static extern int getCalibrationMethod(int hFile, ref int calMethod);

        [DllImport("UnscReader.dll")]
        private static extern int getModelCenter(int hFile, ref int modCenter);

        [DllImport("UnscReader.dll")]
        private static extern int getInitialGuessInfo(int hFile, ref int intitialGuess);

        [DllImport("UnscReader.dll")]
        private static extern int getModelSize(int hFile, ref int modSize);

        [DllImport("UnscReader.dll")]
        private static extern int getRotatedPCs(int hFile, ref int rotatedPcs);

        [DllImport("UnscReader.dll")]
        private static extern int getSampleProps(int hFile, [In, Out] TSampleProps[] sampleProps, int width, TMatrixID matrixID);

        [DllImport("UnscReader.dll")]
        private static extern int getVarProps(int hFile, [In, Out] TVarProps[] varProps, int width, TMatrixID matrixID);

        [DllImport("UnscReader.dll")]
        private static extern int getEMSCInfo(int hFile, ref TEMSCData emscData);

        [DllImport("UnscReader.dll")]
        private static extern int getNumSampleSet(int hFile, ref int nSets);
        [DllImport("UnscReader.dll")]
        private static extern int getNumVarSet(int hFile, ref int nSets);

        [DllImport("UnscReader.dll")]
        private static extern int getSampleSets(int hFile, [In, Out] TSet[] tSet);

        [DllImport("UnscReader.dll")]
        private static extern int getVarSets(int hFile, [In, Out] TSet[] tSet);

        [DllImport("UnscReader.dll")]
        private static extern int getSelSampleSet(int hFile, [In, Out] TSet[] tSet);

        [DllImport("UnscReader.dll")]
        private static extern int getSelXVarSet(int hFile, [In, Out] TSet[] tSet);

        [DllImport("UnscReader.dll")]
        private static extern int getSelYVarSet(int hFile, [In, Out] TSet[] tSet);

        [DllImport("UnscReader.dll")]
        private static extern int getContVarLevels(int hFile, int colIndex, TMatrixID matrixID, [In, Out] float[] levelValues);

        [DllImport("UnscReader.dll")]
        private static extern int getCatVarLevels(int hFile, int colIndex, TMatrixID matrixID, IntPtr sName);

        [DllImport("UnscReader.dll")]
        private static extern int getMatrix(int hFile, TMatrixID matrixID, TMatrix fMatrix);

        [DllImport("UnscReader.dll")]
        private static extern int getSamName(int hUDI, int nIndex, [In, Out] char[] sSampleName);

        [DllImport("UnscReader.dll")]
        private static extern int getVarName(int hUDI, int nIndex, [In, Out] char[] sVarName);

        [DllImport("UnscReader.dll")]
        private static extern int getNames(int hUDI, TMatrixID matrixID, int type, IntPtr sName);

        [DllImport("UnscReader.dll")]
        private static extern int getDimensions(int hFile, TMatrixID matrixID, ref int nPlanes, ref int nCols, ref int nRows);

        [DllImport("UnscReader.dll")]
        private static extern int getMiscInfo(int hFile, IntPtr transInfo, IntPtr output);

        [DllImport("UnscReader.dll")]
        private static extern int getRecalcInfo(int hFile, ref TRecalcInfo tRecalcInfo);

        [DllImport("corenumeric.dll")]
        private static extern void computeexvalidation(TMatrix pYPredCal, TMatrix pYCalVal, TMatrix pRMSEVal, TMatrix output, int nPCs);

        [DllImport("corenumeric.dll")]
        private static extern void compute_r2(TMatrix pY, TMatrix pYPredCal, TMatrix pYPredVal, TMatrix pYPredicted, TMatrix output, int nPCs);

        #endregion

        #region UNSCRAMBLER Constants

        /// <summary>
        /// Success code that callers compare results against, as in the usage examples below.
        /// </summary>
        public static int DLL_OK = 1;

        /// <summary>
        /// Returned by every wrapper method that needs the reader library when the constructor's
        /// LoadLibrary gave back 0. No native call is made in that case.
        /// </summary>
        public static int DLL_NOT_LOADED = 2;
        public static int ERROR_IN_IMPORT = -1;

        public static int UDIERR_FAILED = 0x1000; // unspecified error
        public static int UDIERR_NO_FILE_SELECTED = 0x1001; // user didn't select a file
        #endregion
        #region Private Members
        /// <summary>
        /// Module handle from LoadLibrary. Zero means the library could not be loaded, and the
        /// reader methods test this before each call.
        /// </summary>
        private int m_hModule;
        /// <summary>
        /// Static, so it is shared by all instances. Opening a file through one wrapper changes the
        /// file that every other wrapper reads.
        /// </summary>
        private static Int32 FileHandle;
        /// <summary>
        /// Buffer size in chars for a single variable name read by getVarName. Longer names would
        /// not fit.
        /// </summary>
        private const int MAX_LABEL_LENGTH = 50;

        #endregion

        #region Public methods

        public bool bDirty = true;

        /// <summary>
        /// Loads the reader library from an explicit path. Once it is loaded, Windows resolves
        /// later calls into UnscReader.dll to the module already loaded under that name.
        /// </summary>
        public UnscFileReaderWrapper(string udiDllPath)
        {
            //free the previously loaded dll if any
            if (m_hModule != 0)
            {
                FreeLibrary(m_hModule);
            }

            // Load the UNSCRAMBLER dynamic library file
            m_hModule = LoadLibrary(udiDllPath);

        }

        /// <summary>
        /// Opens a file specified by the filename
        /// </summary>
        /// <param name="fileName"> The file name</param>
        /// <returns>An Integer error code</returns>
        public Int64 openFileReader(string fileName)
        {
            // Starts at 0 and is passed by ref, so the native call can fill it in.
            int hFile = 0;
            if (m_hModule != 0)
            {
                char[] sFileName = new char[fileName.Length];
                // The native call reads the path up to a terminating null, which is added here.
                sFileName = (fileName + "\0").ToCharArray();
                Int32 ret = openFileReaderHandle(sFileName, ref hFile);
                // The handle is stored whatever the return code is. After a failed open, later
                // reads use whatever the native side wrote, which may be 0.
                FileHandle = hFile;
                return ret;
            }
            return DLL_NOT_LOADED;
        }




		/// <summary>
		/// Gets the information about the creator of the file.
		/// </summary>
		/// <param name="creatorInfo">The string containing the creator information</param>
		/// <returns>An Integer error code</returns>
		public Int64 getCreatorInfo(ref string creatorInfo)
		{
			if (m_hModule != 0)
			{
				// Fixed 100-char buffer for the creator text. The resulting string always has
				// length 100, including any trailing null chars, because nothing is trimmed here.
				char[] arr = new char[100];
				Int64 ret = getCreatorInfo(FileHandle, arr);
				creatorInfo = new string(arr);
				return ret;
			}
			return DLL_NOT_LOADED;
		}


        /// <summary>
        /// Closes the file
        /// </summary>
        /// <returns>An Integer error code</returns>
        public Int64 closeFileHandle()
        {
            if (m_hModule != 0)
            {
                return closeFileHandle(FileHandle);
            }
            return DLL_NOT_LOADED;
        }


        /// <summary>
        /// Gets version number of the file
        /// </summary>
        /// <param name="fileType">Elrotia file storage format version number</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetFileTypeVersion(ref Int32 fileType)
        {
            if (m_hModule != 0)
            {
                return getFileVersion(FileHandle, ref fileType);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets version number of the application
        /// </summary>
        /// <param name="fileType">Application version number</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetApplicationVersion(ref Int32 fileType)
        {
            if (m_hModule != 0)
            {
                return getAppVersion(FileHandle, ref fileType);
            }
            return DLL_NOT_LOADED;
        }


        /// <summary>
        /// Gets Type code of the file
        /// </summary>
        /// <param name="fileType">Type code of the file</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetFileTypeCode(ref Int32 fileType)
        {
            if (m_hModule != 0)
            {
                return getFileTypeCode(FileHandle, ref fileType);
            }
            return DLL_NOT_LOADED;
        }


        /// <summary>
        /// Gets number of sample sets in the file
        /// </summary>
        /// <param name="nSet">Number of sample sets</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetNumSampleSet(ref Int32 nSet)
        {
            if (m_hModule != 0)
            {
                return getNumSampleSet(FileHandle, ref nSet);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets number of variable sets in the file
        /// </summary>
        /// <param name="nSet">Number of variable sets</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetNumVariableSet(ref Int32 nSet)
        {
            if (m_hModule != 0)
            {
                return getNumVarSet(FileHandle, ref nSet);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets total number of PCs in the model
        /// </summary>
        /// <param name="totPcs">Total number of PCs</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetTotalPCs(ref Int32 totPcs)
        {
            if (m_hModule != 0)
            {
                return getTotalPCs(FileHandle, ref totPcs);
            }
            return DLL_NOT_LOADED;
        }


        /// <summary>
        /// Gets default number of PCs in the model
        /// </summary>
        /// <param name="optPcs">Default number of PCs</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetOptimalPCs(ref Int32 optPcs)
        {
            if (m_hModule != 0)
            {
                return getOptimalPCs(FileHandle, ref optPcs);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets the Validation Method
        /// </summary>
        /// <param name="fileType">Validation Method</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetValidationMethod(ref Int32 fileType)
        {
            if (m_hModule != 0)
            {
                return getValidationMethod(FileHandle, ref fileType);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets the Calibration Method
        /// </summary>
        /// <param name="fileType">Calibration Method</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetCalibrationMethod(ref Int32 fileType)
        {
            if (m_hModule != 0)
            {
                return getCalibrationMethod(FileHandle, ref fileType);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets true if model center information exists, false otherwise
        /// </summary>
        /// <param name="modCenter">Model center information flag</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetModelCenter(ref Int32 modCenter)
        {
            if (m_hModule != 0)
            {
                return getModelCenter(FileHandle, ref modCenter);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets true if initial guess information exists, false otherwise
        /// </summary>
        /// <param name="initialGuess">Initial guess information flag</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetInitialGuess(ref Int32 initialGuess)
        {
            if (m_hModule != 0)
            {
                return getInitialGuessInfo(FileHandle, ref initialGuess);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets min PCs counts to build the model
        /// </summary>
        /// <param name="modSize">Minimum pcs count</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetModelSize(ref Int32 modSize)
        {
            if (m_hModule != 0)
            {
                return getModelSize(FileHandle, ref modSize);
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets true if rotated PCs exist, false otherwise
        /// </summary>
        /// <param name="rotatedPcs">Rotated PCs existence</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetRotatedPCs(ref Int32 rotatedPcs)
        {
            if (m_hModule != 0)
            {
                return getRotatedPCs(FileHandle, ref rotatedPcs);
            }
            return DLL_NOT_LOADED;
        }


        /// <summary>
        /// Gets the matrix specified by matrix code.
        /// <p>
        /// Usage :
        /// <code>TMatrix     sample_scores;
        /// 
        /// MatplotOCX.initialiseMatrix(_wrapper.getLogProp(), _wrapper.getDims(TMatrixID.tmatScores));
        /// MatplotOCX.transferIntInfo();
        /// 
        /// int error = _wrapper.getMatrix(TMatrixID.tmatScores, sample_scores);
        /// if (error == UnscFileReaderWrapper.DLL_OK)
        ///   ....// do something with matrix and then dispose it
        /// MatplotOCX.disposeMatrix(sample_scores.id);
        /// </code>
        /// <p>
        /// Warning : Memory goes broken past Matrix of maximum size ~ 30,000 floats
        /// i.e. 120 kb. Note that the memory limit might vary slightly, but in general 
        /// getMatrix surely won't return successfully (returns error code -4)
        /// above ~50 000 floats.
        /// <p>
        /// For now get such matrix by dimensions (see example below), 
        /// or by chunks
        /// </summary>
        /// <param name="matrixID"> Matrix code.</param>
        /// A structure that contain references to the matrix created
        /// <returns>An Integer error code</returns>
        public Int64 getMatrix(TMatrixID matrixID, TMatrix fMatrix)
        {
            if (m_hModule != 0)
            {
                // Size is computed in long so large plane x column x row products cannot overflow
                // int. For example, 1 plane x 200 columns x 150 rows gives 30,000 floats.
                long totalCount = (long)fMatrix.NumColumns * (long)fMatrix.NumPlanes * (long)fMatrix.NumRows;
                // AddMemoryPressure rejects zero or negative amounts, so pressure is added only
                // when the matrix has elements.
                if (totalCount > 0)
                {
                    // Tells the GC how many unmanaged bytes the native fill will touch, at 4 bytes
                    // per float. The 30,000 floats above come to 120,000 bytes.
                    GC.AddMemoryPressure(totalCount * Marshal.SizeOf(typeof(float)));
                }
                Int64 resVal = getMatrix(FileHandle, matrixID, fMatrix);
                // Removes exactly the amount added above, using the same guard, so the pressure
                // stays balanced after each call.
                if (totalCount > 0)
                {
                    GC.RemoveMemoryPressure(totalCount * Marshal.SizeOf(typeof(float)));
                }
               return resVal;
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets the properties of a sample.
        /// <p>
        /// Usage :
        /// <code>TSampleProps[] sampleProps = new TSampleProps[_wrapper.getNumSamples()];
        /// 
        /// int error = _wrapper.GetSampleProps(sampleProps, TMatrixID.tmatScores, 0);
        /// if (error == UnscFileReaderWrapper.DLL_OK)
        /// {
        ///  for (int nSample = 0; nSample < _wrapper.getNumSamples(); nSample++ )
        ///  {
        ///    if (sampleProps[nSample].outlier != 0 )
        ///    ....// displays the name of samples that are outliers
        ///  }
        /// }
        /// </code>
        /// Orientation
        /// Outlier 1 if the sample is an outlier, 0 otherwise
        /// Leverage
        /// Include  1 if the sample is inlcuded in the data set, 0 otherwise
        /// H
        /// Q
        /// q99
        /// T2
        /// t99
        /// ObjectDistance
        /// </summary>
        /// <param name="sampleProps">An empty structure to be filled with the information</param>
        /// <param name="matrixID"> Matrix code.</param>
        /// <param name="width">Data mode/width value</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetSampleProps(TSampleProps[] sampleProps, TMatrixID matrixID, Int32 width)
        {
            if (m_hModule != 0)
            {
                // The caller must size the array beforehand, one element per sample. The native
                // side fills the existing elements in place. Note that the native argument order
                // is width before matrixID, the reverse of this method's parameters.
                Int64 retVal = getSampleProps(FileHandle, sampleProps, width, matrixID);
                return retVal;
            }
            return DLL_NOT_LOADED;
        }


        /// <summary>
        /// Gets the properties of a variable.
        /// <p>
        /// Usage :
        /// <code>TVarProps[] varProps = new TVarProps[_wrapper.getNumVar()];
        /// 
        /// int error = _wrapper.GetVarProps(varProps, TMatrixID.tmatScores, 0);
        /// if (error == UnscFileReaderWrapper.DLL_OK)
        /// {
        ///  for (int nVar = 0; nVar < _wrapper.getNumVar(); nVar++ )
        ///  {
        ///    if (varProps[nVar].Include != 0 )
        ///    ....// displays the name of variables that are included in the analysis
        ///  }
        /// }
        /// </code>
        /// Include  1 if the sample is include, 0 otherwise
        /// ResVar
        /// ResVarStdDev
        /// LastWeight
        /// SecWgt
        /// HeldWgt
        /// VarInY  1 = x-variable,  0 = y-variable
        /// TotVarInX
        /// </summary>
        /// <param name="varProps">An empty structure to be filled with the information</param>
        /// <param name="matrixID"> Matrix code.</param>
        /// <param name="width">Data mode/width value</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetVarProps(TVarProps[] varProps, TMatrixID matrixID, Int32 width)
        {
            if (m_hModule != 0)
            {
                // Same in-place fill as GetSampleProps. The caller allocates one element per
                // variable, and width comes before matrixID in the native call.
                Int64 retVal = getVarProps(FileHandle, varProps, width, matrixID);
                return retVal;
            }
            return DLL_NOT_LOADED;
        }

        public Int64 GetEMSCInfo(ref TEMSCData emscData)
        {
            if (m_hModule != 0)
            {
                // The struct is passed by ref so the native side writes straight into the caller's
                // value.
                Int64 retVal = getEMSCInfo(FileHandle, ref emscData);
                return retVal;
            }
            return DLL_NOT_LOADED;

        }
        /// <summary>
        /// Gets all the sample sets in the current UDI file.
        /// <p>
        /// Sets corresponding to Sample Name attribute (1), Sample
        /// Set attribute (2), Test Set attribute (3) and User Defined
        /// attribute (4) are created.
        /// <p>
        /// Usage :
        /// <code>
        /// TSet[]	sample_sets = new TSet[_nSampleSets];
        /// 
        /// int error = _wrapper.GetSampleSets(sample_sets);
        /// if (error == UnscFileReaderWrapper.DLL_OK)
        /// {
        ///  for (int i = 0; i < _nSampleSets; i++ )
        ///  {
        ///    // do something with sample_sets[i]
        ///  }
        /// }
        /// </code> 
        /// </summary>
        /// <param name="tSet">An empty structure to be filled with the information </param>
        /// <returns>An Integer error code</returns>
        public Int64 GetSampleSets(ref TSet[] tSet)
        {
            if (m_hModule != 0)
            {
                // The array is passed to native code as it stands and filled in place. The ref on
                // the parameter does not let the native side replace it, so the caller must
                // allocate enough elements first.
                Int64 retVal = getSampleSets(FileHandle, tSet);
                return retVal;
            }
            return DLL_NOT_LOADED;

        }

        /// <summary>
        /// Gets all the variable sets in the UDI file.
        /// <p>
        /// Sets corresponding to Variable Name attribute (1),  User Defined
        /// attribute (4) and Hidden/Unhidden attribute (5) are created.
        /// <p>
        /// Usage :
        /// <code>TSet[]	var_sets = new TSet[_nVarSets];
        /// 
        /// int error = _wrapper.GetVariableSets(var_sets);
        /// if (error == UnscFileReaderWrapper.DLL_OK)
        /// {
        ///  for (int i = 0; i < _nVarSets; i++ )
        ///  {
        ///   // do something with var_sets[i]
        ///  }
        /// }
        /// </code>
        /// </summary>
        /// <param name="tSet">An empty structure to be filled with the information</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetVariableSets(ref TSet[] tSet)
        {
            if (m_hModule != 0)
            {
                // Filled in place like the sample sets. The caller sizes the array from
                // GetNumVariableSet.
                Int64 retVal = getVarSets(FileHandle, tSet);
                return retVal;
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets the current sample set.
        /// <p>
        /// Usage :
        /// <code>
        /// TSet[]	select_sample_set = new TSet[_nSampleSets];
        /// 
        /// int error = _wrapper.GetSelSampleSet(select_sample_set);
        /// select_sample_set[0].nSamples gets number of items in the sample set
        /// select_sample_set[0].Members gets the set items
        /// select_sample_set[0].index gets the current sample set 
        ///  
        /// </code> 
        /// </summary>
        /// <param name="tSet">An empty structure to be filled with the information </param>
        /// <returns>An Integer error code</returns>
        public Int64 GetSelSampleSet(ref TSet[] tSet)
        {
            if (m_hModule != 0)
            {
                // Filled in place. The selected set comes back in the first element, as the usage
                // text shows.
                Int64 retVal = getSelSampleSet(FileHandle, tSet);
                return retVal;
            }
            return DLL_NOT_LOADED;

        }

        /// <summary>
        /// Gets the current x variables set.
        /// <p>
        /// Usage :
        /// <code>
        /// TSet[]	select_x_var_set = new TSet[_nVarSets];
        /// 
        /// int error = _wrapper.GetSelXVarSets(select_x_var_set);
        /// select_x_var_set[0].nSamples gets number of items in the variable set
        /// select_x_var_set[0].Members gets the set items
        /// select_x_var_set[0].index gets the current variable set 
        /// </code> 
        /// </summary>
        /// <param name="tSet">An empty structure to be filled with the information </param>
        /// <returns>An Integer error code</returns>
        public Int64 GetSelXVarSets(ref TSet[] tSet)
        {
            if (m_hModule != 0)
            {
                // Filled in place. The selected x-variable set is read from the first element.
                Int64 retVal = getSelXVarSet(FileHandle, tSet);
                return retVal;
            }
            return DLL_NOT_LOADED;
        }
			
		/// <summary>
		/// Gets the current y variables set.
		/// <p>
		/// Usage :
		/// <code>
		/// TSet[]	select_y_var_set = new TSet[_nVarSets];
		/// 
		/// int error = _wrapper.GetSelYVarSets(select_y_var_set);
		/// select_y_var_set[0].nSamples gets number of items in the variable set
		/// select_y_var_set[0].Members gets the set items
		/// select_y_var_set[0].index gets the current variable set 
		/// </code> 
		/// </summary>
		/// <param name="tSet">An empty structure to be filled with the information </param>
		/// <returns>An Integer error code</returns>
		public Int64 GetSelYVarSets(ref TSet[] tSet)
		{
			if (m_hModule != 0)
			{
				// Filled in place. The selected y-variable set is read from the first element.
				Int64 retVal = getSelYVarSet(FileHandle, tSet);
				 return retVal;
			}
			return DLL_NOT_LOADED;
		}

        /// <summary>
        /// Gets the levels of continuous decriptors
        /// <p>
        /// Usage :
        /// <code>float[] levelset_1 = new float[_wrapper.getLevelSetSize(1)];
        /// 
        /// int erreur = _wrapper.GetContVarLevels(TMatrixID.tmatMeans, 1, levelset_1);
        /// levelset_1 gets the levels of continuous variable 1 (i.e. temp. as Independent variable)
        /// 
        /// </code>
        /// 
        /// </summary>
        /// <param name="matrixID"> Matrix code.</param>
        /// <param name="index">Index of the descriptor</param>
        /// <param name="value">Array of floats to be filled with the information</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetContVarLevels(TMatrixID matrixID, int index, ref float[] value)
        {
            if (m_hModule != 0)
            {
				// The caller's float array must already hold one slot per level. The native side
				// writes into it, and the array reference itself is not replaced.
				Int64 retVal = getContVarLevels(FileHandle, index, matrixID, value);
				return retVal;
            }
            return DLL_NOT_LOADED;

        }


        /// <summary>
        /// Gets the levels of categorical decriptors
        /// <p>
        /// Usage :
        /// <code>
        /// string[] labels = new string[_wrapper.getLevelSetSize(0)];
        /// int erreur = _wrapper.GetCatVarLevels(TMatrixID.tmatMeans, 1, labels);
        /// now labels will contain all distinct categories of X variables
        /// </code> 
        /// </summary>
        /// <param name="matrixID"> Matrix code.</param>
        /// <param name="index">Index of categorical variable</param>
        /// <param name="value">The String array containing the level information</param>
        /// <returns>An Integer error code</returns>
        public Int64 GetCatVarLevels(TMatrixID matrixID, int index, ref string[] value)
        {
            if (m_hModule != 0)
            {
                // The number of levels read is taken from the caller's array length, so the array
                // must be sized beforehand. With an empty array nothing is allocated per entry,
                // and no strings are read back.
                int numSelCategories = value.Length;
                // Unmanaged table of pointers, one per level, handed to the native side as a
                // char** it writes into.
                IntPtr sName = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)) * numSelCategories);
                IntPtr[] pointers = new IntPtr[numSelCategories];
                for (int i = 0; i < numSelCategories; i++)
                {
                    // Each level gets a fixed buffer of 40 marshaled chars. The native side writes
                    // one ANSI string into each buffer.
                    pointers[i] = Marshal.AllocHGlobal(40 * Marshal.SizeOf(typeof(char)));
                }
                // Copies the buffer addresses into the unmanaged table so native code sees them as
                // consecutive pointers.
                Marshal.Copy(pointers, 0, sName, numSelCategories);
                long retVal = getCatVarLevels(FileHandle, index, matrixID, sName);

                for (int i = 0; i < numSelCategories; i++)
                {
                    // Read as ANSI and copied into a managed string, so the buffers can be freed
                    // right after.
                    value[i] = Marshal.PtrToStringAnsi(pointers[i]);
                }
                // Frees both the table and every per-level buffer. These are all allocated here,
                // so nothing is left to the native side to release.
                Marshal.FreeHGlobal(sName);
                for (int i = 0; i < numSelCategories; i++)
                {
                    Marshal.FreeHGlobal(pointers[i]);
                }
                return retVal;
            }
            return DLL_NOT_LOADED;

        }


        /// <summary>
        /// Gets the name of a variable
        /// </summary>
        /// <param name="index">Index of the variable</param>
        /// <param name="sVarName">Variable name </param>
        /// <returns>An Integer error code</returns>
        public Int64 getVarName(int index, ref string sVarName)
        {
            // Set to empty first, so the caller gets "" rather than its previous value when the
            // library is not loaded.
            sVarName = String.Empty;
            if (m_hModule != 0)
            {
                char[] arr = new char[MAX_LABEL_LENGTH];
                Int64 ret = getVarName(FileHandle, index, arr);
                // Trailing null chars from the fixed 50-char buffer are trimmed, so a name of 7
                // chars comes back with length 7.
                sVarName = new String(arr).TrimEnd('\0');
                return ret;
            }
            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets the number of planes, columns, and rows of the
        ///matrix specified by matrix code.
        /// </summary>
        /// <param name="matrixID">Matrix code.</param>
        /// <param name="nPlanes">:</param>
        /// <param name="nCols">:</param>
        /// <param name="nRows">:</param>
        /// <returns>An Integer error code</returns>
        public Int64 getDimensions(TMatrixID matrixID, out int nPlanes, out int nCols, out int nRows)
        {
            // The out parameters must be assigned on every path. When the library is not loaded,
            // the caller sees 0 x 0 x 0.
            nPlanes = 0;
            nRows = 0;
            nCols = 0;
            if (m_hModule != 0)
			{
				// Passed by ref because the native signature takes references. The native order is
				// planes, columns, rows.
				Int64 retVal = getDimensions(FileHandle, matrixID, ref nPlanes, ref nCols, ref nRows);
				 return retVal;
			}

            return DLL_NOT_LOADED;
        }

        /// <summary>
        /// Gets the name of all categorical variables from descriptors matrix.
        /// <p>
        /// NOTE: This routine is provided to translate categorical descriptors from matrix
        /// to factors. An internal counter keeps track of the occurence of the strings in 
        /// the descriptors matrix.
        /// </summary>
        /// <param name="matrixID">Matrix code.</param>
        /// <param name="type"> 0 for categorical variables (a row must be fully coded with 1s and 0s),
        /// 1 for generic string variables.
        /// </param>
        /// <param name="sVarName">String vector.</param>
        /// <returns>An Integer error code</returns>
        public Int64 getNames(TMatrixID matrixID, Int32 type, string[] sVarName)
        {
            if (m_hModule != 0)
            {
                // As in GetCatVarLevels, the caller's array length decides how many names are
                // read. Each name gets a 40-char ANSI buffer.
                int numSelCategories = sVarName.GetLength(0);
                IntPtr sName = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)) * numSelCategories);
                IntPtr[] pointers = new IntPtr[numSelCategories];
                for (int i = 0; i < numSelCategories; i++)
                {
                    pointers[i] = Marshal.AllocHGlobal(40 * Marshal.SizeOf(typeof(char)));
                }
                Marshal.Copy(pointers, 0, sName, numSelCategories);
                // Native code fills the pre-allocated buffers through the pointer table. Nothing
                // is reallocated on the native side for these strings.
                long retVal = getNames(FileHandle, matrixID, type, sName);

                for (int i = 0; i < numSelCategories; i++)
                {
                    sVarName[i] = Marshal.PtrToStringAnsi(pointers[i]);
                }
                // All buffers were allocated in this method and are released here after their
                // contents have been copied into managed strings.
                Marshal.FreeHGlobal(sName);
                for (int i = 0; i < numSelCategories; i++)
                {
                    Marshal.FreeHGlobal(pointers[i]);
                }

                return retVal;
            }
            return DLL_NOT_LOADED;
        }



        /// <summary>
        /// computes the exvalidation matrix.
        /// </summary>
        /// <param name="pYPredCal">predicted y data from calibration.</param>
        /// <param name="pYCalVal">predicted y data obtained by crossvalidation.</param>
        /// <param name="pRMSEVal">rmse values obtained per number of factors.</param>
        /// <param name="pOutput">output matrix.</param>
        /// <param name="numPCs">number of factors.</param>
        public void ComputeExvalidation(TMatrix pYPredCal, TMatrix pYCalVal, TMatrix pRMSEVal, TMatrix pOutput, Int32 numPCs)
        {
            // Calls into corenumeric.dll directly, with no module check, so this works even when
            // the reader library failed to load. The output matrix must be allocated by the
            // caller.
            computeexvalidation(pYPredCal, pYCalVal, pRMSEVal, pOutput, numPCs);
        }


        /// <summary>
        /// computes the r2 matrix.
        /// </summary>
        /// <param name="pY">tregressand(Y) matrix.</param>
        /// <param name="pYPredCal">predicted y data from calibration.</param>
        /// <param name="pYPredVal">predicted y data from crossvalidation.</param>
        /// <param name="pYPredicted">predicted y data.</param>
        /// <param name="pOutput">output matrix.</param>
        /// <param name="numPCs">number of factors.</param>
        public void Compute_r2(TMatrix pY, TMatrix pYPredCal, TMatrix pYPredVal, TMatrix pYPredicted, TMatrix pOutput, Int32 numPCs)
        {
            // Like ComputeExvalidation, this goes straight to corenumeric.dll without checking
            // m_hModule. The results are written into pOutput.
            compute_r2(pY, pYPredCal, pYPredVal, pYPredicted, pOutput, numPCs);
        }

        /// <summary>
        /// Gets all the Misc information
        /// </summary>
        /// <param name="transValues">Array of floats to be filled with the transformation info</param>
        /// <param name="wMatrix">W matrix </param>


        /// <returns>An Integer error code</returns>
        public Int64 GetMiscInfo(ref string[] transValues, ref TMatrix wMatrix)
        {
			if (m_hModule != 0)
			{
				// One pointer-sized slot that native code sets to the address of its
				// transformation-info block.
				IntPtr transInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
				// One pointer-sized slot that native code sets to the address of its W matrix.
				IntPtr wMat = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
				// The id is set before the call. It remains on the caller's matrix unless a W
				// matrix comes back and replaces the whole struct.
				wMatrix.id = 2000;
				int retVal = getMiscInfo(FileHandle, transInfo, wMat);
				// In this call a return of 0 is taken as success. That differs from DLL_OK used by
				// the other methods.
				if (retVal == 0)
				{
					// Dereferences each slot to get the pointer the native side stored. Zero means
					// the block was not supplied.
					IntPtr pMisc = (IntPtr)Marshal.PtrToStructure(transInfo, typeof(IntPtr));
					IntPtr pMat = (IntPtr)Marshal.PtrToStructure(wMat, typeof(IntPtr));
					// The W matrix is copied out of native memory only when its pointer is
					// non-zero. Otherwise wMatrix keeps the id set above.
					if (pMat != IntPtr.Zero) wMatrix = (TMatrix)Marshal.PtrToStructure(pMat, typeof(TMatrix));
					if (pMisc != IntPtr.Zero)
					{
						TTransInfo misc = (TTransInfo)Marshal.PtrToStructure(pMisc, typeof(TTransInfo));
						// nCount gives the number of string pointers held at misc.Values. For
						// example, a count of 3 copies three pointers and produces a three-element
						// array.
						int iCount = misc.nCount;
						// transValues is replaced only when the transformation block exists.
						// Otherwise the caller's array is left as it was.
						transValues = new String[iCount];
						IntPtr[] pt = new IntPtr[iCount];
						Marshal.Copy(misc.Values, pt, 0, iCount);

						for (int i = 0; i < iCount; i++)
						{
							// Each entry is copied as an ANSI string out of memory that the native
							// side owns.
							transValues[i] = Marshal.PtrToStringAnsi(pt[i]);
						}

					}
				}
				// Only the two slot buffers allocated here are freed. The blocks they pointed to
				// are left to the native side.
				Marshal.FreeHGlobal(transInfo);
				Marshal.FreeHGlobal(wMat);
				return retVal;
			}
			return DLL_NOT_LOADED;
        }
        /// <summary>
        /// Gets the Recalc settings
        /// </summary>
        /// <param name="tRecalcInfo">Recalc settings</param>


		/// <returns>An Integer error code</returns>
		public Int64 GetRecalcInfo(ref TRecalcInfo tRecalcInfo)
		{
			if (m_hModule != 0)
			{
				// The settings struct is passed by ref and filled directly by the native call.
				Int64 retVal = getRecalcInfo(FileHandle, ref tRecalcInfo);
				return retVal;
			}
			return DLL_NOT_LOADED;
		}
        #endregion  
    }
}
