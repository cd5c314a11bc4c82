/*
 * Builds the score and loading plots for a PLS result and puts them in the application workspace.
 * Scores and Loadings each read named matrices from result, then branch on subOption from 1 to 5.
 * A branch either shows one plot by replacing the active control, or sets a tab layout at tabIndex
 * and fills its panes with several scatter plots. Each plot is created, given app through
 * Initialize, configured, given the result context menu and, for most plots, registered with
 * sampleLinker or variableLinker. Any other subOption builds nothing, and both methods return true
 * on every path.
 */
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;
using System.Windows.Forms;


namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Displays the result plots of a PLS (projection to latent structures) regression.
    /// </summary>
    public partial class PLSViewer : IResultViewer
    {
        #region Scores diagnosis
        /// <summary>
        /// Production of score plots
        /// </summary>
        /// <param name="subOption">Score plot options.</param>
        /// <returns></returns>
        private bool Scores(int subOption)
        {
            // conLimSam comes from "hotellingt2lim". When it is null, suboptions 2, 4 and 5 build
            // nothing, but suboptions 1 and 3 do not check it. jackScores is not null-checked
            // anywhere and is passed through to SetMatrixPCAScores as is.
            IMatrix conLimSam = result.GetMatrix("hotellingt2lim");
            IMatrix jackScores;
            jackScores = result.GetMatrix("jackrotscores");

            // Scores option choice
            if (subOption == 1)
            {
                CustomLinePlot plot1 = null;
                // The line plot gets two matrices: the scores field wrapped in MatrixTransWrapper,
                // as its leverage matrix, and the "scores" matrix read straight from result, as
                // its scores matrix.
                IMatrix transMatrix = new MatrixTransWrapper(scores);
                if (transMatrix != null)
                {
                    // Initialize(app) is called right after construction, before any setter, in
                    // this branch and in every other branch of both methods.
                    plot1 = new CustomLinePlot();
                    plot1.Initialize(app);
                    plot1.SetPlotTitle("Scores");
                    plot1.SetPlotID(xPlotID, yPlotID);
                    plot1.SetScoresMatrix(result.GetMatrix("scores"));
                    plot1.SetMatrixPCALeverage(transMatrix);
                    // Selection on this line plot is limited to SelectOnlyY. The scatter-plot
                    // branches leave the selection type unchanged.
                    plot1.SetSelectionType(SelectionType.SelectOnlyY);
                    // optimalPC is set here and on the 3D plot, but not on the 2D scatter plots.
                    plot1.SetOptimalPC(optimalPC);
                    plot1.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot1.SetSampleOutliers(samOutlierList);

                    // The plot gets the context menu and is registered with sampleLinker before
                    // ReplaceActiveControl shows it. This way it already belongs to the linker
                    // group when it appears.
                    AddResultContextMenu(plot1);
                    sampleLinker.AddControl(plot1);
                    app.GetWorkspace().ReplaceActiveControl(plot1);
                }
            }
            else if (subOption == 2) //***generate 2d scores plot
            {
                
                // The 2D score plot needs both the scores field and the Hotelling limit matrix. If
                // either is null, nothing is shown and the method still returns true.
                if (scores != null && conLimSam != null)
                {
                    CustomScatterPlot plot2 = new CustomScatterPlot();
                    plot2.Initialize(app);
                    plot2.SetPlotID(xPlotID, yPlotID);
                    plot2.SetScoresMatrix(result.GetMatrix("scores"));
                    // SetMatrixPCAScores receives the scores field, the limit matrix and the
                    // jackknife scores together. The "scores" matrix from result is passed
                    // separately on the line above.
                    plot2.SetMatrixPCAScores(scores, conLimSam, jackScores);
                    plot2.SetPlotTitle("Scores");

                    // AllowCreateRowRange is used for score plots. The loading plots below use
                    // AllowCreateColumnRange instead.
                    AllowCreateRowRange(plot2);
                    plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot2.SetSampleOutliers(samOutlierList);
                    // EnableSampleGrouping is called on the 2D and 3D score plots but not on the
                    // line plot.
                    plot2.EnableSampleGrouping();

                    AddResultContextMenu(plot2);
                    sampleLinker.AddControl(plot2);
                    app.GetWorkspace().ReplaceActiveControl(plot2);
                }
            }
            else if (subOption == 3) // 3d score plot
            {
                
                // The 3D branch checks only the scores field, so it still runs when the Hotelling
                // limit matrix is missing.
                if (scores != null)
                {
                    // Unlike the 2D score plots, this 3D plot is not registered with sampleLinker
                    // and gets no outlier list.
                    Flex3dScatterPlot plot3 = new Flex3dScatterPlot();
                    plot3.Initialize(app);
                    plot3.SetScoresMatrix(result.GetMatrix("scores"));
                    plot3.SetMatrix(scores);
                    plot3.SetOptimalPC(optimalPC);
                    plot3.EnableSampleGrouping();
                    plot3.SetPlotTitle("Scores");
                    plot3.SetHelpLocation("Partial Least Squares", "plots.htm");
                    AddResultContextMenu(plot3);
                    app.GetWorkspace().ReplaceActiveControl(plot3);
                }
            }
            else if (subOption == 4) // 2 score plots in one tab
            {
                // The two-plot score view has the same requirements as suboption 2: both scores
                // and conLimSam must be non-null. The tab layout is set only after this check
                // passes.
                if (scores != null && conLimSam != null)
                {
                    // The layout and orientation are set before any control is added, so panes 0
                    // and 1 exist when AddControl targets them below.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TWO_BY_ONE);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.TWO_BY_ONE);

                    // plot41 keeps the scatter plot's default axis indices. plot42 below differs
                    // only in its axis indices, so the two panes show different score pairs of the
                    // same data.
                    CustomScatterPlot plot41 = new CustomScatterPlot();
                    plot41.Initialize(app);
                    plot41.SetPlotID(xPlotID, yPlotID);
                    plot41.SetScoresMatrix(result.GetMatrix("scores"));
                    plot41.SetMatrixPCAScores(scores, conLimSam, jackScores);
                    plot41.SetPlotTitle("Scores");
                    AllowCreateRowRange(plot41);
                    plot41.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot41.SetSampleOutliers(samOutlierList);
                    plot41.EnableSampleGrouping();
                    AddResultContextMenu(plot41);
                    sampleLinker.AddControl(plot41);

                    CustomScatterPlot plot42 = new CustomScatterPlot();
                    plot42.Initialize(app);
                    plot42.SetPlotID(xPlotID, yPlotID);
                    plot42.SetScoresMatrix(result.GetMatrix("scores"));
                    plot42.SetMatrixPCAScores(scores, conLimSam, jackScores);
                    plot42.SetPlotTitle("Scores");
                    // The second pane uses axis index 2 for X and index 3 for Y.
                    plot42.SetXAxisIndex(2);
                    plot42.SetYAxisIndex(3);
                    AllowCreateRowRange(plot42);
                    plot42.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot42.SetSampleOutliers(samOutlierList);
                    plot42.EnableSampleGrouping();
                    AddResultContextMenu(plot42);
                    sampleLinker.AddControl(plot42);

                    // Both plots are added to the tab only after they are fully configured and
                    // linked, first at pane index 0 and then at pane index 1.
                    app.GetWorkspace().AddControl(tabIndex, 0, plot41);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot42);
                }
            }
            else if (subOption == 5) //***plot 4 scores in one tab***
            {
                
                // This layout call comes before the null check, so the tab at tabIndex gets the
                // THREE_BY_ONE layout even when scores or conLimSam is null and no plots are
                // added.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.THREE_BY_ONE);
               
                if (scores != null && conLimSam != null)
                {
                    // The four score plots share every setting except their axis indices. The
                    // first keeps the defaults, and the others use the pairs (2,3), (4,5) and
                    // (6,7), one pair per pane.
                    CustomScatterPlot plot1 = new CustomScatterPlot();
                    plot1.Initialize(app);
                    plot1.SetPlotID(xPlotID, yPlotID);
                    plot1.SetScoresMatrix(result.GetMatrix("scores"));
                    plot1.SetMatrixPCAScores(scores, conLimSam, jackScores);
                    plot1.SetPlotTitle("Scores");
                    AllowCreateRowRange(plot1);
                    plot1.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot1.SetSampleOutliers(samOutlierList);
                    plot1.EnableSampleGrouping();
                    AddResultContextMenu(plot1);
                    sampleLinker.AddControl(plot1);

                    CustomScatterPlot plot2 = new CustomScatterPlot();
                    plot2.Initialize(app);
                    plot2.SetPlotID(xPlotID, yPlotID);
                    plot2.SetScoresMatrix(result.GetMatrix("scores"));
                    plot2.SetMatrixPCAScores(scores, conLimSam, jackScores);
                    plot2.SetPlotTitle("Scores");
                    plot2.SetXAxisIndex(2);
                    plot2.SetYAxisIndex(3);
                    AllowCreateRowRange(plot2);
                    plot2.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot2.SetSampleOutliers(samOutlierList);
                    plot2.EnableSampleGrouping();
                    AddResultContextMenu(plot2);
                    sampleLinker.AddControl(plot2);
                    // plot3 uses axis indices 4 and 5.
                    CustomScatterPlot plot3 = new CustomScatterPlot();
                    plot3.Initialize(app);
                    plot3.SetPlotID(xPlotID, yPlotID);
                    plot3.SetScoresMatrix(result.GetMatrix("scores"));
                    plot3.SetMatrixPCAScores(scores, conLimSam, jackScores);
                    plot3.SetPlotTitle("Scores");
                    plot3.SetXAxisIndex(4);
                    plot3.SetYAxisIndex(5);
                    AllowCreateRowRange(plot3);
                    plot3.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot3.SetSampleOutliers(samOutlierList);
                    plot3.EnableSampleGrouping();
                    AddResultContextMenu(plot3);
                    sampleLinker.AddControl(plot3);
                    // plot4 uses axis indices 6 and 7.
                    CustomScatterPlot plot4 = new CustomScatterPlot();
                    plot4.Initialize(app);
                    plot4.SetPlotID(xPlotID, yPlotID);
                    plot4.SetScoresMatrix(result.GetMatrix("scores"));
                    plot4.SetMatrixPCAScores(scores, conLimSam, jackScores);
                    plot4.SetPlotTitle("Scores");
                    plot4.SetXAxisIndex(6);
                    plot4.SetYAxisIndex(7);
                    AllowCreateRowRange(plot4);
                    plot4.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot4.SetSampleOutliers(samOutlierList);
                    plot4.EnableSampleGrouping();
                    AddResultContextMenu(plot4);
                    sampleLinker.AddControl(plot4);

                    // Each plot goes into its own pane. Pane indices 0 to 3 follow the order plot1
                    // to plot4.
                    if (plot1 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot1);
                    }
                    if (plot2 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot2);
                    }
                    if (plot3 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 2, plot3);
                    }
                    if (plot4 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 3, plot4);
                    }
                }
            }

            return true;
        }
        #endregion

        #region Loadings
        /// <summary>
        /// Production of loadings plots
        /// </summary>
        /// <param name="subOption">Loading plot options.</param>
        /// <returns></returns>
        private bool Loadings(int subOption)
        {
            // The X loadings, Y loadings and X correlation are each wrapped in MatrixTransWrapper
            // without checking whether result returned a matrix. Only "ycorrelation" is checked,
            // and yConLimVar stays null when it is absent.
            IMatrix xLoadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));
            IMatrix yLoadings = new MatrixTransWrapper(result.GetMatrix("yloadings"));
            IMatrix xConLimVar = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
            IMatrix yCorRes = result.GetMatrix("ycorrelation");
            IMatrix yConLimVar = null;
            if (yCorRes != null) {
                yConLimVar = new MatrixTransWrapper(yCorRes);
            }
            // The jackknife loading matrices are read without a null check and are passed
            // unchanged to every SetMatrixXYLoadings call below.
            IMatrix conLimXLoadRot = result.GetMatrix("jackrotloadings");
            IMatrix conLimYLoadRot = result.GetMatrix("jackrotyloadings");

            // loadings
            if (subOption == 1)
            {
                CustomLinePlot plot8 = null;
                // xLoadings was created with new above, and the Y loadings are not checked in this
                // branch.
                if (xLoadings != null)
                {
                    plot8 = new CustomLinePlot();
                    plot8.Initialize(app);
                    // The local loadings are wrapped a second time here. The line plot therefore
                    // receives MatrixTransWrapper around MatrixTransWrapper around the result
                    // matrices. The other branches pass the single-wrapped matrices.
                    xLoadings = new MatrixTransWrapper(xLoadings);
                    yLoadings = new MatrixTransWrapper(yLoadings);
                    plot8.SetPlotID(xPlotID, yPlotID);
                    plot8.SetMatrixPLSLoadings(xLoadings, yLoadings);
                    plot8.SetPlotTitle("X-loadings");
                    plot8.SetOptimalPC(optimalPC);
                    // As with the score line plot, selection is limited to SelectOnlyY, and
                    // optimalPC is applied.
                    plot8.SetSelectionType(SelectionType.SelectOnlyY);

                    plot8.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot8.SetVariableOutliers(varOutlierList);

                    AddResultContextMenu(plot8);
                    // Loading plots are registered with variableLinker, not sampleLinker, which
                    // keeps them apart from the score plots.
                    variableLinker.AddControl(plot8);
                    app.GetWorkspace().ReplaceActiveControl(plot8);
                }
            }
            else if (subOption == 2) //***generate xy-plot
            {

                if (xLoadings != null)
                {
                    // plotLoadSct is a field, not a local. The scatter plot stays reachable after
                    // this method returns, and calling this branch again replaces the earlier
                    // instance.
                    plotLoadSct = new CustomScatterPlot();
                    plotLoadSct.Initialize(app);
                    plotLoadSct.SetPlotID(xPlotID, yPlotID);
                    // One call supplies the loadings, both correlation matrices (yConLimVar may be
                    // null), both jackknife loading matrices and markSigList.
                    plotLoadSct.SetMatrixXYLoadings(
                        xLoadings, yLoadings, xConLimVar, yConLimVar, conLimXLoadRot, conLimYLoadRot, markSigList);
                    // passifyXList and passifyYList are handed over together, with X first and Y
                    // second.
                    plotLoadSct.SetPassifyList(passifyXList, passifyYList);
                    plotLoadSct.SetPlotTitle("X- and Y-loadings");
                    AllowCreateColumnRange(plotLoadSct);

                    plotLoadSct.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plotLoadSct.SetVariableOutliers(varOutlierList);
                    // MarkSignificantXVars is called after the matrices, the mark list and the
                    // passify lists are all set. This holds in this branch and in every multi-plot
                    // branch below.
                    plotLoadSct.MarkSignificantXVars();

                    AddResultContextMenu(plotLoadSct);
                    variableLinker.AddControl(plotLoadSct);
                    app.GetWorkspace().ReplaceActiveControl(plotLoadSct);
                }
            }
            else if (subOption == 3) //***generate 3d-loadings plot
            {
                // The 3D loading plot is built only when dimension 1 of the wrapped X loadings has
                // size greater than 1. For example, a size of 1 builds nothing. xLoadings is not
                // null-checked before GetSize is called.
                if (xLoadings.GetSize(1) > 1)
                {
                    // This 3D plot gets only the two loading matrices: no plot IDs, outlier list
                    // or linker registration.
                    Custom3DScatterPlot plot9 = new Custom3DScatterPlot();
                    plot9.Initialize(app);
                    plot9.SetPLSLoadings(xLoadings, yLoadings);
                    plot9.SetHelpLocation("Partial Least Squares", "plots.htm");
                    AddResultContextMenu(plot9);
                    app.GetWorkspace().ReplaceActiveControl(plot9);
                }
            }
            else if (subOption == 4)
            {
                // The layout and orientation are set before the null check, so they apply to the
                // tab even when no loading plots are added.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TWO_BY_ONE);
                app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.TWO_BY_ONE);

                if (xLoadings != null && yLoadings != null)
                {
                    // plot81 and plot82 are fields. Each run of suboption 4 or 5 overwrites them
                    // with new instances, and suboption 5 also overwrites plot83 and plot84.
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetMatrixXYLoadings(
                        xLoadings, yLoadings, xConLimVar, yConLimVar, conLimXLoadRot, conLimYLoadRot, markSigList);
                    plot81.SetPassifyList(passifyXList, passifyYList);
                    plot81.SetPlotTitle("X- and Y-loadings");
                    AllowCreateColumnRange(plot81);

                    plot81.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot81.SetVariableOutliers(varOutlierList);
                    plot81.MarkSignificantXVars();

                    AddResultContextMenu(plot81);
                    variableLinker.AddControl(plot81);

                    plot82 = new CustomScatterPlot();
                    plot82.Initialize(app);
                    plot82.SetPlotID(xPlotID, yPlotID);
                    plot82.SetMatrixXYLoadings(
                        xLoadings, yLoadings, xConLimVar, yConLimVar, conLimXLoadRot, conLimYLoadRot, markSigList);
                    plot82.SetPassifyList(passifyXList, passifyYList);
                    plot82.SetPlotTitle("X- and Y-loadings");
                    // The second loading pane uses axis indices 2 and 3. plot81 keeps the default
                    // pair.
                    plot82.SetXAxisIndex(2);
                    plot82.SetYAxisIndex(3);
                    AllowCreateColumnRange(plot82);

                    plot82.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot82.SetVariableOutliers(varOutlierList);
                    plot82.MarkSignificantXVars();

                    AddResultContextMenu(plot82);
                    variableLinker.AddControl(plot82);

                    // The two plots go into panes 0 and 1 of tabIndex, in that order, after both
                    // are configured.
                    if (plot81 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 0, plot81);
                    }
                    if (plot82 != null)
                    {
                        app.GetWorkspace().AddControl(tabIndex, 1, plot82);
                    }
                }
            }
            else if (subOption == 5) //***plot multiple loadings
            {
                // The layout call again comes before the null check. The four loading plots below
                // use the axis pairs default, (2,3), (4,5) and (6,7).
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.THREE_BY_ONE);
                if (xLoadings != null && yLoadings != null)
                {
                    plot81 = new CustomScatterPlot();
                    plot81.Initialize(app);
                    plot81.SetPlotID(xPlotID, yPlotID);
                    plot81.SetMatrixXYLoadings(
                        xLoadings, yLoadings, xConLimVar, yConLimVar, conLimXLoadRot, conLimYLoadRot, markSigList);
                    plot81.SetPassifyList(passifyXList, passifyYList);
                    plot81.SetPlotTitle("X- and Y-loadings");
                    AllowCreateColumnRange(plot81);

                    plot81.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot81.SetVariableOutliers(varOutlierList);
                    plot81.MarkSignificantXVars();

                    AddResultContextMenu(plot81);
                    variableLinker.AddControl(plot81);

                    plot82 = new CustomScatterPlot();
                    plot82.Initialize(app);
                    plot82.SetPlotID(xPlotID, yPlotID);
                    plot82.SetMatrixXYLoadings(
                        xLoadings, yLoadings, xConLimVar, yConLimVar, conLimXLoadRot, conLimYLoadRot, markSigList);
                    plot82.SetPassifyList(passifyXList, passifyYList);
                    plot82.SetPlotTitle("X- and Y-loadings");
                    plot82.SetXAxisIndex(2);
                    plot82.SetYAxisIndex(3);
                    AllowCreateColumnRange(plot82);

                    plot82.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot82.SetVariableOutliers(varOutlierList);
                    plot82.MarkSignificantXVars();

                    AddResultContextMenu(plot82);
                    variableLinker.AddControl(plot82);

                    // plot83 uses axis indices 4 and 5.
                    plot83 = new CustomScatterPlot();
                    plot83.Initialize(app);
                    plot83.SetPlotID(xPlotID, yPlotID);
                    plot83.SetMatrixXYLoadings(
                        xLoadings, yLoadings, xConLimVar, yConLimVar, conLimXLoadRot, conLimYLoadRot, markSigList);
                    plot83.SetPassifyList(passifyXList, passifyYList);
                    plot83.SetPlotTitle("X- and Y-loadings");
                    plot83.SetXAxisIndex(4);
                    plot83.SetYAxisIndex(5);
                    AllowCreateColumnRange(plot83);

                    plot83.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot83.SetVariableOutliers(varOutlierList);
                    plot83.MarkSignificantXVars();

                    AddResultContextMenu(plot83);
                    variableLinker.AddControl(plot83);

                    // plot84 uses axis indices 6 and 7.
                    plot84 = new CustomScatterPlot();
                    plot84.Initialize(app);
                    plot84.SetPlotID(xPlotID, yPlotID);
                    plot84.SetMatrixXYLoadings(
                        xLoadings, yLoadings, xConLimVar, yConLimVar, conLimXLoadRot, conLimYLoadRot, markSigList);
                    plot84.SetPassifyList(passifyXList, passifyYList);
                    plot84.SetPlotTitle("X- and Y-loadings");
                    plot84.SetXAxisIndex(6);
                    plot84.SetYAxisIndex(7);
                    AllowCreateColumnRange(plot84);

                    plot84.SetHelpLocation("Partial Least Squares", "plots.htm");
                    plot84.SetVariableOutliers(varOutlierList);
                    plot84.MarkSignificantXVars();

                    AddResultContextMenu(plot84);
                    variableLinker.AddControl(plot84);

                    // The plots are placed in order, plot81 to plot84 into pane indices 0 to 3 of
                    // tabIndex.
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

            // true is returned on every path, including an unknown subOption and a skipped branch,
            // so the return value never signals that no plot was shown.
            return true;
        }
        #endregion
    }
}
