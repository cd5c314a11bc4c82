/*
 * Builds its three controls in code at fixed positions inside a borderless, centred 400 x 165
 * window kept out of the taskbar. The status label and progress bar are public so the loading code
 * can update them. The four string properties must be set before the form is shown, since they are
 * read only once, when it loads.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Oblevex
{
    /// <summary>Splash window shown while MainApplication loads: licence holder, load status and progress.</summary>
    public class frmActivation : Form
    {
        public Label lblLoadStatus;
        public ProgressBar progBar;
        private Label lblInfo;

        public string UserName { get; set; }
        public string CompanyName { get; set; }
        public string LicenseTo { get; set; }
        public string DaysLeft { get; set; }

        public frmActivation()
        {
            lblInfo = new Label { Left = 12, Top = 12, Width = 376, Height = 90 };
            lblLoadStatus = new Label { Left = 12, Top = 110, Width = 376, Text = "Loading..." };
            // Progress is in percent; setting Value outside 0..100 makes ProgressBar throw
            // ArgumentOutOfRangeException.
            progBar = new ProgressBar { Left = 12, Top = 135, Width = 376, Height = 16, Minimum = 0, Maximum = 100 };
            Controls.AddRange(new Control[] { lblInfo, lblLoadStatus, progBar });
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 165);
            ShowInTaskbar = false;
            Text = "Loading";
            // Runs once on Load, so later changes to the four properties are not shown; a null
            // property becomes an empty line.
            Load += (s, e) => lblInfo.Text = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}", UserName, CompanyName, LicenseTo, DaysLeft);
        }
    }
}
