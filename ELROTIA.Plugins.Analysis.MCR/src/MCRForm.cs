/*
 * Gathers and checks the inputs for a Multivariate Curve Resolution run in a dialog, then hands
 * them to the caller through read-only properties. On load, the two data selectors are bound to
 * the application. In recalculation mode they are also seeded with cloned matrices taken from a
 * stored result. When the form is first shown, the chosen matrices are trimmed of unusable rows
 * and columns and validated. Checkbox, radio and numeric handlers copy control state into integer
 * fields, and each selection change reruns ValidateUserInput, which enables OK only when no error
 * is pending. Clicking OK captures the data selection and writes an audit line.
 */
namespace ELROTIA.Plugins.Analysis {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using ELROTIA.Interfaces;
	using ELROTIA.Components;

	public class MCRForm : System.Windows.Forms.Form {
		/// <summary>
		/// These two Win32 values let WndProc recognise a left click on the title-bar help button,
		/// which is shown because HelpButton is set in the designer.
		/// </summary>
		private const int HTHELP = 21;
		private const int WM_NCLBUTTONDOWN = 161;
		
		/// <summary>
		/// Options are held as integers: 0 or 1 for the constraint flags, 1 or 2 for method, and 0,
		/// 1 or 2 for initType. The defaults match the designer's starting states: both
		/// non-negativity boxes checked, sensitivity 100 and 50 iterations.
		/// </summary>
		private int positiveConcentrations = 1;
		private int positiveSpectra = 1;
		private int closure = 0;
		private int unimodality = 0;
		private int initType = 0;
		private int method = 1;
		private int sensitivity = 100;
		private int maxIterations = 50;
		
		private IApplication app = null;
		/// <summary>
		/// selectedX is the trimmed data selection, originalX is the whole matrix in the X
		/// selector, and initMatrix is the trimmed initial guess; the selection handlers recompute
		/// all three.
		/// </summary>
		private IMatrix selectedX = null;
		private IMatrix originalX = null;
		private IMatrix xIncluingKeepOuts = null;
		private IMatrix initMatrix = null;
		
		/// <summary>
		/// Holds the selector that currently shows a validation error, or null when none is
		/// pending. ValidateUserInput only records a new error while this is null, so handlers
		/// reset it before revalidating.
		/// </summary>
		private System.Windows.Forms.Control hHnd = null;

		/// <summary>
		/// The caller sets these before showing the form. With RecalcMode on, the metadata must
		/// contain "internalname", because OnLoad reads that key with the indexer and a missing key
		/// throws.
		/// </summary>
		public bool RecalcMode = false;
		public Dictionary<string, string> recalculateMetadata = null;
		
		/// <summary>
		/// Stays true until OnShown has computed the matrices, so handlers fired while controls are
		/// being seeded skip validation.
		/// </summary>
		private bool loadingTime = true;
		/// <summary>
		/// Shows the error balloons; toolTipMCR from the designer is not used for them.
		/// </summary>
		private TooltipCtrl unscTooltip = new TooltipCtrl();
		private string errorText = string.Empty;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabControl tabMCR;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.ToolTip toolTipMCR;
		private System.Windows.Forms.GroupBox groupBoxInit;
		private System.Windows.Forms.RadioButton rbtnConcentrationProfiles;
		private System.Windows.Forms.RadioButton rbtnPureSpectra;
		private System.Windows.Forms.CheckBox chkInitialGuess;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chkUnimodal;
		private System.Windows.Forms.CheckBox chkClosure;
		private System.Windows.Forms.CheckBox chkNonNegSpec;
		private System.Windows.Forms.CheckBox chkNonNegConc;
		private System.Windows.Forms.GroupBox grpConstraints;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbSimplisma;
		private NumericControl numericUpDownIterations;
		private NumericControl nupdnSensitivity;
		private UnscDataSelector dataSelectorX;
		private UnscDataSelector dataSelectorInitialGuess;

		/// <summary>
		/// Each property only returns its backing field, so it reports whatever the last handler or
		/// OK click stored.
		/// </summary>
		public IMatrix InitMatrix {
			get { return initMatrix; }
		}

		public IMatrix X {
			get { return selectedX; }
		}

		/// <summary>
		/// Assigned only in btnOk_Click, so it stays null when the dialog is cancelled.
		/// </summary>
		public IMatrix XIncludingKeepOuts {
			get { return xIncluingKeepOuts; }
		}

		public int PositiveConcentrations {
			get { return positiveConcentrations; }
		}

		public int PositiveSpectra {
			get { return positiveSpectra; }
		}

		public int Closure {
			get { return closure; }
		}
		
		public int Unimodality {
			get { return unimodality; }
		}

		public int InitType {
			get { return initType; }
		}

		public int Sensitivity {
			get { return sensitivity; }
		}

		public int MaxIterations {
			get { return maxIterations; }
		}

		public int Method {
			get { return method; }
		}
		
		public MCRForm (IApplication appRef) {
			InitializeComponent();
			
			this.app = appRef;
			SettingsSaver.Register(this, app);
		}

