/*
 * Static helpers shared across the application, grouped in one class. One group talks to other
 * windows through Win32 messages: it sends a string to another process with WM_COPYDATA and a
 * retry loop, and it broadcasts a registered message to selector controls inside open analysis
 * forms. The others look up process owners through WMI, tell a debug build from a release build,
 * map a matrix name to header copy types, check path syntax and pick an unused random file name.
 * Public static fields hold settings that every caller sees and changes in place. No call order is
 * required, except that WM_SHOWKO is registered when the class is first touched.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using C1.Win.C1Command;
using System.Security.Principal;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;

namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Every member is static, so the class is used only as a namespace for helpers and shared
    /// settings.
    /// </summary>
    public class Xutility
    {
        //Windows API for send message between application
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SendMessage(IntPtr hwnd, int Msg,IntPtr wParam, IntPtr lParam);

        //Windows API for send message between application without getting hang
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SendMessageTimeout(IntPtr windowHandle, int Msg, IntPtr wParam, IntPtr lParam, SendMessageTimeoutFlags flags, int timeout, out int result);

        //Windows API for post the message
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]        
        static extern bool PostMessage(IntPtr hwnd, int Msg, IntPtr wParam, IntPtr lParam);

        //Windows API for register the message
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int RegisterWindowMessage(string message);

        //Windows API for finding window handle by process title
        [DllImport("User32.dll")]
        static extern int FindWindow(string lpClassName, string lpWindowName);
        
        // Delegate to filter which windows to include 
        private delegate int Callback (IntPtr hWnd, int lParam);
             
        //Windows API for enumerating child windows
        [DllImport("User32.dll")]
        static extern bool EnumChildWindows(IntPtr hWndParent,Delegate lpEnumFunc,int lParam);

        //Windows API for sending active control to top
        [DllImport("User32.dll")]
        static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        //Constant for send ko information message
        public static readonly int WM_SHOWKO = RegisterWindowMessage("WM_SHOWKO");
        
        //Constant for send filename to application 
        public readonly static int WM_FILENAME = 0xa123;

        //Constant for win32 API to send and get message
        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Bit flags for SendMessageTimeout that can be combined with OR; in this class only
        /// SMTO_ABORTIFHUNG is passed.
        /// </summary>
        [Flags]
        private enum SendMessageTimeoutFlags : uint
        {
          SMTO_NORMAL=0x0,
          SMTO_BLOCK=0x1,
          /// <summary>
          /// With this flag the call returns at once, without waiting out the timeout, when the
          /// system judges the receiving thread to be hung.
          /// </summary>
          SMTO_ABORTIFHUNG=0x2,
          SMTO_NOTIMEOUTIFNOTHUNG=0x8
        }

        //File out type
        public enum FileType
        {
            /// <summary>
            /// TXT, UXD and File share the value of XML, and UXB shares the value of BIN, so only
            /// two distinct values exist: a switch or comparison cannot tell the aliases apart, and
            /// ToString may print either name.
            /// </summary>
            XML,
            BIN,
            TXT = XML,
            UXD = XML,
            UXB = BIN,
            File = XML
        }

        /// <summary>Return values of MainApplication.DecompressFolder (2: password dialog cancelled, 3: unreadable file).</summary>
        public enum DecompressFolderRet
        {
            noPassword = 0, hasPassword = 1, error = 2, others = 3
        }

        /// <summary>Return values of MainApplication.OpenProject.</summary>
        public enum OpenFolderRet
        {
            success = 0, fileNotFound = 1, others = 2
        }

        /// <summary>Answers to a window message from another process.</summary>
        public enum MSG_TYPE
        {
            ISCLIENT = 1
        }

        /// <summary>
        /// Writes key="value" on the element the writer is currently opening, so it must be called
        /// after WriteStartElement and before any content. XmlWriter.WriteValue converts the object
        /// using its typed rules; for example, a bool becomes "true".
        /// </summary>
        public static void AddAttribute(XmlWriter Xwriter, string key, object value)
        {
            Xwriter.WriteStartAttribute(key);
            Xwriter.WriteValue(value);
            Xwriter.WriteEndAttribute();
        }
        
        /// <summary>
        /// Process-wide mutable settings: any assignment made by one caller is visible to every
        /// other caller, and nothing here resets them.
        /// </summary>
        public static string DecompressFolder = string.Empty;
        public static string TempfolderPath = String.Empty;
        public static string XMLVersion = "1.0";
        public static bool HasLoadOld = false;
        public static LicenseType ApplicationLicenseType = LicenseType.None;
        public static FileType ProjectType = FileType.XML;
        public static int DataType = 0;


        /// <summary>
        /// Returns "uns" followed by a random non-negative int, for example "uns1804289383". It is
        /// chosen so that no file directly inside folderPath has that name without its extension.
        /// The folder must exist, or Directory.GetFiles throws.
        /// </summary>
        public static string GetUniqueFileName(string folderPath)
        {
            // The generator is seeded from the clock ticks truncated to int, so two calls made
            // within the same tick can start from the same candidate.
            Random num = new Random((int)DateTime.Now.Ticks);
            int RandNum = num.Next();
            string uniquefilename = Convert.ToString(string.Format("uns{0}", RandNum));
            bool flag = false;
            // Each pass rereads the folder and restarts the scan with a fresh candidate after a
            // clash, so the loop ends only when one full scan finds no match.
            while (!flag)
            {
                string[] files = Directory.GetFiles(folderPath, "*.*", SearchOption.TopDirectoryOnly);
                flag = true;
                for (int i = 0; i < files.Length; i++)
                {
                    string filename = Path.GetFileNameWithoutExtension(files[i]);
                    // string.Compare here is case-sensitive and ignores extensions: "uns5.txt" and
                    // "uns5.bin" both block "uns5", but "UNS5.txt" does not.
                    if (string.Compare(filename, Convert.ToString(uniquefilename)) == 0)
                    {
                        flag = false;
                        RandNum = num.Next();
                        uniquefilename =Convert.ToString(string.Format("uns{0}", RandNum));
                        break;

                    }
                }
            }
            return uniquefilename;
        }

        //Refresh KO information in the Analysis form
        public static void RefreshKOInfo()
        {
            // Only forms whose class lives in the analysis plugin namespace are searched; other
            // open forms are left alone.
            FormCollection forms = Application.OpenForms;
            for (int loop = 0; loop < forms.Count; loop++)
            {
                if(forms[loop].GetType().Namespace == "ELROTIA.Plugins.Analysis")
                {
                    // The delegate is passed to EnumChildWindows, which calls it synchronously for
                    // each descendant window before returning.
                    Callback mycallback =new Callback (myCallBackforRefresh);
                    EnumChildWindows (forms[loop].Handle , mycallback , 0);
                }
            }
        }

        //Filter the child window and sent message to refresh. takes the active child and send message
        private static int myCallBackforRefresh (IntPtr hWnd , int lParam)
        {
            // Control.FromHandle returns null for windows not created by WinForms in this process,
            // and those are skipped.
            Control controlName = Control.FromHandle(hWnd);
            if (controlName != null)
            {
                // The match is on the exact runtime type name, so a subclass with a different name
                // does not get the refresh message.
                if (controlName.GetType().Name.Equals("UnscDataSelector"))
                {
                    SendMessage(hWnd,Xutility.WM_SHOWKO,IntPtr.Zero,IntPtr.Zero);
                }
            }
            // Returning non-zero tells EnumChildWindows to continue, so every matching control
            // gets the message, not just the first.
            return 1;
        }

        /// <summary>
        /// Copies message as ANSI text into unmanaged memory and sends it to
        /// destinationWindowHandle with WM_COPYDATA, passing sourceWindowHandle as wParam. It
        /// returns the first non-zero value the receiver replies with, or 0 if all five tries fail
        /// or the receiver returns 0. Both unmanaged blocks are freed before returning.
        /// </summary>
        public static int SendMessageToApplication(IntPtr destinationWindowHandle, IntPtr sourceWindowHandle, string message)
        {
            // Allocate memory for the character data which we will send,
            //using the Marshal class.
            IntPtr ptrMessageString = Marshal.StringToCoTaskMemAnsi(message);

            // Put the required information in to a 'COPYDATASTRUCT' structure.
            COPYDATASTRUCT cds;
            cds.dwData = 0;
            // The +1 counts the terminating null that StringToCoTaskMemAnsi appends, so the
            // receiver gets a null-terminated string; for "abc", cpData is 4.
            cds.cpData = message.Length + 1;
            cds.lpData = ptrMessageString.ToInt32();

            // Allocate memory for the data structure which we will send, and get
            //a pointer to it. 'Marshal.SizeOf' tells the marshal class how much
            //space must be allocated.
            IntPtr ptrCopyData = Marshal.AllocHGlobal(Marshal.SizeOf(cds));

            // Convert our structure to a pointer
            Marshal.StructureToPtr( cds, ptrCopyData, true);
            
            //Bring receiver window to the top.
            SetForegroundWindow(destinationWindowHandle);
            
            // result holds the receiver's return value from its WM_COPYDATA handler; response
            // keeps the one that ended the loop.
            int result = 0;
            int retrynumber = 0;
            int response = 0;
            // Up to five tries, each bounded by the 100 ms timeout, so a receiver that never
            // answers delays the caller about half a second plus the send overhead.
            while (retrynumber < 5)
            {
                //Send message and get result. SendMessageTimeout timeed out after 100 ms.
                result = 0;
                // The return value of SendMessageTimeout is ignored; success is judged only by a
                // non-zero reply in result, so a receiver that handles the message but returns 0
                // is sent the message all five times.
                SendMessageTimeout(destinationWindowHandle, WM_COPYDATA, sourceWindowHandle, ptrCopyData, SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 100, out result);
                if (result != 0)
                {
                    response = result;
                    break;
                }
                retrynumber++;
            }
            // Free the memory we allocated earlier with .AllocHGlobal and .Marshal.
            Marshal.FreeCoTaskMem(ptrMessageString);
            // Freeing here is allowed because WM_COPYDATA data only has to stay valid while the
            // receiver handles the message, and SendMessageTimeout has returned by now.
            Marshal.FreeHGlobal(ptrCopyData);
            return response;
        }

        /// <summary>
        /// Gets the save error message.
        /// </summary>
        public static string GetSaveErrorMessage(ErrorType type)
        {
            // Any ErrorType other than OutOfMemory and Fail falls through to default and yields
            // the empty string, so callers should check for empty before showing a message.
            string ErrorMessage = string.Empty;
            switch (type)
            {
                case ErrorType.OutOfMemory:
                    ErrorMessage = "Unable to save some data/result matrix due to memory full";
                    break;
                case ErrorType.Fail:
                    ErrorMessage = "Unable to save some data/result matrix due to internal error";
                    break;
                default:
                    break;
            }
            return ErrorMessage;
        }

        /// <summary>
        /// To get domain name and username of current process.
        /// </summary>
        public static string[] GetCurrentProcessOwner()
        {
            try
            {
                int ProcessID = Process.GetCurrentProcess().Id;
                // Selects the WMI Win32_Process instance whose handle key equals this process id.
                ManagementObject query = new ManagementObject("win32_process.handle='" + ProcessID.ToString() + "'");
                try
                {
                    query.Get();
                    string[] result = new string[2];
                    // InvokeMethod with an object[] fills the array from the method's out
                    // parameters in order: index 0 receives the user name and index 1 the domain.
                    query.InvokeMethod("GetOwner", (object[])result);
                    return result;
                }
                finally
                {
                    if (query != null)
                    {
                        query.Dispose();
                    }
                }
            }
            catch
            {
                // Any failure, such as WMI being unavailable or access being denied, returns null
                // instead of throwing, so callers must check for null before indexing.
                return null;
            }  
        }


        /// <summary>
        /// To get domain name and username of given process.
        /// </summary>
        public static string[] GetProcessOwner(Process pros)
        {
            try
            {
                // Same lookup as GetCurrentProcessOwner, keyed on the given process's id; a null
                // pros or an exited process lands in the catch and returns null.
                ManagementObject query = new ManagementObject("win32_process.handle='" + pros.Id.ToString() + "'");
                try
                {
                    query.Get();
                    string[] result = new string[2];
                    query.InvokeMethod("GetOwner", (object[])result);
                    return result;
                }
                finally
                {
                    if (query != null)
                    {
                        query.Dispose();
                    }
                }
            }
            catch
            {
                return null;
            } 
        }

        /// <summary>
        ///  Check the code compiled for release mode or not.
        /// </summary>
        public static bool IsReleaseMode() 
        {
            // Inspects the assembly containing this class, not the entry executable, so the answer
            // reflects how this library was built.
            Assembly myAss = Assembly.GetExecutingAssembly();
            object[] attributes = myAss.GetCustomAttributes(typeof(DebuggableAttribute), true);
            if ((attributes != null) && (attributes.Length > 0))
            {
                DebuggableAttribute debuggableAttribute = (DebuggableAttribute)attributes[0];
                // JIT tracking is on when the assembly carries debugging information for the JIT;
                // that counts as a debug build here, and any other attribute state counts as
                // release.
                if (debuggableAttribute.IsJITTrackingEnabled == true)
                {
                    return false;//Debug enable
                }
                else
                {                   
                    return true;//Released mode
                }
            }  
            else
                return true;//Debuggable attribute is not present.
        }

        /// <summary>
        /// Gets the mapped type of header for given matrix.
        /// </summary>
        /// <param name="matrixName"></param>
        public static HeaderCopyType[] GetMappedHeaderType(string matrixName)
        {
            // Keeps only the part after the last underscore; with no underscore LastIndexOf gives
            // -1, so the whole name is used. For example, "pls_xloadings" becomes "xloadings". A
            // null name throws.
            matrixName = matrixName.Substring(matrixName.LastIndexOf('_') + 1);
            // Three slots, but the switch sets only slots 0 and 1; slot 2, and any slot a case
            // leaves unset, keeps the enum's default value.
            HeaderCopyType[] types = new HeaderCopyType[3];
            switch (matrixName)
            {
                case "x":
                    types[0] = HeaderCopyType.XRH;
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "xtest":
                    types[0] = HeaderCopyType.XTRH;
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "ytest":
                    types[0] = HeaderCopyType.YTRH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "y":
                    types[0] = HeaderCopyType.YRH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "xmeans":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "xweights":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "xloadings":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "scores":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "hotellingt2":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "sampleleverage":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "variableleverage":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "xcorrelation":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "xresiduals":
                    types[0] = HeaderCopyType.XRH;
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "resxcalvar":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "resxvalvar":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "resxcalsamp":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "resxvalsamp":
                    types[0] = HeaderCopyType.XTRH;
                    break;
                case "expxcalvar":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "expxvalvar":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "expxcalsamp":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "expxvalsamp":
                    types[0] = HeaderCopyType.XTRH;
                    break;
                case "ymeans":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "yweights":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "yloadings":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "yscores":
                    types[0] = HeaderCopyType.YRH;
                    break;
                case "loadingweights":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "ycorrelation":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "yresiduals":
                    types[0] = HeaderCopyType.YRH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "resycalvar":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "resyvalvar":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "ysampleresiduals":
                    types[0] = HeaderCopyType.YRH;
                    break;
                case "resycalsamp":
                    types[0] = HeaderCopyType.YRH;
                    break;
                case "expycalvar":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "expycalsamp":
                    types[0] = HeaderCopyType.YRH;
                    break;
                case "expyvalsamp":
                    types[0] = HeaderCopyType.YTRH;
                    break;
                case "rotation":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "qresxcalsamp":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "studtresiduals":
                    types[0] = HeaderCopyType.YRH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "ypredcal":
                    types[0] = HeaderCopyType.YRH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "ypredval":
                    types[0] = HeaderCopyType.YTRH;
                    break;
                case "ypredstderr":
                    types[0] = HeaderCopyType.YRH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "multcorrcal":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "multcorrval":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "rmsecal":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "rmseval":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "jackrotscores":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "jackrotloadings":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "jackrotloadingweights":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "jackrotyloadings":
                    types[1] = HeaderCopyType.YCH;
                    break;
                // Unlike most cases, this one puts a column type, XCH, into slot 0, so callers
                // cannot assume slot 0 always holds a row type.
                case "jackbw":
                    types[0] = HeaderCopyType.XCH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "jackvarscores":
                    types[0] = HeaderCopyType.XRH;
                    break;
                case "jackvarloadings":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "jackvarloadingwts":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "jackvaryloadings":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "jackvarbw":
                    types[0] = HeaderCopyType.XCH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "jacksignifloadings":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "jacksignifloadingwts":
                    types[1] = HeaderCopyType.XCH;
                    break;
                case "jacksignifyloadings":
                    types[1] = HeaderCopyType.YCH;
                    break;
                // Matching is case-sensitive, so this suffix needs the capital B; "jacksignifb"
                // falls to default.
                case "jacksignifB":
                    types[0] = HeaderCopyType.XCH;
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "tvalues":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "fvalues":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "pvalues":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "precentilmeas":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "percentilpred":
                    types[1] = HeaderCopyType.YCH;
                    break;
                case "xtestresiduals":
                    types[0] = HeaderCopyType.XTRH;
                    break;
                case "ytestresiduals":
                    types[0] = HeaderCopyType.YTRH;
                    break;
                case "resyvalsamp":
                    types[0] = HeaderCopyType.YTRH;
                    break;
                // Unknown suffixes return the array with every slot at its default, with no error
                // raised.
                default:
                    break;
            }
            return types;
        }

        public static bool IsValidPath(string path)
        {
            // Accepts a drive letter, a leading backslash or a leading slash followed by either one
            // separator or segments that each start with a separator (\ or /) and a non-separator
            // character. "C:\", "C:\data\a.txt" and "/tmp/a.txt" match; "C:" alone and relative
            // paths such as "data\a.txt" do not. A null path throws.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^(([a-zA-Z]\:)|(\\)|(?=/))([\\/]{1}|(([\\/]{1})[^\\/]([^:*?<>""|]*))+)$");
            // The regex is rebuilt on every call, and the match is on syntax only; the file system
            // is never consulted.
            return r.IsMatch(path);
        }     
    }
}
