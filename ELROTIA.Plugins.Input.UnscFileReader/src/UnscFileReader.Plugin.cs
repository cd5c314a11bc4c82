/*
 * Imports one legacy data or model file through a native reader library and returns it as a result
 * tree. ReadData gets the file name from a dialog or from the "filename" parameter, checks that
 * the library file exists, opens the reader and hands it to ReadFile, closing the handle
 * afterwards whatever happens. ReadFile picks its branch from the extension. A data file yields a
 * single root matrix, while a model file yields one child node per matrix its lookup tables allow,
 * plus component counts, sets and pretreatments. ReadMatrix copies each matrix out through an
 * unmanaged buffer, and AddSets turns the file's sets into ranges; Initialize must run first,
 * since reads report through app.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Reads the legacy data files (*.00D ...) and model files (*.10M ...) through UnscReader.dll: a data file gives
    /// its raw data matrix, a model file one node per matrix it holds (named, ordered and transposed as MatrixList
    /// says), with the model's pretreatments and sample/variable sets on the result.
    /// </summary>
    public class UnscFileReader : IPlugin, IInput
    {
        private IApplication app;
        // The reader library is kept in the application's executable path
        private string dllPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "UnscReader.dll");
        private MatrixList matrixList = new MatrixList();
        private MatrixHelper helper = new MatrixHelper();

        #region IInput Members

        public bool IsValid(string filename)
        {
            // A null name is refused, and the extension is upper-cased before FileExtensions
            // judges it, so ".00d" and ".00D" are treated alike.
            return filename != null && FileExtensions.IsValidExtionsion(Path.GetExtension(filename).ToUpperInvariant());
        }

        /// <summary>
        /// With "showdialog" "true" the file is picked in a dialog, else "filename" is read. Returns null when the
        /// file cannot be read.
        /// </summary>
        public IResult ReadData(Dictionary<string, string> parameter)
        {
            string fileName;
            // Only the exact lower-case string "true" opens the dialog; a file picked there skips
            // IsValid, so an unsuitable one is rejected only by openFileReader.
            if (parameter.ContainsKey("showdialog") && parameter["showdialog"] == "true")
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Legacy data and model files (*.??D;*.??M)|*.??D;*.??M|All Files (*.*)|*.*" })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return null;
                    fileName = dialog.FileName;
                }
            }
            else if (parameter.ContainsKey("filename") && IsValid(parameter["filename"]))
                fileName = parameter["filename"];
            else
                return null;

            // The library's presence is checked before the wrapper is built, so a missing library
            // ends the read with a status message.
            if (!File.Exists(dllPath))
            {
                app.SetStatusBarTextBlink("Required component was not found", 0);
                return null;
            }
            UnscFileReaderWrapper wrapper = new UnscFileReaderWrapper(dllPath);
            if (wrapper.openFileReader(fileName) != UnscFileReaderWrapper.DLL_OK)
            {
                app.SetStatusBarTextBlink("Invalid file: " + Path.GetFileName(fileName), 0);
                return null;
            }
            // From here the handle is open, and the finally closes it on every path out of
            // ReadFile, including null results and exceptions.
            try
            {
                return ReadFile(wrapper, fileName, parameter);
            }
            finally
            {
                wrapper.closeFileHandle();
            }
        }

        #endregion

        private IResult ReadFile(UnscFileReaderWrapper wrapper, string fileName, Dictionary<string, string> parameter)
        {
            // A "nameas" parameter replaces the file name as the name of the result and of a data
            // file's matrix.
            string name = parameter.ContainsKey("nameas") ? parameter["nameas"] : Path.GetFileNameWithoutExtension(fileName);
            // typeCode starts at 0; whatever GetFileTypeCode leaves in it is stored as metadata
            // and, for a model, passed to PretreatmentInfo.
            int typeCode = 0;
            wrapper.GetFileTypeCode(ref typeCode);
            IResult result = new Result(name);
            result.SetMetadata("filename", fileName);
            result.SetMetadata("filetype", typeCode.ToString());

            // ".10M" ends in "M" and is read as a model, while ".00D", or a name with no
            // extension, takes the data branch.
            if (!Path.GetExtension(fileName).ToUpperInvariant().EndsWith("M"))
            {
                // A data file: its raw data, with the sample and variable sets as ranges
                IMatrix data = ReadMatrix(wrapper, TMatrixID.midRAWDATA);
                if (data == null)
                    return null;
                data.SetName(name);
                data.SetMetadata("filename", fileName);
                AddSets(wrapper, data);
                result.AddRootNode(new Node(data));
                app.Audit("Data imported from file " + fileName + " of size " + data.GetSize(0) + "x" + data.GetSize(1));
                return result;
            }

            // The lookup tables are loaded on every model read into the plugin's shared
            // MatrixList.
            matrixList.LoadMatrixNames();
            matrixList.LoadMatrixInternalNames();
            matrixList.LoadMatrixOrder();
            matrixList.LoadNotAddlist();
            matrixList.LoadTransposeMatrices();
            List<IMatrix> matrices = new List<IMatrix>();
            foreach (KeyValuePair<float, string> entry in matrixList.matixNames)
            {
                // Each float key is cast to int and serves both as the matrix id and as the lookup
                // in lstNotAddinList.
                int id = (int)entry.Key;
                if (matrixList.lstNotAddinList.Contains(id))
                    continue;
                IMatrix matrix = ReadMatrix(wrapper, (TMatrixID)id);
                // Ids that the file lacks or that read as empty are skipped rather than failing
                // the import.
                if (matrix == null)
                    continue;
                string internalName;
                // Without an internal name, TryGetValue leaves internalName null; the matrix is
                // then not transposed, and its display name also serves as the internal name that
                // Order looks up.
                matrixList.matixIntNames.TryGetValue(entry.Key, out internalName);
                if (internalName != null && matrixList.lstTranspose.Contains(internalName))
                    matrix = helper.Traspose(matrix);
                matrix.SetName(entry.Value, internalName ?? entry.Value);
                matrices.Add(matrix);
            }
            // A model with no readable matrix gives null, and the finally still closes the handle.
            if (matrices.Count == 0)
                return null;
            // Matrices named in MatrixList's order come first, in that order; the rest follow as read
            matrices.Sort((a, b) => Order(a).CompareTo(Order(b)));
            foreach (IMatrix matrix in matrices)
                result.AddChildNode(result.GetRootNode(), new Node(matrix));

            // pcs is reused for both counts, and each count is stored only if its call succeeds.
            int pcs = 0;
            if (wrapper.GetTotalPCs(ref pcs) == UnscFileReaderWrapper.DLL_OK)
                result.SetMetadata("totalpcs", pcs.ToString());
            if (wrapper.GetOptimalPCs(ref pcs) == UnscFileReaderWrapper.DLL_OK)
                result.SetMetadata("optimalpcs", pcs.ToString());
            // The sets go on the first matrix after sorting, which is the earliest in MatrixList's
            // order.
            AddSets(wrapper, matrices[0]);
            string[] transValues = null;
            TMatrix weights = new TMatrix();
            // Pretreatments are recorded only when the library returns at least one value; weights
            // is not used further.
            if (wrapper.GetMiscInfo(ref transValues, ref weights) == UnscFileReaderWrapper.DLL_OK && transValues != null && transValues.Length > 0)
                new PretreatmentInfo(typeCode, result, app).SetPretreatmentInfo(transValues);
            app.Audit("Model imported from file " + fileName + " with " + matrices.Count + " matrices");
            return result;
        }

        private int Order(IMatrix matrix)
        {
            int index = matrixList.lstMatrixOrder.IndexOf(matrix.GetInternalName());
            // Names missing from lstMatrixOrder get int.MaxValue and so sort after all listed
            // ones: with the order ["B", "A"], B gives 0, A gives 1 and any other name gives
            // int.MaxValue.
            return index < 0 ? int.MaxValue : index;
        }

        /// <summary>Reads one matrix with its names and category levels; null when the file has none of that id.</summary>
        private IMatrix ReadMatrix(UnscFileReaderWrapper wrapper, TMatrixID id)
        {
            int planes, cols, rows;
            // A zero in any dimension means there is no matrix, and the method returns before any
            // memory is allocated.
            if (wrapper.getDimensions(id, out planes, out cols, out rows) != UnscFileReaderWrapper.DLL_OK || rows * cols * planes == 0)
                return null;
            TMatrix tMatrix = new TMatrix { NumRows = rows, NumColumns = cols, NumPlanes = planes };
            // The buffer holds one float per element: 10 rows by 100 columns by 1 plane take 4000
            // bytes.
            tMatrix.aData = Marshal.AllocHGlobal(rows * cols * planes * sizeof(float));
            if (wrapper.getMatrix(id, tMatrix) != UnscFileReaderWrapper.DLL_OK)
            {
                // On a failed read the buffer is freed here, since the converter that otherwise
                // frees it is never reached.
                Marshal.FreeHGlobal(tMatrix.aData);
                return null;
            }
            TVarProps[] varProps = new TVarProps[cols];
            Dictionary<int, String[]> categories = new Dictionary<int, String[]>();
            // If the variable properties cannot be read, varProps becomes null and no category
            // labels are collected.
            if (wrapper.GetVarProps(varProps, id, 0) == UnscFileReaderWrapper.DLL_OK)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (varProps[j].lType != (int)variableType.Category)
                        continue;
                    // Only category variables are asked for levels, into an array sized from their
                    // level count; a failed call leaves that column without labels.
                    string[] labels = new string[varProps[j].nNumLevelEntries];
                    if (wrapper.GetCatVarLevels(id, j, ref labels) == UnscFileReaderWrapper.DLL_OK)
                        categories.Add(j, labels);
                }
            }
            else
                varProps = null;
            // Frees tMatrix.aData
            IMatrix matrix = helper.ConvertTMatrixToIMatrix(tMatrix, varProps, new Dictionary<int, float[]>(), categories, false);
            string[] rowNames = new string[rows];
            string[] colNames = new string[cols];
            // Dimension 0 gives the row names and dimension 1 the column names, and a failed call
            // leaves that header unset.
            if (wrapper.getNames(id, 0, rowNames) == UnscFileReaderWrapper.DLL_OK)
                matrix.SetHeaders(0, 0, rowNames);
            if (wrapper.getNames(id, 1, colNames) == UnscFileReaderWrapper.DLL_OK)
                matrix.SetHeaders(1, 0, colNames);
            return matrix;
        }

        /// <summary>The file's sample sets become row ranges and its variable sets column ranges of matrix.</summary>
        private void AddSets(UnscFileReaderWrapper wrapper, IMatrix matrix)
        {
            int count = 0;
            // Sample sets are read only when the count call succeeds and reports at least one.
            if (wrapper.GetNumSampleSet(ref count) == UnscFileReaderWrapper.DLL_OK && count > 0)
            {
                TSet[] sets = NewSets(count);
                // GetSampleSets fills the prepared array, and a set whose interval does not fit
                // this matrix is silently skipped.
                if (wrapper.GetSampleSets(ref sets) == UnscFileReaderWrapper.DLL_OK)
                    foreach (TSet set in sets)
                        if (matrix.IsValidRowRange(set.Interval))
                            matrix.CreateRowRange(set.SetName, set.Interval);
            }
            // count is reset so that a failed variable-set count cannot reuse the sample-set
            // count.
            count = 0;
            if (wrapper.GetNumVariableSet(ref count) == UnscFileReaderWrapper.DLL_OK && count > 0)
            {
                TSet[] sets = NewSets(count);
                if (wrapper.GetVariableSets(ref sets) == UnscFileReaderWrapper.DLL_OK)
                    foreach (TSet set in sets)
                        if (matrix.IsValidColumnRange(set.Interval))
                            matrix.CreateColumnRange(set.SetName, set.Interval);
            }
        }

        private static TSet[] NewSets(int count)
        {
            TSet[] sets = new TSet[count];
            // Each element gets an 8-element lReserved array before the array is handed to
            // GetSampleSets or GetVariableSets.
            for (int i = 0; i < count; i++)
                sets[i].lReserved = new Int32[8];
            return sets;
        }

        #region IPlugin Members

        public string GetShortName() { return "Legacy file reader"; }
        public string GetDescription() { return "Reads legacy data and model files (*.??D, *.??M)"; }
        public string GetMenuText() { return "&Legacy data and model files..."; }
        public string GetHintText() { return "Imports legacy data and model files"; }
        /// <summary>
        /// app is set only here, and ReadData and ReadFile report through it, so this must run
        /// before any read.
        /// </summary>
        public bool Initialize(IApplication app) { this.app = app; return true; }
        public void Refresh(Dictionary<string, string> type) { }
        public void Terminate() { }
        public string GetVersion() { return "1.0"; }
        public Image GetIcon() { return null; }
        public bool Activate(Dictionary<string, string> parameter) { return true; }

        #endregion
    }
}
