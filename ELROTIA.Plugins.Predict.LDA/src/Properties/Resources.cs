/*
 * Serves the plug-in's LDA_16 icon from the assembly's embedded resources, through one
 * ResourceManager that is created on first use and kept in a static field for later calls.
 */
using System.Drawing;
using System.IO;
using System.Resources;

namespace ELROTIA.Plugins.Predict.Properties
{
    /// <summary>The plug-in's resources: its menu icon (Resources.resx).</summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ELROTIA.Plugins.Predict.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap LDA_16
        {
            // Each read builds a new Bitmap from the stored bytes. If the entry is absent,
            // GetObject gives null and the MemoryStream constructor throws.
            get { return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject("LDA_16"))); }
        }
    }
}
