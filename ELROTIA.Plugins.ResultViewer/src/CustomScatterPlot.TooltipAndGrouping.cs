/*
 * Handles hover tooltips, selection rings and sample-group symbol styling for a scatter plot drawn
 * on a C1Chart, as part of a class derived from FlexScatterPlot. Tooltips and rings depend on the
 * plot-mode flags (XY loadings, bi-plot, scatter effects, scores/loadings, predicted vs measured)
 * and on the stability and strip buttons; every other case is passed to the base class.
 * ApplySampleGrouping turns each sample range into per-point PointStyle entries on series 0 and,
 * when it is tagged, series 1. GetExistingPointStyle lets a style be reused instead of duplicated.
 * Grouping also writes group names into rowHeaderList and rowHeaderList1, and UpdateRowHeaders
 * puts the original headers back on rows outside every group. SetTooltip reads these same header
 * lists, so a tooltip shows a group name only after grouping has renamed that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Forms;

using C1.Win.C1Chart;

using System.Drawing;

using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;
using ELROTIA.Plugins;



namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomScatterPlot : FlexScatterPlot
    {
        /// <summary>
        /// Returns the largest absolute value in one column and skips NaN cells. It returns 0 when
        /// the matrix is null, when colIndex is not below the column count, or when every cell is
        /// NaN. For example, a column of -3, 2 and NaN gives the list [3, 2], and the result is 3.
        /// </summary>
        private float GetMaxFromColumn(IMatrix mat, int colIndex)
        {
            if (mat != null)
            {
                // GetSize(1) is compared against the column index and GetSize(0) bounds the row
                // loop, so they serve as column and row counts here.
                if (colIndex < mat.GetSize(1))
                {
                    List<float> vals = new List<float>();

                    long nrows = mat.GetSize(0);

                    for (int i = 0; i < nrows; i++)
                    {
                        if (!mat.IsNAN(i, colIndex))
                        {
                            // The element is converted through double to float before its absolute
                            // value is taken, so the result carries float precision.
                            float chkVal = (float)Convert.ToDouble(mat.GetElement(i, colIndex));
                            vals.Add(Math.Abs(chkVal));
                        }
                    }

                    // Sorting ascending and then reversing puts the largest magnitude at index 0,
                    // which is what the method returns.
                    vals.Sort();
                    vals.Reverse();

                    if (vals.Count > 0)
                    {
                        return vals[0];
                    }
                    else
                        return 0;
                }
                else
                    return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// Builds balloon tooltip text for the point at PointOutput in series SeriesOutput. The
        /// point's X and Y are read from the first chart group and formatted with "N5", which gives
        /// five decimals with group separators. For example, 1234.5 shows as 1,234.50000 in an
        /// English culture.
        /// </summary>
        public override void SetTooltip(Point pt, int SeriesOutput, int PointOutput)
        {
            double xVal = Convert.ToDouble(flexChart.ChartGroups[0].ChartData.SeriesList[SeriesOutput].X[PointOutput]);
            string abscissaStr = xVal.ToString("N5");

            double yVal = Convert.ToDouble(flexChart.ChartGroups[0].ChartData.SeriesList[SeriesOutput].Y[PointOutput]);
            string ordinateStr = yVal.ToString("N5");

            // In loading-type, bi-plot and scatter-effects plots the name list depends on the
            // series: series 0 reads rowHeaderList and every other series reads rowHeaderList1.
            if (plotTypeXYLoadings || plotTypeBi || plotTypeScatterEffects)
            {
                // Any exception, such as a point index past the end of a header list, is
                // swallowed, and the tooltip text and visibility then stay as they were.
                try
                {
                    this.tooltipText = new StringBuilder();

                    List<string> hdrs = null;

                    if (SeriesOutput == 0)
                        hdrs = rowHeaderList;
                    else
                        hdrs = rowHeaderList1;

                    // In stability mode with both rotated matrices present, series above 0 are
                    // treated as segments. The text adds a Segment line equal to the series index,
                    // and the name comes from rowHeaderList by point index, not from the
                    // per-series list.
                    if (SeriesOutput > 0 && strpStability.Checked && rotatedXMatrix != null && rotatedYMatrix != null)
                    {
                        tooltipText.AppendFormat(" Number :             {0}\n Name :               {1}\n Abscissa Value :  {2}\n Ordinate Value :  {3}" + "\n" + "Segment :            {4}",
                            PointOutput + 1, rowHeaderList[PointOutput].ToString(), abscissaStr, ordinateStr, SeriesOutput);
                    }
                    else
                    {
                        // Number is the 1-based point index, so point 0 shows as 1.
                        tooltipText.AppendFormat(" Number :             {0}\n Name :               {1}\n Abscissa Value :  {2}\n Ordinate Value :  {3}",
                           PointOutput + 1, hdrs[PointOutput].ToString(), abscissaStr, ordinateStr);
                    }
                    // The tooltip is set to appear at once with no initial delay, to stay up for
                    // 10000 ms and to skip fading and animation, then it is attached to flexChart.
                    this.tooltipVisible = true;
                    chtTooltip.IsBalloon = true;
                    chtTooltip.AutomaticDelay = 0;
                    chtTooltip.AutoPopDelay = 10000;
                    chtTooltip.UseFading = false;
                    chtTooltip.InitialDelay = 0;
                    chtTooltip.UseAnimation = false;
                    chtTooltip.Active = true;
                    chtTooltip.SetToolTip(flexChart, tooltipText.ToString());
                }
                catch
                {
                }
            }
            else
            {
                // Scores and loadings plots get their own tooltip only in stability mode with
                // rotatedMatrix set. In that case the name always comes from rowHeaderList, series
                // 0 shows the plain text, and higher series add their segment number.
                if (plotType == PlotType.Scores || plotType == PlotType.Loadings)
                {
                    if (strpStability.Checked && rotatedMatrix != null)
                    {
                        try
                        {
                            this.tooltipText = new StringBuilder();

                            string hdr = string.Empty;
                            hdr = this.rowHeaderList[PointOutput];

                            if (SeriesOutput == 0)
                            {
                                tooltipText.AppendFormat(" Number :             {0}\n Name :               {1}\n Abscissa Value :  {2}\n Ordinate Value :  {3}",
                                   PointOutput + 1, hdr, abscissaStr, ordinateStr);
                            }
                            else
                            {
                                tooltipText.AppendFormat(" Number :             {0}\n Name :               {1}\n Abscissa Value :  {2}\n Ordinate Value :  {3}" + "\n" + "Segment :            {4}",
                                    PointOutput + 1, hdr, abscissaStr, ordinateStr, SeriesOutput);
                            }
                            this.tooltipVisible = true;
                            chtTooltip.IsBalloon = true;
                            chtTooltip.AutomaticDelay = 0;
                            chtTooltip.AutoPopDelay = 10000;
                            chtTooltip.UseFading = false;
                            chtTooltip.InitialDelay = 0;
                            chtTooltip.UseAnimation = false;
                            chtTooltip.Active = true;
                            chtTooltip.SetToolTip(flexChart, tooltipText.ToString());
                        }
                        catch
                        {
                        }
                        // Returning here skips the base tooltip even when the block above failed
                        // and was swallowed, so no tooltip appears in that case.
                        return;
                    }
                }

                // All remaining plot types and modes use the base tooltip.
                base.SetTooltip(pt, SeriesOutput, PointOutput);
            }
        }

        public override void SetValueLabels()
        {
            base.SetValueLabels();
        }

        /// <summary>
        /// Converts header objects to strings and puts the 1-based position in place of any null
        /// entry. For example, {"A", null} becomes {"A", "2"}, and an empty array gives an empty
        /// list.
        /// </summary>
        private List<string> GetHeadersList(object[] hdrs)
        {
            List<string> retList = new List<string>();

            for (int i = 0; i < hdrs.Length; i++)
            {
                if (hdrs[i] != null)
                {
                    retList.Add(hdrs[i].ToString());
                }
                else
                {
                    retList.Add(Convert.ToString(i + 1));
                }
            }
            return retList;
        }

        /// <summary>
        /// Draws a black ring of 10 pixels centred on each selected point. In stability mode the
        /// ring is drawn in every series, because each segment series is looked up with the same
        /// point index. A point is skipped when DataIndexToCoord fails or its pixel lies outside
        /// flexChart.Bounds, and drawing errors are swallowed one point at a time.
        /// </summary>
        protected override void DrawPointMarker(Graphics g)
        {
            if (plotType == PlotType.Scores || plotType == PlotType.Loadings)
            {

                if (strpStability != null && strpStability.Checked && rotatedMatrix != null)
                {
                    // For scores and loadings, only selectedPoints[0] is ringed.
                    foreach (int chkPoint in selectedPoints[0])
                    {
                        for (int series = 0; series < flexChart.ChartGroups[0].ChartData.SeriesList.Count; series++)
                        {
                            int x = 0;
                            int y = 0;

                            // DataIndexToCoord turns a series and point index into pixel x and y,
                            // and it returns false when it cannot map that point.
                            bool coordOk = flexChart.ChartGroups[0].DataIndexToCoord(series, chkPoint, ref x, ref y);

                            if (coordOk)
                            {
                                try
                                {
                                    Rectangle bounds = flexChart.Bounds;

                                    if (bounds.Contains(x, y))
                                    {
                                        // Subtracting 5 from x and y centres the 10-by-10 ellipse
                                        // on the point.
                                        g.DrawEllipse(Pens.Black, x - 5, y - 5, 10, 10);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // Returning here prevents the base marker drawing from adding its own rings on
                    // top of the stability rings.
                    return;
                }
            }

            // XY loadings in stability mode ring selectedPoints[0] when the X strip is checked and
            // selectedPoints[1] when the Y strip is checked. Each list is drawn only when its
            // rotated matrix exists. If none of the three strip combinations matches, nothing is
            // drawn and the base method is not called.
            if (plotTypeXYLoadings && strpStability != null && strpStability.Checked)
            {
                if (xStrip.Checked && yStrip.Checked && rotatedXMatrix != null && rotatedYMatrix != null)
                {
                    foreach (int chkPoint in selectedPoints[0])
                    {
                        for (int series = 0; series < flexChart.ChartGroups[0].ChartData.SeriesList.Count; series++)
                        {
                            int x = 0;
                            int y = 0;

                            bool coordOk = flexChart.ChartGroups[0].DataIndexToCoord(series, chkPoint, ref x, ref y);

                            if (coordOk)
                            {
                                try
                                {
                                    Rectangle bounds = flexChart.Bounds;

                                    if (bounds.Contains(x, y))
                                    {
                                        g.DrawEllipse(Pens.Black, x - 5, y - 5, 10, 10);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // This is the second selection list, ringed across all series in the same way
                    // as the first.
                    foreach (int chkPoint in selectedPoints[1])
                    {
                        for (int series = 0; series < flexChart.ChartGroups[0].ChartData.SeriesList.Count; series++)
                        {
                            int x = 0;
                            int y = 0;

                            bool coordOk = flexChart.ChartGroups[0].DataIndexToCoord(series, chkPoint, ref x, ref y);

                            if (coordOk)
                            {
                                try
                                {
                                    Rectangle bounds = flexChart.Bounds;

                                    if (bounds.Contains(x, y))
                                    {
                                        g.DrawEllipse(Pens.Black, x - 5, y - 5, 10, 10);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                else if (xStrip.Checked && !yStrip.Checked && rotatedXMatrix != null)
                {
                    // Only the X strip is checked, so only the first selection list is ringed.
                    foreach (int chkPoint in selectedPoints[0])
                    {
                        for (int series = 0; series < flexChart.ChartGroups[0].ChartData.SeriesList.Count; series++)
                        {
                            int x = 0;
                            int y = 0;

                            bool coordOk = flexChart.ChartGroups[0].DataIndexToCoord(series, chkPoint, ref x, ref y);

                            if (coordOk)
                            {
                                try
                                {
                                    Rectangle bounds = flexChart.Bounds;

                                    if (bounds.Contains(x, y))
                                    {
                                        g.DrawEllipse(Pens.Black, x - 5, y - 5, 10, 10);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                else if (!xStrip.Checked && yStrip.Checked && rotatedYMatrix != null)
                {
                    // Only the Y strip is checked, so only the second selection list is ringed.
                    foreach (int chkPoint in selectedPoints[1])
                    {
                        for (int series = 0; series < flexChart.ChartGroups[0].ChartData.SeriesList.Count; series++)
                        {
                            int x = 0;
                            int y = 0;

                            bool coordOk = flexChart.ChartGroups[0].DataIndexToCoord(series, chkPoint, ref x, ref y);

                            if (coordOk)
                            {
                                try
                                {
                                    Rectangle bounds = flexChart.Bounds;

                                    if (bounds.Contains(x, y))
                                    {
                                        g.DrawEllipse(Pens.Black, x - 5, y - 5, 10, 10);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            else if (plotTypeXYLoadings && !xStrip.Checked && yStrip.Checked)
            {
                // Without stability mode, XY loadings with only the Y strip checked ring the
                // second selection list on series 0 only. A null selectedPoints[1] draws nothing.
                int series = 0;
                if (selectedPoints[1] != null)
                {
                    foreach (int chkPoint in selectedPoints[1])
                    {
                        int x = 0;
                        int y = 0;

                        bool coordOk = flexChart.ChartGroups[0].DataIndexToCoord(series, chkPoint, ref x, ref y);

                        if (coordOk)
                        {
                            try
                            {
                                Rectangle bounds = flexChart.Bounds;

                                if (bounds.Contains(x, y))
                                {
                                    g.DrawEllipse(Pens.Black, x - 5, y - 5, 10, 10);
                                }

                            }
                            catch
                            {
                            }
                        }
                    }

                    series++;
                }
            }
            else
                base.DrawPointMarker(g);
        }

        /// <summary>
        /// Applies sample groups to predicted-vs-measured plots that have matrix data and a
        /// non-null range list; every other case goes to the base method. Each group's rows get a
        /// shared symbol shape and size while keeping their series colour. Everything runs inside a
        /// catch-all, so a failure midway leaves the styles that were already applied.
        /// </summary>
        public override void ApplySampleGrouping(List<SampleRangeInfo> sampRanges)
        {
            try
            {
                if (matrixData != null && (plotTypePredvsMeasured) && sampRanges != null)
                {
                    // The ranges and the group-mode flag are stored before any styling. Clearing
                    // PointStylesList drops every earlier grouping, so each call rebuilds the
                    // styles from scratch.
                    sampGroupRanges = sampRanges;
                    sampleGroupMode = true;

                    flexChart.ChartGroups[0].ChartData.PointStylesList.Clear();

                    // An empty range list switches grouping off. The strip button is disabled and
                    // unchecked, the headers are reloaded, the styles are cleared, and
                    // ChangePlotColumns is called before returning.
                    if (sampRanges.Count == 0)
                    {

                        sampleGroupMode = false;

                        strpSampleGroup.Enabled = false;
                        strpSampleGroup.Checked = false;

                        GetRowHeaders();

                        flexChart.ChartGroups[0].ChartData.PointStylesList.Clear();
                        ChangePlotColumns();
                        return;
                    }

                    // Point filtering is turned off on each series so that every data point is
                    // plotted under its own PointStyle.
                    foreach (ChartDataSeries series in flexChart.ChartGroups[0].ChartData.SeriesList)
                    {
                        series.PlotFilterMethod = PlotFilterMethodEnum.None;
                    }

                    // When the data is a MatrixTransWrapper, its row selection is turned into a
                    // range string. Group ranges are later mapped onto that selection.
                    MatrixTransWrapper mat = matrixData as MatrixTransWrapper;

                    string rangeStr = string.Empty;

                    if (mat != null)
                        rangeStr = RangeParserControl.GetRangeString(mat.rowSelList);

                    this.flexChart.CreateGraphics();

                    List<int> rListHighLighted = new List<int>();
                    List<int> rListHighLighted_1 = new List<int>();

                    bool hasHidden = false;

                    // The colour of series 0 is read once, so every group on series 0 changes only
                    // shape and size and keeps this colour.
                    Color curSeriesColor = flexChart.ChartGroups[0].ChartData.SeriesList[0].SymbolStyle.Color;

                    foreach (SampleRangeInfo sampRange in sampRanges)
                    {
                        // Row indices come from one of three paths. With a wrapper and a non-empty
                        // selection, the group range is mapped through GetIndexfromRange and
                        // parsed against the row count. Otherwise the "sg-rowrange" metadata, if
                        // present, maps it through GetMappedKeepOutRange. With neither, the group
                        // range is parsed directly against the row count.
                        List<int> chkRanges = null;
                        if (mat != null && rangeStr != string.Empty)
                        {
                            string newRange = RangeParserControl.GetIndexfromRange(sampRange.RowRange.Range, rangeStr);
                            chkRanges = GetRangeListFromString(newRange, 1, (int)matrixData.GetSize(0));
                        }
                        else
                        {
                            string sgRangeStr = matrixData.GetMetadata("sg-rowrange");
                            if (sgRangeStr != null && sgRangeStr != String.Empty)
                            {
                                string newRange = RangeParserControl.GetMappedKeepOutRange(sgRangeStr, sampRange.RowRange.Range);
                                chkRanges = RangeParserControl.GetList(newRange);
                            }
                            else
                            {
                                chkRanges = GetRangeListFromString(sampRange.RowRange.Range, 1, (int)matrixData.GetSize(0));
                            }
                        }

                        // SymbolIndex 0 to 6 each pick a shape. Index 6 and any other value,
                        // negative ones included, give UpTriangle.
                        SymbolShapeEnum symbolEnum = SymbolShapeEnum.Circle;

                        if (sampRange.SymbolIndex == 0)
                            symbolEnum = SymbolShapeEnum.Circle;
                        else if (sampRange.SymbolIndex == 1)
                            symbolEnum = SymbolShapeEnum.Box;
                        else if (sampRange.SymbolIndex == 2)
                            symbolEnum = SymbolShapeEnum.DownTriangle;
                        else if (sampRange.SymbolIndex == 3)
                            symbolEnum = SymbolShapeEnum.DiamondSize;
                        else if (sampRange.SymbolIndex == 4)
                            symbolEnum = SymbolShapeEnum.Plus;
                        else if (sampRange.SymbolIndex == 5)
                            symbolEnum = SymbolShapeEnum.Star5;
                        else if (sampRange.SymbolIndex == 6)
                            symbolEnum = SymbolShapeEnum.UpTriangle;
                        else
                            symbolEnum = SymbolShapeEnum.UpTriangle;

                        // Each row is recorded as highlighted. If a style for this row on series 0
                        // already exists, it is reused, so a row listed in two groups keeps one
                        // style and the later group's shape and size win.
                        foreach (int ind in chkRanges)
                        {
                            rListHighLighted.Add(ind);

                            PointStyle pStyle = GetExistingPointStyle(ind, 0);
                            if (pStyle == null)
                            {
                                pStyle = flexChart.ChartGroups[0].ChartData.PointStylesList.AddNewPointStyle();
                            }

                            pStyle.SeriesIndex = 0;
                            pStyle.PointIndex = ind;
                            pStyle.SymbolStyle.Shape = symbolEnum;
                            pStyle.SymbolStyle.Color = curSeriesColor;
                            pStyle.SymbolStyle.Size = sampRange.SymbolSize;
                            pStyle.LineStyle.Pattern = LinePatternEnum.Dash;
                            pStyle.LineStyle.Thickness = 0;

                            // When showrange is true, the row's header becomes the group name, as
                            // long as the index is inside rowHeaderList, and the tooltip then
                            // shows that name. When showrange is false, the group is marked as
                            // hidden.
                            if (sampRange.showrange == true)
                            {
                                if (rowHeaderList.Count > ind)
                                {
                                    rowHeaderList[ind] = sampRange.RowRange.Name;
                                }
                            }
                            else
                            {
                                hasHidden = true;
                            }
                        }
                    }

                    // Series 1 is styled only when there are exactly two series and series 1
                    // carries a non-empty Tag. The Tag serves as the keep-out mapping for that
                    // series' rows.
                    if (flexChart.ChartGroups[0].ChartData.SeriesList.Count == 2)
                    {
                        ChartDataSeries cds = flexChart.ChartGroups[0].ChartData.SeriesList[1];

                        if (cds.Tag != null && cds.Tag.ToString() != String.Empty)
                        {
                            // The colour of series 1 is read once, so its groups keep that series'
                            // colour.
                            Color curSeries2Color = flexChart.ChartGroups[0].ChartData.SeriesList[1].SymbolStyle.Color;

                            foreach (SampleRangeInfo sampRange in sampRanges)
                            {
                                List<int> Ranges2 = null;
                                string tagInfo = cds.Tag.ToString();
                                if (tagInfo != null && tagInfo != String.Empty)
                                {
                                    Ranges2 = RangeParserControl.GetList(
                                            RangeParserControl.GetMappedKeepOutRange(tagInfo, sampRange.RowRange.Range)
                                        );
                                }

                                SymbolShapeEnum symbolEnum = SymbolShapeEnum.Circle;

                                if (sampRange.SymbolIndex == 0)
                                    symbolEnum = SymbolShapeEnum.Circle;
                                else if (sampRange.SymbolIndex == 1)
                                    symbolEnum = SymbolShapeEnum.Box;
                                else if (sampRange.SymbolIndex == 2)
                                    symbolEnum = SymbolShapeEnum.DownTriangle;
                                else if (sampRange.SymbolIndex == 3)
                                    symbolEnum = SymbolShapeEnum.DiamondSize;
                                else if (sampRange.SymbolIndex == 4)
                                    symbolEnum = SymbolShapeEnum.Plus;
                                else if (sampRange.SymbolIndex == 5)
                                    symbolEnum = SymbolShapeEnum.Star5;
                                else if (sampRange.SymbolIndex == 6)
                                    symbolEnum = SymbolShapeEnum.UpTriangle;
                                else
                                    symbolEnum = SymbolShapeEnum.UpTriangle;

                                // This does the same styling as for series 0, but with series
                                // index 1, its colour and rowHeaderList1.
                                foreach (int ind in Ranges2)
                                {
                                    rListHighLighted_1.Add(ind);

                                    PointStyle pStyle = GetExistingPointStyle(ind, 1);
                                    if (pStyle == null)
                                    {
                                        pStyle = flexChart.ChartGroups[0].ChartData.PointStylesList.AddNewPointStyle();
                                    }

                                    pStyle.SeriesIndex = 1;
                                    pStyle.PointIndex = ind;
                                    pStyle.SymbolStyle.Shape = symbolEnum;
                                    pStyle.SymbolStyle.Color = curSeries2Color;
                                    pStyle.SymbolStyle.Size = sampRange.SymbolSize;
                                    pStyle.LineStyle.Pattern = LinePatternEnum.Dash;
                                    pStyle.LineStyle.Thickness = 0;

                                    if (sampRange.showrange == true)
                                    {
                                        if (rowHeaderList1.Count > ind)
                                        {
                                            rowHeaderList1[ind] = sampRange.RowRange.Name;
                                        }
                                    }
                                    else
                                    {
                                        hasHidden = true;
                                    }
                                }
                            }
                        }
                    }

                    // If any group has showrange off, GetRowHeaders reloads the headers. Otherwise
                    // only the rows outside every group get their matrix headers back.
                    if (hasHidden)
                        GetRowHeaders();
                    else
                    {
                        // This collects the xMatrix rows that are in no group. For example, with 5
                        // rows and highlighted rows {1, 3}, rList becomes {0, 2, 4}. Contains
                        // scans the whole list, so the cost grows with rows times highlighted
                        // entries.
                        List<int> rList = null;
                        if (rListHighLighted.Count > 0)
                        {
                            rList = new List<int>();

                            for (int i = 0; i < xMatrix.GetSize(0); i++)
                            {
                                if (!(rListHighLighted.Contains(i)))
                                    rList.Add(i);
                            }
                        }

                        // This collects the rows of series 1 that are in no group, counted over
                        // the x1Matrix rows.
                        List<int> rList1 = null;
                        if (rListHighLighted_1.Count > 0)
                        {
                            rList1 = new List<int>();

                            for (int i = 0; i < x1Matrix.GetSize(0); i++)
                            {
                                if (!(rListHighLighted_1.Contains(i)))
                                    rList1.Add(i);
                            }
                        }

                        // UpdateRowHeaders runs only when at least one of the two lists has rows
                        // to restore.
                        if ((rList != null && rList.Count > 0) || (rList1 != null && rList1.Count > 0))
                            UpdateRowHeaders(rList, rList1);
                    }

                    // After grouping is applied, the sample-group strip button is enabled and
                    // shown as checked.
                    strpSampleGroup.Enabled = true;
                    strpSampleGroup.Checked = true;
                }
                else
                    base.ApplySampleGrouping(sampRanges);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the original header text back at the given row indices. It uses xMatrix for
        /// rowHeaderList and x1Matrix for rowHeaderList1, and either list may be null. A missing,
        /// short, null or empty header falls back to the 1-based row number, so row 4 with no
        /// header becomes "5". Indices past the end of a header list are skipped, and the method
        /// returns at once when both matrices are null.
        /// </summary>
        private void UpdateRowHeaders(List<int> rList, List<int> rList1)
        {
            if (xMatrix == null && x1Matrix == null)
                return;

            // Null lists are treated as empty so the loops below can run without null checks.
            if (rList == null) rList = new List<int>();
            if (rList1 == null) rList1 = new List<int>();

            object[] rowHeaders = null;

            if (xMatrix != null)
                rowHeaders = xMatrix.GetHeaders(Dimensions.Rows, 0);

            object[] rowHeaders1 = null;

            if (x1Matrix != null)
                rowHeaders1 = x1Matrix.GetHeaders(Dimensions.Rows, 0);

            // When the matrix has no row headers at all, every listed row gets its 1-based number.
            if (rowHeaders == null || rowHeaders.GetLength(0) == 0)
            {
                for (int ind = 0; ind < rList.Count; ind++)
                {
                    if (rowHeaderList.Count > rList[ind])
                    {
                        rowHeaderList[rList[ind]] = (rList[ind] + 1).ToString();
                    }
                }
            }
            else
            {
                for (int ind = 0; ind < rList.Count; ind++)
                {
                    if (rowHeaderList.Count > rList[ind])
                    {
                        // The header array can be shorter than the header list, so the bounds
                        // check comes before the lookup.
                        if ((rowHeaders.Length > rList[ind])
                           && (rowHeaders[rList[ind]] != null))
                        {
                            if (rowHeaders[rList[ind]].ToString() != string.Empty)
                            {
                                rowHeaderList[rList[ind]] = rowHeaders[rList[ind]].ToString();
                            }
                            else
                            {
                                rowHeaderList[rList[ind]] = (rList[ind] + 1).ToString();
                            }
                        }
                        else
                        {
                            rowHeaderList[rList[ind]] = (rList[ind] + 1).ToString();
                        }
                    }
                }
            }

            // This repeats the same fallback rules for the second series, using x1Matrix's
            // headers.
            if (rowHeaders1 == null || rowHeaders1.GetLength(0) == 0)
            {
                for (int ind = 0; ind < rList1.Count; ind++)
                {
                    if (rowHeaderList1.Count > rList1[ind])
                    {
                        rowHeaderList1[rList1[ind]] = (rList1[ind] + 1).ToString();
                    }
                }
            }
            else
            {
                for (int ind = 0; ind < rList1.Count; ind++)
                {
                    if (rowHeaderList1.Count > rList1[ind])
                    {
                        if ((rowHeaders1.Length > rList1[ind])
                            && (rowHeaders1[rList1[ind]] != null))
                        {
                            if (rowHeaders1[rList1[ind]].ToString() != string.Empty)
                            {
                                rowHeaderList1[rList1[ind]] = rowHeaders1[rList1[ind]].ToString();
                            }
                            else
                            {
                                rowHeaderList1[rList1[ind]] = (rList1[ind] + 1).ToString();
                            }
                        }
                        else
                        {
                            rowHeaderList1[rList1[ind]] = (rList1[ind] + 1).ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the style already set for a given point and series by scanning the whole list, and
        /// returns null when there is none. This lets grouping update a style in place instead of
        /// adding a duplicate.
        /// </summary>
        private PointStyle GetExistingPointStyle(int sam, int series)
        {
            foreach (PointStyle chkPnt in flexChart.ChartGroups[0].ChartData.PointStylesList)
            {
                if (chkPnt.PointIndex == sam && chkPnt.SeriesIndex == series)
                {
                    return chkPnt;
                }
            }
            return null;
        }
    }
}
