/*
 * A Windows Forms help viewer that builds a contents tree from a Help folder of .htm pages and
 * subfolders, shows pages in an embedded WebBrowser, and offers keyword search, find-in-page,
 * back/forward navigation and printing. LoadTree walks the top-level folders in numeric-prefix
 * order and hands each one to Recurse, which either attaches nodes to treeViewFull or, in search
 * mode, adds only matching pages to treeViewResults through DoesFileMatch. The shared field mode
 * picks the startup path: 3 opens the topic named by file through HighlightFile, and any other
 * value selects the tree's start node. Code that selects a node sets programmaticselect so that
 * OnSelect does not navigate a second time, and the browser's navigation events clear it again.
 * OnLoad swaps the browser's print header and footer in the registry, and OnClose restores them
 * and saves the window geometry.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Web;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Reflection;
using HtmlAgilityPack;

using System.Runtime.InteropServices;
using System.Web.Configuration;
using ELROTIA.Interfaces;

namespace Oblevex
{
  public class HelpSearch : System.Windows.Forms.Form
  {
        #region public members

        /// <summary>
        /// Startup mode, assigned to the tab index in OnLoad; 3 means "open the topic in file", and
        /// OnSelect, OnTabSelect and OnNavigating drop it back to 1 so the form behaves normally
        /// after that.
        /// </summary>
        public int mode;
        /// <summary>
        /// Host application. When null, the help path falls back to the executable's folder and all
        /// status, configuration and file-opening calls are skipped.
        /// </summary>
        public IApplication app;
        /// <summary>
        /// Topic to open in mode 3, matched by path pattern; afterwards it is overwritten with the
        /// tag of each existing page the user selects, and OnTabSelect uses it to re-select that
        /// page in the contents tree.
        /// </summary>
        public string file = "";

        #endregion

        #region private members
        private System.ComponentModel.IContainer components = null;
      private SplitContainer splitter;
      private TabControl tabHelp;
      private TabPage tabIndex;
      private TreeView treeViewFull;
      private TabPage tabSearch;
      private TreeView treeViewResults;
      private TextBox tbKeyword;
      private Button btnSearch;
      private Label label1;
      private Label labResultCount;
      private ToolStrip toolStrip;
      private ToolStripButton toolStripButtonBack;
      private ToolStripButton toolStripButtonForward;
      private ToolStripButton toolStripPrint;
      private ToolStripButton toolStripAsk;
      private ToolStripSeparator toolStripSeparator1;
      private ToolStripLabel labelFind;
      private ToolStripTextBox txtFindString;
      private ToolStripButton butPrev;
      private ToolStripButton butNext;
      private WebBrowser webBrowser;

        /// <summary>
        /// Sent together with SB_LEFT through SendMessage after each programmatic selection, so a
        /// deep node that EnsureVisible scrolled into view is not left with the tree scrolled
        /// sideways.
        /// </summary>
        private const int WM_HSCROLL = 0x114;
        private const int SB_LEFT = 6;
        /// <summary>
        /// Registry values captured in OnLoad before they are overwritten and written back in
        /// OnClose; they stay null if the key could not be opened.
        /// </summary>
        private object old_print_footer;
        private object old_print_header;
        /// <summary>
        /// Net count of find-in-page hits: butNext raises it and butPrev lowers it. At zero the
        /// next forward find starts from an emptied selection instead of after the previous hit;
        /// only OnLoad resets it.
        /// </summary>
        private int findcount = 0;
        /// <summary>
        /// True while code, not the user, is changing the tree selection; OnSelect then skips
        /// navigation, and OnNavigated, OnDocumentLoad and EnableHistoryNavigation clear it.
        /// </summary>
        private bool programmaticselect;

        /// <summary>
        /// Win32 query of the machine's connection state; the out parameter receives the flag
        /// combination declared below.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetGetConnectedState(out InternetGetConnectedStateFlags Description, int ReservedValue);
        /// <summary>
        /// Indicates The local system uses a modem to connect to the Internet. 
        /// Indicates The local system uses a local area network to connect to the Internet. 
        /// Indicates The local system is behind a proxy server that can connect to the Internet. 
        /// Receives an OR combination of flags from the Internet connection description object. 
        /// 
        /// Indicates Windows Dial-up Networking is installed on local system. 
        /// No longer used. 
        /// 
        /// No longer used. 
        /// Indicates The local system is in offline mode. In offline mode, a user can view only pages that are in the cache. 
        /// The request attempts to connect automatically over the Internet without user intervention. 
        /// Indicates The local system has a valid connection to the Internet, 
        /// but it might or might not be able to retrieve the Web page for the default home page.
        /// </summary>
        [FlagsAttribute]
        private enum InternetGetConnectedStateFlags
        {
            INTERNET_CONNECTION_MODEM = 0x1,
            INTERNET_CONNECTION_LAN = 0x2,
            INTERNET_CONNECTION_PROXY = 0x4,
            INTERNET_CONNECTION_RAS_INSTALLED = 0x10,
            INTERNET_CONNECTION_OFFLINE = 0x20,
            INTERNET_CONNECTION_CONFIGURED = 0x40
        }

        /// <summary>
        /// Returns the API's own boolean result; the flags are only written to the console and are
        /// not part of the result.
        /// </summary>
        public bool IsConnectedToInternet()
        {
            InternetGetConnectedStateFlags flags;
            bool returnValue = InternetGetConnectedState(out flags, 0);
            Console.WriteLine(flags.ToString());
            return returnValue;
        }

        /// <summary>
        /// Any exception thrown while building the controls is caught here, so the form can be
        /// constructed without all of its controls.
        /// </summary>
        public HelpSearch()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception )
            {
                Thread.ResetAbort();
            }
        }

        /// <summary>
        /// Restores the saved geometry from the host's "HelpWindow" configuration. It applies only
        /// when both stored width and height are positive, and clamps the values to the form's
        /// minimum size, e.g. left -20 becomes 0 and width 250 becomes 300. A missing key or a
        /// non-numeric value throws, and the catch leaves the window in normal state.
        /// </summary>
        private void SetWindowsPosition()
        {
            if (app != null)
            {
                Dictionary<string,string> props = app.GetConfiguration("HelpWindow");


               
                try
                {
             
                    // A stored width or height of 0 means no usable geometry was saved, so the
                    // designer size and centering stay in effect.
                    if (Convert.ToInt32(props["width"]) > 0 &&Convert.ToInt32(props["height"]) > 0)
                    {
                        this.Left = Math.Max(Convert.ToInt32(props["left"]),0);
                        this.Top = Math.Max(Convert.ToInt32(props["top"]),0);
                        this.Width = Math.Max(Convert.ToInt32(props["width"]), 300);
                        this.Height = Math.Max(Convert.ToInt32(props["height"]), 100);
                        // The splitter distance is not clamped; a value outside the panel's range
                        // throws after position and size are already applied, and the catch then
                        // only resets the window state.
                        splitter.SplitterDistance = Convert.ToInt32(props["split"]);
                    }
                    else
                    {
                        this.WindowState = FormWindowState.Normal;
                    }
                   
                }
                catch (Exception)
                {
                    this.WindowState = FormWindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Startup order: reset the find and history state, pick the tab, restore geometry, build
        /// the contents tree, and only then allow navigation, because InitializeComponent turns
        /// navigation off. The topic or start page is chosen last, so the tree nodes it selects
        /// already exist.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            try
            {


                findcount = 0;
                this.toolStripButtonBack.Enabled = false;
                this.toolStripButtonForward.Enabled = false;

                // mode doubles as the tab index here: 0 shows Contents and 1 shows Search.
                tabHelp.SelectedIndex = mode;
                if (this.Parent != null)
                {
                    CenterToParent();
                }
                SetWindowsPosition();

                if (app != null)
                {
                    app.SetStatusBarText("Loading help system", 0);
                    app.SetStatusProgress(0.1F);
                }

                // Builds the full contents tree synchronously on the UI thread; the status bar
                // progress is driven from inside LoadTree.
                LoadTree(false, null);
                webBrowser.AllowNavigation = true;

                #region Change hard coded page setup for webbrowser printing
                try
                {
                    // The browser's print header and footer come from this per-user key, so they
                    // are swapped here for the session and restored in OnClose.
                    string PageSetupkey = @"Software\Microsoft\Internet Explorer\PageSetup"; // registry key storing the page setup options
                    using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(PageSetupkey, true))
                    {
                        if (settings != null)
                        {
                            old_print_footer = settings.GetValue("footer"); // preserve the users settings
                            old_print_header = settings.GetValue("header");
                            // replace the footer and header with the product text
                            settings.SetValue("footer", "www.helpvendor.example");
                            settings.SetValue("header", "The Unscrambler");
                        }
                    }
                }
                catch
                {
                    // ignore error i.e. header/footer will not be changed.
                }
                #endregion Change hard coded page setup for webbrowser printing

                // Topic mode: search the built tree for the requested path and show an inline
                // error page that names the path when nothing matches.
                if (mode == 3)
                {
                    if (file.Length > 0)
                    {
                        this.Cursor = Cursors.WaitCursor;
                        // On success HighlightFile has already selected the node and started
                        // navigation, so nothing more is needed here.
                        if (!HighlightFile(file))
                        {
                            webBrowser.DocumentText = "<html><body><h2>Content not found</h3>" +
                                                          "<p>Please check your installation.</p>" +
                                                          "<p><small>Failed to find :" + file + "</small></p>" +
                                                          "</body></html>";
                        }
                        this.Cursor = Cursors.Default;
                    }
                }
                else
                {
                    // The "StartNode" node exists only when Help\index.htm was found; otherwise
                    // the lookup yields null and no page is selected.
                    treeViewFull.SelectedNode = treeViewFull.Nodes["StartNode"];
                    treeViewFull.Select();
                }

                if (app != null)
                {
                    app.SetStatusBarText("Ready", 0);
                    app.SetStatusProgress(1.0F);
                }
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
        }

        /// <summary>
        /// This class implements a "less than" function for the DirectoryInfo
        /// objects which makes sorting easier.
        /// </summary>
        public class CompareDirInfoEntries : IComparer<DirectoryInfo>
        {
            public int Compare(DirectoryInfo f1, DirectoryInfo f2)
            {
                string[] parts1 = f1.Name.Split('_');
                string[] parts2 = f2.Name.Split('_');
                if (parts1.Length > 1 && parts2.Length > 1)
                {
                    int p1 = System.Convert.ToInt32(parts1[0]);
                    int p2 = System.Convert.ToInt32 (parts2[0]);
                    return p1 - p2;
                }
                else
                {
                    return string.Compare(f1.Name, f2.Name);
                }

            }
        }

        /// <summary>
        /// Sorts the caller's array in place: the entries go through a list, get sorted and are
        /// copied back into the same array object.
        /// </summary>
        private void SortDirectories(DirectoryInfo[] di)
        {
            List<DirectoryInfo> lst = new List<DirectoryInfo>();
            foreach (DirectoryInfo d in di)
            {
                lst.Add(d);
            }
            lst.Sort(new CompareDirInfoEntries());
            lst.CopyTo(di);
        }

        /// <summary>
        /// Walks the Help folder. When search is false, it attaches the start page and one node per
        /// top-level folder to treeViewFull. When search is true, nothing is attached to
        /// treeViewFull and Recurse adds only pages containing keyword to treeViewResults. Callers
        /// must clear treeViewResults first, as butSearch_Click does.
        /// </summary>
        private void LoadTree(bool search, string keyword)
        {
            try
            {
                if (app != null)
                    app.SetStatusBarText("Loading help contents. Please wait ...", 0);

                string helppath;
                if (app != null)
                    helppath = app.GetPath() + "\\Help";
                else
                    helppath = System.Windows.Forms.Application.StartupPath + "\\Help";

                 // Pages placed directly in the Help folder get no node other than this one, since
                 // Recurse is only called for the subfolders below.
                 if (File.Exists(helppath + "\\index.htm"))
                 {
                    TreeNode n = new TreeNode();
                    n.Tag = helppath + "\\index.htm";
                    n.Text = GetTitle(helppath + "\\index.htm");
                    n.Name = "StartNode";
                    if (!search)
                        treeViewFull.Nodes.Add(n);
                }

                DirectoryInfo di = new DirectoryInfo(helppath);
                
                // A missing Help folder ends the walk early, so the "Ready" status at the end of
                // this method is not set here.
                if (!di.Exists)
                {
                    return;
                }

                DirectoryInfo[] dirs = di.GetDirectories();

                SortDirectories(dirs);

                // Progress is current / dirCount per folder, e.g. with 4 folders it reports 0.25,
                // 0.5, 0.75 and 1.0; the counter advances before the dot-folder check, so skipped
                // folders still count.
                float dirCount = (float)dirs.Length;
                int current = 1;

                foreach (DirectoryInfo d in dirs)
                {
                    if (app != null)
                        app.SetStatusProgress((float)current / dirCount);

                    current++;

                    // skip subversion dirs
                    if (d.Name.StartsWith(".")) continue;

                    TreeNode node = new TreeNode();

                    // strip index prefix (nn_)

                    int idx = d.Name.IndexOf('_');
                    // An underscore at index 1 or 2 marks a one- or two-character order prefix
                    // such as "01_Overview". Both branches prefer the title of the folder's
                    // index.htm and otherwise use the text after the first underscore. With no
                    // underscore, idx is -1 and Substring(0) keeps the whole name.
                    if (idx != -1 && idx < 3)
                    {
                        // Check if there is an index.htm file that contains the hard values.
                        string filename = Path.Combine(d.FullName, "index.htm");
                        if (File.Exists(filename))
                        {
                            node.Text = GetTitle(filename);
                        }
                        else
                        {
                            node.Text = d.Name.Substring(idx + 1);
                        }
                    }
                    else
                    {
                        // Check if there is an index.htm file that contains the hard values.
                        string filename = Path.Combine(d.FullName, "index.htm");
                        if (File.Exists(filename))
                        {
                            node.Text = GetTitle(filename);
                        }
                        else
                        {
                            node.Text = d.Name.Substring(idx + 1);
                        }
                    }

                    // Name keeps the prefixed folder name, and Tag holds the full directory path
                    // that Recurse opens and that OnSelect later replaces with the folder's
                    // index.htm.
                    node.Name = d.Name;
                    node.Tag = d.FullName;

                    if (!search)
                        treeViewFull.Nodes.Add(node);

                    Recurse(node, search, keyword);
                }

                if (app != null)
                    app.SetStatusBarText("Ready", 0);
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
        }
        /// <summary>
        /// Returns the HTML-decoded text of the page's first title element, e.g. "A &amp;amp; B"
        /// becomes "A &amp; B", or an empty string when there is none; a missing or unreadable file
        /// throws from Load.
        /// </summary>
        private string GetTitle(string filename)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.Load(filename);
            HtmlNode title = doc.DocumentNode.SelectSingleNode("//title");
            if (title != null) 
            {
                string result = HttpUtility.HtmlDecode(title.InnerText);
                return result;
            }
            return "";
        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character, so the quote style is picked to
        /// avoid the quotes the value contains. A value with both kinds is split into a concat().
        /// For example, it's "x" becomes concat('it',"'",'s "x"'). A null value becomes ''.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
                value = "";
            if (value.IndexOf('\'') == -1)
                return "'" + value + "'";
            if (value.IndexOf('"') == -1)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Reports whether any element's text contains pattern, ignoring case for ASCII letters
        /// only through translate. Because an element's string value includes all of its
        /// descendants' text, any occurrence in the body is a match. The pattern arrives untrimmed,
        /// so surrounding spaces in the search box stay part of what is matched.
        /// </summary>
        private bool DoesFileMatch(string filepath, string pattern)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();

            doc.Load(filepath);

            // Normalize Case
            string upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string lower = "abcdefghijklmnopqrstuvwxyz";
            
            string xpath =  "//*[contains(translate(., '" + upper + "', '" + lower + "'), translate(" + ToXPathLiteral(pattern) + ", '"+ upper + "', '" +lower + "'))]";

            // HtmlAgilityPack returns null rather than an empty collection when nothing matches,
            // which is why null means "no match".
            HtmlNodeCollection nodes = doc.DocumentNode.SelectNodes(xpath);
            if (nodes != null) return true;

            return false;
        }

        /// <summary>
        /// Expands the directory held in node.Tag. It first lists its pages and then its subfolders
        /// in sorted order, recursing into each subfolder. In search mode, pages are collected as a
        /// flat list in treeViewResults, and the folder nodes built here are never attached
        /// anywhere.
        /// </summary>
        private void Recurse(TreeNode node, bool search, string keyword)
        {
            try
            {
                if (node.Tag == null)
                    return;

                DirectoryInfo di = new DirectoryInfo((string)node.Tag);

                // A three-letter extension pattern such as *.htm also returns .html files from
                // GetFiles.
                FileInfo[] fi = di.GetFiles("*.htm");
                foreach (FileInfo f in fi)
                {
                    // Any file whose name contains "index.htm" is left out here, because a
                    // folder's index page is reached through the folder node itself.
                    if (f.Name.IndexOf("index.htm") != -1)
                        continue;

                    TreeNode subnode = new TreeNode();

                    // Search results are prefixed with the parent folder's text after its first
                    // underscore, e.g. a parent titled "Getting_Started" yields "[Started] Page
                    // title".
                    if (search)
                    {
                        String s = node.Text;
                        int idx = s.IndexOf('_');
                        if (idx >= 0)
                        {
                            s = s.Substring(idx + 1);
                        }
                        subnode.Text = "[" + s + "] " + GetTitle(f.FullName);
                    }
                    else
                    {
                        subnode.Text = GetTitle(f.FullName);
                    }

                    subnode.Name = f.Name;
                    subnode.Tag = f.FullName;

                    if (search)
                    {
                        // Each candidate page is parsed twice, once for its title above and once
                        // here for the keyword.
                        if (DoesFileMatch(f.FullName, keyword))
                            treeViewResults.Nodes.Add(subnode);
                    }
                    else
                    {
                        node.Nodes.Add(subnode);
                    }
                }

                // Subfolders are labelled the same way as the top-level folders in LoadTree,
                // preferring their index.htm title.
                DirectoryInfo[] dd = di.GetDirectories();
                SortDirectories(dd);
                foreach (DirectoryInfo d in dd)
                {
                    if (d.Name.StartsWith(".")) continue;
                    TreeNode subnode = new TreeNode();
                    subnode.Name = d.Name;
                    int idx = d.Name.IndexOf('_');
                    if (idx != -1 && idx < 3)
                    {
                        // Check if there is an index.htm file that contains the hard values.
                        string filename = Path.Combine(d.FullName, "index.htm");
                        if (File.Exists(filename))
                        {
                            subnode.Text = GetTitle(filename);
                        }
                        else
                        {
                            subnode.Text = d.Name.Substring(idx + 1);
                        }
                    }
                    else
                    {
                        // Check if there is an index.htm file that contains the hard values.
                        string filename = Path.Combine(d.FullName, "index.htm");
                        if (File.Exists(filename))
                        {
                            subnode.Text = GetTitle(filename);
                        }
                        else
                        {
                            subnode.Text = d.Name.Substring(idx + 1);
                        }
                    }

                    subnode.Tag = d.FullName;

                    if (!search)
                        node.Nodes.Add(subnode);

                    Recurse(subnode, search, keyword);
                }
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
        }

        /// <summary>
        /// Decides whether a tree path refers to the requested topic. The request's '#' fragment is
        /// dropped, unless the '#' is the first character. Each path segment whose underscore is
        /// past position 0 loses everything up to it. Both sides are lowercased and compared as
        /// substrings.
        /// </summary>
        private bool DoesPatternMatch(string given, string filepath)
        {
            string find = given;

            if (given.IndexOf('#') > 0)
            {
                find = given.Substring(0, given.IndexOf('#'));
            }

            string currentpath = "";
            string givenpath = filepath;

            string[] splits = givenpath.Split('\\');

            for (int i = 0; i < splits.Length; i++)
            {
                int idx = splits[i].IndexOf('_');
                if (idx > 0)
                {
                    // For example "C:\App\Help\01_Overview\help.htm" becomes
                    // "\C:\App\Help\Overview\help.htm". Any segment with an underscore loses its
                    // leading part this way, not only numbered ones.
                    currentpath += "\\" + splits[i].Substring(idx + 1);      
                }
                else
                {
                    currentpath += "\\" + splits[i];
                }
            }

            currentpath = currentpath.ToLowerInvariant();
            // A request of "Overview\help.htm" becomes "overview\help.htm", is found inside
            // "\c:\app\help\overview\help.htm" and matches. The leading backslash added above
            // keeps a genuine hit past index 0.
            if (currentpath.IndexOf(find.ToLowerInvariant()) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Depth-first search for the first node whose tag matches the request by DoesPatternMatch.
        /// On a hit it reveals and selects the node as a programmatic selection, scrolls the tree
        /// to the left, and navigates the browser to the tag plus any '#' fragment from the
        /// request. Child tags are lowercased before matching and navigation.
        /// </summary>
        private bool RecurseAndHighlight(TreeNode node, string file)
        {
            int count = node.Nodes.Count;
            string subpath = (string)node.Tag;

            if (DoesPatternMatch(file, subpath))
            {
                node.EnsureVisible();
                this.programmaticselect = true;
                this.treeViewFull.SelectedNode = node;
                SendMessage(treeViewFull.Handle, WM_HSCROLL, SB_LEFT, 0);
                if (file.IndexOf('#') > 0)
                {
                    subpath += file.Substring(file.IndexOf('#'));
                }
                this.webBrowser.Navigate(subpath);
                return true;
            }

            // Each child is tested directly and then searched recursively, so a child's subtree is
            // only visited when the child itself did not match.
            for (int i = 0; i < count; i++)
            {
                subpath = (string)node.Nodes[i].Tag;
                subpath = subpath.ToLower();

                if (DoesPatternMatch(file, subpath))
                {
                    node.Nodes[i].EnsureVisible();

                    this.programmaticselect = true;
                    this.treeViewFull.SelectedNode = node.Nodes[i];
                    SendMessage(treeViewFull.Handle, WM_HSCROLL, SB_LEFT, 0);

                    if (file.IndexOf('#') > 0)
                    {
                        subpath += file.Substring(file.IndexOf('#'));
                    }
                    this.webBrowser.Navigate(subpath);

                    return true;
                }

                if (RecurseAndHighlight(node.Nodes[i], file))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like RecurseAndHighlight, but it needs an exact string match against the tag and only
        /// selects the node without navigating. It is used to keep the tree in step with a page the
        /// browser has already loaded. The node's own tag is compared as stored, while child tags
        /// are lowercased first, so the case of the caller's path decides which comparison can
        /// succeed.
        /// </summary>
        private bool RecurseAndHighlightUsingTag(TreeNode node, string file)
        {
            int count = node.Nodes.Count;
            string subpath = (string)node.Tag;

            if (file.CompareTo(subpath) == 0)
            {
                node.EnsureVisible();
                this.programmaticselect = true;
                this.treeViewFull.SelectedNode = node;
                SendMessage(treeViewFull.Handle, WM_HSCROLL, SB_LEFT, 0);
                if (file.IndexOf('#') > 0)
                {
                    subpath += file.Substring(file.IndexOf('#'));
                }
                return true;
            }

            for (int i = 0; i < count; i++)
            {
                subpath = (string)node.Nodes[i].Tag;
                subpath = subpath.ToLower();

                if (file.CompareTo(subpath) == 0)
                {
                    node.Nodes[i].EnsureVisible();

                    this.programmaticselect = true;
                    this.treeViewFull.SelectedNode = node.Nodes[i];
                    SendMessage(treeViewFull.Handle, WM_HSCROLL, SB_LEFT, 0);

                    if (file.IndexOf('#') > 0)
                    {
                        subpath += file.Substring(file.IndexOf('#'));
                    }

                    return true;
                }

                if (RecurseAndHighlightUsingTag(node.Nodes[i], file))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries each root of the contents tree in order and stops at the first exact tag match;
        /// returns false when nothing matched and the selection is left unchanged.
        /// </summary>
        private bool HighlightFileUsingTag(string file)
        {
            int count = this.treeViewFull.Nodes.Count;

            for (int i = 0; i < count; i++)
            {
                if (RecurseAndHighlightUsingTag(this.treeViewFull.Nodes[i], file))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Tries each root in order with pattern matching; the first hit both selects the node and
        /// starts navigation.
        /// </summary>
        private bool HighlightFile(string file)
        {
            int count = this.treeViewFull.Nodes.Count;

            for (int i = 0; i < count; i++)
            {
                if (RecurseAndHighlight(this.treeViewFull.Nodes[i], file))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// AfterSelect handler shared by the contents tree and the search results. In topic mode,
        /// the first selection, which is the one HighlightFile makes, only switches mode to 1,
        /// because HighlightFile navigates on its own. Otherwise, a folder's tag is swapped for its
        /// index.htm when one exists, and then the page is loaded.
        /// </summary>
        private void OnSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (mode != 3)
                {
                    TreeNode node = e.Node;

                    // Selecting a node also expands it, except when the selection change came from
                    // collapsing.
                    if (e.Action != TreeViewAction.Collapse)
                    {
                        if (!node.IsExpanded)
                            node.Expand();
                    }

                    string filename = (string)e.Node.Tag;

                    // The resolved index page is written back into Tag, so later selections and
                    // the exact tag matching see the file path instead of the folder.
                    if (!File.Exists(filename))
                    {
                        // this could be a directory so try to get the index.html file
                        // which contains the table of contents heading.
                        string dir = System.IO.Path.Combine(filename, "index.htm");
                        if (System.IO.File.Exists(dir))
                        {
                            filename = dir;
                            // update the tag to the new path.
                            e.Node.Tag = filename;
                        }
                    }
                    else
                    {
                        file = (string)e.Node.Tag;
                    }

                    DirectoryInfo infos = new DirectoryInfo(filename);

                    if ((infos.Attributes & FileAttributes.Directory) > 0)
                        return;

                    // Programmatic selections already navigated or reflect a page already loaded,
                    // so only user-driven changes, or any change while the flag is clear, load the
                    // page here.
                    if (!programmaticselect || e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse)
                    {
                            this.webBrowser.Navigate(filename);
                    }

                    // On the Search tab the keyword is highlighted in the shown page as well.
                    if (tabHelp.SelectedIndex == 1)
                    {
                        HighlightSearchText();
                    }
                }
                else mode = 1;
            }
            catch (Exception)
            {
                Thread.ResetAbort();
            }
        }
        /// <summary>
        /// Runs a full keyword search synchronously under a wait cursor. A blank or whitespace-only
        /// keyword is ignored, but the untrimmed text is what gets searched. Afterwards the
        /// find-in-page box gets the trimmed keyword.
        /// </summary>
        private void butSearch_Click(object sender, System.EventArgs e)
        {
            if (tbKeyword.Text.Trim().Length == 0)
                return;

            this.Cursor = Cursors.WaitCursor;

            labResultCount.Text = "Searching...";
            treeViewResults.Nodes.Clear();
            LoadTree(true, tbKeyword.Text );

            this.Cursor = Cursors.Default;

            // Exactly one result gives "1 match found"; zero and every other count use "matches
            // found".
            if (treeViewResults.Nodes.Count == 1)
            {
                labResultCount.Text = Convert.ToString(treeViewResults.Nodes.Count) + " match found";
            }
            else
            {
                labResultCount.Text = Convert.ToString(treeViewResults.Nodes.Count) + " matches found";
            }

            if (treeViewResults.Nodes.Count > 0)
            {
                // Selecting the first result raises AfterSelect, so OnSelect loads that page right
                // away.
                treeViewResults.SelectedNode = treeViewResults.Nodes[0];
            }

            txtFindString.Text = tbKeyword.Text.Trim();
        }

        /// <summary>
        /// KeyDown handler for both the form (KeyPreview is on) and the keyword box. F1 opens the
        /// help page about the viewer itself, Enter in the keyword box starts a search, and Escape
        /// closes the form.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                string file = @"Overview\help.htm";
                // The topic is found by path pattern, so it resolves even when the folder carries
                // an order prefix such as "01_Overview".
                if (!HighlightFile(file))
                {
                    webBrowser.Navigate("about:blank");
                    webBrowser.Document.Write("<html><body><h2>Content not found</h3>" +
                                    "<p>Please check your installation.</p>" +
                                    "<!-- FILE: " + file + "-->" +
                                    "</body></html>");
                    webBrowser.IsWebBrowserContextMenuEnabled = true;
                    return;
                }

            }
            else if (e.KeyCode == Keys.Return && sender == tbKeyword)
            {
                butSearch_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Moves back in the browser history and then refreshes the button state and the tree
        /// selection for the page now shown.
        /// </summary>
        private void OnClickBack(object sender, System.EventArgs e)
        {
            this.webBrowser.GoBack();
            EnableHistoryNavigation();
        }

        private void OnClickForward(object sender, System.EventArgs e)
        {
            this.webBrowser.GoForward();
            EnableHistoryNavigation();
        }

        /// <summary>
        /// Enables Back and Forward from the browser's history state. It then maps the current
        /// document's URL path to backslash form, decoding only %20 as a space, and selects the
        /// tree node whose tag equals that path exactly, without navigating. Errors are logged
        /// through the host.
        /// </summary>
        private void EnableHistoryNavigation()
        {
            if (this.webBrowser.CanGoBack)
            {
                toolStripButtonBack.Enabled = true;
            }
            else
            {
                toolStripButtonBack.Enabled = false;
            }

            if (this.webBrowser.CanGoForward)
            {
                toolStripButtonForward.Enabled = true;
            }
            else
            {
                toolStripButtonForward.Enabled = false;
            }

            try
            {
                string file = webBrowser.Document.Url.AbsolutePath;
                if (file != null)
                {
                    file = file.Replace("/", "\\");
                    file = file.Replace("%20", " ");
                    file = file.Trim();
                    // The flag is cleared right after the lookup, so later selections by the user
                    // navigate normally.
                    this.programmaticselect = true;
                    // highlight the current page in the treeview.
                    HighlightFileUsingTag(file);
                    this.programmaticselect = false;

                }
            }
            catch (Exception ex)
            {
                app.Log(ex.StackTrace, LogLevel.Normal);      
            }
        }

        /// <summary>
        /// After a page finishes loading, any programmatic selection is over; the history buttons
        /// are refreshed and search hits are highlighted when the Search tab is active.
        /// </summary>
        private void OnDocumentLoad(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (this.programmaticselect)
            {
                this.programmaticselect = false;
            }

            EnableHistoryNavigation();

            if (this.tabHelp.SelectedTab == tabSearch)
            {
                HighlightSearchText();
            }
        }


        /// <summary>
        /// Click handler for the contents tree. The event arguments are cast to MouseEventArgs to
        /// find the node under the pointer. A folder's tag is resolved to its index.htm and a
        /// page's tag is stored in file. Loading the page is left to OnSelect; any exception is
        /// swallowed.
        /// </summary>
        private void OnNodeClick(object sender, EventArgs e)
        {
            try
            {
                MouseEventArgs me = (MouseEventArgs)e;
                TreeNode node = treeViewFull.GetNodeAt(me.X, me.Y);
                if (node != null)
                {
                    string filename = (string)node.Tag;

                    if (!File.Exists(filename))
                    {
                        // this could be a directory so try to get the index.html file
                        // which contains the table of contents heading.
                        string dir = System.IO.Path.Combine(filename, "index.htm");
                        if (System.IO.File.Exists(dir))
                        {
                            filename = dir;
                            // update the tag to the new path.
                            node.Tag = filename;
                        }
                    }
                    else
                    {
                        file = (string)node.Tag;
                    }

                    DirectoryInfo infos = new DirectoryInfo(filename);

                    if ((infos.Attributes & FileAttributes.Directory) > 0)
                        return;
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Signature used to re-invoke OnNavigating on the form's UI thread.
        /// </summary>
        private delegate void OnNavigatingDelegate(object sender, WebBrowserNavigatingEventArgs e);
        /// <summary>
        /// Intercepts browser navigation. Local links whose URL contains "#Project" or "#Data" are
        /// handed to the host instead of being displayed. Plain http links open in the system's
        /// default browser. Other file pages load normally. Without a host, no navigation is
        /// intercepted and the tree is not synchronised.
        /// </summary>
        private void OnNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Called off the UI thread, the handler re-runs itself through Invoke and returns; the
            // inner call makes every decision, including cancelling.
            if (this.InvokeRequired)
            {
                OnNavigatingDelegate d = OnNavigating;
                object[] parms = new object[2] { sender, e };
                this.Invoke(d, parms);
                Application.DoEvents();
                return;
            }
            if (app == null) return;

            if (e.Url.IsFile)
            {
                if (e.Url.OriginalString.Contains("#Project") || e.Url.OriginalString.Contains("#Data"))
                {
                    // The target path is LocalPath cut at any '#' and given Windows separators
                    // before the host opens it.
                    string filename = e.Url.LocalPath;
                    if (filename.Contains("#"))
                    {
                        filename = filename.Substring(0, filename.IndexOf("#"));
                    }
                    filename = filename.Replace('/', '\\');
                    
                    if (e.Url.OriginalString.Contains("#Project"))
                    {
                        app.OpenProject(filename);
                    }
                    else if (e.Url.OriginalString.Contains("#Data"))
                    {
                        // special case: if opening an .unsb or .unsx
                        if (e.Url.LocalPath.Contains(".unsx#Data") || e.Url.LocalPath.Contains(".unsb#Data"))
                        {
                            try
                            {
                                // The help window is pushed behind while the host opens the file
                                // and raised again afterwards; any import failure is ignored.
                                this.SendToBack();
                                app.ImportUnsxFile(filename);
                                this.BringToFront();
                                Application.DoEvents();
                            }
                            catch (Exception )
                            {
                            }
                        }
                        else
                        {
                            this.SendToBack();
                            app.LoadFile(filename);
                            this.BringToFront();
                            Application.DoEvents();
                        }
                    }

                    // don't navigate, we loaded it ourselves
                    e.Cancel = true;
                }
            }
            else
            {
                // Only the "http" scheme is sent to the external browser; other non-file schemes,
                // such as https, stay in the embedded browser.
                if (e.Url.Scheme == "http")
                {
                    System.Diagnostics.Process.Start(e.Url.ToString());
                    e.Cancel = true;
                }
            }

            // automatically find out which node was selected when we browsed to another page
            // ignore history nav
            if (e.Url.Scheme != "about")
            {
                // Runs for every non-about URL, including links cancelled above. It leaves topic
                // mode and selects the node whose tag equals the local path exactly.
                if (mode == 3) mode = 1; // change from specific topic to normal mode (show treeview)
                HighlightFileUsingTag(e.Url.LocalPath);
            }
        }
      /// <summary>
      /// Shows the browser's print preview, which uses the header and footer set in OnLoad;
      /// failures are ignored.
      /// </summary>
      private void OnPrintClick(object sender, EventArgs e)
      {
          try
          {
              webBrowser.ShowPrintPreviewDialog();
          }
          catch (Exception)
          {

          }
      }


        /// <summary>
        /// Opens the support page in the system's default browser; a failure to start the process
        /// is ignored.
        /// </summary>
        private void OnClickAsk(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.helpvendor.example/support ");

            }
            catch (Exception)
            {
            }
        }
      /// <summary>
      /// Restores the print header and footer saved in OnLoad and stores the current window
      /// position, size and splitter distance for SetWindowsPosition. If OnLoad never read the old
      /// values they are null, SetValue throws, and the catch leaves the registry as it is.
      /// </summary>
      private void OnClose(object sender, FormClosingEventArgs e)
      {
          #region restore changed registry keys mentioned in OnLoad
          try
          {
              string PageSetupkey = @"Software\Microsoft\Internet Explorer\PageSetup"; // registry key storing the page setup options
              using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(PageSetupkey, true))
              {
                  if (settings != null)
                  {
                      settings.SetValue("footer", this.old_print_footer);
                      settings.SetValue("header", this.old_print_header);
                  }
              }
          }
          catch
          {
              // ignore error i.e. header/footer will not be changed.
          }
          #endregion restore changed registry keys mentioned in OnLoad

          try
          {
              Dictionary<string, string> props = new Dictionary<string, string>();
              props.Add("left",this.Left.ToString());
              props.Add("top",this.Top.ToString());
              props.Add("width",this.Width.ToString());
              props.Add("height",this.Height.ToString());
              props.Add("split",splitter.SplitterDistance.ToString());

              if(app != null)
              {
                  app.SaveConfiguration("HelpWindow", props);
              }
          }
          catch{}
      }

        /// <summary>
        /// Forward find-in-page through the MSHTML text range. The first find starts from an
        /// emptied selection, and each later one starts after the current hit. The search does not
        /// wrap: when no further match exists, the selection and count stay unchanged.
        /// </summary>
        private void butNext_Click(object sender, EventArgs e)
        {
            if (this.txtFindString.Text == null || this.txtFindString.Text.Trim().Length == 0)
                return;

            string findstring = this.txtFindString.Text;

            // For all finds this FAILS to match cases where the content is displayed in a table.

            if (webBrowser.Document != null)
            {
                // browser
                mshtml.HTMLDocument htmlDocument = (mshtml.HTMLDocument)webBrowser.Document.DomDocument;
                // The current selection is the anchor between clicks, so a selection the user
                // makes by hand also changes where the next find starts.
                mshtml.IHTMLSelectionObject currentSelection = htmlDocument.selection;
                if (findcount == 0)
                {
                    // move to the top lf the current selection i.e. the begining of the document.
                    currentSelection.empty();
                }

                mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)currentSelection.createRange();
                
                if (findcount != 0)
                {
                    // move the stoking position to the end of the previous match i.e. end of 
                    // the current range otherwise the same match will be found over and over again.
                    range.collapse(false);
                }

                try
                {
                    // A count of 1000000 characters searches up to the end of the document, and
                    // flags 0 means no match-case or whole-word option.
                    if (range.findText(this.txtFindString.Text, 1000000, 0))
                    {
                        range.select();
                        findcount++;
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Backward counterpart of butNext_Click. It collapses to the start of the current hit and
        /// searches with a negative count. For example, Next, Next, Prev, Prev brings findcount
        /// back to 0, so the following Next restarts from the top of the document.
        /// </summary>
        private void butPrev_Click(object sender, EventArgs e)
        {
            if (this.txtFindString.Text == null || this.txtFindString.Text.Trim().Length == 0)
                return;

            string findstring = this.txtFindString.Text;

            if (webBrowser.Document != null)
            {
                // browser
                mshtml.HTMLDocument htmlDocument = (mshtml.HTMLDocument)webBrowser.Document.DomDocument;
                mshtml.IHTMLSelectionObject currentSelection = htmlDocument.selection;
                mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)currentSelection.createRange();

                if (findcount != 0)
                {
                    // start from the begining of the range for go back in document
                    range.collapse(true);
                }

                try
                {
                    if (range.findText(this.txtFindString.Text, -1000000, 0))
                    {
                        range.select();
                        findcount--;
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Enter in the find box acts as Next, and marking it handled stops the text box from
        /// processing the key any further.
        /// </summary>
        private void OnFindTextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.butNext_Click(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// PreviewKeyDown handler for the browser control. Because its own shortcuts are disabled,
        /// Ctrl+C is carried out here by running the document's Copy command. F1 and Escape behave
        /// as in the KeyDown handler.
        /// </summary>
        private void OnKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                string file = @"Overview\help.htm";
                if (!HighlightFile(file))
                {
                    webBrowser.Navigate("about:blank");
                    webBrowser.Document.Write("<html><body><h2>Content not found</h3>" +
                                    "<p>Please check your installation.</p>" +
                                    "<!-- FILE: " + file + "-->" +
                                    "</body></html>");
                    webBrowser.IsWebBrowserContextMenuEnabled = true;
                    return;
                }

            }
            else if (e.KeyCode == Keys.Return && sender == tbKeyword)
            {
                butSearch_Click(sender, e);
            }
            else if (e.Control && e.KeyCode == Keys.C)
            {
                this.webBrowser.Document.ExecCommand("Copy", false, null);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Returning to Contents re-selects the node whose tag equals file exactly. Opening Search
        /// ends topic mode, so later selections navigate.
        /// </summary>
        private void OnTabSelect(object sender, TabControlEventArgs e)
        {
            if(e.TabPageIndex == 0)
            {
                // contents tab
                HighlightFileUsingTag(this.file);
            }
            else if(e.TabPageIndex == 1)
            {
                // search tab
                mode = 1; // cancel indidivual topic mode
            }
       

        }
        /// <summary>
        /// Reads an embedded text resource. A missing resource gives a null stream, the
        /// StreamReader constructor then throws, and the catch returns an empty string.
        /// </summary>
        private string GetFromResources(string resourceName)
        {
            Assembly currentAssembly = this.GetType().Assembly;
            using (Stream stream = currentAssembly.GetManifestResourceStream(resourceName))
            {
                try
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
      /// <summary>
      /// Highlights the Search tab's keyword in the loaded page. It adds a yellow-background rule
      /// for span.searchword, appends the embedded script resource to the head, and calls that
      /// script's hilite function with the keyword. Pages without a head element are skipped, and
      /// any failure is ignored.
      /// </summary>
      private void HighlightSearchText()
      {
          try
          {
              mshtml.IHTMLDocument2 doc2 = (mshtml.IHTMLDocument2)webBrowser.Document.DomDocument;

              if (webBrowser.Document.GetElementsByTagName("head").Count == 0) return;
              HtmlElement head = webBrowser.Document.GetElementsByTagName("head")[0];
              
              HtmlElement scriptEl = webBrowser.Document.CreateElement("script");
              mshtml.IHTMLScriptElement element = (mshtml.IHTMLScriptElement)scriptEl.DomElement;

              mshtml.IHTMLStyleSheet stylesheet = doc2.createStyleSheet("", 0);
              stylesheet.cssText = "SPAN.searchword { background-color:yellow; }";

              element.text = GetFromResources("HelpSystem.Hilite.txt");
              head.AppendChild(scriptEl);
              webBrowser.Document.InvokeScript("hilite", new object[] { tbKeyword.Text });
      }     
          catch (Exception)
          {
          }
      }

      /// <summary>
      /// Same bookkeeping as OnDocumentLoad, run when navigation is reported as done: clear the
      /// programmatic flag, refresh history state, and highlight search hits on the Search tab.
      /// </summary>
      private void OnNavigated(object sender, WebBrowserNavigatedEventArgs e)
      {
          if (this.programmaticselect)
          {
              this.programmaticselect = false;
          }

          EnableHistoryNavigation();

          if (this.tabHelp.SelectedTab == tabSearch)
          {
              HighlightSearchText();
          }
      }

        /// <summary>
        /// Replaces window.alert in the current document with a no-op function; it needs the
        /// document to have a head element, since it takes index 0 without checking.
        /// </summary>
        private void InjectAlertBlocker()
        {
            HtmlElement head = webBrowser.Document.GetElementsByTagName("head")[0];
            HtmlElement scriptEl = webBrowser.Document.CreateElement("script");
            mshtml.IHTMLScriptElement element = (mshtml.IHTMLScriptElement)scriptEl.DomElement;
            string alertBlocker = "window.alert = function () { }";
            element.text = alertBlocker;
            head.AppendChild(scriptEl);
        }

        private void OnFileDownload(object sender, EventArgs e)
        {
            sender = null;
        }

      /// <summary>
      /// Repeats the topic lookup from OnLoad once the form is visible, but only while mode is
      /// still 3; OnSelect, OnNavigating and OnTabSelect switch it to 1 once a topic is shown.
      /// </summary>
      private void OnShown(object sender, EventArgs e)
      {
          try
          {
              if (mode == 3)
              {
                  if (file.Length > 0)
                  {
                      this.Cursor = Cursors.WaitCursor;
                      if (!HighlightFile(file))
                      {
                          webBrowser.DocumentText = "<html><body><h2>Content not found</h3>" +
                                                        "<p>Please check your installation.</p>" +
                                                        "<p><small>Failed to find :" + file + "</small></p>" +
                                                        "</body></html>";
                      }
                      this.Cursor = Cursors.Default;
                  }
              }
          }
          catch (ThreadAbortException)
          {
              Thread.ResetAbort();
          }
      }

      /// <summary>
      /// The browser control is disposed before the base close processing; exceptions other than a
      /// thread abort are ignored.
      /// </summary>
      protected override void OnClosed(EventArgs e)
      {
          try
          {
              this.webBrowser.Dispose();
              base.OnClosed(e);
          }
          catch (ThreadAbortException)
          {
              Thread.ResetAbort();
          }
          catch (Exception)
          {
              // ignore all other exceptions closing the dialog
          }
      }

        /// <summary>
        /// Click handler for search results. It loads and highlights the selected result directly,
        /// so clicking the already-selected result, which raises no AfterSelect, still shows it. A
        /// folder tag is resolved to its index.htm, and with no selection the null access is caught
        /// and ignored.
        /// </summary>
        private void OnClickSearchEntry(object sender, EventArgs e)
        {
            try
            {
                TreeNode node = treeViewResults.SelectedNode;
                string filename = (string)node.Tag;

                if (!File.Exists(filename))
                {
                    // this could be a directory so try to get the index.html file
                    // which contains the table of contents heading.
                    string dir = System.IO.Path.Combine(filename, "index.htm");
                    if (System.IO.File.Exists(dir))
                    {
                        filename = dir;
                        // update the tag to the new path.
                        node.Tag = filename;
                    }
                }
                else
                {
                   file = (string)node.Tag;
                }

                DirectoryInfo infos = new DirectoryInfo(filename);

                if ((infos.Attributes & FileAttributes.Directory) > 0)
                    return;

                webBrowser.Navigate(filename);
                HighlightSearchText();
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Disposes the designer component container when disposing managed resources, then lets
        /// the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. Points that other code relies on: navigation starts disabled until
        /// OnLoad, KeyPreview routes keys to the form's KeyDown, script errors are suppressed, the
        /// browser's own shortcuts are off, and both trees share OnSelect for AfterSelect.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpSearch));
            this.splitter = new System.Windows.Forms.SplitContainer();
            this.tabHelp = new System.Windows.Forms.TabControl();
            this.tabIndex = new System.Windows.Forms.TabPage();
            this.treeViewFull = new System.Windows.Forms.TreeView();
            this.tabSearch = new System.Windows.Forms.TabPage();
            this.labResultCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbKeyword = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.treeViewResults = new System.Windows.Forms.TreeView();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripAsk = new System.Windows.Forms.ToolStripButton();
            this.toolStripPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.labelFind = new System.Windows.Forms.ToolStripLabel();
            this.txtFindString = new System.Windows.Forms.ToolStripTextBox();
            this.butPrev = new System.Windows.Forms.ToolStripButton();
            this.butNext = new System.Windows.Forms.ToolStripButton();
            this.splitter.Panel1.SuspendLayout();
            this.splitter.Panel2.SuspendLayout();
            this.splitter.SuspendLayout();
            this.tabHelp.SuspendLayout();
            this.tabIndex.SuspendLayout();
            this.tabSearch.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter
            // 
            this.splitter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitter.Location = new System.Drawing.Point(0, 28);
            this.splitter.Name = "splitter";
            // 
            // splitter.Panel1
            // 
            this.splitter.Panel1.Controls.Add(this.tabHelp);
            // 
            // splitter.Panel2
            // 
            this.splitter.Panel2.Controls.Add(this.webBrowser);
            this.splitter.Size = new System.Drawing.Size(668, 417);
            this.splitter.SplitterDistance = 158;
            this.splitter.TabIndex = 0;
            // 
            // tabHelp
            // 
            this.tabHelp.Controls.Add(this.tabIndex);
            this.tabHelp.Controls.Add(this.tabSearch);
            this.tabHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabHelp.Location = new System.Drawing.Point(0, 0);
            this.tabHelp.Name = "tabHelp";
            this.tabHelp.SelectedIndex = 0;
            this.tabHelp.Size = new System.Drawing.Size(158, 417);
            this.tabHelp.TabIndex = 4;
            this.tabHelp.Selected += new System.Windows.Forms.TabControlEventHandler(this.OnTabSelect);
            // 
            // tabIndex
            // 
            this.tabIndex.Controls.Add(this.treeViewFull);
            this.tabIndex.Location = new System.Drawing.Point(4, 22);
            this.tabIndex.Name = "tabIndex";
            this.tabIndex.Padding = new System.Windows.Forms.Padding(3);
            this.tabIndex.Size = new System.Drawing.Size(150, 391);
            this.tabIndex.TabIndex = 0;
            this.tabIndex.Text = "Contents";
            this.tabIndex.UseVisualStyleBackColor = true;
            // 
            // treeViewFull
            // 
            this.treeViewFull.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewFull.HideSelection = false;
            this.treeViewFull.Location = new System.Drawing.Point(0, 0);
            this.treeViewFull.Name = "treeViewFull";
            this.treeViewFull.Size = new System.Drawing.Size(150, 388);
            this.treeViewFull.TabIndex = 0;
            this.treeViewFull.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnSelect);
            this.treeViewFull.Click += new System.EventHandler(this.OnNodeClick);
            // 
            // tabSearch
            // 
            this.tabSearch.Controls.Add(this.labResultCount);
            this.tabSearch.Controls.Add(this.label1);
            this.tabSearch.Controls.Add(this.tbKeyword);
            this.tabSearch.Controls.Add(this.btnSearch);
            this.tabSearch.Controls.Add(this.treeViewResults);
            this.tabSearch.Location = new System.Drawing.Point(4, 22);
            this.tabSearch.Name = "tabSearch";
            this.tabSearch.Padding = new System.Windows.Forms.Padding(3);
            this.tabSearch.Size = new System.Drawing.Size(150, 391);
            this.tabSearch.TabIndex = 1;
            this.tabSearch.Text = "Search";
            this.tabSearch.UseVisualStyleBackColor = true;
            // 
            // labResultCount
            // 
            this.labResultCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labResultCount.AutoSize = true;
            this.labResultCount.Location = new System.Drawing.Point(8, 372);
            this.labResultCount.Name = "labResultCount";
            this.labResultCount.Size = new System.Drawing.Size(0, 13);
            this.labResultCount.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Case sensitive";
            this.label1.Visible = false;
            // 
            // tbKeyword
            // 
            this.tbKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbKeyword.Location = new System.Drawing.Point(3, 7);
            this.tbKeyword.Name = "tbKeyword";
            this.tbKeyword.Size = new System.Drawing.Size(141, 20);
            this.tbKeyword.TabIndex = 6;
            this.tbKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Location = new System.Drawing.Point(69, 46);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 5;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.butSearch_Click);
            // 
            // treeViewResults
            // 
            this.treeViewResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewResults.Location = new System.Drawing.Point(0, 75);
            this.treeViewResults.Name = "treeViewResults";
            this.treeViewResults.Size = new System.Drawing.Size(147, 294);
            this.treeViewResults.TabIndex = 4;
            this.treeViewResults.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnSelect);
            this.treeViewResults.Click += new System.EventHandler(this.OnClickSearchEntry);
            // 
            // webBrowser
            // 
            this.webBrowser.AccessibleDescription = "Help documentation";
            this.webBrowser.AccessibleName = "Help browser";
            this.webBrowser.AllowNavigation = false;
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(506, 417);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            this.webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.OnNavigating);
            this.webBrowser.FileDownload += new System.EventHandler(this.OnFileDownload);
            this.webBrowser.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnKeyDown);
            this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.OnDocumentLoad);
            this.webBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.OnNavigated);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBack,
            this.toolStripButtonForward,
            this.toolStripAsk,
            this.toolStripPrint,
            this.toolStripSeparator1,
            this.labelFind,
            this.txtFindString,
            this.butPrev,
            this.butNext});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(668, 25);
            this.toolStrip.TabIndex = 2;
            // 
            // toolStripButtonBack
            // 
            this.toolStripButtonBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBack.Image = global::HelpSystem.Properties.Resources.back48;
            this.toolStripButtonBack.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButtonBack.Name = "toolStripButtonBack";
            this.toolStripButtonBack.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonBack.Text = "Back";
            this.toolStripButtonBack.Click += new System.EventHandler(this.OnClickBack);
            // 
            // toolStripButtonForward
            // 
            this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonForward.Image = global::HelpSystem.Properties.Resources.forward48;
            this.toolStripButtonForward.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButtonForward.Name = "toolStripButtonForward";
            this.toolStripButtonForward.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonForward.Text = "Forward";
            this.toolStripButtonForward.Click += new System.EventHandler(this.OnClickForward);
            // 
            // toolStripAsk
            // 
            this.toolStripAsk.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripAsk.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripAsk.Image = ((System.Drawing.Image)(resources.GetObject("toolStripAsk.Image")));
            this.toolStripAsk.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripAsk.Name = "toolStripAsk";
            this.toolStripAsk.Size = new System.Drawing.Size(23, 22);
            this.toolStripAsk.ToolTipText = "Ask for help";
            this.toolStripAsk.Click += new System.EventHandler(this.OnClickAsk);
            // 
            // toolStripPrint
            // 
            this.toolStripPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripPrint.Image = ((System.Drawing.Image)(resources.GetObject("toolStripPrint.Image")));
            this.toolStripPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripPrint.Name = "toolStripPrint";
            this.toolStripPrint.Size = new System.Drawing.Size(23, 22);
            this.toolStripPrint.Text = "toolStripButton1";
            this.toolStripPrint.ToolTipText = "Print page";
            this.toolStripPrint.Click += new System.EventHandler(this.OnPrintClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // labelFind
            // 
            this.labelFind.Name = "labelFind";
            this.labelFind.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.labelFind.Size = new System.Drawing.Size(88, 22);
            this.labelFind.Text = "Find in page:";
            // 
            // txtFindString
            // 
            this.txtFindString.AcceptsReturn = true;
            this.txtFindString.Name = "txtFindString";
            this.txtFindString.Size = new System.Drawing.Size(100, 25);
            this.txtFindString.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFindTextKeyDown);
            // 
            // butPrev
            // 
            this.butPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.butPrev.Image = global::HelpSystem.Properties.Resources.up48;
            this.butPrev.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butPrev.Name = "butPrev";
            this.butPrev.Size = new System.Drawing.Size(23, 22);
            this.butPrev.Text = "<";
            this.butPrev.ToolTipText = "Previous match";
            this.butPrev.Click += new System.EventHandler(this.butPrev_Click);
            // 
            // butNext
            // 
            this.butNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.butNext.Image = global::HelpSystem.Properties.Resources.down48;
            this.butNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.butNext.Name = "butNext";
            this.butNext.Size = new System.Drawing.Size(23, 22);
            this.butNext.Text = ">";
            this.butNext.ToolTipText = "Next match";
            this.butNext.Click += new System.EventHandler(this.butNext_Click);
            // 
            // HelpSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 445);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.splitter);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(300, 100);
            this.Name = "HelpSearch";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Help";
            this.Load += new System.EventHandler(this.OnLoad);
            this.Shown += new System.EventHandler(this.OnShown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClose);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.splitter.Panel1.ResumeLayout(false);
            this.splitter.Panel2.ResumeLayout(false);
            this.splitter.ResumeLayout(false);
            this.tabHelp.ResumeLayout(false);
            this.tabIndex.ResumeLayout(false);
            this.tabSearch.ResumeLayout(false);
            this.tabSearch.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
      // Used to scroll the tree view back to its left edge.
      [DllImport("user32.dll")]
      static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);
  }
        #endregion
}
