/*
 * A sign-in dialog that first checks the entered name and password against the stored user read
 * through LoginDetails. If they don't match, it tries the name as a Windows account through
 * Authorizer.impersonateValidUser. On success it fills username, securityIdentifier and
 * isSystemUser and sets DialogResult.OK, which closes the dialog; the caller reads those public
 * fields after ShowDialog returns. On failure the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Components.Authenticate
{
    /// <summary>
    /// Login dialog shown by StandaloneVerify once the product is activated. The user kept in
    /// Login.xml (LoginDetails) signs in with its password; any other name is taken as a Windows
    /// account ("domain\user" or "user") and checked through Authorizer.
    /// </summary>
    public class frmLogin : Form
    {
        public bool isPasswordRq;
        public string username = string.Empty;
        public string securityIdentifier = string.Empty;
        public bool isSystemUser;

        LoginDetails details = new LoginDetails();
        TextBox txtUser = new TextBox();
        TextBox txtPassword = new TextBox();

        public frmLogin()
        {
            // The comparison ignores case, so a stored "TRUE" or "True" gives true, while "yes" or
            // an empty value gives false.
            isPasswordRq = string.Compare(details.IsPasswordReq, "true", true) == 0;
            // These start as the stored user's values, so a caller that reads them after Cancel
            // still sees the stored user.
            username = details.UserName;
            securityIdentifier = details.AuthInfo;

            Label lblUser = new Label();
            lblUser.Text = "User name:";
            lblUser.SetBounds(12, 15, 75, 20);
            Label lblPassword = new Label();
            lblPassword.Text = "Password:";
            lblPassword.SetBounds(12, 45, 75, 20);
            txtUser.SetBounds(90, 12, 170, 20);
            txtUser.Text = details.UserName;
            txtPassword.SetBounds(90, 42, 170, 20);
            txtPassword.UseSystemPasswordChar = true;
            Button btnOK = new Button();
            btnOK.Text = "&OK";
            btnOK.SetBounds(104, 75, 75, 25);
            // The OK button has no DialogResult of its own, so it closes the form only when
            // btnOK_Click sets one; Cancel closes through its DialogResult without a handler.
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "&Cancel";
            btnCancel.SetBounds(185, 75, 75, 25);
            btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { lblUser, txtUser, lblPassword, txtPassword, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(272, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = RegistryAccess.APPLICATION_NAME + " - Login";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Both comparisons are exact and case-sensitive, and the stored user is tried first,
            // so it wins over a Windows account with the same name.
            if (txtUser.Text == details.UserName && txtPassword.Text == details.Password)
            {
                username = details.UserName;
                securityIdentifier = details.AuthInfo;
                isSystemUser = false;
                this.DialogResult = DialogResult.OK;
                return;
            }
            // For example, "CORP\jdoe" gives domain CORP and user jdoe, "a\b\c" gives domain a and
            // user c, and "jdoe" alone falls back to the current user's domain.
            string[] parts = txtUser.Text.Split('\\');
            string domain = parts.Length > 1 ? parts[0] : Environment.UserDomainName;
            Authorizer authorizer = new Authorizer();
            if (authorizer.impersonateValidUser(parts[parts.Length - 1], domain, txtPassword.Text))
            {
                // The name is kept as typed, including any domain prefix.
                username = txtUser.Text;
                securityIdentifier = authorizer.getAuthInfo();
                isSystemUser = true;
                this.DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show("Invalid user name or password", RegistryAccess.APPLICATION_NAME);
            // No DialogResult is set here, so the dialog stays open, and focus returns to the
            // password box for another try.
            txtPassword.Focus();
        }
    }
}
