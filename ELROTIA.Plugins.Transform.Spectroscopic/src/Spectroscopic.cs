/*
 * Converts a chosen block of a matrix between absorbance and reflectance, or from reflectance to
 * Kubelka-Munk units. ApplyTransform either opens frmSpectroscopic when asked for a dialog, or
 * runs ApplyAutoPretreatment, which reads TYPE, ROWRANGE and COLRANGE, cuts the range out and
 * sends it through SpectroscopicWrapper. The transformed block is then passed back with the row
 * and column lists to CopySubsetMatrix on the source. SpectroscopicWrapper turns an IMatrix into a
 * TMatrix, hands it to a native routine in corenumeric.dll and converts that same TMatrix back.
 * Initialize must run before a dialog-driven ApplyTransform, because the dialog path uses the
 * stored application reference.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class Spectroscopic : ITransform, IPlugin
    {
        /// <summary>
        /// Host application set by Initialize and null until then; the dialog path in
        /// ApplyTransform calls methods on it, so it fails if Initialize has not run.
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Returns null when matrix is null, the dialog is cancelled or no output matrix comes
        /// back; a warning matrix from ApplyAutoPretreatment is non-null, so it is still wrapped in
        /// a Result with one root node.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IMatrix outputMatrix = null;
            IResult returnResult = null;
            string classFullName = this.GetType().FullName;
            string classVersion = this.GetVersion();

            if (matrix != null)
            {
                // The dialog opens only when showdialog equals exactly "true"; any other value,
                // such as "True", goes to the parameter-driven path.
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    using (frmSpectroscopic frmSpectroscopic = new frmSpectroscopic(app, classFullName, classVersion))
                    {
                        if (frmSpectroscopic.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            this.app.SetStatusBarText("Applying Spectroscopic transformation on data, please wait...", 0);
                            this.app.Refresh();

                            // With preview checked, the form's OutputMatrix is taken as it stands;
                            // otherwise PerformSpectroscopic is called first to fill it.
                            if (!frmSpectroscopic.WasPreviewChecked)
                            {
                                frmSpectroscopic.PerformSpectroscopic();
                                outputMatrix = frmSpectroscopic.OutputMatrix;
                            }
                            else
                            {
                                outputMatrix = frmSpectroscopic.OutputMatrix;
                            }
                        }
                    }
                }
                else
                {
                    outputMatrix = ApplyAutoPretreatment(matrix, parameter);
                }
            }
            if (outputMatrix != null)
            {
                returnResult = new Result(outputMatrix.GetName());
                Node node = new Node(outputMatrix);
                returnResult.AddRootNode(node);
            }
            return returnResult;
        }

        /// <summary>
        /// A failure before the native call yields a warning matrix with a message, while a null
        /// from the wrapper yields null. Example: TYPE "2" with valid ranges on a matrix named
        /// Spectra gives reflectance-to-absorbance output named Spectra_Spectroscopic, with
        /// metadata TYPE "2".
        /// </summary>
        private IMatrix ApplyAutoPretreatment(ELROTIA.Interfaces.IMatrix matrix, Dictionary<string, string> parameters)
        {
            IMatrix returnMatrix = null;
            int type = 0;

            // A non-numeric TYPE fails TryParse, and a number outside 1 to 3 fails the next check;
            // both give the same warning text.
            if (DictionaryContains("TYPE", parameters) && Int32.TryParse(parameters["TYPE"], out type))
            {
                if (type == 1 || type == 2 || type == 3)
                {
                    if (DictionaryContains("ROWRANGE", parameters) && DictionaryContains("COLRANGE", parameters))
                    {
                        string specifiedRowRange = parameters["ROWRANGE"];
                        string specifiedColRange = parameters["COLRANGE"];
                        List<int> rowList = RangeParserControl.GetList(specifiedRowRange);
                        List<int> colList = RangeParserControl.GetList(specifiedColRange);

                        // Null or empty lists from RangeParserControl mean the range text could
                        // not be used, so a warning matrix is returned.
                        if (rowList != null && colList != null && rowList.Count > 0 && colList.Count > 0)
                        {
                            SpectroscopicWrapper wrapper = new SpectroscopicWrapper();
                            // Only the selected rows and columns, extracted by GetAsMatrix(false),
                            // reach the native routine.
                            MatrixRange matrixRange = new MatrixRange("range", new List<int>[] { rowList, colList }, matrix);
                            IMatrix internalPretreatedMatrix = null;

                            switch (type)
                            {
                                case 1: internalPretreatedMatrix = wrapper.SpectraAbsorbanceToReflectance(matrixRange.GetAsMatrix(false)); break;
                                case 2: internalPretreatedMatrix = wrapper.SpectraReflectanceToAbsorbance(matrixRange.GetAsMatrix(false)); break;
                                case 3: internalPretreatedMatrix = wrapper.SpectraReflectanceToKubelkaMunk(matrixRange.GetAsMatrix(false)); break;
                            }

                            if (internalPretreatedMatrix != null)
                            {
                                // After this merge, the result is renamed, tagged with the
                                // source's internal name and the TYPE, and given the source's row
                                // and column headers.
                                returnMatrix = matrix.CopySubsetMatrix(internalPretreatedMatrix, rowList, colList);
                                returnMatrix.SetName(matrix.GetName() + "_Spectroscopic");
                                returnMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
                                returnMatrix.SetMetadata("TYPE", type.ToString());

                                Matrix.CopyColumnHeaders(matrix, returnMatrix);
                                Matrix.CopyRowHeaders(matrix, returnMatrix);
                            }
                        }
                        else
                        {
                            returnMatrix = Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
                        }
                    }
                    else
                    {
                        returnMatrix = Matrix.CreateWarningMatrix("Row and column range not specified or specified range(s) are invalid.");
                    }
                }
                else
                {
                    returnMatrix = Matrix.CreateWarningMatrix("Spectroscopic transformation type not specified or specified type is invalid.");
                }
            }
            else
            {
                returnMatrix = Matrix.CreateWarningMatrix("Spectroscopic transformation type not specified or specified type is invalid.");
            }
            return returnMatrix;
        }

        /// <summary>
        /// True only when the dictionary is non-null, has the key and holds a non-null value, so
        /// callers may pass a null parameter dictionary.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
            {
                return true;
            }
            return false;
        }

        public bool IsDimensionChanged()
        {
            return false;
        }

        public bool IsAutopretreatment()
        {
            return true;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public string GetDescription()
        {
            return "Spectroscopic Transformation";
        }

        public Image GetIcon()
        {
            return Properties.Resources.spectroscopic_16;
        }

        public string GetMenuText()
        {
            return "&Spectroscopic...";
        }

        public string GetShortName()
        {
            return "Spectroscopic Transform";
        }

        public string GetHintText()
        {
            return "Switches between reflectance and absorbance spectra. Turns reflectance data into Kubelka-Munck units";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }
    }

    /// <summary>
    /// Each public method converts to TMatrix, calls one native routine on it without reading its
    /// int return value, and converts the same TMatrix back.
    /// </summary>
    public class SpectroscopicWrapper
    {
        /// <summary>
        /// P/Invoke entry points; corenumeric.dll must be loadable when one of them is first
        /// called, or a DllNotFoundException is thrown.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int spectraabstoref(TMatrix data);

        [DllImport("corenumeric.dll")]
        private static extern int spectrareftoabs(TMatrix data);

        [DllImport("corenumeric.dll")]
        private static extern int spectrareftokm(TMatrix data);

        public IMatrix SpectraAbsorbanceToReflectance(IMatrix inputMatrix)
        {
            TMatrix internalMatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            spectraabstoref(internalMatrix);
            IMatrix outputMatrix = Matrix.ConvertTMatrixToIMatrix(internalMatrix);
            return outputMatrix;
        }

        public IMatrix SpectraReflectanceToAbsorbance(IMatrix inputMatrix)
        {
            TMatrix internalMatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            spectrareftoabs(internalMatrix);
            IMatrix outputMatrix = Matrix.ConvertTMatrixToIMatrix(internalMatrix);
            return outputMatrix;
        }

        public IMatrix SpectraReflectanceToKubelkaMunk(IMatrix inputMatrix)
        {
            TMatrix internalMatrix = Matrix.ConvertIMatrixToTMatrix(inputMatrix);
            spectrareftokm(internalMatrix);
            IMatrix outputMatrix = Matrix.ConvertTMatrixToIMatrix(internalMatrix);
            return outputMatrix;
        }
    }
}
