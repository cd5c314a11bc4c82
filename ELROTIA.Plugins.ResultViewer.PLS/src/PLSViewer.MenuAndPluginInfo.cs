/*
 * Builds the PLS result menu tree, handles its clicks, and implements the plugin and result-viewer
 * lifecycle for the PLS viewer. Every leaf menu item is wired to a handler that calls
 * SetActiveView with a view number, plus a variant number for items inside a submenu.
 * CreateResultMenu reads unsFile, scores and yScores, so those must be set before it runs. It also
 * keeps the Double and Quadruple items in fields so it can disable them after they are built.
 * Initialize stores the application reference, and Terminate releases the stored data and ends
 * each plot that exists. GetMarkedList reads the current selection from the first available plot
 * of the sample linker and of the variable linker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Universal;
using System.Drawing;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class PLSViewer : IResultViewer, IPlugin
    {
        #region Result menus for PLS

        /// <summary>
        /// Appends the PLS entries to the given top menu in the order they are added, so this order
        /// is the order the user sees. It calls GetSize on yScores and scores at the end, so both
        /// must be non-null before this runs.
        /// </summary>
        private void CreateResultMenu(ToolStripMenuItem topMenu)
        {
            // Top-level entry for view 1, which has no variants.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("PLS Overview", null, Overview_OnClick));

            // Groups view 2: X- or Y- variance is variant 1, X- and Y- variance is variant 2, and
            // RMSE is variant 3.
            ToolStripMenuItem varianceMenu = new ToolStripMenuItem("Variances and RMSEP");
            varianceMenu.DropDownItems.Add(new ToolStripMenuItem("X- or Y- Variance", null, XorYVariance_OnClick));
            varianceMenu.DropDownItems.Add(new ToolStripMenuItem("X- and Y- Variance", null, XandYVariance_OnClick));
            varianceMenu.DropDownItems.Add(new ToolStripMenuItem("RMSE", null, RMSE_OnClick));
            topMenu.DropDownItems.Add(varianceMenu);

            // View 3 takes no variant argument.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Sample Outliers", null, SampleOutliers_OnClick));

            // Groups view 4 with variants 1 (Single), 2 (Double) and 3 (Quadruple).
            ToolStripMenuItem xyMenu = new ToolStripMenuItem("X-Y Relation Outliers");
            xyMenu.DropDownItems.Add(new ToolStripMenuItem("Single", null, xySingle_OnClick));
            // Kept in a field, not a local, because the check at the end of this method may
            // disable it after it is built.
            xyDouble = new ToolStripMenuItem("Double", null, xyDouble_OnClick);
            xyMenu.DropDownItems.Add(xyDouble);
            xyQuadruple = new ToolStripMenuItem("Quadruple", null, xyQuadruple_OnClick);
            xyMenu.DropDownItems.Add(xyQuadruple);
            topMenu.DropDownItems.Add(xyMenu);

            // Groups view 5: two plots is variant 1, four plots is variant 2, and the bi-plot is
            // variant 3.
            ToolStripMenuItem snlMenu = new ToolStripMenuItem("Scores and Loadings");
            snlMenu.DropDownItems.Add(new ToolStripMenuItem("Two plots", null, SnLTwoPlot_OnClick));
            snlMenu.DropDownItems.Add(new ToolStripMenuItem("Four plots", null, SnLFourPlot_OnClick));
            snlMenu.DropDownItems.Add(new ToolStripMenuItem("Bi-plot", null, SnLBiPlot_OnClick));
            topMenu.DropDownItems.Add(snlMenu);

            // Groups view 6; the labels say Reference, while the handler names say Measured.
            ToolStripMenuItem predMeasMenu = new ToolStripMenuItem("Predicted vs. Reference");
            predMeasMenu.DropDownItems.Add(new ToolStripMenuItem("Predicted vs. Reference", null, PredictedvsMeasured_OnClick));
            predMeasMenu.DropDownItems.Add(new ToolStripMenuItem("Predicted and Reference", null, PredictedandMeasured_OnClick));
            topMenu.DropDownItems.Add(predMeasMenu);

            // Separates views 1 to 6 above from views 7 to 16 below.
            topMenu.DropDownItems.Add(new ToolStripSeparator());

            ToolStripMenuItem scoresMenu = new ToolStripMenuItem("Scores");
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, ScoresLine_OnClick));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, Scores2DScatter_OnClick));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, Scores3DScatter_OnClick));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, Scores22DScatter_OnClick));
            scoresMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, Scores42DScatter_OnClick));
            topMenu.DropDownItems.Add(scoresMenu);

            ToolStripMenuItem loadingsMenu = new ToolStripMenuItem("Loadings");
            loadingsMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, LoadingsLine_OnClick));
            loadingsMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, Loadings2DScatter_OnClick));
            loadingsMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, Loadings3DScatter_OnClick));
            loadingsMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, Loadings22DScatter_OnClick));
            loadingsMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, Loadings42DScatter_OnClick));
            topMenu.DropDownItems.Add(loadingsMenu);

            ToolStripMenuItem lwMenu = new ToolStripMenuItem("Loading Weights");
            lwMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, LoadingWeightsLine_OnClick));
            lwMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, LoadingWeights2DScatter_OnClick));
            lwMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, LoadingWeights3DScatter_OnClick));
            lwMenu.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, LoadingWeights22DScatter_OnClick));
            lwMenu.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, LoadingWeights42DScatter_OnClick));
            topMenu.DropDownItems.Add(lwMenu);

            // View 10 takes no variant argument.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Important Variables", null, ImportantVariables_OnClick));

            // Groups view 11: the weighted (BW) submenu maps to variants 1 (Line) and 2 (Matrix),
            // and the raw (B) submenu maps to variants 3 (Line) and 4 (Matrix).
            ToolStripMenuItem rcMenu = new ToolStripMenuItem("Regression Coefficients");
            ToolStripMenuItem wtoMenu = new ToolStripMenuItem("Weighted coefficients (BW)");
            ToolStripMenuItem rtoMenu = new ToolStripMenuItem("Raw coefficients (B)");
            wtoMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, WightedCoEffLine_OnClick));
            wtoMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, WightedCoEffMatrix_OnClick));
            rtoMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, RawCoEffLine_OnClick));
            rtoMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, RawCoEffMatrix_OnClick));
            rcMenu.DropDownItems.Add(wtoMenu);
            rcMenu.DropDownItems.Add(rtoMenu);
            topMenu.DropDownItems.Add(rcMenu);

            // View 12 takes no variant argument.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Regression and Prediction", null, RegressionPrediction_OnClick));

            // Groups view 13, whose variants run from 1 to 11 across this submenu and its General
            // child.
            ToolStripMenuItem residualsMenu = new ToolStripMenuItem("Residuals");
            // When unsFile is true, the Q-residuals entry (variant 1) is left out. The remaining
            // entries keep their fixed variant numbers 2 to 11, so nothing shifts.
            if (!(unsFile))
            {
                residualsMenu.DropDownItems.Add(new ToolStripMenuItem("Residuals and Influence (with Q-Residuals)", null, ResidualsAndInfluence_OnClick));
            }
            // The General submenu maps its eight entries in order to variants 2 through 9 of view
            // 13.
            ToolStripMenuItem generalResiduals = new ToolStripMenuItem("General");
            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Y- residuals vs. Predicted Y", null, YResVsPredY_OnClick));
            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Normal Probability Y-residuals", null, NormProbYRes_OnClick));
            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Y-residuals vs. Score", null, YResVsScore_OnClick));

            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Influence Plot", null, InfluencePlot_OnClick));
            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Variance per Sample", null, VariancePerSample_OnClick));
            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Variable Residuals", null, VariableResiduals_OnClick));
            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Sample Residuals", null, SampleResiduals_OnClick));
            generalResiduals.DropDownItems.Add(new ToolStripMenuItem("Sample and Variable Residuals", null, SamVarResiduals_OnClick));

            residualsMenu.DropDownItems.Add(generalResiduals);
            // Outliers and Patterns are variants 10 and 11 of view 13, placed directly under
            // Residuals rather than under General.
            residualsMenu.DropDownItems.Add(new ToolStripMenuItem("Outliers", null, Outliers_OnClick));
            residualsMenu.DropDownItems.Add(new ToolStripMenuItem("Patterns", null, Patterns_OnClick));
            topMenu.DropDownItems.Add(residualsMenu);

            // Leverage is view 14 and Hotelling T² is view 15; in both, Line is variant 1 and
            // Matrix is variant 2.
            ToolStripMenuItem levT2Menu = new ToolStripMenuItem("Leverage/Hotelling T²");
            ToolStripMenuItem leveragteMenu = new ToolStripMenuItem("Leverage");
            ToolStripMenuItem hotT2Menu = new ToolStripMenuItem("Hotelling T²");
            leveragteMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, LevLine_OnClick));
            leveragteMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, LevMatrix_OnClick));
            hotT2Menu.DropDownItems.Add(new ToolStripMenuItem("Line", null, HotT2Line_OnClick));
            hotT2Menu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, HotT2Matrix_OnClick));
            levT2Menu.DropDownItems.Add(leveragteMenu);
            levT2Menu.DropDownItems.Add(hotT2Menu);
            topMenu.DropDownItems.Add(levT2Menu);

            // View 16 takes no variant argument.
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Response Surface...", null, ResponseSurface_OnClick));

            // Double and Quadruple are disabled only when both yScores and scores have size at
            // most 1 in dimension 1. For example, sizes 1 and 1 disable both items. Sizes 1 and 3
            // leave both enabled, because the test needs both sizes to be small.
            if ((yScores.GetSize(1) <= 1) && (scores.GetSize(1) <= 1))
            {
                xyQuadruple.Enabled = false;
                xyDouble.Enabled = false;
            }
        }

        /// <summary>
        /// Uses the one-argument overload of SetActiveView, as do the handlers for views 1, 3, 10
        /// and 12.
        /// </summary>
        private void ResponseSurface_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(16);
        }

        /// <summary>
        /// View 14 variant 1; the Matrix handler below differs only in passing variant 2.
        /// </summary>
        private void LevLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(14, 1);
        }

        private void LevMatrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(14, 2);
        }

        /// <summary>
        /// View 15 repeats the Line/Matrix variant scheme of view 14.
        /// </summary>
        private void HotT2Line_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(15, 1);
        }

        private void HotT2Matrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(15, 2);
        }

        /// <summary>
        /// Variant 1 of view 13 can only be reached when CreateResultMenu added its item, that is,
        /// when unsFile was false.
        /// </summary>
        private void ResidualsAndInfluence_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 1);
        }

        /// <summary>
        /// General residual entries start at variant 2 because variant 1 is the Q-residuals item.
        /// </summary>
        private void YResVsPredY_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 2);
        }

        private void NormProbYRes_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 3);
        }

        private void YResVsScore_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 4);
        }

        private void InfluencePlot_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 5);
        }

        private void VariancePerSample_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 6);
        }

        private void VariableResiduals_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 7);
        }

        private void SampleResiduals_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 8);
        }

        private void SamVarResiduals_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 9);
        }

        /// <summary>
        /// Outliers and Patterns continue the view 13 numbering after the eight General entries.
        /// </summary>
        private void Outliers_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 10);
        }

        private void Patterns_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(13, 11);
        }

        private void RegressionPrediction_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(12);
        }

        /// <summary>
        /// Variants 1 and 2 of view 11 belong to the weighted (BW) coefficients.
        /// </summary>
        private void WightedCoEffLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 1);
        }

        private void WightedCoEffMatrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 2);
        }

        /// <summary>
        /// Variants 3 and 4 of view 11 belong to the raw (B) coefficients.
        /// </summary>
        private void RawCoEffLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 3);
        }

        private void RawCoEffMatrix_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(11, 4);
        }

        private void ImportantVariables_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(10);
        }

        /// <summary>
        /// View 9 uses the same variant numbers as the Scores and Loadings handlers for the
        /// matching plot type.
        /// </summary>
        private void LoadingWeightsLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 1);
        }

        private void LoadingWeights2DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 2);
        }

        private void LoadingWeights3DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 3);
        }

        private void LoadingWeights22DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 4);
        }

        private void LoadingWeights42DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(9, 5);
        }

        private void LoadingsLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(8, 1);
        }

        private void Loadings2DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(8, 2);
        }

        private void Loadings3DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(8, 3);
        }

        private void Loadings22DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(8, 4);
        }

        private void Loadings42DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(8, 5);
        }

        /// <summary>
        /// View 7; variant 1 is the line plot, and variants 2 to 5 follow the menu order.
        /// </summary>
        private void ScoresLine_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 1);
        }

        private void Scores2DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 2);
        }

        private void Scores3DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 3);
        }

        private void Scores22DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 4);
        }

        private void Scores42DScatter_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(7, 5);
        }

        /// <summary>
        /// changes view to predicted vs. measured
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PredictedvsMeasured_OnClick(object sender, EventArgs e)
        {
            // The menu labels this entry "Predicted vs. Reference" (variant 1), while "Predicted
            // and Reference" is variant 2.
            this.SetActiveView(6, 1);
        }

        private void PredictedandMeasured_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(6, 2);
        }

        private void SnLTwoPlot_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(5, 1);
        }

        private void SnLFourPlot_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(5, 2);
        }

        private void SnLBiPlot_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(5, 3);
        }

        private void xySingle_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(4, 1);
        }

        /// <summary>
        /// Reachable only while xyDouble is enabled; see the size check at the end of
        /// CreateResultMenu.
        /// </summary>
        private void xyDouble_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(4, 2);
        }

        /// <summary>
        /// Variant 3 of view 4, disabled under the same condition as the Double item.
        /// </summary>
        private void xyQuadruple_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(4, 3);
        }

        private void SampleOutliers_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(3);
        }

        private void XorYVariance_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(2, 1);
        }

        private void XandYVariance_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(2, 2);
        }

        private void RMSE_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(2, 3);
        }


        /// <summary>
        /// View 1 is the first entry CreateResultMenu adds to the top menu.
        /// </summary>
        private void Overview_OnClick(object sender, EventArgs e)
        {
            this.SetActiveView(1);
        }

        #endregion



        #region ResultViewer methods


        /// <summary>
        /// returns the short name of the result viewer
        /// </summary>
        /// <returns></returns>
        public string GetShortName()
        {
            // Fixed identifier for this viewer, returned unchanged on every call.
            return "PLSViewer";
        }

        /// <summary>
        /// returns the description of the result viewer
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {
            // Fixed description text, returned unchanged on every call.
            return "Viewer to show PLS models";
        }

        /// <summary>
        /// returns the Menu text for the plugin
        /// </summary>
        /// <returns>null as default</returns>
        public string GetMenuText()
        {
            return null;
        }

        /// <summary>
        /// returns the Hint Text for the plugin
        /// </summary>
        /// <returns>null as default</returns>
        public string GetHintText()
        {
            return null;
        }

        /// <summary>
        /// initializes the result viewer
        /// </summary>
        /// <param name="app">reference to the application core</param>
        /// <returns>true on success</returns>
        public bool Initialize(IApplication app)
        {
            // Stores the reference without checking it, so a null app is accepted. Terminate sets
            // it back to null.
            this.app = app;
            // Initialization cannot fail here; the result is always true.
            return true;
        }

        /// <summary>
        /// terminates the result viewer
        /// </summary>
        public void Terminate()
        {
            // Clears the application, result and score references first, then ends each plot that
            // exists.
            app = null;
            result = null;
            scores = null; // Scores matrix (T)
            yScores = null; // Y-Scores matrix (U)
            // Each plot field is checked on its own because calling Terminate on a null field
            // would throw a NullReferenceException. A plot field that is not listed here is not
            // terminated.
            if (plot101 != null)
            {
                plot101.Terminate();
            }
            if (plot102 != null)
            {
                plot102.Terminate();
            }

            if (plot11 != null)
            {
                plot11.Terminate();
            }
            if (plot12 != null)
            {
                plot12.Terminate();
            }
            if (plot121 != null)
            {
                plot121.Terminate();
            }
            if (plot122 != null)
            {
                plot122.Terminate();
            }
            if (plot12ex != null)
            {
                plot12ex.Terminate();
            }
            if (plot13 != null)
            {
                plot13.Terminate();
            }
            if (plot14 != null)
            {
                plot14.Terminate();
            }

            if (plot21 != null)
            {
                plot21.Terminate();
            }
            if (plot22 != null)
            {
                plot22.Terminate();
            }
            if (plot23 != null)
            {
                plot23.Terminate();
            }

            if (plot31 != null)
            {
                plot31.Terminate();
            }
            if (plot32 != null)
            {
                plot32.Terminate();
            }
            if (plot33 != null)
            {
                plot33.Terminate();
            }
            if (plot34 != null)
            {
                plot34.Terminate();
            }

            if (plot81 != null)
            {
                plot81.Terminate();
            }
            if (plot82 != null)
            {
                plot82.Terminate();
            }
            if (plot83 != null)
            {
                plot83.Terminate();
            }
            if (plot84 != null)
            {
                plot84.Terminate();
            }
        }

        /// <summary>
        /// returns the version of the result viewer
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            // Fixed version string, returned unchanged on every call.
            return "1.0";
        }

        /// <summary>
        /// returns the icon for this result viewer
        /// </summary>
        /// <returns></returns>
        public Image GetIcon()
        {
            // No icon is supplied; callers receive null.
            return null;
        }

        /// <summary>
        /// activates the result viewer
        /// </summary>
        /// <returns>true on success</returns>
        public bool Activate(System.Collections.Generic.Dictionary<string, string> parameter)
        {
            // The parameter dictionary is ignored, and activation always reports success.
            return true;
        }

        /// <summary>
        /// not supported
        /// </summary>
        public void Refresh()
        {
            // Calling Refresh on this viewer always throws a plain Exception, so callers must not
            // invoke it or must catch Exception.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// returns the selected samples and variables in an array of lists: [0] samples, [1] columns, [2] rows
        /// </summary>
        /// <returns></returns>
        public List<int>[] GetMarkedList()
        {
            // clear all list anyway
            List<int>[] selection = new List<int>[3];
            // All three slots start as new empty lists, so the caller never gets a null slot. With
            // no linkers or plots, the result is three empty lists.
            selection[0] = new List<int>();
            selection[1] = new List<int>();
            selection[2] = new List<int>();

            // Without a sample linker, slot 0 stays empty.
            if (sampleLinker != null)
            {
                int plots = sampleLinker.GetPlotCount();
                if (plots > 0)
                {
                    // take the first plot control in the list
                    for (int i = 0; i < plots; i++)
                    {
                        // Plot slots that return null are skipped. The first non-null viewer
                        // supplies the sample selection, and the break stops the loop so later
                        // plots are not read.
                        IMatrixViewer mw = sampleLinker.GetPlotControl(i);
                        if (mw != null)
                        {
                            // Slot 0 gets index 0 of that viewer's selection array.
                            selection[0] = mw.GetSelection()[0];
                            break;
                        }
                    }
                }
            }
            // The variable linker is searched the same way, but its viewer fills two slots.
            if (variableLinker != null)
            {
                int plots = variableLinker.GetPlotCount();
                if (plots > 0)
                {
                    for (int i = 0; i < plots; i++)
                    {
                        IMatrixViewer mw = variableLinker.GetPlotControl(i);
                        if (mw != null)
                        {
                            // Index 0 of the viewer's selection goes to slot 1 (columns) and index
                            // 1 goes to slot 2 (rows), so slot 1 and slot 2 come from the same
                            // plot.
                            selection[1] = mw.GetSelection()[0];
                            selection[2] = mw.GetSelection()[1];
                            break;
                        }
                    }
                }
            }
            // The array always has exactly three entries, in the order samples, columns, rows.
            return selection;
        }
        #endregion
    }
}
