/*
 * Keeps an audit trail as an in-memory XML document, held in static state shared by every caller.
 * Open loads an existing file or falls back to CreateNew, which starts an empty ActionLog root.
 * Log then appends one Item element per call, stamped with the local date, time zone, time and the
 * name last given to SetUserName. Save writes the document to any path, and GetLogInfo reads the
 * items back as rows. Open or CreateNew must run first: Log and ClearLog do nothing while no
 * document exists, and Save and GetLogInfo use it unchecked.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public class ActionLogger
    {
        private IApplication app;

        static XmlDocument xmldoc = null;

        static string fileName = null;
        static string userName = null;

        static bool loggerEnabled = true;

        /// <summary>
        /// Set by every recorded Log call and cleared only by Save, so callers can tell whether
        /// unsaved entries exist; ClearLog leaves it unchanged.
        /// </summary>
        public static bool HasNewEntry = false;

        public static void SetUserName(string uName)
        {
            userName = uName;
        }

        public static string GetFileName()
        {
            return fileName;
        }

        public static void Open(string file)
        {
            // Any exception, including malformed XML, is swallowed, which leaves the previous
            // document and fileName in place.
            try
            {
                if (System.IO.File.Exists(file))
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver stops Load from fetching external DTDs or entities
                    // that the file refers to.
                    doc.XmlResolver = null;
                    doc.Load(file);
                    xmldoc = doc;
                    fileName = file;
                }
                else
                {
                    // fileName is not set here, so GetFileName keeps returning whatever was loaded
                    // before, or null.
                    CreateNew();
                }
            }
            catch
            {
            }
        }

        public static void Save(string file)
        {
            // The target path is not stored in fileName.
            xmldoc.Save(file);
            HasNewEntry = false;
        }

        public static void Log(string logStr)
        {
            if (xmldoc != null && loggerEnabled)
            {
                XmlElement root = xmldoc.DocumentElement;

                XmlElement newitem = xmldoc.CreateElement("Item");

                newitem.SetAttribute("date", DateTime.Now.Date.ToShortDateString());
                // StandardName is the standard-time name even while daylight saving applies; the
                // date and time strings follow the current culture.
                newitem.SetAttribute("zone", TimeZone.CurrentTimeZone.StandardName);
                newitem.SetAttribute("time", DateTime.Now.ToLongTimeString());
                newitem.SetAttribute("user", userName);

                newitem.InnerText = logStr;
                root.AppendChild(newitem);

                HasNewEntry = true;
            }
        }

        public static List<string[]> GetLogInfo()
        {
            List<string[]> logList = new List<string[]>();
            XmlNodeList itemlist = xmldoc.GetElementsByTagName("Item");
            foreach (XmlNode item in itemlist)
            {
                string[] row = new string[5];
                row[0] = item.Attributes["date"].Value;
                try
                {
                    // Older entries without a zone attribute make this lookup throw, and the catch
                    // substitutes a placeholder. The other attributes have no fallback, so a
                    // missing one ends the call with an exception.
                    row[1] = item.Attributes["zone"].Value;
                }
                catch
                {
                    //for compatibility
                    row[1] = "Time Zone missing";
                }
                row[2] = item.Attributes["time"].Value;
                row[3] = item.Attributes["user"].Value;
                row[4] = item.InnerText;
                logList.Add(row);
            }
            return logList;
        }

        public static void CreateNew()
        {
            xmldoc = new XmlDocument();
            xmldoc.AppendChild(xmldoc.CreateElement("ActionLog"));
        }

        public static void ClearLog()
        {
            if (xmldoc != null)
            {
                 // RemoveAll drops the root's children and attributes but keeps the root itself,
                 // so Log can go on appending.
                 xmldoc.DocumentElement.RemoveAll();
            }
        }

        public static void SetBaseLoggerStatus(bool status)
        {
            loggerEnabled = status;
        }

        public static void SetLoggerStatus(bool status)
        {
            if (loggerEnabled != status)
            {
                // Enabling sets the flag before logging, and disabling logs before clearing it, so
                // both switch messages pass the check in Log. Calls that don't change the state
                // write nothing.
                if (status == true)
                {
                    loggerEnabled = true;
                    Log("Audit trail enabled");
                }
                else
                {
                    Log("Audit trail disabled");
                    loggerEnabled = false;
                }
            }
        }
    }
}
