// Stand-in for the commercial ComponentOne C1.Win.C1FlexGrid grid (not available here):
// rows, columns, their collections and cell ranges. Cell values and per-cell styles live in
// the Row objects keyed by Column object, so inserting or removing rows and columns keeps them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public abstract class RowCol
    {
        internal readonly C1FlexGrid _grid;
        internal int _index;
        internal int _size = -1;
        Type _dataType;
        string _format, _comboList = string.Empty;
        bool _visible = true;
        CellStyle _style;

        internal RowCol(C1FlexGrid grid) { _grid = grid; }

        public C1FlexGrid Grid { get { return _grid; } }
        public int Index { get { return _index; } }
        public object UserData { get; set; }
        public bool AllowEditing { get; set; } = true;
        public bool AllowMerging { get; set; }
        /// <summary>Editor control used instead of the grid's own text/combo box; null = built-in.</summary>
        public Control Editor { get; set; }

        /// <summary>Type of the scrollable cells in this column (or the header cells in this row).</summary>
        public Type DataType { get { return _dataType; } set { _dataType = value; _grid.Repaint(); } }
        public string Format { get { return _format; } set { _format = value; _grid.Repaint(); } }
        public string ComboList { get { return _comboList; } set { _comboList = value ?? string.Empty; } }
        public bool Visible { get { return _visible; } set { _visible = value; _grid.LayoutChanged(); } }

        public CellStyle Style { get { return _style; } set { _style = value; _grid.Repaint(); } }
        /// <summary>The row/column's own style, created on first use.</summary>
        public CellStyle StyleNew { get { return _style ?? (Style = _grid.Styles.NewStyle()); } }
        public TextAlignEnum TextAlign
        {
            get { return _style != null ? _style.TextAlign : TextAlignEnum.GeneralCenter; }
            set { StyleNew.TextAlign = value; }
        }

        public void Clear(ClearFlags flags)
        {
            if ((flags & ClearFlags.Style) != 0) Style = null;
            if ((flags & ClearFlags.UserData) != 0) UserData = null;
            if ((flags & ClearFlags.Content) != 0) ClearContent();
        }

        internal abstract void ClearContent();
        internal int DisplaySize(int defaultSize) { return !_visible ? 0 : _size >= 0 ? _size : defaultSize; }
    }

    public class Row : RowCol
    {
        internal readonly Dictionary<Column, object> Data = new Dictionary<Column, object>();
        internal readonly Dictionary<Column, CellStyle> CellStyles = new Dictionary<Column, CellStyle>();
        /// <summary>Index of the bound list item shown in this row, or -1.</summary>
        internal int DataIndex = -1;

        internal Row(C1FlexGrid grid) : base(grid) { }

        public int Height
        {
            get { return DisplaySize(_grid.Rows.DefaultSize); }
            set { _size = value; _grid.LayoutChanged(); }
        }
        /// <summary>Top edge in grid content coordinates (before scrolling).</summary>
        public int Top { get { return _grid.RowPos(_index); } }
        public int Bottom { get { return _grid.RowPos(_index + 1); } }

        internal override void ClearContent() { Data.Clear(); _grid.Repaint(); }
    }

    public class Column : RowCol
    {
        /// <summary>Bound list property shown in this column, or null.</summary>
        internal PropertyDescriptor Property;

        internal Column(C1FlexGrid grid) : base(grid) { }

        public string Name { get; set; }
        public int Width
        {
            get { return DisplaySize(_grid.Cols.DefaultSize); }
            set { _size = value; _grid.LayoutChanged(); }
        }
        /// <summary>Left edge in grid content coordinates (before scrolling).</summary>
        public int Left { get { return _grid.ColPos(_index); } }
        public int Right { get { return _grid.ColPos(_index + 1); } }

        public object this[int row]
        {
            get { return _grid[row, _index]; }
            set { _grid[row, _index] = value; }
        }

        internal override void ClearContent()
        {
            for (int r = 0; r < _grid.Rows.Count; r++) _grid.Rows[r].Data.Remove(this);
            _grid.Repaint();
        }
    }

    public abstract class RowColCollection<T> : IEnumerable where T : RowCol
    {
        internal readonly C1FlexGrid _grid;
        internal readonly List<T> _items = new List<T>();
        int _fixed, _frozen, _defaultSize;

        internal RowColCollection(C1FlexGrid grid, int defaultSize) { _grid = grid; _defaultSize = defaultSize; }

        internal abstract T Create();
        internal virtual void Removed(T item) { }

        public T this[int index] { get { return _items[index]; } }

        public int Count
        {
            get { return _items.Count; }
            set
            {
                if (value < 0) value = 0;
                while (_items.Count < value) _items.Add(Create());
                while (_items.Count > value) { T item = _items[_items.Count - 1]; _items.RemoveAt(_items.Count - 1); Removed(item); }
                if (_fixed > value) _fixed = value;
                Changed();
            }
        }

        /// <summary>Leading rows/columns that never scroll and use the Fixed style. When the grid is
        /// bound, the data rows/columns stay after the fixed ones (rows are added or removed in front).</summary>
        public int Fixed
        {
            get { return _fixed; }
            set
            {
                if (value < 0) value = 0;
                if (_grid.IsBound)
                {
                    while (_fixed < value) { _items.Insert(_fixed, Create()); _fixed++; }
                    while (_fixed > value && _fixed <= _items.Count) { _fixed--; T item = _items[_fixed]; _items.RemoveAt(_fixed); Removed(item); }
                }
                _fixed = value;
                if (_items.Count < value) Count = value;
                Changed();
            }
        }

        /// <summary>Scrollable rows/columns right after the fixed ones that do not scroll either.</summary>
        public int Frozen { get { return _frozen; } set { _frozen = Math.Max(0, value); Changed(); } }

        public int DefaultSize { get { return _defaultSize; } set { _defaultSize = value; _grid.LayoutChanged(); } }

        public T Add() { return Insert(_items.Count); }

        public T Insert(int index)
        {
            T item = Create();
            _items.Insert(index, item);
            Changed();
            return item;
        }

        public void Remove(int index)
        {
            T item = _items[index];
            _items.RemoveAt(index);
            Removed(item);
            Changed();
        }

        void Changed()
        {
            for (int i = 0; i < _items.Count; i++) _items[i]._index = i;
            _grid.StructureChanged();
        }

        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class RowCollection : RowColCollection<Row>
    {
        internal RowCollection(C1FlexGrid grid) : base(grid, 17) { }
        internal override Row Create() { return new Row(_grid); }
    }

    public class ColumnCollection : RowColCollection<Column>
    {
        internal ColumnCollection(C1FlexGrid grid) : base(grid, 75) { }
        internal override Column Create() { return new Column(_grid); }
        internal override void Removed(Column item)
        {
            foreach (Row r in _grid.Rows._items) { r.Data.Remove(item); r.CellStyles.Remove(item); }
        }
    }

    /// <summary>A block of cells; r1/c1 is where a selection starts, r2/c2 where it ends.</summary>
    public struct CellRange
    {
        public int r1, c1, r2, c2;
        readonly C1FlexGrid _grid;

        internal CellRange(C1FlexGrid grid, int row1, int col1, int row2, int col2)
        {
            _grid = grid; r1 = row1; c1 = col1; r2 = row2; c2 = col2;
        }

        public int TopRow { get { return Math.Min(r1, r2); } }
        public int BottomRow { get { return Math.Max(r1, r2); } }
        public int LeftCol { get { return Math.Min(c1, c2); } }
        public int RightCol { get { return Math.Max(c1, c2); } }
        public bool IsSingleCell { get { return r1 == r2 && c1 == c2; } }

        public bool IsValid
        {
            get
            {
                if (TopRow < 0 || LeftCol < 0) return false;
                return _grid == null || (BottomRow < _grid.Rows.Count && RightCol < _grid.Cols.Count);
            }
        }

        public bool Contains(int row, int col)
        {
            return row >= TopRow && row <= BottomRow && col >= LeftCol && col <= RightCol;
        }

        /// <summary>The style of the top-left cell (created if it has none), applied to every cell
        /// of the range.</summary>
        public CellStyle StyleNew
        {
            get
            {
                if (_grid == null || !IsValid) throw new InvalidOperationException("Range is not on a grid.");
                CellStyle s = _grid.GetCellStyle(TopRow, LeftCol) ?? _grid.Styles.NewStyle();
                for (int r = TopRow; r <= BottomRow; r++)
                    for (int c = LeftCol; c <= RightCol; c++)
                        _grid.SetCellStyle(r, c, s);
                return s;
            }
        }

        public void Clear(ClearFlags flags)
        {
            if (_grid == null || !IsValid) return;
            for (int r = TopRow; r <= BottomRow; r++)
                for (int c = LeftCol; c <= RightCol; c++)
                {
                    if ((flags & ClearFlags.Style) != 0) _grid.SetCellStyle(r, c, null);
                    if ((flags & ClearFlags.Content) != 0) _grid[r, c] = null;
                }
        }
    }

    /// <summary>Printing of the grid (PrintParameters): one page with the whole grid, scaled down to
    /// fit the margins when it is larger.</summary>
    public class GridPrinter
    {
        readonly C1FlexGrid _grid;
        System.Drawing.Printing.PrintDocument _doc;
        internal GridPrinter(C1FlexGrid grid) { _grid = grid; }

        public System.Drawing.Printing.PrintDocument PrintDocument
        {
            get
            {
                if (_doc == null)
                {
                    _doc = new System.Drawing.Printing.PrintDocument();
                    _doc.PrintPage += (s, e) =>
                    {
                        using (var img = _grid.RenderBitmap())
                        {
                            var m = e.MarginBounds;
                            float k = Math.Min(1f, Math.Min((float)m.Width / img.Width, (float)m.Height / img.Height));
                            e.Graphics.DrawImage(img, m.Left, m.Top, img.Width * k, img.Height * k);
                        }
                        e.HasMorePages = false;
                    };
                }
                return _doc;
            }
        }
    }
}
