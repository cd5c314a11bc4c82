/*
 * Supplies the chart data for several regression result views: residuals, explained variance,
 * RMSEP, and predicted against measured values. Each public SetMatrix method first checks that its
 * matrices are present and have the expected number of dimensions. If they do not, it clears the
 * series and header of chart group 0 and returns. Otherwise it stores the matrices in fields and
 * sets plotType. It then builds the toolbars and sets which toggle buttons are visible, enabled
 * and checked, fills the navigation combos, and calls CombineAndSetMatrix last. The private
 * builders read plotType, the checked buttons and the combo indices to choose which matrix slice
 * becomes the drawn series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using C1.Win.C1Input;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;
using C1.Win.C1Chart3D;
using SymbolShapeEnum = C1.Win.C1Chart.SymbolShapeEnum;

using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

using System.Xml.Serialization;
using XPeriment;


namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomLinePlot : FlexLinePlot
    {
        /// <summary>
        /// Holds the series list of chart group 0. SetMLRVarResiduals assigns it right after
        /// clearing the list, and CreateFirstSeries adds its series to it, so it must be set before
        /// CreateFirstSeries runs.
        /// </summary>
        private ChartDataSeriesCollection cdSeriesCol;
        private ChartDataSeries dataSeries;
        /// <summary>
        /// Number of points in the series. SetMLRVarResiduals sets this and colCount from the
        /// matrix sizes, swapping them by plot type, and CreateFirstSeries uses their product to
        /// decide whether symbols are drawn.
        /// </summary>
        private long rowCount;
        private long colCount;
        private object y;
        /// <summary>
        /// Y values of the series that CreateFirstSeries built most recently. It is reallocated at
        /// rowCount length on every call.
        /// </summary>
        private double[] yArr1;
        private double[] yArr2;
        private double[] yArr3;
        private IMatrix loadWeights;
        private IMatrix yLoadings;
        private bool showPValueLines;
        private VirtualMatrix activeMat;
        /// <summary>
        /// Chooses how CreateFirstSeries indexes the matrix and which dimension SetMLRVarResiduals
        /// counts as points. Each public setter assigns it.
        /// </summary>
        public PlotType plotType;
        /// <summary>
        /// In the code here, only SetMatrixPLSResVarRMSEP sets this, to true.
        /// </summary>
        private bool RangeMode;
        private double hlMin;
        private double hlMax;
        /// <summary>
        /// The seven toggle buttons exist only after CreateTotCalValXYExpResToolbar has run. Every
        /// setter that changes them calls that method first.
        /// </summary>
        private ToolStripButton residualStrip;
        private ToolStripButton explStrip;
        private ToolStripButton totStrip;
        private ToolStripButton xStrip;
        private ToolStripButton yStrip;
        private ToolStripButton calStrip;
        private ToolStripButton valStrip;
        /// <summary>
        /// Some setters check this for null before hiding it. Others use it directly after
        /// CreateNavigationToolbar.
        /// </summary>
        private ToolStripComboBox cmbExtra;
        private ToolStrip addToolbar;
        private ToolStrip navToolbar;
        private List<int> markSigList;
        /// <summary>
        /// Second matrix stored alongside matrixData before CombineAndSetMatrix is called, such as
        /// validation next to calibration, or studentized next to plain residuals.
        /// </summary>
        private IMatrix matrix1;
        private IMatrix matrix2;
        /// <summary>
        /// Residual and explained matrices for the total, calibration and validation sets, X first,
        /// then Y. SetMatrixPLSResVarRMSEP fills all twelve and then replaces five of the Y ones
        /// with MatrixTransWrapper instances.
        /// </summary>
        private IMatrix resXTotMatrix;
        private IMatrix resXCalMatrix;
        private IMatrix resXValMatrix;
        private IMatrix expXTotMatrix;
        private IMatrix expXCalMatrix;
        private IMatrix expXValMatrix;
        private IMatrix qResidualMatrix;
        private IMatrix qResidualLimit;
        private IMatrix resYTotMatrix;
        private IMatrix resYCalMatrix;
        private IMatrix resYValMatrix;
        private IMatrix expYTotMatrix;
        private IMatrix expYCalMatrix;
        private IMatrix expYValMatrix;
        /// <summary>
        /// RMSEP matrices for calibration and validation, set by SetMatrixPLSRMSEP.
        /// </summary>
        private IMatrix rmscCAL;
        private IMatrix rmscVal;
        private IMatrix yPredVal;
        private IMatrix yPredCal;
        private IMatrix yRaw;
        private IMatrix levMatrix;
        private IMatrix hotT2Matrix;
        private IMatrix hotLimMatrix;
        private IMatrix minMahaMatrix;
        private IMatrix inlierLimitMatrix;
        /// <summary>
        /// X-residuals as a 3-D matrix, set by SetMatrixResidualsXY.
        /// </summary>
        private IMatrix eixMatrix;
        /// <summary>
        /// Y-residuals, drawn when residualStrip is checked.
        /// </summary>
        private IMatrix fiyMatrix;
        /// <summary>
        /// Studentized residuals, drawn when explStrip is checked in the MLR residual views.
        /// </summary>
        private IMatrix studentResMatrix;
        private IMatrix xLoadWgtsMatrix;
        private IMatrix yLoadMatrix;
        private IMatrix yPredMatrix;
        private IMatrix yDevMatrix;
        private IMatrix predDiagnosis;
        private IMatrix regCoEffMatrix;
        private IMatrix resXTotProj;
        private IMatrix expXTotProj;
        private IMatrix resXCalSampProj;
        private IMatrix expXcalSampProj;
        private IMatrix estimatedMatrix;
        private IMatrix B0Matrix;
        private int mcrType;
        private bool customRange;
        private Dictionary<string, string> dicConfig;
        private int mlrRegType;
        private List<int> activeList;
        private object[] headers;
        private int cenCount;
        private object[] hdrs1;
        private Design des;
        private List<IMatrix> matList;
        private IMatrix critMatrix;
        private List<double> lstYValues;
        private List<double> lstXValues;
        private IMatrix effectAvg;
        private double xMin;
        private double xMax;
        private List<IMatrix> lstMatCrit;
        private List<string> varNames;
        private List<string> effNames;
        protected ToolStripComboBox cmbSignificance;
        protected ToolStripComboBox cmbVector1;
        protected ToolStripComboBox cmbVector2;
        private ToolStrip classToolbar;
        private IMatrix ModDistance;
        private int modType;
        private bool firstPaint = true;
        private List<string> lstHdrs = new List<string>();
        private string gridFormat;
        private string b0Str;
        private string xAxisB0Label;

        /// <summary>
        /// Calibration and validation matrices must both be 2-D. The calibration matrix becomes
        /// matrixData and the validation matrix becomes matrix1. Unlike the residual setters, this
        /// one does not call CreateMenuAndToolbars or CreateNavigationToolbar.
        /// </summary>
        public void SetMatrixMLRResExpSamp(IMatrix resCal, IMatrix resVal)
        {
            // A null or non-2-D argument clears the chart and header and returns early. The stored
            // fields keep their earlier matrices.
            if (resCal == null || resCal.GetDimensionCount() != 2 || resVal == null || resVal.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            resYCalMatrix = resCal;  //resYCalMatrix is the residual in Y calibration result - residual x explained
            resYValMatrix = resVal;

            matrixData = resYCalMatrix;
            matrix1 = resYValMatrix;

            plotType = PlotType.MLRResExpSamp;
            // The toolbar is built here because the lines that follow change its buttons, which
            // are null until then.
            CreateTotCalValXYExpResToolbar();
            xStrip.Visible = false;
            yStrip.Visible = false;
            explStrip.Visible = false;
            residualStrip.Visible = false;
            if (cmbExtra != null) cmbExtra.Visible = false;
            // With Total unchecked and disabled, the calibration and validation buttons are the
            // only choice left.
            totStrip.Checked = false;
            totStrip.Enabled = false;
     

            // Called only after every field and button above is set, so it sees the final state.
            CombineAndSetMatrix();
        }


        /// <summary>
        /// Builds a new VirtualMatrix from the calibration matrix, the validation matrix or both,
        /// each wrapped in MatrixTransWrapper with "1". Which ones go in depends on calStrip and
        /// valStrip. If calStrip is unchecked, validation is used whatever the state of valStrip,
        /// so validation is shown even when neither button is checked. For example, calibration on
        /// and validation off adds only the calibration wrapper, under the calibration name.
        /// </summary>
        private void SetMLRResSamp()//the opposite is MLRVarResiduals
        {
            // A fresh instance each call, so wrappers from an earlier selection are not kept.
            activeMat = new VirtualMatrix();
            if (calStrip.Checked && valStrip.Checked)
            {
                IMatrix wrapper = new MatrixTransWrapper(resYCalMatrix, "1");
                activeMat.AddMatrix(wrapper);

                IMatrix wrapper1 = new MatrixTransWrapper(resYValMatrix, "1");
                activeMat.SetName("Explained Sample Variance");
                activeMat.AddMatrix(wrapper1);
            }
            else if (calStrip.Checked)
            {
                IMatrix wrapper = new MatrixTransWrapper(resYCalMatrix, "1");
                activeMat.SetName("Explained Sample Calibration Variance");
                activeMat.AddMatrix(wrapper);
            }
            else
            {
                IMatrix wrapper = new MatrixTransWrapper(resYValMatrix, "1");
                activeMat.SetName("Explained Sample Validation Variance");
                activeMat.AddMatrix(wrapper);
            }
            // The new data goes to the base plot and the axes return to auto scale, so the range
            // of the previous selection does not clip it.
            base.SetMatrix(activeMat);
            base.ResetToAutoScale();
        }

        /// <summary>
        /// Both matrices must be 2-D. The navigation combo picks a column, and each row becomes one
        /// point. Here plotType is assigned before CreateMenuAndToolbars runs.
        /// </summary>
        public void SetMatrixMLRVarResiduals(IMatrix fiy, IMatrix studentRes)
        {
            if (fiy == null || fiy.GetDimensionCount() != 2 || studentRes == null || studentRes.GetDimensionCount() != 2) 
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            fiyMatrix = fiy;
            studentResMatrix = studentRes;
            matrixData = fiyMatrix;

            matrix1 = studentResMatrix;  // it might be too big when sample is big!
            
         
            plotType = PlotType.MLRVarResiduals;
            CreateMenuAndToolbars();
            CreateTotCalValXYExpResToolbar();
            AddLinePlotSpecifics(); // here is to add the significance level which is not applicable to what we need.
            xStrip.Visible = false; //initially x-residual is invisible (can be set to visible especial for box ploy.
            yStrip.Visible = false; // same as above.
            // In this view explStrip and residualStrip switch between studentized residuals and
            // Y-residuals. Cal and val are hidden because they have no meaning here.
            explStrip.Visible = true;
            residualStrip.Visible = true;

            calStrip.Visible = false;
            valStrip.Visible = false;

            explStrip.Image = FlexPlotResources.sr_24;
            explStrip.ToolTipText = "Studentized Residuals";

            residualStrip.Image = FlexPlotResources.yr_24;
            residualStrip.ToolTipText = "Y-Residuals";


            explStrip.Checked = false;
            // Y-residuals start checked, so the first drawing uses fiyMatrix.
            residualStrip.Checked = true;

            CreateNavigationToolbar();
            if (cmbExtra != null) cmbExtra.Visible = false;

            // Headers come from dimension 1 because CreateFirstSeries uses the selected index as
            // the column. For example, a 50×3 fiy with column 2 selected gives the points (j,
            // fiy[j,2]) for j from 0 to 49.
            FillComboWithHeaders(fiyMatrix, cmbNavigate, 1);

            // Selecting the first item before CombineAndSetMatrix gives CreateFirstSeries a valid
            // index. If there are no headers, SelectedIndex stays -1.
            if (cmbNavigate.Items.Count > 0) cmbNavigate.SelectedIndex = 0;

            totStrip.Checked = false;
            totStrip.Enabled = false;
       

            CombineAndSetMatrix();
            SetXAxisLabel();
           
        }

        /// <summary>
        /// Mirror of SetMatrixMLRVarResiduals: the combo picks a row, and each column becomes a
        /// point. Here plotType is set only after CreateMenuAndToolbars and AddLinePlotSpecifics
        /// have run.
        /// </summary>
        public void SetMatrixMLRSampleResiduals(IMatrix fiy, IMatrix studentRes)
        {
            if (fiy == null || fiy.GetDimensionCount() != 2 || studentRes == null || studentRes.GetDimensionCount() != 2) 
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            fiyMatrix = fiy;
            studentResMatrix = studentRes;
            matrixData = fiyMatrix;

            matrix1 = studentResMatrix;  // it might be too big when sample is big!
            CreateMenuAndToolbars();
            AddLinePlotSpecifics(); // here is to add the significance level which is not applicable to what we need.
            plotType = PlotType.MLRSampleResiduals;
            CreateTotCalValXYExpResToolbar();
            xStrip.Visible = false; //initially x-residual is invisible (can be set to visible especial for box ploy.
            yStrip.Visible = false; // same as above.
            explStrip.Visible = true;
            residualStrip.Visible = true;

            calStrip.Visible = false;
            valStrip.Visible = false;

            explStrip.Image = FlexPlotResources.sr_24;
            explStrip.ToolTipText = "Studentized Residuals";

            residualStrip.Image = FlexPlotResources.yr_24;
            residualStrip.ToolTipText = "Y-Residuals";


            explStrip.Checked = false;
            residualStrip.Checked = true;

            CreateNavigationToolbar();
            if (cmbExtra != null) cmbExtra.Visible = false;

            // Dimension 0 headers, to match the [selected, j] indexing. For example, a 50×3 fiy
            // with row 4 selected gives three points, fiy[4,0] to fiy[4,2].
            FillComboWithHeaders(fiyMatrix, cmbNavigate, 0);

            if (cmbNavigate.Items.Count > 0) cmbNavigate.SelectedIndex = 0;

            totStrip.Checked = false;
            totStrip.Enabled = false;
       

            CombineAndSetMatrix();
            SetXAxisLabel();
        }


        /// <summary>
        /// X-residuals, Y-residuals and studentized Y-residuals, each samples x variables x
        /// components. type 1 draws one variable across the samples (VarResXY), 0 one sample
        /// across the variables (SampResXY); the X/Y and residual/studentized buttons pick the matrix.
        /// </summary>
        public void SetMatrixResidualsXY(IMatrix eix, IMatrix fiy, IMatrix studentRes, int type)
        {
            // Only eix has its dimension count checked. fiy and studentRes are only required to be
            // non-null.
            if (eix == null || eix.GetDimensionCount() != 3 || fiy == null || studentRes == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            eixMatrix = eix;
            fiyMatrix = fiy;
            studentResMatrix = studentRes;
            matrixData = eixMatrix;
            // A type of 1 gives VarResXY. Any other value, not only 0, gives SampResXY.
            plotType = type == 1 ? PlotType.VarResXY : PlotType.SampResXY;
            CreateMenuAndToolbars();
            AddLinePlotSpecifics();
            CreateTotCalValXYExpResToolbar();
            // The total, calibration and validation buttons are hidden, and X and Y are enabled so
            // the user can switch between X- and Y-residuals.
            totStrip.Visible = false;
            calStrip.Visible = false;
            valStrip.Visible = false;
            xStrip.Enabled = true;
            yStrip.Enabled = true;
            // Studentized or plain residuals are a choice for Y only; yStrip_Click shows them.
            explStrip.Visible = false;
            residualStrip.Visible = false;
            explStrip.ToolTipText = "Studentized Residuals";
            residualStrip.ToolTipText = "Y-Residuals";

            CreateNavigationToolbar();
            // cmbNavigate lists the headers of dimension 2. cmbExtra lists dimension 1 for type 1
            // and dimension 0 otherwise, so it selects the variable or the sample to trace.
            FillComboWithHeaders(eixMatrix, cmbNavigate, 2);
            FillComboWithHeaders(eixMatrix, cmbExtra, type == 1 ? 1 : 0);
            if (cmbNavigate.Items.Count > 0) cmbNavigate.SelectedIndex = 0;
            if (cmbExtra.Items.Count > 0) cmbExtra.SelectedIndex = 0;

            CombineAndSetMatrix();
            SetXAxisLabel();
        }

        /// <summary>
        /// Shows the Y side of a plot with X/Y buttons, as the scatter plots' SelectYVariable does.
        /// </summary>
        public void SelectYVariable()
        {
            // Does nothing before the toolbar exists. Otherwise it raises yStrip's Click handling
            // as though the user had pressed the button.
            if (yStrip != null)
                yStrip.PerformClick();
        }

        /// <summary>
        /// Rebuilds the chart from fiy or the studentized matrix, whichever button is checked, and
        /// leaves matrixData on the matrix that was drawn. If neither button is checked, no series
        /// is added and matrixData remains fiyMatrix.
        /// </summary>
        private void SetMLRVarResiduals()//the opposite is SetMLRResSamp()
        {

            matrixData = fiyMatrix;

            flexChart.Header.Visible = false;
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            // The list is taken after Clear, so CreateFirstSeries adds to an empty collection.
            cdSeriesCol = flexChart.ChartGroups[0].ChartData.SeriesList;

            // For variable residuals the rows are the points. Otherwise the columns are, so the
            // two sizes are swapped. For example, a 50×3 matrix gives 50 points in the first case
            // and 3 in the second.
            if (plotType == PlotType.MLRVarResiduals)
            {
                rowCount = matrixData.GetSize(0);
                colCount = matrixData.GetSize(1);
            }
            else
            {
                rowCount = matrixData.GetSize(1);
                colCount = matrixData.GetSize(0);
            }

            // If both buttons are checked, residualStrip takes priority.
            if(residualStrip.Checked == true)
            {
                CreateFirstSeries(fiyMatrix);
                matrixData = fiyMatrix;
            }
            else if(explStrip.Checked == true)
            {
                CreateFirstSeries(studentResMatrix);
                matrixData = studentResMatrix;
            }
            chartLoaded = false;

            // This runs after matrixData has been set to the drawn matrix, so the numerical grid
            // shows the same data as the chart.
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
        }


        /// <summary>
        /// Adds a single series to cdSeriesCol. The outer loop runs exactly once. X is the point
        /// index 0 to rowCount-1, and Y is read from the matrix using plotType and the combo
        /// selections. rowCount and colCount must be set before the call.
        /// </summary>
        private void CreateFirstSeries(IMatrix matrix)
        {
            dataSeries = cdSeriesCol.AddNewSeries();
            // Elements that cannot be converted are stored as this hole value, leaving a gap in
            // the line.
            double hole = flexChart.ChartGroups[0].ChartData.Hole;

                for (long i = 0; i < 1; i++)
                {
                    dataSeries.SymbolStyle.Size = plotProperties.symbolSize;
                    // For large data, symbols are removed and tooltips are switched off. For
                    // example, 200×60 gives 12000, which is over the limit. This method does not
                    // switch tooltips back on for smaller data.
                    if (rowCount * colCount > 10000)
                    {
                        dataSeries.SymbolStyle.Shape = SymbolShapeEnum.None;
                        flexChart.ToolTip.Enabled = false;
                    }
                    else
                        dataSeries.SymbolStyle.Shape = plotProperties.symbolPattern;
                    dataSeries.SymbolStyle.Color = System.Drawing.Color.Blue;
                    dataSeries.LineStyle.Color = System.Drawing.Color.Blue;
                    dataSeries.LineStyle.Pattern = plotProperties.linePattern;
                    dataSeries.LineStyle.Thickness = plotProperties.lineThickness;
                    dataSeries.LegendEntry = true;
                    dataSeries.PlotFilter = 1;
                    dataSeries.PlotFilterMethod = PlotFilterMethodEnum.GraterThan;

 
                    // For this type, the point count comes from dimension 1 of the matrix,
                    // replacing the value the caller set.
                    if (plotType == PlotType.ModDiscrimination)
                    {
                        rowCount = matrix.GetSize(1);
                    }
                    long[] xValues = new long[rowCount];
                    yArr1 = new double[rowCount];

                    for (long j = 0; j < rowCount; j++)
                    {
                        xValues[j] = j; // may change after red? can also be ncomp. 
                        // The index patterns are [j, nav] for variable residuals, [nav, j] for
                        // sample residuals, [vector1, j, vector2] for discrimination, and
                        // otherwise [nav, j, 0] on a 3-D matrix.
                        if (plotType == PlotType.MLRVarResiduals)//fiyMatrix [obj,1 component]
                        {
                            y = matrix.GetElement(new long[] { j, cmbNavigate.SelectedIndex });
                        }
                        else if (plotType == PlotType.MLRSampleResiduals)//fiyMatrix [1 component, obj]
                        {
                            y = matrix.GetElement(new long[] { cmbNavigate.SelectedIndex, j });
                        }
                        else if (plotType == PlotType.ModDiscrimination)
                        {
                            y = matrix.GetElement(new long[] { cmbVector1.SelectedIndex, j, cmbVector2.SelectedIndex });
                        }
                        else //no PlotType.MLRResExpSamp in this function
                        {
                            y = matrix.GetElement(new long[] { cmbNavigate.SelectedIndex, j, 0 });
                        }

                        try
                        {
                            yArr1[j] = Convert.ToDouble(y);

                        }
                        catch
                        {
                            yArr1[j] = hole;
                        }      
                    }
                    // The arrays are handed to the series only after the loop has filled every
                    // position.
                    dataSeries.X.CopyDataIn(xValues);
                    dataSeries.Y.CopyDataIn(yArr1);
                   
                }
        }

        /// <summary>
        /// rmseCal is only checked for null, and rmseVal must be 2-D. Unlike the other setters,
        /// this one leaves matrixData and matrix1 unchanged.
        /// </summary>
        public void SetMatrixPLSRMSEP(IMatrix rmseCal, IMatrix rmseVal)
        {
            if (rmseCal == null || rmseVal == null || rmseVal.GetDimensionCount() != 2) 
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }

            rmscCAL = rmseCal;
            rmscVal = rmseVal;

            plotType = PlotType.PLSRMSEP;
            CreateTotCalValXYExpResToolbar();
            xStrip.Visible = false;
            yStrip.Visible = false;
            explStrip.Visible = false;
            if (cmbExtra != null) cmbExtra.Visible = false;
		    // Only the calibration and validation buttons stay visible for RMSEP.
		    residualStrip.Visible = false;  
            totStrip.Visible = false; // this is irrelevant.
            totStrip.Checked = false;
            totStrip.Enabled = false;

            CombineAndSetMatrix();
        }




        public void SetMatrixPredAndMeasured(IMatrix ypredcal, IMatrix ypredval, IMatrix yraw)
        {
            // The fields are assigned before validation, so rejected input still replaces the
            // stored matrices.
            yPredCal = ypredcal;
            yPredVal = ypredval;
            yRaw = yraw;
       
            // The two prediction matrices must be 3-D and the raw Y must be 2-D.
            if ((yPredVal == null || yPredVal.GetDimensionCount() != 3) || (yPredCal==null|| yPredCal.GetDimensionCount()!=3)|| (yRaw == null || yRaw.GetDimensionCount() != 2))
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            allowEvenlyDistributedSampleSelection = true;
            // Here the navigation toolbar is created before the Tot/Cal/Val toolbar, and cmbExtra
            // is used afterwards without a null check.
            CreateNavigationToolbar();
            plotType = PlotType.PredAndMeasured;
            CreateTotCalValXYExpResToolbar();
            xStrip.Visible = false;
            yStrip.Visible = false;
            explStrip.Visible = false;
            residualStrip.Visible = false;
            totStrip.Visible = false;
            cmbNavigate.Visible = true;
            // cmbNavigate lists the headers of dimension 2 of the calibration predictions and
            // cmbExtra lists dimension 1, so the two combos together choose one slice to plot.
            FillComboWithHeaders(yPredCal, cmbNavigate, 2);
            FillComboWithHeaders(yPredCal, cmbExtra, 1);
            // strpOptPC must already be on navToolbar. Otherwise IndexOf returns -1 and Insert
            // throws ArgumentOutOfRangeException.
            int pos = navToolbar.Items.IndexOf(strpOptPC);
            navToolbar.Items.Insert(pos, cmbExtra);
            if (cmbNavigate.Items.Count > 0) cmbNavigate.SelectedIndex = 0;
            if (cmbExtra.Items.Count > 0) cmbExtra.SelectedIndex = 0;

            totStrip.Checked = false;
            totStrip.Enabled = false;

            CombineAndSetMatrix();
        }


        public void SetMatrixMLRPredAndMeasured(IMatrix ypredcal, IMatrix ypredval, IMatrix yraw)
        {
            // As in the PLS version, the fields change before validation, so failed input still
            // overwrites them.
            yPredCal = ypredcal;
            yPredVal = ypredval;
            yRaw = yraw;

            if ((yPredVal == null || yPredVal.GetDimensionCount() != 2) || (yPredCal == null || yPredCal.GetDimensionCount() != 2) || (yRaw == null || yRaw.GetDimensionCount() != 2))
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
           
            CreateNavigationToolbar();
            plotType = PlotType.MLRPredAndMeasured;
            CreateTotCalValXYExpResToolbar();
            xStrip.Visible = false;
            yStrip.Visible = false;
            explStrip.Visible = false;
            residualStrip.Visible = false;
            totStrip.Visible = false;
            cmbNavigate.Visible = true;
            if (cmbExtra != null) cmbExtra.Visible = false;
            // A single combo, filled from dimension 1 of the raw Y, picks the response. cmbExtra
            // is hidden because the 2-D predictions need only one index.
            FillComboWithHeaders(yRaw, cmbNavigate, 1);
            if (cmbNavigate.Items.Count > 0) cmbNavigate.SelectedIndex = 0;

            totStrip.Checked = false;
            totStrip.Enabled = false;

            CombineAndSetMatrix();
        }

        /// <summary>
        /// All four total matrices must be 2-D. The X residual and X explained pair is loaded
        /// first, and the enabled X/Y buttons let the user switch to the Y pair.
        /// </summary>
        public void SetMatrixPLSResExpTot(IMatrix resXTot, IMatrix expXTot, IMatrix resYTot, IMatrix expYTot)
        {         
            if ((resXTot == null || resXTot.GetDimensionCount() != 2) || (expXTot == null || expXTot.GetDimensionCount() != 2) || (resYTot == null || resYTot.GetDimensionCount() != 2) || (expYTot == null || expYTot.GetDimensionCount() != 2))
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            resXTotMatrix = resXTot;
            expXTotMatrix = expXTot;
            resYTotMatrix = resYTot;
            expYTotMatrix = expYTot;

            matrixData = resXTot;
            matrix1 = expXTot;

            plotType = PlotType.ResExpTot;
            CreateTotCalValXYExpResToolbar();
            xStrip.Enabled = true;
            yStrip.Enabled = true;
            totStrip.Checked = false;
            totStrip.Enabled = false;


            CombineAndSetMatrix();

        }

        /// <summary>
        /// matList must hold at least 12 matrices: indices 0–2 are X residuals, 3–5 X explained,
        /// 6–8 Y explained and 9–11 Y residuals, each ordered total, calibration, validation. A
        /// shorter list throws before validation runs. Only the four total matrices are checked, so
        /// the calibration and validation entries may be null.
        /// </summary>
        public void SetMatrixPLSResVarRMSEP(List<IMatrix> matList,int subOption)
        {
            IMatrix resXTot = matList[0];
            IMatrix resXCal = matList[1];
            IMatrix resXVal = matList[2];

            IMatrix expXTot = matList[3];
            IMatrix expXCal = matList[4];
            IMatrix expXVal = matList[5];

            IMatrix resYTot = matList[9];
            IMatrix resYCal = matList[10];
            IMatrix resYVal = matList[11];

            IMatrix expYTot = matList[6];
            IMatrix expYCal = matList[7];
            IMatrix expYVal = matList[8];
           
            if ((resXTot == null || resXTot.GetDimensionCount() != 2) || (expXTot == null || expXTot.GetDimensionCount() != 2) || (resYTot == null || resYTot.GetDimensionCount() != 2 ) || (expYTot == null || expYTot.GetDimensionCount() != 2))
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            resXTotMatrix = resXTot;
            resXCalMatrix = resXCal;
            resXValMatrix = resXVal;

            expXTotMatrix = expXTot;
            expXCalMatrix = expXCal;
            expXValMatrix = expXVal;

            resYTotMatrix = resYTot;
            resYCalMatrix = resYCal;
            resYValMatrix = resYVal;

            expYTotMatrix = expYTot;
            expYCalMatrix = expYCal;
            expYValMatrix = expYVal;
       
            matrixData = resXTot;
            matrix1 = expXTot;

            plotType = PlotType.XYRMSEP;
            CreateTotCalValXYExpResToolbar();

            // These wrappers replace the stored Y fields only. The subOption 3 branch below still
            // assigns the unwrapped local resYTot to matrixData.
            resYTotMatrix = new MatrixTransWrapper(resYTotMatrix);
            expYCalMatrix = new MatrixTransWrapper(expYCalMatrix);
            expYValMatrix = new MatrixTransWrapper(expYValMatrix);

            resYCalMatrix = new MatrixTransWrapper(resYCalMatrix);
            resYValMatrix = new MatrixTransWrapper(resYValMatrix);
            // subOption 1 lets the user switch between X and Y. Option 2 locks the view on X and
            // option 3 locks it on Y. Any other value keeps the X pair and the buttons as the
            // toolbar creation set them.
            if (subOption == 1)
            {
                xStrip.Enabled = true;
                yStrip.Enabled = true;
            }
            else if (subOption == 2)
            {
                xStrip.Checked = true;
                yStrip.Checked = false;
                xStrip.Enabled = false;
                yStrip.Enabled = false;
                matrixData = resXTot;
                matrix1 = expXTot;
            }
            else if (subOption == 3)
            {
                xStrip.Checked = false;
                yStrip.Checked = true;
                xStrip.Enabled = false;
                yStrip.Enabled = false;
                matrixData = resYTot;//3*j*5 * 1
                matrix1 = expYTot;//1*j*4
            }
           
            // Among the setters here, only this one turns range mode on.
            RangeMode = true;
            CreateNavigationToolbar();
            // The component headers come from dimension 0 of the X validation explained matrix,
            // with the "C" argument passed through. The last item is selected so the plot opens at
            // the highest component.
            FillComboWithHeaders(expXValMatrix, cmbNavigate, 0, "C");
            if (cmbNavigate.Items.Count > 0) cmbNavigate.SelectedIndex = cmbNavigate.Items.Count - 1;
            cmbExtra.Items.Add("Not selected");
            cmbExtra.Items.Add("1");
            // The fixed third entry spans all variables. For example, if dimension 1 of resXTot
            // has size 5, it reads "1-5".
            cmbExtra.Items.Add("1-" + resXTotMatrix.GetSize(1).ToString());
            cmbExtra.SelectedIndex = 2;
            cmbExtra.Enabled = false; // matrixSize = jx1

            CombineAndSetMatrix();

        }

    }
}
