using System.Drawing;
using System.IO;
using System.Resources;

namespace DataSelector.Properties
{
    /// <summary>
    /// Images of the data selector, from Properties/Resources.resx (embedded as
    /// DataSelector.Properties.Resources.resources). The resx keeps each image as PNG bytes.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("DataSelector.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        private static Bitmap GetBitmap(string name)
        {
            // The stream stays open: a Bitmap reads from it for its whole life.
            return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject(name)));
        }

        internal static Bitmap _48x48_1
        {
            get { return GetBitmap("_48x48_1"); }
        }
    }
}
