/*
 * Hosts a docking tab control as a workspace of viewer pages, each holding a MultiPaneContainer
 * with one, two or four panes. The AddTab overloads build the pages. Pages opened for project
 * items carry a TabNodeAssociation in their Tag, which links the page to a project-navigator node
 * and to a viewer reference. Selecting a tab updates currentPage, which the focus handlers and
 * most active-view queries read, and also syncs the navigator. Pages can be popped out into
 * floating forms tracked in popOutList and are moved back when those forms close. When no tab is
 * left, a stretched wallpaper is drawn and the toolbars are removed, and any selection change or
 * close sets the modified flag that SaveXML checks.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using C1.Win.C1Command;
using System.Linq;

using ELROTIA.Interfaces;
using System.Drawing.Imaging;
using Oblevex.Properties;

namespace ELROTIA.Components
{
	/// <exclude/>
	internal class Workspace : Control, IWorkspace
	{
        //FIELDS: ------------------------------------------------------

        private TabCloseHandler tabCloseHandlers;
        /// <summary>
        /// The docking tab control that owns every docked page; it is public and is the only child
        /// added to this control.
        /// </summary>
        public C1DockingTab tabControl;
        /// <summary>
        /// The page last reported by SelectedIndexChanged; it is assigned nowhere else, so it can
        /// still point at a page that has since been removed or popped out.
        /// </summary>
        private C1DockingTabPage currentPage;
        private ContextMenuStrip tabPageContextMenu;
        /// <summary>
        /// Raised by selection changes and tab closes, cleared by SaveXML; SaveXML writes nothing
        /// while it is false.
        /// </summary>
        private bool isModified;
        /// <summary>
        /// Floating forms created by PopOut_Click; each one's first control is a C1DockingTab
        /// holding a single popped-out page, which FindPopOutForm relies on.
        /// </summary>
        List<Form> popOutList = new List<Form>();
        //EVENTS: ------------------------------------------------------


        public event TabCloseHandler TabClose
        {
            // Synchronized accessors lock on this instance, so concurrent subscribe and
            // unsubscribe calls cannot lose a handler from the multicast delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { tabCloseHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { tabCloseHandlers -= value; }
        }

        //CONSTRUCTOR(S): ----------------------------------------------

        public Workspace()
		{
            #region tabcontrol
            // Tabs are movable and closable, sit at the bottom and fill the workspace; the list
            // button and tooltips are on because long names are cut to 15 characters.
            tabControl = new C1DockingTab();
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.CanMoveTabs = true;
            tabControl.CanCloseTabs = true;
            tabControl.Alignment = TabAlignment.Bottom;
            tabControl.Dock = DockStyle.Fill;
            tabControl.HotTrack = true;
            tabControl.ShowTabList = true;
            tabControl.SelectedTabBold = true;
            tabControl.ShowToolTips = true;
            tabControl.TabIndex = 0;
            tabControl.TabsSpacing = 0;
            tabControl.TabAreaSpacing = 2;
            tabControl.Indent = 0;

            // The custom visual style is based on Office 2007 Silver, so colours not set here come
            // from that base.
            tabControl.TabStyle = default(TabStyleEnum);
            tabControl.VisualStyle = C1.Win.C1Command.VisualStyle.Custom;
            tabControl.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2007Silver;
            // Closing fires TabPageClosing before TabPageClosed; both handlers call RemoveImage,
            // and the closed handler also marks the workspace modified.
            tabControl.TabPageClosed += new C1.Win.C1Command.TabPageEventHandler(tabControl_TabPageClosed);
            tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
            tabControl.VisibleChanged += new EventHandler(tabControl_VisibleChanged);
            // Add an event handler to handle context menu events
            tabControl.TabPageClosing += new TabPageCancelEventHandler(this.tabControl_TabPageClosing);
            tabControl.MouseDown += new MouseEventHandler(this.tabControl_MouseDown);
            tabControl.KeyDown += new KeyEventHandler(this.tabControl_KeyDown);
            tabControl.MouseUp += new MouseEventHandler(tabControl_MouseUp);

            // The tab control must be a child before any page is added, because AddControl reads
            // tabControl.Parent.Parent.
            Controls.Add(tabControl);
            #endregion
            #region context menu
            // The four items act on the selected tab; tabControl_MouseDown selects the tab under
            // the right-click before showing this menu.
            this.tabPageContextMenu = new ContextMenuStrip();
            this.tabPageContextMenu.Items.Add("&Close", null, new EventHandler(this.closeTab_Click));
            this.tabPageContextMenu.Items.Add("Cl&ose other tabs", null, new EventHandler(this.CloseOther_Click));
            this.tabPageContextMenu.Items.Add("C&lose all", null, new EventHandler(this.CloseAll_Click));
            this.tabPageContextMenu.Items.Add("Pop out", null, new EventHandler(this.PopOut_Click));
            #endregion
        }
        private void tabControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.F11)
            {
                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
		        }
            }
        }
        /// <summary>
        /// Looks for a plugin three levels deep (page, then container, then its inner controls) and
        /// terminates it if it is a grid editor or grid viewer. A page without that nesting makes
        /// an indexer throw, and the empty catch absorbs that so the cleanup below still runs.
        /// </summary>
        private void tabControl_TabPageClosed(object sender, TabPageEventArgs e)
        {
            try
            {
                IPlugin p = e.TabPage.Controls[0].Controls[0].Controls[0] as IPlugin;
                if (p != null)
                {
                    if (p.GetShortName() == "GridEditor" || p.GetShortName() == "GridViewer")
                        p.Terminate();
                }
            }
            catch
            {
            }
            // Forces a collection after the page's controls are released; then, if this was the
            // last tab, the wallpaper is drawn and the workspace is flagged as changed.
            GC.Collect();

            RemoveImage(false);
            isModified = true;
        }
        /// <summary>
        /// Scales the whole source image into a new bitmap of exactly imgSize using bicubic
        /// sampling, without keeping the aspect ratio; for example, a 1600x900 image drawn into
        /// 800x600 is squeezed horizontally. The Graphics object is disposed and the new bitmap is
        /// returned for the caller to own.
        /// </summary>
        private Image GetResizedImage(Image img, Size imgSize)
        {
            var w = img.Width;
            var h = img.Height;
            var wd = imgSize.Width;
            var hd = imgSize.Height;


            // GDI+ cannot create a bitmap with a zero width or height, which is why RemoveImage
            // checks the size before calling this.
            Bitmap true_dest_image = new Bitmap(wd, hd);
            Graphics g = Graphics.FromImage(true_dest_image);
            
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            
            g.DrawImage(img, 0, 0, wd, hd);

            g.Dispose();
            
            return true_dest_image;
        }
        /// <summary>
        /// Releasing the mouse on the selected tab's header gives the page's container focus, so
        /// its active pane receives input.
        /// </summary>
        private void tabControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (tabControl.SelectedTab != null)
            {
                if (tabControl.SelectedTab.TabBounds.Contains(new Point(e.X, e.Y)))
                {
                    // Uses currentPage rather than SelectedTab; the two match once
                    // SelectedIndexChanged has run for the click.
                    if (currentPage.Controls.Count > 0)
                    {
                        MultiPaneContainer container = (MultiPaneContainer)currentPage.Controls[0];
                        container.Select();
                    }
                }
            }
        }
        /// <summary>
        /// Closes the selected tab without disposing its controls, so CloseTab's plugin-termination
        /// branch runs.
        /// </summary>
        private void closeTab_Click(Object sender, EventArgs e)
        {
            C1DockingTabPage page = this.tabControl.SelectedTab;

            CloseTab(page,false);
        }
        /// <summary>
        /// Closes every page whose Visible is false, which leaves the page currently shown.
        /// </summary>
        private void CloseOther_Click(Object sender, EventArgs e)
        {
            
            // The header's "i--, i++" leaves i unchanged, so i moves forward only when a visible
            // page is kept; after a close, the next page slides into index i and is examined in
            // the next pass. For example, with pages A, B (shown) and C: A is closed, B moves to 0
            // and is kept (i becomes 1), then C at 1 is closed.
            for (int i = 0; i < this.tabControl.TabPages.Count; i--, i++)
            {
                C1DockingTabPage page = this.tabControl.TabPages[i];
                if (!page.Visible)
                {
                    CloseTab(page,false);
                }
                else
                {
                    i++;
                }
            }
            
        }
        /// <summary>
        /// Uses the same pass as CloseOther_Click to close the hidden pages, then closes the page
        /// that remains.
        /// </summary>
        private void CloseAll_Click(Object sender, EventArgs e)
        {
            for (int i = 0; i < this.tabControl.TabPages.Count; i--, i++)
            {
                C1DockingTabPage page = this.tabControl.TabPages[i];
                if (!page.Visible)
                {
                    CloseTab(page,false);
                }
                else
                {
                    i++;
                }
            }
            // Only the shown page normally survives the loop, so a count of one means it is the
            // last tab and can be closed here.
            if (this.tabControl.TabPages.Count == 1)
            {
                CloseTab(this.tabControl.TabPages[0],false);
            }
        }
        /// <summary>
        /// Moves the selected page out of the workspace into a new sizable floating form that shows
        /// it full size in its own tab strip.
        /// </summary>
        private void PopOut_Click(Object sender, EventArgs e)
        {
            Form frmPopOut = new Form();
            frmPopOut.FormBorderStyle = FormBorderStyle.Sizable;

            frmPopOut.FormClosing += new FormClosingEventHandler(frmPopOut_FormClosing);
            frmPopOut.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            frmPopOut.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            frmPopOut.ClientSize = new System.Drawing.Size(625, 435);
            frmPopOut.Name = "frmPopOut";
            frmPopOut.Text = this.tabControl.SelectedTab.Text;
            frmPopOut.MinimizeBox = false;
            frmPopOut.SizeGripStyle = SizeGripStyle.Show;
            frmPopOut.MaximizeBox = false;
            frmPopOut.ShowInTaskbar = true;

            // The tab image becomes the window icon; the cast requires the image to be a Bitmap.
            if (this.tabControl.SelectedTab.Image != null)
            {
                frmPopOut.Icon = Icon.FromHandle( ((Bitmap)this.tabControl.SelectedTab.Image).GetHicon());
            }
            
            C1DockingTab popTab = new C1DockingTab();
            popTab.Dock = System.Windows.Forms.DockStyle.Fill;
            popTab.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            // A zero item size leaves the floating form's single tab with no visible header.
            popTab.ItemSize = new System.Drawing.Size(0, 0);
            
            
            frmPopOut.Controls.Add(popTab);
            // Adding the page here takes it out of tabControl, which can change the selection and
            // raise SelectedIndexChanged there.
            popTab.TabPages.Add(this.tabControl.SelectedTab);

            // Registering the form lets SetCurrentTab and RemoveTab(page) find the page after it
            // has left the main tab control.
            popOutList.Add(frmPopOut);
            frmPopOut.Show();

            // If the popped-out page was the last one, the main area gets its wallpaper; the
            // toolbars are then removed.
            RemoveImage(false);

            this.RemoveToolbars();
        }
        /// <summary>
        /// Returns the floating form's page to the main tab control before the form finishes
        /// closing; the close is not cancelled, so the form goes away empty.
        /// </summary>
        private void frmPopOut_FormClosing(object sender, FormClosingEventArgs e)
        {
            Form frmPopOut = sender as Form;
            // Hiding first keeps the emptying form from being seen while its page is moved.
            frmPopOut.Hide();
            if (frmPopOut.Controls.Count > 0)
            {
                if ( ((C1DockingTab)frmPopOut.Controls[0]).TabPages.Count > 0)
                {
                    try
                    {
                        // A page is coming back, so any wallpaper is cleared before the insert.
                        RemoveImage(true);
                        // The page's TabIndex property is used as its target position: if it is
                        // inside the current range, the page is inserted there, otherwise it is
                        // appended; for example, TabIndex 2 with five tabs inserts it as the third
                        // tab, while with two tabs it is appended at index 2.
                        int index = ((C1DockingTab)frmPopOut.Controls[0]).TabPages[0].TabIndex;
                        if (index < this.tabControl.TabPages.Count)
                        {
                            this.tabControl.TabPages.Insert(index, ((C1DockingTab)frmPopOut.Controls[0]).TabPages[0]);
                            this.tabControl.SelectedIndex = index;
                        }
                        else
                        {
                            this.tabControl.TabPages.Add(((C1DockingTab)frmPopOut.Controls[0]).TabPages[0]);
                            this.tabControl.SelectedIndex = this.tabControl.TabPages.Count - 1;

                        }
                        // Once the page is back, the form is no longer a pop-out, so
                        // FindPopOutForm must stop returning it.
                        this.popOutList.Remove(frmPopOut);
                    }
                    catch (Exception)
                    {
                        // If the insert throws, the page is appended at the end instead and is
                        // still selected and unregistered.
                        RemoveImage(true);
                        this.tabControl.TabPages.Add(((C1DockingTab)frmPopOut.Controls[0]).TabPages[0]);
                        this.tabControl.SelectedIndex = this.tabControl.TabPages.Count - 1;
                        this.popOutList.Remove(frmPopOut);
                    }
                    
                }
            }
        }
        /// <summary>
        /// Detaches a page and removes it from the main tab control. For pages with a
        /// TabNodeAssociation, it clears the association's tab link, resets a result viewer's tab
        /// info, active view and focus, unhooks the focus handlers, raises TabClose, and then
        /// either clears the container or terminates grid plugins. A null page skips all of that,
        /// and the empty-workspace cleanup still runs.
        /// </summary>
        private void CloseTab(C1DockingTabPage page, bool disposeControls)
        {
            if (page != null)
            {
                if (page.Tag is TabNodeAssociation)
                {
                    TabNodeAssociation tna = (TabNodeAssociation)page.Tag;
                    // The association outlives the page, so its tab link is cleared to show the
                    // item is no longer open.
                    tna.Tab = null;
                    // Only pages whose viewer is an IResultViewer and whose first child is a
                    // MultiPaneContainer had Enter and Leave wired by the association-based
                    // AddTab, so only they are unhooked.
                    if (page.Controls.Count > 0 && tna.ViewerReference != null && page.Controls[0] is MultiPaneContainer && tna.ViewerReference is IResultViewer)
                    {
                        ((IResultViewer)tna.ViewerReference).SetTabInfo(null);
                        ((IResultViewer)tna.ViewerReference).SetActiveView(-1);
                        ((IResultViewer)tna.ViewerReference).LostFocus();
                        Control container = page.Controls[0];
                        if (container != null)
                        {
                            container.Enter -= new EventHandler(Viewer_Enter);
                            container.Leave -= new EventHandler(Viewer_Leave);
                        }
                    }


                    // Subscribers receive the association while the page is still in tabControl.
                    if (tabCloseHandlers != null)
                    {
                        tabCloseHandlers(tna);
                    }

                    // RemoveAllTabs and RemoveTab(page) pass true to empty the container; the menu
                    // commands pass false and only terminate grid plugins.
                    if (disposeControls)
                    {
                        ((MultiPaneContainer)page.Controls[0]).RemoveAllControls();
                    }
                    else
                    {
                        // The index is looked up before the page is removed below; after removal
                        // IndexOf would return -1.
                        Control[] controlList = GetAllControls(tabControl.TabPages.IndexOf(page));
                        if (controlList != null)
                        {
                            for (int i = 0; i < controlList.Length; i++)
                            {
                                IPlugin p = controlList[i] as IPlugin;
                                if (p != null)
                                {
                                    if (p.GetShortName() == "GridEditor" || p.GetShortName() == "GridViewer")
                                        p.Terminate();
                                }
                            }
                        }
                    }


                    // Removing the page does not dispose it; the caller or the docking control
                    // decides its lifetime.
                    tabControl.TabPages.Remove(page);
                }
                else
                {
                    tabControl.TabPages.Remove(page);
                }
            }

            // After any close, an empty workspace gets the wallpaper and loses its toolbars.
            RemoveImage(false);

            if (tabControl.TabPages.Count == 0)
                RemoveToolbars();
        }
        /// <summary>
        /// With true, the wallpaper is cleared unconditionally, ahead of a page being added; with
        /// false, a fresh wallpaper scaled to the current size is drawn, but only when no tab is
        /// left.
        /// </summary>
        private void RemoveImage(bool canRemove)
        {
            if (canRemove)
            {
                this.tabControl.BackgroundImage = null;
            }
            else
            {
                // When tabs remain, the existing background, if any, is left as it is.
                if (this.tabControl.TabCount == 0)
                {
                    System.Drawing.Size sz = this.tabControl.Size;
                    // The size check skips the resize while the control has not been laid out,
                    // since a zero-sized bitmap cannot be created.
                    if (sz.Width != 0 && this.tabControl.Size.Height != 0)
                    {
                        Image image = GetResizedImage(Resources.GenX_wallpaper, this.tabControl.Size);
                        this.tabControl.BackgroundImage = image;
                    }
                }
            }
        }
        /// <summary>
        /// Passes a null ToolStrip to the hosting form's RemoveToolbar; what that removes is
        /// decided by the form, which must implement IApplication or the cast throws.
        /// </summary>
        private void RemoveToolbars()
        {
            ToolStrip t = null;
            Form activeForm = this.FindForm();

            ((IApplication)activeForm).RemoveToolbar(t);
        }
        /// <summary>
        /// Takes focus on any click; a right-click also selects a tab and, if the point is on a tab
        /// header, shows the context menu there.
        /// </summary>
        private void tabControl_MouseDown(Object sender, MouseEventArgs e)
        {
            if (!this.tabControl.Focused)
            {
                this.tabControl.Focus();
            }
            if (e.Button == MouseButtons.Right)
            {
                // Only the horizontal extent is compared, so a right-click anywhere in the column
                // of a tab's header selects that tab; if ranges touch at an edge, the later tab
                // wins because the loop does not stop.
                for (int i = 0; i < tabControl.TabCount; i++)
                {
                    if (e.Location.X >= tabControl.TabPages[i].TabBounds.X && e.Location.X <= tabControl.TabPages[i].TabBounds.X + tabControl.TabPages[i].TabBounds.Width)
                    {
                        tabControl.SelectedTab = tabControl.TabPages[i];
                    }
                }
                
                // The menu needs the point strictly inside some header rectangle, which is checked
                // here in both directions.
                if (e.X > tabControl.Location.X && TabPageExist(new Point(e.X, e.Y)))
                    tabPageContextMenu.Show(tabControl, new Point(e.X, e.Y));
            }
        }
        /// <summary>
        /// Returns true only when the point lies strictly inside a tab header's bounds; a point
        /// exactly on an edge, such as X equal to TabBounds.X, does not count.
        /// </summary>
        private bool TabPageExist(Point p)
        {
            foreach (C1DockingTabPage tabPage in tabControl.TabPages)
            {
                if (p.X > tabPage.TabBounds.X)
                {
                    if (p.X < tabPage.TabBounds.X + tabPage.TabBounds.Width)
                    {
                        if (p.Y > tabPage.TabBounds.Y)
                        {
                            if (p.Y < tabPage.TabBounds.Y + tabPage.TabBounds.Height)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Runs for closes started from the tab strip: it clears the association's tab link,
        /// unhooks the focus handlers and raises TabClose before the page goes away. It does not
        /// cancel the close.
        /// </summary>
        private void tabControl_TabPageClosing(object sender, TabPageCancelEventArgs e)
        {
            if (e.TabPage.Tag is TabNodeAssociation)
            {
                TabNodeAssociation tna = (TabNodeAssociation)e.TabPage.Tag;
                tna.Tab = null;
                // The container checked and unhooked is taken from currentPage, the last selected
                // page, not from e.TabPage.
                if (currentPage.Controls.Count > 0 && tna.ViewerReference != null && currentPage.Controls[0] is MultiPaneContainer && tna.ViewerReference is IResultViewer)
                {
                    Control container = currentPage.Controls[0];
                    if (container != null)
                    {
                        container.Enter -= new EventHandler(Viewer_Enter);
                        container.Leave -= new EventHandler(Viewer_Leave);
                    }
                }

                // CloseTab raises the same event for its own closes, so a subscriber can see the
                // same association from either path.
                if (tabCloseHandlers != null)
                {
                    tabCloseHandlers(tna);
                }
            }

            RemoveImage(false);
        }
        /// <summary>
        /// Whenever the tab control's visibility changes, it is set back to visible, so hiding it
        /// has no lasting effect.
        /// </summary>
        private void tabControl_VisibleChanged(object sender, EventArgs e)
        {
            this.tabControl.Visible = true;
        }

        #region Tab Events
        /// <summary>
        /// Records the newly selected page as currentPage, focuses its container, syncs the project
        /// navigator, and marks the workspace modified.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.currentPage = (sender as C1DockingTab).SelectedTab;
            if (this.currentPage != null)
            {
                // Assumes every page's first child is a MultiPaneContainer; the cast throws for a
                // page without one.
                MultiPaneContainer container = (MultiPaneContainer)currentPage.Controls[0];
                container.Select();
            }

            // Keeps the navigator selection in step with the visible tab.
            SelectAssociatedNode();

            this.isModified = true;
        }
        /// <summary>
        /// Asks the focused pane's viewer to update its matrix; other kinds of active control are
        /// ignored, and nothing happens when there is no active control.
        /// </summary>
        public void UpdateActiveControl()
        {
            Control activeControl = GetActiveControl();
            if (activeControl is IMatrixViewer)
            {
                ((IMatrixViewer)activeControl).UpdateMatrix();
            }
        }
        #endregion

        //PROPERTIES: --------------------------------------------------
        /// <summary>
        /// returns the active view
        /// </summary>
        /// <returns></returns>
        public Control GetActiveControl()
        {
            // Both the tab control's selection and currentPage must be set; the returned control
            // is the container's active pane.
            if (tabControl.SelectedTab != null && currentPage != null && currentPage.Controls.Count > 0)
            {
                MultiPaneContainer container = (MultiPaneContainer)currentPage.Controls[0];
                return container.GetActiveControl();
            }
            return null;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// Unlike RemoveImage(false), this sets the wallpaper even when tabs exist and always
        /// stretches it to the current size.
        /// </summary>
        public void SetBackgroundImage()
        {
            this.tabControl.BackgroundImageLayout = ImageLayout.Stretch;
            this.tabControl.BackgroundImage = GetResizedImage(Resources.GenX_wallpaper, this.tabControl.Size);
        }
        /// <summary>
        /// Opens a one-pane page for a project item and links it both ways with its association:
        /// node.Tab points to the page and the page's Tag holds node. The node must not be null.
        /// The tab icon comes from the plugin, with a fallback that depends on whether the inner
        /// control is a result viewer. The new page is then selected.
        /// </summary>
        public void AddTab(string tabName, Control control, TabNodeAssociation node)
        {
            RemoveImage(true);

            C1DockingTabPage p = new C1DockingTabPage();
            // Names longer than 15 characters are cut and get the full text as a tooltip; for
            // example, "Regional Sales Summary" (22 characters) becomes "Regional Sales ..." while
            // a 15-character name is kept whole and gets no tooltip.
            if (tabName.Length > 15)
            {
                p.ToolTipText = tabName;
                tabName = tabName.Substring(0, 15) + "...";
            }
            p.Text = tabName;
            

            MultiPaneContainer container = new MultiPaneContainer();
            container.PaneLayout = MultiPaneLayout.One;
            container.Dock = DockStyle.Fill;
            if (control != null)
                container.AddControl(0, control);

            p.Controls.Add(container);
            // The link is set before the page is added, so the SelectedIndexChanged that follows
            // can already find the node.
            node.Tab = p;
            p.Tag = node;
            tabControl.TabPages.Add(p);

            // Looks two levels into the container's children to find the hosted control and tests
            // whether it is a result viewer.
            if (((Control)container.Controls[0].Controls[0]) is IResultViewer)
            {
                if (((IPlugin)control).GetIcon() != null)
                {
                    p.Image = ((IPlugin)control).GetIcon();
                }
                else
                {
                    p.Image = Oblevex.Properties.Resources.Model;
                }
                // start out with splitters spaced evenly among panels
                if (((Control)container.Controls[0].Controls[0].Controls[0].Controls[0]) is Splitter4)

                    ((Splitter4)container.Controls[0].Controls[0].Controls[0].Controls[0]).CenterSplits();
            }
            else
            {
                // Non-result viewers use the plugin icon or fall back to the grid viewer image;
                // the cast means the control has to implement IPlugin.
                if (((IPlugin)control).GetIcon() != null)
                    p.Image = ((IPlugin)control).GetIcon();
                else
                {
                    p.Image = Resources.GridViewer;
                }
            }

            // Selecting the page raises SelectedIndexChanged, which sets currentPage and focuses
            // the container.
            tabControl.SelectedTab = p;
        }
        /// <summary>
        /// Builds a two-pane page split by the given orientation; a null control leaves its pane
        /// empty. The page has no Tag, so navigator syncing and TabClose do not apply to it.
        /// </summary>
        public void AddTab(string tabName, TabOrientation orientation, Control control0, Control control1)
        {
            C1DockingTabPage p = new C1DockingTabPage();
            if (tabName.Length > 15)
            {
                p.ToolTipText = tabName;
                tabName = tabName.Substring(0, 15) + "...";
            }
            p.Text = tabName;
            p.Controls.Clear();
            MultiPaneContainer container = new MultiPaneContainer();
            
            // Any orientation other than Vertical, including None, gives a horizontal split.
            container.PaneLayout = MultiPaneLayout.Two;

            if (orientation == TabOrientation.Vertical)
                container.PaneOrientation = MultiPaneOrientation.Vertical;
            else
                container.PaneOrientation = MultiPaneOrientation.Horizontal;
            
            
            container.Dock = DockStyle.Fill;
            if (control0 != null)
                container.AddControl(0, control0);

            if (control1 != null)
                container.AddControl(1, control1);

            p.Controls.Add(container);
            tabControl.TabPages.Add(p);

            tabControl.SelectedTab = p;
        }
        /// <summary>
        /// Builds a four-pane page; any of the controls may be null to leave its pane empty.
        /// </summary>
        public void AddTab(string tabName, Control control0, Control control1, Control control2, Control control3)
        {
            C1DockingTabPage p = new C1DockingTabPage();
            if (tabName.Length > 15)
            {
                p.ToolTipText = tabName;
                tabName = tabName.Substring(0, 15) + "...";
            }
            p.Text = tabName;
            p.Controls.Clear();
            MultiPaneContainer container = new MultiPaneContainer();
            // The splitter cast below relies on the four-pane layout putting a Splitter4 as the
            // container's first child; that is done after the page is added so the splits are
            // centred on real sizes.
            container.PaneLayout = MultiPaneLayout.Four;
            container.Dock = DockStyle.Fill;

            if (control0 != null)
                container.AddControl(0, control0);
            if (control1 != null)
                container.AddControl(1, control1);
            if (control2 != null)
                container.AddControl(2, control2);
            if (control3 != null)
                container.AddControl(3, control3);
            p.Controls.Add(container);
            tabControl.TabPages.Add(p);

            ((Splitter4)container.Controls[0]).CenterSplits();
            tabControl.SelectedTab = p;
        }
        /// <summary>
        /// Creates an empty one-pane page for an item whose viewer is added later, ties it to
        /// tnItem in both directions, and returns the same association object.
        /// </summary>
        public TabNodeAssociation AddTab(string tabName, TabNodeAssociation tnItem)
        {
            C1DockingTabPage p = new C1DockingTabPage();
            if (tabName.Length > 15)
            {
                p.ToolTipText = tabName;
                tabName = tabName.Substring(0, 15) + "...";
            }
            p.Text = tabName;
            MultiPaneContainer container = new MultiPaneContainer();
            container.PaneLayout = MultiPaneLayout.One;
            container.Dock = DockStyle.Fill;
            // These are the handlers that CloseTab and tabControl_TabPageClosing unhook for
            // result-viewer pages.
            container.Enter += new EventHandler(Viewer_Enter);
            container.Leave += new EventHandler(Viewer_Leave);
            p.Controls.Add(container);
            tabControl.TabPages.Add(p);

            tabControl.SelectedTab = p;


            // This is set after the page is selected, so during that selection change the page's
            // Tag is still null and SelectAssociatedNode skips it.
            tnItem.Tab = p;
            p.Tag = tnItem;
            return tnItem;
        }
        /// <summary>
        /// Tells the viewer on currentPage that it has focus; the sender is not used, so it relies
        /// on currentPage being the page whose container was entered.
        /// </summary>
        private void Viewer_Enter(object sender, EventArgs e)
        {
            if (currentPage != null && currentPage.Tag is TabNodeAssociation)
            {
                TabNodeAssociation tna = (TabNodeAssociation)currentPage.Tag;
                if (tna.ViewerReference is IResultViewer)
                {
                    IResultViewer viewer = (IResultViewer)tna.ViewerReference;
                    
                    
                    viewer.GotFocus();
                    
                }
            }
        }
        /// <summary>
        /// Mirror of Viewer_Enter: the viewer on currentPage is told it lost focus.
        /// </summary>
        private void Viewer_Leave(object sender, EventArgs e)
        {
            if (currentPage != null && currentPage.Tag is TabNodeAssociation)
            {
                TabNodeAssociation tna = (TabNodeAssociation)currentPage.Tag;
                if (tna.ViewerReference is IResultViewer)
                {
                    IResultViewer viewer = (IResultViewer)tna.ViewerReference;
                    viewer.LostFocus();
                }
            }
        }
        /// <summary>
        /// Adds and selects a one-pane page with no control and no association; any wallpaper is
        /// cleared first.
        /// </summary>
        public void AddTab(string tabName)
        {
            RemoveImage(true);

            C1DockingTabPage p = new C1DockingTabPage();
            if (tabName.Length > 15)
            {
                p.ToolTipText = tabName;
                tabName = tabName.Substring(0, 15) + "...";
            }
            p.Text = tabName;
            MultiPaneContainer container = new MultiPaneContainer();
            container.PaneLayout = MultiPaneLayout.One;
            container.Dock = DockStyle.Fill;
            p.Controls.Add(container);
            tabControl.TabPages.Add(p);

            tabControl.SelectedTab = p;
        }
        /// <summary>
        /// Replaces the page's container with a new, empty one in the requested layout, discarding
        /// whatever panes it held.
        /// </summary>
        public void SetTabView(int index, TabLayout tabLayout, TabOrientation tabOrientation)
        {
            C1DockingTabPage p = tabControl.TabPages[index];
            if (p != null)
            {
                // Clearing removes the old container from the page; the controls it held are not
                // added to the new one.
                p.Controls.Clear();
                MultiPaneContainer container = new MultiPaneContainer();
                // An unmatched layout, such as None, leaves the new container with its default
                // layout.
                switch (tabLayout)
                {
                    case TabLayout.One:
                        container.PaneLayout = MultiPaneLayout.One;
                        break;
                    case TabLayout.Two:
                        container.PaneLayout = MultiPaneLayout.Two;
                        if (tabOrientation == TabOrientation.Vertical)
                            container.PaneOrientation = MultiPaneOrientation.Vertical;
                        else
                            container.PaneOrientation = MultiPaneOrientation.Horizontal;
                        break;
                    case TabLayout.Four:
                        container.PaneLayout = MultiPaneLayout.Four;
                        break;
                }
                container.Dock = DockStyle.Fill;
                p.Controls.Add(container);
            }
        }
        /// <summary>
        /// Inserts a bare page at index with no MultiPaneContainer; selecting it hits the container
        /// cast in tabControl_SelectedIndexChanged, so a container must be added before it is
        /// selected, for example with SetTabView.
        /// </summary>
        public void InsertTab(int index, string tabName)
        {
            C1DockingTabPage p = new C1DockingTabPage();
            if (tabName.Length > 15)
            {
                p.ToolTipText = tabName;
                tabName = tabName.Substring(0, 15) + "...";
            }
            // Name and Text both get the shortened form, so the Name differs from the tabName
            // passed in when it is longer than 15 characters.
            p.Name = tabName;
            p.Text = tabName;
            tabControl.TabPages.Insert(index, p);
        }
        public int GetTabCount()
        {
            return tabControl.TabPages.Count;
        }
        /// <summary>
        /// method used when closing project
        /// </summary>
        public void RemoveAllTabs()
        {
            // Walks from the last index down, so removing a page never shifts the pages still to
            // be visited; with three tabs the order is 2, 1, 0.
            int count = tabControl.TabPages.Count;
            // Closing with true empties each container, and each association-backed close raises
            // TabClose.
            for (int i = count-1; i >= 0; i--)
            {
                C1DockingTabPage page = tabControl.TabPages[i];
                CloseTab(page, true);
            }
            
            // The wallpaper and toolbar cleanup runs even when there were no tabs to close.
            RemoveImage(false);

            RemoveToolbars();
        }
        /// <summary>
        /// Removes the page directly, skipping CloseTab, so no TabClose event is raised and no
        /// plugin is terminated; an out-of-range index only refreshes the wallpaper.
        /// </summary>
        public void RemoveTab(int index)
        {
            if (index >= 0 && index < tabControl.TabPages.Count)
            {
                tabControl.TabPages.RemoveAt(index);
            }

            RemoveImage(false);
        }
        public void SetCurrentTab(int index)
        {
            if (index >= 0 && index < tabControl.TabPages.Count)
            {
                tabControl.SelectedTab = tabControl.TabPages[index];
            }
        }
        public int GetTabIndex(Object tabObj)
        {
            if (tabObj != null)
            {
                C1DockingTabPage p = (C1DockingTabPage)tabObj;
                return tabControl.TabPages.IndexOf(p);
            }
            return -1;
        }
        public void SetCurrentTab(Object tabObj)
        {
            if (tabObj != null)
            {
                this.SetCurrentTab((C1DockingTabPage)tabObj);
            }
        }
        /// <summary>
        /// Selects a docked page, or raises the floating form that holds a popped-out page; a page
        /// found in neither place is ignored.
        /// </summary>
        public void SetCurrentTab(C1DockingTabPage page)
        {
            if (page != null)
            {
                if (this.tabControl.TabPages.Contains(page))
                {
                    this.tabControl.SelectedTab = page;
                    return;
                }
                else
                {
                    // A page missing from tabControl may have been moved into a pop-out form.
                    Form frm= FindPopOutForm(page);
                    if (frm != null)
                    {
                        // Toggling TopMost on and then off brings the form in front of other
                        // windows without leaving it pinned above them.
                        frm.TopMost = true;
                        frm.BringToFront();
                        frm.TopMost = false;
                    }
                }

            }
        }
        /// <summary>
        /// Closes a docked page through CloseTab with disposal, or tears down the floating form
        /// holding it; a page found in neither place only refreshes the wallpaper.
        /// </summary>
        public void RemoveTab(C1DockingTabPage page)
        {
            if (page != null)
            {
                if (this.tabControl.TabPages.Contains(page))
                {
                    CloseTab(page, true);
                }
                else
                {
                    Form frm = FindPopOutForm(page);
                    if (frm != null)
                    {
                        popOutList.Remove(frm);
                        // The closing handler is detached first, so disposing the form does not
                        // move the page back into the workspace.
                        frm.FormClosing -= frmPopOut_FormClosing;
                        frm.Dispose();
                    }
                }

            }

            this.RemoveImage(false);
        }
        /// <summary>
        /// Searches the pop-out forms for the one whose tab strip contains the page; if several
        /// did, the last one would be returned, and null means none.
        /// </summary>
        private Form FindPopOutForm(C1DockingTabPage page)
        {
            Form pageForm = null;
            foreach (Form frm in popOutList)
            {
                // Each registered form's first control is assumed to be the C1DockingTab created
                // by PopOut_Click.
                if (((C1DockingTab)frm.Controls[0]).TabPages.Contains(page))
                {
                    pageForm = frm;
                }
            }
            return pageForm;
        }
        /// <summary>
        /// Reloads every matrix viewer on one page, choosing the data source per viewer, then asks
        /// each viewer to repaint.
        /// </summary>
        public void Refresh(C1DockingTabPage page)
        {
            if (page != null && page.Controls.Count > 0 && page.Controls[0] is MultiPaneContainer)
            {
                MultiPaneContainer container = (MultiPaneContainer)page.Controls[0];
                Control[] controlList = container.GetControlList();
                foreach (Control c in controlList)
                {
                    if (c is IMatrixViewer)
                    {
                        IMatrixViewer viewer = (IMatrixViewer)c;

                        // A viewer bound to a range is refreshed by re-setting that same range.
                        if (viewer.GetMatrixRange() != null)
                        {
                            //ignore placing of matrix on matrix view-r and instead we update the matrixrange.
                            viewer.SetMatrixRange(viewer.GetMatrixRange());
                        }
                        else if (page.Tag is TabNodeAssociation)
                        {
                            TabNodeAssociation tna = (TabNodeAssociation)page.Tag;
                            // A page opened for a matrix range gets a fresh matrix built from the
                            // range.
                            if (tna.Item is MatrixRangeAbstract)
                            {
                                viewer.SetMatrix(((MatrixRangeAbstract)tna.Item).GetAsMatrix());
                            }
                            else
                            {
                                // Otherwise the viewer's current matrix is refreshed in place,
                                // when it is a virtual or transposing wrapper, and then set again.
                                IMatrix mat = viewer.GetMatrix();
                                if (mat is VirtualMatrix)
                                {
                                    ((VirtualMatrix)mat).RefreshMatrix(); ;
                                }
                                else if (mat is MatrixTransWrapper)
                                {
                                    ((MatrixTransWrapper)mat).RefreshMatrix(); ;
                                }
                                viewer.SetMatrix(mat);
                            }
                        }
                        else
                        {
                            // Pages without an association simply re-set the viewer's current
                            // matrix.
                            viewer.SetMatrix(viewer.GetMatrix());
                        }

                        // The viewer receives a dictionary with a single entry, "paint" set to
                        // "T".
                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        dict.Add("paint", "T");
                        viewer.Refresh(dict);
                    }
                }
            }
        }

        /// <summary>
        /// Puts a control into one pane of an existing tab and updates the tab icon from the
        /// control's plugin icon, or the grid viewer image when it has none. A null control does
        /// nothing, and a tabIndex at or past the end does nothing after clearing the wallpaper; a
        /// negative index is not checked.
        /// </summary>
        public void AddControl(int tabIndex, int panelIndex, Control control)
        {
            if (control == null)
                return;

            RemoveImage(true);

            
            // The control is parented to the tab control's grandparent before the container adds
            // it to its pane.
            control.Parent = tabControl.Parent.Parent;

            C1DockingTabPage p = null;
            // Only the upper bound is checked.
            if (tabIndex < tabControl.TabPages.Count)
            {
                p = tabControl.TabPages[tabIndex];
                if (p == null)
                    return;
                MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                container.AddControl(panelIndex, control);
                if (control is IPlugin)
                {
                    // A plugin without an icon gets the grid viewer image, loaded by name from the
                    // assembly's resources.
                    if (((IPlugin)control).GetIcon() == null)
                    {
                        ResourceManager rm = new ResourceManager("Oblevex.Properties.Resources", Assembly.GetExecutingAssembly());
                        tabControl.TabPages[tabIndex].Image = ((Image)rm.GetObject("GridViewer"));
                    }
                    else
                        tabControl.TabPages[tabIndex].Image = ((IPlugin)control).GetIcon();
                }
            }
        }
        /// <summary>
        /// Returns the container's controls for a tab, or null when the index is at or past the
        /// end; the page must hold a MultiPaneContainer as its first child.
        /// </summary>
        public Control[] GetAllControls(int tabIndex)
        {
            if (tabIndex < tabControl.TabPages.Count)
            {
                C1DockingTabPage p = tabControl.TabPages[tabIndex];
                if (p != null)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    return container.GetControlList();
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the control in one pane of a tab, or null for an index at or past the end.
        /// </summary>
        public Control GetControl(int tabIndex, int panelIndex)
        {
            if (tabIndex < tabControl.TabPages.Count)
            {
                C1DockingTabPage p = tabControl.TabPages[tabIndex];
                MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                return container.GetControl(panelIndex);
            }
            return null;
        }
        /// <summary>
        /// Re-sets the matrix on every viewer that shows this exact instance (compared by
        /// reference), then refreshes single-pane views of each of its ranges.
        /// </summary>
        public void Refresh(IMatrix matrix)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    foreach (Control c in controlList)
                    {
                        if (c is IMatrixViewer)
                        {
                            IMatrixViewer viewer = (IMatrixViewer)c;
                            // Equality here is by reference, so a viewer holding a different
                            // object with the same data is not refreshed.
                            if (viewer.GetMatrix() == matrix)
                            {
                                viewer.SetMatrix(matrix);
                            }
                        }
                    }
                }
            }

            // To handle views with mean range instead of parent matrix.
            for (Int32 r = 0; r < matrix.GetRangeCount(); r++)
            {
                // Each range is handed to Refresh(MatrixRange), which only touches one-pane tabs.
                MatrixRange range = matrix.GetRange(r);
                this.Refresh(range);
            }
        }
        /// <summary>
        /// Re-sets the range on viewers bound to this exact range instance, but only in one-pane
        /// tabs.
        /// </summary>
        public void Refresh(MatrixRange range)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    foreach (Control c in controlList)
                    {
                        if (c is IMatrixViewer)
                        {
                            IMatrixViewer viewer = (IMatrixViewer)c;
                            MatrixRange meanRange = viewer.GetMatrixRange();
                            // Multi-pane tabs are skipped even when one of their viewers shows the
                            // range.
                            if (meanRange != null && meanRange == range && container.PaneLayout == MultiPaneLayout.One)
                            {
                                viewer.SetMatrixRange(range);
                            }
                        }
                    }
                }
            }
        }

        public void Refresh(IResult result)
        {
            
        }

        /// <summary>
        /// Selects in the project navigator the node linked to currentPage, if it has one.
        /// </summary>
        public void SelectAssociatedNode()
        {
            if (currentPage != null && currentPage.Controls.Count > 0)
            {
                // A non-null Tag is assumed to be a TabNodeAssociation; the cast throws for any
                // other Tag type.
                if (currentPage.Tag != null && ((TabNodeAssociation)currentPage.Tag).Node != null)
                {
                    ((IApplication)this.FindForm()).GetProjectNavigator().SelectNode(((TabNodeAssociation)currentPage.Tag).Node);
                }
            }
        }
        /// <summary>
        /// Passes the same refresh options to every matrix viewer in every container on every tab.
        /// </summary>
        public void Refresh(Dictionary<string, string> type)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                for (int j = 0; j < tabControl.TabPages[i].Controls.Count; j++)
                {
                    // Unlike the other loops, every child of each page is checked, and children
                    // that are not containers are skipped.
                    MultiPaneContainer container = tabControl.TabPages[i].Controls[j] as MultiPaneContainer;
                    if (container != null)
                    {
                        Control[] controlList = container.GetControlList();
                        foreach (Control c in controlList)
                        {
                            IMatrixViewer v = c as IMatrixViewer;
                            if (v != null)
                            {
                                v.Refresh(type);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes each one-pane tab whose matrix viewer shows this matrix, either directly or
        /// through one of its ranges.
        /// </summary>
        public void Remove(IMatrix matrix)
        {            
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    foreach (Control c in controlList)
                    {
                        if (c is IMatrixViewer)
                        {
                            IMatrixViewer viewer = (IMatrixViewer)c;
                            IMatrix m = null;
                            // A viewer bound to a range is matched by the range's parent matrix.
                            if (viewer.GetMatrixRange() == null)
                                m = viewer.GetMatrix();
                            else
                                m = viewer.GetMatrixRange().ParentMatrix;

                            // Multi-pane tabs are kept even when a pane shows the matrix.
                            if (m != null && m == matrix && container.PaneLayout == MultiPaneLayout.One)
                            {
                                RemoveTab(i);
                                // RemoveTab shifts later pages down by one, so the index is
                                // stepped back and the page that moved into i is checked next.
                                i--;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes each one-pane tab whose matrix viewer is bound to this exact range instance.
        /// </summary>
        public void Remove(MatrixRange range)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    foreach (Control c in controlList)
                    {
                        if (c is IMatrixViewer)
                        {
                            IMatrixViewer viewer = (IMatrixViewer)c;
                            MatrixRange r = viewer.GetMatrixRange();
                            if (r != null && r == range && container.PaneLayout == MultiPaneLayout.One)
                            {
                                RemoveTab(i);
                                i--;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes one-pane tabs showing this result, then removes the tabs of each of its matrices
        /// through Remove(IMatrix).
        /// </summary>
        public void Remove(IResult result)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    foreach (Control c in controlList)
                    {
                        if (c is IResultViewer)
                        {
                            IResultViewer viewer = (IResultViewer)c;
                            IResult r = viewer.GetResult();
                            if (r == result && container.PaneLayout == MultiPaneLayout.One)
                            {
                                RemoveTab(i);
                                i--;
                            }
                        }
                    }
                }
            }

            // For example, a result with two matrices triggers two further sweeps over all tabs,
            // one per matrix.
            Int32 cMatrices = result.GetMatrixCount();
            for (Int32 m = 0; m < cMatrices; m++)
            {
                IMatrix mat = result.GetMatrix(m);
                this.Remove(mat);
            }
        }
        
        /// <summary>
        /// Finds the first tab whose viewer is bound to this range and reports its name as
        /// "gridviewer"; other viewer kinds never match, and -1 means not found.
        /// </summary>
        public int GetTabIndex(MatrixRange range)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    foreach (Control c in controlList)
                    {
                        if (c is IMatrixViewer)
                        {
                            IMatrixViewer viewer = (IMatrixViewer)c;
                            MatrixRange r = viewer.GetMatrixRange();
                            // The name check limits the match to grid viewers; other viewers bound
                            // to the same range are passed over.
                            if (r != null && r == range && viewer.GetName() == "gridviewer")
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Finds the first tab whose viewer shows this matrix instance and whose type matches the
        /// viewer named in the matrix's "viewer" metadata; a matrix without that metadata never
        /// matches.
        /// </summary>
        public int GetTabIndex(IMatrix matrix)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    foreach (Control c in controlList)
                    {
                        if (c is IMatrixViewer)
                        {
                            IMatrixViewer viewer = (IMatrixViewer)c;
                            IMatrix m = viewer.GetMatrix();
                            if (m == matrix)
                            {
                                // The metadata holds a plugin nickname, which the plugin manager
                                // turns into a full type name for comparison.
                                if (matrix.GetMetadata("viewer") != null)
                                {
                                    string owner = matrix.GetMetadata("viewer").ToString();
                                    string fullname = ((IApplication)this.FindForm()).GetPluginManager().GetFullNameFromNickName(owner);
                                    // The comparison uses the viewer's runtime type name, so a
                                    // viewer of a different plugin type showing the same matrix is
                                    // skipped.
                                    if (fullname == viewer.GetType().FullName)
                                        return i;
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Finds a tab showing this result in its required viewer type and in the active view given
        /// by option; -1 when none matches.
        /// </summary>
        public int GetTabIndex(IResult result, int option)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                if (p.Controls != null && p.Controls[0] != null && p.Controls[0] is MultiPaneContainer)
                {
                    MultiPaneContainer container = (MultiPaneContainer)p.Controls[0];
                    Control[] controlList = container.GetControlList();
                    // Only tabs holding exactly one control are considered.
                    if (controlList != null && controlList.GetLength(0) == 1)
                    {
                        Control c = controlList[0];
                        if (c is IResultViewer)
                        {
                            IResultViewer viewer = (IResultViewer)c;
                            IResult r = viewer.GetResult();
                            if (r == result)
                            {
                                if (result.GetMetadata("viewer") != null)
                                {
                                    string owner = result.GetMetadata("viewer").ToString();
                                    string fullname = ((IApplication)this.FindForm()).GetPluginManager().GetFullNameFromNickName(owner);
                                    if (fullname == viewer.GetType().FullName)
                                    {
                                        // Different views of the same result can each have their
                                        // own tab, told apart by the viewer's active view number.
                                        if (option == viewer.GetActiveView())
                                        {
                                            return i;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }
        public int GetTabIndex(TreeNode node)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                C1DockingTabPage p = tabControl.TabPages[i];
                // Matches by reference against the node held in the page's Tag.
                if (p.Tag is TabNodeAssociation && ((TabNodeAssociation)p.Tag).Node == node)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Swaps the active pane's control for the given one. If nothing is active, the container
        /// first collapses to one pane and the new control goes into pane 0.
        /// </summary>
        public void ReplaceActiveControl(Control control)
        {
            if (tabControl.SelectedTab != null && tabControl.SelectedTab.Controls.Count > 0)
            {
                MultiPaneContainer container = (MultiPaneContainer)tabControl.SelectedTab.Controls[0];
                
                if (container.Controls.Count > 0)
                {
                    IMultiPaneContainer mpc = (IMultiPaneContainer)container.Controls[0];
                    Control activeControl = mpc.GetActiveControl();
                    int index = -1;
                    // Collapsing to one pane makes index 0 the only valid target.
                    if (activeControl == null)
                    {
                        container.PaneLayout = MultiPaneLayout.One;
                        index = 0;
                    }
                    else
                    {
                        index = mpc.GetPanelIndexOf(activeControl);
                    }


                    // The old control is removed before AddControl places the new one in the same
                    // pane and updates the tab icon.
                    mpc.RemoveControl(activeControl);

                    // The control must not be null: AddControl returns at once for null, and the
                    // lines after it would then throw.
                    AddControl(tabControl.TabPages.IndexOf(tabControl.SelectedTab), index, control);

                    control.Dock = DockStyle.Fill;
                    control.Select();
                }
            }
        }
        /// <summary>
        /// Returns the page's association, or null when the Tag holds something else; the index is
        /// not range-checked.
        /// </summary>
        public TabNodeAssociation GetTabAssociation(int index)
        {
            C1DockingTabPage tab = this.tabControl.TabPages[index];

            if (tab != null)
            {
                try
                {
                    // A null Tag casts to null, and any other type throws an InvalidCastException,
                    // which is turned into a null result.
                    TabNodeAssociation tna = (TabNodeAssociation)tab.Tag;
                    return tna;
                }
                catch (Exception)
                {
                    return null;
                }
                
            }
            else
                return null;

        }
        /// <summary>
        /// Maps the inner container's view count to a layout: 1 gives One, 2 gives Two, 4 gives
        /// Four, and any other count gives None.
        /// </summary>
        public TabLayout GetTabLayout(int tabIndex)
        {
            if (tabIndex < tabControl.TabPages.Count)
            {
                C1DockingTabPage p = tabControl.TabPages[tabIndex];
                if (p != null && p.Controls.Count > 0)
                {
                    MultiPaneContainer mpc = (MultiPaneContainer)p.Controls[0];
                    IMultiPaneContainer container = null;
                    if (mpc.Controls.Count > 0)
                    {
                         container = (IMultiPaneContainer)mpc.Controls[0];
                    }
                    // A container with no children leaves container null, so this call throws in
                    // that case.
                    int view = container.GetView();
                    switch (view)
                    {
                        case 1: 
                            return TabLayout.One;
                        case 2: 
                            return TabLayout.Two;
                        case 4: 
                            return TabLayout.Four;
                        default: 
                            return TabLayout.None;
                    }
                }
            }
            return TabLayout.None;
        }
        /// <summary>
        /// Same mapping as GetTabLayout, applied to currentPage instead of an index.
        /// </summary>
        public TabLayout GetActiveTabLayout()
        {
            if (currentPage != null && currentPage.Controls.Count > 0)
            {
                MultiPaneContainer mpc = (MultiPaneContainer)currentPage.Controls[0];
                IMultiPaneContainer container = null;
                if (mpc.Controls.Count > 0)
                {
                    container = (IMultiPaneContainer)mpc.Controls[0];
                }
                int view = container.GetView();
                switch (view)
                {
                    case 0: 
                        return TabLayout.None;
                    case 1:
                        return TabLayout.One;
                    case 2:
                        return TabLayout.Two;
                    case 4:
                        return TabLayout.Four;
                    default:
                        return TabLayout.None;
                }
            }
            return TabLayout.None;
        }
        /// <summary>
        /// Returns the active pane index of a tab, or -1 when the index is too large or the page is
        /// empty.
        /// </summary>
        public int GetActivePanelIndexOf(int tabIndex)
        {
            if (tabControl.TabPages.Count > tabIndex)
            {
                C1DockingTabPage page = tabControl.TabPages[tabIndex];
                if (page != null && page.Controls.Count > 0)
                {
                    MultiPaneContainer container = (MultiPaneContainer)page.Controls[0];
                    return container.GetActivePanelIndex();
                }
            }
            return -1;
        }
        /// <summary>
        /// Same as GetActivePanelIndexOf but for currentPage.
        /// </summary>
        public int GetActivePanelIndex()
        {
            if (currentPage != null && currentPage.Controls.Count > 0)
            {
                MultiPaneContainer container = (MultiPaneContainer)currentPage.Controls[0];
                return container.GetActivePanelIndex();
            }
            return -1;
        }
        /// <summary>
        /// Changes a tab's pane count; out-of-range indexes and pages without a container are
        /// ignored.
        /// </summary>
        public void SetTabLayout(int tabIndex, TabLayout layout)
        {
            if (tabIndex < 0 || tabIndex >= tabControl.TabPages.Count)
                return;

            C1DockingTabPage page = tabControl.TabPages[tabIndex];
            if (page.Controls.Count > 0 && page.Controls[0] is MultiPaneContainer)
            {
                MultiPaneContainer container = (MultiPaneContainer)page.Controls[0];
                // A None layout falls through the switch and ends up as One.
                MultiPaneLayout tabLayout = MultiPaneLayout.One;
                switch (layout)
                {
                    case TabLayout.One:
                        tabLayout = MultiPaneLayout.One;
                        break;
                    case TabLayout.Two:
                        tabLayout = MultiPaneLayout.Two;
                        break;
                    case TabLayout.Four:
                        tabLayout = MultiPaneLayout.Four;
                        break;
                }
                // The layout is only assigned when it differs, so an unchanged layout causes no
                // rebuild in the container.
                if (container.PaneLayout != tabLayout)
                {
                    container.PaneLayout = tabLayout;
                }
            }
        }
        /// <summary>
        /// Returns None when the index is out of range or the page has no container; any
        /// orientation other than Vertical is reported as Horizontal.
        /// </summary>
        public TabOrientation GetTabOrientation(int tabIndex)
        {
            if (tabIndex < 0 || tabIndex >= tabControl.TabPages.Count)
                return TabOrientation.None;

            C1DockingTabPage page = tabControl.TabPages[tabIndex];
            if (page.Controls.Count > 0 && page.Controls[0] is MultiPaneContainer)
            {
                MultiPaneContainer container = (MultiPaneContainer)page.Controls[0];
                if (container.PaneOrientation == MultiPaneOrientation.Vertical)
                    return TabOrientation.Vertical;
                else
                    return TabOrientation.Horizontal;
            }
            return TabOrientation.None;
        }
        /// <summary>
        /// Any value other than Vertical, including None, sets a horizontal split.
        /// </summary>
        public void SetTabOrientation(int tabIndex, TabOrientation tabOrientation)
        {
            if (tabIndex < 0 || tabIndex >= tabControl.TabPages.Count)
                return;
            C1DockingTabPage page = tabControl.TabPages[tabIndex];
            if (page.Controls.Count > 0 && page.Controls[0] is MultiPaneContainer)
            {
                MultiPaneContainer container = (MultiPaneContainer)page.Controls[0];
                if (tabOrientation == TabOrientation.Vertical)
                    container.PaneOrientation = MultiPaneOrientation.Vertical;
                else
                    container.PaneOrientation = MultiPaneOrientation.Horizontal;
            }
        }
        /// <summary>
        /// Returns -1 when no tab is selected.
        /// </summary>
        public int GetActiveTabIndex()
        {
            return this.tabControl.SelectedIndex;
        }
        /// <summary>
        /// Set to true on every selection change and tab close, and to false by SaveXML before it
        /// writes.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return isModified;
            }
            set
            {
                this.isModified = value;
            }
        }
        /// <summary>
        /// Writes the selected tab's node path and the selected index to "workspace.xml" inside the
        /// folder path, but only when the workspace has changed since the last save. For example,
        /// the folder "proj" gives "proj" + separator + "workspace.xml". The output has the form
        /// &lt;Workspace&gt;&lt;Tabs
        /// NodeFullPath="..."/&gt;&lt;Active&gt;n&lt;/Active&gt;&lt;/Workspace&gt;, with Active
        /// being -1 when nothing is selected.
        /// </summary>
        public void SaveXML(string path)
        {
            if (this.isModified)
            {
                // The flag is cleared before writing, so if the write throws, the workspace is not
                // marked modified again.
                isModified = false;

                string s;
                MemoryStream ms = new MemoryStream();
                // XML goes to memory first and is then written to the file in one call; no XML
                // declaration is written because WriteStartDocument is never called.
                XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
                try
                {
                    writer.Indentation = 4;
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartElement("Workspace");

                    //save  tabs
                    C1DockingTabPage selectedTab = this.tabControl.SelectedTab;
                    if (selectedTab != null)
                    {
                        // The Tabs element is written for any selected tab, but it only gets a
                        // NodeFullPath attribute when that tab has an association.
                        TabNodeAssociation node = selectedTab.Tag as TabNodeAssociation;
                        writer.WriteStartElement("Tabs");
                        if (node != null)
                            Xutility.AddAttribute(writer,"NodeFullPath",node.Node.FullPath);

                        writer.WriteEndElement();
                    }

                    //save the current active tab number
                    writer.WriteStartElement("Active");
                    writer.WriteValue(tabControl.SelectedIndex);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.Flush();
                
                    // BOM detection is on, so the UTF-8 byte order mark written by the
                    // XmlTextWriter is dropped when the text is read back; the position is reset
                    // to the start before reading.
                    StreamReader reader = new StreamReader(ms, System.Text.Encoding.UTF8, true);
                    ms.Seek(0, SeekOrigin.Begin);
                    s = reader.ReadToEnd();
                    reader.Close();

                    path = string.Format("{0}{1}{2}.xml", path, Path.DirectorySeparatorChar, "workspace");
                    // File.WriteAllText replaces any existing file, and Encoding.UTF8 writes a
                    // single byte order mark at the start.
                    File.WriteAllText(path, s, Encoding.UTF8);
                }
                finally
                {
                    // Closing the writer also closes the memory stream, and it runs whether or not
                    // the save succeeded.
                    if (writer != null)
                        writer.Close();
                }
            }
        }
    }
}
