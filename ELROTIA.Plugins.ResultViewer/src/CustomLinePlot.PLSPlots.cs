/*
 * Builds the line-plot data for several PLS and MLR result views by stacking chosen source
 * matrices and passing them to SetMatrix. The public SetMatrix... entry points store the source
 * matrices in fields, set plotType, the toolbar strips and the navigation combo, and then call
 * CombineAndSetMatrix. The private Set... builders read those same fields, the checked state of
 * the cal, val, tot, x, y, residual and explained strips, and the combo selection. The variance,
 * RMSEP and prediction builders start from a new VirtualMatrix, and the order in which they add
 * matrices sets the series order. Titles and axis texts are set alongside, and most builders call
 * ResetToAutoScale once the data is in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid.Util;
using C1.Win.C1Chart;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomLinePlot : ELROTIA.Plugins.MatrixViewer.FlexLinePlot
    {

        #region PlotType explained residcal by plotType enum

         /// <summary>
         /// Builds the variance plot for the x- or y-space, residual or explained, from the stored
         /// res/exp matrices. The selection string first is the combo text when customRange is set,
         /// and otherwise the one-based combo position, so SelectedIndex 2 gives "3". Only the cal
         /// and val matrices are cut by first. The total matrix is added whole when both cal and
         /// val are checked, and cut to "1" or "2" when only one of them is.
         /// </summary>
         private void SetXYRMSEP()
        {
            string first;
            if (customRange)
            {
                first = cmbNavigate.Text;
            }
            else
            {
                // Turns the zero-based combo index into a one-based string; with nothing selected
                // (-1) this gives "0".
                first = (cmbNavigate.SelectedIndex + 1).ToString();
            }
           
            // This test comes after the customRange branch, so "ALL" always wins and passes null
            // as the selection to every wrapper below.
            if (cmbNavigate.Text == "ALL")
                first = null;

            // A new VirtualMatrix on each call, so series from the previous strip state are
            // dropped.
            activeMat = new VirtualMatrix();
            // An unchecked xStrip means y-space, whatever yStrip holds. The four branches below
            // differ only in their source matrices and label texts.
            if (xStrip.Checked == true) // x-space
            {
                if (residualStrip.Checked == true)
                {
                    IMatrix resiCal = new MatrixTransWrapper(resXCalMatrix, first, null);
                    IMatrix resiVal = new MatrixTransWrapper(resXValMatrix, first, null);
                    // Series order is total (when tot is checked), then calibration, then
                    // validation. When neither cal nor val is checked, the final else shows
                    // validation only.
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            // Here the total matrix is added unwrapped, so first does not limit
                            // it.
                            activeMat.AddMatrix(resXTotMatrix);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Residual Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Residual Variance");
                    }
                    else if (calStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            // With only calibration shown, the total matrix is cut with the fixed
                            // selection "1" rather than first; the validation-only branch uses
                            // "2".
                            IMatrix resiTot = new MatrixTransWrapper(resXTotMatrix, "1", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.SetName("Residual Calibration Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Residual Calibration Variance");
                    }
                    else
                    {
                        if (totStrip.Checked == true)
                        {
                            IMatrix resiTot = new MatrixTransWrapper(resXTotMatrix, "2", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Residual Validation Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Residual Validation Variance");
                    }
                }
                else
                {
                    IMatrix resiCal = new MatrixTransWrapper(expXCalMatrix, first, null);
                    IMatrix resiVal = new MatrixTransWrapper(expXValMatrix, first, null);
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            activeMat.AddMatrix(expXTotMatrix);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Explained Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Explained Variance");
                    }
                    else if (calStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            IMatrix resiTot = new MatrixTransWrapper(expXTotMatrix, "1", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.SetName("Explained Calibration Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Explained Calibration Variance");
                    }
                    else
                    {
                        if (totStrip.Checked == true)
                        {
                            IMatrix resiTot = new MatrixTransWrapper(expXTotMatrix, "2", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Explained Validation Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Explained Validation Variance");
                    }
                }

                // Set once after all residual/explained branches, so the y-axis label depends only
                // on the space.
                this.SetYAxisText("X-Variance");
            }

            else // y-space
            {
                if (residualStrip.Checked == true)
                {
                    IMatrix resiCal = new MatrixTransWrapper(resYCalMatrix, first, null);
                    IMatrix resiVal = new MatrixTransWrapper(resYValMatrix, first, null);
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            activeMat.AddMatrix(resYTotMatrix);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Residual Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Residual Variance");
                    }
                    else if (calStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            IMatrix resiTot = new MatrixTransWrapper(resYTotMatrix, "1", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.SetName("Residual Calibration Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Residual Calibration Variance");
                    }
                    else
                    {
                        if (totStrip.Checked == true)
                        {
                            IMatrix resiTot = new MatrixTransWrapper(resYTotMatrix, "2", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Residual Validation Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Residual Validation Variance");
                    }
                }
                else
                {
                    IMatrix resiCal = new MatrixTransWrapper(expYCalMatrix, first, null);
                    IMatrix resiVal = new MatrixTransWrapper(expYValMatrix, first, null);
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            activeMat.AddMatrix(expYTotMatrix);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Explained Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Explained Variance");
                    }
                    else if (calStrip.Checked)
                    {
                        if (totStrip.Checked == true)
                        {
                            IMatrix resiTot = new MatrixTransWrapper(expYTotMatrix, "1", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiCal);
                        activeMat.SetName("Explained Calibration Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Explained Calibration Variance");
                    }
                    else
                    {
                        if (totStrip.Checked == true)
                        {
                            IMatrix resiTot = new MatrixTransWrapper(expYTotMatrix, "2", null);
                            activeMat.AddMatrix(resiTot);
                        }
                        activeMat.AddMatrix(resiVal);
                        activeMat.SetName("Explained Validation Variance");
                        SetMatrix(activeMat);
                        base.SetPlotTitle("Explained Validation Variance");
                    }
                }

                this.SetYAxisText("Y-Variance");
            }

            ResetToAutoScale();
        }

        /// <summary>
        /// Plots the stored calibration and/or validation RMSEP matrices as they are, with no
        /// selection taken from the combo. With neither strip checked it falls into the else branch
        /// and shows validation alone. No title or axis text is set here, so whatever the previous
        /// view set stays in place.
        /// </summary>
        private void SetPLSRMSEP()
        {

            activeMat = new VirtualMatrix();
            if (calStrip.Checked && valStrip.Checked)
            {
                activeMat.AddMatrix(rmscCAL);
                activeMat.AddMatrix(rmscVal);
            }
            else if (calStrip.Checked)
            {
                activeMat.AddMatrix(rmscCAL);
            }
            else
                activeMat.AddMatrix(rmscVal);

            SetMatrix(activeMat);

            ResetToAutoScale();
          
        }


        /// <summary>
        /// Builds predicted-versus-measured series in a Combine-type VirtualMatrix. The predictions
        /// get the one-based cmbExtra position as third argument and the zero-based cmbNavigate
        /// index as fourth. The measured yRaw gets only the cmbExtra selection. Every matrix is
        /// wrapped a second time before it is added, and yRaw always goes in last, after the
        /// prediction series.
        /// </summary>
        private void SetPredAndMeasured()
        {
            // compile all the series
            activeMat = new VirtualMatrix(MatrixAttachType.Combine);

            // this is not the best test for CV mode, there could be a different number of columns if there are both cal/val samples
            if (calStrip.Checked && valStrip.Checked)
            {
                // there are separate predictions

                IMatrix yPredCalForHeader = new MatrixTransWrapper(yPredCal, null, (cmbExtra.SelectedIndex + 1).ToString(), cmbNavigate.SelectedIndex);
                // Second wrap of the already selected prediction; the same two-step wrapping is
                // used for every series in this method.
                IMatrix yPredTransWrapperCal = new MatrixTransWrapper(yPredCalForHeader);
                activeMat.AddMatrix(yPredTransWrapperCal);

                IMatrix yPredValForHeader = new MatrixTransWrapper(yPredVal, null, (cmbExtra.SelectedIndex + 1).ToString(), cmbNavigate.SelectedIndex);
                IMatrix yPredTransWrapperVal = new MatrixTransWrapper(yPredValForHeader);
                activeMat.AddMatrix(yPredTransWrapperVal);

                // The measured values use the same cmbExtra selection but are not given the
                // cmbNavigate index.
                IMatrix yTransRaw = new MatrixTransWrapper(yRaw, null, (cmbExtra.SelectedIndex + 1).ToString());

                activeMat.AddMatrix(new MatrixTransWrapper(yTransRaw));

            }
            else if (calStrip.Checked)
            {

                IMatrix yPredCalForHeader = new MatrixTransWrapper(yPredCal, null, (cmbExtra.SelectedIndex + 1).ToString(), cmbNavigate.SelectedIndex);

                IMatrix yPredTransWrapperCal = new MatrixTransWrapper(yPredCalForHeader);
                activeMat.AddMatrix(yPredTransWrapperCal);

                IMatrix yTransRaw = new MatrixTransWrapper(yRaw, null, (cmbExtra.SelectedIndex + 1).ToString());

                activeMat.AddMatrix(new MatrixTransWrapper(yTransRaw));

            }
            else
            {
                IMatrix yPredValForHeader = new MatrixTransWrapper(yPredVal, null, (cmbExtra.SelectedIndex + 1).ToString(), cmbNavigate.SelectedIndex);
                IMatrix yPredTransWrapperVal = new MatrixTransWrapper(yPredValForHeader);
                activeMat.AddMatrix(yPredTransWrapperVal);

                IMatrix yTransRaw = new MatrixTransWrapper(yRaw, null, (cmbExtra.SelectedIndex + 1).ToString());

                activeMat.AddMatrix(new MatrixTransWrapper(yTransRaw));
            }

            SetMatrix(activeMat);

            ResetToAutoScale();
        }

        /// <summary>
        /// Unlike SetPredAndMeasured, this uses a default VirtualMatrix and selects by the
        /// one-based cmbNavigate position with a true fourth argument. The cal and val checks are
        /// independent, so both, one or neither prediction is added. yRaw is always added last, so
        /// with neither strip checked only measured values are plotted. The result goes to
        /// base.SetMatrix, and activeMat is left unchanged.
        /// </summary>
        private void SetMLRPredAndMeasured()
        {

            VirtualMatrix mat = new VirtualMatrix();
            if (calStrip.Checked)
            {
                mat.AddMatrix(new MatrixTransWrapper(yPredCal, null, (cmbNavigate.SelectedIndex + 1).ToString(), true));
            }
            if (valStrip.Checked)
            {
                mat.AddMatrix(new MatrixTransWrapper(yPredVal, null, (cmbNavigate.SelectedIndex + 1).ToString(), true));
            }
            mat.AddMatrix(new MatrixTransWrapper(yRaw, null, (cmbNavigate.SelectedIndex + 1).ToString(), true));

            base.SetMatrix(mat);

            ResetToAutoScale();
        }



        /// <summary>
        /// Entry point for the per-sample residual/explained view. matList has a fixed order: res X
        /// cal, res X val, exp X cal, exp X val, then the same four for Y. With fewer than eight
        /// entries the List indexer throws ArgumentOutOfRangeException. After the check passes it
        /// stores all eight, checks x-space and residual, fills cmbNavigate from the expXCalMatrix
        /// headers, selects the first entry and calls CombineAndSetMatrix. subOption is not read.
        /// </summary>
        public void SetMatrixXYResExpSamp(List<IMatrix> matList, int subOption)
       {

           IMatrix resXCalMat = matList[0];
           IMatrix resXValMat = matList[1];
           IMatrix expXCalMat = matList[2];
           IMatrix expXValMat = matList[3];
           IMatrix resYCalMat = matList[4];
           IMatrix resYValMat = matList[5];
           IMatrix expYCalMat = matList[6];
           IMatrix expYValMat = matList[7];
           
           // All matrices are null-checked and only the validation matrices are
           // dimension-checked. On failure the chart and its header are emptied and the stored
           // matrices keep their previous values.
           if (resXCalMat == null || resXValMat == null || resXValMat.GetDimensionCount() != 2
               || expXCalMat == null || expXValMat == null || expXValMat.GetDimensionCount() != 2
                  || resYCalMat == null || resYValMat == null || resYValMat.GetDimensionCount() != 2
               || expYCalMat == null || expYValMat == null || expYValMat.GetDimensionCount() != 2)
           {
               
               // need a 2 dimensional matrix
               this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
               this.flexChart.Header.Text = String.Empty;
               this.plotProperties.header = String.Empty;
               return;
           }

           resXCalMatrix = resXCalMat; resXValMatrix = resXValMat;
           expXCalMatrix = expXCalMat; expXValMatrix = expXValMat;
           resYCalMatrix = resYCalMat; resYValMatrix = resYValMat;
           expYCalMatrix = expYCalMat; expYValMatrix = expYValMat;
           // matrixData and matrix1 point at the explained X cal and val matrices, whichever space
           // strip is checked later.
           matrixData = expXCalMatrix;
           matrix1 = expXValMatrix;
           plotType = PlotType.PLSResExpSamp;
           allowEvenlyDistributedSampleSelection = true;
           CreateTotCalValXYExpResToolbar();
           CreateNavigationToolbar();
           this.xStrip.Enabled = true;
           this.yStrip.Enabled = true;
           // The total series is hidden, unchecked and disabled; the per-sample builder
           // ResExpSampXY does not read totStrip.
           this.totStrip.Visible = false;
           // cmbExtra is null-checked here, while the strips are used directly.
           if (this.cmbExtra != null)
           {
               this.cmbExtra.Visible = false;
           }
           this.residualStrip.Visible = true;
           this.explStrip.Visible = true;
           this.xStrip.Visible = true;
           this.yStrip.Visible = true;
           this.xStrip.Checked = true;
           this.residualStrip.Checked = true;
           this.explStrip.Checked = false;
           FillComboWithHeaders(expXCalMatrix, this.cmbNavigate, 0);
           // Index 0 is selected only when the combo has items. An empty combo leaves
           // SelectedIndex at -1, which the builders turn into the selection "0".
           if (this.cmbNavigate.Items.Count > 0)
           {
               this.cmbNavigate.SelectedIndex = 0;
           }
           this.totStrip.Checked = false;
           this.totStrip.Enabled = false;
           CombineAndSetMatrix();
        }

        /// <summary>
        /// Entry point for the loadings plot: matOne is stored as loadWeights for the x-space and
        /// matTwo as yLoadings. Both are stored before the check, so on failure the fields already
        /// hold the rejected inputs while the chart is emptied. On success x-space is checked, the
        /// cal/val, residual and explained strips are hidden, cmbNavigate is filled from the
        /// loadWeights headers, and CombineAndSetMatrix is called.
        /// </summary>
        public void SetMatrixPLSLoadings(IMatrix matOne, IMatrix matTwo)
        {
            loadWeights = matOne;
            yLoadings = matTwo;
            
            if (loadWeights == null || loadWeights.GetDimensionCount() != 2 || null == yLoadings || yLoadings.GetDimensionCount() != 2)
            {
                // need a 2 dimensional matrix
                this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                this.flexChart.Header.Text = String.Empty;
                this.plotProperties.header = String.Empty;
                return;
            }

            // levMatrix also gives the row count that SetPLSLoadings uses for the "ALL" range, in
            // both the x and the y branch.
            levMatrix = loadWeights; //Setting levMatrix to the x-space matrix as a default. Sample/Variable filtering now only deals with the x-space. Y-Space is ignored.
            matrixData = loadWeights;
            RangeMode = true;
            plotType = PlotType.PLSLoadings;

            CreateTotCalValXYExpResToolbar();
            CreateNavigationToolbar();
            this.xStrip.Enabled = true;
            this.yStrip.Enabled = true;
            this.totStrip.Visible = false;
            if (this.cmbExtra != null)
            {
                this.cmbExtra.Visible = false;
            }
            this.xStrip.Checked = true;
            this.yStrip.Checked = false;
            this.explStrip.Visible = false;
            this.residualStrip.Visible = false;
            this.calStrip.Visible = false; //This prevents the calibration/validation filters and the legend from showing up when the XY-Loadings are being plotted.
            this.valStrip.Visible = false;
            FillComboWithHeaders(loadWeights, this.cmbNavigate, 0);
            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            
            CombineAndSetMatrix();
            

        }

        /// <summary>
        /// Reuses the loadings setup, which already calls CombineAndSetMatrix once with plotType
        /// PLSLoadings. It then switches plotType and calls CombineAndSetMatrix again, so the
        /// rebuild sees PLSLoadingsWeights. SetPLSLoadings checks that type to give the x-space
        /// plot its weights title; the y-space title is the same for both types.
        /// </summary>
        public void SetMatrixPLSLoadingsWeights(IMatrix matOne, IMatrix matTwo)
        {
            this.SetMatrixPLSLoadings(matOne, matTwo);
            plotType = PlotType.PLSLoadingsWeights;
            CombineAndSetMatrix();
        }
        /// <summary>
        /// Shows the loadings for the selected entry or range in the checked space. The range
        /// string is the combo text under customRange, or else the one-based combo position. "ALL"
        /// becomes "1-" plus the row count of levMatrix, so with 5 rows it is "1-5". Both branches
        /// take that count from levMatrix, which SetMatrixPLSLoadings points at the x-space matrix.
        /// </summary>
        private void SetPLSLoadings()
        {
            string range;
            if (xStrip.Checked == true)
            {
                if (customRange)
                {
                    range = cmbNavigate.Text;
                }
                else
                {
                    range = (cmbNavigate.SelectedIndex + 1).ToString();
                }
                if (cmbNavigate.Text == "ALL")
                {
                    range = "1-" + levMatrix.GetSize(0);
                }
                IMatrix xLoadRange = new MatrixTransWrapper(loadWeights, range, null);
                SetMatrix(xLoadRange);
                if (this.plotType == PlotType.PLSLoadingsWeights)
                {
                    base.SetPlotTitle("X-loadings Weights");
                }
                else
                {
                    base.SetPlotTitle("X-loadings");
                }

                this.SetXAxisText("X-Variables");
                // SetXAxisText is followed by a direct write to AxisX.Text. That text is the combo
                // text alone, or customXText with the combo text in brackets: customXText "A" and
                // combo text "B" give "A (B)".
                if (this.customXText == null)
                {
                    this.flexChart.ChartArea.AxisX.Text = this.cmbNavigate.Text;
                }
                else
                {
                    this.flexChart.ChartArea.AxisX.Text = this.customXText + " (" + this.cmbNavigate.Text + ")";
                }
                ResetToAutoScale();
            }
            else
            {
                if (customRange)
                {
                    range = cmbNavigate.Text;
                }
                else
                {
                    range = (cmbNavigate.SelectedIndex + 1).ToString();
                }
                if (cmbNavigate.Text == "ALL")
                {
                    range = "1-" + levMatrix.GetSize(0);
                }
                IMatrix yLoadRange = new MatrixTransWrapper(yLoadings, range, null);
                SetMatrix(yLoadRange);
                base.SetPlotTitle("Y-loadings");
                
                this.SetXAxisText("Y-Variables");
                if (this.customXText == null)
                {
                    this.flexChart.ChartArea.AxisX.Text = this.cmbNavigate.Text;
                }
                else
                {
                    this.flexChart.ChartArea.AxisX.Text = this.customXText + " (" + this.cmbNavigate.Text + ")";
                }

                

                ResetToAutoScale();
            }
            // AxisY.Text is overwritten with the combo text after either branch.
            this.flexChart.ChartArea.AxisY.Text = this.cmbNavigate.Text;
            // The percentage suffix is added only when xPlotID exists, an entry is selected, and
            // that entry is not the last one in the combo. Values come from row 0 at the selected
            // column. With xPlotID[0,1] = 45, yPlotID[0,1] = 12 and axis text "T", the result is
            // "T (45%, 12%)". Without yPlotID only the x value is shown.
            if (xPlotID != null && this.cmbNavigate.SelectedIndex != -1 && this.cmbNavigate.SelectedIndex != this.cmbNavigate.Items.Count-1)
            {
                // xPlotID and yPlotID are indexed by combo position, so they need at least
                // SelectedIndex + 1 columns.
                string xID = Convert.ToString(xPlotID[0, this.cmbNavigate.SelectedIndex]);
                xID += "%";
                if (yPlotID != null)
                {
                    string yID = Convert.ToString(yPlotID[0, this.cmbNavigate.SelectedIndex]);
                    yID += "%";
                    this.flexChart.ChartArea.AxisX.Text = this.flexChart.ChartArea.AxisX.Text + " (" + xID + ", " + yID + ")";

                }
                else
                {
                    this.flexChart.ChartArea.AxisX.Text = this.flexChart.ChartArea.AxisX.Text + " (" + xID + ")";
                }
            }
        }
      
        /// <summary>
        /// Stores the Q-residual limits that SetXYResExpSamp uses in its axis label, then delegates
        /// with option 0. The option overload does not touch qResidualLimit, so a limit from an
        /// earlier call stays in place if that overload is called directly.
        /// </summary>
        public void SetMatrixPLSResExpSamp(List<IMatrix> matList, IMatrix QRes)
        {
            qResidualLimit = QRes;
            SetMatrixPLSResExpSamp(matList, 0);

        }

        /// <summary>
        /// Entry point for the per-sample view with a fixed or free space. Option 1 fixes x-space
        /// and option 2 fixes y-space; any other value leaves both space strips enabled with x
        /// checked. matList uses the same eight-entry order as SetMatrixXYResExpSamp. All eight
        /// fields are assigned before the check, and only the two residual X matrices are checked.
        /// On failure the chart is emptied, but the fields keep the new values.
        /// </summary>
        public void SetMatrixPLSResExpSamp(List<IMatrix> matList, int option)
        {
            resXCalMatrix = matList[0]; resXValMatrix = matList[1];
            expXCalMatrix = matList[2]; expXValMatrix = matList[3];
            resYCalMatrix = matList[4]; resYValMatrix = matList[5];
            expYCalMatrix = matList[6]; expYValMatrix = matList[7];
           if (resXCalMatrix == null || resXCalMatrix.GetDimensionCount() != 2 || null == resXValMatrix || resXValMatrix.GetDimensionCount() != 2)
           {
              
                    // need a 2 dimensional matrix
                        this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                        this.flexChart.Header.Text = String.Empty;
                        this.plotProperties.header = String.Empty;
                        return;
            }
            // matrixData and matrix1 take the Y explained pair only for option 2; option 1 and
            // every other value use the X pair.
            if (option == 1)
            {
                matrixData = expXCalMatrix;
                matrix1 = expXValMatrix;
            }
            else if (option == 2)
            {
                matrixData = expYCalMatrix;
                matrix1 = expYValMatrix;
            }
            else
            {
                matrixData = expXCalMatrix;
                matrix1 = expXValMatrix;
            }
            plotType = PlotType.PLSResExpSamp;
            CreateTotCalValXYExpResToolbar();
            if (this.cmbExtra != null)
            {
                this.cmbExtra.Visible = false;
            }
            this.xStrip.Visible = true;
            this.yStrip.Visible = true;

            // Both space strips start disabled. Only the final else (option not 1 or 2) enables
            // them again, so the user can switch space.
            this.xStrip.Enabled = false;
            this.yStrip.Enabled = false;
            this.explStrip.Checked = false;
            this.residualStrip.Checked = true;

            if (option == 1)
            {
                this.xStrip.Checked = true;
                this.yStrip.Checked = false;
            }
            else if (option == 2)
            {
                this.xStrip.Checked = false;
                this.yStrip.Checked = true;
            }
            else
            {
                this.xStrip.Enabled = true;
                this.yStrip.Enabled = true;
                this.xStrip.Checked = true;
                this.yStrip.Checked = false;
            }
            CreateNavigationToolbar();
            // The combo headers come from expXCalMatrix only for option 1. Every other option
            // fills the combo from expYCalMatrix, including the default 0, which starts in
            // x-space.
            if (option == 1)
            {
                FillComboWithHeaders(expXCalMatrix, this.cmbNavigate, 0);
            }
            else
            {
                FillComboWithHeaders(expYCalMatrix, this.cmbNavigate, 0);
            }
            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            this.totStrip.Checked = false;
            this.totStrip.Enabled = false;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Chooses the X or Y set of four matrices from xStrip and builds the series through
        /// ResExpSampXY. For plotType PLSResExpSamp it then rewrites the x-axis label. When
        /// customXText, a selection and qResidualLimit are all present, the limit at (0,
        /// SelectedIndex) is added to the label. The format keeps at most five decimals, so
        /// 0.1234567 shows as "0.12346" and 2.5 as "2.5".
        /// </summary>
        private void SetXYResExpSamp()
        {
           if (xStrip.Checked == true)
            {
            ResExpSampXY(resXCalMatrix, resXValMatrix, expXCalMatrix, expXValMatrix);
             }
            else
            {
            ResExpSampXY(resYCalMatrix, resYValMatrix, expYCalMatrix, expYValMatrix);
            }
            if (this.plotType == PlotType.PLSResExpSamp)
            {
                string header;
                if (customXText != null && this.cmbNavigate.SelectedIndex >= 0 && qResidualLimit != null)
                {
                    string F5 = "{0:0.#####}";
                    // qResidualLimit needs a column for the selected combo position.
                    string qResLimit = string.Format(F5, qResidualLimit.GetElement(0, this.cmbNavigate.SelectedIndex));
                    header = customXText + " (QResLim: " + qResLimit + ", " + this.cmbNavigate.Text + ")";
                    this.flexChart.ChartArea.AxisX.Text = header;
                }
                else
                {
                    // Without a limit or a selection, the label is customXText with the combo text
                    // in brackets. A null customXText concatenates as empty and gives " (text)".
                    this.flexChart.ChartArea.AxisX.Text = customXText + " (" + this.cmbNavigate.Text + ")";
                }
            }
        }
        /// <summary>
        /// Builds the per-sample series from the four given matrices, each cut to the one-based
        /// cmbNavigate position; unlike SetXYRMSEP it has no customRange or "ALL" handling.
        /// residualStrip picks the res pair, and otherwise the exp pair is used. Calibration is
        /// added before validation, and with neither cal nor val checked only validation is shown.
        /// </summary>
        private void ResExpSampXY(IMatrix rescal, IMatrix resval, IMatrix expcal, IMatrix expval)
        {
            activeMat = new VirtualMatrix();
            if (residualStrip.Checked == true)
            {
                if (calStrip.Checked && valStrip.Checked)
                {
                    IMatrix resiCal = new MatrixTransWrapper(rescal, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    activeMat.AddMatrix(resiCal);
                    IMatrix resiVal = new MatrixTransWrapper(resval, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                   
                    // xStrip is tested before yStrip, so if both are checked the X title wins;
                    // with neither checked the generic title is used.
                    if (xStrip.Checked)
                    {
                        base.SetPlotTitle("Residual Sample X Variance");
                    }
                    else if (yStrip.Checked)
                    {
                        base.SetPlotTitle("Residual Sample Y Variance");
                    }
                    else
                    {
                        base.SetPlotTitle("Residual Sample Variance");
                    }
                        activeMat.AddMatrix(resiVal);
                    
                }
                else if (calStrip.Checked)
                {
                    IMatrix resiCal = new MatrixTransWrapper(rescal, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    
                    base.SetPlotTitle("Residual Sample Calibration Variance");
                    activeMat.AddMatrix(resiCal);
                }
                else
                {
                    IMatrix resiVal = new MatrixTransWrapper(resval, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    
                    base.SetPlotTitle("Residual Sample Validation Variance");
                    activeMat.AddMatrix(resiVal);
                }
                SetMatrix(activeMat);
            }
            else
            {
                if (calStrip.Checked && valStrip.Checked)
                {
                    IMatrix resiCal = new MatrixTransWrapper(expcal, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                    
                    activeMat.AddMatrix(resiCal);
                    IMatrix resiVal = new MatrixTransWrapper(expval, (cmbNavigate.SelectedIndex + 1).ToString(), null);

                    if (xStrip.Checked)
                    {
                        base.SetPlotTitle("Explained Sample X Variance");
                    }
                    else if (yStrip.Checked)
                    {
                        base.SetPlotTitle("Explained Sample Y Variance");
                    }
                    else
                    {
                        base.SetPlotTitle("Explained Sample Variance");
                    }
                    activeMat.AddMatrix(resiVal);
                }

                else if(calStrip.Checked)
                {
                    IMatrix resiCal = new MatrixTransWrapper(expcal, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                   
                    base.SetPlotTitle("Explained Sample Calibration Variance");
                    activeMat.AddMatrix(resiCal);
                }
                else
                {
                    IMatrix resiVal = new MatrixTransWrapper(expval, (cmbNavigate.SelectedIndex + 1).ToString(), null);
                  
                    base.SetPlotTitle("Explained Sample Validation Variance");
                    activeMat.AddMatrix(resiVal);
                }
                SetMatrix(activeMat);
            }

            // The y-axis label uses lower-case "variance", unlike SetXYRMSEP. An unchecked or null
            // xStrip gives the Y label.
            if (this.xStrip != null && this.xStrip.Checked)
            {
                this.SetYAxisText("X-variance");
            }
            else
            {
                this.SetYAxisText("Y-variance");
            }
            // Called last, once the matrix, title and y-axis text are in place.
            ResetToAutoScale();
        }
        #endregion
    }
}
