/*
 * Swallows every key press and left-button mouse press, release or double-click before any control
 * gets it, and sets bCanceled when a swallowed key is Escape; other messages pass on.
 */
using System;
using System.Windows.Forms;

namespace ELROTIA.Interfaces
{
    public class KeyMessageFilter : IMessageFilter
    {
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_PAINT = 0x000F;
        private const int WM_LEFTMOUSEDOWN = 0x201;
        private const int WM_LEFTMOUSEUP = 0x202;
        private const int WM_LEFTMOUSEDBL = 0x203;

        public bool bCanceled;

        #region IMessageFilter Members

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN)
            {
                // The low 16 bits of WParam hold the virtual-key code, which casts straight to
                // Keys.
                Keys key = (Keys)((int)(IntPtr)m.WParam & 0xFFFF);
                if (m.Msg == WM_KEYDOWN && key == Keys.Escape)
                {
                    // Nothing here resets the flag, so once set it stays true.
                    this.bCanceled = true;
                }
                return true;
            }
            else if (m.Msg == WM_LEFTMOUSEDOWN || m.Msg == WM_LEFTMOUSEUP || m.Msg == WM_LEFTMOUSEDBL)
            {
                return true;
            }
            else
                return false;
        }

        #endregion
    }
}
