/*
 * Runs an eight-step dialog that edits one Design in place and hands it back to the caller when
 * Finish closes it. init records the creator and revision history, builds the controls, and then
 * places one panel per step; every panel is constructed on the same Design. A 500 ms timer runs
 * checkStatus, which opens the details and additional-experiment steps once the design has two
 * design variables, colours the step markers and enables Finish. changeTab enforces the
 * open/closed state held in enabledTabs. finish rebuilds runs if needed and closes the form. A
 * right-click at the left edge of the bottom panel saves the design to XML or loads one and
 * rebuilds every panel on it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Threading;
using System.Windows.Forms;
using XPeriment;
using XPeriment.Sandbox;

using ELROTIA.Interfaces;

namespace XPeriment {
	/// <summary>
	/// Shows a fixed eight-tab wizard over one Design. Every panel is built on the same Design
	/// instance, and a 500 ms timer keeps the step markers and the Finish button in line with what
	/// the panels report.
	/// </summary>
	public class Wizard : System.Windows.Forms.Form {
        /// <summary>
        /// Run count above which setSizeWarning shows its label. It is public static, so changing
        /// it affects every wizard.
        /// </summary>
        public static int          runLimit         = 512 ;
        /// <summary>
        /// Tab the user last reached, used by changeTab to reselect it when a closed tab is
        /// refused; it stays -1 only until init sets it to 0.
        /// </summary>
        private int                currentTabIndex  = -1 ;
        /// <summary>
        /// Indexed by tab page position: 0 Start through 7 Design Table. WizardTab values are cast
        /// to these indexes, so they must follow the page order.
        /// </summary>
        private bool[]             enabledTabs      = new Boolean[8] ;
        /// <summary>
        /// Set only by allowTest; it gates test data loading, runTest and the preview shown by
        /// finish.
        /// </summary>
        private bool               testAllowed      = false ;
        /// <summary>
        /// Kept for the "Modified by" entry that setDesign writes into the revision history.
        /// </summary>
        private string             user             = null ;
        private Design             design           = new Design() ;
        private bool             previewResults   = false ;
        /// <summary>
        /// May be null when a constructor without mainApp is used; showHelp checks for that.
        /// </summary>
        private ELROTIA.Interfaces.IApplication app ;
        /// <summary>
        /// Created in InitializeComponent; only setSizeWarning and hideSizeWarning change its
        /// visibility.
        /// </summary>
        private Label sizeWarningLbl;

        /// <summary>
        /// All four constructors only forward to init. The overloads without a design start from a
        /// new Design, and those without mainApp pass null, so F1 and the help button then do
        /// nothing.
        /// </summary>
        public Wizard(string userName, Design design, ELROTIA.Interfaces.IApplication mainApp) {
            init(userName, design, mainApp) ;
        }
        public Wizard(string userName, ELROTIA.Interfaces.IApplication mainApp) {
            init(userName, new Design(), mainApp) ;
        }        
        public Wizard(string userName, Design design) {
            init(userName, design, null) ;
        }
        public Wizard(string userName) {
            init(userName, new Design(), null) ;
        }
        /// <summary>
        /// Order matters here. The design must be set before addPanels, which is skipped when it is
        /// null. setPanels then swaps in the panels for the design type and enables every tab, so
        /// the two loops below must run after it to take effect.
        /// </summary>
        private void init(string userName, Design design, ELROTIA.Interfaces.IApplication mainApp) {
            this.design = design ;
            app = mainApp;
            new Generator(design) ;
			user = userName ;
			design.setCreator(userName) ;
            // A design at revision 0 or 1 gets its history replaced by a single creation entry.
            // Later revisions keep their history, and setDesign appends to it instead.
            if(design.getRevision()<=1){                
                design.setRevisionhistory("Created by " + userName + " at " + DateTime.Now);
            } ;
			// Must come before addPanels, because the tab pages the panels are added to are
			// created here.
			InitializeComponent();
			addPanels();
			setPanels(design.getType());
            // Matches the tab control's initial SelectedIndex of 0, so changeTab has a valid tab
            // to fall back to.
            currentTabIndex = 0;                        
            // The first three steps are always open. The later ones open right away only for a
            // design past its first revision. For a new design, checkStatus opens steps 3 and 4
            // once two design variables exist.
            for(int i=0; i<3; i++){
                    enabledTabs[i] =  true ;
            }
            for(int i=3; i<enabledTabs.Length; i++){                
                    enabledTabs[i] =  design.getRevision() > 1 ;
            } ;
            setCaption(design.getTypeName());
            // A Windows Forms timer ticks on the UI thread, so checkStatus can touch controls and
            // panel state without locking.
            timer.Start();            
		}
		
        // admin

        public void	setPreview(bool show) {
            this.previewResults = show ;
        }

        /// <summary>
        /// Wired to Finish, whose DialogResult is OK, so a caller using ShowDialog sees OK once
        /// this closes the form.
        /// </summary>
        private void finish(object sender, EventArgs e) {
            // Runs are rebuilt only when there are none yet or the design asks for it. Old
            // responses are applied after that rebuild, so they attach to the final run list.
            if(design.getRunCount()==0 || design.mustRegenerate()){
                design.regenerate();
            }
            design.applyOldResponses();
            // Stopped before closing so checkStatus no longer ticks against a closing form.
            timer.Stop();
            // In test mode the full text dump, including the flattened matrix, is shown modally
            // before the wizard closes.
            if(testAllowed){
                showPreview(true) ;
            }
            this.Close();
        }
        internal void hideSizeWarning(){
            sizeWarningLbl.Visible = false;
        }
        internal void setSizeWarning(){
            // Passing false means the label appears only when the estimate exceeds runLimit.
            setSizeWarning(false);
        }
        /// <summary>
        /// Estimates run count as the product of design-variable level counts, times replications,
        /// plus center points. The design's current run count is used if it is larger. Example:
        /// three 2-level variables, 2 replications and 4 center points give 2*2*2*2+4 = 20. force
        /// shows the warning whatever the size.
        /// </summary>
        internal void setSizeWarning(bool force){
            int runSize=1;
            // With no design variables the product stays at 1, so the estimate is just
            // replications plus center points.
            for(int v=0; v<design.countVariables(VariableType.design); v++){
                runSize *= design.getVariable(v).getLevelCount();
            };
            runSize *= design.getReplicationCount();
            runSize += design.getCenterPointCount();
            // A design whose generated run list is already bigger than the estimate is judged by
            // its real size.
            runSize=Math.Max(runSize, design.getRunCount());
			// The comparison is strict: with the default limit, 512 runs shows nothing and 513
			// shows the warning.
			if(runSize>runLimit || force){
                    sizeWarningLbl.Text="Your design is getting very large, and you may run out of memory! Consider reducing the number of variables and/or levels";
                    sizeWarningLbl.Visible=true;
            }else{
                    sizeWarningLbl.Visible=false;
            };
        }
        // Panels

		public void allowTest() {
			// The flag is set first because loadTestDesign checks it.
			testAllowed = true ;
            loadTestDesign();
		}
		public void enableAllTabs() {
			// Changes only the gate array. The user sees the effect the next time changeTab or
			// checkStatus reads it.
			for(int i=0; i<enabledTabs.Length; i++) enabledTabs[i] = true ;
		}
        /// <summary>
        /// Returns the previous state so a caller can restore it.
        /// </summary>
        public bool enableTab(WizardTab wtab, bool flag) {
            // A WizardTab value outside 0..7 makes the array access throw.
            bool oldValue = enabledTabs[(int)wtab];
            enabledTabs[(int)wtab] = flag;
            return oldValue;
        }
		/// <summary>
		/// Both type-specific panels are taken off their pages first. For a type not listed in the
		/// switch, the previous panels stay in the fields and are added back. So after addPanels
		/// these fields are never null, which checkStatus relies on.
		/// </summary>
		public void setPanels(DesignType type) {
			// Removing first keeps a page from holding both the previous and the new type-specific
			// panel.
			designDetailsTpg.Controls.Remove(detailsPanel);
			additionalExperimentsTpg.Controls.Remove(additionalPanel);
            // Every step is opened here. init closes steps 3 to 7 again afterwards for a new
            // design.
            enableAllTabs();
            // Fractional and full factorial designs share the same pair of panels.
            switch(type) {
				case DesignType.fractional :
				case DesignType.fullFactorial : {
					detailsPanel = new DetailsFactorialPanel(design);
					additionalPanel = new AdditionalFactorialPanel(design) ;
				} break ;
				case DesignType.plackettBurman : {
					detailsPanel = new DetailsPBPanel(design);
					additionalPanel = new AdditionalPBPanel(design) ;
				} break ;
				case DesignType.responseSurface : {
					detailsPanel = new DetailsResponseSurfacePanel(design);
					additionalPanel = new AdditionalResponseSurfacePanel(design);
				} break ;
				case DesignType.mixture : {
					detailsPanel = new DetailsMixturePanel(design);
					additionalPanel = new AdditionalMixturePanel(design);
				} break ;
				case DesignType.doptimal : {
					detailsPanel = new DetailsDOptimalPanel(design);
					additionalPanel = new AdditionalDOptimalPanel(design);
				} break ;
			}
			// Gives the same name, position and size as addPanels does, so the replacement fills
			// the page the same way.
			if(detailsPanel!=null) {
				designDetailsTpg.Controls.Add(detailsPanel);
				detailsPanel.Location = new System.Drawing.Point(0, 0);
				detailsPanel.Name = "detailsPanel";
				detailsPanel.Size = new System.Drawing.Size(880, 370);
				detailsPanel.TabIndex = 0;
			}
			if(additionalPanel!=null) {
				additionalExperimentsTpg.Controls.Add(additionalPanel);
				additionalPanel.Location = new System.Drawing.Point(0, 0);
				additionalPanel.Name = "additionalPanel";
				additionalPanel.Size = new System.Drawing.Size(880, 370);
				additionalPanel.TabIndex = 0;
			}
		}

		// tools

		private void showPreview(bool includeFullMatrix) {
			// Builds a tab-separated text dump of the design's names, run codes, variable types,
			// effects and matrix, then shows it in a modal OutPad.
			string txt = "TEST RESULTS:\n\n";
			txt += "Design name: " + design.getName() +"\n\n";

			txt += "variable names:\n";
			string[] ss = design.getVariableNames();
			for(int i=0; i<ss.Length; i++) txt += ss[i] + "\t" ;
			txt += "\n\n";

			txt += "sample names:\n";
			ss = design.getRunCodes();
			for(int i=0; i<ss.Length; i++) txt += ss[i] + "\t";
			txt += "\n\n";

			txt += "variable types:\n";
			VariableType[] tt = design.getVariableTypes();
			for(int i=0; i<tt.Length; i++) txt += tt[i] + "\t";
			txt += "\n\n\n";

			txt += "effects list:\n";
			string[] effectsList = design.getEffectNames(true);
			txt += Toolkit.ToString(effectsList, "\t");
			object[][] matrix = design.getMatrix();

			txt += "design matrix:\n";
			for(int i=0; i<matrix.Length; i++) {
				for(int j=0; j<matrix[i].Length; j++) {
					// Empty cells are printed as "null" so the columns stay aligned in the
					// tab-separated text.
					if(matrix[i][j]==null) txt += "null\t";
					else txt += matrix[i][j] + "\t";
				}
				txt += "\n";
			}

			// finish always passes true, so test mode also lists the matrix flattened to one
			// dimension, with its size.
			if(includeFullMatrix) {
				object[] fullMatrix = design.getFullMatrix(true);
				txt += "\t...as 1-dimensional matrix (size=" + fullMatrix.Length + "):\n";
				txt += Toolkit.ToString(fullMatrix, false) ;
				txt += "\nEffects: " + Toolkit.ToString(design.getEffectNames(true), false) + "\n";
			}

			// Confounding aliases only exist for fractional designs, so other types skip this
			// section.
			if(design.getType() == DesignType.fractional) {
				txt += "\nConfounding aliases:\n" + Toolkit.ToString(design.getConfoundingDescription(false), true) + "\n";
			}

			OutPad showResults = new OutPad("Test design resultTables:", txt) ;
			showResults.ShowDialog();
        }

        // wizardTabCtrl
        private void showStatus(Label l, bool status, bool enabled){
            // Green means valid and red means open but invalid. Yellow means closed and not yet
            // valid. A closed step whose panel is already valid still shows green.
            if(status==true){
                l.BackColor = Color.Green;
            } else {
                if(enabled==true){
                    l.BackColor = Color.Red;
                }else{
                    l.BackColor = Color.Yellow;
                }
            }
        }
        /// <summary>
        /// Timer handler. Steps 3 and 4 are only ever opened here, never closed again, and need at
        /// least two design variables.
        /// </summary>
        private void checkStatus(object sender, EventArgs e){
            if(enabledTabs[3]==false){
                enableTab(WizardTab.design,design.countVariables(VariableType.design)>=2);
            };
            if(enabledTabs[4]==false){
                enableTab(WizardTab.additional,design.countVariables(VariableType.design)>=2);
            };
            // Marker n reports step n-1, in the same order as the tab pages and enabledTabs.
            showStatus(valid1Lbl, startPanel.Valid(), enabledTabs[0]) ;
            showStatus(valid2Lbl, variablesPanel.Valid(), enabledTabs[1]) ;
            showStatus(valid3Lbl, designPanel.Valid(), enabledTabs[2]) ;
            showStatus(valid4Lbl, detailsPanel.Valid(), enabledTabs[3]) ;
            showStatus(valid5Lbl, additionalPanel.Valid(), enabledTabs[4]) ;
            showStatus(valid6Lbl, randomizationPanel.Valid(), enabledTabs[5]) ;
            showStatus(valid7Lbl, summaryPanel.Valid(), enabledTabs[6]);
            showStatus(valid8Lbl, finalDesignPanel.Valid(), enabledTabs[7]);
            // Finish and Lab report need every step valid. The details and additional-experiment
            // steps may be skipped only while their tabs are closed.
            if(startPanel.Valid() && variablesPanel.Valid() && designPanel.Valid()  && (detailsPanel.Valid() || !enabledTabs[3]) && (additionalPanel.Valid() || !enabledTabs[4]) && randomizationPanel.Valid() && summaryPanel.Valid()  && finalDesignPanel.Valid()){
                // Example: a new design with one design variable keeps tabs 3 and 4 closed, so
                // invalid details or additional panels do not hold back Finish. The Lab report
                // button follows Finish even though the designer hides it.
                finishBtn.Enabled = true;
                labReportBtn.Enabled = true;
            } else {
                finishBtn.Enabled = false;
                labReportBtn.Enabled = false;
            };
        }
		private void generateLabReport(object sender, EventArgs e) {
            MessageBox.Show("...should be generating lab report now!!!", "NOT IMPLEMENTED!!!", MessageBoxButtons.OK, MessageBoxIcon.Information);

		}

		/// <summary>
		/// Returns whatever design the wizard holds now. An XML load replaces it, so callers should
		/// read it after the wizard closes.
		/// </summary>
		public Design getDesign() {
			return design;
		}
		public void setDesign(Design design) {
			// Each call appends an entry to the revision history, and that includes loading from a
			// file.
			this.design = design ;
			// Only the field changes here. The panels and tab gates keep using the previous Design
			// until addPanels and setPanels run, as the XML load does.
			this.design.appendRevisionhistory("Design \"" + design.getName() + "\" Modified by " + user +	" at " + DateTime.Now);
		}
		public void setCaption(string txt) {
			// A null or empty type name leaves the plain title without brackets.
			if(txt!=null && txt.Length>0) {
				this.Text = "Design Experiment Wizard (" + txt + ")";
			} else {
				this.Text = "Design Experiment Wizard" ;
			}
		}

        // events

		private void changeTab(object sender, TabControlCancelEventArgs e) {
			// This handler is attached to the Selecting event, so cancelling it stops the switch
			// before the new page is shown.
			if(sender==wizardTabCtrl) {
                if(enabledTabs[e.TabPageIndex]){
                    currentTabIndex = e.TabPageIndex ;
                }else{
                    // Example: on a new design with tabs 3 to 7 closed, clicking Randomization
                    // (index 5) is cancelled and the view returns to currentTabIndex.
                    e.Cancel = true ;
                    wizardTabCtrl.SelectTab(currentTabIndex) ;
                }
			}
		}
		/// <summary>
		/// Clicking a step marker jumps to its tab. changeTab still refuses tabs that are closed.
		/// </summary>
		private void jumpToPage(object sender, EventArgs e) {
			// Each marker label selects the tab with the same position. The Selecting event then
			// runs changeTab as usual.
			if(sender==valid1Lbl){
                wizardTabCtrl.SelectTab(0) ;
            };
			if(sender==valid2Lbl) {
                wizardTabCtrl.SelectTab(1) ;
            };
			if(sender==valid3Lbl) {
                wizardTabCtrl.SelectTab(2) ;
            };
			if(sender==valid4Lbl) {
                wizardTabCtrl.SelectTab(3) ;
            };
			if(sender==valid5Lbl) {
                wizardTabCtrl.SelectTab(4) ;
            };
			if(sender==valid6Lbl) {
                wizardTabCtrl.SelectTab(5) ;
            };
			if(sender==valid7Lbl) {
                wizardTabCtrl.SelectTab(6) ;
            };
            if(sender==valid8Lbl) {
                wizardTabCtrl.SelectTab(7) ;
			}
		}
        private void cancelWizard(object sender, EventArgs e) {
            // Cancel's DialogResult is Cancel, and Escape reaches this with null arguments through
            // OnKeyDown.
            this.Close();
        }
        // automatic test

        private void loadTestDesign() {
            bool doParams = false;
            if (testAllowed && !doParams) {
                Testdata.loadTestData(design);
            }
        }

        /// <summary>
        /// Bound to a double-click on the bottom panel, and it does nothing unless allowTest was
        /// called.
        /// </summary>
        private void runTest(object sender, EventArgs e) {
            if(testAllowed) {
                Testdata.runTest(design);
            }
        }

        // layout

		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			// KeyPreview is on, so the form sees F1 and Escape even while a panel control has
			// focus.
			if(e.KeyCode==Keys.F1) showHelp() ;
            if(e.KeyCode==Keys.Escape) cancelWizard(null, null);
        }
        /// <summary>
        /// Without a host application there is nowhere to show help, so nothing happens.
        /// </summary>
        private void showHelp() {
			if(app!=null) {
				app.ShowHelp("Design of Experiments", "createdlg.htm");
			}
		}
		/// <summary>
		/// Cancelling the event keeps the title-bar help button from switching to the pointer-help
		/// mode.
		/// </summary>
		private void help(object sender, System.ComponentModel.CancelEventArgs e) {
			showHelp() ;
			e.Cancel = true ;
		}

        internal void quit() {
            // Application.Exit closes every form of the application and ends its message loops,
            // not just this wizard.
            Application.Exit();

        }
        /// <summary>
        /// Right-click on the bottom panel within 10 pixels of its left edge. At the top corner (Y
        /// &lt; 10) the design is saved as XML. Below that (Y &gt; 10) a design is loaded from XML.
        /// Each dialog then starts in the folder the other one last used.
        /// </summary>
        private void easternEgg(object sender, EventArgs e) {
            // For a mouse click, the Click event carries MouseEventArgs with the button and a
            // position in the bottom panel's coordinates.
            MouseEventArgs m = (MouseEventArgs) e;
            // A click at exactly Y = 10 matches neither branch and does nothing.
            if(m.Button==MouseButtons.Right && m.X < 10 && m.Y < 10){
                if (this.saveFileDlg.ShowDialog() == DialogResult.OK){
                    string txt=design.ToXml();
                    string path=saveFileDlg.FileName;
                    // The folder is everything before the last backslash, so a\b\c.xml gives a\b
                    // for the open dialog's start folder.
                    string parentPath= path.Substring(0, path.LastIndexOf('\\'));
                    openFileDlg.InitialDirectory=parentPath;
                    Toolkit.toFile(path, txt);
                }
            }else{
                if(m.Button==MouseButtons.Right && m.X < 10 && m.Y > 10){
                    if(openFileDlg.ShowDialog() == DialogResult.OK){
                        string path=openFileDlg.FileName;
                        string txt= Toolkit.fromFile(path);
                        // The creator is kept from the design currently open.
                        design = new Design(txt, design.getCreator());
                        this.setDesign(design);
                        // All eight panels are taken off their pages because they were built on
                        // the previous Design. The rebuilt ones are built on the loaded one.
                        startTbp.Controls.Remove(startPanel);
                        defineVariablesTpg.Controls.Remove(variablesPanel);
                        chooseDesignTpg.Controls.Remove(designPanel);
                        designDetailsTpg.Controls.Remove(detailsPanel);
                        additionalExperimentsTpg.Controls.Remove(additionalPanel);
                        randomizationTpg.Controls.Remove(randomizationPanel);
                        summaryTpg.Controls.Remove(summaryPanel);
                        designTableTpg.Controls.Remove(finalDesignPanel);
                        // addPanels registers the wizard with the loaded design and puts generic
                        // detail panels back. setPanels then swaps in the typed ones and opens
                        // every step, and nothing closes them again after a load.
                        addPanels();
                        setPanels(design.getType());
                        setCaption(design.getTypeName());
                        string parentPath= path.Substring(0, path.LastIndexOf('\\'));
                        saveFileDlg.InitialDirectory=parentPath;
                    };
                };
            }
        }
        #region Código generado por el Diseñador de Windows Forms  
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// components owns the timer, so disposing it also disposes the timer and stops further
			// checkStatus ticks.
			if( disposing ) {
                if (components != null){
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}
        /// <summary>
        /// Lays out the tab pages, the bottom bar and the markers. It also wires every handler: tab
        /// Selecting to changeTab, marker clicks to jumpToPage, bottom panel click and double-click
        /// to the XML and test actions, timer ticks to checkStatus, and the help button and keys to
        /// their handlers.
        /// </summary>
        private void InitializeComponent(){
            this.components = new System.ComponentModel.Container();
            this.buttomPnl = new System.Windows.Forms.Panel();
            this.labReportBtn = new System.Windows.Forms.Button();
            this.valid1Lbl = new System.Windows.Forms.Label();
            this.valid2Lbl = new System.Windows.Forms.Label();
            this.valid3Lbl = new System.Windows.Forms.Label();
            this.valid4Lbl = new System.Windows.Forms.Label();
            this.valid5Lbl = new System.Windows.Forms.Label();
            this.valid6Lbl = new System.Windows.Forms.Label();
            this.valid7Lbl = new System.Windows.Forms.Label();
            this.valid8Lbl = new System.Windows.Forms.Label();
            this.finishBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.sizeWarningLbl = new System.Windows.Forms.Label();
            this.wizardTabCtrl = new System.Windows.Forms.TabControl();
            this.startTbp = new System.Windows.Forms.TabPage();
            this.defineVariablesTpg = new System.Windows.Forms.TabPage();
            this.chooseDesignTpg = new System.Windows.Forms.TabPage();
            this.designDetailsTpg = new System.Windows.Forms.TabPage();
            this.additionalExperimentsTpg = new System.Windows.Forms.TabPage();
            this.randomizationTpg = new System.Windows.Forms.TabPage();
            this.summaryTpg = new System.Windows.Forms.TabPage();
            this.designTableTpg = new System.Windows.Forms.TabPage();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.saveFileDlg = new System.Windows.Forms.SaveFileDialog();
            this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.buttomPnl.SuspendLayout();
            this.wizardTabCtrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttomPnl
            // 
            this.buttomPnl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.buttomPnl.Controls.Add(this.labReportBtn);
            this.buttomPnl.Controls.Add(this.valid1Lbl);
            this.buttomPnl.Controls.Add(this.valid2Lbl);
            this.buttomPnl.Controls.Add(this.valid3Lbl);
            this.buttomPnl.Controls.Add(this.valid4Lbl);
            this.buttomPnl.Controls.Add(this.valid5Lbl);
            this.buttomPnl.Controls.Add(this.valid6Lbl);
            this.buttomPnl.Controls.Add(this.valid7Lbl);
            this.buttomPnl.Controls.Add(this.valid8Lbl);
            this.buttomPnl.Controls.Add(this.finishBtn);
            this.buttomPnl.Controls.Add(this.cancelBtn);
            this.buttomPnl.Controls.Add(this.sizeWarningLbl);
            this.buttomPnl.Location = new System.Drawing.Point(5, 420);
            this.buttomPnl.Name = "buttomPnl";
            this.buttomPnl.Size = new System.Drawing.Size(893, 47);
            this.buttomPnl.TabIndex = 1;
            this.buttomPnl.DoubleClick += new System.EventHandler(this.runTest);
            this.buttomPnl.Click += new System.EventHandler(this.easternEgg);
            // 
            // labReportBtn
            // 
            this.labReportBtn.Enabled = false;
            this.labReportBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labReportBtn.Location = new System.Drawing.Point(528, 11);
            this.labReportBtn.Name = "labReportBtn";
            this.labReportBtn.Size = new System.Drawing.Size(109, 30);
            this.labReportBtn.TabIndex = 1;
            this.labReportBtn.Text = "Lab report";
            this.labReportBtn.UseVisualStyleBackColor = true;
            this.labReportBtn.Visible = false;
            this.labReportBtn.Click += new System.EventHandler(this.generateLabReport);
            // 
            // valid1Lbl
            // 
            this.valid1Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid1Lbl.Location = new System.Drawing.Point(775, 3);
            this.valid1Lbl.Name = "valid1Lbl";
            this.valid1Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid1Lbl.TabIndex = 0;
            this.valid1Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // valid2Lbl
            // 
            this.valid2Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid2Lbl.Location = new System.Drawing.Point(789, 3);
            this.valid2Lbl.Name = "valid2Lbl";
            this.valid2Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid2Lbl.TabIndex = 1;
            this.valid2Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // valid3Lbl
            // 
            this.valid3Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid3Lbl.Location = new System.Drawing.Point(803, 3);
            this.valid3Lbl.Name = "valid3Lbl";
            this.valid3Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid3Lbl.TabIndex = 2;
            this.valid3Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // valid4Lbl
            // 
            this.valid4Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid4Lbl.Location = new System.Drawing.Point(817, 3);
            this.valid4Lbl.Name = "valid4Lbl";
            this.valid4Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid4Lbl.TabIndex = 3;
            this.valid4Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // valid5Lbl
            // 
            this.valid5Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid5Lbl.Location = new System.Drawing.Point(831, 3);
            this.valid5Lbl.Name = "valid5Lbl";
            this.valid5Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid5Lbl.TabIndex = 4;
            this.valid5Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // valid6Lbl
            // 
            this.valid6Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid6Lbl.Location = new System.Drawing.Point(845, 3);
            this.valid6Lbl.Name = "valid6Lbl";
            this.valid6Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid6Lbl.TabIndex = 5;
            this.valid6Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // valid7Lbl
            // 
            this.valid7Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid7Lbl.Location = new System.Drawing.Point(859, 3);
            this.valid7Lbl.Name = "valid7Lbl";
            this.valid7Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid7Lbl.TabIndex = 6;
            this.valid7Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // valid8Lbl
            // 
            this.valid8Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.valid8Lbl.Location = new System.Drawing.Point(873, 3);
            this.valid8Lbl.Name = "valid8Lbl";
            this.valid8Lbl.Size = new System.Drawing.Size(5, 5);
            this.valid8Lbl.TabIndex = 7;
            this.valid8Lbl.Click += new System.EventHandler(this.jumpToPage);
            // 
            // finishBtn
            // 
            this.finishBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.finishBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.finishBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.finishBtn.Location = new System.Drawing.Point(772, 11);
            this.finishBtn.Name = "finishBtn";
            this.finishBtn.Size = new System.Drawing.Size(109, 30);
            this.finishBtn.TabIndex = 3;
            this.finishBtn.Text = "&Finish";
            this.finishBtn.UseVisualStyleBackColor = true;
            this.finishBtn.Click += new System.EventHandler(this.finish);
            // 
            // cancelBtn
            // 
            this.cancelBtn.CausesValidation = false;
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cancelBtn.Location = new System.Drawing.Point(653, 11);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(109, 30);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelWizard);
            // 
            // sizeWarningLbl
            // 
            this.sizeWarningLbl.ForeColor = System.Drawing.Color.Maroon;
            this.sizeWarningLbl.Location = new System.Drawing.Point(5, 14);
            this.sizeWarningLbl.Name = "sizeWarningLbl";
            this.sizeWarningLbl.Size = new System.Drawing.Size(642, 23);
            this.sizeWarningLbl.TabIndex = 8;
            this.sizeWarningLbl.Text = "Size warning";
            this.sizeWarningLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // wizardTabCtrl
            // 
            this.wizardTabCtrl.Controls.Add(this.startTbp);
            this.wizardTabCtrl.Controls.Add(this.defineVariablesTpg);
            this.wizardTabCtrl.Controls.Add(this.chooseDesignTpg);
            this.wizardTabCtrl.Controls.Add(this.designDetailsTpg);
            this.wizardTabCtrl.Controls.Add(this.additionalExperimentsTpg);
            this.wizardTabCtrl.Controls.Add(this.randomizationTpg);
            this.wizardTabCtrl.Controls.Add(this.summaryTpg);
            this.wizardTabCtrl.Controls.Add(this.designTableTpg);
            this.wizardTabCtrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.wizardTabCtrl.HotTrack = true;
            this.wizardTabCtrl.Location = new System.Drawing.Point(5, 3);
            this.wizardTabCtrl.Multiline = true;
            this.wizardTabCtrl.Name = "wizardTabCtrl";
            this.wizardTabCtrl.Padding = new System.Drawing.Point(11, 3);
            this.wizardTabCtrl.SelectedIndex = 0;
            this.wizardTabCtrl.Size = new System.Drawing.Size(895, 410);
            this.wizardTabCtrl.TabIndex = 0;
            this.wizardTabCtrl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.changeTab);
            // 
            // startTbp
            // 
            this.startTbp.Location = new System.Drawing.Point(4, 25);
            this.startTbp.Name = "startTbp";
            this.startTbp.Padding = new System.Windows.Forms.Padding(3);
            this.startTbp.Size = new System.Drawing.Size(887, 381);
            this.startTbp.TabIndex = 0;
            this.startTbp.Text = "Start";
            this.startTbp.UseVisualStyleBackColor = true;
            // 
            // defineVariablesTpg
            // 
            this.defineVariablesTpg.Location = new System.Drawing.Point(4, 25);
            this.defineVariablesTpg.Name = "defineVariablesTpg";
            this.defineVariablesTpg.Padding = new System.Windows.Forms.Padding(3);
            this.defineVariablesTpg.Size = new System.Drawing.Size(887, 381);
            this.defineVariablesTpg.TabIndex = 1;
            this.defineVariablesTpg.Text = "Define Variables";
            this.defineVariablesTpg.UseVisualStyleBackColor = true;
            // 
            // chooseDesignTpg
            // 
            this.chooseDesignTpg.Location = new System.Drawing.Point(4, 25);
            this.chooseDesignTpg.Name = "chooseDesignTpg";
            this.chooseDesignTpg.Size = new System.Drawing.Size(887, 381);
            this.chooseDesignTpg.TabIndex = 2;
            this.chooseDesignTpg.Text = "Choose the Design";
            this.chooseDesignTpg.UseVisualStyleBackColor = true;
            // 
            // designDetailsTpg
            // 
            this.designDetailsTpg.Location = new System.Drawing.Point(4, 25);
            this.designDetailsTpg.Name = "designDetailsTpg";
            this.designDetailsTpg.Size = new System.Drawing.Size(887, 381);
            this.designDetailsTpg.TabIndex = 3;
            this.designDetailsTpg.Text = "Design Details";
            this.designDetailsTpg.UseVisualStyleBackColor = true;
            // 
            // additionalExperimentsTpg
            // 
            this.additionalExperimentsTpg.Location = new System.Drawing.Point(4, 25);
            this.additionalExperimentsTpg.Name = "additionalExperimentsTpg";
            this.additionalExperimentsTpg.Size = new System.Drawing.Size(887, 381);
            this.additionalExperimentsTpg.TabIndex = 4;
            this.additionalExperimentsTpg.Text = "Additional Experiments";
            this.additionalExperimentsTpg.UseVisualStyleBackColor = true;
            // 
            // randomizationTpg
            // 
            this.randomizationTpg.Location = new System.Drawing.Point(4, 25);
            this.randomizationTpg.Name = "randomizationTpg";
            this.randomizationTpg.Size = new System.Drawing.Size(887, 381);
            this.randomizationTpg.TabIndex = 5;
            this.randomizationTpg.Text = "Randomization";
            this.randomizationTpg.UseVisualStyleBackColor = true;
            // 
            // summaryTpg
            // 
            this.summaryTpg.Location = new System.Drawing.Point(4, 25);
            this.summaryTpg.Name = "summaryTpg";
            this.summaryTpg.Size = new System.Drawing.Size(887, 381);
            this.summaryTpg.TabIndex = 6;
            this.summaryTpg.Text = "Summary";
            this.summaryTpg.UseVisualStyleBackColor = true;
            // 
            // designTableTpg
            // 
            this.designTableTpg.Location = new System.Drawing.Point(4, 25);
            this.designTableTpg.Name = "designTableTpg";
            this.designTableTpg.Size = new System.Drawing.Size(887, 381);
            this.designTableTpg.TabIndex = 7;
            this.designTableTpg.Text = "Design Table";
            this.designTableTpg.UseVisualStyleBackColor = true;
            // 
            // timer
            // 
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.checkStatus);
            // 
            // Wizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(910, 468);
            this.Controls.Add(this.wizardTabCtrl);
            this.Controls.Add(this.buttomPnl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Wizard";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Design Experiment Wizard";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.help);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.buttomPnl.ResumeLayout(false);
            this.wizardTabCtrl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        
        // PANELS //

		private IContainer components;

        private System.Windows.Forms.Panel buttomPnl;
		private System.Windows.Forms.Button finishBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.TabControl wizardTabCtrl;
		private System.Windows.Forms.TabPage startTbp;
		private System.Windows.Forms.TabPage defineVariablesTpg;
		private System.Windows.Forms.TabPage chooseDesignTpg;
		private System.Windows.Forms.TabPage designDetailsTpg;
		private System.Windows.Forms.TabPage additionalExperimentsTpg;
		private System.Windows.Forms.TabPage randomizationTpg;
		private System.Windows.Forms.TabPage summaryTpg;
        private System.Windows.Forms.TabPage designTableTpg;
        /// <summary>
        /// The step panels stay null until addPanels runs; checkStatus calls Valid on all eight.
        /// </summary>
        private StartPanel startPanel = null;
		private VariablesPanel variablesPanel = null;
		private DesignPanel designPanel = null;
		/// <summary>
		/// Declared as the base types so setPanels can store whichever type-specific panel the
		/// design needs.
		/// </summary>
		private DetailsPanel detailsPanel = null;
		private AdditionalPanel additionalPanel = null;
		private RandomizationPanel randomizationPanel = null;
		private SummaryPanel summaryPanel = null;
        private FinalDesignPanel finalDesignPanel=null;
        /// <summary>
        /// Ticks every 500 ms as set in InitializeComponent; it is started by init and stopped by
        /// finish.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private Label valid1Lbl;
        private Label valid2Lbl;
        private Label valid3Lbl;
        private Label valid4Lbl;
        private Label valid5Lbl;
        private Label valid6Lbl;
        private Label valid7Lbl;
        private Label valid8Lbl;
        private Button labReportBtn;

        /// <summary>
        /// After each use, one dialog's folder becomes the other's InitialDirectory.
        /// </summary>
        private SaveFileDialog saveFileDlg;
        private OpenFileDialog openFileDlg;

		/// <summary>
		/// Registers this wizard with the design. It then places each step's panel at 880x370 in
		/// its tab page. The details and additional-experiment panels start as generic panels until
		/// setPanels replaces them.
		/// </summary>
		private void addPanels() {
			if(design!=null) {
                // The design learns its wizard before any panel is constructed on it.
                design.setWizard(this);
				startPanel = new StartPanel(design);
				startTbp.Controls.Add(startPanel);
				startPanel.Location = new System.Drawing.Point(0, 0);
				startPanel.Name = "startPanel";
				startPanel.Size = new System.Drawing.Size(880, 370);
				startPanel.TabIndex = 0;
				
				variablesPanel = new VariablesPanel(design);
				defineVariablesTpg.Controls.Add(variablesPanel);
				variablesPanel.Location = new System.Drawing.Point(0, 0);
				variablesPanel.Name = "variablesPanel";
				variablesPanel.Size = new System.Drawing.Size(880, 370);
				variablesPanel.TabIndex = 0;
				
				designPanel = new DesignPanel(design);
				chooseDesignTpg.Controls.Add(designPanel);
				designPanel.Location = new System.Drawing.Point(0, 0);
				designPanel.Name = "designPanel";
				designPanel.Size = new System.Drawing.Size(880, 370);
				designPanel.TabIndex = 0;
				
				// A generic placeholder. Every shown caller of addPanels runs setPanels right
				// after it, and that call replaces this panel for the listed design types.
				detailsPanel = new DetailsPanel(design);
				designDetailsTpg.Controls.Add(detailsPanel);
				detailsPanel.Location = new System.Drawing.Point(0, 0);
				detailsPanel.Name = "detailsPanel";
				detailsPanel.Size = new System.Drawing.Size(880, 370);
				detailsPanel.TabIndex = 0;

				additionalPanel = new AdditionalPanel(design);
				additionalExperimentsTpg.Controls.Add(additionalPanel);
				additionalPanel.Location = new System.Drawing.Point(0, 0);
				additionalPanel.Name = "additionalPanel";
				additionalPanel.Size = new System.Drawing.Size(880, 370);
				additionalPanel.TabIndex = 0;
			
				randomizationPanel = new RandomizationPanel(design);
				randomizationTpg.Controls.Add(randomizationPanel);
				randomizationPanel.Location = new System.Drawing.Point(0, 0);
				randomizationPanel.Name = "randomizationPanel";
				randomizationPanel.Size = new System.Drawing.Size(880, 370);
				randomizationPanel.TabIndex = 0;

				summaryPanel = new SummaryPanel(design);
				summaryTpg.Controls.Add(summaryPanel);
				summaryPanel.Location = new System.Drawing.Point(0, 0);
				summaryPanel.Name = "summaryPanel";
				summaryPanel.Size = new System.Drawing.Size(880, 370);
				summaryPanel.TabIndex = 0;

                // The last step's panel, the design table. Its Valid result is the final term in
                // the Finish check.
                finalDesignPanel = new FinalDesignPanel(design);
                designTableTpg.Controls.Add(finalDesignPanel);
                finalDesignPanel.Location = new System.Drawing.Point(0, 0);
                finalDesignPanel.Name = "finalDesignPanel";
                finalDesignPanel.Size = new System.Drawing.Size(880, 370);
                finalDesignPanel.TabIndex = 0;
            }
        }
    }
}
