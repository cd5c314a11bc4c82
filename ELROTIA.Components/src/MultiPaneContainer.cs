/*
 * Hosts one of three pane containers (Splitter1, Splitter2 or Splitter4) as its single child
 * control and passes pane operations on to it through the IMultiPaneContainer interface. Setting
 * PaneLayout swaps the hosted container. When KeepControlOnLayoutChange is true, the first one or
 * two controls of the old container move into the new one. Most public methods reach the container
 * as Controls[0], while layout switching and Enter handling use the paneContainer field. These
 * stay in step because every swap clears Controls before adding the new container. Until
 * PaneLayout is first set, no container is hosted, and the guarded methods return null or -1 or do
 * nothing.
 */
using System;
using System.Windows.Forms;

namespace ELROTIA.Components
{
    public class MultiPaneContainer : ContainerControl
    {
        /// <summary>
        /// Starts as One even though no container exists yet, so reading PaneLayout before setting
        /// it reports One with nothing hosted.
        /// </summary>
        MultiPaneLayout tabLayout = MultiPaneLayout.One;

        /// <summary>
        /// Only takes effect on the splitter while the layout is Two; see the PaneOrientation
        /// setter.
        /// </summary>
        MultiPaneOrientation tabOrientation;

        /// <summary>
        /// The hosted container, which is also held as Controls[0] once a layout has been set; null
        /// until then.
        /// </summary>
        IMultiPaneContainer paneContainer;

        /// <summary>
        /// When false, every layout change creates a fresh, empty container and the previous pane
        /// controls are not moved across.
        /// </summary>
        bool keepControls = false;

        public bool KeepControlOnLayoutChange
        {
            get { return keepControls; }
            set { keepControls = value; }
        }

        public MultiPaneOrientation PaneOrientation
        {
            get { return tabOrientation; }
            // The value is stored and applied only while PaneLayout is Two; in any other layout
            // the assignment is ignored, so it must be set after switching to Two.
            set
            {
                if (PaneLayout == MultiPaneLayout.Two)
                {
                    tabOrientation = value;
                    // The type test also covers the case where no container has been created yet,
                    // leaving just the stored value.
                    if (Controls.Count > 0 && Controls[0] != null && Controls[0] is Splitter2)
                    {
                        Splitter2 splitter = (Splitter2)Controls[0];
                        // Maps the pane orientation onto the Windows Forms Orientation enum that
                        // Splitter2 exposes.
                        switch(value)
                        {
                            case MultiPaneOrientation.Horizontal:
                                splitter.Orientation = Orientation.Horizontal;
                                break;
                            case MultiPaneOrientation.Vertical:
                                splitter.Orientation = Orientation.Vertical;
                                break;
                        }
                    }
                }
            }
        }

