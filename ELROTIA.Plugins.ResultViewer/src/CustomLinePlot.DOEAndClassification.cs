/*
 * Draws DOE, multiple-comparison, classification and residual results in a line chart, as one part
 * of the partial CustomLinePlot class. Each public SetMatrix method checks its input, stores the
 * matrices in fields, records plotType, rebuilds toolbars and fills the selector combo boxes.
 * Drawing then goes through CombineAndSetMatrix, which is either called directly or reached from
 * Vector_SelectedIndexChanged when a combo selection changes. Private methods such as
 * SetMultipleComparison, SetModelDistance and SetDiscriminationPower read the current combo
 * selections and the stored fields to build the series. On input it rejects, each public setter
 * clears the series and header and returns early.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Plugins.MatrixViewer;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using System.Windows.Forms;
using System.Drawing;
using XPeriment.Analyzis;
using XPeriment;
using System.Windows.Forms.Design;


namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomLinePlot : FlexLinePlot
    {
        /// <summary>
        /// Selects how the plot is built and which handlers act; Vector_SelectedIndexChanged, for
        /// example, branches on ModDistance and DOEyresVsExp. Members without an initializer number
        /// upward from None = 0, so None is also the value of an unassigned field of this type.
        /// </summary>
        public enum PlotType
        {
            None,
            Normal,
            RMSEP,
            ResExpTot,
            ResExpSamp,
            VarRes,
            SampRes,
            Leverage,
            HotellingT2,
            XYRMSEP,
            PLSRMSEP,
            LoadingWeights,
            SampResXY,
            VarResXY,
            SampVarResXY,
            PredAndMeasured,
            ResExpSampXY,
            MCRResiduals,
            PredWithDev,
            MCREstimated,
            PLSResExpSamp,
            MLRCoeffs,
            MLRResExpSamp,
            MLRVarResiduals,
            MLRSampleResiduals,
            PLSLoadings,
            ModDistance,
            ModDiscrimination,
            ProjScores,
            ProjResExpTot,
            ProjResExpSamp,
            RegCoEff,
            MLRPredAndMeasured,
            MLRBCoeffs,
            DOEAnalysis,
            PLSLoadingsWeights,
            PredInlier,
            DOEyresVsExp,
            MLRRegCoeffs,
            DOEPBCoeff,
            ResExpSampQRes,
            QResLim,
            /// <summary>
            /// The aliases below share numeric values with earlier members, so a comparison on
            /// plotType cannot tell ResidualsPerSample from VarResXY. A member added after them
            /// without an explicit value would take SampResXY plus one and collide with VarResXY,
            /// so new plot types belong above this point.
            /// </summary>
            DOEMulComp,
            // Names the PCR and PLS viewers set before SetMatrixResidualsXY, which sets the type from its last argument
            ResidualsPerSample = VarResXY, SingleXResidual = VarResXY, XResVariables = SampResXY, SingleYResidual = SampResXY,
            // and the DOE PLS viewer (ELROTIA.Plugins.ResultViewer.DOEPLS)
            VariableResiduals = VarResXY, SampleResiduals = SampResXY,
        }

        /// <summary>
        /// Plots one slice of matrixData against the positions 0, 1, 2 and so on, as a single blue
        /// series styled from plotProperties. When the third size is 0 it takes row
        /// cmbNavigate.SelectedIndex across all columns; otherwise it takes column 0 of layer
        /// cmbNavigate.SelectedIndex across all rows. With three columns and row 1 selected, the
        /// points are (0, m[1,0]), (1, m[1,1]) and (2, m[1,2]).
        /// </summary>
        private void SetMCRResiduals()
        {

            CreateMenuAndToolbars();
            AddLinePlotSpecifics();
            double hole = flexChart.ChartGroups[0].ChartData.Hole;
            flexChart.Header.Visible = false;
            (flexChart.ChartGroups[0].ChartData.SeriesList).Clear();
            ChartDataSeriesCollection cdSeriesCol = flexChart.ChartGroups[0].ChartData.SeriesList;
            long rowcount = matrixData.GetSize(0);
            long colCount = matrixData.GetSize(1);
            long layerCount = matrixData.GetSize(2);
            ColorMap colormap = new ColorMap();
            object dataElement = null;
            ChartDataSeries cdSeries = cdSeriesCol.AddNewSeries();
            cdSeries.SymbolStyle.Color = Color.Blue;
            cdSeries.SymbolStyle.Shape = plotProperties.symbolPattern;
            cdSeries.SymbolStyle.Size = plotProperties.symbolSize;
            cdSeries.LineStyle.Color = Color.Blue;
            cdSeries.LineStyle.Pattern = plotProperties.linePattern;
            cdSeries.LineStyle.Thickness = plotProperties.lineThickness;
            long[] vectorIndeces = null;
            // yArr1 is a field, so the values stay reachable after this method returns; resetting
            // it here keeps no entries from an earlier plot.
            yArr1 = null;
            if (layerCount == 0)
            {
                vectorIndeces = new long[colCount];
                yArr1 = new double[colCount];
                for (long i = 0; i < colCount; i++)
                {
                    vectorIndeces[i] = i;
                    dataElement = matrixData.GetElement(new long[] { cmbNavigate.SelectedIndex, i });
                    try { yArr1[i] = Convert.ToDouble(dataElement); }
                    catch { yArr1[i] = hole; }
                }

            }
            else
            {
                vectorIndeces = new long[rowcount];
                yArr1 = new double[rowcount];
                for (long i = 0; i < rowcount; i++)
                {
                    vectorIndeces[i] = i;
                    dataElement = matrixData.GetElement(new long[] { i, 0, cmbNavigate.SelectedIndex });
                    try { yArr1[i] = Convert.ToDouble(dataElement); }
                    catch { yArr1[i] = hole; }
                }


            }

            // X and Y come from arrays of equal length built in the same branch, so each value
            // keeps its index as its x position.
            cdSeries.X.CopyDataIn(vectorIndeces);
            cdSeries.Y.CopyDataIn(yArr1);
            cdSeries.LegendEntry = true;

            chartLoaded = false;

            // The numerical grid is refreshed only when that view is checked, so it shows the new
            // values rather than the previous plot's.
            if (this.strpNumerical.Checked)
                this.SetNumericalGridData();

            // Toolbox reset, normal mode and autoscale run only after the new series is in place.
            base.ResetToolbox();
            this.strpNormal.Checked = true;
            this.Mode_Normal();
            base.ResetToAutoScale();


        }

        /// <summary>
        /// Accepts only two matrices that are both 2-D; otherwise the series and header are cleared
        /// and the earlier fields are left as they were. The X and Y strips are shown with X
        /// checked, while the tot, cal, val, expl and residual strips are hidden before
        /// CombineAndSetMatrix runs.
        /// </summary>
        public void SetMatrixPCRLoadingWeights(IMatrix xLoadWgts, IMatrix yLoad)
        {
            if (xLoadWgts == null || xLoadWgts.GetDimensionCount() != 2 || yLoad == null || yLoad.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            xLoadWgtsMatrix = xLoadWgts;
            yLoadMatrix = yLoad;
            plotType = PlotType.LoadingWeights;
            CreateTotCalValXYExpResToolbar();
            xStrip.Visible = true;
            xStrip.Enabled = true;
            xStrip.Checked = true;
            yStrip.Visible = true;
            yStrip.Enabled = true;
            totStrip.Visible = false;
            calStrip.Visible = false;
            valStrip.Visible = false;
            explStrip.Visible = false;
            residualStrip.Visible = false;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Drops this control's references to each result matrix listed here before the base class
        /// terminates, so those plot types need a new setter call before they can draw again.
        /// </summary>
        public override void Terminate()
        {
            matrix1 = null;
            matrix2 = null;
            resXTotMatrix = null;
            resXCalMatrix = null;
            resXValMatrix = null;
            expXTotMatrix = null;
            expXCalMatrix = null;
            expXValMatrix = null;
            qResidualLimit = null;
            resYTotMatrix = null;
            resYCalMatrix = null;
            resYValMatrix = null;
            expYTotMatrix = null;
            expYCalMatrix = null;
            expYValMatrix = null;
            rmscCAL = null;
            rmscVal = null;
            yPredVal = null;
            yPredCal = null;
            yRaw = null;
            levMatrix = null;
            hotT2Matrix = null;
            hotLimMatrix = null;
            minMahaMatrix = null;
            inlierLimitMatrix = null;
            eixMatrix = null;
            fiyMatrix = null;
            studentResMatrix = null;
            xLoadWgtsMatrix = null;
            yLoadMatrix = null;
            yPredMatrix = null;
            yDevMatrix = null;
            predDiagnosis = null;
            regCoEffMatrix = null;
            resXTotProj = null;
            expXTotProj = null;
            resXCalSampProj = null;
            expXcalSampProj = null;
            estimatedMatrix = null;
            B0Matrix = null;
            base.Terminate();
        }

        /// <summary>
        /// Requires a 3-D matrix; VarHdrs supplies the effect names for cmbNavigate and the
        /// dimension-2 headers of the matrix fill cmbExtra. The design and both header arrays are
        /// kept in fields, and the first entry of each combo is selected before CombineAndSetMatrix
        /// and SetXAxisLabel run.
        /// </summary>
        public void SetMatrixDOEAnalysis(IMatrix mat, Object[] VarHdrs, Object[] headers1, Design design)
        {
            if (mat == null || mat.GetDimensionCount() != 3)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            des = design;
            plotType = PlotType.DOEAnalysis;
            matrixData = mat;
            hdrs1 = headers1;
            headers = VarHdrs;

            CreateTotCalValXYExpResToolbar();
            CreateNavigationToolbar();
            CreateExtraToolBar();

            xStrip.Visible = false;
            yStrip.Visible = false;
            totStrip.Visible = false;
            calStrip.Visible = false;
            valStrip.Visible = false;
            explStrip.Visible = false;
            residualStrip.Visible = false;
            // From the Clear below onward cmbExtra is used without a null check, so
            // CreateExtraToolBar must have created it.
            if (cmbExtra != null)
            {
                cmbExtra.Visible = true;
                cmbExtra.Enabled = true;
                cmbExtra.DropDownStyle = ComboBoxStyle.DropDownList;
                addToolbar.Items.Add(cmbExtra);
            }

            cmbNavigate.Items.Clear();
            // An effect is listed only if Anova.getEffectFromFactor returns at most two characters
            // for it, so a cmbNavigate index need not equal the effect's position in VarHdrs.
            for (int index = 0; index < VarHdrs.Length; index++)
            {
                string effect = Convert.ToString(VarHdrs[index]);
                string otherEff = Anova.getEffectFromFactor(effect);
                // skip the B0 effect
                if (effect != "B0" && otherEff.Length <= 2)
                    cmbNavigate.Items.Add(effect);
            }

            cmbExtra.Items.Clear();
            for (int i = 0; i < Convert.ToInt32(matrixData.GetSize(2)); i++)
            {
                // Null headers and a header that is the string.Empty instance itself are not
                // listed.
                object response = matrixData.GetHeader(2, 0, i);
                if (response != null && response != (object)string.Empty)
                    cmbExtra.Items.Add(response.ToString());
            }

            if (cmbNavigate.Items.Count > 0)
            {
                // The drop-down is widened to the widest effect name so long names are not cut off
                // in the list.
                cmbNavigate.DropDownWidth = GetDropdownWidth(cmbNavigate);
                cmbNavigate.SelectedIndex = 0;
            }
            if (cmbExtra.Items.Count > 0)
                cmbExtra.SelectedIndex = 0;

            flexChart.UseDoubleBuffer = false;
            flexChart.Refresh();
            CombineAndSetMatrix();
            SetXAxisLabel();
        }

        /// <summary>
        /// Returns the pixel width of the longest item text drawn in the combo's font, or 0 for an
        /// empty list. Convert.ToInt32 rounds to the nearest integer, so item widths of 41.3 and
        /// 87.6 give 88.
        /// </summary>
        private int GetDropdownWidth(RangeParserToolBox cmb)
        {
            float fMax = 0;
            for (int index = 0; index < cmb.Items.Count; index++)
            {
                SizeF sz =  this.CreateGraphics().MeasureString(cmb.Items[index].ToString(),cmb.Font);
                if (sz.Width > fMax)
                    fMax = Convert.ToSingle(sz.Width);
            }
            return Convert.ToInt32(fMax);
        }

        /// <summary>
        /// Keeps the group matrices, critical matrices and effect averages for
        /// SetMultipleComparison, which finds the matrix for each selection by internal name.
        /// cmbNavigate gets one "variable (effect)" entry per element of effects, read from
        /// varNames and effNames at the same index, so varNames needs at least as many entries as
        /// effects and combo positions map straight back into both lists. cmbExtra lists resNames
        /// in order, so its index is the response index into effectAvg.
        /// </summary>
        public void SetMatrixMulComparison(List<IMatrix> lstMatGroup,
            List<IMatrix> lstCritical, IMatrix effectAver, Object[] resNames,
            List<string> effects, List<string> variableNames)
        {
            // Only an empty group list is rejected; the other arguments are not checked.
            if (lstMatGroup.Count == 0)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            effNames = effects;
            varNames = variableNames;
            matList = lstMatGroup;
            effectAvg = effectAver;
            lstMatCrit = lstCritical;
            plotType = PlotType.DOEMulComp;

            CreateTotCalValXYExpResToolbar();
            CreateNavigationToolbar();
            CreateExtraToolBar();

            xStrip.Visible = false;
            yStrip.Visible = false;
            totStrip.Visible = false;
            calStrip.Visible = false;
            valStrip.Visible = false;
            explStrip.Visible = false;
            residualStrip.Visible = false;
            if (cmbExtra != null)
            {
                cmbExtra.Visible = true;
                cmbExtra.Enabled = true;
                cmbExtra.DropDownStyle = ComboBoxStyle.DropDownList;
                addToolbar.Items.Add(cmbExtra);
            }

            cmbNavigate.Items.Clear();
            for (int index = 0; index < effects.Count; index++)
            {
                string effect = varNames[index] + " (" + effNames[index] + ")";
                cmbNavigate.Items.Add(effect);
            }
            for (int i = 0; i < resNames.Length; i++)
            {
                cmbExtra.Items.Add(resNames[i].ToString());
            }

            if (cmbNavigate.Items.Count > 0)
                cmbNavigate.SelectedIndex = 0;
            if (cmbExtra.Items.Count > 0)
                cmbExtra.SelectedIndex = 0;

            flexChart.UseDoubleBuffer = false;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Moves a point so a box of size sz centred on it stays inside the left, top and right
        /// edges of the plot area; the bottom edge is not enforced. The int cast binds before the
        /// division, so a width of 21.8 gives a half-width of 10. With the plot area at X = 50, a
        /// point at X = 55 and a width of 20, 55 − 10 = 45 lies left of 50, so X becomes 60.
        /// </summary>
        protected Point AdjustPointPosition(Point pnt, SizeF sz)
        {
            if (flexChart.ChartArea.PlotArea.Location.X > pnt.X - sz.Width / 2)
            {
                pnt.X = flexChart.ChartArea.PlotArea.Location.X + (int)sz.Width / 2;
            }
            if (flexChart.ChartArea.PlotArea.Location.Y > pnt.Y - sz.Height / 2)
            {
                pnt.Y = flexChart.ChartArea.PlotArea.Location.Y + (int)sz.Height / 2;
            }
            if (flexChart.ChartArea.PlotArea.Location.X + flexChart.ChartArea.PlotArea.Size.Width < pnt.X + sz.Width / 2)
            {
                pnt.X = flexChart.ChartArea.PlotArea.Location.X +
                    flexChart.ChartArea.PlotArea.Size.Width - (int)sz.Width / 2;
            }
            return pnt;

        }

        /// <summary>
        /// Draws the comparison for the effect chosen in cmbNavigate and the response chosen in
        /// cmbExtra, and does nothing until both have a selection.
        /// </summary>
        private void SetMultipleComparison()
        {
            if (cmbNavigate.SelectedIndex == -1 || cmbExtra.SelectedIndex == -1)
                return;
            string effPlottedNumeric = effNames[cmbNavigate.SelectedIndex];

            string resNamePlottedString = cmbExtra.SelectedItem.ToString();
            // Matrices are matched on the text after the first underscore of their internal name,
            // up to any second underscore. For effect "A" and response "Yield" the key is
            // "AYieldgroup", which matches an internal name such as "2_AYieldgroup". Each internal
            // name must contain an underscore, and if none matches, matrixData keeps its previous
            // matrix.
            string strHash = effPlottedNumeric + resNamePlottedString + "group";

            for (int j = 0; j < matList.Count; j++)
            {
                string strHashTemp = matList[j].GetInternalName();
                string[] arrStrHash = strHashTemp.Split('_');
                if (arrStrHash[1] == strHash)
                {
                    matrixData = matList[j];
                    break;
                }
            }

            // The critical matrix is found the same way with the "critical" suffix; without a
            // match critMatrix keeps its earlier value.
            strHash = effPlottedNumeric + resNamePlottedString + "critical";

            for (int j = 0; j < lstMatCrit.Count; j++)
            {
                string strHashTemp = lstMatCrit[j].GetInternalName();
                string[] arrStrHash = strHashTemp.Split('_');
                if (arrStrHash[1] == strHash)
                {
                    critMatrix = lstMatCrit[j];
                    break;
                }
            }

            CreateMenuAndToolbars();
            AddLinePlotSpecifics();
            double hole = flexChart.ChartGroups[0].ChartData.Hole;
            (flexChart.ChartGroups[0].ChartData.SeriesList).Clear();
            // Dimension 1 is walked as the group index and dimension 0 as the level index; a cell
            // equal to 1 places that level in that group.
            int rowcount = Convert.ToInt32(matrixData.GetSize(1));
            int colCount = Convert.ToInt32(matrixData.GetSize(0));
            ColorMap colormap = new ColorMap();
            Dictionary<int, int> dFactor = new Dictionary<int, int>();
            // The first character of the group matrix's internal name is compared with the
            // dimension-0 headers of effectAvg to choose the row of averages; if no header equals
            // it, row 0 is used.
            string sEffect = matrixData.GetInternalName().Substring(0, 1);

            int avgLevel = Convert.ToInt32(effectAvg.GetSize(0));
            int avgExpType = Convert.ToInt32(effectAvg.GetSize(0));

            int avgLevelIndex = 0;
            for (int index = 0; index < avgLevel; index++)
            {
                if (sEffect == effectAvg.GetHeader(0, 0, index).ToString())
                {
                    avgLevelIndex = index;
                    break;
                }
            }
            double criticalDist = 0;
            lstXValues = new List<double>();
            lstYValues = new List<double>();
            int groupIndex = 0;
            lstHdrs.Clear();
            // Each cell equal to 1 adds a point at x = group index, with y from effectAvg at the
            // chosen row, that level and the response index. If levels 0 and 1 have 1 in group 0
            // and level 2 has 1 in group 1, the points are (0, y0), (0, y1) and (1, y2). A point's
            // label is the level's header or, without one, the count of labels so far plus one.
            for (int i = 0; i < rowcount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    double rowValue = Convert.ToDouble(matrixData.GetElement(new long[] { j, i }));
                    if (rowValue == 1)
                    {
                        lstXValues.Add(groupIndex);
                        double yValue =
                            Convert.ToDouble(effectAvg.GetElement(
                            new long[] { avgLevelIndex, j, cmbExtra.SelectedIndex }));
                        lstYValues.Add(yValue);
                        // The critical distance is read only when a point is added, so with no
                        // cell equal to 1 the axis text shows 0.00000.
                        criticalDist = Convert.ToDouble(critMatrix.GetElement(new long[] { 0, 0 }));
                        object header = matrixData.GetHeader(0, 0, j);
                        if (header != null)
                            lstHdrs.Add(header.ToString());
                        else
                            lstHdrs.Add(Convert.ToString(lstHdrs.Count + 1));
                    }

                }
                groupIndex++;
            }

            // Points are red dots with no connecting line; DrawMulHiLowLine adds the interval bars
            // as shapes after the series is in place.
            flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.XYPlot;
            dataSeries = null;
            dataSeries = new ChartDataSeries();
            dataSeries.LineStyle.Pattern = LinePatternEnum.None;
            dataSeries.SymbolStyle.Shape = SymbolShapeEnum.Dot;
            dataSeries.SymbolStyle.Color = Color.Red;
            dataSeries.X.CopyDataIn(lstXValues.ToArray());
            dataSeries.Y.CopyDataIn(lstYValues.ToArray());
            string effNum = varNames[cmbNavigate.SelectedIndex] + " (" +
                effNames[cmbNavigate.SelectedIndex] + ")";
            SetPlotTitle("Multiple comparion plot for levels of " + effNum +
                " on response " + resNamePlottedString);
            SetXAxisText("Groups (critical distance = " + criticalDist.ToString("N5") + ")");
            SetYAxisText("Y");
            flexChart.ChartGroups[0].ChartData.SeriesList.Add(dataSeries);
            // code to draw min max lines        
            DrawMulHiLowLine();
            SetXAxisLabel();
            base.ResetToAutoScale();
        }

        /// <summary>
        /// Draws a bar of ±half the critical distance around each point in lstYValues at its group
        /// position from lstXValues: a vertical line from y − c/2 to y + c/2 plus two horizontal
        /// ticks 0.1 wide. With c = 0.8 and y = 2.0 in group 1, the bar runs from 1.6 to 2.4 with
        /// ticks from x = 0.95 to 1.05. Earlier shapes are cleared first unless critMatrix is null.
        /// </summary>
        private void DrawMulHiLowLine()
        {
            if (critMatrix == null)
                return;
            shp.ClearShapes();
            double temp1xMin = Double.MaxValue;
            double temp1xMax = Double.MinValue;
            int rowcount = lstYValues.Count;
            double critValue = Convert.ToDouble(critMatrix.GetElement(new long[] { 0, 0 }));
            // Double.CompareTo treats NaN as equal to NaN, so this is true exactly when the
            // critical value is NaN; then no bars are drawn, though the old shapes were already
            // cleared.
            if (critValue.CompareTo(Double.NaN) == 0)
                return;
            critValue *= 0.5;
            double diff = 0.05;
            for (int i = 0; i < rowcount; i++)
            {
                double yMinusConf = -critValue;
                double yPlusConf = critValue;
                int index = Convert.ToInt32(lstXValues[i]);
                yMinusConf += lstYValues[i];
                yPlusConf += lstYValues[i];

                double xAxisRes1 = Math.Abs(flexChart.ChartArea.AxisX.Max);
                double xAxisRes2 = Math.Abs(flexChart.ChartArea.AxisX.Min);

                xMin = index - diff;
                xMax = index + diff;

                // yMin and yMax start at the first interval and widen to the lowest lower end and
                // highest upper end over all points; with no points they keep their previous
                // values.
                if (i == 0)
                {
                    yMin = yMinusConf;
                    yMax = yPlusConf;
                    temp1xMin = xMin;
                    temp1xMax = xMax;

                }
                if (yMinusConf < yMin)
                    yMin = yMinusConf;

                if (yPlusConf > yMax)
                    yMax = yPlusConf;

                if (temp1xMin < xMin)
                    xMin = temp1xMin;
                if (temp1xMax > xMax)
                    xMax = temp1xMax;

                shp.AddLine(
                    (float)(index - diff), (float)yMinusConf, (float)(index + diff), (float)yMinusConf,
                    System.Drawing.Pens.Blue, true);
                shp.AddLine(
                    (float)(index - diff), (float)yPlusConf, (float)(index + diff), (float)yPlusConf,
                    System.Drawing.Pens.Blue, true);
                shp.AddLine(
                    (float)(index), (float)yMinusConf, (float)(index), (float)yPlusConf,
                    System.Drawing.Pens.Blue, true);
            }
        }

        /// <summary>
        /// matrixData is replaced before the null check, so a null argument also clears the stored
        /// matrix. cmbVector1 lists the dimension-2 headers; selecting the first raises
        /// Vector_SelectedIndexChanged, where cmbVector2 is empty and unselected, so the plot is
        /// drawn by SetResidualVSExpDOE.
        /// </summary>
        public void SetMatrixDOEResVSExp(IMatrix diagnostics)
        {
            matrixData = diagnostics;
            if (matrixData == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            plotType = PlotType.DOEyresVsExp;
            this.CreateClassificationToolbar();
            flexChart.UseDoubleBuffer = false;

            cmbVector1.Items.Clear();
            cmbVector2.Items.Clear();
            cmbVector2.Visible = false;
            cmbSignificance.Visible = false;
            classToolbar.Visible = true;
            Object[] headers = matrixData.GetHeaders(2, 0);

            for (int index = 0; index < headers.Length; index++)
            {
                cmbVector1.Items.Add(headers[index]);
            }
            if (cmbVector1.Items.Count > 0)
                cmbVector1.SelectedIndex = 0;

            SetXAxisLabel();
        }

        /// <summary>
        /// Builds a new grip-less strip holding the significance combo and two vector combos, in
        /// that order, replacing the strip and combos held before. All three are drop-down lists of
        /// size 20 × 20; their focus, mouse and drop-down events keep cmbFocused current, and
        /// selection changes of the vector combos go to Vector_SelectedIndexChanged. The strip is
        /// not placed in any container here.
        /// </summary>
        private void CreateClassificationToolbar()
        {
            classToolbar = new ToolStrip();
            classToolbar.GripStyle = ToolStripGripStyle.Hidden;

            this.cmbSignificance = new ToolStripComboBox();
            this.cmbSignificance.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbSignificance.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSignificance.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbSignificance.Size = new Size(20, 20);
            this.cmbSignificance.MouseEnter += new EventHandler(cmbSignificance_MouseEnter);
            this.cmbSignificance.MouseLeave += new EventHandler(cmbSignificance_MouseLeave);
            this.cmbSignificance.SelectedIndexChanged += new EventHandler(cmbSignificance_SelectedIndexChanged);
            cmbSignificance.DropDown += new EventHandler(cmbSignificance_DropDown);
            cmbSignificance.DropDownClosed += new EventHandler(cmbSignificance_DropDownClosed);
            cmbSignificance.Enter += new EventHandler(cmbSignificance_Enter);
            cmbSignificance.Leave += new EventHandler(cmbSignificance_Leave);
            classToolbar.Items.Add(cmbSignificance);
            this.cmbVector1 = new ToolStripComboBox();
            this.cmbVector1.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbVector1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbVector1.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbVector1.Size = new Size(20, 20);
            this.cmbVector1.MouseEnter += new EventHandler(Vector_MouseEnter);
            this.cmbVector1.MouseLeave += new EventHandler(Vector_MouseLeave);
            this.cmbVector1.SelectedIndexChanged += new EventHandler(Vector_SelectedIndexChanged);
            cmbVector1.DropDown += new EventHandler(Vector_DropDown);
            cmbVector1.DropDownClosed += new EventHandler(Vector_DropDownClosed);
            cmbVector1.Enter += new EventHandler(Vector_Enter);
            cmbVector1.Leave += new EventHandler(Vector_Leave);
            classToolbar.Items.Add(cmbVector1);
            this.cmbVector2 = new ToolStripComboBox();
            this.cmbVector2.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbVector2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbVector2.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbVector2.Size = new Size(20, 20);
            this.cmbVector2.MouseEnter += new EventHandler(Vector_MouseEnter);
            this.cmbVector2.MouseLeave += new EventHandler(Vector_MouseLeave);
            this.cmbVector2.SelectedIndexChanged += new EventHandler(Vector_SelectedIndexChanged);
            cmbVector2.DropDown += new EventHandler(Vector_DropDown);
            cmbVector2.DropDownClosed += new EventHandler(Vector_DropDownClosed);
            cmbVector2.Enter += new EventHandler(Vector_Enter);
            cmbVector2.Leave += new EventHandler(Vector_Leave);
            classToolbar.Items.Add(cmbVector2);


        }

        /// <summary>
        /// A change of significance selection does not alter the plot.
        /// </summary>
        private void cmbSignificance_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// cmbFocused is set true on enter, mouse enter and drop-down, and false on leave and mouse
        /// leave.
        /// </summary>
        private void cmbSignificance_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// Keyboard focus returns to the chart once the list closes, while the flag is left true.
        /// </summary>
        private void cmbSignificance_DropDownClosed(object sender, EventArgs e)
        {
            flexChart.Focus();
            cmbFocused = true;
        }

        private void cmbSignificance_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbSignificance_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbSignificance_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbSignificance_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// For ModDistance any change redraws. Otherwise CombineAndSetMatrix runs only once both
        /// combos have a selection, which in SetMatrixDiscriminationPower first happens when
        /// cmbVector2 is set after cmbVector1. With cmbVector2 unselected, a DOEyresVsExp plot is
        /// drawn by SetResidualVSExpDOE instead.
        /// </summary>
        private void Vector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (plotType == PlotType.ModDistance)
            {
                CombineAndSetMatrix();
            }
            else if (cmbVector1.SelectedIndex != -1 && cmbVector2.SelectedIndex != -1)
            {
                CombineAndSetMatrix();
            }
            else if (plotType == PlotType.DOEyresVsExp)
                SetResidualVSExpDOE();
        }

        /// <summary>
        /// The vector combos keep cmbFocused in the same way as the significance combo.
        /// </summary>
        private void Vector_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void Vector_DropDownClosed(object sender, EventArgs e)
        {
            flexChart.Focus();
            cmbFocused = true;
        }

        private void Vector_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void Vector_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void Vector_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void Vector_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// Any modType other than 0 gets the modeling-power axis text in SetModelDistance. Models
        /// are listed before the matrix is checked, so the combo is filled even when a null or
        /// non-2-D matrix clears the chart. With a valid matrix and at least one model, selecting
        /// the first raises Vector_SelectedIndexChanged, which redraws through CombineAndSetMatrix
        /// because plotType is already ModDistance.
        /// </summary>
        public void SetMatrixModDistance(IMatrix mod, string[] models, int mType)
        {
            // modType:
            // 0 = Model distance for single samples.
            // 1 = Modeling power for X-variables.
            modType = mType;
            ModDistance = mod;
            plotType = PlotType.ModDistance;
            CreateMenuAndToolbars();
            this.CreateClassificationToolbar();
            cmbVector1.Items.Clear();
            cmbVector2.Items.Clear();
            cmbVector2.Visible = false;
            cmbSignificance.Visible = false;
            classToolbar.Visible = true;
            for (int index = 0; index < models.Length; index++)
            {
                cmbVector1.Items.Add(models[index]);
            }

            if (ModDistance == null ||
                ModDistance.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            matrixData = ModDistance;
            if (cmbVector1.Items.Count > 0)
                cmbVector1.SelectedIndex = 0;
        }

        /// <summary>
        /// Passes the chosen model's 1-based position as the row selection of a MatrixTransWrapper,
        /// so the second entry in cmbVector1 gives "2", then plots the wrapped matrix through
        /// SetMatrix and labels the axes by modType.
        /// </summary>
        private void SetModelDistance()
        {
            IMatrix mat = new MatrixTransWrapper(ModDistance, (cmbVector1.SelectedIndex + 1).ToString(), null);
            SetMatrix(mat);

            if (modType == 0)
            {
                this.SetYAxisText("Model Distance (" + cmbVector1.SelectedItem.ToString() + ")");
                this.SetXAxisText("Models ");
            }
            else
            {
                this.SetYAxisText("Modeling power (" + cmbVector1.SelectedItem.ToString() + ")");
                this.SetXAxisText("X-variables");
            }
            base.ResetToAutoScale();
        }

        /// <summary>
        /// Both combos list every model so two can be compared; unlike SetMatrixModDistance, only
        /// null is rejected, not the dimension count. models must not be empty when mod is set,
        /// since index 0 is selected without a check. The first two models are selected, or the
        /// first in both combos when there is only one, and setting cmbVector2 is what triggers the
        /// draw.
        /// </summary>
        public void SetMatrixDiscriminationPower(IMatrix mod, string[] models)
        {
            ModDistance = mod;
            plotType = PlotType.ModDiscrimination;
            CreateMenuAndToolbars();
            this.CreateClassificationToolbar();
            AddLinePlotSpecifics();


            cmbVector1.Items.Clear();
            cmbVector2.Items.Clear();
            cmbSignificance.Visible = false;
            classToolbar.Visible = true;
            for (int index = 0; index < models.Length; index++)
            {
                cmbVector1.Items.Add(models[index]);
                cmbVector2.Items.Add(models[index]);
            }

            if (ModDistance == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            matrixData = ModDistance;
            cmbVector1.SelectedIndex = 0;
            if (cmbVector2.Items.Count > 1)
                cmbVector2.SelectedIndex = 1;
            else cmbVector2.SelectedIndex = 0;


        }

        /// <summary>
        /// Clears earlier series, sets the rowCount and colCount fields from the first two sizes of
        /// ModDistance and builds the chart with CreateFirstSeries. The y-axis text names both
        /// chosen models, for example "Discrimination Power (M1 vs. M2)".
        /// </summary>
        private void SetDiscriminationPower()
        {
            matrixData = ModDistance;
            flexChart.Header.Visible = false;
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            cdSeriesCol = flexChart.ChartGroups[0].ChartData.SeriesList;
            rowCount = matrixData.GetSize(0);
            colCount = matrixData.GetSize(1);
            CreateFirstSeries(matrixData);
            chartLoaded = false;
            SetXAxisText("X-variables");
            SetYAxisText("Discrimination Power (" + cmbVector1.SelectedItem.ToString()
                + " vs. " + cmbVector2.SelectedItem.ToString() + ")");
            SetXAxisLabel();
            base.ResetToAutoScale();
            if (strpNumerical.Checked)
                this.SetNumericalGridData();
        }
    }

    /// <summary>
    /// Wraps a matrix through MatrixTransWrapper but reports one fixed string as its only column
    /// header. GetHeaders for dimension 1 returns a one-element array whatever headerindex is
    /// asked; GetHeader returns the string only for element 0 of header index 0, and every other
    /// request goes to the base wrapper.
    /// </summary>
    public class MatrixWrapperHelper : MatrixTransWrapper
    {
        /// <summary>
        /// Starts empty and is set from colStr by each constructor.
        /// </summary>
        private string colHeader = string.Empty;

        /// <summary>
        /// This overload also passes layerIndex to the base wrapper; the other leaves the layer
        /// choice to the base constructor.
        /// </summary>
        public MatrixWrapperHelper(string colStr, IMatrix mat, string rowSel, string colSel, long layerIndex)
            : base(mat, rowSel, colSel, layerIndex)
        {
            colHeader = colStr;
        }


        public MatrixWrapperHelper(string colStr, IMatrix mat, string rowSel, string colSel)
            : base(mat, rowSel, colSel)
        {
            colHeader = colStr;
        }

        public override object[] GetHeaders(int dim, int headerindex)
        {
            if (dim == 1)
                return new object[] { colHeader };
            return base.GetHeaders(dim, headerindex);
        }

        public override object GetHeader(int dim, int headerIndex, int elementIndex)
        {
            if (dim == 1 && headerIndex == 0 && elementIndex == 0)
                return colHeader;
      
            return base.GetHeader(dim, headerIndex, elementIndex);
        }
    }
}
