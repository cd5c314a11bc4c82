namespace ELROTIA.Plugins.Predict
{
    /// <summary>Dimension indices of IMatrix methods (GetSize, GetHeaders...), as the SVM classification names them.</summary>
    internal enum Dimension
    {
        ROW = 0,
        COLUMN = 1
    }
}
