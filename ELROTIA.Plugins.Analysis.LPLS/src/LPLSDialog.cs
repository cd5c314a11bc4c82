/*
 * Builds the input dialog for L-PLS analysis, which reads three matrices (X, Y and Z), per-matrix
 * weights, a component count and a mean-centering choice. On load the selectors and weight editors
 * receive the application, and on first show each selection is read, stripped of kept-out items
 * and passed to its weight editor. Every later selector, count or checkbox change refreshes the
 * shared matrices and bounds, then runs one validation routine that turns the OK button on or off.
 * That routine and the change handlers share the hHnd/errorText pair, which keeps a single pending
 * error until the control holding it changes. On OK the weights are computed and published, with
 * the matrices, through read-only properties.
 */
using System;
using System.Windows.Forms;

using ELROTIA.Interfaces;
using ELROTIA.Components;


namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// L Partial Least Squares dialog
    /// </summary>
    public partial class LPLSDialog : Form
    {
        /// <summary>
        /// Win32 hit-test code for the caption help button; WndProc checks it against the WParam of
        /// a non-client mouse-down message.
        /// </summary>
        const int HTHELP = 21;
        const int WM_NCLBUTTONDOWN = 161;

        /// <summary>
        /// Construct L-Partial Least Squares dialog
        /// </summary>
        /// <param name="app">Reference to IApplication object</param>
        public LPLSDialog(IApplication app)
        {
            // Runs first so that every control referenced below and in the handlers already
            // exists.
            InitializeComponent();

            this.app = app;

            // Register receives the dialog and the application only after the controls have been
            // built.
            SettingsSaver.Register(this, this.app);

            this.wrapper = new LPLSWrapper(this.app);
        }

        /// <summary>
        /// Selected X matrix after user preprocessing selections
        /// </summary>
        public IMatrix X
        {
            // Null when nothing is selected or when removing kept-out items leaves nothing;
            // ValidateUserInput then keeps OK disabled.
            get { return selectedX; }
        }

        /// <summary>
        /// Selected Y matrix after user preprocessing selections
        /// </summary>
        public IMatrix Y
        {
            get { return selectedY; }
        }

        /// <summary>
        /// Selected Z matrix after user preprocessing selections
        /// </summary>
        public IMatrix Z
        {
            get { return selectedZ; }
        }

        /// <summary>
        /// X weights
        /// </summary>
        public IMatrix XWeights
        {
            get { return xWeights; }
        }

        /// <summary>
        /// Y weights
        /// </summary>
        public IMatrix YWeights
        {
            get { return yWeights; }
        }

        /// <summary>
        /// Z weights
        /// </summary>
        public IMatrix ZWeights
        {
            get { return zWeights; }
        }

        /// <summary>
        /// Maximum PCs
        /// </summary>
        public int MaxPcs
        {
            // Mirrors numMaxPC.Value; numMaxPC_ValueChanged updates it, and OnShown sets it once.
            get { return pcValue; }
        }

        /// <summary>
        /// Center
        /// </summary>
        public int Center
        {
            // 1 when the mean-center box is checked and 0 when it is not; no other value is
            // assigned.
            get { return center; }
        }

        #region Member Variables
        /// <summary>
        /// Current component count chosen by the user, compared against maxPC during validation.
        /// </summary>
        private int pcValue = 1;
        private int center = 1;
        /// <summary>
        /// Upper bound for the count: the smaller column count of the selected X and Z, set by
        /// SetMaxPCValue.
        /// </summary>
        private int maxPC = 1;
        /// <summary>
        /// Summary text from each weight editor, filled only when OK is clicked.
        /// </summary>
        public string xWeightsText = String.Empty;
        public string yWeightsText = String.Empty;
        public string zWeightsText = String.Empty;

        // indicates whether LoadForm method is executing
        private bool loadingTime = true;

        // text shown on tooltip
        private string errorText = String.Empty;
        /// <summary>
        /// Shows the current validation error next to the control in hHnd.
        /// </summary>
        TooltipCtrl unscToolTipControl = new TooltipCtrl();

        // reference to IApplication interface
        private IApplication app;

        // control whose value is invalid
        private Control hHnd;

        // selected matrices
        private IMatrix originalX,originalY,originalZ, selectedX, selectedY, selectedZ;

        // weights selected by the user
        private IMatrix xWeights, yWeights, zWeights;

        // L-PLS Wrapper class
        private LPLSWrapper wrapper;
        #endregion
        /// <summary>
        /// Disposes the designer container only for an explicit dispose, then lets the base form
        /// release the rest.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Event handlers

        /// <summary>
        /// Perform operations required for initialization
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains the event data</param>
        private void OnLoad(object sender, EventArgs e)
        {
            // Each selector and weight editor gets the application before OnShown reads matrices
            // from them.
            dataSelectorX.Initialize(this.app);
            dataSelectorY.Initialize(this.app);
            dataSelectorZ.Initialize(this.app);
            xWeightsControl.InitializeApp(this.app);
            yWeightsControl.InitializeApp(this.app);
            zWeightsControl.InitializeApp(this.app);
            // Handlers are attached after the selectors are initialised, and OnShown reads the
            // selections directly rather than through these events.
            dataSelectorX.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(dataSelectorX_RangeSelectionChanged);
            dataSelectorY.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(dataSelectorY_RangeSelectionChanged);
            dataSelectorZ.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(dataSelectorZ_RangeSelectionChanged);
        }

        /// <summary>
        /// Kept-out items are removed in two passes. GetMatrixWithoutKeepouts can return null when
        /// nothing is left, so each pass is guarded. A null selection later blocks OK with the "not
        /// enough samples/variables" error.
        /// </summary>
        private static IMatrix WithoutKeepOuts(IMatrix selected)
        {
            if (selected != null)
            {
                // First pass works on dimension 0, which the validation messages treat as samples,
                // and drops only missing items.
                selected.SetAutomaticKeepOut(0, KeepOutType.Missing);
                selected = selected.GetMatrixWithoutKeepouts();
                if (selected != null)
                {
                    // Second pass works on dimension 1, the variables, and also drops bad and
                    // excluded items.
                    selected.SetAutomaticKeepOut(1, KeepOutType.Bad | KeepOutType.Missing | KeepOutType.Excluded);
                    selected = selected.GetMatrixWithoutKeepouts();
                }
            }
            return selected;
        }

        /// <summary>
        /// Perfom validations
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains data about the event</param>
        private void OnShown(object sender, EventArgs e)
        {
            // The unfiltered matrix is kept apart from the selected copy that WithoutKeepOuts
            // reduces.
            originalX = dataSelectorX.GetMatrix();
            selectedX = WithoutKeepOuts(dataSelectorX.GetSelectedMatrix());

            originalY = dataSelectorY.GetMatrix();
            selectedY = WithoutKeepOuts(dataSelectorY.GetSelectedMatrix());
            originalZ = dataSelectorZ.GetMatrix();
            selectedZ = WithoutKeepOuts(dataSelectorZ.GetSelectedMatrix());

            dataSelectorX.ShowInfo();
            dataSelectorY.ShowInfo();
            dataSelectorZ.ShowInfo();


            // Z is passed transposed, so its weight editor works on its rows rather than its
            // columns.
            xWeightsControl.InitializeMatrix(selectedX);
            if (selectedY != null)
            {
                // With centering on, the Y weight editor receives the DoubleCenter result of a
                // clone instead of selectedY itself.
                if (chkCenter.Checked)
                {
                    if (selectedY != null)
                    {
                        yWeightsControl.InitializeMatrix(wrapper.DoubleCenter(selectedY.Clone()));
                    }
                }
                else
                {
                    yWeightsControl.InitializeMatrix(selectedY);
                }
            }
            zWeightsControl.InitializeMatrix(Matrix.Transpose(selectedZ));
            // The bound is set before pcValue is read, so pcValue is taken after numMaxPC.Maximum
            // has been updated.
            SetMaxPCValue();
            pcValue = (int)numMaxPC.Value;
            if (chkCenter.Checked)
        	{
                center = 1;
            }
            else
            {
                center = 0;
            }

            // Cleared only after setup, so the count and checkbox handlers skip validation for any
            // events raised while OnShown initialises the controls.
            loadingTime = false;
            UpdateDisplayInfo();
            // First validation; it disables OK at once if any selection is empty or the sizes do
            // not match.
            ValidateUserInput(dataSelectorX);
        }

        /// <summary>
        /// Operations when range selection has changed on X matrix
        /// </summary>
        /// <param name="selectedRange"></param>
        private void dataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Repeats the X part of OnShown so the weights editor and the component bound follow
            // the new selection.
            originalX = dataSelectorX.GetMatrix();
            selectedX = WithoutKeepOuts(dataSelectorX.GetSelectedMatrix());

            dataSelectorX.ShowInfo();
            xWeightsControl.InitializeMatrix(selectedX);
            SetMaxPCValue();
           
            if (!loadingTime)
            {
                // An error held by any control other than the X or Y selector is left as it is and
                // shown again. Otherwise the error is cleared and all checks run afresh, with X as
                // the source.
                if (hHnd != null && hHnd != dataSelectorX && hHnd != dataSelectorY)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorX);
                }
            }
        }

        /// <summary>
        /// Operations when range selection has changed on Y matrix
        /// </summary>
        /// <param name="selectedRange"></param>
        private void dataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Unlike X and Z, a null selection here leaves the Y weight editor with its previous
            // matrix.
            originalY = dataSelectorY.GetMatrix();
            selectedY = dataSelectorY.GetSelectedMatrix();

            if (selectedY != null)
            {
                // selectedY may become null here.
                selectedY = WithoutKeepOuts(selectedY);
                if (chkCenter.Checked)
                {
                    if (selectedY != null)
                    {
                        yWeightsControl.InitializeMatrix(wrapper.DoubleCenter(selectedY.Clone()));
                    }
                }
                else
                {
                    yWeightsControl.InitializeMatrix(selectedY);
                }
            }
           
            
            dataSelectorY.ShowInfo();

            if (!loadingTime)
            {
                // An error held by any control other than the three selectors is kept and shown
                // again; otherwise all checks run with Y as the source.
                if (hHnd != null && hHnd != dataSelectorX && hHnd != dataSelectorY && hHnd != dataSelectorZ)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorY);
                }
            }
        }

        /// <summary>
        /// Operations when range selection has changed on Z matrix
        /// </summary>
        /// <param name="selectedRange"></param>
        private void dataSelectorZ_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Z changes also move the component bound, because maxPC depends on the Z column
            // count.
            originalZ = dataSelectorZ.GetMatrix();
            selectedZ = WithoutKeepOuts(dataSelectorZ.GetSelectedMatrix());

            dataSelectorZ.ShowInfo();
            zWeightsControl.InitializeMatrix(Matrix.Transpose(selectedZ));
            SetMaxPCValue();

            if (!loadingTime)
            {
                // An error held by the X selector or by a non-selector control is kept; one held
                // by Y or Z is cleared before the checks run again.
                if (hHnd != null && hHnd != dataSelectorY && hHnd != dataSelectorZ)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(dataSelectorZ);
                }
            }
        }

        /// <summary>
        /// Operations when the value of maximum PC has changed
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains data about the event</param>
        private void numMaxPC_ValueChanged(object sender, EventArgs e)
        {
            // pcValue always follows the control, even during setup; only validation waits for
            // loadingTime to clear.
            pcValue = (int)numMaxPC.Value;
            if (!loadingTime)
            {
                // An error on another control is shown again unchanged; an error on this control,
                // or none, is cleared and the range check runs again.
                if (hHnd != null && hHnd != numMaxPC)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(numMaxPC);
                }
            }
        }

        /// <summary>
        /// Operations when value of mean center checkbox changed
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains data about the event</param>
        private void chkCenter_CheckedChanged(object sender, EventArgs e)
        {

            // center is set even during setup, so Center reflects the checkbox whenever OK is
            // pressed.
            if (chkCenter.Checked)
            {
                 center = 1;
            }
            else
            {
                center = 0;
            }
            if (!loadingTime)
            {
                // The Y weight editor is rebuilt so that its preview matches the new centering
                // choice.
                if (selectedY != null)
                {
                    if (chkCenter.Checked)
                        yWeightsControl.InitializeMatrix(wrapper.DoubleCenter(selectedY.Clone()));
                    else
                        yWeightsControl.InitializeMatrix(selectedY);
                }
                if (hHnd != null && hHnd != chkCenter)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(chkCenter);
                }
            }
        }

        /// <summary>
        /// Operations when button Cancel clicked
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains data about the event</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Copies the button's own DialogResult onto the form, which closes a modal dialog.
            this.DialogResult = (sender as Button).DialogResult;
        }

        /// <summary>
        /// Operations when button OK clicked
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains data about the event</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Weights are computed only here, so XWeights, YWeights and ZWeights stay null until
            // OK is clicked.
            xWeights = xWeightsControl.Compute();
            yWeights = yWeightsControl.Compute();
            zWeights = zWeightsControl.Compute();

            xWeightsText = xWeightsControl.GetWeightsInfo();
            yWeightsText = yWeightsControl.GetWeightsInfo();
            zWeightsText = zWeightsControl.GetWeightsInfo();

             // The audit entry comes from GetUserLogString, which returns an empty string when X
             // or Y is null.
             app.Audit(this.GetUserLogString());
            // Assigning DialogResult closes the modal dialog with the OK result.
            this.DialogResult = ((Button)sender).DialogResult;
        }

        /// <summary>
        /// Operations when a key is pressed
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains data about the event</param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // The designer sets KeyPreview, so F1 reaches this handler even when a child control
            // has the focus.
            if (e.KeyCode == Keys.F1) ShowHelp();
        }

        /// <summary>
        /// Operations when tab changed
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Contains data about the event</param>
        private void tabLPLS_Selected(object sender, TabControlEventArgs e)
        {
            // Refreshes the weight summary when the user returns to the inputs tab, so edits made
            // on the weight tabs appear there.
            if (e.TabPage == tpInputs)
            {
                UpdateDisplayInfo();
            }
        }

        /// <summary>
        /// Opens the help topic
        /// </summary>
        private void ShowHelp()
        {
            app.ShowHelp("LPLS", "analysisdlg.htm");
        }
        #endregion
        /// <summary>
        /// Set the maximum number of PCs
        /// </summary>
        private void SetMaxPCValue()
        {
            // If X or Z is null, maxPC and numMaxPC.Maximum keep their previous values.
            if ( selectedX != null && selectedZ != null  )
            {
                // Takes the smaller column count. Example: X with 120 columns and Z with 8 gives
                // 8; when the two are equal the else branch applies, with the same result.
                if (selectedX.GetSize(1) < selectedZ.GetSize(1))
                {
                    maxPC = (int)selectedX.GetSize(1);
                    numMaxPC.Maximum = maxPC;
                }
                else
                {
                    maxPC = (int)selectedZ.GetSize(1);
                    numMaxPC.Maximum = maxPC;
                }
                
            }
        }

        /// <summary>
        /// Prepare and show display information
        /// </summary>
        private void UpdateDisplayInfo()
        {
            // One line per matrix in X, Y, Z order, each taken from that editor's GetWeightsInfo.
            string displayText = "  X Weights: " + xWeightsControl.GetWeightsInfo() + Environment.NewLine;
            displayText = displayText + "  Y Weights: " + yWeightsControl.GetWeightsInfo() + Environment.NewLine;
            displayText = displayText + "  Z Weights: " + zWeightsControl.GetWeightsInfo() + Environment.NewLine;
            this.txtDisplayInfo.Text = displayText;
        }

        /// <summary>
        /// Validate user input
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // Checks run in a fixed order, and only the first failure is reported: empty X, Y, Z,
            // then the X/Y sample match, the Y/Z variable match and the count range. Each check
            // needs hHnd to be null, so a pending error skips all of them and is simply shown
            // again.
            if (hHnd == null && selectedX == null)
            {
                hHnd = dataSelectorX;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null && selectedY == null)
            {
                hHnd = dataSelectorY;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null && selectedZ == null)
            {
                hHnd = dataSelectorZ;
                errorText = "There are not enough samples/variables or all samples/variables kept out";
            }
            else if (hHnd == null && selectedX.GetSize(0) != selectedY.GetSize(0))
            {
                // The error goes to the Y selector only when Y caused this check. Example: X has
                // 30 rows and Y has 25; changing Y marks Y, and any other source marks X.
                if (control == dataSelectorY) hHnd = control;
                else hHnd = dataSelectorX;
                errorText = "Number of samples in X should be equal to number of samples in Y";
            }
            else if (hHnd == null && selectedY.GetSize(1) != selectedZ.GetSize(1))
            {
                // The Y column count must equal the Z column count. The Z selector gets the error
                // only when Z triggered the check; otherwise Y gets it.
                if (control == dataSelectorZ) hHnd = control;
                else hHnd = dataSelectorY;
                errorText = "Number of variables in Y should be equal to number of variables in Z";
            }
            else if (hHnd == null)
            {
                // The count must lie between 1 and maxPC inclusive. Example: maxPC of 8 with a
                // count of 9 marks numMaxPC.
                if (pcValue < 1 || pcValue > maxPC)
                {
                    hHnd = numMaxPC;
                    errorText = "PC should be less than or equal to number of columns in X and Z";
                }
            }

            // OK stays disabled while any error is pending, and the tooltip points to the control
            // that holds it.
            if (hHnd != null)
            {
               btnOK.Enabled = false;
               unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
                hHnd = null;
            }
        }

        /// <summary>
        /// Returns log entry for usage audit
        /// </summary>
        /// <returns>System diagnostics log entry</returns>
        private string GetUserLogString()
        {
            // The log string is built in three sections, X, Y and Z in turn, each naming row and
            // column ranges when present and otherwise the matrix name.
            string logString = string.Empty;
            if (selectedX == null)
                return string.Empty;
            if (selectedY == null)
                return string.Empty;
            string rowRange = string.Empty;
            string colRange = string.Empty;
            // Range names take priority. Example: a column range named "Spectra" with no row range
            // produces columnrange "Spectra" in place of the matrix name.
            if (dataSelectorX.SelectedColumnRange != null)
                colRange = dataSelectorX.SelectedColumnRange.Name;
            if (dataSelectorX.SelectedRowRange != null)
                rowRange = dataSelectorX.SelectedRowRange.Name;
            if (rowRange != string.Empty && colRange != string.Empty)
                logString += "Applied LPLS analysis on on columnrange \"" + colRange + "\" and rowrange \"" + rowRange + "\"";
            else if (colRange != string.Empty && rowRange == string.Empty)
                logString += "Applied LPLS analysis on on columnrange \"" + colRange + "\"";
            else if (colRange == string.Empty && rowRange != string.Empty)
                logString += "Applied LPLS analysis onon rowrange \"" + rowRange + "\"";
            else
                logString += "Applied LPLS analysis on on \"" + selectedX.GetName() + "\"";
            logString += " as X; ";
            rowRange = string.Empty;
            colRange = string.Empty;
            if (dataSelectorY.SelectedColumnRange != null)
                colRange = dataSelectorY.SelectedColumnRange.Name;
            if (dataSelectorY.SelectedRowRange != null)
                rowRange = dataSelectorY.SelectedRowRange.Name;
            if (rowRange != string.Empty && colRange != string.Empty)
                logString += " columnrange \"" + colRange + "\" and rowrange \"" + rowRange + "\"";
            else if (colRange != string.Empty && rowRange == string.Empty)
                logString += " columnrange \"" + colRange + "\"";
            else if (colRange == string.Empty && rowRange != string.Empty)
                logString += " rowrange \"" + rowRange + "\"";
            else
                logString += " \"" + selectedY.GetName() + "\"";
            logString += " as Y";
            rowRange = string.Empty;
            colRange = string.Empty;
            if (dataSelectorZ.SelectedColumnRange != null)
                colRange = dataSelectorZ.SelectedColumnRange.Name;
            if (dataSelectorZ.SelectedRowRange != null)
                rowRange = dataSelectorZ.SelectedRowRange.Name;
            if (rowRange != string.Empty && colRange != string.Empty)
                logString += " columnrange \"" + colRange + "\" and rowrange \"" + rowRange + "\"";
            else if (colRange != string.Empty && rowRange == string.Empty)
                logString += " columnrange \"" + colRange + "\"";
            else if (colRange == string.Empty && rowRange != string.Empty)
                logString += " rowrange \"" + rowRange + "\"";
            else
                logString += " \"" + selectedZ.GetName() + "\"";
            logString += " as Z";
            // Records maxPC, the bound taken from the X and Z columns, not the pcValue chosen by
            // the user.
            logString += ";Number of PCs :" + maxPC.ToString();
            return logString;
        }

        /// <summary>
        /// Windows message processor
        /// </summary>
        /// <param name="m">Reference to Message object</param>
        protected override void WndProc(ref Message m)
        {
            // A click on the caption help button opens help and is not passed to the base WndProc,
            // so its default handling does not run; every other message goes to the base.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP) ShowHelp();
            else base.WndProc(ref m);
        }

    }
}
