/*
 * Removes polynomial trends from a matrix, either through a dialog or automatically from string
 * parameters. ApplyTransform picks the path from the "showdialog" parameter. The dialog path takes
 * frmDetrend's output matrix. The automatic path checks the polynomial order, the column count and
 * the row and column ranges, detrends the selected submatrix through DetrendWrapper and copies it
 * back into the full matrix. A non-null output is wrapped in a Result with one root node, and
 * Initialize must run before the dialog path because it stores the host application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class Detrend : ITransform, IPlugin
    {
        /// <summary>
        /// Set only by Initialize; the dialog path uses it for status text and refresh.
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Returns null when the input matrix is null, the dialog is not confirmed, or the
        /// automatic path yields no matrix; otherwise returns a Result named after the output
        /// matrix.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;
            string trimedAssemblyName = GetType().FullName;
            string trimmedVersion = this.GetVersion();

            int jmax = 0;
            if (matrix != null)
            {
                // Column count (dimension 1), handed to the dialog.
                jmax = (int)matrix.GetSize(1);

                // When user requested the dialog
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    using (frmDetrend dlg = new frmDetrend(app, jmax, trimedAssemblyName, trimmedVersion))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying De-trending transformation on data, please wait...", 0);
                            app.Refresh();

                            // With preview checked, OutputMatrix is taken as it stands; otherwise
                            // PerformDetrend runs first to fill it.
                            if (!dlg.WasPreviewChecked)
                            {
                                dlg.PerformDetrend();
                                outputMatrix = dlg.OutputMatrix;
                            }
                            else
                            {
                                outputMatrix = dlg.OutputMatrix;
                            }
                        }
                    }
                }
                else // De-trending is called from other interface.
                {
                    outputMatrix = ApplyAutoPretreatment(matrix, parameter);
                }
            }

            // Null here after a cancelled dialog, a null input, or a null result from the wrapper.
            if (outputMatrix != null)
            {
                result = new Result(outputMatrix.GetName());
                Node node = new Node(outputMatrix);
                result.AddRootNode(node);
            }

            return result;
        }

        /// <summary>
        /// Checks run in order: polynomial order, column count, both ranges present, then both
        /// ranges parsed to non-empty lists. The first failure returns a warning matrix with its
        /// own message. Example: POLORDER "3" on a 3-column matrix fails the column check because 3
        /// &lt; 4.
        /// </summary>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            int colMax = (int)matrix.GetSize(1);
            IMatrix outputMatrix = null;
            int polynomialOrder = 0;
            // TryParse rejects non-integer text such as "2.5"; only orders 1 through 4 are
            // accepted.
            if (DictionaryContains("POLORDER", parameters) && Int32.TryParse(parameters["POLORDER"], out polynomialOrder) && polynomialOrder >= 1 && polynomialOrder <= 4)
            {
                // An order-n polynomial needs n+1 columns, so order 2 needs at least 3. This is
                // checked against the whole matrix, not against the COLRANGE selection.
                if (colMax >= (polynomialOrder + 1))
                {
                    if (DictionaryContains("ROWRANGE", parameters) && DictionaryContains("COLRANGE", parameters))
                    {
                        string rowRangeString = parameters["ROWRANGE"];
                        string colRangeString = parameters["COLRANGE"];
                        List<int> rowRange = RangeParserControl.GetList(rowRangeString);
                        List<int> colRange = RangeParserControl.GetList(colRangeString);

                        // A null or empty list from either range string counts as invalid.
                        if (rowRange != null && colRange != null && rowRange.Count > 0 && colRange.Count > 0)
                        {
                            DetrendWrapper wrapper = new DetrendWrapper();
                            // Rows come first and columns second; CopySubsetMatrix below takes
                            // them in the same order.
                            MatrixRange mRange = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix);
                            IMatrix tempOutputMatrix = wrapper.Detrend(mRange.GetAsMatrix(false), polynomialOrder);
                            // If the wrapper returns null, outputMatrix stays null and no warning
                            // matrix is made, so ApplyTransform returns null.
                            if (tempOutputMatrix != null)
                            {
                                // tempOutputMatrix is a submatrix of the original one (partial in both row and columns). 
                                // We need to copy this detrended matrix into the original matrix
                                outputMatrix = matrix.CopySubsetMatrix(tempOutputMatrix, rowRange, colRange);
                                outputMatrix.SetName(matrix.GetName() + "_Detrend");
                                // Records the source matrix's internal name and the order used.
                                outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
                                outputMatrix.SetMetadata("POLORDER", polynomialOrder.ToString());
                                Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                Matrix.CopyRowHeaders(matrix, outputMatrix);
                            }
                        }
                        else
                        {
                            outputMatrix = Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
                        }
                    }
                    else
                    {
                        outputMatrix = Matrix.CreateWarningMatrix("Row and column range not specified or specified range(s) are invalid.");
                    }
                }
                else
                {
                    outputMatrix = Matrix.CreateWarningMatrix("For n polynomial order there must be at least (n+1) variables.");
                }
            }
            else
            {
                outputMatrix = Matrix.CreateWarningMatrix("Polynomial order not specified or specified polynomial order is invalid.");
            }

            return outputMatrix;
        }

        /// <summary>
        /// True only when the dictionary exists, holds the key, and its value is non-null; a null
        /// dictionary gives false instead of throwing.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reports that the output keeps the input's dimensions.
        /// </summary>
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
            return "Removes non-linear trends";
        }

        public Image GetIcon()
        {
            return Properties.Resources.De_trending_16;
        }

        public string GetMenuText()
        {
            return "&De-trending...";
        }

        public string GetShortName()
        {
            return "Detrend Transform";
        }

        public string GetHintText()
        {
            return "Removes non-linear trends";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// Always succeeds; the stored app is needed before the dialog path runs.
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
    }
}
