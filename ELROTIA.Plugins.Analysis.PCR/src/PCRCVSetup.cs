/*
 * Adds nothing to CVSetupDialog and only forwards its constructor arguments, so all setup
 * behaviour is in the base class.
 */
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Analysis
{
    /// <summary>
    /// Cross validation setup of PCRDialog.
    /// </summary>
    public class PCRCVSetup : CVSetupDialog
    {
        /// <summary>
        /// The arguments reach the base in the order given: the selected X, then the original X,
        /// then the segment matrix.
        /// </summary>
        public PCRCVSetup(IApplication app, IMatrix selectedX, IMatrix originalX, IMatrix segmentMatrix)
            : base(app, selectedX, originalX, segmentMatrix)
        {
        }
    }
}
