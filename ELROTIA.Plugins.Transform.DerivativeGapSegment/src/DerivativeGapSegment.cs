using ELROTIA.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Plugin entry point for the gap-segment derivative. It takes its parameters either from a
    /// modal dialog or from the auto pretreatment dictionary, and every invalid setting becomes a
    /// warning matrix rather than an exception.
    /// </summary>
    public class DerivativeGapSegment : ITransform, IPlugin
    {
        /// <summary>
        /// Set only in Initialize. The dialog path uses it without a null check, so Initialize must
        /// run before ApplyTransform is called with showdialog.
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Transform the matrix using the provided parameter
        /// (necessary to implement ITransform)
        /// </summary>
        /// <param name="matrix">The matrix whose data should be transform</param>
        /// <param name="parameter">The transform settings</param>
        /// <returns>Result message</returns>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            // The result matrix after transform
            IMatrix resultMatrix = null;

            // Result message
            IResult resultMsg = null;

            // Determine the name of our plugin
            string plugInName = GetType().FullName;

            // Determine the version of our plugin
            string plugInVersion = GetVersion();

            // The matrix' cols number
            int variablesNumber=0;

            // A null matrix skips both paths, so the method returns a null result instead of a
            // warning.
            if (matrix != null)
            {
                // Obtain the matrix' cols number
                variablesNumber = (int)matrix.GetSize(1);

                // check if dialog should be shown
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    // The dialog gets only the column count and works on its own output.
                    // Cancelling it leaves resultMatrix null, and the caller then receives a null
                    // result.
                    using (frmDerivativeGapSegment dialog = new frmDerivativeGapSegment(app, variablesNumber, plugInName, plugInVersion))
                    {
                        // The wait cursor and status text set below are never reset in this
                        // method.
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            //Show wait cursor -> change cursor
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Gap Segment Derivative on data, please wait...", 0);
                            this.app.Refresh();

                            // We have to know if the preview was checked
                            if (!(dialog.WasPreviewChecked))
                            {
                                // perform gap Segment
                                dialog.PerformGapSegmentTransform();

                                // get new matrix
                                resultMatrix = dialog.OutputMatrix;
                            }
                            else // preview was checked -> transform was already performed
                            {
                                // With preview checked the dialog has already computed
                                // OutputMatrix. Running the transform again here would only repeat
                                // that work.
                                resultMatrix = dialog.OutputMatrix;
                            }
                        }
                    }
                }
                else
                {
                    // we do not show the dialog
                    resultMatrix = ApplyAutoPretreatment(matrix, parameter);
                }
            }

            // check if transform was performed
            if (resultMatrix != null)
            {
                // create result message
                resultMsg = new Result(resultMatrix.GetName());

                // create root node in result tree
                Node resultNode = new Node(resultMatrix);
                // The result carries a single root node that wraps the transformed or warning
                // matrix.
                resultMsg.AddRootNode(resultNode);
            }

            // This is null when the matrix is null, when the dialog is cancelled, or when the auto
            // path yields no matrix.
            return resultMsg;
        }

        /// <summary>
        /// Perform an auto Gap Segment Transform
        /// </summary>
        /// <param name="matrix">The input matrix</param>
        /// <param name="parameters">The transform parameters.  These are:
        ///                          ROWRANGE: which rows to use
        ///                          COLRANGE: which columns to use
        ///                          SEGSIZE: the size of the segment
        ///                          GAPSIZE: the with of the gaps
        ///                          DERIVORDER: the order of the derivatives (1-4)
        /// </param>
        /// <returns>The output matrix</returns>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            // All size limits below are measured against the full column count of the matrix, not
            // against the selected COLRANGE.
            int columns = (int)matrix.GetSize(1);
            // This stays null, with no warning, if ROWRANGE or COLRANGE is missing or if the
            // wrapper returns null.
            IMatrix retVal = null;

            // Matrices with fewer than 5 columns are rejected before any parameter is read.
            if (columns >= 5)
            {
                // Determine the needed parameters:
                // first the derivative order
                int derivOrder = 0;
                // Derivative orders outside 1 to 4 are treated the same as a missing or unparsable
                // value.
                if ((DictionaryContains("DERIVORDER", parameters)) && 
                    int.TryParse(parameters["DERIVORDER"], out derivOrder) && 
                    derivOrder >= 1 && derivOrder <= 4)
                {
                    // Gap Size:
                    int gapSize = 0;
                    // TryParse accepts negative numbers here. Only the lowest_gap check further
                    // down rejects them.
                    if ((DictionaryContains("GAPSIZE", parameters)) && int.TryParse(parameters["GAPSIZE"], out gapSize))
                    {
                        // determine the segment size
                        int segmentSize = 0;
                        // A negative segment size passes this check and is caught later by
                        // lowest_seg.
                        if ((DictionaryContains("SEGSIZE", parameters)) && int.TryParse(parameters["SEGSIZE"], out segmentSize))
                        {
                            // The segment size must always be at least 1. The lower bound for the
                            // gap depends on the derivative order.
                            int lowest_gap = 0;
                            int lowest_seg = 1;

                            // depending on the outer derivative the smallest allowed value
                            // may be one or zero
                            if (derivOrder == 2 || derivOrder == 4)
                            {
                                // Even orders allow a gap of zero.
                                lowest_gap = 0;
                            }
                            else if (derivOrder == 1 || derivOrder == 3)
                            { 
                                // Odd orders need a gap of at least 1. The odd-gap rule below
                                // already implies this for non-negative values.
                                lowest_gap = 1;
                            }

                            // Even orders require an odd segment size. Odd orders instead require
                            // an odd gap size.
                            if (derivOrder == 2 || derivOrder == 4)
                            {
                                // In C# a negative odd number gives a remainder of -1, so it also
                                // counts as odd here.
                                if (segmentSize % 2 != 0)
                                {
                                    // The limit uses integer division. For example, 100 columns
                                    // with order 2 give 100/3 = 33, so gap + segment must be 33 or
                                    // less.
                                    if (gapSize >= lowest_gap && segmentSize >= lowest_seg && gapSize + segmentSize <= columns / (derivOrder + 1))
                                    {
                                        // Range Parameter:
                                        if ((DictionaryContains("ROWRANGE", parameters)) && (DictionaryContains("COLRANGE", parameters)))
                                        {
                                            // The indexers are safe only because
                                            // DictionaryContains confirmed that both keys exist
                                            // and are non-null.
                                            string rowRange = parameters["ROWRANGE"];
                                            string colRange = parameters["COLRANGE"];
                                            // A null or empty list from the parser leads to the
                                            // range warning below.
                                            List<int> rows = RangeParserControl.GetList(rowRange);
                                            List<int> columns1 = RangeParserControl.GetList(colRange);

                                            // check if row and column specifier could be parsed
                                            if ((rows != null && columns1 != null) && (rows.Count > 0 && columns1.Count > 0))
                                            {
                                                // create wrapper class -> later this could be a method of IMatrix
                                                DerivativeGapSegmentWrapper gsWrapper = new DerivativeGapSegmentWrapper();
                                                // The computation works only on the selected
                                                // submatrix, and the result is written back at the
                                                // same row and column positions.
                                                ELROTIA.Interfaces.MatrixRange range = new MatrixRange("range",
                                                    new List<int>[] { rows, columns1 },
                                                    matrix);

                                                // perform transform
                                                IMatrix tmpConversionMatrix = gsWrapper.DerivativeGapSegment(range.GetAsMatrix(false), derivOrder, gapSize, segmentSize);

                                                // check if transform was performed
                                                if (tmpConversionMatrix != null)
                                                {
                                                    // Cells outside the selected rows and columns come
                                                    // from the source matrix, so the result keeps the
                                                    // full dimensions. This matches IsDimensionChanged
                                                    // returning false.
                                                    retVal = matrix.CopySubsetMatrix(tmpConversionMatrix, rows, columns1);
                                                    retVal.SetName(matrix.GetName() + "_GapSegment");
                                                    // The parameters are stored as metadata so the
                                                    // output records how it was produced.
                                                    retVal.SetMetadata("SOURCE", matrix.GetInternalName());
                                                    retVal.SetMetadata("DERIVORDER", derivOrder.ToString());
                                                    retVal.SetMetadata("GAPSIZE", gapSize.ToString());
                                                    retVal.SetMetadata("SEGSIZE", segmentSize.ToString());
                                                    Matrix.CopyColumnHeaders(matrix, retVal);
                                                    Matrix.CopyRowHeaders(matrix, retVal);
                                                }
                                            }
                                            else // parse error
                                            {
                                                // This warning covers ranges that fail to parse and
                                                // ranges that parse to empty lists.
                                                retVal = Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
                                            }
                                        }
                                    }
                                    else {
                                        // This warning is also returned when a size falls below
                                        // lowest_gap or lowest_seg, not only when the sum is too
                                        // large.
                                        retVal = Matrix.CreateWarningMatrix("Segment size + gap size should be less than or equal to \"(number of variables/(derivative order  + 1))\"");
                                    }
                                }
                                else
                                {
                                    // An even segment size is rejected before the sum limit is
                                    // checked.
                                    retVal = Matrix.CreateWarningMatrix("Segment size should be an odd number for second and fourth order derivate.");
                                }
                            }
                            else if (derivOrder == 1 || derivOrder == 3)
                            {
                                // The odd-order branch repeats the even-order pipeline. Only the
                                // parity test applies to the gap instead of the segment.
                                if (gapSize % 2 != 0)
                                {
                                    // For example, with 100 columns and order 3 the limit is 100/4
                                    // = 25.
                                    if (gapSize >= lowest_gap && segmentSize >= lowest_seg && gapSize + segmentSize <= columns / (derivOrder + 1))
                                    {
                                        // Range Parameter:
                                        if ((DictionaryContains("ROWRANGE", parameters)) && (DictionaryContains("COLRANGE", parameters)))
                                        {
                                            // The indexers rely on DictionaryContains having
                                            // confirmed both keys.
                                            string rowRange = parameters["ROWRANGE"];
                                            string colRange = parameters["COLRANGE"];
                                            // A null or empty list from the parser leads to the
                                            // range warning below.
                                            List<int> rows = RangeParserControl.GetList(rowRange);
                                            List<int> columns1 = RangeParserControl.GetList(colRange);

                                            // check if row and column specifier could be parsed
                                            if ((rows != null && columns1 != null) && (rows.Count > 0 && columns1.Count > 0))
                                            {
                                                // create wrapper class -> later this could be a method of IMatrix
                                                DerivativeGapSegmentWrapper gsWrapper = new DerivativeGapSegmentWrapper();
                                                // Only the selected submatrix is passed to the
                                                // computation.
                                                ELROTIA.Interfaces.MatrixRange range = new MatrixRange("range",
                                                    new List<int>[] { rows, columns1 },
                                                    matrix);

                                                // perform transform
                                                IMatrix tmpConversionMatrix = gsWrapper.DerivativeGapSegment(range.GetAsMatrix(false), derivOrder, gapSize, segmentSize);

                                                // check if transform was performed
                                                if (tmpConversionMatrix != null)
                                                {
                                                    // The full-size copy keeps cells outside the
                                                    // selection unchanged.
                                                    retVal = matrix.CopySubsetMatrix(tmpConversionMatrix, rows, columns1);
                                                    retVal.SetName(matrix.GetName() + "_GapSegment");
                                                    retVal.SetMetadata("SOURCE", matrix.GetInternalName());
                                                    retVal.SetMetadata("DERIVORDER", derivOrder.ToString());
                                                    retVal.SetMetadata("GAPSIZE", gapSize.ToString());
                                                    retVal.SetMetadata("SEGSIZE", segmentSize.ToString());
                                                    Matrix.CopyColumnHeaders(matrix, retVal);
                                                    Matrix.CopyRowHeaders(matrix, retVal);
                                                }
                                            }
                                            else // parse error
                                            {
                                                // This warning covers ranges that fail to parse and
                                                // ranges that parse to empty lists.
                                                retVal = Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This warning is also returned when a size falls below
                                        // lowest_gap or lowest_seg.
                                        retVal = Matrix.CreateWarningMatrix("Segment size + gap size should be less than or equal to \"(number of variables/(derivative order  + 1))\"");
                                    }
                                }
                                else { 
                                    // An even gap size is rejected for odd orders before the sum
                                    // limit is checked.
                                    retVal = Matrix.CreateWarningMatrix("Gap size should be an odd number for first and third order derivate.");
                                }
                            }
                        }
                        else // Segment size parse error or parameter not existent
                        {
                            // Both a missing SEGSIZE key and a non-integer value end up here.
                            retVal = Matrix.CreateWarningMatrix("Segment size not specified or specified segment size is invalid.");
                        }
                    }
                    else // Gap size parse error or parameter not existent
                    {
                        // Both a missing GAPSIZE key and a non-integer value end up here.
                        retVal = Matrix.CreateWarningMatrix("Gap size not specified or specified gap size is invalid.");
                    }
                }
                else // Derivative order parse error or parameter not existent
                {
                    // Both a missing or non-integer order and an order outside 1 to 4 end up here.
                    retVal = Matrix.CreateWarningMatrix("Derivative order not specified or specified derivative order is invalid.");
                }
            }
            else
            {
                // The column limit is checked first, so this warning takes priority over every
                // parameter error.
                retVal = Matrix.CreateWarningMatrix("There should be at least 5 variables to perform Gap-Segment derivation.");
            }

            // This is either a result matrix, a warning matrix, or null when the range keys are
            // missing or the wrapper returns null.
            return retVal;
        }

        /// <summary>
        /// A key whose value is null counts as absent. Callers can therefore index the dictionary
        /// right after this returns true.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether this transform can change the dimension of a matrix
        /// (necessary to implement ITransform)
        /// </summary>
        public bool IsDimensionChanged()
        {
            // Partial selections are merged back into the full matrix, so the size stays the same.
            return false;
        }

        /// <summary>
        /// Checks whether this transformation is suitable as Autopretreatment step
        /// (necessary to implement ITransform)
        /// </summary>
        public bool IsAutopretreatment()
        {
            // This allows the transform to run through ApplyAutoPretreatment without the dialog.
            return true;
        }

        /// <summary>
        /// Activate the plugin
        /// (necessary to implement IPlugin)
        /// </summary>
        /// <param name="parameter">Activation settings</param>
        /// <returns>true -> success, false -> failure</returns>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        /// <summary>
        /// Returns a description which will be shown in autopretreatment gui
        /// </summary>
        public string GetDescription()
        {
            return "Transform the spectra using the Gap Segment algorithm";
        }


        /// <summary>
        /// Returns the image associated with the transform
        /// </summary>
        /// <returns>The image</returns>
        public Image GetIcon()
        {
            return Properties.Resources.Deriv_Gap_Segment_16;
        }     

        /// <summary>
        /// Get the menu entry text for the plugin
        /// (necessary to implement IPlugin)
        /// </summary>
        public string GetMenuText()
        {
            // The pipe appears to separate menu levels, and the ampersand marks the accelerator
            // key.
            return "Derivative|Gap-&Segment...";
        }

        /// <summary>
        /// Get the short name for the plugin
        /// The short name is used as display name in autopretreatment step
        /// (necessary to implement IPlugin)
        /// </summary>
        public string GetShortName()
        {
            return "Derivative Gap Segment Transform";
        }

        /// <summary>
        /// Get the hint text that is shown in the toolbar
        /// (necessary to implement IPlugin)
        /// </summary>
        public string GetHintText()
        {
            return "Derivates the samples by the Gap-Segment algorithm";
        }

        /// <summary>
        /// Get the version of the plugin
        /// (necessary to implement IPlugin)
        /// </summary>
        public string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// Initialize the plugin
        /// (necessary to implement IPlugin)
        /// </summary>
        /// <param name="app">Reference to application</param>
        public bool Initialize(IApplication app)
        {
            // The reference is kept for the status bar and refresh calls in the dialog path.
            this.app = app;
            return true;
        }

        /// <summary>
        /// Refresh this plugin
        /// (necessary to implement IPlugin)
        /// </summary>
        public void Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Cleanup the plugin
        /// (necessary to implement IPlugin)
        /// </summary>
        public void Terminate()
        {
        }   
    }
}
