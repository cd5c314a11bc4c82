/*
 * Imports GRAMS spectral files into the host application as a plugin. It first checks that the
 * native GramUDI library sits beside the executable. It can validate a candidate file through a
 * short UDI session, and it reads either one named file or a set of files chosen in a dialog. For
 * a single file, ImportData opens a UDI session, validates and adds the file, and imports it as
 * index 0. It then copies the X float block and the Y strings into a new matrix with named rows
 * and columns, and tags the X and Y column ranges. CreateResult wraps that matrix in a one-node
 * result. Initialize must run before any read, because status messages and auditing go through the
 * stored application.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Input
{
    public class GRAMS : IInput, IPlugin
    {
        /// <summary>
        /// Host application stored by Initialize. The status bar, refresh, audit and last-path
        /// calls all go through it, so they need Initialize to have run first.
        /// </summary>
        IApplication app;
        /// <summary>
        /// Last result built by ReadData; Terminate clears it.
        /// </summary>
        IResult result;
        // The UDI wrapper is kept in the application's executable path
        string UDIPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "GramUDI.dll");

        /// <summary>
        /// Stamps the matrix as spectra and returns a result that holds it as its single root node.
        /// A null matrix, which ImportData returns when the import fails before a matrix exists,
        /// gives a null result.
        /// </summary>
        private IResult CreateResult(IMatrix matrix)
        {
            if (matrix == null)
                return null;

            matrix.SetMetadata("datatype", "spectra");

            IResult result = new Result(matrix.GetName());
            Node root = new Node(matrix);
            result.AddRootNode(root);

            return result;
        }
        /// <summary>
        /// Names the two column groups with 1-based inclusive ranges: X covers the first xVarCount
        /// columns and Y covers the rest. For 4 X columns in a 6-column matrix, the ranges are
        /// "1-4" and "5-6".
        /// </summary>
        private void CreateRange(IMatrix matrix, int matrixColCount, int xVarCount)
        {
            string xVarRange = "1-" + xVarCount.ToString();
            string yVarRange = (xVarCount + 1).ToString() + "-" + matrixColCount.ToString();
            matrix.CreateColumnRange("X", xVarRange);
            matrix.CreateColumnRange("Y", yVarRange);
        }
        /// <summary>
        /// Runs one UDI session for a single file and returns the filled matrix, or null when any
        /// step up to the import fails. Each step runs only while the previous one returned 0, and
        /// the session is closed whenever it was opened. On failure the status bar blinks a
        /// message; on success the X and Y column ranges are added.
        /// </summary>
        private IMatrix ImportData(string filename)
        {
            int nNumRows = 0;
            int nNumXCols = 0;
            int nNumYCols = 0;
            IMatrix resultMatrix = null;
            // The wrapper loads the native library from UDIPath. If that load failed, OpenUDI
            // returns a nonzero code and the import is reported as failed.
            GramsUDIWrapper gramsWrapper = new GramsUDIWrapper(UDIPath);

            long result = gramsWrapper.OpenUDI();
            bool isValid = false;
            if (result == 0)
            {
                string sFileExtension = Path.GetExtension(filename);
                // Only a .spc extension selects SPC validation. Every other extension is checked
                // in CFL mode, where the wrapper accepts only the extensions on its own CFL list.
                if (sFileExtension.Equals(".spc", StringComparison.CurrentCultureIgnoreCase))  // for SPC file
                {
                    result = gramsWrapper.IsValidFile(filename, true, out isValid);
                }
                else                                    // for CFL file
                {
                    result = gramsWrapper.IsValidFile(filename, false, out isValid);
                }
                if (result == 0)
                {
                    result = gramsWrapper.AddFile(filename);
                }
                if (result == 0)
                {
                    // The file just added is the only one in this session, so it is addressed as
                    // index 0 here and in every read below.
                    result = gramsWrapper.Import(0, true);
                    if (result == 0)
                    {
                        gramsWrapper.GetNumberOfRows(0, out nNumRows);
                        gramsWrapper.GetNumberOfXCols(0, out nNumXCols);
                        gramsWrapper.GetNumberOfYCols(0, out nNumYCols);

                        string matrixName = Path.GetFileNameWithoutExtension(filename);
                        // The matrix holds the X columns first and the Y columns after them, with
                        // one row per sample.
                        resultMatrix = new ELROTIA.Interfaces.Matrix(matrixName, DataType.Spectra, nNumRows, nNumXCols+nNumYCols);

                        // create data buffer with row count * number of X cols
                        int nDataSize = nNumRows * nNumXCols;
                        // Row-major block from the library: element (i, j) sits at i * nNumXCols +
                        // j. With 4 X columns, row 2, column 1 is index 9.
                        float[] dataBuffer = new float[nDataSize];
                        // Y values arrive as strings, nNumYCols per row in row order, and are
                        // consumed in sequence below.
                        string[] ybuffer = new string[nNumRows * nNumYCols];

                        // set X cols as Data type(SpectralX)
                        for (int i = 0; i < nNumXCols; i++)
                        {
                            resultMatrix.SetColumnDataType(i, DataType.SpectralX);
                        }
                        // set Y cols as Data type(SpectralY)
                        for (int i = 0; i < nNumYCols; i++)
                        {
                            resultMatrix.SetColumnDataType(nNumXCols + i, DataType.SpectralY);
                        }
                        // read all elements to float array
                        gramsWrapper.GetDataArray(0, dataBuffer);
                        // Y values are requested only when the file has Y columns; otherwise
                        // ybuffer has length 0.
                        if (nNumYCols > 0)
                            gramsWrapper.GetYValues(0, ybuffer);

                        // change header count
                        resultMatrix.SetHeaderCount(0, 1);
                        // One header line per dimension: dimension 0 carries the row names and
                        // dimension 1 the column names, both written below at header index 0.
                        resultMatrix.SetHeaderCount(1, 1);

                        // get and write row and col names
                        string[] rowNames = new string[nNumRows];
                        // Column names cover the X and Y columns together, matching the matrix
                        // width.
                        string[] columnNames = new string[nNumXCols+nNumYCols];
                        gramsWrapper.GetRowNames(0, 0, rowNames);
                        gramsWrapper.GetColNames(0, columnNames);
                        resultMatrix.SetHeaders(0, 0, (object[])rowNames);
                        resultMatrix.SetHeaders(1, 0, (object[])columnNames);
                        // read all elements to matrix
                        int yindex = 0;
                        for (int i = 0; i < nNumRows; i++)
                        {
                            // j is declared outside the X loop so that it equals nNumXCols when
                            // that loop ends. The Y loop then continues from there and fills
                            // columns nNumXCols onward.
                            int j = 0;
                            for (j = 0; j < nNumXCols; j++)
                            {
                                resultMatrix.SetElement(dataBuffer[i * nNumXCols + j], i, j);
                            }
                            for (int Y = 0; Y < nNumYCols; Y++)
                            {
                                // yindex runs across all rows, so row i reads Y strings i *
                                // nNumYCols through (i + 1) * nNumYCols - 1.
                                object element = ybuffer[yindex++];
                                resultMatrix.SetElement(element, i, j++);
                            }
                        }
                    }
                }
                // Closes the session opened above, whatever the outcome of the steps inside it.
                gramsWrapper.CloseUDI();
            }
            // result holds the code of the last step attempted. Any nonzero code at any stage,
            // including a failed open, therefore reaches the failure branch.
            if (result != 0)
            {
                app.SetStatusBarTextBlink("Import failed", 0);
                app.Refresh();
            }
            else
            {
                // Reached only when every step succeeded, so resultMatrix is set here.
                CreateRange(resultMatrix, nNumXCols+nNumYCols, nNumXCols);
            }

            return resultMatrix;
        }
        /// <summary>
        /// Builds the audit entry from the file names, the matrix size as rows x columns and the
        /// last selected path. When no matrix was produced, it gives a skip notice instead.
        /// </summary>
        private string GetUserLogString(IMatrix importedMat, string filemanes)
        {
            string auditMessage = string.Empty;
            if (importedMat != null)
            {
                auditMessage = auditMessage + "Data imported from Grams files: " + filemanes + " of size " + importedMat.GetSize(0) + "x" + importedMat.GetSize(1) + " from " + app.GetLastSelectedPath();
            }
            else
            {
                auditMessage = auditMessage + "Data imported from Grams files: One or more files skipped due to errors";
            }
            return auditMessage;
        }

        #region IInput Members

        /// <summary>
        /// Answers whether the file is a GRAMS file by opening a UDI session just for the native
        /// check. Files ending in .cfl or .cfd go through CFL validation, and every other extension
        /// goes through SPC validation. Returns false when the library is missing, the session
        /// cannot open, or validation returns a nonzero code.
        /// </summary>
        public bool IsValid(string filename)
        {
            if (System.IO.File.Exists(UDIPath))
            {
                GramsUDIWrapper gramsWrapper = new GramsUDIWrapper(UDIPath);
                string ext = System.IO.Path.GetExtension(filename);

                long result = gramsWrapper.OpenUDI();
                if (result == 0)
                {
                    bool isValid = false;
                    if (ext.Equals(".cfl", StringComparison.CurrentCultureIgnoreCase) || ext.Equals(".cfd", StringComparison.CurrentCultureIgnoreCase))  // for CFL file
                    {
                        result = gramsWrapper.IsValidFile(filename, false, out isValid);
                    }
                    else                                    // for SPC file
                    {
                        result = gramsWrapper.IsValidFile(filename, true, out isValid);
                    }
                    if (result == 0)
                    {
                        // The session is closed before this early return.
                        gramsWrapper.CloseUDI();
                        return isValid;
                    }
                    // Reached only when validation returned a nonzero code, so the session is
                    // closed before returning false.
                    gramsWrapper.CloseUDI();
                }
            }
            else
            {
                app.SetStatusBarTextBlink("Required component was not found", 0);
                app.Refresh();
            }
            return false;
        }
        /// <summary>
        /// Chooses between two modes from the parameters. With "showdialog" equal to "true", the
        /// dialog collects and combines files; otherwise a single "filename" is imported directly.
        /// Returns null on cancel, on a missing file or filename entry, or when the library is
        /// missing; a built result is also kept in the result field.
        /// </summary>
        public IResult ReadData(Dictionary<string, string> parameter)
        {
            if (System.IO.File.Exists(UDIPath))
            {
                string fileName;

                if (parameter.ContainsKey("showdialog") && parameter["showdialog"] == "true")
                {
                    using (frmGrams gramsform = new frmGrams(app,UDIPath))
                    {
                        DialogResult saveResult = gramsform.ShowDialog();
                        if (saveResult == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;

                            // The combined matrix is built here only if the dialog has not already
                            // built it.
                            if (!gramsform.MatrixAlreadyCreated)
                            {
                                gramsform.SetMatrix();
                            }
                            result = CreateResult(gramsform.combinedMatrix);
                            // The UDI session held by the dialog's wrapper is closed here, after
                            // the combined matrix has been built and wrapped.
                            gramsform.wrapper.CloseUDI();
                            app.Audit(GetUserLogString(gramsform.combinedMatrix, gramsform.GetImportedFileNames()));
                            return result;
                        }
                    }
                    // Reached when the dialog was not confirmed: the status text is cleared and
                    // nothing is returned.
                    app.SetStatusBarText(string.Empty, 0);
                    return null;
                }
                else
                {
                    if (parameter.ContainsKey("filename") && parameter["filename"] != null)
                    {
                        fileName = parameter["filename"];
                        if (System.IO.File.Exists(fileName))
                        {
                            IMatrix mat = ImportData(fileName);
                            // The optional "nameas" entry renames the imported matrix; it is
                            // skipped when the import returned null.
                            if (mat != null && parameter.ContainsKey("nameas"))
                            {
                                mat.SetName(parameter["nameas"]);
                            }

                            result = CreateResult(mat);
                            return result;
                        }
                        else
                        {
                            app.SetStatusBarTextBlink("File not found", 0);
                            app.Refresh();
                            return null;
                        }
                    }

                    // Without a "filename" entry, nothing is imported and no message is shown.
                    return null;
                }
            }
            else
            {
                app.SetStatusBarTextBlink("Required component was not found", 0);
                app.Refresh();
                return null;
            }
        }

        #endregion

        #region IPlugin Members

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
        public string GetDescription()
        {
            return "Reads GRAMS files(*.SPC)";
        }
        public Image GetIcon()
        {
            return ELROTIA.Plugins.Input.Properties.Resources.grams_16;
        }
        public string GetMenuText()
        {
            return "&GRAMS...";
        }
        public string GetShortName()
        {
            return "GRAMS file reader";
        }
        public string GetHintText()
        {
            return "Imports Grams files";
        }
        public string GetVersion()
        {
            return "1.0";
        }
        /// <summary>
        /// Stores the host and reports whether the native library exists at UDIPath. The host is
        /// stored even when this returns false.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;

            // Check that the UDI wrapper exists in the given path
            if (System.IO.File.Exists(UDIPath))
            {
                 return true;
            }

            return false;
        }
        public void Refresh(Dictionary<string, string> type)
        {
        }
        public void Terminate()
        {
            result = null;
        }
        #endregion
    }
}
