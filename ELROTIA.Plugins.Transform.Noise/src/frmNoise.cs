/*
 * A modal Windows Forms dialog for adding noise to data: the user picks a matrix and optional row
 * and column ranges, enters a proportional noise percentage and an additive noise standard
 * deviation, and can preview the original and noisy data in two read-only line plots. Every edit
 * and range change goes through ValidateUserInput, which remembers the first failing control in
 * hHnd, disables OK, shows an error balloon and, when preview is on, reruns AddNoise and redraws
 * both plots. AddNoise runs NoiseWrapper.Noise on the selected block, then either uses the noisy
 * block as the whole result or writes it back into a copy of the input at the selected rows and
 * columns, and SetAllMetadata appends a pretreatment record. AddNoise is public, and OutputMatrix
 * only reflects its most recent run. WndProc replaces the usual maximize with a title-bar
 * double-click toggle and blocks moving while the form fills the screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;
using ELROTIA.Components;
using System.Drawing;

namespace ELROTIA.Plugins.Transform
{
    public class frmNoise : Form
    {
        #region message constants:
        /// <summary>
        /// Win32 message, hit-test, menu-flag and system-command codes compared against or passed
        /// on in WndProc.
        /// </summary>
        private const int HTCAPTION = 0x02;
        private const int MF_BYCOMMAND = 0x000;
        private const int MF_ENABLED = 0x000;
        private const int MF_GRAYED = 0x001;
        private const int MF_DISABLED = 0x002;
        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_INITMENUPOPUP = 0x117;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        /// <summary>
        /// Hit-test code for the caption help button; WndProc sends a click on it to ShowHelp.
        /// </summary>
        private const int HTHELP = 21;
        #endregion

        #region private variables
        /// <summary>
        /// Host application, used for plugin lookup, project access, status bar text, help and the
        /// audit log.
        /// </summary>
        private IApplication app;
        private NoiseWrapper wrapper;
        /// <summary>
        /// Both viewers come from the plugin registered as "line", each fetched by its own call,
        /// and are docked into the two preview group boxes by InitializePlotControls.
        /// </summary>
        private IMatrixViewer plotControlForOriginalSpectra;
        private IMatrixViewer plotControlForTransformedSpectra;
        private IMatrix inputMatrix;
        /// <summary>
        /// Only the rows and columns the user selected; this is what gets noise added and what the
        /// original-data plot shows.
        /// </summary>
        private IMatrix selectedMatrix;
        /// <summary>
        /// Full-size result. In case 1 it is the same object as transformedData; otherwise it is a
        /// copy of inputMatrix with the noisy block written back in.
        /// </summary>
        private IMatrix outputMatrix;
        /// <summary>
        /// Noisy version of selectedMatrix, so it has the selection's size rather than the input's.
        /// </summary>
        private IMatrix transformedData;

        /// <summary>
        /// Zero-based indices that say where transformedData goes inside the input matrix; AddNoise
        /// fills them in cases 2 to 4.
        /// </summary>
        private List<int> rowRange;
        private List<int> columnRange;

        string transformation = "Noise";
        string creator = string.Empty;
        string version = string.Empty;

        /// <summary>
        /// Control that currently holds a validation error, or null when there is none. While it
        /// equals the data selector, AddNoise refuses to transform.
        /// </summary>
        private Control hHnd;
        /// <summary>
        /// Defaults of 3 and 5 are shown in the text boxes at construction. After that,
        /// ValidateUserInput overwrites them directly through float.TryParse.
        /// </summary>
        private float propnoise = 3;
        private float additiveNoise = 5;

        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        private string errorText = string.Empty;

        /// <summary>
        /// Bounds saved before the double-click maximize, so the same double-click can put them
        /// back.
        /// </summary>
        private Rectangle restoreRect = Rectangle.Empty;
        private bool isMaximized = false;
        #endregion

        #region designer variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.ToolTip toolTipProvider;
        private System.Windows.Forms.GroupBox grpOriginalSpectra;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpTransformedSpectra;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblPropNoise;
        private System.Windows.Forms.GroupBox grpParameters;
        private System.Windows.Forms.TextBox txtAdditiveNoise;
        private System.Windows.Forms.TextBox txtPropNoise;
        private System.Windows.Forms.Label lblStdAddNoise;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;
        private System.Windows.Forms.Label label1;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets Input Matrix.
        /// </summary>
        public IMatrix InputMatrix
        {
            get
            {
                return inputMatrix;
            }
        }

        /// <summary>
        /// Gets OutPut Matrix
        /// </summary>
        public IMatrix OutputMatrix
        {
            get
            {
                return outputMatrix;
            }
        }

        /// <summary>
        /// Last value parsed from the proportional box. A failed parse leaves 0 here, because
        /// float.TryParse writes 0 on failure.
        /// </summary>
        public float PropNoise
        {
            get
            {
                return propnoise;
            }
        }

        public float AdditiveNoise
        {
            get
            {
                return additiveNoise;
            }
        }

        /// <summary>
        /// Tells the caller whether preview, and so a preview run of AddNoise, was on when the
        /// dialog closed.
        /// </summary>
        public bool WasPreviewChecked
        {
            get
            {
                return chkPreview.Checked;
            }
        }
        #endregion

        #region after pressing Ok Button, do something.
        //if ok button is clicked, data will be stored in matrix
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The input matrix is read again here so that GetUserLogString, which returns an empty
            // string without one, can name it in the audit entry.
            Cursor.Current = Cursors.WaitCursor;
            inputMatrix = unscDataSelector.GetMatrix();
            app.SetStatusBarText("Adding Noise to data, please wait...", 0);
            app.Refresh();
            app.Audit(GetUserLogString());
            // Setting DialogResult on a modal form closes it with the button's designer-assigned
            // result, OK.
            DialogResult = (sender as Button).DialogResult;
        }
        #endregion

        #region check if cancel button is clicked
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = (sender as Button).DialogResult;
        }
        #endregion

        #region Enable or Disable the Preview area
        /// <summary>
        /// Enable/Disable the Preview area
        /// </summary>
        private void chkRPreview_CheckedChanged(object sender, EventArgs e)
        {
            // Showing the preview also computes it at once; hiding it only collapses the form and
            // leaves outputMatrix as it was.
            CheckBox chk = (CheckBox)sender;
            if (chk.Checked)
            {
                this.ShowPreview(true);
            }
            else
            {
                this.ShowPreview(false);
            }
        }
        #endregion

        public frmNoise(IApplication app, string Creator, string Version)
        {
            // InitializeComponent must run first, because InitializePlotControls adds the viewers
            // into the group boxes it creates.
            this.InitializeComponent();
            this.app = app;
            this.creator = Creator;
            this.version = Version;
            plotControlForOriginalSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            plotControlForTransformedSpectra = (IMatrixViewer)this.app.GetPluginManager().GetPluginByNickName("line");
            InitializePlotControls();
            // The "f" format gives two decimals, so 3 is shown as "3.00", with the current
            // culture's separator. The TextChanged handlers are only attached in OnLoad, so these
            // assignments do not trigger validation.
            txtPropNoise.Text = string.Format("{0:f}", propnoise);
            txtAdditiveNoise.Text = string.Format("{0:f}", additiveNoise);
            wrapper = new NoiseWrapper();
            inputMatrix = null;
            // Starts with the preview collapsed, so the form height drops to MinimumSize.Height.
            this.ShowPreview(false);
        }

        #region Handles OnLoad event.
        //Handles the onload
        private void OnLoad(object sender, EventArgs e)
        {
            // With no open project there is nothing to select, so the selector and OK stay
            // disabled.
            if (app.GetProject() != null)
            {
                this.unscDataSelector.Initialize(this.app);
            }
            else
            {
                this.unscDataSelector.Enabled = false;
                this.btnOK.Enabled = false;
            }
            // Setting Checked to false when it is already false raises no CheckedChanged, so no
            // preview is computed here.
            chkPreview.Checked = false;

            //wire the event for the range selection changed
            this.unscDataSelector.RangeSelectionChanged += new UnscDataSelector.RangeSelectionChangedHandler(unscDataSelector_RangeSelectionChanged);
            // Attached after the constructor has filled the boxes, so only user edits reach
            // validation.
            this.txtAdditiveNoise.TextChanged += new EventHandler(txtAdditiveNoise_TextChanged);
            this.txtPropNoise.TextChanged += new EventHandler(txtPropNoise_TextChanged);
        }
        #endregion

        #region Handles OnShown Event
        /// <summary>
        /// Handles the OnShown Event
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // Runs once the form is visible, so an error balloon for an empty or non-numeric
            // selection has a shown control to attach to.
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            ValidateUserInput(unscDataSelector);
        }
        #endregion

        #region Handles the RangeSelectionChanged event
        /// <summary>
        /// Re-reads the selected block on every range change, before deciding whether to validate
        /// it or just refresh the preview.
        /// </summary>
        private void unscDataSelector_RangeSelectionChanged(MatrixRangeAbstract selectedRange)
        {
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // A column- or row-range change clears any held error and goes through full validation,
            // which also refreshes the preview. Other non-mixed selections refresh the preview
            // directly without revalidating.
            if (selectedRange is MatrixColumnRange || selectedRange is MatrixRowRange)
            {
                // Clearing hHnd first lets the selection be rechecked even if some other control
                // was holding an error.
                hHnd = null;
                ValidateUserInput(this.unscDataSelector);
            }
            else if (!unscDataSelector.IsMixedSelection)
            {
                // A mixed selection skips both validation and preview; other non-range changes
                // only redraw when preview is on.
                if (this.chkPreview.Checked)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    app.SetStatusBarText("Adding Noise to data, please wait...", 0);
                    app.Refresh();
                    AddNoise();
                    PlotInputMatrix();
                    PlotOutputMatrix();
                    app.SetStatusBarText("", 0);
                    app.Refresh();
                }
            }
        }
        #endregion

        #region text changed events of the PropNoise and AdditiveNoise textboxes.
        /// <summary>
        /// If another visible, enabled control still holds an error, ValidateUserInput is called
        /// with it, and because hHnd is set every check is skipped: the old balloon is shown again
        /// and this box is not re-parsed. Otherwise the error is cleared and both boxes are parsed,
        /// with any balloon anchored on this box, even when the failing value is in the other box.
        /// </summary>
        private void txtAdditiveNoise_TextChanged(object sender, EventArgs e)
        {
            if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != txtAdditiveNoise)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(this.txtAdditiveNoise);
            }
        }

        /// <summary>
        /// Mirror of the additive handler, with this box as the control the error is reported on.
        /// </summary>
        private void txtPropNoise_TextChanged(object sender, EventArgs e)
        {
            if (hHnd != null && hHnd.Enabled == true && hHnd.Visible == true && hHnd != txtPropNoise)
            {
                ValidateUserInput(hHnd);
            }
            else
            {
                hHnd = null;
                ValidateUserInput(this.txtPropNoise);
            }
        }
        #endregion

        #region checking for numeric input
        /// <summary>
        /// Rejects a key when the current text with that character appended would not parse as a
        /// float. For example, "1." plus '5' gives "1.5" and is accepted, while "1.5" plus 'a' is
        /// rejected. A leading '-' in an empty box is also refused, since "-" alone does not parse.
        /// Character 8 (backspace), 16 and 17 always pass.
        /// </summary>
        private void txtPropNoise_KeyPress(object sender, KeyPressEventArgs e)
        {
            float val = 0.0f;
            if ((e.KeyChar != 8) && (e.KeyChar != 17) && (e.KeyChar != 16))
            {
                // The test always appends at the end of the text, whatever the caret position.
                e.Handled = !float.TryParse(txtPropNoise.Text + e.KeyChar.ToString(), out val);
            }
        }

        private void txtAdditiveNoise_KeyPress(object sender, KeyPressEventArgs e)
        {
            float val = 0.0f;
            if ((e.KeyChar != 8) && (e.KeyChar != 17) && (e.KeyChar != 16))
            {
                e.Handled = !float.TryParse(txtAdditiveNoise.Text + e.KeyChar.ToString(), out val);
            }
        }
        #endregion

        #region Show Help
        //Show the help text
        private void ShowHelp()
        {
            // Both F1 and the caption help button open this same help topic.
            app.ShowHelp("Transform\\Noise", "transformationdlg.htm");
        }
        #endregion

        #region OnKeyDown event
        //Handles the KeyDown Event 
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on in the designer, so F1 reaches the form even while a child control
            // has focus.
            if (e.KeyCode == Keys.F1)
            {
                this.ShowHelp();
            }
        }

        #endregion

        #region resize dialog
        private void ShowPreview(bool bShow)
        {
            if (bShow)
            {
                tableLayoutPanel1.Visible = true;
                // With the designer sizes the expanded height is 260 + 270 + 25 + 5 = 560 pixels,
                // which leaves room for the 250-pixel plot panel and the buttons below it.
                this.Height = this.MinimumSize.Height + 270 + btnOK.Height + 5;
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Adding Noise to data, please wait...", 0);
                app.Refresh();
                AddNoise();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
            else
            {
                tableLayoutPanel1.Visible = false;
                this.Height =this.MinimumSize.Height;
            }
        }
        #endregion

        #region preview plots
        /// <summary>
        /// Each viewer plugin must also be a Control, because it is cast and docked into a group
        /// box.
        /// </summary>
        private void InitializePlotControls()
        {
            //app view for original data                       
            plotControlForOriginalSpectra.SetReadonly(true);
            Control plotOriginalData = (Control)plotControlForOriginalSpectra;
            plotOriginalData.Dock = DockStyle.Fill;
            grpOriginalSpectra.Controls.Add(plotOriginalData);

            //app view for transformed data
            plotControlForTransformedSpectra.SetReadonly(true);
            Control plotTransfomedData = (Control)plotControlForTransformedSpectra;
            plotTransfomedData.Dock = DockStyle.Fill;
            grpTransformedSpectra.Controls.Add(plotTransfomedData);
        }

        /// <summary>
        /// May pass null when AddNoise has cleared selectedMatrix; what the viewer does with null
        /// is up to it.
        /// </summary>
        private void PlotInputMatrix()
        {
            plotControlForOriginalSpectra.SetMatrix(selectedMatrix);
        }

        private void PlotOutputMatrix()
        {
            plotControlForTransformedSpectra.SetMatrix(this.transformedData);
        }
        #endregion

        #region Executing the wrapper class functio Noice and setting metadata properties
        /// <summary>
        /// This function sets the metadata properties of the Output file.
        /// The Add noise function
        /// The calculation is done here
        /// </summary>
        public void AddNoise()
        {
            // Both matrices are read fresh from the selector on every run, so they never lag
            // behind the current selection.
            inputMatrix = unscDataSelector.GetMatrix();
            selectedMatrix = unscDataSelector.GetSelectedMatrix(false);
            // Skips the transform when nothing is selected or when the selector itself holds the
            // current validation error.
            if (selectedMatrix != null && hHnd != this.unscDataSelector)
            {
                // The parameter ranges are checked again here because this method is public and
                // can run while a text box is invalid.
                if (propnoise >= 0 && propnoise <= 100 && additiveNoise >= 0)
                {
                    transformedData = wrapper.Noise(selectedMatrix, propnoise, additiveNoise);
                    // The result gets the selection's row and column headers.
                    Matrix.CopyColumnHeaders(selectedMatrix, transformedData);
                    Matrix.CopyRowHeaders(selectedMatrix, transformedData);
                }
                else
                {
                    // With out-of-range parameters both results are cleared, and the name and
                    // metadata steps below are skipped.
                    transformedData = null;
                    outputMatrix = null;
                }
            }
            else
            {
                transformedData = null;
                outputMatrix = null;
                // Clearing selectedMatrix too makes the original-data plot receive null as well.
                selectedMatrix = null;
            }

            
            if (transformedData != null)
            {
                //Explanation OF cases below.
                //case 1 : inputMatrix is selected and row and column range are not selected -> outputMatrix is transformedData Matrix
                //case 2 : inputMatrix is selected and row range is selected and column range is not selected -> outputMatrix is transformedData along with column range of data copied
                //case 3 : inputmatrix is selected and row range is not selected and column range is selected -> outputMatrix is transformedData along with row range of data copied
                //case 4 : input matrix is selected and row and column range are also selected. Then we can take the range directly from there. -> outputMatrix is transformedData along with row range and column range copied.

                if (unscDataSelector.SelectedRowRange == null && unscDataSelector.SelectedColumnRange == null)//Case 1
                {
                    // No ranges means the whole matrix was selected, so the noisy matrix itself
                    // becomes the output. The reference is shared, so renaming it below also
                    // renames transformedData.
                    this.outputMatrix = transformedData;

                    //Copies Metadata from inputMatrix to outputMatrix
                    //If in input file, the name of the outputfile is given, than in transformed matrix, there occurs problem in the name, since name is already taken.
                    //It will create problem only if name is write to .cg file. Since the that matrix's name will be same with given name.
                    //Thus this check is necessary

                    //So also check for .ch file.
                    Dictionary<string, string> allMetadataInputMatrix = inputMatrix.GetAllMetadata();
                    // Every metadata entry except "internalname" is copied to the output.
                    foreach (string oldKey in allMetadataInputMatrix.Keys)
                    {
                        //This because metadata includes the unique name of the matrix
                            if (oldKey.CompareTo("internalname") != 0)
                                this.outputMatrix.SetMetadata(oldKey, allMetadataInputMatrix[oldKey]);
                    }

                    //Copy row and column range from inputMatrix.
                    List<MatrixRowRange> rowRangesInputMatrix = inputMatrix.GetRowRanges();
                    // Each input row and column range is recreated as a new range object on the
                    // output, rather than the input's range objects being added to it.
                    foreach (MatrixRowRange rowRange in rowRangesInputMatrix)
                    {
                        MatrixRowRange tempRowRange = new MatrixRowRange();
                        tempRowRange.Name = rowRange.Name;
                        tempRowRange.Color = rowRange.Color;
                        tempRowRange.NamewithRange = rowRange.NamewithRange;
                        tempRowRange.Range = rowRange.Range;
                        this.outputMatrix.AddRange(tempRowRange);
                    }

                    List<MatrixColumnRange> columnRangesInputMatrix = inputMatrix.GetColumnRanges();
                    foreach (MatrixColumnRange colRange in columnRangesInputMatrix)
                    {
                        MatrixColumnRange tempColumnRange = new MatrixColumnRange();
                        tempColumnRange.Name = colRange.Name;
                        tempColumnRange.Color = colRange.Color;
                        tempColumnRange.NamewithRange = colRange.NamewithRange;
                        tempColumnRange.Range = colRange.Range;
                        this.outputMatrix.AddRange(tempColumnRange);
                    }
                }
                else
                {
                    if (unscDataSelector.SelectedRowRange == null)//case 2
                    {
                        rowRange = new List<int>();
                        // A missing row range means all rows: for a 3-row input this gives [0, 1,
                        // 2].
                        for (int i = 0; i < inputMatrix.GetSize(0); i++)
                        {
                            rowRange.Add(i);
                        }
                        // The chosen column range is converted to its list of indices.
                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    else if (unscDataSelector.SelectedColumnRange == null)//case 3
                    {
                        columnRange = new List<int>();
                        // A missing column range means all columns, built the same way from the
                        // input's column count.
                        for (int i = 0; i < inputMatrix.GetSize(1); i++)
                        {
                            columnRange.Add(i);
                        }
                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                    }
                    else
                    {
                        //case4
                        rowRange = unscDataSelector.SelectedRowRange.GetList();
                        // Case 4 takes both index lists straight from the selected ranges.
                        columnRange = unscDataSelector.SelectedColumnRange.GetList();
                    }
                    //Copy submatrix from transformed data to inputmatrix to get the outputmatrix.
                    this.outputMatrix = inputMatrix.CopySubsetMatrix(transformedData, rowRange, columnRange);
                }
            }

            // outputMatrix is non-null only when this run built transformedData, so naming and
            // metadata apply only to a fresh result. For an input named "Data" the output is named
            // "Data_Noise".
            if (this.outputMatrix != null)
            {
                this.outputMatrix.SetName(inputMatrix.GetName() + "_" + "Noise");
                SetAllMetadata();
            }
        }
        #endregion

        #region set metadata of Noise.
        /// <summary>
        /// Set all metadata of outputMatrix.
        /// </summary>
        private void SetAllMetadata()
        {
            //set the output matrix metadata
            this.outputMatrix.SetMetadata("source", this.inputMatrix.GetInternalName());

            //Get the range from selectors.

            //Get the number of rows and columns of source matrix (input matrix)
            int nrows = (int)(inputMatrix.GetSize(0));
            // Size of the whole input, not of the selection; it goes into the ROWS and COLS fields
            // and the default ranges.
            int ncols = (int)(inputMatrix.GetSize(1));

            //Get row and column range as strings.
            string rowRange = string.Empty;
            string colRange = string.Empty;

            if (unscDataSelector.SelectedRowRange == null)
            {
                // With no range selected the text is one-based and inclusive, so 50 rows gives
                // "1-50". Otherwise the selector's own Range text is used.
                rowRange = "1-" + nrows.ToString();
            }
            else
            {
                rowRange = this.unscDataSelector.SelectedRowRange.Range;
            }
            if (unscDataSelector.SelectedColumnRange == null)
            {
                colRange = "1-" + ncols.ToString();
            }
            else
            {
                colRange = this.unscDataSelector.SelectedColumnRange.Range;
            }


            //Appending metadata for transformed matrix.
            Dictionary<string, string> metaData = outputMatrix.GetAllMetadata();
            // Continues whatever pretreatment count the output already carries: "2" becomes 3 and
            // is written under "pretreatment3", and a missing key gives 1. A value that does not
            // parse makes TryParse set 0, so the record goes under "pretreatment0".
            int pretreatCount = 1;
            if (metaData != null && metaData.ContainsKey("numpretreat") && Int32.TryParse(metaData["numpretreat"], out pretreatCount))
                pretreatCount++;

            outputMatrix.SetMetadata("numpretreat", pretreatCount.ToString());
            string pretreatKey = "pretreatment" + pretreatCount.ToString();

            // With the defaults the record reads
            // "TRANS=Noise;CREATOR=…;VERSION=…;ROWRANGE=…;COLRANGE=…;ROWS=…;COLS=…;PROPNOISE=3;ADDNOISE=5;"
            // followed by the "URS=" user-settings text.
            string metaDetails = "TRANS=" + transformation + ";CREATOR=" + this.creator + ";VERSION=" + this.version + ";ROWRANGE=" + rowRange + ";COLRANGE=" + colRange + ";ROWS=" + nrows + ";COLS=" + ncols+";PROPNOISE="+this.propnoise+";ADDNOISE="+this.additiveNoise+";";
            string userSettings = "Proportional Noise : " + this.propnoise +", Additive Noise : "+this.additiveNoise;
            metaDetails += "URS=" + userSettings;

            outputMatrix.SetMetadata(pretreatKey, metaDetails);

            // Human-readable summary, one item per line, stamped with the current local time.
            string matrixOrigin = "Name : " + this.outputMatrix.GetName() + System.Environment.NewLine +
                "Size : " + this.outputMatrix.GetSize(0) + " X " + this.outputMatrix.GetSize(1) + System.Environment.NewLine +
                "Created : " + DateTime.Now.ToString() + System.Environment.NewLine +
                "Applied Transformation : " + this.transformation + System.Environment.NewLine +
                "Proportional Noise : " + this.propnoise + System.Environment.NewLine + "Additive Noise : " + this.additiveNoise + System.Environment.NewLine;

            // Overwrites any "origin" entry copied from the input in case 1.
            outputMatrix.SetMetadata("origin", matrixOrigin);
        }
        #endregion

        #region Returns the entry to add to the user log
        private string GetUserLogString()
        {
            // Returns an empty string when no input matrix has been read.
            if (inputMatrix == null)
                return string.Empty;
            string logmessage = string.Empty;
            logmessage = logmessage + "Applied " + this.transformation + " transformation on " + "\"" + this.inputMatrix.GetName() + "\"";
            // Ranges follow the same rule as in SetAllMetadata, so an unselected range on a 50-row
            // input is logged as "1-50".
            logmessage = logmessage + ";Row range : " + ((unscDataSelector.SelectedRowRange == null) ? "1-" + this.inputMatrix.GetSize(0) : this.unscDataSelector.SelectedRowRange.Range);
            logmessage = logmessage + ";Column range : " + ((unscDataSelector.SelectedColumnRange == null) ? "1-" + this.inputMatrix.GetSize(1) : this.unscDataSelector.SelectedColumnRange.Range);
            logmessage = logmessage + ";" + "Proportional Noise : " + this.propnoise;
            logmessage = logmessage + ";" + "Additive Noise : " + this.additiveNoise;
            return logmessage;
        }
        #endregion

        /// <summary>
        /// The checks run in a fixed order: the selection (only when the selector is the control
        /// passed in), then additive noise, then proportional noise. The first failure sets hHnd
        /// and skips every later check. Parsing writes straight into additiveNoise and propnoise,
        /// so a failed parse leaves 0 there, and if additive fails, propnoise keeps its previous
        /// value.
        /// </summary>
        private void ValidateUserInput(Control control)
        {
            // If an error is already held, all checks are skipped and that error is only shown
            // again below.
            if (hHnd == null)
            {
                if (control == unscDataSelector)
                {
                    if (selectedMatrix == null)
                    {
                        hHnd = control;
                        // A null selection is reported as too few samples or variables.
                        errorText = "There are not enough samples/variables to add Noise";
                    }
                    else if (!Matrix.IsDouble(selectedMatrix))
                    {
                        hHnd = control;
                        errorText = "The selection has non-numeric data.\nNoise cannot be added to this data.";
                    }
                    else
                    {
                        hHnd = null;
                    }
                }
            }
            if (hHnd == null)
            {
                // Accepts any parsable value from 0 upwards, so "0" passes and "-1" fails.
                if (!float.TryParse(txtAdditiveNoise.Text.ToString(), out additiveNoise) || additiveNoise < 0)
                {
                    hHnd = control;
                    errorText = "Additive noise must be greater than or equal to 0.0.";
                }
            }

            if (hHnd == null)
            {
                // Allowed range is 0 to 100 inclusive, matching the "%" label beside the box.
                if (!float.TryParse(txtPropNoise.Text.ToString(), out propnoise) || propnoise < 0 || propnoise > 100)
                {
                    hHnd = control;
                    errorText = "Proportional noise must be between 0.0 to 100.";
                }
            }


            if (hHnd != null)
            {
                btnOK.Enabled = false;
                // The balloon is anchored on whichever control hHnd names.
                unscToolTipControl.Show(hHnd, 1, this.errorText, "Error", ToolTipIcon.Error);
            }
            else
            {
                btnOK.Enabled = true;
                hHnd = null;
            }

            // The preview is recomputed even when an error was just found; AddNoise applies its
            // own guards in that case.
            if (this.chkPreview.Checked)
            {
                Cursor.Current = Cursors.WaitCursor;
                app.SetStatusBarText("Adding Noise to data, please wait...", 0);
                app.Refresh();
                AddNoise();
                PlotInputMatrix();
                PlotOutputMatrix();
                app.SetStatusBarText("", 0);
                app.Refresh();
            }
        }

        [DllImport("user32.dll", EntryPoint = "EnableMenuItem")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        /// <summary>
        /// Messages this override handles itself do not reach base.WndProc, so the default handling
        /// for them is skipped.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (isMaximized == true)
            {
                if (m.Msg == WM_SYSCOMMAND)
                {
                    // The low four bits of the system-command code are masked off before comparing
                    // with SC_MOVE. While maximized, moves are swallowed.
                    int wParam = (m.WParam.ToInt32() & 0xFFF0);
                    if (wParam == SC_MOVE)
                    {
                        return;
                    }
                }
            }

            // A left click on the help button opens help directly.
            if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
            {
                ShowHelp();
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                if (isMaximized == false)
                {
                    restoreRect = this.Bounds;

                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else
                {
                    this.Bounds = restoreRect;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.SizeGripStyle = SizeGripStyle.Auto;
                }
                isMaximized = !isMaximized;
            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                // A non-zero high word of lParam means the popup is the window's system menu;
                // there the Move item is greyed and disabled while maximized and enabled
                // otherwise.
                int lParam = m.LParam.ToInt32();
                bool fSystemMenu = ((lParam >> 16) != 0);
                if (fSystemMenu)
                {
                    int iEnabledFlags = MF_ENABLED;
                    if (isMaximized)
                    {
                        iEnabledFlags = MF_GRAYED | MF_DISABLED;
                    }
                    EnableMenuItem(m.WParam, SC_MOVE, iEnabledFlags);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        #region designer code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the tooltip provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The plot panel starts at y = 191 with a height of 250, and the OK and
        /// Cancel buttons are anchored to the bottom. CheckedChanged, Shown, KeyDown and Load are
        /// wired here, while the text-change handlers are attached later in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblPropNoise = new System.Windows.Forms.Label();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtAdditiveNoise = new System.Windows.Forms.TextBox();
            this.txtPropNoise = new System.Windows.Forms.TextBox();
            this.lblStdAddNoise = new System.Windows.Forms.Label();
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.tableLayoutPanel1.SuspendLayout();
            this.grpParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkPreview
            // 
            this.chkPreview.Location = new System.Drawing.Point(12, 162);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(92, 17);
            this.chkPreview.TabIndex = 2;
            this.chkPreview.Text = "&Preview result";
            this.toolTipProvider.SetToolTip(this.chkPreview, "Preview original and transformed spectra");
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckedChanged += new System.EventHandler(this.chkRPreview_CheckedChanged);
            // 
            // grpOriginalSpectra
            // 
            this.grpOriginalSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpOriginalSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpOriginalSpectra.Location = new System.Drawing.Point(3, 3);
            this.grpOriginalSpectra.Name = "grpOriginalSpectra";
            this.grpOriginalSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpOriginalSpectra.TabIndex = 0;
            this.grpOriginalSpectra.TabStop = false;
            this.grpOriginalSpectra.Text = "Original Spectra";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpTransformedSpectra, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpOriginalSpectra, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 191);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // grpTransformedSpectra
            // 
            this.grpTransformedSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTransformedSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpTransformedSpectra.Location = new System.Drawing.Point(3, 128);
            this.grpTransformedSpectra.Name = "grpTransformedSpectra";
            this.grpTransformedSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpTransformedSpectra.TabIndex = 1;
            this.grpTransformedSpectra.TabStop = false;
            this.grpTransformedSpectra.Text = "Transformed Spectra";
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            this.toolTipProvider.ShowAlways = true;
            this.toolTipProvider.ToolTipTitle = "Noise";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 453);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(136, 453);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblPropNoise
            // 
            this.lblPropNoise.AutoSize = true;
            this.lblPropNoise.Location = new System.Drawing.Point(6, 24);
            this.lblPropNoise.Name = "lblPropNoise";
            this.lblPropNoise.Size = new System.Drawing.Size(94, 13);
            this.lblPropNoise.TabIndex = 0;
            this.lblPropNoise.Text = "Pr&oportional noise:";
            // 
            // grpParameters
            // 
            this.grpParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpParameters.Controls.Add(this.label1);
            this.grpParameters.Controls.Add(this.txtAdditiveNoise);
            this.grpParameters.Controls.Add(this.txtPropNoise);
            this.grpParameters.Controls.Add(this.lblStdAddNoise);
            this.grpParameters.Controls.Add(this.lblPropNoise);
            this.grpParameters.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpParameters.Location = new System.Drawing.Point(10, 91);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(410, 59);
            this.grpParameters.TabIndex = 1;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Parameters";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(145, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(15, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "%";
            // 
            // txtAdditiveNoise
            // 
            this.txtAdditiveNoise.Location = new System.Drawing.Point(351, 22);
            this.txtAdditiveNoise.Name = "txtAdditiveNoise";
            this.txtAdditiveNoise.Size = new System.Drawing.Size(49, 20);
            this.txtAdditiveNoise.TabIndex = 3;
            this.txtAdditiveNoise.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAdditiveNoise_KeyPress);
            // 
            // txtPropNoise
            // 
            this.txtPropNoise.Location = new System.Drawing.Point(101, 22);
            this.txtPropNoise.Name = "txtPropNoise";
            this.txtPropNoise.Size = new System.Drawing.Size(41, 20);
            this.txtPropNoise.TabIndex = 1;
            this.txtPropNoise.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPropNoise_KeyPress);
            // 
            // lblStdAddNoise
            // 
            this.lblStdAddNoise.AutoSize = true;
            this.lblStdAddNoise.Location = new System.Drawing.Point(169, 25);
            this.lblStdAddNoise.Name = "lblStdAddNoise";
            this.lblStdAddNoise.Size = new System.Drawing.Size(182, 13);
            this.lblStdAddNoise.TabIndex = 2;
            this.lblStdAddNoise.Text = "&Standard deviation for additive noise:";
            // 
            // unscDataSelector
            // 
            this.unscDataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.unscDataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.unscDataSelector.EnableColumnRange = true;
            this.unscDataSelector.EnableMatrix = true;
            this.unscDataSelector.EnableRowRange = true;
            this.unscDataSelector.GroupText = "Data";
            this.unscDataSelector.IsExpertMode = true;
            this.unscDataSelector.KeepOutVisible = false;
            this.unscDataSelector.Location = new System.Drawing.Point(12, 4);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(410, 75);
            this.unscDataSelector.TabIndex = 0;
            // 
            // frmNoise
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 488);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.grpParameters);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 260);
            this.Name = "frmNoise";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Noise";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
