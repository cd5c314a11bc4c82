using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// PCA algorithm codes sent to PCR_BuildModel (see the method parameter of PCRWrapper.pcr).
    /// </summary>
    public enum ALGORITHM
    {
        POWER = 0,
        SVD = 1,
        SVD_LAPACK = 2,
        NIPALS = 3,
    }

    /// <summary>
    /// Validation codes sent to PCR_DoValidation: leverage, cross validation, test set.
    /// </summary>
    public enum PCR_VALIDATION
    {
        ST = 0,
        CV = 1,
        TEST = 2,
    }

    /// <summary>
    /// Matrix dimensions as IMatrix numbers them.
    /// </summary>
    public enum Dim
    {
        ROW = 0,
        COL = 1,
        LAYER = 2,
    }

    /// <summary>
    /// Automatic keep-outs applied to the selections: rows that are all missing, and columns that
    /// cannot enter a model (category, text, date, all missing or constant).
    /// </summary>
    public static class MatrixConstants
    {
        public const KeepOutType MissingDataSet = KeepOutType.AllMissing;
        public const KeepOutType InvalidVariableSet = KeepOutType.Category | KeepOutType.String |
            KeepOutType.DateTime | KeepOutType.AllMissing | KeepOutType.Constant;
    }
}