		/// <summary>
		/// Runs before the form is visible; the selectors must be initialised with the application
		/// before any matrix is set or read.
		/// </summary>
		private void OnLoad(object sender, EventArgs e) {
			dataSelectorX.Initialize(this.app);
			dataSelectorInitialGuess.Initialize(this.app);
			dataSelectorX.KOVisible = true;
			dataSelectorInitialGuess.KOVisible = true;

			if(this.RecalcMode) {
				// The stored result is found by its internal name and its x matrix is cloned with
				// both ranges cleared, so the stored selection does not carry over. Keep-outs are
				// then re-applied from the metadata: "samples" on dimension 0 and "xvars" on
				// dimension 1, each skipped when the key is missing, null or empty.
				string internalname = this.recalculateMetadata["internalname"];
				IResult recalcResult = this.app.GetProject().GetResultByInternalName(internalname);
				IMatrix recalcX = recalcResult.GetMatrix("x");
				IMatrix newRecalcX = recalcX.Clone();
				newRecalcX.ClearColumnRange();
				newRecalcX.ClearRowRange();
				if(this.recalculateMetadata.ContainsKey("samples") && this.recalculateMetadata["samples"] != null && this.recalculateMetadata["samples"] != string.Empty) {
					newRecalcX.AddKeepOut(this.recalculateMetadata["samples"], 0, true);
				}
				if(this.recalculateMetadata.ContainsKey("xvars") && this.recalculateMetadata["xvars"] != null && this.recalculateMetadata["xvars"] != string.Empty) {
					newRecalcX.AddKeepOut(this.recalculateMetadata["xvars"], 1, true);
				}
				// If the result holds both matrices, the initial concentration matrix wins over
				// the initial spectra.
				IMatrix recalcInitMat = null;
				if(recalcResult.GetMatrix("InitialConcentration") != null) {
					recalcInitMat = recalcResult.GetMatrix("InitialConcentration");
				}
				else if(recalcResult.GetMatrix("InitialSpectra") != null) {
					recalcInitMat = recalcResult.GetMatrix("InitialSpectra");
				}
				if(recalcInitMat != null) {
					IMatrix newRecalcInitMat = recalcInitMat.Clone();
					newRecalcInitMat.ClearColumnRange();
					newRecalcInitMat.ClearRowRange();
					this.dataSelectorInitialGuess.SetMatrix(newRecalcInitMat);
					recalcInitMat = newRecalcInitMat;
				}
				this.dataSelectorX.SetMatrix(newRecalcX);
				// In recalculation the matrix choice is locked, and the selectors are told not to
				// create new ranges.
				this.dataSelectorX.EnableMatrix = false;
				this.dataSelectorInitialGuess.EnableMatrix = false;
				this.dataSelectorX.ShouldCreateMatrixRange = false;
				this.dataSelectorInitialGuess.ShouldCreateMatrixRange = false;
				// The caller's metadata is swapped for the stored result's full metadata, which
				// SetPreviousSettings reads in OnShown.
				this.recalculateMetadata = recalcResult.GetAllMetadata();
			}
			else {
				// Only in normal mode; in recalculation the sensitivity comes from the stored
				// "sensitivity" value instead.
				this.nupdnSensitivity.Value = (decimal) this.sensitivity;				
			}
			// These handlers are attached after the selectors are seeded, so the SetMatrix calls
			// above never reach them. Checkbox changes made later in SetPreviousSettings do fire
			// them, but loadingTime still suppresses validation then.
			this.dataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
			this.dataSelectorInitialGuess.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(dataSelectorInit_RangeSelectionChanged);
			this.chkInitialGuess.CheckedChanged += new EventHandler(this.OnCheckInitialGuess);
			this.rbtnConcentrationProfiles.CheckedChanged += new EventHandler(this.OnCheckedConcentrationProfiles);
			this.rbtnPureSpectra.CheckedChanged += new EventHandler(this.OnCheckedPureSpectra);
		}

		/// <summary>
		/// Reads the matrices once the form is visible; in recalculation the selection is used
		/// without automatic keep-out trimming, and the stored options are restored.
		/// </summary>
		private void OnShown(object sender, EventArgs e) {
			if(this.RecalcMode) {
				this.originalX = this.dataSelectorX.GetMatrix();
				this.selectedX = this.dataSelectorX.GetSelectedMatrix();
				this.SetPreviousSettings();
			}
			else {
				this.originalX = this.dataSelectorX.GetMatrix();
				this.selectedX = this.dataSelectorX.GetSelectedMatrix();
				if(this.selectedX != null) {
					// Rows that are missing or empty are kept out and dropped first, and then
					// columns that are missing, empty or constant. A column is therefore tested
					// for constancy only over the surviving rows. Either step can yield null, for
					// example when everything is kept out; ValidateUserInput then reports the
					// first error.
					this.selectedX.SetAutomaticKeepOut(0, KeepOutType.Missing | KeepOutType.Empty);
					this.selectedX = this.selectedX.GetMatrixWithoutKeepouts();
					if(this.selectedX != null) {
						this.selectedX.SetAutomaticKeepOut(1, KeepOutType.Missing | KeepOutType.Empty | KeepOutType.Constant);
						this.selectedX = this.selectedX.GetMatrixWithoutKeepouts();
					}
				}
				this.dataSelectorX.ShowInfo();
				if(this.chkInitialGuess.Checked) {
					this.dataSelectorInitialGuess.GetMatrix();
					this.initMatrix = this.dataSelectorInitialGuess.GetSelectedMatrix();
					if(this.initMatrix != null) {
						this.initMatrix.SetAutomaticKeepOut(0, KeepOutType.Missing | KeepOutType.Empty);
						this.initMatrix = this.initMatrix.GetMatrixWithoutKeepouts();
						if(this.initMatrix != null) {
							this.initMatrix.SetAutomaticKeepOut(1, KeepOutType.Missing | KeepOutType.Empty | KeepOutType.Constant);
							this.initMatrix = this.initMatrix.GetMatrixWithoutKeepouts();
						}
					}
					this.dataSelectorInitialGuess.ShowInfo();
				}
			}
			// Cleared before the first validation so that every later handler event revalidates.
			this.loadingTime = false;
			this.ValidateUserInput(this.dataSelectorX);
		}
		
