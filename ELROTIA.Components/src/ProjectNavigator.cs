/*
 * Implements a navigator control: a tree of the open project with its matrices, ranges, results
 * and plot nodes, above a collapsible panel that shows log text, editable notes and metadata for
 * the chosen node. Every tree node carries a TabNodeAssociation in its Tag, linking the node to
 * its item, an optional workspace tab, a viewer reference and an IsModified flag. The add methods
 * build nodes and call ChangeParentNodeAsModified up to the root, so SaveXML and CreateXML rewrite
 * only flagged items. The constructor builds the context menus once, and GetContextMenu adjusts
 * their items for each node before they are shown. The recalculate handlers turn the marked
 * indices from a result viewer into range strings and pass them to the creating plugin, while
 * SelectionEventEnabled and isNodeSelectionbyKeyboard keep one click from raising NodeSelect
 * twice.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using ELROTIA.Interfaces;
using C1.Win.C1Command;
using System.Xml;
using System.IO;
using System.Threading;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices.ComTypes;


namespace ELROTIA.Components
{
    /// <summary>
    /// Lets the forms designer show the control so host forms can place it at design time.
    /// </summary>
    [DesignTimeVisible(true)]
    public class ProjectNavigator : UserControl, IProjectNavigator
    {
        /// <summary>
        /// Used as both the key (Name) and the text of the grouping node that holds row ranges
        /// under a matrix node. Nodes.Find looks the group up by this key, and the new-range code
        /// places it before the Column group.
        /// </summary>
        private const string ROWSET = "Row";
        /// <summary>
        /// Key and text of the grouping node that holds column ranges under a matrix node.
        /// RefreshMatrixNode and AddMatrixRangeNode find it among a matrix node's direct children
        /// by this key.
        /// </summary>
        private const string COLSET = "Column";


        #region Instance variables
        /// <summary>
        /// Host application reference, set only through ApplicationRef. Nearly every handler calls
        /// through it (menus, plugin manager, project, status bar), so the host must set it before
        /// the user can use the tree or its menus.
        /// </summary>
        private IApplication app;
        /// <summary>
        /// Menu for the project root node, holding Rename and Close.
        /// </summary>
        private ContextMenuStrip projectContextMenu;
        /// <summary>
        /// Shared menu for matrix nodes and range nodes. Both kinds use this one instance, so
        /// GetContextMenu resets its Delete, Spectra and SaveMatrix states every time before it is
        /// shown.
        /// </summary>
        private ContextMenuStrip matrixContextMenu;
        /// <summary>
        /// Menu for result nodes. GetContextMenu switches its Recalculate, Register Pretreatment
        /// and Show plots entries on or off from the result's metadata.
        /// </summary>
        private ContextMenuStrip resultContextMenu;
        /// <summary>
        /// Menu whose first three items must stay Transform, Plot and Export in that order, because
        /// AddContextMenuItems reaches them by position 0, 1 and 2.
        /// </summary>
        private ContextMenuStrip resultMatrixContextMenu;
        /// <summary>
        /// Menu for plot viewer nodes and custom layout nodes, with only Rename and Delete.
        /// </summary>
        private ContextMenuStrip plotContextMenu;

        /// <summary>
        /// Parent entry of the four recalculate sub-items. GetContextMenu enables it only for
        /// certain model types whose status is not "failure".
        /// </summary>
        private ToolStripMenuItem mnuRecalculate;
        private ToolStripMenuItem mnuReCalcWithMarked;
        private ToolStripMenuItem mnuReCalcWithoutMarked;
        /// <summary>
        /// Disabled by GetContextMenu for "mcr" and "prediction" results. The
        /// WithDownweightedMarked handler runs only for analysis plugins.
        /// </summary>
        private ToolStripMenuItem mnuReCalcWithDownweightedMarked;
        /// <summary>
        /// Disabled together with the marked variant for "mcr" and "prediction" results.
        /// </summary>
        private ToolStripMenuItem mnuReCalcWithDownweightedUnMarked;
        /// <summary>
        /// Its Text switches between "Show plots" and "Hide plots" in GetContextMenu.
        /// mnuShowPlots_Click chooses between building and removing plot nodes by comparing that
        /// exact text.
        /// </summary>
        private ClonableToolStripMenuItem mnuShowPlots;
        /// <summary>
        /// Template entry. Only a clone is placed in the result menu, and GetContextMenu finds that
        /// clone by the name mnuRegisterPretreatment.
        /// </summary>
        private ClonableToolStripMenuItem mnuRegisterPret;

        private string[] matrixMetadataList;

        private string[] resultMetadataList;

        /// <summary>
        /// Set to true by AfterSelect after it has raised NodeSelect. The left-click branch of
        /// tvwNavigator_MouseDown reads it, skips raising NodeSelect and ShowProperties a second
        /// time, and then clears it.
        /// </summary>
        private bool isNodeSelectionbyKeyboard;

        /// <summary>
        /// Result viewer plugin found by the private AddResultPlotOptions. AddChildNode copies it
        /// into the ViewerReference of every node it creates, so it must be set before AddChildNode
        /// runs and cleared afterwards, as AddResultNode does.
        /// </summary>
        private IPlugin tempResViewer;

        #endregion

        #region Designer controls
        private TextBox txtNotes;
        private CollapsibleSplitter spltTop;
        /// <summary>
        /// Public, so host code can reach the tree directly. The other panels are private and are
        /// changed only through ShowProperties, ClearProperty and ShowInfoTab.
        /// </summary>
        public XTreeView tvwNavigator;
        private Panel pnlBottom;
        private C1DockingTab tabProperties;
        private C1DockingTabPage tabPageLogs;
        private C1DockingTabPage tabPageNotes;
        /// <summary>
        /// Built in InitializeComponent but never added to tabProperties there. It appears only
        /// when Ctrl+Shift+Q toggles it through ShowHideMetadataTab.
        /// </summary>
        private C1DockingTabPage tabPageMetadata;
        /// <summary>
        /// Read-only, non-wrapping text box that ShowProperties fills with the origin, size and
        /// pretreatment details of the selected node.
        /// </summary>
        private TextBox txtLog;
        /// <summary>
        /// Two-column key/value list that ShowProperties fills from the item's metadata, leaving
        /// out the "origin" and "annotation" keys.
        /// </summary>
        private ListView lvwMetadata;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private IContainer components = null;
        #endregion

        #region Control members

        /// <summary>
        /// Notifies project navigator about a newly selected node.
        /// </summary>
        public event NodeSelectionEventHandler NodeSelect;

        /// <summary>
        /// Notifies project navigator about a rename request for a selected node.
        /// </summary>
        public event NodeRenameEventHandler NodeRename;

        /// <summary>
        /// Notifies project navigator about a delete request for a selected node.
        /// </summary>
        public event NodeDeleteEventHandler NodeDelete;

        /// <summary>
        /// Notifies project navigator about a close project request.
        /// </summary>
        public event NodeCloseEventHandler NodeClose;

        /// <summary>
        /// Notifies about a newly added node.
        /// </summary>
        public event NodeAddEventHandler NodeAdd;

        /// <summary>
        /// Notifies project navigator about a click on the register pretreatment menu item.
        /// </summary>
        public event EventHandler RegisterPretreatmentClicked;

        /// <summary>
        /// Notifies project navigator about a selection changed with the result selected
        /// </summary>
        public event OnChangeMenu ChangeMenu;

        /// <summary>
        /// Write-only, so the host pushes the application in once and this control never hands it
        /// back.
        /// </summary>
        public IApplication ApplicationRef
        {
            set 
            {
                app = value;
            }
        }

        #region single line edit logic
        /// <summary>
        /// Label text captured by StartSeletedNodeRename. AfterLabelEdit compares it with the new
        /// label so that confirming an unchanged name raises no NodeRename.
        /// </summary>
        private string nodeTextBeforeEdit = string.Empty;

        /// <summary>
        /// Gate for the AfterSelect handler. When false, selecting a node still syncs the Spectra
        /// menu but neither shows properties nor raises NodeSelect. Code that selects nodes itself
        /// (right click, SelectNode) clears it for that moment.
        /// </summary>
        private bool SelectionEventEnabled = true;

        #endregion
        #endregion member

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer component container when called from Dispose(); the base call then
        /// disposes the child controls.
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
        /// Builds the layout: a bottom panel holding the info tabs, a collapsible splitter above it
        /// that hides that panel, and the tree filling the rest. WinForms docks controls in reverse
        /// order of addition, so pnlBottom, added last, takes the bottom edge first, the splitter
        /// sits on top of it, and the tree fills what remains. Reordering the Controls.Add calls
        /// changes this layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBottom = new Panel();
            this.tabProperties = new C1DockingTab();
            this.tabPageLogs = new C1DockingTabPage();
            this.txtLog = new TextBox();
            this.tabPageNotes = new C1DockingTabPage();
            this.txtNotes = new TextBox();
            this.tabPageMetadata = new C1DockingTabPage();
            this.lvwMetadata = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.spltTop = new CollapsibleSplitter();
            this.tvwNavigator = new XTreeView();
            this.pnlBottom.SuspendLayout();
            ((ISupportInitialize)(this.tabProperties)).BeginInit();
            this.tabProperties.SuspendLayout();
            this.tabPageLogs.SuspendLayout();
            this.tabPageNotes.SuspendLayout();
            this.tabPageMetadata.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = SystemColors.Window;
            this.pnlBottom.BorderStyle = BorderStyle.FixedSingle;
            this.pnlBottom.Controls.Add(this.tabProperties);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new Point(0, 232);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(205, 154);
            this.pnlBottom.TabIndex = 0;
            // 
            // tabProperties
            // 
            this.tabProperties.AccessibleDescription = "Shows information on selected project node";
            this.tabProperties.AccessibleName = "Node info";
            this.tabProperties.Alignment = TabAlignment.Bottom;
            this.tabProperties.Controls.Add(this.tabPageLogs);
            this.tabProperties.Controls.Add(this.tabPageNotes);
            this.tabProperties.Dock = DockStyle.Fill;
            this.tabProperties.Location = new Point(0, 0);
            this.tabProperties.Name = "tabProperties";
            this.tabProperties.Size = new Size(203, 152);
            this.tabProperties.TabIndex = 3;
            this.tabProperties.TabsSpacing = 0;
            this.tabProperties.VisualStyleBase = (C1.Win.C1Command.VisualStyle)8;
            this.tabProperties.PreviewKeyDown += new PreviewKeyDownEventHandler(this.tabProperties_PreviewKeyDown);
            // 
            // tabPageLogs
            // 
            this.tabPageLogs.Controls.Add(this.txtLog);
            this.tabPageLogs.Location = new Point(1, 1);
            this.tabPageLogs.Name = "tabPageLogs";
            this.tabPageLogs.Padding = new Padding(3);
            this.tabPageLogs.Size = new Size(201, 127);
            this.tabPageLogs.TabIndex = 0;
            this.tabPageLogs.Text = "Info";
            // 
            // txtLog
            // 
            this.txtLog.Dock = DockStyle.Fill;
            this.txtLog.Location = new Point(3, 3);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = ScrollBars.Both;
            this.txtLog.Size = new Size(195, 121);
            this.txtLog.TabIndex = 0;
            this.txtLog.WordWrap = false;
            // 
            // tabPageNotes
            // 
            this.tabPageNotes.Controls.Add(this.txtNotes);
            this.tabPageNotes.Location = new Point(1, 1);
            this.tabPageNotes.Name = "tabPageNotes";
            this.tabPageNotes.Padding = new Padding(3);
            this.tabPageNotes.Size = new Size(201, 127);
            this.tabPageNotes.TabIndex = 1;
            this.tabPageNotes.Text = "Notes";
            // 
            // txtNotes
            // 
            this.txtNotes.Dock = DockStyle.Fill;
            this.txtNotes.Location = new Point(3, 3);
            this.txtNotes.Multiline = true;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.ScrollBars = ScrollBars.Vertical;
            this.txtNotes.Size = new Size(195, 121);
            this.txtNotes.TabIndex = 1;
            // 
            // tabPageMetadata
            // 
            this.tabPageMetadata.Controls.Add(this.lvwMetadata);
            this.tabPageMetadata.Location = new Point(1, 1);
            this.tabPageMetadata.Name = "tabPageMetadata";
            this.tabPageMetadata.Padding = new Padding(3);
            this.tabPageMetadata.Size = new Size(201, 127);
            this.tabPageMetadata.TabIndex = 2;
            this.tabPageMetadata.Text = "Metadata";
            // 
            // lvwMetadata
            // 
            this.lvwMetadata.Activation = ItemActivation.OneClick;
            this.lvwMetadata.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvwMetadata.Dock = DockStyle.Fill;
            this.lvwMetadata.FullRowSelect = true;
            this.lvwMetadata.GridLines = true;
            this.lvwMetadata.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvwMetadata.Location = new Point(3, 3);
            this.lvwMetadata.Name = "lvwMetadata";
            this.lvwMetadata.ShowItemToolTips = true;
            this.lvwMetadata.Size = new Size(195, 121);
            this.lvwMetadata.TabIndex = 1;
            this.lvwMetadata.UseCompatibleStateImageBehavior = false;
            this.lvwMetadata.View = View.Details;
            this.lvwMetadata.MouseDown += new MouseEventHandler(this.OnMetadataMouseDown);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Key";
            this.columnHeader1.Width = 70;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Values";
            this.columnHeader2.Width = 120;
            // 
            // spltTop
            // 
            this.spltTop.AnimationDelay = 20;
            this.spltTop.AnimationStep = 20;
            this.spltTop.BackColor = SystemColors.GradientInactiveCaption;
            this.spltTop.BorderStyle3D = Border3DStyle.Flat;
            this.spltTop.ControlToHide = this.pnlBottom;
            this.spltTop.Dock = DockStyle.Bottom;
            this.spltTop.ExpandParentForm = false;
            this.spltTop.Location = new Point(0, 224);
            this.spltTop.Name = "collapsibleSplitter1";
            this.spltTop.State = SplitterState.Expanded;
            this.spltTop.TabIndex = 1;
            this.spltTop.TabStop = false;
            this.spltTop.UseAnimations = false;
            this.spltTop.VisualStyle = VisualStyles.Mozilla;
            // 
            // tvwNavigator
            // 
            this.tvwNavigator.Dock = DockStyle.Fill;
            this.tvwNavigator.HideSelection = false;
            this.tvwNavigator.Location = new Point(0, 0);
            this.tvwNavigator.Name = "tvwNavigator";
            this.tvwNavigator.Size = new Size(205, 224);
            this.tvwNavigator.TabIndex = 2;
            // 
            // ProjectNavigator
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tvwNavigator);
            this.Controls.Add(this.spltTop);
            this.Controls.Add(this.pnlBottom);
            this.Name = "ProjectNavigator";
            this.Size = new Size(205, 386);
            this.pnlBottom.ResumeLayout(false);
            ((ISupportInitialize)(this.tabProperties)).EndInit();
            this.tabProperties.ResumeLayout(false);
            this.tabPageLogs.ResumeLayout(false);
            this.tabPageLogs.PerformLayout();
            this.tabPageNotes.ResumeLayout(false);
            this.tabPageNotes.PerformLayout();
            this.tabPageMetadata.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion


        #region Constructor
        /// <summary>
        /// Builds the image list, the five context menus and the tree event wiring. Menu entries
        /// get fixed Names because later code finds them by name, for example mnuRename, mnuDelete,
        /// mnuSpectra, SaveMatrix and mnuRecalc.
        /// </summary>
        [Browsable(true)]
        public ProjectNavigator()
        {
            // Must run first, since everything below uses tvwNavigator, txtNotes and spltTop.
            InitializeComponent();
            // The order of these Add calls sets the image indices used as literals throughout: 0
            // project, 1 matrix, 2 model, 3 folder, 4 subset, 5 warning, 6 empty, 7 custom, 8
            // plot, 9 information, 10 outlier. Inserting or reordering a resource shifts every one
            // of those literals.
            ImageList il = new ImageList();
            il.Images.Add(global::ProjectNavigator.Properties.Resources.Project);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.Matrix);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.Model);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.Folder);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.Subset);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.warning_16);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.empty);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.custom);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.plot);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.information);
            il.Images.Add(global::ProjectNavigator.Properties.Resources.outlier);
            // Range icons and plugin icons are appended to this same list at run time, so any
            // index from 11 upward is assigned when it is added and is not fixed.
            tvwNavigator.ImageList = il;
            // Leaving the notes box writes the edited annotation back to the item bound in
            // txtNotes.Tag.
            txtNotes.Leave += new EventHandler(txtNotes_Leave);

            //  Create default menu group
            this.matrixContextMenu = new ContextMenuStrip();
            matrixContextMenu.TextDirection = ToolStripTextDirection.Inherit;

            //  Register Pretreatment menu item
            this.mnuRegisterPret = new ClonableToolStripMenuItem();
            // The name matters: GetContextMenu finds the cloned entry in the result menu with
            // Find("mnuRegisterPretreatment").
            this.mnuRegisterPret.Name = "mnuRegisterPretreatment";
            this.mnuRegisterPret.Text = "Register &Pretreatment";
            this.mnuRegisterPret.Click += new EventHandler(RegisterPretreatment_Click);

            //  Transform menu item
            ToolStripMenuItem dummyMenuItem_Transform = new ToolStripMenuItem("&Transform");
            dummyMenuItem_Transform.Name = "mnuTransform";
            // Left empty here; AddContextMenuItems("mnuTransform", ...) fills its drop-down later
            // and mirrors it into the result matrix menu.
            this.matrixContextMenu.Items.Add(dummyMenuItem_Transform);

            //  Plot menu item
            ToolStripMenuItem dummyMenu = new ToolStripMenuItem("&Plot");
            dummyMenu.Name = "mnuPlot";
            // Placeholder that AddContextMenuItems fills under the name mnuPlot.
            this.matrixContextMenu.Items.Add(dummyMenu);

            //  Export menu item
            ToolStripMenuItem exportMenu = new ToolStripMenuItem("&Export");
            exportMenu.Name = "mnuExport";
            // Placeholder filled by AddContextMenuItems. GetContextMenu enables an mnuUnsExport
            // sub-item under it for matrices and disables it for ranges, when such a sub-item
            // exists.
            this.matrixContextMenu.Items.Add(exportMenu);

            //  Rename menu item
            ClonableToolStripMenuItem renameMenu = new ClonableToolStripMenuItem();
            // Serves as the template for every other Rename entry, which are Clone() copies.
            // tvwNavigator_MouseDown reports its Enabled state through ChangeMenu by the name
            // mnuRename.
            renameMenu.Text = "&Rename";
            renameMenu.Name = "mnuRename";
            this.matrixContextMenu.Items.Add(renameMenu);
            renameMenu.Click += new EventHandler(renameItem_Click);

            //  Delete menu item
            ClonableToolStripMenuItem deleteMenu = new ClonableToolStripMenuItem();
            // GetContextMenu switches this entry on or off, and the Delete key handler raises
            // NodeDelete only when the entry under this name is enabled, so keyboard and menu
            // deletion obey the same rule.
            deleteMenu.Name = "mnuDelete";
            deleteMenu.Text = "&Delete";
            deleteMenu.Image = global::ProjectNavigator.Properties.Resources.Delete;
            this.matrixContextMenu.Items.Add(deleteMenu);
            deleteMenu.Click += new EventHandler(deleteItem_Click);

            //  Spectra check box
            ToolStripMenuItem spectraBox = new ToolStripMenuItem("S&pectra");
            // Shares its name with the application's own Spectra menu item. Spectra_Click looks
            // that item up through this name to keep both check marks in step.
            spectraBox.Name = "mnuSpectra";
            spectraBox.Checked = false;
            spectraBox.Click += new EventHandler(Spectra_Click);
            this.matrixContextMenu.Items.Add(spectraBox);

            //Save Matrix menu item
            ToolStripMenuItem saveMatrix = new ToolStripMenuItem("&Save Matrix");
            // GetContextMenu enables it for whole matrices and disables it for range nodes.
            saveMatrix.Name = "SaveMatrix";
            this.matrixContextMenu.Items.Add(saveMatrix);
            saveMatrix.Click += new EventHandler(SaveItem_Click);

            //  Create result matrix menu
            this.resultMatrixContextMenu = new ContextMenuStrip();
            // The insertion order below (Transform, Plot, Export, Rename) is relied on by
            // AddContextMenuItems, which uses positions 0 to 2.
            resultMatrixContextMenu.TextDirection = ToolStripTextDirection.Inherit;

            //Transform menu item
            dummyMenuItem_Transform = new ToolStripMenuItem("&Transform");
            dummyMenuItem_Transform.Name = "mnuTransform";
            this.resultMatrixContextMenu.Items.Add(dummyMenuItem_Transform);

            //  Plot menu item
            dummyMenu = new ToolStripMenuItem("&Plot");
            dummyMenu.Name = "mnuPlot";
            this.resultMatrixContextMenu.Items.Add(dummyMenu);

            //  Export menu item
            dummyMenu = new ToolStripMenuItem("&Export");
            dummyMenu.Name = "mnuExport";
            this.resultMatrixContextMenu.Items.Add(dummyMenu);

            //  Rename menu item
            dummyMenu = renameMenu.Clone();
            this.resultMatrixContextMenu.Items.Add(dummyMenu);



            // Create default project group
            this.projectContextMenu = new ContextMenuStrip();
            // The project root only offers renaming and closing.
            projectContextMenu.TextDirection = ToolStripTextDirection.Inherit;

            //  Rename menu item
            dummyMenu = renameMenu.Clone();
            this.projectContextMenu.Items.Add(dummyMenu);

            //  Close menu item
            dummyMenu = new ToolStripMenuItem("&Close");
            dummyMenu.Name = "Close";
            this.projectContextMenu.Items.Add(dummyMenu);
            // Close raises NodeClose without naming a node, since only one project is in the tree.
            dummyMenu.Click += new EventHandler(closeProjectNode_Click);


            // Create result menu
            this.resultContextMenu = new ContextMenuStrip();
            // Result menu order: Recalculate, Register Pretreatment, Show plots, Rename, Delete,
            // Save Result.
            resultContextMenu.TextDirection = ToolStripTextDirection.Inherit;

            //  Recalculate menu items
            mnuRecalculate = new ToolStripMenuItem();
            // GetContextMenu finds this entry by the name mnuRecalc, searching top-level items
            // only.
            mnuRecalculate.Name = "mnuRecalc";
            mnuRecalculate.Text = "Re&calculate";
            mnuRecalculate.Enabled = true;
            this.resultContextMenu.Items.Add(mnuRecalculate);

            //Create and add subitems
            mnuReCalcWithMarked = new ToolStripMenuItem();
            mnuReCalcWithMarked.Name = "mnuReCalcWithMarked";
            mnuReCalcWithMarked.Text = "With &Marked...";
            mnuReCalcWithMarked.Enabled = true;
            // Each sub-item has its own handler, and the handlers differ in which indices they
            // send as samples, xvars and yvars and in whether they set downweight.
            mnuReCalcWithMarked.Click += new EventHandler(this.WithMarked);

            mnuReCalcWithoutMarked = new ToolStripMenuItem();
            mnuReCalcWithoutMarked.Name = "mnuReCalcWithoutMarked";
            mnuReCalcWithoutMarked.Text = "With&out Marked...";
            mnuReCalcWithoutMarked.Enabled = true;
            mnuReCalcWithoutMarked.Click += new EventHandler(this.WithoutMarked);

            mnuReCalcWithDownweightedMarked = new ToolStripMenuItem();
            mnuReCalcWithDownweightedMarked.Name = "mnuReCalcWithDownweightedMarked";
            mnuReCalcWithDownweightedMarked.Text = "With Marked &Downweighted...";
            mnuReCalcWithDownweightedMarked.Enabled = true;
            mnuReCalcWithDownweightedMarked.Click += new EventHandler(this.WithDownweightedMarked);

            mnuReCalcWithDownweightedUnMarked = new ToolStripMenuItem();
            mnuReCalcWithDownweightedUnMarked.Name = "mnuReCalcWithDownweightedUnMarked";
            mnuReCalcWithDownweightedUnMarked.Text = "With &UnMarked Downweighted...";
            mnuReCalcWithDownweightedUnMarked.Enabled = true;
            mnuReCalcWithDownweightedUnMarked.Click += new EventHandler(this.WithDownweightedUnMarked);

            //add subitems to mnuReCalculate
            mnuRecalculate.DropDownItems.Add(mnuReCalcWithMarked);
            mnuRecalculate.DropDownItems.Add(mnuReCalcWithoutMarked);
            mnuRecalculate.DropDownItems.Add(mnuReCalcWithDownweightedMarked);
            mnuRecalculate.DropDownItems.Add(mnuReCalcWithDownweightedUnMarked);
            // Clone of the template created above, so the result menu gets its own instance.
            ToolStripMenuItem dummyMenuItem2 = mnuRegisterPret.Clone();
            this.resultContextMenu.Items.Add(dummyMenuItem2);

            //  Show plot item
            this.mnuShowPlots = new ClonableToolStripMenuItem();
            this.mnuShowPlots.Name = "mnuShowPlots";
            this.mnuShowPlots.Text = "&Show plots";
            // The handler reads this item's current Text to decide whether to build or remove plot
            // nodes.
            this.mnuShowPlots.Click += new EventHandler(mnuShowPlots_Click);
            this.resultContextMenu.Items.Add(mnuShowPlots);

            //  Rename menu item
            dummyMenuItem2 = renameMenu.Clone();
            this.resultContextMenu.Items.Add(dummyMenuItem2);

            //  Delete menu item
            ToolStripMenuItem dummyMenu2 = deleteMenu.Clone();
            this.resultContextMenu.Items.Add(dummyMenu2);

            //Save Result menu item
            saveMatrix = new ToolStripMenuItem("&Save Result");
            saveMatrix.Name = "mnuSaveResult";
            this.resultContextMenu.Items.Add(saveMatrix);
            saveMatrix.Click += new EventHandler(SaveItem_Click);

            // Tree events: the key handler covers rename, the context-menu keys, delete and help;
            // mouse-down handles clicks and menus; the label-edit pair validates renames; the
            // select pair keeps properties and colours current; preview-key catches the
            // Ctrl+Shift+Q toggle.
            tvwNavigator.KeyDown += new KeyEventHandler(tvwNavigetor_KeyDown);

            tvwNavigator.MouseDown += new MouseEventHandler(tvwNavigator_MouseDown);
            tvwNavigator.AfterLabelEdit += new NodeLabelEditEventHandler(tvwNavigetor_AfterLabelEdit);
            tvwNavigator.BeforeLabelEdit += new NodeLabelEditEventHandler(tvwNavigator_BeforeLabelEdit);
            tvwNavigator.AfterSelect += new TreeViewEventHandler(tvwNavigetor_AfterSelect);
            tvwNavigator.Enter += new EventHandler(tvwNavigator_Enter);
            tvwNavigator.BeforeSelect += new TreeViewCancelEventHandler(tvwNavigator_BeforeSelect);
            tvwNavigator.PreviewKeyDown += new PreviewKeyDownEventHandler(tvwNavigator_PreviewKeyDown);
            

            // Create plot menu
            this.plotContextMenu = new ContextMenuStrip();
            plotContextMenu.TextDirection = ToolStripTextDirection.Inherit;

            //  Rename menu item
            dummyMenu2 = renameMenu.Clone();
            this.plotContextMenu.Items.Add(dummyMenu2);

            //  Delete menu item
            dummyMenu2 = deleteMenu.Clone();
            this.plotContextMenu.Items.Add(dummyMenu2);

            // Keeps the application's mnuInfo check mark in step with the splitter's collapsed or
            // expanded state.
            spltTop.Click += new EventHandler(spltTop_Click); 
        }
        #endregion

        private void tvwNavigator_Enter(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Blocks in-place editing of nodes whose association has no Item, such as the Row and
        /// Column groups built with Item null. Groups created by AddChildNode carry their name as a
        /// string Item, so this check does not block them.
        /// </summary>
        private void tvwNavigator_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            TabNodeAssociation tag = (TabNodeAssociation)e.Node.Tag;
            if(tag!=null && tag.Item == null)
            {
                e.CancelEdit = true;
            }
        }

        #region Other Event Handling ( Project Node, Select Node, Recalculate, Register Pretreatment, Spectra, Plots etc)

        void tabProperties_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Ctrl+Shift+Q while the info tabs have focus toggles the hidden Metadata tab.
            if(e.Shift && e.Control && (e.KeyCode == Keys.Q))
            {
                ShowHideMetadataTab();
            }
        }

        void tvwNavigator_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The same Ctrl+Shift+Q toggle when the tree has focus.
            if (e.Shift && e.Control && (e.KeyCode == Keys.Q))
            {
                ShowHideMetadataTab();
            }
        }

        private void ShowHideMetadataTab()
        {
            // Toggles: when the page is present it is removed; otherwise it is appended after Info
            // and Notes.
            if(tabProperties.TabPages.Contains(tabPageMetadata))
            {
                tabProperties.TabPages.Remove(tabPageMetadata);
                return;
            }
            tabProperties.TabPages.Add(tabPageMetadata);
        }

        private void spltTop_Click(object sender, EventArgs e)
        {
            // Mirrors the splitter's state onto the application's mnuInfo item. Nothing changes
            // unless exactly one item with that name exists.
            if (this.spltTop.State == SplitterState.Collapsed)
            {
                ToolStripItem[] menuItems = app.GetMenu().GetMenuItemFromName("mnuInfo");
                if (menuItems.Length == 1)
                {
                    ToolStripMenuItem menuItem = (ToolStripMenuItem)menuItems[0];
                    menuItem.CheckState = CheckState.Unchecked;
                    return;
                }
            }
            else
            {
                ToolStripItem[] menuItems = app.GetMenu().GetMenuItemFromName("mnuInfo");
                if (menuItems.Length == 1)
                {
                    ToolStripMenuItem menuItem = (ToolStripMenuItem)menuItems[0];
                    menuItem.CheckState = CheckState.Checked;
                    return;
                }
            }
        }

        private void closeProjectNode_Click(object sender, EventArgs e)
        {
            // Raised only when the host has subscribed.
            if (this.NodeClose != null)
                this.NodeClose();
        }
        /// <summary>
        /// Builds or removes the plot option nodes of the selected result, choosing by the menu
        /// text that GetContextMenu set. The show path expects the selected node to be a result
        /// node, since it casts the Tag's Item to IResult.
        /// </summary>
        private void mnuShowPlots_Click(object sender, EventArgs e)
        {
            if (this.mnuShowPlots.Text == "Show plots")
            {
                IResult res = (IResult)((TabNodeAssociation)this.GetSelectedNode().Tag).Item;
                // Must be set before the call below, because the private AddResultPlotOptions
                // builds nothing while showplots is "false".
                res.SetMetadata("showplots", "true");
                // Appends a Node named "Plots" with one child per viewer option to the result's
                // model tree, and sets tempResViewer to the viewer plugin.
                this.AddResultPlotOptions(res.GetRootNode(), res);

                // Picks the first model child named "Plots". When the viewer plugin was not found,
                // the child is named "Plots (viewer not found)", plotnode stays null, and
                // AddChildNode then adds nothing.
                Node plotnode = null;
                List<Node> chdNodes = res.GetRootNode().Children;
               foreach (Node nd in chdNodes)
                {
                    if (nd.Name == "Plots")
                    {
                        plotnode = nd;
                        break;
                    }
                }
           
                // GetNode finds the result's tree node by internal name and identity, so the plot
                // branch lands under the right result even when display names repeat.
                this.AddChildNode(this.GetNode(res), plotnode);

                ((TabNodeAssociation)this.GetSelectedNode().Tag).ViewerReference = tempResViewer;

                // Expands the result node and its new Plots group so the options are visible at
                // once.
                tvwNavigator.SelectedNode.Expand();
                TreeNode pNode = tvwNavigator.SelectedNode.Nodes["Plots"];
                if (pNode != null)
                    pNode.Expand();
                // Refreshes the info panel, since the node's viewer reference has just changed.
                ShowProperties(tvwNavigator.SelectedNode.Tag);
                return;
            }
            // The menu read "Hide plots", so the plot branch and its tab are removed.
            this.HidePlotNodes();
        }
 
        /// <summary>
        /// Returns the IResult of the selected node, or null when the node holds anything else. A
        /// node must be selected when this is called.
        /// </summary>
        private IResult GetSelectedModel()
        {
            // The type check also covers a null Tag, so group or untagged nodes give null.
            if (tvwNavigator.SelectedNode.Tag != null && tvwNavigator.SelectedNode.Tag is TabNodeAssociation)
            {
                TabNodeAssociation assocNode = (TabNodeAssociation)tvwNavigator.SelectedNode.Tag;
                if (assocNode.Item is IResult)
                {
                    IResult curRes = (IResult)assocNode.Item;
                    return curRes;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the plugin named in the result's "creator" metadata and returns it only when it
        /// can analyse or predict. A missing creator, an unknown name or another plugin kind gives
        /// null, and every recalculate handler then does nothing.
        /// </summary>
        private IPlugin GetSelectedPlugin(IResult result)
        {
            if (result.GetMetadata("creator") != null)
            {
                String plugName = result.GetMetadata("creator");
                IPlugin plug = app.GetPluginManager().GetPluginByName(plugName);

                if (plug != null)
                {
                    // The recalculate handlers cast to one of these two interfaces, so only these
                    // kinds are returned.
                    if (plug is IAnalysis || plug is IPredict)
                    {
                        return plug;
                    }
                }
            }

            return null;
        }

        /// <returns>
        /// List<int>[0] - SampleIndex
        /// List<int>[1] - X Variable Indexes
        /// List<int>[2] - Y Variable Indexes
        /// </returns>
        private List<int>[] GetMarkedList()
        {
            // Stays null unless the selected node holds a viewer reference. That reference is cast
            // to IResultViewer to read its marked sample, X-variable and Y-variable index lists.
            List<int>[] markedList = null;
            TabNodeAssociation assocNode = (TabNodeAssociation)tvwNavigator.SelectedNode.Tag;
            if (assocNode.ViewerReference != null)
            {
                markedList = ((IResultViewer)assocNode.ViewerReference).GetMarkedList();
                if (markedList != null)
                {
                    // Any array length other than three is reported on the status bar and treated
                    // as nothing marked, so callers may index 0 to 2 safely.
                    if (markedList.Length != 3)
                    {
                        app.SetStatusBarTextBlink("Erroneous list of marked samples/variables", 0);
                        return null;
                    }
                    return markedList;
                }
            }
            return null;
        }

        /// <summary>
        /// Recalculates the selected model using only the marked samples and variables. The
        /// unmarked rest becomes exclusion range strings under "samples", "xvars" and "yvars".
        /// Those strings, the model's "internalname" and "creator", and "xorgvars"/"yorgvars" go in
        /// one dictionary to the creating plugin's Analyze or Predict, and any new result is added
        /// to the application.
        /// </summary>
        private void WithMarked(object sender, EventArgs e)
        {
            // Clears any earlier message so that only messages from this run are shown.
            this.app.SetStatusBarText("", 0);
            IResult curRes = GetSelectedModel();
            if (curRes != null)
            {
                IPlugin plug = GetSelectedPlugin(curRes);
                if (plug != null)
                {
                    IAnalysis analysis = null;
                    IPredict predict = null;

                    if ((plug is IAnalysis))
                    {
                        analysis = (IAnalysis)plug;
                    }
                    else
                    {
                        predict = (IPredict)plug;
                    }

                    //Variables we needs to reinstantiate 
                    //if a recalculate is requested.
                    Dictionary<string, string> calcmetadata = new Dictionary<string, string>();

                    // These two keys identify the model and its plugin; when metadata is missing
                    // the value stored is null.
                    calcmetadata.Add("internalname", curRes.GetMetadata("internalname"));
                    calcmetadata.Add("creator", curRes.GetMetadata("creator"));

                    // The Y matrix may be null for models without a response block, and every Y
                    // step below is skipped in that case.
                    IMatrix xmatrix = curRes.GetMatrix("x");
                    IMatrix ymatrix = curRes.GetMatrix("y");
                    List<int>[] markedList = GetMarkedList();

                    // A viewer with no marks, or a list that fails the length check, gives null
                    // here.
                    if (markedList == null)
                    {
                        app.SetStatusBarTextBlink("No samples or variables are currently marked", 0);
                        return;
                    }

                    if (markedList.Length == 3)
                    {
                        // Stops when every list is empty. A Y list counts only when a Y matrix
                        // exists, so with no Y matrix and no marked samples or X variables the run
                        // is refused.
                        if ((markedList[0] == null || markedList[0].Count == 0) 
                            && (markedList[1] == null || markedList[1].Count == 0) 
                            && (ymatrix == null || (ymatrix != null && markedList[2] == null) || (ymatrix != null && markedList[2].Count == 0)))
                        {
                            app.SetStatusBarTextBlink("No samples or variables are currently marked", 0);
                            return;
                        }

                        string samplesInc = string.Empty;
                        string xvarsInc = string.Empty;
                        string yvarsInc = string.Empty;
                        string samplesExc = string.Empty;
                        string xvarsExc = string.Empty;
                        string yvarsExc = string.Empty;
                        string keeponnstr = string.Empty;

                        if (markedList[0] != null && markedList[0].Count > 0)
                        {
                            // Turns the marked rows into a range string and subtracts it from the
                            // full row range. With 10 rows, samplesExc ends up holding the rows of
                            // 1-10 that are not in samplesInc.
                            samplesInc = RangeParserControl.GetRangeString(markedList[0]);
                            samplesExc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetSize(0)), samplesInc);
                        }

                        if (markedList[1] != null && markedList[1].Count > 0)
                        {
                            // The same complement over the X columns gives the X variables to
                            // exclude.
                            xvarsInc = RangeParserControl.GetRangeString(markedList[1]);
                            xvarsExc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetSize(1)), xvarsInc);
                        }

                        if (xvarsInc != string.Empty)
                        {
                            // Subtracts the marked X variables from the column count of the matrix
                            // without keep-outs, so "xorgvars" is measured on the full variable
                            // set and not on the current, reduced one.
                            keeponnstr = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetMatrixWithoutKeepouts().GetSize(1)), xvarsInc);
                            AddRecalculateMetadata(calcmetadata, "xorgvars", keeponnstr);
                        }

                        // Reads the rows already kept out of the X matrix and subtracts them from
                        // 1 to the row count, giving the rows still in use.
                        keeponnstr = xmatrix.GetKeepOut(0);
                        string actualsamplesInc = RangeParserControl.GetSubtractedRange("1-" + xmatrix.GetSize(0), keeponnstr);
                        // Hands the rows still in use and the exclusion string to
                        // GetIndexedRanges, and its result replaces the exclusion. This runs even
                        // when no sample was marked and samplesExc is still empty.
                        samplesExc = RangeParserControl.GetIndexedRanges(actualsamplesInc, samplesExc);

                        // The same keep-out step for X columns. actualsamplesInc is reused here to
                        // hold columns.
                        keeponnstr = xmatrix.GetKeepOut(1);
                        actualsamplesInc = RangeParserControl.GetSubtractedRange("1-" + xmatrix.GetSize(1), keeponnstr);
                        xvarsExc = RangeParserControl.GetIndexedRanges(actualsamplesInc, xvarsExc);

                        // The helper overwrites existing keys, so each key keeps only the last
                        // value written.
                        AddRecalculateMetadata(calcmetadata, "samples", samplesExc);
                        AddRecalculateMetadata(calcmetadata, "xvars", xvarsExc);

                        // The Y block is handled only on its column axis, since rows are shared
                        // with X.
                        if (ymatrix != null)
                        {
                            if (markedList[2] != null && markedList[2].Count > 0)
                            {
                                yvarsInc = RangeParserControl.GetRangeString(markedList[2]);
                                yvarsExc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", ymatrix.GetSize(1)), yvarsInc);
                            }
                            if (yvarsInc != string.Empty)
                            {
                                // "yorgvars" is measured, like "xorgvars", against the Y matrix
                                // without keep-outs.
                                keeponnstr = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", ymatrix.GetMatrixWithoutKeepouts().GetSize(1)), yvarsInc);
                                AddRecalculateMetadata(calcmetadata, "yorgvars", keeponnstr);
                            }

                            keeponnstr = ymatrix.GetKeepOut(1);
                            actualsamplesInc = RangeParserControl.GetSubtractedRange("1-" + ymatrix.GetSize(1), keeponnstr);
                            // Maps the Y exclusion through the Y columns still in use, in the same
                            // way as the X columns.
                            yvarsExc = RangeParserControl.GetIndexedRanges(actualsamplesInc, yvarsExc);

                            AddRecalculateMetadata(calcmetadata, "yvars", yvarsExc);
                        }
                    }

                    IResult result = null;

                    // GetSelectedPlugin returned an analysis or predict plugin, and exactly one of
                    // the two local references was filled above.
                    if (plug is IAnalysis)
                    {
                        result = analysis.Analyze(calcmetadata);
                    }
                    else
                        result = predict.Predict(calcmetadata);

                    // A null result from the plugin is not added.
                    if (result != null)
                    {
                        app.AddResult(result);
                    }
                }
                // Ends the plugin after the run whether or not it produced a result.
                if (plug != null)
                    plug.Terminate();
            }
        }

        /// <summary>
        /// Recalculates without the marked samples and variables. Where WithMarked sends the
        /// unmarked complement under "samples", "xvars" and "yvars", this handler sends the marked
        /// indices themselves under the same keys, after the same keep-out mapping. When no marked
        /// list is available, the dictionary holds only "internalname" and "creator" and the plugin
        /// still runs.
        /// </summary>
        private void WithoutMarked(object sender, EventArgs e)
        {
            this.app.SetStatusBarText("", 0);
            IResult curRes = GetSelectedModel();
            if (curRes != null)
            {
                IPlugin plug = GetSelectedPlugin(curRes);
                if (plug != null)
                {
                    IAnalysis analysis = null;
                    IPredict predict = null;

                    if ((plug is IAnalysis))
                    {
                        analysis = (IAnalysis)plug;
                    }
                    else
                    {
                        predict = (IPredict)plug;
                    }

                    //Variables we needs to reinstantiate 
                    //if a recalculate is requested.
                    Dictionary<string, string> calcmetadata = new Dictionary<string, string>();

                    calcmetadata.Add("internalname", curRes.GetMetadata("internalname"));
                    calcmetadata.Add("creator", curRes.GetMetadata("creator"));

                    IMatrix xmatrix = curRes.GetMatrix("x");
                    IMatrix ymatrix = curRes.GetMatrix("y");
                    List<int>[] markedList = GetMarkedList();

                    if (markedList != null)
                    {
                        // Refuses a run that would leave nothing: every sample and every X
                        // variable marked, and all Y variables too when a Y matrix exists.
                        if (markedList[0] != null && markedList[0].Count == xmatrix.GetSize(0)
                            && markedList[1].Count == xmatrix.GetSize(1)
                            && (ymatrix == null || (ymatrix != null && markedList[2] != null && markedList[2].Count == ymatrix.GetSize(1))))
                        {
                            app.SetStatusBarTextBlink("No samples and variables are currently unmarked", 0);
                            return;
                        }
                        else if (markedList[0] != null && markedList[0].Count == xmatrix.GetSize(0) && markedList[1].Count != xmatrix.GetSize(1))
                        {
                            app.SetStatusBarTextBlink("No samples are currently unmarked", 0);
                            return;
                        }
                        else if (markedList[0] != null && markedList[0].Count != xmatrix.GetSize(0) && markedList[1].Count == xmatrix.GetSize(1))
                        {
                            app.SetStatusBarTextBlink("No X variables are currently unmarked", 0);
                            return;
                        }
                        else if (markedList[0] != null && markedList[0].Count != xmatrix.GetSize(0) && markedList[1].Count != xmatrix.GetSize(1)
                            && (ymatrix != null && markedList[2] != null && markedList[2].Count == ymatrix.GetSize(1)))
                        {
                            app.SetStatusBarTextBlink("No Y variables are currently unmarked", 0);
                            return;
                        }

                        // The marked indices themselves become the strings to send, unlike
                        // WithMarked, which sends their complement.
                        string samplesInc = RangeParserControl.GetRangeString(markedList[0]);
                        string xvarsInc = RangeParserControl.GetRangeString(markedList[1]);
                        string yvarsInc = RangeParserControl.GetRangeString(markedList[2]);

                        // Here "xorgvars" and "yorgvars" get the marked strings directly, with no
                        // subtraction against the size without keep-outs.
                        AddRecalculateMetadata(calcmetadata, "xorgvars", xvarsInc);
                        AddRecalculateMetadata(calcmetadata, "yorgvars", yvarsInc);

                        // Rows still in use after keep-outs, used below to map the sample string
                        // through GetIndexedRanges.
                        string keeponnstr = xmatrix.GetKeepOut(0);
                        string actualsamplesInc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetSize(0)), keeponnstr);
                        samplesInc = RangeParserControl.GetIndexedRanges(actualsamplesInc, samplesInc);

                        keeponnstr = xmatrix.GetKeepOut(1);
                        actualsamplesInc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetSize(1)), keeponnstr);
                        xvarsInc = RangeParserControl.GetIndexedRanges(actualsamplesInc, xvarsInc);

                        // The Y string is mapped only when a Y matrix exists; otherwise it is sent
                        // as built from markedList[2].
                        if (ymatrix != null)
                        {
                            keeponnstr = ymatrix.GetKeepOut(1);
                            actualsamplesInc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", ymatrix.GetSize(1)), keeponnstr);
                            yvarsInc = RangeParserControl.GetIndexedRanges(actualsamplesInc, yvarsInc);
                        }

                        // Each value overwrites any earlier one under the same key.
                        AddRecalculateMetadata(calcmetadata, "samples", samplesInc);
                        AddRecalculateMetadata(calcmetadata, "xvars", xvarsInc);
                        AddRecalculateMetadata(calcmetadata, "yvars", yvarsInc);
                    }

                    IResult result = null;

                    // Predict plugins get the same dictionary as analysis plugins.
                    if (plug is IAnalysis)
                    {
                        result = analysis.Analyze(calcmetadata);
                    }
                    else
                        result = predict.Predict(calcmetadata);

                    if (result != null)
                    {
                        app.AddResult(result);
                    }
                }
                if (plug != null)
                    plug.Terminate();
            }
        }

        /// <summary>
        /// Recalculates with the marked variables downweighted rather than removed. All samples are
        /// kept; the marked X and Y variable strings go under both "xvars"/"yvars" and
        /// "xorgvars"/"yorgvars", together with "downweight" = "true". Only analysis plugins are
        /// called, so with a predict plugin no result is produced.
        /// </summary>
        private void WithDownweightedMarked(object sender, EventArgs e)
        {
            this.app.SetStatusBarText("", 0);
            IResult curRes = GetSelectedModel();
            if (curRes != null)
            {
                IPlugin plug = GetSelectedPlugin(curRes);
                if (plug != null)
                {
                    IAnalysis analysis = null;
                    // Predict plugins leave this null, and the Analyze call below is then skipped.
                    if ((plug is IAnalysis))
                    {
                        analysis = (IAnalysis)plug;
                    }

                    //Variables we needs to reinstantiate 
                    //if a recalculate is requested.
                    Dictionary<string, string> calcmetadata = new Dictionary<string, string>();

                    calcmetadata.Add("internalname", curRes.GetMetadata("internalname"));
                    calcmetadata.Add("creator", curRes.GetMetadata("creator"));

                    IMatrix xmatrix = curRes.GetMatrix("x");
                    IMatrix ymatrix = curRes.GetMatrix("y");
                    List<int>[] markedList = GetMarkedList();

                    if (markedList != null)
                    {
                        //if all the X variables are marked
                        if (markedList[1].Count == xmatrix.GetSize(1) && (ymatrix != null && markedList[2] != null && markedList[2].Count == ymatrix.GetSize(1)))
                        {
                            app.SetStatusBarTextBlink("Downweighting all X and Y-variables is not possible. Mark/Unmark some of the X and Y-variables before recalculating.", 0);
                            return;
                        }
                        else if (markedList[1].Count == xmatrix.GetSize(1))
                        {
                            app.SetStatusBarTextBlink("Downweighting all X-variables is not possible. Mark/Unmark some of the X-variables before recalculating.", 0);
                            return;
                        }
                        else if (ymatrix != null && markedList[2] != null && markedList[2].Count == ymatrix.GetSize(1))
                        {
                            app.SetStatusBarTextBlink("Downweighting all Y-variables is not possible. Mark/Unmark some of the Y-variables before recalculating.", 0);
                            return;
                        }
                        else if (markedList[1].Count == 0 && ymatrix == null)
                        {
                            app.SetStatusBarTextBlink("No X variables are currently marked.", 0);
                            return;
                        }
                        else if (markedList[1].Count == 0 && (ymatrix == null || (ymatrix != null && markedList[2] != null && markedList[2].Count == 0)))
                        {
                            app.SetStatusBarTextBlink("No variables are currently marked.", 0);
                            return;
                        }

                        // The marked indices are sent as they are; no keep-out mapping is applied
                        // for downweighting.
                        string xvarsInc = RangeParserControl.GetRangeString(markedList[1]);
                        string yvarsInc = RangeParserControl.GetRangeString(markedList[2]);

                        AddRecalculateMetadata(calcmetadata, "xorgvars", xvarsInc);
                        AddRecalculateMetadata(calcmetadata, "yorgvars", yvarsInc);
                        AddRecalculateMetadata(calcmetadata, "xvars", xvarsInc);
                        AddRecalculateMetadata(calcmetadata, "yvars", yvarsInc);
                        // Flag telling the analysis to downweight the listed variables instead of
                        // leaving them out.
                        AddRecalculateMetadata(calcmetadata, "downweight", "true");
                    }

                    IResult result = null;
                    if (plug is IAnalysis)
                    {
                        // Only analysis plugins take part; GetContextMenu also disables this entry
                        // for "mcr" and "prediction" results.
                        result = analysis.Analyze(calcmetadata);
                    }

                    if (result != null)
                    {
                        app.AddResult(result);
                    }
                }
                if (plug != null)
                    plug.Terminate();
            }
        }

        /// <summary>
        /// Recalculates with the unmarked variables downweighted. The complements of the marked
        /// samples and variables go under "samples", "xvars" and "yvars". "xorgvars" and "yorgvars"
        /// are measured against the sizes without keep-outs, and "downweight" = "true" is added. As
        /// in the marked variant, only analysis plugins are run.
        /// </summary>
        private void WithDownweightedUnMarked(object sender, EventArgs e)
        {
            this.app.SetStatusBarText("", 0);
            IResult curRes = GetSelectedModel();
            if (curRes != null)
            {
                IPlugin plug = GetSelectedPlugin(curRes);
                if (plug != null)
                {
                    IAnalysis analysis = null;
                    if ((plug is IAnalysis))
                    {
                        analysis = (IAnalysis)plug;
                    }

                    //Variables we needs to reinstantiate 
                    //if a recalculate is requested.
                    Dictionary<string, string> calcmetadata = new Dictionary<string, string>();

                    calcmetadata.Add("internalname", curRes.GetMetadata("internalname"));
                    calcmetadata.Add("creator", curRes.GetMetadata("creator"));

                    IMatrix xmatrix = curRes.GetMatrix("x");
                    IMatrix ymatrix = curRes.GetMatrix("y");
                    List<int>[] markedList = GetMarkedList();

                    if (markedList != null)
                    {
                        // Stops when nothing at all is marked, so there is no way to tell marked
                        // from unmarked.
                        if (markedList[0].Count == 0 && (markedList[1].Count == 0 && (ymatrix == null || (ymatrix != null && markedList[2] == null || (ymatrix != null && markedList[2].Count == 0)))))
                        {
                            app.SetStatusBarTextBlink("No variables are currently marked", 0);
                            return;
                        }
                        else if (markedList[1].Count == 0 && ymatrix == null)
                        {
                            app.SetStatusBarTextBlink("Downweighting all X-variables is not possible. Mark/Unmark some of the X-variables before recalculating.", 0);
                            return;
                        }
                        else if (markedList[1].Count == 0 && ymatrix != null && markedList[2] != null && markedList[2].Count == 0)
                        {
                            app.SetStatusBarTextBlink("Downweighting all X and Y-variables is not possible. Mark/Unmark some of the X and Y-variables before recalculating.", 0);
                            return;
                        }
                        else if (markedList[1].Count == xmatrix.GetSize(1))
                        {
                            app.SetStatusBarTextBlink("All X variables are currently marked.", 0);
                            return;
                        }
                        else if (markedList[1].Count == xmatrix.GetSize(1) && ymatrix != null && markedList[2] != null && markedList[2].Count == ymatrix.GetSize(1))
                        {
                            app.SetStatusBarTextBlink("All variables are currently marked.", 0);
                            return;
                        }
                        else if (ymatrix != null && markedList[2] != null && markedList[2].Count == ymatrix.GetSize(1))
                        {
                            app.SetStatusBarTextBlink("Downweighting all Y-variables is not possible. Mark/Unmark some of the Y-variables before recalculating.", 0);
                            return;
                        }

                        string samplesMarked = string.Empty;
                        string xvarsMarked = string.Empty;
                        string yvarsMarked = string.Empty;
                        string samplesInc = string.Empty;
                        string xvarsInc = string.Empty;
                        string yvarsInc = string.Empty;
                        string xvarsIncForModelling = string.Empty;
                        string yvarsIncForModelling = string.Empty;

                        // An empty sample list leaves samplesInc as an empty string, which is
                        // still written under "samples".
                        if (markedList[0].Count > 0)
                        {
                            samplesMarked = RangeParserControl.GetRangeString(markedList[0]);
                            // Unmarked rows are found by subtracting the marked rows from 1 to the
                            // row count. With 8 rows and rows 2 and 5 marked, samplesInc holds 1-8
                            // minus those two rows.
                            samplesInc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetSize(0)), samplesMarked);
                        }

                        if (markedList[1].Count > 0)
                        {
                            xvarsMarked = RangeParserControl.GetRangeString(markedList[1]);
                            // The unmarked X columns, taken against the current column count.
                            xvarsInc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetSize(1)), xvarsMarked);
                        }

                        AddRecalculateMetadata(calcmetadata, "samples", samplesInc);
                        AddRecalculateMetadata(calcmetadata, "xvars", xvarsInc);

                        // Taken against the column count without keep-outs, so "xorgvars" indexes
                        // the full original variable set.
                        xvarsIncForModelling = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", xmatrix.GetMatrixWithoutKeepouts().GetSize(1)), xvarsMarked);
                        AddRecalculateMetadata(calcmetadata, "xorgvars", xvarsIncForModelling);

                        if (ymatrix != null)
                        {
                            if (markedList[2].Count > 0)
                            {
                                yvarsMarked = RangeParserControl.GetRangeString(markedList[2]);
                                yvarsInc = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", ymatrix.GetSize(1)), yvarsMarked);
                            }
                            // Written even when no Y variable is marked, in which case it is an
                            // empty string.
                            AddRecalculateMetadata(calcmetadata, "yvars", yvarsInc);

                            // "yorgvars" is added only when some Y variable is marked.
                            if (yvarsMarked != string.Empty)
                            {
                                yvarsIncForModelling = RangeParserControl.GetSubtractedRange(string.Format("1-{0}", ymatrix.GetMatrixWithoutKeepouts().GetSize(1)), yvarsMarked);
                                AddRecalculateMetadata(calcmetadata, "yorgvars", yvarsIncForModelling);
                            }
                        }
                        AddRecalculateMetadata(calcmetadata, "downweight", "true");
                    }

                    IResult result = null;
                    if (plug is IAnalysis)
                    {
                        result = analysis.Analyze(calcmetadata);
                    }
                    if (result != null)
                    {
                        app.AddResult(result);
                    }
                }
                if (plug != null)
                    plug.Terminate();
            }
        }

        /// <summary>
        /// Inserts the value or replaces the one already under that key, so repeated writes keep
        /// the last value. Removing and adding again has the same effect as setting the value
        /// through the dictionary indexer.
        /// </summary>
        private void AddRecalculateMetadata(Dictionary<string, string> dic, string key, string keepoutstr)
        {
            if (dic.ContainsKey(key))
            {
                dic.Remove(key);
                dic.Add(key, keepoutstr);
            }
            else
            {
                dic.Add(key, keepoutstr);
            }
        }

        /// <summary>
        /// Forwards the original sender and arguments, so subscribers can tell which menu entry was
        /// clicked.
        /// </summary>
        private void RegisterPretreatment_Click(object sender, EventArgs e)
        {
            if (this.RegisterPretreatmentClicked != null)
                this.RegisterPretreatmentClicked(sender, e);
        }

        /// <summary>
        /// Removes the plot branch of the selected result. It closes the node's workspace tab,
        /// drops its tab and viewer links, deletes the "Plots" tree child, deletes the matching
        /// "Plots" Node from the result's model tree and sets showplots to "false", so that
        /// GetContextMenu and the private AddResultPlotOptions both see the plots as hidden.
        /// </summary>
        private void HidePlotNodes()
        {
            TreeNode currentNode = this.GetSelectedNode();
            TabNodeAssociation nodeAssoc = (TabNodeAssociation)currentNode.Tag;
            if (nodeAssoc != null)
            {
                if (nodeAssoc.Tab != null)
                {
                    // The tab is removed from the workspace before the link to it is cleared, so
                    // the tab is not left open with no node pointing to it.
                    app.GetWorkspace().RemoveTab(nodeAssoc.Tab);
                }

                nodeAssoc.Tab = null;
                nodeAssoc.ViewerReference = null;

                // Nodes["Plots"] matches by key, and AddChildNode gives group nodes their display
                // name as key.
                TreeNode plotOptions = currentNode.Nodes["Plots"];
                if (plotOptions != null)
                {
                    currentNode.Nodes.Remove(plotOptions);

                    // Clearing the model child too means the next Show builds a fresh option list
                    // and does not add a second "Plots" group.
                    IResult res = (IResult)nodeAssoc.Item;

                    Node nd2 = null;
                    List<Node> chdNodes = res.GetRootNode().Children;
                    foreach (Node nd in chdNodes)
                    {
                        if (nd.Name == "Plots")
                        {
                            nd2 = nd;
                            break;
                        }
                    }

                    if (nd2 != null)
                    {
                        res.GetRootNode().Children.Remove(nd2);
                    }

                    // Set only when a Plots node was really removed; otherwise the metadata is
                    // left alone.
                    res.SetMetadata("showplots", "false");
                }
            }
        }
        #endregion

        #region Node Selection and ContextMenu Events

        /// <summary>
        /// Handles clicks on a node's label or icon. It reports the node's Rename and Delete
        /// availability to the host through ChangeMenu, selects the node and opens its menu on a
        /// right click, and raises NodeSelect on a left click unless AfterSelect has already done
        /// so. Presses elsewhere on a node's row switch selection events off; presses on empty
        /// space switch them back on.
        /// </summary>
        private void tvwNavigator_MouseDown(object sender, MouseEventArgs e)
        {
            TreeViewHitTestInfo hitInfo = tvwNavigator.HitTest(e.X, e.Y);

            // Reset on every press so a state left by an earlier click does not carry over.
            SelectionEventEnabled = true;
            TreeNode hitNode = hitInfo.Node;

            if (hitInfo.Location == TreeViewHitTestLocations.Label || hitInfo.Location == TreeViewHitTestLocations.Image)
            {
                if (hitNode != null)
                {
                    // Called for left clicks too, because it refreshes the item Enabled states
                    // that ChangeMenu reports, and it also refreshes the info panel.
                    ContextMenuStrip menu = GetContextMenu(hitNode);

                    if (this.ChangeMenu != null)
                    {
                        // A null menu (message matrices, groups) or a menu without the entry
                        // reports the command as unavailable.
                        if (menu != null && menu.Items.ContainsKey("mnuRename"))
                        {
                            ChangeMenu("mnuRename", menu.Items["mnuRename"].Enabled);
                        }
                        else
                        {
                            ChangeMenu("mnuRename", false);
                        }

                        if (menu != null && menu.Items.ContainsKey("mnuDelete"))
                        {
                            ChangeMenu("mnuDelete", menu.Items["mnuDelete"].Enabled);
                        }
                        else
                        {
                            ChangeMenu("mnuDelete", false);
                        }
                    }

                    if (e.Button == MouseButtons.Right)
                    {
                        // Selects the node without AfterSelect raising NodeSelect, so a right
                        // click only shows properties and the menu and does not open the node's
                        // view.
                        SelectionEventEnabled = false;
                        tvwNavigator.SelectedNode = hitNode;
                        SelectionEventEnabled = true;

                        //Set the node as selected, as this is being done by the mouse
                        //then it is not the same as keydown.
                        object tag = hitNode.Tag;

                        ShowProperties(tag);

                        ShowContextMenu(menu, e.X, e.Y);
                    }
                    else if (e.Button == MouseButtons.Left)
                    {
                        // && binds tighter than ||: the branch runs when the click hits another
                        // node, or hits the selected node while that node has no open tab. That
                        // second case lets a click on the selected node open its view again after
                        // the tab was closed.
                        if (tvwNavigator.SelectedNode != hitNode || ((TabNodeAssociation)hitNode.Tag).Tab == null && tvwNavigator.SelectedNode == hitNode)
                        {
                            // Suspends redrawing while the NodeSelect subscribers work, so the
                            // tree is not repainted part-way through.
                            tvwNavigator.BeginUpdate();
                            if (!isNodeSelectionbyKeyboard)
                            {
                                if (NodeSelect != null)
                                    NodeSelect(hitNode);
                                ShowProperties(hitNode.Tag);
                            }
                            // Cleared on every left click that reaches this branch, so only one
                            // click is skipped after a selection handled by AfterSelect.
                            isNodeSelectionbyKeyboard = false;

                            tvwNavigator.EndUpdate();
                        }
                    }
                }
            }
            else if (hitNode == null)
            {
                // Clicks on empty space turn selection events back on.
                SelectionEventEnabled = true;
            }
            else
            {
                // Clicks on the expand button or the indent area of a row switch selection events
                // off, so a selection change they cause does not raise NodeSelect.
                SelectionEventEnabled = false;
            }

            // Passes the press on, so subscribers to this control's own MouseDown event also see
            // it, with tree coordinates.
            base.OnMouseDown(e);
        }

        void tvwNavigator_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (tvwNavigator.SelectedNode != null)
            {
                // Sets the outgoing node back to the default window colours before selection moves
                // on.
                tvwNavigator.SelectedNode.BackColor = SystemColors.Window;
                tvwNavigator.SelectedNode.ForeColor = SystemColors.WindowText;
            }
        }

        private void ShowContextMenu(ContextMenuStrip menu, int x, int y)
        {
            // A null menu, returned for nodes without a context menu, shows nothing.
            if (menu != null)
            {
                // Coordinates are relative to the tree, which is why the keyboard path passes node
                // bounds from the same tree.
                menu.Show(this.tvwNavigator, new Point(x, y));
            }
        }

        /// <summary>
        /// Validates an in-place rename. An empty name, or one with characters not allowed in file
        /// names or a leading dot, is rejected; a name already used by a sibling gets a message and
        /// editing starts again. A valid, changed name raises NodeRename and marks the node and its
        /// ancestors modified. A null label, which WinForms gives when the edit is cancelled, only
        /// turns label editing off.
        /// </summary>
        private void tvwNavigetor_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label != null)
            {
                string text = e.Label;
                // A name of only spaces counts as empty and the edit is cancelled without a
                // message.
                if (text.Trim().Length <= 0)
                {
                    e.CancelEdit = true;
                    tvwNavigator.LabelEdit = false;
                    return;
                }
                else if (text.Trim().IndexOfAny(Path.GetInvalidFileNameChars()) != -1 || text.Trim().IndexOf(".") == 0)
                {
                    e.CancelEdit = true;
                    tvwNavigator.LabelEdit = false;
                    MessageBox.Show(String.Format("{0} \r\n \t     {1}", "Name cannot contain any of the following character:", 
                        "\\ / : * \" ? < > |"), 
                        "Rename Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Despite its name, this holds the new label text.
                string oldtext = e.Label;

                // Confirming the same text as before raises no rename and starts no duplicate
                // check.
                if (this.nodeTextBeforeEdit != oldtext && oldtext.Trim().Length != 0)
                {
                    // Compares with siblings' exact Text; a root node, with no parent, is always
                    // accepted.
                    if (this.CheckValidNodeName(e.Node.Parent, e.Node, oldtext) == true)
                    {
                        if (NodeRename != null && e.Node != null)
                        {
                            NodeRename(e.Node, e.Label);
                            this.ShowProperties(e.Node.Tag);
                            // Marks the branch up to the root so the next project save writes the
                            // renamed items again.
                            this.ChangeParentNodeAsModified(tvwNavigator.SelectedNode); //This will allow regeneration of complete project
                        }
                    }
                    else
                    {

                        MessageBox.Show(String.Format("Name \"{0}\" already exists. Specify a different name.", e.Label),
                            "Rename Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Keeps the old text and puts the node back into edit mode so the user can
                        // type another name.
                        e.CancelEdit = true;
                        tvwNavigator.LabelEdit = true;
                        tvwNavigator.SelectedNode.BeginEdit();
                    }
                }

                // Every path that gets here ends with label editing off, so labels can be edited
                // only after StartSeletedNodeRename turns it on.
                tvwNavigator.LabelEdit = false;

            }
            else
            {
                tvwNavigator.LabelEdit = false;
            }
        }

        /// <summary>
        /// Picks the context menu for a node from the type of its item and updates that menu's item
        /// states first, because matrixContextMenu and resultContextMenu are shared by many nodes.
        /// It also shows the node's properties as a side effect. Warning, information and outlier
        /// matrices, groups and plot option nodes get null.
        /// </summary>
        private ContextMenuStrip GetContextMenu(TreeNode node)
        {
            TabNodeAssociation assocNode = (TabNodeAssociation)node.Tag;
            Object obj = assocNode.Item;
            // Refreshes the info panel even when the caller only wanted the menu, as the Delete
            // key path does.
            ShowProperties(assocNode);
            if (obj is IMatrix)
            {
                IMatrix curMat = (IMatrix)obj;
                if (curMat.GetMetadata("type") != null)
                {
                    string type = curMat.GetMetadata("type").ToString();
                    // Message matrices get no menu at all, so they cannot be renamed, deleted or
                    // saved from the tree.
                    if (type == "warnings"
                        || type == "information"
                        || type == "outlier")
                    {
                        return null;
                    }
                }

                if (curMat != null)
                {
                    // Spectra applies only to column ranges, so it is off for a whole matrix.
                    this.matrixContextMenu.Items["mnuSpectra"].Enabled = false;
                    // A matrix placed anywhere under a result belongs to that model, so it cannot
                    // be deleted on its own.
                    if (IsModelMatrix(node))
                    {
                        this.matrixContextMenu.Items["mnuDelete"].Enabled = false;
                    }
                    else
                    {
                        this.matrixContextMenu.Items["mnuDelete"].Enabled = true;
                    }
                    this.matrixContextMenu.Items["SaveMatrix"].Enabled = true;
                }
                if (matrixContextMenu.Items["mnuExport"] != null)
                {
                    ToolStripMenuItem exportMenu = matrixContextMenu.Items["mnuExport"] as ToolStripMenuItem;
                    // The mnuUnsExport sub-item exists only if AddContextMenuItems placed it under
                    // Export.
                    if (exportMenu.DropDownItems["mnuUnsExport"] != null)
                        exportMenu.DropDownItems["mnuUnsExport"].Enabled = true;
                }
                return this.matrixContextMenu;
            }
            else if (obj is IResult)
            {
                IResult result = (IResult)obj;
                string viewer = result.GetMetadata("viewer");

                // Show/Hide plots is offered only when the result names a viewer.
                if (viewer != null && viewer != string.Empty)
                {
                    this.mnuShowPlots.Enabled = true;

                    string showPlots = result.GetMetadata("showplots");
                    // Only an exact "false" offers "Show plots"; a missing or other value means
                    // the plots are present and "Hide plots" is offered. This matches the private
                    // AddResultPlotOptions, which builds plots unless the value is "false".
                    if (showPlots != null && showPlots != string.Empty && showPlots == "false")
                    {
                        this.mnuShowPlots.Text = "Show plots";
                    }
                    else
                    {
                        this.mnuShowPlots.Text = "Hide plots";
                    }
                }
                else
                {
                    this.mnuShowPlots.Enabled = false;
                    this.mnuShowPlots.Text = "Show plots";
                }

                string modeltype = result.GetMetadata("modeltype");
                // Find with false searches only the top-level items; an empty array leaves the
                // entry alone through the Length checks below.
                ToolStripItem[] mnuItem1 = resultContextMenu.Items.Find("mnuRegisterPretreatment", false);
                ToolStripItem[] mnuItem2 = resultContextMenu.Items.Find("mnuRecalc", false);
                if (modeltype != null)
                {
                    // Pretreatment registration is offered only for these model types.
                    if (modeltype == "pca" || modeltype == "pcr" || modeltype == "pls" || modeltype == "mlr" || modeltype == "lda" || modeltype == "svm")
                    {
                        if (mnuItem1 != null && mnuItem1.Length > 0)
                        {
                            mnuItem1[0].Enabled = true;
                        }
                    }
                    else
                    {
                        if (mnuItem1 != null && mnuItem1.Length > 0)
                            mnuItem1[0].Enabled = false;
                    }

                    // Recalculation is offered for these types, except when the result's status is
                    // "failure" in any letter case.
                    if (modeltype == "pca" || modeltype == "pcr" || modeltype == "pls" || modeltype == "mlr" || modeltype == "mcr" || modeltype == "prediction")
                    {
                        if(result.GetMetadata("status")!=null && result.GetMetadata("status").Equals("failure", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (mnuItem2 != null && mnuItem2.Length > 0)
                                mnuItem2[0].Enabled = false;
                        }
                        else
                        {
                            if (mnuItem2 != null && mnuItem2.Length > 0)
                            {
                                mnuItem2[0].Enabled = true;
                                // These two types take no downweighting, so both downweight
                                // sub-items are disabled while plain with/without marked stay
                                // available.
                                if (modeltype == "mcr" || modeltype == "prediction")
                                {
                                    mnuReCalcWithDownweightedMarked.Enabled = false;
                                    mnuReCalcWithDownweightedUnMarked.Enabled = false;
                                }
                                else
                                {
                                    mnuReCalcWithDownweightedMarked.Enabled = true;
                                    mnuReCalcWithDownweightedUnMarked.Enabled = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (mnuItem2 != null && mnuItem2.Length > 0)
                            mnuItem2[0].Enabled = false;
                    }
                }
                else
                {
                    // A result without "modeltype" gets neither register nor recalculate.
                    if (mnuItem1 != null && mnuItem1.Length > 0)
                        mnuItem1[0].Enabled = false;
                    if (mnuItem2 != null && mnuItem2.Length > 0)
                        mnuItem2[0].Enabled = false;
                }

                if (resultContextMenu.Items["mnuExport"] != null)
                {
                    ToolStripMenuItem exportMenu = resultContextMenu.Items["mnuExport"] as ToolStripMenuItem;
                    if (exportMenu.DropDownItems["mnuUnsExport"] != null)
                        exportMenu.DropDownItems["mnuUnsExport"].Enabled = true;
                }

                return (this.resultContextMenu);
            }
            else if (obj is IProject)
            {
                return this.projectContextMenu;
            }
            else if (obj is MatrixRange || obj is MatrixRangeAbstract)
            {
                // A range is saved together with its matrix, so it has no Save entry of its own.
                this.matrixContextMenu.Items["SaveMatrix"].Enabled = false;
                // For a MatrixRange the parent is the matrix node. For row and column ranges the
                // parent is a Row or Column group with no IMatrix item, so the cast gives null and
                // the else branch uses the grandparent.
                var parent = node.Parent.Tag as TabNodeAssociation;
                IMatrix parentreference = parent.Item as IMatrix;
                if (parentreference != null)
                {
                    // A range can be deleted only when its matrix is editable.
                    if (!parentreference.IsEditable())
                    {
                        matrixContextMenu.Items["mnuDelete"].Enabled = false;
                    }
                    else
                    {
                        matrixContextMenu.Items["mnuDelete"].Enabled = true;
                    }
                    MatrixColumnRange col = obj as MatrixColumnRange;
                    if (col != null)
                    {
                        matrixContextMenu.Items["mnuSpectra"].Enabled = true;
                        // Spectra is checked when the column range's "datatype" metadata equals
                        // "spectra".
                        if (col.GetMetadata("datatype").CompareTo("spectra") == 0)
                        {
                            (this.matrixContextMenu.Items["mnuSpectra"] as ToolStripMenuItem).Checked = true;
                        }
                        else
                        {
                            (this.matrixContextMenu.Items["mnuSpectra"] as ToolStripMenuItem).Checked = false;
                        }
                    }
                    else
                    {
                        (this.matrixContextMenu.Items["mnuSpectra"] as ToolStripMenuItem).Checked = false;
                        matrixContextMenu.Items["mnuSpectra"].Enabled = false;
                    }
                }
                else
                {
                    // Grandparent path for ranges held under a Row or Column group node.
                    parent = node.Parent.Parent.Tag as TabNodeAssociation;
                    parentreference = parent.Item as IMatrix;
                    if (parentreference != null)
                    {
                        if (!parentreference.IsEditable())
                        {
                            matrixContextMenu.Items["mnuDelete"].Enabled = false;
                        }
                        else
                        {
                            matrixContextMenu.Items["mnuDelete"].Enabled = true;
                        }
                        MatrixColumnRange col = obj as MatrixColumnRange;
                        if (col != null)
                        {
                            matrixContextMenu.Items["mnuSpectra"].Enabled = true;
                            if (col.GetMetadata("datatype").CompareTo("spectra") == 0)
                            {
                                (this.matrixContextMenu.Items["mnuSpectra"] as ToolStripMenuItem).Checked = true;
                            }
                            else
                            {
                                (this.matrixContextMenu.Items["mnuSpectra"] as ToolStripMenuItem).Checked = false;
                            }
                        }
                        else
                        {
                            matrixContextMenu.Items["mnuSpectra"].Enabled = false;
                            (this.matrixContextMenu.Items["mnuSpectra"] as ToolStripMenuItem).Checked = false;
                        }
                    }
                }
                if (matrixContextMenu.Items["mnuExport"] != null)
                {
                    ToolStripMenuItem exportMenu = matrixContextMenu.Items["mnuExport"] as ToolStripMenuItem;
                    // Range nodes cannot use the mnuUnsExport sub-item, unlike whole matrices.
                    if (exportMenu.DropDownItems["mnuUnsExport"] != null)
                        exportMenu.DropDownItems["mnuUnsExport"].Enabled = false;
                }
                return this.matrixContextMenu;
            }
            else if (obj is IMatrixViewer)
            {
                // Plot viewer nodes and custom layouts share the small Rename/Delete menu.
                return this.plotContextMenu;
            }
            else if (obj is CustomLayout)
            {
                return this.plotContextMenu;
            }
            else
            {
                // Groups (null or string items) and plot option dictionaries get no menu.
                return null;
            }
        }

        /// <summary>
        /// Tells whether the node or any ancestor holds a result, by walking up the parents. A
        /// matrix under a result node returns true, while a matrix directly under the project walks
        /// to the root, whose parent is null, and returns false. A node without an association ends
        /// the walk with false.
        /// </summary>
        public bool IsModelMatrix(TreeNode treenode)
        {
            if (treenode == null)
            {
                return false;
            }
            
            TabNodeAssociation assocNode = treenode.Tag as TabNodeAssociation;
            if (assocNode != null)
            {
                if (assocNode.Item is IResult)
                {
                    return true;
                }
                return IsModelMatrix(treenode.Parent);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps the application's mnuSpectra item in step with the selected range's "datatype" on
        /// every selection, even while selection events are off. When they are on, it also shows
        /// properties, raises NodeSelect, and sets isNodeSelectionbyKeyboard so the mouse handler
        /// does not raise NodeSelect again.
        /// </summary>
        private void tvwNavigetor_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TabNodeAssociation assocNode = (TabNodeAssociation)e.Node.Tag;
            if (assocNode != null)
            {
                ToolStripItem[] mnuItem = app.GetMenu().GetMenuItemFromName("mnuSpectra");
                MatrixRangeAbstract range = assocNode.Item as MatrixRangeAbstract;
                // Only range nodes update the application menu; selecting any other node leaves
                // its state as it was.
                if (range != null && mnuItem != null && mnuItem.Length > 0)
                {
                    mnuItem[0].Enabled = true; //Enable this menu item
                    if (range.GetMetadata("datatype") != null && range.GetMetadata("datatype").CompareTo("spectra") == 0)
                    {
                        (mnuItem[0] as ToolStripMenuItem).Checked = true;
                    }
                    else
                    {
                        (mnuItem[0] as ToolStripMenuItem).Checked = false;
                    }
                }
            }

            if (SelectionEventEnabled)
            {
                ShowProperties(e.Node.Tag);
                if (NodeSelect != null)
                    NodeSelect(e.Node);

                // Marks that NodeSelect has already been raised for this selection; the left-click
                // handler checks the flag and clears it.
                isNodeSelectionbyKeyboard = true;
            }
        }



        /// <summary>
        /// Keyboard commands for the selected node: F2 renames nodes that allow it, Shift+F10 and
        /// the Apps key open the node's context menu at its lower-right corner, Delete raises
        /// NodeDelete when the menu's Delete entry is enabled, and F1 opens the navigator help
        /// page.
        /// </summary>
        private void tvwNavigetor_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F2:
                    if (IsRenameValidOnThisNode(tvwNavigator.SelectedNode))
                        StartSeletedNodeRename();
                    break;
                case Keys.F10:
                    // Needs Shift alone; Ctrl+Shift+F10 does not match this exact comparison.
                    if (ModifierKeys == Keys.Shift)
                    {
                        ShowContextMenu(GetContextMenu(tvwNavigator.SelectedNode), tvwNavigator.SelectedNode.Bounds.Right, tvwNavigator.SelectedNode.Bounds.Bottom);
                    }
                    break;
                case Keys.Apps:
                    ShowContextMenu(GetContextMenu(tvwNavigator.SelectedNode), tvwNavigator.SelectedNode.Bounds.Right, tvwNavigator.SelectedNode.Bounds.Bottom);
                    break;
                case Keys.Delete:
                    // GetContextMenu is called to recompute the Delete entry's state, so the key
                    // obeys the same rules as the menu, for example no deleting matrices that
                    // belong to a model.
                    if (NodeDelete != null && (tvwNavigator.SelectedNode.Tag != null))
                    {
                        ContextMenuStrip menu = GetContextMenu(tvwNavigator.SelectedNode);
                        if (menu != null)
                        {
                            if (menu.Items["mnuDelete"] != null && menu.Items["mnuDelete"].Enabled)
                            {
                                NodeDelete(tvwNavigator.SelectedNode);
                            }
                        }
                    }
                    break;
                case Keys.F1:
                    app.ShowHelp("Application framework", "navigator.htm");
                    break;
            }
        }

        /// <summary>
        /// Renaming is allowed only for projects, Matrix objects, results, ranges, plot viewers and
        /// custom layouts. Group nodes (null or string items), plot option dictionaries and nodes
        /// without an association cannot be renamed. Matrices qualify only through the concrete
        /// Matrix type.
        /// </summary>
        private bool IsRenameValidOnThisNode(TreeNode node)
        {
            if (node.Tag != null)
            {
                if (node.Tag is TabNodeAssociation)
                {
                    TabNodeAssociation assocNode = (TabNodeAssociation)node.Tag;
                    if (assocNode.Item is IProject || assocNode.Item is Matrix || assocNode.Item is IResult
                        || assocNode.Item is MatrixRange || assocNode.Item is IMatrixViewer || assocNode.Item is MatrixRangeAbstract
                        || assocNode.Item is CustomLayout)
                    {
                        return true;
                    }

                    return false;
                }
                return false;
            }
            return false;
        }
        #endregion

        #region Add new node to tree methods

        /// <summary>
        /// Inserts a plot node below the parent node described by the full path.
        /// </summary>
        /// <param name="viewer"></param>
        /// <param name="index"></param>
        /// <param name="fullPath"></param>
        public void AddPlotNode(IMatrixViewer viewer, int index, string fullPath)
        {
            // With isjustParent true, FindNode returns the node for the next-to-last segment. For
            // "Project\Data1\Plot" the plot is placed under the node whose text is "Data1".
            TreeNode parentNode = FindNode(tvwNavigator.Nodes, fullPath, true);

            TreeNode tNode = null;

            // Viewer icons are stored in the image list under the viewer's name, so each viewer
            // type is added once and reused.
            int imageIndex = this.tvwNavigator.ImageList.Images.IndexOfKey(viewer.GetName());

            if (imageIndex == -1)
            {
                Image icon = ((IPlugin)viewer).GetIcon();

                if (icon != null)
                {
                    this.tvwNavigator.ImageList.Images.Add(viewer.GetName(), icon);
                    imageIndex = this.tvwNavigator.ImageList.Images.Count - 1; ;
                }
                else
                {
                    // Falls back to the built-in plot image when the plugin has no icon.
                    imageIndex = 8;
                }
            }

            // The node's text is the last path segment. Windows uses a backslash for
            // DirectorySeparatorChar, matching the separator FindNode splits on.
            string spltKey = fullPath.Substring(fullPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            tNode = new TreeNode(spltKey, imageIndex, imageIndex);
            tNode.Name = spltKey;
            tNode.Text = spltKey;

            //Validate node name
            string name = GetValidNodeName(parentNode, tNode, spltKey);
            tNode.Name = name;
            tNode.Text = name;

            TabNodeAssociation nodeAssoc = new TabNodeAssociation();
            nodeAssoc.Item = viewer;
            nodeAssoc.Node = tNode;
            tNode.Tag = nodeAssoc;

            // Inserted at the given position rather than appended, so plot nodes keep their saved
            // order among their siblings.
            parentNode.Nodes.Insert(index, tNode);
            parentNode.ExpandAll();
        }

        /// <summary>
        /// Walks a backslash-separated path of node texts from the given collection downward. When
        /// a segment has no match the search stays in the same collection for the next segment, and
        /// the last matched node is returned; an empty path gives null. With isjustParent set, the
        /// last segment is not looked up and the node matched so far is returned.
        /// </summary>
        private TreeNode FindNode(TreeNodeCollection nodes, string fullPath, bool isjustParent)
        {
            TreeNode parentNode = null;
            while (fullPath != string.Empty)
            {
                string text = string.Empty;
                int firstslash = fullPath.IndexOf('\\');
                if (firstslash == -1)
                {
                    text = fullPath;
                    fullPath = "";
                    // The last segment is reached here; callers asking for the parent get the node
                    // matched for the segment before it.
                    if (isjustParent)
                    {
                        return parentNode;
                    }
                }
                else
                {
                    text = fullPath.Substring(0, firstslash);
                    fullPath = fullPath.Substring(firstslash + 1, fullPath.Length - (firstslash + 1));
                }

                foreach (TreeNode child in nodes)
                {
                    // Exact, case-sensitive match on Text, not Name.
                    if (child.Text == text)
                    {
                        parentNode = child;
                        nodes = child.Nodes;
                        break;
                    }
                }
            }
            return parentNode;
        }

        /// <summary>
        /// Shortcut that treats a new result as active, so it is selected and expanded.
        /// </summary>
        public TreeNode AddNode(object obj, bool tempFlag)
        {
            return this.AddNode(obj, tempFlag, true);
        }

        /// <summary>
        /// Attaches a plot viewer directly under the node holding the given matrix.
        /// </summary>
        public TreeNode AddNode(ELROTIA.Interfaces.IMatrixViewer vwr, IMatrix parentMatrix)
        {
            return this.AddMatrixRangePlotNode(vwr, parentMatrix);
        }

        /// <summary>
        /// Adds a node of the right kind for the object and raises NodeAdd. A project replaces the
        /// whole tree; a result is added through AddResultNode, which returns nothing, so NodeAdd
        /// and the caller receive null for results and for objects of any other type.
        /// </summary>
        public TreeNode AddNode(object obj, bool tempFlag, bool isActive)
        {
            TreeNode node = null;
            if (obj is IProject)
            {
                node = this.AddProjectNode((IProject)obj);
            }
            else if (obj is IResult)
            {
                this.AddResultNode((IResult)obj, isActive);
            }
            else if (obj is MatrixRange)
            {
                node = this.AddMatrixRangeNode((MatrixRange)obj);
            }
            else if (obj is IMatrixViewer && tempFlag == false)
            {
                node = this.AddMatrixPlotNode((IMatrixViewer)obj);
            }
            else if (obj is IMatrixViewer && tempFlag != false)
            {
                node = this.AddMatrixRangePlotNode((IMatrixViewer)obj);
            }
            else if (obj is MatrixRangeAbstract)
            {
                node = this.AddMatrixRangeNode(obj as MatrixRangeAbstract);
            }
            else if (obj is CustomLayout)
            {
                node = this.AddCustomLayoutNode(obj as CustomLayout);
            }

            if (NodeAdd != null)
                NodeAdd(node);

            return node;
        }

        /// <summary>
        /// Sets IsModified on the node and on every ancestor up to the root, stopping at the first
        /// node without an association. Flagging a range flags its group, matrix and project too,
        /// so SaveXML, which checks the root first, and CreateXML, which checks each child, both
        /// see the change.
        /// </summary>
        public void ChangeParentNodeAsModified(TreeNode node)
        {
            if (node != null)
            {
                TabNodeAssociation nodeAssoc = node.Tag as TabNodeAssociation;
                if (nodeAssoc != null)
                {
                    nodeAssoc.IsModified = true;
                    if (node.Parent != null)
                    {
                        ChangeParentNodeAsModified(node.Parent);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a custom layout node under the project root with the custom icon, giving it a
        /// unique text such as "Custom Layout(1)" when one already exists. An empty tree gives null
        /// and nothing is added.
        /// </summary>
        private TreeNode AddCustomLayoutNode(CustomLayout cLayout)
        {
            if (tvwNavigator.Nodes.Count > 0)
            {
                TreeNode tree = tvwNavigator.Nodes[0];
                TreeNode node = new TreeNode("Custom layout", 7, 7);
                node.Name = "CustomLayout";
                node.Text = "Custom Layout";

                //Validate node name
                string name = GetValidNodeName(tree, node, "Custom Layout");
                node.Name = name;
                node.Text = name;

                TabNodeAssociation nodeAssoc = new TabNodeAssociation();
                nodeAssoc.Item = cLayout;
                nodeAssoc.Node = node;
                node.Tag = nodeAssoc;
                tree.Nodes.Add(node);
                tree.ExpandAll();
                return node;
            }
            return null;
        }

        /// <summary>
        /// Initializes the tree node list to the specified project object
        /// </summary>
        /// <param name="project">The project to initialize the node list against.</param>
        /// <returns>the treenode for the project</returns>
        private TreeNode AddProjectNode(IProject project)
        {
            // Clearing the tree means it only ever holds one project, and the rest of this class
            // takes Nodes[0] as that project's node.
            tvwNavigator.Nodes.Clear();
            TreeNode projectNode = new TreeNode(project.GetName(), 0, 0);
            projectNode.Name = project.GetName();
            tvwNavigator.Nodes.Add(projectNode);

            // Each matrix is wrapped in a Node so AddChildNode can build its range groups. The
            // project node's Tag is still empty at this point, so the modified flags set by
            // AddChildNode stop below the project.
            for (int i = 0; i < project.GetMatrixCount(); i++)
            {
                Node node = new Node(project.GetMatrix(i));
                AddChildNode(projectNode, node);
            }

            for (int i = 0; i < project.GetResultCount(); i++)
            {
                // Each result is selected as it is added; the project node is selected again below
                // once all are in.
                AddResultNode(project.GetResult(i), true);
            }

            //Add the Node and C1TabpageAssociation in a tag
            TabNodeAssociation nodeAssociation = new TabNodeAssociation();
            nodeAssociation.Item = project;
            nodeAssociation.Node = projectNode;
            nodeAssociation.Tab = null;
            projectNode.Tag = nodeAssociation;
            // Selecting the project fires AfterSelect, which shows its properties when selection
            // events are enabled.
            tvwNavigator.SelectedNode = projectNode;

            //Selection events may have been disabled earlier, re-enable them for the newly opened project
            this.SelectionEventEnabled = true;

            return projectNode;
        }

        private TreeNode AddMatrixRangeNode(MatrixRange range)
        {
            // Nodes.Find matches Name keys across the whole tree, and matrix nodes are keyed by
            // internal name.
            TreeNode[] nodes = tvwNavigator.Nodes.Find(range.ParentMatrix.GetInternalName(), true);

            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    TreeNode node = nodes[i];
                    if (node.Tag is TabNodeAssociation)
                    {
                        TabNodeAssociation nodeAssoc = (TabNodeAssociation)node.Tag;
                        if (nodeAssoc.Item is IMatrix)
                        {
                            IMatrix mat = (IMatrix)nodeAssoc.Item;
                            // Compares object identity, so another node that happens to share the
                            // key is skipped.
                            if (mat == range.ParentMatrix)
                            {
                                //  Supports DPI awareness = needed for windows 7
                                Bitmap bmp = new Bitmap(16, 16);
                                Graphics g = Graphics.FromImage(bmp);
                                
                                // Transparent color
                                Brush b1 = new SolidBrush(Color.White);
                                // Draws a 16 by 16 icon: a white square, then the range's
                                // highlight colour at alpha 60 of 255 over it, then a black border
                                // one pixel outside the square.
                                g.FillRectangle(b1, new Rectangle(3, 3, 9, 9));
                                
                                // Highlight color
                                Brush b2 = new SolidBrush(Color.FromArgb(60, range.HighlightColor));
                                g.FillRectangle(b2, new Rectangle(3, 3, 9, 9));
                                
                                // Border color
                                Pen pn = new Pen(Color.Black);
                                g.DrawRectangle(pn, 2, 2, 10, 10);
                                
                                // Add image to image list
                                tvwNavigator.ImageList.Images.Add(bmp);
                                // Count after the add, so index - 1 is the new bitmap. With the
                                // eleven built-in images, the first range icon gets index 11.
                                int index = this.tvwNavigator.ImageList.Images.Count;
                                
                                // Create new range node
                                var rangenode = new TreeNode(range.Name, index - 1, index - 1);
                                rangenode.Name = range.Name;
                                
                                //Add the Node and C1TabpageAssociation in a tag
                                TabNodeAssociation rangeAssoc = new TabNodeAssociation();
                                rangeAssoc.Item = range;
                                rangeAssoc.Node = rangenode;
                                rangenode.Tag = rangeAssoc;

                                node.Nodes.Add(rangenode);
                                // Flags the range, its matrix and the project as modified.
                                ChangeParentNodeAsModified(rangenode);
                                node.ExpandAll();

                                //Garbage collect
                                b1.Dispose();
                                b2.Dispose();
                                pn.Dispose();
                                bmp.Dispose();

                                // Only the first node holding the parent matrix gets the range
                                // node.
                                return rangenode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a node for a plot viewer. Without a matrix range, it goes under the node of the
        /// project matrix named by the viewer matrix's "internalname" metadata, or under the
        /// selected node when the project has no such matrix. With a range, it goes under every
        /// node holding the range's parent matrix.
        /// </summary>
        private TreeNode AddMatrixPlotNode(IMatrixViewer viewer)
        {
            //Logic to take care of undo pretreatments
            if(viewer.GetMatrixRange() == null)
            {
                IMatrix mat = app.GetProject().GetMatrixByInternalName(viewer.GetMatrix().GetMetadata("internalname"));
                if (mat != null)
                {
                    // Finds candidate nodes by the matrix's internal name and then checks identity
                    // below.
                    TreeNode[] nodes = tvwNavigator.Nodes.Find(mat.GetInternalName(), true);
                    TreeNode plotnode = null;
                    if (nodes != null)
                    {
                        for (int i = 0; i < nodes.Length; i++)
                        {
                            TreeNode node = nodes[i];
                            TabNodeAssociation nodeAssoc = (TabNodeAssociation)node.Tag;
                            if (nodeAssoc.Item == mat)
                            {
                                int imageIndex = this.tvwNavigator.ImageList.Images.IndexOfKey(viewer.GetName());

                                if (imageIndex == -1)
                                {
                                    Image icon = ((IPlugin)viewer).GetIcon();

                                    if (icon != null)
                                    {
                                        this.tvwNavigator.ImageList.Images.Add(viewer.GetName(), icon);
                                        imageIndex = this.tvwNavigator.ImageList.Images.Count - 1; ;
                                    }
                                    else
                                    {
                                        imageIndex = 8;
                                    }
                                }

                                plotnode = new TreeNode(viewer.GetName(), imageIndex, imageIndex);
                                plotnode.Name = viewer.GetName();
                                plotnode.Text = viewer.GetName();

                                //Validate node name
                                string name = GetValidNodeName(node, plotnode, viewer.GetName());
                                plotnode.Name = name;
                                plotnode.Text = name;

                                //Add the Node and C1TabpageAssociation in a tag
                                TabNodeAssociation plotnodeAssoc = new TabNodeAssociation();
                                plotnodeAssoc.Item = viewer;
                                plotnodeAssoc.Node = plotnode;
                                plotnode.Tag = plotnodeAssoc;

                                node.Nodes.Add(plotnode);
                                node.ExpandAll();
                                ChangeParentNodeAsModified(plotnode);
                                // Stops after the first node holding that matrix, so the plot is
                                // added once.
                                break;
                            }
                        }
                        // Null when no found node held this exact matrix object.
                        return plotnode;
                    }
                    return null;
                }
                else
                {
                    TreeNode parentNode = null;
                    // Fallback when the matrix is not in the project: the plot is attached under
                    // whatever node is currently selected.
                    parentNode = this.GetSelectedNode();
                    if (parentNode != null)
                    {
                        int imageIndex = this.tvwNavigator.ImageList.Images.IndexOfKey(viewer.GetName());

                        if (imageIndex == -1)
                        {
                            Image icon = ((IPlugin)viewer).GetIcon();

                            if (icon != null)
                            {
                                this.tvwNavigator.ImageList.Images.Add(viewer.GetName(), icon);
                                imageIndex = this.tvwNavigator.ImageList.Images.Count - 1; ;
                            }
                            else
                            {
                                imageIndex = 8;
                            }
                        }

                        TreeNode tNode = new TreeNode(viewer.GetName(), imageIndex, imageIndex);
                        tNode.Name = viewer.GetName();
                        tNode.Text = viewer.GetName();

                        //Validate node name
                        string name = GetValidNodeName(parentNode, tNode, viewer.GetName());
                        tNode.Name = name;
                        tNode.Text = name;

                        //Add the Node and C1TabpageAssociation in a tag
                        TabNodeAssociation nodeAssoc = new TabNodeAssociation();
                        nodeAssoc.Item = viewer;
                        nodeAssoc.Node = tNode;
                        tNode.Tag = nodeAssoc;

                        parentNode.Nodes.Add(tNode);
                        parentNode.ExpandAll();
                        ChangeParentNodeAsModified(tNode);
                        return tNode;
                    }
                    return null;
                }
            }

            // Only reached when the viewer has a matrix range.
            MatrixRange range = viewer.GetMatrixRange();
            
            TreeNode[] nodes2 = tvwNavigator.Nodes.Find(range.ParentMatrix.GetInternalName(), true);
            TreeNode rangenode = null;
            
            if (nodes2 != null)
            {
                for (int i = 0; i < nodes2.Length; i++)
                {
                    TreeNode node = nodes2[i];
                    TabNodeAssociation nodeAssoc = (TabNodeAssociation)node.Tag;
                    // There is no break in this loop, so every node holding the parent matrix gets
                    // a plot node and the last one is returned.
                    if (nodeAssoc.Item == range.ParentMatrix)
                    {
                        int imageIndex = this.tvwNavigator.ImageList.Images.IndexOfKey(viewer.GetName());

                        if (imageIndex == -1)
                        {
                            Image icon = ((IPlugin)viewer).GetIcon();

                            if (icon != null)
                            {
                                this.tvwNavigator.ImageList.Images.Add(viewer.GetName(), icon);
                                imageIndex = this.tvwNavigator.ImageList.Images.Count - 1; ;
                            }
                            else
                            {
                                imageIndex = 8;
                            }
                        }

                        rangenode = new TreeNode(viewer.GetName(), imageIndex, imageIndex);
                        rangenode.Name = viewer.GetName();
                        rangenode.Text = viewer.GetName();

                        //Validate node name
                        string name = GetValidNodeName(node, rangenode, viewer.GetName());
                        rangenode.Name = name;
                        rangenode.Text = name;

                        //Add the Node and C1TabpageAssociation in a tag
                        TabNodeAssociation rangenodeAssoc = new TabNodeAssociation();
                        rangenodeAssoc.Item = viewer;
                        rangenodeAssoc.Node = rangenode;
                        rangenode.Tag = rangenodeAssoc; 
                        
                        node.Nodes.Add(rangenode);
                        node.ExpandAll();
                        ChangeParentNodeAsModified(rangenode);
                    }
                }
                return rangenode;
            }
            return null;
        }

        /// <summary>
        /// Places the plot under the range's own node, found by the range name that range nodes use
        /// as key and then checked by identity. A viewer without a range gives null.
        /// </summary>
        private TreeNode AddMatrixRangePlotNode(IMatrixViewer viewer)
        {
            MatrixRange parent = viewer.GetMatrixRange();
            if (parent == null)
            {
                return null;
            }
            TreeNode[] nodes = tvwNavigator.Nodes.Find(parent.Name, true);

            TreeNode plotnode = null;
            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    TreeNode node = nodes[i];
                    TabNodeAssociation nodeAssoc = (TabNodeAssociation)node.Tag;
                    if (nodeAssoc.Item == parent)
                    {
                        int imageIndex = this.tvwNavigator.ImageList.Images.IndexOfKey(viewer.GetName());

                        if (imageIndex == -1)
                        {
                            Image icon = ((IPlugin)viewer).GetIcon();

                            if (icon != null)
                            {
                                this.tvwNavigator.ImageList.Images.Add(viewer.GetName(), icon);
                                imageIndex = this.tvwNavigator.ImageList.Images.Count - 1; ;
                            }
                            else
                            {
                                imageIndex = 8;
                            }
                        }

                        plotnode = new TreeNode(viewer.GetName(), imageIndex, imageIndex);
                        plotnode.Name = viewer.GetName();
                        plotnode.Text = viewer.GetName();

                        //Validate node name
                        string name = GetValidNodeName(node, plotnode, viewer.GetName());
                        plotnode.Name = name;
                        plotnode.Text = name;

                        //Add the Node and C1TabpageAssociation in a tag
                        TabNodeAssociation plotnodeAssoc = new TabNodeAssociation();
                        plotnodeAssoc.Node = plotnode;
                        plotnodeAssoc.Item = viewer;
                        plotnode.Tag = plotnodeAssoc;

                        node.Nodes.Add(plotnode);
                        node.ExpandAll();
                        ChangeParentNodeAsModified(plotnode);
                    }
                }
                return plotnode;
            }
            return null;
        }

        /// <summary>
        /// Places the plot under every node holding this exact matrix and returns the last one
        /// added; a null matrix gives null.
        /// </summary>
        private TreeNode AddMatrixRangePlotNode(IMatrixViewer viewer, IMatrix parentMatrix)
        {
            if (parentMatrix == null)
            {
                return null;
            }

            TreeNode[] nodes = tvwNavigator.Nodes.Find(parentMatrix.GetInternalName(), true);
            TreeNode plotnode = null;

            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    TreeNode node = nodes[i];
                    TabNodeAssociation nodeAssoc = (TabNodeAssociation)node.Tag;
                    if (nodeAssoc.Item == parentMatrix)
                    {
                        int imageIndex = this.tvwNavigator.ImageList.Images.IndexOfKey(viewer.GetName());

                        if (imageIndex == -1)
                        {
                            Image icon = ((IPlugin)viewer).GetIcon();

                            if (icon != null)
                            {
                                this.tvwNavigator.ImageList.Images.Add(viewer.GetName(), icon);
                                imageIndex = this.tvwNavigator.ImageList.Images.Count - 1; ;
                            }
                            else
                            {
                                imageIndex = 8;
                            }
                        }

                        plotnode = new TreeNode(viewer.GetName(), imageIndex, imageIndex);
                        plotnode.Name = viewer.GetName();
                        plotnode.Text = viewer.GetName();

                        //Validate node name
                        string name = GetValidNodeName(node, plotnode, viewer.GetName());
                        plotnode.Name = name;
                        plotnode.Text = name;

                        //Add the Node and C1TabpageAssociation in a tag
                        TabNodeAssociation plotnodeAssoc = new TabNodeAssociation();
                        plotnodeAssoc.Node = plotnode;
                        plotnodeAssoc.Item = viewer;
                        plotnode.Tag = plotnodeAssoc;

                        node.Nodes.Add(plotnode);
                        ChangeParentNodeAsModified(plotnode);
                        node.ExpandAll();
                    }
                }
                return plotnode;
            }
            return null;
        }

        /// <summary>
        /// Adds a row or column range under the matrix node, inside a Row or Column group that is
        /// created when missing, with Row kept before Column. The range gets a highlight icon and a
        /// name that is unique within its group, written back to range.Name, and the change is
        /// audited through the application.
        /// </summary>
        private TreeNode AddMatrixRangeNode(MatrixRangeAbstract range)
        {
            TreeNode[] nodes = tvwNavigator.Nodes.Find(range.Matrix.GetInternalName(), true);

            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    TreeNode node = nodes[i];
                    if (node.Tag is TabNodeAssociation)
                    {
                        TabNodeAssociation nodeassoc = (TabNodeAssociation)node.Tag;
                        if (nodeassoc.Item is IMatrix)
                        {
                            IMatrix mat = (IMatrix)nodeassoc.Item;
                            // Runs for every node holding a matrix with this key, before the
                            // identity check below.
                            ChangeParentNodeAsModified(nodeassoc.Node);
                            if (mat == range.Matrix)
                            {
                                Bitmap bmp = new Bitmap(16, 16);
                                Graphics g = Graphics.FromImage(bmp);
                                //transparent color
                                Brush b1 = new SolidBrush(Color.White);
                                g.FillRectangle(b1, new Rectangle(3, 3, 9, 9));
                                //highlight color
                                Brush b2 = new SolidBrush(Color.FromArgb(60, range.Color));
                                g.FillRectangle(b2, new Rectangle(3, 3, 9, 9));
                                //border color
                                Pen pn = new Pen(Color.Black);
                                g.DrawRectangle(pn, 2, 2, 10, 10);
                                //add image to image list
                                tvwNavigator.ImageList.Images.Add(bmp);
                                // Count after the add; index - 1 is the new icon's position.
                                int index = this.tvwNavigator.ImageList.Images.Count;
                                //create new range node
                                TreeNode rangenode = new TreeNode(range.Name, index - 1, index - 1);

                                //Add the Node and C1TabpageAssociation in a tag
                                TabNodeAssociation rangeassoc = new TabNodeAssociation();
                                rangeassoc.Item = range;
                                rangeassoc.Node = rangenode;
                                rangenode.Tag = rangeassoc;


                                // Row is searched at every depth under the matrix node, Column
                                // only among its direct children.
                                TreeNode[] rowRanges = node.Nodes.Find(ROWSET, true);
                                TreeNode[] colRanges = node.Nodes.Find(COLSET, false);

                                if (range is MatrixRowRange)
                                {
                                    TreeNode rowRange = null;
                                    if (rowRanges.Length == 0)
                                    {
                                        rowRange = new TreeNode(ROWSET, 3, 3);
                                        rowRange.Name = ROWSET;

                                        TabNodeAssociation rowRangeAssoc = new TabNodeAssociation();
                                        rowRangeAssoc.Item = null;
                                        rowRangeAssoc.Node = rowRange;
                                        rowRange.Tag = rowRangeAssoc;
                                        // A new Row group is inserted at the Column group's index,
                                        // pushing Column down so Row comes first.
                                        if (colRanges.Length == 1)
                                        {
                                            node.Nodes.Insert(colRanges[0].Index, rowRange);
                                        }
                                        else
                                        {
                                            node.Nodes.Add(rowRange);
                                        }
                                    }
                                    else
                                    {
                                        rowRange = rowRanges[0];
                                    }

                                    // Makes the name unique within the group and copies it back
                                    // into the range, so the tree text and the range name match.
                                    String name = GetValidNodeName(rowRange, rangenode, range.Name);
                                    rangenode.Name = name;
                                    rangenode.Text = name;
                                    range.Name = name;
                                    rowRange.Nodes.Add(rangenode);
                                    app.Audit(String.Format("Add rowrange name:{0} range:{1}", range.Name, range.Range));
                                }
                                else //Obviously a ColumnRange
                                {
                                    TreeNode colRange = null;
                                    if (colRanges.Length == 0)
                                    {
                                        colRange = new TreeNode(COLSET, 3, 3);
                                        colRange.Name = COLSET;

                                        TabNodeAssociation colRangeAssoc = new TabNodeAssociation();
                                        colRangeAssoc.Item = null;
                                        colRangeAssoc.Node = colRange;
                                        colRange.Tag = colRangeAssoc;

                                        if (rowRanges.Length == 1)
                                        {
                                            // A new Column group goes right after an existing Row
                                            // group.
                                            node.Nodes.Insert(rowRanges[0].Index+1, colRange);
                                        }
                                        else
                                        {
                                            node.Nodes.Add(colRange);
                                        }
                                    }
                                    else
                                    {
                                        colRange = colRanges[0];
                                    }

                                    string name = GetValidNodeName(colRange, rangenode, range.Name);
                                    rangenode.Name = name;
                                    rangenode.Text = name;
                                    range.Name = name;
                                    colRange.Nodes.Add(rangenode);
                                    app.Audit(String.Format("Add column range name:{0} range:{1}", range.Name, range.Range));
                                }

                                // Flags the range, its group, the matrix and the project as
                                // modified.
                                ChangeParentNodeAsModified(rangenode);
                                node.ExpandAll();

                                b1.Dispose();
                                b2.Dispose();
                                pn.Dispose();
                                bmp.Dispose();

                                return rangenode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a result under the project node. It first gives the result's model tree its "Plots"
        /// options (only when that tree's root Node holds a result), then builds the tree nodes,
        /// then clears tempResViewer, which AddChildNode has already copied into the new nodes.
        /// When isActive is set the new result is selected and expanded.
        /// </summary>
        private void AddResultNode(IResult result, bool isActive)
        {
            TreeNode projectnode = tvwNavigator.Nodes[0];
            Node analysisnode = result.GetRootNode();
            if (analysisnode.Item is IResult)
            {
                this.AddResultPlotOptions(analysisnode, result);
            }
            this.AddChildNode(projectnode, result.GetRootNode());
            // Cleared so the viewer is not copied into nodes added later for other items.
            this.tempResViewer = null;
            if (projectnode.Nodes.Count > 0)
            {
                // Nodes.Add appends, so the project's last child is the result just added.
                TreeNode resultNode = tvwNavigator.Nodes[0].Nodes[tvwNavigator.Nodes[0].Nodes.Count - 1];

                if (isActive && resultNode != null)
                {
                    this.tvwNavigator.SelectedNode = resultNode;
                    tvwNavigator.SelectedNode.Expand();
                    TreeNode pNode = resultNode.Nodes["Plots"];
                    if (pNode != null)
                        pNode.Expand();
                    ShowProperties(tvwNavigator.SelectedNode.Tag);

                }
            }
        }

        /// <summary>
        /// Turns a Node and its children into tree nodes under parent, recursively, and returns the
        /// tree node built for that Node. The icon and key depend on the item: matrices by type and
        /// visibility, results by their creating plugin, plot option dictionaries, and null items
        /// as groups. Each new node gets an association with tempResViewer as viewer and marks its
        /// ancestors as modified.
        /// </summary>
        public TreeNode AddChildNode(TreeNode parent, Node node)
        {
            //check if node is null or children is not null
            if(node!=null)
            {
                TreeNode curnode = null;

                if (node.Item is IMatrix)
                {
                    //check matrix type
                    IMatrix mat = (IMatrix)node.Item;

                    bool isMsgMatrix = false;
                    bool isVisible = true;

                    if (mat.GetMetadata("type") != null)
                    {
                        string type = mat.GetMetadata("type").ToString();
                        // Warning, information and outlier matrices get their own icons (5, 9, 10)
                        // and no range groups.
                        if (type == "warnings")
                        {
                            isMsgMatrix = true;
                            curnode = new TreeNode(node.Name, 5, 5);
                            curnode.Name = mat.GetInternalName();
                        }
                        else if (type == "information")
                        {
                            isMsgMatrix = true;
                            curnode = new TreeNode(node.Name, 9, 9); 
                            curnode.Name = mat.GetInternalName();
                        }
                        else if (type == "outlier")
                        {
                            isMsgMatrix = true;
                            curnode = new TreeNode(node.Name, 10, 10);
                            curnode.Name = mat.GetInternalName();
                        }
                    }

                    if (mat.GetMetadata("visible") != null)
                    {
                        string visible = mat.GetMetadata("visible").ToString();
                        // A "visible" value of false in any letter case leaves the matrix without
                        // a tree node.
                        if (visible.ToLower() == "false")
                        {
                            isVisible = false;
                        }
                    }

                    if (!isMsgMatrix)
                    {
                        if (isVisible)
                        {
                            curnode = new TreeNode(mat.GetName(), 1, 1);
                            curnode.Name = mat.GetInternalName();

                            // MatrixRange selections sit directly under the matrix node, not
                            // inside a group.
                            if (mat.GetRangeCount() > 0)
                            {
                                List<MatrixRange> rangelist = mat.GetRanges();

                                foreach (MatrixRange range in rangelist)
                                {
                                    curnode.Nodes.Add(this.CreateRangeNode(range));
                                }
                            }

                            // Row ranges go into a Row group whose association has a null Item,
                            // which BeforeLabelEdit uses to block renaming it.
                            if (mat.GetRowRanges().Count > 0)
                            {
                                TreeNode RowR = new TreeNode(ROWSET, 3, 3);
                                RowR.Name = ROWSET;
                                TabNodeAssociation RowRAssoc = new TabNodeAssociation();
                                RowRAssoc.Node = RowR;
                                RowRAssoc.Tab = null;
                                RowRAssoc.Item = null;
                                RowR.Tag = RowRAssoc;
                                curnode.Nodes.Add(RowR);
                                List<MatrixRowRange> rowlist = mat.GetRowRanges();

                                foreach (MatrixRangeAbstract range in rowlist)
                                {
                                    TreeNode RangeNode = CreateRangeNode(range);
                                    RowR.Nodes.Add(RangeNode);
                                    // Only the range node and its group are flagged here, because
                                    // the matrix node has no Tag yet; the matrix is flagged later
                                    // when it is attached.
                                    ChangeParentNodeAsModified(RangeNode);
                                }
                            }

                            // Column ranges go into a Column group built the same way as the Row
                            // group.
                            if (mat.GetColumnRanges().Count > 0)
                            {
                                TreeNode ColR = new TreeNode(COLSET, 3, 3);
                                ColR.Name = COLSET;
                                TabNodeAssociation ColRAssoc = new TabNodeAssociation();
                                ColRAssoc.Node = ColR;
                                ColRAssoc.Tab = null;
                                ColRAssoc.Item = null;
                                ColR.Tag = ColRAssoc;
                                curnode.Nodes.Add(ColR);
                                List<MatrixColumnRange> collist = mat.GetColumnRanges();

                                foreach (MatrixRangeAbstract range in collist)
                                {
                                    TreeNode RangeNode = CreateRangeNode(range);
                                    ColR.Nodes.Add(RangeNode);
                                    ChangeParentNodeAsModified(RangeNode);
                                }
                            }
                        }
                    }
                }
                else if (node.Item is IResult)
                {
                    //Icon to be added according to analysis type here
                    string creator = ((IResult)node.Item).GetMetadata("creator");
                    // The result's icon comes from the plugin named in its "creator" metadata and
                    // is stored under that plugin's short name, so it is loaded once. The model
                    // image, index 2, is used when the plugin or its icon is missing.
                    IPlugin plugin = app.GetPluginManager().GetPluginByName(creator);

                    //  Get the result icon from plugin
                    int imageIndex = 2;
                    if (plugin != null)
                    {
                        imageIndex = this.tvwNavigator.ImageList.Images.IndexOfKey(plugin.GetShortName());

                        if (imageIndex == -1)
                        {
                            Image icon = plugin.GetIcon();

                            if (icon != null)
                            {
                                this.tvwNavigator.ImageList.Images.Add(plugin.GetShortName(), icon);
                                imageIndex = this.tvwNavigator.ImageList.Images.Count - 1; ;
                            }
                            else
                            {
                                imageIndex = 2;
                            }
                                
                        }
                    }
                    else
                    {
                        imageIndex = 2;
                    }
                    curnode = new TreeNode(node.Name, imageIndex, imageIndex);
                    // Keyed by internal name, which GetNode(IResult) searches for.
                    curnode.Name = ((IResult)node.Item).GetInternalName();
                }
                else if (node.Item is Dictionary<string, object>)//plot
                {
                    // Plot option entries made by AddResultPlotOptions use the plot image.
                    curnode = new TreeNode(node.Name, 8, 8);
                }
                else if (node.Item == null)
                {
                    // Item-less Nodes such as "Plots" become folder-image groups.
                    curnode = new TreeNode(node.Name, 3, 3);
                }

                if (curnode != null)
                {
                    curnode.Text = node.Name;
                    // Groups and plot options have no internal name, so their display text serves
                    // as key; this is what lets Nodes["Plots"] find the group.
                    if (curnode.Name == string.Empty)
                    {
                        curnode.Name = node.Name;
                    }

                    //Add the Node and C1TabpageAssociation in a tag
                    TabNodeAssociation nodeAssoc = new TabNodeAssociation();
                    nodeAssoc.Node = curnode;
                    nodeAssoc.ViewerReference = this.tempResViewer;
                    if (node.Item == null)
                    {
                        // A group's association gets its name as Item, which ShowProperties shows
                        // as a group and which BeforeLabelEdit does not block.
                        nodeAssoc.Item = node.Name;
                    }
                    else
                    {
                        nodeAssoc.Item = node.Item;
                    }

                    //Add plot (array) the Plugin object to which it corresponds:
                    if (nodeAssoc.Item is Dictionary<string, object>)
                    {
                        Dictionary<string, object> dict = (Dictionary<string, object>)nodeAssoc.Item;
                        // A plot option points at the viewer stored under "resultviewer" in its
                        // dictionary, overriding tempResViewer.
                        nodeAssoc.ViewerReference = (IPlugin)dict["resultviewer"];
                    }

                    curnode.Tag = nodeAssoc;
                    parent.Nodes.Add(curnode);
                    // Flags the new node and its attached ancestors as modified.
                    ChangeParentNodeAsModified(curnode);
                }


                // Children are added under the tree node just built.
                if (node.Children != null && node.Children.Count > 0)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        AddChildNode(curnode, (Node)node.Children[i]);
                    }
                }
                return curnode;
            }
            return null;
        }

        /// <summary>
        /// Renames range nodes to the current range names by position: the i-th node in the Row
        /// group takes the i-th row range name, and likewise for Column. Throws when a group's node
        /// count differs from the range count. Only the first node whose key equals the matrix's
        /// internal name is refreshed.
        /// </summary>
        public void RefreshMatrixNode(IMatrix mat)
        {
            TreeNode[] matrixnodes = tvwNavigator.Nodes.Find(mat.GetInternalName(), true);
            if ((matrixnodes == null) || (matrixnodes.Length == 0))
            {
                return;
            }


            // Looks only among the matrix node's direct children for the Row group.
            TreeNode[] nodes = matrixnodes[0].Nodes.Find(ROWSET, false);
            if (nodes != null && nodes.Length > 0)
            {
                List<MatrixRowRange> cr = mat.GetRowRanges();
                if (nodes[0].Nodes.Count == cr.Count)
                {
                    for (int i = 0; i < nodes[0].Nodes.Count; i++)
                    {
                        TabNodeAssociation assoc = (TabNodeAssociation)nodes[0].Nodes[i].Tag;

                        // Nodes whose item is not a row range keep their text.
                        MatrixRowRange item = assoc.Item as MatrixRowRange;

                        if (item != null)
                        {
                            nodes[0].Nodes[i].Name = item.Name;
                            nodes[0].Nodes[i].Text = item.Name;
                        }
                    }
                }
                else
                {
                    throw new Exception("Mismatch Row range Nodes to matrix Row range.");
                }
            }

            // Returns quietly when the matrix has no Column group.
            nodes = matrixnodes[0].Nodes.Find(COLSET, false);
            if (nodes != null && nodes.Length > 0)
            {
                List<MatrixColumnRange> cr = mat.GetColumnRanges();
                if (nodes[0].Nodes.Count == cr.Count)
                {
                    for (int i = 0; i < nodes[0].Nodes.Count; i++)
                    {
                        TabNodeAssociation assoc = (TabNodeAssociation)nodes[0].Nodes[i].Tag;
                        MatrixColumnRange item = assoc.Item as MatrixColumnRange;

                        if (item != null)
                        {
                            nodes[0].Nodes[i].Name = item.Name;
                            nodes[0].Nodes[i].Text = item.Name;
                        }
                    }
                    return;
                }
                throw new Exception("Mismatch Column range Nodes to matrix Column range.");
            }
        }
        #endregion

        #region Result, Node info
        /// <summary>
        /// Finds the node holding this exact matrix object among all nodes keyed by its internal
        /// name; null when the matrix is null or not in the tree.
        /// </summary>
        public TreeNode GetNode(IMatrix matrix)
        {
            if (matrix == null)
            {
                return null;
            }
            TreeNode[] nodes = tvwNavigator.Nodes.Find(matrix.GetInternalName(), true);
            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    TreeNode node = nodes[i];
                    TabNodeAssociation nodeAssoc = (TabNodeAssociation)node.Tag;
                    // Identity rather than name, since different matrices can share a key.
                    if (nodeAssoc.Item == matrix)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a result's node by internal name and then by identity; a null result gives null.
        /// </summary>
        public TreeNode GetNode(IResult result)
        {
            if (result == null)
            {
                return null;
            }
            TreeNode[] nodes = tvwNavigator.Nodes.Find(result.GetInternalName(), true);
            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    TreeNode node = nodes[i];
                    TabNodeAssociation nodeAssoc = (TabNodeAssociation)node.Tag;
                    if (nodeAssoc.Item == result)
                    {
                        return node;
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Shows plots for a result from outside this class. The result node is found by display
        /// name among the project's direct children. The "Plots" branch is taken from the model
        /// tree when it exists, or built first and its viewer stored on the result node. The result
        /// is then selected, NodeSelect is raised and its properties are shown.
        /// </summary>
        public void AddResultPlotOptions(IResult res)
        {
            // FindNode by display text among the project node's direct children.
            TreeNode resNode = this.FindNode(tvwNavigator.Nodes[0], res.GetName());
            
            Node plotnode = null;
            List<Node> chdNodes = res.GetRootNode().Children;
            foreach (Node nd in chdNodes)
            {
                if (nd.Name == "Plots")
                {
                    plotnode = nd;
                    break;
                }
            }
            if (plotnode != null)
            {
                // Set to "true" so GetContextMenu then offers "Hide plots".
                res.SetMetadata("showplots", "true");
                this.AddChildNode(resNode, plotnode);
                // Looks for the new Plots group under the currently selected node, not under
                // resNode.
                TreeNode plots = tvwNavigator.SelectedNode.Nodes["Plots"];
                if (plots != null)
                {
                    plots.Expand();
                    // Selecting the node fires AfterSelect before the explicit NodeSelect below.
                    tvwNavigator.SelectedNode = resNode;
                    this.NodeSelect(resNode);
                    ShowProperties(resNode.Tag);
                }
            }
            else
            {
                res.SetMetadata("showplots", "true");
                // Builds the model's "Plots" branch and sets tempResViewer, which is copied onto
                // the result node and then cleared.
                this.AddResultPlotOptions(res.GetRootNode(), res);
                TabNodeAssociation ta = (TabNodeAssociation)resNode.Tag;
                ta.ViewerReference = this.tempResViewer;
                this.tempResViewer = null;

                chdNodes = res.GetRootNode().Children;
                foreach (Node nd in chdNodes)
                {
                    if (nd.Name == "Plots")
                    {
                        plotnode = nd;
                        break;
                    }
                }
                if (plotnode != null)
                {
                    this.AddChildNode(resNode, plotnode);
                    TreeNode plots = tvwNavigator.SelectedNode.Nodes["Plots"];
                    if (plots != null)
                    {
                        plots.Expand();
                        tvwNavigator.SelectedNode = resNode;
                        this.NodeSelect(resNode);
                        ShowProperties(resNode.Tag);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a "Plots" Node to a result's model tree with one child per option of its viewer.
        /// Each child is a dictionary with the result, a 1-based option number, the option name and
        /// the viewer. Nothing is added when the status is exactly "failure", when showplots is
        /// "false" (which also clears tempResViewer), or when no viewer is named. An unknown viewer
        /// adds a plain "Plots (viewer not found)" node.
        /// </summary>
        private void AddResultPlotOptions(Node resNode, IResult result)
        {
            bool isValid = true;
            if (result.GetMetadata("status") != null)
            {
                string status = result.GetMetadata("status");
                if (status == "failure")
                {
                    isValid = false;
                }
            }
            if (isValid)
            {
                bool showPlots = true;
                object showPlotsObject = result.GetMetadata("showplots");

                if (showPlotsObject != null && showPlotsObject.ToString() == "false")
                {
                    showPlots = false;
                }

                if (showPlots == true)
                {
                    string viewerName = result.GetMetadata("viewer");

                    if (viewerName != null)
                    {
                        // Viewers are looked up by nickname, not by the plugin name used for
                        // "creator".
                        IPlugin plug = app.GetPluginManager().GetPluginByNickName(viewerName);

                        if (plug != null)
                        {
                            // Kept so AddChildNode can attach this viewer to the result's tree
                            // nodes.
                            this.tempResViewer = plug;
                            Node plotChildNode = new Node("Plots");
                            resNode.AddChildNode(plotChildNode);

                            IResultViewer rview = (IResultViewer)plug;
                            // The viewer needs the result before it can list its options.
                            rview.SetResult(result);
                            string[] options = rview.GetViewerOptions();
                            // Options are numbered from 1: with two options named A and B, A gets
                            // option 1 and B gets option 2.
                            int j = 1;
                            foreach (string s in options)
                            {
                                Dictionary<string, object> viewingOptions = new Dictionary<string, object>();
                                viewingOptions.Add("result", result);
                                viewingOptions.Add("option", j);
                                viewingOptions.Add("optionname", s);
                                viewingOptions.Add("resultviewer", rview);
                                Node m_plotNode = new Node();
                                m_plotNode.Item = viewingOptions;
                                m_plotNode.Name = s;
                                plotChildNode.AddChildNode(m_plotNode);
                                j = j + 1;
                            }
                        }
                        else
                        {
                            resNode.AddChildNode(new Node("Plots (viewer not found)"));
                        }
                    }
                }
                else
                {
                    this.tempResViewer = null;
                }
            }
        }

        /// <summary>
        /// Builds an unattached tree node for a MatrixRange with a highlight icon; the caller adds
        /// it to the tree. Each call appends one more image to the image list.
        /// </summary>
        private TreeNode CreateRangeNode(MatrixRange range)
        {
            //  Supports DPI awareness = needed for windows 7
            Bitmap bmp = new Bitmap(16, 16);
            Graphics g = Graphics.FromImage(bmp);

            // Transparent color
            Brush b1 = new SolidBrush(Color.White);
            g.FillRectangle(b1, new Rectangle(3, 3, 9, 9));

            // Highlight color
            Brush b2 = new SolidBrush(Color.FromArgb(60, range.HighlightColor));
            g.FillRectangle(b2, new Rectangle(3, 3, 9, 9));

            // Border color
            Pen pn = new Pen(Color.Black);
            g.DrawRectangle(pn, 2, 2, 10, 10);

            // Add image to image list
            tvwNavigator.ImageList.Images.Add(bmp);
            // Count after the add, so the node below uses index - 1, the new bitmap.
            int index = this.tvwNavigator.ImageList.Images.Count;

            //Garbage collect
            b1.Dispose();
            b2.Dispose();
            pn.Dispose();
            bmp.Dispose();

            // Create new range node
            var rangenode = new TreeNode(range.Name, index - 1, index - 1);
            rangenode.Name = range.Name;

            //Add the Node and C1TabpageAssociation in a tag
            TabNodeAssociation rangenodeAssoc = new TabNodeAssociation();
            rangenodeAssoc.Item = range;
            rangenodeAssoc.Node = rangenode;
            rangenode.Tag = rangenodeAssoc;

            return rangenode;
        }

        /// <summary>
        /// Same as the MatrixRange version, but the icon uses the range's Color.
        /// </summary>
        private TreeNode CreateRangeNode(MatrixRangeAbstract range)
        {
            //  Supports DPI awareness = needed for windows 7
            Bitmap bmp = new Bitmap(16, 16);
            Graphics g = Graphics.FromImage(bmp);

            // Transparent color
            Brush b1 = new SolidBrush(Color.White);
            g.FillRectangle(b1, new Rectangle(3, 3, 9, 9));

            // Highlight color
            Brush b2 = new SolidBrush(Color.FromArgb(60, range.Color));
            g.FillRectangle(b2, new Rectangle(3, 3, 9, 9));

            // Border color
            Pen pn = new Pen(Color.Black);
            g.DrawRectangle(pn, 2, 2, 10, 10);

            // Add image to image list
            tvwNavigator.ImageList.Images.Add(bmp);
            int index = this.tvwNavigator.ImageList.Images.Count;

            //Garbage collect
            b1.Dispose();
            b2.Dispose();
            pn.Dispose();
            bmp.Dispose();

            // Create new range node
            var rangenode = new TreeNode(range.Name, index - 1, index - 1);
            rangenode.Name = range.Name;

            //Add the Node and C1TabpageAssociation in a tag
            TabNodeAssociation rangenodeAssoc = new TabNodeAssociation();
            rangenodeAssoc.Item = range;
            rangenodeAssoc.Node = rangenode;
            rangenode.Tag = rangenodeAssoc;

            return rangenode;
        }
        #endregion

        #region Save Item(s) as XML
        /// <summary>
        /// Commits the notes when focus leaves the box, then unbinds it so a later leave cannot
        /// write to the same item again before ShowProperties binds the next one.
        /// </summary>
        private void txtNotes_Leave(object sender, EventArgs e)
        {
            ValidateUnSaveData();
            this.txtNotes.Tag = null;
        }

        /// <summary>
        /// Writes the notes text to the "annotation" of the matrix, result or project bound in
        /// txtNotes.Tag when it differs, and flags the selected branch as modified. If a label is
        /// being edited, that edit is ended and committed and nothing else happens. An empty notes
        /// box writes nothing, so the old annotation stays.
        /// </summary>
        public void ValidateUnSaveData()
        {
            if (tvwNavigator.SelectedNode == null)
            {
                return;
            }
            if (tvwNavigator.SelectedNode.IsEditing)
            {
                // false means the edit is committed rather than cancelled, so AfterLabelEdit
                // checks the name.
                tvwNavigator.SelectedNode.EndEdit(false);
                return;
            }

            if (this.txtNotes.Text.Length != 0)
            {
                if (this.txtNotes.Tag is IMatrix)
                {
                    IMatrix tmp = (IMatrix)this.txtNotes.Tag;
                    this.txtNotes.Enabled = true;
                    string st = tmp.GetMetadata("annotation");
                    // Ordinal comparison means only a real text change marks the project as
                    // modified.
                    if (string.CompareOrdinal(st, this.txtNotes.Text) != 0)
                    {
                        tmp.SetMetadata("annotation", this.txtNotes.Text);
                        ChangeParentNodeAsModified(tvwNavigator.SelectedNode); //This will allow regeneration of complete project
                    }
                }
                else if (this.txtNotes.Tag is IResult)
                {
                    IResult tmp = (IResult)this.txtNotes.Tag;
                    this.txtNotes.Enabled = true;
                    string st = tmp.GetMetadata("annotation");
                    if (string.CompareOrdinal(st, this.txtNotes.Text) != 0)
                    {
                        tmp.SetMetadata("annotation", this.txtNotes.Text);
                        ChangeParentNodeAsModified(tvwNavigator.SelectedNode); //This will allow regeneration of complete project
                    }
                }
                else if (this.txtNotes.Tag is IProject)
                {
                    this.txtNotes.Enabled = true;
                    IProject tmp = (IProject)this.txtNotes.Tag;
                    string st = tmp.GetMetadata("annotation");
                    if (string.CompareOrdinal(st, this.txtNotes.Text) != 0)
                    {
                        tmp.SetMetadata("annotation", this.txtNotes.Text);
                        ChangeParentNodeAsModified(tvwNavigator.SelectedNode); //This will allow regeneration of complete project
                    }
                }
                else
                {
                    // An item that takes no annotation leaves the notes box disabled.
                    this.txtNotes.Enabled = false;
                }
            }
        }
 
        /// <summary>
        /// Writes matrix and result files and adds a matching "data" or "model" entry with id, name
        /// and relative target to the project writer. For a partial save each given node is written
        /// in full. For a project save each direct child of node[0] is examined: only modified
        /// items are rewritten, unchanged ones just get their entry, and failed ones are flagged
        /// again. Only the first error shows a message box; other child types are skipped.
        /// </summary>
        private ErrorType CreateXML(TreeNode[] node, string folder, XmlTextWriter Xwriter, Boolean isProjectSave)
        {
            // Limits the save-error message to one box per call, however many items fail.
            bool alertshown = false;

            if (!isProjectSave)
            {
                for (int i = 0; i < node.Length; i++)
                {
                    TabNodeAssociation tabnodeassoc = node[i].Tag as TabNodeAssociation;
                    if (tabnodeassoc.Item is IMatrix)
                    {
                        IMatrix obj = tabnodeassoc.Item as IMatrix;

                        // CreateDirectory does nothing when the folder already exists.
                        DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(folder, "_data"));
                        string filePath = dir.FullName + "\\" + (tabnodeassoc.Item as Matrix).GetInternalName() + ".xml";
                        ErrorType err = ErrorType.OK;
                        XmlTextWriter matWriter = new XmlTextWriter(filePath, Encoding.UTF8);

                        //Write matrix data first
                        long index = 0;

                        HeaderCopyType[] headerTypes = Xutility.GetMappedHeaderType(obj.GetInternalName());

                        // The target path is stored relative to the project folder, so the saved
                        // project does not depend on where it is moved.
                        err = obj.Write(string.Format("_data\\{0}", Path.GetFileName(filePath)), ref index, matWriter, true, headerTypes);
                        if (err == ErrorType.OK)
                        {
                            // The entry is written only after the data file was written without
                            // error.
                            Xwriter.WriteRaw(Environment.NewLine);
                            Xwriter.WriteStartElement("data");
                            Xutility.AddAttribute(Xwriter, "id", obj.GetInternalName());
                            Xutility.AddAttribute(Xwriter, "name", obj.GetName());
                            Xutility.AddAttribute(Xwriter, "target", string.Format("_data\\{0}", Path.GetFileName(filePath)));
                            Xwriter.WriteEndElement();

                            matWriter.Flush();
                            matWriter.Close();
                        }
                        else
                        {
                            if (!alertshown)
                            {
                                alertshown = true;
                                MessageBox.Show(Xutility.GetSaveErrorMessage(err), "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                    else if (tabnodeassoc.Item is IResult)
                    {
                        IResult result = tabnodeassoc.Item as IResult;
                        DirectoryInfo directory = Directory.CreateDirectory(Path.Combine(folder, "_result"));
                        string filePath = directory.FullName + "\\" + result.GetInternalName() + ".xml";
                        // The newline is written before SaveXML, so it appears even when saving
                        // fails.
                        Xwriter.WriteRaw(Environment.NewLine);
                        ErrorType err = ErrorType.OK;

                        err = result.SaveXML(filePath);

                        if (err == ErrorType.OK)
                        {
                            Xwriter.WriteStartElement("model");
                            Xutility.AddAttribute(Xwriter, "id", result.GetInternalName());
                            Xutility.AddAttribute(Xwriter, "name", result.GetName());
                            Xutility.AddAttribute(Xwriter, "target", string.Format("_result\\{0}", Path.GetFileName(filePath)));
                            Xwriter.WriteEndElement();
                        }
                        else
                        {
                            if (!alertshown)
                            {
                                alertshown = true;
                                MessageBox.Show(Xutility.GetSaveErrorMessage(err), "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
            }
            else
            {
                // A project save looks only at the project node's direct children; range and plot
                // children are saved by their matrix or by CreatePlotXML.
                foreach (TreeNode tn in node[0].Nodes)
                {
                    try
                    {
                        TabNodeAssociation tabnodeassoc = tn.Tag as TabNodeAssociation;
                        if (tabnodeassoc.Item is IMatrix)
                        {
                            IMatrix obj = tabnodeassoc.Item as IMatrix;

                            DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(folder, "_data"));
                            string filePath = dir.FullName + "\\" + (tabnodeassoc.Item as Matrix).GetInternalName() + ".xml";
                            ErrorType err = ErrorType.OK;

                            // The flag is cleared before writing; an error below sets it again
                            // through ChangeParentNodeAsModified.
                            if (tabnodeassoc.IsModified)
                            {
                                tabnodeassoc.IsModified = false;
                                //Write matrix data first
                                long index = 0;
                                XmlTextWriter matWriter = new XmlTextWriter(filePath, Encoding.UTF8);
                                HeaderCopyType[] headerTypes = Xutility.GetMappedHeaderType(obj.GetInternalName());
                                err = obj.Write(string.Format("_data\\{0}", Path.GetFileName(filePath)), ref index, matWriter, true, headerTypes);

                                if (err == ErrorType.OK)
                                {
                                    matWriter.Flush();
                                    matWriter.Close();
                                }
                            }

                            // An unchanged matrix keeps err as OK, so it still gets its entry
                            // pointing at the file saved earlier.
                            if (err == ErrorType.OK)
                            {
                                Xwriter.WriteRaw(Environment.NewLine);
                                Xwriter.WriteStartElement("data");
                                Xutility.AddAttribute(Xwriter, "id", obj.GetInternalName());
                                Xutility.AddAttribute(Xwriter, "name", obj.GetName());
                                Xutility.AddAttribute(Xwriter, "target", string.Format("_data\\{0}", Path.GetFileName(filePath)));
                                Xwriter.WriteEndElement();
                            }
                            else
                            {
                                // Flags the item and its ancestors again so the next save tries it
                                // once more.
                                ChangeParentNodeAsModified(tn);
                                if (!alertshown)
                                {
                                    alertshown = true;
                                    MessageBox.Show(Xutility.GetSaveErrorMessage(err), "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                        else if (tabnodeassoc.Item is IResult)
                        {
                            IResult result = tabnodeassoc.Item as IResult;
                            DirectoryInfo directory = Directory.CreateDirectory(Path.Combine(folder, "_result"));
                            string filePath = directory.FullName + "\\" + result.GetInternalName() + ".xml";
                             ErrorType err = ErrorType.OK;

                             // Results are rewritten only when flagged; the toggle clears the
                             // flag.
                             if (tabnodeassoc.IsModified)
                             {
                                 tabnodeassoc.IsModified = !tabnodeassoc.IsModified;
                                 err = result.SaveXML(filePath);
                             }

                            if (err == ErrorType.OK)
                            {
                                Xwriter.WriteRaw(Environment.NewLine);
                                Xwriter.WriteStartElement("model");
                                Xutility.AddAttribute(Xwriter, "id", result.GetInternalName());
                                Xutility.AddAttribute(Xwriter, "name", result.GetName());
                                Xutility.AddAttribute(Xwriter, "target", string.Format("_result\\{0}", Path.GetFileName(filePath)));
                                Xwriter.WriteEndElement();
                            }
                            else
                            {
                                ChangeParentNodeAsModified(tn);
                                if (!alertshown)
                                {
                                    alertshown = true;
                                    MessageBox.Show(Xutility.GetSaveErrorMessage(err), "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                        }
                    }
                    catch
                    {
                        ChangeParentNodeAsModified(tn);
                        return ErrorType.INVALIDNODE;
                    }
                }
            }
            return ErrorType.OK;
        }

        /// <summary>
        /// Wraps one node as an array and uses project-save mode.
        /// </summary>
        private ErrorType CreateXML(TreeNode node, string folder, XmlTextWriter Xwriter)
        {
            TreeNode[] nodes = new TreeNode[1]{node};
            return CreateXML(nodes, folder, Xwriter, true);
        }

        /// <summary>
        /// Writes one single-line "Plots" element per plot viewer node at or under node into
        /// plotsb, walking the subtree depth first. Each element records the viewer type, the
        /// matrix key, the node's index and full path, and the viewer's metadata as "map" entries.
        /// </summary>
        private void CreatePlotXML(TreeNode node, StringBuilder plotsb)
        {
            if (plotsb == null)
            {
                plotsb = new StringBuilder();
            }

            TabNodeAssociation tn = node.Tag as TabNodeAssociation;
            if (tn == null)
            {
                return;
            }
            IMatrixViewer viewer = tn.Item as IMatrixViewer;
            if (viewer != null)
            {
                Dictionary<string, string> metadata = viewer.GetAllMetadata();

                MemoryStream ms = new MemoryStream();
                // Written to memory rather than to the project file directly, so each plot ends up
                // as a single line of text.
                using (XmlTextWriter Xwriter = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    // No indentation, so the whole element stays on one line.
                    Xwriter.Formatting = Formatting.None;
                    Xwriter.WriteStartElement("Plots");
                    Xutility.AddAttribute(Xwriter, "name", viewer.GetType().FullName);
                    Xutility.AddAttribute(Xwriter, "matrix", viewer.GetMatrix().GetInternalName());
                    // Index and FullPath give the node's position, so AddPlotNode can put it back
                    // at the same place.
                    Xutility.AddAttribute(Xwriter, "Index", node.Index);
                    Xutility.AddAttribute(Xwriter, "FullPath", node.FullPath);
                    Xwriter.WriteStartElement("metadata");
                    if (metadata != null)
                    {
                        foreach (KeyValuePair<string, string> NodeData in metadata)
                        {
                            Xwriter.WriteStartElement("map");
                            Xutility.AddAttribute(Xwriter, "key", NodeData.Key);
                            Xwriter.WriteValue(NodeData.Value);
                            Xwriter.WriteEndElement();
                        }
                    }
                    Xwriter.WriteEndElement();
                    Xwriter.WriteEndElement();
                    Xwriter.Flush();

                    string xmlData;
                    // Detecting the byte order mark keeps the UTF-8 preamble written by the
                    // XmlTextWriter out of the text.
                    using (StreamReader mslr = new StreamReader(ms, Encoding.UTF8, true))
                    {
                        // The writer left the stream at its end, so it must be rewound before
                        // reading.
                        ms.Seek(0, SeekOrigin.Begin);
                        xmlData = mslr.ReadToEnd();
                        mslr.Close();
                        plotsb.AppendLine(xmlData);
                    }
                }
            }
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode tnode in node.Nodes)
                {
                    CreatePlotXML(tnode, plotsb);
                }
            }
        }

        /// <summary>
        /// Saves the whole project when the root is flagged modified, and otherwise returns OK
        /// without writing. The file is named after the project object's type and holds a Navigator
        /// root with the project XML, the data and model entries, and the plot elements. The file
        /// is then read back, and files in _data and _result that are not listed, other than .bin
        /// files, are deleted.
        /// </summary>
        public ErrorType SaveXML(string folderPath, string name)
        {
            TabNodeAssociation tn = tvwNavigator.Nodes[0].Tag as TabNodeAssociation;
            if (tn.IsModified)
            {
                // Cleared before writing and set again if writing the entries fails.
                tn.IsModified = false;

                // For example, if the project object's class were named P, the file would be
                // folderPath plus separator plus "P.xml".
                string fname = string.Format("{0}{1}{2}.xml", folderPath, Path.DirectorySeparatorChar, tn.Item.GetType().Name);
                using (XmlTextWriter Xwriter = new XmlTextWriter(fname, Encoding.UTF8))
                {
                    Xwriter.Indentation = 4;
                    Xwriter.Formatting = Formatting.Indented;
                    Xwriter.WriteStartDocument();
                    Xwriter.WriteStartElement("Navigator");
                    Xutility.AddAttribute(Xwriter, "XMLVer", Xutility.XMLVersion);

                    IProject pr = tn.Item as IProject;
                    // Saving under a new name renames both the root node text and the project.
                    if (tvwNavigator.Nodes[0].Text != name)
                    {
                        tvwNavigator.Nodes[0].Text = name;
                        pr.SetName(name);
                    }
                    string str = pr.GetXML();
                    // Removes the XML declaration line so the project text can be embedded raw
                    // without a second declaration. It matches only when followed by
                    // Environment.NewLine.
                    str = str.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine, string.Empty);

                    Xwriter.WriteRaw(Environment.NewLine);
                    Xwriter.WriteRaw(str);
                    // On failure the root is flagged modified again and INVALIDNODE is returned;
                    // the using block closes the writer.
                    if (CreateXML(tvwNavigator.Nodes[0], folderPath, Xwriter) != ErrorType.OK)
                    {
                        tn.IsModified = true;
                        return ErrorType.INVALIDNODE;
                    }

                    Xwriter.WriteRaw(Environment.NewLine);

                    #region Save Plot Metadata

                    StringBuilder plotsb = new StringBuilder();
                    string plotxml = string.Empty;
                    // A plot metadata failure is only logged; the project is still saved, just
                    // without the plot section.
                    try
                    {
                        CreatePlotXML(tvwNavigator.Nodes[0], plotsb);
                        plotxml = plotsb.ToString();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.StackTrace, LogLevel.Error);
                    }


                    if (plotxml.CompareTo(string.Empty) != 0)
                    {
                        Xwriter.WriteRaw(plotsb.ToString());
                        Xwriter.WriteRaw(Environment.NewLine);
                    }

                    #endregion

                    Xwriter.WriteEndElement();
                    Xwriter.WriteEndDocument();
                    Xwriter.Flush();
                    Xwriter.Close();

                    #region Cleanup folder
                    List<string> matrixList = new List<string>();
                    List<string> modelList = new List<string>();
                    // Reads back the file just written to list the entries it now holds.
                    XmlReader xr = XmlReader.Create(fname);
                    while (xr.Read())
                    {
                        if (xr.NodeType == XmlNodeType.Element && string.Compare(xr.Name, "data") == 0)
                        {
                            // Takes the first attribute, which CreateXML writes as id, and adds
                            // ".xml" to match the file names it uses.
                            xr.MoveToFirstAttribute();
                            matrixList.Add(xr.Value + ".xml");
                            xr.MoveToElement();
                        }
                        else if (xr.NodeType == XmlNodeType.Element && string.Compare(xr.Name, "model") == 0)
                        {
                            xr.MoveToFirstAttribute();
                            modelList.Add(xr.Value + ".xml");
                            xr.MoveToElement();
                        }
                    }
                    xr.Close();

                    if (Directory.Exists(Path.Combine(folderPath, "_data")))
                    {
                        string[] matrixfiles = Directory.GetFiles(Path.Combine(folderPath, "_data"));
                        foreach (string file in matrixfiles)
                        {
                            if (File.Exists(file))
                            {
                                FileInfo fi = new FileInfo(file);
                                // Keeps listed files and any .bin file; every other file in the
                                // folder is deleted.
                                if (!matrixList.Contains(fi.Name) && Path.GetExtension(file) != ".bin")
                                {
                                    fi.Delete();
                                }
                            }
                        }
                    }
                    if (Directory.Exists(Path.Combine((folderPath), "_result")))
                    {
                        string[] modelfiles = Directory.GetFiles(Path.Combine((folderPath), "_result"));
                        foreach (string file in modelfiles)
                        {
                            if (File.Exists(file))
                            {
                                FileInfo fi = new FileInfo(file);
                                if (!modelList.Contains(fi.Name) && Path.GetExtension(file) != ".bin")
                                {
                                    fi.Delete();
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
            return ErrorType.OK;
        }

        /// <summary>
        /// Saves only the given nodes, whatever their modified state, into a project file named
        /// after the project type in folderPath. The project is given the new name while its XML is
        /// generated, and its matrixcount and modelcount attributes are set to the counts of
        /// selected matrices and results. Null or empty input returns INVALIDNODE.
        /// </summary>
        public ErrorType SaveNodes(TreeNode[] nodes, string folderPath, string name)
        {
            if (nodes == null || nodes.Length < 1)
            {
                return ErrorType.INVALIDNODE;
            }
            TabNodeAssociation tn = tvwNavigator.Nodes[0].Tag as TabNodeAssociation;

            string fname = string.Format("{0}{1}{2}.xml", folderPath, Path.DirectorySeparatorChar, tn.Item.GetType().Name);
            using (XmlTextWriter Xwriter = new XmlTextWriter(fname, Encoding.UTF8))
            {
                Xwriter.Indentation = 4;
                Xwriter.Formatting = Formatting.Indented;
                Xwriter.WriteStartDocument();
                Xwriter.WriteStartElement("Navigator");
                Xutility.AddAttribute(Xwriter, "XMLVer", Xutility.XMLVersion);

                IProject pr = tn.Item as IProject;
                string prOldName = pr.GetName();
                pr.SetName(name);
                string str = pr.GetXML();

                XmlDocument prj = new XmlDocument();
                prj.LoadXml(str);
                int matCount = 0;
                int resCount = 0;
                // Only results and matrices are counted; other selected nodes add to neither
                // count.
                for (int i = 0; i < nodes.Length; i++)
                {
                    TabNodeAssociation tnode = nodes[i].Tag as TabNodeAssociation;
                    if (tnode != null)
                    {
                        if (tnode.Item is IResult)
                        {
                            resCount++;
                        }
                        else if (tnode.Item is IMatrix)
                        {
                            matCount++;
                        }
                    }
                }

                prj.DocumentElement.SetAttribute("matrixcount", matCount.ToString());
                prj.DocumentElement.SetAttribute("modelcount", resCount.ToString());

                str = prj.OuterXml;
                // OuterXml keeps the declaration when the source had one, so it is removed before
                // the raw write.
                str = str.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", string.Empty);
                Xwriter.WriteRaw(Environment.NewLine);
                Xwriter.WriteRaw(str);

                // Partial mode writes every given node in full.
                if (CreateXML(nodes, folderPath, Xwriter, false) != ErrorType.OK)
                {
                    return ErrorType.INVALIDNODE;
                }
                pr.SetName(prOldName);
                Xwriter.WriteRaw(Environment.NewLine);
                Xwriter.WriteEndElement();
                Xwriter.WriteEndDocument();
                Xwriter.Flush();
                Xwriter.Close();
                return ErrorType.OK;
            }
        }
        #endregion

        #region Additional Properties (Metadata Display, Selected node index)
        
        /// <summary>
        /// Displays properties of a selected node. Node type as well as history is displayed.
        /// </summary>
        /// <param name="nodeObj"></param>
        public void ShowProperties(Object nodeObj)
        {
            // A null object clears and disables all three panels.
            if (nodeObj == null)
            {
                this.txtNotes.Enabled = false;
                this.txtLog.Enabled= false;
                lvwMetadata.Enabled = false;
                this.txtLog.Text = "";
                this.txtNotes.Text = "";
                lvwMetadata.Items.Clear();
                return;
            }
            // Unbound until a branch below binds an item that takes notes.
            this.txtNotes.Tag = null;
            this.txtNotes.Enabled = true;
            this.txtLog.Enabled = true;
            lvwMetadata.Enabled = true;

            // Callers pass a node's Tag, which must be a TabNodeAssociation.
            TabNodeAssociation nodeAssoc = (TabNodeAssociation)nodeObj;
            Dictionary<string, string> allMetadata = null;

            if (nodeAssoc.Item != null)
            {
                //Here metadata for IMatrix starts
                if (nodeAssoc.Item is IMatrix)
                {
                    IMatrix matrix = (IMatrix)nodeAssoc.Item;
                    this.txtNotes.Enabled = true;
                    this.txtNotes.Tag = matrix;
                    if (matrix.GetMetadata("annotation") == null)
                    {
                        this.txtNotes.Text = "";
                    }
                    else
                    {
                        this.txtNotes.Text = matrix.GetMetadata("annotation").ToString();
                    }
                    txtLog.Text = string.Empty;
                    string origin = matrix.GetMetadata("origin");
                    if (origin != null)
                    {
                        txtLog.Text = origin + Environment.NewLine + txtLog.Text;
                    }
                    string filename = matrix.GetMetadata("filename");
                    if (filename != null && filename.CompareTo(string.Empty) != 0)
                    {
                        txtLog.Text = txtLog.Text + Environment.NewLine + "Source file : " + filename;
                    }

                    //Capture all the pretreatments applied on the matrix
                    List<string> pretreatnames = matrix.GetAppliedPretreatments(app, false);

                    // Lists the pretreatment count, then one name per line.
                    if (pretreatnames != null && pretreatnames.Count > 0)
                    {
                        this.txtLog.Text = this.txtLog.Text + Environment.NewLine + "Applied transformations : " + pretreatnames.Count + Environment.NewLine;
                        foreach (string pr in pretreatnames)
                        {
                            this.txtLog.Text += pr + Environment.NewLine;
                        }
                    }

                    //take all metadata of matrix
                    allMetadata = matrix.GetAllMetadata();
                    // Metadata of the result that produced this matrix is added for keys the
                    // matrix does not have itself.
                    string matkey = matrix.GetInternalName();
                    IProject proj = app.GetProject();
                    IResult resultOfMat = proj.GetResultOfMatrix(matkey);
                    if (resultOfMat != null)
                    {
                        Dictionary<string, string> resMetadata = resultOfMat.GetAllMetadata();
                        AppendMetadata(ref allMetadata, ref resMetadata);
                    }
                }
                else if (nodeAssoc.Item is MatrixRange)//Metadata for Range
                {
                    // Reports the range's row and column counts, from its first and second index
                    // lists, and its matrix name.
                    MatrixRange mr = (MatrixRange)nodeAssoc.Item;
                    // Reads the parent of the range's own tree node, which is its matrix node.
                    txtLog.Text = "Range Name : " + mr.Name + Environment.NewLine
                        + "Size : " + mr.Ranges[0].Count + " X " + mr.Ranges[1].Count + Environment.NewLine
                        + "Matrix : " + nodeAssoc.Node.Parent.Text;

                    txtNotes.Text = "Selection of ' " + nodeAssoc.Node.Parent.Text + "' :" + Environment.NewLine
                        + "Rows : " + mr.RangeShortString[0] + Environment.NewLine
                        + "Columns : " + mr.RangeShortString[1];
                    txtNotes.Enabled = false;
                    this.txtNotes.Text = "";
                    this.txtNotes.Tag = null;
                }
                else if (nodeAssoc.Item is IResult)//Metadata for IResult
                {
                    // For a result: its annotation, its origin, and each applied pretreatment
                    // followed by Yes or No for whether it is registered.
                    IResult result = (IResult)nodeAssoc.Item;
                    this.txtNotes.Enabled = true;
                    this.txtNotes.Tag = result;
                    if (result.GetMetadata("annotation") == null)
                    {
                        this.txtNotes.Text = "";
                    }
                    else
                    {
                        this.txtNotes.Text = result.GetMetadata("annotation").ToString();
                    }

                    if (result.GetMetadata("origin") == null)
                    {
                        txtLog.Text = "";
                    }
                    else
                    {
                        txtLog.Text = result.GetMetadata("origin").ToString();
                    }

                    List<string> pretreatnames = result.GetAppliedPretreatments(app, false);
                    string pretreatregKeys = result.GetMetadata("pretreatregistered");
                    // Parses "pretreatregistered" into indices. If the list holds 0 and 2 and
                    // there are three pretreatments, the lines read Yes, No, Yes.
                    List<int> regPret = ELROTIA.Interfaces.RangeParserControl.GetList(pretreatregKeys);
                    if (pretreatnames != null && pretreatnames.Count > 0)
                    {
                        this.txtLog.Text += Environment.NewLine + Environment.NewLine;
                        this.txtLog.Text += "Pretreatments registered :" + Environment.NewLine;
                        for (int i = 0; i < pretreatnames.Count; i++)
                        {
                            this.txtLog.Text += pretreatnames[i] + "     ";
                            if (regPret.Contains(i))
                                txtLog.Text += "Yes";
                            else
                                txtLog.Text += "No";

                            txtLog.Text += Environment.NewLine;
                        }
                    }

                    allMetadata = result.GetAllMetadata();
                }

                #region Project metadata
                else if (nodeAssoc.Item is IProject)
                {
                    // For a project: its annotation, and its name with origin when an origin
                    // exists.
                    IProject project = (IProject)nodeAssoc.Item;
                    this.txtNotes.Enabled = true;
                    this.txtNotes.Tag = project;
                    if (project.GetMetadata("annotation") == null)
                    {
                        this.txtNotes.Text = "";
                    }
                    else
                    {
                        this.txtNotes.Text = project.GetMetadata("annotation").ToString();
                    }
                    if (project.GetMetadata("origin") == null)
                    {
                        txtLog.Text = "";
                    }
                    else
                    {
                        string label = "Project name: " + project.GetName() + Environment.NewLine;
                        txtLog.Text = label + project.GetMetadata("origin").ToString();
                    }

                    allMetadata = project.GetAllMetadata();
                }
                #endregion

                #region Plot as Dictionary
                else if (nodeAssoc.Item is Dictionary<string, object>)//Used when node is plot
                {
                    // A plot option only shows which result it belongs to; notes are off.
                    this.txtNotes.Text = "";
                    Dictionary<string, object> dic = nodeAssoc.Item as Dictionary<string, object>;
                    IResult resultObj = (IResult)dic["result"];
                    txtLog.Text = "Result Name : " + resultObj.GetName();
                    txtNotes.Enabled = false;
                    this.txtNotes.Text = "";
                    this.txtNotes.Tag = null;
                }
                #endregion

                else if (nodeAssoc.Item is string)
                {
                    // Groups built by AddChildNode carry their name as a string item.
                    string str = (string)nodeAssoc.Item;
                    txtLog.Text = "Group name: " + str + Environment.NewLine;
                    txtNotes.Enabled = false;
                    this.txtNotes.Text = "";
                    this.txtNotes.Tag = null;
                }
                #region Matrix Plot (IMatrixViewer)
                else if (nodeAssoc.Item is IMatrixViewer)
                {
                    // For a plot viewer: matrix name, size and viewer name. The metadata list is
                    // disabled but still filled.
                    IMatrixViewer viewer = (IMatrixViewer)nodeAssoc.Item;
                    IMatrix matrix = viewer.GetMatrix();
                    if (matrix != null)
                    {
                        txtLog.Text = "Matrix Name : " + matrix.GetName() + Environment.NewLine
                            + "Size : " + matrix.GetSize(0) + " X " + matrix.GetSize(1) + Environment.NewLine
                            + "PlotType :" + viewer.GetName();
                    }
                    else
                    {
                        this.txtLog.Text = "";
                    }
                    txtNotes.Enabled = false;
                    this.txtNotes.Text = "";
                    this.txtNotes.Tag = null;
                    viewer.GetAllMetadata();
                    txtNotes.Enabled = false;
                    lvwMetadata.Enabled = false;
                    allMetadata = viewer.GetAllMetadata();
                }
                #endregion
                #region MatrixRowRange
                else if (nodeAssoc.Item is MatrixRowRange)//Metadata for Range
                {
                    // For a row range: its name, count, range string and matrix.
                    MatrixRowRange mr = (MatrixRowRange)nodeAssoc.Item;
                    txtLog.Text = "Row range : " + mr.Name + Environment.NewLine
                        + "Size : " + mr.Count.ToString() + Environment.NewLine
                        + "Range : " + mr.Range + Environment.NewLine
                        + "Matrix : " + mr.Matrix.GetName();
                    txtNotes.Enabled = false;
                    this.txtNotes.Text = "";
                    this.txtNotes.Tag = null;
                }
                #endregion
                #region MatrixColumnRange
                else if (nodeAssoc.Item is MatrixColumnRange)//Metadata for Range
                {
                    // Same for column ranges.
                    MatrixColumnRange mr = (MatrixColumnRange)nodeAssoc.Item;
                    txtLog.Text = "Column range : " + mr.Name + Environment.NewLine
                        + "Size : " + mr.Count.ToString() + Environment.NewLine
                        + "Range : " + mr.Range + Environment.NewLine
                        + "Matrix : " + mr.Matrix.GetName();
                    txtNotes.Enabled = false;
                    this.txtNotes.Text = "";
                    this.txtNotes.Tag = null;
                }
                #endregion
                // Cleared in every branch so metadata from the previous node never stays.
                lvwMetadata.Items.Clear();

                //display metadata in result node
                if (allMetadata != null)
                {
                    foreach (KeyValuePair<string, string> kvp in allMetadata)
                    {
                        // Origin and annotation are already shown in the log and notes, so they
                        // are left out of the list.
                        if (kvp.Key != "origin" && kvp.Key != "annotation")
                        {
                            string[] items = { kvp.Key, kvp.Value };
                            ListViewItem newItem = new ListViewItem(items);
                            lvwMetadata.Items.Add(newItem);
                        }
                    }
                }
            }
            else
            {
                // Row and Column groups, which have no item, show only their text.
                if (nodeAssoc.Node != null)
                {
                    this.txtLog.Text = "Grouping node : " + nodeAssoc.Node.Text;
                }
                lvwMetadata.Enabled = false;

                txtNotes.Enabled = false;
                this.txtNotes.Text = "";
                this.txtNotes.Tag = null;
                return;
            }
        }

        /// <summary>
        /// Clears and disables all three panels and unbinds the notes, so a later focus leave
        /// writes nothing.
        /// </summary>
        public void ClearProperty()
        {
            txtNotes.Enabled = false;
            txtLog.Enabled = false;
            lvwMetadata.Enabled = false;
            txtLog.Text = "";
            txtNotes.Text = "";
            txtNotes.Tag = null;
            lvwMetadata.Items.Clear();
        }

        /// <summary>
        /// Copies source entries whose keys are missing from destination; on duplicates the
        /// destination keeps its value. If a matrix has creator A and its result has creator B, the
        /// list shows A.
        /// </summary>
        private void AppendMetadata(ref Dictionary<string, string> destination, ref Dictionary<string, string> source)
        {
            foreach (KeyValuePair<string, string> kvp in source)
            {
                //avoid redundant entries
                if (!destination.ContainsKey(kvp.Key))
                {
                    destination[kvp.Key] = kvp.Value;
                }
            }
        }

        #region Name checking

        /// <summary>
        /// True when there is no parent (the root) or no direct child has exactly this text; case
        /// matters.
        /// </summary>
        private bool CheckValidNodeName(TreeNode parentNode, TreeNode node, string name)
        {
            if (parentNode == null)
            {
                return true;
            }
            TreeNode found = FindNode(parentNode, name);

            if (found == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds "(n)" to the base name until it is unique among the parent's children. With "Plot"
        /// and "Plot(1)" taken, it tries Plot, Plot(1), then returns Plot(2). Suffixes always go on
        /// the original name, never on an already suffixed one.
        /// </summary>
        private string GetValidNodeName(TreeNode parentNode, TreeNode node,string name)
        {
            int count = 1;
            String newName = name;

            while(!CheckValidNodeName(parentNode,node,newName))
            {
                newName = string.Format(name + "({0})", count);
                count++;
            }

            return newName;
        }

        /// <summary>
        /// Searches only the direct children for exact Text; parentNode must not be null.
        /// </summary>
        public TreeNode FindNode(TreeNode parentNode, string text)
        {
            if (parentNode.Nodes.Count > 0)
            {
                foreach (TreeNode child in parentNode.Nodes)
                {
                    if (child != null && child.Text == text)
                    {
                        return child;
                    }
                }
            }
            return null;
        }
        #endregion
        #endregion

        #region Additional context menu event handlers

        /// <summary>
        /// Shared by every cloned Rename entry.
        /// </summary>
        private void renameItem_Click(object sender, EventArgs e)
        {
            StartSeletedNodeRename();
        }

        /// <summary>
        /// Saves the current text for AfterLabelEdit's comparison, then turns label editing on just
        /// for this edit; AfterLabelEdit turns it off again. Does nothing when no node is selected.
        /// </summary>
        public void StartSeletedNodeRename()
        {
            if (tvwNavigator.SelectedNode == null)
            {
                return;
            }
            nodeTextBeforeEdit = tvwNavigator.SelectedNode.Text;
            tvwNavigator.LabelEdit = true;
            tvwNavigator.SelectedNode.BeginEdit();
        }

        private void deleteItem_Click(object sender, EventArgs e)
        {
            // The menu's Delete entry is disabled by GetContextMenu where deletion is not allowed.
            if (NodeDelete != null && (tvwNavigator.SelectedNode.Tag != null))
            {
                NodeDelete(tvwNavigator.SelectedNode);
            }
        }

        private void SaveItem_Click(object sender, EventArgs e)
        {
            // Hands the selected node to the application as a one-element array.
            app.SaveAsItem(new TreeNode[] { tvwNavigator.SelectedNode });
        }


        /// <summary>
        /// Turns the "datatype" = "spectra" metadata of the selected range on or off and keeps the
        /// context-menu check and the application's menu item of the same name in step. The
        /// direction comes from the sender's current check state, which GetContextMenu and
        /// AfterSelect set from the metadata.
        /// </summary>
        public void Spectra_Click(object sender, EventArgs e)// Add metadata spectra at respective colum range
        {
            TreeNode selectedNode = tvwNavigator.SelectedNode;
            if (selectedNode != null)
            {
                TabNodeAssociation tabnodeAssoc = selectedNode.Tag as TabNodeAssociation;
                if (tabnodeAssoc != null)
                {
                    MatrixRangeAbstract range = tabnodeAssoc.Item as MatrixRangeAbstract;
                    if (range != null)
                    {
                        ToolStripMenuItem spectraBox = sender as ToolStripMenuItem;
                        if (spectraBox != null)
                        {
                            ToolStripItem[] mnuItem = this.app.GetMenu().GetMenuItemFromName(spectraBox.Name);
                            if (!spectraBox.Checked)
                            {
                                range.AddMetadata("datatype", "spectra");
                                spectraBox.Checked = true;
                                // The application menu is updated only when exactly one item has
                                // that name.
                                if (mnuItem.Length == 1)
                                {
                                    (mnuItem[0] as ToolStripMenuItem).Checked = true;
                                }
                            }
                            else
                            {
                                range.RemoveMetadata("datatype");
                                spectraBox.Checked = false;
                                if (mnuItem.Length == 1)
                                {
                                    (mnuItem[0] as ToolStripMenuItem).Checked = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the sub items of a matrix context menu entry and mirrors them in the result matrix context menu.
        /// </summary>
        /// <param name="menuName">Name of the menu entry to fill</param>
        /// <param name="items">Items to add</param>
        public void AddContextMenuItems(string menuName, List<ToolStripItem> items)
        {
            // An empty list leaves every menu unchanged. Otherwise the named entry's sub-items are
            // replaced, and for Transform, Plot and Export clones go to the matching position in
            // resultMatrixContextMenu. Copies are needed because a ToolStripItem can belong to
            // only one menu. Transform clones menu items and makes new separators, while Plot and
            // Export require every item to be a cloneable menu item.
            if (items.Count > 0)
            {
                for (int i = 0; i < matrixContextMenu.Items.Count; i++)
                {
                    ToolStripItem menuItem = matrixContextMenu.Items[i];
                    if (menuItem.Name == menuName)
                    {
                        ((ToolStripMenuItem)menuItem).DropDownItems.Clear();
                        foreach (ToolStripItem item in items)
                        {
                            ((ToolStripMenuItem)menuItem).DropDownItems.Add(item);
                        }

                        if (menuName == "mnuTransform")
                        {
                            // Position 0 of resultMatrixContextMenu is Transform, as built in the
                            // constructor.
                            ToolStripItem transformMenu = resultMatrixContextMenu.Items[0];
                            ((ToolStripMenuItem)transformMenu).DropDownItems.Clear();
                            foreach (ToolStripItem item in items)
                            {
                                if (item is ToolStripMenuItem)
                                {
                                    ToolStripMenuItem clone = ((ClonableToolStripMenuItem)item).Clone();
                                    ((ToolStripMenuItem)transformMenu).DropDownItems.Add(clone);
                                }
                                else if (item is ToolStripSeparator)
                                {
                                    ((ToolStripMenuItem)transformMenu).DropDownItems.Add(new ToolStripSeparator());
                                }
                            }
                        }
                        else if (menuName == "mnuPlot")
                        {
                            // Position 1 is Plot.
                            ToolStripItem plotMenu = resultMatrixContextMenu.Items[1];
                            ((ToolStripMenuItem)plotMenu).DropDownItems.Clear();
                            foreach (ToolStripMenuItem item in items)
                            {
                                ToolStripMenuItem clone = ((ClonableToolStripMenuItem)item).Clone();
                                ((ToolStripMenuItem)plotMenu).DropDownItems.Add(clone);
                            }
                        }
                        else if (menuName == "mnuExport")
                        {
                            // Position 2 is Export.
                            ToolStripItem exportMenu = resultMatrixContextMenu.Items[2];
                            ((ToolStripMenuItem)exportMenu).DropDownItems.Clear();
                            foreach (ToolStripMenuItem item in items)
                            {
                                ToolStripMenuItem clone = ((ClonableToolStripMenuItem)item).Clone();
                                ((ToolStripMenuItem)exportMenu).DropDownItems.Add(clone);
                            }
                        }
                    }
                }
            }
        }
        #endregion


        #region Other utility methods in project node container

        /// <summary>
        /// Shows or hides the property tabs.
        /// </summary>
        /// <param name="show"></param>
        public void ShowInfoTab(bool show)
        {
            // The splitter controls pnlBottom, so this shows or hides all the info tabs.
            if (show)
                this.spltTop.Expand();
            else
                this.spltTop.Collapse();
        }

        /// <summary>
        /// copy the selected listView to clipboard
        /// </summary>
        /// <param name="lv">listView which contains the data to be copied</param>
        public void CopyListViewToClipboard(ListView lv)
        {
            // Builds tab-separated text: a header row of column titles, then one row per item,
            // each cell followed by a tab and each row by "\n". For the metadata list the header
            // is "Key\tValues\t\n". An empty list copies only the header.
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < lv.Columns.Count; i++)
            {
                sb.Append(lv.Columns[i].Text);
                sb.Append("\t");
            }
            sb.Append("\n");

            for (int i = 0; i < lv.Items.Count; i++)
            {
                for (int j = 0; j < lv.Columns.Count; j++)
                {
                    // Every item needs as many sub-items as there are columns.
                    sb.Append(lv.Items[i].SubItems[j].Text);
                    sb.Append("\t");
                }
                sb.Append("\n");
            }
            // Clipboard access requires the UI thread, which runs in a single-threaded apartment.
            Clipboard.SetText(sb.ToString());
        }

        private void metadataCopy_Click(object sender, EventArgs e)
        {
            CopyListViewToClipboard(lvwMetadata);
        }

        /// <summary>
        /// Each right click builds a new one-item Copy menu over the metadata list.
        /// </summary>
        private void OnMetadataMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ContextMenu cm = new ContextMenu(new MenuItem[] { new MenuItem("Copy") });
                cm.Show(lvwMetadata, new Point(e.X, e.Y));
                cm.MenuItems[0].Click += new EventHandler(metadataCopy_Click);
            }
        }
        #endregion

        #region Thread handling
        /// <summary>
        /// Same signature as AddResultNode.
        /// </summary>
        private delegate void AddResultNodeDelegate(IResult result, bool isActive);
        #endregion

        #region Refresh
        /// <summary>
        /// Redraws the info panel for the selected node; a node must be selected.
        /// </summary>
        public void RefreshTree()
        {
            //show the properties of current node again
            ShowProperties(tvwNavigator.SelectedNode.Tag);
        }
        #endregion


        #region Node access helpers


        /// <summary>
        /// Returns Current selected TreeNode
        /// </summary>
        /// <returns>TreeNode</returns>
        public TreeNode GetSelectedNode()
        {
            // Null when nothing is selected.
            return tvwNavigator.SelectedNode;
        }

        /// <summary>
        /// Returns a TreeNode based on the passed path or name
        /// </summary>
        /// <param name="path">TreeNode Path or Name</param>
        /// <returns>TreeNode</returns>
        public TreeNode GetNode(string path)
        {
            // Resolves a backslash-separated text path starting at the top level and returns the
            // deepest node matched, for example the node "Data1" for "Project\Data1".
            return FindNode(tvwNavigator.Nodes, path, false);
        }

        /// <summary>
        /// Sets node as selected in treeview
        /// </summary>
        /// <param name="node">Treenode to be selected</param>
        public void SelectNode(TreeNode node)
        {
            // Does nothing when nothing is selected yet or the node is already selected. Otherwise
            // it selects the node with selection events off, so NodeSelect is not raised, and
            // shows its properties directly.
            if (tvwNavigator.SelectedNode != null && tvwNavigator.SelectedNode != node)
            {
                this.SelectionEventEnabled = false;
                tvwNavigator.SelectedNode = node;
                ShowProperties(tvwNavigator.SelectedNode.Tag);
                this.SelectionEventEnabled = true;
            }
        }

        /// <summary>
        /// Lets the host switch AfterSelect handling off during bulk changes. AddProjectNode and
        /// clicks on empty tree space switch it back on.
        /// </summary>
        public void EnableNodeSelectionEvent(bool status)
        {
            SelectionEventEnabled = status;
        }



        #endregion
    }
}
