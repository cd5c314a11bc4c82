/*
 * Runs a modal dialog where the user picks a data range X, an optional range Y, one of eight
 * tests, a significance level and a tail type. The choices are left in the public fields alpha,
 * tail, test, selectedX and selectedY. Each selection or combo change calls ValidateUserInput,
 * which stores the first failing check as an error owned by one control in hHnd, shows it as a
 * tooltip and disables OK. The loadingTime flag keeps the combo handlers fired during construction
 * from validating before OnShown has read the selections. OK writes an audit line before closing,
 * and F1 or the caption help button opens help.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Analysis
{
    public class frmUnivariateTests : Form
    {
        #region Constructor
        public frmUnivariateTests(IApplication appRef)
        {   
            // InitializeComponent must run first, because it creates every control used below and
            // wires the combo SelectedIndexChanged handlers.
            InitializeComponent();

            app = appRef;

            SettingsSaver.Register(this, app);
			
            // Each assignment fires its combo handler, so alpha becomes 0.05, test 0 with Y
            // disabled, and tail 2. No validation happens yet, because loadingTime is still true.
            cmbAlpha.SelectedIndex = 0;
            cmbTest.SelectedIndex = 0;
            cmbTail.SelectedIndex = 0;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the designer container when disposing explicitly, then lets Form release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region On Load Form
        /// <summary>
        /// Both selectors are subscribed only after Initialize, so no RangeSelectionChanged raised
        /// inside Initialize reaches these handlers.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            unscDataSelectorX.Initialize(app); 
            unscDataSelectorY.Initialize(app);

            unscDataSelectorX.RangeSelectionChanged +=
                new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorX_RangeSelectionChanged);

            unscDataSelectorY.RangeSelectionChanged +=
                new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorY_RangeSelectionChanged);
        }
        #endregion

        #region On Shown
        /// <summary>
        /// Runs after Load and takes the first snapshot of the selections, reading Y only when the
        /// chosen test enabled it. It then clears loadingTime so later combo changes validate, and
        /// validates once.
        /// </summary>
        private void OnShown(object sender, System.EventArgs e)
        {	    
            selectedX = unscDataSelectorX.GetSelectedMatrix();
		
            if(unscDataSelectorY.Enabled)
            {
                selectedY = unscDataSelectorY.GetSelectedMatrix();
            }

            loadingTime = false;	
			
            ValidateUserInput(unscDataSelectorX);
        }
        #endregion

        #region Get Completed Matrix X Selected Range
        /// <summary>
        /// Re-reads the X matrix. When both selectors point at the same matrix, it refreshes Y as
        /// well, so Y reflects the new X selection.
        /// </summary>
        private void unscDataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedX = unscDataSelectorX.GetSelectedMatrix();

            // Check if matrix reference is the same since only referencebox
            // will have selected datasets.
            if (unscDataSelectorX.GetMatrix() == unscDataSelectorY.GetMatrix())
            {
                unscDataSelectorY.Refresh();
            }

            // An error owned by another control is kept and shown again. Otherwise an error owned
            // by X or Y, if any, is cleared and every check runs again.
            if( hHnd != null && hHnd != unscDataSelectorX && hHnd != unscDataSelectorY )
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(unscDataSelectorX);
            }
        }
        #endregion

        #region Get Completed Matrix Y Selected Range
        /// <summary>
        /// Mirrors the X handler, except that an error owned by X is kept. With hHnd equal to X,
        /// ValidateUserInput skips every check and only shows the X tooltip again, so a Y change
        /// alone never clears an X error.
        /// </summary>
        private void unscDataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedY = unscDataSelectorY.GetSelectedMatrix();
            if (unscDataSelectorY.GetMatrix() == unscDataSelectorX.GetMatrix())
            {
                unscDataSelectorX.Refresh();
            }

            if( hHnd != null && hHnd != unscDataSelectorY )
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(unscDataSelectorY);
            }
        }
        #endregion

        #region On Test Combo box Selected Index changed
        /// <summary>
        /// The item order of cmbTest sets test: 0 is Kolmogorov-Smirnov, 1 to 3 are the t tests, 4
        /// to 6 the variance tests and 7 is Mardia. Only the t tests show the tail choice, and
        /// tests 0 and 7 disable Y.
        /// </summary>
        private void OnTestChanged(object sender, EventArgs e)
        {   
            test = cmbTest.SelectedIndex;
            
            if(test == 1 || test == 2 || test == 3)
            {
                lblType.Visible = true;
                cmbTail.Visible = true;
            }	
            else if(test == 0 || test == 4 || test == 5 || test == 6 || test == 7)
            {
                lblType.Visible = false;
                cmbTail.Visible = false;
            }
            
            if(test == 0 || test == 7)
            {
                unscDataSelectorY.Enabled = false;
            }
            else if(test == 1 || test == 2 || test == 3 || 
                test == 4 || test == 5 || test == 6)
            {
                // The Y handler is detached while Y is enabled, refreshed and read, so any
                // RangeSelectionChanged raised meanwhile does not run it. Removing a newly built
                // delegate works because delegates compare equal by target and method.
                unscDataSelectorY.RangeSelectionChanged -= 
                    new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorY_RangeSelectionChanged);

                unscDataSelectorY.Enabled = true;
                unscDataSelectorY.Refresh();
                selectedY = unscDataSelectorY.GetSelectedMatrix();

                unscDataSelectorY.RangeSelectionChanged +=
                    new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorY_RangeSelectionChanged);
            }

            // Skipped during construction. Afterwards a new test changes which checks apply, so
            // any error from X, Y or this combo is cleared and every check runs again.
            if(!loadingTime)
            {
                // if error is present for some handler other than test combo box or selected range changer
               if( hHnd != null && hHnd != cmbTest && hHnd != unscDataSelectorX && hHnd != unscDataSelectorY)
                   ValidateUserInput(hHnd);
               else
               {
                    hHnd = null;
                    ValidateUserInput(cmbTest);
               }
            }
        }		
        #endregion

        #region On Alpha Combo box Selected Index changed
        /// <summary>
        /// Maps the three items in order to 0.05, 0.01 and 0.001. Any other index leaves alpha
        /// unchanged.
        /// </summary>
        private void OnAlphaChanged(object sender, System.EventArgs e)
        {	
            if(cmbAlpha.SelectedIndex == 0)	alpha = 0.05f;
            else if(cmbAlpha.SelectedIndex == 1) alpha = 0.01f;
            else if(cmbAlpha.SelectedIndex == 2) alpha = 0.001f;

            if(!loadingTime)
            {
                // if error is present for some handler other than alpha combo box
                if( hHnd != null && hHnd != cmbAlpha)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(cmbAlpha);
                }
            }
        }		
        #endregion

        #region On Tail Combo box Selected Index changed
        /// <summary>
        /// Index 0, two-tailed, gives tail 2, and every other index gives 1.
        /// </summary>
        private void OnTailChanged(object sender, System.EventArgs e)
        {
            if (cmbTail.SelectedIndex == 0)
            {
                tail = 2;
            }
            else
            {
                tail = 1;
            }

            if(!loadingTime)
            {
                // if error is present for some handler other than tail combo box
                if( hHnd != null && hHnd != cmbTail)
                    ValidateUserInput(hHnd);
                else
                {
                    hHnd = null;
                    ValidateUserInput(cmbTail);
                }
            }
        }		
        #endregion

        #region Cancel and OK Buttons Click
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = (sender as Button).DialogResult;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Audit the command before closing to be home safe.
            app.Audit(GetUserLogString());

            // Setting DialogResult on a modal form closes it, which is why the audit call above
            // comes first.
            this.DialogResult = (sender as Button).DialogResult;          
        }
        #endregion

        #region On key down
        /// <summary>
        /// KeyPreview is set in InitializeComponent, so F1 reaches the form even while a child
        /// control has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.F1)            
                ShowHelp();
            
        }
        #endregion

        #region Show Help - private method
        private void ShowHelp()
        {	
            app.ShowHelp("Basic statistical tests", "testsdlg.htm");
        }
        #endregion
        
        #region Get ser Input
        /// <summary>
        /// Significance level taken from cmbAlpha. The default equals the value for index 0.
        /// </summary>
        public float alpha = 0.05f;
        /// <summary>
        /// Holds 2 for two-tailed and 1 for one-tailed, as set in OnTailChanged.
        /// </summary>
        public int tail = 2;

        /// <summary>
        /// Shows the current error message next to the control that owns it.
        /// </summary>
        private TooltipCtrl	unscTooltip	= new TooltipCtrl();
        /// <summary>
        /// True from construction until OnShown. While it is true, the combo handlers store their
        /// values but do not validate.
        /// </summary>
        private bool loadingTime = true;
        /// <summary>
        /// Message for the control in hHnd. It is kept between calls so that a retained error can
        /// be shown again.
        /// </summary>
        private string errorText = string.Empty;

        /// <summary>
        /// Validates user interface in all ways necessery and shows tooltip 
        /// </summary>
        /// <param name="control">Control that generated ubvalid input error.</param>
        private void ValidateUserInput(Control control)
        {
		    // Check form for possible errors at current user inputs
            if (hHnd == null && selectedX == null)
            {
                // The checks run in order and only while hHnd is null, so the first failure wins
                // and an error already held skips them all. Example: test 3 with a one-column
                // numeric X of 10 rows and Y of 8 rows passes every earlier check and fails the
                // paired-length check, owned by Y.
                hHnd = unscDataSelectorX;
                errorText = "There are not enough samples/variables or\nall samples/variables kept out";
            }    
            else if (hHnd == null && !ELROTIA.Interfaces.Matrix.IsDouble(selectedX))
            {
                hHnd = unscDataSelectorX;
                errorText = "The selection has non-numeric data. Analysis cannot be\nperformed on this data";
            }  
            else if(hHnd == null && test != 7 && selectedX.GetSize(1) != 1)
            {
                hHnd = unscDataSelectorX;
                errorText = "Data should have only one column";
            }
            else if(hHnd == null && unscDataSelectorY.Enabled && !ELROTIA.Interfaces.Matrix.IsDouble(selectedY))
            {
                hHnd = unscDataSelectorY;
                errorText = "The selection has non-numeric data. Analysis cannot be\nperformed on this data";
            }
            else if(hHnd == null && unscDataSelectorY.Enabled && selectedY.GetSize(1) != 1)
            {
                hHnd = unscDataSelectorY;
                errorText = "Data should have only one column";
            }   
            else if(hHnd == null && test == 3 && selectedX.GetSize(0) != selectedY.GetSize(0))
            {
                hHnd = unscDataSelectorY;
                errorText = "Number of samples in X should match that of Y\nfor Paired t test for equality of means";
            }
            else if(hHnd == null && test == 7 && (selectedX.GetSize(0) < 2 || selectedX.GetSize(1) < 2) )
            {
                // Test 7 is the only test exempt from the one-column rule above, so this is where
                // a multi-column X meets its own size rule. For example, a 1x5 X fails here
                // because it has fewer than two rows.
                hHnd = unscDataSelectorX;
                errorText = "Data should have at least two rows and two columns\nfor Mardia's test of multivariate normality";
            }
            else if(hHnd == null && test == 7 && ELROTIA.Interfaces.Matrix.IsMissing(selectedX))
            {
                hHnd = unscDataSelectorX;
                errorText = "Data with missing values cannot be tested\nfor Mardia's test of multivariate normality";
            }

            // Show error provider and disable OK buttons if error is present
            if( hHnd != null )
            {
                // As long as any error is held, OK stays disabled, so the dialog can only be
                // accepted after every check has passed.
                btnOK.Enabled = false;
                unscTooltip.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
                hHnd = null;
            }
        }
       #endregion

        #region GetUserLogString - private method
        /// <summary>
        /// Builds the audit text from range names where present, and from the matrix name
        /// otherwise. Example: test 0 shown as T, with X column range A and no row range, gives:
        /// Applied Statistical test T analysis on Column range "A" as data. Returns empty if X is
        /// null, or if Y is null for a test that uses Y.
        /// </summary>
        string GetUserLogString()
        {
            string audit = string.Empty;
		
            string xColumnRange = string.Empty;
            string xRowRange = string.Empty;
            string yColumnRange = string.Empty;
            string yRowRange = string.Empty;
                        
            // Get selected Columns and Row Range names.
            if( unscDataSelectorX.SelectedColumnRange != null)
            {    
                xColumnRange = unscDataSelectorX.SelectedColumnRange.Name;
            }

            if( unscDataSelectorX.SelectedRowRange != null)
            {
                xRowRange = unscDataSelectorX.SelectedRowRange.Name;
            }

            if( unscDataSelectorY.SelectedColumnRange != null)
            {    
                yColumnRange = unscDataSelectorY.SelectedColumnRange.Name;
            }

            if( unscDataSelectorY.SelectedRowRange != null)
            {
                yRowRange = unscDataSelectorY.SelectedRowRange.Name;
            }

            // if null selected return.

            if(selectedX == null)
            {
                return string.Empty;
            }
            
            if(xColumnRange != string.Empty && xRowRange != string.Empty)
            {		
                audit = audit + "Applied Statistical test " + cmbTest.Text + " analysis on Column range " + "\"" + xColumnRange + "\"" + " and Row range " + "\"" + xRowRange + "\"";
            }
            else if(xColumnRange != string.Empty &&  xRowRange == string.Empty)
            {
                audit = audit + "Applied Statistical test " + cmbTest.Text + " analysis on Column range " + "\"" + xColumnRange + "\"";
            }
            else if(xColumnRange == string.Empty &&  xRowRange != string.Empty)
            {
                audit = audit + "Applied Statistical test " + cmbTest.Text + " analysis on Row range " + "\"" + xRowRange + "\"";
            }
            else 
            {
                audit = audit + "Applied Statistical test " + cmbTest.Text + " analysis on " + "\"" + selectedX.GetName() + "\"";
            }

            // Tests 0 and 7 work on X alone, so the Y part is added only for the other tests.
            if(test != 0 && test != 7)
            {
                // if null selected return.
                if(selectedY == null)
                {
                    return string.Empty;
                }
                
                if(yColumnRange != string.Empty && yRowRange != string.Empty)
                {		
                    audit = audit + " and column range " + "\"" + yColumnRange + "\"" + ";" + "row range " + "\"" + yRowRange + "\"";
                }
                else if(yColumnRange != string.Empty &&  yRowRange == string.Empty)
                {
                    audit = audit + " and column range " + "\"" + yColumnRange + "\"";
                }
                else if(yColumnRange == string.Empty &&  yRowRange != string.Empty)
                {
                    audit = audit + " and row range " + "\"" + yRowRange + "\"";
                }
                else 
                {
                    audit = audit + " and " + "\"" + selectedY.GetName() + "\"";
                }
                
            }

            // This suffix is appended only when both required selections exist; the early returns
            // above yield an empty string instead.
            audit = audit + " as data.";

            return audit;

        }	
        #endregion

        #region WndProc
        /// <summary>
        /// WM_NCLBUTTONDOWN with HTHELP is a click on the caption help button enabled by
        /// HelpButton. That click opens help and returns without calling base.WndProc, so the
        /// default handling for it does not run.
        /// </summary>
        protected override void WndProc(ref Message m)
        {

            const int WM_NCLBUTTONDOWN = 0xa1;
            const int HTHELP = 21;
            
            if( (m.Msg == WM_NCLBUTTONDOWN) && ((int)m.WParam == HTHELP) )
            {
                this.ShowHelp();
                return;
            }					
            
            base.WndProc(ref m);
        }
        #endregion

        #region Windows Forms Designer Components and Code
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private UnscDataSelector unscDataSelectorX;
        private UnscDataSelector unscDataSelectorY;
        private Label lblTest;
        private ComboBox cmbTest;
        private ComboBox cmbAlpha;
        private Label lblSignificance;
        private ComboBox cmbTail;
        private Label lblType;
        private IApplication app;  
        /// <summary>
        /// Snapshots of the current selections, taken in OnShown and the range handlers. selectedY
        /// is also re-read when a test enables Y.
        /// </summary>
        public IMatrix selectedX;
        public IMatrix selectedY;
        /// <summary>
        /// Index of cmbTest, assigned in OnTestChanged and read by validation and auditing.
        /// </summary>
        public int test;
        /// <summary>
        /// The control owning the current validation error, or null when there is none. While it is
        /// set, ValidateUserInput skips all checks and only re-shows the error.
        /// </summary>
        private Control hHnd = null; 
		
        #region InitializeComponent
        /// <summary>
        /// The item order of cmbTest fixes the test indices used throughout, and the order of
        /// cmbAlpha fixes the alpha values. Reordering either list requires matching changes in the
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.unscDataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.lblTest = new System.Windows.Forms.Label();
            this.cmbTest = new System.Windows.Forms.ComboBox();
            this.cmbAlpha = new System.Windows.Forms.ComboBox();
            this.lblSignificance = new System.Windows.Forms.Label();
            this.cmbTail = new System.Windows.Forms.ComboBox();
            this.lblType = new System.Windows.Forms.Label();
            this.unscDataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(139, 304);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(224, 304);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // unscDataSelectorY
            // 
            this.unscDataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unscDataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelectorY.EnableColumnRange = true;
            this.unscDataSelectorY.EnableMatrix = true;
            this.unscDataSelectorY.EnableRowRange = true;
            this.unscDataSelectorY.GroupText = "Data";
            this.unscDataSelectorY.IsExpertMode = false;
            this.unscDataSelectorY.KOVisible = true;
            this.unscDataSelectorY.Location = new System.Drawing.Point(15, 110);
            this.unscDataSelectorY.Name = "unscDataSelectorY";
            this.unscDataSelectorY.SelectedColumnRange = null;
            this.unscDataSelectorY.SelectedRowRange = null;
            this.unscDataSelectorY.Size = new System.Drawing.Size(400, 100);
            this.unscDataSelectorY.TabIndex = 1;
            // 
            // lblTest
            // 
            this.lblTest.AutoSize = true;
            this.lblTest.Location = new System.Drawing.Point(12, 224);
            this.lblTest.Name = "lblTest";
            this.lblTest.Size = new System.Drawing.Size(28, 13);
            this.lblTest.TabIndex = 2;
            this.lblTest.Text = "Test";
            // 
            // cmbTest
            // 
            this.cmbTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTest.FormattingEnabled = true;
            this.cmbTest.Items.AddRange(new object[] {
            "Kolmogorov-Smirnov test of normality",
            "Student\'s t test for equality of means (assuming equal variances)",
            "Student\'s t test for equality of means (unequal group variances)",
            "Paired t test for equality of means",
            "Levene\'s test for equality of variances",
            "Bartlett\'s test for equality of variances",
            "F test for equality of variances",
            "Mardia\'s test of multivariate normality"});
            this.cmbTest.Location = new System.Drawing.Point(46, 220);
            this.cmbTest.Name = "cmbTest";
            this.cmbTest.Size = new System.Drawing.Size(369, 21);
            this.cmbTest.TabIndex = 3;
            this.cmbTest.SelectedIndexChanged += new System.EventHandler(this.OnTestChanged);
            // 
            // cmbAlpha
            // 
            this.cmbAlpha.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAlpha.FormattingEnabled = true;
            this.cmbAlpha.Items.AddRange(new object[] {
            "5 %",
            "1 %",
            "0.1 %"});
            this.cmbAlpha.Location = new System.Drawing.Point(108, 253);
            this.cmbAlpha.Name = "cmbAlpha";
            this.cmbAlpha.Size = new System.Drawing.Size(50, 21);
            this.cmbAlpha.TabIndex = 5;
            this.cmbAlpha.SelectedIndexChanged += new System.EventHandler(this.OnAlphaChanged);
            // 
            // lblSignificance
            // 
            this.lblSignificance.AutoSize = true;
            this.lblSignificance.Location = new System.Drawing.Point(12, 258);
            this.lblSignificance.Name = "lblSignificance";
            this.lblSignificance.Size = new System.Drawing.Size(90, 13);
            this.lblSignificance.TabIndex = 4;
            this.lblSignificance.Text = "Significance level";
            // 
            // cmbTail
            // 
            this.cmbTail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTail.FormattingEnabled = true;
            this.cmbTail.Items.AddRange(new object[] {
            "Two-tailed ",
            "One-tailed"});
            this.cmbTail.Location = new System.Drawing.Point(248, 253);
            this.cmbTail.Name = "cmbTail";
            this.cmbTail.Size = new System.Drawing.Size(167, 21);
            this.cmbTail.TabIndex = 7;
            this.cmbTail.SelectedIndexChanged += new System.EventHandler(this.OnTailChanged);
            // 
            // lblType
            // 
            this.lblType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(211, 258);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(31, 13);
            this.lblType.TabIndex = 6;
            this.lblType.Text = "Type";
            // 
            // unscDataSelectorX
            // 
            this.unscDataSelectorX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unscDataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelectorX.EnableColumnRange = true;
            this.unscDataSelectorX.EnableMatrix = true;
            this.unscDataSelectorX.EnableRowRange = true;
            this.unscDataSelectorX.GroupText = "Data";
            this.unscDataSelectorX.IsExpertMode = false;
            this.unscDataSelectorX.KOVisible = true;
            this.unscDataSelectorX.Location = new System.Drawing.Point(15, 5);
            this.unscDataSelectorX.Name = "unscDataSelectorX";
            this.unscDataSelectorX.SelectedColumnRange = null;
            this.unscDataSelectorX.SelectedRowRange = null;
            this.unscDataSelectorX.Size = new System.Drawing.Size(400, 100);
            this.unscDataSelectorX.TabIndex = 0;
            // 
            // frmUnivariateTests
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 341);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.cmbTail);
            this.Controls.Add(this.lblSignificance);
            this.Controls.Add(this.cmbAlpha);
            this.Controls.Add(this.cmbTest);
            this.Controls.Add(this.lblTest);
            this.Controls.Add(this.unscDataSelectorY);
            this.Controls.Add(this.unscDataSelectorX);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 375);
            this.Name = "frmUnivariateTests";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Statistical Tests";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
