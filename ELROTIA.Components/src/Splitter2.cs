/*
 * Splits the control into two docked panes divided by a draggable splitter, each pane hosting at
 * most one viewer at Controls[0]. Clicking a pane or moving focus into it makes it the selected
 * pane. It also records that pane's viewer as activeControl, and the selected pane alone is
 * painted with a thick black frame. The split is reset to half the width or height on load, on
 * resize, on a splitter double-click and whenever the orientation changes. The IMultiPaneContainer
 * methods add, find, refresh and remove viewers by pane index 0 or 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ELROTIA.Interfaces;

namespace ELROTIA.Components
{
    public class Splitter2 : System.Windows.Forms.UserControl, IMultiPaneContainer
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Viewer last chosen by a click, by focus entering its pane or by AddControl. It stays
        /// null until one of these happens, and RemoveControl does not clear it, so it can name a
        /// viewer that no longer sits in either pane.
        /// </summary>
        private Control activeControl;
        /// <summary>
        /// Set directly in the constructor without redocking, because the designer already docks
        /// panel1 Left, which matches Vertical.
        /// </summary>
        private System.Windows.Forms.Orientation orientation;
        private System.ComponentModel.IContainer components;

        public Splitter2()
        {
            InitializeComponent();

            // Fills whatever area the host gives it, so the Resize handler sees every change of
            // the host's size.
            this.Dock = DockStyle.Fill;
            orientation = Orientation.Vertical;

            // The 4-pixel selection pen is centred on the client edge, so about 2 pixels fall
            // inside the pane. This 2-pixel padding keeps the docked viewer from covering them.
            panel1.Padding = new Padding(2);
            panel2.Padding = new Padding(2);

            // NOTES: Sometimes the question arises as to what panel to select after close events

            panel1Selected = true;

            // Mouse downs for ability to select other panels

            panel1.MouseDown += new MouseEventHandler(panel1_MouseDown);
            // These fire only for clicks on the pane's own visible area, its padding. AddControl
            // hooks the same handlers to each viewer's MouseDown so that clicks inside the viewer
            // also select the pane.
            panel2.MouseDown += new MouseEventHandler(panel2_MouseDown);

            // Other events
            panel1.Enter += new EventHandler(panel1_Enter);
            panel2.Enter += new EventHandler(panel2_Enter);
            panel1.Paint += new PaintEventHandler(panel1_Paint);
            panel2.Paint += new PaintEventHandler(panel2_Paint);
            splitter.DoubleClick += new EventHandler(splitter_DoubleClick);
            splitter.SplitterMoved += new SplitterEventHandler(splitter_SplitterMoved);
            // Load and Resize both recentre the split. Enter hands focus back to the active
            // viewer.
            this.Load += new EventHandler(Splitter2_Load);
            this.Resize += new EventHandler(Splitter2_Resize);
            this.Enter += new EventHandler(Splitter2_Enter);
        }

        private void splitter_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The frame is drawn around the panel's client area, so both panes are repainted
            // whole after the split moves.
            panel1.Invalidate();
            panel2.Invalidate();
        }

        /// <summary>
        /// Raised when focus moves to the pane or to anything inside it. This keeps keyboard
        /// navigation and the selection frame in step.
        /// </summary>
        void panel2_Enter(object sender, EventArgs e)
        {
            if (panel2.Controls.Count > 0)
            {
                activeControl = panel2.Controls[0];
            }

            panel1Selected = false;

            // Repaint selection rectangle

            panel1.Invalidate(false);
            panel2.Invalidate(false);
        }

        void panel1_Enter(object sender, EventArgs e)
        {
            if (panel1.Controls.Count > 0)
            {
                activeControl = panel1.Controls[0];
            }

            panel1Selected = true;

            // Repaint selection rectangle

            panel1.Invalidate(false);
            panel2.Invalidate(false);
        }

        void Splitter2_Enter(object sender, EventArgs e)
        {
            // When focus comes back into the container, it returns to the last active viewer
            // rather than to the first tab stop.
            // Under Mono, selecting the view raises Enter here again before the focus has moved,
            // which would recurse without end; the nested call has nothing left to do.
            if (activeControl != null && !selectingView)
            {
                selectingView = true;
                try
                {
                    activeControl.Select();
                }
                finally
                {
                    selectingView = false;
                }
            }
        }

        /// <summary>
        /// Set only while Splitter2_Enter is inside activeControl.Select(). The try/finally resets
        /// it even if Select throws.
        /// </summary>
        private bool selectingView;

        void Splitter2_Resize(object sender, EventArgs e)
        {
            CenterSplits();
        }

        /// <summary>
        /// Parent is this control, and SplitPosition sizes panel1, the control docked before the
        /// splitter. At the designer size of 426 by 360, vertical gives 426 / 2 = 213 and
        /// horizontal gives 360 / 2 = 180, with integer division dropping any half pixel.
        /// </summary>
        private void CenterSplits()
        {
            if (orientation == Orientation.Vertical)
            {
                splitter.SplitPosition = splitter.Parent.ClientSize.Width / 2;
            }
            else
            {
                splitter.SplitPosition = splitter.Parent.ClientSize.Height / 2;
            }
        }

        void Splitter2_Load(object sender, EventArgs e)
        {
            CenterSplits();
        }

        private void DrawSelectionRectangle( Graphics g, Rectangle rect )
        {
            // Width 4 with the rectangle equal to the client rectangle. Part of the stroke lands
            // outside the drawable area, leaving a frame about 2 pixels wide visible.
            Pen rectPen = new Pen( Color.Black, 4 );

            g.DrawRectangle( rectPen, rect );
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            // panel1Selected is the only selection state, so exactly one pane shows the frame at
            // any time.
            if (!panel1Selected)
            {
                // Draw selection rectangle around bottom panel

                DrawSelectionRectangle( e.Graphics, panel2.ClientRectangle );
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            if (panel1Selected)
            {
                // Draw selection rectangle around top panel

                DrawSelectionRectangle( e.Graphics, panel1.ClientRectangle );
            }
        }

        void splitter_DoubleClick(object sender, EventArgs e)
        {
            CenterSplits();
        }

        /// <summary>
        /// Same bookkeeping as panel1_Enter, but a click on the padding does not move keyboard
        /// focus by itself.
        /// </summary>
        void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (panel1.Controls.Count > 0)
            {
                activeControl = panel1.Controls[0];
            }

            panel1Selected = true;

            // Repaint selection rectangle

            panel1.Invalidate(false);
            panel2.Invalidate(false);
        }

        void panel2_MouseDown(object sender, MouseEventArgs e)
        {
            if (panel2.Controls.Count > 0)
            {
                activeControl = panel2.Controls[0];
            }

            panel1Selected = false;

            // Repaint selection rectangle

            panel1.Invalidate(false);
            panel2.Invalidate(false);
        }

        #region IMultiPaneContainer Members

        //Keeps track of which panel had focus
        private bool panel1Selected = true;

        //Current Orientation of the splitter
        public System.Windows.Forms.Orientation Orientation
        {
            get
            {
                return orientation;
            }

            set
            {
                // The designer's Controls.Add order puts panel1 at the edge, the splitter next to
                // it and panel2 in the rest. That holds for Left and for Top docking, so only the
                // dock sides change here.
                if (value == Orientation.Vertical)
                {
                    panel1.Dock = DockStyle.Left;
                    splitter.Dock = DockStyle.Left;
                    splitter.Width = 3;   // Mono keeps a re-docked splitter's old size
                    panel2.Dock = DockStyle.Fill;
                    orientation = value;
                    CenterSplits();
                }
                else
                {
                    panel1.Dock = DockStyle.Top;
                    splitter.Dock = DockStyle.Top;
                    splitter.Height = 3;
                    panel2.Dock = DockStyle.Fill;
                    // The field is set before CenterSplits because CenterSplits reads it to pick
                    // width or height.
                    orientation = value;
                    CenterSplits();
                }
            }
        }

        //Method for adding a control to the pane
        public void AddControl(int panelIndex, Control control)
        {
            if (control != null)
            {
                control.Dock = DockStyle.Fill;

                switch (panelIndex)
                {
                    case 0:

                        if (panel1.Controls.Count > 0)
                        {
                            // Adding the viewer already in the pane changes nothing. This avoids a
                            // second MouseDown subscription that would run the handler twice per
                            // click.
                            if (panel1.Controls[0] != control)
                            {
                                panel1.Controls.Clear();
                                panel1.Controls.Add(control);
                                control.MouseDown += new MouseEventHandler(panel1_MouseDown);
                                activeControl = control;
                            }
                        }
                        else
                        {
                            panel1.Controls.Add(control);
                            control.MouseDown += new MouseEventHandler(panel1_MouseDown);
                            activeControl = control;
                        }

                        // Only pane 0 makes the added viewer active and focused. Pane 1 leaves
                        // activeControl unchanged unless it replaces the active viewer, and any
                        // other index is ignored.
                        activeControl.Select();

                        break;

                    case 1:

                        if (panel2.Controls.Count > 0)
                        {
                            if (panel2.Controls[0] != control)
                            {
                                panel2.Controls.Clear();
                                panel2.Controls.Add(control);
                                control.MouseDown += new MouseEventHandler(panel2_MouseDown);
                            }
                        }
                        else
                        {
                            panel2.Controls.Add(control);
                            control.MouseDown += new MouseEventHandler(panel2_MouseDown);
                        }

                        // A viewer put in place of the active one, cleared above or removed just
                        // before, becomes the active one.
                        if (activeControl != null && GetPanelIndexOf(activeControl) == -1)
                        {
                            activeControl = control;
                        }

                        break;
                }
            }
        }

        // Returns an array of all the controls
        public Control[] GetAllControls()
        {
            List<Control> controlList = new List<Control>();

            if (panel1.Controls.Count > 0 && panel1.Controls[0] != null)
                controlList.Add(panel1.Controls[0]);

            if (panel2.Controls.Count > 0 && panel2.Controls[0] != null)
                controlList.Add(panel2.Controls[0]);

            return controlList.ToArray();
        }

        //Returns a reference to current active control
        public Control GetActiveControl()
        {
            return activeControl;
        }

        // 0 or 1 depending on currently active single pane
        public int GetActivePanelIndex()
        {
            if (panel1.Controls.Count > 0 && panel1.Controls[0] != null)
            {
                if ( panel1.Controls[0] == activeControl )
                {
                    return 0;
                }
            }

            if (panel2.Controls.Count > 0 && panel2.Controls[0] != null)
            {
                if ( panel2.Controls[0] == activeControl )
                {
                    return 1;
                }
            }

            return -1;
        }

        //Invalidates both controls
        public void RefreshControls()
        {
            if (panel1.Controls.Count > 0 && panel1.Controls[0] != null)
            {
                panel1.Controls[0].Refresh();
            }

            if (panel2.Controls.Count > 0 && panel2.Controls[0] != null)
            {
                panel2.Controls[0].Refresh();
            }
        }

        //Remove given control from splitter
        public void RemoveControl(Control control)
        {
            if (panel1.Controls.Count > 0 && panel1.Controls.Contains(control))
            {
                control.MouseDown -= new MouseEventHandler(panel1_MouseDown);
                panel1.Controls.Remove(control);
            }
            else if (panel2.Controls.Count > 0 && panel2.Controls.Contains(control))
            {
                control.MouseDown -= new MouseEventHandler(panel2_MouseDown);
                panel2.Controls.Remove(control);
            }
        }

        //Remove all controls
        public void RemoveAllControls()
        {
            if (panel1.Controls.Count > 0)
            {
                foreach (Control c in panel1.Controls)
                {
                    RemoveControl( c );

                    if (c is IPlugin)
                    {
                        IPlugin plugin = (IPlugin)c;
                        plugin.Terminate();
                        c.Dispose();
                    }                    
                    
                }
            }

            if (panel2.Controls.Count > 0)
            {
                foreach (Control c in panel2.Controls)
                {
                    RemoveControl(c);

                    if (c is IPlugin)
                    {
                        IPlugin plugin = (IPlugin)c;
                        plugin.Terminate();
                        c.Dispose();
                    }
                }
            }
        }

        // Get the control at the 0 or 1 pane position
        public Control GetControlAt(int panelIndex)
        {
            switch (panelIndex)
            {
                case 0: // panel1
                    if (panel1.Controls.Count > 0)
                        return panel1.Controls[0];
                    break;

                case 1: // panel2
                    if (panel2.Controls.Count > 0)
                        return panel2.Controls[0];
                    break;
            }

            return null;
        }

        // Find the index of a given control (0 or 1)
        // Returns -1 if not found
        public int GetPanelIndexOf(Control control)
        {
            if (panel1.Controls.Count > 0 &&
                panel1.Controls[0] == control)
            {
                return 0;
            }

            if (panel2.Controls.Count > 0 &&
                panel2.Controls[0] == control)
            {
                return 1;
            }

            return -1;
        }

        // Get/Set Methods

        public int GetView()
        {
            // Get current view of splitter
            return 2;
        }

        /// <summary>
        /// Horizontal maps to 0 and every other value to 1, matching SetOrientation so that
        /// SetOrientation(GetOrientation()) restores the same layout.
        /// </summary>
        public int GetOrientation()
        {
            if (orientation == Orientation.Horizontal)
            {
                return 0;
            }
            else // Orientation.Vertical
            {
                return 1;
            }
        }

        /// <summary>
        /// Any argument other than 0 selects Vertical. The setter call redocks the panes and
        /// recentres the split as well.
        /// </summary>
        public void SetOrientation(int orient)
        {
            if (orient == 0)
            {
                Orientation = Orientation.Horizontal;
            }
            else
            {
                Orientation = Orientation.Vertical;
            }
        }
        #endregion

        #region Windows Form Designer generated code
        
        //This method is required for Windows Form designer support.
        //Do not change the method contents inside the source code editor. The Forms designer might
        //not be able to load this method if it was changed manually.
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitter = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Size = new System.Drawing.Size(204, 360);
            this.panel1.TabIndex = 0;
            // 
            // splitter
            // 
            this.splitter.Location = new System.Drawing.Point(204, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(3, 360);
            this.splitter.TabIndex = 1;
            this.splitter.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitter.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(207, 0);
            this.panel2.Name = "panel2";
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Size = new System.Drawing.Size(219, 360);
            this.panel2.TabIndex = 2;
            // 
            // Splitter2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.panel1);
            this.Name = "Splitter2";
            this.Size = new System.Drawing.Size(426, 360);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// When disposing, the designer container is released first. base.Dispose then disposes the
        /// child panels, the splitter and any viewers still inside them.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }
    }
}
