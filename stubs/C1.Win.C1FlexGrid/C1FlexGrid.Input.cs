// Stand-in for the commercial ComponentOne C1.Win.C1FlexGrid grid (not available here):
// selection, mouse, keyboard and cell editing. The virtual On... methods are called in the
// order the program's overrides expect: BeforeEdit, StartEdit (the editor exists, Cancel
// hides it), ValidateEdit (Cancel keeps editing), the value is stored, AfterEdit.
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public partial class C1FlexGrid
    {
        int _row, _col, _rowSel, _colSel;
        SelectionModeEnum _selectionMode;
        Point _mousePt = new Point(-1, -1);
        int _mouseRow = -1, _mouseCol = -1;
        bool _ready, _selecting, _resizeCursorSet, _finishing, _editAttempted;
        int _dragKind, _resizeCol = -1, _resizeRow = -1, _resizeStart, _resizeOrig;
        Control _editor;
        int _editRow = -1, _editCol = -1;
        EditTextBox _tb;
        EditComboBox _cb;

        public event RangeEventHandler AfterSelChange;
        public event RowColEventHandler BeforeEdit;
        public event RowColEventHandler StartEdit;
        public event ValidateEditEventHandler ValidateEdit;
        public event RowColEventHandler AfterEdit;
        public event KeyPressEditEventHandler KeyPressEdit;
        public event RowColEventHandler MouseEnterCell;
        public event RowColEventHandler MouseLeaveCell;

        protected virtual void OnAfterSelChange(RangeEventArgs e) { AfterSelChange?.Invoke(this, e); }
        protected virtual void OnBeforeEdit(RowColEventArgs e) { BeforeEdit?.Invoke(this, e); }
        protected virtual void OnStartEdit(RowColEventArgs e) { StartEdit?.Invoke(this, e); }
        protected virtual void OnValidateEdit(ValidateEditEventArgs e) { ValidateEdit?.Invoke(this, e); }
        protected virtual void OnAfterEdit(RowColEventArgs e) { AfterEdit?.Invoke(this, e); }
        protected virtual void OnKeyPressEdit(KeyPressEditEventArgs e) { KeyPressEdit?.Invoke(this, e); }
        protected virtual void OnMouseEnterCell(RowColEventArgs e) { MouseEnterCell?.Invoke(this, e); }
        protected virtual void OnMouseLeaveCell(RowColEventArgs e) { MouseLeaveCell?.Invoke(this, e); }

        #region Selection

        public SelectionModeEnum SelectionMode { get { return _selectionMode; } set { _selectionMode = value; Repaint(); } }

        /// <summary>Cursor cell.</summary>
        public int Row { get { return _row; } set { Select(value, _col); } }
        public int Col { get { return _col; } set { Select(_row, value); } }
        /// <summary>Other end of the selection.</summary>
        public int RowSel { get { return _rowSel; } }
        public int ColSel { get { return _colSel; } }

        /// <summary>Selected range, widened to whole rows or columns by the SelectionMode.</summary>
        public CellRange Selection
        {
            get
            {
                int r = _row, c = _col, rs = _rowSel, cs = _colSel;
                if (r < 0 || c < 0) return new CellRange(this, -1, -1, -1, -1);
                switch (_selectionMode)
                {
                    case SelectionModeEnum.Cell:
                    case SelectionModeEnum.ByCell: rs = r; cs = c; break;
                    case SelectionModeEnum.Row: rs = r; c = _cols.Fixed; cs = _cols.Count - 1; break;
                    case SelectionModeEnum.RowRange: c = _cols.Fixed; cs = _cols.Count - 1; break;
                    case SelectionModeEnum.Column: cs = c; r = _rows.Fixed; rs = _rows.Count - 1; break;
                    case SelectionModeEnum.ColumnRange: r = _rows.Fixed; rs = _rows.Count - 1; break;
                }
                return new CellRange(this, r, c, rs, cs);
            }
        }

        bool CanExtend
        {
            get { return _selectionMode != SelectionModeEnum.Cell && _selectionMode != SelectionModeEnum.ByCell; }
        }

        public bool IsCellCursor(int row, int col) { return row == _row && col == _col; }

        /// <summary>Whether a cell is drawn selected: a scrollable cell inside the selection, except
        /// the cursor cell when single cells are selected.</summary>
        public virtual bool IsCellHighlighted(int row, int col)
        {
            if (row < _rows.Fixed || col < _cols.Fixed || !Selection.Contains(row, col)) return false;
            bool whole = _selectionMode == SelectionModeEnum.Row || _selectionMode == SelectionModeEnum.RowRange
                         || _selectionMode == SelectionModeEnum.Column || _selectionMode == SelectionModeEnum.ColumnRange;
            return whole || !IsCellCursor(row, col);
        }

        public void Select(int row, int col) { Select(row, col, row, col, true); }
        public void Select(CellRange range) { Select(range.r1, range.c1, range.r2, range.c2, true); }

        public void Select(int row, int col, int rowSel, int colSel, bool show)
        {
            if (_editor != null) FinishEditing(false);
            SetSel(row, col, rowSel, colSel);
            if (show) ShowCell(rowSel, colSel);
        }

        /// <summary>Moves the cursor (or, with extend, the selection end) one cell, starting from
        /// the given cell; it stays put at the grid's edge and does not enter fixed cells.</summary>
        public void MoveSelection(MoveCursorEnum move, bool extend)
        {
            MoveSelection(move, extend, extend ? _rowSel : _row, extend ? _colSel : _col);
        }

        public void MoveSelection(MoveCursorEnum move, bool extend, int row, int col)
        {
            if (move == MoveCursorEnum.CellUp) row = Step(_rows, row, -1);
            else if (move == MoveCursorEnum.CellDown) row = Step(_rows, row, 1);
            else if (move == MoveCursorEnum.CellLeft) col = Step(_cols, col, -1);
            else if (move == MoveCursorEnum.CellRight) col = Step(_cols, col, 1);
            if (extend && CanExtend) Select(_row, _col, row, col, true);
            else Select(row, col, row, col, true);
        }

        static int Step<T>(RowColCollection<T> items, int i, int d) where T : RowCol
        {
            int n = i + d;
            while (n >= 0 && n < items.Count && !items[n].Visible) n += d;
            if (n < 0 || n >= items.Count || (n < items.Fixed && i >= items.Fixed)) return i;
            return n;
        }

        void SetSel(int r, int c, int rs, int cs)
        {
            if (r == _row && c == _col && rs == _rowSel && cs == _colSel) return;
            CellRange old = Selection;
            _row = r; _col = c; _rowSel = rs; _colSel = cs;
            Repaint();
            OnAfterSelChange(new RangeEventArgs(old, Selection));
        }

        /// <summary>Keeps the selection inside the grid after rows or columns change; a grid that
        /// gets scrollable cells again starts at its first scrollable cell.</summary>
        void ClampSelection()
        {
            if (!_ready) return; // still constructing: no events before the derived class is built
            int r = Clamp(_row, _rows), c = Clamp(_col, _cols);
            int rs = _rowSel < 0 ? r : Clamp(_rowSel, _rows), cs = _colSel < 0 ? c : Clamp(_colSel, _cols);
            if (r < 0 || c < 0) r = c = rs = cs = -1;
            if (_editor != null && (_editRow >= _rows.Count || _editCol >= _cols.Count)) FinishEditing(true);
            SetSel(r, c, rs, cs);
        }

        static int Clamp<T>(int i, RowColCollection<T> items) where T : RowCol
        {
            if (items.Count == 0) return -1;
            if (i < 0) return items.Count > items.Fixed ? items.Fixed : -1;
            return Math.Min(i, items.Count - 1);
        }

        #endregion

        #region Mouse

        /// <summary>Row under the pointer, or -1.</summary>
        public int MouseRow { get { HitTestInfo h = HitTest(_mousePt); return h.Type == HitTestTypeEnum.None ? -1 : h.Row; } }
        public int MouseCol { get { HitTestInfo h = HitTest(_mousePt); return h.Type == HitTestTypeEnum.None ? -1 : h.Column; } }

        /// <summary>Mouse messages record the pointer position before any OnMouse... override runs, and
        /// raise MouseLeaveCell/MouseEnterCell when it crosses into another cell.</summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_KEYDOWN = 0x100, WM_CHAR = 0x102, WM_MOUSEFIRST = 0x200, WM_MOUSELAST = 0x209;
            if (m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST)
            {
                long lp = m.LParam.ToInt64();
                TrackMouse(new Point((short)(lp & 0xFFFF), (short)((lp >> 16) & 0xFFFF)));
            }
            else if (m.Msg == WM_KEYDOWN || m.Msg == WM_CHAR) _editAttempted = false;
            base.WndProc(ref m);
        }

        void TrackMouse(Point p)
        {
            _mousePt = p;
            HitTestInfo h = HitTest(p);
            int r = h.Type == HitTestTypeEnum.None ? -1 : h.Row, c = h.Type == HitTestTypeEnum.None ? -1 : h.Column;
            if (r == _mouseRow && c == _mouseCol) return;
            if (_mouseRow >= 0 && _mouseCol >= 0) OnMouseLeaveCell(new RowColEventArgs(_mouseRow, _mouseCol));
            _mouseRow = r; _mouseCol = c;
            if (r >= 0 && c >= 0) OnMouseEnterCell(new RowColEventArgs(r, c));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            TrackMouse(new Point(-1, -1));
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_editor != null && !FinishEditing(false)) { base.OnMouseDown(e); return; }
            if (!Focused && CanFocus) Focus();
            HitTestInfo h = HitTest(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                if (h.Type == HitTestTypeEnum.ColumnResize) { _resizeCol = h.Column; _resizeStart = e.X; _resizeOrig = _cols[h.Column].Width; }
                else if (h.Type == HitTestTypeEnum.RowResize) { _resizeRow = h.Row; _resizeStart = e.Y; _resizeOrig = _rows[h.Row].Height; }
                else if (h.Type == HitTestTypeEnum.Cell)
                {
                    MouseSelect(h.Row, h.Column, CanExtend && (ModifierKeys & Keys.Shift) != 0, true);
                    _selecting = true;
                    if (IsCheckCell(h.Row, h.Column)) StartEditing(h.Row, h.Column);
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>A click on a column header selects the column, on a row header the row, on the
        /// top-left corner everything; elsewhere the cell (or, extending, a block).</summary>
        void MouseSelect(int r, int c, bool extend, bool start)
        {
            int fr = _rows.Fixed, fc = _cols.Fixed, lr = _rows.Count - 1, lc = _cols.Count - 1;
            if (start) _dragKind = r < fr && c < fc ? 3 : r < fr ? 1 : c < fc ? 2 : 0;
            if (_dragKind == 3) { if (lr >= fr && lc >= fc) Select(fr, fc, lr, lc, false); }
            else if (_dragKind == 1) { if (lr >= fr && c >= fc) Select(fr, extend ? _col : c, lr, c, false); }
            else if (_dragKind == 2) { if (lc >= fc && r >= fr) Select(extend ? _row : r, fc, r, lc, false); }
            else if (extend) Select(_row, _col, Math.Max(r, fr), Math.Max(c, fc), true);
            else Select(r, c, r, c, true);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_resizeCol >= 0 && _resizeCol < _cols.Count) _cols[_resizeCol].Width = Math.Max(0, _resizeOrig + e.X - _resizeStart);
            else if (_resizeRow >= 0 && _resizeRow < _rows.Count) _rows[_resizeRow].Height = Math.Max(0, _resizeOrig + e.Y - _resizeStart);
            else if (_selecting && e.Button == MouseButtons.Left)
            {
                HitTestInfo h = HitTest(e.Location);
                if (h.Type != HitTestTypeEnum.None && CanExtend) MouseSelect(h.Row, h.Column, true, false);
            }
            else
            {
                HitTestInfo h = HitTest(e.Location);
                if (h.Type == HitTestTypeEnum.ColumnResize || h.Type == HitTestTypeEnum.RowResize)
                {
                    Cursor = h.Type == HitTestTypeEnum.ColumnResize ? Cursors.VSplit : Cursors.HSplit;
                    _resizeCursorSet = true;
                }
                else if (_resizeCursorSet)
                {
                    _resizeCursorSet = false;
                    if (Cursor == Cursors.VSplit || Cursor == Cursors.HSplit) Cursor = Cursors.Default;
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _selecting = false;
            _resizeCol = _resizeRow = -1;
            base.OnMouseUp(e);
        }

        /// <summary>A double click on a cell edits the cursor cell.</summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _editor == null && HitTest(e.Location).Type == HitTestTypeEnum.Cell
                && _row >= 0 && _col >= 0 && !IsCheckCell(_row, _col))
                StartEditing(_row, _col);
            base.OnMouseDoubleClick(e);
        }

        #endregion

        #region Keyboard

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Enter: return true;
                case Keys.Tab: return KeyActionTab != KeyActionEnum.None && (keyData & (Keys.Control | Keys.Alt)) == 0;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>Arrows move the cursor (Shift extends), Enter and Tab follow KeyActionEnter and
        /// KeyActionTab, F2 edits, Ctrl+C copies with AutoClipboard. Keys an override marked as
        /// handled are left alone.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || _editor != null || _row < 0 || _col < 0) return;
            switch (e.KeyCode)
            {
                case Keys.Up: MoveSelection(MoveCursorEnum.CellUp, e.Shift); break;
                case Keys.Down: MoveSelection(MoveCursorEnum.CellDown, e.Shift); break;
                case Keys.Left: MoveSelection(MoveCursorEnum.CellLeft, e.Shift); break;
                case Keys.Right: MoveSelection(MoveCursorEnum.CellRight, e.Shift); break;
                case Keys.Enter: if (!KeyAction(KeyActionEnter)) return; break;
                case Keys.Tab: if (!KeyAction(KeyActionTab)) return; break;
                case Keys.F2: StartEditing(_row, _col); break;
                // With AutoClipboard this stub handles only Ctrl+C, whereas the real grid also
                // handles the cut, paste and delete keys.
                case Keys.C:
                    if (!e.Control || !AutoClipboard) return;
                    CopySelection();
                    break;
                default: return;
            }
            e.Handled = true;
        }

        bool KeyAction(KeyActionEnum action)
        {
            if (action == KeyActionEnum.MoveDown) MoveSelection(MoveCursorEnum.CellDown, false);
            else if (action == KeyActionEnum.MoveAcross)
            {
                if (Step(_cols, _col, 1) != _col) MoveSelection(MoveCursorEnum.CellRight, false);
                else if (Step(_rows, _row, 1) != _row) Select(Step(_rows, _row, 1), _cols.Fixed);
            }
            else return false;
            return true;
        }

        void CopySelection()
        {
            CellRange s = Selection;
            var sb = new StringBuilder();
            for (int r = s.TopRow; r <= s.BottomRow; r++)
            {
                for (int c = s.LeftCol; c <= s.RightCol; c++)
                {
                    if (c > s.LeftCol) sb.Append('\t');
                    sb.Append(GetDisplayText(r, c));
                }
                sb.AppendLine();
            }
            if (sb.Length > 0) Clipboard.SetText(sb.ToString());
        }

        /// <summary>Typing a character edits the cursor cell starting with that character; Enter
        /// edits it when KeyActionEnter is None; Space toggles a check box. Nothing happens if an
        /// override already started (or refused) an edit for this key.</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            bool attempted = _editAttempted;
            _editAttempted = false;
            if (e.Handled || attempted || _editor != null || !AllowEditing || _row < 0 || _col < 0) return;
            if (IsCheckCell(_row, _col)) { if (e.KeyChar == ' ') StartEditing(_row, _col); }
            else if (e.KeyChar == '\r') { if (KeyActionEnter == KeyActionEnum.None) StartEditing(_row, _col); }
            else if (!char.IsControl(e.KeyChar)) StartEditing(_row, _col, e.KeyChar.ToString());
            else return;
            e.Handled = true;
        }

        #endregion

        #region Editing

        /// <summary>The active editor control, or null when no cell is being edited.</summary>
        public Control Editor { get { return _editor; } }

        public bool StartEditing(int row, int col) { return StartEditing(row, col, null); }

        bool StartEditing(int row, int col, string text)
        {
            _editAttempted = true;
            if (row < 0 || col < 0 || row >= _rows.Count || col >= _cols.Count) return false;
            if (_editor != null)
            {
                if (row == _editRow && col == _editCol) return true;
                if (!FinishEditing(false)) return false;
            }
            if (!AllowEditing || !_cols[col].AllowEditing) return false;
            var be = new RowColEventArgs(row, col);
            OnBeforeEdit(be);
            if (be.Cancel) return false;
            if (!IsCellCursor(row, col)) Select(row, col);
            var se = new RowColEventArgs(row, col);
            if (IsCheckCell(row, col))
            {
                // Check boxes toggle without an editor box.
                OnStartEdit(se);
                if (se.Cancel) return false;
                object v = this[row, col];
                this[row, col] = !(v is bool && (bool)v);
                OnAfterEdit(new RowColEventArgs(row, col));
                return false;
            }
            string combo = GetComboList(row, col);
            Control ed = _cols[col].Editor ?? _rows[row].Editor;
            if (ed == null && combo.Length > 0)
            {
                if (_cb == null) _cb = new EditComboBox(this);
                _cb.Items.Clear();
                // The combo list is split as it stands, so a leading '|' becomes an empty item and
                // '...' an ordinary item, whereas the real grid reads these as an editable list
                // and an ellipsis button.
                _cb.Items.AddRange(combo.Split('|'));
                ed = _cb;
            }
            else if (ed == null) ed = _tb ?? (_tb = new EditTextBox(this));
            object value = this[row, col];
            ed.Text = text ?? (value == null ? string.Empty : System.Convert.ToString(value, CultureInfo.CurrentCulture));
            _editor = ed; _editRow = row; _editCol = col;
            OnStartEdit(se);
            if (se.Cancel || _editor == null)
            {
                _editor = null; _editRow = _editCol = -1;
                return false;
            }
            if (ed.Parent != this) Controls.Add(ed);
            ShowCell(row, col);
            ed.Bounds = GetCellRect(row, col);
            ed.Visible = true;
            ed.BringToFront();
            ed.Focus();
            var tb = ed as TextBox;
            if (tb != null) { if (text != null) tb.Select(tb.Text.Length, 0); else tb.SelectAll(); }
            Invalidate();
            return true;
        }

        /// <summary>Ends the edit. Unless cancelled, ValidateEdit runs first (its Cancel keeps the
        /// editor open), then the editor text is stored and AfterEdit follows.</summary>
        public bool FinishEditing(bool cancel) { return FinishEditing(cancel, false); }

        bool FinishEditing(bool cancel, bool lostFocus)
        {
            if (_editor == null || _finishing) return true;
            _finishing = true;
            try
            {
                int r = _editRow, c = _editCol;
                if (!cancel)
                {
                    var ve = new ValidateEditEventArgs(r, c);
                    OnValidateEdit(ve);
                    if (ve.Cancel)
                    {
                        if (!lostFocus && _editor != null) _editor.Focus();
                        return false;
                    }
                    if (_editor != null && r < _rows.Count && c < _cols.Count)
                        this[r, c] = _editor.Text.Length == 0 ? null : _editor.Text;
                }
                Control ed = _editor;
                _editor = null; _editRow = _editCol = -1;
                if (ed != null)
                {
                    if (ed.ContainsFocus && CanFocus) Focus();
                    ed.Visible = false;
                }
                if (!cancel && r < _rows.Count && c < _cols.Count) OnAfterEdit(new RowColEventArgs(r, c));
                Invalidate();
                return true;
            }
            finally { _finishing = false; }
        }

        void EditorKeyDown(Control ed, KeyEventArgs e)
        {
            if (_editor != ed) return;
            Keys k = e.KeyCode;
            if (k == Keys.Escape) FinishEditing(true);
            else if (k == Keys.Enter) { if (FinishEditing(false)) KeyAction(KeyActionEnter); }
            else if ((k == Keys.Up || k == Keys.Down) && ed is TextBox)
            {
                if (FinishEditing(false)) MoveSelection(k == Keys.Up ? MoveCursorEnum.CellUp : MoveCursorEnum.CellDown, false);
            }
            else return;
            e.Handled = e.SuppressKeyPress = true;
        }

        void EditorKeyPress(Control ed, KeyPressEventArgs e)
        {
            if (_editor != ed) return;
            var ke = new KeyPressEditEventArgs(_editRow, _editCol, e.KeyChar);
            OnKeyPressEdit(ke);
            if (ke.Handled) e.Handled = true;
        }

        void EditorLostFocus(Control ed)
        {
            if (_editor == ed && !_finishing) FinishEditing(false, true);
        }

        /// <summary>The built-in text editor: its KeyDown subscribers run before the grid acts on
        /// the key, and KeyPressEdit runs before the box takes a character.</summary>
        sealed class EditTextBox : TextBox
        {
            readonly C1FlexGrid _g;
            public EditTextBox(C1FlexGrid g) { _g = g; Visible = false; }
            protected override bool IsInputKey(Keys k) { return (k & Keys.KeyCode) == Keys.Enter || (k & Keys.KeyCode) == Keys.Escape || base.IsInputKey(k); }
            protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); if (!e.Handled) _g.EditorKeyDown(this, e); }
            protected override void OnKeyPress(KeyPressEventArgs e) { _g.EditorKeyPress(this, e); if (!e.Handled) base.OnKeyPress(e); }
            protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); _g.EditorLostFocus(this); }
        }

        /// <summary>The built-in editor for cells with a combo list (items separated by '|').</summary>
        sealed class EditComboBox : ComboBox
        {
            readonly C1FlexGrid _g;
            public EditComboBox(C1FlexGrid g) { _g = g; Visible = false; }
            protected override bool IsInputKey(Keys k) { return (k & Keys.KeyCode) == Keys.Enter || (k & Keys.KeyCode) == Keys.Escape || base.IsInputKey(k); }
            protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); if (!e.Handled && !DroppedDown) _g.EditorKeyDown(this, e); }
            protected override void OnKeyPress(KeyPressEventArgs e) { _g.EditorKeyPress(this, e); if (!e.Handled) base.OnKeyPress(e); }
            protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); if (!DroppedDown) _g.EditorLostFocus(this); }
        }

        #endregion
    }
}
