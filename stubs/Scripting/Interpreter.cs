// Stands in for the script interpreter Scripting.dll that MainApplication.MenuItemOnClick_Script loads by reflection
// (none of the program's projects holds it): only the two members the menu calls. Its window says scripting is not available and runs nothing.
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Scripting
{
    public class Interpreter
    {
        IApplication app;

        public bool SetApplication(IApplication app)
        {
            this.app = app;
            return true;
        }

        public void ShowDialog()
        {
            using (Form f = new Form { Name = "frmScript", Text = "Script", ClientSize = new Size(320, 90), FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent })
            {
                Button close = new Button { Name = "btnClose", Text = "Close", Left = 235, Top = 56, Width = 75, DialogResult = DialogResult.Cancel };
                f.Controls.Add(new Label { Text = "Scripting is not available in this build.", Left = 10, Top = 16, Width = 300 });
                f.Controls.Add(close);
                f.AcceptButton = f.CancelButton = close;
                f.ShowDialog(app.GetMainWindow());
            }
        }
    }
}
