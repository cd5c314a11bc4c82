// Stand-in for the commercial ComponentOne C1.Win.C1FlexGrid grid (not available here):
// the enums, event arguments and delegates the program uses, written from its callers.
using System;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowDraggingEnum { None, Columns, Rows, Both }
    public enum AllowFreezingEnum { None, Columns, Rows, Both }
    public enum AllowMergingEnum { None, Free }
    public enum AllowResizingEnum { None, Columns, Rows, Both }
    public enum AllowSortingEnum { None, Default }
    /// <summary>Cell border style (CellStyle.Border.Style).</summary>
    public enum BorderStyleEnum { None, Flat }
    [Flags] public enum ClearFlags { Content = 1, Style = 2, UserData = 4, All = 7 }
    public enum DragModeEnum { Manual, Automatic }
    public enum DrawModeEnum { Normal, OwnerDraw }
    public enum DropModeEnum { None, Manual, Automatic }
    [Flags] public enum EditFlags { None = 0, CycleOnDoubleClick = 1 }
    public enum FocusRectEnum { None, Light }
    public enum HitTestTypeEnum { None, Cell, ColumnResize, RowResize }
    public enum ImageAlignEnum { CenterCenter }
    public enum KeyActionEnum { None, MoveDown, MoveAcross }
    public enum MoveCursorEnum { None, CellUp, CellDown, CellLeft, CellRight }
    /// <summary>Default and CellRange select blocks; Cell and ByCell one cell; Row/RowRange and
    /// Column/ColumnRange whole rows or columns.</summary>
    public enum SelectionModeEnum { Default, Cell, CellRange, Row, RowRange, Column, ColumnRange, ByCell }
    public enum ShowButtonsEnum { WhenEditing, Always }
    public enum SubtotalPositionEnum { AboveData, BelowData }
    public enum TextAlignEnum { LeftTop, LeftCenter, LeftBottom, CenterTop, CenterCenter, CenterBottom, RightTop, RightCenter, RightBottom, GeneralTop, GeneralCenter, GeneralBottom }
    public enum VisualStyle { Custom, System, Office2007Blue }

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col) { Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }
        public bool Cancel { get; set; }
    }

    public class ValidateEditEventArgs : RowColEventArgs
    {
        public ValidateEditEventArgs(int row, int col) : base(row, col) { }
    }

    public class KeyPressEditEventArgs : KeyPressEventArgs
    {
        public KeyPressEditEventArgs(int row, int col, char keyChar) : base(keyChar) { Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }
    }

    public class RangeEventArgs : EventArgs
    {
        public RangeEventArgs(CellRange oldRange, CellRange newRange) { OldRange = oldRange; NewRange = newRange; }
        public CellRange OldRange { get; }
        public CellRange NewRange { get; }
        public bool Cancel { get; set; }
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);
    public delegate void ValidateEditEventHandler(object sender, ValidateEditEventArgs e);
    public delegate void KeyPressEditEventHandler(object sender, KeyPressEditEventArgs e);
    public delegate void RangeEventHandler(object sender, RangeEventArgs e);

    /// <summary>Where the pointer is: a cell (fixed or not), a resize edge, or nothing.</summary>
    public struct HitTestInfo
    {
        internal HitTestInfo(HitTestTypeEnum type, int row, int col, System.Drawing.Point pt) { Type = type; Row = row; Column = col; Point = pt; }
        public HitTestTypeEnum Type { get; }
        public int Row { get; }
        public int Column { get; }
        public System.Drawing.Point Point { get; }
        public int X => Point.X;
        public int Y => Point.Y;
    }
}

namespace C1.Win.C1FlexGrid.Util
{
    /// <summary>A class (not a namespace) so that `BaseControls.BorderStyleEnum` resolves with only
    /// `using C1.Win.C1FlexGrid.Util;` in scope.</summary>
    public static class BaseControls
    {
        /// <summary>Border drawn around the whole grid control.</summary>
        public enum BorderStyleEnum { None, FixedSingle, Fixed3D, Light3D, XpThemes }
    }
}
