/*
 * Shows a two-dimensional matrix as a read-only C1FlexGrid and serves as both a matrix viewer and
 * a plugin. SetMatrix, which SetMatrixRange and the metadata overload also reach, rebuilds the
 * grid. It binds an ArrayDataView, adds one fixed row per column header and one fixed column per
 * row header, plus a numbering row and column, then fills in the labels. The selection is kept in
 * RowList and ColumnList as grid indices, so each index includes the fixed offset. OnMouseDown,
 * OnAfterSelChange and SetSelection change those lists, while IsCellHighlighted, GetSelection and
 * Copy read them. The flag field stops selection handling while a rebuild is under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
#region Grid Mode Enum
    /// <summary>
    /// Only three distinct values exist, and every other member is an alias equal to Editor or
    /// Preview, so those names compare equal to them.
    /// </summary>
    public enum GridMode
   {
      Editor = 0,
      Preview = 1,
      Viewer = 2,
      // Other names the editor's parts use for the same modes
      Editable = Editor, Spreadsheet = Editor, View = Editor, All = Editor, Original = Editor,
      Normal = Editor, children = Editor, EditorImport = Editor, PreviewMode = Preview
   };
#endregion

   #region SelectionType enum
   /// <summary>
   /// All : entire data matrix
   /// column : matrix column with header
   /// ColumnHeader : single column header
   /// ColumnHeaderCell : single cell from column header
   /// row : matrix row with header
   /// RowHeader : row header
   /// RowHeaderCell : single cell from row header
   /// Cell: single data element
   /// </summary>
   public enum SelectionType
   {
      All = 0,
      Column,
      ColumnHeader,
      ColumnHeaderCell,
      Row,
      RowHeader,
      RowHeaderCell,
      Cell,
      None
   }
   #endregion

   #region Base Grid component
   public class GridViewer : C1.Win.C1FlexGrid.C1FlexGrid, IMatrixViewer, IPlugin
   {
      /// <summary>
      /// Set by Initialize, and OnPaint uses it to write the matrix size to the status bar, so
      /// Initialize must run before a loaded matrix is painted.
      /// </summary>
      IApplication app = null;

      private string matrixLogName = string.Empty;

      private DataType matrixDataType;
      /// <summary>
      /// Holds one entry per matrix column, indexed by grid column minus Cols.Fixed, and is filled
      /// only for Mixed matrices; DrawCell reads it to tint Category columns.
      /// </summary>
      private DataType[] matrixColumnDataType;

      //additional stuff, required for master list
      private ELROTIA.Interfaces.SelectionType selectionType = ELROTIA.Interfaces.SelectionType.Row;
      /// <summary>
      /// Null until SetMatrix accepts a matrix; OnPaint and GetMergedRange do nothing extra while
      /// it is null.
      /// </summary>
      private IMatrix matrix = null;
      /// <summary>
      /// Null until one of the dictionary setters assigns it; the key-based metadata methods then
      /// read and write this same dictionary.
      /// </summary>
      private Dictionary<string, string> metadata = null;
      private CellStyle colHighlight;

      /// <summary>
      /// The last range passed to SetMatrixRange; a direct SetMatrix call leaves it unchanged.
      /// </summary>
      private MatrixRange matrixRange;

      /// <summary>
      /// Grid row indices of the selected rows, fixed rows included; a data cell counts as
      /// highlighted only when its row is in this list and its column is in ColumnList.
      /// </summary>
      private List<int> RowList;
      private List<int> ColumnList;
      /// <summary>
      /// Passed in as the second list of SetSelection and returned unchanged as the second list of
      /// GetSelection; it stays null until SetSelection receives a non-null array.
      /// </summary>
      private List<int> backupList;

      /// <summary>
      /// Cleared by SetMatrix while it rebuilds rows and columns, so the selection-change events
      /// raised meanwhile do not rewrite RowList and ColumnList or fire PointsSelected.
      /// </summary>
      bool flag = true;

      #region Undo/Redo related

      /// <summary>
      /// CellRange objects whose styles ClearSelection resets before emptying the list.
      /// </summary>
      private ArrayList highlightList = new ArrayList();

      /// <summary>
      /// Grid column indices whose styles ClearSelection resets.
      /// </summary>
      private ArrayList colList = new ArrayList();

      #endregion

      #region Constructor
      /// <summary>
      /// creates the Grid instance and init the object for holding the mode and
      /// column info data.
      /// </summary>
      public GridViewer()
      {
         // Row-range selection matches the Row default of selectionType.
         this.SelectionMode = SelectionModeEnum.RowRange;
         FocusRect = FocusRectEnum.None;

         AllowDelete = false;
         AllowEditing = false;
         AllowFreezing = AllowFreezingEnum.None;
         AllowSorting = AllowSortingEnum.None;
         AllowDragging = AllowDraggingEnum.None;
         AllowResizing = AllowResizingEnum.Columns;
         AllowAddNew = false;
         AutoClipboard = true;
         AutoResize = false;

         this.BorderStyle = BaseControls.BorderStyleEnum.FixedSingle;

         this.Styles.Fixed.TextAlign = TextAlignEnum.CenterCenter;

		 // Registers a named style with the system Info background colour.
		 colHighlight = Styles.Add("ColHighlight");
		 colHighlight.BackColor = SystemColors.Info;

         RowList = new List<int>();
         ColumnList = new List<int>();

      }
      #endregion

      #region IMatrixViewer methods and properties

      public void UpdateMatrix()
      {
      }

      public Image GetImage(ImageFormat frmt)
      {
         return null;
      }

      public ELROTIA.Interfaces.SelectionType GetSelectionType()
      {
         return selectionType;
      }

      /// <summary>
      /// Any selection type other than Column or Row is stored, but the grid's SelectionMode is
      /// left as it was.
      /// </summary>
      public void SetSelectionType(ELROTIA.Interfaces.SelectionType selType)
      {
         if (selType == ELROTIA.Interfaces.SelectionType.Column)
         {
            this.SelectionMode = SelectionModeEnum.ColumnRange;
         }
         else if (selType == ELROTIA.Interfaces.SelectionType.Row)
         {
            this.SelectionMode = SelectionModeEnum.RowRange;
         }

         selectionType = selType;
      }

      /// <summary>
      /// An existing key is removed and then added again, so its value is replaced; null or empty
      /// keys are ignored.
      /// </summary>
      public void SetMetadata(string key, string value)
      {
         if (key != null && key != String.Empty)
         {
            if (metadata.ContainsKey(key))
            {
               metadata.Remove(key);
            }

            metadata.Add(key, value);
         }
      }

      /// <summary>
      /// Returns null for a null or empty key and for a key that is not present.
      /// </summary>
      public string GetMetadata(string key)
      {
         if (key != null && key != String.Empty && metadata.ContainsKey(key))
         {
            return metadata[key];
         }

         return null;
      }

      public string GetXML()
      {
         return String.Empty;
      }

      #endregion

      #region IMatrixViewer Event implementations
      public event PointsSelectedHandler PointsSelected;

      public void Refresh()
      {
         this.Invalidate();
      }

      /// <summary>
      /// Accepts only matrices with exactly two dimensions and returns false for null or any other
      /// dimension count; otherwise it rebuilds the whole grid and returns true.
      /// </summary>
      public bool SetMatrix(IMatrix matrix)
      {
         flag = false;

         if (matrix == null || matrix.GetDimensionCount() != 2)
         {
            return false;
         }

         ELROTIA.Interfaces.ColorMap cm = new ELROTIA.Interfaces.ColorMap();

         this.matrix = matrix;
         // Unbinding and zeroing the counts drops the previous matrix's layout and styles before
         // the new source is bound.
         this.DataSource = null;

         this.Rows.Count = 0;
         this.Cols.Count = 0;
		 this.Name = matrix.GetName();

         matrixLogName = matrix.GetLogString();
         matrixDataType = matrix.GetDataType();
         long numRows = matrix.GetSize(0);
         long numCols = matrix.GetSize(1);

         this.AutoResize = false;
         // Painting stays suspended until the grid is complete and Redraw is set back to true at
         // the end.
         this.Redraw = false;

         int numRowHeader = matrix.GetHeaderCount(0);
         int numColHeader = matrix.GetHeaderCount(1);

         this.DataSource = new ArrayDataView(matrix);

         // Each column header takes one fixed row, and one more fixed row holds the column
         // numbers; for example, two column headers put headers in rows 0 and 1, numbers in row 2
         // and data from row 3.
         Rows.Fixed = numColHeader + 1;
         Cols.Fixed = numRowHeader + 1;

         matrixColumnDataType = new DataType[matrix.GetSize(1)];
         
         // Mixed matrices get a type per column: numeric columns become float with a scientific
         // format, and all others become string with no format.
         if (matrixDataType == DataType.Mixed)
         {
            for (int i = 0; i < numCols; i++)
            {
               matrixColumnDataType[i] = matrix.GetColumnDataType(i);

               if (matrix.GetColumnDataType(i) == DataType.Numeric)
               {
                  // A data column i sits at grid column i + Cols.Fixed.
                  this.Cols[i + Cols.Fixed].DataType = typeof(float);
                  this.Cols[i + Cols.Fixed].Format= "#.###e+00";
               }
               else
               {
                  this.Cols[i + Cols.Fixed].DataType = typeof(string);
                  this.Cols[i + Cols.Fixed].Format = null;
               }
            }
         }
         else if (matrixDataType == DataType.Numeric)
         {
            for (int i = 0; i < numCols; i++)
            {
               Cols[i + Cols.Fixed].DataType = typeof(float);
               Cols[i + Cols.Fixed].Format = "#.###e+00";
            }
         }

         // The last fixed row and column are the numbering row and column, drawn grey and bold.
         Rows[Rows.Fixed - 1].StyleNew.BackColor = SystemColors.ControlLight;
         Cols[Cols.Fixed - 1].StyleNew.BackColor = SystemColors.ControlLight;

         Rows[Rows.Fixed - 1].StyleNew.Font = new Font(Rows[Rows.Fixed - 1].StyleNew.Font, FontStyle.Bold);
         Cols[Cols.Fixed - 1].StyleNew.Font = new Font(Cols[Cols.Fixed - 1].StyleNew.Font, FontStyle.Bold);

         // The numbering column is sized from the text of numRows * 100, so 250 rows are measured
         // as "25000", which is wider than the largest row number.
         SizeF size = CreateGraphics().MeasureString((numRows * 100).ToString(), Rows[Rows.Fixed - 1].StyleNew.Font);
         Cols[Cols.Fixed - 1].Width = (int)size.Width;

         #region Header Stuff
         // Headers of dimension 0 fill fixed column h beside the data rows, and headers of
         // dimension 1 fill fixed row h above the data columns; any exception stops header filling
         // and is swallowed.
         try
         {
            int dim = matrix.GetDimensionCount();
            for (int d = 0; d < dim; d++)
            {
               int numHeaders = matrix.GetHeaderCount(d);
               for (int h = 0; h < numHeaders; h++)
               {
                  object[] headers = matrix.GetHeaders(d, h);

                  if (headers != null)
                  {
                     int num = headers.GetLength(0);
                     for (int n = 0; n < num; n++)
                     {
                        if (d == 0)
                        {
                           // Row header h for data row n goes to grid row n + numColHeader + 1;
                           // with two column headers, data row 0 lands in grid row 3.
                           this[n + numColHeader + 1, h] = headers[n];
                        }
                        if (d == 1)
                        {
                           this[h, n + numRowHeader + 1] = headers[n];
                        }
                     }
                  }
               }
            }
         }
         catch
         { }
         #endregion

         // Rows and columns are numbered from 1 in the numbering column and row.
         for (int r = 0; r < numRows; r++)
         {
            this[r + numColHeader + 1, Cols.Fixed - 1] = (r + 1);
         }

         for (int c = 0; c < numCols; c++)
         {
            this[Rows.Fixed - 1, c + numRowHeader + 1] =  (c + 1);
         }

         // Merging is allowed on all fixed rows and columns, so GetMergedRange can join the
         // top-left corner block into one cell.
         this.AllowMerging = AllowMergingEnum.Free;

         for (int r = 0; r < Rows.Fixed; r++)
         {
            Rows[r].AllowMerging = true;
         }

         for (int c = 0; c < Cols.Fixed; c++)
         {
            Cols[c].AllowMerging = true;
         }

         flag = true;

         this.Redraw = true;

         return true;
      }
      /// <summary>
      /// sets all the metadata.
      /// </summary>
      /// <param name="metaData"></param>
      public void SetMetadata(Dictionary<string, string> metaData)
      {
         metadata = metaData;
      }

      /// <summary>
      /// gets all the metadata.
      /// </summary>
      /// <returns></returns>
      public Dictionary<string, string> GetAllMetadata()
      {
         return metadata;
      }


      /// <summary>
      /// The metadata is replaced before the matrix is checked, so it changes even when SetMatrix
      /// returns false.
      /// </summary>
      public bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
      {
         metadata = metaData;

         return this.SetMatrix(mat);
      }
      #endregion

      public bool ShowViewerDialog(ELROTIA.Interfaces.SelectionType viewerSelType)
      {
         return false;
      }

      public void SetReadonly(bool value)
      {
      }

      /// <summary>
      /// Data columns of type Category get a filled background before the base class draws the cell
      /// content over it; the range check keeps the index inside the array, and any exception, such
      /// as the array being null before a matrix is set, falls back to plain drawing.
      /// </summary>
      protected override int DrawCell(PaintEventArgs e, int row, int col)
      {
         try
         {
            if (col > Cols.Fixed - 1 && col < matrixColumnDataType.Length + Cols.Fixed)
            {
               if (matrixColumnDataType[col - Cols.Fixed] == DataType.Category)
               {
                  System.ComponentModel.TypeConverter tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color));

                  // The colour is parsed through the Color type converter each time a category
                  // cell is drawn.
                  Color catColor = (Color)tc.ConvertFromInvariantString("#FFCC99");

                  e.Graphics.FillRectangle(new SolidBrush(catColor), GetCellRect(row, col));
               }
            }
         }
         catch
         {
            return base.DrawCell(e, row, col);
         }

         return base.DrawCell(e, row, col);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);

         if (matrix != null)
         {
            // Writes the size as rows X columns to status bar slot 1, for example "100 X 5".
            app.SetStatusBarText(string.Format("{0} X {1}", matrix.GetSize(0), matrix.GetSize(1)), 1);
         }

      }

      /// <summary>
      /// Every cell in the top-left block of fixed rows and columns is given the matrix name and
      /// reported as one range spanning that block, so the name appears once across the corner;
      /// other cells are not merged.
      /// </summary>
      public override CellRange GetMergedRange(int row, int col, bool clip)
      {
         if (matrix != null)
         {
            if (col < Cols.Fixed && row < Rows.Fixed)
            {
               this[row, col] = string.Format("{0}", matrix.GetName());

               CellRange cr = GetCellRange(0, 0, Rows.Fixed - 1, Cols.Fixed - 1);
               return cr;
            }
         }

         return base.GetCellRange(row, col);
      }

      public IMatrix GetMatrix()
      {
         return matrix;
      }

      public string GetName()
      {
         return "gridviewer";
      }

      /// <summary>
      /// Converts grid indices back to data indices by subtracting the fixed count; with Rows.Fixed
      /// = 2, RowList {2, 5} gives {0, 3}. It uses ColumnList in column mode and RowList otherwise,
      /// and pairs the result with backupList.
      /// </summary>
      public List<int>[] GetSelection()
      {
         List<int> tmp = new List<int>();
         if (this.SelectionMode == SelectionModeEnum.ColumnRange)
         {
            foreach (int i in ColumnList)
            {
               tmp.Add(i - Cols.Fixed);   
            }
         }
         else
         {
            foreach (int i in RowList)
            {
               tmp.Add(i - Rows.Fixed);            
            }
         }
      
         
         return new List<int>[2]{tmp, backupList};
      }

      
      /// <summary>
      /// list[0] holds data indices, which are shifted by the fixed count and added without
      /// duplicates. For a Row selection, any selected row also puts every data column into
      /// ColumnList, and the reverse applies for a Column selection, so whole rows or columns
      /// highlight. Other selection types clear both lists and add nothing, and a null array leaves
      /// everything unchanged. PointsSelected is not raised here.
      /// </summary>
      public void SetSelection(List<int>[] list)
      {
         if (list != null)
         {
            RowList.Clear();
            ColumnList.Clear();

            
            backupList = new List<int>();
            if (list[1] != null)
            {
               foreach (int i in list[1])
               {
                  backupList.Add(i);
               }
            }

            if (selectionType == ELROTIA.Interfaces.SelectionType.Row)
            {
               foreach (int i in list[0])
               {
                  if (!RowList.Contains(i + Rows.Fixed))
                  {
                     RowList.Add(i + Rows.Fixed);

                  }
               }

               if (list[0].Count > 0)
               {
                  // The loop bound leaves out the fixed columns, because indices are offset by
                  // Cols.Fixed, so ColumnList gets exactly the data columns.
                  for (int i = 0; i < Cols.Count - Cols.Fixed; i++)
                  {
                     if (!ColumnList.Contains(i + Cols.Fixed))
                     {
                        ColumnList.Add(i + Cols.Fixed);
                     }
                  }
               }
            }
            else if (selectionType == ELROTIA.Interfaces.SelectionType.Column)
            {
               foreach (int i in list[0])
               {
                  if (!ColumnList.Contains(i + Cols.Fixed))
                  {
                     ColumnList.Add(i + Cols.Fixed);
                  }
               }

               if (list[0].Count > 0)
               {
                  for (int i = 0; i < Rows.Count - Rows.Fixed; i++)
                  {
                     if (!RowList.Contains(i + Rows.Fixed))
                     {
                        RowList.Add(i + Rows.Fixed);
                     }
                  }
               }

            }
            
            
             this.Refresh();
         }
      }


      /// <summary>
      /// Resets styles only on the stored ranges and columns; RowList and ColumnList are left as
      /// they are.
      /// </summary>
      private void ClearSelection()
      {
         if (highlightList.Count > 0)
         {
            for (int i = 0; i < highlightList.Count; i++)
            {
               ((CellRange)highlightList[i]).Clear(ClearFlags.Style);
            }

         }
         highlightList.Clear();

         if (colList.Count > 0)
         {
            foreach (int col in colList)
            {
               Cols[col].Clear(ClearFlags.Style);
            }
         }
         colList.Clear();
      }

      #region Undo/Redo

      public void Undo()
      {
         throw new Exception("The method or operation is not implemented.");
      }

      public void Redo()
      {
         throw new Exception("The method or operation is not implemented.");
      }

      /// <summary>
      /// Requires the DataSource to be the ArrayDataView that SetMatrix binds.
      /// </summary>
      public void ShowCategoryLevelIndices(bool status)
      {
         ((ArrayDataView)this.DataSource).ShowCategoryLevelIndices(status);
      }

      #endregion

      #region ICustomMatrixRange Members

      /// <summary>
      /// A null range or one without a parent matrix is rejected. Otherwise the range is stored
      /// before its conversion, turned into a matrix named after the range, and loaded through
      /// SetMatrix, whose result is returned.
      /// </summary>
      public bool SetMatrixRange(MatrixRange range)
      {
         if (range == null || range.ParentMatrix == null)
         {
            return false;
         }

         matrixRange = range;

         IMatrix mat = range.GetAsMatrix(true);
         mat.SetName(range.Name);

         return SetMatrix(mat);
      }

      public MatrixRange GetMatrixRange()
      {
         return matrixRange;
      }

      #endregion

      /// <summary>
      /// Invalidates only when the "paint" key has the value "T"; any other keys are ignored.
      /// </summary>
      public void Refresh(Dictionary<string, string> type)
      {
         if (type.ContainsKey("paint") && type["paint"] == "T")
         {
            this.Invalidate();
         }
      }

      #region Assembly information
      private void InitializeComponent()
      {
         ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
         this.SuspendLayout();
         // 
         // GridViewer
         // 
         this.DragMode = C1.Win.C1FlexGrid.DragModeEnum.Automatic;
         this.DropMode = C1.Win.C1FlexGrid.DropModeEnum.Automatic;
         this.Rows.DefaultSize = 17;
         ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
         this.ResumeLayout(false);

      }
      /// <summary>
      /// A click in the top-left corner block selects every data row and column. The click is then
      /// marked as a deselection when the clicked column (in column mode) or the clicked row
      /// (otherwise) is already selected, which tells OnAfterSelChange to remove entries instead of
      /// adding them. A corner click never counts as a deselection, because the lists hold only
      /// data indices.
      /// </summary>
      protected override void OnMouseDown(MouseEventArgs e)
      {
          int row = MouseRow;
          int col = MouseCol;

          if (row >= 0 && col >= 0 && row < Rows.Fixed && col < Cols.Fixed)
          {
              RowList.Clear();
              ColumnList.Clear();

              for (int r = Rows.Fixed; r < Rows.Count; r++)
              {
                  RowList.Add(r);
              }

              for (int c = Cols.Fixed; c < Cols.Count; c++)
              {
                  ColumnList.Add(c);
              }

              this.Refresh();
          }

          List<int> tmp = null;
          if (this.SelectionMode == SelectionModeEnum.ColumnRange)
          {
              tmp = this.ColumnList;
          }
          else
          {
              tmp = this.RowList;
          }

          // In column mode the clicked column is checked against ColumnList; otherwise the
          // clicked row is checked against RowList.
          if (tmp.Contains(this.SelectionMode == SelectionModeEnum.ColumnRange ? col : row))
          {
              isDeselection = true;
          }
          else
          {
              isDeselection = false;
          }

          base.OnMouseDown(e);
      }

      bool isDeselection = false;

      /// <summary>
      /// Highlights the data cells where a selected row meets a selected column, and also the
      /// numbering-row cell of each selected column and the numbering-column cell of each selected
      /// row.
      /// </summary>
      public override bool IsCellHighlighted(int row, int col)
      {
          if (this.DesignMode)
          {
              return false;
          }

          if (RowList.Contains(row) && ColumnList.Contains(col))
          {
              return true;
          }

          if ((ColumnList.Contains(col) && this.Rows.Fixed - 1 == row) || (RowList.Contains(row) && this.Cols.Fixed - 1 == col))
          {
              return true;
          }

          return false;
      }


      #region events
 

      /// <summary>
      /// Without Ctrl held, both lists are reset so the new range replaces the selection; with Ctrl
      /// held, it adds to it. Entries are removed only while more than one remains, so the last
      /// selected row or column is kept. The other axis is then filled with all data indices, the
      /// grid is repainted, and PointsSelected is raised before the base handler runs.
      /// </summary>
      protected override void OnAfterSelChange(RangeEventArgs e)
      {
          if (flag)
          {

              if ((ModifierKeys & Keys.Control) != Keys.Control)
              {
                  ColumnList.Clear();
                  RowList.Clear();
              }

              if (this.SelectionMode == SelectionModeEnum.RowRange)
              {
                  for (int row = e.NewRange.TopRow; row <= e.NewRange.BottomRow; row++)
                  {
                      if (!RowList.Contains(row) && !isDeselection)
                      {
                          RowList.Add(row);
                      }
                      else if (RowList.Count > 1 && isDeselection)
                      {
                          RowList.Remove(row);
                      }
                  }

                  

                  for (int r = Cols.Fixed; r < Cols.Count; r++)
                  {
                      if (!ColumnList.Contains(r))
                      {
                          ColumnList.Add(r);
                      }
                  }
              }
              else if (this.SelectionMode == SelectionModeEnum.ColumnRange)
              {
                  for (int col = e.NewRange.LeftCol; col <= e.NewRange.RightCol; col++)
                  {
                      if (!ColumnList.Contains(col) && !isDeselection)
                      {
                          ColumnList.Add(col);
                      }
                      else if (ColumnList.Count > 1 && isDeselection)
                      {
                          ColumnList.Remove(col);
                      }
                  }



                  for (int r = Rows.Fixed; r < Rows.Count; r++)
                  {
                      if (!RowList.Contains(r))
                      {
                          RowList.Add(r);
                      }
                  }
              }

              this.Refresh();

              if (PointsSelected != null)
              {
                  PointsSelected(this);
              }

              base.OnAfterSelChange(e);
          }
      }
      #endregion
      #endregion

      #region IPlugin implementation
      public string GetShortName()
      {
         return "GridViewer";
      }

      public string GetDescription()
      {
         return "Grid Viewer";
      }


      public string GetMenuText()
      {
         return null;
      }

      public string GetHintText()
      {
         return null;
      }

      /// <summary>
      /// Stores the application that OnPaint uses for the status bar text, and always reports
      /// success.
      /// </summary>
      public bool Initialize(IApplication app)
      {
         this.app = app;

         return true;
      }

      public void Terminate()
      {
         
      }

      public string GetVersion()
      {
         return "1.0";
      }

      public Image GetIcon()
      {
         return null;
      }

      public bool Activate(Dictionary<string, string> parameter)
      {
         return true;
      }
      #endregion

      #region Copy
      /// <summary>
      /// Writes the selected cells as tab-separated text in the order the lists hold them, with a
      /// line break between rows and none at the end; for example, rows {3, 4} and columns {2, 3}
      /// give "a\tb", a line break, then "c\td".
      /// </summary>
      public void Copy()
      {
          bool clear = false;

          StringBuilder sb = new StringBuilder();

          // With either list empty, every grid row and column is appended, fixed headers and
          // numbering included, so the whole grid is copied.
          if (RowList.Count == 0 || ColumnList.Count == 0)
          {
              for (int r = 0; r < Rows.Count; r++)
              {
                  RowList.Add(r);
              }

              for (int c = 0; c < Cols.Count; c++)
              {
                  ColumnList.Add(c);
              }

              clear = true;
          }

          for (int r = 0; r < RowList.Count; r++)
          {
              for (int c = 0; c < ColumnList.Count; c++)
              {
                  sb.Append(string.Format("{0}", this[RowList[r], ColumnList[c]]));

                  if (c != ColumnList.Count - 1)
                  {
                      sb.Append("\t");
                  }
              }

              if (r != RowList.Count - 1)
              {
                  sb.AppendLine();
              }
          }

          // Both lists are cleared afterwards, which also drops any entries one of them held
          // before the copy.
          if (clear)
          {
              RowList.Clear();
              ColumnList.Clear();
          }

          Clipboard.SetText(sb.ToString(), TextDataFormat.Text);
      }
      #endregion

      #region IEditable Members


      public int SetData(object[][] data)
      {
          return 0;
      }

      public object[][] GetData()
      {
          return null;
      }

      #endregion

      #region IMatrixViewer Members

	  /// <summary>
	  /// The explicit interface member forwards to the control's own Focus.
	  /// </summary>
	  bool ELROTIA.Interfaces.IMatrixViewer.Focus()
      {
          return base.Focus();
      }

      #endregion
   }
   #endregion
}
