/*
 * Lazily creates one ResourceManager for this assembly's embedded resources and exposes six
 * bitmaps and three icons through it, each looked up by name on every property read. A name
 * missing from the resource set gives null, which the cast passes through.
 */
using System.Drawing;
using System.Resources;

namespace Oblevex.Properties
{
    /// <summary>Images of the main program, from Properties/Resources.resx (Oblevex.Properties.Resources).</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first use; all later reads return the same manager.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Oblevex.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the stored object under this name is
        /// not a Bitmap.
        /// </summary>
        internal static Bitmap GenX_wallpaper { get { return (Bitmap)ResourceManager.GetObject("GenX_wallpaper"); } }
        internal static Bitmap insert_data__matrix_24 { get { return (Bitmap)ResourceManager.GetObject("insert_data__matrix_24"); } }
        internal static Bitmap UnscramblerX_16 { get { return (Bitmap)ResourceManager.GetObject("UnscramblerX_16"); } }
        internal static Bitmap Error_16x16 { get { return (Bitmap)ResourceManager.GetObject("Error_16x16"); } }
        internal static Bitmap Model { get { return (Bitmap)ResourceManager.GetObject("Model"); } }
        internal static Bitmap GridViewer { get { return (Bitmap)ResourceManager.GetObject("GridViewer"); } }
        /// <summary>
        /// These three are cast to Icon rather than Bitmap, so their resource entries must hold
        /// icons or the cast throws.
        /// </summary>
        internal static Icon Four { get { return (Icon)ResourceManager.GetObject("Four"); } }
        internal static Icon TwoHorizontal { get { return (Icon)ResourceManager.GetObject("TwoHorizontal"); } }
        internal static Icon TwoVertical { get { return (Icon)ResourceManager.GetObject("TwoVertical"); } }
    }
}
