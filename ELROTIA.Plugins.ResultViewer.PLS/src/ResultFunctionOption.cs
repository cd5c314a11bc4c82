namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Sub-views of the PLS residuals view (view 13), numbered as the Residuals menu lists them.
    /// </summary>
    internal enum ResultFunctionOption
    {
        ResidualsVsHotellingT2 = 1, ResidualsVsYPred, PCAResidDistromm, PCAResidDist, InfluencePlot, ResidualVariance,
        XResiduals, YResiduals, XResSurf, ResidVarAndInf, YResidTrendAll
    }
}

// PLSViewer.MenuAndPluginInfo.cs imports this namespace; no type of it is used.
namespace ELROTIA.Universal { }