		/// <summary>
		/// Recomputes the trimmed data selection whenever the X ranges change.
		/// </summary>
		private void dataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange) {
			this.originalX = this.dataSelectorX.GetMatrix();
			this.selectedX = this.dataSelectorX.GetSelectedMatrix();
			if(this.selectedX != null) {
				this.selectedX.SetAutomaticKeepOut(0, KeepOutType.Missing | KeepOutType.Empty);
				this.selectedX = this.selectedX.GetMatrixWithoutKeepouts();
				if(this.selectedX != null) {
					this.selectedX.SetAutomaticKeepOut(1, KeepOutType.Missing | KeepOutType.Empty | KeepOutType.Constant);
					this.selectedX = this.selectedX.GetMatrixWithoutKeepouts();
				}
			}
			this.dataSelectorX.ShowInfo();
			// When both selectors show the same matrix object, the guess selector is refreshed so
			// its view follows the new ranges.
			if(this.dataSelectorInitialGuess.Enabled == true && this.dataSelectorX.GetMatrix() == this.dataSelectorInitialGuess.GetMatrix()) {
				this.dataSelectorInitialGuess.Refresh();
			}
			if(this.loadingTime == false) {
				if(hHnd != null && hHnd != this.dataSelectorX && hHnd != this.dataSelectorInitialGuess) {
					this.ValidateUserInput(this.hHnd);
				}
				else {
					// Clearing the pending error lets ValidateUserInput judge the new selection
					// from scratch rather than keep the old message.
					this.hHnd = null;
					this.ValidateUserInput(this.dataSelectorX);
				}
			}
		}

		/// <summary>
		/// Mirrors the X handler for the initial-guess selector, applying the same row-then-column
		/// trimming to initMatrix.
		/// </summary>
		private void dataSelectorInit_RangeSelectionChanged(MatrixRangeAbstract selectedRange) {
			this.dataSelectorInitialGuess.GetMatrix();
			this.initMatrix = this.dataSelectorInitialGuess.GetSelectedMatrix();
			if(this.initMatrix != null) {
				this.initMatrix.SetAutomaticKeepOut(0, KeepOutType.Missing | KeepOutType.Empty);
				this.initMatrix = this.initMatrix.GetMatrixWithoutKeepouts();
				if(this.initMatrix != null) {
					this.initMatrix.SetAutomaticKeepOut(1, KeepOutType.Missing | KeepOutType.Empty | KeepOutType.Constant);
					this.initMatrix = this.initMatrix.GetMatrixWithoutKeepouts();
				}
			}
			this.dataSelectorInitialGuess.ShowInfo();
			if(this.dataSelectorX.GetMatrix() == this.dataSelectorInitialGuess.GetMatrix()) {
				this.dataSelectorX.Refresh();
			}
			if(this.loadingTime == false) {
				if(hHnd != null && hHnd != this.dataSelectorX && hHnd != this.dataSelectorInitialGuess) {
					this.ValidateUserInput(this.hHnd);
				}
				else {
					this.hHnd = null;
					this.ValidateUserInput(this.dataSelectorInitialGuess);
				}
			}
		}
		
		/// <summary>
		/// Turning the guess on enables its group and selector and disables the sensitivity box. It
		/// then takes the guess selection, trimmed only outside recalculation. initType is set from
		/// the radio buttons: 2 for pure spectra, 1 for concentration profiles. Turning the guess
		/// off resets initType to 0.
		/// </summary>
		private void OnCheckInitialGuess(object sender, EventArgs e) {
			if(this.chkInitialGuess.Checked == true) {
				this.groupBoxInit.Enabled = true;
				this.nupdnSensitivity.Enabled = false;
				this.dataSelectorInitialGuess.Enabled = true;

				if(!this.RecalcMode) {
					this.dataSelectorInitialGuess.GetMatrix();
					this.initMatrix = this.dataSelectorInitialGuess.GetSelectedMatrix();
					if(this.initMatrix != null) {
						this.initMatrix.SetAutomaticKeepOut(0, KeepOutType.Missing | KeepOutType.Empty);
						this.initMatrix = this.initMatrix.GetMatrixWithoutKeepouts();
						if(this.initMatrix != null) {
							this.initMatrix.SetAutomaticKeepOut(1, KeepOutType.Missing | KeepOutType.Empty | KeepOutType.Constant);
							this.initMatrix = this.initMatrix.GetMatrixWithoutKeepouts();
						}
						this.dataSelectorInitialGuess.ShowInfo();
					}
				}
				else {
					this.initMatrix = this.dataSelectorInitialGuess.GetSelectedMatrix();
				}
				if(this.rbtnPureSpectra.Checked == true) {
					this.initType = 2;
				}
				else if(this.rbtnConcentrationProfiles.Checked == true) {
					this.initType = 1;
				}
			}
			else {
				this.initType = 0;
				this.dataSelectorInitialGuess.Enabled = false;
				this.groupBoxInit.Enabled = false;
				this.nupdnSensitivity.Enabled = true;
			}
			if(this.loadingTime == false) {
				if(hHnd != null && hHnd != this.dataSelectorInitialGuess && hHnd != this.dataSelectorX) {
					this.ValidateUserInput(this.hHnd);
				}
				else {
					this.hHnd = null;
					this.ValidateUserInput(this.dataSelectorInitialGuess);
				}
			}
		}

