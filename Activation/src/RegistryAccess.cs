/*
 * Reads and writes string values under Software, then the company key, then the application name
 * and entry-assembly version, in either the current-user or the local-machine hive. A static hive
 * choice set by SetRegistryType applies to every later call in the process, so callers set it
 * before reading or writing. Readers open keys read-only and fall back to a default when a key is
 * absent. Writers create missing company and version keys as they go.
 */
using System;
using Microsoft.Win32;
using System.Reflection;
namespace ELROTIA.Components.Authenticate
{
    /// <summary>
    /// Class for registry access functions
    /// </summary>
    public class RegistryAccess
    {
        public const string SOFTWARE_KEY = "Software";
        public const string COMPANY_NAME = "ELROTIA";
        public const string APPLICATION_NAME = "The Unscrambler X";
        /// <summary>
        /// Until SetRegistryType is called, this holds RegistryType's zero value. Any change
        /// affects every caller in the process.
        /// </summary>
        private static RegistryType regType;

        /// <summary>
        /// The backslash makes OpenSubKey and CreateSubKey treat the result as two nested keys, the
        /// application name and then the version.
        /// </summary>
        public static string GetAppName()
        {
            string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
            return "The Unscrambler X" + "\\" + version;
        }

        public static void SetRegistryType(RegistryType rType)
        {
            regType = rType;
        }

		public static string GetStringRegistryValue(string key, string defaultValue)
		{
			RegistryKey hkey, appKey;			
			// Only CurrentUser selects the current-user hive; any other value reads the
			// local-machine hive.
			if(regType == RegistryType.CurrentUser)
				hkey = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, false).OpenSubKey(COMPANY_NAME, false);				
			else
				hkey = Registry.LocalMachine.OpenSubKey(SOFTWARE_KEY, false).OpenSubKey(COMPANY_NAME, false);
			if(hkey != null)
			{
				appKey = hkey.OpenSubKey(GetAppName(), false);
				if(appKey != null)
				{
					String value = (string)appKey.GetValue(key);
					// If the direct lookup gives null, the value names are scanned with an exact,
					// case-sensitive comparison before falling back to the default.
					if(value == null)
					{
						String [] valueNames = appKey.GetValueNames();
						for(int i =0; i<valueNames.Length;i++)
						{
						   String strName = valueNames[i];
						   if(strName == key)
						   {
								return (string)appKey.GetValue(strName);
						   }
						}
					}
					else
					{
						return value;
					}
				}
			}
			
			// Reached when the company key, the version key or the named value is missing.
			return defaultValue;
		}

		public static Boolean IsAppKeyFound()
		{
			RegistryKey hkey, appKey;
			if(regType == RegistryType.CurrentUser)
				hkey = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, false).OpenSubKey(COMPANY_NAME, false);				
			else
				hkey = Registry.LocalMachine.OpenSubKey(SOFTWARE_KEY, false).OpenSubKey(COMPANY_NAME, false);
			if(hkey != null)
			{
				appKey = hkey.OpenSubKey(GetAppName(), false);
				if(appKey!= null)
				{
					return true;
				}
			}
			return false;
		}

		public static void RemoveRegistryValue(string key)
		{
			RegistryKey hkey, keyCompany, keyApp;
			if(regType == RegistryType.CurrentUser)
				hkey = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, true);
			else
				hkey = Registry.LocalMachine.OpenSubKey(SOFTWARE_KEY, true);
			// CreateSubKey opens or creates each level, so removing a value can leave newly
			// created empty keys. DeleteValue throws if the value does not exist.
			keyCompany = hkey.CreateSubKey(COMPANY_NAME);
			if(keyCompany != null)
			{
				keyApp = keyCompany.CreateSubKey(GetAppName());
				if(keyApp != null)
				{
					keyApp.DeleteValue(key);
				}
			}
		}

		public static void SetStringRegistryValue(string key, string stringValue)
		{
			RegistryKey hkey, keyCompany, keyApp;
			if(regType == RegistryType.CurrentUser)
			{
				
				hkey = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, RegistryKeyPermissionCheck.ReadWriteSubTree);		
			}
			else		
			{
				hkey = Registry.LocalMachine.OpenSubKey(SOFTWARE_KEY, RegistryKeyPermissionCheck.ReadWriteSubTree);
			}
			keyCompany = hkey.CreateSubKey(COMPANY_NAME, RegistryKeyPermissionCheck.ReadWriteSubTree);
			if(keyCompany != null)
			{
				keyApp = keyCompany.CreateSubKey(GetAppName(), RegistryKeyPermissionCheck.ReadWriteSubTree);
				if(keyApp != null)
				{
					// A string passed to SetValue is stored as a registry string value.
					keyApp.SetValue(key, stringValue);
				}
			}
		}	
    }
}
