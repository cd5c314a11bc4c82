/*
 * Draws a statistics box in the top-left corner of the scatter plot's plot area, picking one of
 * several layouts from the stat-table, validation and calibration menu items and the plot-type
 * flags. With both validation and calibration shown, it draws a compact two-row table of slope,
 * offset, RMSE and R-square. With only one of them shown, it draws an eight-line list read from
 * the matching statistics matrix. Values come from three-index lookups into extraValMatrix or
 * extraCalMatrix, keyed by the selected X and Y column indices, and R-square comes from
 * rSquareMatrix or from expYValVar/expYCalVar. The X-Y relation outlier view, and cases no custom
 * layout takes, defer to the base plot's table; each layout returns once drawn, so branch order
 * decides which table wins.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomScatterPlot : ELROTIA.Plugins.MatrixViewer.FlexScatterPlot
    {
        /// <summary>
        /// The X-Y relation outlier plot shows the statistics CalculateStatistics worked out for
        /// the plotted pair, in the base table.
        /// </summary>
        private void DrawXYOutlierTable(Graphics g)
        {
            // Hands drawing to FlexScatterPlot's own table with no layout of its own.
            // DrawStatTable calls this before testing the validation or calibration items, so the
            // outlier view never reaches the custom layouts below.
            base.DrawStatTable(g);
        }

        #region DrawStatTable(Graphics g)
        /// <summary>
        ///      Draws the statistic table on the plot.
        /// </summary>
        /// <param name="g">A Graphics object to draw on.</param>
        protected override void DrawStatTable(Graphics g)
        {
            // The outlier view is chosen only while the stat-table item exists and is checked.
            // With the item unchecked, control falls through, fails the combined test and reaches
            // the else branch, which ends by calling the base method.
            if (strpStatTable != null && strpStatTable.Checked)
            {
                if (plotTypeXYRelationOutliers)
                {
                    DrawXYOutlierTable(g);
                    // Returning here keeps the combined and single tables from also being painted
                    // over the base table.
                    return;
                }
            }
            
            // The combined layout needs the stat-table item and both the validation and
            // calibration items checked. Once this condition holds, the else branch is skipped
            // even if a matrix is missing, so the inner null test alone decides whether anything
            // is drawn.
            if (strpStatTable != null &&
                strpStatTable.Checked && 
                valStrip != null && valStrip.Checked &&
                calStrip != null && calStrip.Checked)
            {
                // When either extraValMatrix or extraCalMatrix is null, this block is skipped and
                // the method ends with no table at all, because the base fallback lives only in
                // the else branch.
                if (extraValMatrix != null && extraCalMatrix != null)
                {
                    // These four values are filled twice: first from the validation matrix for row
                    // 0 of the text arrays, then overwritten from the calibration matrix for row
                    // 1.
                    double slope = 0;
                    double offset = 0;
                    double rmse = 0;
                    double rsq = 0;

                    // first the prediction part

                    if (plotTypeRegPrediction)
                    {
                        // In regression-prediction mode the first index is fixed at 0 and the X
                        // column selects the last index. The middle index selects the statistic:
                        // slot 3 is read as slope, 4 as offset and 0 as RMSE, the same slots the
                        // single tables below label Slope, Offset and RMSEP/RMSEC.
                        slope = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 3, cmbColumnX.SelectedIndex }));
                        offset = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 4, cmbColumnX.SelectedIndex }));
                        rmse = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 0, cmbColumnX.SelectedIndex }));
                        // In this mode the validation R-square is column 1 of rSquareMatrix at the
                        // X row, while the calibration part reads column 0. A missing matrix gives
                        // 0, which is later shown as NA.
                        if (rSquareMatrix != null)
                            rsq = Convert.ToDouble(rSquareMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 1 }));
                        else
                            rsq = 0;
                        
                    }
                    else
                    {
                        // In every other mode the X column is the first index and the Y column the
                        // last, with the same middle-index slots as above.
                        slope = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 3, cmbColumnY.SelectedIndex }));
                        offset = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 4, cmbColumnY.SelectedIndex }));
                        rmse = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 0, cmbColumnY.SelectedIndex }));

                        // expYValVar is read one row past the X index and divided by 100, so a
                        // stored 87.5 becomes 0.875. A missing matrix gives -1, which also prints
                        // as NA.
                        if (expYValVar != null)
                            rsq = Convert.ToDouble(expYValVar.GetElement(new long[] { cmbColumnX.SelectedIndex + 1, cmbColumnY.SelectedIndex })) / 100;
                        else
                            rsq = -1;
                    }

                    // Index 0 of each pair holds the validation text and index 1 the calibration
                    // text; both must be set before the widths are final.
                    string[] strSlope = { "", "" };
                    string[] strOffset = { "", "" };
                    string[] strRMSE = { "", "" };
                    string[] strRSq = { "", "" };

                    // Every string in this table is measured and drawn with this one bold font, so
                    // the measured widths match what is painted.
                    Font drawFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);

                    // Each column starts as wide as its header and grows below to fit its widest
                    // value, ending as max(header, validation value, calibration value).
                    float slopeOffset = g.MeasureString("Slope", drawFont).Width;
                    float offsetOffset = g.MeasureString("Offset", drawFont).Width;
                    float RMSEOffset = g.MeasureString("RMSE", drawFont).Width;
                    float RSqOffset = g.MeasureString("R-Square", drawFont).Width;

                    strSlope[0] = getStatTableValues(slope);
                    strOffset[0] = getStatTableValues(offset);
                    strRMSE[0] = getStatTableValues(rmse);
                    // Only a strictly positive R-square is formatted; 0 (no rSquareMatrix), -1 (no
                    // expYValVar) or any other non-positive value shows NA.
                    if (rsq > 0)
                        strRSq[0] = getStatTableValues(rsq);
                    else
                        strRSq[0] = "NA";

                    slopeOffset = Math.Max(g.MeasureString(strSlope[0], drawFont).Width, slopeOffset);
                    offsetOffset = Math.Max(g.MeasureString(strOffset[0], drawFont).Width, offsetOffset);
                    RMSEOffset = Math.Max(g.MeasureString(strRMSE[0], drawFont).Width, RMSEOffset);
                    RSqOffset = Math.Max(g.MeasureString(strRSq[0], drawFont).Width, RSqOffset);

                    // then the calibration part

                    if (plotTypeRegPrediction)
                    {
                        // Calibration row: the same slots as the validation row read from
                        // extraCalMatrix, with R-square from column 0 of rSquareMatrix in
                        // regression-prediction mode.
                        slope = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 3, cmbColumnX.SelectedIndex }));
                        offset = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 4, cmbColumnX.SelectedIndex }));
                        rmse = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 0, cmbColumnX.SelectedIndex }));
                        if (rSquareMatrix != null)
                            rsq = Convert.ToDouble(rSquareMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 0 }));
                        else
                            rsq = 0;
                    }
                    else
                    {
                        slope = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 3, cmbColumnY.SelectedIndex }));
                        offset = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 4, cmbColumnY.SelectedIndex }));
                        rmse = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 0, cmbColumnY.SelectedIndex }));

                        // Same one-row shift and percent-to-fraction step as for validation, using
                        // expYCalVar, with -1 when it is missing.
                        if(expYCalVar != null)
                            rsq = Convert.ToDouble(expYCalVar.GetElement(new long[] { cmbColumnX.SelectedIndex + 1, cmbColumnY.SelectedIndex })) / 100;
                        else
                            rsq = -1;
                    }

                    strSlope[1] = getStatTableValues(slope);
                    strOffset[1] = getStatTableValues(offset);
                    strRMSE[1] = getStatTableValues(rmse);
                    if (rsq > 0) 
                        strRSq[1] = getStatTableValues(rsq);
                    else
                        strRSq[1] = "NA";

                    // Widths now cover both rows and must be final before any drawing, because
                    // each column's x position is the running sum of the widths to its left.
                    slopeOffset = Math.Max(g.MeasureString(strSlope[1], drawFont).Width, slopeOffset);
                    offsetOffset = Math.Max(g.MeasureString(strOffset[1], drawFont).Width, offsetOffset);
                    RMSEOffset = Math.Max(g.MeasureString(strRMSE[1], drawFont).Width, RMSEOffset);
                    RSqOffset = Math.Max(g.MeasureString(strRSq[1], drawFont).Width, RSqOffset);

                    // Seven pixels of padding per column keep right-aligned neighbours apart.
                    // Example: widths 30, 35, 28 and 50 become 37, 42, 35 and 57, so the box below
                    // is 37+42+35+57+5 = 176 pixels wide.
                    slopeOffset += 7;
                    offsetOffset += 7;
                    RMSEOffset += 7;
                    RSqOffset += 7;

                    // Only the height of this sample string is used, to place the red row.
                    SizeF descriptionSize = g.MeasureString("Test string ", drawFont);

                    // The box is 50 pixels high, starts 4 pixels below the plot-area top and is
                    // painted only when it lies fully inside the chart control's bounds; otherwise
                    // the text is still drawn, just without a backing box.
                    Brush backgroundBrush = new SolidBrush(flexChart.ChartArea.PlotArea.BackColor);
                    Rectangle backgroudRect = new Rectangle(flexChart.ChartArea.PlotArea.Location.X, flexChart.ChartArea.PlotArea.Location.Y + 4, 
                        Convert.ToInt32(slopeOffset+offsetOffset+RMSEOffset+RSqOffset+5), 50);
                    if (((Control)flexChart).Bounds.Contains(backgroudRect))
                    {
                        g.FillRectangle(backgroundBrush, backgroudRect);
                        g.DrawRectangle(Pens.Black, backgroudRect);
                    }
                    // Only this brush is disposed; the stock Pens and Brushes are shared instances
                    // and are left alone.
                    backgroundBrush.Dispose();
                    // Far alignment makes each x the right edge of its text, so values are
                    // right-aligned under their header; Center makes each y the vertical middle of
                    // the line.
                    StringFormat drawFormat = new StringFormat();
                    drawFormat.Alignment = StringAlignment.Far;
                    drawFormat.LineAlignment = StringAlignment.Center;

                    // Headers are centered 15 pixels below the plot-area top. Column n's right
                    // edge is the plot-area x plus the first n padded widths; with the widths
                    // above, Offset ends at x+79 and R-Square at x+171.
                    g.DrawString("Slope", drawFont, Brushes.Black,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset, flexChart.ChartArea.PlotArea.Location.Y + 15), drawFormat);
                    g.DrawString("Offset", drawFont, Brushes.Black,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset, flexChart.ChartArea.PlotArea.Location.Y + 15), drawFormat);
                    g.DrawString("RMSE", drawFont, Brushes.Black,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset + RMSEOffset, flexChart.ChartArea.PlotArea.Location.Y + 15), drawFormat);
                    g.DrawString("R-Square", drawFont, Brushes.Black,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset + RMSEOffset + RSqOffset, flexChart.ChartArea.PlotArea.Location.Y + 15), drawFormat); 

                    // Validation values in red are centered at 15 plus twice the sample text
                    // height; with a height of 13 that is y+41, below the blue calibration row at
                    // y+30, so calibration sits directly under the headers.
                    g.DrawString(strSlope[0], drawFont, Brushes.Red,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset, flexChart.ChartArea.PlotArea.Location.Y + 15 + 2 * descriptionSize.Height), drawFormat);
                    g.DrawString(strOffset[0], drawFont, Brushes.Red,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset, flexChart.ChartArea.PlotArea.Location.Y + 15 + 2 * descriptionSize.Height), drawFormat);
                    g.DrawString(strRMSE[0], drawFont, Brushes.Red,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset + RMSEOffset, flexChart.ChartArea.PlotArea.Location.Y + 15 + 2 * descriptionSize.Height), drawFormat);
                    g.DrawString(strRSq[0], drawFont, Brushes.Red,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset + RMSEOffset + RSqOffset, flexChart.ChartArea.PlotArea.Location.Y + 15 + 2 * descriptionSize.Height), drawFormat);

                    // Calibration values in blue are centered at a fixed 30 pixels, using the same
                    // right edges as the headers.
                    g.DrawString(strSlope[1], drawFont, Brushes.Blue,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset, flexChart.ChartArea.PlotArea.Location.Y + 30), drawFormat);
                    g.DrawString(strOffset[1], drawFont, Brushes.Blue,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset, flexChart.ChartArea.PlotArea.Location.Y + 30), drawFormat);
                    g.DrawString(strRMSE[1], drawFont, Brushes.Blue,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset + RMSEOffset, flexChart.ChartArea.PlotArea.Location.Y + 30), drawFormat);
                    g.DrawString(strRSq[1], drawFont, Brushes.Blue,
                        new PointF(flexChart.ChartArea.PlotArea.Location.X + slopeOffset + offsetOffset + RMSEOffset + RSqOffset, flexChart.ChartArea.PlotArea.Location.Y + 30), drawFormat);
                    // Returning here skips the single tables and the base fallback.
                    return;
                }
            }
            else
            {
                // Single-table layouts, reached whenever the combined condition fails, e.g. stat
                // table and validation checked but calibration unchecked.
                if (strpStatTable != null && strpStatTable.Checked)
                {
                    // The validation table is also chosen in predicted-versus-reference mode, even
                    // with the validation item unchecked or absent. If extraValMatrix is null,
                    // control moves on to the calibration test.
                    if ((valStrip != null && valStrip.Checked) || plotTypePredvsReference)
                    {
                        if (extraValMatrix != null)
                        {
                            double slope = 0;
                            double rmsep = 0; 
                            double offset = 0;
                            double correlation = 0;
                            double sep = 0;
                            double bias = 0;
                            double rsq = 0;

                            // Predicted-versus-reference mode uses X/Y indexing for all six slots
                            // (0 RMSEP, 1 SEP, 2 Bias, 3 Slope, 4 Offset, 5 Correlation) but reads
                            // R-square from rSquareMatrix with Y as the row and X as the column.
                            if (plotTypePredvsReference)
                            {
                                slope = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 3, cmbColumnY.SelectedIndex }));
                                rmsep = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 0, cmbColumnY.SelectedIndex }));
                                offset = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 4, cmbColumnY.SelectedIndex }));
                                correlation = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 5, cmbColumnY.SelectedIndex }));
                                sep = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 1, cmbColumnY.SelectedIndex }));
                                bias = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 2, cmbColumnY.SelectedIndex }));
                                if (rSquareMatrix!= null)
                                    rsq = Convert.ToDouble(rSquareMatrix.GetElement(new long[] { cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex }));
                                else
                                    rsq = 0;
                            }
                            else if (plotTypeRegPrediction)
                            {
                                // Regression-prediction mode: first index fixed at 0, X column
                                // last, and R-square from column 1 of rSquareMatrix, as in the
                                // combined table's validation row.
                                slope = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 3, cmbColumnX.SelectedIndex }));
                                rmsep = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 0, cmbColumnX.SelectedIndex }));
                                offset = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 4, cmbColumnX.SelectedIndex }));
                                correlation = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 5, cmbColumnX.SelectedIndex }));
                                sep = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 1, cmbColumnX.SelectedIndex }));
                                bias = Convert.ToDouble(extraValMatrix.GetElement(new long[] { 0, 2, cmbColumnX.SelectedIndex }));
                                if (rSquareMatrix != null)
                                    rsq = Convert.ToDouble(rSquareMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 1 }));
                                else
                                    rsq = 0;
                            }
                            else
                            {
                                // Remaining modes take R-square from expYValVar at row X+1 divided
                                // by 100, or -1 when that matrix is missing.
                                slope = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 3, cmbColumnY.SelectedIndex }));
                                rmsep = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 0, cmbColumnY.SelectedIndex }));
                                offset = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 4, cmbColumnY.SelectedIndex }));
                                correlation = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 5, cmbColumnY.SelectedIndex }));
                                sep = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 1, cmbColumnY.SelectedIndex }));
                                bias = Convert.ToDouble(extraValMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 2, cmbColumnY.SelectedIndex }));

                                if (expYValVar != null)
                                    rsq = Convert.ToDouble(expYValVar.GetElement(new long[] { cmbColumnX.SelectedIndex + 1, cmbColumnY.SelectedIndex })) / 100;
                                else
                                    rsq = -1;
                            }
                            // The element count is the point count of the first series in the
                            // first chart group and stays 0 when that group has no series; at
                            // least one chart group must exist.
                            int nsamples = 0;
                            if (flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
                                nsamples = flexChart.ChartGroups[0].ChartData.SeriesList[0].PointData.Length;

                            // The count is a whole number, so this pattern prints it plainly, e.g.
                            // 42.
                            string countString = String.Format("{0:0.####}", nsamples);

                            // Values keep at most five decimals with trailing zeros dropped:
                            // 1.234567 prints 1.23457 and 2.5 prints 2.5. Every digit before the
                            // decimal point is kept, which is why the length cap below is needed.
                            string slopeString = String.Format("{0:0.#####}", slope);
                            string offsetString = String.Format("{0:0.#####}", offset);
                            string correlationString = String.Format("{0:0.#####}", correlation);
                            string rmsepString = String.Format("{0:0.#####}", rmsep);
                            string sepString = String.Format("{0:0.#####}", sep);
                            string biasString = String.Format("{0:0.#####}", bias);

                            string rsqString;
                            // Same NA rule as the combined table: any R-square that is not
                            // strictly positive.
                            if (rsq > 0)
                                rsqString = String.Format("{0:0.#####}", rsq);
                            else
                                rsqString = "NA";

                            // Each string is cut, not rounded, to 10 characters to fit the
                            // 140-pixel box: -12345.678901 formats as -12345.6789 (11 characters)
                            // and is drawn as -12345.678.
                            if (slopeString.Length > 10)
                                slopeString = slopeString.Substring(0, 10);

                            if (offsetString.Length > 10)
                                offsetString = offsetString.Substring(0, 10);

                            if (correlationString.Length > 10)
                                correlationString = correlationString.Substring(0, 10);

                            if (rmsepString.Length > 10)
                                rmsepString = rmsepString.Substring(0, 10);

                            if (sepString.Length > 10)
                                sepString = sepString.Substring(0, 10);

                            if (biasString.Length > 10)
                                biasString = biasString.Substring(0, 10);

                            if (rsqString.Length > 10)
                                rsqString = rsqString.Substring(0, 10);

                            // Row pitch is the height of this sample text, and fontSep, half of
                            // it, is the top margin, so row n sits n heights plus half a height
                            // below the plot-area top.
                            Font drawFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
                            SizeF fontSize = g.MeasureString("Test", drawFont);
                            float fontSep = fontSize.Height / 2;

                            Brush backgroundBrush = new SolidBrush(flexChart.ChartArea.PlotArea.BackColor);
                            int plotXLoc = flexChart.ChartArea.PlotArea.Location.X;
                            // A fixed 140 by 120 box, 4 pixels below the plot-area top, painted
                            // only when it fits inside the chart control's bounds.
                            Rectangle backgroudRect = new Rectangle(plotXLoc, flexChart.ChartArea.PlotArea.Location.Y + 4, 140, 120);
                            if (((Control)flexChart).Bounds.Contains(backgroudRect))
                            {
                                g.FillRectangle(backgroundBrush, backgroudRect);
                                g.DrawRectangle(Pens.Black, backgroudRect);
                            }
                            backgroundBrush.Dispose();

                            // Values start 80 pixels right of the plot-area x; text beginning with
                            // a minus sign starts 5 pixels further left, at 75, so its digits
                            // begin nearer where positive values begin.
                            int firstCol = 80;
                            int secondCol = 75;
                            // Labels sit at x+10 in the fixed order Elements, Slope, Offset,
                            // Correlation, R-Square, RMSEP, SEP, Bias, and each value below must
                            // use the same row multiplier as its label. With no StringFormat
                            // passed, each point is the text's top-left corner.
                            g.DrawString("Elements:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + fontSep));
                            g.DrawString("Slope:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 1 * fontSize.Height + fontSep));
                            g.DrawString("Offset:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 2 * fontSize.Height + fontSep));
                            g.DrawString("Correlation:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 3 * fontSize.Height + fontSep));
                            g.DrawString("R-Square:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 4 * fontSize.Height + fontSep));
                            g.DrawString("RMSEP:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 5 * fontSize.Height + fontSep));
                            g.DrawString("SEP:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 6 * fontSize.Height + fontSep));
                            g.DrawString("Bias:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 7 * fontSize.Height + fontSep));

                            // The count comes from an array length and is never negative, so it
                            // always uses the 80-pixel column.
                            g.DrawString(countString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + fontSep));

                            // Only the first character of the formatted text picks the column; NA
                            // for R-square therefore starts at 80.
                            if (slopeString.StartsWith("-"))
                                g.DrawString(slopeString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 1 * fontSize.Height + fontSep));
                            else
                                g.DrawString(slopeString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 1 * fontSize.Height + fontSep));

                            if (offsetString.StartsWith("-"))
                                g.DrawString(offsetString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 2 * fontSize.Height + fontSep));
                            else
                                g.DrawString(offsetString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 2 * fontSize.Height + fontSep));

                            if (correlationString.StartsWith("-"))
                                g.DrawString(correlationString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 3 * fontSize.Height + fontSep));
                            else
                                g.DrawString(correlationString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 3 * fontSize.Height + fontSep));

                            if (rsqString.StartsWith("-"))
                                g.DrawString(rsqString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 4 * fontSize.Height + fontSep));
                            else
                                g.DrawString(rsqString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 4 * fontSize.Height + fontSep));

                            if (rmsepString.StartsWith("-"))
                                g.DrawString(rmsepString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 5 * fontSize.Height + fontSep));
                            else
                                g.DrawString(rmsepString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 5 * fontSize.Height + fontSep));

                            if (sepString.StartsWith("-"))
                                g.DrawString(sepString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 6 * fontSize.Height + fontSep));
                            else
                                g.DrawString(sepString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 6 * fontSize.Height + fontSep));

                            if (biasString.StartsWith("-"))
                                g.DrawString(biasString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 7 * fontSize.Height + fontSep));
                            else
                                g.DrawString(biasString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 7 * fontSize.Height + fontSep));
                            
                            // Returning here keeps the calibration table and the base table from
                            // also being drawn.
                            return;
                        }
                    }
                }

                // Calibration table, reached when the validation table was not drawn (its item
                // unchecked outside predicted-versus-reference mode, or extraValMatrix null). It
                // needs the stat-table and calibration items checked and extraCalMatrix present.
                if (strpStatTable != null && strpStatTable.Checked && calStrip != null && calStrip.Checked && extraCalMatrix != null)
                {
                    double slope = 0;
                    double rmsec = 0;
                    double offset = 0;
                    double correlation = 0;
                    double sec = 0;
                    double bias = 0;
                    double rsq = 0;

                    // Unlike the validation table there is no predicted-versus-reference case
                    // here; that mode uses the X/Y indexing with R-square from expYCalVar.
                    // Regression-prediction mode reads R-square from column 0 of rSquareMatrix.
                    if (plotTypeRegPrediction)
                    {
                        slope = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 3, cmbColumnX.SelectedIndex }));
                        rmsec = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 0, cmbColumnX.SelectedIndex }));
                        offset = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 4, cmbColumnX.SelectedIndex }));
                        correlation = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 5, cmbColumnX.SelectedIndex }));
                        sec = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 1, cmbColumnX.SelectedIndex }));
                        bias = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { 0, 2, cmbColumnX.SelectedIndex }));
                        if (rSquareMatrix != null)
                            rsq = Convert.ToDouble(rSquareMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 0 }));
                        else
                            rsq = 0;
                    }
                    else
                    {
                        slope = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 3, cmbColumnY.SelectedIndex }));
                        rmsec = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 0, cmbColumnY.SelectedIndex }));
                        offset = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 4, cmbColumnY.SelectedIndex }));
                        correlation = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 5, cmbColumnY.SelectedIndex }));
                        sec = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 1, cmbColumnY.SelectedIndex }));
                        bias = Convert.ToDouble(extraCalMatrix.GetElement(new long[] { cmbColumnX.SelectedIndex, 2, cmbColumnY.SelectedIndex }));
                        if (expYCalVar != null)
                            rsq = Convert.ToDouble(expYCalVar.GetElement(new long[] { cmbColumnX.SelectedIndex + 1, cmbColumnY.SelectedIndex })) / 100;
                        else 
                            rsq = -1;
                    }

                    // Same element count as the validation table, taken from the first series of
                    // the first chart group.
                    int nsamples = 0;
                    if (flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
                        nsamples = flexChart.ChartGroups[0].ChartData.SeriesList[0].PointData.Length;

                    string countString = String.Format("{0:0.####}", nsamples);

                    string slopeString = String.Format("{0:0.#####}", slope);
                    string offsetString = String.Format("{0:0.#####}", offset);
                    string correlationString = String.Format("{0:0.#####}", correlation);
                    string rmsecString = String.Format("{0:0.#####}", rmsec);
                    string secString = String.Format("{0:0.#####}", sec);
                    // Bias alone uses N5: always five decimals plus group separators, so in an
                    // en-US culture 1234.5 prints 1,234.50000 and is then cut to 1,234.5000, while
                    // -0.1 prints -0.10000.
                    string biasString = bias.ToString("N5");

                    string rsqString;
                    if (rsq > 0)
                        rsqString = String.Format("{0:0.#####}", rsq);
                    else
                        rsqString = "NA";

                    // Same 10-character cut as the validation table, applied after formatting.
                    if (slopeString.Length > 10)
                        slopeString = slopeString.Substring(0, 10);

                    if (offsetString.Length > 10)
                        offsetString = offsetString.Substring(0, 10);

                    if (correlationString.Length > 10)
                        correlationString = correlationString.Substring(0, 10);

                    if (rmsecString.Length > 10)
                        rmsecString = rmsecString.Substring(0, 10);

                    if (secString.Length > 10)
                        secString = secString.Substring(0, 10);

                    if (biasString.Length > 10)
                        biasString = biasString.Substring(0, 10);

                    if (rsqString.Length > 10)
                        rsqString = rsqString.Substring(0, 10);

                    // Same font, row pitch, box and column rules as the validation table; only the
                    // labels for slots 0 and 1 change, to RMSEC and SEC.
                    Font drawFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
                    SizeF fontSize = g.MeasureString("Test", drawFont);
                    float fontSep = fontSize.Height / 2;

                    Brush backgroundBrush = new SolidBrush(flexChart.ChartArea.PlotArea.BackColor);
                    Rectangle backgroudRect = new Rectangle(flexChart.ChartArea.PlotArea.Location.X, flexChart.ChartArea.PlotArea.Location.Y + 4, 140, 120);
                    if (((Control)flexChart).Bounds.Contains(backgroudRect))
                    {
                        g.FillRectangle(backgroundBrush, backgroudRect);
                        g.DrawRectangle(Pens.Black, backgroudRect);
                    }
                    backgroundBrush.Dispose();

                    int firstCol = 80;
                    int secondCol = 75;
                    g.DrawString("Elements:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + fontSep));
                    g.DrawString("Slope:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 1 * fontSize.Height + fontSep));
                    g.DrawString("Offset:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 2 * fontSize.Height + fontSep));
                    g.DrawString("Correlation:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 3 * fontSize.Height + fontSep));
                    g.DrawString("R-Square:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 4 * fontSize.Height + fontSep));
                    g.DrawString("RMSEC:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 5 * fontSize.Height + fontSep));
                    g.DrawString("SEC:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 6 * fontSize.Height + fontSep));
                    g.DrawString("Bias:", drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 7 * fontSize.Height + fontSep));

                    g.DrawString(countString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + fontSep));

                    if (slopeString.StartsWith("-"))
                        g.DrawString(slopeString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 1 * fontSize.Height + fontSep));
                    else
                        g.DrawString(slopeString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 1 * fontSize.Height + fontSep));

                    if (offsetString.StartsWith("-"))
                        g.DrawString(offsetString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 2 * fontSize.Height + fontSep));
                    else
                        g.DrawString(offsetString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 2 * fontSize.Height + fontSep));

                    if (correlationString.StartsWith("-"))
                        g.DrawString(correlationString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 3 * fontSize.Height + fontSep));
                    else
                        g.DrawString(correlationString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 3 * fontSize.Height + fontSep));

                    if (rsqString.StartsWith("-"))
                        g.DrawString(rsqString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 4 * fontSize.Height + fontSep));
                    else
                        g.DrawString(rsqString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 4 * fontSize.Height + fontSep));

                    if (rmsecString.StartsWith("-"))
                        g.DrawString(rmsecString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 5 * fontSize.Height + fontSep));
                    else
                        g.DrawString(rmsecString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 5 * fontSize.Height + fontSep));

                    if (secString.StartsWith("-"))
                        g.DrawString(secString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 6 * fontSize.Height + fontSep));
                    else
                        g.DrawString(secString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 6 * fontSize.Height + fontSep));

                    if (biasString.StartsWith("-"))
                        g.DrawString(biasString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + secondCol, flexChart.ChartArea.PlotArea.Location.Y + 7 * fontSize.Height + fontSep));
                    else
                        g.DrawString(biasString, drawFont, Brushes.Blue, new PointF(flexChart.ChartArea.PlotArea.Location.X + firstCol, flexChart.ChartArea.PlotArea.Location.Y + 7 * fontSize.Height + fontSep));
                    
                    // Returning here skips the base table.
                    return;
                }

                // Fallback for every case the custom layouts did not take, including an unchecked
                // or absent stat-table item.
                base.DrawStatTable(g);
            }
        }
        #endregion

    }
}
