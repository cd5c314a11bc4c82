/*
 * Shows the results of a multiple linear regression model as plots in one workspace tab, and swaps
 * the application's Plot menu for an MLR menu while the tab has focus. The host calls Initialize,
 * then SetResult and SetTabInfo. Every later view request, from the host or from a menu click,
 * goes through SetActiveView. SetActiveView turns an option number into a builder method, and that
 * method reads named matrices from the result and places plots in the tab's slots. Sample-oriented
 * plots join one shared linker and coefficient plots join another, and GetMarkedList later reads
 * the current selection back from those two linkers.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using System.Windows.Forms;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Acts as both the result viewer and the plugin, so one instance holds the host application,
    /// the result, the tab handle, the cached plots and the menu state for a single MLR result tab.
    /// </summary>
    public class MLRViewer : IResultViewer, IPlugin
    {
        /// <summary>
        /// Option number of the view now on screen. The values 1 and 2 tell SetActiveView to skip
        /// rebuilding when the same view is asked for again, 0 marks the single-plot views 3 to 5
        /// so the next request for 1 or 2 rebuilds, and -1 means no view or an unknown option.
        /// </summary>
        private int activeOption = -1;
        /// <summary>
        /// Passed to every plot through SetOptimalPC; it starts at -1, and ResponseSurface raises a
        /// non-positive value to 1 before handing it to the dialog.
        /// </summary>
        private int optimalPC = -1;
        /// <summary>
        /// Index of this viewer's tab in the workspace, looked up again from tabObj at the start of
        /// each SetActiveView call so the builders can address the right tab.
        /// </summary>
        private int tabIndex = -1;

        private IApplication app = null;
        private IResult result = null;
        /// <summary>
        /// Opaque tab handle supplied by the host; the tab index is looked up from it, and some
        /// views pass it to SetCurrentTab to bring the tab forward.
        /// </summary>
        private object tabObj = null;
        /// <summary>
        /// Guards AddMenu and RemoveMenu so the Plot menu is swapped out only once and restored
        /// only when it was swapped.
        /// </summary>
        private bool menuAdded = false;
        /// <summary>
        /// Set by SetResult when the result's "validation" metadata reads "2"; it makes the
        /// predicted-vs-reference plots compare against the "ytest" matrix instead of "y".
        /// </summary>
        private bool testValidation = false;

        /// <summary>
        /// Holds the Plot menu's original items between AddMenu and RemoveMenu so they can be put
        /// back in their original order.
        /// </summary>
        protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();

        /// <summary>
        /// Plots of the overview layout, cached so that a later overview request re-adds the same
        /// instances instead of building them again; plot01 is also replaced by AnalysisofVariance.
        /// </summary>
        private CustomDOEGrid plot01 = null;
        private CustomLinePlot plot02 = null;
        private CustomScatterPlot plot03 = null;
        private CustomScatterPlot plot04 = null;

        /// <summary>
        /// Plots of the regression-and-prediction layout, built once each and then reused in the
        /// same four slots.
        /// </summary>
        private CustomScatterPlot plot11 = null;
        private CustomLinePlot plot12 = null;
        private CustomLinePlot plot13 = null;
        private CustomLinePlot plot14 = null;

        /// <summary>
        /// plot21 is rebuilt on every predicted-vs-reference request; plot22 is cleared and rebuilt
        /// on every predicted-and-reference request.
        /// </summary>
        private CustomScatterPlot plot21 = null;
        private CustomLinePlot plot22 = null;

        /// <summary>
        /// The four coefficient plots (B, t-values, p-values, standard error) of the regression
        /// coefficient line view, built once each and reused.
        /// </summary>
        private CustomLinePlot plot41 = null;
        private CustomLinePlot plot42 = null;
        private CustomLinePlot plot43 = null;
        private CustomLinePlot plot44 = null;

        /// <summary>
        /// Links the sample-oriented plots so that they share a selection; GetMarkedList reads
        /// sample marks from the first plot registered here.
        /// </summary>
        private IPlotLinker sampleLinker = null;
        /// <summary>
        /// Links the coefficient plots along the X-variables; GetMarkedList reads two selection
        /// lists from the first plot registered here.
        /// </summary>
        private IPlotLinker variableLinker = null;
        
        #region IResultViewer Members
        /// <summary>
        /// Accepts a result only when its "modeltype" metadata equals "mlr" and returns false for
        /// any other model. Initialize must run first, because app is used to create the linkers.
        /// </summary>
        public bool SetResult(IResult result)
        {
            this.result = result;
            // Each call creates fresh linkers, so plots registered for an earlier result are no
            // longer reached by GetMarkedList. The result, linkers and flag are stored even when
            // the model type is rejected.
            this.sampleLinker = app.GetPlotLinker();
            this.variableLinker = app.GetPlotLinker();
            string modelType = result.GetMetadata("modeltype");
            if (modelType.CompareTo("mlr") == 0)
            {
                object val = result.GetMetadata("validation");
                // A "validation" value of "2" switches on test-set validation; a missing or
                // different value switches it off, so a second call with another result cannot
                // leave the flag stale.
                if (val != null && val.ToString() == "2")
                {
                    testValidation = true;
                }
                else
                {
                    testValidation = false;
                }
                return  true;
            }
            return false;
        }

        public IResult GetResult()
        {
            return this.result;
        }

        public string GetName()
        {
            return "MLR Viewer";
        }

        void IPlugin.Refresh(Dictionary<string, string> type)
        {
        }

        /// <summary>
        /// Convenience overload; views that have sub-options get sub-option 1.
        /// </summary>
        public bool SetActiveView(int option)
        {
            return SetActiveView(option, 1);
        }

        /// <summary>
        /// Routes an option number (1 to 8, matching GetViewerOptions index plus one) and a
        /// sub-option to a builder method, updates activeOption, and then brings the tab forward.
        /// It returns the builder's result, or false when the tab is not found, the option is
        /// unknown, or a cached view is asked for again.
        /// </summary>
        public bool SetActiveView(int option, int subOption)
        {
            bool result = false;
            // SetTabInfo and Initialize must have run; without a tab handle or app the lookup
            // gives -1 and nothing is built.
            tabIndex = GetCurrentTabIndex();
            if (tabIndex == -1)
            {
                this.activeOption = -1;
                return false;
            }

            
            switch (option)
            {
                case 1:
                    // When the overview is already active it is not built again, and result stays
                    // false for this call even though the view is on screen.
                    if (this.activeOption != 1)
                    {
                        result = MLROverView();
                    }
                    this.activeOption = 1;
                    break;
                case 2:
                    if (this.activeOption != 2)
                    {
                         result = RegressionPrediction();
                    }
                    this.activeOption = 2;
                    break;
                case 3:
                    result = PredictedVsMeasured(subOption);
                    // Zero, not 3, so that a later request for option 1 or 2 is not mistaken for
                    // an already-shown layout and is rebuilt.
                    this.activeOption = 0;
                    break;
                case 4:
                    result = AnalysisofVariance();
                    this.activeOption = 0;
                    break;
                case 5:
                    result = RegressionCoefficient(subOption);
                    this.activeOption = 0;
                    break;
                case 6:
                    result = Residuals(subOption);
                    this.activeOption = 6;
                    break;
                case 7:
                    result = Leverage(subOption);
                    this.activeOption = 7;
                    break;
                case 8:
                    // Any exception from the response surface dialog or from parsing "maxpcs" is
                    // swallowed here, so result stays false and activeOption still becomes 8.
                    try
                    {
                        result = ResponseSurface();
                    }
                    catch
                    {
                    }
                    this.activeOption = 8;
                    break;
                default:
                    // Unknown option numbers clear the active view and still fall through to
                    // SetCurrentTab below.
                    this.activeOption = -1;
                    result = false;
                    break;
            }
            // Runs after every successful tab lookup, including the cases where no plot was built.
            app.GetWorkspace().SetCurrentTab(tabIndex);
            return result;
        }

        /// <summary>
        /// Lists the view names in option order: entry i is shown by SetActiveView(i + 1), so the
        /// order must stay in step with the switch there.
        /// </summary>
        public string[] GetViewerOptions()
        {
            string[] views = new string[8];
            views[0] = "MLR Overview";
            views[1] = "Regression and Prediction";
            views[2] = "Predicted vs. Reference";
            views[3] = "Analysis of Variance";
            views[4] = "Regression Coefficients";
            views[5] = "Residuals";
            views[6] = "Leverage";
            views[7] = "Response Surface";
            return views;
        }

        public int GetActiveView()
        {
            return this.activeOption;
        }

        /// <summary>
        /// Must be called before SetActiveView, because GetCurrentTabIndex resolves the tab index
        /// from this handle.
        /// </summary>
        public void SetTabInfo(object tabObject)
        {
            this.tabObj = tabObject;
        }

        public object GetTabInfo()
        {
            return this.tabObj;
        }

        /// <summary>
        /// Focus changes swap the application's Plot menu: in on gaining focus, out on losing it.
        /// </summary>
        public void GotFocus()
        {
            AddMenu();
        }

        public void LostFocus()
        {
            RemoveMenu();
        }

        /// <summary>
        /// Moves every current item of the "mnuPlot" menu into oldPlotItems, empties the menu, and
        /// fills it with the MLR view tree. The list is cleared first so that a second swap does
        /// not keep items from an earlier one.
        /// </summary>
        public void AddMenu()
        {
            if (!menuAdded)
            {
                this.oldPlotItems.Clear();
                // Takes the first match by name and casts it to a menu item, so the host menu must
                // contain a "mnuPlot" item of that type.
                ToolStripItem[] objs = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topMenu = (ToolStripMenuItem)objs[0];
                foreach (ToolStripItem item in topMenu.DropDownItems)
                {
                    oldPlotItems.Add(item);
                }
                topMenu.DropDownItems.Clear();
                CreateResultMenu(topMenu);
                // Enables the drop-down, which may be disabled while no viewer provides items.
                topMenu.DropDown.Enabled = true;
                menuAdded = true;
            }
        }

        /// <summary>
        /// Reverses AddMenu: empties the Plot menu and re-adds the saved original items in their
        /// saved order.
        /// </summary>
        public void RemoveMenu()
        {
            // After Terminate has cleared app there is no menu to restore, so the call returns at
            // once.
            if (app == null) return;
            if (menuAdded)
            {
                ToolStripItem[] objs = app.GetMenu().GetMenuItemFromName("mnuPlot");
                ToolStripMenuItem topMenu = (ToolStripMenuItem)objs[0];
                topMenu.DropDownItems.Clear();
                foreach (ToolStripItem item in oldPlotItems)
                {
                    topMenu.DropDownItems.Add(item);
                }
                menuAdded = false;
            }
        }

        public string GetShortName()
        {
            return "MLRViewer";
        }

        public string GetDescription()
        {
            return "Viewer to show MLR models";
        }

        public string GetMenuText()
        {
            return null;
        }

        public string GetHintText()
        {
            return null;
        }

        /// <summary>
        /// Stores the host application; it must run before SetResult, SetActiveView and the menu
        /// methods, which all go through app.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// Drops the host and the result and calls Terminate on each cached line and scatter plot
        /// field that is set; plot01 is only dropped.
        /// </summary>
        public void Terminate()
        {
            this.app = null;
            this.result = null;
            this.plot01 = null;
            if(this.plot02 != null) this.plot02.Terminate();
            if(this.plot03 != null) this.plot03.Terminate();
            if (this.plot04 != null) this.plot04.Terminate();
            if (this.plot11 != null) this.plot11.Terminate();
            if (this.plot12 != null) this.plot12.Terminate();
            if (this.plot13 != null) this.plot13.Terminate();
            if (this.plot14 != null) this.plot14.Terminate();
            if (this.plot41 != null) this.plot41.Terminate();
            if (this.plot42 != null) this.plot42.Terminate();
            if (this.plot43 != null) this.plot43.Terminate();
            if (this.plot44 != null) this.plot44.Terminate();
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return null;
        }
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }
        #endregion

        #region View Creation 
        /// <summary>
        /// Fills the tab with four slots: an ANOVA grid, a bar plot of t-values, residuals against
        /// predicted Y, and predicted against reference Y. Each plot is built only while its field
        /// is still null and its source matrices exist, and then every plot present is added to its
        /// slot. It always returns true, even when no plot could be built.
        /// </summary>
        private bool MLROverView()
        {
            // The layout is set before controls are added so that slots 0 to 3 exist.
            app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.OneByFour);
            if (plot01 == null)
            {
                IMatrix anovasum = result.GetMatrix("anovasum");
                IMatrix anovatab0 = result.GetMatrix("anovatab0");
                IMatrix anovatab = result.GetMatrix("anovatab");
                IMatrix beta = result.GetMatrix("beta");
                IMatrix seBeta = result.GetMatrix("bstderror");
                List<IMatrix> vars = new List<IMatrix>();
                if (anovasum != null) vars.Add(anovasum);
                if (anovatab0 != null) vars.Add(anovatab0);
                if (anovatab != null) vars.Add(anovatab);
                if (beta != null) vars.Add(beta);
                if (seBeta != null) vars.Add(seBeta);
                // The grid is built only when exactly four matrices were collected from the five
                // names; with any other count plot01 stays null and slot 0 is left empty.
                if (vars.Count == 4)
                {
                    plot01 = new CustomDOEGrid(app);
                    IMatrix cal = result.GetMatrix("multcorrcal");
                    IMatrix val = result.GetMatrix("multcorrval");
                    IMatrix rSquare = result.GetMatrix("rsquare");
                    // The multiple correlation matrices for calibration and validation and the
                    // R-square matrix are passed separately from the ANOVA list.
                    plot01.SetAnovaMatrices(cal, val, rSquare);
                    plot01.SetMLRVariance(vars);
                    AddResultContextMenu(plot01);
                }
            }

            if (plot02 == null)
            {
                IMatrix tValues = result.GetMatrix("tvalues");
                if (tValues != null)
                {
                    this.plot02 = new CustomLinePlot();                    
                    this.plot02.Initialize(app);
                    // Builds a range string from the size along dimension 0, so five entries give
                    // "2-5", covering entries 2 to 5; entry "1" is wrapped separately and passed
                    // as the intercept, which the plot labels "T0".
                    MatrixTransWrapper tValuesParams = new MatrixTransWrapper(tValues, "2-" + tValues.GetSize(0), null, true);
                    MatrixTransWrapper intercept = new MatrixTransWrapper(tValues, "1", null);
                    plot02.SetPlotTitle("Regression (t-values)");
                    plot02.SetXAxisText("X-Variables");
                    plot02.SetYAxisText("t-values");

                    this.plot02.SetMatrixMLRRegCoeffs(tValuesParams, intercept, 0, "T0");
                    plot02.SetOptimalPC(optimalPC);
                    plot02.ChangePlotType((int) NumPlotType.Bar);
                    plot02.SetVariableSelectionMode(true);
                    plot02.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot02);

                    // Coefficient plots join the variable linker, so marking X-variables in one of
                    // them is shared with the other coefficient plots.
                    variableLinker.AddControl(plot02);
                }
            }

            if (plot03 == null)
            {
                IMatrix yPredCalVsResids = result.GetMatrix("ypredcal");
                IMatrix yPredValVsResids = result.GetMatrix("ypredval");
                IMatrix yResids = result.GetMatrix("yresiduals");
                IMatrix yStudTResids = result.GetMatrix("studtresiduals");
                // The residual plot needs all four matrices; if any one is missing, slot 2 stays
                // empty.
                if (yPredCalVsResids != null && yPredValVsResids != null && yResids != null && yStudTResids != null)
                {
                    this.plot03 = new CustomScatterPlot();                    
                    this.plot03.Initialize(app);
                    this.plot03.SetMatrixMLRyResvsyPred(yPredCalVsResids, yPredValVsResids, yStudTResids, yResids);
                    plot03.SetOptimalPC(optimalPC);
                    plot03.SetXAxisText("Predicted Y");
                    plot03.SetYAxisText("Y-residuals");
                    this.plot03.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    plot03.EnableSampleGrouping();
                    AddResultContextMenu(plot03);

                    // Sample plots join the sample linker, whose first plot also supplies the
                    // sample marks returned by GetMarkedList.
                    sampleLinker.AddControl(plot03);
                   }
            }

            if (plot04 == null)
            {
                // Reference Y is "y" with its keep-outs removed; a missing "y" matrix would fail
                // here, before the null test below.
                IMatrix predRef = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix predRef2 = null;
                // With test-set validation the second reference is the test Y; otherwise
                // calibration and validation predictions are both compared against the same
                // reference.
                if (testValidation)
                {
                    predRef2 = result.GetMatrix("ytest");
                }
                else
                {
                    predRef2 = predRef;
                }
                IMatrix yPredVal = result.GetMatrix("ypredval");// predicted y from model with validation data set
                IMatrix yPredCal = result.GetMatrix("ypredcal");//predicted y from model with calibration data set
                IMatrix extraVal = result.GetMatrix("extraval");
                IMatrix extraCalVal = result.GetMatrix("extravalcal");
                IMatrix rsquared = result.GetMatrix("rsquare");
                if (yPredCal != null && yPredVal != null && predRef != null && predRef2 != null)
                {
                    this.plot04 = new CustomScatterPlot();
                    plot04.Initialize(app);
                    plot04.SetXAxisText("Reference Y");
                    plot04.SetYAxisText("Predicted Y");
                    plot04.SetPlotTitle("Predicted vs. Reference");
                    // Calibration and validation predictions go in together with the extra
                    // validation matrices and R-square; the extra matrices may be null because
                    // they are not part of the test below.
                    plot04.SetMatrixRegressionandPrediction(predRef, predRef2, yPredCal, yPredVal, extraVal, extraCalVal, rsquared);
                    plot04.SetOptimalPC(optimalPC);
                    plot04.MoveToOptimalPC();
                    plot04.EnableRegressionLine();
                    plot04.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    plot04.EnableSampleGrouping();
                    AddResultContextMenu(plot04);

                    sampleLinker.AddControl(plot04);
                   }
            }
            // Controls are added only for plots that exist, so a view with missing matrices shows
            // fewer than four plots in the same layout.
            if (plot01 != null) app.GetWorkspace().AddControl(tabIndex, 0, plot01);
            if (plot02 != null) app.GetWorkspace().AddControl(tabIndex, 1, plot02);
            if (plot03 != null) app.GetWorkspace().AddControl(tabIndex, 2, plot03);
            if (plot04 != null) app.GetWorkspace().AddControl(tabIndex, 3, plot04);
            return true;
        }

        /// <summary>
        /// Same four-slot scheme as the overview, but with predicted vs. reference, B coefficients,
        /// t-values and p-values. Its plots are separate instances from the overview's, so both
        /// layouts keep their own cached plots and linker entries.
        /// </summary>
        private bool RegressionPrediction()
        {
          app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.OneByFour);
          IMatrix fPValues = result.GetMatrix("tfpvalues");
          IMatrix tValues = result.GetMatrix("tvalues");
          IMatrix pValues = result.GetMatrix("pvalues");
            // The t-value and p-value matrices are read before the cached-plot checks; the B plot
            // instead reads "beta" inside its own check.
            if (plot11 == null)
            {
                IMatrix predRef = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix predRef2 = null; //reference to test against. Same as predRef if not using test data
                if (testValidation)
                {
                    predRef2 = result.GetMatrix("ytest");
                }
                else
                {
                    predRef2 = predRef;
                }
                IMatrix yPredVal = result.GetMatrix("ypredval");// predicted y from model with validation data set
                IMatrix yPredCal = result.GetMatrix("ypredcal");//predicted y from model with calibration data set
                IMatrix extraVal = result.GetMatrix("extraval");
                IMatrix extraCalVal = result.GetMatrix("extravalcal");
                IMatrix rsquared = result.GetMatrix("rsquare");
                if (yPredCal != null && yPredVal != null && predRef != null && predRef2 != null)
                {
                    this.plot11 = new CustomScatterPlot();
                    this.plot11.Initialize(app);
                    this.plot11.SetXAxisText("Reference Y");
                    this.plot11.SetYAxisText("Predicted Y");
                    this.plot11.SetPlotTitle("Predicted vs. Reference");
                    plot11.SetMatrixRegressionandPrediction(predRef, predRef2, yPredCal, yPredVal, extraVal, extraCalVal, rsquared);
                    this.plot11.SetOptimalPC(optimalPC);
                    this.plot11.MoveToOptimalPC();
                    this.plot11.EnableRegressionLine();
                    this.plot11.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot11);
                    this.plot11.EnableSampleGrouping();

                    sampleLinker.AddControl(plot11);
                   }
            }

            if (plot12 == null)
            {
                IMatrix betaMatrix = result.GetMatrix("beta");
                if (betaMatrix != null)
                {
                    this.plot12 = new CustomLinePlot();
                    this.plot12.Initialize(app);
                    MatrixTransWrapper betas = new MatrixTransWrapper(betaMatrix, "2-" + betaMatrix.GetSize(0), null, true);
                    MatrixTransWrapper intercept = new MatrixTransWrapper(betaMatrix, "1", null);
                    plot12.SetXAxisText("X-Variables");
                    plot12.SetYAxisText("Regression Coefficients (B)");
                    // "B0" labels the intercept taken from entry 1 of the beta matrix; the bar
                    // values are entries 2 onward, for example "2-4" when the matrix has four
                    // entries.
                    this.plot12.SetMatrixMLRRegCoeffs(betas, intercept, 0, "B0");
                    plot12.SetOptimalPC(optimalPC);
                    plot12.SetVariableSelectionMode(true);
                    plot12.ChangePlotType((int)NumPlotType.Bar);
                    plot12.SetPlotTitle("Regression Coefficients(B)");
                    plot12.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot12);

                    variableLinker.AddControl(plot12);
                    
                   }
            }

            // Only the t-values matrix is needed; plot13 mirrors the overview's plot02 but is a
            // separate instance.
            if (plot13 == null && tValues != null)
            {
                this.plot13 = new CustomLinePlot();
                this.plot13.Initialize(app);
                MatrixTransWrapper tValuesParams = new MatrixTransWrapper(tValues, "2-" + tValues.GetSize(0), null, true);
                MatrixTransWrapper intercept = new MatrixTransWrapper(tValues, "1", null);
                plot13.SetXAxisText("X-Variables");
                plot13.SetYAxisText("t-values");
                plot13.SetPlotTitle("Regression (t-values)");
                this.plot13.SetMatrixMLRRegCoeffs(tValuesParams, intercept, 0, "T0");
                plot13.SetVariableSelectionMode(true);
                plot13.SetOptimalPC(optimalPC);
                plot13.ChangePlotType((int)NumPlotType.Bar);
                plot13.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                AddResultContextMenu(plot13);

                variableLinker.AddControl(plot13);
              }

            if (plot14 == null && pValues != null)
            {
                this.plot14 = new CustomLinePlot();
                this.plot14.Initialize(app);
                MatrixTransWrapper pValuesParams = new MatrixTransWrapper(pValues, "2-" + pValues.GetSize(0), null, true);
                MatrixTransWrapper intercept = new MatrixTransWrapper(pValues, "1", null);
                plot14.SetXAxisText("X-Variables");
                plot14.SetYAxisText("p-values");
                plot14.SetPlotTitle("Regression (p-values)");
                this.plot14.SetMatrixMLRRegCoeffs(pValuesParams, intercept, 0, "P0");
                plot14.SetVariableSelectionMode(true);
                plot14.SetOptimalPC(optimalPC);
                plot14.ChangePlotType((int)NumPlotType.Bar);
                // Turns on the p-value reference lines, used only by the p-value plots.
                plot14.ShowPValueLines(true);
                plot14.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                AddResultContextMenu(plot14);

                variableLinker.AddControl(plot14);
               }
            // Slot order is fixed: predicted vs. reference, then B, t-values and p-values.
            if (plot11 != null) app.GetWorkspace().AddControl(tabIndex, 0, plot11);
            if (plot12 != null) app.GetWorkspace().AddControl(tabIndex, 1, plot12);
            if (plot13 != null) app.GetWorkspace().AddControl(tabIndex, 2, plot13);
            if (plot14 != null) app.GetWorkspace().AddControl(tabIndex, 3, plot14);
            return true;
        }

        /// <summary>
        /// Shows the ANOVA grid in place of the tab's active control rather than through a layout.
        /// When exactly four of the five matrices are found, a new grid replaces plot01, including
        /// an overview grid cached there.
        /// </summary>
        private bool AnalysisofVariance()
        {
            IMatrix anovasum = result.GetMatrix("anovasum");
            IMatrix anovatab0 = result.GetMatrix("anovatab0");
            IMatrix anovatab = result.GetMatrix("anovatab");
            IMatrix beta = result.GetMatrix("beta");
            IMatrix seBeta = result.GetMatrix("bstderror");

            List<IMatrix> vars = new List<IMatrix>();
            if (anovasum != null) vars.Add(anovasum);
            if (anovatab0 != null) vars.Add(anovatab0);
            if (anovatab != null) vars.Add(anovatab);
            if (beta != null) vars.Add(beta);
            if (seBeta != null) vars.Add(seBeta);
            // With any other count the previous plot01, if any, is shown again unchanged.
            if (vars.Count == 4)
            {
                plot01 = new CustomDOEGrid(app);
                IMatrix cal = result.GetMatrix("multcorrcal");
                IMatrix val = result.GetMatrix("multcorrval");
                IMatrix rSquare = result.GetMatrix("rsquare");
                plot01.SetAnovaMatrices(cal, val, rSquare);
                plot01.SetMLRVariance(vars);
                AddResultContextMenu(plot01);
            }
            // Replaces the active control instead of setting a layout, so the tab keeps its
            // current layout around the new control.
            if (plot01 != null) app.GetWorkspace().ReplaceActiveControl(plot01);
            return true;
        }

        /// <summary>
        /// Sub-option 1 shows predicted against reference Y as a scatter plot, sub-option 2 shows
        /// predicted and reference values per sample as lines; any other value builds nothing and
        /// still returns true.
        /// </summary>
        private bool PredictedVsMeasured(int subOption)
        {
            if (subOption == 1)
            {
                IMatrix predRef = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                IMatrix predRef2 = null;

                if (testValidation)
                {
                    predRef2 = result.GetMatrix("ytest");
                }
                else
                {
                    predRef2 = predRef;
                }
                IMatrix yPredVal = result.GetMatrix("ypredval");// predicted y from model with validation data set
                IMatrix yPredCal = result.GetMatrix("ypredcal");//predicted y from model with calibration data set
                IMatrix extraVal = result.GetMatrix("extraval");
                IMatrix extraCalVal = result.GetMatrix("extravalcal");
                IMatrix rsquared = result.GetMatrix("rsquare");
                if (yPredCal != null && yPredVal != null && predRef != null && predRef2 != null)
                {
                    // plot21 is rebuilt on every call and each new instance is added to the sample
                    // linker again.
                    this.plot21 = new CustomScatterPlot();
                    this.plot21.Initialize(app);
                    this.plot21.SetXAxisText("Reference Y");
                    this.plot21.SetYAxisText("Predicted Y");
                    this.plot21.SetPlotTitle("Predicted vs. Reference");
                    plot21.SetMatrixRegressionandPrediction(predRef, predRef2, yPredCal, yPredVal, extraVal, extraCalVal, rsquared);
                    plot21.SetOptimalPC(optimalPC);
                    plot21.MoveToOptimalPC();
                    plot21.EnableRegressionLine();
                    plot21.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot21);
                    this.plot21.EnableSampleGrouping();

                    sampleLinker.AddControl(plot21);
                   }

                // Selecting the tab first makes sure the replacement lands in this viewer's tab
                // and not in whichever tab is current.
                if (plot21 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(this.plot21);
                }
            }
            else if (subOption == 2)
            {
                IMatrix yPredVal = result.GetMatrix("ypredval");
                IMatrix yPredCal = result.GetMatrix("ypredcal");
                IMatrix predRef = result.GetMatrix("y").GetMatrixWithoutKeepouts();
                // Cleared first so that when a matrix is missing, the plot from an earlier call is
                // not shown again.
                plot22 = null;
                if (yPredVal != null && yPredCal != null && predRef != null)
                {
                    plot22 = new CustomLinePlot();
                    plot22.Initialize(app);
                    plot22.SetMatrixMLRPredAndMeasured(yPredCal, yPredVal, predRef);
                    plot22.SetVariableSelectionMode(true);
                    plot22.SetOptimalPC(optimalPC);
                    plot22.SetXAxisText("Samples");
                    plot22.SetYAxisText("Predicted and Reference");
                    plot22.SetPlotTitle(null);
                    plot22.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot22);

                    sampleLinker.AddControl(plot22);
                    
                   }

                if (plot22 != null)
                {
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(plot22);
                }
            }
            return true;
        }

        /// <summary>
        /// Sub-option 1 builds a four-slot layout of B coefficients, t-values, p-values and
        /// standard errors, reusing cached plots. Sub-option 2 replaces the active control with a
        /// fresh matrix-style plot of the B coefficients. It returns true for any sub-option,
        /// including those that build nothing.
        /// </summary>
        private bool RegressionCoefficient(int subOption)
        {
            if (subOption == 1)
            {
                // The layout is set before the cached plots are created or re-added, so slots 0 to
                // 3 exist.
                app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.OneByFour);
                IMatrix fPValues = result.GetMatrix("tfpvalues");
                IMatrix tValues = result.GetMatrix("tvalues");
                IMatrix pValues = result.GetMatrix("pvalues");
                if (plot41 == null)
                {
                    IMatrix betaMatrix = result.GetMatrix("beta");
                    if (betaMatrix != null)
                    {
                        plot41 = new CustomLinePlot();
                        plot41.Initialize(app);
                        MatrixTransWrapper betas = new MatrixTransWrapper(betaMatrix, "2-" + betaMatrix.GetSize(0), null, true);
                        MatrixTransWrapper intercept = new MatrixTransWrapper(betaMatrix, "1", null);
                        plot41.SetMatrixMLRRegCoeffs(betas, intercept, 0, "B0");
                        plot41.SetVariableSelectionMode(true);
                        plot41.SetOptimalPC(optimalPC);
                        plot41.ChangePlotType((int)NumPlotType.Bar);
                        plot41.SetYAxisText("Regression Coefficients (B)");
                        plot41.SetPlotTitle("Regression Coefficients (B)");
                        plot41.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(plot41);

                        variableLinker.AddControl(plot41);                        
                                }
                }

                if (plot42 == null && tValues != null)
                {
                    plot42 = new CustomLinePlot();
                    plot42.Initialize(app);
                    MatrixTransWrapper tValuesParams = new MatrixTransWrapper(tValues, "2-" + tValues.GetSize(0), null, true);
                    MatrixTransWrapper intercept = new MatrixTransWrapper(tValues, "1", null);
                    plot42.SetMatrixMLRRegCoeffs(tValuesParams, intercept, 0, "T0");
                    plot42.SetVariableSelectionMode(true);
                    plot42.SetYAxisText("t-values");
                    plot42.SetPlotTitle("Regression (t-values)");
                    plot42.SetOptimalPC(optimalPC);
                    plot42.ChangePlotType((int)NumPlotType.Bar);
                    plot42.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot42);

                    variableLinker.AddControl(plot42);
                    
                  }

                if (plot43 == null && pValues != null)
                {
                    plot43 = new CustomLinePlot();
                    plot43.Initialize(app);
                    MatrixTransWrapper pValuesParams = new MatrixTransWrapper(pValues, "2-" + pValues.GetSize(0), null, true);
                    MatrixTransWrapper intercept = new MatrixTransWrapper(pValues, "1", null);
                    plot43.SetMatrixMLRRegCoeffs(pValuesParams, intercept, 0, "P0");
                    plot43.SetVariableSelectionMode(true);
                    plot43.SetYAxisText("p-values");
                    plot43.SetPlotTitle("Regression (p-values)");
                    plot43.SetOptimalPC(optimalPC);
                    plot43.ChangePlotType((int)NumPlotType.Bar);
                    plot43.ShowPValueLines(true);
                    plot43.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot43);

                    variableLinker.AddControl(plot43);
                    
                   }

                if (plot44 == null)
                {
                    IMatrix seBeta = result.GetMatrix("bstderror");
                    // The standard-error plot is built only when both "tfpvalues" and "bstderror"
                    // exist.
                    if (fPValues != null && seBeta != null)
                    {
                        plot44 = new CustomLinePlot();
                        plot44.Initialize(app);
                        MatrixTransWrapper seValues = new MatrixTransWrapper(seBeta, "2-" + seBeta.GetSize(0), null, true);
                        // The intercept argument is null and the label empty, so this plot has no
                        // separate intercept term; the standard errors from entry 2 onward are the
                        // bars.
                        plot44.SetMatrixMLRRegCoeffs(seValues, null, 1, string.Empty);
                        plot44.SetVariableSelectionMode(true);
                        plot44.SetOptimalPC(optimalPC);
                        plot44.ChangePlotType((int)NumPlotType.Bar);
                        plot44.SetYAxisText("Standard Error");
                        plot44.SetPlotTitle("Regression Coefficients");
                        plot44.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(plot44);

                        variableLinker.AddControl(plot44);
                        
                        
                    }
                }

                // Slot order is B, t-values, p-values, standard error; missing plots leave their
                // slot empty.
                if (plot41 != null) app.GetWorkspace().AddControl(tabIndex, 0, plot41);
                if (plot42 != null) app.GetWorkspace().AddControl(tabIndex, 1, plot42);
                if (plot43 != null) app.GetWorkspace().AddControl(tabIndex, 2, plot43);
                if (plot44 != null) app.GetWorkspace().AddControl(tabIndex, 3, plot44);
            }
            else if (subOption == 2)
            {
                FlexSurfacePlot betaPlot = null;
                IMatrix betaMatrix = result.GetMatrix("beta");
                if (betaMatrix != null)
                {
                    betaPlot = new FlexSurfacePlot();
                    betaPlot.Initialize(app);
                    // The same "2-N" range as the line view, but this wrapper call omits the final
                    // true argument that the line views pass.
                    MatrixTransWrapper betas = new MatrixTransWrapper(betaMatrix, "2-" + betaMatrix.GetSize(0), null);
                    betaPlot.SetMatrix(betas);
                    betaPlot.SetOptimalPC(optimalPC);
                    betaPlot.SetPlotTitle("Regression Coefficients (B)");
                    betaPlot.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(betaPlot);

                    variableLinker.AddControl(betaPlot);
                    
                }

                if (betaPlot != null)
                {
                    // The tab is selected first so that the replacement happens in this viewer's
                    // tab.
                    app.GetWorkspace().SetCurrentTab(tabObj);
                    app.GetWorkspace().ReplaceActiveControl(betaPlot);
                }
            }
            return true;
        }

        /// <summary>
        /// Each sub-option from 1 to 8 builds a new residual view: residuals vs. predicted, normal
        /// probability, influence, explained variance per sample, variable residuals, sample
        /// residuals, a sample-by-variable surface, and a two-plot outlier layout. An unknown
        /// sub-option returns false. A valid sub-option returns true even when its matrices are
        /// missing and nothing is shown.
        /// </summary>
        private bool Residuals(int subOption)
        {
            CustomScatterPlot scatter = null;
            CustomLinePlot lineItem = null;
            CustomSurfacePlot surface = null;
            CustomScatterPlot scatter2 = null;
            switch (subOption)
            {
                case 1:
                    IMatrix yPredCal = result.GetMatrix("ypredcal");
                    IMatrix yPredVal = result.GetMatrix("ypredval");
                    IMatrix yResiduals = result.GetMatrix("yresiduals");
                    IMatrix sResiduals = result.GetMatrix("studtresiduals");
                    if (yPredCal != null && yPredVal != null && yResiduals != null && sResiduals != null)
                    {
                        scatter = new CustomScatterPlot();
                        scatter.Initialize(app);
                        scatter.SetMatrixMLRyResvsyPred(yPredCal, yPredVal, sResiduals, yResiduals);
                        scatter.SetOptimalPC(optimalPC);
                        scatter.SetXAxisText("Predicted Y");
                        scatter.SetYAxisText("Y-residuals");
                        scatter.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(scatter);
                        scatter.EnableSampleGrouping();

                        sampleLinker.AddControl(scatter);                        
                       }
                    // Only the single new plot replaces the active control; no layout is set for
                    // sub-options 1 to 7.
                    if (scatter != null) app.GetWorkspace().ReplaceActiveControl(scatter);
                    break;
                case 2:
                    IMatrix yResiduals2 = result.GetMatrix("yresiduals");
                    IMatrix sResiduals2 = result.GetMatrix("studtresiduals");
                    CustomCNDPlot plot = null;
                    if (yResiduals2 != null && sResiduals2 != null)
                    {
                        plot = new CustomCNDPlot();
                        plot.Initialize(app);
                        plot.SetMatrixMLR(yResiduals2, sResiduals2);
                        plot.SetOptimalPC(optimalPC);
                        plot.SetYAxisText("");
                        plot.SetPlotTitle("Y-residuals");
                        // Range creation is turned off for the normal probability plot.
                        plot.DisableCreateRange();
                        plot.SetHelpLocation("Partial Least Squares", "plots.htm");
                        AddResultContextMenu(plot);
                        plot.EnableSampleGrouping();

                        sampleLinker.AddControl(plot);
                        app.GetWorkspace().ReplaceActiveControl(plot);
                    }
                    break;
                case 3:
                    IMatrix resCalSample = result.GetMatrix("resycalsamp");
                    IMatrix sampleLeverage = result.GetMatrix("sampleleverage");
                    if (resCalSample != null && sampleLeverage != null)
                    {
                        scatter = new CustomScatterPlot();
                        scatter.Initialize(app);
                        scatter.SetMatrixMLRInfluence(sampleLeverage, resCalSample);
                        scatter.SetOptimalPC(optimalPC);
                        scatter.SetPlotTitle("Influence");
                        scatter.SetXAxisText("Leverage");
                        scatter.SetYAxisText("Residual Y-variance");
                        scatter.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(scatter);
                        scatter.EnableSampleGrouping();

                        sampleLinker.AddControl(scatter);
                        
                        }

                    if (scatter != null) app.GetWorkspace().ReplaceActiveControl(scatter);
                    break;
                case 4:
                    // Both residual variance matrices are wrapped before any check, so the test
                    // below only tells whether the wrappers exist, not whether the matrices were
                    // found.
                    MatrixTransWrapper resCal = new MatrixTransWrapper(result.GetMatrix("resycalsamp"));
                    MatrixTransWrapper resVal = new MatrixTransWrapper(result.GetMatrix("resyvalsamp"));
                    if (resCal != null && resVal != null)
                    {
                        lineItem = new CustomLinePlot();
                        lineItem.Initialize(app);
                        lineItem.SetMatrixMLRResExpSamp(resCal, resVal);
                        lineItem.SetVariableSelectionMode(true);
                        lineItem.SetOptimalPC(optimalPC);
                        lineItem.SetPlotTitle("Explained Sample Variance");
                        lineItem.SetXAxisText("Samples");
                        lineItem.SetYAxisText("Y-variance");
                        lineItem.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(lineItem);

                        sampleLinker.AddControl(lineItem);
                        
                       }
                    if (lineItem != null) app.GetWorkspace().ReplaceActiveControl(lineItem);
                    break;
                case 5:
                    IMatrix yResVariable = result.GetMatrix("yresiduals");
                    IMatrix sResVariable = result.GetMatrix("studtresiduals");
                    if (yResVariable != null && sResVariable != null)
                    {
                        lineItem = new CustomLinePlot();
                        lineItem.Initialize(app);
                        lineItem.SetMatrixMLRVarResiduals(yResVariable, sResVariable);
                        lineItem.SetOptimalPC(optimalPC);
                        lineItem.SetVariableSelectionMode(true);
                        lineItem.SetPlotTitle("Variable Residuals");
                        lineItem.SetXAxisText("Samples");
                        lineItem.SetYAxisText("Y-Residuals");
                        lineItem.SetPlotTitle(null);
                        lineItem.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(lineItem);

                        sampleLinker.AddControl(lineItem);
                        
                       }
                    if (lineItem != null) app.GetWorkspace().ReplaceActiveControl(lineItem);
                    break;
                case 6:
                    IMatrix yResSample = result.GetMatrix("yresiduals");
                    IMatrix sResSample = result.GetMatrix("studtresiduals");
                    if (yResSample != null && sResSample != null)
                    {
                        lineItem = new CustomLinePlot();
                        lineItem.Initialize(app);
                        lineItem.SetMatrixMLRSampleResiduals(yResSample, sResSample);
                        lineItem.SetOptimalPC(optimalPC);
                        lineItem.SetPlotTitle("Sample Residuals");
                        lineItem.SetXAxisText("Samples");
                        lineItem.SetYAxisText("Y-Residuals");
                        lineItem.SetPlotTitle(null);
                        lineItem.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        // The sample residual plot and the surface in the next case are not added
                        // to the sample linker, so their marks do not reach GetMarkedList.
                        AddResultContextMenu(lineItem);
                       }
                    if (lineItem != null) app.GetWorkspace().ReplaceActiveControl(lineItem);
                    break;
                case 7:
                    IMatrix yResSampleVariable = result.GetMatrix("yresiduals");
                    IMatrix sResSampleVariables = result.GetMatrix("studtresiduals");
                    if (yResSampleVariable != null && sResSampleVariables != null)
                    {
                        surface = new CustomSurfacePlot();
                        surface.Initialize(app);
                        surface.SetMLRSampleAndVariableResiduals(yResSampleVariable, sResSampleVariables);
                        surface.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(surface);
                       }
                    if (surface != null) app.GetWorkspace().ReplaceActiveControl(surface);
                    break;
                case 8:
                    // The outlier view needs two slots side by side: influence on the left (slot
                    // 0), residuals vs. predicted Y on the right (slot 1).
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TwoByOne);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Horizontal);

                    IMatrix resycal = result.GetMatrix("resycalsamp");
                    IMatrix leverage = result.GetMatrix("sampleleverage");
                    if (resycal != null && leverage != null)
                    {
                        scatter = new CustomScatterPlot();
                        scatter.Initialize(app);
                        scatter.SetMatrixMLRInfluence(leverage, resycal);
                        scatter.SetOptimalPC(optimalPC);
                        scatter.SetPlotTitle("Influence");
                        scatter.SetXAxisText("Leverage");
                        scatter.SetYAxisText("Residual Y-variance");
                        scatter.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(scatter);
                        scatter.EnableSampleGrouping();

                        sampleLinker.AddControl(scatter);
                       }

                    IMatrix ypredcal = result.GetMatrix("ypredcal");
                    IMatrix ypredval = result.GetMatrix("ypredval");
                    IMatrix yresiduals = result.GetMatrix("yresiduals");
                    IMatrix sresiduals = result.GetMatrix("studtresiduals");
                    if (ypredcal != null && ypredval != null && yresiduals != null && sresiduals != null)
                    {
                        scatter2 = new CustomScatterPlot();
                        scatter2.Initialize(app);
                        scatter2.SetMatrixMLRyResvsyPred(ypredcal, ypredval, sresiduals, yresiduals);
                        scatter2.SetOptimalPC(optimalPC);
                        scatter2.SetXAxisText("Predicted Y");
                        scatter2.SetYAxisText("Y-residuals");
                        scatter2.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(scatter2);
                        scatter2.EnableSampleGrouping();

                        sampleLinker.AddControl(scatter2);
                        }

                    // Either plot may be missing; its slot is left empty while the other plot is
                    // still added.
                    if(scatter != null) app.GetWorkspace().AddControl(tabIndex, 0, scatter);
                    if(scatter2 != null) app.GetWorkspace().AddControl(tabIndex, 1, scatter2);
                    break;
                // Sub-options outside 1 to 8 return false, which SetActiveView passes back to its
                // caller.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sub-option 1 shows sample leverage as a line plot linked to the other sample plots;
        /// sub-option 2 shows it as a matrix-style surface that is not linked. Other sub-options
        /// build nothing, and the method returns true in every case.
        /// </summary>
        private bool Leverage(int subOption)
        {
            FlexLinePlot linePlot = null;
            FlexSurfacePlot surfacePlot = null;
            switch (subOption)
            {
                case 1:
                    IMatrix leverage = result.GetMatrix("sampleleverage");
                    if (leverage != null)
                    {
                        // Wraps the leverage matrix before plotting; the shown code does not state
                        // what the wrapper changes about the matrix.
                        leverage = new MatrixTransWrapper(leverage);
                        linePlot = new FlexLinePlot();
                        linePlot.Initialize(app);
                        linePlot.SetMatrix(leverage);
                        linePlot.SetOptimalPC(optimalPC);
                        linePlot.SetVariableSelectionMode(true);
                        linePlot.SetPlotTitle("Leverage");
                        linePlot.SetXAxisText("Samples");
                        linePlot.SetYAxisText("Leverage");
                        linePlot.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(linePlot);

                        sampleLinker.AddControl(linePlot);
                        
                        }

                    if (linePlot != null)
                    {
                        app.GetWorkspace().SetCurrentTab(tabObj);
                        app.GetWorkspace().ReplaceActiveControl(linePlot);
                    }
                    break;
                case 2:
                    // The matrix is wrapped before the null test, and wrapped again when it is
                    // handed to the surface plot.
                    IMatrix leverage2 = new MatrixTransWrapper(result.GetMatrix("sampleleverage"));
                    if (leverage2 != null)
                    {
                        surfacePlot = new FlexSurfacePlot();
                        surfacePlot.Initialize(app);
                        surfacePlot.SetMatrix(new MatrixTransWrapper(leverage2));
                        surfacePlot.SetPlotTitle("Leverage");
                        surfacePlot.SetOptimalPC(optimalPC);
                        surfacePlot.DisableCreateRange();
                        // Switches the surface to its matrix presentation; range creation is
                        // turned off just before.
                        surfacePlot.SetMatrixPlotType();
                        surfacePlot.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                        AddResultContextMenu(surfacePlot);
                       }
                    if (surfacePlot != null)
                    {
                        app.GetWorkspace().SetCurrentTab(tabObj);
                        app.GetWorkspace().ReplaceActiveControl(surfacePlot);
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Opens the response surface dialog with the X and Y matrices without keep-outs, the beta
        /// coefficients and the component limits. If the dialog returns OK with an output matrix,
        /// the tab is shown as a surface plot and a numeric table of that matrix side by side. It
        /// returns false only when "x" or "beta" is missing, and true when the dialog is cancelled.
        /// </summary>
        private bool ResponseSurface()
        {
            IMatrix X = result.GetMatrix("x");
            IMatrix Y = result.GetMatrix("y");
            IMatrix betas = result.GetMatrix("beta");
            IMatrix response = null;
            string pcs = result.GetMetadata("maxpcs");
            int maxPC = 0;
            // "maxpcs" is optional; when it is absent or empty, maxPC stays 0 and is raised to 1
            // below. A non-numeric value throws, and SetActiveView swallows the exception.
            if (pcs != null && pcs != String.Empty)
            {
                maxPC = Convert.ToInt32(pcs);
            }
            if (maxPC <= 0)
                maxPC = 1;
            // With optimalPC at its initial -1, opt becomes 1; after both raises, maxPC and opt
            // are always at least 1, so the test below depends only on X and betas.
            int opt = optimalPC;
            if (opt <= 0)
                opt = 1;
            if (X != null && betas != null && maxPC > 0 && opt > 0)
            {
                // Keep-out samples are removed from both X and Y before they reach the dialog.
                X = X.GetMatrixWithoutKeepouts();
                Y = Y.GetMatrixWithoutKeepouts();
                frmResponseSurface frmResSurface = new frmResponseSurface(app);
                frmResSurface.rawXMatrix = X;
                frmResSurface.rawYMatrix = Y;
                frmResSurface.betaMatrix = betas;
                frmResSurface.maxPC = maxPC;
                frmResSurface.optPC = opt;
                // The component label and selector of the dialog are hidden.
                frmResSurface.lblPC.Visible = false;
                frmResSurface.cmbPC.Visible = false;
                // ShowDialog blocks until the user closes the form; only an OK result makes its
                // output matrix available.
                if (frmResSurface.ShowDialog() == DialogResult.OK)
                {
                    response = frmResSurface.outputMatrix;
                }

                FlexSurfacePlot plot = null;
                FlexLinePlot plot1 = null;
                if (response != null)
                {
                    // The layout changes only when there is a response to show, so cancelling the
                    // dialog leaves the tab as it was.
                    app.GetWorkspace().SetTabLayout(tabIndex, TabLayout.TwoByOne);
                    app.GetWorkspace().SetTabOrientation(tabIndex, TabOrientation.Horizontal);

                    plot = new FlexSurfacePlot();
                    plot.Initialize(app);
                    response.SetName("Response");
                    plot.SetMatrix(response);
                    plot.SetPlotTitle("Response Surface");
                    plot.SetOptimalPC(optimalPC);
                    plot.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot);

                    plot1 = new FlexLinePlot();
                    plot1.Initialize(app);
                    plot1.SetMatrix(response);
                    plot1.SetPlotTitle("Response");
                    // The second control shows the same response matrix as numbers only, with the
                    // graphical view turned off.
                    plot1.SwitchToNumericalMode();
                    plot1.DisableGraphicalView();
                    plot1.SetHelpLocation("Multiple Linear Regression", "plots.htm");
                    AddResultContextMenu(plot1);
                   }
                // Both plots are created together, so they are either both added or neither is.
                if (plot != null && plot1 != null)
                {
                    app.GetWorkspace().AddControl(tabIndex, 0, plot);
                    app.GetWorkspace().AddControl(tabIndex, 1, plot1);
                    return true;
                }
            }
            else
            {
                return false;
            }
            // Reached when the dialog was cancelled or produced no matrix; the call still counts
            // as handled.
            return true;
        }

        /// <summary>
        /// Puts an "MLR" submenu with the full view tree at the top of a plot's context menu,
        /// followed by a separator. Both are inserted at index 0, so the separator inserted first
        /// ends up second, below the MLR entry.
        /// </summary>
        private void AddResultContextMenu(ChartBase plot)
        {
            ContextMenuStrip contextMenu = plot.GetContextMenu();

            if (contextMenu == null)
                contextMenu = new ContextMenuStrip();

            //add a separator
            contextMenu.Items.Insert(0, new ToolStripSeparator());
            ToolStripMenuItem resultMenu = new ToolStripMenuItem("MLR");
            CreateResultMenu(resultMenu);
            contextMenu.Items.Insert(0, resultMenu);
        }

        /// <summary>
        /// The grid's menu is extended only when it already has one, and no separator is added.
        /// </summary>
        private void AddResultContextMenu(CustomDOEGrid plot)
        {
            ContextMenuStrip contextMenu = plot.GetContextMenu();

            if (contextMenu != null)
            {
                ToolStripMenuItem resultMenu = new ToolStripMenuItem("MLR");
                CreateResultMenu(resultMenu);
                contextMenu.Items.Insert(0, resultMenu);
            }
        }

        /// <summary>
        /// Same as the chart overload but takes the context menu strip directly.
        /// </summary>
        private void AddResultContextMenu(ContextMenuStrip conMenu)
        {
            if (conMenu == null)
                conMenu = new ContextMenuStrip();

            //add a separator
            conMenu.Items.Insert(0, new ToolStripSeparator());
            ToolStripMenuItem resultMenu = new ToolStripMenuItem("MLR");
            CreateResultMenu(resultMenu);
            conMenu.Items.Insert(0, resultMenu);
        }

        /// <summary>
        /// Returns -1 when the plugin has no host application, which SetActiveView treats as "tab
        /// not found".
        /// </summary>
        private int GetCurrentTabIndex()
        {
            if (app != null)
            {
                return app.GetWorkspace().GetTabIndex(tabObj);
            }
            return -1;
        }

        /// <summary>
        /// Builds the MLR view tree used both in the Plot menu and in every plot's context menu.
        /// Each leaf's handler calls SetActiveView with the option and sub-option that build that
        /// view, so the labels here must stay in step with the switch cases there.
        /// </summary>
        private void CreateResultMenu(ToolStripMenuItem topMenu)
        {
            topMenu.DropDownItems.Add(new ToolStripMenuItem("MLR Overview", null, new EventHandler(MLROverView_OnClick)));
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Regression and Prediction", null, new EventHandler(RegressionPrediction_OnClick)));
            ToolStripMenuItem topMenu2 = new ToolStripMenuItem("Predicted vs. Reference");
            topMenu2.DropDownItems.Add(new ToolStripMenuItem("Predicted vs. Reference", null, new EventHandler(PredictedvsMeasured_OnClick)));
            topMenu2.DropDownItems.Add(new ToolStripMenuItem("Predicted and Reference", null, new EventHandler(PredictedandMeasured_OnClick)));
            topMenu.DropDownItems.Add(topMenu2);
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Analysis of Variance", null, new EventHandler(AnalysisofVariance_OnClick)));
            topMenu.DropDownItems.Add(new ToolStripSeparator());

            ToolStripMenuItem topMenu1 = new ToolStripMenuItem("Regression Coefficients");
            topMenu1.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LineCoeffs_OnClick)));
            topMenu1.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(MatrixCoeffs_OnClick)));
            topMenu.DropDownItems.Add(topMenu1);

            ToolStripMenuItem residTopMenu = new ToolStripMenuItem("Residuals");
            ToolStripMenuItem genResidMenu = new ToolStripMenuItem("General");

            genResidMenu.DropDownItems.Add(new ToolStripMenuItem("Y- residuals vs. Predicted Y", null, new EventHandler(YResVsPredY_OnClick)));
            genResidMenu.DropDownItems.Add(new ToolStripMenuItem("Normal Probability Y-residuals", null, new EventHandler(NormProbYRes_OnClick)));
            genResidMenu.DropDownItems.Add(new ToolStripMenuItem("Influence Plot", null, new EventHandler(InfluencePlot_OnClick)));
            genResidMenu.DropDownItems.Add(new ToolStripMenuItem("Variance per Sample", null, new EventHandler(VariancePerSample_OnClick)));
            genResidMenu.DropDownItems.Add(new ToolStripMenuItem("Variable Residuals", null, new EventHandler(VariableResiduals_OnClick)));
            genResidMenu.DropDownItems.Add(new ToolStripMenuItem("Sample Residuals", null, new EventHandler(SampleResiduals_OnClick)));
            genResidMenu.DropDownItems.Add(new ToolStripMenuItem("Sample and Variable Residuals", null, new EventHandler(SamVarResiduals_OnClick)));
            residTopMenu.DropDownItems.Add(genResidMenu);
            residTopMenu.DropDownItems.Add(new ToolStripMenuItem("Outliers", null, new EventHandler(Outliers_OnClick)));
            topMenu.DropDownItems.Add(residTopMenu);

            ToolStripMenuItem leverage = new ToolStripMenuItem("Leverage");
            leverage.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(Lineleverage_OnClick)));
            leverage.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(Matrixleverage_OnClick)));
            topMenu.DropDownItems.Add(leverage);
            topMenu.DropDownItems.Add(new ToolStripMenuItem("Response Surface...", null, new EventHandler(ResponseSurface_OnClick)));
        }

        /// <summary>
        /// Each handler maps one menu leaf to an option and sub-option: 8 response surface, 7
        /// leverage, 6 residuals, 5 coefficients, 4 ANOVA, 3 predicted and reference, 2 regression
        /// and prediction, 1 overview.
        /// </summary>
        private void ResponseSurface_OnClick(object sender, EventArgs e)
        {
            SetActiveView(8);
        }

        private void Lineleverage_OnClick(object sender, EventArgs e)
        {
            SetActiveView(7, 1);
        }

        private void Matrixleverage_OnClick(object sender, EventArgs e)
        {
            SetActiveView(7, 2);
        }

        private void YResVsPredY_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 1);
        }

        private void NormProbYRes_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 2);
        }       

        private void InfluencePlot_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 3);
        }

        private void VariancePerSample_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 4);
        }

        private void VariableResiduals_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 5);
        }

        private void SampleResiduals_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 6);
        }

        private void SamVarResiduals_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 7);
        }

        private void Outliers_OnClick(object sender, EventArgs e)
        {
            SetActiveView(6, 8);
        }

        private void LineCoeffs_OnClick(object sender, EventArgs e)
        {
            SetActiveView(5, 1);
        }

        private void MatrixCoeffs_OnClick(object sender, EventArgs e)
        {
            SetActiveView(5, 2);
        }

        private void AnalysisofVariance_OnClick(object sender, EventArgs e)
        {
            SetActiveView(4);
        }

        private void PredictedvsMeasured_OnClick(object sender, EventArgs e)
        {
            SetActiveView(3, 1);
        }

        private void PredictedandMeasured_OnClick(object sender, EventArgs e)
        {
            SetActiveView(3, 2);
        }

        private void RegressionPrediction_OnClick(object sender, EventArgs e)
        {
            SetActiveView(2);
        }

        private void MLROverView_OnClick(object sender, EventArgs e)
        {
            SetActiveView(1);
        }

        #endregion

        #region IResultViewer Members
        

        public void Refresh()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns three lists of marked indices: list 0 holds the sample marks, and lists 1 and 2
        /// hold the two selection lists of the coefficient plots. Each list is empty when its
        /// linker is missing or holds no plot.
        /// </summary>
        public List<int>[] GetMarkedList()
        {
            List<int>[] myList = new List<int>[3];
            myList[0] = new List<int>();
            myList[1] = new List<int>();
            myList[2] = new List<int>();
            if (sampleLinker != null)
            {
                int count = sampleLinker.GetPlotCount();
                if (count > 0)
                {
                    // Only the first non-null plot in the sample linker is read; since the linker
                    // shares the selection, the first plot stands for all of them.
                    for (int i = 0; i < count; i++)
                    {

                        IMatrixViewer plot = sampleLinker.GetPlotControl(i);
                        if (plot != null)
                        {
                            // Only entry 0 of the sample plot's selection is used; any further
                            // entries are ignored.
                            myList[0] = plot.GetSelection()[0];
                            break;
                        }
                    }
                }
            }
            if (variableLinker != null)
            {
                int count = variableLinker.GetPlotCount();
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {

                        IMatrixViewer plot = variableLinker.GetPlotControl(i);
                        if (plot != null)
                        {
                            // The variable plot's selection is read twice, once for each of its
                            // first two lists.
                            myList[1] = plot.GetSelection()[0];
                            myList[2] = plot.GetSelection()[1];
                            break;
                        }
                    }
                }
            }
            return myList;
        }

        #endregion
    }
}
