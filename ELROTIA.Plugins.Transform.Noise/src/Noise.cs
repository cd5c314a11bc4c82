/*
 * Adds proportional and additive noise to a matrix as a transform plugin, and wraps the outcome in
 * a result with one root node. ApplyTransform takes one of two paths: when the "showdialog"
 * parameter is "true" it lets the noise form build the output, otherwise ApplyAutoPretreatment
 * reads the noise levels and row and column ranges from the parameters. The dialog path uses the
 * application handle stored by Initialize, so Initialize must run before that path is used.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.Transform.Properties;

namespace ELROTIA.Plugins.Transform
{
    public class Noise : ITransform, IPlugin
    {
        /// <summary>
        /// Host application handle. It is null until Initialize runs, and the dialog path
        /// dereferences it.
        /// </summary>
        private IApplication app;
        
        #region ITransform Members

        public IResult ApplyTransform(IMatrix matrix,
            Dictionary<string, string> parameter)
        {
            // Stays null for a null input matrix, a cancelled dialog or a failed noise
            // computation, so callers must handle a null result.
            IResult result = null;
            string typeName = GetType().FullName;
            string version = GetVersion();
            IMatrix outputMatrix = null;

            if (matrix != null)
            {
                // Only the exact lowercase string "true" selects the dialog. A missing key or any
                // other value falls through to the parameter-driven path.
                if (DictionaryContains("showdialog", parameter) &&
                    parameter["showdialog"] == "true")
                {
                    using (frmNoise frm = new frmNoise(app, typeName, version))
                    {
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Adding Noise to data, " +
                                "please wait...", 0);
                            app.Refresh();

                            // With preview checked, the form's OutputMatrix is taken as it stands.
                            // Otherwise AddNoise is called first so OutputMatrix holds the
                            // computed data.
                            if (!frm.WasPreviewChecked)
                            {
                                frm.AddNoise();
                                outputMatrix = frm.OutputMatrix;
                            }
                            else
                                outputMatrix = frm.OutputMatrix;
                        }
                    }    
                }
                else
                    outputMatrix = ApplyAutoPretreatment(matrix, parameter);
                
                // A warning matrix from ApplyAutoPretreatment is non-null, so it is wrapped and
                // returned like normal output.
                if (outputMatrix != null)
                {
                    result = new Result(outputMatrix.GetName());
                    Node node = new Node(outputMatrix);
                    result.AddRootNode(node);
                }
            }

            return result;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure decides the warning text. For
        /// example, PROPNOISE "150" yields the proportional-noise warning even when ADDNOISE is
        /// missing.
        /// </summary>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix,
            Dictionary<string, string> parameters)
        {
            IMatrix outputMatrix = null;
            float proportionalNoise = 0.0f;
            // A value that fails to parse leaves the out variable at 0, but the && chain still
            // rejects it. Both bounds are inclusive, so "0" and "100" pass.
            if (DictionaryContains("PROPNOISE", parameters) &&
                float.TryParse(parameters["PROPNOISE"], out proportionalNoise) &&
                proportionalNoise >= 0.0f && proportionalNoise <= 100.0f)
            {
                float additiveNoise = 0.0f;
                // Zero is allowed, and there is no upper bound on additive noise.
                if (DictionaryContains("ADDNOISE", parameters) &&
                    float.TryParse(parameters["ADDNOISE"], out additiveNoise) &&
                    additiveNoise >= 0)
                {
                    if (DictionaryContains("ROWRANGE", parameters) && 
                        DictionaryContains("COLRANGE", parameters))
                    {
                        string rowString = parameters["ROWRANGE"];
                        string colString = parameters["COLRANGE"];
                        List<int> rows = RangeParserControl.GetList(rowString);
                        List<int> cols = RangeParserControl.GetList(colString);

                        // An empty or unparsable range string gives a null or empty list. Both
                        // cases produce the invalid-range warning.
                        if (rows != null && cols != null &&
                            rows.Count > 0 && cols.Count > 0)
                        {
                            NoiseWrapper processor = new NoiseWrapper();
                            // The two lists are passed as a two-element array, with rows at index
                            // 0 and columns at index 1.
                            MatrixRange range = new MatrixRange("range",
                                new List<int>[2] { rows, cols }, matrix);
                            IMatrix rangeMatrix =
                                processor.Noise(range.GetAsMatrix(false),
                                proportionalNoise, additiveNoise);

                            // If the noise step returns null, no warning is created, so
                            // outputMatrix stays null and ApplyTransform returns a null result.
                            if (rangeMatrix != null)
                            {
                                // The noisy block is written back at the listed rows and columns
                                // of a copy of the full matrix. Cells outside the ranges keep
                                // their original values.
                                outputMatrix =
                                    matrix.CopySubsetMatrix(rangeMatrix, rows,
                                    cols);
                                outputMatrix.SetName(
                                    matrix.GetName() + "_Noise");
                                // The metadata records the source matrix and the noise levels that
                                // were actually applied, so the output can be traced back.
                                outputMatrix.SetMetadata("SOURCE",
                                    matrix.GetInternalName());
                                outputMatrix.SetMetadata("PROPNOISE",
                                    proportionalNoise.ToString());
                                outputMatrix.SetMetadata("ADDNOISE",
                                    additiveNoise.ToString());
                                Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                Matrix.CopyRowHeaders(matrix, outputMatrix);
                            }
                        }
                        else
                            outputMatrix =
                                Matrix.CreateWarningMatrix("Specified row or " +
                                "column range(s) are invalid");
                    }
                    else
                        outputMatrix =
                            Matrix.CreateWarningMatrix("Row and column range " +
                            "not specified or specified range(s) are invalid");
                }
                else
                    outputMatrix = Matrix.CreateWarningMatrix("Additive " +
                        "noise must be greater than or equal to 0.0");
            }
            else
                outputMatrix =
                    Matrix.CreateWarningMatrix("Proportional noise must be " +
                    "between 0.0 to 100");

            return outputMatrix;
        }

        /// <summary>
        /// Returns true only when the dictionary exists, holds the key, and maps it to a non-null
        /// value. A null dictionary therefore counts as every key missing.
        /// </summary>
        private bool DictionaryContains(string key,
            Dictionary<string, string> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) &&
                parameter[key] != null)
                return true;
            else
                return false;
        }

        public bool IsDimensionChanged()
        {
            return false;
        }

        /// <summary>
        /// Returning true marks this transform as able to run without the dialog, through the
        /// parameter keys PROPNOISE, ADDNOISE, ROWRANGE and COLRANGE.
        /// </summary>
        public bool IsAutopretreatment()
        {
            return true;
        }

        #endregion

        #region IPlugin Members

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public string GetDescription()
        {
            return "Apply Noise to Data";
        }

        public Image GetIcon()
        {
            return Resources.noise_16;
        }

        public string GetMenuText()
        {
            return "Noise...";
        }

        public string GetShortName()
        {
            return "Noise Transform";
        }

        public string GetHintText()
        {
            return "Adds additive and/or proportional noise to data";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// Stores the host handle for later dialog and status-bar calls. It always reports success.
        /// </summary>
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

        #endregion
    }
}
