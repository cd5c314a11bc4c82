/*
 * Chooses which slice of the stored result matrices the line plot shows, with one setter per plot
 * kind. Each setter reads the navigation combo and the toolbar toggles (residual or explained,
 * calibration and validation, X, total). It wraps the chosen rows of a source matrix in
 * MatrixTransWrapper, stacks several wrappers in a VirtualMatrix when more than one series is
 * wanted, and passes the result to SetMatrix. It then updates the title or axis text, and most
 * setters finish with ResetToAutoScale. The combo-filling helpers build the entries those setters
 * index into: item i stands for 1-based row i+1, and in range mode a trailing "ALL" entry is
 * added. SetMatrixPCAResiduals stores a three-dimensional residual matrix, builds both toolbars
 * and their combos, and selects the starting plane.
 */
using System;
using Interfaces = ELROTIA.Interfaces;
using System.Windows.Forms;
using System.Drawing;

using System.Globalization;

using C1.Win.C1Chart;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomLinePlot : ELROTIA.Plugins.MatrixViewer.FlexLinePlot
    {
        /// <summary>
        /// Change settings for leverage plots
        /// </summary>
        private void SetLeverage()
        {
            // Row selection string passed to MatrixTransWrapper; rows are counted from 1, so the
            // first combo item (index 0) becomes "1".
            string rowStr;

            // In custom range mode the combo text is used as typed, so a range the user enters,
            // such as "3-7", reaches the wrapper unchanged. Otherwise the selected position is
            // turned into a single row number; with nothing selected (index -1) this yields "0".
            if (customRange)
                rowStr = cmbNavigate.Text;
            else
                rowStr = (cmbNavigate.SelectedIndex + 1).ToString();

            // The "ALL" entry is turned into a full range over the rows of levMatrix; with 25 rows
            // the string becomes "1-25".
            if (cmbNavigate.Text == "ALL")
            {
                rowStr = "1-" + levMatrix.GetSize(0).ToString();
            }
            // Only the selected rows of levMatrix are shown; the wrapper is rebuilt on every call,
            // so the previous selection is not kept.
            Interfaces.IMatrix wrapResLevMat = new Interfaces.MatrixTransWrapper(levMatrix, rowStr, null);
            SetMatrix(wrapResLevMat);
            // Without a custom axis caption the combo text alone labels the X axis; otherwise it
            // follows the caption in parentheses, e.g. "caption (R3)".
            if (customXText == null)
                flexChart.ChartArea.AxisX.Text = cmbNavigate.Text;
            else
                flexChart.ChartArea.AxisX.Text = customXText + " (" + cmbNavigate.Text + ")";
            // The ID suffix is added only for a real single selection: nothing selected (-1) and
            // the last combo item are both skipped. In range mode the last item is the "ALL" entry
            // that FillComboWithHeaders appends, and it has no matching ID column.
            if (xPlotID != null && cmbNavigate.SelectedIndex != -1 && cmbNavigate.SelectedIndex != cmbNavigate.Items.Count - 1)
            {
                // The ID is read from row 0 at the column of the selected position and shown as a
                // percentage; a value of 45.2 is printed as "45.2%".
                String xId = Convert.ToString(xPlotID[0, cmbNavigate.SelectedIndex]);
                xId += "%";
                // When a Y ID table is also present both values go into one pair, giving e.g. "R3
                // (45.2%, 30.1%)"; otherwise only the X value is appended.
                if (yPlotID != null)
                {
                    String yId = Convert.ToString(yPlotID[0, cmbNavigate.SelectedIndex]);
                    yId += "%";
                    flexChart.ChartArea.AxisX.Text = flexChart.ChartArea.AxisX.Text + " (" + xId + ", " + yId + ")";
                }
                else
                {

                    flexChart.ChartArea.AxisX.Text = flexChart.ChartArea.AxisX.Text + " (" + xId + ")";
                }
            }
            // Rescales the axes to the newly set data so the previous row's range does not clip or
            // squash the new series.
            ResetToAutoScale();
        }

        /// <summary>
        /// Update settings for Regression plots for MLR
        /// </summary>
        private void SetMLRRegCoeffs()
        {
            // Builds the row string exactly as SetLeverage does: typed text in custom range mode,
            // otherwise the selected position plus one, and "1-N" for "ALL". The source here is
            // also levMatrix.
            string rowStr;

            if (customRange)
                rowStr = cmbNavigate.Text;
            else
                rowStr = (cmbNavigate.SelectedIndex + 1).ToString();

            if (cmbNavigate.Text == "ALL")
            {
                rowStr = "1-" + levMatrix.GetSize(0).ToString();
            }

            Interfaces.IMatrix wrapResLevMat = new Interfaces.MatrixTransWrapper(levMatrix, rowStr, null);
            SetMatrix(wrapResLevMat);

            // The intercept is printed only for regression type 0 and only when a single row is
            // selected, because "ALL" has no single B0 column to read.
            if (mlrRegType == 0 && cmbNavigate.Text != "ALL") //Regression type (2D/1D) for the MLR model
            {
                //For 1D regression B0 is shown in the axis text
                double b0 = Convert.ToDouble(B0Matrix.GetElement(new long[] { 0, cmbNavigate.SelectedIndex }));

                // The configuration and its "DoubleFormat" entry are loaded the first time an
                // intercept is printed and then reused through the dicConfig and gridFormat fields
                // on later calls.
                if (dicConfig == null)  //Used for formatting the b0 print out in the chart
                {
                    dicConfig = app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");
                    dicConfig.TryGetValue("DoubleFormat", out gridFormat);
                }

                // The intercept is formatted with the configured pattern and the current culture,
                // so the decimal separator follows the user's locale; b0Str supplies the label
                // placed before the value.
                SetXAxisText("X-variables (" + cmbNavigate.Text + ", " + b0Str + " = " +
                b0.ToString(gridFormat, CultureInfo.CurrentCulture) + ")");

            }
            else
            {
                // In every other case (type not 0, or "ALL" selected) only the combo text is shown
                // in the X axis caption.
                SetXAxisText("X-variables (" + cmbNavigate.Text + ")");
            }
            ResetToAutoScale();           
        }

        /// <summary>
        /// Change settings for projection scores plot
        /// </summary>
        private void SetProjScores()
        {
            // Uses only the selected position, with no custom range or "ALL" handling. The same
            // row number is taken from both levMatrix and matrix2.
            string rowStr = (cmbNavigate.SelectedIndex + 1).ToString();

            Interfaces.IMatrix wrapResLevMat = new Interfaces.MatrixTransWrapper(levMatrix, rowStr, null);
            Interfaces.IMatrix wrapResLevMat2 = new Interfaces.MatrixTransWrapper(matrix2, rowStr, null);

            // Stacking both wrappers in one VirtualMatrix lets the two row selections be plotted
            // together as separate series on the same chart.
            Interfaces.VirtualMatrix virtMat = new Interfaces.VirtualMatrix();
            virtMat.AddMatrix(wrapResLevMat);
            virtMat.AddMatrix(wrapResLevMat2);

            SetMatrix((Interfaces.IMatrix)virtMat);

            ResetToAutoScale();
        }

        /// <summary>
        /// Change settings for Hotellings' T2 plot
        /// </summary>
        private void SetHotT2()
        {
            // One row of hotT2Matrix is plotted, chosen by the navigation combo position plus one.
            string rowStr = (cmbNavigate.SelectedIndex + 1).ToString();
            Interfaces.IMatrix wrapResLevMat = new Interfaces.MatrixTransWrapper(hotT2Matrix, rowStr, null);
            SetMatrix(wrapResLevMat);

            // The limit value is read at row = extra combo position and column = navigation
            // position, so both combos must have a selection. The guard checks only the navigation
            // combo.
            if (customXText != null && cmbNavigate.SelectedIndex >= 0)
            {

                // The "0.#####" format keeps up to five decimals and drops trailing zeros:
                // 12.3456789 prints as "12.34568" and 3.5 as "3.5".
                String hotValStr = String.Format("{0:0.#####}", hotLimMatrix.GetElement(new long[] { cmbExtra.SelectedIndex, cmbNavigate.SelectedIndex }));
                flexChart.ChartArea.AxisX.Text = customXText + " (" + Convert.ToString(cmbNavigate.SelectedItem) +
                ", HotT2Lim: " + hotValStr + ")";
            }
            // A Graphics object for the chart control is taken so the limit line can be drawn
            // directly onto it.
            Graphics g = flexChart.CreateGraphics();
            // Rescaling happens before the limit line is drawn, so the line is placed using the
            // axis ranges just set by ResetToAutoScale.
            ResetToAutoScale();
            DrawHotellingT2LimitLine(g);
        }

        /// <summary>
        /// Change settings for Q-Residual plot
        /// </summary>
        private void SetQResLim()
        {
            // Plots one row of qResidualMatrix, chosen by the navigation position plus one, like
            // SetHotT2.
            string rowStr = (cmbNavigate.SelectedIndex + 1).ToString();
            Interfaces.IMatrix wrapResLevMat = new Interfaces.MatrixTransWrapper(qResidualMatrix, rowStr, null);
            SetMatrix(wrapResLevMat);

            if (customXText != null && cmbNavigate.SelectedIndex >= 0)
            {
                // The Q-residual limit comes from row 0 of qResidualLimit at the column of the
                // selected position, formatted with up to five decimals.
                String qResStr = String.Format("{0:0.#####}", qResidualLimit.GetElement(new long[] { 0, cmbNavigate.SelectedIndex }));
                flexChart.ChartArea.AxisX.Text = customXText + " (QRes Lim: " + qResStr +
                ", " + Convert.ToString(cmbNavigate.SelectedItem) + ")";
            }
          
            // Same order as SetHotT2: the chart Graphics is taken, the axes are rescaled, and then
            // the inlier limit line is drawn on the new scale.
            Graphics g = flexChart.CreateGraphics();
            ResetToAutoScale();
            DrawInlierLimitLine(g);
        }

        /// <summary>
        /// Displays the Residual and Explained plot for the samples
        /// </summary>
        private void SetResExpSamp()
        {
            // activeMat is replaced on every call, so series from an earlier selection are not
            // carried over into the new plot.
            activeMat = new Interfaces.VirtualMatrix();
            // The residual toggle picks the residual matrices; when it is off the explained
            // matrices are used instead. The branch structure is the same in both halves.
            if (residualStrip.Checked == true)
            {
                // Calibration and validation both checked gives two series, calibration first. If
                // neither is checked, control falls through to the final else and the validation
                // series alone is shown.
                if (calStrip.Checked == true && valStrip.Checked == true)
                {
                    Interfaces.IMatrix resCalWrapMat = new Interfaces.MatrixTransWrapper(resXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(resCalWrapMat);
                    Interfaces.IMatrix resValWrapMat = new Interfaces.MatrixTransWrapper(resXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    SetPlotTitle("Residual Sample Variance");
                    activeMat.AddMatrix(resValWrapMat);
                }
                else if (calStrip.Checked == true)
                {
                    Interfaces.IMatrix resCalWrapMat = new Interfaces.MatrixTransWrapper(resXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    SetPlotTitle("Residual Sample Calibration Variance");
                    activeMat.AddMatrix(resCalWrapMat);
                }
                else
                {
                    Interfaces.IMatrix resValWrapMat = new Interfaces.MatrixTransWrapper(resXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    SetPlotTitle("Residual Sample Validation Variance");
                    activeMat.AddMatrix(resValWrapMat);
                }
                SetMatrix(activeMat);
            }
            else
            {
                if (calStrip.Checked == true && valStrip.Checked == true)
                {
                    Interfaces.IMatrix expCalWrapMat = new Interfaces.MatrixTransWrapper(expXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(expCalWrapMat);
                    Interfaces.IMatrix expValWrapMat = new Interfaces.MatrixTransWrapper(expXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    SetPlotTitle("Explained Sample Variance");
                    activeMat.AddMatrix(expValWrapMat);
                }
                else if (calStrip.Checked == true)
                {
                    Interfaces.IMatrix expCalWrapMat = new Interfaces.MatrixTransWrapper(expXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    SetPlotTitle("Explained Sample Calibration Variance");
                    activeMat.AddMatrix(expCalWrapMat);
                }
                else
                {
                    Interfaces.IMatrix expValWrapMat = new Interfaces.MatrixTransWrapper(expXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    SetPlotTitle("Explained Sample Validatin Variance");
                    activeMat.AddMatrix(expValWrapMat);
                }
                SetMatrix(activeMat);
            }

            // The Q-residual limit is added to the X axis caption only for the ResExpSampQRes plot
            // type and only when a row is selected. It reads the same qResidualLimit column as
            // SetQResLim.
            if (plotType == PlotType.ResExpSampQRes && customXText != null && cmbNavigate.SelectedIndex >= 0)
            {
                String qResStr = String.Format("{0:0.#####}", qResidualLimit.GetElement(new long[] { 0, cmbNavigate.SelectedIndex }));
                flexChart.ChartArea.AxisX.Text = customXText + " (QResLim: " + qResStr + ")";
            }
            ResetToAutoScale();
        }

        /// <summary>
        /// Like SetResExpSamp, but the projected sample variance for the selected row is plotted
        /// together with the calibration and/or validation series. Both projection wrappers are
        /// built up front; only the one matching the residual toggle is added.
        /// </summary>
        private void SetProjResExpSamp()
        {

            activeMat = new Interfaces.VirtualMatrix();
            Interfaces.IMatrix projResidual = new Interfaces.MatrixTransWrapper(resXCalSampProj,
                (cmbNavigate.SelectedIndex + 1).ToString(), null);
            Interfaces.IMatrix projExplained = new Interfaces.MatrixTransWrapper(expXcalSampProj,
                (cmbNavigate.SelectedIndex + 1).ToString(), null);
            
            // The order of AddMatrix calls sets the series order. With both calibration and
            // validation checked the order is calibration, projection, validation; with only one
            // checked the projection comes first.
            if (residualStrip.Checked == true)
            {
                if (calStrip.Checked == true && valStrip.Checked == true)
                {
                    Interfaces.IMatrix disResCal = new Interfaces.MatrixTransWrapper(resXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(disResCal);
                    Interfaces.IMatrix disResVal = new Interfaces.MatrixTransWrapper(resXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);

                    activeMat.AddMatrix(projResidual);
                    SetPlotTitle("Residual Sample Variance");
                    activeMat.AddMatrix(disResVal);

                }
                else if (calStrip.Checked == true)
                {
                    Interfaces.IMatrix disResCal = new Interfaces.MatrixTransWrapper(resXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(projResidual);
                    SetPlotTitle("Res. Sample Calibration and Projection Variances");
                    activeMat.AddMatrix(disResCal);
                }
                else
                {
                    Interfaces.IMatrix disResVal = new Interfaces.MatrixTransWrapper(resXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(projResidual);
                    SetPlotTitle("Res. Sample Validation and Projection Variances");
                    activeMat.AddMatrix(disResVal);
                }
                SetMatrix(activeMat);
            }
            else
            {
                if (calStrip.Checked == true && valStrip.Checked == true)
                {
                    Interfaces.IMatrix disExpCal = new Interfaces.MatrixTransWrapper(expXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(disExpCal);
                    Interfaces.IMatrix disExpVal = new Interfaces.MatrixTransWrapper(expXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);

                    activeMat.AddMatrix(projExplained);
                    SetPlotTitle("Explained Sample Variance");
                    activeMat.AddMatrix(disExpVal);
                }
                else if (calStrip.Checked == true)
                {
                    Interfaces.IMatrix disExpCal = new Interfaces.MatrixTransWrapper(expXCalMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(projExplained);
                    SetPlotTitle("Exp. Sample Calibration and Projection Variances");
                    activeMat.AddMatrix(disExpCal);
                }
                else
                {
                    Interfaces.IMatrix disExpVal = new Interfaces.MatrixTransWrapper(expXValMatrix, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(projExplained);
                    SetPlotTitle("Exp. Sample Validatin and Projection Variances");
                    activeMat.AddMatrix(disExpVal);
                }
                SetMatrix(activeMat);
            }
            // Rescales once after whichever branch ran, so the axes fit the final combined data.
            ResetToAutoScale();
        }

        /// <summary>
        /// Populates the given combobox with headers from the given dimension of the given matrix
        /// </summary>
        /// <param name="mat">Matrix to get info and headers from</param>
        /// <param name="cmb">Combobox to populate</param>
        /// <param name="dim">Which dimension to get headers from</param>
        private void FillComboWithHeaders(Interfaces.IMatrix mat, ToolStripComboBox cmb, int dim)
        {
            FillComboWithHeaders(mat, cmb, dim, null);
        }
        /// <summary>
        /// Entries are added to the end of the combo, so the caller is responsible for clearing it
        /// first. Position i in the combo corresponds to index i of the chosen dimension, and the
        /// setters rely on that when they add one to get a row number.
        /// </summary>
        private void FillComboWithHeaders(Interfaces.IMatrix mat, ToolStripComboBox cmb, int dim, String prefixStr)
        {
            Object[] headers = mat.GetHeaders(dim, 0);
            long dimSize = mat.GetSize(dim);

            // Without an explicit prefix, the fallback label depends on the dimension: "R" for
            // dimension 0, "C" for 1 and "PC-" for 2. Any other dimension leaves the prefix null,
            // so labels are just the number.
            if (prefixStr == null)
            {
                if (dim == 0)
                    prefixStr = "R";
                else if (dim == 1)
                    prefixStr = "C";
                else if (dim == 2)
                    prefixStr = "PC-";
            }
            int _i;
            // With no headers at all, one numbered label per index is generated; a size of 3 on
            // dimension 2 gives "PC-1", "PC-2", "PC-3".
            if (headers == null || headers.GetLength(0) == 0)
            {
                for (_i = 0; _i < dimSize; _i++)
                {
                    cmb.Items.Add(prefixStr+(_i + 1).ToString());
                }
            }
            else
            {
                // When headers exist, the count follows the header array rather than dimSize.
                // Null, empty or "*" headers are replaced by the numbered fallback for that
                // position, e.g. the fourth row with a "*" header becomes "R4".
                for (_i = 0; _i < headers.GetLength(0); _i++)
                {

                    if (headers[_i] != null)
                    {
                        if (headers[_i].ToString() != String.Empty && headers[_i].ToString().Trim() != "*")
                            cmb.Items.Add(headers[_i].ToString());
                        else
                            cmb.Items.Add(prefixStr+(_i + 1).ToString());
                    }
                    else
                        cmb.Items.Add(prefixStr+(_i + 1).ToString());
                }
            }
            // The "ALL" entry and the numeric bounds are set only in range mode, and only when the
            // navigation combo holds exactly one entry per index. This places "ALL" last, which is
            // why the setters treat the last item as not being a single row. The bounds run from 1
            // to the dimension size.
            if (RangeMode && cmbNavigate.Items.Count == dimSize)
            {
                cmbNavigate.Items.Add("ALL");
                cmbNavigate.MinValue = 1;
                cmbNavigate.MaxValue = (int)dimSize;
            }
           
        }
      
        /// <summary>
        /// Populates the given combobox with number of components used for developing a
        /// PCR or PLS model
        /// </summary>
        /// <param name="cmb">Combobox to populate</param>
        /// <param name="count">Number of entries to add</param>
        private void FillComboWithHeadersMCR(ToolStripComboBox cmb, int count)
        {
            
            // Labels start at two components, so a count of 3 gives "2 components", "3 components"
            // and "4 components". A count of zero or less adds nothing.
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    cmb.Items.Add((i + 2).ToString() + " components");
                }
            }
        }

        /// <summary>
        /// Include the projected, residual variances (Calibration and/or validation)
        /// for the X-matrix target spectra
        /// </summary>
        private void SetProjResExpTot()
        {
            // Everything happens inside the X branch, so when the X toggle is off the plot is left
            // unchanged. This method does not call ResetToAutoScale.
            if (xStrip.Checked == true) // X plot
            {

                if (residualStrip.Checked == true) //Residual
                {

                    // With both calibration and validation checked, the whole total matrix is
                    // added followed by the projection. The series at index 2 is then relabelled
                    // "Projected", which matches that add order.
                    if (calStrip.Checked == true && valStrip.Checked == true) // Cal+Val
                    {
                        Interfaces.VirtualMatrix xTot = new Interfaces.VirtualMatrix();
                        xTot.AddMatrix(resXTotMatrix); xTot.AddMatrix(resXTotProj);

                        SetPlotTitle("Residual Variance");
                        SetMatrix(xTot);
                        if (flexChart.ChartGroups[0].ChartData.SeriesList[2] != null)
                        {
                            flexChart.ChartGroups[0].ChartData.SeriesList[2].Label = "Projected";
                        }
                    }
                    else if (calStrip.Checked == true) // Cal
                    {
                        // Calibration alone uses row "1" of the total matrix and validation alone
                        // uses row "2", each followed by the projected totals.
                        Interfaces.IMatrix xCalWrapMat = new Interfaces.MatrixTransWrapper(resXTotMatrix, "1", null);
                        Interfaces.VirtualMatrix xTot = new Interfaces.VirtualMatrix();
                        xTot.AddMatrix(xCalWrapMat); xTot.AddMatrix(resXTotProj);
                        SetPlotTitle("Residual Calibration and Projection Variances");

                        SetMatrix(xTot);
                    }
                    else // Val
                    {
                        Interfaces.IMatrix xValWrapMat = new Interfaces.MatrixTransWrapper(resXTotMatrix, "2", null);
                        Interfaces.VirtualMatrix xTot = new Interfaces.VirtualMatrix();
                        xTot.AddMatrix(xValWrapMat); xTot.AddMatrix(resXTotProj);
                        SetPlotTitle("Residual Validation and Projection Variances");
                        SetMatrix(xTot);
                    }

                }
                else // Explained
                {

                    // Explained branch mirrors the residual one: the full matrix plus projection
                    // when both are checked, and row "1" or row "2" otherwise. The third series is
                    // again relabelled "Projected".
                    if (calStrip.Checked == true && valStrip.Checked == true) // Cal+Val
                    {
                        Interfaces.VirtualMatrix xTot = new Interfaces.VirtualMatrix();
                        xTot.AddMatrix(expXTotMatrix); xTot.AddMatrix(expXTotProj);
                        SetPlotTitle("Explained Variance");
                        SetMatrix(xTot);
                        if (flexChart.ChartGroups[0].ChartData.SeriesList[2] != null)
                        {
                            flexChart.ChartGroups[0].ChartData.SeriesList[2].Label = "Projected";
                        }
                    }
                    else if (calStrip.Checked == true) // Cal
                    {
                        Interfaces.IMatrix xCalWrapMat = new Interfaces.MatrixTransWrapper(expXTotMatrix, "1", null);
                        Interfaces.VirtualMatrix xTot = new Interfaces.VirtualMatrix();
                        xTot.AddMatrix(xCalWrapMat); xTot.AddMatrix(expXTotProj);

                        SetPlotTitle("Explained Calibration and Projection Variances");
                        SetMatrix(xTot);
                    }
                    else // Val
                    {
                        Interfaces.IMatrix xValWrapMat = new Interfaces.MatrixTransWrapper(expXTotMatrix, "2", null);
                        Interfaces.VirtualMatrix xTot = new Interfaces.VirtualMatrix();
                        xTot.AddMatrix(xValWrapMat); xTot.AddMatrix(expXTotProj);

                        SetPlotTitle("Explained Validation and Projection Variances");
                        SetMatrix(xTot);
                    }
                }
            }
        }

        /// <summary>
        /// Changes settings for Residual and Explained plot.
        /// </summary>
        private void SetResExpTot()
        {
            // The X toggle picks the X or Y total matrices and sets the matching Y axis caption.
            // Inside each half, both calibration and validation checked shows the whole matrix;
            // otherwise row "1" (calibration) or row "2" (validation) is wrapped.
            if (xStrip.Checked == true) // X plot
            {
                SetYAxisText("X-variance");             // Configure the Y-axis
                if (residualStrip.Checked == true) //Residual
                {
                    if (calStrip.Checked == true && valStrip.Checked == true) // Cal+Val
                    {
                        SetPlotTitle("Residual Variance");
                        SetMatrix(resXTotMatrix);
                    }
                    else if (calStrip.Checked == true) // Cal
                    {
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(resXTotMatrix, "1", null);
                        SetPlotTitle("Residual Calibration Variance");
                        SetMatrix(wrapMat);
                    }
                    else // Val
                    {
                        // The final else also runs when neither calibration nor validation is
                        // checked, so that state shows the validation row.
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(resXTotMatrix, "2", null);
                        SetPlotTitle("Residual Validation Variance");
                        SetMatrix(wrapMat);
                    }
                }
                else // Explained
                {
                    if (calStrip.Checked == true && valStrip.Checked == true) // Cal+Val
                    {
                        SetPlotTitle("Explained Variance");
                        SetMatrix(expXTotMatrix);
                    }
                    else if (calStrip.Checked == true) // Cal
                    {
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(expXTotMatrix, "1", null);
                        SetPlotTitle("Explained Calibration Variance");
                        SetMatrix(wrapMat);
                    }
                    else // Val
                    {
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(expXTotMatrix, "2", null);
                        SetPlotTitle("Explained Validation Variance");
                        SetMatrix(wrapMat);
                    }
                }
            }
            else
            {
                // The Y branch repeats the X logic on resYTotMatrix and expYTotMatrix, with the Y
                // axis captioned "Y-variance".
                SetYAxisText("Y-variance");             // Configure the Y-axis

                if (residualStrip.Checked == true)	// Residual
                {

                    if (calStrip.Checked == true && valStrip.Checked == true)	// Cal+Val
                    {
                        SetPlotTitle("Residual Variance");
                        SetMatrix(resYTotMatrix);
                    }
                    else if (calStrip.Checked == true)	// Cal
                    {
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(resYTotMatrix, "1", null);
                        SetPlotTitle("Residual Calibration Variance");
                        SetMatrix(wrapMat);
                    }
                    else	// Val
                    {
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(resYTotMatrix, "2", null);
                        SetPlotTitle("Residual Validation Variance");
                        SetMatrix(wrapMat);
                    }
                }
                else                                    // Explained
                {
                    if (calStrip.Checked == true && valStrip.Checked == true)	// Cal+Val
                    {
                        SetPlotTitle("Explained Variance");
                        SetMatrix(expYTotMatrix);
                    }
                    else if (calStrip.Checked == true)	// Cal
                    {
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(expYTotMatrix, "1", null);
                        SetPlotTitle("Explained Calibration Variance");
                        SetMatrix(wrapMat);
                    }
                    else	// Val
                    {
                        Interfaces.IMatrix wrapMat = new Interfaces.MatrixTransWrapper(expYTotMatrix, "2", null);
                        SetPlotTitle("Explained Validation Variance");
                        SetMatrix(wrapMat);
                    }
                }
            }
            // Rescales after any of the eight combinations so the axes match the newly set data.
            ResetToAutoScale();
        }
      
        private void SetRMSEP()
        {
            // Row string built as in SetLeverage, but "ALL" maps to null here instead of an
            // explicit "1-N" range. That null is passed straight to both wrappers.
            string rowStr;
            if (customRange)
                rowStr = cmbNavigate.Text;
            else
                rowStr = (cmbNavigate.SelectedIndex + 1).ToString();

            if (cmbNavigate.Text == "ALL")
            {
                rowStr = null;
            }

            activeMat = new Interfaces.VirtualMatrix();
            // The calibration and validation wrappers for the chosen rows are built before the
            // branch, and each branch adds only the ones it needs.
            if (residualStrip.Checked == true)
            {
                Interfaces.IMatrix resCalWrapMat = new Interfaces.MatrixTransWrapper(resXCalMatrix, rowStr, null);
                Interfaces.IMatrix resValWrapMat = new Interfaces.MatrixTransWrapper(resXValMatrix, rowStr, null);

                // When the total toggle is checked, the total series is added first, ahead of the
                // per-row series. With both calibration and validation checked the whole total
                // matrix is used; otherwise only its row "1" or row "2".
                if (calStrip.Checked == true && valStrip.Checked == true)
                {
                    if (totStrip.Checked == true)
                        activeMat.AddMatrix(resXTotMatrix);

                    activeMat.AddMatrix(resCalWrapMat);
                    activeMat.AddMatrix(resValWrapMat);
                    SetPlotTitle("Residual Variance");
                    SetMatrix(activeMat);
                }
                else if (calStrip.Checked == true)
                {
                    if (totStrip.Checked == true)
                    {
                        Interfaces.IMatrix resXCalTotWrapMat = new Interfaces.MatrixTransWrapper(resXTotMatrix, "1", null);
                        activeMat.AddMatrix(resXCalTotWrapMat);
                    }
                    activeMat.AddMatrix(resCalWrapMat);
                    SetPlotTitle("Residual Calibration Variance");
                    SetMatrix(activeMat);
                }
                else
                {
                    if (totStrip.Checked == true)
                    {
                        Interfaces.IMatrix resXValTotWrapMat = new Interfaces.MatrixTransWrapper(resXTotMatrix, "2", null);
                        activeMat.AddMatrix(resXValTotWrapMat);
                    }
                    activeMat.AddMatrix(resValWrapMat);
                    SetPlotTitle("Residual Validation Variance");
                    SetMatrix(activeMat);
                }
            }
            else
            {
                // The explained half repeats the residual logic on the explained matrices, with
                // the same ordering and the same handling of the total toggle.
                Interfaces.IMatrix expCalWrapMat = new Interfaces.MatrixTransWrapper(expXCalMatrix, rowStr, null);
                Interfaces.IMatrix expValWrapMat = new Interfaces.MatrixTransWrapper(expXValMatrix, rowStr, null);

                if (calStrip.Checked == true && valStrip.Checked == true)
                {

                    if (totStrip.Checked == true)
                        activeMat.AddMatrix(expXTotMatrix);

                    activeMat.AddMatrix(expCalWrapMat);
                    activeMat.AddMatrix(expValWrapMat);
                    SetPlotTitle("Explained Variance");
                    SetMatrix(activeMat);
                }
                else if (calStrip.Checked == true)
                {
                    if (totStrip.Checked == true)
                    {
                        Interfaces.IMatrix expXCalTotWrapMat = new Interfaces.MatrixTransWrapper(expXTotMatrix, "1", null);
                        activeMat.AddMatrix(expXCalTotWrapMat);
                    }
                    activeMat.AddMatrix(expCalWrapMat);
                    SetPlotTitle("Explained Calibration Variance");
                    SetMatrix(activeMat);
                }
                else
                {
                    if (totStrip.Checked == true)
                    {
                        Interfaces.IMatrix expXValTotWrapMat = new Interfaces.MatrixTransWrapper(expXTotMatrix, "2", null);
                        activeMat.AddMatrix(expXValTotWrapMat);
                    }
                    activeMat.AddMatrix(expValWrapMat);
                    SetPlotTitle("Explained Validation Variance");
                    SetMatrix(activeMat);
                }
            }
            ResetToAutoScale();
        }

        /// <summary>
        /// Adds the residual matrix to the lineplot view
        /// </summary>
        /// <param name="xResidual"></param>
        public void SetMatrixPCASampResiduals(Interfaces.IMatrix xResidual)
        {
            // The single-argument overload shows plane 0, which is the first entry of the
            // navigation combo.
            SetMatrixPCAResiduals(xResidual,0);
        }
        public void SetMatrixPCASampResiduals(Interfaces.IMatrix xResidual, int plane)
        {
            SetMatrixPCAResiduals(xResidual, plane);
        }

        /// <summary>
        /// Shared entry for both public overloads. It validates the input, stores it, and builds
        /// the toolbars and combos before any plot setter reads them.
        /// </summary>
        private void SetMatrixPCAResiduals(Interfaces.IMatrix xResidual, int plane)
        {

            // Anything other than a three-dimensional matrix, including null, clears all series
            // and both header texts and returns, leaving the previous data fields untouched.
            if (xResidual == null || xResidual.GetDimensionCount() != 3)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                this.flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            // The matrix is stored in both fields before the combos are filled, because the
            // filling calls that follow read eixMatrix.
            this.eixMatrix = xResidual;
            this.matrixData = xResidual;

            this.plotType = PlotType.SampRes;
            this.CreateNavigationToolbar();
            this.CreateExtraToolBar();
            // The navigation combo lists dimension 2 (fallback labels "PC-1", "PC-2", ...) and the
            // extra combo lists dimension 0 (fallback labels "R1", "R2", ...).
            this.FillComboWithHeaders(this.eixMatrix, this.cmbNavigate, 2);
            this.FillComboWithHeaders(this.eixMatrix, this.cmbExtra, 0);
            // The requested plane is applied only when the combo has entries, and it must be below
            // the entry count or setting the index will throw. The extra combo always starts at
            // its first entry.
            if (this.cmbNavigate.Items.Count > 0) 
            this.cmbNavigate.SelectedIndex = plane;
            if (this.cmbExtra.Items.Count > 0)
                this.cmbExtra.SelectedIndex = 0;
            // The axis label is set, and the matrix is combined and set, only after both
            // selections are in place, because those selections choose what is shown.
            SetXAxisLabel();
            CombineAndSetMatrix();
            

        }
    }
}
