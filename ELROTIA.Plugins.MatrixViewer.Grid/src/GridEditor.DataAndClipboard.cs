/*
 * Moves data between the grid and its two backing forms, an IMatrix and a jagged object array, and
 * handles undo, redo, cut, copy and category splitting for the grid. SetData loads a jagged array
 * into the cells, stores it in matData and clears matrix. GetData returns that stored array, or
 * rebuilds it from the cells when the grid's shape has changed. In Preview mode with a highlight,
 * GetMatrix builds a new matrix from the rows and columns listed in rowList and columnList. The
 * editing methods set isMatrixChanged, and SplitCategory clears both highlight lists, so GetMatrix
 * works from this shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;
using DataSelector;
using System.ComponentModel;
using TooltipControl;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1FlexGrid
    {
        /// <summary>
        /// if there is no modifaid content in the grid, the Matrix 
        /// you get will not be changed.
        /// </summary>
        /// <returns></returns>
        public IMatrix GetMatrix()
        {
            // The held matrix is only rebuilt or saved in Preview mode and only when
            // isMatrixChanged is set; in every other case it is returned as it is.
            if (Mode == GridMode.Preview)
            {                
                // Without a highlight the whole grid is saved through SaveMatrix, while a
                // highlight builds a smaller matrix from only the highlighted rows and columns.
                if (!isHighLight && isMatrixChanged)
                {
                    SaveMatrix();                    
                }
                else if(isHighLight && isMatrixChanged)
                {
                    DataType dt = DataType.Number;
                    if (matrix.GetDataType() == DataType.Text)
                    {
                        dt = DataType.Text;                        
                    }           
         
                    //Create a new Matrix instance
                    IMatrix newMat = new Matrix(matrix.GetName(), dt, new long[] { rowList.Count, columnList.Count });
                    
                    // r and c hold the highlighted row and column counts, which are also the
                    // dimensions given to the new matrix.
                    int r = rowList.Count;
                    int c = columnList.Count;
                    if (dt != DataType.Text)
                    {
                        for (int j = 0; j < c; j++)
                        {
                            // Each column's type is judged from the grid's first data row only
                            // (Rows.Fixed), whichever rows are highlighted.
                            object content = this[Rows.Fixed, columnList[j]];
                            if (content == null)
                            {
                                // An empty first cell makes the column Text, and any Text column
                                // marks the whole matrix as Categorical.
                                newMat.SetColumnDataType(j, DataType.Text);
                                newMat.SetDataType(DataType.Categorical);
                                continue;
                            }
                            if (content != null)
                            {                               
                                // Cells that already hold a double or float are numeric without
                                // trying a conversion.
                                if (content.GetType() == typeof(double) || content.GetType() == typeof(float))
                                {
                                    newMat.SetColumnDataType(j, DataType.Number);
                                    continue;
                                }
                                else
                                {
                                    try
                                    {
                                        double cell = Convert.ToDouble(content);
                                        newMat.SetColumnDataType(j, DataType.Number);
                                    }
                                    catch
                                    {
                                        newMat.SetColumnDataType(j, DataType.Text);
                                        newMat.SetDataType(DataType.Categorical);
                                    }
                                }
                            }
                        }
                    }

                    // Element (i, j) of the new matrix comes from the grid cell at the i-th
                    // highlighted row and j-th highlighted column, so gaps in the selection are
                    // packed together.
                    for (int i = 0; i < rowList.Count; i++)
                    {
                        for (int j = 0; j < columnList.Count; j++)
                        {
                            newMat.SetElement(this[rowList[i], columnList[j]], new long[] { i, j });
                        }
                    }

                    //Set headers
                    newMat.SetHeaderCount(0, Cols.Fixed - 1);
                    // The header level counts are one less than the grid's fixed counts, so the
                    // last fixed column and last fixed row are not copied as headers; with
                    // SetData's single fixed row and column, both counts are 0.
                    newMat.SetHeaderCount(1, Rows.Fixed - 1);
                    //row header
                    for (int i = 0; i < rowList.Count; i++)
                    {
                        // Row header level j of matrix row i is read from grid column j of that
                        // highlighted row.
                        for (int j = 0; j < Cols.Fixed - 1; j++)
                        {
                            newMat.SetHeader(0, j, i, this[rowList[i], j]);                            
                        }
                    }
                    //column header
                    for (int i = 0; i < Rows.Fixed - 1; i++)
                    {
                        for (int j = 0; j < columnList.Count; j++)
                        {
                            // Column header level i of matrix column j is read from grid row i of
                            // that highlighted column.
                            newMat.SetHeader(1, i, j, this[i, columnList[j]]);
                        }
                    }
                    newMat.GetDataType();
                    // The new matrix replaces the held one, so later calls return the highlighted
                    // subset.
                    matrix = newMat;
                }
            }
            // SetData sets matrix to null, so this returns null if nothing has been saved or built
            // since then.
            return matrix;
        }

        /// <summary>
        /// Set data to bind to UI
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int SetData(object[][] data)
        {
            // The array is kept so GetData can return it unchanged while the grid keeps the same
            // shape.
            this.matData = data;
            this.matrix = null;

            // Fixed counts and cell counts are set to zero first so no cells or header layout from
            // an earlier data set survive.
            this.Rows.Fixed = 0;
            this.Cols.Fixed = 0;
            this.Rows.Count = 0;
            this.Cols.Count = 0;     

            this.InitializeDefault();

            // One extra row and one extra column are added for the single fixed header row and
            // header column; the column count comes from the first row, so an empty data array
            // throws here.
            this.Rows.Count = data.Length + 1;
            this.Cols.Count = data[0].Length + 1;

            //Set fixed columns for row header and fixed rows for column header
            this.Rows.Fixed = 1;
            this.Cols.Fixed = 1;
            
            for (int j = 0; j < data[0].GetLength(0); j++)
            {
                // UserData records each column's index in the source array, so the column can
                // still be traced back to that array after columns are moved or inserted.
                this.Cols[j + this.Cols.Fixed].UserData = j;
                this.Cols[j + this.Cols.Fixed].Format = parent.DoubleFormat;
                for (int i = 0; i < data.GetLength(0); i++)
                {
                    if (j == 0)
                    {
                        // Row indices are stored only on the first column pass, so if the first
                        // row is empty, no row gets its UserData.
                        this.Rows[i + this.Rows.Fixed].UserData = i;
                    }
                    // Rows shorter than the first row are padded with null, and longer rows are
                    // cut to its width; for data {{1,2,3},{4}}, the second grid data row holds 4,
                    // null, null.
                    if (j > data[i].Length - 1)
                    {
                        this[i + this.Rows.Fixed, j + this.Cols.Fixed] = null;
                    }
                    else
                    {
                        this[i + this.Rows.Fixed, j + this.Cols.Fixed] = data[i][j];
                    }
                }
            }
            //refresh the header with default selection
            this.RefreshRowHeader();
            this.RefreshColumnHeader();
            // when data set succeed, need call this to make sure the selection is right
            if (this.Rows.Fixed > 0 && this.Cols.Fixed > 0)
            {
                DoMerging(); 
                // The last fixed column holds the row headers; it is sized to its content, with 8
                // passed as the extra space.
                this.AutoSizeCol(this.Cols.Fixed-1, 8);
            }                  
            return 0;
        }

        /// <summary>
        /// Get data from the Grid
        /// </summary>
        /// <returns></returns>
        public object[][] GetData()
        {
            // When the grid minus one header row and one header column matches the stored array's
            // size, the stored array is returned without reading the cells.
            if (Rows.Count - 1 == matData.Length && Cols.Count - 1 == matData[0].Length)
            {
                return matData;
            }
            // The rebuilt array has one row fewer than the grid, because exactly one row, the last
            // fixed row, is skipped.
            matData = new object[Rows.Count - 1][];
            for (int i = 0, m = 0; i < Rows.Count; i++)
            {
                // m and n only advance on copied cells, so they stay packed indices into the new
                // array while i and j walk the grid.
                if (i == Rows.Fixed - 1)
                {
                    continue;
                }
                else
                {
                    matData[m] = new object[Cols.Count - 1];
                    for (int j = 0, n = 0; j < Cols.Count; j++)
                    {
                        if (j == Cols.Fixed - 1)
                        {
                            continue;
                        }
                        else
                        {
                            if (this[i, j] == null)
                            {
                                matData[m][n] = this[i, j];
                            }
                            else
                            {
                                try
                                {
                                    // Non-null cells become float where possible, so "2.5" gives
                                    // 2.5f; a value that fails to convert, such as "abc", is
                                    // stored as it is, and null stays null.
                                    matData[m][n] = Convert.ToSingle(this[i, j]);
                                }
                                catch
                                {
                                    matData[m][n] = this[i, j];
                                }
                            }
                            n++;
                        }
                    }
                    m++;
                }
            }
            return matData;
        }

        #region Event                       
        public void Undo()
        {
            // Undo only runs when editing is allowed and the grid is in the default GridMode;
            // otherwise the call does nothing.
            if (!this.AllowEditing || mode != default(GridMode))
            {
                return;
            }
            
            try
            {
                if (undoStack.Count > 0)
                {
                    // The entry moves to the redo stack before its Undo runs, so an exception
                    // thrown inside Undo still leaves it there.
                    IUndoRedo actualUndo = undoStack.Pop();
                    redoStack.Push(actualUndo);
                    actualUndo.Undo();
                    RefreshColumnHeader();
                    RefreshRowHeader();
                    DoMerging();
                    if (UpdateStatus != null)
                    {
                        // The reported size counts data rows and columns only, leaving out the
                        // fixed header rows and columns.
                        UpdateStatus(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
                    }

                    // Delete is offered while there is more than one data column or more than one
                    // data row; with one fixed row and one fixed column, a 2 by 2 grid holds a
                    // single cell and disables it.
                    if (Cols.Count > Cols.Fixed + 1 || Rows.Count > Rows.Fixed + 1)
                    {
                        parent.ChangeDeleteMenu(true);
                    }
                    else
                    {
                        parent.ChangeDeleteMenu(false);
                    }

                    isMatrixChanged = true;
                    SelectwithInteligence();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Undo() have issue " + ex.StackTrace, LogLevel.Error);
            }
            finally
            {
                // This runs even after an exception, so OnUndo and OnRedo always receive the current
                // stack counts.
                if (OnUndo != null)
                {
                    OnUndo(undoStack.Count);
                }
                if (OnRedo != null)
                {
                    OnRedo(redoStack.Count);
                }
            }
        }

        public void Redo()
        {
            if (!this.AllowEditing || mode != default(GridMode))
            {
                return;
            }
            try
            {
                if (redoStack.Count > 0)
                {
                    // Painting is switched off while the redo applies and the headers are rebuilt,
                    // and it resumes once the grid is consistent again.
                    this.Redraw = false;
                    IUndoRedo actualRedo = redoStack.Pop();
                    undoStack.Push(actualRedo);
                    actualRedo.Redo();
                    RefreshColumnHeader();
                    RefreshRowHeader();
                    DoMerging();
                    if (UpdateStatus != null)
                    {
                        UpdateStatus(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
                    }

                    if (Cols.Count > Cols.Fixed + 1 || Rows.Count > Rows.Fixed + 1)
                    {
                        parent.ChangeDeleteMenu(true);
                    }
                    else
                    {
                        parent.ChangeDeleteMenu(false);
                    }
                    this.Redraw = true;
                    isMatrixChanged = true;
                    SelectwithInteligence();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Redo() have issue " + ex.StackTrace, LogLevel.Error);
            }
            finally
            {
                if (OnUndo != null)
                {
                    OnUndo(undoStack.Count);
                }
                if (OnRedo != null)
                {
                    OnRedo(redoStack.Count);
                }
            }
        }

        public int Cut()
        {
            if (!this.AllowEditing || mode != default(GridMode))
            {
                return -1;
            }

            // With no cell editor open, cut works on the whole selection; otherwise it works on
            // the text selected inside the active editor.
            if (this.Editor == null)
            {
                if (Copy() == 0)
                {
                    // Contents are only deleted after Copy reports success, so a failed copy
                    // leaves the grid untouched and returns -1.
                    List<GridCell> cells = DeleteSelectedCellContent();
                    GridCellRange cellRange = new GridCellRange(cells);
                    cellRange.AssignControl = this;

                    // An undo entry is recorded only when some cells were actually cleared.
                    if (cells.Count > 0)
                    {
                        AddUndo(cellRange);
                    }

                    isMatrixChanged = true;

                    return 0;
                }
                return -1;
            }
            
            // A column with no DataType is treated as string, so its editor is handled as text.
            Type dataType = this.Cols[this.Col].DataType == null ? typeof(string) : this.Cols[this.Col].DataType;

            TypeConverter converter = TypeDescriptor.GetConverter(dataType);            
            string selectedText = null;
            string text = String.Empty;
            
            // A ComboList containing "|" means the editor is a ComboBox; any other string column
            // uses a TextBox, and non-string columns cannot be cut while editing, returning -1.
            if (dataType == typeof(string) && this.Cols[this.Col].ComboList.Contains("|"))
            {
                selectedText = (string)converter.ConvertFrom(((ComboBox)this.Editor).SelectedText);
                text = this.Editor.Text;

                ((ComboBox)this.Editor).Text = ((ComboBox)this.Editor).Text.Remove(((ComboBox)this.Editor).SelectionStart, ((ComboBox)this.Editor).SelectionLength);

                // The selected part has already been removed from the editor text, and the
                // clipboard is only written when that part was not empty.
                if (!String.IsNullOrEmpty(selectedText))
                {
                    Clipboard.SetText(selectedText, TextDataFormat.Text);
                }
            }
            else if (dataType == typeof(string) && !this.Cols[this.Col].ComboList.Contains("|"))
            {
                selectedText = (string)converter.ConvertFrom(((TextBox)this.Editor).SelectedText);
                text = this.Editor.Text;

                ((TextBox)this.Editor).Text = ((TextBox)this.Editor).Text.Remove(((TextBox)this.Editor).SelectionStart, ((TextBox)this.Editor).SelectionLength);

                if (!String.IsNullOrEmpty(selectedText))
                {
                    Clipboard.SetText(selectedText, TextDataFormat.Text);
                }
            }
            else
            {
                return -1;
            }

            isMatrixChanged = true;
            return 0;
        }

        /// <summary>
        /// Copy the data as document
        /// </summary>
        /// <returns></returns>
        public int Copy()
        {
            if (this.Editor == null)
            {
                // MergeWithHeaderSelection returns row header lines at index 0, column header
                // lines at index 1 and content lines at index 2; plain Copy uses only the content.
                List<StringBuilder []> content = MergeWithHeaderSelection();
                if (content[2] != null)
                {
                    StringBuilder strBuilder = new StringBuilder();

                    foreach (var sb in content[2])
                    {
                        strBuilder.Append(sb);
                    }

                    // A selection that produces no text returns -1, which also stops Cut from
                    // clearing anything.
                    if (strBuilder.Length == 0||strBuilder.ToString()==string.Empty)
                    {
                        return -1;
                    }

                    Clipboard.SetText(strBuilder.ToString(), TextDataFormat.Text);
                    // Clipboard.SetDataObject replaces what SetText placed, so this object carries
                    // the same text again along with the selection type and any category data.
                    DataObject data = new DataObject();
                    data.SetData(DataFormats.Text, strBuilder.ToString());                    
                    data.SetData("SelType", selectionType.ToString());
                    // Category data is attached only when exactly one highlighted column is copied
                    // and that column has a list in ActiveIndices.
                    if (columnList.Count == 1)
                    {
                        int index = columnList[0];
                        if (ActiveIndices != null && ActiveIndices.ContainsKey(index))
                        {
                            List<Category> cats = ActiveIndices[index];
                            data.SetData("Category", cats);
                            data.SetData("CatLevel", isShowLevel); //If isShowLevel is true,that means it is actually saving the level.
                        }
                    }
                    Clipboard.SetDataObject(data);
                    return 0;
                }

                return -1;
            }
            
            // While a cell is being edited, only the text selected in the editor is copied, using
            // the same ComboBox or TextBox choice as Cut.
            Type dataType = this.Cols[this.Col].DataType == null ? typeof(string) : this.Cols[this.Col].DataType;

            TypeConverter converter = TypeDescriptor.GetConverter(dataType);                        
            string selectedText = null;
            
            if (dataType == typeof(string) && this.Cols[this.Col].ComboList.Contains("|"))
            {
                selectedText = (string)converter.ConvertFrom(((ComboBox)this.Editor).SelectedText);

                if (!String.IsNullOrEmpty(selectedText))
                {
                    Clipboard.SetText(selectedText.ToString(), TextDataFormat.Text);
                }
            }
            else if (dataType == typeof(string) && !this.Cols[this.Col].ComboList.Contains("|"))
            {
                selectedText = (string)converter.ConvertFrom(((TextBox)this.Editor).SelectedText);

                // The TextBox path tests for an empty string only, and returns 0 even when nothing
                // was placed on the clipboard.
                if (selectedText != String.Empty)
                {
                    Clipboard.SetText(selectedText.ToString(), TextDataFormat.Text);
                }
            }
            else
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Copy the data with header.
        /// </summary>
        public void CopyWithHeader()
        {
            // Nothing is copied while a cell editor is open.
            if (this.Editor == null)
            {
                List<StringBuilder[]> content = MergeWithHeaderSelection();
                string text = GetdataWithHeader(content);
                DataObject data = new DataObject();
                data.SetData(DataFormats.Text, text);                
                // The three line arrays are also stored under their own formats, so a paste target
                // can read row headers, column headers and content separately instead of splitting
                // the combined text.
                data.SetData("rHeader", content[0]);
                data.SetData("cHeader", content[1]);
                data.SetData("content", content[2]);
                if (columnList.Count == 1)
                {                    
                    int index = columnList[0];
                    
                    if (ActiveIndices != null && ActiveIndices.ContainsKey(index))
                    {
                        List<Category> cats = ActiveIndices[index];
                        data.SetData("Category", cats);
                        data.SetData("CatLevel", isShowLevel); //If isShowLevel is true,that means it is actually saving the level.
                    }
                }
                Clipboard.SetDataObject(data);
            }
        }
        /// <summary>
        /// Get text value of header and content and combine together.
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetdataWithHeader(List<StringBuilder[]> sb)
        {
            StringBuilder strBuilder = new StringBuilder();

            // The output has one line per column header line followed by one line per row, taking
            // the row count from the row header lines.
            int len = sb[0].Length + sb[1].Length;
            //Outer Header + Content
            int gap = Cols.Fixed - 1;

            // Example with Cols.Fixed 2, one column header line "A\tB\r\n", row headers "r1\r\n"
            // and "r2\r\n", and content "1\t2\r\n" and "3\t4\r\n": the result is
            // "\tA\tB\r\nr1\t1\t2\r\nr2\t3\t4".
            for (int i = 0; i < len; i++)
            {
                //Outer Header
                if (i < sb[1].Length)
                {
                    // Column header lines are shifted right by one tab per row header column, so
                    // their fields line up above the content.
                    for (int j = 0; j < gap; j++)
                    {
                        strBuilder.AppendFormat("\t");
                    }

                    strBuilder.AppendFormat("{0}", sb[1][i]);
                }
                // Inner Header + Content
                else
                {
                    // Each row's header line is joined to its content line, so the content array
                    // needs at least as many lines as the row header array.
                    StringBuilder line = new StringBuilder(sb[0][i - sb[1].Length].ToString());
                    // The last two characters, taken to be a line break, are cut so header and
                    // content stay on one line.
                    line.Remove(line.Length - 2, 2);

                    line.AppendFormat("\t");

                    line.Append(sb[2][i - sb[1].Length]);

                    strBuilder.Append(line);

                    //remove the last \r\n so that the selection will not happen below

                    if (i == len - 1)
                    {
                        strBuilder.Remove(strBuilder.Length - 2, 2);
                        break;
                    }
                }
            }

            return strBuilder.ToString();
        }

        public void SplitCategory(int catIndex)
        {
            // catIndex is both a grid column index and the key into ActiveIndices; a column with
            // no category list is left unchanged.
            if (!ActiveIndices.ContainsKey(catIndex))
            {
                return;
            }
            
            List<Category> cats = ActiveIndices[catIndex];

            //For Undo
            BatchUndo undos = new BatchUndo();

            List<GridCell> cells = new List<GridCell>();                   

            // One entry is kept per data row; a cell that matches no category keeps the array's
            // default of 0.
            float[] vect = new float[Rows.Count - Rows.Fixed];
            //Cannot convert to float all the time, since the last column could be a guest column. 
            if (isShowLevel)
            {
                for (int i = Rows.Fixed; i < Rows.Count; i++)
                {
                    // In level mode, cells are compared as numbers with the category values, and
                    // an empty cell becomes NaN.
                    float value = (this[i, catIndex] == null) ? float.NaN : (float)Convert.ToDouble(this[i, catIndex]);

                    for (int j = 0; j < cats.Count; j++)
                    {
                        // float.CompareTo treats NaN as equal to NaN, so an empty cell only
                        // matches a category whose value is NaN.
                        if (value.CompareTo(cats[j].Value) == 0)
                        {                        
                            vect[i - Rows.Fixed] = value;                  
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = Rows.Fixed; i < Rows.Count; i++)
                {
                    // In label mode, cell text is matched against category labels and the matching
                    // category's value is stored.
                    string value = (this[i, catIndex] == null) ? string.Empty : this[i, catIndex].ToString();

                    for (int j = 0; j < cats.Count; j++)
                    {
                        if (value.CompareTo(cats[j].Label) == 0)
                        {                        
                            vect[i - Rows.Fixed] = cats[j].Value;
                            break;
                        }
                        //If value donesn't have label(blank), then insert NaN
                        if (value.CompareTo(string.Empty) == 0)
                        {                        
                            // This test comes after the first label comparison, so an empty cell
                            // still takes that category's value if the first label is empty.
                            vect[i - Rows.Fixed] = float.NaN;
                            break;
                        }
                    }
                }       
            }

            // The result is laid out category by category: entry i * vect.Length + j is the value
            // for category i in data row j.
            float[] newVect = Matrix.SplitCategory(cats, vect);

            this.Redraw = false;

            //Insert column correspondly
            for (int i = 0; i < cats.Count - 1; i++)
            {
                // Each column is inserted at catIndex + i, in front of the category column, which
                // moves right every time; with three categories at column 5, columns 5 and 6 hold
                // the first two categories and the original column ends at 7.
                int targetColIndex = catIndex + i;
                
                
                // Only cats.Count - 1 columns are created, and each insert's undo step is
                // collected into the batch.
                IUndoRedo undoItem = InsertColumnWithoutUndo(targetColIndex, 1, DataType.Number);
                undos.AddUndoRedo(undoItem);

                // Header row 0 gets the category label, while the undo record for that cell stores
                // the Category object itself.
                this[0, targetColIndex] = cats[i].Label;

                GridCell cell1 = new GridCell(0, targetColIndex, null, cats[i]);
                cells.Add(cell1);

                for (int j = 0; j < vect.Length; j++)
                {
                    // CompareTo is used rather than == because NaN == NaN is false, while
                    // CompareTo reports them equal; NaN values leave the cell empty.
                    if (newVect[i * vect.Length + j].CompareTo(float.NaN) == 0)
                    {
                        this[j + Rows.Fixed, targetColIndex] = null;
                        cell1 = new GridCell(j + Rows.Fixed, targetColIndex, null, null);
                        cells.Add(cell1);
                    }
                    else
                    {
                        this[j + Rows.Fixed, targetColIndex] = newVect[i * vect.Length + j];
                        cell1 = new GridCell(j + Rows.Fixed, targetColIndex, null, newVect[i * vect.Length + j]);
                        cells.Add(cell1);
                    }
                }
            }

            GridCellRange cellRange = new GridCellRange(cells);

            cellRange.AssignControl = this;

            undos.AddUndoRedo(cellRange);

            // The column inserts and all written values go onto the undo stack as one BatchUndo,
            // so a single Undo reverses the whole split.
            AddUndo(undos);
            

            //Refresh the column headers
            RefreshColumnHeader();

            this.Redraw = true;

            //clear High lighted cells list since it's been changed
            rowList.Clear();
            // The highlighted rows and columns are cleared because the inserted columns shifted
            // the grid indices that these lists hold.
            columnList.Clear();

            isMatrixChanged = true;
           
        }          
        #endregion
    }
}
