/*
 * Loads grid display settings once from Grid.xml, in the executable's folder, into a shared
 * key/value dictionary. The private constructor runs only through the ConfigObject getter, which
 * builds the single instance on first access. Each of nine GridEditor nodes is looked up by path
 * and stored under its element name, with colors and fonts converted from invariant strings. A
 * missing node makes AddDefault fill every key that is still absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ELROTIA.Plugins.MatrixViewer
{
   public class ConfigurationReader
    {
       /// <summary>
       /// Holds plain strings for the two format keys and Color or Font objects for the other seven
       /// keys.
       /// </summary>
       private Dictionary<string, object> configdata;
       /// <summary>
       /// Stays null until ConfigObject is first read, and remains null if the constructor throws,
       /// so the next read tries again.
       /// </summary>
       private static ConfigurationReader obj;

       #region Constructor
       private ConfigurationReader()
       {
           configdata = new Dictionary<string, object>();
           XPathDocument xmldocument = null;
           try
           {
               XmlReaderSettings settings = new XmlReaderSettings();
               // A DTD in Grid.xml makes reading throw an XmlException; only FileNotFoundException
               // is caught below, so this escapes the constructor.
               settings.DtdProcessing = DtdProcessing.Prohibit;
               // The path is the text before the last backslash of the executable path, joined
               // with "//Grid.xml".
               using (XmlReader reader = XmlReader.Create(Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf("\\")) + "//Grid.xml", settings))
               {
                   xmldocument = new XPathDocument(reader);
               }
               XPathNavigator navigator = xmldocument.CreateNavigator();
               XPathExpression expression;
               XPathNavigator current;

               configdata.Clear();

               expression = navigator.Compile("/Grid/GridEditor/FLOAT.Format");
               current = navigator.SelectSingleNode(expression);
               // A missing node does not default just this key: AddDefault fills every key still
               // absent, and any node found later overwrites its default through the indexer.
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = current.Value;

               expression = navigator.Compile("/Grid/GridEditor/DateTime.Format");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = current.Value;

               expression = navigator.Compile("/Grid/GridEditor/Category.Color");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = TypeConverter(typeof(System.Drawing.Color), current.Value);

               expression = navigator.Compile("/Grid/GridEditor/MatrixName.Color");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = TypeConverter(typeof(System.Drawing.Color), current.Value);

               expression = navigator.Compile("/Grid/GridEditor/MatrixName.Font");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = TypeConverter(typeof(System.Drawing.Font), current.Value);

               expression = navigator.Compile("/Grid/GridEditor/RowHeader.Color");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = TypeConverter(typeof(System.Drawing.Color), current.Value);

               expression = navigator.Compile("/Grid/GridEditor/RowHeader.Font");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = TypeConverter(typeof(System.Drawing.Font), current.Value);

               expression = navigator.Compile("/Grid/GridEditor/ColumnHeader.Color");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = TypeConverter(typeof(System.Drawing.Color), current.Value);

               expression = navigator.Compile("/Grid/GridEditor/ColumnHeader.Font");
               current = navigator.SelectSingleNode(expression);
               if (current == null)
                   AddDefault();
               else
                configdata[current.Name] = TypeConverter(typeof(System.Drawing.Font), current.Value);
           }
           catch (System.IO.FileNotFoundException ex)
           {
               // Defaults are filled before the message is shown, so the dictionary is complete
               // even without the file.
               AddDefault();
               MessageBox.Show(ex.Message);
           }
       }
       #endregion

       #region Public
       /// <summary>
       /// Creates the reader on first use and returns the same instance afterwards, so the XML is
       /// read only once.
       /// </summary>
       public static ConfigurationReader ConfigObject
       {
           get
           {
               if (obj == null)
                   obj = new ConfigurationReader();
               return obj;
           }
       }

       /// <summary>
       /// Returns the dictionary itself, so a change made by one caller is seen by every other user
       /// of the shared instance.
       /// </summary>
       public Dictionary<string, object> ConfigurationData
       {
           get { return configdata; }
       }
       #endregion

       #region Private
       /// <summary>
       /// Parses with the type's TypeDescriptor converter in invariant culture, e.g. Font with
       /// "Microsoft Sans Serif, 8.25pt" gives an 8.25-point font of that family.
       /// </summary>
       private object TypeConverter(Type type, string value)
       {
           TypeConverter converter = TypeDescriptor.GetConverter(type);
             return converter.ConvertFromInvariantString(value);
       }

       /// <summary>
       /// Adds only keys not yet present, so values already read are kept and a repeated call adds
       /// nothing.
       /// </summary>
       private void AddDefault()
       {
           if (!configdata.ContainsKey("DateTime.Format"))
               configdata.Add("DateTime.Format", "dd/MM/yyyy");
           if (!configdata.ContainsKey("Category.Color"))
               configdata.Add("Category.Color", TypeConverter(typeof(System.Drawing.Color), "White"));
           if (!configdata.ContainsKey("MatrixName.Color"))
               configdata.Add("MatrixName.Color", TypeConverter(typeof(System.Drawing.Color), "White"));
           if (!configdata.ContainsKey("MatrixName.Font"))
               configdata.Add("MatrixName.Font", TypeConverter(typeof(System.Drawing.Font), "Microsoft Sans Serif, 8.25pt"));
           if (!configdata.ContainsKey("RowHeader.Color"))
               configdata.Add("RowHeader.Color", TypeConverter(typeof(System.Drawing.Color), "White"));
           if (!configdata.ContainsKey("RowHeader.Font"))
               configdata.Add("RowHeader.Font", TypeConverter(typeof(System.Drawing.Font), "Microsoft Sans Serif, 8.25pt"));
           if (!configdata.ContainsKey("ColumnHeader.Color"))
               configdata.Add("ColumnHeader.Color",TypeConverter(typeof(System.Drawing.Color), "White"));
           if (!configdata.ContainsKey("ColumnHeader.Font"))
               configdata.Add("ColumnHeader.Font",TypeConverter(typeof(System.Drawing.Font), "Microsoft Sans Serif, 8.25pt"));
           if (!configdata.ContainsKey("FLOAT.Format"))
               configdata.Add("FLOAT.Format", "#.##");

       }
       #endregion
   }
}