        public MultiPaneLayout PaneLayout
        {
            get { return tabLayout; }
            set
            {
                switch (value)
                {
                    case MultiPaneLayout.One:
                        // With carry-over enabled, a change to the same type as the current
                        // container keeps that container untouched.
                        if (keepControls)
                        {
                            // Already one pane, so nothing is rebuilt.
                            if (paneContainer is Splitter1)
                            {
                                tabLayout = MultiPaneLayout.One;
                            }
                            else if (paneContainer is Splitter2)
                            {
                                IMultiPaneContainer oldIMPC = paneContainer;
                                paneContainer = new Splitter1();
                                // The list is read before RemoveAllControls, because that call
                                // empties the old container; reading afterwards would find no
                                // controls to carry over.
                                Control[] cl = oldIMPC.GetAllControls();
                                oldIMPC.RemoveAllControls();
                                // A single-pane target keeps only the first control; for example,
                                // a four-pane container holding four controls keeps the one at
                                // index 0 and drops the other three.
                                if (cl.Length > 0)
                                {
                                    paneContainer.AddControl(0, cl[0]);
                                }
                                // Clearing removes the old container so that the new one becomes
                                // Controls[0], the index every public pane method reads.
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                            else if (paneContainer is Splitter4)
                            {
                                IMultiPaneContainer oldIMPC = paneContainer;
                                paneContainer = new Splitter1();
                                Control[] cl = oldIMPC.GetAllControls();
                                oldIMPC.RemoveAllControls();
                                if (cl.Length > 0)
                                {
                                    paneContainer.AddControl(0, cl[0]);
                                }
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                            else
                            {
                                // Reached when paneContainer is still null, which happens on the
                                // first layout assignment, so there is nothing to carry over.
                                paneContainer = new Splitter1();
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                        }
                        else
                        {
                            // Without carry-over, the new container starts empty whatever the old
                            // one held.
                            paneContainer = new Splitter1();
                            Controls.Clear();
                            Controls.Add((Control)paneContainer);
                        }
                        tabLayout = MultiPaneLayout.One;
                        break;
                    case MultiPaneLayout.Two:
                        if (keepControls)
                        {
                            // Growing from one pane to two moves the single control into pane 0
                            // and leaves pane 1 empty.
                            if (paneContainer is Splitter1)
                            {
                                IMultiPaneContainer oldIMPC = paneContainer;
                                paneContainer = new Splitter2();
                                Control[] cl = oldIMPC.GetAllControls();
                                oldIMPC.RemoveAllControls();
                                if (cl.Length > 0)
                                {
                                    paneContainer.AddControl(0, cl[0]);
                                }
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                            else if (paneContainer is Splitter4)
                            {
                                // Shrinking from four panes to two keeps the controls at indexes 0
                                // and 1, in that order, and drops the rest.
                                IMultiPaneContainer oldIMPC = paneContainer;
                                paneContainer = new Splitter2();
                                Control[] cl = oldIMPC.GetAllControls();
                                oldIMPC.RemoveAllControls();
                                if (cl.Length > 0)
                                {
                                    if (cl.Length > 0)
                                    {
                                        paneContainer.AddControl(0, cl[0]);
                                    }
                                    if (cl.Length > 1)
                                    {
                                        paneContainer.AddControl(1, cl[1]);
                                    }
                                }
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                            else if (paneContainer is Splitter2)
                            {
                                tabLayout = MultiPaneLayout.Two;
                            }
                            else
                            {
                                paneContainer = new Splitter2();
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                        }
                        else
                        {
                            paneContainer = new Splitter2();
                            Controls.Clear();
                            Controls.Add((Control)paneContainer);
                        }
                        tabLayout = MultiPaneLayout.Two;
                        break;
                    case MultiPaneLayout.Four:
                        if (keepControls)
                        {
                            if (paneContainer is Splitter4)
                            {
                                tabLayout = MultiPaneLayout.Four;
                            }
                            else if (paneContainer is Splitter1)
                            {
                                IMultiPaneContainer oldIMPC = paneContainer;
                                paneContainer = new Splitter4();
                                Control[] cl = oldIMPC.GetAllControls();
                                oldIMPC.RemoveAllControls();
                                if (cl.Length > 0)
                                {
                                    paneContainer.AddControl(0, cl[0]);
                                }
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                            else if (paneContainer is Splitter2)
                            {
                                // Both controls of a two-pane container go to panes 0 and 1 of the
                                // new four-pane container.
                                IMultiPaneContainer oldIMPC = paneContainer;
                                paneContainer = new Splitter4();
                                Control[] cl = oldIMPC.GetAllControls();
                                oldIMPC.RemoveAllControls();
                                if (cl.Length > 0)
                                {
                                    paneContainer.AddControl(0, cl[0]);
                                }
                                if (cl.Length > 1)
                                {
                                    paneContainer.AddControl(1, cl[1]);
                                }
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                            else
                            {
                                paneContainer = new Splitter4();
                                Controls.Clear();
                                Controls.Add((Control)paneContainer);
                            }
                        }
                        else
                        {
                            paneContainer = new Splitter4();
                            Controls.Clear();
                            Controls.Add((Control)paneContainer);
                        }
                        tabLayout = MultiPaneLayout.Four;
                        break;
                }
            }
        }

        /// <summary>
        /// Hooks Enter so that focusing this container moves focus on to the control in the active
        /// pane.
        /// </summary>
        public MultiPaneContainer()
            : base()
        {
            this.Enter += new EventHandler(MultiPaneContainer_Enter);
        }

        ~MultiPaneContainer()
        {

        }


        void MultiPaneContainer_Enter(object sender, EventArgs e)
        {
            // Under Mono, selecting the view raises Enter here again before the focus has moved,
            // which would recurse without end; the nested call has nothing left to do.
            if (selectingView)
                return;
            // Asks the hosted container which control is active; when it reports none, focus stays
            // on this container.
            Control control = paneContainer.GetActiveControl();
            if (control != null)
            {
                selectingView = true;
                try
                {
                    // The try/finally clears the guard flag even if Select throws, so later Enter
                    // events are not silently skipped.
                    control.Select();
                }
                finally
                {
                    selectingView = false;
                }
            }
        }

        /// <summary>
        /// True only while control.Select() runs inside the Enter handler.
        /// </summary>
        private bool selectingView;

        public Control GetControl(int panelIndex)
        {
            // Unlike the other pass-through methods, this one has no check for an empty Controls
            // collection, so it relies on a layout having been set first.
            IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
            return container.GetControlAt(panelIndex);
        }

        /// <summary>
        /// Places a control into a pane and replaces any control that is already there.
        /// </summary>
        public void AddControl(int panelIndex, Control control)
        {
            if (Controls.Count > 0 && Controls[0] != null)
            {
                IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
                Control ctl = container.GetControlAt(panelIndex);
                // Adding the same control to the pane it already occupies returns early, so it is
                // not removed and re-added.
                if (ctl == control)
                {
                    return;
                }
                if (ctl == null)
                {
                    container.AddControl(panelIndex, control);
                }
                else
                {
                    // The current occupant is removed before the new control goes in; for example,
                    // if pane 1 holds A and B is added at 1, A leaves the container and B takes
                    // pane 1.
                    container.RemoveControl(ctl);
                    container.AddControl(panelIndex, control);
                }
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when no container is hosted, so callers must
        /// check for null.
        /// </summary>
        public Control[] GetControlList()
        {
            if (Controls.Count > 0 && Controls[0] != null)
            {
                IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
                return container.GetAllControls();
            }
            return null;
        }

        public Control GetActiveControl()
        {
            if (Controls.Count > 0 && Controls[0] != null)
            {
                IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
                return container.GetActiveControl();
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when no container is hosted; otherwise the index comes from the hosted
        /// container.
        /// </summary>
        public int GetActivePanelIndex()
        {
            if (Controls.Count > 0 && Controls[0] != null)
            {
                IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
                return container.GetActivePanelIndex();
            }
            return -1;
        }

        /// <summary>
        /// Forwards to RefreshControls on the hosted container and does nothing when no layout has
        /// been set.
        /// </summary>
        public void RefreshControl()
        {
            if (Controls.Count > 0 && Controls[0] != null)
            {
                IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
                container.RefreshControls();
            }
        }

        /// <summary>
        /// Removal goes through the hosted container, so a control that is not in any pane is
        /// handled however that container handles it.
        /// </summary>
        public void RemoveControl(Control control)
        {
            if (Controls.Count > 0 && Controls[0] != null)
            {
                IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
                container.RemoveControl(control);
            }
        }

        /// <summary>
        /// Empties the panes but keeps the current container and layout, unlike a PaneLayout change
        /// without carry-over, which swaps in a new container.
        /// </summary>
        public void RemoveAllControls()
        {
            if (Controls.Count > 0 && Controls[0] != null)
            {
                IMultiPaneContainer container = (IMultiPaneContainer)Controls[0];
                container.RemoveAllControls();
            }
        }
    }
}
