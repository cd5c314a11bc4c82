/*
 * Hosts at most one control, docked to fill the whole area, behind the multi-pane container
 * interface, so callers can treat it as a one-panel layout. AddControl replaces whatever is shown,
 * while RemoveAllControls first terminates a hosted plugin and then clears. The activeControl
 * field is the shared state that every query reads. When focus enters the container, it is passed
 * on to the hosted control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ELROTIA.Interfaces;


namespace ELROTIA.Components
{
	public class Splitter1 : System.Windows.Forms.ContainerControl, IMultiPaneContainer
	{
        /// <summary>
        /// Holds the single hosted control, or null when empty. AddControl and both remove methods
        /// keep it in step with Controls.
        /// </summary>
        private Control activeControl = null;
        public Panel pan;
		private System.ComponentModel.IContainer components;

		public Splitter1()
		{
			InitializeComponent();
            this.Enter += new EventHandler(Splitter1_Enter);
		}
        ~Splitter1()
        {
        }
        private void Splitter1_Enter(object sender, EventArgs e)
        {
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
        /// Set only while Splitter1_Enter is forwarding focus.
        /// </summary>
        private bool selectingView;
        public void AddControl(int panelIndex, Control control)
        {
            if (control != null)
            {
                if (Controls.Count > 0)
                {
                    // Re-adding the control already shown changes nothing, but it is still
                    // reselected below.
                    if (Controls[0] != control)
                    {
                        Controls.Clear();
                        control.Dock = DockStyle.Fill;
                        Controls.Add(control);
                        activeControl = control;
                    }
                }
                else
                {
                    control.Dock = DockStyle.Fill;
                    Controls.Add(control);
                    activeControl = control;
                }
                // Runs on both branches, so focus lands on the hosted control even when it was
                // already shown.
                activeControl.Select();
            }
        }
        /// <summary>
        /// Ignores its argument and clears whatever is hosted, without the plugin Terminate call
        /// that RemoveAllControls makes.
        /// </summary>
        public void RemoveControl(Control control)
        {
            Controls.Clear();
            activeControl = null;
        }
        public void RemoveAllControls()
        {
            Control control = null;

            if (Controls.Count > 0)
            {
                control = Controls[0];
            }
            // The is test is false for null, so an empty container skips Terminate.
            if (control is IPlugin)
            {
                IPlugin plugin = (IPlugin)control;

                plugin.Terminate();
            }
            Controls.Clear();
            activeControl = null;
        }
        public Control[] GetAllControls()
        {
            // Always returns a one-element array, whose element is null when nothing is hosted.
            Control [] controls = new Control[1];    

            controls[0] = activeControl;
            return controls;
        }
        public Control GetActiveControl()
        {
            return activeControl;
        }
        public void RefreshControls()
        {
            if (activeControl != null)
            {
                activeControl.Refresh();
            }
        }
        /// <summary>
        /// Only index 0 can yield a control; any other index returns null.
        /// </summary>
        public Control GetControlAt(int index)
        {
            if (index == 0)
            {
                if (activeControl != null)
                {
                    return activeControl;
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Passing null while empty returns 0, since activeControl is then null too.
        /// </summary>
        public int GetPanelIndexOf(Control control)
        {
            if (activeControl == control)
            {
                return 0;
            }
            return -1;
        }
        public int GetActivePanelIndex()
        {
            return 0;
        }
        public int GetView()
        {
            return (int)MultiPaneLayout.One;
        }
        public int GetOrientation()
        {
            return (int)MultiPaneOrientation.Horizontal;
        }
        /// <summary>
        /// Does nothing; GetOrientation keeps reporting Horizontal whatever value is passed.
        /// </summary>
        public void SetOrientation(int orient)
        {
        }
		protected override void Dispose( bool disposing )
		{
            activeControl = null;
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // Splitter1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "Splitter1";
            this.Dock = DockStyle.Fill;
            this.ResumeLayout(false);
		}
	}
}
