/*
 * Builds and shows the residual, influence and Hotelling T² plots for a PLS result, picking them
 * by a sub-option code. Each case reads named matrices from the result and builds a plot only when
 * the matrices it checks are non-null. Most plots get the optimal PC, outlier lists, help location
 * and result context menu, and join the sample or variable linker. Multi-plot options set a tab
 * layout and fill numbered slots of the tab at tabIndex, while single-plot options replace the
 * workspace's active control. A missing matrix silently skips its plot; every recognised option
 * still returns true and only an unknown code returns false.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class PLSViewer : IResultViewer, IPlugin
    {
        #region Residuals
        /// <summary>
        /// Shows the residual plots of the chosen sub-option in the workspace.
        /// Returns false for an unhandled sub-option.
        /// </summary>
        /// <param name="subOption"></param>
        /// <returns></returns>
        private bool Residuals(int subOption)
        {
            // quick access to residual matrices within each case
            IMatrix resxcal2 = null, resyval3 = null;
            // scat is shared by several cases and starts as null on every call, so a case that
            // could not build its scatter plot leaves it null and the later null check skips
            // placing it in the workspace.
            CustomScatterPlot scat = null;
            // Cases that end in break fall through to the final return true, so a recognised
            // option reports success even when none of its matrices existed and nothing was shown;
            // only the default branch returns false.
            switch (subOption)
            {
                // Builds up to four plots for a four-pane tab: the influence plot (slot 0),
                // Q-residual vs Hotelling T² (slot 1), Hotelling T² per sample (slot 2) and
                // Q-residuals per sample (slot 3). Each plot is built on its own, so one missing
                // matrix leaves only its own slot empty.
                case (int)ResultFunctionOption.ResidualsVsHotellingT2:
                    // get a workspace
                    IWorkspace workspace = app.GetWorkspace();
                    
                    // The layout is set before any control is added, and the AddControl calls at
                    // the end of this case use slot indexes 0 to 3 to match this four-pane layout.
                    workspace.SetTabLayout(tabIndex, TabLayout.Four);

                    IMatrix sampleLeverage = result.GetMatrix("sampleleverage");
                    // Locals declared in this case section (resxcal, expxcal, resycal, expycal,
                    // expyval) share the whole switch's declaration scope, so later cases assign
                    // to them without redeclaring. The compiler requires each of those cases to
                    // assign them before reading, because values from this case do not carry over
                    // when another option runs.
                    IMatrix resxcal = result.GetMatrix("resxcalsamp");// (sample side) "resxmodsamp"
                    IMatrix expxcal = result.GetMatrix("expxcalsamp");// (sample side) "expxmodsamp"
                    IMatrix resycal = result.GetMatrix("resycalsamp");// (sample side) "resymodsamp"
                    IMatrix expycal = result.GetMatrix("expycalsamp");// (sample side) "expymodsamp"
                    IMatrix hotellingt2lim = result.GetMatrix("hotellingt2lim");
                    // The two limit matrices are not part of any null check here; whatever
                    // GetMatrix returned is handed to the plots as it is.
                    IMatrix qreslim = result.GetMatrix("qreslim");
                    // predicitive matrices
                    IMatrix resxval = result.GetMatrix("resxvalsamp");
                    IMatrix expxval = result.GetMatrix("expxvalsamp");
                    IMatrix resyval = result.GetMatrix("resyvalsamp");
                    IMatrix expyval = result.GetMatrix("expyvalsamp");

                    // influencePlot stays null unless the leverage and all four calibration
                    // matrices exist, and that null is what later keeps slot 0 empty.
                    CustomScatterPlot influencePlot = null;
                    if (sampleLeverage != null
                        && resxcal != null && expxcal != null
                        && resycal != null && expycal != null
                        && resxcal != null && expxcal != null)
                    {
                        influencePlot = new CustomScatterPlot();
                        influencePlot.Initialize(app);

                        // Each calibration matrix is wrapped with a range text built from its size
                        // along dimension 1. For example, a size of 6 gives "2-6". The
                        // string.Format form and the "+" concatenation on the next lines produce
                        // identical text, so all four matrices are wrapped alike.
                        MatrixTransWrapper resxcalPlus2 = new MatrixTransWrapper(resxcal, null, string.Format("2-{0}", resxcal.GetSize(1)));
                        MatrixTransWrapper expxcalPlus2 = new MatrixTransWrapper(expxcal, null, "2-" + expxcal.GetSize(1));
                        MatrixTransWrapper resycalPlus2 = new MatrixTransWrapper(resycal, null, string.Format("2-{0}", resycal.GetSize(1)));
                        MatrixTransWrapper expycalPlus2 = new MatrixTransWrapper(expycal, null, "2-" + expycal.GetSize(1));

                        influencePlot.SetXAxisText("Leverage");
                        influencePlot.SetYAxisText("Residual X-variance");

                        // Argument order is leverage, then the wrapped residual X, explained X,
                        // residual Y and explained Y, then the Hotelling T² limit and the
                        // Q-residual limit.
                        influencePlot.SetMatrixInfluenceXYHotT2AndQResLimit(sampleLeverage, resxcalPlus2, expxcalPlus2, resycalPlus2, expycalPlus2, hotellingt2lim, qreslim);
                        influencePlot.SetOptimalPC(this.optimalPC);
                        influencePlot.DisableCreateRange();
                        influencePlot.SetPlotTitle("Influence");
                        influencePlot.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        influencePlot.SetSampleOutliers(samOutlierList);
                        influencePlot.EnableSampleGrouping();
                        // Every plot in this method that calls MoveToOptimalPC calls SetOptimalPC
                        // on it first, and this one does so after its data, outliers and grouping
                        // are set.
                        influencePlot.MoveToOptimalPC();

                        this.AddResultContextMenu(influencePlot);

                        // Registering with sampleLinker joins this plot to the other
                        // sample-indexed plots of this viewer.
                        this.sampleLinker.AddControl((IMatrixViewer)influencePlot);
                    }

                    IMatrix ssqPredHT2 = result.GetMatrix("hotellingt2");
                    IMatrix qresxcal = result.GetMatrix("qresxcalsamp");
                    CustomScatterPlot residualsVsHotellingT2 = null;
                    // Needs only the Hotelling T² values and the calibration Q-residuals, so this
                    // plot can appear even when the influence plot above could not be built.
                    if (ssqPredHT2 != null && qresxcal != null)
                    {
                        residualsVsHotellingT2 = new CustomScatterPlot();
                        residualsVsHotellingT2.Initialize(app);

                        residualsVsHotellingT2.SetXAxisText("Hotelling T²");
                        residualsVsHotellingT2.SetYAxisText("Q-residual");

                        // The Q-residuals get the same "2-" range wrapper while the Hotelling T²
                        // matrix goes in unwrapped. The argument order is Q matrix, Q limit, T²
                        // matrix, T² limit.
                        residualsVsHotellingT2.SetMatrixInlierVsHotellingT2(new MatrixTransWrapper(qresxcal, null, "2-" + qresxcal.GetSize(1)), qreslim, ssqPredHT2, hotellingt2lim);
                        residualsVsHotellingT2.SetOptimalPC(this.optimalPC);
                        residualsVsHotellingT2.DisableCreateRange();
                        residualsVsHotellingT2.SetPlotTitle("Influence");
                        residualsVsHotellingT2.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        residualsVsHotellingT2.SetSampleOutliers(samOutlierList);
                        residualsVsHotellingT2.EnableSampleGrouping();
                        residualsVsHotellingT2.MoveToOptimalPC();

                        this.AddResultContextMenu(residualsVsHotellingT2);

                        this.sampleLinker.AddControl((IMatrixViewer)residualsVsHotellingT2);
                    }

                    IMatrix hotellingt2limplot = result.GetMatrix("hotellingt2lim");
                    CustomLinePlot hotellingt2ChartY = null;
                    // Unlike the two scatter plots, this line plot also requires its limit matrix
                    // to be non-null.
                    if (ssqPredHT2 != null && hotellingt2limplot != null)
                    {
                        hotellingt2ChartY = new CustomLinePlot();
                        hotellingt2ChartY.Initialize(app);
                        hotellingt2ChartY.SetXAxisText("Samples");
                        // The Hotelling T² values are wrapped with no range text, unlike the
                        // Q-residual line plot below, which uses the "2-" range.
                        hotellingt2ChartY.SetMatrixPCAHotellingT2(new MatrixTransWrapper(ssqPredHT2), hotellingt2limplot);
                        // Row selection matches the x-axis of samples, one point per row.
                        hotellingt2ChartY.SetSelectionType(SelectionType.Row);
                        hotellingt2ChartY.SetPlotTitle("Hotelling T² Statistics");
                        hotellingt2ChartY.SetOptimalPC(this.optimalPC);
                        hotellingt2ChartY.DisableCreateRange();
                        hotellingt2ChartY.SetYAxisText("Hotelling T² Statistics");
                        hotellingt2ChartY.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        hotellingt2ChartY.SetSampleOutliers(samOutlierList);
                        hotellingt2ChartY.MoveToOptimalPC();

                        this.AddResultContextMenu(hotellingt2ChartY);

                        this.sampleLinker.AddControl((IMatrixViewer)hotellingt2ChartY);
                    }

                    CustomLinePlot qresxcalY = null;
                    if (qresxcal != null)
                    {
                        qresxcalY = new CustomLinePlot();
                        qresxcalY.Initialize(app);
                        qresxcalY.SetXAxisText("Samples");
                        qresxcalY.SetMatrixQResidualLimit(new MatrixTransWrapper(qresxcal, null, "2-" + qresxcal.GetSize(1), true), qreslim);
                        qresxcalY.SetSelectionType(SelectionType.Row);
                        qresxcalY.SetPlotTitle("Q-residuals");
                        qresxcalY.SetOptimalPC(this.optimalPC);
                        qresxcalY.DisableCreateRange();
                        qresxcalY.SetYAxisText("X-Variance");
                        qresxcalY.SetHelpLocation("Principal Components Analysis", "plots.htm");
                        qresxcalY.SetSampleOutliers(samOutlierList);
                        qresxcalY.MoveToOptimalPC();

                        this.AddResultContextMenu(qresxcalY);
                        this.sampleLinker.AddControl((IMatrixViewer)qresxcalY);
                    }

                    // Controls are placed only after all four plots are built, and each slot is
                    // filled only when its plot exists. A missing plot leaves that pane empty
                    // rather than shifting the others up.
                    if (influencePlot != null) // linked by sample
                        workspace.AddControl(tabIndex, 0, influencePlot);

                    if (residualsVsHotellingT2 != null) // linked by sample
                        workspace.AddControl(tabIndex, 1, residualsVsHotellingT2);

                    if (hotellingt2ChartY != null) // linked by sample (enforce trend)
                        workspace.AddControl(tabIndex, 2, hotellingt2ChartY);

                    if (qresxcalY != null) // linked by sample
                        workspace.AddControl(tabIndex, 3, qresxcalY);
                        
                    // Returning here instead of breaking gives the same result as the final return
                    // true.
                    return true;

                // Single-plot case: the scatter plot replaces the active control only when all
                // four prediction and residual matrices exist. Otherwise the workspace is left
                // unchanged.
                case (int)ResultFunctionOption.ResidualsVsYPred:
                    IMatrix ypredcal = result.GetMatrix("ypredcal");
                    IMatrix ypredval = result.GetMatrix("ypredval");
                    IMatrix yresiduals = result.GetMatrix("yresiduals");
                    IMatrix studtresiduals = result.GetMatrix("studtresiduals");

                    if (ypredcal != null && ypredval != null && yresiduals != null && studtresiduals != null)
                    {
                        scat = new CustomScatterPlot();
                        scat.Initialize(app);

                        scat.SetScoresMatrix(result.GetMatrix("scores"));
                        // Argument order is calibration prediction, validation prediction,
                        // studentized residuals, then raw Y-residuals. ResidVarAndInf passes the
                        // same matrices in the same order.
                        scat.SetMatrixyResvsyPred(ypredcal, ypredval, studtresiduals, yresiduals);
                        scat.SetOptimalPC(this.optimalPC);

                        scat.SetXAxisText("Predicted Y");
                        scat.SetYAxisText("Y-residuals");
                        scat.SetHelpLocation("Partial Least Squares", "plots.htm");
                        scat.SetSampleOutliers(samOutlierList);
                        scat.EnableSampleGrouping();
                        scat.MoveToOptimalPC();

                        this.AddResultContextMenu(scat);
                        this.sampleLinker.AddControl((IMatrixViewer)scat);
                    }

                    if (scat != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(scat);
                    }

                    break;
                case (int)ResultFunctionOption.PCAResidDistromm: //"Studentized Residuals of y"
                    // Despite the local names, ypredcal2 holds the Y-residuals and ypredval2 the
                    // studentized residuals, and they are passed to the CND plot in that order.
                    IMatrix ypredcal2 = result.GetMatrix("yresiduals");
                    IMatrix ypredval2 = result.GetMatrix("studtresiduals");
                    CustomCNDPlot plot2 = null;

                    if (ypredcal2 != null && ypredval2 != null)
                    {
                        plot2 = new CustomCNDPlot();
                        plot2.Initialize(app);

                        plot2.SetScoresMatrix(result.GetMatrix("scores"));
                        plot2.SetMatrixPatterns(ypredcal2, ypredval2);
                        plot2.SetOptimalPC(optimalPC);

                        // The regression line and range creation are switched off before the title
                        // and axes are set.
                        plot2.DisableRegressionLine();
                        plot2.DisableCreateRange();
                        plot2.SetPlotTitle("Y-residuals");
                        plot2.SetXAxisText("Y-residuals");
                        plot2.SetYAxisText("");
                        plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot2.SetSampleOutliers(samOutlierList);
                        plot2.EnableSampleGrouping();
                        plot2.MoveToOptimalPC();

                        this.AddResultContextMenu(plot2);

                        this.sampleLinker.AddControl((IMatrixViewer)plot2);
                    }

                    if (plot2 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot2);
                    }
                    break;
                case (int)ResultFunctionOption.PCAResidDist:
                    IMatrix resxresiduals = result.GetMatrix("yresiduals");
                    IMatrix studresiduals = result.GetMatrix("studtresiduals");

                    // scores here is the class field, not a matrix read in this case, so a null
                    // field prevents the plot even when both residual matrices exist. The scores
                    // matrix given at the next SetScoresMatrix call is fetched fresh from the
                    // result.
                    if (scores != null && resxresiduals != null && studresiduals != null)
                    {
                        scat = new CustomScatterPlot();
                        scat.Initialize(app);

                        scat.SetScoresMatrix(result.GetMatrix("scores"));
                        scat.SetMatrixyResvsScores(scores, resxresiduals, studresiduals);
                        scat.SetOptimalPC(this.optimalPC);

                        scat.SetYAxisText("Y-residuals");
                        scat.SetPlotTitle("Y-residuals vs. Scores");
                        scat.SetHelpLocation("Partial Least Squares", "plots.htm");
                        scat.SetSampleOutliers(samOutlierList);
                        scat.EnableSampleGrouping();
                        scat.MoveToOptimalPC();

                        this.AddResultContextMenu(scat);
                        this.sampleLinker.AddControl((IMatrixViewer)scat);
                    }

                    if (scat != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(scat);
                    }
                    break;

                case (int)ResultFunctionOption.InfluencePlot:
                    IMatrix expxcal3 = result.GetMatrix("expxcalsamp");
                    IMatrix resycal3 = result.GetMatrix("resycalsamp");
                    IMatrix resxcal3 = result.GetMatrix("resxcalsamp");
                    IMatrix expycal3 = result.GetMatrix("expycalsamp");

                    // These assignments reuse the outer locals. Each matrix is wrapped only when
                    // it is non-null, so a missing matrix becomes null for the check below instead
                    // of failing on GetSize.
                    expxcal = expxcal3 != null ? new MatrixTransWrapper(expxcal3, null, "2-" + expxcal3.GetSize(1)) : null;
                    resycal = resycal3 != null ? new MatrixTransWrapper(resycal3, null, "2-" + resycal3.GetSize(1)) : null;
                    resxcal = resxcal3 != null ? new MatrixTransWrapper(resxcal3, null, "2-" + resxcal3.GetSize(1)) : null;
                    expycal = expycal3 != null ? new MatrixTransWrapper(expycal3, null, "2-" + expycal3.GetSize(1)) : null;

                    IMatrix sampleLeverage2 = result.GetMatrix("sampleleverage");
                    // plot32 is class state rather than a local. It is reset to null first so that
                    // a failed build leaves null, and the later check then skips showing a plot
                    // left over from an earlier call.
                    plot32 = null;
                    if (expxcal != null && resxcal != null && expycal != null && resycal != null)
                    {
                        plot32 = new Custom3DScatterPlot();

                        // The 3D plot wraps a 2D scatter plot: scatplot is set up with leverage
                        // against residual and explained X, then handed to plot32 along with all
                        // five matrices. In this case scatplot joins the sample linker, while
                        // plot32 only gets the context menu.
                        CustomScatterPlot scatplot = new CustomScatterPlot();
                        scatplot.Initialize(this.app);

                        scatplot.SetScoresMatrix(result.GetMatrix("scores"));
                        scatplot.SetMatrixXYInfluence(sampleLeverage2, resxcal, expxcal);
                        scatplot.SetOptimalPC(optimalPC);
                        scatplot.SetHelpLocation("Partial Least Squares", "plots.htm");

                        scatplot.SetSampleOutliers(samOutlierList);
                        scatplot.EnableSampleGrouping();

                        this.AddResultContextMenu(scatplot);
                        this.sampleLinker.AddControl((IMatrixViewer)scatplot);

                        plot32.Initialize(app);
                        plot32.SetOptimalPC(this.optimalPC);
                        plot32.SetInfluencePlot(scatplot, sampleLeverage2, resxcal, resycal, expxcal, expycal);
                        plot32.DisableCreateRange();
                        plot32.SetPlotTitle("Influence");
                        plot32.SetHelpLocation("Partial Least Squares", "plots.htm");
                        this.AddResultContextMenu(plot32);
                        // SelectXVariable is called last, after SetInfluencePlot has given plot32
                        // its scatter plot and matrices.
                        plot32.SelectXVariable();
                    }
                    if (plot32 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot32);
                    }
                    break;

                case (int)ResultFunctionOption.ResidualVariance:
                    // All eight matrices are required, and a missing one means nothing is shown.
                    // resyval3 is also declared outside the switch, so it is wrapped once here
                    // without a range.
                    resxcal = result.GetMatrix("expxcalsamp");
                    resxcal2 = result.GetMatrix("resxcalsamp");
                    IMatrix resxval3 = result.GetMatrix("resxvalsamp");
                    IMatrix expxval3 = result.GetMatrix("expxvalsamp");
                    expycal = result.GetMatrix("expycalsamp");
                    resycal = result.GetMatrix("resycalsamp");
                    // resyval3 gets a second, range-building wrapper in the list below, and the
                    // "2-" range there is computed from the size of this first wrapper.
                    resyval3 = result.GetMatrix("resyvalsamp") != null ? new MatrixTransWrapper(result.GetMatrix("resyvalsamp")) : null;
                    expyval = result.GetMatrix("expyvalsamp");

                    if (resxcal2 != null && resxval3 != null && resxcal != null && expxval3 != null && resycal != null && resyval3 != null && expycal != null && expyval != null)
                    {
                        CustomLinePlot residualVsIndCal = new CustomLinePlot();
                        residualVsIndCal.Initialize(this.app);

                        // List order follows the result keys resxcalsamp, resxvalsamp,
                        // expxcalsamp, expxvalsamp, resycalsamp, resyvalsamp, expycalsamp,
                        // expyvalsamp. Reordering the Add calls changes which matrix sits in each
                        // position passed to the plot.
                        List<IMatrix> variances = new List<IMatrix>();
                        variances.Add(new MatrixTransWrapper(resxcal2, null, "2-" + resxcal2.GetSize(1), true));
                        variances.Add(new MatrixTransWrapper(resxval3, null, "2-" + resxval3.GetSize(1), true));
                        variances.Add(new MatrixTransWrapper(resxcal, null, "2-" + resxcal.GetSize(1), true));
                        variances.Add(new MatrixTransWrapper(expxval3, null, "2-" + expxval3.GetSize(1), true));
                        variances.Add(new MatrixTransWrapper(resycal, null, "2-" + resycal.GetSize(1), true));
                        variances.Add(new MatrixTransWrapper(resyval3, null, "2-" + resyval3.GetSize(1), true));
                        variances.Add(new MatrixTransWrapper(expycal, null, "2-" + expycal.GetSize(1), true));
                        variances.Add(new MatrixTransWrapper(expyval, null, "2-" + expyval.GetSize(1), true));
                        
                        residualVsIndCal.SetScoresMatrix(result.GetMatrix("scores"));
                        // The YResiduals case passes 0 at this position with a variables note, the
                        // counterpart of the 1 here.
                        residualVsIndCal.SetMatrixXYResExpSamp(variances, 1 /*tells sample*/);
                        residualVsIndCal.SetSelectionType(SelectionType.Row);
                        residualVsIndCal.SetOptimalPC(optimalPC);
                        residualVsIndCal.DisableCreateRange();
                        residualVsIndCal.SetXAxisText("Samples");
                        residualVsIndCal.SetYAxisText("X-Variance");
                        residualVsIndCal.SetPlotTitle("Residual Sample Variance");
                        residualVsIndCal.SetHelpLocation("Partial Least Squares", "plots.htm");
                        residualVsIndCal.SetSampleOutliers(samOutlierList);
                        residualVsIndCal.MoveToOptimalPC();

                        this.AddResultContextMenu(residualVsIndCal);
                        this.sampleLinker.AddControl((IMatrixViewer)residualVsIndCal);

                        // The plot replaces the active control only from inside the all-matrices
                        // block, so a missing matrix leaves the workspace as it was.
                        if (residualVsIndCal != null)
                        {
                            app.GetWorkspace().ReplaceActiveControl(residualVsIndCal);
                        }
                    }
                    break;
                case (int)ResultFunctionOption.XResiduals:
                    // Plots residuals per sample: the x-axis is samples, the last argument is 1,
                    // and the plot uses the sample outliers and sample linker.
                    IMatrix resxvars = result.GetMatrix("xresiduals");
                    IMatrix resyvars = result.GetMatrix("yresiduals");
                    IMatrix studtresiduals2 = result.GetMatrix("studtresiduals");
                    CustomLinePlot plot8 = null;

                    if (resxvars != null && resyvars != null && studtresiduals2 != null)
                    {
                        plot8 = new CustomLinePlot();
                        plot8.Initialize(app);

                        plot8.SetScoresMatrix(result.GetMatrix("scores"));
                        // The plot type is assigned before the matrices are handed over with
                        // SetMatrixResidualsXY.
                        plot8.plotType = CustomLinePlot.PlotType.ResidualsPerSample;
                        plot8.SetMatrixResidualsXY(resxvars, resyvars, studtresiduals2, 1);
                        plot8.SetSelectionType(SelectionType.Row);
                        plot8.SetOptimalPC(optimalPC);
                        plot8.SetXAxisText("Samples");
                        plot8.SetYAxisText("Y-residuals");
                        plot8.MoveToOptimalPC();
                        plot8.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot8.SetSampleOutliers(samOutlierList);

                        this.AddResultContextMenu(plot8);
                        this.sampleLinker.AddControl((IMatrixViewer)plot8);
                    }

                    if (plot8 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot8);
                    }
                    break;
                case (int)ResultFunctionOption.YResiduals:
                    // Plots residuals per variable: the plot type is XResVariables and the last
                    // argument is 0.
                    IMatrix resxvars2 = result.GetMatrix("xresiduals");
                    IMatrix resyvars2 = result.GetMatrix("yresiduals");
                    IMatrix studtresiduals3 = result.GetMatrix("studtresiduals");
                    CustomLinePlot plot9 = null;

                    if (resxvars2 != null && resyvars2 != null && studtresiduals3 != null)
                    {
                        plot9 = new CustomLinePlot();
                        plot9.Initialize(app);

                        plot9.plotType = CustomLinePlot.PlotType.XResVariables;
                        plot9.SetMatrixResidualsXY(resxvars2, resyvars2, studtresiduals3, /*variables*/ 0);

                        plot9.SetSelectionType(SelectionType.Row);
                        plot9.SetOptimalPC(optimalPC);
                        plot9.SetXAxisText("Variables");
                        plot9.SetYAxisText("X-residuals");
                        plot9.MoveToOptimalPC();
                        plot9.SetHelpLocation("Partial Least Squares", "plots.htm");
                        // Because the x-axis is variables, this plot takes the variable outlier
                        // list and joins variableLinker instead of the sample ones.
                        plot9.SetVariableOutliers(varOutlierList);

                        this.AddResultContextMenu(plot9);
                        this.variableLinker.AddControl((IMatrixViewer)plot9);
                    }

                    if (plot9 != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(plot9);
                    }

                    break;
                case (int)ResultFunctionOption.XResSurf:
                    // Reuses the locals declared in the XResiduals and ResidualsVsYPred sections,
                    // and the compiler requires them to be assigned here before use.
                    resxvars = result.GetMatrix("xresiduals");
                    resyvars = result.GetMatrix("yresiduals");
                    studtresiduals = result.GetMatrix("studtresiduals");
                    CustomSurfacePlot surfplot = null;

                    if (resxvars != null && resyvars != null && studtresiduals != null)
                    {

                        surfplot = new CustomSurfacePlot();
                        surfplot.Initialize(this.app);

                        // The surface plot gets X-residuals, Y-residuals and studentized residuals
                        // together. Unlike the other plots it is given no outlier list and joins
                        // no linker.
                        surfplot.SetSampleAndVariableResiduals(resxvars, resyvars, studtresiduals);
                        surfplot.SetHelpLocation("Partial Least Squares", "plots.htm");
                        surfplot.SetOptimalPC(this.optimalPC);

                        this.AddResultContextMenu(surfplot);

                        surfplot.MoveToOptimalPC();
                    }

                    if (surfplot != null)
                    {
                        app.GetWorkspace().ReplaceActiveControl(surfplot);
                    }
                    break;
                case (int)ResultFunctionOption.ResidVarAndInf:
                    // Two-pane tab with left orientation: the 3D influence plot goes to slot 0 and
                    // Y-residuals vs predicted Y to slot 1, each only if it was built.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Two);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Left);

                    plot32 = null;

                    // Here the matrices are wrapped without range text, unlike the InfluencePlot
                    // case, and the calibration X-residuals stay unwrapped. Sample leverage is
                    // part of this condition.
                    expxcal = result.GetMatrix("expxcalsamp") != null ? new MatrixTransWrapper(result.GetMatrix("expxcalsamp")) : null;
                    resxcal2 = result.GetMatrix("resxcalsamp");
                    expycal = result.GetMatrix("expycalsamp") != null ? new MatrixTransWrapper(result.GetMatrix("expycalsamp")) : null;
                    resycal = result.GetMatrix("resycalsamp") != null ? new MatrixTransWrapper(result.GetMatrix("resycalsamp")) : null;

                    IMatrix sampleLeverage3 = result.GetMatrix("sampleleverage");
                    plot32 = null;
                    if (expxcal != null && resxcal2 != null && expycal != null && resycal != null && sampleLeverage3 != null)
                    {
                        plot32 = new Custom3DScatterPlot();

                        CustomScatterPlot scatplot = new CustomScatterPlot();
                        scatplot.Initialize(app);

                        scatplot.SetScoresMatrix(result.GetMatrix("scores"));
                        // Only the outer plot32 joins the sample linker in this case; the inner
                        // scatplot just gets the context menu.
                        scatplot.SetMatrixXYInfluence(sampleLeverage3, resxcal2, expxcal);
                        scatplot.SetOptimalPC(optimalPC);
                        scatplot.SetHelpLocation("Partial Least Squares", "plots.htm");

                        this.AddResultContextMenu(scatplot);

                        plot32.Initialize(app);
                        plot32.SetOptimalPC(this.optimalPC);
                        plot32.SetInfluencePlot(scatplot, sampleLeverage3, resxcal2, resycal, expxcal, expycal);
                        plot32.DisableCreateRange();
                        plot32.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot32.SetPlotTitle("Influence");
                        plot32.SetSampleOutliers(samOutlierList);
                        plot32.EnableSampleGrouping();

                        this.AddResultContextMenu(plot32);
                        this.sampleLinker.AddControl((IMatrixViewer)plot32);
                    }

                    IMatrix ypredcal3 = result.GetMatrix("ypredcal");
                    IMatrix ypredval4 = result.GetMatrix("ypredval");
                    IMatrix yresiduals3 = result.GetMatrix("yresiduals");
                    IMatrix studtresiduals4 = result.GetMatrix("studtresiduals");

                    // scat is set to null before building, so the slot 1 check only sees a plot
                    // made in this case.
                    scat = null;

                    if (ypredcal3 != null && ypredval4 != null && yresiduals3 != null && studtresiduals4 != null)
                    {
                        scat = new CustomScatterPlot();
                        scat.Initialize(app);

                        scat.SetScoresMatrix(result.GetMatrix("scores"));
                        scat.SetMatrixyResvsyPred(ypredcal3, ypredval4, studtresiduals4, yresiduals3);
                        scat.SetOptimalPC(optimalPC);

                        scat.SetPlotTitle("Y-residuals vs. Predicted Y");
                        scat.SetXAxisText("Predicted Y");
                        scat.SetYAxisText("Y-residuals");
                        scat.SetHelpLocation("Partial Least Squares", "plots.htm");
                        scat.SetSampleOutliers(samOutlierList);
                        scat.EnableSampleGrouping();
                        scat.MoveToOptimalPC();

                        this.AddResultContextMenu(scat);
                        this.sampleLinker.AddControl((IMatrixViewer)scat);
                    }

                    // Both plots are placed only after both are built, so one failing still leaves
                    // the other in its own slot.
                    if (plot32 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot32);
                    }

                    if (scat != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, scat);
                    }

                    break;
                case (int)ResultFunctionOption.YResidTrendAll:
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.Two);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Left);

                    // Both plots in this case use the same pair: ypredcal4 holds the Y-residuals
                    // and ypredval3 the studentized residuals.
                    IMatrix ypredcal4 = result.GetMatrix("yresiduals");
                    IMatrix ypredval3 = result.GetMatrix("studtresiduals");
                    CustomCNDPlot plot11 = null;

                    if (ypredcal4 != null && ypredval3 != null)
                    {
                        plot11 = new CustomCNDPlot();
                        plot11.Initialize(app);

                        plot11.SetScoresMatrix(result.GetMatrix("scores"));
                        plot11.SetMatrixPatterns(ypredcal4, ypredval3);
                        plot11.SetOptimalPC(optimalPC);

                        plot11.DisableRegressionLine();
                        plot11.DisableCreateRange();
                        plot11.DisableRegressionLine();
                        plot11.SetPlotTitle("Y-residuals");
                        plot11.SetHelpLocation("Partial Least Squares", "plots.htm");
                        plot11.MoveToOptimalPC();
                        plot11.SetSampleOutliers(samOutlierList);
                        plot11.EnableSampleGrouping();

                        this.AddResultContextMenu(plot11);
                        this.sampleLinker.AddControl((IMatrixViewer)plot11);
                    }

                    scat = null;

                    // Besides the two residual matrices, the scatter plot needs the scores field
                    // to be non-null, so the CND plot can appear in slot 0 while slot 1 stays
                    // empty.
                    if (scores != null && ypredcal4 != null && ypredval3 != null)
                    {
                        scat = new CustomScatterPlot();
                        scat.Initialize(app);

                        scat.SetScoresMatrix(result.GetMatrix("scores"));
                        scat.SetMatrixyResvsScores(scores, ypredcal4, ypredval3);
                        scat.SetOptimalPC(optimalPC);

                        scat.SetYAxisText("Y-residuals");
                        scat.SetPlotTitle("Y-residuals vs. Scores");
                        scat.SetHelpLocation("Partial Least Squares", "plots.htm");
                        scat.MoveToOptimalPC();
                        scat.SetSampleOutliers(samOutlierList);
                        scat.EnableSampleGrouping();

                        this.AddResultContextMenu(scat);
                        this.sampleLinker.AddControl((IMatrixViewer)scat);
                    }

                    // Placement waits until both plots are built, using the slots 0 and 1 of the
                    // two-pane layout set at the start of this case.
                    if (plot11 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot11);
                    }

                    if (scat != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, scat);
                    }

                    break;
                // Only unrecognised sub-option codes reach this branch, and nothing in the
                // workspace is changed for them.
                default:
                    return false;
            }

            // Reached by every recognised case except ResidualsVsHotellingT2, whether or not any
            // plot was actually shown.
            return true;
        }
        #endregion
    }
}
