/*
 * Backs a settings page with four configuration keys: "openalertmessage", "temppath", "antialias"
 * and "audittrail". The two-argument constructor reads each key into its control and writes
 * "false" or the system temp path back for any value that is missing, empty or not a boolean.
 * Edits raise ApplyEnable and set a pending-change flag. Save writes the keys back only while that
 * flag is set. On Load the controls are refilled from the configuration again, so the
 * constructor's normalizing must run first.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace Oblevex
{
    public partial class ucMainAplicationOption : UserControl, IOption
    {
        private MainApplication app;
        private Configuration config;

        /// <summary>
        /// Set by every edit handler and cleared only by Save; while false, Save writes nothing.
        /// </summary>
        private bool isChange;
        /// <summary>
        /// Holds the last temp folder accepted by the text box check or the folder browser; it
        /// stays null until one is accepted.
        /// </summary>
        private string tempPathToSave;

        public event ApplyChangedHandler ApplyEnable;

        private int id;
        /// <summary>
        /// Default page title, returned by GetName until SetName replaces it.
        /// </summary>
        private string name = "General";
        private Image img;

        public ucMainAplicationOption()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each control's change handler is detached while it is filled from the configuration, so
        /// loading neither raises ApplyEnable nor marks the page changed.
        /// </summary>
        public ucMainAplicationOption(MainApplication app, Configuration config)
            : this()
        {
            this.app = app;
            this.config = config;

            string openAlert = this.config.GetValue("openalertmessage");
            chkOpenAlertMessage.CheckedChanged -= new EventHandler(chkOpenAlertMessage_CheckedChanged);
            bool result;
            // A missing or empty value and a value bool.TryParse rejects, such as "yes", are
            // treated alike: "false" is stored and the box is cleared.
            if (openAlert != null && (openAlert.CompareTo(string.Empty) != 0))
            {
                if (bool.TryParse(openAlert, out result))
                {
                    chkOpenAlertMessage.Checked = result;
                }
                else
                {
                    this.config.SetValue("openalertmessage", "false");
                    chkOpenAlertMessage.Checked = false;
                }
            }
            else
            {
                this.config.SetValue("openalertmessage", "false");
                chkOpenAlertMessage.Checked = false;
            }
            chkOpenAlertMessage.CheckedChanged += new EventHandler(chkOpenAlertMessage_CheckedChanged);

            string tempPath = this.config.GetValue("temppath");
            txtTempFolderPath.TextChanged -= new EventHandler(txtTempFolderPath_TextChanged);
            // An empty stored path is replaced by the system temp path, both in the configuration
            // and in the text box.
            if (tempPath != null && (tempPath.CompareTo(string.Empty) != 0))
            {
                txtTempFolderPath.Text = tempPath;
            }
            else
            {
                this.config.SetValue("temppath", System.IO.Path.GetTempPath());
                txtTempFolderPath.Text = System.IO.Path.GetTempPath();
            }
            txtTempFolderPath.TextChanged += new EventHandler(txtTempFolderPath_TextChanged);

            // Default image for the page, replaceable through SetImage.
            img = Properties.Resources.GenX_wallpaper;

            chkAntiAlias.CheckedChanged -= new EventHandler(chkAntiAlias_CheckedChanged);
            string antiAliasStatus = this.config.GetValue("antialias");

            if (antiAliasStatus != null && (antiAliasStatus.CompareTo(string.Empty) != 0))
            {
                if (bool.TryParse(antiAliasStatus, out result))
                {
                    chkAntiAlias.Checked = result;
                }
                else
                {
                    this.config.SetValue("antialias", "false");
                    chkAntiAlias.Checked = false;
                }
            }
            else
            {
                this.config.SetValue("antialias", "false");
                chkAntiAlias.Checked = false;
            }
            chkAntiAlias.CheckedChanged += new EventHandler(chkAntiAlias_CheckedChanged);

            chkAudit.CheckedChanged -= new EventHandler(chkAudit_CheckedChanged);
            string audit = this.config.GetValue("audittrail");

            if (audit != null && (audit.CompareTo(string.Empty) != 0))
            {
                if (bool.TryParse(audit, out result))
                {
                    chkAudit.Checked = result;
                }
                else
                {
                    this.config.SetValue("audittrail", "false");
                    chkAudit.Checked = false;
                }
            }
            else
            {
                this.config.SetValue("audittrail", "false");
                chkAudit.Checked = false;
            }
            chkAudit.CheckedChanged += new EventHandler(chkAudit_CheckedChanged);
        }

        /// <summary>
        /// Any toggle enables Apply and marks the page changed, even if the box is toggled back to
        /// its saved state.
        /// </summary>
        private void chkAudit_CheckedChanged(object sender, EventArgs e)
        {
            if (ApplyEnable != null)
            {
                ApplyEnable(this, true);
            }

            isChange = true;
        }

        private void chkAntiAlias_CheckedChanged(object sender, EventArgs e)
        {
            if (ApplyEnable != null)
            {
                ApplyEnable(this, true);
            }

            isChange = true;
        }

        public void SetID(int i)
        {
            id = i;
        }

        public int GetID()
        {
            return id;
        }

        public void SetName(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        public void SetImage(Image img)
        {
            this.img = img;
        }

        public Image GetImage()
        {
            return img;
        }

        /// <summary>
        /// Writes all four keys together, not just the edited one, then passes the audit choice to
        /// ActionLogger and asks the application to create the temp folder.
        /// </summary>
        public void Save()
        {
            if (isChange)
            {
                config.SetValue("openalertmessage", chkOpenAlertMessage.Checked.ToString());
                // With no accepted path, the value already stored is written back unchanged.
                config.SetValue("temppath", tempPathToSave ?? config.GetValue("temppath"));
                config.SetValue("antialias", chkAntiAlias.Checked.ToString());
                config.SetValue("audittrail", chkAudit.Checked.ToString());
                ActionLogger.SetLoggerStatus(this.chkAudit.Checked);
                this.app.CreateTempFolder();
                // Cleared last, so a second Save with no new edits does nothing.
                isChange = false;
            }
        }

        private void chkOpenAlertMessage_CheckedChanged(object sender, EventArgs e)
        {
            if (ApplyEnable != null)
            {
                ApplyEnable(this, true);
            }

            isChange = true;
        }

        /// <summary>
        /// Checks the path on every keystroke. A path Xutility.IsValidPath accepts is recorded and
        /// enables Apply. Any other path only disables Apply and leaves tempPathToSave and isChange
        /// as they were, so Save keeps the last accepted path.
        /// </summary>
        private void txtTempFolderPath_TextChanged(object sender, EventArgs e)
        {
            if (Xutility.IsValidPath(txtTempFolderPath.Text))
            {
                if (ApplyEnable != null)
                {
                    ApplyEnable(this, true);
                }
                tempPathToSave = txtTempFolderPath.Text;
                isChange = true;
            }
            else
            {
                if (ApplyEnable != null)
                {
                    ApplyEnable(this, false);
                }
            }
        }

        /// <summary>
        /// Re-picking the folder already shown does nothing. Otherwise the TextChanged handler
        /// stays detached while the text is replaced, and the finally block records the result and
        /// enables Apply itself.
        /// </summary>
        private void btnFolderBrowser_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                txtTempFolderPath.TextChanged -= new EventHandler(txtTempFolderPath_TextChanged);
                if (txtTempFolderPath.Text.CompareTo(dlg.SelectedPath) != 0)
                {
                    try
                    {
                        // Probes write access by creating and deleting a "tmp" subfolder; picking
                        // D:\work creates and then removes D:\work\tmp.
                        string fullpath = System.IO.Path.Combine(dlg.SelectedPath, "tmp");
                        System.IO.Directory.CreateDirectory(fullpath);
                        System.IO.Directory.Delete(fullpath);
                        txtTempFolderPath.Text = dlg.SelectedPath;
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("You do not have permission to access the folder", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // After the error message the box falls back to this fixed path, and the
                        // finally block records it as the path to save.
                        txtTempFolderPath.Text = System.IO.Path.GetFullPath(@"C:\temp");
                    }
                    finally
                    {
                        if (ApplyEnable != null)
                        {
                            ApplyEnable(this, true);
                        }
                        tempPathToSave = txtTempFolderPath.Text;
                        isChange = true;
                    }
                }
                txtTempFolderPath.TextChanged += new EventHandler(txtTempFolderPath_TextChanged);
            }
        }

        private void ucMainAplicationOption_Load(object sender, EventArgs e)
        {
            // Runs after construction, so it sees the values the constructor normalized.
            IntializeControl();
        }

        /// <summary>
        /// Refills the controls from the configuration. Unlike the constructor it keeps the change
        /// handlers attached, and it parses with Convert.ToBoolean, which throws on text other than
        /// "true" or "false" in any letter case.
        /// </summary>
        private void IntializeControl()
        {
            string value = config.GetValue("openalertmessage");

            if ((value != null) && value != string.Empty)
            {
                chkOpenAlertMessage.Checked = Convert.ToBoolean(value);
            }

            value = config.GetValue("temppath");

            if ((value != null) && value != string.Empty)
            {
                txtTempFolderPath.Text = value;
            }
            else
            {
                // Shows the system temp path without storing it.
                txtTempFolderPath.Text = System.IO.Path.GetTempPath();
            }

            value = config.GetValue("antialias");
            if ((value != null) && value != string.Empty)
            {
                chkAntiAlias.Checked = Convert.ToBoolean(value);
            }

            value = config.GetValue("audittrail");
            if ((value != null) && value != string.Empty)
            {
                chkAudit.Checked = Convert.ToBoolean(value);
            }
        }
    }
}
