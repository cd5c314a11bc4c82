/*
 * Runs a modal dialog that gathers an X matrix range, an optional Y range and header text, then
 * hands them to JCampWrapper to write a JCAMP-DX file. The Sets tab fills selectedMatrixX and
 * selectedMatrixY from two data selectors, and each range change or Y-box toggle reruns
 * ValidateUserInput, which enables OK or shows an error tooltip on the failing selector. Change
 * handlers on the File Info and Sample Info controls copy their text into private fields as the
 * user edits. After the dialog returns OK, the caller runs PerformExport, which reads those fields
 * and selections, passes names and header values to the wrapper, and writes the file. F1 and the
 * title-bar help button both open the same help page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using ELROTIA;
using ELROTIA.Interfaces;
using ELROTIA.Components;

namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Collects the data selection and header text for the export. The caller runs PerformExport
    /// after the dialog closes with OK.
    /// </summary>
    public class frmJCampWriter : Form
    {
        private IApplication app = null;
        private IProject project = null;
        /// <summary>
        /// inputMatrixX and inputMatrixY hold each selector's whole matrix, while the selected
        /// fields hold the chosen range that validation and export read.
        /// </summary>
        private IMatrix inputMatrixX = null;
        private IMatrix inputMatrixY = null;
        /// <summary>
        /// Set by Load, by the X range handler and by OnShown. ValidateUserInput and PerformExport
        /// read it, and a null value counts as having no X selection.
        /// </summary>
        public IMatrix selectedMatrixX = null;
        private IMatrix selectedMatrixY = null;

        private bool m_bSamplename = true;
        private string m_sSamplename = string.Empty;
        /// <summary>
        /// The header fields start empty and are filled by the change handlers below. PerformExport
        /// reads them, not the controls, so any edit that raises no change event is not exported.
        /// </summary>
        private string m_sTitle = string.Empty;
        private string m_sOrigin = string.Empty;
        private string m_sOwner = string.Empty;
        private string m_sSamproc = string.Empty;
        private string m_sDataprocess = string.Empty;
        private string m_sDatatype = string.Empty;
        private string m_sXunits = string.Empty;
        private string m_sYunits = string.Empty;
        public string m_snOrigin = string.Empty;
        public string m_snTitle = string.Empty;
        public string m_snOwner = string.Empty;
        public string m_snSamproc = string.Empty;
        public string m_snDataprocess = string.Empty;
        public string m_snDatatype = string.Empty;
        public string m_snXunits = string.Empty;
        public string m_snYunits = string.Empty;
        public string m_sxfactor = string.Empty;
        public string m_syfactor = string.Empty;

        private const int HTHELP = 21;
        /// <summary>
        /// Set by ValidateUserInput to the selector the error tooltip anchors on. A non-null value
        /// after a run means validation failed.
        /// </summary>
        private Control hHnd = null;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        /// <summary>
        /// The message for the most recent failed check, shown in the tooltip.
        /// </summary>
        private string errorText = string.Empty;
        private IContainer components;
        private Button btnOk;
        private Button btnCancel;
        private TabControl tabControl;
        private TabPage tabPageSets;
        private CheckBox chkYvar;
        private UnscDataSelector unscDataSelectorY;
        private UnscDataSelector unscDataSelectorX;
        private TabPage tabPageFileinfo;
        private ComboBox cmbxDataformat;
        private Label lblDataFormat;
        private Label lblOwner;
        private Label lblOrigin;
        private Label lblTitle;
        private TextBox txtOwner;
        private TextBox txtOrigin;
        private TextBox txtTitle;
        private TabPage tabPageSamInfo;
        private ComboBox cmbxYUnit;
        private ComboBox cmbxXUnit;
        private ComboBox cmbxDatatype;
        private Label lblDatatype;
        private Label lblYUnits;
        private Label lblXunits;
        private Label lblDataProc;
        private Label lblSamproc;
        private TextBox txtDataproc;
        private TextBox txtSamproc;
        private TextBox txtUsetxt;
        private RadioButton rdbtnUsetxt;
        private RadioButton rdbtnUseSamname;

        public frmJCampWriter(IApplication mainApp)
        {
            InitializeComponent();

            app = mainApp;
            // The project is read once, here. Load checks it for null before it touches the X
            // selector.
            project = app.GetProject();
        }

        /// <summary>
        /// Reachable only when ValidateUserInput has enabled the button.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Assigning DialogResult on a modal form closes it and returns this value to the code
            // that showed it.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clears the status bar text before closing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The Cancel button's DialogResult is also set to Cancel in the designer, so this
            // handler only adds the status bar reset.
            app.SetStatusBarText("", 0);
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The X selector is initialised only when the project holds at least one matrix. Otherwise
        /// selectedMatrixX stays null and validation reports too few samples.
        /// </summary>
        private void frmJCampWriter_Load(object sender, EventArgs e)
        {
            chkYvar.Checked = false;
            // The Y selector starts disabled because the Y box starts unchecked. It is enabled
            // only from chkYvar_CheckedChanged.
            unscDataSelectorY.Enabled = false ;
            
            if (project != null && project.GetMatrixCount() > 0)
            {
                unscDataSelectorX.Initialize(app);
                inputMatrixX = unscDataSelectorX.GetMatrix();
                selectedMatrixX = unscDataSelectorX.GetSelectedMatrix();
            }

            // Range changes on either selector feed the selected fields and rerun validation from
            // this point on.
            unscDataSelectorX.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorX_RangeSelectionChanged);
            unscDataSelectorY.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelectorY_RangeSelectionChanged);

            // The format list holds a single entry, so it is shown but not editable.
            cmbxDataformat.Enabled = false;
            rdbtnUseSamname.Checked=true;
            rdbtnUsetxt.Checked = false;
            txtUsetxt.Enabled = false;
            // Moving each list from no selection to index 0 fires its SelectedIndexChanged
            // handler, which copies the first item into the matching field. Without this, the data
            // type and unit fields would stay empty until the user picked something.
            cmbxDataformat.SelectedIndex = 0;
            cmbxDatatype.SelectedIndex = 0;
            cmbxXUnit.SelectedIndex = 0;
            cmbxYUnit.SelectedIndex = 0;
        }

        /// <summary>
        /// Whenever X changes, Y's row range is set to the X row range so the two stay row-aligned.
        /// Y's range list is reloaded first so that it holds the range being assigned.
        /// </summary>
        private void unscDataSelectorX_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrixX = unscDataSelectorX.GetSelectedMatrix(false);
            if (unscDataSelectorY.Enabled)
            {
                unscDataSelectorY.LoadMatrixRangeItems();
                unscDataSelectorY.SelectedRowRange = unscDataSelectorX.SelectedRowRange;
            }

            ValidateUserInput();
        }

        /// <summary>
        /// CheckedChanged fires for the button being unchecked as well as the one being checked, so
        /// each handler acts only when its own button becomes checked.
        /// </summary>
        private void rdbtnUseSamname_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnUseSamname.Checked)
            {
                m_bSamplename = true;
                txtUsetxt.Enabled = false;
            }
        }

        private void rdbtnUsetxt_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbtnUsetxt.Checked)
            {
                m_bSamplename = true;
                txtUsetxt.Enabled = true;
            }
        }

        private void txtUsetxt_TextChanged(object sender, EventArgs e)
        {
            // The box is enabled on every edit, whichever radio button is checked.
            txtUsetxt.Enabled = true;
            if (rdbtnUsetxt.Checked)
            {
                m_sSamplename = txtUsetxt.Text;
            }
        }

        /// <summary>
        /// Each of these handlers copies its control's current text into the matching field on
        /// every change. For the DropDownList combo boxes, Text is the selected item.
        /// </summary>
        private void txtSamproc_TextChanged(object sender, EventArgs e)
        {
            m_sSamproc = txtSamproc.Text;
        }

        private void txtDataproc_TextChanged(object sender, EventArgs e)
        {
            m_sDataprocess = txtDataproc.Text;
        }

        private void cmbxDatatype_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_sDatatype = cmbxDatatype.Text;
        }

        private void cmbxXUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_sXunits = cmbxXUnit.Text;
        }

        private void cmbxYUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_sYunits = cmbxYUnit.Text;
        }

        private void txtTitle_TextChanged(object sender, EventArgs e)
        {
            m_sTitle = txtTitle.Text;
        }

        private void txtOrigin_TextChanged(object sender, EventArgs e)
        {
            m_sOrigin = txtOrigin.Text;
        }

        private void txtOwner_TextChanged(object sender, EventArgs e)
        {
            m_sOwner = txtOwner.Text;
        }

        /// <summary>
        /// Checks the name of every column in dimension 1. A null name becomes an empty string,
        /// which TryParse rejects, so one missing name fails the whole matrix. Parsing follows the
        /// current culture: "1100.5" passes where '.' is the decimal separator, and "Abs" never
        /// passes.
        /// </summary>
        private bool IsAllNumeric(IMatrix mat)
        {
            // Dimension 1 is treated as the columns here, as in PerformExport. A matrix with zero
            // columns skips the loop and returns true, but ValidateUserInput rejects that case
            // first through GetHeaderCount.
            for (long k=0 ;k<mat.GetSize(1);k++)
            {
               // Reads the first header row of dimension 1, one name per column.
               string s = (mat.GetHeader(1,0,(int )k)==null) ? string.Empty :mat.GetHeader(1,0,(int )k).ToString();
               float val = 0F;
               if (!float.TryParse(s,out val))
               {
                  return false;
               }
            }

            return true;
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure wins. The error tooltip is
        /// anchored on the selector at fault, and OK stays disabled until every rule passes: an X
        /// selection exists, every X column name parses as a float, the same holds for Y when a Y
        /// selection exists, and X and Y have equal row counts.
        /// </summary>
        private void ValidateUserInput()
        {
            // Cleared at the start so that a failure left over from an earlier run does not carry
            // into this one.
            hHnd = null;
            if (hHnd == null && selectedMatrixX == null)
            {
                hHnd = unscDataSelectorX;
                errorText = "There are not enough samples/variables to perform JCamp Export";
            }
            else
            { 
               if (hHnd == null)
               {
                  // A selection with no column header row at all fails here, before IsAllNumeric
                  // looks at individual names.
                  if (selectedMatrixX.GetHeaderCount(1) == 0 || !IsAllNumeric(selectedMatrixX))
                  {
               	    hHnd = unscDataSelectorX;
               	    errorText = "Data files should contain x variables with numeric names";
               	    goto end;
                  }
               }	
               // The Y checks run only while a Y selection exists. Unchecking the Y box sets
               // selectedMatrixY to null, so the Y rules then drop out.
               if (hHnd == null && selectedMatrixY != null)
               {
                  if (selectedMatrixY.GetHeaderCount(1) == 0 || !IsAllNumeric(selectedMatrixY))
                  {
               	    hHnd = unscDataSelectorY;
               	    errorText = "Data files should contain y variables with numeric names";
               	    goto end;
                  }
               }  
               // Each Y row is paired with the X row at the same index, so for example 40 X rows
               // against 38 Y rows is rejected.
               if (hHnd == null && selectedMatrixY != null && selectedMatrixX.GetSize(0) != selectedMatrixY.GetSize(0))
               {
                  hHnd = unscDataSelectorX;
                  errorText = "Rows of X and Y should match";
               }
                else
               {
                  // The success path: every check passed or was skipped.
                  hHnd = null;
               }
            }    
            // Both goto exits and the fall-through reach this point; a non-null hHnd is the only
            // error signal.
            end:
            if (hHnd != null)
            {
                btnOk.Enabled = false;
                // Disabling OK also stops Enter from closing the dialog through AcceptButton.
                unscToolTipControl.Show(hHnd, 1, errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOk.Enabled = true;
                hHnd = null;    
            }
        }

        private void ShowHelp()
        {
            // Passes a help topic folder and page to the host application.
            app.ShowHelp(@"Export\JCampDX", "exportdlg.htm");
        }

        /// <summary>
        /// Expects selectedMatrixX to be non-null, which the OK button's validation ensures. Header
        /// fields, X names, Y names and one sample name per X row are passed to the wrapper in that
        /// order before WriteJcamp writes the file.
        /// </summary>
        public void PerformExport(string  filename,string UDIPath)
        {
            // These counters are reused for the Y matrix further down, so they hold X sizes only
            // until then.
            long nRowCount = selectedMatrixX.GetSize(0);
            long nColCount = selectedMatrixX.GetSize(1);

            // The nested loop copies values only on row 0. The result is the first header row of
            // dimension 1 as strings, in column order, for example three columns named 1100, 1102
            // and 1104 give {"1100","1102","1104"}.
            string[] colHeaders = new string[selectedMatrixX.GetSize(1)];
            long k = 0;
            for (long row = 0; row < nRowCount; row++)
            {
                for (long col = 0; col < nColCount; col++)
                {
                    // On the first row pass k equals col, so colHeaders ends up in column order.
                    if (row == 0)
                    {
                        colHeaders[k] = selectedMatrixX.GetHeaders(1,0).GetValue(col).ToString();
                    }
                    k++;
                }
            }
            // k is reset because the Y loop indexes colHeadersY from zero.
            k = 0;
            string[] colHeadersY = null;
            if (selectedMatrixY != null)
            {
                // These assignments overwrite the X counts in nRowCount and nColCount.
                nRowCount = selectedMatrixY.GetSize(0);
                nColCount = selectedMatrixY.GetSize(1);
                // colHeadersY stays null when there is no Y selection. Only the Y branch below
                // reads it, and that branch is guarded the same way.
                colHeadersY = new string[selectedMatrixY.GetSize(1)];
                for (long row = 0; row < nRowCount; row++)
                {
                    for (long col = 0; col < nColCount; col++)
                    {
                        if (row == 0)
                        {
                            colHeadersY[k] = selectedMatrixY.GetHeaders(1,0).GetValue(col).ToString();
                        }
                        k++;
                    }
                }
            }

            k = 0;
            // A null row name becomes an empty string, so dataHeaders always has one entry per X
            // row and stays aligned with the data.
            string[] dataHeaders = new string[selectedMatrixX.GetSize(0)];
            for (long row = 0; row < selectedMatrixX.GetSize(0); row++)
            {
               // Row names come from the first header row of dimension 0.
               if (selectedMatrixX.GetHeaders(0, 0).GetValue(row) != null)
               {
                  dataHeaders[k++] = selectedMatrixX.GetHeaders(0, 0).GetValue(row).ToString();
               }
               else
               {
                  dataHeaders[k++] = "";
               }
            }

            // The wrapper is built from the UDIPath argument and must be opened with OpenUDE
            // before any setter is called.
            JCampWrapper jcampInterface = new JCampWrapper(UDIPath);
            int nSuccess = jcampInterface.OpenUDE();
            // Only a return value of zero proceeds. Any other value returns without writing a file
            // and without a message.
            if (nSuccess == 0)
            {
                    // The eight header values go in before any variable or sample names.
                    jcampInterface.SetOrigin(m_sOrigin);
                    jcampInterface.SetOwner(m_sOwner);
                    jcampInterface.SetTitle(m_sTitle);
                    jcampInterface.SetSamProc(m_sSamproc);
                    jcampInterface.SetDataProc(m_sDataprocess);
                    jcampInterface.SetDatatype(m_sDatatype);
                    jcampInterface.SetXUnits(m_sXunits);
                    jcampInterface.SetYUnits(m_sYunits);

                    for (long col = 0; col < selectedMatrixX.GetSize(1); col++)
                    {
                        // One call per X column, in column order. The wrapper receives the names
                        // one at a time.
                        jcampInterface.SetXvarName(colHeaders[col]);
                    }

                    if (selectedMatrixY != null)
                    {
                        for (long col = 0; col < selectedMatrixY.GetSize(1); col++)
                        {
                            // Y names follow all X names, again one call per column.
                            jcampInterface.SetYvarName(colHeadersY[col]);
                        }
                    }

                    // One sample name per X row, in row order. With "Use Text" selected, every row
                    // gets the same text.
                    for (long row = 0; row < selectedMatrixX.GetSize(0); row++)
                    {
                        string sSampname = string.Empty;
                        if (rdbtnUseSamname.Checked)
                        {
                            sSampname = dataHeaders[row];
                        }
                        else
                        {
                            sSampname = txtUsetxt.Text;
                        }
                        jcampInterface.SetsampleName(sSampname);
                    }
                    // selectedMatrixY is passed through as it is, so it is null when no Y set was
                    // chosen.
                    jcampInterface.WriteJcamp(filename, selectedMatrixX, selectedMatrixY);
            }
        }

        /// <summary>
        /// Checking the box initialises the Y selector and takes its current matrix and selection.
        /// </summary>
        private void chkYvar_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box enables and initialises the Y selector, then reads its matrix and
            // selection. Only the unchecked branch calls ValidateUserInput here.
            if (chkYvar.Checked)
            {
                unscDataSelectorY.Enabled = true;

                unscDataSelectorY.Initialize(app);
                inputMatrixY = unscDataSelectorY.GetMatrix();
                selectedMatrixY = unscDataSelectorY.GetSelectedMatrix();
            }
            else
            {
                unscDataSelectorY.Enabled = false;
                // Clearing selectedMatrixY makes validation and export treat the export as X-only.
                selectedMatrixY = null;
                ValidateUserInput();
            }

        }

        private void unscDataSelectorY_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            // Y range changes are not copied back to X. A Y row range that differs in length from
            // X is caught by the row-count rule in ValidateUserInput.
            selectedMatrixY = unscDataSelectorY.GetSelectedMatrix(false);
            ValidateUserInput();
        }

        /// <summary>
        /// KeyPreview is true, so F1 reaches the form even while a child control has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the same help page as the title-bar help button.
            if (e.KeyCode == Keys.F1)
            {
                this.ShowHelp();
            }
        }

        /// <summary>
        /// Clicking the title-bar help button (HelpButton is true) arrives as a non-client left
        /// click with hit-test HTHELP. It opens the help page and is not passed to base, so the
        /// default "click a control for help" cursor mode never starts.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                this.ShowHelp();
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Validation runs here, after Load, so the OK state and any error tooltip reflect the X
        /// selection once the dialog is on screen.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            selectedMatrixX = unscDataSelectorX.GetSelectedMatrix(false);
            ValidateUserInput();
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not during finalisation.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three tabs, Sets, File Info and Sample Info, and wires all handlers. The
        /// first item in each unit and type list is what Load selects, so an untouched dialog
        /// exports data type INFRARED SPECTRUM, X units 1/CM and Y units ABSORBANCE. The form sets
        /// HelpButton and KeyPreview, which the WndProc and OnKeyDown help handling depend on.
        /// Load, Shown and KeyDown are attached at the end of this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabPageSamInfo = new System.Windows.Forms.TabPage();
            this.cmbxYUnit = new System.Windows.Forms.ComboBox();
            this.cmbxXUnit = new System.Windows.Forms.ComboBox();
            this.cmbxDatatype = new System.Windows.Forms.ComboBox();
            this.lblDatatype = new System.Windows.Forms.Label();
            this.lblYUnits = new System.Windows.Forms.Label();
            this.lblXunits = new System.Windows.Forms.Label();
            this.lblDataProc = new System.Windows.Forms.Label();
            this.lblSamproc = new System.Windows.Forms.Label();
            this.txtDataproc = new System.Windows.Forms.TextBox();
            this.txtSamproc = new System.Windows.Forms.TextBox();
            this.txtUsetxt = new System.Windows.Forms.TextBox();
            this.rdbtnUsetxt = new System.Windows.Forms.RadioButton();
            this.rdbtnUseSamname = new System.Windows.Forms.RadioButton();
            this.tabPageFileinfo = new System.Windows.Forms.TabPage();
            this.cmbxDataformat = new System.Windows.Forms.ComboBox();
            this.lblDataFormat = new System.Windows.Forms.Label();
            this.lblOwner = new System.Windows.Forms.Label();
            this.lblOrigin = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtOwner = new System.Windows.Forms.TextBox();
            this.txtOrigin = new System.Windows.Forms.TextBox();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.tabPageSets = new System.Windows.Forms.TabPage();
            this.chkYvar = new System.Windows.Forms.CheckBox();
            this.unscDataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.unscDataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageSamInfo.SuspendLayout();
            this.tabPageFileinfo.SuspendLayout();
            this.tabPageSets.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.Location = new System.Drawing.Point(137, 275);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(222, 275);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabPageSamInfo
            // 
            this.tabPageSamInfo.Controls.Add(this.cmbxYUnit);
            this.tabPageSamInfo.Controls.Add(this.cmbxXUnit);
            this.tabPageSamInfo.Controls.Add(this.cmbxDatatype);
            this.tabPageSamInfo.Controls.Add(this.lblDatatype);
            this.tabPageSamInfo.Controls.Add(this.lblYUnits);
            this.tabPageSamInfo.Controls.Add(this.lblXunits);
            this.tabPageSamInfo.Controls.Add(this.lblDataProc);
            this.tabPageSamInfo.Controls.Add(this.lblSamproc);
            this.tabPageSamInfo.Controls.Add(this.txtDataproc);
            this.tabPageSamInfo.Controls.Add(this.txtSamproc);
            this.tabPageSamInfo.Controls.Add(this.txtUsetxt);
            this.tabPageSamInfo.Controls.Add(this.rdbtnUsetxt);
            this.tabPageSamInfo.Controls.Add(this.rdbtnUseSamname);
            this.tabPageSamInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageSamInfo.Name = "tabPageSamInfo";
            this.tabPageSamInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSamInfo.Size = new System.Drawing.Size(402, 231);
            this.tabPageSamInfo.TabIndex = 2;
            this.tabPageSamInfo.Text = "Sample Info";
            this.tabPageSamInfo.UseVisualStyleBackColor = true;
            // 
            // cmbxYUnit
            // 
            this.cmbxYUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbxYUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxYUnit.FormattingEnabled = true;
            this.cmbxYUnit.Items.AddRange(new object[] {
            "ABSORBANCE",
            "ARBITRARY UNITS",
            "KUBELKA-MUNK",
            "REFLECTANCE",
            "TRANSMITTANCE"});
            this.cmbxYUnit.Location = new System.Drawing.Point(136, 166);
            this.cmbxYUnit.Name = "cmbxYUnit";
            this.cmbxYUnit.Size = new System.Drawing.Size(146, 21);
            this.cmbxYUnit.TabIndex = 7;
            this.cmbxYUnit.SelectedIndexChanged += new System.EventHandler(this.cmbxYUnit_SelectedIndexChanged);
            // 
            // cmbxXUnit
            // 
            this.cmbxXUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbxXUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxXUnit.FormattingEnabled = true;
            this.cmbxXUnit.Items.AddRange(new object[] {
            "1/CM",
            "MICROMETERS",
            "NANOMETERS",
            "SECONDS"});
            this.cmbxXUnit.Location = new System.Drawing.Point(136, 138);
            this.cmbxXUnit.Name = "cmbxXUnit";
            this.cmbxXUnit.Size = new System.Drawing.Size(146, 21);
            this.cmbxXUnit.TabIndex = 6;
            this.cmbxXUnit.SelectedIndexChanged += new System.EventHandler(this.cmbxXUnit_SelectedIndexChanged);
            // 
            // cmbxDatatype
            // 
            this.cmbxDatatype.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbxDatatype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxDatatype.FormattingEnabled = true;
            this.cmbxDatatype.Items.AddRange(new object[] {
            "INFRARED SPECTRUM",
            "INFRARED INTERFEROGRAM",
            "INFRARED PEAK TABLE",
            "INFRARED TRANSFORMED SPECTRUM",
            "NEAR INFRARED SPECTRUM",
            "RAMAN SPECTRUM"});
            this.cmbxDatatype.Location = new System.Drawing.Point(136, 110);
            this.cmbxDatatype.Name = "cmbxDatatype";
            this.cmbxDatatype.Size = new System.Drawing.Size(146, 21);
            this.cmbxDatatype.TabIndex = 5;
            this.cmbxDatatype.SelectedIndexChanged += new System.EventHandler(this.cmbxDatatype_SelectedIndexChanged);
            // 
            // lblDatatype
            // 
            this.lblDatatype.AutoSize = true;
            this.lblDatatype.Location = new System.Drawing.Point(6, 113);
            this.lblDatatype.Name = "lblDatatype";
            this.lblDatatype.Size = new System.Drawing.Size(53, 13);
            this.lblDatatype.TabIndex = 10;
            this.lblDatatype.Text = "Data type";
            // 
            // lblYUnits
            // 
            this.lblYUnits.AutoSize = true;
            this.lblYUnits.Location = new System.Drawing.Point(6, 169);
            this.lblYUnits.Name = "lblYUnits";
            this.lblYUnits.Size = new System.Drawing.Size(38, 13);
            this.lblYUnits.TabIndex = 12;
            this.lblYUnits.Text = "YUnits";
            // 
            // lblXunits
            // 
            this.lblXunits.AutoSize = true;
            this.lblXunits.Location = new System.Drawing.Point(6, 141);
            this.lblXunits.Name = "lblXunits";
            this.lblXunits.Size = new System.Drawing.Size(41, 13);
            this.lblXunits.TabIndex = 11;
            this.lblXunits.Text = "X Units";
            // 
            // lblDataProc
            // 
            this.lblDataProc.AutoSize = true;
            this.lblDataProc.Location = new System.Drawing.Point(6, 86);
            this.lblDataProc.Name = "lblDataProc";
            this.lblDataProc.Size = new System.Drawing.Size(85, 13);
            this.lblDataProc.TabIndex = 9;
            this.lblDataProc.Text = "Data Processing";
            // 
            // lblSamproc
            // 
            this.lblSamproc.AutoSize = true;
            this.lblSamproc.Location = new System.Drawing.Point(6, 61);
            this.lblSamproc.Name = "lblSamproc";
            this.lblSamproc.Size = new System.Drawing.Size(102, 13);
            this.lblSamproc.TabIndex = 8;
            this.lblSamproc.Text = "Sampling Procedure";
            // 
            // txtDataproc
            // 
            this.txtDataproc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDataproc.Location = new System.Drawing.Point(136, 83);
            this.txtDataproc.Name = "txtDataproc";
            this.txtDataproc.Size = new System.Drawing.Size(146, 20);
            this.txtDataproc.TabIndex = 4;
            this.txtDataproc.TextChanged += new System.EventHandler(this.txtDataproc_TextChanged);
            // 
            // txtSamproc
            // 
            this.txtSamproc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSamproc.Location = new System.Drawing.Point(136, 56);
            this.txtSamproc.Name = "txtSamproc";
            this.txtSamproc.Size = new System.Drawing.Size(146, 20);
            this.txtSamproc.TabIndex = 3;
            this.txtSamproc.TextChanged += new System.EventHandler(this.txtSamproc_TextChanged);
            // 
            // txtUsetxt
            // 
            this.txtUsetxt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUsetxt.Location = new System.Drawing.Point(136, 29);
            this.txtUsetxt.Name = "txtUsetxt";
            this.txtUsetxt.Size = new System.Drawing.Size(146, 20);
            this.txtUsetxt.TabIndex = 2;
            this.txtUsetxt.TextChanged += new System.EventHandler(this.txtUsetxt_TextChanged);
            // 
            // rdbtnUsetxt
            // 
            this.rdbtnUsetxt.AutoSize = true;
            this.rdbtnUsetxt.Location = new System.Drawing.Point(6, 29);
            this.rdbtnUsetxt.Name = "rdbtnUsetxt";
            this.rdbtnUsetxt.Size = new System.Drawing.Size(68, 17);
            this.rdbtnUsetxt.TabIndex = 1;
            this.rdbtnUsetxt.Text = "&Use Text";
            this.rdbtnUsetxt.UseVisualStyleBackColor = true;
            this.rdbtnUsetxt.CheckedChanged += new System.EventHandler(this.rdbtnUsetxt_CheckedChanged);
            // 
            // rdbtnUseSamname
            // 
            this.rdbtnUseSamname.AutoSize = true;
            this.rdbtnUseSamname.Checked = true;
            this.rdbtnUseSamname.Location = new System.Drawing.Point(6, 6);
            this.rdbtnUseSamname.Name = "rdbtnUseSamname";
            this.rdbtnUseSamname.Size = new System.Drawing.Size(185, 17);
            this.rdbtnUseSamname.TabIndex = 0;
            this.rdbtnUseSamname.TabStop = true;
            this.rdbtnUseSamname.Text = "&Use sample name from data table.";
            this.rdbtnUseSamname.UseVisualStyleBackColor = true;
            this.rdbtnUseSamname.CheckedChanged += new System.EventHandler(this.rdbtnUseSamname_CheckedChanged);
            // 
            // tabPageFileinfo
            // 
            this.tabPageFileinfo.AllowDrop = true;
            this.tabPageFileinfo.Controls.Add(this.cmbxDataformat);
            this.tabPageFileinfo.Controls.Add(this.lblDataFormat);
            this.tabPageFileinfo.Controls.Add(this.lblOwner);
            this.tabPageFileinfo.Controls.Add(this.lblOrigin);
            this.tabPageFileinfo.Controls.Add(this.lblTitle);
            this.tabPageFileinfo.Controls.Add(this.txtOwner);
            this.tabPageFileinfo.Controls.Add(this.txtOrigin);
            this.tabPageFileinfo.Controls.Add(this.txtTitle);
            this.tabPageFileinfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageFileinfo.Name = "tabPageFileinfo";
            this.tabPageFileinfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageFileinfo.Size = new System.Drawing.Size(402, 231);
            this.tabPageFileinfo.TabIndex = 1;
            this.tabPageFileinfo.Text = "File Info";
            this.tabPageFileinfo.UseVisualStyleBackColor = true;
            // 
            // cmbxDataformat
            // 
            this.cmbxDataformat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbxDataformat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxDataformat.FormattingEnabled = true;
            this.cmbxDataformat.Items.AddRange(new object[] {
            "XYPoints"});
            this.cmbxDataformat.Location = new System.Drawing.Point(106, 145);
            this.cmbxDataformat.Name = "cmbxDataformat";
            this.cmbxDataformat.Size = new System.Drawing.Size(196, 21);
            this.cmbxDataformat.TabIndex = 7;
            // 
            // lblDataFormat
            // 
            this.lblDataFormat.AutoSize = true;
            this.lblDataFormat.Location = new System.Drawing.Point(19, 148);
            this.lblDataFormat.Name = "lblDataFormat";
            this.lblDataFormat.Size = new System.Drawing.Size(67, 13);
            this.lblDataFormat.TabIndex = 3;
            this.lblDataFormat.Text = "Data formats";
            // 
            // lblOwner
            // 
            this.lblOwner.AutoSize = true;
            this.lblOwner.Location = new System.Drawing.Point(19, 109);
            this.lblOwner.Name = "lblOwner";
            this.lblOwner.Size = new System.Drawing.Size(38, 13);
            this.lblOwner.TabIndex = 2;
            this.lblOwner.Text = "Owner";
            // 
            // lblOrigin
            // 
            this.lblOrigin.AutoSize = true;
            this.lblOrigin.Location = new System.Drawing.Point(19, 72);
            this.lblOrigin.Name = "lblOrigin";
            this.lblOrigin.Size = new System.Drawing.Size(34, 13);
            this.lblOrigin.TabIndex = 1;
            this.lblOrigin.Text = "Origin";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(19, 35);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(27, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Title";
            // 
            // txtOwner
            // 
            this.txtOwner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOwner.Location = new System.Drawing.Point(107, 106);
            this.txtOwner.Name = "txtOwner";
            this.txtOwner.Size = new System.Drawing.Size(196, 20);
            this.txtOwner.TabIndex = 6;
            this.txtOwner.TextChanged += new System.EventHandler(this.txtOwner_TextChanged);
            // 
            // txtOrigin
            // 
            this.txtOrigin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOrigin.Location = new System.Drawing.Point(107, 69);
            this.txtOrigin.Name = "txtOrigin";
            this.txtOrigin.Size = new System.Drawing.Size(196, 20);
            this.txtOrigin.TabIndex = 5;
            this.txtOrigin.TextChanged += new System.EventHandler(this.txtOrigin_TextChanged);
            // 
            // txtTitle
            // 
            this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTitle.Location = new System.Drawing.Point(107, 32);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(196, 20);
            this.txtTitle.TabIndex = 4;
            this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
            // 
            // tabPageSets
            // 
            this.tabPageSets.Controls.Add(this.chkYvar);
            this.tabPageSets.Controls.Add(this.unscDataSelectorY);
            this.tabPageSets.Controls.Add(this.unscDataSelectorX);
            this.tabPageSets.Location = new System.Drawing.Point(4, 22);
            this.tabPageSets.Name = "tabPageSets";
            this.tabPageSets.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSets.Size = new System.Drawing.Size(402, 231);
            this.tabPageSets.TabIndex = 0;
            this.tabPageSets.Text = "Sets";
            this.tabPageSets.UseVisualStyleBackColor = true;
            // 
            // chkYvar
            // 
            this.chkYvar.AutoSize = true;
            this.chkYvar.Location = new System.Drawing.Point(8, 101);
            this.chkYvar.Name = "chkYvar";
            this.chkYvar.Size = new System.Drawing.Size(124, 17);
            this.chkYvar.TabIndex = 1;
            this.chkYvar.Text = "&Select Y-Variable set";
            this.chkYvar.UseVisualStyleBackColor = true;
            this.chkYvar.CheckedChanged += new System.EventHandler(this.chkYvar_CheckedChanged);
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
            this.unscDataSelectorY.Location = new System.Drawing.Point(6, 121);
            this.unscDataSelectorY.MatrixTitle = "Y-Variable Set";
            this.unscDataSelectorY.Name = "unscDataSelectorY";
            this.unscDataSelectorY.SelectedColumnRange = null;
            this.unscDataSelectorY.SelectedRowRange = null;
            this.unscDataSelectorY.Size = new System.Drawing.Size(370, 86);
            this.unscDataSelectorY.TabIndex = 2;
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
            this.unscDataSelectorX.Location = new System.Drawing.Point(6, 12);
            this.unscDataSelectorX.MatrixTitle = "X-Variable Set";
            this.unscDataSelectorX.Name = "unscDataSelectorX";
            this.unscDataSelectorX.SelectedColumnRange = null;
            this.unscDataSelectorX.SelectedRowRange = null;
            this.unscDataSelectorX.Size = new System.Drawing.Size(370, 82);
            this.unscDataSelectorX.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageSets);
            this.tabControl.Controls.Add(this.tabPageFileinfo);
            this.tabControl.Controls.Add(this.tabPageSamInfo);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(410, 257);
            this.tabControl.TabIndex = 0;
            // 
            // frmJCampWriter
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 310);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 342);
            this.Name = "frmJCampWriter";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "JCAMP-DX Export";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmJCampWriter_Load);
            this.tabPageSamInfo.ResumeLayout(false);
            this.tabPageSamInfo.PerformLayout();
            this.tabPageFileinfo.ResumeLayout(false);
            this.tabPageFileinfo.PerformLayout();
            this.tabPageSets.ResumeLayout(false);
            this.tabPageSets.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
