using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Raised with the tab's node association when a tab is closed.
    /// </summary>
    public delegate void TabCloseHandler(TabNodeAssociation node);

    /// <summary>
    /// The value of each layout equals the number of panels it shows. Four is 4 panels, and 3 is
    /// not a valid layout.
    /// </summary>
    public enum TabLayout
    {
        None = 0, One = 1, Two = 2, Four = 4,
        Single = One, Dual = Two, Quad = Four,
        // the names the result viewers use, by the number of panels they fill
        SINGLE = One, ONE_PLOT = One, OneByOne = One, FULLSIZE = One,
        TwoByOne = Two, TWO_BY_ONE = Two, TWO_COLUMNS = Two, TwoViewer = Two, Horizontal2 = Two, OneByTwoVertical = Two,
        TableLayoutTwoVertical = Two, PLOT_AND_GRID = Two, SHOW_1_3 = Two, SingleFull = Two,
        TwoByTwo = Four, SHOW_2_2 = Four, THREE_BY_ONE = Four, OneByFour = Four, OneByFourtVertical = Four, FourViewer = Four,
        LAYOUT4 = Four, LayoutSquare = Four, PlotMatrix = Four, CustomRows2Cols2 = Four, TableLayoutFourGrid = Four
    }

    /// <summary>
    /// Direction in which the panels of a tab are split.
    /// </summary>
    public enum TabOrientation
    {
        None = 0, Horizontal = 1, Vertical = 2,
        HORIZONTAL = Horizontal, Left = Horizontal, TWO_BY_ONE = Horizontal, VERTICAL = Vertical, VerticalOrientation = Vertical
    }

    /// <summary>
    /// The tabbed work area. Each tab holds up to four panels and is linked to a project node
    /// through a TabNodeAssociation.
    /// </summary>
    public interface IWorkspace
    {
        /// <summary>
        /// Raised when a tab is closed, carrying that tab's node association.
        /// </summary>
        event TabCloseHandler TabClose;

        /// <summary>
        /// Sets the back ground image of the current tab "page"
        /// </summary>
        void SetBackgroundImage();

        /// <summary>
        /// Returns which panel is active on the tab at tabIndex.
        /// </summary>
        Int32 GetActivePanelIndexOf(Int32 tabIndex);

        Int32 GetActivePanelIndex();

        /// <summary>
        /// Returns the control shown in one panel of one tab.
        /// </summary>
        Control GetControl(Int32 tabIndex, Int32 panelIndex);

        Control[] GetAllControls(Int32 tabIndex);

        void UpdateActiveControl();

        /// <summary>
        /// Removes a docking tab page by the page object instead of by index.
        /// </summary>
        void RemoveTab(C1.Win.C1Command.C1DockingTabPage page);//remove tab

        int GetActiveTabIndex();


        /// <summary>
        /// Get active control of the TabControl[currentIndex]
        /// </summary>
        /// <param name="tc"></param>
        /// <returns></returns>
        Control GetActiveControl();

        /// <summary>
        /// Puts another control in place of the one that is currently active.
        /// </summary>
        void ReplaceActiveControl(Control control);

        TabLayout GetActiveTabLayout();

        TabLayout GetTabLayout(Int32 tabIndex);

        void SetTabLayout(Int32 tabIndex, TabLayout layout);

        TabOrientation GetTabOrientation(Int32 tabIndex);

        void SetTabOrientation(Int32 tabIndex, TabOrientation tabOrientation);

        /// <summary>
        /// Makes the tab given by the tab object the current tab.
        /// </summary>
        void SetCurrentTab(Object tabObj);

        Int32 GetTabIndex(Object tabObj);

        /// <summary>
        /// Returns the node association of the tab at this index.
        /// </summary>
        TabNodeAssociation GetTabAssociation(Int32 index);

        /// <summary>
        /// Selects, in the navigator, the node that belongs to the active tab.
        /// </summary>
        void SelectAssociatedNode();

        /// <summary>
        /// Adds new tab on the workspace
        /// </summary>
        /// <param name="tabName"></param>
        /// <returns></returns>
        TabNodeAssociation AddTab(String tabName, TabNodeAssociation tnItem);

        /// <summary>
        /// Adds an empty tab with the given name.
        /// </summary>
        void AddTab(String tabName);

        /// <summary>
        /// Creates a new tab and adds the IMatrixViewer to the first viewer position. If user wants
        /// to set them as other viewer position, use "AddControl()" function after "AddTab()".
        /// If "isEditor" is true, the control is intiailized as editor.
        /// </summary>
        /// <param name="tabName"></param>
        void AddTab(String tabName, Control control, TabNodeAssociation node);

        /// <summary>
        /// Creates a new tab and adds the IMatrixViewer to the first viewer position. If user wants
        /// to set them as other viewer position, use "AddControl()" function after "AddTab()".
        /// If "isEditor" is true, the control is intiailized as editor.
        /// </summary>
        /// <param name="tabName"></param>
        void AddTab(String tabName, TabOrientation orientation, Control control0, 
            Control control1);

        /// <summary>
        /// Four-panel form of AddTab, matching TabLayout.Four.
        /// </summary>
        void AddTab(String tabName, Control control0, Control control1, 
            Control control2, Control control3);

        /// <summary>
        /// Sets view type for this tab index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="tabLayout"></param>
        /// <param name="tabOrientation"></param>
        void SetTabView(Int32 index, TabLayout tabLayout, TabOrientation tabOrientation);

        /// <summary>
        /// Inserts a tab at the given position, moving later tabs along.
        /// </summary>
        void InsertTab(Int32 index, String TabName);

        /// <summary>
        /// Get tab count
        /// </summary>
        /// <returns></returns>
        Int32 GetTabCount();

        /// <summary>
        /// Refresh the matrix editor for the given matrix.
        /// </summary>
        /// <param name="matrix"></param>
        void Refresh(IMatrix matrix);

        /// <summary>
        /// Refresh the result viewer.
        /// </summary>
        /// <param name="result"></param>
        void Refresh(IResult result);

        /// <summary>
        /// Refresh the associated tab for the given matrix range
        /// </summary>
        /// <param name="range"></param>
        void Refresh(MatrixRange range);

        /// <summary>
        /// Refresh driven by key/value hints, the same form IPlugin.Refresh takes.
        /// </summary>
        void Refresh(Dictionary<String, String> type);

        /// <summary>
        /// Remove matrix editor associated with the given matrix.
        /// </summary>
        /// <param name="matrix"></param>
        void Remove(IMatrix matrix);

        /// <summary>
        /// Removes result viewer associated with the given result
        /// </summary>
        /// <param name="result"></param>
        void Remove(IResult result);

        /// <summary>
        /// Closes every tab in the workspace.
        /// </summary>
        void RemoveAllTabs();

        /// <summary>
        /// Remove or close given tab
        /// </summary>
        /// <param name="index"></param>
        void RemoveTab(int index);

        /// <summary>
        /// Makes the tab at this index the current tab.
        /// </summary>
        void SetCurrentTab(Int32 index);

        /// <summary>
        /// Puts a control into the given panel of the given tab.
        /// </summary>
        void AddControl(Int32 TabIndex, Int32 PanelIndex, Control control);

        Int32 GetTabIndex(IMatrix matrix);

        /// <summary>
        /// option selects which view of the result to look for.
        /// </summary>
        Int32 GetTabIndex(IResult result, Int32 option);

        Int32 GetTabIndex(TreeNode node);

        /// <summary>
        /// Saves the workspace layout as XML under the given path.
        /// </summary>
        void SaveXML(String path);
    }
}
