/*
 * Handles pasting into the grid editor, converts selections to and from data indices, and moves
 * columns between the header area and the data area. A paste takes one of three routes. The first
 * is a grid-specific clipboard that holds separate row-header, column-header and content blocks.
 * The second is plain text, parsed into a table and written into cells or headers. The third, used
 * when a cell editor or the txtDouble box is active, inserts the text into that box. Cell writes
 * are recorded as GridCell entries holding the old and new value and become one undo step through
 * AddUndo, while category pastes go through SetCategory and SetCategoryColumnData instead.
 * GetSelection and SetSelection translate between grid indices in rowList/columnList and
 * zero-based data indices by subtracting or adding the fixed row and column counts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
	public partial class GridEditor : C1FlexGrid
	{
		/// <summary>
		/// Paste the clipboard to selection cells, header or column
		/// </summary>
		public void Paste()
		{
			// Pasting only happens on an editable grid in view mode; otherwise nothing is changed,
			// including the matrix change flag.
			if(AllowEditing == false || mode != GridMode.View)
				return;

			IDataObject clipboardData = Clipboard.GetDataObject();

			// The structured route needs all three custom formats at once; any other clipboard
			// content takes the text route in the else branch.
			if (Clipboard.ContainsData("rHeader") && Clipboard.ContainsData("cHeader") && Clipboard.ContainsData("content"))
			{
				// The structured paste anchors at the first selected row and column, which must
				// both lie in the data area; rowList and columnList are expected to be non-empty
				// here.
				if (rowList[0] < Rows.Fixed || columnList[0] < Cols.Fixed)
				{
					return;
				}

				List<GridCell> gridCellList = new List<GridCell>();

				#region for row header copy

				// Each StringBuilder is one clipboard line whose fields are separated by tabs.
				StringBuilder[] rh = Clipboard.GetData("rHeader") as StringBuilder[];

				for (int r = 0; r < rh.Length; r++)
				{
					// keep value within selection only
					if (r + rowList[0] > Rows.Count - 1)
					{
						break;
					}

					String[] rc = rh[r].ToString().Split('\t');

					for (int c = 0; c < rc.Length; c++)
					{
						// Row-header fields fill only columns 0 to Cols.Fixed - 2, so the last
						// fixed column is never written; with Cols.Fixed = 3, at most fields 0 and
						// 1 are used.
						if (c >= Cols.Fixed - 1)
						{
							break;
						}

						GridCell gc = new GridCell(r + rowList[0], c, this[r + rowList[0], c], rc[c]);
						this[r + rowList[0], c] = rc[c];

						gridCellList.Add(gc);
					}
				}
				#endregion

				#region for column header copy

				StringBuilder[] ch = Clipboard.GetData("cHeader") as StringBuilder[];

				for (int r = 0; r < ch.Length; r++)
				{
					// Column-header lines likewise fill only rows 0 to Rows.Fixed - 2, written
					// from the first selected column rightward.
					if (r >= Rows.Fixed - 1)
					{
						break;
					}

					String[] rc = ch[r].ToString().Split('\t');

					for (int c = 0; c < rc.Length; c++)
					{
						// keep value within selection only
						if (c + columnList[0] > Cols.Count - 1)
						{
							break;
						}

						GridCell gc = new GridCell(r, c + columnList[0], this[r, c + columnList[0]], rc[c]);
						this[r, c + columnList[0]] = rc[c];

						gridCellList.Add(gc);
					}
				}
				#endregion

				#region Category Paste

				// With one selected column and a CatLevel flag, the content is treated as a
				// category column and replaces the whole column through SetCategoryColumnData
				// instead of individual cell writes.
				if (Clipboard.ContainsData("CatLevel") && columnList.Count == 1)
				{
					StringBuilder[] data = Clipboard.GetData("content") as StringBuilder[];

					// One slot per data row; slots past the last clipboard line stay null, and the
					// loop bound below stops extra lines from overflowing the array.
					String[] strData = new String[Rows.Count - Rows.Fixed];
					List<Category> catList = clipboardData.GetData("Category") as List<Category>;
					bool catLevel = (bool)clipboardData.GetData("CatLevel");

					for (int r = 0; r < data.Length && r < strData.Length; r++)
					{
						String[] rc = data[r].ToString().Split('\t');

						// if the category based on level
						if (catLevel)
						{
							float fVal = float.NaN;
							// For level-based categories, a number equal to a category Value is
							// replaced by that category's Label; text that does not parse or
							// matches no Value is kept as it is.
							if (float.TryParse(rc[0], out fVal))
							{
								for (int i = 0; i < catList.Count; i++)
								{
									if (fVal == catList[i].Value)
									{
										rc[0] = catList[i].Label.ToString();
										break;
									}
								}
							}
						}

						// Only the first field of each line is used; the remaining fields are
						// ignored.
						strData[r] = rc[0].Trim();
					}

					// set the category
					SetCategory(columnList[0], catList);

					IUndoRedo undoCategoryData = SetCategoryColumnData(columnList[0], strData, false);

					GridCellRange gr = new GridCellRange(gridCellList);
					gr.AssignControl = this;

					// Header edits and the category change go into one BatchUndo so that a single
					// undo reverts both; the header part is added only when a header cell was
					// written.
					BatchUndo undoList = new BatchUndo();
					
					if(gridCellList.Count > 0)
						undoList.AddUndoRedo(gr);

					undoList.AddUndoRedo(undoCategoryData);
					AddUndo(undoList);

					// Returning here skips the isMatrixChanged assignment at the end of the
					// method.
					return;
				}

				#endregion

				// Plain content is written as strings from the anchor cell, cut off at the grid's
				// right and bottom edges.
				StringBuilder[] content = Clipboard.GetData("content") as StringBuilder[];

				for (int r = 0; r < content.Length; r++)
				{
					// keep value within selection only
					if (r + rowList[0] > Rows.Count - 1)
					{
						break;
					}

					String[] rc = content[r].ToString().Split('\t');

					for (int c = 0; c < rc.Length; c++)
					{
						// keep value within selection only
						if (c + columnList[0] > Cols.Count - 1)
						{
							break;
						}

						GridCell gc = new GridCell(r + rowList[0], c + columnList[0], this[r + rowList[0], c + columnList[0]], rc[c]);
						this[r + rowList[0], c + columnList[0]] = rc[c];

						gridCellList.Add(gc);
					}
				}

				GridCellRange grCell = new GridCellRange(gridCellList);
				grCell.AssignControl = this;

				if(gridCellList.Count > 0)
					AddUndo(grCell);
			}
			else
			{
				List<DataTypeHandler> dataTypeHandlerList = new List<DataTypeHandler>();

				// only data in custom copy type is passed
				if (clipboardData != null)
				{
					// The text route needs clipboard data in string, float or DateTime form, and
					// the pasted text itself is then read as a string.
					if (clipboardData.GetDataPresent(typeof(string)) || clipboardData.GetDataPresent(typeof(float)) || clipboardData.GetDataPresent(typeof(DateTime)))
					{
						SelectionType copySelType = SelectionType.Cell;

						// SelType tells what kind of selection was copied; without it the data
						// counts as a cell copy, so neither header transposition below can apply.
						if(Clipboard.ContainsData("SelType"))
						{
							copySelType = (SelectionType)Enum.Parse(typeof(SelectionType), clipboardData.GetData("SelType").ToString());
						}

						string pastedata = (string)clipboardData.GetData(typeof(string));

						// start paste if no editing cell
						if (this.Editor == null && txtDouble.Visible == false)
						{
							// The table route runs only when no cell editor is open and txtDouble
							// is hidden; the text is turned into a list of rows, each an array of
							// fields.
							List<string[]> parsedClipboardData = ParseRangeData(pastedata);

							List<GridCell> gridCellList = new List<GridCell>();

							// if the paste data comes from category data
							if (Clipboard.ContainsData("CatLevel") && columnList.Count == 1)
							{
								// Same category handling as the structured route, but the labels
								// are substituted in place in the parsed rows and the undo step
								// holds only the category change.
								List<Category> catList = clipboardData.GetData("Category") as List<Category>;
								bool catLevel = (bool)clipboardData.GetData("CatLevel");
								
								// if the category based on level
								if (catLevel)
								{
									for (int r = 0; r < parsedClipboardData.Count; r++)
									{
										float fVal = float.NaN;
										if (float.TryParse(parsedClipboardData[r][0], out fVal))
										{
											for (int i = 0; i < catList.Count; i++)
											{
												if (fVal == catList[i].Value)
												{
													parsedClipboardData[r][0] = catList[i].Label.ToString();
													break;
												}
											}
										}
									}
								}

								String[] strData = new String[Rows.Count - Rows.Fixed];

								for (int r = 0; r < parsedClipboardData.Count && r < strData.Length; r++)
								{
									strData[r] = parsedClipboardData[r][0];
								}

								SetCategory(columnList[0], catList);
								IUndoRedo catUndo = SetCategoryColumnData(columnList[0], strData, false);
								AddUndo(catUndo);

								return;
							}

							// Only columns covered by the first parsed row are checked. A
							// non-empty ComboList marks a category column, and the paste is
							// refused when it would reach a data row: with Rows.Fixed = 2 and
							// anchor row 0, one line (0 + 1 = 1) passes, but two lines (0 + 2 = 2)
							// are refused.
							for (int k = 0; k < parsedClipboardData[0].Length; k++)
							{
								// keep value within selection only
								if (k + columnList[0] > Cols.Count - 1)
								{
									break;
								}

								// cant paste over the category column
								if (Cols[k + columnList[0]].ComboList != string.Empty)
								{
									if (rowList[0] + parsedClipboardData.Count >= Rows.Fixed)
									{
										MessageBox.Show("Data can not be paste on category column(s)", "Paste Failed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
										return;
									}
								}
							}

							// A column copy pasted onto column headers is transposed: line r goes
							// to column columnList[0] + r, and field c goes to header row
							// rowList[0] + c, stopping before the last fixed row.
							if (selectionType == SelectionType.ColumnHeader && copySelType == SelectionType.Column)
							{
								#region Column Header Paste
								for (int r = 0; r < parsedClipboardData.Count; r++)
								{
									// keep value within selection only
									if (r + columnList[0] > Cols.Count - 1)
									{
										break;
									}

									for (int c = 0; c < parsedClipboardData[r].Length; c++)
									{
										if (c + rowList[0] > Rows.Fixed - 2)
										{
											break;
										}

										GridCell gc = new GridCell(c + rowList[0], r + columnList[0], this[c + rowList[0], r + columnList[0]], parsedClipboardData[r][c]);
										this[c + rowList[0], r + columnList[0]] = parsedClipboardData[r][c];

										gridCellList.Add(gc);
									}
								}
								#endregion
							}
							else if (selectionType == SelectionType.RowHeader && copySelType == SelectionType.Row)
							{
								#region Row Header Paste
								// A row copy pasted onto row headers is transposed the other way:
								// line r goes to header column columnList[0] + r, up to Cols.Fixed
								// - 2, and field c goes to row rowList[0] + c.
								for (int r = 0; r < parsedClipboardData.Count; r++)
								{
									// keep value within selection only
									if (r + columnList[0] > Cols.Fixed - 2)
									{
										break;
									}

									for (int c = 0; c < parsedClipboardData[r].Length; c++)
									{
										if (c + rowList[0] > Rows.Count - 1)
										{
											break;
										}

										GridCell gc = new GridCell(c + rowList[0], r + columnList[0], this[c + rowList[0], r + columnList[0]], parsedClipboardData[r][c]);
										this[c + rowList[0], r + columnList[0]] = parsedClipboardData[r][c];

										gridCellList.Add(gc);
									}
								}
								#endregion
							}
							else
							{
								// All other cases go to the typed helper below, after a Row or
								// Column selection with an empty index list ends the paste.
								if (selectionType == SelectionType.Row && rowList.Count == 0)
								{
									return;
								}

								if (selectionType == SelectionType.Column && columnList.Count == 0)
								{
									return;
								}

								Paste(gridCellList, rowList[0], columnList[0], parsedClipboardData, true);
							}
							GridCellRange gr = new GridCellRange(gridCellList);
							gr.AssignControl = this;
							// dataTypeHandlerList is created empty and nothing adds to it in this
							// method.
							gr.AddTypeHandler(dataTypeHandlerList);

							if (gridCellList.Count > 0)
								AddUndo(gr);
						}
						else // paste on editable cell
						{
							// Text for an active editor is rejected if, after trimming, it
							// contains any character from Path.GetInvalidFileNameChars or starts
							// with a dot.
							if (pastedata.Trim().IndexOfAny(Path.GetInvalidFileNameChars()) != -1 || pastedata.Trim().IndexOf(".") == 0)
							{
								MessageBox.Show("Special character not allow to paste", "Paste Failed", MessageBoxButtons.OK, MessageBoxIcon.Stop);
								return;
							}

							// if paste on available text box in grid
							TextBox box = this.Editor as TextBox;
							if(box != null)
							{
								// Replaces the box's selected text with the pasted text; with
								// nothing selected, this inserts the text at SelectionStart.
								string text = box.Text;
								int start = box.SelectionStart;
								int count = box.SelectionLength;
								text = text.Remove(start, count);
								text = text.Insert(start, pastedata);
								this.Editor.Text = text;
							}
							else // paste on double text box
							{
								string text = txtDouble.Text;
								int start = txtDouble.SelectionStart;
								int count = txtDouble.SelectionLength;

								// just get the no line breaking text
								int index = pastedata.IndexOf(Environment.NewLine, 0);

								if (index != -1)
								{
									pastedata = pastedata.Remove(index);
								}

								text = text.Remove(start, count);
								text = text.Insert(start, pastedata);
								txtDouble.Text = text;
							}
						}
					}
				}
			}

			// set the matrix change flag & refresh color
			isMatrixChanged = true;
		}

		/// <summary>
		/// Paste the clipboard to selection cells
		/// </summary>
		private void Paste(List<GridCell> list, int rowStart, int colStart, List<String[]> data, bool ToptoBottom)
		{
			// r and c index the clipboard data, while datarIndex and datacIndex walk grid offsets
			// from the anchor. They differ because the last fixed row and column are skipped
			// without using up any data.
			if (ToptoBottom)
			{
				for (int datarIndex = 0, r = 0; r < data.Count; datarIndex++)
				{
					if (datarIndex + rowStart == Rows.Fixed - 1)
					{
						continue;
					}
					
					// keep value within selection only
					if (datarIndex + rowStart > Rows.Count - 1)
					{
						// Passing the bottom edge ends the whole paste, while passing the right
						// edge only ends the current line.
						return;
					}

					for (int datacIndex = 0, c = 0; c < data[r].Length; datacIndex++)
					{
						if (datacIndex + colStart == Cols.Fixed - 1)
						{
							continue;
						}

						// keep value within selection only
						if (datacIndex + colStart > Cols.Count - 1)
						{
							break;
						}

						//if row header
						if (rowStart < Rows.Fixed)
						{
							if (Rows[datarIndex + rowStart].DataType == typeof(float))
							{
								float val;
								// A float cell receives the parsed number while its GridCell
								// records the original text; text that does not parse clears the
								// cell, and null is recorded as the new value.
								if (float.TryParse(data[r][c], out val))
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], data[r][c]);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = val;
								}
								else
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], null);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = null;
								}
							}
							else if (Rows[datarIndex + rowStart].DataType == typeof(DateTime))
							{
								DateTime val;
								if (DateTime.TryParse(data[r][c], out val))
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], data[r][c]);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = val;
								}
								else
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], null);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = null;
								}
							}
							else
							{
								if (list != null)
								{
									GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], data[r][c]);

									list.Add(gc);
								}

								this[datarIndex + rowStart, datacIndex + colStart] = data[r][c];
							}
						}
						else
						{
							//if column header
							if (Cols[datacIndex + colStart].DataType == typeof(float))
							{
								float val;
								if (float.TryParse(data[r][c], out val))
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], data[r][c]);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = val;
								}
								else
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], null);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = null;
								}
							}
							else if (Cols[datacIndex + colStart].DataType == typeof(DateTime))
							{
								DateTime val;
								if (DateTime.TryParse(data[r][c], out val))
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], data[r][c]);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = val;
								}
								else
								{
									if (list != null)
									{
										GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], null);

										list.Add(gc);
									}

									this[datarIndex + rowStart, datacIndex + colStart] = null;
								}
							}
							else
							{
								if (list != null)
								{
									GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], data[r][c]);

									list.Add(gc);
								}

								this[datarIndex + rowStart, datacIndex + colStart] = data[r][c];
							}
						}

						// c and r advance only after a write, so a skipped grid row or column does
						// not use up a data field.
						c++;
					}

					r++;
				}
			}
			else
			{
				// This variant applies the same skipping and clipping but writes the raw strings
				// without type conversion.
				for (int datarIndex = 0, r = 0; r < data.Count; datarIndex++)
				{
					if (datarIndex + rowStart == Rows.Fixed - 1)
						continue;
					// keep value within selection only
					if (datarIndex + rowStart > Rows.Count - 1)
					{
						return;
					}

					for (int datacIndex = 0, c = 0; c < data[r].Length; datacIndex++)
					{
						if (datacIndex + colStart == Cols.Fixed - 1)
							continue;

						// keep value within selection only
						if (datacIndex + colStart > Cols.Count - 1)
						{
							break;
						}

						if (list != null)
						{
							GridCell gc = new GridCell(datarIndex + rowStart, datacIndex + colStart, this[datarIndex + rowStart, datacIndex + colStart], data[r][c]);

							list.Add(gc);
						}

						this[datarIndex + rowStart, datacIndex + colStart] = data[r][c];

						c++;
					}

					r++;
				}
			}
		}

		/// <summary>
		/// Retrieve the rows and columns of the selected cells.
		/// </summary>
		/// <returns></returns>
		public List<int>[] GetSelection()
		{
			// Returns null when either index list is empty or any selected row or column lies in
			// the fixed area. Otherwise, for example, Rows.Fixed = 2 and rowList {2, 5} give rows
			// {0, 3}.
			List<int>[] selectionList = new List<int>[2];

			List<int> rows = new List<int>();
			List<int> columns = new List<int>();

			if (rowList.Count == 0 || columnList.Count == 0)
				return null;

			#region copy rows & columns index

			foreach (int i in rowList)
			{
				if (i - this.Rows.Fixed < 0)
					return null;

				rows.Add(i - this.Rows.Fixed);
			}

			foreach (int i in columnList)
			{
				if (i - this.Cols.Fixed < 0)
					return null;

				columns.Add(i - this.Cols.Fixed);
			}
			
			#endregion

			selectionList[0] = rows;
			selectionList[1] = columns;

			return selectionList;
		}

		/// <summary>
		/// Set the selected row and column of the grid.
		/// </summary>
		/// <param name="list">Selection array, first array contains row index, second array contains column index.</param>
		public void SetSelection(List<int>[] list)
		{
			// list must hold two entries, rows first and columns second; the highlight flag stays
			// on only when at least one of them is non-empty.
			isHighLight = true;

			rowList.Clear();
			columnList.Clear();

			// to select specific row and column
			if (list[0] != null && list[0].Count != 0 && list[1] != null && list[1].Count != 0)
			{
				#region selection of rows and columns

				for (int i = 0; i < list[0].Count; i++)
				{
					rowList.Add(list[0][i] + this.Rows.Fixed);
				}

				for (int i = 0; i < list[1].Count; i++)
				{
					columnList.Add(list[1][i] + this.Cols.Fixed);
				}

				#endregion
			}
			else
			{
				// select the entire row only
				if (list[0] != null && list[0].Count != 0 && (list[1] == null || list[1].Count == 0))
				{
					#region select entire row

					for (int i = 0; i < list[0].Count; i++)
					{
						rowList.Add(list[0][i] + this.Rows.Fixed);
					}

					// When only rows are given, every data column is added, so whole rows are
					// selected.
					for (int i = this.Cols.Fixed; i < this.Cols.Count; i++)
					{
						columnList.Add(i);
					}

					#endregion
				}
				else if ((list[0] == null || list[0].Count == 0) && list[1] != null && list[1].Count != 0) // select entire column only
				{
					#region select entire column

					// When only columns are given, every data row is added, so whole columns are
					// selected.
					for (int i = this.Rows.Fixed; i < this.Rows.Count; i++)
					{
						rowList.Add(i);
					}

					for (int i = 0; i < list[1].Count; i++)
					{
						columnList.Add(list[1][i] + this.Cols.Fixed);
					}

					#endregion
				}
				else
				{
					isHighLight = false;
				}
			}

			// Repaints so that the new highlight, or its removal, shows.
			Invalidate();
		}

		/// <summary>
		/// Check whether the pattern contains value or not
		/// </summary>
		/// <param name="pattern"></param>
		/// <param name="value"></param>
		private bool IsValueExistInCombolist(string pattern, string value)
		{
			// Checks for an exact, case-sensitive match against the whole items between pipes;
			// "a|bb" with value "b" returns false.
			string[] sa = pattern.Split(new string[] { "|" }, StringSplitOptions.None);

			foreach (string s in sa)
			{
				if (s.Equals(value))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Use to change the row header, headerCount is 0 based index
		/// </summary>
		/// <param name="headerCount"></param>
		public void ChangeRowHeader(int headerCount)
		{
			// Drawing is turned off while columns are restructured, and the empty catch below lets
			// any exception pass so that Redraw is always turned back on.
			Redraw = false;

			try
			{
				isMatrixChanged = true;
				// For example, with Cols.Fixed = 2 and headerCount = 3, numUntouchHeadIndex is 1;
				// with Cols.Fixed = 4 and headerCount = 1, numTouchHeadIndex is 2.
				int numUntouchHeadIndex = headerCount - Cols.Fixed;
				int numTouchHeadIndex = Cols.Fixed - headerCount - 1;

				// if header count is greater then the actual row header count
				// move value from column header to row header
				if (headerCount + 1 > Cols.Fixed)
				{
					// Runs headerCount - Cols.Fixed + 1 times. Each pass loads the values of the
					// first data column Cols[Cols.Fixed] from matrix or matData, using row and
					// column UserData as keys, passes them to AddHeader at position Cols.Fixed -
					// 1, and then removes that data column.
					for (int rheaderindex = 0; rheaderindex <= numUntouchHeadIndex; rheaderindex++)
					{
						//store all the content of the untouch header index
						object[] array = new object[Rows.Count];
						int rowIndex = 0;//for indexing array
						for (; rowIndex < Rows.Count; rowIndex++)
						{
							//if not parent column header
							if (rowIndex != Rows.Fixed - 1)
							{
								if (matrix != null)
									array[rowIndex] = matrix.GetElement(Convert.ToInt64(Rows[rowIndex].UserData), Convert.ToInt64(Cols[Cols.Fixed].UserData));
								else
									array[rowIndex] = matData[Convert.ToInt64(Rows[rowIndex].UserData)][Convert.ToInt64(Cols[Cols.Fixed].UserData)];

								if (array[rowIndex].GetType() == typeof(float))//check if it is NaN
								{
									float val = (float)Convert.ToDouble(array[rowIndex]);
									// CompareTo treats NaN as equal to NaN, unlike ==, so this
									// detects NaN and stores null for it, which shows as an empty
									// cell.
									if (val.CompareTo(float.NaN) == 0)
										array[rowIndex] = null;
								}
							}
						}
						//add column header to the last index of the row header
						AddHeader(false, 0, 0, Cols.Fixed - 1, array);
						//remove the header from column
						Cols.Remove(Cols.Fixed);
					}
				}
				//if header count is lesser then the actual row header count
				//move value of row header to column header
				else
				{
					// Each pass turns the header column just before the last fixed column into the
					// first data column. With Cols.Fixed = 4: insert at 4, copy UserData from
					// column 2, set Fixed to 3, fill column 4 from column 2's UserData, then
					// remove column 2. Old column 3 becomes the last fixed column and the new
					// column becomes the first data column.
					for (int cheaderindex = 0; cheaderindex < numTouchHeadIndex; cheaderindex++)
					{
						//add a column at column header first index
						Column col = Cols.Insert(Cols.Fixed);
						col.UserData = Cols[Cols.Fixed - 2].UserData;

						// set proper data type and text color for cell
						if (matrix != null)
						{
							// The type and text colour come from the matrix only when matrix is
							// set; without it the inserted column keeps its default DataType, and
							// the formats below follow from that.
							col.DataType = MappedCustomTypeToSystemType(matrix.GetDataType());
							col.StyleNew.ForeColor = GetTextColor(matrix.GetDataType());
						}

						// set data type & format
						if (col.DataType == typeof(float))
						{
							col.Format = numericFormat;
						}
						else if (col.DataType == typeof(DateTime))
						{
							col.Format = datetimeFormat;
						}

						// After the decrement, Cols.Fixed - 1 is the header column being moved and
						// Cols.Fixed + 1 is the inserted column, which is why the values are
						// written there.
						Cols.Fixed--;
						//insert the entire last row header value back to column
						for (int cellcounter = 0; cellcounter < Rows.Count; cellcounter++)
						{
							if (cellcounter != Rows.Fixed-1)
							{
								object cellval = null;

								if (matrix != null)
									cellval = matrix.GetElement(Convert.ToInt64(Rows[cellcounter].UserData), Convert.ToInt64(Cols[Cols.Fixed - 1].UserData));
								else
									cellval = matData[Convert.ToInt32(Rows[cellcounter].UserData)][Convert.ToInt32(Cols[Cols.Fixed - 1].UserData)];

								if (cellval.GetType() == typeof(float))//check if it is NaN
								{
									float val = (float)Convert.ToDouble(cellval);
									if (val.CompareTo(float.NaN) == 0)
										this[cellcounter, Cols.Fixed + 1] = null;
									else
										this[cellcounter, Cols.Fixed + 1] = cellval;
								}
								else
								{
									this[cellcounter, Cols.Fixed + 1] = cellval;
								}
							}
						}
						//remove the last column header
						Cols.Remove(Cols.Fixed - 1);
					}
				}
				// Both headers are refreshed whichever direction the columns moved, including when
				// no pass ran because headerCount + 1 already equals Cols.Fixed.
				RefreshColumnHeader();
				RefreshRowHeader();
			}
			catch { }

			Redraw = true;
		}
	}
}
