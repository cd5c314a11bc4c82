/*
 * Keeps user settings in one XmlDocument held in memory and backed by config.xml in a per-user
 * application-data folder named from APPNAME and the running assembly's version. LoadConfig must
 * run first: it fills the document from disk only while the document is empty. If loading throws,
 * it builds a default skeleton (declaration, appconfig root, RecentDirectories, RecentFiles) and
 * writes that to disk. All getters and setters then read or edit the in-memory tree through
 * DocumentElement. Changes reach disk only through WriteConfig, which writes only over a file that
 * already exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Reflection;

namespace Oblevex
{
    public class Configuration
    {
        public const string APPNAME = "The Unscrambler X";

        readonly string FOLDERPATH;

        /// <summary>
        /// Starts empty, and LoadConfig uses that emptiness as its signal to load; every other
        /// method assumes a root element already exists.
        /// </summary>
        XmlDocument m_document = new XmlDocument();

        /// <summary>
        /// Cap on Path entries kept under RecentDirectories.
        /// </summary>
        const int MAX_PATHS = 5;
        /// <summary>
        /// Cap on Filename entries kept under RecentFiles.
        /// </summary>
        const int MAX_MRU = 5;
        const string FILENAME = "config.xml";

        public Configuration()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            path = System.IO.Path.Combine(path, APPNAME);

            string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            path = System.IO.Path.Combine(path, version);

            FOLDERPATH = path;
        }


        //Methods for user position and size retrieval
        public Rectangle GetWindowPos()
        {
            // All zeros is the result when no StartPosition element exists, so callers can tell
            // "never saved" from a saved position.
            Rectangle windowPos = new Rectangle(0,0,0,0);

            // GetElementsByTagName searches every depth, so the first StartPosition anywhere in
            // the tree is used.
            XmlNodeList nodeList = m_document.GetElementsByTagName("StartPosition");
            if(nodeList.Count > 0)
            {
                // A missing attribute throws NullReferenceException. Text that is not an int
                // throws from Convert.ToInt32, and so does text outside the int range.
                windowPos.X = Convert.ToInt32(nodeList.Item(0).Attributes["left"].Value);
                windowPos.Y = Convert.ToInt32(nodeList.Item(0).Attributes["top"].Value);
                windowPos.Width = Convert.ToInt32(nodeList.Item(0).Attributes["width"].Value);
                windowPos.Height = Convert.ToInt32(nodeList.Item(0).Attributes["height"].Value);
            }

            return windowPos;

        }
        //returns the text of the single node identified by key.

        public string GetValue(string key)
        {
            XmlNodeList nodeList;

            nodeList = m_document.GetElementsByTagName(key);
            // Null comes back both when the key is absent and when it names two or more elements
            // anywhere in the tree, for example the same tag in two sections.
            if(nodeList.Count == 1)
            {
                return nodeList.Item(0).InnerText;
            }

            return null;
        }

        //retrieve a named configuration section
        public Dictionary<string,string> GetConfiguration(string name)
        {
            XmlElement root = m_document.DocumentElement;
            // The name is an XPath relative to the root, so it selects only a direct child of
            // appconfig and must be valid XPath.
            XmlNode node = root.SelectSingleNode(name);

            // Null covers both a missing section and an empty one.
            if(node != null && node.HasChildNodes)
            {
                 Dictionary<string,string> dic = new Dictionary<string,string>();

                 XmlNodeList list = node.ChildNodes;
                 for(int i=0;i<list.Count;i++)
                 {
                    // Dictionary.Add throws ArgumentException if two children share a tag. A
                    // section holding only text yields one entry keyed "#text".
                    dic.Add(list[i].Name, list[i].InnerText);
                 }
                 return dic;
            }
            return null;
        }

        //save configuration
        public void SaveConfiguration(string name, Dictionary<string,string> dic)
        {
            // Merges rather than replaces: children not named in dic keep their old values. Only
            // the in-memory tree changes.
            XmlElement root = m_document.DocumentElement;
            XmlNode node = root.SelectSingleNode(name);
            XmlElement element;

            //if node doesn't exist, create it
            if(node == null)
            {
                element = m_document.CreateElement(name);
                node = root.AppendChild(element);
            }


            XmlNode childnode;
            foreach(KeyValuePair<string,string> p in dic)
            {
                // Each key is used as an XPath under the section, so keys must be valid element
                // names.
                childnode = node.SelectSingleNode(p.Key);
                if(childnode != null)
                {
                    //if it exists, update the value
                    childnode.InnerText = p.Value;
                }
                else
                {
                    //create a new one
                    childnode = m_document.CreateElement(p.Key);
                    childnode.InnerText = p.Value;
                    node.AppendChild(childnode);
                }
            }
        }


        /// <summary>
        /// Stored as a direct child of the root, overwriting the text of an existing node.
        /// </summary>
        public void SetLastSelectedPath(string value)
        {
            XmlElement root = m_document.DocumentElement;
            XmlNode node = root.SelectSingleNode("LastSelectedPath");

            if (node == null)
            {
                node = m_document.CreateElement("LastSelectedPath");
                node.InnerText = value;
                root.AppendChild(node);

                return;
            }
            node.InnerText = value;
        }

        /// <summary>
        /// Null when the path was never set.
        /// </summary>
        public string GetLastSelectedPath()
        {
            XmlElement root = m_document.DocumentElement;
            XmlNode node = root.SelectSingleNode("LastSelectedPath");

            if (node != null)
            {
                return node.InnerText;
            }
            return null;
        }

        public void SetLastOpenFile(string value)
        {
            XmlElement root = m_document.DocumentElement;
            XmlNode node = root.SelectSingleNode("LastOpenFile");

            if (node == null)
            {
                node = m_document.CreateElement("LastOpenFile");
                node.InnerText = value;
                root.AppendChild(node);

                return;
            }
            node.InnerText = value;
        }

        /// <summary>
        /// Null when no file was ever recorded.
        /// </summary>
        public string GetLastOpenFile()
        {
            XmlElement root = m_document.DocumentElement;
            XmlNode node = root.SelectSingleNode("LastOpenFile");

            if (node != null)
            {
                return node.InnerText;
            }
            return null;
        }

        /// <summary>
        /// The lookup covers only direct children of the root, while GetValue searches all depths.
        /// A value set here reads back through GetValue only if no other element anywhere has the
        /// same name.
        /// </summary>
        public void SetValue(string key,string value)
        {
            XmlElement root = m_document.DocumentElement;
            XmlNode node = root.SelectSingleNode(key);

            if (node == null)
            {
                node = m_document.CreateElement(key);
                node.InnerText = value;
                root.AppendChild(node);

                return;
            }
            node.InnerText = value;
        }

        /// <summary>
        /// Values are stored as decimal text. GetWindowPos parses them with Convert.ToInt32, so a
        /// value beyond the int range throws on read.
        /// </summary>
        public void SaveWindowPos(long left, long top, long width, long height)
        {
            XmlNodeList nodeList;

            nodeList = m_document.GetElementsByTagName("StartPosition");
            XmlElement windowPos;

            //if no start position node is found
            if(nodeList.Count == 0)
            {
                //create a new one and add it at the end of the documentElement node
                windowPos = m_document.CreateElement("StartPosition");
                m_document.DocumentElement.AppendChild(windowPos);

                //and refetch the list
                nodeList = m_document.GetElementsByTagName("StartPosition");
            }
            else
            {
                //cast node to element
                windowPos = (XmlElement)nodeList.Item(0);

            }

            // SetAttributeNode replaces any existing attribute of the same name, so repeated saves
            // overwrite instead of adding attributes.
            XmlAttribute newatt = m_document.CreateAttribute("top");
            newatt.Value = top.ToString();
            windowPos.SetAttributeNode(newatt);

            newatt = m_document.CreateAttribute("left");
            newatt.Value = left.ToString();
            windowPos.SetAttributeNode(newatt);
            
            newatt = m_document.CreateAttribute("width");
            newatt.Value = width.ToString();
            windowPos.SetAttributeNode(newatt);

            newatt = m_document.CreateAttribute("height");
            newatt.Value = height.ToString();
            windowPos.SetAttributeNode(newatt);

        }

        public string[] GetMRUPaths()
        {
            XmlNodeList nodeList;


            // Results come in document order. SaveNewFilePath prepends, so the most recently saved
            // path comes first.
            nodeList = m_document.GetElementsByTagName("Filename");
            string[] paths = new string[nodeList.Count];

            for(int i = 0; i<nodeList.Count;i++)
            {
                paths[i] = nodeList.Item(i).InnerText;
            }

            return paths;
        }


        /// <summary>
        /// The new path is prepended as a Filename. Older entries with the same text are then
        /// removed, and entries past MAX_MRU are trimmed.
        /// </summary>
        public void SaveNewFilePath(string path)
        {
            XmlElement recentFiles;
            XmlNodeList nodeList;

            //Find the "RecentFiles" node
            nodeList = m_document.GetElementsByTagName("RecentFiles");

            //if it is not found, create it
            if(nodeList.Count == 0)
            {
                recentFiles = m_document.CreateElement("RecentFiles");
            }
            else
            {
                //cast
                recentFiles = (XmlElement)nodeList.Item(0);
            }



            XmlElement el = m_document.CreateElement("","Filename","");
            el.InnerText = path;

            // Putting the new entry at the front makes it index 0 in the Filename list, and the
            // duplicate scan below relies on that.
            recentFiles.PrependChild(el);



            //refetch the list
            nodeList = m_document.GetElementsByTagName("Filename");
            string tempPath = "";

            //look for this path string in the MRU list. If it exists, remove it
            for (int i = nodeList.Count-1; i > 0; i--)
            {
                // The scan walks backward and stops before index 0, so the new entry is never
                // removed. The list is live, so removals shrink it, and going backward keeps the
                // unvisited indices stable. Example: [a, b, a] becomes [a, b].
                tempPath = nodeList.Item(i).InnerText;
                // string.CompareTo compares with the current culture and is case-sensitive, so
                // paths that differ only in letter case count as different.
                if (tempPath.CompareTo(path) == 0)
                {
                    nodeList[i].ParentNode.RemoveChild(nodeList[i]);
                }
            }

            // check if too many nodes
            if (nodeList.Count > MAX_MRU)
            {
                // Entries from index MAX_MRU onward are the oldest, because new ones are
                // prepended.
                for (int i = MAX_MRU; i < nodeList.Count; i++)
                {
                    recentFiles.RemoveChild(nodeList.Item(i));
                }
            }
        }

        /// <summary>
        /// RecentDirectories must already exist, as CreateDefault makes it; otherwise
        /// nodeList.Item(0) is null and the call throws.
        /// </summary>
        public void SaveNewBrowsePath(string path)
        {
            XmlNodeList nodeList;

            //Find the "RecentDirectories" node
            nodeList = m_document.GetElementsByTagName("RecentDirectories");


            XmlElement newpath = m_document.CreateElement("","Path","");
            newpath.InnerText = path;

            bool existsInList = false;

            XmlNodeList pathList = nodeList.Item(0).SelectNodes("Path");

            for (int i = 0; i < pathList.Count; i++)
            {
                // Each stored Path entry is compared whole against the new path.
                if (pathList[i].InnerText == path)
                    existsInList = true;
            }

            //remove too many nodes
            int limit = existsInList ? MAX_PATHS : MAX_PATHS - 1;
            if (pathList.Count > limit)
            {
                // Removal runs from the end, so the oldest entries go first.
                for(int i = pathList.Count - 1; i >= limit; i--)
                {
                    pathList.Item(i).ParentNode.RemoveChild(pathList.Item(i));
                }
            }

            //add the path only if it doesn't exist yet
            
            if(!existsInList)
                nodeList.Item(0).PrependChild(newpath);
        }




        /// <summary>
        /// Each Filename element in the tree is compared as a whole string with CompareTo, and each
        /// match is detached from its own parent.
        /// </summary>
        public void RemoveFromMRU(string filepath)
        {
            XmlNodeList nodeList;

            //Find the "Filename" nodes
            nodeList = m_document.GetElementsByTagName("Filename");
            string tempPath = "";

            //look for this path string in the MRU list. If it exists, remove it
            for (int i = 0; i<nodeList.Count; i++)
            {
                tempPath = nodeList.Item(i).InnerText;
                if (tempPath.CompareTo(filepath) == 0)
                {
                    nodeList[i].ParentNode.RemoveChild(nodeList[i]);
                }
            }
        }


        /// <summary>
        /// Every Path element at any depth is returned in document order, so newly added
        /// directories come first.
        /// </summary>
        public string[] GetBrowsePaths()
        {
            XmlNodeList nodeList;

            nodeList = m_document.GetElementsByTagName("Path");
            string[] paths = new string[nodeList.Count];

            for(int i=0;i<nodeList.Count;i++)
            {
                paths[i] = nodeList.Item(i).InnerText;
            }

            return paths;
        }


        /// <summary>
        /// Expects m_document to be empty, since it appends a declaration and a root. Used as the
        /// fallback when LoadConfig fails.
        /// </summary>
        public void CreateDefault()
        {
            // Declare an XML declaration.
            XmlNode nodeSend = m_document.CreateNode(XmlNodeType.XmlDeclaration,"","");
            m_document.AppendChild(nodeSend);

            // Create a new root element node  
            XmlElement root = m_document.CreateElement("","appconfig","");
            m_document.AppendChild(root);
            
            XmlElement e = m_document.CreateElement("","RecentDirectories","");
            // ChildNodes.Item(1) is the appconfig root, because index 0 is the declaration
            // appended first.
            m_document.ChildNodes.Item(1).AppendChild(e);

            e = m_document.CreateElement("","RecentFiles","");
            m_document.ChildNodes.Item(1).AppendChild(e);

            try
            {
                // On a first run the versioned folder does not exist yet.
                if (!Directory.Exists(FOLDERPATH))
                {
                    Directory.CreateDirectory(FOLDERPATH);
                }

                string filepath = System.IO.Path.Combine(FOLDERPATH, FILENAME);

                XmlTextWriter x = new XmlTextWriter(filepath, Encoding.UTF8);

                x.Namespaces = true;
                x.Formatting = Formatting.Indented;
                x.Indentation = 4;
                x.QuoteChar='"';
                m_document.WriteTo(x);
                x.Close();
            }
            catch (Exception e1)
            {
                // A write failure is only printed. The default tree stays in memory and still
                // works for this session.
                Console.WriteLine(e1.Message);
            }


        }


        /// <summary>
        /// Loads only when the document has no nodes, so calling it again after a load does
        /// nothing.
        /// </summary>
        public void LoadConfig(string file)
        {
            try
            {
                if (m_document != null && !m_document.HasChildNodes)
                {
                    // FileShare.ReadWrite lets the open succeed even while another handle has the
                    // file open for writing.
                    FileStream f = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    if (f != null)
                    {
                        XmlTextReader filestream = new XmlTextReader(f);
                        // A null resolver keeps the reader from fetching external DTDs or
                        // entities.
                        filestream.XmlResolver = null;
                        m_document.Load(filestream);
                        f.Close();
                    }
                }
            }
            catch(Exception)
            {
                // Any failure, such as a missing file or malformed XML, falls back to the default
                // tree. That tree is written to config.xml in FOLDERPATH, not to the file
                // argument.
                CreateDefault();
            }
        }

        public void LoadConfig()
        {
            string filepath = System.IO.Path.Combine(FOLDERPATH, FILENAME);

            LoadConfig(filepath);
        }

        /// <summary>
        /// Writes only over an existing file; the first file on disk comes from CreateDefault.
        /// Write errors are swallowed.
        /// </summary>
        public void WriteConfig(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    // Opening XmlTextWriter on a path truncates the file and rewrites the whole
                    // document, indented by four spaces.
                    XmlTextWriter x = new XmlTextWriter(file, Encoding.UTF8);

                    x.Namespaces = true;
                    x.Formatting = Formatting.Indented;
                    x.Indentation = 4;
                    x.QuoteChar = '"';
                    m_document.WriteTo(x);
                    x.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Saves the in-memory tree to config.xml in FOLDERPATH.
        /// </summary>
        public void WriteConfig()
        {
            string file = System.IO.Path.Combine(FOLDERPATH, FILENAME);

            WriteConfig(file);
        }


    }
}
