/*
 * Builds a fixed About dialog showing the product name, the product version and the user name
 * reported by the application.
 */
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    /// <summary>Product name, version and licence holder.</summary>
    public class frmAbout : Form
    {
        public frmAbout(IApplication app)
        {
            Text = "About";
            ClientSize = new Size(360, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Label info = new Label { Left = 12, Top = 12, Width = 336, Height = 70 };
            info.Text = string.Format("{0}\r\nVersion {1}\r\nUser: {2}", Application.ProductName, Application.ProductVersion, app.GetUserName());
            Button ok = new Button { Text = "OK", Left = 273, Top = 95, Width = 75, DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { info, ok });
            // One button serves both Enter and Escape.
            AcceptButton = CancelButton = ok;
        }
    }
}
