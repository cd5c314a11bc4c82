/*
 * A small modal prompt. The caller sets PasswordLebel and optionally Password, then shows the
 * dialog, and on OK reads Password back from the masked text box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Oblevex
{
    /// <summary>Asks for a project password; PasswordLebel is the prompt.</summary>
    public class frmPasswordProtection : Form
    {
        private Label lblPassword;
        private TextBox txtPassword;

        public frmPasswordProtection()
        {
            Text = "Password";
            ClientSize = new Size(320, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            lblPassword = new Label { Left = 8, Top = 8, Width = 300 };
            txtPassword = new TextBox { Left = 8, Top = 32, Width = 300, UseSystemPasswordChar = true };
            // OK and Cancel close the dialog only through their DialogResult; the form does no
            // check of its own, so an empty entry comes back as an empty string.
            Button ok = new Button { Text = "OK", Left = 152, Top = 66, Width = 75, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 233, Top = 66, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lblPassword, txtPassword, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string PasswordLebel
        {
            get { return lblPassword.Text; }
            set { lblPassword.Text = value; }
        }

        /// <summary>
        /// Reads and writes the text box directly, so a value set before showing appears in the
        /// box, masked.
        /// </summary>
        public string Password
        {
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }
    }
}
