using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Text box laid over a chart to type a text annotation. BackAlpha is the opacity of its
    /// background (0 shows the chart through it).
    /// </summary>
    public class TransparentTextBox : TextBox
    {
        private int backAlpha = 255;

        public TransparentTextBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public int BackAlpha
        {
            get { return backAlpha; }
            set
            {
                backAlpha = value;
                BackColor = Color.FromArgb(value, BackColor);
            }
        }
    }
}
