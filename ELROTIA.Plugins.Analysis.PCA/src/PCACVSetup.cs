using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Cross validation setup of PCADialog: the setup shared by the analysis dialogs
    /// (CVSetupDialog of ELROTIA.Plugins.Analysis.MLR) on the selected samples.
    /// </summary>
    public class PCACVSetup : CVSetupDialog
    {
        public PCACVSetup(IApplication app, IMatrix selectedMatrix, IMatrix originalMatrix, IMatrix segmentMatrix)
            : base(app, selectedMatrix, originalMatrix, segmentMatrix)
        {
        }
    }
}
