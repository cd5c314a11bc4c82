/*
 * Builds the PLS result plots for leverage, Hotelling T² and scores/loadings, with each method
 * choosing a view by subOption and reading named matrices from result. Single-plot views (line,
 * surface and biplot) select this result's tab through tabObj and replace the workspace's active
 * control. The scores-and-loadings grids instead set a two- or four-viewer layout on tabIndex and
 * add plots to numbered slots. Line, scores and biplot plots are registered with sampleLinker and
 * given samOutlierList, while loadings plots go to variableLinker with varOutlierList. A view is
 * shown only when the matrices it checks for are found, and each method returns true whatever
 * happens.
 */
using ELROTIA.Interfaces;
using System.Windows.Forms;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer 
{
	public partial class PLSViewer : IResultViewer, IPlugin 
	{
		/// <summary>
		/// Shows sample leverage: subOption 1 builds a line plot over samples from the
		/// sampleleverage matrix, and 2 builds a surface plot of the same matrix; any other value
		/// changes nothing. Only the line plot takes the matrix wrapped in MatrixTransWrapper,
		/// while the surface plot gets it unwrapped.
		/// </summary>
		private bool Leverage(int subOption)
		{
			// Both stay null unless their branch finds the matrix, and the null checks below use
			// that to decide whether the workspace is touched.
			CustomLinePlot leverage = null;
			FlexSurfacePlot matrix = null;

			if (subOption == 1)
			{ // plot sample leverage per component
				// If sampleleverage is missing, this branch ends with nothing shown.
				IMatrix leverageMatrix = result.GetMatrix("sampleleverage");
				if (leverageMatrix != null)
				{
                    leverage = new CustomLinePlot();
                    leverage.Initialize(app);
                    leverage.SetXAxisText("Samples");
                    leverage.SetYAxisText("Leverage");
                    leverage.SetPlotTitle("Leverage");
                    // The scores matrix is fetched from result here, separately from the scores
                    // field that the scatter plots below use.
                    leverage.SetScoresMatrix(result.GetMatrix("scores"));
                    leverage.SetMatrixPCALeverage(new MatrixTransWrapper(leverageMatrix));
                    leverage.SetSelectionType(SelectionType.Row);
                    leverage.SetOptimalPC(optimalPC);
                    leverage.DisableCreateRange();
                    leverage.SetHelpLocation("Partial Least Squares","plots.htm");
                    // Runs after SetOptimalPC, so optimalPC has already been handed to the plot.
                    leverage.MoveToOptimalPC();
                    leverage.SetSampleOutliers(samOutlierList);
                    AddResultContextMenu(leverage);
                    // Registering with sampleLinker puts this plot in the same linker as the
                    // scores plots and the biplot of this class.
                    sampleLinker.AddControl(leverage);
				}
				// When sampleleverage is missing, leverage stays null and the current tab and
				// active control are left as they were.
				if (leverage != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(leverage);
				}
			}
			
			else if (subOption == 2)
			{ // plot leverage surface plot
				IMatrix leverageMatrix = result.GetMatrix("sampleleverage");
				if (leverageMatrix != null)
				{
					// Unlike the line plot, the surface plot gets no scores matrix, outlier list
					// or linker.
					matrix = new FlexSurfacePlot();
                    matrix.Initialize(app);
                    matrix.SetMatrix(leverageMatrix);
                    matrix.SetOptimalPC(optimalPC);
                    matrix.SetPlotTitle("Leverage");
                    matrix.DisableCreateRange();
					matrix.SetMatrixPlotType();
                    matrix.SetHelpLocation("Partial Least Squares","plots.htm");
                    AddResultContextMenu(matrix);
				}
				if (matrix != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(matrix);
				}
			}
			return true;
		}

		/// <summary>
		/// Shows Hotelling T²: subOption 1 needs both hotellingt2 and hotellingt2lim and draws a
		/// line plot with the limits, and 2 needs only hotellingt2 and draws a surface plot. If a
		/// needed matrix is missing, or subOption is neither value, nothing is shown but true is
		/// still returned.
		/// </summary>
		private bool HotellingT2(int subOption)
		{
			CustomLinePlot hotellingt2 = null;
			FlexSurfacePlot matrix = null;

			if (subOption == 1)
			{ // plot against components with limit
				IMatrix hotellingMatrix = result.GetMatrix("hotellingt2");
				IMatrix hotellingLimits = result.GetMatrix("hotellingt2lim");
				// A present hotellingt2 with a missing limit matrix gives no line plot here,
				// though the surface plot of subOption 2 would still be drawn.
				if (hotellingMatrix != null && hotellingLimits != null)
				{
                    hotellingt2 = new CustomLinePlot();
                    hotellingt2.Initialize(app);

                    hotellingt2.SetXAxisText("Samples");
                    hotellingt2.SetScoresMatrix(result.GetMatrix("scores"));
                    // The T² values go in wrapped in MatrixTransWrapper and the limits unwrapped.
                    hotellingt2.SetMatrixPCAHotellingT2(new MatrixTransWrapper(hotellingMatrix), hotellingLimits);
                    hotellingt2.SetSelectionType(SelectionType.Row);
                    hotellingt2.SetOptimalPC(optimalPC);
                    hotellingt2.DisableCreateRange();
                    hotellingt2.SetYAxisText("Hotelling T² Statistics");
                    hotellingt2.SetPlotTitle("Hotelling T² Statistics");
                    hotellingt2.SetHelpLocation("Partial Least Squares","plots.htm");
                    hotellingt2.MoveToOptimalPC();
                    hotellingt2.SetSampleOutliers(samOutlierList);
                    AddResultContextMenu(hotellingt2);
                    sampleLinker.AddControl(hotellingt2);
				}
				if (hotellingt2 != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(hotellingt2);
				}
			}
			else if (subOption == 2)
			{ // surface plot
				IMatrix hotellingMatrix = result.GetMatrix("hotellingt2");
				if (hotellingMatrix != null)
				{
					matrix = new FlexSurfacePlot();
                    matrix.Initialize(app);
                    matrix.SetMatrix(hotellingMatrix);
                    matrix.SetPlotTitle("Hotelling T² Statistics");
                    matrix.SetOptimalPC(optimalPC);
                    matrix.DisableCreateRange();
					matrix.SetMatrixPlotType();
                    matrix.SetHelpLocation("Partial Least Squares","plots.htm");
                    AddResultContextMenu(matrix);
				}
				if (matrix != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(matrix);
				}
			}
			return true;
		}

		/// <summary>
		/// Builds scatter views of scores and X/Y loadings: subOption 1 gives a two-viewer tab with
		/// one scores and one loadings plot, 2 gives a four-viewer tab with two of each, and 3
		/// gives a single biplot. Options 1 and 2 set the layout on tabIndex before any plot is
		/// built, so the layout changes even if no plot is added.
		/// </summary>
		private bool ScoresAndLoadings(int subOption)
		{
			CustomScatterPlot sScores = null, sLoadings = null;
            CustomScatterPlot sScores1 = null, sScores2 = null;
            CustomScatterPlot sLoadings1 = null, sLoadings2 = null;

			if (subOption == 1)
			{ // Scores and loadings with jackknife

				app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TwoViewer);
				// Horizontal orientation is set only for the two-viewer case.
				app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Horizontal);

				IMatrix hotellingLimits = result.GetMatrix("hotellingt2lim");
				// jackrotscores may be null; it is passed on as is and does not block the scores
				// plot.
				IMatrix jackscores = result.GetMatrix("jackrotscores");

				// The scores field, not result's scores matrix, feeds SetMatrixPCAScores; both it
				// and hotellingt2lim must be present for this plot.
				if (scores != null && hotellingLimits != null)
				{
					sScores = new CustomScatterPlot();
					sScores.Initialize(app);
					sScores.SetPlotID(xPlotID, yPlotID);
					sScores.SetScoresMatrix(result.GetMatrix("scores"));
                    sScores.SetMatrixPCAScores(scores, hotellingLimits, jackscores);
                    sScores.SetPlotTitle("Scores");
					AllowCreateRowRange(sScores);
					sScores.SetHelpLocation("Partial Least Squares","plots.htm");
					sScores.SetSampleOutliers(samOutlierList);
					sScores.EnableSampleGrouping();
                    AddResultContextMenu(sScores);
                    sampleLinker.AddControl(sScores);
				}

				// These wrappers are built whatever GetMatrix returns, whereas ycorrelation is
				// wrapped only when the result holds it and is otherwise passed on as null.
				IMatrix xloadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));
				IMatrix yloadings = new MatrixTransWrapper(result.GetMatrix("yloadings"));
                IMatrix xcorrelation = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                IMatrix yc = result.GetMatrix("ycorrelation");
                IMatrix ycorrelation = null;
                if(yc != null)
                    ycorrelation = new MatrixTransWrapper(yc);

				// Jackknife loadings for X and Y are passed unwrapped and may be null.
				IMatrix jknloadings = result.GetMatrix("jackrotloadings");
                IMatrix jknyloadings = result.GetMatrix("jackrotyloadings");

                if (xloadings != null && yloadings != null)
				{
					sLoadings = new CustomScatterPlot();
					sLoadings.Initialize(app);
					sLoadings.SetPlotID(xPlotID, yPlotID);
                    // markSigList goes in with the loadings, and MarkSignificantXVars is called
                    // later, after the passify and outlier lists are set.
                    sLoadings.SetMatrixXYLoadings(xloadings, yloadings, xcorrelation, ycorrelation, jknloadings, jknyloadings, markSigList);   
                    sLoadings.SetPassifyList(passifyXList, passifyYList);
                    sLoadings.SetPlotTitle("X- and Y-loadings");
					AllowCreateColumnRange(sLoadings);
					sLoadings.SetHelpLocation("Partial Least Squares","plots.htm");
					sLoadings.SetVariableOutliers(varOutlierList);
					sLoadings.MarkSignificantXVars();
                    AddResultContextMenu(sLoadings);
                    variableLinker.AddControl(sLoadings);
				}

                // Slot 0 holds the scores plot and slot 1 the loadings plot; a plot that was not
                // built leaves its slot empty.
                if (sScores != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 0, sScores);
                }

                if (sLoadings != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 1, sLoadings);
                }
			}

			else if (subOption == 2)
			{ // Two scores and two loadings plots with jackknife
				
				// Unlike the two-viewer case, no orientation is set for the four-viewer layout.
				app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.FourViewer);

				IMatrix xloadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));
                IMatrix yloadings = new MatrixTransWrapper(result.GetMatrix("yloadings"));

				IMatrix hotellingLimits = result.GetMatrix("hotellingt2lim");
                IMatrix xcorrelation = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
                IMatrix yc = result.GetMatrix("ycorrelation");
                IMatrix ycorrelation = null;
                if (yc != null)
                    ycorrelation = new MatrixTransWrapper(yc);
                
                IMatrix jackscores = result.GetMatrix("jackrotscores");
                IMatrix jknloadings = result.GetMatrix("jackrotloadings");
                IMatrix jknyloadings = result.GetMatrix("jackrotyloadings");

				if (scores != null && hotellingLimits != null)
				{
					sScores1 = new CustomScatterPlot();
					sScores1.Initialize(app);
					sScores1.SetPlotID(xPlotID, yPlotID);
					sScores1.SetScoresMatrix(result.GetMatrix("scores"));
                    sScores1.SetMatrixPCAScores(scores, hotellingLimits, jackscores);
                    sScores1.SetPlotTitle("Scores");
					AllowCreateRowRange(sScores1);
					sScores1.SetHelpLocation("Partial Least Squares","plots.htm");
					sScores1.SetSampleOutliers(samOutlierList);
					sScores1.EnableSampleGrouping();
                    AddResultContextMenu(sScores1);
                    sampleLinker.AddControl(sScores1);
				}

				// The second scores plot requires only scores, so it is built even when
				// hotellingt2lim is null, and that null limit then goes to SetMatrixPCAScores.
				if (scores != null)
				{
					sScores2 = new CustomScatterPlot();
					sScores2.Initialize(app);
					sScores2.SetPlotID(xPlotID, yPlotID);
					sScores2.SetScoresMatrix(result.GetMatrix("scores"));
                    sScores2.SetMatrixPCAScores(scores, hotellingLimits, jackscores);
                    sScores2.SetPlotTitle("Scores");
					// Axis indices 2 and 3 are set on this copy only, so the two scores plots can
					// differ in their axes while sharing every matrix.
					sScores2.SetXAxisIndex(2);
					sScores2.SetYAxisIndex(3);
					AllowCreateRowRange(sScores2);
					sScores2.SetHelpLocation("Partial Least Squares","plots.htm");
					sScores2.SetSampleOutliers(samOutlierList);
					sScores2.EnableSampleGrouping();
                    AddResultContextMenu(sScores2);
                    sampleLinker.AddControl(sScores2);
				}

				if (xloadings != null && yloadings != null)
				{
					sLoadings1 = new CustomScatterPlot();
					sLoadings1.Initialize(app);
					sLoadings1.SetPlotID(xPlotID, yPlotID);
                    sLoadings1.SetMatrixXYLoadings(xloadings, yloadings, xcorrelation, ycorrelation, jknloadings, jknyloadings, markSigList);
					sLoadings1.SetPassifyList(passifyXList, passifyYList);
					sLoadings1.SetPlotTitle("X- and Y-loadings");
					AllowCreateColumnRange(sLoadings1);
					sLoadings1.SetHelpLocation("Partial Least Squares","plots.htm");
					sLoadings1.SetVariableOutliers(varOutlierList);
					sLoadings1.MarkSignificantXVars();
                    AddResultContextMenu(sLoadings1);
                    variableLinker.AddControl(sLoadings1);
				}

				// Takes the same inputs as sLoadings1; only the axis indices 2 and 3 differ, and
				// here they are set before the title.
				if (xloadings != null && yloadings != null)
				{
					sLoadings2 = new CustomScatterPlot();
					sLoadings2.Initialize(app);
					sLoadings2.SetPlotID(xPlotID, yPlotID);
                    sLoadings2.SetMatrixXYLoadings(xloadings, yloadings, xcorrelation, ycorrelation, jknloadings, jknyloadings, markSigList);
					sLoadings2.SetPassifyList(passifyXList, passifyYList);
					sLoadings2.SetXAxisIndex(2);
					sLoadings2.SetYAxisIndex(3);
					AllowCreateColumnRange(sLoadings2);
					sLoadings2.SetPlotTitle("X- and Y-loadings");
					sLoadings2.SetHelpLocation("Partial Least Squares","plots.htm");
					sLoadings2.SetVariableOutliers(varOutlierList);
					sLoadings2.MarkSignificantXVars();
                    AddResultContextMenu(sLoadings2);
                    variableLinker.AddControl(sLoadings2);
				}

				// Slots follow a fixed order, with 0 and 1 for the scores plots and 2 and 3 for
				// the loadings plots.
				if (sScores1 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 0, sScores1);
				}

				if (sScores2 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 1, sScores2);
				}

				if (sLoadings1 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 2, sLoadings1);
				}

				if (sLoadings2 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 3, sLoadings2);
				}
			}

			else if (subOption == 3)
			{
				// Biplot of scores against X-loadings; it replaces the active control instead of
				// being added to a slot, after this result's tab is selected.
				CustomScatterPlot biPlot = null;
				// Only the X-loadings are used for the biplot, wrapped as in the other options.
				IMatrix xloadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));

				if (scores != null && xloadings != null)
				{
					biPlot = new CustomScatterPlot();
					biPlot.Initialize(app);
					biPlot.SetScoresMatrix(result.GetMatrix("scores"));
					biPlot.SetMatrixBiPlot(scores, xloadings, true);
                    biPlot.SetOptimalPC(optimalPC);
                    biPlot.SetHelpLocation("Partial Least Squares","plots.htm");
					biPlot.SetSampleOutliers(samOutlierList);
					biPlot.EnableSampleGrouping();
                    AddResultContextMenu(biPlot);
                    sampleLinker.AddControl(biPlot);
				}

				if (biPlot != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(biPlot);
				}
			}

			// True is returned for every subOption, including values the branches do not handle.
			return true;
		}
	}
}
