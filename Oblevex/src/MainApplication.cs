using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Resources;
using System.Resources.Tools;
using System.Management;
using System.Runtime.InteropServices;
using System.Diagnostics;


using ELROTIA.Components;
using C1.C1Zip;
using C1.Win.C1Command;
using ELROTIA.Interfaces;
using Microsoft.Win32;
using System.ComponentModel.Design.Serialization;



namespace Oblevex
{
    /// <summary>
    /// Summary description for MainApplication.
    /// </summary> 
    public class MainApplication : Form, IApplication
    {
        /// <summary>
        /// Menu bar filled from menu.xml by CreateMenus. Nearly every enable, disable and lookup in
        /// this class finds items by Name, through GetMenuItemFromName or the Items indexer, so the
        /// names in menu.xml must match the literal names used here.
        /// </summary>
        private DynaMenuStrip dynaMenuStrip;
        /// <summary>
        /// Persisted settings: named configuration sections, the recent-file list, window bounds,
        /// the temp path and the last open file. LoadConfig runs near the start of
        /// OnApplicationLoad, and WriteConfig runs from SaveConfigurationSettings when the
        /// application exits.
        /// </summary>
        private Configuration config;
        private StatusStrip statusStrip;
        private Panel panel;
        /// <summary>
        /// Current project. It is null before the first project is created and again after
        /// CloseProject; AddNewProject and OpenProject replace it. Much of the tree and menu code
        /// reads it without a null check, so it must be set whenever the navigator has a root node.
        /// </summary>
        private IProject project;
        private CollapsibleSplitter collapsibleSplitter;
        private ELROTIA.Components.ProjectNavigator projectNavigator;
        private ToolStripStatusLabel toolStripStatusText;
        private Workspace tabWorkspace;
        private System.Collections.Generic.Dictionary<string, ToolStripMenuItem> pluginMenus;
        private StatusMessageListener statusMessageListener;
        private IPluginManager pluginManager;
        /// <summary>
        /// Message filter installed by GetEscKeyFilter. While it is installed canClose is false and
        /// OnClosing cancels every close request; ReleaseEscKeyFilter removes it and allows closing
        /// again.
        /// </summary>
        private KeyMessageFilter keyFilter;
        private ToolStripProgressBar statusProgress;
        /// <summary>
        /// Snapshot of each top-level menu's drop-down items, keyed by menu name. It is taken once
        /// at the end of OnApplicationLoad, after plugins have added their items, and RestoreMenu
        /// rebuilds a menu from it.
        /// </summary>
        private Dictionary<string, List<ToolStripItem>> MenuList;
        /// <summary>
        /// When true, SetStatusBarText drops empty messages. PluginMenuHandler resets it to false
        /// at the start of every plugin command.
        /// </summary>
        bool errorNoData = false;
        /// <summary>
        /// Created here but not read anywhere in this class.
        /// </summary>
        private ColorMap colorMap = new ColorMap();
        /// <summary>
        /// Number of blink ticks since the last error message. SetStatusBarTextBlink resets it to 0
        /// and timer1_Tick stops the timer when it reaches 10.
        /// </summary>
        private int timerCount = 0;
        /// <summary>
        /// Sent to input plugins as the "preview" parameter. Nothing in this class changes it, so
        /// those plugins receive "true".
        /// </summary>
        private bool IsPreview = true;
        /// <summary>
        /// Set to false while the key filter from GetEscKeyFilter is active; OnClosing refuses to
        /// close while it is false.
        /// </summary>
        private Boolean canClose = true;
        /// <summary>
        /// Path of the archive that the open project was loaded from or last saved to. Save treats
        /// both null and empty as "never saved" and routes to SaveAs; CloseProject sets it to null
        /// and a failed OpenProject sets it to empty, which is why both values are tested.
        /// </summary>
        private string currentSaveFile = string.Empty;
        private string username = string.Empty;
        private string authinfo = string.Empty;
        /// <summary>
        /// Holds file locks on the open archive and on its decompressed folder. Each rewrite of an
        /// archive first releases its lock (UnlockFile or UnlockAll) and takes it again afterwards
        /// (AddFileToLock), because a held lock would block overwriting the file.
        /// </summary>
        private XLock xLockManger;
        /// <summary>
        /// Toolbar context menu. Item 0 is the "Standard" entry; after AddToolbar, item i + 1
        /// belongs to tsItems[i], and CheckContextMenuStatus relies on that index pairing.
        /// </summary>
        private ContextMenuStrip cMenustrp;
        /// <summary>
        /// Archive password used by CompressFolder and DecompressFolder; empty means unprotected.
        /// It persists across saves of the same project so re-saves stay protected, and
        /// CloseProject resets it.
        /// </summary>
        private string password = string.Empty;
        /// <summary>
        /// Warnings collected through AddWarning. The next AddResult turns them into a "Warnings"
        /// matrix node under that result and clears the list; the plugin command branches clear it
        /// before running a plugin.
        /// </summary>
        private System.Collections.ArrayList warnings = new System.Collections.ArrayList();
        /// <summary>
        /// Dialog shown by the user-setup menu command. It is set from outside through the
        /// UserSetup property and must be non-null before that menu is used.
        /// </summary>
        private Form usersetup = null;
        /// <summary>
        /// Splash form shown during OnApplicationLoad. SetSplashInfo writes to it only while it is
        /// non-null.
        /// </summary>
        private frmActivation activation = null;
        /// <summary>
        /// Options dialog, created in the constructor. Plugins add pages to it through
        /// AddOptionControl, and OnApplicationLoad adds the main application page.
        /// </summary>
        private frmOptions frmOpt;
        /// <summary>
        /// Plugin toolbars currently placed next to the standard toolbar. After the list overload
        /// of AddToolbar, this field holds the caller's own (reversed) list object, so clearing it
        /// also clears that list.
        /// </summary>
        private List<ToolStrip> tsItems = null;
        private ucMainAplicationOption mainAppOption;
        /// <summary>
        /// Text of the protect menu item as loaded from menu.xml, captured in OnApplicationLoad
        /// before any project is open. The item's text switches between this and "Un" + this, and
        /// MenuItemOnClick_Protect chooses between protecting and unprotecting by comparing the
        /// text.
        /// </summary>
        private string protectName;
        /// <summary>
        /// Exclusive handle on Lock.tmp in this session's temp folder, held from load until
        /// RemoveSessionFolder. Because it is opened with FileShare.None, CreateTempFolder in
        /// another instance cannot delete that file and so leaves this session's folder in place.
        /// </summary>
        private FileStream AppLocker;
        /// <summary>
        /// Localized strings loaded from the CoreResources assembly in OnApplicationLoad. It stays
        /// null if loading fails, and projectNavigator_NodeDelete and PluginMenuHandler read it
        /// without a check.
        /// </summary>
        private ResourceManager stringResources = null;        
        // User information added for UnscramberX
        private string daysleft;
        private string companyname;
        private string email;
        private bool isSystemUser;
        /// <summary>
        /// Rewritten by every IsLocked call: true when the last checked file could not be opened
        /// for writing. OpenProject adds "(Read-only)" to the title when it is true.
        /// </summary>
        private bool readOnlyMode = false;
        /// <summary>
        /// Help system created in LoadHelpSystem. ShowHelp forwards to it, and OnClosing stops its
        /// threads.
        /// </summary>
        private HelpIndexer helper;
        private System.ComponentModel.IContainer components;
        private ToolStripStatusLabel toolStripStatusSpacer;
        private ToolStripStatusLabel toolStripMatrixSize;
        private ToolStrip strpStandard;
        private ToolStripButton strpNew;
        private ToolStripButton strpOpen;
        private ToolStripButton strpSave;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton strpHelp;
        private System.Windows.Forms.ToolStripStatusLabel toolStripMatrixValue;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// Drives the error blink on the status bar; its 500 ms interval is set in
        /// InitializeComponent, so ten ticks last about five seconds.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStripContainer tsContainer;
        
        /// <summary>
        /// Status label for panel 3 in SetStatusBarText; its border is shown only while it holds
        /// text.
        /// </summary>
        private ToolStripStatusLabel toolStripMatrixMode;  
 
        // For the script engine

        private Type interpreter = null;
        private object scriptingPlugin = null;

        /// <summary>
        /// Type and instance of the report generator, loaded by reflection on the first Report menu
        /// click and reused afterwards.
        /// </summary>
        private Type reporter = null;
        private object reportingPlugin = null;

        /// <summary>
        /// Dialog opened by MenuItemOnClick_UserSetup; the owner of this window assigns it.
        /// </summary>
        public Form UserSetup
        {
            get { return usersetup; }
            set { usersetup = value; }
        }

        /// <summary>
        /// Login name. It is copied onto the splash form, written to project metadata by
        /// AddNewProject and SaveAs, and passed to the action logger at load.
        /// </summary>
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// Written into the "origin" metadata of new projects and of projects saved with Save As,
        /// as the "UserID" line.
        /// </summary>
        public string AuthInfo
        {
            get { return authinfo; }
            set { authinfo = value; }
        }

        /// <summary>
        /// Shown on the splash form during load; not used anywhere else in this class.
        /// </summary>
        public string DaysLeft
        {
            get { return daysleft; }
            set { daysleft = value; }
        }

        public string CompanyName
        {
            get { return companyname; }
            set { companyname = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        /// When true, CheckLicenseMenu disables the user-setup entry in the Help menu.
        /// </summary>
        public bool IsSystemUser
        {
            get { return isSystemUser; }
            set { isSystemUser = value; }
        }

        /// <summary>
        /// Builds and wires the controls, then creates the options dialog owned by this window. The
        /// painting styles turn on double buffering, which reduces flicker when the form repaints.
        /// </summary>
        public MainApplication()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComp();
            frmOpt = new frmOptions(this);
            frmOpt.Owner = this;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                          ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// The argument is not used. A file given on the command line is opened later by
        /// MainApplication_Shown, which reads Environment.GetCommandLineArgs itself.
        /// </summary>
        public MainApplication(string[] fileName)
            : this()
        {
            
        }
        
        /// <summary>
        /// Runs the designer layout, then creates the non-visual parts (configuration, plugin
        /// manager, lock manager) and subscribes to navigator and workspace events. It sets the
        /// standard toolbar's Text to "Standard", the exact text OnToolbarMenu_Click compares
        /// against to recognise that toolbar.
        /// </summary>
        private void InitializeComp()
        {
            InitializeComponent();

            strpStandard.Text = "Standard";

            strpStandard.GripStyle = ToolStripGripStyle.Visible;
            strpStandard.MouseClick += new MouseEventHandler(Toobar_MouseClick);

            config = new Configuration();
            pluginMenus = new Dictionary<string, ToolStripMenuItem>();
            statusMessageListener = null;
            pluginManager = new PluginManager(this);
            projectNavigator.ApplicationRef = this;
            MenuList = new Dictionary<string, List<ToolStripItem>>();
            projectNavigator.NodeRename += new NodeRenameEventHandler(projectNavigator_NodeRename);
            projectNavigator.NodeDelete += new NodeDeleteEventHandler(projectNavigator_NodeDelete);
            projectNavigator.NodeSelect += new NodeSelectionEventHandler(projectNavigator_NodeSelect);
            projectNavigator.NodeClose += new NodeCloseEventHandler(projectNavigator_NodeClose);
            projectNavigator.NodeAdd += new NodeAddEventHandler(projectNavigator_NodeAdd);
            projectNavigator.RegisterPretreatmentClicked +=new EventHandler(projectNavigator_RegisterPretreatmentClicked);
            projectNavigator.ChangeMenu += new OnChangeMenu(projectNavigator_ChangeMenu);
            tabWorkspace.TabClose += new TabCloseHandler(tabWorkspace_TabClose);
            dynaMenuStrip.MenuActivate += new EventHandler(dynaMenuStrip_MenuActivate);

            xLockManger = new XLock();
        }

        private void projectNavigator_ChangeMenu(string name, bool isEnable)
        {
            // Wraps the single menu name so ChangeMenu's array form can handle it.
            ChangeMenu(new string[] { name }, isEnable);
        }
        private void projectNavigator_RegisterPretreatmentClicked(object sender, EventArgs e)
        {
            // Acts only when the selected tree node is tagged with a result model. It assumes a
            // node is selected, because SelectedNode is dereferenced before any check.
            if (projectNavigator.tvwNavigator.SelectedNode.Tag != null && projectNavigator.tvwNavigator.SelectedNode.Tag is TabNodeAssociation)
            {
                TabNodeAssociation tnItem = (TabNodeAssociation)projectNavigator.tvwNavigator.SelectedNode.Tag;
                if (tnItem.Item is IResult)
                {
                    IResult result = (IResult)tnItem.Item;

                    using (frmRegisterPretreatment dlgRegisterPretreatment = new frmRegisterPretreatment(result, this))
                    {
                        if (dlgRegisterPretreatment.ShowDialog() == DialogResult.OK)
                        {
                            // The dialog's registered pretreatments are stored in the result's
                            // "pretreatregistered" metadata, and the tree is refreshed so nodes
                            // that depend on them are redrawn.
                            result.SetMetadata("pretreatregistered", dlgRegisterPretreatment.RegisteredPretreatments);
                            projectNavigator.RefreshTree();       
                        }
                    }
                }
            }
        }
        private void projectNavigator_NodeAdd(TreeNode node)
        {
            // Recomputes menu states for the new tree shape, then whether the design-modification
            // command applies.
            NodeChanged();
            ChangeDesignMenu();
        }

        private void ChangeDesignMenu()
        {
            // Walks the project's matrices in order. The first matrix whose "isdesign" metadata is
            // exactly "true" enables Modify design and ends the scan; every matrix before it
            // disables the item. So the item ends up enabled exactly when some matrix is marked as
            // a design. Example: matrices A (no flag) and B ("true") disable, then enable. With no
            // matrices the loop does not run and the item keeps its previous state.
            string isDesign = string.Empty;
            for (int i = 0; i < project.GetMatrixCount(); i++)
            {
                IMatrix mat = project.GetMatrix(i);
                isDesign = mat.GetMetadata("isdesign");
                if (!String.IsNullOrEmpty(isDesign))
                {
                    if (isDesign == "true")
                    {
                        EnableModifyMenu(true);
                        return;
                    }
                    else
                    {
                        EnableModifyMenu(false);
                    }
                }
                else
                {
                    EnableModifyMenu(false);
                }
            }
        }

        private void EnableModifyMenu(bool enable)
        {
            // Searches only the direct children of the Tools menu for mnuModifyDesign. The cast
            // assumes menu.xml defines a top-level item named mnuTools.
            ToolStripMenuItem toolsMenu = (ToolStripMenuItem)dynaMenuStrip.Items["mnuTools"];

            for (int i = 0; i < toolsMenu.DropDownItems.Count; i++)
            {
                if (toolsMenu.DropDownItems[i].Name == "mnuModifyDesign")
                {
                    toolsMenu.DropDownItems[i].Enabled = enable;
                }
            }
        }

        private void NodeChanged()
        {
            // Derives menu states from the shape of the tree. Later ChangeMenu calls override
            // earlier ones, so the method first enables the broad file, analysis and report set,
            // then switches items off for emptier trees.
            string[] tbox;

            tbox = new string[] { "mnuClose", "mnuSave", "mnuSaveAs", "mnuExport", "mnuPrint", "mnuPrintPrevie", "mnuProtect",
                                       "mnuDuplicate", "mnuTransform", "mnuAnalyze", "mnuPredict", "mnuMatCalc", "mnuReport"};
            ChangeMenu(tbox, true);
            ChangePlotMenu(true);

            // These editing commands are disabled for every tree shape.
            tbox = new string[] { "mnuProperties","mnuUndo", "mnuRedo", "mnuCut", "mnuPaste" };
            ChangeMenu(tbox, false);

            strpSave.Enabled = true;
            // Empty tree: everything that needs a project is disabled, including Save on the
            // standard toolbar.
            if (projectNavigator.tvwNavigator.Nodes.Count == 0)
            {
                tbox = new string[] { "mnuClose", "mnuSave", "mnuSaveAs", "mnuExport", "mnuPrint", "mnuPrintPrevie", "mnuProtect",
                                       "mnuDuplicate", "mnuTransform", "mnuAnalyze", "mnuPredict", "mnuMatCalc", "mnuReport", "mnuModifyDesign"};
                ChangeMenu(tbox, false);
                ChangePlotMenu(false);

                strpSave.Enabled = false;
            }
            else if (projectNavigator.tvwNavigator.Nodes.Count == 1)
            {
                // A project node with no children has nothing to export, plot or analyze.
                if (projectNavigator.tvwNavigator.Nodes[0].Nodes.Count == 0)
                {
                    tbox = new string[] { "mnuExport", "mnuPrint", "mnuPrintPrevie","mnuDuplicate", "mnuTransform", "mnuAnalyze", "mnuPredict", "mnuMatCalc",
                                           "mnuReport"  };
                    ChangeMenu(tbox, false);
                    ChangePlotMenu(false);
                }
                else
                { 
                    // A project with child nodes but no data matrices, for example one holding
                    // only models, keeps plots but cannot analyze or predict.
                    if(project.GetMatrixCount()==0)
                    {
                        tbox = new string[] { "mnuAnalyze", "mnuPredict" };
                        ChangeMenu(tbox, false);
                        ChangePlotMenu(true);
                    }
                }
            }
        }


        private void projectNavigator_NodeClose()
        {
            // CloseThis may ask to save first. The last-open setting is then cleared so the next
            // start does not reopen this project.
            CloseThis();
            config.SetLastOpenFile(string.Empty);//Just close this means we don't want it to be open next time.
        }

        public override void Refresh()
        {
            base.Refresh();
        }


        public void SetSplashInfo(string text, float value)
        {
            // The splash form exists only while OnApplicationLoad runs. The value is cast to int
            // for the progress bar, and load reports values from 10 to 100.
            if (activation != null)
            {
                activation.lblLoadStatus.Text = text;
                activation.lblLoadStatus.Refresh();
                activation.progBar.Value = (int)value;
            }
        }

        private void dynaMenuStrip_MenuActivate(object sender, EventArgs e)
        {
            // Opening a menu first asks the workspace to update its active control, so commands
            // act on the current state of that control.
            tabWorkspace.UpdateActiveControl();
        }

        private void tabWorkspace_TabClose(TabNodeAssociation node)
        {
            // A result tab is shared by the result node and by every plot node under its "Plots"
            // child (SetPlotOptions gives them all the same Tab). When it closes, every such
            // node's Tab reference is cleared so the next selection creates a new tab instead of
            // switching to a closed one.
            if (node.ViewerReference is IResultViewer)
            {
                if (node.Item is IResult)
                {
                    IResultViewer resultView = (IResultViewer)node.ViewerReference;
                    // Passing -1 to SetActiveView is done only when a result node's tab closes,
                    // not when a plot node's tab closes.
                    resultView.SetActiveView(-1);
                    TreeNode currentNode = node.Node;
                    TreeNode plotNode = currentNode.Nodes["Plots"];
                    if (plotNode != null)
                    {
                        foreach (TreeNode treeNode in plotNode.Nodes)
                        {
                            if (treeNode.Tag != null)
                            {
                                TabNodeAssociation tn = (TabNodeAssociation)treeNode.Tag;
                                if (tn != null)
                                {
                                    tn.Tab = null;
                                }
                            }
                        }
                    }
                }
                else if (node.Item is Dictionary<string, Object>)
                {
                    // For a plot node, the result node is two levels up: plot node, "Plots" group,
                    // result node. Its own association's Tab is cleared as well.
                    TreeNode plotRootNode = node.Node.Parent.Parent;
                    TreeNode PlotNode = plotRootNode.Nodes["Plots"];
                    if (PlotNode != null)
                    {
                        foreach (TreeNode treeNode in PlotNode.Nodes)
                        {
                            if (treeNode.Tag != null)
                            {
                                TabNodeAssociation tn = (TabNodeAssociation)treeNode.Tag;
                                if (tn != null)
                                {
                                    tn.Tab = null;
                                }
                            }
                        }
                        TabNodeAssociation tn2 = (TabNodeAssociation)plotRootNode.Tag;
                        if (tn2 != null)
                        {
                            tn2.Tab = null;
                        }
                    }
                }
            }
            // When the workspace reports exactly one tab and the tree is not empty, the project
            // root is selected.
            if (tabWorkspace.GetTabCount() == 1 && projectNavigator.tvwNavigator.Nodes.Count > 0)
            {               
                projectNavigator.SelectNode(projectNavigator.tvwNavigator.Nodes[0]);
            }
        }

        public List<MatrixRangeAbstract> ShowRangeEditor(IMatrix matrix, List<int>[] selection, MatrixRangeAbstract[] ranges, int selectionType, bool canSave, bool canAdd, bool keepoutVisible, string headerName)
        {
            // Convenience overload: -1 for both indices means no row or column set is preselected,
            // and the indices the dialog returns are discarded.
            int selectedRowIndex = -1, selectedColIndex = -1;
            return ShowRangeEditor(matrix, selection, ranges, selectionType, canSave, canAdd, keepoutVisible, headerName, ref selectedRowIndex, ref selectedColIndex);
        }
        public List<MatrixRangeAbstract> ShowRangeEditor(IMatrix matrix, List<int>[] selection, MatrixRangeAbstract[] ranges, int selectionType, bool canSave, bool keepoutVisible, string headerName, ref int selectedRowIndex, ref int selectedColIndex)
        {
            // Overload that always allows adding new sets and hands the chosen set indices back to
            // the caller.
            return ShowRangeEditor(matrix, selection, ranges, selectionType, canSave, true, keepoutVisible, headerName, ref selectedRowIndex, ref selectedColIndex);
        }

        // If a row exclusion has been made, the calling sender should set canSave to false because out of table (frmRangeEditor) shouldn't save automatically as we need to calculate the range first.
        private List<MatrixRangeAbstract> ShowRangeEditor(IMatrix matrix, List<int>[] selection, MatrixRangeAbstract[] ranges, int selectionType, bool canSave, bool canAdd, bool keepoutVisible, string headerName, ref int selectedRowIndex, ref int selectedColIndex)
        {
            // The range dialog uses the "grideditor" plugin as its grid. If that plugin is
            // missing, an error blinks on the status bar and null is returned. The plugin's Mode
            // property is set to 1 by reflection, while ShowMatrixRange sets it to 0 for ordinary
            // range viewing.
            IMatrixViewer editor = (IMatrixViewer)pluginManager.GetPluginByNickName("grideditor");
            if (editor == null)
            {
                SetStatusBarTextBlink("Matrix viewer plugin not found : grideditor", 0);
                return null;
            }
            System.Windows.Forms.Control ctrl = (System.Windows.Forms.Control)editor;
            System.Reflection.PropertyInfo pInfo = ctrl.GetType().GetProperty("Mode");
            pInfo.SetValue(ctrl, 1, null);
            // Matrices flagged with "resultmatrix" = "y" (see the transform branch of
            // PluginMenuHandler) are edited without saving, whatever the caller passed.
            if (string.Compare(matrix.GetMetadata("resultmatrix"), "y") == 0)
            {
                canSave = false;
            }
            frmRangeEditor dlgRangeEditor = new frmRangeEditor(this, matrix, ranges, editor, canSave, canAdd, keepoutVisible, selectedRowIndex, selectedColIndex, headerName);
            dlgRangeEditor.SelectionType = selectionType;
            dlgRangeEditor.SetSelection(selection);
            // On OK the dialog's selected set indices are copied back through the ref parameters
            // and its ranges are returned; Cancel returns null and leaves the indices unchanged.
            if (dlgRangeEditor.ShowDialog() == DialogResult.OK)
            {
                selectedRowIndex = dlgRangeEditor.SelectedRowSetIndex;
                selectedColIndex = dlgRangeEditor.SelectedColSetIndex;
                return dlgRangeEditor.GetRanges();
            }
            return null;
        }

        public void EnableMenu(string pluginName, bool enable)
        {
        }

        /// <summary>
        /// Get status bar text
        /// </summary>
        /// <param name="panel">Panel number 0-index</param>
        /// <returns>text</returns>
        public String GetStatusBarText(int panel)
        {
            // Panels 0, 1 and 2 are the message, matrix-size and matrix-value labels; any other
            // index gives an empty string. Panel 3, which SetStatusBarText can write, cannot be
            // read back here.
            if (panel == 0)
            {
                return toolStripStatusText.Text;
            }
            else if (panel == 1)
            {
                return toolStripMatrixSize.Text;
            }
            else if (panel == 2)
            {
                return toolStripMatrixValue.Text;
            }
            else
            {
                return "";
            }
        }
        
        public void SetStatusBarText(string text, int panel)
        {
            // Resets the background a blinking error may have left. After any thread marshalling,
            // the method runs again on the UI thread.
            statusStrip.BackColor = Color.Empty; 

            // Invoke is needed to set the status bar text from another thread   
            if (statusStrip.InvokeRequired)
            {
                SetStatusMessageCallback statusDlgt = new SetStatusMessageCallback(SetStatusBarText);
                try
                {
                    this.Invoke(statusDlgt, new object[] { text, panel });
                }
                // Doesn't matter if no message is posted
                catch (Exception)
                {

                }
            }
            else
            {
                // While errorNoData is set, empty text is ignored so a pending message is not
                // cleared.
                if (text.Equals(string.Empty) && errorNoData == true)
                {
                    return;
                }

                // Stops an error blink so the timer does not keep toggling the label that is being
                // rewritten.
                if (timer1.Enabled == true)
                {
                    timer1.Stop();
                }

                // Removes the error icon that SetStatusBarTextBlink adds to the message label.
                toolStripStatusText.DisplayStyle = ToolStripItemDisplayStyle.Text;
                switch (panel)
                {
                    case 0:
                        toolStripStatusText.Text = text;
                        break;
                    case 1:
                        toolStripMatrixSize.Text = text;
                        break;
                    case 2:
                        // Matrix values are cut to 100 characters; a 250-character cell value
                        // shows only its first 100 characters.
                        if (text.Length > 100)
                        {
                            text = text.Substring(0, 100);
                        }
                        toolStripMatrixValue.Text = text;
                        break;
                    case 3:
                        // The mode label shows a border only while it has text, so an empty mode
                        // leaves no empty box on the bar.
                        if (text.CompareTo(string.Empty) == 0)
                        {
                            toolStripMatrixMode.BorderSides = ToolStripStatusLabelBorderSides.None;
                        }
                        else
                        {
                            toolStripMatrixMode.BorderSides = ToolStripStatusLabelBorderSides.All;
                        }
                        toolStripMatrixMode.Text = text;
                        break;
                }
            }
        }        

        // Normal error
        private void timer1_Tick(object sender, EventArgs e)
        {            
            // Each 500 ms tick flips the message label's visibility and background. Starting
            // visible, odd ticks hide it and even ticks show it with the ScrollBar colour, so
            // after the 10th tick it stays visible on that colour until the next SetStatusBarText
            // resets the background.
            if (toolStripStatusText.Visible == false)
            {                
                statusStrip.BackColor = SystemColors.ScrollBar;                
                toolStripStatusText.Visible = true;
            }
            else
            {
                statusStrip.BackColor = Color.Empty;                
                toolStripStatusText.Visible = false;
            }

            timerCount++;
            if (timerCount == 10)
            {
                timer1.Stop();
            }            
        }

        public void SetStatusBarTextBlink(string text, int panel)
        {           
            // Calls from other threads are re-invoked on the UI thread; failures of that Invoke
            // are swallowed, as in SetStatusBarText.
            if (statusStrip.InvokeRequired)
            {
                SetStatusMessageCallback statusDlgt = new SetStatusMessageCallback(SetStatusBarTextBlink);
                try
                {
                    this.Invoke(statusDlgt, new object[] { text, panel });
                }
                // Doesn't matter if no message is posted
                catch (Exception)
                {

                }
            }
            else
            {
                // Only panel 0 blinks: it gets the error icon, the tinted background and a
                // restarted 10-tick blink. Panels 1 and 2 are set as plain text, without the
                // 100-character cut SetStatusBarText applies, and other panel numbers are ignored.
                if (panel == 0) // Error 
                {
                    timerCount = 0;
                    toolStripStatusText.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    toolStripStatusText.Image = Oblevex.Properties.Resources.Error_16x16;
                    toolStripStatusText.Text = text;
                    statusStrip.BackColor = SystemColors.ScrollBar;
                    timer1.Start();
                }
                else if (panel == 1)
                {
                    toolStripMatrixSize.Text = text;
                }
                else if (panel == 2)
                {
                    toolStripMatrixValue.Text = text;
                }
            }
        }

        public void SetStatusProgress(float value)
        {
            // Takes progress as a fraction from 0 to 1 and shows it as a percentage, for example
            // 0.42 becomes 42. The progress bar's range is left at its default of 0 to 100, so
            // callers must keep the value within 0 to 1.
            if (statusStrip.InvokeRequired)
            {
                SetStatusProgressCallback statusDlgt = new SetStatusProgressCallback(SetStatusProgress);
                try
                {
                    this.Invoke(statusDlgt, new object[] { value });
                }
                catch (Exception)
                {

                }
            }
            else
            {
                statusProgress.Visible = true;
                this.Cursor = Cursors.WaitCursor;
                statusProgress.Value = (int)(value * 100);
                // Reaching exactly 100, that is value 1.0, hides the bar and restores the cursor;
                // any lower value leaves the wait cursor showing.
                if (statusProgress.Value == 100)
                {
                    this.Cursor = Cursors.Default;
                    statusProgress.Visible = false;
                }
            }
        }

        public float GetStatusProgress()
        {
            // Returns the bar's percentage (0 to 100), not the fraction SetStatusProgress takes:
            // after SetStatusProgress(0.5) this returns 50.
            return statusProgress.Value;
        }

        public string GetAppVersion()
        {
            // Fixed version string; it does not come from the assembly version.
            return "1.0";
        }

        public string GetFileSchema()
        {
            //Need to harcode the FileSchema here
            //Because we don't want to embed it with ProductVersion and don't want to make it
            //uniformed with ProductVersion at all.
            return "1.0";
        }

        public string GetUserName()
        {
            return username;
        }

        public IMenuStrip GetMenu()
        {
            return dynaMenuStrip;
        }

        public void RestoreMenu(string name)
        {
            // Clear and restores original menu
            ((ToolStripMenuItem)dynaMenuStrip.Items[name]).DropDownItems.Clear();
            foreach (ToolStripItem T in MenuList[name])
            {
                ((ToolStripMenuItem)dynaMenuStrip.Items[name]).DropDownItems.Add(T);
            }
        }

        public ELROTIA.Interfaces.IWorkspace GetWorkspace()
        {
            return tabWorkspace;
        }

        public ELROTIA.Interfaces.IProjectNavigator GetProjectNavigator()
        {
            return projectNavigator;
        }

        public ELROTIA.Interfaces.IPluginManager GetPluginManager()
        {
            return pluginManager;
        }

        public ELROTIA.Interfaces.IPlotLinker GetPlotLinker()
        {
            // Returns a new linker on every call, so callers do not share one.
            return new PlotLinker();
        }

        public IProject GetProject()
        {
            return project;
        }

        public bool Initialize()
        {
            // Always succeeds; the real start-up work is done in OnApplicationLoad.
            return true;
        }

        public void CloseProject()
        {
            // Closes the open project and resets all project state. DoEvents lets the status text
            // and wait cursor show before work starts. Errors in the inner block are swallowed, so
            // the finally block always restores the cursor and status bar.
            SetStatusBarText("Project Closing", 0);
            this.UseWaitCursor = true;
            Application.DoEvents();
            try
            {
                try
                {
                    // Locks are released first so the archive can be rewritten and the temp folder
                    // deleted.
                    xLockManger.UnlockAll();
                    // Only a project that has an archive and a working folder is written back.
                    if (currentSaveFile != null && currentSaveFile != string.Empty && Directory.Exists(Xutility.DecompressFolder))
                    {
                        // The audit log is saved into the folder and the folder recompressed only
                        // when new log entries exist, so the archive keeps its log even if the
                        // project was not saved. A compression failure does not stop the close.
                        if (ActionLogger.HasNewEntry == true)
                        {
                            ActionLogger.Save(Path.Combine(Xutility.DecompressFolder, "log.xml"));
                            // When closing a project, compress the tmp decompression folder into the original source .unsb
                            try
                            {
                                CompressFolder(Xutility.DecompressFolder, currentSaveFile);
                            }
                            catch (IOException)
                            {
                                // Already logged by CompressFolder; the project is still closed.
                            }
                        }
                        // first attempt to release all locks.
                        xLockManger.UnlockAll();


                        // second attempt to release all locks and clear up tmp directory
                        // For some unknown reason the tmp directory cannot be properly deleted some time
                        try
                        {
                            // Xutility.IsValidPath is checked before every recursive delete in
                            // this class.
                            if (Xutility.IsValidPath(Xutility.DecompressFolder))
                            {
                                Directory.Delete(Xutility.DecompressFolder, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log(string.Format("Message:{0}\r\n{1}", ex.Message, ex.StackTrace), LogLevel.CORE_LOG_LEVEL);
                        }

                    }

                    // The tree is emptied before its state is reset; NodeChanged on the empty tree
                    // then disables the file and analysis menus.
                    CloseAllNodes();
                    projectNavigator.ClearProperty();
                    tabWorkspace.RemoveAllTabs();
                    this.Text = "The Unscrambler X";
                    currentSaveFile = null;
                    // Clearing the shared folder and the path makes the next Save go to SaveAs,
                    // and a new project starts with no password and a new audit log.
                    Xutility.DecompressFolder = string.Empty;
                    if (project != null)
                        project.Close();
                    project = null;
                    password = string.Empty;
                    NodeChanged();
                    GC.Collect();
                    ActionLogger.CreateNew();
                }
                catch
                {
                }
            }
            finally
            {
                this.UseWaitCursor = false;
                SetStatusBarText("Ready", 0);
                SetStatusBarText("", 1);
            }
        }

        private void CloseAllNodes()
        {
            // Removes the project's child nodes one by one through RemoveNode, so each matrix and
            // result is also taken out of the project and its tabs are closed. It then clears the
            // roots and hides the Edit menu.
            if (projectNavigator.tvwNavigator.Nodes.Count == 0)
            {
                return;
            }

            TreeNodeCollection nNodes = projectNavigator.tvwNavigator.Nodes[0].Nodes;

            if (nNodes == null)
            {
                return;
            }
            int nCount = nNodes.Count;
            // Walks from the last child to the first because RemoveNode detaches nodes from this
            // collection. For three children it removes index 2, then 1, then 0, so no index
            // shifts before it is used.
            for (int i = nCount - 1; i >= 0; i--)
            {
                if (nNodes[i] != null)
                {
                    RemoveNode(nNodes[i]);
                }
            }           

            projectNavigator.tvwNavigator.Nodes.Clear();

            ToolStripItem[] spectra = dynaMenuStrip.GetMenuItemFromName("mnuEdit");

            if (spectra != null && spectra[0] != null)
            {
                spectra[0].Visible = false;
            }
        }

        private void traverseTree(TreeNode node, bool isModified)
        {
            // Sets IsModified on this node and all its descendants, depth first. Every node's Tag
            // must be a TabNodeAssociation. Save and SaveChanges pass true so the next write
            // covers every item; OpenProject passes false because a freshly loaded project has no
            // changes.
            TabNodeAssociation tn = node.Tag as TabNodeAssociation;
            tn.IsModified = isModified;
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    traverseTree(childNode, isModified);
                }
            }
        }

        private bool CheckBeforSave(ref string filePath)
        {
            // Keeps going while the target cannot be opened for writing and the lock manager does
            // not hold it; a lock this application holds itself does not count. Each round warns,
            // offers a save dialog, takes the chosen path and sets the project type from its
            // extension.
            while (IsLocked(filePath) && !xLockManger.IsAnyLockedFile(filePath))
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}\r\n{1}", "Unable to save the project", "Please check whether if the project is being used by another program"), "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SaveFileDialog saveDlg = new SaveFileDialog();
                saveDlg.DefaultExt = ".unsb";
                saveDlg.Filter = "The Unscrambler X (*.unsb)|*.unsb";
                saveDlg.FileName = project.GetName();
                DialogResult result = saveDlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsx") == 0)
                    {
                        Xutility.ProjectType = Xutility.FileType.UXD;
                    }
                    else if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsb") == 0)
                    {
                        Xutility.ProjectType = Xutility.FileType.UXB;
                    }
                    filePath = saveDlg.FileName;
                    continue;
                }
                else
                {
                    // Cancelling the dialog makes the caller abandon the save.
                    return false;
                }
            }
            return true;
        }

