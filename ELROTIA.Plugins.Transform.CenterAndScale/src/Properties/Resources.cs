using System.Drawing;
using System.IO;
using System.Resources;

namespace ELROTIA.Plugins.Transform.Properties
{
    /// <summary>
    /// The plug-in's icon, from Properties/Resources.resx (embedded as
    /// ELROTIA.Plugins.Transform.Properties.Resources.resources). The resx keeps the image as PNG bytes.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ELROTIA.Plugins.Transform.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap center_and_scale_16
        {
            // The stream stays open: a Bitmap reads from it for its whole life.
            get { return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject("center_and_scale_16"))); }
        }
    }
}
