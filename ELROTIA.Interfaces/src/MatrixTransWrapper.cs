/*
 * Presents an existing IMatrix as a two-dimensional view that is transposed, restricted to chosen
 * rows and columns, both, or passed straight through, without copying data on reads. A constructor
 * picks the mode and caches the view's row and column counts, and for selections it stores lists
 * that map view indexes to source indexes. Element, header and category reads send view indexes
 * through those lists and swap dimensions in transposed modes before calling the wrapped matrix.
 * Several writes reach the wrapped matrix only in Full mode, and names are kept locally in other
 * modes. RefreshMatrix must be called after the source changes size so the cached counts and lists
 * are rebuilt, and Clone builds a separate matrix for a transpose or a single 3-D layer.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
	/// <summary>
	/// GetSize answers dims 0 and 1 from the cached rowCount and colCount, so callers see the
	/// view's shape, while higher dims fall through to the wrapped matrix.
	/// </summary>
	public class MatrixTransWrapper : IMatrix
	{
		/// <summary>
		/// Full passes indexes through (or reads a fixed layer of a 3-D source), Trans swaps row
		/// and column, Sel maps indexes through the selection lists, and SelTrans maps through the
		/// lists and then swaps.
		/// </summary>
		private enum MatType
		{
			Full,
			Trans,
			Sel,
			SelTrans
		}

		/// <summary>
		/// Set by every constructor, each of which throws first on a null argument, so it is
		/// non-null for the life of the object.
		/// </summary>
		private IMatrix matrix;
		/// <summary>
		/// View dimensions, not source ones; for example, a 5x3 source under Trans gives rowCount 3
		/// and colCount 5.
		/// </summary>
		private long rowCount;
		private long colCount;
		/// <summary>
		/// Every constructor overwrites this initial value.
		/// </summary>
		private MatType mType = MatType.Trans;
		/// <summary>
		/// Set only by the constructor taking a layer index; GetElement, SetElement and Clone then
		/// use layerIndex as the third source index.
		/// </summary>
		private bool is3DMatrix;
		private long layerIndex;
		/// <summary>
		/// Local name and internal name, returned and changed instead of the source's unless the
		/// mode is Full.
		/// </summary>
		private string name;
		private string internalName;
		/// <summary>
		/// Maps a view row index to a source index (a source column index in SelTrans); null means
		/// view rows equal source indexes. Both lists are public, so outside code can replace them.
		/// </summary>
		public List<int> rowSelList;
		public List<int> colSelList;
		/// <summary>
		/// One slot per dim, filled by SetCustomHeaders; in Sel mode the dim 1 slot is served as
		/// column header index 0, ahead of the source headers.
		/// </summary>
		private System.Collections.ArrayList[] customHeaders = new System.Collections.ArrayList[3];
		/// <summary>
		/// The raw selection strings are kept so RefreshMatrix can parse them again against the
		/// current source.
		/// </summary>
		private string colSel;
		private string rowSel;

		/// <summary>
		/// Pure transpose: counts are swapped, so a 4x7 source becomes a 7x4 view.
		/// </summary>
		public MatrixTransWrapper(IMatrix mat)
		{
			if (mat == null)
			{
				throw new Exception("Null reference exception. Can not transpose a null matrix.");
			}
			matrix = mat;
			this.name = mat.GetName();
			this.internalName = mat.GetInternalName();
			this.mType = MatType.Trans;
			this.rowCount = this.matrix.GetSize(1);
			this.colCount = this.matrix.GetSize(0);
		}

		// selection wrapper on top of existing matrix
		public MatrixTransWrapper(IMatrix mat, string rowSel, string colSel)
		{
			// Lists are kept in parsed order, and a list is kept even when it covers as many
			// indexes as the source has.
			if (mat == null)
			{
				throw new Exception("Null reference exception");
			}
			matrix = mat;
			this.name = mat.GetName();
			this.internalName = mat.GetInternalName();
			this.rowSel = rowSel;
			this.colSel = colSel;
			this.mType = MatType.Sel;
			this.rowCount = this.matrix.GetSize(0);
			this.colCount = this.matrix.GetSize(1);

			if (rowSel != null && rowSel.Trim().Length > 0)
			{
				rowSelList = RangeParserControl.GetList(rowSel);
				this.rowCount = rowSelList.Count;
			}

			if (colSel != null && colSel.Trim().Length > 0)
			{
				colSelList = RangeParserControl.GetList(colSel);
				this.colCount = colSelList.Count;
			}
			// With no non-blank selection string the view becomes Full, so name, header and
			// element calls pass through to the source.
			if (rowSelList == null && colSelList == null)
			{
				mType = MatType.Full;
			}
		}

		// transposed wrapper of the selected rows (used by the result plots in ELROTIA.Plugins.ResultViewer)
		public MatrixTransWrapper(IMatrix mat, string rowSel) : this(mat, rowSel, null, true)
		{
		}

		// selection and transpose wrapper on top of existing matrix
		public MatrixTransWrapper(IMatrix mat, string rowSel, string colSel, bool transpose)
		{
			// Unlike the other selection constructors, this one never switches to Full; with no
			// lists left, Sel and SelTrans reads use the indexes unmapped.
			if (mat == null)
			{
				throw new Exception("Null reference exception");
			}
			matrix = mat;
			this.name = mat.GetName();
			this.internalName = mat.GetInternalName();
			this.rowSel = rowSel;
			this.colSel = colSel;
			if (transpose)
			{
				mType = MatType.SelTrans;
				rowCount = matrix.GetSize(1);
				colCount = matrix.GetSize(0);
			}
			else
			{
				mType = MatType.Sel;
				rowCount = matrix.GetSize(0);
				colCount = matrix.GetSize(1);
			}
			// In SelTrans the row selection names source rows, which are view columns, so it fills
			// colSelList and colCount.
			if (rowSel != null && rowSel.Trim().Length > 0)
			{
				if (mType == MatType.Sel)
				{
					rowSelList = RangeParserControl.GetList(rowSel);
					// Sorting makes view order follow source order whatever order the string
					// listed; for example, "5,2" gives view rows 0 and 1 from source rows 2 and 5.
					rowSelList.Sort();
					// A list whose length equals the source count is dropped, so lookups fall back
					// to the identity mapping; for example, four entries on a four-row source
					// leave rowSelList null and rowCount at 4.
					if (rowCount != rowSelList.Count)
					{
						rowCount = rowSelList.Count;
					}
					else
					{
						rowSelList = null;
					}
				}
				else if(mType == MatType.SelTrans)
				{
					colSelList = RangeParserControl.GetList(rowSel);
					colSelList.Sort();
					if (colCount != colSelList.Count)
					{
						colCount = colSelList.Count;
					}
					else
					{
						colSelList = null;
					}
				}
			}

			// The column selection mirrors the row case: in SelTrans it names source columns,
			// which become view rows through rowSelList.
			if (colSel != null && colSel.Trim().Length > 0)
			{
				if (mType == MatType.Sel)
				{
					colSelList = RangeParserControl.GetList(colSel);
					colSelList.Sort();
					if (colCount != colSelList.Count)
					{
						colCount = colSelList.Count;
					}
					else
					{
						colSelList = null;
					}
				}
				else if(mType == MatType.SelTrans)
				{
					rowSelList = RangeParserControl.GetList(colSel);
					rowSelList.Sort();
					if (rowCount != rowSelList.Count)
					{
						rowCount = rowSelList.Count;
					}
					else
					{
						rowSelList = null;
					}
				}
			}
		}

		// selection wrapper on top of existing matrix
		public MatrixTransWrapper(IMatrix mat, string rowSel, string colSel,long layerIndex)
		{
			// Views one layer of a 3-D source; counts come from source dims 0 and 1, and
			// layerIndex stays fixed for every read and write.
			if (mat == null)
			{
				throw new Exception("Null reference exception");
			}
			matrix = mat;
			this.name = mat.GetName();
			this.internalName = mat.GetInternalName();
			this.is3DMatrix = true;
			this.layerIndex = layerIndex;
			this.mType = MatType.Sel;
			this.rowSel = rowSel;
			this.colSel = colSel;
			this.rowCount = this.matrix.GetSize(0);
			this.colCount = this.matrix.GetSize(1);

			// Lists here are not sorted, and one is dropped when its length equals the source
			// size, as in the transpose constructor.
			if (rowSel != null && rowSel.Trim().Length > 0)
			{
				rowSelList = RangeParserControl.GetList(rowSel);
				if (rowCount != rowSelList.Count)
				{
					this.rowCount = rowSelList.Count;
				}
				else
				{
					rowSelList = null;
				}
			}

			if (colSel != null && colSel.Trim().Length > 0)
			{
				colSelList = RangeParserControl.GetList(colSel);
				if (colCount != colSelList.Count)
				{
					this.colCount = colSelList.Count;
				}
				else
				{
					colSelList = null;
				}
			}

			// With both lists dropped or absent, the mode becomes Full, and GetElement then reads
			// the fixed layer through the is3DMatrix branch.
			if (rowSelList == null && colSelList == null)
			{
				mType = MatType.Full;
			}
		}

		/// <summary>
		/// Re-reads source sizes and parses the kept selection strings again; Full mode has no
		/// branch here, so its cached counts stay as they were.
		/// </summary>
		public void RefreshMatrix()
		{
			if (mType == MatType.Trans)
			{
				this.rowCount = this.matrix.GetSize(1);
				this.colCount = this.matrix.GetSize(0);
			}
			else if (mType == MatType.Sel)
			{
				// The Sel branch follows the three-argument constructor: lists are neither sorted
				// nor dropped when they cover every index, so a list dropped at construction comes
				// back here.
				this.rowCount = this.matrix.GetSize(0);
				this.colCount = this.matrix.GetSize(1);

				if (rowSel != null && rowSel.Trim().Length > 0)
				{
					rowSelList = RangeParserControl.GetList(rowSel);
					this.rowCount = rowSelList.Count;
				}

				if (colSel != null && colSel.Trim().Length > 0)
				{
					colSelList = RangeParserControl.GetList(colSel);
					this.colCount = colSelList.Count;
				}

				// Once the mode falls to Full, later calls leave the counts and lists unchanged.
				if (rowSelList == null && colSelList == null)
				{
					mType = MatType.Full;
				}
			}
			else if (mType == MatType.SelTrans)
			{
				// SelTrans starts from swapped counts and, as in the transpose constructor, sorts
				// each list and drops it when its length matches.
				this.rowCount = matrix.GetSize(1);
				this.colCount = matrix.GetSize(0);
				if (rowSel != null && rowSel.Trim().Length > 0)
				{
					// selecting presentation space colms = variable space rows
					colSelList = RangeParserControl.GetList(rowSel);
					colSelList.Sort();
					if (colCount != colSelList.Count)
					{
						colCount = colSelList.Count;
					}
					else
					{
						colSelList = null;
					}
				}

				if (colSel != null && colSel.Trim().Length > 0)
				{
					// selecting presentation space rows = variable space colms
					rowSelList = RangeParserControl.GetList(colSel);
					rowSelList.Sort();
					if (rowCount != rowSelList.Count)
					{
						rowCount = rowSelList.Count;
					}
					else
					{
						rowSelList = null;
					}
				}
			}
		}

		#region Implementation of IMatrix

		/// <summary>
		/// Returns null; the view offers no pretreatment.
		/// </summary>
		public IResult ApplyPretreatment(Dictionary<string, string> parameters, IApplication mainAppRef)
		{
			return null;
		}
		/// <summary>
		/// Trans over a 2-D source and Full over a 3-D source build a new matrix; Sel and SelTrans
		/// return null; every other case, including Trans over a source that is not 2-D, returns
		/// the source's own Clone.
		/// </summary>
		public IMatrix Clone()
		{
			if (mType == MatType.Trans)
			{
				if (this.matrix != null)
				{
					if (this.matrix.GetDimensionCount() == 2)
					{
						// The source clone is reshaped to swapped sizes and then every element is
						// overwritten; for example, a 2x3 source gives a 3x2 result, and source
						// (0,2) lands at (2,0).
						IMatrix mat = this.matrix.Clone();
						mat.Reshape(matrix.GetSize(1), matrix.GetSize(0));

						long cols = mat.GetSize(1);
						// Every result column is typed String, matching what GetColumnDataType
						// reports for Trans views.
						for (int i = 0; i < cols; i++)
						{
							mat.SetColumnDataType(i, ELROTIA.Interfaces.DataType.String);
						}

						// A source type of None becomes String, and any other type is kept.
						if (matrix.GetDataType() == ELROTIA.Interfaces.DataType.None)
						{
							mat.SetDataType(ELROTIA.Interfaces.DataType.String);
						}
						else
						{
							mat.SetDataType(matrix.GetDataType());
						}

						for (int i = 0; i < this.matrix.GetSize(0); i++)
						{
							for (int j = 0; j < this.matrix.GetSize(1); j++)
							{
								mat.SetElement(matrix.GetElement(i, j), j, i);
							}
						}
						// Row headers go to columns and column headers to rows, so headers follow
						// the swapped data.
						ELROTIA.Interfaces.Matrix.CopyRowtoColHeaders(matrix, mat);
						ELROTIA.Interfaces.Matrix.CopyColtoRowHeaders(matrix, mat);
						mat.SetName(matrix.GetName() + "_Transpose", matrix.GetInternalName() + "_Transpose");
						mat.SetMetadata("source", matrix.GetInternalName());
						//reset the range
						mat.ClearColumnRange();
						mat.ClearRowRange();
						return mat;
					}
				}
			}
			else if (mType == MatType.Sel)
			{
				return null;
			}
			else if (mType == MatType.SelTrans)
			{
				return null;
			}
			else if (mType == MatType.Full)
			{
				if (is3DMatrix)
				{
					if (this.matrix != null)
					{
						if (this.matrix.GetDimensionCount() == 3)
						{
							// This copies only the chosen layer, as shown, into a 2-D result.
							IMatrix mat = new ELROTIA.Interfaces.Matrix(matrix.GetName(), matrix.GetDataType(), matrix.GetSize(0), matrix.GetSize(1));

							long cols = mat.GetSize(1);
							for (int i = 0; i < cols; i++)
							{
								mat.SetColumnDataType(i, ELROTIA.Interfaces.DataType.String);
							}

							if (matrix.GetDataType() == ELROTIA.Interfaces.DataType.None)
							{
								mat.SetDataType(ELROTIA.Interfaces.DataType.String);
							}
							else
							{
								mat.SetDataType(matrix.GetDataType());
							}

							for (int i = 0; i < this.matrix.GetSize(0); i++)
							{
								for (int j = 0; j < this.matrix.GetSize(1); j++)
								{
									mat.SetElement(matrix.GetElement(i, j, layerIndex), i, j);
								}
							}
							ELROTIA.Interfaces.Matrix.CopyRowHeaders(matrix, mat);
							ELROTIA.Interfaces.Matrix.CopyColumnHeaders(matrix, mat);
							// The display name gets the layer index as its suffix; for example,
							// layer 2 of "M" becomes "M_2".
							mat.SetName(matrix.GetName() + "_" + layerIndex, matrix.GetInternalName() + "_Transpose");
							mat.SetMetadata("source", matrix.GetInternalName());
							//reset the range
							mat.ClearColumnRange();
							mat.ClearRowRange();
							return mat;
						}
					}
				}
			}
			return matrix.Clone();
		}
		/// <summary>
		/// Returns null whatever the flag.
		/// </summary>
		public IMatrix Clone(bool addmetadata)
		{
			return null;
		}
		/// <summary>
		/// Indexes go to the source unmapped, so they must be source indexes in every mode.
		/// </summary>
		public IMatrix CopySubsetMatrix(IMatrix subsetMatrix, List<int> rowIndices, List<int> colIndices)
		{
			return matrix.CopySubsetMatrix(subsetMatrix, rowIndices, colIndices);
		}
		public void UpdateMatrix(IMatrix mat)
		{
			matrix.UpdateMatrix(mat);
		}
		/// <summary>
		/// Trans always reports String; Sel maps an in-range index through colSelList and otherwise
		/// asks the source with the index as given; SelTrans, and any exception, give Double.
		/// </summary>
		public ELROTIA.Interfaces.DataType GetColumnDataType(int columnIndex)
		{
			try
			{
				if (mType == MatType.Full)
				{
					return matrix.GetColumnDataType(columnIndex);
				}
				else if (mType == MatType.Trans)
				{
					return ELROTIA.Interfaces.DataType.String;
				}
				else if (mType == MatType.Sel)
				{
					if (colSelList != null && columnIndex >= 0 && columnIndex < colSelList.Count)
					{
						return matrix.GetColumnDataType(colSelList[columnIndex]);
					}
					return matrix.GetColumnDataType(columnIndex);
				}
			}
			catch 
			{
				return ELROTIA.Interfaces.DataType.Double;
			}
			return ELROTIA.Interfaces.DataType.Double;
		}
		/// <summary>
		/// Forwarded in every mode, so columnIndex is a source column index and the change shows in
		/// every view of that source.
		/// </summary>
		public void SetColumnDataType(int columnIndex, ELROTIA.Interfaces.DataType type)
		{
			matrix.SetColumnDataType(columnIndex, type);
		}
		public ELROTIA.Interfaces.DataType GetDataType()
		{
			return matrix.GetDataType();
		}
		public void SetDataType(ELROTIA.Interfaces.DataType type)
		{
			matrix.SetDataType(type);
		}
		/// <summary>
		/// Outside Full, only the view's copy changes and the source keeps its name; the overloads
		/// below follow the same rule.
		/// </summary>
		public void SetName(string name)
		{
			if (mType == MatType.Full)
			{
				this.matrix.SetName(name);
			}
			else
			{
				this.name = name;
			}
		}

		public void SetName(string name, string internalName)
		{
			if (mType == MatType.Full)
			{
				this.matrix.SetName(name, internalName);
			}
			else
			{
				this.name = name;
				this.internalName = internalName;
			}
		}
		public void SetInternalName(string name)
		{
			if (mType == MatType.Full)
			{
				this.matrix.SetInternalName(name);
			}
			else
			{
				this.internalName = name;
			}
		}
		public string GetName()
		{
			if (mType == MatType.Full)
			{
				return this.matrix.GetName();
			}
			else
			{
				return this.name;
			}
		}
		public string GetInternalName()
		{
			if (mType == MatType.Full)
			{
				return this.matrix.GetInternalName();
			}
			else
			{
				return this.internalName;
			}
		}
		/// <summary>
		/// dim must be 0, 1 or 2 to index the three slots; a null value leaves the slot as it was,
		/// and a second call replaces the slot's contents.
		/// </summary>
		public void SetCustomHeaders(int dim, object[] value)
		{
			if (value != null)
			{
				customHeaders[dim] = new System.Collections.ArrayList();
				foreach(object v in value)
				{
					customHeaders[dim].Add(v);
				}
			}
		}

		/// <summary>
		/// In transposed modes, each dim counts the source's other dim plus the number of custom
		/// values stored for that other dim; for example, two source column header rows and five
		/// values in slot 1 give 7 row headers.
		/// </summary>
		public int GetHeaderCount(int dim)
		{
			if (mType == MatType.Trans || mType == MatType.SelTrans)
			{
				if (dim == 0)
				{
					if (customHeaders[1] != null)
					{
						return (customHeaders[1].Count + matrix.GetHeaderCount(1));
					}
					else
					{
						return matrix.GetHeaderCount(1);
					}
				}
				else if (dim == 1)
				{
					if (customHeaders[0] != null)
					{
						return (customHeaders[0].Count + matrix.GetHeaderCount(0));
					}
					else
					{
						return matrix.GetHeaderCount(0);
					}
				}
			}
			// In other modes a filled slot adds one header row to the source count.
			if (customHeaders[dim] != null)
			{
				return matrix.GetHeaderCount(dim) + 1;
			}
			return matrix.GetHeaderCount(dim);
		}
		/// <summary>
		/// Header writes reach the source only in Full and are dropped silently in every other
		/// mode.
		/// </summary>
		public void SetHeaderCount(int dim, int numHeaders)
		{
			if (mType == MatType.Full)
			{
				matrix.SetHeaderCount(dim, numHeaders);
			}
		}

		public void SetHeaderType(int dim, int headerIndex, ELROTIA.Interfaces.DataType headerType)
		{
			if (mType == MatType.Full)
			{
				matrix.SetHeaderType(dim, headerIndex, headerType);
			}
		}
		/// <summary>
		/// Transposed modes swap the dim; headerIndex goes through unchanged in every mode.
		/// </summary>
		public ELROTIA.Interfaces.DataType GetHeaderType(int dim, int headerIndex)
		{
			if (mType == MatType.Trans || mType == MatType.SelTrans)
			{
				if (dim == 0)
				{
					// row of transpose is column of original
					return matrix.GetHeaderType(1, headerIndex); 
				}
				else if (dim == 1)
				{
					// column of transpose is row of original
					return matrix.GetHeaderType(0, headerIndex);										
				}
			}
			else if (mType == MatType.Sel)
			{
				return matrix.GetHeaderType(dim, headerIndex);					
			}
			return matrix.GetHeaderType(dim, headerIndex);
		}

		public void SetHeaders(int dim, int headerIndex, object[] value)
		{
			if (mType == MatType.Full)
			{
				matrix.SetHeaders(dim, headerIndex, value);
			}
		}
		/// <summary>
		/// Trans swaps dims but applies no selection, because Trans views have no lists.
		/// </summary>
		public virtual object[] GetHeaders(int dim, int headerindex)
		{
			if (mType == MatType.Trans)
			{
				if (dim == 0)
				{
					return matrix.GetHeaders(1, headerindex);
				}
				else if (dim == 1)
				{
					return matrix.GetHeaders(0, headerindex);
				}
			}
			else if (mType == MatType.Sel || mType == MatType.Full)
			{
				// Full shares this branch because the lists are null in Full unless set through
				// the public fields, so it usually reaches the plain call below.
				if (dim == 0)
				{
					if (rowSelList != null && rowSelList.Count > 0)
					{
						object[] hdrs = new object[rowSelList.Count];
						int index = 0;
						foreach (int row in rowSelList)
						{
							hdrs[index] = matrix.GetHeader(0, headerindex,row);
							index++;
						}
						return hdrs;
					}
				}
				else if (dim == 1)
				{
					// A custom column header takes index 0 and shifts source header indexes down
					// by one; for example, headerindex 2 reads source header row 1.
					if (customHeaders[1] != null)
					{
						if(headerindex == 0)
						{
							return (object[])customHeaders[1].ToArray(typeof(object));
						}
						else
						{
							headerindex--;
						}
					}
					if (colSelList != null && colSelList.Count > 0)
					{
						object[] hdrs = new object[colSelList.Count];
						int index = 0;
						foreach (int col in colSelList)
						{
							hdrs[index] = matrix.GetHeader(1, headerindex,col);
							index++;
						}
						return hdrs;
					}
				}
				return matrix.GetHeaders(dim, headerindex);
			}
			else if(mType == MatType.SelTrans)
			{
				// View row headers come from source column headers picked through rowSelList, and
				// view column headers from source row headers picked through colSelList.
				if (dim == 0)
				{
					if (rowSelList != null && rowSelList.Count > 0)
					{
						object[] hdrs = new object[rowSelList.Count];
						int index = 0;
						foreach (int row in rowSelList)
						{
							hdrs[index] = matrix.GetHeader(1, headerindex, row);
							index++;
						}
						return hdrs;
					}
					else
					{
						return matrix.GetHeaders(1, headerindex);
					}
				}
				else if (dim == 1)
				{
					if (colSelList != null && colSelList.Count > 0)
					{
						object[] hdrs = new object[colSelList.Count];
						int index = 0;
						foreach (int col in colSelList)
						{
							hdrs[index] = matrix.GetHeader(0, headerindex, col);
							index++;
						}
						return hdrs;
					}
					else
					{
						return matrix.GetHeaders(0, headerindex);
					}
				}
				return matrix.GetHeaders(dim, headerindex);
			}
			return matrix.GetHeaders(dim, headerindex);
		}

		/// <summary>
		/// Written to the source only in Full; other modes ignore the call.
		/// </summary>
		public void SetHeader(int dim, int headerIndex, int elementIndex, object value)
		{
			if (mType == MatType.Full)
			{
				matrix.SetHeader(dim, headerIndex, elementIndex, value);
			}
		}
		/// <summary>
		/// Single-element form of GetHeaders with the same mapping; an elementIndex past a list's
		/// end makes the List indexer throw, and nothing here catches it.
		/// </summary>
		public virtual object GetHeader(int dim, int headerIndex, int elementIndex)
		{
			if (mType == MatType.Trans)
			{
				if (dim == 0)
				{
					return matrix.GetHeader(1, headerIndex, elementIndex);
				}
				else if (dim == 1)
				{
					return matrix.GetHeader(0, headerIndex, elementIndex);
				}
			}
			else if (mType == MatType.Sel)
			{
				if (dim == 0)
				{
					if (rowSelList != null && rowSelList.Count > 0)
					{
						return matrix.GetHeader(0, headerIndex, rowSelList[elementIndex]);
					}
				}
				else if (dim == 1)
				{
					if (customHeaders[1] != null)
					{
						if (headerIndex == 0)
						{
							// The custom value is read by view position with no colSelList
							// mapping.
							return customHeaders[1][elementIndex];
						}
						else
						{
							headerIndex--;
						}
					}
					if (colSelList != null && colSelList.Count > 0)
					{
						return matrix.GetHeader(1, headerIndex, this.colSelList[elementIndex]);
					}
				}
				return matrix.GetHeader(dim, headerIndex, elementIndex);
			}
			else if(mType == MatType.SelTrans)
			{
				if (dim == 0)
				{
					if (rowSelList != null && rowSelList.Count > 0)
					{
						return matrix.GetHeader(1, headerIndex, rowSelList[elementIndex]);
					}
					else
					{
						return matrix.GetHeader(1, headerIndex, elementIndex);
					}
				}
				else if (dim == 1)
				{
					if (colSelList != null && colSelList.Count > 0)
					{
						return matrix.GetHeader(0, headerIndex, colSelList[elementIndex]);
					}
					else
					{
						return matrix.GetHeader(0, headerIndex, elementIndex);
					}
				}
				return matrix.GetHeader(dim, headerIndex, elementIndex);
			}
			return matrix.GetHeader(dim, headerIndex, elementIndex);
		}

		/// <summary>
		/// Dims 0 and 1 report view sizes; any other dim reports the source size.
		/// </summary>
		public long GetSize(int dim)
		{
			if (dim == 0)
			{
				return rowCount;
			}
			else if (dim == 1)
			{
				return colCount;
			}
			else
			{
				return matrix.GetSize(dim);
			}
		}

		/// <summary>
		/// The flag is ignored.
		/// </summary>
		public long GetSize(int dim, bool afterkeepingout)
		{
			return GetSize(dim);
		}
		/// <summary>
		/// View cells, for example 3 selected rows by 4 columns gives 12, even when the source is
		/// larger or 3-D.
		/// </summary>
		public long GetElementCount()
		{
			return rowCount * colCount;
		}
		/// <summary>
		/// Always 2, including for a single layer of a 3-D source.
		/// </summary>
		public int GetDimensionCount()
		{
			return 2;
		}
		/// <summary>
		/// Only Full reshapes the source and then re-reads the cached counts from it; every other
		/// mode returns false without a change.
		/// </summary>
		public bool Reshape(params long[] indices)
		{
			if (mType == MatType.Full)
			{
				bool reshaped = matrix.Reshape(indices);
				this.rowCount = this.matrix.GetSize(0);
				this.colCount = this.matrix.GetSize(1);
				return reshaped;
			}
			return false;
		}
		public void SetSelection(System.Collections.Generic.List<int>[] selection)
		{
			if (mType == MatType.Full)
			{
				this.matrix.SetSelection(selection);
			}
		}
		public List<int>[] GetSelection()
		{
			if (mType == MatType.Full)
			{
				return this.matrix.GetSelection();
			}
			return null;
		}
		/// <summary>
		/// Writes reach the source only in Full and are dropped in other modes; a 3-D layer view
		/// writes the first two indexes into the fixed layer.
		/// </summary>
		public void SetElement(object value, params long[] indexes)
		{
			if (mType == MatType.Full)
			{
				if (is3DMatrix)
				{
					matrix.SetElement(value, indexes[0], indexes[1], layerIndex);
				}
				else
				{
					matrix.SetElement(value, indexes);
				}
			}
		}
		public object this[long row, long column] { get { return GetElement(row, column); } }

		/// <summary>
		/// View indexes are mapped through the lists and, for SelTrans, swapped; any failure is
		/// logged and yields null instead of an exception.
		/// </summary>
		public object GetElement(params long[] indexes)
		{
			try
			{
				if (mType == MatType.Trans)
				{
					return matrix.GetElement(indexes[1], indexes[0]);
				}
				else if (mType == MatType.Sel)
				{
					long row = indexes[0];
					long col = indexes[1];
					// For example, rowSelList [2,5] and colSelList null turn view (1,3) into
					// source (5,3).
					if (rowSelList != null && rowSelList.Count > 0)
					{
						row = rowSelList[(int)row];
					}
					if (colSelList != null && colSelList.Count > 0)
					{
						col = colSelList[(int)col];
					}
					if (is3DMatrix)
					{
						return matrix.GetElement(row, col, layerIndex);
					}
					else
					{
						return matrix.GetElement(row, col);
					}
				}
				else if(mType == MatType.SelTrans)
				{
					// Both lists are applied before the swap; with rowSelList [1,4] and colSelList
					// [0,2], view (1,0) becomes row 4 and col 0, read as source (0,4).
					long row = indexes[0];
					long col = indexes[1];
					if (rowSelList != null && rowSelList.Count > 0)
					{
						row = rowSelList[(int)row];
					}
					if (colSelList != null && colSelList.Count > 0)
					{
						col = colSelList[(int)col];
					}
					return matrix.GetElement(col, row);
				}
				else if (is3DMatrix)
				{
					return matrix.GetElement(indexes[0], indexes[1], layerIndex);
				}
				else
				{
					return matrix.GetElement(indexes);
				}
			}
			catch(Exception ex)
			{
				Logger.Log(ex.StackTrace, LogLevel.error);
				return null;
			}
		}

		/// <summary>
		/// Raw buffers are exposed only in Full; other modes ignore a set and return IntPtr.Zero on
		/// a get.
		/// </summary>
		public void SetRawDataArray(IntPtr values)
		{
			if (mType == MatType.Full)
			{
				matrix.SetRawDataArray(values);
			}
		}

		public IntPtr GetRawDataArray()
		{
			if (mType == MatType.Full)
			{
				return matrix.GetRawDataArray();
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Only Trans swaps the pair, so selection must have at least two entries there; in other
		/// modes it goes to the source as given, with no list mapping.
		/// </summary>
		public MatrixRange CreateRange(string name, List<int>[] selection)
		{
			if (mType == MatType.Trans)
			{
				List<int>[] sel = new List<int>[2];
				sel[0] = selection[1];
				sel[1] = selection[0];
				return matrix.CreateRange(name, sel);
			}
			return matrix.CreateRange(name, selection);
		}

		public MatrixRange CreateRange(string name, string[] selection)
		{
			if (mType == MatType.Trans)
			{
				string[] sel = new string[2];
				sel[0] = selection[1];
				sel[1] = selection[0];
				return matrix.CreateRange(name, sel);
			}
			return matrix.CreateRange(name, selection);
		}

		/// <summary>
		/// In Trans a view row range is a source column range, and the column overload below does
		/// the reverse.
		/// </summary>
		public MatrixRangeAbstract CreateRowRange(string name, string selection)
		{
			if (mType == MatType.Trans)
			{
				return matrix.CreateColumnRange(name, selection);
			}
			return matrix.CreateRowRange(name, selection);
		}

		public MatrixRangeAbstract CreateColumnRange(string name, string selection)
		{
			if (mType == MatType.Trans)
			{
				return matrix.CreateRowRange(name, selection);
			}
			return matrix.CreateColumnRange(name, selection);
		}

		/// <summary>
		/// Range reads, removal and counts go straight to the source, so ranges are in source
		/// orientation and are shared with it.
		/// </summary>
		public MatrixRange GetRange(int index)
		{
			return matrix.GetRange(index);
		}
		public MatrixRange GetRange(string name)
		{
			return matrix.GetRange(name);
		}
		public MatrixRange GetRange(int matrixRowRangeIndex, int matrixColumnRangeIndex)
		{
			return matrix.GetRange(matrixRowRangeIndex, matrixColumnRangeIndex);
		}
		public MatrixRange GetRange(MatrixRowRange rowRange, MatrixColumnRange colRange)
		{
			return matrix.GetRange(rowRange, colRange);
		}

		public List<MatrixRange> GetRanges()
		{
			return matrix.GetRanges();
		}

		public void RemoveRange(int index)
		{
			matrix.RemoveRange(index);
		}
		public void RemoveRange(string name)
		{
			matrix.RemoveRange(name);
		}
		public void RemoveRange(MatrixRangeAbstract name)
		{
			matrix.RemoveRange(name);
		}
		public int GetRangeCount()
		{
			return matrix.GetRangeCount();
		}
		public void AddRange(MatrixRangeAbstract range)
		{
			matrix.AddRange(range);
		}
		public List<MatrixRowRange> GetRowRanges()
		{
			return matrix.GetRowRanges();
		}
		public List<MatrixColumnRange> GetColumnRanges()
		{
			return matrix.GetColumnRanges();
		}
		/// <summary>
		/// Reads through this view's GetElement, so indexes are view indexes; the value's string
		/// form is parsed as a float, and null or unparsable values give false.
		/// </summary>
		public bool IsNAN(params long[] indexes)
		{
			ELROTIA.Interfaces.DataType type = ELROTIA.Interfaces.DataType.Double;
			object value = GetElement(indexes);
			if (type == ELROTIA.Interfaces.DataType.Double)
			{
				float val;
				if (value != null && float.TryParse(value.ToString(), out val))
				{
					if (float.IsNaN(val))
					{
						return true;
					}
				}
			}
			else
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike IsNAN, the indexes go to the source unmapped.
		/// </summary>
		public bool IsINF(params long[] indexes)
		{
			return matrix.IsINF(indexes);
		}
		public void SetEditable(bool editable)
		{
			matrix.SetEditable(editable);
		}
		public void SetLayerName(string name)
		{
			matrix.SetLayerName(name);
		}
		public string GetLayerName()
		{
			return matrix.GetLayerName();
		}
		public bool IsEditable()
		{
			return matrix.IsEditable();
		}

		/// <summary>
		/// Metadata writes reach the source only in Full, while reads below always come from the
		/// source.
		/// </summary>
		public void SetMetadata(string key, string value)
		{
			if (mType == MatType.Full)
			{
				matrix.SetMetadata(key, value);	
			}
		}
		public string GetMetadata(string key)
		{
			return matrix.GetMetadata(key);			
		}

		public Dictionary<string, string> GetAllMetadata()
		{
			return matrix.GetAllMetadata();
		}
		public bool RemoveMetadata(string key)
		{
			return matrix.RemoveMetadata(key);
		}

		public string GetLogString()
		{
			return matrix.GetLogString();
		}
		/// <summary>
		/// Log text is written only in Full but is always read from the source.
		/// </summary>
		public void SetLogString(string log)
		{
			if (mType == MatType.Full)
			{
				matrix.SetLogString(log);	
			}
		}
		/// <summary>
		/// Saves the whole source, not the view's selection or orientation.
		/// </summary>
		public bool SaveCSV(string filename)
		{
			return matrix.SaveCSV(filename);
		}
		/// <summary>
		/// Throws on every call, as do the other members below that throw the same exception.
		/// </summary>
		public ELROTIA.Interfaces.ErrorType SaveModifiedName(string path, ref long index, out string xmlString)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public ELROTIA.Interfaces.ErrorType Write(string path, ref long index, System.Xml.XmlTextWriter xWriter, bool writeDeclearation, ELROTIA.Interfaces.HeaderCopyType[] hrDataType)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public void ClearRowRange()
		{
			matrix.ClearRowRange();
		}
		public void ClearColumnRange()
		{
			matrix.ClearColumnRange();
		}

		/// <summary>
		/// These checks return fixed answers without reading any element.
		/// </summary>
		public bool IsAllMissing(int dim, int index)
		{
			return false;
		}
		public bool IsAllMissing()
		{
			return false;
		}
		public bool IsConstant(int dim, int index)
		{
			return false;
		}
		public void AddKeepOut(string keepout, int type, bool isAppend)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public void RemoveKeepOut(string keepout, int type)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public string GetKeepOut(int type)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public List<string> GetAppliedPretreatments(IApplication appRef, bool getExtraInfo)
		{
			return null;
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public void SetAutomaticKeepOut(int dimension, KeepOutType keepouttype)
		{
		}

		public bool HasMissing(int dimension, int index)
		{
			return false;
		}

		/// <summary>
		/// Sel and SelTrans map index through colSelList and pass the result to the source; Trans
		/// and Full pass index unchanged, and any exception is logged and gives 0.
		/// </summary>
		public int GetCategory(int index, ref List<Category> categoryList, ref int[] columnData)
		{
			try
			{
				if (mType == MatType.Trans)
				{
					return matrix.GetCategory(index, ref categoryList, ref columnData);
				}
				else if (mType == MatType.Sel)
				{
					long i = (long)index;
					if (colSelList != null && colSelList.Count > 0)
					{
						i = colSelList[(int)i];
					}
					return matrix.GetCategory((int)i, ref categoryList, ref columnData);
				}
				else if (mType == MatType.SelTrans)
				{
					long i = (long)index;
					if (colSelList != null && colSelList.Count > 0)
					{
						i = colSelList[(int)i];
					}
					return matrix.GetCategory((int)i, ref categoryList, ref columnData);
				}
				else if (is3DMatrix)
				{
					return matrix.GetCategory(index, ref categoryList, ref columnData);
				}
				else
				{
					return matrix.GetCategory(index, ref categoryList, ref columnData);
				}
			}
			catch(Exception ex)
			{
				Logger.Log(ex.StackTrace, LogLevel.error);
				return 0;
			}
		}

		public int SetCategory(int index, List<Category> categoryList, int[] columnData)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool IsValidColumnRange(string colrange)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool IsValidRowRange(string rowRange)
		{
			throw new Exception("The method or operation is not implemented.");
		}


		/// <summary>
		/// Always reads false, and the setter ignores its value.
		/// </summary>
		public bool FileNode
		{
			get
			{
				return false;
			}
			set
			{
				// nothing to do
			}
		}
		public void SetFileInfo(object obj)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void ConvertToCategory(int columnIndex)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void SetDesignXML(string designxml)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string GetDesignXML()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		public IMatrix GetMatrixWithoutKeepouts()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IMatrix GetParentMatrix()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void SetParentMatrix(IMatrix pMat)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion
	}
}