        public int SaveAsItem(TreeNode[] nodes)
        {
            // Saves only the given nodes into a new archive and always returns 0, whatever Save
            // reports.
            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.DefaultExt = ".unsb";
            saveDlg.Filter = "The Unscrambler X (*.unsb)|*.unsb";
            saveDlg.FileName = nodes[0].Text;
            if (saveDlg.ShowDialog() == DialogResult.OK)
            {
                if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsx") == 0)
                {
                    Xutility.ProjectType = Xutility.FileType.UXD;
                }
                else if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsb") == 0)
                {
                    Xutility.ProjectType = Xutility.FileType.UXB;
                }
                // The temp folder name is based on the file name with GetFileNameWithoutExtension
                // applied twice: "data.v2.unsb" gives saveDir "data.v2" and base name "data", plus
                // the unique suffix from GetTempFile.
                string saveDir = System.IO.Path.GetFileNameWithoutExtension(saveDlg.FileName);
                string s = GetTempFile(Path.GetFileNameWithoutExtension(saveDir));
                Save(saveDlg.FileName, s, false, nodes, saveDir);
            }
            return 0;
        }

        private int Save(string filePath, string decompressPath, bool isProjectSaving, TreeNode[] nodes, string projectName)
        {
            // Core writer behind project saves and partial exports; returns 0 on success and 1 on
            // failure or cancel. When an I/O exception is caught, the code after the try block
            // marks the whole tree modified so closing asks to save again, logs the stack trace,
            // and for a plain IOException tells the user the temp location is full. Exceptions
            // that are not caught here reach the caller.
            int errorCode = (int)ErrorType.Ok;
            Exception exception;
            try
            {
                try
                {
                    SetStatusBarText("Saving...", 0);
                    // DoEvents lets the status text and wait cursor appear before the save blocks
                    // the UI thread.
                    Application.UseWaitCursor = true;
                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();

                    //Checks the readonly status of the project
                    bool bresult = CheckBeforSave(ref filePath);
                    // False means the target was unwritable and the user cancelled choosing
                    // another name.
                    if (bresult == false)
                    {
                        return 1;
                    }


                    // The active editor and the navigator are asked to update and validate pending
                    // edits before anything is written.
                    tabWorkspace.UpdateActiveControl();

                    projectNavigator.ValidateUnSaveData();


                    string decompress = Path.GetDirectoryName(filePath);
                    //unlock all lock tmp files;
                    xLockManger.UnlockAll();

                    // Creates a temp decompress directory
                    if (!Directory.Exists(decompressPath))
                    {
                        // The working folder is created if missing. Xutility.DecompressFolder is
                        // pointed at it for full saves and for partial exports.
                        Directory.CreateDirectory(decompressPath);
                    }
                    Xutility.DecompressFolder = decompressPath;
                    //Save as the whole project
                    if (isProjectSaving == true)
                    {
                        //Re-set the titlebar
                        this.Text = projectName + " - " + "The Unscrambler X";
                        // Whole-project save: the navigator writes its XML into the working
                        // folder; only if that succeeds are the workspace layout and audit log
                        // added, the folder zipped over the archive and both locked again.
                        errorCode = (int)projectNavigator.SaveXML(decompressPath, projectName);
                        if (errorCode == (int)ErrorType.Ok)
                        {
                            tabWorkspace.SaveXML(decompressPath);
                            ActionLogger.Save(Path.Combine(decompressPath, "log.xml"));
                            CompressFolder(decompressPath, filePath);
                            xLockManger.AddFolderToLock(decompressPath);
                            xLockManger.AddFileToLock(filePath);

                            // The archive becomes the current save file and is recorded as the
                            // file to reopen on the next start.
                            currentSaveFile = filePath;
                            config.SetLastOpenFile(currentSaveFile);
                        }

                    }
                    else//partial project saving
                    {
                        // Partial export: only the given nodes are written. The folder is zipped
                        // to the target, then the temp folder is deleted.
                        errorCode = (int)projectNavigator.SaveNodes(nodes, decompressPath, projectName);
                        if (errorCode == (int)ErrorType.Ok)
                        {
                            CompressFolder(decompressPath, filePath);

                            //Remove this temporary folder.                    
                            if (Directory.Exists(decompressPath))
                            {
                                if (Xutility.IsValidPath(decompressPath))
                                    Directory.Delete(decompressPath, true);
                            }
                            // CompressFolder re-locks its destination in its finally block; an
                            // exported archive is not kept open, so that lock is released here.
                            xLockManger.UnlockFile(filePath);
                        }
                        else
                        {
                            errorCode = (int)ErrorType.GenericSaveError;
                        }
                    }
                    if (errorCode != (int)ErrorType.Ok)
                    {
                        SetStatusBarText("Failed.", 0);
                        return 1;
                    }
                    SetStatusBarText("Ready", 0);
                    return 0;
                }
                catch (System.IO.DirectoryNotFoundException directoryNotFoundException)
                {
                    exception = directoryNotFoundException;
                    errorCode = (int)ErrorType.GenericOpenError;
                }
                catch (System.IO.EndOfStreamException endOfStreamException)
                {
                    exception = endOfStreamException;
                    errorCode = (int)ErrorType.FileFormatInvalid;
                }
                catch (System.IO.FileNotFoundException fileNotFoundException)
                {
                    exception = fileNotFoundException;
                    errorCode = (int)ErrorType.FileNotFound;
                }
                catch (System.IO.FileLoadException fileLoadException)
                {
                    exception = fileLoadException;
                    errorCode = (int)ErrorType.GenericSaveError;
                }
                catch (System.IO.PathTooLongException pathTooLongException)
                {
                    exception = pathTooLongException;
                    errorCode = (int)ErrorType.InvalidPath;
                }
                catch (System.IO.IOException ioException)
                {
                    exception = ioException;
                    errorCode = (int)ErrorType.IOException;
                }
            }
            finally
            {
                // Runs on success and on failure, so the wait cursor is always restored.
                Application.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }

            //To revert to unsaved modifications
            traverseTree(projectNavigator.tvwNavigator.Nodes[0], true);
            // Only exceptions caught by the catches above reach this point, so exception has been
            // assigned.
            Log(exception.StackTrace, LogLevel.CORE_LOG_LEVEL);
            if (errorCode == (int)ErrorType.IOException)
            {
                MessageBox.Show(string.Format("Temporary files location is full. Please select different location from Tools->Option->General"), "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            SetStatusBarText("Failed.", 0);
            return 1;
        }

        public int SaveProject(string filePath, string projectName)
        {
            // Saves the whole project into the current Xutility.DecompressFolder; SaveChanges
            // points that folder at a fresh temp path before calling this.
            return Save(filePath, Xutility.DecompressFolder, true, null, projectName);
        }

        private bool IsLocked(string filePath)
        {
            // Probes writability by opening the file for writing and closing it at once; a missing
            // file counts as unlocked. It records the answer in readOnlyMode as a side effect.
            // This local AppLocker is separate from the session lock field of the same name.
            FileStream AppLocker = null;
            try
            {
                if (File.Exists(filePath))
                {
                    AppLocker = new FileStream(filePath, FileMode.Open, FileAccess.Write);
                    AppLocker.Close();
                    AppLocker = null;
                }
                readOnlyMode = false;
                return false;
            }
            catch (Exception)
            {
                readOnlyMode = true;
                return true;
            }
        }

        private void AddMap(XmlWriter xmlWriter, string attName, string elmName)
        {
            // Writes one <map key="attName">elmName</map> element, the layout OpenProject's plot
            // reader turns back into a key and value pair.
            xmlWriter.WriteStartElement("map");
            xmlWriter.WriteStartAttribute("key");
            xmlWriter.WriteValue(attName);
            xmlWriter.WriteEndAttribute();
            xmlWriter.WriteValue(elmName);
            xmlWriter.WriteEndElement();
        }

        private void CompressFolder(string source, string destination)
        {
            // Zips the source folder first into Temp.unsx in the session temp folder, then
            // replaces the destination with it, so an existing archive is deleted only after a
            // complete zip exists. The destination's lock is released before writing and taken
            // again in finally, whether or not the operation succeeds.
            string tempFolder = GetTempFolder();
            tempFolder = Path.Combine(tempFolder, "Temp.unsx");
            //unlock the file before overwriting
            xLockManger.UnlockFile(destination);

            try
            {
                C1ZipFile zipFile = new C1ZipFile(tempFolder, true);
                // A non-empty password is recorded as the archive comment "HasPassword";
                // DecompressFolder reads that comment to decide whether to ask for a password.
                if (password.CompareTo(string.Empty) != 0)
                {
                    zipFile.Comment = "HasPassword";
                }
                else
                {
                    zipFile.Comment = string.Empty;
                }
                zipFile.Password = password;
                // Adds every file under the source folder, subfolders included.
                zipFile.Entries.AddFolder(source, "*.*", true);
                zipFile.Close();
                if (System.IO.File.Exists(destination))
                {
                    File.Delete(destination);
                }
                File.Move(tempFolder, destination);
            }
            catch (Exception ex)
            {
                // Every failure is logged and rethrown as IOException with the original exception
                // as its inner exception, so callers need to catch only that type.
                Log("Compression failed. ", LogLevel.CRITICAL_LOG_LEVEL);
                throw new IOException("Compression failed.", ex);
            }
            finally
            {
                xLockManger.AddFileToLock(destination);
            }
        }

        private bool ChangePassword(string passwd)
        {
            // Re-encrypts the saved archive under a new password: it extracts it with the current
            // password into "~temp_<project name>" beside the archive, switches the password and
            // recompresses over the archive. It returns false, changing nothing, when the project
            // has no archive yet; the caller then only stores the password for the first save.
            if (currentSaveFile != null && currentSaveFile != string.Empty)
            {
                // Release the lock before overwriting it
                xLockManger.UnlockFile(currentSaveFile);

                string decompressTempName = Path.GetDirectoryName(currentSaveFile);
                decompressTempName = Path.Combine(decompressTempName, "~temp_" + project.GetName());
                DecompressFolder(currentSaveFile, decompressTempName);
                string oldPassword = password;
                password = passwd;
                try
                {
                    // If recompression fails, the old password is restored so the field still
                    // matches the archive on disk.
                    CompressFolder(decompressTempName, currentSaveFile);
                }
                catch (IOException)
                {
                    password = oldPassword;
                    System.Windows.Forms.MessageBox.Show("Unable to save the project", "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                ToolStripItem[] protectMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuProtect");
                // The menu text then reflects the new state: an empty password shows the protect
                // label, otherwise "Un" + that label.
                if (password.CompareTo(string.Empty) == 0)
                {
                    protectMenu[0].Text = protectName;
                }
                else
                {
                    protectMenu[0].Text = "Un" + protectName;
                }
                xLockManger.AddFileToLock(currentSaveFile);
                if (Xutility.IsValidPath(decompressTempName))
                    Directory.Delete(decompressTempName, true);
                return true;
            }
            return false;
        }

        private int DecompressFolder(string source, string destination)
        {
            // Extracts an archive into destination and returns 0 for an archive without password,
            // 1 for a protected archive that opened, 2 when the password prompt is cancelled or an
            // IOException occurs, and 3 for other failures. It reads from a copy named Temp.unsx
            // in the session temp folder, so the original archive is only read and can stay
            // locked.
            string tempFolder = GetTempFolder();

            bool hasErrror = false;
            string errorMessage = string.Empty;
            int ret = 0;

            tempFolder = Path.Combine(tempFolder, "Temp.unsx");

            try
            {
                File.Copy(source, tempFolder, true);
                C1ZipFile zipFile = new C1ZipFile();
                zipFile.Open(tempFolder);
                // Any previous contents of the destination are deleted first so stale files from
                // an earlier extraction cannot mix with this one.
                if (Directory.Exists(destination))
                {
                    // Invalid path will cause a serious error
                    if (Xutility.IsValidPath(destination))
                        Directory.Delete(destination, true);
                }
                if (zipFile.Comment.CompareTo("HasPassword") == 0)
                {
                    ret = 1;
                    // A protected archive is opened with the stored password if there is one;
                    // otherwise the user is asked. Cancelling the prompt closes the zip, deletes
                    // the copy and returns 2.
                    if (password.CompareTo(string.Empty) != 0)
                    {
                        zipFile.Password = password;
                    }
                    else
                    {
                        frmPasswordProtection passwdDlg = new frmPasswordProtection();
                        passwdDlg.PasswordLebel = "Enter password for the protected file:";
                        if (passwdDlg.ShowDialog() == DialogResult.OK)
                        {
                            password = passwdDlg.Password;
                            zipFile.Password = password;
                        }
                        else
                        {
                            zipFile.Close();
                            File.Delete(tempFolder);
                            return 2;
                        }
                    }
                }
                try
                {
                    zipFile.Entries.ExtractFolder(destination);                    
                }
                catch (ZipFileException zipEx)
                {
                    // A failed extraction of a protected archive is treated as a wrong password:
                    // the stored password is cleared and the method calls itself, which asks
                    // again. This repeats until the password works or the user cancels.
                    if (zipFile.Comment.CompareTo("HasPassword") == 0)
                    {
                        password = string.Empty;
                        zipFile.Close();
                        return DecompressFolder(source, destination);
                    }
                    else
                    {
                        errorMessage = zipEx.StackTrace;
                        hasErrror = true;
                        return 3;
                    }                    
                }
                finally
                {
                    // The temporary copy is deleted after every extraction attempt, whether it
                    // succeeded or failed.
                    File.Delete(tempFolder);
                }
                hasErrror = false;
                return ret;
            }       
            catch (System.IO.DirectoryNotFoundException directoryNotFoundException)
            {
                errorMessage = directoryNotFoundException.StackTrace;
                hasErrror = true;
                return 3;
            }
            catch (System.IO.EndOfStreamException endOfStreamException)
            {
                errorMessage = endOfStreamException.StackTrace;
                hasErrror = true;
                return 3;
            }
            catch (System.IO.FileNotFoundException fileNotFoundException)
            {
                errorMessage = fileNotFoundException.StackTrace;
                hasErrror = true;
                return 3;
            }
            catch (System.IO.FileLoadException fileLoadException)
            {
                errorMessage = fileLoadException.StackTrace;
                hasErrror = true;
                return 3;
            }
            catch (System.IO.PathTooLongException pathTooLongException)
            {
                errorMessage = pathTooLongException.StackTrace;
                hasErrror = true;
                return 3;
            }
            catch (System.IO.IOException ioException)
            {
                // If creating the tmp folder causes problem, shows message immediately instead of "OpenFaild"
                MessageBox.Show(string.Format("Temporary files location is full. Please select different location from Tools->Option->General"), "Open Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // An IOException here usually comes from the temp location, so a message is shown
                // immediately and 2 is returned, the code OpenProject treats as an error needing
                // no further message.
                errorMessage = ioException.StackTrace;
                hasErrror = true;
                return 2;
            }
            catch (Exception ex)
            {
                hasErrror = true;
                errorMessage = ex.StackTrace;
                return 3;
            }
            finally
            {
                // The log entry is written only when a failure was recorded.
                if (hasErrror) Log(String.Format("De-compression failed. {0}{1}", Environment.NewLine, errorMessage), LogLevel.CRITICAL_LOG_LEVEL);
            }
        }

        internal void CreateTempFolder()
        {
            // Creates this session's temp folder. The base path comes from the "temppath" setting,
            // defaulting to the system temp path; the work happens in its GenX subfolder, with
            // C:\temp\GenX as the fallback when that folder cannot be created. It must run before
            // any open or save and before OnApplicationLoad creates Lock.tmp, because
            // GetTempFolder and GetTempFile build on Xutility.TempfolderPath.
            string tempFolder = config.GetValue("temppath");

            if (tempFolder == null || tempFolder.CompareTo(string.Empty) == 0)
            {
                tempFolder = Path.GetTempPath();
                config.SetValue("temppath", tempFolder);
            }
            try
            {
                tempFolder = Path.Combine(tempFolder, "GenX");
                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }
            }
            catch
            {
                // In case, application doens't have right permission to write in temp folder.
                // Need to change to local.
                config.SetValue("temppath", "C:\\temp");
                tempFolder = @"C:\temp\GenX";
                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }
            }

            // We should clean before create new folder each time
            string[] folders = Directory.GetDirectories(tempFolder);
            // Removes leftover session folders from earlier runs. A running instance keeps its
            // Lock.tmp open exclusively, so a folder whose Lock.tmp can be deleted, or which has
            // none, belongs to no live instance and is deleted; a folder whose lock file cannot be
            // deleted is skipped.
            if (folders != null && folders.Length > 0)
            {
                for (int i = 0; i < folders.Length; i++)
                {
                    if (Directory.Exists(folders[i]))
                    {
                        // If file readable and file is not used by other instance of the application.
                        bool isLocked = true;
                        if (File.Exists(Path.Combine(folders[i], "Lock.tmp")))
                        {
                            try
                            {
                                File.Delete(Path.Combine(folders[i], "Lock.tmp"));
                                isLocked = false;
                            }
                            catch
                            {
                                // If file is locked by other, then the old tmp file will not be deleted.
                                isLocked = true;
                            }
                        }
                        else
                        {
                            isLocked = false;
                        }                                                                                               
                        
                        if (isLocked == false)
                        {
                            // Folders that cannot be deleted, for example because another program
                            // holds one of their files, are left for a later start.
                            try
                            {
                                //If this directory/file has been locked by other applications, skip it.
                                if (Xutility.IsValidPath(folders[i]))
                                    Directory.Delete(folders[i], true);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // Create a temporary directory based on current time
           long tk=  System.DateTime.Now.Ticks;
            // The new session folder is named after the current DateTime.Now.Ticks value.
            tempFolder = Path.Combine(tempFolder, tk.ToString());

            //this is to be sure directory exists to make save work correctly.
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }
            // Later temp paths are built from this value.
            Xutility.TempfolderPath = tempFolder;
        }

        public int OpenProject(string fileName)
        {
            // Opens an archive and rebuilds the project from it. It returns 0 on success, when the
            // user cancels closing the current project, or when the file is already the current
            // one; 1 when the file is missing; 2 when extraction, the version check or the type
            // check fails or an exception occurs; and 9 when the project opened but some plots,
            // models or tabs could not be restored.
            try
            {
                // Used to prevent cursor changing to wait cursor after calling OpenFileDialog
                this.UseWaitCursor = true;
                Application.DoEvents();

                // The current project is closed first, which may ask to save it. Cancel abandons
                // the open without changing anything.
                if (CloseThis() == DialogResult.Cancel)
                {
                    return 0;
                }

                SetStatusBarText("Please wait, Project is opening", 0);
                this.Refresh();

                // Each open extracts into a new uniquely named folder under the session temp
                // folder.
                string newPath = GetTempFile(Path.GetFileNameWithoutExtension(fileName));

                // All previous locks are released before the new archive is read.
                this.xLockManger.UnlockAll();

                if (!File.Exists(fileName))
                {
                    MessageBox.Show(string.Format("File {0} not found", fileName));
                    return 1;
                }

                // When the project is already opened, do not let the user open it again.
                if (currentSaveFile == fileName)
                {
                    MessageBox.Show(string.Format("File {0} and {1} are equal", currentSaveFile, fileName));
                    return 0;
                }

                //Delete the previous temporary folder if file name is not the same.            
                if (File.Exists(currentSaveFile))
                {
                    if (currentSaveFile != fileName)
                    {
                        if (Directory.Exists(newPath))
                        {
                            if (Xutility.IsValidPath(newPath))
                                Directory.Delete(newPath, true);
                        }
                    }
                }

                //Dump it to a temporary directory
                int decompressReturn = DecompressFolder(fileName, newPath);

                // The menu label follows the archive's protection: an unprotected archive shows
                // the protect label and a protected one shows "Un" + that label. The two failure
                // results return 2; the cancelled or I/O case has already shown its own message or
                // none.
                if (decompressReturn == (int)Xutility.DecompressFolderRet.noPassword)
                {
                    ToolStripItem[] protectMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuProtect");
                    protectMenu[0].Text = protectName;
                }
                else if (decompressReturn == (int)Xutility.DecompressFolderRet.hasPassword)
                {
                    ToolStripItem[] protectMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuProtect");
                    protectMenu[0].Text = "Un" + protectName;
                }
                else if (decompressReturn == (int)Xutility.DecompressFolderRet.error)
                {
                    return 2;
                }
                else if (decompressReturn == (int)Xutility.DecompressFolderRet.others)
                {
                    MessageBox.Show("This is not valid file or file may be corrupted", "Open Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return 2;
                }

                // Checks the version of the opening file.
                bool bVersionMatch = false;
                // A separate reader checks Project.xml before anything is loaded. The root
                // element's XMLVer attribute must equal Xutility.XMLVersion exactly, and the first
                // "project" descendant's type must parse to UXB. The reader is closed on every
                // path before the main read starts.
                XmlTextReader tmpProjectReader = new XmlTextReader(Path.Combine(newPath, "Project.xml"));
                tmpProjectReader.XmlResolver = null;
                tmpProjectReader.MoveToContent();
                if (tmpProjectReader.MoveToAttribute("XMLVer") == true)
                {
                    if (Xutility.XMLVersion.CompareTo(tmpProjectReader.Value) == 0)
                    {
                        bVersionMatch = true;
                    }
                }
                if (bVersionMatch == false)
                {
                    MessageBox.Show("The project you are trying to open is not compatible with this version", "Open Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tmpProjectReader.Close();
                    tmpProjectReader = null;
                    return 2;
                }

                bool bFileTypeMatch = false;
                tmpProjectReader.MoveToElement();
                // Enum.Parse throws on an unknown type name; that exception reaches the outer try,
                // whose finally only restores the cursor and status text.
                if (tmpProjectReader.ReadToDescendant("project") && tmpProjectReader.MoveToAttribute("type"))
                {
                    if ((Xutility.FileType)Enum.Parse(typeof(Xutility.FileType), tmpProjectReader.Value) == Xutility.FileType.UXB)
                    {
                        bFileTypeMatch = true;
                    }
                }

                if (bFileTypeMatch == false)
                {
                    MessageBox.Show("This is not valid file or file may be corrupted", "Open Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tmpProjectReader.Close();
                    tmpProjectReader = null;
                    return 2;
                }
                tmpProjectReader.Close();
                tmpProjectReader = null;

                // The extracted folder is locked at once. The archive itself is locked only when
                // it is writable; a read-only archive leaves readOnlyMode set, and the title then
                // says "(Read-only)".
                xLockManger.AddFolderToLock(newPath);
                //add this one into lock file list
                //when user opens a file becomes locked by this one, compress fail.
                if (!IsLocked(fileName))
                    this.xLockManger.AddFileToLock(fileName);
                // From here the project counts as open: the shared folder and the current path
                // point at this archive before any content is read.
                Xutility.DecompressFolder = newPath;
                currentSaveFile = fileName;

                // Read project.xml first to get project name    
                project = new Project();
                string severityError = string.Empty;

                TreeNode projNode = null;

                // The project's audit log inside the folder is loaded so new entries extend it.
                try
                {
                    // Log the project opening event
                    ActionLogger.Open(Path.Combine(Xutility.DecompressFolder, "log.xml"));
                }
                catch
                {
                    MessageBox.Show("Other reason 2");
                }

                try
                {
                    Audit("project opened");
                    // Set to "true" before reading so results added during loading use the
                    // multi-model plot question in AddResult; a "modelcount" attribute of 1 or
                    // less switches it back to "false".
                    config.SetValue("showcustommessage", "true");

                    // The main reader makes a single forward pass over Project.xml, handling
                    // "project", "metadata", "data", "Plots" and "model" elements as it meets
                    // them, so plots can refer only to matrices loaded earlier in the file.
                    XmlTextReader xProjectReader = new XmlTextReader((Stream)xLockManger.GetStream(Path.Combine(newPath, "Project.xml")));
                    xProjectReader.XmlResolver = null;

                    //Clears the current navigator
                    CloseAllNodes();
                    // The tree and tabs are cleared before the file's content is added.
                    tabWorkspace.tabControl.TabPages.Clear();


                    xProjectReader.MoveToContent();

                    Xutility.HasLoadOld = false;
                    ToolStripItem[] spectra = dynaMenuStrip.GetMenuItemFromName("mnuEdit");

                    if (spectra != null && spectra[0] != null)
                    {
                        spectra[0].Visible = true;
                    }

                    while (xProjectReader.Read ())
                    {
                        if (xProjectReader.NodeType == XmlNodeType.Element)
                        {
                            //XmlNodeType is declared as an Element
                            if (xProjectReader.Name == "project" && xProjectReader.HasAttributes == true)
                            {
                                // The project's first attribute is taken as its name, so that
                                // attribute must come first in the element.
                                xProjectReader.MoveToFirstAttribute();
                                project.SetName(xProjectReader.Value);
                                projNode = projectNavigator.AddNode(project, false);
                                //Set the titlebar                    
                                if (readOnlyMode)
                                {
                                    this.Text = xProjectReader.Value + " - " + "The Unscrambler X" + " (Read-only)";
                                }
                                else
                                {
                                    this.Text = xProjectReader.Value + " - " + "The Unscrambler X";
                                }

                                //Determine if its a project from an ealier version.
                                if (xProjectReader.MoveToAttribute("modelcount"))
                                {
                                    // A project with more than one model keeps the multi-model
                                    // question enabled; otherwise AddResult uses the plain Yes/No
                                    // question.
                                    int mCount = Convert.ToInt32(xProjectReader.Value);
                                    if (mCount > 1)
                                    {
                                        config.SetValue("showcustommessage", "true");
                                    }
                                    else
                                    {
                                        config.SetValue("showcustommessage", "false");
                                    }
                                }

                                if (xProjectReader.MoveToAttribute("type"))
                                {
                                    Xutility.ProjectType = (Xutility.FileType)Enum.Parse(typeof(Xutility.FileType), xProjectReader.Value);
                                }
                                // A file with no "datatype" attribute is treated as FLOAT data.
                                if (xProjectReader.MoveToAttribute("datatype"))
                                {
                                    Xutility.DataType = Convert.ToInt32(xProjectReader.Value);
                                }
                                else
                                {
                                    Xutility.DataType = Convert.ToInt32(DataType.FLOAT);
                                }
                            }
                            else if (xProjectReader.Name == "metadata" && xProjectReader.HasAttributes == true)
                            {
                                // Every attribute of a metadata element is copied onto the project
                                // as a name and value pair.
                                xProjectReader.MoveToFirstAttribute();
                                string name = xProjectReader.Name;
                                string val = xProjectReader.Value;
                                project.SetMetadata(name, val);
                                while (xProjectReader.MoveToNextAttribute() == true)
                                {
                                    name = xProjectReader.Name;
                                    val = xProjectReader.Value;
                                    project.SetMetadata(name, val);
                                }
                            }
                            else if (xProjectReader.Name == "data" && xProjectReader.HasAttributes == true)
                            {
                                // A "target" attribute names a matrix XML file relative to the
                                // folder; backslashes are replaced with the platform separator.
                                // The first "matrix" element becomes a Matrix wrapped in a new
                                // result, added without activating its node. The reader is closed
                                // right after that element, so later matrix elements in the same
                                // file are not read.
                                while (xProjectReader.MoveToNextAttribute() == true)
                                {
                                    //Open the matrix xml file and move on
                                    if (xProjectReader.Name == "target")
                                    {
                                        string filePath = Path.Combine(newPath, xProjectReader.Value.Replace('\\', Path.DirectorySeparatorChar));
                                        XmlTextReader xReader;

                                        try
                                        {
                                            xReader = new XmlTextReader((Stream)xLockManger.GetStream(filePath));
                                            xReader.XmlResolver = null;
                                            while (xReader.Read())
                                            {
                                                if (xReader.NodeType == XmlNodeType.Element && xReader.Name == "matrix")
                                                {
                                                    string name = string.Empty;
                                                    while (xReader.MoveToNextAttribute() == true)
                                                    {
                                                        //Only the first attribute is checked for the name
                                                        if (string.Compare(xReader.Name, "name") == 0)
                                                        {
                                                            name = xReader.Value;
                                                        }
                                                        break;
                                                    }
                                                    xReader.MoveToElement();

                                                    IMatrix matrix = new Matrix(xReader, null, null, null);
                                                    xReader.Close();

                                                    Node nColumn = new Node(matrix);
                                                    IResult result = new Result();
                                                    result.AddRootNode(nColumn);
                                                    AddResult(result, false);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A matrix file that fails to load is logged and
                                            // skipped, and the rest of the project still opens.
                                            Log(ex.StackTrace, LogLevel.CORE_LOG_LEVEL);
                                        }
                                    }
                                }
                            }
                            else if (xProjectReader.Name == "Plots" && xProjectReader.HasAttributes == true)
                            {
                                // A plot element carries the viewer plugin's name, the matrix
                                // node's name, an index and a tree path. If the plugin has a
                                // public SetOverLay method, it is called with true through
                                // reflection. The matrix is found by searching the whole tree for
                                // a node with that name, so it must already have been loaded.
                                try
                                {
                                    IMatrixViewer plot = null;
                                    IMatrix matrix = null;
                                    string fullPath = string.Empty;
                                    int index = 0;
                                    while (xProjectReader.MoveToNextAttribute() == true)
                                    {
                                        if (xProjectReader.Name == "name")
                                        {
                                            plot = (IMatrixViewer)pluginManager.GetPluginByName(xProjectReader.Value);
                                            MethodInfo method = plot.GetType().GetMethod("SetOverLay");
                                            object[] param = new object[] { true };
                                            if (method != null)
                                            {
                                                method.Invoke(plot, param);
                                            }
                                        }
                                        else if (xProjectReader.Name == "matrix")
                                        {
                                            TreeNode[] tarray = projectNavigator.tvwNavigator.Nodes[0].Nodes.Find(xProjectReader.Value, true);
                                            if (tarray != null && tarray.Length > 0)
                                            {
                                                TabNodeAssociation tNode = tarray[0].Tag as TabNodeAssociation;
                                                matrix = tNode.Item as IMatrix;
                                            }
                                        }
                                        else if (xProjectReader.Name == "Index")
                                        {
                                            index = Convert.ToInt32(xProjectReader.Value);
                                        }
                                        else if (xProjectReader.Name == "FullPath")
                                        {
                                            fullPath = xProjectReader.Value;
                                        }
                                    }

                                    // The <map> children become the plot's parameter dictionary.
                                    // Reading stops at the end of the Plots element or of a
                                    // metadata element.
                                    Dictionary<string, string> para = new Dictionary<string, string>();
                                    while (xProjectReader.Read())
                                    {
                                        if ((xProjectReader.NodeType == XmlNodeType.EndElement && xProjectReader.Name == "Plots") ||
                                         (xProjectReader.NodeType == XmlNodeType.EndElement && xProjectReader.Name == "metadata"))
                                        {
                                            break;
                                        }
                                        else if (xProjectReader.NodeType == XmlNodeType.Element && xProjectReader.Name == "map")
                                        {
                                            xProjectReader.MoveToFirstAttribute();
                                            para.Add(xProjectReader.Value, xProjectReader.ReadString());
                                        }
                                    }
                                    plot.SetMatrix(matrix, para);
                                    projectNavigator.AddPlotNode(plot, index, fullPath);
                                }
                                catch (Exception ex)
                                {
                                    // A plot that fails to load is logged and sets severityError;
                                    // loading continues and the method returns 9 at the end.
                                    Log(ex.StackTrace, LogLevel.CORE_LOG_LEVEL);
                                    severityError = "Unable to open some plots";
                                }
                            }
                            else if (xProjectReader.Name == "model" && xProjectReader.HasAttributes == true)
                            {
                                try
                                {
                                    // Each "target" attribute names a saved model that Result
                                    // reads from its path inside the folder.
                                    while (xProjectReader.MoveToNextAttribute() == true)
                                    {
                                        if (xProjectReader.Name == "target")
                                        {
                                            string filePath = Path.Combine(newPath, xProjectReader.Value);
                                            IResult result = new Result(filePath);
                                            AddResult(result, false);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log(ex.StackTrace, LogLevel.CORE_LOG_LEVEL);
                                    severityError = "Unable to open some models";
                                }
                            }                  
                        }
                    }
                    // Read workspace.xml

                    bool isNodeSelected = false;
                    // workspace.xml is optional. Its "Tabs" entries select the tree node at the
                    // stored path, and its "Active" entry sets the current tab by index. If
                    // nothing was selected, the project root is selected.
                    if (File.Exists(Path.Combine(newPath, "workspace.xml")))
                    {
                        XmlTextReader xWorkReader = new XmlTextReader((Stream)xLockManger.GetStream(Path.Combine(newPath, "workspace.xml")));
                        xWorkReader.XmlResolver = null;
                        while (xWorkReader.Read())
                        {
                            if (xWorkReader.Name == "Workspace" && !xWorkReader.HasAttributes)
                            {
                                try
                                {
                                    while (xWorkReader.Read())
                                    {
                                        if (xWorkReader.NodeType == XmlNodeType.EndElement && xWorkReader.Name == "Workspace")
                                        {
                                            break;
                                        }
                                        else if (xWorkReader.NodeType == XmlNodeType.Element && xWorkReader.Name == "Tabs")
                                        {
                                            xWorkReader.MoveToNextAttribute();
                                            string nPath = xWorkReader.Value;
                                            TreeNode nNode = projectNavigator.GetNode(nPath);
                                            projectNavigator.tvwNavigator.SelectedNode = nNode;
                                            isNodeSelected = true;
                                        }
                                        else if (xWorkReader.NodeType == XmlNodeType.Element && xWorkReader.Name == "Active")
                                        {
                                            tabWorkspace.SetCurrentTab(Convert.ToInt32(xWorkReader.ReadString()));
                                            isNodeSelected = true;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log(ex.StackTrace, LogLevel.CORE_LOG_LEVEL);
                                    severityError = "Unable to open some tabs";
                                }
                            }
                        }
                    }

                    if (isNodeSelected == false)
                    {
                        projectNavigator.tvwNavigator.SelectedNode = projectNavigator.tvwNavigator.Nodes[0];
                    }
                    // Loading may have marked nodes as changed; clearing the flags here means the
                    // project is treated as unmodified until the user edits it.
                    traverseTree(projectNavigator.tvwNavigator.Nodes[0], false);
                    xProjectReader.Close();

                    if (projNode != null)
                        projNode.Expand();
                    // A partly restored project is reported, returns 9 and is not remembered as
                    // the file to reopen, so the next start does not load it automatically.
                    if (string.Compare(severityError, string.Empty) != 0)
                    {
                        MessageBox.Show(severityError, "Open Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        config.SetLastOpenFile(string.Empty);
                        return 9;
                    }
                    //The project is opened, so set this one as the opened proj.
                    config.SetLastOpenFile(currentSaveFile);
                }
                catch (Exception ex)
                {
                    // A failure after the open started clears currentSaveFile and the shared
                    // folder, so a later Save goes to SaveAs instead of overwriting the archive
                    // that failed to load.
                    Log(ex.StackTrace, LogLevel.CORE_LOG_LEVEL);
                    System.Windows.Forms.MessageBox.Show("Unable to open document", "Open Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    currentSaveFile = string.Empty;
                    Xutility.DecompressFolder = string.Empty;
                    Audit("open fail");
                    return 2;
                }
                finally
                {
                    // Both plot-question settings are reset so results added after opening get the
                    // ordinary Yes/No question.
                    config.SetValue("showcustommessage", "false");
                    config.SetValue("showallstatus", "");
                }
            }
            finally
            {
                // Runs on every return path, including the early ones.
                this.UseWaitCursor = false;
                SetStatusBarText("Ready", 0);
            }
            return 0;
        }
 
        public ELROTIA.Interfaces.IToolBarContainer GetToolBarContainer()
        {
            // No toolbar container is exposed.
            return null;
        }

        public void AddToolbar(List<ToolStrip> toolstrip)
        {
            // Replaces all plugin toolbars with the given list. The list is reversed in place, so
            // the caller's list changes too, and tsItems refers to that same list; context-menu
            // item i + 1 is created for tsItems[i], which keeps the pair aligned for
            // CheckContextMenuStatus.
            tsContainer.SuspendLayout();
            tsItems = toolstrip;
            tsContainer.TopToolStripPanel.Controls.Clear();
            CreateContextMenuStrip();
            // Reverse order to handle indentation between toolbars
            toolstrip.Reverse();  
            // Each toolbar gets the right-click handler and a context-menu entry, checked because
            // the toolbar starts visible. The standard toolbar is added last, and
            // RestoreToolStripLocations then lays the row out.
            for (int i = 0; i < toolstrip.Count; i++)
            {                
                toolstrip[i].MouseClick += new MouseEventHandler(Toobar_MouseClick);
                toolstrip[i].Dock = DockStyle.Left;
                tsContainer.TopToolStripPanel.Controls.Add(toolstrip[i]);   
                cMenustrp.Items.Add(new ToolStripMenuItem(toolstrip[i].Text, null, OnToolbarMenu_Click));
                ((ToolStripMenuItem)cMenustrp.Items[i + 1]).Checked = true;
            }
            tsContainer.TopToolStripPanel.Controls.Add(strpStandard);
            RestoreToolStripLocations();
            tsContainer.ResumeLayout(false);
        }

        public void RestoreDefaultToolbars()
        {            
            //If we have more than one toolstrip
            if(tsContainer.TopToolStripPanel.Controls.Count > 1)
            {
                // Only the standard toolbar remains on the top panel; nothing is removed if it is
                // already the only control there.
                tsContainer.SuspendLayout();
                tsContainer.TopToolStripPanel.SuspendLayout();                                            
                tsContainer.TopToolStripPanel.Controls.Clear();
                tsContainer.TopToolStripPanel.Controls.Add(strpStandard);                                    
                tsContainer.TopToolStripPanel.ResumeLayout();                
                tsContainer.ResumeLayout();
            }

            //Clear tsItems
            if (tsItems != null)
            {
                // Clearing tsItems also empties any list a caller passed to AddToolbar, because
                // the field refers to that list.
                tsItems.Clear();
            }
            //Recreate menu
            CreateContextMenuStrip();
        }

        public void AddToolbar(ToolStrip strp)
        {
            // Shows one plugin toolbar next to the standard toolbar and replaces whatever plugin
            // toolbars were shown before; null restores the defaults.
            if (strp != null)
            {
                if (tsItems == null)
                {
                    tsItems = new List<ToolStrip>();
                }
                tsItems.Clear();
                tsItems.Add(strp);

                tsContainer.SuspendLayout();
                tsContainer.TopToolStripPanel.Controls.Clear();
                CreateContextMenuStrip();
                tsContainer.TopToolStripPanel.Controls.Add(strp);
                tsContainer.TopToolStripPanel.Controls.Add(strpStandard);
                RestoreToolStripLocations();
                tsContainer.ResumeLayout(false);     

                // The new entry becomes item 1, after the "Standard" entry that
                // CreateContextMenuStrip recreated.
                cMenustrp.Items.Add(new ToolStripMenuItem(strp.Text, null, OnToolbarMenu_Click));
                ((ToolStripMenuItem)cMenustrp.Items[1]).Checked = true;
            }
            else
            {
                RestoreDefaultToolbars();
            }
        }

        private void RestoreToolStripLocations()
        {
            // Places toolbars left to right, starting from the last control added, which is the
            // standard toolbar. When the panel moves a strip away from the requested point, the
            // next strip continues from where that one landed. Example: standard strip 120 px wide
            // and a plugin strip 200 px wide give x = 0 and x = 120. Because AddToolbar reversed
            // its list, plugin strips appear in their original order.
            tsContainer.TopToolStripPanel.SuspendLayout();
            Point p = Point.Empty;
            int count = tsContainer.TopToolStripPanel.Controls.Count;
            for(int i = count - 1; i >=0; i--)    
            {
                Control c = tsContainer.TopToolStripPanel.Controls[i];
                ToolStrip strp = c as ToolStrip;
                if (strp != null)
                {
                    strp.Location = p;
                    if (strp.Location != p)
                    {
                        p = strp.Location;
                    }
                    p.Offset(strp.Width, 0);
                }
            }
            tsContainer.TopToolStripPanel.ResumeLayout();
        }

        public void RemoveToolbar(List<ToolStrip> toolstrip)
        {
            // The argument is not used; all plugin toolbars are removed.
            RestoreDefaultToolbars();
        }

        public void RemoveToolbar(ToolStrip strp)
        {
            // Removes a single toolbar and rebuilds the context menu with only the "Standard"
            // entry; tsItems is not changed. Null restores the default toolbars.
            if (strp != null)
            {
                if (tsContainer.TopToolStripPanel.Contains(strp))
                {
                    tsContainer.TopToolStripPanel.Controls.Remove(strp);
                }
                CreateContextMenuStrip();
            }
            else
            {
                RestoreDefaultToolbars();
            }
        }

        //New print
        public void Print(System.Drawing.Image img1, System.Drawing.Image img2)
        {

            // The print dialog is shown only if it reports printing as available, and it is
            // disposed in either case.
            using (frmPrint dlgPrint = new frmPrint(this, img1, img2))
            {
                if (dlgPrint.isPrintAvailable)
                {
                    dlgPrint.ShowDialog();
                }
            }
        }

        public void Print(System.Drawing.Printing.PrintDocument document)
        {
             
            // For a prepared document the dialog opens only when a valid printer is found.
            using (frmPrint dlgPrint = new frmPrint(this, document))
            {
                if (dlgPrint.IsPrinterValid())
                {
                    dlgPrint.ShowDialog();
                }
            }
        }

        public string GetPath()
        {
            // Directory of the executable; menu.xml, pluginconfig.xml, Scripting.dll,
            // ReportMaker.dll and ActivationMain.exe are looked up in it.
            string mainFile = Application.ExecutablePath;
            FileInfo fi = new FileInfo(mainFile);

            string path = fi.DirectoryName;
            return path;
        }

        public KeyMessageFilter GetEscKeyFilter()
        {
            // Installs a new key filter on every call and blocks closing until
            // ReleaseEscKeyFilter. The field holds only the most recent filter, and that is the
            // one ReleaseEscKeyFilter removes.
            keyFilter = new KeyMessageFilter();
            Application.AddMessageFilter(keyFilter);
            canClose = false;
            return keyFilter;
        }       

        public void ReleaseEscKeyFilter()
        {
            if (keyFilter != null)
            {
                canClose = true;
                Application.RemoveMessageFilter(keyFilter);
            }
        }

        public bool IsValidFile(string info)
        {
            // Project archives are accepted by extension alone, compared without regard to case.
            // Other existing files are accepted if any input plugin's IsValid accepts them;
            // DoEvents between plugin checks keeps the window responsive. A missing file is never
            // valid.
            if (File.Exists(info))
            {
                FileInfo fi = new FileInfo(info);
                if (string.Compare(fi.Extension, ".unsx", true) == 0 ||
                    string.Compare(fi.Extension, ".unsb", true) == 0)
                {
                    return true;                    
                }
                IPlugin[] plugins = this.pluginManager.GetPluginByCategory("IInput");
                foreach (IInput plugin in plugins)
                {
                    Application.DoEvents();
                    Thread.Sleep(0);              
                    if (plugin.IsValid(info))
                        return true;
                }
            }
            return false;
        }

        public bool LoadFile(string info)
        {
            // Calls from other threads are re-invoked on the UI thread and return that call's
            // result.
            if (this.InvokeRequired)
            {
                LoadFileDelegate loadRG = new LoadFileDelegate(this.LoadFile);
                return (bool)this.Invoke(loadRG, new object[] { info }); 
            }
            
            FileInfo fi = new FileInfo(info);
            if (fi.Exists)
            {
                int ret = -1;
                // A project extension goes to OpenProject, and true is returned whatever
                // OpenProject reports.
                if (string.Compare(fi.Extension, ".unsx", true) == 0 || 
                    string.Compare(fi.Extension, ".unsb", true) == 0)
                {

                    ret = this.OpenProject(info);
                    return true;
                }

                // ret is still -1 here, so this test is always true and the plugin search always
                // runs for files that are not projects.
                if (ret != 0)
                {

                    IPlugin[] plugins = this.pluginManager.GetPluginByCategory("IInput");
                    foreach (IInput plugin in plugins)
                    {
                        Application.DoEvents();
                        Thread.Sleep(0);                        
                        if (plugin.IsValid(info))
                        {
                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            parameters.Add("filename", info);
                            parameters.Add("showdialog", "false");
                            if (IsPreview)
                            {
                                parameters.Add("preview", "true");
                            }
                            else
                            {
                                parameters.Add("preview", "false");
                            }
                            // The first plugin that accepts the file reads it without a dialog. A
                            // null result ends the search and returns false, and later plugins are
                            // not tried.
                            IResult result = plugin.ReadData(parameters);
                            if (result == null) break;
                            this.AddResult(result);
                            Audit("Drop " + info + " file");
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool LoadFile(string info, Dictionary<string, string> parameters)
        {          
            // The caller's dictionary is modified. Adding "filename" throws if the key is already
            // present, while "showdialog" is added only if missing. Unlike the single-argument
            // overload, this one does not switch to the UI thread and moves on to the next
            // accepting plugin when one returns null.
            if (File.Exists(info))
            {
                IPlugin[] plugins = this.pluginManager.GetPluginByCategory("IInput");
                foreach (IInput plugin in plugins)
                {
                    Application.DoEvents();
                    Thread.Sleep(0);                   
                    if (plugin.IsValid(info))
                    {
                        
                        parameters.Add("filename", info);

                        if (!parameters.ContainsKey("showdialog"))
                        {
                            parameters.Add("showdialog", "false");
                        }

                        IResult result = plugin.ReadData(parameters);
                        if (result != null)
                        {
                            this.AddResult(result);
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        public void AddWarning(string warning)
        {
            // Queues a warning for the next AddResult, which turns queued warnings into a matrix
            // under that result.
            warnings.Add(warning);
        }

        public void RefreshNode(TreeNode node)
        {
            // Walks the subtree depth first. Range nodes whose Range text is null or empty are
            // removed, and every remaining child's tab is refreshed.
            if (node == null)
            {
                return;
            }
            foreach (TreeNode child in node.Nodes)
            {
                TabNodeAssociation tn = (TabNodeAssociation)child.Tag;
                if (tn != null)
                {
                    //If null, remove it.
                    if (tn.Item is MatrixRangeAbstract)
                    {
                        MatrixRangeAbstract range = (MatrixRangeAbstract)tn.Item;
                        if (range.Range == null || range.Range == string.Empty)
                        {
                            RemoveNode(child);
                        }
                    }

                    RefreshNode(child);
                    tabWorkspace.Refresh(tn.Tab);
                }
            }
        }

        public void RefreshDataMatrix(IMatrix mat)
        {
            projectNavigator.RefreshMatrixNode(mat);
        }

        public void RefreshResult(IResult res)
        {
        }

        public bool AddMatrixRange(MatrixRangeAbstract range)
        {
            // Adds a row or column set node, selects it and starts renaming so the default name
            // can be typed over. It returns false when the range is null or the navigator did not
            // add a node.
            if (range != null)
            {
                TreeNode node = projectNavigator.AddNode(range, false);
                if (node != null)
                {
                    // Select the node and set it to editable mode, so default name can be changed.
                    projectNavigator.SelectNode(node);
                    projectNavigator.StartSeletedNodeRename();
                    return true;
                }
                return false;
            }
            return false;
        }
        public bool AddMatrixRange(MatrixRange range)
        {
            // Registers the range on its parent matrix by name and selection before its tree node
            // is added.
            range.ParentMatrix.CreateRange(range.Name, range.Ranges);

            if (range != null)
            {
                projectNavigator.AddNode(range, false);
                return true;
            }
            return false;
        }

        public MatrixRange AddMatrixRange(string rangeName, List<int>[] selection, IMatrix parentMatrix)
        {
            // The parent matrix creates the range from the selection; null means nothing was
            // created and no node is added.
            MatrixRange range = parentMatrix.CreateRange(rangeName, selection);

            if (range != null)
            {
                projectNavigator.AddNode(range, false);
                return range;
            }
            return null;
        }

        public void AddResult(IResult result)
        {
            // New results are activated in the tree by default.
            AddResult(result, true);
        }

        public void AddResult(IResult result, bool isActive)
        {
            // Adds a result to the project and the tree, creating a "New Project" first if the
            // tree is empty.
            if (projectNavigator.tvwNavigator.Nodes.Count == 0)
            {
                //Add this here, because naming convention is diff for Unsx file, when doing the save.
                AddNewProject("New Project");
            }

            // check if the result name is unique
            int index = 1;

            // A result without a name is called "Unknown Matrix".
            if (result.GetName() == string.Empty)
            {
                result.SetName("Unknown Matrix");
            }
            else if (char.IsLower(result.GetName().ToCharArray()[0]))
            {
                result.GetName().Remove(0, 1);
                char c = result.GetName().ToCharArray()[0];
                c = Char.ToUpper(c);
            }
            // Name clashes with existing tree nodes are resolved with a counter: if "PCA" and
            // "PCA(1)" exist, the new result becomes "PCA(2)".
            string name = result.GetName();
            string newName = name;
            while (!this.IsValidResultName(newName))
            {
                newName = string.Format(name + "({0})", index);
                index++;
            }
            result.SetName(newName);

            //the latest origin metadata is generated from Parser, 
            //So if the metadata is null (not generated by parser), it is user's data.
            if (result.GetMetadata("origin") == null)
            {                
                // Results without origin metadata, that is results not produced by a parser, get a
                // name and creation-time origin.
                result.SetMetadata("origin", "Name : " 
                    + result.GetName() + Environment.NewLine + "Created :" + DateTime.Now.ToString());
            }

            //Add version information if its not been set.
            if (result.GetMetadata("version") == null)
            {
                // A result that names its creator plugin receives that plugin's version when no
                // version is set.
                string creator = result.GetMetadata("creator");
                if (creator != null && creator.CompareTo(string.Empty) != 0)
                {
                    IPlugin plugin = this.pluginManager.GetPluginByName(creator);
                    string ver = plugin.GetVersion();
                    result.SetMetadata("version", ver);
                }
            }
            
            for (int i = 0; i < result.GetMatrixCount(); i++)
            {
                IMatrix mat = result.GetMatrix(i);
                if (mat != null)
                {
                    //Add datamatrix default floatgrid viewer and annotation
                    if (mat.GetMetadata("viewer") == null)
                    {
                        // Each matrix gets the defaults the viewers and info panel expect: the
                        // grideditor viewer, a placeholder annotation, and an origin giving name,
                        // size (for example "Size : 10 X 5") and creation time.
                        mat.SetMetadata("viewer", "grideditor");
                    }

                    if (mat.GetMetadata("annotation") == null)
                    {
                        mat.SetMetadata("annotation", "Add notes");
                    }

                    if (mat.GetMetadata("origin") == null)
                    {
                        mat.SetMetadata("origin", "Name : "
                            + mat.GetName() + Environment.NewLine
                            + "Size : " + mat.GetSize(0).ToString() + " X " + mat.GetSize(1).ToString() + Environment.NewLine
                            + "Created :" + DateTime.Now.ToString());
                    }
                    // Each dimension gets at least one header row or column.
                    for (int dim = 0; dim < mat.GetDimensionCount(); dim++)
                    {
                        if (mat.GetHeaderCount(dim) == 0)
                        {
                            mat.SetHeaderCount(dim, 1);
                        }
                    }
                }
            }
            
            if (warnings.Count > 0)
            {
                // Queued warnings become a "Warnings" child of this result's root, and the queue
                // is emptied so they are not attached twice.
                IMatrix warningsMatrix = GetWarningsMatrix();
                Node warningsNode = new Node(warningsMatrix);
                result.AddChildNode(result.GetRootNode(), warningsNode);
                warnings.Clear();
            }

            project.AddResult(result);
            // A collapsed navigator is expanded so the new node is visible, and the Navigator menu
            // item is checked to match.
            if (collapsibleSplitter.IsCollapsed == true)
            {
                collapsibleSplitter.Expand();

                ToolStripItem[] navMenu = dynaMenuStrip.GetMenuItemFromName("mnuNavigator");

                if (navMenu.Length == 1)
                {
                    ToolStripMenuItem menuItem = (ToolStripMenuItem)navMenu[0];
                    menuItem.CheckState = CheckState.Checked;
                }
            }
            // Decides whether this result's plots are shown. In multi-model mode (set while
            // opening a project with several models) "showallstatus" carries the user's earlier
            // answer: "true" shows all plots without asking, "false" hides all, and null or empty
            // asks with OK, All, No and No to All. In normal mode a plain Yes/No is asked. Only
            // results with "viewer" metadata and no "showplots" value are asked; a negative answer
            // stores "showplots" = "false".
            string showCustomMessage = config.GetValue("showcustommessage");
            if (showCustomMessage != null && showCustomMessage.CompareTo("true") == 0)
            {
                string showAllStatus = config.GetValue("showallstatus");
                if (showAllStatus == null || showAllStatus.CompareTo("true") != 0)
                {
                    if (showAllStatus != null && showAllStatus.CompareTo("false") == 0)
                    {

                        result.SetMetadata("showplots", "false");
                    }
                    else
                    {
                        if (result.GetMetadata("viewer") != null && result.GetMetadata("showplots") == null)
                        {
                            CMessageBoxOutput ret = CMessageBox.Show("Do you want to view the plots of model \"" + newName + "\" now?", "View Plots?");
                            if (ret == CMessageBoxOutput.OK)
                            {
                                config.SetValue("showallstatus", "");//We still show the message
                            }
                            else if (ret == CMessageBoxOutput.All)
                            {
                                config.SetValue("showallstatus", "true");
                            }
                            else if (ret == CMessageBoxOutput.No)
                            {
                                result.SetMetadata("showplots", "false");
                                config.SetValue("showallstatus", "");//We still show the message
                            }
                            else if (ret == CMessageBoxOutput.NoToAll)
                            {
                                config.SetValue("showallstatus", "false");
                                result.SetMetadata("showplots", "false");
                            }
                        }
                    }
                }
            }
            else
            {
                if (result.GetMetadata("viewer") != null && result.GetMetadata("showplots") == null)
                {
                    DialogResult ret = 0;
                    ret = MessageBox.Show("Do you want to view the plots of model \"" + newName + "\" now?", "View Plots?", MessageBoxButtons.YesNo);
                    if (ret == DialogResult.No)
                    {
                        result.SetMetadata("showplots", "false");
                    }
                }
            }
            // isActive is passed to the navigator together with the result's node.
            projectNavigator.AddNode(result, false, isActive);
        } 

        public Dictionary<string, string> GetConfiguration(string name)
        {
            Dictionary<string, string> configDic;
            // Calls from other threads are re-invoked on the UI thread; a failed Invoke returns
            // null instead of throwing.
            if (this.InvokeRequired)
            {
                try
                {
                    GetConfigurationDelegate configurationDlgt = new GetConfigurationDelegate(this.GetConfiguration);
                    configDic = (Dictionary<string, string>)this.Invoke(configurationDlgt, new object[] { name });
                }
                catch (Exception)
                {
                    configDic = null;
                }
            }
            else
            {
                return config.GetConfiguration(name);
            }
            return configDic;
        }

        public void SaveConfiguration(string Name, Dictionary<string, string> configDic)
        {
            // As in GetConfiguration, other threads are re-invoked on the UI thread, and a failed
            // Invoke is ignored.
            if (this.InvokeRequired)
            {
                try
                {
                    SaveConfigurationDelegate configurationDlgt = new SaveConfigurationDelegate(this.SaveConfiguration);
                    this.Invoke(configurationDlgt, new object[] { Name, configDic });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                config.SaveConfiguration(Name, configDic);
            }
        }

        public String GetLastSelectedPath()
        {
            return config.GetLastSelectedPath();
        }

        public void SetLastSelectedPath(String path)
        {
            config.SetLastSelectedPath(path);
        }

        public void AddOptionControl(Control c)
        {
            frmOpt.AddControl(c);
        }

        public string GetTempFile(string baseName)
        {
            // Returns a unique path inside the session temp folder: the base name followed by the
            // suffix Xutility.GetUniqueFileName produces for that folder. Nothing is created on
            // disk.
            string folder = GetTempFolder();
            return Path.Combine(folder,
                string.Format("{0}{1}", baseName, Xutility.GetUniqueFileName(folder)));
        }

        public string GetTempFolder()
        {
            // The session temp folder with a trailing separator. It depends on CreateTempFolder
            // having set Xutility.TempfolderPath.
            return string.Format("{0}{1}", Xutility.TempfolderPath, Path.DirectorySeparatorChar);
        }

        private void OnApplicationLoad(object sender, EventArgs e)
        {
            // Start-up runs in a fixed order. Configuration comes before menus, menus before
            // plugins (which add menu items), and cloned context menus after plugins. The temp
            // folder is created before the menu snapshot, and the exclusive Lock.tmp handle is
            // opened near the end, inside the new session folder, so other instances keep this
            // session's files.
            activation = new frmActivation();

            activation.UserName = username;
            activation.CompanyName = companyname;
            activation.LicenseTo = email;
            activation.DaysLeft = daysleft;

            activation.Show();

            // DoEvents lets the splash form paint before the long load steps block the UI thread.
            Application.DoEvents();

            Log("Application OnLoad begins", LogLevel.CORE_LOG_LEVEL);

            // The menu strip needs its application reference before it loads menu.xml.
            this.dynaMenuStrip.MainApp = this;

            LoadConfigurationSettings();

            SetSplashInfo("Loading Menus...", 10);
            KeyPreview = true;
            CreateMenus();
            string pluginConfigPath = Path.Combine(GetPath(), "pluginconfig.xml");
            // Plugins are loaded from pluginconfig.xml beside the executable after the menus
            // exist.
            pluginManager.LoadPlugins(pluginConfigPath);
            SetSplashInfo("Loading Plugins...", 80);
            SetSplashInfo("Loading Navigator...", 85);
            // Navigator context menus are cloned from the main menus, so they include plugin-added
            // items only because plugins are already loaded.
            SetProjectNavigatorContextMenuItems();
            SetProjectNavigatorMetadataListInfo();
            this.LoadMRU();//ReStore the most recent list                       
            SetSplashInfo("Loading Configurations...", 90);
            StartPluginListener();
            SetSplashInfo("Loading Project Settings...", 95);
            statusProgress.Visible = false;
            mainAppOption = new ucMainAplicationOption(this, config);
            frmOpt.AddControl(mainAppOption);
            CreateTempFolder();

            // Every top-level item is cast to ToolStripMenuItem, and its current drop-down items,
            // plugin items included, are stored in MenuList for RestoreMenu.
            foreach (ToolStripMenuItem menu in this.dynaMenuStrip.Items)
            {
                List<ToolStripItem> menuItems = new List<ToolStripItem>();
                foreach (ToolStripItem T in menu.DropDownItems)
                {
                    menuItems.Add(T);                 
                }
                MenuList.Add(menu.Name, menuItems);                
            }
            //After the initlization, disable the plot menu by default
            ChangePlotMenu(false);
            SetSplashInfo("Loading Project Settings...", 97);
            LoadHelpSystem();

            tabWorkspace.SetBackgroundImage();
            SetSplashInfo("Loading Settings...", 100);
            if (activation != null)
            {
                activation.Close();
            }
            //Check License First, then set the menu state.
            CheckLicenseMenu();
            // The toolbar container is placed below the menu bar, and the standard toolbar is put
            // on its top panel.
            tsContainer.Top = dynaMenuStrip.Bottom;
            tsContainer.TopToolStripPanel.Controls.Add(strpStandard);
            SetWindowsPosition();
            // Load up Resource Message System Temporarily    
            try 
            {
                // String resources come from the CoreResources assembly. If it cannot be loaded, a
                // message is shown and stringResources stays null.
                Assembly coreResources = Assembly.Load("CoreResources");
                stringResources = new ResourceManager("CoreResources.Properties.Resources", coreResources);
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to load language resources module. Please ensure that your installation has not been tampered with. Try repairing or reinstalling software.", "Problem with installation", MessageBoxButtons.OK);
            }           

            ToolStripItem[] protectMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuProtect");
            // Captured before any project is opened, so this is the unprotected label that later
            // comparisons use.
            protectName = protectMenu[0].Text;
            ToolStripItem[] importMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuImport");
            if (importMenu.Length > 0)
            {
                ToolStripMenuItem iMenuItem = importMenu[0] as ToolStripMenuItem;
                if (iMenuItem != null)
                {
                    // The project-import entry is inserted first in the Import submenu, with hover
                    // handlers that show its description in the status bar.
                    ToolStripMenuItem unxFile = new ToolStripMenuItem("Unscrambler X...", Oblevex.Properties.Resources.UnscramblerX_16, new EventHandler(this.ImportUnxFile));
                    unxFile.MouseEnter += new EventHandler(unxImport_MouseEnter);
                    unxFile.MouseLeave += new EventHandler(unxImport_MouseLeave);
                    iMenuItem.DropDownItems.Insert(0, unxFile);
                }
            }
            ToolStripItem[] exportMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuExport");
            if (exportMenu.Length > 0)
            {
                // The export entry copies its text from the first Import item, which is the entry
                // just inserted, so both show the same label. It is named mnuUnsExport, the name
                // projectNavigator_NodeSelect enables and disables.
                ToolStripMenuItem unsExport = new ToolStripMenuItem(((ToolStripMenuItem)importMenu[0]).DropDownItems[0].Text, Oblevex.Properties.Resources.UnscramblerX_16, new EventHandler(this.unsExportMenu_Click), "mnuUnsExport");
                unsExport.Tag = "Exports the selected data to a project file";
                unsExport.MouseEnter += new EventHandler(unsExportMenu_MouseEnter);
                unsExport.MouseLeave += new EventHandler(unsExportMenu_MouseLeave);
                ((ToolStripMenuItem)exportMenu[0]).DropDownItems.Insert(0, unsExport);
            }
            ELROTIA.Interfaces.ActionLogger.SetUserName(GetUserName());
            //Add custom layout menu items manually
            CreateCustomLayoutMenuItems();

            //Creates a lock file to keep app instance alive
            AppLocker  = new FileStream(Path.Combine(Xutility.TempfolderPath,"Lock.tmp"), FileMode.OpenOrCreate,FileAccess.ReadWrite, FileShare.None);

            Log("Application OnLoad ends", LogLevel.CORE_LOG_LEVEL);

        }

        private void unxImport_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the import entry restores the idle status text.
            SetStatusBarText("Ready", 0);
        }

        private void unxImport_MouseEnter(object sender, EventArgs e)
        {
            this.SetStatusBarText("Imports Unscrambler X file", 0);
        }

        private void CreateCustomLayoutMenuItems()
        {
            // Adds the three custom layout entries to the Custom Layout menu, if menu.xml defines
            // it; their names are mnuFourLayout, mnuTwoHorLayout and mnuTwoVerLayout.
            ToolStripItem[] customLayoutMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuCustomLayout");
            if (customLayoutMenu != null && customLayoutMenu.Length > 0)
            {
                ToolStripMenuItem mnuCustomLayouts = (ToolStripMenuItem)customLayoutMenu[0];
                mnuCustomLayouts.DropDownItems.Add(new ToolStripMenuItem("Four...", Oblevex.Properties.Resources.Four.ToBitmap(), new EventHandler(this.MenuItemOnClick_FourLayout),  "mnuFourLayout"));
                mnuCustomLayouts.DropDownItems.Add(new ToolStripMenuItem("Two-Horizontal...", Oblevex.Properties.Resources.TwoHorizontal.ToBitmap(), new EventHandler(this.MenuItemOnClick_TwoHorLayout),  "mnuTwoHorLayout"));
                mnuCustomLayouts.DropDownItems.Add(new ToolStripMenuItem("Two-Vertical...", Oblevex.Properties.Resources.TwoVertical.ToBitmap(), new EventHandler(this.MenuItemOnClick_TwoVerLayout), "mnuTwoVerLayout"));
            }
        }

        private void ImportUnxFile(object sender, EventArgs e)
        {
                     
            // The dialog allows both archive extensions; the chosen file goes to ImportUnsxFile.
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Multiselect = false;
            fileDlg.Filter = "All The Unscrambler X Files (*.unsx; *.unsb)|*.unsx;*.unsb|The Unscrambler X (*.unsx)|*.unsx|The Unscrambler X (*.unsb)|*.unsb";
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                string filePath = fileDlg.FileName;
                ImportUnsxFile(filePath);                
            }
        }
        public bool ImportUnsxFile(string filePath)
        {
            // Calls from other threads are re-invoked on the UI thread.
            if (this.InvokeRequired)
            {
                ImportUnsxFileDelegate dlg = new ImportUnsxFileDelegate(this.ImportUnsxFile);
                return (bool)this.Invoke(dlg, new object[] { filePath });
            }

            if (File.Exists(filePath))
            {
                // The extension comparison here is case-sensitive, unlike IsValidFile and
                // LoadFile.
                if (Path.GetExtension(filePath).CompareTo(".unsx") == 0 ||
                    Path.GetExtension(filePath).CompareTo(".unsb") == 0)
                {
                    string fileTempFolder = GetTempFolder();
                    fileTempFolder = Path.Combine(fileTempFolder, System.DateTime.Now.Ticks.ToString());
                    // The current project's password is cleared during extraction so it is not
                    // tried on another archive; the user is asked instead if that archive is
                    // protected. The saved password is then restored, so any password typed for
                    // the imported archive is discarded.
                    string tmpPassword = password;
                    password = string.Empty;
                    int ret = DecompressFolder(filePath, fileTempFolder);
                    password = tmpPassword;

                    // A cancelled password prompt or an extraction failure means nothing is
                    // imported.
                    if (ret == (int)Xutility.DecompressFolderRet.error || ret == (int)Xutility.DecompressFolderRet.others)
                    {
                        return false;
                    }

                    // The option dialog performs the import from the extracted folder; its result
                    // becomes the return value.
                    frmXImportOption dlgImportOption = new frmXImportOption(this, fileTempFolder);
                    dlgImportOption.Owner = GetMainWindow();                                                    
                    if (dlgImportOption.ShowDialog() == DialogResult.OK)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        private void SetWindowsPosition()
        {
            //Set the dialog position                        
            Rectangle rect = config.GetWindowPos();
            // A saved width of zero (see SaveConfigurationSettings) means no usable bounds, and
            // the window starts maximized.
            if ( rect.Width> 0)
            {
                this.Left = rect.Left;
                this.Top = rect.Top;
                this.Width = rect.Width;
                this.Height = rect.Height;
            }
            else
            {
                WindowState = FormWindowState.Maximized;
            }         
        }

        private void ProcessArguments()
        {
            //Process argv[]
            string[] arg = Environment.GetCommandLineArgs();
            // Opens the file only when exactly one argument follows the program path.
            if (arg.Length == 2)
            {
                OpenProject(arg[1]);
            }
        }

        private void CheckLicenseMenu()
        {
            // Commercial and client licenses disable the Modify License entry; a system user
            // additionally loses the User Setup entry. Both lookups assume menu.xml defines
            // mnuHelp with those children.
            if (Xutility.ApplicationLicenseType == LicenseType.Commercial ||
                Xutility.ApplicationLicenseType == LicenseType.Client)
            {
                //Disable the menu - otherwise to much hassle for empoloyee with install options.
                ToolStripItem[] HelpMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuHelp");
                ToolStripItem item = HelpMenu[0];
                ((ToolStripMenuItem)item).DropDownItems["mnuModifyLicense"].Enabled = false;
            }

            if (this.isSystemUser == true)
            {
                //Disable the menu - otherwise to much hassle for empoloyee with install options.
                ToolStripItem[] HelpMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuHelp");
                ToolStripItem item = HelpMenu[0];
                ((ToolStripMenuItem)item).DropDownItems["mnuUserSetup"].Enabled = false;
            }
        }

        private void LoadConfigurationSettings()
        {
            // Reads the configuration, then turns the base audit logger off if any value in the
            // "audittrail" section is exactly "False" (the comparison is case-sensitive). If that
            // section is missing, the logger's status is not changed.
            config.LoadConfig();
            Dictionary<string, string> settings = config.GetConfiguration("audittrail");
            if (settings != null)
            {
                if (settings.ContainsValue("False"))
                {
                    ELROTIA.Interfaces.ActionLogger.SetBaseLoggerStatus(false);
                }
                else
                {
                    ELROTIA.Interfaces.ActionLogger.SetBaseLoggerStatus(true);
                }
            }
        }
       
        private void StartPluginListener()
        {
            // Starts the listener that relays plugin status messages; ExitApplication stops it.
            statusMessageListener = new StatusMessageListener(this);
            statusMessageListener.Start();
        }

        private void RemoveSessionFolder()
        {
            // File handles must be released before the folder can be deleted: the locks first,
            // then the Lock.tmp handle that marked this session as live. AppLocker must have been
            // created by OnApplicationLoad.
            xLockManger.UnlockAll();
            AppLocker.Close();
            AppLocker = null;

            // temp folder has been released. 
            //Then we need to clean all tmp folder
            if (Directory.Exists(Xutility.TempfolderPath))
            {
                try
                {
                    // Deletion failures are ignored; CreateTempFolder in a later run removes the
                    // leftover folder once its Lock.tmp can be deleted.
                    if (Xutility.IsValidPath(Xutility.TempfolderPath))
                        Directory.Delete(Xutility.TempfolderPath, true);
                }
                catch (Exception)
                {
                }
            }
        }

        public void ExitApplication()
        {
            // Shutdown order: audit entry, settings written, plugins terminated, listener stopped,
            // then session files removed once nothing holds them.
            Audit("Application Exit");
            
            //Save Configurations
            SaveConfigurationSettings();
            //Exit plugins
            pluginManager.Terminate();
            //Stop plugin listeners
            statusMessageListener.Stop();
            //Remove files and folders created for session
            RemoveSessionFolder();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing is blocked while a key filter from GetEscKeyFilter is active.
            if (canClose == false)
            {
                e.Cancel = true;
                return;
            }

            //Only applies to "&close", means to close current node
            DialogResult dResult = CloseThis();
            // CloseThis may ask to save. Cancel keeps the window open; any other answer runs the
            // shutdown work.
            if (dResult != DialogResult.Cancel)
            {
                ExitApplication();
            }
            else
            {
                e.Cancel = true;
            }

            // Help threads are stopped even when the close was cancelled.
            if (helper != null)
                helper.KillThreads();
            
            base.OnClosing(e);
        }

        private void SaveConfigurationSettings()
        {
            // Save the session info if the window is not minimized
            if (WindowState != FormWindowState.Minimized)
            {
                // Non-minimized windows save their current bounds; a maximized window saves its
                // maximized bounds.
                config.SaveWindowPos(this.Left, this.Top, this.Width, this.Height);
            }
            else if (WindowState != FormWindowState.Maximized)
            {
                // A minimized window, the only case that reaches this branch, saves zeros, which
                // makes the next start maximized.
                config.SaveWindowPos(0, 0, 0, 0);
            }
            config.WriteConfig();
        }

        private void CreateMenus()
        {
            // Menus are defined by menu.xml beside the executable.
            dynaMenuStrip.XmlPath = System.IO.Path.Combine(GetPath(), "menu.xml");
            dynaMenuStrip.LoadDynamicMenu();
        }

        private void LoadMRU()
        {
            // Rebuilds the Recent submenu from the configuration, skipping repeated paths. Entries
            // are labelled "&1 path", "&2 path" and so on, so the number works as a keyboard
            // mnemonic, and each item's Tag holds the full path for RecentFileOpen.
            ToolStripMenuItem fileMenu = (ToolStripMenuItem)this.dynaMenuStrip.Items["mnuFile"];
            ToolStripMenuItem mruMenu = (ToolStripMenuItem)fileMenu.DropDownItems["mnuRecent"];

            // Avoid duplicates in recently open menu 
            string[] mruPaths = config.GetMRUPaths();
            Dictionary<string, string> mruPathsNoDups = new Dictionary<string, string>();
            foreach (string path in mruPaths)
            {
                try
                {
                    if (!mruPathsNoDups.ContainsKey(path))
                    {
                        mruPathsNoDups.Add(path, path);
                    }
                }
                catch (Exception)
                {
                }
            }

            Dictionary<string, string>.Enumerator pathEnum = mruPathsNoDups.GetEnumerator();
            mruMenu.DropDownItems.Clear();
            for (int i = 0; i < mruPathsNoDups.Count; i++)
            {
                pathEnum.MoveNext();
                string path = pathEnum.Current.Value;
                string tempStr = path;
                ToolStripMenuItem item = new ToolStripMenuItem();
                // Paths longer than 255 characters are shortened for display: the text up to the
                // second separator is kept, the middle becomes "\...", and the part from the last
                // separator on is kept. For example C:\Users\me\...long...\proj.unsb is shown as
                // C:\Users\...\proj.unsb.
                if (tempStr.Length > 255)
                {
                    int firstIndex = tempStr.IndexOf(Path.DirectorySeparatorChar, 0);
                    firstIndex = tempStr.IndexOf(Path.DirectorySeparatorChar, firstIndex + 1);
                    int lastIndex = tempStr.LastIndexOf(Path.DirectorySeparatorChar, tempStr.Length - 1);
                    tempStr = tempStr.Remove(firstIndex, lastIndex - firstIndex);
                    tempStr = tempStr.Insert(firstIndex, string.Format("{0}...", Path.DirectorySeparatorChar));
                }
                item.Text = string.Format("&{0} {1}", i + 1, tempStr);
                item.Tag = path;
                item.Click += new EventHandler(RecentFileOpen);
                mruMenu.DropDownItems.Add(item);
            }
        }

        private void AddMRUList(string fileName)
        {
            ToolStripMenuItem fileMenu = (ToolStripMenuItem)this.dynaMenuStrip.Items["mnuFile"];
            ToolStripMenuItem mruMenu = (ToolStripMenuItem)fileMenu.DropDownItems["mnuRecent"];
            // Records the path in the configuration's recent list, then rebuilds the submenu from
            // it.
            config.SaveNewFilePath(fileName);
            LoadMRU();
        }

        public void PluginMenuHandler(object sender, EventArgs e)
        {
            // Single handler for plugin menu commands. The item's Tag holds either the plugin
            // itself or its name; items without a Tag do nothing. The interface tests are
            // independent if statements, so a plugin implementing several interfaces runs each
            // branch in order: input, viewer, analysis, transform, predict, design, output.
            ToolStripItem menuItem = sender as ToolStripItem;
            IPlugin plugin = null;
            errorNoData = false;
            if (menuItem.Tag != null)
            {
                if (menuItem.Tag is IPlugin)
                {
                    plugin = (IPlugin)menuItem.Tag;
                }
                else if (menuItem.Tag is string)
                {
                    string nickName = (string)menuItem.Tag;
                    plugin = this.GetPluginManager().GetPluginByName(nickName);
                }
            }
            else
            {
                return;
            }
            if (plugin is IInput)
            {
                // Importing data needs a project, so one is created if the tree is empty.
                if (projectNavigator.tvwNavigator.Nodes.Count == 0)
                {
                    AddNewProject("New Project");
                }
                // Warnings are cleared before the plugin runs, so only warnings raised by this run
                // attach to its result.
                warnings.Clear();
                IInput inputPlugin = (IInput)plugin;                
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("showdialog", "true");
                if (IsPreview)
                {
                    parameters.Add("preview", "true");
                }
                else
                {
                    parameters.Add("preview", "false");
                }
                // The input plugin shows its own dialog. A non-null result is added to the
                // project, and the plugin is terminated either way.
                IResult result = inputPlugin.ReadData(parameters);
                this.Cursor = Cursors.WaitCursor;
                if (result != null)
                {
                    this.AddResult(result);
                    this.SetStatusBarText("Ready", 0);
                }
                plugin.Terminate();
                this.Cursor = Cursors.Default;
            }

            if (plugin is IMatrixViewer)
            {
                IMatrixViewer matViewPlugin = (IMatrixViewer)plugin;

                // A viewer that fails to initialize is logged and reported with the localized
                // "PluginInitFail" text.
                if (!plugin.Initialize(this))
                {
                    string errMsg = stringResources.GetString("PluginInitFail");
                    Log(matViewPlugin.GetName() + ":" + errMsg, LogLevel.CRITICAL_LOG_LEVEL);
                    System.Windows.Forms.MessageBox.Show(matViewPlugin.GetName() + ":" + errMsg);
                    return;
                }

                // The new viewer takes the selection type of the active viewer, or SelectAll when
                // the active control is not a viewer.
                tabWorkspace.UpdateActiveControl();
                Control activeCtrl = tabWorkspace.GetActiveControl();
                SelectionType selectionType = SelectionType.SelectAll;

                if (activeCtrl != null)
                {
                    if (activeCtrl is IMatrixViewer)
                    {
                        IMatrixViewer activeViewer = (IMatrixViewer)activeCtrl;
                        selectionType = activeViewer.GetSelectionType();
                    }
                }

                if (matViewPlugin.ShowViewerDialog(selectionType))
                {
                    TreeNode tNode = null;

                    // A tree node and a tab are added only if the viewer dialog was confirmed and
                    // a matrix was chosen.
                    if (matViewPlugin.GetMatrix() != null)
                    {
                        tNode = projectNavigator.AddNode(matViewPlugin, false);
                    }
                    if (tNode != null)
                    {
                        TabNodeAssociation tnItem = tNode.Tag as TabNodeAssociation;
                        tabWorkspace.AddTab(tnItem.Node.Text, (Control)matViewPlugin, tnItem);
                        Audit("Added " + plugin.GetShortName() + " for : " + matViewPlugin.GetMatrix().GetName());
                    }
                }
            }

            if (plugin is IAnalysis)
            {
                // Runs the analysis with its dialog. A non-null result is added, and the plugin is
                // terminated afterwards whatever the outcome.
                IAnalysis analysis = (IAnalysis)plugin;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("showdialog", "true");
                this.Cursor = Cursors.WaitCursor;
                warnings.Clear();
                IResult result = analysis.Analyze(parameters);
                this.Cursor = Cursors.WaitCursor;
                if (result != null)
                {
                    this.AddResult(result);
                    this.SetStatusBarText("Ready", 0);
                }
                plugin.Terminate();
                this.Cursor = Cursors.Default;
            }

            if (plugin is ITransform)
            {
                ITransform transf = (ITransform)plugin;
                // Apply the transform to the selected matrix
                TreeNode sNode = projectNavigator.GetSelectedNode();
                // Chooses the matrix the transform starts from. A selected matrix is used unless
                // its "type" is warnings, outlier or information; a selected row or column set is
                // turned into a matrix; other node kinds fall back to the first matrix directly
                // under the project. Nothing runs if no node is selected.
                if (sNode != null && sNode.Tag is TabNodeAssociation)
                {
                    TabNodeAssociation tn = (TabNodeAssociation)sNode.Tag;
                    IMatrix mat = null;

                    if (tn.Item is IMatrix)
                    {
                        mat = tn.Item as IMatrix;

                        if (mat.GetMetadata("type") != null)
                        {
                            if (string.Compare(mat.GetMetadata("type"), "warnings") == 0 ||
                            string.Compare(mat.GetMetadata("type"), "outlier") == 0 ||
                                string.Compare(mat.GetMetadata("type"), "information") == 0)
                            {
                                // Not applicable on the above listed matrices
                                mat = null;
                            }
                        }
                    }
                    else if (tn.Item is MatrixRangeAbstract)
                    {
                        mat = (tn.Item as MatrixRangeAbstract).GetAsMatrix();
                    }
                    else if (tn.Item is IResult ||
                        tn.Item is IProject ||
                        tn.Item is Dictionary<string, Object> || //for the plot
                        tn.Item is string || //for the file name
                        tn.Item is IMatrixViewer)
                    {
                        if (projectNavigator.tvwNavigator.Nodes.Count != 0)
                        {
                            //Just find out the first available matrixs as default
                            for (int i = 0; i < projectNavigator.tvwNavigator.Nodes[0].Nodes.Count; i++)//The project node
                            {
                                TreeNode node = projectNavigator.tvwNavigator.Nodes[0].Nodes[i]; //The Data node
                                if (node != null && node.Tag is TabNodeAssociation)
                                {
                                    TabNodeAssociation temp = (TabNodeAssociation)node.Tag;
                                    if (temp.Item is IMatrix)
                                    {
                                        mat = temp.Item as IMatrix;
                                        break;
                                    }
                                }
                            }
                            //If the dataset is newly created, the pre-processed otucome matrix will not appear in the 
                            //dropdown box on the pre-processing interface. We have to select the outlier dataset as default.
                            //"mat" is used as the initial value of matrix combobox in the data selector UI.
                            if (mat == null)
                            {
                                // With no matrix under the project, the data selector's first
                                // existing matrix is used and flagged "resultmatrix" = "y", which
                                // ShowRangeEditor treats as not saveable.
                                mat = ELROTIA.Components.UnscDataSelector.GetFirstExistMatrix(this);
                                mat.SetMetadata("resultmatrix", "y");
                            }
                        }

                    }

                    warnings.Clear();
                    Dictionary<string, string> options = new Dictionary<string, string>();
                    options.Add("showdialog", "true");

                    // The transform may still receive null, for example when a special matrix was
                    // selected; its dialog handles the choice.
                    IResult result = transf.ApplyTransform(mat, options);
                    this.Cursor = Cursors.WaitCursor;
                    if (result != null)
                    {
                        this.AddResult(result);
                        this.SetStatusBarText("Ready", 0);
                    }
                    this.Cursor = Cursors.Default;
                }
            }

            if (plugin is IPredict)
            {
                IPredict pred = plugin as IPredict;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("showdialog", "true");

                // Prediction and design generation follow the same pattern: dialog, then add any
                // non-null result. These plugins are not terminated afterwards.
                if (pred != null)
                {
                    warnings.Clear();
                    IResult result = pred.Predict(parameters);
                    this.Cursor = Cursors.WaitCursor;
                    if (result != null)
                    {
                        this.AddResult(result);
                        this.SetStatusBarText("Ready", 0);
                    }
                    this.Cursor = Cursors.Default;
                }
            }

            if (plugin is IDesign)
            {
                IDesign design = plugin as IDesign;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("showdialog", "true");
                if (design != null)
                {
                    warnings.Clear();
                    IResult result = design.GenerateDesign(parameters, null);
                    this.Cursor = Cursors.WaitCursor;
                    if (result != null)
                    {
                        this.AddResult(result);
                        this.SetStatusBarText("Ready", 0);
                    }
                    this.Cursor = Cursors.Default;
                }
            }

            if (plugin is IOutput)
            {
                // Exports by matrix name. It takes the selected matrix, a MatrixRange turned into
                // a matrix, or otherwise the first matrix under the project. A node must be
                // selected, because sNode is dereferenced without a check.
                IOutput outputPlugin = (IOutput)plugin;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("showdialog", "true");
                
                // Export the selected matrix
                TreeNode sNode = projectNavigator.GetSelectedNode();
                 IMatrix mat = null;
                if (sNode.Tag is TabNodeAssociation)
                {
                    TabNodeAssociation tn = (TabNodeAssociation)sNode.Tag;
                    

                    if (tn.Item is IMatrix)
                    {
                        mat = (IMatrix)tn.Item;
                    }
                    else if (tn.Item is MatrixRange)
                    {
                        MatrixRange range = (MatrixRange)tn.Item;
                        mat = range.GetAsMatrix(true);
                    }
                    else
                    {
                        if (projectNavigator.tvwNavigator.Nodes.Count != 0)
                        {
                            //Just find out the first available matrixs as default
                            for (int i = 0; i < projectNavigator.tvwNavigator.Nodes[0].Nodes.Count; i++)//The project node
                            {
                                TreeNode node = projectNavigator.tvwNavigator.Nodes[0].Nodes[i]; //The Data node
                                if (node != null && node.Tag is TabNodeAssociation)
                                {
                                    TabNodeAssociation temp = (TabNodeAssociation)node.Tag;
                                    if (temp.Item is IMatrix)
                                    {
                                        mat = temp.Item as IMatrix;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (mat != null)
                    {
                        parameters.Add("matrix", mat.GetName());
                        // A false return from WriteData is reported as a cancelled export.
                        if (!outputPlugin.WriteData(parameters))
                        {
                            SetStatusBarText("Export cancelled", 0);
                        }
                    }
                }
            }
        }     

        private void EnableExportMenu(bool enable)
        {
            // Enables or disables the whole Export menu.
            string[] tempStr = new string[] { "mnuExport" };
            ChangeMenu(tempStr, enable);
        }
        private void projectNavigator_NodeSelect(TreeNode node)
        {
            // Opens or focuses the content of the selected node by item type and sets the export
            // menus. An existing tab is reused through Tab; otherwise the matching Show method
            // creates one. Project-file export (mnuUnsExport) is enabled for numeric matrices and
            // for results and disabled for row and column sets.
            object tItem = node.Tag;
            if (tItem != null && tItem is TabNodeAssociation)
            {
                TabNodeAssociation tnItem = (TabNodeAssociation)tItem;
                if (tnItem.Item is IProject)
                {
                    if (tnItem.Tab != null)
                    {
                        tabWorkspace.SetCurrentTab(tnItem.Tab);
                    }
                    EnableExportMenu(false);
                }
                else if (tnItem.Item is IMatrix)
                {
                    if (tnItem.Tab != null)
                    {
                        tabWorkspace.SetCurrentTab(tnItem.Tab);
                    }
                    else
                    {
                        ShowMatrix(tnItem);
                    }
                    IMatrix matrix = (IMatrix)tnItem.Item;

                    // Matrices of string, date or bool type leave the export menus in their
                    // previous state.
                    if (matrix != null && matrix.GetDataType() != DataType.STRING &&
                    matrix.GetDataType() != DataType.DATE && matrix.GetDataType() != DataType.BOOL)
                    {
                        EnableExportMenu(true);
                        string[] tbox = new string[] { "mnuUnsExport" };
                        ChangeMenu(tbox, true);
                    }
                }
                else if (tnItem.Item is MatrixRangeAbstract)
                {
                    //Order has to be same order as MatrixRange - otherwise wrong tab will be selected.
                    MatrixRangeAbstract rangeMatrix = tnItem.Item as MatrixRangeAbstract;
                    // A set whose Range text is empty is removed when selected, together with any
                    // tabs under it.
                    if (rangeMatrix.Range == string.Empty)
                    {
                        if (tnItem.Node != null)
                        {
                            //remove all the showed matrix ranges
                            RemoveTabs(tnItem.Node);
                            RemoveNode(tnItem.Node);
                        }
                    }
                    else
                    {
                        if (tnItem.Tab != null)
                        {
                            tabWorkspace.SetCurrentTab(tnItem.Tab);
                        }
                        else
                        {
                            ShowMatrixRange(tnItem);
                        }
                        EnableExportMenu(true);
                        string[] tbox = new string[] { "mnuUnsExport" };
                        ChangeMenu(tbox, false);
                    }
                }
                else if (tnItem.Item is IMatrixViewer)
                {
                    if (tnItem.Tab != null)
                    {
                        tabWorkspace.SetCurrentTab(tnItem.Tab);
                    }
                    else
                    {
                        // A plot viewer's control is placed in a new tab titled with the node
                        // text.
                        tabWorkspace.AddTab(((TabNodeAssociation)tItem).Node.Text, tnItem.Item as Control, tnItem);
                    }
                    EnableExportMenu(false);
                }
                else if (tnItem.Item is IResult)
                {
                    // Result and plot nodes share one tab; ShowResult creates it once and switches
                    // the view inside it.
                    ShowResult(tnItem);
                    EnableExportMenu(true);
                    string[] tbox = new string[] { "mnuUnsExport" };
                    ChangeMenu(tbox, true);
                }
                else if (tnItem.Item is Dictionary<string, Object>)
                {
                    ShowResult(tnItem);
                    EnableExportMenu(false);
                }
                else if (tnItem.Item == null || tnItem.Item is string)
                {
                    EnableExportMenu(false);
                }
                else if (tnItem.Item is CustomLayout)
                {
                    // Custom layouts reuse their tab or rebuild it from the stored viewers.
                    if (tnItem.Tab != null)
                    {
                        tabWorkspace.SetCurrentTab(tnItem.Tab);
                    }
                    else
                    {
                        ShowCustomLayout(tnItem.Item as CustomLayout, tnItem.Node);
                    }
                }
            }
        }

        private void ShowCustomLayout(CustomLayout cLayout)
        {
            TreeNode node = null;
            // Adds a tree node for a new layout, builds its tab and writes an audit entry naming
            // the layout type.
            node = projectNavigator.AddNode(cLayout, false);
            if (node != null)
            {
                ShowCustomLayout(cLayout, node);
                Audit("Added custom layout \"" + node.Text + "\" Layout:" + cLayout.LayoutType.ToString());
            }
        }

        private void ShowCustomLayout(CustomLayout layout, TreeNode tNode)
        {
            if (tNode != null)
            {
                // Builds the layout in a new tab. AddTab makes that tab active, so the following
                // calls address it through GetActiveTabIndex. Four places the viewers in list
                // order into panels 0 and up.
                TabNodeAssociation tnItem = (TabNodeAssociation)tNode.Tag;
                tabWorkspace.AddTab(tNode.Text, tnItem);

                if (layout.LayoutType == CustomLayoutType.Four)
                {
                    tabWorkspace.SetTabLayout(tabWorkspace.GetActiveTabIndex(), TabLayout.Quad);

                    int index = 0;
                    foreach (IMatrixViewer viewer in layout.Viewers)
                    {
                        tabWorkspace.AddControl(tabWorkspace.GetActiveTabIndex(), index, (Control)viewer);
                        index++;
                    }
                }
                else if (layout.LayoutType == CustomLayoutType.TwoHor)
                {

                    tabWorkspace.SetTabLayout(tabWorkspace.GetActiveTabIndex(), TabLayout.Dual);
                    tabWorkspace.SetTabOrientation(tabWorkspace.GetActiveTabIndex(), TabOrientation.Horizontal);

                    // The horizontal pair uses Viewers[0] and Viewers[2], the vertical pair
                    // Viewers[0] and Viewers[1], so the dialog's viewer list must hold at least
                    // that many entries.
                    tabWorkspace.AddControl(tabWorkspace.GetActiveTabIndex(), 0, (Control)layout.Viewers[0]);
                    tabWorkspace.AddControl(tabWorkspace.GetActiveTabIndex(), 1, (Control)layout.Viewers[2]);
                }
                else if (layout.LayoutType == CustomLayoutType.TwoVer)
                {
                    tabWorkspace.SetTabLayout(tabWorkspace.GetActiveTabIndex(), TabLayout.Dual);
                    tabWorkspace.SetTabOrientation(tabWorkspace.GetActiveTabIndex(), TabOrientation.Vertical);

                    tabWorkspace.AddControl(tabWorkspace.GetActiveTabIndex(), 0, (Control)layout.Viewers[0]);
                    tabWorkspace.AddControl(tabWorkspace.GetActiveTabIndex(), 1, (Control)layout.Viewers[1]);
                }
            }

        }

        private void projectNavigator_NodeRename(TreeNode node, string newName)
        {
            // Applies a rename from the tree to the model object and writes an audit entry; the
            // open tab's caption is updated first.
            TabNodeAssociation tnAssoc = (TabNodeAssociation)node.Tag;
            object tn = tnAssoc.Item;            
            if (tnAssoc.Tab != null)
            {
                tnAssoc.Tab.Text = newName;
            }

            if (tn is IProject)
            {
                IProject p = (IProject)tn;
                Audit("Renamed project \"" + p.GetName() + "\" to \"" + newName + "\"");
                p.SetName(newName);
                //Set the titlebar
                this.Text = string.Format("{0} - {1}", newName, "The Unscrambler X");
            }
            else if (tn is IMatrix)
            {
                IMatrix m = (IMatrix)tn;
                Audit("Renamed matrix \"" + m.GetName() + "\" to \"" + newName + "\"");
                m.SetName(newName);
                tabWorkspace.Refresh(tnAssoc.Tab);
                //if a name changed, the origin should be changed.
                IMatrix mat = tn as IMatrix;
                // Only the first line of a matrix's origin is rewritten: "Name : Old\r\nSize : 3 X
                // 4" becomes "Name : New\r\nSize : 3 X 4". An origin without a line break makes
                // IndexOf return -1, Remove then throws, and the empty catch leaves the origin
                // unchanged.
                string origin = mat.GetMetadata("origin");
                try
                {
                    if (origin != null && origin.CompareTo(string.Empty) != 0)
                    {
                        int firstIndex = origin.IndexOf(Environment.NewLine, 0);

                        string sub = origin.Remove(0, firstIndex);
                        sub = sub.Insert(0, string.Format("Name : {0}", mat.GetName()));

                        mat.SetMetadata("origin", sub);
                    }
                }
                catch
                {
                }
            }
            else if (tn is IResult)
            {
                IResult result = (IResult)tn;
                Audit("Renamed model \"" + result.GetName() + "\" to \"" + newName + "\"");
                result.SetName(newName);
            }
            else if (tn is MatrixRange)
            {
                // MatrixRange is tested before the MatrixRangeAbstract branch and is renamed
                // without an audit entry.
                MatrixRange range = (MatrixRange)tn;               
                range.Name = newName;
                tabWorkspace.Refresh(tnAssoc.Tab);
            }
            else if (tn is MatrixRangeAbstract)
            {
                if (tn is MatrixRowRange)
                {
                    Audit("Renamed row set \"" + (tn as MatrixRangeAbstract).Name + "\" to \"" + newName + "\"");
                }
                else
                {
                    Audit("Renamed column set \"" + (tn as MatrixRangeAbstract).Name + "\" to \"" + newName + "\"");
                }
                (tn as MatrixRangeAbstract).Name = newName;
                tabWorkspace.Refresh(tnAssoc.Tab);
            }
            else if (tn is IMatrixViewer)
            {
                Audit("Renamed plot \"" + tnAssoc.Node.Text + "\" to \"" + newName + "\"");
            }
            else
            {
                Audit("Renamed node \"" + tnAssoc.Node.Text + "\" to \"" + newName + "\"");
            }

            // Marks the parent nodes as modified so the project prompts to save.
            projectNavigator.ChangeParentNodeAsModified(node);
        }

        private void RemoveTabs(TreeNode node)
        {
            // Closes the tabs of all descendants, deepest first, but not the tab of the node
            // itself; RemoveNode closes that one. Every child's Tag must be a TabNodeAssociation.
            foreach (TreeNode childNode in node.Nodes)
            {
                RemoveTabs(childNode);
                TabNodeAssociation tn = (TabNodeAssociation)childNode.Tag;
                if (tn.Tab != null)
                {
                    tabWorkspace.RemoveTab(tn.Tab);
                }
            }
        }

        private void projectNavigator_NodeDelete(TreeNode node)
        {
            if (node == null)
            {
                return;
            }
            // The confirmation text comes from the "NodeDeleteWarning" resource, formatted with
            // the node text as {0} and a line break as {1}.
            string stringResource = stringResources.GetString("NodeDeleteWarning");           
            DialogResult result = System.Windows.Forms.MessageBox.Show(string.Format(stringResource, node.Text,Environment.NewLine), "Deletion", MessageBoxButtons.YesNo);
            if (result == DialogResult.No)
                {
                    return;
                }              
            // After removal the Tag is cleared and the menu states are recomputed for the smaller
            // tree.
            RemoveNode(node);
            node.Tag = null;
            NodeChanged();
            ChangeDesignMenu();
        }

        private void RemoveNode(TreeNode node)
        {
            // Removes the node's item from its owner (the project for matrices and results, the
            // parent matrix for ranges), writes an audit entry, marks the parents modified, closes
            // the tabs, detaches the node, clears the association and terminates any attached
            // viewer. Nodes not tagged with an association are left alone.
            if (node.Tag is TabNodeAssociation)
            {
                TabNodeAssociation tn = (TabNodeAssociation)node.Tag;
                if (tn.Item is IMatrix)
                {
                    IMatrix mat = (IMatrix)tn.Item;
                    // Matrices and results are removed from the project by name, so names must be
                    // unique within the project, which AddResult enforces for results.
                    project.RemoveMatrix(mat.GetName());
                    Audit("Deleted matrix \"" + mat.GetName() + "\"");
                }
                else if (tn.Item is IResult)
                {
                    IResult result = (IResult)tn.Item;
                    project.RemoveResult(result.GetName());
                    Node rNode = result.GetRootNode();
                    // Even there is no remove event, adding it to Audit might be important.
                    Audit("Deleted model \"" + result.GetName() + "\"");
                }
                else if (tn.Item is MatrixRange)
                {
                    MatrixRange rangeMatrix = (MatrixRange)tn.Item;
                    rangeMatrix.ParentMatrix.RemoveRange(rangeMatrix.Name);
                }
                else if (tn.Item is MatrixRangeAbstract)
                {
                    MatrixRangeAbstract rangeMatrix = tn.Item as MatrixRangeAbstract;
                    rangeMatrix.Matrix.RemoveRange(rangeMatrix);

                    if (rangeMatrix is MatrixRowRange)
                    {
                        Audit("Deleted row set \"" + rangeMatrix.Name + "\"");
                    }
                    else
                    {
                        Audit("Deleted column set \"" + rangeMatrix.Name + "\"");
                    }
                    // If this was the only set under its group node, the group node is removed
                    // instead, so no empty group is left in the tree.
                    if (node.Parent.Nodes.Count <= 1)
                    {
                        node = node.Parent;
                    }
                }
                else if (tn.Item is IMatrixViewer)
                {
                    Audit("Deleted plot \"" + node.Text + "\" of \"" + node.Parent.Text + "\"");
                }
                else if (tn.Item is CustomLayout)
                {
                    Audit("Deleted custom layout \"" + node.Text + "\"");
                }
                projectNavigator.ChangeParentNodeAsModified(node);
                RemoveTabs(node);
                if (tn.Tab != null)
                {
                    tabWorkspace.RemoveTab(tn.Tab);
                }

                // The association's references are cleared so the removed node, tab and item are
                // no longer reachable through it.
                node.Nodes.Clear();
                node.Remove();
                tn.Node = null;
                tn.Tab = null;
                tn.Item = null;
                tn.Node = null;
                if (tn.ViewerReference != null)
                {
                    tn.ViewerReference.Terminate();
                    tn.ViewerReference = null;
                }
                tn = null;
                GC.Collect();
            }
        }

        private void SetProjectNavigatorContextMenuItems()
        {
            // Copies main-menu commands into the navigator's context menus. Plot items are copied
            // only when they have no submenu. Transform and export items are cloned and wired to
            // PluginMenuHandler through RegisterEvent; separators are recreated for the transform
            // menu only. MenuItemOnClick_Plugins runs this again after the plugin dialog closes.
            ToolStripItem[] items = this.dynaMenuStrip.GetMenuItemFromName("mnuPlot");
            if (items != null && items[0] != null)
            {
                List<ToolStripItem> customItems = new List<ToolStripItem>();
                ToolStripItemCollection menuItems = ((ToolStripMenuItem)items[0]).DropDownItems;
                for (int i = 0; i < menuItems.Count; i++)
                {
                    if (menuItems[i] is ClonableToolStripMenuItem)
                    {
                        ToolStripMenuItem tMenuItem = (ToolStripMenuItem)menuItems[i];
                        if (tMenuItem.DropDownItems.Count == 0)
                        {
                            customItems.Add(((ClonableToolStripMenuItem)tMenuItem).Clone());                            
                        }
                    }
                }
                projectNavigator.AddContextMenuItems("mnuPlot", customItems);
            }

            ToolStripItem[] transformMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuTransform");
            if (transformMenu != null && transformMenu[0] != null)
            {
                List<ToolStripItem> customItems = new List<ToolStripItem>();
                ToolStripItemCollection menuItems = ((ToolStripMenuItem)transformMenu[0]).DropDownItems;
                for (int i = 0; i < menuItems.Count; i++)
                {
                    if (menuItems[i] is ClonableToolStripMenuItem)
                    {
                        ToolStripMenuItem tMenuItem = menuItems[i] as ToolStripMenuItem;
                        if (tMenuItem != null)
                        {
                            ToolStripMenuItem newtMenuItem = ((ClonableToolStripMenuItem)tMenuItem).Clone();
                            // RegisterEvent removes the handler before adding it, so clones never
                            // get it twice.
                            RegisterEvent(newtMenuItem);
                            customItems.Add(newtMenuItem);
                        }
                        else
                        {
                            customItems.Add(new ToolStripSeparator());
                        }                        
                    }
                    else if (menuItems[i] is ToolStripSeparator)
                    {
                        customItems.Add(new ToolStripSeparator());
                    }
                }
                projectNavigator.AddContextMenuItems("mnuTransform", customItems);
            }

            ToolStripItem[] exportMenu = this.dynaMenuStrip.GetMenuItemFromName("mnuExport");
            if (exportMenu != null && exportMenu[0] != null)
            {
                List<ToolStripItem> customItems = new List<ToolStripItem>();
                ToolStripItemCollection menuItems = ((ToolStripMenuItem)exportMenu[0]).DropDownItems;
                for (int i = 0; i < menuItems.Count; i++)
                {
                    if (menuItems[i] is ClonableToolStripMenuItem)
                    {
                        ToolStripMenuItem tMenuItem = menuItems[i] as ToolStripMenuItem;
                        if (tMenuItem != null)
                        {
                            ToolStripMenuItem newtMenuItem = ((ClonableToolStripMenuItem)tMenuItem).Clone();
                            RegisterEvent(newtMenuItem);
                            customItems.Add(newtMenuItem);
                        }
                        else
                        {
                            customItems.Add(new ToolStripSeparator());
                        }
                    }
                }

                projectNavigator.AddContextMenuItems("mnuExport", customItems);
            }
        }

        private void unsExportMenu_MouseLeave(object sender, EventArgs e)
        {
            SetStatusBarText("Ready", 0);
        }

        private void unsExportMenu_MouseEnter(object sender, EventArgs e)
        {
            // The hover text is the description stored in the item's Tag when the entry was
            // created at load.
            string statusMsg = (sender as ToolStripMenuItem).Tag.ToString();
            SetStatusBarText(statusMsg, 0);
        }
        private void unsExportMenu_Click(object sender, EventArgs e)
        {
            // Exports the selected node as a .unsx archive. Any other extension abandons the
            // export without a message. The temp folder name comes from the file name, and the
            // export is a partial save of that node.
            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.DefaultExt = ".unsx";
            saveDlg.Filter = "The Unscrambler X (*.unsx)|*.unsx";
            saveDlg.FileName = projectNavigator.GetSelectedNode().Text;
            DialogResult result = saveDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The project type is set to UXD before the export is written.
                if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsx") == 0)
                {
                    Xutility.ProjectType = Xutility.FileType.UXD;
                }
                else
                {
                    return;
                }

                //save as
                string saveDir = Path.GetFileNameWithoutExtension(saveDlg.FileName);
                string decompress = GetTempFile(Path.GetFileNameWithoutExtension(saveDir));
                string s = saveDlg.FileName;
                string p = decompress;
                bool isProject = false;
                Save(s, p, isProject, new TreeNode[] { projectNavigator.GetSelectedNode() }, saveDir);
            }
        }


        private void SetProjectNavigatorMetadataListInfo()
        { 

        }    

        private void RegisterEvent(ToolStripMenuItem test)
        {
            // Attaches PluginMenuHandler to the item and to all its nested submenu items. The
            // handler is removed before it is added, so running this more than once leaves exactly
            // one subscription.
            foreach (ToolStripItem item in test.DropDownItems)
            {
                ToolStripMenuItem subItem = item as ToolStripMenuItem;
                if (subItem != null)
                {
                    RegisterEvent(subItem);
                }
            }
            test.Click -= new EventHandler(PluginMenuHandler);
            test.Click += new EventHandler(PluginMenuHandler);
        }

        private void ShowMatrixRange(TabNodeAssociation tnItem)
        {
            // Shows a row or column set in the shared "grideditor" viewer. Its Mode property is
            // set to 0 by reflection, while ShowRangeEditor uses 1. If the plugin is missing, that
            // is logged and reported.
            IPlugin plugin = pluginManager.GetPluginByNickName("grideditor");
            IMatrixViewer matViewPlugin = null;
            if (plugin != null)
            {
                matViewPlugin = (IMatrixViewer)plugin;
                plugin.GetType().GetProperty("Mode").SetValue(plugin, 0, null);
            }
            else
            {
                Log("matrix viewer plugin not found", LogLevel.CRITICAL_LOG_LEVEL);
                System.Windows.Forms.MessageBox.Show("matrix viewer plugin not found");
                return;
            }
            if (tnItem.Item is MatrixRangeAbstract)
            {
                MatrixRangeAbstract range = (MatrixRangeAbstract)tnItem.Item;
                // An abstract set is shown as the matrix it converts to. If the conversion yields
                // null, the node and its tabs are removed; a viewer that refuses the matrix gets
                // no tab.
                IMatrix mat = range.GetAsMatrix();
                if (mat != null)
                {
                    if (!matViewPlugin.SetMatrix(mat))
                    {
                        return;
                    }
                    tabWorkspace.AddTab(range.Name, matViewPlugin as Control, tnItem);
                }
                else
                {
                    if (tnItem.Node != null)
                    {
                        //remove all the showed matrix ranges
                        RemoveTabs(tnItem.Node);
                        RemoveNode(tnItem.Node);
                    }
                }
            }
            else
            {
                // Any other range item must be a MatrixRange, which the viewer takes directly.
                MatrixRange range = (MatrixRange)tnItem.Item;
                if (!matViewPlugin.SetMatrixRange(range))
                {
                    return;
                }
                tabWorkspace.AddTab(range.Name, matViewPlugin as Control, tnItem);
            }
        }

        private void ShowMatrix(TabNodeAssociation tnItem)
        {
            // A matrix opens in the viewer named by its "viewer" metadata; with no such metadata
            // nothing is shown. A missing plugin is reported by blinking the status bar.
            IMatrix mat = (IMatrix)tnItem.Item;
            if (mat.GetMetadata("viewer") != null)
            {
                IMatrixViewer matViewPlugin = null;
                IPlugin plugin = pluginManager.GetPluginByNickName(mat.GetMetadata("viewer"));
                if (plugin != null)
                {
                    matViewPlugin = (IMatrixViewer)plugin;
                }
                else
                {
                    SetStatusBarTextBlink("Matrix viewer plugin not found : " + mat.GetMetadata("viewer"), 0);
                    return;
                }
                if (!matViewPlugin.SetMatrix(mat))
                {
                    return;
                }
                tabWorkspace.AddTab(mat.GetName(), matViewPlugin as Control, tnItem);
            }
        }
        private void ShowResult(TabNodeAssociation tnItem)
        {
            // Result and plot nodes share one tab. A plot node's item is a dictionary holding
            // "option" (the view number) and "result"; a result node uses view 1. The tab is
            // created on the first selection, shared with the plot nodes through SetPlotOptions,
            // and then the view is switched. The node's ViewerReference must be an IResultViewer.
            Dictionary<string, Object> metaData = null;
            IResult result = null;
            int choice = 1;
            if (tnItem.Item is Dictionary<string, Object>) //from plot selection
            {
                metaData = tnItem.Item as Dictionary<string, Object>;
                if (metaData != null)
                {
                    choice = (int)metaData["option"];
                    result = (IResult)metaData["result"];
                }
            }
            else if (tnItem.Item is IResult)
            {
                result = (IResult)tnItem.Item;
            }
            if (tnItem.ViewerReference != null)
            {
                IResultViewer resultViewer = (IResultViewer)tnItem.ViewerReference;
                resultViewer.GetTabInfo();
                if (tnItem.Tab == null)
                {
                    TabNodeAssociation newTn = tabWorkspace.AddTab(result.GetName(), tnItem);
                    resultViewer.SetTabInfo(newTn.Tab);
                    SetPlotOptions(newTn);
                }
                // Runs on every selection, so choosing a different plot node switches the view in
                // the existing tab.
                resultViewer.SetActiveView(choice);
            }
        }

        private void SetPlotOptions(TabNodeAssociation tnItem)
        {
            // Copies the result tab to every plot node under the result's "Plots" child. A
            // selected plot node finds the result two levels up (plot node, "Plots" group,
            // result), and that result node gets the tab too. tabWorkspace_TabClose clears the
            // same references.
            if (tnItem.Item is IResult) //Selection model node lead to "plots" node
            {
                TreeNode currentNode = tnItem.Node;
                TreeNode currentCollection = currentNode.Nodes["Plots"];
                if (currentCollection != null)
                {
                    foreach (TreeNode node in currentCollection.Nodes)
                    {
                        if (node.Tag != null)
                        {
                            TabNodeAssociation tn = (TabNodeAssociation)node.Tag;
                            if (tn != null)
                            {
                                tn.Tab = tnItem.Tab;
                            }
                        }
                    }
                }
            }
            else if (tnItem.Item is Dictionary<string, Object>) //Selecting a plot node
            {
                // node->plot branch-plots root-Model node
                TreeNode plotRootNode = tnItem.Node.Parent.Parent;
                TreeNode PlotNode = plotRootNode.Nodes["Plots"];
                if (PlotNode != null)
                {
                    foreach (TreeNode node in PlotNode.Nodes)
                    {
                        if (node.Tag != null)
                        {
                            TabNodeAssociation tn = (TabNodeAssociation)node.Tag;
                            if (tn != null)
                            {
                                tn.Tab = tnItem.Tab;
                            }
                        }
                    }
                    TabNodeAssociation tn2 = (TabNodeAssociation)plotRootNode.Tag;
                    if (tn2 != null)
                    {
                        tn2.Tab = tnItem.Tab;
                    }
                }
            }
        }

        public void Log(string log, LogLevel level)
        {
            // Application-level logging forwards to Logger; Audit writes to the project's action
            // log, which is saved inside the archive.
            Logger.Log(log, level);
        }

        public void Audit(string log)
        {
            ActionLogger.Log(log);
        }

        private void AddNewProject(string name)
        {
            // Replaces the current project with an empty one without closing anything first, so
            // callers must run CloseThis or CloseProject before it. Login, date, version and an
            // origin text are stored as metadata; the version is the executing assembly's version.
            project = new Project();
            project.SetName(name);

            this.Text = string.Format("{0} - {1}", name, "The Unscrambler X");
            //Generate metadata name, date, version etc.

            project.SetMetadata("login", GetUserName());
            project.SetMetadata("date", DateTime.Now.ToString());
            string ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            project.SetMetadata("version", ver);

            string origin = "Login: " + username;
            origin = origin + Environment.NewLine + "Version: " + ver;
            origin = origin + Environment.NewLine + "UserID: " + AuthInfo;
            project.SetMetadata("origin", origin);
            projectNavigator.AddNode(project, false);
            // Tabs from the previous project are closed, the Edit menu is shown and Delete is
            // disabled until something can be deleted.
            tabWorkspace.RemoveAllTabs();
            ToolStripItem[] spectra = dynaMenuStrip.GetMenuItemFromName("mnuEdit");
            if (spectra != null && spectra[0] != null)
            {
                spectra[0].Visible = true;
            }
            ToolStripItem[] tsmItem = dynaMenuStrip.GetMenuItemFromName("mnuDelete");
            if (tsmItem != null && tsmItem.Length > 0)
            {
                tsmItem[0].Enabled = false;
            }

            // Each new project starts a new audit log, whose first entry records its creation.
            ActionLogger.CreateNew();
            Audit("New project created");
        }

        private IMatrix GetWarningsMatrix()
        {
            // Builds an n-by-1 string matrix with one warning per row, for example three warnings
            // give a 3 × 1 matrix. It returns null when there are no warnings.
            if (warnings.Count == 0)
            {
                return null;
            }

            string name = "Warnings";
            DataType dType = DataType.STRING;
            IMatrix warningMatrix;
            warningMatrix = new Matrix(name, dType, new long[] { warnings.Count, 1 });
            for (int i = 0; i < warnings.Count; i++)
            {
                warningMatrix.SetElement(warnings[i], new long[] { i, 0 });
            }
            warningMatrix.SetMetadata("viewer", "grideditor");
            warningMatrix.SetMetadata("type", "warnings");
            return warningMatrix;
        }

        private bool IsValidResultName(string name)
        {
            // A name is free when FindNode finds no node with it under the project root; a root
            // node must exist, which AddResult ensures.
            TreeNode tnResult = projectNavigator.FindNode(projectNavigator.tvwNavigator.Nodes[0], name);
            if (tnResult == null)
            {
                return true;
            }
            return false;
        }

        private void OnSplitterMove(object sender, SplitterEventArgs e)
        {
            // The workspace is laid out again after the splitter moves.
            tabWorkspace.PerformLayout();
        }

        private void OnSplitterClick(object sender, EventArgs e)
        {
            // Keeps the Navigator check mark and the Info item's enabled state in line with the
            // splitter. Nothing changes unless menu.xml defines exactly one item with each name.
            ToolStripItem[] navMenu = dynaMenuStrip.GetMenuItemFromName("mnuNavigator");
            ToolStripItem[] infoMenu = dynaMenuStrip.GetMenuItemFromName("mnuInfo");
            if (navMenu.Length == 1 && infoMenu.Length ==1)
            {
                if (collapsibleSplitter.State == SplitterState.Collapseed)
                {
                    ToolStripMenuItem menuItem = (ToolStripMenuItem)navMenu[0];
                    menuItem.CheckState = CheckState.Unchecked;
                    ToolStripMenuItem menuItem2 = (ToolStripMenuItem)infoMenu[0];
                    menuItem2.Enabled = false;
                }
                else
                {
                    ToolStripMenuItem menuItem = (ToolStripMenuItem)navMenu[0];
                    menuItem.CheckState = CheckState.Checked;
                    ToolStripMenuItem menuItem2 = (ToolStripMenuItem)infoMenu[0];
                    menuItem2.Enabled = true;
                }
            }
        }

        private void LoadDragContent(IDataObject dropdata)
        {
            // Builds a matrix from dragged data. The first form has "rHeader", "cHeader" and
            // "content" entries, each an array of lines whose fields are separated by tabs; the
            // second form is plain tab-separated text.
            if (dropdata.GetDataPresent("rHeader") == true &&
                dropdata.GetDataPresent("cHeader") == true &&
                dropdata.GetDataPresent("content") == true)
            {
                StringBuilder[] rHeadersTxt = dropdata.GetData("rHeader") as StringBuilder[];
                StringBuilder[] cHeadersTxt = dropdata.GetData("cHeader") as StringBuilder[];
                StringBuilder[] contentTxt = dropdata.GetData("content") as StringBuilder[];

                List<string[]> rHeaders = new List<string[]>();
                List<string[]> cHeaders = new List<string[]>();
                List<string[]> content = new List<string[]>();
                for (int i = 0; i < rHeadersTxt.Length; i++)
                {
                    //Remove the last Enter
                    string sTemp = rHeadersTxt[i].ToString();
                    // The last line break of each entry is removed before splitting, so it does
                    // not create an empty final field.
                    sTemp = sTemp.Remove(sTemp.LastIndexOf(Environment.NewLine), Environment.NewLine.Length);
                    string[] temp = sTemp.Split(new string[] { "\t", Environment.NewLine }, StringSplitOptions.None);
                    rHeaders.Add(temp);
                }

                for (int i = 0; i < cHeadersTxt.Length; i++)
                {
                    //Remove the last Enter
                    string sTemp = cHeadersTxt[i].ToString();
                    sTemp = sTemp.Remove(sTemp.LastIndexOf(Environment.NewLine), Environment.NewLine.Length);
                    string[] temp = sTemp.Split(new string[] { "\t", Environment.NewLine }, StringSplitOptions.None);
                    cHeaders.Add(temp);
                }

                for (int i = 0; i < contentTxt.Length; i++)
                {
                    //Remove the last Enter
                    string sTemp = contentTxt[i].ToString();
                    sTemp = sTemp.Remove(sTemp.LastIndexOf(Environment.NewLine), Environment.NewLine.Length);
                    string[] temp = sTemp.Split(new string[] { "\t", Environment.NewLine }, StringSplitOptions.None);
                    content.Add(temp);
                }
                // Try to figure out the type of the matrix
                DataType type = DataType.FLOAT;

                // The whole matrix becomes STRING if the first field of any content row does not
                // parse as a float; otherwise it stays FLOAT.
                for (int i = 0; i < content.Count; i++)
                {
                    float tempFloat;
                    if (float.TryParse(content[i][0], out tempFloat) == false)
                    {
                        type = DataType.STRING;
                        break;
                    }
                }

                // The size comes from the number of content rows and the field count of the first
                // row. The row-header count is the field count of the first rHeader entry and the
                // column-header count is the number of cHeader entries. Each rHeader entry holds
                // one row's header values; each cHeader entry holds one header line across all
                // columns.
                IMatrix mat = new Matrix("DragData", type, new long[] { content.Count, content[0].Length });
                mat.SetHeaderCount(0, rHeaders[0].Length);
                mat.SetHeaderCount(1, cHeaders.Count);

                for (int i = 0; i < rHeaders.Count; i++)
                {
                    for (int j = 0; j < rHeaders[i].Length; j++)
                    {
                        mat.SetHeader(0, j, i, rHeaders[i][j]);
                    }
                }

                for (int i = 0; i < cHeaders.Count; i++)
                {
                    for (int j = 0; j < cHeaders[i].Length; j++)
                    {
                        mat.SetHeader(1, i, j, cHeaders[i][j]);
                    }
                }

                for (int i = 0; i < content.Count; i++)
                {
                    for (int j = 0; j < content[i].Length; j++)
                    {
                        mat.SetElement(content[i][j], new long[] { i, j });
                    }
                }

                // The matrix is wrapped in a new result and added like any import.
                IResult result = new Result(mat.GetName());
                mat.SetMetadata("annotation", "Data import by ExcelReader 1.0");
                Node nColumn = new Node(mat);
                result.AddRootNode(nColumn);
                AddResult(result);
                return;
            }

            // Copied from excel
            string tempString = (string)dropdata.GetData(typeof(System.String));
            if (tempString == null || tempString == string.Empty)
            {
                return;
            }
            //Remove the last Enter
            int lastNewLine = tempString.LastIndexOf(Environment.NewLine);
            if (lastNewLine >= 0)
            {
                tempString = tempString.Remove(lastNewLine, Environment.NewLine.Length);
            }
            string[] tempStrArray = tempString.Split(new string[] { "\r\n", "\r" }, StringSplitOptions.None);

            List<string[]> tempList = new List<string[]>();
            int loopNum = 0;
            // In case it is string type
            DataType cType = DataType.FLOAT;
            List<DataType> columnTypg = new List<DataType>();
            for (int i = 0; i < tempStrArray.Length; i++)
            {
                string[] strArray = tempStrArray[i].Split(new string[] { "\t" }, StringSplitOptions.None);
                loopNum = strArray.Length;
                tempList.Add(strArray);
                // Try to parse the first row to decide the column type.
                if (i == 0)
                {
                    // Column types come from the first row alone. A field that does not parse as a
                    // float makes its column STRING and the matrix MIXED. Example: "a\t1\r\nb\tx"
                    // gives columns STRING and FLOAT, and "x" in row two becomes NaN.
                    for (int j = 0; j < strArray.Length; j++)
                    {
                        float tmpFloat;
                        if (float.TryParse(strArray[j], out tmpFloat) == false)
                        {
                            //If the first one can't convert to float, we 
                            //assume the column data type set to string explicitly
                            columnTypg.Add(DataType.STRING);
                            cType = DataType.MIXED;
                        }
                        else
                        {
                            columnTypg.Add(DataType.FLOAT);
                        }
                    }
                }
            }
            IMatrix matt = new Matrix("DragData", cType, new long[] { tempStrArray.Length, loopNum });
            int rHeaderCount = 1;
            int cHeaderCount = 1;

            // One header row and one header column are created, with empty values and string type.
            matt.SetHeaderCount(0, rHeaderCount);
            matt.SetHeaderCount(1, cHeaderCount);
            for (int i = 0; i < rHeaderCount; i++)
            {
                for (int j = 0; j < tempStrArray.Length; j++)
                {
                    matt.SetHeader(0, i, j, null);
                    matt.SetHeaderType(0, i, DataType.STRING);
                }
            }

            for (int i = 0; i < cHeaderCount; i++)
            {
                for (int j = 0; j < loopNum; j++)
                {
                    matt.SetHeader(1, i, j, null);
                    matt.SetHeaderType(1, i, DataType.STRING); //The content is string then header is string also
                    matt.SetColumnDataType(j, columnTypg[j]);
                }
            }
            // In a MIXED matrix, string columns copy their text and use "" where a row is short;
            // float columns convert, with NaN on failure, including a missing field.
            if (cType != DataType.FLOAT)
            {
                for (int i = 0; i < tempStrArray.Length; i++)
                {
                    for (int j = 0; j < loopNum; j++)
                    {
                        if (columnTypg[j] != DataType.FLOAT)
                        {
                            if (j < tempList[i].Length)
                            {
                                // here is only string conversion, In case of string parsing failing.
                                matt.SetElement(tempList[i][j], new long[] { i, j });
                            }
                            else
                            {
                                matt.SetElement("", new long[] { i, j });
                            }
                        }
                        else
                        {
                            // Try to convert to float, NaN if it fails.
                            try
                            {
                                matt.SetElement((float)Convert.ToDouble(tempList[i][j]), new long[] { i, j });
                            }
                            catch
                            {
                                matt.SetElement(float.NaN, new long[] { i, j });
                            }
                        }
                    }
                }
            }
            else
            {
                // In an all-float matrix every cell is converted; fields that do not parse and
                // missing fields both become NaN through the catch.
                for (int i = 0; i < tempStrArray.Length; i++)
                {
                    for (int j = 0; j < loopNum; j++)
                    {
                        // Try to convert to float, NaN if it fails.
                        try
                        {
                            matt.SetElement((float)Convert.ToDouble(tempList[i][j]), new long[] { i, j });
                        }
                        catch
                        {
                            matt.SetElement(float.NaN, new long[] { i, j });
                        }
                    }
                }
            }

            // The matrix is added as a new result like any import.
            IResult resul = new Result(matt.GetName());
            matt.SetMetadata("annotation", "Data import by ExcelReader 1.0");
            Node Column = new Node(matt);
            resul.AddRootNode(Column);
            AddResult(resul);
        }

        private void MainApplication_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Dropped files are loaded one by one through LoadFile; any other data is parsed as
            // dragged content.
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string s in files)
                {
                    LoadFile(s);
                }
            }
            else
            {
                LoadDragContent(e.Data);
            }
        }

        private void MainApplication_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Accepts a file drop only if every file is valid; the first invalid file rejects the
            // whole drop. File drops are also refused while more than one form is open.
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
                for (int i = 0; i < filenames.Length; i++)
                {
                    if (IsValidFile(filenames[i]) == true)
                    {
                        //when more than 1 instance, so far drag is not allowed
                        if (Application.OpenForms.Count > 1)
                        {
                            e.Effect = DragDropEffects.None;
                            break;
                        }
                        e.Effect = DragDropEffects.Copy;
                   }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                }
            }
            else
            {                
                // Any non-file data is accepted as a copy; LoadDragContent checks it on drop.
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void OnKeyDown (object sender, KeyEventArgs e)
        { 
            // F1 shows the framework help topic only when no tabs are open. KeyPreview, set in
            // OnApplicationLoad, lets the form see the key before child controls; with tabs open,
            // the key is left to them.
            if ((e.KeyCode == Keys.F1) && (tabWorkspace.GetTabCount() == 0))
            {
                ShowHelp("Application framework", "core.htm");
                e.Handled = true;
            }
        }

        private void OnToolHelp(object sender, EventArgs e)
        {
            ShowHelp (0);
        }
        public Form GetMainWindow()
        {               
            // Calls from other threads are re-invoked on the UI thread so callers receive the form
            // on the correct thread.
            if (this.InvokeRequired)
            {
                GetMainWindowDelegate dlg = new GetMainWindowDelegate(this.GetMainWindow);
                return (Form)this.Invoke(dlg);
            }
            return this;
        }

        private void OnToolbarMenu_Click(object sender, EventArgs e)
        {
            // Finds the toolbar by the clicked entry's text: "Standard" is the standard toolbar,
            // whose Text InitializeComp sets to that word; otherwise the plugin toolbar in tsItems
            // with the same Text is used. Clicking toggles its visibility and the entry's check
            // mark.
            ToolStrip tp = null;
            // If the toolbar is the standard
            if (((ToolStripMenuItem)sender).Text != "Standard")
            {
                for (int i = 0; i < tsItems.Count; i++)
                {
                    if (tsItems[i].Text == ((ToolStripMenuItem)sender).Text)
                    {
                        tp = tsItems[i];
                        break;
                    }
                }
            }
            else
            {
                tp = strpStandard;
            }

            if (tp.Visible == false)
            {
                tp.Visible = true;
                ((ToolStripMenuItem)sender).Checked = true;
            }
            else
            {
                tp.Visible = false;
                ((ToolStripMenuItem)sender).Checked = false;
            }
            // The container and its top panel are made visible so a toolbar being shown again can
            // appear.
            tsContainer.Show();
            tsContainer.Visible = true;
            tsContainer.TopToolStripPanelVisible = true;
        }
        
        private void Toobar_MouseClick(object sender, MouseEventArgs e)
        {           
            // A right click opens the toolbar context menu at the strip's location plus the click
            // offset, in the container's coordinates.
            if (e.Button == MouseButtons.Right)
            {
                int xx, yy;
                Point p = ((ToolStrip)sender).Location;
                xx = p.X+ e.X;
                yy = ((ToolStrip)sender).Location.Y + e.Y;
                ShowContextMenu(tsContainer, xx, yy);
            }
        }

        private void dynaMenuStrip_MouseClick(object sender, MouseEventArgs e)
        {
            // A right click on the menu bar opens the same toolbar context menu.
            if (e.Button == MouseButtons.Right)
            {
                int xx, yy;
                Point p = ((DynaMenuStrip)sender).Location;
                xx = p.X+e.X; 
                yy = ((DynaMenuStrip)sender).Location.Y + e.Y;
                ShowContextMenu(dynaMenuStrip,xx,yy);
            }
        }

        private void tsContainer_TopToolStripPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ShowContextMenu(tsContainer, e.X, e.Y);
            }
        }
        
        private void CreateContextMenuStrip()
        {
            // Resets the context menu to the single checked "Standard" entry, reusing the existing
            // strip if there is one; AddToolbar appends plugin entries after it.
            if (cMenustrp != null)
            {
                cMenustrp.Items.Clear();
            }
            else
            {
                cMenustrp = new ContextMenuStrip();
            }
            ToolStripMenuItem standardItem = new ToolStripMenuItem("Standard");
            standardItem.Checked = true;
            standardItem.Click += new EventHandler(OnToolbarMenu_Click);
            cMenustrp.Items.Add(standardItem);
        }

        private void CheckContextMenuStatus()
        {
            // Updates the check marks to match toolbar visibility before the menu is shown. Plugin
            // entries are updated only when there are more than two items, that is two or more
            // plugin toolbars, and entry i + 1 is matched with tsItems[i].
            if (!strpStandard.Visible)
            {
                ((ToolStripMenuItem)cMenustrp.Items[0]).Checked = false;
            }
            else
            {
                ((ToolStripMenuItem)cMenustrp.Items[0]).Checked = true;
            }

            if (cMenustrp.Items.Count > 2)
            {
                for (int i = 0; i < tsItems.Count; i++)
                {
                    if (!tsItems[i].Visible)
                    {
                        ((ToolStripMenuItem)cMenustrp.Items[i + 1]).Checked = false;
                    }
                    else
                    {
                        ((ToolStripMenuItem)cMenustrp.Items[i + 1]).Checked = true;
                    }
                }
            }
        }

        private void LoadHelpSystem()
        {
            // Help is set up at the end of load; ShowHelp must not be called before that.
            helper = new HelpIndexer();
            helper.SetApplication(this);  
        }

        public void ShowHelp(string section, string topic)
        {
            helper.ShowHelp(section, topic);
        }

        public void ShowHelp(int mode)
        {
            helper.ShowHelp(mode);
        }

        private void ShowContextMenu(Control ctrl, int x, int y)
        {
            // The menu is created on first use, and an existing one has its check marks updated
            // before it is shown.
            if (cMenustrp != null)
            {
                CheckContextMenuStatus();
                cMenustrp.Show(ctrl, x, y);
            }
            else
            {
                CreateContextMenuStrip();
                cMenustrp.Show(ctrl, x, y);
            }
        }

        public void ChangeMenu(string[] keys, bool enable)
        {            
            // Enables or disables every menu item that GetMenuItemFromName returns for each name.
            for (int i = 0; i < keys.Length; i++)
            {
                ToolStripItem[] tempMenu = dynaMenuStrip.GetMenuItemFromName(keys[i]);
                foreach (ToolStripItem menu in tempMenu)
                {
                    menu.Enabled = enable;
                }
            }
        }
        public void ChangePlotMenu(bool enable)
        {            
            // Sets all direct children of the Plot menu at once; their submenus are not touched.
            ToolStripMenuItem plotsMenu = (ToolStripMenuItem)dynaMenuStrip.Items["mnuPlot"];
            for (int i = 0; i < plotsMenu.DropDownItems.Count; i++)
            { 
                plotsMenu.DropDownItems[i].Enabled = enable;
            }            
        }
        private void MainApplication_Shown(object sender, EventArgs e)
        {
            // Chooses what to load once the window is shown. currentSaveFile is tried first, then
            // the first command-line argument, or the last open file from the configuration when
            // there is none. LoadFile reports true for any project file it passes to OpenProject,
            // so a new project is created only when no candidate was loaded that way.
            bool loaded = false;
            if (string.Compare(currentSaveFile, string.Empty) != 0 && File.Exists(currentSaveFile))
            {
                bool isOpen = this.LoadFile(currentSaveFile);
                if (isOpen)
                {
                    loaded = true;
                }
            }

            if (!loaded)
            {
                string path = string.Empty;
                string[] arg = Environment.GetCommandLineArgs();
                if (arg.Length > 1)
                {
                    path = arg[1];
                }
                else
                {
                    path = config.GetLastOpenFile();
                }

                if (path != null && string.Compare(path, string.Empty) != 0 && File.Exists(path))
                {
                    bool isOpen = this.LoadFile(path);
                    if (isOpen)
                    {
                        loaded = true;
                    }
                }
            }

            //Start the project if not loaded from command line and not loaded last.
            if (!loaded)
            {
                AddNewProject("New Project");
                this.Text = string.Format("New Project - {0}", "The Unscrambler X");
            }
        }

        # region Utility

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Handles WM_COPYDATA from other processes by reading the payload as an ANSI string.
            // "Full" switches the license type to commercial; "IsClient" is answered with the
            // ISCLIENT code when the license is a client license; any other text is taken as a
            // file path, loaded after restoring a minimized window. Other messages go to the base
            // handler.
            if (m.Msg == Xutility.WM_COPYDATA)
            {
                COPYDATASTRUCT cs = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                System.IntPtr lpPointer = new System.IntPtr(cs.lpData);
                string QueryStr = Marshal.PtrToStringAnsi(lpPointer);

                if (QueryStr.CompareTo("Full") == 0)
                {
                    Xutility.ApplicationLicenseType = LicenseType.Commercial;
                }
                else if (QueryStr.CompareTo("IsClient") == 0)
                {
                    if (Xutility.ApplicationLicenseType == LicenseType.Client)
                    {
                        Int32 result = (Int32)Xutility.MSG_TYPE.ISCLIENT;
                        System.IntPtr resultPtr = new System.IntPtr(result);
                        m.Result = resultPtr;
                    }

                }
                else
                {
                    // Restore form if its minimized.
                    if (this.WindowState == FormWindowState.Minimized)
                        this.WindowState = FormWindowState.Maximized;
                    // The path goes through LoadFile, so projects and plugin-readable files are
                    // both accepted.
                    this.LoadFile(QueryStr);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Reads the company and user name from the per-user registry; each is null when missing.
        /// </summary>
        public void GetUserInfo(out string company, out string name)
        {
            //First  get the company name
            company = GetStringRegistryValue("company", null);
            //Next  get the User Name
            name = GetStringRegistryValue("name", null);            
        }

        private string GetStringRegistryValue(string key, string defaultValue)
        {           
            string Camosoftware = "Software"; // The software root key            
            string softwareName = "ELROTIA"; // The vendor key
            // Looks under HKEY_CURRENT_USER\Software, then the vendor subkey, then the key named
            // by GetAppName. It returns defaultValue when a key or the value is missing. The value
            // must be a string, because of the casts.
            RegistryKey softwareKey = Registry.CurrentUser.OpenSubKey(Camosoftware, false).OpenSubKey(softwareName, false);
            if (softwareKey != null)
            {
                //Then pass in the return key.
                RegistryKey appKey = softwareKey.OpenSubKey(GetAppName(), false);
                if (appKey != null)
                {
                    string val = (string)appKey.GetValue(key);
                    if (val == null)
                    {
                        foreach (string k in appKey.GetValueNames())
                        {
                            //get registry string only because we pass in the value as a string.
                            if (k == key)
                                return (string)appKey.GetValue(k);
                        }
                    }
                    else
                    {
                        return val;
                    }
                }
            }
            return defaultValue;
        }

        private static string GetAppName()
        {
            //Get the application name, which is UnscrambleX  and the version number.
            string appName = "The Unscrambler X";
            string appVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();          
                        
            return appName + "\\" + appVersion;
        }
        # endregion        
       
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which holds timer1.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainApplication));
            this.dynaMenuStrip = new ELROTIA.Components.DynaMenuStrip();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusSpacer = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripMatrixMode = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripMatrixValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripMatrixSize = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel = new System.Windows.Forms.Panel();
            this.tabWorkspace = new ELROTIA.Components.Workspace();
            this.collapsibleSplitter = new ELROTIA.Components.CollapsibleSplitter();
            this.projectNavigator = new ELROTIA.Components.ProjectNavigator();
            this.strpStandard = new System.Windows.Forms.ToolStrip();
            this.strpNew = new System.Windows.Forms.ToolStripButton();
            this.strpOpen = new System.Windows.Forms.ToolStripButton();
            this.strpSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.strpHelp = new System.Windows.Forms.ToolStripButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tsContainer = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip.SuspendLayout();
            this.panel.SuspendLayout();
            this.strpStandard.SuspendLayout();
            this.tsContainer.ContentPanel.SuspendLayout();
            this.tsContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // dynaMenuStrip
            // 
            this.dynaMenuStrip.AccessibleName = "Toolbar";
            this.dynaMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.dynaMenuStrip.MainApp = null;
            this.dynaMenuStrip.Name = "dynaMenuStrip";
            this.dynaMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.dynaMenuStrip.Size = new System.Drawing.Size(707, 24);
            this.dynaMenuStrip.TabIndex = 0;
            this.dynaMenuStrip.XmlPath = null;
            this.dynaMenuStrip.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dynaMenuStrip_MouseClick);
            this.dynaMenuStrip.MenuDeactivate += new System.EventHandler(this.MenuDeactivate);
            // 
            // statusStrip
            // 
            this.statusStrip.AccessibleName = "Status bar";
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusText,
            this.toolStripStatusSpacer,
            this.statusProgress,
            this.toolStripMatrixMode,
            this.toolStripMatrixValue,
            this.toolStripStatusLabel1,
            this.toolStripMatrixSize});
            this.statusStrip.Location = new System.Drawing.Point(0, 432);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(707, 22);
            this.statusStrip.TabIndex = 3;
            // 
            // toolStripStatusText
            // 
            this.toolStripStatusText.Name = "toolStripStatusText";
            this.toolStripStatusText.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusSpacer
            // 
            this.toolStripStatusSpacer.AccessibleName = "Status text";
            this.toolStripStatusSpacer.Name = "toolStripStatusSpacer";
            this.toolStripStatusSpacer.Size = new System.Drawing.Size(549, 17);
            this.toolStripStatusSpacer.Spring = true;
            // 
            // statusProgress
            // 
            this.statusProgress.AccessibleName = "Progress bar";
            this.statusProgress.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.statusProgress.Name = "statusProgress";
            this.statusProgress.Size = new System.Drawing.Size(100, 16);
            this.statusProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // toolStripMatrixMode
            // 
            this.toolStripMatrixMode.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripMatrixMode.Name = "toolStripMatrixMode";
            this.toolStripMatrixMode.Size = new System.Drawing.Size(4, 17);
            // 
            // toolStripMatrixValue
            // 
            this.toolStripMatrixValue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMatrixValue.Name = "toolStripMatrixValue";
            this.toolStripMatrixValue.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(37, 17);
            this.toolStripStatusLabel1.Text = "          ";
            // 
            // toolStripMatrixSize
            // 
            this.toolStripMatrixSize.Name = "toolStripMatrixSize";
            this.toolStripMatrixSize.Size = new System.Drawing.Size(0, 17);
            // 
            // panel
            // 
            this.panel.Controls.Add(this.tabWorkspace);
            this.panel.Controls.Add(this.collapsibleSplitter);
            this.panel.Controls.Add(this.projectNavigator);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(707, 383);
            this.panel.TabIndex = 4;
            // 
            // tabWorkspace
            // 
            this.tabWorkspace.AccessibleDescription = "Shows data and plots";
            this.tabWorkspace.AccessibleName = "Workspace";
            this.tabWorkspace.BackColor = System.Drawing.SystemColors.Control;
            this.tabWorkspace.BackgroundImage = global::Oblevex.Properties.Resources.GenX_wallpaper;
            this.tabWorkspace.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tabWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabWorkspace.IsModified = false;
            this.tabWorkspace.Location = new System.Drawing.Point(159, 0);
            this.tabWorkspace.Name = "tabWorkspace";
            this.tabWorkspace.Size = new System.Drawing.Size(548, 383);
            this.tabWorkspace.TabIndex = 4;
            this.tabWorkspace.Text = "workspace1";
            // 
            // collapsibleSplitter
            // 
            this.collapsibleSplitter.AnimationDelay = 20;
            this.collapsibleSplitter.AnimationStep = 20;
            this.collapsibleSplitter.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.collapsibleSplitter.BorderStyle3D = System.Windows.Forms.Border3DStyle.Flat;
            this.collapsibleSplitter.ControlToHide = this.projectNavigator;
            this.collapsibleSplitter.ExpandParentForm = false;
            this.collapsibleSplitter.Location = new System.Drawing.Point(154, 0);
            this.collapsibleSplitter.Name = "collapsibleSplitter";
            this.collapsibleSplitter.State = ELROTIA.Components.SplitterState.Expanded;
            this.collapsibleSplitter.TabIndex = 3;
            this.collapsibleSplitter.TabStop = false;
            this.collapsibleSplitter.UseAnimations = false;
            this.collapsibleSplitter.VisualStyle = ELROTIA.Components.VisualStyles.Office2003;
            this.collapsibleSplitter.Click += new System.EventHandler(this.OnSplitterClick);
            this.collapsibleSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.OnSplitterMove);
            // 
            // projectNavigator
            // 
            this.projectNavigator.AccessibleDescription = "Shows project structure";
            this.projectNavigator.AccessibleName = "Project tree";
            this.projectNavigator.Dock = System.Windows.Forms.DockStyle.Left;
            this.projectNavigator.Location = new System.Drawing.Point(0, 0);
            this.projectNavigator.Name = "projectNavigator";
            this.projectNavigator.Size = new System.Drawing.Size(154, 383);
            this.projectNavigator.TabIndex = 2;
            // 
            // strpStandard
            // 
            this.strpStandard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.strpNew,
            this.strpOpen,
            this.strpSave,
            this.toolStripSeparator1,
            this.strpHelp});
            this.strpStandard.Location = new System.Drawing.Point(0, 24);
            this.strpStandard.Name = "strpStandard";
            this.strpStandard.Size = new System.Drawing.Size(707, 25);
            this.strpStandard.TabIndex = 5;
            this.strpStandard.Text = "toolStrip1";
            // 
            // strpNew
            // 
            this.strpNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.strpNew.Image = global::Oblevex.Properties.Resources.insert_data__matrix_24;
            this.strpNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.strpNew.Name = "strpNew";
            this.strpNew.Size = new System.Drawing.Size(23, 22);
            this.strpNew.Text = "Data Matrix";
            this.strpNew.Click += new System.EventHandler(this.MenuItemOnClick_AddMatrix);
            // 
            // strpOpen
            // 
            this.strpOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.strpOpen.Image = ((System.Drawing.Image)(resources.GetObject("strpOpen.Image")));
            this.strpOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.strpOpen.Name = "strpOpen";
            this.strpOpen.Size = new System.Drawing.Size(23, 22);
            this.strpOpen.Text = "&Open (Ctrl + O)";
            this.strpOpen.Click += new System.EventHandler(this.MenuItemOnClick_Open);
            // 
            // strpSave
            // 
            this.strpSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.strpSave.Image = ((System.Drawing.Image)(resources.GetObject("strpSave.Image")));
            this.strpSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.strpSave.Name = "strpSave";
            this.strpSave.Size = new System.Drawing.Size(23, 22);
            this.strpSave.Text = "&Save (Ctrl + S)";
            this.strpSave.Click += new System.EventHandler(this.MenuItemOnClick_Save);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // strpHelp
            // 
            this.strpHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.strpHelp.Image = ((System.Drawing.Image)(resources.GetObject("strpHelp.Image")));
            this.strpHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.strpHelp.Name = "strpHelp";
            this.strpHelp.Size = new System.Drawing.Size(23, 22);
            this.strpHelp.Text = "He&lp";
            this.strpHelp.Click += new System.EventHandler(this.OnToolHelp);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // tsContainer
            // 
            this.tsContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // tsContainer.BottomToolStripPanel
            // 
            this.tsContainer.BottomToolStripPanelVisible = false;
            // 
            // tsContainer.ContentPanel
            // 
            this.tsContainer.ContentPanel.AutoScroll = true;
            this.tsContainer.ContentPanel.Controls.Add(this.panel);
            this.tsContainer.ContentPanel.Size = new System.Drawing.Size(707, 383);
            this.tsContainer.LeftToolStripPanelVisible = false;
            this.tsContainer.Location = new System.Drawing.Point(0, 24);
            this.tsContainer.Name = "tsContainer";
            // 
            // tsContainer.RightToolStripPanel
            // 
            this.tsContainer.RightToolStripPanelVisible = false;
            this.tsContainer.Size = new System.Drawing.Size(707, 408);
            this.tsContainer.TabIndex = 5;
            this.tsContainer.Text = "toolStripContainer1";
            // 
            // tsContainer.TopToolStripPanel
            // 
            this.tsContainer.TopToolStripPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tsContainer_TopToolStripPanel_MouseUp);
            // 
            // MainApplication
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(707, 454);
            this.Controls.Add(this.strpStandard);
            this.Controls.Add(this.statusStrip);            
            this.Controls.Add(this.tsContainer);
            this.Controls.Add(this.dynaMenuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.dynaMenuStrip;
            this.Name = "MainApplication";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "The Unscrambler X";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainApplication_DragDrop);
            this.Shown += new System.EventHandler(this.MainApplication_Shown);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainApplication_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnApplicationLoad);

            
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panel.ResumeLayout(false);
            this.strpStandard.ResumeLayout(false);
            this.strpStandard.PerformLayout();
            this.tsContainer.ContentPanel.ResumeLayout(false);
            this.tsContainer.ResumeLayout(false);
            this.tsContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void MenuDeactivate(object sender, EventArgs e)
        {
            // Closing a menu clears the hover text its items put in the status bar.
            SetStatusBarText("", 0);
        }

        //Menu item actions ... 
        #region Menu Handlers
        private void RecentFileOpen(object sender, EventArgs e)
        {
            // The menu item's Tag holds the full path. A failed open removes the entry from the
            // menu and from the configuration; a successful one re-records it through AddMRUList.
            // Some failure codes are also blinked on the status bar.
            ToolStripMenuItem mItem = (ToolStripMenuItem)sender;
            Audit("opent recent project");
            int ret = OpenProject((string)mItem.Tag);
            if (ret != (int)Xutility.OpenFolderRet.success)
            {
                //remove it if file not exists
                ToolStripMenuItem fileMenu = (ToolStripMenuItem)this.dynaMenuStrip.Items["mnuFile"];
                ToolStripMenuItem mruMenu = (ToolStripMenuItem)fileMenu.DropDownItems["mnuRecent"];
                mruMenu.DropDownItems.Remove(mItem);
                config.RemoveFromMRU((string)mItem.Tag);
            }
            else
            {
                // File opened successfully , re-organize the list if needed
                AddMRUList((string)mItem.Tag);
            }

            switch ((Xutility.OpenFolderRet)ret)
            {
                case Xutility.OpenFolderRet.fileNotFound:
                    SetStatusBarTextBlink("File does not exists!", 0);
                    break;

                case Xutility.OpenFolderRet.others:
                    SetStatusBarTextBlink("Invalid file!", 0);
                    break;

                default:
                    break;
            }
        }

        private void MenuItemOnClick_Exit(object sender, EventArgs e)
        {
            // Close goes through OnClosing, which may ask to save or cancel.
            Close();
        }

        private void MenuItemOnClick_New(object sender, EventArgs e)
        {
            // The last-open setting is cleared even when the user cancels the close prompt. After
            // a confirmed close, a new project is created and its name opened for editing.
            DialogResult dr = CloseThis();
            config.SetLastOpenFile(string.Empty);//Close means we don't want this open next time.
            if (dr == DialogResult.Cancel)
            {
                return;
            }
            AddNewProject("New Project");
            projectNavigator.StartSeletedNodeRename();
        }

        private bool DoesDataExist()
        {
            // Save commands need a project; without one a warning is shown.
            if (project == null)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}", "There is no data to save"), "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void MenuItemOnClick_Save(object sender, EventArgs e)
        {
            if (DoesDataExist())
            {
                // Pending edits in the active control are updated before saving.
                tabWorkspace.UpdateActiveControl();
                Save();
            }
        }

        private void MenuItemOnClick_Close(object sender, EventArgs e)
        {
            // Closing clears the last-open setting so this project is not reopened on the next
            // start.
            CloseThis();
            config.SetLastOpenFile(string.Empty);//Close means we don't want this open next time.
        }

        private DialogResult CloseThis()
        {
            //if something is loaded, then close it.
            if (project != null && projectNavigator.tvwNavigator.Nodes.Count > 0)
            {
                // Closes the open project, asking first if the root node is modified. Yes saves
                // and closes unless the save was cancelled, No closes without saving, and Cancel
                // leaves everything open. An unmodified project closes silently, and with no
                // project open Yes is returned. Callers treat Cancel as "abort".
                TabNodeAssociation tn = projectNavigator.tvwNavigator.Nodes[0].Tag as TabNodeAssociation;
                if (tn.IsModified == true)
                {
                    DialogResult ret = MessageBox.Show(string.Format("Save changes to {0}?", project.GetName()), "The Unscrambler X", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (ret == DialogResult.Yes)
                    {
                        ret = Save();
                        //If Save/SaveAs is not cancelled
                        //Closeproject 
                        if( ret != DialogResult.Cancel)                        
                            CloseProject();

                        return ret;
                    }
                    else if (ret == DialogResult.No)
                    {
                        CloseProject();
                    }
                    return ret;
                }
                else
                {
                    CloseProject();
                    Audit("project Closed");
                }
            }
            return DialogResult.Yes;
        }

        private DialogResult Save()
        {
            // A project that has never been saved goes to SaveAs.
            if (currentSaveFile == null || string.Compare(currentSaveFile, string.Empty) == 0)
            {
                return SaveAs();
            }
            //Add this to the recently opened list...
            config.SaveNewFilePath(currentSaveFile);
            // A version entry is added to the audit log only when there are changes; the whole
            // project is saved even if nothing changed.
            TabNodeAssociation tn = projectNavigator.tvwNavigator.Nodes[0].Tag as TabNodeAssociation;
            if (tn.IsModified == true)
            {
                Audit("Project saved with version : "
                    + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }
            // A failed save returns Cancel, which keeps CloseThis from closing the project.
            if (SaveProject(currentSaveFile, projectNavigator.tvwNavigator.Nodes[0].Text) != 0)
            {
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        private DialogResult SaveAs()
        {
            // The chosen file must end in ".unsb"; any other extension is reported in the status
            // bar and returns Cancel.
            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.DefaultExt = ".unsb";
            saveDlg.Filter = "The Unscrambler X (*.unsb)|*.unsb";
            saveDlg.FileName = project.GetName();
            DialogResult result = saveDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsb") != 0)
                {
                    //display an message and return to saving operation
                    SetStatusBarText("File extension is not correct, Please use only \".unsb\"", 0);
                    return DialogResult.Cancel;
                }
                // The version and origin metadata are refreshed to the current build and user
                // before writing.
                if (projectNavigator.tvwNavigator.Nodes.Count > 0)
                {
                    string ver = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    project.SetMetadata("version", ver);

                    string origin = "Login: " + username;
                    origin = origin + Environment.NewLine + "Version: " + ver;
                    origin = origin + Environment.NewLine + "UserID: " + AuthInfo;
                    project.SetMetadata("origin", origin);
                    TreeNode tnode = projectNavigator.tvwNavigator.Nodes[0];
                    TabNodeAssociation tn = tnode.Tag as TabNodeAssociation;

                    //Ensure all datasets are potentially saveable.
                    if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsx") == 0)
                    {
                        if (Xutility.ProjectType == Xutility.FileType.UXB)
                        {
                            traverseTree(tnode, true);
                        }

                        Xutility.ProjectType = Xutility.FileType.UXD;
                    }
                    else if (Path.GetExtension(saveDlg.FileName).CompareTo(".unsb") == 0)
                    {
                        if (Xutility.ProjectType == Xutility.FileType.UXD)
                        {
                            traverseTree(tnode, true);
                        }

                        Xutility.ProjectType = Xutility.FileType.UXB;
                    }

                    try
                    { 
                          // A modified project is written from scratch into a new temp folder by
                          // SaveChanges. An unmodified project that already has an archive is
                          // rewritten from its existing working folder. An unmodified project
                          // without an archive is flagged modified and written by SaveChanges.
                          if (tn.IsModified)
                        {
                            result = SaveChanges(saveDlg.FileName);
                        }
                        else
                        {
                            //Re-save the .unsb file again
                            //It can be done by compressing the contents of currentSaveFile in a temp dir instead of saving it from scratch
                            if (currentSaveFile != null && currentSaveFile != string.Empty)
                            {
                                try
                                {
                                    SetStatusBarText("Saving...", 0);
                                    Application.UseWaitCursor = true;

                                    Application.DoEvents();

                                    string filePath = saveDlg.FileName;
                                    // The new path must be writable and must differ from the
                                    // current archive; otherwise Cancel is returned.
                                    bool bresult = CheckBeforSave(ref filePath);
                                    if (bresult == false || currentSaveFile == filePath)
                                    {
                                        return DialogResult.Cancel;
                                    }

                                    AddMRUList(filePath);
                                    // The root is flagged modified while writing and cleared once
                                    // the new archive is written, so a failure leaves it flagged
                                    // and closing will ask to save again.
                                    tn.IsModified = true;
                                    string projName = Path.GetFileNameWithoutExtension(filePath);
                                    xLockManger.UnlockAll();

                                    this.Text = string.Format("{0} - {1}", projName, "The Unscrambler X");
                                    // The project XML and layout are rewritten under the new name
                                    // into the existing working folder, which is zipped to the new
                                    // path and locked. The new path becomes the current archive.
                                    projectNavigator.SaveXML(Xutility.DecompressFolder, projName);
                                    tabWorkspace.IsModified = true;
                                    tabWorkspace.SaveXML(Xutility.DecompressFolder);
                                    CompressFolder(Xutility.DecompressFolder, filePath);
                                    xLockManger.AddFolderToLock(Xutility.DecompressFolder);
                                    xLockManger.AddFileToLock(filePath);
                                    currentSaveFile = filePath;
                                    tn.IsModified = false;
                                    SetStatusBarText("Ready", 0);
                                    Audit(string.Format("Project saved as {0} with version: {1}", saveDlg.FileName, ver));
                                }
                                catch
                                {                                   
                                    Audit("Project saving failed");
                                    SetStatusBarText("Failed", 0);
                                }
                                finally
                                {
                                    Application.UseWaitCursor = false;
                                    Cursor.Current = Cursors.Default;
                                }
                            }
                            else
                            {
                                tn.IsModified = true;
                                result = SaveChanges(saveDlg.FileName);
                            }
                        }
                    }
                    catch (PathTooLongException ex)
                    {
                        // Failures are audited, logged and shown to the user, and SaveAs then
                        // returns the dialog's result.
                        Audit("Project saving failed");
                        Log(ex.StackTrace, LogLevel.CORE_LOG_LEVEL);
                        System.Windows.Forms.MessageBox.Show(ex.Message, "Save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        SetStatusBarText("Failed.", 0);
                    }
                    catch (Exception ex)
                    {
                        Audit("Project saving is Failed");
                        Log(ex.StackTrace, LogLevel.CORE_LOG_LEVEL);
                        System.Windows.Forms.MessageBox.Show(ex.Message, "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        SetStatusBarText("Failed.", 0);
                    }
                }
                else
                {                   
                    result = DialogResult.Cancel;
                }
            }
            return result;
        }

        //Save changes thought it is modified
        private DialogResult SaveChanges(string filePath)
        {
            // Writes the project to filePath from a new, empty temp folder. Every node is flagged
            // modified first, so everything is written to that folder. The path is added to the
            // recent list before writing, and currentSaveFile and the last-open setting are
            // updated only on success.
            try
            {
                string projName = System.IO.Path.GetFileNameWithoutExtension(filePath);
                string s = GetTempFile(System.IO.Path.GetFileNameWithoutExtension(projName));

                traverseTree(projectNavigator.tvwNavigator.Nodes[0], true);
                // The shared working folder becomes the new temp path, which SaveProject writes
                // into.
                Xutility.DecompressFolder = s;               
                AddMRUList(filePath);
                if (SaveProject(filePath, projName) != 0)
                {
                    return DialogResult.Cancel;
                }
                Audit("Project saved with version : "
                    + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                currentSaveFile = filePath;
                config.SetLastOpenFile(currentSaveFile);
            }
            catch
            {              
                Audit("Project saving is failed");
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        private void MenuItemOnClick_SaveAs(object sender, EventArgs e)
        {
            if (DoesDataExist())
            {
                SaveAs();
            }
        }

        private void MenuItemOnClick_Open(object sender, EventArgs e)
        {
            OpenFileDialog fileOpenDlg = new OpenFileDialog();
            fileOpenDlg.Multiselect = false;
            // The Open dialog accepts only .unsb archives; a successful open is added to the
            // recent list.
            fileOpenDlg.Filter = "The Unscrambler X (*.unsb)|*.unsb";
            if (fileOpenDlg.ShowDialog() == DialogResult.OK)
            {
                // File opened successfully , re-organize the list if needed
                if (OpenProject(fileOpenDlg.FileName) == (int)Xutility.OpenFolderRet.success)
                {
                    AddMRUList(fileOpenDlg.FileName); // add the file in MRU
                }
            }
        }

        private void MenuItemOnClick_Audit(object sender, EventArgs e)
        {
            // Shows the audit log viewer for this application.
            frmLogViewer logViewer = new frmLogViewer(this);
            logViewer.ShowDialog();
        }

        private void MenuItemOnClick_Print(object sender, EventArgs e)
        {
            // Prints the active control by calling a public parameterless Print method found by
            // reflection; controls without one get an error message.
            Control ctrl = tabWorkspace.GetActiveControl();
            if (ctrl != null)
            {               
                System.Reflection.MethodInfo info = ctrl.GetType().GetMethod("Print");                
                
                if (info != null)
                {
                    info.Invoke(ctrl, null);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Can not print current selection", "Print Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void MenuItemOnClick_PrintPreview(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show the print preview here");
        }

        private void MenuItemOnClick_PageSetup(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show the printer page setup");
        }

        private void MenuItemOnClick_Protect(object sender, EventArgs e)
        {
            // Decides what to do from the item's current text. With the protect label, the user
            // enters a password and ChangePassword re-encrypts the saved archive. If the project
            // has no archive yet, ChangePassword returns false and the password is only stored for
            // the first save. An empty entry or a cancelled dialog leaves the password empty.
            ToolStripMenuItem mItem = sender as ToolStripMenuItem;
            if (mItem != null)
            {
                string tPassword = string.Empty;
                frmPasswordProtection passwdDlg = new frmPasswordProtection();
                if (mItem.Text.CompareTo(protectName) == 0)  // Protect the file
                {
                    passwdDlg.PasswordLebel = "Enter password to protect file:";
                    if (passwdDlg.ShowDialog() == DialogResult.OK)
                    {
                        tPassword = passwdDlg.Password;
                    }

                    if (tPassword.CompareTo(string.Empty) != 0)
                    {
                        // Change Password and Rename context menu
                        if (ChangePassword(tPassword) == false)
                        {
                            password = tPassword;
                            Audit("Add protection successfully");
                        }
                    }
                    else
                    {
                        password = tPassword;
                    }
                }
                else if (mItem.Text.CompareTo("Un" + protectName) == 0) // Free the file
                {
                    // Unprotecting asks repeatedly until the entered password matches the stored
                    // one, then rewrites the archive without a password; cancelling ends the loop
                    // without changes.
                    passwdDlg.PasswordLebel = "Enter password for the protected file:";
                    bool isWongPasswd = true;
                    while (isWongPasswd)
                    {
                        if (passwdDlg.ShowDialog() == DialogResult.OK)
                        {
                            tPassword = passwdDlg.Password;
                        }
                        else
                        {
                            isWongPasswd = false;
                            Audit("Wrong password");
                            break;
                        }

                        if (password.CompareTo(tPassword) == 0)
                        {

                            ChangePassword(string.Empty);
                            Audit("Remove protection successfully");
                            isWongPasswd = false;
                            break;
                        }
                        else
                        {
                            Audit("Wrong password");
                            passwdDlg.Password = string.Empty;
                        }
                    }
                }
            }
        }

        private void MenuItemOnClick_Properties(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show the project properties dialog");
        }

        private void MenuItemOnClick_Undo(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Undo");
        }

        private void MenuItemOnClick_Redo(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Redo");
        }

        private void MenuItemOnClick_Cut(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Cut");
        }

        private void MenuItemOnClick_Copy(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Copy");
        }

        private void MenuItemOnClick_Paste(object sender, EventArgs e)
        {
        }

        private void MenuItemOnClick_Delete(object sender, EventArgs e)
        {
            // Deletes the selected node through the same confirmation path as the tree's delete
            // event.
            TreeNode node = projectNavigator.GetSelectedNode();
            if (node != null)
            {
                projectNavigator_NodeDelete(node);
            }
        }

        private void MenuItemOnClick_Rename(object sender, EventArgs e)
        {
            projectNavigator.StartSeletedNodeRename();
        }

        private void MenuItemOnClick_Spectra(object sender, EventArgs e)
        {
            projectNavigator.Spectra_Click(sender, e);
        }

        private void MenuItemOnClick_Navigator(object sender, EventArgs e)
        {
            // Expands or collapses the navigator to match the item's check state, then updates the
            // menus through OnSplitterClick.
            ToolStripMenuItem swItem = (ToolStripMenuItem)sender;

            if (swItem.Checked)
            {
                collapsibleSplitter.Expand();
            }
            else
            {
                collapsibleSplitter.Collapse();
            }
            OnSplitterClick(sender, e);
        }

        private void MenuItemOnClick_Info(object sender, EventArgs e)
        {
            // Shows or hides the navigator's information tab to match the item's check state.
            ToolStripMenuItem swItem = (ToolStripMenuItem)sender;
            if (swItem.Checked)
            {
                projectNavigator.ShowInfoTab(true);
            }
            else
            {
                projectNavigator.ShowInfoTab(false);
            }
        }

        private void MenuItemOnClick_Toolbars(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show or hide toolbars");
        }

        private void MenuItemOnClick_StandardToolbar(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show or hide standard toolbars");
        }

        private void MenuItemOnClick_EditorToolbar(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show or hide editor toolbars");
        }

        private void MenuItemOnClick_PluginsToolbar(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show or hide plugins toolbars");
        }

        private void MenuItemOnClick_Fullscreen(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Show the workspace in fullscreen mode - need R & D to do this");
        }

        private void MenuItemOnClick_Settings(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Open settings");
        }

        private void MenuItemOnClick_AddMatrix(object sender, EventArgs e)
        {
            // Wraps the dialog's matrix in a new result using the grideditor viewer. If that
            // throws, a 1 × 1 read-only warnings matrix reading "Insufficient memory" is added
            // instead.
            AddMatrix dlgSm = new AddMatrix(this);

            if (dlgSm.ShowDialog() == DialogResult.OK)
            {
                IMatrix mt = null;
                try
                {
                    mt = dlgSm.GetMatrix();
                    mt.SetMetadata("viewer", "grideditor");
                    IResult result = new Result(mt.GetName());
                    Node nColumn = new Node(mt);
                    result.AddRootNode(nColumn);
                    AddResult(result);
                }
                catch
                {
                    string name = "Warning matrix";
                    DataType dType = DataType.MIXED;
                    IResult result;
                    Node nColumn;
                    mt = new Matrix(name, dType, new long[] { 1, 1 });
                    mt.SetHeaderCount(0, 1);
                    mt.SetHeaderCount(1, 1);
                    mt.SetEditable(false);
                    mt.SetMetadata("viewer", "grideditor");
                    mt.SetMetadata("type", "warnings");
                    mt.SetElement("Insufficient memory", new long[] { 0, 0 });
                    
                    result = new Result(mt.GetName());
                    nColumn = new Node(mt);
                    result.AddRootNode(nColumn);
                    AddResult(result);
                }
            }
        }

        private void MenuItemOnClick_Annotate(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Annotate based on the current tree selection");
        }

        private void MenuItemOnClick_AddTab1(object sender, EventArgs e)
        {
            tabWorkspace.AddTab("tab-1");
        }

        private void MenuItemOnClick_SetView1(object sender, EventArgs e)
        {
            tabWorkspace.SetTabLayout(tabWorkspace.GetActiveTabIndex(), TabLayout.Single);
        }

        private void MenuItemOnClick_SetView2(object sender, EventArgs e)
        {
            tabWorkspace.SetTabLayout(tabWorkspace.GetActiveTabIndex(), TabLayout.Dual);
        }

        private void MenuItemOnClick_SetView4(object sender, EventArgs e)
        {
            tabWorkspace.SetTabLayout(tabWorkspace.GetActiveTabIndex(), TabLayout.Quad);
        }

        private void MenuItemOnClick_Horizontal(object sender, EventArgs e)
        {
            tabWorkspace.SetTabOrientation(tabWorkspace.GetActiveTabIndex(), TabOrientation.Horizontal);
        }

        private void MenuItemOnClick_Vertical(object sender, EventArgs e)
        {
            tabWorkspace.SetTabOrientation(tabWorkspace.GetActiveTabIndex(), TabOrientation.Vertical);
        }

        private void MenuItemOnClick_FourLayout(object sender, EventArgs e)
        {
            // Each layout command asks for the viewers to place, then builds a CustomLayout of the
            // chosen type and shows it with its own tree node and tab.
            frmCustomLayout dialog = new frmCustomLayout();
            dialog.app = this;
            dialog.LayoutType = CustomLayoutType.Four;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                CustomLayout customLayout = new CustomLayout();
                customLayout.LayoutType = CustomLayoutType.Four;
                customLayout.Viewers = dialog.Viewers;
                ShowCustomLayout(customLayout);
            }
        }

        private void MenuItemOnClick_TwoHorLayout(object sender, EventArgs e)
        {
            frmCustomLayout dialog = new frmCustomLayout();
            dialog.app = this;
            dialog.LayoutType = CustomLayoutType.TwoHor;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                CustomLayout customLayout = new CustomLayout();
                customLayout.LayoutType = CustomLayoutType.TwoHor;
                customLayout.Viewers = dialog.Viewers;
                ShowCustomLayout(customLayout);
            }
        }

        private void MenuItemOnClick_TwoVerLayout(object sender, EventArgs e)
        {
            frmCustomLayout dialog = new frmCustomLayout();
            dialog.app = this;
            dialog.LayoutType = CustomLayoutType.TwoVer;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                CustomLayout customLayout = new CustomLayout();
                customLayout.LayoutType = CustomLayoutType.TwoVer;
                customLayout.Viewers = dialog.Viewers;
                ShowCustomLayout(customLayout);
            }
        }

        private void MenuItemOnClick_Duplicate(object sender, EventArgs e)
        {
            frmDuplicateMatrix dlg = new frmDuplicateMatrix(this);
            dlg.ShowDialog();
        }

        private void MenuItemOnClick_Plugins(object sender, EventArgs e)
        {
            ((PluginManager)this.pluginManager).ShowDialog();
            // Plugins may have changed, so the navigator's context menus are rebuilt from the main
            // menus.
            this.SetProjectNavigatorContextMenuItems();
        }

        private void MenuItemOnClick_Options(object sender, EventArgs e)
        {
            frmOpt.ShowDialog();
        }

        private void MenuItemOnClick_MatCalc(object sender, EventArgs e)
        {
            // The matrix calculator gets this application through its app field before it is
            // shown.
            frmMatrixCalculator dlg = new frmMatrixCalculator();
            dlg.app = this;
            dlg.ShowDialog();
        }

        private void MenuItemOnClick_ModifyDesign(object sender, EventArgs e)
        {
            IPlugin plugin = null;
            // The design plugin is looked up by its full type name; if it is missing or not an
            // IDesign, nothing happens.
            string designPluginName = "ELROTIA.Plugins.Design.DesignXPeriment";
            plugin = this.GetPluginManager().GetPluginByName(designPluginName);
            IDesign designPlugin = plugin as IDesign;
            if (designPlugin != null)
            {
                IResult result = designPlugin.ModifyDesign();
                if (result != null)
                {
                    this.AddResult(result);
                }
            }
        }

        private void MenuItemOnClick_Script(object sender, EventArgs e)
        {
            // The scripting component is loaded from Scripting.dll beside the executable.
            if (scriptingPlugin == null)
            {
                // The assembly is loaded and the interpreter created only on the first click;
                // SetApplication and ShowDialog are called by name on every click, and their
                // failures are only logged.
                Assembly scriptExe = Assembly.LoadFrom(GetPath() + "\\Scripting.dll");

                if (scriptExe == null)
                {
                    SetStatusBarText("Failed to find scripting component", 0);
                    Log("Scripting menu failed to find component", LogLevel.OFFICIAL_LOG_LEVEL);
                    return;
                }
                interpreter = scriptExe.GetType("ELROTIA.Scripting.Interpreter");
                scriptingPlugin = Activator.CreateInstance(interpreter);                
            }

            MethodInfo[] dummy = interpreter.GetMethods();

            object[] args = { this };

            try
            {
                interpreter.InvokeMember("SetApplication", BindingFlags.InvokeMethod, null, scriptingPlugin, args);
            }
            catch (Exception)
            {
                Log("Failed to set application for scripting plugin", LogLevel.CRITICAL_LOG_LEVEL);
            }

            try
            {
                Object result = interpreter.InvokeMember("ShowDialog", BindingFlags.InvokeMethod, null, scriptingPlugin, null);
            }
            catch (Exception)
            {
                Log("Failed to call show dialog in scripting plugin", LogLevel.CRITICAL_LOG_LEVEL);
            }
        }   

        private void MenuItemOnClick_Report(object sender, EventArgs e)
        {
            // The report generation component is loaded from ReportMaker.dll beside the executable.
            if (reportingPlugin == null)
            {
                // Same lazy reflection pattern as the Script command, using ReportMaker.dll and
                // the Reporter type.
                Assembly reportExe = Assembly.LoadFrom(GetPath() + "\\ReportMaker.dll");

                if (reportExe == null)
                {
                    SetStatusBarText("Failed to find report generation component", 0);
                    Log("Report generation menu failed to find component", LogLevel.OFFICIAL_LOG_LEVEL);
                    return;
                }
                reporter = reportExe.GetType("ELROTIA.Reports.Reporter");
                reportingPlugin = Activator.CreateInstance(reporter);
            }

            MethodInfo[] dummy = reporter.GetMethods();

            object[] args = { this };

            try
            {
                reporter.InvokeMember("SetApplication", BindingFlags.InvokeMethod, null, reportingPlugin, args);
            }
            catch (Exception)
            {
                Log("Failed to set application for reporting plugin", LogLevel.CRITICAL_LOG_LEVEL);
            }

            try
            {
                Object result = reporter.InvokeMember("ShowDialog", BindingFlags.InvokeMethod, null, reportingPlugin, null);
            }
            catch (Exception)
            {
                Log("Failed to call show dialog in reporting plugin", LogLevel.CRITICAL_LOG_LEVEL);
            }
        }

        private void MenuItemOnClick_Contents(object sender, EventArgs e)
        {
            // Opens help in mode 0; the Search command uses mode 1.
            ShowHelp(0);
        }

        private void MenuItemOnClick_Search(object sender, EventArgs e)
        {
            // Walks nested container controls down to the innermost active control, then opens
            // help in mode 1.
            Control control = ActiveControl;
            while (control != null && control is ContainerControl)
            {
                ContainerControl controller = (ContainerControl)control;
                if (controller.ActiveControl == null)
                {
                    break;
                }
                control = controller.ActiveControl;
            }

            ShowHelp(1);
        }

        private void ActivationThread()
        {
            try
            {
                // Runs the activation program from the directory of this assembly with the
                // argument "Modify" and waits for it to exit; any failure to start it is ignored.
                ProcessStartInfo startInfo = new ProcessStartInfo();

                string file = Assembly.GetExecutingAssembly().Location;
                startInfo.UseShellExecute = true;
                startInfo.WorkingDirectory = file;
                file = Path.GetDirectoryName(file);
                startInfo.FileName = file + "\\ActivationMain.exe";
                startInfo.Arguments = "Modify";
                Process process = new Process();
                process.StartInfo = startInfo;
                process.Start();
                process.WaitForExit();
            }
            catch (Exception)
            {
            }
        }

        private void MenuItemOnClick_ModifyLicense (object sender, EventArgs e)
        { 
            // The window is disabled and the UI thread blocks in Join until the activation program
            // exits. The license-dependent menu states are then recomputed from
            // Xutility.ApplicationLicenseType.
            Thread T = new Thread(new ThreadStart(ActivationThread));
            this.Enabled = false;
            T.Start();
            T.Join();
            this.Enabled = true;
            this.Activate(); // Brings the window to focus afterwards
            CheckLicenseMenu();
        }
 
        private void MenuItemOnClick_UserSetup(object sender, EventArgs e)
        {
            // usersetup must have been assigned through the UserSetup property.
            usersetup.ShowDialog();
        }

        private void MenuItemOnClick_About(object sender, EventArgs e)
        {
            frmAbout dlg = new frmAbout(this);
            dlg.ShowDialog();
        }     

        #endregion
        /// <summary>
        /// Delegates used to re-invoke methods on the UI thread; each signature matches the method
        /// it wraps.
        /// </summary>
        private delegate void SetStatusMessageCallback(string text, int panel);
        private delegate void SetStatusProgressCallback(float value);
        private delegate Dictionary<string, string> GetConfigurationDelegate(string name);
        private delegate void SaveConfigurationDelegate(string Name, Dictionary<string, string> configDic);
        private delegate bool ImportUnsxFileDelegate(string file);
        private delegate Form GetMainWindowDelegate();
        private delegate bool LoadFileDelegate(string file);
    }
}
