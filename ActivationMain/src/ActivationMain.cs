using System;
using System.Security.Cryptography;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace ActivationMain
{
	public enum InstallType
	{
		TRIAL = 0,
		ABSOLUTE = 1,
		FULL = 2
	}
    
    #region DLL import part
    public class ActivationHelper
    {
        #region Fields
        public int PROD_ID = 30;
        public int PROD_Ver = 53;
        public bool IsTrial;
        static int installType = 1;

        [DllImport("SerialKeyInfo", EntryPoint = "generateHardwareKey")]
        public static extern int generateHardwareKey(
          [In, Out]char[] key);
        [DllImport("SerialKeyInfo", EntryPoint = "getTypeOfInstallation")]
        public static extern int getTypeOfInstallation(
             char[] key,
             ref int type);
        [DllImport("SerialKeyInfo", EntryPoint = "getExpiryDate")]
        public static extern int getExpiryDate(
                 char[] key,
                 [In, Out]char[] date);
        [DllImport("SerialKeyInfo", EntryPoint = "isValidSerialKey")]
        public static extern int isValidSerialKey(char[] pszSerialKey);

        [DllImport("SerialKeyInfo", EntryPoint = "isValidHardwareKey")]
        public static extern int isValidHardwareKey(char[] pszSerialKey, char[] pszHardwareKey);
        
        [DllImport("SerialKeyInfo", EntryPoint = "getProductType")]
        public static extern int getProductType(char[] key, ref int type);

        [DllImport("SerialKeyInfo", EntryPoint = "getProductVersion")]
        public static extern int getProductVersion(char[] key, ref int type);

        #endregion

        public bool IsEnteredLicenseValid(string Serialkey)
        {
            bool b = false;
            b = ValidateSerial(Serialkey);
            if (!b)
                return b;
            // For non-FULL keys, entering the serial already stored is rejected, so the same trial
            // or time-limited key cannot be applied again.
            if (GetInstallType(Serialkey) != InstallType.FULL)
            {
                string str = RegistryAccess.GetStringRegistryValue("Serial", "");
                if (str == Serialkey)
                    b = false;
                else
                {
                    char[] serial = Serialkey.ToCharArray();
                    // The expiry comes back as exactly 8 characters in ddMMyyyy form. Anything
                    // that does not parse throws and ends up as false in the catch below.
                    char[] date = new char[8];
                    try
                    {
                        getExpiryDate(serial, date);

                        string a = "";
                        for (int i = 0; i < date.Length; i++)
                            a += date[i];
                        if (GetInstallType(Serialkey) == InstallType.ABSOLUTE)
                        {

                            DateTime expiry = DateTime.ParseExact(a, "ddMMyyyy", CultureInfo.InvariantCulture);
                            if (DateTime.Now < expiry)
                                b = true;
                            else
                                b = false;
                        }
                        else if (GetInstallType(Serialkey) == InstallType.TRIAL)
                        {

                            //current TRIAL Serial key
                            if (str.Length > 0)
                            {
                                if (GetInstallType(str) == InstallType.TRIAL)
                                    //New trail key, existing trail key.. Not ok
                                    b = false;
                                else if (GetInstallType(str) == InstallType.FULL)
                                    //New trail key, existing full key.. Not ok
                                    b = false;
                                else if (GetInstallType(str) == InstallType.ABSOLUTE)
                                    //New trail key, existing absolute key : not ok
                                    b = false;
                            }
                        }
                        else
                            b = true;
                    }
                    catch (Exception)
                    {
                        b = false;
                    }
                }
            }
            return b;
        }

        
        public bool CheckInstallDate()
        {
            string _day = RegistryAccess.GetStringRegistryValue("install", "");
            // The hash string holds only digits, so the default "x" can never match. A missing
            // "info" entry therefore fails the check.
            if (RegistryAccess.GetStringRegistryValue("info", "x") == GetHash(_day))
                return true;
            else
                return false;
        }

        /// <summary>
        /// This function should be called to get the installtype
        /// 1 == TRIALMODE
        /// 2 == ABSOLUTEMODE
        /// 3 == FULLMODE
        /// 
        /// </summary>
        /// <returns></returns>
        public static int GetInstallType()
        {
           return installType;
        }

        /// <summary>
        /// Returns install type i.e declared in this dll
        /// </summary>
        /// <returns></returns>
        public InstallType GetInstallType(string serial)
        {
            int type = 0;
            InstallType intype = InstallType.TRIAL;
            
            if (serial == null)
                serial = "";

            int x = getTypeOfInstallation(serial.ToCharArray(), ref type);
            // The literal "TRIALKEY" never reaches a native check result: whatever the library
            // returned, it is forced to success with type 1 (trial).
            if (serial == "TRIALKEY")
            {
                x = 0;
                type = 1;
               
            }


            if (x == 0)
            {
                // The native library numbers types 1, 2 and 3, while the enum uses 0, 1 and 2. A
                // failed call or an unknown type leaves the result as TRIAL and leaves the static
                // installType and IsTrial unchanged.
                switch (type)
                {
                    case 1://INSTALLTYPE.TRIAL
                        IsTrial = true;
                        intype = InstallType.TRIAL;
                        // installType is static, so this call also changes what the static
                        // GetInstallType() returns for every instance.
                        installType = 1;
                        break;
                    case 2: //INSTALLTYPE.ABSOLUTE
                        IsTrial = true;
                        intype = InstallType.ABSOLUTE;
                        installType = 2;
                        break;
                    case 3://INSTALLTYPE.FULL
                        IsTrial = false;
                        intype = InstallType.FULL;
                        installType = 3;
                        break;
                    default:
                        break;
                }
            }
            return intype;
        }

        /// <summary>
        /// Validate the product key that is passed in
        /// 
        /// Since the product can be locked to a machine, need to send the Machine key 
        /// with the serial key to validate it.
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public bool ValidateSerial(string serial)
        {
            //Whether it is Full / Trial type is another issue.
             
            if (serial == null || serial.Length == 0)
                return false;

            // "TRIALKEY" is accepted before the hardware check, so it works on any machine.
            if (serial == "TRIALKEY")
                return true;

            char[] hw = new char[8];
            generateHardwareKey(hw);
            

            long l=-1;
            l = isValidHardwareKey(serial.ToCharArray(), hw);
            // A native result of 0 means the key matches this machine. The key must also carry
            // product 30 and version 53, or it is refused.
            if (l == 0)
            {
                int prodtype = 0, prodver = 0;
                getProductType(serial.ToCharArray(), ref prodtype);
                getProductVersion(serial.ToCharArray(), ref prodver);

                if (prodtype == this.PROD_ID && prodver == this.PROD_Ver)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get hardware ID of the current m/c
        /// </summary>
        /// <returns></returns>
        public string GetHardwareID()
        {
            // The buffer is filled with characters and read up to the first NUL. The result has at
            // most 20 characters.
            char[] hw = new char[20];
            long t = generateHardwareKey(hw);
            string s = "";
            int n = hw.Length;
            for (int l = 0; l < n; l++)
            {
                if (hw[l] <= 0)
                    break;
                s += hw[l];
            }          
            return s;
        }

        /// <summary>
        /// Get the serial key stored in the system
        /// </summary>
        public string GetSerialFromRegistry()
        {
            return RegistryAccess.GetStringRegistryValue("Serial", null);
        }

        /// <summary>
        /// Compute the hashed value of the given string
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public  string GetHash(string input)
        {           
            // Each character is cut to its low byte before hashing, so characters above 255
            // collide with others. The digest bytes are joined as unpadded decimal numbers: bytes
            // 5 and 12 give "512". Stored values only compare equal because writer and reader both
            // use this routine.
            HashAlgorithm hash = HashAlgorithm.Create("SHA1");
            byte[] inp = new byte[input.Length];
            for (int i = 0; i < input.Length; ++i)
            {
                inp[i] = (byte)input[i];
            }
            byte[] final = hash.ComputeHash(inp);
            string s = "";
            for (int i = 0; i < final.Length; i++)
            {
                s += final[i].ToString();
            }
            return s;
        }

        /// <summary>
        /// Call this function to check if trail period has ended 
        /// Before calling this function the install date has to be set
        /// using saveinstall date
        /// </summary>
        /// <returns></returns>
        public bool HasTrialEnded(string serial)
        {
            /***  Different Checks Performed
             * 1) Check Registry whether the trial key has been tampered
             * 2) While running the application a system clock check is done as 
             * startup time cant be lesser than installation time. and 
             * we need to enforcethat.
             * 3) If trail period is 30 days we need to check that.
             *  */
            if (CheckInstallDate())
            {
                // The stored last-use time must be checked before SaveLastUseTime overwrites it
                // with the current time.
                if (!CheckLastUseTime())
                    return true;

                SaveLastUseTime();                

                string _day = RegistryAccess.GetStringRegistryValue("install", "");
                
                //Check the validity of the App only if the time has not been tampered
                //Get the installation date from the registry

                //CHECK IF THE APPLICATION HAS BEEN TAMPERED WITH
                /// Date is stored as well as hashed earlier Install time completed
                /// Trial mode check starts from here
                string[] _uid = _day.Split(':');

                // The install entry is "day:month:year:hour:minute:second:ms". Only the first
                // three fields are read here. A malformed entry throws.
                int _year = Convert.ToInt16(_uid[2]);
                int _month = Convert.ToInt16(_uid[1]);
                int _date = Convert.ToInt16(_uid[0]);

                DateTime _instalTime = new DateTime(_year, _month, _date);
                TimeSpan _uidChk = DateTime.Now.Subtract(_instalTime);


                //Ge the installtype
                InstallType type = GetInstallType(serial);

                
                if (type == InstallType.TRIAL)
                {
                    //Check if the enlapsed time is greater than trail duration
                    if (GetTrialDuration() - _uidChk.Days < 0)
                        return true;

                    return false;
                }
                else if (type == InstallType.ABSOLUTE)
                {
                    char[] expiry = new char[8];
                    getExpiryDate(serial.ToCharArray(), expiry);
                    string s = "";
                    for (int i = 0; i < expiry.Length; i++)
                        s += expiry[i];
                    DateTime dt = DateTime.ParseExact(s, "ddMMyyyy", CultureInfo.InvariantCulture);

                    if (DateTime.Now < dt)
                        return false;
                    else
                        return true;
                }
            }
            // A failed install-date check lands here and is reported as ended.
            return true;
        }

        public int GetTrialDuration()
        {
            return 30;
        }

        public void SaveLastUseTime()
        {
            DateTime through = DateTime.Now;
            // Fields are unpadded, with no milliseconds: day 5, month 3 gives "5:3:...".
            // CheckLastUseTime reads them back in this order.
            string _time = through.Day + ":" +
                           through.Month + ":" +
                           through.Year + ":" +
                           through.Hour + ":" +
                           through.Minute + ":" +
                           through.Second;

            RegistryAccess.SetStringRegistryValue("lut", _time);
            string res = GetHash(_time);
            RegistryAccess.SetStringRegistryValue("diglut", res);
        }

        public void SetUserInfo(string company, string name)
        {
            RegistryAccess.SetStringRegistryValue("company", company);
            RegistryAccess.SetStringRegistryValue("name", name);
        }

        /// <summary>
        /// This function checks if the date has been recently tampered with by 
        /// comparing the hashed key of the last use time with the stored hash and
        /// the last use time with the current time.
        /// If it is found that the value has been tampered, returns false. If not then returns true
        /// </summary>
        /// <returns></returns>
        public bool CheckLastUseTime()
        {
            //ADDITIONAL REGISTRY ENTRIES FOR DOUBLE CHECK HALT
            string digLUse = RegistryAccess.GetStringRegistryValue("diglut", "");
            string lastUsed = RegistryAccess.GetStringRegistryValue("lut", "");

            // With either entry missing, as on first run, the check passes.
            if (lastUsed.Length > 0 &&
                digLUse.Length > 0)
            {
                string[] _day = lastUsed.Split(':');
                DateTime last = new DateTime(Convert.ToInt32(_day[2]),
                                             Convert.ToInt32(_day[1]),
                                             Convert.ToInt32(_day[0]),
                                             Convert.ToInt32(_day[3]),
                                             Convert.ToInt32(_day[4]),
                                             Convert.ToInt32(_day[5]));

                
                // In case the same time has been used again to save
                string tmp = GetHash(lastUsed);
                // The stored time must be strictly earlier than now, so turning the clock back to
                // or before the last run fails the check.
                if (tmp == digLUse && last.CompareTo(DateTime.Now) < 0)
                    return true;
                else
                    return false;
            }
            return true;
        }


        public void SaveInstallDate()
        {
            //Store the installation date in the registry
            //key directory = install

            string i = RegistryAccess.GetStringRegistryValue("install", "");
            // Only the first call writes. Later calls keep the original install date and its hash.
            if (i.Length > 0)
                return;

            string _hashTime;
            _hashTime = DateTime.Now.Day + ":" +
                        DateTime.Now.Month + ":" +
                        DateTime.Now.Year + ":" +
                        DateTime.Now.Hour + ":" +
                        DateTime.Now.Minute + ":" +
                        DateTime.Now.Second + ":" +
                        DateTime.Now.Millisecond;

            RegistryAccess.SetStringRegistryValue("install", _hashTime);
            RegistryAccess.SetStringRegistryValue("info", GetHash(_hashTime));

            SaveFileTime();
        }

        public void SaveFileTime()
        {
            FileInfo fi = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            DateTime filetime = fi.CreationTime;

            // ToLongTimeString depends on the current culture, so the stored text only matches
            // when it is read back under the same culture settings.
            RegistryAccess.SetStringRegistryValue("ft", filetime.ToLongTimeString());
            RegistryAccess.SetStringRegistryValue("digft", GetHash(filetime.ToLongTimeString()));
        }

        public void SaveSerialToRegistry(string serial)
        {
            RegistryAccess.SetStringRegistryValue("Serial", serial);
        }
    }
    #endregion

   
    /// <summary>
    /// Sequential layout keeps the three fields in declared order when the struct is marshalled to
    /// native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public int dwData;
        public int cpData;
        public int lpData;
    }
}
