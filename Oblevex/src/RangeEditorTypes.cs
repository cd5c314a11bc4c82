namespace Oblevex
{
    /// <summary>Values of the grid viewer's int SelectionMode property (GridEditor.EditorSelectionMode in ELROTIA.Plugins.MatrixViewer.Grid).</summary>
    public enum SelectionMode
    {
        BaseMean = 0, PCA = 1, Row = 2, Column = 3, All = 4
    }

    /// <summary>Items of the range editor's type boxes, in order.</summary>
    public enum RangeType
    {
        Sample = 0, Variable = 1
    }

    /// <summary>Dimension argument of IMatrix.AddKeepOut.</summary>
    public enum Dimension
    {
        Row = 0, Col = 1
    }

    /// <summary>A category column offered in the range editor: its label and position.</summary>
    public struct CategoryData
    {
        public string value;
        public int row;
        public int col;

        public override string ToString()
        {
            return value;
        }
    }
}
