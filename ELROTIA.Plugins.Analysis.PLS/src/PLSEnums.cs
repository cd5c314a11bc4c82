namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// The PLS algorithm whose description PLSDialog shows; the values are the method codes the
    /// dialog sends to PLS_BuildModel.
    /// </summary>
    public enum AlgoInfoFeedbackType
    {
        KernelPLS = 0,
        WideKernelPLS = 1,
        OrthogonalScoresPLS = 2,
        NIPALS = 3,
    }

    /// <summary>
    /// Status bar panels of IApplication.SetStatusBarText.
    /// </summary>
    public static class StatusType
    {
        public const int Message = 0;
    }
}
