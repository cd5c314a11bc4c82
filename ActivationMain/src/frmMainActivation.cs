/*
 * Runs the activation dialog. On load it shows the machine's hardware ID and fills name and
 * company from the registry. Obtain opens a registration web page whose query carries the machine
 * ID, product ID and version. Activate checks the entered key through ActivationHelper, stores the
 * serial, install date, last use time and user info, and for install type 3 sends "Full" to a
 * running UnscrambX window via WM_COPYDATA. F1 and the title-bar help button both open a local
 * HTML help page.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ELROTIA.Components.Authenticate;

namespace ActivationMain
{
    /// <summary>
    /// Sequential layout keeps the fields in the order the native COPYDATASTRUCT expects, so
    /// StructureToPtr can copy it into memory that the receiving window reads as lParam.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int dwData;
        /// <summary>
        /// Byte count of the block at lpData, including the terminating null.
        /// </summary>
        public int cpData;
        public int lpData;
    }

    public partial class frmMainActivation : Form
    {
        #region Private Data Members
        ActivationHelper helper;
        ActivationVerify aVerify;
        /// <summary>
        /// Windows message ID for WM_COPYDATA, passed to SendMessageTimeout in
        /// SendMessageToApplication.
        /// </summary>
        public const int WM_COPYDATA = 0x4A;
        /// <summary>
        /// Caption used on this form's message boxes.
        /// </summary>
        private readonly string App_Name = "The Unscrambler X";
        const int HTHELP = 0x15;
        const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// Command-line arguments from the constructor; Load checks them for "Modify".
        /// </summary>
        private string[] args;
        /// <summary>
        /// Set from ActivationVerify in btnActivate_Click, before the entered key is checked.
        /// </summary>
        bool isActivated = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cargs">array of command line arguments</param>
        public frmMainActivation(string[] cargs)
        {
            // Must run first, because the lines after it and every handler use the controls it
            // creates.
            InitializeComponent();
            args = cargs;
            helper = new ActivationHelper();
            aVerify = new ActivationVerify();
        }
        #endregion

        /// <summary>
        /// Load Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMainActivation_Load(object sender, EventArgs e)
        {
            // Any exception from this outer block, for example from GetHardwareID, shows its
            // message and exits the application.
            try
            {
                txtMachineID.Text = helper.GetHardwareID();

                // Registry read failures are contained here, so the form still opens with blank
                // name and company fields.
                try
                { 
                    string name = RegistryAccess.GetStringRegistryValue("name", null);
                    string company = RegistryAccess.GetStringRegistryValue("company", null);
                    txtName.Text = name;
                    txtCompany.Text = company;

                }
                catch
                {
                    txtCompany.Text = string.Empty;
                    txtName.Text = string.Empty;
                }

                // The title changes only when exactly two arguments are given and the second is
                // exactly "Modify" (case-sensitive CompareTo).
                if (args.Length == 2 && args[1].CompareTo("Modify") == 0)
                {
                    this.Text = "Modify License";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
                Application.Exit();
            }
        }

        #region Control Events
        /// <summary>
        /// Cancel Button Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Obtain Button Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnObtain_Click(object sender, EventArgs e)
        {
            // The key comes from the stored registry serial, not from the text box.
            string enteredKey = ActivationHelper.GetSerialFromRegistry();

            if (enteredKey != null)
            {
                enteredKey = enteredKey.Trim();

                try
                {
                    // The return value is ignored. The call only serves to null the key if
                    // validation throws, which routes control to the else branch.
                    ActivationHelper.isValidSerialKey(enteredKey.ToCharArray());
                }
                catch (Exception)
                {
                    enteredKey = null;
                }
            }

            //if license is trial and it is already written users system then also present the web form
            if (enteredKey != null && helper.GetInstallType(enteredKey) != InstallType.FULL)
            {
                //create the URL
                try
                {
                    string url = RegistryAccess.GetStringRegistryValue("RegisterURL", "http://www.elrotia.com/License/");
                    // Example: with machine ID ABC123 the result is the base URL followed by
                    // "?mc=ABC123&pid=" plus PROD_ID plus "&ver=" plus PROD_Ver. Values are
                    // appended without URL encoding.
                    url = url + "?mc=" + this.txtMachineID.Text + "&pid=" + helper.PROD_ID + "&ver=" +  helper.PROD_Ver;

                    // Starting a URL hands it to the shell's default browser. If that fails, the
                    // catch shows a browser-settings hint.
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception)
                {
                    MessageBox.Show("Check your browser settings", App_Name);
                    return;
                }
            }
            else
            {
                try
                {
                    string url = RegistryAccess.GetStringRegistryValue("RegisterURL", "http://www.elrotia.com/License/");
                    url = url + "?mc=" + this.txtMachineID.Text + "&pid=" + helper.PROD_ID + "&ver=" + helper.PROD_Ver;
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception)
                {
                    MessageBox.Show("Check your browser settings", App_Name);
                    return;
                }

            }
        }

        /// <summary>
        /// Checks whether all required fields are entered
        /// </summary>
        /// <returns>true if all fields are entered, false otherwise</returns>
        private bool isValidFields()
        {
            // All three fields must be non-empty. Whitespace-only text counts as filled.
            if (this.txtSerialKey.Text == string.Empty || this.txtName.Text == string.Empty 
                || this.txtCompany.Text == string.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Activate Button Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnActivate_Click(object sender, EventArgs e)
        {
            if (!isValidFields())
            {
                MessageBox.Show("Name and Company cannot be empty", App_Name);
                return;
            }
            // isActivated reflects the key already in the registry. cacheval is the install type
            // before the entered key is checked. Activation goes ahead only when the product is
            // not activated or cacheval is 1; otherwise the invalid-key warning at the end is
            // shown.
            isActivated = aVerify.IsProductActivated();
            int cacheval = ActivationHelper.GetInstallType();
            
            if (!isActivated || cacheval == 1)
            {
                 if (helper.IsEnteredLicenseValid(this.txtSerialKey.Text))
                 {

                     // Install type is read again after IsEnteredLicenseValid instead of reusing
                     // the earlier value, and the check below uses this newer reading.
                     cacheval = ActivationHelper.GetInstallType();
                     //prompt for username and company if the license is a full one
                     if (cacheval == 3)
                     {
                         if (this.txtName.Text == string.Empty || this.txtCompany.Text == string.Empty)
                         {
                             MessageBox.Show("Name and Company cannot be empty", App_Name);
                             return;
                         }
                     }


                     // The serial, install date and last use time are saved before SetUserInfo and
                     // before the install type is read again to pick the success branch.
                     helper.SaveSerialToRegistry(this.txtSerialKey.Text);
                     helper.SaveInstallDate();
                     helper.SaveLastUseTime();


                     // Company is passed first and name second.
                     helper.SetUserInfo(this.txtCompany.Text, this.txtName.Text);
                     if (ActivationHelper.GetInstallType() == 3)
                     {
                         // DialogResult is set before Close so whoever showed the form receives
                         // Yes.
                         this.DialogResult = DialogResult.Yes;
                         MessageBox.Show("Activated successfully", App_Name);

                        // Only the first process named UnscrambX gets the message. If none is
                        // running, nothing is sent.
                        Process[] processName = System.Diagnostics.Process.GetProcessesByName("UnscrambX");
                        if (processName.Length > 0)
                        {
                            SendMessageToApplication(processName[0].MainWindowHandle,"Full");	

                        }  
                     }
                     else if (ActivationHelper.GetInstallType() == 1)
                     {
                         this.DialogResult = DialogResult.Yes;
                         MessageBox.Show("Activated successfully", App_Name);
                     }
                     else if (ActivationHelper.GetInstallType() == 2)
                     {
                         this.DialogResult = DialogResult.Yes;
                         MessageBox.Show("Activated successfully", App_Name);
                         
                     }
                     this.Close();
                 }
                 else
                 {
                     MessageBox.Show("This activation key is invalid for your computer. Please contact ELROTIA",
                            App_Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                     // Focus returns to the key box so the user can correct the key.
                     this.txtSerialKey.Focus();
                 }
             }
            else
            {
                MessageBox.Show("This activation key is invalid for your computer. Please contact ELROTIA", 
                    App_Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Control Event
        /// <summary>
        /// Serial Key Text Box Text Change Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSerialKey_TextChanged(object sender, EventArgs e)
        {
            // Activate is enabled only while the key box has text; the designer starts it
            // disabled.
            if (this.txtSerialKey.Text.Length > 0)
            {
                btnActivate.Enabled = true;
            }
            else
            {
                btnActivate.Enabled = false;
            }
        }
        #endregion

        #region Control Event

        private void txtSerialKey_Leave(object sender, EventArgs e)
        {
        }
        #endregion

        private void frmMainActivation_KeyDown(object sender, KeyEventArgs e)
        {
            // The form's KeyPreview is on, so F1 reaches this handler whichever control has focus.
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// window procedure
        /// </summary>
        /// <param name="m">reference to the message</param>
        protected override void WndProc(ref Message m)
        {
            // A click on the title-bar help button arrives as a non-client left-button-down with
            // hit-test HTHELP. Returning without calling base.WndProc skips Windows' default
            // handling of that click.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Show HElp
        /// </summary>
        void ShowHelp()
        {
            //create the URL
            string url = Path.Combine(@"Help\02_Application framework\menu8-help", "modifylicense.htm");

            //add accuate path 
            string executingPath = System.Windows.Forms.Application.ExecutablePath; // get the executing .Exe path 
            FileInfo FInfo = new FileInfo(executingPath);
            string appPath = FInfo.DirectoryName; //Returns the specified directory or null if dir is a root directory
            // Example: with the executable in folder X, the path becomes X\Help\02_Application
            // framework\menu8-help\modifylicense.htm.
            url = Path.Combine(appPath, url);
            try
            {
                // The file opens in its associated viewer. Failures are swallowed, so a missing
                // help file shows nothing.
                Process.Start(url);
            }
            catch
            {
            }
        }
		
		#region Communication with User interface Hook dll

        static object locker = new object();
        /// <summary>
        /// SendMessageTimeout is used instead of SendMessage so the sender waits at most the given
        /// milliseconds and does not block indefinitely on an unresponsive target.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SendMessageTimeout(IntPtr windowHandle, int Msg, IntPtr wParam, IntPtr lParam, SendMessageTimeoutFlags flags, int timeout, out int result);

        /// <summary>
        /// Native timeout flags. Only SMTO_ABORTIFHUNG is passed, which returns at once if the
        /// target is hung.
        /// </summary>
        [Flags]
        enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0x0,
            SMTO_BLOCK = 0x1,
            SMTO_ABORTIFHUNG = 0x2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8
        }

        public static void SendMessageToApplication(IntPtr handle, string message)
        {
            IntPtr sendWindow;
            sendWindow = handle;

            // Copies the string as ANSI with a null terminator, which is why cpData is Length + 1.
            // For "Full" that is 5 bytes.
            IntPtr stringMessage = Marshal.StringToCoTaskMemAnsi(message);

            COPYDATASTRUCT cds;

            cds.dwData = 0; //default
            cds.cpData = message.Length + 1;  //length of string + 1
            cds.lpData = stringMessage.ToInt32(); //string sent as a pointer

            // WM_COPYDATA's lParam must point at an unmanaged COPYDATASTRUCT, so the struct is
            // copied into global memory here.
            IntPtr ptrCopyData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
            Marshal.StructureToPtr(cds, ptrCopyData, true);
            // Up to 5 attempts of 100 ms each. The loop stops as soon as the receiver's reply
            // value is nonzero.
            for (int i = 0; i < 5; i++)
            {
                int result;
                SendMessageTimeout(
                        sendWindow,
                        WM_COPYDATA, IntPtr.Zero,
                        ptrCopyData,
                        SendMessageTimeoutFlags.SMTO_ABORTIFHUNG,
                        100,
                        out result
                    );
                if (result != 0)
                    break;
            }
            // Both blocks are freed only after the sends return, because the receiver reads them
            // during the synchronous send.
            Marshal.FreeCoTaskMem(stringMessage);
            Marshal.FreeHGlobal(ptrCopyData);
        }


		#endregion


    }
}
