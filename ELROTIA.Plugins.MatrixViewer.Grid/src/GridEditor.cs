/*
 * Extends the C1FlexGrid to show and edit a matrix. Numeric cells are edited in a floating
 * DoubleTextBox, label cells in a CategoryComboBox, and a layer ComboBox picks the shown plane of
 * a three-dimensional matrix. The editors' key handlers hide the editor and move the selection.
 * Their Validating handlers commit the value through ModifiedContent, AddAudit and the base
 * indexer, then clear edit mode and reselect the cell. The fields rowIndex and colIndex are the
 * shared current cell that every editor reads and writes. InitializeDefault reads parent.UndoSize,
 * so Parent must be set before it runs, and multi-column sorting snapshots every cell so the whole
 * sort is stored as one undo entry.
 */
using System;
using System.Drawing;

using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using ELROTIA.Interfaces;
using DataSelector;
using TooltipControl;
using System.Globalization;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1.Win.C1FlexGrid.C1FlexGrid
    {
        public delegate void UndoHandler(int count);
        public delegate void RedoHandler(int count);
        public delegate void DropFiles();
        public delegate void ChangeHeaderSizeHandler();
        /// <summary>
        /// Because allowFileTypes is passed by ref, a subscriber can set it and the raising code
        /// sees the changed value.
        /// </summary>
        public delegate void DropEnterFiles(List<string> files, ref bool allowFileTypes);
        public delegate void SelectionTypeHandler(SelectionType SelectionType);
        public delegate void ActualValueRetriveHandler(object value, int pos);
        public delegate void RowColumnDeleteHandler(int type, int maxNumber);
        public delegate void HelpHandler(string text);
        public delegate void SelectionChangeHandler();
        public delegate void UpdateStatusHandler(int rowCount, int columnCount);
        public delegate void EnableLevelHandler(bool isLevel);
        public delegate void CheckedLevelHandler(bool isChecked);
        public delegate void ShowContextMenuHandler(System.Drawing.Point position);

        public event UndoHandler OnUndo;
        public event RedoHandler OnRedo;
        public event DropFiles OnDropFiles;
        public event HelpHandler ShowHelp;
        public event ChangeHeaderSizeHandler HeaderSizeChanged;
        public event DropEnterFiles OnEnterFiles;
        public event SelectionTypeHandler AfterSelectionTypeChaged;
        public event ActualValueRetriveHandler ActualValue;
        public event ValidateEditEventHandler ValidateEdit;
        /// <summary>
        /// Raised from planBox_SelectedIndexChanged, after the chosen layer has been written to the
        /// matrix.
        /// </summary>
        public event EventHandler LayerSelectionChanged;
        public event RowColumnDeleteHandler RowColumnDelete;
        public event SelectionChangeHandler AfterSelectionChaged;
        public event UpdateStatusHandler UpdateStatus;
        public event EnableLevelHandler EnableLevel;
        /// <summary>
        /// Raised by the IsLevelMode setter with the new value, before that value is stored.
        /// </summary>
        public event CheckedLevelHandler CheckedLevel;
        public event ShowContextMenuHandler ShowContextMenu;

        /// <summary>
        /// Indices of selected rows and columns; the SelectedRowList and SelectedColumnList setters
        /// replace these references with the caller's lists.
        /// </summary>
        List<int> rowList = new List<int>();
        List<int> columnList = new List<int>();
        const int EXTRASPACECELL = 8;
        const int CELLBOARDER = 3;
        public const int No_Header = 5;
        public const string MISSINGVALUE = "";
        /// <summary>
        /// Windows message identifiers for background erase and set-focus.
        /// </summary>
        private const int WM_ERASEBKGND = 20;
        private const int WM_SETFOCUS = 7;
        /// <summary>
        /// Created in InitializeDefault with the parent's UndoSize as initial capacity, and null
        /// before that call.
        /// </summary>
        Stack<IUndoRedo> undoStack;
        Stack<IUndoRedo> redoStack;
        SelectionType selectionType = SelectionType.Cell;
        IMatrix matrix = null;
        /// <summary>
        /// Current cell in grid coordinates, fixed rows and columns included. Audit texts report it
        /// as index minus Fixed plus 1, so with Rows.Fixed = 2 grid row 5 is reported as row 4.
        /// </summary>
        int rowIndex = 0;
        int colIndex = 0;
        int lastRowFindIndex = 0;
        int lastColFindindex = 0;
        private ToolTip tooltip;
        Pen cellBoarderPen;
        Color CELLCOLOR = Color.Black;
        private int dragRow;
        private int dragCol;
        private GraphicsPath path;
        private CellRange dragRange;
        Rectangle dragRectangle = new Rectangle();
        List<string[]> dragedData;
        ComboBox planBox;
        private string DragInfo = string.Empty;
        private int selectedRange = -1;
        private string numericFormat = string.Empty;
        private string datetimeFormat = string.Empty;
        Cursor ColCursor;
        Cursor RowCursor;
        Cursor FullCursor;
        private bool isRangeColorShow = true;
        private bool isSelection = true;
        CellRange findRange;
        private int selectionMode = 4;
        bool isOutsideDrag = false;
        object oldData;
        private bool isDeleteRowColumn = true;

        private object leftcornerdata;
        private Dictionary<int, List<Category>> ActiveIndices;
        private SelectionType previousSel = SelectionType.None;
        private List<int> lstRowOrder;
        private IApplication app = null;
        private bool isInEditMode = false;
        bool isMatrixChanged = false;
        ucGridEditor parent;
        DoubleTextBox txtDouble;
        CategoryComboBox cmbCategory;
        bool isFindSelection = false;
        int MaxRowResize;
        int MaxColumnResize;
        bool isSelectAll = false;
        bool isDragRectVisible = true;
        Color defaultForeColor = Color.Empty;

        HitTestTypeEnum MoveType;
        bool isRowDeselection = false;
        bool isColDeselection = false;
        Point contextMenuPosition;
        bool isFileDrop = false;
        bool isValidFileDrop = false;
        DataType lastType = DataType.Character;
        Color stringColor = System.Drawing.Color.Blue;
        int rowFixedRighPosition=0;
        int colFixedBottomPosition = 0;
        bool currentmode;
        object[][] matData;
        GridMode mode;
        bool isHighLight;
        bool isPaintNeeded;

        #region Constructor
        char keyChar;
        Keys editorKey;

        /// <summary>
        /// Builds the two floating cell editors; cursors, undo stacks, tooltip and the layer box
        /// are created later in InitializeDefault.
        /// </summary>
        public GridEditor()
        {
            InitializeComponent();
            InitializeDoubleTextBoxControl();
            InitializeCategoryComboBoxControl();
        }
        #endregion
        ~GridEditor()
        {
        }
        #region Proporeties
        public IApplication App
        {
            get { return app; }
            set { app = value; }
        }
        public bool IsInEditMode
        {
            get { return isInEditMode; }
            // Only an assignment of false is acted on: the flag is cleared, any visible editor is
            // hidden and the grid reselects the current cell.
            set
            {
                if (!value)
                {
                    isInEditMode = value;
                    if (txtDouble.Visible)
                    {
                        txtDouble.Hide();
                    }
                    if (cmbCategory.Visible)
                    {
                        cmbCategory.Hide();
                    }
                    if (this.Editor != null)
                    {
                        this.Editor.Hide();
                    }
                    // Reselects the edited cell so the grid's selection returns to where editing
                    // happened.
                    Select(rowIndex, colIndex); 
                }
            }
        }
        [DefaultValue(true)]
        public bool IsRangeColorShow
        {
            set { isRangeColorShow = value; }
        }
        public int ShowSelectedRange
        {
            set { selectedRange = value; }
        }
        public string DoubleFormat
        {
            get { return numericFormat; }
        }
        public string DateTimeFormat
        {
            get { return datetimeFormat; }
        }
        [DefaultValue(false)]
        public bool IsSelection
        {
            get { return isSelection; }
            set { isSelection = value; }
        }

        public SelectionType SelectedType
        {
            get { return selectionType; }
            set { selectionType = value; }
        }
        [DefaultValue(false)]
        public bool IsMatrixChanged
        {
            // For a matrix whose "isdesign" metadata is "true", the stored flag is returned as is.
            // Otherwise changes count only while editing is allowed and mode is View. Reading this
            // needs a non-null matrix.
            get
            {
                if (matrix.GetMetadata("isdesign") == "true") 
                {
                    return isMatrixChanged; 
                }
                if (!this.AllowEditing || mode != GridMode.View)
                    return false;
                return isMatrixChanged;
            }
            set { isMatrixChanged = value; }
        }
        public int RowIndex
        {
            get
            {
                return rowIndex;
            }
        }
        public int ColIndex
        {
            get
            {
                return colIndex;
            }
        }
        public int EditorSelectionMode
        {
            get { return selectionMode; }
            set { selectionMode = value; }
        }

        public List<int> SelectedRowList
        {
            get { return this.rowList; }
            set { this.rowList = value; }
        }
        public List<int> SelectedColumnList
        {
            get { return this.columnList; }
            set { this.columnList = value; }
        }

        public int SelectedLayerIndex
        {
            // Returns -1 until InitializeDefault has created the layer box.
            get 
            {
                if (planBox == null)
                    return -1;
                return planBox.SelectedIndex;
            }
            set
            {
                // An index at or beyond the item count is ignored and leaves the current layer in
                // place.
                if (planBox != null && planBox.Items.Count > value)
                {
                    planBox.SelectedIndex = value;
                }
            }
        }

        public DataType MatrixDataType
        {
            get { return matrix.GetDataType(); }
        }

        public bool IsRangeEditor
        {
            get
            {
                // Only metadata text comparing equal to lowercase "y" makes this a range editor;
                // string.Compare is case-sensitive by default.
                if (matrix.GetMetadata("israngetype") != null && string.Compare(matrix.GetMetadata("israngetype"),"y") == 0)
                    return true;
                return false;
            }
        }
        public int MatrixDimension
        {
            get
            {
                if (matrix == null)
                    return 0;
                return matrix.GetDimensionCount();
            }
        }
        public ucGridEditor Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        public bool IsDeleteRowColumn
        {
            get { return isDeleteRowColumn; }
            set { isDeleteRowColumn = value; }
        }
        public bool HasCategoryColumn
        {
            get 
            {
                // True as soon as ActiveIndices holds at least one entry.
                if (ActiveIndices != null && ActiveIndices.Count > 0)
                    return true;
                return false;
            }
        }
        public bool HasSets
        {
            get
            {
                if (matrix == null)
                    return false;
                // True when the matrix has any row range or any column range.
                if (matrix.GetRowRanges().Count > 0 || matrix.GetColumnRanges().Count > 0)
                    return true;
                return false;
            }
        }
        bool isShowLevel = false;
        public bool IsLevelMode
        {
            get
            {
                return isShowLevel;
            }
            set
            {
                // An unchanged value does nothing, so CheckedLevel and ShowLevel run only on a
                // real switch; subscribers are notified before the flag changes.
                if (isShowLevel != value)
                {
                    if (CheckedLevel != null)
                    {
                        CheckedLevel(value);
                    }
                    isShowLevel = value;
                    ShowLevel(value);
                }
            }
        }
        public int CategoryMaxNumber
        {
            get
            {
                // Delegates to the parent control, so Parent must be assigned before this is read.
                return parent.CategoryMaxNumber;
            }
        }
        #endregion
        #region Event Handiling
        #region DoubleTextBox Events
        /// <summary>
        /// The text box is added hidden as a child control of the grid and is shown over a cell
        /// when numeric editing starts.
        /// </summary>
        private void InitializeDoubleTextBoxControl()
        {
            txtDouble = new DoubleTextBox();
            txtDouble.Validating += new System.ComponentModel.CancelEventHandler(txtDouble_Validating);
            txtDouble.KeyDown += new KeyEventHandler(txtDouble_KeyDown);
            txtDouble.KeyPress += new KeyPressEventHandler(txtDouble_KeyPress);
            txtDouble.Hide();
            this.Controls.Add(txtDouble);
        }

        /// <summary>
        /// Up and Down always leave the editor. Right leaves only with the caret at the end of the
        /// text and Left only with it at the start, so otherwise the arrows still move inside the
        /// text.
        /// </summary>
        void txtDouble_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                txtDouble.Hide();
                MoveUP();
                return;
            }
            else if (e.KeyCode == Keys.Down)
            {
                txtDouble.Hide();
                MoveDown();
                return;
            }
            else if (e.KeyCode == Keys.Right)
            {
                if (txtDouble.SelectionStart == txtDouble.Text.Length)
                {
                    txtDouble.Hide();
                    MoveRight();
                    return;
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (txtDouble.SelectionStart == 0)
                {
                    txtDouble.Hide();
                    MoveLeft();
                    return;
                }
            }
        }

        void txtDouble_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts e/E, digits, Enter, Backspace (8) and Escape (27). The range '+' to '.'
            // covers the four characters + , - and . (codes 43 to 46). Every other key is marked
            // handled and never reaches the box.
            if (e.KeyChar == 'e' || e.KeyChar == 'E' || (e.KeyChar >= '0' && e.KeyChar <= '9')
            || e.KeyChar == '\r' || e.KeyChar == 8 || e.KeyChar == 27 || (e.KeyChar >= '+' && e.KeyChar <= '.'))
            {
                if (e.KeyChar == 27)
                {
                    // Escape puts the cell's current text back into the box before hiding it, so
                    // the typed text is discarded.
                    txtDouble.Text = base[rowIndex, colIndex] == null ? string.Empty : base[rowIndex, colIndex].ToString();
                    txtDouble.Hide();
                    return;
                }
                else if (e.KeyChar == '\r')
                {
                    // On Enter the editor closes and moves down only when the text parses;
                    // otherwise it stays open on the same cell.
                    string value = txtDouble.Text.Trim();
                    if (ValidatingDouble(ref value))
                    {
                        txtDouble.Hide();
                        MoveDown();
                        return;
                    }
                }
            }
            else
                e.Handled = true;
        }
        private bool ValidatingDouble(ref string value)
        {
            // Empty input is parsed as "0", so on success an empty value comes back as "0".
            string v = value == string.Empty ? "0" : value;
            float result;
            // Parsing uses the current culture and allows signs, decimal point, thousands
            // separators and exponent. In an en-US culture "1,000.5" becomes the float 1000.5 and
            // is returned as "1000.5".
            if (!float.TryParse(v, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                           NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                           NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                        CultureInfo.CurrentCulture, out result))
            {
                // A lone "-" fails parsing but still counts as valid and keeps its text.
                if (string.Compare(v, "-") == 0)
                    return true;
                return false;
            }
            value = result.ToString();
            return true;
        }
        /// <summary>
        /// Commits the text box when it loses validation focus. A differing, non-empty value is
        /// written in normalized form, and an emptied box sets the cell to null. Both cases are
        /// first passed to ModifiedContent with the old and new value and then audited. Invalid
        /// text writes nothing. In every case the box is hidden, Tab moves right, edit mode ends
        /// and focus returns to the grid.
        /// </summary>
        void txtDouble_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string strValue = txtDouble.Text.Trim();

            if (ValidatingDouble(ref strValue))
            {
                string oldText = base[rowIndex, colIndex] == null ? string.Empty : base[rowIndex, colIndex].ToString();
                string newText = strValue;
                // The comparison uses the normalized value, so typing "1.50" over a cell already
                // holding "1.5" records no change.
                if (string.Compare(oldText, newText) != 0 && txtDouble.Text.Trim() != string.Empty)
                {
                    ModifiedContent(rowIndex, colIndex, base[rowIndex, colIndex], newText);
                    AddAudit(string.Format("Cell {0},{1} value changed: Old:{2} New: {3}", rowIndex - this.Rows.Fixed + 1, colIndex - this.Cols.Fixed + 1, oldText, newText));
                    base[rowIndex, colIndex] = newText;
                }
#region /** set empty cell to NULL **/
                else if (txtDouble.Text.Trim() == string.Empty)
                {
                    ModifiedContent(rowIndex, colIndex, oldText, null);
                    AddAudit(string.Format("Cell {0},{1} value changed: Old:{2} New: {3}", rowIndex - this.Rows.Fixed + 1, colIndex - this.Cols.Fixed + 1, oldText, newText));
                    base[rowIndex, colIndex] = null;
                }
#endregion //** set empty cell to NULL **/
                // The box is cleared only after a valid entry; invalid text stays in it.
                txtDouble.Clear();
            }
            txtDouble.Hide();
            if (txtDouble.IsTabPress)
            {
                MoveRight();
            }
            isInEditMode = false;
            Select(rowIndex, colIndex);
            if (!this.Focused)
            {
                this.Focus();
            }
        }
        #endregion
        #region Catefory ComboBox Events
        /// <summary>
        /// The category box is added hidden as a child control of the grid and is shown over a cell
        /// when label editing starts.
        /// </summary>
        private void InitializeCategoryComboBoxControl()
        {
            cmbCategory = new CategoryComboBox();
            cmbCategory.Validating += new System.ComponentModel.CancelEventHandler(cmbCategory_Validating);
            cmbCategory.KeyPress += new KeyPressEventHandler(cmbCategory_KeyPress);
            cmbCategory.KeyDown += new KeyEventHandler(cmbCategory_KeyDown);
            cmbCategory.Hide();
            this.Controls.Add(cmbCategory);
        }
        private void cmbCategory_KeyDown(object sender, KeyEventArgs e)
        {
        }

        void cmbCategory_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape restores the cell's text and hides the box; Enter hides it and moves down,
            // and the value is committed by cmbCategory_Validating.
            if (e.KeyChar == 27)
            {
                cmbCategory.Text = base[rowIndex, colIndex] == null ? string.Empty : base[rowIndex, colIndex].ToString();
                cmbCategory.Hide();
                return;
            }
            else if (e.KeyChar == '\r')
            {
                cmbCategory.Hide();
                MoveDown();
            }
        }
        void cmbCategory_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Mono validates every control when the window closes, this one too when it never
            // opened: with no category list bound there is nothing to commit.
            if ((sender as System.Windows.Forms.ComboBox).DataSource == null)
                return;
            string oldText;
            Category c;
            // In level mode the selected Category's numeric Value is stored, formatted with
            // DoubleFormat. A NaN value marks the empty choice and stores an empty string.
            if (isShowLevel)
            {
                oldText = base[rowIndex, colIndex] == null ? string.Empty : base[rowIndex, colIndex].ToString();
                oldText = oldText == " " ? string.Empty : oldText;
                c = (sender as System.Windows.Forms.ComboBox).SelectedItem as Category;
                // Single.CompareTo treats NaN as equal to NaN, so this test finds NaN where the ==
                // operator would not.
                if (c.Value.CompareTo(Single.NaN) == 0)
                {
                    AddAudit(string.Format("Cell {0},{1} value changed: Old:{2} New: {3}", rowIndex - this.Rows.Fixed + 1, colIndex - this.Cols.Fixed + 1, base[rowIndex, colIndex], "NULL"));
                    base[rowIndex, colIndex] = string.Empty;
                }
                else
                {
                    AddAudit(string.Format("Cell {0},{1} value changed: Old:{2} New: {3}", rowIndex - this.Rows.Fixed + 1, colIndex - this.Cols.Fixed + 1, base[rowIndex, colIndex], c.Value));
                    base[rowIndex, colIndex] = c.Value.ToString(DoubleFormat); 
                }
            }
            else
            {
                // In label mode the typed text is stored, and a single space counts as empty.
                string curText = (sender as System.Windows.Forms.ComboBox).Text;
                curText = curText == " " ? string.Empty : curText;

                List<Category> categories = (sender as System.Windows.Forms.ComboBox).DataSource as List<Category>;
                bool isExist = false;
                // The loop checks whether the label already exists (empty text always counts as
                // existing) and finds the largest Value. Single.CompareTo ranks NaN below every
                // number, so the first real value replaces the NaN start.
                float max = Single.NaN;
                for (int i = 0; i < categories.Count; i++)
                {
                    if (categories[i].Label == curText || curText == string.Empty)
                    {
                        isExist = true;
                    }
                    if (max.CompareTo(categories[i].Value) < 0)
                    {
                        max = categories[i].Value;
                    }
                    
                }
                if (!isExist)
                {
                        Category cat = new Category();
                        cat.Label = curText;
                        // New labels get the next number: with values 0, 1 and 4 the new label
                        // gets 5, and with no numeric values it gets 0.
                        if (max.CompareTo(Single.NaN) == 0)
                        {
                            cat.Value = 0;
                        }
                        else
                        {
                            cat.Value = max + 1;
                        }
                        // The new category goes before the last list item. DataSource is then set
                        // to null and back because a plain List<T> raises no change notifications,
                        // so the box must rebind to show it.
                        categories.Insert(categories.Count - 1, cat);
                    (sender as System.Windows.Forms.ComboBox).DataSource = null;
                    (sender as System.Windows.Forms.ComboBox).DataSource = categories;
                }
                object oldValue = base[rowIndex, colIndex];
                // The cell is written, recorded and audited only when the stored object differs
                // from the typed text.
                if (!object.Equals(oldValue, curText))
               {
                   ModifiedContent(rowIndex, colIndex, oldValue, curText);
                   base[rowIndex, colIndex] = curText;
                   AddAudit(string.Format("Cell {0},{1} value changed: Old:{2} New: {3}", rowIndex - this.Rows.Fixed + 1, colIndex - this.Cols.Fixed + 1, oldValue, curText)); 
                }
            }
            cmbCategory.Hide();
            if (cmbCategory.IsTabPress)
            {
                MoveRight();
            }
            isInEditMode = false;
            Select(rowIndex, colIndex);
            if (!this.Focused)
            {
                this.Focus();
            }
        }
        #endregion
        #endregion
        #region Local method
        /// <summary>
        /// Returns a pixel-unit font sized so one line fits the box. The height is raised to at
        /// least 8, reduced by 7 px of margin and scaled by em height over line spacing. With
        /// height 27, em 2048 and line spacing 2560: (27 - 7) * 2048 / 2560 = 16 px.
        /// </summary>
        private Font GetFontForTextBoxHeight(int TextBoxHeight, Font OriginalFont)
        {
            float textBoxHeight = TextBoxHeight;
            Font newFont = new Font(OriginalFont.FontFamily, OriginalFont.Size, OriginalFont.Style, GraphicsUnit.Pixel);
            if (textBoxHeight < 8) textBoxHeight = 8;
            float emHeight = newFont.FontFamily.GetEmHeight(newFont.Style);
            float lineSpaceing = newFont.FontFamily.GetLineSpacing(newFont.Style);
            float fontHeight = (textBoxHeight - 7) * emHeight / lineSpaceing;
            newFont = new Font(newFont.FontFamily, fontHeight, newFont.Style, GraphicsUnit.Pixel);
            return newFont;
        }

        /// <summary>
        /// Must run after Parent is set, because the undo and redo stacks read parent.UndoSize. It
        /// also loads the three selection cursors from resources, creates the 3 px black cell
        /// border pen and adds the layer box hidden.
        /// </summary>
        private void InitializeDefault()
        {
            ColCursor = new Cursor(new MemoryStream(global::FlexGrid.Properties.Resources.ColumnSelection));
            RowCursor = new Cursor(new MemoryStream(global::FlexGrid.Properties.Resources.RowSelection));
            FullCursor = new Cursor(new MemoryStream(global::FlexGrid.Properties.Resources.AllSelection));
            
            isHighLight = true;
            undoStack = new Stack<IUndoRedo>(parent.UndoSize);
            redoStack = new Stack<IUndoRedo>(parent.UndoSize);
            tooltip = new ToolTip();
            cellBoarderPen = new Pen(new SolidBrush(CELLCOLOR), CELLBOARDER);
            planBox = new ComboBox();
            planBox.Font = this.Font;
            planBox.DropDownStyle = ComboBoxStyle.DropDownList;
            planBox.KeyDown +=new KeyEventHandler(planBox_KeyDown);
            planBox.SelectedIndexChanged += new EventHandler(planBox_SelectedIndexChanged);
            this.Controls.Add(planBox);
            planBox.Hide();

            this.isHighLight = false;
        }

        void planBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Acts only on a three-dimensional matrix, which must be the concrete Matrix type for
            // the cast to succeed. It stores the chosen index as the shown layer and then notifies
            // LayerSelectionChanged.
            if (this.matrix != null && this.matrix.GetDimensionCount() == (int)DimensionType.Three)
            {
                ((ELROTIA.Interfaces.Matrix)matrix).showlayer = planBox.SelectedIndex;
                if (LayerSelectionChanged != null)
                {
                    LayerSelectionChanged(sender,e);
                }
            }
        }

        void planBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape and Enter both just hide the box, since the choice was already applied
            // through SelectedIndexChanged.
            if (e.KeyCode == Keys.Escape)
            {
                planBox.Hide();
                return;
            }
            if (e.KeyCode == Keys.Return)
            {
                planBox.Hide();
            }
        }
        #endregion 
        #region Multi Column Sorting
        /// <summary>
        /// Based on a column sorting but add multi column
        /// </summary>
        public void MultiColumnSorting(int sorting, int[] cols)
        {
            // Snapshots every cell, fixed ones included, in row-major order as old data, so the
            // whole sort can become one undo entry.
            List<GridCell> undoList = new List<GridCell>();
            for (int i = 0; i < this.Rows.Count; i++)
            {
                for (int j = 0; j < this.Cols.Count; j++)
                {
                    undoList.Add(new GridCell(i, j, base[i, j],""));
                }
            }
            List<GridCell> clst = new List<GridCell>();
            // Inside this method rowIndex is this local list of row ranges and hides the
            // current-row field. It starts as a single range covering every data row, counted from
            // 0.
            List<int[]> rowIndex = new List<int[]>();
            rowIndex.Add(new int[] { 0, this.Rows.Count - this.Rows.Fixed - 1});
            // Sorts by each given column in order. MultiSort's result replaces the ranges used for
            // the next column, and ColumnSorting reorders the rows.
            for (int k = 0; k < cols.Length; k++)
            {
                clst.Clear();
                int y = cols[k];
                for (int i = this.Rows.Fixed; i < this.Rows.Count; i++)
                {
                    clst.Add(new GridCell(i, y, base[i, y], base[i, y]));
                }
                rowIndex = MultiSort(rowIndex,clst,sorting);
                ColumnSorting(sorting, clst);
            }

            for (int i = 0; i < this.Rows.Count; i++)
            {
                for (int j = 0; j < this.Cols.Count; j++)
                {
                    // The index i * Cols.Count + j matches the order in which the snapshot was
                    // built, so each entry gets its own cell's sorted value as new data and is
                    // written back into the list.
                    GridCell gc = undoList[i * this.Cols.Count + j];
                    gc.NewData = base[i, j];
                    undoList[i * this.Cols.Count + j] = gc;
                }
            }
            GridCellRange gcr = new GridCellRange(undoList);
            gcr.AssignControl = this;
            // The entry is added only when the grid had cells; RefreshRowHeader then renumbers the
            // row headers after rows were reordered.
            if (undoList.Count > 0)
                AddUndo(gcr);
            RefreshRowHeader();
        }
        #endregion
    }
}
