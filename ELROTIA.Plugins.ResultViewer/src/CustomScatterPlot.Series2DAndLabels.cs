/*
 * Builds the two-dimensional scatter series and point labels for a chart whose plot kind is chosen
 * by a set of boolean flags, and supplies row headers, statistics input and teardown for the same
 * plot. The series builders read one value per row from two matrices at indices taken from combo
 * boxes, store a failed read as the chart's hole value, and then copy the arrays into the chart.
 * GetRowHeaders fills rowHeaderList and rowHeaderList1 through AddHeaderList. The label builders
 * attach one label per point by series and point index, so the series must already be in the
 * chart's first group.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

#endregion

namespace ELROTIA.Plugins.ResultViewer
{
	public partial class CustomScatterPlot : FlexScatterPlot
	{
        #region Create X vs Y Plot

        /// <summary>
        /// Appends a styled series to chart group 0 in colour clr and fills it with one (x, y) pair
        /// per row of matOne, keeping the values in xArr1 and yArr1.
        /// </summary>
        private void CreateFirstSeries2DX2D(IMatrix matOne, IMatrix matTwo, C1.Win.C1Chart.ChartDataSeries dataseries, Color clr)
        {
            ChartDataSeriesCollection dataSeriesCollection = this.flexChart.ChartGroups[0].ChartData.SeriesList;
            // Rows whose read or conversion fails get this value in both coordinates, so the chart
            // shows a gap there instead of a plotted point.
            double hole = this.flexChart.ChartGroups[0].ChartData.Hole;
            rowCount = matOne.GetSize(0);
            ColorMap cMap = new ColorMap();
            cMap.GetColorMatrix((int)rowCount);
            // The new series goes at the end of group 0's series list, so its position in that
            // list is the series index that label creation must use.
            dataseries = dataSeriesCollection.AddNewSeries();
            dataseries.LineStyle.Pattern = this.plotProperties.linePattern;
            dataseries.LineStyle.Thickness = this.plotProperties.lineThickness;
            dataseries.SymbolStyle.Shape = this.plotProperties.symbolPattern;
            dataseries.SymbolStyle.Size = this.plotProperties.symbolSize;
            dataseries.SymbolStyle.OutlineColor = clr;
            dataseries.SymbolStyle.Color = clr;
            xArr1 = new double[rowCount];
            yArr1 = new double[rowCount];
            for (long row = 0; row < rowCount; row++)
            {
                try
                {
                    // The flags are tested in order and the first true one decides the indices.
                    // MLR influence, Coomans and the default case use two indices (row, column).
                    // The two DOE cases use three indices, where the middle one selects a slice.
                    if (plotTypeMLRInfluence)
                    {
                        x = matOne.GetElement(new long[] { row, 0 });
                        y = matTwo.GetElement(new long[] { row, 0 });
                    }
                    else if (plotTypeCoomans)
                    {
                        x = matOne.GetElement(new long[] { row, (long)cmbVector1.SelectedIndex });
                        y = matTwo.GetElement(new long[] { row, (long)cmbVector2.SelectedIndex });
                    }
                    else if (plotTypeYResvsYPredDOE)
                    {
                        // For example, with cmbVector1 at index 2, row 5 reads x from matTwo[5, 2,
                        // 2] and y from matOne[5, 3, 2].
                        x = matTwo.GetElement(new long[] { row, 2, (long)cmbVector1.SelectedIndex });
                        y = matOne.GetElement(new long[] { row, 3, (long)cmbVector1.SelectedIndex });
                    }
                    else if(plotTypeDOEPredvsMeasured)
                    {
                        x = matTwo.GetElement(new long[] { row, 2, (long)cmbColumnY.SelectedIndex });
                        y = matOne.GetElement(new long[] { row, 1, (long)cmbColumnY.SelectedIndex });
                    }
                    else
                    {
                        x = matOne.GetElement(new long[] { row, (long)cmbColumnX.SelectedIndex });
                        y = matTwo.GetElement(new long[] { row, (long)cmbColumnY.SelectedIndex });
                    }
                    xArr1[row] = System.Convert.ToDouble(x);
                    yArr1[row] = System.Convert.ToDouble(y);
                }
                catch
                {
                    xArr1[row] = hole;
                    yArr1[row] = hole;
                }

            }
            dataseries.X.CopyDataIn(xArr1);
            dataseries.Y.CopyDataIn(yArr1);
            // Only the default case, which plots the selected columns, names the series after the
            // two selected combo items.
            if(!(plotTypeMLRInfluence) && !(plotTypeCoomans) && !(plotTypeYResvsYPredDOE) && !(plotTypeDOEPredvsMeasured))
                dataseries.Label = "(" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";
            dataseries.LegendEntry = true;

        }

        /// <summary>
        /// Adds a red series that always reads the columns selected in cmbColumnX and cmbColumnY,
        /// whatever plot flag is set, and keeps its values in xArr2 and yArr2.
        /// </summary>
        private void CreateSecondSeries2DX2D(IMatrix matOne, IMatrix matTwo)
        {
            ChartDataSeriesCollection dataSeriesCollection = this.flexChart.ChartGroups[0].ChartData.SeriesList;
            double hole = this.flexChart.ChartGroups[0].ChartData.Hole;
            dataSeries2 = dataSeriesCollection.AddNewSeries();
            dataSeries2.LineStyle.Pattern = this.plotProperties.linePattern;
            dataSeries2.LineStyle.Thickness = this.plotProperties.lineThickness;
            dataSeries2.SymbolStyle.Shape = this.plotProperties.symbolPattern;
            dataSeries2.SymbolStyle.Size = this.plotProperties.symbolSize;
            dataSeries2.SymbolStyle.OutlineColor = Color.Red;
            dataSeries2.SymbolStyle.Color = Color.Red;
            // The row count comes from matOne only. If matTwo has fewer rows, the reads past its
            // end throw and those rows become holes.
            rowCount = matOne.GetSize(0);
            xArr2 = new double[rowCount];
            yArr2 = new double[rowCount];

            for (long row = 0; row < rowCount; row++)
            {
                try
                {
                    x = matOne.GetElement(new long[] { row, (long)cmbColumnX.SelectedIndex });
                    y = matTwo.GetElement(new long[] { row, (long)cmbColumnY.SelectedIndex });
                    xArr2[row] = System.Convert.ToDouble(x);
                    yArr2[row] = System.Convert.ToDouble(y);
                }
                catch
                {
                    xArr2[row] = hole;
                    yArr2[row] = hole;
                }
            }
            dataSeries2.X.CopyDataIn(xArr2);
            dataSeries2.Y.CopyDataIn(yArr2);
            dataSeries2.Label = "(" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";
            dataSeries2.LegendEntry = true;
        }

        #endregion

        /// <summary>
        /// Fills the header lists from the row headers (dimension 0) of the matrices that the
        /// current plot type shows. rowHeaderList holds the first series and rowHeaderList1 the
        /// second. Plot types not listed here fall back to the base behaviour.
        /// </summary>
        protected override void GetRowHeaders()
        {
            // In sample group mode the header lists are left exactly as they are.
            if(sampleGroupMode == true)
                return;
            object[] headerValues = null;
            if(plotTypeInfluence || plotTypeInfluenceHotT2AndQRes || plotTypeInfluenceXYHotT2AndQRes || plotTypePredvsMeasured || plotTypeRegPrediction || plotTypeXYRelationOutliers || plotTypeMLRyResvsyPred || plotTypeyResvsScores || plotTypePredvsReference || plotTypeLPLS)
            {
                // With a second matrix present, the calStrip and valStrip toggles choose the
                // sources. If neither is checked, nothing is filled and both lists keep their
                // earlier contents.
                if((plotTypePredvsMeasured || plotTypeRegPrediction) && x1Matrix != null)
                {
                    if(calStrip.Checked && valStrip.Checked)
                    {
                        headerValues = xMatrix.GetHeaders(0, 0);
                        AddHeaderList(rowHeaderList, headerValues, xMatrix);

                        headerValues = x1Matrix.GetHeaders(0, 0);
                        AddHeaderList(rowHeaderList1, headerValues, x1Matrix);
                    }
                    else if(calStrip.Checked && !valStrip.Checked)
                    {
                        headerValues = xMatrix.GetHeaders(0, 0);
                        AddHeaderList(rowHeaderList, headerValues, xMatrix);
                    }
                    else if(!calStrip.Checked && valStrip.Checked)
                    {
                        // When only the x1Matrix data is shown, its headers go into rowHeaderList,
                        // because that matrix then supplies the first and only series.
                        headerValues = x1Matrix.GetHeaders(0, 0);
                        AddHeaderList(rowHeaderList, headerValues, x1Matrix);
                    }
                }
                else
                {
                    headerValues = xMatrix.GetHeaders(0, 0);
                    AddHeaderList(rowHeaderList, headerValues, xMatrix);
                    // This test runs only inside the first branch, so it adds y headers just when
                    // one of the flags tested there is also set.
                    if(plotTypeXYLoadings || plotTypeBi)
                    {
                        headerValues = yMatrix.GetHeaders(0, 0);
                        AddHeaderList(rowHeaderList1, headerValues, yMatrix);
                    }
                }
            }
            else if(plotTypeXYInfluence || plotTypeXYInfluence || plotTypeSIvsHI)
            {
                headerValues = xMatrix.GetHeaders(0, 0);
                AddHeaderList(rowHeaderList, headerValues, xMatrix);
            }
            else if(plotTypeXYLoadings)
            {
                if(xStrip.Checked && yStrip.Checked)
                {
                    headerValues = xMatrix.GetHeaders(0, 0);
                    AddHeaderList(rowHeaderList, headerValues, xMatrix);

                    headerValues = yMatrix.GetHeaders(0, 0);
                    AddHeaderList(rowHeaderList1, headerValues, yMatrix);
                }
                else if(xStrip.Checked && !yStrip.Checked)
                {
                    headerValues = xMatrix.GetHeaders(0, 0);
                    AddHeaderList(rowHeaderList, headerValues, xMatrix);
                }
                else
                {
                    // This branch covers yStrip alone and also neither strip checked, so the y
                    // headers go into the first list.
                    headerValues = yMatrix.GetHeaders(0, 0);
                    AddHeaderList(rowHeaderList, headerValues, yMatrix);
                }
            }
            else if(plotTypeBi || plotTypeyResvsyPred)
            {
                headerValues = xMatrix.GetHeaders(0, 0);
                AddHeaderList(rowHeaderList, headerValues, xMatrix);
                headerValues = yMatrix.GetHeaders(0, 0);
                AddHeaderList(rowHeaderList1, headerValues, yMatrix);
            }
            else if(plotTypeScatterEffects)
            {
                headerValues = yMatrix.GetHeaders(0, 0);
                AddHeaderList(rowHeaderList, headerValues, yMatrix);
            }
            else
                base.GetRowHeaders();
        }

        /// <summary>
        /// Replaces the contents of headerList with one name per row. A null or empty header
        /// becomes its 1-based position. For example, headers {"A", null, ""} give "A", "2", "3".
        /// </summary>
        private void AddHeaderList(List<string> headerList, object[] headerValues, IMatrix matrix)
        {
            headerList.Clear();

            // Without headers, the fallback names are numbered 1..n using the row count of the
            // matrix the headers came from.
            if(headerValues == null || headerValues.GetLength(0) == 0)
            {
                for(int i = 1; i <= (int)matrix.GetSize(0); i++)
                {
                    headerList.Add(i.ToString());
                }
                return;
            }
            // The number of names follows the length of the header array, not the matrix's row
            // count.
            for(int i = 0; i < headerValues.GetLength(0); i++)
            {
                if(headerValues[i] != null)
                {
                    if(headerValues[i].ToString() != string.Empty)
                        headerList.Add(headerValues[i].ToString());
                    else
                        headerList.Add((i + 1).ToString());
                }
                else
                    headerList.Add((i + 1).ToString());
            }
        }

        #region Create Point Labels
        /// <summary>
        /// Adds one label per point of the given series, attached by data index so that each label
        /// follows its point. The text is the row header of xMatrix, or the 1-based point number
        /// when the header is null.
        /// </summary>
        private void CreateFirstSeriesLabel(C1.Win.C1Chart.ChartDataSeries series, int index)
        {
            C1.Win.C1Chart.ChartDataSeries dataSeries = series;

            // For LPLS plots this overwrites the xMatrix field with the matrix for this series.
            // The change stays after the call, so later code that uses xMatrix sees the same
            // matrix.
            if(plotTypeLPLS)
                xMatrix = matList[index];

            for (int i = 0; i < dataSeries.Length; i++)
            {
                C1.Win.C1Chart.Label cLbl = cLblCtn.AddNewLabel();
                if(xMatrix.GetHeader(0, 0, i) != null)
                    cLbl.Text = (xMatrix.GetHeader(0, 0, i)).ToString();
                else
                    cLbl.Text = System.Convert.ToString(i + 1);
                cLbl.AttachMethod = AttachMethodEnum.DataIndex;
                cLbl.AttachMethodData.GroupIndex = 0;
                // Index must be the position of the series in group 0's series list, or the labels
                // attach to another series.
                cLbl.AttachMethodData.SeriesIndex = index; 
                cLbl.AttachMethodData.PointIndex = i;
                cLbl.Compass = LabelCompassEnum.Radial;
                cLbl.Offset = 0;
                cLbl.Connected = false;
                cLbl.Visible = true;
                // The label is coloured like its series' symbols, which keeps the labels of two
                // series apart.
                cLbl.Style.ForeColor = dataSeries.SymbolStyle.Color;
                cLbl.Style.Autowrap = true;
            }
        }

        /// <summary>
        /// Same as the first label builder but reads headers from yMatrix. When a header is null,
        /// the label's text is left as the library creates it.
        /// </summary>
        private void CreateSecondSeriesLabel(C1.Win.C1Chart.ChartDataSeries series, int index)
        {
            C1.Win.C1Chart.ChartDataSeries dataSeries = series;
            for (int i = 0; i < dataSeries.Length; i++)
            {
                C1.Win.C1Chart.Label cLbl = cLblCtn.AddNewLabel();
                if(yMatrix.GetHeader(0, 0, i) != null)
                    cLbl.Text = (yMatrix.GetHeader(0, 0, i)).ToString();
                cLbl.AttachMethod = AttachMethodEnum.DataIndex;
                cLbl.AttachMethodData.GroupIndex = 0;
                cLbl.AttachMethodData.SeriesIndex = index;
                cLbl.AttachMethodData.PointIndex = i;
                cLbl.Compass = LabelCompassEnum.Radial;
                cLbl.Offset = 0;
                cLbl.Connected = false;
                cLbl.Visible = true;
                cLbl.Style.ForeColor = dataSeries.SymbolStyle.Color;
                cLbl.Style.Autowrap = true;
            }
        }
        #endregion
        /// <summary>
        /// Selects the data that the base statistics run on and always passes columns 0 and 1 as
        /// the two variables.
        /// </summary>
        protected override void CalculateStatistics()
        {
            if(plotTypeXYRelationOutliers)
            {
                // With no columns listed, no statistics are computed for this plot type.
                if(cmbColumnX.Items.Count > 0 && cmbColumnY.Items.Count > 0)
                {
                    VirtualMatrix tempVirtualMatrix = new VirtualMatrix(MatrixAttachType.Columns);
                    // Each wrapper is given the 1-based position of the selected x column as a
                    // string, so index 0 gives "1".
                    MatrixTransWrapper xMatWrapper = new MatrixTransWrapper(xMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString());
                    MatrixTransWrapper yMatWrapper = new MatrixTransWrapper(yMatrix, null, (cmbColumnX.SelectedIndex + 1).ToString());

                    tempVirtualMatrix.AddMatrix(xMatWrapper);
                    tempVirtualMatrix.AddMatrix(yMatWrapper);

                    // Replacing matrixData makes the combined two-column matrix the data for any
                    // later code that reads matrixData.
                    matrixData = tempVirtualMatrix;

                    //Plot specific statistics calculation
                    base.CalculateStatistics(matrixData, 0, 1);
                }
            }
            else if(plotTypeDOEPredvsMeasured)
            {
                // An index of -1 means nothing is selected in cmbColumnY, so the statistics are
                // skipped.
                if(cmbColumnY.SelectedIndex != -1)
                {
                    this.CalculateStatistics(GetDOEPredvsMeasuredMatrix(), 0, 1);
                }
            }
            else 
            {
                base.CalculateStatistics(matrixData, 0, 1);
            }
        }

        /// <summary>
        /// Copies two slices of the three-index matrixData into a new rows-by-2 double matrix at
        /// the third index selected in cmbColumnY. Column 0 comes from slice 1 and column 1 from
        /// slice 2.
        /// </summary>
        private IMatrix GetDOEPredvsMeasuredMatrix()
        {
            int rows = System.Convert.ToInt32(matrixData.GetSize(0));
            IMatrix tempMatrix = new Matrix("mat", DataType.Double, new long[] { rows, 2 });
            // One header slot is reserved on each dimension, but no header values are written.
            tempMatrix.SetHeaderCount(0, 1);
            tempMatrix.SetHeaderCount(1, 1);
            for (int count = 0; count < rows ; count++)
            {
                tempMatrix.SetElement(matrixData.GetElement(new long[] { count, 1, cmbColumnY.SelectedIndex }), new long[] { count, 0 });
                tempMatrix.SetElement(matrixData.GetElement(new long[] { count, 2, cmbColumnY.SelectedIndex }), new long[] { count, 1 });
            }
            return tempMatrix;
        }

        /// <summary>
        /// Drops the references to the plot's matrices and limits before the base teardown runs.
        /// </summary>
        public override void Terminate()
        {
            S0Matrix = null;
            extraValMatrix = null;
            extraCalMatrix = null;
            rSquareMatrix = null;
            scoreMatrix = null;
            loadMatrix = null;
            corrLoadMatrix = null;
            hotT2Limit = null;
            rotatedMatrix = null;
            qResidualLimit = null;
            xMatrix = null;
            yMatrix = null;
            y1Matrix = null;
            y2Matrix = null;
            hotT2Matrix = null;
            inlierMatrix = null;
            inlierLimMatrix = null;
            expYCalVar = null;
            expYValVar = null;
            loadXMatrix = null;
            loadYMatrix = null;
            corrXLoadMatrix = null;
            corrYLoadMatrix = null;
            rotatedXMatrix = null;
            rotatedYMatrix = null;
            // The matList entries are set to null but not removed, so matList.Count stays the
            // same.
            if(matList != null)
            {
                for(int i = 0; i < matList.Count; i++)
                    matList[i] = null;
            }
            si = null;

            critFMatrix = null;
            S0Matrix = null;
            critLev = null;
            base.Terminate();
        }

        /// <summary>
        /// Formats a number so that its integer and fraction digits together come to about nine.
        /// The fraction is rounded with an "N" format and trailing zeros are dropped. Integer parts
        /// too long for this go to exponent notation.
        /// </summary>
        private string getStatTableValues(double value)
        {
            double floater = value - Math.Truncate(value);
            double whole = (int)Math.Truncate(value);
            string rounded = null;
            // The minus sign counts toward the width. For example, -12.3456789 gives whole "-12"
            // (length 3), so 9 - 5 = 4 fraction digits, and the result is "-12.3457".
            if(whole < 0 && whole.ToString().Length <= 5)
            {
                floater = double.Parse(floater.ToString("N" + (9 - (whole.ToString().Length + 2))));
                rounded = string.Format("{0:0.#########}", whole + floater);
            }
            else if(whole.ToString().Length < 5)
            {
                // For example, 3.14159265358 gives whole "3" (length 1), so 9 - 2 = 7 fraction
                // digits, and the result is "3.1415927". A fraction that rounds up to 1 carries
                // over: 2.99999999999 becomes "3".
                floater = double.Parse(floater.ToString("N" + (9 - (whole.ToString().Length + 1))));
                rounded = string.Format("{0:0.#########}", whole + floater);
            }
            else
                rounded =  value.ToString("0#.####e+0");
            return rounded;
        }
    }
}
