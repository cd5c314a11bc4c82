/*
 * Reads a plugin configuration XML file, loads each listed assembly by reflection, and creates the
 * named type if it implements IPlugin and one of the interface names in the first row of
 * Constants.PLUGINTYPES. Each match becomes a PluginInfo entry in a shared list, and most entries
 * also get a menu item built from their "|"-separated menu text. Matrix and result viewers keep
 * only their Type and are created fresh on every request. Other plugins keep one shared instance.
 * A second file, viewerconfig.xml, maps nicknames to full type names. LoadPlugins must run first,
 * because every query, edit and write works on the two collections it fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using System.Windows.Forms;
using System.Xml;
using System.Drawing;

using ELROTIA.Interfaces;

namespace Oblevex
{
    //The PluginManager class handles loading all of the plugins
    public class PluginManager : IPluginManager
    {
        
        //XML document containing the PluginConfig
        //in XML "C:\Program Files\Oblevex\Plugins\pluginconfig.xml"
        private XmlDocument xmlDocument;

       
        /// <summary>
        /// Holds one entry per successful interface match, in load order. A type that implements
        /// several plugin-type interfaces gets one entry for each, and GetPluginInfo only ever
        /// finds the first.
        /// </summary>
        private List<PluginInfo> pluginCollection;
        /// <summary>
        /// Maps the name attribute of each viewer-map child to the full type name in its plugin
        /// attribute. GetPluginByNickName and GetFullNameFromNickName read it.
        /// </summary>
        private Dictionary<string, string> viewerMapCollection;

        /// <summary>
        /// Counter copied into PluginInfo.order and incremented once per recorded entry. ShowDialog
        /// hands it to the dialog, and SaveChanges takes back the dialog's value.
        /// </summary>
        private int pluginOrder;
        /// <summary>
        /// Kept from LoadPlugins so that SaveChanges can rewrite the same file.
        /// </summary>
        private string configFile;
        /// <summary>
        /// Host application that supplies menus, the base path, logging, splash and status bar
        /// text. It is also the argument to every plugin's Initialize.
        /// </summary>
        private readonly IApplication app;

        /// <summary>
        /// Nothing is loaded here, so the collections stay empty until LoadPlugins is called.
        /// </summary>
        public PluginManager(IApplication app)
        {
            //Initialize the pluginCollection
            pluginCollection = new List<PluginInfo>();

            viewerMapCollection = new Dictionary<string, string>();
            pluginOrder = 0;

            this.app = app;
        }

        /// <summary>
        /// Name:   LoadPlugins
        /// From:   PluginManager
        /// Params: Name of the XML file containing the Plugin Configuration information
        ///         default: unscrambler\pluginconfig.xml
        /// ResultsViewer, MatrixViewer, Tools, DataSources, Transforms, OutlierTest, Regression, PreProcessing, Languages, 
        /// </summary>
        public void LoadPlugins(string configFile)
        {
            // The path is stored before the existence check, so a later SaveChanges writes to this
            // path even when the file did not exist.
            this.configFile = configFile;
            // When the file is missing, only a message box is shown, and the method still goes on
            // to load the viewer map below.
            if (!System.IO.File.Exists(configFile))
            {
                MessageBox.Show("pluginconfig.xml file missing!");
            }
            else
            {
                //Create a FileStream for reading the model from a disk file
                FileStream fs = System.IO.File.Open(configFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                //Load the pluginconfig.xml file into an XmlReader
                XmlReaderSettings xrs = new XmlReaderSettings();
                // Comments are dropped so they do not show up as children of <plugins>. Without
                // this, the loop would treat a comment as a plugin element and try to read its
                // "path" attribute.
                xrs.IgnoreComments = true;

                XmlReader xr = XmlReader.Create(fs, xrs);

                //Create the XmlDocument representation of the model
                //and read the reader into the document
                xmlDocument = new XmlDocument();

                //Creates an XmlNode for the <plugins> and child XML elements
                XmlNode pluginNode = null;

                // A parse failure is logged and reported but not rethrown. Control falls through
                // to the <plugins> check, which decides whether loading goes on.
                try
                {
                    xmlDocument.Load(xr);
                }
                catch (Exception e)
                {
                    app.Log(e.StackTrace, LogLevel.Error);
                    MessageBox.Show("Corrupted configuration files", "Contact ELROTIA");
                }
                //if pluginconfig.xml was valid, get the plugins node
                XmlNodeList nl = xmlDocument.GetElementsByTagName("plugins");

                //Verify XML
                if (nl != null && nl[0] != null)
                {
                    //Load XmlNode of all the children of the <plugins> element
                    pluginNode = nl[0];
                }
                else
                {
                    // Returning here also skips loading the viewer map at the end of the method.
                    app.Log("Invalid " + configFile, LogLevel.Warning);
                    return;
                }

                // Most recently recorded entry, used by a following <separator> element to find
                // which menu and item text the separator belongs after. It is never reset, so a
                // separator after a skipped plugin attaches to the last plugin that did load.
                PluginInfo lastItem = null;
                int childCount = pluginNode.ChildNodes.Count;

                // Splash progress starts at 20, and the remaining 80 is split over all child
                // nodes, separators included. For example, 8 children give 10 per step, so the bar
                // reaches 100 only if every child yields exactly one loaded type.
                float newValuePerItem = (float)80 / (childCount);
                float totalProgress = 20;

                // Each child is either a <separator> element or a plugin element with path, name
                // and optional enabled attributes.
                for (int i = 0; i < pluginNode.ChildNodes.Count; i++)
                {
                    //XmlNode refering to the current child element
                    XmlNode currentNode = pluginNode.ChildNodes[i];

                    //check for Seperator
                    if (string.Compare(currentNode.Name, "separator", false) == 0)
                    {
                        // A separator with no plugin before it is ignored.
                        if (lastItem != null)
                        {
                            // Maps the last plugin's interface name to its top-level menu name,
                            // e.g. a type string found in row 0 of the table yields the row 1 menu
                            // name for that column.
                            string fullText = GetMenuStringFromPluginType(lastItem.pluginType);

                            // The first item whose Name matches is taken as the top-level menu
                            // that the plugin's menu path starts from.
                            ToolStripItem[] parentItems = app.GetMenu().GetMenuItemFromName(fullText);
                            // Appending "--" makes CreateMenu add a duplicate leaf followed by a
                            // ToolStripSeparator at the end of the same dropdown. For
                            // "File|Export" it adds "Export" and then a separator under "File".
                            // The next line removes the entry at Count - 2, which is the
                            // duplicate, so only the separator is left after the real item.
                            ToolStripMenuItem TempStripMenuItem = CreateMenu((ToolStripMenuItem)parentItems[0], lastItem.menutext + "--");
                            ((ToolStripMenuItem)TempStripMenuItem.OwnerItem).DropDownItems.RemoveAt(((ToolStripMenuItem)TempStripMenuItem.OwnerItem).DropDownItems.Count - 2);
                         }


                    }
                    else
                    {

                        // The path where the dll file is suppose to be
                        string pluginFullPath = Path.Combine(app.GetPath(), currentNode.Attributes["path"].Value);

                        // A missing DLL is logged and skipped, so one stale entry does not stop
                        // the others. Because it never reaches pluginCollection, WriteConfigFile
                        // later leaves it out of the file.
                        if (!System.IO.File.Exists(pluginFullPath))
                        {
                            app.Log("A plugin was not found at: " + pluginFullPath, LogLevel.Warning);
                            continue;
                        }

                        //Try to open the plugin as an assembly
                        Assembly pluginAssembly = System.Reflection.Assembly.LoadFrom(pluginFullPath);

                        // Stays null if GetTypes throws, for instance with
                        // ReflectionTypeLoadException when a dependency cannot be loaded. The
                        // assembly then contributes nothing.
                        Type[] types = null;

                        // The exception is swallowed on purpose in the sense that nothing else
                        // reacts to it. The types check below simply finds nothing.
                        try
                        {
                            types = pluginAssembly.GetTypes();
                        }
                        catch (Exception)
                        {

                        }

                        //if any types were found
                        if (types != null && types.Length > 0)
                        {
                            //Load each plugin type in the assembly
                            foreach (Type t in types)
                            {
                                // Lets the UI, such as the splash screen, process pending messages
                                // while assemblies are scanned. The check below loads only a type
                                // that implements IPlugin and whose full name equals the node's
                                // name attribute. Other types in the same assembly are skipped.
                                System.Windows.Forms.Application.DoEvents();
                                //check to make sure this type actually has a plugin interface

                                if (t.GetInterface("IPlugin") != null && currentNode.Attributes["name"].Value == t.FullName)
                                {
                                    // Progress advances once per matching type, not once per
                                    // interface it implements.
                                    totalProgress += newValuePerItem;

                                    //create a new instance of the plugin
                                    IPlugin plugin = (IPlugin)Activator.CreateInstance(t);

                                    // PLUGINTYPES is read as a two-row table. Row 0 holds
                                    // interface names and row 1 the matching menu names, and
                                    // GetLength(1) is the column count.
                                    for (int j = 0; j < Constants.PLUGINTYPES.GetLength(1); j++)
                                    {
                                        string fullName = Constants.PLUGINTYPES[0, j];

                                        //if this class implements the plugin type interface
                                        if (t.GetInterface(fullName) != null)
                                        {
                                            // Substring(1) drops the first character of the
                                            // interface name, e.g. "IPreprocessing" becomes
                                            // "Preprocessing" in the splash text. The two viewer
                                            // kinds share one generic message.
                                            if (fullName.Substring(1) != "MatrixViewer" && fullName.Substring(1) != "ResultViewer")
                                            {
                                                app.SetSplashInfo("Loading Plugins... " + fullName.Substring(1) + " - " + t.Name, totalProgress);
                                            }
                                            else
                                                app.SetSplashInfo("Loading Plugins...Viewers ", totalProgress);

                                            //check the enabled attribute
                                            string enabled = "";
                                            // Without an enabled attribute the string stays empty,
                                            // and the case-insensitive "true" test below then
                                            // marks the plugin disabled.
                                            if (currentNode.Attributes["enabled"] != null)
                                            {
                                                enabled = currentNode.Attributes["enabled"].Value;
                                            }

                                            // Initialize runs on the same instance once for every
                                            // interface the type matches. A false result drops
                                            // that match without any log entry.
                                            if (plugin.Initialize(app))
                                            {
                                                //create a new instance of a pluginInfo class for this plugin
                                                //Add an item to the available list

                                                //Load the descriptor values

                                                PluginInfo pInfo = new PluginInfo();
                                                // pluginFullPath is already combined with
                                                // app.GetPath(), so the full path is what
                                                // WriteConfigFile later stores.
                                                pInfo.path = pluginFullPath;
                                                pInfo.name = t.FullName;
                                                pInfo.shortname = plugin.GetShortName();
                                                pInfo.menutext = plugin.GetMenuText();
                                                pInfo.description = plugin.GetDescription();
                                                pInfo.tooltiptext = plugin.GetHintText();
                                                pInfo.order = pluginOrder++;
                                                pInfo.pluginType = fullName;
                                                pInfo.version = plugin.GetVersion();

                                                Image tempImage = plugin.GetIcon();
                                                if (tempImage != null)
                                                {
                                                    // Clone gives the entry its own Image, separate from
                                                    // the object the plugin returned.
                                                    pInfo.icon = (Image)tempImage.Clone();
                                                }
                                                else
                                                {
                                                    pInfo.icon = null;
                                                }

                                                // For viewers the created instance is not kept, only
                                                // its Type. GetPluginByName, GetPluginByCategory and
                                                // GetAllPlugins create a new instance from it on
                                                // each call, and Terminate skips these entries
                                                // because plugin is null.
                                                if (plugin is IMatrixViewer || plugin is IResultViewer)
                                                {
                                                    pInfo.plugin = null;
                                                    pInfo.type = t;
                                                }
                                                else
                                                {
                                                    pInfo.plugin = plugin;
                                                    pInfo.type = null;
                                                }

                                                // Compared case-insensitively, so "True" or "TRUE"
                                                // enable the plugin and any other value disables it.
                                                if (String.Compare(enabled, "true", true) == 0)
                                                {
                                                    pInfo.enabled = true;
                                                }
                                                else
                                                {
                                                    pInfo.enabled = false;
                                                }

                                                // Set before the menu decision, so a separator can
                                                // also follow an internal plugin. Its menu text plus
                                                // "--" then drives the separator logic.
                                                lastItem = pInfo;
                                                // Empty or whitespace-only menu text marks an
                                                // internal plugin. It is recorded in the list but
                                                // gets no menu item.
                                                if ((plugin.GetMenuText() == null) || (plugin.GetMenuText().Trim().Length == 0))
                                                {
                                                    AddPluginInfo(pInfo, true);

                                                    app.Log("Loaded internal plugin: " + pInfo.name, LogLevel.Information);
                                                }
                                                else
                                                {
                                                    AddPluginInfo(pInfo);

                                                    app.Log("Loaded plugin: " + pInfo.name, LogLevel.Information);
                                                }
                                            }

                                           
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // All assemblies are loaded by now, so the config file stream can be released
                // before the viewer map is read.
                fs.Close();
            }

            /* LOAD in any viewerMappings */

            string viewerConfigFile = "viewerconfig.xml";

            // Unlike configFile, which is used as given, viewerconfig.xml is looked up under
            // app.GetPath(). If it is missing, viewerMapCollection stays empty and every nickname
            // lookup fails.
            if (!System.IO.File.Exists(Path.Combine(app.GetPath(), viewerConfigFile)))
            {
                MessageBox.Show(viewerConfigFile + " file not found");
                return;
            }
            //Create a FileStream for reading the model from a disk file
            FileStream viewerStream = System.IO.File.Open(Path.Combine(app.GetPath(), viewerConfigFile), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            //Load the ViewerConfig.xml file into an XmlReader
            XmlReaderSettings viewerSettings = new XmlReaderSettings();
            viewerSettings.IgnoreComments = true;

            XmlReader viewerReader = XmlReader.Create(viewerStream, viewerSettings);

            //Create the XmlDocument representation of the model
            //and read the reader into the document
            xmlDocument = new XmlDocument();

            //Creates an XmlNode for the <viewer-map> and child XML elements
            XmlNode mapNode = null;

            // There is no try here, so a parse error in viewerconfig.xml propagates out of
            // LoadPlugins after all plugins have already been loaded.
            xmlDocument.Load(viewerReader);

            //if viewerConfig.xml was valid, get the viewer-map node
            XmlNodeList mapList = xmlDocument.GetElementsByTagName("viewer-map");

            //Verify XML
            if (mapList != null && mapList[0] != null)
            {
                //Load XmlNode of all the children of the <viewer-map> element
                mapNode = mapList[0];
            }
            else
            {
                // A file without a <viewer-map> element leaves the map empty without logging.
                return;
            }
            for (int j = 0; j < mapNode.ChildNodes.Count; j++)
            {
                XmlNode currentNode = mapNode.ChildNodes[j];

                // Each child needs both attributes. For example, name="a" plugin="N.T" maps "a" to
                // the full type name "N.T", and a child missing either attribute is only logged.
                if (currentNode.Attributes["name"] != null && currentNode.Attributes["plugin"] != null)
                {
                    string name = currentNode.Attributes["name"].Value.ToString();
                    string plugin = currentNode.Attributes["plugin"].Value.ToString();

                    // Dictionary.Add throws ArgumentException on a repeated name. This happens for
                    // a duplicate in the file or for a second LoadPlugins call, since the map is
                    // never cleared.
                    viewerMapCollection.Add(name, plugin);
                }
                else
                {
                    app.Log("Invalid config file: " + viewerConfigFile, LogLevel.Information);
                }

            }


            viewerStream.Close();

        }

        /// <summary>
        /// Shortcut for entries that should get a menu item.
        /// </summary>
        private void AddPluginInfo(PluginInfo pInfo)
        {
            AddPluginInfo(pInfo, false);
        }

        /// <summary>
        /// An entry whose pluginType is not in row 0 of PLUGINTYPES is neither stored nor shown.
        /// When hide is true it is stored without a menu item. Otherwise a menu item is built under
        /// the menu named in row 1.
        /// </summary>
        private void AddPluginInfo(PluginInfo pInfo, bool hide)
        {
            string temp = GetMenuStringFromPluginType(pInfo.pluginType);

            if (temp != null)
            {
                //add the plugin to the plugin list
                if (hide)
                {
                    pluginCollection.Add(pInfo);
                    return;
                }

                pluginCollection.Add(pInfo);

                //Get the parent menu item and add the item to that menu

                ClonableToolStripMenuItem curItem = new ClonableToolStripMenuItem();
                ToolStripItem[] parentItems = null;

                // Design plugins ignore their own menu text. They get a fixed "Cre&ate Design..."
                // entry under the item named "mnuInsert", which is then inserted at index 1 of
                // that dropdown.
                if (pInfo.plugin is IDesign)
                {
                    parentItems = app.GetMenu().GetMenuItemFromName("mnuInsert");
                    // CreateMenu creates its leaf items as ClonableToolStripMenuItem, which is
                    // what lets this cast succeed.
                    curItem = (ClonableToolStripMenuItem)CreateMenu((ToolStripMenuItem)parentItems[0], "Cre&ate Design...");

                    ((ToolStripMenuItem)parentItems[0]).DropDownItems.Insert(1, curItem);

                }
                else
                {
                    parentItems = app.GetMenu().GetMenuItemFromName(temp);
                    // The menu text is a "|"-separated path below the plugin type's top-level
                    // menu, e.g. "Smoothing|Moving Average" creates or reuses "Smoothing" and adds
                    // the leaf under it.
                    curItem = (ClonableToolStripMenuItem)CreateMenu((ToolStripMenuItem)parentItems[0], pInfo.menutext);
                }

                // The full type name becomes the item's Name. RemovePlugin and Enable find the
                // item through GetMenuItemFromName(pInfo.name).
                curItem.Name = pInfo.name;

                curItem.MouseEnter += new System.EventHandler(this.item_MouseEnter);
                curItem.MouseLeave += new System.EventHandler(this.item_MouseLeave);
                curItem.Image = pInfo.icon;

                // Viewer entries have no stored instance, so their Tag is the type name string.
                // item_MouseEnter branches on which of the two the Tag holds.
                if (pInfo.plugin == null) { curItem.Tag = pInfo.name; }
                else { curItem.Tag = pInfo.plugin; }
                curItem.Click += new System.EventHandler(app.PluginMenuHandler);

                // Disabled plugins still get a menu item, only hidden, so Enable can show it later
                // without rebuilding the menu.
                if (pInfo.enabled)
                {
                    curItem.Visible = true;
                }
                else
                {
                    curItem.Visible = false;
                }

            }
        }

        /// <summary>
        /// Walks a "|"-separated path one segment per recursion. It reuses an existing submenu
        /// whose Text matches, creates missing ones, and adds the last segment as a new leaf. "--"
        /// in a segment adds a ToolStripSeparator. The result is the leaf, or null for empty text
        /// such as the tail of "A|".
        /// </summary>
        private ToolStripMenuItem CreateMenu(ToolStripMenuItem owner, string val)
        {
            if (String.Compare(val, String.Empty) == 0)
            {
                return null;
            }

            int index = val.IndexOf("|");
            string menuItemText = String.Empty;

            // With no "|" left, val is the leaf text.
            if (index == -1 || owner == null)
            {
                //That text should be the last item to add
                ClonableToolStripMenuItem mnuItem = new ClonableToolStripMenuItem();
                menuItemText = val;

                //check for the separator
                int separator = menuItemText.IndexOf("--");

                // Only the first "--" position is checked, but Replace removes every "--" from the
                // text.
                if (separator != -1)
                {
                    //We have found a separator
                    menuItemText = menuItemText.Replace("--", string.Empty);

                    // "--" at the end puts the separator after the item. Anywhere else it goes
                    // before it, e.g. "Export--" gives item then separator, and "--Export" gives
                    // separator then item.
                    if (separator == val.Length - 2)
                    {
                        mnuItem.Text = menuItemText;
                        owner.DropDownItems.Add(mnuItem);

                        owner.DropDownItems.Add(new ToolStripSeparator());

                    }
                    else
                    {
                        owner.DropDownItems.Add(new ToolStripSeparator());
                        mnuItem.Text = menuItemText;
                        owner.DropDownItems.Add(mnuItem);
                    }

                    return mnuItem;
                }
                else
                {
                    if (String.Compare(menuItemText, String.Empty) == 0)
                        return null;

                    mnuItem.Text = menuItemText;
                    owner.DropDownItems.Add(mnuItem);
                    return mnuItem;
                }
            }
            else
            {
                bool match = false;

                // Intermediate segment: the text before the first "|".
                menuItemText = val.Substring(0, index);

                //check for the separator
                int separator = menuItemText.IndexOf("--");

                // The separator goes into owner before the submenu is looked up, so it is added
                // whether or not the submenu already exists.
                if (separator != -1)
                {
                    menuItemText = menuItemText.Replace("--", string.Empty);
                   
                    owner.DropDownItems.Add(new ToolStripSeparator());
                }

                // The rest of the path after the first "|", handed to the recursive call.
                val = val.Substring(index + 1);

                // The first menu item with exactly matching Text wins. Separators and other
                // non-menu items fail the cast and are skipped.
                foreach (ToolStripItem menuItem in owner.DropDownItems)
                {
                    ToolStripMenuItem MenuCast = menuItem as ToolStripMenuItem;

                    if (MenuCast != null && MenuCast.Text == menuItemText)
                    {
                        match = true;
                        return CreateMenu(MenuCast, val);
                    }
                    else
                        match = false;
                }

                if (!match)
                {
                    // No existing submenu matched, so a new intermediate item is appended and the
                    // rest of the path is built beneath it.
                    ClonableToolStripMenuItem mnuItem = new ClonableToolStripMenuItem();
                    mnuItem.Text = menuItemText;

                    owner.DropDownItems.Add(mnuItem);
                    return CreateMenu(mnuItem, val);

                }
                else
                {
                    return null;
                }
                
            }
        }

        /// <summary>
        /// Clears the status bar hint when the pointer leaves a plugin menu item.
        /// </summary>
        private void item_MouseLeave(object sender, EventArgs e)
        {
            app.SetStatusBarText("", 0);
        }
        /// <summary>
        /// Shows the plugin's hint text while the pointer is over its item. A stored instance is
        /// asked live through GetHintText. A type-name Tag, used by viewers, is looked up and its
        /// tooltiptext recorded at load time is used.
        /// </summary>
        private void item_MouseEnter(object sender, EventArgs e)
        {
            ClonableToolStripMenuItem tempItem = sender as ClonableToolStripMenuItem;

            if (tempItem.Tag is IPlugin)
            {
                Object tempPluginObject = tempItem.Tag;

                if (tempPluginObject != null)
                {
                    IPlugin plugin = (IPlugin)tempPluginObject;
                    app.SetStatusBarText(plugin.GetHintText(), 0);
                }
            }
            else if (tempItem.Tag is String)
            {
                string nickName = (string)tempItem.Tag;

                PluginInfo pInfo = GetPluginInfo(nickName);

                app.SetStatusBarText(pInfo.tooltiptext, 0);

            }
            else
            {
                app.SetStatusBarText("", 0);
            }
        }

        /// <summary>
        /// Checks if a val is in the list of strings and returns the 
        /// corresponding menu string
        /// </summary>
        /// <param name="pType">pluginType Ex: IPreprocessing</param>
        /// <returns></returns>
        private string GetMenuStringFromPluginType(string pType)
        {
            // Linear search along row 0 of the table, returning the row 1 value in the same
            // column.
            for (int i = 0; i < Constants.PLUGINTYPES.GetLength(1); i++)
            {
                if (pType == Constants.PLUGINTYPES[0, i])
                {
                    return Constants.PLUGINTYPES[1, i];
                }
            }
            //if not found return null = not valid plugin type
            return null;
        }

        /// <summary>
        /// Write changes to an XML file
        /// </summary>
        /// <param name="configFile">File path to save changes</param>
        public void WriteConfigFile(string configFile)
        {
            // Whatever order SortPlugins leaves is the order written, since the loop below follows
            // pluginCollection.
            SortPlugins();

            FileStream fs = null;
            try
            {

                // FileMode.Create truncates the existing file before writing, so a failed write can
                // leave the file empty or partial; the failure is logged.
                fs = new FileStream(configFile, System.IO.FileMode.Create,
                    System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);

                // Writes the same <plugins> and <plugin name enabled path> shape that LoadPlugins
                // reads. Separators and entries that failed to load are not in pluginCollection,
                // so they are not written. The stored path is absolute, and Path.Combine returns a
                // rooted second argument unchanged, so reloading still finds the DLL.
                XmlTextWriter xtwPluginConfig =
                    new XmlTextWriter(fs, System.Text.Encoding.UTF8);

                xtwPluginConfig.WriteStartDocument();

                xtwPluginConfig.WriteStartElement("plugins");

                // An interface-per-entry split means a type with several plugin interfaces is
                // written once per entry.
                foreach (PluginInfo pInfo in pluginCollection)
                {
                    xtwPluginConfig.WriteStartElement("plugin");

                    xtwPluginConfig.WriteAttributeString("name", pInfo.name);

                    if (pInfo.enabled) { xtwPluginConfig.WriteAttributeString("enabled", "true"); }
                    else { xtwPluginConfig.WriteAttributeString("enabled", "false"); }
                    xtwPluginConfig.WriteAttributeString("path", pInfo.path);

                    xtwPluginConfig.WriteEndElement();
                }

                xtwPluginConfig.WriteEndElement();

                xtwPluginConfig.WriteEndDocument();
                // Flush pushes the buffered XML into fs. Closing fs in the finally block is what
                // releases the file.
                xtwPluginConfig.Flush();
            }
            catch (Exception e)
            {
                // Failures are only logged. The caller gets no signal that the file may now be
                // empty or partial.
                app.Log(e.ToString(), LogLevel.Error);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        
     
        /// <summary>
        /// Only plugins not yet in the collection are added, recorded as LoadPlugins records them,
        /// enabled.
        /// </summary>
        public void AddPlugin(IPlugin plugin)
        {
            //Get pluginInfo
            PluginInfo pInfo = GetPluginInfo(plugin.GetType().FullName);

            // Because of short-circuit evaluation, Initialize runs only for plugins whose full
            // type name is not yet recorded.
            if (pInfo == null && plugin.Initialize(app))
            {
                // Like LoadPlugins, each matching interface adds its own entry, so a type with two
                // plugin interfaces is recorded twice.
                for (int j = 0; j < Constants.PLUGINTYPES.GetLength(1); j++)
                {
                    if (plugin.GetType().GetInterface(Constants.PLUGINTYPES[0, j]) != null)
                    {
                        pInfo = new PluginInfo();
                        // The path is the assembly's load location, which WriteConfigFile later
                        // writes as the path attribute.
                        pInfo.path = plugin.GetType().Assembly.Location;
                        pInfo.name = plugin.GetType().FullName;
                        pInfo.shortname = plugin.GetShortName();
                        pInfo.menutext = plugin.GetMenuText();
                        pInfo.description = plugin.GetDescription();
                        pInfo.tooltiptext = plugin.GetHintText();
                        pInfo.order = pluginOrder++;
                        pInfo.pluginType = Constants.PLUGINTYPES[0, j];
                        pInfo.version = plugin.GetVersion();
                        // Stores the icon as returned, without the Clone that LoadPlugins makes.
                        pInfo.icon = plugin.GetIcon();
                        // Viewers keep only their Type, as in LoadPlugins.
                        if (plugin is IMatrixViewer || plugin is IResultViewer) { pInfo.type = plugin.GetType(); }
                        else { pInfo.plugin = plugin; }
                        pInfo.enabled = true;
                        // Empty or whitespace menu text hides the entry, the same rule LoadPlugins
                        // applies.
                        AddPluginInfo(pInfo, (pInfo.menutext == null) || (pInfo.menutext.Trim().Length == 0));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the plugin's menu item and its entry, matched by full type name. If no menu item
        /// exists, as for internal plugins, it returns false and the entry stays. Terminate is not
        /// called on the instance.
        /// </summary>
        public bool RemovePlugin(string pluginName)
        {
            //find the PluginInfo
            PluginInfo pInfo = GetPluginInfo(pluginName);

            if (pInfo != null)
            {
                //Get the menu Item
                ToolStripItem[] curItem = app.GetMenu().GetMenuItemFromName(pInfo.name);
                // Without a menu item the method stops here, so the entry is kept.
                if (curItem == null || curItem.GetLength(0) == 0)
                {
                    return false;
                }

                //Remove the Item from its parent
                curItem[0].Owner.Items.Remove(curItem[0]);

                //Remove the PluginInfo
                pluginCollection.Remove(pInfo);

                return true;

            }
            else
                return false;

        }

        /// <summary>
        /// Same as the string overload, using the instance's full type name.
        /// </summary>
        public bool RemovePlugin(IPlugin plugin)
        {
            //find the PluginInfo
            PluginInfo pInfo = GetPluginInfo(plugin.GetType().FullName);

            if (pInfo != null)
            {
                //Get the menu Item
                ToolStripItem[] curItem =  app.GetMenu().GetMenuItemFromName(pInfo.name);
                if (curItem == null || curItem.GetLength(0) == 0)
                {
                    return false;
                }

                //Remove the Item from its parent
                curItem[0].Owner.Items.Remove(curItem[0]);

                //Remove the PluginInfo
                pluginCollection.Remove(pInfo);

                return true;

            }
            else
                return false;

        }

        /// <summary>
        /// Unknown names are ignored. For a known name the flag changes even when no menu item
        /// exists, and the item's visibility follows the new status.
        /// </summary>
        public void Enable(string pluginName, bool status)
        {
            PluginInfo pInfo = GetPluginInfo(pluginName);

            if (pInfo != null)
            {
                pInfo.enabled = status;
                ToolStripItem[] curMenus = app.GetMenu().GetMenuItemFromName(pInfo.name);
                if(curMenus.GetLength(0) != 0)
                {
                    if (status)
                    {
                        curMenus[0].Visible = true;
                    }
                    else
                    {
                        curMenus[0].Visible = false;
                    }
                }
            }
        }
              
        /// <summary>
        /// Unknown names report false, the same as disabled plugins.
        /// </summary>
        public bool IsEnabled(string pluginName)
        {
            PluginInfo pInfo = GetPluginInfo(pluginName);

            if (pInfo != null)
            {
                return pInfo.enabled;
            }

            return false;
        }

        /// <summary>
        /// Looks up by the instance's full type name.
        /// </summary>
        public bool IsEnabled(IPlugin plugin)
        {
            return IsEnabled(plugin.GetType().FullName);
        }

        //returns the first enabled plugin matching the name argument, or null
        public IPlugin GetPluginByName(string pluginName)
        {
            PluginInfo pInfo = GetPluginInfo(pluginName);

            //only return the pInfo.plugin if it's enabled
            if (pInfo != null && pInfo.enabled)
            {
                // Viewer types get a new, initialized instance on each call. A false result from
                // Initialize returns null. Other types return the one shared instance kept in the
                // entry.
                if (String.Compare(pInfo.pluginType, "IMatrixViewer") == 0 || String.Compare(pInfo.pluginType, "IResultViewer") == 0)
                {
                    IPlugin tempView = (IPlugin)Activator.CreateInstance(pInfo.type);

                    if (tempView.Initialize(app))
                    {
                        return tempView;
                    }
                    else
                        return null;

                }
                else
                    return pInfo.plugin;
            }
            else
                return null;
        }

        /// <summary>
        /// Resolves the nickname through the viewer map, then applies GetPluginByName's rules. An
        /// unknown nickname gives null.
        /// </summary>
        public IPlugin GetPluginByNickName(string nickName)
        {
            //find the fullname
            if (viewerMapCollection.ContainsKey(nickName))
            {
                return GetPluginByName(viewerMapCollection[nickName]);
            }

            return null;
        }
        /// <summary>
        /// Returns the full name of the object from specified nick name
        /// </summary>
        /// <param name="nickName">Short reference name</param>
        /// <returns>Full name</returns>
        public string GetFullNameFromNickName(string nickName)
        {
            // An unknown nickname gives String.Empty, not null.
            if (viewerMapCollection.ContainsKey(nickName))
            {
                return viewerMapCollection[nickName];
            }

            return String.Empty;
        }

        //returns an array of enabled plugins matching the category string
        public IPlugin[] GetPluginByCategory(string category)
        {
            // category is an interface name from row 0 of PLUGINTYPES. Only enabled entries of
            // that type are kept.
            List<PluginInfo> pList = new List<PluginInfo>();

            //filter based on category
            foreach (PluginInfo pInfo in pluginCollection)
            {
                if (pInfo.pluginType == category && pInfo.enabled)
                {
                    pList.Add(pInfo);
                }
            }

            // No enabled match returns null rather than an empty array.
            if (pList.Count == 0)
            {
                return null;
            }

            PluginInfo[] arPluginInfo = pList.ToArray();

            List<IPlugin> plugins = new List<IPlugin>();
            //return the objects

            //the result viewer's need to be a new instance of the class rather than the saved instance
            if (String.Compare(category, "IMatrixViewer") == 0 || String.Compare(category, "IResultViewer") == 0)
            {
                // Viewers whose Initialize returns false are left out, so the array can be empty
                // but not null when every one fails.
                foreach (PluginInfo temp in arPluginInfo)
                {
                    IPlugin iMatView = (IPlugin)Activator.CreateInstance(temp.type);

                    if (iMatView.Initialize(app))
                    {
                        plugins.Add(iMatView);
                    }
                }
            }
            else
            {
                foreach (PluginInfo temp in arPluginInfo)
                {
                    plugins.Add(temp.plugin);
                }
            }

            return plugins.ToArray();

        }

        //returns an array of all enabled plugins
        public IPlugin[] GetAllPlugins()
        {
            // Null for an empty collection, and again below when no entry is enabled.
            if (pluginCollection.Count == 0)
            {
                return null;
            }

            List<IPlugin> pList = new List<IPlugin>();

            foreach (PluginInfo pInfo in pluginCollection)
            {
                if (pInfo.enabled)
                {
                    if (String.Compare(pInfo.pluginType, "IMatrixViewer") == 0 || String.Compare(pInfo.pluginType, "IResultViewer") == 0)
                    {
                        // Unlike GetPluginByName and GetPluginByCategory, the new viewer is added
                        // whatever Initialize returns.
                        IPlugin iMatView = (IPlugin)Activator.CreateInstance(pInfo.type);
                        iMatView.Initialize(app);
                        pList.Add(iMatView);
                    }
                    else
                        pList.Add(pInfo.plugin);
                }
            }
            if (pList.Count != 0)
            {
                return pList.ToArray();
            }
            else
                return null;

        }

        //Terminates the stored plugin instances
        public void Terminate()
        {
            // Only stored instances are terminated. Viewer instances created by the getters are
            // not tracked here.
            foreach (PluginInfo pInfo in pluginCollection)
            {
                if (pInfo.plugin != null)
                {
                    pInfo.plugin.Terminate();
                }
            }

        }

        private void SortPlugins()
        {

        }

        /// <summary>
        /// Returns the first entry with an exactly matching full type name, or null.
        /// </summary>
        private PluginInfo GetPluginInfo(string pluginName)
        {
            for (int index = 0; index < pluginCollection.Count; index++)
            {
                PluginInfo pInfo = pluginCollection[index];

                if (pInfo.name == pluginName)
                {
                    return pInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the dialog's list. Entries that already exist only have their enabled flag
        /// synced through Enable. New entries get a visible-style menu item via AddPluginInfo. Then
        /// the file remembered from LoadPlugins is rewritten.
        /// </summary>
        private void SaveChanges(List<PluginInfo> newPluginCollection, int newPluginOrder)
        {
            pluginOrder = newPluginOrder;

            for (int i = 0; i < newPluginCollection.Count; i++)
            {
                PluginInfo curPlugin = newPluginCollection[i];

                // Matching is by full type name. Entries in pluginCollection that are absent from
                // the dialog's list are not removed here.
                PluginInfo PluginInfo = GetPluginInfo(curPlugin.name);

                if (PluginInfo != null)
                {
                    //if the plugin is already installed, check the status parameter to see if it needs changed
                    if (PluginInfo.enabled != curPlugin.enabled)
                    {
                        if (curPlugin.enabled)
                        {
                            Enable(curPlugin.name, true);
                        }
                        else
                        {
                            Enable(curPlugin.name, false);
                        }
                    }
                }
                else
                {
                    // Uses the overload with hide set to false, so a new entry gets a menu item
                    // even when its menu text is empty.
                    AddPluginInfo(curPlugin);
                }
            }

            newPluginCollection.Clear();
            
            // Writes to the path stored by LoadPlugins.
            WriteConfigFile(configFile);

        }
        /// <summary>
        /// Opens the plugin manager dialog on the current list and order counter. Changes are
        /// applied only when the dialog returns OK.
        /// </summary>
        public void ShowDialog()
        {
            frmPluginManager pluginManager = new frmPluginManager();

            // The dialog edits copies of the entries; SaveChanges applies the differences.
            pluginManager.PluginCollection = this.pluginCollection;
            pluginManager.PluginOrder = this.pluginOrder;

            if (pluginManager.ShowDialog() == DialogResult.OK)
            {
                SaveChanges(pluginManager.PluginCollection, pluginManager.PluginOrder);
            }

        }
    }

    //Plugin Manager holds a list of these
    public class PluginInfo
    {
        //full type name of the plugin
        public string name;
        /// <summary>
        /// Value from GetShortName at load time.
        /// </summary>
        public string shortname;
        public string description;
        public string tooltiptext;
        /// <summary>
        /// "|"-separated menu path. Empty marks an internal plugin with no menu item.
        /// </summary>
        public string menutext;
        /// <summary>
        /// Full path of the plugin DLL, written back as the path attribute.
        /// </summary>
        public string path;
        /// <summary>
        /// Drives menu visibility and whether the getters return the plugin.
        /// </summary>
        public bool enabled;
        /// <summary>
        /// Sequence number from the manager's pluginOrder counter.
        /// </summary>
        public int order;
        //plugin type interface name, e.g. IResultViewer
        public string pluginType;

        /// <summary>
        /// Shared instance for non-viewer plugins. Null for viewers.
        /// </summary>
        public IPlugin plugin;
        /// <summary>
        /// Set only for viewers. The getters create new instances from it.
        /// </summary>
        public Type type;

        /// <summary>
        /// Image shown on the plugin's menu item. Null when the plugin has no icon.
        /// </summary>
        public Image icon;
        public string version;



    }
}
