/*
 * Draws point labels and handles point marking, axis autoscaling, toolbar order and selection for
 * a scatter plot built on a C1 chart. For the six listed plot types, DrawLabel labels each point
 * of each series. It takes the text from a header list picked by plot type, series index and
 * toolbar button states. Afterwards it draws the points in passifyXList and passifyYList a second
 * time in dark green. The marking overrides turn the requested series index into the one actually
 * marked, and some plot types copy each mark onto the partner series. ReverseMark works through
 * the MarkPoint override, so these redirections also apply when a selection is inverted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;
using C1.Win.C1Chart;
using Microsoft.Win32;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomScatterPlot : FlexScatterPlot
    {
        /// <summary>
        /// Members start at 1, so Loadings, Scores and InlierVsHotT2 are 2, 3 and 4.
        /// </summary>
        private enum PlotType
        {
            Normal = 1,
            Loadings,
            Scores,
            InlierVsHotT2
        }

        // showPointValueOption values: 1 labels points with their number, 2 with their row header
        private enum ShowPointValueOption { None, RowNumber, RowHeader }

        // Header dimension that holds the point (response) names of the DOE diagnostics matrices
        private static class HeaderTypes
        {
            public const int ColumnPointLabel = 2;
        }
        
        #region Methods

        protected override void DrawLabel(Graphics g)
        {
            // Declared outside the series loop, so a series whose branch below assigns nothing
            // reuses the previous series' list.
            List<String> columnHeaders = null;

            // Only these six plot flags get the custom per-series labels; every other plot uses
            // the base labels. Either way, the green passes below still run.
            if (plotTypeXYLoadings || plotTypeBi || plotTypeLPLS || plotTypePredvsMeasured || plotTypeRegPrediction || plotTypeCoomans)
            {                
                int numOfSeries = this.flexChart.ChartGroups[0].ChartData.SeriesList.Count;
                if (numOfSeries > 0)
                {
                    for (int i = 0; i < numOfSeries; i++)
                    {
                        ChartDataSeries cds = flexChart.ChartGroups[0].ChartData.SeriesList[i];
                        String label = "";
                        Font font = pointValueLabelFont;
                        // The label brush takes the series symbol colour, so each series' labels
                        // match its points; the format centres text on the point given to
                        // DrawString.
                        System.Drawing.SolidBrush solidLabelBrush = new System.Drawing.SolidBrush(cds.SymbolStyle.Color);
                        System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(Color.White);
                        System.Drawing.Pen pen = new System.Drawing.Pen(cds.SymbolStyle.Color);
                        StringFormat strFormat = new StringFormat();
                        strFormat.Alignment = StringAlignment.Center;
                        strFormat.LineAlignment = StringAlignment.Center;
                        if (plotTypeLPLS)
                        {
                            // For LPLS, series i takes its headers from matList[i], one matrix per
                            // series.
                            columnHeaders = GetHeadersList(matList[i].GetHeaders(0, 0));
                        }
                        else if (plotTypeCoomans)
                        {
                            // For Coomans, series 2 reads its headers from si, while the other
                            // series read matList[i] when such a matrix exists.
                            if (i == 2)
                            {
                                if (si != null)
                                    columnHeaders = GetHeadersList(si.GetHeaders(0, 0));
                            }
                            else
                            {
                                if (i < matList.Count)
                                    columnHeaders = GetHeadersList(matList[i].GetHeaders(0, 0));
                            }
                        }
                        else
                        {
                            // Series 0 is always labelled from rowHeaderList; the branches below
                            // pick the list for every later series.
                            if (i == 0)
                            {
                                columnHeaders = rowHeaderList;
                            }
                            else
                            {
                                if (strpStability != null)
                                {
                                    if (strpStability.Checked == true)
                                    {
                                        if (rotatedXMatrix != null && rotatedYMatrix != null)
                                        {
                                            if (xStrip.Checked == true && yStrip.Checked == true)
                                            {
                                                // With stability and both strips checked, series 2
                                                // up to szRows+1 use rowHeaderList and the others
                                                // use rowHeaderList1. For example, szRows = 3 gives
                                                // rowHeaderList to series 2, 3 and 4, and
                                                // rowHeaderList1 to series 1 and series 5 onwards.
                                                long szRows = rotatedXMatrix.GetSize(2);
                                                if (i > 1 && i < szRows +2)
                                                {
                                                    columnHeaders = rowHeaderList;
                                                }
                                                else
                                                {
                                                    columnHeaders = rowHeaderList1;
                                                }
                                            }
                                            else if (xStrip.Checked == true && yStrip.Checked == false)
                                            {
                                                columnHeaders = rowHeaderList;
                                            }
                                            else
                                            {
                                                columnHeaders = rowHeaderList;
                                            }                                            
                                        }
                                    }
                                    else
                                    {
                                        columnHeaders = rowHeaderList1;
                                    }
                                }
                                else
                                {
                                    columnHeaders = rowHeaderList1;
                                }
                            }
                        }

                        // Labelling needs a non-empty header list even when it shows point numbers
                        // rather than headers.
                        if (columnHeaders.Count > 0)
                        {
                            for (int j = 0; j < cds.Length; j++)
                            {
                                // On series 0, indices in passifyXList are skipped while xStrip is
                                // checked. Otherwise, indices in passifyYList are skipped while
                                // yStrip is checked. In both cases the dark-green passes below
                                // draw those same points on series 0.
                                if (i == 0)
                                {
                                    if (xStrip != null)
                                    {
                                        if (xStrip.Checked == true)
                                        {
                                            if (passifyXList != null)
                                            {
                                                if (passifyXList.Contains(j) == true)
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (yStrip != null)
                                            {
                                                if (yStrip.Checked == true)
                                                {
                                                    if (passifyYList != null)
                                                    {
                                                        if (passifyYList.Contains(j) == true)
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                }
                                            }                                            
                                        }
                                    }                                    
                                }
                                else
                                {
                                    // On series 1, indices in passifyYList are skipped whatever
                                    // the strip states are.
                                    if (i == 1)
                                    {
                                        if (passifyYList != null)
                                        {
                                            if (passifyYList.Contains(j) == true)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }

                                SizeF labelSize = g.MeasureString(label, font);
                                int x=0; int y=0;
                                // Converts point j of series i to pixel coordinates in the chart,
                                // returned through x and y.
                                flexChart.ChartGroups[0].DataIndexToCoord(i, j, ref x, ref y);

                                Point position;

                                // Points whose pixel falls outside the chart bounds get no label.
                                if (flexChart.Bounds.Contains(x, y))
                                {
                                    try
                                    {
                                        // Only the RowHeader option shows header text; None and
                                        // RowNumber both show a 1-based number. With metadata and
                                        // selRows, the number is the original row, so selRows[j] =
                                        // 7 shows "8".
                                        if (showPointValueOption == (int)ShowPointValueOption.RowHeader)
                                            label = columnHeaders[j];
                                        else
                                        {
                                            if (metadata != null)
                                            {
                                                if (selRows != null)
                                                    label = (selRows[j] + 1).ToString();
                                                else
                                                    label = (j + 1).ToString();
                                            }
                                            else
                                                label = (j + 1).ToString();
                                        }
                                    }
                                    catch (ArgumentOutOfRangeException)
                                    {
                                        // When the header list is shorter than the series, the
                                        // index is out of range and the label falls back to the
                                        // 1-based point number.
                                        label = (j + 1).ToString();
                                    }
                                    // Trims the label. FirstNChar keeps the first
                                    // pointValueLabelToChar characters, and LastNChar keeps the
                                    // last ones. Range takes pointValueLabelToChar characters
                                    // starting at the 1-based pointValueLabelFromChar, so
                                    // "Sample12" with from 2 and count 3 gives "amp". When the
                                    // label is too short, Substring throws and the empty catch
                                    // keeps the whole label.
                                    try
                                    {
                                        if (pointValueLabelLayout == LabelLayout.FirstNChar)
                                            label = label.Substring(0, pointValueLabelToChar);
                                        else if (pointValueLabelLayout == LabelLayout.LastNChar)
                                            label = label.Substring(label.Length - pointValueLabelToChar, pointValueLabelToChar);
                                        else if (pointValueLabelLayout == LabelLayout.Range)
                                            label = label.Substring(pointValueLabelFromChar - 1, pointValueLabelToChar);
                                    }
                                    catch
                                    { }
                                    // Centres the label horizontally on the point, with its bottom
                                    // 6 px above it. For a 14 px high label the centre sits at y −
                                    // 13.
                                    position = new Point(x, (int)(y - 6 - labelSize.Height / 2));
                                    // Clamps the centre so the label cannot run off the chart
                                    // edges.
                                    position = AdjustPointPosition(position, g.MeasureString(label, font));
                                    g.DrawString(label, font, solidLabelBrush, position, strFormat);
                                }
                            }
                        }
                    }
                }
            }
            else
                base.DrawLabel(g);

            // Draws series-0 points listed in passifyXList in dark green. It runs when xStrip is
            // checked or for Loadings plots, including plots that used the base labels. These
            // labels always show header text and are not checked against the chart bounds.
            if ((xStrip != null && xStrip.Checked == true) || this.plotType == PlotType.Loadings)
            {
                if (passifyXList != null && passifyXList.Count > 0)
                {
                    if (this.flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
                    {
                        ChartDataSeries cds = flexChart.ChartGroups[0].ChartData.SeriesList[0];
                        String label = "";
                        System.Drawing.SolidBrush solidLabelBrush = new System.Drawing.SolidBrush(cds.SymbolStyle.Color);
                        System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(Color.DarkGreen);
                        Font font = pointValueLabelFont;
                        System.Drawing.Pen pen = new System.Drawing.Pen(cds.SymbolStyle.Color);
                        StringFormat strFormat = new StringFormat();
                        strFormat.Alignment = StringAlignment.Center;
                        strFormat.LineAlignment = StringAlignment.Center;
                        if (rowHeaderList.Count > 0)
                        {
                            for (int j = 0; j < passifyXList.Count; j++)
                            {
                                // Each entry of passifyXList is a point index, used both for the
                                // header text and for the series-0 coordinate.
                                label = rowHeaderList[passifyXList[j]];
                                SizeF labelSize = g.MeasureString(label, font);
                                int x = 0; int y = 0;
                                flexChart.ChartGroups[0].DataIndexToCoord(0, passifyXList[j], ref x, ref y);
                                try
                                {
                                    if (pointValueLabelLayout == LabelLayout.FirstNChar)
                                        label = label.Substring(0, pointValueLabelToChar);
                                    else if (pointValueLabelLayout == LabelLayout.LastNChar)
                                        label = label.Substring(label.Length - pointValueLabelToChar, pointValueLabelToChar);
                                    else if (pointValueLabelLayout == LabelLayout.Range)
                                        label = label.Substring(pointValueLabelFromChar - 1, pointValueLabelToChar);
                                }
                                catch
                                { }
                                Point position = new Point(x, (int)(y - 6 - labelSize.Height / 2));
                                position = AdjustPointPosition(position, g.MeasureString(label, font));
                                g.DrawString(label, font, solidBrush, position, strFormat);
                            }
                        }                        
                    }
                }
            }

            if (yStrip != null && yStrip.Checked == true)
            {
                if (passifyYList != null && passifyYList.Count > 0)
                {
                    List<String> tempRowHeaderList = null;
                    ChartDataSeries cds = null;
                    int sIndex = 0;
                    // With both strips checked, the Y points belong to series 1 and take their
                    // names from rowHeaderList1. Otherwise they sit on series 0 and use
                    // rowHeaderList.
                    if (xStrip.Checked == true && yStrip.Checked == true)
                    {
                        tempRowHeaderList = rowHeaderList1;
                        cds = flexChart.ChartGroups[0].ChartData.SeriesList[1];
                        sIndex = 1;
                    }
                    else
                    {
                        tempRowHeaderList = rowHeaderList;
                        cds = flexChart.ChartGroups[0].ChartData.SeriesList[0];
                        sIndex = 0;
                    }
                    String label = "";                    
                    System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(Color.DarkGreen);
                    Font font = pointValueLabelFont;
                    System.Drawing.Pen pen = new System.Drawing.Pen(cds.SymbolStyle.Color);
                    StringFormat strFormat = new StringFormat();
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Center;
                    if (tempRowHeaderList.Count > 0)
                    {
                        // Each index is used both to look up the header and to locate point j on
                        // series sIndex.
                        foreach (int j in passifyYList)
                        {
                            label = tempRowHeaderList[j];
                            SizeF labelSize = g.MeasureString(label, font);
                            int x = 0; int y = 0;
                            flexChart.ChartGroups[0].DataIndexToCoord(sIndex, j, ref x, ref y);
                            try
                            {
                                if (pointValueLabelLayout == LabelLayout.FirstNChar)
                                    label = label.Substring(0, pointValueLabelToChar);
                                else if (pointValueLabelLayout == LabelLayout.LastNChar)
                                    label = label.Substring(label.Length - pointValueLabelToChar, pointValueLabelToChar);
                                else if (pointValueLabelLayout == LabelLayout.Range)
                                    label = label.Substring(pointValueLabelFromChar - 1, pointValueLabelToChar);
                            }
                            catch
                            { }
                            Point position = new Point(x, (int)(y - 6 - labelSize.Height / 2));
                            position = AdjustPointPosition(position, g.MeasureString(label, font));
                            g.DrawString(label, font, solidBrush, position, strFormat);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Marks point pointIndex of series 0.
        /// </summary>
        protected void MarkPoint(int pointIndex)
        {
            // Dispatches to the virtual two-argument override below, so the series redirection and
            // mirroring apply here too.
            MarkPoint(0, pointIndex);
        }

        /// <summary>
        /// Moves the centre of a centred label of the given size so the whole label stays inside
        /// the chart.
        /// </summary>
        private Point AdjustPointPosition(Point position, SizeF labelSize)
        {
            // Rounding the half sizes up keeps the clamped label fully inside the chart.
            int halfWidth = (int)Math.Ceiling(labelSize.Width / 2);
            int halfHeight = (int)Math.Ceiling(labelSize.Height / 2);
            // Keeps the centre at least a half size from each edge. For example, in a 400 px wide
            // chart a 50 px label has its X clamped to 25..375, so X = 390 becomes 375. If the
            // label is wider than the chart, Max wins and the centre sits at the half width.
            return new Point(Math.Max(halfWidth, Math.Min(position.X, flexChart.Width - halfWidth)),
                Math.Max(halfHeight, Math.Min(position.Y, flexChart.Height - halfHeight)));
        }

        protected override void MarkPoint(int seriesIndex, int pointIndex)
        {
            // With XY loadings and only the Y strip checked, every mark goes to series 1, whatever
            // series was requested.
            if (plotTypeXYLoadings && xStrip.Checked == false && yStrip.Checked == true)
            {
                base.MarkPoint(1, pointIndex);
            }
            else if (plotTypeXYLoadings && strpStability.Checked == true && xStrip.Checked == true && yStrip.Checked == false && rotatedXMatrix != null)
            {
                // In both stability cases, requests for series 1 are dropped and all other series
                // indices are marked on series 0.
                if (seriesIndex != 1)
                {
                    base.MarkPoint(0, pointIndex);
                }
            }
            else if (plotTypeXYLoadings && strpStability.Checked == true && xStrip.Checked == true && yStrip.Checked == true && rotatedXMatrix != null && rotatedYMatrix != null)
            {
                if (seriesIndex != 1)
                {
                    base.MarkPoint(0, pointIndex);
                }
            }
            else if ((plotType == PlotType.Scores || plotType == PlotType.Loadings) && strpStability.Checked == true && rotatedMatrix != null)
            {
                // For Scores or Loadings with stability, a series-1 request for a point already
                // selected on series 0 is ignored. Every other request marks series 0.
                if (!(seriesIndex == 1 && selectedPoints[0].Contains(pointIndex)))
                {
                    base.MarkPoint(0, pointIndex);
                }
            }
            else
                base.MarkPoint(seriesIndex, pointIndex);

            // These plot types keep the point marked on both series. Math.Abs(seriesIndex − 1)
            // turns 0 into 1 and 1 into 0. The base method is called so this override does not
            // recurse.
            if (plotTypePredvsMeasured || plotTypeRegPrediction || plotTypeMLRyResvsyPred)
            {
                base.MarkPoint(Math.Abs(seriesIndex-1), pointIndex);
            }
        }

        protected override void ToggleMarking(int sIndex, int pIndex)
        {
            // Uses the same series-1 redirection as MarkPoint, so toggles and marks land on the
            // same series.
            if (plotTypeXYLoadings && xStrip.Checked == false && yStrip.Checked == true)
            {
                base.ToggleMarking(1, pIndex);
            }
            else
            {
                base.ToggleMarking(sIndex, pIndex);
            }

            // Toggles the partner series too, so both series of these plot types stay in the same
            // state.
            if (plotTypePredvsMeasured || plotTypeRegPrediction || plotTypeMLRyResvsyPred)
            {
                base.ToggleMarking(Math.Abs(sIndex - 1), pIndex);
            }
        }

        protected override void UnMarkPoint(int sIndex, int pIndex)
        {
            // Unmarking follows the same redirection and mirroring as MarkPoint and ToggleMarking.
            if (plotTypeXYLoadings && xStrip.Checked == false && yStrip.Checked == true)
            {
                base.UnMarkPoint(1, pIndex);
            }
            else
            {
                base.UnMarkPoint(sIndex, pIndex);
            }

            if (plotTypePredvsMeasured || plotTypeRegPrediction || plotTypeMLRyResvsyPred)
            {
                base.UnMarkPoint(Math.Abs(sIndex - 1), pIndex);
            }
        }

        public override void ResetToAutoScale()
        {
            // While autoscale is disabled, the axes keep whatever limits they already have.
            if (autoScaleDisabled == true)
                return;
            
            if (this.plotType == PlotType.Loadings || this.plotTypeXYLoadings || 
                this.plotTypeLPLS || this.plotTypeLPLSCorr)
            {
                // With strpCorr checked, both axes are fixed at −1.01..1.01, just past ±1, so
                // points at ±1 stay off the frame.
                if (strpCorr.Checked == true)
                {
                    this.flexChart.ChartArea.AxisX.Min = -1.01;
                    this.flexChart.ChartArea.AxisX.Max = 1.01;
                    this.flexChart.ChartArea.AxisY.Min = -1.01;
                    this.flexChart.ChartArea.AxisY.Max = 1.01;
                    return;
                }
            }
            
            if (this.plotType == PlotType.Scores || this.plotTypeBi)
            {
                if (hotT2Ellipse != null && strphotT2 != null)
                {
                    if (strphotT2.Checked == true)
                    {
                        // The base autoscale runs first, then GetImage; the axis limits are read
                        // only after both.
                        base.ResetToAutoScale();
                        flexChart.GetImage();
                        // Each ellipse extent is pushed 1 % further from zero. For example, _X =
                        // −5 gives −5.05 and _X1 = 4 gives 4.04.
                        double ellipseLeftmostPoint = hotT2Ellipse._X + (hotT2Ellipse._X / 100f);
                        double ellipseRightmostPoint = hotT2Ellipse._X1 + (hotT2Ellipse._X1 / 100f);
                        double ellipseUpperMostPoint = hotT2Ellipse._Y + (hotT2Ellipse._Y / 100f);
                        double ellipseLowerMostPoint = hotT2Ellipse._Y1 + (hotT2Ellipse._Y1 / 100f);
                        // The axes are only widened to take in the ellipse, never narrowed.
                        if (flexChart.ChartArea.AxisX.Min > ellipseLeftmostPoint)
                            flexChart.ChartArea.AxisX.Min = ellipseLeftmostPoint;
                        if (flexChart.ChartArea.AxisX.Max < ellipseRightmostPoint)
                            flexChart.ChartArea.AxisX.Max = ellipseRightmostPoint;
                        if (flexChart.ChartArea.AxisY.Min > ellipseUpperMostPoint)
                            flexChart.ChartArea.AxisY.Min = ellipseUpperMostPoint;
                        if (flexChart.ChartArea.AxisY.Max < ellipseLowerMostPoint)
                            flexChart.ChartArea.AxisY.Max = ellipseLowerMostPoint;
                        return;
                    }
                }
            }

            if (plotType == PlotType.InlierVsHotT2)
            {
                base.ResetToAutoScale();
                // The Hotelling T² limit is read at row cmbExtra.SelectedIndex and the inlier
                // limit at row 0, both in column cmbColumnX.SelectedIndex.
                double maxHotT2 = Convert.ToDouble(hotT2Limit.GetElement(cmbExtra.SelectedIndex, cmbColumnX.SelectedIndex));
                double maxInlierLimit = Convert.ToDouble(inlierLimMatrix.GetElement(0, cmbColumnX.SelectedIndex));
                // A limit above the axis maximum raises the maximum to 110 % of the limit, so 12
                // over a maximum of 10 gives 13.2. A limit below the minimum lowers the minimum to
                // 90 % of the limit.
                if (maxHotT2 > flexChart.ChartArea.AxisX.Max)
                {
                    double temp = (10 * maxHotT2) / 100;
                    flexChart.ChartArea.AxisX.Max = maxHotT2 + temp;
                }
                else if (maxHotT2 < flexChart.ChartArea.AxisX.Min)
                {
                    double temp = (10 * maxHotT2) / 100;
                    flexChart.ChartArea.AxisX.Min = maxHotT2 - temp;
                }

                if (maxInlierLimit > flexChart.ChartArea.AxisY.Max)
                {
                    double temp = (10 * maxInlierLimit) / 100;
                    flexChart.ChartArea.AxisY.Max = maxInlierLimit + temp;
                    return;
                }
                else if (maxInlierLimit < flexChart.ChartArea.AxisY.Min)
                {
                    double temp = (10 * maxInlierLimit) / 100;
                    flexChart.ChartArea.AxisY.Min = maxInlierLimit - temp;
                    return;
                }
                return;
            }

            if (plotTypeInfluenceHotT2AndQRes || plotTypeInfluenceXYHotT2AndQRes)
            {
                base.ResetToAutoScale();
                // The cast makes the division floating point. For example, index 1 with 30 rows in
                // xMatrix gives 3·3/30 = 0.3. If that exceeds the X maximum, the maximum becomes
                // 0.33.
                double temp = (double)(3*(cmbColumnX.SelectedIndex+1 + 1)) / xMatrix.GetSize(0);
                if (temp > flexChart.ChartArea.AxisX.Max)
                {
                    double tempMax = (10 * temp) / 100;
                    flexChart.ChartArea.AxisX.Max = temp + tempMax;
                    return;
                }
                else if (temp < flexChart.ChartArea.AxisX.Min)
                {                                     
                    double tempMax = (10 * temp) / 100;
                    flexChart.ChartArea.AxisX.Min = temp - tempMax;
                    return;
                }
                return;
            }
            base.ResetToAutoScale();
        }

        public override List<ToolStrip> GetToolBars()
        {
            // The draw and mark strips are taken out here and added back at the end, so they
            // follow the three extra toolbars.
            List<ToolStrip> toolBars = base.GetToolBars();
            bool drawTool = false, markTool = false;
            if (strpDraw != null && toolBars != null)
            {
                if (toolBars.Contains(strpDraw))
                {
                    toolBars.Remove(strpDraw);
                    drawTool = true;
                }
            }

            if (strpMark != null && toolBars != null)
            {
                if (toolBars.Contains(strpMark))
                {
                    toolBars.Remove(strpMark);
                    markTool = true;
                }
            }

            if (addToolbar != null)
            {
                addToolbar.Text = "Source";
                addToolbar.GripStyle = ToolStripGripStyle.Visible;
                // The Contains checks stop a toolbar from being added twice when this method is
                // called again.
                if (!toolBars.Contains(addToolbar))
                    toolBars.Add(addToolbar);
            }

            if (hotT2EllipseToolbar != null)
            {
                hotT2EllipseToolbar.Text = "Hotelling T² Ellipse";
                hotT2EllipseToolbar.GripStyle = ToolStripGripStyle.Visible;
                if (!toolBars.Contains(hotT2EllipseToolbar))
                    toolBars.Add(hotT2EllipseToolbar);
            }

            if (classToolbar != null)
            {
                classToolbar.Text = "Classification";
                classToolbar.GripStyle = ToolStripGripStyle.Visible;
                if (!toolBars.Contains(classToolbar))
                    toolBars.Add(classToolbar);
            }

            // Mark is re-added before draw, so draw is always the last toolbar when both were
            // present.
            if (markTool == true)
                toolBars.Add(strpMark);
            if (drawTool == true)
                toolBars.Add(strpDraw);
            return toolBars;
        }
        
        public override void ReverseMark()
        {
            long numOfPoints = 0;
            long numOfRow = 0;
            // Copied first so the old series-0 selection survives the UnMarkAll calls below.
            List<int> selList = new List<int>();
            foreach (int item in selectedPoints[0])
            {
                selList.Add(item);
            }
            // In scatter-effects mode, only series 0 is inverted, over every point in its data.
            if (isScatterEffectsSelection)
            {
                base.UnMarkAll();
                ChartDataSeries cds = flexChart.ChartGroups[0].ChartData.SeriesList[0];
                for (int i = 0; i < cds.PointData.Length; i++)
                {
                    if (!selList.Contains(i))
                    {
                        MarkPoint(0, i);
                    }
                }
            }
            else
            {
                // These plot types take the series-0 count from xMatrix rows and the series-1
                // count from yMatrix rows. When yMatrix is null, series 1 uses the xMatrix count.
                if (plotTypeInfluence || plotTypeInfluenceHotT2AndQRes || plotTypeInfluenceXYHotT2AndQRes ||
                    plotTypeXYLoadings || plotTypeBi)
                {
                    if (xMatrix != null)
                        numOfPoints = xMatrix.GetSize(0);

                    numOfRow = numOfPoints;                    
                    
                    if (yMatrix != null)
                        numOfRow = yMatrix.GetSize(0);
                }
                else
                {
                    // Elsewhere only series 0 is counted: matrixData rows, or xMatrix rows for
                    // yRes vs scores. numOfRow stays 0, so nothing is marked on series 1.
                    if (matrixData != null)
                        numOfPoints = matrixData.GetSize(0);
                    else if (plotTypeyResvsScores)
                        numOfPoints = xMatrix.GetSize(0);
                }

                List<int> selList1 = new List<int>();
                if (selectedPoints[1] != null)
                {
                    foreach (int item in selectedPoints[1])
                    {
                        selList1.Add(item);
                    }
                }
                UnMarkAll();
                // Series 0 is skipped only for XY loadings with just the Y strip checked. In that
                // mode its marks are redirected to series 1 anyway.
                if (!plotTypeXYLoadings || xStrip.Checked == true || yStrip.Checked == false)
                {
                    // Marks every index that was not selected before. With 5 points and {1, 3}
                    // selected, points 0, 2 and 4 get marked.
                    for (int i = 0; i < numOfPoints; i++)
                    {
                        if (!selList.Contains(i))
                        {
                            MarkPoint(0, i);
                        }
                    }
                }
                
                // selList1 is always created above, so this loop runs whenever numOfRow is
                // positive.
                if (selList1 != null)
                {
                    for (int i = 0; i < numOfRow; i++)
                    {
                        if (!selList1.Contains(i))
                        {
                            MarkPoint(1, i);
                        }
                    }
                }
            }

            // The chart is redrawn and listeners are told about the new selection only after all
            // marks are set.
            this.InvalidateChart();
            this.InvokePointSelectedEvent();
        }

        public override void SetSelection(List<int>[] list)
        {
            // In Y-only XY loadings mode the two selection lists trade places, matching
            // MarkPoint's use of series 1 for these points.
            if (plotTypeXYLoadings && xStrip.Checked == false && yStrip.Checked == true)
            {
                List<int>[] temp = new List<int>[2];
                temp[0] = list[1];
                temp[1] = list[0];
                base.SetSelection(temp);
            }
            else if (plotTypeYResvsYPredDOE)
            {
                // DOE plots set no chart marks here; the first index in list[1] picks the entry in
                // cmbVector1, falling back to entry 0 when it is out of range.
                int selectedIndex = list[1][0];
                if (selectedIndex < cmbVector1.Items.Count)
                {
                    cmbVector1.SelectedIndex = selectedIndex;
                }
                else
                    cmbVector1.SelectedIndex = 0;
            }

            else
                base.SetSelection(list);
        }

        public override List<int>[] GetSelection()
        {
            if (plotTypeYResvsYPredDOE)
            {
                // DOE plots return the selectedPoints array itself rather than the base result, so
                // callers get the live lists.
                return selectedPoints;
            }
            else
                return base.GetSelection();
        }

        #endregion
    }
}
