/*
 * Watches the messages of a window it is attached to, so that the window's focus loss can be
 * reported and extra drawing can be added after its normal painting. When a DeActivate subscriber
 * exists, WM_KILLFOCUS raises the event and the message is not passed on. WM_PAINT always runs
 * default painting first and then may add a dotted rectangle. Every other message goes to the base
 * handler.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ELROTIA.Components
{
    internal class MessageTool : NativeWindow
    {
        private const int WM_WINDOWPOSCHANGING = 0x0046;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_KILLFOCUS = 0x0008;
        private const int WM_PAINT = 0x000F;

        private DeActivateEventHandler deActivateHandler;
        /// <summary>
        /// Read once, when the instance is created, and used on every paint to decide whether the
        /// rectangle is drawn.
        /// </summary>
        private OperatingSystem osInfo = Environment.OSVersion;
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

        }

        public event DeActivateEventHandler DeActivate
        {
            // Synchronized makes add and remove lock on this instance, so concurrent subscriptions
            // don't lose each other's delegates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                deActivateHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                deActivateHandler -= value;
            }
        }

        [DllImport("User32", SetLastError = true)]
        private static extern int GetClientRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("User32", SetLastError = true)]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("User32", SetLastError = true)]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("User32", SetLastError = true)]
        private static extern int DrawFocusRect(IntPtr hDC, ref RECT lpRect);

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_KILLFOCUS)
            {
                // With no subscriber, focus loss falls through to base.WndProc and is handled
                // normally.
                if (deActivateHandler != null)
                {
                    deActivateHandler();
                    return;
                }
            }

            //For Xp this code will draw a dotted frame inside the 
            //tooltip control for disabled tooltips. It is a compromise to
            //make them recognizable as disabled controls because Xp made
            //all the balloons to the same light yellow color.
            if (m.Msg == WM_PAINT)
            {
                // Default painting runs first, so the rectangle is drawn on top of it.
                DefWndProc(ref m);
                //This feature is made only for Xp before the change of colors
                if (osInfo.Version.Major > 5 || osInfo.Version.Minor < 1)
                {
                    return;
                }
                IntPtr handle;
                RECT r;
                r = new RECT();
                GetClientRect(m.HWnd, ref r);
                // For a 200x80 client area on a single-line control, the rectangle becomes left
                // 12, top 48, right 186, bottom 69.
                r.left = 12;
                if (multiline)
                {
                    r.top = 50;
                }
                else
                {
                    r.top = 48;
                }
                r.right -= 14;
                r.bottom -= 11;
                // The device context is released only when GetDC returned a non-zero handle.
                handle = GetDC(m.HWnd);
                if (handle != IntPtr.Zero)
                {
                    DrawFocusRect(handle, ref r);
                    ReleaseDC(m.HWnd, handle);
                }
                return;
            }
            base.WndProc(ref m);
        }
        public MessageTool()
            : base()
        {
        }
        /// <summary>
        /// Picks the rectangle's top edge during painting: 50 when true, 48 when false.
        /// </summary>
        public bool multiline;
    }

    public delegate void DeActivateEventHandler();
    public enum BalloonAlignment { TopLeft, TopMiddle, TopRight, LeftMiddle, RightMiddle, BottomLeft, BottomMiddle, BottomRight }
    public enum BalloonPosition { Absolute, Track }
}
