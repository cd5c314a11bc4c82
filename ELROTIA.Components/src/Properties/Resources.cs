/*
 * Serves the navigator's images from an embedded resource table. A ResourceManager is created on
 * first use and cached, and every image property goes through GetBitmap, which casts the stored
 * object to a byte array and decodes it into a Bitmap. Each property read decodes a fresh Bitmap,
 * so callers get a separate object every time.
 */
using System.Drawing;
using System.IO;
using System.Resources;

namespace ProjectNavigator.Properties
{
    /// <summary>
    /// Images of the project navigator, from Properties/Resources.resx (embedded as
    /// ProjectNavigator.Properties.Resources.resources). The resx keeps each image as PNG bytes.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built only while the field is still null; later reads reuse the
                // same instance.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ProjectNavigator.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// A key missing from the table, or an entry that is not a byte array, makes the cast or
        /// the stream constructor throw instead of returning null.
        /// </summary>
        private static Bitmap GetBitmap(string name)
        {
            // The stream stays open: a Bitmap reads from it for its whole life.
            return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject(name)));
        }

        internal static Bitmap Project
        {
            // Each get builds a new Bitmap, so the caller owns that image and its disposal.
            get { return GetBitmap("Project"); }
        }

        internal static Bitmap Matrix
        {
            get { return GetBitmap("Matrix"); }
        }

        internal static Bitmap Model
        {
            get { return GetBitmap("Model"); }
        }

        internal static Bitmap Folder
        {
            get { return GetBitmap("Folder"); }
        }

        internal static Bitmap Subset
        {
            get { return GetBitmap("Subset"); }
        }

        internal static Bitmap warning_16
        {
            get { return GetBitmap("warning_16"); }
        }

        internal static Bitmap empty
        {
            get { return GetBitmap("empty"); }
        }

        internal static Bitmap custom
        {
            get { return GetBitmap("custom"); }
        }

        internal static Bitmap plot
        {
            get { return GetBitmap("plot"); }
        }

        internal static Bitmap information
        {
            get { return GetBitmap("information"); }
        }

        internal static Bitmap outlier
        {
            get { return GetBitmap("outlier"); }
        }

        internal static Bitmap Delete
        {
            get { return GetBitmap("Delete"); }
        }
    }
}
