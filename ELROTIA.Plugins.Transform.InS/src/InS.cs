/*
 * Adds interaction and square columns to a matrix, and can run either from a dialog or from a
 * parameter dictionary. ApplyTransform chooses the mode. In non-interactive mode, ParseTerms turns
 * a terms string into a two-column index matrix plus column headers, and stores them in instance
 * fields that ApplyTransform reads straight afterwards. Compute passes the data and the term pairs
 * to a native routine through InSWrapper, then builds the widened output matrix. The result keeps
 * the input's rows and original columns and appends one computed column per term. The output is
 * then given headers and metadata, including a pretreatment record, and is wrapped in an IResult
 * with a single root node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;
using ELROTIA.Plugins.Transform.Properties;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// This class calculates interaction and square terms
    /// </summary>
    public class InS : ITransform, IPlugin
    {
        /// <summary>
        /// Host application set by Initialize; it is passed to the dialog, so Initialize must run
        /// before interactive use.
        /// </summary>
        private IApplication app;
        /// <summary>
        /// Label written into the "origin" metadata by SetAllMetadata.
        /// </summary>
        private string transformation = "InteractionAndSquare";
        private string creator = String.Empty;
        private string version = String.Empty;

        /// <summary>
        /// State shared between ParseTerms and ApplyTransform: one row per term with two zero-based
        /// column indices, the generated term headers and the input's level-0 column headers.
        /// ParseTerms overwrites all three on every non-interactive call.
        /// </summary>
        private IMatrix termsMatrix;
        private string[] colHeaders;
        private object[] headers;

        /// <summary>
        /// Returns null when the matrix is null or the dialog is not confirmed. When a parameter is
        /// missing or invalid, it returns a result holding a warning matrix rather than null.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;
            creator = this.GetType().FullName;
            version = this.GetVersion();

            if (matrix != null)
            {
                // if showdialog parameter is specified with flag, then show dialog.
                if (ContainsKey("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    // The dialog supplies the input and selected matrices, the terms, the rescale
                    // flag and per-term header rows, so the parameter dictionary is not used in
                    // this mode.
                    frmIntSq dialog = new frmIntSq(app);
                    using (dialog)
                    {
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            outputMatrix = Compute(dialog.InputMatrix, dialog.SelectedMatrix, dialog.TermsMatrix, dialog.Rescale, dialog.HeaderTerms);

                            // Every input metadata entry except "internalname" is carried over,
                            // including any existing "numpretreat", which SetAllMetadata then
                            // increments.
                            Dictionary<string, string> currentMetadata = dialog.InputMatrix.GetAllMetadata();
                            foreach (string key in currentMetadata.Keys)
                            {
                                if (!key.Equals("internalname"))
                                    outputMatrix.SetMetadata(key, currentMetadata[key]);
                            }
                            if (outputMatrix != null)
                            {
                                // The dialog's row and column ranges may be null, and
                                // SetAllMetadata then records the full extent of the input.
                                SetAllMetadata(outputMatrix, dialog.InputMatrix, dialog.SelectedrowRange, dialog.SelectedcolumnRange, dialog.Rescale);
                            }
                        }
                    }
                }
                else // non interactive mode.
                {
                    // Terms parameter must be specified with valid input.
                    if (ContainsKey("terms", parameter) && ParseTerms(matrix, parameter["terms"]))
                    {
                        // Boolean.TryParse accepts "true" or "false" in any letter case; any other
                        // value sends control to the warning branch.
                        bool rescale = false;
                        // Rescale parameter must be specified with boolean value
                        if (ContainsKey("rescale", parameter) && Boolean.TryParse(parameter["rescale"], out rescale))
                        {
                            // The same matrix is passed as input and selection, so Compute takes
                            // its full-row branch with null term headers and leaves the appended
                            // column headers unset; the loops below fill them.
                            outputMatrix = Compute(matrix, matrix, termsMatrix, rescale, null);
                            // Output is reduced to one header level per dimension, so only level 0
                            // carries names.
                            outputMatrix.SetHeaderCount(0, 1);
                            outputMatrix.SetHeaderCount(1, 1);
                            int columnCount = (int)matrix.GetSize(1);
                            for (int i = 0; i < columnCount; i++)
                            {
                                // Original columns keep the input's level-0 headers captured by
                                // ParseTerms.
                                outputMatrix.SetHeader(1, 0, i, headers[i]);
                            }
                            for (int i = 0; i < termsMatrix.GetSize(0); i++)
                            {
                                // Term columns follow the original ones. With 3 input columns,
                                // term 0 lands in column 3.
                                outputMatrix.SetHeader(1, 0, i + columnCount, colHeaders[i]);
                            }
                            Matrix.CopyRowHeaders(matrix, outputMatrix);
                            outputMatrix.SetMetadata("source", matrix.GetInternalName());
                            outputMatrix.SetMetadata("rescale", rescale.ToString());
                            outputMatrix.SetMetadata("terms", parameter["terms"]);
                        }
                        else
                        {
                            // A warning matrix instead of null keeps a result returned to the
                            // caller.
                            outputMatrix = Matrix.CreateWarningMatrix("Rescale option not specified or specified rescale option is invalid.");
                        }
                    }
                    else
                    {
                        outputMatrix = Matrix.CreateWarningMatrix("Terms matrix not specified or specified terms matrix is invalid.");
                    }
                }
            }
            // The output becomes the single root node of the result, and the result is named after
            // the output matrix.
            if (outputMatrix != null)
            {
                result = new Result(outputMatrix.GetName());
                result.SetMetadata("creator", this.GetType().FullName);
                Node root = new Node(outputMatrix);
                result.AddRootNode(root);
            }

            return result;
        }
        /// <summary>
        /// Set all the metadata of the output matrix.
        /// </summary>
        private void SetAllMetadata(IMatrix outputMatrix, IMatrix inputMatrix, MatrixRowRange rowRange, MatrixColumnRange colRange, bool rescale)
        {
            // set source
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());

            // These are the input's dimensions; the pretreatment record reports them, while the
            // "origin" text reports the output's dimensions.
            int size0 = (int)inputMatrix.GetSize(0);
            int size1 = (int)inputMatrix.GetSize(1);

            string rows = String.Empty;
            string cols = String.Empty;

            // A missing range means the whole axis in one-based form; with 10 rows the result is
            // "1-10".
            if (rowRange == null)
                rows = "1-" + size0.ToString();
            else
                rows = rowRange.Range;

            if (colRange == null)
                cols = "1-" + size1.ToString();
            else
                cols = colRange.Range;

            string rescaleValue;
            if (rescale)
                rescaleValue = "TRUE";
            else
                rescaleValue = "FALSE";

            Dictionary<string, string> dicmetadata = outputMatrix.GetAllMetadata();
            // A stored "2" gives 3 and the key "pretreatment3". With no stored key the value stays
            // 1. A stored value that does not parse makes TryParse yield 0, and the record is then
            // numbered 0.
            int numpretreat = 1;
            if (dicmetadata != null && dicmetadata.ContainsKey("numpretreat") && int.TryParse(dicmetadata["numpretreat"], out numpretreat))
            { numpretreat++; }

            // SET number of pretreatment metadata
            outputMatrix.SetMetadata("numpretreat", numpretreat.ToString());

            // SET pretreatment metadata
            string key = "pretreatment" + numpretreat.ToString();
            // Builds a semicolon-separated KEY=VALUE string with a trailing semicolon, for example
            // "...;ROWRANGE=1-10;COLRANGE=1-4;ROWS=10;COLS=4;RESCALE=TRUE;".
            string value = "TRANS=" + this.GetType().Name + ";CREATOR=" + this.GetType().FullName + ";VERSION=" + this.GetVersion() + ";ROWRANGE=" + rows +
                ";COLRANGE=" + cols + ";ROWS=" + size0.ToString() + ";COLS=" + size1.ToString() + ";RESCALE=" + rescaleValue + ";";
            outputMatrix.SetMetadata(key, value);

            // Human-readable summary stamped with the local creation time.
            string origin = "Name : " + outputMatrix.GetName() + Environment.NewLine +
                "Size : " + outputMatrix.GetSize(0) + " X " + outputMatrix.GetSize(1) + Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + Environment.NewLine +
                "Applied Transformation : " + this.transformation + Environment.NewLine;

            outputMatrix.SetMetadata("origin", origin);
        }

        /// <summary>
        /// Parse terms and also set the header names
        /// </summary>
        private bool ParseTerms(IMatrix inputMatrix, string termsString)
        {
            // Indices are zero-based, so valid values run from 0 to the column count minus one.
            long maxvalue = inputMatrix.GetSize(1);
            // Terms may be separated by ";" or "|", and empty pieces are dropped. An empty string
            // yields zero terms and returns true with an empty terms matrix.
            string[] termslist = termsString.Split(new string[] { ";", "|" }, StringSplitOptions.RemoveEmptyEntries);
            // One row per term is allocated before validation, so an early false return leaves
            // this matrix partly filled.
            termsMatrix = new Matrix("", DataType.Numeric, new long[] { termslist.Length, 2 });
            colHeaders = new string[termslist.Length];
            // Assumed to hold one entry per column, because the header lookups below use the term
            // indices directly.
            headers = inputMatrix.GetHeaders(1, 0);

            string strcolhdr1 = string.Empty;
            string strcolhdr2 = string.Empty;
            for (int i = 0; i < termslist.Length; i++)
            {
                string currentTerm = termslist[i];
                string[] terms = currentTerm.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                // Each term must split on commas into exactly two non-empty parts; "1,2,3" or "1"
                // rejects the whole string.
                if (terms.Length == 2)
                {
                    int value1 = 0;
                    int value2 = 0;
                    // Both values must parse as integers inside the column range. With 4 columns,
                    // "0,3" is accepted and "0,4" rejects everything.
                    if (Int32.TryParse(terms[0], out value1) && Int32.TryParse(terms[1], out value2) && value1 >= 0 && value1 < maxvalue && value2 >= 0 && value2 < maxvalue)
                    {
                        // Column 0 holds the first factor and column 1 the second; the native
                        // routine reads the pairs in this layout.
                        termsMatrix.SetElement(value1, new long[] { i, 0 });
                        termsMatrix.SetElement(value2, new long[] { i, 1 });

                        //setting headers
                        if (headers[value1] != null)
                            strcolhdr1 = headers[value1].ToString();
                        else
                            strcolhdr1 = "C" + Convert.ToString(value1 + 1);

                        if (headers[value2] != null)
                            strcolhdr2 = headers[value2].ToString();
                        else
                            strcolhdr2 = "C" + Convert.ToString(value2 + 1);

                        string header = string.Empty;

                        // With headers A, B and C, "0,1" gives "A*B" and "2,2" gives "C**2", a
                        // square term.
                        if (value1 != value2)
                            header = strcolhdr1 + "*" + strcolhdr2;
                        else
                            header = strcolhdr1 + "**2";

                        colHeaders[i] = header;
                    }
                    else
                    {
                        // Any single bad term makes the whole terms string invalid.
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private bool ContainsKey(string key, Dictionary<string, string> parameter)
        {
            // A key whose value is null counts as absent, and so does a null dictionary.
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
                return true;

            return false;
        }

        /// <summary>
        /// The output always has more columns than the input whenever terms are given.
        /// </summary>
        public bool IsDimensionChanged()
        {
            return true;
        }

        public bool IsAutopretreatment()
        {
            return false;
        }

        /// <summary>
        /// Runs the native computation on the selected data, then takes one of two paths. If the
        /// selection has fewer rows, it returns the native output directly. Otherwise it rebuilds a
        /// mixed-type matrix over the full input.
        /// </summary>
        private IMatrix Compute(IMatrix inputMatrix, IMatrix selectedMatrix, IMatrix termsMatrix, bool resc, List<object[]> termHeaders)
        {
            InSWrapper subfunc = new InSWrapper();
            long dm = selectedMatrix.GetSize(0);
            // Output width is the selected column count plus one column per term. With 4 columns
            // and 2 terms, that is 6.
            long inMatrixCol = selectedMatrix.GetSize(1) + termsMatrix.GetSize(0);
            TMatrix inputTMatrix = Matrix.ConvertIMatrixToTMatrix(selectedMatrix);
            TMatrix pIntTerms = Matrix.ConvertIMatrixToTMatrix(termsMatrix);

            // The output buffer is allocated here and filled in place by the native call. Its
            // first columns match the selection, and the term values follow them.
            TMatrix outputMatrix = Matrix.AllocateTMatrix(dm, inMatrixCol);
            subfunc.GenerateIntSqu(inputTMatrix, pIntTerms, outputMatrix, resc);
            IMatrix outputIntSq = Matrix.ConvertTMatrixToIMatrix(outputMatrix);

            // A row subset skips the rebuild. Here termHeaders must hold, for each term, one value
            // per column header level of the selection.
            if (selectedMatrix.GetSize(0) < inputMatrix.GetSize(0))
            {
                int selCol = (int)selectedMatrix.GetSize(1);
                outputIntSq.SetName(inputMatrix.GetName() + "_InS");
                Matrix.CopyRowHeaders(selectedMatrix, outputIntSq);
                // Column headers are copied for every header level of the selection. Term columns
                // take their text from termHeaders, offset by the selection width.
                int col = selectedMatrix.GetHeaderCount(1);
                outputIntSq.SetHeaderCount(1, col);
                for (int i = 0; i < col; i++)
                {
                    for (int j = 0; j < inMatrixCol; j++)
                    {
                        if (j < selCol)
                            outputIntSq.SetHeader(1, i, j, selectedMatrix.GetHeader(1, i, j));
                        else
                            outputIntSq.SetHeader(1, i, j, termHeaders[j - selCol][i]);
                    }
                }
                return outputIntSq;
            }
            else
            {
                // This path covers the full input, so its dimensions replace the selection's.
                int selCol = (int)inputMatrix.GetSize(1);
                dm = inputMatrix.GetSize(0);
                inMatrixCol = selCol + termsMatrix.GetSize(0);

                // Original columns keep their data types and appended term columns are numeric, so
                // categorical input columns survive next to the computed values.
                IMatrix inputmatrix = new Matrix(inputMatrix.GetName() + "_InS", DataType.Mixed, new long[] { dm, inMatrixCol });
                for (int j = 0; j < selCol; j++)
                {
                    inputmatrix.SetColumnDataType(j, inputMatrix.GetColumnDataType(j));
                }

                for (int j = selCol; j < inMatrixCol; j++)
                {
                    inputmatrix.SetColumnDataType(j, DataType.Numeric);
                }

                for (int i = 0; i < dm; i++)
                {
                    for (int j = 0; j < selCol; j++)
                    {
                        // Categorical columns are copied as their category list and design array
                        // instead of element by element.
                        if (inputMatrix.GetColumnDataType(j) == DataType.Categorical)
                        {
                            int[] designArray = null;
                            List<Category> catList = new List<Category>();
                            inputMatrix.GetCategory(j, ref catList, ref designArray);
                            inputmatrix.SetCategory(j, catList, designArray);
                        }
                        else
                        {
                            inputmatrix.SetElement(inputMatrix.GetElement(new long[] { i, j }), new long[] { i, j });
                        }
                    }

                    // The term values start after the selection's columns in the native output.
                    // That may differ from selCol when the dialog selected a column subset.
                    int pcol = (int)selectedMatrix.GetSize(1);
                    for (int j = selCol; j < inMatrixCol; j++)
                    {
                        inputmatrix.SetElement(outputIntSq.GetElement(new long[] { i, pcol }), new long[] { i, j });
                        pcol++;
                    }
                }
                // Each row and column range is copied into a new object with the same color, name
                // and range text; column ranges still refer to the original columns.
                List<MatrixRowRange> rangeList = inputMatrix.GetRowRanges();
                foreach (MatrixRowRange range in rangeList)
                {
                    MatrixRowRange subRange = new MatrixRowRange();
                    subRange.Color = range.Color;
                    subRange.Name = range.Name;
                    subRange.Range = range.Range;
                    inputmatrix.AddRange(subRange);
                }

                List<MatrixColumnRange> colRangeList = inputMatrix.GetColumnRanges();
                foreach (MatrixColumnRange range in colRangeList)
                {
                    MatrixColumnRange subRange = new MatrixColumnRange();
                    subRange.Color = range.Color;
                    subRange.Name = range.Name;
                    subRange.Range = range.Range;
                    inputmatrix.AddRange(subRange);
                }

                Matrix.CopyRowHeaders(inputMatrix, inputmatrix);
                int col = inputMatrix.GetHeaderCount(1);
                inputmatrix.SetHeaderCount(1, col);

                // Term columns get header text only when termHeaders is given; ApplyTransform
                // fills them in non-interactive mode.
                for (int i = 0; i < col; i++)
                {
                    for (int j = 0; j < inMatrixCol; j++)
                    {
                        if (j < selCol)
                            inputmatrix.SetHeader(1, i, j, inputMatrix.GetHeader(1, i, j));
                        else if (termHeaders != null)
                            inputmatrix.SetHeader(1, i, j, termHeaders[j - selCol][i]);
                    }
                }
                return inputmatrix;
            }
        }

        public string GetShortName()
        {
            return "InS";
        }

        public string GetDescription()
        {
            return "InS Transformation";
        }

        public string GetMenuText()
        {
            return "&Interaction and Square Effects...";
        }

        public string GetHintText()
        {            
                return "Interaction and Square Effects";      
        }

        /// <summary>
        /// Stores the host for the dialog and always reports success.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        { }

        /// <summary>
        /// Drops the parsed terms; the header arrays are left as they are.
        /// </summary>
        public void Terminate()
        {
            termsMatrix = null;
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {            
                return Resources.interactions__and_squares_16;            
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
    }


    /// <summary>
    /// Thin managed entry point to the native interaction and square routine.
    /// </summary>
    public class InSWrapper
    {
        /// <summary>
        /// The native function receives the data, the term index pairs and the preallocated output,
        /// and writes the results into the output; strings are marshalled as ANSI.
        /// </summary>
        [DllImport("corenumeric.dll", CharSet = CharSet.Ansi)]
        private static extern int generateIntSqu(TMatrix dataMatrix, TMatrix pTerms, TMatrix outputMatrix, bool rescale);

        public int GenerateIntSqu(TMatrix dataMatrix, TMatrix pTerms, TMatrix outputMatrix, bool rescale)
        {
            int result = generateIntSqu(dataMatrix, pTerms, outputMatrix, rescale);
            return result;
        }

        public static int DLL_OK = 1;
        public static int DLL_NOT_LOADED = 2;
    }
}
