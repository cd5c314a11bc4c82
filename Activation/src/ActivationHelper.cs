/*
 * Wraps a native SerialKeyInfo library to check serial keys against this machine's hardware key
 * and the expected product id and version. It also classifies a key as trial, absolute (dated) or
 * full, and reads expiry dates and user counts from it. Registry values, read and written through
 * RegistryAccess, hold the saved serial, the install date, the last-use time and the executable's
 * creation time, and each date is stored beside a GetHash digest so a later read can spot a value
 * edited without its digest. SaveInstallDate writes the install record once. HasTrialEnded then
 * needs CheckInstallDate and CheckLastUseTime to pass before it measures trial length or expiry.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;
using ELROTIA.Interfaces;

namespace ELROTIA.Components.Authenticate
{
    public class ActivationHelper
    {
         /// <summary>
        /// The mathematical function to generate hardware key.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int generateHardwareKey([In, Out]char[] key);

        /// <summary>
        /// The mathematical function to get install type.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int getTypeOfInstallation(char[] key, ref int type);

        /// <summary>
        /// The mathematical function to get expiry date.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int getExpiryDate(char[] key, [In, Out]char[] date);

        /// <summary>
        /// The mathematical function to check validity of serial key.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int isValidSerialKey(char[] pszSerialKey);

        /// <summary>
        /// The mathematical function to check validity of hardware key.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int isValidHardwareKey(char[] pszSerialKey, char[] pszHardwareKey);

        /// <summary>
        /// The mathematical function to get product type.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int getProductType(char[] key, ref int type);

        /// <summary>
        /// Writes the key's version into the ref int; ValidateSerial compares it with PROD_Ver.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int getProductVersion(char[] key, ref int type);

        /// <summary>
        /// Writes the user count encoded in the key into count; GetSimultaneousUsers reads it this
        /// way.
        /// </summary>
        [DllImport("SerialKeyInfo")]
        public static extern int getNumOfSimultaneousUsers(char[] key, ref int count);

        /// <summary>
        /// ValidateSerial accepts a hardware-matched serial only when the native library reports
        /// exactly these product and version values.
        /// </summary>
        public int PROD_ID = 30;
        public int PROD_Ver = 53;
        /// <summary>
        /// Set by GetInstallType(string): true for trial and absolute keys, false for full keys,
        /// and left unchanged on a native error or an unknown type.
        /// </summary>
        public bool IsTrial = false;


        /// <summary>
        /// Check if the entered serail key is valid
        /// </summary>
        /// <param name="Serialkey"></param>
        /// <returns></returns>
        ///
        public bool IsEnteredLicenseValid(string Serialkey)
        {

            // An invalid serial returns false at once, before any registry read.
            bool valid = ValidateSerial(Serialkey);
            if (!valid)
                return valid;
            //Check if the serial type is trial
            InstallType installType = GetInstallType(Serialkey);
            // Full keys skip every expiry check below and stay valid.
            if (installType != InstallType.FULL)
            {
                //If the type os not full then check if the time exceeds
                string _oldSerial = RegistryAccess.GetStringRegistryValue("Serial", "");
                // Entering the serial already stored under "Serial" again is refused for any
                // non-full key.
                if (_oldSerial == Serialkey)
                {
                    //If serail was not changed then return invalid license
                    valid = false;
                }
                else
                {
                    char[] _serialKey = Serialkey.ToCharArray();
                    // Eight chars that the native call fills with a date in ddMMyyyy form, the
                    // format parsed below.
                    char[] date = new char[8];

                    try
                    {
                        // The return code is ignored; if the buffer does not hold a valid date,
                        // ParseExact throws and the catch marks the key invalid.
                        getExpiryDate(_serialKey, date);
                        string dt = "";
                        for (int i = 0; i < date.Length; i++)
                        {
                            dt += date[i];
                        }

                        if (installType == InstallType.ABSOLUTE)
                        {
                            // For example "31122030" parses to midnight on 31 Dec 2030, and the
                            // key stays valid only while the current time is earlier.
                            DateTime dtExpDate = DateTime.ParseExact(dt, "ddMMyyyy", CultureInfo.InvariantCulture);

                            if (DateTime.Now < dtExpDate)
                            {
                                valid = true;
                            }
                            else
                            {
                                valid = false;
                            }
                        }
                        else if (installType == InstallType.TRIAL)
                        {
                            //Check the type of the previous serial
                            if (_oldSerial.Length > 0 &&
                                GetInstallType(_oldSerial) == InstallType.TRIAL)
                            {
                                // With the two branches below, this refuses a new trial key
                                // whenever any serial is already stored, because
                                // GetInstallType(string) only returns TRIAL, ABSOLUTE or FULL
                                // (TRIAL when the native call fails). With nothing stored, valid
                                // stays true from ValidateSerial.
                                valid = false;
                            }
                            else if (_oldSerial.Length > 0 && GetInstallType(_oldSerial) == InstallType.FULL)
                            {
                                valid = false;
                            }
                            else if (_oldSerial.Length > 0 && GetInstallType(_oldSerial) == InstallType.ABSOLUTE)
                            {
                                valid = false;
                            }
                        }
                        else
                        {
                            //For other types - absolute already checked
                            valid = true;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception, such as a format error from ParseExact, makes the key
                        // invalid.
                        valid = false;
                    }

                }

            }

            return valid;
        }

        public bool CheckInstallDate()
        {
            string instalData = RegistryAccess.GetStringRegistryValue("install", "");
            // GetHash always returns decimal digits, so the default "x" for a missing digest can
            // never match and the check fails.
            if (RegistryAccess.GetStringRegistryValue("info", "x") != GetHash(instalData))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The last classification as an int (1 trial, 2 absolute, 3 full), shared by both
        /// GetInstallType overloads. It starts at 1 and keeps its previous value when the native
        /// call fails or reports an unknown type.
        /// </summary>
        static int installType = 1;
        public static int GetInstallType()
        {
            RegistryAccess.SetRegistryType(RegistryType.LocalMachine);
            string _installSerial = GetSerialFromRegistry();
            // Outside release mode, a missing serial counts as full and returns 3 without calling
            // the native library.
            if (!Xutility.IsReleaseMode())
            {
                if (_installSerial == string.Empty || _installSerial == "" || _installSerial == null)
                {
                    Xutility.ApplicationLicenseType = LicenseType.FULL;
                    return 3;
                }
            }
            int type = 0;
            if (_installSerial == null)
                _installSerial = "";
            int error = getTypeOfInstallation(_installSerial.ToCharArray(), ref type);
            // The literal "TRIALKEY" overrides whatever the native call returned and forces type
            // 1.
            if (_installSerial == "TRIALKEY")
            {
                error = 0;
                type = 1;
            }
            if (error == 0)
            {
                switch (type)
                {
                    case 1: //TIMEBOMB
                        Xutility.ApplicationLicenseType = LicenseType.TRIAL;
                        installType = 1;
                        break;
                    case 2: //FILEKEY
                        Xutility.ApplicationLicenseType = LicenseType.ABSOLUTE;
                        installType = 2;
                        break;
                    case 3: //PERMANENT
                        Xutility.ApplicationLicenseType = LicenseType.FULL;
                        installType = 3;
                        break;
                    // An unknown type sets OTHER but still returns the previous installType.
                    default:
                        Xutility.ApplicationLicenseType = LicenseType.OTHER;
                        break;
                }
            }

            // On a native error ApplicationLicenseType is not touched and the previous static
            // value is returned.
            return installType;
        }

        public static int GetSimultaneousUsers()
        {
            int nsiUseCount = 0;

            string _installSerial = GetSerialFromRegistry();
            // With no stored serial the count stays 0; the native return code is ignored.
            if (!(_installSerial == null || _installSerial == string.Empty))
                getNumOfSimultaneousUsers(_installSerial.ToCharArray(), ref nsiUseCount);

            return nsiUseCount;
        }

        /// <summary>
        /// Returns TRIAL by default when the native call fails or the type is unknown. It also
        /// updates IsTrial, Xutility.ApplicationLicenseType and the static installType, so even
        /// checking an old serial in IsEnteredLicenseValid changes this shared state.
        /// </summary>
        public InstallType GetInstallType(string serial)
        {
            int type = 0;
            InstallType installType = InstallType.TRIAL;
            if (serial == null)
                serial = "";
            int error = getTypeOfInstallation(serial.ToCharArray(), ref type);
            if (serial == "TRIALKEY")
            {
                error = 0;
                type = 1;
            }
            if (error == 0)
            {
                switch (type)
                {
                    case 1: //TIMEBOMB
                        IsTrial = true;
                        Xutility.ApplicationLicenseType = LicenseType.TRIAL;
                        installType = InstallType.TRIAL;
                        ActivationHelper.installType = 1;
                        break;
                    case 2: //FILEKEY
                        IsTrial = true;
                        installType = InstallType.ABSOLUTE;
                        Xutility.ApplicationLicenseType = LicenseType.ABSOLUTE;
                        ActivationHelper.installType = 2;
                        break;
                    case 3: //PERMANENT
                        IsTrial = false;
                        installType = InstallType.FULL;
                        Xutility.ApplicationLicenseType = LicenseType.FULL;
                        ActivationHelper.installType = 3;
                        break;
                }

            }

            return installType;
        }

        /// <summary>
        /// Validate the given serial.
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public bool ValidateSerial(string serial)
        {
            //Check if serial is valid
            if (serial == null || serial.Length == 0)
                return false;
            else
            {
                // "TRIALKEY" is accepted without any hardware or product check.
                if (serial == "TRIALKEY")
                    return true; //Trial key seed is your choice, and prods should have a code that retirns true for this

                //Hardware key
                char[] key = new char[8];
                //Generate h/w key
                int error = generateHardwareKey(key);
                // Only the hardware-match result decides; the generateHardwareKey code is
                // overwritten.
                error = isValidHardwareKey(serial.ToCharArray(), key);

                if (error == 0)
                {
                    int product_type = 0, product_version = 0;
                    // Return codes are ignored; if the calls leave both values at 0, the
                    // comparison with the defaults 30 and 53 fails.
                    getProductType(serial.ToCharArray(), ref product_type);
                    getProductVersion(serial.ToCharArray(), ref product_version);
                    
                    if (product_type == PROD_ID && product_version == PROD_Ver)
                        return true;
                }
            }

            return false;
        }

        public string GetHardwareID()
        {
            // Twenty chars here, while ValidateSerial passes an eight-char buffer to the same
            // call.
            char[] key = new char[20];
            long res = ActivationHelper.generateHardwareKey(key);
            string id = "";
            int size = key.Length;
            // Copies chars up to the first zero char; a buffer with no zero yields all 20 chars.
            for (int i = 0; i < size; i++)
            {
                if (key[i] > 0)
                    id += key[i];
                else
                    break;
            }

            return id;
        }

        public static string GetSerialFromRegistry()
        {
            // Reads from the registry root that RegistryAccess currently has selected, with null
            // when the value is absent.
            return RegistryAccess.GetStringRegistryValue("Serial", null);
        }

        public static bool AreKeyDifferent()
        {
            // Compares the CurrentUser and LocalMachine serials and leaves LocalMachine selected.
            // If both are missing, they are equal and the result is false.
            RegistryAccess.SetRegistryType(RegistryType.CurrentUser);
            String oneSerial = ActivationHelper.GetSerialFromRegistry();

            RegistryAccess.SetRegistryType(RegistryType.LocalMachine);
            String anotherSerial = ActivationHelper.GetSerialFromRegistry();

            if (oneSerial == anotherSerial)
                return false;

            return true;
        }

        /// <summary>
        /// Hashes the low byte of each char with SHA1 (chars above 255 are truncated), then appends
        /// each of the 20 hash bytes as unpadded decimal. For example, bytes 5 and 200 give "5200",
        /// so the output is 20 to 60 digits.
        /// </summary>
        public string GetHash(string input)
        {
            HashAlgorithm hashAlgo = HashAlgorithm.Create("SHA1");

            byte[] byteInputArry = new byte[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                byteInputArry[i] = (byte)input[i];
            }

            byte[] inpByte = hashAlgo.ComputeHash(byteInputArry);
            string output = "";
            for (int i = 0; i < inpByte.Length; i++)
            {
                output += inpByte[i].ToString();
            }

            return output;
        }

        /// <summary>
        /// Returns true (ended) when the install digest fails or the last-use check fails. Key
        /// types other than TRIAL and ABSOLUTE, FULL included, fall through to true.
        /// </summary>
        public bool HasTrialEnded(string serial)
        {
            if (CheckInstallDate())
            {
                if (!CheckLastUseTime())
                {
                    return true;
                }

                string inst = RegistryAccess.GetStringRegistryValue("install", "");

                // The record is day:month:year:… as written by SaveInstallDate; only the first
                // three fields are used, so the install time counts as midnight.
                string[] inpDate = inst.Split(':');
                int year = Convert.ToInt16(inpDate[2]);
                int mon = Convert.ToInt16(inpDate[1]);
                int day = Convert.ToInt16(inpDate[0]);

                DateTime dtInstallDate = new DateTime(year, mon, day);

                TimeSpan ts = DateTime.Now.Subtract(dtInstallDate);

                InstallType installType = GetInstallType(serial);
                if (installType == InstallType.TRIAL)
                {

                    // ts.Days counts whole days since midnight of the install day. At 30 days the
                    // result is 30 − 30 = 0, not expired; at 31 days it is −1, expired.
                    if ((GetTrialDuration() - ts.Days) >= 0)
                        return false; //not expired
                    else
                        return true; //expired
                }
                else if (installType == InstallType.ABSOLUTE)
                {
                    char[] _serialKey = serial.ToCharArray();
                    char[] date = new char[8];

                    // Unlike IsEnteredLicenseValid there is no try/catch here, so a malformed date
                    // throws FormatException to the caller.
                    getExpiryDate(_serialKey, date);

                    string dt = "";
                    for (int i = 0; i < date.Length; i++)
                    {
                        dt += date[i];
                    }

                    //file key expiry
                    DateTime dtExpDate = DateTime.ParseExact(dt, "ddMMyyyy", CultureInfo.InvariantCulture);

                    if (DateTime.Now < dtExpDate)
                        return false; //not expired..
                    else
                        return true; //expired
                }
            }

            return true;
        }

        /// <summary>
        /// Get the trial duration.
        /// </summary>
        /// <returns></returns>
        public static int GetTrialDuration()
        {
            return 30; //days
        }

        /// <summary>
        /// Save the last time when the end user has used the application.
        /// </summary>
        public void SaveLastUseTime()
        {
            DateTime dt = DateTime.Now;
            // Fields are unpadded, so day 5, month 3 at 9:07:03 gives "5:3:<year>:9:7:3";
            // CheckLastUseTime splits on ':' in this same order.
            string val = dt.Day + ":" + dt.Month + ":" + dt.Year + ":" + dt.Hour + ":" + dt.Minute + ":" + dt.Second;
            RegistryAccess.SetStringRegistryValue("lut", val);
            RegistryAccess.SetStringRegistryValue("diglut", GetHash(val));
        }

        public bool CheckLastUseTime()
        {
            string hashInfo = RegistryAccess.GetStringRegistryValue("diglut", "");

            string strLastUseTime = RegistryAccess.GetStringRegistryValue("lut", "");
            // If either value is missing, the check passes.
            if (strLastUseTime.Length > 0 && hashInfo.Length > 0)
            {
                string[] inpDate = strLastUseTime.Split(':');
                DateTime dtLastUseTime = new DateTime(Convert.ToInt32(inpDate[2]), Convert.ToInt32(inpDate[1]), Convert.ToInt32(inpDate[0]), Convert.ToInt32(inpDate[3]), Convert.ToInt32(inpDate[4]), Convert.ToInt32(inpDate[5]));
                string hashStr = GetHash(strLastUseTime);
                // Fails when the digest does not match or the stored time is not earlier than now,
                // for example after the clock is set back. Unparsable fields throw before this
                // point.
                if (hashStr != hashInfo || dtLastUseTime.CompareTo(DateTime.Now) >= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }


        /// <summary>
        /// Store installation date so that the trial can be handled if the date is changed 
        /// </summary>
        /// 

        public void SaveInstallDate()
        {
            string instalData = RegistryAccess.GetStringRegistryValue("install", "");

            // Writes only once; an existing install value is kept as it is.
            if (instalData.Length > 0)
            {
                // do nothing..
            }
            else
            {
                // Seven fields including milliseconds; HasTrialEnded reads only the first three,
                // and the digest covers all of them.
                string dt = DateTime.Now.Day + ":" + DateTime.Now.Month + ":" + DateTime.Now.Year + ":" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond;
                RegistryAccess.SetStringRegistryValue("install", dt);
                RegistryAccess.SetStringRegistryValue("info", GetHash(dt));
                SaveFileTime();
            }
        }

        public void SaveFileTime()
        {
            FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);

            DateTime dt = fi.CreationTime;
            // Stores only the time of day of the executing assembly file's creation, in
            // culture-dependent long-time form, with its digest.
            RegistryAccess.SetStringRegistryValue("ft", dt.ToLongTimeString());
            RegistryAccess.SetStringRegistryValue("digft", GetHash(dt.ToLongTimeString()));
        }

        public void SaveSerialToRegistry(string serial)
        {
            // Uses whichever registry root is currently selected; GetSerialFromRegistry and
            // IsEnteredLicenseValid read this same "Serial" value.
            RegistryAccess.SetStringRegistryValue("Serial", serial);
        }

        /// <summary>
        /// Stores the licensee's company and name (ActivationMain, after a serial is accepted).
        /// </summary>
        public void SetUserInfo(string company, string name)
        {
            RegistryAccess.SetStringRegistryValue("company", company);
            RegistryAccess.SetStringRegistryValue("name", name);
        }
    }
}
