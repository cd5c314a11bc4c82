/*
 * Starts the application. A launch with a path and -s may instead hand the path to another running
 * UnscrambX instance and exit. Otherwise it installs exception handlers, loads an authentication
 * assembly from the executable's folder and instantiates the types that implement IAuthenticate
 * until one's window returns OK. Data from that object fills a MainApplication form, which runs as
 * the message loop. The stored object is told to quit when the form closes.
 */
using System;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.IO;
using System.Reflection;
using System.Diagnostics;
namespace Oblevex
{
    static class Program
    {
        /// <summary>
        /// Held in a field so that mainApp_FormClosed can call Quit on the object the form was set
        /// up from.
        /// </summary>
        static IAuthenticate auth;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The expected form is the file path followed by -s. Forwarding is tried only when the
            // owner reported by Xutility matches the current user name and domain, and more than
            // one UnscrambX process exists.
            if (args.Length == 2 && args[1].CompareTo("-s") == 0)
            {
                string[] user = Xutility.GetCurrentProcessOwner();
                if (user != null && Environment.UserName.CompareTo(user[0]) == 0 && Environment.UserDomainName.CompareTo(user[1]) == 0)
                {
                    Process[] plist = Process.GetProcessesByName("UnscrambX");
                    if (plist.Length > 1)
                    {
                        string path = args[0];
                        if (File.Exists(path))
                        {
                            // Sends the path to the first process other than this one and then
                            // stops. This instance exits even when the file does not exist.
                            for (int i = 0; i < plist.Length; i++)
                            {
                                if (plist[i].Id != Process.GetCurrentProcess().Id)
                                {
                                    Xutility.SendMessageToApplication(plist[i].MainWindowHandle, IntPtr.Zero, path);
                                    break;
                                }
                            }
                        }
                        Application.ExitThread();
                        return;
                    }
                }
            }
            // The handlers go in before any form is created, so errors during authentication are
            // reported as well.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool isError = false;
            Assembly asm = null;
            String dllPath;
            try
            {
                dllPath = Assembly.GetExecutingAssembly().Location;
                dllPath = Path.GetDirectoryName(dllPath);
                dllPath = Path.Combine(dllPath, "Activation.dll");
                if (File.Exists(dllPath))
                {
                    asm = Assembly.LoadFile(dllPath);
                }
                else
                {
                    // GetDirectoryName strips Activation.dll back to the folder, so
                    // FloatingLicense.dll is looked for in the same directory.
                    dllPath = Path.GetDirectoryName(dllPath);
                    dllPath = Path.Combine(dllPath, "FloatingLicense.dll");
                    if (File.Exists(dllPath))
                    {
                        asm = Assembly.LoadFile(dllPath);
                    }
                    else
                        isError = true;
                }
            }
            catch
            {
                isError = true;
            }

            // A missing file and a load failure both end here, with a message and no main window.
            if (isError)
            {
                MessageBox.Show("Authentication file error");
                return;
            }

            Type[] types = asm.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                // Types are matched by interface name only. If a window returns anything but OK,
                // the loop tries the next implementing type. If none succeeds, Main returns
                // without showing the main form.
                if (types[i].GetInterface("IAuthenticate") != null)
                {
                    auth = (IAuthenticate)Activator.CreateInstance(types[i]);
                    if (auth.ShowAuthenticateWindow() == DialogResult.OK)
                    {
                        MainApplication mainApp = new MainApplication();
                        mainApp.FormClosed += new FormClosedEventHandler(mainApp_FormClosed);
                        mainApp.UserSetup = auth.GetUserSetup(mainApp);
                        mainApp.UserName = auth.UserName;
                        mainApp.AuthInfo = auth.AuthInfo;
                        mainApp.CompanyName = auth.CompanyName;
                        mainApp.Email = auth.LicenseTo;
                        mainApp.DaysLeft = auth.DaysLeft;
                        mainApp.IsSystemUser = auth.IsSystemUser;
                        Application.Run(mainApp);
                        break;
                    }
                }
            }
        }
        private static void mainApp_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (auth != null)
                auth.Quit();
        }
        /// <summary>
        /// Logs the stack trace at warning level and lets the user choose. Only Abort exits. If
        /// building or showing the message throws, result stays Ignore, so the finally block does
        /// not exit.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            DialogResult result = DialogResult.Ignore;
            try
            {
                Exception ex = (Exception)e.ExceptionObject;
                Logger.Log(ex.StackTrace, LogLevel.Warning);
                result = ErrorMessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
            }
            finally
            {
                if (result == DialogResult.Abort)
                    Application.Exit();
            }
        }
        /// <summary>
        /// Handles exceptions raised on the UI thread the same way: the stack trace is logged, the
        /// dialog is shown and only Abort exits.
        /// </summary>
        public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            DialogResult result = DialogResult.Ignore;
            try
            {
                Logger.Log(e.Exception.StackTrace, LogLevel.Warning);
                result = ErrorMessageBox.Show(e.Exception.Message + Environment.NewLine + e.Exception.StackTrace);
            }
            finally
            {
                if (result == DialogResult.Abort)
                    Application.Exit();
            }
        }
 
    }
}