		/// <summary>
		/// Radio buttons raise CheckedChanged both when checked and when unchecked; the test makes
		/// only the newly checked button act.
		/// </summary>
		private void OnCheckedConcentrationProfiles(object sender, EventArgs e) {
			if(this.rbtnConcentrationProfiles.Checked == true) {
				this.initType = 1;
				if(this.loadingTime == false) {
					if(hHnd != null && hHnd != this.dataSelectorInitialGuess && hHnd != this.dataSelectorX) {
						this.ValidateUserInput(this.hHnd);
					}
					else {
						this.hHnd = null;
						this.ValidateUserInput(this.dataSelectorInitialGuess);
					}
				}
			}
		}

		private void OnCheckedPureSpectra(object sender, EventArgs e) {
			if(this.rbtnPureSpectra.Checked == true) {
				this.initType = 2;
				if(this.loadingTime == false) {
					if(hHnd != null && hHnd != this.dataSelectorInitialGuess && hHnd != this.dataSelectorX) {
						this.ValidateUserInput(this.hHnd);
					}
					else {
						this.hHnd = null;
						this.ValidateUserInput(this.dataSelectorInitialGuess);
					}
				}
			}
		}

		/// <summary>
		/// The control's range is 10 to 190, so the value fits an int; if conversion fails, the
		/// previous sensitivity is kept.
		/// </summary>
		private void OnChangeSensitivity(object sender, EventArgs e) {
			try {
				this.sensitivity = Convert.ToInt32(this.nupdnSensitivity.Value);
			}
			catch(Exception) {
			}
		}

		/// <summary>
		/// The control allows 50 to 10000 in steps of 50; on a failed conversion the previous count
		/// is kept.
		/// </summary>
		private void OnIterationsChanged(object sender, EventArgs e) {
			try {
				this.maxIterations = Convert.ToInt32(this.numericUpDownIterations.Value);
			}
			catch(Exception) {
			}
		}

		/// <summary>
		/// The SIMPLISMA box maps to method 2 and unchecked maps to 1; the box stays hidden until
		/// OnClick reveals it.
		/// </summary>
		private void OnMethodChanged(object sender, EventArgs e) {
			if(this.cbSimplisma.Checked == true) {
				this.method = 2;
			}
			else {
				this.method = 1;
			}
		}

		/// <summary>
		/// All four constraint checkboxes share this handler, and each call recomputes every flag,
		/// so it does not matter which box fired it.
		/// </summary>
		private void OnConstraintChange(object sender, EventArgs e) {
			if(this.chkClosure.Checked == true) {
				this.closure = 1;
			}
			else {
				this.closure = 0;
			}
			if(this.chkNonNegConc.Checked == true) {
				this.positiveConcentrations = 1;
			}
			else {
				this.positiveConcentrations = 0;
			}
			if(this.chkNonNegSpec.Checked == true) {
				this.positiveSpectra = 1;
			}
			else {
				this.positiveSpectra = 0;
			}
			if(this.chkUnimodal.Checked == true) {
				this.unimodality = 1;
			}
			else {
				this.unimodality = 0;
			}
		}
		
		/// <summary>
		/// Ctrl+click on the Options page reveals the hidden method checkbox; it stays visible
		/// afterwards.
		/// </summary>
		private void OnClick(object sender, EventArgs e) {
			if((ModifierKeys & Keys.Control) == Keys.Control) {
				this.cbSimplisma.Visible = true;
			}
		}

