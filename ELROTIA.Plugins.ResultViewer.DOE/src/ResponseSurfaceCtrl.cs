/*
 * Shows a parameter grid for a designed experiment and turns the current choices into a response
 * surface that it hands to a CustomSurfacePlot. The grid lists the control variables with their
 * ranges, axis check boxes and fixed values, then the responses with their observed ranges and a
 * single display choice. The expected order of calls is the constructor, SetResponsePlot,
 * SetResponseValues, then SetResponseSurface, which lays out the grid and draws the first surface
 * at once. Grid edits pass through StartEdit, KeyPressEdit and AfterEdit, which keep the row-index
 * lists and the checked-axis count consistent, and the button reruns Generate. Mixture and
 * ordinary designs differ in how many axes are checked (three or two), which design routine builds
 * the surface and whether the result is transposed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;
using System.Globalization;

namespace ELROTIA.Plugins.ResultViewer
{
    public class ResponseSurfaceCtrl : System.Windows.Forms.UserControl, IMatrixViewer
    {
        private System.ComponentModel.IContainer components;
        private C1.Win.C1FlexGrid.C1FlexGrid flexGrid;
        private CellStyle cStyle, cHStyle;
        /// <summary>
        /// One combo style per control-variable position, created only for non-discrete variables;
        /// the other slots stay null.
        /// </summary>
        private CellStyle[] cCombo;
        /// <summary>
        /// cBool marks a check box that can be toggled; cBoolGray marks discrete variables left out
        /// once the axis count is full.
        /// </summary>
        private CellStyle cBool, cBoolGray;
        private System.Windows.Forms.Button btnGenerate;
        private XPeriment.Design des;
        /// <summary>
        /// Number of control variables. Variable i goes on grid row i + fixedRowCount, so a
        /// variable skipped for having an id longer than one character leaves its row empty.
        /// </summary>
        private int desLength;
        /// <summary>
        /// resHdrs holds response names and resHdrs1 the matching ids, shown together as "name
        /// (id)" on each response row.
        /// </summary>
        private object[] resHdrs;
        private object[] resHdrs1;
        /// <summary>
        /// Keyed by response position; each value must be text of the form "min;max" that parses as
        /// two numbers, shown in the Range column.
        /// </summary>
        private Dictionary<int, string> dicResponse;
        /// <summary>
        /// Grid rows of the single-character control variables, in design order; Generate walks
        /// this list in step with the design's main effects.
        /// </summary>
        private List<int> lstDesIndices = new List<int>();
        /// <summary>
        /// Grid rows of the responses; a row's position in this list is its response index.
        /// </summary>
        private List<int> lstResIndices = new List<int>();
        /// <summary>
        /// Grid rows of every discrete variable, checked or not.
        /// </summary>
        private List<int> lstAllChk = new List<int>();
        /// <summary>
        /// Grid rows currently checked as surface axes. It never holds more than contCount entries,
        /// and Generate runs only when it holds exactly that many.
        /// </summary>
        private List<int> lstChkIndices = new List<int>();
        /// <summary>
        /// Grid rows of variables that use a level combo instead of a typed number.
        /// </summary>
        private List<int> lstCatIndices = new List<int>();
        /// <summary>
        /// Grid size argument passed to getRSMatrix for ordinary designs; mixture designs pass 50
        /// instead.
        /// </summary>
        private int size = 25;
        /// <summary>
        /// Per categorical variable, in the order the variables were added, the index the design
        /// assigns to each level.
        /// </summary>
        private List<List<int>> lstCatValues = new List<List<int>>();
        /// <summary>
        /// The matching level objects for each categorical variable, with level names substituted
        /// when the variable has them.
        /// </summary>
        private List<ArrayList> lstCatLevs = new List<ArrayList>();
        private string gridFormat = string.Empty;
        private string desType = string.Empty;
        private CustomSurfacePlot plotSurface;
        /// <summary>
        /// Position in lstResIndices of the response being displayed; it starts at 0, matching the
        /// first response being checked.
        /// </summary>
        private int resIndexCheked;
        /// <summary>
        /// Maps a level's text, as the combo shows it, back to the level object so Generate can
        /// find it in lstCatLevs.
        /// </summary>
        private Dictionary<string, object> dicCatPair = new Dictionary<string, object>();
        private XPeriment.Variable vBle;
        private List<string> lstHeaders = new List<string>();
        private List<string> lstResHeaders = new List<string>();
        private Dictionary<string, string> dicConfig;
        private IApplication app;
        /// <summary>
        /// The grid has two header rows and one label column; all row and column arithmetic below
        /// depends on these values.
        /// </summary>
        private int fixedRowCount = 2, fixedColCount = 1;
        /// <summary>
        /// How many variables are checked as axes: 3 for mixture designs, 2 otherwise, and 0 if the
        /// control was built without a design.
        /// </summary>
        private int contCount;
        /// <summary>
        /// Coefficient matrix with one header per model term; each response's coefficients are read
        /// five columns apart.
        /// </summary>
        private IMatrix bCoeffs;
        private List<string> lstAllHdrs = new List<string>();
        private string[] effects;
        private List<string> lstHdrs = new List<string>();
        private bool allowSpace;
        /// <summary>
        /// Means matrix whose first column is handed to getRSMatrix for ordinary designs.
        /// </summary>
        private IMatrix means;

        /// <summary>
        /// Must be called before SetResponseSurface, because Generate draws into this plot.
        /// </summary>
        public void SetResponsePlot(CustomSurfacePlot surPlot)
        {
            this.plotSurface = surPlot;
        }

        /// <summary>
        /// Creates the grid and its shared styles, reads the grid number format from the matrix
        /// editor configuration, and fixes contCount from the design type.
        /// </summary>
        public ResponseSurfaceCtrl(IApplication ap, XPeriment.Design design)
        {
            this.app = ap;
            this.des = design;
            InitializeComponent();

            cStyle = this.flexGrid.Styles.Add("cellstyle");
            cHStyle = this.flexGrid.Styles.Add("cellHstyle");
            cHStyle.TextAlign = TextAlignEnum.CenterCenter;
            cBool = this.flexGrid.Styles.Add("cBool");
            cBool.DataType = typeof(bool);
            cBool.ImageAlign = ImageAlignEnum.CenterCenter;

            cBoolGray = this.flexGrid.Styles.Add("cBoolGray");
            cBoolGray.DataType = typeof(bool);
            cBoolGray.ImageAlign = ImageAlignEnum.CenterCenter;
            cBoolGray.BackColor = Color.Gray;

            dicConfig = app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");
            // If the key is absent, TryGetValue leaves gridFormat null.
            dicConfig.TryGetValue("DoubleFormat", out gridFormat);

            if (this.des != null)
            {
                desType = this.des.getTypeName();
                if (desType == "Mixture")
                {
                    contCount = 3;
                }
                else
                {
                    contCount = 2;
                }
            }
        }

        /// <summary>
        /// Gives the grid a white, flat-bordered look; it runs at the start of every
        /// SetResponseSurface call.
        /// </summary>
        private void SetDOEGridStyle()
        {
            this.flexGrid.BackColor = System.Drawing.Color.White;
            this.flexGrid.Styles.Fixed.BackColor = System.Drawing.Color.White;
            this.flexGrid.Styles.Normal.Border.Style = BorderStyleEnum.Flat;
            this.flexGrid.Styles.Normal.BackColor = System.Drawing.Color.White;
            this.flexGrid.Styles.EmptyArea.BackColor = System.Drawing.Color.White;
            this.flexGrid.Styles.EmptyArea.Border.Color = System.Drawing.Color.Gray;
            this.flexGrid.Styles.Frozen.BackColor = System.Drawing.Color.White;

            cStyle.Font = new Font("Arial", 9, FontStyle.Bold);
            cHStyle.Font = new Font("Arial", 9, FontStyle.Bold);

            this.flexGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.XpThemes;

        }

        /// <summary>
        /// Stores response names, ids, ranges and effects; it must be called before
        /// SetResponseSurface, which reads the names, ids and ranges.
        /// </summary>
        public void SetResponseValues(object[] rhdrs, object[] rhdrs1, Dictionary<int, string> dic, String[] eff)
        {
            this.effects = eff;
            this.resHdrs = rhdrs;
            this.resHdrs1 = rhdrs1;
            this.dicResponse = dic;
        }

        /// <summary>
        /// Rebuilds the whole grid from the design and then draws the first surface. With three
        /// control variables and two responses, the variables sit on rows 2 to 4, row 5 stays
        /// empty, the response header is on row 6, the responses are on rows 7 and 8, and the row
        /// count becomes 9.
        /// </summary>
        public void SetResponseSurface(IMatrix bcoeff, IMatrix meansMat)
        {
            this.bCoeffs = bcoeff;
            this.means = meansMat;
            SetDOEGridStyle();

            int contCtrl = 0;
            ArrayList desList = des.getVariables(XPeriment.VariableType.Control);
            desLength = desList.Count;
            this.flexGrid.Cols.Count = 4;
            this.flexGrid.Rows.Fixed = 2;
            this.flexGrid.Cols.Fixed = 1;
            this.flexGrid.AutoResize = true;
            this.flexGrid.AllowMerging = AllowMergingEnum.Free;
            this.flexGrid.Rows[0].AllowMerging = true;

            cCombo = new CellStyle[desLength];

            int rowResponseCount = resHdrs.Length;
            // The row lists are rebuilt on each call because every grid row is reassigned.
            lstDesIndices.Clear();
            lstResIndices.Clear();
            lstCatIndices.Clear();
            lstChkIndices.Clear();
            lstResHeaders.Clear();
            lstHeaders.Clear();
            dicCatPair.Clear();
            for (int i = 0; i < desLength; i++)
            {
                String id = ((XPeriment.Variable)desList[i]).getId();
                // Only single-character ids get a filled row and can take part as axes or fixed
                // values.
                if (id.Length == 1)
                {
                    this.lstHeaders.Add(id);
                    vBle = des.getVariable(id);
                    XPeriment.LevelType type = vBle.getLeveltype();
                    this.lstResHeaders.Add(vBle.getId());
                    this.flexGrid[i + fixedRowCount, 0] = vBle.getName() + " (" + vBle.getId() + ")";
                    ArrayList levs = vBle.getLevels();
                    // For a categorical variable, records the design's index for every level,
                    // looked up by name when names exist and by numeric value otherwise.
                    if (type == XPeriment.LevelType.Categorical)
                    {
                        String[] levels_name = vBle.getLevelNames();
                        List<int> lstLevs = new List<int>();
                        for (int j = 0; j < levs.Count; j++)
                        {
                            int level = 0;
                            if (levels_name != null)
                            {
                                level = vBle.getLevelIndex(levels_name[j]);
                            }
                            else
                            {
                                level = vBle.getLevelIndex(System.Convert.ToDouble(levs[j]));
                            }
                            lstLevs.Add(level);
                        }
                        // Level names then replace the stored level values, so the combo and
                        // dicCatPair show names.
                        if (levels_name != null)
                        {
                            for (int j = 0; j < levels_name.Length; j++)
                            {
                                levs[j] = levels_name[j];
                            }
                        }
                        lstCatValues.Add(lstLevs);
                        lstCatLevs.Add(levs);
                    }
                    lstDesIndices.Add(i + fixedRowCount);
                    // A discrete variable shows its range from its first two levels. The first
                    // contCount of them start checked with "All"; the rest start grayed with the
                    // midpoint, so levels 10 and 30 give 20.
                    if (type == XPeriment.LevelType.Discrete)
                    {
                        this.flexGrid[i + fixedRowCount, 1] = levs[0] + "-" + levs[1];
                        if (contCtrl < contCount)
                        {
                            this.flexGrid.SetCellStyle(i + fixedRowCount, fixedColCount + 1, cBool);
                            this.flexGrid[i + fixedRowCount, fixedColCount + 1] = true;
                            this.flexGrid[i + fixedRowCount, fixedColCount + 2] = "All";
                            lstChkIndices.Add(i + fixedRowCount);
                        }
                        else
                        {
                            this.flexGrid.SetCellStyle(i + fixedRowCount, fixedColCount + 1, cBoolGray);
                            double d = System.Convert.ToDouble(levs[0]) + System.Convert.ToDouble(levs[1]);
                            d /= 2;
                            this.flexGrid[i + fixedRowCount, fixedColCount + 2] = d;
                        }
                        lstAllChk.Add(i + fixedRowCount);
                        contCtrl++;
                    }
                    else
                    {
                        // Any other level type gets a combo. Column 1 lists the levels joined by
                        // semicolons, the combo list joins them with the pipe character C1FlexGrid
                        // uses as its separator, and the combo starts on the first level.
                        String ls = string.Empty, value = string.Empty;
                        for (int j = 0; j < levs.Count; j++)
                        {
                            if (j == 0)
                            {
                                ls = levs[j].ToString();
                                value = levs[j].ToString();
                            }
                            else
                            {
                                ls += ";" + levs[j];
                                value += "|" + levs[j];
                            }
                            // Levels with the same text share one entry.
                            dicCatPair[levs[j].ToString()] = levs[j];
                        }
                        lstCatIndices.Add(i + fixedRowCount);
                        this.flexGrid[i + fixedRowCount, fixedColCount] = ls;
                        cCombo[i] = this.flexGrid.Styles.Add("Combo" + i);
                        cCombo[i].DataType = typeof(String);
                        cCombo[i].ComboList = value;
                        cCombo[i].TextAlign = TextAlignEnum.CenterCenter;
                        this.flexGrid.SetCellStyle(i + fixedRowCount, fixedColCount + 2, cCombo[i]);
                        this.flexGrid[i + fixedRowCount, fixedColCount + 2] = levs[0];
                    }
                }
            }

            //Headers
            this.flexGrid[1, 0] = "Design variables";
            this.flexGrid[1, 1] = "Range";
            this.flexGrid[1, 2] = "Display";
            this.flexGrid[1, 3] = "Value to display";
            // One spacer row follows the variables, so the response header sits at desLength + 3.
            int rowResHeader = desLength + fixedRowCount +1;
            this.flexGrid[rowResHeader,0] = "Response Variables";
            this.flexGrid.SetCellStyle(rowResHeader, 0, cHStyle);
            int rowResStart = rowResHeader + 1;

            for (int i = 0; i < rowResponseCount; i++)
            {
                this.flexGrid[rowResStart + i, 0] = resHdrs[i] + " (" + resHdrs1[i] + ")";
                string range = string.Empty;
                // A missing key leaves range null, so every response index needs an entry.
                this.dicResponse.TryGetValue(i,out range);
                string[] range1 = range.Split(';');
                this.flexGrid[rowResStart+ i , 1] = "Min " + string.Format("{0:F3}", Convert.ToDouble(range1[0])) + " Max " + string.Format("{0:F3}", Convert.ToDouble(range1[1])); ;
                this.flexGrid.SetCellStyle(rowResStart + i, 2, cBool);
                // Only the first response starts out displayed.
                if (i == 0)
                {
                    this.flexGrid[rowResStart + i, 2] = true;
                    this.flexGrid[rowResStart + i, 3] = "Displayed";
                }
                else
                {
                    this.flexGrid[rowResStart + i, 2] = false;
                    this.flexGrid[rowResStart + i, 3] = "Not displayed";
                }
                lstResIndices.Add(rowResStart + i);
            }

            // Each column is centered and 150 wide. The overlapping writes put the same title in
            // row 0, columns 0 to 3, and clearing column 0 afterwards leaves the free merge
            // spanning columns 1 to 3.
            for (int i = 0; i < this.flexGrid.Cols.Count; i++)
            {
                this.flexGrid.Cols[i].TextAlign = TextAlignEnum.CenterCenter;
                this.flexGrid.SetCellStyle(1, i, cHStyle);
                this.flexGrid.Cols[i].Width = 150;
                if (i > 0)
                {
                    this.flexGrid[0, i - 1] = this.flexGrid[0, i] = "Response surface parameters";
                    this.flexGrid.SetCellStyle(0, i, cHStyle);
                }
            }
            this.flexGrid[0, 0] = null;
            // Trims the row count to exactly the rows used: the header rows, variables, spacer,
            // response header and responses.
            this.flexGrid.Rows.Count = desLength + rowResponseCount + fixedRowCount + 2;

            Generate();
        }

        public event PointsSelectedHandler PointsSelected;

        /// <summary>
        /// Returns a picture of the parameter grid rather than of the plot.
        /// </summary>
        public Image GetImage(System.Drawing.Imaging.ImageFormat frmt)
        {
            return this.flexGrid.CreateImage();
        }

        public void SetMetadata(Dictionary<String, String> metaData)
        {
        }

        public void SetMetadata(String key, String value)
        {
        }

        public Dictionary<String, String> GetAllMetadata()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public String GetMetadata(String key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool SetMatrix(IMatrix mat)
        {
            return true;
        }

        public bool SetMatrix(IMatrix mat, Dictionary<string, string> metadata)
        {
            return true;
        }

        public bool ShowViewerDialog(SelectionType viewerSelType)
        {
            return false;
        }
        public bool SetMatrixRange(MatrixRange range)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IMatrix GetMatrix()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public MatrixRange GetMatrixRange()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Refresh(Dictionary<string, string> type)
        {

        }

        public string GetName()
        {
            return "Response surface plot";
        }

        public List<int>[] GetSelection()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetSelection(List<int>[] list)
        {
        }

        public SelectionType GetSelectionType()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Undo()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Redo()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetReadonly(bool isReadOnly)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public String GetXML()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void UpdateMatrix()
        {
        }

        /// <summary>
        /// Decides which cells may be edited. A design-variable cell is locked while it shows
        /// "All", a response row is open except for its status text in column 3, and header and
        /// spacer rows are always locked.
        /// </summary>
        private void flexGrid_StartEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            if (lstDesIndices.Contains(e.Row))
            {
                object level = this.flexGrid[e.Row, e.Col];
                // This compares object references; it matches because the cells are given the same
                // string literal.
                if (level == "All")
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if (lstResIndices.Contains(e.Row))
            {
                e.Cancel = false;
                if (e.Col == 3)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Filters keystrokes while editing. Digits, the culture's decimal and group separators,
        /// its negative sign and backspace pass, spaces pass only when allowSpace is set, and every
        /// other key is swallowed by setting Handled.
        /// </summary>
        private void flexGrid_KeyPressEdit(object sender, C1.Win.C1FlexGrid.KeyPressEditEventArgs e)
        {
            NumberFormatInfo nf = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            String d = nf.NumberDecimalSeparator;
            String group = nf.NumberGroupSeparator;
            String neg = nf.NegativeSign;

            String thousand = e.KeyChar.ToString();

            if (char.IsDigit(e.KeyChar))
            {
                return;
            }
            else if (!thousand.Equals(d.ToString()) && !thousand.Equals(group.ToString()))
            {
                if (thousand.Equals(neg.ToString()))
                {
                    return;
                }
                else if (e.KeyChar == (char)Keys.Back)
                {
                    return;
                }
                else if (this.allowSpace && e.KeyChar == ' ')
                {
                    return;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Applies the rules behind a finished edit. The Display column acts as a single choice
        /// among responses and as a limited set of axis check boxes among discrete variables, and a
        /// typed fixed value is checked against the variable's range.
        /// </summary>
        private void flexGrid_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            //Check Response
            if (e.Col == 2)
            {
                if (lstResIndices.Contains(e.Row))
                {
                    // Clearing every response first and then setting the edited one keeps exactly
                    // one response displayed.
                    for (int i = 0; i < lstResIndices.Count; i++)
                    {
                        this.flexGrid[lstResIndices[i], e.Col] = false;
                        this.flexGrid[lstResIndices[i], e.Col + 1] = "Not displayed";
                    }
                    this.flexGrid[e.Row, e.Col] = true;
                    this.flexGrid[e.Row, e.Col + 1] = "Displayed";
                    resIndexCheked = lstResIndices.IndexOf(e.Row);
                }
                //Check controlables
                if (lstDesIndices.Contains(e.Row))
                {
                    // When contCount axes are already checked, any further check is reverted.
                    if (lstChkIndices.Count == contCount && !lstChkIndices.Contains(e.Row))
                    {
                        this.flexGrid[e.Row, e.Col] = false;
                        e.Cancel = true;
                    }
                    else if (lstChkIndices.Contains(e.Row))
                    {
                        // Unchecking frees a slot. Every unchecked discrete row is re-enabled, and
                        // a row still showing "All" gets its range midpoint, so "10-30" gives 20.
                        lstChkIndices.RemoveAt(lstChkIndices.IndexOf(e.Row));
                        for (int i = 0; i < lstAllChk.Count; i++)
                        {
                            if (!lstChkIndices.Contains(lstAllChk[i]))
                            {
                                this.flexGrid[lstAllChk[i], e.Col] = false;
                                if (this.flexGrid[lstAllChk[i], e.Col + 1].ToString() == "All")
                                {
                                    string[] r = this.flexGrid[lstAllChk[i], e.Col - 1].ToString().Trim().Split('-');
                                    double l = double.NaN;
                                    // A negative lower bound splits into three parts, so "-5-5"
                                    // gives "", "5" and "5". The first bound is then negated from
                                    // the second part: (-5 + 5) / 2 = 0.
                                    if (r.Length <= 2)
                                    {
                                        l = Convert.ToDouble(r[0]) + Convert.ToDouble(r[1]);
                                    }
                                    else
                                    {
                                        l = -Convert.ToDouble(r[1]) + Convert.ToDouble(r[2]);
                                    }
                                    l /= 2;
                                    this.flexGrid[lstAllChk[i], e.Col + 1] = l;
                                }
                                this.flexGrid.SetCellStyle(lstAllChk[i], e.Col, cBool);
                            }
                        }
                    }
                    else
                    {
                        // Checking a row shows "All". Once the count reaches contCount, the
                        // remaining discrete rows are unchecked, any "All" in them is blanked, and
                        // they are grayed out.
                        lstChkIndices.Add(e.Row);
                        this.flexGrid[e.Row, e.Col] = true;
                        this.flexGrid[e.Row, e.Col + 1] = "All";
                        this.flexGrid.SetCellStyle(e.Row, e.Col, cBool);
                        if (lstChkIndices.Count == contCount)
                        {
                            for (int i = 0; i < lstAllChk.Count; i++)
                            {
                                if (!lstChkIndices.Contains(lstAllChk[i]))
                                {
                                    this.flexGrid[lstAllChk[i], e.Col] = false;
                                    if (this.flexGrid[lstAllChk[i], e.Col + 1].ToString() == "All")
                                    {
                                        this.flexGrid[lstAllChk[i], e.Col + 1] = string.Empty;
                                    }
                                    this.flexGrid.SetCellStyle(lstAllChk[i], e.Col, cBoolGray);
                                }
                            }
                        }
                    }
                }
            }
            // A fixed value outside the range in column 1 is cleared and disables Generate, while
            // one inside re-enables it; with range "10-30", 35 is cleared. Text that fails to
            // convert is ignored and leaves the button as it was.
            if (e.Col == 3 && lstAllChk.Contains(e.Row))
            {
                if (this.flexGrid[e.Row, e.Col].ToString() != string.Empty && this.flexGrid[e.Row, e.Col].ToString() != "")
                {
                    String s = this.flexGrid[e.Row, 1].ToString();
                    string[] sa = s.Split('-');
                    try
                    {
                        double d = Convert.ToDouble(this.flexGrid[e.Row, e.Col]);
                        double min = Convert.ToDouble(sa[0].Trim());
                        double max = Convert.ToDouble(sa[1].Trim());
                        if (!(d >= min && d <= max))
                        {
                            this.flexGrid[e.Row, e.Col] = string.Empty;
                            btnGenerate.Enabled = false;
                        }
                        else
                        {
                            btnGenerate.Enabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the surface with the current grid choices.
        /// </summary>
        private void btnGenerate_Click(object sender, EventArgs e)
        {
            Generate();
        }

        /// <summary>
        /// Clears lstHdrs, then fills it with the single-character row headers of the coefficient
        /// matrix from position 1 onward.
        /// </summary>
        private List<string> GetHeaders()
        {
            this.lstHdrs.Clear();
            int number = System.Convert.ToInt32(this.bCoeffs.GetSize(0));
            for (int i = 0; i < number - 1; i++)
            {
                String coeff = Convert.ToString(bCoeffs.GetHeader(0, 0, i + 1));
                if (coeff.Length == 1)
                {
                    this.lstHdrs.Add(coeff);
                }
            }
            return lstHdrs;
        }

        /// <summary>
        /// Collects the ids of the first getMainEffects().Length design variables into lstAllHdrs
        /// and returns that same list object, so callers share it.
        /// </summary>
        private List<string> GetAllHeaders()
        {
            this.lstAllHdrs.Clear();
            for (int i = 0; i < this.des.getMainEffects().Length; i++)
            {
                this.lstAllHdrs.Add(this.des.getVariable(i).getId());
            }
            return this.lstAllHdrs;
        }

        /// <summary>
        /// Searches lstHdrs for an exact match of the id.
        /// </summary>
        private Boolean isVarContains(String var)
        {
            Boolean response = false;
            for (int i = 0; i < lstHdrs.Count; i++)
            {
                if (lstHdrs[i] == var)
                {
                    response = true;
                }
            }
            return response;
        }
        /// <summary>
        /// Builds the inputs for the design's surface routine from the grid and sends the result to
        /// the plot. It does nothing unless exactly contCount axes are checked and at least one
        /// response row exists.
        /// </summary>
        private void Generate()
        {
            String var = string.Empty;
            int offset = fixedRowCount;
            if (lstChkIndices.Count == contCount && lstResIndices.Count >= 1)
            {
                // Subtracting the fixed row count turns a grid row into a position in lstHeaders.
                String var1 = lstHeaders[lstChkIndices[0] - offset];
                String var2 = lstHeaders[lstChkIndices[1] - offset];
                double[] values = new double[des.getMainEffects().Length];
                this.lstHdrs = GetHeaders();
                List<string> lstHdrDes = GetAllHeaders();
                // lstHdrs is replaced by the design-id list, so isVarContains below checks against
                // the design's own ids.
                lstHdrs = lstHdrDes;
                int k = 0;
                // Each main effect gets a value: NaN for an axis, the design index of the chosen
                // level for a combo, the typed number for a fixed value, or NaN when that cell is
                // blank. The axis test comes first because axis rows hold "All", which does not
                // convert to a number.
                for (int i = 0; i < des.getMainEffects().Length; i++)
                {
                    if (isVarContains(lstHdrDes[i]))
                    {
                        if (lstChkIndices.Contains(lstDesIndices[k]))
                        {
                            values[i] = Double.NaN;
                        }
                        else if (lstCatIndices.Contains(lstDesIndices[k]))
                        {
                            // The combo text is mapped back to its level object and located in
                            // lstCatLevs; a level found at position 1 yields lstCatValues[j][1].
                            int j = lstCatIndices.IndexOf(lstDesIndices[k]);
                            object oLev = this.flexGrid[lstCatIndices[j], 3];
                            this.dicCatPair.TryGetValue(oLev.ToString(), out oLev);
                            int lev = lstCatLevs[j].IndexOf(oLev);
                            values[i] = lstCatValues[j][lev];
                        }
                        else if (this.flexGrid[lstDesIndices[k], 3].ToString() != "" &&
                            this.flexGrid[lstDesIndices[k], 3].ToString() != string.Empty && this.flexGrid[lstDesIndices[k], 3] != null)
                        {
                            values[i] = Convert.ToDouble(this.flexGrid[lstDesIndices[k], 3]);
                        }
                        else
                        {
                            values[i] = double.NaN;
                        }
                        k++;
                    }
                    else
                    {
                        values[i] = 0;
                    }
                }
                // Ordinary designs take model term names from headers 1 onward but coefficients
                // from every row, so 6 rows give 5 names in lModels and 6 values in rcoeff1.
                // Mixture designs use all rows for both.
                int number = Convert.ToInt32(this.bCoeffs.GetSize(0));
                int offset1 = 0;
                if (desType != "Mixture")
                {
                    number = number - 1;
                    offset1 = 1;
                }
                string[] lModels = new string[number];
                for (int i = 0; i < lModels.Length; i++)
                {
                    lModels[i] = XPeriment.Analyzis.Anova.getEffectFromFactor(System.Convert.ToString(bCoeffs.GetHeader(0, 0, i + offset1)));
                }
                if (desType != "Mixture")
                {
                    number = number + 1;
                }
                double[] rcoeff1 = new double[number];
                // Coefficients for a response are read from the first of its five columns, so the
                // third response reads column 10.
                int index = resIndexCheked * 5;
                for (int i = 0; i < number; i++)
                {
                    rcoeff1[i] = System.Convert.ToDouble(bCoeffs.GetElement(i, index));
                }
                double[,] z = null;
                if (desType == "Mixture")
                {
                    // Sorting puts the checked ids in grid order before they are concatenated for
                    // the mixture routine.
                    this.lstChkIndices.Sort();
                    for (int i = 0; i < lstChkIndices.Count; i++)
                    {
                        var += lstHeaders[lstChkIndices[i] - offset];
                    }
                    z = des.getMixtureSurfaceGrid(XPeriment.DisplayMode.Contour,50,1,var,values,rcoeff1,lModels);
                }
                else
                {
                    // Ordinary designs also pass the first column of the means matrix, along with
                    // the term names run a second time through getEffectFromFactor.
                    int rowCount = System.Convert.ToInt32(means.GetSize(0));
                    double[] aData = new double[rowCount];
                    for (int i = 0; i < rowCount; i++)
                    {
                        aData[i] = System.Convert.ToDouble(means.GetElement(i, 0, 0));
                    }
                    string[] effs = new string[lModels.Length];
                    for(int i=0;i<effs.Length;i++)
                    {
                        effs[i] = XPeriment.Analyzis.Anova.getEffectFromFactor(lModels[i]);
                    }
                    z = des.getRSMatrix(XPeriment.DisplayMode.Response, this.size, var1, var2, values, rcoeff1,aData, effs);
                }
                if (z != null)
                {
                    // The surface's own minimum and maximum replace the displayed response's Range
                    // text.
                    double max = double.MinValue, min = double.MaxValue;
                    for (int i = 0; i < z.GetLength(0); i++)
                    {
                        for (int j = 0; j < z.GetLength(1); j++)
                        {
                            min = Math.Min(min, z[i, j]);
                            max = Math.Max(max, z[i, j]);
                        }
                    }
                    this.flexGrid[lstResIndices[resIndexCheked], 1] = "Min " + string.Format("{0:F3}", min) + " Max " + string.Format("{0:F3}", max);
                    IMatrix m = null;
                    if (desType == "Mixture")
                    {
                        m = GetMixtureResponseMatrix(z);
                    }
                    else
                    {
                        m = GetResponseMatrix(z);
                    }
                    // Interaction stays off while the matrix and labels are replaced; ordinary
                    // designs turn it back on at the end.
                    this.plotSurface.SetInteractionEnabled(false);
                    this.plotSurface.SetMatrix(m);
                    this.plotSurface.SetResponseType();
                    // Axis labels use the full grid label, name with id, rather than the bare id.
                    var1 = this.flexGrid[lstChkIndices[0], 0].ToString();
                    var2 = this.flexGrid[lstChkIndices[1], 0].ToString();
                    String var3 = string.Empty;
                    if (desType == "Mixture")
                    {
                        var3 = this.flexGrid[lstChkIndices[2], 0].ToString();
                    }
                    this.plotSurface.SetXAxisText(var1);
                    this.plotSurface.SetYAxisText(var2);
                    this.plotSurface.SetPlotTitle("Response surface for " + this.flexGrid[lstResIndices[resIndexCheked], 0]);
                    if (desType == "Mixture")
                    {
                        // For a mixture, the plot receives the checked ids concatenated, their
                        // labels joined by "*", and the three axis labels.
                        string name = string.Empty;
                        var = string.Empty;
                        for (int i = 0; i < lstChkIndices.Count; i++)
                        {
                            var += des.getVariable(lstChkIndices[i]-fixedRowCount).getId();
                            if(name == string.Empty){
                                name = this.flexGrid[lstChkIndices[i], 0].ToString();
                            }else{
                                name = name + "*" + this.flexGrid[lstChkIndices[i], 0].ToString();
                            }

                        }
                        this.plotSurface.SetBoxed(false);
                        this.plotSurface.SetDesign(des);
                        string[] arr = new string[3] { var1,var2,var3};
                        this.plotSurface.SetVariableName(name, var, arr);
                        this.plotSurface.SetPlotMixtureType(true);
                        this.plotSurface.SetInteractionEnabled(false);
                    }
                    else
                    {
                        this.plotSurface.SetPlotDOEResponse(true);
                        // Ordinary designs pass the first two levels of each axis variable, which
                        // must be stored as doubles for the casts to succeed.
                        ArrayList levs1 = des.getVariable(lstChkIndices[0] - fixedRowCount).getLevels();
                        ArrayList levs2 = des.getVariable(lstChkIndices[1] - fixedRowCount).getLevels();
                        String var4 = Convert.ToString(this.flexGrid[lstResIndices[0], 0]);
                        string[] arr = new string[3] { var1, var2, var4 };
                        this.plotSurface.SetDOEResponseValues((Double)levs1[0], (Double)levs1[1], (Double)levs2[0], (Double)levs2[1], arr);
                        this.plotSurface.SetBoxed(true);
                        this.plotSurface.SetPlotMixtureType(false);
                        this.plotSurface.SetInteractionEnabled(true);
                        this.plotSurface.ResetAutoScale();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the surface into a Float matrix named "Response" with the same shape and one
        /// header on each dimension.
        /// </summary>
        private IMatrix GetResponseMatrix(double[,] resResult)
        {
            int numRow = resResult.GetUpperBound(0) + 1;
            int numCol = resResult.GetUpperBound(1) + 1;
            String name = "Response";
            DataType dType = DataType.Float;
            IMatrix matrix = new ELROTIA.Interfaces.Matrix(name, dType, new long[2] { numRow, numCol });
            matrix.SetHeaderCount(0, 1);
            matrix.SetHeaderCount(1, 1);
            for (int row = 0; row < numRow; ++row)
            {
                for (int col = 0; col < numCol; ++col)
                {
                    matrix.SetElement(resResult[row, col], row, col);
                }
            }
            return matrix;
        }

        /// <summary>
        /// Works like GetResponseMatrix but transposed: a 50 by 40 grid becomes a 40 by 50 matrix,
        /// with element [r, c] placed at (c, r).
        /// </summary>
        private IMatrix GetMixtureResponseMatrix(double[,] resResult)
        {
            int numRow = resResult.GetUpperBound(0) + 1;
            int numCol = resResult.GetUpperBound(1) + 1;
            String name = "Response";
            DataType dType = DataType.Float;
            IMatrix matrix = new ELROTIA.Interfaces.Matrix(name, dType, new long[2] { numCol, numRow });
            matrix.SetHeaderCount(0, 1);
            matrix.SetHeaderCount(1, 1);
            for (int row = 0; row < numRow; ++row)
            {
                for (int col = 0; col < numCol; ++col)
                {
                    matrix.SetElement(resResult[row, col], col, row);
                }
            }
            return matrix;
        }

        public void SetSelectionType(SelectionType selType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int SetData(object[][] data)
        {
            return 0;
        }

        public object[][] GetData()
        {
            return null;
        }
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the grid and the Generate button, and wires the grid's KeyPressEdit, StartEdit
        /// and AfterEdit handlers and the button's click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.flexGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.btnGenerate = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.flexGrid)).BeginInit();
            this.SuspendLayout();
            //
            // flexGrid
            //
            this.flexGrid.AllowDragging = AllowDraggingEnum.None;
            this.flexGrid.AllowSorting = AllowSortingEnum.None;
            this.flexGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.flexGrid.ColumnInfo = "10,1,0,0,0,85,Columns:1{AllowSorting:False;AllowEditing:False;}\t";
            this.flexGrid.Location = new System.Drawing.Point(3, 3);
            this.flexGrid.Name = "flexGrid";
            this.flexGrid.Rows.DefaultSize = 17;
            this.flexGrid.Size = new System.Drawing.Size(465, 217);
            this.flexGrid.TabIndex = 0;
            this.flexGrid.KeyPressEdit += new C1.Win.C1FlexGrid.KeyPressEditEventHandler(flexGrid_KeyPressEdit);
            this.flexGrid.StartEdit += new C1.Win.C1FlexGrid.RowColEventHandler(flexGrid_StartEdit);
            this.flexGrid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(flexGrid_AfterEdit);
            // 
            // btnGenerate
            // 
            this.btnGenerate.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnGenerate.BackColor = System.Drawing.Color.LightGray;
            this.btnGenerate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGenerate.Location = new System.Drawing.Point(189, 221);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new System.Drawing.Size(105, 23);
            this.btnGenerate.TabIndex = 1;
            this.btnGenerate.Text = "Generate surface";
            this.btnGenerate.UseVisualStyleBackColor = false;
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // ResponseSurfaceCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.btnGenerate);
            this.Controls.Add(this.flexGrid);
            this.Name = "ResponseSurfaceCtrl";
            this.Size = new System.Drawing.Size(468, 244);
            ((System.ComponentModel.ISupportInitialize)(this.flexGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Explicit interface member that forwards to Control.Focus and returns whether focus was
        /// taken.
        /// </summary>
        bool IMatrixViewer.Focus()
        {
            return this.Focus();
        }
    }
}
