/*
 * An editor for the stored login user. The constructor loads the user's values from LoginDetails
 * into text boxes laid out by AddRow, plus a checkbox. On OK, the dialog checks that the login ID
 * isn't blank, writes every field back to the same LoginDetails instance, and calls Save before
 * closing with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Components.Authenticate
{
    /// <summary>
    /// User setup of the standalone licence (Help menu of the main window): edits the user kept in
    /// Login.xml (LoginDetails) that frmLogin signs in.
    /// </summary>
    public class frmStandaloneUserSetup : Form
    {
        LoginDetails details = new LoginDetails();
        TextBox txtUser = new TextBox();
        TextBox txtPassword = new TextBox();
        TextBox txtFirstName = new TextBox();
        TextBox txtLastName = new TextBox();
        CheckBox chkPasswordReq = new CheckBox();

        public frmStandaloneUserSetup(IApplication app)
        {
            // Row n puts its box at y = 12 + 30n, so rows 0 to 3 end at y = 122, just above the
            // checkbox at y = 132.
            AddRow("Login ID:", txtUser, details.UserName, 0);
            AddRow("Password:", txtPassword, details.Password, 1);
            txtPassword.UseSystemPasswordChar = true;
            AddRow("First name:", txtFirstName, details.FirstName, 2);
            AddRow("Last name:", txtLastName, details.LastName, 3);
            chkPasswordReq.Text = "Ask for the password at start";
            chkPasswordReq.Checked = string.Compare(details.IsPasswordReq, "true", true) == 0;
            chkPasswordReq.SetBounds(100, 132, 200, 20);
            Button btnOK = new Button();
            btnOK.Text = "&OK";
            btnOK.SetBounds(144, 162, 75, 25);
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "&Cancel";
            btnCancel.SetBounds(225, 162, 75, 25);
            btnCancel.DialogResult = DialogResult.Cancel;

            // The labels and text boxes were already added by AddRow, so only the remaining
            // controls are added here.
            this.Controls.AddRange(new Control[] { chkPasswordReq, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(312, 198);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "User Setup";
        }

        /// <summary>
        /// The label sits 3 pixels lower than its box, so its text lines up with the box text. For
        /// example, row 2 puts the label at y = 75 and the box at y = 72.
        /// </summary>
        private void AddRow(string caption, TextBox box, string value, int row)
        {
            Label label = new Label();
            label.Text = caption;
            label.SetBounds(12, 15 + row * 30, 85, 20);
            box.SetBounds(100, 12 + row * 30, 200, 20);
            box.Text = value;
            this.Controls.Add(label);
            this.Controls.Add(box);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A login ID made only of spaces also counts as empty, and the dialog stays open
            // without saving.
            if (txtUser.Text.Trim().Length == 0)
            {
                MessageBox.Show("Login ID cannot be empty", RegistryAccess.APPLICATION_NAME);
                return;
            }
            // The login ID is saved trimmed, but the password is saved exactly as typed, spaces
            // included, and frmLogin compares it exactly.
            details.UserName = txtUser.Text.Trim();
            details.Password = txtPassword.Text;
            details.FirstName = txtFirstName.Text;
            details.LastName = txtLastName.Text;
            // These are written in lowercase, which frmLogin reads without regard to case.
            details.IsPasswordReq = chkPasswordReq.Checked ? "true" : "false";
            // DialogResult is set only after Save returns, so the dialog closes with OK only after
            // the values have been written.
            details.Save();
            this.DialogResult = DialogResult.OK;
        }
    }
}
