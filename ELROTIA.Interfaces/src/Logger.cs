/*
 * Writes diagnostic messages to a day-named file beside the executable. Each Log call first
 * rereads the destination and level threshold from a per-user registry key named after the product
 * version. Those values override SetDestination whenever the key exists; without the key the
 * static defaults apply. Only the File destination writes anything, while Console and System are
 * accepted and ignored.
 */
using System;
using System.IO;
using System.Globalization;

namespace ELROTIA.Interfaces
{
    public class Logger
    {
        public enum LogDestination
        {
            Console,
            File,
            System
        }

        private static LogDestination destination = LogDestination.File;
        private static LogLevel filterlevel = LogLevel.debug;

        public static void SetDestination(LogDestination dest)
        {
            destination = dest;
        }

        public static void Log(string logstring, LogLevel lev)
        {
            try
            {
                // A product version that Version cannot parse, or any registry failure, lands in
                // the empty catch and keeps the current settings.
                Version v = new Version(System.Windows.Forms.Application.ProductVersion);
                string key = @"Software\ELROTIA\The Unscrambler X\" + v.ToString();
                Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key);
                if (RegKey != null)
                {
                    // A missing logdest value reads as 0, which is Console and writes nothing;
                    // unknown values leave the destination unchanged.
                    string logdest = RegKey.GetValue("logdest", "0").ToString();
                    switch (logdest)
                    {
                        case "0":
                            destination = LogDestination.Console;
                            break;

                        case "1":
                            destination = LogDestination.File;
                            break;

                        case "2":
                            destination = LogDestination.System;
                            break;
                    }
                    //log level
                    string loglevel = RegKey.GetValue("loglevel", "2").ToString();

                    switch (loglevel)
                    {
                        case "0":
                            filterlevel = LogLevel.debug;
                            break;

                        case "1":
                            filterlevel = LogLevel.warning;
                            break;

                        case "2":
                            filterlevel = LogLevel.error;
                            break;
                    }
                   
                }
            }
            catch (Exception)
            {
            }
            switch (destination)
            {
                case LogDestination.Console:
                    break;

                case LogDestination.File:
                    // A message passes when its level compares at or above the threshold, in the
                    // LogLevel enum's underlying order.
                    if (lev >= filterlevel)
                    {
                        // Month and day are not zero-padded, so month 1 day 12 and month 11 day 2
                        // both give the suffix 112 after the year and share one file.
                        string logname = System.Windows.Forms.Application.ExecutablePath.Substring(0, System.Windows.Forms.Application.ExecutablePath.LastIndexOfAny(@"\/".ToCharArray())) + @"\Log" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
                        try
                        {
                            // The file is opened in append mode and closed after each message;
                            // write failures are swallowed.
                            StreamWriter log = new StreamWriter(logname, true);
                            // Format u prints a sortable stamp but does not convert the local time
                            // to UTC.
                            log.WriteLine(DateTime.Now.ToString("u", CultureInfo.InvariantCulture));
                            log.WriteLine(logstring);
                            log.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;

                case LogDestination.System:
                    break;
            }
        }
    }
}
