/*
 * Builds the PLS result plots for three views: variance and RMSE curves per factor, a four-pane
 * sample outlier view, and scatter plots of T scores against U scores. Each method reads named
 * matrices from the shared result, wraps some of them in MatrixTransWrapper, configures line or
 * scatter plots, and puts them into the viewer's tab (tabObj / tabIndex). The subOption argument
 * picks either one plot that replaces the tab's active control or a multi-pane layout, where the
 * layout is set first and plots are then added by pane index. Plots that show samples get
 * samOutlierList and are registered with sampleLinker. Plots kept in the fields plot31 to plot34
 * are built only while still null, so later calls re-add the existing ones.
 */
using System.Collections.Generic;

using ELROTIA;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Viewer for PLS result
    /// </summary>
    public partial class PLSViewer : IResultViewer, IPlugin
    {
        /// <summary>
        /// Mode 1 shows one Y-variance plot, but only if all twelve variance matrices exist. Mode 2
        /// shows X-variance and Y-variance in two panes and does not check the matrices for null
        /// first. Mode 3 shows calibration and validation RMSE. Every path returns true, including
        /// a missing matrix or an unknown subOption, so a caller cannot tell from the result
        /// whether anything was shown.
        /// </summary>
        bool VariancesAndRMSEP(int subOption)
        {
            // Variance
            IMatrix expxTotVar = result.GetMatrix("expxtotal");
            IMatrix expxCalVar = result.GetMatrix("expxcalvar");
            IMatrix expxValVar = result.GetMatrix("expxvalvar");
            IMatrix resxTotVar = result.GetMatrix("resxtot");
            IMatrix resxCalVar = result.GetMatrix("resxcalvar");
            IMatrix resxValVar = result.GetMatrix("resxvalvar");
            IMatrix expyTotVar = result.GetMatrix("expytotal");
            IMatrix expyCalVar = result.GetMatrix("expycalvar");
            IMatrix expyValVar = result.GetMatrix("expyvalvar");
            IMatrix resyTotVar = result.GetMatrix("resytot");
            IMatrix resyValVar = result.GetMatrix("resyvalvar");
            IMatrix resyCalVar = result.GetMatrix("resycalvar");
            // Each of the twelve variance matrices gets a wrapper with the Col suffix. The
            // wrappers are created before any null check, while the raw matrices are still tested
            // for null later in mode 1.
            IMatrix expxTotVarCol = new MatrixTransWrapper(expxTotVar); 
            IMatrix expxCalVarCol = new MatrixTransWrapper(expxCalVar);
            IMatrix expxValVarCol = new MatrixTransWrapper(expxValVar);
            IMatrix resxTotVarCol = new MatrixTransWrapper(resxTotVar);
            IMatrix resxCalVarCol = new MatrixTransWrapper(resxCalVar);
            IMatrix resxValVarCol = new MatrixTransWrapper(resxValVar);
            IMatrix expyTotVarCol = new MatrixTransWrapper(expyTotVar);
            IMatrix expyCalVarCol = new MatrixTransWrapper(expyCalVar);
            IMatrix expyValVarCol = new MatrixTransWrapper(expyValVar);
            IMatrix resyTotVarCol = new MatrixTransWrapper(resyTotVar);
            IMatrix resyValVarCol = new MatrixTransWrapper(resyValVar);
            IMatrix resyCalVarCol = new MatrixTransWrapper(resyCalVar);

            // The list holds no labels, so its entries can only be told apart by position: 0-2 are
            // the X residual total/cal/val, 3-5 the X explained total/cal/val, 6-8 the Y explained
            // total/cal/val, and 9-11 the Y residual total/val/cal. The Y residual triple puts
            // validation before calibration, unlike the others. Keep this order when adding or
            // removing entries.
            List<IMatrix> yVarList = new List<IMatrix>();
            yVarList.Add(resxTotVarCol);
            yVarList.Add(resxCalVarCol);
            yVarList.Add(resxValVarCol);

            yVarList.Add(expxTotVarCol);
            yVarList.Add(expxCalVarCol);
            yVarList.Add(expxValVarCol);

            // Only the Y explained total goes in as its wrapper. The other five Y entries go in as
            // the matrices returned by GetMatrix.
            yVarList.Add(expyTotVarCol);
            yVarList.Add(expyCalVar);
            yVarList.Add(expyValVar);

            yVarList.Add(resyTotVar);
            yVarList.Add(resyValVar);
            yVarList.Add(resyCalVar);
      
            if (subOption == 1)
            {
                // If any of the twelve is missing, this branch builds nothing and the method still
                // returns true, leaving the workspace as it was.
                if (expxTotVar != null && expxCalVar != null && expxValVar != null
                    && resxTotVar != null && resxCalVar != null && resxValVar != null
                    && expyTotVar != null && expyCalVar != null && expyValVar != null
                    && resyTotVar != null && resyValVar != null && resyCalVar != null)
                {
                    plot21 = new CustomLinePlot();
                    plot21.Initialize(this.app);
                    plot21.SetXAxisText("Factors");
                    plot21.SetYAxisText("Y-variance");
                    // The mode passed here equals subOption (1). Mode 2 uses the same list for the
                    // X-variance plot below, and mode 3 uses it for the Y-variance plot.
                    plot21.SetMatrixPLSResVarRMSEP(yVarList, subOption);
                    plot21.SetOptimalPC(optimalPC);
                    plot21.DisableCreateRange();
                    plot21.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot21);
                    // plot21 was assigned a new object just above, so this check always passes.
                    if (plot21 != null)
                    {
                        // ReplaceActiveControl takes no tab argument, so the viewer's tab has to
                        // be made current first. Otherwise the plot would replace the control in
                        // whatever tab is active.
                        app.GetWorkspace().SetCurrentTab(tabObj);
                        app.GetWorkspace().ReplaceActiveControl(plot21);
                        return true;
                    }
                    
                }
                
            }
            else if (subOption == 2)
            {
                // The two-pane layout must be set before AddControl places the plots at panes 0
                // and 1.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TableLayoutTwoVertical);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.VerticalOrientation);


                plot21 = new CustomLinePlot();
                plot21.Initialize(this.app);
                plot21.SetXAxisText("Factors");
                plot21.SetYAxisText("X-variance");
                // Modes 2 and 3 pick the X and Y variance series from the same twelve-entry list,
                // and the axis titles are set to match.
                plot21.SetMatrixPLSResVarRMSEP(yVarList, 2);
                plot21.SetOptimalPC(optimalPC);
                plot21.DisableCreateRange();
                plot21.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot21);
                plot22 = new CustomLinePlot();
                plot22.Initialize(this.app);
                plot22.SetXAxisText("Factors");
                plot22.SetYAxisText("Y-variance");
                plot22.SetMatrixPLSResVarRMSEP(yVarList, 3);
                plot22.SetOptimalPC(optimalPC);
                plot22.DisableCreateRange();
                plot22.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot22);
                // Both plots were created just above, so this always adds them to panes 0 and 1
                // and returns true.
                if (plot21 != null && plot22 != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot21);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot22);
                    return true;
                }
            }
            else if (subOption == 3)
            {
                // RMSEP
                IMatrix rmseCal = result.GetMatrix("rmsecal");
                IMatrix rmseVal = result.GetMatrix("rmseval");

                // Both RMSE matrices must exist. They are wrapped only inside this check.
                if (rmseCal != null && rmseVal != null)
                {
                    plot23 = new CustomLinePlot();
                    plot23.Initialize(this.app);
                    IMatrix rmseCalCol = new MatrixTransWrapper(rmseCal);
                    IMatrix rmseValCol = new MatrixTransWrapper(rmseVal);
                    plot23.SetMatrixPLSRMSEP(rmseCalCol, rmseValCol);
                    plot23.SetOptimalPC(optimalPC);
                    plot23.SetPlotTitle("Root Mean Square Error");
                    plot23.SetXAxisText("Factors");
                    plot23.SetYAxisText("RMSE");
                    plot23.SetHelpLocation("Partial Least Squares", "plots.htm");
                    this.AddResultContextMenu(plot23);
                }

                // plot23 is a field. If the RMSE matrices are missing but an earlier call built
                // plot23, that earlier plot is shown again.
                if (plot23 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot23);
                    return true;
                }
            }
            // Reached when a branch's condition fails or subOption is not 1, 2 or 3.
            return true;
        }
        /// <summary>
        /// Fills a four-grid tab. Pane 0 shows scores with the Hotelling T² limit, pane 1 a 3D
        /// influence plot, pane 2 X variance per sample and pane 3 Y variance per sample. Each plot
        /// field is built only if it is still null and its input matrices exist. Every existing
        /// plot, new or from an earlier call, is then added to its fixed pane. The method always
        /// returns true.
        /// </summary>
        bool SampleOutliers()
        {
            // Sample outliers
            IWorkspace ws = app.GetWorkspace();
            // The grid layout is set before any AddControl call, so the pane indices 0-3 refer to
            // the four-grid cells.
            ws.SetTabLayout(tabIndex, TabLayout.TableLayoutFourGrid);

            // sample hotelling t^2 - hotelling's t^2 lim
            IMatrix jackScores = result.GetMatrix("jackrotscores");
            IMatrix t2Lim = result.GetMatrix("hotellingt2lim");

            // sample leverage
            IMatrix sampleLeverage = result.GetMatrix("sampleleverage");

            // X explained variance per sample and per factor
            IMatrix expResXCal = result.GetMatrix("expxcalsamp");
            IMatrix expResXVal = result.GetMatrix("expxvalsamp");

            // X residual variance per sample and per factor
            IMatrix resXCal = result.GetMatrix("resxcalsamp");
            IMatrix resXVal = result.GetMatrix("resxvalsamp");

            // Y explained variance per sample and per factor
            IMatrix expResYCal = result.GetMatrix("expycalsamp");
            IMatrix expResYVal = result.GetMatrix("expyvalsamp");
            
            // Y residual variance per sample and per factor
            IMatrix resYCal = result.GetMatrix("resycalsamp");
            IMatrix resYVal = result.GetMatrix("resyvalsamp");

            // Order: X residual cal, val; X explained cal, val; Y residual cal, val; Y explained
            // cal, val. A missing matrix adds a null entry instead of being skipped, so the other
            // entries keep their positions for SetMatrixPLSResExpSamp.
            List<IMatrix> plotList = new List<IMatrix>();
            // The range string is built from GetSize(1) of the same matrix. For example, a size of
            // 6 gives "2-6", which starts the range at 2 and ends it at that size.
            plotList.Add(resXCal == null ? null : new MatrixTransWrapper(resXCal, null, "2-" + resXCal.GetSize(1), true)); // remove latent variable 1 (unexplained variance)
            plotList.Add(resXVal == null ? null : new MatrixTransWrapper(resXVal, null, "2-" + resXVal.GetSize(1), true));
            plotList.Add(expResXCal == null ? null : new MatrixTransWrapper(expResXCal, null, "2-" + expResXCal.GetSize(1), true));
            plotList.Add(expResXVal == null ? null : new MatrixTransWrapper(expResXVal, null, "2-" + expResXVal.GetSize(1), true));
            plotList.Add(resYCal == null ? null : new MatrixTransWrapper(resYCal, null, "2-" + resYCal.GetSize(1), true));
            plotList.Add(resYVal == null ? null : new MatrixTransWrapper(resYVal, null, "2-" + resYVal.GetSize(1), true));
            plotList.Add(expResYCal == null ? null : new MatrixTransWrapper(expResYCal, null, "2-" + expResYCal.GetSize(1), true));
            plotList.Add(expResYVal == null ? null : new MatrixTransWrapper(expResYVal, null, "2-" + expResYVal.GetSize(1), true));


            // Uses the scores field rather than a matrix read here. jackScores is not checked and
            // may be null when passed on.
            if (plot31 == null && scores != null && t2Lim != null)
            {
                plot31 = new CustomScatterPlot();
                plot31.Initialize(this.app);
                // xPlotID and yPlotID are shared viewer state that choose what this scores plot
                // shows on its axes.
                plot31.SetPlotID(xPlotID, yPlotID);
                plot31.SetMatrixPCAScores(scores, t2Lim, jackScores);
                plot31.SetPlotTitle("Scores");
                AllowCreateRowRange(plot31);
                plot31.SetHelpLocation("Partial Least Squares", "plots.htm");                
                plot31.SetSampleOutliers(samOutlierList);
                plot31.EnableSampleGrouping();
                this.AddResultContextMenu(plot31);

                // Registers the scores plot with sampleLinker, like the other sample-level plots
                // in this file.
                sampleLinker.AddControl(plot31);
            }

            // Needs only the four calibration matrices. sampleLeverage is passed on without a null
            // check.
            if (plot32 == null && resXCal != null && resYCal != null && expResXCal != null && expResYCal != null)
            {
                // The explained matrices go through two wrappers: this one, then the column-range
                // wrapper below. The residual matrices get only the range wrapper, applied
                // directly.
                MatrixTransWrapper expResXCalRow = new MatrixTransWrapper(expResXCal);
                MatrixTransWrapper expResYCalRow = new MatrixTransWrapper(expResYCal);

                plot32 = new Custom3DScatterPlot();

                // for X
                CustomScatterPlot influencePlot = new CustomScatterPlot();
                influencePlot.Initialize(this.app);

                // for X
                MatrixTransWrapper modelResXCalColRemove = new MatrixTransWrapper(resXCal, null, "2-" + resXCal.GetSize(1));
                MatrixTransWrapper expResXCalRowColRemove = new MatrixTransWrapper(expResXCalRow, null, "2-" + expResXCalRow.GetSize(1));

                influencePlot.SetMatrixXYInfluence(sampleLeverage, modelResXCalColRemove, expResXCalRowColRemove);
                influencePlot.SetPlotTitle("Influence");
                influencePlot.SetOptimalPC(optimalPC);
                influencePlot.SetHelpLocation("Partial Least Squares", "plots.htm");
                influencePlot.SetSampleOutliers(samOutlierList);
                influencePlot.EnableSampleGrouping();
                this.AddResultContextMenu(influencePlot);
                sampleLinker.AddControl(influencePlot);

                // set 3D plot
                plot32.Initialize(this.app);
                MatrixTransWrapper modelResYCalColRemove = new MatrixTransWrapper(resYCal, null, "2-" + resYCal.GetSize(1));
                MatrixTransWrapper expResYCalRowColRemove = new MatrixTransWrapper(expResYCalRow, null, "2-" + expResYCalRow.GetSize(1));

                plot32.SetOptimalPC(optimalPC);
                // Receives the 2D plot and the leverage, the X and Y residuals, and the X and Y
                // explained matrices, in that order.
                plot32.SetInfluencePlot(influencePlot, sampleLeverage, modelResXCalColRemove, modelResYCalColRemove, expResXCalRowColRemove, expResYCalRowColRemove);
                

                plot32.SetPlotTitle("Influence");
                plot32.DisableCreateRange();
                plot32.SetHelpLocation("Partial Least Squares", "plots.htm");
                this.AddResultContextMenu(plot32);
            }

            // Needs both the calibration and the validation X matrices, because mode 1 of
            // SetMatrixPLSResExpSamp draws on the X entries of plotList.
            if (plot33 == null && expResXCal != null && resXCal != null && expResXVal != null && resXVal != null)
            {
                plot33 = new CustomLinePlot();
                plot33.Initialize(this.app);
                // Mode 1 selects X variance and mode 2 (plot34) Y variance from the same
                // eight-entry plotList.
                plot33.SetMatrixPLSResExpSamp(plotList, 1);
                plot33.SetOptimalPC(optimalPC);
                // Row selection matches the samples on the X axis.
                plot33.SetSelectionType(SelectionType.Row);
                plot33.DisableCreateRange();
                plot33.SetYAxisText("X-Variance");
                plot33.SetXAxisText("Samples");
                plot33.SetHelpLocation("Partial Least Squares", "plots.htm");
                // Called after SetOptimalPC in both per-sample line plots.
                plot33.MoveToOptimalPC();
                plot33.SetSampleOutliers(samOutlierList);

                this.AddResultContextMenu(plot33);

                sampleLinker.AddControl(plot33);
            }

            // Same construction as plot33, but from the Y matrices, with mode 2.
            if (plot34 == null && resYCal != null && resYVal != null && expResYCal != null && expResYVal != null)
            {
                plot34 = new CustomLinePlot();
                plot34.Initialize(this.app);
                plot34.SetMatrixPLSResExpSamp(plotList, 2);
                plot34.SetOptimalPC(optimalPC);
                plot34.SetSelectionType(SelectionType.Row);
                plot34.DisableCreateRange();
                plot34.SetXAxisText("Samples");
                plot34.SetYAxisText("Y-Variance");
                plot34.SetHelpLocation("Partial Least Squares", "plots.htm");
                plot34.MoveToOptimalPC();
                plot34.SetSampleOutliers(samOutlierList);

                this.AddResultContextMenu(plot34);

                sampleLinker.AddControl(plot34);
            }

            // A plot is added only when it exists. Its pane index is fixed, so a missing plot does
            // not shift the others.
            if (plot31 != null)
            {
                ws.AddControl(tabIndex, 0, plot31);
            }
            if (plot32 != null)
            {
                ws.AddControl(tabIndex, 1, plot32);
            }
            if (plot33 != null)
            {
                ws.AddControl(tabIndex, 2, plot33);
            }
            if (plot34 != null)
            {
                ws.AddControl(tabIndex, 3, plot34);
            }

            // Returned whether or not any pane received a plot.
            return true;
        }
        /// <summary>
        /// Plots T scores (the scores field) against U scores (yScores). Mode 1 shows one plot with
        /// a regression line that replaces the active control. Mode 2 shows two panes with X-axis
        /// indices 0 and 1, or a status bar message when either matrix has fewer than two columns.
        /// Mode 3 shows a four-grid with indices 0-3 and no regression line. Always returns true.
        /// </summary>
        bool XYRelationOutliers(int subOption)
        {
            // Unlike the other methods' plots, these are locals, so they are rebuilt on every call
            // and every "== null" test below succeeds.
            CustomScatterPlot plot41 = null;
            CustomScatterPlot plot42 = null;
            CustomScatterPlot plot43 = null;
            CustomScatterPlot plot44 = null;
            if (subOption==1)
            {
                if ( yScores != null && scores != null)
                {
                    plot41 = new CustomScatterPlot();
                    plot41.Initialize(this.app);
                    plot41.SetPlotTitle("X-Y Relation Outliers");
                    plot41.SetXAxisText("T Scores");
                    plot41.SetYAxisText("U Scores");
                    // The scores matrix is fetched from the result again here, while
                    // SetMatrixXYRelationOutliers receives the scores field.
                    plot41.SetScoresMatrix(result.GetMatrix("scores"));
                    plot41.SetMatrixXYRelationOutliers(scores, yScores);
                    plot41.SetOptimalPC(optimalPC);
                    plot41.EnableRegressionLine();
                    plot41.DisableCreateRange();
                    plot41.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot41.SetSampleOutliers(samOutlierList);
                    plot41.EnableSampleGrouping();
                    this.AddResultContextMenu(plot41);
                    sampleLinker.AddControl(plot41);
                }

                // If either score matrix is missing, nothing is shown and no message is given.
                if (plot41 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot41);
                }
            }
            else if (subOption==2)
            {

                // Both matrices need more than one column. For example, 3 T-score columns and 1
                // U-score column fails here and leads to the status bar message.
                if(yScores != null && scores != null && yScores.GetSize(1) > 1 && scores.GetSize(1) >1)
                {
                    // The layout and orientation are set before AddControl places the plots at
                    // panes 0 and 1.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TableLayoutTwoVertical);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.VerticalOrientation);
                    if (plot41 == null && yScores != null && scores != null)
                    {
                        plot41 = new CustomScatterPlot();
                        plot41.Initialize(this.app);
                        plot41.SetPlotTitle("X-Y Relation Outliers");
                        plot41.SetXAxisText("T Scores");
                        plot41.SetYAxisText("U Scores");
                        plot41.SetScoresMatrix(result.GetMatrix("scores"));
                        plot41.SetMatrixXYRelationOutliers(scores, yScores);
                        plot41.SetOptimalPC(optimalPC);
                        // Panes 0 and 1 get X-axis indices 0 and 1. The mode 1 plot sets no index.
                        plot41.SetXAxisIndex(0);
                        plot41.EnableRegressionLine();
                        plot41.DisableCreateRange();
                        plot41.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot41.SetSampleOutliers(samOutlierList);
                        plot41.EnableSampleGrouping();
                        this.AddResultContextMenu(plot41);
                        sampleLinker.AddControl(plot41);
                    }

                    if (plot42 == null && yScores != null && scores != null)
                    {
                        plot42 = new CustomScatterPlot();
                        plot42.Initialize(this.app);
                        plot42.SetPlotTitle("X-Y Relation Outliers");
                        plot42.SetXAxisText("T Scores");
                        plot42.SetYAxisText("U Scores");
                        plot42.SetScoresMatrix(result.GetMatrix("scores"));
                        plot42.SetMatrixXYRelationOutliers(scores, yScores);
                        plot42.SetOptimalPC(optimalPC);
                        plot42.SetXAxisIndex(1);
                        plot42.EnableRegressionLine();
                        plot42.DisableCreateRange();
                        plot42.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot42.SetSampleOutliers(samOutlierList);
                        plot42.EnableSampleGrouping();
                        this.AddResultContextMenu(plot42);
                        sampleLinker.AddControl(plot42);
                    }


                    if (plot41 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot41);
                    }

                    if (plot42 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot42);
                    }
                }
                else
                {
                    // The plot cannot be built, so the user is told through the status bar instead
                    // of a new plot.
                    app.SetStatusBarTextBlink("Plot cannot be viewed",0);
                }
            }
            else if (subOption == 3)
            {
                // The test is the same as in mode 2, but the grid below uses X-axis indices up to
                // 3.
                if(yScores.GetSize(1) > 1 && scores.GetSize(1) >1)
                {
                    // The four-grid layout is set before any plot is added, matching pane indices
                    // 0-3.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TableLayoutFourGrid);

                    if (plot41 == null && yScores != null && scores != null)
                    {
                        plot41 = new CustomScatterPlot();
                        plot41.Initialize(this.app);
                        plot41.SetPlotTitle("X-Y Relation Outliers");
                        plot41.SetXAxisText("T Scores");
                        plot41.SetYAxisText("U Scores");
                        plot41.SetScoresMatrix(result.GetMatrix("scores"));
                        plot41.SetMatrixXYRelationOutliers(scores, yScores);
                        plot41.SetOptimalPC(optimalPC);
                        plot41.SetXAxisIndex(0);
                        // This mode leaves out EnableRegressionLine, unlike modes 1 and 2.
                        plot41.DisableCreateRange();
                        plot41.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot41.SetSampleOutliers(samOutlierList);
                        plot41.EnableSampleGrouping();
                        this.AddResultContextMenu(plot41);
                        sampleLinker.AddControl(plot41);
                    }

                    if (plot42 == null && yScores != null && scores != null)
                    {
                        plot42 = new CustomScatterPlot();
                        plot42.Initialize(this.app);
                        plot42.SetPlotTitle("X-Y Relation Outliers");
                        plot42.SetXAxisText("T Scores");
                        plot42.SetYAxisText("U Scores");
                        plot42.SetScoresMatrix(result.GetMatrix("scores"));
                        plot42.SetMatrixXYRelationOutliers(scores, yScores);
                        plot42.SetOptimalPC(optimalPC);
                        plot42.SetXAxisIndex(1);
                        plot42.DisableCreateRange();
                        plot42.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot42.SetSampleOutliers(samOutlierList);
                        plot42.EnableSampleGrouping();
                        this.AddResultContextMenu(plot42);
                        sampleLinker.AddControl(plot42);
                    }

                    if (plot43 == null && yScores != null && scores != null)
                    {
                        plot43 = new CustomScatterPlot();
                        plot43.Initialize(this.app);
                        plot43.SetPlotTitle("X-Y Relation Outliers");
                        plot43.SetXAxisText("T Scores");
                        plot43.SetYAxisText("U Scores");
                        plot43.SetScoresMatrix(result.GetMatrix("scores"));
                        plot43.SetMatrixXYRelationOutliers(scores, yScores);
                        plot43.SetOptimalPC(optimalPC);
                        // Each of the four panes gets its own X-axis index, from 0 for plot41 to 3
                        // for plot44, all built from the same two score matrices.
                        plot43.SetXAxisIndex(2);
                        plot43.DisableCreateRange();
                        plot43.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot43.SetSampleOutliers(samOutlierList);
                        plot43.EnableSampleGrouping();
                        this.AddResultContextMenu(plot43);
                        sampleLinker.AddControl(plot43);
                    }

                    if (plot44 == null && yScores != null && scores != null)
                    {
                        plot44 = new CustomScatterPlot();
                        plot44.Initialize(this.app);
                        plot44.SetPlotTitle("X-Y Relation Outliers");
                        plot44.SetXAxisText("T Scores");
                        plot44.SetYAxisText("U Scores");
                        plot44.SetScoresMatrix(result.GetMatrix("scores"));
                        plot44.SetMatrixXYRelationOutliers(scores, yScores);
                        plot44.SetOptimalPC(optimalPC);
                        plot44.SetXAxisIndex(3);
                        plot44.DisableCreateRange();
                        plot44.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot44.SetSampleOutliers(samOutlierList);
                        plot44.EnableSampleGrouping();
                        this.AddResultContextMenu(plot44);
                        sampleLinker.AddControl(plot44);
                    }

                    // The plots go into panes 0 to 3 in the order of their X-axis index.
                    if (plot41 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot41);
                    }
                    if (plot42 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot42);
                    }

                    if (plot43 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 2, plot43);
                    }

                    if (plot44 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 3, plot44);
                    }
                }
            }
            // Every mode ends here with true, including the mode 2 failure that only sets the
            // status bar message.
            return true;
        }



    }
}
