/*
 * Shows projection-model results as charts in the host application. SetResult accepts only a
 * result whose "modeltype" metadata is "projection", reads the optimal and maximum component
 * counts, and precomputes per-component plot IDs. SetActiveView maps an option and sub-option to
 * one builder method. Each builder fetches named matrices from the result, wraps them in
 * MatrixTransWrapper where needed, configures a chart, and then either lays out a four-pane tab or
 * replaces the workspace's active control. GotFocus and LostFocus swap the host's "mnuPlot" items
 * for a projection menu and back, and every chart's context menu gets the same menu; Initialize
 * and SetTabInfo must come before any view call.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
   public class ProjectionViewer : IResultViewer, IPlugin
   {
      /// <summary>
      /// Host set by Initialize and cleared by Terminate. GetCurrentTabIndex and RemoveMenu check
      /// it for null, but AddMenu and the builders use it directly.
      /// </summary>
      IApplication app;
      IResult result;
      /// <summary>
      /// Guards AddMenu and RemoveMenu so that repeated focus events neither save nor restore the
      /// host's plot items twice. It is true only between a completed AddMenu and the next
      /// completed RemoveMenu.
      /// </summary>
      bool menuAdded;
      /// <summary>
      /// -1 means no view or a failed tab lookup, and 1 means the overview. Every other option from
      /// 2 to 6 stores 0 whatever its builder returns, so GetActiveView tells only whether the
      /// overview is current.
      /// </summary>
      int activeOption = -1;
      /// <summary>
      /// Refreshed at the start of every SetActiveView call; the builders use it to set the layout
      /// and to place controls.
      /// </summary>
      int tabIndex = -1;
      /// <summary>
      /// Stays -1 unless SetResult finds "optPC" metadata; every chart receives it through
      /// SetOptimalPC.
      /// </summary>
      int optimalPC = -1;

      /// <summary>
      /// Opaque handle from SetTabInfo, handed back by GetTabInfo and used by GetCurrentTabIndex to
      /// ask the workspace for the tab's index.
      /// </summary>
      object tabObj;
      /// <summary>
      /// Filled by CalculatePlotIDValues from "expxtotal" and "expxtotalproj". Only row 0 is
      /// written, so row 1 keeps its zero defaults. The charts receive the arrays through
      /// SetPlotID.
      /// </summary>
      int[,] xPlotID, yPlotID;
      /// <summary>
      /// Stays 0 unless "maxpcs" metadata is present. When it is non-zero, the loadings wrappers
      /// get the range "1-" followed by this value; for example, 4 gives "1-4".
      /// </summary>
      int maxPC;

      /// <summary>
      /// Overview scores biplot, cached across calls and built only while the field is null.
      /// </summary>
      CustomScatterPlot plot11;
      /// <summary>
      /// Overview loadings scatter chart, used when the x matrix is not marked as spectra.
      /// </summary>
      CustomScatterPlot plot12;
      /// <summary>
      /// Overview influence chart (leverage against residual X-variance), cached like plot11.
      /// </summary>
      CustomScatterPlot plot13;
      CustomLinePlot plot14;
      /// <summary>
      /// Overview loadings line chart, used instead of plot12 when the x matrix's "datatype"
      /// metadata is "spectra".
      /// </summary>
      CustomLinePlot plot15;

      /// <summary>
      /// Holds the host's original Plot menu children while the projection menu is shown, so
      /// RemoveMenu can put them back in the same order.
      /// </summary>
      protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();  // old plot items

      public ProjectionViewer()
      {
      }

      #region IResultViewer Members

      public IResult GetResult()
      {
         return result;
      }

      /// <summary>
      /// Returns the same string as GetShortName.
      /// </summary>
      public String GetName()
      {
         return "ProjectionViewer";
      }

      /// <summary>
      /// The dictionary-taking IPlugin.Refresh is implemented explicitly and ignores its argument.
      /// </summary>
      void IPlugin.Refresh(Dictionary<String, String> type)
      {
      }

      /// <summary>
      /// Picks a default sub-option: 2 (the 2D scatter) for scores (3) and loadings (4), and 1
      /// otherwise. For example, option 5 runs Residuals(1), the influence plot, and option 4 runs
      /// Loadings(2).
      /// </summary>
      public bool SetActiveView(Int32 option)
      {
         Int32 subOption = 1;
         if (option == 3 || option == 4)
            subOption = 2;
         return SetActiveView(option, subOption);
      }

      /// <summary>
      /// The names are listed in the same order as options 1 to 6 of SetActiveView.
      /// </summary>
      public String[] GetViewerOptions()
      {
         return new String[] { "Projection Overview",
                               "Variances",
                               "Scores",
                               "Loadings",
                               "Residuals",
                               "Leverage/Hotelling T\u00B2" };
      }

      public Int32 GetActiveView()
      {
         return activeOption;
      }

      /// <summary>
      /// Must run before SetActiveView, because the tab index is looked up from this object.
      /// </summary>
      public void SetTabInfo(object tabObject)
      {
         tabObj = tabObject;
      }

      /// <summary>
      /// The result is stored before the type check, so a rejected result still replaces the
      /// previous one and is what GetResult returns. The metadata values go through ToString and
      /// Convert.ToInt32, so a value that is not an integer throws FormatException.
      /// </summary>
      public bool SetResult(IResult result)
      {
         this.result = result;

         String type = this.result.GetMetadata("modeltype");
         // A null or different "modeltype" makes SetResult return false without reading the counts
         // or computing plot IDs.
         if (type != null && type.CompareTo("projection") == 0)
         {
            object check = result.GetMetadata("optPC");
            if (check != null)
               optimalPC = Convert.ToInt32(check.ToString());

            check = result.GetMetadata("maxpcs");
            if (check != null)
               maxPC = Convert.ToInt32(check.ToString());

            // Plot IDs are recomputed for every accepted result. Charts already cached in plot11
            // to plot13 are not rebuilt here.
            CalculatePlotIDValues();


            return true;
         }
         return false;
      }

      public object GetTabInfo()
      {
         return tabObj;
      }

      /// <summary>
      /// Focus handling only swaps the menu; the charts themselves are not touched.
      /// </summary>
      public void GotFocus()
      {
         this.AddMenu();
      }

      public void LostFocus()
      {
         this.RemoveMenu();
      }

      /// <summary>
      /// Builds xPlotID from "expxtotal" and yPlotID from "expxtotalproj". Each array has one
      /// column fewer than the matrix has rows, because each entry is the difference between two
      /// consecutive rows. If a matrix is missing, the previous array is kept. A matrix with zero
      /// rows makes the length -1, and the allocation then throws.
      /// </summary>
      private void CalculatePlotIDValues()
      {
         IMatrix mat;

         mat = result.GetMatrix("expxtotal");
         if (mat != null)
         {
            xPlotID = new int[2, mat.GetSize(0) - 1];

            CalculateExplainedValues(mat, xPlotID, 0);
         }

         mat = result.GetMatrix("expxtotalproj");
         if (mat != null)
         {
            yPlotID = new int[2, mat.GetSize(0) - 1];

            CalculateExplainedValues(mat, yPlotID, 0);
         }
      }

      /// <summary>
      /// Walks column index of the matrix and writes to plotID[index, i-1] the rounded increase
      /// from row i-1 to row i. For example, the column 0, 15, 42.6, 50 gives 15, 28 (27.6 rounded)
      /// and 7 (7.4 rounded).
      /// </summary>
      private void CalculateExplainedValues(IMatrix mat, int[,] plotID, int index)
      {
         long rows = mat.GetSize(0);
         double start, end;
         int i;

         start = Convert.ToDouble(mat.GetElement(new long[] { 0, index }));
         end = start;

         for (i = 1; i < rows; i++)
         {
            // A row whose element cannot be read or converted counts as 0. The next difference is
            // then measured from 0: with row 2 of the example failing, the entries become 15, -15,
            // 50.
            try
            {
               end = Convert.ToDouble(mat.GetElement(new long[] { i, index }));
            }
            catch
            {
               end = 0;
            }

            plotID[index, i - 1] = (int)Math.Round(end - start);
            start = end;
         }
      }

      /// <summary>
      /// Moves the host's "mnuPlot" children into oldPlotItems, clears the menu and fills it with
      /// the projection menu. It takes the first item GetMenuItemFromName returns and casts it to
      /// ToolStripMenuItem, so that item must exist and have that type. app is not null-checked
      /// here.
      /// </summary>
      public void AddMenu()
      {
         if (!menuAdded)
         {
            oldPlotItems.Clear();

            ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
            ToolStripMenuItem itemPlot = (ToolStripMenuItem)items[0];

            foreach (ToolStripItem item in itemPlot.DropDownItems)
            {
               oldPlotItems.Add(item);
            }
            // The items are copied before Clear so that they are not lost; RemoveMenu later
            // re-adds these same instances.
            itemPlot.DropDownItems.Clear();

            CreateResultMenu(itemPlot);

            // The drop-down is enabled explicitly so that the new items can be opened.
            itemPlot.DropDown.Enabled = true;

            menuAdded = true;
         }
      }

      /// <summary>
      /// Reverses AddMenu: it drops the projection items and re-adds the saved ones in their
      /// original order. With app null, as after Terminate, it returns before touching menuAdded.
      /// </summary>
      public void RemoveMenu()
      {
         if (app == null) return;

         if (menuAdded)
         {
            ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
            ToolStripMenuItem itemPlot = (ToolStripMenuItem)items[0];

            itemPlot.DropDownItems.Clear();

            foreach (ToolStripItem item in oldPlotItems)
            {
               itemPlot.DropDownItems.Add(item);
            }

            menuAdded = false;
         }
      }

      /// <summary>
      /// Both inserts go to position 0, so the chart's menu ends up with the "Projection" submenu
      /// first, then a separator, then the chart's own items. A chart without a context menu is
      /// left unchanged.
      /// </summary>
      protected void AddResultContextMenu(ChartBase plot)
      {
         ContextMenuStrip menu = plot.GetContextMenu();

         if (menu != null)
         {
            menu.Items.Insert(0, new ToolStripSeparator());

            ToolStripMenuItem topMenu = new ToolStripMenuItem("Projection");
            // Builds a separate item tree for each chart, wired to the same click handlers as the
            // main Plot menu.
            this.CreateResultMenu(topMenu);
            menu.Items.Insert(0, topMenu);
         }
      }

      // create a wrapper for matrix as need transpose
      private IMatrix TransposeMatrix(IMatrix mat)
      {
         return new MatrixTransWrapper(mat);
      }

      /// <summary>
      /// Returns -1 when there is no host; SetActiveView treats -1 as failure before building
      /// anything.
      /// </summary>
      private int GetCurrentTabIndex()
      {
         if (app != null)
            return app.GetWorkspace().GetTabIndex(tabObj);
         else
            return -1;
      }

      /// <summary>
      /// Resolves the tab first; on failure it resets activeOption and returns false without
      /// building a chart. Otherwise the tab is made current after the switch, even for an unknown
      /// option. The builders return true even when a required matrix is missing and nothing is
      /// shown, and return false only for an unknown sub-option.
      /// </summary>
      public bool SetActiveView(Int32 option, Int32 subOption)
      {
         bool ok = false;

         tabIndex = this.GetCurrentTabIndex();
         if (tabIndex == -1)
         {
            activeOption = -1;
            return false;
         }

         switch (option)
         {
            // The overview is rebuilt only when it is not already active. A repeated call just
            // re-selects the tab and returns false, because ok stays false.
            case 1: if (activeOption != 1)
                  ok = ProjectionOverView();
               activeOption = 1;
               break;
            case 2:
               ok = Variances();
               activeOption = 0;
               break;
            case 3:
               ok = Scores(subOption);
               activeOption = 0;
               break;
            case 4:
               ok = Loadings(subOption);
               activeOption = 0;
               break;
            case 5:
               ok = Residuals(subOption);
               activeOption = 0;
               break;
            case 6:
               ok = LeverageHotellingT2(subOption);
               activeOption = 0;
               break;
            default:
               activeOption = -1;
               ok = false;
               break;
         }
         // Runs after the builder so that the tab holding the new or replaced control is the one
         // brought forward.
         app.GetWorkspace().SetCurrentTab(tabIndex);
         return ok;
      }

      /// <summary>
      /// Sets the tab to LAYOUT4 and fills slot 0 with scores, slot 1 with loadings, slot 2 with
      /// influence and slot 3 with the variance chart. plot11 and plot13 are cached; plot10 is
      /// built fresh on every call. Each chart is added only if it exists, and the method always
      /// returns true.
      /// </summary>
      private bool ProjectionOverView()
      {
         IWorkspace wrkspc = app.GetWorkspace();
         wrkspc.SetTabLayout(tabIndex, TabLayout.LAYOUT4);

         if (plot11 == null)
         {
            IMatrix scores = result.GetMatrix("scores");
            IMatrix scoresproj = result.GetMatrix("xscoresproj");
            IMatrix hotT2Lim = result.GetMatrix("hotellingt2lim");
            // The biplot needs both score matrices. hotellingt2lim may be null and is passed
            // through as it is.
            if (scores != null && scoresproj != null)
            {
               plot11 = new CustomScatterPlot();
               plot11.Initialize(app);
               plot11.SetPlotID(xPlotID, yPlotID);
               plot11.BiPlotNoScale = true;
               plot11.SetMatrixBiPlot(scores, scoresproj, hotT2Lim, false);
               plot11.SetOptimalPC(optimalPC);
               plot11.DisableCreateRange();
               plot11.SetPlotTitle("Scores");
               plot11.SetHelpLocation("Projection", "plots.htm");

               AddResultContextMenu(plot11);
            }
         }

         if (plot12 == null)
         {
            IMatrix xloadings = null, xcorr;
            IMatrix mat = result.GetMatrix("xloadings");

            // The scatter chart's wrapper gets the range "1-maxPC" as its first range argument,
            // with the trailing flag true; for example, maxPC 3 gives "1-3".
            if (maxPC != 0)
               xloadings = new MatrixTransWrapper(mat, "1-" + maxPC.ToString(), null, true);
            else
               xloadings = new MatrixTransWrapper(mat);

            xcorr = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
            if (xloadings != null)
            {
               // "datatype" is read from the result's "x" matrix, so that matrix must exist. In
               // the spectra case plot12 stays null, so this block runs on every overview call and
               // replaces plot15.
               if (result.GetMatrix("x").GetMetadata("datatype") != null && result.GetMatrix("x").GetMetadata("datatype").Equals("spectra"))
               {
                  // show loadings as line plot
                  plot15 = new CustomLinePlot();
                  plot15.Initialize(app);
                  plot15.SetPlotID(xPlotID, null);
                  // The line chart uses the same range, but without the trailing flag, and uses
                  // the raw matrix when maxPC is 0.
                  plot15.SetMatrixPCALeverage(maxPC != 0 ? new MatrixTransWrapper(mat, "1-" + maxPC.ToString(), null) : mat);
                  plot15.SetOptimalPC(optimalPC);
                  plot15.SetPlotTitle("X-loadings");
                  plot15.DisableCreateRange();
                  plot15.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot15);
               }
               else
               {
                  // show loadings as 2D scatter plot
                  plot12 = new CustomScatterPlot();
                  plot12.Initialize(app);
                  plot12.SetPlotID(xPlotID, null);
                  plot12.SetMatrixPCALoadings(xloadings, xcorr);
                  plot12.SetOptimalPC(optimalPC);
                  plot12.SetPlotTitle("X-loadings");
                  plot12.DisableCreateRange();
                  plot12.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot12);
               }
            }
         }

         if (plot13 == null)
         {
            IMatrix lev = result.GetMatrix("sampleleverageproj");
            IMatrix resvar = result.GetMatrix("resxcalsampproj");
            IMatrix expvar = result.GetMatrix("expxcalsampproj");

            // All three per-sample matrices must be present, or the influence pane stays empty.
            if (lev != null && resvar != null && expvar != null)
            {
               plot13 = new CustomScatterPlot();
               plot13.Initialize(app);
               plot13.SetXAxisText("Leverage");
               plot13.SetYAxisText("Residual X-variance");

               // Each wrapper gets the second range "2-N", where N is the matrix's column count
               // from GetSize(1); for example, 6 columns give "2-6".
               MatrixTransWrapper mat1 = new MatrixTransWrapper(resvar, null, "2-" + resvar.GetSize(1));
               MatrixTransWrapper mat2 = new MatrixTransWrapper(expvar, null, "2-" + expvar.GetSize(1));
               plot13.SetMatrix(lev, mat1, mat2);
               plot13.SetOptimalPC(optimalPC);
               plot13.SetPlotTitle("Influence");
               plot13.DisableCreateRange();
               plot13.SetHelpLocation("Projection", "plots.htm");

               AddResultContextMenu(plot13);
            }
         }

         // The total variance matrices are transposed. SetMatrixProjResExpTot takes the residual
         // matrix first and the explained matrix second, followed by the two projected ones in the
         // same order.
         IMatrix mat3 = TransposeMatrix(result.GetMatrix("expxtotal"));
         IMatrix mat4 = TransposeMatrix(result.GetMatrix("resxtot"));
         IMatrix resproj = new MatrixTransWrapper(result.GetMatrix("resxtotproj"));
         IMatrix expproj = new MatrixTransWrapper(result.GetMatrix("expxtotalproj"));

         CustomLinePlot plot10 = null;
         if (mat3 != null && mat4 != null)
         {
            plot10 = new CustomLinePlot();
            plot10.Initialize(app);
            plot10.SetMatrixProjResExpTot(mat4, mat3, resproj, expproj);
            plot10.SetOptimalPC(optimalPC);
            plot10.DisableCreateRange();

            // The x-axis reads "Factors" when "usedmodeltype" is "pls" in any letter case, and
            // "PCs" for any other value or when the metadata is absent.
            if (result.GetMetadata("usedmodeltype") != null && result.GetMetadata("usedmodeltype").Equals("pls", StringComparison.CurrentCultureIgnoreCase))
               plot10.SetXAxisText("Factors");
            else
               plot10.SetXAxisText("PCs");
            plot10.SetYAxisText("X-Variance");
            plot10.SetHelpLocation("Projection", "plots.htm");

            AddResultContextMenu(plot10);
         }

         // The slot indices 0 to 3 are the four panes of LAYOUT4. plot12 and plot15 both target
         // slot 1.
         if (plot11 != null)
            wrkspc.AddControl(tabIndex, 0, plot11);
         if (plot12 != null)
            wrkspc.AddControl(tabIndex, 1, plot12);
         if (plot15 != null)
            wrkspc.AddControl(tabIndex, 1, plot15);
         if (plot13 != null)
            wrkspc.AddControl(tabIndex, 2, plot13);
         if (plot10 != null)
            wrkspc.AddControl(tabIndex, 3, plot10);

         return true;
      }

      /// <summary>
      /// Builds the same chart as overview slot 3, but swaps it in as the workspace's active
      /// control instead of laying out panes.
      /// </summary>
      private bool Variances()
      {
         IMatrix mat1 = TransposeMatrix(result.GetMatrix("expxtotal"));
         IMatrix mat2 = TransposeMatrix(result.GetMatrix("resxtot"));

         IMatrix resproj = new MatrixTransWrapper(result.GetMatrix("resxtotproj"));
         IMatrix expproj = new MatrixTransWrapper(result.GetMatrix("expxtotalproj"));

         CustomLinePlot plot = null;
         if (mat1 != null && mat2 != null)
         {
            plot = new CustomLinePlot();
            plot.Initialize(app);
            plot.SetMatrixProjResExpTot(mat2, mat1, resproj, expproj);
            plot.SetOptimalPC(optimalPC);
            plot.DisableCreateRange();
            if (result.GetMetadata("usedmodeltype") != null && result.GetMetadata("usedmodeltype").Equals("pls", StringComparison.CurrentCultureIgnoreCase))
               plot.SetXAxisText("Factors");
            else
               plot.SetXAxisText("PCs");
            plot.SetYAxisText("X-Variance");
            plot.SetHelpLocation("Projection", "plots.htm");

            AddResultContextMenu(plot);
         }

         if (plot != null)
            app.GetWorkspace().ReplaceActiveControl(plot);

         return true;
      }

      /// <summary>
      /// Sub-option 1 draws the transposed projected scores as lines, 2 draws the biplot that
      /// overview slot 0 uses, and 3 draws a 3D scatter. When "scores" is missing nothing is shown
      /// and the method still returns true; an unknown sub-option returns false only when scores
      /// exist.
      /// </summary>
      private bool Scores(int subOption)
      {
         IMatrix scores = result.GetMatrix("scores");
         IMatrix scoresproj = result.GetMatrix("xscoresproj");
         IMatrix hotT2Lim = result.GetMatrix("hotellingt2lim");

         CustomLinePlot plot = null;
         CustomScatterPlot plot2 = null;
         if (scores != null)
         {
            switch (subOption)
            {
               case 1:
                  plot = new CustomLinePlot();
                  plot.Initialize(app);

                  IMatrix mat1 = TransposeMatrix(scoresproj);
                  plot.SetXAxisText("Samples");
                  plot.SetYAxisText("");
                  plot.SetPlotTitle("Scores");
                  plot.SetPlotID(xPlotID, yPlotID);
                  plot.SetMatrixPCALeverage(mat1);
                  plot.SetOptimalPC(optimalPC);
                  plot.DisableCreateRange();
                  plot.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot);

                  if (plot != null)
                     app.GetWorkspace().ReplaceActiveControl(plot);
                  break;

               case 2:
                  if (scores != null && scoresproj != null)
                  {
                     plot2 = new CustomScatterPlot();
                     plot2.Initialize(app);
                     plot2.SetPlotID(xPlotID, yPlotID);
                     plot2.BiPlotNoScale = true;
                     plot2.SetMatrixBiPlot(scores, scoresproj, hotT2Lim, false);
                     plot2.SetOptimalPC(optimalPC);
                     plot2.DisableCreateRange();
                     plot2.SetPlotTitle("Scores");
                     plot2.SetHelpLocation("Projection", "plots.htm");

                     AddResultContextMenu(plot2);
                  }

                  if (plot2 != null)
                     app.GetWorkspace().ReplaceActiveControl(plot2);
                  break;

               case 3:
                  // Both matrices need at least three columns. For example, a model with two
                  // columns shows the status-bar message instead of a chart.
                  if (scoresproj != null && scores.GetSize(1) >= 3 && scoresproj.GetSize(1) >= 3)
                  {
                     Custom3DScatterPlot plot1 = new Custom3DScatterPlot();
                     plot1.Initialize(app);
                     plot1.SetProjLoadings(scores, scoresproj);
                     plot1.SetOptimalPC(optimalPC);
                     plot1.SetPlotTitle("Scores");
                     plot1.SetHelpLocation("Projection", "plots.htm");

                     AddResultContextMenu(plot1);

                     if (plot1 != null)
                        app.GetWorkspace().ReplaceActiveControl(plot1);
                  }
                  else
                     app.SetStatusBarTextBlink("Can not handle matrix with single row/column", 0);

                  break;

               default:
                  return false;
            }
         }

         return true;
      }

      /// <summary>
      /// The line chart (sub-option 1) uses the wrapper built here, which has no trailing flag.
      /// Sub-options 2 and 3 rebuild it with the flag true, as in the overview scatter.
      /// </summary>
      private bool Loadings(int subOption)
      {
         IMatrix mat = result.GetMatrix("xloadings");
         IMatrix loadings = null;
         if (mat != null)
         {
            if (maxPC != 0)
               loadings = new MatrixTransWrapper(result.GetMatrix("xloadings"), "1-" + maxPC.ToString(), null);
            else
               loadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));
         }

         IMatrix mat2 = result.GetMatrix("xcorrelation");
         IMatrix xcorr = null;
         // The correlation matrix is transposed only if it exists, and the 2D scatter is drawn
         // only when it does.
         if (mat2 != null)
            xcorr = this.TransposeMatrix(mat2);

         CustomLinePlot plot = null;
         CustomScatterPlot plot2 = null;
         Flex3dScatterPlot plot3 = null;

         switch (subOption)
         {
            case 1:
               if (mat != null)
               {
                  plot = new CustomLinePlot();
                  plot.Initialize(app);
                  plot.SetPlotID(xPlotID, null);
                  plot.SetXAxisText("X-variables");
                  plot.SetPlotTitle("X-loadings");
                  plot.SetMatrixPCALeverage(loadings);
                  plot.SetOptimalPC(optimalPC);
                  plot.DisableCreateRange();
                  plot.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot);

                  if (plot != null)
                     app.GetWorkspace().ReplaceActiveControl(plot);
               }
               break;

            case 2:
               if (mat != null)
               {
                  if (maxPC != 0)
                     loadings = new MatrixTransWrapper(result.GetMatrix("xloadings"), "1-" + maxPC.ToString(), null, true);
                  else
                     loadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));
               }
               if (loadings != null && xcorr != null)
               {
                  plot2 = new CustomScatterPlot();
                  plot2.Initialize(app);
                  plot2.SetPlotID(xPlotID, yPlotID);
                  plot2.SetMatrixPCALoadings(loadings, xcorr);
                  plot2.SetOptimalPC(optimalPC);
                  plot2.DisableCreateRange();
                  plot2.SetPlotTitle("X-loadings");
                  plot2.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot2);

                  if (plot2 != null)
                     app.GetWorkspace().ReplaceActiveControl(plot2);
               }
               break;

            // The 3D case rebuilds the flagged wrapper without first checking that "xloadings"
            // exists.
            case 3:
               if (maxPC != 0)
                  loadings = new MatrixTransWrapper(result.GetMatrix("xloadings"), "1-" + maxPC.ToString(), null, true);
               else
                  loadings = new MatrixTransWrapper(result.GetMatrix("xloadings"));
               if (loadings != null)
               {
                  plot3 = new Flex3dScatterPlot();
                  plot3.Initialize(app);
                  plot3.SetMatrix(loadings);
                  plot3.SetOptimalPC(optimalPC);
                  plot3.DisableCreateRange();
                  plot3.SetPlotTitle("X-loadings");
                  plot3.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot3);

                  if (plot3 != null)
                     app.GetWorkspace().ReplaceActiveControl(plot3);
               }
               break;

            default:
               return false;
         }

         return true;
      }

      /// <summary>
      /// Sub-option 1 is the influence chart also used in overview slot 2. Sub-option 2 plots six
      /// per-sample variance series, and sub-option 3 plots the projected X residuals per variable.
      /// Unknown sub-options return false.
      /// </summary>
      private bool Residuals(int subOption)
      {
         IMatrix lev, resvar, varexp, xresiduals, resvarCal, resvarVal;
         CustomScatterPlot plot;
         CustomLinePlot plot2;

         switch (subOption)
         {
            case 1:
               lev = result.GetMatrix("sampleleverageproj");
               resvar = result.GetMatrix("resxcalsampproj");
               varexp = result.GetMatrix("expxcalsampproj");
               plot = null;
               if (lev != null && resvar != null && varexp != null)
               {
                  plot = new CustomScatterPlot();
                  plot.Initialize(app);
                  plot.SetXAxisText("Leverage");
                  plot.SetYAxisText("Residual X-variance");

                  MatrixTransWrapper mat1 = new MatrixTransWrapper(resvar, null, "2-" + resvar.GetSize(1));
                  MatrixTransWrapper mat2 = new MatrixTransWrapper(varexp, null, "2-" + varexp.GetSize(1));
                  plot.SetMatrix(lev, mat1, mat2);
                  plot.SetOptimalPC(optimalPC);
                  plot.DisableCreateRange();
                  plot.SetPlotTitle("Influence");
                  plot.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot);
               }

               if (plot != null)
                  app.GetWorkspace().ReplaceActiveControl(plot);

               break;

            case 2:
               resvarCal = result.GetMatrix("resxcalsamp");
               resvarVal = result.GetMatrix("resxvalsamp");
               IMatrix expvarCal = result.GetMatrix("expxcalsamp");
               IMatrix expvarVal = result.GetMatrix("expxvalsamp");

               IMatrix resvarproj = result.GetMatrix("resxcalsampproj");
               IMatrix expvarproj = result.GetMatrix("expxcalsampproj");

               List<IMatrix> list = new List<IMatrix>();
               plot2 = null;
               // The projected matrices are part of this check, because they are wrapped below
               // like the others.
               if (resvarCal != null && resvarVal != null && expvarCal != null && expvarVal != null && resvarproj != null && expvarproj != null)
               {
                  plot2 = new CustomLinePlot();
                  plot2.Initialize(app);

                  // Every series gets the column range "2-N" and the flag true. Only the list
                  // order tells the six apart: calibration residual, validation residual,
                  // calibration explained, validation explained, projected residual, projected
                  // explained.
                  list.Add(new MatrixTransWrapper(resvarCal, null, "2-" + resvarCal.GetSize(1), true));
                  list.Add(new MatrixTransWrapper(resvarVal, null, "2-" + resvarVal.GetSize(1), true));
                  list.Add(new MatrixTransWrapper(expvarCal, null, "2-" + expvarCal.GetSize(1), true));
                  list.Add(new MatrixTransWrapper(expvarVal, null, "2-" + expvarVal.GetSize(1), true));
                  list.Add(new MatrixTransWrapper(resvarproj, null, "2-" + resvarproj.GetSize(1), true));
                  list.Add(new MatrixTransWrapper(expvarproj, null, "2-" + expvarproj.GetSize(1), true));

                  plot2.SetMatrixProjResExpSamp(list);
                  plot2.SetOptimalPC(optimalPC);
                  plot2.DisableCreateRange();
                  plot2.SetXAxisText("Samples");
                  plot2.SetYAxisText("X-Variance");
                  plot2.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot2);
               }

               if (plot2 != null)
                  app.GetWorkspace().ReplaceActiveControl(plot2);

               break;

            case 3:
               xresiduals = result.GetMatrix("xresidualsproj");
               plot2 = null;
               if (xresiduals != null)
               {
                  plot2 = new CustomLinePlot();
                  plot2.Initialize(app);
                  plot2.SetMatrixPCASampResiduals(xresiduals);
                  plot2.SetOptimalPC(optimalPC);
                  plot2.DisableCreateRange();
                  plot2.SetXAxisText("Variables");
                  plot2.SetYAxisText("X-residuals");
                  plot2.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(plot2);
               }

               if (plot2 != null)
                  app.GetWorkspace().ReplaceActiveControl(plot2);

               break;

            default:
               return false;
         }

         return true;
      }

      /// <summary>
      /// Sub-option 1 draws transposed projected leverage as lines, and 2 draws the same transposed
      /// matrix as a surface. Sub-option 3 draws the transposed projected Hotelling T² with its
      /// limit matrix, and 4 draws the untransposed T² matrix as a surface. Each sub-option shows
      /// nothing when its matrices are missing.
      /// </summary>
      private bool LeverageHotellingT2(int subOption)
      {
         IMatrix lev;
         CustomLinePlot levPlot = null;

         switch (subOption)
         {
            case 1:
               lev = result.GetMatrix("sampleleverageproj");
               if (lev != null)
               {
                  levPlot = new CustomLinePlot();
                  levPlot.Initialize(app);
                  levPlot.SetXAxisText("Samples");
                  levPlot.SetYAxisText("Leverage");
                  levPlot.SetPlotTitle("Leverage");
                  levPlot.SetMatrixPCALeverage(this.TransposeMatrix(lev));
                  levPlot.SetOptimalPC(optimalPC);
                  levPlot.DisableCreateRange();
                  levPlot.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(levPlot);
               }
               if (levPlot != null)
                  app.GetWorkspace().ReplaceActiveControl(levPlot);

               break;
            case 2:
               lev = result.GetMatrix("sampleleverageproj");
               FlexSurfacePlot levPlot2 = null;
               if (lev != null)
               {
                  levPlot2 = new FlexSurfacePlot();
                  levPlot2.Initialize(app);
                  levPlot2.SetMatrix(this.TransposeMatrix(lev));
                  levPlot2.SetOptimalPC(optimalPC);
                  levPlot2.DisableCreateRange();
                  levPlot2.SetMatrixPlotType();
                  levPlot2.SetPlotTitle("Leverage");
                  levPlot2.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(levPlot2);
               }
               if (levPlot2 != null)
                  app.GetWorkspace().ReplaceActiveControl(levPlot2);

               break;
            case 3:
               IMatrix mat1 = result.GetMatrix("hotellingt2proj");
               IMatrix mat2 = result.GetMatrix("hotellingt2lim");
               CustomLinePlot p = null;
               if (mat1 != null && mat2 != null)
               {
                  p = new CustomLinePlot();
                  p.Initialize(app);
                  // Only the statistic is transposed; the limit matrix is passed as stored, as in
                  // the scores biplot.
                  p.SetMatrixPCAHotellingT2(this.TransposeMatrix(mat1), mat2);
                  p.SetOptimalPC(optimalPC);
                  p.DisableCreateRange();
                  p.SetXAxisText("Samples");
                  p.SetYAxisText("Hotelling T\u00B2 Statistics");
                  p.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(p);
               }

               if (p != null)
                  app.GetWorkspace().ReplaceActiveControl(p);
               break;

            case 4:
               IMatrix mat3 = result.GetMatrix("hotellingt2proj");
               FlexSurfacePlot surfPlot2 = null;
               if (mat3 != null)
               {
                  surfPlot2 = new FlexSurfacePlot();
                  surfPlot2.Initialize(app);
                  // Unlike the leverage surface, this matrix is passed without a transpose
                  // wrapper.
                  surfPlot2.SetMatrix(mat3);
                  surfPlot2.SetOptimalPC(optimalPC);
                  surfPlot2.DisableCreateRange();
                  surfPlot2.SetMatrixPlotType();
                  surfPlot2.SetPlotTitle("Hotelling T\u00B2 Statistics");
                  surfPlot2.SetHelpLocation("Projection", "plots.htm");

                  AddResultContextMenu(surfPlot2);
               }
               if (surfPlot2 != null)
                  app.GetWorkspace().ReplaceActiveControl(surfPlot2);

               break;
            default:
               return false;
         }

         return true;
      }

      /// <summary>
      /// Builds the menu tree whose handlers call SetActiveView. Each top-level group is one
      /// option, and its items are sub-options numbered from 1 in menu order; for example,
      /// Leverage/Hotelling T² &gt; Hotelling T² &gt; Matrix calls (6, 4). Both the main Plot menu
      /// and every chart's context menu are built here.
      /// </summary>
      private void CreateResultMenu(ToolStripMenuItem topMenu)
      {
         ToolStripMenuItem subMenu;

         topMenu.DropDownItems.Add(new ToolStripMenuItem("Projection Overview", null, new EventHandler(Overview_OnClick)));
         topMenu.DropDownItems.Add(new ToolStripMenuItem("Variances", null, new EventHandler(Variances_OnClick)));

         subMenu = new ToolStripMenuItem("Scores");
         subMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(ScoresLine_OnClick)));
         subMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, new EventHandler(Scores2DScatter_OnClick)));
         subMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, new EventHandler(Scores3DScatter_OnClick)));
         topMenu.DropDownItems.Add(subMenu);

         subMenu = new ToolStripMenuItem("Loadings");
         subMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LoadingsLine_OnClick)));
         subMenu.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, new EventHandler(Loadings2DScatter_OnClick)));
         subMenu.DropDownItems.Add(new ToolStripMenuItem("3D Scatter", null, new EventHandler(Loadings3DScatter_OnClick)));
         topMenu.DropDownItems.Add(subMenu);

         subMenu = new ToolStripMenuItem("Residuals");
         subMenu.DropDownItems.Add(new ToolStripMenuItem("Influence Plot", null, new EventHandler(Influence_OnClick)));
         subMenu.DropDownItems.Add(new ToolStripMenuItem("Variance per Sample", null, new EventHandler(VariancePerSample_OnClick)));
         subMenu.DropDownItems.Add(new ToolStripMenuItem("Sample Residuals", null, new EventHandler(SampleResiduals_OnClick)));
         topMenu.DropDownItems.Add(subMenu);

         subMenu = new ToolStripMenuItem("Leverage/Hotelling T\u00B2");
         ToolStripMenuItem subsub = new ToolStripMenuItem("Leverage");
         subsub.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LeverageLine_OnClick)));
         subsub.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(LeverageMatrix_OnClick)));
         subMenu.DropDownItems.Add(subsub);

         subsub = new ToolStripMenuItem("Hotelling T\u00B2");
         subsub.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(HotT2Line_OnClick)));
         subsub.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(HotT2Matrix_OnClick)));
         subMenu.DropDownItems.Add(subsub);

         topMenu.DropDownItems.Add(subMenu);
      }

      /// <summary>
      /// Uses the one-argument overload, so the overview gets sub-option 1, which it ignores.
      /// </summary>
      void Overview_OnClick(object sender, EventArgs e)
      {
         SetActiveView(1);
      }

      /// <summary>
      /// Variances ignores the sub-option that the one-argument overload supplies.
      /// </summary>
      void Variances_OnClick(object sender, EventArgs e)
      {
         SetActiveView(2);
      }

      /// <summary>
      /// From here on the handlers pass explicit sub-options, so the defaults chosen in the
      /// one-argument overload apply only to callers outside the menu.
      /// </summary>
      void ScoresLine_OnClick(object sender, EventArgs e)
      {
         SetActiveView(3, 1);
      }

      void Scores2DScatter_OnClick(object sender, EventArgs e)
      {
         SetActiveView(3, 2);
      }

      void Scores3DScatter_OnClick(object sender, EventArgs e)
      {
         SetActiveView(3, 3);
      }

      void LoadingsLine_OnClick(object sender, EventArgs e)
      {
         SetActiveView(4, 1);
      }

      void Loadings2DScatter_OnClick(object sender, EventArgs e)
      {
         SetActiveView(4, 2);
      }

      void Loadings3DScatter_OnClick(object sender, EventArgs e)
      {
         SetActiveView(4, 3);
      }

      void Influence_OnClick(object sender, EventArgs e)
      {
         SetActiveView(5, 1);
      }

      void VariancePerSample_OnClick(object sender, EventArgs e)
      {
         SetActiveView(5, 2);
      }

      void SampleResiduals_OnClick(object sender, EventArgs e)
      {
         SetActiveView(5, 3);
      }

      void LeverageLine_OnClick(object sender, EventArgs e)
      {
         SetActiveView(6, 1);
      }

      void LeverageMatrix_OnClick(object sender, EventArgs e)
      {
         SetActiveView(6, 2);
      }

      void HotT2Line_OnClick(object sender, EventArgs e)
      {
         SetActiveView(6, 3);
      }

      void HotT2Matrix_OnClick(object sender, EventArgs e)
      {
         SetActiveView(6, 4);
      }

      #endregion

      #region IPlugin Members

      public string GetShortName()
      {
         return "ProjectionViewer";
      }

      public string GetDescription()
      {
         return "Viewer to show Projection models";
      }

      /// <summary>
      /// Null menu and hint texts; the viewer's menu entries are added through AddMenu instead.
      /// </summary>
      public string GetMenuText()
      {
         return null;
      }

      public string GetHintText()
      {
         return null;
      }

      /// <summary>
      /// Only stores the host. Menus, tab lookup and every builder depend on it, and this always
      /// returns true.
      /// </summary>
      public bool Initialize(IApplication app)
      {
         this.app = app;

         return true;
      }

      /// <summary>
      /// Clears app and result before terminating the cached charts. After this, RemoveMenu returns
      /// immediately and SetActiveView returns false.
      /// </summary>
      public void Terminate()
      {
         app = null;
         result = null;

         if (plot11 != null)
            plot11.Terminate();
         if (plot12 != null)
            plot12.Terminate();
         if (plot13 != null)
            plot13.Terminate();
         if (plot14 != null)
            plot14.Terminate();
      }

      public string GetVersion()
      {
         return "1.0";
      }

      public Image GetIcon()
      {
         return null;
      }
      #endregion

      #region IPlugin Members


      /// <summary>
      /// Accepts any parameter dictionary, does nothing and reports success.
      /// </summary>
      public bool Activate(Dictionary<string, string> parameter)
      {
         return true;
      }

      public void Refresh()
      {
         throw new Exception("The method or operation is not implemented.");
      }

      #endregion

      #region IPlugin Members


      /// <summary>
      /// Returns null, so this viewer reports no marked samples.
      /// </summary>
      public List<int>[] GetMarkedList()
      {
         return null;
      }

      #endregion
   }
}