		/// <summary>
		/// Stores GetSelectedMatrix(false) as XIncludingKeepOuts, audits the run, and closes the
		/// modal dialog by setting DialogResult. The audit text is empty when no usable data or
		/// guess was selected.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e) {
			this.xIncluingKeepOuts = this.dataSelectorX.GetSelectedMatrix(false);
			this.app.Audit(GetUserLogString());
			this.DialogResult = ((Button)sender).DialogResult;
		}

		private void btnCancel_Click(object sender, EventArgs e) {
			this.DialogResult = ((Button)sender).DialogResult;
		}

		/// <summary>
		/// KeyPreview is on, so F1 reaches the form even while a child control has focus.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e) {
			if(e.KeyCode == Keys.F1) {
				this.ShowHelp();
			}
		}
		
		private void ShowHelp() {
			app.ShowHelp("Multivariate Curve Resolution", "analysisdlg.htm");
		}

		/// <summary>
		/// The checks run in a fixed order and the first failure records its selector and message.
		/// For example, 3 samples by 10 variables gives the "At least 4" message. A concentration
		/// guess with 20 rows against 25 samples fails the equal-samples check. A spectra guess
		/// needs the same number of columns as X and at least 2 rows.
		/// </summary>
		private void ValidateUserInput(Control control) {
			if(hHnd == null && this.selectedX == null) {
				hHnd = this.dataSelectorX;
				errorText = "There are not enough samples/variables or all samples/variables kept out";
			}
			else if(hHnd == null && this.chkInitialGuess.Checked && this.initMatrix == null) {
				hHnd = this.dataSelectorInitialGuess;
				errorText = "There are not enough samples/variables or all samples/variables kept out";
			}
			else if(hHnd == null && this.selectedX.GetSize(0) < 4 || this.selectedX.GetSize(1) < 4) {
				hHnd = this.dataSelectorX;
				errorText = "At least 4 samples and 4 variables are required for performing Multivariate Curve Resolution";
			}
			else if(hHnd == null && chkInitialGuess.Checked == true && rbtnConcentrationProfiles.Checked == true && this.initMatrix != null && this.initMatrix.GetSize(0) != this.selectedX.GetSize(0)) {
				hHnd = this.dataSelectorInitialGuess;
				errorText = "Ensure that selected data and initial concentration matrix have equal number of samples";
			}
			else if(hHnd == null && chkInitialGuess.Checked == true && rbtnConcentrationProfiles.Checked == true && this.initMatrix != null && this.initMatrix.GetSize(1) < 2) {
				hHnd = this.dataSelectorInitialGuess;
				errorText = "Requires at least two pure component concentrations";
			}
			else if(hHnd == null && chkInitialGuess.Checked == true && rbtnPureSpectra.Checked == true && this.initMatrix != null && this.initMatrix.GetSize(1) != this.selectedX.GetSize(1)) {
				hHnd = dataSelectorInitialGuess;
				errorText = "Ensure that selected data and initial concentration matrix have equal number of variables";
			}
			else if(hHnd == null && chkInitialGuess.Checked == true && rbtnPureSpectra.Checked == true && this.initMatrix != null && this.initMatrix.GetSize(0) < 2) {
				hHnd = dataSelectorInitialGuess;
				errorText = "Requires at least two pure component spectra";
			}
			// A pending error disables OK and points a balloon at the selector at fault; otherwise
			// OK is enabled.
			if(this.hHnd != null) {
				btnOk.Enabled = false;
				unscTooltip.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
			}
			else {
				btnOk.Enabled = true;
				this.hHnd = null;
			}
		}
		
		/// <summary>
		/// Restores options from the stored metadata, and a key is only used when present and not
		/// null. A flag value of "1" checks its box and anything else, including unparsable text,
		/// clears it. Each Checked change fires OnConstraintChange, which updates the matching
		/// field.
		/// </summary>
		private void SetPreviousSettings() {
			if(this.recalculateMetadata.ContainsKey("unimodal") && this.recalculateMetadata["unimodal"] != null) {
				int imod = 0;
				if(Int32.TryParse(this.recalculateMetadata["unimodal"], out imod) == true && imod == 1) {
					this.chkUnimodal.Checked = true;
				}
				else {
					this.chkUnimodal.Checked = false;
				}
			}
			
			if(this.recalculateMetadata.ContainsKey("nnconc") && this.recalculateMetadata["nnconc"] != null) {
				int inconc = 0;
				if(Int32.TryParse(this.recalculateMetadata["nnconc"], out inconc) == true && inconc == 1) {
					this.chkNonNegConc.Checked = true;
				}
				else {
					this.chkNonNegConc.Checked = false;
				}
			}
			
			if(this.recalculateMetadata.ContainsKey("nnspec") && this.recalculateMetadata["nnspec"] != null) {
				int inspec = 0;
				if(Int32.TryParse(this.recalculateMetadata["nnspec"], out inspec) == true && inspec == 1) {
					this.chkNonNegSpec.Checked = true;
				}
				else {
					this.chkNonNegSpec.Checked = false;
				}
			}
			
			if(this.recalculateMetadata.ContainsKey("closure") && this.recalculateMetadata["closure"] != null) {
				int iclosure = 0;
				if(Int32.TryParse(this.recalculateMetadata["closure"], out iclosure) == true && iclosure == 1) {
					this.chkClosure.Checked = true;
				}
				else {
					this.chkClosure.Checked = false;
				}
			}
			
			// Integer values are applied only when they parse; setting Value fires the matching
			// handler, which updates the field.
			if(this.recalculateMetadata.ContainsKey("sensitivity") && this.recalculateMetadata["sensitivity"] != null) {
				int isensitivity = 0;
				if(Int32.TryParse(this.recalculateMetadata["sensitivity"], out isensitivity) == true) {
					this.nupdnSensitivity.Value = (decimal) isensitivity;
				}
			}
			
			if(this.recalculateMetadata.ContainsKey("maxiter") && this.recalculateMetadata["maxiter"] != null) {
				int imaxiter = 0;
				if(Int32.TryParse(this.recalculateMetadata["maxiter"], out imaxiter) == true) {
					this.numericUpDownIterations.Value = (decimal) imaxiter;
				}
			}
			
			// "None" turns the guess off and "Conc" selects concentration profiles, compared
			// ignoring case; any other value selects pure spectra.
			if(this.recalculateMetadata.ContainsKey("initguess") && this.recalculateMetadata["initguess"] != null) {
				string initguess = this.recalculateMetadata["initguess"];
				if(initguess.Equals("None", StringComparison.CurrentCultureIgnoreCase) == true) {
					this.chkInitialGuess.Checked = false;
				}
				else if(initguess.Equals("Conc", StringComparison.CurrentCultureIgnoreCase) == true) {
					this.chkInitialGuess.Checked = true;
					this.rbtnConcentrationProfiles.Checked = true;
					this.rbtnPureSpectra.Checked = false;
				}
				else {
					this.chkInitialGuess.Checked = true;
					this.rbtnConcentrationProfiles.Checked = false;
					this.rbtnPureSpectra.Checked = true;
				}
			}
		}
		
		/// <summary>
		/// Builds the audit sentence from the range names, with an empty name meaning no range. For
		/// example, a column range "A" and no row range gives: Applied MCR analysis on columnrange
		/// "A" as data. Without ranges, the matrix name is used. Returns empty when X is null, or
		/// when a guess is enabled but initMatrix is null.
		/// </summary>
		private string GetUserLogString() {
			string auditLogString = string.Empty;
			if(this.selectedX == null) {
				return string.Empty;
			}

			string rowRangeName = string.Empty, colRangeName = string.Empty;

			if(this.dataSelectorX.SelectedColumnRange != null) {
				colRangeName = this.dataSelectorX.SelectedColumnRange.Name;
			}
			if(this.dataSelectorX.SelectedRowRange != null) {
				rowRangeName = this.dataSelectorX.SelectedRowRange.Name;
			}
			if(rowRangeName != string.Empty && colRangeName != string.Empty) {
				auditLogString += "Applied MCR analysis on columnrange \"" + colRangeName + "\" and rowrange \"" + rowRangeName + "\"";
			}
			else if(colRangeName != string.Empty && rowRangeName == string.Empty) {
				auditLogString += "Applied MCR analysis on columnrange \"" + colRangeName + "\"";
			}
			else if(colRangeName == string.Empty && rowRangeName != string.Empty) {
				auditLogString += "Applied MCR analysis on rowrange \"" + rowRangeName + "\"";
			}
			else {
				auditLogString += "Applied MCR analysis on \"" + this.selectedX.GetName() + "\"";
			}
			auditLogString += " as data";
			if(this.chkInitialGuess.Checked) {
				if(this.initMatrix == null) {
					return string.Empty;
				}
				auditLogString += " and ";
				rowRangeName = string.Empty;
				colRangeName = string.Empty;
				if(this.dataSelectorInitialGuess.SelectedColumnRange != null) {
					colRangeName = this.dataSelectorInitialGuess.SelectedColumnRange.Name;
				}
				if(this.dataSelectorInitialGuess.SelectedRowRange != null) {
					rowRangeName = this.dataSelectorInitialGuess.SelectedRowRange.Name;
				}
				if(rowRangeName != string.Empty && colRangeName != string.Empty) {
					auditLogString += " columnrange \"" + colRangeName + "\" and rowrange \"" + rowRangeName + "\"";
				}
				else if(colRangeName != string.Empty && rowRangeName == string.Empty) {
					auditLogString += " columnrange \"" + colRangeName + "\"";
				}
				else if(colRangeName == string.Empty && rowRangeName != string.Empty) {
					auditLogString += " rowrange \"" + rowRangeName + "\"";
				}
				else {
					auditLogString += " \"" + this.initMatrix.GetName() + "\"";
				}
				auditLogString += " as initial guess";
			}
			return auditLogString;
		}
		
		/// <summary>
		/// Catches a click on the title-bar help button, opens the help topic, and returns without
		/// base handling, which skips the default behaviour for that click.
		/// </summary>
		protected override void WndProc( ref Message m ) {
			if( m.Msg == WM_NCLBUTTONDOWN && (int) m.WParam == HTHELP ) {
				this.ShowHelp();
				return;
			}
			base.WndProc (ref m);
		}
		
		#region | Windows Form Designer generated code |
		
		protected override void Dispose( bool disposing ) {
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Designer layout. The guess group starts disabled, both non-negativity boxes start
		/// checked, the SIMPLISMA box starts hidden, and both numeric boxes are ReadOnly, so values
		/// change only through their arrows. Load, Shown and KeyDown are wired here, while the
		/// selector and guess handlers are wired in OnLoad.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.btnOk = new System.Windows.Forms.Button();
			this.tabMCR = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
			this.groupBoxInit = new System.Windows.Forms.GroupBox();
			this.dataSelectorInitialGuess = new ELROTIA.Components.UnscDataSelector();
			this.rbtnConcentrationProfiles = new System.Windows.Forms.RadioButton();
			this.rbtnPureSpectra = new System.Windows.Forms.RadioButton();
			this.chkInitialGuess = new System.Windows.Forms.CheckBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.numericUpDownIterations = new ELROTIA.Interfaces.NumericControl();
			this.nupdnSensitivity = new ELROTIA.Interfaces.NumericControl();
			this.cbSimplisma = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.grpConstraints = new System.Windows.Forms.GroupBox();
			this.chkUnimodal = new System.Windows.Forms.CheckBox();
			this.chkClosure = new System.Windows.Forms.CheckBox();
			this.chkNonNegSpec = new System.Windows.Forms.CheckBox();
			this.chkNonNegConc = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.toolTipMCR = new System.Windows.Forms.ToolTip(this.components);
			this.tabMCR.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBoxInit.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIterations)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnSensitivity)).BeginInit();
			this.grpConstraints.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(140, 310);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 25);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// tabMCR
			// 
			this.tabMCR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabMCR.Controls.Add(this.tabPage1);
			this.tabMCR.Controls.Add(this.tabPage2);
			this.tabMCR.Location = new System.Drawing.Point(1, 1);
			this.tabMCR.Name = "tabMCR";
			this.tabMCR.SelectedIndex = 0;
			this.tabMCR.Size = new System.Drawing.Size(432, 302);
			this.tabMCR.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.dataSelectorX);
			this.tabPage1.Controls.Add(this.groupBoxInit);
			this.tabPage1.Controls.Add(this.chkInitialGuess);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(424, 276);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Model Inputs";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// dataSelectorX
			// 
			this.dataSelectorX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelectorX.EnableColumnRange = true;
			this.dataSelectorX.EnableMatrix = true;
			this.dataSelectorX.EnableRowRange = true;
			this.dataSelectorX.GroupText = "Data";
			this.dataSelectorX.IsExpertMode = false;
			this.dataSelectorX.Location = new System.Drawing.Point(10, 7);
			this.dataSelectorX.Name = "dataSelectorX";
			this.dataSelectorX.SelectedColumnRange = null;
			this.dataSelectorX.SelectedRowRange = null;
			this.dataSelectorX.Size = new System.Drawing.Size(400, 95);
			this.dataSelectorX.TabIndex = 0;
			// 
			// groupBoxInit
			// 
			this.groupBoxInit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxInit.Controls.Add(this.dataSelectorInitialGuess);
			this.groupBoxInit.Controls.Add(this.rbtnConcentrationProfiles);
			this.groupBoxInit.Controls.Add(this.rbtnPureSpectra);
			this.groupBoxInit.Enabled = false;
			this.groupBoxInit.Location = new System.Drawing.Point(10, 125);
			this.groupBoxInit.Name = "groupBoxInit";
			this.groupBoxInit.Size = new System.Drawing.Size(400, 140);
			this.groupBoxInit.TabIndex = 2;
			this.groupBoxInit.TabStop = false;
			// 
			// dataSelectorInitialGuess
			// 
			this.dataSelectorInitialGuess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelectorInitialGuess.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelectorInitialGuess.EnableColumnRange = true;
			this.dataSelectorInitialGuess.EnableMatrix = true;
			this.dataSelectorInitialGuess.EnableRowRange = true;
			this.dataSelectorInitialGuess.GroupText = "Data";
			this.dataSelectorInitialGuess.IsExpertMode = false;
			this.dataSelectorInitialGuess.Location = new System.Drawing.Point(10, 34);
			this.dataSelectorInitialGuess.Name = "dataSelectorInitialGuess";
			this.dataSelectorInitialGuess.SelectedColumnRange = null;
			this.dataSelectorInitialGuess.SelectedRowRange = null;
			this.dataSelectorInitialGuess.Size = new System.Drawing.Size(380, 95);
			this.dataSelectorInitialGuess.TabIndex = 2;
			// 
			// rbtnConcentrationProfiles
			// 
			this.rbtnConcentrationProfiles.AutoSize = true;
			this.rbtnConcentrationProfiles.Location = new System.Drawing.Point(114, 14);
			this.rbtnConcentrationProfiles.Name = "rbtnConcentrationProfiles";
			this.rbtnConcentrationProfiles.Size = new System.Drawing.Size(127, 17);
			this.rbtnConcentrationProfiles.TabIndex = 1;
			this.rbtnConcentrationProfiles.Text = "Co&ncentration profiles";
			this.rbtnConcentrationProfiles.UseVisualStyleBackColor = true;
			// 
			// rbtnPureSpectra
			// 
			this.rbtnPureSpectra.AutoSize = true;
			this.rbtnPureSpectra.Checked = true;
			this.rbtnPureSpectra.Location = new System.Drawing.Point(11, 14);
			this.rbtnPureSpectra.Name = "rbtnPureSpectra";
			this.rbtnPureSpectra.Size = new System.Drawing.Size(85, 17);
			this.rbtnPureSpectra.TabIndex = 0;
			this.rbtnPureSpectra.TabStop = true;
			this.rbtnPureSpectra.Text = "&Pure spectra";
			this.rbtnPureSpectra.UseVisualStyleBackColor = true;
			// 
			// chkInitialGuess
			// 
			this.chkInitialGuess.AutoSize = true;
			this.chkInitialGuess.Location = new System.Drawing.Point(10, 111);
			this.chkInitialGuess.Name = "chkInitialGuess";
			this.chkInitialGuess.Size = new System.Drawing.Size(102, 17);
			this.chkInitialGuess.TabIndex = 1;
			this.chkInitialGuess.Text = "Use &initial guess";
			this.chkInitialGuess.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.numericUpDownIterations);
			this.tabPage2.Controls.Add(this.nupdnSensitivity);
			this.tabPage2.Controls.Add(this.cbSimplisma);
			this.tabPage2.Controls.Add(this.label1);
			this.tabPage2.Controls.Add(this.grpConstraints);
			this.tabPage2.Controls.Add(this.label2);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(424, 256);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Options";
			this.tabPage2.UseVisualStyleBackColor = true;
			this.tabPage2.Click += new System.EventHandler(this.OnClick);
			// 
			// numericUpDownIterations
			// 
			this.numericUpDownIterations.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDownIterations.Location = new System.Drawing.Point(166, 161);
			this.numericUpDownIterations.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numericUpDownIterations.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDownIterations.Name = "numericUpDownIterations";
			this.numericUpDownIterations.ReadOnly = true;
			this.numericUpDownIterations.Size = new System.Drawing.Size(61, 20);
			this.numericUpDownIterations.TabIndex = 4;
			this.numericUpDownIterations.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDownIterations.ValueChanged += new System.EventHandler(this.OnIterationsChanged);
			// 
			// nupdnSensitivity
			// 
			this.nupdnSensitivity.Location = new System.Drawing.Point(167, 134);
			this.nupdnSensitivity.Maximum = new decimal(new int[] {
            190,
            0,
            0,
            0});
			this.nupdnSensitivity.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.nupdnSensitivity.Name = "nupdnSensitivity";
			this.nupdnSensitivity.ReadOnly = true;
			this.nupdnSensitivity.Size = new System.Drawing.Size(60, 20);
			this.nupdnSensitivity.TabIndex = 2;
			this.nupdnSensitivity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.nupdnSensitivity.ValueChanged += new System.EventHandler(this.OnChangeSensitivity);
			// 
			// cbSimplisma
			// 
			this.cbSimplisma.AutoSize = true;
			this.cbSimplisma.Location = new System.Drawing.Point(12, 203);
			this.cbSimplisma.Name = "cbSimplisma";
			this.cbSimplisma.Size = new System.Drawing.Size(106, 17);
			this.cbSimplisma.TabIndex = 5;
			this.cbSimplisma.Text = "Use SIMPLISMA";
			this.cbSimplisma.UseVisualStyleBackColor = true;
			this.cbSimplisma.Visible = false;
			this.cbSimplisma.CheckedChanged += new System.EventHandler(this.OnMethodChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 161);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(122, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Maximum ALS iterations ";
			// 
			// grpConstraints
			// 
			this.grpConstraints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpConstraints.Controls.Add(this.chkUnimodal);
			this.grpConstraints.Controls.Add(this.chkClosure);
			this.grpConstraints.Controls.Add(this.chkNonNegSpec);
			this.grpConstraints.Controls.Add(this.chkNonNegConc);
			this.grpConstraints.Location = new System.Drawing.Point(12, 6);
			this.grpConstraints.Name = "grpConstraints";
			this.grpConstraints.Size = new System.Drawing.Size(400, 120);
			this.grpConstraints.TabIndex = 0;
			this.grpConstraints.TabStop = false;
			this.grpConstraints.Text = "Constraints";
			// 
			// chkUnimodal
			// 
			this.chkUnimodal.AutoSize = true;
			this.chkUnimodal.Location = new System.Drawing.Point(20, 91);
			this.chkUnimodal.Name = "chkUnimodal";
			this.chkUnimodal.Size = new System.Drawing.Size(80, 17);
			this.chkUnimodal.TabIndex = 3;
			this.chkUnimodal.Text = "Unimodality";
			this.chkUnimodal.UseVisualStyleBackColor = true;
			this.chkUnimodal.CheckedChanged += new System.EventHandler(this.OnConstraintChange);
			// 
			// chkClosure
			// 
			this.chkClosure.AutoSize = true;
			this.chkClosure.Location = new System.Drawing.Point(20, 67);
			this.chkClosure.Name = "chkClosure";
			this.chkClosure.Size = new System.Drawing.Size(61, 17);
			this.chkClosure.TabIndex = 2;
			this.chkClosure.Text = "Closure";
			this.chkClosure.UseVisualStyleBackColor = true;
			this.chkClosure.CheckedChanged += new System.EventHandler(this.OnConstraintChange);
			// 
			// chkNonNegSpec
			// 
			this.chkNonNegSpec.AutoSize = true;
			this.chkNonNegSpec.Checked = true;
			this.chkNonNegSpec.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkNonNegSpec.Location = new System.Drawing.Point(20, 43);
			this.chkNonNegSpec.Name = "chkNonNegSpec";
			this.chkNonNegSpec.Size = new System.Drawing.Size(128, 17);
			this.chkNonNegSpec.TabIndex = 1;
			this.chkNonNegSpec.Text = "Non-negative spectra";
			this.chkNonNegSpec.UseVisualStyleBackColor = true;
			this.chkNonNegSpec.CheckedChanged += new System.EventHandler(this.OnConstraintChange);
			// 
			// chkNonNegConc
			// 
			this.chkNonNegConc.AutoSize = true;
			this.chkNonNegConc.Checked = true;
			this.chkNonNegConc.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkNonNegConc.Location = new System.Drawing.Point(20, 19);
			this.chkNonNegConc.Name = "chkNonNegConc";
			this.chkNonNegConc.Size = new System.Drawing.Size(163, 17);
			this.chkNonNegConc.TabIndex = 0;
			this.chkNonNegConc.Text = "Non-negative concentrations";
			this.chkNonNegConc.UseVisualStyleBackColor = true;
			this.chkNonNegConc.CheckedChanged += new System.EventHandler(this.OnConstraintChange);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 134);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(154, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Sensitivity to pure components ";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(225, 310);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// toolTipMCR
			// 
			this.toolTipMCR.IsBalloon = true;
			this.toolTipMCR.ShowAlways = true;
			// 
			// MCRForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 346);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tabMCR);
			this.Controls.Add(this.btnOk);
			this.HelpButton = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(440, 360);
			this.Name = "MCRForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Multivariate Curve Resolution";
			this.Shown += new System.EventHandler(this.OnShown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.Load += new System.EventHandler(this.OnLoad);
			this.tabMCR.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.groupBoxInit.ResumeLayout(false);
			this.groupBoxInit.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIterations)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nupdnSensitivity)).EndInit();
			this.grpConstraints.ResumeLayout(false);
			this.grpConstraints.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
