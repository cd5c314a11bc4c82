/*
 * Extends the C1FlexGrid-based editor with category columns, marked by a string data type and a
 * combo list containing "|". Each such column's categories (label plus numeric level) sit in
 * ActiveIndices, keyed by grid column index. ShowLevel and SetCategoryColumnData switch cell text
 * between labels and formatted levels according to isShowLevel, and the lookup helpers translate
 * between the two. The Add/Remove/Update methods shift ActiveIndices keys when columns are
 * inserted or deleted, so they have to follow the matching grid column changes. DrawCell layers
 * category, empty-cell, find and range shading under the base drawing, while SetCategoryColumnData
 * and ConvertIntoHeader record their edits through AddUndo, which caps the undo stack and clears
 * redo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;


namespace ELROTIA.Plugins.MatrixViewer
{
		public partial class GridEditor:C1FlexGrid
		{

			#region Overide Func
			 
			/// <summary>
			/// Paints extra background layers and then returns whatever the base grid drawing
			/// returns. The order matters: category or empty-cell fill comes first, then either the
			/// find highlight or the translucent range tints. Any exception while painting is
			/// swallowed and 0 returned.
			/// </summary>
			protected override int DrawCell(PaintEventArgs e, int row, int col)
			{
			    try
			    {
				   if (this.DesignMode) return base.DrawCell(e, row, col);
				   if (mode == GridMode.Normal)
			        {
			            // A string column with a non-empty combo list counts as a category column
			            // (SetCategoryColumnData sets ComboList to "|") and gets the parent's
			            // category color.
			            if (Cols[col].DataType == typeof (string) && Cols[col].ComboList != string.Empty)
			            {
						var c = this.parent.CategoryColor;
                            
			                e.Graphics.FillRectangle(new SolidBrush(c), GetCellRect(row, col));
			            }
			            else if (this[row, col] == null || Convert.ToString(this[row, col]).Trim() == string.Empty)
			            {
			                e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), GetCellRect(row, col));
			            }
					// A find hit takes precedence: when it is drawn, the range tints below are
					// skipped for that cell.
					if (isFindSelection && findRange.Contains(row, col))
					{
						var brush = new SolidBrush(Color.LightSteelBlue);
						e.Graphics.FillRectangle(brush, GetCellRect(row, col));
						brush.Dispose();
					}
					else if (isRangeColorShow == true)
					{
						// Ranges hold data-relative indices, so grid indices are shifted by the
						// fixed counts; e.g. with one fixed row, grid row 3 is matrix row 2. Each
						// matching range adds a 60-alpha wash, so overlapping row, column and cell
						// ranges stack into a darker tint.
						var rowRanges = matrix.GetRowRanges();
						foreach (MatrixRowRange range in rowRanges)
						{
							var rlist = range.GetList();
							if (rlist != null  && rlist.Contains(row - Rows.Fixed))
							{
								var brush = new SolidBrush(Color.FromArgb(60, range.Color));
								e.Graphics.FillRectangle(brush, GetCellRect(row, col));
								brush.Dispose();
							}
						}
						var columnRanges = matrix.GetColumnRanges();
						foreach (MatrixColumnRange range in columnRanges)
						{
							var rlist = range.GetList();
							if (rlist != null && rlist.Contains(col - Cols.Fixed))
							{
								var brush = new SolidBrush(Color.FromArgb(60, range.Color));
								e.Graphics.FillRectangle(brush, GetCellRect(row, col));
								brush.Dispose();
							}
						}
						var ranges = matrix.GetRanges();
						foreach (MatrixRange range in ranges)
						{
							if (range.Contains(row - Rows.Fixed, col - Cols.Fixed))
							{
								var brush = new SolidBrush(Color.FromArgb(60, range.HighlightColor));
								e.Graphics.FillRectangle(brush, GetCellRect(row, col));
								brush.Dispose();
							}
						}
					}
			        }
					else if (mode == GridMode.Preview && Cols[col].DataType == typeof(string) && Cols[col].ComboList != string.Empty)
					{
						// In Preview mode only category columns are shaded; empty, find and range
						// shading apply in Normal mode only.
						var c = this.parent.CategoryColor;
						e.Graphics.FillRectangle(new SolidBrush(c), GetCellRect(row, col));
					}
			        return base.DrawCell(e, row, col);
			    }
			    catch
			    {
			        return 0;
			    }
			}
			#endregion



			/// <summary>
			/// Lets other code raise EnableLevel; nothing happens when there are no subscribers.
			/// </summary>
			public void EnableLevelEventRiser(bool flag)
			{
			    if (EnableLevel != null) EnableLevel.Invoke(flag);
			}


			#region Modifier

			/// <summary>
			/// The format is stored even when no matrix is loaded, in which case no column changes.
			/// With a DateTime matrix every column, fixed ones included, gets the format; otherwise
			/// only DateTime-typed columns do.
			/// </summary>
			public void SetDateTimeFromat(string format)
			{
			    datetimeFormat = format;
			    if (matrix != null)
			    {
			        if (matrix.GetDataType() == ELROTIA.Interfaces.DataType.DateTime)
			        {
			            for (int i = 0; i < Cols.Count; i++)
			            {
			                Cols[i].Format = format;
			            }
			        }
			        else
			        {
			            for (int i = 0; i < Cols.Count; i++)
			            {
			                if (Cols[i].DataType == typeof(DateTime)) Cols[i].Format = format;
			            }
			        }

			        Invalidate();
			    }
			}

			/// <summary>
			/// Same pattern as SetDateTimeFromat but starting at Cols.Fixed, so header columns keep
			/// their format; on a non-Real matrix only float-typed columns change. numericFormat is
			/// also what ShowLevel and SetCategoryColumnData use to print levels.
			/// </summary>
			public void SetDoubleFormat(string format)
			{
			    numericFormat = format;
			    if (matrix != null)
			    {
			        if (matrix.GetDataType() == ELROTIA.Interfaces.DataType.Real)
			        {
			            for (int i = Cols.Fixed; i < Cols.Count; i++)
			            {
			                Cols[i].Format = format;
			            }
			        }
			        else
			        {
			            for (int i = Cols.Fixed; i < Cols.Count; i++)
			            {
                            if (Cols[i].DataType == typeof(float))
					        {
			                    Cols[i].Format = format;
					        }
			            }
			        }

			        Invalidate();
			    }
			}

			/// <summary>
			/// Switches category columns between showing labels and showing numeric levels; does
			/// nothing when no column has categories.
			/// </summary>
			public void ShowLevel(bool isShowLevel)
			{
				if (ActiveIndices == null || ActiveIndices.Count == 0) return;
			    try
			    {
			        this.isShowLevel = isShowLevel;
			        bool isDesign = false;
			        // Design matrices rebuild each cell from the category position the matrix
			        // stores per row; other matrices convert the text already in the cell.
			        if (matrix.GetMetadata("isdesign") == "true")
			        {
			            isDesign = true;
			        }
					   
			        ((Matrix)matrix).showLevel = isShowLevel;
                    // On a read-only grid the switch is delegated to the ArrayDataView data source
                    // and the grid repainted; an editable grid has its cell values rewritten
                    // below.
                    if (!AllowEditing)
			        {
					    if (this.isShowLevel)
					    {
						    ((ArrayDataView)DataSource).ShowCategoryLevelIndices(true);
					    }
					    else
					    {
						    ((ArrayDataView)DataSource).ShowCategoryLevelIndices(false);
					    }
					    this.Invalidate();
			        }
			        else
			        {
			            CheckEditBox();
			            foreach (KeyValuePair<int, List<Category>> pair in ActiveIndices)
			            {
                            // Only columns still marked as category columns are converted; keys in
                            // ActiveIndices for any other column are skipped.
                            if (Cols[pair.Key].DataType == typeof(string) && Cols[pair.Key].ComboList.Contains("|"))
		                    {
		                        int[] indices = null;
		                        List<Category> cDic = null;
                                if (isDesign)
			                    {
			                        // Matrix column indices exclude fixed columns, hence pair.Key
			                        // - Cols.Fixed; indices then holds one category position per
			                        // data row.
			                        matrix.GetCategory(pair.Key - Cols.Fixed, ref cDic, ref indices);
			                    }
			                    for (int i = Rows.Fixed; i < Rows.Count; i++)
			                    {
                                    if (isDesign)
					                {
						                Category c = pair.Value[indices[i - Rows.Fixed]];
                                        if (this.isShowLevel)
                                        {
                                        // float.CompareTo treats NaN as equal to NaN, so this
                                        // detects a NaN level, which is shown as an empty cell.
                                        if (c.Value.CompareTo(float.NaN) == 0)
                                        {
                                            this[i, pair.Key] = null;
                                        }
                                        else
                                        {
                                            this[i, pair.Key] = c.Value.ToString(numericFormat);
                                        }
                                        }
                                        else
                                        {
                                            this[i, pair.Key] = Convert.ToString(c);
                                        }
					                }
					                else
					                {
					                    // Non-design path: the current cell text is matched
					                    // against each category in turn.
					                    string index = this[i, pair.Key] == null? string.Empty: this[i, pair.Key].ToString();
					                    for (int j = 0; j < pair.Value.Count; j++)
					                    {
						                    Category c = pair.Value[j];
                                            if (this.isShowLevel)
                                            {
											// An empty cell stays empty; the loop exits on its
											// first pass.
											var lebel = this[i, pair.Key];
											if (lebel == null || lebel.ToString() == string.Empty)
											{
												this[i, pair.Key] = null;
												break;
											}
                                                if (String.Compare(c.Label,index) == 0)
                                                {
										    this[i, pair.Key] = c.Value.ToString(numericFormat);
										    break;
										}
                                            }
                                            else
                                            {
                                            // The text may be the formatted level or its plain
                                            // ToString form, so both are compared; e.g. level 2
                                            // with format "0.00" matches "2.00" or "2". Text
                                            // matching no category is left as it is.
                                            if (String.Compare(c.Value.ToString(numericFormat), index) == 0 || String.Compare(c.Value.ToString(), index) == 0)
                                            {
						                    this[i, pair.Key] = Convert.ToString(c);
						                    break;
										}
                                            }
					                    }
					                }
			                    }
                            }
			            }
			        }
			    }
			    catch (Exception ex)
			    {
			        // Errors are only logged; isShowLevel and the matrix flag set above stay
			        // changed even if the rewrite stopped partway.
			        Logger.Log("Show Level have issue " + ex.StackTrace, LogLevel.Error);
			    }
			}

			/// <summary>
			/// For a deleted grid column: drops its categories and moves every later key down by
			/// one, e.g. keys {2,4,5} with column 4 removed become {2,4}, the old 5 now at 4. The
			/// dictionary is rebuilt because keys change. EnableLevel(false) is raised once no
			/// category column remains.
			/// </summary>
			public void RemoveCategoryData(int columnIndex)
			{
			    if (ActiveIndices == null) return;
			    if (ActiveIndices.ContainsKey(columnIndex))
			    {
			        ActiveIndices.Remove(columnIndex);
			    }
			    Dictionary<int, List<Category>> temp = new Dictionary<int, List<Category>>();

			    foreach (KeyValuePair<int, List<Category>> pair in ActiveIndices)
			    {
			        if (pair.Key > columnIndex)
			        {
			            temp.Add(pair.Key - 1, pair.Value);
			        }
			        else
			        {
			            temp.Add(pair.Key, pair.Value);
			        }
			    }
			    ActiveIndices = temp;

			    if (EnableLevel != null && ActiveIndices.Count == 0) EnableLevel.Invoke(false);
			}

			/// <summary>
			/// Removes the entry while every other key keeps its position.
			/// </summary>
			public void RemoveCategoryDataWithoutUpdateIndex(int columnIndex)
			{
			    if (ActiveIndices == null) return;
			    if (ActiveIndices.ContainsKey(columnIndex))
			    {
			        ActiveIndices.Remove(columnIndex);
			    }

			    if (EnableLevel != null && ActiveIndices.Count == 0) EnableLevel.Invoke(false);
			}

			/// <summary>
			/// Mirror of RemoveCategoryData for an inserted column: keys at or after columnIndex
			/// move up by one and data, if not null, takes columnIndex; e.g. keys {2,4} with
			/// insertion at 3 give {2,3,5}. With null data only the shift happens, and unlike
			/// SetCategory a null ActiveIndices is not created.
			/// </summary>
			public void AddCategoryData(int columnIndex, List<Category> data)
			{
			    if (ActiveIndices == null) return;
			    Dictionary<int, List<Category>> temp = new Dictionary<int, List<Category>>();
			    if (data != null)
			    {
			        temp.Add(columnIndex, data);
			    }
			    foreach (KeyValuePair<int, List<Category>> pair in ActiveIndices)
			    {
			        if (pair.Key >= columnIndex)
			        {
			            temp.Add(pair.Key+1, pair.Value);
			        }
			        else
			        {
			            temp.Add(pair.Key, pair.Value);
			        }
			    }
			    ActiveIndices = temp;
			}

			/// <summary>
			/// Dictionary.Add throws if columnIndex already has categories; SetCategory replaces
			/// instead.
			/// </summary>
			public void AddCategoryDataWithoutIndexChange(int columnIndex, List<Category> data)
			{
			    if (ActiveIndices == null) return;
			    
			    if (data != null)
			    {
			        ActiveIndices.Add(columnIndex, data);
			    }
			}

			/// <summary>
			/// Acts only while the selection is column-based: every key at or after index moves up
			/// by count, e.g. index 3 and count 2 turn key 3 into 5 and keep key 2.
			/// </summary>
			public void UpdateCategoryAfterInsertion(int index, int count)
			{
			    if (ActiveIndices != null && selectionType == SelectionType.Column)
			    {
			        Dictionary<int, List<Category>> temp = new Dictionary<int, List<Category>>();

			        foreach (KeyValuePair<int, List<Category>> pair in ActiveIndices)
			        {
			            if (index <= pair.Key)
			            {
			                temp.Add(pair.Key + count, pair.Value);
			            }
			            else
			            {
			                temp.Add(pair.Key, pair.Value);
			            }
			        }
			        ActiveIndices = temp;
			    }
			}

			/// <summary>
			/// Creates the dictionary on first use and replaces any list already registered for the
			/// column.
			/// </summary>
			public void SetCategory(int columnIndex, List<Category> cDic)
			{
			    if (ActiveIndices == null)
			    {
			        ActiveIndices = new Dictionary<int, List<Category>>();
			    }
			    if (ActiveIndices.ContainsKey(columnIndex))
			    {
			        ActiveIndices[columnIndex] = cDic;
			        return;
			    }
			    ActiveIndices.Add(columnIndex, cDic);
			}
			/// <summary>
			/// Returns null for a column without categories.
			/// </summary>
			public List<Category> getCategory(int columnindex)
			{
				if (ActiveIndices != null && ActiveIndices.ContainsKey(columnindex)) return ActiveIndices[columnindex];
				return null;
			}

			#region set cell data

			/// <summary>
			/// Turns a column into a category column filled with data (one label per data row) and
			/// returns a GridCellRange that undoes it; it is pushed onto the undo stack only when
			/// shouldAddUndo is set, so callers can add it to their own batch.
			/// </summary>
			public IUndoRedo SetCategoryColumnData(int columnIndex, string[] data, bool shouldAddUndo)
			{
			    //UNDO REDO HANDLER
			    isMatrixChanged = true;
			    List<GridCell> undoList = new List<GridCell>();
			    // The handler records String along with the column's current type mapping and
			    // format, captured before the column settings are overwritten below, plus its
			    // current categories.
			    DataTypeHandler dt = new DataTypeHandler(columnIndex, columnIndex, ELROTIA.Interfaces.DataType.String,
			                                             MappedSystemTypeToCustomType(
			                                                 Cols[columnIndex].DataType,
			                                                 Cols[columnIndex].ComboList), string.Empty,
			                                             Cols[columnIndex].Format);
			    List<DataTypeHandler> dth = new List<DataTypeHandler>();

			    dt.CategoryData = getCategory(columnIndex);
			    dth.Add(dt);

			    Cols[columnIndex].Editor = null;
			    Cols[columnIndex].Format = null;
			    Cols[columnIndex].DataType = typeof(string);
			    // ComboList "|" is the marker DrawCell and ShowLevel use to recognise a category
			    // column.
			    Cols[columnIndex].ComboList = "|";
			    Cols[columnIndex].StyleNew.ForeColor = defaultForeColor;


			    if (data != null)
			    {
			        // data must cover exactly the data rows, e.g. 10 rows with 1 fixed row need 9
			        // entries; otherwise an exception is thrown after the column settings above
			        // have already changed.
			        if (data.Length != Rows.Count - Rows.Fixed)
			        {
			            throw new Exception("GridEditor: mismatch the category data length");
			        }
			        for (int i = 0; i < data.Length; i++)
			        {
			            if (!isShowLevel)
			            {
			                GridCell gc = new
			                    GridCell(i + Rows.Fixed, columnIndex, this[i + Rows.Fixed, columnIndex], data[i]);
			                gc.ColumnDataType = ELROTIA.Interfaces.DataType.String;
			                this[i + Rows.Fixed, columnIndex] = data[i];
			                undoList.Add(gc);
			            }
			            else
			            {
			                // When levels are shown the column must already have categories
			                // registered. Each label is looked up and its level written (NaN gives
			                // an empty cell); a label matching no category leaves the cell
			                // unchanged and adds no undo entry. The undo entry records the label,
			                // not the level, as the new value.
			                var cList = getCategory(columnIndex);
			                for (int j = 0; j < cList.Count; j++)
			                {
			                    if (cList[j].Label.CompareTo( data[i]) == 0)
			                    {
			                        GridCell gc =
			                            new GridCell(i + Rows.Fixed, columnIndex, this[i + Rows.Fixed, columnIndex], data[i]);
			                        gc.ColumnDataType = ELROTIA.Interfaces.DataType.String;

                                    float value = cList[j].Value;
                                    if (value.CompareTo(float.NaN) != 0)
							{
							    this[i + Rows.Fixed, columnIndex] = cList[j].Value.ToString(numericFormat);
							}
                                    else
                                    {
                                    this[i + Rows.Fixed, columnIndex] = null;
                                }
			                        undoList.Add(gc);
			                        break;
			                    }
			                }
			            }

			        }
			    }
			    else
			    {
			        // Without new data, a grid showing levels converts the labels already in the
			        // column into levels in place; these writes add no undo entries.
			        if (isShowLevel)
			        {
			            for (int i = 0; i < Rows.Count - Rows.Fixed; i++)
			            {
			                var cList = getCategory(columnIndex);
			                string index = this[i + Rows.Fixed, columnIndex] == null? string.Empty: this[i + Rows.Fixed, columnIndex].ToString();
			                for (int j = 0; j < cList.Count; j++)
			                {
			                       if (cList[j].Label.CompareTo(index) == 0)
			                       {
			                            var value = cList[j].Value;
			                            this[i + Rows.Fixed, columnIndex] = (float.IsNaN(value) ? null : cList[j].Value.ToString(numericFormat));

			                           break;
			                       }
			                   }
			            }
			        }   
			    }
			    // Undo cells and the type handler travel together in one GridCellRange bound to
			    // this grid.
			    GridCellRange gcr = new GridCellRange(undoList);
			    gcr.AddTypeHandler(dth);
			    gcr.AssignControl = this;
                if (shouldAddUndo)
                    AddUndo(gcr);
			    return gcr;
			}
			#endregion

			public float GetIndexofCategory(int rowIndex, int columnIndex)
			{
			    var cellValue = this[rowIndex, columnIndex];
			    if (isShowLevel)
			    {
				  return cellValue == null? float.NaN:(float)Convert.ToDouble(cellValue);
			    }
			    var lebel = cellValue == null ? string.Empty : cellValue.ToString();
			    for (int i = 0; i < ActiveIndices[columnIndex].Count; i++)
			    {
			        Category c = ActiveIndices[columnIndex][i];
				 
					if (String.Compare(c.Label, lebel) == 0) return c.Value;
			    }
			    return -1;
			}
			/// <summary>
			/// Label-to-level lookup that returns NaN rather than -1 when the label is unknown.
			/// </summary>
			public float GetIndexofCategory(int columnIndex, string lebel)
			{
			    for (int i = 0; i < ActiveIndices[columnIndex].Count; i++)
			    {
			        Category c = ActiveIndices[columnIndex][i];
				    if (String.Compare(c.Label, lebel) == 0) return c.Value;
			    }
			    return float.NaN;
			}


			/// <summary>
			/// Reverse lookup by level; CompareTo lets a NaN value match a category whose level is
			/// NaN. Returns an empty string when nothing matches.
			/// </summary>
			public string getLebelofCategory(int columnIndex, float value)
			{
			    for (int i = 0; i < ActiveIndices[columnIndex].Count; i++)
			    {
			        Category c = ActiveIndices[columnIndex][i];
			        if (c.Value.CompareTo(value) == 0) return c.Label;
			    }
			    return string.Empty;
			}
			#region Mouse Event
			/// <summary>
			/// Selects every data cell when there is at least one data row and column and
			/// isSelection is set. rowList and columnList are refilled with all data indices, e.g.
			/// 1 fixed row and 4 rows give rowList {1,2,3}.
			/// </summary>
			public void SelectAll()
			{
			    if (Rows.Count > Rows.Fixed && Cols.Count > Cols.Fixed)
			    {
					if (!isSelection)
					{
						return;
					}
			        isHighLight = true;
			        columnList.Clear();
			        rowList.Clear();
			        CellRange range = new CellRange();
			        for (int i = Rows.Fixed; i < Rows.Count; i++)
			        {
			            rowList.Add(i);
			        }
			        range.r1 = rowList[0];
			        range.r2 = rowList[rowList.Count - 1];
			        for (int j = Cols.Fixed; j < Cols.Count; j++)
			        {
			            columnList.Add(j);
			        }
			        range.c1 = columnList[0];
			        range.c2 = columnList[columnList.Count - 1];
					selectionType = SelectionType.All;
					if (ActualValue != null)
					{
						ActualValue.Invoke(this[Rows.Fixed, Cols.Fixed], 2);
					}
			        if (HeaderSizeChanged != null) HeaderSizeChanged.Invoke();
			        this.Invalidate(false);
			    }

			}
			#endregion



			#endregion

			/// <summary>
			/// Convert the selection range into row/column header.
			/// </summary>
			public void ConvertIntoHeader()
			{
				// Works only on an editable grid in Normal mode. Every header added and the
				// following Delete share one BatchUndo, so a single undo reverses the whole
				// conversion.
				if(!AllowEditing) return;
				if (mode != GridMode.Normal)
				{
					return;
				}
			    
			    BatchUndo fullUndo = new BatchUndo();

				SelectionType type = selectionType;
			    if (type == SelectionType.Row)
			    {
			        // For Rows.Fixed up to 5 this equals 6 - Rows.Fixed, e.g. 2 fixed rows allow 4
			        // rows to move; 6 gives 0 and larger values hit the check below, so nothing
			        // moves.
			        int maxMove = 5 >= Rows.Fixed ? 5-(Rows.Fixed-1) : Rows.Fixed-1-5;
			        if (maxMove < 1) return;
			        if (Rows.Fixed > (5+1)) return;
			        // Only the first count selected rows are converted; the rest of the selection
			        // is ignored.
			        int count = (rowList.Count > maxMove) ? maxMove : rowList.Count;
			        this.Redraw = false;
			        List<int> rIndices = new List<int>();
			        for (int i = 0; i < count; i++)
			        {
			            rIndices.Add(rowList[i] - Rows.Fixed);
			            // tempD copies the row across all columns, with the entry at Cols.Fixed -
			            // 1 cleared to null before it becomes header data.
			            string[] tempD = new string[Cols.Count];
			            for (int j = 0; j < Cols.Count; j++)
			            {
			                tempD[j] = this[rowList[i], j] == null
			                               ? string.Empty
			                               : this[rowList[i], j].ToString();
			            }
			            tempD[Cols.Fixed-1] = null;
			            List<IUndoRedo> r = AddHeader(true, 1, 1, Rows.Fixed - 2, tempD);
			            foreach (IUndoRedo undoRedo in r)
			            {
			                fullUndo.AddUndoRedo(undoRedo);
			            }
			            // After each AddHeader call every selected index moves down one, so the
			            // next copy and the final Delete address the rows one position further
			            // down.
			            for (int j = 0; j < count; j++)
			            {
			                rowList[j] = rowList[j] + 1;
			            }
			        }
				    string s = RangeParserControl.GetRangeString(rIndices);
				    this.AddAudit(string.Format("Convert column(s) {0} into row header(s) on {1}", s, this.matrix.GetName()));
			        // Deletion runs after all headers are added, using the shifted indices, and
			        // its undo steps join the same batch.
			        List<IUndoRedo> deleteRow = Delete(true, count);
			        foreach (IUndoRedo undoRedo in deleteRow)
			        {
			            fullUndo.AddUndoRedo(undoRedo);
			        }
			        this.Redraw = true;
			    }
			    else if (type == SelectionType.Column)
			    {
			        // Mirrors the row branch with rows and columns swapped and the same cap, e.g.
			        // 3 fixed columns allow 3 columns to move.
			        int maxMove = 5 >= Cols.Fixed ? 5 -(Cols.Fixed - 1) : Cols.Fixed- 1 -5;
			        if (maxMove < 1) return;
			        if (Cols.Fixed > (5+1)) return;
			        int count = (columnList.Count > maxMove) ? maxMove : columnList.Count;
			        this.Redraw = false;
			        List<int> cIndices = new List<int>();
			        for (int i = 0; i < count; i++)
			        {
			            cIndices.Add(columnList[i] - Cols.Fixed);
			            string[] tempD = new string[Rows.Count];
			            for (int j = 0; j < Rows.Count; j++)
			            {
			                tempD[j] = this[j, columnList[i]] == null
			                               ? string.Empty
			                               : this[j, columnList[i]].ToString();
			            }
			            tempD[Rows.Fixed - 1] = null;
			            List<IUndoRedo> r = AddHeader(true, 0, 1, Cols.Fixed - 2,  tempD);
			            foreach (IUndoRedo undoRedo in r)
			            {
			                fullUndo.AddUndoRedo(undoRedo);
			            }
			            for (int j = 0; j < count; j++)
			            {
			                columnList[j] = columnList[j] + 1;
			            }
			        }
				    string s = RangeParserControl.GetRangeString(cIndices);
				    this.AddAudit(string.Format("Convert row(s) {0} into column header(s) on {1}", s, this.matrix.GetName()));
			        List<IUndoRedo> deleteRow = Delete(true, count);
			        foreach (IUndoRedo undoRedo in deleteRow)
			        {
			            fullUndo.AddUndoRedo(undoRedo);
			        }
			        this.Redraw = true;
			    }

				// This tail also runs for selection types other than Row and Column, pushing an
				// empty batch and resetting the selection to the first data cell.
				IsMatrixChanged = true;
				if(UpdateStatus!=null) UpdateStatus.Invoke(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
				AddUndo(fullUndo);
                DoMerging();
				rowList.Clear();
				rowList.Add(Rows.Fixed);
				columnList.Clear();
				columnList.Add(Cols.Fixed);
				selectionType = SelectionType.Cell;
			    if (AfterSelectionChaged != null)
			    {
			        AfterSelectionChaged.Invoke();
			    }
				isMatrixChanged = true;
			}

			/// <summary>
			/// Add data to row/column header.
			/// </summary>
			public IUndoRedo AddHeadeerData(int type, int index, object[] data)
			{

			    // Type 0 writes data along row index into the fixed columns; any other type writes
			    // down column index into the fixed rows. Extra values are dropped, e.g. 5 values
			    // with 2 fixed columns write only the first 2. The range is returned, not pushed
			    // onto the undo stack, and null is returned when no cell was written.
			    List<GridCell> undoList = new List<GridCell>();
			    if (type == 0) //row header
			    {
			        for (int i = 0; i < data.Length; i++)
			        {
			            if (i >= Cols.Fixed) break;
			            GridCell gc = new GridCell(index, i, this[index, i], data[i]);
			            this[index, i] = data[i];
			            undoList.Add(gc);
			        }
			    }
			    else
			    {
			        for (int i = 0; i < data.Length; i++)
			        {
			            if (i >= Rows.Fixed) break;
			            GridCell gc = new GridCell(i, index, this[i, index], data[i]);
			            this[i, index] = data[i];
			            undoList.Add(gc);
			        }
			    }
			    if (undoList.Count > 0)
			    {
			        GridCellRange range = new GridCellRange(undoList);
			        range.AssignControl = this;
			        return range;
			    }
			    return null;
			}


			

			#region UNDO REDO

			/// <summary>
			/// When UndoSize is positive and the stack is full, the oldest entry is dropped:
			/// ToArray lists top first, the array is cut to UndoSize - 1 and reversed because the
			/// Stack constructor pushes in order, leaving the newest on top. E.g. UndoSize 3 with
			/// C,B,A (top first) becomes C,B, then D is pushed: D,C,B. A non-positive UndoSize
			/// means no limit.
			/// </summary>
			public void AddUndo(IUndoRedo undo)
			{
			    if (undoStack.Count >= parent.UndoSize && parent.UndoSize>0)
			    {
			        IUndoRedo[] s = undoStack.ToArray();
			        Array.Resize<IUndoRedo>(ref s, (parent.UndoSize-1));
			        Array.Reverse(s);
			        undoStack = new Stack<IUndoRedo>(s);
			        undoStack.Push(undo);
			    }
			    else
			    {
			        undoStack.Push(undo);
			    }

			    // A new action discards the redo history; listeners then receive both stack counts
			    // and the data size.
			    redoStack.Clear();
			    if (OnUndo != null)
			    {
			        OnUndo.Invoke(undoStack.Count);
			    }

			    if (OnRedo != null)
			        OnRedo.Invoke(this.redoStack.Count);

			    //update the status bar
			    if (UpdateStatus != null)
			    {
			        UpdateStatus.Invoke(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
			    }

			}
			#endregion

			#region Event Invocation

			/// <summary>
			/// Audit messages are dropped when no app is attached.
			/// </summary>
			public void AddAudit(string audit)
			{
			    if (app != null)
			        app.Audit(audit);
			}

			/// <summary>
			/// Requires matrix to be set.
			/// </summary>
			public string getMatrixName()
			{
			    return matrix.GetName();
			}
			#endregion
		}
}
