/*
 * Builds the PLS result plots for loading weights, regression coefficients, predicted versus
 * reference Y and the response surface. Each plot draws its matrices by key from result and takes
 * its settings from shared viewer state such as optimalPC, the outlier lists, markSigList and
 * uncertLimMatrix. Plots are registered with variableLinker or sampleLinker, then shown in one of
 * two ways: some replace the active control, others are placed into numbered slots after the
 * layout of tab tabIndex is set. Several plots live in fields (plot81–84, plot101, plot102,
 * plot121, plot122); the ones guarded by a null check are built once and reused on later calls.
 * Every plot built here gets a "PLS" submenu through AddResultContextMenu.
 */
using System;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class PLSViewer : IResultViewer, IPlugin
    {
        /// <summary>
        /// Builds the loading-weight view chosen by subOption: 1 is a line plot, 2 a scatter plot,
        /// 3 a 3D scatter plot, 4 two scatter plots and 5 four scatter plots; any other value
        /// builds nothing. Options 1 to 3 replace the active control, while options 4 and 5 set the
        /// tab layout first and then fill its slots. The method returns true on every path, so
        /// callers cannot tell whether a plot was shown.
        /// </summary>
        private bool LoadingWeights(int subOption)
        {
            ELROTIA.Interfaces.IMatrix _loadingWeights = result.GetMatrix("loadingweights");
            // Loading weights and Y-loadings are transposed here for the scatter and 3D plots.
            // Sub-option 1 wraps them again, so it gets back the untransposed layout.
            _loadingWeights = new MatrixTransWrapper(_loadingWeights);
            ELROTIA.Interfaces.IMatrix _yLoading = result.GetMatrix("yloadings");
            _yLoading = new MatrixTransWrapper(_yLoading);

            // These two matrices are not null-checked here. Options 2, 4 and 5 pass them to
            // SetMatrixXYLoadings as they are, and options 1 and 3 never use them.
            IMatrix _jkRotLoadingWeights = result.GetMatrix("jackrotloadingweights");
            IMatrix _jkRotYLoading = result.GetMatrix("jackrotyloadings");

            if (_loadingWeights != null)
            {
                

                //Loadings and loading weights plot
                if (subOption == 1)
                {
                    CustomLinePlot plot = new CustomLinePlot();
                    plot.Initialize(app);
                    // The second wrap undoes the one above, so the line plot gets the matrices in
                    // the layout stored in result. This is the same layout ImportantVariables
                    // passes to plot102 without any wrapper.
                    _loadingWeights = new MatrixTransWrapper(_loadingWeights);
                    _yLoading = new MatrixTransWrapper(_yLoading);
                    plot.SetPlotID(xPlotID, yPlotID);
                    plot.SetMatrixPLSLoadingsWeights(_loadingWeights, _yLoading);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetSelectionType(SelectionType.Both);
                    plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot.SetVariableOutliers(varOutlierList);
                    AddResultContextMenu(plot);
                    
                    // Registration with variableLinker comes before the plot is shown. The 3D plot
                    // in option 3 skips both this registration and SetPlotID.
                    variableLinker.AddControl(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }

                //X-loading weights and Y-loadings plot
                else if (subOption == 2)
                {
                    // plot81 is a field and is rebuilt on every call. Option 2 therefore replaces
                    // whatever plot81 held before, including a plot placed by option 4 or 5.
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);                                        
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetMatrixXYLoadings(_loadingWeights, _yLoading, null, null, _jkRotLoadingWeights, _jkRotYLoading, markSigList);
                    plot81.SetPassifyList(passifyXList, passifyYList);
                    plot81.SetPlotTitle("X-loading Weights and Y-loadings");
                    plot81.SetVariableOutliers(varOutlierList);
                    plot81.MarkSignificantXVars();
                    AddResultContextMenu(plot81);
                    
                    variableLinker.AddControl(plot81);
                    app.GetWorkspace().ReplaceActiveControl(plot81);
                }

                //3D X-loading weights and Y-loadings plot                
                else if (subOption == 3)
                {
                    // The 3D plot is built only when the wrapped loading-weights matrix has a size
                    // above 1 along dimension 1. At size 1 the active control is left unchanged
                    // and the method still returns true.
                    if (_loadingWeights.GetSize(1) > 1)
                    {
                        Custom3DScatterPlot plot = new Custom3DScatterPlot();
                        plot.Initialize(app);
                        
                        plot.SetPLSLoadingWeights(_loadingWeights, _yLoading);
                        AddResultContextMenu(plot);

                        app.GetWorkspace().ReplaceActiveControl(plot);
                    }
                }

                else if (subOption == 4)
                {
                    //Show two X-loading weights and Y-loadings plots
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SHOW_1_3);
                    // Layout and orientation are set before the plots are built and whether or not
                    // the check below passes. The tab is therefore rearranged even when no plot
                    // ends up in it.
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.HORIZONTAL);

                    if (_loadingWeights != null && _yLoading != null)
                    {
                        plot81 = new CustomScatterPlot();
                        plot81.Initialize(app);
                        plot81.SetPlotID(xPlotID, yPlotID);
                        plot81.SetMatrixXYLoadings(_loadingWeights, _yLoading, null, null, _jkRotLoadingWeights, _jkRotYLoading, markSigList);
                        plot81.SetPassifyList(passifyXList, passifyYList);
                        plot81.SetPlotTitle("X-loading weights and Y-loadings");
                        plot81.SetVariableOutliers(varOutlierList);
                        plot81.MarkSignificantXVars();
                        AddResultContextMenu(plot81);

                        variableLinker.AddControl(plot81);

                        // plot82 is set up like plot81 except for its axes: it shows axis indices
                        // 2 and 3, while plot81 keeps its default axes. The tab thus gets two
                        // views of the same loading data.
                        plot82 = new CustomScatterPlot();
                        plot82.Initialize(app);
                        plot82.SetPlotID(xPlotID, yPlotID);
                        plot82.SetMatrixXYLoadings(_loadingWeights, _yLoading, null, null, _jkRotLoadingWeights, _jkRotYLoading, markSigList);
                        plot82.SetPassifyList(passifyXList, passifyYList);
                        plot82.SetPlotTitle("X-loading weights and Y-loadings");                        
                        plot82.SetXAxisIndex(2);
                        plot82.SetYAxisIndex(3);
                        AddResultContextMenu(plot82);
                        plot82.SetVariableOutliers(varOutlierList);
                        plot82.MarkSignificantXVars();
                        variableLinker.AddControl(plot82);

                        if (plot81 != null)
                        {
                            // Slot 0 gets plot81 and slot 1 gets plot82. AddControl runs only
                            // after both plots are fully configured.
                            app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                        }

                        if (plot82 != null)
                        {
                            app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                        }
                    }
                }
                else if (subOption == 5)
                {
                    //Show four X-loading weights and Y-loadings plots
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SHOW_2_2);

                    if (_loadingWeights != null && _yLoading != null)
                    {
                        plot81 = new CustomScatterPlot();
                        plot81.Initialize(app);
                        plot81.SetPlotID(xPlotID, yPlotID);
                        plot81.SetMatrixXYLoadings(_loadingWeights, _yLoading, null, null, _jkRotLoadingWeights, _jkRotYLoading, markSigList);
                        plot81.SetPassifyList(passifyXList, passifyYList);
                        plot81.SetPlotTitle("X-loading Weights and Y-loadings");
                        
                        AddResultContextMenu(plot81);
                        plot81.SetVariableOutliers(varOutlierList);
                        plot81.MarkSignificantXVars();

                        variableLinker.AddControl(plot81);

                        plot82 = new CustomScatterPlot();
                        plot82.Initialize(app);
                        plot82.SetPlotID(xPlotID, yPlotID);
                        plot82.SetMatrixXYLoadings(_loadingWeights, _yLoading, null, null, _jkRotLoadingWeights, _jkRotYLoading, markSigList);
                        plot82.SetPassifyList(passifyXList, passifyYList);
                        plot82.SetPlotTitle("X-loading Weights and Y-loadings");
                        plot82.SetXAxisIndex(2);
                        plot82.SetYAxisIndex(3);
                        AddResultContextMenu(plot82);
                        plot82.SetVariableOutliers(varOutlierList);
                        plot82.MarkSignificantXVars();
                        variableLinker.AddControl(plot82);

                        // plot83 shows axis indices 3 and 4. Otherwise it gets the same matrices,
                        // lists and calls as the other plots in this option.
                        plot83 = new CustomScatterPlot();
                        plot83.Initialize(app);
                        plot83.SetPlotID(xPlotID, yPlotID);
                        plot83.SetMatrixXYLoadings(_loadingWeights, _yLoading, null, null, _jkRotLoadingWeights, _jkRotYLoading, markSigList);
                        plot83.SetPassifyList(passifyXList, passifyYList);
                        plot83.SetPlotTitle("X-loading Weights and Y-loadings");                        
                        plot83.SetXAxisIndex(3);
                        plot83.SetYAxisIndex(4);
                        AddResultContextMenu(plot83);
                        plot83.SetVariableOutliers(varOutlierList);
                        plot83.MarkSignificantXVars();
                        variableLinker.AddControl(plot83);

                        plot84 = new CustomScatterPlot();
                        plot84.Initialize(app);
                        plot84.SetPlotID(xPlotID, yPlotID);
                        plot84.SetMatrixXYLoadings(_loadingWeights, _yLoading, null, null, _jkRotLoadingWeights, _jkRotYLoading, markSigList);
                        plot84.SetPassifyList(passifyXList, passifyYList);
                        plot84.SetPlotTitle("X-loading Weights and Y-loadings");
                        plot84.SetXAxisIndex(2);
                        plot84.SetYAxisIndex(3);
                        AddResultContextMenu(plot84);
                        plot84.SetVariableOutliers(varOutlierList);
                        plot84.MarkSignificantXVars();
                        variableLinker.AddControl(plot84);

                        // The four plots fill slots 0 to 3 of the SHOW_2_2 layout, in the order
                        // plot81, plot82, plot83, plot84.
                        if (plot81 != null)
                        {
                            app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                        }

                        if (plot82 != null)
                        {
                            app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                        }

                        if (plot83 != null)
                        {
                            app.GetWorkspace().AddControl(tabIndex, 2, plot83);
                        }

                        if (plot84 != null)
                        {
                            app.GetWorkspace().AddControl(tabIndex, 3, plot84);
                        }
                    }
                }
            }
            // True is also returned for unknown subOption values and for the skipped 3D case.
            return true;
        }

        /// <summary>
        /// Shows the weighted regression coefficients and the loading weights with Y-loadings side
        /// by side in tab tabIndex. plot101 and plot102 are built only while they are null, so a
        /// later call reuses them and keeps the state the user gave them. If a source matrix is
        /// missing, that plot stays null, its slot is left empty and the next call tries to build
        /// it again.
        /// </summary>
        private bool ImportantVariables()
        {
            //Show the plots
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SHOW_1_3);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.HORIZONTAL);

            if (plot101 == null)
            {
                IMatrix betaWeighted = result.GetMatrix("betaweighted");
                
                if (betaWeighted != null)
                {
                    plot101 = new CustomLinePlot();
                    plot101.Initialize(app);
                    plot101.SetMatrixRegCoEff(betaWeighted, markSigList, "B0W");
                    plot101.SetSelectionType(SelectionType.Both);
                    plot101.SetOptimalPC(optimalPC);                    
                    plot101.SetYAxisText("Regression Coefficients (BW)");
                    plot101.SetPlotTitle("Weighted regression coefficients");
                    plot101.MoveToOptimalPC();
                    AddResultContextMenu(plot101);                    
                    plot101.SetVariableOutliers(varOutlierList);
                    plot101.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot101.MarkSignificantXVars();

                    // With an uncertainty-limit matrix the plot switches to type 2 and turns the
                    // limits on. Without one it keeps its default type, and
                    // SetUncertaintyLimitMatrix above has received null.
                    if (uncertLimMatrix != null)
                    {
                        plot101.ChangePlotType(2);
                        plot101.ShowUncertaintyLimit(true);
                    }

                    variableLinker.AddControl(plot101);
                }
            }

            if (plot102 == null)
            {
                // These matrices are passed without MatrixTransWrapper, which gives the same
                // layout as option 1 of LoadingWeights after its double wrap.
                IMatrix loadingWeights = result.GetMatrix("loadingweights");
                IMatrix yLoading = result.GetMatrix("yloadings");
                if (loadingWeights != null && yLoading != null)
                {
                    plot102 = new CustomLinePlot();
                    plot102.Initialize(app);
                    plot102.SetMatrixPLSLoadingsWeights(loadingWeights, yLoading);
                    plot102.SetSelectionType(SelectionType.Both);
                    plot102.SetOptimalPC(optimalPC);                    
                    plot102.SetXAxisText("X-Variables");
                    plot102.MoveToOptimalPC();
                    AddResultContextMenu(plot102);
                    plot102.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot102.SetVariableOutliers(varOutlierList);
                    variableLinker.AddControl(plot102);
                }
            }
            


            //Add the plots to the workspace
            if (plot101 != null)
            {
                // AddControl runs on every call, so plots reused from an earlier call are placed
                // again after the layout has been reset.
                app.GetWorkspace().AddControl(tabIndex, 0, plot101);
            }

            if (plot102 != null)
            {
                app.GetWorkspace().AddControl(tabIndex, 1, plot102);
            }

            return true;
        }

        /// <summary>
        /// Builds one regression-coefficient view chosen by subOption. Options 1 and 2 use
        /// "betaweighted" and options 3 and 4 use "beta"; odd options give a line plot and even
        /// options a surface plot. Each view is built new and replaces the active control. A
        /// missing matrix or any other subOption value leaves the workspace unchanged, and the
        /// method returns true in every case.
        /// </summary>
        private bool RegressionCoeffs(int subOption)
        {
            IMatrix betaWeighted = result.GetMatrix("betaweighted");
            IMatrix betaCoefficients = result.GetMatrix("beta");
            
            if (subOption == 1)
            {
                if (betaWeighted != null)
                {                                        
                    CustomLinePlot plot = new CustomLinePlot();
                    plot.Initialize(app);
                    // Option 3 calls SetMatrixRegCoEff without this third argument.
                    plot.SetMatrixRegCoEff(betaWeighted, markSigList, "B0W");
                    plot.SetSelectionType(SelectionType.Both);
                    plot.SetOptimalPC(optimalPC);                
                    plot.SetYAxisText("Regression Coefficients (BW)");
                    plot.SetPlotTitle("Weighted regression coefficients");
                    plot.MoveToOptimalPC();
                    AddResultContextMenu(plot);                    
                    plot.SetVariableOutliers(varOutlierList);
                    plot.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot.MarkSignificantXVars();

                    // As in ImportantVariables, the plot type changes only when uncertainty limits
                    // exist.
                    if (uncertLimMatrix != null)
                    {
                        plot.ChangePlotType(2);
                        plot.ShowUncertaintyLimit(true);
                    }

                    variableLinker.AddControl(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }
            }
            else if (subOption == 2)
            {
                if (betaWeighted != null)
                {
                    // The surface plots are not registered with variableLinker and get no outlier
                    // list, significance marks or uncertainty limits. Their context menu is added
                    // after the plot has replaced the active control.
                    FlexSurfacePlot plot = new FlexSurfacePlot();
                    plot.Initialize(app);
                    plot.SetMatrixRegCoeff(betaWeighted);
                    plot.SetOptimalPC(optimalPC);
                    
                    plot.SetXAxisText("X-variable");
                    plot.SetYAxisText("Y-variable");
                    plot.SetZAxisText("B coefficients");
                    plot.SetPlotTitle("Regression Coefficients (BW)");
                    app.GetWorkspace().ReplaceActiveControl(plot);
                    AddResultContextMenu(plot);
                }
            }
            else if (subOption == 3)
            {
                if (betaCoefficients != null)
                {                    
                    CustomLinePlot plot = new CustomLinePlot();
                    plot.Initialize(app);
                    plot.SetMatrixRegCoEff(betaCoefficients, markSigList);
                    plot.SetSelectionType(SelectionType.Both);
                    plot.SetOptimalPC(optimalPC);                                    
                    plot.SetYAxisText("Regression Coefficients (B)");
                    plot.SetPlotTitle("Regression coefficients");
                    plot.MoveToOptimalPC();
                    AddResultContextMenu(plot);                    
                    plot.SetVariableOutliers(varOutlierList);
                    plot.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot.MarkSignificantXVars();

                    if (uncertLimMatrix != null)
                    {
                        plot.ChangePlotType(2);
                        plot.ShowUncertaintyLimit(true);
                    }

                    variableLinker.AddControl(plot);
                    app.GetWorkspace().ReplaceActiveControl(plot);
                }
            }
            else if (subOption == 4)
            {
                if (betaCoefficients != null)
                {
                    FlexSurfacePlot plot = new FlexSurfacePlot();
                    plot.Initialize(app);
                    plot.SetMatrixRegCoeff(betaCoefficients);
                    plot.SetOptimalPC(optimalPC);
                    plot.SetXAxisText("X-variable");
                    plot.SetYAxisText("Y-variable");
                    plot.SetZAxisText("B coefficients");
                    plot.SetPlotTitle("Regression Coefficients (B)");
                    app.GetWorkspace().ReplaceActiveControl(plot);
                    AddResultContextMenu(plot);
                }
            }
            return true;
        }

        /// <summary>
        /// Shows predicted versus reference Y next to the weighted regression coefficients in tab
        /// tabIndex. Like the plots in ImportantVariables, plot121 and plot122 are built only while
        /// they are null and are placed again on every call. plot121 joins sampleLinker and plot122
        /// joins variableLinker.
        /// </summary>
        private bool RegressionPrediction()
        {
            //Show the plots
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SHOW_1_3);
            app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.HORIZONTAL);

            if (plot121 == null)
            {
                IMatrix actualYMatrix = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix referenceYMatrix = null;

                // Under test validation the reference values come from "ytest". Otherwise the
                // keepout-free y is passed both as actual and as reference.
                if (testValidation)
                {
                    referenceYMatrix = result.GetMatrix("ytest");
                }
                else
                {
                    referenceYMatrix = actualYMatrix;
                }

                IMatrix predictedYVal = result.GetMatrix("ypredval");
                IMatrix predictedYCal = result.GetMatrix("ypredcal");
                IMatrix extraVal = result.GetMatrix("extraval");
                IMatrix extraValCal = result.GetMatrix("extravalcal");
                IMatrix expCalVar = result.GetMatrix("expycalvar");
                IMatrix expValVar = result.GetMatrix("expyvalvar");

                // Only these four matrices are required. The extra matrices and the
                // explained-variance matrices are passed even when they are null.
                if (predictedYCal != null && predictedYVal != null && actualYMatrix != null && referenceYMatrix != null)
                {
                    plot121 = new CustomScatterPlot();
                    plot121.Initialize(app);
                    plot121.SetXAxisText("Reference Y");
                    plot121.SetYAxisText("Predicted Y");
                    plot121.SetPlotTitle("Predicted vs. Reference");
                    // The scores matrix is fetched inline and passed without a null check.
                    plot121.SetScoresMatrix(result.GetMatrix("scores"));
                    plot121.SetMatrixPredictedvsMeasured(actualYMatrix, referenceYMatrix, predictedYCal, predictedYVal, extraVal, extraValCal, expCalVar, expValVar);
                    plot121.SetOptimalPC(optimalPC);
                    plot121.MoveToOptimalPC();
                    plot121.EnableRegressionLine();

                    plot121.SetSampleOutliers(samOutlierList);
                    // Sample outliers, sample grouping and row-range creation are set up only on
                    // this plot. The coefficient plots here get variable outliers instead.
                    plot121.EnableSampleGrouping();                                      


                    AddResultContextMenu(plot121);
                    AllowCreateRowRange(plot121);
                    sampleLinker.AddControl(plot121);
                }
            }

            if (plot122 == null)
            {
                IMatrix betaWeighted = result.GetMatrix("betaweighted");
                if (betaWeighted != null)
                {
                    // plot122 is configured the same way as plot101 in ImportantVariables. It is a
                    // separate field, so each tab keeps its own instance.
                    plot122 = new CustomLinePlot();
                    plot122.Initialize(app);
                    plot122.SetMatrixRegCoEff(betaWeighted, markSigList, "B0W");
                    plot122.SetSelectionType(SelectionType.Both);
                    plot122.SetOptimalPC(optimalPC);
                    plot122.MoveToOptimalPC();                    
                    plot122.SetYAxisText("Regression Coefficients (BW)");
                    plot122.SetPlotTitle("Weighted regression coefficients");
                    AddResultContextMenu(plot122);
                    plot122.SetVariableOutliers(varOutlierList);
                    plot122.SetUncertaintyLimitMatrix(uncertLimMatrix);
                    plot122.MarkSignificantXVars();
                    if (uncertLimMatrix != null)
                    {
                        plot122.ChangePlotType(2);
                        plot122.ShowUncertaintyLimit(true);
                    }
                    
                    variableLinker.AddControl(plot122);
                }
            }



            //Add the plots to the workspace
            if (plot121 != null)
            {
                // The plots go to slots 0 and 1 only if they exist; a missing plot leaves its slot
                // empty.
                app.GetWorkspace().AddControl(tabIndex, 0, plot121);
            }

            if (plot122 != null)
            {                
                app.GetWorkspace().AddControl(tabIndex, 1, plot122);
            }

            // True is returned even when both plots stayed null.
            return true;
        }

        /// <summary>
        /// Asks the user, through the modal frmResponseSurface dialog, for the response settings.
        /// It then shows the returned response matrix as a surface plot next to a numeric view of
        /// the same matrix. False is returned only when x, beta or a positive maxpcs value is
        /// missing; a cancelled dialog still returns true and leaves the tab unchanged.
        /// </summary>
        private bool ResponseSurface()
        {
            IMatrix x = result.GetMatrix("x");
            IMatrix y = result.GetMatrix("y");            
            IMatrix beta = result.GetMatrix("beta");
            IMatrix respMatrix = null;

            // maxpcs is stored as text. Null or empty text leaves maxPC at 0, which fails the
            // check below, and text that is not a number makes Convert.ToInt32 throw
            // FormatException. For example, "5" gives 5 and passes the check.
            string strMaxPC = result.GetMetadata("maxpcs");
            int maxPC = 0;

            if (strMaxPC != null && strMaxPC != string.Empty)
                maxPC = Convert.ToInt32(strMaxPC);

            if ( 
                (x != null) && 
                (beta != null) &&
                (maxPC > 0)                
                )
            {
                // x and y are replaced by their versions without keepouts before they reach the
                // dialog. The same reduced x is later passed to SetPLSResponseMatrix.
                x = x.GetMatrixWithoutKeepouts();
                y = y.GetMatrixWithoutKeepouts();

                frmResponseSurface frm = new frmResponseSurface(app);
                frm.rawXMatrix = x;
                frm.rawYMatrix = y;
                frm.betaMatrix = beta;
                frm.maxPC = maxPC;                
                frm.optPC = optimalPC;
                frm.lblPC.Text = "Factor";

                // ShowDialog blocks until the form closes. Only an OK result takes outputMatrix;
                // any other result leaves respMatrix null, so no plot is built.
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    respMatrix = frm.outputMatrix;                     
                }

                CustomSurfacePlot plot = null;
                FlexLinePlot plot51 = null;

                if (respMatrix != null)
                {
                    // The layout changes only after a response matrix exists, so a cancelled
                    // dialog leaves the tab layout as it was.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.SHOW_1_3);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.HORIZONTAL);

                    //Add Plots
                    plot = new CustomSurfacePlot();
                    plot.Initialize(app);
                    // The dialog's nx1 and nx2 are each reduced by one before use; for example nx1
                    // = 3 is passed as 2. The three names are passed in the order x1, x2, y and
                    // also label the two axes.
                    plot.SetPLSResponseMatrix(respMatrix, x, frm.nx1 - 1, frm.nx2 - 1, new string[] { frm.x1VarName, frm.x2VarName, frm.yVarName});
                    plot.SetSelectionModes(false, false, false);
                    plot.SetPlotTitle("Response Surface");
                    plot.SetXAxisText(frm.x1VarName);
                    plot.SetYAxisText(frm.x2VarName);                    
                    plot.SetOptimalPC(optimalPC);
                    plot.ShowLegend(true);
                    AddResultContextMenu(plot);
                    
                    // plot51 shows the same respMatrix in numerical mode only, with its graphical
                    // view turned off.
                    plot51 = new FlexLinePlot();
                    plot51.Initialize(app);
                    plot51.SetMatrix(respMatrix);
                    plot51.SetPlotTitle("Response");
                    plot51.SwitchToNumericalMode();
                    plot51.DisableGraphicalView();
                    AddResultContextMenu(plot51);
                }

                // Both plots are created together in the block above, so this check passes exactly
                // when respMatrix was not null.
                if (plot != null && plot51 != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot51);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Puts a "PLS" submenu, filled by CreateResultMenu, at the top of a grid's context menu,
        /// with no separator; without a menu nothing is added. Each call adds another entry, and
        /// every caller here runs it once, right after creating the control.
        /// </summary>
        private void AddResultContextMenu(CustomDOEGrid plot)
        {
            ContextMenuStrip menu = plot.GetContextMenu();

            if (menu != null)
            {
                ToolStripMenuItem resultMenu = new ToolStripMenuItem("PLS");

                CreateResultMenu(resultMenu);
                
                menu.Items.Insert(0, resultMenu);
            }
        }

        /// <summary>
        /// The chart overload inserts the separator at index 0 first and then the submenu at index
        /// 0. The result is the PLS submenu first, then the separator, then the chart's original
        /// items.
        /// </summary>
        private void AddResultContextMenu(ChartBase plot)
        {
            ContextMenuStrip menu = plot.GetContextMenu();

            if (menu != null)
            {
                menu.Items.Insert(0, new ToolStripSeparator());
                

                ToolStripMenuItem resultMenu = new ToolStripMenuItem("PLS");

                CreateResultMenu(resultMenu);

                menu.Items.Insert(0, resultMenu);                
            }
        }
    }
}
