using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ELROTIA.Components
{
    /// <summary>
    /// Collapseed is the spelling the main window (Oblevex MainApplication) uses for Collapsed.
    /// </summary>
    public enum SplitterState
    {
        Collapsed,
        Expanded,
        Collapseed = Collapsed
    }

    /// <summary>
    /// How the grip in the middle of the splitter is drawn.
    /// </summary>
    public enum VisualStyles
    {
        Office2003,
        Mozilla
    }

    /// <summary>
    /// Splitter with a grip in its middle: a click on the grip hides ControlToHide (or shows it
    /// again), elsewhere the splitter drags as usual. State is already switched when the Click
    /// event is raised, so Click handlers read the new state.
    /// </summary>
    public class CollapsibleSplitter : Splitter
    {
        private const int GripLength = 115;

        private Control controlToHide;
        private SplitterState state = SplitterState.Expanded;
        private VisualStyles visualStyle = VisualStyles.Mozilla;
        private Border3DStyle borderStyle3D = Border3DStyle.Flat;
        private bool pressedOnGrip;

        public int AnimationDelay { get; set; } = 20;
        public int AnimationStep { get; set; } = 20;
        public bool UseAnimations { get; set; }

        /// <summary>
        /// When true the parent form grows by the control's size on Expand and shrinks by it on
        /// Collapse, so the other controls keep their sizes.
        /// </summary>
        public bool ExpandParentForm { get; set; }

        public Control ControlToHide
        {
            get { return controlToHide; }
            set { controlToHide = value; }
        }

        public Border3DStyle BorderStyle3D
        {
            get { return borderStyle3D; }
            set { borderStyle3D = value; Invalidate(); }
        }

        public VisualStyles VisualStyle
        {
            get { return visualStyle; }
            set { visualStyle = value; Invalidate(); }
        }

        public SplitterState State
        {
            get { return state; }
            set
            {
                if (value == SplitterState.Collapsed)
                    Collapse();
                else
                    Expand();
            }
        }

        public bool IsCollapsed
        {
            get { return state == SplitterState.Collapsed; }
        }

        public void Collapse()
        {
            if (controlToHide != null && controlToHide.Visible)
            {
                if (UseAnimations)
                    Animate(true);
                controlToHide.Visible = false;
                ResizeParentForm(-1);
            }
            state = SplitterState.Collapsed;
            Invalidate();
        }

        public void Expand()
        {
            if (controlToHide != null && !controlToHide.Visible)
            {
                ResizeParentForm(1);
                if (UseAnimations)
                    Animate(false);
                else
                    controlToHide.Visible = true;
            }
            state = SplitterState.Expanded;
            Invalidate();
        }

        private bool IsVertical
        {
            get { return Dock == DockStyle.Left || Dock == DockStyle.Right; }
        }

        /// <summary>
        /// Shrinks (or grows back) the control in AnimationStep pixel steps, AnimationDelay ms
        /// apart; its own size is restored at the end.
        /// </summary>
        private void Animate(bool collapse)
        {
            int full = IsVertical ? controlToHide.Width : controlToHide.Height;
            controlToHide.Visible = true;
            for (int i = 0; i <= full; i += Math.Max(1, AnimationStep))
            {
                int size = collapse ? full - i : i;
                if (IsVertical) controlToHide.Width = size; else controlToHide.Height = size;
                Parent?.Refresh();
                Thread.Sleep(AnimationDelay);
            }
            if (IsVertical) controlToHide.Width = full; else controlToHide.Height = full;
        }

        private void ResizeParentForm(int sign)
        {
            Form form = FindForm();
            if (!ExpandParentForm || form == null || form.WindowState == FormWindowState.Maximized)
                return;
            if (IsVertical)
                form.Width += sign * controlToHide.Width;
            else
                form.Height += sign * controlToHide.Height;
        }

        private Rectangle GripRectangle
        {
            get
            {
                if (IsVertical)
                    return new Rectangle(0, (Height - GripLength) / 2, Width, GripLength);
                return new Rectangle((Width - GripLength) / 2, 0, GripLength, Height);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressedOnGrip = GripRectangle.Contains(e.Location);
            // A collapsed splitter does not drag: the hidden control has no size to set.
            if (!pressedOnGrip && state == SplitterState.Expanded)
                base.OnMouseDown(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (pressedOnGrip)
            {
                pressedOnGrip = false;
                if (state == SplitterState.Collapsed)
                    Expand();
                else
                    Collapse();
            }
            base.OnClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Cursor = GripRectangle.Contains(e.Location) || state == SplitterState.Collapsed
                ? Cursors.Hand : (IsVertical ? Cursors.VSplit : Cursors.HSplit);
            base.OnMouseMove(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle grip = GripRectangle;
            ControlPaint.DrawBorder3D(g, ClientRectangle, borderStyle3D);
            if (visualStyle == VisualStyles.Mozilla)
            {
                // Mozilla: a raised bar with ridges across it.
                ControlPaint.DrawBorder3D(g, grip, Border3DStyle.RaisedInner);
                for (int i = 4; i < GripLength - 4; i += 3)
                {
                    if (IsVertical)
                        g.DrawLine(SystemPens.ControlDark, grip.X + 1, grip.Y + i, grip.Right - 2, grip.Y + i);
                    else
                        g.DrawLine(SystemPens.ControlDark, grip.X + i, grip.Y + 1, grip.X + i, grip.Bottom - 2);
                }
            }
            else
            {
                // Office 2003: a row of dots.
                for (int i = 4; i < GripLength - 4; i += 4)
                {
                    Rectangle dot = IsVertical
                        ? new Rectangle(grip.X + grip.Width / 2 - 1, grip.Y + i, 2, 2)
                        : new Rectangle(grip.X + i, grip.Y + grip.Height / 2 - 1, 2, 2);
                    g.FillRectangle(SystemBrushes.ControlDarkDark, dot);
                }
            }
        }
    }
}
