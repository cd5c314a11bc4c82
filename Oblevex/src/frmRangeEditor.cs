/*
 * Dialog for choosing sets of row and column indices of a matrix, naming them as row sets and
 * column sets, and handing them back to the matrix and the application. The constructor embeds an
 * injected grid viewer and binds its events and members by reflection. Load fills the category
 * list and the two set combos, then selects the ranges or index lists it was given. Four sources
 * drive the grid selection: the grid itself, typed range text, a chosen set, and the
 * special-interval inputs (every/starting-from, random, category). All but grid clicks route
 * through DoSelection(List<int>[]), and many handlers detach sibling handlers around programmatic
 * changes to stop cascades. OK runs AddMatrixRange, which fills GetRanges and, when saving is
 * allowed, writes every set back into the matrix by position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Reflection;

namespace Oblevex
{
    /// <summary>
    /// Range parameters editor
    /// </summary>
    public class frmRangeEditor : Form
    {
        /// <summary>
        /// Win32 hit-test code for the caption Help button; WndProc compares the WParam of a
        /// non-client click against it.
        /// </summary>
        private const int HTHELP = 21;
        /// <summary>
        /// Win32 message sent for a left mouse press outside the client area, such as on the
        /// caption buttons.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        //All the member variables are defined here
        private int rowCount;
        /// <summary>
        /// Together with rowCount, filled by LoadMatrix from matrix.GetSize; used as the upper
        /// bound for random picks and the maximum of nupdnRandom.
        /// </summary>
        private int columnCount;
        /// <summary>
        /// Assigned in the constructor before InitializeControl, which reads keep-out strings from
        /// it; Load cancels the dialog if it is null.
        /// </summary>
        private IMatrix matrix;
        private IApplication app;
        /// <summary>
        /// Set by LoadMatrix when the matrix or any column has type DataType.numceric; Load enables
        /// the category controls only when it is true.
        /// </summary>
        private bool hasCategoryColumn = false;
        /// <summary>
        /// Overwritten by the constructor; decides whether the keep-out fields are filled and
        /// enabled, and whether OK starts disabled when the matrix has no ranges.
        /// </summary>
        private bool isKeeputVisible = true;
        /// <summary>
        /// When true, AddMatrixRange writes every set in the combos back into the matrix; when
        /// false it only returns the current row and/or column set.
        /// </summary>
        private bool canSave;
        /// <summary>
        /// When true, Load restores the sets at the passed indices; when false it selects the
        /// passed range array instead.
        /// </summary>
        private bool canAdd;
        /// <summary>
        /// Data source of cmbType and cmbRType; their SelectedIndex is compared with
        /// (int)RangeType.Sample and (int)RangeType.Variable, so the order here goes with those
        /// values.
        /// </summary>
        private string[] typeList = new string[] { "Sample", "Variable"};
        /// <summary>
        /// Index into cmbRow.Items of the row set being edited, or -1 for a new unsaved set;
        /// written by combo selection, AddRowSet and Reset, read by AddMatrixRange and
        /// SelectedRowSetIndex.
        /// </summary>
        private int lastrowsetselecion = -1;
        /// <summary>
        /// Column counterpart of lastrowsetselecion, indexing cmbColumn.Items.
        /// </summary>
        private int lastcolselection = -1;
        /// <summary>
        /// Two slots: [0] a row range and [1] a column range, either of which may be null; read
        /// only in Load when canAdd is false.
        /// </summary>
        private MatrixRangeAbstract[] range;
        /// <summary>
        /// Built by AddMatrixRange when OK is pressed; stays null until then.
        /// </summary>
        private List<MatrixRangeAbstract> listRange;
        /// <summary>
        /// Set through SetSelection before the form loads: [0] row indices, [1] column indices,
        /// either may be null.
        /// </summary>
        private List<int>[] listSelection;
        /// <summary>
        /// Besides the interface, its runtime type must expose SelectionMode, LayerIndex,
        /// IsHighlight, SetSelection, DisableDeleteAction and the UpdateRange and SelectionChanged
        /// events, which are reached by reflection.
        /// </summary>
        private IMatrixViewer grdControl;
        
        /// <summary>
        /// On creation the range editor will have the reference of the presenter
        /// </summary>
        /// <param name="app"></param>
        public frmRangeEditor(IApplication app, IMatrix matrix, MatrixRangeAbstract[] range, IMatrixViewer grd, bool canSave, bool canAdd, bool keepoutVisible, int rowIndex, int colIndex, string headerName)
        {
            // Must run first: InitializeControl adds the grid to pnlGrid and hooks the range
            // parsers, which exist only after this call.
            InitializeComponent();
            this.app = app;
            this.canSave = canSave;
            this.canAdd = canAdd;
            this.matrix = matrix;
            this.isKeeputVisible = keepoutVisible;
            // matrix and isKeeputVisible are assigned above because this call reads the keep-out
            // text from the matrix when keep-out is visible.
            this.InitializeControl(grd);
            // The range and the indices are only stored here; frmRangeEditor_Load checks and
            // applies them.
            this.range = range;
            this.lastrowsetselecion = rowIndex;
            lastcolselection = colIndex;
            this.Text = headerName;
        }

        /// <summary>
        /// Returns the selection type
        /// </summary>
        public int SelectionType
        {
            // Reads the grid's SelectionMode property by name and converts it to int; a grid type
            // without that property makes this throw.
            get
            {
                return Convert.ToInt32(grdControl.GetType().GetProperty("SelectionMode").GetValue(grdControl, null));
            }
            set
            {
                // Row mode and Column mode also put the matching range parser into single
                // selection; nothing in this form sets that flag back to false after the designer.
                if (value == (int)SelectionMode.Row)
                    this.rngRowRange.IsSingleSelection = true;
                else if (value == (int)SelectionMode.Column)
                    this.rngColumnRange.IsSingleSelection = true;

                grdControl.GetType().GetProperty("SelectionMode").SetValue(grdControl, value, null);
            }
        }

        /// <summary>
        /// Gets the index of the selected row set
        /// </summary>
        public int SelectedRowSetIndex
        {
            // -1 after Load, Reset or Update when no stored row set is selected, which is what
            // callers get back from a new set.
            get
            {
                return this.lastrowsetselecion;
            }
        }

        /// <summary>
        /// Gets the index of the selected col set
        /// </summary>
        public int SelectedColSetIndex
        {
            get
            {
                return this.lastcolselection;
            }
        }
              
        /// <summary>
        /// Initialize the components
        /// </summary>
        private void frmRangeEditor_Load(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, so a null matrix ends the dialog
            // before anything is loaded.
            if (this.matrix == null)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            //Loading the components
            this.matrix.SetMetadata("israngetype", "y");
            this.LoadMatrix(this.matrix); //load the datalist as matrix
            this.matrix.RemoveMetadata("israngetype");
            // The category combos start disabled in the designer and are enabled only when
            // LoadMatrix found a category-capable column.
            if (this.hasCategoryColumn)
            {
                this.cmbCategory.Enabled = true;
                this.cmbCategoryValue.Enabled = true;
                this.cmbCondition.Enabled = true;
                this.lblCategory.Enabled = true;
            }
            // With no stored ranges and keep-out hidden, OK starts disabled; ValidateOK turns it
            // on once either range text is filled.
            if (this.matrix.GetRowRanges().Count == 0 && this.matrix.GetColumnRanges().Count == 0)
            {
                if (!isKeeputVisible)
                    btnOK.Enabled = false;
            }
            // Must run before the index checks below, which compare the stored indices with the
            // combo item counts this fills.
            this.loadRanges(); //loads the available range within the matrix
            if (this.canAdd)
            {
                // An index of -1 or past the end becomes -1 and a fresh name is proposed; e.g.
                // index 3 with two row sets gives -1 and "Rowset", or "Rowset(1)" if that name is
                // taken.
                if (lastrowsetselecion == -1 || lastrowsetselecion >= cmbRow.Items.Count)
                {
                    this.lastrowsetselecion = -1;
                    this.GenerateDefaultText(this.cmbRow, "Rowset");
                }
                else
                    cmbRow.SelectedIndex = this.lastrowsetselecion;
                if (lastcolselection == -1 || lastcolselection >= cmbColumn.Items.Count)
                {
                    this.lastcolselection = -1;
                    this.GenerateDefaultText(this.cmbColumn, "Columnset");
                }
                else
                    cmbColumn.SelectedIndex = this.lastcolselection;
            }
            else if (this.range != null)
            {
                // These are the matrix's own lists; the indices found in them are used as combo
                // indices, which holds because loadRanges added the copies in the same order.
                List<MatrixRowRange> rowrange = matrix.GetRowRanges();
                List<MatrixColumnRange> columnrange = matrix.GetColumnRanges();
                // A two-slot array is pushed to the grid and the range texts before the matching
                // combo entries are chosen.
                if (this.range.Length == 2) //if selected in within the grid
                    DoSelection(this.range);

                // Row range only: select the stored set at the same position, or append the passed
                // object itself to the combo and select it if the matrix does not hold it.
                if (this.range[0] != null && this.range[1] == null) // if existed in the listbox it selects the row range
                {
                    // Cleared while the range sits in the editor; btnClose_Click and
                    // AddMatrixRange set it back to true.
                    this.range[0].NamewithRange = false;
                    int index = rowrange.IndexOf(this.range[0] as MatrixRowRange);
                    if (index != -1)
                        cmbRow.SelectedIndex = index;
                    else
                    {
                        cmbRow.Items.Add(this.range[0]);
                        cmbRow.SelectedItem = this.range[0];
                    }
                }
                else if (this.range[0] == null && this.range[1] != null) // if existed in the listbox it selects the column range
                {
                    this.range[1].NamewithRange = false;
                    int index = columnrange.IndexOf(this.range[1] as MatrixColumnRange);
                    if (index != -1)
                        cmbColumn.SelectedIndex = index;
                    else
                    {
                        cmbColumn.Items.Add(this.range[1]);
                        cmbColumn.SelectedItem = this.range[1];
                    }
                }
                else if (this.range[0] != null && this.range[1] != null) //if exists in the listbox it selects both the row and column range 
                {
                    this.range[0].NamewithRange = false;
                    this.range[1].NamewithRange = false;
                    int index = rowrange.IndexOf(this.range[0] as MatrixRowRange);
                    if (index != -1)
                        cmbRow.SelectedIndex = index;
                    else
                    {
                        cmbRow.Items.Add(this.range[0]);
                        cmbRow.SelectedItem = this.range[0];
                    }
                    index = columnrange.IndexOf(this.range[1] as MatrixColumnRange);
                    if (index != -1)
                        cmbColumn.SelectedIndex = index;
                    else
                    {
                        cmbColumn.Items.Add(this.range[1]);
                        cmbColumn.SelectedItem = this.range[1];
                    }
                }
                else
                {
                    // Both slots null: nothing is selected and both combos show a fresh default
                    // name.
                    this.GenerateDefaultText(this.cmbRow, "Rowset");
                    this.GenerateDefaultText(this.cmbColumn, "Columnset");
                }
            }
            else
            {
                // No range given and canAdd false: both combos start with fresh default names.
                this.GenerateDefaultText(this.cmbRow, "Rowset");
                this.GenerateDefaultText(this.cmbColumn, "Columnset");
            }

            // Applied after the combos are set, so an explicit index list overrides the selection
            // produced by the ranges or combos above.
            if (listSelection != null)
            {
                DoSelection(listSelection);
            }
            
            // Both handlers are detached while the data source is bound, because binding changes
            // SelectedIndex and cmbRType's handler would run a random selection and clear the
            // category inputs.
            this.cmbType.SelectedIndexChanged -= new EventHandler(cmbType_SelectedIndexChanged);
            this.cmbRType.SelectedIndexChanged -= new EventHandler(cmbRType_SelectedIndexChanged);

            this.cmbType.DataSource = this.typeList;
            this.cmbRType.DataSource = this.typeList;
            
            // Starts at the row count; cmbType_SelectedIndexChanged switches Every and
            // StartingFrom to the column count when Variable is chosen.
            this.nupdnRandom.Maximum = this.matrix.GetSize(0);
            this.nupdnEvery.Maximum = this.matrix.GetSize(0);
            this.nupdnStartingFrom.Maximum = this.matrix.GetSize(0);
            
            this.cmbType.SelectedIndexChanged += new EventHandler(cmbType_SelectedIndexChanged);
            this.cmbRType.SelectedIndexChanged += new EventHandler(cmbRType_SelectedIndexChanged);
            // Row-like modes lock the editor to rows and column-like modes to columns, through the
            // same handler the grid raises on selection change.
            if (SelectionType == (int)SelectionMode.BaseMean || SelectionType == (int)SelectionMode.Row)
            {
                OnSelectionChanged( 0);
            }
            else if (SelectionType == (int)SelectionMode.PCA || SelectionType == (int)SelectionMode.Column)
            {
                OnSelectionChanged(1);
            }

            // Focus goes to the axis the passed selection left empty: no rows focuses the column
            // set, no columns focuses the row set.
            if (listSelection != null)
            {
                if (listSelection[0] == null) 
                    cmbColumn.Select();
                else if (listSelection[1] == null) 
                    cmbRow.Select();
            }
        }

        //Copies the row and column ranges of the matrix into the combo boxes
        private void loadRanges()
        {
            // Fresh objects are built so edits in the dialog do not touch the matrix before OK;
            // only Name, Range and Color are copied, and the matrix order is kept so combo index i
            // matches matrix range i.
            MatrixRowRange[] rowranges = matrix.GetRowRanges().ToArray();
            if (rowranges.Length > 0)
            {
                MatrixRangeAbstract[] rows = new MatrixRangeAbstract[matrix.GetRowRanges().Count];
                for (int i = 0; i < rowranges.Length; i++)
                {
                    rows[i] = new MatrixRowRange();
                    rows[i].Name = rowranges[i].Name;
                    rows[i].Range = rowranges[i].Range;
                    rows[i].Color = rowranges[i].Color;
                    rows[i].NamewithRange = false;
                }
                cmbRow.Items.AddRange(rows);
            }
            MatrixColumnRange[] colranges = matrix.GetColumnRanges().ToArray();
            if (colranges.Length > 0)
            {
                MatrixRangeAbstract[] cols = new MatrixRangeAbstract[matrix.GetColumnRanges().Count];
                for (int i = 0; i < colranges.Length; i++)
                {
                    cols[i] = new MatrixColumnRange();
                    cols[i].Name = colranges[i].Name;
                    cols[i].Range = colranges[i].Range;
                    cols[i].Color = colranges[i].Color;
                    cols[i].NamewithRange = false;
                }
                cmbColumn.Items.AddRange(cols);
            }
        }

        #region High Level Methods
        private List<int>[] GetSelection()
        {
            return null;
        }
        /// <summary>
        /// Sets the selection using a 2d list
        /// </summary>
        /// <param name="list"></param>
        public void SetSelection(List<int>[] list)
        {
            // Only stored; frmRangeEditor_Load applies it, so the call has an effect only before
            // the form loads.
            this.listSelection = list;
        }
        /// <summary>
        /// Sets the selection of the grid
        /// </summary>
        /// <param name="list"></param>
        private void DoSelection(List<int>[] list)
        {
            // Both texts are cleared first, so an axis whose list is null or empty ends with no
            // text; each text change also reruns ValidateOK.
            this.rngRowRange.Text = string.Empty;
            this.rngColumnRange.Text = string.Empty;
            int rowCount = 0; // keeps track of the number of rows in the selection
            int colCount = 0; // keeps track of the number of columns in the selection
            // A null argument only clears the texts and shows zero counts; otherwise the array
            // must have two slots because both are read.
            if (list != null)
            {
                // The grid gets its own copies, so later changes to the caller's lists do not
                // reach it.
                List<int>[] ss = new List<int>[2];
                if(list[0] != null)
                    ss[0] = new List<int>(list[0].ToArray());
                if (list[1] != null)
                   ss[1] = new List<int>(list[1].ToArray());
                this.grdControl.SetSelection(ss);
                if (list[0] != null && list[0].Count > 0)
                { //if the row is not null then it gets the row ranges
                    rowCount = list[0].Count;
                    // The index list is turned into range pieces and joined with commas; if
                    // ConvertToStringRange returned pieces A and B the text becomes "A,B".
                    string[] ss1 = RangeParserControl.ConvertToStringRange(list[0]);
                    StringBuilder selrange = new StringBuilder();
                    for (int i = 0; i < ss1.Length; i++)
                    {
                        selrange.Append(ss1[i]);
                        if (i != ss1.Length - 1)
                            selrange.Append(",");
                    }
                    this.rngRowRange.Text = selrange.ToString();
                    rngRowRange.AnalyzeSelection();
                }

                if (list[1] != null && list[1].Count > 0)
                {// if the column is not null then it gets the column ranges
                    colCount = list[1].Count;
                    string[] ss1 = RangeParserControl.ConvertToStringRange(list[1]);
                    StringBuilder selrange = new StringBuilder();
                    for (int i = 0; i < ss1.Length; i++)
                    {
                        selrange.Append(ss1[i]);
                        if (i != ss1.Length - 1)
                            selrange.Append(",");
                    }
                    this.rngColumnRange.Text = selrange.ToString();
                    rngColumnRange.AnalyzeSelection();
                }
            }

            // Counts are the lengths of the given lists, or zero for an axis that was null or
            // empty.
            this.stsSelectionCount.Text = string.Format("Selected Rows {0}  Selected Columns {1}", rowCount, colCount); //Displays the selection count
        }

        /// <summary>
        /// Does the seletion
        /// </summary>
        /// <param name="range"></param>
        private void DoSelection(MatrixRangeAbstract[] range)
        {
            // Each non-null slot is turned into an index list with GetList; both slots null sends
            // two nulls, which clears the texts and the grid selection, while a null array does
            // nothing.
            if (range != null)
            {
                if (range[0] != null && range[1] == null)
                {
                    List<int>[] data = new List<int>[2];
                    data[0] = range[0].GetList();
                    this.DoSelection(data);
                }
                else if (range[0] == null && range[1] != null)
                {
                    List<int>[] data = new List<int>[2];
                    data[1] = range[1].GetList();
                    this.DoSelection(data);
                }
                else if (range[0] != null && range[1] != null)
                {
                    List<int>[] data = new List<int>[2];
                    data[0] = range[0].GetList();
                    data[1] = range[1].GetList();
                    this.DoSelection(data);
                }
                else
                {
                    List<int>[] data = new List<int>[2];  
                    this.DoSelection(data);
                }
            }
        }
        /// <summary>
        /// Returns the list of matrix range updated within in the editor
        /// </summary>
        /// <returns></returns>
        public List<MatrixRangeAbstract> GetRanges()
        {
            // Null until OK has been pressed; holds the sets chosen or written by AddMatrixRange.
            return this.listRange;
        }
        #endregion
        //Loads the matrix into the grid
        private void LoadMatrix(IMatrix matrix)
        {
            // If the whole matrix has type numceric only the flag is set and no category entries
            // are added; otherwise each column of that type becomes an entry.
            if (matrix.GetDataType() == DataType.numceric)
            {
                this.hasCategoryColumn = true;
            }
            else
            {
                for (int i = 0; i < matrix.GetSize(1); i++)
                    if (matrix.GetColumnDataType(i) == DataType.numceric)
                    {
                        this.hasCategoryColumn = true;
                        //Categories are stored onlu in the level 0 headers. So it can be fetched and added to the combobox
                        object headerdata = matrix.GetHeader(1, 0, i);
                        string value = headerdata == null ? string.Empty : headerdata.ToString();
                        CategoryData data;
                        data.value = value == string.Empty ? string.Format("{0}", i + matrix.GetHeaderCount(0)) : value;
                        data.row = -1;
                        data.col = i;
                        this.cmbCategory.Items.Add(data);
                    }
            }

            // Nothing is chosen at start, so no category selection runs until the user picks one.
            this.cmbCategory.SelectedIndex = -1;
            this.cmbCondition.SelectedIndex = -1;
            this.cmbCategoryValue.SelectedIndex = -1;
            this.grdControl.SetMatrix(matrix);
            this.rowCount = (int)matrix.GetSize(0);
            this.columnCount = (int)matrix.GetSize(1);
            int rowheaderIndx = matrix.GetHeaderCount(0);
            int colheaderIndx = matrix.GetHeaderCount(1);
            // Parsers accept 1-based positions; with 10 rows and 4 columns, row inputs take 1 to
            // 10 and column inputs 1 to 4.
            ChangeRangeParserMaxMinValue(rowCount, 0 +1, columnCount , 0 +1);
            this.stsSize.Text = string.Format("Rows {0}  Columns {1}", this.rowCount, this.columnCount);
        }
        /// <summary>
        /// Read from the grid by reflection; AddRowSet and AddColumnSet stamp it on every new set.
        /// </summary>
        public int LayerIndex
        {
            get
            {
                return Convert.ToInt32(grdControl.GetType().GetProperty("LayerIndex").GetValue(grdControl, null));
            }
        }
        //Here all the controls equired for the grid 
        //view are instantiated
        private void InitializeControl(IMatrixViewer grdviewer)
        {
            // The viewer must also be a Control, since it is cast and docked into pnlGrid.
            this.grdControl = grdviewer;

            Control mygridControl = (Control)this.grdControl;
            mygridControl.Dock = DockStyle.Fill;
            // Called by name with no arguments, so the grid type must have a parameterless
            // DisableDeleteAction method.
            this.grdControl.GetType().GetMethod("DisableDeleteAction").Invoke(this.grdControl, null);

            EventInfo ev = this.grdControl.GetType().GetEvent("UpdateRange");
            // Bound by method name, so the event's delegate type decides which OnUpdatedRange
            // overload is used: two string arrays or two strings.
            Delegate del = Delegate.CreateDelegate(ev.EventHandlerType, this, "OnUpdatedRange");
            ev.AddEventHandler(this.grdControl, del);

            EventInfo ev1 = this.grdControl.GetType().GetEvent("SelectionChanged");
            // The grid's SelectionChanged delegate must take one int, matching
            // OnSelectionChanged(int type).
            Delegate del1 = Delegate.CreateDelegate(ev1.EventHandlerType, this, "OnSelectionChanged");
            ev1.AddEventHandler(this.grdControl, del1);

            this.pnlGrid.Controls.Add(mygridControl);
            // Typing in either range parser reaches OnAfterEdit, which pushes the typed indices to
            // the grid.
            this.rngRowRange.AfterEdit += new RangeParserControl.AfterEditHandler(OnAfterEdit);
            this.rngColumnRange.AfterEdit += new RangeParserControl.AfterEditHandler(OnAfterEdit);

            // Null keep-out text shows as empty; when keep-out is hidden the fields are disabled,
            // and AddMatrixRange skips disabled fields.
            if (isKeeputVisible)
            {
                string keepout = matrix.GetKeepOut(0);
                this.rngRowKeepout.Text = keepout == null ? string.Empty : keepout;
                keepout = matrix.GetKeepOut(1);
                this.rngColumnKeepout.Text = keepout == null ? string.Empty : keepout;
            }
            else
            {
                this.rngRowKeepout.Enabled = false;
                this.rngColumnKeepout.Enabled = false;
            }
        }
        /// <summary>
        /// Applies the same bounds to the selection parser and the keep-out parser of each axis.
        /// </summary>
        private void ChangeRangeParserMaxMinValue(int rowmax, int rowmin, int colmax, int colmin)
        {
            this.rngRowRange.MaxValue = rowmax;
            this.rngRowKeepout.MaxValue = rowmax;
            this.rngColumnKeepout.MaxValue = colmax;
            this.rngColumnRange.MaxValue = colmax;
            this.rngRowKeepout.MinValue = rowmin;
            this.rngColumnKeepout.MinValue = colmin;
            this.rngRowRange.MinValue = rowmin;
            this.rngColumnRange.MinValue = colmin;
        }
        //Executed after edit is done using the rangeparsercontrol
        private void OnAfterEdit(bool isValid)
        {
            // Invalid edits change nothing; both texts empty turns off grid highlighting and keeps
            // the old grid selection.
            if (isValid)
            {
                string rowranges = this.rngRowRange.Text;
                string colranges = this.rngColumnRange.Text;
                if (rowranges == string.Empty && colranges == string.Empty)
                {
                    this.grdControl.GetType().GetProperty("IsHighlight").SetValue(this.grdControl, false, null);
                    return;
                }

                // Index lists are taken from the parsers before any mode-specific trimming below.
                List<int> rowlist = rngRowRange.GetRangeList();
                List<int> collist = rngColumnRange.GetRangeList();
                // In Row mode the column list is emptied, so only rows reach the grid.
                if (SelectionType == (int)SelectionMode.Row)
                {
                    char[] values = rowranges.ToCharArray();
                    StringBuilder strbldr = new StringBuilder();
                    for (int i = values.Length - 1; i >= 0; i--)
                        if (char.IsNumber(values[i]))
                            strbldr.Insert(0, values[i]);
                        else
                            break;
                    rowranges = strbldr.ToString();
                    colranges = string.Empty;
                    collist.Clear();
                }
                else if (SelectionType == (int)SelectionMode.Column)
                {
                    char[] values = colranges.ToCharArray();
                    StringBuilder strbldr = new StringBuilder();
                    for (int i = values.Length - 1; i >= 0; i--)
                        if (char.IsNumber(values[i]))
                            strbldr.Insert(0, values[i]);
                        else
                            break;
                    colranges = strbldr.ToString();
                    rowranges = string.Empty;
                    rowlist.Clear();
                }

                // Called through reflection on the grid's own SetSelection with a new two-slot
                // array of the parsed lists.
                this.grdControl.GetType().GetMethod("SetSelection").Invoke(this.grdControl, 
                    new object[]{
                        new List<int>[]{
                        rowlist, collist
                      }
                    });
                this.stsSelectionCount.Text = string.Format("Selected Rows {0}  Selected Columns {1}", rowlist.Count, collist.Count);
            }
        }
        //Executed after selecting using the grid.
        //Updates the rangeparserControl
        private void OnUpdatedRange(string[] rowRanges, string[] columnRanges)
        {
            // Joins the grid's range pieces with commas, e.g. {"1-3","5"} gives "1-3,5"; a null
            // array leaves that axis's text as it was.
            string stringRange = string.Empty;
            if (rowRanges != null)
            {
                for (int i = 0; i < rowRanges.Length; i++)
                    if (i != rowRanges.Length - 1)
                        stringRange = stringRange + rowRanges[i] + ",";
                    else
                        stringRange += rowRanges[i];
                this.rngRowRange.Text = stringRange;
                stringRange = string.Empty;
            }

            if (columnRanges != null)
            {
                for (int i = 0; i < columnRanges.Length; i++)
                    if (i != columnRanges.Length - 1)
                        stringRange = stringRange + columnRanges[i] + ",";
                    else
                        stringRange += columnRanges[i];
                this.rngColumnRange.Text = stringRange;
            }
            // Counts come from re-parsing both texts, so an axis the grid did not report keeps its
            // earlier count.
            this.stsSelectionCount.Text = string.Format("Selected Rows: {0}  Selected Columns: {1}", RangeParserControl.GetList(this.rngRowRange.Text).Count, RangeParserControl.GetList(this.rngColumnRange.Text).Count);
        }
        //Executed after selecting using the grid.
        //Updates the rangeparserControl
        private void OnUpdatedRange(string rowRanges, string columnRanges)
        {
            // Same as the array overload but the grid already supplies joined text; a null string
            // leaves that axis unchanged.
            string stringRange = string.Empty;
            if (rowRanges != null)
            {
                this.rngRowRange.Text = rowRanges;
                stringRange = string.Empty;
            }

            if (columnRanges != null)
            {
                this.rngColumnRange.Text = columnRanges;
            }
          
            this.stsSelectionCount.Text = string.Format("Selected Rows: {0}  Selected Columns: {1}", RangeParserControl.GetList(this.rngRowRange.Text).Count, RangeParserControl.GetList(this.rngColumnRange.Text).Count);
        }

        //Validates if the ok button
        //should be enabled or not
        private void ValidateOK()
        {
            // OK is enabled when either range text has content or when any set exists in either
            // combo, so stored sets alone keep it enabled.
            if (this.rngColumnRange.Text != string.Empty || this.rngRowRange.Text != string.Empty)
                btnOK.Enabled = true;
            else if (cmbRow.Items.Count > 0 || cmbColumn.Items.Count > 0)
                btnOK.Enabled = true;
            else
                btnOK.Enabled = false;
        }

        //On selectionChange of the grid
        //It deslects the combo boxes
        private void OnSelectionChanged( int type)
        {
            //Deselecting the combo box when the grid selection changes
            if (this.cmbCategory.SelectedIndex != -1)
            {
                // Each category control is cleared with its handler detached, so CategorySelection
                // does not rerun and overwrite the grid selection just made.
                this.cmbCategory.SelectedIndexChanged -= new EventHandler(cmbCategory_SelectedIndexChanged);
                this.cmbCategory.SelectedIndex = -1;
                this.cmbCategory.SelectedIndexChanged += new EventHandler(cmbCategory_SelectedIndexChanged);
            }

            if (this.cmbCondition.SelectedIndex != -1)
            {
                this.cmbCondition.SelectedIndexChanged -= new EventHandler(cmbCondition_SelectedIndexChanged);
                this.cmbCondition.SelectedIndex = -1;
                this.cmbCondition.SelectedIndexChanged += new EventHandler(cmbCondition_SelectedIndexChanged);
            }

            if (this.cmbCategoryValue.SelectedIndex != -1)
            {
                this.cmbCategoryValue.SelectedIndexChanged -= new EventHandler(cmbCategoryValue_SelectedIndexChanged);
                this.cmbCategoryValue.SelectedIndex = -1;
                // Removing the data source empties the value list;
                // cmbCategory_SelectedIndexChanged fills it again.
                this.cmbCategoryValue.DataSource = null;
                this.cmbCategoryValue.SelectedIndexChanged += new EventHandler(cmbCategoryValue_SelectedIndexChanged);
            }

            //Switches the control to row selection
            if (SelectionType == (int)SelectionMode.BaseMean || SelectionType == (int)SelectionMode.Row)
            {  
                // Row-like modes disable the column inputs and force the special intervals to
                // Sample.
                this.ChangeControlAsRowSelection();
            }
            //Switches the control to column selection
            else if (SelectionType == (int)SelectionMode.PCA || SelectionType == (int)SelectionMode.Column)
            {
                // Column-like modes disable the row inputs and force the special intervals to
                // Variable.
                this.ChangeControlAsColumnSelection();
            }
            else if (SelectionType == (int)SelectionMode.All) //Switches to either rows or column selection
            {
                // In All mode a row change clears the column text and a column change clears the
                // row text, then returns; the resets below run only when type is neither 0 nor 1.
                if (type == 0) // if selection changed on rows
                {
                    this.rngColumnRange.Text = "";
                    return;
                }
                else if (type == 1) // if selection changed on column
                {
                    this.rngRowRange.Text = "";
                    return;
                }
                this.nupdnEvery.ValueChanged -= new EventHandler(nupdnEvery_ValueChanged);
                this.nupdnEvery.Value = 0;
                this.nupdnEvery.ValueChanged += new EventHandler(nupdnEvery_ValueChanged);
                this.nupdnStartingFrom.Value = 1;
                this.nupdnRandom.Value = 0;
            }
        }

        //Changes the controls as per the selection type
        private void ChangeControlAsRowSelection()
        {
            // The type combos are set with their handlers detached so no conditional or random
            // selection runs; Every is reset silently, while StartingFrom and Random are set with
            // handlers attached, so if their ValueChanged fires the current selection is cleared.
            this.rngColumnRange.Enabled = false;
            this.rngColumnRange.Text = string.Empty;
            this.lblColumns.Enabled = false;
            this.cmbColumn.Enabled = false;
            this.cmbType.Enabled = false;
            this.cmbRType.Enabled = false;
            this.cmbType.SelectedIndexChanged -= new EventHandler(cmbType_SelectedIndexChanged);
            this.cmbRType.SelectedIndexChanged -= new EventHandler(cmbRType_SelectedIndexChanged);
            if (cmbType.SelectedIndex != (int)RangeType.Sample)
                cmbType.SelectedIndex = (int)RangeType.Sample;
            if (cmbRType.SelectedIndex != (int)RangeType.Sample)
                cmbRType.SelectedIndex = (int)RangeType.Sample;
            this.cmbType.SelectedIndexChanged += new EventHandler(cmbType_SelectedIndexChanged);
            this.cmbRType.SelectedIndexChanged += new EventHandler(cmbRType_SelectedIndexChanged);

            this.nupdnEvery.ValueChanged -= new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnEvery.Value = 0;
            this.nupdnEvery.ValueChanged += new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnStartingFrom.Value = 1;
            this.nupdnRandom.Value = 0;
        }

        private void ChangeControlAsColumnSelection()
        {
            // Mirror of ChangeControlAsRowSelection for columns, forcing both type combos to
            // Variable.
            this.rngRowRange.Enabled = false;
            this.rngRowRange.Text = string.Empty;
            this.lblRowSet.Enabled = false;
            this.cmbRow.Enabled = false;
            this.cmbType.Enabled = false;
            this.cmbRType.Enabled = false;
            this.cmbType.SelectedIndexChanged -= new EventHandler(cmbType_SelectedIndexChanged);
            this.cmbRType.SelectedIndexChanged -= new EventHandler(cmbRType_SelectedIndexChanged);
            if (cmbType.SelectedIndex != (int)RangeType.Variable)
                cmbType.SelectedIndex = (int)RangeType.Variable;
            if (cmbRType.SelectedIndex != (int)RangeType.Variable)
                cmbRType.SelectedIndex = (int)RangeType.Variable;
            this.cmbType.SelectedIndexChanged += new EventHandler(cmbType_SelectedIndexChanged);
            this.cmbRType.SelectedIndexChanged += new EventHandler(cmbRType_SelectedIndexChanged);
            this.nupdnEvery.ValueChanged -= new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnEvery.Value = 0;
            this.nupdnEvery.ValueChanged += new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnStartingFrom.Value = 1;
            this.nupdnRandom.Value = 0;
        }
        //Validates the controls every inputs
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every and StartingFrom are capped by the row count for Sample and the column count
            // otherwise.
            if (this.cmbType.SelectedIndex == (int)RangeType.Sample)
            {
                this.nupdnEvery.Maximum = this.matrix.GetSize(0);
                this.nupdnStartingFrom.Maximum = this.matrix.GetSize(0);
            }
            else
            {
                this.nupdnEvery.Maximum = this.matrix.GetSize(1);
                this.nupdnStartingFrom.Maximum = this.matrix.GetSize(1);
            }
            // Only a user change (combo focused) reselects, so programmatic changes during binding
            // or mode switching leave the selection alone.
            if ((sender as ComboBox).Focused)
                this.DoConditionalSelection();
        }
        //Functionality over here
        private void DoConditionalSelection()
        {
            // Every 0 means off. Positions start at StartingFrom and step by Every, 0-based; e.g.
            // StartingFrom 2, Every 3, 10 rows gives 1, 4, 7.
            decimal every_value = this.nupdnEvery.Value;
            int every = int.Parse(every_value.ToString()); // gets the value of every
            if (every != 0)
            {
                bool isrow = true; // initial value a row
                int startingfrom = int.Parse(this.nupdnStartingFrom.Value.ToString()); //gets the startingfrom value
                // Sample selects rows; any other type selects columns, and the unused axis stays
                // null so its text is cleared.
                if (this.cmbType.SelectedIndex != (int)RangeType.Sample)
                    isrow = false; //if cmbType does not stand as row then turns to column
                List<int> rowlist = null;
                List<int> collist = null;
                if (isrow)
                {// does the row selection if Stype is a rowset
                    rowlist = new List<int>();
                    int rows = (int)this.matrix.GetSize(0);
                    for (int i = startingfrom - 1; i < rows; i += every)
                        rowlist.Add(i);
                }
                else
                { // does the column selection if Stype is a column type
                    collist = new List<int>();
                    int columns = (int)this.matrix.GetSize(1);
                    for (int i = startingfrom - 1; i < columns; i += every)
                        collist.Add(i);
                }
                this.DoSelection(
                        new List<int>[]{rowlist, collist}
                    );
            }
            else
            {
                // Every 0 clears both texts and the grid selection.
                this.rngRowRange.Text = string.Empty;
                this.rngColumnRange.Text = string.Empty;
                this.DoSelection(new List<int>[2]);
            }

            //After selection is performed it removes selection in the random number
            this.nupdnRandom.ValueChanged -= new EventHandler(nupdnRandom_ValueChanged);
            this.cmbCategory.SelectedIndexChanged -= new EventHandler(cmbCategory_SelectedIndexChanged);
            this.cmbCondition.SelectedIndexChanged -= new EventHandler(cmbCondition_SelectedIndexChanged);
            this.cmbCategoryValue.SelectedIndexChanged -= new EventHandler(cmbCategoryValue_SelectedIndexChanged);

            this.cmbCategory.SelectedIndex = -1;
            this.cmbCondition.SelectedIndex = -1;
            this.cmbCategoryValue.SelectedIndex = -1;
            this.cmbCategoryValue.DataSource = null;
            this.nupdnRandom.Value = 0;

            this.nupdnRandom.ValueChanged += new EventHandler(nupdnRandom_ValueChanged);
            this.cmbCategory.SelectedIndexChanged += new EventHandler(cmbCategory_SelectedIndexChanged);
            this.cmbCondition.SelectedIndexChanged += new EventHandler(cmbCondition_SelectedIndexChanged);
            this.cmbCategoryValue.SelectedIndexChanged += new EventHandler(cmbCategoryValue_SelectedIndexChanged);
        }

        //Validates the controls in every
        private void nupdnEvery_ValueChanged(object sender, EventArgs e)
        {
            // Every change recomputes the interval selection; 0 clears it.
            DoConditionalSelection();
        }

        //validates the control in startingfrom
        private void nupdnStartingFrom_ValueChanged(object sender, EventArgs e)
        {
            DoConditionalSelection();
        }

        //Does the selection upon category value change
        private void cmbCategoryValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CategorySelection();
        }

        /// <summary>
        /// Runs only with a category chosen; the chosen entry's column is scanned row by row.
        /// </summary>
        private void CategorySelection()
        {//Gets the category and sees which value or rather column has been selected and based on that selection it does selection
            List<int>[] list = new List<int>[2];
            if (this.cmbCategory.SelectedItem == null)
                return;
            CategoryData data = (CategoryData)cmbCategory.SelectedItem; //gets the categorydata
            int col = data.col;
            // Only a numceric column yields rows; otherwise both slots stay null and DoSelection
            // clears the selection.
            if (matrix.GetColumnDataType(col) == DataType.numceric)
            {
                list[0] = new List<int>();
               
                for (int i = 0; i < matrix.GetSize(0); i++)
                {
                    // Null cells compare as empty text; comparison is case-sensitive string
                    // comparison against the chosen value's text.
                    string val = matrix.GetElement(i, col) != null ? matrix.GetElement(i, col).ToString() : string.Empty;
                    // Condition index 0 ("=") keeps equal rows; any other index, including none,
                    // keeps differing rows. E.g. cells "A","B","A" with "=" and "A" select rows 0
                    // and 2.
                    if (cmbCondition.SelectedIndex == 0)
                    {
                        if (string.Compare(val, cmbCategoryValue.Text) == 0)
                            list[0].Add(i);
                    }
                    else
                    {
                        if (string.Compare(val, cmbCategoryValue.Text) != 0)
                            list[0].Add(i);
                    }
                }
            }

            this.DoSelection(list);
            if (this.rngColumnRange.Text != string.Empty)
                this.rngColumnRange.Text = string.Empty;
            //After selection is performed it removes selection in the Start from and every numericupdown controls
            this.nupdnRandom.ValueChanged -= new EventHandler(nupdnRandom_ValueChanged);
            this.nupdnEvery.ValueChanged -= new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnStartingFrom.ValueChanged -= new EventHandler(nupdnStartingFrom_ValueChanged);
            this.nupdnRandom.Value = 0;
            this.nupdnEvery.Value = 0;
            this.nupdnStartingFrom.Value = 1;
            this.nupdnStartingFrom.ValueChanged += new EventHandler(nupdnStartingFrom_ValueChanged);
            this.nupdnEvery.ValueChanged += new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnRandom.ValueChanged += new EventHandler(nupdnRandom_ValueChanged);
        }

        //Changes the grid selection upon category change
        //Populated the cmbCategoryValue with matrix category
        private void cmbCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A category with no condition defaults to "=" without running CategorySelection yet.
            if (this.cmbCondition.SelectedIndex == -1)
            {
                this.cmbCondition.SelectedIndexChanged -= new EventHandler(cmbCondition_SelectedIndexChanged);
                this.cmbCondition.SelectedIndex = 0;
                this.cmbCondition.SelectedIndexChanged += new EventHandler(cmbCondition_SelectedIndexChanged);
            }
            //Changes the category value with the categories present within the selected column
            CategoryData data = (CategoryData)this.cmbCategory.SelectedItem;
            int col = data.col;
            List<Category> _cat = null;
            int[] colIndx = null;
            // The matrix fills the category list for the column; assigning it as data source can
            // change the value selection and so run CategorySelection.
            this.matrix.GetCategory(col, ref _cat, ref colIndx);
            this.cmbCategoryValue.DataSource = _cat;
        }

        //Does the work based on condition change
        private void cmbCondition_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CategorySelection();
        }

        //Shows the tool tip value for the combo boxes
        private void cmbCondition_MouseEnter(object sender, EventArgs e)
        {
            // Shared by the three category combos to show their current text as a tooltip.
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
                this.tipValue.SetToolTip(cmb , cmb.Text);
        }

        private void nupdnRandom_ValueChanged(object sender, EventArgs e)
        {
            // The limit is the row count for Sample or the column count for Variable; more than
            // that returns early, which also stops the pick loop below from running forever.
            int maxv = 0;
            if (this.cmbRType.SelectedIndex == (int)RangeType.Sample)
                maxv = this.rowCount;
            else if (this.cmbRType.SelectedIndex == (int)RangeType.Variable)
                maxv = this.columnCount;
            if ((int)this.nupdnRandom.Value > maxv)
                return;

            //Removes the events
            this.nupdnEvery.ValueChanged -= new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnStartingFrom.ValueChanged -= new EventHandler(nupdnStartingFrom_ValueChanged);
            this.cmbType.SelectedIndexChanged -= new EventHandler(cmbType_SelectedIndexChanged);
            this.cmbCategory.SelectedIndexChanged -= new EventHandler(cmbCategory_SelectedIndexChanged);
            this.cmbCondition.SelectedIndexChanged -= new EventHandler(cmbCondition_SelectedIndexChanged);
            this.cmbCategoryValue.SelectedIndexChanged -= new EventHandler(cmbCategoryValue_SelectedIndexChanged);

            //Fixes initial value
            this.nupdnEvery.Value = 0;
            this.nupdnStartingFrom.Value = 1;
            this.cmbCategory.SelectedIndex = -1;
            this.cmbCondition.SelectedIndex = -1;
            this.cmbCategoryValue.SelectedIndex = -1;
            this.cmbCategoryValue.DataSource = null;

            //Generates a random index
            Random rand = new Random();
            int counter = 0;
            List<int> list = new List<int>();
            if ((int)this.nupdnRandom.Value != 0)
            {
                // Draws until Value distinct indices from 0 to maxv-1 are collected, rejecting
                // repeats; e.g. Value 3 with 10 rows gives three different rows. Value 0 gives an
                // empty list, which clears the selection.
                do
                {
                    int ri = rand.Next(0, maxv);
                    if (!list.Contains(ri))
                    {
                        list.Add(ri);
                        counter++;
                    }
                } while (counter < (int)this.nupdnRandom.Value);
            }

            // The picks go to rows for Sample and to columns for Variable; the other axis is
            // cleared.
            if (this.cmbRType.SelectedIndex == (int)RangeType.Sample)
            {
                this.DoSelection(
                    new List<int>[] { list, null }
               );
            }
            else if (this.cmbRType.SelectedIndex == (int)RangeType.Variable)
            {
                this.DoSelection(
                    new List<int>[] { null, list }
               );
            }

            this.cmbCategory.SelectedIndexChanged += new EventHandler(cmbCategory_SelectedIndexChanged);
            this.cmbCondition.SelectedIndexChanged += new EventHandler(cmbCondition_SelectedIndexChanged);
            this.cmbCategoryValue.SelectedIndexChanged += new EventHandler(cmbCategoryValue_SelectedIndexChanged);
            this.nupdnEvery.ValueChanged += new EventHandler(nupdnEvery_ValueChanged);
            this.nupdnStartingFrom.ValueChanged += new EventHandler(nupdnStartingFrom_ValueChanged);
            this.cmbType.SelectedIndexChanged += new EventHandler(cmbType_SelectedIndexChanged);
        }

        //On selecting a graph datasource rangeabstract it selects the rowrange
        private void cmbRow_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A chosen set is remembered and its range copied into the row text; the grid then
            // shows that row text plus whatever column text is present.
            MatrixRangeAbstract _rana = cmbRow.SelectedItem as MatrixRangeAbstract;
            if (_rana != null)
            {
                this.lastrowsetselecion = this.cmbRow.SelectedIndex;
                this.rngRowRange.Text = _rana.Range;
            }
            var t0 = RangeParserControl.GetList(this.rngRowRange.Text);
            var t1 = RangeParserControl.GetList(this.rngColumnRange.Text);
            this.DoSelection(
                new List<int>[] { t0, t1 }
                );
        }
        //On selecting a gData provider it selects the columnrange
        private void cmbColumn_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Column counterpart of cmbRow_SelectedIndexChanged.
            MatrixRangeAbstract _rana = cmbColumn.SelectedItem as MatrixRangeAbstract;
            if (_rana != null)
            {
                this.rngColumnRange.Text = _rana.Range;
                this.lastcolselection = this.cmbColumn.SelectedIndex;
            }
            var t0 = RangeParserControl.GetList(this.rngRowRange.Text);
            var t1 = RangeParserControl.GetList(this.rngColumnRange.Text);
            this.DoSelection(
                new List<int>[] { t0, t1 }
                );
        }

        //Checks and generates auotmatic default name
        public string GenerateDefaultText(ComboBox box, string text)
        {
            // Finds the first free name: text, then text(1), text(2)...; e.g. with "Rowset" and
            // "Rowset(1)" taken it returns "Rowset(2)". Every item must be a MatrixRangeAbstract.
            string textorg = text;
            int counter = 1;
            while (true)
            {
                bool _found = false;
                for (int i = 0; i < box.Items.Count; i++)
                {
                    MatrixRangeAbstract _mr = box.Items[i] as MatrixRangeAbstract;
                    if (_mr.Name.CompareTo(text) == 0)
                    {
                        _found = true;
                        break;
                    }
                }
                if (!_found)
                    break;
                text = string.Format("{0}({1})", textorg, counter);
                counter++;
            }
           
            // Clearing the selection marks a new set; AddRowSet and AddColumnSet later read the
            // typed combo text as its name.
            box.SelectedItem = null;
            box.Text = text;
            return text;
        }
        
        private void cmbRow_Validated(object sender, EventArgs e)
        {
        }

        private void cmbColumn_Validated(object sender, EventArgs e)
        {
        }

        private void cmbRType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Random's limit follows the chosen axis and the random selection is redone on that
            // axis when the current count fits.
            if (this.cmbRType.SelectedIndex == (int)RangeType.Sample)
            {
                this.nupdnRandom.Maximum = this.rowCount;
                if ((int)nupdnRandom.Value <= this.rowCount)
                {
                    nupdnRandom_ValueChanged(null, null);
                }
            }
            else
            {
                this.nupdnRandom.Maximum = this.columnCount;
                if ((int)nupdnRandom.Value <= this.columnCount)
                {
                    nupdnRandom_ValueChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Wired to both range parsers' TextChanged.
        /// </summary>
        private void rangeSelection_TextChanged(object sender, EventArgs e)
        {
            this.ValidateOK();
        }
        #region Add and Editing Ranges

        /// <summary>
        /// Performs the work of adding Rowset
        /// </summary>
        private MatrixRangeAbstract AddRowSet()
        { //if it is already added then fetch it, else create new matrixrow range and return it
            // An already selected set is returned unchanged; its Range is not refreshed from the
            // text here.
            if (cmbRow.SelectedItem != null)
                return cmbRow.SelectedItem as MatrixRangeAbstract;
            // New sets take the current layer, the row text as range and the combo's typed text as
            // name, and become the current set.
            MatrixRangeAbstract newrow = new MatrixRowRange();
            newrow.LayerIndex = this.LayerIndex;
            newrow.Range = this.rngRowRange.Text;
            newrow.NamewithRange = false;
            newrow.Name = this.cmbRow.Text;
            this.cmbRow.Items.Add(newrow);
            this.lastrowsetselecion = this.cmbRow.Items.Count - 1;
            return newrow;
        }

        /// <summary>
        /// Performs the adding column range
        /// </summary>
        private MatrixRangeAbstract AddColumnSet()
        { //if it is already added then fetch it, else create new matrixcolumn range and return it
            if (cmbColumn.SelectedItem != null)
                return cmbColumn.SelectedItem as MatrixRangeAbstract;
            MatrixRangeAbstract newcol = new MatrixColumnRange();
            newcol.LayerIndex = this.LayerIndex;
            newcol.Range = this.rngColumnRange.Text;
            newcol.NamewithRange = false;
            newcol.Name = this.cmbColumn.Text;
            this.cmbColumn.Items.Add(newcol);
            this.lastcolselection = this.cmbColumn.Items.Count - 1;
            return newcol;
        }
        //Edit Rowset
        private void EditRowSet(MatrixRangeAbstract row)
        {
            // Copies the edited text and the typed name onto an existing set.
            row.Range = this.rngRowRange.Text;
            row.NamewithRange = false;
            row.Name = this.cmbRow.Text;
        }
        //Edits Columnset
        private void EditColumnSet(MatrixRangeAbstract col)
        {
            col.Range = this.rngColumnRange.Text;
            col.NamewithRange = false;
            col.Name = this.cmbColumn.Text;
        }
        #endregion

        //Does selects or generates new name for the controls
        private void btnNew_Click(object sender, EventArgs e)
        {
            // Only axes with text get a fresh name, index -1 and cleared text; the grid selection
            // is cleared afterwards for both axes.
            if (this.rngRowRange.Text != string.Empty)
            {
                this.GenerateDefaultText(this.cmbRow, "Rowset");
                this.lastrowsetselecion = -1;
                this.rngRowRange.Text = string.Empty;
            }
            if (this.rngColumnRange.Text != string.Empty)
            {
                this.GenerateDefaultText(this.cmbColumn, "Columnset");
                this.lastcolselection = -1;
                this.rngColumnRange.Text = string.Empty;
            }
            this.DoSelection(new MatrixRangeAbstract[2]);
        }

        //Updates the rangeparser with graph datasource
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            string rowrange = this.rngRowRange.Text;
            string colrange = this.rngColumnRange.Text;
            if (rowrange.CompareTo(string.Empty) != 0)
            {
                // An existing set is edited at lastrowsetselecion, which
                // cmbRow_SelectedIndexChanged keeps equal to the selected index; writing it back
                // to Items refreshes its shown text.
                if (cmbRow.SelectedIndex != -1)
                { //if rowset does not exist adds it else updates
                    MatrixRangeAbstract rm = cmbRow.Items[lastrowsetselecion] as MatrixRangeAbstract;
                    this.EditRowSet(rm);
                    cmbRow.Items[lastrowsetselecion] = rm;
                }
                else
                    AddRowSet();
            }
            if (colrange.CompareTo(string.Empty) != 0)
            {
                if (cmbColumn.SelectedIndex != -1)
                {//if column set does not exist adds it else updates
                    MatrixRangeAbstract rm = cmbColumn.Items[lastcolselection] as MatrixRangeAbstract;
                    this.EditColumnSet(rm);
                    cmbColumn.Items[lastcolselection] = rm;
                }
                else
                    this.AddColumnSet();
            }
            //After updation is done it resets the selection in order to have new rowset readily available
            this.btnNew_Click(null, null); //Selects new rangeset if possible
        }
        #region Operations
      
        //Closes the form performs the work of adding the datasource
        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK has DialogResult OK, so the form closes after this handler returns.
            this.AddMatrixRange();
        }
        //Form has been closed
        private void btnClose_Click(object sender, EventArgs e)
        {
            //Resets the rangenames
            for (int i = 0; i < cmbRow.Items.Count; i++)
            {
                // Restores the flag on every set the editor cleared it on, before cancelling.
                MatrixRangeAbstract mr = cmbRow.Items[i] as MatrixRangeAbstract;
                if (mr != null) mr.NamewithRange = true;
            }
            for (int i = 0; i < cmbColumn.Items.Count; i++)
            {
                MatrixRangeAbstract mr = cmbColumn.Items[i] as MatrixRangeAbstract;
                if (mr != null) mr.NamewithRange = true;
            }
            this.DialogResult = DialogResult.Cancel;
        }

        //Deselects grid selection and removes grid highlights
        //and then finally closes the form performing the work of adding the datasource
        private void AddMatrixRange()
        {
            MatrixRowRange rr = new MatrixRowRange();
            MatrixColumnRange cr = new MatrixColumnRange();
            //Removes event that might fire during when ok is pressed
            this.cmbRow.SelectedIndexChanged -= new EventHandler(cmbRow_SelectedIndexChanged);
            this.cmbColumn.SelectedIndexChanged -= new EventHandler(cmbColumn_SelectedIndexChanged);

            // Keep-out text is stored only when the field is enabled, and is passed even when
            // empty.
            if (this.rngRowKeepout.Enabled && this.rngRowKeepout.Text != null)
                matrix.AddKeepOut(this.rngRowKeepout.Text, (int)Dimension.Row, false);
            if (this.rngColumnKeepout.Enabled && this.rngColumnKeepout.Text != null)
                matrix.AddKeepOut(this.rngColumnKeepout.Text, (int)Dimension.Col, false);

            // A new list on each OK, so GetRanges holds only this run's result.
            this.listRange = new List<MatrixRangeAbstract>();
            MatrixRangeAbstract _row = null;
            MatrixRangeAbstract _col = null;
            //if rowrange has text and the last row range has been selected
            if (this.rngRowRange.Text.CompareTo(string.Empty) != 0)
            {
                // A stored set is edited in place; -1 makes AddRowSet create one, or return the
                // selected set if one is chosen.
                if (this.lastrowsetselecion != -1)
                { //If rowset exists then updates it and returns the updated one
                    MatrixRangeAbstract rm = cmbRow.Items[this.lastrowsetselecion] as MatrixRowRange;
                    this.EditRowSet(rm);
                    _row = rm;
                }
                else
                    _row = AddRowSet(); //else adds a new rowset
            }
            else
            {
                // With empty row text the selected set, if any, is returned unchanged.
                MatrixRangeAbstract rm = cmbRow.SelectedItem as MatrixRowRange; //adds the old selected rowset
                if (rm != null)
                    _row = rm;
            }
            //if column range is not empty
            if (this.rngColumnRange.Text.CompareTo(string.Empty) != 0)
            {
                // Column counterpart of the row handling above.
                if (this.lastcolselection != -1)
                { // If column set exists it updates it and stores it in the _col variable back again
                    MatrixRangeAbstract rm = cmbColumn.Items[this.lastcolselection] as MatrixColumnRange;
                    this.EditColumnSet(rm);
                    _col = rm;
                }
                else
                    _col = this.AddColumnSet(); //Else calls add column method
            }
            else
            {
                MatrixRangeAbstract rm = cmbColumn.SelectedItem as MatrixColumnRange; //adds the old selected columnset
                if (rm != null)
                    _col = rm;
            }
            // Writes back by position: combo item i updates matrix range i's Name and Range when
            // it exists, otherwise the item is added to the matrix and the application. E.g. 2
            // stored row sets and 3 in the combo update two and add one.
            if (canSave) //Checks if it can alter the original ranges
            {
                if (SelectionType == (int)SelectionMode.BaseMean || SelectionType == (int)SelectionMode.Row)
                {//if its a selectionmode row
                    List<MatrixRowRange> ranges = this.matrix.GetRowRanges(); //gets the original rowranges and updates it
                    for (int i = 0; i < cmbRow.Items.Count; i++)
                    {
                        MatrixRangeAbstract _rana = cmbRow.Items[i] as MatrixRangeAbstract;
                        if (_rana != null)
                        {
                            if (i < ranges.Count)
                            { //if exists then update value or else add to the collection
                                ranges[i].Name = _rana.Name;
                                ranges[i].Range = _rana.Range;
                                ranges[i].NamewithRange = true;
                                this.listRange.Add(ranges[i]);
                            }
                            else
                            {
                                _rana.NamewithRange = true;
                                this.matrix.AddRange(_rana);
                                this.app.AddMatrixRange(_rana);
                                this.listRange.Add(_rana);
                            }
                        }
                    }
                }
                else if (SelectionType == (int)SelectionMode.PCA || SelectionType == (int)SelectionMode.Column)
                {//if its a selectionmode column
                    List<MatrixColumnRange> ranges1 = this.matrix.GetColumnRanges(); //Gets each ranges and updates the matrix columnset
                    for (int i = 0; i < cmbColumn.Items.Count; i++)
                    {
                        MatrixRangeAbstract _rana = cmbColumn.Items[i] as MatrixRangeAbstract;
                        if (_rana != null)
                        {
                            if (i < ranges1.Count)
                            {//if exists then update value or else add to the collection
                                ranges1[i].Name = _rana.Name;
                                ranges1[i].Range = _rana.Range;
                                ranges1[i].NamewithRange = true;
                                this.listRange.Add(ranges1[i]);
                            }
                            else
                            {
                                _rana.NamewithRange = true;
                                this.matrix.AddRange(_rana);
                                this.app.AddMatrixRange(_rana);
                                this.listRange.Add(_rana);
                            }
                        }
                    }
                }
                else if (SelectionType == (int)SelectionMode.All)
                { //selection mode both row and column for scatterplot
                    // All mode writes both row and column sets; counter holds the stored count
                    // taken before the loop.
                    List<MatrixRowRange> rowranges = this.matrix.GetRowRanges(); //gets the rowranges and updates them
                    int counter = rowranges.Count;
                    for (int i = 0; i < cmbRow.Items.Count; i++)
                    {
                        MatrixRangeAbstract _rana = cmbRow.Items[i] as MatrixRangeAbstract;
                        if (_rana != null)
                        {
                            if (i < counter)
                            {//if exists then update value or else add to the collection
                                rowranges[i].Name = _rana.Name;
                                rowranges[i].Range = _rana.Range;
                                rowranges[i].NamewithRange = true;
                                this.listRange.Add(rowranges[i]);
                            }
                            else
                            {
                                _rana.NamewithRange = true;
                                this.matrix.AddRange(_rana);
                                this.app.AddMatrixRange(_rana);
                                this.listRange.Add(_rana);
                            }
                        }
                    }


                    List<MatrixColumnRange> colranges = this.matrix.GetColumnRanges(); //then does the same for columns
                    counter = colranges.Count;
                    for (int i = 0; i < cmbColumn.Items.Count; i++)
                    {
                        MatrixRangeAbstract _rana = cmbColumn.Items[i] as MatrixRangeAbstract;
                        if (_rana != null)
                        {
                            if (i < counter)
                            {//if exists then update value or else add to the collection
                                colranges[i].Name = _rana.Name;
                                colranges[i].Range = _rana.Range;
                                colranges[i].NamewithRange = true;
                                this.listRange.Add(colranges[i]);
                            }
                            else
                            {
                                _rana.NamewithRange = true;
                                this.matrix.AddRange(_rana);
                                this.app.AddMatrixRange(_rana);
                                this.listRange.Add(_rana);
                            }
                        }
                    }
                }
            }
            else
            { // else updates rowrange and updates the listrange
                // Without saving, nothing is written to the matrix; only the current set(s) for
                // the mode are returned, with NamewithRange restored.
                if (SelectionType == (int)SelectionMode.BaseMean || SelectionType == (int)SelectionMode.Row)
                {
                    if (_row != null)
                    {
                        _row.NamewithRange = true;
                        this.listRange.Add(_row);
                    }
                }
                else if (SelectionType == (int)SelectionMode.PCA || SelectionType == (int)SelectionMode.Column)
                {
                    if (_col != null)
                    {
                        _col.NamewithRange = true;
                        this.listRange.Add(_col);
                    }
                }
                else
                {
                    if (_row != null)
                    {
                        _row.NamewithRange = true;
                        this.listRange.Add(_row);
                    }
                    if (_col != null)
                    {
                        _col.NamewithRange = true;
                        this.listRange.Add(_col);
                    }
                }
            }
        }
        #endregion

        #region Boiler plate codes
        //Used to display help
        protected override void WndProc(ref Message m)
        {
            // A click on the caption Help button shows the help page and is not passed on, so the
            // usual context-help mode does not start.
            if (m.Msg == WM_NCLBUTTONDOWN && m.WParam.ToInt32() == HTHELP)
            {
                this.ShowHelp();
            }
            else
                base.WndProc(ref m);
        }
        //Shows the helpcontent upon keypress
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees keys first: F1 shows help, F5 moves focus between
            // the grid and the set combos.
            if (e.KeyCode == Keys.F1)
                this.ShowHelp();
            else if (e.KeyCode == Keys.F5)
            {
                if (this.grdControl.Focused)
                { //if the focus is on the grid own upon pressing F5 focus goes to the rowset control
                    // From the grid, focus goes to the row set when row text exists, else to the
                    // column set.
                    if (rngRowRange.Text.CompareTo(string.Empty) == 0)
                        this.cmbColumn.Select();
                    else
                        this.cmbRow.Select();
                }
                else
                    this.grdControl.Focus();
            }
        }
        private void ShowHelp()
        {
            // The help topic path and page are fixed here and resolved by the application.
            app.ShowHelp(@"Application framework\menu2-edit", "range.htm");
        }
        #endregion

        private void label4_Click(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Wired to btnClose_Click and set as CancelButton, so Esc also restores the set names
        /// before closing.
        /// </summary>
        private Button btnCancel;
        /// <summary>
        /// Has DialogResult OK and is the AcceptButton, so Enter also runs AddMatrixRange and
        /// closes the form.
        /// </summary>
        private Button btnOK;
        private Panel pnlGrid;
        private StatusStrip statDimension;
        private GroupBox grpSelection;
        private Label lblRows;
        private Label lblColumns;
        private GroupBox grpRange;
        private GroupBox groupBox2;
        private Label lblColumnSet;
        /// <summary>
        /// The designer items are replaced in Load by binding to typeList.
        /// </summary>
        private ComboBox cmbType;
        /// <summary>
        /// 0 turns the interval off; the designer maximum of 1000 is replaced in Load by the row
        /// count.
        /// </summary>
        private NumericControl nupdnEvery;
        private Label label3;
        /// <summary>
        /// 1-based start with minimum 1; DoConditionalSelection subtracts one.
        /// </summary>
        private NumericControl nupdnStartingFrom;
        private ComboBox cmbCategoryValue;
        /// <summary>
        /// Holds "=" at index 0 and "&lt;&gt;" at index 1; CategorySelection treats any index other
        /// than 0 as "&lt;&gt;".
        /// </summary>
        private ComboBox cmbCondition;
        private ComboBox cmbCategory;
        /// <summary>
        /// Number of random indices to pick; 0 clears the random selection.
        /// </summary>
        private NumericControl nupdnRandom;
        private ToolTip tipValue;
        /// <summary>
        /// Items are MatrixRangeAbstract sets; the editable text names a new set.
        /// </summary>
        private ComboBox cmbRow;
        private Label lblRowSet;
        private Label lblEvery;
        private Label label1;
        private Label label4;
        private Label lblCategory;
        private Label label5;
        private ComboBox cmbColumn;
        private ComboBox cmbRType;
        private GroupBox grpKeepOut;
        private Label label2;
        private Label label6;
        private RangeParserControl rngColumnKeepout;
        private RangeParserControl rngRowKeepout;
        /// <summary>
        /// Row selection text; its TextChanged reruns ValidateOK and its AfterEdit pushes the
        /// parsed rows to the grid.
        /// </summary>
        private RangeParserControl rngRowRange;
        private RangeParserControl rngColumnRange;
        /// <summary>
        /// Wired to btnNew_Click.
        /// </summary>
        private Button btnReset;
        private Button btnUpdate;
        private ToolStripStatusLabel stsSize;
        /// <summary>
        /// A spring label that pushes the selection count to the right end of the status strip.
        /// </summary>
        private ToolStripStatusLabel dummy;
        private ToolStripStatusLabel stsSelectionCount;
        private Panel panel1;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Builds and lays out the controls and registers the event handlers used above; the
        /// constructor calls it before InitializeControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.pnlGrid = new Panel();
            this.statDimension = new StatusStrip();
            this.stsSize = new ToolStripStatusLabel();
            this.dummy = new ToolStripStatusLabel();
            this.stsSelectionCount = new ToolStripStatusLabel();
            this.grpSelection = new GroupBox();
            this.rngRowRange = new RangeParserControl();
            this.rngColumnRange = new RangeParserControl();
            this.lblRows = new Label();
            this.lblColumns = new Label();
            this.grpRange = new GroupBox();
            this.cmbColumn = new ComboBox();
            this.lblRowSet = new Label();
            this.cmbRow = new ComboBox();
            this.lblColumnSet = new Label();
            this.groupBox2 = new GroupBox();
            this.label4 = new Label();
            this.cmbRType = new ComboBox();
            this.label5 = new Label();
            this.lblCategory = new Label();
            this.label1 = new Label();
            this.nupdnRandom = new NumericControl();
            this.lblEvery = new Label();
            this.cmbCategoryValue = new ComboBox();
            this.cmbCondition = new ComboBox();
            this.cmbCategory = new ComboBox();
            this.label3 = new Label();
            this.cmbType = new ComboBox();
            this.nupdnStartingFrom = new NumericControl();
            this.nupdnEvery = new NumericControl();
            this.tipValue = new ToolTip(this.components);
            this.grpKeepOut = new GroupBox();
            this.rngColumnKeepout = new RangeParserControl();
            this.rngRowKeepout = new RangeParserControl();
            this.label2 = new Label();
            this.label6 = new Label();
            this.btnReset = new Button();
            this.btnUpdate = new Button();
            this.panel1 = new Panel();
            this.statDimension.SuspendLayout();
            this.grpSelection.SuspendLayout();
            this.grpRange.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRandom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnStartingFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnEvery)).BeginInit();
            this.grpKeepOut.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(568, 471);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(78, 25);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnClose_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(462, 471);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(78, 25);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // pnlGrid
            // 
            this.pnlGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlGrid.Location = new System.Drawing.Point(8, 12);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Size = new System.Drawing.Size(446, 486);
            this.pnlGrid.TabIndex = 8;
            // 
            // statDimension
            // 
            this.statDimension.Items.AddRange(new ToolStripItem[] {
            this.stsSize,
            this.dummy,
            this.stsSelectionCount});
            this.statDimension.Location = new System.Drawing.Point(0, 506);
            this.statDimension.Name = "statDimension";
            this.statDimension.Size = new System.Drawing.Size(658, 22);
            this.statDimension.TabIndex = 9;
            // 
            // stsSize
            // 
            this.stsSize.Name = "stsSize";
            this.stsSize.Size = new System.Drawing.Size(0, 17);
            // 
            // dummy
            // 
            this.dummy.AutoSize = false;
            this.dummy.Name = "dummy";
            this.dummy.Size = new System.Drawing.Size(728, 17);
            this.dummy.Spring = true;
            // 
            // stsSelectionCount
            // 
            this.stsSelectionCount.Name = "stsSelectionCount";
            this.stsSelectionCount.Size = new System.Drawing.Size(0, 17);
            // 
            // grpSelection
            // 
            this.grpSelection.Controls.Add(this.rngRowRange);
            this.grpSelection.Controls.Add(this.rngColumnRange);
            this.grpSelection.Controls.Add(this.lblRows);
            this.grpSelection.Controls.Add(this.lblColumns);
            this.grpSelection.Location = new System.Drawing.Point(4, 80);
            this.grpSelection.Name = "grpSelection";
            this.grpSelection.Size = new System.Drawing.Size(184, 71);
            this.grpSelection.TabIndex = 1;
            this.grpSelection.TabStop = false;
            this.grpSelection.Text = "Interval";
            // 
            // rngRowRange
            // 
            this.rngRowRange.IsSingleSelection = false;
            this.rngRowRange.Location = new System.Drawing.Point(52, 16);
            this.rngRowRange.MaxValue = 0;
            this.rngRowRange.MinValue = 0;
            this.rngRowRange.Name = "rngRowRange";
            this.rngRowRange.Size = new System.Drawing.Size(125, 20);
            this.rngRowRange.TabIndex = 1;
            this.rngRowRange.TextChanged += new EventHandler(this.rangeSelection_TextChanged);
            // 
            // rngColumnRange
            // 
            this.rngColumnRange.IsSingleSelection = false;
            this.rngColumnRange.Location = new System.Drawing.Point(52, 42);
            this.rngColumnRange.MaxValue = 0;
            this.rngColumnRange.MinValue = 0;
            this.rngColumnRange.Name = "rngColumnRange";
            this.rngColumnRange.Size = new System.Drawing.Size(125, 20);
            this.rngColumnRange.TabIndex = 3;
            this.rngColumnRange.TextChanged += new EventHandler(this.rangeSelection_TextChanged);
            // 
            // lblRows
            // 
            this.lblRows.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblRows.AutoSize = true;
            this.lblRows.Location = new System.Drawing.Point(5, 19);
            this.lblRows.Name = "lblRows";
            this.lblRows.Size = new System.Drawing.Size(34, 13);
            this.lblRows.TabIndex = 0;
            this.lblRows.Text = "Rows";
            // 
            // lblColumns
            // 
            this.lblColumns.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblColumns.AutoSize = true;
            this.lblColumns.Location = new System.Drawing.Point(5, 45);
            this.lblColumns.Name = "lblColumns";
            this.lblColumns.Size = new System.Drawing.Size(47, 13);
            this.lblColumns.TabIndex = 2;
            this.lblColumns.Text = "Columns";
            // 
            // grpRange
            // 
            this.grpRange.Controls.Add(this.cmbColumn);
            this.grpRange.Controls.Add(this.lblRowSet);
            this.grpRange.Controls.Add(this.cmbRow);
            this.grpRange.Controls.Add(this.lblColumnSet);
            this.grpRange.Location = new System.Drawing.Point(3, 3);
            this.grpRange.Name = "grpRange";
            this.grpRange.Size = new System.Drawing.Size(184, 71);
            this.grpRange.TabIndex = 0;
            this.grpRange.TabStop = false;
            this.grpRange.Text = "Range";
            // 
            // cmbColumn
            // 
            this.cmbColumn.Location = new System.Drawing.Point(54, 42);
            this.cmbColumn.Name = "cmbColumn";
            this.cmbColumn.Size = new System.Drawing.Size(125, 21);
            this.cmbColumn.TabIndex = 3;
            this.cmbColumn.Validated += new EventHandler(this.cmbColumn_Validated);
            this.cmbColumn.SelectedIndexChanged += new EventHandler(this.cmbColumn_SelectedIndexChanged);
            // 
            // lblRowSet
            // 
            this.lblRowSet.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblRowSet.AutoSize = true;
            this.lblRowSet.Location = new System.Drawing.Point(4, 18);
            this.lblRowSet.Name = "lblRowSet";
            this.lblRowSet.Size = new System.Drawing.Size(29, 13);
            this.lblRowSet.TabIndex = 0;
            this.lblRowSet.Text = "Row";
            // 
            // cmbRow
            // 
            this.cmbRow.Location = new System.Drawing.Point(54, 15);
            this.cmbRow.Name = "cmbRow";
            this.cmbRow.Size = new System.Drawing.Size(125, 21);
            this.cmbRow.TabIndex = 1;
            this.cmbRow.Validated += new EventHandler(this.cmbRow_Validated);
            this.cmbRow.SelectedIndexChanged += new EventHandler(this.cmbRow_SelectedIndexChanged);
            // 
            // lblColumnSet
            // 
            this.lblColumnSet.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblColumnSet.AutoSize = true;
            this.lblColumnSet.Location = new System.Drawing.Point(4, 45);
            this.lblColumnSet.Name = "lblColumnSet";
            this.lblColumnSet.Size = new System.Drawing.Size(42, 13);
            this.lblColumnSet.TabIndex = 2;
            this.lblColumnSet.Text = "Column";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.cmbRType);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.lblCategory);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.nupdnRandom);
            this.groupBox2.Controls.Add(this.lblEvery);
            this.groupBox2.Controls.Add(this.cmbCategoryValue);
            this.groupBox2.Controls.Add(this.cmbCondition);
            this.groupBox2.Controls.Add(this.cmbCategory);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.cmbType);
            this.groupBox2.Controls.Add(this.nupdnStartingFrom);
            this.groupBox2.Controls.Add(this.nupdnEvery);
            this.groupBox2.Location = new System.Drawing.Point(4, 269);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(183, 177);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Special intervals";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label4.Location = new System.Drawing.Point(3, 113);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(178, 2);
            this.label4.TabIndex = 10;
            this.label4.Click += new EventHandler(this.label4_Click);
            // 
            // cmbRType
            // 
            this.cmbRType.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbRType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbRType.DropDownWidth = 100;
            this.cmbRType.FormattingEnabled = true;
            this.cmbRType.Location = new System.Drawing.Point(57, 85);
            this.cmbRType.Name = "cmbRType";
            this.cmbRType.Size = new System.Drawing.Size(75, 21);
            this.cmbRType.TabIndex = 12;
            this.cmbRType.SelectedIndexChanged += new EventHandler(this.cmbRType_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 88);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Random:";
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new System.Drawing.Point(3, 125);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(52, 13);
            this.lblCategory.TabIndex = 6;
            this.lblCategory.Text = "Category:";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(3, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 2);
            this.label1.TabIndex = 5;
            // 
            // nupdnRandom
            // 
            this.nupdnRandom.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nupdnRandom.Location = new System.Drawing.Point(136, 86);
            this.nupdnRandom.Name = "nupdnRandom";
            this.nupdnRandom.Size = new System.Drawing.Size(38, 20);
            this.nupdnRandom.TabIndex = 13;
            this.nupdnRandom.ValueChanged += new EventHandler(this.nupdnRandom_ValueChanged);
            // 
            // lblEvery
            // 
            this.lblEvery.AutoSize = true;
            this.lblEvery.Location = new System.Drawing.Point(11, 26);
            this.lblEvery.Name = "lblEvery";
            this.lblEvery.Size = new System.Drawing.Size(34, 13);
            this.lblEvery.TabIndex = 0;
            this.lblEvery.Text = "Every";
            // 
            // cmbCategoryValue
            // 
            this.cmbCategoryValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbCategoryValue.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCategoryValue.DropDownWidth = 100;
            this.cmbCategoryValue.Enabled = false;
            this.cmbCategoryValue.FormattingEnabled = true;
            this.cmbCategoryValue.Location = new System.Drawing.Point(55, 148);
            this.cmbCategoryValue.Name = "cmbCategoryValue";
            this.cmbCategoryValue.Size = new System.Drawing.Size(121, 21);
            this.cmbCategoryValue.TabIndex = 9;
            this.cmbCategoryValue.SelectedIndexChanged += new EventHandler(this.cmbCategoryValue_SelectedIndexChanged);
            this.cmbCategoryValue.MouseEnter += new EventHandler(this.cmbCondition_MouseEnter);
            // 
            // cmbCondition
            // 
            this.cmbCondition.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbCondition.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCondition.Enabled = false;
            this.cmbCondition.FormattingEnabled = true;
            this.cmbCondition.Items.AddRange(new object[] {
            "=",
            "<>"});
            this.cmbCondition.Location = new System.Drawing.Point(138, 122);
            this.cmbCondition.Name = "cmbCondition";
            this.cmbCondition.Size = new System.Drawing.Size(38, 21);
            this.cmbCondition.TabIndex = 8;
            this.cmbCondition.SelectedIndexChanged += new EventHandler(this.cmbCondition_SelectedIndexChanged);
            this.cmbCondition.MouseEnter += new EventHandler(this.cmbCondition_MouseEnter);
            // 
            // cmbCategory
            // 
            this.cmbCategory.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCategory.DropDownWidth = 100;
            this.cmbCategory.Enabled = false;
            this.cmbCategory.FormattingEnabled = true;
            this.cmbCategory.Location = new System.Drawing.Point(56, 122);
            this.cmbCategory.Name = "cmbCategory";
            this.cmbCategory.Size = new System.Drawing.Size(76, 21);
            this.cmbCategory.TabIndex = 7;
            this.cmbCategory.SelectedIndexChanged += new EventHandler(this.cmbCategory_SelectedIndexChanged);
            this.cmbCategory.MouseEnter += new EventHandler(this.cmbCondition_MouseEnter);
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(66, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Starting from";
            // 
            // cmbType
            // 
            this.cmbType.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Items.AddRange(new object[] {
            "sample",
            "variable"});
            this.cmbType.Location = new System.Drawing.Point(99, 24);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(77, 21);
            this.cmbType.TabIndex = 2;
            this.cmbType.SelectedIndexChanged += new EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // nupdnStartingFrom
            // 
            this.nupdnStartingFrom.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nupdnStartingFrom.Location = new System.Drawing.Point(87, 51);
            this.nupdnStartingFrom.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nupdnStartingFrom.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nupdnStartingFrom.Name = "nupdnStartingFrom";
            this.nupdnStartingFrom.Size = new System.Drawing.Size(89, 20);
            this.nupdnStartingFrom.TabIndex = 4;
            this.nupdnStartingFrom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nupdnStartingFrom.ValueChanged += new EventHandler(this.nupdnStartingFrom_ValueChanged);
            // 
            // nupdnEvery
            // 
            this.nupdnEvery.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.nupdnEvery.Location = new System.Drawing.Point(49, 24);
            this.nupdnEvery.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nupdnEvery.Name = "nupdnEvery";
            this.nupdnEvery.Size = new System.Drawing.Size(47, 20);
            this.nupdnEvery.TabIndex = 1;
            this.nupdnEvery.ValueChanged += new EventHandler(this.nupdnEvery_ValueChanged);
            // 
            // grpKeepOut
            // 
            this.grpKeepOut.Controls.Add(this.rngColumnKeepout);
            this.grpKeepOut.Controls.Add(this.rngRowKeepout);
            this.grpKeepOut.Controls.Add(this.label2);
            this.grpKeepOut.Controls.Add(this.label6);
            this.grpKeepOut.Location = new System.Drawing.Point(4, 188);
            this.grpKeepOut.Name = "grpKeepOut";
            this.grpKeepOut.Size = new System.Drawing.Size(183, 74);
            this.grpKeepOut.TabIndex = 4;
            this.grpKeepOut.TabStop = false;
            this.grpKeepOut.Text = "Keep out";
            // 
            // rngColumnKeepout
            // 
            this.rngColumnKeepout.IsSingleSelection = false;
            this.rngColumnKeepout.Location = new System.Drawing.Point(52, 39);
            this.rngColumnKeepout.MaxValue = 0;
            this.rngColumnKeepout.MinValue = 0;
            this.rngColumnKeepout.Name = "rngColumnKeepout";
            this.rngColumnKeepout.Size = new System.Drawing.Size(125, 20);
            this.rngColumnKeepout.TabIndex = 3;
            // 
            // rngRowKeepout
            // 
            this.rngRowKeepout.IsSingleSelection = false;
            this.rngRowKeepout.Location = new System.Drawing.Point(52, 13);
            this.rngRowKeepout.MaxValue = 0;
            this.rngRowKeepout.MinValue = 0;
            this.rngRowKeepout.Name = "rngRowKeepout";
            this.rngRowKeepout.Size = new System.Drawing.Size(125, 20);
            this.rngRowKeepout.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Rows";
            // 
            // label6
            // 
            this.label6.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 43);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Columns";
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(2, 157);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(78, 25);
            this.btnReset.TabIndex = 2;
            this.btnReset.Text = "&Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new EventHandler(this.btnNew_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(108, 157);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(78, 25);
            this.btnUpdate.TabIndex = 3;
            this.btnUpdate.Text = "&Update";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.panel1.Controls.Add(this.btnUpdate);
            this.panel1.Controls.Add(this.grpRange);
            this.panel1.Controls.Add(this.btnReset);
            this.panel1.Controls.Add(this.grpSelection);
            this.panel1.Controls.Add(this.grpKeepOut);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Location = new System.Drawing.Point(462, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(191, 451);
            this.panel1.TabIndex = 0;
            // 
            // frmRangeEditor
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(658, 528);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlGrid);
            this.Controls.Add(this.statDimension);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(130, 130);
            this.Name = "frmRangeEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Define range";
            this.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.Load += new EventHandler(this.frmRangeEditor_Load);
            this.statDimension.ResumeLayout(false);
            this.statDimension.PerformLayout();
            this.grpSelection.ResumeLayout(false);
            this.grpSelection.PerformLayout();
            this.grpRange.ResumeLayout(false);
            this.grpRange.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRandom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnStartingFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnEvery)).EndInit();
            this.grpKeepOut.ResumeLayout(false);
            this.grpKeepOut.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
