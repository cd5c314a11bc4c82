// Stand-in for the commercial ComponentOne C1.Win.C1Command docking tab (not available here).
// A plain WinForms TabControl/TabPage with only the members the program calls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    public enum VisualStyle { Custom, System, Office2007Silver }
    public enum TabStyleEnum { Classic }

    public class C1DockingTabPage : TabPage
    {
        public Image Image { get; set; }
        /// <summary>
        /// TabVisible and Image are only stored in this stub, so a page whose TabVisible is false
        /// still shows its tab and no image is drawn, whereas the real docking tab page hides the
        /// tab and shows the image.
        /// </summary>
        public bool TabVisible { get; set; } = true;
        public Rectangle TabBounds
        {
            get
            {
                TabControl tc = Parent as TabControl;
                int i = tc == null ? -1 : tc.TabPages.IndexOf(this);
                return i < 0 ? Rectangle.Empty : tc.GetTabRect(i);
            }
        }
    }

    public class C1DockingTabPageCollection : IEnumerable
    {
        private readonly TabControl.TabPageCollection pages;
        internal C1DockingTabPageCollection(TabControl.TabPageCollection pages) { this.pages = pages; }
        public C1DockingTabPage this[int index] { get { return (C1DockingTabPage)pages[index]; } }
        public int Count { get { return pages.Count; } }
        public void Add(C1DockingTabPage page) { pages.Add(page); }
        public bool Contains(C1DockingTabPage page) { return pages.Contains(page); }
        public int IndexOf(C1DockingTabPage page) { return pages.IndexOf(page); }
        public void Remove(C1DockingTabPage page) { pages.Remove(page); }
        public void Insert(int index, C1DockingTabPage page) { pages.Insert(index, page); }
        public void Clear() { pages.Clear(); }
        public void RemoveAt(int index) { pages.RemoveAt(index); }
        public IEnumerator GetEnumerator() { return pages.GetEnumerator(); }
    }

    public class TabPageEventArgs : EventArgs
    {
        public TabPageEventArgs(C1DockingTabPage page) { TabPage = page; }
        public C1DockingTabPage TabPage { get; private set; }
    }

    public class TabPageCancelEventArgs : CancelEventArgs
    {
        public TabPageCancelEventArgs(C1DockingTabPage page) { TabPage = page; }
        public C1DockingTabPage TabPage { get; private set; }
    }

    public delegate void TabPageEventHandler(object sender, TabPageEventArgs e);
    public delegate void TabPageCancelEventHandler(object sender, TabPageCancelEventArgs e);

    public class C1DockingTab : TabControl, ISupportInitialize
    {
        public C1DockingTab() { TabPages = new C1DockingTabPageCollection(base.TabPages); }
        public new C1DockingTabPageCollection TabPages { get; private set; }
        public new C1DockingTabPage SelectedTab
        {
            get { return (C1DockingTabPage)base.SelectedTab; }
            set { base.SelectedTab = value; }
        }
        public int TabCount { get { return base.TabPages.Count; } }
        /// <summary>
        /// These settings are only stored and nothing in this stub reads them, so CanCloseTabs adds
        /// no close button and CanMoveTabs allows no tab dragging as on the real docking tab;
        /// HotTrack hides the TabControl property, so setting it leaves the base tab highlighting
        /// unchanged.
        /// </summary>
        public bool CanCloseTabs { get; set; }
        public bool CanMoveTabs { get; set; }
        public new bool HotTrack { get; set; }
        public bool ShowTabList { get; set; }
        public bool SelectedTabBold { get; set; }
        public int TabsSpacing { get; set; }
        public int TabAreaSpacing { get; set; }
        public int Indent { get; set; }
        public TabStyleEnum TabStyle { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public VisualStyle VisualStyleBase { get; set; }
        public event TabPageCancelEventHandler TabPageClosing;
        public event TabPageEventHandler TabPageClosed;

        /// <summary>Closes a page as the close button of the docking tab does: Closing may cancel, then Closed.</summary>
        public void CloseTab(C1DockingTabPage page)
        {
            TabPageCancelEventArgs e = new TabPageCancelEventArgs(page);
            if (TabPageClosing != null) TabPageClosing(this, e);
            if (e.Cancel) return;
            base.TabPages.Remove(page);
            if (TabPageClosed != null) TabPageClosed(this, new TabPageEventArgs(page));
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class C1CommandHolder : Component, ISupportInitialize
    {
        public Form Owner { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
