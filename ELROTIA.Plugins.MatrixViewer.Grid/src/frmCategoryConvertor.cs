/*
 * Windows Forms dialog that turns the selected columns of a GridEditor into category columns, in
 * one of two ways: each distinct value becomes a level, or numeric values are sorted into named
 * ranges. On load it builds one InternalDataStorage per selected column. Each one scans its column
 * once for per-row floats, min, max and distinct count, and starts with a single range covering
 * the whole column. The range grid shows the ranges of the variable picked in the combo box, and
 * the level spinner and method radio buttons rebuild those ranges. In manual mode the user edits
 * names and bounds, which ValidateEdit checks against the neighbouring rows before storing them.
 * OK converts every column and collects each column's undo record into one BatchUndo, so a single
 * undo reverts the whole conversion.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// A class used for user to convert a numeric variable to a category variables.
    /// The user may only select some variable to do the conversion. 
    /// </summary>
    class frmCategoryConvertor : Form
    {
        #region instance fields
        /// <summary>
        /// Win32 values that WndProc compares against window messages and hit-test codes, or passes
        /// to EnableMenuItem.
        /// </summary>
        private const int HTCAPTION = 0x2;
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;

        private const int SC_MOVE = 0xF010;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_INITMENUPOPUP = 0x0117;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        private const int HTHELP = 21;
        
        /// <summary>
        /// Editor whose selected columns are converted; it also receives the undo batch and opens
        /// the help topic.
        /// </summary>
        private GridEditor grid;
        /// <summary>
        /// Range editor created in code, with columns No., Name, From and To; after a fill, row 0
        /// is the header and each further row is one range.
        /// </summary>
        private C1FlexGrid levelGrid;
        /// <summary>
        /// Upper bound for the level spinner, set once in the constructor.
        /// </summary>
        private readonly int levelCount;
        /// <summary>
        /// True while the form is stretched to the screen working area by a caption double-click.
        /// </summary>
        private bool isMaximized = false;
        /// <summary>
        /// Bounds saved before stretching, restored on the next double-click.
        /// </summary>
        private Rectangle restoreRect = Rectangle.Empty;
        #endregion

        #region consturctor

        /// <summary>
        /// Only builds the designer controls; the public constructor chains here so those controls
        /// exist before it configures them.
        /// </summary>
        private frmCategoryConvertor()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Sets up the range grid and derives levelCount from the editor's current row count.
        /// </summary>
        public frmCategoryConvertor(GridEditor grid):this()
        {
            this.grid = grid;
            levelGrid = new C1FlexGrid();
            levelGrid.Styles.EmptyArea.BackColor = SystemColors.Window;
            
            levelGrid.AllowEditing = false;
            levelGrid.SelectionMode = SelectionModeEnum.ByCell;
            levelGrid.AllowAddNew = false;
            levelGrid.AllowDelete = false;
            levelGrid.AllowDragging = AllowDraggingEnum.None;
           
            levelGrid.Cols.Count = 4;
            // From and To are typed float so edited cells hold floats; ValidateEdit rejects any
            // edit whose cell value is not a float.
            levelGrid.Cols[2].DataType = typeof(float);
            levelGrid.Cols[3].DataType = typeof(float);
            levelGrid.Cols.Fixed = 0;
            
            // Empty until a numeric variable is selected in range mode.
            levelGrid.Rows.Count = 0;
            levelGrid.ValidateEdit += new ValidateEditEventHandler(levelGrid_ValidateEdit);
           
            pnlGrid.Controls.Add(levelGrid);

            levelGrid.Dock = DockStyle.Fill;
                      
            // Binds Enabled to rbtnRange.Checked, so the variable picker can only be used in range
            // mode.
            label6.DataBindings.Add("Enabled", rbtnRange, "Checked");
            cmbVariableList.DataBindings.Add("Enabled",rbtnRange ,"Checked");

            // Takes the larger of the two values; for example, with CategoryMaxNumber 10 and 25
            // data rows, levelCount becomes 25.
            if (grid.CategoryMaxNumber > grid.Rows.Count - grid.Rows.Fixed)
            {
                levelCount = grid.CategoryMaxNumber;
            }
            else
            {
                levelCount = grid.Rows.Count - grid.Rows.Fixed;
            }
        }

        /// <summary>
        /// Runs before an edit in the range grid is committed. If the edit is accepted, the new
        /// name or bound goes straight into the matching CategoryRange of the selected variable. If
        /// it is rejected, e.Cancel is set and a message shows the allowed bounds.
        /// </summary>
        private void levelGrid_ValidateEdit(object sender, ValidateEditEventArgs e)
        {
            int rowindex = e.Row;
            int colindex = e.Col;
            // The bounds start as NaN. With exactly one range row (header plus one), they are
            // preloaded from that row's From and To so a rejection message has numbers to show.
            float higher = float.NaN;
            float lower = float.NaN;
            if (levelGrid.Rows.Count == 2)
            {
                higher = (float)Convert.ToDouble(levelGrid[1, 2]);
                lower = (float)Convert.ToDouble(levelGrid[1, 3]);
            }

            InternalDataStorage ids = cmbVariableList.SelectedItem as InternalDataStorage;
            if (ids != null)
            {
                List<CategoryRange> ctrgLst = ids.CategoryList;
                // Grid row r maps to CategoryList[r - 1] because row 0 is the header. This depends
                // on the list and the grid holding the same ranges, which
                // FillGridWithExistingCategory and SaveTheChange keep in step.
                CategoryRange ctrg = ctrgLst[rowindex - 1];

                if (colindex == 1)
                {
                    string newName = levelGrid[rowindex, colindex] == null ? string.Empty : levelGrid[rowindex, colindex].ToString();
                    // During validation the cell still holds the old value, so the editor text is
                    // taken as the new one.
                    if (levelGrid.Editor != null)
                    {
                        newName = levelGrid.Editor.Text;
                    }
                    // A name that is empty or only whitespace is refused.
                    if (newName.Trim().CompareTo(string.Empty) == 0)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        ctrg.name = newName;
                    }
                }
                else if (colindex == 2)
                {
                    object objnew = levelGrid[rowindex, colindex];
                    if (objnew.GetType() != typeof(float))
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        higher = (float)Convert.ToDouble(levelGrid[rowindex, colindex]);
                        lower = (float)Convert.ToDouble(levelGrid[rowindex, colindex + 1]);
                        if (levelGrid.Editor != null)
                        {
                            objnew = levelGrid.Editor.Text;
                        }
                        if (String.CompareOrdinal(levelGrid.Editor.Text, string.Empty) == 0 || String.CompareOrdinal(levelGrid.Editor.Text, ".") == 0 || String.CompareOrdinal(levelGrid.Editor.Text, "-") == 0)
                        {
                            e.Cancel = true;
                        }
                        else
                        {

                            float newValue = (float)Convert.ToDouble(objnew);
                            // For rows after the first, From must be at least the previous row's
                            // To and below this row's own To. Example: previous To 5 and own To 10
                            // accept 5 <= v < 10, so neighbouring ranges may touch but never
                            // overlap.
                            if (rowindex > 1)
                            {
                                higher = (float)Convert.ToDouble(levelGrid[rowindex - 1, colindex + 1]);
                                lower = (float)Convert.ToDouble(levelGrid[rowindex, colindex + 1]);
                                if (newValue >= higher && newValue < lower)
                                {
                                    ctrg.min = newValue;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            }
                            else //rowindex =1;

                            {
                                // The first row has no previous range, so the variable's minimum
                                // is the lower limit.
                                higher = ids.Min;
                                lower = (float)Convert.ToDouble(levelGrid[rowindex, colindex + 1]);
                                if (newValue >= higher && newValue < lower)
                                {
                                    ctrg.min = newValue;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }

                            }
                        }
                    }
                }
                else if (colindex == 3)
                {
                    object objnew = levelGrid[rowindex, colindex];
                    if (objnew.GetType() != typeof(float))
                    {
                        e.Cancel = true;
                    }
                    else
                    {



                        higher = (float)Convert.ToDouble(levelGrid[rowindex, colindex - 1]);
                        lower = (float)Convert.ToDouble(levelGrid[rowindex, colindex]);
                        if (levelGrid.Editor != null)
                        {
                            objnew = levelGrid.Editor.Text;
                        }
                        if (String.CompareOrdinal(levelGrid.Editor.Text, string.Empty) == 0 || String.CompareOrdinal(levelGrid.Editor.Text, ".") == 0 || String.CompareOrdinal(levelGrid.Editor.Text, "-") == 0)
                        {
                            e.Cancel = true;
                        }
                        else
                        {

                            float newValue = (float)Convert.ToDouble(objnew);
                            // For rows before the last, To must be above this row's From and at
                            // most the next row's From. Example: own From 5 and next From 10
                            // accept 5 < v <= 10.
                            if (rowindex < levelGrid.Rows.Count - 1)
                            {
                                higher = (float)Convert.ToDouble(levelGrid[rowindex, colindex - 1]);
                                lower = (float)Convert.ToDouble(levelGrid[rowindex + 1, colindex - 1]);
                                if (newValue > higher && newValue <= lower)
                                {
                                    ctrg.max = newValue;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            }
                            else //rowindex = Rows.Count -1;

                            {
                                higher = (float)Convert.ToDouble(levelGrid[rowindex, colindex - 1]);
                                // The last row has no following range, so the variable's maximum
                                // is the upper limit.
                                lower = ids.Max;
                                if (newValue > higher && newValue <= lower)
                                {
                                    ctrg.max = newValue;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }

                            }



                        }
                    }

                }
            }
            // The bounds quoted in the message are the last pair compared: first the value in
            // higher, then the value in lower.
            if(e.Cancel)
            {
                if (colindex == 1)
                {
                    MessageBox.Show("Level name can not be empty", "The Unscrambler X", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(string.Format("Please enter a number between {0} and {1}", higher, lower), "The Unscrambler X", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                }
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// Individual-value conversion of every selected column. Each column's undo record goes
        /// into one BatchUndo that is registered once at the end.
        /// </summary>
        private void SetCategoryToGridBasedOnIndividual()
        {
            BatchUndo bUndos = new BatchUndo();
            for (int j = 0; j < grid.SelectedColumnList.Count; j++)
            {

                IUndoRedo iur = SetColumnasCategory(grid.SelectedColumnList[j]);
                bUndos.AddUndoRedo(iur);
                
             }
            grid.AddUndo(bUndos);
        }
       
        /// <summary>
        /// Collects the distinct non-empty labels of one column in first-seen order and turns them
        /// into categories through Matrix.ConvertToCategoryBasedOnIndividual. It then assigns them
        /// to the column and passes null data to SetCategoryColumnData, returning the undo record
        /// that call gives back.
        /// </summary>
        private IUndoRedo SetColumnasCategory(int columnindex)
        {

            List<string> categoryList = new List<string>();
            List<Category> typedCategory = new List<Category>();
            bool isOriginalCategory = false;
            List<Category> orgCategory = null;
            // A string column whose ComboList contains "|" is treated as already categorical, so
            // its existing categories are read and reused.
            if(grid.Cols[columnindex].DataType == typeof(string) && grid.Cols[columnindex].ComboList.Contains("|"))
            {
                isOriginalCategory = true;
                orgCategory = grid.getCategory(columnindex);
            }
            for (int i = grid.Rows.Fixed; i < grid.Rows.Count; i++)
            {
                String txtValue = grid[i, columnindex] == null ? string.Empty : grid[i, columnindex].ToString();
                if (isOriginalCategory)
                {
                    // In level mode the cells hold numeric codes. Each code is parsed and matched
                    // to a category by Value, and that category's label is kept.
                    if (grid.IsLevelMode)
                    {
                        // An empty cell becomes NaN. Because float.CompareTo treats NaN as equal
                        // to NaN, it could match a NaN-valued category, and only the empty-text
                        // check below keeps it out of the list.
                        float num = txtValue == string.Empty ? float.NaN : (float)Convert.ToDouble(txtValue);
                        for (int j = 0; j < orgCategory.Count; j++)
                        {
                            if (num.CompareTo(orgCategory[j].Value) == 0)
                            {
                                if (!categoryList.Contains(orgCategory[j].Label) && txtValue != string.Empty)
                                {
                                    categoryList.Add(orgCategory[j].Label);
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Outside level mode the cells hold the labels themselves, so they are
                        // matched by text.
                        for (int j = 0; j < orgCategory.Count; j++)
                        {
                            if (txtValue.CompareTo(orgCategory[j].Label) == 0)
                            {
                                if (!categoryList.Contains(orgCategory[j].Label) && txtValue != string.Empty)
                                {
                                    categoryList.Add(orgCategory[j].Label);
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A plain column takes each distinct non-empty text as it appears; for example
                    // "b", "a", "b", "" gives the levels "b" and "a".
                    if (!categoryList.Contains(txtValue) && txtValue != string.Empty)
                    {
                        categoryList.Add(txtValue);
                    }
                }
            }
            typedCategory = Matrix.ConvertToCategoryBasedOnIndividual(categoryList);
            grid.SetCategory(columnindex, typedCategory);
            IUndoRedo iur =  grid.SetCategoryColumnData(columnindex, null, false);
            return iur;
        }

        /// <summary>
        /// Range conversion of every variable in the combo box. Numeric columns get the range names
        /// as levels and each value is replaced by its range name. A column whose data failed to
        /// parse falls back to individual-value conversion. All undo records go into one batch.
        /// </summary>
        private void SetCategoryBasedOnRange()
        {
            BatchUndo bUndos = new BatchUndo();
            for (int i = 0; i < cmbVariableList.Items.Count; i++)
            {
                InternalDataStorage ids = cmbVariableList.Items[i] as InternalDataStorage;
                if (ids.Data != null)
                {


                    List<CategoryRange> ctLst = ids.CategoryList;
                    List<String> ctstringLst = new List<string>();
                    // One entry per data row; a row whose value is NaN or lies in no range stays
                    // null.
                    String[] newData = new string[grid.Rows.Count - grid.Rows.Fixed];
                    for (int j = grid.Rows.Fixed; j < grid.Rows.Count; j++)
                    {

                        // ColumnIndex excludes fixed columns, so Cols.Fixed is added back to
                        // address the editor's column.
                        float data = grid[j, ids.ColumnIndex + grid.Cols.Fixed] == null ? float.NaN : (float)Convert.ToDouble(grid[j, ids.ColumnIndex + grid.Cols.Fixed]);
                        // CompareTo is used because it reports NaN as equal to NaN; a plain !=
                        // comparison against NaN would always be true.
                        if (data.CompareTo(float.NaN) != 0)
                        {
                            // Ranges are tested in list order and the first match wins. With
                            // ranges [0, 5] and [5, 10], the value 5 gets the first range's name.
                            for (int k = 0; k < ctLst.Count; k++)
                            {
                                CategoryRange ct1 = ctLst[k];
                                if (!ctstringLst.Contains(ct1.name))
                                    ctstringLst.Add(ct1.name);
                                if (data >= ct1.min && data <= ct1.max)
                                {
                                    string newValue = ct1.name;
                                    newData[j - grid.Rows.Fixed] = newValue;
                                    break;
                                }
                            }
                        }
                    }
                    // Levels are built from the collected range names, not from the data values.
                    List<Category> typedCategory = Matrix.ConvertToCategoryBasedOnIndividual(ctstringLst);
                    grid.SetCategory(ids.ColumnIndex + grid.Cols.Fixed, typedCategory);
                    IUndoRedo iur = grid.SetCategoryColumnData(ids.ColumnIndex + grid.Cols.Fixed, newData, false);
                    bUndos.AddUndoRedo(iur);
                }
                else
                {
                    IUndoRedo iur = SetColumnasCategory(ids.ColumnIndex + grid.Cols.Fixed);
                    bUndos.AddUndoRedo(iur);
                }
            }
            grid.AddUndo(bUndos);
        }
        
        /// <summary>
        /// Fills the combo box with one InternalDataStorage per selected column, each seeded with
        /// one range named "Level 1" from Min to Max; the CategoryRange constructor takes max
        /// before min. The range controls start disabled because individual mode is checked by
        /// default.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            for (int i = 0; i < grid.SelectedColumnList.Count; i++)
            {
                InternalDataStorage ids = new InternalDataStorage(grid.Cols[grid.SelectedColumnList[i]]);
                CategoryRange ctrg = new CategoryRange(ids.Max, ids.Min, "Level 1");
                List<CategoryRange> ctLst = new List<CategoryRange>();
                ctLst.Add(ctrg);
                ids.CategoryList = ctLst;
                cmbVariableList.Items.Add(ids);
            }
            ChangeVisibilityforNumeric(false);
            base.OnLoad(e);
        }


        /// <summary>
        /// Switching to individual mode disables the range controls and empties the range grid.
        /// </summary>
        private void rbtnIndividual_CheckedChanged(object sender, EventArgs e)
        {
            this.ChangeVisibilityforNumeric(false);
        }

        /// <summary>
        /// This also fires when the button is unchecked; the Checked test skips that case. If index
        /// 0 is already selected, assigning it again would not raise SelectedIndexChanged, so the
        /// handler is called directly.
        /// </summary>
        private void rbtnRange_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnRange.Checked && cmbVariableList.Items.Count > 0)
            {
                if (cmbVariableList.SelectedIndex == 0)
                {
                    cmbVariableList_SelectedIndexChanged(cmbVariableList, null);
                }
                else
                {
                    cmbVariableList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// btnOK has DialogResult.OK, so the dialog closes after the chosen conversion runs.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (rbtnIndividual.Checked)
            {
                SetCategoryToGridBasedOnIndividual();
            }
            else
            {
                SetCategoryBasedOnRange();
            }
        }



        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows the statistics of the chosen variable and rebuilds the range grid from its stored
        /// ranges. The spinner and manual-method handlers are detached while their values are
        /// restored, because each handler would regenerate equal ranges and overwrite the stored
        /// list. They are reattached at the end.
        /// </summary>
        private void cmbVariableList_SelectedIndexChanged(object sender, EventArgs e)
        {
            InternalDataStorage selectedCategory = cmbVariableList.SelectedItem as InternalDataStorage;
            if (selectedCategory != null)
            {
                if (selectedCategory.Data != null)
                {
                    txtDiffValues.Text = selectedCategory.DiffValue.ToString("G17");
                    txtMaxValues.Text = selectedCategory.Max.ToString("G17");
                    txtMinValues.Text = selectedCategory.Min.ToString("G17");
                    ChangeVisibilityforNumeric(true);
                    nupdnLevels.ValueChanged -= nupdnLevels_ValueChanged;
                    rbtnManualMethod.CheckedChanged -= rbtnManualMethod_CheckedChanged;
                    // The spinner maximum is the larger of levelCount and the variable's data row
                    // count.
                    if (levelCount > selectedCategory.Data.Length)
                    {
                        nupdnLevels.Maximum = levelCount;
                    }
                    else
                    {
                        nupdnLevels.Maximum = selectedCategory.Data.Length;
                    }
                    if (selectedCategory.CategoryList != null && selectedCategory.CategoryList.Count > 0)
                    {
                        nupdnLevels.Value = selectedCategory.CategoryList.Count;
                    }
                    if (selectedCategory.EqualInterval == false)
                    {
                        rbtnManualMethod.Checked = true;
                    }
                    else
                    {
                        rbtnAutomaticMathod.Checked = true;
                    }
                    this.FillGridWithExistingCategory();
                    nupdnLevels.ValueChanged += nupdnLevels_ValueChanged;
                    rbtnManualMethod.CheckedChanged += rbtnManualMethod_CheckedChanged;
                }
                else
                {
                    // A null Data means some cell failed to parse as a number. The column is
                    // reported 1-based and the range controls stay disabled.
                    MessageBox.Show(string.Format("Column {0} has non-numeric data", selectedCategory.ColumnIndex + 1), "Category Convertor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ChangeVisibilityforNumeric(false);

                }
            }
            else
            {
                ChangeVisibilityforNumeric(false);
            }
        }

        /// <summary>
        /// Disabling groupBox3 raises groupBox3_EnabledChanged, which clears the statistics boxes.
        /// The range grid rows are cleared whatever the flag is.
        /// </summary>
        private void ChangeVisibilityforNumeric(bool isNumeric)
        {

            label5.Enabled = isNumeric;
            nupdnLevels.Enabled = isNumeric;
            groupBox4.Enabled = isNumeric;
            label7.Enabled = isNumeric;
            levelGrid.Rows.Count = 0;
            pnlGrid.Enabled = isNumeric;

            groupBox3.Enabled = isNumeric;

        }

        /// <summary>
        /// CheckedChanged fires on both check and uncheck, so the equal-width rebuild also runs
        /// when the other method is chosen.
        /// </summary>
        private void rbtnAutomaticMathod_CheckedChanged(object sender, EventArgs e)
        {
              FillGridWithEqualMethod();
        }


        /// <summary>
        /// Rebuilds the grid with nupdnLevels ranges of equal width from the variable's Min to Max
        /// and leaves editing off. Example: Min 0, Max 10 and 4 levels give 0–2.5, 2.5–5, 5–7.5 and
        /// 7.5–10.
        /// </summary>
        private void FillGridWithEqualMethod()
        {
            if (levelGrid.AllowEditing)
            {
                levelGrid.AllowEditing = false;
            }
            int level = (int)nupdnLevels.Value;
            // One header row plus one row per level.
            levelGrid.Rows.Count = level + 1;
            levelGrid.Rows.Fixed = 1;

            levelGrid.Cols[0].DataType = typeof(string);
            levelGrid.Cols[1].DataType = typeof(string);

            levelGrid[0, 0] = "No.";
            levelGrid[0, 1] = "Name";
            levelGrid[0, 2] = "From";
            levelGrid[0, 3] = "To";
            InternalDataStorage selectedCategory = cmbVariableList.SelectedItem as InternalDataStorage;
            if (selectedCategory != null)
            {
                float min = selectedCategory.Min;
                float max = selectedCategory.Max;
                // When Min equals Max the interval is 0, so every range collapses to that single
                // value.
                float interval = (max - min) / level;
                for (int i = 0; i < level; i++)
                {
                    //feed the grid
                    levelGrid[i + 1, 0] = (i + 1);
                    levelGrid[i + 1, 1] = string.Format("Level {0}",(i + 1));
                    levelGrid[i + 1, 2] = min;
                    levelGrid[i + 1, 3] = min + interval;
                    min = min + interval;
                }
                // Row "level" is the last data row. Its To is set to the exact Max so that float
                // rounding from the repeated additions cannot leave the top value outside every
                // range.
                levelGrid[level, 3] = max;
                levelGrid.AutoSizeCols(2,3,5);

            }
            
            
        }
        /// <summary>
        /// Shows the variable's stored ranges when it has any; otherwise falls back to equal-width
        /// ranges.
        /// </summary>
        private void FillGridWithExistingCategory()
        {
            InternalDataStorage selectedCategory = cmbVariableList.SelectedItem as InternalDataStorage;
            if (selectedCategory != null && selectedCategory.CategoryList != null && selectedCategory.CategoryList.Count > 0)
            {
                levelGrid.Rows.Count = selectedCategory.CategoryList.Count + 1;
                levelGrid.Rows.Fixed = 1;

                levelGrid.Cols[0].DataType = typeof(string);
                levelGrid.Cols[1].DataType = typeof(string);

                levelGrid[0, 0] = "No.";
                levelGrid[0, 1] = "Name";
                levelGrid[0, 2] = "From";
                levelGrid[0, 3] = "To";
                for (int i = 0; i < selectedCategory.CategoryList.Count; i++)
                {
                    CategoryRange ctrg = selectedCategory.CategoryList[i];
                    
                    levelGrid[i + 1, 0] = (i + 1);
                    levelGrid[i + 1, 1] = (ctrg.name);
                    levelGrid[i + 1, 2] = ctrg.min;
                    levelGrid[i + 1, 3] = ctrg.max;
                  
                }
                levelGrid.AutoSizeCols(2, 3, 5);
                    
            }
            else
            {
                FillGridWithEqualMethod();
            }
        }

        /// <summary>
        /// Manual mode starts from equal-width ranges and then opens Name, From and To for editing,
        /// with No left read-only. SaveTheChange copies the rebuilt rows into the variable so
        /// ValidateEdit's row-to-list mapping matches what is shown.
        /// </summary>
        private void rbtnManualMethod_CheckedChanged(object sender, EventArgs e)
        {
            FillGridWithEqualMethod();
            levelGrid.AllowEditing = true;
            levelGrid.Cols[0].AllowEditing = false;
            levelGrid.Cols[1].AllowEditing = true;
            levelGrid.Cols[2].AllowEditing = true;
            levelGrid.Cols[3].AllowEditing = true;
            this.SaveTheChange();

        }
        /// <summary>
        /// Replaces the selected variable's range list with the grid rows below the header, reading
        /// From as min, To as max and Name as the level name.
        /// </summary>
        private void SaveTheChange()
        {
            List<CategoryRange> newList = new List<CategoryRange>();
            for (int i = levelGrid.Rows.Fixed; i < levelGrid.Rows.Count; i++)
            {
                float min = (float)Convert.ToDouble(levelGrid[i, 2]);
                float max = (float)Convert.ToDouble(levelGrid[i, 3]);
                string name = levelGrid[i,1].ToString();

                CategoryRange ctrg = new CategoryRange(max, min, name);
                newList.Add(ctrg);
            }
            InternalDataStorage selectedCategory = cmbVariableList.SelectedItem as InternalDataStorage;
            if (selectedCategory != null)
                selectedCategory.CategoryList = newList;
        }

        /// <summary>
        /// Changing the level count discards the current ranges and regenerates equal-width ones.
        /// Manual editing is kept if that method is selected, and the result is stored.
        /// </summary>
        private void nupdnLevels_ValueChanged(object sender, EventArgs e)
        {
            FillGridWithEqualMethod();
            if (rbtnManualMethod.Checked)
            {
                levelGrid.AllowEditing = true;
                levelGrid.Cols[0].AllowEditing = false;
                levelGrid.Cols[1].AllowEditing = true;
                levelGrid.Cols[2].AllowEditing = true;
                levelGrid.Cols[3].AllowEditing = true;
            }
            this.SaveTheChange();
        }
        /// <summary>
        /// Three messages are handled here. A click on the caption help button opens help and is
        /// swallowed, so the default context-help mode never starts. A caption double-click toggles
        /// between the primary screen's working area and the saved bounds. WM_INITMENUPOPUP grays
        /// the window menu's Move item while the form is stretched. The double-click and menu
        /// messages are not passed to the base handler; every other message is.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_NCLBUTTONDOWN)
            {
                IntPtr HitTestValue = m.WParam;
                if (HitTestValue.ToInt32() == HTHELP)
                {

                    ShowHelp();
                    return;

                }
            }
            if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                if (!isMaximized)
                {
                    restoreRect = this.Bounds;
                    this.Bounds = Screen.PrimaryScreen.WorkingArea;
                    // While stretched the border is fixed and the size grip hidden, so the form
                    // cannot be resized from that state.
                    this.FormBorderStyle = FormBorderStyle.FixedDialog;
                    this.SizeGripStyle = SizeGripStyle.Hide;
                }
                else
                {
                    this.Bounds = restoreRect;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.SizeGripStyle = SizeGripStyle.Auto;
                }
                this.isMaximized = !this.isMaximized;

            }
            else if (m.Msg == WM_INITMENUPOPUP)
            {
                IntPtr p = m.LParam;
                // A nonzero high word of lParam marks the popup as the window menu.
                if (p.ToInt32() >> 16 != 0)
                {
                    int flag;
                    flag = MF_ENABLED;
                    if (this.isMaximized)
                    {
                        flag = MF_DISABLED | MF_GRAYED;
                    }
                    // wParam is the menu handle. MF_BYCOMMAND makes SC_MOVE a command id rather
                    // than a position.
                    EnableMenuItem(m.WParam, SC_MOVE, flag);
                }
            }
            else
            {
                base.WndProc(ref m);
            }

        }

        /// <summary>
        /// Win32 EnableMenuItem from user32, used to enable or gray the Move command.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        private void ShowHelp()
        {
            if (grid != null)
            {
                // The topic path is passed to the editor, which opens the help dialog.
                grid.ShowHelpDialog("Application framework\\menu2-edit\\categorical.htm");
            }
        }

        /// <summary>
        /// KeyPreview is on, so F1 reaches the form even when a child control has focus.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();

            }
        }

        /// <summary>
        /// Clearing the statistics whenever the group is disabled stops values of a previous
        /// variable from staying visible.
        /// </summary>
        private void groupBox3_EnabledChanged(object sender, EventArgs e)
        {
            if (!groupBox3.Enabled)
            {
                txtDiffValues.Text = string.Empty;
                txtMaxValues.Text = string.Empty;
                txtMinValues.Text = string.Empty;
            }
        }
        #endregion


        #region visual studio style code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        
        private System.Windows.Forms.RadioButton rbtnRange;
        private System.Windows.Forms.RadioButton rbtnIndividual;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlGrid;

        private GroupBox groupBox4;
        private RadioButton rbtnManualMethod;
        private RadioButton rbtnAutomaticMathod;
        private Label label5;
        private GroupBox groupBox3;
        private Label label4;
        private Label label3;
        private Label label2;
        private TextBox txtMaxValues;
        private TextBox txtMinValues;
        private TextBox txtDiffValues;
        private ComboBox cmbVariableList;
        private Label label6;
        private Label label7;
        /// <summary>
        /// Level count spinner; the designer limits it to 1–100000, and its Maximum is reset for
        /// each selected variable.
        /// </summary>
        private NumericControl nupdnLevels;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // levelGrid sits in pnlGrid's controls, so disposing the form's control tree disposes
            // it as well.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbtnRange = new System.Windows.Forms.RadioButton();
            this.rbtnIndividual = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rbtnManualMethod = new System.Windows.Forms.RadioButton();
            this.rbtnAutomaticMathod = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtMaxValues = new System.Windows.Forms.TextBox();
            this.txtMinValues = new System.Windows.Forms.TextBox();
            this.txtDiffValues = new System.Windows.Forms.TextBox();
            this.cmbVariableList = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.nupdnLevels = new ELROTIA.Interfaces.NumericControl();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnLevels)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox1.Controls.Add(this.rbtnRange);
            this.groupBox1.Controls.Add(this.rbtnIndividual);
            this.groupBox1.Location = new System.Drawing.Point(12, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(325, 68);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select type of category";
            // 
            // rbtnRange
            // 
            this.rbtnRange.AutoSize = true;
            this.rbtnRange.Location = new System.Drawing.Point(6, 42);
            this.rbtnRange.Name = "rbtnRange";
            this.rbtnRange.Size = new System.Drawing.Size(217, 17);
            this.rbtnRange.TabIndex = 1;
            this.rbtnRange.Text = "New levels based upon &ranges of values";
            this.rbtnRange.UseVisualStyleBackColor = true;
            this.rbtnRange.CheckedChanged += new System.EventHandler(this.rbtnRange_CheckedChanged);
            // 
            // rbtnIndividual
            // 
            this.rbtnIndividual.AutoSize = true;
            this.rbtnIndividual.Checked = true;
            this.rbtnIndividual.Location = new System.Drawing.Point(6, 19);
            this.rbtnIndividual.Name = "rbtnIndividual";
            this.rbtnIndividual.Size = new System.Drawing.Size(217, 17);
            this.rbtnIndividual.TabIndex = 0;
            this.rbtnIndividual.TabStop = true;
            this.rbtnIndividual.Text = "New levels based upon &individual values";
            this.rbtnIndividual.UseVisualStyleBackColor = true;
            this.rbtnIndividual.CheckedChanged += new System.EventHandler(this.rbtnIndividual_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(181, 452);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(262, 452);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(328, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "You have chosen to convert some variable(s) to category variable(s)\r\n";
            // 
            // pnlGrid
            // 
            this.pnlGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.pnlGrid.Location = new System.Drawing.Point(12, 342);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Size = new System.Drawing.Size(325, 101);
            this.pnlGrid.TabIndex = 9;
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox4.Controls.Add(this.rbtnManualMethod);
            this.groupBox4.Controls.Add(this.rbtnAutomaticMathod);
            this.groupBox4.Location = new System.Drawing.Point(12, 256);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(325, 64);
            this.groupBox4.TabIndex = 7;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Methods ";
            // 
            // rbtnManualMethod
            // 
            this.rbtnManualMethod.AutoSize = true;
            this.rbtnManualMethod.Location = new System.Drawing.Point(9, 42);
            this.rbtnManualMethod.Name = "rbtnManualMethod";
            this.rbtnManualMethod.Size = new System.Drawing.Size(161, 17);
            this.rbtnManualMethod.TabIndex = 1;
            this.rbtnManualMethod.Text = "Specify each range &manually";
            this.rbtnManualMethod.UseVisualStyleBackColor = true;
            this.rbtnManualMethod.CheckedChanged += new System.EventHandler(this.rbtnManualMethod_CheckedChanged);
            // 
            // rbtnAutomaticMathod
            // 
            this.rbtnAutomaticMathod.AutoSize = true;
            this.rbtnAutomaticMathod.Checked = true;
            this.rbtnAutomaticMathod.Location = new System.Drawing.Point(9, 19);
            this.rbtnAutomaticMathod.Name = "rbtnAutomaticMathod";
            this.rbtnAutomaticMathod.Size = new System.Drawing.Size(294, 17);
            this.rbtnAutomaticMathod.TabIndex = 0;
            this.rbtnAutomaticMathod.TabStop = true;
            this.rbtnAutomaticMathod.Text = "Divide total range of variation into intervals of equal &width";
            this.rbtnAutomaticMathod.UseVisualStyleBackColor = true;
            this.rbtnAutomaticMathod.CheckedChanged += new System.EventHandler(this.rbtnAutomaticMathod_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 235);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(126, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "&Desired number of levels:";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.txtMaxValues);
            this.groupBox3.Controls.Add(this.txtMinValues);
            this.groupBox3.Controls.Add(this.txtDiffValues);
            this.groupBox3.Location = new System.Drawing.Point(12, 124);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(325, 102);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Value based on selected Variable";
            this.groupBox3.EnabledChanged += new System.EventHandler(this.groupBox3_EnabledChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Minimum values:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Maximum values:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(134, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Number of different values:";
            // 
            // txtMaxValues
            // 
            this.txtMaxValues.Location = new System.Drawing.Point(150, 74);
            this.txtMaxValues.Name = "txtMaxValues";
            this.txtMaxValues.ReadOnly = true;
            this.txtMaxValues.Size = new System.Drawing.Size(153, 20);
            this.txtMaxValues.TabIndex = 5;
            // 
            // txtMinValues
            // 
            this.txtMinValues.Location = new System.Drawing.Point(150, 45);
            this.txtMinValues.Name = "txtMinValues";
            this.txtMinValues.ReadOnly = true;
            this.txtMinValues.Size = new System.Drawing.Size(153, 20);
            this.txtMinValues.TabIndex = 3;
            // 
            // txtDiffValues
            // 
            this.txtDiffValues.Location = new System.Drawing.Point(150, 19);
            this.txtDiffValues.Name = "txtDiffValues";
            this.txtDiffValues.ReadOnly = true;
            this.txtDiffValues.Size = new System.Drawing.Size(153, 20);
            this.txtDiffValues.TabIndex = 1;
            // 
            // cmbVariableList
            // 
            this.cmbVariableList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVariableList.FormattingEnabled = true;
            this.cmbVariableList.Location = new System.Drawing.Point(162, 101);
            this.cmbVariableList.Name = "cmbVariableList";
            this.cmbVariableList.Size = new System.Drawing.Size(153, 21);
            this.cmbVariableList.TabIndex = 3;
            this.cmbVariableList.SelectedIndexChanged += new System.EventHandler(this.cmbVariableList_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(18, 104);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(78, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Select Variable";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 323);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "&Levels";
            // 
            // nupdnLevels
            // 
            this.nupdnLevels.Location = new System.Drawing.Point(162, 233);
            this.nupdnLevels.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nupdnLevels.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnLevels.Name = "nupdnLevels";
            this.nupdnLevels.Size = new System.Drawing.Size(153, 20);
            this.nupdnLevels.TabIndex = 6;
            this.nupdnLevels.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupdnLevels.ThousandsSeparator = true;
            this.nupdnLevels.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnLevels.ValueChanged += new System.EventHandler(this.nupdnLevels_ValueChanged);
            // 
            // frmCategoryConvertor
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(349, 483);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.nupdnLevels);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cmbVariableList);
            this.Controls.Add(this.pnlGrid);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(357, 517);
            this.Name = "frmCategoryConvertor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Category Converter";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnLevels)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        #region internal data storage
        /// <summary>
        /// Snapshot of one selected column. It parses each data row once as a float and records
        /// min, max and distinct count. It also holds the editable range list, the method flag and
        /// the text the combo box displays.
        /// </summary>
        private class InternalDataStorage
        {
            private List<CategoryRange> ctLst;
            private float[] data;
            private float max;
            private float min;
            private int diifValue;
            /// <summary>
            /// The editor column this snapshot was read from; its row 0 supplies the header name.
            /// </summary>
            private C1.Win.C1FlexGrid.Column categorycolumn;
            private int colIndex;
            private string headerName;
            /// <summary>
            /// Selects which method radio button is checked when this variable is shown.
            /// </summary>
            private bool equalInterval = true;
            private bool hasValidata = true;
            public InternalDataStorage(C1.Win.C1FlexGrid.Column categorycolumn)
            {
                this.categorycolumn = categorycolumn;
                headerName = categorycolumn[0] == null ? string.Empty : categorycolumn[0].ToString();
                // Index without fixed columns, so callers add Cols.Fixed back before addressing
                // the editor.
                colIndex = categorycolumn.Index - categorycolumn.Grid.Cols.Fixed;
                List<float> diffValueList = new List<float>();
                // Min and max start at opposite extremes so the first value replaces both; a
                // column with only empty cells keeps these extremes.
                max = float.MinValue;
                min = float.MaxValue;
                data = new float[categorycolumn.Grid.Rows.Count - categorycolumn.Grid.Rows.Fixed];
                for (int i = categorycolumn.Grid.Rows.Fixed; i < categorycolumn.Grid.Rows.Count; i++)
                {
                    try
                    {
                        string dataString = categorycolumn[i] == null ? string.Empty : categorycolumn[i].ToString();
                        if (dataString.CompareTo(string.Empty) == 0)
                        {
                            // Empty cells are stored as NaN and add nothing to min, max or the
                            // distinct count.
                            data[i - categorycolumn.Grid.Rows.Fixed] = float.NaN;
                        }
                        else
                        {
                            float floatvalue = (float)Convert.ToDouble(categorycolumn[i]);
                            if (!diffValueList.Contains(floatvalue))
                            {
                                diffValueList.Add(floatvalue);
                            }
                            // Example: the values 3, 7, 1 leave max 7, min 1 and a distinct count
                            // of 3.
                            if (floatvalue.CompareTo(max) >= 0)
                            {
                                max = floatvalue;
                            }
                            if (floatvalue.CompareTo(min) <= 0)
                            {
                                min = floatvalue;
                            }
                            data[i - categorycolumn.Grid.Rows.Fixed] = floatvalue;
                        }

                    }
                    catch
                    {
                        // One unparsable cell marks the whole column as non-numeric. Data becomes
                        // null (callers test this), min and max become NaN, and the scan stops.
                        hasValidata = false;
                        max = float.NaN;
                        min = float.NaN;
                        data = null;
                        break;
                    }

                }
                // Counts only the distinct values found before any parse failure.
                diifValue = diffValueList.Count;
            }


            #region properties
            public bool EqualInterval
            {
                get { return equalInterval; }
                set { equalInterval = value; }
            }
            public List<CategoryRange> CategoryList
            {
                get { return ctLst; }
                set { ctLst = value; }
            }
            public bool HasValidData
            {
                get { return hasValidata; }
                set { hasValidata = value; }
            }

            public float[] Data
            {
                get { return data; }
            }
            public float Max
            {
                get { return max; }
            }
            public float Min
            {
                get { return min; }
            }
            public int DiffValue
            {
                get { return diifValue; }
            }
            public C1.Win.C1FlexGrid.Column CategoryColumn
            {
                get { return categorycolumn; }
            }
            public int ColumnIndex
            {
                get { return colIndex; }
            }
            public string HeaderName
            {
                get { return headerName; }
            }
            #endregion

            /// <summary>
            /// Text shown in the combo box: the header followed by the 1-based column number in
            /// braces, for example "Weight  {3}", or just "3" when the header is empty.
            /// </summary>
            public override string ToString()
            {
                if (headerName.CompareTo(string.Empty) == 0)
                {
                    return string.Format("{0}", colIndex + 1);
                }
                return string.Format("{0}  {{{1}}}", headerName, colIndex + 1);
            }
        }
        #endregion internal data storage

        #region internal class: CateogoryRange
        /// <summary>
        /// One named level with inclusive bounds; range conversion assigns any value with min &lt;=
        /// value &lt;= max to it. The constructor takes max before min.
        /// </summary>
        private class CategoryRange
        {
            internal float max;
            internal float min;
            internal string name;
            internal CategoryRange(float max, float min, string name)
            {
                this.max = max;
                this.min = min;
                this.name = name;
            }
        }
        #endregion internal class: CateogoryRange
    }
}
