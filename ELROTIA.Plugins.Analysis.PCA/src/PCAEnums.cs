namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Algorithm codes of PCADialog.method and PCAWrapper.princomp, as the native PCA_BuildModel
    /// reads them (2 is SVD with LAPACK).
    /// </summary>
    public enum PCA_Algorithm
    {
        Power = 0,
        SVD = 1,
        LAPACK = 2,
        NIPALS = 3,
    }

    /// <summary>
    /// Rotation codes of PCADialog.rotationmethod, as the native PCA_BuildModel reads them.
    /// </summary>
    public enum PCA_Rotation
    {
        None = 0,
        Varimax = 1,
        Quartimax = 2,
        Equimax = 3,
        Parsimax = 4,
    }
}
