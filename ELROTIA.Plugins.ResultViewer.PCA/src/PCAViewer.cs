/*
 * Presents a PCA or rotated PCA result as plots inside the result's workspace tab. SetResult reads
 * the result's metadata into fields: the optimal PC, the rotation flag, the outlier and passified
 * indices, and the per-PC explained values. SetActiveView later maps a view option and sub-option
 * to one view builder. That builder creates plot controls, joins them to the sample or variable
 * linker, and either fills numbered slots of a tab layout or replaces the tab's active control.
 * CreateResultMenu builds one menu tree that goes into the application's plot menu while the
 * viewer has focus and into the context menus of the plots it builds, and each entry calls back
 * into SetActiveView. Initialize has to run before SetResult, because the linkers come from the
 * application, and Terminate ends the plots collected in plotList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.ResultViewer
{	
	/// <summary>
	/// Result viewer for PCA and rotated PCA models. It builds plots lazily into the result's
	/// workspace tab and swaps its own entries into the application's plot menu while it has focus.
	/// </summary>
	public class PCAViewer : IResultViewer, IPlugin
	{
		
		#region Fields
		/// <summary>
		/// Set by Initialize and cleared by Terminate. The menu code, tab lookup, linker creation
		/// and every view builder go through it, so it must be set before SetResult or
		/// SetActiveView is used.
		/// </summary>
		private IApplication app;
		/// <summary>
		/// The result being shown. Every view builder fetches its matrices from here by name, so
		/// SetResult must have run before SetActiveView.
		/// </summary>
		private IResult result;
		//Menu
		private bool menuAdded;
		//Selected part of the view (for knowing when to do update calculations)
		private int activeOption = -1;
		/// <summary>
		/// Workspace index of this result's tab. SetActiveView refreshes it at the start of each
		/// call, and the view builders read it for SetTabLayout and AddControl instead of taking it
		/// as an argument.
		/// </summary>
		private int tabIndex = -1;
		/// <summary>
		/// Plot menu entries that were present before AddMenu replaced them. RemoveMenu puts them
		/// back.
		/// </summary>
		protected List<ToolStripItem> oldPlotItems = new List<ToolStripItem>();
		//For access when needed
		private object tabObj; //corresponding tab object for result
		
		/// <summary>
		/// Stays -1 when the result has no "optPC" metadata.
		/// </summary>
		private int optimalPC = -1;
		
		/// <summary>
		/// When true, the Q-residual view is left out of both GetViewerOptions and the residual
		/// menu, and SetActiveView(7) opens on sub-option 2. SetResult derives it from the
		/// "unsfile" and "algorithm" metadata.
		/// </summary>
		private bool unsFile;
		/// <summary>
		/// Row 0 holds the rounded per-PC increments of column 0 of "expxtotal", and row 1 those of
		/// column 1. Both rows have one entry fewer than the matrix has rows.
		/// </summary>
		private int[,] xPlotID;
		
		/// <summary>
		/// Variable indices parsed from the "passify" metadata of "xweights". Every loadings
		/// scatter plot receives this list, and it is null when there is no such metadata.
		/// </summary>
		private List<int> passifyList;
		
		/// <summary>
		/// Receives the parsed "rotationmethod" metadata. Only whether it is above zero matters,
		/// because that decides rotated.
		/// </summary>
		private int rotationmethod;
		/// <summary>
		/// Switches plot titles and menu labels to their "Rotated" forms, disables both 3D scatter
		/// menu entries, and removes the Hotelling T² option and menu entries.
		/// </summary>
		private bool rotated = false;
		
		//Make list of Plot controls in order access them.
		private List<ChartBase> plotList = new List<ChartBase>();
		
		//outliers
		private List<int> samOutlierList;
		/// <summary>
		/// Two slots, but SetResult fills only slot 0. Slot 1 stays null.
		/// </summary>
		private List<int>[] varOutlierList;
		
		// plot linkers
		private IPlotLinker sampleLinker;
		/// <summary>
		/// Linker for plots indexed by variable: the loadings plots and the sample residuals line.
		/// GetMarkedList fills slot 1 from it and slot 0 from sampleLinker.
		/// </summary>
		private IPlotLinker variableLinker;
		
		//Plots
		
		//Overview
		private CustomScatterPlot plot11;
		/// <summary>
		/// Loadings scatter in overview slot 1. It is created only for non-spectral data, because
		/// plot6111 takes that slot otherwise.
		/// </summary>
		private CustomScatterPlot plot12;
		/// <summary>
		/// Influence plot in overview slot 2, with leverage on the x axis and residual X-variance
		/// on the y axis.
		/// </summary>
		private CustomScatterPlot plot13;
		/// <summary>
		/// Explained and residual variance over PCs in overview slot 3.
		/// </summary>
		private CustomLinePlot plot14;
		//Variance and RMSEP
		private CustomLinePlot plot21;
		//Sample outliers
		private CustomScatterPlot plot31;
		/// <summary>
		/// Influence plot of the Sample Outliers view (slot 1). Like the other three plots of that
		/// view it is built once and then reused.
		/// </summary>
		private CustomScatterPlot plot32;
		/// <summary>
		/// Residual sample variance line in Sample Outliers slot 2. It needs both the calibration
		/// and the validation per-sample matrices.
		/// </summary>
		private CustomLinePlot plot33;
		/// <summary>
		/// Residual variance over PCs in Sample Outliers slot 3. It is built from "expxtotal" and
		/// "resxtot" with their first transposed column left out.
		/// </summary>
		private CustomLinePlot plot34;
		//S and L
		private CustomScatterPlot plot411;
		/// <summary>
		/// Loadings half of the two-pane Scores and Loadings view. Scores go to slot 0 and this
		/// plot to slot 1.
		/// </summary>
		private CustomScatterPlot plot412;
		/// <summary>
		/// Four-pane Scores and Loadings view, slot 0: scores on the default axes.
		/// </summary>
		private CustomScatterPlot plot421;
		/// <summary>
		/// Slot 1: scores on axis indices 2 and 3.
		/// </summary>
		private CustomScatterPlot plot422;
		/// <summary>
		/// Slot 2: loadings on the default axes, with jack-knife rotated loadings when present.
		/// </summary>
		private CustomScatterPlot plot423;
		/// <summary>
		/// Slot 3: loadings on axis indices 2 and 3, given without jack-knife loadings.
		/// </summary>
		private CustomScatterPlot plot424;
		/// <summary>
		/// Never assigned in the shown methods.
		/// </summary>
		private CustomScatterPlot plot431;
		//Scores
		private CustomLinePlot plot511;
		/// <summary>
		/// Scores 2D scatter. A new instance is created on every request, and earlier ones stay in
		/// plotList until Terminate.
		/// </summary>
		private CustomScatterPlot plot521;
		/// <summary>
		/// 3D scores plot. It gets the scores untransposed and is not added to any linker.
		/// </summary>
		private ELROTIA.Plugins.MatrixViewer.Flex3dScatterPlot plot531;
		/// <summary>
		/// Left pane of the two-pane scores view. It is reused once built.
		/// </summary>
		private CustomScatterPlot plot541;
		/// <summary>
		/// Right pane of the two-pane scores view, on axis indices 2 and 3.
		/// </summary>
		private CustomScatterPlot plot542;
		/// <summary>
		/// Four-pane scores view, slot 1 (axes 2 and 3). Slot 0 is a local plot rebuilt on each
		/// call.
		/// </summary>
		private CustomScatterPlot plot552;
		/// <summary>
		/// Four-pane scores view, slot 2 (axes 4 and 5).
		/// </summary>
		private CustomScatterPlot plot553;
		/// <summary>
		/// Four-pane scores view, slot 3 (axes 6 and 7).
		/// </summary>
		private CustomScatterPlot plot554;
		//Loadings
		private CustomLinePlot plot611;
		/// <summary>
		/// Loadings drawn as a line over the X-variables. The overview uses it instead of plot12
		/// when "x" carries datatype "spectra".
		/// </summary>
		private CustomLinePlot plot6111;
		/// <summary>
		/// Loadings 2D scatter. A new instance is created on every request.
		/// </summary>
		private CustomScatterPlot plot621;
		/// <summary>
		/// 3D loadings plot. It takes the transposed loadings, unlike plot531, which takes the raw
		/// scores.
		/// </summary>
		private ELROTIA.Plugins.MatrixViewer.Flex3dScatterPlot plot631;
		/// <summary>
		/// Left pane of the two-pane loadings view.
		/// </summary>
		private CustomScatterPlot plot641;
		/// <summary>
		/// Right pane of the two-pane loadings view, on axis indices 2 and 3.
		/// </summary>
		private CustomScatterPlot plot642;
		/// <summary>
		/// Four-pane loadings view, slot 0, on the default axes.
		/// </summary>
		private CustomScatterPlot plot651;
		/// <summary>
		/// Four-pane loadings view, slot 1 (axes 2 and 3).
		/// </summary>
		private CustomScatterPlot plot652;
		/// <summary>
		/// Four-pane loadings view, slot 2 (axes 4 and 5).
		/// </summary>
		private CustomScatterPlot plot653;
		/// <summary>
		/// Four-pane loadings view, slot 3 (axes 6 and 7).
		/// </summary>
		private CustomScatterPlot plot654;
		//Residuals
		private CustomScatterPlot plot711;
		/// <summary>
		/// Residual X-variance per sample (residual sub-option 3). It is rebuilt on each request.
		/// </summary>
		private CustomLinePlot plot721;
		/// <summary>
		/// Variable residuals from "xresiduals" with samples on the x axis (sub-option 4).
		/// </summary>
		private CustomLinePlot plot731;
		/// <summary>
		/// Sample residuals from "xresiduals" with variables on the x axis (sub-option 5). It is
		/// linked with variable plots.
		/// </summary>
		private CustomLinePlot plot741;
		/// <summary>
		/// Surface view of the whole "xresiduals" matrix (sub-option 6). It is not added to any
		/// linker.
		/// </summary>
		private ELROTIA.Plugins.MatrixViewer.FlexSurfacePlot plot751;
		//Leverage
		private CustomLinePlot plot811;
		/// <summary>
		/// Surface view of the "sampleleverage" matrix (Leverage sub-option 2).
		/// </summary>
		private ELROTIA.Plugins.MatrixViewer.FlexSurfacePlot plot812;
		//Hotelling T2
		private CustomLinePlot plot821;
		/// <summary>
		/// Surface view of the "hotellingt2" matrix (Hotelling T² sub-option 2).
		/// </summary>
		private ELROTIA.Plugins.MatrixViewer.FlexSurfacePlot plot822;
		#endregion
		
		#region Constructor
		
		/// <summary>
		/// Does nothing. The viewer becomes usable only after Initialize and then SetResult.
		/// </summary>
		public PCAViewer ()
		{
		}
		#endregion
		
		#region IResultView Member Methods
		
		/// <summary>
		/// Called from GotFocus. Saves the application's current plot-menu items, then fills that
		/// menu with this result's tree from CreateResultMenu. RemoveMenu undoes the swap.
		/// </summary>
		public void AddMenu()
		{
			// The menuAdded guard keeps a second call from saving this viewer's own items as the
			// "old" ones, which would lose the original menu.
			if(!menuAdded && app != null)
			{
				// Cleared so that only the items present at this call are restored later.
				oldPlotItems.Clear();
				// The application menu must contain an item named "mnuPlot" that is a
				// ToolStripMenuItem. The first match is used.
				ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
				ToolStripMenuItem topMenu = (ToolStripMenuItem)items[0];
				// The item objects are copied out before Clear, so RemoveMenu can add the same
				// objects back.
				foreach(ToolStripItem item in topMenu.DropDownItems)
				{
					oldPlotItems.Add(item);
				}
				
				//remove old items
				topMenu.DropDownItems.Clear();
				//add new items for this result			
				CreateResultMenu(topMenu);
				// The drop-down may be disabled by the previous owner of the menu.
				topMenu.DropDown.Enabled = true;
				
				// The plot menu now holds this viewer's items until RemoveMenu runs.
				menuAdded = true;
			}
		}
		
		/// <summary>
		/// Called from LostFocus. Discards this viewer's items and re-adds the saved items in their
		/// saved order.
		/// </summary>
		public void RemoveMenu()
		{
			// Without the application there is no menu to restore.
			if(app == null)
				return;
			
			// let go of old MenuItem
			if(menuAdded)
			{
				// Same lookup as in AddMenu, so the same "mnuPlot" item has to be present.
				ToolStripItem[] items = app.GetMenu().GetMenuItemFromName("mnuPlot");
				ToolStripMenuItem topMenu = (ToolStripMenuItem)items[0];
				// Remove all plot items
				topMenu.DropDownItems.Clear();
				//add previous plots
				foreach(ToolStripItem item in oldPlotItems)
				{
					// Re-added in the order they were saved, so the original menu order comes
					// back.
					topMenu.DropDownItems.Add(item);
				}
				
				// Lets the next AddMenu save the menu again.
				menuAdded = false;
			}
		}

		// Tool bar manipulation code, that would go under public methods AddMenu and RemoveMenu.
		private void AddToolBar()
		{
		}
		
		private void RemoveToolBar()
		{
		}
		
		/// <summary>
		/// Gaining focus installs this result's plot menu. LostFocus restores the previous one.
		/// </summary>
		public void GotFocus()
		{
			AddMenu();
		}
		
		/// <summary>
		/// Restores the plot items that AddMenu saved.
		/// </summary>
		public void LostFocus()
		{
			RemoveMenu();
		}
		
		/// <summary>
		/// Requires Initialize to have set app, because the plot linkers are fetched from it.
		/// Returns false and keeps nothing else for model types other than "pca" and "pcarot",
		/// although the result field is already replaced.
		/// </summary>
		public bool SetResult(IResult result)
		{
			// Assigned first because CalculatePlotIDValues and the later matrix reads go through
			// this field.
			this.result = result;
			
			// The result must carry "modeltype" metadata, because CompareTo is called on this
			// value directly.
			string analysis = result.GetMetadata("modeltype");
			// Only the exact types "pca" and "pcarot" are accepted. Any other model type makes the
			// viewer decline the result.
			if(analysis.CompareTo("pca") == 0 || analysis.CompareTo("pcarot") == 0)
			{
				// check for optimal PCA presentation parameter
				object optPC = result.GetMetadata("optPC");
				// Example: "optPC" metadata "3" gives optimalPC 3. Plots later receive it through
				// SetOptimalPC and MoveToOptimalPC.
				if(optPC != null)
				{
					// Text that is not an integer makes Convert.ToInt32 throw a FormatException
					// and ends SetResult.
					this.optimalPC = Convert.ToInt32(optPC.ToString());
				}
				
				object unsfile = result.GetMetadata("unsfile");
// Any value other than the exact string "true" counts as false.
if(unsfile!=null && unsfile.ToString()=="true"){
	unsFile = true;
} else { unsFile = false; }
				
				// When "algorithm" is present it overrides "unsfile": 1 clears the flag and any
				// other number sets it. A non-numeric value throws in Convert.ToInt32.
				object algorithm = result.GetMetadata("algorithm");
				// Example: "unsfile" = "true" with "algorithm" = "1" ends with unsFile false. With
				// "unsfile" absent and "algorithm" = "2", it ends with unsFile true.
				if (algorithm!=null && Convert.ToInt32(algorithm.ToString()) == 1)
				{
					unsFile = false;
				}
				else if (algorithm != null)
				{
					unsFile = true;
				}
				
				// Only a positive integer method counts as rotated. Zero, a negative number or
				// unparsable text leaves the view unrotated.
				if(result.GetMetadata("rotationmethod") != null && int.TryParse(result.GetMetadata("rotationmethod"),out rotationmethod) && rotationmethod > 0)
				{
					// Nothing in the class sets rotated back to false, so it keeps true for the
					// life of this viewer once set.
					rotated = true;
				}
				
				// check for outliers
				IMatrix outmat = result.GetMatrix("outlier");
				if(outmat != null)
				{
					// Both outlier lists stay null when the result has no "outlier" matrix. The
					// plots receive null in that case.
					this.varOutlierList = new List<int>[2];
					
					string samOut = string.Empty;
					string varOut = string.Empty;
								
					// "samoutlier" holds sample indices and "xoutlier" holds variable indices,
					// both as range text.
					object obj = outmat.GetMetadata("samoutlier");
					object obj2 = outmat.GetMetadata("xoutlier");
					
					if(obj != null)
					{
						samOut = Convert.ToString(obj);
					}
					if(obj2 != null)
					{
						varOut = Convert.ToString(obj2);
					}
					
					// Outlier indices are 1-based and bounded by the row count (samples) and the
					// column count (variables) of "x".
					int maxSize = (int)result.GetMatrix("x").GetSize(0);
					int maxSize2 = (int)result.GetMatrix("x").GetSize(1);
					
					// One parser instance serves both strings. Text and both bounds are assigned
					// again before each parse, so nothing from the sample parse carries over.
					RangeParserControl parser = new RangeParserControl();
					// An empty or absent string leaves the list null instead of creating an empty
					// list.
					if(!string.IsNullOrEmpty(samOut))
					{
						parser.Text = samOut;
						parser.MaxValue = maxSize;
						parser.MinValue = 1;
						// The text and bounds are set first, then the parser's update and analyze
						// steps run, and only then is the resulting index list read.
						parser.UpdateSelection();
						parser.AnalyzeSelection();
						samOutlierList = parser.GetRangeList();
					}
					
					if(!string.IsNullOrEmpty(varOut))
					{
						parser.Text = varOut;
						parser.MaxValue = maxSize2;
						parser.MinValue = 1;
						parser.UpdateSelection();
						parser.AnalyzeSelection();
						// Stored in slot 0. The whole array, with slot 1 null, is what the
						// variable plots get through SetVariableOutliers.
						varOutlierList[0] = parser.GetRangeList();
					}
				}
				
				string passify = null;
				IMatrix xweights = result.GetMatrix("xweights");
				if(xweights != null)
				{
					// "passify" is metadata of the "xweights" matrix, so a result without
					// "xweights" leaves passifyList null.
					passify = xweights.GetMetadata("passify");
					
					// A passify string made only of whitespace is ignored, so passifyList stays
					// null.
					if(passify != null && passify.Trim().Length > 0)
					{
						// Parsed with the static GetList, without the bounds used for the outlier
						// ranges.
						passifyList = RangeParserControl.GetList(passify);
					}
				}
				
				// Runs after the metadata reads, so that xPlotID is ready before any view passes
				// it to a plot through SetPlotID.
				CalculatePlotIDValues();
				
				// Two separate linkers keep sample-indexed plots and variable-indexed plots from
				// sharing selections.
				this.sampleLinker = app.GetPlotLinker();
				this.variableLinker = app.GetPlotLinker();
				
				// True means the viewer accepted the result. The linkers are then non-null, which
				// the view builders rely on.
				return true;
			}
			return false;
		}
		
		public IResult GetResult()
		{
			return result;
		}
		
		/// <summary>
		/// Return the name of the current result type (For example, VariablesResult)
		/// </summary>
		public string GetName()
		{
			// Same fixed name as GetShortName.
			return "PCAViewer";
		}
		
		/// <summary>
		/// Explicit interface implementation that does nothing. The public parameterless Refresh
		/// further down is a separate method.
		/// </summary>
		void IPlugin.Refresh(Dictionary<string, string> type)
		{
		}
		
		/// <summary>
		/// Return a list over view options as string array
		/// </summary>
		public string[] GetViewerOptions()
		{
			// Index i holds the label for view option i + 1 in SetActiveView. Rotated models get 8
			// entries and have no Hotelling T² option (9).
			string[] options = null;
			
			if(rotated)
			{
				// Example: a rotated model fills indices 0 to 7, so index 8 does not exist. That
				// is why the Hotelling entry further down is guarded by !rotated.
				options = new string[8];
				options[0] = "Rotated PCA Overview";
			}else
			{
				options = new string[9];
				options[0] = "PCA Overview";
			}
			
			options[1] = "Explained Variance";
			options[2] = "Sample Outliers";
			options[3] = "Scores and Loadings";
			if(rotated)
			{
				options[4] = "Rotated Scores";
			}else
			{
				options[4] = "Scores";
			}
			if(rotated)
			{
				options[5] = "Rotated Loadings";
			}else
			{
				options[5] = "Loadings";
			}
			
			// The Q-residual variant is offered only when unsFile is false. The plot menu follows
			// the same rule.
			if(unsFile)
				options[6] = "Residuals";
			else
				options[6] = "Residuals and Influence (with Q-Residuals)";
			
			// Leverage (option 8) is offered for rotated and unrotated models alike.
			options[7] = "Leverage";
			if(!rotated)
				options[8] = "Hotelling T²";
			
			return options;
		}

		/// <summary>
		/// Store the tab object that belongs to this result
		/// </summary>
		public void SetTabInfo(object tabObject)
		{
			// GetCurrentTabIndex later turns this object into a tab index, and the single-plot
			// views pass it to SetCurrentTab.
			this.tabObj = tabObject;
		}

		/// <summary>
		/// Return the tab object that belongs to this result
		/// </summary>
		public object GetTabInfo()
		{
			// Returns the object stored by SetTabInfo, or null if none was set.
			return tabObj;
		}
		
		/// <summary>
		/// Return which option that is in active display
		/// </summary>
		public int GetActiveView()
		{
			// Holds 1 after the overview, 3 after Sample Outliers, 0 after any other view, and -1
			// after an unknown tab or option.
			return activeOption;
		}
		
		/// <summary>
		/// Nothing is computed without "expxtotal", and xPlotID then stays null for every plot.
		/// </summary>
		private void CalculatePlotIDValues()
		{
			// The first dimension of "expxtotal" runs over the baseline row plus one row per PC,
			// and columns 0 and 1 are both read.
			IMatrix expxtotal = result.GetMatrix("expxtotal");
			if(expxtotal != null)
			{
				// Example: an "expxtotal" with 4 rows (the baseline plus 3 PCs) gives a 2 by 3
				// array.
				xPlotID = new int[2, expxtotal.GetSize(0) - 1];
				// Column 0 fills row 0 and column 1 fills row 1 of the same array.
				CalculateExplainedValues(expxtotal, xPlotID, 0);
				CalculateExplainedValues(expxtotal, xPlotID, 1);
			}
		}
		
		/// <summary>
		/// Turns cumulative explained variance in column index into rounded increments per PC.
		/// Example: rows 0, 45.2, 70.9 give 45 and 26. The first row only serves as the baseline.
		/// </summary>
		private void CalculateExplainedValues(IMatrix mat, int[,] plotID, int index)
		{
			// Row 0 is the baseline, and rows 1 to numPC - 1 each yield one increment.
			long numPC = mat.GetSize(0);
			
			// A non-numeric baseline throws here, while unreadable later rows fall back to 0 in
			// the loop.
			double re = Convert.ToDouble(mat.GetElement(0, index));
			double re2 = re;
			for(int i = 1; i<numPC; i++)
			{
				try
				{
					re2 = Convert.ToDouble(mat.GetElement(i, index));
				}
				catch
				{
					// An unreadable element counts as 0, so its increment is negative and the next
					// one is measured from 0. Example: 0, 40, bad, 80 gives 40, -40, 80.
					re2 = 0.0;
				}
				
				// Math.Round rounds halves to the even neighbour by default. For example, an
				// increment of 12.5 is stored as 12 and 13.5 as 14.
				plotID[index, i-1] = (int)Math.Round(re2-re);
				re = re2;
			}
		}
		
		private int GetCurrentTabIndex()
		{
			// -1 both without an application and when the workspace no longer knows the tab.
			return app != null ? app.GetWorkspace().GetTabIndex(this.tabObj) : -1;
		}
		
		/// <summary>
		/// Set which option to display in view
		/// </summary>
		public bool SetActiveView(int option)
		{
			// Scores (5) and Loadings (6) open on their 2D scatter. For Residuals (7) the default
			// is the Influence plot only when unsFile hides the Q-residual entry.
			int subOption = 1;
			// Example: SetActiveView(7) uses sub-option 2 when unsFile is true and 1 otherwise,
			// while SetActiveView(3) uses 1.
			if((option == 5) || (option == 6) || ((option == 7) && unsFile))
			{
				subOption = 2;
			}
			// Every single-argument call ends up in the two-argument overload below.
			return SetActiveView(option, subOption);
		}
		
		/// <summary>
		/// Builds the requested view into this result's tab and records it in activeOption. It
		/// returns the builder's value, or false when the tab is unknown, the option is outside 1
		/// to 9, or the view was not rebuilt.
		/// </summary>
		public bool SetActiveView(int option, int subOption)
		{
			bool retVal = false;
			
			// Refreshed on every call and kept in the field, because the view builders read
			// tabIndex rather than taking it as a parameter.
			tabIndex = this.GetCurrentTabIndex();
			
			// Invalid
			if(tabIndex == -1)
			{
				// Reset so that the next valid call rebuilds whatever view is requested.
				this.activeOption = -1;
				return false;
			}
			
			switch(option)
			{
				// Options 1 and 3 are remembered, so selecting them again skips the build and only
				// brings the tab forward. retVal then stays false.
				case (1): if(activeOption != 1) { retVal = PCAOverView();  } activeOption = 1; break;
				case (2): if(activeOption != 2) { retVal = VariancesAndRMSEP(); } activeOption = 0; break;
				case (3): if(activeOption != 3) { retVal = SampleOutliers();  } activeOption = 3; break;
				case (4): if(activeOption != 4) { retVal = ScoresAndLoadings(subOption);  } activeOption = 0; break;
				case (5): if(activeOption != 5) { retVal = Scores(subOption);  } activeOption = 0; break;
				case (6): if(activeOption != 6) { retVal = Loadings(subOption);  } activeOption = 0; break;
				case (7): if(activeOption != 7) { retVal = ResidualsAndInfluence(subOption);  } activeOption = 0; break;
				case (8): if(activeOption != 8) { retVal = Leverage(subOption);  } activeOption = 0; break;
				case (9): if(activeOption != 8) { retVal = HotellingT2(subOption);  } activeOption = 0; break;
				// An unknown option still reaches SetCurrentTab below.
				default: activeOption = -1; retVal = false;  break;
			}
			// The tab is brought forward even when the view was not rebuilt.
			app.GetWorkspace().SetCurrentTab(tabIndex);
			return retVal;
		}
		
		
		//THE VIEW FUNCTIONS		
		private bool PCAOverView()
		{
			// Slot layout: 0 scores, 1 loadings, 2 influence, 3 explained variance. The method
			// returns true even when none of the four plots could be built.
			IWorkspace ws = app.GetWorkspace();
			
			// Slot indices 0 to 3 used below must exist in this four-pane layout before
			// AddControl.
			ws.SetTabLayout(tabIndex, TabLayout.OneByFourtVertical);
			
			// Each overview plot is built once and kept in its field. Later calls only re-add it
			// to the tab.
			if(plot11 == null)
			{
				// "jackrotscores" is not required and may be null. It is handed to
				// SetMatrixPCAScores unchanged.
				IMatrix scores = result.GetMatrix("scores");
				IMatrix hotT2Lim = result.GetMatrix("hotellingt2lim");
				IMatrix jackRotScores = result.GetMatrix("jackrotscores");
				if(scores != null && hotT2Lim != null)
				{
					plot11 = new CustomScatterPlot();
					// Registered in plotList so that Terminate ends it.
					plotList.Add(plot11);
					plot11.Initialize(this.app);
					// xPlotID is null here when the result had no "expxtotal".
					plot11.SetPlotID(xPlotID, null);
					plot11.SetScoresMatrix(result.GetMatrix("scores"));
					plot11.SetMatrixPCAScores(scores, hotT2Lim, jackRotScores);
					plot11.SetSampleOutliers(samOutlierList);
					
					if(rotated)
					{
						plot11.SetPlotTitle("Rotated Scores");
					}else
					{
						plot11.SetPlotTitle("Scores");
					}
					plot11.SetHelpLocation("Principal Components Analysis", "plots.htm");
					
					plot11.EnableSampleGrouping();
					
					// create range on click
					AllowCreateRowRange(plot11);
					
					AddResultContextMenu(plot11);
					// Joins the other sample-indexed plots in sampleLinker, which GetMarkedList
					// reads for slot 0.
					sampleLinker.AddControl(plot11);
				}
			}
			
			if(plot12 == null)
			{
				IMatrix mat = result.GetMatrix("xloadings");
				IMatrix matTrans = new MatrixTransWrapper(mat);
				IMatrix matCorr = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
				// Optional like "jackrotscores". It reaches only the scatter form of the loadings.
				IMatrix jackRotLoadings = result.GetMatrix("jackrotloadings");
				if(matTrans != null)
				{
					// Spectral data shows loadings as a line plot over the X-variables instead of
					// a scatter plot. Slot 1 then prefers plot6111.
					if(result.GetMatrix("x").GetMetadata("datatype") != null && result.GetMatrix("x").GetMetadata("datatype").Equals("spectra"))
					{
						// Because plot12 stays null for spectral data, each overview build creates
						// a new plot6111 and adds it to plotList again.
						plot6111 = new CustomLinePlot();
						plotList.Add(plot6111);
						plot6111.Initialize(this.app);
						
						if(rotated)
						{
							plot6111.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot6111.SetPlotTitle("Loadings");
						}
						
						plot6111.SetXAxisText("X-variables");
						plot6111.SetPlotID(xPlotID, null);
						// The line form gets the untransposed loadings, while the scatter form
						// below gets the transposed wrapper.
						plot6111.SetMatrixPCALeverage(mat);
						plot6111.SetSelectionType(SelectionType.Column);
						plot6111.SetOptimalPC(optimalPC);
						
						plot6111.AllowNavigation(true);
						// The line form does not offer range creation. The scatter form does,
						// through AllowCreateColumnRange.
						plot6111.DisableCreateRange();
						plot6111.SetHelpLocation("Principal Components Analysis", "plots.htm");
						
						AddResultContextMenu(plot6111);
						variableLinker.AddControl(plot6111);
					}else
					{
						plot12 = new CustomScatterPlot();
						plotList.Add(plot12);
						plot12.Initialize(this.app);
						plot12.SetPlotID(xPlotID, null);
						plot12.SetMatrixPCALoadings(matTrans, matCorr, jackRotLoadings);
						// The passified variables come from SetResult and are null when "xweights"
						// had none.
						plot12.SetPassifyList(passifyList, null);
						plot12.SetVariableOutliers(varOutlierList);
						
						if(rotated)
						{
							plot12.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot12.SetPlotTitle("Loadings");
						}
						
						AllowCreateColumnRange(plot12);
						plot12.SetHelpLocation("Principal Components Analysis", "plots.htm");
						
						AddResultContextMenu(plot12);
						variableLinker.AddControl(plot12);
					}
				}
			}
			
			if(plot13 == null)
			{
				IMatrix leverage = result.GetMatrix("sampleleverage");
				IMatrix resxcalsamp = result.GetMatrix("resxcalsamp");
				IMatrix expxcalsamp = result.GetMatrix("expxcalsamp");
				
				// The range "2-N", where N is the column count, leaves out the first column. The
				// same form is used for every "…samp" and "…tot" matrix in this class.
				resxcalsamp = resxcalsamp == null ? null :
					new MatrixTransWrapper(
						resxcalsamp, null, String.Format("2-{0}", resxcalsamp.GetSize(1)));
				
				// Example: an "expxcalsamp" with 5 columns is wrapped with the range "2-5", so
				// only columns 2 to 5 reach the plot.
				expxcalsamp = expxcalsamp == null ? null :
					new MatrixTransWrapper(
						expxcalsamp, null, "2-" + expxcalsamp.GetSize(1));
				
				// A wrapper is null only when its source matrix was null, so this check covers the
				// missing matrices as well.
				if(leverage != null && resxcalsamp != null && expxcalsamp != null)
				{
					plot13 = new CustomScatterPlot();
					plotList.Add(plot13);
					plot13.Initialize(this.app);
					
					plot13.SetXAxisText("Leverage");
					plot13.SetYAxisText("Residual X-variance");
					plot13.SetMatrix(leverage, resxcalsamp, expxcalsamp);
					plot13.SetOptimalPC(this.optimalPC);
					// SetOptimalPC runs first. Without "optPC" metadata the value the plot
					// receives is -1.
					plot13.MoveToOptimalPC();
					
					plot13.SetPlotTitle("Influence");
					plot13.DisableCreateRange();
					plot13.EnableSampleGrouping();
					plot13.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot13.SetSampleOutliers(samOutlierList);
					AddResultContextMenu(plot13);
					sampleLinker.AddControl(plot13);
				}
			}
			
			// Scores and loadings scatter plots share navigation only when both exist. With
			// spectral data plot12 is never created, so no link is made.
			if(plot11 != null && plot12 != null)
			{
				// The linker is a local object, and no field of this class keeps a reference to
				// it.
				NavigationLinker linker = new NavigationLinker();
				linker.AddControl(plot11);
				linker.AddControl(plot12);
			}

			if(plot14 == null)
			{
				// This is the same "expxtotal" matrix that CalculatePlotIDValues read in
				// SetResult.
				IMatrix expxtot = result.GetMatrix("expxtotal");
				IMatrix resxtot = result.GetMatrix("resxtot");
				if(expxtot != null && resxtot != null)
				{
					plot14 = new CustomLinePlot();
					plotList.Add(plot14);
					plot14.Initialize(this.app);
					
					// Both matrices are viewed transposed before being handed to the line plot.
					IMatrix expxTot = new MatrixTransWrapper(expxtot);
					IMatrix resxTot = new MatrixTransWrapper(resxtot);
					plot14.SetMatrixPCAResExpTot(resxTot, expxTot);
					plot14.SetPlotTitle("Explained Variance");
					plot14.SetOptimalPC(this.optimalPC);
					plot14.DisableCreateRange();
					plot14.SetXAxisText("PCs");
					plot14.SetYAxisText("X-Variance");
					
					plot14.SetHelpLocation("Principal Components Analysis", "plots.htm");
					
					AddResultContextMenu(plot14);
				}
			}
			
			// Any plot whose matrices are missing leaves its slot empty without failing the view.
			if(plot11 != null)
			{
				// Reused plots are added to their slot again on every overview build, after the
				// layout has just been reset.
				ws.AddControl(tabIndex, 0, plot11);
			}
			// For spectral data, slot 1 takes plot6111, and otherwise plot12.
			if(plot6111 != null)
			{
				ws.AddControl(tabIndex, 1, plot6111);
			}else if(plot12 != null)
			{
				ws.AddControl(tabIndex, 1, plot12);
			}
			if(plot13 != null)
			{
				ws.AddControl(tabIndex, 2, plot13);
			}
			if(plot14 != null)
			{
				ws.AddControl(tabIndex, 3, plot14);
			}
			
			// Always true, so SetActiveView reports success for option 1 whenever the view was
			// built.
			return true;
		}
		
		/// <summary>
		/// Ranges created from a sample plot become row ranges on "x". Variable plots use
		/// AllowCreateColumnRange instead.
		/// </summary>
		private void AllowCreateRowRange(ChartBase plot)
		{
			// A null plot is ignored, so callers need not check first.
			if(plot != null)
			{
				plot.EnableCreateRange();
				// Each call subscribes once more. Calling this twice on one plot would run
				// CreateRowSet twice for one range.
				plot.CreateRangeEvent += CreateRowSet;
			}
		}

		private void AllowCreateColumnRange(ChartBase plot)
		{
			if(plot != null)
			{
				plot.EnableCreateRange();
				// Same pattern as AllowCreateRowRange, but the handler maps positions to columns.
				plot.CreateRangeEvent += CreateColSet;
			}
		}
		
		/// <summary>
		/// set.Range is numbered over the plotted rows only. Subtracting the keep-out rows from
		/// "1-rowcount" and indexing into that result gives positions in the full "x" matrix.
		/// </summary>
		private void CreateRowSet(MatrixRangeAbstract set, bool onYMatrix)
		{
			// A null set from the plot is ignored.
			if(set != null)
			{
				// get input matrix
				IMatrix inputMat = result.GetMatrix("x");
				
				if(inputMat != null)
				{
					// universe
					string universe = "1-" + inputMat.GetSize(0);
					
					// get KeepOut
					string keepOut = inputMat.GetKeepOut(0);
					
					// convert
					string convertedRange = RangeParserControl.GetSubtractedRange(universe, keepOut);
					
					// Example: "x" has 10 rows and rows 3 and 4 are kept out, which leaves 1, 2,
					// 5, 6, 7, 8, 9, 10. Plotted positions 3 and 4 therefore map to rows 5 and 6.
					string mappedRange = RangeParserControl.GetIndexedRanges(convertedRange, set.Range);
					
					// One range object is created and registered twice: first on "x", then with
					// the application.
					MatrixRowRange range = new MatrixRowRange();
					range.Name = "Row range";
					range.Range = mappedRange;

					// input matrix add
					inputMat.AddRange(range);
					
					// application
					app.AddMatrixRange(range);
				}
			}
		}
		
		/// <summary>
		/// Column counterpart of CreateRowSet. It uses dimension 1 of "x" and its keep-out.
		/// </summary>
		private void CreateColSet(MatrixRangeAbstract set, bool onYMatrix)
		{
			if(set != null)
			{
				// get input matrix
				IMatrix inputMat = result.GetMatrix("x");
				
				if(inputMat != null)
				{
					// universe
					string universe = "1-" + inputMat.GetSize(1);
					
					// get KeepOut
					string keepOut = inputMat.GetKeepOut(1);
					
					// convert
					string convertedRange = RangeParserControl.GetSubtractedRange(universe, keepOut);
					
					// Example: "x" has 6 columns and column 1 is kept out, which leaves columns 2
					// to 6. Plotted column 1 therefore maps to column 2.
					string mappedRange = RangeParserControl.GetIndexedRanges(convertedRange, set.Range);
					
					// Built like the row range, but as a column range so it refers to variables of
					// "x".
					MatrixColumnRange range = new MatrixColumnRange();
					range.Name = "Column range";
					range.Range = mappedRange;
					
					// input matrix add
					inputMat.AddRange(range);
					
					// application
					app.AddMatrixRange(range);
				}
			}
		}

		/// <summary>
		/// Needs all six matrices, and returns true even when one is missing and nothing is shown.
		/// When they are all present, a new plot21 is built on every call.
		/// </summary>
		private bool VariancesAndRMSEP()
		{
			//Get the specific matrices.
			IMatrix expxtotal= result.GetMatrix("expxtotal");
			IMatrix expxcalvar = result.GetMatrix("expxcalvar");
			IMatrix expxvalvar = result.GetMatrix("expxvalvar");
			IMatrix resxtot = result.GetMatrix("resxtot");
			IMatrix resxcalvar = result.GetMatrix("resxcalvar");
			IMatrix resxvalvar = result.GetMatrix("resxvalvar");
			//These are only use if they not are null!
			
			if(expxtotal != null && expxcalvar != null && expxvalvar != null && resxtot != null && resxcalvar != null && resxvalvar != null)
			{
				plot21 = new CustomLinePlot();
				plotList.Add(plot21);
				plot21.Initialize(this.app);
				
				//use the wrapper
				IMatrix expxTotT = new MatrixTransWrapper(expxtotal);
				IMatrix expxCalVarT = new MatrixTransWrapper(expxcalvar);
				IMatrix expxValVarT = new MatrixTransWrapper(expxvalvar);
				IMatrix resxTotT = new MatrixTransWrapper(resxtot);
				IMatrix resxCalVarT = new MatrixTransWrapper(resxcalvar);
				IMatrix resxValVarT = new MatrixTransWrapper(resxvalvar);
				
				// Residual matrices go first (total, calibration, validation), then the explained
				// ones in the same order, all viewed transposed.
				plot21.SetMatrixPCAResVarRMSEP(resxTotT, resxCalVarT, resxValVarT, expxTotT, expxCalVarT, expxValVarT);
				
				plot21.ChangePlotType(2);
				plot21.SetPlotTitle("Explained Variance");
				plot21.SetXAxisText("PCs");
				plot21.SetYAxisText("X-variance");
				plot21.SetOptimalPC(this.optimalPC);
				plot21.DisableCreateRange();
				plot21.SetHelpLocation("Principal Components Analysis", "plots.htm");
				
				AddResultContextMenu(plot21);
			}
			
			//Give the view to the app.
			if (plot21!=null)
			{
				// Unlike the layout views, the single-plot views bring the tab forward and replace
				// its active control instead of filling numbered slots.
				app.GetWorkspace().SetCurrentTab(tabObj);
				app.GetWorkspace().ReplaceActiveControl(plot21);
			}
			return true;
		}
		
		private bool SampleOutliers()
		{
			// Same four-slot layout as the overview: scores, influence, residual sample variance,
			// and residual variance over PCs. Each plot is built once and reused.
			IWorkspace ws = app.GetWorkspace();
			ws.SetTabLayout(tabIndex, TabLayout.OneByFourtVertical);
			
			//Scores and T²Lim
			IMatrix scores = result.GetMatrix("scores");
			IMatrix jackRotScores = result.GetMatrix("jackrotscores");
			IMatrix sampleLeverage = result.GetMatrix("sampleleverage");
			IMatrix resxcalsamp = result.GetMatrix("resxcalsamp");
			IMatrix expxcalsamp = result.GetMatrix("expxcalsamp");
			
			// Shares the calibration residual matrix. It is kept as a separate name only for the
			// residual sample variance plot.
			IMatrix resxdmodx = resxcalsamp;
			
			// Validation counterparts of the calibration per-sample matrices. The residual sample
			// variance plot needs them.
			IMatrix resxvalsamp = result.GetMatrix("resxvalsamp");
			IMatrix expxvalsamp = result.GetMatrix("expxvalsamp");
			IMatrix T2Lim = result.GetMatrix("hotellingt2lim");
			
			if(plot31 == null)
			{
				if(scores != null && T2Lim != null)
				{
					plot31 = new CustomScatterPlot();
					plotList.Add(plot31);
					plot31.Initialize(this.app);
					
					plot31.SetPlotID(xPlotID, null);
					plot31.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
					
					if(rotated)
					{
						plot31.SetPlotTitle("Rotated Scores");
					}else
					{
						plot31.SetPlotTitle("Scores");
					}
					plot31.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot31.SetSampleOutliers(samOutlierList);
					plot31.EnableSampleGrouping();
					
					// create range on click
					AllowCreateRowRange(plot31);
					
					AddResultContextMenu(plot31);
					sampleLinker.AddControl(plot31);
				}
			}
			
			if(plot32 == null)
			{
				if(sampleLeverage != null && resxcalsamp != null && expxcalsamp != null)
				{
					plot32 = new CustomScatterPlot();
					plotList.Add(plot32);
					plot32.Initialize(this.app);
					
					// The per-sample matrices drop their first column here, as in the overview.
					IMatrix _resxcalsamp = 
						new MatrixTransWrapper(resxcalsamp, null, string.Format("2-{0}", resxcalsamp.GetSize(1)));
					IMatrix _expxcalsamp =
						new MatrixTransWrapper(expxcalsamp, null, "2-" + expxcalsamp.GetSize(1));
					
					plot32.SetXAxisText("Leverage");
					plot32.SetYAxisText("Residual X-variance");
					plot32.SetMatrix(sampleLeverage, _resxcalsamp, _expxcalsamp);
					plot32.SetOptimalPC(this.optimalPC);
					plot32.DisableCreateRange();
					
					plot32.SetPlotTitle("Influence");
					plot32.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot32.SetSampleOutliers(samOutlierList);
					plot32.EnableSampleGrouping();
					plot32.MoveToOptimalPC();
					
					AddResultContextMenu(plot32);
					sampleLinker.AddControl(plot32);
				}
			}
			
			if(plot33 == null)
			{
				if(resxdmodx != null && resxvalsamp != null && expxcalsamp != null && expxvalsamp != null)
				{
					plot33 = new CustomLinePlot();
					plotList.Add(plot33);
					plot33.Initialize(this.app);
					
					// These four wrappers pass an extra true after the range, unlike the influence
					// wrappers above.
					IMatrix _resxcalsamp = 
						new MatrixTransWrapper(
							resxdmodx, null, "2-" + resxdmodx.GetSize(1), true);
					IMatrix _resxvalsamp =
						new MatrixTransWrapper(
							resxvalsamp, null, "2-" + resxvalsamp.GetSize(1), true);
					IMatrix _expxcalsamp =
						new MatrixTransWrapper(
							expxcalsamp, null, "2-" + expxcalsamp.GetSize(1), true);
					IMatrix _expxvalsamp =
						new MatrixTransWrapper(
							expxvalsamp, null, "2-" + expxvalsamp.GetSize(1), true);
					
					plot33.SetMatrixPCAResExpSamp(_resxcalsamp, _resxvalsamp, _expxcalsamp, _expxvalsamp);
					plot33.SetSelectionType(SelectionType.Column);
					plot33.SetPlotTitle("Residual Sample Variance");
					plot33.SetOptimalPC(this.optimalPC);
					plot33.DisableCreateRange();
					plot33.SetXAxisText("Samples");
					plot33.SetYAxisText("X-Variance");
					plot33.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot33.SetSampleOutliers(samOutlierList);
					
					AddResultContextMenu(plot33);
					sampleLinker.AddControl(plot33);
				}
			}
			
			if(plot34 == null)
			{
				IMatrix expxtotal = result.GetMatrix("expxtotal");
				IMatrix resxtotal = result.GetMatrix("resxtot");
				if(expxtotal != null && resxtotal != null)
				{
					plot34 = new CustomLinePlot();
					plotList.Add(plot34);
					plot34.Initialize(this.app);
					
					IMatrix _expxtotal = 
						new MatrixTransWrapper(expxtotal);
					// The transposed view is wrapped a second time to drop its first column.
					// Example: a transposed view with 5 columns is narrowed to "2-5".
					IMatrix _expxtotal2 = 
						new MatrixTransWrapper(_expxtotal, null, "2-" + _expxtotal.GetSize(1));
					IMatrix _resxtotal =
						new MatrixTransWrapper(resxtotal);
					IMatrix _resxtotal2 =
						new MatrixTransWrapper(_resxtotal, null, "2-" + _resxtotal.GetSize(1));
					
					// The residual matrix goes first and the explained matrix second, matching the
					// overview's explained variance plot.
					plot34.SetMatrixPCAResExpTot(_resxtotal2, _expxtotal2);
					plot34.SetPlotTitle("Residual Variance");
					plot34.SetOptimalPC(this.optimalPC);
					plot34.DisableCreateRange();
					plot34.SetXAxisText("PCs");
					plot34.SetYAxisText("X-Variance");
					plot34.SetHelpLocation("Principal Components Analysis", "plots.htm");
					
					AddResultContextMenu(plot34);
				}
			}
			
			//Add the views to the app
			if(plot31 != null)
			{
				// Slots follow the same order as in the overview layout.
				ws.AddControl(tabIndex, 0, plot31);
			}
			if(plot32 != null)
			{
				ws.AddControl(tabIndex, 1, plot32);
			}
			if(plot33 != null)
			{
				ws.AddControl(tabIndex, 2, plot33);
			}
			if(plot34 != null)
			{
				ws.AddControl(tabIndex, 3, plot34);
			}
			
			return true;
		}
		
		private bool ResidualsAndInfluence(int subOption)
		{
			//Sub1View
			if(subOption ==  1)
			{
				// Sub-option 1 builds four plots into local variables on each call and keeps none
				// in fields. Sub-options 2 to 6 each build one plot into a field and replace the
				// active control.
				IWorkspace ws = app.GetWorkspace();
				ws.SetTabLayout(tabIndex, TabLayout.OneByFourtVertical);
				IMatrix sampleLeverage = result.GetMatrix("sampleleverage");
				IMatrix resxcalsamp = result.GetMatrix("resxcalsamp");
				IMatrix expxcalsamp = result.GetMatrix("expxcalsamp");
				IMatrix T2Lim = result.GetMatrix("hotellingt2lim");
				IMatrix Qlim = result.GetMatrix("qreslim");
				// Built before any null check, so this view needs a "qreslim" matrix.
				IMatrix QreslimT = new MatrixTransWrapper(Qlim, null, "2-" + Convert.ToString(Qlim.GetSize(1)));
				
				CustomScatterPlot scatterPlot = null;
				
				// The influence scatter needs leverage and both per-sample variance matrices. The
				// limits are passed on without a check.
				if(sampleLeverage != null && resxcalsamp != null && expxcalsamp != null)
				{
					scatterPlot = new CustomScatterPlot();
					scatterPlot.Initialize(this.app);
					
					IMatrix _resxcalsamp = 
						new MatrixTransWrapper(
							resxcalsamp, null, String.Format("2-{0}", resxcalsamp.GetSize(1)));
					IMatrix _expxcalsamp =
						new MatrixTransWrapper(
							expxcalsamp, null, "2-" + expxcalsamp.GetSize(1));
					
					scatterPlot.SetXAxisText("Leverage");
					scatterPlot.SetYAxisText("Residual X-variance");
					// Combines the influence data with both limits: the Hotelling T² limit and the
					// Q-residual limit wrapped above.
					scatterPlot.SetMatrixInfluenceHotT2AndQResLimit(sampleLeverage, _resxcalsamp, _expxcalsamp, T2Lim, QreslimT);
					scatterPlot.SetOptimalPC(optimalPC);
					scatterPlot.DisableCreateRange();
					scatterPlot.SetPlotTitle("Influence");
					scatterPlot.SetHelpLocation("Principal Components Analysis", "plots.htm");
					scatterPlot.SetSampleOutliers(samOutlierList);
					scatterPlot.EnableSampleGrouping();
					scatterPlot.MoveToOptimalPC();
					AddResultContextMenu(scatterPlot);
					sampleLinker.AddControl(scatterPlot);
				}
				
				
				//Sub2
				IMatrix hotT2 = result.GetMatrix("hotellingt2");
				// Calibration Q-residuals per sample. Both the second scatter and the Q-residual
				// line plot need this matrix.
				IMatrix qresxcalsamp = result.GetMatrix("qresxcalsamp");
				
				CustomScatterPlot scatterPlot2 = null;
				
				if(hotT2 != null && qresxcalsamp != null)
				{
					scatterPlot2 = new CustomScatterPlot();
					scatterPlot2.Initialize(this.app);
					scatterPlot2.SetXAxisText("Hotelling T²");
					scatterPlot2.SetYAxisText("Q-residual");
					// Argument order: Q-residuals without their first column, then the Q limit,
					// then T² and its limit.
					scatterPlot2.SetMatrixInlierVsHotellingT2(
						new MatrixTransWrapper(qresxcalsamp, null, String.Format("2-{0}", qresxcalsamp.GetSize(1))), 
						QreslimT, hotT2, T2Lim);
					scatterPlot2.SetOptimalPC(optimalPC);
					scatterPlot2.DisableCreateRange();
					
					scatterPlot2.SetPlotTitle("Influence");
					scatterPlot2.SetHelpLocation("Principal Components Analysis", "plots.htm");
					scatterPlot2.SetSampleOutliers(samOutlierList);
					scatterPlot2.EnableSampleGrouping();
					scatterPlot2.MoveToOptimalPC();
					AddResultContextMenu(scatterPlot2);
					sampleLinker.AddControl(scatterPlot2);
				}
				
				// Same matrix as T2Lim above, fetched again for the T² line plot.
				IMatrix hotT2Lim = result.GetMatrix("hotellingt2lim");
				
				CustomLinePlot linePlot1 = null;
				
				if(hotT2 != null && hotT2Lim != null)
				{
					linePlot1 = new CustomLinePlot();
					linePlot1.Initialize(this.app);
					linePlot1.SetMatrixPCAHotellingT2(new MatrixTransWrapper(hotT2), hotT2Lim);
					linePlot1.SetSelectionType(SelectionType.Column);
					linePlot1.SetPlotTitle("Hotelling T² Statistics");
					linePlot1.SetOptimalPC(optimalPC);
					linePlot1.DisableCreateRange();
					linePlot1.SetXAxisText("Samples");
					linePlot1.SetYAxisText("Hotelling T² Statistics");
					linePlot1.SetHelpLocation("Principal Components Analysis", "plots.htm");
					linePlot1.SetSampleOutliers(samOutlierList);
					linePlot1.MoveToOptimalPC();
					AddResultContextMenu(linePlot1);
					sampleLinker.AddControl(linePlot1);
				}
				
				IMatrix scores = result.GetMatrix("scores");
				IMatrix jackRotScores = result.GetMatrix("jackrotscores");
				
				IMatrix expxcalsamp2 = result.GetMatrix("expxcalsamp");
				IMatrix resxvalsamp = result.GetMatrix("resxvalsamp");
				IMatrix expxvalsamp = result.GetMatrix("expxvalsamp");
				
				CustomLinePlot linePlot2 = null;
				
				// Only the Q-residuals are checked here, and the already wrapped Q limit is
				// reused.
				if(qresxcalsamp != null)
				{
					linePlot2 = new CustomLinePlot();
					linePlot2.Initialize(this.app);
					linePlot2.SetXAxisText("Samples");
					linePlot2.SetMatrixQResidualLimit(
						new MatrixTransWrapper(qresxcalsamp, null, String.Format("2-{0}", qresxcalsamp.GetSize(1)), true), QreslimT);
					linePlot2.SetSelectionType(SelectionType.Column);
					linePlot2.SetPlotTitle("Q-residuals");
					linePlot2.SetOptimalPC(optimalPC);
					linePlot2.DisableCreateRange();
					linePlot2.SetYAxisText("X-Variance");
					linePlot2.SetHelpLocation("Principal Components Analysis", "plots.htm");
					linePlot2.SetSampleOutliers(samOutlierList);
					linePlot2.MoveToOptimalPC();
					AddResultContextMenu(linePlot2);
					sampleLinker.AddControl(linePlot2);
				}
				
				if(scatterPlot != null)
				{
					ws.AddControl(tabIndex, 0, scatterPlot);
					// Added to plotList only here, so plots that were never placed are not
					// terminated.
					plotList.Add(scatterPlot);
				}
				if(scatterPlot2 != null)
				{
					ws.AddControl(tabIndex, 1, scatterPlot2);
					plotList.Add(scatterPlot2);
				}
				if(linePlot1 != null)
				{
					ws.AddControl(tabIndex, 2, linePlot1);
					plotList.Add(linePlot1);
				}
				if(linePlot2 != null)
				{
					ws.AddControl(tabIndex, 3, linePlot2);
					plotList.Add(linePlot2);
				}
				// Returns true even when none of the four plots could be built.
				return true;
			}//Sub2View
			else if(subOption == 2)
			{
				// Sub-option 2 shows the influence plot alone as the active control.
				IMatrix sampleLeverage = result.GetMatrix("sampleleverage");
				IMatrix resxcalsamp = result.GetMatrix("resxcalsamp");
				IMatrix expxvalsamp = result.GetMatrix("expxcalsamp");
				if(sampleLeverage != null && resxcalsamp != null && expxvalsamp != null)
				{
					plot711 = new CustomScatterPlot();
					plotList.Add(plot711);
					plot711.Initialize(this.app);
					
					IMatrix _resxcalsamp = 
						new MatrixTransWrapper(
							resxcalsamp, null, String.Format("2-{0}", resxcalsamp.GetSize(1)));
					IMatrix _expxvalsamp =
						new MatrixTransWrapper(
							expxvalsamp, null, "2-" + expxvalsamp.GetSize(1));
					
					plot711.SetXAxisText("Leverage");
					plot711.SetYAxisText("Residual X-variance");
					plot711.SetScoresMatrix(result.GetMatrix("scores"));
					plot711.SetMatrix(sampleLeverage, _resxcalsamp, _expxvalsamp);
					plot711.SetOptimalPC(this.optimalPC);
					plot711.DisableCreateRange();
					plot711.SetPlotTitle("Influence");
					plot711.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot711.SetSampleOutliers(samOutlierList);
					plot711.EnableSampleGrouping();
					plot711.MoveToOptimalPC();
					AddResultContextMenu(plot711);
					sampleLinker.AddControl(plot711);
				}
				
				//Add to app
				if (plot711!=null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot711);
					// Returning here is the only way sub-option 2 reports success. Without a plot,
					// control falls through to return false.
					return true;
				}
			}//Sub3View
			else if(subOption == 3)
			{
				// Sub-option 3 shows residual X-variance per sample for calibration and
				// validation.
				IMatrix resxcalsamp = result.GetMatrix("resxcalsamp");
				IMatrix resxvalsamp = result.GetMatrix("resxvalsamp");
				IMatrix expxcalsamp = result.GetMatrix("expxcalsamp");
				IMatrix expxvalsamp = result.GetMatrix("expxvalsamp");
				
				// Each matrix drops its first column here, and the result is wrapped once more
				// below.
				IMatrix resxcalsampT = new MatrixTransWrapper(resxcalsamp, null, "2-" + resxcalsamp.GetSize(1));
				IMatrix resxvalsampT = new MatrixTransWrapper(resxvalsamp, null, "2-" + resxvalsamp.GetSize(1));
				IMatrix expxcalsampT = new MatrixTransWrapper(expxcalsamp, null, "2-" + expxcalsamp.GetSize(1));
				IMatrix expxvalsampT = new MatrixTransWrapper(expxvalsamp, null, "2-" + expxvalsamp.GetSize(1));
				
				if(resxcalsampT != null && resxvalsampT != null && expxcalsampT != null && expxvalsampT != null)
				{
					plot721 = new CustomLinePlot();
					plotList.Add(plot721);
					plot721.Initialize(this.app);
					
					// The second wrap takes the narrowed views from above as its input.
					IMatrix _resxcalsamp = 
						new MatrixTransWrapper(
							resxcalsampT);
					IMatrix _resxvalsamp =
						new MatrixTransWrapper(
							resxvalsampT);
					IMatrix _expxcalsamp =
						new MatrixTransWrapper(
							expxcalsampT);
					IMatrix _expxvalsamp =
						new MatrixTransWrapper(
							expxvalsampT);
					
					plot721.SetScoresMatrix(result.GetMatrix("scores"));
					plot721.SetMatrixPCAResExpSamp(_resxcalsamp, _resxvalsamp, _expxcalsamp, _expxvalsamp);
					plot721.SetSelectionType(SelectionType.Column);
					plot721.SetOptimalPC(this.optimalPC);
					plot721.DisableCreateRange();
					plot721.SetXAxisText("Samples");
					plot721.SetYAxisText("X-Variance");
					plot721.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot721.SetSampleOutliers(samOutlierList);
					
					plot721.MoveToOptimalPC();
					AddResultContextMenu(plot721);
					sampleLinker.AddControl(plot721);
				}
				
				//Add to app
				if (plot721!=null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot721);
					return true;
				}
			}//Sub4View
			else if(subOption == 4)
			{
				// Sub-options 4 and 5 read the same "xresiduals" matrix. Sub-option 4 plots
				// variable residuals over samples, and sub-option 5 plots sample residuals over
				// variables.
				IMatrix resxcalsamp = result.GetMatrix("xresiduals");
				
				if(resxcalsamp != null)
				{
					plot731 = new CustomLinePlot();
					plotList.Add(plot731);
					plot731.Initialize(this.app);
					
					plot731.SetScoresMatrix(result.GetMatrix("scores"));
					// SetMatrixPCAVarResiduals gets the raw "xresiduals" matrix without a wrapper.
					plot731.SetMatrixPCAVarResiduals(resxcalsamp);
					plot731.SetSelectionType(SelectionType.Column);
					plot731.SetPlotTitle("Variable Residuals");
					plot731.SetOptimalPC(this.optimalPC);
					plot731.DisableCreateRange();
					plot731.SetXAxisText("Samples");
					plot731.SetYAxisText("X-residuals");
					plot731.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot731.SetSampleOutliers(samOutlierList);
					plot731.MoveToOptimalPC();
					AddResultContextMenu(plot731);
					sampleLinker.AddControl(plot731);
				}
				
				//Add to app
				if (plot731!=null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot731);
					return true;
				}
			}//Sub5View
			else if (subOption == 5)
			{
				IMatrix resxcalsamp = result.GetMatrix("xresiduals");
				
				if(resxcalsamp != null)
				{
					plot741 = new CustomLinePlot();
					plotList.Add(plot741);
					plot741.Initialize(this.app);
					
					// Same matrix as sub-option 4, but given to the sample-residual setter, with
					// the variable outliers instead of the sample outliers.
					plot741.SetMatrixPCASampResiduals(resxcalsamp);
					plot741.SetSelectionType(SelectionType.Column);
					plot741.SetPlotTitle("Sample Residuals");
					plot741.SetOptimalPC(this.optimalPC);
					plot741.AllowNavigation(true);
					plot741.DisableCreateRange();
					plot741.SetXAxisText("Variables");
					plot741.SetYAxisText("X-residuals");
					plot741.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot741.SetVariableOutliers(varOutlierList);
					plot741.MoveToOptimalPC();
					AddResultContextMenu(plot741);
					// Joins variableLinker because its x axis runs over variables.
					variableLinker.AddControl(plot741);
				}
				
				//Add to app
				if (plot741!=null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot741);
					return true;
				}
			}//Sub6View
			else if(subOption == 6)
			{
				IMatrix resxcalsamp = result.GetMatrix("xresiduals");
				
				if(resxcalsamp != null)
				{
					plot751 = new FlexSurfacePlot();
					plotList.Add(plot751);
					plot751.Initialize(this.app);
					
					// The surface plot gets the raw matrix and is not added to any linker.
					plot751.SetMatrix(resxcalsamp);
					plot751.SetPlotTitle("X-Residuals");
					plot751.SetOptimalPC(this.optimalPC);
					plot751.DisableCreateRange();
					plot751.SetMatrixPlotType();
					plot751.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot751.AllowNavigation(true);
					plot751.MoveToOptimalPC();
					AddResultContextMenu(plot751);
				}
				
				//Add to app
				if (plot751!=null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot751);
					return true;
				}
			}
			// Reached for an unknown sub-option, or when the needed matrix is missing and no
			// earlier plot exists.
			return false;
		}
		
		/// <summary>
		/// Sub-option 1 fills two vertical panes, sub-option 2 a four-pane grid with scores above
		/// loadings, and sub-option 3 a single bi-plot. The plots of the first two are kept in
		/// fields and reused, while the bi-plot is rebuilt on each call.
		/// </summary>
		private bool ScoresAndLoadings(int subOption)
		{
			//For Scores
			IMatrix scores = result.GetMatrix("scores");
			IMatrix T2Lim = result.GetMatrix("hotellingt2lim");
			IMatrix jackRotScores = result.GetMatrix("jackrotscores");
			
			// Optional. Only the loadings scatters receive it.
			IMatrix jackRotLoadings = result.GetMatrix("jackrotloadings");

			if(subOption == 1)
			{
				//Two Plot is Scores and Loadings views separatly.
				IWorkspace ws = app.GetWorkspace();
				// Two vertical panes: scores in slot 0 and loadings in slot 1.
				ws.SetTabLayout(tabIndex, TabLayout.OneByTwoVertical);
				// The orientation is set after the layout, as in the other two-pane views.
				ws.SetTabOrientation(tabIndex, TabOrientation.Vertical);
				if(plot411 == null)
				{
					if(scores != null && T2Lim != null)
					{
						plot411 = new CustomScatterPlot();
						plotList.Add(plot411);
						plot411.Initialize(this.app);
						plot411.SetPlotID(xPlotID, null);
						plot411.SetScoresMatrix(result.GetMatrix("scores"));
						plot411.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot411.SetPlotTitle("Rotated Scores");
						}else
						{
							plot411.SetPlotTitle("Scores");
						}
						
						AllowCreateRowRange(plot411);
						plot411.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot411.SetSampleOutliers(samOutlierList);
						plot411.EnableSampleGrouping();
						AddResultContextMenu(plot411);
						sampleLinker.AddControl(plot411);
					}
				}
				
				if(plot412 == null)
				{
					// Same transposed loadings and correlation inputs as the overview scatter.
					IMatrix mat = new MatrixTransWrapper(result.GetMatrix("xloadings"));
					IMatrix matCorr = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
					if(mat != null && matCorr != null)
					{
						plot412 = new CustomScatterPlot();
						plotList.Add(plot412);
						plot412.Initialize(this.app);
						plot412.SetPlotID(xPlotID, null);
						plot412.SetMatrixPCALoadings(mat, matCorr, jackRotLoadings);
						plot412.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot412.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot412.SetPlotTitle("Loadings");
						}
						AllowCreateColumnRange(plot412);
						plot412.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot412.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot412);
						variableLinker.AddControl(plot412);
					}
				}
				
				if(plot411 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 0, plot411);
				}
				if(plot412 != null)
				{
					// Loadings go to slot 1, beside the scores in slot 0.
					app.GetWorkspace().AddControl(tabIndex, 1, plot412);
				}
			}
			else if(subOption == 2)
			{
				//Four Plot is four subviews with both Scores and Loadings
				IWorkspace ws = app.GetWorkspace();
				
				// Four panes: the two scores plots take slots 0 and 1, and the two loadings plots
				// take slots 2 and 3.
				ws.SetTabLayout(tabIndex, TabLayout.OneByFourtVertical);
				
				if(plot421 == null)
				{
					if(scores != null && T2Lim != null)
					{
						plot421 = new CustomScatterPlot();
						plotList.Add(plot421);
						plot421.Initialize(this.app);
						plot421.SetPlotID(xPlotID, null);
						plot421.SetScoresMatrix(result.GetMatrix("scores"));
						plot421.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot421.SetPlotTitle("Rotated Scores");
						}else
						{
							plot421.SetPlotTitle("Scores");
						}
						AllowCreateRowRange(plot421);
						plot421.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot421.SetSampleOutliers(samOutlierList);
						plot421.EnableSampleGrouping();
						AddResultContextMenu(plot421);
						sampleLinker.AddControl(plot421);
					}
				}
				
				if(plot422 == null)
				{
					if(scores != null && T2Lim != null)
					{
						plot422 = new CustomScatterPlot();
						plotList.Add(plot422);
						plot422.Initialize(this.app);
						plot422.SetPlotID(xPlotID, null);
						plot422.SetScoresMatrix(result.GetMatrix("scores"));
						plot422.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot422.SetPlotTitle("Rotated Scores");
						}else
						{
							plot422.SetPlotTitle("Scores");
						}
						// The second plot of each group shows the next pair of components, and the
						// four-plot views continue with axes 4/5 and 6/7.
						plot422.SetXAxisIndex(2);
						plot422.SetYAxisIndex(3);
						
						AllowCreateRowRange(plot422);
						plot422.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot422.SetSampleOutliers(samOutlierList);
						plot422.EnableSampleGrouping();
						AddResultContextMenu(plot422);
						sampleLinker.AddControl(plot422);
					}
				}	
				
				// Both loadings scatters of the four-pane view share these two wrappers.
				IMatrix xloadingT = new MatrixTransWrapper(result.GetMatrix("xloadings"));
				IMatrix xcorrT = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
				
				if(plot423 == null)
				{
					if(xloadingT != null && xcorrT != null)
					{
						plot423 = new CustomScatterPlot();
						plotList.Add(plot423);
						plot423.Initialize(this.app);
						plot423.SetPlotID(xPlotID, null);
						plot423.SetMatrixPCALoadings(xloadingT, xcorrT, jackRotLoadings);
						plot423.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot423.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot423.SetPlotTitle("Loadings");
						}
						
						AllowCreateColumnRange(plot423);
						plot423.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot423.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot423);
						variableLinker.AddControl(plot423);
					}
				}
				
				if(plot424 == null)
				{
					if(xloadingT != null && xcorrT != null)
					{
						plot424 = new CustomScatterPlot();
						plotList.Add(plot424);
						plot424.Initialize(this.app);
						plot424.SetPlotID(xPlotID, null);
						// Unlike plot423, this plot is given no jack-knife loadings.
						plot424.SetMatrixPCALoadings(xloadingT, xcorrT);
						plot424.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot424.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot424.SetPlotTitle("Loadings");
						}
						// Same axis pair as the second scores plot, so the loadings on the right
						// match the scores above them.
						plot424.SetXAxisIndex(2);
						plot424.SetYAxisIndex(3);
						
						AllowCreateColumnRange(plot424);
						plot424.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot424.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot424);
						variableLinker.AddControl(plot424);
					}
				}
				
				//Add to the app.
				if(plot421 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 0, plot421);
				}
				if(plot422 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 1, plot422);
				}
				if(plot423 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 2, plot423);
				}
				if(plot424 != null)
				{
					app.GetWorkspace().AddControl(tabIndex, 3, plot424);
				}				
			}
			else if(subOption == 3)
			{
				//Bi-plot combines scores and loadings into one view.
				IMatrix scoresMat = result.GetMatrix("scores");
					
				IMatrix loadings2 = result.GetMatrix("xloadings");
				// The bi-plot needs an actual transposed matrix, not the MatrixTransWrapper view
				// used elsewhere.
				IMatrix loadings3 = TransposeMatrix(loadings2);
				
				CustomScatterPlot biplot = null;
				
				if(scoresMat != null && loadings3 != null)
				{
					biplot = new CustomScatterPlot();
					plotList.Add(biplot);
					biplot.Initialize(this.app);
					biplot.SetScoresMatrix(result.GetMatrix("scores"));
					biplot.SetMatrixBiPlot(scoresMat, loadings3, true);
					biplot.SetOptimalPC(this.optimalPC);
					biplot.SetPlotTitle("Bi-plot");
					biplot.SetHelpLocation("Principal Components Analysis", "plots.htm");
					biplot.SetSampleOutliers(this.samOutlierList);
					AddResultContextMenu(biplot);
					sampleLinker.AddControl(biplot);
				}
				
				//Add to app
				if (biplot!=null)
				{
					// The bi-plot replaces the active control, like the other single-plot views.
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(biplot);
					return true;
				}
			}
			
			// Returns true even when no plot could be built.
			return true;
		}
		
		/// <summary>
		/// Transposes through the Transpose transform plug-in, which must be loaded under that
		/// name. A clone is passed so the transform does not receive the result's own matrix.
		/// </summary>
		private IMatrix TransposeMatrix(IMatrix mat)
		{
			IPlugin plugin = app.GetPluginManager().GetPluginByName("ELROTIA.Plugins.Transform.Transpose");
			ITransform tra = (ITransform)plugin;
			// The transform receives a clone, and its result's root node item is taken as the
			// transposed matrix.
			IResult res = tra.ApplyTransform(mat.Clone(), null);
			return (IMatrix)res.GetRootNode().Item;
		}
		
		/// <summary>
		/// Sub-options 1 to 3 build a new single plot on each call and replace the active control.
		/// Sub-options 4 and 5 fill a two-pane or four-pane layout with plots that are reused.
		/// Missing matrices leave the view empty, but true is still returned.
		/// </summary>
		private bool Scores(int subOption)
		{
			IMatrix scores = result.GetMatrix("scores");
			IMatrix T2Lim = result.GetMatrix("hotellingt2lim");
			IMatrix jackRotScores = result.GetMatrix("jackrotscores");
			
			if(subOption == 1)
			{
				if(scores != null)
				{
					plot511 = new CustomLinePlot();
					plotList.Add(plot511);
					plot511.Initialize(this.app);
					// The transposed scores go to the same line-plot setter that the loadings line
					// and the leverage line use.
					IMatrix leverage = new MatrixTransWrapper(scores);
					if(rotated)
					{
						plot511.SetPlotTitle("Rotated Scores");
					}else
					{
						plot511.SetPlotTitle("Scores");
					}
					plot511.SetXAxisText("Samples");
					plot511.SetPlotID(xPlotID, null);
					plot511.SetScoresMatrix(result.GetMatrix("scores"));
					plot511.SetMatrixPCALeverage(leverage);
					plot511.SetSelectionType(SelectionType.Column);
					plot511.SetOptimalPC(optimalPC);
					plot511.AllowNavigation(true);
					plot511.DisableCreateRange();
					plot511.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot511.SetSampleOutliers(samOutlierList);
					AddResultContextMenu(plot511);
					sampleLinker.AddControl(plot511);
					app.GetWorkspace().SetCurrentTab(tabObj);
					// Replaces the active control of this result's tab, which SetCurrentTab has
					// just brought forward.
					app.GetWorkspace().ReplaceActiveControl(plot511);
				}
			}
			else if(subOption == 2)
			{
				// The 2D scatter needs the T² limit as well as the scores, while the line and 3D
				// forms need only the scores.
				if(scores != null && T2Lim != null)
				{
					plot521 = new CustomScatterPlot();
					plotList.Add(plot521);
					plot521.Initialize(this.app);
					plot521.SetPlotID(xPlotID, null);
					plot521.SetScoresMatrix(result.GetMatrix("scores"));
					plot521.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
					if(rotated)
					{
						plot521.SetPlotTitle("Rotated Scores");
					}else
					{
						plot521.SetPlotTitle("Scores");
					}
					AllowCreateRowRange(plot521);
					plot521.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot521.SetSampleOutliers(samOutlierList);
					plot521.EnableSampleGrouping();
					AddResultContextMenu(plot521);
					sampleLinker.AddControl(plot521);
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot521);
				}
			}
			else if(subOption == 3)
			{
				if(scores != null)
				{
					// The 3D scores are added to no linker, so their selection is not shared with
					// the other sample plots.
					plot531 = new Flex3dScatterPlot();
					plotList.Add(plot531);
					plot531.Initialize(this.app);
					plot531.SetScoresMatrix(result.GetMatrix("scores"));
					plot531.SetMatrix(scores);
					if(rotated)
					{
						plot531.SetPlotTitle("Rotated Scores");
					}else
					{
						plot531.SetPlotTitle("Scores");
					}
					plot531.SetOptimalPC(optimalPC);
					plot531.DisableCreateRange();
					plot531.EnableSampleGrouping();
					plot531.SetHelpLocation("Principal Components Analysis", "plots.htm");
					AddResultContextMenu(plot531);
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot531);
				}
			}
			else if(subOption == 4)
			{
				IWorkspace ws = app.GetWorkspace();
				// The layout is reset even when the matrices are missing, which leaves the tab
				// with empty panes.
				ws.SetTabLayout(tabIndex, TabLayout.OneByTwoVertical);
				ws.SetTabOrientation(tabIndex, TabOrientation.Vertical);
				if(scores != null && T2Lim != null)
				{
					if(plot541 == null)
					{
						plot541 = new CustomScatterPlot();
						plotList.Add(plot541);
						plot541.Initialize(this.app);
						plot541.SetPlotID(xPlotID, null);
						plot541.SetScoresMatrix(result.GetMatrix("scores"));
						plot541.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot541.SetPlotTitle("Rotated Scores");
						}else
						{
							plot541.SetPlotTitle("Scores");
						}
						AllowCreateRowRange(plot541);
						plot541.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot541.SetSampleOutliers(samOutlierList);
						plot541.EnableSampleGrouping();
						AddResultContextMenu(plot541);
						sampleLinker.AddControl(plot541);
					}
					
					if(plot542 == null)
					{
						plot542 = new CustomScatterPlot();
						plotList.Add(plot542);
						plot542.Initialize(this.app);
						plot542.SetPlotID(xPlotID, null);
						plot542.SetScoresMatrix(result.GetMatrix("scores"));
						plot542.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot542.SetPlotTitle("Rotated Scores");
						}else
						{
							plot542.SetPlotTitle("Scores");
						}
						plot542.SetXAxisIndex(2);
						plot542.SetYAxisIndex(3);
						
						AllowCreateRowRange(plot542);
						plot542.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot542.SetSampleOutliers(samOutlierList);
						plot542.EnableSampleGrouping();
						AddResultContextMenu(plot542);
						sampleLinker.AddControl(plot542);
					}
					
					// Both slots are filled from fields, which this branch sets the first time
					// they are needed.
					ws.AddControl(tabIndex, 0, plot541);
					ws.AddControl(tabIndex, 1, plot542);
				}
			}
			else if(subOption == 5)
			{
				IWorkspace ws = app.GetWorkspace();
				ws.SetTabLayout(tabIndex, TabLayout.OneByFourtVertical);
				if(scores != null && T2Lim != null)
				{
					// This first plot is local and rebuilt each time, while the other three are
					// kept in fields and reused.
					CustomScatterPlot plot1 = new CustomScatterPlot();
					plotList.Add(plot1);
					plot1.Initialize(this.app);
					plot1.SetPlotID(xPlotID, null);
					plot1.SetScoresMatrix(result.GetMatrix("scores"));
					plot1.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
					if(rotated)
					{
						plot1.SetPlotTitle("Rotated Scores");
					}else
					{
						plot1.SetPlotTitle("Scores");
					}
					AllowCreateRowRange(plot1);
					plot1.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot1.SetSampleOutliers(samOutlierList);
					plot1.EnableSampleGrouping();
					AddResultContextMenu(plot1);
					sampleLinker.AddControl(plot1);
					
					if(plot552 == null)
					{
						plot552 = new CustomScatterPlot();
						plotList.Add(plot552);
						plot552.Initialize(this.app);
						plot552.SetPlotID(xPlotID, null);
						plot552.SetScoresMatrix(result.GetMatrix("scores"));
						plot552.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot552.SetPlotTitle("Rotated Scores");
						}else
						{
							plot552.SetPlotTitle("Scores");
						}
						plot552.SetXAxisIndex(2);
						plot552.SetYAxisIndex(3);
						
						AllowCreateRowRange(plot552);
						plot552.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot552.SetSampleOutliers(samOutlierList);
						plot552.EnableSampleGrouping();
						AddResultContextMenu(plot552);
						sampleLinker.AddControl(plot552);
					}
					
					if(plot553 == null)
					{
						plot553 = new CustomScatterPlot();
						plotList.Add(plot553);
						plot553.Initialize(this.app);
						plot553.SetPlotID(xPlotID, null);
						plot553.SetScoresMatrix(result.GetMatrix("scores"));
						plot553.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot553.SetPlotTitle("Rotated Scores");
						}else
						{
							plot553.SetPlotTitle("Scores");
						}
						plot553.SetXAxisIndex(4);
						plot553.SetYAxisIndex(5);
						
						AllowCreateRowRange(plot553);
						plot553.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot553.SetSampleOutliers(samOutlierList);
						plot553.EnableSampleGrouping();
						AddResultContextMenu(plot553);
						sampleLinker.AddControl(plot553);
					}
					
					if(plot554 == null)
					{
						plot554 = new CustomScatterPlot();
						plotList.Add(plot554);
						plot554.Initialize(this.app);
						plot554.SetPlotID(xPlotID, null);
						plot554.SetScoresMatrix(result.GetMatrix("scores"));
						plot554.SetMatrixPCAScores(scores, T2Lim, jackRotScores);
						if(rotated)
						{
							plot554.SetPlotTitle("Rotated Scores");
						}else
						{
							plot554.SetPlotTitle("Scores");
						}
						plot554.SetXAxisIndex(6);
						plot554.SetYAxisIndex(7);
						
						AllowCreateRowRange(plot554);
						plot554.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot554.SetSampleOutliers(samOutlierList);
						plot554.EnableSampleGrouping();
						AddResultContextMenu(plot554);
						sampleLinker.AddControl(plot554);
					}
					
					// Slot 0 gets the freshly built local plot, and slots 1 to 3 get the reused
					// field plots.
					ws.AddControl(tabIndex, 0, plot1);
					ws.AddControl(tabIndex, 1, plot552);
					ws.AddControl(tabIndex, 2, plot553);
					ws.AddControl(tabIndex, 3, plot554);
				}
			}
			
			return true;
		}
		
		private bool Loadings(int subOption)
		{
			IMatrix loadings = result.GetMatrix("xloadings");
			// Wrapped before any check. The scatter and 3D forms use this transposed view, while
			// the line form takes the raw matrix.
			IMatrix loadingsT = new MatrixTransWrapper(result.GetMatrix("xloadings"));
			IMatrix xCorr = new MatrixTransWrapper(result.GetMatrix("xcorrelation"));
			IMatrix jackRotLoadings = result.GetMatrix("jackrotloadings");
			
			if(subOption == 1)
			{
				if(loadings != null)
				{
					plot611 = new CustomLinePlot();
					plotList.Add(plot611);
					plot611.Initialize(this.app);
					
					if(rotated)
					{
						plot611.SetPlotTitle("Rotated X-loadings");
					}else
					{
						plot611.SetPlotTitle("Loadings");
					}
					plot611.SetXAxisText("X-variables");
					plot611.SetPlotID(xPlotID, null);
					// The line form takes the untransposed loadings, as plot6111 does in the
					// overview.
					plot611.SetMatrixPCALeverage(loadings);
					plot611.SetOptimalPC(optimalPC);
					plot611.SetSelectionType(SelectionType.Column);
					plot611.AllowNavigation(true);
					plot611.DisableCreateRange();
					plot611.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot611.SetVariableOutliers(varOutlierList);
					AddResultContextMenu(plot611);
					variableLinker.AddControl(plot611);
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot611);
				}
			}
			else if(subOption == 2)
			{
				if(loadingsT != null && xCorr != null)
				{
					plot621 = new CustomScatterPlot();
					plotList.Add(plot621);
					plot621.Initialize(this.app);
					plot621.SetPlotID(xPlotID, null);
					plot621.SetMatrixPCALoadings(loadingsT, xCorr, jackRotLoadings);
					plot621.SetPassifyList(passifyList, null);
					if(rotated)
					{
						plot621.SetPlotTitle("Rotated X-loadings");
					}else
					{
						plot621.SetPlotTitle("Loadings");
					}
					AllowCreateColumnRange(plot621);
					plot621.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot621.SetVariableOutliers(varOutlierList);
					AddResultContextMenu(plot621);
					variableLinker.AddControl(plot621);
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot621);
				}
			}
			else if(subOption == 3)
			{
				if(loadingsT != null)
				{
					plot631 = new Flex3dScatterPlot();
					plotList.Add(plot631);
					plot631.Initialize(this.app);
					// The 3D loadings get the transposed view, unlike the 3D scores, which get the
					// raw matrix.
					plot631.SetMatrix(loadingsT);
					if(rotated)
					{
						plot631.SetPlotTitle("Rotated X-loadings");
					}else
					{
						plot631.SetPlotTitle("Loadings");
					}
					plot631.SetOptimalPC(optimalPC);
					plot631.DisableCreateRange();
					plot631.SetHelpLocation("Principal Components Analysis", "plots.htm");
					AddResultContextMenu(plot631);
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot631);
				}	
			}
			else if(subOption == 4)
			{
				IWorkspace ws = app.GetWorkspace();
				ws.SetTabLayout(tabIndex, TabLayout.OneByTwoVertical);
				ws.SetTabOrientation(tabIndex, TabOrientation.Vertical);
				// The two-pane and four-pane loadings views need both the transposed loadings and
				// the correlation view.
				if(loadingsT != null && xCorr != null)
				{
					if(plot641 == null)
					{
						plot641 = new CustomScatterPlot();
						plotList.Add(plot641);
						plot641.Initialize(this.app);
						plot641.SetPlotID(xPlotID, null);
						plot641.SetMatrixPCALoadings(loadingsT, xCorr, jackRotLoadings);
						plot641.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot641.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot641.SetPlotTitle("Loadings");
						}
						AllowCreateColumnRange(plot641);
						plot641.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot641.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot641);
						variableLinker.AddControl(plot641);
					}
					
					if(plot642 == null)
					{
						plot642 = new CustomScatterPlot();
						plotList.Add(plot642);
						plot642.Initialize(this.app);
						plot642.SetPlotID(xPlotID, null);
						plot642.SetMatrixPCALoadings(loadingsT, xCorr, jackRotLoadings);
						plot642.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot642.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot642.SetPlotTitle("Loadings");
						}
						AllowCreateColumnRange(plot642);
						plot642.SetXAxisIndex(2);
						plot642.SetYAxisIndex(3);
						plot642.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot642.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot642);
						variableLinker.AddControl(plot642);
					}
					
					// The layout mirrors the two-pane scores view: default axes on the left, axes
					// 2 and 3 on the right.
					ws.AddControl(tabIndex, 0, plot641);
					ws.AddControl(tabIndex, 1, plot642);
				}
			}
			else if(subOption == 5)
			{
				IWorkspace ws = app.GetWorkspace();
				ws.SetTabLayout(tabIndex, TabLayout.OneByFourtVertical);
				if(loadingsT != null && xCorr != null)
				{
					if(plot651 == null)
					{
						plot651 = new CustomScatterPlot();
						plotList.Add(plot651);
						plot651.Initialize(this.app);
						plot651.SetPlotID(xPlotID, null);
						plot651.SetMatrixPCALoadings(loadingsT, xCorr, jackRotLoadings);
						plot651.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot651.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot651.SetPlotTitle("Loadings");
						}
						AllowCreateColumnRange(plot651);
						plot651.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot651.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot651);
						variableLinker.AddControl(plot651);
					}
					
					if(plot652 == null )
					{
						plot652 = new CustomScatterPlot();
						plotList.Add(plot652);
						plot652.Initialize(this.app);
						plot652.SetPlotID(xPlotID, null);
						plot652.SetMatrixPCALoadings(loadingsT, xCorr, jackRotLoadings);
						plot652.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot652.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot652.SetPlotTitle("Loadings");
						}
						plot652.SetXAxisIndex(2);
						plot652.SetYAxisIndex(3);
						
						AllowCreateColumnRange(plot652);
						plot652.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot652.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot652);
						variableLinker.AddControl(plot652);
					}
					
					if(plot653 == null)
					{
						plot653 = new CustomScatterPlot();
						plotList.Add(plot653);
						plot653.Initialize(this.app);
						plot653.SetPlotID(xPlotID, null);
						plot653.SetMatrixPCALoadings(loadingsT, xCorr, jackRotLoadings);
						plot653.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot653.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot653.SetPlotTitle("Loadings");
						}
						plot653.SetXAxisIndex(4);
						plot653.SetYAxisIndex(5);
						AllowCreateColumnRange(plot653);
						plot653.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot653.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot653);
						variableLinker.AddControl(plot653);
					}
					
					if(plot654 == null)
					{
						plot654 = new CustomScatterPlot();
						plotList.Add(plot654);
						plot654.Initialize(this.app);
						plot654.SetPlotID(xPlotID, null);
						plot654.SetMatrixPCALoadings(loadingsT, xCorr, jackRotLoadings);
						plot654.SetPassifyList(passifyList, null);
						if(rotated)
						{
							plot654.SetPlotTitle("Rotated X-loadings");
						}else
						{
							plot654.SetPlotTitle("Loadings");
						}
						plot654.SetXAxisIndex(6);
						plot654.SetYAxisIndex(7);
						
						AllowCreateColumnRange(plot654);
						plot654.SetHelpLocation("Principal Components Analysis", "plots.htm");
						plot654.SetVariableOutliers(varOutlierList);
						AddResultContextMenu(plot654);
						variableLinker.AddControl(plot654);
					}
					
					// The slots follow the axis pairs in order: default, then 2/3, 4/5 and 6/7.
					ws.AddControl(tabIndex, 0, plot651);
					ws.AddControl(tabIndex, 1, plot652);
					ws.AddControl(tabIndex, 2, plot653);
					ws.AddControl(tabIndex, 3, plot654);
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Sub-option 1 draws leverage as a line over samples, and sub-option 2 as a surface of the
		/// raw matrix. Both build a new plot on each call and return true even when
		/// "sampleleverage" is missing.
		/// </summary>
		private bool Leverage(int subOption)
		{
			if(subOption == 1)
			{
				IMatrix leverage = result.GetMatrix("sampleleverage");
				if(leverage != null)
				{
					plot811 = new CustomLinePlot();
					plotList.Add(plot811);
					plot811.Initialize(this.app);
					plot811.SetPlotTitle("Leverage");
					plot811.SetXAxisText("Samples");
					plot811.SetYAxisText("Leverage");
					plot811.SetScoresMatrix(result.GetMatrix("scores"));
					// The line plot gets the leverage viewed transposed, as the scores line does.
					plot811.SetMatrixPCALeverage(new MatrixTransWrapper(leverage));
					plot811.SetSelectionType(SelectionType.Column);
					plot811.SetOptimalPC(optimalPC);
					plot811.AllowNavigation(true);
					plot811.DisableCreateRange();
					plot811.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot811.SetSampleOutliers(samOutlierList);
					plot811.MoveToOptimalPC();
					AddResultContextMenu(plot811);
					sampleLinker.AddControl(plot811);
				}
				
				if(plot811 != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot811);
				}
			}
			else if(subOption == 2)
			{
				IMatrix leverage = result.GetMatrix("sampleleverage");
				if(leverage != null)
				{
					plot812 = new FlexSurfacePlot();
					plotList.Add(plot812);
					plot812.Initialize(this.app);
					// The surface plot takes the raw leverage matrix and is added to no linker.
					plot812.SetMatrix(leverage);
					plot812.SetPlotTitle("Leverage");
					plot812.SetOptimalPC(optimalPC);
					plot812.DisableCreateRange();
					plot812.SetMatrixPlotType();
					plot812.SetHelpLocation("Principal Components Analysis", "plots.htm");
					AddResultContextMenu(plot812);
				}
				
				if(plot812 != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot812);
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Same pattern as Leverage, with the line form also drawing the "hotellingt2lim" limit.
		/// The menu offers it only for models that are not rotated.
		/// </summary>
		private bool HotellingT2(int subOption)
		{
			if(subOption == 1)
			{
				IMatrix hotT2 = result.GetMatrix("hotellingt2");
				IMatrix hotT2Lim = result.GetMatrix("hotellingt2lim");
				if(hotT2 != null && hotT2Lim != null)
				{
					plot821 = new CustomLinePlot();
					plotList.Add(plot821);
					plot821.Initialize(this.app);
					plot821.SetScoresMatrix(result.GetMatrix("scores"));
					// The T² values are viewed transposed, and the limit is passed unchanged.
					plot821.SetMatrixPCAHotellingT2(new MatrixTransWrapper(hotT2), hotT2Lim);
					plot821.SetSelectionType(SelectionType.Column);
					plot821.SetPlotTitle("Hotelling T² Statistics");
					plot821.SetOptimalPC(optimalPC);
					plot821.DisableCreateRange();
					plot821.SetXAxisText("Samples");
					plot821.SetYAxisText("Hotelling T² Statistics");
					plot821.SetHelpLocation("Principal Components Analysis", "plots.htm");
					plot821.SetSampleOutliers(samOutlierList);
					plot821.MoveToOptimalPC();
					AddResultContextMenu(plot821);
					sampleLinker.AddControl(plot821);
				}
				
				if(plot821 != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot821);
				}
				
			}
			else if(subOption == 2)
			{
				IMatrix hotT2 = result.GetMatrix("hotellingt2");
				if(hotT2 != null)
				{
					plot822 = new FlexSurfacePlot();
					plotList.Add(plot822);
					plot822.Initialize(this.app);
					plot822.SetMatrix(hotT2);
					plot822.SetPlotTitle("Hotelling T² Statistics");
					plot822.SetOptimalPC(optimalPC);
					plot822.DisableCreateRange();
					plot822.SetMatrixPlotType();
					plot822.SetHelpLocation("Principal Components Analysis", "plots.htm");
					AddResultContextMenu(plot822);
				}
				
				if(plot822 != null)
				{
					app.GetWorkspace().SetCurrentTab(tabObj);
					app.GetWorkspace().ReplaceActiveControl(plot822);
				}
			}
			
			return true;
		}

		#endregion
		#region Contextmenu methods

		/// <summary>
		/// Two inserts at index 0 leave the PCA submenu first and a separator after it, ahead of
		/// the plot's own items.
		/// </summary>
		private void AddResultContextMenu(ChartBase plot)
		{
			// A plot without a context menu gets no PCA submenu, and nothing else changes.
			ContextMenuStrip menu = plot.GetContextMenu();
			
			if(menu != null)
			{
				menu.Items.Insert(0, new ToolStripSeparator());
				
				ToolStripMenuItem topMenu = new ToolStripMenuItem("PCA");
				// Each plot gets its own copy of the menu tree, and all of its handlers call back
				// into this viewer.
				CreateResultMenu(topMenu);
				
				// insert new menu
				menu.Items.Insert(0, topMenu);
			}
		}

		/// <summary>
		/// The same menu tree serves the application plot menu and every plot context menu.
		/// Handlers map to SetActiveView (option, sub-option).
		/// </summary>
		private void CreateResultMenu(ToolStripMenuItem topMenu)
		{
			if(rotated)
			{
				topMenu.DropDownItems.Add(new ToolStripMenuItem("Rotated PCA Overview", null, new EventHandler(Overview_OnClick)));
			}else
			{
				topMenu.DropDownItems.Add(new ToolStripMenuItem("PCA Overview", null, new EventHandler(Overview_OnClick)));
			}
			
			// The label differs from the GetViewerOptions label ("Explained Variance"), but both
			// lead to option 2.
			topMenu.DropDownItems.Add(new ToolStripMenuItem("Variances and RMSEP", null, new EventHandler(VariancesAndRMSEP_OnClick)));
			topMenu.DropDownItems.Add(new ToolStripMenuItem("Sample Outliers", null, new EventHandler(SampleOutliers_OnClick)));
			
			ToolStripMenuItem LoadingsAndScores = new ToolStripMenuItem("Scores and Loadings");
			LoadingsAndScores.DropDownItems.Add(new ToolStripMenuItem("Two plots", null, new EventHandler(SnLTwoPlot_OnClick)));
			LoadingsAndScores.DropDownItems.Add(new ToolStripMenuItem("Four plots", null, new EventHandler(SnLFourPlot_OnClick)));
			LoadingsAndScores.DropDownItems.Add(new ToolStripMenuItem("Bi-plot", null, new EventHandler(SnLBiPlot_OnClick)));
			topMenu.DropDownItems.Add(LoadingsAndScores);
			
			// The separator divides the summary views from the per-matrix submenus.
			topMenu.DropDownItems.Add(new ToolStripSeparator());
			
			ToolStripMenuItem scores = new ToolStripMenuItem("Scores");
			if(rotated)
			{
				scores.Text = "Rotated Scores";
			}
			scores.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(ScoresLine_OnClick)));
			scores.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, new EventHandler(Scores2DScatter_OnClick)));
			ToolStripMenuItem tmpscores = new ToolStripMenuItem("3D Scatter", null, new EventHandler(Scores3DScatter_OnClick));
			// 3D scatter is disabled for rotated models.
			if(rotated)
			{
				// Only the menu entry is disabled. SetActiveView(5, 3) still builds the 3D plot
				// when called directly.
				tmpscores.Enabled = false;
			}
			scores.DropDownItems.Add(tmpscores);
			scores.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, new EventHandler(Scores22DScatter_OnClick)));
			scores.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, new EventHandler(Scores42DScatter_OnClick)));
			topMenu.DropDownItems.Add(scores);
			
			ToolStripMenuItem loadings = new ToolStripMenuItem("Loadings");
			if(rotated)
			{
				loadings.Text = "Rotated Loadings";
			}
			loadings.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LoadingsLine_OnClick)));
			loadings.DropDownItems.Add(new ToolStripMenuItem("2D Scatter", null, new EventHandler(Loadings2DScatter_OnClick)));
			ToolStripMenuItem tmploadings = new ToolStripMenuItem("3D Scatter", null, new EventHandler(Loadings3DScatter_OnClick));
			if(rotated)
			{
				tmploadings.Enabled = false;
			}
			loadings.DropDownItems.Add(tmploadings);
			loadings.DropDownItems.Add(new ToolStripMenuItem("2 x 2D Scatter", null, new EventHandler(Loadings22DScatter_OnClick)));
			loadings.DropDownItems.Add(new ToolStripMenuItem("4 x 2D Scatter", null, new EventHandler(Loadings42DScatter_OnClick)));
			topMenu.DropDownItems.Add(loadings);
			
			ToolStripMenuItem residuals = new ToolStripMenuItem("Residuals");
			// The other five residual entries are always present. When unsFile is true the menu
			// starts at Influence Plot, which matches the default sub-option 2 that
			// SetActiveView(int) picks.
			if(!unsFile)
				residuals.DropDownItems.Add(new ToolStripMenuItem("Residuals and Influence (with Q-Residuals)", null, new EventHandler(ResidualsAndInfluence_OnClick)));
			residuals.DropDownItems.Add(new ToolStripMenuItem("Influence Plot", null, new EventHandler(Influence_OnClick)));
			residuals.DropDownItems.Add(new ToolStripMenuItem("Variance per Sample", null, new EventHandler(VariancePerSample_OnClick)));
			residuals.DropDownItems.Add(new ToolStripMenuItem("Variable Residuals", null, new EventHandler(VariableResiduals_OnClick)));
			residuals.DropDownItems.Add(new ToolStripMenuItem("Sample Residuals", null, new EventHandler(SampleResiduals_OnClick)));
			residuals.DropDownItems.Add(new ToolStripMenuItem("Sample and Variable Residuals", null, new EventHandler(SampAndVarResiduals_OnClick)));
			topMenu.DropDownItems.Add(residuals);
			
			ToolStripMenuItem leveragePluss = new ToolStripMenuItem("Leverage/Hotelling T²");
			if(rotated)
			{
				// For rotated models the top item is titled just "Leverage" and holds the Line and
				// Matrix entries itself.
				leveragePluss.Text = "Leverage";
			}
			// Both submenus are built in every case but are attached only when the model is not
			// rotated.
			ToolStripMenuItem leverageMenu = new ToolStripMenuItem("Leverage");
			ToolStripMenuItem hotT2Menu = new ToolStripMenuItem("Hotelling T²");
			// Rotated models get the Leverage entries directly under the top item and no Hotelling
			// T² entries, which matches GetViewerOptions.
			if(rotated)
			{
				leveragePluss.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LevLine_OnClick)));
				leveragePluss.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(LevMatrix_OnClick)));
			}else
			{
				leverageMenu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(LevLine_OnClick)));
				leverageMenu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(LevMatrix_OnClick)));
			}
			if(!rotated)
			{
				hotT2Menu.DropDownItems.Add(new ToolStripMenuItem("Line", null, new EventHandler(HotT2Line_OnClick)));
				hotT2Menu.DropDownItems.Add(new ToolStripMenuItem("Matrix", null, new EventHandler(HotT2Matrix_OnClick)));
			}
			if(!rotated)
			{
				leveragePluss.DropDownItems.Add(leverageMenu);
				leveragePluss.DropDownItems.Add(hotT2Menu);
			}
			topMenu.DropDownItems.Add(leveragePluss);
		}
		// methods for handling selections from the menus
		private void Overview_OnClick(object sender, EventArgs e)
		{
			// Uses the single-argument form, so the default sub-option applies.
			this.SetActiveView(1);
		}
		
		private void VariancesAndRMSEP_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(2);
		}
		
		private void SampleOutliers_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(3);
		}
		
		private void SnLTwoPlot_OnClick(object sender, EventArgs e)
		{
			// Menu handlers pass explicit sub-options that follow the order of their entries in
			// CreateResultMenu.
			this.SetActiveView(4, 1);
		}
		
		private void SnLFourPlot_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(4, 2);
		}
		
		private void SnLBiPlot_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(4, 3);
		}
		
		private void ScoresLine_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(5, 1);
		}
		
		private void Scores2DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(5, 2);
		}
		
		private void Scores3DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(5, 3);
		}
		
		private void Scores22DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(5, 4);
		}
		
		private void Scores42DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(5, 5);
		}
		
		private void LoadingsLine_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(6, 1);
		}
		
		private void Loadings2DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(6, 2);
		}
		
		private void Loadings3DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(6, 3);
		}
		
		private void Loadings22DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(6, 4);
		}
		
		private void Loadings42DScatter_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(6, 5);
		}
		
		private void ResidualsAndInfluence_OnClick(object sender, EventArgs e)
		{
			// The residual sub-option numbers follow the full residual menu, so they stay the same
			// whether or not the Q-residual entry is shown.
			this.SetActiveView(7, 1);
		}
		
		private void Influence_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(7, 2);
		}
		
		private void VariancePerSample_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(7, 3);
		}
		
		private void VariableResiduals_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(7, 4);
		}
		
		private void SampleResiduals_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(7, 5);
		}
		
		private void SampAndVarResiduals_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(7, 6);
		}
		
		private void LevLine_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(8, 1);
		}
		
		private void LevMatrix_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(8, 2);
		}
		
		private void HotT2Line_OnClick(object sender, EventArgs e)
		{
			// Reachable only from the menu of an unrotated model, since the Hotelling T² entries
			// are not attached otherwise.
			this.SetActiveView(9, 1);
		}
		
		private void HotT2Matrix_OnClick(object sender, EventArgs e)
		{
			this.SetActiveView(9, 2);
		}		
		
		#endregion

		#region IPlugin Member Methods
		public string GetShortName()
		{
			// Same string as GetName.
			return "PCAViewer";
		}
		
		public string GetDescription()
		{
			return "Viewer to show PCA models";
		}
		
		public string GetMenuText()
		{
			// Returns null, as GetHintText does.
			return null;
		}
		
		public string GetHintText()
		{
			return null;
		}
		
		/// <summary>
		/// Must precede SetResult, because SetResult fetches the plot linkers from app. The menu
		/// and view code use it as well.
		/// </summary>
		public bool Initialize(IApplication app)
		{
			this.app = app;
			return true;
		}
		
		/// <summary>
		/// Clears the application and result first, then terminates every plot that was registered
		/// in plotList.
		/// </summary>
		public void Terminate()
		{
			// With app cleared, AddMenu does nothing and RemoveMenu returns early, so any menu
			// swap still in place stays as it is.
			this.app = null;
			this.result = null;
			
			// Plots from the four-plot residual view are in the list only if they were placed in a
			// slot.
			for(int i = 0;i<plotList.Count;i++)
			{
				plotList[i].Terminate();
			}
			
			// Cleared so that a second Terminate call finds nothing to terminate.
			plotList.Clear();
		}
		
		public string GetVersion()
		{
			return "1.0";
		}
		public Image GetIcon()
		{
			return null;
		}
		public bool Activate(Dictionary<string, string> parameter)
		{
			// Accepts any parameters and reports success without doing anything.
			return true;
		}
		
		public void Refresh()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		
		/// <summary>
		/// Slot 0 takes the selection of the first non-null sample plot and slot 1 that of the
		/// first non-null variable plot. Slot 2 is always empty.
		/// </summary>
		public List<int>[] GetMarkedList()
		{
			// Three fresh empty lists, so the caller never receives a null slot, even before
			// SetResult.
			List<int>[] markList = new List<int>[3];
			markList[0] = new List<int>();
			markList[1] = new List<int>();
			markList[2] = new List<int>();
			
			// Both linkers are null until SetResult has accepted a result, and the lists then stay
			// empty.
			if(sampleLinker != null)
			{
				int count = sampleLinker.GetPlotCount();
				
				if(count > 0)
				{
					for(int i = 0;i < count;i++)
					{
						// Only the first non-null plot is read, and the loop stops there.
						IMatrixViewer viewer = sampleLinker.GetPlotControl(i);
						
						if(viewer != null)
						{
							// The first list from the plot's GetSelection replaces the empty list
							// in slot 0.
							markList[0] = viewer.GetSelection()[0];
							break;
						}
					}
				}
			}
			
			if(variableLinker != null)
			{
				int count = variableLinker.GetPlotCount();
				
				if(count > 0)
				{
					for(int i = 0;i < count;i++)
					{
						IMatrixViewer viewer = variableLinker.GetPlotControl(i);
						
						if(viewer != null)
						{
							// Read the same way as the sample side: the first list from the first
							// non-null variable plot.
							markList[1] = viewer.GetSelection()[0];
							break;
						}
					}
				}
			}
			
			return markList;
		}
		#endregion
	}
}
