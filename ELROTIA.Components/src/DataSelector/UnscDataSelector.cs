/*
 * Provides a control for choosing a two-dimensional matrix from the current project and, within
 * it, a row range and a column range, then returns the chosen data as an IMatrix. Initialize fills
 * the matrix drop-down from the project and the navigator's selected node. Choosing a matrix runs
 * LoadMatrixRangeItems, which refills the row and column drop-downs, each with "All" first. The
 * change handlers record the chosen ranges and raise MatrixSelectionChanged and
 * RangeSelectionChanged; the getters then build results, optionally removing kept-out rows and
 * columns. Programmatic index changes detach the handlers first, and while the control is disabled
 * its selections are saved and the drop-downs blanked until re-enabling or ShowData restores them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ELROTIA.Interfaces;

namespace ELROTIA.Components
{
    public partial class UnscDataSelector : UserControl
    {
        /// <summary>
        /// First item of both range drop-downs. LoadMatrixRangeItems and btnDefineRange_Click
        /// always put it at index 0, and GetSelectedMatrix treats index 0 on an axis as the whole
        /// axis.
        /// </summary>
        private const string ALLDATA = "All";

        /// <summary>
        /// Matrix chosen in cmbMatrices. It is set by the matrix change handler,
        /// LoadMatrixRangeItems, SetMatrix, btnDefineRange_Click and re-enabling, and cleared to
        /// null when the control is disabled. GetMatrix, ShowInfo and lnkInfo_Click read it.
        /// </summary>
        private IMatrix selectedMatrix;
        /// <summary>
        /// Most recent result built by GetSelectedMatrix, GetRowMatrix or GetColumnMatrix, or the
        /// matrix last set or loaded.
        /// </summary>
        private IMatrix tempSelectedMatrix;
        /// <summary>
        /// Taken from the application in Initialize; while it is null, LoadMatrixRangeItems does
        /// nothing and the result tree button opens nothing.
        /// </summary>
        private IProject project;
        private IApplication app;
        /// <summary>
        /// Range behind the current row choice; null means All. It is either a range listed for the
        /// matrix or a MatrixRowRange built from a TemporarySet.
        /// </summary>
        private MatrixRangeAbstract lastRowSelectedRange;
        /// <summary>
        /// Column counterpart of lastRowSelectedRange, with null likewise meaning All.
        /// </summary>
        private MatrixRangeAbstract lastColumnSelectedRange;
        /// <summary>
        /// True after a new matrix is chosen or when the range editor returns both a row and a
        /// column choice; false after a single range drop-down change or a single-axis editor
        /// result.
        /// </summary>
        private bool isMixedSelection;
        private bool isExpertMode;
        /// <summary>
        /// Backs KOVisible; while false, ShowInfo hides the keep-out banner whatever the matrix
        /// holds.
        /// </summary>
        private bool bShowKOInfo;

        /// <summary>
        /// Default constructor; the control stays empty until Initialize is called with an
        /// application.
        /// </summary>
        public UnscDataSelector()
        {
            InitializeComponent();
            // Binds each label's Enabled to its drop-down's Enabled, so disabling a drop-down
            // through EnableMatrix, EnableRowRange or EnableColumnRange greys its label too.
            lblRows.DataBindings.Add("Enabled", cmbRows, "Enabled");
            lblCol.DataBindings.Add("Enabled", cmbCols, "Enabled");
            lblMatrix.DataBindings.Add("Enabled", cmbMatrices, "Enabled");

            // With KOVisible false by default, this hides the banner and replaces the placeholder
            // label text with an empty string.
            ShowInfo();
        }

        /// <summary>
        /// Runs the default setup first, then fills the drop-downs from the application's project.
        /// </summary>
        public UnscDataSelector(IApplication mainApp)
            : this()
        {
            Initialize(mainApp);
        }

        /// <summary>
        /// Returns the selected matrix without removing kept-out rows or columns.
        /// </summary>
        public IMatrix GetMatrix()
        {
            return GetMatrix(false);
        }

        /// <summary>
        /// Raised with the newly chosen range. The argument may be a listed range, a range built
        /// from a viewer selection, a placeholder named "dummy All" covering the whole axis, or
        /// null.
        /// </summary>
        public delegate void RangeSelectionChangedHandler(MatrixRangeAbstract selectedRange);
        public event RangeSelectionChangedHandler RangeSelectionChanged;

        /// <summary>
        /// Raised with the newly chosen matrix, or with null when Initialize finds no matrix to
        /// select.
        /// </summary>
        public delegate void MatrixSelectionChangedHandler(IMatrix mat);
        public event MatrixSelectionChangedHandler MatrixSelectionChanged;

        /// <summary>
        /// Passed to the range editor as its create flag, except for matrices tagged
        /// resultmatrix=y, for which false is passed.
        /// </summary>
        private bool ShouldCreateRange = true;
        /// <summary>
        /// Row index last accepted by OnRangeSelectionChanged; -1 means none. A row change is
        /// announced only when the index differs from it, and the column handler uses it to tell
        /// whether rows have a recorded selection.
        /// </summary>
        private int lastRowSelection = -1;
        private int lastColSelection = -1;
        /// <summary>
        /// Matrix index last seen by the matrix handler; MatrixSelectionChanged fires only when the
        /// index differs from it.
        /// </summary>
        private int lastMatSelection = -1;
        /// <summary>
        /// Selections saved while the drop-downs are shown blank; -1 means nothing saved, which
        /// restoring turns into index 0 when the list has items.
        /// </summary>
        private int matIndexBeforEnable = -1;
        private int rowIndexBeforEnable = -1;
        private int colIndexBeforeEnable = -1;
        /// <summary>
        /// Kept-out row and column text last shown in the banner, read by lnkInfo_Click. They are
        /// only written when something is kept out, so they keep older values after the banner
        /// hides.
        /// </summary>
        private string selectedRKO = string.Empty;
        private string selectedCKO = string.Empty;
        /// <summary>
        /// Balloon used by the details link.
        /// </summary>
        private TooltipCtrl unscToolTipControl = new TooltipCtrl();
        /// <summary>
        /// Backs KeepOutVisible. When false, every getter ignores its excludeKeepOut argument and
        /// the range editor receives false for it.
        /// </summary>
        private bool isKeepoutVisisble = true;
        /// <summary>
        /// Selection types handed to the range editor when only the row drop-down (2 by default) or
        /// only the column drop-down (3 by default) is enabled.
        /// </summary>
        private int rowselectionType = 2;
        private int columnSelectionType = 3;

        public bool IsMixedSelection
        {
            get { return isMixedSelection; }
        }

        /// <summary>
        /// Returns the selected matrix, or, when keep-out removal is asked for and the matrix has
        /// keep-outs, a new read-only matrix holding only the rows and columns not kept out, with
        /// headers, column types, categories, values and metadata copied over.
        /// </summary>
        public IMatrix GetMatrix(bool excludeKeepOut)
        {
            // No matrix chosen yet, or the control is disabled, which sets selectedMatrix to null.
            if (selectedMatrix == null)
                return null;
            // KeepOutVisible switched off overrides the caller: the full matrix comes back even
            // when removal was asked for.
            if (!isKeepoutVisisble)
                excludeKeepOut = false;
            if (excludeKeepOut)
            {
                // Asking for removal also refreshes the keep-out banner.
                this.ShowInfo();
                // Axis 0 holds the row keep-out range text and axis 1 the column one; null or
                // empty means nothing is kept out on that axis.
                string keepOutRow = selectedMatrix.GetKeepOut(0);
                string keepOutCol = selectedMatrix.GetKeepOut(1);
                
                // With no keep-out on either axis the source matrix itself is returned, not a
                // copy, so a caller may get an editable matrix here but a read-only copy below.
                if ((keepOutRow == null || keepOutRow.CompareTo(string.Empty) == 0) && (keepOutCol == null || keepOutCol.CompareTo(string.Empty) == 0))
                    return selectedMatrix;

    
                // Whole-axis range strings; a matrix with 10 rows gives "1-10".
                // RangeParserControl.GetList expands such text into index lists.
                string originalrowRange = string.Format("1-{0}", selectedMatrix.GetSize(0));
                string originalcolRange = string.Format("1-{0}", selectedMatrix.GetSize(1));
                List<int> rowIndices = RangeParserControl.GetList(originalrowRange) ;

                // Only a non-empty keep-out string is parsed.
                if ( keepOutRow != null && string.Compare(keepOutRow, string.Empty) > 0)
                {
                    List<int> rowkeepout = RangeParserControl.GetList(keepOutRow);
                    // Keep-outs are sorted and walked from the largest down; each one lying
                    // between the first and last entries of rowIndices is removed once. Example:
                    // if "1-5" expands to 1,2,3,4,5 and the keep-out "2,4" to 2,4, the loop
                    // removes 4 then 2, leaving 1,3,5 and a rowCount of 3.
                    rowkeepout.Sort();
                    for(int i = rowkeepout.Count - 1; i>=0; i--)
                    {
                        if (rowIndices[0] <= rowkeepout[i] && rowkeepout[i] <= rowIndices[rowIndices.Count - 1])
                            rowIndices.Remove(rowkeepout[i]);
                    }
                }
                // Number of rows the copy will hold.
                int rowCount = rowIndices.Count;

                // Same removal for columns, using the column keep-out.
                List<int> colIndices = RangeParserControl.GetList(originalcolRange);
                if (keepOutCol != null && string.Compare(keepOutCol, string.Empty) > 0)
                {
                    List<int> colkeepout = RangeParserControl.GetList(keepOutCol);
                    colkeepout.Sort();
                    for (int i = colkeepout.Count - 1; i >= 0; i--)
                    {
                        if (colIndices[0] <= colkeepout[i] && colkeepout[i] <= colIndices[colIndices.Count - 1])
                            colIndices.Remove(colkeepout[i]);
                    }
                }
                int colCount = colIndices.Count;

                // If the keep-outs remove every row or every column, nothing remains to copy and
                // null is returned, so callers must expect null even with a matrix selected.
                if (rowCount == 0 || colCount == 0)
                    return null;

                string name = selectedMatrix.GetName();
                DataType dt = selectedMatrix.GetDataType();
                // The copy keeps the source's name and data type and is sized to the kept rows and
                // columns.
                IMatrix matrix = new Matrix(name, dt, new long[] { rowCount, colCount }) as IMatrix;
                // Marked read-only and linked to the source as its parent matrix.
                matrix.SetEditable(false);
                matrix.SetParentMatrix(selectedMatrix);

                // Header counts give the number of header levels per axis; they are set on the
                // copy so every level is carried over.
                int rcount = selectedMatrix.GetHeaderCount(0);
                int ccount = selectedMatrix.GetHeaderCount(1);

                matrix.SetHeaderCount(0, rcount);
                matrix.SetHeaderCount(1, ccount);
                // Column types are copied by position: column colInd of the copy takes the type of
                // source column colIndices[colInd].
                for(int colInd = 0; colInd < colIndices.Count; colInd ++)
                    matrix.SetColumnDataType(colInd, selectedMatrix.GetColumnDataType(colIndices[colInd]));
                // For each header level, the headers of the kept rows are packed into consecutive
                // positions 0, 1, 2 and so on of the copy.
                for (int i = 0; i < rcount; i++)
                {
                    int j = 0;
                    foreach (int ind in rowIndices)
                    {
                        object rHeader = selectedMatrix.GetHeader(0, i, ind);
                        matrix.SetHeader(0, i, j, rHeader);
                        j++;
                    }
                }

                // Column headers are packed the same way, using the kept column indices.
                for (int i = 0; i < ccount; i++)
                {
                    int j = 0;
                    foreach (int ind in colIndices)
                    {
                        object cHeader = selectedMatrix.GetHeader(1, i, ind);
                        matrix.SetHeader(1, i, j, cHeader);
                        j++;
                    }
                }

                // index is the target column in the copy; curcol is the source column it comes
                // from.
                for(int index = 0; index < colCount; index++)
                {
                    int curcol = colIndices[index];
                    // Discrete columns are copied through their categories rather than element by
                    // element.
                    if (selectedMatrix.GetColumnDataType(curcol) == DataType.DiscreteVariable)
                    {
                        int[] vals = null;
                        List<Category> l = new List<Category>();
                        // GetCategory fills the category list and a code array for the whole
                        // source column; the codes of the kept rows are gathered into vals2 in
                        // kept order, and the copy column gets the same category list.
                        selectedMatrix.GetCategory(curcol, ref l, ref vals);
                        int[] vals2 = new int[rowCount];

                        for (int r = 0; r < rowCount; r++)
                        {
                            int row = rowIndices[r];
                            vals2[r] = vals[row];
                            
                        }

                        matrix.SetCategory(index, l, vals2);
                    }
                    else
                    {
                        // Other columns copy each value from source position [row, curcol] to
                        // position [j, index] of the copy.
                        for (int j = 0; j < rowCount; j++)
                        {
                            int row = rowIndices[j];
                            object val = selectedMatrix.GetElement(new long[] { row, curcol });
                            matrix.SetElement(val, new long[] { j, index });
                        }
                    }
                }
                // All source metadata is copied first, so the four keys set next overwrite any
                // source entries with the same names.
                Dictionary<string, string> metadatainfos = selectedMatrix.GetAllMetadata();
                
                foreach(KeyValuePair<string, string> pair in metadatainfos)
                    matrix.SetMetadata(pair.Key, pair.Value);
                 
                // parentname and parentmatrix record the source's display and internal names;
                // rowrange and colrange hold the kept indices turned back into range text by
                // RangeParserControl.GetRangeString.
                matrix.SetMetadata("parentname", selectedMatrix.GetName());
                matrix.SetMetadata("parentmatrix", selectedMatrix.GetInternalName());
                matrix.SetMetadata("rowrange", RangeParserControl.GetRangeString(rowIndices));
                matrix.SetMetadata("colrange", RangeParserControl.GetRangeString(colIndices));

                return matrix;
            }

            // Without a removal request, the selected matrix itself is returned.
            return selectedMatrix;
        }

        /// <summary>
        /// Shows or hides the keep-out banner under the range drop-downs. Only when KOVisible is on
        /// and a matrix is selected does it read the keep-outs, narrow them to the chosen row and
        /// column ranges, store them for the details link and pick a red or black message; in every
        /// other case the label is cleared and both label and link hidden.
        /// </summary>
        public void ShowInfo()
        {
            bool bshow = false;
            string info = string.Empty;
            if (KOVisible)
            {
                IMatrix mat = selectedMatrix;
                if (mat != null)
                {
                    // add information messages
                    string rowKeepout = mat.GetKeepOut(0);
                    string colKeepout = mat.GetKeepOut(1);
                    // Null keep-outs become empty strings so the comparisons with string.Empty
                    // below hold.
                    if (rowKeepout == null) rowKeepout = string.Empty;
                    if (colKeepout == null) colKeepout = string.Empty;

                    // With a specific row range chosen, only kept-out rows inside it matter, so
                    // RangeParserControl.GetInterSectRange reduces the keep-out to its overlap
                    // with that range; with All chosen the whole keep-out counts.
                    if (rowKeepout != string.Empty && SelectedRowRange != null)
                    {
                        rowKeepout = RangeParserControl.GetInterSectRange(
                            SelectedRowRange.Range, mat.GetKeepOut(0));
                    }

                    // Same narrowing for the column keep-out against the chosen column range.
                    if (colKeepout != string.Empty && SelectedColumnRange != null)
                    {
                        colKeepout = RangeParserControl.GetInterSectRange(
                            SelectedColumnRange.Range, mat.GetKeepOut(1));
                    }

                    // Display information
                    if (rowKeepout == string.Empty && colKeepout == string.Empty)
                    {
                        bshow = false;
                    }
                    else
                    {
                        this.selectedRKO = rowKeepout;
                        this.selectedCKO = colKeepout;

                        // Range the keep-out is compared with: the chosen range text, or "1-N" for
                        // All, such as "1-50" for 50 rows.
                        string originalrow =
                             (SelectedRowRange == null)
                             ? string.Format("1-{0}", mat.GetSize(0))
                             : SelectedRowRange.Range;

                        string originalcol =
                             (SelectedColumnRange == null)
                             ? string.Format("1-{0}", mat.GetSize(1))
                             : SelectedColumnRange.Range;
                        bshow = true;
                        // Red message when the kept-out text equals the whole range text on either
                        // axis. This compares strings, so only an identical spelling counts.
                        // Example: 20 rows with All chosen and a row keep-out of "1-20" gives red;
                        // "1-19" gives black.
                        if (originalrow == selectedRKO || originalcol == selectedCKO)
                        {
                            lblInfo.ForeColor = Color.Red;
                            info = "All samples/variables have been kept out from this selection";
                        }
                        else
                        {
                            lblInfo.ForeColor = Color.Black;
                            info = "Some samples/variables have been kept out from this selection";
                        }
                    }
                }
            }
            

            if (bshow)
            {
                lblInfo.Visible = true;
                lblInfo.Text = info;
                // Moves the details link to just past the auto-sized label while keeping its
                // height; a label 250 pixels wide puts the link at x = 251.
                Point p = lnkInfo.Location;
                p.X = lblInfo.Size.Width + 1;
                lnkInfo.Location = p;
                lnkInfo.Visible = true;
            }
            else
            {
                // Clearing the text as well as hiding it leaves no stale message if the label is
                // shown again.
                lblInfo.Text = "";
                lblInfo.Visible = false;
                lnkInfo.Visible = false;
            }
        }

        /// <summary>
        /// Returns the data chosen in the three drop-downs. It gives null when an enabled range
        /// drop-down has no selection; the whole matrix through GetMatrix when each range drop-down
        /// is on All or disabled; otherwise a matrix built from GetRange. A disabled drop-down
        /// counts as All whatever it shows, which matters because disabling the control blanks the
        /// drop-downs to index -1.
        /// </summary>
        public IMatrix GetSelectedMatrix(bool excludeKeepOut)
        {
            // Return null
            if ((cmbRows.SelectedIndex == -1 && cmbRows.Enabled) ||
                (cmbCols.SelectedIndex == -1 && cmbCols.Enabled))
                return null;

            // Return matrix
            if ((cmbRows.SelectedIndex == 0 || !cmbRows.Enabled) &&
                (cmbCols.SelectedIndex == 0 || !cmbCols.Enabled))
            {
                // Same KeepOutVisible override as in GetMatrix.
                if (!isKeepoutVisisble)
                    excludeKeepOut = false;
                // The whole matrix, with kept-out rows and columns removed when asked for.
                tempSelectedMatrix = GetMatrix(excludeKeepOut);
                return tempSelectedMatrix;
            }

            // Return Range
            MatrixRange range = GetRange();
            // GetRange gives null only when no matrix is selected.
            if (range != null)
            {
                if (!isKeepoutVisisble)
                    excludeKeepOut = false;
                // Builds the result from the row and column indices of the range; the second
                // argument carries the caller's keep-out choice.
                tempSelectedMatrix = range.GetAsMatrix(true, excludeKeepOut);
                // A column range tagged datatype=spectra passes that tag on to the result; other
                // datatype values, and any tag on the row range, are not copied.
                if (this.lastColumnSelectedRange != null)
                {
                    string val = lastColumnSelectedRange.GetMetadata("datatype");
                    if (val != null && string.Compare(val, "spectra") == 0)
                    {
                        if (tempSelectedMatrix != null)
                            tempSelectedMatrix.SetMetadata("datatype", "spectra");
                    }
                }
                return tempSelectedMatrix;
            }

            return null;
        }

        /// <summary>
        /// Replaces the passed in matrix
        /// </summary>
        /// <param name="matrix"></param>
        public void SetMatrix(IMatrix matrix)
        {
            if (matrix != null)
            {
                // Anything other than a two-dimensional matrix is ignored without notice.
                if (matrix.GetDimensionCount() != 2)
                    return;
                // FileNode is cleared, as is also done for matrices taken from the result tree.
                matrix.FileNode = false;
                // Both fields point at the passed matrix at once, so GetMatrix works before any
                // selection event has run.
                selectedMatrix = matrix;
                tempSelectedMatrix = matrix;
                // add into matrix list
                if (cmbMatrices.Items.Contains(selectedMatrix))
                {
                    // Reassigning the item already selected raises no SelectedIndexChanged, so the
                    // range lists are reloaded directly; selecting a different listed item goes
                    // through cmbMatrices_SelectedIndexChanged, which reloads them.
                    if (cmbMatrices.SelectedItem == selectedMatrix)
                    {
                        LoadMatrixRangeItems();
                    }
                    else
                    {
                        cmbMatrices.SelectedItem = selectedMatrix;
                    }
                }
                else
                {
                    // Matrices whose type metadata is warnings, outlier or information are
                    // appended and selected, and their index is saved in matIndexBeforEnable so
                    // re-enabling or ShowData returns to them; the explicit range reload below is
                    // skipped for them.
                    if (matrix.GetMetadata("type") != null)
                    {
                        if (string.Compare(matrix.GetMetadata("type"), "warnings") == 0
                            || string.Compare(matrix.GetMetadata("type"), "outlier") == 0
                            || string.Compare(matrix.GetMetadata("type"), "information") == 0)
                        {
                            cmbMatrices.Items.Add(selectedMatrix);
                            cmbMatrices.SelectedItem = selectedMatrix;
                            matIndexBeforEnable = this.cmbMatrices.SelectedIndex; return;
                        }
                    }

                    // Any other new matrix is appended, selected and its range lists loaded.
                    cmbMatrices.Items.Add(selectedMatrix);
                    cmbMatrices.SelectedItem = selectedMatrix;
                    LoadMatrixRangeItems();
                }
            }
        }

        /// <summary>
        /// Selects the matrix at the given position in the drop-down.
        /// </summary>
        public void ShowMatrix(int index)
        {
            if (index > this.cmbMatrices.Items.Count)
            {
                throw new ArgumentException("Index is large then data selector have");
            }

            // Setting SelectedIndex to its current value raises no change event, so in that case
            // the range lists are reloaded explicitly.
            if (this.cmbMatrices.SelectedIndex == index)
                this.LoadMatrixRangeItems();
            else
            this.cmbMatrices.SelectedIndex = index;
        }

        /// <summary>
        /// Removal of kept-out data is asked for exactly when KeepOutVisible is on.
        /// </summary>
        public IMatrix GetSelectedMatrix()
        {
            if(isKeepoutVisisble)
                return this.GetSelectedMatrix(true);
            return this.GetSelectedMatrix(false);
        }

        /// <summary>
        /// Same choice of keep-out removal as GetSelectedMatrix, applied to the row range alone.
        /// </summary>
        public IMatrix GetRowMatrix()
        {
            if(isKeepoutVisisble)
                return this.GetRowMatrix(true);
            return this.GetRowMatrix(false);
        }

        /// <summary>
        /// Turns the remembered row range into a matrix, linked to the selected matrix as its
        /// parent. Returns null while the row choice is All, because lastRowSelectedRange is then
        /// null.
        /// </summary>
        public IMatrix GetRowMatrix(bool excludeKeepOut)
        {
            if (lastRowSelectedRange != null)
            {
                if (!isKeepoutVisisble)
                    excludeKeepOut = false;
                tempSelectedMatrix = lastRowSelectedRange.GetAsMatrix(excludeKeepOut);
                tempSelectedMatrix.SetParentMatrix(selectedMatrix);
                return tempSelectedMatrix;
            }
            return null;
        }

        public IMatrix GetColumnMatrix()
        {
            if(isKeepoutVisisble)
                return this.GetColumnMatrix(true);
            return this.GetColumnMatrix(false);
        }

        /// <summary>
        /// Column counterpart of GetRowMatrix with the same rules.
        /// </summary>
        public IMatrix GetColumnMatrix(bool excludeKeepOut)
        {
            if (lastColumnSelectedRange != null)
            {
                if (!isKeepoutVisisble)
                    excludeKeepOut = false;
                tempSelectedMatrix = lastColumnSelectedRange.GetAsMatrix(excludeKeepOut);
                tempSelectedMatrix.SetParentMatrix(selectedMatrix);
                return tempSelectedMatrix;
            }
            return null;
        }

        /// <summary>
        /// Counts the named ranges in the row drop-down. The All entry is a string and viewer
        /// selections are TemporarySet objects, so neither is counted; All plus two row ranges plus
        /// one viewer selection gives 2.
        /// </summary>
        public int RowRangeCount
        {
            get
            {
                int rangeCount = 0;
                foreach (object obj in cmbRows.Items)
                {
                    
                    if (obj is MatrixRangeAbstract)
                    {
                        rangeCount++;
                        
                    }
                }
                return rangeCount;
            }
        }

        /// <summary>
        /// Same count for the column drop-down.
        /// </summary>
        public int ColumnRangeCount
        {
            get
            {
                int rangeCount = 0;
                foreach (object obj in cmbCols.Items)
                {
                    if (obj is MatrixRangeAbstract)
                    {
                        rangeCount++;
                    }
                }
                return rangeCount;
            }
        }

        /// <summary>
        /// Showing the result tree button also resizes the matrix drop-down around it.
        /// </summary>
        public bool IsExpertMode
        {
            get { return this.isExpertMode; }
            set
            {
                this.isExpertMode = value;
                this.btnSelectMatrix.Visible = value;
                if (value)
                {
                    // With the button shown, the drop-down stops at the button's left edge less
                    // its left margin; with the sizes set in InitializeComponent and the default
                    // margin of 3, that is 327 - 3 - 50 = 274.
                    this.cmbMatrices.Width = this.btnSelectMatrix.Left - this.btnSelectMatrix.Margin.Left - this.cmbMatrices.Left;
                }
                else
                {
                    // With the button hidden, the drop-down reaches the button's right edge: 386 -
                    // 50 = 336 with the sizes set in InitializeComponent.
                    this.cmbMatrices.Width = this.btnSelectMatrix.Bounds.Right - this.cmbMatrices.Left;
                }
            }
        }

        /// <summary>
        /// Mirrors the Define button's Enabled state; while false, the range editor cannot be
        /// opened from this control.
        /// </summary>
        [DefaultValue(true)]
        public bool isDefineRangeMode
        {
            get
            {
                return this.btnDefineRange.Enabled;
            }
            set
            {
                this.btnDefineRange.Enabled = value;
            }
        }

        /// <summary>
        /// Changing the label text also realigns the matrix drop-down and recomputes its width for
        /// the current mode.
        /// </summary>
        [DefaultValue("Matrix:")]
        public string MatrixTitle
        {
            get { return this.lblMatrix.Text; }
            set
            {
                if (this.lblMatrix.Text != value)
                {
                    this.lblMatrix.Text = value;
                    // If the label's right edge now passes the row drop-down's left offset, the
                    // matrix drop-down starts one margin after the label; otherwise it lines up
                    // with the row drop-down, at 3 + 48 = 51 with the sizes set in
                    // InitializeComponent.
                    if (this.lblMatrix.Right > this.cmbRows.Left)
                        this.cmbMatrices.Left = lblMatrix.Right + lblMatrix.Margin.Left;
                    else
                        this.cmbMatrices.Left = this.tpnlRange.Left + this.cmbRows.Left;
                    if (this.IsExpertMode)
                    {
                        this.cmbMatrices.Width = btnSelectMatrix.Left - cmbMatrices.Left - btnSelectMatrix.Margin.Left;
                    }
                    else
                    {
                        this.cmbMatrices.Width = btnSelectMatrix.Right - cmbMatrices.Left + btnSelectMatrix.Margin.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Setting it redraws the banner at once through ShowInfo.
        /// </summary>
        [DefaultValue(false)]
        public bool KOVisible
        {
            get { return bShowKOInfo; }
            set
            {
                bShowKOInfo = value;
                ShowInfo();
            }
        }

        /// <summary>
        /// Only stored; the getters and btnDefineRange_Click read it on each call.
        /// </summary>
        [DefaultValue(true)]
        public bool KeepOutVisible
        {
            get { return this.isKeepoutVisisble; }
            set { this.isKeepoutVisisble = value; }
        }

        [DefaultValue("")]
        public string GroupText
        {
            get { return this.grpDataSelector.Text; }
            set
            {
                grpDataSelector.Text = value;
            }
        }

        /// <summary>
        /// Getter yields the remembered row range only if it is a MatrixRowRange, so All gives
        /// null. The setter selects the range in the row drop-down and records it.
        /// </summary>
        public MatrixRowRange SelectedRowRange
        {
            get { return lastRowSelectedRange as MatrixRowRange; }
            set
            {
                if (this.lastRowSelectedRange != value)
                {
                    // Null selects All; setting the index raises OnRangeSelectionChanged, which
                    // may announce the change before the field is cleared here.
                    if (value == null)
                    {
                        cmbRows.SelectedIndex = 0;
                        this.lastRowSelectedRange = value;
                        return;
                    }
                    else if (cmbRows.Items.Contains(value))
                    {
                        // A range already listed is selected only when its matrix is
                        // two-dimensional; otherwise nothing changes.
                        if (value.Matrix != null && value.Matrix.GetDimensionCount() == 2)
                        {
                            cmbRows.SelectedItem = value;
                            this.lastRowSelectedRange = value;
                            return;
                        }
                    }
                    else
                    {
                        // A range not yet listed is appended and selected without the dimension
                        // check.
                        cmbRows.Items.Add(value);
                        cmbRows.SelectedItem = value;
                        lastRowSelectedRange = value;
                    }
                }
            }
        }

        /// <summary>
        /// Column counterpart of SelectedRowRange with the same rules.
        /// </summary>
        public MatrixColumnRange SelectedColumnRange
        {
            get { return lastColumnSelectedRange as MatrixColumnRange; }
            set
            {
                if (this.lastColumnSelectedRange != value)
                {
                    if (value == null)
                    {
                        cmbCols.SelectedIndex = 0;
                        this.lastColumnSelectedRange = value;
                        return;
                    }
                    else if (cmbCols.Items.Contains(value))
                    {
                        if (value.Matrix != null && value.Matrix.GetDimensionCount() == 2)
                        {
                            cmbCols.SelectedItem = value;
                            lastColumnSelectedRange = value;
                            return;
                        }
                    }
                    else
                    {
                        cmbCols.Items.Add(value);
                        cmbCols.SelectedItem = value;
                        lastColumnSelectedRange = value;
                    }
                }
            }
        }

        /// <summary>
        /// Passed to the range editor when only the row drop-down is enabled; ColumnSelectionType
        /// is passed when only columns are, and 4 when both are.
        /// </summary>
        [DefaultValue(2)]
        public int RowSelectionType
        {
            get { return this.rowselectionType; }
            set { rowselectionType = value; }
        }

        [DefaultValue(3)]
        public int ColumnSelectionType
        {
            get { return this.columnSelectionType; }
            set { columnSelectionType = value; }
        }

        /// <summary>
        /// Write-only; btnDefineRange_Click hands its value to the range editor as the create flag.
        /// </summary>
        [DefaultValue(true)]
        public bool ShouldCreateMatrixRange
        {
            set { this.ShouldCreateRange = value; }
        }

        /// <summary>
        /// These three only enable or disable the drop-downs; the labels follow through the data
        /// bindings set in the constructor.
        /// </summary>
        public bool EnableMatrix
        {
            get
            { return cmbMatrices.Enabled; }
            set { cmbMatrices.Enabled = value; }
        }

        public bool EnableRowRange
        {
            get { return this.cmbRows.Enabled; }
            set { this.cmbRows.Enabled = value; }
        }

        public bool EnableColumnRange
        {
            get { return this.cmbCols.Enabled; }
            set { this.cmbCols.Enabled = value; }
        }

        /// <summary>
        /// Once ShowData sets this, nothing in this class clears it; from then on disabled
        /// drop-downs still receive and keep selections in Initialize, LoadMatrixRangeItems and
        /// OnEnabledChange.
        /// </summary>
        private bool forcetoShowData = false;
        /// <summary>
        /// Puts the selections saved while disabled back into the drop-downs with all three
        /// handlers detached, so no change events or reloads occur. A saved -1 becomes 0 when the
        /// list has items: a saved matrix index of -1 with three matrices listed selects the first.
        /// </summary>
        public void ShowData()
        {
            forcetoShowData = true;
            this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
            this.cmbRows.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
            this.cmbCols.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);

            if (matIndexBeforEnable == -1 && this.cmbMatrices.Items.Count > 0)
            {
                this.cmbMatrices.SelectedIndex = 0;
            }
            else this.cmbMatrices.SelectedIndex = matIndexBeforEnable;

            if (rowIndexBeforEnable == -1 && this.cmbRows.Items.Count > 0)
            {
                this.cmbRows.SelectedIndex = 0;
            }
            else this.cmbRows.SelectedIndex = rowIndexBeforEnable;

            if (colIndexBeforeEnable == -1 && cmbCols.Items.Count > 0)
            {
                this.cmbCols.SelectedIndex = 0;
            }
            else this.cmbCols.SelectedIndex = colIndexBeforeEnable;

            this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
            this.cmbRows.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
            this.cmbCols.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);

        }

        /// <summary>
        /// Lets a matrix that is not two-dimensional be taken from the navigator in expert mode; it
        /// is also passed to the result tree.
        /// </summary>
        private bool isShow3DMatrix = false;

        public void Show3Dmatrix(bool show3Dmattrix)
        {
            this.isShow3DMatrix = show3Dmattrix;
        }

        /// <summary>
        /// Fills the matrix drop-down from the application's project and picks a starting choice
        /// from the navigator's selected node: a matrix is selected or, in expert mode, added; a
        /// range selects its matrix; anything else falls back to the first listed matrix. While the
        /// drop-down is disabled and display is not forced, the choice is saved in
        /// matIndexBeforEnable and the drop-down shown blank. Returns early when the application
        /// has no project.
        /// </summary>
        public void Initialize(IApplication mainApplication)
        {
            grpDataSelector.Visible = true;
            this.app = mainApplication;
            this.project = app.GetProject();
            if (project == null)
                return;

            // The result tree button is enabled only when the project has results.
            if (project.GetResultCount() == 0)
            {
                this.btnSelectMatrix.Enabled = false;
            }
            else
            {
                this.btnSelectMatrix.Enabled = true;
            }

            // All three lists are cleared; the range lists are refilled when a matrix gets
            // selected.
            cmbMatrices.Items.Clear();
            cmbRows.Items.Clear();
            cmbCols.Items.Clear();

            // Tracks the widest matrix name measured, starting from the drop-down's own width; it
            // becomes DropDownWidth at the end so long names fit in the open list.
            int width = cmbMatrices.Width;

            if (project != null)
            {
                #region
                int count = project.GetMatrixCount();
                for (int i = 0; i < count; i++)
                {
                    IMatrix m = project.GetMatrix(i);
                    Graphics g = cmbMatrices.CreateGraphics();
                    int stringWidth = (int)(g.MeasureString(m.ToString(), this.cmbMatrices.Font).Width);
                    g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                    if (stringWidth > width)
                    {
                        width = stringWidth;
                    }
                    // Project matrices of type warnings, outlier or information are measured but
                    // left out of the list.
                    if ((m.GetMetadata("type") == null) || ((string.Compare(m.GetMetadata("type"), "warnings") != 0)
                            && string.Compare(m.GetMetadata("type"), "outlier") != 0
                            && string.Compare(m.GetMetadata("type"), "information") != 0))
                        cmbMatrices.Items.Add(m);
                }

                // The navigator node's Tag is expected to carry a TabNodeAssociation whose Item
                // decides the branch below.
                TreeNode selectedNode = this.app.GetProjectNavigator().GetSelectedNode();
                TabNodeAssociation association = selectedNode.Tag as TabNodeAssociation;
                object selectedObject = association.Item;
                if (selectedObject is IMatrix)
                {
                    #region
                    IMatrix selectedMatrix = selectedObject as IMatrix;
                    // Matrix already listed: it is selected, which reloads the range lists through
                    // the matrix handler.
                    if (cmbMatrices.Items.Contains(selectedMatrix))
                    {
                        cmbMatrices.SelectedItem = selectedMatrix;
                        // Only when the drop-down is enabled or display is forced are the viewer's
                        // current selections added as TemporarySet entries; this must follow
                        // selecting the matrix, because that reload clears both range lists.
                        if (this.cmbMatrices.Enabled || forcetoShowData)
                        {
                            AddSelectedData(selectedMatrix);
                        }
                        else
                        {
                            // Disabled: the choice is saved and the display blanked with the
                            // handler detached, so neither step raises MatrixSelectionChanged.
                            this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                            matIndexBeforEnable = this.cmbMatrices.SelectedIndex;
                            this.cmbMatrices.SelectedIndex = -1;
                            this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                        }
                    }
                    else
                    {
                        // A matrix not in the list is taken only in expert mode; otherwise the
                        // first listed matrix is selected.
                        if (IsExpertMode)
                        {
                            #region
                            // A matrix that is not two-dimensional is replaced by the first listed
                            // one unless Show3Dmatrix(true) was called.
                            if (selectedMatrix.GetDimensionCount() != 2 && !this.isShow3DMatrix)
                            {
                                if (this.cmbMatrices.Items.Count > 0)
                                    this.cmbMatrices.SelectedIndex = 0;
                            }
                            else
                            {
                                if (selectedMatrix.GetMetadata("type") != null )
                                {
                                    // Matrices of type warnings, outlier or information are tagged
                                    // and measured but not added to the list.
                                    if (string.Compare(selectedMatrix.GetMetadata("type"), "warnings") == 0
                                        || string.Compare(selectedMatrix.GetMetadata("type"), "outlier") == 0
                                        || string.Compare(selectedMatrix.GetMetadata("type"), "information") == 0)
                                    {
                                        // The resultmatrix=y tag later makes btnDefineRange_Click
                                        // pass false as the range editor's create flag.
                                        selectedMatrix.SetMetadata("resultmatrix", "y");
                                        Graphics g = cmbMatrices.CreateGraphics();
                                        int stringWidth = (int)(g.MeasureString(selectedMatrix.ToString(), this.cmbMatrices.Font).Width);
                                        g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                                        if (stringWidth > width)
                                        {
                                            width = stringWidth;
                                        }
                                        // With an empty list nothing can be selected, so the saved
                                        // index and the display both end as -1.
                                        if (cmbMatrices.Items.Count == 0)
                                        {
                                            this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                                            matIndexBeforEnable = this.cmbMatrices.SelectedIndex;
                                            this.cmbMatrices.SelectedIndex = -1;
                                            this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                                        }
                                        else
                                        {
                                            // The first listed matrix is checked for the same
                                            // special types: if it is one, the selection is
                                            // cleared; if not, it is selected.
                                            IMatrix checkTypeMatrix = cmbMatrices.Items[0] as IMatrix;
                                            if (checkTypeMatrix.GetMetadata("type") != null
                                                && (string.Compare(checkTypeMatrix.GetMetadata("type"), "warnings") == 0
                                                    || string.Compare(checkTypeMatrix.GetMetadata("type"), "outlier") == 0
                                                    || string.Compare(checkTypeMatrix.GetMetadata("type"), "information") == 0))
                                            {
                                                cmbMatrices.SelectedIndex = -1;
                                            }
                                            else
                                            {
                                                cmbMatrices.SelectedIndex = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Any other type, and a matrix without type metadata
                                        // below, is added, selected and given the viewer's
                                        // selections.
                                        selectedMatrix.SetMetadata("resultmatrix", "y");
                                        Graphics g = cmbMatrices.CreateGraphics();
                                        int stringWidth = (int)(g.MeasureString(selectedMatrix.ToString(), this.cmbMatrices.Font).Width);
                                        g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                                        if (stringWidth > width)
                                        {
                                            width = stringWidth;
                                        }
                                        this.cmbMatrices.Items.Add(selectedMatrix);
                                        this.cmbMatrices.SelectedItem = selectedMatrix;
                                        this.AddSelectedData(selectedMatrix);
                                    }
                                }
                                else
                                {
                                    selectedMatrix.SetMetadata("resultmatrix", "y");
                                    Graphics g = cmbMatrices.CreateGraphics();
                                    int stringWidth = (int)(g.MeasureString(selectedMatrix.ToString(), this.cmbMatrices.Font).Width);
                                    g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                                    if (stringWidth > width)
                                    {
                                        width = stringWidth;
                                    }
                                    this.cmbMatrices.Items.Add(selectedMatrix);
                                    this.cmbMatrices.SelectedItem = selectedMatrix;
                                    this.AddSelectedData(selectedMatrix);
                                }
                            }

                            #endregion
                        }
                        else
                        {
                            // Outside expert mode an unlisted navigator matrix is not added; the
                            // first listed matrix is selected instead.
                            if (this.cmbMatrices.Items.Count > 0)
                                this.cmbMatrices.SelectedIndex = 0;
                        }
                        // Whatever index results is saved; when disabled and not forced, the
                        // display is blanked as above.
                        if (this.cmbMatrices.Enabled || forcetoShowData)
                        {
                            matIndexBeforEnable = this.cmbMatrices.SelectedIndex;
                        }
                        else
                        {
                            this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                            matIndexBeforEnable = this.cmbMatrices.SelectedIndex;
                            this.cmbMatrices.SelectedIndex = -1;
                            this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                        }
                    }
                    #endregion
                }
                else if (selectedObject is MatrixRangeAbstract)
                {
                    #region
                    MatrixRangeAbstract range = selectedObject as MatrixRangeAbstract;
                    // The navigator range is flagged NamewithRange, as LoadMatrixRangeItems does
                    // for every listed range.
                    range.NamewithRange = true;
                    // The range's matrix is adopted in expert mode or when it is editable, and
                    // only when two-dimensional; otherwise the first listed matrix is selected.
                    // The range itself is picked later by LoadMatrixRangeItems, which the matrix
                    // change triggers and which reads the same navigator node.
                    if (IsExpertMode || range.Matrix.IsEditable())
                    {
                        if (range.Matrix.GetDimensionCount() != 2)
                        {
                            this.cmbMatrices.SelectedIndex = 0;
                        }
                        else
                        {
                            Graphics g = cmbMatrices.CreateGraphics();
                            int stringWidth = (int)(g.MeasureString(range.Matrix.ToString(), this.cmbMatrices.Font).Width);
                            g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                            if (stringWidth > width)
                            {
                                width = stringWidth;
                            }
                            // Added only when absent, so a matrix is not listed twice.
                            if (!this.cmbMatrices.Items.Contains(range.Matrix))
                                this.cmbMatrices.Items.Add(range.Matrix);
                            this.cmbMatrices.SelectedItem = range.Matrix;
                        }
                    }
                    else
                    {
                        this.cmbMatrices.SelectedIndex = 0;
                    }

                    #endregion
                    // Same save-or-blank step as for matrices.
                    if (this.cmbMatrices.Enabled || forcetoShowData)
                    {
                        matIndexBeforEnable = this.cmbMatrices.SelectedIndex;
                    }
                    else
                    {
                        this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                        matIndexBeforEnable = this.cmbMatrices.SelectedIndex;
                        this.cmbMatrices.SelectedIndex = -1;
                        this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                    }
                }
                else
                {
                    // The navigator shows neither a matrix nor a range.
                    if (this.cmbMatrices.Enabled || forcetoShowData)
                    {
                        if (this.cmbMatrices.Items.Count > 0)
                        {
                            // Chained assignment: index 0 is selected and saved at once.
                            matIndexBeforEnable = this.cmbMatrices.SelectedIndex = 0;
                        }
                        else
                        {
                            // With an empty list, the first matrix found under the project's
                            // navigator node is added, tagged resultmatrix=y, selected and given
                            // the viewer's selections.
                            IMatrix m = GetFirstExistMatrix(this.app);
                            if (m != null)
                            {
                                m.SetMetadata("resultmatrix", "y");
                                Graphics g = cmbMatrices.CreateGraphics();
                                int stringWidth = (int)(g.MeasureString(m.ToString(), this.cmbMatrices.Font).Width);
                                g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                                if (stringWidth > width)                                
                                    width = stringWidth; 
                                this.cmbMatrices.Items.Add(m);
                                this.cmbMatrices.SelectedItem = m;
                                AddSelectedData(m);

                            }
                        }
                    }
                    else
                    {
                        // Disabled: the first matrix is selected with the matrix handler detached
                        // and its ranges loaded directly; LoadMatrixRangeItems then blanks the
                        // disabled range drop-downs unless display is forced.
                        this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                        if (this.cmbMatrices.Items.Count > 0)
                        {
                            matIndexBeforEnable = 0;
                            this.cmbMatrices.SelectedIndex = 0;
                            LoadMatrixRangeItems();
                        }
                        else
                        {
                            // No matrix at all: listeners are told directly, with null for both
                            // the matrix and the range.
                            this.cmbMatrices.SelectedIndex = -1;
                            if (MatrixSelectionChanged != null)
                            {
                                MatrixSelectionChanged(null);
                            }
                            if (RangeSelectionChanged != null)
                            {
                                RangeSelectionChanged(null);
                            }
                        }
                        this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                    }
                }
                #endregion
            }
            else
            {
                this.cmbMatrices.Enabled = false;
                this.cmbRows.Enabled = false;
                this.cmbCols.Enabled = false;
                this.btnDefineRange.Enabled = false;
                if (MatrixSelectionChanged != null && this.selectedMatrix != null)
                {
                    MatrixSelectionChanged(null);
                }
                if (RangeSelectionChanged != null
                    && this.GetSelectedMatrix() != null)
                {
                    RangeSelectionChanged(null);
                }
            }

            // Applies the widest measured name to the open list.
            this.cmbMatrices.DropDownWidth = width;    
        }

        /// <summary>
        /// Finds the first matrix in the navigator under the project's node, looked up by project
        /// name; returns null when that node or a matrix node is not found.
        /// </summary>
        public static IMatrix GetFirstExistMatrix(IApplication app)
        {
            IProject project = app.GetProject();
            TreeNode projectNode = app.GetProjectNavigator().GetNode(project.GetName());
            if (projectNode != null)
            {
                // The node found is checked again for a TabNodeAssociation before its Item is
                // taken.
                TreeNode matNode = GetMatrixNode(projectNode);
                TabNodeAssociation association = matNode == null ? null : matNode.Tag as TabNodeAssociation;
                if (association != null)
                {
                    return association.Item as IMatrix;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search for a node whose TabNodeAssociation holds an IMatrix. A node without
        /// such an association ends its branch with null and its children are not searched.
        /// Children are tried in order and the first matrix found wins.
        /// </summary>
        private static TreeNode GetMatrixNode(TreeNode node)
        {
           
            TabNodeAssociation association = node.Tag as TabNodeAssociation;
            if (association != null)
            {
                if (association.Item is IMatrix)
                    return node;

                // A leaf that is not a matrix continues with its parent's next sibling, so the
                // search may go on outside the subtree it started in.
                if(node.Nodes.Count == 0)
                    return node.Parent.NextNode == null ? null : GetMatrixNode(node.Parent.NextNode);

                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    TreeNode mNode = GetMatrixNode(node.Nodes[i]);
                    TabNodeAssociation assoc = mNode == null ? null : mNode.Tag as TabNodeAssociation;
                    if (assoc != null && assoc.Item is IMatrix)
                        return mNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the active viewer's current selection into the range drop-downs as temporary
        /// entries.
        /// </summary>
        private void AddSelectedData(IMatrix mat)
        {
            // Only a viewer implementing IMatrixViewer is read; any other active control leaves
            // the lists unchanged.
            Control cont = app.GetWorkspace().GetActiveControl();
            if (cont != null && cont is IMatrixViewer)
            {
                IMatrixViewer viewer = (IMatrixViewer)cont;

                SelectionType type = viewer.GetSelectionType();

                // Only general, filter and row selections are taken; other selection types leave
                // the lists unchanged.
                if (type == SelectionType.GeneralSelection ||
                    type == SelectionType.FilterSelection ||
                    type == SelectionType.RowSelection)
                {
                    List<int>[] rangeList = viewer.GetSelection();
                    if (rangeList != null)
                    {
                        // An axis selection becomes an entry only if it is non-empty and smaller
                        // than the axis: 12 of 100 rows selected adds a row entry, while all 100
                        // rows or none adds nothing.
                        if (rangeList[0] != null && rangeList[0].Count != 0 && rangeList[0].Count != mat.GetSize(0))
                        {
                            string tmprange = RangeParserControl.GetRangeString(rangeList[0]);
                            // Stores axis 0, the selection as range text, the fixed name "Selected
                            // " and the count, so it shows as "Selected   {12}" for 12 rows.
                            TemporarySet set = new TemporarySet(0, tmprange, "Selected ", rangeList[0].Count);
                            cmbRows.Items.Add(set);
                            // The new entry, last in the list, is selected, which raises
                            // OnRangeSelectionChanged and turns it into a MatrixRowRange.
                            cmbRows.SelectedIndex = cmbRows.Items.Count - 1;
                        }
                        if (rangeList[1] != null && rangeList[1].Count != 0 && rangeList[1].Count != mat.GetSize(1))
                        {
                            string tmprange = RangeParserControl.GetRangeString(rangeList[1]);
                            TemporarySet set = new TemporarySet(1, tmprange, "Selected ", rangeList[1].Count);
                            cmbCols.Items.Add(set);
                            cmbCols.SelectedIndex = cmbCols.Items.Count - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a MatrixRange named "Range" over the selected matrix from the remembered row and
        /// column ranges. On each axis, a null range (All) or a range whose GetList is empty stands
        /// for every index from 0 to size - 1. The four branches cover both ranges remembered, only
        /// columns, only rows, or neither. Returns null when no matrix is selected.
        /// </summary>
        public MatrixRange GetRange()
        {
            List<int> rowIndices = new List<int>();
            List<int> colIndices = new List<int>();

            if (cmbMatrices.SelectedItem == null)
                return null;

            IMatrix mat = cmbMatrices.SelectedItem as Matrix;

            MatrixRangeAbstract rangeR = lastRowSelectedRange;
            MatrixRangeAbstract rangeC = this.lastColumnSelectedRange;
            // Example: a 5x4 matrix with a row range whose GetList gives 1 and 3 and a column
            // choice of All yields rows 1,3 and columns 0,1,2,3.
            if (rangeR != null && rangeC != null)
            {
                rowIndices = rangeR.GetList();
                if (rowIndices.Count == 0)
                {
                    for (int i = 0; i < mat.GetSize(0); i++)
                    {
                        rowIndices.Add(i);
                    }
                }

                colIndices = rangeC.GetList();
                if (colIndices.Count == 0)
                {
                    for (int i = 0; i < mat.GetSize(1); i++)
                    {
                        colIndices.Add(i);
                    }
                }
            }
            else if (rangeR == null && rangeC != null)
            {
                for (int i = 0; i < mat.GetSize(0); i++)
                {
                    rowIndices.Add(i);
                }
                colIndices = rangeC.GetList();
                if (colIndices.Count == 0)
                {
                    for (int i = 0; i < mat.GetSize(1); i++)
                    {
                        colIndices.Add(i);
                    }
                }
            }
            else if (rangeR != null && rangeC == null)
            {

                rowIndices = rangeR.GetList();
                if (rowIndices.Count == 0)
                {
                    for (int i = 0; i < mat.GetSize(0); i++)
                    {
                        rowIndices.Add(i);
                    }
                }
                for (int i = 0; i < mat.GetSize(1); i++)
                {
                    colIndices.Add(i);
                }
            }
            else
            {
                for (int i = 0; i < mat.GetSize(0); i++)
                {
                    rowIndices.Add(i);
                }
                for (int i = 0; i < mat.GetSize(1); i++)
                {
                    colIndices.Add(i);
                }
            }

            string name = "Range";
            // The index lists are passed rows first, then columns.
            MatrixRange range = new MatrixRange(name, new List<int>[] { rowIndices, colIndices }, mat);

            return range;
        }

        /// <summary>
        /// Loads the Matrix appended range names in the selected matrix drop down
        /// </summary>
        public void LoadMatrixRangeItems()
        {
            // Before Initialize has found a project this does nothing.
            if (project != null)
            {
                // The drop-down's current matrix becomes selectedMatrix, and both range lists are
                // cleared, which discards any TemporarySet entries; with no matrix they stay
                // empty.
                selectedMatrix = cmbMatrices.SelectedItem as IMatrix;
                tempSelectedMatrix = selectedMatrix;
                cmbRows.Items.Clear();
                cmbCols.Items.Clear();
                if (selectedMatrix == null)
                    return;
                // All goes in first, so listed ranges start at index 1.
                cmbRows.Items.Add(ALLDATA);
                cmbCols.Items.Add(ALLDATA);

                // Width tracking as in Initialize, kept separately for rows and columns.
                int rowwidth = cmbRows.Width;
                int colWidth = cmbCols.Width;
                List<MatrixRowRange> rowRangeItems = selectedMatrix.GetRowRanges();
                if (rowRangeItems != null && rowRangeItems.Count > 0)
                {
                    foreach (MatrixRangeAbstract rowRange in rowRangeItems)
                    {
                        Graphics g = cmbRows.CreateGraphics();
                        int stringWidth = (int)(g.MeasureString(rowRange.ToString(), this.cmbRows.Font).Width);
                        g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                        if (stringWidth > rowwidth)
                        {
                            rowwidth = stringWidth;
                        }
                        // Each listed range is flagged NamewithRange before it is added.
                        rowRange.NamewithRange = true;
                        cmbRows.Items.Add(rowRange);
                    }
                }
                List<MatrixColumnRange> colRangeItems = selectedMatrix.GetColumnRanges();
                if (colRangeItems != null && colRangeItems.Count > 0)
                {
                    foreach (MatrixRangeAbstract colRange in colRangeItems)
                    {
                        Graphics g = cmbCols.CreateGraphics();
                        int stringWidth = (int)(g.MeasureString(colRange.ToString(), this.cmbCols.Font).Width);
                        g.Dispose(); // a Graphics left to the finalizer thread deadlocks Mono's X11 drawing
                        if (stringWidth > colWidth)
                        {
                            colWidth = stringWidth;
                        }
                        colRange.NamewithRange = true;
                        cmbCols.Items.Add(colRange as MatrixRangeAbstract);
                    }
                }
                // The navigator's selected node picks the starting ranges: a listed row range is
                // selected with columns on All, a listed column range with rows on All, and
                // anything else puts both on All.
                TreeNode selectedNode = this.app.GetProjectNavigator().GetSelectedNode();
                TabNodeAssociation association = selectedNode.Tag as TabNodeAssociation;
                object selectedObject = association.Item;
                if (selectedObject is MatrixRowRange)
                {
                    MatrixRowRange rowRange = selectedObject as MatrixRowRange;
                    if (cmbRows.Items.Contains(rowRange))
                    {
                        cmbRows.SelectedItem = rowRange;
                        // For a disabled row drop-down, the chosen index is saved in
                        // rowIndexBeforEnable and the display blanked without raising events.
                        if (!this.cmbRows.Enabled)
                        {
                            cmbRows.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                            this.rowIndexBeforEnable = this.cmbRows.SelectedIndex;
                            cmbRows.SelectedIndex = -1;
                            cmbRows.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
                        }
                    }
                    else
                    {
                        cmbRows.SelectedIndex = 0;
                    }
                    cmbCols.SelectedIndex = 0;
                }
                else if (selectedObject is MatrixColumnRange)
                {
                    MatrixColumnRange colRange = selectedObject as MatrixColumnRange;
                    if (cmbCols.Items.Contains(colRange))
                    {
                        cmbCols.SelectedItem = colRange;
                        // Enabled or forced: the index is saved for a later restore; disabled: it
                        // is saved and the display blanked silently.
                        if (this.cmbCols.Enabled || forcetoShowData)
                        {
                            this.colIndexBeforeEnable = this.cmbCols.SelectedIndex;
                        }
                        else
                        {
                            cmbCols.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                            this.colIndexBeforeEnable = this.cmbCols.SelectedIndex;
                            cmbCols.SelectedIndex = -1;
                            cmbCols.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
                        }
                    }
                    else
                    {
                        cmbCols.SelectedIndex = 0;
                    }
                    cmbRows.SelectedIndex = 0;
                }
                else
                {
                    // Each disabled, unforced drop-down is blanked with its index saved; the lists
                    // were just cleared and refilled, so the saved index is -1 here, which
                    // restoring later turns into 0.
                    if (!this.cmbRows.Enabled && !forcetoShowData)
                    {
                        cmbRows.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                        this.rowIndexBeforEnable = this.cmbRows.SelectedIndex;
                        cmbRows.SelectedIndex = -1;
                        cmbRows.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
                    }
                    else
                        cmbRows.SelectedIndex = 0;

                    if (!this.cmbCols.Enabled && !forcetoShowData)
                    {
                        cmbCols.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                        this.colIndexBeforeEnable = this.cmbCols.SelectedIndex;
                        cmbCols.SelectedIndex = -1;
                        cmbCols.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
                    }
                    else
                        cmbCols.SelectedIndex = 0;
                }

                // Applies the widest measured range names to the open lists.
                cmbRows.DropDownWidth = rowwidth;
                cmbCols.DropDownWidth = colWidth;
                return;
            }
        }

        /// <summary>
        /// Triggers on selection of matrix drop down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbMatrices_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Records a new matrix choice, announces it and reloads the range lists. A change to
            // no selection leaves selectedMatrix null but raises nothing and keeps the range
            // lists.
            IMatrix mat = cmbMatrices.SelectedItem as Matrix;
            selectedMatrix = mat;
            selectedMatrix = mat;
            if (mat != null)
            {

                // MatrixSelectionChanged fires only when the index differs from the last one seen;
                // OnEnabledChange keeps lastMatSelection in step, so restoring a selection after
                // re-enabling is not reported as new.
                if (this.MatrixSelectionChanged != null && (lastMatSelection != this.cmbMatrices.SelectedIndex))
                {
                    this.MatrixSelectionChanged(mat);
                }
                // Resetting both last indices shapes the events raised by the reload. With both
                // drop-downs enabled, rows are set to 0 first and nothing is announced, because no
                // column selection is recorded; columns are then set to 0, and since rows now show
                // 0, RangeSelectionChanged fires once with an All column range.
                lastColSelection = -1;
                lastRowSelection = -1;
                LoadMatrixRangeItems();
                // A new matrix counts as a mixed selection until a single range change clears the
                // flag.
                isMixedSelection = true;
                this.lastMatSelection = this.cmbMatrices.SelectedIndex;
            }
        }

        /// <summary>
        /// Triggers on row or column selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRangeSelectionChanged(object sender, EventArgs e)
        {

            // Shared handler for both range drop-downs, told apart by control name. It records the
            // chosen range, builds a range for TemporarySet and All entries, and raises
            // RangeSelectionChanged only when the index differs from the last one and the other
            // axis has a recorded selection or is disabled. The banner is refreshed at the end.
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                // Any single range change ends a mixed selection.
                isMixedSelection = false;
                // Detached from the sender while handling, because several branches set the
                // sender's SelectedIndex, which would otherwise re-enter this handler; it is
                // reattached at the end.
                cmb.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                if (cmb.Name == "cmbRows")
                {
                    if (cmb.SelectedItem is MatrixRangeAbstract)
                    {

                        lastRowSelectedRange = cmb.SelectedItem as MatrixRangeAbstract;
                        // Example: rows move from 1 to 2 while lastColSelection is 0, so the range
                        // is sent. If lastColSelection is -1 and columns are enabled, nothing is
                        // sent, but lastRowSelection still becomes 2.
                        if (RangeSelectionChanged != null && (cmb.SelectedIndex != lastRowSelection && lastColSelection != -1))
                        {
                            RangeSelectionChanged(lastRowSelectedRange);
                        }
                        else if (RangeSelectionChanged != null && cmb.SelectedIndex != lastRowSelection && (this.cmbCols.Enabled == false))
                        {
                            this.RangeSelectionChanged(this.lastRowSelectedRange);
                        }
                        this.lastRowSelection = cmb.SelectedIndex;
                    }
                    else if (cmb.SelectedItem is TemporarySet)
                    {
                        TemporarySet set = cmb.SelectedItem as TemporarySet;
                        // A viewer selection in a disabled drop-down during forced display is
                        // shown blank; the range built from it is still recorded and compared
                        // against index -1.
                        if (!cmb.Enabled && forcetoShowData)
                        {
                            cmb.SelectedIndex = -1;
                        }
                        // The TemporarySet becomes a MatrixRowRange with the same name and range
                        // text; no matrix is assigned to it here.
                        MatrixRangeAbstract range = new MatrixRowRange();
                        range.Name = set.Name;
                        range.Range = set.Range;
                        lastRowSelectedRange = range;
                        if (RangeSelectionChanged != null && (cmb.SelectedIndex != lastRowSelection && lastColSelection != -1))
                        {
                            RangeSelectionChanged(range);
                        }
                        else if (RangeSelectionChanged != null && cmb.SelectedIndex != lastRowSelection && (this.cmbCols.Enabled == false))
                        {
                            this.RangeSelectionChanged(range);
                        }
                        lastRowSelection = cmb.SelectedIndex;
                    }
                    else
                    {

                        // All: the remembered range becomes null, so the getters use the whole
                        // axis, while listeners get a placeholder named "dummy All" covering
                        // "1-N", such as "1-30" for 30 rows.
                        lastRowSelectedRange = null;
                        MatrixRangeAbstract range = new MatrixRowRange();
                        range.Name = "dummy All";
                        range.Range = string.Format("1-{0}", (cmbMatrices.SelectedItem as IMatrix).GetSize(0));
                        // Forces index 0, so an empty selection shows as All.
                        cmb.SelectedIndex = 0;
                        if (RangeSelectionChanged != null && (cmb.SelectedIndex != lastRowSelection && lastColSelection != -1))
                        {
                            this.RangeSelectionChanged(range);
                        }
                        else if (RangeSelectionChanged != null && cmb.SelectedIndex != lastRowSelection && (this.cmbCols.Enabled == false))
                        {
                            this.RangeSelectionChanged(range);
                        }
                        lastRowSelection = cmb.SelectedIndex;
                    }

                }
                else
                {
                    if (cmb.SelectedItem is MatrixRangeAbstract)
                    {

                        lastColumnSelectedRange = cmb.SelectedItem as MatrixRangeAbstract;
                        // Same gating as for rows with the roles swapped: a column change is
                        // announced when rows have a recorded selection or the row drop-down is
                        // disabled.
                        if (RangeSelectionChanged != null && (lastColSelection != cmb.SelectedIndex && lastRowSelection != -1))
                        {
                            this.RangeSelectionChanged(lastColumnSelectedRange);
                        }
                        else if (RangeSelectionChanged != null && lastColSelection != cmb.SelectedIndex && (this.cmbRows.Enabled == false))
                        {
                            this.RangeSelectionChanged(this.lastColumnSelectedRange);
                        }
                        lastColSelection = cmb.SelectedIndex;

                    }
                    else if (cmb.SelectedItem is TemporarySet)
                    {
                        TemporarySet set = cmb.SelectedItem as TemporarySet;
                        if (!cmb.Enabled && forcetoShowData)
                        {
                            cmb.SelectedIndex = -1;
                        }
                        MatrixRangeAbstract range = new MatrixColumnRange();
                        range.Name = set.Name;
                        range.Range = set.Range;
                        lastColumnSelectedRange = range;
                        if (RangeSelectionChanged != null && (lastColSelection != cmb.SelectedIndex && lastRowSelection != -1))
                        {
                            RangeSelectionChanged(range);
                        }
                        else if (RangeSelectionChanged != null && lastColSelection != cmb.SelectedIndex && (this.cmbRows.Enabled == false))
                        {
                            this.RangeSelectionChanged(range);
                        }
                        lastColSelection = cmb.SelectedIndex;
                    }
                    else
                    {
                        lastColumnSelectedRange = null;
                        // Unlike rows, a disabled column drop-down is blanked to -1 instead of
                        // being set to All.
                        if (cmb.Enabled)
                            cmb.SelectedIndex = 0;
                        else
                            cmb.SelectedIndex = -1;
                        MatrixRangeAbstract range = new MatrixColumnRange();
                        range.Name = "dummy All";
                        range.Range = string.Format("1-{0}", (cmbMatrices.SelectedItem as IMatrix).GetSize(1));
                        if (RangeSelectionChanged != null && (lastColSelection != cmb.SelectedIndex && lastRowSelection != -1))
                        {
                            this.RangeSelectionChanged(range);
                        }
                        else if (RangeSelectionChanged != null && lastColSelection != cmb.SelectedIndex && (this.cmbRows.Enabled == false))
                        {
                            this.RangeSelectionChanged(range);
                        }

                        lastColSelection = cmb.SelectedIndex;
                    }
                }
                cmb.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
            }

            // Runs on every call, even when the sender is not a drop-down.
            ShowInfo();
        }

        /// <summary>
        /// Adds or selects a range in the row or column drop down
        /// </summary>
        /// <param name="type"></param>
        private void OpenRangeEditor(ComboBox type, MatrixRangeAbstract range)
        {
            // Adds or selects a range in the row or column drop-down and announces it; nothing
            // happens while no matrix is selected.
            if (cmbMatrices.SelectedItem == null)
                return;

            if (type.Name == "cmbRows")
            {
                // If range is null that user has selected the range option in combobox
                // else user has create a new range
                if (range != null)
                {
                    if (!cmbRows.Items.Contains(range))
                    {
                        string OldName = range.Name;
                        // IsValidRowRange stays false while any listed range has the name, so
                        // suffixes (1), (2) and so on are tried; with "Calib" and "Calib(1)"
                        // listed, the range is renamed "Calib(2)".
                        int i = 1;
                        while (!IsValidRowRange(cmbRows,OldName))
                        {
                            OldName = string.Format(range.Name + "({0})", i);
                            i++;
                        }
                        if (string.Compare(OldName, range.Name) != 0)
                        {
                            range.Name = OldName;
                        }
                        int index = this.cmbRows.Items.Add(range);
                        cmbRows.SelectedIndex = index;
                        lastRowSelectedRange = range;
                    }
                    else
                    {
                        // Reassigning the item at its own index refreshes the text the drop-down
                        // shows for it.
                        int index = cmbRows.Items.IndexOf(range);
                        cmbRows.Items[index] = range;
                        cmbRows.SelectedIndex = index;
                    }
                }


                // RangeSelectionChanged is raised here unconditionally, besides any event caused
                // by the index change above; with no remembered range the drop-down goes to All
                // without an extra event.
                if (lastRowSelectedRange != null)
                {
                    cmbRows.SelectedItem = lastRowSelectedRange;
                    if (RangeSelectionChanged != null)
                    {
                        RangeSelectionChanged(lastRowSelectedRange);
                    }
                }
                else
                {
                    cmbRows.SelectedIndex = 0;
                    return;
                }
            }
            else if (type.Name == "cmbCols")
            {
                // If range is null that user has selected the range option in combobox
                // else user has create a new range
                if (range != null)
                {
                    if (!cmbCols.Items.Contains(range))
                    {
                        string OldName = range.Name;
                        int i = 1;
                        while (!IsValidRowRange(cmbCols, OldName))
                        {
                            OldName = string.Format(range.Name + "({0})", i);
                            i++;
                        }
                        if (string.Compare(OldName, range.Name) != 0)
                        {
                            range.Name = OldName;
                        }
                        int index = this.cmbCols.Items.Add(range);
                        this.cmbCols.SelectedIndex = index;
                        lastColumnSelectedRange = range;
                    }
                    else
                    {
                        int index = cmbCols.Items.IndexOf(range);
                        cmbCols.Items[index] = range;
                        cmbCols.SelectedIndex = index;
                    }
                }

                // Column counterpart of the step above: the remembered column range is reselected
                // and announced, or All is selected.
                if (lastColumnSelectedRange != null)
                {
                    cmbCols.SelectedItem = lastColumnSelectedRange;
                    if (RangeSelectionChanged != null)
                    {
                        RangeSelectionChanged(lastColumnSelectedRange);
                    }
                }
                else
                {
                    cmbCols.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Opens the result tree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectMatrix_Click(object sender, System.EventArgs e)
        {
            // Opens the result tree below the matrix drop-down, as wide as it, with the current
            // matrix preselected; choices made there come back through selector_OnMatrixSelection
            // and selector_OnRangeSelection. Each click creates a new form and new subscriptions.
            if (project != null)
            {
                frmResultTree form = new frmResultTree(project);
                form.Show3DMatrix = this.isShow3DMatrix;
                form.SetSelectedMatrix(cmbMatrices.SelectedItem as IMatrix);
                form.OnMatrixSelection += new frmResultTree.MatrixNodeSelection(selector_OnMatrixSelection);
                form.OnRangeSelection += new frmResultTree.RangeNodeSelection(selector_OnRangeSelection);
                // The drop-down's bottom-left corner, converted to screen coordinates for the
                // form's position.
                Point pt = this.PointToScreen(new Point(cmbMatrices.Left, cmbMatrices.Top + cmbMatrices.Height));
                form.Location = pt;
                form.Width = this.cmbMatrices.Width;
                form.Show();
            }
        }

        /// <summary>
        /// Selects the matrix that owns a range picked in the result tree, adding the matrix first
        /// when absent, then selects the range in its drop-down if listed or All otherwise.
        /// Selecting the matrix reloads the range lists through the matrix handler, so the range is
        /// looked up in the refreshed lists.
        /// </summary>
        void selector_OnRangeSelection(MatrixRangeAbstract range)
        {

            if (!this.cmbMatrices.Items.Contains(range.Matrix))
            {
                // Matrices taken from the result tree get FileNode cleared and the resultmatrix=y
                // tag, which later makes btnDefineRange_Click pass false as the create flag.
                range.Matrix.FileNode = false;
                range.Matrix.SetMetadata("resultmatrix", "y");
                cmbMatrices.Items.Add(range.Matrix);
                cmbMatrices.SelectedItem = range.Matrix;
                if (range is MatrixRowRange)
                {
                    if (cmbRows.Items.Contains(range))
                    {
                        cmbRows.SelectedItem = range;
                    }
                    else
                    {
                        cmbRows.SelectedIndex = 0;
                    }
                }
                else if (range is MatrixColumnRange)
                {
                    if (cmbCols.Items.Contains(range))
                    {
                        cmbCols.SelectedItem = range;
                    }
                    else
                        cmbCols.SelectedIndex = 0;
                }
                else
                {
                    cmbRows.SelectedIndex = 0;
                    cmbCols.SelectedIndex = 0;
                }
            }
            else
            {
                cmbMatrices.SelectedItem = range.Matrix;

                if (range is MatrixRowRange)
                {
                    if (cmbRows.Items.Contains(range))
                    {
                        cmbRows.SelectedItem = range;
                    }
                    else
                    {
                        cmbRows.SelectedIndex = 0;
                    }
                }
                else if (range is MatrixColumnRange)
                {
                    if (cmbCols.Items.Contains(range))
                    {
                        cmbCols.SelectedItem = range;
                    }
                    else
                        cmbCols.SelectedIndex = 0;
                }
                else
                {
                    cmbRows.SelectedIndex = 0;
                    cmbCols.SelectedIndex = 0;
                }
            }
            
        }

        /// <summary>
        /// Adds a matrix picked in the result tree, tagged as above, or just selects it when
        /// already listed; the matrix handler then reloads its ranges.
        /// </summary>
        void selector_OnMatrixSelection(IMatrix mat)
        {
            if (!this.cmbMatrices.Items.Contains(mat))
            {
                mat.FileNode = false;
                mat.SetMetadata("resultmatrix", "y");
                cmbMatrices.Items.Add(mat);
                cmbMatrices.SelectedItem = mat;
                return;
            }
            cmbMatrices.SelectedItem = mat;
            
        }


        /// <summary>
        /// Saves or restores the drop-down selections as the control is disabled or enabled.
        /// Disabling stores the three indices, blanks the drop-downs, clears selectedMatrix and
        /// hides the banner; enabling, or forced display, puts the stored indices back and shows
        /// the banner. All three handlers are detached throughout, so neither direction raises
        /// selection events.
        /// </summary>
        private void OnEnabledChange(object sender, EventArgs e)
        {
            if (this.Enabled || forcetoShowData)
            {
                this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                this.cmbRows.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                this.cmbCols.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                // A saved -1 becomes 0 when the list has items, as in ShowData.
                if (matIndexBeforEnable == -1 && this.cmbMatrices.Items.Count > 0)
                {
                    this.cmbMatrices.SelectedIndex = 0;
                }
                else this.cmbMatrices.SelectedIndex = matIndexBeforEnable;

                if (rowIndexBeforEnable == -1 && this.cmbRows.Items.Count > 0)
                {
                    this.cmbRows.SelectedIndex = 0;
                }
                else this.cmbRows.SelectedIndex = rowIndexBeforEnable;

                if (colIndexBeforeEnable == -1 && cmbCols.Items.Count > 0)
                {
                    this.cmbCols.SelectedIndex = 0;
                }
                else this.cmbCols.SelectedIndex = colIndexBeforeEnable;

                // The last indices are set to the restored values, so the next user change is
                // compared against them and the restore itself is never announced.
                this.lastMatSelection = this.cmbMatrices.SelectedIndex;
                this.lastColSelection = this.cmbCols.SelectedIndex;
                this.lastRowSelection = this.cmbRows.SelectedIndex;

                // selectedMatrix is set directly, because the matrix handler was detached during
                // the restore.
                selectedMatrix = cmbMatrices.SelectedItem as IMatrix;
                tempSelectedMatrix = selectedMatrix;
                // Shows the banner; setting KOVisible calls ShowInfo.
                this.KOVisible = true;
                this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                this.cmbRows.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
                this.cmbCols.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);

            }
            else
            {
                // Saved first, before blanking sets all three to -1.
                this.matIndexBeforEnable = this.cmbMatrices.SelectedIndex;
                this.rowIndexBeforEnable = this.cmbRows.SelectedIndex;
                this.colIndexBeforeEnable = this.cmbCols.SelectedIndex;

                this.cmbMatrices.SelectedIndexChanged -= new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                this.cmbRows.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                this.cmbCols.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);

                this.cmbMatrices.SelectedIndex = -1;
                this.cmbRows.SelectedIndex = -1;
                this.cmbCols.SelectedIndex = -1;

                // The last indices take the saved values, so after re-enabling, restoring the same
                // positions counts as no change.
                this.lastMatSelection = matIndexBeforEnable;
                this.lastColSelection = colIndexBeforeEnable;
                this.lastRowSelection = rowIndexBeforEnable;

                // With selectedMatrix null, GetMatrix returns null while disabled; KOVisible false
                // then hides the banner.
                selectedMatrix = null;
                this.KOVisible = false;
                this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
                this.cmbRows.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
                this.cmbCols.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
            }
            // Repaints the control and its children.
            this.Invalidate(true);
        }

        /// <summary>
        /// Opens the application's range editor for the selected matrix with the current row and
        /// column ranges, then rebuilds the range lists from what it returns and selects and
        /// announces the chosen ranges. If the editor returns nothing usable, only keep-out changes
        /// are announced.
        /// </summary>
        private void btnDefineRange_Click(object sender, EventArgs e)
        {
            // Reads the matrix straight from the drop-down, overwriting selectedMatrix.
            selectedMatrix = cmbMatrices.SelectedItem as IMatrix;
            if (selectedMatrix == null)
                return;

            // Matrices tagged resultmatrix=y get false as the create flag whatever
            // ShouldCreateMatrixRange holds.
            bool bcreater = ShouldCreateRange;
            if ( string.Compare(selectedMatrix.GetMetadata("resultmatrix"), "y") == 0)
            {
                bcreater = false;
            }

            // Slot 0 holds the selected row range and slot 1 the column one; a slot stays null for
            // All or a TemporarySet.
            MatrixRangeAbstract[] ranges = new MatrixRangeAbstract[2];
            MatrixRangeAbstract tempRangeAbstractRow = cmbRows.SelectedItem as MatrixRangeAbstract;
            if (tempRangeAbstractRow != null)
            {
                ranges[0] = tempRangeAbstractRow;
            }
            MatrixRangeAbstract tempRangeAbstractCol = cmbCols.SelectedItem as MatrixRangeAbstract;
            if (tempRangeAbstractCol != null)
            {
                ranges[1] = tempRangeAbstractCol;
            }

            // 4 when both drop-downs are enabled, the configured row or column type when only one
            // is, -1 when neither; the defaults give 2 for rows only and 3 for columns only.
            int selectionType = -1;
            if (cmbRows.Enabled && cmbCols.Enabled)
                selectionType = 4;
            else if (cmbRows.Enabled && !cmbCols.Enabled)
                selectionType = this.rowselectionType;
            else if (!cmbRows.Enabled && cmbCols.Enabled)
                selectionType = this.columnSelectionType;

            // Keep-out text captured before the editor runs, to detect changes made in it.
            string temprow = selectedMatrix.GetKeepOut(0);
            string tempcol = selectedMatrix.GetKeepOut(1);
            int rowind = -1;
            int colind = -1;
            // rowind and colind go in and out. Before the call they are -1 unless a TemporarySet
            // not named "Selected " is chosen, in which case they hold its position after All
            // (index minus one); the editor writes back the positions of the ranges it chose, or
            // -1.
            TemporarySet tempset = cmbRows.SelectedItem as TemporarySet;
            if (tempset != null && tempset.Name != "Selected ")
                rowind = this.cmbRows.SelectedIndex - 1;
            tempset = cmbCols.SelectedItem as TemporarySet;
            if (tempset != null && tempset.Name != "Selected ")
                colind = this.cmbCols.SelectedIndex - 1;
            List<MatrixRangeAbstract> rangeList = app.ShowRangeEditor(selectedMatrix, null, ranges,
                                            selectionType, bcreater, this.isKeepoutVisisble, "Define Range", ref rowind, ref colind);

            // Nothing returned, or no range chosen on either axis: the lists stay as they are, but
            // RangeSelectionChanged is raised for each axis whose keep-out text changed in the
            // editor, passing that axis's remembered range, which may be null.
            if (rangeList == null || rangeList.Count == 0 || (rowind == -1 && colind == -1))
            {
                if(string.Compare(temprow, selectedMatrix.GetKeepOut(0))!=0
                   && RangeSelectionChanged != null)
                {
                    RangeSelectionChanged(lastRowSelectedRange);
                }
                if (string.Compare(tempcol, selectedMatrix.GetKeepOut(1)) != 0
                   && RangeSelectionChanged != null)
                {
                    RangeSelectionChanged(lastColumnSelectedRange);
                }
                ShowInfo();
                return;
            }

            int rowSelection = 0;
            int colSelection = 0;
            List<MatrixRangeAbstract> rowRangeItems = new List<MatrixRangeAbstract>();
            List<MatrixRangeAbstract> colRangeItems = new List<MatrixRangeAbstract>();
            // Returned ranges are split by type; anything that is not a MatrixRowRange goes to the
            // column list.
            for (int i = 0; i < rangeList.Count; i++)
            {
                if (rangeList[i] is MatrixRowRange)
                    rowRangeItems.Add(rangeList[i]);
                else
                    colRangeItems.Add(rangeList[i]);
            }
            // Returned row ranges replace the whole row list, again with All first; with none
            // returned the list is kept and rowSelection stays 0.
            if (rowRangeItems.Count > 0)
            {
                cmbRows.Items.Clear();
                cmbRows.Items.Add(ALLDATA);
                cmbRows.Items.AddRange(rowRangeItems.ToArray());
                if (rowind == -1)
                {
                    // No row range chosen in the editor: the previous position is kept but clamped
                    // to the last item, so lastRowSelection 4 with All plus two ranges gives 2.
                    rowSelection = lastRowSelection > cmbRows.Items.Count - 1 ? cmbRows.Items.Count - 1 : lastRowSelection;
                }
                else
                {
                    this.lastRowSelection = 0;
                    // A range chosen at editor position rowind sits at rowind + 1 after All,
                    // clamped to the last item; with three ranges, rowind 1 selects index 2 and
                    // rowind 5 selects 3.
                    if (cmbRows.Items.Count > rowind + 1)
                    {
                        rowSelection = rowind + 1;
                    }
                    else
                    {
                        rowSelection = cmbRows.Items.Count - 1;
                    }
                }
                // Later changes are compared against this new position.
                lastRowSelection = rowSelection;
            }
            if (colRangeItems.Count > 0)
            {
                cmbCols.Items.Clear();
                cmbCols.Items.Add(ALLDATA);
                cmbCols.Items.AddRange(colRangeItems.ToArray());
                if (colind == -1)
                {
                    // Same clamping as for rows; lastColSelection 3 with All plus one column range
                    // gives 1.
                    colSelection = this.lastColSelection > cmbCols.Items.Count - 1 ? cmbCols.Items.Count - 1 : this.lastColSelection;
                }
                else
                {
                    lastColSelection = 0;
                    // Column position after All, clamped as for rows.
                    if (cmbCols.Items.Count > colind + 1)
                    {
                        colSelection = colind + 1;
                    }
                    else
                    {
                        colSelection = cmbCols.Items.Count - 1;
                    }
                }
                this.lastColSelection = colSelection;
            }

            // Detached so the repositioning raises no events; the announcements below are made
            // explicitly instead.
            this.cmbRows.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
            this.cmbCols.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
            // Both axes chosen: a mixed selection; both remembered ranges are updated and
            // announced, rows first.
            if (colind != -1 && rowind != -1)
            {
                isMixedSelection = true;
                cmbRows.SelectedIndex = rowSelection;
                cmbCols.SelectedIndex = colSelection;
                this.lastRowSelectedRange = cmbRows.SelectedItem as MatrixRangeAbstract;
                this.lastColumnSelectedRange = cmbCols.SelectedItem as MatrixRangeAbstract;
                if (RangeSelectionChanged != null)
                    this.RangeSelectionChanged(lastRowSelectedRange);
                if (RangeSelectionChanged != null)
                    this.RangeSelectionChanged(lastColumnSelectedRange);
            }
            else if (colind != -1 && rowind == -1)
            {
                // Only columns chosen: both drop-downs are repositioned, but only the column range
                // is updated and announced.
                isMixedSelection = false;
                cmbCols.SelectedIndex = colSelection;
                cmbRows.SelectedIndex = rowSelection;
                this.lastColumnSelectedRange = cmbCols.SelectedItem as MatrixRangeAbstract;
                if (RangeSelectionChanged != null)
                    RangeSelectionChanged(this.lastColumnSelectedRange);
            }
            else if (colind == -1 && rowind != -1)
            {
                // Only rows chosen: both drop-downs are repositioned, but only the row range is
                // updated and announced.
                isMixedSelection = false;
                cmbCols.SelectedIndex = colSelection;
                cmbRows.SelectedIndex = rowSelection;
                this.lastRowSelectedRange = cmbRows.SelectedItem as MatrixRangeAbstract;
                if (RangeSelectionChanged != null)
                    this.RangeSelectionChanged(lastRowSelectedRange);
            }
            this.cmbRows.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
            this.cmbCols.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);

            // The banner is redrawn for the new ranges and keep-outs.
            ShowInfo();
        }

        /// <summary>
        /// True when no range in the given drop-down has this name; All and TemporarySet entries
        /// are ignored. Used for both the row and column drop-downs.
        /// </summary>
        private bool IsValidRowRange(ComboBox cmbName, string name)
        {
            foreach (object o in cmbName.Items)
            {
                MatrixRangeAbstract r = o as MatrixRangeAbstract;
                if (r != null)
                {
                    if (r.Name == name)
                        return false;
                }
            }
            return true;
        }

        private void cmbRows_MouseHover(object sender, EventArgs e)
        {
            MatrixRangeAbstract availableRange = this.cmbRows.SelectedItem as MatrixRangeAbstract;
            if (availableRange != null)
            {
                string availableRanges = string.Format("{0} ", availableRange.Range);
            }
        }

        private void cmbCols_MouseHover(object sender, EventArgs e)
        {
            MatrixRangeAbstract availableRange = this.cmbCols.SelectedItem as MatrixRangeAbstract;
            if (availableRange != null)
            {
                string availableRanges = string.Format("{0} ", availableRange.Range);
            }
        }

        /// <summary>
        /// Sets the matrix drop-down's tooltip to the matrix size as rows x columns, such as
        /// "120x35".
        /// </summary>
        private void cmbMatrices_MouseHover(object sender, EventArgs e)
        {
            IMatrix curMat = this.cmbMatrices.SelectedItem as IMatrix;
            if (curMat != null)
            {
                string size = string.Format("{0}x{1}", curMat.GetSize(0), curMat.GetSize(1));
                this.tipUnscDataSelector.SetToolTip(this.cmbMatrices, size);
            }
        }

        /// <summary>
        /// Holds a viewer selection as range text, display name, axis (0 rows, 1 columns as passed
        /// by AddSelectedData) and item count. It is not a MatrixRangeAbstract, so range counts and
        /// name checks skip it, and OnRangeSelectionChanged turns it into a real range when it is
        /// chosen.
        /// </summary>
        private class TemporarySet
        {
            private string name;
            private int count;
            private int type = -1;

            public TemporarySet(int type, string range, string name, int count)
            {
                this.type = type;
                this.range = range;
                this.name = name;
                this.count = count;
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            private string range = string.Empty;
            public string Range
            {
                get
                {
                    return range;
                }
            }

            public int Type
            {
                get
                {
                    return type;
                }
            }

            public int Count
            {
                get
                {
                    return count;
                }
            }

            public override string ToString()
            {
                // Name, two spaces, then the count in braces; name "Selected " with count 12 reads
                // "Selected   {12}".
                return string.Format("{0}  {{{1}}}", this.name, this.count);
            }
        }


        /// <summary>
        /// Shows a balloon with the row and column ranges in use, "1-N" for All, beside the
        /// kept-out parts stored by ShowInfo.
        /// </summary>
        private void lnkInfo_Click(object sender, EventArgs e)
        {
            IMatrix mat = this.selectedMatrix;
            string originalRows = (SelectedRowRange == null)
                                         ? string.Format("1-{0}", mat.GetSize(0))
                                         : SelectedRowRange.Range;
            string originalCols = (SelectedColumnRange == null)
                                         ? string.Format("1-{0}", mat.GetSize(1))
                                         : SelectedColumnRange.Range;

            // With rows 1-40 and a row keep-out of 3-5, this gives "Rows: 1-40 ; Kept out: 3-5", a
            // new line, then "Columns: 1-10 ; Kept out: " when no column is kept out.
            string info = "Rows: " + originalRows + " ; Kept out: " + this.selectedRKO + "\nColumns: " + originalCols + " ; Kept out: " + this.selectedCKO;
            this.unscToolTipControl.Show(this.lnkInfo, 1, info, "Range Info", ToolTipIcon.Info);
        }

        /// <summary>
        /// Reloads the range lists for the current matrix while keeping the user's position. It
        /// runs only while the control is enabled, with both range handlers detached, so no events
        /// are raised. It hides the base Control.Refresh instead of overriding it, so it runs only
        /// when called through this type.
        /// </summary>
        public void Refresh()
        {
            if (this.Enabled)
            {
                int oldRowIndex = cmbRows.SelectedIndex;
                int oldColIndex = cmbCols.SelectedIndex;
                this.cmbCols.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);
                this.cmbRows.SelectedIndexChanged -= new EventHandler(OnRangeSelectionChanged);

                // Viewer selections are captured before the reload, because LoadMatrixRangeItems
                // clears both lists and would drop them.
                TemporarySet oldColSet = cmbCols.SelectedItem as TemporarySet;
                TemporarySet oldRowSet = cmbRows.SelectedItem as TemporarySet;
               
                LoadMatrixRangeItems();

                // A captured viewer selection is appended again and reselected; otherwise the old
                // index is restored, clamped to the last item, so an old index of 4 with three
                // items after the reload selects 2.
                if (oldColSet != null)
                {
                    cmbCols.Items.Add(oldColSet);
                    cmbCols.SelectedItem = oldColSet;
                }
                else if (oldColIndex >= cmbCols.Items.Count)
                {
                    cmbCols.SelectedIndex = cmbCols.Items.Count - 1;
                }
                else
                {
                    cmbCols.SelectedIndex = oldColIndex;
                }

                // Same restore for the row drop-down.
                if (oldRowSet != null)
                {
                    cmbRows.Items.Add(oldRowSet);
                    cmbRows.SelectedItem = oldRowSet;
                }
                else if (oldRowIndex >= cmbRows.Items.Count)
                {
                    cmbRows.SelectedIndex =   cmbRows.Items.Count - 1;
                }
                else
                {
                    cmbRows.SelectedIndex = oldRowIndex;
                }
                cmbCols.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
                cmbRows.SelectedIndexChanged += new EventHandler(OnRangeSelectionChanged);
            }
        }

        /// <summary>
        /// A WM_SHOWKO message from Xutility makes the control redraw its keep-out banner; every
        /// message, this one included, then goes on to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == Xutility.WM_SHOWKO)
            {
                this.ShowInfo();
            }
            base.WndProc(ref m);
        }
    }
}
