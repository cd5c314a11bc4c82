namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>The control's events under the short names its parts raise them by.</summary>
    public partial class ucGridEditor
    {
        private RowOrColumnDeletedHandler a { get { return RowOrColumnDeleted; } }
        private SelectedMatrixDimensionChangeHandler b { get { return SelectedMatrixDimensionChanged; } }
        private UpdatedRangeHandler d { get { return UpdateRange; } }
        private SelectionTypeChangeHandler f { get { return SelectionChanged; } }
        private ELROTIA.Interfaces.PointsSelectedHandler g
        {
            get { return pointsSelected; }
            set { pointsSelected = value; }
        }
    }
}
