/*
 * A lazily created ResourceManager over this assembly's embedded resource set, and four toolbar
 * bitmaps looked up by name through it on each property read. A name missing from the set gives
 * null, which the cast passes through.
 */
using System.Drawing;
using System.Resources;

namespace HelpSystem.Properties
{
    /// <summary>Toolbar images of the help window, from Properties/Resources.resx (HelpSystem.Properties.Resources).</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and then kept for every later lookup.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("HelpSystem.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap back48 { get { return (Bitmap)ResourceManager.GetObject("back48"); } }
        internal static Bitmap forward48 { get { return (Bitmap)ResourceManager.GetObject("forward48"); } }
        internal static Bitmap up48 { get { return (Bitmap)ResourceManager.GetObject("up48"); } }
        internal static Bitmap down48 { get { return (Bitmap)ResourceManager.GetObject("down48"); } }
    }
}
