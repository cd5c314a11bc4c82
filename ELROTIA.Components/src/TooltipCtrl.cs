using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Components
{
    /// <summary>
    /// Message kinds callers pass as the second argument of TooltipCtrl.Show (most pass the plain 1).
    /// </summary>
    public enum MessageType
    {
        ErrorMessage = 1
    }

    /// <summary>
    /// Balloon tip the dialogs point at the control whose input is wrong (or at an info link).
    /// One balloon at a time: showing a new one hides the last.
    /// </summary>
    public class TooltipCtrl : Component
    {
        /// <summary>
        /// How long a balloon stays, in units of TimeUnit; the same values as MessageType.
        /// </summary>
        public enum Duration
        {
            ErrorMessage = MessageType.ErrorMessage
        }

        /// <summary>
        /// Corner of the control the balloon's stem points at.
        /// </summary>
        public enum ToolTipPosition
        {
            BottomLeft,
            TopRight
        }

        /// <summary>
        /// Milliseconds a balloon of Duration 1 (ErrorMessage) stays.
        /// </summary>
        private const int TimeUnit = 5000;

        private ToolTip balloon;
        private Control shownOn;

        /// <summary>
        /// Points the balloon at the bottom left of control for duration units of TimeUnit.
        /// </summary>
        public void Show(Control control, int duration, string text, string title, ToolTipIcon icon)
        {
            Show(control, ToolTipPosition.BottomLeft, duration * TimeUnit, text, title, icon);
        }

        /// <summary>
        /// Points the balloon at the given corner of control, for the time of an error message.
        /// </summary>
        public void Show(Control control, ToolTipPosition position, string text, string title, ToolTipIcon icon)
        {
            Show(control, position, (int)Duration.ErrorMessage * TimeUnit, text, title, icon);
        }

        private void Show(Control control, ToolTipPosition position, int time, string text, string title, ToolTipIcon icon)
        {
            if (balloon == null)
            {
                balloon = new ToolTip();
                balloon.IsBalloon = true;
            }
            if (shownOn != null && !shownOn.IsDisposed)
            {
                balloon.Hide(shownOn);
            }
            balloon.ToolTipTitle = title;
            balloon.ToolTipIcon = icon;
            Point at = position == ToolTipPosition.TopRight ? new Point(control.Width, 0) : new Point(0, control.Height);
            shownOn = control;
            balloon.Show(text, control, at, time);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && balloon != null)
            {
                balloon.Dispose();
                balloon = null;
            }
            base.Dispose(disposing);
        }
    }
}

namespace TooltipControl
{
    /// <summary>
    /// TooltipCtrl's former namespace, still imported by ELROTIA.Plugins.MatrixViewer.Grid,
    /// ELROTIA.Plugins.MatrixViewer.Plots and WeightCtrl (`using TooltipControl;`); a
    /// namespace exists for other assemblies only through a type in it. The control is
    /// ELROTIA.Components.TooltipCtrl.
    /// </summary>
    public static class TooltipNamespace
    {
    }
}
