/*
 * Builds the predicted-versus-reference view of a PLS result in the viewer's current tab, chosen
 * by a sub-option number. Option 1 shows a scatter plot of predicted against reference Y, and
 * option 2 shows a line plot of both over the samples. Each option adds a grid beside its plot
 * that lists calibration predictions. The code reads shared viewer state: app, tabIndex, tabObj,
 * result, testValidation, optimalPC, samOutlierList and sampleLinker. Each plot it builds joins
 * the same sampleLinker.
 */
using ELROTIA.Interfaces;
using ELROTIA.Plugins;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class PLSViewer: IResultViewer
    {
        #region PredictedVsMeasured
        /// <summary>
        /// Returns true on every path that reaches the end, including an unknown subOption or
        /// missing matrices, so a true result does not mean a control was added.
        /// </summary>
        private bool PredictedVsMeasured(int subOption)
        {
            // Set up tab layout
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.PLOT_AND_GRID);
            // The layout and orientation are set before any matrix check, so a tab whose matrices
            // are missing still gets the plot-and-grid layout with nothing placed in it.
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.HORIZONTAL);

            // Plots and grids shown in the tab
            CustomScatterPlot scatterPlot = null;
            CustomDOEGrid doeGrid = null;
            CustomLinePlot linePlot = null;
            CustomDOEGrid doeGrid2 = null;

            if (subOption == 1)
            {
                // Values needed by this viewer
                IMatrix ycalMat = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix yvalMat = null;
                // With test-set validation, the validation reference comes from "ytest". Otherwise
                // the calibration Y, with keepouts removed, is also the reference for the
                // validation predictions.
                if (testValidation) yvalMat = result.GetMatrix("ytest");
                else
                    yvalMat = ycalMat;

                IMatrix ypredvalMat = result.GetMatrix("ypredval");
                IMatrix ypredcalMat = result.GetMatrix("ypredcal");
                IMatrix xMat = result.GetMatrix("x").GetMatrixWithoutKeepouts();
                // These five matrices are not part of the null check below, so they reach the plot
                // and grid as they are, null or not.
                IMatrix extraval = result.GetMatrix("extraval");
                IMatrix extravalcal = result.GetMatrix("extravalcal");
                IMatrix expycalvar = result.GetMatrix("expycalvar");
                IMatrix expyvalvar = result.GetMatrix("expyvalvar");
                IMatrix ypredstderr = result.GetMatrix("ypredstderr");

                // Only these four matrices decide whether anything is built. If any of them is
                // null, the tab keeps its layout but receives no controls.
                if (ypredvalMat != null && ypredcalMat != null && ycalMat != null && yvalMat != null)
                {
                    // Create Custom Scatter plot
                    scatterPlot = new CustomScatterPlot();
                    scatterPlot.Initialize(app);
                    scatterPlot.SetPlotTitle("Predicted vs. Reference");
                    scatterPlot.SetXAxisText("Reference Y");
                    scatterPlot.SetYAxisText("Predicted Y");
                    scatterPlot.SetScoresMatrix(result.GetMatrix("scores"));
                    scatterPlot.SetMatrixPredictedvsMeasured(ycalMat, yvalMat, ypredcalMat,  ypredvalMat,
                        extraval, extravalcal, expycalvar, expyvalvar);

                    // The optimal PC must be set before MoveToOptimalPC, which moves the plot to
                    // that stored value.
                    scatterPlot.SetOptimalPC(optimalPC);
                    scatterPlot.MoveToOptimalPC();
                    scatterPlot.EnableRegressionLine();
                    scatterPlot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    scatterPlot.SetSampleOutliers(samOutlierList);
                    scatterPlot.EnableSampleGrouping();
                    AddResultContextMenu(scatterPlot);
                    AllowCreateRowRange(scatterPlot);

                    sampleLinker.AddControl(scatterPlot);

                    // Create Custom DOE Grid
                    doeGrid = new CustomDOEGrid(app);
                    // The grid is filled from calibration predictions and their standard errors,
                    // not from the validation predictions that the plot also shows.
                    doeGrid.SetPredVsMeasuredTable(ypredcalMat, ypredstderr, ycalMat, xMat);
                    AddResultContextMenu(doeGrid);

                    // The tab is made current before the controls are added. The plot goes to slot
                    // 0 and the grid to slot 1, matching the PLOT_AND_GRID layout.
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    if (scatterPlot != null) app.GetWorkspace().AddControl(tabIndex, 0, scatterPlot);
                    if (doeGrid != null) app.GetWorkspace().AddControl(tabIndex, 1, doeGrid);

                }
            }
            else if (subOption == 2)
            {
                // Values needed by this viewer
                IMatrix ypredvalMat = result.GetMatrix("ypredval");
                IMatrix ypredcalMat = result.GetMatrix("ypredcal");
                IMatrix ycalMat = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix ypredstderr = result.GetMatrix("ypredstderr");
                IMatrix xMat = result.GetMatrix("x").GetMatrixWithoutKeepouts();

                linePlot = null;

                // Unlike option 1, this check does not involve the test-set Y, so the line plot is
                // built whether or not test validation is on.
                if (ypredvalMat != null && ypredcalMat != null && ycalMat != null)
                {
                    // Create Custom Line plot
                    linePlot = new CustomLinePlot();
                    linePlot.Initialize(app);
                    linePlot.SetScoresMatrix(result.GetMatrix("scores"));
                    linePlot.SetMatrixPredAndMeasured(ypredcalMat, ypredvalMat, ycalMat);

                    // Selection runs along the X axis, which here indexes the samples.
                    linePlot.SetSelectionType(SelectionType.X_AXIS);
                    linePlot.SetOptimalPC(optimalPC);
                    linePlot.SetXAxisText("Samples");
                    linePlot.SetYAxisText("Predicted and Reference");
                    linePlot.MoveToOptimalPC();
                    linePlot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    linePlot.SetSampleOutliers(samOutlierList);

                    AddResultContextMenu(linePlot);

                    sampleLinker.AddControl(linePlot);

                    // Create Custom DOE Grid
                    doeGrid2 = new CustomDOEGrid(app);
                    // This grid gets the same table as option 1, so both options show identical
                    // calibration figures beside their plots.
                    doeGrid2.SetPredVsMeasuredTable(ypredcalMat, ypredstderr, ycalMat, xMat);
                    AddResultContextMenu(doeGrid2);

                    app.GetWorkspace().SetCurrentTab(tabObj);
                    if (linePlot != null) app.GetWorkspace().AddControl(tabIndex, 0, linePlot);
                    if (doeGrid2 != null) app.GetWorkspace().AddControl(tabIndex, 1, doeGrid2);
                }
            }


            return true;
        }
        #endregion
    }
}
