/*
 * Shows a borderless licensing window that decides, from a serial key stored in the registry,
 * whether the application may run. IsActivated reads that serial and classifies it through
 * ActivationHelper as full, as time-limited or as rejected. It then shows the panels that match
 * and records the outcome in both the instance field bSuccess and the static isActivated. The Load
 * handler runs this check unless it has already succeeded. The Activate button runs a separate
 * activation program, then repeats the check and closes the form on success, and the Obtain button
 * opens a registration web page carrying the machine code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Authentication.ExtendedProtection.Configuration;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using ELROTIA.Interfaces;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security.Principal;


namespace ELROTIA.Components.Authenticate
{
    public partial class frmActivation : Form
    {
        // UAC Imports
        private const uint BCM_SETSHIELD = (uint)0x0000160C;  // of Windows.h

        /// <summary>
        /// Raw Win32 SendMessage import, used only to send BCM_SETSHIELD so the Activate button
        /// draws the elevation shield icon.
        /// </summary>
        [DllImport("user32", EntryPoint = "SendMessage")]  // of Windows.h
        private static extern uint SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

        // End UAC Imports

        public bool bSuccess = false;

        /// <summary>
        /// Per-form helper that supplies the hardware ID, install type, serial validation, trial
        /// state and product identifiers used below.
        /// </summary>
        ActivationHelper helper = new ActivationHelper();

        // UI related variables
        Point lastPoint;

        public string Username = string.Empty;
        private Panel pnlActivate;
        private Label lblMachineID;
        private TextBox txtMachineID;
        private Panel pnlLoading;
        /// <summary>
        /// These three controls are public, so code outside the form can update the loading status,
        /// the progress bar and the licensee panel.
        /// </summary>
        public Label lblLoadStatus;
        public ProgressBar progBar;
        private Label lblDaysLeft;
        private Label lblLicencedTo;
        private Label lblName;
        private Label lblCopyright;
        public Panel pnlInfo;
        private Panel pnlProdInfo;
        private Label lblBuildVer;
        private Label lblProdName;
        private Button btnActivate;
        private Button btnExit;
        private Button btnObtain;
        private Label lblInfo;
        private Label lblCompany;
        // login active state
        public static bool isActivated = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public frmActivation()
        {
            InitializeComponent();
            // The borderless form takes its size from the background image, which must already be
            // loaded by InitializeComponent.
            this.Width = this.BackgroundImage.Width;
            this.Height = this.BackgroundImage.Height;
            // Region clips both drawing and hit-testing, so the window outline is whatever
            // BitmapToRegion builds from the background bitmap with the given color and tolerance.
            this.Region = BitmapToRegion.getRegionFast((Bitmap)this.BackgroundImage, Color.FromArgb(0, 255, 42), 40);
            // Change the system library module to get the version information from. this version is build version.
            lblBuildVer.Text = String.Format("Version: {0}.{1}.{2}", System.Reflection.Assembly.GetEntryAssembly().GetName().Version.Major.ToString(), System.Reflection.Assembly.GetEntryAssembly().GetName().Version.Minor.ToString(), System.Reflection.Assembly.GetEntryAssembly().GetName().Version.Build.ToString());
            // This must run after InitializeComponent, because it reads btnActivate.Handle, which
            // forces the button's window handle to be created.
            GetAndDisplayRights();
        }

        /// <summary>
        /// check if the component has been activated
        /// </summary>
        public bool IsActivated()
        {
            // bSuccess is not reset on entry, so any path below that never assigns it (a rejected
            // key, or no serial at all) keeps the value it already had.
            string serial = ActivationHelper.GetSerialFromRegistry();

            // show the hardware id
            txtMachineID.Text = helper.GetHardwareID();

            // A null or empty serial skips validation and only chooses which panel to show.
            if (serial != null && serial.Length > 0)
            {
                // check if it's a valid serial key
                int license = -1;
                // If validation throws, license stays -1 and is not treated as a wrong key; the
                // serial then goes on to the install-type checks.
                try
                {
                    license = ActivationHelper.isValidSerialKey(serial.ToCharArray());
                }
                catch (Exception ex)
                {
                }

                // A result of 0 or the literal trial marker counts as a bad key, so the stored
                // Serial value is deleted and the next check finds no serial.
                if (license == 0 || serial == "TRIALKEY")
                {
                    // wrong serialkey
                    BlankRegistry();
                }
                else
                {
                    // check if it's a full install
                    if (helper.GetInstallType(serial) == InstallType.FULL)
                    {
                        // A full install needs no date check and succeeds at once.
                        bSuccess = true;

                        // extract company and username from the registry
                        pnlLoading.Visible = true;
                        // The form shows the licensee panel with the company and name read from
                        // the registry, and hides the activation panel.
                        pnlProdInfo.Visible = true;
                        pnlActivate.Visible = false;
                        lblDaysLeft.Visible = false;

                        // Extract company name
                        string cmp_name = RegistryAccess.GetStringRegistryValue("company", null);
                        lblCompany.Text = cmp_name;

                        // Extract name of the licensed person
                        string user_name = RegistryAccess.GetStringRegistryValue("name", null);
                        lblName.Text = user_name;
                        pnlInfo.Visible = true;
                        pnlProdInfo.Visible = true;
                    }
                    else if (helper.ValidateSerial(serial))
                    {
                        // Time-limited keys only: an absolute license shows an expiry date, and
                        // any other type shows a trial day count.
                        InstallType validatedInstall = helper.GetInstallType(serial);
                        // Check for absolute install
                        if (validatedInstall == InstallType.ABSOLUTE)
                        {
                            DateTime ldateNow = DateTime.Now;
                            int days_remaining = GetDaysRemaining(serial);
                            // The expiry date shown is today plus GetDaysRemaining, so a result of
                            // 10 shows the date ten days from now.
                            DateTime ldateExpTrial = ldateNow.AddDays(days_remaining);
                            lblDaysLeft.Text = "Your license will expire \n on " + ldateExpTrial.Date.ToShortDateString();
                        }
                        else
                            lblDaysLeft.Text = "Trial :" + GetDaysRemaining(serial) + " Days Left";


                        lblDaysLeft.Visible = true;
                        // check for trial period expiration
                        if (helper.HasTrialEnded(serial))
                        {
                            // An expired license reports failure and brings the activation panel
                            // back, even though the serial itself passed validation.
                            lblDaysLeft.Text = "License Expired";
                            // control it's view
                            pnlLoading.Visible = false;
                            bSuccess = false;
                            pnlActivate.Visible = true;
                        }
                        else
                        {
                            bSuccess = true;
                            pnlActivate.Visible = false;
                            pnlProdInfo.Visible = true;
                        }
                    }
                    else
                    {
                        bSuccess = false;
                    }
                }
            }
            else
            {
                // check if it's inside the visual studio
                if (Xutility.IsReleaseMode() == false)
                {
                    // In a non-release build, a missing serial always shows the activation panel.
                    pnlLoading.Visible = false;
                    pnlActivate.Visible = true;
                }
                else
                {
                    // check whether staff key  is  there 
                    if (RegistryAccess.IsAppKeyFound() == true)
                    {
                        // In a release build, the activation panel is shown only when
                        // IsAppKeyFound is true; otherwise the loading panel stays up.
                        pnlLoading.Visible = false;
                        pnlActivate.Visible = true;
                    }
                    else
                    {
                        pnlLoading.Visible = true;
                        pnlActivate.Visible = false;
                    }
                }
            }

            // The static isActivated mirrors bSuccess, so other code can read the outcome without
            // holding this form.
            if (bSuccess == true)
            {
                // login success
                isActivated = true;
            }
            else
                isActivated = false;


            return isActivated;
        }

        /// <summary>
        /// fActivation form's Load event handler
        /// </summary>
        private void fActivation_Load(object sender, EventArgs e)
        {
            // This skips the check if a caller already ran IsActivated successfully before showing
            // the form.
            if (!bSuccess)
                IsActivated();
        }

        /// <summary>
        /// returns the numb of days remaining
        /// for evaluation or expiry
        /// 
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public static int GetDaysRemaining(string serial)
        {
            // The install date is stored as day:month:year separated by colons; a missing value
            // yields 0 days.
            string stroredDate = RegistryAccess.GetStringRegistryValue("install", "");
            if (stroredDate.Length == 0)
                return 0;

            // Fewer than three parts throws IndexOutOfRangeException, and a non-numeric part
            // throws from Convert.ToInt16.
            string[] dateString = stroredDate.Split(':');
            int year = Convert.ToInt16(dateString[2]);
            int month = Convert.ToInt16(dateString[1]);
            int day = Convert.ToInt16(dateString[0]);

            DateTime oldDate = new DateTime(year, month, day);
            string daysLeft = "";
            if (Xutility.ApplicationLicenseType == LicenseType.Evaluation)
            {
                // Evaluation: the trial duration minus the whole days elapsed since install; for
                // example, a 30-day trial with 12 days elapsed gives 18, and the result goes
                // negative after expiry.
                TimeSpan diff = DateTime.Now.Subtract(oldDate);
                daysLeft = " " + Convert.ToString(ActivationHelper.GetTrialDuration() - diff.Days) + " ";
            }
            else if (Xutility.ApplicationLicenseType == LicenseType.Absolute)
            {
                // Absolute: the expiry date comes from the serial itself as eight characters in
                // ddMMyyyy form, and the stored install date is not used.
                char[] date = new char[8];
                ActivationHelper.getExpiryDate(serial.ToCharArray(), date);
                string expDate = "";
                for (int i = 0; i < date.Length; i++)
                    expDate = expDate + date[i];

                DateTime dt = DateTime.ParseExact(expDate, "ddMMyyyy", System.Globalization.CultureInfo.InvariantCulture);
                // TimeSpan.Days truncates toward zero, so an expiry less than one day away yields
                // 0.
                TimeSpan diff = dt.Subtract(DateTime.Now);
                daysLeft = " " + Convert.ToString(diff.Days) + " ";
            }
            else if (Xutility.ApplicationLicenseType == LicenseType.ViewerLicense)
                daysLeft = "0";

            // Convert.ToInt32 accepts the surrounding spaces; if no license type matched, daysLeft
            // is empty and this throws FormatException.
            return Convert.ToInt32(daysLeft);
        }
        /// <summary>
        /// blank the serial key stored in the registry
        /// </summary> 
        private void BlankRegistry()
        {
            RegistryAccess.RemoveRegistryValue("Serial");
        }

        /// <summary>
        /// The designer sets KeyPreview, so this handler sees Escape even when a child control has
        /// focus.
        /// </summary>
        private void fActivation_KeyDown(object sender, KeyEventArgs e)
        {
            // close the form on Esc key press
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// activate the app
        /// </summary>
        private void AppActivate()
        {
            // This marks success on both flags before closing, so the caller can read bSuccess or
            // isActivated after the dialog returns.
            isActivated = true;
            this.pnlActivate.Visible = false;
            pnlProdInfo.Visible = true;
            pnlLoading.Visible = true;
            this.bSuccess = true;
            this.Close();
        }

        /// <summary>
        /// display the registration website with the computer fingerprint 
        /// and the new serial key pre-filled
        /// </summary> 
        private void btnObtain_Click(object sender, EventArgs e)
        {
            // The old serial is trimmed and checked only to choose a branch; if validation throws,
            // it is treated as absent.
            string oldSerial = ActivationHelper.GetSerialFromRegistry();
            if (oldSerial != null)
            {
                // trim whitespace
                oldSerial = oldSerial.Trim();

                // check if it's a valid serial key
                try
                {
                    ActivationHelper.isValidSerialKey(oldSerial.ToCharArray());
                }
                catch (Exception ex)
                {
                    oldSerial = null;
                }
            }

            if (oldSerial != null && helper.GetInstallType(oldSerial) != InstallType.FULL)
            {
                // display the site
                try
                {
                    // The base URL comes from the RegisterURL registry value, with a built-in
                    // default, and gets the machine code, product ID and version appended as query
                    // parameters.
                    string url = RegistryAccess.GetStringRegistryValue("RegisterURL", "http://www.elrotia.com/License/");
                    url = url + "?mc=" + txtMachineID.Text + "&pid=" + helper.PROD_ID.ToString() + "&ver=" + helper.PROD_Ver.ToString();
                    // Process.Start on a URL opens it through the shell, normally in the default
                    // browser; any failure is reported as a connection or browser problem.
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Please check your internet connection, browser and firewall settings.");
                }
            }
            else
            {
                try
                {
                    string url = RegistryAccess.GetStringRegistryValue("RegisterURL", "http://www.elrotia.com/License/");
                    url = url + "?mc=" + txtMachineID.Text + "&pid=" + helper.PROD_ID.ToString() + "&ver=" + helper.PROD_Ver.ToString();
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Please check your internet connection, browser and firewall settings.");
                }
            }
        }

        #region move form with mouse event_Handlers
        /// <summary>
        /// the form's mouse down event handler
        /// </summary> 
        private void frmActivation_MouseDown(object sender, MouseEventArgs e)
        {
            // The press point is stored in client coordinates and serves as the anchor for
            // dragging the borderless window.
            lastPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// the form's mouse move event handler
        /// </summary> 
        private void frmActivation_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Each move shifts the form by the cursor's offset from the anchor, so the grabbed
                // point stays under the cursor; for example, the cursor moving from x=10 to x=14
                // moves the form 4 pixels right.
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }
        #endregion

        #region launch product activation wizard in a seperate thread
        /// <summary>
        /// just another thread to display the 
        /// modal dialog (the protected mode seems to need two)
        /// </summary> 
        private void Activate()
        {
            try
            {
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                // The activation program is expected in the same directory as this assembly, and
                // UseShellExecute lets the shell handle any elevation it requests.
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                psi.UseShellExecute = true;
                path = System.IO.Path.GetDirectoryName(path);
                psi.WorkingDirectory = path;
                psi.FileName = System.IO.Path.Combine(path, "ActivationMain.exe");

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo = psi;
                p.Start();
                // Wait for the activation program to exit.
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                // Failures here are only written to the debug output, so the button handler still
                // goes on to re-check activation.
                System.Diagnostics.Debug.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// event handler for on Activate button click
        /// </summary> 
        private void btnActivate_Click(object sender, EventArgs e)
        {
            try
            {
                // The worker thread blocks until the external program exits, while this loop only
                // repaints the form; input is not pumped until the thread ends.
                Thread trd = new Thread(new ThreadStart(Activate));
                trd.Start();
                while (!trd.Join(0))
                    this.Refresh();
                // The re-check reads from the local-machine registry, and this setting stays in
                // effect for later RegistryAccess calls.
                RegistryAccess.SetRegistryType(RegistryType.LocalMachine);
                if (IsActivated())
                {
                    // AppActivate closes the form only when the re-check succeeds; otherwise the
                    // activation panel stays up for another try.
                    AppActivate();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // This ends the whole application's message loop, not just this dialog, even though
            // the button also carries DialogResult.Cancel.
            System.Windows.Forms.Application.Exit();
        }
        // Check wheteher the current use role is administrator or not if not then UAC Shields will set
        private void GetAndDisplayRights()
        {
            // Lets see if we're an administrator               
            WindowsIdentity wid = WindowsIdentity.GetCurrent();
            // Only users who are not in the Administrators role get the shield icon on the
            // Activate button.
            WindowsPrincipal principal = new WindowsPrincipal(wid);
            bool isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            if (!(isAdmin))
                SetUACShields();
        }

        //
        // Buttons UAC shields will set 
        //
        private void SetUACShields()
        {
            // The button must use the system flat style, or the shield icon is not drawn.
            btnActivate.FlatStyle = FlatStyle.System;
            // A wParam of 0 and an lParam of 1 turn the shield on for this button's window handle.
            SendMessage(btnActivate.Handle, BCM_SETSHIELD, 0, 1); // Bcm_SetShield = 5644.
        }

    }

}
