/*
 * Lets the user list, add, edit, delete and reorder the variables of a Design inside a wizard
 * step. displayDesign refills the list view from the design. Selecting a row copies that variable
 * into the edit panel through itemSelected, and Add clears the panel for a new entry. OK (commit)
 * builds a fresh Variable from the controls and either adds it to the design or replaces the old
 * one. Category levels are edited in place through a text box laid over the level list, with Tag
 * fields holding fallback text. After design variables change, the design may be regenerated, and
 * the design and additional tabs are enabled only while at least two design variables exist.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment {
	public class VariablesPanel:WizardPanel {
		/// <summary>
		/// Bound used by validateRange to clamp typed numbers to the range -1e10 to 1e10; for
		/// example 3e12 becomes 1e10.
		/// </summary>
		private double levelLimit=1e10;

		/// <summary>
		/// True from addVariable until commit. While it is set, commit calls design.add instead of
		/// replaceVariable, itemSelected ignores selection changes, and changeMixtureConstraint
		/// resets the range defaults.
		/// </summary>
		private bool isNewVariable;
		/// <summary>
		/// Id of the variable being edited, or empty for a new one; commit copies it onto the
		/// rebuilt Variable only when it is non-empty.
		/// </summary>
		private string selectedId="";
		/// <summary>
		/// Set by itemSelected to the selected variable, then overwritten by the new Variable that
		/// commit builds; commit first reads its old type.
		/// </summary>
		private Variable current;
		/// <summary>
		/// When true, changeLevelCount appends "Level n" text placeholders instead of numeric
		/// levels.
		/// </summary>
		private bool isEnteringTextLevels=true;

		private IContainer components;
		private ListView defineVariablesLsv;
		private ColumnHeader idChdr;
		private ColumnHeader nameChdr;
		private ColumnHeader typeChdr;
		private ColumnHeader constraintsChdr;
		private ColumnHeader levelCountChdr;
		private ColumnHeader levelTypeChdr;
		private ColumnHeader levelValuesChdr;
		private Button deleteBtn;
		private Button addBtn;
		private Panel editPnl;
		private Button okBtn;
		private NumericUpDown levelUpDown;
		private Label levelLbl;
		private Label typeLbl;
		private Label constraintsLbl;
		private Label levelTypeLbl;
		private Panel levelTypePnl;
		private RadioButton levelTypeCategoryRbn;
		private RadioButton levelTypeContinuousRbn;
		private Panel constraintsPnl;
		private CheckBox constraintBlockedChk;
		private CheckBox constraintMixtureChk;
		private CheckBox constraintLinearChk;
		private Panel typePnl;
		private RadioButton typeResponseRbn;
		private RadioButton typeNonControllableRbn;
		private RadioButton typeDesignRbn;
		private TextBox nameTxb;
		private Label nameLbl;
		private Label idLbl;
		private ListBox levelLsb;
		private TextBox levelEditTxb;
		private TextBox levelRangeToTxb;
		private TextBox levelRangeFromTxb;
		private Label levelWarningLbl;

		/// <summary>
		/// Builds the controls, then calls validateDesign so the panel starts in step with the
		/// design it was given.
		/// </summary>
		public VariablesPanel(Design design):base(design) { 
			InitializeComponent();
			this.Size = this.Size;
			ResumeLayout(false);
			PerformLayout();
			validateDesign();
		}

		/// <summary>
		/// Builds no controls; only the constructor taking a Design calls InitializeComponent.
		/// </summary>
		public VariablesPanel() { 
		}

		/// <summary>
		/// Design and non-controllable types are disabled once 26 variables of that type exist; if
		/// design is unavailable, response is preselected instead. The level list is reset to two
		/// text placeholders but stays hidden, because continuous levels are chosen.
		/// </summary>
		private void addVariable(object sender,EventArgs e) { 
			this.isEnteringTextLevels=true;
			this.typeDesignRbn.Enabled=design.countVariables(VariableType.design)<26;
			this.typeNonControllableRbn.Enabled=design.countVariables(VariableType.unControllable)<26;
			this.editPnl.Focus();
			this.isNewVariable=true;
			this.selectedId="";
			this.idLbl.Text="";
			this.editPnl.Enabled=true;
			this.typePnl.Enabled=true;
			this.constraintsPnl.Enabled=true;
			this.constraintsPnl.Visible=true;
			this.levelTypePnl.Enabled=true;
			this.levelTypePnl.Visible=true;
			this.levelTypeContinuousRbn.Checked=true;
			// The mixture box still holds its state from the last variable shown, so it also picks
			// the 0 to 100 default.
			if(design.getType()==DesignType.mixture||constraintMixtureChk.Checked) {
				this.levelRangeFromTxb.Text="0.0";
				this.levelRangeToTxb.Text="100.0";
			} else { 
				this.levelRangeFromTxb.Text="-1.0";
				this.levelRangeToTxb.Text="1.0";
			}
			this.levelLbl.Visible=true;
			this.levelRangeFromTxb.Visible=true;
			this.levelRangeToTxb.Visible=true;
			this.levelUpDown.Value=2;
			this.levelLsb.Items.Clear();
			this.levelLsb.Items.AddRange(new object[] {"Level 1","Level 2"});
			this.levelUpDown.Visible=false;
			this.levelLsb.Visible=false;
			this.nameTxb.Text="";
			this.nameTxb.Focus();
			if(typeDesignRbn.Enabled) { 
				this.typeDesignRbn.Checked=true;
			} else { 
				this.typeResponseRbn.Checked=true;
			}
		}

		/// <summary>
		/// Places levelEditTxb over the selected item's rectangle, offset by the list box position
		/// because both sit in editPnl. TabIndex carries the item index so stopLevelEdit knows
		/// which item to overwrite.
		/// </summary>
		private void startLevelEdit() {
			int i=levelLsb.SelectedIndex;
			if(i>=0) { 
				string itemText=levelLsb.Items[i].ToString();
				Rectangle bounds=levelLsb.GetItemRectangle(i);
				levelEditTxb.Text=itemText;
				// Keeps an existing fallback; Tag is cleared only by a successful validateRange.
				if(levelEditTxb.Tag==null) {
					levelEditTxb.Tag=itemText;
				}
				levelEditTxb.Location=new Point(levelLsb.Left+bounds.X,levelLsb.Top+bounds.Y);
				levelEditTxb.Size=new Size(bounds.Width,bounds.Height);
				levelEditTxb.TabIndex=i;
				levelEditTxb.Show();
				levelEditTxb.Focus();
			}
		}

		private void startLevelEdit(object sender,EventArgs e) { 
			if(sender==levelLsb) {
				startLevelEdit();
			}
		}

		private void startLevelEdit(object sender,KeyEventArgs e) { 
			if(sender==levelLsb) { 
				startLevelEdit();
			}
		}

		/// <summary>
		/// Empty input falls back to the text saved in Tag. Text that parses is stored as a double;
		/// any other text is stored as a string and switches later additions to text placeholders.
		/// levelLsb.Tag keeps the last entered value, whose type changeLevelCount checks.
		/// </summary>
		private void stopLevelEdit() { 
			string text=levelEditTxb.Text;
			if(text.Length==0) {
				levelEditTxb.Text=(string)levelEditTxb.Tag;
				text=levelEditTxb.Text;
			} 
			int i=levelEditTxb.TabIndex;
			try {
				double val=Convert.ToDouble(text);
				validateRange(levelEditTxb,new CancelEventArgs());
				levelLsb.Items[i]=val;
				levelLsb.Tag=val;
			} catch(Exception) {
				levelLsb.Items[i]=text;
				isEnteringTextLevels=true;
				levelLsb.Tag=text;
			}
		}

		/// <summary>
		/// Return ends the edit and hides the overlay.
		/// </summary>
		private void stopLevelEdit(object sender,KeyEventArgs e) { 
			if(sender==levelEditTxb && e.KeyCode==Keys.Return) { 
				stopLevelEdit();
				levelEditTxb.Visible=false;
			}
		}

		/// <summary>
		/// Losing focus ends the edit the same way.
		/// </summary>
		private void stopLevelEdit(object sender,EventArgs e) { 
			if(sender==levelEditTxb) { 
				stopLevelEdit();
				levelEditTxb.Visible=false;
			}
		}

		/// <summary>
		/// Builds a new Variable from the controls rather than changing current in place, then adds
		/// it or replaces the old one. The index that design returns is selected in the list.
		/// </summary>
		private void commit(object sender,EventArgs e) {
			// Falls back to design when no variable has been selected yet.
			VariableType initialType=VariableType.design;
			if(current!=null) {
				initialType=current.getVariableType();
			}
			current=new Variable();
			VariableType type=VariableType.design;
			if(typeResponseRbn.Checked) {
				type=VariableType.response;
			} else if(typeNonControllableRbn.Checked) { 
				type=VariableType.unControllable;
			}
			current.setName(nameTxb.Text);
			current.setConstraints(ConstraintsType.blocked,constraintBlockedChk.Checked);
			current.setConstraints(ConstraintsType.mixture,constraintMixtureChk.Checked);
			current.setConstraints(ConstraintsType.linear,constraintLinearChk.Checked);						
			// Only design variables get a continuous range. Reversed bounds are swapped, and equal
			// bounds are widened by one, so 5 to 5 becomes 5 to 6.
			if(levelTypeContinuousRbn.Checked&&typeDesignRbn.Checked) {
				current.setLeveltype(LevelType.continuous);
				double rangeFrom=Toolkit.toDouble(levelRangeFromTxb.Text);
				double rangeTo=Toolkit.toDouble(levelRangeToTxb.Text);
				if(rangeFrom<rangeTo) {
					current.setLevelRange(rangeFrom,rangeTo);
				} else if(rangeFrom>rangeTo) {
					current.setLevelRange(rangeTo,rangeFrom);
				} else {
					current.setLevelRange(rangeFrom,rangeFrom+1);
				}
			} else if(levelTypeCategoryRbn.Checked) {
				current.setLeveltype(LevelType.category);
				// Category levels are taken from the list box items as shown, whether numbers or
				// strings.
				current.setLevels(levelLsb.Items);
				IComparer comparer=new DoubleComparer();
				current.getLevels().Sort(comparer);
			}
			// Keeps the existing id when editing; a new variable leaves it unset here.
			if(selectedId!="") { 
				current.setId(selectedId);
			}
			int n=-1;
			// replaceVariable receives the type before the edit, while current already carries the
			// new type.
			if(isNewVariable) { 	
				n=design.add(type,current);
			} else { 				
				current.setVariableType(type);
				n=design.replaceVariable(initialType,current);
			}
			this.isEnteringTextLevels=true;
			defineVariablesLsv.Focus();
			// A result outside the list's rows, such as -1, leaves the selection alone.
			if(n>=0&&n<defineVariablesLsv.Items.Count) {
				defineVariablesLsv.Items[n].Selected=true;
				defineVariablesLsv.Items[n].Focused=true;
				defineVariablesLsv.EnsureVisible(n);
			}
			isNewVariable=false;
			design.countVariables();
			// Regenerates only after a design variable is committed and more than one exists.
			if(current.getVariableType()==VariableType.design && design.countVariables(VariableType.design)>1) {
				design.setSuggestedType();
				design.regenerate();
			}
			validateDesign();
			displayDesign();
			// Uses the same threshold of two design variables as validateThis.
			design.getWizard().enableTab(WizardTab.design,design.countVariables(VariableType.design)>=2);
			design.getWizard().enableTab(WizardTab.additional,design.countVariables(VariableType.design)>=2);
		}

		/// <summary>
		/// Refills the list. Delete is enabled when any variable exists, and the edit panel only
		/// while a row is selected.
		/// </summary>
		protected override void displayDesign() {
			design.presentVariables(defineVariablesLsv,ListViewType.editor);
			deleteBtn.Enabled=design.countVariables()>0;
			editPnl.Enabled=defineVariablesLsv.SelectedItems.Count>0;
			design.getWizard().setSizeWarning();
		}

		/// <summary>
		/// Valid once the design holds at least two design variables.
		/// </summary>
		protected override bool validateThis() {
			bool valid=design.getVariables(VariableType.design).Count>=2;
			return valid;
		}

		/// <summary>
		/// Runs on both selection and deselection. changeLevelType runs at the end in every case to
		/// show or hide the level controls.
		/// </summary>
		private void itemSelected(object sender,ListViewItemSelectionChangedEventArgs e) {
			int selectedCount=defineVariablesLsv.SelectedItems.Count;
			if(selectedCount>0 && !isNewVariable) { 
				this.editPnl.Enabled=true;
				ListViewItem item=defineVariablesLsv.SelectedItems[0];
				current=design.find((String)item.Tag);
				this.isEnteringTextLevels=current.hasLevelNames();
				this.selectedId=current.getId();
				this.idLbl.Text="ID: "+current.getId();
				nameTxb.Text=current.getName();
				switch(current.getVariableType()) { 
					case VariableType.design: 
						this.typeDesignRbn.Checked=true;
						break;
					case VariableType.response:
						this.typeResponseRbn.Checked=true;
						break;
					case VariableType.unControllable:
						this.typeNonControllableRbn.Checked=true;
						break;
				}
				constraintBlockedChk.Checked=current.isBlocked();
				constraintMixtureChk.Checked=current.isMixture();
				constraintLinearChk.Checked=current.isLinear();
				// Locks the level type to continuous when the loaded variable is a mixture.
				changeMixtureConstraint(null,null);
				switch(current.getLeveltype()) { 
					case LevelType.category:
						this.levelTypeCategoryRbn.Checked=true;
						break;
					case LevelType.continuous:
						this.levelTypeContinuousRbn.Checked=true;
						break;
				}
				if(current.getVariableType()==VariableType.design) {
					// Clamped to the up-down's minimum of 2, because NumericUpDown throws on a
					// lower value. The ValueChanged handler this fires works on the old items,
					// which are cleared just after.
					this.levelUpDown.Value=Math.Max(current.getLevelCount(),levelUpDown.Minimum);
					levelLsb.Items.Clear();
					if(current.hasLevelNames()) { 
						levelLsb.Items.AddRange(current.getLevelNames());
					} else { 
						levelLsb.Items.AddRange(current.getLevels().ToArray());
					}
					this.levelRangeFromTxb.Text=current.getRangeMin().ToString();
					this.levelRangeToTxb.Text=current.getRangeMax().ToString();
				}
			}
			// For category levels this calls changeLevelCount, which pads or trims the list to the
			// up-down value; a variable with levels [3.0] shown at 2 gets 4.0 appended.
			changeLevelType(null,null);
		}

		/// <summary>
		/// Returns true for an empty list; a single unparsable item makes it false.
		/// </summary>
		private bool allLevelsNumeric() { 
			bool allnum=true;
			for(int i=0;i<levelLsb.Items.Count;i++) {
				try {
					Convert.ToDouble(levelLsb.Items[i]);
				} catch(Exception) {
					allnum=false;
				}
			}
			return allnum;
		}

		private void changeLevelCount(object sender,EventArgs e) {
			this.isEnteringTextLevels=!allLevelsNumeric();
			int val=(int)levelUpDown.Value;
			int items=levelLsb.Items.Count;
			if(current!=null && items>0) {
				object level=levelLsb.Items[items-1];
				if(!current.hasLevelNames() && !(level is String)) {
					Convert.ToDouble(level);
				}
			}
			// Surplus levels are removed from the end.
			if(val<items) {
				for(int i=0;i<items-val;i++) {
					levelLsb.Items.RemoveAt(levelLsb.Items.Count-1);
				}
			} else if(val>items) {
				for(int i=0;i<val-items;i++) {
					// Text placeholders continue the numbering from the current count: two items
					// plus one gives "Level 3".
					if(isEnteringTextLevels || (levelLsb.Tag is String)) {
						levelLsb.Items.Add("Level "+(levelLsb.Items.Count+1));
					} else {
						// A numeric list grows from its last value, so [-1.0, 1.0] raised to 3
						// gets 2.0; an empty list starts at -1.0.
						if(items > 0) {
							levelLsb.Items.Add(Convert.ToDouble(levelLsb.Items[items-1])+1);
						} else {
							levelLsb.Items.Add(-1.0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a list row to its design variable through the id stored in the item's Tag.
		/// </summary>
		private Variable getVariable(int idx) { 
			return design.find(defineVariablesLsv.Items[idx].Tag.ToString());
		}

		private void swapVariables(VariableType varType,int idx1,int idx2) {
			design.swapVariables(varType,idx1,idx2,true);
			validateDesign();
			displayDesign();
			// The list was just refilled, so the moved variable is reselected at its new row.
			defineVariablesLsv.Items[idx2].Selected=true;
		}

		/// <summary>
		/// Insert or numpad plus adds a variable, and Delete or numpad minus deletes one. Ctrl+Up
		/// or Ctrl+Down moves the selected variable only when the neighbour has the same type.
		/// </summary>
		private void keyShortcuts(object sender,KeyEventArgs e) { 
			if(sender==defineVariablesLsv) {
				if(e.KeyCode==Keys.Insert || e.KeyCode==Keys.Add) {
					addVariable(null,null);
				} else if(e.KeyCode==Keys.Delete || e.KeyCode==Keys.Subtract) { 
					deleteVariable(null,null);
				} else if(e.KeyCode==Keys.Up) { 
					if(e.Control==true && defineVariablesLsv.SelectedIndices.Count>0) { 
						int idx=defineVariablesLsv.SelectedIndices[0];
						if(idx>0 && (getVariable(idx).getVariableType()==getVariable(idx-1).getVariableType())) {
							swapVariables(getVariable(idx).getVariableType(),idx,idx-1);
						}
					}
				} else if(e.KeyCode==Keys.Down) {
					if(e.Control==true && defineVariablesLsv.SelectedIndices.Count>0) {
						int idx=defineVariablesLsv.SelectedIndices[0];
						if(idx<defineVariablesLsv.Items.Count-1 && (getVariable(idx).getVariableType()==getVariable(idx+1).getVariableType())) {
							swapVariables(getVariable(idx).getVariableType(),idx,idx+1);
						}
					}
				}
			}
		}

		private void deleteVariable(object sender,EventArgs e) { 
			if(defineVariablesLsv.SelectedItems.Count==1) {
				ListViewItem item=defineVariablesLsv.SelectedItems[0];
				int idx=defineVariablesLsv.SelectedIndices[0];
				Variable deleted=design.deleteVariable(item.Tag.ToString());
				validateDesign();
				displayDesign();
				defineVariablesLsv.Focus();
				// Selects the row above the deleted one, or the first row: deleting row 3 selects
				// row 2, and deleting row 0 selects the new row 0.
				if(defineVariablesLsv.Items.Count>0) {
					idx--;
					if(idx<0) {
						idx=0;
					}
					defineVariablesLsv.Items[idx].Selected=true;
				} else {
					deleteBtn.Enabled=false;
				}
				if(deleted.getVariableType()==VariableType.design) {
					design.setSuggestedType();
					design.regenerate();
				}
				design.getWizard().enableTab(WizardTab.design,design.countVariables(VariableType.design)>=2);
				design.getWizard().enableTab(WizardTab.additional,design.countVariables(VariableType.design)>=2);
			}
		}

		/// <summary>
		/// Enter in the name box commits without pressing OK.
		/// </summary>
		private void checkForEnter(object sender,KeyEventArgs e) {
			if(e.KeyCode==Keys.Return) {
				commit(null,null);
			}
		}

		private void changeLevelType(object sender,EventArgs e) {
			bool riseExp=typeDesignRbn.Checked;
			// Non-design types hide level and constraint controls and clear all constraints, so
			// commit stores them unconstrained.
			if(!riseExp) {
				this.levelLbl.Visible=false;
				this.levelUpDown.Visible=false;
				this.levelLsb.Visible=false;
				this.levelRangeFromTxb.Visible=false;
				this.levelRangeToTxb.Visible=false;
				this.levelTypePnl.Visible=false;
				this.levelTypeLbl.Visible=false;
				this.constraintBlockedChk.Checked=false;
				this.constraintLinearChk.Checked=false;
				this.constraintMixtureChk.Checked=false;
				this.constraintsPnl.Enabled=true;
				this.constraintsPnl.Visible=false;
				this.constraintsLbl.Visible=false;
			} else {
				this.levelLbl.Visible=true;
				this.levelTypePnl.Visible=true;
				this.levelTypeLbl.Visible=true;
				this.constraintsPnl.Enabled=true;
				this.constraintsPnl.Visible=true;
				this.constraintsLbl.Visible=true;
				// For design variables, the visible level editor follows the level type: count and
				// list for category, and a from/to range for continuous.
				if(levelTypeCategoryRbn.Checked) {
					this.levelLbl.Text="Le&vels:";
					this.levelUpDown.Visible=true;
					this.levelLsb.Visible=true;
					this.levelRangeFromTxb.Visible=false;
					this.levelRangeToTxb.Visible=false;
					this.changeLevelCount(null,null);
				} else if(levelTypeContinuousRbn.Checked) {
					this.levelLbl.Text="Le&vel range:";
					this.levelUpDown.Visible=false;
					this.levelLsb.Visible=false;
					this.levelRangeFromTxb.Visible=true;
					this.levelRangeToTxb.Visible=true;
				} else {
					this.levelLbl.Visible=false;
					this.levelUpDown.Visible=false;
					this.levelLsb.Visible=false;
					this.levelRangeFromTxb.Visible=false;
					this.levelRangeToTxb.Visible=false;
				}
			}
		}

		/// <summary>
		/// On success, clamps the value to the range set by levelLimit, rewrites the text, clears
		/// Tag and hides the warning. On failure, cancels the focus change, puts back the Tag text
		/// and shows the warning.
		/// </summary>
		private void validateRange(object sender,CancelEventArgs e) { 
			TextBox txb=(TextBox)sender;
			try {
				double val=Double.Parse(txb.Text);
				val=Math.Max(val,-1.0*levelLimit);
				val=Math.Min(val,levelLimit);
				txb.Text=val.ToString();
				txb.Tag=null;
				this.levelWarningLbl.Visible=false;
			} catch(Exception) {
				e.Cancel=true;
				txb.Text=(String)txb.Tag;
				this.levelWarningLbl.Visible=true;
			}
		}
		private void validateRange(object sender,KeyPressEventArgs e) { 
		}

		/// <summary>
		/// Replaces the name with the text Toolkit.validateName returns for it.
		/// </summary>
		private void validateName(object sender,CancelEventArgs e) { 
			TextBox txb=(TextBox)sender;
			txb.Text=Toolkit.validateName(txb.Text,true,false,40);
		}

		private void changeMixtureConstraint(object sender,EventArgs e) {
			// Only new variables get range defaults reset, so an existing variable's range
			// survives toggling.
			if(this.isNewVariable) { 
				if(constraintMixtureChk.Checked) { 
					this.levelRangeFromTxb.Text=0.0.ToString();
					this.levelRangeToTxb.Text=100.0.ToString();
				} else {
					this.levelRangeFromTxb.Text=(-1.0).ToString();
					this.levelRangeToTxb.Text=(1.0).ToString();
				}
			}
			// Mixture variables are forced to continuous levels, with category disabled.
			if(constraintMixtureChk.Checked) {
				this.levelTypeContinuousRbn.Checked=true;
				this.levelTypeCategoryRbn.Enabled=false;
			} else { 
				this.levelTypeCategoryRbn.Enabled=true;
			}
		}

		/// <summary>
		/// Records the text present when the box gets focus, as the fallback stopLevelEdit uses for
		/// empty input.
		/// </summary>
		private void enterLevelEdit(object sender,EventArgs e) { 
			levelEditTxb.Tag=levelEditTxb.Text;
		}

		protected override void Dispose(bool disposing) {
			if(disposing && components!=null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wiring connects the handlers above: selection to itemSelected, OK
		/// to commit, radio clicks to changeLevelType, and the level list and overlay to the start
		/// and stop edit handlers.
		/// </summary>
		private void InitializeComponent() {
			this.defineVariablesLsv=new ListView();
			this.idChdr=new ColumnHeader();
			this.nameChdr=new ColumnHeader();
			this.typeChdr=new ColumnHeader();
			this.constraintsChdr=new ColumnHeader();
			this.levelCountChdr=new ColumnHeader();
			this.levelTypeChdr=new ColumnHeader();
			this.levelValuesChdr=new ColumnHeader();
			this.deleteBtn=new Button();
			this.addBtn=new Button();
			this.editPnl=new Panel();
			this.levelWarningLbl=new Label();
			this.levelRangeToTxb=new TextBox();
			this.levelRangeFromTxb=new TextBox();
			this.levelEditTxb=new TextBox();
			this.okBtn=new Button();
			this.levelLbl=new Label();
			this.typeLbl=new Label();
			this.constraintsLbl=new Label();
			this.levelTypeLbl=new Label();
			this.levelTypePnl=new Panel();
			this.levelTypeCategoryRbn=new RadioButton();
			this.levelTypeContinuousRbn=new RadioButton();
			this.constraintsPnl=new Panel();
			this.constraintLinearChk=new CheckBox();
			this.constraintBlockedChk=new CheckBox();
			this.constraintMixtureChk=new CheckBox();
			this.typePnl=new Panel();
			this.typeResponseRbn=new RadioButton();
			this.typeNonControllableRbn=new RadioButton();
			this.typeDesignRbn=new RadioButton();
			this.nameTxb=new TextBox();
			this.nameLbl=new Label();
			this.idLbl=new Label();
			this.levelUpDown=new NumericUpDown();
			this.levelLsb=new ListBox();
			this.editPnl.SuspendLayout();
			this.levelTypePnl.SuspendLayout();
			this.constraintsPnl.SuspendLayout();
			this.typePnl.SuspendLayout();
			((ISupportInitialize)(this.levelUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// defineVariablesLsv
			// 
			this.defineVariablesLsv.AutoArrange=false;
			this.defineVariablesLsv.Columns.AddRange(new ColumnHeader[] {
				this.idChdr,
				this.nameChdr,
				this.typeChdr,
				this.constraintsChdr,
				this.levelCountChdr,
				this.levelTypeChdr,
				this.levelValuesChdr});
			this.defineVariablesLsv.FullRowSelect=true;
			this.defineVariablesLsv.HeaderStyle=ColumnHeaderStyle.Nonclickable;
			this.defineVariablesLsv.HideSelection=false;
			this.defineVariablesLsv.Location=new Point(3,3);
			this.defineVariablesLsv.MultiSelect=false;
			this.defineVariablesLsv.Name="defineVariablesLsv";
			this.defineVariablesLsv.Size=new Size(864,220);
			this.defineVariablesLsv.TabIndex=0;
			this.defineVariablesLsv.UseCompatibleStateImageBehavior=false;
			this.defineVariablesLsv.View=View.Details;
			this.defineVariablesLsv.ItemSelectionChanged+=new ListViewItemSelectionChangedEventHandler(this.itemSelected);
			this.defineVariablesLsv.KeyDown+=new KeyEventHandler(this.keyShortcuts);
			// 
			// idChdr
			// 
			this.idChdr.Text="ID";
			this.idChdr.Width=30;
			// 
			// nameChdr
			// 
			this.nameChdr.Text="Name";
			this.nameChdr.Width=186;
			// 
			// typeChdr
			// 
			this.typeChdr.Text="Type";
			this.typeChdr.Width=126;
			// 
			// constraintsChdr
			// 
			this.constraintsChdr.Text="Constraints";
			this.constraintsChdr.Width=127;
			// 
			// levelCountChdr
			// 
			this.levelCountChdr.Text="# of Levels";
			this.levelCountChdr.Width=70;
			// 
			// levelTypeChdr
			// 
			this.levelTypeChdr.Text="Type of Levels";
			this.levelTypeChdr.Width=96;
			// 
			// levelValuesChdr
			// 
			this.levelValuesChdr.Text="Level Values";
			this.levelValuesChdr.Width=218;
			// 
			// deleteBtn
			// 
			this.deleteBtn.Enabled=false;
			this.deleteBtn.Location=new Point(85,229);
			this.deleteBtn.Name="deleteBtn";
			this.deleteBtn.Size=new Size(75,23);
			this.deleteBtn.TabIndex=2;
			this.deleteBtn.Text="&Delete";
			this.deleteBtn.UseVisualStyleBackColor=true;
			this.deleteBtn.Click+=new EventHandler(this.deleteVariable);
			// 
			// addBtn
			// 
			this.addBtn.Location=new Point(3,229);
			this.addBtn.Name="addBtn";
			this.addBtn.Size=new Size(75,23);
			this.addBtn.TabIndex=1;
			this.addBtn.Text="&Add";
			this.addBtn.UseVisualStyleBackColor=true;
			this.addBtn.Click+=new EventHandler(this.addVariable);
			// 
			// editPnl
			// 
			this.editPnl.BorderStyle=BorderStyle.Fixed3D;
			this.editPnl.Controls.Add(this.levelWarningLbl);
			this.editPnl.Controls.Add(this.levelRangeToTxb);
			this.editPnl.Controls.Add(this.levelRangeFromTxb);
			this.editPnl.Controls.Add(this.levelEditTxb);
			this.editPnl.Controls.Add(this.okBtn);
			this.editPnl.Controls.Add(this.levelLbl);
			this.editPnl.Controls.Add(this.typeLbl);
			this.editPnl.Controls.Add(this.constraintsLbl);
			this.editPnl.Controls.Add(this.levelTypeLbl);
			this.editPnl.Controls.Add(this.levelTypePnl);
			this.editPnl.Controls.Add(this.constraintsPnl);
			this.editPnl.Controls.Add(this.typePnl);
			this.editPnl.Controls.Add(this.nameTxb);
			this.editPnl.Controls.Add(this.nameLbl);
			this.editPnl.Controls.Add(this.idLbl);
			this.editPnl.Controls.Add(this.levelUpDown);
			this.editPnl.Controls.Add(this.levelLsb);
			this.editPnl.Enabled=false;
			this.editPnl.Location=new Point(3,258);
			this.editPnl.Name="editPnl";
			this.editPnl.Size=new Size(864,112);
			this.editPnl.TabIndex=3;
			// 
			// levelWarningLbl
			// 
			this.levelWarningLbl.AutoSize=true;
			this.levelWarningLbl.ForeColor=Color.Maroon;
			this.levelWarningLbl.Location=new Point(619,34);
			this.levelWarningLbl.Name="levelWarningLbl";
			this.levelWarningLbl.Size=new Size(147,13);
			this.levelWarningLbl.TabIndex=16;
			this.levelWarningLbl.Text="Level values must be numeric";
			this.levelWarningLbl.Visible=false;
			// 
			// levelRangeToTxb
			// 
			this.levelRangeToTxb.Location=new Point(685,11);
			this.levelRangeToTxb.MaxLength=20;
			this.levelRangeToTxb.Name="levelRangeToTxb";
			this.levelRangeToTxb.Size=new Size(57,20);
			this.levelRangeToTxb.TabIndex=13;
			this.levelRangeToTxb.WordWrap=false;
			this.levelRangeToTxb.KeyPress+=new KeyPressEventHandler(this.validateRange);
			this.levelRangeToTxb.Validating+=new CancelEventHandler(this.validateRange);
			// 
			// levelRangeFromTxb
			// 
			this.levelRangeFromTxb.Location=new Point(622,11);
			this.levelRangeFromTxb.MaxLength=20;
			this.levelRangeFromTxb.Name="levelRangeFromTxb";
			this.levelRangeFromTxb.Size=new Size(57,20);
			this.levelRangeFromTxb.TabIndex=11;
			this.levelRangeFromTxb.WordWrap=false;
			this.levelRangeFromTxb.KeyPress+=new KeyPressEventHandler(this.validateRange);
			this.levelRangeFromTxb.Validating+=new CancelEventHandler(this.validateRange);
			// 
			// levelEditTxb
			// 
			this.levelEditTxb.Location=new Point(792,11);
			this.levelEditTxb.Name="levelEditTxb";
			this.levelEditTxb.Size=new Size(43,20);
			this.levelEditTxb.TabIndex=15;
			this.levelEditTxb.Visible=false;
			this.levelEditTxb.KeyDown+=new KeyEventHandler(this.stopLevelEdit);
			this.levelEditTxb.Leave+=new EventHandler(this.stopLevelEdit);
			this.levelEditTxb.Enter+=new EventHandler(this.enterLevelEdit);
			// 
			// okBtn
			// 
			this.okBtn.Location=new Point(785,59);
			this.okBtn.Name="okBtn";
			this.okBtn.Size=new Size(67,47);
			this.okBtn.TabIndex=0;
			this.okBtn.Text="O&K";
			this.okBtn.UseVisualStyleBackColor=true;
			this.okBtn.Click+=new EventHandler(this.commit);
			// 
			// levelLbl
			// 
			this.levelLbl.AutoSize=true;
			this.levelLbl.Location=new Point(550,13);
			this.levelLbl.Name="levelLbl";
			this.levelLbl.Size=new Size(41,13);
			this.levelLbl.TabIndex=9;
			this.levelLbl.Text="Le&vels:";
			// 
			// typeLbl
			// 
			this.typeLbl.AutoSize=true;
			this.typeLbl.Location=new Point(134,3);
			this.typeLbl.Name="typeLbl";
			this.typeLbl.Size=new Size(34,13);
			this.typeLbl.TabIndex=3;
			this.typeLbl.Text="&Type:";
			// 
			// constraintsLbl
			// 
			this.constraintsLbl.AutoSize=true;
			this.constraintsLbl.Location=new Point(268,3);
			this.constraintsLbl.Name="constraintsLbl";
			this.constraintsLbl.Size=new Size(62,13);
			this.constraintsLbl.TabIndex=5;
			this.constraintsLbl.Text="Con&straints:";
			// 
			// levelTypeLbl
			// 
			this.levelTypeLbl.AutoSize=true;
			this.levelTypeLbl.Location=new Point(404,3);
			this.levelTypeLbl.Name="levelTypeLbl";
			this.levelTypeLbl.Size=new Size(80,13);
			this.levelTypeLbl.TabIndex=7;
			this.levelTypeLbl.Text="Typ&e of Levels:";
			// 
			// levelTypePnl
			// 
			this.levelTypePnl.BorderStyle=BorderStyle.FixedSingle;
			this.levelTypePnl.Controls.Add(this.levelTypeCategoryRbn);
			this.levelTypePnl.Controls.Add(this.levelTypeContinuousRbn);
			this.levelTypePnl.Location=new Point(407,19);
			this.levelTypePnl.Name="levelTypePnl";
			this.levelTypePnl.Size=new Size(122,85);
			this.levelTypePnl.TabIndex=8;
			// 
			// levelTypeCategoryRbn
			// 
			this.levelTypeCategoryRbn.AutoSize=true;
			this.levelTypeCategoryRbn.Location=new Point(4,30);
			this.levelTypeCategoryRbn.Name="levelTypeCategoryRbn";
			this.levelTypeCategoryRbn.Size=new Size(67,17);
			this.levelTypeCategoryRbn.TabIndex=1;
			this.levelTypeCategoryRbn.Text="Categor&y";
			this.levelTypeCategoryRbn.UseVisualStyleBackColor=true;
			this.levelTypeCategoryRbn.Click+=new EventHandler(this.changeLevelType);
			// 
			// levelTypeContinuousRbn
			// 
			this.levelTypeContinuousRbn.AutoSize=true;
			this.levelTypeContinuousRbn.Checked=true;
			this.levelTypeContinuousRbn.Location=new Point(4,6);
			this.levelTypeContinuousRbn.Name="levelTypeContinuousRbn";
			this.levelTypeContinuousRbn.Size=new Size(78,17);
			this.levelTypeContinuousRbn.TabIndex=0;
			this.levelTypeContinuousRbn.TabStop=true;
			this.levelTypeContinuousRbn.Text="Cont&inuous";
			this.levelTypeContinuousRbn.UseVisualStyleBackColor=true;
			this.levelTypeContinuousRbn.Click+=new EventHandler(this.changeLevelType);
			// 
			// constraintsPnl
			// 
			this.constraintsPnl.BorderStyle=BorderStyle.FixedSingle;
			this.constraintsPnl.Controls.Add(this.constraintLinearChk);
			this.constraintsPnl.Controls.Add(this.constraintBlockedChk);
			this.constraintsPnl.Controls.Add(this.constraintMixtureChk);
			this.constraintsPnl.Location=new Point(271,19);
			this.constraintsPnl.Name="constraintsPnl";
			this.constraintsPnl.Size=new Size(122,85);
			this.constraintsPnl.TabIndex=6;
			// 
			// constraintLinearChk
			// 
			this.constraintLinearChk.AutoSize=true;
			this.constraintLinearChk.Location=new Point(3,30);
			this.constraintLinearChk.Name="constraintLinearChk";
			this.constraintLinearChk.Size=new Size(55,17);
			this.constraintLinearChk.TabIndex=2;
			this.constraintLinearChk.Text="&Linear";
			this.constraintLinearChk.UseVisualStyleBackColor=true;
			// 
			// constraintBlockedChk
			// 
			this.constraintBlockedChk.AutoSize=true;
			this.constraintBlockedChk.Location=new Point(3,54);
			this.constraintBlockedChk.Name="constraintBlockedChk";
			this.constraintBlockedChk.Size=new Size(65,17);
			this.constraintBlockedChk.TabIndex=1;
			this.constraintBlockedChk.Text="Block&ed";
			this.constraintBlockedChk.UseVisualStyleBackColor=true;
			this.constraintBlockedChk.Visible=false;
			// 
			// constraintMixtureChk
			// 
			this.constraintMixtureChk.AutoSize=true;
			this.constraintMixtureChk.Location=new Point(3,6);
			this.constraintMixtureChk.Name="constraintMixtureChk";
			this.constraintMixtureChk.Size=new Size(60,17);
			this.constraintMixtureChk.TabIndex=0;
			this.constraintMixtureChk.Text="&Mixture";
			this.constraintMixtureChk.UseVisualStyleBackColor=true;
			this.constraintMixtureChk.Click+=new EventHandler(this.changeMixtureConstraint);
			// 
			// typePnl
			// 
			this.typePnl.BorderStyle=BorderStyle.FixedSingle;
			this.typePnl.Controls.Add(this.typeResponseRbn);
			this.typePnl.Controls.Add(this.typeNonControllableRbn);
			this.typePnl.Controls.Add(this.typeDesignRbn);
			this.typePnl.Location=new Point(137,19);
			this.typePnl.Name="typePnl";
			this.typePnl.Size=new Size(122,85);
			this.typePnl.TabIndex=4;
			// 
			// typeResponseRbn
			// 
			this.typeResponseRbn.AutoSize=true;
			this.typeResponseRbn.Location=new Point(4,30);
			this.typeResponseRbn.Name="typeResponseRbn";
			this.typeResponseRbn.Size=new Size(73,17);
			this.typeResponseRbn.TabIndex=2;
			this.typeResponseRbn.Text="Res&ponse";
			this.typeResponseRbn.UseVisualStyleBackColor=true;
			this.typeResponseRbn.Click+=new EventHandler(this.changeLevelType);
			// 
			// typeNonControllableRbn
			// 
			this.typeNonControllableRbn.AutoSize=true;
			this.typeNonControllableRbn.Location=new Point(4,54);
			this.typeNonControllableRbn.Name="typeNonControllableRbn";
			this.typeNonControllableRbn.Size=new Size(102,17);
			this.typeNonControllableRbn.TabIndex=1;
			this.typeNonControllableRbn.Text="Non-controlla&ble";
			this.typeNonControllableRbn.UseVisualStyleBackColor=true;
			this.typeNonControllableRbn.Click+=new EventHandler(this.changeLevelType);
			// 
			// typeDesignRbn
			// 
			this.typeDesignRbn.AutoSize=true;
			this.typeDesignRbn.Checked=true;
			this.typeDesignRbn.Location=new Point(4,6);
			this.typeDesignRbn.Name="typeDesignRbn";
			this.typeDesignRbn.Size=new Size(58,17);
			this.typeDesignRbn.TabIndex=0;
			this.typeDesignRbn.TabStop=true;
			this.typeDesignRbn.Text="Desi&gn";
			this.typeDesignRbn.UseVisualStyleBackColor=true;
			this.typeDesignRbn.Click+=new EventHandler(this.changeLevelType);
			// 
			// nameTxb
			// 
			this.nameTxb.Location=new Point(50,30);
			this.nameTxb.Name="nameTxb";
			this.nameTxb.Size=new Size(78,20);
			this.nameTxb.TabIndex=2;
			this.nameTxb.KeyUp+=new KeyEventHandler(this.checkForEnter);
			this.nameTxb.Validating+=new CancelEventHandler(this.validateName);
			// 
			// nameLbl
			// 
			this.nameLbl.AutoSize=true;
			this.nameLbl.Location=new Point(5,30);
			this.nameLbl.Name="nameLbl";
			this.nameLbl.Size=new Size(38,13);
			this.nameLbl.TabIndex=1;
			this.nameLbl.Text="&Name:";
			// 
			// idLbl
			// 
			this.idLbl.AutoSize=true;
			this.idLbl.Location=new Point(5,4);
			this.idLbl.Name="idLbl";
			this.idLbl.Size=new Size(36,13);
			this.idLbl.TabIndex=0;
			this.idLbl.Text="ID: __";
			// 
			// levelUpDown
			// 
			this.levelUpDown.Location=new Point(592,11);
			this.levelUpDown.Maximum=new decimal(new int[] {99,0,0,0});
			this.levelUpDown.Minimum=new decimal(new int[] {2,0,0,0});
			this.levelUpDown.Name="levelUpDown";
			this.levelUpDown.ReadOnly=true;
			this.levelUpDown.Size=new Size(41,20);
			this.levelUpDown.TabIndex=10;
			this.levelUpDown.TextAlign=HorizontalAlignment.Center;
			this.levelUpDown.Value=new decimal(new int[] {2,0,0,0});
			this.levelUpDown.Visible=false;
			this.levelUpDown.ValueChanged+=new EventHandler(this.changeLevelCount);
			// 
			// levelLsb
			// 
			this.levelLsb.FormattingEnabled=true;
			this.levelLsb.Location=new Point(639,11);
			this.levelLsb.Name="levelLsb";
			this.levelLsb.Size=new Size(135,95);
			this.levelLsb.TabIndex=14;
			this.levelLsb.Visible=false;
			this.levelLsb.KeyDown+=new KeyEventHandler(this.startLevelEdit);
			this.levelLsb.Click+=new EventHandler(this.startLevelEdit);
			// 
			// VariablesPanel
			// 
			this.Controls.Add(this.editPnl);
			this.Controls.Add(this.deleteBtn);
			this.Controls.Add(this.addBtn);
			this.Controls.Add(this.defineVariablesLsv);
			this.Name="VariablesPanel";
			this.Size=new Size(870,380);
			this.editPnl.ResumeLayout(false);
			this.editPnl.PerformLayout();
			this.levelTypePnl.ResumeLayout(false);
			this.levelTypePnl.PerformLayout();
			this.constraintsPnl.ResumeLayout(false);
			this.constraintsPnl.PerformLayout();
			this.typePnl.ResumeLayout(false);
			this.typePnl.PerformLayout();
			((ISupportInitialize)(this.levelUpDown)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
