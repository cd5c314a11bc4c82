/*
 * Exposes the grid editor's embedded images and selection-cursor data as static properties, all
 * read through one ResourceManager that is created on first use. Bitmap properties go through
 * GetBitmap, which decodes the stored bytes into a new Bitmap on each read. The three selection
 * properties return the raw bytes unconverted.
 */
using System.Drawing;
using System.IO;
using System.Resources;

namespace FlexGrid.Properties
{
    /// <summary>
    /// Images of the grid editor, from Properties/Resources.resx (embedded as
    /// FlexGrid.Properties.Resources.resources). The resx keeps each image as PNG bytes
    /// and the selection cursors as cursor-file bytes.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Stays null until the ResourceManager getter first runs, then holds the one instance
        /// every property reads through.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the embedded resources name, or each GetObject call
                // throws MissingManifestResourceException. There is no locking, so two threads
                // reading this for the first time at once may each create an instance.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("FlexGrid.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// An unknown name makes GetObject return null; the byte[] cast keeps null and the
        /// MemoryStream constructor then throws ArgumentNullException.
        /// </summary>
        private static Bitmap GetBitmap(string name)
        {
            // The stream stays open: a Bitmap reads from it for its whole life.
            return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject(name)));
        }

        /// <summary>
        /// These come back as byte arrays, not Cursor objects; a caller has to wrap them in a
        /// stream to build the cursor.
        /// </summary>
        internal static byte[] AllSelection { get { return (byte[])ResourceManager.GetObject("AllSelection"); } }
        internal static byte[] ColumnSelection { get { return (byte[])ResourceManager.GetObject("ColumnSelection"); } }
        /// <summary>
        /// Each read decodes a fresh Bitmap, so two reads give two distinct objects, and each must
        /// be disposed separately.
        /// </summary>
        internal static Bitmap Cut_16 { get { return GetBitmap("Cut_16"); } }
        internal static Bitmap Cut_24 { get { return GetBitmap("Cut_24"); } }
        internal static Bitmap DefineRange { get { return GetBitmap("DefineRange"); } }
        internal static Bitmap Delete { get { return GetBitmap("Delete"); } }
        internal static Bitmap Edit_24x24 { get { return GetBitmap("Edit_24x24"); } }
        internal static Bitmap EditorLogo { get { return GetBitmap("EditorLogo"); } }
        internal static Bitmap Find_and_Replace { get { return GetBitmap("Find_and_Replace"); } }
        internal static Bitmap Help { get { return GetBitmap("Help"); } }
        internal static Bitmap Hide_24x24 { get { return GetBitmap("Hide_24x24"); } }
        internal static Bitmap ReadOnly24x24 { get { return GetBitmap("ReadOnly24x24"); } }
        internal static Bitmap Redo_16 { get { return GetBitmap("Redo_16"); } }
        internal static Bitmap Redo_24 { get { return GetBitmap("Redo_24"); } }
        internal static byte[] RowSelection { get { return (byte[])ResourceManager.GetObject("RowSelection"); } }
        internal static Bitmap Show_24x24 { get { return GetBitmap("Show_24x24"); } }
        internal static Bitmap Undo_16 { get { return GetBitmap("Undo_16"); } }
        internal static Bitmap Undo_24 { get { return GetBitmap("Undo_24"); } }
        internal static Bitmap close_H { get { return GetBitmap("close_H"); } }
        internal static Bitmap close_N { get { return GetBitmap("close_N"); } }
        internal static Bitmap copy_16 { get { return GetBitmap("copy_16"); } }
        internal static Bitmap copy_24 { get { return GetBitmap("copy_24"); } }
        internal static Bitmap paste_16 { get { return GetBitmap("paste_16"); } }
        internal static Bitmap paste_24 { get { return GetBitmap("paste_24"); } }
        internal static Bitmap print_24 { get { return GetBitmap("print_24"); } }
        internal static Bitmap select_all_16 { get { return GetBitmap("select_all_16"); } }
        internal static Bitmap sort_ascending_16 { get { return GetBitmap("sort_ascending_16"); } }
        internal static Bitmap sort_descending_16 { get { return GetBitmap("sort_descending_16"); } }
    }
}
